/*
 * Holds one collection entry as a mutable set of string properties, each a plain get/set over its
 * own private field. It records farm, order and serial codes, the animal's ear code and breed, the
 * collection date and collector, and measured quality values from collectVolume to fraction. No
 * property checks range or format, so density, motility or deformity rate is stored exactly as
 * typed, possibly null, empty or non-numeric. Any arithmetic on these values must parse them
 * first.
 */
namespace DataModule.Model.Client.BoarPigManager
{
	public class M_t_semen : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _farmCode;
		private	string _orderCode;
		private	string _serialNum;
		private	string _earCode;
		private	string _breed;
		/// <summary>
		/// These quality readings are independent strings; none is derived from another, and
		/// fraction is not computed from the rest in this class.
		/// </summary>
		private	string _collectVolume;
		private	string _tinct;
		private	string _smell;
		private	string _spermMotility;
		private	string _density;
		private	string _deformityRate;
		private	string _fraction;
		private	string _collector;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;

		/// <summary>
		/// collectDate and remarks are declared after the audit fields and collector's property
		/// comes last, but this order has no effect on how any value is stored or read.
		/// </summary>
		private	string _collectDate;
		private string _remarks;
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
		public string breed
		{
			get {return _breed;}
			set {_breed=value;}
		}
		public string collectVolume
		{
			get {return _collectVolume;}
			set {_collectVolume=value;}
		}
		public string tinct
		{
			get {return _tinct;}
			set {_tinct=value;}
		}
		public string smell
		{
			get {return _smell;}
			set {_smell=value;}
		}
		public string spermMotility
		{
			get {return _spermMotility;}
			set {_spermMotility=value;}
		}
		public string density
		{
			get {return _density;}
			set {_density=value;}
		}
		public string deformityRate
		{
			get {return _deformityRate;}
			set {_deformityRate=value;}
		}
		public string fraction
		{
			get {return _fraction;}
			set {_fraction=value;}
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
		public string collectDate
		{
			get {return _collectDate;}
			set {_collectDate=value;}
		}
		public string remarks
		{
			get {return _remarks;}
			set {_remarks=value;}
		}
		public string collector
		{
			get {return _collector;}
			set {_collector=value;}
		}
	}
}
