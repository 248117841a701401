/*
 * Holds one backup-move entry as a mutable set of string properties, each a plain get/set over a
 * private field. It covers a batch, the animal's ear code and ear-gap code, the room moved out of,
 * the room and column moved into, a count, a weight and breed details. No property validates or
 * converts its value, so pigCount, weight, moveDate and birthDate may be null, empty or
 * non-numeric, and callers must parse them. Unlike M_t_allocation, this class has no
 * [System.Serializable] attribute.
 */
namespace DataModule.Model.Client.BoarPigManager
{
	public class M_t_backupMove : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _batchNo;
		private	string _moveDate;
		private	string _earCode;
		private	string _farmCode;
		/// <summary>
		/// Only a room number is kept for the out side; there is no out column, so the source of a
		/// move is identified by outRoomNumber alone.
		/// </summary>
		private 	string _outRoomNumber;
		private	string _inRoomNumber;
		private	string _inColumnNumber;
		private	string _pigCount;
		private	string _weight;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
		private string _gender;
		private string _breed;
		/// <summary>
		/// A separate field from _breed: setting either property leaves the other unchanged, so
		/// code reading one never sees values written to the other.
		/// </summary>
		private string _breeds;
		private string _earGapCode;
        private string _birthDate;
        private string _buyFarm;
		#endregion

        public string buyFarm {
            get { return _buyFarm; }
            set { _buyFarm = value; }
        }
		public string id
		{
			get {return _id;}
			set {_id=value;}
		}
		public string batchNo
		{
			get {return _batchNo;}
			set {_batchNo=value;}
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
		public string farmCode
		{
			get {return _farmCode;}
			set {_farmCode=value;}
		}
		public string outRoomNumber
		{
			get {return _outRoomNumber;}
			set {_outRoomNumber=value;}
		}
		public string inRoomNumber
		{
			get {return _inRoomNumber;}
			set {_inRoomNumber=value;}
		}
		public string inColumnNumber
		{
			get {return _inColumnNumber;}
			set {_inColumnNumber=value;}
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
		public string gender
		{
			get {return _gender;}
			set {_gender=value;}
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
		public string breed
		{
			get {return _breed;}
			set {_breed=value;}
		}
		public string breeds
		{
			get {return _breeds;}
			set {_breeds=value;}
		}
		public string earGapCode
		{
			get {return _earGapCode;}
			set {_earGapCode=value;}
		}
        public string birthDate
        {
            get { return _birthDate; }
            set { _birthDate = value; }
        }
	}
}
