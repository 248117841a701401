/*
 * Holds one inventory entry for a material in a warehouse on inventoryDate: kind and materielName,
 * stockCount, inventoryCount and differenceCount, the checker, price, amount, type and audit
 * fields. All values are strings held in private backing fields, with no parsing, rounding or
 * cross-field checks.
 */
using System;

namespace DataModule.Model.Client.MaterialManager
{
    public class M_t_materialsInventory : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _orderCode;
        private String _warehouse;
        private String _inventoryDate;
        private String _kind;
        private String _materielName;
        private String _stockCount;
        private String _inventoryCount;
        /// <summary>
        /// differenceCount is stored, not computed: a stockCount of "50" and an inventoryCount of
        /// "47" leave differenceCount null until a caller sets it, for example to "-3" or "3", and
        /// nothing here fixes which sign is used.
        /// </summary>
        private String _differenceCount;
        private String _checker;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;
        private String _remark;
        private String _price;
        private String _amount;
        private String _type;
        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String orderCode { get { return _orderCode; } set { _orderCode = value; } }
        public String warehouse { get { return _warehouse; } set { _warehouse = value; } }
        public String inventoryDate { get { return _inventoryDate; } set { _inventoryDate = value; } }
        public String kind { get { return _kind; } set { _kind = value; } }
        public String materielName { get { return _materielName; } set { _materielName = value; } }
        public String stockCount { get { return _stockCount; } set { _stockCount = value; } }
        public String inventoryCount { get { return _inventoryCount; } set { _inventoryCount = value; } }
        public String differenceCount { get { return _differenceCount; } set { _differenceCount = value; } }
        public String checker { get { return _checker; } set { _checker = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        public String remark { get { return _remark; } set { _remark = value; } }
        public String price { get { return _price; } set { _price = value; } }
        public String amount { get { return _amount; } set { _amount = value; } }
        /// <summary>
        /// type is free text with no list of allowed values in this class.
        /// </summary>
        public String type { get { return _type; } set { _type = value; } }
        /// <summary>
        /// The constructor sets nothing, so all nineteen fields start null.
        /// </summary>
        public M_t_materialsInventory()
        {
        }
    }
}
