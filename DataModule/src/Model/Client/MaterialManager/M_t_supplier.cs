/*
 * Holds one supplier for a farm: supplierName, contant, phone, address and mark, plus audit
 * fields. Each is stored as a string in a private field with no format checks, so any phone or
 * address text is kept as given.
 */
using System;

namespace DataModule.Model.Client.MaterialManager
{
    public class M_t_supplier : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _supplierName;
        private String _contant;
        private String _phone;
        private String _address;
        private String _mark;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;
        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String supplierName { get { return _supplierName; } set { _supplierName = value; } }
        public String contant { get { return _contant; } set { _contant = value; } }
        public String phone { get { return _phone; } set { _phone = value; } }
        public String address { get { return _address; } set { _address = value; } }
        /// <summary>
        /// mark is free text; this class gives it no fixed set of values.
        /// </summary>
        public String mark { get { return _mark; } set { _mark = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        /// <summary>
        /// The constructor sets nothing, so all eleven fields start null.
        /// </summary>
        public M_t_supplier()
        {
        }
    }
}
