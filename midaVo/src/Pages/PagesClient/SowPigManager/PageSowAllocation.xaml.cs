/*
 * Handles a sow transfer page with two grids: dgFind queries saved transfers by date range, page
 * by page and sorted on the server, and dgNew takes new transfer rows, which are checked for
 * repeated ear codes before they are sent for insert. Every request is a ClassMsg that is
 * serialized and sent over App.tcpClient. Replies come in through the Reivce* methods, which queue
 * the matching handler on the page's Dispatcher; each handler passes the message, with this page,
 * to a new C_t_allocation. Error marks in dicCellErr and lstIntErr, OperMode, the paging counters
 * and the sort fields are shared between the grid events and those handlers. Page_Loaded has to
 * run first, because it creates both tables and the list of columns to check for repeats.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data;
using DataModule.Method;
using midaVo.Method;
using midaVo.Control.Client.SowPigManager;
using DataModule.Model.Client.SowPigManager;
using DataModule;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// PageSowAllocation.xaml 的交互逻辑
    /// </summary>
    public partial class PageSowAllocation : Page, InterNetMessage
    {
        //定义内部方法 将DataModule.ClassMsg类型的参数传入后封闭package消息
        //定义委托
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        //将指定的方法方到此委托变量中
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// 数据表 用于数据源绑定  临时表
        /// </summary>
        public DataTable dtSourceFind = null;
        /// <summary>
        /// Table behind dgNew. It starts as an empty copy of dtSourceFind's columns and holds the
        /// rows typed in before saving. actionAllCellToServerEarCode rewrites its roomNumber column
        /// in place before sending it.
        /// </summary>
        public DataTable dtSourceNew = null;
        //声明当前操作的DataGrid   默认是dgFind
        public string curDataGrid = null;
        //错误的行列索引 关联返回传值：错误索引
        public List<int[]> lstIntErr = null;
        //页面根网格所占的列数和行数
        private int clnCount;
        /// <summary>
        /// Set in Page_Loaded from the root Grid's attached Grid.Column and Grid.Row values. They
        /// are later used as the span for the backdrop spBG, for bdEditWindow and for the shared
        /// message box.
        /// </summary>
        private int rowCount;
        //鼠标操作执行修改时的当前执行修改的单元格
        public DataGridCell dgCurChkCell = null;
        //操作类型 新增修改删除
        public DataOperMode OperMode = DataOperMode.None;
        //通过后台返回值判断是否校验成功正确
        public bool blnCheckRlt = false;
        //单元格报重复错误集合
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        //各个单元格验证时 本地重复验证 各个重复验证之间只要有一个不为空 其他地方都不可编辑 索引为相应位置的行索引 值为重复判断的字段
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        //校验时文本框失去焦点,弹出信息提示 判断是否真实失去焦点,还是因为消息框的弹出而失去焦点
        public bool isSelectClick = true;
        //总页数
        public int iMaxPageCount = 1;
        //当前页码
        public int iCurrent = 1;
        public DataTable dtYard = null;

        //数据集合
        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        Dictionary<string, string> dicCmbSource3 = new Dictionary<string, string>();

        /// <summary>
        /// Row last highlighted by dgFind_MouseMove. Together with scb, it lets the next mouse move
        /// give that row back its earlier background.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;

        //构造函数 
        public PageSowAllocation()
        {
            // The delegates below are bound once, so each Reivce* method can queue the same
            // delegate instance on the dispatcher.
            InitializeComponent();
            //获取委托函数
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        #region 接收
        /// <summary>
        /// The reply is queued rather than handled at once, so Select runs later on the thread that
        /// owns this page, and this call returns without waiting. The four methods below follow the
        /// same pattern.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            //BeginInvoke在创建该控件的线程上异步执行指定的委托 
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

        #region 执行
        /// <summary>
        /// Each reply handler makes a fresh C_t_allocation and passes it this page along with the
        /// message. Any state needed between replies must therefore live on the page, not in that
        /// object.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_allocation().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_allocation().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_allocation().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_allocation().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_allocation().CheckRepeat(this, cmRecv);
        }
        #endregion

        #region 页面加载
        /// <summary>
        /// Grid setup runs only when App.addSourceToDic accepts this page. Maximizing and reading
        /// the root Grid values at the end run either way.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //唯一标识符
            if (App.addSourceToDic(this))
            {
                // The right-click menu on dgFind is attached only when App.contextMenuPower(this)
                // returns true.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }
                dgNew.sourceClassName = this.GetType().Name;
                dgNew.isSpaceEdit = true;
                //需要输入数据的字段
                List<string> lstField = new List<string>() { "单号", "调拨日期", "耳号", "调出场", "调入场", "调入耳号", "调入栋舍" };
                //需要检测重复的数据 用后台数据判断和前台判断
                lstRepeatCheck = new List<string>() { "耳号", "调入耳号" };
                //初始化修改界面
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.BoarPigManager.M_t_allocation()).Clone();
                // Both tables take their columns from the BoarPigManager M_t_allocation model,
                // cloned without rows. dtSourceNew is a separate table, so rows being entered
                // never show in the query grid.
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                dgNew.setReadOnlyColumn(new List<string>() { "单号", "调出栋舍", "调出栏位" });
                // One dictionary per combo column, in the same order as the names given to
                // setLstCmbCln and setLstCmbClnBind: the current farm, then the other farms, then
                // the room list.
                List<Dictionary<string, string>> ls = new List<Dictionary<string, string>>();
                DataTable dt = new DataTable();

                //获取登陆用户有权查看的所有猪场信息
                dt = App.getCurrentUserAllPigFarmCodeName();
                Dictionary<string, string> dicCurrentFarm = new Dictionary<string, string>();

                // Row 0 of App.dt_PigFarm is taken as the current farm here and in the requests
                // below. If that table is empty, this line throws.
                dicCurrentFarm.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString(), App.dt_PigFarm.Rows[0]["farmName"].ToString());
                ls.Add(dicCurrentFarm);

                Dictionary<string, string> dicOtherFarms = new Dictionary<string, string>();
                // Every permitted farm except the current one becomes a choice for 调入场. A farmCode
                // that appears twice in dt makes Dictionary.Add throw.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["farmCode"].ToString() == App.dt_PigFarm.Rows[0]["farmCode"].ToString())
                    { }
                    else
                        dicOtherFarms.Add(dt.Rows[i]["farmCode"].ToString(), dt.Rows[i]["farmName"].ToString());
                }
                ls.Add(dicOtherFarms);

                Dictionary<string, string> dicInRooms = new Dictionary<string, string>();
                // The room list for 调入栋舍 starts empty.
                ls.Add(dicInRooms);

                dgNew.setLstCmbCln(new List<string>() { "调出场", "调入场", "调入栋舍" });//设定下拉框列名
                dgNew.setLstCmbClnBind(new List<string>() { "farmCode", "inFarmCode", "inRoomNumber" });//设定下拉框列名对应的字段绑定名称
                dgNew.setComboxItemSource(ls);//设定下拉框的数据集
                // The columns registered for data checking are the same two columns that
                // dgNew_CellEditEnding checks for repeats.
                dgNew.setDataCheckColumn(lstRepeatCheck);

                dgNew.setInputColumn(lstField);
                dgNew.setLstDateClnBind(new List<string>() { "moveDate" });
                // Ear code columns are set to upper case. The checks in dgNew_CellEditEnding read
                // the text from the editing TextBox.
                dgNew.setToUperColumn(new List<string> { "耳号", "调入耳号" });
            }

            // This runs even when setup was skipped, so clnCount and rowCount are always set once
            // the page loads.
            CtrlsOper.MaxWindowClient(this);
            // These read the root Grid's attached column and row values, which then serve as span
            // counts. With no attached value, each is 0.
            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid);
        }
        #endregion

        #region New DataGrid button events
        /// <summary>
        /// 录入和返回按钮事件
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button's caption doubles as its mode. 录入 switches to the entry panel; any other
            // caption switches back to the query panel.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // A new order code is made each time entry starts. dgNew_InitializingNewItem
                // writes it into each new row, so the rows added in one entry session share it.
                strOrderCode = "DB" + Method.Method.getSerialNumber();
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else 
            {
                // Going back leaves the rows of dtSourceNew in place, so they show again the next
                // time entry starts.
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = "录入";
            }
        }
        /// <summary>
        /// 查询按钮事件
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";
            // A fresh query drops any column sort chosen earlier, goes back to descending and asks
            // for page 1.
            initOrderFieldAndOrderDirection();
            FindData(1, false);
        }

        /// <summary>
        /// Resets the sort state that FindData sends and that dgFind_Sorting flips.
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        /// <summary>
        /// 保存按钮事件
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            
            // Local problems stop the save before anything is sent. These are cells flagged in
            // dicCellErr or a required column left empty.
            if (!checkLocalErr())
            { 
                return;
            }

            // OperMode is Insert while the save request is out. dgNew_CellEditEnding sets it back
            // to None, and btEdit_Click sets it to Edit.
            OperMode = DataOperMode.Insert;
            //保存需满足 无重复数据
            actionAllCellToServerEarCode();
            
        }
        #endregion
        /// <summary>
        /// Builds an insert request from five dictionaries, one per field. Each is keyed by the
        /// field name plus the row index, so two rows give farmCode0 and farmCode1. The whole
        /// dtSourceNew table is sent with them.
        /// </summary>
        private void actionAllCellToServerEarCode()
        { 
            // With no rows, the mode goes back to None, adding rows is enabled again on dgNew and
            // nothing is sent.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            Dictionary<string, string> farmCodeCode = new Dictionary<string, string>();
            Dictionary<string, string> earCodeeCode = new Dictionary<string, string>();
            Dictionary<string, string> moveDateeCode = new Dictionary<string, string>();
            Dictionary<string, string> inFarmCodeCode = new Dictionary<string, string>();
            Dictionary<string, string> inearCodeCode = new Dictionary<string, string>();
            for (int i=0;i< dtSourceNew.Rows.Count;i++)
            {
                farmCodeCode.Add("farmCode" + i.ToString(), dtSourceNew.Rows[i]["farmCode"].ToString());
                earCodeeCode.Add("earCode" + i.ToString(), dtSourceNew.Rows[i]["earCode"].ToString());
                inFarmCodeCode.Add("inFarmCode" + i.ToString(), dtSourceNew.Rows[i]["inFarmCode"].ToString());
                inearCodeCode.Add("inearCode" + i.ToString(), dtSourceNew.Rows[i]["inearCode"].ToString());
                moveDateeCode.Add("moveDate" + i.ToString(), dtSourceNew.Rows[i]["moveDate"].ToString());
            }
            


            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_allocation";
            // The order of these adds fixes each dictionary's position in aryList: farmCode,
            // earCode, inFarmCode, inearCode, then moveDate. moveDate goes last even though it was
            // built third.
            cm.aryList.Add(farmCodeCode);
            cm.aryList.Add(earCodeeCode);
            cm.aryList.Add(inFarmCodeCode);
            cm.aryList.Add(inearCodeCode);

            cm.aryList.Add(moveDateeCode);
            // roomNumber is replaced through Method.getRoomNumberFromName in dtSourceNew itself,
            // after the dictionaries were filled. The replaced value stays in the table even if
            // the send then fails.
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                dtSourceNew.Rows[i]["roomNumber"] = Method.Method.getRoomNumberFromName(dtSourceNew.Rows[i]["roomNumber"].ToString());
            }
            cm.tables.Add(dtSourceNew);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cm);
            // The saving box opens before the send. On a send exception it is closed again and the
            // error is shown. After a successful send it stays open here.
            try
            {
                //创建的所有实例共享静态成员
                operMessageBox(true, "数据正在保存中...");
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
        }
        #region 编辑界面按钮事件
        /// <summary>
        /// Hides the backdrop and the edit window without clearing the edit fields.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        /// <summary>
        /// 修改按钮事件
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btnUpdate = sender as ToggleButton;
            if (btnUpdate.Tag != null)//如果自定义的标签属性不为空 说明有重复
            {
                MessageBox.Show("名称有重复！");
                return;
            }

            // Sends an edit request for the row shown in the edit window. The id comes from
            // bdEditWindow.Tag, set by btEdit_Click. mark is sent as the check box state's text,
            // True or False.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("name", txtName.Text.Trim());
            dic.Add("capacity", txtCapacity.Text.Trim());
            dic.Add("manager", txtManager.Text.Trim());
            dic.Add("mark", chkMark.IsChecked.Value.ToString());
            cm.aryList.Add(dic);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 右键菜单删除编辑
        /// <summary>
        /// 删除按钮事件
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // This expects a selected row. cm_Loaded hides the items, and
            // dgFind_ContextMenuOpening cancels opening, when SelectedItem is null.
            DataRow dr = ((DataRowView)dgFind.SelectedItem).Row;

            // Any answer other than Yes returns without sending.
            if (!(MessageBox.Show("确定删除单据 " + dr["orderCode"].ToString() + " 吗？将删除该单据相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes))
                return;

            MenuItem btn = sender as MenuItem;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_allocation";
            // Only the row's id, as a string, goes into aryList.
            cm.aryList.Add(dr["id"].ToString());

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 编辑按钮事件
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Copies the selected row into a one-row clone, so the edit fields read from a
            // detached copy. It then stretches the black backdrop and the edit border over the
            // page, using the root Grid counts.
            OperMode = DataOperMode.Edit;
            DataRow dr = ((DataRowView)dgFind.SelectedItem).Row;

            DataTable dt = ((DataView)dgFind.ItemsSource).Table.Clone();
            dt.ImportRow(dr);
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            // The row id is kept in bdEditWindow.Tag for btnUpdate_Click. txtName.Tag keeps the
            // original name, so txtName_LostFocus skips the repeat check while the name is
            // unchanged.
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
            txtName.Text = dt.Rows[0]["name"].ToString();
            txtName.Tag = dt.Rows[0]["name"].ToString();
            txtType.Text = dt.Rows[0]["yardType"].ToString();
            txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            txtManager.Text = dt.Rows[0]["manager"].ToString();
            // The box is checked only when the stored text is exactly 启用.
            chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }
        #endregion


        #region 插入 保存
        /// <summary>
        /// 检查本次录入中是否存在错误
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // Any entry in dicCellErr is reported as an ear code repeat, whichever column it came
            // from.
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("耳号不能重复！");
                return false;
            }

            // A non-empty result names a required column that was left empty, and it is shown in
            // the message. An empty string lets the save go on.
            string culName = dgNew.checkAllData();

            if (culName != "")
            {
                MessageBox.Show("\""+culName + "\"是必填项！");
                return false;
            }

            return true;
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void save()
        {
            // Sends dtSourceNew itself as the only aryList item, not the five dictionaries that
            // actionAllCellToServerEarCode builds. It is called from exeAllCheckSuccessOper once
            // checking succeeds, and it resets OperMode first.
            OperMode = DataOperMode.None;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = GetType().Name;
            cm.msgRltDisplay = false;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_allocation";
            cm.aryList.Add(dtSourceNew);
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 根据集合设置单元格错误
        /// 当光标选中验证失败后的dgNew或在本地验证失败后调用
        /// </summary>
        /// <param name="lstInt"></param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each int[] holds a row index then a column index in dgNew. Every cell found is
            // marked as an error that came from the server.
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] needSetRowColumn = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, needSetRowColumn[0], needSetRowColumn[1]);
                actionDicCellErr(dgc, true, true);
            }
        }
        /// <summary>
        /// Marking paints a red border, sets dgNew.repeatCheckOk to false and adds the cell to
        /// dicCellErr once. Clearing first removes the cell's index pair from lstIntErr. It then
        /// drops the cell from dicCellErr if listed. A server-marked cell is cleared only when no
        /// local repeat group for its field still holds its row.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            //查询当前操作的dgc 是否已存在在dicCellErr中
            var chk = from c in dicCellErr
                      where c.Key.Equals(dgc)
                      select c;
            // Keys are compared with Equals, so a match means this same cell object, and rs holds
            // zero or one entry.
            Dictionary<object, string> rs = chk.ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                // The tag is set only here. Clearing later checks the isFromServerRltExc argument,
                // not this tag.
                if (isFromServerRltExc)
                {
                    dgc.Tag = "FromServerRltExc";
                }
                if (rs.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                // Only the first matching pair is removed, then the loop stops, so a pair listed
                // twice keeps one copy.
                if (lstIntErr != null)
                {
                    int[] curCellRowColIdx = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], curCellRowColIdx))
                        {
                            lstIntErr.RemoveAt(i);//删除较验错误的索引集合
                            break;
                        }
                    }
                }

                if (rs.Count != 0)//如果此“更改的单元格”已经存在
                {
                    if (isFromServerRltExc)
                    {
                        // The row index and the bound field name are matched against
                        // lstLocalRepeatDicFieldRowIndex entries, which map a field to a row
                        // index. Example: a cell in row 2 bound to earCode keeps its mark while an
                        // entry holds key earCode with value 2.
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;

                        IEnumerable<Dictionary<string, int>> chk1 = from c in lstLocalRepeatDicFieldRowIndex
                                                                    where c.ContainsKey(field) && c.ContainsValue(iRowIndex)
                                                                    select c;
                        //若该单元格的重复整个是有个字段相同，则清除该单元格的重复标记，否则不清除（继续保留）
                        if (chk1.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }
                }
                // repeatCheckOk becomes true again only when no cell at all is left flagged.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        //各个单元格的值是否重复检查字段
        private List<string> lstRepeatCheck = null;

        /// <summary>
        /// 具体单元格的重复性判断  以“耳号”列为主  结束编辑后文本值没改变 - 本身也算
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Any finished edit resets OperMode to None. Only columns named in lstRepeatCheck go
            // on, and blank text is ignored. A local repeat check against dtSourceNew runs first.
            // A server check is then sent whatever the local result: checkEarCodeOut for 耳号 with
            // the current farm, or checkEarCodeIn for 调入耳号.
            OperMode = DataOperMode.None;
            // Columns are matched by header text, so a renamed header drops out of checking.
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }

            string field = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

            // The cell comes from the editing element's parent. The text is read from the editing
            // TextBox while the edit is ending, so the check sees the new value.
            DataGridCell dgc = (e.EditingElement.Parent as DataGridCell);
            string curContent = (e.EditingElement as TextBox).Text;
            // Only spaces count as blank. A value of only spaces is skipped; other whitespace is
            // checked.
            if (curContent.Replace(" ", "") == "")
            {
                return;
            }
            // Stored in the public field dgCurChkCell before any request is sent.
            dgCurChkCell = dgc;
            // dicCellErr and the repeat groups are passed by ref, so the local check can add or
            // remove entries in both.
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
                dgNew.repeatCheckOk = false; //若本地验证不通过，则performClick中的基类后台验证不能执行。


            if (e.Column.Header.ToString() == "耳号")
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dic.Add("earCode", curContent);
                ClassMsg cm = new ClassMsg();
                cm.methodName = "checkEarCodeOut";
                cm.cmd = msgCommand.CheckRepeat;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.msgRltDisplay = false;
                cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_allocation";

                cm.aryList.Add(dic);

                byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bySend);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            if (e.Column.Header.ToString() == "调入耳号")
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // For 调入耳号 the farm is read from the inFarmCode cell in dgNew, not from the
                // current farm.
                dic.Add("farmCode", dgNew.getCellValueFromBindField("inFarmCode", true));
                dic.Add("earCode", curContent);
                ClassMsg cm = new ClassMsg();
                cm.methodName = "checkEarCodeIn";
                cm.cmd = msgCommand.CheckRepeat;
                cm.mtype = msgType.SendRequest;
                cm.msgRltDisplay = false;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_allocation";

                cm.aryList.Add(dic);

                byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bySend);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// When a row leaves dgNew, each flagged cell of that row is checked again. The index steps
        /// back after each recheck, so that once an entry drops out of dicCellErr, the entry that
        /// moved into its slot is not skipped.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // NamedObject is the type of the grid's placeholder row for new items. It holds no
            // data, so nothing is checked.
            if (e.Row.Item.GetType().Name == "NamedObject") //双击该行进入可编辑状态且不离开状态 该类型存在
                return;

            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgCellInfo = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgCellInfo.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    i--;
                }
            }
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

        #endregion

        /// <summary>
        /// Only hides the backdrop and the edit border. The fields keep their values until
        /// btEdit_Click fills them again.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }

        #region 右键菜单

        /// <summary>
        /// 给dataGrid加入右键菜单
        /// </summary>
        /// <param name="dataGrid">DataGrid名称</param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // Builds the grid's menu in the DefaultContextMenu style. The grid is kept in Tag so
            // cm_Loaded can find it. Each item gets a relative icon path and a click handler, and
            // App.contextMenuPower(this, cm) receives the built menu.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);

            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            //编辑菜单
            MenuItem btn = new MenuItem();
            btn.Header = "编辑";
            btn.FontSize = 15;
            btn.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            btn.Click += new RoutedEventHandler(btEdit_Click);
            //删除菜单
            MenuItem btn1 = new MenuItem();
            btn1.Header = "删除";
            btn1.FontSize = 15;
            btn1.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            btn1.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(btn1);

            //设置菜单权限
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        /// <summary>
        /// Only the first item reacts. Outside the menu bounds its icon is hidden and its text
        /// takes App.MouseOutOfMenuForeColor. Strictly inside, the icon shows with
        /// App.MouseInMenuForeDisableCmdColor. A point exactly on an edge matches neither branch.
        /// Bounds come from the Width and Height properties, not the rendered size.
        /// </summary>
        void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = (ContextMenu)sender;
            //获取鼠标位置
            Point cp = Mouse.GetPosition(cm);
            if (cp.X > cm.Width || cp.X < 0 || cp.Y > cm.Height || cp.Y < 0)
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Hidden;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (cp.X < cm.Width && cp.X > 0 && cp.Y < cm.Height && cp.Y > 0)
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        //菜单弹出
        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Every item is hidden when no row is selected or when the pointer is within 27 units
            // of the grid's top; otherwise every item is shown. The position is read when the menu
            // loads.
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point cp = Mouse.GetPosition(dg);

                if (dg.SelectedItem == null || cp.Y <= 27)
                {
                    mi.Visibility = Visibility.Hidden;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion


        //查询事件
        private void dgFind_ContextMenuOpening(Object sender, ContextMenuEventArgs e)
        {
            // The row under the pointer is selected before the menu opens, so btDel_Click and
            // btEdit_Click act on the right-clicked row. Opening is cancelled when nothing is
            // selected or the point is within 40 units of the top. cm_Loaded uses 27 instead.
            DataGrid activeDataGrid = sender as DataGrid;
            Point ptActiveDataGrid = Mouse.GetPosition(activeDataGrid);
            DataGridRow dr = TreeHelper.FindPointProperty<DataGridRow>(activeDataGrid, ptActiveDataGrid);
            DataGridRow drCurr = dr;
            CtrlsOper co = new CtrlsOper();
            co.SetContextMenuHeight(activeDataGrid.ContextMenu);
            if (dr != null)
            {
                drCurr.IsSelected = true;
            }
            if (activeDataGrid.SelectedItem == null || ptActiveDataGrid.Y <= 40)
                e.Handled = true;
        }
        /// <summary>
        /// Both dates empty means no date filter. Both set must be in order: a start later than the
        /// end is refused. One date alone is refused. The select request carries the page, the
        /// current sort and the isExport flag.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            if (dpMoveDateStart.Text.Trim() == "" && dpMoveDateEnd.Text.Trim() == "")
            { }
            else if (dpMoveDateStart.Text.Trim() != "" && dpMoveDateEnd.Text.Trim() != "")
            {
                if (Convert.ToDateTime(dpMoveDateStart.Text) > Convert.ToDateTime(dpMoveDateEnd.Text))
                {
                    MessageBox.Show("开始日期不能大于结束日期！");
                    return;
                }
            }
            else
            {
                MessageBox.Show("起止日期必须同时选择！");
                return;
            }
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport;
            cm.isManualQuery = true;
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_allocation";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The current farm and gender 母 are sent on every query. Dates go as yyyy-MM-dd, or as
            // empty strings.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("gender", "母");
            dic.Add("moveDateStart", (dpMoveDateStart.Text.Trim() != "") ? Convert.ToDateTime(dpMoveDateStart.Text.Trim()).ToString("yyyy-MM-dd") : "");
            dic.Add("moveDateEnd", (dpMoveDateEnd.Text.Trim() != "") ? Convert.ToDateTime(dpMoveDateEnd.Text.Trim()).ToString("yyyy-MM-dd") : "");
            cm.aryList.Add(dic);

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Set false after every query attempt, including failed sends, so cmbPageGoTo changes
            // are ignored until it is set true again.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1, false);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The pre-decrement moves iCurrent before the query. At page 1 nothing is sent.
            if (iCurrent > 1)
                FindData(--iCurrent, false);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Example: iCurrent 3 with iMaxPageCount 5 becomes 4, and page 4 is requested. On the
            // last page nothing is sent.
            if (iCurrent < iMaxPageCount)
                FindData(++iCurrent, false);
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // iMaxPageCount starts at 1, so until it is changed this asks for page 1.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount, false);
        }

        /// <summary>
        /// The selected item's text is parsed as a page number. iCurrent is not updated here.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
                return;//页面初始化时 该控件会自动执行 触发事件

            if (cmbPageGoTo.SelectedItem != null)
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()), false);
        }

        /// <summary>
        /// Skips blank names and a name equal to the original kept in Tag. Otherwise it asks
        /// App.checkRepeatData to check farm plus name, addressed to C_t_boarPig.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtName = sender as TextBox;
            if (txtName.Text.Replace(" ", "") == "" || txtName.Text == txtName.Tag.ToString())
                return;

            ArrayList lst = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", txtName.Text);
            lst.Add(dic);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig", lst);
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The row header shows a 1-based index, so the row at index 0 shows 1.
            e.Row.Header = (e.Row.GetIndex() + 1);
        }
        /// <summary>
        /// On success the message box shows progress and save() sends the table. On failure the box
        /// stays open with the failure text rather than closing.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
                operMessageBox(true, "校验成功，数据正在保存...");
                save();
                return;
            }
            operMessageBox(true, "数据有重复,保存失败！");
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // First gives the last highlighted row back its saved brush. It then saves the current
            // row's brush in scb and paints the row with App.MouseRowBackColor. With no row under
            // the pointer, dgrPre stays set, so later moves restore that row again.
            Point ptFather = e.GetPosition(dgFind);
            DataGridRow dr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, ptFather);
            DataGridRow drCurr = dr;

            if (dgrPre != null)
                dgrPre.Background = scb;
            if (dr != null)
            {
                scb = drCurr.Background as SolidColorBrush;
                drCurr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = drCurr;
            }
        }

        /// <summary>
        /// Each call refreshes the box's text, backdrop and span before opening or closing it.
        /// Closing passes an empty text by default.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            bd000MessageBox.msg = msg;
            bd000MessageBox.spParent = spBG;
            bd000MessageBox.clnCount = clnCount;
            bd000MessageBox.rowCount = rowCount;
            if (isOpen)
                bd000MessageBox.openMessageBox();
            else
                bd000MessageBox.closeMessageBox();
        }

        private void dgNew_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        private void cmDepartureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            // The cell in column 2 of the current position is given the order code for display.
            // Setting orderCode on the new DataRowView stores the same value in dtSourceNew.
            DataGridCell dgc = DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);
            if (dgc.Content is TextBlock)
                (dgc.Content as TextBlock).Text = strOrderCode;
            ((DataRowView)e.NewItem)["orderCode"] = strOrderCode;
        }
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // A cell whose content is a TextBox becomes read-only as soon as it gets focus.
            DataGridCell dataGridCell = sender as DataGridCell;
            if (dataGridCell.Content is TextBox)
                (dataGridCell.Content as TextBox).IsReadOnly = true;
        }
        private String strOrderCode = "";
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export reuses FindData with page 1 and isExport set, so the same date checks and
            // sort apply.
            FindData(1,true);
        }
        /// <summary>
        /// Bound field of the last sorted column. It is empty after a fresh query.
        /// </summary>
        private String orderByField = "";
        private String orderDirection = "desc";
        /// <summary>
        /// Direction the next sort click will send. It flips after each click, whichever column is
        /// clicked.
        /// </summary>
        private String orderSortColumnDirection = "desc";
        /// <summary>
        /// The grid's own sorting is suppressed. The clicked column's bound field and the pending
        /// direction go into a page-1 query, then the pending direction flips. Example: the first
        /// click sends desc, and the next click, on any column, sends asc.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1, false);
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
