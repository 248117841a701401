/*
 * Drives a WPF page for immunisation records: a query grid (dgFind) with server-side paging and
 * sorting, and an entry panel where commodity-pig rows (dgNew) or breeding-pig rows (dgNewSeed)
 * are typed into one shared table and sent as a batch. Each request is a ClassMsg serialised with
 * GetBinaryFormatData and sent over App.tcpClient. Replies come back through the Reivce* methods,
 * move to the UI thread via the dispatcher and go to a new C_t_immune together with this page.
 * Duplicate checks run both locally and on the server and mark cells in dicCellErr, and any entry
 * there blocks saving. Overlay windows are made by stretching the spBG backdrop and a border
 * across the content grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using midaVo.Method;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.ImmuneHealthcare;
using midaVo.CustomControl;
using midaVo.Control.Client.ImmuneHealthcare;

namespace midaVo.Pages.PagesClient.ImmuneHealthcare
{
    public partial class PageImmune : Page, InterNetMessage
    {
 
        /// <summary>
        /// Each handler delegate wraps one of the receive methods below so that
        /// Dispatcher.BeginInvoke, which takes a Delegate, can queue it with the ClassMsg argument.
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
        /// dtSourceFind backs the query grid. dtSourceNew has the same schema and is the single
        /// table behind both entry grids, so only one of them is bound and shown at a time.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// Cell whose value was last sent for a duplicate check, recorded in dgNew_CellEditEnding
        /// before the local and server checks run.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// Cells currently marked as duplicates, keyed by the DataGridCell itself with the value
        /// "Err"; any entry makes checkLocalErr refuse to save.
        /// </summary>
        public Dictionary<Object, string> dicCellErr = new Dictionary<Object, string>();
        public string curDataGrid;
        /// <summary>
        /// Passed by ref to App.localRepeatCheck, which keeps its own bookkeeping here between
        /// edits.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Row/column pairs reported as errors; actionDicCellErr removes the first pair that
        /// matches a cell once that cell is cleared.
        /// </summary>
        public List<int[]> lstIntErr;
        private List<string> lstRepeatCheck;

        /// <summary>
        /// Gate for cmbPageGoTo_SelectionChanged: FindData sets it to false, so selection changes
        /// are ignored until something sets it back to true.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// iCurrent is the 1-based page being shown and iMaxPageCount the last page; the navigation
        /// buttons keep iCurrent within 1..iMaxPageCount.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// Hover highlight state for dgFind: the row last highlighted and the brush it had before,
        /// restored when the mouse moves on.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        private string strOrderCode = "";
        /// <summary>
        /// Row and column spans used to stretch the backdrop, dialog borders and message box over
        /// the page; set at the end of Page_Loaded.
        /// </summary>
        private int clnCount;
        private int rowCount;

        /// <summary>
        /// Grey and black label brushes used to show a disabled or enabled filter group in
        /// cmbPigType_SelectionChanged.
        /// </summary>
        SolidColorBrush scbClose = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#808080"));
        SolidColorBrush scbOpen = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));

        private int batchType;
        /// <summary>
        /// Type chosen in the selection window ("商品猪" or otherwise); picks which entry grid
        /// checkLocalErr validates.
        /// </summary>
        public string pigType;

        /// <summary>
        /// Sent with every query. orderSortColumnDirection holds the direction the next header
        /// click will request, and orderDirection the one in use.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";//保存升序或者降序
        /// <summary>
        /// Builds the handler delegates once so the Reivce* methods can queue them without
        /// allocating a new delegate for each message.
        /// </summary>
        public PageImmune()
        {
            InitializeComponent();
            this.mothedSelect = new HandlerSelect(Select);
            this.mothedInsert = new HandlerInsert(Insert);
            this.mothedEdit = new HandlerEdit(Edit);
            this.mothedDelete = new HandlerDelete(Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region "消息外部接口"
        /// <summary>
        /// Called for incoming messages, off the UI thread. BeginInvoke queues Select on the page's
        /// dispatcher and returns at once, so the UI is only touched from its own thread.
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
        #endregion

        #region "消息接受函数"
        /// <summary>
        /// Runs on the UI thread and hands the reply to a new C_t_immune, passing the page so that
        /// object can update its grids and fields.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_immune().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_immune().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_immune().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_immune().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_immune().CheckRepeat(this, cmRecv);
        }
        #endregion

        /// <summary>
        /// Setup runs only when App.addSourceToDic accepts the page; the window maximising and span
        /// reading after it run either way.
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
                // Clone takes only the schema of the table built from M_t_immune, so the query
                // table starts empty; farmCode defaults to the first row of App.dt_PigFarm.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_immune()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["feedDays"].DefaultValue = "0";

                // Copy carries the schema and column defaults over to the entry table, so new rows
                // there get the same farmCode and feedDays "0".
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;

                batchType = midaVo.Method.Method.getBatchTypeFromFarmConfig();
                dgNewSeed.limitDisplayDate = false;
                // Header names of the columns each entry grid accepts typing into; commodity pigs
                // use feed days, breeding pigs a date.
                List<string> lstDefaultInsertField1 = new List<string>() { "猪只类型", "阶段", "类型", "疫苗名称", "饲养天数" };
                dgNew.setInputColumn(lstDefaultInsertField1);
                List<string> lstDefaultInsertField2 = new List<string>() { "猪只类型", "性别", "类型", "疫苗名称", "日期" };
                dgNewSeed.setInputColumn(lstDefaultInsertField2);

                //查询条件中 猪只类型 
                dicCmbSource = new Dictionary<string, string>();
                // The empty first entry lets the query run with no pig-type filter; key and value
                // are the same text, which FindData sends as pigType.
                dicCmbSource.Add("", "");
                dicCmbSource.Add("商品猪", "商品猪");
                dicCmbSource.Add("种猪", "种猪");
                cmbPigType.ItemsSource = dicCmbSource;
                cmbPigType.DisplayMemberPath = "Value";
                cmbPigType.SelectedValuePath = "Key";
                //查询条件中 阶段
                Dictionary<string, string> dtCmbSource2 = Method.Method.GetAllValueFromType("商品猪批次类型", false, true);
                cmbPigStatus.ItemsSource = dtCmbSource2;
                cmbPigStatus.DisplayMemberPath = "Value";
                cmbPigStatus.SelectedValuePath = "Key";
                // Setting the index here raises cmbPigType_SelectionChanged; with the empty entry
                // selected that handler returns without changing the filter groups.
                cmbPigType.SelectedIndex = 0;
                cmbPigStatus.SelectedIndex = 0;

                // Pig type is never typed: it comes from the column default set in
                // setDataGridData.
                dgNew.setReadOnlyColumn(new List<string>() { "猪只类型" });
                dgNewSeed.setReadOnlyColumn(new List<string>() { "猪只类型" });
            }
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
            // Stored for the overlay code, which uses these numbers as column and row spans.
            this.clnCount = Grid.GetColumn(Content as Grid);
            this.rowCount = Grid.GetRow(Content as Grid);
        }

        /// <summary>
        /// The button toggles: with "录入" it opens the pig-type selection overlay (btnOK then
        /// switches to entry mode and renames it "返回"); with "返回" it goes back to the query panel.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (btnNew.Content.ToString() == "录入")
            {
                spBG.Background = Brushes.Black;
                Grid.SetColumnSpan(this.spBG, clnCount);
                Grid.SetRowSpan(this.spBG, rowCount);
                spBG.Visibility = Visibility.Visible;

                Grid.SetColumnSpan(this.bdSelectWindow, clnCount);
                Grid.SetRowSpan(this.bdSelectWindow, rowCount);
                bdSelectWindow.Visibility = Visibility.Visible;
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// Switches to entry mode for one pig type: clears the shared entry table, sets its pigType
        /// default and binds it to dgNew for "商品猪" or to dgNewSeed for any other type.
        /// </summary>
        private void setDataGridData(string pigType)
        {
            curDataGrid = "dgNew";
            dpSelect.Visibility = Visibility.Hidden;
            dpNew.Visibility = Visibility.Visible;
            btnNew.Content = "返回";

            OperMode = DataOperMode.None;
            dgNew.CanUserAddRows = true;
            dgNewSeed.CanUserAddRows = true;

            // Rows from an earlier entry session are dropped before the new type takes effect, so
            // one batch never mixes pig types.
            Method.Method.removeTableAllRow(dtSourceNew);
            // The read-only 猪只类型 column is filled from the chooser: every new row takes the
            // chosen type, so the save sends it.
            dtSourceNew.Columns["pigType"].DefaultValue = pigType;
            if (pigType == "商品猪")
            {
                dgNew.Visibility = Visibility.Visible;
                dgNewSeed.Visibility = Visibility.Hidden;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                // Both the stage column here and the gender column of dgNewSeed bind to pigStatus,
                // so that field holds a stage or a sex depending on the type.
                dgNew.setLstCmbCln(new List<string>() { "阶段", "类型" });
                dgNew.setLstCmbClnBind(new List<string>() { "pigStatus", "type" });
                dgNew.setInputClnNumber(new List<string>() { "饲养天数" });
             

                List<Dictionary<string, string>> lstDicClnSource = new List<Dictionary<string, string>>();
                Dictionary<string, string> dic0 = new Dictionary<string, string>();
                dic0.Add("", "");
                dic0.Add("哺乳仔猪", "哺乳仔猪");
                dic0.Add("保育猪", "保育猪");
                dic0.Add("育肥猪", "育肥猪");
                dic0.Add("后备公猪", "后备公猪");
                dic0.Add("后备母猪", "后备母猪");
                Dictionary<string, string> dic1 = new Dictionary<string, string>();
                dic1.Add("", "");
                dic1.Add("常规", "常规");
                dic1.Add("临时", "临时");
                // dic0 and dic1 are added in the same order as the columns given to setLstCmbCln,
                // stage first and type second.
                lstDicClnSource.Add(dic0);
                lstDicClnSource.Add(dic1);
                dgNew.setComboxItemSource(lstDicClnSource);//必须要设置选择项目数据源为下拉框

                // Turns on isSpaceEdit and opens the last (new) row for editing so typing can
                // start at once.
                dgNew.isSpaceEdit = true;
                dgNew.startEditLastRow();
            }
            else
            {
                dgNew.Visibility = Visibility.Hidden;
                dgNewSeed.Visibility = Visibility.Visible;
                dgNewSeed.ItemsSource = dtSourceNew.DefaultView;
                dgNewSeed.setLstCmbCln(new List<string>() { "性别", "类型" });
                dgNewSeed.setLstCmbClnBind(new List<string>() { "pigStatus", "type" });

                List<Dictionary<string, string>> lstDicClnSource = new List<Dictionary<string, string>>();
                Dictionary<string, string> dic0 = new Dictionary<string, string>();
                Dictionary<string, string> dic1 = new Dictionary<string, string>();
                dic0.Add("", "");
                dic0.Add("公", "公");
                dic0.Add("母", "母");
                dic1.Add("", "");
                dic1.Add("常规", "常规");
                dic1.Add("临时", "临时");
                lstDicClnSource.Add(dic0);
                lstDicClnSource.Add(dic1);
                dgNewSeed.setComboxItemSource(lstDicClnSource);//必须要设置选择项目数据源为下拉框
                // periodDate is the field shown as a date column for breeding pigs.
                dgNewSeed.setLstDateClnBind(new List<string>() { "periodDate" });

                dgNewSeed.isSpaceEdit = true;
                dgNewSeed.startEditLastRow();
            }
        }

        /// <summary>
        /// A fresh search resets sorting and starts at page 1; header sorting afterwards is kept
        /// until the next search.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";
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
        /// Save order: local errors and required fields first, then the whole table goes to the
        /// server, which runs its own duplicate check.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!checkLocalErr())//检查所有重复和红框标识的错误
            {
                return;
            }
            OperMode = DataOperMode.Insert;
            actionAllCellToServer();//先检测本地重复，再检查服务器重复
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        /// <summary>
        /// Sends an edit of the row opened by btEdit_Click. A non-null Tag on the button, or a name
        /// made only of spaces, stops the send.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btnUpdate = sender as ToggleButton;
            if (btnUpdate.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            else if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immune";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The id comes from bdEditWindow.Tag, set when the edit window was filled.
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("name", txtName.Text.Trim());
            dic.Add("capacity", txtCapacity.Text.Trim());
            dic.Add("manager", txtManager.Text.Trim());
            // Keys must match the server model field names; mark is sent as "True" or "False".
            dic.Add("mark", chkMark.IsChecked.Value.ToString());//列名要与后台model字段名一致
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dic);
            byte[] DataBuffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(DataBuffer);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation naming the selected vaccine, then sends a delete request with only
        /// the row id; anything but Yes cancels.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            if (System.Windows.MessageBox.Show("确定删除疫苗 " + dr["immuneName"].ToString() + " 吗？将删除该疫苗相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }
            MenuItem menuItem = sender as MenuItem;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immune";
            cm.aryList.Add(dr["id"].ToString());
            byte[] DataBuffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(DataBuffer);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the selected row into a one-row clone table, shows the edit overlay and fills the
        /// fields from it.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = (dgFind.ItemsSource as System.Data.DataView).Table.Clone();
            dt.ImportRow(dr);

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            // The row id is kept in the border's Tag for btnUpdate_Click; txtName.Tag keeps the
            // original name so txtName_LostFocus skips the server check when it is unchanged.
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
            txtName.Text = dt.Rows[0]["name"].ToString();
            txtName.Tag = dt.Rows[0]["name"].ToString();
            txtType.Text = dt.Rows[0]["yardType"].ToString();
            txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            txtManager.Text = dt.Rows[0]["manager"].ToString();
            // Only the text "启用" ticks the box; any other value leaves it unticked.
            chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }

        /// <summary>
        /// 1,不包含红框标识的，
        /// 2，不包含必填空的
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // Any cell still marked in dicCellErr blocks saving, whatever the reason it was
            // marked.
            if (dicCellErr.Count != 0)
            {
                System.Windows.MessageBox.Show("名称不能重复！");
                return false;
            }
            string rltMsg = "";
            // Only the grid for the chosen type is checked; checkAllData returns the name of an
            // empty required field, or "" when all are filled.
            if (pigType == "商品猪")
            {
                rltMsg = dgNew.checkAllData();
            }
            else
            {
                rltMsg = dgNewSeed.checkAllData();
            }

            if (rltMsg != "")
            {
                System.Windows.MessageBox.Show("\"" + rltMsg + "\"是必填项！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 触发全部单元格重复验证至服务器,重复与否的表现是符合本地表现，单元格验证服务是通过，否
        /// 本地验证通过后，将所有数据传至服务器
        /// </summary>
        private void actionAllCellToServer()
        {
            // An empty table resets the mode to None and lets rows be added again instead of
            // sending an empty batch.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;

                System.Windows.MessageBox.Show("无任何数据可供验证！");
                return;
            }

            // Message layout: aryList holds dicData then the text "batch", and the rows themselves
            // travel as the attached dtSourceNew.
            ArrayList arr = new ArrayList();
            List<int> lstClmIndex = new List<int>();//要检查的列，需要的
            Dictionary<object, object> dicData = new Dictionary<object, object>();
            dicData.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // One entry per table row is added to dicData, keyed by a new list of {row, column}
            // pairs; each key is a new list object, so Add never meets a duplicate key.
            for (int i = 0; i < this.dtSourceNew.Rows.Count; i++)
            {
                List<int[]> lstayDataRows = new List<int[]>();
                Dictionary<string, string> dicField = new Dictionary<string, string>();
                //获取表数据
                for (int j = 0; j < lstClmIndex.Count; j++)
                {
                    int[] row = new int[2];
                    row[0] = i;
                    row[1] = lstClmIndex[j];
                    lstayDataRows.Add(row);

                    // Only text columns carry a binding path to read the field name from, so any
                    // other column type stops the send.
                    if (!(dgNew.Columns[lstClmIndex[j]] is DataGridTextColumn))
                    {
                        System.Windows.MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string fieldName = ((dgNew.Columns[lstClmIndex[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicField.Add(fieldName, dtSourceNew.Rows[i][fieldName].ToString());
                }
                dicData.Add(lstayDataRows, dicField);
            }

            arr.Add(dicData);
            arr.Add("batch");
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immune";
            cm.aryList = arr;
            cm.tables.Add(dtSourceNew);
            byte[] DataBuffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // The "saving" overlay opens before sending; if Send throws it is closed again and
                // the exception text is shown.
                operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(DataBuffer);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Each int[] is {row index, column index} in dgNew; every cell found that way is marked as
        /// an error.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] ays = lstInt[i];
                DataGridCell dataGridCell = new CtrlsOper().GetDataGridCell(dgNew, ays[0], ays[1]);
                actionDicCellErr(dataGridCell, true, true);
            }
        }

        //通过DataGridCell取得
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Looks the cell up by Equals on the DataGridCell key; the result is empty or has
            // exactly one entry, since keys are unique.
            var dicQuery = from c in dicCellErr
                           where (c.Key as DataGridCell).Equals(dgc) select c;
            var dic = dicQuery.ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                // A cell already listed is not added again, so marking twice leaves one entry.
                if (dic.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else if (!isErr)
            {
                if (lstIntErr != null)
                {
                    int[] ray = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    // Only the first {row, column} pair equal to this cell's position is removed,
                    // and the loop stops there, so removing during the loop does not skip entries.
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        int[] ayInt = lstIntErr[i];
                        if (App.compareArr(ayInt, ray))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                if (dic.Count != 0)
                {
                    dgc.BorderBrush = null;
                    dicCellErr.Remove(dgc);
                }

                // repeatCheckOk is true again only when no marked cell is left, so clearing one
                // cell does not release the grid while others are still marked.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        /// <summary>
        /// Runs a duplicate check on a finished edit, for columns whose header is in
        /// lstRepeatCheck: first against the other local rows, then on the server.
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
                System.Windows.MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string filedName = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;//dataGridCell
            string cellValue = (e.EditingElement as TextBox).Text;

            // A blank or all-space value is not checked at all.
            if (cellValue.Replace(" ", "") == "")
            {//数据为null不检查
                return;
            }
            dgCurChkCell = dgc;

            ///<summary>
            /// 本地检测检测
            /// </summary>
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }

            ArrayList arr = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The server receives farmCode and the single edited field, keyed by its binding path;
            // its reply comes back through ReivceCheckRepeat.
            dic.Add(filedName, cellValue);
            arr.Add(dic);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immune", arr);
        }

        /// <summary>
        /// When a row leaves the grid, the first marked cell belonging to that row is taken out of
        /// dicCellErr; at most one entry is removed per call.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            //尔后要从dicCellErr清除该行的子元素（肯定为单元格）
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo ddgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (ddgci.Item == e.Row.Item)
                {
                    dicCellErr.Remove(dicCellErr.ElementAt(i).Key);
                    break;
                }
            }
            // With no marked cells left the grid counts as passing again.
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

        /// <summary>
        /// 关闭编辑窗体
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }

        #region "右键菜单"
        /// <summary>
        /// Builds dgFind's context menu with a delete item wired to btDel_Click, applies
        /// App.contextMenuPower to it and hooks the hover and load handlers.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // The grid is stored in Tag so cm_Loaded can reach it from the menu.
            contextMenu.Tag = dataGrid;
            contextMenu.MouseMove += new MouseEventHandler(cm_MouseMove);
            MenuItem itemEdit = new MenuItem();
            itemEdit.Header = "编辑";
            itemEdit.FontSize = 15;
            itemEdit.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            itemEdit.Click += new RoutedEventHandler(btEdit_Click);
            MenuItem itemClose = new MenuItem();
            itemClose.Header = "删除";
            itemClose.FontSize = 15;
            itemClose.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            itemClose.Click += new RoutedEventHandler(btDel_Click);
            contextMenu.Items.Add(itemClose);
            App.contextMenuPower(this, contextMenu);
            dataGrid.ContextMenu = contextMenu;
            contextMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        /// <summary>
        /// Shows the first item's icon and uses the "inside" colour while the pointer is inside the
        /// menu, and hides the icon with the "outside" colour when it leaves. A point exactly on an
        /// edge, such as X = 0, matches neither branch and leaves the look unchanged.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point point = Mouse.GetPosition(cm);
            if (point.X > cm.Width || point.X < 0 || point.Y > cm.Height || point.Y < 0)
            {
                MenuItem miFirst = cm.Items[0] as MenuItem;
                Image image = miFirst.Icon as Image;
                image.Visibility = Visibility.Hidden;
                miFirst.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (point.X < cm.Width && point.X > 0 && point.Y < cm.Height && point.Y > 0)
            {
                MenuItem miFirst = cm.Items[0] as MenuItem;
                Image image = miFirst.Icon as Image;
                image.Visibility = Visibility.Visible;
                miFirst.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// When the menu loads, every item is hidden if dgFind has no selection or the pointer is
        /// 27 pixels or less from the grid's top, and shown otherwise.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            DataGrid dg = cm.Tag as DataGrid;

            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point point = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || point.Y <= 27)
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
        /// Right-clicking selects the row under the pointer first, so edit and delete act on that
        /// row. The menu is cancelled when nothing is selected or the pointer is 40 pixels or less
        /// from the top.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point point = Mouse.GetPosition(dg);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, point);
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }
            if (dg.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Sends one page request with the current filters and sort; the reply arrives through
        /// ReivceSelect. msgRltDisplay and displayDisabled are set for every query.
        /// </summary>
        private void FindData(int pageIndex)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;//启用什么时候都显示
            cm.isManualQuery = true;
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immune";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());//编辑显示只有enter键按下才变化，所以先必设置查找条件中的每一个组合框的值Entered
            dic.Add("pigType", cmbPigType.SelectedValue != null ? cmbPigType.SelectedValue.ToString() : "");
			// pigStatus is read from the stage box for "商品猪" and from the gender box for "种猪", and
			// is left out when no type is chosen. The box's Text, not its key, is sent.
			if (cmbPigType.SelectedValue != null && cmbPigType.SelectedValue.ToString()=="商品猪")
			{
				dic.Add("pigStatus", cmbPigStatus.SelectedValue != null ? cmbPigStatus.Text : "");
			}
			else if (cmbPigType.SelectedValue != null && cmbPigType.SelectedValue.ToString()=="种猪")
			{
				dic.Add("pigStatus", cmbGender.SelectedValue != null ? cmbGender.Text : "");
			} 
            dic.Add("immuneName", txtImmuneName.Text.Trim());
            cm.aryList.Add(dic);
            byte[] DataBuffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(DataBuffer);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            // Cleared after every query so page-list changes made while showing the reply do not
            // start another query.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }
        /// <summary>
        /// Example: with iCurrent = 3 and iMaxPageCount = 5, Previous asks for page 2 and Next for
        /// page 4; at page 1 or 5 the matching button does nothing.
        /// </summary>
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
        /// Jumps to the page number shown in the drop-down, only while isSelectClick is true.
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
        /// 服务器遍历检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbName = sender as TextBox;
            if (tbName.Text.Replace(" ", "") == "" || tbName.Text == tbName.Tag.ToString())
            {
                return;
            }
            ArrayList arr = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", tbName.Text);
            arr.Add(dic);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immune", arr);
        }

        /// <summary>
        /// Row headers show 1-based positions: the row at index 0 is labelled 1.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// On failure the overlay message reports the duplicate; success leaves the overlay as it
        /// is.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (!isSuccess)
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        #region "messagebox"
        /// <summary>
        /// Hands the backdrop and spans to bdMessageBox on every call before opening or closing it,
        /// so it always covers the page as currently laid out.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = this.spBG;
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
        #endregion

        /// <summary>
        /// Hover highlight: the previous row's brush is restored before the new row's brush is
        /// read. Moving within one row therefore reads the brush just restored, never the highlight
        /// colour.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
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

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only reacts to a combo bound to "warehouse", and changes the second ComboBox in the same
        /// row.
        /// </summary>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            Binding binding = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            string field = binding.Path.Path;
            if (cmb.SelectedValue == null)
            {
                return;
            }
            if (field == "warehouse")
            {
                Dictionary<string, string> dic = null;
                DataGridRow dgr = dgNew.ContainerFromElement(cmb) as DataGridRow;
                List<ComboBox> lstCmb = new CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                ComboBox cmbCell = lstCmb[1];
                // For "shouyao" the list holds productName of App.dt_t_supplier rows with mark
                // "1", ordered by createTime. Name and value are the same, so Distinct leaves no
                // repeated key for ToDictionary.
                if (cmb.SelectedValue.ToString() == "shouyao")
                {
                    dic = App.dt_t_supplier.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime"))).Where(c => c.Field<string>("mark") == "1").Select(c => new { _name = c.Field<string>("productName"), _value = c.Field<string>("productName") }).Distinct().ToDictionary(k => k._value, v => v._name);
                    cmbCell.IsEditable = false;
                }
                else
                {
                    // Other warehouses get an empty, editable list, and Text is bound like
                    // SelectedValue so typed text reaches the same field.
                    dic = new Dictionary<string, string>();
                    cmbCell.IsEditable = true;
                    Binding binding3 = BindingOperations.GetBinding(cmbCell, ComboBox.SelectedValueProperty);
                    BindingOperations.SetBinding(cmbCell, ComboBox.TextProperty, binding3);
                }
                dgNew.resetComboxItemSource("materielName", dic);
            }
        }

        /// <summary>
        /// A TextBox in the focused cell is made read-only, which stops typing into that cell
        /// through its editor.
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
        /// Writes the type text into column 2 of the new row ("商品猪" for dgNew, "种猪" for the other
        /// grid). This sets only the shown TextBlock; the saved value comes from the pigType column
        /// default.
        /// </summary>
        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            DataGridCell dgc = DataGridPlus.GetCell(dg, dg.Items.CurrentPosition, 2);
            if (dgc.Content is TextBlock)
            {
                (dgc.Content as TextBlock).Text = dg.Name == "dgNew" ? "商品猪" : "种猪";
            }
        }

        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// On entering the 物资名称 column, focus moves to the cell's first ComboBox unless the row's
        /// warehouse value is "兽药仓库".
        /// </summary>
        private void dgNew_CurrentCellChanged(object sender, EventArgs e)
        {
            if (dgNew.CurrentCell.Column != null && dgNew.CurrentCell.Column.Header.ToString() == "物资名称")
            {
                DataGridCell dgc = new CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew);
                string warehouse = dgNew.getCellValueFromBindField("warehouse", false);
                if (warehouse != "兽药仓库")
                {
                    ComboBox cmbFoodName = new CtrlsOper().GetChildObjects<ComboBox>(dgc, typeof(ComboBox))[0];
                    cmbFoodName.Focus();
                }
            }
        }
        private void btnCloseSelectWindow_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = Visibility.Hidden;
            bdSelectWindow.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Nothing happens until a type is chosen. The shown text of the selection becomes pigType,
        /// and entry mode is set up before the overlay closes.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (cmbSelPigType.SelectedIndex == -1) return;
            pigType = cmbSelPigType.SelectionBoxItem.ToString();
            setDataGridData(pigType);
            spBG.Visibility = Visibility.Hidden;
            bdSelectWindow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// An empty selection leaves both filter groups as they are. For "商品猪" the gender group is
        /// greyed and the stage group enabled at index 1; any other type does the reverse, with
        /// stage reset to index 0.
        /// </summary>
        private void cmbPigType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbPigType.SelectedValue.ToString() == "") return;
            if (cmbPigType.SelectedValue.ToString() == "商品猪")
            {
                this.spGender.IsEnabled = false;
                ((this.spGender.Children[0]) as TextBlock).Foreground = this.scbClose;

                this.cmbGender.SelectedIndex = 0;
                this.spStatus.IsEnabled = true;
                ((this.spStatus.Children[0]) as TextBlock).Foreground = this.scbOpen;
                this.cmbPigStatus.SelectedIndex = 1;
            }
            else 
            {
                this.spGender.IsEnabled = true;
                ((this.spGender.Children[0]) as TextBlock).Foreground = this.scbOpen;

                this.cmbGender.SelectedIndex = 0;
                this.spStatus.IsEnabled = false;
                ((this.spStatus.Children[0]) as TextBlock).Foreground = this.scbClose;
                this.cmbPigStatus.SelectedIndex =0;
            }
        }

        /// <summary>
        /// Sorting is done by the server: e.Handled stops the grid from sorting locally, and page 1
        /// is requested again. Example: first header click sends "desc", the next "asc", then
        /// "desc"; the toggle is shared by all columns and reset by btnFind_Click.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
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
