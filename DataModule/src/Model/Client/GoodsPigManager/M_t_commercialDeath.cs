/*
 * Holds one death entry as a mutable set of string properties, each a plain get/set over its own
 * private field. It records farm, order and serial codes, the date, room and batch, the death type
 * and reason, a count and weight, the responsible manager and creator and update fields. pigCount
 * and weight are strings, so for example pigCount "3" and weight "45" are kept as those exact
 * strings, and turning them into numbers is left to callers.
 */
namespace DataModule.Model.Client.GoodsPigManager
{
	public class M_t_commercialDeath : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private	string _orderCode;
		private	string _deathDate;
		private	string _roomNumber;
		private	string _batchNo;
		private	string _deathType;
		private	string _pigCount;
		private	string _weight;
		private	string _deathReason;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
		/// <summary>
		/// serialNum and manager are declared after the audit fields, and no property generates a
		/// serial number; it holds whatever a caller assigns.
		/// </summary>
		private	string _serialNum;
		private	string _manager;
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
		public string deathDate
		{
			get {return _deathDate;}
			set {_deathDate=value;}
		}
		public string roomNumber
		{
			get {return _roomNumber;}
			set {_roomNumber=value;}
		}
		public string batchNo
		{
			get {return _batchNo;}
			set {_batchNo=value;}
		}
		public string deathType
		{
			get {return _deathType;}
			set {_deathType=value;}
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
		public string deathReason
		{
			get {return _deathReason;}
			set {_deathReason=value;}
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
		public string manager
		{
			get {return _manager;}
			set {_manager=value;}
		}
	}
}
