/*
 * Edits one role record. On load the role-type list is bound, and in Edit mode the fields are
 * filled from the DataTable held in btnSave.Tag. Saving validates the input, copies the fields
 * into a one-row table shaped like M_sys_role, and sends it through App.tcpClient as an insert or
 * edit request to the role control. The window closes only after the send succeeds.
 */
using DataModule;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DataModule.Method;
using midaVo.Method;
using DataModule.Model;

namespace midaVo.Pages.Dialog
{
    /// <summary>
    /// DialogSysRole.xaml 的交互逻辑
    /// </summary>
    public partial class DialogSysRole : Window
    {
        /// <summary>
        /// Picks InsertData or EditData on save, and decides whether Window_Loaded fills the
        /// fields, so it must be set before the window loads.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.Insert;
        public DialogSysRole()
        {
            InitializeComponent();
        }

        #region Click
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // On a non-empty message nothing is sent and the dialog stays open.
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
                target = "jnDataServer.Control.C_sys_role"
            };
            #region
            // Clone keeps only the column layout of the model's table, so dt starts with no rows.
            DataTable dt = new Method.Method().GetTableFromModel(new M_sys_role()).Clone();
            DataRow dr = dt.NewRow();
            // Edit mode requires btnSave.Tag to be a DataTable with at least one row. Insert sends
            // an empty id.
            dr["id"] = this.OperMode == DataOperMode.Insert ? "" : (btnSave.Tag as DataTable).Rows[0]["id"].ToString();
            dr["roleName"] = txtRoleName.Text.Trim();
            // The stored value is the list position, not the dictionary key.
            dr["roleType"] = cmbRoleType.SelectedIndex;
            dr["mark"] = chkMark.IsChecked;
            dt.Rows.Add(dr);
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
            // Reached only when Send did not throw. A failed send returns above and leaves the
            // dialog open with its input.
            btnSave.Tag = null;
            this.Close();
        }
        #endregion

        #region
        #region 校验输入项格式
        /// <summary>
        /// Checks the role name before the role type and returns only the first failing message.
        /// SelectedIndex is -1 while no type is chosen.
        /// </summary>
        private string check()
        {
            if (txtRoleName.Text.Trim() == "")
            {
                return "角色名不能为空！";
            }
            else if (cmbRoleType.SelectedIndex == -1)
            {
                return "角色类型不能为空！";
            }
            return "";
        }
        #endregion

        #region Window事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.setVisibleState(this);

            // The list is bound before the Edit block below, because selecting an index needs the
            // items to be present.
            cmbRoleType.ItemsSource = App.dicRole;
            cmbRoleType.SelectedValuePath = "Key";
            cmbRoleType.DisplayMemberPath = "Value";

            if (this.OperMode == DataOperMode.Edit)//编辑
            {
                // In Edit mode btnSave.Tag must be a DataTable whose first row holds roleName,
                // mark and roleType.
                DataTable dt = btnSave.Tag as DataTable;
                txtRoleName.Text = dt.Rows[0]["roleName"].ToString();
                // Checked only when the column text is exactly 启用.
                chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用" ? true : false;
                // Selects the position i whose dicRole[i] equals the stored roleType text. This
                // relies on dicRole being indexed 0 to Count-1.
                for (int i = 0; i < App.dicRole.Count; i++)
                {
                    if (App.dicRole[i] == dt.Rows[0]["roleType"].ToString())
                    {
                        cmbRoleType.SelectedIndex = i;
                        break;
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
