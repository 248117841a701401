/*
 * Holds one room move for an animal in a single farm as plain string properties; each property
 * reads and writes its own backing field with no checks or conversion, so any value, null
 * included, is stored as given.
 */
namespace DataModule.Model.Client.BoarPigManager
{
	/// <summary>
	/// A pen move keyed by earCode. roomNumber and inRoomNumber are set independently and nothing
	/// here stops them from being equal.
	/// </summary>
	public class M_t_boarPigMove : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private	string _earCode;
		/// <summary>
		/// moveDate is a string, so its date format is whatever the caller supplies; nothing here
		/// parses or validates it.
		/// </summary>
		private	string _moveDate;
		private	string _inRoomNumber;
		private	string _roomNumber;
		private	string _creator;
		/// <summary>
		/// None of the audit fields (creator, createTime, updateBy, updateTime) is filled in
		/// automatically; the caller must set them.
		/// </summary>
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
		private string _remark;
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
		public string earCode
		{
			get {return _earCode;}
			set {_earCode=value;}
		}
		public string moveDate
		{
			get {return _moveDate;}
			set {_moveDate=value;}
		}
		public string inRoomNumber
		{
			get {return _inRoomNumber;}
			set {_inRoomNumber=value;}
		}
		public string roomNumber
		{
			get {return _roomNumber;}
			set {_roomNumber=value;}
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
			get { return _remark; }
			set { _remark = value; }
		}
	}
}
