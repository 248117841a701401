/*
 * Holds one immune record for a single pig identified by earCode on a farm, with that pig's
 * pigStatus, parity, matingNum, gender and roomNumber, the product model and supplier, and audit
 * fields. It shares immuneName, pigStatus and periodDate with M_t_immune, all strings, so those
 * values copy across without conversion. Every property reads and writes its own private field
 * with no checks.
 */
using System;

namespace DataModule.Model.Client.ImmuneHealthcare
{
    public class M_t_immuneRecord : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _immuneName;
        private String _injectionDate;
        private String _earCode;
        private String _pigStatus;
        private String _model;
        private String _remark;
        private String _supplier;
        /// <summary>
        /// parity and matingNum are text, so "2" and "02" stay distinct values, and sorting them
        /// orders them as strings rather than numbers.
        /// </summary>
        private String _parity;
        private String _roomNumber;
        private String _matingNum;
        private String _gender;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;
        private String _periodDate;
        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String immuneName { get { return _immuneName; } set { _immuneName = value; } }
        public String injectionDate { get { return _injectionDate; } set { _injectionDate = value; } }
        public String earCode { get { return _earCode; } set { _earCode = value; } }
        public String pigStatus { get { return _pigStatus; } set { _pigStatus = value; } }
        public String model { get { return _model; } set { _model = value; } }
        public String remark { get { return _remark; } set { _remark = value; } }
        public String supplier { get { return _supplier; } set { _supplier = value; } }
        public String parity { get { return _parity; } set { _parity = value; } }
        public String roomNumber { get { return _roomNumber; } set { _roomNumber = value; } }
        public String matingNum { get { return _matingNum; } set { _matingNum = value; } }
        public String gender { get { return _gender; } set { _gender = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        public String periodDate { get { return _periodDate; } set { _periodDate = value; } }
        /// <summary>
        /// The constructor sets nothing, so all eighteen fields start null.
        /// </summary>
        public M_t_immuneRecord()
        {
        }
    }
}
