/*
 * A serializable organisation record used as a tree node. pId holds the parent's id, and Children
 * collects the child organisations, so the hierarchy can be assembled and bound to a tree. Values
 * are stored as given, without checks. No change notification is implemented, so property edits,
 * Level included, are not pushed to bound views. Only additions and removals in Children are
 * observable.
 */
using System;
using System.Collections.ObjectModel;

namespace DataModule.Model
{
    /// <summary>
    /// Organisation tree node.
    /// </summary>
    [Serializable]
    public class M_sys_organization : GenericClass
    {
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _orgName;

        public string orgName
        {
            get { return _orgName; }
            set { _orgName = value; }
        }
        private string _orgCode;

        public string orgCode
        {
            get { return _orgCode; }
            set { _orgCode = value; }
        }
        private string _introduction;

        public string introduction
        {
            get { return _introduction; }
            set { _introduction = value; }
        }
        private string _pId;

        public string pId
        {
            get { return _pId; }
            set { _pId = value; }
        }
        private string _rank;

        public string rank
        {
            get { return _rank; }
            set { _rank = value; }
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

        /// <summary>
        /// Nothing here derives Level from pId or from the node's position in Children. Whoever
        /// builds the tree must set it.
        /// </summary>
        public int Level
        {
            get { return _Level; }
            set { _Level = value; }
        }
        /// <summary>
        /// Read-only and created with the object, so the tree grows by adding to this collection.
        /// It is serialized with the node, taking the whole subtree along.
        /// </summary>
        private ObservableCollection<M_sys_organization> _children = new ObservableCollection<M_sys_organization>();

        public ObservableCollection<M_sys_organization> Children
        {
            get { return _children; }
        }
    }
}
