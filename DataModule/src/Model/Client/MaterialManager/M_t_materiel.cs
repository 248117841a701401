/*
 * Holds one material entry for a farm: warehouse, kind, materielName, model and supplierName, plus
 * audit fields, each a string passed straight through to a private backing field.
 */
using System;

namespace DataModule.Model.Client.MaterialManager
{
    /// <summary>
    /// It declares no constructor, so C# supplies a public parameterless one and every field starts
    /// null.
    /// </summary>
    public class M_t_materiel : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _warehouse;
        private String _kind;
        private String _materielName;
        private String _model;
        private String _supplierName;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;
        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String warehouse { get { return _warehouse; } set { _warehouse = value; } }
        public String kind { get { return _kind; } set { _kind = value; } }
        public String materielName { get { return _materielName; } set { _materielName = value; } }
        public String model { get { return _model; } set { _model = value; } }
        /// <summary>
        /// supplierName has the same name and type as M_t_supplier.supplierName, but nothing here
        /// links or checks the two.
        /// </summary>
        public String supplierName { get { return _supplierName; } set { _supplierName = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
    }
}
