/*
 * Holds one boar record as a flat set of string properties, each a plain get/set over its own
 * private field with no validation, conversion or change notification. Dates, status and codes are
 * all kept as text, so callers parse or format them themselves, and every property stays null
 * until assigned.
 */
namespace DataModule.Model.Client.BoarPigManager
{
    /// <summary>
    /// Derives from GenericClass and adds only data, with no behaviour of its own.
    /// </summary>
    public class M_t_boarPig : GenericClass
    {
        #region Model

        /// <summary>
        /// Backing fields, one per public property. Nothing else in the class reads or writes them,
        /// so a property returns exactly what was last set, null included.
        /// </summary>
        private string _id;
        private string _farmCode;
        private string _earCode;
        private string _earGapCode;
        private string _fatherEarCode;
        private string _motherEarCode;
        private string _breed;
        private string _breeds;
        private string _pigStatus;
        private string _roomNumber;
        /// <summary>
        /// Date and time values are held as strings in whatever format the caller supplies. Sorting
        /// or comparing them as text matches date order only if every writer uses the same
        /// fixed-width format.
        /// </summary>
        private string _birthDate;
        private string _intoDate;
        private string _departureDate;
        private string _mark;
        private string _creator;
        private string _createTime;
        private string _updateBy;
        private string _updateTime;
        private string _buyFarm;
        /// <summary>
        /// Like the other properties, id accepts any string, including empty or duplicate values,
        /// with no check here.
        /// </summary>
        public string id
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 公猪场
        /// </summary>
        public string farmCode
        {
            set { _farmCode = value; }
            get { return _farmCode; }
        }
        /// <summary>
        /// 耳号
        /// </summary>
        public string earCode
        {
            set { _earCode = value; }
            get { return _earCode; }
        }
        /// <summary>
        /// 耳标号
        /// </summary>
        public string earGapCode
        {
            set { _earGapCode = value; }
            get { return _earGapCode; }
        }
        /// <summary>
        /// 父耳号
        /// </summary>
        public string fatherEarCode
        {
            // Parent ear codes are stored as free text. Nothing in this class checks that they
            // match the earCode of another record.
            set { _fatherEarCode = value; }
            get { return _fatherEarCode; }
        }
        /// <summary>
        /// 母耳号
        /// </summary>
        public string motherEarCode
        {
            set { _motherEarCode = value; }
            get { return _motherEarCode; }
        }
        /// <summary>
        /// 品种
        /// </summary>
        public string breed
        {
            set { _breed = value; }
            get { return _breed; }
        }
        /// <summary>
        /// 品系
        /// </summary>
        public string breeds
        {
            set { _breeds = value; }
            get { return _breeds; }
        }
        /// <summary>
        /// 猪栏号
        /// </summary>
        public string roomNumber
        {
            set { _roomNumber = value; }
            get { return _roomNumber; }
        }
        /// <summary>
        /// 出生日期
        /// </summary>
        public string birthDate
        {
            set { _birthDate = value; }
            get { return _birthDate; }
        }
        /// <summary>
        /// 入场日期
        /// </summary>
        public string intoDate
        {
            set { _intoDate = value; }
            get { return _intoDate; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string mark
        {
            set { _mark = value; }
            get { return _mark; }
        }
        /// <summary>
        /// 公猪状态
        /// </summary>
        public string pigStatus
        {
            // Status is a free string rather than an enum, so any value can be assigned and
            // callers must agree on the allowed ones.
            set { _pigStatus = value; }
            get { return _pigStatus; }
        }
        /// <summary>
        /// 离场日期
        /// </summary>
        public string departureDate
        {
            set { _departureDate = value; }
            get { return _departureDate; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public string creator
        {
            set { _creator = value; }
            get { return _creator; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime
        {
            set { _createTime = value; }
            get { return _createTime; }
        }
        /// <summary>
        /// 更新人
        /// </summary>
        public string updateBy
        {
            set { _updateBy = value; }
            get { return _updateBy; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateTime
        {
            set { _updateTime = value; }
            get { return _updateTime; }
        }
        public string buyFarm
        {
            set { _buyFarm = value; }
            get { return _buyFarm; }
        }
        #endregion Model

    }
    
}
