/*
 * Runs a WPF page for sow records, where each data action is sent to a server and nothing is
 * queried locally. Every request is a DataModule.ClassMsg serialized by GetBinaryFormatData and
 * sent through App.tcpClient, scoped to the farmCode in the first row of App.dt_PigFarm. Replies
 * come in through the Reivce methods, which queue them on the page's Dispatcher and hand them to a
 * new C_t_sowPig with the page itself, so that class reads and writes the page's public fields.
 * State moves between steps through dtSel and the Tag of the query and edit borders: a
 * context-menu action stores the selected row or old value, and a later button reads it back.
 * Page_Loaded must run first, because it builds the grid tables, the combo sources and the focus
 * list used for keyboard navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.IO;
using midaVo.Method;
using NPOI.XSSF.UserModel;
using midaVo.CustomControl;
using midaVo.Control.Client.SowPigManager;
using System.Windows.Controls.Primitives;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// Interaction logic for PageSowPig.xaml
    /// </summary>
    public partial class PageSowPig : Page, InterNetMessage
    {
        #region 接收服务端数据委托

        /// <summary>
        /// Each delegate type matches the signature of one handler, so the bound field can be
        /// passed to Dispatcher.BeginInvoke along with the received message.
        /// </summary>
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public HandlerSelect mothedSelect;

        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public HandlerInsert mothedInsert;

        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public HandlerEdit mothedEdit;

        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public HandlerDelete mothedDelete;

        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;

        #endregion

        public DataGridCell dgCurChkCell = null;   // 单元格获得焦点时需要检测数据正确与否
        public DataOperMode OperMode = DataOperMode.None;      // 当前操作权限
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>(); //单元格错误提示信息

        /// <summary>
        /// Holds the query grid's schema with no rows at load. It is bound to dgFind and has a
        /// farmCode column default.
        /// </summary>
        public DataTable dtSourceFind;
        /// <summary>
        /// A separate table with the same schema and farmCode default as dtSourceFind, built in
        /// Page_Loaded by copying it.
        /// </summary>
        public DataTable dtSourceNew;

        /// <summary>
        /// Set to "dgFind" when the query panel is shown and to "dgNew" when the entry panel is
        /// shown.
        /// </summary>
        public string curDataGrid;

        // 局部检查数据是否存在重复数据——保存DataGrid里需要检查的行数及其数据，每行以字典方式体现，（字段名，当前值），list记录各行
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();

        public List<int[]> lstIntErr;

        /// <summary>
        /// FindData sets this to false after each request. While it is false, page-combo selection
        /// changes send nothing, so refilling that combo from a reply does not start a second
        /// query.
        /// </summary>
        public bool isSelectClick = true;           // 是不是点击查找按钮
        public int iMaxPageCount = 1;               // 查询时最大记录页数
        public int iCurrent = 1;                    // 当前页码

        /// <summary>
        /// These hold the Grid.Column and Grid.Row values of the page's root Grid, read once at
        /// load. They are used as the column and row spans that stretch the black backdrop and the
        /// pop-up borders.
        /// </summary>
        private int clnCount;
        private int rowCount;

        /// <summary>
        /// The ear-list grid is bound to this collection, so adding or clearing dictionaries
        /// updates dgEar directly. btnClearEar_Click empties it.
        /// </summary>
        public ObservableCollection<Dictionary<string, string>> lstDicEar = new ObservableCollection<Dictionary<string, string>>();

        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        /// <summary>
        /// The five handler delegates are created once here, so each Reivce method passes the same
        /// bound instance to the Dispatcher.
        /// </summary>
        public PageSowPig()
        {
            InitializeComponent();

            // 接收服务端消息委托
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        // 接收服务端数据
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // BeginInvoke returns at once and the Select handler runs later on the page's UI
            // thread. Replies queued at the same priority are handled in the order they were
            // queued.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        public void Select(DataModule.ClassMsg cmRecv)
        {
            // Each reply gets a new C_t_sowPig, which receives the page and the message. Nothing
            // is kept between replies except what that class stores on the page.
            new C_t_sowPig().Select(this, cmRecv);
        }
        public void Insert(DataModule.ClassMsg cmRecv)
        {
            new C_t_sowPig().Insert(this, cmRecv);
        }
        public void Edit(DataModule.ClassMsg cmRecv)
        {
            new C_t_sowPig().Edit(this, cmRecv);
        }
        public void Delete(DataModule.ClassMsg cmRecv)
        {
            new C_t_sowPig().Delete(this, cmRecv);
        }
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
            new C_t_sowPig().CheckRepeat(this, cmRecv);
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Only when App.addSourceToDic accepts the page do the context menu, focus list, grid
            // tables and query/entry combos get set up. The two yard combos after this block are
            // filled on every Loaded.
            if (App.addSourceToDic(this))
            {
                //从RedisServer获取权限菜单信息
                if (App.contextMenuPower(this))
                {
                    // 加载右键菜单
                    LoadContextMenu(dgFind);
                }

                // 控件加入数组
                setCtrlArray();

                // Clone copies only the schema of the model table, so the query grid starts empty.
                // Its farmCode default means rows added to it get the current farm's code. Copy
                // then duplicates that schema, default included, into a separate table.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.SowPigManager.M_t_sowPig()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceNew = dtSourceFind.Copy();

                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgEar.ItemsSource = lstDicEar;
                // The entered-records grid gets a fresh 24-column table on each set-up, so it
                // starts with no rows.
                dgInputed.ItemsSource = createInputedTable().DefaultView;

                // The query yard combo lists yards of three type codes, while the entry yard
                // combos further down list one code each. Display text is the dictionary Value and
                // the sent value is the Key.
                Dictionary<string, string> dicCmbYard = Method.Method.getYardNameFromType(new List<string> { "hb","ph","cz"}, true);
                cmbRoomNumber.ItemsSource = dicCmbYard;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";

                // The query combos pass true to both flags of GetAllValueFromType, while the entry
                // combos pass false. The dictionaries returned for the same type can therefore
                // differ between panels.
                Dictionary<string, string> dicCmbPigBreed = Method.Method.GetAllValueFromType("品种", true, true);
                cmbBreed.ItemsSource = dicCmbPigBreed;
                cmbBreed.DisplayMemberPath = "Value";
                cmbBreed.SelectedValuePath = "Key";

                Dictionary<string, string> dicCmbPigStatus = Method.Method.GetAllValueFromType("母猪阶段", true, true);
                cmbPigStatus.ItemsSource = dicCmbPigStatus;
                cmbPigStatus.DisplayMemberPath = "Value";
                cmbPigStatus.SelectedValuePath = "Key";

                // The empty key means no filter on mark. Preselecting index 1 makes a default
                // query send mark "1" (在场), so only sows with that mark are returned until the
                // user changes it.
                Dictionary<string, string> dicCmbMark = new Dictionary<string, string> { { "", "" }, { "1", "在场" }, { "0", "离场" } };
                cmbMark.ItemsSource = dicCmbMark;
                cmbMark.DisplayMemberPath = "Value";
                cmbMark.SelectedValuePath = "Key";
                cmbMark.SelectedIndex = 1;

                Dictionary<string, string> dicCmbPigBreed2 = Method.Method.GetAllValueFromType("品种", false, false);
                cmbinBreed.ItemsSource = dicCmbPigBreed2;
                cmbinBreed.DisplayMemberPath = "Value";
                cmbinBreed.SelectedValuePath = "Key";

                Dictionary<string, string> dicCmbPigStands = Method.Method.GetAllValueFromType("品系", false, false);
                cmbinBreeds.ItemsSource = dicCmbPigStands;
                cmbinBreeds.DisplayMemberPath = "Value";
                cmbinBreeds.SelectedValuePath = "Key";

                Dictionary<string, string> dicCmbPreAsuKind = Method.Method.GetAllValueFromType("妊检异常类型", false, false);
                cmbinabnormalType.ItemsSource = dicCmbPreAsuKind;
                cmbinabnormalType.DisplayMemberPath = "Value";
                cmbinabnormalType.SelectedValuePath = "Key";

            }

            // These two entry combos sit outside the set-up block, so their yard lists are
            // reloaded each time the page loads.
            Dictionary<string, string> dicCmbYard2 = Method.Method.getYardNameFromType(new List<string> { "ph" }, false);
            cmbinRoomNumber.ItemsSource = dicCmbYard2;
            cmbinRoomNumber.DisplayMemberPath = "Value";
            cmbinRoomNumber.SelectedValuePath = "Key";

            Dictionary<string, string> dicCmbYard3 = Method.Method.getYardNameFromType(new List<string> { "cz" }, false);
            cmbinfarrowingroomNumber.ItemsSource = dicCmbYard3;
            cmbinfarrowingroomNumber.DisplayMemberPath = "Value";
            cmbinfarrowingroomNumber.SelectedValuePath = "Key";

            // 窗口最大化
            CtrlsOper.MaxWindowClient(this);

            // Content is cast to Grid, so the page's root element must be a Grid for these reads.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        /// <summary>
        /// Builds an untyped table, so every column is a string. The columns follow the entry
        /// fields in save order, plus two columns named x and y.
        /// </summary>
        private DataTable createInputedTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("earCode");
            dt.Columns.Add("earGapCode");
            dt.Columns.Add("fatherEarCode");
            dt.Columns.Add("motherEarCode");
            dt.Columns.Add("breed");
            dt.Columns.Add("breeds");
            dt.Columns.Add("roomNumber");
            dt.Columns.Add("parity");
            dt.Columns.Add("preAblactationDate");
            dt.Columns.Add("matingDate");
            dt.Columns.Add("boarEarCode");
            dt.Columns.Add("x");
            dt.Columns.Add("checkDate");
            dt.Columns.Add("abnormalType");
            dt.Columns.Add("moveDate");
            dt.Columns.Add("farrowingroomNumber");
            dt.Columns.Add("farrowingDate");
            dt.Columns.Add("healthCount");
            dt.Columns.Add("weakCount");
            dt.Columns.Add("abnormalCount");
            dt.Columns.Add("stillbirthCount");
            dt.Columns.Add("mummyCount");
            dt.Columns.Add("y");
            dt.Columns.Add("ablactationDate");

            return dt;
        }

        #region 查询添加页面切换 btnFind_Click btnNew_Click

        /// <summary>
        /// Switches back to the query panel and resets the toggle label to "录入", so btnNew_Click
        /// will next open the entry panel. Sorting is reset before requesting page 1, so a new
        /// search does not inherit the last header-click order.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";

            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            this.btnNew.Content = "录入";

            // 初始化参数
            initOrderFieldAndOrderDirection();

            FindData(1);
        }
        
        // 初始化排序字段和排序方式
        private void initOrderFieldAndOrderDirection()
        {
            // An empty field name is sent as is, and the column direction restarts at "desc", so
            // the next header click sorts descending first.
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// Hit-tests the row under the pointer and selects it before the menu opens, so Edit,
        /// Delete and View act on the right-clicked row rather than an earlier selection.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid GridShow = sender as DataGrid;

            Point p = Mouse.GetPosition(GridShow);
            DataGridRow SelectedRow = TreeHelper.FindPointProperty<DataGridRow>(GridShow, p);
            DataGridRow SelectedItem = SelectedRow;
            if (SelectedItem != null)
            {
                SelectedItem.IsSelected = true;
                DataRow drSource = (SelectedItem.Item as DataRowView).Row;
            }
            // The menu is cancelled when no row is selected or the pointer is in the top 40 pixels
            // of the grid, which covers a click on the header.
            if (GridShow.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
                return;
            }
        }
        /// <summary>
        /// Builds the grid's menu with Edit, Delete and View in that fixed order. cm_MouseMove
        /// reaches them as Items[0], Items[1] and Items[2], so adding or reordering items must keep
        /// those indexes in step. Tag holds the grid so cm_Loaded can find it from the menu alone.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            //创建菜单
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);

            //将菜单所在的datagrid对象存入菜单tag属性，用于获取固定数据
            cm.Tag = dataGrid;

            //载入鼠标路过菜单项的时间
            cm.MouseMove += cm_MouseMove;

            //添加编辑按钮
            MenuItem itemEdit = new MenuItem();
            itemEdit.Header = "编辑";
            itemEdit.FontSize = 15;
            // Icons load from relative pack paths. cm_MouseMove casts each Icon to Image, so every
            // item needs an Image icon.
            itemEdit.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative))
            };
            itemEdit.Click += new RoutedEventHandler(btEdit_Click);
            cm.Items.Add(itemEdit);

            //添加删除按钮
            MenuItem itemDel = new MenuItem();
            itemDel.Header = "删除";
            itemDel.FontSize = 15;
            itemDel.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative))
            };
            itemDel.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(itemDel);


            //添加查看按钮
            MenuItem itemView = new MenuItem();
            itemView.Header = "查看";
            itemView.FontSize = 15;
            itemView.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextView.png", UriKind.Relative))
            };
            itemView.Click += new RoutedEventHandler(menuView_Click);
            cm.Items.Add(itemView);

            //设置菜单项权限
            App.contextMenuPower(this, cm);

            // 绑定菜单
            dataGrid.ContextMenu = cm;

            //载入初始化菜单事件
            cm.Loaded += new RoutedEventHandler(cm_Loaded);

            // Height is set after App.contextMenuPower has set item permissions, so it can use the
            // final item set.
            Method.CtrlsOper cop = new Method.CtrlsOper();
            cop.SetContextMenuHeight(cm);
        }
        /// <summary>
        /// Opens the view overlay for the selected row. The row is stored in bdQueryWindow.Tag
        /// because every get method reads the sow from there rather than from the grid.
        /// </summary>
        private void menuView_Click(object sender, RoutedEventArgs e)
        {
            DataRow drView = (dgFind.SelectedItem as DataRowView).Row;

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;


            //设置看窗口层面的位置
            Grid.SetColumnSpan(bdQueryWindow, clnCount);
            Grid.SetRowSpan(bdQueryWindow, rowCount);
            //设置窗口可见
            bdQueryWindow.Visibility = Visibility.Visible;
            bdQueryWindow.Tag = drView;


            // The heading is set before loading the tab, so it shows the new sow even while a
            // server reply for that tab is pending.
            txtQueryEarCode.Text = "母猪耳号: " + drView["earCode"].ToString();

            // Only the tab that is open when the window appears is loaded. Other tabs load when
            // their headers are clicked. Tab indexes 0 to 9 map to the loaders in the order
            // listed, and any other index loads nothing.
            switch(tbQuery.SelectedIndex)
            {
                case 0: getCard(); break;
                case 1: getEarCodeDetails(); break;
                case 2: getEvent(); break;
                case 3: getBackdart(); break;
                case 4: getMating(); break;
                case 5: getGestationAbnormal(); break;
                case 6: getFarrowing(); break;
                case 7: getAblactation(); break;
                case 8: getEstrus(); break;
                case 9: getPregnancyTest(); break;
                default: break;
            }
        }
        //菜单项设置鼠标路过时的图标和前景色
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            // Height is forced to 500 on every move, while the inside test uses Width and
            // MinHeight.
            ContextMenu cm = sender as ContextMenu;



            Point p = Mouse.GetPosition(cm);

            //鼠标在菜单外时，隐藏菜单项图标并设置前景色
            cm.Height = 500;
            // Points exactly on an edge match neither branch, which leaves icons and colours
            // unchanged. With Width 120 and X equal to 120, "120 > 120" and "120 < 120" are both
            // false.
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.MinHeight || p.Y < 0)
            {
                MenuItem itTemp = cm.Items[0] as MenuItem;
                Image imgeTemp = itTemp.Icon as Image;
                imgeTemp.Visibility = Visibility.Hidden;
                itTemp.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                itTemp = cm.Items[1] as MenuItem;
                imgeTemp = itTemp.Icon as Image;
                imgeTemp.Visibility = Visibility.Hidden;
                itTemp.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                itTemp = cm.Items[2] as MenuItem;
                imgeTemp = itTemp.Icon as Image;
                imgeTemp.Visibility = Visibility.Hidden;
                itTemp.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.MinHeight && p.Y > 0)
            {
                MenuItem itTemp = cm.Items[0] as MenuItem;
                Image imgeTemp = itTemp.Icon as Image;
                imgeTemp.Visibility = Visibility.Visible;
                itTemp.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                itTemp = cm.Items[1] as MenuItem;
                imgeTemp = itTemp.Icon as Image;
                imgeTemp.Visibility = Visibility.Visible;
                // Unlike items 0 and 2, the Delete item takes the disabled-command colour when the
                // pointer is inside the menu.
                itTemp.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);

                itTemp = cm.Items[2] as MenuItem;
                imgeTemp = itTemp.Icon as Image;
                imgeTemp.Visibility = Visibility.Visible;
                itTemp.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);
            }
        }
        //设置菜单项的可视性
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs each time the menu loads. Every item is hidden when nothing is selected or the
            // pointer is within 27 pixels of the grid's top, and shown otherwise, so the result is
            // the same for all items.
            ContextMenu cm = sender as ContextMenu;
            //取得菜单所在的DataGrid
            DataGrid dgView = cm.Tag as DataGrid;
            for (int i = 0; i < dgView.ContextMenu.Items.Count; i++)
            {
                //设置单项菜单
                MenuItem itTemp = dgView.ContextMenu.Items[i] as MenuItem;
                //判断鼠标的位置
                Point p = Mouse.GetPosition(dgView);
                //选择框选中的为空：都隐藏  在表头：编辑菜单、删除菜单均设为隐藏
                if (dgView.SelectedItem == null || p.Y <= 27)
                {
                    itTemp.Visibility = Visibility.Hidden;
                }
                else
                {
                    itTemp.Visibility = Visibility.Visible;
                }
            }
        }
        #region 右键菜单
        /// <summary>
        /// Deletion is keyed only by the row's id, sent as the single list entry. The ear code
        /// appears only in the confirmation text.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // 行对象
            DataRow drCurSel = (dgFind.SelectedItem as DataRowView).Row;

            // Any answer other than Yes returns before a message is built, so nothing reaches the
            // server.
            if (MessageBox.Show("确定删除耳号" + drCurSel["earCode"].ToString() + "吗？将删除该耳号相关的所有生产数据，删除后不可恢复！", "", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            MenuItem mi = sender as MenuItem;//解析参数
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.DeleteData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            // The source is the runtime type name of the page, and the target names the
            // server-side class that should handle the request.
            cmSend.source = GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
            cmSend.aryList.Add(drCurSel["id"].ToString());

            // Serialization happens before the try, so only a failure of Send is caught and shown.
            // There is no retry.
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Clone plus ImportRow makes dtSel a one-row table with the grid's schema, separate from
        /// the grid's own row. The edit buttons on the selection overlay read dtSel.Rows[0].
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            DataRow drCurSel = (dgFind.SelectedItem as DataRowView).Row;

            dtSel = ((dgFind.ItemsSource as DataView).Table).Clone();
            dtSel.ImportRow(drCurSel);

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;


            //设置看窗口层面的位置
            Grid.SetColumnSpan(bdSelWindow, clnCount);
            Grid.SetRowSpan(bdSelWindow, rowCount);
            //设置窗口可见
            bdSelWindow.Visibility = Visibility.Visible;
        }
        #endregion
        #endregion

        #region 下拉框动态生成

        /// <summary>
        /// The selected item's text is converted to an int page number. Nothing is sent while
        /// isSelectClick is false.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 先点查询后点 转页会不合时宜的执行
            if (isSelectClick == false)
            {
                return;
            }

            if (cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion

        #region 查找数据鼠标路过行 dgFind_LoadingRow  dgFind_MouseMove DataGridCell_GotFocus

        /// <summary>
        /// GetIndex is zero-based, so the first row shows 1. Virtualized rows are renumbered as
        /// they are reused.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //显示行号
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// These remember the last highlighted row and the brush it had before, so the next move
        /// can put it back.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        /// <summary>
        /// The previous row's colour is always restored before the current row is painted. Moving
        /// from row 3 to row 4 first returns row 3 to its saved brush, then saves row 4's brush and
        /// paints it. Over the header no row is found, so only the restore happens.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            //识别当前行
            Point p = e.GetPosition(dgFind);
            //识别行
            DataGridRow SelctedItem = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);


            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (SelctedItem != null)
            {
                scb = SelctedItem.Background as SolidColorBrush;
                SelctedItem.Background = new SolidColorBrush(App.MouseRowBackColor);

                dgrPre = SelctedItem;
            }

        }

        #endregion

        #region 录入数据鼠标路过行 dgFind_MouseMove DataGridCell_GotFocus

        // 单元格获得焦点时，文本框设为只读
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only TextBox content is made read-only. Cells holding other controls keep their
            // editing behaviour.
            DataGridCell dgCell = sender as DataGridCell;

            if (dgCell.Content is TextBox)
            {
                (dgCell.Content as TextBox).IsReadOnly = true;
            }
        }


        #endregion


        #region 页面跳转
        /// <summary>
        /// Paging keeps iCurrent and the requested page equal. First and Last set it before calling
        /// FindData.
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = 1;
            FindData(1);
        }
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The guard keeps the page at 1 or above. From page 1 this button sends nothing.
            if (iCurrent > 1)
            {
                this.iCurrent--;
                FindData(this.iCurrent);
            }
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // With iCurrent 3 and iMaxPageCount 3 nothing is sent. iMaxPageCount is not changed
            // here, so these bounds depend on what the query reply sets.
            if (iCurrent < iMaxPageCount)
            {
                this.iCurrent = this.iCurrent + 1;
                FindData(this.iCurrent);
            }
        }
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = this.iMaxPageCount;
            FindData(iMaxPageCount);
        }

        #endregion

        /// <summary>
        /// Holds the one-row snapshot made in btEdit_Click. The ear-code and gap-code edit windows
        /// read the old values and the id from its first row.
        /// </summary>
        DataTable dtSel;

        // 按条件分页查询数据
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Builds one paged SelectData request for findListByCondition with the current sort
            // and filters. Export uses the same request with isExport set, so an export always
            // matches the visible filters.
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;

            cmSend.source = GetType().Name;
            cmSend.methodName = "findListByCondition";
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            // 查询条件
            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            // Every filter key is always present. An unset box or combo sends an empty string
            // rather than leaving the key out.
            dicSql.Add("earCode", txtEarCode.Text);
            dicSql.Add("earGapCode", txtEarGapCode.Text);
            dicSql.Add("parity", txtParity.Text);
            dicSql.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            dicSql.Add("breed", cmbBreed.SelectedValue == null ? "" : cmbBreed.SelectedValue.ToString());
            dicSql.Add("pigStatus", cmbPigStatus.SelectedValue == null ? "" : cmbPigStatus.SelectedValue.ToString());
            dicSql.Add("mark", cmbMark.SelectedValue == null ? "" : cmbMark.SelectedValue.ToString());
            dicSql.Add("creator", txtCreator.Text);
            // Dates go out as yyyy-MM-dd with no time part. The end date therefore names a day
            // rather than a moment.
            dicSql.Add("startCreateDate", dpStartCreateDate.SelectedDate == null ? "" : dpStartCreateDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dicSql.Add("endCreateDate", dpEndCreateDate.SelectedDate == null ? "" : dpEndCreateDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            // Every request in this page is limited to the farm in the first row of
            // App.dt_PigFarm, so that table must have at least one row.
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }

            // Set to false even when Send throws, so page-combo changes stay ignored after a
            // failed send as well.
            isSelectClick = false;

            return;
        }

        #region 界面编辑录入
        /// <summary>
        /// The button's label is the only record of which panel is showing. "录入" means the query
        /// panel is up, and clicking switches to entry and changes the label to "返回". Changing
        /// either label text breaks the toggle.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";

                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                this.btnNew.Content = "返回";

                // Entering the entry panel clears any Edit mode left from the ear-code windows.
                this.OperMode = DataOperMode.None;
            }
            else
            {
                curDataGrid = "dgFind";

                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                this.btnNew.Content = "录入";
            }
        }

        #region 录入

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Ear codes are upper-cased before checking and sending. Dates are rewritten as
            // yyyy-MM-dd, so the server receives one format whatever the picker shows.
            string earCode = inEarCode.Text.ToUpper();
            string earGapCode = inEarGapCode.Text.ToUpper();
            string fatherEarCode = txtFatherEarCode.Text.ToUpper();
            string motherEarCode = txtMotherEarCode.Text.ToUpper();
            string breed = cmbinBreed.SelectedValue == null ? "" : cmbinBreed.SelectedValue.ToString();
            string breeds = cmbinBreeds.SelectedValue == null ? "" : cmbinBreeds.SelectedValue.ToString();
            string roomNumber = cmbinRoomNumber.SelectedValue == null ? "" : cmbinRoomNumber.SelectedValue.ToString();
            string parity = inparity.Text;
            string preAblactationDate = dpinpreAblactationDate.Text == "" ? "" : Convert.ToDateTime(dpinpreAblactationDate.Text).ToString("yyyy-MM-dd");
            string matingDate = dpinmatingDate.Text == "" ? "" : Convert.ToDateTime(dpinmatingDate.Text).ToString("yyyy-MM-dd");
            string boarEarCode = inBoarEarCode.Text.ToUpper();
            string checkDate = dpincheckDate.Text == "" ? "" : Convert.ToDateTime(dpincheckDate.Text).ToString("yyyy-MM-dd");
            string abnormalType = cmbinabnormalType.SelectedValue == null ? "" : cmbinabnormalType.SelectedValue.ToString();
            string moveDate = dpinmoveDate.Text == "" ? "" : Convert.ToDateTime(dpinmoveDate.Text).ToString("yyyy-MM-dd");
            string farrowingroomNumber = cmbinfarrowingroomNumber.SelectedValue == null ? "" : cmbinfarrowingroomNumber.SelectedValue.ToString();
            string farrowingDate = dpinfarrowingDate.Text == "" ? "" : Convert.ToDateTime(dpinfarrowingDate.Text).ToString("yyyy-MM-dd");
            string healthCount = inhealthCount.Text;
            string weakCount = inweakCount.Text;
            string abnormalCount = inabnormalCount.Text;
            string stillbirthCount = instillbirthCount.Text;
            string mummyCount = inmummyCount.Text;
            string ablactationDate = inablactationDate.Text == "" ? "" : Convert.ToDateTime(inablactationDate.Text).ToString("yyyy-MM-dd");
            //验证
            if (earCode == "")
            {
                MessageBox.Show("耳号不能为空！");
                return;
            }
            if (breed == "")
            {
                MessageBox.Show("品种不能为空！");
                return;
            }
            if (breeds== "")
            {
                MessageBox.Show("品系不能为空！");
                return;
            }
            if (roomNumber == "")
            {
                MessageBox.Show("配怀栋舍不能为空！");
                return;
            }
            if (parity== "")
            {
                MessageBox.Show("胎次不能为空！");
                return;
            }
            // int.TryParse accepts surrounding whitespace and a sign, so " 2" and "-1" both parse.
            // Text such as "2.5" is rejected.
            int iParity;
            if (!int.TryParse(parity, out iParity))
            {
                MessageBox.Show("胎次必须为整数！");
                return;
            }
            //数据检验
            if (iParity <= 1)
            {
                // Parity 0 or 1 has no previous litter, so any previous weaning date the user
                // typed is dropped instead of rejected. The checks below read the same parsed
                // parity.
                preAblactationDate= "";
            }
            // With parity 3 and no previous weaning date the save stops here. With parity 1 a
            // typed date was already cleared above, so this check passes.
            if (preAblactationDate== "" && iParity > 1)
            {
                MessageBox.Show("当胎次大于1时，上胎断奶日期不能为空！");
                return;
            }
            // A mating date starts a chain of events. After it comes either a pregnancy-check
            // abnormality, or a move, then farrowing, then weaning. Each later date is only
            // required to be on or after the one before.
            if (matingDate != "")
            {
                if (boarEarCode == "")
                {
                    MessageBox.Show("与配公猪不能为空！");
                    return;
                }
                // DateTime.Compare returns more than zero only when the first date is later, so a
                // mating on the same day as the previous weaning passes.
                if (iParity > 1 && DateTime.Compare(Convert.ToDateTime(preAblactationDate), Convert.ToDateTime(matingDate)) > 0)
                {
                    MessageBox.Show("配种日期不能在上胎断奶日期之前！");
                    return;
                }
                // When a check date is present, the move, farrowing and weaning fields are not
                // validated, though whatever they hold is still sent.
                if (checkDate != "")
                {
                    if (abnormalType == "")
                    {
                        MessageBox.Show("异常类型不能为空！");
                        return;
                    }
                    if (DateTime.Compare(Convert.ToDateTime(matingDate), Convert.ToDateTime(checkDate)) > 0)
                    {
                        MessageBox.Show("妊检异常日期不能在配种日期之前！");
                        return;
                    }
                }
                else
                {
                    if (moveDate != "")
                    {
                        // A farrowing room is required only once a move date is given.
                        if (farrowingroomNumber == "")
                        {
                            MessageBox.Show("产仔栋舍不能为空！");
                            return;
                        }
                        if (DateTime.Compare(Convert.ToDateTime(matingDate), Convert.ToDateTime(moveDate)) > 0)
                        {
                            MessageBox.Show("临产转移日期不能在配种日期之前！");
                            return;
                        }
                        if (farrowingDate != "")
                        {
                            // Only the healthy count is required for a farrowing. The other four
                            // counts may stay empty.
                            if (healthCount == "")
                            {
                                MessageBox.Show("健仔数不能为空！");
                                return;
                            }
                            if (DateTime.Compare(Convert.ToDateTime(moveDate), Convert.ToDateTime(farrowingDate)) > 0)
                            {
                                MessageBox.Show("产仔日期不能在临产转移日期之前！");
                                return;
                            }
                            if (ablactationDate != "")
                            {
                                // The weaning date is optional. When given, it must not be before
                                // the farrowing date.
                                if (DateTime.Compare(Convert.ToDateTime(farrowingDate), Convert.ToDateTime(ablactationDate)) > 0)
                                {
                                    MessageBox.Show("断奶日期不能在产仔日期之前！");
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                
                // Without a mating date, only parity 1 is rejected. Parity 0, a negative parity,
                // or parity above 1 may be saved with no mating record.
                if (iParity == 1)
                {
                    MessageBox.Show("配种日期不能为空，胎次为1的后备猪必须录入配种记录！");
                    return;
                }
            }


            // The keys here are the field names the server's initSowPig expects. parity goes out
            // as the typed text rather than iParity, the count boxes are sent unchecked, and
            // buyFarm is trimmed but not upper-cased.
            Dictionary<string, string> dicSave = new Dictionary<string, string>();
            dicSave.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSave.Add("earCode", earCode);
            dicSave.Add("earGapCode", earGapCode);
            dicSave.Add("fatherEarCode", fatherEarCode);
            dicSave.Add("motherEarCode", motherEarCode);
            dicSave.Add("buyFarm", txtBuyFarm.Text.Trim());
            dicSave.Add("breed", breed);
            dicSave.Add("breeds", breeds);
            dicSave.Add("roomNumber", roomNumber);
            dicSave.Add("parity", parity);
            dicSave.Add("preAblactationDate", preAblactationDate);
            dicSave.Add("matingDate", matingDate);
            dicSave.Add("boarEarCode", boarEarCode);
            dicSave.Add("checkDate", checkDate);
            dicSave.Add("abnormalType", abnormalType);
            dicSave.Add("moveDate", moveDate);
            dicSave.Add("farrowingroomNumber", farrowingroomNumber);
            dicSave.Add("farrowingDate", farrowingDate);
            dicSave.Add("healthCount", healthCount);
            dicSave.Add("weakCount", weakCount);
            dicSave.Add("abnormalCount", abnormalCount);
            dicSave.Add("stillbirthCount", stillbirthCount);
            dicSave.Add("mummyCount", mummyCount);
            dicSave.Add("ablactationDate", ablactationDate);
            save(dicSave);
        }
        /// <summary>
        /// Resets the listed entry controls to empty text. The page stays in entry mode.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            inEarCode.Text = "";
            inEarGapCode.Text = "";
            cmbinBreed.Text = "";
            cmbinBreeds.Text = "";
            cmbinRoomNumber.Text = "";
            inparity.Text = "";
            dpinpreAblactationDate.Text = "";
            dpinmatingDate.Text = "";
            inBoarEarCode.Text = "";
            dpincheckDate.Text = "";
            cmbinabnormalType.Text = "";
            dpinmoveDate.Text = "";
            cmbinfarrowingroomNumber.Text = "";
            dpinfarrowingDate.Text = "";
            inhealthCount.Text = "";
            inweakCount.Text = "";
            inabnormalCount.Text = "";
            instillbirthCount.Text = "";
            inmummyCount.Text = "";
            inablactationDate.Text = "";
        }

        /// <summary>
        /// Clears OperMode, then sends one InsertData request for initSowPig carrying the whole
        /// field dictionary as its single list entry.
        /// </summary>
        public void save(Dictionary<string, string> dicSave)
        {
            this.OperMode = DataOperMode.None;

            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();

            cmSend.cmd = DataModule.msgCommand.InsertData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
            cmSend.methodName = "initSowPig";
            cmSend.aryList.Add(dicSave);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }

        /// <summary>
        /// Checks the typed ear code as soon as the box loses focus, before save. An empty box
        /// sends nothing. The text goes as typed, without the upper-casing that save applies.
        /// </summary>
        private void inEarCode_LostFocus(object sender, RoutedEventArgs e)
        {
            string earCode = inEarCode.Text;

            if (earCode == "") return;

            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
           cmSend.msgRltDisplay = true;
           cmSend.displayDisabled = true;
            cmSend.methodName = "checkEarCode";
            cmSend.source = GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("earCode", earCode);
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Same check for the boar's code, sent to checkBoarEarCode. The code travels under the key
        /// "earCode".
        /// </summary>
        private void inBoarEarCode_LostFocus(object sender, RoutedEventArgs e)
        {
            string boarEarCode = inBoarEarCode.Text;

            if (boarEarCode == "") return;

            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.msgRltDisplay = true;
            cmSend.displayDisabled = true;
            cmSend.methodName = "checkBoarEarCode";
            cmSend.source = GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("earCode", boarEarCode);
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }

        }
        #endregion

        #endregion

        /// <summary>
        /// Empties the ear list and resets the total label to zero heads.
        /// </summary>
        private void btnClearEar_Click(object sender, RoutedEventArgs e)
        {
            lstDicEar.Clear();
            txtTotalCount.Text = "0头";
        }
        // 输入配种日期后 可以跳到下一个控件
        public void openDatePickDropDown()
        {
            // The focus-navigation methods put this method's name into App.mainWin.objMethodName
            // as a string, so a rename must change that string too. It opens the check-date picker
            // and moves focus into it.
            dpincheckDate.IsDropDownOpen = true;
            dpincheckDate.Focus();
        }
        #region 控制向下键转移目标
        #region 添加控件 和控制数字框当按下回车键时下一个控件获得焦点 setCtrlArray  GotoNext_PreviewKeyDown setNextFoucs  setPreFoucs

        /// <summary>
        /// Holds the entry controls in tab order for Enter and arrow navigation. setCtrlArray fills
        /// it with 23 controls, and the list order is the navigation order.
        /// </summary>
        List<FrameworkElement> lstFre = new List<FrameworkElement>();


        /// <summary>
        /// Enter moves focus to the next control and opens its drop-down if it is a ComboBox or
        /// CustomDatePicker. Left and Right move only when the caret is already at the start or end
        /// of the text, so arrows still edit text inside a box.
        /// </summary>
        private void GotoNext_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                for (int i = 0; i < lstFre.Count; i++)
                {
                    // The i < Count - 1 condition never matches the last control. For the last
                    // control, or a sender not in the list, the loop ends in the wrap branch
                    // below.
                    if (lstFre[i] == sender && i < lstFre.Count - 1)
                    {
                        // 输入日期后 可以跳到下一个控件，BoarEarCode时DataPicker会弹出
                        if (lstFre[i] == inBoarEarCode&&inBoarEarCode.Text!="")
                        {
                            App.mainWin.blnExeOtherMethod = true;
                            App.mainWin.objOther = this;
                            App.mainWin.objMethodName = "openDatePickDropDown";
                        }

                        e.Handled = true;

                        lstFre[i + 1].Focus();
                        if (lstFre[i]==inBoarEarCode && inBoarEarCode.Text != "")
                        {
                            break;
                        }

                        // 让下拉框的下拉列表自动弹出
                        if (lstFre[i + 1] is ComboBox)
                        {
                            (lstFre[i + 1] as ComboBox).IsDropDownOpen = true;
                        }
                        if (lstFre[i + 1] is CustomDatePicker)
                        {
                            (lstFre[i + 1] as CustomDatePicker).IsDropDownOpen = true;
                        }
                        break;
                    }
                    else if (i == lstFre.Count - 1)
                    {
                        // Enter in the last control, inablactationDate at index 22, wraps focus to
                        // inEarCode. Unlike a forward move, e.Handled is not set here.
                        lstFre[0].Focus();
                    }
                }
            }
            else if (e.Key == Key.Right)
            {
                if (sender is TextBox)
                {
                    TextBox tb = sender as TextBox;

                    if (tb.SelectionStart == tb.Text.Length)
                    {
                        setNextFoucs(sender, e);
                    }
                }
                else if (sender is ComboBox)
                {
                    ComboBox cb = sender as ComboBox;
                    // Only editable combos have an inner TextBox whose caret can be checked. The
                    // first TextBox found in the template is taken as the editing box.
                    if (cb.IsEditable)
                    {
                        TextBox tb = new CtrlsOper().GetChildObjects<TextBox>(cb, typeof(TextBox))[0] as TextBox;
                        if (tb.SelectionStart == tb.Text.Length)
                        {
                            setNextFoucs(sender, e);
                        }
                    }
                }
                else if (sender is CustomDatePicker)
                {
                    CustomDatePicker dpSend = sender as CustomDatePicker;
                    // Arrows are left to the open calendar, so navigation happens only while the
                    // drop-down is closed.
                    if (dpSend.IsDropDownOpen == false)
                    {
                        DatePickerTextBox tb = new CtrlsOper().GetChildObjects<DatePickerTextBox>(dpSend, typeof(DatePickerTextBox))[0] as DatePickerTextBox;
                        if (tb.SelectionStart == tb.Text.Length)
                        {
                            setNextFoucs(sender, e);
                        }
                    }
                }
            }
            else if (e.Key == Key.Left)
            {
                if (sender is TextBox)
                {
                    TextBox tb = sender as TextBox;
                    if (tb.SelectionStart == 0)
                    {
                        setPreFoucs(sender, e);
                    }
                }
                else if (sender is ComboBox)
                {
                    ComboBox cb = sender as ComboBox;
                    if (cb.IsEditable)
                    {
                        TextBox tb = new CtrlsOper().GetChildObjects<TextBox>(cb, typeof(TextBox))[0] as TextBox;
                        if (tb.SelectionStart == 0)
                        {
                            setPreFoucs(sender, e);
                        }
                    }
                }
                else if (sender is CustomDatePicker)
                {
                    CustomDatePicker dpSend = sender as CustomDatePicker;
                    if (dpSend.IsDropDownOpen == false)
                    {
                        DatePickerTextBox tb = new CtrlsOper().GetChildObjects<DatePickerTextBox>(dpSend, typeof(DatePickerTextBox))[0] as DatePickerTextBox;
                        if (tb.SelectionStart == 0)
                        {
                            setPreFoucs(sender, e);
                        }
                    }
                }
            }


            // Any key other than Enter or an arrow closes a date picker's drop-down. Typing a date
            // by hand therefore closes the calendar that Enter navigation opened.
            if (!((e.Key == Key.Return || e.Key == Key.Enter) || (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)))
            {
                if (sender is CustomDatePicker)
                {
                    (sender as CustomDatePicker).IsDropDownOpen = false;
                }
            }
        }

        /// <summary>
        /// Same forward move as the Enter branch, used by the Right arrow. It opens the next
        /// control's drop-down only for a ComboBox, never for a date picker.
        /// </summary>
        private void setNextFoucs(object sender, KeyEventArgs e)
        {
            for (int i = 0; i < lstFre.Count; i++)
            {
                if (lstFre[i] == sender && i < lstFre.Count - 1)
                {
                    // 输入日期后 可以跳到下一个控件，BoarEarCode时DataPicker会弹出
                    if (lstFre[i] == inBoarEarCode && inBoarEarCode.Text != "")
                    {
                        App.mainWin.blnExeOtherMethod = true;
                        App.mainWin.objOther = this;
                        App.mainWin.objMethodName = "openDatePickDropDown";
                    }


                    e.Handled = true;

                    lstFre[i + 1].Focus();


                    if (lstFre[i] == inBoarEarCode && inBoarEarCode.Text != "")
                    {
                        break;
                    }
                    // 让下拉框的下拉列表自动弹出
                    if (lstFre[i + 1] is ComboBox)
                    {
                        (lstFre[i + 1] as ComboBox).IsDropDownOpen = true;
                    }
                    break;
                }
                else if (i == lstFre.Count - 1)
                {
                    lstFre[0].Focus();
                }
            }
        }

        private void setPreFoucs(object sender, KeyEventArgs e)
        {
            // Starting at index 1 means the first control has no previous one. Left at the start
            // of inEarCode does nothing, with no wrap to the end.
            for (int i = 1; i < lstFre.Count; i++)
            {
                if (lstFre[i] == sender)
                {
                    // 输入日期后 可以跳到下一个控件，BoarEarCode时DataPicker会弹出
                    if (lstFre[i] == inBoarEarCode && inBoarEarCode.Text != "")
                    {
                        App.mainWin.blnExeOtherMethod = true;
                        App.mainWin.objOther = this;
                        App.mainWin.objMethodName = "openDatePickDropDown";
                    }


                    e.Handled = true;

                    lstFre[i - 1].Focus();

                    // When going back from a filled boar ear code, the flags above are still set
                    // and the previous control's drop-down is not opened.
                    if (lstFre[i] == inBoarEarCode && inBoarEarCode.Text != "")
                    {
                        break;
                    }

                    // 让下拉框的下拉列表自动弹出
                    if (lstFre[i - 1] is ComboBox)
                    {
                        (lstFre[i - 1] as ComboBox).IsDropDownOpen = true;
                    }
                    break;
                }
            }
        }
        // 数组里加添加控件
        private void setCtrlArray()
        {
            // Adds the entry controls in the order the form lays them out. Inserting a control
            // here shifts where Enter, Left and Right go.
            lstFre.Add(inEarCode);
            lstFre.Add(inEarGapCode);
            lstFre.Add(txtFatherEarCode);
            lstFre.Add(txtMotherEarCode);
            lstFre.Add(txtBuyFarm);
            lstFre.Add(cmbinBreed);
            lstFre.Add(cmbinBreeds);
            lstFre.Add(cmbinRoomNumber);
            lstFre.Add(inparity);
            lstFre.Add(dpinpreAblactationDate);
            lstFre.Add(dpinmatingDate);
            lstFre.Add(inBoarEarCode);
            lstFre.Add(dpincheckDate);
            lstFre.Add(cmbinabnormalType);
            lstFre.Add(dpinmoveDate);
            lstFre.Add(cmbinfarrowingroomNumber);
            lstFre.Add(dpinfarrowingDate);
            lstFre.Add(inhealthCount);
            lstFre.Add(inweakCount);
            lstFre.Add(inabnormalCount);
            lstFre.Add(instillbirthCount);
            lstFre.Add(inmummyCount);
            lstFre.Add(inablactationDate);


        }


        #endregion
        #endregion

        // 展开收起录入信息
        private void tbInfoVisibleHide_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 改变录入信息区域的状态，并显示收起按钮
            if (spInfo.Visibility == Visibility.Visible)
            {
                // Collapsing hides the info area and shrinks the input grid's first row to 25
                // pixels, leaving room for the ">>" toggle. Expanding restores 85 pixels.
                tbInfoVisibleHide.Text = ">>";
                spInfo.Visibility = Visibility.Hidden;

                gridInputMain.RowDefinitions[0].Height = new GridLength(25, GridUnitType.Pixel);
            }
            else
            {
                tbInfoVisibleHide.Text = "<<";
                spInfo.Visibility = Visibility.Visible;

                gridInputMain.RowDefinitions[0].Height = new GridLength(85, GridUnitType.Pixel);
            }
        }

        #region 编辑窗口按钮
        /// <summary>
        /// Each close button hides the shared backdrop together with its own window, since only one
        /// overlay is open at a time.
        /// </summary>
        private void btnCloseEdit_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;

        }

        private void btnCloseSel_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = Visibility.Hidden;
            bdSelWindow.Visibility = Visibility.Hidden;
        }

        private void btnCloseEditEarGapCode_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditEarGapCodeWindow.Visibility = Visibility.Hidden;
        }

        // 打开修改耳缺号窗口
        private void btnSelEditEarGapCode_Click(object sender, RoutedEventArgs e)
        {
            // The selection overlay is closed first so only the gap-code window sits over the
            // backdrop. The old gap code goes into the window's Tag for the same-value check in
            // btnEditEarGapCode_Click.
            btnCloseSel_Click(null, null);
            this.OperMode = DataOperMode.Edit;

            string oldEarGapCode = dtSel.Rows[0]["earGapCode"].ToString();

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            //设置窗口层面的位置并可见
            Grid.SetColumnSpan(bdEditEarGapCodeWindow, clnCount);
            Grid.SetRowSpan(bdEditEarGapCodeWindow, rowCount);
            bdEditEarGapCodeWindow.Visibility = Visibility.Visible;
            bdEditEarGapCodeWindow.Tag = oldEarGapCode;

            txtUpdateEarGapCode.Text = "母猪耳缺号：" + oldEarGapCode;
            txtNewEarGapCode.Focus();
        }

        // 打开修改耳号窗口
        private void btnSelEditEarCode_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern for the ear code. The old ear code in bdEditWindow.Tag is both compared
            // against and sent as oldEarCode.
            btnCloseSel_Click(null, null);
            this.OperMode = DataOperMode.Edit;

            string oldEarCode = dtSel.Rows[0]["earCode"].ToString();

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            //设置窗口层面的位置并可见
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            bdEditWindow.Tag = oldEarCode;

            txtUpdateEarCode.Text = "母猪耳号：" + oldEarCode;
            txtNewEarCode.Focus();
        }
        #endregion

        #region 查看窗口
        /// <summary>
        /// Hover highlight for the details grid. It uses its own saved row and brush, so hovering
        /// here does not disturb the main grid's highlight.
        /// </summary>
        private void dgFindDetails_MouseMove(object sender, MouseEventArgs e)
        {
            //识别当前行
            Point p = e.GetPosition(dgFindDetails);
            //识别行
            DataGridRow SelctedItem = TreeHelper.FindPointProperty<DataGridRow>(dgFindDetails, p);


            if (dgrPreDetails != null)
            {
                dgrPreDetails.Background = scbDetails;
            }
            if (SelctedItem != null)
            {
                scbDetails = SelctedItem.Background as SolidColorBrush;
                SelctedItem.Background = new SolidColorBrush(App.MouseRowBackColor);

                dgrPreDetails = SelctedItem;
            }
        }
        DataGridRow dgrPreDetails = null;
        SolidColorBrush scbDetails = null;
        /// <summary>
        /// Numbers details rows from 1 in the same way as the main grid.
        /// </summary>
        private void dgFindDetails_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //显示行号
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        #endregion

        // 统计总数
        private void in_KeyInputEvent(object sender, TextChangedEventArgs e)
        {
            // Recomputed on every text change in any of the five count boxes. Each box is passed
            // through getNumbericFromText before summing, so the total reflects all five at once.
            TotalCount.Text = Convert.ToString(Method.Method.getNumbericFromText(inhealthCount.Text) + Method.Method.getNumbericFromText(inweakCount.Text) + Method.Method.getNumbericFromText(inabnormalCount.Text) + Method.Method.getNumbericFromText(instillbirthCount.Text) + Method.Method.getNumbericFromText(inmummyCount.Text));
        }
        // 配种日期矫正，返回预产日期=配种日+114天
        private void dpinmatingDate_KeyInputEvent(object sender, TextChangedEventArgs e)
        {
            // The sender must be the date picker's inner DatePickerTextBox for this cast. Text
            // that does not parse, such as a half-typed date, clears the due date instead of
            // leaving a stale one.
            string txtmatingDate = (sender as DatePickerTextBox).Text.Trim();
            DateTime tempMatingDate = new DateTime();

            if (DateTime.TryParse(txtmatingDate, out tempMatingDate))
            {
                // The due date is the mating date plus 114 days, written as yyyy-MM-dd whatever
                // format the user typed.
                DateTime tempPreProductionDate = tempMatingDate.AddDays(114);
                // 日期对象转为string
                txtPreProductionDate.Text = tempPreProductionDate.ToString("yyyy-MM-dd");
            }
            else
            {
                txtPreProductionDate.Text = "";
            }
        }

        //编辑耳号
        private void btnEditEarCode_Click(object sender, RoutedEventArgs e)
        {
            // The box is trimmed and upper-cased in place, so what the user sees is exactly what
            // is compared and sent. An empty value or one equal to the stored old code stops the
            // request.
            txtNewEarCode.Text = txtNewEarCode.Text.Trim().ToUpper();
            if (txtNewEarCode.Text.Trim() == "")
            {
                txtNewEarCode.Focus();
                MessageBox.Show("耳号不能为空！");
                return;
            }
            if (txtNewEarCode.Text.Trim().ToUpper() == bdEditWindow.Tag.ToString())
            {
                txtNewEarCode.Focus();
                MessageBox.Show("新旧耳号不能相同！");
                return;
            }

            // No methodName is set, unlike the gap-code edit. The server gets farmCode, the old
            // code and the new code in a single dictionary.
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.EditData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSql.Add("oldEarCode", bdEditWindow.Tag.ToString());
            dicSql.Add("earCode", txtNewEarCode.Text.Trim());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }

        //编辑耳缺号
        private void btnEditEarGapCode_Click(object sender, RoutedEventArgs e)
        {
            // The new gap code is compared exactly with the old one kept in the window's Tag after
            // trimming and upper-casing.
            txtNewEarGapCode.Text = txtNewEarGapCode.Text.Trim().ToUpper();
            if (txtNewEarGapCode.Text.Trim().ToUpper() == bdEditEarGapCodeWindow.Tag.ToString())
            {
                txtNewEarGapCode.Focus();
                MessageBox.Show("新旧耳缺号不能相同！");
                return;
            }

            // The id, ear code and old gap code come from the dtSel snapshot rather than the
            // window, so they reflect the row as it was when Edit was chosen.
            DataRow drSel = dtSel.Rows[0];

            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.EditData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.msgRltDisplay = false;
            cmSend.methodName = "updateEarGapCode";
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("id", drSel["id"].ToString());
            dicSql.Add("earCode", drSel["earCode"].ToString());
            dicSql.Add("OldEarGapCode", drSel["earGapCode"].ToString());
            dicSql.Add("earGapCode", txtNewEarGapCode.Text.Trim());
            // Gender is fixed to "母" because this page only handles sows.
            dicSql.Add("gender", "母");
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }

        /// <summary>
        /// Export asks the server for page 1 with isExport set, using the current filters and sort.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, isExport: true);

            return;
        }


        /// <summary>
        /// The field comes from the clicked column's binding path. orderDirection is what is sent,
        /// while orderSortColumnDirection is the value to use on the next click.
        /// </summary>
        string orderByField = "";//排序的字段名
        string orderDirection = "desc";//排序方式
        string orderSortColumnDirection = "desc";//记录当前列排序方式

        /// <summary>
        /// Handling the event stops the grid's local sort, so ordering is always done by the server
        /// from page 1.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            // The stored direction is used first and then flipped. The first click sorts
            // descending and the second ascending. The toggle is shared by all columns, so
            // clicking column A and then column B sorts B ascending.
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);
            //单击一列，进行排序（升序、降序的转换）
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }
        }
        /// <summary>
        /// Hides the view window and its backdrop. The row stays in bdQueryWindow.Tag until the
        /// next View replaces it.
        /// </summary>
        private void btnCloseQuery_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = Visibility.Hidden;
            bdQueryWindow.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Each tab header reloads its own data on click, so switching tabs always shows current
        /// server data for the sow in bdQueryWindow.Tag.
        /// </summary>
        private void lbCard_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getCard();
        }

        private void lbDetails_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getEarCodeDetails();
        }

        private void lbEvent_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getEvent();
        }

        private void lbBackdart_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getBackdart();
        }

        private void lbMating_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getMating();
        }

        private void lbGestationAbnormal_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getGestationAbnormal();
        }

        private void lbFarrowing_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getFarrowing();
        }

        private void lbAblactation_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getAblactation();
        }

        private void lbEstrus_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getEstrus();
        }

        private void lbPregnancyTest_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            getPregnancyTest();
        }
        
        /// <summary>
        /// Fills the card straight from the stored grid row with no server request. Values go into
        /// cells 1 and 3 of the first row group's rows 0 to 9, so the row needs every column named
        /// here.
        /// </summary>
        private void getCard()
        {
            CtrlsOper ctr = new CtrlsOper();
            DataRow drView = bdQueryWindow.Tag as DataRow;

            // 行，列：猪号
            ctr.setTableCellText(table.RowGroups[0], 0, 1, drView["earCode"].ToString());
            ctr.setTableCellText(table.RowGroups[0], 0, 3, drView["earGapCode"].ToString());
            // 品种
            ctr.setTableCellText(table.RowGroups[0], 1, 1, drView["breed"].ToString());
            ctr.setTableCellText(table.RowGroups[0], 1, 3, drView["breeds"].ToString());
            // 胎次
            ctr.setTableCellText(table.RowGroups[0], 2, 1, drView["parity"].ToString());
            ctr.setTableCellText(table.RowGroups[0], 2, 3, drView["pigStatus"].ToString());
            // 栋舍
            ctr.setTableCellText(table.RowGroups[0], 3, 1, drView["roomNumber"].ToString());
            ctr.setTableCellText(table.RowGroups[0], 3, 3, drView["days"].ToString());
            // 产地
            ctr.setTableCellText(table.RowGroups[0], 4, 1, drView["buyFarm"].ToString());
            // 出生日期
            ctr.setTableCellText(table.RowGroups[0], 5, 1, drView["birthDate"].ToString());
            // 入场日期
            ctr.setTableCellText(table.RowGroups[0], 6, 1, drView["intoDate"].ToString());
            // 是否在场
            ctr.setTableCellText(table.RowGroups[0], 7, 1, drView["mark"].ToString());
            // 创建人
            ctr.setTableCellText(table.RowGroups[0], 8, 1, drView["creator"].ToString());
            // 创建时间
            ctr.setTableCellText(table.RowGroups[0], 9, 1, drView["createTime"].ToString());
        }
        /// <summary>
        /// Each tab loader sends one SelectData request naming a server method, with the farm code
        /// and the stored sow's ear code. The reply fills the tab when it arrives.
        /// </summary>
        private void getEarCodeDetails()
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.methodName = "earCodeDetails";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSql.Add("earCode", (bdQueryWindow.Tag as DataRow)["earCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Asks for the sow's event history through earCodeEvent, keyed by farm and ear code like
        /// the other tab loaders.
        /// </summary>
        private void getEvent()
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.methodName = "earCodeEvent";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSql.Add("earCode", (bdQueryWindow.Tag as DataRow)["earCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Requests the backdart records for the stored ear code.
        /// </summary>
        private void getBackdart()
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.methodName = "backdart";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSql.Add("earCode", (bdQueryWindow.Tag as DataRow)["earCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Requests the sow's mating records.
        /// </summary>
        private void getMating()
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.methodName = "mating";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSql.Add("earCode", (bdQueryWindow.Tag as DataRow)["earCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Requests the pregnancy-abnormality records.
        /// </summary>
        private void getGestationAbnormal()
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.methodName = "gestationAbnormal";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSql.Add("earCode", (bdQueryWindow.Tag as DataRow)["earCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Requests the farrowing records.
        /// </summary>
        private void getFarrowing()
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.methodName = "farrowing";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSql.Add("earCode", (bdQueryWindow.Tag as DataRow)["earCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Requests the weaning records.
        /// </summary>
        private void getAblactation()
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.methodName = "ablactation";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSql.Add("earCode", (bdQueryWindow.Tag as DataRow)["earCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Estrus records are looked up by ear gap code rather than ear code. A sow with no gap
        /// code clears the estrus grid and sends no request.
        /// </summary>
        private void getEstrus()
        {
            CtrlsOper ctr = new CtrlsOper();
            DataRow dr = bdQueryWindow.Tag as DataRow;

            if (dr["earGapCode"].ToString() == "")
            {
                dgFindEstrus.ItemsSource = null;
                return;
            }

            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.methodName = "estrus";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());        
            dicSql.Add("earGapCode", dr["earGapCode"].ToString());            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// Requests pregnancy-test records for the stored ear code.
        /// </summary>
        private void getPregnancyTest()
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.methodName = "pregnancyTest";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

            Dictionary<string, string> dicSql = new Dictionary<string, string>();
            dicSql.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicSql.Add("earCode", (bdQueryWindow.Tag as DataRow)["earCode"].ToString());
            cmSend.aryList.Add(dicSql);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // Send data to the server.
                App.tcpClient.Send(bySend);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
    }
}
