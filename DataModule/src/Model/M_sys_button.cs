/*
 * Defines a flat data record for a button entry. Every field, including rank and the creation and
 * update times, is a string kept behind a property that stores and returns the value unchanged,
 * with no checks, defaults or change events.
 */
namespace DataModule.Model
{
     /// <summary>
     /// Deriving from GenericClass lets instances go into box&lt;T&gt;; the class declares no
     /// constructor, so it has the public parameterless one that the new() constraint there needs.
     /// </summary>
     public class M_sys_button:GenericClass
     {
         /**
            * 唯一标识
            */
         private string _id;
         /**
          * 按钮名称
          */
         private string _btnName;
         /**
          * 功能描述
          */
         private string _description;
         /**
          * 图标
          */
         private string _icon;
         /**
          * 排序
          */
         private string _rank;
         /**
          * 模块ID,如farm
          */
         private string _mId;
         /**
          * 标识,如update
          */
         private string _mark;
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
         public string id
         {
             set { _id = value; }
             get { return _id; }
         }

         public string btnName
         {
             set { _btnName = value; }
             get { return _btnName; }
         }

         public string description
         {
             set { _description = value; }
             get { return _description; }
         }

         public string icon
         {
             set { _icon = value; }
             get { return _icon; }
         }

         /// <summary>
         /// Kept as text, so a plain string comparison orders "10" before "9"; parse it first for
         /// numeric order.
         /// </summary>
         public string rank
         {
             set { _rank = value; }
             get { return _rank; }
         }

         public string mId
         {
             set { _mId = value; }
             get { return _mId; }
         }

         public string mark
         {
             set { _mark = value; }
             get { return _mark; }
         }

         public string creator
         {
             set { _creator = value; }
             get { return _creator; }
         }

         /// <summary>
         /// No date format is imposed; any string, or null, is stored as given.
         /// </summary>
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
     }
}
