/*
 * Holds one cost entry as a mutable set of string properties, each a plain get/set over its own
 * private field. It records pay date, pay type, category, type, amount, remark, farm code and
 * creator and update fields. Because amount is a string, totals over several entries require
 * parsing each value, and a null or non-numeric amount passes through unchanged.
 */
namespace DataModule.Model.Client.CostAccounting
{
	public class M_t_cost : GenericClass
	{
		#region Private members

		private	string _id;
		private	string _payDate;
		private	string _payType;
		private	string _category;
		/// <summary>
		/// _type and _category are separate values, and neither is checked against the other.
		/// </summary>
		private	string _type;
		private	string _amount;
		private	string _remark;
		private	string _creator;
		private	string _createTime;
		private	string _updateBy;
		private	string _updateTime;
		private string _farmCode;
		#endregion

		public string id
		{
			get {return _id;}
			set {_id=value;}
		}
		public string payDate
		{
			get {return _payDate;}
			set {_payDate=value;}
		}
		public string payType
		{
			get {return _payType;}
			set {_payType=value;}
		}
        public string farmCode {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
		public string category
		{
			get {return _category;}
			set {_category=value;}
		}
		public string amount
		{
			get {return _amount;}
			set {_amount=value;}
		}
		public string remark
		{
			get {return _remark;}
			set {_remark=value;}
		}
		public string type
		{
			get {return _type;}
			set {_type=value;}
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
