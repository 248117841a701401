/*
 * Holds one employee record for a farm: trueName, post, email, phone, gender, idCard, education,
 * deptId, joinDate, account, status and mark, plus audit fields. Every value is a string in a
 * private backing field, and the properties do no validation, so an email or idCard in any format
 * is stored unchanged.
 */
using System;

namespace DataModule.Model.Client.PigFarmSet
{
    public class M_t_employee : GenericClass
    {
        private String _id;
        private String _trueName;
        private String _post;
        private String _email;
        private String _phone;
        private String _gender;
        /// <summary>
        /// idCard is kept as text, so leading zeros or a trailing letter survive exactly as
        /// entered.
        /// </summary>
        private String _idCard;
        private String _education;
        private String _deptId;
        private String _joinDate;
        private String _farmCode;
        private String _mark;
        private String _status;
        private String _account;
        private String _creator;
        private String _updateTime;
        private String _createTime;
        private String _updateBy;
        /// <summary>
        /// The properties are declared in a different order from their fields, starting with phone
        /// and ending with id; this order has no effect on how each property reads or writes.
        /// </summary>
        public String phone { get { return _phone; } set { _phone = value; } }
        public String gender { get { return _gender; } set { _gender = value; } }
        public String idCard { get { return _idCard; } set { _idCard = value; } }
        public String education { get { return _education; } set { _education = value; } }
        public String deptId { get { return _deptId; } set { _deptId = value; } }
        public String joinDate { get { return _joinDate; } set { _joinDate = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String mark { get { return _mark; } set { _mark = value; } }
        public String status { get { return _status; } set { _status = value; } }
        public String account { get { return _account; } set { _account = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        public String id { get { return _id; } set { _id = value; } }
        public String trueName { get { return _trueName; } set { _trueName = value; } }
        public String post { get { return _post; } set { _post = value; } }
        public String email { get { return _email; } set { _email = value; } }
        /// <summary>
        /// The constructor sets nothing, so all eighteen fields start null.
        /// </summary>
        public M_t_employee()
        {
        }
    }
}
