/*
 * A dialog window for adding or editing one button record that is tied to a menu. On load it sends
 * a menu SelectData request. In Edit mode it also fills the fields from the original row kept in
 * btnSave.Tag. Clicking save validates the fields, sets isSaveing and calls checkRepeatData, which
 * either saves at once (an edit with name and menu unchanged) or disables the window and sends a
 * duplicate check. continueSetData re-enables the window and then either clears the name on a
 * duplicate or calls Save. Save sends a one-row DataTable over App.tcpClient as InsertData or
 * EditData.
 */
using DataModule;
using DataModule.Model;
using DataModule.Method;
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Data;

namespace midaVo.Pages.Dialog
{
    /// <summary>
    /// DialogButton.xaml 的交互逻辑
    /// </summary>
    public partial class DialogButton : Window
    {
        /// <summary>
        /// Chooses InsertData or EditData in Save, and decides whether Window_Loaded and
        /// checkRepeatData read the original row from btnSave.Tag.
        /// </summary>
        public DataOperMode OperMode;
        public List<M_sys_menu> lstMenu;  //为了选择菜单窗口复用上级传来的数据
        /// <summary>
        /// True only from a save click until Save runs or a duplicate is reported, so a check
        /// started by leaving the name box never saves.
        /// </summary>
        private bool isSaveing = false;
        public DialogButton()
        {
            InitializeComponent();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string _str = check();
            if (_str != "")
            {
                MessageBox.Show(_str);
            }
            else
            {
                isSaveing = true;
                // check() has already ensured txtMenu.Tag is not null, so ToString here cannot
                // fail on it.
                checkRepeatData(txtBtnName.Text.Trim(), txtMenu.Tag.ToString());            
            }
        }

        private void Save()
        {
            // Cleared before sending so a later name-box check does not save a second time.
            isSaveing = false;
            ClassMsg cm = new ClassMsg();
            cm.cmd = OperMode == DataOperMode.Insert ? msgCommand.InsertData : msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.Tag.ToString();
            cm.target = "jnDataServer.Control.C_sys_button";

            // Clone copies only the schema of the table built from an empty M_sys_button, giving
            // matching columns and no rows.
            DataTable dt = new midaVo.Method.Method().GetTableFromModel(new M_sys_button()).Clone();
            DataRow newRow = dt.NewRow();
            // Insert sends an empty id; Edit reuses the id of the row being edited.
            newRow["id"] = OperMode == DataOperMode.Insert ? "" : ((DataTable)btnSave.Tag).Rows[0]["id"].ToString();
            newRow["btnName"] = txtBtnName.Text.Trim();
            newRow["description"] = txtDes.Text.Trim();
            newRow["icon"] = txtIcon.Text.Trim();
            newRow["mId"] = txtMenu.Tag.ToString();
            newRow["mark"] = chkMark.IsChecked;
            dt.Rows.Add(newRow);

            cm.aryList.Add(dt);

            byte[] byteMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(byteMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private string check()
        {
            if (txtBtnName.Text.Trim() == "")
            {
                return "按钮名不能为空！";
            }
            else if ((txtMenu.Text.Trim() == "") || txtMenu.Tag==null)
            {
                return "菜单不能为空！";
            }
            // An empty string means valid, which is what btnSave_Click tests for.
            return "";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.setVisibleState(this);

            #region Load根菜单under的树

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.source = this.Tag.ToString();
            cm.target = "jnDataServer.Control.C_sys_menu";
            cm.aryList.Add("PageLoad");
            byte[] byteMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(byteMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            #endregion

            #region 增删改判断
            // Edit mode expects btnSave.Tag to hold a DataTable whose first row has btnName,
            // description, icon, menuName, mId and mark columns.
            if (OperMode == DataOperMode.Edit)
            {
                DataTable dt = btnSave.Tag as DataTable;

                txtBtnName.Text = dt.Rows[0]["btnName"].ToString();
                txtDes.Text = dt.Rows[0]["description"].ToString();
                txtIcon.Text = dt.Rows[0]["icon"].ToString();
                txtMenu.Text = dt.Rows[0]["menuName"].ToString();
                txtMenu.Tag = dt.Rows[0]["mId"].ToString();
                // Mark is stored as text; only "启用" gives a checked box, and any other value
                // leaves it unchecked.
                chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用" ? true : false;

                txtBtnName.IsReadOnly = false;
            }
            #endregion
        }

        private void tvMenu_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (tvMenu.SelectedItem != null)
            {
                // Each tree item's Tag is expected to be an M_sys_menu; its id goes into
                // txtMenu.Tag and later becomes mId in Save.
                M_sys_menu sMenu = (tvMenu.SelectedItem as TreeViewItem).Tag as M_sys_menu;
                txtMenu.Tag = sMenu.id;
                txtMenu.Text = sMenu.menuName;

                txtBtnName.IsReadOnly = false;
            }
        }

        private void txtBtnName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtMenu.Text != "")
            {
                checkRepeatData(txtBtnName.Text.Trim(), txtMenu.Tag.ToString());
            }
        }

        private void checkRepeatData(string btnName, string menuId)
        {
            //验证重复
            if (OperMode == DataOperMode.Edit)
            {
                DataTable dt = btnSave.Tag as DataTable;
                // An edit that keeps the same name and menu would only match itself, so the server
                // check is skipped and a pending save runs directly.
                if ((txtBtnName.Text == dt.Rows[0]["btnName"].ToString()) && txtMenu.Tag.ToString() == dt.Rows[0]["mId"].ToString())
                {
                    if (isSaveing)
                    {
                        Save();
                    }
                    return;
                }
            }

            // The window stays disabled until continueSetData re-enables it.
            this.IsEnabled = false;

            ArrayList ar = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("btnName", btnName);
            dic.Add("mId", menuId);

            ar.Add(dic);

            App.checkRepeatData(this.Tag.ToString(), "jnDataServer.Control.C_sys_button", ar);
        }

        public void continueSetData(bool isRepeat)
        {
            this.IsEnabled = true;

            if (isRepeat)
            {
                // A duplicate cancels the pending save, and the name box is cleared so a new name
                // can be typed.
                isSaveing = false;
                txtBtnName.Text = "";
                txtBtnName.Focus();
            }
            else if (isSaveing)
            {
                Save();
            }
        }
    }
}
