/*
 * Holds one move entry between batches and rooms as a mutable set of string properties, each a
 * plain get/set over its own private field. It records the move date and type, destination and
 * source batch and room, a serial number, the animals' age and feed days, count and weight, the
 * manager on each side, check results and creator and update fields. Every value, including every
 * count, is an unvalidated string, so null, empty or non-numeric input is stored and returned
 * unchanged.
 */
namespace DataModule.Model.Client.GoodsPigManager
{
	public class M_t_commercialMove : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private	string _moveDate;
		private	string _moveType;
		/// <summary>
		/// The in and out fields are separate; nothing here requires them to differ or both to be
		/// set, so a move with equal in and out batch numbers is accepted as is.
		/// </summary>
		private	string _inBatchNo;
		private	string _inRoomNumber;
		private	string _outBatchNo;
		private	string _outRoomNumber;
		private	string _serialNum;
		private	string _ageDays;
		private	string _pigCount;
		private	string _weight;
		private	string _remark;
		private	string _inManager;
		private	string _outManager;
		/// <summary>
		/// checkCount, qualifiedCount, defectiveCount and liveCount are unrelated strings; for
		/// checkCount "20", qualifiedCount "18" and defectiveCount "2", nothing here checks that 18
		/// plus 2 equals 20.
		/// </summary>
		private	string _checkCount;
		private	string _qualifiedCount;
		private	string _defectiveCount;
		private	string _liveCount;
		private	string _feedDays;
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
		public string moveDate
		{
			get {return _moveDate;}
			set {_moveDate=value;}
		}
		public string moveType
		{
			get {return _moveType;}
			set {_moveType=value;}
		}
		public string inBatchNo
		{
			get {return _inBatchNo;}
			set {_inBatchNo=value;}
		}
		public string inRoomNumber
		{
			get {return _inRoomNumber;}
			set {_inRoomNumber=value;}
		}
		public string outBatchNo
		{
			get {return _outBatchNo;}
			set {_outBatchNo=value;}
		}
		public string outRoomNumber
		{
			get {return _outRoomNumber;}
			set {_outRoomNumber=value;}
		}
		public string serialNum
		{
			get {return _serialNum;}
			set {_serialNum=value;}
		}
		public string ageDays
		{
			get {return _ageDays;}
			set {_ageDays=value;}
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
		public string remark
		{
			get {return _remark;}
			set {_remark=value;}
		}
		public string inManager
		{
			get {return _inManager;}
			set {_inManager=value;}
		}
		public string outManager
		{
			get {return _outManager;}
			set {_outManager=value;}
		}
		public string checkCount
		{
			get {return _checkCount;}
			set {_checkCount=value;}
		}
		public string qualifiedCount
		{
			get {return _qualifiedCount;}
			set {_qualifiedCount=value;}
		}
		public string defectiveCount
		{
			get {return _defectiveCount;}
			set {_defectiveCount=value;}
		}
		public string liveCount
		{
			get {return _liveCount;}
			set {_liveCount=value;}
		}
		public string feedDays
		{
			get {return _feedDays;}
			set {_feedDays=value;}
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
