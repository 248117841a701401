/*
 * Holds one stock-count entry for a batch and room as a mutable set of string properties, each a
 * plain get/set over its own private field. It records a live count, a counted figure, their
 * difference, the date, the checker, a type and creator and update fields. Nothing here parses the
 * counts or relates them to each other.
 */
namespace DataModule.Model.Client.GoodsPigManager
{
	public class M_t_commercialInventory : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private	string _batchNo;
		private	string _roomNumber;
		private	string _liveCount;
		private	string _inventoryCount;
		/// <summary>
		/// Not calculated from the other two counts: with liveCount "50" and inventoryCount "48",
		/// differenceCount stays null until a caller sets it to "2" or "-2", by whatever convention
		/// that caller uses.
		/// </summary>
		private	string _differenceCount;
		private	string _inventoryDate;
		private	string _checker;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
		private	string _type;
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
		public string liveCount
		{
			get {return _liveCount;}
			set {_liveCount=value;}
		}
		public string inventoryCount
		{
			get {return _inventoryCount;}
			set {_inventoryCount=value;}
		}
		public string differenceCount
		{
			get {return _differenceCount;}
			set {_differenceCount=value;}
		}
		public string inventoryDate
		{
			get {return _inventoryDate;}
			set {_inventoryDate=value;}
		}
		public string checker
		{
			get {return _checker;}
			set {_checker=value;}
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
		public string type
		{
			get {return _type;}
			set {_type=value;}
		}
	}
}
