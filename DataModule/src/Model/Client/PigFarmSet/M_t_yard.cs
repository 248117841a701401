/*
 * Holds one yard entry for a farm: name, yardType, roomNumber, rank, capacity, manager and mark,
 * plus audit fields, each a string passed straight through to a private field.
 */
using System;

namespace DataModule.Model.Client.PigFarmSet
{
    public class M_t_yard : GenericClass
    {
        private String _id;
        private String _farmCode;
        private String _name;
        private String _yardType;
        private String _roomNumber;
        private String _rank;
        private String _creator;
        private String _createTime;
        private String _updateBy;
        private String _updateTime;
        /// <summary>
        /// capacity and rank are strings, so compared as text "10" sorts before "9"; callers that
        /// need numeric order must parse them.
        /// </summary>
        private String _capacity;
        private String _manager;
        private String _mark;

        public String id { get { return _id; } set { _id = value; } }
        public String farmCode { get { return _farmCode; } set { _farmCode = value; } }
        public String name { get { return _name; } set { _name = value; } }
        public String yardType { get { return _yardType; } set { _yardType = value; } }
        public String roomNumber { get { return _roomNumber; } set { _roomNumber = value; } }
        public String rank { get { return _rank; } set { _rank = value; } }
        public String creator { get { return _creator; } set { _creator = value; } }
        public String createTime { get { return _createTime; } set { _createTime = value; } }
        public String updateBy { get { return _updateBy; } set { _updateBy = value; } }
        public String updateTime { get { return _updateTime; } set { _updateTime = value; } }
        public String capacity { get { return _capacity; } set { _capacity = value; } }
        public String manager { get { return _manager; } set { _manager = value; } }
        public String mark { get { return _mark; } set { _mark = value; } }
        /// <summary>
        /// The constructor sets nothing, so all thirteen fields start null.
        /// </summary>
        public M_t_yard()
        {
        }
    }
}
