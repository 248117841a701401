/*
 * Drives a WPF page for goods-pig batch records, with a query grid (dgFind) filled by paged server
 * searches and an entry grid (dgNew) whose rows are checked for duplicates locally and on the
 * server before they are inserted. Every server call is a ClassMsg serialized with
 * GetBinaryFormatData and sent through App.tcpClient. Replies come in through the InterNetMessage
 * Reivce* methods, are queued onto the page's Dispatcher through the handler delegates, and are
 * passed to a new C_t_batchHistory together with this page. Duplicate state is shared across
 * calls: dicCellErr, lstIntErr and lstLocalRepeatDicFieldRowIndex track flagged cells, and
 * dgNew.repeatCheckOk is cleared whenever a cell is flagged and set again once dicCellErr is
 * empty. Page_Loaded must run first, because it builds the tables, combo sources, lstRepeatCheck
 * and the clnCount/rowCount spans that the other handlers use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DataModule;
using System.Data;
using System.ComponentModel;
using System.Windows.Threading;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    public partial class PageBatchHistory : Page, InterNetMessage
    {       

        #region Page 初始化引导函数委托声明
        /// <summary>
        /// There is one delegate type per reply kind, all with the same single ClassMsg parameter,
        /// so Dispatcher.BeginInvoke can call any of them with a one-element argument array.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// These fields are assigned in the constructor and read by the Reivce* methods. They are
        /// public, so assigning a different method to one of them redirects that kind of reply.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        #endregion

        #region Page 类外访问全局变量
        /// <summary>
        /// 文本查询时的数据列表
        /// </summary>
        public DataTable dtSourceFind;
        /// <summary>
        /// 新数据列表
        /// </summary>
        public DataTable dtSourceNew;
        /// <summary>
        /// 当前的DataGrid
        /// </summary>
        public String curDataGrid;
        /// <summary>
        /// 当前的单元格
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// 当前操作模式
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// 重复检测时单元格正则容器
        /// </summary>
        public List<int[]> lstIntErr;
        #endregion

        #region Page 类普通变量
        /// <summary>
        /// 单元格错误记录
        /// Key: dataGrid单元格
        /// Val: 为空正确,Err(本地重复)表示错误,FromServerRltExc
        /// </summary>
        public Dictionary<Object, String> dicCellErr = new Dictionary<Object, String>();
        /// <summary>
        /// 决定是否是故意syncPageIndex
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// 分页查询(文本查询)需要使用变量
        /// </summary>
        public int iMaxPageCount = 1;
        /// <summary>
        /// 分页查询(文本查询)需要使用变量
        /// </summary>
        public int iCurrent = 1;
        /// <summary>
        /// ComboBox键值对
        /// </summary>
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// 单元格有重复检测需要查询的列
        /// </summary>
        private List<String> lstRepeatCheck;
        /// <summary>
        /// Both values are read in Page_Loaded with Grid.GetColumn and Grid.GetRow on the page's
        /// root Grid. They are then used as column and row spans for the black overlay spBG, the
        /// popup borders and bdMessageBox, and they stay 0 until Page_Loaded has run.
        /// </summary>
        private int clnCount;
        private int rowCount;
        //记录本地重复检测
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// 鼠标上一次停留的行
        /// </summary>
        private DataGridRow dgrPre = null;
        /// <summary>
        /// 鼠标上一次停留的行
        /// </summary>
        private DataGridRow dgrPreDetails = null;
        /// <summary>
        /// 鼠标停留行 之前那行的背景色
        /// </summary>
        private SolidColorBrush scb = null;
        /// <summary>
        /// 鼠标停留行 之前那行的背景色
        /// </summary>
        private SolidColorBrush scbDetails = null;
        /// <summary>
        /// 排序字段
        /// </summary>
        private string orderByField = "";
        /// <summary>
        /// 排序方向
        /// </summary>
        private string orderDirection = "desc";
        /// <summary>
        /// 排序字段方向
        /// </summary>
        private string orderSortColumnDirection = "desc";
        #endregion

        #region Page 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PageBatchHistory()
        {
            InitializeComponent();

            //事件绑定消息处理方法可在Page_Loaded中加,也可在此处加 
            this.mothedSelect = new HandlerSelect(Select);
            // Each reply kind is bound to the method of the same name, and each of those methods
            // hands the message on to C_t_batchHistory.
            this.mothedInsert = new HandlerInsert(Insert);
            this.mothedEdit = new HandlerEdit(Edit);
            this.mothedDelete = new HandlerDelete(Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #endregion

        #region 接口方法实现_消息接收方法
        /// <summary>
        /// Select消息接收方法
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on the UI dispatcher and returns at once, so the reply is
            // handled later on the UI thread in queue order; the object array becomes the
            // delegate's single ClassMsg argument.
            this.Dispatcher.BeginInvoke(this.mothedSelect, new object[] { cmRecv });//select函数
        }

        /// <summary>
        /// Insert消息接收方法
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            // Insert replies are queued the same way as ReivceSelect; they are the answers to the
            // save request sent by actionAllCellToServer.
            this.Dispatcher.BeginInvoke(this.mothedInsert, new object[] { cmRecv });//insert方法
        }

        /// <summary>
        /// Edit消息接收方法
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceEdit(ClassMsg cmRecv)
        {
            // Edit replies are queued the same way as ReivceSelect; they answer EditData requests
            // such as settlement, deleting a settlement and the edit form.
            this.Dispatcher.BeginInvoke(this.mothedEdit, new object[] { cmRecv });//Edit方法
        }

        /// <summary>
        /// Delete消息接收方法
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceDelete(ClassMsg cmRecv)
        {
            // Delete replies are queued the same way as ReivceSelect; they answer the request sent
            // by btDel_Click.
            this.Dispatcher.BeginInvoke(this.mothedDelete, new object[] { cmRecv });//delete方法
        }

        /// <summary>
        /// CheckRepeat消息接收方法
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            // Duplicate-check replies are queued the same way as ReivceSelect; they answer the
            // App.checkRepeatData calls made while cells or names are being edited.
            this.Dispatcher.BeginInvoke(this.mothedCheckRepeat, new object[] { cmRecv });//CheckRepeat方法
        }
        #endregion

        #region 接口方法实现_反向操作方法实现
        /// <summary>
        /// Select方法
        /// </summary>
        /// <param name="cmRecv">传递来的消息</param>
        public void Select(ClassMsg cmRecv)
        {
            // A new C_t_batchHistory is created for every reply and given this page. Nothing the
            // controller keeps as instance state survives to the next reply, so anything shared
            // between replies has to live in this page's public fields.
            new Control.Client.GoodsPigManager.C_t_batchHistory().Select(this, cmRecv);
        }

        /// <summary>
        /// Insert方法
        /// </summary>
        /// <param name="cmRecv">传递来的消息</param>
        public void Insert(ClassMsg cmRecv)
        {
            new Control.Client.GoodsPigManager.C_t_batchHistory().Insert(this, cmRecv);
        }

        /// <summary>
        /// Edit方法
        /// </summary>
        /// <param name="cmRecv">传递来的消息</param>
        public void Edit(ClassMsg cmRecv)
        {
            new Control.Client.GoodsPigManager.C_t_batchHistory().Edit(this, cmRecv);
        }

        /// <summary>
        /// Delete方法
        /// </summary>
        /// <param name="cmRecv">传递来的消息</param>
        public void Delete(ClassMsg cmRecv)
        {
            new Control.Client.GoodsPigManager.C_t_batchHistory().Delete(this, cmRecv);

        }

        /// <summary>
        /// CheckRepeat方法
        /// </summary>
        /// <param name="cmRecv">传递来的消息</param>
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new Control.Client.GoodsPigManager.C_t_batchHistory().CheckRepeat(this, cmRecv);
        }
        #endregion

        #region 界面控件事件

        /// <summary>
        /// Page初始化
        /// </summary>
        /// <param name="sender">传入对象</param>
        /// <param name="e">包含状态参数</param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // App.addSourceToDic(this) gates all setup. When it returns false, the tables, combo
            // sources and lstRepeatCheck are never set, but the window sizing and the
            // clnCount/rowCount reads at the end still run.
            if (App.addSourceToDic(this))
            {
                //根据权限判断右键菜单功能的显示与否
                if (App.contextMenuPower(this))
                {
                    // Only dgFind gets a context menu, and only when App.contextMenuPower allows
                    // it for this page.
                    this.LoadContextMenu(dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;
                // Both tables take the column layout of the M_t_batchHistory model. Clone copies
                // the columns without rows, and the two defaults make every new row start as "未结算"
                // with the farm code from the first row of App.dt_PigFarm, which is the farm used
                // by every request on this page.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.GoodsPigManager.M_t_batchHistory()).Clone();
                dtSourceFind.Columns["status"].DefaultValue = "未结算";
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copy keeps the schema and defaults but is taken before pigCount is added. As a
                // result only dtSourceFind has the pigCount column, which
                // btnUpdateSettlement_Click later reads as liveCount, and dtSourceNew, the table
                // sent on save, has only the model's columns.
                dtSourceNew = dtSourceFind.Copy();

                dtSourceFind.Columns.Add("pigCount");

                // Binding to DefaultView makes rows added to or removed from the tables appear in
                // the grids without binding again.
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                // The list is positional: its four dictionaries pair by index with the four
                // headers given to setLstCmbCln and the four fields given to setLstCmbClnBind
                // (batch type, room, feeder, technician).
                List<Dictionary<String, String>> lstCmbClnSource = new List<Dictionary<string, string>>();
                Dictionary<String, String> dicCmbClnSource;

                dicCmbClnSource = midaVo.Method.Method.getGoodsPigBatchType();
                // The room column starts with an empty source; a row's room list is filled only
                // after its batch type is picked, in dgNew_ComboBoxSelectChangeEvent.
                Dictionary<String, String> dicCmbCoiTableSource = new Dictionary<string, string>();
                Dictionary<String, String> empSyy = midaVo.Method.Method.getEmployeeNameFromPost(new List<string> { "syy" });
                Dictionary<String, String> empJsy = midaVo.Method.Method.getEmployeeNameFromPost(new List<string> { "jsy" });


                lstCmbClnSource.Add(dicCmbClnSource);
                lstCmbClnSource.Add(dicCmbCoiTableSource);
                // The feeder and technician lists go through getSpaceFirstAtDictionary, as the
                // query combo boxes below do, while the batch type column's list is used exactly
                // as returned.
                lstCmbClnSource.Add(midaVo.Method.Method.getSpaceFirstAtDictionary(empSyy));
                lstCmbClnSource.Add(midaVo.Method.Method.getSpaceFirstAtDictionary(empJsy));

                // Columns everywhere on this page are matched by header text. Renaming a header in
                // XAML therefore means updating these lists, lstRepeatCheck, and the header
                // lookups in actionAllCellToServer and dgNew_CellEditEnding.
                List<string> lstInputCoiTableColumn = new List<string>() { "批次号", "批次类型", "栋位", "饲养开始日期" };
                //单元格输入重复检测
                lstRepeatCheck = new List<string>() { "批次号" };

                dgNew.setLstCmbCln(new List<string>() { "批次类型", "栋位", "饲养员", "技术员" });
                dgNew.setLstCmbClnBind(new List<string>() { "batchType", "roomNumber", "feeder", "technician" });
                dgNew.setComboxItemSource(lstCmbClnSource);
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstInputCoiTableColumn);

                // The room filter starts with a blank entry so that "no room" can be selected,
                // followed by the yards of four type codes. ToDictionary throws ArgumentException
                // if the same key appears in two of those lists or equals the blank key.
                Dictionary<String, String> dicCmbClnRoomNumberSource = new Dictionary<string, string>() { { "", "" } };
                dicCmbClnRoomNumberSource = dicCmbClnRoomNumberSource.Concat(midaVo.Method.Method.getYardNameFromType(new List<string>() { "cz" })).Concat(midaVo.Method.Method.getYardNameFromType(new List<string>() { "by" })).
                    Concat(midaVo.Method.Method.getYardNameFromType(new List<string>() { "yf" })).Concat(midaVo.Method.Method.getYardNameFromType(new List<string>() { "hb" }))
                    .ToDictionary(k => k.Key, v => v.Value);
                cmbRoomNumber.ItemsSource = dicCmbClnRoomNumberSource;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";

                dgNew.setLstDateClnBind(new List<string>() { "batchDate" });

                Dictionary<String, String> dicBatchTypeSource = midaVo.Method.Method.getGoodsPigBatchType();
                // The batch type filter uses the same getGoodsPigBatchType source as the grid
                // column, passed through getSpaceFirstAtDictionary.
                cmbBatchType.ItemsSource = midaVo.Method.Method.getSpaceFirstAtDictionary(dicBatchTypeSource);
                cmbBatchType.DisplayMemberPath = "Value";
                cmbBatchType.SelectedValuePath = "Key";

                // Status keys are the literal texts stored in the status column, with "" meaning
                // any status. SelectedIndex 1 preselects "未结算", so the first query lists unsettled
                // batches unless the user changes it.
                Dictionary<String, String> dicStatusSource = new Dictionary<string, string>();
                dicStatusSource.Add("", "");
                dicStatusSource.Add("未结算", "未结算");
                dicStatusSource.Add("已结算", "已结算");
                cmbStatus.ItemsSource = dicStatusSource;
                cmbStatus.DisplayMemberPath = "Value";
                cmbStatus.SelectedValuePath = "Key";
                cmbStatus.SelectedIndex = 1;
            }

            // These three calls run whether or not setup ran above, so the page is sized and the
            // spans are read in both cases.
            CtrlsOper.MaxWindowClient(this);
            this.clnCount = Grid.GetColumn(this.Content as Grid);
            this.rowCount = Grid.GetRow(this.Content as Grid);
        }

        /// <summary>
        /// Reloads the four dgNew combo sources from the lookup methods so the grid sees current
        /// batch types and employees. roomNumber is reset to an empty dictionary until a batch type
        /// is chosen, and each call passes -1 as the third argument as written.
        /// </summary>
        public void refreshComboBoxSource()
        {
            // CurrentPosition is below 0 when dgNew has no current item, for example when it is
            // empty, and then nothing is reloaded.
            if (this.dgNew.Items.CurrentPosition < 0)//没有数据时不用动态选择
            {
                return;
            }

            Dictionary<String, String> dicBatchTypeSource = midaVo.Method.Method.getGoodsPigBatchType();
            Dictionary<String, String> dicRoomNumberSource = new Dictionary<string, string>();
            Dictionary<String, String> empSyy = midaVo.Method.Method.getEmployeeNameFromPost(new List<string> { "syy" });
            Dictionary<String, String> empJsy = midaVo.Method.Method.getEmployeeNameFromPost(new List<string> { "jsy" });
            dgNew.resetComboxItemSource("batchType", dicBatchTypeSource, -1);
            dgNew.resetComboxItemSource("roomNumber", dicRoomNumberSource, -1);
            dgNew.resetComboxItemSource("feeder", empSyy, -1);
            dgNew.resetComboxItemSource("technician", empJsy, -1);

        }

        /// <summary>
        /// 新增界面切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {            
            // The button caption doubles as the mode flag. "录入" means the query panel is showing
            // and a click opens the entry panel; any other caption means a click goes back. Each
            // branch swaps the caption, so the next click does the opposite.
            if (btnNew.Content.ToString() == "录入")
            {
                // curDataGrid records which grid is active by its name as a string.
                this.curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = System.Windows.Visibility.Visible;

                btnNew.Content = "返回";
                // Opening the entry panel starts with no operation mode, so an Insert or Edit set
                // earlier does not carry into the new entry session.
                this.OperMode = DataOperMode.None;

                // dgNew is pointed at dtSourceNew's view each time the entry panel opens.
                dgNew.ItemsSource = dtSourceNew.DefaultView; 
            }
            else
            {
                this.curDataGrid = "dgFind";
                dpSelect.Visibility = System.Windows.Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;

                btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// 查询内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // A search always switches back to the query panel and starts again at page 1 with
            // default ordering, which drops any column sort chosen in dgFind_Sorting.
            this.curDataGrid = "dgFind";
            dpSelect.Visibility = System.Windows.Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;

            btnNew.Content = "录入";

            this.initOrderFieldAndOrderDirection();
            this.FindData(1);
        }


        /// <summary>
        /// Resets all three sort fields. Putting orderSortColumnDirection back to desc means the
        /// next header click after a search sorts descending.
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            this.orderByField = "";
            this.orderDirection = "desc";
            this.orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// 保存，调用服务器检测数据重复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving has two stages. checkLocalErr blocks on any flagged cell or empty required
            // field, and only after that is OperMode set to Insert and the whole table sent; the
            // server reply decides whether the insert succeeds.
            if (!this.checkLocalErr())
            {
                return;
            }

            this.OperMode = DataOperMode.Insert;
            this.actionAllCellToServer();
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Shares finishEdit with other callers, so closing the edit form always hides the
            // overlay as well.
            this.finishEdit();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tb = sender as ToggleButton;
            // A non-null Tag on the toggle button blocks the update with the duplicate-name
            // message. A name that is empty after removing spaces is blocked as well, and only
            // then is the request built.
            if (tb.Tag != null)
            {
                MessageBox.Show("名称有重复！");
            }
            else if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
            }
            else
            {
                ClassMsg cmMain = new ClassMsg();
                cmMain.cmd = msgCommand.EditData;
                cmMain.mtype = msgType.SendRequest;
                cmMain.source = this.GetType().Name;
                // This request is sent as EditData to the C_t_yard controller rather than
                // C_t_batchHistory, carrying the edit form's fields.
                cmMain.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";

                Dictionary<String, String> dicChanges = new Dictionary<string, string>();
                // bdEditWindow.Tag must already hold the row id stored by btEdit_Click; if Tag is
                // null, ToString throws before anything is sent.
                dicChanges.Add("id", this.bdEditWindow.Tag.ToString());
                dicChanges.Add("name", this.txtName.Text.Trim());
                dicChanges.Add("capacity", this.txtCapacity.Text.Trim());
                dicChanges.Add("manager", this.txtManager.Text.Trim());
                // Sent as the text "True" or "False" from bool.ToString; Value throws if the
                // checkbox is in its indeterminate (null) state.
                dicChanges.Add("mark", this.chkMark.IsChecked.Value.ToString());
                dicChanges.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cmMain.aryList.Add(dicChanges);

                // If Send throws, the exception message is shown and the click ends; nothing is
                // retried and the form stays open.
                Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
                try
                {
                    App.tcpClient.Send(dataToSend);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Sets Edit mode and copies the selected dgFind row into a one-row clone, so the form
            // reads a detached copy. SelectedItem must be a DataRowView, because the as cast
            // yields null otherwise and .Row throws.
            this.OperMode = DataOperMode.Edit;
            DataRow dr = ((dgFind.SelectedItem as DataRowView).Row);
            DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();
            dtEdit.ImportRow(dr);

            // Every popup on this page follows this pattern: spBG is painted black and stretched
            // across clnCount by rowCount cells, then the popup border gets the same spans and is
            // shown. finishEdit or the matching close handler collapses them again.
            this.spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            this.spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            this.bdEditWindow.Visibility = Visibility.Visible;
            // The id goes into bdEditWindow.Tag for btnUpdate_Click. The original name goes into
            // txtName.Tag so that txtName_LostFocus skips the server check while the name is
            // unchanged.
            this.bdEditWindow.Tag = dtEdit.Rows[0]["id"].ToString();
            this.txtName.Text = dtEdit.Rows[0]["name"].ToString();
            this.txtName.Tag = dtEdit.Rows[0]["name"].ToString();
            this.txtType.Text = dtEdit.Rows[0]["yardType"].ToString();
            this.txtNumber.Text = dtEdit.Rows[0]["roomNumber"].ToString();
            this.txtCapacity.Text = dtEdit.Rows[0]["capacity"].ToString();
            this.txtManager.Text = dtEdit.Rows[0]["manager"].ToString();
            // The checkbox is ticked only when the mark column's text is exactly "启用"; any other
            // value, including empty, leaves it unticked.
            this.chkMark.IsChecked = dtEdit.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }

        /// <summary>
        /// 核查本地数据
        /// </summary>
        /// <returns>true没有数据相同则返回true,有则返回false</returns>
        private bool checkLocalErr()
        {
            // Any entry in dicCellErr blocks saving, whether it came from a local duplicate or
            // from the server. The required-field check runs only when no cell is flagged.
            if (this.dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            //提取拥有必填项的列表
            String rColName = dgNew.checkAllData();            
            // checkAllData returns an empty string when it finds nothing to report; any other
            // value is shown as the name of a required column.
            if (rColName != "")
            {                
                MessageBox.Show("\"" + rColName + "\"是必填项！");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 将文本查询转来之前的所有数据发送到服务器做验证
        /// </summary>
        private void actionAllCellToServer()
        {
            //没有数据不可发送
            if (dtSourceNew.Rows.Count == 0)
            {
                // With no rows, the operation mode returns to None and adding rows is allowed
                // again before the user is told there is nothing to check, so btnSave_Click's
                // Insert mode does not stay set.
                this.OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            // Request layout: aryList[0] is a dictionary holding "farmCode" plus one entry per
            // row, keyed by that row's list of coordinates and valued by its field-to-value pairs.
            // aryList[1] is the string "batch", and the full dtSourceNew travels in tables.
            ArrayList aryList = new ArrayList();
            //写入需要检查的列
            List<int> lstRepeatCheckCln = new List<int>();
            // Each header in lstRepeatCheck is turned into its DisplayIndex in dgNew, and [0]
            // throws if no column has that header. For example, with lstRepeatCheck {"批次号"} and
            // that column displayed third, lstRepeatCheckCln becomes {2}.
            for (int k = 0; k < this.lstRepeatCheck.Count; k++)
            {
                lstRepeatCheckCln.Add(((from DataGridColumn c in dgNew.Columns where c.Header.ToString() == this.lstRepeatCheck[k] select c.DisplayIndex).ToList())[0]);
            }            

            // Keys are typed as object and each row adds a new List instance, which compares by
            // reference, so two rows with identical values still get separate entries.
            Dictionary<Object, Object> dicClnChkRchMax = new Dictionary<object, object>();
            dicClnChkRchMax.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());//使用主键所在表将其添加
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                List<Int32[]> lstInt = new List<int[]>();
                Dictionary<String, String> dicCln = new Dictionary<string, string>();
                for (int j = 0; j < lstRepeatCheckCln.Count; j++)
                {                    
                    // Each pair is {row index in dtSourceNew, DisplayIndex}, the same {row,
                    // column} shape batchSetCellErr takes. For example, row 0 with the batch
                    // number column at DisplayIndex 2 gives {0, 2}.
                    Int32[] iPos = { i, lstRepeatCheckCln[j] };
                    lstInt.Add(iPos);
                    
                    // A check column that is not a text column stops the whole method with a
                    // message, before anything is sent and without resetting OperMode.
                    if (!(dgNew.Columns[lstRepeatCheckCln[j]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }

                    //当前数据对象名称
                    String objName = ((dgNew.Columns[lstRepeatCheckCln[j]] as DataGridTextColumn).Binding as Binding).Path.Path; 
                    // The binding path names the DataRow column, so with one check column each row
                    // adds one pair such as batchNo mapped to the number typed in that row.
                    dicCln.Add(objName, dtSourceNew.Rows[i][objName].ToString());
                }                                
                dicClnChkRchMax.Add(lstInt, dicCln);
            }
            aryList.Add(dicClnChkRchMax);            
            aryList.Add("batch");//用于辨别具体插入哪个表

            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.InsertData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.source = this.GetType().Name;
            cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
            cmMain.aryList = aryList;
            cmMain.tables.Add(dtSourceNew);

            Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                // The progress box opens before Send. It is closed here only if sending throws;
                // after a successful send it stays open until another operMessageBox call or
                // exeAllCheckSuccessOper changes it.
                this.operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(dataToSend);
            }
            catch (Exception ex)
            {
                this.operMessageBox(false);
                MessageBox.Show(ex.Message);
            }            
        }

        /// <summary>
        /// 设置单元格错误
        /// </summary>
        /// <param name="lstInt"></param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            //此处的存储是为了重复值检测,
            for (int i = 0; i < lstInt.Count; i++)
            {
                // Each pair is {row, column} in dgNew. The cell is found through CtrlsOper and
                // flagged as a server-side error, which paints it red, sets its Tag to
                // "FromServerRltExc" and adds it to dicCellErr unless it is already there.
                int[] iCorInt = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, iCorInt[0], iCorInt[1]);
                actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// 操作dicCellErr字典对象
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr"></param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Finds the entry already recorded for this cell. Dictionary keys are unique under the
            // same Equals comparison, so the result holds zero or one entry.
            Dictionary<Object, String> dicCellTmp = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);

            if (isErr)
            {
                // Any flag turns repeatCheckOk off and paints the cell border red. The Tag is
                // written only for server errors, so a local flag leaves any earlier Tag in place.
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));

                if (isFromServerRltExc)
                {
                    dgc.Tag = "FromServerRltExc";//FromServerRltExc服务器验证错误
                }
                
                //当前操作的单元格错误信息不存在时才允许添加记录
                if (dicCellTmp.Count == 0)
                {
                    // The cell is added only when it has no entry yet, so flagging the same cell
                    // twice neither throws nor records it twice.
                    dicCellErr.Add(dgc, "Err");

                }
            }
            else
            {
                //从批量检测集合移除
                if (this.lstIntErr != null)
                {
                    // Clearing first removes this cell's {row, column} pair from lstIntErr,
                    // compared with App.compareArr; only the first match is removed, which is why
                    // the loop breaks.
                    int[] curCellInt = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < this.lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], curCellInt))
                        {
                            this.lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                //未设置取消操作
                if (dicCellTmp.Count != 0)
                {
                    // 注释说明：重复性检测的时候，FromServerRltExc为true时tag相关数据并未清除，如果当时添加本地重复检测时再清除，下一次上一次的单位格就变成了变更单元格了
                    if (isFromServerRltExc)
                    {
                        // A cell tagged by the server keeps its flag while
                        // lstLocalRepeatDicFieldRowIndex still has a dictionary with this field as
                        // a key and this row index among its values. A cell that is both a server
                        // duplicate and a local duplicate therefore stays red until the local
                        // clash is gone too.
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        // This cast assumes a text column with a Binding, which is true for the
                        // repeat-checked columns that reach here.
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        var lstDicFieldRowIndexTmp = from c in this.lstLocalRepeatDicFieldRowIndex where c.ContainsKey(field) && c.ContainsValue(iRowIndex) select c;
                        if (lstDicFieldRowIndexTmp.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);//此方式将节省记录检测的时间，避免反复检测同一单元格
                        }
                    }
                    // 修改-组合查询重复模式下的输入框，离开时候消除错误                    
                    else
                    {
                        // When the flag did not come from the server, clearing removes the red
                        // border and the entry but leaves the cell's Tag untouched.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);//此方式将节省记录检测的时间，避免反复检测同一单元格
                    }
                }

                //是否有错误
                if (dicCellErr.Count == 0)
                {
                    // repeatCheckOk comes back only when no flagged cell remains anywhere in
                    // dgNew, not merely when this one is cleared.
                    dgNew.repeatCheckOk = true;
                }

            }
        }

        /// <summary>
        /// DataGridCell输入本地检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            //正确结束，不然createTime在后续修改的时候，createTime恢复原值时会更新成为当前时间
            this.OperMode = DataOperMode.None;


            // Only columns whose header is in lstRepeatCheck are checked; editing any other column
            // ends here, after OperMode has already been reset.
            if (this.lstRepeatCheck == null || this.lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }

            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
                
            //当前数据对象名称
            String objName = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path; 
            
            //编辑的当前单元格
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
                        
            //编辑的数据时,原始数据是有的,输入是为空放新增模式,否则为空不行
            String dgcValue = (e.EditingElement as TextBox).Text;
            // Input made only of spaces skips both checks, so a cell that has been emptied keeps
            // whatever flag it already had.
            if (dgcValue.Replace(" ", "") == "")
            {
                return;
            }

            // The cell being checked is stored in the public dgCurChkCell before the server
            // request goes out.
            dgCurChkCell = dgc;

            //检测当前单元格数据与本地数据数据集数据的是否有重复
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref this.lstLocalRepeatDicFieldRowIndex))
            {
                // A local clash turns repeatCheckOk off. localRepeatCheck receives dicCellErr and
                // the row index list by ref, so it can change both.
                dgNew.repeatCheckOk = false;
            }

            // The server check is sent whatever the local result was, with farmCode plus this
            // column's binding path and the typed value, for example farmCode and batchNo.
            ArrayList lstChk = new ArrayList();
            Dictionary<String, String> dicChk = new Dictionary<string, string>();

            dicChk.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicChk.Add(objName, dgcValue);
            lstChk.Add(dicChk);
            
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory", lstChk);

        }

        /// <summary>
        /// 记录本地重复性检测
        /// UnloadingRow: 每次滚动离开,同时结束编辑。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Looks in dicCellErr for a cell on the row being unloaded and re-runs
            // localRepeatCheck for the first one found. The loop stops there because that call
            // gets dicCellErr by ref and may change it while it is being indexed.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                //清除时，如果 information业务层已经在更新引起的异常情况下，FromServerRltExc为 true,Tag本地检测与服务器返回检测的会被清空，BorderBrush本地检测与服务器返回检测的会被清空
                //FromServerRltExc为 false层，Tag与本地检测的会被清空，BorderBrush本地检测会被清空
                DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                // Cells are matched to the row by data item through DataGridCellInfo, not by
                // visual position, so a recycled row container is not confused with another row's
                // data.
                if (dgci.Item == e.Row.Item) //删除的数据,会返回null
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref this.lstLocalRepeatDicFieldRowIndex);

                    break;
                }
            }
            //检查错误字典是否为零
            if (dicCellErr.Count == 0)
            {
                // Saving is allowed again once every flag is gone, including when the re-check
                // above removed the last one.
                dgNew.repeatCheckOk = true;
            }
        }


        public void finishEdit()
        {
            // Collapses the overlay and the edit form together; the settlement and query popups
            // have their own close handlers.
            this.spBG.Visibility = Visibility.Collapsed;
            this.bdEditWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 加载右键菜单
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // Other handlers rely on the item order: index 0 is settle, 1 is delete settlement, 2
            // is view and 3 is delete. cm_MouseMove and cm_Loaded reach the items by these
            // positions.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // The owning grid is stored in Tag so that cm_Loaded can reach it from the menu
            // sender.
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);
            MenuItem item_2 = new MenuItem();
            item_2.Header = "结算";
            item_2.FontSize = 15;
            item_2.Icon = new Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextSettlement.png", UriKind.Relative)) };
            item_2.Click += new RoutedEventHandler(this.menuSettlement_Click);

            MenuItem item_delSettle = new MenuItem();
            item_delSettle.Header = "删除结算";
            item_delSettle.FontSize = 15;
            item_delSettle.Icon = new Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextSettlementDel.png", UriKind.Relative)) };
            item_delSettle.Click += new RoutedEventHandler(this.menuSettlementDel_Click);

            MenuItem item_2_1 = new MenuItem();
            item_2_1.Header = "查看";
            item_2_1.FontSize = 15;
            item_2_1.Icon = new Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextView.png", UriKind.Relative)) };
            item_2_1.Click += new RoutedEventHandler(this.menuView_Click);
            MenuItem item_3 = new MenuItem();
            item_3.Header = "删除";
            item_3.FontSize = 15;
            item_3.Icon = new Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            item_3.Click += new RoutedEventHandler(this.btDel_Click);
            cm.Items.Add(item_2);
            cm.Items.Add(item_delSettle);
            cm.Items.Add(item_2_1);
            cm.Items.Add(item_3);

            //根据权限判断右键菜单功能的显示与否
            App.contextMenuPower(this, cm); //是否可右键选择

            // The menu is attached to the grid after App.contextMenuPower has processed the full
            // item list, and cm_Loaded then sets visibility and enablement for the selected row.
            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }


        /// <summary>
        /// 删除结算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuSettlementDel_Click(object sender, RoutedEventArgs e)
        {
            // Works on dgFind's current selection, and nothing is sent unless the user answers
            // Yes.
            DataRow dr = ((dgFind.SelectedItem as DataRowView).Row);
            if (MessageBox.Show("确定删除批次号 " + dr["batchNo"].ToString() + " 的\"结算\"吗？", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }

            // EditData is routed to deleteBatchBySettlement. It sets the status back to "未结算" with
            // an empty balanceDate and sends the row's updateBy and updateTime as the grid shows
            // them, with the selected row index as a second list entry.
            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.EditData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.source = this.GetType().Name;
            cmMain.methodName = "deleteBatchBySettlement";
            cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";

            Dictionary<String, String> dicChanges = new Dictionary<string, string>();
            dicChanges.Add("id", dr["id"].ToString());
            dicChanges.Add("batchNo", dr["batchNo"].ToString());
            dicChanges.Add("status", "未结算");
            dicChanges.Add("balanceDate", "");
            dicChanges.Add("updateBy", dr["updateBy"].ToString());
            dicChanges.Add("updateTime", dr["updateTime"].ToString());
            cmMain.aryList.Add(dicChanges);
            cmMain.aryList.Add(dgFind.SelectedIndex);

            Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(dataToSend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 结算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuSettlement_Click(object sender, RoutedEventArgs e)
        {
            // Only opens the settlement form. The request is sent later by
            // btnUpdateSettlement_Click, which reads dgFind.Items at the index stored in
            // bdSettlementWindow.Tag, so it uses whatever row sits at that index when the form is
            // submitted.
            DataRow dr = ((dgFind.SelectedItem as DataRowView).Row);
            DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();
            dtEdit.ImportRow(dr);

            this.spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            this.spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(this.bdSettlementWindow, clnCount);
            Grid.SetRowSpan(this.bdSettlementWindow, rowCount);
            this.bdSettlementWindow.Visibility = Visibility.Visible;
            this.bdSettlementWindow.Tag = dgFind.SelectedIndex;
            this.txtSettlementBatchNo.Text = dtEdit.Rows[0]["batchNo"].ToString();
        }

        /// <summary>
        /// 查看
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuView_Click(object sender, RoutedEventArgs e)
        {
            // Opens the query window for the selected batch. The batch number stored in
            // bdQueryWindow.Tag is what all four detail requests send.
            DataRow dr = ((dgFind.SelectedItem as DataRowView).Row);
            DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();
            dtEdit.ImportRow(dr);

            this.spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            this.spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(this.bdQueryWindow, clnCount);
            Grid.SetRowSpan(this.bdQueryWindow, rowCount);
            this.bdQueryWindow.Visibility = Visibility.Visible;
            this.bdQueryWindow.Tag = dtEdit.Rows[0]["batchNo"].ToString();
            this.txtQueryBatchNo.Text = "批次: " + dtEdit.Rows[0]["batchNo"].ToString();

            // Loads only the tab already selected in tbQuery, and the other tabs load when their
            // labels are clicked. A selected index outside 0 to 3 sends nothing.
            if (tbQuery.SelectedIndex == 0)
            {
                this.getBatchNoDetails();
            }
            else if (tbQuery.SelectedIndex == 1)
            {
                this.getBatchNoPigCountChange();
            }
            else if (tbQuery.SelectedIndex == 2)
            {
                this.getUseMaterielChange();
            }
            else if (tbQuery.SelectedIndex == 3)
            {
                this.getImmuneHealthcare();
            }

        }

        /// <summary>
        /// 右键菜单-鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            // The pointer position is taken relative to the menu and compared with its Width and
            // Height. Outside, all four icons are collapsed; inside, they are shown.
            Point pt = Mouse.GetPosition(cm);//获取父元素的焦点

            if (pt.X > cm.Width || pt.X < 0 || pt.Y > cm.Height || pt.Y < 0)//鼠标在菜单外部
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Collapsed;
                // The first two items change foreground only while enabled, so a settle item that
                // cm_Loaded disabled keeps its gray color.
                if (mi.IsEnabled)
                {
                    mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                }

                MenuItem mi2 = cm.Items[1] as MenuItem;
                Image img2 = mi2.Icon as Image;
                img2.Visibility = Visibility.Collapsed;
                if (mi2.IsEnabled)
                {
                    mi2.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                }

                MenuItem mi3 = cm.Items[2] as MenuItem;
                Image img3 = mi3.Icon as Image;
                img3.Visibility = Visibility.Collapsed;
                mi3.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem mi4 = cm.Items[3] as MenuItem;
                Image img4 = mi4.Icon as Image;
                img4.Visibility = Visibility.Collapsed;
                mi4.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (pt.X < cm.Width && pt.X > 0 && pt.Y < cm.Height && pt.Y > 0)//鼠标在菜单内部
            {
                // A point exactly on an edge (X or Y equal to 0 or to the size) matches neither
                // branch, so that mouse move changes nothing.
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Visible;
                if (mi.IsEnabled)
                {
                    mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                }

                MenuItem mi2 = cm.Items[1] as MenuItem;
                Image img2 = mi2.Icon as Image;
                img2.Visibility = Visibility.Visible;
                if (mi2.IsEnabled)
                {
                    mi2.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                }

                MenuItem mi3 = cm.Items[2] as MenuItem;
                Image img3 = mi3.Icon as Image;
                img3.Visibility = Visibility.Visible;
                mi3.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem mi4 = cm.Items[3] as MenuItem;
                Image img4 = mi4.Icon as Image;
                img4.Visibility = Visibility.Visible;
                // Inside the menu, only the fourth item (delete) takes
                // App.MouseInMenuForeDisableCmdColor; the other three keep
                // MouseOutOfMenuForeColor.
                mi4.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// 菜单加载的时候一些制度处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // 菜单是否显示，整个菜单显示不显示，同时判断菜单显示隐藏是否拥有权限
            DataGrid cm = (sender as ContextMenu).Tag as DataGrid;
            // All items are hidden when no row is selected or the pointer is at Y of 27 or less
            // relative to the grid, and shown otherwise. The test is repeated for each item but
            // gives the same result for all of them.
            for (int i = 0; i < cm.ContextMenu.Items.Count; i++) 
            {
                MenuItem mi = cm.ContextMenu.Items[i] as MenuItem;

                //是否显示右键菜单
                Point pt = Mouse.GetPosition(cm);//获取父元素的焦点
                if (cm.SelectedItem == null || pt.Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
            
            // 子菜单灰白
            DataRow drvBatchNoSelect = (dgFind.SelectedItem as DataRowView).Row;//当前行数据
            // The selected row comes from dgFind itself rather than from the grid in Tag. The
            // settle items are adjusted only when the user has the right to both of them;
            // otherwise they keep what App.contextMenuPower set.
            MenuItem menuSettle = cm.ContextMenu.Items[0] as MenuItem;
            MenuItem menuSettleDel = cm.ContextMenu.Items[1] as MenuItem;
            if (!App.getContextMenuPower(this, menuSettle) || !App.getContextMenuPower(this, menuSettleDel))
            {
                return;
            }
            
            // Exactly one settle action is enabled. A "已结算" row allows only deleting the
            // settlement, any other status allows only settling, and the disabled one is grayed
            // with #D3D3D3.
            if (drvBatchNoSelect["status"].ToString() == "已结算")
            {
                menuSettle.IsEnabled = false;
                menuSettle.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D3D3D3"));
                menuSettleDel.IsEnabled = true;
                menuSettleDel.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else
            {
                menuSettle.IsEnabled = true;
                menuSettle.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                menuSettleDel.IsEnabled = false;
                menuSettleDel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D3D3D3"));
            }
        }

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A right-click first selects the row under the pointer, so the menu handlers, which
            // all read dgFind.SelectedItem, act on that row.
            DataGrid dg = sender as DataGrid;
            Point pt = Mouse.GetPosition(dg);//获取父元素的焦点

            DataGridRow rightClickRow = TreeHelper.FindPointProperty<DataGridRow>(dg, pt);
            DataGridRow dgr = rightClickRow as DataGridRow;
            // The menu height is set on every opening, before the decision whether to cancel.
            new CtrlsOper().SetContextMenuHeight(dg.ContextMenu);
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }

            // Opening is cancelled when nothing is selected or the pointer is at Y of 40 or less
            // relative to the grid.
            if (dg.SelectedItem == null || pt.Y <= 40)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 获取数据进行分页查询信息
        /// </summary>
        /// <returns></returns>
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Builds the paged query. pageIndex is the 1-based page requested, isExport asks for
            // the same query as an export, and the current sort field and direction go with it.
            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.SelectData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.iTargetPageIndex = pageIndex;
            cmMain.msgRltDisplay = false;
            cmMain.displayDisabled = true;
            cmMain.isExport = isExport;
            cmMain.orderByField = this.orderByField;
            cmMain.orderDirection = this.orderDirection;
            cmMain.isManualQuery = true;
            cmMain.source = this.GetType().Name;
            cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
            Dictionary<String, String> dicQuery = new Dictionary<string, string>();
            // Every filter is always sent, with "" meaning no filter; a batch number made only of
            // spaces becomes "", and any other value is trimmed.
            dicQuery.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());//创建数据视图
            dicQuery.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            dicQuery.Add("batchNo", txtBatchNo.Text.Replace(" ", "") == "" ? "" : txtBatchNo.Text.Trim());
            // Dates are sent as the DatePicker's display text, so their format follows the
            // picker's date format and culture.
            dicQuery.Add("batchDateStart", dpBatchDateStart.Text == "" ? "" : dpBatchDateStart.Text);
            dicQuery.Add("batchDateEnd", dpBatchDateEnd.Text == "" ? "" : dpBatchDateEnd.Text);
            dicQuery.Add("batchType", cmbBatchType.SelectedValue == null ? "" : cmbBatchType.SelectedValue.ToString());
            dicQuery.Add("status", cmbStatus.SelectedValue == null ? "" : cmbStatus.SelectedValue.ToString());
            cmMain.aryList.Add(dicQuery);

            Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(dataToSend);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // isSelectClick is cleared after every request, even one that failed to send, so
            // cmbPageGoTo_SelectionChanged ignores selection changes until something sets the
            // public flag back to true.
            this.isSelectClick = false;
        }

        /// <summary>
        /// 跳转到首页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // iCurrent and iMaxPageCount are public and both start at 1, so next and last stay on
            // page 1 until something updates iMaxPageCount.
            iCurrent = 1;
            this.FindData(1);
        }

        /// <summary>
        /// 向前翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Previous and next stay within 1 to iMaxPageCount. For example, with iCurrent 3 of 5,
            // previous asks for page 2 and next for page 4; at page 1 or page 5 the matching
            // button sends nothing.
            if (this.iCurrent > 1)
            {
                iCurrent = iCurrent - 1;
                this.FindData(iCurrent);
            }
        }
        /// <summary>
        /// 向后翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                iCurrent = iCurrent + 1;
                this.FindData(iCurrent);
            }
        }
        /// <summary>
        /// 跳转到尾页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Last skips the range check and asks for iMaxPageCount directly; for example, with 5
            // pages it asks for page 5.
            iCurrent = iMaxPageCount;
            this.FindData(iMaxPageCount); 
        }
        /// <summary>
        /// 跳转到指定页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //附查询资料时不进行刷新
            if (!this.isSelectClick)
            {
                return;
            }

            if (this.cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text must parse as an integer, because Convert.ToInt32
                // throws otherwise.
                this.FindData(Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        /// <summary>
        /// 更改编辑输入框时的名称检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Skips the server check for a blank name or for one equal to txtName.Tag, the name
            // stored in btEdit_Click; Tag must be set before this runs, or ToString throws.
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
            {//新增名称为空,修改名称未改变，无需回调接口
                return; 
            }

            ArrayList lstChk = new ArrayList();
            Dictionary<String, String> dicChk = new Dictionary<string, string>();
            dicChk.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicChk.Add("name", txt.Text);
            lstChk.Add(dicChk);
            // The duplicate check goes to the C_t_yard controller with the farm code and the typed
            // name.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", lstChk);
        }

        /// <summary>
        /// Row headers show 1-based positions among the rows in dgFind's current items; for
        /// example, the first item shows 1.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //序号
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 数据更新后，提交后，服务器返回数据
        /// </summary>
        /// <param name="isSuccess"></param>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            //检测重复错误
            if(isSuccess)
            {
                // Success needs no action here. On failure, the progress box opened by
                // actionAllCellToServer is reused to show the duplicate message instead of being
                // closed.
                return;
            }

            this.operMessageBox(true, "数据有重复,保存失败！");
        }

        /// <summary>
        /// 显示隐藏操作提示框
        /// </summary>
        /// <param name="isOpen"></param>
        public void operMessageBox(bool isOpen, String msg = "")
        {
            // The box is re-linked to the overlay and spans on every call, so it picks up the
            // current clnCount and rowCount. msg defaults to "" for closing.
            this.bdMessageBox.msg = msg;
            this.bdMessageBox.spParent = this.spBG;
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

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // Hover highlight: the previously hovered row gets its saved brush back, then the row
            // under the pointer saves its background into scb and is painted with
            // App.MouseRowBackColor. Moving off all rows restores the last row but keeps dgrPre,
            // so later moves restore it again with the same brush.
            Point pt = e.GetPosition(this.dgFind);
            DataGridRow rawNoHeader = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, pt);
            DataGridRow dgr = rawNoHeader as DataGridRow;

            //还原以前的
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }

            //新鼠标停留位置存储
            if (rawNoHeader != null)
            {
                // The brush is saved after the restore above, so when the pointer stays on the
                // same row scb receives that row's original brush again rather than the highlight
                // color.
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);

                dgrPre = dgr;
            }
        }

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
        }

        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // The combo box that raised the event is identified by the path of its SelectedValue
            // binding, which is the DataRow field it edits.
            ComboBox cb = sender as ComboBox;
            Binding bindItem = BindingOperations.GetBinding(cb, ComboBox.SelectedValueProperty);
            String sDataName = bindItem.Path.Path;

            if (sDataName == "roomNumber")
            {
                if (cb.SelectedValue == null)
                {
                    return;
                }
                // For a room pick, the row's batch type is read first. An empty type or one
                // containing "后备" skips the server check, so only other types ask
                // checkUnSettledBatchCountAtRoomNumber about unsettled batches in that room.
                string batchType = dgNew.getCellValueFromBindField("batchType", false);
                //只有栋位为后备  的栋位 才允许添加多个批次
                if (batchType == "" || batchType.IndexOf("后备") != -1) //是后备时,允许重复
                {
                    return;
                }
                ClassMsg cmMain = new ClassMsg();
                cmMain.cmd = msgCommand.SelectData;
                cmMain.mtype = msgType.SendRequest;
                cmMain.msgRltDisplay = false;
                cmMain.displayDisabled = true;
                cmMain.source = this.GetType().Name;
                cmMain.methodName = "checkUnSettledBatchCountAtRoomNumber";
                cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
                // Arguments are positional: aryList[0] is the farm code and aryList[1] is the room
                // value read from the row with the true flag, whereas batchType was read with
                // false.
                cmMain.aryList.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cmMain.aryList.Add(dgNew.getCellValueFromBindField("roomNumber", true));
  
               Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
               try
               {
                   App.tcpClient.Send(dataToSend);
               }
               catch (Exception ex)
               {
                   MessageBox.Show(ex.Message);
               }

            }
            else if (sDataName == "batchType")
            {
                if (cb.SelectedValue == null)
                {
                    return;
                }

                Dictionary<string, string> dictTmp = null;

                // The batch type code decides which yard types fill the row's room list, and two
                // of the codes share one list of two yard types. A code not listed leaves dictTmp
                // null, and it is passed to resetComboxItemSource unchanged.
                switch(cb.SelectedValue.ToString())
                {
                    case "zz":
                        dictTmp = Method.Method.getYardNameFromType(new List<string>{"cz"});
                        break;
                    case "byz":
                        dictTmp = Method.Method.getYardNameFromType(new List<string> { "by" });
                        break;
                    case "yfz":
                        dictTmp = Method.Method.getYardNameFromType(new List<string> { "yf" });
                        break;
                    case "hbgz":
                    case "hbmz":
                        dictTmp = Method.Method.getYardNameFromType(new List<string> { "hb", "ph" });
                        break;
                }

                dgNew.resetComboxItemSource("roomNumber", dictTmp);
            }
            
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Any cell whose content is a TextBox becomes read-only when it gets focus, and
            // IsReadOnly stays set afterwards.
            DataGridCell dgc = (sender as DataGridCell);
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        private void btnCloseSettlement_Click(object sender, RoutedEventArgs e)
        {
            // Collapses the overlay and the settlement form together.
            this.spBG.Visibility = Visibility.Collapsed;
            this.bdSettlementWindow.Visibility = Visibility.Collapsed;
        }

        private void btnUpdateSettlement_Click(object sender, RoutedEventArgs e)
        {
            // Only a non-blank settlement date is required here. Convert.ToDateTime below throws
            // FormatException for text it cannot parse, and that happens before the try block.
            if (this.dpSettlementDate.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("结算日期不能为空！");
            }
            else
            {
                ClassMsg cmMain = new ClassMsg();
                cmMain.cmd = msgCommand.EditData;
                cmMain.mtype = msgType.SendRequest;
                cmMain.source = this.GetType().Name;
                cmMain.methodName = "batchNoSettlement";
                cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
                // The row is fetched by the index that menuSettlement_Click stored in
                // bdSettlementWindow.Tag.
                DataRow dr = ((dgFind.Items[int.Parse(this.bdSettlementWindow.Tag.ToString())] as DataRowView).Row); //当前行数据
                // Settlement sends one commercial-inventory row built from the batch row: the same
                // id and batch number, the room converted from its name by getRoomNumberFromName,
                // liveCount from pigCount (which only dtSourceFind has), inventoryCount "0", and
                // the audit fields left empty.
                DataTable dtInventory = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.GoodsPigManager.M_t_commercialInventory()).Clone();
                DataRow drInventory = dtInventory.NewRow();
                drInventory["id"] = dr["id"].ToString();
                drInventory["farmCode"] = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                drInventory["batchNo"] = dr["batchNo"].ToString();
                drInventory["roomNumber"] = midaVo.Method.Method.getRoomNumberFromName(dr["roomNumber"].ToString());
                drInventory["liveCount"] = dr["pigCount"].ToString();
                drInventory["inventoryCount"] = "0";
                drInventory["differenceCount"] = "";
                // Spaces are removed before parsing, and the date is sent in the yyyy-MM-dd
                // format.
                drInventory["inventoryDate"] = Convert.ToDateTime(this.dpSettlementDate.Text.Replace(" ", "")).ToString("yyyy-MM-dd");
                drInventory["checker"] = "";
                drInventory["creator"] = "";
                drInventory["createTime"] = "";
                drInventory["updateBy"] = "";
                drInventory["updateTime"] = "";
                dtInventory.Rows.Add(drInventory);
                cmMain.tables.Add(dtInventory);

                Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
                try
                {
                    App.tcpClient.Send(dataToSend);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void btnCloseDetails_Click(object sender, RoutedEventArgs e)
        {
            // Collapses only the overlay and leaves the details border as it is.
            this.spBG.Visibility = Visibility.Collapsed;
        }

        private void btnCloseQuery_Click(object sender, RoutedEventArgs e)
        {
            // Closing the query window hides the overlay and the window together.
            this.spBG.Visibility = Visibility.Collapsed;
            this.bdQueryWindow.Visibility = Visibility.Collapsed;
        }

       

        private void dgFindDetails_MouseMove(object sender, MouseEventArgs e)
        {
            // Uses the same hover logic as dgFind_MouseMove but with its own saved row and brush,
            // so highlights in the two grids do not overwrite each other's state.
            Point pt = e.GetPosition(this.dgFindDetails);
            DataGridRow rawNoHeader = TreeHelper.FindPointProperty<DataGridRow>(this.dgFindDetails, pt);
            DataGridRow dgr = rawNoHeader as DataGridRow;

            //还原以前的
            if (dgrPreDetails != null)
            {
                dgrPreDetails.Background = scbDetails;
            }

            //新鼠标停留位置存储
            if (rawNoHeader != null)
            {
                scbDetails = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);

                dgrPreDetails = dgr;
            }
        }

        /// <summary>
        /// Row headers show 1-based positions, as in dgFind_LoadingRow.
        /// </summary>
        private void dgFindDetails_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //序号
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// The date can not exceed the current time,limit the end date of the calendar control
        /// </summary>
        private void dpSettlementDate_Loaded(object sender, RoutedEventArgs e)
        {
            DatePicker dp = sender as DatePicker;

            // Limits the calendar to today's date, with the time at midnight; the limit is set
            // each time the picker loads.
            dp.DisplayDateEnd = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export reuses the current filters and sort with isExport set and starts at page 1;
            // it also clears isSelectClick, as every FindData call does.
            this.FindData(1, true);
        }

        private void btnCloseBatchNoPigCountChange_Click(object sender, RoutedEventArgs e)
        {
            this.spBG.Visibility = Visibility.Collapsed;
        }

        private void btnCloseBatchNoUseMaterielChange_Click(object sender, RoutedEventArgs e)
        {
            this.spBG.Visibility = Visibility.Collapsed;
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Sorting inside the grid is suppressed and the server sorts instead. The stored
            // direction is used before it is toggled, so clicks alternate desc, asc, desc no
            // matter which column is clicked, and every sort asks again for page 1.
            e.Handled = true;

            this.orderDirection = this.orderSortColumnDirection;
            // The sort field is the column's binding path, which assumes a text column with a
            // Binding.
            this.orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            this.FindData(1);
            

            // Toggled after the request is sent, so the field holds the direction for the next
            // header click.
            if (this.orderSortColumnDirection == "desc")
            {
                this.orderSortColumnDirection = "asc";
            }
            else
            {
                this.orderSortColumnDirection = "desc";
            }
        }

        private void lbDetails_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each tab label reloads its data on click, using the batch number that menuView_Click
            // stored in bdQueryWindow.Tag.
            this.getBatchNoDetails();
        }

        private void lbPigCountChange_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.getBatchNoPigCountChange();
        }

        private void lbUseMaterielChange_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.getUseMaterielChange();
        }

        private void lbImmuneHealthcare_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.getImmuneHealthcare();
        }

        private void getBatchNoDetails()
        {
            // All detail requests have the same shape: SelectData to a named server method with a
            // farmCode and batchNo filter. This one differs from the other three by not setting
            // displayDisabled.
            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.SelectData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.source = this.GetType().Name;
            cmMain.methodName = "batchNoDetails";
            cmMain.msgRltDisplay = false;
            cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
            Dictionary<String, String> dicQuery = new Dictionary<string, string>();
            dicQuery.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());//创建数据视图
            dicQuery.Add("batchNo", this.bdQueryWindow.Tag.ToString());
            cmMain.aryList.Add(dicQuery);

            Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(dataToSend);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void getBatchNoPigCountChange()
        {
            // Same request shape as getBatchNoDetails, sent to batchNoPigCountChange with
            // displayDisabled set.
            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.SelectData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.msgRltDisplay = false;
            cmMain.displayDisabled = true;
            cmMain.source = this.GetType().Name;
            cmMain.methodName = "batchNoPigCountChange";
            cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
            Dictionary<String, String> dicQuery = new Dictionary<string, string>();
            dicQuery.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());//创建数据视图
            dicQuery.Add("batchNo", this.bdQueryWindow.Tag.ToString());
            cmMain.aryList.Add(dicQuery);

            Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(dataToSend);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void getUseMaterielChange()
        {
            // Same request shape as getBatchNoDetails, sent to batchNoUseMaterielChange with
            // displayDisabled set.
            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.SelectData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.msgRltDisplay = false;
            cmMain.displayDisabled = true;
            cmMain.source = this.GetType().Name;
            cmMain.methodName = "batchNoUseMaterielChange";
            cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
            Dictionary<String, String> dicQuery = new Dictionary<string, string>();
            dicQuery.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());//创建数据视图
            dicQuery.Add("batchNo", this.bdQueryWindow.Tag.ToString());
            cmMain.aryList.Add(dicQuery);

            Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(dataToSend);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void getImmuneHealthcare()
        {
            // Same request shape as getBatchNoDetails, sent to the getImmuneHealthcare server
            // method with displayDisabled set.
            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.SelectData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.msgRltDisplay = false;
            cmMain.displayDisabled = true;
            cmMain.source = this.GetType().Name;
            cmMain.methodName = "getImmuneHealthcare";
            cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
            Dictionary<String, String> dicQuery = new Dictionary<string, string>();
            dicQuery.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());//创建数据视图
            dicQuery.Add("batchNo", this.bdQueryWindow.Tag.ToString());
            cmMain.aryList.Add(dicQuery);

            Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(dataToSend);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 给右键菜单使用的删除方法
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the selected batch only after a Yes answer to a warning that every record
            // tied to the batch number is removed for good; only the row id is sent, as
            // aryList[0].
            DataRow dr = ((dgFind.SelectedItem as DataRowView).Row);
            if (MessageBox.Show("确定删除批次号 " + dr["batchNo"].ToString() + " 吗？将删除该批次号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }

            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.DeleteData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.source = this.GetType().Name;
            cmMain.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory";
            cmMain.aryList.Add(dr["id"].ToString());
            Byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(dataToSend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
