/*
 * Drives a commercial pig stock-count page that has two grids. dgFind shows stored counts that are
 * queried page by page from the server. dgNew is where new counts are typed in and saved as one
 * batch. Every request is a ClassMsg that is serialized and sent over App.tcpClient. Replies come
 * back through the Reivce* methods, which pass them to the UI thread and then hand the page to a
 * new C_t_commercialInventory so it can fill the tables, paging fields and error state. Duplicate
 * checking is shared through dicCellErr, lstIntErr and dgNew.repeatCheckOk: cells are marked by
 * local checks or by server replies, and a batch can only be submitted once dicCellErr is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.PigFarmSet;
using midaVo.Control;
using DataModule.Model.Client.GoodsPigManager;
using midaVo.Method;
using System.Windows.Input;
using System.Data.SqlClient;
using NPOI.SS.Util;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using midaVo.Control.Client.GoodsPigManager;
using System.ComponentModel;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    /// <summary>
    /// PageCommercialInventory.xaml 的交互逻辑
    /// </summary>
    public partial class PageCommercialInventory : Page, InterNetMessage
    {
        // 存储单元格样式
        public DataGridCell dgCurChkCell = null;

        // 操作数据库时 委托消息返回方法
        public HandlerSelect mothedSelect;
        /// <summary>
        /// Each handler delegate is bound in the constructor. The Reivce* methods can only forward
        /// replies once these are set.
        /// </summary>
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        // 数据列表
        public DataTable dtSourceFind;
        /// <summary>
        /// Empty entry table with the same columns and default values as dtSourceFind. It is bound
        /// to dgNew, and the whole table is sent to the server when the user saves.
        /// </summary>
        public DataTable dtSourceNew;
        // 新数据录入的当前表格
        public string curDataGrid;
        // 网络验证重复项错误 前台单元格标注
        public List<int[]> lstIntErr;
        /// <summary>
        /// Set to Insert just before a batch save. Set to Edit when the edit panel opens. Set back
        /// to None when entry starts, when a cell edit ends, or when there is nothing to save.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;

        // 所有需要 "验重返回" 的数据集合
        private List<string> lstRepeatCheck;

        /// <summary>
        ///  记录本地重复的单元格
        ///  key: DataGridCell对象
        ///  value: 存储验证重复时的错误类型 {1:本地 空;2:本地 重复;3:服务端 重复}
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Passed by reference to App.localRepeatCheck together with dicCellErr, so the local
        /// duplicate check can keep its own per-field row index between edits.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Starts true. FindData clears it after every request. While it is false,
        /// cmbPageGoTo_SelectionChanged ignores selection changes, so refilling the page list does
        /// not start a second query.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Upper bound for btnNext_Click and the target of btnLast_Click. iCurrent moves between 1
        /// and this value.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        /// <summary>
        /// Column and row values read from the page's root Grid in Page_Loaded. They are used as
        /// the span of the dimming panel, the edit window and the message box.
        /// </summary>
        private int clnCount;
        private int rowCount;
        /// <summary>
        /// Batch mode read from the farm configuration. When it is 1, the batch list comes from
        /// unsettled batch history for the chosen room; any other value uses the general goods-pig
        /// batch types.
        /// </summary>
        private int batchType;

        #region 界面初始化
        /// <summary>
        /// Wraps each handler in its delegate so the Reivce* methods can queue them through the
        /// Dispatcher.
        /// </summary>
        public PageCommercialInventory()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // Dispatcher.BeginInvoke queues the handler on the page's UI thread and returns
            // without waiting. The handler can then touch controls even when the reply arrives on
            // another thread.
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

        public void Select(ClassMsg cmRecv)
        {
            // A new C_t_commercialInventory is created for each reply, and the page is passed in
            // so it can update the tables, paging fields and controls directly. The same pattern
            // is used for Insert, Edit, Delete and CheckRepeat below.
            new C_t_commercialInventory().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_commercialInventory().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_commercialInventory().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_commercialInventory().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_commercialInventory().CheckRepeat(this, cmRecv);
        }
        /// <summary>
        /// 页面加载时动态绑定查找DataGrid的右键菜单事件（编辑 删除）
        /// 页面加载时初始化 当前用户信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // 检测网络 若不通 则关闭当前页面
            if (App.addSourceToDic(this, false))
            {
                // The context menu is attached only when App.contextMenuPower allows it for this
                // page; otherwise dgFind has no right-click menu.
                if (App.contextMenuPower(this))
                { LoadContextMenu(dgFind); }

                // 必须添加该项 否则不知道数据集合所属表格
                dgNew.sourceClassName = GetType().Name;

                // Builds an empty table whose columns come from the M_t_commercialInventory model.
                // Clone keeps the schema and drops any rows. Reading Rows[0] of App.dt_PigFarm
                // throws if no farm is loaded.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<M_t_commercialInventory>(new M_t_commercialInventory()).Clone();
                this.dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // The count columns default to "0", so a freshly added row passes the integer
                // check in btnSave_Click until the user changes it.
                this.dtSourceFind.Columns["liveCount"].DefaultValue = "0";
                this.dtSourceFind.Columns["inventoryCount"].DefaultValue = "0";
                this.dtSourceFind.Columns["differenceCount"].DefaultValue = "0";
                // Copy of the still-empty find table, so both grids share one schema and the same
                // defaults but hold separate rows.
                dtSourceNew = dtSourceFind.Copy();

                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                this.batchType = midaVo.Method.Method.getBatchTypeFromFarmConfig();
                // Entry columns are picked by header text. The two combo columns are listed in the
                // same order as their bound fields in the next call, so the headers and fields
                // pair up by position.
                List<string> lstShowColumn = new List<string> { "盘点日期","栋舍", "阶段/批号", "盘点数" };
                dgNew.setLstCmbCln(new List<string> { "栋舍", "阶段/批号" });
                dgNew.setLstCmbClnBind(new List<string> { "roomNumber","batchNo" });

                dgNew.setInputColumn(lstShowColumn);
                dgNew.setLstDateClnBind(new List<string> {"inventoryDate" });
                dgNew.setReadOnlyColumn(new List<string> { "当日统计数", "盘点差异"});

                // Fills the combo sources after the combo columns are declared above.
                getBatchHistory();
            }
            // Runs whether or not the source check passed.
            CtrlsOper.MaxWindowClient(this);
            this.clnCount = Grid.GetColumn(this.Content as Grid);
            this.rowCount = Grid.GetRow(this.Content as Grid);
            dgNew.isSpaceEdit = true;
        }

        /// <summary>
        /// 刷新单元格下拉框
        /// </summary>
        public void refreshComboBoxSource()
        {
            // Does nothing when dgNew has no current row.
            if (dgNew.Items.CurrentPosition < 0)
            { return; }
            Dictionary<string, string> dicYard = new Dictionary<string, string>();
            Dictionary<string, string> dicBat = new Dictionary<string, string>();
            // Only yards of the five listed yardType codes are offered. ToDictionary throws
            // ArgumentException if two of those yards share a roomNumber.
            dicYard = App.dt_t_yard.AsEnumerable().Where(c =>
                c.Field<string>("yardType") == "by" ||
                c.Field<string>("yardType") == "yf" ||
                c.Field<string>("yardType") == "cz" ||
                c.Field<string>("yardType") == "hb" ||
                c.Field<string>("yardType") == "ph"
           ).Select(c => new { k = c.Field<string>("roomNumber"), v = c.Field<string>("name") }).ToDictionary(k => k.k, v => v.v);
            dgNew.resetComboxItemSource("roomNumber", dicYard);
            // The batch column is reset to an empty list here. It is refilled in
            // dgNew_ComboBoxSelectChangeEvent once a room is picked.
            dgNew.resetComboxItemSource("batchNo", dicBat);
        }

        /// <summary>
        /// Builds the same yard dictionary as refreshComboBoxSource. The list order matters: the
        /// room source comes first and the empty batch source second, matching the combo columns
        /// set in Page_Loaded.
        /// </summary>
        private void getBatchHistory()
        { 
            List<Dictionary<string, string>> lstSource = new List<Dictionary<string, string>>();
            Dictionary<string, string> dicYard = new Dictionary<string, string>();
            Dictionary<string, string> dicBat = new Dictionary<string, string>();

            dicYard = App.dt_t_yard.AsEnumerable().Where(c=>
                c.Field<string>("yardType") == "by" ||
                c.Field<string>("yardType") == "yf" ||
                c.Field<string>("yardType") == "cz" ||
                c.Field<string>("yardType") == "hb" ||
                c.Field<string>("yardType") == "ph"
                ).Select(c => new { k = c.Field<string>("roomNumber"), v = c.Field<string>("name") }).ToDictionary(k => k.k, v => v.v);
          
            lstSource.Add(dicYard);
            lstSource.Add(dicBat);
            dgNew.setComboxItemSource(lstSource);
            // The search combo gets the rooms with a blank entry first, so the search can be left
            // unfiltered by room.
            cmbRoomNumber.ItemsSource = midaVo.Method.Method.getSpaceFirstAtDictionary(dicYard);
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";
        }

        #endregion

        #region 窗体控件事件
        /// <summary>
        ///  显示录入窗体   切换按钮标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button text doubles as the mode flag. "录入" switches to entry and shows "返回"; any
            // other text goes back to search.
            if (this.btnNew.Content.ToString() == "录入")
            {
                this.curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                this.btnNew.Content = "返回";
                this.OperMode = DataOperMode.None;
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;
                // The entry grid is rebound before editing starts, so the last row opens in edit
                // mode on the current dtSourceNew.
                this.dgNew.startEditLastRow();
            }
            else
            {
                this.curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                this.btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// 回到查找界面 查找数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            this.btnNew.Content = "录入";
            // The sort is reset first, so a plain search always goes back to the default
            // descending order with no sort field, starting at page 1.
            this.initOrderFieldAndOrderDirection();

            FindData(1);
        }

        /// <summary>
        /// Clears the sort field and sets both the sent direction and the next toggle direction to
        /// "desc", which is the state dgFind_Sorting starts from.
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            this.orderByField = "";
            this.orderDirection = "desc";
            this.orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// 验证本地重复 或 服务重复列表的值
        /// 进行保存 提交服务端
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Every row must have an inventoryCount that parses as a non-negative int. For
            // example, if the third row holds "-5", the loop reports row 3 and stops. A blank or
            // non-numeric value makes int.Parse throw, and the catch shows a general message
            // instead. Either way nothing is sent.
            for (int i = 0; i < this.dtSourceNew.Rows.Count; i ++)
            {
                try
                {
                    if (int.Parse(this.dtSourceNew.Rows[i]["inventoryCount"].ToString()) < 0)
                    { MessageBox.Show("第 "+(i+1).ToString() + " 行盘点数不能为负！"); return; }
                }
                catch (Exception e1)
                {
                    MessageBox.Show("盘点数无法识别的数字！");
                    return;
                }
                
            }

            // Local duplicate and required-field checks run only after every count has passed.
            if (!this.checkLocalErr())
            { return; }

            // OperMode is set before sending, so the reply handler sees an Insert in progress.
            this.OperMode = DataOperMode.Insert;
            this.actionAllCellToServer();
        }

        /// <summary>
        /// 编辑界面 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.finishEdit();
        }

        /// <summary>
        /// 编辑界面 确定按钮  提交服务端保存编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the pressed button is treated as a pending duplicate and blocks
            // the save.
            ToggleButton btnSave = sender as ToggleButton;

            //验重不通过 禁止保存
            if (btnSave.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }

            //列值有空 禁止保存
            if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }

            //通知服务端 修改该条记录
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = GetType().Name;
            cm.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";

            Dictionary<string, string> dicPar = new Dictionary<string, string>();
            // The record id comes from bdEditWindow.Tag, which btEdit_Click set when the panel
            // opened. The remaining fields are taken from the panel's text boxes and check box.
            dicPar.Add("id", this.bdEditWindow.Tag.ToString());
            dicPar.Add("name", txtName.Text.Trim());
            dicPar.Add("capacity", txtCapacity.Text.Trim());
            dicPar.Add("manager", txtManager.Text.Trim());
            dicPar.Add("mark", chkMark.IsChecked.Value.ToString());
            dicPar.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dicPar);

            //序列化
            byte[] arrrayMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            // If sending fails, the panel stays open and only the error text is shown.
            try
            {
                App.tcpClient.Send(arrrayMsg);
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        /// <summary>
        /// 右键删除事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Anything other than Yes cancels, so nothing is sent.
            if (MessageBox.Show("确定删除该数据吗？删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            { return; }

            MenuItem mi = sender as MenuItem;

            // Assumes a row is selected. The menu's items are hidden when dgFind has no selection,
            // and the menu is kept from opening then.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialInventory";
            // Only the row id is sent. dgFind is not changed here; any refresh depends on the
            // delete reply.
            cm.aryList.Add(dr["id"].ToString());

            //序列化
            byte[] arrrayMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(arrrayMsg);
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        /// <summary>
        /// 右键编辑事件 显示编辑界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Marks the page as editing before the panel is shown.
            this.OperMode = DataOperMode.Edit;

            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            // Clone plus ImportRow copies the selected row into a detached table with the same
            // columns, so the panel reads from a copy and not from the bound row.
            DataTable dt = (this.dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(dr);


            //设置模糊
            spBG.Background = Brushes.Black;
            // The dimming panel and edit window span clnCount columns and rowCount rows, the
            // values read in Page_Loaded.
            Grid.SetColumnSpan(this.spBG, this.clnCount);
            Grid.SetRowSpan(this.spBG, this.rowCount);
            this.spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(this.bdEditWindow, this.clnCount);
            Grid.SetRowSpan(this.bdEditWindow, this.rowCount);
            this.bdEditWindow.Visibility = Visibility.Visible;

            //设置可编辑部分
            this.bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
            this.txtName.Text = dt.Rows[0]["name"].ToString();
            // The original name is kept in the Tag. txtName_LostFocus compares against it and
            // skips the server check while the name is unchanged.
            this.txtName.Tag = dt.Rows[0]["name"].ToString();//用于失去焦点 水塘名称是否更改的比较
            this.txtType.Text = dt.Rows[0]["yardType"].ToString();
            this.txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            this.txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            this.txtManager.Text = dt.Rows[0]["manager"].ToString();
            // Only the exact text "启用" checks the box; any other value leaves it cleared.
            this.chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用"? true : false;
        }
        #endregion

        #region 数据操作 核心方法
        /// <summary>
        /// 本地验证录入项 重复性 是否为空
        /// </summary>
        private bool checkLocalErr()
        {
            // Any entry in dicCellErr, whether from a local or a server check, blocks the save
            // before required fields are looked at.
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            else
            {
                // An empty string means every required cell is filled. Otherwise the returned text
                // is shown as the name of the missing column.
                string requiredColumn = this.dgNew.checkAllData();
                if (requiredColumn != "")
                {
                    MessageBox.Show("\"" + requiredColumn + "\"是必填项！");
                    return false;
                }

            }
            return true;
        }


        /// <summary>
        /// 验证入口
        /// 检验所有单元格  
        /// 1、非本地错误
        /// 2、非验证重复项重复
        /// 以上满足 才向集合添加检验的数据
        /// </summary>
        private void actionAllCellToServer()
        {
            // With no rows the save is cancelled: OperMode goes back to None and row adding is
            // re-enabled, so the user can keep typing.
            if (this.dtSourceNew.Rows.Count == 0)
            {
                this.OperMode = DataOperMode.None;
                this.dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            ArrayList aryListQueryPar = new ArrayList();
            //查询的关联参数
            List<int> lstInt = new List<int>();
            // The first entry is farmCode. After that, each data row adds one entry keyed by a new
            // list of [row, column] pairs, mapped to that row's field values. Because every key is
            // a new list object, the keys never collide.
            Dictionary<object, object> dicPar = new Dictionary<object, object>();
            dicPar.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            //将多列 组成相应行 转化为验证条件 放入集合

            for (int i = 0; i < dtSourceNew.Rows.Count; i ++) //遍历行
            {
                List<int[]> lstForDagaCell = new List<int[]>();
                Dictionary<string, string> dicRow = new Dictionary<string, string>();
                for (int j = 0; j < lstInt.Count; j++) //每行 的多列组合
                {
                    int[] arrIntForDataGrid = new int[2];
                    arrIntForDataGrid[0] = i;
                    arrIntForDataGrid[1] = lstInt[j];

                    lstForDagaCell.Add(arrIntForDataGrid);

                    // Only text columns can be read through their binding path. Any other column
                    // type stops the save with a message.
                    if (!(dgNew.Columns[lstInt[j]] is DataGridTextColumn))
                    { MessageBox.Show("要检测的列类型错误！"); return; }
                    string fieldName = ((dgNew.Columns[lstInt[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    
                    dicRow.Add(fieldName, this.dtSourceNew.Rows[i][fieldName].ToString());
                }

                dicPar.Add(lstForDagaCell, dicRow);
            }

            // The request list holds the condition map first and the marker "batch" second. The
            // rows themselves travel in cm.tables.
            aryListQueryPar.Add(dicPar);
            aryListQueryPar.Add("batch");

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialInventory";
            cm.aryList = aryListQueryPar;
            cm.tables.Add(dtSourceNew);

            //序列化                         
            byte[] arrrayMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // The waiting box is opened before sending and closed only if sending throws. On
                // success it stays open until reply handling changes it.
                operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(arrrayMsg);
            }
            catch (Exception e)
            {
                operMessageBox(false);
                MessageBox.Show(e.Message);
            }
        }

        #region 验证返回
        /// <summary>
        /// Takes [row, column] pairs, finds each cell in dgNew and marks it as an error with the
        /// server flag set.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] arrInt = lstInt[i];
                DataGridCell dgCell = new CtrlsOper().GetDataGridCell(dgNew, arrInt[0], arrInt[1]);
                this.actionDicCellErr(dgCell, true, true);
            }
        }

        /// <summary>
        /// 集合中出现的DataGridCell进行验重
        /// 本地发现错误 true 服务端发送错误 false
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr"></param>
        /// <param name="isFromServerRltExc">是否是为服务端验证结果 数据保存提交服务端调用 true; 本地验重直接调用为 false</param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Picks out the existing entry for this cell, if any, so a cell is never added twice
            // and is only removed when it is present.
            Dictionary<object, string> dicSource = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);

            if (isErr)
            {
                // Any error clears repeatCheckOk and outlines the cell in red. The entry is added
                // with the value "Err" only on its first report.
                this.dgNew.repeatCheckOk = false; 
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (dicSource.Count == 0)
                { dicCellErr.Add(dgc, "Err"); }
            }
            else
            {
                // When the error is cleared, the cell's [row, column] position is looked up and
                // the first matching pair is dropped from lstIntErr.
                if (this.lstIntErr != null)
                {
                    int[] arr = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < this.lstIntErr.Count; i++)
                    {
                        if (App.compareArr(this.lstIntErr[i], arr))
                        { lstIntErr.RemoveAt(i); break; }
                    }
                }

                if (dicSource.Count != 0)
                {
                    dgc.BorderBrush = null;
                    this.dicCellErr.Remove(dgc);
                }

                //结束本地验重 和对比服务端返回的验证重复项错误 是否满足提交服务端保存的条件
                if (dicCellErr.Count == 0)
                {
                    // repeatCheckOk becomes true again only when no cell has an outstanding error.
                    this.dgNew.repeatCheckOk = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// 只有进入编辑状态 才能本地验证编辑项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Ending any edit resets OperMode, so an edit cannot keep a pending Insert or Edit
            // mode.
            this.OperMode = DataOperMode.None;
            
            #region 必须条件
            // Only columns whose header is listed in lstRepeatCheck are checked. A null list means
            // no column is checked.
            if ((((this.lstRepeatCheck == null) || (this.lstRepeatCheck.IndexOf(e.Column.Header.ToString())) == -1)))
            { return; }
            if (!(e.Column is DataGridTextColumn))
            { MessageBox.Show("要检测的列类型错误！"); return; }
            #endregion

            #region 条件满足后 网络验证重复
            //获取列-字段名
            string fieldName = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            // The editing TextBox's parent is taken as the cell, and its text is the value being
            // committed. Blank values are not checked.
            DataGridCell dgc = (e.EditingElement.Parent) as DataGridCell;
            string editVal = (e.EditingElement as TextBox).Text;

            if (editVal.Replace(" ", "") == "")
            { return; }

            // The cell is remembered so the server's duplicate reply can be matched to the cell
            // that asked for it.
            this.dgCurChkCell = dgc;
            // 先用本地重复
            if (!App.localRepeatCheck(dgc, this.dtSourceNew, this.dgNew, this, ref this.dicCellErr, ref this.lstLocalRepeatDicFieldRowIndex))
            { this.dgNew.repeatCheckOk = false; }

            // 比对后台重复 
            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dicQueryPar = new Dictionary<string, string>();
            dicQueryPar.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicQueryPar.Add(fieldName, editVal);
            aryList.Add(dicQueryPar);

            // The server check runs even if the local check already failed. It sends farmCode plus
            // the single edited field and value.
            App.checkRepeatData(GetType().Name, "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory", aryList);
            #endregion
        }

        /// <summary>
        /// 删除行时候 检测是否该删除的行中有重复的 
        /// 有的话 将该行的错误状态清除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Looks for an error whose cell belongs to the row being unloaded. It stops at the
            // first match, so at most one entry is removed per unloaded row, and the break also
            // stops the loop before it can index past the shortened dictionary.
            for (int i = 0; i < this.dicCellErr.Count; i++)
            {
                DataGridCellInfo dgCellInfo = new DataGridCellInfo(this.dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgCellInfo.Item == e.Row.Item)
                { 
                    ///当前行存在验重错误
                    ///清空验重错误的字典

                    this.dicCellErr.Remove(this.dicCellErr.ElementAt(i).Key);
                    break;
                }
            }

            //所有验重错误都已经消除 允许生成新行 统计或保存数据
            if(dicCellErr.Count == 0)
            {this.dgNew.repeatCheckOk = true;}
        }

        #endregion

        #region 数据操作 辅助方法
        /// <summary>
        /// 关闭可编辑界面
        /// </summary>
        public void finishEdit()
        {
            // Hides the dimming panel and the edit window. The text boxes keep their values until
            // the next btEdit_Click fills them again.
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 右键菜单项
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            // The menu style comes from the application resource "DefaultContextMenu". The Tag
            // holds the grid, so cm_Loaded can reach the grid's selection.
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem miEdit = new MenuItem();
            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            Image imgEdit = new Image();
            imgEdit.Source = new BitmapImage(new Uri(
                "../../../PicResource/ContextMenuEdit.png", UriKind.Relative));

            miEdit.Icon = imgEdit;
            miEdit.Click += btEdit_Click;

            MenuItem miDel = new MenuItem();
            miDel.Header = "删除";
            miDel.FontSize = 15;
            Image imgDel = new Image();
            imgDel.Source = new BitmapImage(new Uri(
                "../../../PicResource/ContextMenuDel.png", UriKind.Relative));

            miDel.Icon = imgDel;
            miDel.Click += btDel_Click;

            cm.Items.Add(miDel);
            // App.contextMenuPower receives the finished menu before the menu is attached to the
            // grid.
            App.contextMenuPower(this, cm);
            //前后顺序不能改
            dataGrid.ContextMenu = cm;
            cm.Loaded += cm_Loaded;
        }

        /// <summary>
        /// 查找记录 右键菜单FOCUS处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cm_MouseMove(object sender, MouseEventArgs e)
        {
            // The mouse position is taken relative to the menu. Outside its bounds the first
            // item's icon is hidden and it gets the out-of-menu color. Inside, the icon is shown
            // and the in-menu color is used.
            ContextMenu cm = (sender as ContextMenu);
            Point mousedPoint = Mouse.GetPosition(cm);

            //完全 移出菜单
            if (mousedPoint.X > cm.Width
            || mousedPoint.X < 0
            || mousedPoint.Y > cm.Height
            || mousedPoint.Y < 0
            )
            {
                MenuItem miFocus = cm.Items[0] as MenuItem;
                Image imgFocus = miFocus.Icon as Image;
                imgFocus.Visibility = Visibility.Collapsed;
                miFocus.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (mousedPoint.X < cm.Width
            && mousedPoint.X > 0
            && mousedPoint.Y < cm.Height
            && mousedPoint.Y > 0
            )//在菜单内
            {
                MenuItem mDisEdit = cm.Items[0] as MenuItem;
                Image imgFocus = mDisEdit.Icon as Image;
                imgFocus.Visibility = Visibility.Visible;
                mDisEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// 加载上下文菜单时 处理显示问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Every item is hidden when nothing is selected or the mouse is within the top 27
            // units of the grid; otherwise every item is shown.
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;

            for (int iItem = 0; iItem < dg.ContextMenu.Items.Count; iItem++)
            {
                MenuItem mi = dg.ContextMenu.Items[iItem] as MenuItem;
                if (dg.SelectedItem == null || Mouse.GetPosition(dg).Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point mousedPoint = Mouse.GetPosition(dg);
            // Right-clicking on a row selects that row first, so edit and delete act on the row
            // under the mouse.
            DataGridRow dgRow = TreeHelper.FindPointProperty<DataGridRow>(dg, mousedPoint);
            if (dgRow != null)
            {
                dgRow.IsSelected = true;
            }

            // The menu is kept from opening with no selection or with the mouse within the top 40
            // units of the grid.
            if (dg.SelectedItem == null || Mouse.GetPosition(dg).Y <= 40)
            { e.Handled = true; }
        }
        #endregion

        #region 查询
        /// <summary>
        /// 发送查询请求
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Builds a query for one page, carrying the current sort field and direction. When
            // isExport is true, the same filters are sent as an export request.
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
            cm.source = GetType().Name;

            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialInventory";


            Dictionary<string, string> column = new Dictionary<string, string>();
            column.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            column.Add("batchNo", this.txtBatchNo.Text.Trim());
            column.Add("inventoryDateStart", this.dpInventoryDateStart.Text.Trim());
            column.Add("inventoryDateEnd", this.dpInventoryDateEnd.Text.Trim());
            column.Add("checker", this.txtChecker.Text.Trim());
            // Search filters are sent as trimmed text. An unselected room combo sends an empty
            // room number.
            column.Add("roomNumber", this.cmbRoomNumber.SelectedValue!=null? this.cmbRoomNumber.SelectedValue.ToString():"");

            cm.aryList.Add(column);

            byte[] arrrayMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(arrrayMsg);
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }

            // Cleared after every request, so page-list updates from the reply do not fire another
            // query.
            isSelectClick = false;
        }

        #region 页码控制
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // iCurrent is updated before or with each request, so it always names the page that
            // was last asked for.
            iCurrent = 1;
            FindData(1);
        }
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The prefix decrement both changes iCurrent and passes the new page. From page 3 it
            // requests page 2, and on page 1 nothing is sent.
            if (iCurrent > 1)
                FindData(--iCurrent);
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
                FindData(++iCurrent);
        }
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //主动点下拉框或 设置往下拉框添加项（初始化下拉框或修改）触发的时候忽略下一个方法next里的一次查询
            if (!isSelectClick)
            { return; }

            // The selected item's text is parsed as the page number to fetch.
            if (cmbPageGoTo.SelectedItem != null)
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
        }
        #endregion
        #endregion

        #region 编辑面板
        //失去焦点效验
        //如果曾经选中过水塘名称 不会触发该验证
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            // The name is checked against yards of the current farm. Nothing is sent if the text
            // is blank or still equal to the original name stored in the Tag.
            TextBox txt = sender as TextBox;

            //值无效或者没更改 无验证必要
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
            { return; }

            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dicQueryPar = new Dictionary<string, string>();
            dicQueryPar.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicQueryPar.Add("name", txt.Text);
            aryList.Add(dicQueryPar);

            App.checkRepeatData(GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", aryList);
        }
        #endregion

        #region 其他功能
        /// <summary>
        /// 行加载事件
        /// 显示列表编号
        /// 该方法针对无数据源的DataGrid
        /// 这种方法在行数较大时 卸载行时候、行加载重发生行号ELSE问题 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based number from the row's index, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 保存提交时候网络验证重复的返回
        /// </summary>
        /// <param name="isSuccess"></param>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // Only the failure case acts: it shows the waiting box again with the duplicate
            // message.
            if (isSuccess)
            {
            }
            else
            {
                this.operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        /// <summary>
        /// 开启提示框
        /// </summary>
        /// <param name="isOpen">BOOL 开启或关闭</param>
        /// <param name="msg">需要改变的提示消息</param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The text and layout are set every time, before the box opens or closes, so it always
            // covers the current spBG area with the current message.
            this.bdMessageBox.msg = msg;
            bdMessageBox.spParent = this.spBG;
            bdMessageBox.clnCount = this.clnCount;
            bdMessageBox.rowCount = this.rowCount;
            if (isOpen)
            { this.bdMessageBox.openMessageBox(); }
            else 
            { this.bdMessageBox.closeMessageBox(); }
        }

        /// <summary>
        /// The last highlighted row and its original brush, used by dgFind_MouseMove to put the old
        /// background back.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        /// <summary>
        /// 查询结果集设置行鼠标划过背景色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // The previous row's saved brush is put back first. The row now under the mouse then
            // has its brush saved and is given the highlight color.
            Point mousedPoint = e.GetPosition(dgFind);
            DataGridRow dgRow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, mousedPoint);

            if (dgrPre != null)
            {
                dgrPre.Background = this.scb;
            }

            if (dgRow != null)
            {
                scb = dgRow.Background as SolidColorBrush;
                dgRow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgRow;
            }
        }

        /// <summary>
        /// 动态添加和移除录入项的监测事件
        /// 选择日期触发当日存栏数统计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // A date change reads the current row's date and batch, then asks the server for that
            // batch's count on that date.
            string inventoryDate = this.dgNew.getCellValueFromBindField("inventoryDate");
            string batchNo = this.dgNew.getCellValueFromBindField("batchNo", true);
            this.calcCurrentPigCount(inventoryDate, batchNo);
        }
        private void calcCurrentPigCount(string inventoryDate, string batchNo)
        {
            // Without a batch no request is sent.
            if (batchNo == "")
            { return; }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialInventory";
            // methodName selects the server's count calculation instead of a plain select.
            cm.methodName = "calcCurrentPigCount";
            Dictionary<string, string> column = new Dictionary<string, string>();
            column.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            column.Add("inventoryDate", inventoryDate);
            column.Add("batchNo", batchNo);
            cm.aryList.Add(column);

            byte[] arrrayMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(arrrayMsg);
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        /// <summary>
        /// 动态添加和移除录入项的监测事件
        /// 选择栋舍触发栋舍内在播批次查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            string inventoryDate = this.dgNew.getCellValueFromBindField("inventoryDate");
            // A date is required before a room or batch choice is acted on.
            if (inventoryDate == "")
            {
                MessageBox.Show("盘点日期不能为空！");
                return;
            }
            ComboBox cmb = sender as ComboBox;
            // The binding path of the combo's selected value tells whether the room or the batch
            // column changed.
            Binding bindding = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            string bindPath = bindding.Path.Path;
            if (cmb.SelectedValue == null)
            { return; }
            if (bindPath == "roomNumber")
            {
                Dictionary<string, string> dicBatch = null;
                CtrlsOper ctrl = new CtrlsOper();
                if (this.batchType == 1)
                {
                    // Lists unsettled batches for the chosen room, oldest createTime first.
                    // Distinct merges repeated batch numbers, because the anonymous pairs compare
                    // by value. A createTime that does not parse as a date makes DateTime.Parse
                    // throw.
                    dicBatch = App.dt_t_batchHistory.AsEnumerable().Where(c =>
                        c.Field<string>("status") == "未结算" &&
                        c.Field<string>("roomNumber") == cmb.SelectedValue.ToString()
                        ).OrderBy(s=>DateTime.Parse(s.Field<string>("createTime"))).Select(c => new { _value = c.Field<string>("batchNo"), _name = c.Field<string>("batchNo") }).Distinct().ToDictionary(k => k._value, v => v._name);
                }

                else
                {
                    dicBatch = midaVo.Method.Method.getGoodsPigBatchType();
                }

                // Changing the room replaces the batch list. It also sets two cells of the current
                // row to "0", one of them being column 7, which later receives the difference.
                this.dgNew.resetComboxItemSource("batchNo", dicBatch);
                ctrl.SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.Items.CurrentItem), 5, "0");
                ctrl.SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.Items.CurrentItem), 7, "0");
            }

            //选择批次时触发查询当前批次的阳猪数量
            if (bindPath == "batchNo")
            { this.calcCurrentPigCount(inventoryDate, cmb.SelectedValue.ToString()); }
        }

        /// <summary>
        /// 动态添加和移除录入项的监测事件
        /// 设置复制所有单元格时具有可复制性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // A TextBox inside a focused cell is made read-only, so its text can be selected and
            // copied but not typed over.
            DataGridCell cell = sender as DataGridCell;

            if (cell.Content is TextBox)
            {
                (cell.Content as TextBox).IsReadOnly = true;
            }
        }


        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            
        }
        /// <summary>
        /// 录入时盘点数验证非负
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            // Returns false, after a message, when the current row's count is not an integer or is
            // negative; otherwise it returns true.
            string inventoryCount = this.dgNew.getCellValueFromBindField("inventoryCount");
            int iInventoryCount;
            if (!int.TryParse(inventoryCount, out iInventoryCount))
            {
                MessageBox.Show("盘点数无法识别的数字！");
                return false;
            }
            if (iInventoryCount < 0)
            {
                MessageBox.Show("盘点数不能为负！");
                return false;
            }
 
            return true;
        }
        
        private void dgNew_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;

            // Only leaving the "盘点数" cell recalculates. If dgNew has no current row, the cell is
            // made current first so the field reads below find the right row.
            if (dgc.Column.Header.ToString() == "盘点数")
            {
                if (this.dgNew.CurrentItem == null)
                {
                    DataGridCellInfo dgCInfo = new DataGridCellInfo(dgc);
                    this.dgNew.CurrentCell = dgCInfo;
                }
                string liveCount = this.dgNew.getCellValueFromBindField("liveCount");
                string inventoryCount = this.dgNew.getCellValueFromBindField("inventoryCount");
                decimal differenceCount = 0;
                try
                {
                    // The difference is the counted number minus the live count. For example, 120
                    // - 118 gives 2. It is written to both column 7 and the row's differenceCount.
                    // The count text is then parsed back so it is shown in normalized form, for
                    // example "0120" becomes "120". Any parse failure is caught and leaves
                    // everything as it was.
                    differenceCount = Decimal.Parse(inventoryCount) - Decimal.Parse(liveCount);
                    new CtrlsOper().SetDataGridCellText(this.dgNew, this.dgNew.Items.IndexOf(this.dgNew.CurrentItem), 7, differenceCount.ToString());
                    ((DataRowView)this.dgNew.CurrentItem)["differenceCount"] = differenceCount.ToString();
                    (dgc.Content as TextBox).Text = Decimal.Parse((dgc.Content as TextBox).Text).ToString();
                }
                catch (Exception error)
                {
                }
            }
        }


        #endregion

        /// <summary>
        /// The sort field and direction sent with every query. orderSortColumnDirection is the
        /// direction the next header click will use.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export always starts from page 1 with the current filters and sort.
            FindData(1, true);
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled stops the grid from sorting locally; the server does the
            // sorting instead.
            e.Handled = true;

            // The pending direction is used for this click and then flipped. The first click on a
            // header sends "desc", the next sends "asc", and so on. The shared toggle means a
            // click on a different header continues the same alternation.
            this.orderDirection = this.orderSortColumnDirection;

            this.orderByField = (((e.Column as DataGridTextColumn).Binding as Binding).Path).Path;
            this.FindData(1);
            if (this.orderSortColumnDirection == "desc")
            {
                this.orderSortColumnDirection = "asc";
            }
            else
            {
                this.orderSortColumnDirection = "desc";
            }
        }

        /// <summary>
        /// Each delegate has the one-argument ClassMsg signature of its handler, so the handler can
        /// be passed to Dispatcher.BeginInvoke together with the received message.
        /// </summary>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerSelect(ClassMsg cmRecv);
    }
}
