/*
 * Holds one record keyed by farm code and ear code as a mutable set of string properties, each a
 * plain get/set over its own private field. It carries breed details, room, intake date, source
 * farm, a mark value and creator and update fields. No property checks or converts its value, so
 * intoDate is kept as a string in whatever format a caller supplies.
 */
namespace DataModule.Model.Client.BoarPigManager
{
	public class M_t_boarPigSemen : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private	string _earCode;
		private	string _breed;
		/// <summary>
		/// Independent of _breed: the two properties never copy or combine each other's values.
		/// </summary>
		private	string _breeds;
		private	string _roomNumber;
		private	string _intoDate;
		private	string _buyFarm;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
		private 	string _mark;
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
		public string roomNumber
		{
			get {return _roomNumber;}
			set {_roomNumber=value;}
		}
		public string intoDate
		{
			get {return _intoDate;}
			set {_intoDate=value;}
		}
		public string buyFarm
		{
			get {return _buyFarm;}
			set {_buyFarm=value;}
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
		public string mark
		{
			get {return _mark;}
			set {_mark=value;}
		}
	}
}
