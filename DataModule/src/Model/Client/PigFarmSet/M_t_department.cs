/*
 * Describes one department of a farm as a plain data object. Its string properties each wrap a
 * private field with no checks, so unset values read as null and the create and update times stay
 * as unparsed text.
 */
namespace DataModule.Model.Client.PigFarmSet
{
    /// <summary>
    /// 部室信息表
    /// </summary>
    public class M_t_department : GenericClass
    {
        private string _id;
        /// <summary>
        /// 主键
        /// </summary>
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// farmCode is plain text: nothing in this class links it to a farm record or checks that
        /// such a farm exists.
        /// </summary>
        private string _farmCode;
        /// <summary>
        /// 养猪场编号
        /// </summary>
        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _deptName;
        /// <summary>
        /// 部室名称
        /// </summary>
        public string deptName
        {
            get { return _deptName; }
            set { _deptName = value; }
        }
        private string _manager;
        /// <summary>
        /// 部室负责人
        /// </summary>
        public string manager
        {
            get { return _manager; }
            set { _manager = value; }
        }
        /// <summary>
        /// mark and remark are two independent free-text fields, and each setter stores whatever
        /// string it is given, null included.
        /// </summary>
        private string _mark;
        /// <summary>
        /// 猪只标识
        /// </summary>
        public string mark
        {
            get { return _mark; }
            set { _mark = value; }
        }
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private string _creator;
        /// <summary>
        /// 创建人
        /// </summary>
        public string creator
        {
            get { return _creator; }
            set { _creator = value; }
        }
        /// <summary>
        /// Stored as a string, so no date format is enforced, and comparisons on it are text
        /// comparisons.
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
    }
}
