/*
 * Holds one disease check record for a farm room and batch. Each property reads and writes its own
 * private backing field with no checks, and the dates and pigCount are strings that callers must
 * parse.
 */
using System;
namespace DataModule.Model.Client.GoodsPigManager
{
    public class M_t_disease : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _checkDate;
        private String _roomNumber;
        private String _batchNo;
        private String _pigCount;
        private String _remark;
        private String _creator;
        private String _createTime;
        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String checkDate { get { return _checkDate; } set { _checkDate = value; } }
        public String roomNumber { get { return _roomNumber; } set { _roomNumber = value; } }
        public String batchNo { get { return _batchNo; } set { _batchNo = value; } }
        /// <summary>
        /// pigCount is text, so an empty or non-numeric value is stored exactly as given.
        /// </summary>
        public String pigCount { get { return _pigCount; } set { _pigCount = value; } }
        public String remark { get { return _remark; } set { _remark = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        /// <summary>
        /// The constructor sets nothing, so every field starts as null until assigned.
        /// </summary>
        public M_t_disease()
        {
        }
    }
}
