/*
 * Shows pig farm records in a WPF page and sends find and delete requests to a server as
 * serialized ClassMsg objects over App.tcpClient. Server replies arrive through the
 * InterNetMessage Reivce methods, which queue them onto the UI thread through the Dispatcher. Each
 * queued handler then hands the message, with the page itself, to a new C_sys_pigFarm instance.
 * The New button and the Edit context menu item open DialogPigFarm modally, and both pass it the
 * page's lstOrganization. When loading the page, the grid's Edit/Delete context menu is attached
 * only if both App checks succeed.
 */
using DataModule;
using DataModule.Method;
using DataModule.Model;
using midaVo.Control;
using midaVo.Method;
using midaVo.Pages.Dialog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;


namespace midaVo.Pages
{
    /// <summary>
    /// PagePigFarm.xaml 的交互逻辑
    /// </summary>
    public partial class PagePigFarm : Page, InterNetMessage
    {
        #region 属性与委托定义
        /// <summary>
        /// 定义委托
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// Built once in the constructor so that Dispatcher.BeginInvoke has a typed delegate to
        /// call with the single ClassMsg argument.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Page-level mode that the Insert and Edit handlers set after their controller call,
        /// separate from the dialog's own OperMode.
        /// </summary>
        DataOperMode OperMode;
        /// <summary>
        /// A new dialog replaces this reference on every New or Edit click.
        /// </summary>
        public DialogPigFarm dlgPigFarm;

        /// <summary>
        /// Passed by reference to each dialog; it stays null until something outside the shown code
        /// assigns it.
        /// </summary>
        public List<M_sys_organization> lstOrganization = null;

        #endregion



        #region 接口控制函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PagePigFarm()
        {
            InitializeComponent();
            this.mothedSelect = new HandlerSelect(Select);
            this.mothedInsert = new HandlerInsert(Insert);
            this.mothedEdit = new HandlerEdit(Edit);
            this.mothedDelete = new HandlerDelete(Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// 接受查询
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // The Reivce methods return immediately, and the handler runs later on the page's UI
            // thread; calls queued at the same priority run in the order they were queued.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// 接受新增
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        /// <summary>
        /// 接受修改
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        /// <summary>
        /// 接受删除
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        /// <summary>
        /// 接受检查重复
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        #endregion

        #region 业务处理函数
        public void Select(ClassMsg cmRecv)
        {
            // A fresh controller is created for each message, so no controller state carries over
            // between replies.
            new C_sys_pigFarm().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_sys_pigFarm().Insert(this, cmRecv);
            // Assigned only after the controller call has returned.
            OperMode = DataOperMode.Insert;
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_sys_pigFarm().Edit(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_sys_pigFarm().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_sys_pigFarm().CheckRepeat(this, cmRecv);
        }
        #endregion

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            this.dlgPigFarm = new DialogPigFarm();
            this.dlgPigFarm.lstOrganization = lstOrganization;
            this.dlgPigFarm.OperMode = DataOperMode.Insert;
            dlgPigFarm.Tag = this.GetType().Name;
            this.dlgPigFarm.ShowDialog();
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            //把消息加到队列中
            ClassMsg cmSend = new ClassMsg();
            // Find request: displayDisabled is set here but not on the delete request.
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.displayDisabled = true;

            // The source is the page's type name, the same string that is put in the dialogs' Tag.
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_pigFarm";
            // Removing every space tests for blank input, so "   " sends no argument. Trim keeps
            // inner spaces, so " ab c " sends "ab c".
            if (txtNameFind.Text.Replace(" ", "") != "")
            {
                cmSend.aryList.Add(txtNameFind.Text.Trim());
            }
            // Serialization runs outside the try, so only failures from Send are caught and shown
            // in a message box.
            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (System.Exception ee)
            {
                System.Windows.MessageBox.Show(ee.Message);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The context menu is built only when both App calls return true; MaxWindow runs in
            // every case.
            if(App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    this.LoadContextMenu(this.gridList);
                }
            }
            CtrlsOper.MaxWindow(this);
        }

        /// <summary>
        /// 加载数据网格的右键菜单
        /// </summary>
        /// <param name="dataGrid">要加载的网格控件</param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            // Takes its style from the application resource "DefaultContextMenu"; the colours set
            // below come from App.
            contextMenu.SetValue(System.Windows.FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // Holds the grid so that cm_Loaded can find it from the menu alone.
            contextMenu.Tag = dataGrid;
            contextMenu.Background = new SolidColorBrush(App.ContextMenuBackColor);
            contextMenu.BorderBrush = new SolidColorBrush(App.ContextMenuBorderColor);

            System.Windows.Controls.MenuItem menuItem = new System.Windows.Controls.MenuItem();
            menuItem.Header = "编辑";
            menuItem.Foreground = new SolidColorBrush(App.ContextMenuItemForeColor);
            menuItem.Click += new System.Windows.RoutedEventHandler(btEdit_Click);
            contextMenu.Items.Add(menuItem);

            System.Windows.Controls.MenuItem menuItemDel = new System.Windows.Controls.MenuItem();
            menuItemDel.Header = "删除";
            menuItemDel.Foreground = new SolidColorBrush(App.ContextMenuItemForeColor);
            menuItemDel.Click += new System.Windows.RoutedEventHandler(btDel_Click);
            contextMenu.Items.Add(menuItemDel);

            dataGrid.ContextMenu = contextMenu;
            // Hooked after the menu is attached, so that each load re-evaluates item visibility
            // against the current selection.
            contextMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        private void cm_Loaded(object sender, EventArgs e)
        {
            // Every item in the menu gets the same visibility, despite the loop variable's name.
            System.Windows.Controls.DataGrid dataGrid = (((sender as System.Windows.Controls.ContextMenu).Tag as System.Windows.Controls.DataGrid));
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                System.Windows.Controls.MenuItem menuItemDel = (dataGrid.ContextMenu.Items[i] as System.Windows.Controls.MenuItem);
                Point p = System.Windows.Input.Mouse.GetPosition(dataGrid);

                // Hides both items when nothing is selected or the pointer is within 27 pixels of
                // the grid's top. This is why the click handlers can cast SelectedItem without a
                // null check.
                if (dataGrid.SelectedItem == null || p.Y <= 27)
                {
                    menuItemDel.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    menuItemDel.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Assumes the grid is bound to a DataView, so the selected item is a DataRowView; only
            // the row's "id" column is sent.
            DataRow drSelect = (this.gridList.SelectedItem as DataRowView).Row;
            //把消息加到队列中
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;

            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_pigFarm";
            // The id is the only argument; the server reply comes back through ReivceDelete.
            cmSend.aryList.Add(drSelect["id"].ToString());
            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (System.Exception ee)
            {
                System.Windows.MessageBox.Show(ee.Message);
            }
        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            DataRow drSelect = (this.gridList.SelectedItem as DataRowView).Row;
            // Clone copies only the schema, and ImportRow adds a copy of the selected row. This
            // gives a one-row table, and the mapper's element [0] is the model for that row.
            DataTable dtSource = ((gridList.ItemsSource as DataView).Table).Clone();
            dtSource.ImportRow(drSelect);
            M_sys_pigFarm sys_pigFarm = new midaVo.Method.Method().GetModelFromTableUsePropertyNotParentChild<M_sys_pigFarm>(dtSource)[0];

            this.dlgPigFarm = new DialogPigFarm();
            // The whole model rides on the Save button's Tag, so the dialog can still reach fields
            // such as id that have no text box.
            this.dlgPigFarm.btnSave.Tag = sys_pigFarm;
            this.dlgPigFarm.txtFarmName.Text = sys_pigFarm.farmName;
            this.dlgPigFarm.txtShortName.Text = sys_pigFarm.shortName;
            this.dlgPigFarm.txtHeader.Text = sys_pigFarm.header;
            this.dlgPigFarm.txtPhone.Text = sys_pigFarm.phone;
            this.dlgPigFarm.txtFarmScale.Text = sys_pigFarm.farmScale;
            this.dlgPigFarm.cmbProvince.Text = sys_pigFarm.province;
            this.dlgPigFarm.cmbCity.Text = sys_pigFarm.city;
            this.dlgPigFarm.cmbCountry.Text = sys_pigFarm.country;
            this.dlgPigFarm.txtAddress.Text = sys_pigFarm.address;
            // The Tag holds the organization id, and the Text shows pName for display.
            this.dlgPigFarm.cmbOrgId.Tag = sys_pigFarm.orgId;
            this.dlgPigFarm.cmbOrgId.Text = sys_pigFarm.pName;
            // Checked only when mark is exactly "启用"; any other value, including null, leaves it
            // unchecked.
            this.dlgPigFarm.chkMark.IsChecked = sys_pigFarm.mark == "启用" ? true : false;

            this.dlgPigFarm.OperMode = DataOperMode.Edit;
            this.dlgPigFarm.lstOrganization = lstOrganization;
            this.dlgPigFarm.Title = "编辑";
            this.dlgPigFarm.OperMode = DataOperMode.Edit;
            // Tags the dialog with this page's type name, the same value used as the message
            // source.
            dlgPigFarm.Tag = this.GetType().Name;
            // ShowDialog blocks this handler until the dialog closes.
            this.dlgPigFarm.ShowDialog();
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dataGridCell = sender as DataGridCell;
            // The cell's text box is made read-only when it gains focus, so cell text cannot be
            // typed into.
            if (dataGridCell.Content is TextBox)
            {
                (dataGridCell.Content as TextBox).IsReadOnly = true;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
