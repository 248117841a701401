/*
 * A serializable link record that assigns a role to a user at one farm, one row per user, farm and
 * role. The ids and mark are strings without validation. Roles not tied to any farm use a sentinel
 * string instead of null.
 */
using System;

namespace DataModule.Model
{
    /// <summary>
    /// Gives user uId role rId at farm fId ("-1" for back-office roles) when mark is true.
    /// </summary>
    [Serializable]
    public class M_sys_user_farm_role : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _uId;

        public string uId
        {
            get { return _uId; }
            set { _uId = value; }
        }
        /// <summary>
        /// Compared as text, so only the exact string "-1" marks a back-office role; null or empty
        /// counts as a different case.
        /// </summary>
        private string _fId;

        public string fId
        {
            get { return _fId; }
            set { _fId = value; }
        }
        private string _rId;

        public string rId
        {
            get { return _rId; }
            set { _rId = value; }
        }
        /// <summary>
        /// Holds its true or false as text, so readers must compare strings.
        /// </summary>
        private string _mark;

        public string mark
        {
            get { return _mark; }
            set { _mark = value; }
        }
        private string _creator;

        public string creator
        {
            get { return _creator; }
            set { _creator = value; }
        }
        private string _createTime;

        public string createTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }
        private string _updateBy;

        public string updateBy
        {
            get { return _updateBy; }
            set { _updateBy = value; }
        }
        private string _updateTime;

        public string updateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
    }
}
