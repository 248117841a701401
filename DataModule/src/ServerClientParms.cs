/*
 * Gathers compile-time constants in one place: small numeric sizes for sends, receives, pages and
 * address text, a URI-style prefix, and a long run of strings that each spell out a
 * namespace-qualified class name under jnDataServer.Control, grouped by feature area. The class
 * has no fields, state or methods beyond these. Because every member is const, C# copies each
 * value into any assembly that uses it when that assembly is compiled, so a changed value reaches
 * other assemblies only after they are rebuilt as well.
 */
namespace DataModule
{
    /// <summary>
    /// Declared as an ordinary public class rather than a static one, so it can be instantiated,
    /// though an instance carries nothing; const members are read through the type, as in
    /// ServerClientParms.iPageDataCount.
    /// </summary>
    public class ServerClientParms
    {
        #region 定义服务器控制类名称
        /// <summary>
        /// Set to 1024, that is 2 to the 10th; iPagLen below has the same value but is a separate
        /// constant, so changing one leaves the other as it is.
        /// </summary>
        public const int iSendFileLen = 1024;
        /// <summary>
        /// 1024000 equals 1000 times 1024, not 1024 times 1024, which would be 1048576; the value
        /// sits 24576 below that binary mebibyte.
        /// </summary>
        public const int iRecvLen = 1024000;
        /// <summary>
        /// Twenty rows per page: at this size, 45 rows fill pages of 20, 20 and 5, three pages in
        /// all.
        /// </summary>
        public const int iPageDataCount = 20;
        public const int iPagLen = 1024;
        public const int iIPLen = 15;
        /// <summary>
        /// Seventeen characters fits a MAC address written as six two-digit hex groups with five
        /// separators, in the shape XX-XX-XX-XX-XX-XX: 12 digits plus 5 separators.
        /// </summary>
        public const int iMacLen = 17;
        /// <summary>
        /// Seven characters long: four letters followed by ://. Code that strips this prefix can
        /// skip protocolHeader.Length characters, which stays correct if the text changes.
        /// </summary>
        public const string protocolHeader = "jnzh://";
        /// <summary>
        /// From here on, each value is a dotted, namespace-qualified class name, and the constant's
        /// name is mostly the same text with dots turned into underscores. The C_sys_ entries sit
        /// directly under jnDataServer.Control, with no Client segment, unlike most of the names
        /// further down.
        /// </summary>
        public const string jnDataServer_Control_C_sys_menu = "jnDataServer.Control.C_sys_menu";
        public const string jnDataServer_Control_C_sys_user = "jnDataServer.Control.C_sys_user";
        public const string jnDataServer_Control_C_sys_organization = "jnDataServer.Control.C_sys_organization";
        public const string jnDataServer_Control_C_sys_pigFarm = "jnDataServer.Control.C_sys_pigFarm";
        /// <summary>
        /// Composite names such as user_pigFarm, role_menu_btn and user_farm_role keep their
        /// underscores in the value too, so in these constant names an underscore does not always
        /// stand for a dot.
        /// </summary>
        public const string jnDataServer_Control_C_sys_user_pigFarm = "jnDataServer.Control.C_sys_user_pigFarm";
        public const string jnDataServer_Control_C_sys_role = "jnDataServer.Control.C_sys_role";
        public const string jnDataServer_Control_C_sys_button = "jnDataServer.Control.C_sys_button";
        public const string jnDataServer_Control_C_sys_role_menu_btn = "jnDataServer.Control.C_sys_role_menu_btn";
        public const string jnDataServer_Control_C_sys_user_farm_role = "jnDataServer.Control.C_sys_user_farm_role";
        /// <summary>
        /// Shares its base name with the model class M_sys_codeTypeTemplate in DataModule.Model;
        /// codeValueTemplate on the next line differs only in the middle word.
        /// </summary>
        public const string jnDataServer_Control_C_sys_codeTypeTemplate = "jnDataServer.Control.C_sys_codeTypeTemplate";
        public const string jnDataServer_Control_C_sys_codeValueTemplate = "jnDataServer.Control.C_sys_codeValueTemplate";
        /// <summary>
        /// The three log entries differ in case: LoginLog starts with a capital L while operateLog
        /// and exceptionLog start in lower case, and each text is kept exactly as written.
        /// </summary>
        public const string jnDataServer_Control_C_sys_LoginLog = "jnDataServer.Control.C_sys_LoginLog";
        public const string jnDataServer_Control_C_sys_operateLog = "jnDataServer.Control.C_sys_operateLog";
        public const string jnDataServer_Control_C_sys_exceptionLog = "jnDataServer.Control.C_sys_exceptionLog";
        //自定义控件项目--------------------------------------------
        public const string jnDataServer_Control_Client_GetFunction = "jnDataServer.Control.Client.GetFunction";
        //猪场设置项目-----------------------
        public const string jnDataServer_Control_Client_PigFarmSet_C_t_yard="jnDataServer.Control.Client.PigFarmSet.C_t_yard";

        /// <summary>
        /// Like the C_t_yard entry above, these PigFarmSet values add Client and a feature
        /// namespace beneath Control; the GetFunction entry above that sits directly under Client
        /// and has no C_ prefix.
        /// </summary>
        public const string jnDataServer_Control_Client_PigFarmSet_C_t_employee = "jnDataServer.Control.Client.PigFarmSet.C_t_employee";
        public const string jnDataServer_Control_Client_PigFarmSet_C_t_department ="jnDataServer.Control.Client.PigFarmSet.C_t_department";
        /// <summary>
        /// C_t_codeValue here lives under Client.PigFarmSet, apart from the C_sys_codeValueTemplate
        /// entry earlier in the list.
        /// </summary>
        public const string jnDataServer_Control_Client_PigFarmSet_C_t_codeValue="jnDataServer.Control.Client.PigFarmSet.C_t_codeValue";
       
        
           
        
        //种猪设置项目----------------
        public const string jnDataServer_Control_Client_BoarPigManager_C_t_boarPig = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig";
        /// <summary>
        /// BoarPigManager entries, beginning with C_t_boarPig above, mostly use the C_t_ prefix;
        /// C_semenFrequency further down uses C_ alone.
        /// </summary>
        public const string jnDataServer_Control_Client_BoarPigManager_C_t_semen = "jnDataServer.Control.Client.BoarPigManager.C_t_semen";
        /// <summary>
        /// C_t_departure, C_t_allocation and C_t_backupMove here reappear under SowPigManager; each
        /// paired value differs only in the BoarPigManager or SowPigManager segment, so the group
        /// word in the constant name is what tells them apart.
        /// </summary>
        public const string jnDataServer_Control_Client_BoarPigManager_C_t_departure = "jnDataServer.Control.Client.BoarPigManager.C_t_departure";
        public const string jnDataServer_Control_Client_BoarPigManager_C_t_allocation = "jnDataServer.Control.Client.BoarPigManager.C_t_allocation";
        public const string jnDataServer_Control_Client_BoarPigManager_C_t_backupMove = "jnDataServer.Control.Client.BoarPigManager.C_t_backupMove";
        /// <summary>
        /// C_t_boarPigSemen and C_t_boarPigMove on the next line are names of their own, separate
        /// from C_t_semen and C_t_backupMove above.
        /// </summary>
        public const string jnDataServer_Control_Client_BoarPigManager_C_t_boarPigSemen = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigSemen";
        public const string jnDataServer_Control_Client_BoarPigManager_C_t_boarPigMove = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigMove";
        public const string jnDataServer_Control_Client_BoarPigManager_C_semenFrequency = "jnDataServer.Control.Client.BoarPigManager.C_semenFrequency";
        //母猪管理
        public const string jnDataServer_Control_Client_SowPigManager_C_t_sowPig = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
        /// <summary>
        /// SowPigManager entries begin with C_t_sowPig above and keep the Client, group, class
        /// shape of the groups before them.
        /// </summary>
        public const string jnDataServer_Control_Client_SowPigManager_C_t_mating = "jnDataServer.Control.Client.SowPigManager.C_t_mating";
        public const string jnDataServer_Control_Client_SowPigManager_C_t_farrowing = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";
        public const string jnDataServer_Control_Client_SowPigManager_C_t_family = "jnDataServer.Control.Client.SowPigManager.C_t_family";
        public const string jnDataServer_Control_Client_SowPigManager_C_t_gestationAbnormal = "jnDataServer.Control.Client.SowPigManager.C_t_gestationAbnormal";
        public const string jnDataServer_Control_Client_SowPigManager_C_t_ablactation="jnDataServer.Control.Client.SowPigManager.C_t_ablactation";
        public const string jnDataServer_Control_Client_SowPigManager_C_t_move = "jnDataServer.Control.Client.SowPigManager.C_t_move";
        /// <summary>
        /// These three values repeat the BoarPigManager class names C_t_backupMove, C_t_departure
        /// and C_t_allocation with SowPigManager as the namespace segment.
        /// </summary>
        public const string jnDataServer_Control_Client_SowPigManager_C_t_backupMove = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";
        public const string jnDataServer_Control_Client_SowPigManager_C_t_departure = "jnDataServer.Control.Client.SowPigManager.C_t_departure";
        public const string jnDataServer_Control_Client_SowPigManager_C_t_allocation = "jnDataServer.Control.Client.SowPigManager.C_t_allocation";
        public const string jnDataServer_Control_Client_SowPigManager_C_t_backDart = "jnDataServer.Control.Client.SowPigManager.C_t_backDart";
        public const string jnDataServer_Control_Client_SowPigManager_C_t_estrus = "jnDataServer.Control.Client.SowPigManager.C_t_estrus";
        /// <summary>
        /// C_t_pregnancyTest here differs from the DataAnalysis.UnMatch.C_PregnancyTest and
        /// DataAnalysis.PregnancyTest.C_pregnancyTest entries further down in namespace, prefix and
        /// letter case.
        /// </summary>
        public const string jnDataServer_Control_Client_SowPigManager_C_t_pregnancyTest = "jnDataServer.Control.Client.SowPigManager.C_t_pregnancyTest";

        //商品猪管理
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_batchHistory = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
        /// <summary>
        /// The constant name ends in C_t_ordery while its value ends in C_t_order, so the value,
        /// not the name, gives the class name.
        /// </summary>
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_ordery="jnDataServer.Control.Client.GoodsPigManager.C_t_order";
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_commercialMove="jnDataServer.Control.Client.GoodsPigManager.C_t_commercialMove";
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_commercialDeath="jnDataServer.Control.Client.GoodsPigManager.C_t_commercialDeath";
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_commercialSales="jnDataServer.Control.Client.GoodsPigManager.C_t_commercialSales";
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_breedSale = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSale";
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_breedSaleTag = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSaleTag";
        /// <summary>
        /// F1Pedigree and F1PedigreeApprove on the next line are distinct names, though the first
        /// is a prefix of the second.
        /// </summary>
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_F1Pedigree = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1Pedigree";
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_F1PedigreeApprove = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1PedigreeApprove";
        /// <summary>
        /// C_t_commercialInventory belongs to GoodsPigManager, separate from C_t_materialsInventory
        /// under MaterialManager.
        /// </summary>
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_commercialInventory = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialInventory";
        public const string jnDataServer_Control_Client_GoodsPigManager_C_t_disease = "jnDataServer.Control.Client.GoodsPigManager.C_t_disease";
        //物料管理
        public const string jnDataServer_Control_Client_MaterialManager_C_t_supplier = "jnDataServer.Control.Client.MaterialManager.C_t_supplier";
        /// <summary>
        /// The MaterialManager namespace segment is spelled Material, while most class names here
        /// use materiel and C_t_materialsInventory uses materials, so each part is kept as written.
        /// </summary>
        public const string jnDataServer_Control_Client_MaterialManager_C_t_materiel = "jnDataServer.Control.Client.MaterialManager.C_t_materiel";
        public const string jnDataServer_Control_Client_MaterialManager_C_t_feedMateriel= "jnDataServer.Control.Client.MaterialManager.C_t_feedMateriel";
        public const string jnDataServer_Control_Client_MaterialManager_C_t_ingredient = "jnDataServer.Control.Client.MaterialManager.C_t_ingredient";
        public const string jnDataServer_Control_Client_MaterialManager_C_t_consume = "jnDataServer.Control.Client.MaterialManager.C_t_consume";
        public const string jnDataServer_Control_Client_MaterialManager_C_t_materialsInventory = "jnDataServer.Control.Client.MaterialManager.C_t_materialsInventory";
        public const string jnDataServer_Control_Client_MaterialManager_C_t_materielRecord = "jnDataServer.Control.Client.MaterialManager.C_t_materielRecord";
        public const string jnDataServer_Control_Client_MaterialManager_C_t_materielStockCount = "jnDataServer.Control.Client.MaterialManager.C_t_materielStockCount";
        public const string jnDataServer_Control_Client_MaterialManager_C_t_returnMateriel = "jnDataServer.Control.Client.MaterialManager.C_t_returnMateriel";
        
        //免疫保健
        public const string jnDataServer_Control_Client_ImmuneHealthcare_C_t_immune = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immune";
        public const string jnDataServer_Control_Client_ImmuneHealthcare_C_t_goodsImmuneRecord = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord";
        public const string jnDataServer_Control_Client_ImmuneHealthcare_C_t_immuneRecord = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immuneRecord";
        /// <summary>
        /// C_t_QueryImmuneRecord has a capital Q after C_t_, unlike the other C_t_ names in this
        /// group.
        /// </summary>
        public const string jnDataServer_Control_Client_ImmuneHealthcare_C_t_QueryImmuneRecord = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_QueryImmuneRecord";

        /// <summary>
        /// C_t_backup_immune keeps an underscore inside the class name, so the last underscore in
        /// the constant name is part of the class name, not a namespace dot.
        /// </summary>
        public const string jnDataServer_Control_Client_ImmuneHealthcare_C_t_backup_immune = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_backup_immune";
        //存栏分析
        public const string jnDataServer_Control_Client_LiveStoreAnalysis_C_daysLiveStock="jnDataServer.Control.Client.LiveStoreAnalysis.C_daysLiveStock";
        /// <summary>
        /// The C_daysLiveStock value above capitalises the S of LiveStock, while this one and the
        /// next use Livestock; the namespace segment itself is LiveStoreAnalysis.
        /// </summary>
        public const string jnDataServer_Control_Client_LiveStoreAnalysis_C_daysLivestockOfRoomNumber = "jnDataServer.Control.Client.LiveStoreAnalysis.C_daysLivestockOfRoomNumber";
        public const string jnDataServer_Control_Client_LiveStoreAnalysis_C_daysLivestockOfGoodPig = "jnDataServer.Control.Client.LiveStoreAnalysis.C_daysLivestockOfGoodPig";

        //报表中心
        public const string jnDataServer_Control_Client_ReportCenter_C_ProductBriefingByType="jnDataServer.Control.Client.ReportCenter.C_ProductBriefingByType";
        /// <summary>
        /// ReportCenter entries start with C_ProductBriefingByType above and have no t_ after C_,
        /// unlike groups such as SowPigManager.
        /// </summary>
        public const string jnDataServer_Control_Client_ReportCenter_C_ProductSowPigDynamicByType="jnDataServer.Control.Client.ReportCenter.C_ProductSowPigDynamicByType";
        public const string jnDataServer_Control_Client_ReportCenter_C_ProductFarrowingDynamicByType="jnDataServer.Control.Client.ReportCenter.C_ProductFarrowingDynamicByType";

        public const string jnDataServer_Control_Client_ReportCenter_C_ProductLivestockDynamicByType="jnDataServer.Control.Client.ReportCenter.C_ProductLivestockDynamicByType";
        /// <summary>
        /// This value ends in DynamicType, without the By that the neighbouring DynamicByType names
        /// carry.
        /// </summary>
        public const string jnDataServer_Control_Client_ReportCenter_C_ProductBarrenDynamicType="jnDataServer.Control.Client.ReportCenter.C_ProductBarrenDynamicType";
        public const string jnDataServer_Control_Client_ReportCenter_C_ProductMonthReport="jnDataServer.Control.Client.ReportCenter.C_ProductMonthReport";
        /// <summary>
        /// C_ProductionIndex also appears under LargeDataAnalysis further down; the two values
        /// differ only in namespace path, and this one includes Client.ReportCenter.
        /// </summary>
        public const string jnDataServer_Control_Client_ReportCenter_C_ProductionIndex="jnDataServer.Control.Client.ReportCenter.C_ProductionIndex";
        /// <summary>
        /// C_SowPigStatus and C_SowPigStatus2 further down are separate names; the second is this
        /// one with a trailing 2.
        /// </summary>
        public const string jnDataServer_Control_Client_ReportCenter_C_SowPigStatus="jnDataServer.Control.Client.ReportCenter.C_SowPigStatus";
        public const string jnDataServer_Control_Client_ReportCenter_C_ConsumeMaterielDayReport="jnDataServer.Control.Client.ReportCenter.C_ConsumeMaterielDayReport";
        public const string jnDataServer_Control_Client_ReportCenter_C_ConsumeMaterielMonthReport="jnDataServer.Control.Client.ReportCenter.C_ConsumeMaterielMonthReport";
        public const string jnDataServer_Control_Client_ReportCenter_C_MaterielStoreByWarehouse="jnDataServer.Control.Client.ReportCenter.C_MaterielStoreByWarehouse";
        public const string jnDataServer_Control_Client_ReportCenter_C_PigChangeDailyReport = "jnDataServer.Control.Client.ReportCenter.C_PigChangeDailyReport";

        public const string jnDataServer_Control_Client_ReportCenter_C_SowPigStatus2 = "jnDataServer.Control.Client.ReportCenter.C_SowPigStatus2";
        public const string jnDataServer_Control_Client_ReportCenter_C_BatchNoOfBalanced = "jnDataServer.Control.Client.ReportCenter.C_BatchNoOfBalanced";
        public const string jnDataServer_Control_Client_ReportCenter_C_BatchNoKaoQin = "jnDataServer.Control.Client.ReportCenter.C_BatchNoKaoQin";
        public const string jnDataServer_Control_Client_ReportCenter_C_ZhuanQunReport = "jnDataServer.Control.Client.ReportCenter.C_ZhuanQunReport";

        //物资库存报表
        public const string jnDataServer_Control_Client_ReportCenter_MaterielStock_C_TotalStockByAmount = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_TotalStockByAmount";
        /// <summary>
        /// MaterielStock entries, from C_TotalStockByAmount above, add one more namespace level
        /// under ReportCenter, and their constant names carry both ReportCenter and MaterielStock.
        /// </summary>
        public const string jnDataServer_Control_Client_ReportCenter_MaterielStock_C_TotalStockByAmountByYear = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_TotalStockByAmountByYear";
        public const string jnDataServer_Control_Client_ReportCenter_MaterielStock_C_TotalStockByWeightYuanliaoByYear = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_TotalStockByWeightYuanliaoByYear";
        public const string jnDataServer_Control_Client_ReportCenter_MaterielStock_C_ConsumeMaterielOfSiliaoByYear = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_ConsumeMaterielOfSiliaoByYear";
        public const string jnDataServer_Control_Client_ReportCenter_MaterielStock_C_TotalStockByAmountYimiaoByYear = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_TotalStockByAmountYimiaoByYear";
        public const string jnDataServer_Control_Client_ReportCenter_MaterielStock_C_ConsumeMaterielYimiaoByYear = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_ConsumeMaterielYimiaoByYear";

        //提醒中心
        public const string jnDataServer_Control_Client_Remind_C_BarrenWaitMatingRemind = "jnDataServer.Control.Client.Remind.C_BarrenWaitMatingRemind";
        /// <summary>
        /// Remind entries, from C_BarrenWaitMatingRemind above, all end in Remind and have no t_
        /// after C_.
        /// </summary>
        public const string jnDataServer_Control_Client_Remind_C_WaitingFarrowingRemind = "jnDataServer.Control.Client.Remind.C_WaitingFarrowingRemind";
        public const string jnDataServer_Control_Client_Remind_C_SuperPregnancyRemind = "jnDataServer.Control.Client.Remind.C_SuperPregnancyRemind";
        public const string jnDataServer_Control_Client_Remind_C_WeaningPeriodRemind = "jnDataServer.Control.Client.Remind.C_WeaningPeriodRemind";
        public const string jnDataServer_Control_Client_Remind_C_EliminateRemind = "jnDataServer.Control.Client.Remind.C_EliminateRemind";

        //PSY
        public const string jnDataServer_Control_Client_PSY_C_Psy = "jnDataServer.Control.Client.PSY.C_Psy";

        //报表分析----------------------------------------------------
        //配种分析
        public const string jnDataServer_Control_Client_DataAnalysi_Mating_C_matingParturitionRate = "jnDataServer.Control.Client.DataAnalysis.Mating.C_matingParturitionRate";
        /// <summary>
        /// From the Mating entries on, constant names read DataAnalysi while their values read
        /// DataAnalysis, so searching for the value text will not find these names. The C_Psy entry
        /// before them sits under a PSY namespace whose case differs from its class name.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_Mating_C_parturitionRateByCondition = "jnDataServer.Control.Client.DataAnalysis.Mating.C_parturitionRateByCondition";
        public const string jnDataServer_Control_Client_DataAnalysi_Mating_C_matingSituation = "jnDataServer.Control.Client.DataAnalysis.Mating.C_matingSituation";
        public const string jnDataServer_Control_Client_DataAnalysi_Mating_C_matingParturitionTrapezoid = "jnDataServer.Control.Client.DataAnalysis.Mating.C_matingParturitionTrapezoid";
        public const string jnDataServer_Control_Client_DataAnalysi_Mating_C_ablactationMatingTrapezoid = "jnDataServer.Control.Client.DataAnalysis.Mating.C_ablactationMatingTrapezoid";
        //返情分析
        public const string jnDataServer_Control_Client_DataAnalysi_UnMatch_C_PregnancyTest = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_PregnancyTest";
        /// <summary>
        /// C_UnMatchByCheckMonthOfQueryDate and C_UnMatchByMatingMonthOfQueryDate on the next line
        /// differ only in Check versus Mating.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_UnMatch_C_UnMatchByCheckMonthOfQueryDate = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_UnMatchByCheckMonthOfQueryDate";
        public const string jnDataServer_Control_Client_DataAnalysi_UnMatch_C_UnMatchByMatingMonthOfQueryDate = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_UnMatchByMatingMonthOfQueryDate";
        /// <summary>
        /// C_matingToUnmatchOfQueryDate writes Unmatch with a lower-case m, while the namespace and
        /// the other UnMatch class names here use UnMatch.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_UnMatch_C_matingToUnmatchOfQueryDate = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_matingToUnmatchOfQueryDate";
        public const string jnDataServer_Control_Client_DataAnalysi_UnMatch_C_UnMatchByAbnormalType = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_UnMatchByAbnormalType";
        public const string jnDataServer_Control_Client_DataAnalysi_UnMatch_C_UnMatchByCondition = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_UnMatchByCondition";
        //分娩分析
        public const string jnDataServer_Control_Client_DataAnalysi_Farrowing_C_farrowingBasicSituationByYear = "jnDataServer.Control.Client.DataAnalysis.Farrowing.C_farrowingBasicSituationByYear";
        /// <summary>
        /// Farrowing entries start with C_farrowingBasicSituationByYear above; every class name in
        /// this group begins with a lower-case letter after C_.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_Farrowing_C_farrowingSituationByCondition = "jnDataServer.Control.Client.DataAnalysis.Farrowing.C_farrowingSituationByCondition";
        public const string jnDataServer_Control_Client_DataAnalysi_Farrowing_C_farrowingQualityOfQueryDate="jnDataServer.Control.Client.DataAnalysis.Farrowing.C_farrowingQualityOfQueryDate";
        public const string jnDataServer_Control_Client_DataAnalysi_Farrowing_C_farrowingQualityByCondition="jnDataServer.Control.Client.DataAnalysis.Farrowing.C_farrowingQualityByCondition";
        public const string jnDataServer_Control_Client_DataAnalysi_Farrowing_C_effectToMatingAndFarrowingByCondition="jnDataServer.Control.Client.DataAnalysis.Farrowing.C_effectToMatingAndFarrowingByCondition";
        //断奶分析
        public const string jnDataServer_Control_Client_DataAnalysi_Ablactation_C_ablactationSituationByYear="jnDataServer.Control.Client.DataAnalysis.Ablactation.C_ablactationSituationByYear";
        public const string jnDataServer_Control_Client_DataAnalysi_Ablactation_C_ablactationSituationByRoomNumber="jnDataServer.Control.Client.DataAnalysis.Ablactation.C_ablactationSituationByRoomNumber";
        /// <summary>
        /// The class name has a lower-case l after By in BylactationDays, kept as written.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_Ablactation_C_ablactationToMatingBylactationDays="jnDataServer.Control.Client.DataAnalysis.Ablactation.C_ablactationToMatingBylactationDays";
        //淘汰分析
        public const string jnDataServer_Control_Client_DataAnalysi_Dieout_C_dieoutSituationByYear="jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutSituationByYear";
        /// <summary>
        /// Dieout entries, starting with C_dieoutSituationByYear above, share the dieout prefix
        /// after C_.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_Dieout_C_dieoutSituationByPigStatus="jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutSituationByPigStatus";
        public const string jnDataServer_Control_Client_DataAnalysi_Dieout_C_dieoutSituationOfLossDays="jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutSituationOfLossDays";
        public const string jnDataServer_Control_Client_DataAnalysi_Dieout_C_dieoutByCondition = "jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutByCondition";
        public const string jnDataServer_Control_Client_DataAnalysi_Dieout_C_dieoutCause = "jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutCause";
        /// <summary>
        /// C_dieoutCause on the line above is a prefix of this value and of
        /// C_dieoutCauseByParity2And3 below, so only whole-string comparison keeps the three apart.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_Dieout_C_dieoutCauseByParity = "jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutCauseByParity";
        public const string jnDataServer_Control_Client_DataAnalysi_Dieout_C_dieoutCauseByParity2And3="jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutCauseByParity2And3";
        //仔猪分析
        public const string jnDataServer_Control_Client_DataAnalysi_Piglet_C_pigletLiveRate="jnDataServer.Control.Client.DataAnalysis.Piglet.C_pigletLiveRate";
        /// <summary>
        /// Piglet entries start with C_pigletLiveRate above. The Parity group after them holds only
        /// C_parityDistribution.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_Piglet_C_pigletDieoutDistribution="jnDataServer.Control.Client.DataAnalysis.Piglet.C_pigletDieoutDistribution";
        public const string jnDataServer_Control_Client_DataAnalysi_Piglet_C_pigletDieoutCause="jnDataServer.Control.Client.DataAnalysis.Piglet.C_pigletDieoutCause";
        //胎次分析
        public const string jnDataServer_Control_Client_DataAnalysi_Parity_C_parityDistribution="jnDataServer.Control.Client.DataAnalysis.Parity.C_parityDistribution";

        //后备分析
        public const string jnDataServer_Control_Client_DataAnalysi_Backdart_C_BackdartFmq = "jnDataServer.Control.Client.DataAnalysis.Backdart.C_BackdartFmq";
        /// <summary>
        /// Backdart entries, starting with C_BackdartFmq above, share the C_Backdart prefix and
        /// differ only in their endings: Fmq, Dnsh, Pzsh, Tbbq and Loss.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_Backdart_C_BackdartDnsh = "jnDataServer.Control.Client.DataAnalysis.Backdart.C_BackdartDnsh";
        public const string jnDataServer_Control_Client_DataAnalysi_Backdart_C_BackdartPzsh="jnDataServer.Control.Client.DataAnalysis.Backdart.C_BackdartPzsh";
        public const string jnDataServer_Control_Client_DataAnalysi_Backdart_C_BackdartTbbq="jnDataServer.Control.Client.DataAnalysis.Backdart.C_BackdartTbbq";
        public const string jnDataServer_Control_Client_DataAnalysi_Backdart_C_BackdartLoss="jnDataServer.Control.Client.DataAnalysis.Backdart.C_BackdartLoss";
        //空怀天数分析
        public const string jnDataServer_Control_Client_DataAnalysi_Nodays_C_nodays="jnDataServer.Control.Client.DataAnalysis.Nodays.C_nodays";
        /// <summary>
        /// C_nodays above is a prefix of C_nodaysByYear here. The PregnancyTest group after this
        /// holds one entry, C_pregnancyTest, under DataAnalysis.
        /// </summary>
        public const string jnDataServer_Control_Client_DataAnalysi_Nodays_C_nodaysByYear="jnDataServer.Control.Client.DataAnalysis.Nodays.C_nodaysByYear";

        //早孕率分析
        public const string jnDataServer_Control_Client_DataAnalysi_PregnancyTest_C_pregnancyTest="jnDataServer.Control.Client.DataAnalysis.PregnancyTest.C_pregnancyTest";

        //成本核算

        public const string jnDataServer_Control_Client_CostAccounting_C_t_cost = "jnDataServer.Control.Client.CostAccounting.C_t_cost";
        /// <summary>
        /// CostAccounting entries begin with C_t_cost above; the two values that follow spell
        /// calulate, unlike calculate here, and each text is kept as written.
        /// </summary>
        public const string jnDataServer_Control_Client_CostAccounting_C_calculateCostByBatchNo = "jnDataServer.Control.Client.CostAccounting.C_calculateCostByBatchNo";
        public const string jnDataServer_Control_Client_CostAccounting_C_calulateCostByMonthDynamic = "jnDataServer.Control.Client.CostAccounting.C_calulateCostByMonthDynamic";

        public const string jnDataServer_Control_Client_CostAccounting_C_calulateCostByYardTypeDynamic = "jnDataServer.Control.Client.CostAccounting.C_calulateCostByYardTypeDynamic";

        //pedigree
        public const string jnDataServer_Control_Client_PedigreeManager_C_t_PedigreeList = "jnDataServer.Control.Client.PedigreeManager.C_t_PedigreeList";

        //大数据分析
        public const string jnDataServer_Control_LargeDataAnalysis_C_SowsDayLivestock = "jnDataServer.Control.LargeDataAnalysis.C_SowsDayLivestock";
        /// <summary>
        /// LargeDataAnalysis entries, from C_SowsDayLivestock above, sit directly under
        /// jnDataServer.Control with no Client segment, and their constant names have no Client
        /// part. The PedigreeManager entry before them, C_t_PedigreeList, is under Client.
        /// </summary>
        public const string jnDataServer_Control_LargeDataAnalysis_C_SowsAttendance = "jnDataServer.Control.LargeDataAnalysis.C_SowsAttendance";
        public const string jnDataServer_Control_LargeDataAnalysis_C_ProductionSimpleTable = "jnDataServer.Control.LargeDataAnalysis.C_ProductionSimpleTable";
        public const string jnDataServer_Control_LargeDataAnalysis_C_StockofDay = "jnDataServer.Control.LargeDataAnalysis.C_StockofDay";
        /// <summary>
        /// Same class name as the ReportCenter C_ProductionIndex entry; only the namespace path
        /// tells them apart.
        /// </summary>
        public const string jnDataServer_Control_LargeDataAnalysis_C_ProductionIndex = "jnDataServer.Control.LargeDataAnalysis.C_ProductionIndex";
        /// <summary>
        /// ActiveUserAnalysis adds one more level under LargeDataAnalysis for this and the next two
        /// entries.
        /// </summary>
        public const string jnDataServer_Control_LargeDataAnalysis_ActiveUserAnalysis_C_InputDataCount = "jnDataServer.Control.LargeDataAnalysis.ActiveUserAnalysis.C_InputDataCount";
        public const string jnDataServer_Control_LargeDataAnalysis_ActiveUserAnalysis_C_LoginedCount = "jnDataServer.Control.LargeDataAnalysis.ActiveUserAnalysis.C_LoginedCount";
        public const string jnDataServer_Control_LargeDataAnalysis_ActiveUserAnalysis_C_OnlineTimesLength = "jnDataServer.Control.LargeDataAnalysis.ActiveUserAnalysis.C_OnlineTimesLength";

        /// <summary>
        /// Sits directly under jnDataServer.Control and has no C_ prefix, unlike the C_sys_ entries
        /// that share that level; the name ends in Initi as written.
        /// </summary>
        public const string jnDataServer_Control_CPigInfoIniti = "jnDataServer.Control.CPigInfoIniti";

        #endregion
    }
}
