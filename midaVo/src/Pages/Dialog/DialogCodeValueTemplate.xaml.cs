/*
 * Edits one code-value record: the user enters a name and code and picks a code type by
 * double-clicking the type tree, whose key is kept in txtTypeKey.Tag while its name is shown in
 * txtTypeKey.Text. btnSave_Click validates and sends a duplicate check through
 * App.checkRepeatData, and the public Save sends the insert or edit. In edit mode btnSave.Tag must
 * hold a DataTable whose first row is the record; Window_Loaded fills the fields from it and
 * requests the type tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;

namespace midaVo.Pages.Dialog
{
    public partial class DialogCodeValueTemplate : Window
    {
        /// <summary>
        /// Insert or edit; edit reads the id from btnSave.Tag and also closes the window after Save
        /// sends.
        /// </summary>
        public DataOperMode OperMode;

        public DialogCodeValueTemplate()
        {
            InitializeComponent();
        }

        // 保存或修改数据
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            string msg = check();
            if (msg != "")
            {
                MessageBox.Show(msg);
                return;
            }

            checkRepeatData(txtValueName.Text.Trim(), txtValueCode.Text.Trim());
        }

        // 保存数据
        public void Save()
        {
            DataModule.ClassMsg classmsg = new DataModule.ClassMsg();
            classmsg.cmd = (OperMode == DataOperMode.Insert ? DataModule.msgCommand.InsertData : DataModule.msgCommand.EditData);
            classmsg.mtype = DataModule.msgType.SendRequest;
            classmsg.source = this.Tag.ToString();
            classmsg.target = "jnDataServer.Control.C_sys_codeValueTemplate";

            DataTable dt = new Method.Method().GetTableFromModel(new DataModule.Model.M_sys_codeValueTemplate()).Clone();

            DataRow dr = dt.NewRow();
            // Insert sends an empty id; edit reuses the id of row 0 in the DataTable held by
            // btnSave.Tag.
            dr["id"] = OperMode == DataOperMode.Insert ? "" : ((DataTable)btnSave.Tag).Rows[0]["id"].ToString();
            dr["valueName"] = txtValueName.Text.Trim();
            dr["valueCode"] = txtValueCode.Text.Trim();
            // The type key comes from the tag, not the visible type name; check has ensured the
            // tag is set.
            dr["typeKey"] = txtTypeKey.Tag.ToString();
            dr["ownedStatus"] = chkOwnedStatus.IsChecked;
            dr["mark"] = chkMark.IsChecked;
            dt.Rows.Add(dr);

            classmsg.aryList.Add(dt);
            byte[] msg = DataModule.Method.Method.GetBinaryFormatData(classmsg);
            try
            {
                App.tcpClient.Send(msg, true);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }
            // Only edit closes the window; after an insert it stays open with the fields as typed.
            if (OperMode == DataOperMode.Edit)
            {
                this.Close();
            }


        }


        #region 私有方法集合
        /// <summary>
        /// 检查输入的系统字典数据是否存在不符合要求的记录
        /// </summary>
        /// <returns>如果有错误则返回字符串用于提示</returns>
        private string check()
        {
            if (txtValueName.Text.Trim() == "")
            {
                return "字典名不能为空！";
            }
            if (txtValueCode.Text.Trim() == "")
            {
                return "字典值不能为空！";
            }
            // Both the shown name and the key in the tag are required, since Save and
            // checkRepeatData read the tag.
            if (txtTypeKey.Text.Trim() == "" || txtTypeKey.Tag == null)
            {
                return "字典类型不能为空！";
            }
            // A new record must be sent with chkMark checked; an edit may still uncheck it.
            if (OperMode == DataOperMode.Insert && chkMark.IsChecked == false)
            {
                return "无法添加禁用数据！";
            }
            return "";
        }

        /// <summary>
        /// 进入窗口事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.setVisibleState(this); 
            // Only edit mode prefills the fields and requests the type tree; in insert mode the
            // fields start as they are.
            if (OperMode == DataOperMode.Edit)
            {
                DataRow editModel = ((DataTable)btnSave.Tag).Rows[0];
                txtValueName.Text = editModel["ValueName"].ToString();
                txtValueCode.Text = editModel["ValueCode"].ToString();
                txtTypeKey.Text = editModel["pName"].ToString();
                txtTypeKey.Tag = editModel["TypeKey"].ToString();
                // The status columns arrive as display text, so only the exact string 启用 counts as
                // checked.
                chkOwnedStatus.IsChecked = editModel["ownedStatus"].ToString() == "启用" ? true : false;
                chkMark.IsChecked = editModel["mark"].ToString() == "启用" ? true : false;

                // 加载类型树，以备找到对应的pName的父类键值
                treeType.Visibility = Visibility.Visible;
                DataModule.ClassMsg classmsg = new DataModule.ClassMsg();
                classmsg.cmd = DataModule.msgCommand.SelectData;
                classmsg.mtype = DataModule.msgType.SendRequest;
                classmsg.sourceRecvedDoAction = "dlgTree";
                classmsg.msgRltDisplay = false;
                classmsg.source = this.Tag.ToString();
                classmsg.target = "jnDataServer.Control.C_sys_codeTypeTemplate";
                byte[] msg2 = DataModule.Method.Method.GetBinaryFormatData(classmsg);
                try
                {
                    App.tcpClient.Send(msg2, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }

        }


        //双击树节点选取数据类型
        private void tvCodeTypeTemplate_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // Double-clicking takes the node's model: its name is shown, and its key is what Save
            // and checkRepeatData send.
            DataModule.Model.M_sys_codeTypeTemplate selectTreeModel = (DataModule.Model.M_sys_codeTypeTemplate)((TreeViewItem)tvCodeTypeTemplate.SelectedItem).Tag;
            txtTypeKey.Text = selectTreeModel.typeName;
            txtTypeKey.Tag = selectTreeModel.typeKey;

        }
        #endregion


        /// <summary>
        /// 检查输入主数据是否符合业务逻辑
        /// </summary>
        private void checkRepeatData(string ValueName, string ValueCode)
        {
            ArrayList arylst = new ArrayList();
            Dictionary<string, string> dicConditions = new Dictionary<string, string>();
            // Sends the id, type key, name and code as one condition set; the id is empty on
            // insert and row 0's id from btnSave.Tag on edit.
            string selectedID = OperMode == DataOperMode.Insert ? "" : ((DataTable)btnSave.Tag).Rows[0]["id"].ToString();
            dicConditions.Add("id", selectedID);
            dicConditions.Add("typeKey", txtTypeKey.Tag.ToString());
            dicConditions.Add("valueName", ValueName);
            dicConditions.Add("valueCode", ValueCode);
            arylst.Add(dicConditions);

            App.checkRepeatData(this.Tag.ToString(), "jnDataServer.Control.C_sys_codeValueTemplate", arylst);
        }

    }
}
