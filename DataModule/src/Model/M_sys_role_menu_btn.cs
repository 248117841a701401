/*
 * A serializable link record that joins a role, a menu and a button by their ids, one row per
 * grant. The ids and mark are plain strings without validation, so readers must compare mark as
 * text. Nothing here stops two rows from existing for the same role, menu and button.
 */
using System;

namespace DataModule.Model
{
    /// <summary>
    /// Grants button bId of menu mId to role rId when mark is true.
    /// </summary>
    [Serializable]
    public class M_sys_role_menu_btn : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _rId;

        public string rId
        {
            get { return _rId; }
            set { _rId = value; }
        }
        private string _mId;

        public string mId
        {
            get { return _mId; }
            set { _mId = value; }
        }
        private string _bId;

        public string bId
        {
            get { return _bId; }
            set { _bId = value; }
        }
        /// <summary>
        /// Holds the grant flag as text; any string, null included, is accepted and stored.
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
