/*
 * Holds one ingredient entry recording a productName and productCount against a warehouse,
 * ingredientDate, orderCode and serialNum, with kind, price, amount and audit fields. Fields and
 * properties sit inside one region; each property passes straight through to its field, and every
 * value is a string.
 */
using System;

namespace DataModule.Model.Client.MaterialManager
{
    public class M_t_ingredient : GenericClass
    {
        #region 字段
        private String _id;
        private String _farmCode;
        private String _warehouse;
        private String _ingredientDate;
        private String _productName;
        private String _productCount;
        private String _orderCode;
        private String _serialNum;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;
        private String _kind;
        private String _price;
        private String _amount;
        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String warehouse { get { return _warehouse; } set { _warehouse = value; } }
        public String ingredientDate { get { return _ingredientDate; } set { _ingredientDate = value; } }
        public String productName { get { return _productName; } set { _productName = value; } }
        /// <summary>
        /// productCount is text, so a value like "12.5" keeps its exact characters and is never
        /// rounded here.
        /// </summary>
        public String productCount { get { return _productCount; } set { _productCount = value; } }
        public String orderCode { get { return _orderCode; } set { _orderCode = value; } }
        public String serialNum { get { return _serialNum; } set { _serialNum = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        public String kind { get { return _kind; } set { _kind = value; } }
        public String price { get { return _price; } set { _price = value; } }
        /// <summary>
        /// amount is stored as given; nothing here multiplies price by productCount.
        /// </summary>
        public String amount { get { return _amount; } set { _amount = value; } }
        #endregion
        /// <summary>
        /// The constructor sets nothing, so all fifteen fields start null.
        /// </summary>
        public M_t_ingredient()
        {
        }
    }
}
