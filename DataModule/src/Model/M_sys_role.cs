/*
 * A serializable role record of plain string properties. Because roleType is a string, the index
 * it holds must be converted to a number before it is used as a list position. Nothing here ties
 * it to a valid type.
 */
using System;

namespace DataModule.Model
{
    /// <summary>
    /// Role; roleType holds the index of the chosen role type.
    /// </summary>
    [Serializable]
    public class M_sys_role : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _roleName;

        public string roleName
        {
            get { return _roleName; }
            set { _roleName = value; }
        }
        private string _roleType;

        public string roleType
        {
            get { return _roleType; }
            set { _roleType = value; }
        }
        private string _mark;

        public string mark
        {
            get { return _mark; }
            set { _mark = value; }
        }
    }
}
