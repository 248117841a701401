/*
 * Holds one pig's pedigree view: earCode, farmCode, breed, breeds, gender, birthDate and buyFarm,
 * its father and mother, and further ancestor columns whose names are built from the letters m and
 * f. All are string auto-properties with no logic.
 */
namespace DataModule.Model.Client.PedigreeManager
{
    public class M_t_PedigreeList : GenericClass
    {
        public string mfm { get; set; }
        public string mff { get; set; }
        public string fmm { get; set; }
        public string fmf { get; set; }
        public string ffm { get; set; }
        public string fff { get; set; }
        public string mm { get; set; }
        public string mf { get; set; }
        public string fm { get; set; }
        public string ff { get; set; }
        public string mother { get; set; }
        public string father { get; set; }
        public string gender { get; set; }
        public string birthDate { get; set; }
        public string breeds { get; set; }
        public string breed { get; set; }
        public string buyFarm { get; set; }
        public string earCode { get; set; }
        public string farmCode { get; set; }
        /// <summary>
        /// mmf and mmm are declared after farmCode, away from the other ancestor columns; the
        /// declaration order has no effect on how each property is read or written.
        /// </summary>
        public string mmf { get; set; }
        public string mmm { get; set; }
    }
}
