/*
 * A WPF page for entering and searching pig transfer records, each holding an ear code, breed,
 * strain, transfer date, source room, batch number and destination room. A toggle button switches
 * between a search panel bound to dtSourceFind and an entry grid bound to dtSourceNew. Every
 * request goes to the server as a binary-serialized ClassMsg over App.tcpClient. Replies arrive
 * through the Reivce* methods, which queue them onto the UI thread and pass them, with this page,
 * to a new C_t_backupMove. Ear codes are checked for duplicates locally through dicCellErr, and
 * remotely first by checkEarCode and then by a whole-table checkBatch run before save sends the
 * rows.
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
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.SowPigManager;
using midaVo.Control.Client.SowPigManager;
using midaVo.CustomControl;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    public partial class PageBackupMove : Page, InterNetMessage
    {
        /// <summary>
        /// The ear-code cell that dgNew_CellEditEnding sent to the repeat checks most recently. It
        /// is public, so reply handling outside the page can find the cell again.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Tracks which kind of save is in progress. btnSave sets Insert, btEdit sets Edit, and an
        /// edit-ending cell, save() or an empty table resets it to None.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;
        /// <summary>
        /// Cells currently marked as duplicates: the key is the DataGridCell and the value is
        /// always "Err". Saving is refused while it holds any entry, and dgNew.repeatCheckOk goes
        /// back to true only when it is empty.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Field-name to row-index pairs that App.localRepeatCheck fills through a ref parameter.
        /// actionDicCellErr reads them to decide whether a server-marked cell still clashes with
        /// another local row.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// When false, cmbPageGoTo_SelectionChanged ignores selection changes. FindData clears it
        /// after each request, so changing the page combo does not send a second query.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Paging is 1-based. iCurrent is the page last requested through the
        /// first/previous/next/last buttons, and iMaxPageCount bounds the next button.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        /// <summary>
        /// Key/value sources for the search-panel room combos. Key is the stored value and Value is
        /// the text shown.
        /// </summary>
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        /// <summary>
        /// The row highlighted by dgFind_MouseMove and the brush it had before, so the highlight
        /// can be undone on the next move.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        /// <summary>
        /// Sort state sent with every search. orderByField empty means no explicit column;
        /// orderSortColumnDirection is the direction the next header click will use.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        /// <summary>
        /// One delegate per reply kind. Wrapping the handlers lets the Reivce* methods pass them to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Row and column index pairs that the server reported as duplicates. actionDicCellErr
        /// removes a pair once its cell passes again.
        /// </summary>
        public List<int[]> lstIntErr;
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// Either "dgFind" or "dgNew", matching the panel the buttons last showed.
        /// </summary>
        public string curDataGrid;
        private List<string> lstRepeatCheck;  //远程验证

        /// <summary>
        /// Column and row of the page's root Grid. They are used as span counts so the overlay, the
        /// edit window and the message box cover the page.
        /// </summary>
        int clnCount;
        int rowCount;

        /// <summary>
        /// Binds each reply delegate to its handler. The Reivce* methods depend on these being set
        /// before any message arrives.
        /// </summary>
        public PageBackupMove()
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
            //由于操作的对象为UI类资源，并非本身线程类资源，所以必须用Dispatcher.Invoke来操作，以避免发生NotSupportedException异常。
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        /// <summary>
        /// Queues the insert reply onto the UI thread in the same way as ReivceSelect. BeginInvoke
        /// returns at once and does not wait for Insert to run.
        /// </summary>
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

        /// <summary>
        /// Each handler creates a fresh C_t_backupMove and passes this page with the reply, so the
        /// controller keeps no state between replies.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
           new C_t_backupMove().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_backupMove().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_t_backupMove().Edit(this, cmRecv);
        }


        public void Delete(ClassMsg cmRecv)
        {
            new C_t_backupMove().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_backupMove().CheckRepeat(this, cmRecv);
        }


        #region Common
        /// <summary>
        /// Setup runs only when App.addSourceToDic accepts the page. The window is maximized and
        /// the span counts are read on every load either way.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this))
            {
                #region 载入右键菜单
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }
                #endregion
                #region new register
                dgNew.sourceClassName = this.GetType().Name;
                // Both tables take their schema from an empty M_t_backupMove. farmCode defaults to
                // the first row of App.dt_PigFarm, and Copy gives the entry table the same columns
                // and default.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<M_t_backupMove>(new M_t_backupMove()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceNew = dtSourceFind.Copy();

                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                // The five combo sources are added in the same order as the column headers passed
                // to setLstCmbCln and the bound fields passed to setLstCmbClnBind. The batch list
                // starts empty and is filled once a source room is chosen.
                List<Dictionary<string, string>> lst = new List<Dictionary<string, string>>();
                var dicBreed = midaVo.Method.Method.GetAllValueFromType("品种", false, false);
                lst.Add(dicBreed);
                var dicBreeds = midaVo.Method.Method.GetAllValueFromType("品系", false, false);
                lst.Add(dicBreeds);

                var dicRoomNumber = midaVo.Method.Method.getYardNameFromType(new List<string> { "hb", "ph" }, false);
                lst.Add(dicRoomNumber);

                Dictionary<string, string> dic = new Dictionary<string, string>();
                lst.Add(dic);

                var dicRoomNumber2 = midaVo.Method.Method.getYardNameFromType(new List<string> { "ph" }, false);
                lst.Add(dicRoomNumber2);

                // Columns the entry grid accepts input for. Only the ear code, in lstRepeatCheck,
                // triggers the duplicate checks in dgNew_CellEditEnding.
                List<string> lstHeader = new List<string>() { "耳号", "品种", "品系", "转移日期", "转出栋舍", "批次号", "转入栋舍" };
                //有重复性验证的
                lstRepeatCheck = new List<string>() { "耳号" };
                dgNew.setLstCmbCln(new List<string>() { "品种", "品系", "转出栋舍", "批次号", "转入栋舍" });
                dgNew.setLstCmbClnBind(new List<string>() { "breed", "breeds", "outRoomNumber", "batchNo", "inRoomNumber" });
                dgNew.setComboxItemSource(lst);
                dgNew.setInputCopyPre(new List<string>() { "品种", "品系", "出生日期", "转移日期" });
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstHeader);
                dgNew.setLstDateClnBind(new List<string>() { "birthDate", "moveDate" });
                // Weight input is limited to 2 decimal places.
                Dictionary<string, int> dicDecimal = new Dictionary<string, int>();
                dicDecimal.Add("重量", 2);
                dgNew.setInputClnDecimal(dicDecimal);
                dicCmbSource = midaVo.Method.Method.getYardNameFromType(new List<string> { "hb" }, true);
                cmbRoomNumber.ItemsSource = dicCmbSource;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";

                dicCmbSource2 = midaVo.Method.Method.getYardNameFromType(new List<string> { "ph" }, true);
                cmbInRoomNumber.ItemsSource = dicCmbSource2;
                cmbInRoomNumber.DisplayMemberPath = "Value";
                cmbInRoomNumber.SelectedValuePath = "Key";
                dgNew.setToUperColumn(new List<string>() { "耳号", "耳缺号" });

                #endregion
            }

            CtrlsOper.MaxWindowClient(this);

            // Grid.GetColumn and Grid.GetRow give the root grid's own position, not its size.
            // These values are then used as spans for the overlays.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        /// <summary>
        /// Rebuilds the entry grid's combo sources, but only when the grid has a current item. The
        /// source-room list here uses only "hb", while Page_Loaded uses "hb" and "ph".
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }

            #region 刷新
            List<Dictionary<string, string>> lst = new List<Dictionary<string, string>>();
            var dicBreed = midaVo.Method.Method.GetAllValueFromType("品种", false, false);
            lst.Add(dicBreed);
            var dicBreeds = midaVo.Method.Method.GetAllValueFromType("品系", false, false);
            lst.Add(dicBreeds);

            var dicRoomNumber = midaVo.Method.Method.getYardNameFromType(new List<string> { "hb" }, false);
            lst.Add(dicRoomNumber);

            Dictionary<string, string> dicBatchNo = new Dictionary<string, string>();
            lst.Add(dicBatchNo);

            var dicRoomNumber2 = midaVo.Method.Method.getYardNameFromType(new List<string> { "ph" }, false);
            lst.Add(dicRoomNumber2);

            dgNew.setComboxItemSource(lst);
            #endregion
        }

        /// <summary>
        /// The button's text holds the state. "录入" opens the entry panel and relabels the button
        /// "返回"; any other text goes back to the search panel.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";

                OperMode = DataOperMode.None;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// Always shows the search panel and clears any column sort before asking for page 1.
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
        /// Restores the same defaults as the field initializers: no sort field and descending
        /// order.
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// Save runs in order: every data row must carry a whole number above zero in column 10
        /// (which the messages call the current stock count), then the local checks, then the
        /// server batch check. The loop stops at the type named NamedObject, WPF's new-item
        /// placeholder row, so the blank last row is not checked.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < dgNew.Items.Count; i++)
            {
                if (dgNew.Items[i].GetType().Name == "NamedObject")
                {
                    break;
                }

                int iVal = 0;
                try
                {
                    iVal = int.Parse(new CtrlsOper().GetDataGridCellText(dgNew, i, 10));
                }
                catch (Exception)
                {
                    MessageBox.Show("第 " + (i + 1).ToString() + " 行，当前存栏头数无法识别！\r\n请注意：当前存栏头数是由您选择的'转出批次'自动计算出来的。");
                    return;
                }

                if (iVal <= 0)
                {
                    MessageBox.Show("第 " + (i + 1).ToString() + " 行，当前存栏头数必须大于零！");
                    return;
                }
            }

            if (checkLocalErr() == false)
            {
                return;
            }

            OperMode = DataOperMode.Insert;
            actionAllCellToServer();
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// A non-null Tag on the toggle button marks a duplicate name and blocks the request.
        /// Otherwise it sends EditData carrying only the id that btEdit_Click stored in
        /// bdEditWindow.Tag.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tBtn = sender as ToggleButton;
            if (tBtn.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", bdEditWindow.Tag.ToString());

            cm.aryList.Add(dic);
            byte[] bSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bSend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Deleting needs a confirmed Yes. The request carries the selected row's id as a plain
        /// string, not as a dictionary like the other requests.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除耳号 " + dr["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }

            MenuItem mi = sender as MenuItem;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";
            cm.aryList.Add(dr["id"].ToString());
            byte[] bSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bSend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Imports the selected row into an empty clone of the search table and opens the edit
        /// window over a black backdrop. The row id goes into bdEditWindow.Tag for btnUpdate_Click.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            #region 把当前行数据拷贝到修改行
            DataTable dt = (dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(dr);
            #endregion
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
        }



        /// <summary>
        /// Any entry left in dicCellErr blocks saving as a duplicate ear code. checkAllData returns
        /// an empty string when all required data is present; otherwise its text is shown as the
        /// required field that is missing.
        /// </summary>
        private bool checkLocalErr()
        {
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("录入耳号不能重复！");
                return false;
            }

            string val = dgNew.checkAllData();
            if (val != "")
            {
                MessageBox.Show("\"" + val + "\"是必填项！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// First step of saving: sends the whole entry table with methodName "checkBatch" and opens
        /// the progress box. exeAllCheckSuccessOper(true) later continues to save(). An empty table
        /// instead resets the mode and lets the user add rows again.
        /// </summary>
        private void actionAllCellToServer()
        {
            #region 送到服务端验证
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;

                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            ArrayList arr = new ArrayList();
            List<int> lstFieldCol = new List<int>();

            for (int i = 0; i < lstRepeatCheck.Count; i++)
            {
                // Finds the display index of each repeat-check header. ToList()[0] throws if a
                // header in lstRepeatCheck has no matching column.
                lstFieldCol.Add((from DataGridColumn c in dgNew.Columns where c.Header.ToString() == lstRepeatCheck[i] select c.DisplayIndex).ToList()[0]);
            }

            arr.Add(dtSourceNew);

            ClassMsg cm = new ClassMsg();
            cm.methodName = "checkBatch";
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";
            cm.aryList = arr;
            byte[] bSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                operMessageBox(true, "数据正在保存中...");
                App.tcpClient.Send(bSend);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
            #endregion
        }



        /// <summary>
        /// Second step of saving: sends the same table as InsertData with no methodName. OperMode
        /// is cleared first, so a cell edit during the wait is not treated as part of this save.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";
            cm.aryList.Add(dtSourceNew);
            byte[] bSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bSend);
            }
            catch (Exception ex)
            {
                // Closes the progress box opened by actionAllCellToServer or
                // exeAllCheckSuccessOper, so it does not stay up after a send error.
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
        }

        #endregion
        #region NewDataGrid
        /// <summary>
        /// 批量将单元格样式设置为Err
        /// </summary>
        /// <param name="lstInt"></param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each element is a {row, column} pair of dgNew, for example {2, 0} for the first
            // column of the third row. Every cell is marked as a server-reported duplicate.
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] arrInt = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, arrInt[0], arrInt[1]);
                actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// Marks a cell as a duplicate or clears it, and keeps dicCellErr, lstIntErr and
        /// dgNew.repeatCheckOk in step. Marking paints a red border, tags server-origin cells
        /// "FromServerRltExc" and adds the cell only once. Clearing always drops the cell's {row,
        /// column} pair from lstIntErr first.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Looks up this cell's existing entry, if any. The result holds at most one item
            // because dicCellErr is keyed by the cell itself.
            Dictionary<object, string> dic = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (isFromServerRltExc)
                {
                    dgc.Tag = "FromServerRltExc";
                }
                if (dic.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                #region 远程验证，某行成功后，将该行从异常行变量中移除
                if (lstIntErr != null)
                {
                    int[] indexRC = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    // Only the first matching pair is removed. For example, if lstIntErr holds
                    // {3,0} and {5,0} and the cell at row 3, column 0 clears, only {3,0} goes.
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], indexRC))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                #endregion

                #region 本地验证
                if (dic.Count != 0)
                {
                    // A cell the server flagged stays marked while lstLocalRepeatDicFieldRowIndex
                    // still records its field and row index, because another local row still holds
                    // the same value. Cells that were only marked locally clear at once.
                    if (isFromServerRltExc)
                    {
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((((dgc.Column as DataGridTextColumn).Binding) as Binding).Path.Path);

                        var lstFindRpt = from Dictionary<string, int> c in lstLocalRepeatDicFieldRowIndex where c.ContainsKey(field) && c.ContainsValue(iRowIndex) select 1;
                        if (lstFindRpt.Count() == 0)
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
                #endregion

                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        /// <summary>
        /// Runs for every committed cell, but only lstRepeatCheck columns are checked. The text
        /// comes from the editing TextBox because the bound row has not received the new value yet
        /// when this event fires. Blank or all-space values skip both checks.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }

            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }

            string field = (((e.Column as DataGridTextColumn).Binding) as Binding).Path.Path;
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string val = (e.EditingElement as TextBox).Text;
            if (val.Replace(" ", "") == "")
            {
                return;
            }

            dgCurChkCell = dgc;
            // The local check updates dicCellErr and lstLocalRepeatDicFieldRowIndex through ref. A
            // false result blocks saving at once, before any server reply.
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }

            if (e.Column.Header.ToString() == "耳号")
            {
                // Sends the ear code and farm code to C_t_sowPig's checkEarCode for a remote
                // check. It runs even when the local check found a duplicate.
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.SelectData;
                cm.mtype = msgType.SendRequest;
                cm.msgRltDisplay = false;
                cm.displayDisabled = true;
                cm.methodName = "checkEarCode";
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("earCode", val);
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

                cm.aryList.Add(dic);
                byte[] bSend = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bSend);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// When a data row unloads, the first error cell belonging to it is rechecked, so
        /// duplicates involving that row can clear. The break is needed because localRepeatCheck
        /// can change dicCellErr while the loop is indexing it with ElementAt.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.Item.GetType().Name == "NamedObject")
            {
                return;
            }

            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgci.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }

            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

        public void finishEdit()
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }
        #endregion

        #region filter grid

        /// <summary>
        /// Builds the search grid's context menu. Tag keeps the grid so cm_Loaded can reach its
        /// selection. App.contextMenuPower gets the menu after its items are added.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            //一定要将显示菜单方案优选到第一行，因为菜单初始化后不允许更改，以致单击右键菜单弹出窗口时错乱情况。
            //---------定义右键菜单
            System.Windows.Controls.ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, System.Windows.Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;

            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            System.Windows.Controls.MenuItem mi = new MenuItem();
            mi.Header = "编辑";
            mi.FontSize = 15;
            // Icon paths are relative URIs to images in PicResource.
            mi.Icon = new Image() { Source = (new BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png", UriKind.Relative))) };
            mi.Click += new RoutedEventHandler(btEdit_Click);

            System.Windows.Controls.MenuItem mi2 = new MenuItem();
            mi2.Header = "删除";
            mi2.FontSize = 15;
            mi2.Icon = new Image() { Source = (new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative))) };
            mi2.Click += new RoutedEventHandler(btDel_Click);


            cm.Items.Add(mi2);
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            //---------定义右键菜单
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// Only the first menu item is affected. With the pointer outside the menu bounds its icon
        /// is hidden and it takes App.MouseOutOfMenuForeColor; inside, the icon shows. A pointer
        /// exactly on an edge matches neither branch and changes nothing.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point point = Mouse.GetPosition(cm);
            if (point.X > cm.Width || point.X < 0 || point.Y > cm.Height || point.Y < 0)
            {
                MenuItem curMi1 = cm.Items[0] as MenuItem;

                Image img = curMi1.Icon as Image;
                img.Visibility = Visibility.Hidden;

                curMi1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (point.X < cm.Width && point.X > 0 && point.Y < cm.Height && point.Y > 0)
            {
                MenuItem curMi1 = cm.Items[0] as MenuItem;

                Image img = curMi1.Icon as Image;
                img.Visibility = Visibility.Visible;

                curMi1.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// Every item is hidden when nothing is selected or the pointer is within 27 units of the
        /// grid's top, and shown otherwise. The check runs each time the menu loads.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            #region 控制是否要使用右键菜单
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem curMi1 = dg.ContextMenu.Items[i] as MenuItem;
                Point point2 = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || point2.Y <= 27)
                {
                    curMi1.Visibility = Visibility.Collapsed;
                }
                else
                {
                    curMi1.Visibility = Visibility.Visible;
                }
            }
            #endregion
        }


        /// <summary>
        /// Selects the row under the pointer before the menu opens, so Edit and Delete act on the
        /// row that was right-clicked. The menu is cancelled when there is still no selection or
        /// the pointer is within 40 units of the top.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            //右键单击的数据，自动设为当前选择项目
            DataGrid curDg = sender as DataGrid;
            Point point = Mouse.GetPosition(curDg);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(curDg, point);
            DataGridRow dataGridRow = dgr;
            if (dataGridRow != null)
            {
                dataGridRow.IsSelected = true;
                DataRow selRow = (dataGridRow.Item as DataRowView).Row;
            }
            
            if (curDg.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }
        }
        #endregion



        /// <summary>
        /// Sends one search request for a 1-based page with the current sort and filters. Unset
        /// combos and dates are sent as empty strings; dates use yyyy-MM-dd, for example
        /// 2023-04-05. With isExport true the same query is flagged for export.
        /// </summary>
        private void FindData(int pageIndex,bool isExport=false)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.methodName = "findListByCondition";
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("earCode", txtEarCode.Text);
            dic.Add("batchNo", txtbatchNo.Text);
            dic.Add("outRoomNumber", cmbRoomNumber.SelectedValue==null?"":cmbRoomNumber.SelectedValue.ToString());
            dic.Add("InRoomNumber", cmbInRoomNumber.SelectedValue == null ? "" : cmbInRoomNumber.SelectedValue.ToString());
            dic.Add("startMoveDate", dpStartMoveDate.SelectedDate == null ? "" : dpStartMoveDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("endMoveDate", dpEndMoveDate.SelectedDate == null ? "" : dpEndMoveDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            cm.aryList.Add(dic);
            byte[] bSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bSend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // This runs after the send whether it worked or not, so page-combo changes stay
            // ignored either way.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                // The prefix decrement updates iCurrent before the request. For example, with
                // iCurrent 3 it becomes 2 and page 2 is requested; on page 1 nothing is sent.
                int iTmepPageIndex = --iCurrent;
                FindData(iTmepPageIndex);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                int iTmepPageIndex = ++iCurrent;
                FindData(iTmepPageIndex);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        /// <summary>
        /// Sends the selected page number as is and does not update iCurrent.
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

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is 0-based, so the first loaded row gets header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        //打开或关闭信息提示框
        public void operMessageBox(bool isOpen, string msg="")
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
        //验证、保存成功或失败提示
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
                operMessageBox(true, "验证已通过，正在保存...");
                save();
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        /// <summary>
        /// Before highlighting a new row, the previous one gets back its saved brush. For example,
        /// moving from row A to row B restores A, saves B's brush in scb and paints B with
        /// App.MouseRowBackColor. Staying on A restores and re-saves A's own brush, so the original
        /// is kept.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);

            DataGridRow dataGridRow = dgr;

            //还原上一次鼠标经过的行样式
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }

            if (dataGridRow != null)
            {
                scb = dataGridRow.Background as SolidColorBrush;
                dataGridRow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dataGridRow;
            }
        }

        /// <summary>
        /// Any TextBox content in a focused cell becomes read-only.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            var cBox = sender as DataGridCell;
            if (cBox.Content is TextBox)
            {
                (cBox.Content as TextBox).IsReadOnly = true;
            }
        }


        /// <summary>
        /// The bound field of the combo's SelectedValue tells which column changed. A null
        /// selection does nothing.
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

            if (field == "outRoomNumber")
            {
                Dictionary<string, string> dicNew = null;

                // Builds the batch list from App.dt_t_batchHistory, keeping rows marked "未结算" in
                // the chosen room with batchType "hbmz", ordered by parsed createTime. Key and
                // name are both the batch number, so Distinct removes repeated batches and
                // ToDictionary does not meet duplicate keys.
                dicNew = App.dt_t_batchHistory.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime"))).Where(c => c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString() && c.Field<string>("batchType") == "hbmz").Select(c => new { _value = (c.Field<string>("batchNo")), _name = (c.Field<string>("batchNo")) }).Distinct().ToDictionary(k => k._value, v => v._name);

                dgNew.resetComboxItemSource("batchNo", dicNew, -1);
            }
            else if (field == "batchNo" && cmb.SelectedValue.ToString() != "")
            {
                //首先得到当前时间,批次选择后，s需要自动得到转入日期,也就是当前日期
                string moveDate = dgNew.getCellValueFromBindField("moveDate");
                getBuyFarmFromBatchNo_calcCurrentPigCount(moveDate, cmb.SelectedValue.ToString());
            }
        }

        /// <summary>
        /// 通过批次查出该批次的转入人名等基本信息，用于呈现界面
        /// </summary>
        private void getBuyFarmFromBatchNo_calcCurrentPigCount(string moveDate, string batchNo)
        {
            if (batchNo == "")
            {
                return;
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";
            cm.methodName = "getBuyFarmFromBatchNo_calcCurrentPigCount";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("moveDate", moveDate);
            dic.Add("batchNo", batchNo);

            cm.aryList.Add(dic);

            byte[] bSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bSend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Uses page 1 with the current sort and filters.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1,true);
        }

        /// <summary>
        /// Sorting is done by the server. The current orderSortColumnDirection is sent first and
        /// then flipped, so the first click on a header asks for desc, the next for asc, and so on.
        /// The direction is shared by all columns, not kept per column.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //阻断默认的MVVM实现，全手工排序。
            e.Handled = true;

            #region sorting
            //格式：id desc。此为SQL语句，需要倒叙
            orderDirection = orderSortColumnDirection;
            orderByField = ((((e.Column as DataGridTextColumn).Binding) as Binding).Path.Path);
            FindData(1);

            //实现点击相同排序字段时，倒序排序
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }
            #endregion
        }

        /// <summary>
        /// A new transfer date resends the batch request for the current row, so values computed
        /// from the date are refreshed.
        /// </summary>
        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            string moveDate = dgNew.getCellValueFromBindField("moveDate");
            string batchNo = dgNew.getCellValueFromBindField("batchNo");
            getBuyFarmFromBatchNo_calcCurrentPigCount(moveDate, batchNo);
        }


        /// <summary>
        /// Checks the current row's column-10 count in the same way btnSave_Click checks every row,
        /// returning false when it is not a whole number above zero.
        /// </summary>
        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            int iVal = 0;
            try
            {
                iVal = int.Parse(new CtrlsOper().GetDataGridCellText(dgNew, App.getDataGridCurItemIndex(dgNew), 10));
            }
            catch (Exception)
            {
                MessageBox.Show("当前存栏头数无法识别！\r\n请注意：当前存栏头数是由您选择的'转出批次'自动计算出来的。");
                return false;
            }

            if (iVal <= 0)
            {
                MessageBox.Show("当前存栏头数必须大于零！");
                return false;
            }

            return true;
        }
    }
}
