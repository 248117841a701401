/*
 * A serializable record for one pig farm, holding names, contact details, scale, location and
 * bookkeeping fields as strings. Each property only wraps a private field, with no validation,
 * conversion or change notification, so values are kept exactly as supplied and null is allowed.
 * orgId ties the farm to an organisation record. pName is a separate copy, and nothing here
 * updates it when orgId changes, so the two have to be set together.
 */
using System;

namespace DataModule.Model
{
    /// <summary>
    /// Pig farm row; pName is the name of the organisation that orgId points to.
    /// </summary>
    [Serializable]
    public class M_sys_pigFarm : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmName;

        public string farmName
        {
            get { return _farmName; }
            set { _farmName = value; }
        }
        private string _shortName;

        public string shortName
        {
            get { return _shortName; }
            set { _shortName = value; }
        }
        private string _header;

        public string header
        {
            get { return _header; }
            set { _header = value; }
        }
        private string _phone;

        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        /// <summary>
        /// Held as text, so any numeric use of the scale needs parsing by the reader.
        /// </summary>
        private string _farmScale;

        public string farmScale
        {
            get { return _farmScale; }
            set { _farmScale = value; }
        }
        private string _province;

        public string province
        {
            get { return _province; }
            set { _province = value; }
        }
        private string _city;

        public string city
        {
            get { return _city; }
            set { _city = value; }
        }
        private string _country;

        public string country
        {
            get { return _country; }
            set { _country = value; }
        }
        private string _address;

        public string address
        {
            get { return _address; }
            set { _address = value; }
        }
        /// <summary>
        /// Only the id is stored; there is no reference to the organisation object.
        /// </summary>
        private string _orgId;

        public string orgId
        {
            get { return _orgId; }
            set { _orgId = value; }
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

        /// <summary>
        /// Timestamps are plain strings in whatever format the caller supplied; nothing here parses
        /// or checks them.
        /// </summary>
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
        private string _pName;

        public string pName
        {
            get { return _pName; }
            set { _pName = value; }
        }
    }
}
