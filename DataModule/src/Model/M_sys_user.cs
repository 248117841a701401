/*
 * A serializable user account record holding login credentials, personal details, user type,
 * client level and bookkeeping fields, all as strings. Each property only wraps a private field.
 * Nothing here checks formats, trims input or keeps fields consistent with each other, so
 * birthDate and the timestamps are whatever strings were supplied.
 */
using System;

namespace DataModule.Model
{
    /// <summary>
    /// Back-office or client user; clientLevel is "admin", "area" or empty.
    /// </summary>
    [Serializable]
    public class M_sys_user : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Not checked for uniqueness or emptiness here; any string is stored.
        /// </summary>
        private string _account;

        public string account
        {
            get { return _account; }
            set { _account = value; }
        }
        private string _password;

        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
        private string _phone;

        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        private string _trueName;

        public string trueName
        {
            get { return _trueName; }
            set { _trueName = value; }
        }
        private string _gender;

        public string gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
        private string _birthDate;

        public string birthDate
        {
            get { return _birthDate; }
            set { _birthDate = value; }
        }
        /// <summary>
        /// Kept independently of clientLevel; nothing here relates the two or restricts either to
        /// known values.
        /// </summary>
        private string _userType;

        public string userType
        {
            get { return _userType; }
            set { _userType = value; }
        }
        private string _clientLevel;

        /// <summary>
        /// Any string is stored, not only the values listed in the class summary, so code branching
        /// on it must handle other values and null.
        /// </summary>
        public string clientLevel
        {
            get { return _clientLevel; }
            set { _clientLevel = value; }
        }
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
