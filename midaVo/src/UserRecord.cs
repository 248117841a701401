/*
 * Keeps saved login records in an XML file whose User elements each hold UserCode, UserPwd, Remind
 * and LastLogin children. The class holds no state: every method loads the file named by FileName
 * afresh, finds elements by XPath, and the writing methods save the whole document back to the
 * same path. WriteXML updates the matching record or appends a new one under the root, UpdateXML
 * changes only the password, DeleteNode removes records, and the two readers return all records or
 * one user's password and Remind value. A User missing a looked-up child makes SelectSingleNode
 * return null, and the next member access throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;

namespace midaVo
{
    public class UserRecord
    {
        public UserRecord()
        {
        }

       

        /// <summary>
        /// 读取全部用户
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public List<USERINFO> ReadAllUser(string FileName)
        {
            List<USERINFO> Ul = new List<USERINFO>();
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(FileName);
            XmlNodeList xnl = xd.SelectNodes("//User");
            if (xnl != null)
            {
                foreach (XmlNode Node in xnl)
                {
                    USERINFO Rec = new USERINFO();
                    Rec.UserCode = Node.SelectSingleNode("UserCode").InnerText;
                    Rec.UserPwd = Node.SelectSingleNode("UserPwd").InnerText;
                    Rec.Remind = Node.SelectSingleNode("Remind").InnerText;
                    Rec.LastLogin = Node.SelectSingleNode("LastLogin").InnerText;
                    Ul.Add(Rec);
                }
            }
            // LastLogin is compared as text; because WriteXML writes it as yyyy-MM-dd HH:mm:ss,
            // text order matches time order, so the most recently written login comes first.
            Ul = Ul.OrderByDescending(c => c.LastLogin).ToList();
            return Ul;
        }

        /// <summary>
        /// 密码保存
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="UserCode"></param>
        /// <returns></returns>
        public string[] ReadPwdFromUser(string FileName, string UserCode)
        {
            // Both slots stay null when no User has that code; when several match, the last one in
            // document order wins.
            string[] UserArray = new string[2];
            Array.Clear(UserArray, 0, UserArray.Length);

            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(FileName);
            XmlNodeList xnl = xd.SelectNodes("//User");
            if (xnl != null)
            {
                foreach (XmlNode Node in xnl)
                {
                    if (Node.SelectSingleNode("UserCode").InnerText == UserCode)
                    {
                        UserArray[0] = Node.SelectSingleNode("UserPwd").InnerText;
                        UserArray[1] = Node.SelectSingleNode("Remind").InnerText;
                    }
                }
            }
            return UserArray;
        }

        public void WriteXML(string FileName, string UserCode, string UserPwd, string Remind)
        {
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(FileName);
            XmlNodeList xnl = xd.SelectNodes("//User");
            if (xnl != null)
            {
                foreach (XmlNode Node in xnl)
                {
                    // Only the first matching User is updated, with LastLogin set to the current
                    // local time, and the method returns right after saving, so the append below
                    // runs only when no code matched.
                    if (Node.SelectSingleNode("UserCode").InnerText == UserCode)
                    {
                        Node.SelectSingleNode("UserPwd").InnerText = UserPwd;
                        Node.SelectSingleNode("Remind").InnerText = Remind;
                        Node.SelectSingleNode("LastLogin").InnerText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        xd.Save(FileName);
                        return;
                    }
                }
            }

            //添加空白节点
            XmlElement xeUser_UserCode = xd.CreateElement("UserCode");
            XmlText xtUser_UserCode = xd.CreateTextNode(UserCode);
            XmlElement xeUser_UserPwd = xd.CreateElement("UserPwd");
            XmlText xtUser_UserPwd = xd.CreateTextNode(UserPwd);
            XmlElement xeUser_Remind = xd.CreateElement("Remind");
            XmlText xtUser_Remind = xd.CreateTextNode(Remind);
            XmlElement xeUser_LastLogin = xd.CreateElement("LastLogin");
            XmlText xtUser_LastLogin = xd.CreateTextNode(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            XmlNode xn = xd.CreateNode(XmlNodeType.Element, "User", "");
            // Each LastChild call picks up the element just appended, so the text lands inside it
            // and the children keep the order UserCode, UserPwd, Remind, LastLogin.
            xn.AppendChild(xeUser_UserCode); xn.LastChild.AppendChild(xtUser_UserCode);
            xn.AppendChild(xeUser_UserPwd); xn.LastChild.AppendChild(xtUser_UserPwd);
            xn.AppendChild(xeUser_Remind); xn.LastChild.AppendChild(xtUser_Remind);
            xn.AppendChild(xeUser_LastLogin); xn.LastChild.AppendChild(xtUser_LastLogin);
            XmlElement xe = xd.DocumentElement;
            // The new User becomes the last child of the root element.
            xe.AppendChild(xn);
            xd.Save(FileName);
        }

        /// <summary>
        /// 根据用户代码删除该用户
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="UserCode"></param>
        public void DeleteNode(string FileName, string UserCode)
        {
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(FileName);
            XmlNodeList xnl = xd.SelectNodes("//UserCode");
            if (xnl != null)
            {
                foreach (XmlNode Node in xnl)
                {
                    // Matching uses the UserCode element's InnerXml, and each match removes its
                    // whole parent User element from that User's own parent; the file is saved
                    // even when nothing matched.
                    if (Node.InnerXml == UserCode)
                        Node.ParentNode.ParentNode.RemoveChild(Node.ParentNode);
                }
            }
            xd.Save(FileName);
        }

        public void UpdateXML(string FileName, string UserCode, string UserPassword)
        {

            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(FileName);
            XmlNodeList xnl = xd.SelectNodes("//User");
            if (xnl != null)
            {
                foreach (XmlNode Node in xnl)
                {
                    // Every User with this code gets the new password; Remind and LastLogin keep
                    // their values.
                    if (Node.SelectSingleNode("UserCode").InnerText == UserCode)
                    {
                        Node.SelectSingleNode("UserPwd").InnerText = UserPassword;
                    }
                }
            }
            xd.Save(FileName);
        }
    }

    /// <summary>
    /// Plain record filled by ReadAllUser; every field starts as an empty string rather than null.
    /// </summary>
    public class USERINFO
    {
        public string UserCode = "";
        public string UserPwd = "";
        public string Remind  = "";
        public string LastLogin ="";
    }
}
