/*
 * Runs a WPF page with two grids over rows shaped like M_t_semen: dgFind shows server query
 * results with paging and server-side sorting, and dgNew is where new rows are typed, checked and
 * sent to the server. Each request is a ClassMsg serialized by GetBinaryFormatData and sent
 * through App.tcpClient. Replies come in through the Reivce methods, which queue them on the
 * page's dispatcher and pass them, with this page, to a new C_t_semen controller. The public
 * fields (tables, error dictionary, OperMode, paging counters) are shared with that controller and
 * with App helpers. Saving takes two steps: btnSave_Click checks locally and sends the ear codes,
 * and exeAllCheckSuccessOper then sends the rows or reports duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data;
using System.Collections;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.BoarPigManager;
using System.Windows.Input;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.BoarPigManager
{
    /// <summary>
    /// PageBoarSemen.xaml 的交互逻辑
    /// </summary>
    public partial class PageBoarSemen : Page, InterNetMessage
    {
        //委托必须要声明
        public HandlerSelect mothedSelect;
        /// <summary>
        /// These delegate fields are bound in the constructor and handed to Dispatcher.BeginInvoke
        /// by the matching Reivce method, so they must be set before any reply arrives.
        /// </summary>
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// Holds only the schema cloned from the M_t_semen model in Page_Loaded, with a farmCode
        /// default; dgFind is bound to its DefaultView.
        /// </summary>
        public DataTable dtSourceFind;
        /// <summary>
        /// A copy of dtSourceFind's schema and default, bound to dgNew; its rows are what
        /// actionAllCellToServerEarCode and save send.
        /// </summary>
        public DataTable dtSourceNew;
        /// <summary>
        /// Set to "dgNew" while the entry panel is shown and to "dgFind" while the query panel is
        /// shown.
        /// </summary>
        public string curDataGrid;
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Insert is set by btnSave_Click and cleared by save; Edit is set by btEdit_Click; cell
        /// edits and an empty save reset it to None.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// Holds [row, column] index pairs; clearing a cell's error in actionDicCellErr removes the
        /// first pair equal to that cell's position, and null means none are tracked.
        /// </summary>
        public List<int[]> lstIntErr = null;
        public bool blnCheckRlt = false;
        /// <summary>
        /// Keys are DataGridCell objects currently marked as errors, each added at most once with
        /// the value "Err"; when it empties, dgNew.repeatCheckOk is set back to true.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Headers of dgNew columns whose edits start a duplicate check; it stays null until
        /// Page_Loaded runs, and dgNew_CellEditEnding does nothing while it is null.
        /// </summary>
        private List<string> lstRepeatCheck = null;
        /// <summary>
        /// Passed by ref to App.localRepeatCheck. Each dictionary pairs field names with row
        /// indexes, and actionDicCellErr uses it to tell whether a server-flagged cell still has a
        /// local duplicate.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Taken in Page_Loaded from the root Grid's attached Grid.Column and Grid.Row values; they
        /// serve as the column and row spans of the overlay, the edit window and the message box.
        /// </summary>
        private int clnCount;
        private int rowCount;
        /// <summary>
        /// FindData sets this to false; while it is false, cmbPageGoTo_SelectionChanged ignores
        /// selection changes.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Pages are numbered from 1; iMaxPageCount caps the Next and Last buttons, and iCurrent is
        /// the page last requested through them.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource3 = new Dictionary<string, string>();
        /// <summary>
        /// The dgFind row most recently highlighted by dgFind_MouseMove and the brush it had
        /// before, which is put back on the next move.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        /// <summary>
        /// Made anew each time btnNew_Click opens the entry panel; dgNew_InitializingNewItem writes
        /// it into every row added afterwards.
        /// </summary>
        private string strOrderCode = "";

        /// <summary>
        /// The handler delegates are created here so the Reivce methods can post replies to the UI
        /// thread from whatever thread receives them.
        /// </summary>
        public PageBoarSemen()
        {
            InitializeComponent();
            this.mothedSelect = new HandlerSelect(Select);
            this.mothedInsert = new HandlerInsert(Insert);
            this.mothedEdit = new HandlerEdit(Edit);
            this.mothedDelete = new HandlerDelete(Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        public delegate void HandlerSelect(ClassMsg cmRecv);
        /// <summary>
        /// BeginInvoke queues the handler asynchronously on this page's dispatcher, so the
        /// controller can touch the grids and returns to the caller at once; the other Reivce
        /// methods work the same way.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
        }

        public delegate void HandlerInsert(ClassMsg cmRecv);
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedInsert, cmRecv);
        }

        public delegate void HandlerEdit(ClassMsg cmRecv);
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedEdit, cmRecv);
        }

        public delegate void HandlerDelete(ClassMsg cmRecv);
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedDelete, cmRecv);
        }

        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedCheckRepeat, cmRecv);
        }

        /// <summary>
        /// A fresh C_t_semen is created for every message, so no controller state is kept between
        /// replies; the page passes itself so the controller can reach its fields.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new Control.Client.BoarPigManager.C_t_semen().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new Control.Client.BoarPigManager.C_t_semen().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new Control.Client.BoarPigManager.C_t_semen().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new Control.Client.BoarPigManager.C_t_semen().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new Control.Client.BoarPigManager.C_t_semen().CheckRepeat(this, cmRecv);
        }

        /// <summary>
        /// If App.addSourceToDic returns false, the whole grid setup is skipped, but the window is
        /// still maximized and the span counts are still read.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                // The dgFind context menu is built only when App.contextMenuPower(this) returns
                // true.
                if (App.contextMenuPower(this) == true)
                {
                    LoadContextMenu(this.dgFind);
                }
                this.dgNew.sourceClassName = this.GetType().Name;
                // Headers of columns handed to setInputColumn as required input for dgNew.
                List<string> lstInput = new List<string> { "公猪耳号", "采精日期", "采精量(ML)", "精子活力(%)", "稀释份数" };
                lstRepeatCheck = new List<string> { "公猪耳号" };
                // Clone copies structure without rows, so both tables start empty. The farmCode
                // default comes from the first row of App.dt_PigFarm, so that table must have at
                // least one row.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<M_t_semen>(new M_t_semen()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceNew = dtSourceFind.Copy();
                this.dgFind.ItemsSource = dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;
                this.dgNew.setReadOnlyColumn(new List<string> { "单据号" });

                // The three value sources must stay in this order, because it pairs them with the
                // headers and bound fields given at 151 and 152: tinct, then smell, then
                // collector.
                List<Dictionary<string, string>> lstDicCmbValueSource = new List<Dictionary<string, string>>();

                Dictionary<string, string> dicTinct = new Dictionary<string, string>();
                dicTinct.Add("正常", "正常");
                dicTinct.Add("不正常", "不正常");
                lstDicCmbValueSource.Add(dicTinct);

                Dictionary<string, string> dicSmell = new Dictionary<string, string>();
                dicSmell.Add("正常", "正常");
                dicSmell.Add("不正常", "不正常");
                lstDicCmbValueSource.Add(dicSmell);

                // The employee list is fetched from the post code list through
                // getEmployeeNameFromPost, and its keys and values become the options of the third
                // combo column.
                Dictionary<string, string> dicEmp = Method.Method.getEmployeeNameFromPost(new List<string> { "cjy" }, false);
                lstDicCmbValueSource.Add(dicEmp);

                this.dgNew.setLstCmbCln(new List<string> { "色泽", "气味", "采精员" });
                this.dgNew.setLstCmbClnBind(new List<string> { "tinct", "smell", "collector" });
                this.dgNew.setComboxItemSource(lstDicCmbValueSource);

                this.dgNew.setDataCheckColumn(this.lstRepeatCheck);
                this.dgNew.setInputColumn(lstInput);

                // collectDate is the only column registered for date binding.
                this.dgNew.setLstDateClnBind(new List<string> { "collectDate" });

                List<string> lstInputNumber = new List<string>();
                lstInputNumber.Add("采精量(ML)");
                lstInputNumber.Add("精子活力(%)");
                lstInputNumber.Add("精子密度(亿/ml)");
                lstInputNumber.Add("稀释份数");
                lstInputNumber.Add("畸形率(%)");
                // Columns registered as numeric; checkLocalErr refuses to save while
                // dgNew.lstCellFormatErr is not empty.
                this.dgNew.setInputClnNumber(lstInputNumber);

                this.dgNew.setToUperColumn(new List<string> { "公猪耳号" });
            }
            CtrlsOper.MaxWindowClient(this);
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);

            //单元格移动模式
            this.dgNew.isSpaceEdit = true;
        }

        /// <summary>
        /// Rebuilds the same three value sources in the same order as Page_Loaded, so the employee
        /// options are fetched again. It does nothing while dgNew has no current item.
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }

            List<Dictionary<string, string>> lstDicCmbValueSource = new List<Dictionary<string, string>>();
            Dictionary<string, string> dicTinct = new Dictionary<string, string>();
            dicTinct.Add("正常", "正常");
            dicTinct.Add("不正常", "不正常");
            lstDicCmbValueSource.Add(dicTinct);

            Dictionary<string, string> dicSmell = new Dictionary<string, string>();
            dicSmell.Add("正常", "正常");
            dicSmell.Add("不正常", "不正常");
            lstDicCmbValueSource.Add(dicSmell);

            Dictionary<string, string> dicEmp = Method.Method.getEmployeeNameFromPost(new List<string> { "cjy" }, false);
            lstDicCmbValueSource.Add(dicEmp);

            this.dgNew.setComboxItemSource(lstDicCmbValueSource);
        }

        /// <summary>
        /// Switches panels based on the button caption. Entering builds a new order code from "CJ"
        /// plus a serial number, so rows added during one visit share an order code. Rows already
        /// in dtSourceNew are kept when the panel is left and opened again.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                this.dpSelect.Visibility = Visibility.Hidden;
                this.dpNew.Visibility = Visibility.Visible;
                this.btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                strOrderCode="CJ"+Method.Method.getSerialNumber();
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;

            }
            else
            {
                curDataGrid = "dgFind";
                this.dpSelect.Visibility = Visibility.Visible;
                this.dpNew.Visibility = Visibility.Hidden;
                this.btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// Always shows the query panel, resets sorting to the default descending order with no
        /// sort field, and asks for page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            this.dpSelect.Visibility = Visibility.Visible;
            this.dpNew.Visibility = Visibility.Hidden;
            this.btnNew.Content = "录入";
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
        /// First step of saving: required-field and number-format errors stop it here; otherwise
        /// OperMode becomes Insert and the ear codes go to the server for checking.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!this.checkLocalErr())
            {
                return;
            }
            OperMode = DataOperMode.Insert;
            actionAllCellToServerEarCode();
        }

        /// <summary>
        /// Called with the outcome of the server-side duplicate check. On success it shows the
        /// overlay message and then sends the rows through save; on failure it shows only the
        /// failure message.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
                this.operMessageBox(true, "验证已通过，正在保存...");
                this.save();
            }
            else
            {
                this.operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        /// <summary>
        /// With no rows it resets OperMode, turns adding rows back on in dgNew and stops before
        /// anything is sent.
        /// </summary>
        private void actionAllCellToServerEarCode() {

            if (this.dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            // aryList holds the farm code at index 0 and then one ear code per row in table order;
            // for two rows with ear codes A1 and B2 it becomes [farm, A1, B2]. The whole table
            // also goes in tables.
            ArrayList aryEarCode = new ArrayList();
            aryEarCode.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            for (int i = 0; i < dtSourceNew.Rows.Count; i++) {
                aryEarCode.Add(dtSourceNew.Rows[i]["earCode"].ToString());
            }

            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.InsertData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.source = this.GetType().Name;
            cmMain.target = "jnDataServer.Control.Client.BoarPigManager.C_t_semen";
            cmMain.aryList = aryEarCode;
            cmMain.tables.Add(this.dtSourceNew);

            // If Send throws, the error is shown and OperMode stays Insert.
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(bySend, true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        /// <summary>
        /// OperMode is reset to None before sending. Unlike the check request, aryList carries the
        /// DataTable itself and tables is left as is.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;
            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.InsertData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.source = this.GetType().Name;
            cmMain.target = "jnDataServer.Control.Client.BoarPigManager.C_t_semen";
            cmMain.aryList.Add(this.dtSourceNew);
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(bySend, true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        /// <summary>
        /// Closing the edit window only hides the overlay and the window; the fields keep their
        /// values until btEdit_Click fills them again.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// A non-null Tag on the toggle button blocks the update. The record id comes from
        /// bdEditWindow.Tag, set by btEdit_Click, and the values are sent as one dictionary of
        /// trimmed texts plus the mark flag as "True" or "False".
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tbtn = sender as ToggleButton;
            if (tbtn.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            Dictionary<string, string> dicData = new Dictionary<string, string>();
            dicData.Add("id", bdEditWindow.Tag.ToString());
            dicData.Add("name", txtName.Text.Trim());
            dicData.Add("capacity", txtCapacity.Text.Trim());
            dicData.Add("manager", txtManager.Text.Trim());
            dicData.Add("mark", chkMark.IsChecked.Value.ToString());
            cm.aryList.Add(dicData);
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bySend, true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        /// <summary>
        /// Needs a selected row in dgFind; cm_Loaded and dgFind_ContextMenuOpening keep the menu
        /// hidden or closed when SelectedItem is null. After the Yes confirmation, only the row's
        /// id is sent.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {

            DataRow drSelected = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除单据号 " + drSelected["orderCode"].ToString() + " 吗？将删除该单据号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }
            MenuItem mnu = sender as MenuItem;
            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.DeleteData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.source = this.GetType().Name;
            cmMain.target = "jnDataServer.Control.Client.BoarPigManager.C_t_semen";
            cmMain.aryList.Add(drSelected["id"].ToString());
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(bySend, true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }

        }

        /// <summary>
        /// The selected row is imported into a one-row clone, so the edit fields read from a
        /// detached copy. bdEditWindow.Tag keeps the id for btnUpdate_Click, and txtName.Tag keeps
        /// the original name so txtName_LostFocus can skip unchanged names.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;
            DataRow drSelected = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dtData = (dgFind.ItemsSource as DataView).Table.Clone();
            dtData.ImportRow(drSelected);
            this.spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            this.spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            this.bdEditWindow.Visibility = Visibility.Visible;
            this.bdEditWindow.Tag = dtData.Rows[0]["id"].ToString();
            this.txtName.Text = dtData.Rows[0]["name"].ToString();
            this.txtName.Tag = dtData.Rows[0]["name"].ToString();
            this.txtType.Text = dtData.Rows[0]["yardType"].ToString();
            this.txtNumber.Text = dtData.Rows[0]["roomNumber"].ToString();
            this.txtCapacity.Text = dtData.Rows[0]["capacity"].ToString();
            this.txtManager.Text = dtData.Rows[0]["manager"].ToString();
            // The check box is ticked only when the mark text is exactly 启用.
            this.chkMark.IsChecked = dtData.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }

        /// <summary>
        /// Missing required columns are checked before format errors. Only the first format error
        /// is reported, by its column header.
        /// </summary>
        private Boolean checkLocalErr()
        {
            //检查dgNew中必录项是否都有录入
            String strMissingColumn = dgNew.checkAllData();
            if (strMissingColumn != "")
            {
                MessageBox.Show("\"" + strMissingColumn + "\"是必填项！");
                return false;
            }
            if (dgNew.lstCellFormatErr.Count != 0)
            {
                MessageBox.Show("\"" + dgNew.lstCellFormatErr[0].Column.Header.ToString() + "\"必须是数值！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The overlay panel and span counts are passed to the shared message box on every call,
        /// before it opens or closes.
        /// </summary>
        public void operMessageBox(Boolean isOpen, string msg = "")
        {
            bd000MessageBox.msg = msg;
            bd000MessageBox.spParent = this.spBG;
            bd000MessageBox.clnCount = this.clnCount;
            bd000MessageBox.rowCount = this.rowCount;
            if (isOpen)
            {
                bd000MessageBox.openMessageBox();
            }
            else
            {
                bd000MessageBox.closeMessageBox();
            }
        }

        /// <summary>
        /// Each pair is a [row, column] index into dgNew. The cell is looked up and marked as a
        /// server-reported error, which tags it "FromServerRltExc" so that clearing it later also
        /// checks for local duplicates.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            //以下是为了应付验证成功后，执行保存操作后，再验证时做的识别
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] intIndexs = lstInt[i];
                CtrlsOper co = new CtrlsOper();
                DataGridCell dgcBuChk = co.GetDataGridCell(dgNew, intIndexs[0], intIndexs[1]);
                actionDicCellErr(dgcBuChk, true, true);
            }
        }

        /// <summary>
        /// dic is the existing entry for this cell, if any. Marking an error turns repeatCheckOk
        /// off, paints a red border and adds the cell only if it is not already in dicCellErr.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, Boolean isErr, Boolean isFromServerRltExc = false)
        {
            Dictionary<object, string> dic = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(v => v.Key, v => v.Value);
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
                // Only the first [row, column] pair that equals this cell's position is removed
                // from lstIntErr.
                if (lstIntErr != null)
                {
                    int[] intRowCln = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], intRowCln))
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
                        // For a server-flagged cell, the mark stays while any local duplicate
                        // dictionary has this field as a key and this row index as a value. For
                        // example, an earCode cell in row 3 stays red while a dictionary like
                        // {earCode: 3} exists, and is cleared once none does.
                        int iRowIndex = this.dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        //取得包含这个单元格的看看是否还有重复的字典."原因：这个单元格是后台返回来的，已知的列也有可能被改动了."
                        IEnumerable<Dictionary<string, int>> ieDic = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (ieDic.Count() == 0)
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
                // repeatCheckOk turns true again only after the last marked cell is removed.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // OperMode is reset on every commit, even for columns that are not checked.
            OperMode = DataOperMode.None;

            if (lstRepeatCheck == null || lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
                return;
            // The test is false for any column that is not a DataGridTextColumn, because the as
            // cast then yields null.
            if (!((e.Column as DataGridTextColumn) is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string field = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            // The text is read from the editing TextBox because the edit has not yet been written
            // to dtSourceNew; values made only of spaces are ignored.
            string strValue = ((TextBox)e.EditingElement).Text;
            if (strValue.Replace(" ", "") == "")
            {
                return;
            }
            dgCurChkCell = dgc;

            // The local check runs first and may update dicCellErr and the duplicate dictionaries
            // through the ref arguments; a failure turns repeatCheckOk off before the server is
            // asked.
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }

            //验证公猪耳号是否可以入库
            ArrayList aryEarCode = new ArrayList();
            // The single-value check sends [farmCode, typed value] under the method name
            // checkEarCodeForSingle.
            aryEarCode.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            aryEarCode.Add(strValue);
            ClassMsg cm = new ClassMsg();
            cm.methodName = "checkEarCodeForSingle";
            cm.cmd = msgCommand.CheckRepeat;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_semen";
            cm.aryList = aryEarCode;
            
            
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bySend, true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        /// <summary>
        /// Items whose runtime type name is NamedObject are skipped. For other rows, only the first
        /// marked cell belonging to the unloading row is checked locally again, and repeatCheckOk
        /// is restored if no marked cells are left.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.Item.GetType().Name == "NamedObject")//dgNew.Items是BindingListCollectionView时
            {

            }
            else
            {
                //去掉dgNew.CellEditEnding导致的原dgCell被regenerate后tag取不到的问题
                for (int i = 0; i < dicCellErr.Count; i++)
                {
                    DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                    if ((dgci.Item) == e.Row.Item)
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
        }

        public void finishEdit()
        {
            this.spBG.Visibility = Visibility.Hidden;
            this.bdEditWindow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The Tag points back to the grid so cm_Loaded can reach its selection; items are added
        /// before App.contextMenuPower(this, cm) is called on the menu.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();

            cm.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);

            cm.Tag = dataGrid;
            cm.MouseMove += cm_MouseMove;
            MenuItem miEdit = new MenuItem();
            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            miEdit.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.RelativeOrAbsolute)) };
            miEdit.Click += new RoutedEventHandler(btEdit_Click);

            MenuItem miDelete = new MenuItem();
            miDelete.Header = "删除";
            miDelete.FontSize = 15;
            miDelete.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.RelativeOrAbsolute)) };
            miDelete.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(miDelete);

            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;

            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        //程序右键的鼠标移动事件
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cMenu = sender as ContextMenu;
            Point p = Mouse.GetPosition(cMenu);
            if (p.X > cMenu.Width || p.X < 0 || p.Y > cMenu.Height || p.Y < 0)
            {
                MenuItem miMouseMoveEdit = cMenu.Items[0] as MenuItem;
                Image pic = (miMouseMoveEdit.Icon as Image);
                pic.Visibility = Visibility.Hidden;
                miMouseMoveEdit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cMenu.Width && p.X > 0 && p.Y < cMenu.Height && p.Y > 0)
            {
                MenuItem miMouseMoveEdit = cMenu.Items[0] as MenuItem;
                Image pic = (miMouseMoveEdit.Icon as Image);
                pic.Visibility = Visibility.Visible;
                miMouseMoveEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        //程序右键的加载事件，在显示前，判断是否移入选择内
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem miTemp = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || p.Y <= 27)
                {
                    miTemp.Visibility = Visibility.Hidden;
                }
                else
                {
                    miTemp.Visibility = Visibility.Visible;
                }
            }

        }

        /// <summary>
        /// The row under the pointer is selected first, so a right-click on an unselected row still
        /// opens the menu for it. Setting Handled cancels opening when nothing is selected or the
        /// pointer is at Y 40 or less, which covers the area cm_Loaded also hides.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid currentdatagrid = sender as DataGrid;
            Point ptPosition = Mouse.GetPosition(currentdatagrid);
            DataGridRow dgrItem = TreeHelper.FindPointProperty<DataGridRow>(currentdatagrid, ptPosition);
            DataGridRow dgr = dgrItem;
            if (dgrItem != null)
            {
                dgr.IsSelected = true;
            }
            if (currentdatagrid.SelectedItem == null || ptPosition.Y <= 40)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The query filters only by the current farm code and carries the page index, the sort
        /// field and direction, and the export flag. isSelectClick is cleared even when Send
        /// throws.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            ClassMsg cmMain = new ClassMsg();
            cmMain.cmd = msgCommand.SelectData;
            cmMain.mtype = msgType.SendRequest;
            cmMain.iTargetPageIndex = pageIndex;
            cmMain.msgRltDisplay = false;
            cmMain.displayDisabled = true;
            cmMain.isExport = isExport;
            cmMain.isManualQuery = true;
            cmMain.orderByField = orderByField;
            cmMain.orderDirection = orderDirection;
            cmMain.source = this.GetType().Name;
            cmMain.target = "jnDataServer.Control.Client.BoarPigManager.C_t_semen";
            Dictionary<string, string> dicQryData = new Dictionary<string, string>();
            dicQryData.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmMain.aryList.Add(dicQryData);
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmMain);
            try
            {
                App.tcpClient.Send(bySend, true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
            isSelectClick = false;
        }

        /// <summary>
        /// Goes to page 1 and resets iCurrent to match.
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        /// <summary>
        /// The prefix decrement updates iCurrent before the request, so from page 3 it asks for
        /// page 2; on page 1 nothing is sent.
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent <= 1) return;
            FindData(--iCurrent);
        }

        /// <summary>
        /// On the last page nothing is sent; otherwise iCurrent moves forward first, so page 2 asks
        /// for page 3.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent >= iMaxPageCount) return;
            FindData(++iCurrent);
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        /// <summary>
        /// The selected item's text is converted to the page number; this is skipped while
        /// isSelectClick is false or nothing is selected.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick) return;
            if (cmbPageGoTo.SelectedItem == null) return;
            FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
        }

        /// <summary>
        /// txtName.Tag must hold the name loaded by btEdit_Click. Blank text and an unchanged name
        /// send nothing; otherwise the farm code and new name go to App.checkRepeatData.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbx = sender as TextBox;
            if (tbx.Text.Replace(" ", "") == "" || tbx.Text == tbx.Tag.ToString())
            {
                return;
            }
            ArrayList aryCheck = new ArrayList();
            Dictionary<string, string> dicData = new Dictionary<string, string>();
            dicData.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicData.Add("name", tbx.Text);
            aryCheck.Add(dicData);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig", aryCheck);
        }

        /// <summary>
        /// Shows a row number counted from 1 as the row header, based on each row's position in the
        /// current page.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// The previous row's saved brush is put back first, and then the new row's current brush
        /// is saved before it is painted with the highlight color.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            //鼠标高亮显示DataGrid所在行.
            Point p = e.GetPosition(dgFind);
            DataGridRow dgrItem = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);
            DataGridRow dgr = dgrItem;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgrItem != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }

        }

        /// <summary>
        /// Uses the current position as the row index and column index 2 when looking up the cell
        /// whose shown text gets the order code. The order code is also written into the new row's
        /// orderCode field.
        /// </summary>
        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;//常规新建
            }
            DataGridCell dc = Method.DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);
            if (dc.Content is TextBlock)
            {
                (dc.Content as TextBlock).Text = strOrderCode;
            }
            ((DataRowView)e.NewItem)["orderCode"] = strOrderCode;

        }


        /// <summary>
        /// Any cell this handler is attached to makes its TextBox content read-only once it gets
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
        /// Export asks for page 1 with isExport set, using the current sort field and direction.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }

        /// <summary>
        /// An empty orderByField sends no sort field; initOrderFieldAndOrderDirection puts all
        /// three values back to these starting values.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        /// <summary>
        /// The built-in sort is cancelled, and the column's bound field is sent as the server sort
        /// field. The pending direction is used and then flipped, and it is shared by all columns:
        /// after a reset the first click sorts descending, the next ascending, even on another
        /// column.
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
