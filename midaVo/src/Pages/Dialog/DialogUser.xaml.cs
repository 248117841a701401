/*
 * Creates or edits one user account. A Save click validates the input, then asks the server
 * through App.checkRepeatData whether the account name is already taken. The public
 * continueSetData method takes the result of that check and saves only if a save is pending. The
 * isSaveing flag links the click, the separate duplicate check and the final send. The same check
 * also runs without saving when the account box loses focus or Enter is pressed. Save builds one
 * DataRow in the shape of M_sys_user, wraps it in a ClassMsg with an Insert or Edit command,
 * serializes it, sends it over App.tcpClient and closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DataModule;
using DataModule.Model;
using midaVo.Method;
using DataModule.Method;

namespace midaVo.Pages.Dialog
{
    /// <summary>
    /// DialogUser.xaml 的交互逻辑
    /// </summary>
    public partial class DialogUser : Window
    {
        /// <summary>
        /// Set only by a Save click, so a duplicate check started by saving can be told apart from
        /// one started by leaving the account box.
        /// </summary>
        private bool isSaveing = false;										//是否保存
        public DataOperMode OperMode;										//操作模式，insert,edit

        public DialogUser()
        {
            InitializeComponent();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // check returns an empty string when the input is valid, otherwise the first failure
            // message.
            string sMsg = check();
            if (sMsg != "")
            {
                MessageBox.Show(sMsg);
                return;
            }
            // Set before the check because the check can finish later in continueSetData, which
            // reads this flag to decide whether to call Save.
            isSaveing = true;

            checkRepeatData(txtAccount.Text.Trim());
        }

        private string check()
        {
            if (txtAccount.Text.Trim() == "")
            {
                return "用户名不能为空！";
            }
            if (txtPassword.Password.Trim() == "")
            {
                return "密码不能为空！";
            }
            // Both boxes feed the single clientLevel column in Save, so only one may be ticked.
            if (chkClientLevel.IsChecked.Value && chkClientAreaLevel.IsChecked.Value)
            {
                return chkClientLevel.Content.ToString() + " 与 " + chkClientAreaLevel.Content.ToString() + " 不能同时选择！";
            }
            return "";
        }
        
        private void txtAccount_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtAccount.Text != "")
            {
                checkRepeatData(txtAccount.Text.Trim());
            }
        }

        private void txtAccount_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Only spaces are stripped, so pressing Enter on a blank box starts no check.
                if (txtAccount.Text.Replace(" ", "") != "")
                {
                    // Passes null sender and args, which the handler never reads.
                    txtAccount_LostFocus(null, null);
                }
            }
        }

        //检测数据重复
        private void checkRepeatData(string account)
        {
            // In Edit mode an unchanged account is the user's own and skips the server check; a
            // pending save goes ahead at once. Text is compared untrimmed, so a trailing space
            // counts as a change. btnSave.Tag must hold an M_sys_user in Edit mode.
            if (OperMode == DataOperMode.Edit && txtAccount.Text == (btnSave.Tag as M_sys_user).account)
            {
                if (isSaveing)
                {
                    Save();
                }
                return;
            }
            
            // Stays disabled until continueSetData runs, which blocks edits while the check is
            // outstanding.
            this.IsEnabled = false;

            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dict = new Dictionary<string, string>();

            dict.Add("account", account);
            aryList.Add(dict);

            App.checkRepeatData(this.Tag.ToString(), "jnDataServer.Control.C_sys_user", aryList);
        }

        //接受返回参数，是否重复。继续操作
        public void continueSetData(bool isRepeat)
        {
            this.IsEnabled = true;
            // On a duplicate the pending save is dropped and the account box is cleared, so the
            // user must type another name.
            if (isRepeat)
            {
                isSaveing = false;
                txtAccount.Text = "";
                txtAccount.Focus();
                return;
            }
            if (isSaveing)
            {
                Save();
            }
        }

        //保存数据到数据库
        private void Save()
        {
            // Cleared first so that a later check result cannot start a second save.
            isSaveing = false;

            ClassMsg sfm = new ClassMsg();
            sfm.cmd = (OperMode == DataOperMode.Insert ? msgCommand.InsertData : msgCommand.EditData);
            sfm.mtype = msgType.SendRequest;
            sfm.source = this.Tag.ToString();
            sfm.target = "jnDataServer.Control.C_sys_user";

            M_sys_user plantModel = new M_sys_user();
            if (btnSave.Tag != null)
            {
                plantModel = (M_sys_user)btnSave.Tag;
            }

            Method.Method mtd = new Method.Method();
            // Clone copies only the schema, which gives an empty table with the columns of
            // M_sys_user.
            DataTable dt = mtd.GetTableFromModel<M_sys_user>(new M_sys_user()).Clone();
            DataRow row = dt.NewRow();
            // Insert gets a fresh GUID; Edit keeps the existing id so the same record is targeted.
            row["id"] = (OperMode == DataOperMode.Insert ? Guid.NewGuid().ToString() : plantModel.id);
            row["account"] = txtAccount.Text.Trim();
            row["password"] = txtPassword.Password.Trim();
            row["phone"] = txtPhone.Text.Trim();
            row["trueName"] = txtTrueName.Text.Trim();
            row["gender"] = txtGender.Text.Trim();
            row["birthDate"] = dpBirthDate.Text.Trim();
            row["userType"] = cmbUserType.Text.Trim();
            if (chkClientLevel.IsChecked.Value)
            {
                row["clientLevel"] = "admin";
            }
            else if (chkClientAreaLevel.IsChecked.Value)
            {
                row["clientLevel"] = "area";
            }
            else
            {
                row["clientLevel"] = "";
            }
            row["mark"] = chkMark.IsChecked;
            // On insert the creator is the account in the first row of App.UserInfo. On edit the
            // original creator and createTime are kept, and that account is written to updateBy
            // instead.
            row["creator"] = (OperMode == DataOperMode.Insert ? App.UserInfo.Rows[0]["account"].ToString() : plantModel.creator);
            row["createTime"] = (OperMode == DataOperMode.Insert ? "" : plantModel.createTime);
            row["updateBy"] = (OperMode == DataOperMode.Insert ? "" : App.UserInfo.Rows[0]["account"].ToString());
            row["updateTime"] = "";

            dt.Rows.Add(row);
            sfm.aryList.Add(dt);
            byte[] bf = DataModule.Method.Method.GetBinaryFormatData(sfm);
            try
            {
                App.tcpClient.Send(bf, true);
                // If Send throws, the message is shown and the method returns before Close, so the
                // dialog stays open with its Tag intact.
                btnSave.Tag = null;								//保存成功以后，重置tag，准备下次插入
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.setVisibleState(this);
            cmbUserType.ItemsSource = App.dt_UserType.DefaultView;
            cmbUserType.DisplayMemberPath = "valueName";
            cmbUserType.SelectedValuePath = "valueCode";
        }

    }
}
