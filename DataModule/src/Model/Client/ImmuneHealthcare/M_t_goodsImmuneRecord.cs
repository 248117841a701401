/*
 * Holds one immune entry keyed by batchNo and roomNumber; unlike M_t_immuneRecord it has no
 * earCode, parity or gender. Every value, including injectionDate, feedDays and the audit times,
 * is a string kept in a private backing field with no parsing or checks. The audit pairs
 * creator/createTime and updateBy/updateTime are only stored; nothing here fills them in.
 */
using System;

namespace DataModule.Model.Client.ImmuneHealthcare
{
    public class M_t_goodsImmuneRecord : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _immuneName;
        private String _injectionDate;
        private String _batchNo;
        private String _feedDays;
        private String _pigStatus;
        private String _roomNumber;
        private String _model;
        private String _supplier;
        private String _remark;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;

        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String immuneName { get { return _immuneName; } set { _immuneName = value; } }
        public String injectionDate { get { return _injectionDate; } set { _injectionDate = value; } }
        public String batchNo { get { return _batchNo; } set { _batchNo = value; } }
        /// <summary>
        /// feedDays is text, so a value such as "30" must be parsed by the caller before any date
        /// arithmetic with injectionDate.
        /// </summary>
        public String feedDays { get { return _feedDays; } set { _feedDays = value; } }
        public String pigStatus { get { return _pigStatus; } set { _pigStatus = value; } }
        public String roomNumber { get { return _roomNumber; } set { _roomNumber = value; } }
        public String model { get { return _model; } set { _model = value; } }
        public String supplier { get { return _supplier; } set { _supplier = value; } }
        public String remark { get { return _remark; } set { _remark = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        /// <summary>
        /// The constructor sets nothing, so all fifteen fields start null.
        /// </summary>
        public M_t_goodsImmuneRecord()
        {
        }
    }
}
