/*
 * A serializable record for one template code value, made of plain string properties that each
 * wrap a private field. Nothing here validates, trims or converts, and nothing raises change
 * notifications, so any string, null included, is stored exactly as given. typeKey links the value
 * to its code type, and nothing here checks that the type exists.
 */
using System;

namespace DataModule.Model
{
    /// <summary>
    /// Template code value that belongs to the code type typeKey.
    /// </summary>
    [Serializable]
    public class M_sys_codeValueTemplate : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _valueName;

        public string valueName
        {
            get { return _valueName; }
            set { _valueName = value; }
        }
        private string _valueCode;

        public string valueCode
        {
            get { return _valueCode; }
            set { _valueCode = value; }
        }
        private string _typeKey;

        public string typeKey
        {
            get { return _typeKey; }
            set { _typeKey = value; }
        }
        private string _ownedStatus;

        public string ownedStatus
        {
            get { return _ownedStatus; }
            set { _ownedStatus = value; }
        }
        private string _mark;

        public string mark
        {
            get { return _mark; }
            set { _mark = value; }
        }
    }
}
