/*
 * Holds one history entry for a batch as a mutable set of string properties, each a plain get/set
 * over its own private field. It records farm and batch identifiers, batch type, room, date, the
 * assigned feeder and technician, a status and creator and update fields. status and batchType are
 * free strings with no allowed set enforced here, so any value, null included, is accepted and
 * returned as stored.
 */
namespace DataModule.Model.Client.GoodsPigManager
{
	public class M_t_batchHistory : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private	string _batchNo;
		private	string _batchType;
		private	string _roomNumber;
		private	string _batchDate;
		private	string _feeder;
		private	string _technician;
		/// <summary>
		/// Setting status touches no other field, so a status change records nothing in updateBy or
		/// updateTime unless the caller also sets them.
		/// </summary>
		private	string _status;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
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
		public string batchType
		{
			get {return _batchType;}
			set {_batchType=value;}
		}
		public string roomNumber
		{
			get {return _roomNumber;}
			set {_roomNumber=value;}
		}
		public string batchDate
		{
			get {return _batchDate;}
			set {_batchDate=value;}
		}
		public string feeder
		{
			get {return _feeder;}
			set {_feeder=value;}
		}
		public string technician
		{
			get {return _technician;}
			set {_technician=value;}
		}
		public string status
		{
			get {return _status;}
			set {_status=value;}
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
