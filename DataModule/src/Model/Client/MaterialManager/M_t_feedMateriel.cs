/*
 * Holds one bought-material entry for a farm: buyDate, buyer, supplier, materielName, kind, unit
 * and specifications, with buyCount, price and amount, the warehouse, orderCode and serialNum,
 * status, balanceDate and audit fields. Its properties are written as full set/get blocks rather
 * than one-line accessors, but each still just stores and returns its own private field. The
 * lowercase string used here is the same type as String in the other files.
 */
namespace DataModule.Model.Client.MaterialManager
{
    public class M_t_feedMateriel : GenericClass
    {
        private string _id;
        private string _farmCode;
        private string _buyDate;
        private string _materielName;
        private string _orderCode;
        private string _price;
        private string _buyer;
        private string _amount;
        private string _buyCount;
        private string _supplier;
        private string _unit;
        /// <summary>
        /// serialNum and orderCode are separate free-text fields; neither is checked for format or
        /// uniqueness here.
        /// </summary>
        private string _serialNum;
        private string _warehouse;
        private string _kind;
        private string _creator;
        private string _createTime;
        private string _updateBy;
        private string _updateTime;
        private string _remark;
        private string _specifications;
        private string _status;
        private string _balanceDate;
        /// <summary>
        /// Each property lists set before get; the order inside an accessor block has no effect on
        /// behaviour.
        /// </summary>
        public string id
        {
            set { _id = value; }
            get { return _id; }
        }
        public string farmCode
        {
            set { _farmCode = value; }
            get { return _farmCode; }
        }
        public string buyDate
        {
            set { _buyDate = value; }
            get { return _buyDate; }
        }
        public string materielName
        {
            set { _materielName = value; }
            get { return _materielName; }
        }
        public string orderCode
        {
            set { _orderCode = value; }
            get { return _orderCode; }
        }
        public string price
        {
            set { _price = value; }
            get { return _price; }
        }
        public string buyer
        {
            set { _buyer = value; }
            get { return _buyer; }
        }
        /// <summary>
        /// amount, price and buyCount are independent strings: price "3" with buyCount "10" does
        /// not make amount "30" unless a caller sets it.
        /// </summary>
        public string amount
        {
            set { _amount = value; }
            get { return _amount; }
        }
        public string buyCount
        {
            set { _buyCount = value; }
            get { return _buyCount; }
        }
        public string supplier
        {
            set { _supplier = value; }
            get { return _supplier; }
        }
        public string unit
        {
            set { _unit = value; }
            get { return _unit; }
        }
        public string serialNum
        {
            set { _serialNum = value; }
            get { return _serialNum; }
        }
        public string warehouse
        {
            set { _warehouse = value; }
            get { return _warehouse; }
        }
        public string kind
        {
            set { _kind = value; }
            get { return _kind; }
        }
        public string creator
        {
            set { _creator = value; }
            get { return _creator; }
        }
        public string createTime
        {
            set { _createTime = value; }
            get { return _createTime; }
        }
        public string updateBy
        {
            set { _updateBy = value; }
            get { return _updateBy; }
        }
        public string updateTime
        {
            set { _updateTime = value; }
            get { return _updateTime; }
        }
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        public string specifications
        {
            set { _specifications = value; }
            get { return _specifications; }
        }
        /// <summary>
        /// status and balanceDate are plain strings with no list of accepted values here; any text,
        /// including empty, is stored as given.
        /// </summary>
        public string status
        {
            set { _status = value; }
            get { return _status; }
        }
        public string balanceDate
        {
            set { _balanceDate = value; }
            get { return _balanceDate; }
        }
        /// <summary>
        /// The constructor sets nothing, so all twenty-two fields start null.
        /// </summary>
        public M_t_feedMateriel()
        {
        }
    }
}
