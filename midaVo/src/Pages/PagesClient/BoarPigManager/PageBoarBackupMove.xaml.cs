/*
 * Runs a WPF page that queries transfer records for the current farm and lets the user enter new
 * ones, talking to a server over App.tcpClient. Requests are built as ClassMsg objects and sent as
 * binary data; replies come back through the Reivce* methods, which use the Dispatcher to queue
 * Select, Insert, Edit, Delete or CheckRepeat on the UI thread, and each of those hands the reply
 * to a new C_t_backupMove. Saving goes through several steps: a local check of the count column,
 * duplicate cells and required cells, then a server check, and finally save(), which
 * exeAllCheckSuccessOper calls once it is told the checks passed. The cells flagged as duplicates
 * are kept in dicCellErr, and dgNew.repeatCheckOk follows whether that dictionary is empty.
 * Page_Loaded must run before the entry and save handlers, because it creates both tables and the
 * list of columns to check for repeats.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using DataModule;
using midaVo.Method;
using midaVo.Control.Client.BoarPigManager;
using midaVo.CustomControl;
using System.Data;
using System.Linq;


namespace midaVo.Pages.PagesClient.BoarPigManager
{
    public partial class PageBoarBackupMove : Page, InterNetMessage
    {
        /// <summary>
        /// Delegates wrapping the five reply handlers, created once in the constructor so the
        /// Reivce* methods can pass them to Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// Empty table with the model's columns, bound to dgFind; query replies are expected to
        /// fill it.
        /// </summary>
        public DataTable dtSourceFind;
        /// <summary>
        /// Table behind dgNew with the same columns as dtSourceFind; every row in it is sent in the
        /// ear-code check and in save().
        /// </summary>
        public DataTable dtSourceNew;
        /// <summary>
        /// Last cell whose value was sent for a single ear-code check in dgNew_CellEditEnding.
        /// </summary>
        public System.Windows.Controls.DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Set to Insert by the save and check buttons and to Edit by btEdit_Click; it goes back to
        /// None on any dgNew cell edit, on an empty table and at the start of save().
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;
        public string curDataGrid;
        /// <summary>
        /// Keys are DataGridCells flagged as repeats, with the value always "Err"; while it holds
        /// anything, checkLocalErr refuses to continue.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Passed by ref to App.localRepeatCheck; actionDicCellErr reads it to decide whether a
        /// cell flagged by the server still has a local repeat.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// List of [row, column] pairs; when a cell is cleared, actionDicCellErr removes the first
        /// pair that matches it, but only if the list has been set.
        /// </summary>
        public List<int[]> lstIntErr;
        /// <summary>
        /// Column headers to check for repeats; it stays null until Page_Loaded sets it.
        /// </summary>
        private List<string> lstRepeatCheck;
        /// <summary>
        /// Set in Page_Loaded and used as the column and row spans of the overlay, the edit window
        /// and the message box.
        /// </summary>
        private int clnCount = 0;
        private int rowCount = 0;

        public PageBoarBackupMove()
        {
            InitializeComponent();

            // Each delegate wraps the method of the same action, so a reply for one command always
            // runs that command's handler.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        //接收数据
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's dispatcher thread, where the grids may
            // be touched, and returns without waiting for it to run.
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
        //数据操作
        public void Select(ClassMsg cmRecv)
        {
            // A new C_t_backupMove is given both the page and the reply for each message; no
            // instance is kept between messages.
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

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Grid, combo and column setup happens only when App.addSourceToDic returns true; the
            // window sizing and span reads below always run.
            if (App.addSourceToDic(this, false))
            {
                //添加右键菜单
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;
                // Headers that must not be empty; dgNew.checkAllData in checkLocalErr reports the
                // first one left blank.
                List<string> lstNotNull = new List<string> { "耳号", "品种", "品系", "转移日期", "转出栋位", "批次号", "转入栋位" };
                lstRepeatCheck = new List<string> { "耳号" };
                // Clone copies only the columns, so both tables start with no rows.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.BoarPigManager.M_t_backupMove()).Clone();
                // New rows get farmCode from the first row of App.dt_PigFarm; this needs that
                // table to have at least one row, or Rows[0] throws.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copy keeps the column default, so rows added in dgNew also get the farm code;
                // the two tables are separate, so editing one never changes the other.
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                // 下拉框赋值
                List<Dictionary<string, string>> lstCmbSource = new List<Dictionary<string, string>>();
                // The combo sources are added in the same order as the header and field lists
                // given to dgNew below; for example the third entry, yards of type "hb", belongs
                // to "转出栋位", which is bound to outRoomNumber.
                Dictionary<string, string> dicCmbPig = Method.Method.GetAllValueFromType("品种", false, true);
                lstCmbSource.Add(dicCmbPig);
                Dictionary<string, string> dicCmbStrain = Method.Method.GetAllValueFromType("品系", false, true);
                lstCmbSource.Add(dicCmbStrain);
                Dictionary<string, string> dicCmbRoomNumber = new Dictionary<string, string>();
                dicCmbRoomNumber = Method.Method.getYardNameFromType(new List<string> { "hb" }, false);
                lstCmbSource.Add(dicCmbRoomNumber);
                // The batch list starts empty and is filled only after an out-room is chosen, in
                // dgNew_ComboBoxSelectChangeEvent.
                Dictionary<string, string> dicCmbBatchNumber = new Dictionary<string, string>();
                lstCmbSource.Add(dicCmbBatchNumber);
                Dictionary<string, string> dicCmbInRoomNumber = new Dictionary<string, string>();
                dicCmbInRoomNumber = Method.Method.getYardNameFromType(new List<string> { "gz" }, false);
                lstCmbSource.Add(dicCmbInRoomNumber);

                // The header list and the bound-field list are parallel: the i-th header is bound
                // to the i-th field.
                dgNew.setLstCmbCln(new List<string> { "品种", "品系", "转出栋位", "批次号", "转入栋位" });
                dgNew.setLstCmbClnBind(new List<string> { "breed", "breeds", "outRoomNumber", "batchNo", "inRoomNumber" });
                dgNew.setComboxItemSource(lstCmbSource);
                dgNew.setDataCheckColumn(lstRepeatCheck);
                // 输入项限制
                dgNew.setInputColumn(lstNotNull);
                // Fields shown with date pickers; a change of moveDate raises
                // dgNew_DatePickerSelectChangeEvent.
                dgNew.setLstDateClnBind(new List<string> { "birthDate", "moveDate" });
                dgNew.setToUperColumn(new List<string> { "耳号", "耳缺号" });
            }
            //不在App.cs中处理的页面窗口必须有以下3行代码
            CtrlsOper.MaxWindowClient(this);
            // Reads the Grid.Column and Grid.Row values attached to the page's root Grid; if
            // Content is not a Grid, the cast yields null and these calls throw.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        /// <summary>
        /// 重设下拉框数据源，以便数据更新
        /// </summary>
        public void refreshComboBoxSource()
        {
            // When dgNew has no current item, CurrentPosition is -1 and nothing is reset.
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }

            // 重设(转出)现存栋舍
            Dictionary<string, string> dicCmbOutYardNameFromType = Method.Method.getYardNameFromType(new List<string> { "hb" }, false);
            dgNew.resetComboxItemSource("outRoomNumber", dicCmbOutYardNameFromType, -1);

            // 重设(转出)转出批才
            Dictionary<string, string> dicCmbOutBatchNumFromType = new Dictionary<string, string>();
            // The batch list is reset to empty, so it stays empty until an out-room is picked
            // again.
            dgNew.resetComboxItemSource("batchNo", dicCmbOutBatchNumFromType, -1);

            // 重设(转入)栋舍
            Dictionary<string, string> dicCmbInYardNameFromType = Method.Method.getYardNameFromType(new List<string> { "gz" }, false);
            dgNew.resetComboxItemSource("inRoomNumber", dicCmbInYardNameFromType, -1);
        }
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button caption is the view state: the "录入" caption opens the entry view, and any
            // other caption goes back to the query view.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // dgNew is rebound to dtSourceNew each time the entry view opens.
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = "录入";
            }
        }
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {

            // Searching always switches to the query view and clears any column sort, then fetches
            // page 1.
            curDataGrid = "dgFind";
            // 切换视图
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";
            initOrderFieldAndOrderDirection();
            FindData(1);
        }
        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            // Both directions go back to "desc", so the next header click in dgFind_Sorting also
            // sorts descending.
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // 对文本框校验
            for (int i = 0; i < dgNew.Items.Count; i++)
            {
                // 如果数据表中的最后一行为空，则无需判断该行数据
                if (dgNew.Items[i].GetType().Name == "NamedObject")
                {
                    continue;
                }

                // 计算当前存栏头数是否符合要求
                int curPigCount = 0;
                try
                {
                    // Column 10 of each row holds the current head count; for example "" or "abc"
                    // fails to parse and shows the first message, "0" shows the second, and "12"
                    // passes.
                    curPigCount = int.Parse(new CtrlsOper().GetDataGridCellText(dgNew, i, 10));
                }
                catch (Exception ex)
                {
                    MessageBox.Show("第 " + (i + 1) + " 行，当前存栏头数无法识别！\r\n请注意：当前存栏头数是由您选择的'转出批次'自动计算出来的。");
                    // The check stops at the first bad row, and nothing is sent to the server.
                    return;
                }
                if (!(curPigCount > 0))
                {
                    MessageBox.Show("第 " + (i + 1) + " 行，当前存栏头数必须大于零！");
                    return;
                }
            }
            if (!checkLocalErr())
            {
                return;
            }
            // 设置状态为保存
            OperMode = DataOperMode.Insert;
            // Runs only after every row has a positive count and checkLocalErr has passed.
            actionAllCellToServerEarCode();
        }
        private void actionAllCellToServerEarCode()
        {
            // With no rows, the mode goes back to None, adding rows is allowed again, and nothing
            // is sent.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
            }
            else
            {
                Dictionary<string, string> dicFarmCode = new Dictionary<string, string> { };
                Dictionary<string, string> dicEarCode = new Dictionary<string, string>();
                Dictionary<string, string> dicMoveDate = new Dictionary<string, string>();
                dicFarmCode.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

                for (int i = 0; i < dtSourceNew.Rows.Count; i++)
                {
                    // Keys carry the row index, so rows 0 and 1 give "earCode0" and "earCode1";
                    // the matching dates use the same index in dicMoveDate.
                    dicEarCode.Add("earCode" + i, dtSourceNew.Rows[i]["earCode"].ToString());
                    dicMoveDate.Add("moveDate" + i, dtSourceNew.Rows[i]["moveDate"].ToString());
                }

                ClassMsg cm = new ClassMsg();
                cm.methodName = "checkEarCode";
                cm.cmd = msgCommand.InsertData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_backupMove"; ;
                // The order in aryList is farm code, ear codes, then move dates; the whole table
                // is sent alongside in cm.tables.
                cm.aryList.Add(dicFarmCode);
                cm.aryList.Add(dicEarCode);
                cm.aryList.Add(dicMoveDate);
                cm.tables.Add(dtSourceNew);
                byte[] bArry = DataModule.Method.Method.GetBinaryFormatData(cm);

                try
                {
                    // The progress box is opened before sending; it is closed here only when the
                    // send throws, and otherwise stays open after the send.
                    operMessageBox(true, "数据正在校验中...");
                    App.tcpClient.Send(bArry, true);
                }
                catch (Exception e2)
                {
                    operMessageBox(false);
                    System.Windows.MessageBox.Show(e2.Message);
                }
            }
        }
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            // Unlike btnSave_Click, this skips the head-count check and goes straight to the
            // server repeat check.
            if (!checkLocalErr())
            {
                return;
            }

            // 设置状态为保存
            OperMode = DataOperMode.Insert;

            actionAllCellToServer();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tbSave = sender as ToggleButton;
            // A non-null Tag on the toggle button marks the name as a repeat, and nothing is sent.
            if (tbSave.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            Dictionary<string, string> dicParaValue = new Dictionary<string, string>();
            // The id comes from bdEditWindow.Tag, which btEdit_Click fills from the selected row.
            dicParaValue.Add("id", bdEditWindow.Tag.ToString());
            dicParaValue.Add("name", txtName.Text.Trim());
            dicParaValue.Add("capacity", txtCapacity.Text.Trim());
            dicParaValue.Add("manager", txtManager.Text.Trim());
            // The mark is sent as the bool's text, "True" or "False".
            dicParaValue.Add("mark", chkMark.IsChecked.Value.ToString());
            cm.aryList.Add(dicParaValue);
            byte[] bArry = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bArry, true);
            }
            catch (Exception e2)
            {
                MessageBox.Show(e2.Message);
            }
        }
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Uses the selected row of dgFind; dgFind_ContextMenuOpening cancels the menu when
            // nothing is selected.
            DataRow dataRow = (dgFind.SelectedItem as DataRowView).Row;
            // Only an explicit Yes continues; closing the dialog in any other way cancels the
            // delete.
            if (MessageBox.Show("确定删除耳号 " + dataRow["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Stop) != MessageBoxResult.Yes)
            {
                return;
            }

            MenuItem mtearCode = sender as MenuItem;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_backupMove";
            // The message carries only the row's id, as a single string.
            cm.aryList.Add(dataRow["id"].ToString());
            byte[] bArry = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bArry, true);
            }
            catch (Exception e2)
            {
                MessageBox.Show(e2.Message);
            }
        }
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;

            DataRow dataRow = (dgFind.SelectedItem as DataRowView).Row;
            // Clone plus ImportRow puts a copy of the selected row into a one-row table, so the
            // fields below are read from that copy.
            DataTable dtSelect = (dgFind.ItemsSource as DataView).Table.Clone();
            dtSelect.ImportRow(dataRow);

            // spBG acts as a dark backdrop over the same spans as the edit window.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            bdEditWindow.Tag = dtSelect.Rows[0]["id"].ToString();
            txtName.Text = dtSelect.Rows[0]["name"].ToString();
            // The original name is kept in Tag so that txtName_LostFocus skips the server check
            // when the name is unchanged.
            txtName.Tag = dtSelect.Rows[0]["name"].ToString();
            txtType.Text = dtSelect.Rows[0]["yardType"].ToString();
            txtNumber.Text = dtSelect.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dtSelect.Rows[0]["capacity"].ToString();
            txtManager.Text = dtSelect.Rows[0]["manager"].ToString();
            // The box is checked only when the mark text equals "启用".
            chkMark.IsChecked = dtSelect.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }
        /// <summary>
        /// 本地校验
        /// </summary>
        private bool checkLocalErr()
        {
            // 检测是否有重复的耳号
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("耳号不能重复！");
                return false;
            }

            // 检测必填项是否填写
            string strInputError = dgNew.checkAllData();
            if (strInputError != "")
            {
                MessageBox.Show("\"" + strInputError + "\"是必填项！");
                return false;
            }
            return true;
        }
        private void actionAllCellToServer()
        {
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
            }
            else
            {
                ArrayList arrayList = new ArrayList();
                var repeatColumnsIndex = new List<int>();
                // For each header in lstRepeatCheck, it takes the DisplayIndex of the first column
                // with that header; if no column matches, [0] throws.
                for (int i = 0; i < lstRepeatCheck.Count; i++)
                {
                    repeatColumnsIndex.Add(dgNew.Columns.Where(c => c.Header.ToString() == lstRepeatCheck[i]).Select(c => c.DisplayIndex).ToList()[0]);
                }

                Dictionary<object, object> dicClearDataErrInfo = new Dictionary<object, object>();
                dicClearDataErrInfo.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                // Each row adds one entry whose key is a new list of [row, column] pairs and whose
                // value maps field to cell text; for example, row 0 with its ear column at index 1
                // and value "A01" adds key [[0,1]] with value {earCode: "A01"}. Each key is a new
                // list, so the keys never collide.
                for (int i = 0; i < dtSourceNew.Rows.Count; i++)
                {
                    List<int[]> lstIntIndex = new List<int[]>();
                    Dictionary<string, string> dicFieldsIndex = new Dictionary<string, string>();
                    for (int j = 0; j < repeatColumnsIndex.Count; j++)
                    {
                        lstIntIndex.Add(new int[] { i, repeatColumnsIndex[j] });
                        if (!(dgNew.Columns[repeatColumnsIndex[j]] is DataGridTextColumn))
                        {
                            // One column that is not a text column stops the whole check, and
                            // nothing is sent.
                            System.Windows.MessageBox.Show("要检测的列类型错误！");
                            return;
                        }
                        string strField = ((dgNew.Columns[repeatColumnsIndex[j]] as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                        dicFieldsIndex.Add(strField, dtSourceNew.Rows[i][strField].ToString());
                    }
                    dicClearDataErrInfo.Add(lstIntIndex, dicFieldsIndex);
                }
                arrayList.Add(dicClearDataErrInfo);
                // The "batch" string follows the per-row map in aryList.
                arrayList.Add("batch");

                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.CheckRepeat;
                cm.mtype = msgType.SendRequest;
                // msgRltDisplay is false for this request, as it is in save() and FindData.
                cm.msgRltDisplay = false;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig";
                cm.aryList = arrayList;
                byte[] bArry = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bArry, true);
                }
                catch (Exception e2)
                {
                    System.Windows.MessageBox.Show(e2.Message);
                }
            }
        }
        public void save()
        {
            // The mode goes back to None before sending, so a later cell edit finds it already
            // cleared.
            OperMode = DataOperMode.None;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.msgRltDisplay = false;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_backupMove";
            // The entire entry table is the only item in aryList.
            cm.aryList.Add(dtSourceNew);
            byte[] bArry = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bArry, true);
            }
            catch (Exception e2)
            {
                System.Windows.MessageBox.Show(e2.Message);
            }
        }
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int j = 0; j < lstInt.Count; j++)
            {
                int[] intArr = lstInt[j];
                // Each pair is read as [row, column] in dgNew, and its cell is flagged as a
                // server-reported repeat.
                DataGridCell dgcErr = new CtrlsOper().GetDataGridCell(dgNew, intArr[0], intArr[1]);
                actionDicCellErr(dgcErr, true, true);
            }
        }
        /// <summary>
        /// 操作存储耳号的Dictionary
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Finds the entry for this cell; the keys are unique, so it has either zero or one
            // entry.
            Dictionary<object, string> dic = dicCellErr.Where(c => ((c.Key as DataGridCell).Equals(dgc))).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                // Any new error marks the grid as failing its repeat check, whether or not the
                // cell was already flagged.
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (isFromServerRltExc)
                {
                    // The tag marks the flag as coming from a server reply, and the clearing
                    // branch treats such cells differently.
                    dgc.Tag = "FromServerRltExc";
                }
                if (dic.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                // Removes only the first [row, column] pair equal to this cell's position.
                if (lstIntErr != null)
                {
                    int[] indexArr = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], indexArr))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                if (dic.Count != 0)
                {
                    if (isFromServerRltExc)
                    {
                        // A server-flagged cell is cleared only if lstLocalRepeatDicFieldRowIndex
                        // has no dictionary holding both this cell's field as a key and its row
                        // index as a value, so a local repeat keeps the red border.
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                        var q = from c in lstLocalRepeatDicFieldRowIndex where c.ContainsKey(field) && c.ContainsValue(iRowIndex) select c;
                        if (q.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        // A local clear removes the border and the entry but leaves any Tag in
                        // place.
                        dgc.BorderBrush = null;
                        // 删除
                        dicCellErr.Remove(dgc);
                    }
                }
                // The grid's check state turns true only when the last flagged cell is gone.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Any edit puts the mode back to None, so an earlier save or check has to be started
            // again.
            OperMode = DataOperMode.None;
            // Only columns whose header is in lstRepeatCheck are checked.
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }
            if (!(e.Column is DataGridTextColumn))
            {
                System.Windows.MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string strField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
            DataGridCell dgc = (e.EditingElement.Parent as DataGridCell);
            string strVals = (e.EditingElement as TextBox).Text;
            // Values made only of spaces are skipped; for example "  " sends nothing, while other
            // whitespace such as tabs is not removed here.
            if (strVals.Replace(" ", "") == "")
            {
                return;
            }
            dgCurChkCell = dgc;
            // 清除上次错误提示,并做本地UI错误提示
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }
            {
                // 去数据库检测
                if (e.Column.Header.ToString() == "耳号")
                {
                    ArrayList arrayList = new ArrayList();
                    arrayList.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                    // The server gets the farm code and the raw cell text, in that order, with no
                    // trimming.
                    arrayList.Add(strVals);
                    ClassMsg cm = new ClassMsg();
                    cm.methodName = "checkEarCodeForSingle";
                    cm.cmd = msgCommand.CheckRepeat;
                    cm.mtype = msgType.SendRequest;
                    cm.source = this.GetType().Name;
                    cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_backupMove";
                    cm.aryList = arrayList;
                    byte[] bArry = DataModule.Method.Method.GetBinaryFormatData(cm);
                    try
                    {
                        App.tcpClient.Send(bArry, true);
                    }
                    catch (Exception e2)
                    {
                        System.Windows.MessageBox.Show(e2.Message);
                    }
                }
            }
        }
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // The placeholder row has no entries in dicCellErr.
            if (e.Row.Item.GetType().Name == "NamedObject")
            {
                return;
            }

            //删除错误缓存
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
            // Hides the backdrop and the edit window; it sends nothing.
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }
        public void LoadContextMenu(System.Windows.Controls.DataGrid dataGrid)
        {
            ContextMenu cmSearch = new ContextMenu();
            // The menu's look comes from the "DefaultContextMenu" resource of the application.
            cmSearch.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // The grid is stored in Tag so cm_Loaded can reach it.
            cmSearch.Tag = dataGrid;
            cmSearch.MouseMove += new MouseEventHandler(cm_MouseMove);
            MenuItem mtEdit = new MenuItem();
            mtEdit.Header = "编辑";
            mtEdit.FontSize = 15;
            mtEdit.Icon = new Image { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            mtEdit.Click += new RoutedEventHandler(btEdit_Click);
            MenuItem mtDel = new MenuItem();
            mtDel.Header = "删除";
            mtDel.FontSize = 15;
            mtDel.Icon = new Image { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            mtDel.Click += new RoutedEventHandler(btDel_Click);
            // The Delete item is added first, then App.contextMenuPower is given the menu.
            cmSearch.Items.Add(mtDel);
            App.contextMenuPower(this, cmSearch);
            dataGrid.ContextMenu = cmSearch;
            cmSearch.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            System.Windows.Point p = new System.Windows.Point();
            p = Mouse.GetPosition(cm);
            // Width and Height are the menu's set sizes; if they are unset (NaN), every comparison
            // is false and neither branch runs. A point exactly on an edge also matches neither
            // branch.
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                // Only the first menu item is restyled, its icon hidden or shown with the
                // foreground color.
                MenuItem menuItem = cm.Items[0] as MenuItem;
                Image image = menuItem.Icon as Image;
                image.Visibility = Visibility.Hidden;
                menuItem.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                MenuItem menuItem = cm.Items[0] as MenuItem;
                Image image = menuItem.Icon as Image;
                image.Visibility = Visibility.Visible;
                menuItem.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.DataGrid dg = (sender as ContextMenu).Tag as System.Windows.Controls.DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mItem = dg.ContextMenu.Items[i] as MenuItem;
                System.Windows.Point p = new System.Windows.Point();
                p = Mouse.GetPosition(dg);
                // Each item is hidden when no row is selected or when the pointer is within 27
                // units of the grid's top.
                if (dg.SelectedItem == null || p.Y <= 27)
                {
                    mItem.Visibility = Visibility.Hidden;
                }
                else
                {
                    mItem.Visibility = Visibility.Visible;
                }
            }
        }
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            System.Windows.Controls.DataGrid dg = (sender as System.Windows.Controls.DataGrid);
            System.Windows.Point p = new System.Windows.Point();
            p = Mouse.GetPosition(dg);
            // Selects the row under the pointer so that the menu acts on the clicked row.
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, p);
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }

            // Setting Handled cancels the menu when nothing is selected or the pointer is within
            // 40 units of the top.
            if (dg.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="pageIndex">页码</param>
        private void FindData(int pageIndex, bool isExport = false)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            // The page number, the export flag and the current sort field and direction travel
            // with the request, so paging and sorting are done by the server.
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport;
            cm.isManualQuery = true;
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_backupMove";
            Dictionary<string, string> dicFarmCodeAndGender = new Dictionary<string, string> { };
            dicFarmCodeAndGender.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The filter always holds the farm code and gender "公".
            dicFarmCodeAndGender.Add("gender", "公");
            cm.aryList.Add(dicFarmCodeAndGender);
            byte[] bArry = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bArry, true);
            }
            catch (Exception e2)
            {
                MessageBox.Show(e2.Message);
            }
            // This is cleared after every query; cmbPageGoTo_SelectionChanged ignores changes
            // until it is set true again. It starts true and is public.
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
                // Decrements before sending; for example, iCurrent 3 becomes 2 and page 2 is
                // requested. On page 1 nothing is sent.
                FindData(--iCurrent);
            }
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                // Goes to the next page only while below iMaxPageCount, which starts at 1.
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
            if (!isSelectClick)
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The chosen item's text is converted to the page number to request.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        public bool isSelectClick = true;
        public int iMaxPageCount = 1;
        public int iCurrent = 1;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource3 = new Dictionary<string, string>();

        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox thisTxt = sender as TextBox;
            // Nothing is checked for a blank name or one equal to Tag, the original name set by
            // btEdit_Click.
            if (thisTxt.Text.Replace(" ", "") == "" || thisTxt.Text == thisTxt.Tag.ToString())
            {
                return;
            }
            ArrayList arrayList = new ArrayList();
            Dictionary<string, string> dicVals = new Dictionary<string, string>();
            dicVals.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicVals.Add("name", thisTxt.Text);
            arrayList.Add(dicVals);
            // App.checkRepeatData is given the page name, the server target and the farm code with
            // the new name.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig", arrayList);

        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are numbered from 1; for example, row index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Called with the outcome of the server checks: on success it changes the box text and
        /// calls save(); on failure the box stays open with the failure text.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
                operMessageBox(true, "校验成功，数据正在保存...");
                save();
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }
        private DataGridRow dgrPre = null;
        private System.Windows.Media.SolidColorBrush scb = null;
        void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            var p = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);
            // Gives the previously highlighted row back its saved background before highlighting
            // the row now under the pointer.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                // Saves the row's own brush before replacing it; a background that is not a
                // SolidColorBrush is saved as null and restored as null.
                scb = dgr.Background as System.Windows.Media.SolidColorBrush;
                dgr.Background = (new System.Windows.Media.SolidColorBrush(App.MouseRowBackColor));
                dgrPre = dgr;
            }
        }
        /// <summary>
        /// 操作消息框
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The text, parent backdrop and spans are set again on every call, before opening or
            // closing.
            bd000MessageBox.msg = msg;
            bd000MessageBox.spParent = spBG;
            bd000MessageBox.clnCount = clnCount;
            bd000MessageBox.rowCount = rowCount;

            if (isOpen)
            {

                bd000MessageBox.openMessageBox();

            }
            else
            {
                bd000MessageBox.closeMessageBox();
            }

        }
        private void dgNew_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        private void cmDepartureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // The bound field name of the changed combo decides which case runs.
            System.Windows.Data.Binding binding = System.Windows.Data.BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            String field = binding.Path.Path;
            if (cmb.SelectedValue == null)
            {
                return;
            }

            if (field == "outRoomNumber")
            {
                // Builds the batch list for the chosen out-room: batches in App.dt_t_batchHistory
                // with status "未结算", the selected roomNumber and batchType "hbgz", ordered by
                // createTime.
                Dictionary<string, string> dicCmbOutBatchNumFromType = null;

                // 获取批次
                dicCmbOutBatchNumFromType = App.dt_t_batchHistory.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime"))).Where(c => c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString() && c.Field<string>("batchType") == "hbgz").Select(c => new { _value = c.Field<string>("batchNo"), _name = c.Field<string>("batchNo") }).Distinct().ToDictionary(k => k._value, v => v._name);

                dgNew.resetComboxItemSource("batchNo", dicCmbOutBatchNumFromType, -1);
            }
            else if (field == "batchNo" && cmb.SelectedValue.ToString() != "")
            {
                // A non-empty batch starts a head-count request using the row's current moveDate.
                string strMoveDate = dgNew.getCellValueFromBindField("moveDate", false);
                getBuyFarmFromBatchNo_calcCurrentPigCount(strMoveDate, cmb.SelectedValue.ToString());
            }
        }
        /// <summary>
        /// 单元格中的TextBox取得焦点时设为只读
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell thisDgc = sender as DataGridCell;
            // Any TextBox in a focused cell with this handler becomes read-only.
            if (thisDgc.Content is TextBox)
            {
                (thisDgc.Content as TextBox).IsReadOnly = true;
            }
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export uses the same query path, always from page 1, with isExport set.
            FindData(1, true);
        }
        private string strOrderCode = "";

        private string orderByField = "";

        private string orderDirection = "desc";

        private string orderSortColumnDirection = "desc";

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled stops the grid's own sort; the sort is sent to the server and page 1 is
            // fetched again.
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
            FindData(1);
            // One direction is shared by all columns and flips after each click; for example,
            // after a reset the first click sends "desc" and the next sends "asc", even on another
            // column.
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }
        }
        private void getBuyFarmFromBatchNo_calcCurrentPigCount(string moveDate, string batchNo)
        {
            // An empty batch sends nothing, which also covers a date change made before any batch
            // is chosen.
            if (batchNo == "")
            {
                return;
            }
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_backupMove";
            cm.methodName = "getBuyFarmFromBatchNo_calcCurrentPigCount";
            Dictionary<string, string> dicFarmCodeAndMoveDateAndBatchNo = new Dictionary<string, string> { };
            dicFarmCodeAndMoveDateAndBatchNo.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The request holds the farm code, move date and batch number under methodName
            // getBuyFarmFromBatchNo_calcCurrentPigCount.
            dicFarmCodeAndMoveDateAndBatchNo.Add("moveDate", moveDate);
            dicFarmCodeAndMoveDateAndBatchNo.Add("batchNo", batchNo);
            cm.aryList.Add(dicFarmCodeAndMoveDateAndBatchNo);
            byte[] bArry = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bArry, true);
            }
            catch (Exception e2)
            {
                MessageBox.Show(e2.Message);
            }
        }

        /// <summary>
        /// A new move date re-requests the head count using the batch currently in the row.
        /// </summary>
        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            //转栋日期变更则重新计算现存头数
            string strMoveDate = dgNew.getCellValueFromBindField("moveDate", false);
            string batchNo = dgNew.getCellValueFromBindField("batchNo", false);
            getBuyFarmFromBatchNo_calcCurrentPigCount(strMoveDate, batchNo);
        }
        /// <summary>
        /// 计算当前存栏头数是否符合要求
        /// </summary>
        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            int curPigCount = 0;
            try
            {
                // Uses the same rule as btnSave_Click, but only for dgNew's current row, column
                // 10: it returns false when the text is not an integer or is not above zero.
                curPigCount = int.Parse(new CtrlsOper().GetDataGridCellText(dgNew, App.getDataGridCurItemIndex(dgNew), 10));
            }
            catch (Exception ex)
            {
                MessageBox.Show("当前存栏头数无法识别！\r\n请注意：当前存栏头数是由您选择的'转出批次'自动计算出来的。");
                return false;
            }
            if (!(curPigCount > 0))
            {
                MessageBox.Show("当前存栏头数必须大于零！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each delegate matches the signature of one handler method that the constructor wraps.
        /// </summary>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerSelect(ClassMsg cmRecv);
    }
}
