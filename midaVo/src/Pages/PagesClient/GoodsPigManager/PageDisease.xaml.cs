/*
 * Lets the user enter disease-check rows and query stored ones, sending every request to a server
 * through the shared App.tcpClient. User actions build ClassMsg requests (select, insert, delete),
 * serialize them with GetBinaryFormatData and send them. Server replies arrive on the Reivce*
 * entry points, which queue the handler delegates bound in the constructor onto the UI thread.
 * Each handler passes the page to a new C_t_disease controller. Page_Loaded must run first: it
 * registers the page with App so replies can reach it, and it builds the two DataTables behind the
 * query grid dgFind and the entry grid dgNew. Cell errors gathered in dicCellErr block saving and
 * drive dgNew.repeatCheckOk.
 */
using midaVo.Control.Client.GoodsPigManager;
using midaVo.CustomControl;
using midaVo.Method;
using DataModule;
using DataModule.Model.Client.GoodsPigManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using SuperSocket.ClientEngine;
using System.Windows.Data;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    /// <summary>
    /// PageDisease.xaml 的交互逻辑
    /// </summary>
    public partial class PageDisease : Page,InterNetMessage
    {
        #region 共用字段
        /// <summary>
        /// Set to Insert only in btnSave_Click, just before the save request is built. It returns
        /// to None on entering entry mode or when there are no rows to send.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;//此值用来确定在DataGrid中是修改、插入还是查询
        public DataGridCell dgCurChkCell = null;//用来执行验证后，记录当前行所在DataGridCell的引用
        /// <summary>
        /// cmbPageGoTo_SelectionChanged queries only while this is true. FindData sets it to false
        /// after every request it sends, including failed sends.
        /// </summary>
        public Boolean isSelectClick = true;//首次加载画面时和点击编辑Cell控件SelectedItem时此变量为true，该变量用来控制当触发 cmbPageGoTo 的SelectionChangded事件时，载入数据一次
        /// <summary>
        /// Keys are the DataGridCell objects themselves and every value is "Err". A single entry is
        /// enough to make checkLocalErr refuse to save.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();//用来存放已经确定验证不通过的dg单元格，共修改使用
        #endregion
        #region 页面所共用的回调函数变量
        /// <summary>
        /// Bound once in the constructor. Replacing one of these changes how that kind of server
        /// reply is handled, because the Reivce* methods invoke these fields rather than the
        /// methods directly.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// All five delegates share one signature, so each takes the whole ClassMsg reply and
        /// returns nothing.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        #endregion
        #region 页面所有回调函数入口
        /// <summary>
        /// May be called off the UI thread. BeginInvoke queues the handler on the page's dispatcher
        /// and returns at once, so the handler has not run yet when this method returns. The four
        /// methods below follow the same pattern.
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
        #endregion 
        /// <summary>
        /// A new controller is created for each reply and given this page. It works through the
        /// page's public fields and grids, and no controller state survives between replies.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            C_t_disease contrInstance = new C_t_disease();
            contrInstance.Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            C_t_disease contrInstance = new C_t_disease();
            contrInstance.Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            C_t_disease contrInstance = new C_t_disease();
            contrInstance.Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            C_t_disease contrInstance = new C_t_disease();
            contrInstance.Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            C_t_disease contrInstance = new C_t_disease();
            contrInstance.CheckRepeat(this, cmRecv);
        }

        /// <summary>
        /// Both tables share the schema of M_t_disease. dtSourceFind backs the query results, and
        /// dtSourceNew holds the rows being typed in, which are sent as a whole on save.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// Holds "dgNew" while the entry panel is shown and "dgFind" while the query panel is
        /// shown.
        /// </summary>
        public string curDataGrid;
        /// <summary>
        /// Each entry is a {row, column} index pair in dgNew. actionDicCellErr removes the first
        /// pair matching a cell when that cell is cleared of its error.
        /// </summary>
        public List<int[]> lstIntErr;
        List<string> lstRepeatCheck;
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Set in Page_Loaded from the root Grid's attached column and row, then handed to
        /// bdMessageBox each time the overlay is shown.
        /// </summary>
        int clnCount;
        int rowCount;
        /// <summary>
        /// The handler delegates are built here so they already exist before Page_Loaded registers
        /// the page for server replies.
        /// </summary>
        public PageDisease()
        {
            InitializeComponent();
            this.mothedSelect = new HandlerSelect(Select);
            this.mothedInsert = new HandlerInsert(Insert);
            this.mothedEdit = new HandlerEdit(Edit);
            this.mothedDelete = new HandlerDelete(Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //服务器在推送消息时，会话并不知道具体Page的事件处理，必须将会话挂载上具体Page的回调函数
            if (App.addSourceToDic(this) == true)
            {
                // The context menu on dgFind is only attached when App.contextMenuPower allows it
                // for this page, so without it there is no right-click delete.
                if (App.contextMenuPower(this))
                {
                    this.LoadContextMenu(dgFind);
                }
                // Uses the same type name that every outgoing ClassMsg carries as its source.
                dgNew.sourceClassName = this.GetType().Name;
                #region 初始化数据源
                // Clone copies the schema without any rows. New rows then get farmCode from the
                // first row of App.dt_PigFarm and pigCount "0", which requires App.dt_PigFarm to
                // hold at least one row. Copy gives dtSourceNew the same schema and defaults.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_disease()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["pigCount"].DefaultValue = "0";
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                #endregion
                #region init ComboBox，按着列顺序，一次init
                // Headers are listed in column order. The list at the next step gives their bind
                // paths in the same order: the first header maps to roomNumber and the second to
                // batchNo.
                dgNew.setLstCmbCln(new List<string>() { "栋舍", "阶段/批号" });
                #endregion
                #region 初始化 ComBox 数据绑定引用
                dgNew.setLstCmbClnBind(new List<string>() { "roomNumber", "batchNo" });
                #endregion
                #region 初始化允许编辑的数据类型
                //inputColumn必须在setLstCmbCln后面
                List<string> lstEditColumns = new List<string>() { "检查日期", "栋舍", "阶段/批号", "数量（头）" };
                dgNew.setInputColumn(lstEditColumns);
                // checkDate is bound as a date column and the quantity column accepts numbers
                // only.
                dgNew.setLstDateClnBind(new List<string>() { "checkDate" });
                dgNew.setInputClnNumber(new List<string>() { "数量（头）" });
                #endregion
                // Fills both combo columns and the cmbRoomNumber filter from App.dt_t_yard.
                getBatchHistory();
            }
            // Runs whether or not the page registered, so the window is sized and laid out even
            // when the data setup was skipped.
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
            // Expects the page's Content to be a Grid. Its attached column and row are read here
            // for later use by operMessageBox.
            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid);
            #region 设置允许空格进入编辑模式
            this.dgNew.isSpaceEdit = true;
            #endregion
        }
        /// <summary>
        /// Does nothing when dgNew has no current item. Otherwise it rebuilds the room choices from
        /// App.dt_t_yard rows whose yardType is one of four codes, and sets the batch choices to an
        /// empty map. The batch list is refilled only when a room is picked, in
        /// dgNew_ComboBoxSelectChangeEvent.
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }
            Dictionary<string, string> dicMap = new Dictionary<string, string>();
            Dictionary<string, string> dicRoomBatchMap = new Dictionary<string, string>();
            //栋舍
            dicMap = (from c in App.dt_t_yard.AsEnumerable()
                      where c.Field<string>("yardType") == "by" || c.Field<string>("yardType") == "yf" || c.Field<string>("yardType") == "cz" || c.Field<string>("yardType") == "hb"
                      select new
                      {
                          // ToDictionary throws if two matching yard rows share a roomNumber.
                          key = c.Field<string>("roomNumber"),
                          value = c.Field<string>("name"),
                      }).ToDictionary(k => k.key, v => v.value);
            dgNew.resetComboxItemSource("roomNumber", dicMap);
            dgNew.resetComboxItemSource("batchNo", dicRoomBatchMap);
        }
        /// <summary>
        /// The order of lstDic must match the combo column order given to setLstCmbCln: the room
        /// map comes first, then an empty batch map that the room selection fills later.
        /// </summary>
        private void getBatchHistory()
        {
            List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();
            var dicMap = new Dictionary<string, string>();
            Dictionary<string, string> dicMapRoomBatch = new Dictionary<string, string>();
            Dictionary<string, string> dicAlias = new Dictionary<string, string>();
            //栋舍
            dicMap = (from c in App.dt_t_yard.AsEnumerable()
                      where c.Field<string>("yardType") == "by" || c.Field<string>("yardType") == "yf" || c.Field<string>("yardType") == "cz" || c.Field<string>("yardType") == "hb"
                      select new
                      {
                          key = c.Field<string>("roomNumber"),
                          value = c.Field<string>("name"),
                      }).ToDictionary(k => k.key, v => v.value);
            lstDic.Add(dicMap);
            lstDic.Add(dicMapRoomBatch);
            dgNew.setComboxItemSource(lstDic);
            // The filter combo gets the same room map after it passes through
            // getSpaceFirstAtDictionary. Key is the selected value, so FindData sends the
            // roomNumber rather than the display name.
            cmbRoomNumber.ItemsSource = midaVo.Method.Method.getSpaceFirstAtDictionary(dicMap);
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";
        }
        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// Sort state sent by FindData. orderByField stays empty until a dgFind header is clicked.
        /// orderSortColumnDirection is the direction the next header click will use.
        /// </summary>
        String orderByField = "";
        String orderDirection = "desc";
        String orderSortColumnDirection = "desc";
        /// <summary>
        /// The button's caption doubles as the mode flag. With the entry caption it shows the entry
        /// panel, rebinds dgNew and starts editing its last row. With any other caption it shows
        /// the query panel again without clearing the rows in dtSourceNew.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if ((string)btnNew.Content == "录入")
            {
                this.curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                this.OperMode = DataOperMode.None;

                dgNew.ItemsSource = dtSourceNew.DefaultView;
                dgNew.startEditLastRow();
            }
            else
            {
                this.curDataGrid = "dgFind";

                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = "录入";
            }
        }
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {            
            this.curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";
            // Sorting goes back to the defaults and the query restarts at page 1 with the current
            // filter values.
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
        /// Every row's pigCount must be an integer above zero before any other check runs, and the
        /// loop stops at the first bad row. The row number shown is 1-based, so index 2 is reported
        /// as row 3. A value such as "abc" or an empty string makes int.Parse throw, which triggers
        /// the second message.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                try 
                {
                    if (!(int.Parse(dtSourceNew.Rows[i]["pigCount"].ToString()) > 0))
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行数量（头）必须大于零！");
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("数量（头）无法识别的数字！");
                    return;
                }
            }
            if (!this.checkLocalErr())
            {
                return;
            }
            // OperMode is set only after all local checks pass, just before the insert request is
            // built.
            OperMode = DataOperMode.Insert;
            this.actionAllCellToServer();
        }
        /// <summary>
        /// Deletes the selected dgFind row by its id. SelectedItem must be a DataRowView when this
        /// runs; dgFind_ContextMenuOpening and cm_Loaded keep the menu from showing without a
        /// selection. Only the id is sent, and the outcome comes back through ReivceDelete.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow curRow = (this.dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除该数据吗？删除后不可恢复！", "警告",
                MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.No)
            {
                return;
            }
            MenuItem mi = sender as MenuItem;
            DataModule.ClassMsg cmMsg = new DataModule.ClassMsg();
            cmMsg.cmd = DataModule.msgCommand.DeleteData;
            cmMsg.mtype = DataModule.msgType.SendRequest;
            cmMsg.source = this.GetType().Name;
            cmMsg.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_disease";

            cmMsg.aryList.Add(curRow["id"].ToString());
            Byte[] btRev = DataModule.Method.Method.GetBinaryFormatData(cmMsg);
            try
            {
                App.tcpClient.Send(btRev);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Any cell marked in dicCellErr blocks the save before the empty-value check runs.
        /// checkAllData returns a column name when a required value is missing, and an empty string
        /// otherwise.
        /// </summary>
        private Boolean checkLocalErr()
        {
            //本地错误验证
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            //空值验证
            string colName = dgNew.checkAllData();
            if (colName != "")
            {
                MessageBox.Show("\"" + colName + "\"" + "是必填项！");
                return false;
            }
            return true;
        }
        /// <summary>
        /// With no rows it resets OperMode, allows adding rows again and stops. Otherwise aryList
        /// carries one dictionary: "farmCode" maps to the farm code, and each row adds a key made
        /// of its {row, column} pairs for the columns in lstUnCheckClnIndex, with that row's values
        /// for those columns. Each row's key is a new List instance and compares by reference, so
        /// rows never collide as keys.
        /// </summary>
        private void actionAllCellToServer()
        {
            if (dtSourceNew.Rows.Count == 0)
            {
                this.OperMode = DataOperMode.None;
                this.dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            #region 数据发送到服务器端验证
            ArrayList aryParm = new ArrayList();
            List<int> lstUnCheckClnIndex = new List<int>();
            Dictionary<object, object> dicOut = new Dictionary<object, object>();
            dicOut.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                List<int[]> lstInt = new List<int[]>();
                Dictionary<String, String> dicInner = new Dictionary<string, string>();
                for (int j = 0; j < lstUnCheckClnIndex.Count; j++)
                {
                    int[] intAry = new int[2];
                    intAry[0] = i;
                    intAry[1] = lstUnCheckClnIndex[j];
                    lstInt.Add(intAry);
                    // The column must be a DataGridTextColumn because its Binding path is used as
                    // the DataTable column name. Any other column type aborts the send.
                    if (!(dgNew.Columns[lstUnCheckClnIndex[j]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    var colName = ((dgNew.Columns[lstUnCheckClnIndex[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicInner.Add(colName, dtSourceNew.Rows[i][colName].ToString());
                }
                dicOut.Add(lstInt, dicInner);
            }
            aryParm.Add(dicOut);
            ClassMsg cmMsg = new ClassMsg();
            cmMsg.cmd = msgCommand.InsertData;
            cmMsg.mtype = msgType.SendRequest;
            cmMsg.source = this.GetType().Name;
            cmMsg.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_disease";
            cmMsg.aryList = aryParm;
            // The entire entry table travels with the request alongside the parameter dictionary.
            cmMsg.tables.Add(dtSourceNew);
            Byte[] btRev = DataModule.Method.Method.GetBinaryFormatData(cmMsg);
            try
            {
                // The overlay opens before Send and is closed here only if Send throws. After a
                // successful send it stays open, and this method does not close it.
                this.operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(btRev);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
            #endregion
        }
        /// <summary>
        /// Each pair is {row, column} in dgNew. The matching cell is found and marked as an error.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] rcIndex = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, rcIndex[0], rcIndex[1]);
                actionDicCellErr(dgc, true, true);
            }
        }
        /// <summary>
        /// opc holds the dicCellErr entries whose key equals dgc, so it has zero or one entry.
        /// Marking an error paints a red border, clears repeatCheckOk and adds the cell only once.
        /// Clearing an error first drops the first matching pair from lstIntErr. Then, only if the
        /// cell was marked, it removes the border and the entry, and repeatCheckOk becomes true
        /// again once no marked cells remain.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            var opc = dicCellErr.Where(c => c.Key.Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                this.dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (opc.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                if (lstIntErr != null)
                {
                    CtrlsOper copInstance = new CtrlsOper();
                    int[] curIntAry = copInstance.GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int k = 0; k < lstIntErr.Count; k++)
                    {
                        if (App.compareArr(lstIntErr[k], curIntAry))
                        {
                            lstIntErr.RemoveAt(k);
                            break;
                        }
                    }
                }
                if (opc.Count != 0)
                {
                    dgc.BorderBrush = null;
                    dicCellErr.Remove(dgc);
                }
                if (dicCellErr.Count == 0)
                {
                    this.dgNew.repeatCheckOk = true;
                }
            }
        }
        /// <summary>
        /// 当DataGrid中的记录行发生变化时，清空dicCellErr中与之相关的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Compares the item of each marked cell with the item of the row being unloaded. At
            // most one entry is removed per call because of the break. Calling Remove and then
            // ElementAt(i) in the same pass is only safe because of that break.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                var element = dicCellErr.ElementAt(i).Key as DataGridCell;
                var curItem = e.Row.Item;
                DataGridCellInfo cellinfo = new DataGridCellInfo(element);
                if (cellinfo.Item == curItem)
                {
                    dicCellErr.Remove(dicCellErr.ElementAt(i).Key);
                    break;
                }
            }
            if (dicCellErr.Count == 0)
            {
                this.dgNew.repeatCheckOk = true;
            }
        }
        /// <summary>
        /// 自定义的加载 DataGrid 的右键菜单
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // Tag keeps the grid so cm_Loaded can find it. The delete item must stay at index 0
            // because cm_MouseMove reads Items[0]. App.contextMenuPower is applied after the items
            // are added.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);//设置为默认菜单
            contextMenu.Tag = dataGrid;
            contextMenu.MouseMove += new MouseEventHandler(cm_MouseMove);
            MenuItem mi1 = new MenuItem();
            mi1.Header = "删除";
            mi1.FontSize = 15;
            Image image = new Image();
            image.Source = (new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative)));
            mi1.Icon = image;
            mi1.Click += new RoutedEventHandler(btDel_Click);
            contextMenu.Items.Add(mi1);
            App.contextMenuPower(this, contextMenu);
            dataGrid.ContextMenu = contextMenu;
            contextMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        /// <summary>
        /// When the pointer is outside the menu bounds, the first item's icon is hidden and it gets
        /// the out-of-menu color. When the pointer is strictly inside, the icon is shown again. A
        /// point exactly on an edge, such as X == 0, matches neither branch and leaves the item as
        /// it was.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point p = Mouse.GetPosition(cm);
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                var mi1 = cm.Items[0] as MenuItem;
                Image img1 = mi1.Icon as Image;
                img1.Visibility = System.Windows.Visibility.Hidden;
                mi1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                return;
            }
            if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                var mi2 = cm.Items[0] as MenuItem;
                Image img2 = mi2.Icon as Image;
                img2.Visibility = System.Windows.Visibility.Visible;
                mi2.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// Every item is hidden when dgFind has no selection or the pointer is at Y 27 or less
        /// relative to the grid. Otherwise every item is shown.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            var dg = ((sender as ContextMenu).Tag as DataGrid);
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                var curMi = dg.ContextMenu.Items[i] as MenuItem;
                Point curPoint = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || curPoint.Y <= 27)
                {
                    curMi.Visibility = System.Windows.Visibility.Hidden;
                    continue;
                }
                curMi.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// The row under the pointer is selected first, so btDel_Click acts on the row that was
        /// right-clicked rather than on an earlier selection.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var dg = sender as DataGrid;
            Point curPoint = Mouse.GetPosition(dg);
            var dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, curPoint);
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }
            //如果没有选择行或者鼠标位于表头区域，则禁止弹出右键菜单
            if (dg.SelectedItem == null || curPoint.Y <= 40)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Filter values are sent as trimmed text, with an empty string for a blank field or no
        /// room choice. Paging, sort order and the export flag travel in ClassMsg fields, and the
        /// results arrive through ReivceSelect.
        /// </summary>
        private void FindData(int pageIndex,Boolean isExport=false)
        {
            DataModule.ClassMsg cmMsg = new DataModule.ClassMsg();
            cmMsg.cmd = DataModule.msgCommand.SelectData;
            cmMsg.mtype = DataModule.msgType.SendRequest;
            cmMsg.iTargetPageIndex = pageIndex;
            cmMsg.msgRltDisplay = false;
            cmMsg.displayDisabled = true;
            cmMsg.isExport = isExport;
            cmMsg.isManualQuery = true;
            cmMsg.orderByField = this.orderByField;
            cmMsg.orderDirection = this.orderDirection;
            cmMsg.source = this.GetType().Name;
            cmMsg.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_disease";
            Dictionary<String, String> dicParm = new Dictionary<string, string>();
            
            dicParm.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicParm.Add("batchNo", this.txtBatchNo.Text.Trim());
            dicParm.Add("checkDateStart", this.dpCheckDateStart.Text.Trim());
            dicParm.Add("checkDateEnd", this.dpCheckDateEnd.Text.Trim());
            dicParm.Add("roomNumber", this.cmbRoomNumber.SelectedValue == null ? "" : this.cmbRoomNumber.SelectedValue.ToString());
            cmMsg.aryList.Add(dicParm);

            Byte[] btRev = DataModule.Method.Method.GetBinaryFormatData(cmMsg);
            try
            {
                App.tcpClient.Send(btRev);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            isSelectClick = false;
        }

        /// <summary>
        /// iMaxPageCount starts at 1, so Next and Last stay on page 1 until it is raised. iCurrent
        /// is the page last requested by the paging buttons.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            this.FindData(1);
        }
        /// <summary>
        /// Moves back only from page 2 or later. For example, iCurrent 3 becomes 2 and page 2 is
        /// requested. The pre-decrement changes the value once.
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                iCurrent = --iCurrent;
                this.FindData(iCurrent);
            }
        }
        /// <summary>
        /// Moves forward only while below iMaxPageCount. For example, with 5 pages, iCurrent 4
        /// becomes 5 and no further.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                iCurrent = ++iCurrent;
                this.FindData(iCurrent);
            }
        }
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            this.FindData(iMaxPageCount);
        }
        /// <summary>
        /// The selected item's text is converted to an int page number. Selection changes made
        /// while isSelectClick is false send no query.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isSelectClick == false)
            {
                return;
            }
            ComboBox cmbPageGoTo = sender as ComboBox;
            if (cmbPageGoTo.SelectedItem != null)
            {
                this.FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        /// <summary>
        /// GetIndex is the row's position within the loaded page, so the numbering starts at 1 on
        /// every page.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// On failure the overlay is reopened with a duplicate-data message and stays open. A
        /// successful result does nothing here.
        /// </summary>
        public void exeAllCheckSuccessOper(Boolean isSuccess)
        {
            if (isSuccess == false)//处理重复性验证不合格的情况
            {
                this.operMessageBox(true,"数据有重复,保存失败！");
                return;
            }
        }

        /// <summary>
        /// The message, parent panel and grid position are copied on every call, so the overlay
        /// always uses the values captured in Page_Loaded.
        /// </summary>
        public void operMessageBox(Boolean isOpen, string msg = "")
        {
            this.bdMessageBox.msg = msg;
            this.bdMessageBox.spParent = spBG;
            this.bdMessageBox.clnCount = this.clnCount;
            this.bdMessageBox.rowCount = this.rowCount;
            if (isOpen)
            {
                this.bdMessageBox.openMessageBox();
            }
            else
            {
                this.bdMessageBox.closeMessageBox();
            }
        }

        /// <summary>
        /// The last highlighted dgFind row and its original background, restored on the next mouse
        /// move.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        /// <summary>
        /// The previous row is restored before the current row is highlighted. The current row's
        /// own brush is saved first so it can be put back later.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point curPoint = e.GetPosition(dgFind);
            var curDgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, curPoint);
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (curDgr != null)
            {
                scb = curDgr.Background as SolidColorBrush;
                curDgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = curDgr;
            }
        }
        /// <summary>
        /// The column is identified by the combo's SelectedValue binding path, so the combo must
        /// have that binding. Picking a room replaces the batch choices for the row with the
        /// batchNo values of unsettled App.dt_t_batchHistory rows in that room, ordered by
        /// createTime. Distinct on equal name/value pairs keeps ToDictionary from failing on
        /// repeated batch numbers. Every createTime must parse as a DateTime.
        /// </summary>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            Binding bindSync = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            string colName = bindSync.Path.Path;
            if (cmb.SelectedValue == null)
            {
                return;
            }
            if (colName == "roomNumber")
            {
                Dictionary<string, string> dicTemp = null;
                dicTemp = (from c in App.dt_t_batchHistory.AsEnumerable()
                           orderby DateTime.Parse(c.Field<string>("createTime"))
                           where c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString()
                           select new
                           {
                               name = c.Field<string>("batchNo"),
                               value = c.Field<string>("batchNo"),
                           }).Distinct().ToDictionary(k => k.value, v => v.name);
                dgNew.resetComboxItemSource("batchNo", dicTemp);
                return;
            }
        }
        /// <summary>
        /// A TextBox shown directly as cell content is made read-only as soon as its cell gets
        /// focus.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }
        /// <summary>
        /// Reads pigCount of the current dgNew row. For example, "0" or "12a" shows the message and
        /// returns false, and "5" returns true. The return value tells the grid whether the entry
        /// passed.
        /// </summary>
        private Boolean dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            string cellValue = dgNew.getCellValueFromBindField("pigCount");
            int pigCount;
            if (!int.TryParse(cellValue, out pigCount) || !(pigCount > 0))
            {
                MessageBox.Show("数量（头）必须大于零！");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Uses the same filters and sort as the current query, but asks for page 1 with isExport
        /// set.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }

        /// <summary>
        /// e.Handled stops the grid's own sort of the loaded page, and the server sorts instead.
        /// The direction sent is the one held before the toggle, and the toggle is shared by all
        /// columns. For example, clicking A sends desc, then clicking B sends asc. The clicked
        /// column must be a DataGridTextColumn.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            this.orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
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
