/*
 * A WPF page for listing, searching, adding, editing and enabling or disabling button records over
 * a TCP connection. User actions build a ClassMsg addressed to the server-side C_sys_button
 * handler, serialize it and send it through App.tcpClient. Replies come back through the
 * InterNetMessage Reivce* methods, which queue matching handlers on the page's Dispatcher. Those
 * handlers pass the reply and this page to a C_sys_button instance. Inserts and edits open a
 * DialogButton, and the grid's right-click menu gets its Edit and Disable/Enable items only when
 * the page-load checks pass.
 */
using midaVo.Control;
using DataModule;
using DataModule.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using midaVo.Method;
using System.Windows.Media.Animation;
using midaVo.Pages.Dialog;
using System.Windows.Media.Imaging;


namespace midaVo.Pages
{
    /// <summary>
    /// PageButton.xaml 的交互逻辑
    /// </summary>
    public partial class PageButton : Page, InterNetMessage
    {
        /// <summary>
        /// Delegate instances built once in the constructor so each Reivce* method can hand them to
        /// Dispatcher.BeginInvoke without allocating a new delegate per message.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// Set by the Insert and Edit reply handlers and otherwise not read in this class.
        /// </summary>
        private DataOperMode OperMode;
        /// <summary>
        /// Holds the most recently opened insert or edit dialog; each button click replaces it with
        /// a new instance.
        /// </summary>
        public DialogButton dlgButton;
        public List<M_sys_menu> lstMenu;

        public PageButton()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// Dispatcher.BeginInvoke queues the handler on the page's UI thread and returns at once,
        /// so the reply is processed asynchronously after this call.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        /// <summary>
        /// One delegate type per reply kind; all share the ClassMsg signature that BeginInvoke
        /// passes its argument to.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Reply handlers run on the UI thread and pass this page to C_sys_button, so it can reach
        /// the page's public members and controls.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_sys_button().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {

            new C_sys_button().Insert(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }

        public void Edit(ClassMsg cmRecv)
        {

            new C_sys_button().Edit(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }

        public void Delete(ClassMsg cmRecv)
        {

            new C_sys_button().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {

            new C_sys_button().CheckRepeat(this, cmRecv);
        }

        #region 点击事件
        /// <summary>
        /// Opens a modal dialog in insert mode; the Tag carries this page's type name, the same
        /// value sent as the message source.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            dlgButton = new DialogButton();
            dlgButton.OperMode = DataOperMode.Insert;
            dlgButton.Tag = GetType().Name;
            dlgButton.ShowDialog();
        }

        #endregion

        #region 参数设置
        /// <summary>
        /// The context menu is attached only when both App checks return true, while MaxWindow runs
        /// in every case.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(this.dgButton);
                }
            }
            CtrlsOper.MaxWindow(this);
        }

        #endregion
        #region ContextMenu
        /// <summary>
        /// Item order matters: index 0 must be Edit and index 1 Disable/Enable, because
        /// cm_MouseMove and dgButton_ContextMenuOpening read the items by position. The grid is
        /// stored in Tag so cm_Loaded can find it.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, App.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);
            //编辑按钮
            MenuItem mnEdit = new MenuItem();
            mnEdit.Header = "编辑";
            mnEdit.FontSize = 15;
            mnEdit.Icon = new Image() { Source = new BitmapImage(new Uri("../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            mnEdit.Click += new RoutedEventHandler(btEdit_Click);
            cm.Items.Add(mnEdit);
            //禁用按钮
            MenuItem mnDel = new MenuItem();
            mnDel.Header = "禁用";
            mnDel.FontSize = 15;
            mnDel.Icon = new Image() { Source = new BitmapImage(new Uri("../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            mnDel.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(mnDel);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// Outside the menu's bounds both icons are hidden and the "out" colour is used, and inside
        /// they are shown with per-command colours. A point exactly on an edge, such as X equal to
        /// 0, matches neither branch and leaves the items unchanged.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point p = Mouse.GetPosition(cm);
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Hidden;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                MenuItem mi2 = cm.Items[1] as MenuItem;
                Image img2 = mi2.Icon as Image;
                img2.Visibility = Visibility.Hidden;
                mi2.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);
                MenuItem mi2 = cm.Items[1] as MenuItem;
                Image img2 = mi2.Icon as Image;
                img2.Visibility = Visibility.Visible;
                mi2.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// Hides every item when no row is selected or the pointer is within 27 units of the grid's
        /// top, so an empty menu appears instead of acting on nothing.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;

            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || p.Y <= 27)
                {
                    mi.Visibility = Visibility.Hidden;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The menu header decides the flag: a header of "禁用" sends "False" and any other header
        /// sends "True". dgButton_ContextMenuOpening sets that header from the row's status column.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            DataRow dr = ((DataRowView)dgButton.SelectedItem).Row;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_button";
            // The server receives the row id first, then the enable flag, in that order.
            cm.aryList.Add(dr["id"].ToString());
            cm.aryList.Add(mi.Header.ToString() == "禁用" ? "False" : "True");

            byte[] ary = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // Any exception from the send is shown in a message box and no request is retried.
                App.tcpClient.Send(ary, true);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clone copies only the table's schema, and ImportRow adds the selected row, so the dialog
        /// gets a one-row table detached from the grid's data. The table reaches the dialog through
        /// btnSave.Tag.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            DataRow dtRow = ((DataRowView)dgButton.SelectedItem).Row;
            DataTable dtTmp = (dgButton.ItemsSource as DataView).Table.Clone();
            dtTmp.ImportRow(dtRow);

            dlgButton = new DialogButton();
            dlgButton.btnSave.Tag = dtTmp;
            dlgButton.OperMode = DataOperMode.Edit;
            dlgButton.Tag = GetType().Name;
            dlgButton.ShowDialog();
        }
        #endregion
        /// <summary>
        /// displayDisabled asks for disabled records too. The name filter is added only when the
        /// text has non-space characters, so "  " sends an empty aryList.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.displayDisabled = true;
            cm.source = GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_button";
            Dictionary<string, string> drCondition = new Dictionary<string, string>();
            if (txtBtnName.Text.Replace(" ", "") != "")
            {
                drCondition.Add("btnName", txtBtnName.Text.Trim());
            }
            if (drCondition.Count > 0)
            {
                cm.aryList.Add(drCondition);
            }


            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(buf, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Right-clicking selects the row under the pointer before the menu opens, so the Edit and
        /// Disable handlers act on that row.
        /// </summary>
        private void dgButton_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            Point p = Mouse.GetPosition(dataGrid);
            //鼠标右键选取DataGridRow并获取表格数据绑定到下拉菜单
            DataGridRow dgr = null;

            dgr = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, p);

            if (dgr != null)
            {
                dgr.IsSelected = true;
                // Column 6 holds the status text. "启用" (enabled) shows "禁用" on the second item,
                // and any other value shows "启用".
                string c = ((DataRowView)(dgr.Item)).Row[6].ToString();
                ContextMenu cm = dataGrid.ContextMenu;
                if (c == "启用")
                {
                    ((MenuItem)cm.Items[1]).Header = "禁用";
                }
                else
                {
                    ((MenuItem)cm.Items[1]).Header = "启用";
                }
            }

            // Marking the event handled stops the menu from opening when no row is selected or the
            // pointer is within 40 units of the grid's top.
            if (dataGrid.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// Sets a focused cell's TextBox content to read-only so grid text can be selected but not
        /// edited.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Lookup for the source to be DataGridCell
            DataGridCell dgc = sender as DataGridCell;
            if ((dgc.Content as TextBox) != null)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Row headers show one-based numbers: the row at index 0 is labelled 1.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
