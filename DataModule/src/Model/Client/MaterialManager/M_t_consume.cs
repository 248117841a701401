/*
 * Holds one material consumption entry tying a warehouse, kind and materielName to a roomNumber,
 * consumeDate and batchNo, with stockCount, consumeCount, price and amount. All are strings in
 * private backing fields, so quantities and money are neither parsed nor rounded here.
 */
using System;

namespace DataModule.Model.Client.MaterialManager
{
    public class M_t_consume : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _warehouse;
        private String _orderCode;
        private String _kind;
        private String _materielName;
        private String _roomNumber;
        private String _consumeDate;
        /// <summary>
        /// stockCount and consumeCount are separate strings; nothing here subtracts one from the
        /// other or stops consumeCount from exceeding stockCount.
        /// </summary>
        private String _stockCount;
        private String _consumeCount;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;
        private String _remark;
        private String _batchNo;
        /// <summary>
        /// amount is not derived in this class: a caller setting price "2.5" and consumeCount "4"
        /// must also set amount "10" itself, or it stays null.
        /// </summary>
        private String _price;
        private String _amount;

        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String warehouse { get { return _warehouse; } set { _warehouse = value; } }
        public String orderCode { get { return _orderCode; } set { _orderCode = value; } }
        public String kind { get { return _kind; } set { _kind = value; } }
        public String materielName { get { return _materielName; } set { _materielName = value; } }
        public String roomNumber { get { return _roomNumber; } set { _roomNumber = value; } }
        public String consumeDate { get { return _consumeDate; } set { _consumeDate = value; } }
        public String stockCount { get { return _stockCount; } set { _stockCount = value; } }
        public String consumeCount { get { return _consumeCount; } set { _consumeCount = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        public String remark { get { return _remark; } set { _remark = value; } }
        public String batchNo { get { return _batchNo; } set { _batchNo = value; } }
        public String price { get { return _price; } set { _price = value; } }
        public String amount { get { return _amount; } set { _amount = value; } }
        /// <summary>
        /// The constructor sets nothing, so all eighteen fields start null.
        /// </summary>
        public M_t_consume()
        {
        }
    }
}
