/*
 * Edits one code-type record in a dialog: on load it asks the server for the type data, and
 * picking a tree node sets the parent id kept in cmbPid.Tag. Saving runs in two steps:
 * btnSave_Click validates and sends a duplicate check through App.checkRepeatData, and the public
 * Save builds and sends the insert or edit. btnSave.Tag carries the shared state: element 0 is the
 * record being edited, and an optional element 1 is a copy of one of its descendants, moved to the
 * edited record's old parent. Save clears that state once its message is sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using midaVo.Method;
using DataModule.Model;
using DataModule;
using System.Collections;

namespace midaVo.Pages.Dialog
{
    public partial class DialogCodeTypeTemplate : Window
    {
        bool isSaveing = false;

        bool blnCancel = false; // 用于判断用户是否取消选择父级关系，如果是则父级赋值null，否则赋原值
        /// <summary>
        /// Full set of type records that the ancestor search in tv_SelectedItemChanged reads; it
        /// must be filled before a node is picked while btnSave.Tag is set.
        /// </summary>
        public List<DataModule.Model.M_sys_codeTypeTemplate> lstCodeTypeTemplate;

        public DataOperMode OperMode;

        public DialogCodeTypeTemplate()
        {
            InitializeComponent();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            
            string msg = check();
            if (msg != "")
            {
                MessageBox.Show(msg);
                return;
            }

            // Nothing is written here; only the duplicate check is sent, and the write itself is
            // built by the public Save.
            checkRepeatData(txtKey.Text.Trim(), txtName.Text.Trim());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.setVisibleState(this); 
            DataModule.ClassMsg classmsg = new ClassMsg();
            classmsg.cmd = DataModule.msgCommand.SelectData;
            classmsg.mtype = DataModule.msgType.SendRequest;
            classmsg.msgRltDisplay = false;
            // Tag must be set before the window loads; it is sent as the message source here, in
            // checkRepeatData and in Save.
            classmsg.source = this.Tag.ToString();
            classmsg.target = "jnDataServer.Control.C_sys_codeTypeTemplate";
            classmsg.aryList.Add("PageLoad");
            byte[] smsg = DataModule.Method.Method.GetBinaryFormatData(classmsg);
            try
            {
                App.tcpClient.Send(smsg, true);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                return;
            }
        }

       

        private void cmbPid_DropDownClosed(object sender, EventArgs e)
        {
            // The parent is cleared when nothing is selected, when tv_SelectedItemChanged rejected
            // the node as the record's own parent, or when the name is still empty; blnCancel is
            // reset so the next pick is judged afresh.
            if (tv.SelectedItem == null || blnCancel == true || txtName.Text.Trim() == "")
            {
                cmbPid.Tag = null;
                cmbPid.Text = "";
                blnCancel = false; // 复位用户操作，置为初始化状态
                return;
            }
            TreeViewItem selectItem = tv.SelectedItem as TreeViewItem;
            StackPanel tvStackPanel = selectItem.Header as StackPanel;
            // The header's first TextBlock holds the display name shown in the combo, while
            // cmbPid.Tag already holds the id set in tv_SelectedItemChanged.
            List<TextBlock> lstobj = new CtrlsOper().GetChildObjects<TextBlock>(tvStackPanel, typeof(TextBlock));
            if (lstobj.Count > 0)
            {
                cmbPid.Text = lstobj[0].Text;
            }
        }

        private void tv_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView tv = sender as TreeView;
            if (tv.SelectedItem == null)
                return;
            TreeViewItem selectItem = tv.SelectedItem as TreeViewItem;
            M_sys_codeTypeTemplate model = selectItem.Tag as M_sys_codeTypeTemplate;  //当前选中的菜单
            // btnSave.Tag is null for a new record, so in insert mode the self and loop checks
            // below are skipped and any node may become the parent.
            List<DataModule.Model.M_sys_codeTypeTemplate> lstTag = (List<DataModule.Model.M_sys_codeTypeTemplate>)btnSave.Tag;

            if (btnSave.Tag != null)
            {
                DataModule.Model.M_sys_codeTypeTemplate menuChild = lstTag[0];
                // 如果选择自己，提示后直接退出
                if (menuChild.id == model.id)
                {
                    cmbPid.Text = "";
                    cmbPid.Tag = null;
                    blnCancel = true;
                    MessageBox.Show("对象不能是自己的父对象！");
                    return;
                }

                // 如果已选择上级则进行后续的递归下级菜单操作
                if (lstTag.Count > 1)
                {
                    lstTag.RemoveAt(1);
                }
                // 递归查找是否当前选中的菜单是否是之前添加项目下的子项，如果是则互换2者的父子关系
                List<DataModule.Model.M_sys_codeTypeTemplate> lstFindId = new List<DataModule.Model.M_sys_codeTypeTemplate>();
                List<DataModule.Model.M_sys_codeTypeTemplate> lstData = lstCodeTypeTemplate;
                lstFindId.Add(model);
                // The result holds only ancestors of the chosen node, not the node itself, hence
                // the separate direct-child test on model.pId below.
                lstFindId = DiGuiFindParents(lstData, lstFindId);
                List<DataModule.Model.M_sys_codeTypeTemplate> lstRlt = (from c in lstFindId where menuChild.id == c.id select c).ToList();
                // If the chosen node lies below the edited record, making it the parent would form
                // a loop, so a copy of it is queued with the edited record's current pId and Save
                // sends it as a second row. Example: A is parent of B and B of C; editing B and
                // picking C gives C the pId A, and B then gets the pId C.
                if (model.pId == menuChild.id || lstRlt.Count != 0)
                {
                    // A copy, so the model held in the tree item's Tag and lstCodeTypeTemplate keeps its pId.
                    lstTag.Add(new DataModule.Model.M_sys_codeTypeTemplate { id = model.id, typeName = model.typeName, typeKey = model.typeKey, pId = menuChild.pId, ownedStatus = model.ownedStatus, mark = model.mark, creator = model.creator, createTime = model.createTime });
                    tv.Tag = lstTag;
                }
            }
            // Set on every pick that is not rejected, in insert mode too; Save uses it only while
            // cmbPid.Text is non-empty.
            cmbPid.Tag = model.id;
        }

        // 递归查找父节点
        private List<DataModule.Model.M_sys_codeTypeTemplate> DiGuiFindParents(List<DataModule.Model.M_sys_codeTypeTemplate> lstMenu, List<DataModule.Model.M_sys_codeTypeTemplate> lstId)
        {
            // Walks upward: finds records whose id is the pId of any input, then recurses on
            // those. Example: with C.pId=B, B.pId=A and A having no parent, [C] gives [B], then
            // [A], then nothing, so the result is [B, A]; an input whose parent is absent from
            // lstMenu gives an empty list.
            List<DataModule.Model.M_sys_codeTypeTemplate> lstFind = (from c in lstMenu where (from d in lstId select d.pId).Contains(c.id) select c).ToList();
            if (lstFind.Count == 0)
            {
                return new List<DataModule.Model.M_sys_codeTypeTemplate>();
            }
            return (from c in lstFind.Concat(DiGuiFindParents(lstMenu, lstFind)) select c).ToList();
        }


        private string check()
        {
            if (txtName.Text.Trim() == "")
            {
                return "类型名不能为空！";
            }
            if (txtKey.Text.Trim() == "")
            {
                return "类型键不能为空！";
            }

            return "";
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)   // 客户区域拖动
        {
            // DragMove throws when the left button is no longer pressed; the empty catch keeps
            // such a click from surfacing as an error.
            try
            {
                this.DragMove();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 检查输入主数据是否符合业务逻辑
        /// </summary>
        /// <param name="typeKey">类型键</param>
        /// <param name="typeName">类型名</param>
        private void checkRepeatData(string typeKey, string typeName)
        {
            ArrayList arylst = new ArrayList();
            Dictionary<string, string> dicConditions = new Dictionary<string, string>();
            List<DataModule.Model.M_sys_codeTypeTemplate> lstTag = new List<DataModule.Model.M_sys_codeTypeTemplate>();
            if (btnSave.Tag != null)
            {
                lstTag = (List<DataModule.Model.M_sys_codeTypeTemplate>)btnSave.Tag;
            }
            // In edit mode btnSave.Tag must already hold the edited record, whose id is sent with
            // the key and name; insert sends an empty id.
            string selectedID = OperMode == DataOperMode.Insert ? "" : lstTag[0].id;
            dicConditions.Add("id", selectedID);
            dicConditions.Add("typeKey", typeKey);
            dicConditions.Add("typeName", typeName);
            arylst.Add(dicConditions);

            App.checkRepeatData(this.Tag.ToString(), "jnDataServer.Control.C_sys_codeTypeTemplate", arylst);
        }

        // 接收服务端 保存操作的反馈
        public void Save()
        {
            ClassMsg classmsg = new ClassMsg();
            classmsg.cmd = (OperMode == DataOperMode.Insert ? DataModule.msgCommand.InsertData : DataModule.msgCommand.EditData);
            classmsg.mtype = DataModule.msgType.SendRequest;

            classmsg.source = this.Tag.ToString();
            classmsg.target = "jnDataServer.Control.C_sys_codeTypeTemplate";

            // 消息主体
            List<DataModule.Model.M_sys_codeTypeTemplate> lstTag = new List<DataModule.Model.M_sys_codeTypeTemplate>();
            if (btnSave.Tag != null)
            {
                lstTag = (List<DataModule.Model.M_sys_codeTypeTemplate>)btnSave.Tag;
            }
            // Clone copies only the schema, giving an empty table whose columns match the model.
            DataTable dt = new Method.Method().GetTableFromModel(new DataModule.Model.M_sys_codeTypeTemplate()).Clone();
            //移除没有数据库没有的字段
            dt.Columns.Remove("Level");
            dt.Columns.Remove("Children");

            DataRow dr = dt.NewRow();

            // Insert leaves id and createTime empty and takes the creator from the current
            // account; edit keeps id, creator and createTime from element 0 and records the
            // current account as updateBy.
            dr["id"] = OperMode == DataOperMode.Insert ? "" : lstTag[0].id;
            dr["typeName"] = txtName.Text.Trim();
            dr["typeKey"] = txtKey.Text.Trim();
            // pId is empty when no parent was picked or the combo text was cleared, so clearing
            // the combo detaches the record even if cmbPid.Tag still holds an id.
            dr["pId"] = cmbPid.Tag == null ? "" : (cmbPid.Text == "" ? "" : cmbPid.Tag.ToString());
            dr["ownedStatus"] = chkOwnedStatus.IsChecked;
            dr["mark"] = chkMark.IsChecked;
            dr["creator"] = OperMode == DataOperMode.Insert ? App.UserInfo.Rows[0]["account"].ToString() : lstTag[0].creator;
            dr["createTime"] = OperMode == DataOperMode.Insert ? "" : lstTag[0].createTime;
            dr["updateBy"] = OperMode == DataOperMode.Insert ? "" : App.UserInfo.Rows[0]["account"].ToString();
            dr["updateTime"] = "";

            dt.Rows.Add(dr);

            // 父级
            if (lstTag != null)
            {
                // Element 1 exists only after tv_SelectedItemChanged queued a moved descendant; it
                // goes as a second row with the current account as updateBy.
                if (lstTag.Count == 2)
                {
                    DataRow dr2 = dt.NewRow();
                    dr2["id"] = lstTag[1].id;
                    dr2["typeName"] = lstTag[1].typeName;
                    dr2["typeKey"] = lstTag[1].typeKey;
                    dr2["pId"] = lstTag[1].pId;
                    dr2["ownedStatus"] = lstTag[1].ownedStatus;
                    dr2["mark"] = lstTag[1].mark;
                    dr2["creator"] = lstTag[1].creator;
                    dr2["createTime"] = lstTag[1].createTime;
                    dr2["updateBy"] = App.UserInfo.Rows[0]["account"].ToString();
                    dr2["updateTime"] = "";
                    dt.Rows.Add(dr2);
                }
            }

            classmsg.aryList.Add(dt);
            byte[] msg = DataModule.Method.Method.GetBinaryFormatData(classmsg);
            try
            {
                // On a failed send the method returns before the reset below, so btnSave.Tag and
                // the chosen parent stay for another attempt.
                App.tcpClient.Send(msg, true);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            // 刷新数据后将变量恢复初始值
            this.btnSave.Tag = null;
            this.cmbPid.Tag = null;
            this.cmbPid.Text = "";
        }
    }
}
