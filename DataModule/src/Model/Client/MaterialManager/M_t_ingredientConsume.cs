/*
 * Holds one ingredient consumption line: a material drawn against a warehouse and ingredientDate,
 * with useCount, totalCount, lossCount and liveCount, plus orderCode, serialNum, price, amount,
 * kind, remark and audit fields. It shares warehouse, ingredientDate, orderCode and serialNum with
 * M_t_ingredient, all strings, so those values copy across unchanged. Every property passes
 * straight through to its private field.
 */
using System;

namespace DataModule.Model.Client.MaterialManager
{
    public class M_t_ingredientConsume : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _warehouse;
        private String _ingredientDate;
        private String _material;
        /// <summary>
        /// useCount, totalCount, lossCount and liveCount are four independent strings; nothing here
        /// checks, for example, that a useCount of "8" and a lossCount of "2" add up to a
        /// totalCount of "10".
        /// </summary>
        private String _useCount;
        private String _totalCount;
        private String _lossCount;
        private String _orderCode;
        private String _serialNum;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;
        private String _remark;
        private String _price;
        private String _amount;
        private String _kind;
        private String _liveCount;
        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String warehouse { get { return _warehouse; } set { _warehouse = value; } }
        public String ingredientDate { get { return _ingredientDate; } set { _ingredientDate = value; } }
        public String material { get { return _material; } set { _material = value; } }
        public String useCount { get { return _useCount; } set { _useCount = value; } }
        public String totalCount { get { return _totalCount; } set { _totalCount = value; } }
        public String lossCount { get { return _lossCount; } set { _lossCount = value; } }
        public String orderCode { get { return _orderCode; } set { _orderCode = value; } }
        public String serialNum { get { return _serialNum; } set { _serialNum = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        public String remark { get { return _remark; } set { _remark = value; } }
        public String price { get { return _price; } set { _price = value; } }
        public String amount { get { return _amount; } set { _amount = value; } }
        public String kind { get { return _kind; } set { _kind = value; } }
        public String liveCount { get { return _liveCount; } set { _liveCount = value; } }
        /// <summary>
        /// The constructor sets nothing, so all nineteen fields start null.
        /// </summary>
        public M_t_ingredientConsume()
        {
        }
    }
}
