/*
 * Shows a paged, sortable query of material stock counts and lets the user settle a selected order
 * or remove its settlement. Every request is a ClassMsg serialized with GetBinaryFormatData and
 * sent over App.tcpClient. Replies arrive through the InterNetMessage Reivce* methods, which queue
 * the matching handler onto the UI dispatcher; each handler passes this page and the message to a
 * new C_t_materielStockCount. The paging buttons, the page combo and column sorting all call
 * FindData and share iCurrent, iMaxPageCount, isSelectClick and the sort fields. The settle flow
 * depends on order: menuSettlement_Click stores the selected row index in bdSettlementWindow.Tag,
 * and btnUpdateSettlement_Click reads that index back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Shapes;
using midaVo.Method;
using midaVo.Control.Client.MaterialManager;
using DataModule;
using System.Data;
using System.IO;

namespace midaVo.Pages.PagesClient.MaterialManager
{
    /// <summary>
    /// PageMaterielStockCount.xaml 的交互逻辑
    /// </summary>
    public partial class PageMaterielStockCount : Page, InterNetMessage
    {
        /// <summary>
        /// The five delegate types share one signature. Their fields hold the handlers given to
        /// Dispatcher.BeginInvoke, so replies that reach the Reivce* methods run on the UI thread.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        

        /// <summary>
        /// FindData sets this to false after every send. While it is false,
        /// cmbPageGoTo_SelectionChanged returns early, so filling the page combo after a query does
        /// not start a second fetch.
        /// </summary>
        public bool isSelectClick = true;//是否点击查询
        /// <summary>
        /// iCurrent is a 1-based page index, and the paging buttons keep it within
        /// 1..iMaxPageCount. Example: with iCurrent 3 and iMaxPageCount 3, Next does nothing and
        /// Prev requests page 2.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        /// <summary>
        /// These keep the last highlighted row and its original brush, so dgFind_MouseMove can
        /// restore that row when the pointer leaves it.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        /// <summary>
        /// An empty orderByField means no sort column is requested. orderDirection is the value
        /// sent to the server. orderSortColumnDirection is the direction the next header click will
        /// use.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";
        /// <summary>
        /// These hold the Grid.Column and Grid.Row values attached to the page's root Grid, read in
        /// Page_Loaded. menuSettlement_Click uses them as the column and row spans of the overlay
        /// and the settlement window.
        /// </summary>
        private int clnCount;
        private int rowCount;

        public PageMaterielStockCount()
        {
            // The delegates must be assigned before any Reivce* call arrives, because
            // Dispatcher.BeginInvoke throws when the delegate is null.
            InitializeComponent();
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }

        #region InterNetMessage 接口成员
        /// <summary>
        /// BeginInvoke queues the work asynchronously, so the calling network thread returns before
        /// the reply is handled.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public void ReivceInsert(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        public void ReivceEdit(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        public void ReivceDelete(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        /// <summary>
        /// A new C_t_materielStockCount is created for each reply. This page keeps no instance of
        /// it between messages.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            C_t_materielStockCount c_Modi = new C_t_materielStockCount();
            c_Modi.Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            C_t_materielStockCount c_Modi = new C_t_materielStockCount();
            c_Modi.Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            C_t_materielStockCount c_Modi = new C_t_materielStockCount();
            c_Modi.Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            C_t_materielStockCount c_Modi = new C_t_materielStockCount();
            c_Modi.Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            C_t_materielStockCount c_Modi = new C_t_materielStockCount();
            c_Modi.CheckRepeat(this, cmRecv);
        }

        #endregion

        #region 控件事件
        /// <summary>
        /// The combo source, context menu and column visibility are set only when
        /// App.addSourceToDic returns true. The window maximizing and the span capture below run
        /// either way.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //添加到内存
            if (App.addSourceToDic(this))
            {
                if (App.contextMenuPower(this))
                {
                    // The context menu is attached only when App.contextMenuPower(this) allows it.
                    LoadContextMenu(dgFind);
                }
                //装载下拉菜单数据源

                Dictionary<string, string> dicCmb_Base = Method.Method.GetAllValueFromType("入库仓库类型", false, true);
                cmbWarehouse.ItemsSource = dicCmb_Base;
                cmbWarehouse.DisplayMemberPath = "Value";
                cmbWarehouse.SelectedValuePath = "Key";

                //设置列的显示与隐藏
                System.Collections.Generic.Dictionary<DataGrid, List<string>> DicControlHiden = new Dictionary<DataGrid, List<string>>();
                // The price and amount columns of dgFind are passed to App.setColumnDisplayStatus
                // together with a fixed key string.
                DicControlHiden.Add(dgFind, new List<string>() { "price", "amount" });
                App.setColumnDisplayStatus(DicControlHiden, "5640819d-6aff-41d7-8b71-569b191821e3");
            }
            CtrlsOper.MaxWindowClient(this);

            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // A new query clears any header sort, so it goes out with no sort field and direction
            // desc, starting at page 1.
            initOrderFieldAndOrderDirection();//初始化排序字段和排序方向
            FindData(1, false);//向服务器发送请求
        }

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        /// <summary>
        /// 向服务器请求该页面指定页数数据
        /// </summary>
        /// <param name="pageIndex">从第几页开始</param>
        /// <param name="isExport">是否导出</param>
        private void FindData(int pageIndex, bool isExport = false)
        {
            //构建消息
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            // The requested page, the export flag and the current sort state travel in the
            // message. msgRltDisplay and displayDisabled are set here for the receiving side.
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_materielStockCount";
            //传递条件
            Dictionary<string, string> dicSearch = new Dictionary<string, string>();
            // farmCode always comes from the first row of App.dt_PigFarm. Text filters are
            // trimmed, and a combo with no selection sends an empty string.
            dicSearch.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSearch.Add("materielName", txtMaterielName.Text.Trim());
            dicSearch.Add("warehouse", cmbWarehouse.SelectedValue == null ? "" : cmbWarehouse.SelectedValue.ToString());
            dicSearch.Add("orderCode", txtOrderCode.Text.Trim());
            dicSearch.Add("kind", cmbKind.SelectedValue == null ? "" : cmbKind.SelectedValue.ToString());

            cmSend.aryList.Add(dicSearch);
            // A send failure only shows the exception text. isSelectClick is still set to false
            // afterwards.
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // First and Last set iCurrent directly before the request.
            iCurrent = 1;
            FindData(1, false);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                // The pre-decrement makes the requested page equal the new iCurrent. Example: from
                // page 2 it sends 1, and from page 1 nothing is sent.
                FindData(--iCurrent, false);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < this.iMaxPageCount)
            {
                // The pre-increment works the same way. Example: from page 1 of 4 it sends 2.
                FindData(++iCurrent, false);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = this.iMaxPageCount;
            FindData(this.iMaxPageCount, false);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //点击查询条件选择第1页读取数据时，不去请求数据
            if (isSelectClick == false)
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is parsed as the page number. This request does not
                // change iCurrent.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()), false);
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The header shows the 1-based position of the row among the loaded rows, so index 0
            // displays 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // The hover highlight first restores the previously highlighted row, then saves the
            // hovered row's brush and paints it with App.MouseRowBackColor. The restore comes
            // first, so moving within the same row re-captures its original brush, not the
            // highlight colour.
            Point p = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);
            DataGridRow dgr1 = dgr;

            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }

            if (dgr != null)
            {
                scb = dgr1.Background as SolidColorBrush;
                dgr1.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr1;
            }
        }

        //防止双击单元格进入编辑状态
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // The cell's TextBox is made read-only when it gets focus, so a double click can show
            // the editor but cannot change the value.
            DataGridCell PreviousValue = sender as DataGridCell;
            if (PreviousValue.Content is TextBox)
            {
                ((PreviousValue.Content as TextBox)).IsReadOnly = true;
            }
        }

        private void cmbWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox target = sender as ComboBox;
            Dictionary<string, string> dicCmb_Base = new Dictionary<string, string>();
            // The kind list follows the warehouse key. "shouyao" and "siliao" each load their own
            // type list. Any other key, or no selection, leaves an empty dictionary, which clears
            // cmbKind.
            if (target.SelectedValue != null)
            {
                if (target.SelectedValue.ToString() == "shouyao")
                {
                    dicCmb_Base = Method.Method.GetAllValueFromType("兽药", false, true);
                }
                else if (target.SelectedValue.ToString() == "siliao")
                {
                    dicCmb_Base = Method.Method.GetAllValueFromType("饲料成品", false, true);
                }
            }
            cmbKind.ItemsSource = dicCmb_Base;
            cmbKind.DisplayMemberPath = "Value";
            cmbKind.SelectedValuePath = "Key";
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export repeats the current filters and sort from page 1 with isExport set.
            FindData(1, true);
        }

        private void btnUpdateSettlement_Click(object sender, RoutedEventArgs e)
        {
            // Spaces are removed before the empty check. The same cleaned text is then parsed with
            // Convert.ToDateTime and sent as yyyy-MM-dd.
            if (dpSettlementDate.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("结算日期不能为空！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "updateMaterialBySettlement";
            cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_materielStockCount";

            // Tag holds the SelectedIndex stored by menuSettlement_Click. If the grid was reloaded
            // since then, this index points at whatever row now sits at that position.
            DataRow dr = (dgFind.Items[int.Parse(bdSettlementWindow.Tag.ToString())] as DataRowView).Row;

            Dictionary<string, string> dicSearch = new Dictionary<string, string>();
            dicSearch.Add("farmCode",App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSearch.Add("orderCode", dr["orderCode"].ToString());
            dicSearch.Add("balanceDate", Convert.ToDateTime(dpSettlementDate.Text.Replace(" ","")).ToString("yyyy-MM-dd"));

            cmSend.aryList.Add(dicSearch);
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnCloseSettlement_Click(object sender, RoutedEventArgs e)
        {
            // Closing only hides the overlay and the window. Nothing is sent.
            spBG.Visibility = Visibility.Hidden;
            bdSettlementWindow.Visibility = Visibility.Hidden;
        }

        private void dpSettlementDate_Loaded(object sender, RoutedEventArgs e)
        {
            DatePicker dp = sender as DatePicker;

            //日期控件截止时间为当前系统时间
            dp.DisplayDateEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        }
        #endregion

        #region 通用事件

        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // The menu's Tag carries the grid, so cm_Loaded can find it from the menu.
            cm.Tag = dataGrid;
            //结算
            MenuItem menuUpdate = new MenuItem();
            menuUpdate.Header = "结算";
            menuUpdate.FontSize = 15;
            // The icon URIs are relative paths.
            menuUpdate.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextSettlement.png", UriKind.Relative)) };
            menuUpdate.Click += new RoutedEventHandler(menuSettlement_Click);
            cm.Items.Add(menuUpdate);

            //删除结算
            MenuItem menuDel = new MenuItem();
            menuDel.Header = "删除结算";
            menuDel.FontSize = 15;
            menuDel.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextSettlementDel.png", UriKind.Relative)) };
            menuDel.Click += new RoutedEventHandler(menuSettlementDel_Click);
            cm.Items.Add(menuDel);

            //给菜单权限
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        private void menuSettlement_Click(object sender, RoutedEventArgs e)
        {
            // The selected row is imported into an empty clone of the grid's table, and orderCode
            // is read from that copy.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = ((dgFind.ItemsSource as DataView).Table).Clone();
            dt.ImportRow(dr);

            spBG.Background = Brushes.Black;
            //设置控件位于DataGrid的中心位置
            Grid.SetColumnSpan(spBG, clnCount);
            // The overlay and the window span clnCount columns and rowCount rows so they cover the
            // page grid.
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdSettlementWindow, clnCount);
            Grid.SetRowSpan(bdSettlementWindow, rowCount);
            bdSettlementWindow.Visibility = Visibility.Visible;
            // btnUpdateSettlement_Click reads this index to find the row it settles.
            bdSettlementWindow.Tag = dgFind.SelectedIndex;

            txtSettlementOrderCode.Text = dt.Rows[0]["orderCode"].ToString();
        }

        private void menuSettlementDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            // Any answer other than Yes cancels the request.
            if (MessageBox.Show("确定删除单号 " + dr["orderCode"].ToString() + " 的\"结算\"吗？", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "deleteMaterielBySettlement";
            cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_materielStockCount";

            Dictionary<string, string> dicSearch = new Dictionary<string, string>();
            dicSearch.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSearch.Add("orderCode", dr["orderCode"].ToString());
            // The request resets status to the string that cm_Loaded does not treat as settled,
            // clears balanceDate, and adds the selected row index as a second aryList entry.
            dicSearch.Add("status", "未结算");
            dicSearch.Add("balanceDate", "");
            cmSend.aryList.Add(dicSearch);
            cmSend.aryList.Add(dgFind.SelectedIndex);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;

            Point p = Mouse.GetPosition(cm);

            // Outside the menu's Width/Height the icons are hidden; inside, they are shown. Both
            // branches give enabled items the same foreground. Points exactly on an edge match
            // neither branch. If Width or Height is NaN, every comparison is false and nothing
            // changes.
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                // Items 0 and 1 are the settle and delete-settlement entries in the order
                // LoadContextMenu adds them.
                MenuItem menuItem = cm.Items[0] as MenuItem;
                Image img = menuItem.Icon as Image;
                img.Visibility = Visibility.Hidden;
                if (menuItem.IsEnabled == true)
                {
                    menuItem.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                }

                MenuItem menuItem1 = cm.Items[1] as MenuItem;
                Image img1 = menuItem1.Icon as Image;
                img1.Visibility = Visibility.Hidden;
                if (menuItem1.IsEnabled == true)
                {
                    menuItem1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                }
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                MenuItem menuItem = cm.Items[0] as MenuItem;
                Image img = menuItem.Icon as Image;
                img.Visibility = Visibility.Visible;
                if (menuItem.IsEnabled == true)
                {
                    menuItem.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                }

                MenuItem menuItem1 = cm.Items[1] as MenuItem;
                Image img1 = menuItem1.Icon as Image;
                img1.Visibility = Visibility.Visible;
                if (menuItem1.IsEnabled == true)
                {
                    menuItem1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                }
            }
        }
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem menuItem = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dataGrid);
                // Items are hidden when no row is selected or when the pointer is within 27 px of
                // the grid's top.
                if (dataGrid.SelectedItem == null || p.Y <= 27)
                {
                    menuItem.Visibility = Visibility.Hidden;
                }
                else
                {
                    menuItem.Visibility = Visibility.Visible;
                }
            }

            // The status read needs a selected row. dgFind_ContextMenuOpening cancels opening when
            // there is none.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            MenuItem menuItem1 = dataGrid.ContextMenu.Items[0] as MenuItem;
            MenuItem menuItem2 = dataGrid.ContextMenu.Items[1] as MenuItem;
            // Example: a row whose status is the settled string disables and greys Settle and
            // enables Delete settlement. Any other status does the reverse.
            if (dr["status"].ToString() == "已结算")
            {
                menuItem1.IsEnabled = false;
                menuItem1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D3D3D3"));
                menuItem2.IsEnabled = true;
                menuItem2.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else
            {
                menuItem1.IsEnabled = true;
                menuItem1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                menuItem2.IsEnabled = false;
                menuItem2.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D3D3D3"));
            }
        }

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            Point p = Mouse.GetPosition(dataGrid);
            // The row under the pointer is selected before the menu opens, so the menu handlers
            // act on the clicked row, not on an earlier selection.
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, p);
            DataGridRow dgrCurrent = dgr;
            CtrlsOper ctrlsOper = new CtrlsOper();
            // The menu height is set on every opening, before the open-or-cancel decision below.
            ctrlsOper.SetContextMenuHeight(dataGrid.ContextMenu);
            //选中鼠标所在行
            if (dgr != null)
            {
                dgrCurrent.IsSelected = true;
            }
            // Opening is cancelled when there is no selection or the pointer is within 40 px of
            // the top. cm_Loaded uses 27 px for hiding items.
            if (dataGrid.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
            }
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // e.Handled stops the DataGrid's local sort, so the sort is done by the server query
            // instead.
            e.Handled = true;

            orderDirection = orderSortColumnDirection;

            // The column must be a DataGridTextColumn with a Binding, because its path becomes the
            // sort field.
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

            FindData(1, false);

            // The toggle is shared by all columns. Example: after Find, the first header click
            // sends desc and the next sends asc, even if that next click is on a different column.
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }
        }
        #endregion
    }
}
