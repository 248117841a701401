/*
 * Holds one backup immune row keyed by earGapCode and farmCode, with a birthDate and sixteen
 * numbered string columns a1 through a16.
 */
namespace DataModule.Model.Client.ImmuneHealthcare
{
    public class M_t_backup_immune : GenericClass
    {
        public string id { get; set; }
        public string earGapCode { get; set; }
        public string birthDate { get; set; }
        public string farmCode { get; set; }
        public string a1 { get; set; }
        public string a2 { get; set; }
        public string a3 { get; set; }
        public string a4 { get; set; }
        public string a5 { get; set; }
        public string a6 { get; set; }
        public string a7 { get; set; }
        public string a8 { get; set; }
        public string a9 { get; set; }
        public string a10 { get; set; }
        public string a11 { get; set; }
        public string a12 { get; set; }
        public string a13 { get; set; }
        public string a14 { get; set; }
        public string a15 { get; set; }
        public string a16 { get; set; }
        /// <summary>
        /// The empty constructor leaves all twenty properties null; any column a caller never sets
        /// stays null.
        /// </summary>
        public M_t_backup_immune()
        {
        }
    }
}
