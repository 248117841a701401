/*
 * Provides the WPF page for querying and entering goods-pig purchase orders, and talks to a data
 * server by sending serialized ClassMsg requests over App.tcpClient. Replies come in through the
 * InterNetMessage Reivce* methods, which post the matching delegate to the page Dispatcher; each
 * handler then passes the page itself to a new C_t_order controller. On the query side, FindData
 * builds the filter, page and sort request, and the paging, sorting and export handlers all go
 * through it. On the entry side, btnNew_Click stamps an order code on new dgNew rows, the combo
 * columns cascade from batch type to room to batch number to start date, and btnSave_Click
 * validates and uploads the whole dtSourceNew table. dicCellErr holds the cells currently in error
 * and sets dgNew.repeatCheckOk; Page_Loaded has to run first because it creates both DataTables.
 */
using DataModule;
using midaVo.Method;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    /// <summary>
    /// 订单采购
    /// </summary>
    public partial class PageOrder : Page, InterNetMessage
    {
        /// <summary>
        /// 处理类型代理
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        /// <summary>
        /// The remaining delegate types share HandlerSelect's signature, so each handler method can
        /// be wrapped and passed to Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// 处理类型代理
        /// </summary>
        public HandlerSelect mothedSelect;
        /// <summary>
        /// These delegate fields are created once in the constructor and are what the Reivce*
        /// methods post to the Dispatcher.
        /// </summary>
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        //查询DataTable
        public DataTable dtSourceFind;
        //录入DataTable
        public DataTable dtSourceNew;
        /// <summary>
        /// 当前DataGrid(添加行时，获取焦点的列可能是lower列而不login_account列)
        /// </summary>
        public string curDataGrid;
        /// <summary>
        /// 存储格式有误的单元格 数据grid对应的数据表存储行，列
        /// </summary>
        public List<int[]> lstIntErr = null;

        //table中的repeatValue是每行数据使用,此变量在页面总体使用
        //格式:   字段code-->repeatValue key为每行    value code为  batchDt  uniteCode之类的
        //在check前先清，配合服务器端使用  
        private List<string> lstRepeatCheck;
        //dialog的遮罩层所在Grid的列、行
        private int clnCount;
        /// <summary>
        /// rowCount and clnCount hold the Grid.Row and Grid.Column attached values of the page's
        /// root Grid, read in Page_Loaded, and are later used as the row and column spans for the
        /// overlay, the edit border and the message box.
        /// </summary>
        private int rowCount;
        //场内批次类型配置
        private int batchType;

        #region 尽量复用的字段
        /// <summary>
        /// 为了引入时 重复检测时不访问服务器
        /// </summary>
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// 当前获取焦点的单元格
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// 区分查询调用还是下一页调用
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// 最大页数
        /// </summary>
        public int iMaxPageCount = 1;
        /// <summary>
        /// 当前页
        /// </summary>
        public int iCurrent = 1;
        /// <summary>
        /// 标题可操作的权限
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        //cell错误的一些记录，Key Grid错误列    datagrid 对应的数据表中存储的行.列集合
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// The row last highlighted by dgFind_MouseMove; scb holds that row's own background so the
        /// highlight can be undone.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        #endregion

        /// <summary>
        /// All five delegates are bound here, so the Reivce* methods always have a non-null
        /// delegate to post, whenever a reply arrives.
        /// </summary>
        public PageOrder()
        {
            InitializeComponent();
            this.mothedSelect = new HandlerSelect(this.Select);
            this.mothedInsert = new HandlerInsert(this.Insert);
            this.mothedEdit = new HandlerEdit(this.Edit);
            this.mothedDelete = new HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }

        /// <summary>
        /// 处理接收到的消息
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            //此语句等同于 this.select(cmRecv);此处涉及到线程
            //调用类的线程 与 添加到的模块不一致
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
        }

        /// <summary>
        /// BeginInvoke returns at once; Insert runs later on the UI thread, which lets the network
        /// thread hand off the reply without touching controls itself.
        /// </summary>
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

        /// <summary>
        /// A new controller is created for each message and is not kept; because the page is passed
        /// in, the controller works with this page's public fields and controls.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.GoodsPigManager.C_t_order().Select(this,cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.GoodsPigManager.C_t_order().Insert(this,cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.GoodsPigManager.C_t_order().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.GoodsPigManager.C_t_order().Delete(this, cmRecv);
        }

        /// <summary>
        /// 服务器返回重复检测结果
        /// </summary>
        /// <param name="cmRecv"></param>
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.GoodsPigManager.C_t_order().CheckRepeat(this, cmRecv);
        }

        /// <summary>
        /// 页面加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //由于是帐套中弹出的页面也可以预览，但不可打开，所以加这个if
            if (App.addSourceToDic(this, false))
            {
                //加载上下文菜单
                if (App.contextMenuPower(this))
                {
                    //R_loginAccount_powerSubModule中含有且menuItemPower,所以没有权限的菜单项
                    LoadContextMenu(dgFind);
                }
                // Tells the entry grid which page owns it, using the same class name that is sent
                // as cmSend.source in every request.
                this.dgNew.sourceClassName= this.GetType().Name;
                //设置查询datagrid的Itemsource
                this.dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.GoodsPigManager.M_t_order()).Clone();
                // Rows[0] requires App.dt_PigFarm to hold at least one farm row, or an
                // IndexOutOfRangeException is thrown; every new row then gets that farm's code.
                this.dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // weight, totalMoney and pigCount default to "0", so a newly added row has
                // pigCount "0" and is rejected by btnSave_Click ("must be greater than zero")
                // until a count is entered.
                this.dtSourceFind.Columns["weight"].DefaultValue = "0";
                this.dtSourceFind.Columns["totalMoney"].DefaultValue = "0";
                this.dtSourceFind.Columns["pigCount"].DefaultValue = "0";
                // Copy is taken after the defaults are set, so the entry table gets the same
                // schema and defaults; dtSourceFind is an empty Clone, so dtSourceNew also starts
                // with no rows.
                this.dtSourceNew = dtSourceFind.Copy();
                this.dgFind.ItemsSource = dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;
                // A batchType of 0 makes both getBatchHistory and the roomNumber cascade swap the
                // batch-number list for the batch-type dictionary.
                batchType = midaVo.Method.Method.getBatchTypeFromFarmConfig();

                //设置录入datagrid列样式
                this.dgNew.setReadOnlyColumn(new List<string> { "订单号" , "饲养开始日期"});
                // These are display headers, not field names; setLstCmbCln and setLstCmbClnBind on
                // the next lines are paired by position, so "批次类型" maps to batchType, "栋位" to
                // roomNumber and "转入阶段/批次" to batchNo.
                List<string> lstInputCln = new List<string> { "订单号","批次类型","栋位","转入阶段/批次","引入数量", "重量","金额" };
                this.dgNew.setLstCmbCln(new List<string> { "批次类型", "栋位", "转入阶段/批次" });
                this.dgNew.setLstCmbClnBind(new List<string> { "batchType", "roomNumber", "batchNo" });
                this.dgNew.setInputColumn(lstInputCln);
                this.dgNew.setLstDateClnBind(new List<string> { "birthDate", "intoDate" });
                this.dgNew.setInputClnNumber(new List<string> { "引入数量", "重量", "金额" });
                // Must come after batchType is read, because getBatchHistory checks it.
                getBatchHistory();
                
            }

            //窗口最大化
            CtrlsOper.MaxWindowClient(this);

            //dialog的遮罩层要在Grid范围内
            clnCount = Grid.GetColumn(this.Content as Grid);
            // Runs outside the if block, so the spans are set even when addSourceToDic returns
            // false.
            rowCount = Grid.GetRow(this.Content as Grid);
            // Space-key editing is turned on for the entry grid whether or not the setup above
            // ran.
            this.dgNew.isSpaceEdit = true;
        }

        public void refreshComboBoxSource()
        {
            // CurrentPosition is -1 when the grid has no current item; in that case nothing is
            // reset.
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }
            // Reloads the batch-type choices and empties the room and batch choices, so the
            // three-level cascade starts over from batch type.
            Dictionary<string, string> dicPara = Method.Method.getGoodsPigBatchType();
            dgNew.resetComboxItemSource("batchType", dicPara, -1);
            dgNew.resetComboxItemSource("roomNumber", new Dictionary<string, string>(), -1);
            dgNew.resetComboxItemSource("batchNo", new Dictionary<string, string>(), -1);
        }

        /// <summary>
        /// Fills two sets of combo sources: the three dictionaries for dgNew's combo columns, and
        /// the filter combos cmbBatchType, cmbRoomNumber and cmbBatchNo used by FindData.
        /// </summary>
        private void getBatchHistory()
        {
            List<Dictionary<string, string>> lst = new List<Dictionary<string, string>>();
            Dictionary<string, string> dicYardNumber = new Dictionary<string, string>();
            Dictionary<string, string> dicBatchNo = new Dictionary<string, string>();


            Dictionary<string, string> dic = midaVo.Method.Method.getGoodsPigBatchType();
            Dictionary<string, string> dicCmbBatchType = midaVo.Method.Method.getGoodsPigBatchType();

            // Only yards of these four types are offered in the room filter.
            List<string> lstYardType = new List<string> { "hb", "yf", "by", "cz" };
            // Distinct removes only identical (roomNumber, name) pairs; ToDictionary still throws
            // ArgumentException if one roomNumber appears with two names, e.g. (101,"A") and
            // (101,"B"), and ArgumentNullException for a null roomNumber.
            Dictionary<string, string> dicCmbYardNumber= (from c in App.dt_t_yard.AsEnumerable()
                       where lstYardType.Contains(c.Field<string>("yardType"))
                       select new
                       {
                           _value = c.Field<string>("roomNumber"),
                           _name = c.Field<string>("name")
                       }).Distinct().ToDictionary(k => k._value, v => v._name);
            // The batch filter lists every batch number in the history, whatever its status; key
            // and name are the same, so repeated batch numbers collapse under Distinct.
            Dictionary<string, string> dicCmbBatchNo = (from c in App.dt_t_batchHistory.AsEnumerable()
                       select new
                       {
                           _value = c.Field<string>("batchNo"),
                           _name = c.Field<string>("batchNo")
                       }).Distinct().ToDictionary(k => k._value, v => v._name);
            // With batchType 0 the batch filter shows the batch-type dictionary instead of real
            // batch numbers.
            if (batchType == 0)
            {
                dicCmbBatchNo = Method.Method.getGoodsPigBatchType();
            }
            //存储批次类型 数据源 记录中文名称和数据库存储字符串
            lst.Add(dic);
            //存储栋号 數據源
            lst.Add(dicYardNumber);
            //存储栋号名称 數據源
            lst.Add(dicBatchNo);
            
            // The grid's room and batch dictionaries start empty; they are filled row by row in
            // dgNew_ComboBoxSelectChangeEvent once a batch type, then a room, is chosen.
            dgNew.setComboxItemSource(lst);
            // Value is shown and Key is selected, so FindData sends the key (the stored code), not
            // the display name.
            cmbBatchType.ItemsSource = Method.Method.getSpaceFirstAtDictionary(dicCmbBatchType);
            cmbBatchType.DisplayMemberPath = "Value";
            cmbBatchType.SelectedValuePath = "Key";
            cmbRoomNumber.ItemsSource = Method.Method.getSpaceFirstAtDictionary(dicCmbYardNumber);
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";
            cmbBatchNo.ItemsSource = Method.Method.getSpaceFirstAtDictionary(dicCmbBatchNo);
            cmbBatchNo.DisplayMemberPath = "Value";
            cmbBatchNo.SelectedValuePath = "Key";
            
        }

        /// <summary>
        /// 录入按钮，切换DockPanel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button caption serves as both label and mode flag: "录入" means the query view is
            // showing, anything else means entry view.
            if (btnNew.Content.ToString() == "录入")
            {
                this.curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                this.OperMode = DataOperMode.None;
                // A fresh order code is made each time entry mode opens; dgNew_InitializingNewItem
                // writes it into every row added afterwards.
                strOrderCode = "IN" + Method.Method.getSerialNumber();
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                // Going back does not clear dtSourceNew, so rows already entered are still there
                // when entry mode is reopened.
                this.curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// Forces the query view, resets sorting to its default, and always asks for page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            this.curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";
            this.initOrderFieldAndOrderDirection();
            FindData(1);
        }

        /// <summary>
        /// orderSortColumnDirection is reset to "desc" as well, so the next header click in
        /// dgFind_Sorting sorts descending first.
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            this.orderByField = "";
            this.orderDirection = "desc";
            this.orderSortColumnDirection = "desc";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Each row's pigCount must parse as a positive int; e.g. "0" in the second row shows
            // "第 2 行…", while "", "abc" or a value beyond int range throws and gets the generic
            // message. An empty table passes straight through to actionAllCellToServer.
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                try
                {
                    if (int.Parse(dtSourceNew.Rows[i]["pigCount"].ToString()) <= 0)
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行引入数量必须大于零！");
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("引入数量无法识别的数字！");
                    return;
                }
            }
            // Local checks come after the count check, so a bad count is reported before duplicate
            // or required-field errors.
            if (!checkLocalErr())
            {
                return;
            }
            // OperMode is set to Insert before the request is sent, so it is already Insert when
            // the server's reply arrives.
            this.OperMode = DataOperMode.Insert;
            this.actionAllCellToServer();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// 更新按钮 上传修改信息到服务器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the toggle button blocks the update as a duplicate name.
            ToggleButton btn = sender as ToggleButton;
            if (btn.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            // Replace only removes ordinary spaces, so a name made of spaces counts as empty but
            // one made of tabs does not.
            if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData; cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // bdEditWindow.Tag is set by btEdit_Click; if that has not run, Tag is null and
            // ToString throws.
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("name", txtName.Text.Trim());
            dic.Add("capacity", txtCapacity.Text.Trim());
            dic.Add("manager", txtManager.Text.Trim());
            // IsChecked.Value throws InvalidOperationException if the checkbox is in its null
            // (indeterminate) state; otherwise it sends "True" or "False".
            dic.Add("mark", chkMark.IsChecked.Value.ToString());
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dic);
            byte[] sendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(sendData, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent unless the user answers Yes.
            if (MessageBox.Show("确定删除该数据吗？删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Error) != MessageBoxResult.Yes)
            {
                return;
            }
            MenuItem menuItem = sender as MenuItem;
            // Relies on a selected row; dgFind_ContextMenuOpening selects the right-clicked row
            // and suppresses the menu when nothing is selected.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData; cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_order";
            // Only the row id is sent; the outcome comes back through ReivceDelete and Delete.
            cmSend.aryList.Add(dr["id"].ToString());
            byte[] sendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(sendData, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
        }

        /// <summary>
        /// 编辑数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // OperMode is set to Edit before the dialog opens.
            this.OperMode = DataOperMode.Edit;
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            // Clone plus ImportRow gives a detached copy of the selected row, so the dialog reads
            // values without keeping a reference to the grid's row.
            DataTable dt = (dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(dr);
            // The black overlay and the edit border both span clnCount by rowCount cells, so they
            // cover the page's Grid area.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            //编辑数据 需要 id区分此行
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
            //绑定数据
            txtName.Text = dt.Rows[0]["name"].ToString();
            // The original name is kept in Tag so that txtName_LostFocus can skip the duplicate
            // check when the name has not changed.
            txtName.Tag = dt.Rows[0]["name"].ToString();
            txtType.Text = dt.Rows[0]["yardType"].ToString();
            txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            txtManager.Text = dt.Rows[0]["manager"].ToString();
            // Only the exact text "启用" ticks the checkbox; any other value leaves it unticked.
            chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }

        /// <summary>
        /// Returns false and shows a message if any cell is still marked in dicCellErr, or if
        /// checkAllData reports a required column name; it returns true only when there are no
        /// marked cells and checkAllData returns an empty string.
        /// </summary>
        private bool checkLocalErr()
        {
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            //验证回车后的数据是否完整
            string clnName = dgNew.checkAllData();
            if (clnName != "")
            {
                MessageBox.Show("\"" + clnName + "\"是必填项！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 上传本次录入的数据到服务器
        /// </summary>
        private void actionAllCellToServer()
        {
            // With nothing to send, OperMode goes back to None and row adding is turned back on,
            // so the user can continue entering rows.
            if (dtSourceNew.Rows.Count == 0)
            {
                this.OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            ArrayList lst = new ArrayList();
            //单元格存储的列
            List<int> lstIndex = new List<int>();
            //使用Dictionary是为了编辑时排除自身
            Dictionary<object, object> dicTable = new Dictionary<object, object>();
            //参数可能是本地公共变量、监狱、工队
            dicTable.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                // Each int[] is a [rowIndex, columnIndex] pair, the same form batchSetCellErr
                // receives back from the server.
                List<int[]> lstRowColumn = new List<int[]>();
                Dictionary<string, string> dicFieldValue = new Dictionary<string, string>();
                for (int j = 0; j < lstIndex.Count; j++)
                {
                    int[] temp = new int[2];
                    temp[0] = i;
                    temp[1] = lstIndex[j];
                    lstRowColumn.Add(temp);
                    // The field name is read from a text column's Binding, so any other column
                    // type stops the upload.
                    if (!(dgNew.Columns[lstIndex[j]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string clnValue = ((dgNew.Columns[lstIndex[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    // Add throws if two listed columns bind the same field in one row.
                    dicFieldValue.Add(clnValue, dtSourceNew.Rows[i][clnValue].ToString());
                }
                dicTable.Add(lstRowColumn, dicFieldValue);
            }
            lst.Add(dicTable);
            // The second element is the fixed marker "batch", sent after the row dictionary.
            lst.Add("batch");
            //向服务器请求
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData; cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_order";
            cmSend.aryList = lst;
            // The whole entry table goes with the request as well as the per-row dictionary.
            cmSend.tables.Add(dtSourceNew);
            byte[] sendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // The progress box opens before sending; this method closes it only in the catch,
                // so on success it stays open until something else closes it.
                this.operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(sendData, true);                
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
                return;
            }
        }
        /// <summary>
        /// 根据服务器返回的验证结果 设置dataGrid的错误列,设置dicCellErr
        /// </summary>
        /// <param name="lstInt"></param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each pair is [row, column] in dgNew; every one is marked as an error through
            // actionDicCellErr.
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] temp = lstInt[i];
                
                DataGridCell dgCell =new CtrlsOper().GetDataGridCell(dgNew, temp[0], temp[1]);
                actionDicCellErr(dgCell, true, true);
            }
        }

        public void actionDicCellErr(DataGridCell dgc, bool isErr,bool isFromServerRltExc=false)
        {
            // Finds an existing entry for this cell; the result holds zero or one item, because a
            // cell is only ever added once.
            Dictionary<object, string> dicTemp = (from c in dicCellErr
                                                  where (c.Key as DataGridCell).Equals(dgc)
                                                  select new { Key = c.Key, Value = c.Value }).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                //只有当存在不重复检测、手机号验证失败时 服务器返回验证通过，而这个datagrid中可能还存在空格等错误 无法提交服务器
                //最后才改为ok
                this.dgNew.repeatCheckOk = false;
                // Any error turns the cell border red and clears repeatCheckOk, even if other
                // checks passed.
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                //只有第一次的错误控制在dicCellErr中确保统计错误数量的正确性
                if (dicTemp.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                if (this.lstIntErr != null)
                {
                    // Removes only the first matching [row, column] pair from lstIntErr, so if the
                    // same pair is listed twice, one copy remains.
                    int[] temp=new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], temp))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                // The border is cleared only for a cell that was recorded, which keeps the red
                // marking and dicCellErr consistent.
                if (dicTemp.Count != 0)
                {
                    //excel文件导入修改相应的错误cell，使错误标识与数据一致
                    dgc.BorderBrush = null;
                    dicCellErr.Remove(dgc);
                }
                //当dicCellErr与dicCellRepeatErr无错误时 整数panel中datagrid中的数据保存后可以提交服务器
                if (dicCellErr.Count == 0)
                {
                    this.dgNew.repeatCheckOk = true;
                }

                
            }
        }


        /// <summary>
        /// 编辑结束时发生，编辑结束提交给本地验证，本地验证通过后 提交到服务器进行验证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Any edit resets OperMode to None.
            this.OperMode = DataOperMode.None;
            // Only columns whose header text appears in lstRepeatCheck go through the duplicate
            // check; a null list skips every column.
            if (lstRepeatCheck == null || lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            //获取列名绑定的字段名
            string bindField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            //可编辑列的cell
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            //编辑后的值
            string newValue = (e.EditingElement as TextBox).Text;
            // Blank values are not checked, so clearing a cell sends no request.
            if (newValue.Replace(" ", "") == "")
            {
                return;
            }
            // Records the cell under check in the public field dgCurChkCell.
            this.dgCurChkCell = dgc;
            //进行采用索引的高效验证，并移动到验证错误的cell
            bool isPass = App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
            if (!isPass)
            {
                this.dgNew.repeatCheckOk = false;
            }
            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            //参数可能是本地公共变量、监狱、工队
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add(bindField, newValue);
            aryList.Add(dic);
            // The server check is sent whether or not the local check passed; its result comes
            // back through ReivceCheckRepeat.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory", aryList);
        }

        /// <summary>
        /// 数据grid——UnLoadingRow事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Stops at the first error cell belonging to the unloaded row, so a row with two
            // marked cells leaves one entry behind.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgInfo = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgInfo.Item == e.Row.Item)
                {
                    dicCellErr.Remove(dicCellErr.ElementAt(i).Key);
                    break;
                }
            }
            // If the removal empties dicCellErr, the grid is allowed to save again.
            if (dicCellErr.Count == 0)
            {
                this.dgNew.repeatCheckOk = true;
            }
        }

        /// <summary>
        /// Hides only the overlay and the edit border; the dialog's text boxes keep their values
        /// until the next btEdit_Click.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 给表数据源加载右键菜单
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // The grid is stored in the menu's Tag, because cm_Loaded needs it to check selection
            // and pointer position.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem m1 = new MenuItem();
            m1.Header = "编辑";
            m1.FontSize = 15;
            m1.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };            
            m1.Click += new RoutedEventHandler(btEdit_Click);

            // The delete item is added to the menu here, before permissions are applied.
            MenuItem m2 = new MenuItem();
            m2.Header = "删除";
            m2.FontSize = 15;
            m2.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            m2.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(m2);

            // Permissions are applied after the items are in place, so they act on the finished
            // menu.
            App.contextMenuPower(this,cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// 在ContextMenu中响应鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;

            //获取鼠标在ContextMenu中相对左上角的距离    
            var point = Mouse.GetPosition(cm);

            //当鼠标坐标超过ContextMenu面板的大小，设置菜单项为IsEnabled=False不可用情形
            if (point.X > cm.Width || point.X < 0 || point.Y > cm.Height || point.Y < 0)
            {
                MenuItem miFromCm = cm.Items[0] as MenuItem;
                Image img = miFromCm.Icon as Image;
                img.Visibility = Visibility.Hidden;
                miFromCm.Foreground = new SolidColorBrush (App.MouseOutOfMenuForeColor);
            }
            ///当鼠标坐标在ContextMenu面板的大小范围内 且 在排除不能点击的菜单项的面板内时，设置菜单项为IsEnabled=True正常使用。
            ///面板的宽度及排除隔离线(不可点击菜单项)的高度
            else if (point.X < cm.Width && point.X > 0 && point.Y < cm.Height && point.Y > 0)
            {
                // Inside the menu the first item shows its icon again and takes the in-menu
                // colour.
                MenuItem miFromCm = cm.Items[0] as MenuItem;
                Image img = miFromCm.Icon as Image;
                img.Visibility = Visibility.Visible;
                miFromCm.Foreground = new SolidColorBrush (App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// 菜单Loaded，控制在不同的地方显示不同菜单项 dataGrid的表头没有选中行时 设置为不可用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mItem = dg.ContextMenu.Items[i] as MenuItem;
                var point = Mouse.GetPosition(dg);
                //当点击表格时,未选中行时菜单项都不可用,原因未知
                if (dg.SelectedItem == null || point.Y <= 27)
                {
                    mItem.Visibility = Visibility.Hidden;
                }
                else
                {
                    mItem.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 右击数据grid的右键菜单事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Selecting the row under the pointer first means the edit and delete handlers act on
            // the row that was right-clicked.
            DataGrid _dataGrid = sender as DataGrid;
            //获取鼠标在DataGrid中相对左上角的距离
            var point = Mouse.GetPosition(_dataGrid);
            //当前区域是否包含点(鼠标所在点)，选中鼠标的右键点击的选中行
            DataGridRow clickedRow = TreeHelper.FindPointProperty<DataGridRow>(_dataGrid, point);
            if (clickedRow != null)
            {
                clickedRow.IsSelected = true;
            }
            // Handled = true stops the menu from opening; the header band checked here is 40 px,
            // while cm_Loaded uses 27.
            if (_dataGrid.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 查找数据
        /// </summary>
        /// <param name="pageIndex">目标页</param>
        /// <param name="isExport">是否导出</param>
        private void FindData(int pageIndex,bool isExport=false)
        {
            // Every query goes through this method: the search button, paging, sorting and export
            // differ only in pageIndex, isExport and the sort fields.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData; cmSend.mtype = msgType.SendRequest;
            // The page number is sent to the server; the server does the paging, not the page.
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            // Sort field and direction come from dgFind_Sorting, or from the defaults set by
            // initOrderFieldAndOrderDirection.
            cmSend.orderByField = this.orderByField;
            cmSend.orderDirection = this.orderDirection;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_order";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // An unselected filter combo is sent as an empty string.
            dic.Add("batchType", cmbBatchType.SelectedValue == null ? "" : cmbBatchType.SelectedValue.ToString());
            dic.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            dic.Add("batchNo", cmbBatchNo.SelectedValue == null ? "" : cmbBatchNo.SelectedValue.ToString());
            // Date filters are sent as the pickers' display text, not as DateTime values.
            dic.Add("intoDateStart", dpIntoDateStart.Text == "" ? "" : dpIntoDateStart.Text);
            dic.Add("intoDateEnd", dpIntoDateEnd.Text == "" ? "" : dpIntoDateEnd.Text);
            cmSend.aryList.Add(dic);
            byte[] sendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(sendData, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Cleared after every request; cmbPageGoTo_SelectionChanged only queries while this
            // flag is true.
            isSelectClick = false;
        }

        #region 分页区域
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // Resets the stored page before asking for page 1.
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The prefix decrement updates iCurrent before sending; e.g. from page 3 it sends 2
            // and stores 2, and on page 1 nothing happens.
            if (iCurrent > 1)
                FindData(--iCurrent);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Stops at iMaxPageCount, so on the last page the button does nothing.
            if (iCurrent < iMaxPageCount)
                FindData(++iCurrent);
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps straight to the highest page count known so far.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops programmatic changes to the page list from starting a new query while
            // isSelectClick is false.
            if (!isSelectClick) return;
            if (cmbPageGoTo.SelectedItem != null)
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
        }
        #endregion

        #region 其他文本框事件
        /// <summary>
        /// 下级编辑框失去焦点验证是否名称重复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Skips the server check when the name is blank or equal to the original stored in
            // Tag; Tag must have been set by btEdit_Click, or ToString throws.
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
            {
                return;
            }

            //需要提交验证的信息
            ArrayList lstSend = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            //参数可能是本地公共变量、监狱、工队
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", txt.Text);
            lstSend.Add(dic);
            // The reply comes back through ReivceCheckRepeat and CheckRepeat.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", lstSend);
        }
        #endregion

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based position; e.g. the first loaded row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // Only failure is handled: the overlay message reports the duplicate, and success does
            // nothing here.
            if (!isSuccess)
            {
                //打开一个对话框
                this.operMessageBox(true, "数据有重复,保存失败！");
                return;
            }
        }

        public void operMessageBox(bool isOpen, string msg = "")
        {
            // Message, parent panel and spans are copied over on every call, so the box always
            // uses the page's current values.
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

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            //获取鼠标在DataGrid中相对左上角的距离
            var point = e.GetPosition(dgFind);
            //当前区域是否包含点(鼠标所在点)，选中鼠标的右键点击的选中行
            DataGridRow clickedRow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);

            // The previous row's own brush is restored before a new one is saved; if the pointer
            // stays on the same row, scb therefore gets the original brush back and never the
            // hover colour.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (clickedRow != null)
            {
                // The row's current brush is saved before it is painted, so the next move can
                // restore it.
                scb = clickedRow.Background as SolidColorBrush;
                clickedRow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = clickedRow;
            }
        }

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {

        }

        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // The binding path of SelectedValue tells which column's combo changed: batchType,
            // roomNumber or batchNo.
            ComboBox cmb = sender as ComboBox;
            Binding binding = BindingOperations.GetBinding(cmb, Selector.SelectedValueProperty);
            string strBindPath = binding.Path.Path;
            // A null selection is ignored, as happens when a combo's item source is reset.
            if (cmb.SelectedValue == null)
            {
                return;
            }
            //根据批次类型更改批次号等
            if (strBindPath == "batchType")
            {
                Dictionary<string, string> dicCmbYardNumber = new Dictionary<string, string>();
                // Each batch-type code picks one yard type; an unlisted code leaves the dictionary
                // empty, which empties the room list.
                switch (cmb.SelectedValue.ToString())
                {
                    //转至主猪
                    case "zz":
                        dicCmbYardNumber = (from c in App.dt_t_yard.AsEnumerable()
                                            where c.Field<string>("yardType") == "cz"
                                            select new
                                            {
                                                _value = c.Field<string>("roomNumber"),
                                                _name = c.Field<string>("name")
                                            }).Distinct().ToDictionary(k => k._value, v => v._name);
                        break;
                    //育仔猪
                    case "byz":
                        dicCmbYardNumber = (from c in App.dt_t_yard.AsEnumerable()
                                            where c.Field<string>("yardType") == "by"
                                            select new
                                            {
                                                _value = c.Field<string>("roomNumber"),
                                                _name = c.Field<string>("name")
                                            }).Distinct().ToDictionary(k => k._value, v => v._name);
                        break;
                    case "yfz":
                        dicCmbYardNumber = (from c in App.dt_t_yard.AsEnumerable()
                                            where c.Field<string>("yardType") == "yf"
                                            select new
                                            {
                                                _value = c.Field<string>("roomNumber"),
                                                _name = c.Field<string>("name")
                                            }).Distinct().ToDictionary(k => k._value, v => v._name);
                        break;
                    //种猪培育 种猪
                    case "hbgz":
                    case "hbmz":
                        dicCmbYardNumber = (from c in App.dt_t_yard.AsEnumerable()
                                            where c.Field<string>("yardType") == "hb"
                                            select new
                                            {
                                                _value = c.Field<string>("roomNumber"),
                                                _name = c.Field<string>("name")
                                            }).Distinct().ToDictionary(k => k._value, v => v._name);
                        break;
                }
                // After a batch-type change the room list is replaced and the batch list emptied,
                // so no room or batch from the old type stays selectable.
                dgNew.resetComboxItemSource("roomNumber", dicCmbYardNumber, -1);
                dgNew.resetComboxItemSource("batchNo", new Dictionary<string, string>(), -1);
            }
            //根据栋号更改批次号
            else if (strBindPath == "roomNumber")
            {
                // The current row's batch type, combined with the chosen room, narrows the list to
                // unsettled batches.
                string curBatchType = this.dgNew.getCellValueFromBindField("batchType", true);
                // orderby comes before where, so DateTime.Parse runs on every history row's
                // createTime, and an unparsable value throws even for rows that would be filtered
                // out.
                Dictionary<string, string> dicCmbBatchNo = (from c in App.dt_t_batchHistory.AsEnumerable()
                                                            orderby DateTime.Parse(c.Field<string>("createTime"))
                                                            where c.Field<string>("status") == "未结算" &&
                                                            c.Field<string>("batchType") == curBatchType &&
                                                            cmb.SelectedValue != null && 
                                                            c.Field<string>("roomNumber") == cmb.SelectedValue.ToString()
                                                            select new
                                                            {
                                                                _value = c.Field<string>("batchNo"),
                                                                _name = c.Field<string>("batchNo")
                                                            }).Distinct().ToDictionary(k => k._value, v => v._name);
                // As in getBatchHistory, batchType 0 replaces the real batch numbers with the
                // batch-type dictionary.
                if (batchType == 0)
                {
                    dicCmbBatchNo = Method.Method.getGoodsPigBatchType();
                }
                dgNew.resetComboxItemSource("batchNo", dicCmbBatchNo, -1);
            }
            //根据批次号赋值饲养开始日期
            else if (strBindPath == "batchNo")
            {
                string strBatchStartDate = "";
                // The edited row is taken as the grid's current item.
                int iRowIndex = dgNew.Items.IndexOf(dgNew.Items.CurrentItem);
                // Takes the batchDate of the first unsettled history row with that batch number;
                // if none is found, an empty string is written.
                List<string> lst = (from c in App.dt_t_batchHistory.AsEnumerable()
                                    where (cmb.SelectedValue != null && c.Field<string>("batchNo") == cmb.SelectedValue.ToString()) &&
                                    c.Field<string>("status") == "未结算"
                                    select c.Field<string>("batchDate")).ToList();
                if (lst.Count() != 0)
                {
                    strBatchStartDate = lst[0];
                }
                // The same date goes to the visible cell at column index 7 and to the row's
                // birthDate field, so the display and the data match.
                new CtrlsOper().SetDataGridCellText(dgNew, iRowIndex, 7, strBatchStartDate);
                ((DataRowView)dgNew.Items[iRowIndex])["birthDate"] = strBatchStartDate;
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Any cell that uses this handler becomes read-only once focused, when its content is
            // a TextBox.
            DataGridCell dgCell = sender as DataGridCell;
            if (dgCell.Content is TextBox)
            {
                (dgCell.Content as TextBox).IsReadOnly = true;
            }
        }
        
        /// <summary>
        /// Set in btnNew_Click each time entry mode opens; every row added in that session shares
        /// it.
        /// </summary>
        private string strOrderCode = "";

        /// <summary>
        /// 设置初始值,创建新行时添加自动序列值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            ((DataRowView)e.NewItem)["orderCode"] = strOrderCode;
            // Column index 2 is updated directly as well as the data, so the new row shows the
            // code immediately.
            DataGridCell dgCell = DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);
            if (dgCell.Content is TextBlock)
            {
                (dgCell.Content as TextBlock).Text = strOrderCode;
            }
        }

        /// <summary>
        /// 进入数据grid后处理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            // TryParse does not throw; e.g. "0", "" or "abc" return false with a message, while
            // "5" returns true.
            string strNumber = this.dgNew.getCellValueFromBindField("pigCount", false);
            int iNumber;
            if (!int.TryParse(strNumber, out iNumber) || iNumber <= 0)
            {
                MessageBox.Show("引入数量必须大于零！");
                return false;
            }
            return true;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Same query as the search button, for page 1 with the export flag set.
            FindData(1, true);
        }
        //排序时的方向
        private string orderByField = "";
        /// <summary>
        /// orderDirection is what the next request sends; orderSortColumnDirection is what the
        /// following header click will use.
        /// </summary>
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled stops the grid's own sort; the server sorts and returns the page.
            e.Handled = true;
            // The direction is applied before it is toggled, and the toggle is shared by all
            // columns; e.g. clicking column A sorts A desc, then clicking column B sorts B asc.
            this.orderDirection = this.orderSortColumnDirection;
            // The cast assumes every sortable column is a DataGridTextColumn; the bound field name
            // is what the server sorts on.
            this.orderByField=((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);
            if (this.orderSortColumnDirection == "desc")
            {
                this.orderSortColumnDirection = "asc";
                
            }
            else
            {
                this.orderSortColumnDirection = "desc";
                
            }
        }

    }
}
