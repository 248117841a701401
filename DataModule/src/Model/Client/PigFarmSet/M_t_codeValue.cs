/*
 * Holds one coded attribute value as a plain data object. Each public property reads and writes
 * its own private string field with no validation or conversion, so every value, including the
 * time stamps, stays text. An unset property reads as null.
 */
namespace DataModule.Model.Client.PigFarmSet
{
    /// <summary>
    /// 编码属性值
    /// </summary>
    public class M_t_codeValue : GenericClass
    {
        /// <summary>
        /// Backing field only: nothing in this class checks that the id is unique, non-empty or
        /// well formed.
        /// </summary>
        private string _id;
        /// <summary>
        /// 编码值的ID，唯一标识符
        /// </summary>
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _valueName;
        /// <summary>
        /// 名称
        /// </summary>
        public string valueName
        {
            get { return _valueName; }
            set { _valueName = value; }
        }
        private string _valueCode;
        /// <summary>
        /// 编号
        /// </summary>
        public string valueCode
        {
            get { return _valueCode; }
            set { _valueCode = value; }
        }
        private string _typeKey;
        /// <summary>
        /// 类型键，区分编码类型
        /// </summary>
        public string typeKey
        {
            get { return _typeKey; }
            set { _typeKey = value; }
        }
        private string _farmCode;
        /// <summary>
        /// 场编号
        /// </summary>
        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _mark;
        /// <summary>
        /// 备注
        /// </summary>
        public string mark
        {
            get { return _mark; }
            set { _mark = value; }
        }
        /// <summary>
        /// Free text: the setter stores any string, so no fixed set of statuses is enforced here.
        /// </summary>
        private string _ownedStatus;
        /// <summary>
        /// 拥有状态
        /// </summary>
        public string ownedStatus
        {
            get { return _ownedStatus; }
            set { _ownedStatus = value; }
        }
        private string _creator;
        /// <summary>
        /// 创建者
        /// </summary>
        public string creator
        {
            get { return _creator; }
            set { _creator = value; }
        }
        /// <summary>
        /// Held as a string rather than DateTime, so no format is checked, and sorting or comparing
        /// these values compares text, not moments in time.
        /// </summary>
        private string _createTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }
        private string _updateBy;
        /// <summary>
        /// 修改人
        /// </summary>
        public string updateBy
        {
            get { return _updateBy; }
            set { _updateBy = value; }
        }
        private string _updateTime;
        /// <summary>
        /// 修改时间
        /// </summary>
        public string updateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
        /// <summary>
        /// pName has no summary of its own and, like every other field here, stays null until a
        /// caller sets it.
        /// </summary>
        private string _pName;

        public string pName
        {
            get { return _pName; }
            set { _pName = value; }
        }
    }
}
