/*
 * Records commercial pig deaths. Users search saved records page by page in dgFind and enter new
 * rows in dgNew. Every request is a ClassMsg serialized to bytes and sent over App.tcpClient.
 * Replies come in through the Reivce* methods, which queue them onto the UI dispatcher and hand
 * this page to a new C_t_commercialDeath controller that works on its public fields. Page_Loaded
 * must run first: it builds both DataTables from the M_t_commercialDeath model, sets up dgNew's
 * combo, date, numeric and read-only columns, and fills the lookup lists. An entry runs from room
 * and batch selection, through the live-count request and the local row checks, to one batched
 * insert request, while dicCellErr and lstIntErr hold the duplicate errors of single cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DataModule;
using System.Windows;
using midaVo.CustomControl;
using DataModule.Method;
using System.Windows.Media;
using System.Windows.Data;
using System.Data;
using midaVo.Control.Client.GoodsPigManager;
using midaVo.Method;
using DataModule.Model.Client.GoodsPigManager;
using System.Windows.Input;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    /// <summary>
    /// PageCommercialDeath.xaml 的交互逻辑
    /// </summary>
    public partial class PageCommercialDeath : InterNetMessage
    {
        /// <summary>
        /// Each delegate field is bound once in the constructor to the instance method of the same
        /// kind, so a Reivce* method can pass it straight to Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect;
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// dtSourceFind backs dgFind and dtSourceNew backs dgNew; both are null until Page_Loaded
        /// creates them, and dtSourceNew carries one extra column, liveCount.
        /// </summary>
        public DataTable dtSourceFind = null;
        public DataTable dtSourceNew = null;
        /// <summary>
        /// Set in dgNew_CellEditEnding to the cell whose value is being sent for a repeat check;
        /// the field is public and this class does not read it.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Holds "dgNew" or "dgFind", naming the panel that btnNew_Click or btnFind_Click last made
        /// visible.
        /// </summary>
        public string curDataGrid;

        /// <summary>
        /// Becomes Insert only after all save checks pass and Edit when a row is opened for
        /// editing; entering the panel, ending a cell edit, or an empty save resets it to None.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();        // 记录"批量验证时"或"重复验证发送给Server端前"的通过与否，不通过则为添加当前单元格，通过了则移除，key为当前单元格，value随便填
        /// <summary>
        /// Passed by ref to App.localRepeatCheck together with dicCellErr; this class only creates
        /// it and hands it on.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();

        public bool isSelectClick = true;               // 翻页的同时会检索出两次数据，因此加isSelectClick过滤器，只有true才可检索
        public int iMaxPageCount = 1;                   // 最大页数
        public int iCurrent = 1;                        // 第一次打开窗体检索数据的当前页为1
        public List<int[]> lstIntErr = null;            // 如果有重复行，则记录此重复行的行列坐标，用以确保批量插入数据时重复行无法上传到数据库
        /// <summary>
        /// While this stays null, dgNew_CellEditEnding returns before any local or server repeat
        /// check.
        /// </summary>
        private List<string> lstRepeatCheck = null;     // 记录整张单据所有要检测的列名
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();     // 所有下拉框的Source
        /// <summary>
        /// Read in Page_Loaded from the root Grid's attached column and row values; used as spans
        /// for the spBG overlay, bdEditWindow and bdMessageBox.
        /// </summary>
        private int clnCount;
        private int rowCount;
        /// <summary>
        /// dgFind_MouseMove keeps the last highlighted row and the brush it had before, so it can
        /// restore that row when the pointer moves on.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        /// <summary>
        /// Generated each time the entry panel opens, and written into orderCode of every row added
        /// to dgNew in that session.
        /// </summary>
        private string strOrderCode = "";
        /// <summary>
        /// Read once in Page_Loaded from the farm config; the value 1 makes the batch list in dgNew
        /// follow the chosen room.
        /// </summary>
        private int batchType;                  // 本系统存在且仅存在一种批次类型

        /// <summary>
        /// FindData sends orderByField and orderDirection; dgFind_Sorting copies
        /// orderSortColumnDirection into orderDirection before each query and then flips it, so
        /// successive header clicks alternate desc, asc, desc.
        /// </summary>
        private string orderByField = "";       // 用于排序列
        private string orderDirection = "desc"; // 用于排序方式，升序还是降序
        private string orderSortColumnDirection = "desc";// 用于点击同一列，实现升序降序切换的标记

        /// <summary>
        /// 页面构造器
        /// </summary>
        public PageCommercialDeath()
        {
            InitializeComponent();

            // With the handlers bound here, every reply reuses the same delegate objects.
            this.mothedSelect = new HandlerSelect(this.Select);
            this.mothedInsert = new HandlerInsert(this.Insert);
            this.mothedEdit = new HandlerEdit(this.Edit);
            this.mothedDelete = new HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }

        /// <summary>
        /// BeginInvoke queues the handler on the page's UI thread and returns at once, so a caller
        /// on a network thread never touches the controls itself and never waits for the handler.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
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

        /// <summary>
        /// Each handler creates a new C_t_commercialDeath and passes this page, so the controller
        /// works only through the page's public members, and no controller state lasts from one
        /// reply to the next.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_commercialDeath().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_commercialDeath().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_t_commercialDeath().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new C_t_commercialDeath().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_commercialDeath().CheckRepeat(this, cmRecv);
        }

        /// <summary>
        /// 载入页面
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // All table and grid setup runs only when App.addSourceToDic returns true; maximizing
            // and reading the grid spans below run either way.
            if (App.addSourceToDic(this, false))
            {
                // The context menu is attached to dgFind only when App.contextMenuPower allows it
                // for this page.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(this.dgFind);
                }

                this.dgNew.sourceClassName = this.GetType().Name;       // 要想“重复检测”正常运作，必须初始化此行代码

                // GetTableFromModel builds a table from the model's properties, and Clone keeps
                // only the schema, so dtSourceFind starts empty with the model's columns.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<M_t_commercialDeath>(new M_t_commercialDeath()).Clone();
                // New rows default to the first farm's farmCode and to "0" for pigCount and
                // weight; dtSourceNew is copied after this, so it gets the same defaults.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["pigCount"].DefaultValue = "0";
                dtSourceFind.Columns["weight"].DefaultValue = "0";
                dtSourceNew = dtSourceFind.Copy();
                // liveCount exists only in dtSourceNew; btnSave_Click and dgNew_EnterEvent compare
                // pigCount against it.
                dtSourceNew.Columns.Add("liveCount");
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                batchType = Method.Method.getBatchTypeFromFarmConfig();

                // The header-caption lists name columns by their shown Chinese headers, while the
                // Bind lists use field names; the three combo captions pair by position with
                // roomNumber, batchNo and deathType.
                List<string> lstNeedInputColumns = new List<string>() { "单据号", "死亡日期", "栋舍", "阶段/批号", "数量（头）", "重量(公斤)" };
                this.dgNew.setLstCmbCln(new List<string>() { "栋舍", "阶段/批号", "类型" });
                this.dgNew.setLstCmbClnBind(new List<string>() { "roomNumber", "batchNo", "deathType" });
                this.dgNew.setInputColumn(lstNeedInputColumns);
                this.dgNew.setLstDateClnBind(new List<string>() { "deathDate" });
                this.dgNew.setInputClnNumber(new List<string>() { "数量（头）", "重量(公斤)"});
                this.dgNew.setReadOnlyColumn(new List<string>() { "单据号" });

                // 先获取相关下拉框
                getBatchHistory();
            }
            // Runs even when the setup above was skipped.
            Method.CtrlsOper.MaxWindowClient(this);
            // These are attached Grid.Column and Grid.Row values, not counts of columns or rows;
            // they serve only as span values for the overlays.
            this.clnCount = System.Windows.Controls.Grid.GetColumn(this.Content as System.Windows.Controls.Grid);
            this.rowCount = System.Windows.Controls.Grid.GetRow(this.Content as System.Windows.Controls.Grid);

            this.dgNew.isSpaceEdit = true;
        }

        /// <summary>
        /// Returns when dgNew has no current item, which shows as CurrentPosition -1.
        /// </summary>
        public void refreshComboBoxSource()
        {
            // 修改dgNew当前行的某一特定单元格的下拉框为最新值(仅在Server端添加成功或者修改成功或者删除成功时才发起，组户调动不发起)
            if (this.dgNew.Items.CurrentPosition < 0)
            {
                return;
            }

            Dictionary<string, string> dic1A = new Dictionary<string, string>();
            Dictionary<string, string> dic2A = new Dictionary<string, string>();
            // Rooms whose yardType is one of the five listed codes, keyed by roomNumber with name
            // as the text; ToDictionary throws if two such rows share a roomNumber.
            dic1A = App.dt_t_yard.AsEnumerable().Where(c => c.Field<string>("yardType") == "by" || c.Field<string>("yardType") == "yf" || c.Field<string>("yardType") == "cz" || c.Field<string>("yardType") == "hb" || c.Field<string>("yardType") == "ph").Select(c => new { k = c.Field<string>("roomNumber"), v = c.Field<string>("name") }).ToDictionary(k => k.k, v => v.v);
            // 此类型中阶段也可能按"按栋舍"配料
            this.dgNew.resetComboxItemSource("roomNumber", dic1A, -1);
            // batchNo gets an empty dictionary here, while roomNumber gets the freshly filtered
            // rooms; both calls pass -1.
            this.dgNew.resetComboxItemSource("batchNo", dic2A, -1);
        }

        /// <summary>
        /// Builds the three dgNew combo sources and adds them in the same order as the fields given
        /// to setLstCmbClnBind in Page_Loaded: room, batch, then death type.
        /// </summary>
        private void getBatchHistory()
        {
            List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();
            Dictionary<string, string> dic1A = new Dictionary<string, string>();
            Dictionary<string, string> dic2A = new Dictionary<string, string>();
            Dictionary<string, string> dic3A = new Dictionary<string, string>();
            // Same room filter as refreshComboBoxSource, so the grid and the search filter offer
            // the same rooms.
            dic1A = App.dt_t_yard.AsEnumerable().Where(c => c.Field<string>("yardType") == "by" || c.Field<string>("yardType") == "yf" || c.Field<string>("yardType") == "cz" || c.Field<string>("yardType") == "hb" || c.Field<string>("yardType") == "ph").Select(c => new { k = c.Field<string>("roomNumber"), v = c.Field<string>("name") }).ToDictionary(k => k.k, v => v.v);
            // 此类型中阶段也可能按"按栋舍"配料，因此不能按栋舍索引
            dic3A = App.dt_sys_codeValueTemplate.AsEnumerable().Where(c => c.Field<string>("typeKey")=="GoodsPigDeathType").Select(c => new { k = c.Field<string>("valueCode"), v = c.Field<string>("valueName") }).ToDictionary(k => k.k, v => v.v);

            lstDic.Add(dic1A);
            // dic2A stays empty here; dgNew_ComboBoxSelectChangeEvent fills the batchNo list after
            // a room is chosen.
            lstDic.Add(dic2A);
            lstDic.Add(dic3A);

            this.dgNew.setComboxItemSource(lstDic);
            // The search combos reuse the death-type and room dictionaries after
            // getSpaceFirstAtDictionary adds its leading entry; Key becomes the selected value and
            // Value is shown.
            this.cmbDeathType.ItemsSource = Method.Method.getSpaceFirstAtDictionary(dic3A);
            this.cmbDeathType.DisplayMemberPath = "Value";
            this.cmbDeathType.SelectedValuePath = "Key";
            this.cmbRoomNumber.ItemsSource = Method.Method.getSpaceFirstAtDictionary(dic1A);
            this.cmbRoomNumber.DisplayMemberPath = "Value";
            this.cmbRoomNumber.SelectedValuePath = "Key";
        }

        /// <summary>
        /// 打开录入新数据界面
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button's own text is the toggle state: "录入" opens the entry panel, and any other
            // text switches back to search.
            if (this.btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                this.OperMode = DataOperMode.None;
                // A new order code is made only when the panel opens, so all rows added before
                // leaving share one code.
                strOrderCode = "SW" + Method.Method.getSerialNumber();     // 点击"录入"按钮生成单据号供新录入行使用
                // Rebinding does not clear dtSourceNew, so rows from an earlier visit to the panel
                // are still shown.
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                // Going back hides the entry panel but leaves dtSourceNew and its rows as they
                // are.
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// 触发查找事件
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // A search always shows the search panel, drops any custom sort, and asks for page 1.
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";

            initOrderFieldAndOrderDirection();   // 每次查询，还原排序条件

            FindData(1);
        }

        //每次查询，还原排序条件
        private void initOrderFieldAndOrderDirection()
        {
            this.orderByField = "";
            this.orderDirection = "desc";
            this.orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// 触发dgNew保存录入数据事件
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // 验证
            for (int i = 0; i < this.dtSourceNew.Rows.Count; i++)
            {
                // The outer try catches a pigCount that won't parse and shows a message without a
                // row number; the inner try catches a liveCount that won't parse and names the
                // row. Example: row 2 with pigCount "5" and liveCount "3" stops at the third check
                // with a message for row 2. The first failing row ends the method, and nothing is
                // sent.
                try
                {
                    if (int.Parse(this.dtSourceNew.Rows[i]["pigCount"].ToString()) <= 0)
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行数量（头）必须大于零！");
                        return;
                    }
                    try
                    {
                        int.Parse(this.dtSourceNew.Rows[i]["liveCount"].ToString());               // 测试当前存栏（头）是否能转数字
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行当前存栏（头）无法识别的数字！");
                        return;
                    }
                    // Equal values pass: pigCount 5 with liveCount 5 is accepted.
                    if (int.Parse(this.dtSourceNew.Rows[i]["pigCount"].ToString()) > int.Parse(this.dtSourceNew.Rows[i]["liveCount"].ToString()))
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行数量（头）必须小于等于当前存栏（头）！");
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("数量（头）无法识别的数字！");
                    return;
                }
            }

            // 前台本地验证完毕：无误，则向Server端发送数据验证
            if (!this.checkLocalErr())
            {
                return;
            }
            // 开始执行插入操作
            this.OperMode = DataOperMode.Insert;
            actionAllCellToServer();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Hides the overlay and edit window; the edit fields keep their text.
            finishEdit();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the sending button is read as a duplicate-name flag set elsewhere,
            // and it blocks the request before the empty-name check.
            ToggleButton btnSave = sender as ToggleButton;
            if (btnSave.Tag != null)
            {
                MessageBox.Show("名称有重复！");
            }
            else if (this.txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
            }
            else
            {
                DataModule.ClassMsg cm = new DataModule.ClassMsg();
                cm.cmd = DataModule.msgCommand.EditData;
                cm.mtype = DataModule.msgType.SendRequest;
                cm.source = this.GetType().Name;                             // 设置消息发送方
                cm.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";    // 设置消息要发送到的方向 回先计算
                Dictionary<string, string> aryString = new Dictionary<string, string>();
                // The id comes from bdEditWindow.Tag, which btEdit_Click set to the edited row's
                // id.
                aryString.Add("id", this.bdEditWindow.Tag.ToString());
                aryString.Add("name", this.txtName.Text.Trim());
                aryString.Add("capacity", this.txtCapacity.Text.Trim());
                aryString.Add("manager", this.txtManager.Text.Trim());
                // The flag is sent as the text "True" or "False".
                aryString.Add("mark", this.chkMark.IsChecked.Value.ToString());
                aryString.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cm.aryList.Add(aryString);
                // The message is serialized with DataModule's binary formatter; a send failure is
                // shown in a message box instead of escaping the click handler.
                byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(sendBytes, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// 删除选中项
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // The row is read before asking; dgFind_ContextMenuOpening cancels the menu when
            // nothing is selected, so this normally has a row.
            System.Data.DataRow drSelected = ((dgFind.SelectedItem as System.Data.DataRowView)).Row;
            // Only Yes goes on; any other answer leaves the data unchanged.
            if (MessageBox.Show("确定删除该数据吗？删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.DeleteData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.source = this.GetType().Name;                             // 设置消息发送方
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialDeath";    // 设置消息要发送到的方向 回先计算
            // The delete request carries nothing but the row id as a string.
            cm.aryList.Add(drSelected["id"].ToString());
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 编辑项
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Edit mode is set before the row is copied; Clone plus ImportRow gives a one-row
            // table, so the reads below come from the copy and not from the grid's row.
            this.OperMode = DataOperMode.Edit;
            System.Data.DataRow drSelected = ((dgFind.SelectedItem as System.Data.DataRowView)).Row;
            DataTable dtSelected = (dgFind.ItemsSource as DataView).Table.Clone();
            dtSelected.ImportRow(drSelected);
            // spBG is turned black and spread over the page's grid span, and then the edit window
            // gets the same span.
            this.spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, this.clnCount);
            Grid.SetRowSpan(this.spBG, this.rowCount);
            this.spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(this.bdEditWindow, this.clnCount);
            Grid.SetRowSpan(this.bdEditWindow, this.rowCount);
            this.bdEditWindow.Visibility = Visibility.Visible;
            this.bdEditWindow.Tag = dtSelected.Rows[0]["id"].ToString();
            this.txtName.Text = dtSelected.Rows[0]["name"].ToString();
            // btEdit_Click keeps the original name in txtName.Tag so that txtName_LostFocus can
            // skip the repeat check while the name is unchanged.
            this.txtName.Tag = dtSelected.Rows[0]["name"].ToString();             // 默认把最原始的输入源保存在空间的标记字段中，以便下次使用
            this.txtType.Text = dtSelected.Rows[0]["yardType"].ToString();
            this.txtNumber.Text = dtSelected.Rows[0]["roomNumber"].ToString();
            this.txtCapacity.Text = dtSelected.Rows[0]["capacity"].ToString();
            this.txtManager.Text = dtSelected.Rows[0]["manager"].ToString();
            // Only the stored text "启用" checks the box; any other value clears it.
            this.chkMark.IsChecked = (dtSelected.Rows[0]["mark"].ToString() == "启用");
        }

        /// <summary>
        /// Returns false with a message while any cell error is recorded, or when
        /// dgNew.checkAllData returns a non-empty caption of a required column; returns true only
        /// when both pass.
        /// </summary>
        private bool checkLocalErr()
        {
            // 验证有效输入性
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            // 验证列的完整性
            string strValue = this.dgNew.checkAllData();
            if (strValue != "")
            {
                MessageBox.Show("\"" + strValue + "\"是必填项！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 把界面上所有单元格的数据下发给Server端验证,无任何返回值，需等待Server端回调exeAllCheckSponsor方法
        /// </summary>
        private void actionAllCellToServer()
        {
            // With no rows, mode and row adding are restored and nothing is sent.
            if (this.dtSourceNew.Rows.Count == 0)
            {
                this.OperMode = DataOperMode.None;
                this.dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            // aryList[0] holds farmCode plus one entry per row, keyed by that row's list of [row,
            // column] pairs and valued by its field dictionary; aryList[1] is the marker "batch";
            // the whole dtSourceNew goes in cm.tables.
            ArrayList aryList = new ArrayList();
            // 定下本次检测的源列
            List<int> lstIntCheckCln = new List<int>();
            Dictionary<object, object> dicClient = new Dictionary<object, object>();//最终发给Server端的字典
            dicClient.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // 2、要检测的数据集本身
            for (int row = 0; row < this.dtSourceNew.Rows.Count; row++)//遍历所有行
            {
                List<int[]> lstTempDgLoc = new List<int[]>();               // 装待检测的单元格的位置信息此后发向Server端
                Dictionary<string, string> dicClientField = new Dictionary<string, string>();//单行的数据集字典
                // 遍历要检测的列
                for (int colIndex = 0; colIndex < lstIntCheckCln.Count; colIndex++)
                {
                    // 要检测的源单元格数据
                    int[] innerInt = new int[2] { row, lstIntCheckCln[colIndex] };//装的是要检测的单元格的行列坐标
                    lstTempDgLoc.Add(innerInt);
                    // 从表格中把符合条件的数据拿出来
                    if (!(this.dgNew.Columns[lstIntCheckCln[colIndex]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string dbField = ((this.dgNew.Columns[lstIntCheckCln[colIndex]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicClientField.Add(dbField, dtSourceNew.Rows[row][dbField].ToString());
                }
                // The key is a new List object for each row, and a Dictionary with object keys
                // compares lists by reference, so rows with equal coordinates never collide.
                dicClient.Add(lstTempDgLoc, dicClientField);
            }
            aryList.Add(dicClient);
            aryList.Add("batch");//以上是下发的待检测数据集
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialDeath";
            cm.aryList = aryList;

            // Each row's manager is copied from the first dt_t_yard row with the same roomNumber;
            // a room with no yard row makes ToList()[0] throw, and this happens before the try
            // below.
            for (int i = 0; i < this.dtSourceNew.Rows.Count; i++)
            {
                string roomNumber = this.dtSourceNew.Rows[i]["roomNumber"].ToString();
                string sqlManager = App.dt_t_yard.AsEnumerable().Where(c => c.Field<string>("roomNumber") == roomNumber).Select(c => c.Field<string>("manager")).ToList()[0];
                this.dtSourceNew.Rows[i]["manager"] = sqlManager;
            }

            // The table goes into the message after the manager values are filled, so they are
            // sent with it.
            cm.tables.Add(this.dtSourceNew);

            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                // The progress box opens before Send, and the catch closes it again if sending
                // throws.
                this.operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception ex)
            {
                this.operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 根据Server端反馈的重复行的行列标核对确认界面上控件的状态
        /// </summary>
        /// <param name="lstInt"></param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each entry is a [row, column] pair from the server; the cell is found in dgNew and
            // marked as an error, with isFromServerRltExc set to true.
            for (int i = 0; i < lstInt.Count; i++)                          // value表示错误状态
            {
                int[] aryRC = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(this.dgNew, aryRC[0], aryRC[1]);// 坐标第一维代表行，第二维代表列
                this.actionDicCellErr(dgc, true, true);                           // 强制为true表示确认服务器重复所在的单元格
            }
        }

        /// <summary>
        /// 改变记录某单元格检测出来重复情况的字典集
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr">Err:true表示此单元格有错，false表示此单元格无错有等待处理的重复错误</param>
        /// <param name="isFromServerRltExc">如果是击发"验证单个Cell"事件则为true，如果是击发"验证整张单据的所有Cell"事件则为空走默认的false</param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Keys are cast to DataGridCell and compared with Equals; since a cell is added only
            // when absent, the result holds at most one entry.
            Dictionary<object, string> dicThisCell = dicCellErr.Where(c =>
            {
                KeyValuePair<object, string> kvp = c;
                return (kvp.Key as DataGridCell).Equals(dgc);
            }).ToDictionary(k => k.Key, v => v.Value);        // 分离出当前Cell在字典集里

            // An error turns off dgNew.repeatCheckOk, paints a red border, and records the cell
            // only once.
            if (isErr)
            {
                dgNew.repeatCheckOk = false;

                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (dicThisCell.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else        // 错误没有了，包括单个检测返回错误和整张检测返回错误
            {
                // Clearing removes only the first matching coordinate. Example: with lstIntErr
                // [[0,3],[2,3]] and a cell at row 2, column 3, the list becomes [[0,3]].
                if (this.lstIntErr != null)        // 重复检测发生异常时，回调进程并不存在此变量
                {
                    int[] aryValue = new CtrlsOper().GetRowColumnIndexFromCell(this.dgNew, dgc);
                    // 按激活条件验证
                    for (int i = 0; i < this.lstIntErr.Count; i++)
                    {
                        if (App.compareArr(this.lstIntErr[i], aryValue))            // 比较错误单元格的坐标点
                        {
                            this.lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                // The border is reset and the entry removed only if the cell was recorded;
                // repeatCheckOk comes back on only when no cell error remains.
                if (dicThisCell.Count != 0)
                {
                    dgc.BorderBrush = null;
                    dicCellErr.Remove(dgc);
                }
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Any finished cell edit drops the page out of Insert or Edit mode.
            this.OperMode = DataOperMode.None;
            if (this.lstRepeatCheck == null) return;
            // Only columns whose header caption is in lstRepeatCheck go on to repeat checking.
            if (this.lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1) return;  // 没有在要检测列的集合中，return;
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string dbField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            // The cell is the editing TextBox's parent, and the value is the TextBox text, read
            // before the edit is committed to dtSourceNew.
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string value = (e.EditingElement as TextBox).Text;
            // 单元格输入为空白时候直接返回，取消错误
            if (value.Replace(" ", "") == "")
            {
                // Blank input returns before both the local and the server check, so any error
                // already recorded for the cell stays.
                return;
            }
            dgCurChkCell = dgc;
            // The local check over dtSourceNew runs first and may turn off repeatCheckOk; the
            // server check is sent either way, with farmCode and the one edited field.
            if (!App.localRepeatCheck(dgc, dtSourceNew, this.dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                this.dgNew.repeatCheckOk = false;
            }
            ArrayList ary = new ArrayList();
            Dictionary<string, string> diecValue = new Dictionary<string, string>();
            diecValue.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            diecValue.Add(dbField, value);
            ary.Add(diecValue);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory", ary);
        }

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Removes the first recorded error cell whose item is the unloading row; the break
            // means at most one entry goes per unload.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dci.Item == e.Row.Item)
                {
                    dicCellErr.Remove(dicCellErr.ElementAt(i).Key);
                    break;
                }
            }
            // Once no error cell remains, dgNew is marked as passing the repeat check again.
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

        /// <summary>
        /// 编辑完成或者放弃编辑
        /// </summary>
        public void finishEdit()
        {
            // Hides the overlay and the edit window without clearing their fields or tags.
            this.spBG.Visibility = Visibility.Hidden;
            this.bdEditWindow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 为dg加载右键菜单项
        /// </summary>
        /// <param name="dataGrid">要加载的源DataGrid</param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // The menu takes the "DefaultContextMenu" style from application resources, and its
            // Tag keeps the grid so cm_Loaded can find the rows and selection.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += cm_MouseMove;

            MenuItem btEdit = new MenuItem();
            btEdit.Header = "编辑";
            btEdit.FontSize = 15d;
            btEdit.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            btEdit.Click += new RoutedEventHandler(btEdit_Click);

            MenuItem mi = new MenuItem();
            mi.Header = "删除";
            mi.FontSize = 15d;
            mi.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            mi.Click += new RoutedEventHandler(btDel_Click);

            cm.Items.Add(mi);

            // App.contextMenuPower receives the built menu after its item is added.
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            // cm_Loaded hides or shows the items each time the menu loads.
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            // Only Items[0] is restyled. Outside the menu's bounds its icon is hidden and it gets
            // the out-of-menu color; strictly inside, the icon shows and it gets the in-menu
            // color. A point exactly on an edge, such as X == 0, changes neither.
            ContextMenu cm = (sender as ContextMenu);
            Point pt = e.GetPosition(cm);
            if (pt.X > cm.Width || pt.X < 0 || pt.Y > cm.Height || pt.Y < 0)    // 鼠标在外面
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image imgMi = mi.Icon as Image;
                imgMi.Visibility = Visibility.Hidden;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (pt.X < cm.Width && pt.X > 0 && pt.Y < cm.Height && pt.Y > 0)  // 鼠标在里面
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image imgMi = mi.Icon as Image;
                imgMi.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Every item is hidden when no row is selected or when the pointer is within 27 pixels
            // of the grid's top; otherwise all items are shown.
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point pt = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || pt.Y <= 27)
                {
                    mi.Visibility = Visibility.Hidden;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The row under the pointer is selected first, so a right-click acts on that row; the
            // menu is cancelled when nothing is selected or the pointer is within 40 pixels of the
            // grid's top.
            DataGrid sdr = sender as DataGrid;
            Point pt = Mouse.GetPosition(sdr);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(sdr, pt);
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }
            if (sdr.SelectedItem == null || pt.Y <= 40)
            {
                e.Handled = true;
            }
        }

        #region 翻页功能相关：

        /// <summary>
        /// 根据是否为导出选项，设置是否要导出的标志位
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="isExport"></param>
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Sends one SelectData query with the target page, the current sort and the export
            // flag; the filters are farmCode, batch text, date texts and combo values, with ""
            // when a combo has no selection.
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
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialDeath";
            Dictionary<string, string> aryList = new Dictionary<string, string>();
            aryList.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            aryList.Add("batchNo", this.txtBatchNo.Text.Trim());
            // The date pickers' shown text is sent as it is, and is empty when no date was picked.
            aryList.Add("deathDateStart", this.dpDeathDateStart.Text.Trim());
            aryList.Add("deathDateEnd", this.dpDeathDateEnd.Text.Trim());
            aryList.Add("deathType", this.cmbDeathType.SelectedValue != null ? this.cmbDeathType.SelectedValue.ToString() : "");
            aryList.Add("roomNumber", this.cmbRoomNumber.SelectedValue != null ? this.cmbRoomNumber.SelectedValue.ToString() : "");
            cm.aryList.Add(aryList);            // 检索条件直接put，无需put属性名
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Cleared after every query, so cmbPageGoTo_SelectionChanged ignores selection changes
            // until the flag is true again; nothing in this class sets it back.
            isSelectClick = false;
        }

        /// <summary>
        /// dg分页-首页
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // Resets the current page to 1 before asking for page 1.
            iCurrent = 1;
            FindData(1);
        }

        /// <summary>
        /// dg分页-上一页
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The pre-decrement makes the sent page match the new iCurrent. Example: iCurrent 3
            // asks for page 2 and leaves iCurrent at 2; at page 1 nothing is sent.
            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }

        /// <summary>
        /// dg分页-下一页
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Bounded by iMaxPageCount. Example: with iCurrent 4 and a maximum of 4, nothing is
            // sent.
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }

        /// <summary>
        /// dg分页-末页
        /// </summary>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Moves to iMaxPageCount and asks for that page.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        /// <summary>
        /// dg分页-跳页
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The page number is parsed from the selected item's text; the request is skipped
            // while isSelectClick is false.
            if (!isSelectClick) return;

            if (this.cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion
        /// <summary>
        /// 检测栋舍输入重复性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            // A blank name, or one equal to the original kept in Tag by btEdit_Click, sends
            // nothing; otherwise farmCode and the name go to the C_t_yard target for a repeat
            // check.
            TextBox txtSender = sender as TextBox;
            if (txtSender.Text.Replace(" ", "") == "") return;
            if (txtSender.Text == txtSender.Tag.ToString()) return;

            ArrayList ary = new ArrayList();
            Dictionary<string, string> dicRepeat = new Dictionary<string, string>();
            dicRepeat.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicRepeat.Add("name", txtSender.Text);
            ary.Add(dicRepeat);

            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", ary);
        }

        /// <summary>
        /// 添加行标题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // 添加行标题
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// Success does nothing here; failure reopens the message box with the failure text and
        /// leaves it open.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        /// <summary>
        /// All box settings are refreshed on each call, so the box uses spBG as its parent and the
        /// same grid span as the edit window, and then opens or closes.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            this.bdMessageBox.msg = msg;
            this.bdMessageBox.spParent = this.spBG;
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
        /// 行颜色随鼠标焦点事件
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // First the previous row gets its saved brush back, then the row under the pointer has
            // its brush saved and is highlighted. Passing over the same row twice is safe, because
            // its brush is restored before it is saved again.
            Point pt = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;            // 之所以不直接存原始颜色是因为这样可以避免交替颜色改变的问题
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);

                dgrPre = dgr;
            }
        }

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// 下拉框联动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // get a source
            ComboBox cmb = sender as ComboBox;
            // The edited field is found from the combo's SelectedValue binding path; a null
            // selection is ignored.
            Binding bdSender = BindingOperations.GetBinding(cmb, Selector.SelectedValueProperty);
            string dbField = bdSender.Path.Path;
            if (cmb.SelectedValue == null) return;
            if (dbField == "roomNumber")
            {
                Dictionary<string, string> dicComboxSource;
                if (batchType == 1)     // 只有按栋舍配料的情况下批次号才会随栋舍转换而变化
                {
                    // With batchType 1, the list holds the unsettled ("未结算") batches of the chosen
                    // room, ordered by createTime; Distinct works on the anonymous value pairs, so
                    // a repeated batchNo is dropped before ToDictionary. A createTime that
                    // DateTime.Parse cannot read throws.
                    dicComboxSource = (from c in App.dt_t_batchHistory.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime"))) where c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString() select new { _value = c.Field<string>("batchNo"), _name = c.Field<string>("batchNo") }).Distinct().ToDictionary(k => k._value, v => v._name);
                }
                else
                {
                    // With any other batchType, the batch list comes from getGoodsPigBatchType and
                    // does not depend on the room.
                    dicComboxSource = Method.Method.getGoodsPigBatchType();
                }
                this.dgNew.resetComboxItemSource("batchNo", dicComboxSource, -1);
            }
            else if (dbField == "batchNo")
            {
                // Choosing a batch sends a live-count request; nothing is returned here.
                this.getLiveCountFromBatchNo(cmb.SelectedValue.ToString());
            }
        }

        private void getLiveCountFromBatchNo(string batchNo)
        {
            // SelectData with methodName "getLiveCountFromBatchNo", carrying farmCode and the
            // batch number; messages and disabling are set the same way as in FindData.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.methodName = "getLiveCountFromBatchNo";
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialDeath";
            Dictionary<string, string> aryList = new Dictionary<string, string>();
            aryList.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            aryList.Add("batchNo", batchNo);
            cm.aryList.Add(aryList);            // 检索条件直接put，无需put属性名
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void selectAvgFarrowingDateByBatch(string farmCode, string batchNo)
        {
            // Sends farmCode and batchNo to the C_t_commercialMove target with methodName
            // "fn_select_avgFarrowingDateByBatch"; unlike the other queries here, it leaves
            // displayDisabled unset.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialMove";
            cm.methodName = "fn_select_avgFarrowingDateByBatch";
            Dictionary<string, string> aryList = new Dictionary<string, string>();
            aryList.Add("farmCode", farmCode);
            aryList.Add("batchNo", batchNo);
            cm.aryList.Add(aryList);
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 行颜色随鼠标焦点事件DataCell事件
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // A cell holding a TextBox becomes read-only on focus; other cell content is left as
            // it is.
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// 赋新样本编号
        /// </summary>
        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            ((DataRowView)e.NewItem)["orderCode"] = this.strOrderCode;
            // The code is written into the new row's data, and the cell's TextBlock is also set,
            // so the grid shows the code before the row is committed.
            DataGridCell dgc = DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);// 单据号为第2列，处理容器中的内容
            if (dgc.Content is TextBlock)
            {
                (dgc.Content as TextBlock).Text = this.strOrderCode;
            }
        }

        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            // Column 7 is liveCount, after id, farmCode, orderCode, deathDate, roomNumber, batchNo
            // and deathType. A blank or non-numeric live count makes int.Parse throw here.
            string liveCount = new CtrlsOper().GetDataGridCellText(dgNew, App.getDataGridCurItemIndex(dgNew), 7);
            // pigCount is read through its bound field; text that is not a number, or a value of
            // zero or less, fails. Example: pigCount "3" with liveCount "5" returns true, and "0"
            // returns false after a message.
            string pigCount = this.dgNew.getCellValueFromBindField("pigCount", false);
            int iPigCount;
            if (!int.TryParse(pigCount, out iPigCount) || iPigCount <= 0)
            {
                MessageBox.Show("数量（头）必须大于零！");
                return false;
            }
            else if (iPigCount > int.Parse(liveCount))
            {
                MessageBox.Show("数量（头）必须小于等于当前存栏（头）！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 把查询出来的全部数据导出为Excel
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export runs the same query as the current filters and sort, from page 1, with
            // isExport set.
            FindData(1, true);
        }

        /// <summary>
        /// 排序功能如何自定义，设置排序条件（排序的方式）、设置排序的列明、设置排序的上下的优先级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled stops the DataGrid's own sort of the loaded page and sends a sorted server
            // query instead.
            e.Handled = true;

            this.orderDirection = this.orderSortColumnDirection;

            // The sort field is the clicked column's binding path.
            this.orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);            // 发起查询操作
            // 非常重要的环节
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
