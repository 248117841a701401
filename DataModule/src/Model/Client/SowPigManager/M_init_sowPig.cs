/*
 * Defines the sow-management records as plain data objects: a flat per-sow row, and one class each
 * for weaning, back-fat checks, backup-pig moves, departures, heats, farrowing, gestation
 * abnormalities, matings, pen moves, pregnancy checks and the breeding-pig file. Every public
 * property wraps a private field without validation or conversion, so dates stay strings, unset
 * strings read as null and unset int or double values read as 0. Many field names recur across the
 * classes, such as farmCode, earCode, parity and roomNumber, but nothing in the file copies or
 * links values between objects. The using directive lets the Serializable attribute that three
 * classes carry resolve.
 */
using System;

namespace DataModule.Model.Client.SowPigManager
{
    /// <summary>
    /// One row per sow that gathers, in a single object, fields whose names match the separate
    /// event classes below: identity and breed, parity, a mating with its boar, a check with an
    /// abnormal type, a move into a farrowing room, litter counts and weaning dates. Nothing fills
    /// these from the event objects, so each value is set on its own.
    /// </summary>
    public class M_init_sowPig : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Each record type in this file carries its own farmCode string, and nothing checks it
        /// against the other objects' values.
        /// </summary>
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        /// <summary>
        /// earCode and earGapCode are two separate identifiers held side by side, and nothing here
        /// keeps them consistent with each other.
        /// </summary>
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        private string _earGapCode;

        public string earGapCode
        {
            get { return _earGapCode; }
            set { _earGapCode = value; }
        }
        /// <summary>
        /// breed and breeds differ by one letter but are independent strings, so swapping one for
        /// the other still compiles and goes unnoticed.
        /// </summary>
        private string _breed;

        public string breed
        {
            get { return _breed; }
            set { _breed = value; }
        }
        private string _breeds;

        public string breeds
        {
            get { return _breeds; }
            set { _breeds = value; }
        }
        /// <summary>
        /// Compare farrowingroomNumber further down: this class keeps two room strings, and setting
        /// one leaves the other unchanged.
        /// </summary>
        private string _roomNumber;

        public string roomNumber
        {
            get { return _roomNumber; }
            set { _roomNumber = value; }
        }
        /// <summary>
        /// An int, so an unset parity reads as 0 rather than null, and a reader cannot tell a
        /// missing parity from a zero one.
        /// </summary>
        private int _parity;

        public int parity
        {
            get { return _parity; }
            set { _parity = value; }
        }
        /// <summary>
        /// Dates in this class are strings that nothing parses, so an empty or malformed date is
        /// stored exactly as given.
        /// </summary>
        private string _preAblactationDate;

        public string preAblactationDate
        {
            get { return _preAblactationDate; }
            set { _preAblactationDate = value; }
        }
        /// <summary>
        /// Same name as M_t_mating.matingDate, but no mating object writes here; editing a mating
        /// leaves this row's value as it was.
        /// </summary>
        private string _matingDate;

        public string matingDate
        {
            get { return _matingDate; }
            set { _matingDate = value; }
        }
        /// <summary>
        /// A single boar code here, whereas M_t_mating below keeps three separate boar slots.
        /// </summary>
        private string _boarEarCode;

        public string boarEarCode
        {
            get { return _boarEarCode; }
            set { _boarEarCode = value; }
        }
        private string _checkDate;

        public string checkDate
        {
            get { return _checkDate; }
            set { _checkDate = value; }
        }
        /// <summary>
        /// Free text, separate from the abnormalType on M_t_gestationAbnormal; the setter accepts
        /// any string.
        /// </summary>
        private string _abnormalType;

        public string abnormalType
        {
            get { return _abnormalType; }
            set { _abnormalType = value; }
        }
        private string _moveDate;

        public string moveDate
        {
            get { return _moveDate; }
            set { _moveDate = value; }
        }
        /// <summary>
        /// Note the lower-case r in farrowingroomNumber; the name differs in case style from
        /// roomNumber, and each holds its own room string.
        /// </summary>
        private string _farrowingroomNumber;

        public string farrowingroomNumber
        {
            get { return _farrowingroomNumber; }
            set { _farrowingroomNumber = value; }
        }
        private string _farrowingDate;

        public string farrowingDate
        {
            get { return _farrowingDate; }
            set { _farrowingDate = value; }
        }
        /// <summary>
        /// The five litter counts are independent ints that start at 0. No total is kept or checked
        /// here, while M_t_farrowing also stores liveCount and totalCount beside the same five
        /// counts.
        /// </summary>
        private int _healthCount;

        public int healthCount
        {
            get { return _healthCount; }
            set { _healthCount = value; }
        }
        private int _weakCount;

        public int weakCount
        {
            get { return _weakCount; }
            set { _weakCount = value; }
        }
        private int _abnormalCount;

        public int abnormalCount
        {
            get { return _abnormalCount; }
            set { _abnormalCount = value; }
        }
        private int _stillbirthCount;

        public int stillbirthCount
        {
            get { return _stillbirthCount; }
            set { _stillbirthCount = value; }
        }
        private int _mummyCount;

        public int mummyCount
        {
            get { return _mummyCount; }
            set { _mummyCount = value; }
        }
        /// <summary>
        /// preAblactationDate and ablactationDate are both free strings, and the class does not
        /// compare or order them.
        /// </summary>
        private string _ablactationDate;

        public string ablactationDate
        {
            get { return _ablactationDate; }
            set { _ablactationDate = value; }
        }
        /// <summary>
        /// Only creator and createTime exist here; this class has no updateBy or updateTime pair,
        /// while most classes in this file do.
        /// </summary>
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
    }

    /// <summary>
    /// Weaning record for one sow: a live count, a double coteWeight, two room and column pairs
    /// (the in-prefixed ones and the plain ones), a serial number, parity, room manager, and create
    /// and update stamps.
    /// </summary>
    public class M_t_ablactation : GenericClass
    {
        private string startAblactationDate { get; set; }

        private string endAblactationDate { get; set; }
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        private string _ablactationDate;

        public string ablactationDate
        {
            get { return _ablactationDate; }
            set { _ablactationDate = value; }
        }
        /// <summary>
        /// An int that reads 0 until set, so a record with no count given looks the same as one
        /// reporting zero.
        /// </summary>
        private int _liveCount;

        public int liveCount
        {
            get { return _liveCount; }
            set { _liveCount = value; }
        }
        /// <summary>
        /// A double, so fractional values are kept and an unset weight reads as 0.0; M_t_farrowing
        /// has a field of the same name that is not linked to this one.
        /// </summary>
        private double _coteWeight;

        public double coteWeight
        {
            get { return _coteWeight; }
            set { _coteWeight = value; }
        }
        /// <summary>
        /// The in-prefixed room and column sit next to the plain roomNumber and columnNumber, so
        /// one row can name two locations; nothing here orders or compares them.
        /// </summary>
        private string _inRoomNumber;

        public string inRoomNumber
        {
            get { return _inRoomNumber; }
            set { _inRoomNumber = value; }
        }
        private string _inColumnNumber;

        public string inColumnNumber
        {
            get { return _inColumnNumber; }
            set { _inColumnNumber = value; }
        }
        private string _roomNumber;

        public string roomNumber
        {
            get { return _roomNumber; }
            set { _roomNumber = value; }
        }
        private string _columnNumber;

        public string columnNumber
        {
            get { return _columnNumber; }
            set { _columnNumber = value; }
        }
        /// <summary>
        /// serialNum is text and is not generated or checked for uniqueness by this class.
        /// </summary>
        private string _serialNum;

        public string serialNum
        {
            get { return _serialNum; }
            set { _serialNum = value; }
        }
        private string _remark;

        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private int _parity;

        public int parity
        {
            get { return _parity; }
            set { _parity = value; }
        }
        /// <summary>
        /// Free-text name field; departure, farrowing, gestation-abnormality and mating records
        /// each carry their own roomManager too.
        /// </summary>
        private string _roomManager;

        public string roomManager
        {
            get { return _roomManager; }
            set { _roomManager = value; }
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

    /// <summary>
    /// Back-fat check record of one sow; backFat is the thickness in millimetres.
    /// </summary>
    [Serializable]
    public class M_t_backDart : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        /// <summary>
        /// Free text: any string is accepted, including null, and no list of check kinds is
        /// enforced.
        /// </summary>
        private string _dartType;

        public string dartType
        {
            get { return _dartType; }
            set { _dartType = value; }
        }
        private string _checkDate;

        public string checkDate
        {
            get { return _checkDate; }
            set { _checkDate = value; }
        }
        /// <summary>
        /// Held as a string, so the setter does not check that it is numeric or within any range,
        /// and the unit named in the summary is not enforced by the type.
        /// </summary>
        private string _backFat;

        public string backFat
        {
            get { return _backFat; }
            set { _backFat = value; }
        }
    }

    /// <summary>
    /// Move record for a group of backup pigs: unlike the per-sow classes it carries batchNo,
    /// gender, an int pigCount and a double weight, as well as ear codes, breed, birth date,
    /// buyFarm, in and out rooms, and stamps.
    /// </summary>
    public class M_t_backupMove : GenericClass
    {

        private string startMoveDate { get; set; }
        private string endMoveDate { get; set; }
      
        /// <summary>
        /// This is id's backing field even though the buyFarm property comes between them; member
        /// order in a C# class does not affect compilation.
        /// </summary>
        private string _id;

        /// <summary>
        /// Reads and writes _buyFarm, which is declared at the end of the class; C# resolves the
        /// name wherever in the class the field appears.
        /// </summary>
        public string buyFarm
        {
            get { return _buyFarm; }
            set { _buyFarm = value; }
        }

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _batchNo;

        public string batchNo
        {
            get { return _batchNo; }
            set { _batchNo = value; }
        }
        /// <summary>
        /// Gender is a free string, so spelling and values are not constrained here.
        /// </summary>
        private string _gender;

        public string gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
        private string _outRoomNumber;

        public string outRoomNumber
        {
            get { return _outRoomNumber; }
            set { _outRoomNumber = value; }
        }
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        private string _inRoomNumber;

        public string inRoomNumber
        {
            get { return _inRoomNumber; }
            set { _inRoomNumber = value; }
        }
        private string _inColumnNumber;

        public string inColumnNumber
        {
            get { return _inColumnNumber; }
            set { _inColumnNumber = value; }
        }
        /// <summary>
        /// pigCount is an int that reads 0 until set; nothing compares it with weight or with the
        /// ear codes.
        /// </summary>
        private int _pigCount;

        public int pigCount
        {
            get { return _pigCount; }
            set { _pigCount = value; }
        }
        /// <summary>
        /// A double here, while M_t_departure stores its weight as a string, so code moving values
        /// between the two has to convert.
        /// </summary>
        private double _weight;

        public double weight
        {
            get { return _weight; }
            set { _weight = value; }
        }
        private string _moveDate;

        public string moveDate
        {
            get { return _moveDate; }
            set { _moveDate = value; }
        }
        private string _earGapCode;

        public string earGapCode
        {
            get { return _earGapCode; }
            set { _earGapCode = value; }
        }
        private string _breed;

        public string breed
        {
            get { return _breed; }
            set { _breed = value; }
        }
        private string _breeds;

        public string breeds
        {
            get { return _breeds; }
            set { _breeds = value; }
        }
        private string _birthDate;

        public string birthDate
        {
            get { return _birthDate; }
            set { _birthDate = value; }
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
        /// <summary>
        /// Backing field for buyFarm, declared last but used by the property near the top; renaming
        /// either one means updating both places.
        /// </summary>
        private string _buyFarm;
    }

    /// <summary>
    /// Departure record for one pig: date and type, a cause with smallCause and detailedCause
    /// beside it, room and column, gender, parity and status, room manager, remark, and weight,
    /// price and amount, plus create and update stamps.
    /// </summary>
    public class M_t_departure : GenericClass
    {

        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _serialNum;

        public string serialNum
        {
            get { return _serialNum; }
            set { _serialNum = value; }
        }
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        private string _departureDate;

        public string departureDate
        {
            get { return _departureDate; }
            set { _departureDate = value; }
        }
        private string _departureType;

        public string departureType
        {
            get { return _departureType; }
            set { _departureType = value; }
        }
        /// <summary>
        /// departureCause, smallCause and detailedCause are three separate strings, and nothing
        /// here requires the finer ones to agree with the broader one.
        /// </summary>
        private string _departureCause;

        public string departureCause
        {
            get { return _departureCause; }
            set { _departureCause = value; }
        }
        private string _smallCause;

        public string smallCause
        {
            get { return _smallCause; }
            set { _smallCause = value; }
        }
        private string _detailedCause;

        public string detailedCause
        {
            get { return _detailedCause; }
            set { _detailedCause = value; }
        }
        private string _roomNumber;

        public string roomNumber
        {
            get { return _roomNumber; }
            set { _roomNumber = value; }
        }
        private string _columnNumber;

        public string columnNumber
        {
            get { return _columnNumber; }
            set { _columnNumber = value; }
        }
        private string _gender;

        public string gender
        {
            get { return _gender; }
            set { _gender = value; }
        }
        /// <summary>
        /// An int, so a departing pig with no parity set reads as 0.
        /// </summary>
        private int _parity;

        public int parity
        {
            get { return _parity; }
            set { _parity = value; }
        }
        /// <summary>
        /// M_t_move and M_t_sowPig also carry a pigStatus string, and this code keeps none of the
        /// three in step.
        /// </summary>
        private string _pigStatus;

        public string pigStatus
        {
            get { return _pigStatus; }
            set { _pigStatus = value; }
        }
        private string _roomManager;

        public string roomManager
        {
            get { return _roomManager; }
            set { _roomManager = value; }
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

        private string _remark;

        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// Unlike the double weight in M_t_backupMove, weight, price and amount here are strings,
        /// so arithmetic on them needs parsing first, and a non-numeric value is stored without
        /// complaint.
        /// </summary>
        private string _weight;

        public string weight
        {
            get { return _weight; }
            set { _weight = value; }
        }
        private string _price;

        public string price
        {
            get { return _price; }
            set { _price = value; }
        }
        /// <summary>
        /// amount is stored rather than computed: with weight "100" and price "20", nothing in this
        /// class sets amount to "2000".
        /// </summary>
        private string _amount;

        public string amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
    }

    /// <summary>
    /// Gilt heat record: first, second and third heat of the gilt earGapCode.
    /// </summary>
    [Serializable]
    public class M_t_estrus : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        /// <summary>
        /// Keyed by earGapCode alone; this is the only class in the file without an earCode field.
        /// </summary>
        private string _earGapCode;

        public string earGapCode
        {
            get { return _earGapCode; }
            set { _earGapCode = value; }
        }
        /// <summary>
        /// The three heat fields are independent strings with no ordering check, so a later heat
        /// can be set while an earlier one is still null.
        /// </summary>
        private string _firstEstrus;

        public string firstEstrus
        {
            get { return _firstEstrus; }
            set { _firstEstrus = value; }
        }
        private string _secondEstrus;

        public string secondEstrus
        {
            get { return _secondEstrus; }
            set { _secondEstrus = value; }
        }
        private string _threeEstrus;

        public string threeEstrus
        {
            get { return _threeEstrus; }
            set { _threeEstrus = value; }
        }
        private string _birthDate;

        public string birthDate
        {
            get { return _birthDate; }
            set { _birthDate = value; }
        }
        private string _remark;

        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
    }

    /// <summary>
    /// Farrowing record for one sow: the litter split into health, weak, abnormal, stillbirth and
    /// mummy counts, with liveCount and totalCount beside them, plus delivery man, room, cote code
    /// and weights, serial number, parity, room manager, batch and stamps.
    /// </summary>
    public class M_t_farrowing : GenericClass
    {
        private string startFarrowingDate { get; set; }
        private string endFarrowingDate { get; set; }

        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        private string _farrowingDate;

        public string farrowingDate
        {
            get { return _farrowingDate; }
            set { _farrowingDate = value; }
        }
        private string _farrowingType;

        public string farrowingType
        {
            get { return _farrowingType; }
            set { _farrowingType = value; }
        }
        /// <summary>
        /// Each count is an independent int starting at 0. liveCount and totalCount are stored, not
        /// summed from these: with 10 healthy, 1 weak and 1 stillborn, nothing here sets totalCount
        /// to 12.
        /// </summary>
        private int _healthCount;

        public int healthCount
        {
            get { return _healthCount; }
            set { _healthCount = value; }
        }
        private int _weakCount;

        public int weakCount
        {
            get { return _weakCount; }
            set { _weakCount = value; }
        }
        private int _abnormalCount;

        public int abnormalCount
        {
            get { return _abnormalCount; }
            set { _abnormalCount = value; }
        }
        private int _stillbirthCount;

        public int stillbirthCount
        {
            get { return _stillbirthCount; }
            set { _stillbirthCount = value; }
        }
        private int _mummyCount;

        public int mummyCount
        {
            get { return _mummyCount; }
            set { _mummyCount = value; }
        }
        private string _deliveryMan;

        public string deliveryMan
        {
            get { return _deliveryMan; }
            set { _deliveryMan = value; }
        }
        private string _roomNumber;

        public string roomNumber
        {
            get { return _roomNumber; }
            set { _roomNumber = value; }
        }
        private string _coteCode;

        public string coteCode
        {
            get { return _coteCode; }
            set { _coteCode = value; }
        }
        /// <summary>
        /// coteWeight and avgCoteWeight are both stored doubles: a coteWeight of 15.0 over 10 live
        /// piglets leaves avgCoteWeight at 0.0 unless a caller sets it to 1.5.
        /// </summary>
        private double _coteWeight;

        public double coteWeight
        {
            get { return _coteWeight; }
            set { _coteWeight = value; }
        }
        private double _avgCoteWeight;

        public double avgCoteWeight
        {
            get { return _avgCoteWeight; }
            set { _avgCoteWeight = value; }
        }
        private int _liveCount;

        public int liveCount
        {
            get { return _liveCount; }
            set { _liveCount = value; }
        }
        private int _totalCount;

        public int totalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }
        private string _serialNum;

        public string serialNum
        {
            get { return _serialNum; }
            set { _serialNum = value; }
        }
        private string _remark;

        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private int _parity;

        public int parity
        {
            get { return _parity; }
            set { _parity = value; }
        }
        private string _roomManager;

        public string roomManager
        {
            get { return _roomManager; }
            set { _roomManager = value; }
        }
        /// <summary>
        /// batchNo is text with the same name as M_t_backupMove.batchNo, and nothing here links the
        /// two.
        /// </summary>
        private string _batchNo;

        public string batchNo
        {
            get { return _batchNo; }
            set { _batchNo = value; }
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

    /// <summary>
    /// Gestation-abnormality record for one sow: check date, surveyor, abnormal type and cause,
    /// room, serial number, parity, remark, room manager, and create and update stamps.
    /// </summary>
    public class M_t_gestationAbnormal : GenericClass
    {
        private string startCheckDate { get; set; }
        private string endCheckDate { get; set; }

        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        private string _checkDate;

        public string checkDate
        {
            get { return _checkDate; }
            set { _checkDate = value; }
        }
        private string _surveyor;

        public string surveyor
        {
            get { return _surveyor; }
            set { _surveyor = value; }
        }
        /// <summary>
        /// Type and cause are free strings that the setters store unchecked, so no fixed list of
        /// abnormal types applies here.
        /// </summary>
        private string _abnormalType;

        public string abnormalType
        {
            get { return _abnormalType; }
            set { _abnormalType = value; }
        }
        private string _abnormalCause;

        public string abnormalCause
        {
            get { return _abnormalCause; }
            set { _abnormalCause = value; }
        }
        private string _roomNumber;

        public string roomNumber
        {
            get { return _roomNumber; }
            set { _roomNumber = value; }
        }
        private string _serialNum;

        public string serialNum
        {
            get { return _serialNum; }
            set { _serialNum = value; }
        }
        /// <summary>
        /// An int, so an unset parity reads as 0, just as in the other records.
        /// </summary>
        private int _parity;

        public int parity
        {
            get { return _parity; }
            set { _parity = value; }
        }
        private string _remark;

        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private string _roomManager;

        public string roomManager
        {
            get { return _roomManager; }
            set { _roomManager = value; }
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

    /// <summary>
    /// Mating record, the widest event class here: the sow, mating type, three boar code slots,
    /// date and breeder, room and serial number, plus stored figures such as the mating count,
    /// cause count, last interval days, barren and gestation days, an expected birth date and
    /// several int markers.
    /// </summary>
    public class M_t_mating : GenericClass
    {
        private string startMatingDate { get; set; }
        private string endMatingDate { get; set; }

        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        private string _matingType;

        public string matingType
        {
            get { return _matingType; }
            set { _matingType = value; }
        }
        /// <summary>
        /// boarEarCode, boarEarCode2 and boarEarCode3 are three independent slots. The class does
        /// not require the first to be filled before the others, and unused slots read as null.
        /// </summary>
        private string _boarEarCode;

        public string boarEarCode
        {
            get { return _boarEarCode; }
            set { _boarEarCode = value; }
        }
        private string _boarEarCode2;

        public string boarEarCode2
        {
            get { return _boarEarCode2; }
            set { _boarEarCode2 = value; }
        }
        private string _boarEarCode3;

        public string boarEarCode3
        {
            get { return _boarEarCode3; }
            set { _boarEarCode3 = value; }
        }
        private string _matingDate;

        public string matingDate
        {
            get { return _matingDate; }
            set { _matingDate = value; }
        }
        private string _breeder;

        public string breeder
        {
            get { return _breeder; }
            set { _breeder = value; }
        }
        private string _roomNumber;

        public string roomNumber
        {
            get { return _roomNumber; }
            set { _roomNumber = value; }
        }
        private string _serialNum;

        public string serialNum
        {
            get { return _serialNum; }
            set { _serialNum = value; }
        }
        private int _parity;

        public int parity
        {
            get { return _parity; }
            set { _parity = value; }
        }
        private string _remark;

        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private string _roomManager;

        public string roomManager
        {
            get { return _roomManager; }
            set { _roomManager = value; }
        }
        private int _matingNum;

        public int matingNum
        {
            get { return _matingNum; }
            set { _matingNum = value; }
        }
        /// <summary>
        /// matingCause is text and causeNum an int, and nothing here ties the number to the cause.
        /// </summary>
        private string _matingCause;

        public string matingCause
        {
            get { return _matingCause; }
            set { _matingCause = value; }
        }
        private int _causeNum;

        public int causeNum
        {
            get { return _causeNum; }
            set { _causeNum = value; }
        }
        /// <summary>
        /// Stored as an int, not computed from the dates, so lastIntervalDays does not change when
        /// lastAblactationDate or matingDate is edited.
        /// </summary>
        private int _lastIntervalDays;

        public int lastIntervalDays
        {
            get { return _lastIntervalDays; }
            set { _lastIntervalDays = value; }
        }
        private string _barrenDate;

        public string barrenDate
        {
            get { return _barrenDate; }
            set { _barrenDate = value; }
        }
        private string _lastAblactationDate;

        public string lastAblactationDate
        {
            get { return _lastAblactationDate; }
            set { _lastAblactationDate = value; }
        }
        /// <summary>
        /// This int shares its name with the M_t_gestationAbnormal class but holds only a number;
        /// it is not a reference to such a record.
        /// </summary>
        private int _gestationAbnormal;

        public int gestationAbnormal
        {
            get { return _gestationAbnormal; }
            set { _gestationAbnormal = value; }
        }
        /// <summary>
        /// delivery and dieout are ints that start at 0, and this class gives them no further
        /// meaning or range.
        /// </summary>
        private int _delivery;

        public int delivery
        {
            get { return _delivery; }
            set { _delivery = value; }
        }
        private int _dieout;

        public int dieout
        {
            get { return _dieout; }
            set { _dieout = value; }
        }
        /// <summary>
        /// breedingType is a separate string from matingType, and nothing here keeps them
        /// consistent.
        /// </summary>
        private string _breedingType;

        public string breedingType
        {
            get { return _breedingType; }
            set { _breedingType = value; }
        }
        private string _checkDate;

        public string checkDate
        {
            get { return _checkDate; }
            set { _checkDate = value; }
        }
        /// <summary>
        /// barrenDays and gestationDays are stored ints; neither is recalculated from barrenDate,
        /// matingDate or checkDate.
        /// </summary>
        private int _barrenDays;

        public int barrenDays
        {
            get { return _barrenDays; }
            set { _barrenDays = value; }
        }
        private int _gestationDays;

        public int gestationDays
        {
            get { return _gestationDays; }
            set { _gestationDays = value; }
        }
        /// <summary>
        /// A string like the other dates; it is not derived from matingDate plus gestationDays, so
        /// it stays whatever was last set.
        /// </summary>
        private string _prepBirthDate;

        public string prepBirthDate
        {
            get { return _prepBirthDate; }
            set { _prepBirthDate = value; }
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

    /// <summary>
    /// Pen move record for one sow: the move date, in-prefixed and plain room and column pairs,
    /// serial number, status, gestation days, move type, parity, and create and update stamps.
    /// </summary>
    public class M_t_move : GenericClass
    {
        private string startMoveDate { get; set; }
        private string endMoveDate { get; set; }

        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        private string _moveDate;

        public string moveDate
        {
            get { return _moveDate; }
            set { _moveDate = value; }
        }
        /// <summary>
        /// The class keeps inRoomNumber and inColumnNumber beside roomNumber and columnNumber, and
        /// does not update one pair from the other when a move is recorded.
        /// </summary>
        private string _inRoomNumber;

        public string inRoomNumber
        {
            get { return _inRoomNumber; }
            set { _inRoomNumber = value; }
        }
        private string _inColumnNumber;

        public string inColumnNumber
        {
            get { return _inColumnNumber; }
            set { _inColumnNumber = value; }
        }
        private string _roomNumber;

        public string roomNumber
        {
            get { return _roomNumber; }
            set { _roomNumber = value; }
        }
        private string _columnNumber;

        public string columnNumber
        {
            get { return _columnNumber; }
            set { _columnNumber = value; }
        }
        private string _serialNum;

        public string serialNum
        {
            get { return _serialNum; }
            set { _serialNum = value; }
        }
        private string _pigStatus;

        public string pigStatus
        {
            get { return _pigStatus; }
            set { _pigStatus = value; }
        }
        /// <summary>
        /// A stored int with the same name as M_t_mating.gestationDays; neither value is copied to
        /// or checked against the other.
        /// </summary>
        private int _gestationDays;

        public int gestationDays
        {
            get { return _gestationDays; }
            set { _gestationDays = value; }
        }
        /// <summary>
        /// moveType is free text, and the setter accepts any string without checking.
        /// </summary>
        private string _moveType;

        public string moveType
        {
            get { return _moveType; }
            set { _moveType = value; }
        }
        private int _parity;

        public int parity
        {
            get { return _parity; }
            set { _parity = value; }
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
    /// <summary>
    /// Pregnancy check record of one sow; result is 妊娠, 可疑 or 失败.
    /// </summary>
    [Serializable]
    public class M_t_pregnancyTest : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;

        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _earCode;

        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        /// <summary>
        /// The test date is an unparsed string, so no date format or ordering against other records
        /// is enforced.
        /// </summary>
        private string _testDate;

        public string testDate
        {
            get { return _testDate; }
            set { _testDate = value; }
        }
        /// <summary>
        /// The setter accepts any string, so the three values in the summary are not enforced; a
        /// misspelt or empty result is stored as given.
        /// </summary>
        private string _result;

        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
    }

    /// <summary>
    /// 种猪档案表
    /// </summary>
    public class M_t_sowPig : GenericClass
    {
        private string startCreateDate { get; set; }
        private string endCreateDate { get; set; }

        private string _id;
        /// <summary>
        /// 主键
        /// </summary>
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _farmCode;
        /// <summary>
        /// 养猪场
        /// </summary>
        public string farmCode
        {
            get { return _farmCode; }
            set { _farmCode = value; }
        }
        private string _earCode;
        /// <summary>
        /// 核心猪号
        /// </summary>
        public string earCode
        {
            get { return _earCode; }
            set { _earCode = value; }
        }
        private string _earGapCode;
        /// <summary>
        /// 耳隔标编号
        /// </summary>
        public string earGapCode
        {
            get { return _earGapCode; }
            set { _earGapCode = value; }
        }
        /// <summary>
        /// fatherEarCode and motherEarCode are plain strings; nothing here checks that they name
        /// existing pigs or differ from this pig's own earCode.
        /// </summary>
        private string _fatherEarCode;
        /// <summary>
        /// 父亲核心号
        /// </summary>
        public string fatherEarCode
        {
            get { return _fatherEarCode; }
            set { _fatherEarCode = value; }
        }
        private string _motherEarCode;
        /// <summary>
        /// 母亲核心号
        /// </summary>
        public string motherEarCode
        {
            get { return _motherEarCode; }
            set { _motherEarCode = value; }
        }
        private string _breed;
        /// <summary>
        /// 品种
        /// </summary>
        public string breed
        {
            get { return _breed; }
            set { _breed = value; }
        }
        private string _breeds;
        /// <summary>
        /// 品系
        /// </summary>
        public string breeds
        {
            get { return _breeds; }
            set { _breeds = value; }
        }
        private string _birthDate;
        /// <summary>
        /// 出生日期
        /// </summary>
        public string birthDate
        {
            get { return _birthDate; }
            set { _birthDate = value; }
        }
        private string _roomNumber;
        /// <summary>
        /// 房间号
        /// </summary>
        public string roomNumber
        {
            get { return _roomNumber; }
            set { _roomNumber = value; }
        }
        private string _columnNumber;
        /// <summary>
        /// 栏位号
        /// </summary>
        public string columnNumber
        {
            get { return _columnNumber; }
            set { _columnNumber = value; }
        }
        /// <summary>
        /// Free text; the setter does not limit it to any set of statuses.
        /// </summary>
        private string _pigStatus;
        /// <summary>
        /// 猪只状态
        /// </summary>
        public string pigStatus
        {
            get { return _pigStatus; }
            set { _pigStatus = value; }
        }
        private int _parity;
        /// <summary>
        /// 胎次
        /// </summary>
        public int parity
        {
            get { return _parity; }
            set { _parity = value; }
        }
        /// <summary>
        /// eventName and eventDate are independent strings, so setting one neither sets nor clears
        /// the other.
        /// </summary>
        private string _eventName;
        /// <summary>
        /// 事件名称
        /// </summary>
        public string eventName
        {
            get { return _eventName; }
            set { _eventName = value; }
        }
        private string _eventDate;
        /// <summary>
        /// 事件日期
        /// </summary>
        public string eventDate
        {
            get { return _eventDate; }
            set { _eventDate = value; }
        }
        private string _mark;
        /// <summary>
        /// 猪耳标识
        /// </summary>
        public string mark
        {
            get { return _mark; }
            set { _mark = value; }
        }
        private string _intoDate;
        /// <summary>
        /// 入栏日期
        /// </summary>
        public string intoDate
        {
            get { return _intoDate; }
            set { _intoDate = value; }
        }
        /// <summary>
        /// An int starting at 0 with the same name as M_t_mating.matingNum; this code does not copy
        /// or sync the two.
        /// </summary>
        private int _matingNum;
        /// <summary>
        /// 配种次数
        /// </summary>
        public int matingNum
        {
            get { return _matingNum; }
            set { _matingNum = value; }
        }
        private string _intoType;
        /// <summary>
        /// 入场方式
        /// </summary>
        public string intoType
        {
            get { return _intoType; }
            set { _intoType = value; }
        }
        /// <summary>
        /// Shares its name with M_t_departure.departureDate, but nothing in this file copies a
        /// departure's date into this field.
        /// </summary>
        private string _departureDate;
        /// <summary>
        /// 离栏日期
        /// </summary>
        public string departureDate
        {
            get { return _departureDate; }
            set { _departureDate = value; }
        }
        private string _creator;
        /// <summary>
        /// 创建人
        /// </summary>
        public string creator
        {
            get { return _creator; }
            set { _creator = value; }
        }
        private string _createTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }
        private string _updateBy;
        /// <summary>
        /// 修改人
        /// </summary>
        public string updateBy
        {
            get { return _updateBy; }
            set { _updateBy = value; }
        }
        private string _updateTime;
        /// <summary>
        /// 修改时间
        /// </summary>
        public string updateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
        /// <summary>
        /// days is a string with no summary; unlike the int day counts in M_t_mating it is text, so
        /// any arithmetic needs parsing first.
        /// </summary>
        private string _days;

        public string days
        {
            get { return _days; }
            set { _days = value; }
        }

        /// <summary>
        /// Same name as M_t_backupMove.buyFarm, but each class holds its own string, and no value
        /// passes between them here.
        /// </summary>
        private string _buyFarm;

        public string buyFarm
        {
            get { return _buyFarm; }
            set { _buyFarm = value; }
        }

    }
}
