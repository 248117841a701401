/*
 * Drives a WPF page for recording group moves of pigs between rooms and batches. Network replies
 * are routed to a C_t_commercialMove controller on the UI thread. Two DataTables back two grids:
 * dgFind shows paged, sorted query results, and dgNew holds rows being entered before a batch
 * insert. Combo selections in dgNew cascade: the move type fills the room lists, a room fills its
 * batch list, and a batch sends a request for the current live count, sometimes after a
 * feed-days/age-days calculation routed through App.callbackObj. Cell errors from local and server
 * duplicate checks are kept in dicCellErr and block saving until it is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

using DataModule.Model.Client.GoodsPigManager;
using DataModule;
using midaVo.Method;
using midaVo.Control.Client.GoodsPigManager;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    /// <summary>
    /// 转群
    /// </summary>
    public partial class PageCommercialMove : Page, InterNetMessage
    {
        #region 构造函数
        /// <summary>
        /// Binds each handler delegate once here, so every Reivce* method has a target to queue
        /// later; they must be assigned before any message can arrive.
        /// </summary>
        public PageCommercialMove()
        {
            InitializeComponent();

            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        #endregion


        #region 数据通讯

        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat,cmRecv);
        }



        /// <summary>
        /// Each of these five methods creates a fresh C_t_commercialMove and passes it this page
        /// and the received message, so no controller state survives between replies.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_commercialMove().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_commercialMove().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_commercialMove().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_commercialMove().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_commercialMove().CheckRepeat(this, cmRecv);
        }

        #endregion


        /// <summary>
        /// Backing table for dgFind; built in Page_Loaded from the M_t_commercialMove model's
        /// schema.
        /// </summary>
        public DataTable dtSourceFind;
        /// <summary>
        /// Backing table for dgNew; a copy of dtSourceFind's schema and column defaults, so rows
        /// added for entry start with the same "0" counts. Its whole contents are sent on save.
        /// </summary>
        public DataTable dtSourceNew;

        /// <summary>
        /// 用于标记 将进行编辑操作的容器名称
        /// </summary>
        public string curDataGrid;

        /// <summary>
        /// The dgNew cell whose value was last sent for a duplicate check, set in
        /// dgNew_CellEditEnding just before the local and remote checks run.
        /// </summary>
        public DataGridCell dgCurChkCell = null;

        /// <summary>
        /// Set to Insert just before a batch save and to Edit when the edit overlay opens. It
        /// returns to None when a cell edit ends, when entry mode is entered, or when a save finds
        /// no rows.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;

        /// <summary>
        /// 当前哪些单元格是有验证错误的。-(注：此处不能用 DataRow，用DataRow时和绑定有某些关系，会循环，所以用 index了)
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();

        //存储因本地验证重复的信息记录列表
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();

        /// <summary>
        /// Guards cmbPageGoTo: FindData clears it after each request, so selection changes made
        /// while results load do not fire another query until it is set true again.
        /// </summary>
        public bool isSelectClick = true;

        /// <summary>
        /// Paging state shared by the first/previous/next/last buttons; iCurrent is the 1-based
        /// page last requested and iMaxPageCount its upper bound.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;

        //保存字段对应的列来源
        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        #region 窗口加载
        /// <summary>
        /// Sets up tables, grid column roles and filter combos only when App.addSourceToDic accepts
        /// this page. The window sizing and the span capture after the if run on every load.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;
                //确定 dtSourceFind 源
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<M_t_commercialMove>(new M_t_commercialMove()).Clone();
                // farmCode defaults to the first row of App.dt_PigFarm. This and every later
                // farmCode lookup in this page assume that table has at least one row.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["ageDays"].DefaultValue = "0";
                dtSourceFind.Columns["feedDays"].DefaultValue = "0";
                dtSourceFind.Columns["qualifiedCount"].DefaultValue = "0";
                dtSourceFind.Columns["defectiveCount"].DefaultValue = "0";
                dtSourceFind.Columns["pigCount"].DefaultValue = "0";
                dtSourceFind.Columns["checkCount"].DefaultValue = "0";
                dtSourceFind.Columns["weight"].DefaultValue = "0";
                dtSourceFind.Columns["liveCount"].DefaultValue = "0";
                // Copy is taken after the defaults are set, so dtSourceNew inherits them. pigCount
                // therefore starts at "0", which btnSave_Click rejects until the count cells are
                // filled.
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                // batchType picks how batch combos are filled: 1 lists unsettled batches from
                // batch history, and any other value lists fixed pig kinds derived from the move
                // type.
                batchType=Method.Method.getBatchTypeFromFarmConfig();

                List<String> lstCln = new List<string>() { "转移日期", "转移类型", "转出栋舍", "转出阶段/批次", "转出栋舍", "转入栋舍", "转入阶段/批次", "合格头数", "残次头数", "总头数", "考核头数", "总重量" };
                // The five combo columns are named by header here and by bound field on the next
                // line, in the same order, so position k in one list matches position k in the
                // other.
                dgNew.setLstCmbCln(new List<string>() { "转移类型", "转出栋舍", "转出阶段/批次", "转入栋舍", "转入阶段/批次" });
                dgNew.setLstCmbClnBind(new List<string>() { "moveType", "outRoomNumber", "outBatchNo", "inRoomNumber", "inBatchNo" });
                dgNew.setInputColumn(lstCln);
                dgNew.setLstDateClnBind(new List<string>() { "moveDate" });
                dgNew.setReadOnlyColumn(new List<string>() { "总头数", "当前存栏头数" });
                // Must follow setLstCmbCln, because it supplies the combo item lists that those
                // columns use.
                getBatchHistory();


                Dictionary<string, string> dicYard = new Dictionary<string, string>();
                // The filter combos list rooms whose yardType is one of four codes, keyed by
                // roomNumber and showing name. ToDictionary throws if two such rows share a
                // roomNumber.
                dicYard = (from c in App.dt_t_yard.AsEnumerable() where 
                               (c.Field<string>("yardType") == "by" || c.Field<string>("yardType") == "yf" 
                               ||c.Field<string>("yardType") == "cz" || c.Field<string>("yardType") == "hb")
                           select new { k = c.Field<string>("roomNumber"), v = c.Field<string>("name") }).ToDictionary(k => k.k, v => v.v);
                // getSpaceFirstAtDictionary is applied to both lists, and a null SelectedValue is
                // sent as "" by FindData, so an unselected combo means no room filter.
                cmbOutRoomNumber.ItemsSource = Method.Method.getSpaceFirstAtDictionary(dicYard);
                cmbOutRoomNumber.DisplayMemberPath = "Value";   //这2行的顺序不能换。换了会出现选中一个时，文本是Ket值，而不是Value值
                cmbOutRoomNumber.SelectedValuePath = "Key";
                cmbInRoomNumber.ItemsSource = Method.Method.getSpaceFirstAtDictionary(dicYard);
                cmbInRoomNumber.DisplayMemberPath = "Value";
                cmbInRoomNumber.SelectedValuePath = "Key";
            }
            // clnCount and rowCount hold the root Grid's column and row values. They are later
            // used as spans for the spBG backdrop, the edit window and the message box overlay.
            CtrlsOper.MaxWindowClient(this);
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);

            dgNew.isSpaceEdit = true;
        }

        /// <summary>
        /// Rebuilds the room combos of dgNew's current row from its stored move type, with the same
        /// logic as the moveType branch of dgNew_ComboBoxSelectChangeEvent. It does nothing when
        /// there is no current row or the move type is blank.
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }

            // The move type is a code of two yard types joined by '_'; Split('_')[0] selects rooms
            // to move out of and [1] rooms to move into. For example "cz_by" gives "cz" and "by".
            // A code without '_' makes [1] throw.
            string moveType = dgNew.getCellValueFromBindField("moveType", true);
            if (moveType == "")
            {
                return;
            }

            Dictionary<string, string> dicCmb1 = null;
            Dictionary<string, string> dicCmb2 = null;
            // Only rooms whose mark equals "True" (bool.ToString) are listed, ordered by
            // createTime. DateTime.Parse throws on an unparsable time, and Distinct removes only
            // identical room/name pairs, so one roomNumber with two names still makes ToDictionary
            // throw.
            dicCmb1 = (from c in App.dt_t_yard.AsEnumerable()
                       where c.Field<string>("yardType") == moveType.Split('_')[0] && c.Field<string>("mark") == true.ToString()
                       orderby DateTime.Parse(c.Field<string>("createTime")) //page排序
                       select new { k = c.Field<string>("roomNumber"), v = c.Field<string>("name") }).Distinct().ToDictionary(k => k.k, v => v.v);
            dicCmb2 = (from c in App.dt_t_yard.AsEnumerable()
                       where c.Field<string>("yardType") == moveType.Split('_')[1] && c.Field<string>("mark") == true.ToString()
                       orderby DateTime.Parse(c.Field<string>("createTime")) //page排序
                       select new { k = c.Field<string>("roomNumber"), v = c.Field<string>("name") }).Distinct().ToDictionary(k => k.k, v => v.v);

            // Passing new dictionaries clears both batch combos, because a batch picked for an
            // earlier room no longer applies once the room lists change.
            dgNew.resetComboxItemSource("outRoomNumber", dicCmb1, -1);
            dgNew.resetComboxItemSource("inRoomNumber", dicCmb2, -1);
            dgNew.resetComboxItemSource("outBatchNo", new Dictionary<string, string>(), -1);
            dgNew.resetComboxItemSource("inBatchNo", new Dictionary<string, string>(), -1);

            //必须先把转出头数重置
            new CtrlsOper().SetDataGridCellText(dgNew, dgNew.Items.CurrentPosition, 9, "");
            new CtrlsOper().SetDataGridCellText(dgNew, dgNew.Items.CurrentPosition, 10, "");
            new CtrlsOper().SetDataGridCellText(dgNew, dgNew.Items.CurrentPosition, 6, "");

            //阶段转换后，这两个字段表格是不可编辑的。
            DataGridCell dgcOutField = new CtrlsOper().GetDataGridCell(dgNew, dgNew.Items.CurrentPosition, 9);
            DataGridCell dgcInField = new CtrlsOper().GetDataGridCell(dgNew, dgNew.Items.CurrentPosition, 10);
            //猪场转栋，为由“哺乳”/“产房”/“妊娠”/“后备” 转向任何一个阶段，需要输入日龄和饲养天数
            if (moveType != "cz_by" && moveType != "by_yf")
            {
                // For any move type other than the two listed codes, the current row is entered in
                // lstDicReadItemColumn under both headers and both cells are tagged ReadOnly.
                // Repeated calls add further identical entries.
                Dictionary<Object, string> d1 = new Dictionary<object, string>();
                Dictionary<Object, string> d2 = new Dictionary<object, string>();
                d1.Add(dgNew.CurrentItem, "日龄");
                d2.Add(dgNew.CurrentItem, "饲养天数");
                dgNew.lstDicReadItemColumn.Add(d1);
                dgNew.lstDicReadItemColumn.Add(d2);
                dgcOutField.Tag = "ReadOnly";
                dgcInField.Tag = "ReadOnly";
            }
            else
            {
                dgcOutField.Tag = null;
                dgcInField.Tag = null;
                // Collects every entry for the current item under either header before removing
                // any, so duplicates left by repeated selections are all cleared and the list is
                // never changed while the query reads it.
                List<Dictionary<object, string>> lstDr = (from c in dgNew.lstDicReadItemColumn
                                                          where (c.Keys.Contains(dgNew.CurrentItem) && c.Values.Contains("日龄"))
                                                          || (c.Keys.Contains(dgNew.CurrentItem) && c.Values.Contains("饲养天数"))
                                                          select c).ToList();
                if (lstDr.Count > 0)
                {
                    lstDr.ForEach(d => dgNew.lstDicReadItemColumn.Remove(d));
                }
            }
        }

        /// <summary>
        /// Span values read in Page_Loaded and reused by the edit overlay and operMessageBox.
        /// </summary>
        int clnCount;
        int rowCount;
        int batchType;
        /// <summary>
        /// Despite its name, this only builds the combo sources. Five dictionaries are passed, one
        /// for each combo column named in Page_Loaded. Only the first is filled, with move-type
        /// codes and names from the code template table; the room and batch lists start empty and
        /// are replaced through resetComboxItemSource.
        /// </summary>
        private void getBatchHistory()
        {
            List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();
            Dictionary<string, string> dicCmb1 = new Dictionary<string, string>();
            Dictionary<string, string> dicCmb2 = new Dictionary<string, string>();
            Dictionary<string, string> dicCmb3 = new Dictionary<string, string>();
            Dictionary<string, string> dicCmb4 = new Dictionary<string, string>();
            Dictionary<string, string> dicCmb5 = new Dictionary<string, string>();

            // ToDictionary throws if the template holds two commercialMoveType rows with the same
            // valueCode.
            dicCmb1 = (from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                       where c.Field<string>("typeKey") == "commercialMoveType"
                       select new { k = c.Field<string>("valueCode"), v = c.Field<string>("valueName") }).ToDictionary(k => k.k, v => v.v);
            //因为源字典是在 回调函数中使用的，所以不能用本地变量，而且需要统一的顺序一致。所以每次都需要读取
            lstDic.Add(dicCmb1);
            lstDic.Add(dicCmb2);
            lstDic.Add(dicCmb3);
            lstDic.Add(dicCmb4);
            lstDic.Add(dicCmb5);
            dgNew.setComboxItemSource(lstDic);
        }

        #endregion

        #region 窗体事件

        #region 按钮事件
        /// <summary>
        /// Toggles between entry and query views by the button's own caption. Entering rebinds
        /// dgNew to dtSourceNew and starts editing its last row; returning only swaps panels and
        /// leaves the rows in dtSourceNew.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).Content.ToString() == "录入")
            {
                curDataGrid = dgNew.Name;
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                (sender as Button).Content = "返回";
                OperMode = DataOperMode.None;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                dgNew.startEditLastRow();
            }
            else
            {
                curDataGrid = dgFind.Name;
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                (sender as Button).Content = "录入";
            }
        }
        /// <summary>
        /// A new query always starts at page 1 with the server's default ordering, because the sort
        /// fields are reset first.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";
            initOrderFieldAndOrderDirection();
            FindData(1);
        }
        
        /// <summary>
        /// Sort state sent with every FindData call. An empty orderByField leaves ordering to the
        /// server. orderSortColumnDirection is the direction the next header click will request.
        /// </summary>
        string orderByField = "";
        string orderDirection = "desc";
        string orderSortColumnDirection = "desc";//本列的方向，交叉点击不同的列这两个方向可能交叉，所以要用不同的变量
        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// Checks every row of dtSourceNew before any network work. The total must parse, must not
        /// exceed the live count, and must be above zero; the first failing row is reported by its
        /// 1-based number, so index 0 shows as row 1.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                try
                {
                    // liveCount must also parse; a blank or non-numeric value in either column
                    // falls into the catch below and stops the save.
                    if (int.Parse(dtSourceNew.Rows[i]["pigCount"].ToString()) > int.Parse(dtSourceNew.Rows[i]["liveCount"].ToString()))
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行总头数不能大于当前存栏头数！");
                        return;
                    }
                    if (!(int.Parse(dtSourceNew.Rows[i]["pigCount"].ToString()) > 0))
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行总头数必须大于零！");
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("总头数无法识别的数字！");
                    return;
                }
            }

            // Runs after the count checks, so a row with a bad total is reported first even when
            // duplicate errors are also pending.
            if (!checkLocalErr())
            {
                return;
            }
            // OperMode is set to Insert before sending; actionAllCellToServer resets it to None if
            // there are no rows.
            OperMode = DataOperMode.Insert;
            actionAllCellToServer();
            return;
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// Saves the edit overlay. A non-null Tag on the sending ToggleButton is treated as a
        /// pending duplicate-name flag and stops the save, as does a name that is blank once spaces
        /// are removed.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as ToggleButton).Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }

            // The id comes from bdEditWindow.Tag, which only btEdit_Click sets, so this save needs
            // the overlay to have been opened through it. mark is sent as "True" or "False" from
            // the checkbox.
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
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dic);

            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }


        }

        #endregion
        /// <summary>
        /// Deletion needs a confirmed Yes and a selected dgFind row. dgFind_ContextMenuOpening
        /// selects the row under the pointer and cancels the menu when nothing is selected, so
        /// SelectedItem is set when this runs from the menu.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("确定删除该数据吗？删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.No)
            {
                return;
            }
            MenuItem mSource = sender as MenuItem;
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialMove";
            // Only the row id is sent. The grid is not changed here; any refresh depends on the
            // delete reply reaching Delete.
            cm.aryList.Add(dr["id"].ToString());

            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Copies the selected row into a one-row clone of the grid's table, then shows a black
        /// backdrop and the edit window spanning the stored column and row counts.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;

            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = (dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(dr);

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            // The id kept in the window's Tag is what btnUpdate_Click later sends. txtName.Tag
            // keeps the original name so txtName_LostFocus can skip an unchanged name.
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();

            txtName.Text = dt.Rows[0]["name"].ToString();
            txtName.Tag = dt.Rows[0]["name"].ToString();
            txtType.Text = dt.Rows[0]["yardType"].ToString();
            txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            txtManager.Text = dt.Rows[0]["manager"].ToString();
            // The checkbox is ticked only when the mark column reads exactly "启用"; any other text
            // leaves it unticked.
            chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }

        /// <summary>
        /// Returns false and shows a message for the first problem found: any entry in dicCellErr,
        /// or a required column left empty. checkAllData names that column, or returns "" when all
        /// are filled.
        /// </summary>
        private bool checkLocalErr()
        {
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            String iMsg = dgNew.checkAllData();
            if (iMsg != "")
            {
                MessageBox.Show("\"" + iMsg + "\"是必填项！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cell positions as [row, column] pairs reported in error. actionDicCellErr removes a pair
        /// once that cell passes, and a null list skips that step.
        /// </summary>
        public List<int[]> lstIntErr=null;

        /// <summary>
        /// Headers of dgNew columns that need duplicate checks; when null, dgNew_CellEditEnding
        /// skips every check.
        /// </summary>
        List<string> lstRepeatCheck;

        /// <summary>
        /// Sends all of dtSourceNew in one InsertData request. aryList carries a dictionary, then
        /// the marker "batch", and the table goes in tables. An empty table only resets state and
        /// shows a message.
        /// </summary>
        private void actionAllCellToServer()
        {
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            // lstColumn lists dgNew column indexes whose values are copied per row into dicBatch;
            // each must be a DataGridTextColumn bound by path, or the whole send stops.
            ArrayList cmArylst = new ArrayList();
            List<int> lstColumn = new List<int>();

            // dicBatch mixes key types: "farmCode" maps to a string, and each row adds its own
            // List<int[]> of [row, column] pairs as a key mapped to that row's field values. Each
            // list is a new instance, so the keys never collide.
            Dictionary<object, object> dicBatch = new Dictionary<object, object>();
            dicBatch.Add("farmCode",App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            //filed 和row需要使用不同的字段，不然会因为datatable自动类型转换，出现隐藏的bug
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                List<int[]> lstInt = new List<int[]>();
                Dictionary<string, string> dicDataSource = new Dictionary<string, string>();

                for (int j = 0; j < lstColumn.Count; j++)
                {
                    int[] _iArr = new int[] { i, lstColumn[j] };
                    lstInt.Add(_iArr);
                    if (!(dgNew.Columns[lstColumn[j]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string _strBindField = ((dgNew.Columns[lstColumn[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicDataSource.Add(_strBindField, dtSourceNew.Rows[i][_strBindField].ToString());
                }
                // The pair list is the key so that a server reply can name the cells in error,
                // which batchSetCellErr then marks.
                dicBatch.Add(lstInt, dicDataSource);   //要记录下来哪些单元格有错，有错后要在服务器端删除
            }

            cmArylst.Add(dicBatch);
            cmArylst.Add("batch");

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialMove";

            cmSend.aryList = cmArylst;
            // The live table is serialized together with the message, so rows hold whatever values
            // the grid has committed at this point.
            cmSend.tables.Add(dtSourceNew);

            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // The wait box opens before Send and is closed here only if sending throws;
                // otherwise it stays open until closed elsewhere.
                operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(buff, true);
            }
            catch (Exception err)
            {
                operMessageBox(false);
                MessageBox.Show(err.Message);
            }
        }
        /// <summary>
        /// Marks each [row, column] pair from a server reply as an error cell in dgNew, recorded as
        /// server-originated.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] iArr = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, iArr[0], iArr[1]);
                actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// 对服务器远程验证方式，记录当前有验证不通过的列 一般是重复检测，它有交叉验证
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr"></param>
        public void actionDicCellErr(DataGridCell dgc, Boolean isErr, Boolean isFromServerRltExc = false)
        {
            // Finds any existing entry for this cell. Keys are cast to DataGridCell, so every key
            // in dicCellErr must be a cell.
            Dictionary<Object, string> dicTrue = (from c in dicCellErr where (c.Key as DataGridCell).Equals(dgc) select c).ToDictionary(k => k.Key, v => v.Value);

            // On error the cell gets a red border, dgNew is flagged as not passing, and the cell
            // is added only once. A second error for the same cell keeps the existing entry.
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (dicTrue.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else//验证通过时 
            {
                // On success the first matching [row, column] pair is removed; break stops after
                // one removal, so the loop never runs with shifted indexes.
                if (lstIntErr != null)
                {
                    int[] iCell = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], iCell))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (dicTrue.Count != 0)
                {
                    dgc.BorderBrush = null;
                    dicCellErr.Remove(dgc);
                }
                // The grid is flagged as passing only when no cell in dicCellErr remains in error,
                // so one passing cell cannot clear another's error.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        /// <summary>
        /// Ends any pending Insert/Edit mode, then for columns listed in lstRepeatCheck runs a
        /// local duplicate check against dtSourceNew and a server check of the new value. Blank
        /// text is not checked.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;

            if (lstRepeatCheck == null || lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }


            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            // The column must be a DataGridTextColumn with a Binding path, since that path becomes
            // the field name sent to the server.
            string strBindField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            String strCln = (e.EditingElement as TextBox).Text;
            if (strCln.Replace(" ", "") == "")
            {
                return;
            }

            dgCurChkCell = dgc;

            // A local failure sets repeatCheckOk to false here. The server result arrives later
            // through ReivceCheckRepeat and CheckRepeat.
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;//当进行多处验证时，可能会有第1处验证通过时设置为True,第二处验证不通过时设置为false. 所以，要在此处重新设置一次
            }

            ArrayList aryLst = new ArrayList();

            Dictionary<string, string> dicDataCell = new Dictionary<string, string>();
            dicDataCell.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicDataCell.Add(strBindField, strCln);
            aryLst.Add(dicDataCell);
            // The check goes to the batch-history controller with this page's class name as the
            // source for routing the reply.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory", aryLst);
        }

        #region DataGrid操作
        /// <summary>
        /// Removes at most one dicCellErr entry, the first whose cell belongs to the unloading row.
        /// Breaking right after Remove keeps ElementAt from reading a changed collection. The grid
        /// is re-flagged as passing when no errors remain.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            //删除当前记录所保存的错误信息
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dci.Item == e.Row.Item)
                {
                    dicCellErr.Remove(dicCellErr.ElementAt(i).Key);
                    break;
                }
            }
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }
        #endregion

        /// <summary>
        /// Hides the edit overlay and its backdrop without saving or restoring the edited values.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds dgFind's context menu with the app's default style. The grid is kept in Tag so
        /// cm_Loaded can reach it. App.contextMenuPower runs after the items are added so it can
        /// act on the finished menu.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem cmEdit = new MenuItem();
            cmEdit.Header = "编辑";
            cmEdit.FontSize = 15;
            cmEdit.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            cmEdit.Click += new RoutedEventHandler(btEdit_Click);

            MenuItem cmDel = new MenuItem();
            cmDel.Header = "删除";
            cmDel.FontSize = 15;
            cmDel.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            cmDel.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(cmDel);
            App.contextMenuPower(this, cm);
            dataGrid.ContextMenu = cm;

            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        /// <summary>
        /// Recolors the first menu item while the pointer is over the menu. Points exactly on an
        /// edge, such as X equal to 0 or to Width, match neither branch and leave the item as it
        /// is.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point p = Mouse.GetPosition(cm);

            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                // Items[0] is the first entry added in LoadContextMenu, the delete item; a
                // non-MenuItem or an item without an Image icon there would throw.
                MenuItem miDict = cm.Items[0] as MenuItem;
                Image img = miDict.Icon as Image;
                img.Visibility = Visibility.Collapsed;
                miDict.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                MenuItem miFarm = cm.Items[0] as MenuItem;
                Image img = miFarm.Icon as Image;
                img.Visibility = Visibility.Visible;
                miFarm.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// Hides every menu item when dgFind has no selection or the pointer is within 27 pixels of
        /// the grid top, and shows them all otherwise.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            DataGrid dg = cm.Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || p.Y <= 27)//标题栏区域
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Selects the row under the pointer before deciding, so a right-click acts on that row.
        /// The menu is cancelled with no selection or within 40 pixels of the top, a larger band
        /// than the 27 used in cm_Loaded.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point p = Mouse.GetPosition(dg);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, p);
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }

            if (dg.SelectedItem == null || p.Y <= 40)//标题栏区域
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// Requests one page of results with the current filters and sort. With isExport true the
        /// same query is flagged as an export. Filters are sent trimmed, and empty text means that
        /// filter is unset.
        /// </summary>
        private void FindData(int pageIndex, Boolean isExport = false)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            // pageIndex is 1-based; the paging buttons keep iCurrent within 1..iMaxPageCount
            // before calling this.
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;   //当列表特别长时，显示数量消息 导致 数据显示页面变化。所以不再显示
            cmSend.displayDisabled = true;  //不以等待框等方式显示消息。目的：避免服务器返回不显示等待框的消息，那样客户端那个永久的等待框不能消失。
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialMove";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("outBatchNo", txtOutBatchNo.Text.Trim());
            dic.Add("inBatchNo", txtInBatchNo.Text.Trim());
            dic.Add("moveDateStart", dpMoveDateStart.Text.Trim());
            dic.Add("moveDateEnd", dpMoveDateEnd.Text.Trim());
            // A combo with nothing selected sends "" rather than null, so the server always
            // receives every filter key.
            dic.Add("outRoomNumber", cmbOutRoomNumber.SelectedValue != null ? cmbOutRoomNumber.SelectedValue.ToString() : "");
            dic.Add("inRoomNumber", cmbInRoomNumber.SelectedValue != null ? cmbInRoomNumber.SelectedValue.ToString() : "");
            cmSend.aryList.Add(dic);

            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }

            // Cleared even when Send throws, so the page combo stays inactive until isSelectClick
            // is set true again.
            isSelectClick = false;
        }

        /// <summary>
        /// The four paging buttons request pages by number. Previous and next change iCurrent
        /// before the request; with iCurrent 3 and iMaxPageCount 3, next does nothing and previous
        /// asks for page 2.
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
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

        /// <summary>
        /// Uses the selected page number directly; Convert.ToInt32 throws if the item text is not
        /// an integer.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }


        /// <summary>
        /// Checks a changed yard name with the server when the field loses focus. Blank names and
        /// the original name stored in Tag are skipped. Tag is set by btEdit_Click, so the overlay
        /// must have been opened through it.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
            {
                return;
            }
            ArrayList aryLst = new ArrayList();

            Dictionary<string, string> dicDataCell = new Dictionary<string, string>();
            dicDataCell.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicDataCell.Add("name", txt.Text);
            aryLst.Add(dicDataCell);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", aryLst);
        }

        /// <summary>
        /// Row headers show 1-based positions within the current page, for example the first row of
        /// page 2 still shows 1.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// Only the failure case acts, opening the message box overlay with a save-failed message;
        /// success leaves the page unchanged here.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
            }
            else
            {
                operMessageBox(true,"数据有重复,保存失败！");
            }
        }

        /// <summary>
        /// Hands the message, the backdrop panel and the stored spans to bdMessageBox on every call
        /// before opening or closing it, so the overlay always covers the same area as the edit
        /// window.
        /// </summary>
        public void operMessageBox(bool isOpen, String msg = "")
        {
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = spBG;
            bdMessageBox.clnCount = clnCount;
            bdMessageBox.rowCount = rowCount;
            if (isOpen)
            {
                bdMessageBox.openMessageBox();
            }
            else
            {
                bdMessageBox.closeMessageBox();
            }
        }
        #endregion

        /// <summary>
        /// Last highlighted dgFind row and the background it had before highlighting.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;

        /// <summary>
        /// Restores the previous row before saving the new row's brush. Moving within the same row
        /// first puts back the original brush, then saves that original again before highlighting,
        /// so the saved brush is never the highlight color.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            //鼠标经过行时突出显示该行颜色设定
            Point p = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);

            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        /// <summary>
        /// Re-requests the live count when the move date changes, using the row's current out
        /// batch; calcCurrentPigCount ignores a blank batch.
        /// </summary>
        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            string moveDate = dgNew.getCellValueFromBindField("moveDate",false);
            string moveType = dgNew.getCellValueFromBindField("outRoomNumber", true);
            string outBatchNo = dgNew.getCellValueFromBindField("outBatchNo", false);
            calcCurrentPigCount(moveDate, outBatchNo);
        }

        /// <summary>
        /// Handles any combo in dgNew: the binding path of SelectedValue identifies the column, and
        /// each branch refreshes the dependent combos and clears stale counts. A move date is
        /// required first, and a null selection, as during initial binding, is ignored.
        /// </summary>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            string moveDate = dgNew.getCellValueFromBindField("moveDate", false);
            int dgnCurIndex= App.getDataGridCurItemIndex(dgNew);
            if (moveDate == "")
            {
                MessageBox.Show("转移日期不能为空！");
                return;
            }

            //首先要知道是哪个列的
            ComboBox cmb = sender as ComboBox;
            // The combo's SelectedValue binding must exist and carry a path, or reading Path
            // throws.
            Binding b = BindingOperations.GetBinding(cmb, Selector.SelectedValueProperty);
            string bindField = b.Path.Path;
            //moveType是关键属性，会在初始时多次触发布到远程事件并出现bug,初始状态可以不理会的
            if (cmb.SelectedValue == null)
            {
                return;
            }
            // The move type drives both room lists, with the same rules and read-only handling as
            // refreshComboBoxSource, but here from the combo's own value and the row index from
            // App.getDataGridCurItemIndex.
            if (bindField == "moveType")
            {
                Dictionary<string, string> dicCmb1 = null;
                Dictionary<string, string> dicCmb2 = null;
                dicCmb1 = (from c in App.dt_t_yard.AsEnumerable()
                           where c.Field<string>("yardType") == cmb.SelectedValue.ToString().Split('_')[0] && c.Field<string>("mark") == true.ToString()
                           orderby DateTime.Parse(c.Field<string>("createTime")) //page排序
                           select new { k = c.Field<string>("roomNumber"), v = c.Field<string>("name") }).Distinct().ToDictionary(k => k.k, v => v.v);
                dicCmb2 = (from c in App.dt_t_yard.AsEnumerable()
                           where c.Field<string>("yardType") == cmb.SelectedValue.ToString().Split('_')[1] && c.Field<string>("mark") == true.ToString()
                           orderby DateTime.Parse(c.Field<string>("createTime")) //page排序
                           select new { k = c.Field<string>("roomNumber"), v = c.Field<string>("name") }).Distinct().ToDictionary(k => k.k, v => v.v);

                dgNew.resetComboxItemSource("outRoomNumber", dicCmb1, -1);
                dgNew.resetComboxItemSource("inRoomNumber", dicCmb2, -1);
                dgNew.resetComboxItemSource("outBatchNo", new Dictionary<string, string>(), -1);

                //必须先把转出头数重置
                new CtrlsOper().SetDataGridCellText(dgNew, dgnCurIndex, 9, "");
                new CtrlsOper().SetDataGridCellText(dgNew, dgnCurIndex, 10, "");
                new CtrlsOper().SetDataGridCellText(dgNew, dgnCurIndex, 6, "");

                //阶段转换后，这两个字段表格是不可编辑的。
                DataGridCell dgcOutField = new CtrlsOper().GetDataGridCell(dgNew, dgnCurIndex, 9);
                DataGridCell dgcInField = new CtrlsOper().GetDataGridCell(dgNew, dgnCurIndex, 10);
                //猪场转栋，为由“哺乳”/“产房”/“妊娠”/“后备” 转向任何一个阶段，需要输入日龄和饲养天数
                if (cmb.SelectedValue.ToString() != "cz_by" && cmb.SelectedValue.ToString() != "by_yf")
                {
                    Dictionary<Object, string> d1 = new Dictionary<object, string>();
                    Dictionary<Object, string> d2 = new Dictionary<object, string>();
                    d1.Add(dgNew.CurrentItem, "日龄");
                    d2.Add(dgNew.CurrentItem, "饲养天数");
                    dgNew.lstDicReadItemColumn.Add(d1);
                    dgNew.lstDicReadItemColumn.Add(d2);
                    dgcOutField.Tag = "ReadOnly";
                    dgcInField.Tag = "ReadOnly";
                }
                else
                {
                    dgcOutField.Tag = null;
                    dgcInField.Tag = null;
                    List<Dictionary<object, string>> lstDr = (from c in dgNew.lstDicReadItemColumn 
                                                              where (c.Keys.Contains(dgNew.CurrentItem)&&c.Values.Contains("日龄"))
                                                              || (c.Keys.Contains(dgNew.CurrentItem) && c.Values.Contains("饲养天数"))
                                                              select c ).ToList();
                    if (lstDr.Count > 0)
                    {
                        lstDr.ForEach(d => dgNew.lstDicReadItemColumn.Remove(d));
                    }
                }
            }
            else if (bindField == "outRoomNumber")
            {
                Dictionary<string, string> dicCmb2 = null;
                // With batchType 1, the out batch list holds batches of the chosen room whose
                // status is "未结算", ordered by createTime. batchNo serves as both key and display
                // text.
                if (batchType == 1)
                {
                    dicCmb2 = (from c in App.dt_t_batchHistory.AsEnumerable()
                               where c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString()
                               orderby DateTime.Parse(c.Field<string>("createTime")) //page排序
                               select new { k = c.Field<string>("batchNo"), v = c.Field<string>("batchNo") }).Distinct().ToDictionary(k => k.k, v => v.v);
                }
                else
                {
                    // Otherwise a fixed list of pig kinds is offered based on the move type's
                    // display text. The part after the first '转' is matched against the cases, and
                    // any other text leaves the list empty.
                    dicCmb2 = new Dictionary<string, string>();
                    // The move type text must contain '转', or [1] throws.
                    string moveType = dgNew.getCellValueFromBindField("moveType", false).Split('转')[1];
                    switch (moveType)
                    {
                        case "保育":dicCmb2.Add("byz","保育猪");
                            break;
                        case "育肥": dicCmb2.Add("yfz", "育肥猪");
                            break;
                        case "产房": dicCmb2.Add("zz", "哺乳仔猪");
                            break;
                        case "后备": dicCmb2.Add("hbmz", "后备母猪");
                            dicCmb2.Add("hbgz", "后备公猪");
                            break;
                    }
                }
                // Picking a new out room replaces its batch list and clears the count cells, so a
                // live count for the old batch cannot be kept.
                dgNew.resetComboxItemSource("outBatchNo", dicCmb2, -1);
                //必须先把转出头数重置
                new CtrlsOper().SetDataGridCellText(dgNew, dgnCurIndex, 9, "");
                new CtrlsOper().SetDataGridCellText(dgNew, dgnCurIndex, 10, "");
                new CtrlsOper().SetDataGridCellText(dgNew, dgnCurIndex, 6, "");
            }
            else if (bindField == "inRoomNumber")
            {
                // Same batch-list rules as the out room branch, applied to the in batch combo; the
                // count cells are not cleared here.
                Dictionary<string, string> dicCmb2 = null;
                if (batchType == 1)
                {
                    dicCmb2 = (from c in App.dt_t_batchHistory.AsEnumerable()
                               where c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString()
                               orderby DateTime.Parse(c.Field<string>("createTime")) //page排序
                               select new { k = c.Field<string>("batchNo"), v = c.Field<string>("batchNo") }).Distinct().ToDictionary(k => k.k, v => v.v);
                }
                else
                {
                    dicCmb2 = new Dictionary<string, string>();
                    string moveType = dgNew.getCellValueFromBindField("moveType", false).Split('转')[1];
                    switch (moveType)
                    {
                        case "保育": dicCmb2.Add("byz", "保育猪");
                            break;
                        case "育肥": dicCmb2.Add("yfz", "育肥猪");
                            break;
                        case "产房": dicCmb2.Add("zz", "哺乳仔猪");
                            break;
                        case "后备": dicCmb2.Add("hbmz", "后备母猪");
                            dicCmb2.Add("hbgz", "后备公猪");
                            break;
                    }
                }
                dgNew.resetComboxItemSource("inBatchNo", dicCmb2, -1);
            }
            else if (bindField == "outBatchNo")
            {
                //必须先把转出头数重置
                new CtrlsOper().SetDataGridCellText(dgNew, dgnCurIndex, 9, "");
                new CtrlsOper().SetDataGridCellText(dgNew, dgnCurIndex, 10, "");
                new CtrlsOper().SetDataGridCellText(dgNew, dgnCurIndex, 6, "");

                // Selecting an out batch clears the count cells first. The live count is only
                // requested when batchType is 1.
                if (batchType == 1)
                {
                    //转圃时，日龄和饲养天数是重新计算的。
                    string moveType = dgNew.getCellValueFromBindField("moveType", true);
                    // For these two move codes the feed days and age days are recalculated first.
                    // The live-count request is stored in App.callbackObj to run after that reply,
                    // with the date and batch captured now.
                    if (moveType == "cz_by" || moveType == "by_yf")
                    {
                        App.callbackObj = new CallBackClass();
                        App.callbackObj.classObj = this;
                        // GetMethod searches only non-public instance methods, so
                        // calcCurrentPigCount must stay a private instance method with this exact
                        // name or the lookup returns null.
                        App.callbackObj.methodObj = this.GetType().GetMethod("calcCurrentPigCount", System.Reflection.BindingFlags.Instance
                            | System.Reflection.BindingFlags.NonPublic);
                        App.callbackObj.parameterObj = new object[] { moveDate, cmb.SelectedValue.ToString() };

                        // The "callback" action passed here tells the reply handling which
                        // follow-up to run, the live-count call stored just above.
                        calculateFeedDaysAndAgeDays(App.dt_PigFarm.Rows[0]["farmCode"].ToString(), cmb.SelectedValue.ToString(), moveDate, "callback");
                    }
                    else
                    {
                        // Other move types need no recalculation, so the live count is requested
                        // at once.
                        calcCurrentPigCount(moveDate, cmb.SelectedValue.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 计算当前批次的猪存栏数。转栋还会用到这个函数
        /// </summary>
        /// <param name="moveDate"></param>
        /// <param name="outBatchNo"></param>
        private void calcCurrentPigCount(string moveDate, string outBatchNo)
        {
            // Sends a SelectData request naming the server method calcCurrentPigCount, with farm,
            // move date and out batch; the count comes back through the normal Select reply.
            if (outBatchNo == "")//猪场栋舍的转移，outBatchNo 可能会为空
            {
                return;
            }
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialMove";
            // methodName picks a specific server routine instead of the default select on the same
            // controller target.
            cm.methodName = "calcCurrentPigCount";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("moveDate", moveDate);
            dic.Add("outBatchNo", outBatchNo);
            cm.aryList.Add(dic);

            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// 转入圃时需要计算 日龄和饲养天数
        /// </summary>
        /// <param name="farmCode"></param>
        /// <param name="batchNo"></param>
        /// <param name="moveDate"></param>
        private void calculateFeedDaysAndAgeDays(string farmCode, string batchNo, string moveDate, string callbackAction)
        {
            // Sends the farm, move date and batch to the server routine
            // fn_calculate_feedDaysAndAgeDays on the commercial move controller; send errors are
            // only shown in a message box.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            //此处会自动根据指定的DoAction值进行相应的回调动作。
            cm.sourceRecvedDoAction = callbackAction;    //注：如果是空值，那么在 客户端 作为 "Select" 来进行处理;    
            cm.msgRltDisplay = false;   //当列表特别长时，显示数量消息 导致 数据显示页面变化。所以不再显示
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialMove";
            cm.methodName = "fn_calculate_feedDaysAndAgeDays";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", farmCode);
            dic.Add("moveDate", moveDate);
            dic.Add("batchNo", batchNo);
            cm.aryList.Add(dic);

            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// 因为单行模式时，TextBlock的绝对值始终显示在左边，所以当cell得到焦点时，变成编辑模式可以显示完整数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Makes a TextBox cell read-only on focus, so the full text can be viewed in the
            // editor without being changed; other cell contents are left alone.
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// 不知道为什么单独response CellLostFocusEvent Event时，异常多多，所以只能进行变相处理了。
        /// 
        /// 注意：只有失去焦点之后才会适用总头数的计算。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {
            // Recomputes the total only when one of the two count columns loses focus. If the grid
            // has no current item, the losing cell becomes current so the field reads below use
            // its row.
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Column.Header.ToString() == "合格头数" || dgc.Column.Header.ToString() == "残次头数")
            {
                if (dgNew.CurrentItem == null)
                {
                    DataGridCellInfo dci = new DataGridCellInfo(dgc);//此时的dc 是失去焦点的cell
                    dgNew.CurrentCell = dci;
                }
                string qualifiedCount = dgNew.getCellValueFromBindField("qualifiedCount", false);
                string defectiveCount = dgNew.getCellValueFromBindField("defectiveCount", false);
                try
                {
                    // Example: 12 qualified plus 3 defective writes 15 to the cell at column index
                    // 13 and to the row's pigCount. A blank or non-numeric count throws into the
                    // empty catch and leaves the total unchanged.
                    int iSum = int.Parse(qualifiedCount) + int.Parse(defectiveCount);
                    new CtrlsOper().SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 13, iSum.ToString());
                    ((DataRowView)dgNew.CurrentItem)["pigCount"] = iSum.ToString();
                }
                catch (Exception)
                {
                    //不能设置，以不变应万变
                }

            }
        }
        //不一定能起作用..
        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            // Validates the current row's total against its live count and returns false with a
            // message on the first failure. For example a live count of 50 with a total of 60
            // fails, and a total of 0 fails.
            int liveCount = 0;
            int pigCount = 0;
            try
            {
                liveCount = int.Parse(dgNew.getCellValueFromBindField("liveCount", false));
                pigCount = int.Parse(dgNew.getCellValueFromBindField("pigCount", false));
            }
            catch (Exception)
            {
                MessageBox.Show("总头数或者当前存栏头数无法识别！\r\n请注意：当前存栏头数是由您选择的'转出批次'自动计算出来的。");
                return false;
            }

            if (pigCount > liveCount)
            {
                MessageBox.Show("总头数不能大于当前存栏头数！");
                return false;
            }
            if (!(pigCount > 0))
            {
                MessageBox.Show("总头数必须大于零！");
                return false;
            }
            return true;
        }


        /// <summary>
        /// Export reuses the normal query from page 1 with the export flag set.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }


        /// <summary>
        /// Replaces client sorting with a server query from page 1. The column must be a
        /// DataGridTextColumn with a Binding path, or the cast throws.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //阻止DataGrid自动排序
            e.Handled = true;
            //获得本次排序的列原来的方向，即：oriDirection=orderSortDirection,但是 orderSortDirection会被再修正
            this.orderDirection = orderSortColumnDirection;
            //覆盖此次操作列的目的方向
            this.orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            // The direction is sent before it is flipped. Starting from desc, a first header click
            // requests desc and a second requests asc. Because one variable serves all columns,
            // clicking another column next also requests asc.
            FindData(1);
            //更正OrderSortDirection当点击同一列时，方向反向，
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
