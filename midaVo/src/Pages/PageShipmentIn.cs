/*
 * Manages user accounts on a WPF page by sending search and delete requests to a data server and
 * opening a dialog for adding or editing a user. Each request is a ClassMsg that is
 * binary-serialized and sent through App.tcpClient, with a message box shown if the send fails.
 * Replies come in through the Reivce methods, which queue the handler bound in the constructor
 * onto the page's dispatcher; that handler passes the message and the page to a new C_sys_user.
 * Page_Loaded fills the filter combo boxes and attaches a context menu whose items show only when
 * a row is selected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using DataModule.Method;
using DataModule.Model;
using midaVo.Pages.Dialog;
using midaVo.Method;
using System.Data.OleDb;
using midaVo.Control;
using NPOI.XSSF.UserModel;
using NPOI.XSSF;
using Microsoft.Win32;

namespace midaVo.Pages
{
    /// <summary>
    /// Holds an M_sys_menu record together with a DataTable.
    /// </summary>
    internal class MenuButton
    {
        public M_sys_menu menu;
        public DataTable dt_Button;
    }

    /// <summary>
    /// PageUser.xaml 的交互逻辑
    /// </summary>
    public partial class PageUser : Page, InterNetMessage
    {
        /// <summary>
        /// The delegate fields must be bound here, before any Reivce method runs, because those
        /// methods pass them to Dispatcher.BeginInvoke.
        /// </summary>
        public PageUser()
        {
            InitializeComponent();
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke returns at once and queues the handler to run later on the page's
            // dispatcher thread. The other Reivce methods below work the same way.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        private DataOperMode OperMode;
        public void Select(ClassMsg cmRecv)
        {
            // A new C_sys_user is created for each reply, so that object carries no state from one
            // reply to the next.
            new C_sys_user().Select(this,cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_sys_user().Insert(this,cmRecv);
            OperMode = DataOperMode.Insert;
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_sys_user().Edit(this,cmRecv);
            OperMode = DataOperMode.Insert;
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_sys_user().Delete(this,cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_sys_user().CheckRepeat(this,cmRecv);
        }

        public Dialog.DialogUser dlgUser;
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // A fresh dialog is built on each click. Tag carries this page's type name, and
            // ShowDialog blocks until the dialog closes.
            dlgUser = new Dialog.DialogUser();
            dlgUser.OperMode = DataOperMode.Insert;
            dlgUser.Tag = this.GetType().Name;
            dlgUser.ShowDialog();
        }
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.displayDisabled = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_user";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Replace(" ", "") skips input made only of spaces, while Trim keeps inner spaces: "
            // " adds no filter, and " ab " adds "ab". If every field is blank, an empty dictionary
            // is sent.
            if (txtTrueNameFind.Text.Replace(" ", "") != "")
            {
                dic.Add("trueName", txtTrueNameFind.Text.Trim());
            }
            // Index 0 is the blank row inserted in Page_Loaded, so it means no filter. userType
            // sends the displayed text, but mark sends the selected key, "True" or "False".
            if (cmbUserTypeFind.SelectedIndex > 0)
            {
                dic.Add("userType", cmbUserTypeFind.Text);
            }
            if (cmbMarkFind.SelectedIndex > 0)
            {
                dic.Add("mark", cmbMarkFind.SelectedValue.ToString());
            }
            if (txtNameFind.Text.Replace(" ", "") != "")
            {
                dic.Add("account", txtNameFind.Text.Trim());
            }
            cmSend.aryList.Add(dic);

            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buf, true);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The context menu and the combo boxes are set up only when addSourceToDic returns
            // true. MaxWindow runs either way.
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(gridList);
                }
                // The table is copied so that inserting the blank row leaves the shared
                // App.dt_UserType unchanged.
                DataTable dt = App.dt_UserType.Copy();
                DataRow dr = dt.NewRow();
                dt.Rows.InsertAt(dr, 0);
                cmbUserTypeFind.ItemsSource = dt.DefaultView;
                cmbUserTypeFind.DisplayMemberPath = "valueName";
                cmbUserTypeFind.SelectedValuePath = "valueCode";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The empty key sits at index 0, so the SelectedIndex > 0 check in btnFind_Click
                // treats it as "any".
                dic.Add("", "");
                dic.Add("True", "启用");
                dic.Add("False", "禁用");
                cmbMarkFind.ItemsSource = dic;
                cmbMarkFind.DisplayMemberPath = "Value";
                cmbMarkFind.SelectedValuePath = "Key";
            }
            CtrlsOper.MaxWindow(this);
        }

        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // The grid is stored in Tag so cm_Loaded can get it from the menu that raised the
            // event.
            cm.Tag = dataGrid;
            cm.Background = new SolidColorBrush(App.ContextMenuBackColor);
            cm.BorderBrush = new SolidColorBrush(App.ContextMenuBorderColor);

            MenuItem mi1 = new MenuItem();
            mi1.Header = "编辑";
            mi1.Foreground = new SolidColorBrush(App.ContextMenuItemForeColor);
            mi1.Click += btEdit_Click;
            cm.Items.Add(mi1);

            MenuItem mi2 = new MenuItem();
            mi2.Header = "删除";
            mi2.Foreground = new SolidColorBrush(App.ContextMenuItemForeColor);
            mi2.Click += btDel_Click;
            cm.Items.Add(mi2);

            dataGrid.ContextMenu = cm;

            cm.Loaded += cm_Loaded;

        }

        /// <summary>
        /// Each time the menu opens, every item is hidden if no row is selected or the pointer is
        /// within 27 units of the grid's top edge. Otherwise every item is shown, so Edit and
        /// Delete never run without a selected row.
        /// </summary>
        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            var cm = (sender as ContextMenu);
            DataGrid dataGrid = cm.Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                var item = dataGrid.ContextMenu.Items[i] as MenuItem;
                var p = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || p.Y <= 27)
                {
                    item.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    item.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        //删除
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // The cast depends on a row being selected, which cm_Loaded ensures by hiding this
            // item otherwise. Only the row's id is sent, with no confirmation step.
            DataRow drSelected = (gridList.SelectedItem as DataRowView).Row;
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_user";
            cmSend.aryList.Add(drSelected["id"].ToString());
            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buf, true);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }

        }
        //修改
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            DataRow drSelected = (gridList.SelectedItem as DataRowView).Row;
            // Clone copies only the schema, and ImportRow adds the one selected row. That gives a
            // one-row table the converter turns into a single M_sys_user, taken at index 0.
            DataTable dt = (gridList.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(drSelected);
            var model = new Method.Method().GetModelFromTableUsePropertyNotParentChild<M_sys_user>(dt)[0];
            dlgUser = new Dialog.DialogUser();
            // The loaded model is kept in the save button's Tag, for the dialog to use when
            // saving.
            dlgUser.btnSave.Tag = model;
            dlgUser.txtAccount.Text = model.account;
            dlgUser.txtPassword.Password = model.password;
            dlgUser.txtPhone.Text = model.phone;
            dlgUser.txtTrueName.Text = model.trueName;
            dlgUser.txtGender.Text = model.gender;
            dlgUser.dpBirthDate.Text = model.birthDate;
            dlgUser.cmbUserType.Text = model.userType;
            // "admin" checks chkClientLevel and "area" checks chkClientAreaLevel. Any other value
            // leaves both boxes at the dialog's defaults.
            if (model.clientLevel == "admin")
            {
                dlgUser.chkClientLevel.IsChecked = true;
            }
            else if (model.clientLevel == "area")
            {
                dlgUser.chkClientAreaLevel.IsChecked = true;
            }

            // Only the exact text "启用" maps to checked; any other value maps to unchecked.
            dlgUser.chkMark.IsChecked = model.mark == "启用" ? true : false;
            dlgUser.OperMode = DataOperMode.Edit;
            dlgUser.Title = "编辑";
            dlgUser.Tag = this.GetType().Name;
            dlgUser.ShowDialog();
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Text boxes inside grid cells are made read-only when they get focus, so cell
            // contents cannot be typed over.
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
