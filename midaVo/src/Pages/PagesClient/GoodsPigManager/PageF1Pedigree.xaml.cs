/*
 * Queries F1 pedigree records from the data server and shows them in a paged, server-sorted grid,
 * with an edit overlay, a save path, a delete path and a right-click menu. Every button, pager and
 * sort handler sets shared state (filters, ordering fields, iCurrent, editFlag) and calls
 * FindData, which serializes a ClassMsg and sends it through App.tcpClient. Server replies arrive
 * through the InterNetMessage Reivce* methods, which queue them onto the page's dispatcher so
 * Select, Insert and Edit can hand the message and this page to C_t_F1Pedigree. Page_Loaded must
 * run first, because it creates dtSourceFind, binds both grids and sets the overlay spans clnCount
 * and rowCount.
 */
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.GoodsPigManager;
using midaVo.Control.Client.GoodsPigManager;
using midaVo.Method;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    /// <summary>
    /// F1代系谱查询。
    /// </summary>
    public partial class PageF1Pedigree : Page, InterNetMessage
    {
        /// <summary>
        /// Each delegate type takes the received ClassMsg; Dispatcher.BeginInvoke needs a Delegate
        /// instance, so the handlers are wrapped in these types.
        /// </summary>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerSelect(ClassMsg cmRecv);

        /// <summary>
        /// These instances are created once in the constructor and reused by each Reivce* call.
        /// </summary>
        public HandlerSelect mothedSelect = null;
        public HandlerInsert mothedInsert = null;
        public HandlerEdit mothedEdit = null;
        public HandlerDelete mothedDelete = null;
        public HandlerCheckRepeat mothedCheckRepeat = null;
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// dtSourceFind starts as an empty table with the model's columns and is the source both
        /// grids are bound to in Page_Loaded.
        /// </summary>
        public DataTable dtSourceFind = null;
        /// <summary>
        /// dtSourceNew is a separate copy with the same columns; actionAllCellToServer validates
        /// and sends this table.
        /// </summary>
        public DataTable dtSourceNew = null;
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;
        public string curDataGrid = "";
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>(); // 存放错误名单
        public List<int[]> lstIntErr = new List<int[]>(); // 存放错误名单
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();

        /// <summary>
        /// FindData clears this after each send, and the page-jump combo box only issues a query
        /// while it is true.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Pages are numbered from 1; the pager handlers keep iCurrent between 1 and iMaxPageCount.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        DataGridRow dgrPre = null;      // 用于暂存前一次datagrid鼠标指上的那行，用于鼠标离开时恢复背景色
        SolidColorBrush scb = null;     // 用于暂存该行之前的背景刷子
        /// <summary>
        /// An empty orderByField means no sort column is sent with the query.
        /// </summary>
        string orderByField = "";//排序字段
        /// <summary>
        /// orderDirection is the direction sent with the current query, and
        /// orderSortColumnDirection is the direction the next column-header click will use.
        /// </summary>
        string orderDirection = "desc";
        string orderSortColumnDirection = "desc";

        DataGridRow dgrPreDetails = null;      // 用于暂存前一次datagrid鼠标指上的那行，用于鼠标离开时恢复背景色
        SolidColorBrush scbDetails = null;     // 用于暂存该行之前的背景刷子

        private List<string> lstRepeatCheck = null;     // 当前类再新增数据时用于判断重复的列表,即仅由当前类调用Select命令显示的数据
        private System.Data.DataTable tempTable = null;  // 用于暂存前选择要修改行生成的表.
        private int clnCount;                           // 当前容器的总列数，用于判断追加背景BG时，所占用的列数
        private int rowCount;                           // 当前容器的总行数，用于判断追加背景BG时，所占用的行数。                
        /// <summary>
        /// Holds the value that marks a query as started from the edit menu.
        /// </summary>
        public string selectFlag = "";          //判断条件查询标志
        /// <summary>
        /// btEdit_Click sets this to "editFlag" before querying, and every other query path resets
        /// it to "".
        /// </summary>
        public string editFlag = ""; //判断修改时使用

        public PageF1Pedigree()
        {
            // InitializeComponent must run before anything else so that the named controls exist.
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region 实现服务器消息接口
        // 响应服务器Select消息
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the call and returns at once, so Select runs later on the page's
            // UI thread, where it may touch controls.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        // 响应服务器Insert消息
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        // 响应服务器Edit消息
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        // 响应服务器Delete消息
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        // 响应服务器的检查重复值的消息
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        #endregion

        #region //响应服务器相应消息
        // 响应服务器Select消息
        public void Select(ClassMsg cmRecv)
        {
            // A new handler object is created for each message, and this page is passed with the
            // message.
            new C_t_F1Pedigree().Select(this, cmRecv);
        }
        // 响应服务器Insert消息
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_F1Pedigree().Insert(this, cmRecv);
        }
        // 响应服务器Edit消息
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_F1Pedigree().Edit(this, cmRecv);
        }
        // 响应服务器Delete消息
        public void Delete(ClassMsg cmRecv)
        {
        }
        // 响应服务器检查重复值
        public void CheckRepeat(ClassMsg cmRecv)
        {
        }
        #endregion
        #region 页面初始选项
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {//初始页面各字段赋值
            // The grids are bound only when App.addSourceToDic returns true; otherwise
            // dtSourceFind and dtSourceNew stay null.
            if (App.addSourceToDic(this) == true)
            {
                // The context menu is attached to dgFind only when App.contextMenuPower allows it
                // for this page.
                if (App.contextMenuPower(this))
                {
                    this.LoadContextMenu(dgFind);                   //右键菜单
                }
                dgNew.sourceClassName = this.GetType().Name;    // 保存自适应datagrid用的
                // Clone copies only the columns, so this yields an empty table shaped like
                // M_F1_Pedigree.
                this.dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_F1_Pedigree()).Clone();
                // Copy gives a second, independent table with the same columns and, here, no rows.
                this.dtSourceNew = dtSourceFind.Copy();
                // Both grids are bound to the same DefaultView, so rows filled into dtSourceFind
                // appear in dgFind and dgNew.
                this.dgFind.ItemsSource = dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = dtSourceFind.DefaultView;
            }

            // Only the last assignment takes effect, so the first three columns stay frozen during
            // horizontal scrolling.
            this.dgFind.FrozenColumnCount = 1;
            this.dgFind.FrozenColumnCount = 2;
            this.dgFind.FrozenColumnCount = 3;

            CtrlsOper.MaxWindowClient(this);

            // These read the Grid.Column and Grid.Row attached values of the page's root Grid.
            // They are used later as span counts for the overlay, the edit window and the message
            // box. The page content must be a Grid for these calls to get an element.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        #endregion

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Shows dpSelect and resets the ordering so that a fresh search is sent without a sort
            // column. It then clears editFlag and asks for page 1.
            dpSelect.Visibility = Visibility.Visible;
            initOrderFieldAndOrderDirection();

            editFlag = "";
            FindData(1);
        }

        /// <summary>
        /// Builds a SelectData request for the server method findListByCondition and sends the five
        /// filters in one dictionary. An empty text box is sent as "", and an unset date picker is
        /// also sent as "". A set date is formatted as yyyy-MM-dd.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            // isExport passes through from the caller; btEdit_Click and btnExport_Click pass true,
            // and the other callers keep the default false.
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "findListByCondition";
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1Pedigree";
            Dictionary<string, string> sqlParam = new Dictionary<string, string>();
            sqlParam.Add("earCode", txtEarCode.Text);
            sqlParam.Add("fatherPigCode", txtFatherCode.Text);
            sqlParam.Add("motherPigCode", txtMotherCode.Text);
            sqlParam.Add("startFarrowingDate", dpBirthStartDate.SelectedDate == null ? "" : dpBirthStartDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            sqlParam.Add("endFarrowingDate", dpBirthEndDate.SelectedDate == null ? "" : dpBirthEndDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            cmSend.aryList.Add(sqlParam);
            // The whole message is serialized into a byte array before sending.
            byte[] _data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(_data);
            }
            catch (Exception ex)
            {
                // A send failure is only reported in a message box, and isSelectClick is still
                // cleared afterwards.
                MessageBox.Show(ex.Message);
            }
            this.isSelectClick = false;
        }

        /// <summary>
        /// Restores the defaults: no sort column, and descending for both the current and the next
        /// sort.
        /// </summary>
        private void initOrderFieldAndOrderDirection() {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }


        #region 保存数据
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Takes the table behind dgNew, which is dtSourceFind after Page_Loaded, and sends all
            // its rows in one EditData message. If ItemsSource is not a DataView, the cast gives
            // null and reading Table throws.
            DataTable dtTemp = (dgNew.ItemsSource as DataView).Table;
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1Pedigree";
            cmSend.aryList.Add(dtTemp);
            byte[] _data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(_data);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
            // The edit window is hidden and the message box closed whether or not the send threw.
            bdEditWindow.Visibility = Visibility.Hidden;
            operMessageBox(false);
        }

        /// <summary>
        /// 将所有行数据上传至服务器进行数据合法性检查
        /// </summary>
        private void actionAllCellToServer()
        {
            // With no rows, the method resets OperMode, tells the user and sends nothing.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            if (true)
            {
                // Checks each row in turn on the five count columns; an empty cell passes, while
                // any other text must pass Method.IsInteger. The first failure resets OperMode,
                // names the row counting from 1 and stops before anything is sent; for p = 2 the
                // message names row 3.
                for (int p = 0; p < dtSourceNew.Rows.Count; p++) {
                    if (dtSourceNew.Rows[p]["healthCount"].ToString() != "" && !Method.Method.IsInteger(dtSourceNew.Rows[p]["healthCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        MessageBox.Show("第 " + (p + 1).ToString() + " 行'健仔'数字不是整数！");
                        return;
                    }
                    if (dtSourceNew.Rows[p]["weakCount"].ToString() != "" && !Method.Method.IsInteger(dtSourceNew.Rows[p]["weakCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        MessageBox.Show("第 " + (p + 1).ToString() + " 行'弱仔'数字不是整数！");
                        return;
                    }
                    if (dtSourceNew.Rows[p]["abnormalCount"].ToString() != "" && !Method.Method.IsInteger(dtSourceNew.Rows[p]["abnormalCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        MessageBox.Show("第 " + (p + 1).ToString() + " 行'畸形'数字不是整数！");
                        return;
                    }
                    if (dtSourceNew.Rows[p]["stillbirthCount"].ToString() != "" && !Method.Method.IsInteger(dtSourceNew.Rows[p]["stillbirthCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        MessageBox.Show("第 " + (p + 1).ToString() + " 行'死胎'数字不是整数！");
                        return;
                    }
                    if (dtSourceNew.Rows[p]["mummyCount"].ToString() != "" && !Method.Method.IsInteger(dtSourceNew.Rows[p]["mummyCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        MessageBox.Show("第 " + (p + 1).ToString() + " 行'木乃伊'数字不是整数！");
                        return;
                    }
                }
                // This list replaces cmSend.aryList below, so the message carries only
                // dtSourceNew.
                ArrayList arrayList = new ArrayList();
                List<int> judgeArray = new List<int>();
                for (int i = 0; i < lstRepeatCheck.Count; i++)
                {
                }

                arrayList.Add(dtSourceNew);
                ClassMsg cmSend = new ClassMsg();
                cmSend.methodName = "checkBatch";
                // The table goes as an InsertData request to the farrowing class's checkBatch
                // method.
                cmSend.cmd = msgCommand.InsertData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";
                cmSend.aryList = arrayList;
                byte[] _data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    // The waiting box is opened before Send so it shows while the reply is
                    // pending; it is closed again only if Send throws.
                    operMessageBox(true, "数据正在保存中...");
                    App.tcpClient.Send(_data);
                }
                catch (Exception ex)
                {
                    operMessageBox(false);
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion

        //关闭修改页面
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Hides the dark overlay and the edit window together.
            finishEdit();
        }

        //修改该行信息
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the clicked toggle button is treated as a duplicate-name marker
            // and stops the update before anything is sent.
            ToggleButton tbnTemp = sender as ToggleButton;
            if (tbnTemp.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1Pedigree";
            // The EditData request is sent with an empty dictionary as its only argument.
            Dictionary<string, string> dicList = new Dictionary<string, string>();
            cmSend.aryList.Add(dicList);
            byte[] _data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(_data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Switches to edit mode and stretches the black background and the edit window over
            // clnCount columns and rowCount rows from Page_Loaded. It then marks the query with
            // editFlag and requests page 1 with isExport true.
            OperMode = DataOperMode.Edit;

            spBG.Background = System.Windows.Media.Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);              // 行列背景根据当前容器进行判断
            Grid.SetRowSpan(spBG, rowCount);
            this.spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);       // 行列背景根据当前容器进行判断
            Grid.SetRowSpan(bdEditWindow, rowCount);
            this.bdEditWindow.Visibility = Visibility.Visible;

            editFlag = "editFlag";

            FindData(1,true);
        }
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Relies on a selected row, which dgFind_ContextMenuOpening sets on right-click; with
            // no selection this cast gives null and reading Row throws.
            DataRow drSelect = (this.dgFind.SelectedItem as DataRowView).Row;
            // The confirmation warns that every record tied to the ear code is removed for good;
            // any answer other than Yes aborts.
            if (MessageBox.Show("确定删除耳号 " + drSelect["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！",
                "警告", MessageBoxButton.YesNo,MessageBoxImage.Hand) != MessageBoxResult.Yes) {
                return;
            }
            MenuItem myMenuItem = sender as MenuItem;
            //删除选中行数据先，
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";
            Dictionary<string, string> dic = new Dictionary<string, string>();

            // The delete request carries the row's id and earCode plus farmCode, which is taken
            // from the first row of App.dt_PigFarm.
            dic.Add("id", drSelect["id"].ToString());
            dic.Add("earCode", drSelect["earCode"].ToString());
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dic);
            byte[] _data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(_data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 	DataGrid自动添加编号
        /// <summary>
        /// 显示数据界面相应变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFindDetails_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is 0-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region DataGrid鼠标移动显示变色
        /// <summary>
        /// 鼠标移开恢复颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFindDetails_MouseMove(object sender, MouseEventArgs e)
        {
            // Hit-tests dgNew under the mouse, puts the saved brush back on the previously
            // highlighted row, then saves this row's brush and paints the hover colour. Because
            // the restore runs first, moving twice inside the same row restores it and saves the
            // original brush again, not the hover brush. With no row under the pointer, only the
            // restore happens.
            Point point = e.GetPosition(dgNew);                        // 鼠标在datagrid中的点
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgNew, point);  // 发现鼠标所在的datagridrow
            DataGridRow thisDgr = dgr;                  // this
            if (dgrPreDetails != null) dgrPreDetails.Background = scbDetails;             // 当鼠标不等于前一个DataGridRow，恢复背景色
            if (dgr != null)
            {
                scbDetails = thisDgr.Background as SolidColorBrush; // 暂存改行背景色
                thisDgr.Background = new SolidColorBrush(App.MouseRowBackColor);  // 设置该行背景色
                dgrPreDetails = thisDgr;                             //暂存该行，在离开时恢复
            }
        }
        #endregion
        /// <summary>
        /// Public so the Close button and other callers can dismiss the edit overlay.
        /// </summary>
        public void finishEdit()
        {
            // 关闭编辑窗口
            this.spBG.Visibility = Visibility.Hidden;
            this.bdEditWindow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 右键菜单显示
        /// </summary>
        /// <param name="dataGrid">dataGrid</param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // The menu's Tag holds the grid so that cm_Loaded can reach its selection and mouse
            // position.
            ContextMenu myContextMenu = new ContextMenu();
            // The style comes from the application resource DefaultContextMenu.
            myContextMenu.SetValue(StyleProperty, System.Windows.Application.Current.Resources["DefaultContextMenu"]);  // 获取自定义的style
            myContextMenu.Tag = dataGrid;
            myContextMenu.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem item1 = new MenuItem();
            item1.Header = "编辑";
            item1.FontSize = 15;
            item1.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            // The Edit item opens the edit overlay through btEdit_Click.
            item1.Click += new RoutedEventHandler(btEdit_Click);

            myContextMenu.Items.Add(item1);
            MenuItem item2 = new MenuItem();
            item2.Header = "删除";
            item2.FontSize = 15;
            item2.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            
            // The Delete item runs btDel_Click, which asks for confirmation before sending.
            item2.Click += new RoutedEventHandler(btDel_Click);
            // The menu is passed to App.contextMenuPower before it is attached to the grid.
            App.contextMenuPower(this, myContextMenu);
            dataGrid.ContextMenu = myContextMenu;
            myContextMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            // Compares the pointer position with the menu's Width and Height. Outside the bounds,
            // the first menu item's icon is hidden and its text takes the out-of-menu colour.
            // Strictly inside, the icon is shown and the in-menu colours are applied. A point
            // exactly on an edge matches neither branch and leaves the item unchanged.
            ContextMenu cm = sender as ContextMenu;
            Point point = Mouse.GetPosition(cm);
            if (point.X > cm.Width || point.X < 0 || point.Y > cm.Height || point.Y < 0)
            {
                MenuItem m1 = (cm.Items[0] as MenuItem);
                Image img1 = m1.Icon as Image;
                img1.Visibility = Visibility.Hidden;
                m1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                MenuItem m2 = (cm.Items[0] as MenuItem);
                Image img2 = m2.Icon as Image;
                img2.Visibility = Visibility.Hidden;
                m2.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

            }
            else if ((point.X < cm.Width && point.X > 0 && point.Y < cm.Height && point.Y > 0))
            {
                MenuItem m1 = (cm.Items[0] as MenuItem);
                Image img1 = m1.Icon as Image;
                img1.Visibility = Visibility.Visible;
                m1.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);
                MenuItem m2 = (cm.Items[0] as MenuItem);
                Image img2 = m2.Icon as Image;
                img2.Visibility = Visibility.Visible;
                m2.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Each time the menu loads, every item is collapsed when no row is selected or the
            // pointer is within the top 27 pixels of the grid; otherwise every item is shown.
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem MenuItem = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point point = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || point.Y <= 27)
                {
                    MenuItem.Visibility = Visibility.Collapsed;
                }
                else
                {
                    MenuItem.Visibility = Visibility.Visible;
                }

            }
        }

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Right-clicking a row selects it first, so Edit and Delete act on the row under the
            // pointer.
            DataGrid dg = sender as DataGrid;
            Point point = Mouse.GetPosition(dg);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, point);
            DataGridRow thisDgr = dgr;
            if (dgr != null)
            {
                thisDgr.IsSelected = true;
                DataRow drSelect = (thisDgr.Item as DataRowView).Row;
            }
            // Setting Handled stops the menu from opening when nothing is selected or the pointer
            // is within 40 pixels of the grid's top.
            if (dg.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }
        }

        #region 导航条
        #region 导航条事件
        /// <summary>
        /// 第一页按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // Jumps to page 1 and clears editFlag before querying.
            this.iCurrent = 1;
            editFlag = "";
            this.FindData(1);
        }
        /// <summary>
        /// 上一页按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The pre-decrement updates iCurrent before the request; from page 3 it asks for page
            // 2, and on page 1 nothing is sent.
            if (this.iCurrent > 1)
            {
                editFlag = "";
                this.FindData(--this.iCurrent);
            }
        }
        /// <summary>
        /// 下一页按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // On page 4 of 5 this asks for page 5; on the last page nothing is sent.
            if (this.iCurrent < this.iMaxPageCount)
            {
                editFlag = "";
                this.FindData(++this.iCurrent);
            }
        }
        /// <summary>
        /// 最后一页按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Sets iCurrent to iMaxPageCount and requests that page.
            this.iCurrent = this.iMaxPageCount;
            editFlag = "";
            this.FindData(this.iMaxPageCount);
        }

        /// <summary>
        /// 跳转下拉框索引发生变化后发生的事件，即跳转至该索引号对应的页数。
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change while isSelectClick is false is ignored.
            if (this.isSelectClick == false)           // 非选择框值发生变化
            {

            }
            else       // 选择框值发生变化
            {
                if (cmbPageGoTo.SelectedItem != null)
                {
                    editFlag = "";
                    // The selected item's text is parsed with Convert.ToInt32, so a non-numeric
                    // item throws FormatException.
                    this.FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
                }
            }
        }
        #endregion
        #region DataGrid自动添加编号
        /// <summary>
        /// DataGrid自动添加编号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Numbers the rows of dgFind from 1, in the same way as dgNew.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion
        #endregion

        #region 消息框显示和隐藏
        /// <summary>
        /// The text, overlay panel and spans are pushed into bdMessageBox on every call, so the box
        /// always covers the current clnCount by rowCount area. When closing, msg is simply reset
        /// to "".
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            this.bdMessageBox.msg = msg;
            this.bdMessageBox.spParent = spBG;
            this.bdMessageBox.clnCount = clnCount;
            this.bdMessageBox.rowCount = rowCount;
            if (isOpen)
            {
                this.bdMessageBox.openMessageBox();
            }
            else
            {
                this.bdMessageBox.closeMessageBox();
            }
        }
        #endregion

        /// <summary>
        /// 执行所有格子的检查合法性工作后的操作
        /// </summary>
        /// <param name="isSuccess">true:成功</param>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // Both outcomes open the message box; only the text differs, and failure reports
            // duplicate data.
            if (isSuccess)
            {
                operMessageBox(true, "验证已通过，正在保存...");
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }


        #region DataGrid鼠标移动显示变色
        /// <summary>
        /// 鼠标移开恢复颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // Same hover logic as the dgNew handler but on dgFind, with its own saved row and
            // brush so the two grids do not overwrite each other's state.
            Point point = e.GetPosition(dgFind);                        // 鼠标在datagrid中的点
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);  // 发现鼠标所在的datagridrow
            DataGridRow thisDgr = dgr;                  // this
            if (dgrPre != null) dgrPre.Background = scb;             // 当鼠标不等于前一个DataGridRow，恢复背景色
            if (dgr != null)
            {
                scb = thisDgr.Background as SolidColorBrush; // 暂存改行背景色
                thisDgr.Background = new SolidColorBrush(App.MouseRowBackColor);  // 设置该行背景色
                dgrPre = thisDgr;                             //暂存该行，在离开时恢复
            }
        }
        #endregion

        #region DataGridCell聚焦显示Text
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the cell holds a TextBox editor, it is made read-only, so focusing a cell
            // cannot change the data; other cell content is left alone.
            DataGridCell cellTemp = (sender as DataGridCell);
            if (cellTemp.Content is TextBox)
                (cellTemp.Content as TextBox).IsReadOnly = true;
        }

        #endregion
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled cancels the grid's own local sort; ordering is done by the server on a fresh
            // page-1 query.
            e.Handled = true;
            editFlag = "";
            orderDirection = orderSortColumnDirection;
            // The column must be a DataGridTextColumn with a Binding, otherwise a cast yields null
            // and this throws. Its binding path becomes the sort field.
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);
            // The toggle is shared by all columns: the first header click sends desc and the next
            // sends asc. Clicking column A and then column B sends B ascending. btnFind_Click
            // resets it to desc.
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
        /// 增加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInsert_Click(object sender, RoutedEventArgs e)
        {
            //获得当前行数据
            DataRow drSelect = (this.dgFind.SelectedItem as DataRowView).Row;
            //创建一个datatable行，赋值为当前行数据
            DataTable dt= (dgFind.ItemsSource as DataView).Table.Clone();           
            // The selected row is copied into a cloned table, and earCode and parity are read from
            // that copy. With no selection, the cast above gives null and reading Row throws.
            dt.ImportRow(drSelect);          
            string earCode = dt.Rows[0]["earCode"].ToString();
            string parity= dt.Rows[0]["parity"].ToString();
            //判断妊娠记录是否还在，查询妊娠记录
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            // Sends earCode and parity to the family class's checkFarrow method, along with the
            // current sort settings.
            cmSend.methodName = "checkFarrow";
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_family";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("earCode", earCode);
            dic.Add("parity", parity);
            cmSend.aryList.Add(dic);
            byte[] _data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(_data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            editFlag = "";
            // Export reuses the query path with isExport true, starting from page 1.
            FindData(1, true);

        }

        #region 添加条件一键清空功能
        private void btnNew_Clear(object sender, RoutedEventArgs e)
        {
            // Only empties the five filter inputs; no query is sent until a search is run again.
            this.txtEarCode.Text = "";
            this.txtFatherCode.Text = "";
            this.txtMotherCode.Text = "";
            this.dpBirthStartDate.Text = "";
            this.dpBirthEndDate.Text = "";
        }
        #endregion
    }
}
