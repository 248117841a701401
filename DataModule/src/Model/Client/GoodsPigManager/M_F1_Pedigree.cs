/*
 * Holds pedigree rows for pigs on a breed sale as plain auto-properties, plus an update form that
 * carries both current and replacement values. Neither type reads, checks or converts anything;
 * they only keep what callers assign.
 */
namespace DataModule.Model.Client.GoodsPigManager
{
    public class M_F1_Pedigree : GenericClass
    {
        /// <summary>
        /// id is an int here, so an unset instance reports 0 rather than null, unlike every other
        /// field in these two types.
        /// </summary>
        public int id { get; set; }
        public string breedSaleNo { get; set; }
        public string customerName { get; set; }
        public string intoDate { get; set; }
        public string orderNo { get; set; }
        public string earCode { get; set; }
        public string pigCode { get; set; }
        public string birthDate { get; set; }
        public string fatherId { get; set; }
        public string motherId { get; set; }
    }
    /// <summary>
    /// Repeats the fields of M_F1_Pedigree and adds an after* twin for orderNo, earCode, birthDate,
    /// fatherId and motherId; breedSaleNo, customerName, intoDate and pigCode have no twin.
    /// </summary>
    public class M_F1_PedigreeUpdate : GenericClass
    {
        public int id { get; set; }
        public string breedSaleNo { get; set; }
        public string customerName { get; set; }
        public string intoDate { get; set; }
        public string orderNo { get; set; }
        public string afterOrderNo { get; set; }
        public string earCode { get; set; }
        public string afterEarcode { get; set; }
        public string pigCode { get; set; }
        public string birthDate { get; set; }
        public string afterBirthDate { get; set; }
        public string fatherId { get; set; }
        public string afterFatherId { get; set; }
        public string motherId { get; set; }
        public string afterMotherId { get; set; }
    }
}
