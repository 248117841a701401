/*
 * Holds one sale entry as a mutable set of string properties, each a plain get/set over its own
 * private field. It records farm, order and serial codes, sale date, batch and room, count,
 * weight, price and amount, the customer, seller, manager, a grade and creator and update fields.
 * All figures are strings and none is derived from another.
 */
namespace DataModule.Model.Client.GoodsPigManager
{
	public class M_t_commercialSales : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private	string _orderCode;
		private	string _salesDate;
		private	string _batchNo;
		private	string _roomNumber;
		private	string _pigCount;
		private	string _weight;
		private	string _price;
		/// <summary>
		/// Stored, not computed: with weight "100" and price "12", amount stays null until a caller
		/// assigns "1200" or any other string, and a mismatch with weight times price is not
		/// detected here.
		/// </summary>
		private	string _amount;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
		private	string _serialNum;
		private	string _customer;
		private	string _saler;
		private	string _manager;
		/// <summary>
		/// grade accepts any string, null included; this class holds no list of allowed grades.
		/// </summary>
		private	string _grade;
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
		public string salesDate
		{
			get {return _salesDate;}
			set {_salesDate=value;}
		}
		public string batchNo
		{
			get {return _batchNo;}
			set {_batchNo=value;}
		}
		public string roomNumber
		{
			get {return _roomNumber;}
			set {_roomNumber=value;}
		}
		public string pigCount
		{
			get {return _pigCount;}
			set {_pigCount=value;}
		}
		public string weight
		{
			get {return _weight;}
			set {_weight=value;}
		}
		public string price
		{
			get {return _price;}
			set {_price=value;}
		}
		public string amount
		{
			get {return _amount;}
			set {_amount=value;}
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
		public string serialNum
		{
			get {return _serialNum;}
			set {_serialNum=value;}
		}
		public string customer
		{
			get {return _customer;}
			set {_customer=value;}
		}
		public string saler
		{
			get {return _saler;}
			set {_saler=value;}
		}
		public string manager
		{
			get {return _manager;}
			set {_manager=value;}
		}
		public string grade
		{
			get {return _grade;}
			set {_grade=value;}
		}
	}
}
