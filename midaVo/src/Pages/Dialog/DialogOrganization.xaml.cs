/*
 * A dialog for inserting or editing one organization record. On load it sends a select request for
 * the organization structure to the server. Picking a tree node stores that node's id as the
 * parent in cmbPid.Tag, and closing the drop-down shows the node's name. In edit mode btnSave.Tag
 * holds the list being edited. If the chosen parent is a descendant of the edited organization,
 * that descendant is appended to the list with a new parent. Saving validates the input, turns the
 * list into DataTable rows, sends them over App.tcpClient and closes the window.
 */
using DataModule;
using DataModule.Model;
using midaVo.Method;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace midaVo.Pages.Dialog
{
    /// <summary>
    /// DialogOrganization.xaml 的交互逻辑
    /// </summary>
    public partial class DialogOrganization : Window
    {
        /// <summary>
        /// Flat list of all organizations, searched for ancestors when a parent is chosen; it must
        /// be set before a parent node is picked in edit mode.
        /// </summary>
        public List<M_sys_organization> lstOrganization;
        /// <summary>
        /// Chooses between InsertData and EditData, and whether id, creator and createTime are new
        /// values or come from the edited record.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.Insert;

        //是否取消选中的状态
        private bool blnCancel = false;

        public DialogOrganization()
        {
            InitializeComponent();
        }

        #region Click
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty string means valid; any other value is the message to show, and nothing is
            // sent.
            string strMsg = check();
            if (strMsg != "")
            {
                MessageBox.Show(strMsg);
                return;
            }
            ClassMsg objMsg = new ClassMsg()
            {
                cmd = this.OperMode == DataOperMode.Insert ? msgCommand.InsertData : msgCommand.EditData,
                mtype = msgType.SendRequest,
                source = this.Tag.ToString(),
                target = "jnDataServer.Control.C_sys_organization"
            };
            #region 构造传送model
            // In edit mode btnSave.Tag holds item [0], the edited organization, and may hold item
            // [1], a descendant to re-parent; in insert mode the list stays empty, and lstOrg[0]
            // is only read when not inserting.
            List<M_sys_organization> lstOrg = new List<M_sys_organization>();
            if (btnSave.Tag != null)
            {
                lstOrg = (List<M_sys_organization>)btnSave.Tag;
            }

            // Clone copies only the model's columns, with no rows; Level and Children are dropped
            // so that only the stored fields are sent.
            DataTable dt = new Method.Method().GetTableFromModel(new M_sys_organization()).Clone();
            dt.Columns.Remove("Level");
            dt.Columns.Remove("Children");

            DataRow dr = dt.NewRow();
            // Insert gets a fresh GUID; edit keeps the existing id so the server updates the same
            // record.
            dr["id"] = this.OperMode == DataOperMode.Insert ? Guid.NewGuid().ToString() : lstOrg[0].id;
            dr["orgName"] = txtOrgName.Text.Trim();
            dr["orgCode"] = txtOrgCode.Text.Trim();
            dr["introduction"] = txtIntroduction.Text.Trim();
            // The parent is blank when no node was chosen or the drop-down was cleared, which
            // makes this a top-level organization.
            dr["pId"] = cmbPid.Tag != null && cmbPid.Text != "" ? cmbPid.Tag.ToString() : "";
            dr["rank"] = txtRank.Text.Trim() == "" ? "0" : txtRank.Text.Trim();
            dr["mark"] = chkMark.IsChecked;
            // The first row of App.UserInfo is taken as the logged-in account.
            dr["creator"] = this.OperMode == DataOperMode.Insert ? App.UserInfo.Rows[0]["account"].ToString() : lstOrg[0].creator;
            dr["createTime"] = this.OperMode == DataOperMode.Insert ? "" : lstOrg[0].createTime;
            dr["updateBy"] = this.OperMode == DataOperMode.Insert ? "" : App.UserInfo.Rows[0]["account"].ToString();
            dr["updateTime"] = "";
            dt.Rows.Add(dr);

            //如果lstOrg中带有子对象，则把子对象也一起更新
            if (lstOrg != null && lstOrg.Count == 2)
            {
                // The second row carries the descendant added by tv_SelectedItemChanged; its pId
                // was already changed there, and here only updateBy is stamped.
                DataRow drChild = dt.NewRow();
                drChild["id"] = lstOrg[1].id;
                drChild["orgName"] = lstOrg[1].orgName;
                drChild["orgCode"] = lstOrg[1].orgCode;
                drChild["introduction"] = lstOrg[1].introduction;
                drChild["pId"] = lstOrg[1].pId;
                drChild["rank"] = lstOrg[1].rank;
                drChild["mark"] = lstOrg[1].mark;
                drChild["creator"] = lstOrg[1].creator;
                drChild["createTime"] = lstOrg[1].createTime;
                drChild["updateBy"] = App.UserInfo.Rows[0]["account"].ToString();
                drChild["updateTime"] = "";
                dt.Rows.Add(drChild);
            }
            #endregion

            objMsg.aryList.Add(dt);
            byte[] arrMsg = DataModule.Method.Method.GetBinaryFormatData(objMsg);
            try
            {
                App.tcpClient.Send(arrMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            // Clears the stored selection and the parent before closing; on a send failure the
            // return above leaves everything in place so the user can retry.
            btnSave.Tag = null;
            cmbPid.Tag = null;
            cmbPid.Text = "";
            this.Close();
        }
        #endregion

        #region Window事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.setVisibleState(this);

            //获取组织架构
            ClassMsg objMsg = new ClassMsg()
            {
                cmd = msgCommand.SelectData,
                mtype = msgType.SendRequest,
                msgRltDisplay = false,
                source = this.Tag.ToString(),
                target = "jnDataServer.Control.C_sys_organization",
            };
            objMsg.aryList.Add("PageLoad");
            Byte[] arrMsg = DataModule.Method.Method.GetBinaryFormatData(objMsg);
            try
            {
                App.tcpClient.Send(arrMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion 

        #region 事件
        private void cmbPid_DropDownClosed(object sender, EventArgs e)
        {
            //如果点击了树节点，则获取树节点的值
            if (tv.SelectedItem == null || blnCancel || txtOrgName.Text.Trim() == "")
            {
                // Also clears the parent when the name is blank or a self-parent pick was just
                // rejected; blnCancel is reset so the next close works normally.
                cmbPid.Tag = null;
                cmbPid.Text = "";
                blnCancel = false;
                return;
            }
            TreeViewItem tvi = tv.SelectedItem as TreeViewItem;
            StackPanel item = tvi.Header as StackPanel;
            // The first TextBlock in the node header is taken as the displayed name.
            List<TextBlock> objs = new CtrlsOper().GetChildObjects<TextBlock>(item, typeof(TextBlock));
            if (objs.Count > 0)
            {
                cmbPid.Text = objs[0].Text;
            }
        }

        private void tv_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView tv = sender as TreeView;
            if (tv.SelectedItem == null)
            {
                return;
            }

            //获取当前点击的对象
            TreeViewItem tvi = tv.SelectedItem as TreeViewItem;
            // Each tree item's Tag is expected to be its organization object.
            M_sys_organization objHead = tvi.Tag as M_sys_organization;

            //如果btnSave.Tag有值，则校验上级对象是否是当前编辑对象的子对象
            List<M_sys_organization> lstOrg = (List<M_sys_organization>)btnSave.Tag;
            // Only edit mode needs the cycle checks; a new record cannot yet be anyone's parent.
            if (btnSave.Tag != null)
            {
                M_sys_organization orgChild = lstOrg[0];
                if (orgChild.id == objHead.id)
                {
                    cmbPid.Text = "";
                    cmbPid.Tag = null;
                    blnCancel = true;
                    MessageBox.Show("对象不能是自己的父对象！");
                    return;
                }
                else
                {
                    // Drops a descendant appended by an earlier pick, so the list holds at most
                    // one extra item.
                    if (lstOrg.Count > 1)
                    {
                        lstOrg.RemoveAt(1);
                    }
                    List<M_sys_organization> lstFindParent = new List<M_sys_organization>();
                    //取所有对象
                    List<M_sys_organization> lstFrom = lstOrganization;
                    //取出当前的对象，进行递归
                    lstFindParent.Add(objHead);
                    //进行递归
                    lstFindParent = DiGuiFindParents(lstFrom, lstFindParent);
                    //取出当前节点选择的父对象中是否有当前编辑的对象
                    List<M_sys_organization> result = lstFindParent.Where(c => orgChild.id == c.id).ToList();
                    //如果父对象是当前编辑对象的子对象，则要把当前编辑的对象的父对象选择给子对象，供修改时选择
                    if (objHead.pId == orgChild.id || result.Count != 0)
                    {
                        // This mutates the tree item's own object: the descendant takes over the
                        // edited organization's old parent, so making it the new parent does not
                        // form a loop.
                        objHead.pId = orgChild.pId;
                        lstOrg.Add(objHead);
                        // btnSave.Tag, lstOrg and tv.Tag all point to the same list, so the
                        // appended item is also what btnSave_Click reads.
                        this.tv.Tag = lstOrg;
                    }
                }
            }
            // Runs for any accepted pick, including a descendant that was just re-parented.
            cmbPid.Tag = objHead.id;
        }

        /// <summary>
        /// 递归查询父节点
        /// </summary>
        /// <param name="lstOrg"></param>
        /// <param name="lstId"></param>
        /// <returns></returns>
        private List<M_sys_organization> DiGuiFindParents(List<M_sys_organization> lstOrg, List<M_sys_organization> lstId)
        {
            // Collects the organizations whose id is the pId of any item in lstId, then recurses
            // on them. For example, with A as root, B under A and C under B, starting from [C]
            // gives [B], then [A], then nothing, so the result is [B, A].
            List<M_sys_organization> lstResult = lstOrg.Where(c => lstId.Select(d => d.pId).Contains(c.id)).ToList();
            if (lstResult.Count == 0)
            {
                return new List<M_sys_organization>();
            }
            else
            {
                // Each level's parents are put before the higher ancestors; recursion ends when no
                // item has a matching parent.
                return lstResult.Concat(DiGuiFindParents(lstOrg, lstResult)).ToList();
            }
        }
        #endregion

        #region 校验输入项格式
        private string check()
        {
            string msg = "";
            if (txtOrgName.Text.Trim() == "")
            {
                msg = "组织架构名不能为空！";
                return msg;
            }
            //验证序号栏
            try
            {
                // Convert.ToInt32 throws on blank or non-numeric text, so an empty rank is also
                // rejected here.
                int i = Convert.ToInt32(txtRank.Text.Trim());
            }
            catch (Exception)
            {
                msg = "排序未被识别为数字！";
                return msg;
            }
            return "";
        }
        #endregion
    }
}
