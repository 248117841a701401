/*
 * Models a code-type record that doubles as a tree node for binding: pId names the parent record,
 * Children holds child nodes, and Level and pName carry tree display data. It implements
 * INotifyPropertyChanged, but only the typeName setter raises the event, so a bound view refreshes
 * on typeName changes alone. As a GenericClass subclass it fits box<T>.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace DataModule.Model
{
    public class M_sys_codeTypeTemplate : GenericClass, INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        //实现Tree的属性绑定
        public int Level
        {
            // Level defaults to 0 and pName to empty; neither setter raises PropertyChanged.
            set { _Level = value; }
            get { return _Level; }
        }
        public string pName
        {
            set { _pName = value; }
            get { return _pName; }
        }
        /// <summary>
        /// Created once per instance and exposed only through a getter, so callers change the tree
        /// by adding or removing items, which ObservableCollection reports through its own change
        /// events.
        /// </summary>
        private ObservableCollection<M_sys_codeTypeTemplate> _children = new ObservableCollection<M_sys_codeTypeTemplate>();
        private int _Level = 0;
        private string _pName = "";


        public string id
        {
            set { _id = value; }
            get { return _id; }
        }
        public string typeName
        {
            set { _typeName = value;

            // The null check skips the event when nothing is subscribed; the event fires after the
            // field is set, even when the new value equals the old one.
            if (PropertyChanged!=null)
            PropertyChanged(this,new PropertyChangedEventArgs("typeName"));
            }
            get { return _typeName; }
        }
        public string typeKey
        {
            set { _typeKey = value; }
            get { return _typeKey; }
        }
        public string pId
        {
            set { _pId = value; }
            get { return _pId; }
        }
        public string mark
        {
            set { _mark = value; }
            get { return _mark; }
        }
        public string ownedStatus
        {
            set { _ownedStatus = value; }
            get { return _ownedStatus; }
        }
        public string creator
        {
            set { _creator = value; }
            get { return _creator; }
        }
        public string createTime
        {
            set { _createTime = value; }
            get { return _createTime; }
        }
        public string updateBy
        {
            set { _updateBy = value; }
            get { return _updateBy; }
        }
        public string updateTime
        {
            set { _updateTime = value; }
            get { return _updateTime; }
        }
        //非数据库列
        public ObservableCollection<M_sys_codeTypeTemplate> Children
        {
            get { return _children; }
        }
        /**
            * 唯一标识
            */
        private string _id;
        /**
         * 编码类型名称
         */
        private string _typeName;
        /**
         * 编码类型键值
         */
        private string _typeKey;
        /**
         * 上级类型id
         */
        private string _pId;
        /**
         * 备注
         */
        private string _mark;
        /**
         * 是否占用
         */
        private string _ownedStatus;
        /**
         * 建立人
         */
        private string _creator;
        /**
         * 建立时间
         */
        private string _createTime;
        /**
         * 修改人
         */
        private string _updateBy;
        /**
         * 修改时间
         */
        private string _updateTime;
    }
}
