/*
 * Holds one breed sale record, and every value, counts and dates included, is a string, so callers
 * must parse before doing arithmetic.
 */
namespace DataModule.Model.Client.GoodsPigManager
{
    public class M_t_breedSale : GenericClass
    {
        public string id { get; set; }
        public string saleNo { get; set; }
        public string customerName { get; set; }
        public string contractNo { get; set; }
        public string contractDate { get; set; }
        public string saleBeginDate { get; set; }
        public string dBoarsCount { get; set; }
        public string dSowsCount { get; set; }
        public string lSowsCount { get; set; }
        public string lBoarsCount { get; set; }
        public string ySowsCount { get; set; }
        public string yBoarsCount { get; set; }
        public string f1Count { get; set; }
        /// <summary>
        /// totalCount is stored on its own; nothing here adds the per-kind counts and f1Count into
        /// it.
        /// </summary>
        public string totalCount { get; set; }
    }
}
