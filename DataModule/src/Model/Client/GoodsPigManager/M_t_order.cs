/*
 * Holds one order entry for a batch as a mutable set of string properties, each a plain get/set
 * over its own private field. It records farm, order and serial codes, batch number and type,
 * weight, total money and count, intake and birth dates, the source farm, a room, a remark and
 * creator and update fields. Dates are strings, so their format and order, such as birthDate
 * coming before intoDate, are neither parsed nor checked here.
 */
namespace DataModule.Model.Client.GoodsPigManager
{
	public class M_t_order : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private 	string _orderCode;
		private	string _batchNo;
		private	string _batchType;
		private	string _weight;
		/// <summary>
		/// totalMoney, weight and pigCount are independent strings; a per-animal figure, such as
		/// totalMoney "6000" over pigCount "20" giving 300, must be computed by callers after
		/// parsing.
		/// </summary>
		private	string _totalMoney;
		private	string _pigCount;
		private	string _intoDate;
		private string _birthDate;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
		private string _remark;
		private string _buyFarm;
		private string _roomNumber;
		private string _serialNum;
		#endregion

		public string id
		{
			get {return _id;}
			set {_id=value;}
		}
		public string farmCode
		{
			get {return _farmCode;}
			set {_farmCode=value;}
		}
		public string orderCode
		{
			get {return _orderCode;}
			set {_orderCode=value;}
		}
		public string batchNo
		{
			get {return _batchNo;}
			set {_batchNo=value;}
		}
		public string batchType
		{
			get {return _batchType;}
			set {_batchType=value;}
		}
		public string weight
		{
			get {return _weight;}
			set {_weight=value;}
		}
		public string totalMoney
		{
			get {return _totalMoney;}
			set {_totalMoney=value;}
		}
		public string pigCount
		{
			get {return _pigCount;}
			set {_pigCount=value;}
		}
		public string intoDate
		{
			get {return _intoDate;}
			set {_intoDate=value;}
		}
		public string birthDate
		{
			get {return _birthDate;}
			set {_birthDate=value;}
		}
		public string creator
		{
			get {return _creator;}
			set {_creator=value;}
		}
		public string createTime
		{
			get {return _createTime;}
			set {_createTime=value;}
		}
		public string updateBy
		{
			get {return _updateBy;}
			set {_updateBy=value;}
		}
		public string updateTime
		{
			get {return _updateTime;}
			set {_updateTime=value;}
		}
		public string remark
		{
			get {return _remark;}
			set {_remark=value;}
		}
		public string buyFarm
		{
			get {return _buyFarm;}
			set {_buyFarm=value;}
		}
		public string roomNumber
		{
			get {return _roomNumber;}
			set {_roomNumber=value;}
		}
		public string serialNum
		{
			get {return _serialNum;}
			set {_serialNum=value;}
		}
	}
}
