/*
 * A WPF page that queries pig immunization records by pig type and injection date range, pages
 * through the results and deletes a record from a right-click menu. FindData and btDel_Click pack
 * a ClassMsg, serialize it and send it over App.tcpClient. Replies come back through the
 * InterNetMessage Reivce* methods, which queue the matching handler on the page's dispatcher. Each
 * handler passes the reply and this page to a new C_t_QueryImmuneRecord. The public fields
 * (pigType, iCurrent, iMaxPageCount, isSelectClick) hold the shared query and paging state, and
 * pigType decides which of the two grids a delete reads from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Data;
using System.Management;
using System.Net.Sockets;

using DataModule;
using DataModule.Method;
using midaVo.Control.Client.ImmuneHealthcare;

using midaVo.Method;

namespace midaVo.Pages.PagesClient.ImmuneHealthcare
{
    /// <summary>
    /// 查询免疫记录 窗体
    /// </summary>
    public partial class PageQueryImmuneRecord : Page, InterNetMessage
    {
        /// <summary>
        /// All five delegate types share one signature, so each can be handed to
        /// Dispatcher.BeginInvoke together with the received ClassMsg.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// These fields are bound in the constructor; the Reivce* methods invoke them, so they must
        /// not be called before construction finishes.
        /// </summary>
        public HandlerSelect mothedSelect = null;
        public HandlerInsert mothedInsert = null;
        public HandlerEdit mothedEdit = null;
        public HandlerDelete mothedDelete = null;
        public HandlerCheckRepeat mothedCheckRepeat = null;

        #region 页面或方法事件

        /// <summary>
        /// FindData sets this to false after every send, and cmbPageGoTo_SelectionChanged then
        /// returns early, so changes to the page-jump combo do not start another query while it
        /// stays false.
        /// </summary>
        public bool isSelectClick = true;

        /// <summary>
        /// Upper bound for paging: btnNext only moves forward while iCurrent is below it, and
        /// btnLast jumps straight to it; at its initial 1, Next does nothing.
        /// </summary>
        public int iMaxPageCount = 1;

        /// <summary>
        /// The current page is 1-based; First, Previous, Next and Last update it before calling
        /// FindData, while the page-jump combo requests a page without changing it.
        /// </summary>
        public int iCurrent = 1;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        //猪类型：0 商品猪，1 种猪
        public string pigType = "0";

        public PageQueryImmuneRecord()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #endregion

        #region 实现数据控制器接口

        /// <summary>
        /// 实现接口，服务器若传来数据，从服务器接数据
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's UI thread and returns at once, so
            // controls can be touched whatever thread the reply arrives on.
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedInsert, cmRecv);
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedEdit, cmRecv);
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedDelete, cmRecv);
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedCheckRepeat, cmRecv);
        }

        public void Select(ClassMsg cmRecv)
        {
            // Each reply gets a fresh controller instance with this page passed in, so any state
            // that must last between replies lives in the page's fields.
            new C_t_QueryImmuneRecord().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_QueryImmuneRecord().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_t_QueryImmuneRecord().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new C_t_QueryImmuneRecord().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_QueryImmuneRecord().CheckRepeat(this, cmRecv);
        }

        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The context menus and the pig-type combo are set up only when App.addSourceToDic
            // returns true; otherwise the type combo is left without items.
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                    LoadContextMenu(dgFind2);
                }

                // The keys are the values sent as pigType: "0" for commodity pigs, "1" for
                // breeding pigs; SelectedIndex 0 preselects "0".
                Dictionary<string, string> dicType1 = new Dictionary<string, string> { { "0", "商品猪" }, { "1", "种猪" } };
                cmbType.ItemsSource = dicType1;
                cmbType.DisplayMemberPath = "Value";
                cmbType.SelectedValuePath = "Key";
                cmbType.SelectedIndex = 0;
            }
            // The window is maximized whether or not the setup above ran.
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The search button always asks for page 1.
            FindData(1);
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow drSelect = null;
            // pigType is the type from the last FindData call, not the current combo selection, so
            // this reads the grid filled by the last query: dgFind (batch-based) for "0", dgFind2
            // (ear-tag-based) for anything else.
            if (pigType == "0") {
                drSelect = (dgFind.SelectedItem as DataRowView).Row;

                if (MessageBox.Show("确定删除批次 '" + drSelect["batchNo"].ToString() + "' 疫苗 '" + drSelect["immuneName"].ToString() + "' 吗？将删除该批次疫苗相关的所有数据，删除后不可恢复！",
                                   "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            else {
                drSelect = (dgFind2.SelectedItem as DataRowView).Row;

                if (MessageBox.Show("确定删除耳号 '" + drSelect["earCode"].ToString() + "' 疫苗 '" + drSelect["immuneName"].ToString() + "' 吗？将删除该耳号疫苗相关的所有数据，删除后不可恢复！",
                                   "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

           
            MenuItem currentMenu = sender as MenuItem;
            ClassMsg cmSendFind = new ClassMsg();
            cmSendFind.cmd = msgCommand.DeleteData; //消息命令：去服务器删数据
            cmSendFind.mtype = msgType.SendRequest; //消息类型：数据操作消息
            cmSendFind.source = this.GetType().Name;  //消息源：本页面
            cmSendFind.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_QueryImmuneRecord"; //消息目标,对应服务器控制器类            
            // The payload is the selected row's id followed by pigType, in that order.
            cmSendFind.aryList.Add(drSelect["id"].ToString());
            cmSendFind.aryList.Add(pigType);

            // Send errors are only shown in a message box; nothing is retried.
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSendFind);
            try {
                App.tcpClient.Send(buff, true);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void FindData(int pageIndex)
        {
            // pigType is captured here, so later deletes and grid choices follow the type of this
            // query.
            pigType = cmbType.SelectedValue.ToString();

            ClassMsg cmSendFind = new ClassMsg();
            cmSendFind.cmd = msgCommand.SelectData; //消息命令：去服务器查数据
            cmSendFind.mtype = msgType.SendRequest; //消息类型：数据操作消息            
            cmSendFind.iTargetPageIndex = pageIndex;           //查询的页
            cmSendFind.msgRltDisplay = false;         //收到返回信息后不显示本次查询条数
            cmSendFind.displayDisabled = true;        //得到服务器返回记录条数时，不显示ProgressBar
            cmSendFind.isManualQuery = true;          //手动查询，查询后刷新记录总数
            cmSendFind.source = this.GetType().Name;  //消息源：本页面
            cmSendFind.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_QueryImmuneRecord"; //消息目标,对应服务器控制器类
            // All filters travel as one dictionary in aryList[0]. farmCode comes from the first
            // row of App.dt_PigFarm, and the dates are the pickers' trimmed text, which is empty
            // when no date is chosen.
            Dictionary<string, string> dicField = new Dictionary<string, string>();
            dicField.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicField.Add("pigType", pigType);
            dicField.Add("injectionDateStart", dpStartDate.Text.Trim());
            dicField.Add("injectionDateEnd", dpEndDate.Text.Trim());
            cmSendFind.aryList.Add(dicField);

            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSendFind);
            try {
                App.tcpClient.Send(buff, true);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
            // This runs even when Send threw, so the page-jump combo is gated after any attempt.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Example: with iCurrent 3 this requests page 2; at page 1 nothing is sent.
            if (iCurrent > 1)
            {
                iCurrent--;
                FindData(iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Example: with iCurrent 2 and iMaxPageCount 5 this requests page 3; at the last page
            // nothing is sent.
            if (iCurrent < iMaxPageCount)
            {
                iCurrent++;
                FindData(iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }

            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is parsed as the page number, so the combo's items must
                // be integers.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        #region [DataGrid控件行事件]

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is 0-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// These two fields carry hover state between MouseMove events: the last highlighted row
        /// and the brush it had before highlighting.
        /// </summary>
        private DataGridRow dgrPre = null; //鼠标经过之前的背景行
        private SolidColorBrush scb = null; //鼠标经过之前的背景颜色

        /// <summary>
        /// Always hit-tests dgFind, whichever grid raised the event.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            var point = e.GetPosition(dgFind);
            var item = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
            var lineout = item;

            // The previously highlighted row gets its saved brush back before the row under the
            // pointer is saved and highlighted, so only one row is highlighted at a time.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }

            if (item != null)
            {
                scb = lineout.Background as SolidColorBrush;
                lineout.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = lineout;
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            var obj = sender as DataGridCell; //获取当前选中的单元格
            // Cells that show a TextBox are made read-only on focus, so the grid cannot be edited
            // in place.
            if (obj.Content is TextBox)
            {
                (obj.Content as TextBox).IsReadOnly = true;
            }
        }

        #endregion

        #region [右键功能]

        /// <summary>
        /// 添加右键菜单
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, System.Windows.Application.Current.Resources["DefaultContextMenu"]);
            // The grid is stored in Tag so that cm_Loaded can reach its selection and pointer
            // position.
            cm.Tag = dataGrid;
            cm.MouseMove += cm_MouseMove;
            MenuItem mitEdit = new MenuItem();
            mitEdit.Header = "编辑";
            mitEdit.FontSize = 15;
            mitEdit.Icon = new Image()
            {
                Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png", UriKind.Relative))
            };
            MenuItem mitDel = new MenuItem();
            mitDel.Header = "删除";
            mitDel.FontSize = 15;
            mitDel.Icon = new Image()
            {
                Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative))
            };
            mitDel.Click += btDel_Click;
            cm.Items.Add(mitDel);
            // App.contextMenuPower receives the menu after the items are added and before the menu
            // is attached to the grid.
            App.contextMenuPower(this, cm);
            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// 实现子菜单图标显示及文字色
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point pot = Mouse.GetPosition(cm);
            // The menu's explicit Width and Height are the bounds. Outside them the first entry's
            // icon is hidden and it gets the out-of-menu color; strictly inside, the icon shows
            // with the in-menu color; exactly on an edge, neither branch runs.
            if (pot.X > cm.Width || pot.X < 0 || pot.Y > cm.Height || pot.Y < 0)
            {
                // Items[0] is the first menu entry, which is the delete item as built in
                // LoadContextMenu.
                var mitEdit = cm.Items[0] as MenuItem;
                var img_mitEdit = mitEdit.Icon as Image;
                img_mitEdit.Visibility = System.Windows.Visibility.Hidden;
                mitEdit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (pot.X < cm.Width && pot.X > 0 && pot.Y < cm.Height && pot.Y > 0)
            {
                var mitEdit = cm.Items[0] as MenuItem;
                var img_mitEdit = mitEdit.Icon as Image;
                img_mitEdit.Visibility = System.Windows.Visibility.Visible;
                mitEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mit = dg.ContextMenu.Items[i] as MenuItem;
                Point pot = Mouse.GetPosition(dg);
                // Each item is hidden when the grid has no selected row or the pointer is within
                // the top 27 pixels of the grid.
                if (dg.SelectedItem == null || pot.Y <= 27)
                {
                    mit.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    mit.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 右键时选中鼠标所在行，无行数据时不打开右键菜单
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            Point p = Mouse.GetPosition(dataGrid);
            // The row under the pointer is selected first, so a right-click selects the clicked
            // row, and that row is what btDel_Click deletes.
            var row = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, p);
            var row2 = row;
            if (row != null)
            {
                row2.IsSelected = true;
            }
            // Setting Handled stops the menu from opening when nothing is selected or the pointer
            // is within the top 40 pixels of the grid.
            if (dataGrid.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
            }
        }
        #endregion
    }
}
