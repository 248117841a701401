/*
 * Drives a WPF page for recording material consumption. It has a query grid (dgFind) that pages,
 * sorts and exports results from the server, and an entry grid (dgNew) where rows are typed in and
 * then saved as one batch. Requests built here are ClassMsg objects serialized with
 * GetBinaryFormatData and sent through App.tcpClient. Replies enter through the Reivce* methods,
 * which queue the matching handler on the page's dispatcher, and each handler passes the reply
 * with the page to a new C_t_consume. Entry-row combo boxes cascade from warehouse to kind to
 * material name to order code, filled from App.dt_t_feedMateriel. Duplicate-check errors are
 * collected in dicCellErr and lstIntErr, which drive dgNew.repeatCheckOk.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Collections.Generic;
using DataModule;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using midaVo.Method;
using midaVo.CustomControl;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.IO;
using DataModule.Model.Client.MaterialManager;
using DataModule.Method;
using midaVo.Control.Client.MaterialManager;

namespace midaVo.Pages.PagesClient.MaterialManager
{
    /// <summary>
    /// PageConsume.xaml 的交互逻辑
    /// </summary>
    public partial class PageConsume : Page, InterNetMessage
    {
        /// <summary>
        /// 与服务器交互的方式定义：查询此物资仓库与其它物资仓库之间的数据库消消息交互
        /// </summary>
        /// <param name="cmRecv"></param>
        public HandlerSelect mothedSelect;
        public delegate void HandlerSelect(ClassMsg cmRecv);
        /// <summary>
        /// 与服务器交互的方式定义：插入此物资仓库与其它物资仓库之间的数据库消消息交互
        /// </summary>
        /// <param name="cmRecv"></param>
        public HandlerInsert mothedInsert;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        /// <summary>
        /// 与服务器交互的方式定义：编辑此物资仓库与其它物资仓库之间的数据库消消息交互
        /// </summary>
        /// <param name="cmRecv"></param>
        public HandlerEdit mothedEdit;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        /// <summary>
        /// 与服务器交互的方式定义：删除项目信息消息交互
        /// </summary>
        /// <param name="cmRecv"></param>
        public HandlerDelete mothedDelete;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        /// <summary>
        /// 与服务器交互的方式定义：检测物资类别、规格型号是否已存在
        /// </summary>
        /// <param name="cmRecv"></param>
        public HandlerCheckRepeat mothedCheckRepeat;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// 当前单元格重复检测
        /// </summary>
        public System.Windows.Controls.DataGridCell dgCurChkCell = null;

        /// <summary>
        /// 记录数据编辑的模式，通用情况下，指定默认为空
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// 记录错误的Cell，如果字典为空，则表示无错误
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// 查询 Datagrid对应的数据源
        /// </summary>
        public DataTable dtSourceFind;
        /// <summary>
        /// 录入 Datagrid对应的数据源
        /// </summary>
        public DataTable dtSourceNew;
        /// <summary>
        /// Name of the grid in use: "dgNew" while the entry panel is shown, "dgFind" after
        /// returning or querying; set by btnNew_Click and btnFind_Click.
        /// </summary>
        public string curDataGrid;
        /// <summary>
        /// Per-field row indexes kept by local duplicate checking; dgNew_CellEditEnding passes it
        /// by reference to App.localRepeatCheck together with dicCellErr, so that call may change
        /// it.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// 错位的单元格，需向前端传达错误，服务端民主异常方式处理错误信息，与lstLocalRepeatDicFieldRowIndex互补
        /// 本地同属性的重复校验采用异常提示方式处理，而与服务端重复校验不能放在异常中处理
        /// </summary>
        public List<int[]> lstIntErr = null;
        /// <summary>
        /// 重复检查字段列表
        /// </summary>
        private List<string> lstRepeatCheck;
        /// <summary>
        /// Gates cmbPageGoTo_SelectionChanged: FindData sets it to false after each request, and
        /// while it is false, page-number selections are ignored.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// 记录页中最大
        /// </summary>
        public int iMaxPageCount = 1;
        /// <summary>
        /// 当前选择的页码
        /// </summary>
        public int iCurrent = 1;
        /// <summary>
        /// Warehouse choices for the search combo cmbWarehouse, filled in Page_Loaded; the selected
        /// key is sent by FindData as the warehouse filter and the value is what the combo shows.
        /// </summary>
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        int clnCount, rowCount;//记录Grid的行列数
        /// <summary>
        /// Row currently highlighted under the mouse in dgFind; dgFind_MouseMove gives it back its
        /// saved brush from scb before highlighting the next row.
        /// </summary>
        private DataGridRow dgrPre = null;
        /// <summary>
        /// 记录单元格的原始（非选中颜色）的颜色值
        /// </summary>
        private SolidColorBrush scb = null;
        private string strOrderCode="";
        private int batchType;
        /// <summary>
        /// Sort state for server-side ordering: orderByField and orderDirection go out with every
        /// FindData, while orderSortColumnDirection is the direction the next header click will
        /// use; initOrderFieldAndOrderDirection resets all three.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        public PageConsume()
        {
            InitializeComponent();

            // The delegates must exist before any reply arrives, because the Reivce* methods hand
            // them to Dispatcher.BeginInvoke.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// BeginInvoke queues the handler with the reply on the page's dispatcher thread and
        /// returns at once, so the caller does not wait and the handler runs where it may touch the
        /// page's controls; the other four Reivce* methods work the same way.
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
        /// Each handler creates a fresh C_t_consume and gives it both the page and the reply, so no
        /// controller instance is kept between replies.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_consume().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_consume().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_t_consume().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new C_t_consume().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_consume().CheckRepeat(this, cmRecv);
        }

        /// <summary>
        /// 屏幕加载并打开时，检查允许编辑，并提供数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Everything in this block runs only when App.addSourceToDic accepts the page; the
            // window sizing and the grid position reads after the block run in either case.
            if (App.addSourceToDic(this))
            {
                #region 控制菜单及对应状态
                // The query grid gets its context menu only when App.contextMenuPower allows it
                // for this page.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(this.dgFind);
                }
                #endregion

                this.dgNew.sourceClassName = this.GetType().Name;
                // The schema comes from the M_t_consume model, and Clone copies the columns
                // without any rows. With these defaults, new entry rows start with the first
                // farm's farmCode and zero stock, consumption, price and amount. App.dt_PigFarm
                // must hold at least one row, here and in every request below.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_consume()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["stockCount"].DefaultValue = "0";
                dtSourceFind.Columns["consumeCount"].DefaultValue = "0";
                dtSourceFind.Columns["price"].DefaultValue = "0";
                dtSourceFind.Columns["amount"].DefaultValue = "0";
                // dtSourceNew is copied after the defaults are set, so it keeps them. Only the
                // entry table gets the extra specifications column, which the orderCode selection
                // fills.
                dtSourceNew = dtSourceFind.Copy();
                this.dtSourceNew.Columns.Add("specifications"); 

                // Both grids show the DefaultView of their tables, so edits made in the grid land
                // in the DataTables that btnSave_Click and actionAllCellToServer read.
                this.dgFind.ItemsSource = dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;

                this.batchType = Method.Method.getBatchTypeFromFarmConfig();
                List<string> lstClnInput = new List<string>() { "单据号", "出库仓库", "消耗日期", "名称", "栋舍", "消耗数量", "金额" };
                // The combo column headers, the bound field names and the item sources given just
                // below are matched by position: warehouse, kind, materielName, orderCode,
                // roomNumber, batchNo. Only warehouse and roomNumber start with choices; the other
                // four start empty and are filled row by row in dgNew_ComboBoxSelectChangeEvent.
                this.dgNew.setLstCmbCln(new List<string> { "出库仓库", "物资种类", "名称","单据号","栋舍", "批次号" });
                this.dgNew.setLstCmbClnBind(new List<string> { "warehouse", "kind", "materielName", "orderCode", "roomNumber", "batchNo" });
                this.dgNew.setInputColumn(lstClnInput);

                List<Dictionary<string, string>> lstItemSource = new List<Dictionary<string, string>>();
                Dictionary<string, string> WarehouseType = Method.Method.GetAllValueFromType("入库仓库类型", false, true);
                Dictionary<string, string> KindType = new Dictionary<string, string>();
                Dictionary<string, string> MaterielName = new Dictionary<string, string>();
                Dictionary<string, string> OrderCodeType = new Dictionary<string, string>();
                Dictionary<string, string> RoomNumber = Method.Method.getAllYard();
                Dictionary<string, string> BatchNo = new Dictionary<string, string>();
                lstItemSource.Add(WarehouseType);
                lstItemSource.Add(KindType);
                lstItemSource.Add(MaterielName);
                lstItemSource.Add(OrderCodeType);
                lstItemSource.Add(RoomNumber);
                lstItemSource.Add(BatchNo);
                this.dgNew.setComboxItemSource(lstItemSource);
                // The search combo uses a separate call with a different first flag from the
                // grid's warehouse list; its keys become the warehouse filter in FindData.
                dicCmbSource = Method.Method.GetAllValueFromType("入库仓库类型", true, true);

                this.cmbWarehouse.ItemsSource = dicCmbSource;
                this.cmbWarehouse.DisplayMemberPath = "Value";
                this.cmbWarehouse.SelectedValuePath = "Key";

                this.dgNew.setLstDateClnBind(new List<string> { "consumeDate" });
                // Stock, price and amount cannot be typed; they are filled by the order code
                // choice, the stock count request and the amount calculation in
                // dgNew_CellLostFocusEvent.
                this.dgNew.setReadOnlyColumn(new List<string> { "存栏数量", "单价", "金额"});
                
                #region 小数位单元格格式化
                // Applies the display format for price and amount in both grids through
                // App.setColumnDisplayStatus, passing the fixed identifier string.
                Dictionary<DataGrid, List<string>> dicFeildNameArry = new Dictionary<DataGrid, List<string>>();
                dicFeildNameArry.Add(this.dgFind, new List<string> { "price", "amount"});
                dicFeildNameArry.Add(this.dgNew, new List<string> { "price", "amount"}); 
                App.setColumnDisplayStatus(dicFeildNameArry, "5640819d-6aff-41d7-8b71-569b191821e3");
                #endregion

                // Material name and room number combos accept typed text; dgNew_KeyInputEvent and
                // dgNew_CheckMatchingDataSourceEvent below work on such typed text.
                this.dgNew.setComboBoxIsEditable(new List<string> { "materielName", "roomNumber" });

            }

            CtrlsOper.MaxWindowClient(this);

            // These read the Grid.Column and Grid.Row attached values of the page's root Grid.
            // btEdit_Click and operMessageBox later use them as span values for the overlay, the
            // edit panel and the message box.
            clnCount = Grid.GetColumn(this.Content as Grid);//获取父元素的网格数量
            rowCount = Grid.GetRow(this.Content as Grid);
            this.dgNew.isSpaceEdit = true;
        }
        //重新加载dgNew的出库仓库
        public void refreshComboBoxSource()
        {

            // Does nothing while the entry grid has no current item (position below zero).
            // Otherwise it rebuilds the six combo sources in the same order as Page_Loaded, so
            // kind, name, order code and batch choices go back to empty lists.
            if (this.dgNew.Items.CurrentPosition < 0)
            {
                return;
            }

            List<Dictionary<string, string>> lstComboBoxDictionaryItemSource = new List<Dictionary<string, string>>();
            //初始化下拉控件的数据源
            //入库仓库类型数据来自于字典表
            Dictionary<string, string> CMB_Warehouse = Method.Method.GetAllValueFromType("入库仓库类型", false, true);
            Dictionary<string, string> CMB_Kind = new Dictionary<string, string>();
            Dictionary<string, string> CMB_MaterielName = new Dictionary<string, string>();
            Dictionary<string, string> CMB_OrderCode = new Dictionary<string, string>();
            Dictionary<string, string> CMB_RoomNumber = Method.Method.getAllYard();
            Dictionary<string, string> CMB_BatchNo = new Dictionary<string, string>();
            lstComboBoxDictionaryItemSource.Add(CMB_Warehouse);
            lstComboBoxDictionaryItemSource.Add(CMB_Kind);
            lstComboBoxDictionaryItemSource.Add(CMB_MaterielName);
            lstComboBoxDictionaryItemSource.Add(CMB_OrderCode);
            lstComboBoxDictionaryItemSource.Add(CMB_RoomNumber);
            lstComboBoxDictionaryItemSource.Add(CMB_BatchNo);
            this.dgNew.setComboxItemSource(lstComboBoxDictionaryItemSource);
        }
        /// <summary>
        /// 点击切换录入窗口和查询窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button text acts as the mode flag: "录入" switches to the entry panel and relabels
            // the button "返回"; any other text switches back to the query panel. dgNew is rebound
            // to dtSourceNew and editing starts on its last row, and rows already typed stay
            // because the table is not cleared.
            if (this.btnNew.Content.ToString() == "录入")
            {
                this.curDataGrid = "dgNew";
                this.dpSelect.Visibility = Visibility.Hidden;
                this.dpNew.Visibility = Visibility.Visible;
                this.btnNew.Content = "返回";
                this.OperMode = DataOperMode.None;
                

                #region 录入状态时gridview的选择
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;
                this.dgNew.startEditLastRow();
                #endregion
            }
            else
            {
                this.curDataGrid = "dgFind";
                this.dpSelect.Visibility = Visibility.Visible;
                this.dpNew.Visibility = Visibility.Hidden;
                this.btnNew.Content = "录入";

            }
        }
        /// <summary>
        /// 点击查询，向服务端发送查询消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Querying always shows the query panel, drops any header sort and starts from page 1.
            this.curDataGrid = "dgFind";
            this.dpSelect.Visibility = Visibility.Visible;
            this.dpNew.Visibility = Visibility.Hidden;
            this.btnNew.Content = "录入";
            initOrderFieldAndOrderDirection();
            FindData(1);
        }

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// 录入窗口数据保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //客户端判断是否可以保存
            //1.检查出库数量
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                //消耗数量
                decimal consumeCount = 0;
                //库存数量
                decimal stockCount = 0;
                // Rows are checked in order, and the first failure stops the save with its 1-based
                // row number. Both counts must parse as decimals, consumption may not exceed
                // stock, and consumption may not be zero. Example: stockCount 5 and consumeCount 6
                // on the second row reports row 2, and nothing is sent.
                try
                {
                    // A DBNull field turns into an empty string through ToString, which
                    // decimal.Parse rejects, so a missing count ends up in the catch below.
                    consumeCount = decimal.Parse((dtSourceNew.Rows[i]["consumeCount"].ToString()).ToString());
                    stockCount = decimal.Parse((dtSourceNew.Rows[i]["stockCount"].ToString()).ToString());
                }
                catch (Exception)
                {
                    App.PageMessageBox("第" + ( i + 1).ToString() + "行消耗数量或者库存数量不能识别！", "");
                    return;
                }
                if (consumeCount > stockCount)
                {
                    App.PageMessageBox("第" + (i + 1).ToString() + "行消耗数量不能大于库存数量！", "");
                    return;
                }
                //消耗数量为0时不允许保存出库单
                if ((consumeCount == 0) )
                {
                    App.PageMessageBox("第" + (i + 1).ToString() + "行消耗数量不能为0！", "");
                    return;
                }
                // Rooms whose yard type is "by" or "yf" also need a batch number; dgNew_EnterEvent
                // checks the same rule for the current row while typing.
                string roomNumber = dtSourceNew.Rows[i]["roomNumber"].ToString();
                if (Method.Method.getYardTypeFromRoomNumber(roomNumber) == "by" || Method.Method.getYardTypeFromRoomNumber(roomNumber) == "yf")
                {
                    if (dtSourceNew.Rows[i]["batchNo"].ToString() == "")
                    {
                        MessageBox.Show("第" + (i+1).ToString() + "行,如果选择保育、育肥类型的栋舍，则必须要选择批次号！");
                        return;
                    }
                }
            }

            //2.检查是否有本地设置的错误
            if (!this.checkLocalErr())
            {
                return;
            }
            // Insert mode is set only after every check has passed, right before sending. With an
            // empty table the loop above does nothing, and actionAllCellToServer resets the mode
            // to None.
            OperMode = DataOperMode.Insert;
            actionAllCellToServer();
        }

        /// <summary>
        /// 关闭修改窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// 确认修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the clicked toggle button blocks the update as a duplicate name;
            // the name must also contain something besides spaces.
            ToggleButton btn = sender as ToggleButton;
            if (btn.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            if (this.txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }
            // Sends an EditData request for the record opened by btEdit_Click. Its id comes from
            // bdEditWindow.Tag, and mark travels as the check box state text, "True" or "False".
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_feedMateriel";
            Dictionary<string, string> dicRow = new Dictionary<string, string>();
            dicRow.Add("id", this.bdEditWindow.Tag.ToString());
            dicRow.Add("name", this.txtName.Text.Trim());
            dicRow.Add("capacity", this.txtCapacity.Text.Trim());
            dicRow.Add("manager", this.txtManager.Text.Trim());
            dicRow.Add("mark", this.chkMark.IsChecked.Value.ToString());
            dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            cm.aryList.Add(dicRow);
            byte[] bmsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bmsg);
            }
            catch (Exception E)
            {
                MessageBox.Show(E.Message);
            }
        }

        /// <summary>
        /// 右键删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // The row comes from the grid's selection. dgFind_ContextMenuOpening selects the row
            // under the pointer and cancels the menu when nothing is selected.
            DataRow row = (this.dgFind.SelectedItem as DataRowView).Row;
            // Only a Yes answer sends the request, and the message carries just the row's id.
            if (MessageBox.Show("确定删除单据号 " + row["orderCode"].ToString() + " 吗？将删除该单号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                MenuItem mi = sender as MenuItem;
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.DeleteData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_consume";
                cm.aryList.Add(row["id"].ToString());
                byte[] bmsg = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bmsg);
                }
                catch (Exception E)
                {
                    MessageBox.Show(E.Message);
                }
            }
        }

        /// <summary>
        /// 右键编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Opens the overlay form on a copy of the selected row: ImportRow into a clone of the
            // grid's table lets the fields be read without touching the grid's own row.
            this.OperMode = DataOperMode.Edit;
            DataRow row = (this.dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = (this.dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(row);

            // spBG darkens the page and bdEditWindow sits above it; both get the span values read
            // in Page_Loaded.
            this.spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            this.spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            this.bdEditWindow.Visibility = Visibility.Visible;
            // btnUpdate_Click sends the id kept in bdEditWindow.Tag, and txtName_LostFocus
            // compares against the original name kept in txtName.Tag.
            this.bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
            this.txtName.Text = dt.Rows[0]["name"].ToString();
            this.txtName.Tag = dt.Rows[0]["name"].ToString();
            this.txtType.Text = dt.Rows[0]["yardType"].ToString();
            this.txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            this.txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            this.txtManager.Text = dt.Rows[0]["manager"].ToString();
            // The check box is ticked only when mark reads exactly "启用".
            this.chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }

        /// <summary>
        /// 客户端检查错误
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // Any cell still in dicCellErr blocks saving with the duplicate message. After that,
            // checkAllData returns a non-empty field name when something is missing, and that name
            // is reported as required.
            if (this.dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            string errFiled = this.dgNew.checkAllData();
            if (errFiled != "")
            {
                MessageBox.Show("\"" + errFiled + "\"是必填项！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 将录入窗口的数据保存到数据库,如果之前有重复信息，那么保存重复信息，但都要检查数据的重复状况，开启本地和服务器的双重检测
        /// </summary>
        private void actionAllCellToServer()
        {
            // An empty entry table resets the mode, lets the grid add rows again and sends
            // nothing.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;//重置编辑状态
                this.dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            //批量插入服务器端需要的数据
            ArrayList aryList = new ArrayList();
            // Column indexes whose values are packed per row. Each one must be a text column;
            // otherwise the whole save stops with a message.
            List<int> lstIntClnIndex = new List<int>();
            //构建服务器端需要的数据 arList
            Dictionary<object, object> dicRow = new Dictionary<object, object>();
            dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                List<int[]> lstDataGridRowClnIndex = new List<int[]>();//记录动态指定需要保存的行列(列)
                Dictionary<string, string> dicClnNameVlaue = new Dictionary<string, string>();//记录动态指定需要保存的行列(行)
                for (int j = 0; j < lstIntClnIndex.Count; j++)
                {
                    int[] intRC = new int[2];
                    intRC[0] = i;
                    intRC[1] = lstIntClnIndex[j];
                    lstDataGridRowClnIndex.Add(intRC);

                    if (!(dgNew.Columns[lstIntClnIndex[j]] is System.Windows.Controls.DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string clnName = ((dgNew.Columns[lstIntClnIndex[j]] as System.Windows.Controls.DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                    dicClnNameVlaue.Add(clnName, dtSourceNew.Rows[i][clnName].ToString());
                }
                dicRow.Add(lstDataGridRowClnIndex, dicClnNameVlaue);
            }
            // aryList carries dicRow followed by the marker "batch", and the whole entry table
            // travels in cm.tables.
            string strOrderCode = "batch";
            aryList.Add(dicRow);
            aryList.Add(strOrderCode);
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_consume";
            cm.aryList = aryList;
            //用于保存出错状态
            cm.tables.Add(dtSourceNew);
            byte[] bmsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // The saving box opens before Send. If Send throws, the box is closed again and
                // the error is shown; otherwise the box stays open after this method returns.
                operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(bmsg);

            }
            catch (Exception ee)
            {
                operMessageBox(false);
                MessageBox.Show(ee.Message);
            }
        }
        /// <summary>
        /// 由服务器返回批量保存命令出错后的批量标记
        /// </summary>
        /// <param name="lstInt"></param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each pair is [row index, column index] in dgNew. The cell is looked up and marked as
            // a server-reported error through actionDicCellErr; an empty list changes nothing.
            for(int i = 0; i < lstInt.Count; i++)
            {
                int[] intV = lstInt[i];
                //简单处理自由设置的单元格错误(错误已经附加在table中)
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(this.dgNew, intV[0], intV[1]);
                this.actionDicCellErr(dgc, true, true);
            }
        }
        /// <summary>
        /// 处理本地记录的错误单元格以及根据服务器的取消结果提交UI显示效果
        /// </summary>
        /// <param name="dgc">汇报错误的dgc</param>
        /// <param name="isErr"></param>
        /// <param name="isFromServerRltExc">仅由服务器发送回来的错误，在用户修改数据时通过此方法取消必要的错误记录</param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            //提取字典部分
            var s = from c in dicCellErr
                    where (c.Key as DataGridCell).Equals(dgc)
                    select new { k = c.Key, v = c.Value };

            // dic holds the entry for this exact cell object or nothing. Its count decides whether
            // to add or remove, so a cell is never recorded twice.
            var dic = s.ToDictionary(k => k.k, v => v.v);

            if (isErr == true)//设置单元格为错误
            {
                // Marking an error always clears repeatCheckOk and paints the border red, even
                // when the cell was already recorded.
                this.dgNew.repeatCheckOk = false;//只重刷dgNewDataRow使用，只单元格边框展有使用
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));

                if (dic.Count == 0)//无此cell被添加到了错误集合
                {
                    dicCellErr.Add(dgc, "Err");//单元格做错误处理,"Err"暂时没有作用仅限标识
                }
            }
            else//设置单元格为正常
            {
                // When clearing, the cell's [row, column] is first removed from lstIntErr (first
                // match only). Then the red border and the dicCellErr entry go, if present.
                // repeatCheckOk becomes true again only once no error cell remains.
                if (this.lstIntErr != null)
                {
                    //需要从记录的Server端反馈的错误信息集合中删除
                    int[] rc = new CtrlsOper().GetRowColumnIndexFromCell(this.dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], rc))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                if (dic.Count != 0)
                {
                    dgc.BorderBrush = null;

                    dicCellErr.Remove(dgc);//此cell在错误集合中,取消此单元格的错误标记
                }

                if (this.dicCellErr.Count == 0)
                {
                    this.dgNew.repeatCheckOk = true;
                }

            }
        }
        /// <summary>
        /// 不同的自定类型进行设定重复检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            //设置指定的遍历DataGrid当前单元格是否需要进行双端重复校验
            this.OperMode = DataOperMode.None;

            // Only columns whose header is listed in lstRepeatCheck are checked; when
            // lstRepeatCheck is null, this handler only resets OperMode.
            if (this.lstRepeatCheck != null && (this.lstRepeatCheck.IndexOf(e.Column.Header.ToString()) != -1))
            {
                //通过ClassMsg.aryList传输的对象，需要将全部转换成Json或字符串

                if (!(e.Column is DataGridTextColumn))
                {
                    MessageBox.Show("要检测的列类型错误！");
                    return;
                }
                else
                {
                    // The binding path names the field sent to the server. Blank text skips both
                    // the local check and the server check.
                    string clnName = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;//检测的字段、列名

                    DataGridCell dgCell = e.EditingElement.Parent as DataGridCell;
                    string txt = (e.EditingElement as TextBox).Text;
                    if (txt.Replace(" ", "") == "")
                    {
                        return;
                    }

                    this.dgCurChkCell = dgCell;//用于检测完数据库返回后重新定位当前单元格
                    // The local check runs first against the rows of dtSourceNew and may add to
                    // dicCellErr. The server check is sent whatever its result, carrying farmCode
                    // and the field's text.
                    if (!App.localRepeatCheck(dgCell, this.dtSourceNew, this.dgNew, this, ref this.dicCellErr, ref this.lstLocalRepeatDicFieldRowIndex))
                    {
                        this.dgNew.repeatCheckOk = false;
                    }

                    ArrayList aryList = new ArrayList();
                    Dictionary<string, string> dicRow = new Dictionary<string, string>();
                    dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                    dicRow.Add(clnName, txt);
                    aryList.Add(dicRow);
                    App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.MaterialManager.C_t_consume", aryList);
                } 
            }
        }
        /// <summary>
        /// dataGrid的列被移除时刷新该行的错误记录
        /// 重复问题：
        ///        dg.Row[i].Cell[j](错误) --> 用户使用了删除 dg.Row[i] --> 此时dgNew内部将dg.Row[i],自latRow后移一行，同时报UnloadingRow事件
        ///        即在dg.Row[i]自lastRow的移动过程中，会依次将dg.Row[i]、dg.Row[i+1],依次UnloadingRow.
        ///        此时需要将错误Cell的列、行定位到正确的位置，以免dg.Row[i]的Err灯变红，因为Err Cell自lastRow移动到dg.Row[i]时，会同一个Row结构绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Removes at most one error entry: the first whose cell belongs to the unloading row's
            // item. The break also stops ElementAt indexing over the dictionary right after it
            // changed.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);

                if (dgci.Item == e.Row.Item)
                {

                    dicCellErr.Remove(dicCellErr.ElementAt(i).Key);
                    break;
                }
            }
            // With no error cells left, the grid is marked as passing the repeat check again.
            if (dicCellErr.Count == 0)
            {

                this.dgNew.repeatCheckOk = true;
            }
        }

        public void finishEdit()
        {
            // Hides the overlay and the edit panel; the form fields keep their values until
            // btEdit_Click fills them again.
            this.spBG.Visibility = Visibility.Hidden;
            this.bdEditWindow.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// 增加右键菜单
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // The menu's Tag holds the grid so cm_Loaded can reach it. The delete item is added to
            // the menu, and the menu is then passed to App.contextMenuPower.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem mi3 = new MenuItem();
            mi3.Header = "编辑";
            mi3.FontSize = 15;
            Image img3 = new Image();
            img3.Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png", UriKind.Relative));
            mi3.Icon = img3;
            mi3.Click += new RoutedEventHandler(btEdit_Click);

            MenuItem mi4 = new MenuItem();
            mi4.Header = "删除";
            mi4.FontSize = 15;
            Image img4 = new Image();
            img4.Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative));
            mi4.Icon = img4;
            mi4.Click += new RoutedEventHandler(btDel_Click);

            cm.Items.Add(mi4);

            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += cm_Loaded;//动态加载菜单的子项
        }

        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            // Works only on the first menu item. Outside the menu bounds its icon is hidden and it
            // takes the out-of-menu colour; inside, the icon shows. A point exactly on an edge
            // matches neither branch and leaves the item unchanged.
            ContextMenu cm = sender as ContextMenu;
            Point p = Mouse.GetPosition(cm);
            if ((p.X > cm.Width) || (p.X < 0) || (p.Y > cm.Height) || (p.Y < 0))
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Hidden;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Every item is hidden when the grid has no selection or the pointer is within 27
            // units of the grid's top; otherwise every item is shown.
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
        /// 跳转到指定页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="isExport"></param>
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Builds the query from the search panel: farm, trimmed material name and order code,
            // the selected warehouse key (or "" when none), and both date picker texts. The
            // current sort and the export flag go along; empty inputs are sent as empty strings.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport;
            cm.isManualQuery = true;
            cm.orderByField = this.orderByField;
            cm.orderDirection = this.orderDirection;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_consume";
            Dictionary<string, string> dicRow = new Dictionary<string, string>();
            dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicRow.Add("materielName", this.txtMaterielName.Text.Trim());
            dicRow.Add("orderCode", this.txtOrderCode.Text.Trim());
            dicRow.Add("warehouse", this.cmbWarehouse.SelectedValue == null ? "" : this.cmbWarehouse.SelectedValue.ToString());
            dicRow.Add("consumeDateStart", this.dpConsumeDateStart.Text.Trim());
            dicRow.Add("consumeDateEnd", this.dpConsumeDateEnd.Text.Trim());

            cm.aryList.Add(dicRow);
            byte[] bmsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bmsg);
            }
            catch (Exception E)
            {
                MessageBox.Show(E.Message);
            }
            // Cleared even when Send throws, so page-number selections stay ignored after a failed
            // request too.
            isSelectClick = false;
        }
        #region 分页处理
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {

            // Paging keeps iCurrent and the requested page in step: Previous from page 3 requests
            // page 2, Next stops at iMaxPageCount, and First and Last set iCurrent directly.
            iCurrent = 1;
            this.FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {

            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {

            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {

            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While isSelectClick is false the selection is ignored. Otherwise the selected item's
            // text is converted to the page number to request.
            if (!isSelectClick) return;
            if (this.cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion
        /// <summary>
        /// 名称失去焦点时进行重复性检查
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            // Skips the check when the name is blank or still equals the original kept in Tag by
            // btEdit_Click; otherwise it asks the server whether farmCode plus this name already
            // exists.
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
            {
                return;
            }
            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dicRow = new Dictionary<string, string>();
            dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicRow.Add("name", txt.Text);
            aryList.Add(dicRow);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.MaterialManager.C_t_consume", aryList);
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based positions; for example, the first row reads 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 用于批量提交数据验证后的操作，主要用于当验证不成功后将整体保存按钮复原
        /// </summary>
        /// <param name="isSuccess"></param>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // On failure, the message box is opened with the duplicate save failure text.
            if (isSuccess == true)
            {
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }
        /// <summary>
        /// 弹出消息框
        /// </summary>
        /// <param name="isOpen"></param>
        /// <param name="msg"></param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The box is reconfigured on every call with the message, the overlay panel and the
            // span values, so opening and closing share the same setup.
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = spBG;
            //带保存消息的对话框在顶部进行显示
            bdMessageBox.clnCount = this.clnCount;
            bdMessageBox.rowCount = this.rowCount;

            if (isOpen)
            {
                bdMessageBox.openMessageBox();
            }
            else
            {
                bdMessageBox.closeMessageBox();
            }
        }

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            // Right-clicking first selects the row under the pointer. The menu is then cancelled
            // when nothing is selected or the pointer is within the top 40 units.
            Point curP = Mouse.GetPosition(dg);
            DataGridRow dgR = TreeHelper.FindPointProperty<DataGridRow>(dg, curP);
            if (dgR != null)
            {
                dgR.IsSelected = true;
            }
            if (dg.SelectedItem == null || curP.Y <= 40)    //列头高度40
            {
                e.Handled = true;
            }
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // The previous row gets its saved brush back before the new row's brush is read. That
            // way, moving within one row saves its real background, not the highlight.
            Point p = e.GetPosition(this.dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, p);
            DataGridRow curdgr = dgr;
            if (this.dgrPre != null)
            {
                this.dgrPre.Background = this.scb;
            }
            if (dgr != null)
            {
                this.scb = curdgr.Background as SolidColorBrush;
                curdgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                this.dgrPre = curdgr;
            }
        }

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
        }
        //增加单元格控件选择事件处理
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // The binding path of the combo's SelectedValue tells which column changed. Each
            // branch refreshes the choices below it in the chain warehouse, kind, materielName,
            // orderCode, and also roomNumber to batchNo.
            ComboBox cmb = sender as ComboBox;
            Binding b = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            string strCellIndex = b.Path.Path;

            // A cleared selection matters only for material name: the order code choices are
            // emptied, and the row's stock, consumption, price, amount and specifications are
            // reset.
            if (cmb.SelectedValue == null)
            {
                //增加联动业务将下级控件清空，保证下级的下级不用清空
                //联动业务不需要修改数据源(单元格内控件绑定在临时表中)
                if (strCellIndex == "materielName")
                {
                    dgNew.resetComboxItemSource("orderCode", new Dictionary<string,string>(), -1);
                    this.clearDgNewConsumeOfStockCountAmountPrice();
                }
                return;
            }
            if (strCellIndex == "warehouse")
            {
                // The row is found from the combo itself, falling back to the grid's current item
                // when the combo is not inside a row container.
                DataGridRow dgr = dgNew.ContainerFromElement(cmb) as DataGridRow;
                if (dgr == null)
                {
                    dgr = dgNew.ItemContainerGenerator.ContainerFromItem(dgNew.Items.CurrentItem) as DataGridRow;
                    System.Console.WriteLine("not find row from cmb");
                }
                // curIndex, the row's position among the grid items, is passed with the kind, name
                // and order code lists in this branch; the later branches pass -1.
                int curIndex = dgNew.Items.IndexOf(dgr.Item);
                List<ComboBox> lstCmb = new CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                //物资种类
                Dictionary<string, string> CMB_kind = null;
                // Kinds come from feed material rows of the chosen warehouse that have a non-blank
                // kind, ordered by createTime; each createTime must parse as a date or this
                // throws. Value and name are equal, so Distinct leaves unique keys for
                // ToDictionary. Leaving out blank kinds keeps the empty header added next from
                // colliding.
                CMB_kind = (from c in App.dt_t_feedMateriel.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                            where c.Field<string>("warehouse") == cmb.SelectedValue.ToString() && c.Field<string>("kind").Replace(" ", "") != ""
                            select new { _value = c.Field<string>("kind"), _name = c.Field<string>("kind") }).Distinct().ToDictionary(k => k._value, v => v._name);

                Dictionary<string, string> KindHeader = new Dictionary<string, string>();
                KindHeader.Add("", "");
                Dictionary<string, string> CMB_NewKind = (from k in KindHeader.Concat(CMB_kind) select k).ToDictionary(k => k.Key, v => v.Value);

                dgNew.resetComboxItemSource("kind", CMB_NewKind, curIndex);
                ComboBox cmbMaterielName = lstCmb[2];
                // When the warehouse has no kinds, material names are offered straight from the
                // warehouse. Otherwise the name list stays empty until a kind is chosen. Order
                // codes are emptied in both cases.
                if (CMB_kind.Count == 0)
                {

                    //物资名称
                    Dictionary<string, string> CMB_MaterielName = null;
                    CMB_MaterielName = (from c in App.dt_t_feedMateriel.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                        where c.Field<string>("warehouse") == cmb.SelectedValue.ToString()
                                        select new { _value = c.Field<string>("materielName"), _name = c.Field<string>("materielName") }).Distinct().ToDictionary(k => k._value, v => v._name);
                    CMB_MaterielName = Method.Method.DicInsertEmptyHeader(CMB_MaterielName);
                    dgNew.resetComboxItemSource("materielName", CMB_MaterielName, curIndex);

                }
                else
                {
                    dgNew.resetComboxItemSource("materielName", new Dictionary<string, string>(), curIndex);

                }
                //增加联动业务将下级控件清空，保证下级的下级不用清空
                //联动业务不需要修改数据源(单元格内控件绑定在临时表中)
                dgNew.resetComboxItemSource("orderCode", new Dictionary<string, string>(), curIndex);
            }
            else if (strCellIndex == "kind")
            {
                DataGridRow dgr = dgNew.ContainerFromElement(cmb) as DataGridRow;
                if (dgr == null)
                {
                    dgr = dgNew.ItemContainerGenerator.ContainerFromItem(dgNew.Items.CurrentItem) as DataGridRow;
                    System.Console.WriteLine("not find row from cmb");
                }
                List<ComboBox> lstCmb = new CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));

                Dictionary<string, string> CMB_materielName = null;
                // Index 0 of the row's combo boxes is taken as warehouse and index 2 as material
                // name, which depends on the order GetChildObjects returns them in.
                ComboBox cmbWarehouse = lstCmb[0];
                ComboBox cmbMaterielName = lstCmb[2];
                // Without a warehouse choice nothing is refreshed.
                if (cmbWarehouse.SelectedValue == null || cmbWarehouse.SelectedValue.ToString() == "")
                {
                    return;
                }

                //增加联动业务将下级控件清空，保证下级的下级不用清空
                //联动业务不需要修改数据源(单元格内控件绑定在临时表中)
                CMB_materielName = (from c in App.dt_t_feedMateriel.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                    where c.Field<string>("warehouse") == cmbWarehouse.SelectedValue.ToString() && c.Field<string>("kind") == cmb.SelectedValue.ToString()
                                    select new { _value = c.Field<string>("materielName"), _name = c.Field<string>("materielName") }).Distinct().ToDictionary(k => k._value, v => v._name);
                // Names matching both warehouse and kind, with an empty first entry from
                // DicInsertEmptyHeader. Order codes are cleared because they depend on the name.
                CMB_materielName = Method.Method.DicInsertEmptyHeader(CMB_materielName);
                dgNew.resetComboxItemSource("materielName", CMB_materielName, -1);
                dgNew.resetComboxItemSource("orderCode", new Dictionary<string, string>(), -1);

            }
            else if (strCellIndex == "materielName")
            {
                //根据出库仓库及物资名称获取未结算的单据号列表
                Dictionary<string, string> CMB_materielName = null;
                // Offered order codes come from unsettled rows ("未结算") that match the current
                // row's warehouse and the chosen name. A new name also resets the row's counts and
                // price.
                CMB_materielName = (from c in App.dt_t_feedMateriel.AsEnumerable()
                                    where c.Field<string>("warehouse") == dgNew.getCellValueFromBindField("warehouse", true) 
                                    && c.Field<string>("materielName") == cmb.SelectedValue.ToString() 
                                    && c.Field<string>("status") == "未结算"
                                    select new { k = c.Field<string>("orderCode"), v = c.Field<string>("orderCode") }).Distinct().ToDictionary(kk => kk.k, vv => vv.v);

                Dictionary<string, string> materielNameHeader = new Dictionary<string, string>();
                materielNameHeader.Add("", "");
                Dictionary<string, string> CMB_NewMaterielName = (from k in materielNameHeader.Concat(CMB_materielName) select k).ToDictionary(k => k.Key, v => v.Value);

                dgNew.resetComboxItemSource("orderCode", CMB_NewMaterielName, -1);

                this.clearDgNewConsumeOfStockCountAmountPrice();
            }
            else if (strCellIndex == "orderCode")
            {
                // Price and specifications come from the first feed material row with the chosen
                // order code. Each is written both to the visible cell (column 12 for price, 6 for
                // specifications) and to the row's field. An empty order code matches nothing.
                var psp = from c in App.dt_t_feedMateriel.AsEnumerable()
                          where c.Field<string>("orderCode") == cmb.SelectedValue.ToString() && cmb.SelectedValue.ToString() != ""
                          select c.Field<decimal>("price");
                if (psp.Count() != 0)
                {
                    // Falls back to Items.CurrentItem when the grid has no CurrentItem.
                    if (dgNew.CurrentItem != null)
                    {
                        new CtrlsOper().SetDataGridCellText(this.dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 12, psp.ToList()[0].ToString());
                    }
                    else
                    {
                        new CtrlsOper().SetDataGridCellText(this.dgNew, dgNew.Items.IndexOf(dgNew.Items.CurrentItem), 12, psp.ToList()[0].ToString());
                    }
                    ((DataRowView)(dgNew.CurrentItem ?? dgNew.Items.CurrentItem))["price"] = psp.ToList()[0].ToString();
                }

                var sps = from c in App.dt_t_feedMateriel.AsEnumerable()
                          where c.Field<string>("orderCode") == cmb.SelectedValue.ToString() && cmb.SelectedValue.ToString() != ""
                          select c.Field<string>("specifications");
                if (sps.Count() != 0)
                {
                    if (dgNew.CurrentItem != null)
                    {
                        new CtrlsOper().SetDataGridCellText(this.dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 6, sps.ToList()[0].ToString());
                    }
                    else
                    {
                        new CtrlsOper().SetDataGridCellText(this.dgNew, dgNew.Items.IndexOf(dgNew.Items.CurrentItem), 6, sps.ToList()[0].ToString());
                    }
                    ((DataRowView)(dgNew.CurrentItem ?? dgNew.Items.CurrentItem))["specifications"] = sps.ToList()[0];
                }

                // A chosen order code triggers a stock request dated today; clearing the order
                // code zeroes the row instead.
                if (cmb.SelectedValue.ToString() != "")
                {
                    this.getStockCount(cmb.SelectedValue.ToString(),DateTime.Now.ToString("yyyy-MM-dd"));
                }
                else
                {//当单据为空时，去掉已经设置的结余数量和消耗
                    this.clearDgNewConsumeOfStockCountAmountPrice();
                }
            }
            else if (strCellIndex == "roomNumber")
            {
                //根据栋舍获取未结算的批次号列表
                Dictionary<string, string> CMB_BatchNo = null;
                // Batch numbers come from unsettled batch history rows for the chosen room,
                // ordered by createTime, with no empty first entry.
                CMB_BatchNo = (from c in App.dt_t_batchHistory.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                where c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString()
                                select new { _value = c.Field<string>("batchNo"), _name = c.Field<string>("batchNo") }).Distinct().ToDictionary(k => k._value, v => v._name);

                dgNew.resetComboxItemSource("batchNo", CMB_BatchNo, -1);
            }

        }

        private void clearDgNewConsumeOfStockCountAmountPrice()
        {
            // Targets the row from App.getDataGridCurItemIndex. Cells 8, 11, 12 and 13 show "0"
            // and cell 6 is blanked, matching the stockCount, consumeCount, price, amount and
            // specifications fields set below. The fields are written only when the item is a
            // DataRowView, so not for a new-item placeholder row.
            CtrlsOper cOper = new CtrlsOper();
            int curRow = App.getDataGridCurItemIndex(dgNew);
            cOper.SetDataGridCellText(this.dgNew, curRow, 8, "0");//结余数量
            cOper.SetDataGridCellText(this.dgNew, curRow, 11, "0");
            cOper.SetDataGridCellText(this.dgNew, curRow, 12, "0");
            cOper.SetDataGridCellText(this.dgNew, curRow, 13, "0");
            cOper.SetDataGridCellText(this.dgNew, curRow, 6, "");
            if (dgNew.Items[curRow] is DataRowView)
            {
                (dgNew.Items[curRow] as DataRowView)["stockCount"] = "0";
                (dgNew.Items[curRow] as DataRowView)["consumeCount"] = "0";
                (dgNew.Items[curRow] as DataRowView)["price"] = "0";
                (dgNew.Items[curRow] as DataRowView)["amount"] = "0";
                (dgNew.Items[curRow] as DataRowView)["specifications"] = "";
            }
        }

        private void getStockCount(string orderCode, string eventDate)
        {
            // Asks the server for the stock of an order code at a date. It uses the SelectData
            // command with methodName set to getStockCount, and displayDisabled is false here,
            // unlike FindData.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = false;
            cm.source = this.GetType().Name;
            cm.methodName = "getStockCount";
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_consume";
            Dictionary<string, string> dicRow = new Dictionary<string, string>();
            dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicRow.Add("orderCode", orderCode);
            dicRow.Add("eventDate", eventDate);
            cm.aryList.Add(dicRow);
            byte[] bmsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bmsg);
            }
            catch (Exception E)
            {
                MessageBox.Show(E.Message);
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // A text editor inside a cell becomes read-only when the cell gets focus.
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            if (this.dgNew.Items.CurrentPosition < 0)
            {
                return;
            }
        }

        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            // Returns false, after a message, when the current row's room has yard type "by" or
            // "yf" and no batch number; returns true otherwise. btnSave_Click applies the same
            // rule to every row.
            string roomNumber = this.dgNew.getCellValueFromBindField("roomNumber",true);
            if (Method.Method.getYardTypeFromRoomNumber(roomNumber) == "by" || Method.Method.getYardTypeFromRoomNumber(roomNumber) == "yf")
            {
               if (this.dgNew.getCellValueFromBindField("batchNo", false) == "")
                {
                    MessageBox.Show("如果选择保育、育肥类型的栋舍，则必须要选择批次号！");
                    return false;
                }
            }
            return true;
             
        }

        private void dgNew_KeyInputEvent(object sender, KeyEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // Hides every item up to the count of dicBaseDataSource. It then shows items whose
            // GetChineseSpell result for the display text starts with the upper-cased typed text;
            // for example, typing "ab" keeps items whose result starts with "AB".
            // dicBaseDataSource must already hold this combo's source, and items are matched to
            // entries by position.
            string strTxt = cmb.Text.ToUpper();
            List<ComboBoxItem> lstCmbItem = new List<ComboBoxItem>();
            for (int i = 0; i < this.dicBaseDataSource.Count; i++)
            {
                ComboBoxItem ci = cmb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
                ci.Visibility = Visibility.Hidden;
                lstCmbItem.Add(ci);
            }
            for (int j = 0; j < this.dicBaseDataSource.Count; j++)
            {
                if (Method.Method.GetChineseSpell(this.dicBaseDataSource.ElementAt(j).Value).StartsWith(strTxt))
                {
                    lstCmbItem[j].Visibility = Visibility.Visible;
                }
            }

        }
        private Dictionary<string, string> dicBaseDataSource = new Dictionary<string, string>();
        private void dgNew_GetBaseDataSourceEvent(object sender)
        {
            ComboBox cmb = sender as ComboBox;
            // Keeps the combo's item source for the key filter and match check; if ItemsSource is
            // not a string dictionary, this becomes null.
            this.dicBaseDataSource = cmb.ItemsSource as Dictionary<string, string>;
        }

        private void dgNew_CheckMatchingDataSourceEvent(object sender)
        {
            ComboBox cmb = sender as ComboBox;
            // The typed text must equal a display value exactly; otherwise both text and selection
            // are cleared, so a partial name is discarded.
            string txt = cmb.Text;

            //检测输入的文本是否存在于数据源中，不存在则清空
            var psp = from c in this.dicBaseDataSource
                      where c.Value == txt
                      select c;

            if (psp.Count() == 0)
            {
                cmb.Text = "";
                cmb.SelectedValue = null;
            }
        }

        /// <summary>
        /// 单元格失去焦点时，实时计算金额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {
            DataGridCell dgCell = sender as DataGridCell;
            // Only consumption and price cells recalculate. Amount is consumeCount × price (for
            // example 4 × 2.5 = 10.0), written to cell 13 and the row's amount field. For
            // consumption, a value above cell 8's stock only warns. The edited text is then
            // rewritten through decimal.Parse, so "007" becomes "7".
            if (dgCell.Column.Header.ToString() == "消耗数量" || dgCell.Column.Header.ToString() == "单价")
            {
                // When the grid has no current item, the focused cell is made current, so the
                // field reads and writes below hit its row.
                if (dgNew.CurrentItem == null)
                {
                    DataGridCellInfo dgInfo = new DataGridCellInfo(dgCell);
                    dgNew.CurrentCell = dgInfo;
                }
                string consumeCount = dgNew.getCellValueFromBindField("consumeCount", false);
                string price = dgNew.getCellValueFromBindField("price", false);
                decimal dAmount = 0;
                // Any value that fails to parse ends the work quietly. The amount is written
                // before the stock comparison, so an unparsable stock still leaves the new amount
                // in place.
                try
                {
                    dAmount = decimal.Parse(consumeCount) * decimal.Parse(price);
                    CtrlsOper cOper = new CtrlsOper();
                    cOper.SetDataGridCellText(this.dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 13, dAmount.ToString());//金额
                    (dgNew.CurrentItem as DataRowView)["amount"] = dAmount.ToString();
                    if (dgCell.Column.Header.ToString() == "消耗数量" )
                    { 
                        string strStockCount = cOper.GetDataGridCellText(this.dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 8);//存栏数量
                        if (decimal.Parse(consumeCount) > decimal.Parse(strStockCount))
                        {
                            App.PageMessageBox("第" + (dgNew.Items.IndexOf(dgNew.CurrentItem) + 1).ToString() + "行消耗数量不能大于存栏数量！", "");
                        }
                    }
                    (dgCell.Content as TextBox).Text = decimal.Parse((dgCell.Content as TextBox).Text).ToString();
                }
                catch (Exception)
                {
                    //只处理数值型消耗数量的值
                }
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export reuses the query from page 1 with the export flag set.
            FindData(1,true);
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // The server does the sorting: the grid's own sort is cancelled, and the clicked
            // column's bound field is sent with the pending direction for page 1. Then the pending
            // direction flips. The direction is shared across columns: the first click sorts desc,
            // and the next click on any column sorts asc.
            e.Handled = true;
            orderDirection = this.orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

            FindData(1);
            
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }


        }
    }
}
