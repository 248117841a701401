/*
 * Holds one tagged pig on a breed sale: identity, housing, birth date, parent codes and breed, all
 * as strings assigned by callers.
 */
namespace DataModule.Model.Client.GoodsPigManager
{
    public class M_t_breedSaleTag : GenericClass
    {
        public string pigId { get; set; }//生猪ID
        public string earTag { get; set; }
        public string breedSaleNo { get; set; }//合同编号
        public string earGapCode { get; set; }//耳缺编号
        public string orderNo { get; set; }//流水号
        public string roomNumber { get; set; }//入舍栏位
        public string columnNumber { get; set; }//舍/跨舍栏位
        public string pigCode { get; set; }//猪只编号
        public string birthDate { get; set; }//出生日期
        /// <summary>
        /// Parents are held as pig codes here, not as ids like fatherId and motherId in
        /// M_F1_Pedigree.
        /// </summary>
        public string fatherPigCode { get; set; }//父本猪号
        public string motherPigCode { get; set; }//母本猪号
        public string breed { get; set; }//品种
    }
}
