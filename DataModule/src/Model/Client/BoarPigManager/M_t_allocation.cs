/*
 * Holds one allocation entry as a mutable set of string properties, each a plain get/set over its
 * own private field. A source location (farmName, farmCode, roomNumber, columnNumber, earCode) is
 * paired with a destination whose names start with "in". Nothing is validated, converted or
 * derived, so dates, codes and numbers are stored exactly as given, null included. Any ordering or
 * consistency between fields is left to callers. The class inherits from GenericClass and, unlike
 * the other record classes here, carries [System.Serializable].
 */
namespace DataModule.Model.Client.BoarPigManager
{
	/// <summary>
	/// Marks the type for .NET runtime serialization; formatters that honor the attribute write the
	/// private fields, so renaming a field changes the serialized shape even when the properties
	/// keep their names.
	/// </summary>
	[System.Serializable]
	public class M_t_allocation : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _orderCode;
		private	string _moveDate;
		private	string _earCode;
		private	string _farmName;
		private	string _farmCode;
		private	string _roomNumber;
		private	string _columnNumber;
		private	string _inFarmName;
		private	string _inFarmCode;
		private	string _inearCode;
		private	string _inRoomNumber;
		private	string _incolumnNumber;
		private	string _manager;
		private	string _remark;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;

		private string _gender;
		#endregion

		public string id
		{
			get {return _id;}
			set {_id=value;}
		}
		public string orderCode
		{
			get {return _orderCode;}
			set {_orderCode=value;}
		}
		public string moveDate
		{
			get {return _moveDate;}
			set {_moveDate=value;}
		}
		public string earCode
		{
			get {return _earCode;}
			set {_earCode=value;}
		}
		public string farmName
		{
			get {return _farmName;}
			set {_farmName=value;}
		}
		public string farmCode
		{
			get {return _farmCode;}
			set {_farmCode=value;}
		}
		public string roomNumber
		{
			get {return _roomNumber;}
			set {_roomNumber=value;}
		}
		public string columnNumber
		{
			get {return _columnNumber;}
			set {_columnNumber=value;}
		}
		public string inFarmName
		{
			get {return _inFarmName;}
			set {_inFarmName=value;}
		}
		public string inFarmCode
		{
			get {return _inFarmCode;}
			set {_inFarmCode=value;}
		}
		/// <summary>
		/// The destination ear code and column number (inearCode, incolumnNumber) are lowercase
		/// after "in", unlike inFarmName and inRoomNumber, and callers must use these spellings
		/// exactly.
		/// </summary>
		public string inearCode
		{
			get {return _inearCode;}
			set {_inearCode=value;}
		}
		public string inRoomNumber
		{
			get {return _inRoomNumber;}
			set {_inRoomNumber=value;}
		}
		public string incolumnNumber
		{
			get {return _incolumnNumber;}
			set {_incolumnNumber=value;}
		}
		public string manager
		{
			get {return _manager;}
			set {_manager=value;}
		}
		public string remark
		{
			get {return _remark;}
			set {_remark=value;}
		}

		public string gender {
		    get { return _gender; }
            set { _gender = value; }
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
	}
}
