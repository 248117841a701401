/*
 * Holds one immune entry for a farm: immuneName with feedDays, periodDate, type, pigStatus,
 * pigType and mark, plus audit fields. Each property is a plain pass-through to a private String
 * field, so no value is checked, trimmed or converted on the way in or out.
 */
using System;

namespace DataModule.Model.Client.ImmuneHealthcare
{
    public class M_t_immune : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _immuneName;
        private String _feedDays;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;
        private String _type;
        private String _pigStatus;
        private String _periodDate;
        private String _remark;
        /// <summary>
        /// mark and remark are separate fields; setting one never touches the other.
        /// </summary>
        private String _mark;
        private String _pigType;
        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String immuneName { get { return _immuneName; } set { _immuneName = value; } }
        public String feedDays { get { return _feedDays; } set { _feedDays = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        public String type { get { return _type; } set { _type = value; } }
        public String pigStatus { get { return _pigStatus; } set { _pigStatus = value; } }
        /// <summary>
        /// periodDate is also a string on M_t_immuneRecord, so the value copies between the two
        /// types without conversion.
        /// </summary>
        public String periodDate { get { return _periodDate; } set { _periodDate = value; } }
        public String remark { get { return _remark; } set { _remark = value; } }
        public String mark { get { return _mark; } set { _mark = value; } }
        public String pigType { get { return _pigType; } set { _pigType = value; } }
        /// <summary>
        /// The constructor sets nothing, so all fourteen fields start null.
        /// </summary>
        public M_t_immune()
        {
        }
    }
}
