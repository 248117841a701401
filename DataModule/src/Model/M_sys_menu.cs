/*
 * A serializable menu record that also serves as a node in a bindable tree. pId refers to the
 * parent's id, and Children holds the child nodes, so the menu hierarchy can be built and shown in
 * a tree view. The other properties are string holders with no checks. Because only two setters
 * notify, edits made to any other property after binding stay invisible to the view until it
 * rebinds.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DataModule.Model
{
    /// <summary>
    /// Menu tree node; Level and CurrenItemForeground raise PropertyChanged, the rest do not.
    /// </summary>
    [Serializable]
    public class M_sys_menu : GenericClass, INotifyPropertyChanged
    {
        /// <summary>
        /// The event's backing field is left out of binary serialization, so serializing a menu
        /// never tries to serialize the objects subscribed to it, such as bound views. A
        /// deserialized menu starts with no handlers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged under the given property name, but only if something is
        /// subscribed. The null check lets a menu that is not bound be updated without throwing.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _menuName;

        public string menuName
        {
            get { return _menuName; }
            set { _menuName = value; }
        }
        private string _description;

        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        private string _pId;

        public string pId
        {
            get { return _pId; }
            set { _pId = value; }
        }
        private string _useType;

        public string useType
        {
            get { return _useType; }
            set { _useType = value; }
        }
        private string _windowName;

        public string windowName
        {
            get { return _windowName; }
            set { _windowName = value; }
        }
        private string _openWay;

        public string openWay
        {
            get { return _openWay; }
            set { _openWay = value; }
        }
        private string _menuUrl;

        public string menuUrl
        {
            get { return _menuUrl; }
            set { _menuUrl = value; }
        }
        private string _rank;

        public string rank
        {
            get { return _rank; }
            set { _rank = value; }
        }
        private string _icon;

        public string icon
        {
            get { return _icon; }
            set { _icon = value; }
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
        private string _pName;

        public string pName
        {
            get { return _pName; }
            set { _pName = value; }
        }
        private int _Level;

        public int Level
        {
            get { return _Level; }
            // Notifies on every assignment, even when the new value equals the old one.
            set { _Level = value; OnPropertyChanged("Level"); }
        }
        private string _fontSize;

        public string fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
        private string _height;

        public string height
        {
            get { return _height; }
            set { _height = value; }
        }
        private string _borderBrush;

        public string borderBrush
        {
            get { return _borderBrush; }
            set { _borderBrush = value; }
        }
        private string _visible;

        public string visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        private string _visible_sj;

        public string visible_sj
        {
            get { return _visible_sj; }
            set { _visible_sj = value; }
        }
        private string _CurrenItemForeground;

        /// <summary>
        /// Stored as text, so whatever consumes it as a brush has to convert the string. Any string
        /// is accepted here.
        /// </summary>
        public string CurrenItemForeground
        {
            get { return _CurrenItemForeground; }
            // Notifies on every assignment, so setting the same value again still refreshes bound
            // views.
            set { _CurrenItemForeground = value; OnPropertyChanged("CurrenItemForeground"); }
        }
        /// <summary>
        /// Created together with the node and exposed without a setter, so callers build the tree
        /// by adding to or clearing this collection, never by replacing it. Being observable, its
        /// additions and removals reach a bound tree view. It is serialized along with the node, so
        /// a serialized menu carries its whole subtree.
        /// </summary>
        private ObservableCollection<M_sys_menu> _children = new ObservableCollection<M_sys_menu>();

        public ObservableCollection<M_sys_menu> Children
        {
            get { return _children; }
        }
    }
}
