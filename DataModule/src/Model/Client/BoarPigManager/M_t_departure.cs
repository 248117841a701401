/*
 * Holds one departure entry for an animal as a mutable set of properties, each a plain get/set
 * over a private field. It records where the animal left from and when, the type, cause and
 * detailed cause, status, sale figures and creator and update fields. Every property is a string
 * except parity, so apart from that one value nothing is typed, checked or parsed here.
 */
namespace DataModule.Model.Client.BoarPigManager
{
	public class M_t_departure : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private	string _earCode;
		private	string _departureDate;
		private	string _departureType;
		private	string _departureCause;
		private	string _detailedCause;
		private	string _roomNumber;
		private	string _columnNumber;
		private	string _gender;
		private string _serialNum;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
		/// <summary>
		/// The only non-string field, so an unset record reports parity 0 where every other
		/// property reports null; a reader cannot tell an explicit 0 from a value that was never
		/// set.
		/// </summary>
		private 	int _parity;
		private 	string _pigStatus;
		private string _remark;
		private string _roomManager;

		/// <summary>
		/// weight, price and amount are three unrelated strings, and amount is not computed from
		/// weight times price here. A caller that sets weight "100" and price "12" must still set
		/// amount to "1200" itself.
		/// </summary>
		private string _weight;
		private string _price;
        private string _amount;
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
		public string serialNum
		{
			get {return _serialNum;}
			set {_serialNum=value;}
		}
		public string earCode
		{
			get {return _earCode;}
			set {_earCode=value;}
		}
		public string departureDate
		{
			get {return _departureDate;}
			set {_departureDate=value;}
		}
		public string departureType
		{
			get {return _departureType;}
			set {_departureType=value;}
		}
		public string departureCause
		{
			get {return _departureCause;}
			set {_departureCause=value;}
		}
		public string detailedCause
		{
			get {return _detailedCause;}
			set {_detailedCause=value;}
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
		public string gender
		{
			get {return _gender;}
			set {_gender=value;}
		}

		public int parity
		{
			get {return _parity;}
			set {_parity=value;}
		}
		public string pigStatus
		{
			get {return _pigStatus;}
			set {_pigStatus=value;}
		}
        public string roomManager
		{
            get { return _roomManager; }
            set { _roomManager = value; }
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

		public string weight
		{
			get { return _weight; }
			set { _weight = value; }
		}
		public string price
		{
			get { return _price; }
			set { _price = value; }
		}
        public string amount {
            get { return _amount; }
            set { _amount = value; }
        }
	}
}
