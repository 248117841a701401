/*
 * Drives the farrowing-record page. It has a query grid (dgFind) that pages, sorts and exports
 * server results, and an entry grid (dgNew) for entering several new farrowing rows at once. Every
 * server request is a ClassMsg serialized with GetBinaryFormatData and sent over App.tcpClient.
 * Replies come back through the InterNetMessage callbacks, are queued onto the UI thread with
 * Dispatcher.BeginInvoke, and are handed to a C_t_farrowing that receives this page and works on
 * its public fields and methods. Saving has two phases: actionAllCellToServer validates locally
 * and sends a checkBatch request, and the insert is sent by save, which the public
 * exeAllCheckSuccessOper calls on success. Cell errors are kept in dicCellErr, lstIntErr and
 * lstLocalRepeatDicFieldRowIndex, and dgNew.repeatCheckOk is set true only when dicCellErr is
 * empty.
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
using System.Data;
using DataModule;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// PageFarrowing.xaml 的交互逻辑
    /// </summary>
    public partial class PageFarrowing : Page, InterNetMessage
    {
        /// <summary>
        /// Each Handler* delegate type and its mothed* field wrap one reply method below so it can
        /// be passed to Dispatcher.BeginInvoke. The constructor assigns all five, and they must be
        /// set before any Reivce* call arrives, because BeginInvoke rejects a null delegate.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect = null;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert = null;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit = null;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete = null;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// Set in dgNew_CellEditEnding to the cell being sent for a repeat check. It is public and
        /// is not read anywhere else on this page.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Empty table whose schema comes from the M_t_farrowing model at load. It is bound to
        /// dgFind.
        /// </summary>
        public DataTable dtSourceFind;
        /// <summary>
        /// None while editing cells, Insert once a save starts, and Edit when the edit window
        /// opens. Both save and the early exits of actionAllCellToServer set it back to None.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// Copy of the query schema plus the extra total, live and boarEarCode columns, bound to
        /// dgNew. The whole table is sent as one payload on save.
        /// </summary>
        public DataTable dtSourceNew;
        public string curDataGrid;
        public bool blnCheckRlt = false;
        /// <summary>
        /// Pairs of {row index, column index} for cells flagged as errors. It stays null until
        /// assigned from outside this page, which is why actionDicCellErr checks it before removing
        /// a pair whose cell has passed.
        /// </summary>
        public List<int[]> lstIntErr;
        /// <summary>
        /// Keys are DataGridCell objects and the value is always "Err". A non-empty dictionary
        /// blocks saving in checkLocalErr and keeps dgNew.repeatCheckOk false.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Filled by App.localRepeatCheck through ref. Each dictionary maps a field name to a row
        /// index, and actionDicCellErr uses it to keep a server-flagged cell marked while a local
        /// duplicate of it still exists.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Gates cmbPageGoTo_SelectionChanged. FindData sets it to false after every request, and
        /// this page never sets it back to true.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// One-based page count and current page used by the paging buttons. Only iCurrent is
        /// changed on this page.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        /// <summary>
        /// Room key-to-name map for cmbRoomNumber. The combo displays Value, and FindData sends the
        /// selected Key as roomNumber.
        /// </summary>
        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// Headers of the dgNew columns that get the duplicate check. Each header must exist in
        /// dgNew.Columns, because actionAllCellToServer indexes the first match with [0].
        /// </summary>
        private List<string> lstRepeatCheck;
        /// <summary>
        /// The grid column and row of the page's root content, captured on every load. They are
        /// used as span values for the overlay, the edit window and the message box.
        /// </summary>
        int clnCount;
        int rowCount;
        /// <summary>
        /// The row last highlighted by mouse hover, and the background it had before the highlight.
        /// Both are restored on the next mouse move.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        /// <summary>
        /// orderByField and orderDirection are what the next query sends. orderSortColumnDirection
        /// is toggled after each header click, so repeated clicks alternate desc, asc, desc.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        public PageFarrowing()
        {
            this.InitializeComponent();
            this.mothedSelect = new HandlerSelect(Select);
            this.mothedInsert = new HandlerInsert(Insert);
            this.mothedEdit = new HandlerEdit(Edit);
            this.mothedDelete = new HandlerDelete(Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region InterNetMessage 成员
        /// <summary>
        /// These may be called off the UI thread. BeginInvoke queues the matching handler on this
        /// page's dispatcher and returns without waiting, so replies are handled one at a time on
        /// the UI thread.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, new object[] { cmRecv });
        }
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, new object[] { cmRecv });
        }
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, new object[] { cmRecv });
        }
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, new object[] { cmRecv });
        }
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, new object[] { cmRecv });
        }
        #endregion

        #region 接收返回值并显示
        /// <summary>
        /// 命令方法
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            // A fresh C_t_farrowing instance handles each reply and receives this page, so all
            // state carried between replies lives in this page's fields.
            new midaVo.Control.Client.SowPigManager.C_t_farrowing().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.SowPigManager.C_t_farrowing().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.SowPigManager.C_t_farrowing().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.SowPigManager.C_t_farrowing().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.SowPigManager.C_t_farrowing().CheckRepeat(this, cmRecv);
        }
        #endregion
        /// <summary>
        /// The block inside the if runs only when App.addSourceToDic returns true. MaxWindowClient
        /// and the span capture at the end run on every Loaded event.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this))     //初始化一个页面只调用一次
            {
                //权限
                if (App.contextMenuPower(this)) {
                    // The right-click menu is attached to dgFind only when App.contextMenuPower
                    // grants it for this page.
                    LoadContextMenu(dgFind);
                }
                #region DataGrid绑定
                // dgNew gets this page's type name, the same value that every request sends as
                // ClassMsg.source.
                dgNew.sourceClassName = this.GetType().Name;
                //自动生成数据表结构
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.SowPigManager.M_t_farrowing()).Clone();
                //有默认值的栏位
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // New rows start with zero for the secondary counts and the average weight. A row
                // left at this avgCoteWeight of 0 is saved as 1.4, because btnSave_Click replaces
                // any value of 0 or less.
                dtSourceFind.Columns["weakCount"].DefaultValue = "0";
                dtSourceFind.Columns["abnormalCount"].DefaultValue = "0";
                dtSourceFind.Columns["stillbirthCount"].DefaultValue = "0";
                dtSourceFind.Columns["mummyCount"].DefaultValue = "0";
                dtSourceFind.Columns["avgCoteWeight"].DefaultValue = "0";

                // Copy duplicates the schema, including the default values set above, and any
                // rows. The extra display columns added next exist only in the entry table.
                dtSourceNew = dtSourceFind.Copy();
                dtSourceNew.Columns.Add("total");
                dtSourceNew.Columns.Add("live");
                dtSourceNew.Columns.Add("boarEarCode");
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                #endregion
                #region 下拉列表
                //DataGrid下拉列表内容
                List<Dictionary<string, string>> lstDicCbxItemSource = new List<Dictionary<string, string>>();
                    //产仔方式
                Dictionary<string, string> dicFarrowingType = Method.Method.GetAllValueFromType("产仔方式");
                lstDicCbxItemSource.Add(dicFarrowingType);
                    //接产员
                Dictionary<string, string> dicDeliveryMan = Method.Method.getEmployeeNameFromPost(new List<string>() { "deliveryMan" }, false);
                lstDicCbxItemSource.Add(dicDeliveryMan);
                    //仔猪批次编号
                Dictionary<string, string> dicBatchNo = new Dictionary<string, string>();

                // The batch list starts empty. refreshComboBoxSource can replace it later with
                // batches for the current row's room.
                lstDicCbxItemSource.Add(dicBatchNo);

                //重复检测列
                lstRepeatCheck = new List<string>() { "耳号" };
                // These three lists are matched by position with lstDicCbxItemSource. Index 0 is
                // farrowing type, 1 is delivery man and 2 is batch number, so reordering one list
                // means reordering all of them.
                dgNew.setLstCmbCln(new List<string>() { "产仔方式", "接产员", "仔猪批次号" });
                dgNew.setLstCmbClnBind(new List<string>() { "farrowingType", "deliveryMan", "batchNo" });
                dgNew.setComboxItemSource(lstDicCbxItemSource);
                dgNew.setInputCopyPre(new List<string>() { "产仔日期", "出生均重", "仔猪批次号" });
                // Only the columns in lstRepeatCheck take part in the duplicate handling done in
                // dgNew_CellEditEnding.
                dgNew.setDataCheckColumn(lstRepeatCheck);
                //输入限定
                List<string> lstInputColumn = new List<string>() { "耳号", "产仔日期", "产仔方式", "健仔", "出生均重", "仔猪批次号" };
                dgNew.setInputColumn(lstInputColumn);
                dgNew.setLstDateClnBind(new List<string>() { "farrowingDate" });
                dgNew.setInputClnNumber(new List<string>() { "健仔", "弱仔", "畸形", "死胎", "木乃伊" });
                dgNew.setInputClnNumber(new List<string>() { "出生均重" });
                dgNew.setReadOnlyColumn(new List<string>() { "栋舍" });
                //以上的泛型List注意地址引用的问题，clear后再循环要new new new       
                dicCmbSource = Method.Method.getYardNameFromType(new List<string>() { "cz" }, true);
                cmbRoomNumber.ItemsSource = dicCmbSource;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";

                dgNew.setToUperColumn(new List<string>() { "耳号" });
                #endregion
            }
            CtrlsOper.MaxWindowClient(this);
            //资源释放之前的值
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        /// <summary>
        /// 耳号与栋舍联动赋值（该方法不解决行号定位问题）
        /// </summary>
        public void refreshComboBoxSource()
        {
            // A CurrentPosition below zero means there is no current item, so nothing is
            // refreshed.
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }
            string roomName = new CtrlsOper().GetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.Items.CurrentItem), 12);
            string roomNumber =Method.Method.getRoomNumberFromName(roomName);
            //接产员
            Dictionary<string, string> dicDeliveryMan = Method.Method.getEmployeeNameFromPost(new List<string>() { "deliveryMan" }, false);
            //批次号
            Dictionary<string, string> dicBatchNo = new Dictionary<string, string>();
            // An empty room number leaves the batch list empty, so the batchNo combo is cleared
            // for that row.
            if (roomNumber != "")
            {
                // Keeps batches with status 未结算, batchType "zz" and the same room, ordered by
                // createTime ascending. Distinct drops repeated batchNo pairs before ToDictionary,
                // which would throw on a repeated key; for example, rows B1, B1, B2 give the keys
                // B1 and B2.
                dicBatchNo = (from d in App.dt_t_batchHistory.AsEnumerable().OrderBy((aa) => DateTime.Parse(aa.Field<string>("createTime")))
                              where d.Field<string>("status") == "未结算" && d.Field<string>("roomNumber") == roomNumber && d.Field<string>("batchType") == "zz"
                              select new { _value = d.Field<string>("batchNo"), _name = d.Field<string>("batchNo") }).Distinct().
                              ToDictionary(k => k._value, v => v._name);
            }
            dgNew.resetComboxItemSource("deliveryMan", dicDeliveryMan);
            dgNew.resetComboxItemSource("batchNo", dicBatchNo);
        }

        //menu点击事件
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            #region 切换
            // The button's text is the only mode state. "录入" opens the entry panel and relabels
            // the button "返回", and any other text returns to the query panel. Rebinding dgNew
            // keeps rows already entered in dtSourceNew.
            if (btnNew.Content.ToString() == "录入")
            {
                this.curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                this.curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = "录入";
            }
            #endregion
        }
        /// <summary>
        /// Always shows the query panel, resets sorting to the default, and requests page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            this.curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";
            initOrderFieldAndOrderDirection();
            this.FindData(1);
        }

        /// <summary>
        /// 初始化排序字段和排序方向
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            // An empty orderByField sends no sort field, and the next header click starts from
            // desc.
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Before validation, every row whose avgCoteWeight is empty, not a number, zero or
            // negative gets 1.4 in the table. For example, "" fails Decimal.Parse so tmpDecimal
            // stays 0 and the row gets 1.4, "-2" also becomes 1.4, and "1.2" is kept.
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                string temp = dtSourceNew.Rows[i]["avgCoteWeight"].ToString();//默认数据库里number类型会有默认值的，平台解析时xml会取到
                decimal tmpDecimal = 0;
                try
                {
                    tmpDecimal = Decimal.Parse(temp);
                }
                catch (Exception)
                {
                }
                if (tmpDecimal <=0 )
                {
                    new CtrlsOper().SetDataGridCellText(dgNew, App.getDataGridCurItemIndex(dgNew), 10, "1.4");
                    dtSourceNew.Rows[i]["avgCoteWeight"] = 1.4;
                }
            }
                //验证
            bool isLocalErrFree = checkLocalErr();
            if (!isLocalErrFree)
            {
                return;
            }
            else
            {
                // Insert marks a save in progress. Nothing is inserted yet; actionAllCellToServer
                // only sends the server-side check.
                OperMode = DataOperMode.Insert;
                actionAllCellToServer();
            }
        }

        /// <summary>
        /// 验证，先验证字段
        /// </summary>
        private Boolean checkLocalErr()
        {
            // Any entry in dicCellErr fails the check, and the message always refers to duplicate
            // ear codes, whichever cell is in the dictionary.
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("录入耳号不能重复！");
                return false;
            }
            // A non-empty return from checkAllData is shown as the name of a missing required
            // item.
            string empty = dgNew.checkAllData();
            if (empty != "")
            {
                MessageBox.Show("\"" + empty + "\"是必填项！");
                return false;
            }
            return true;
        }
        private void actionAllCellToServer()
        {
            // With no rows, nothing is sent: the mode returns to None and new rows can be added
            // again.
            if (dtSourceNew.Rows.Count == 0)
            {  OperMode = DataOperMode.None;
            dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            #region 整数类型检测
            // Each count column that is not empty must pass Method.IsInteger. The first failing
            // cell stops the save and reports a 1-based row number, so row index 1 reports 第 2 行.
            // Empty cells pass here.
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                //判断健弱畸死木乃伊是不是数字
                if (dtSourceNew.Rows[i]["healthCount"].ToString() != "")
                {
                    if (!Method.Method.IsInteger(dtSourceNew.Rows[i]["healthCount"].ToString()))
                    {OperMode = DataOperMode.None;
                    dgNew.CanUserAddRows = true;
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行"+"'健仔'数字不是整数！");
                        return;
                    }
                }
                if (dtSourceNew.Rows[i]["weakCount"].ToString() != "")
                {
                    if (!Method.Method.IsInteger(dtSourceNew.Rows[i]["weakCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        dgNew.CanUserAddRows = true;
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行" + "'弱仔'数字不是整数！");
                        return;
                    }
                }
                if (dtSourceNew.Rows[i]["abnormalCount"].ToString() != "")
                {
                    if (!Method.Method.IsInteger(dtSourceNew.Rows[i]["abnormalCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        dgNew.CanUserAddRows = true;
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行" + "'畸形'数字不是整数！");
                        return;
                    }
                }
                if (dtSourceNew.Rows[i]["stillbirthCount"].ToString() != "")
                {
                    if (!Method.Method.IsInteger(dtSourceNew.Rows[i]["stillbirthCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        dgNew.CanUserAddRows = true;
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行" + "'死胎'数字不是整数！");
                        return;
                    }
                }
                if (dtSourceNew.Rows[i]["mummyCount"].ToString() != "")
                {
                    if (!Method.Method.IsInteger(dtSourceNew.Rows[i]["mummyCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        dgNew.CanUserAddRows = true;
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行" + "'木乃伊'数字不是整数！");
                        return;
                    }
                }
            }
            #endregion
            #region 服务器端批次时间验证
            // lstCheckColumnIndex gets the DisplayIndex of the first column whose header matches
            // each repeat-check entry.
            ArrayList aryList = new ArrayList();
            List<int> lstCheckColumnIndex = new List<int>();
            for (int i = 0; i < lstRepeatCheck.Count; i++)//只有1个
            {
                lstCheckColumnIndex.Add(dgNew.Columns.Where((c) => c.Header.ToString() == lstRepeatCheck[i]).Select((c) => c.DisplayIndex).ToList()[0]);
            }
            // The entire entry table is the single item of the payload.
            aryList.Add(dtSourceNew);
            /****************************************************************服务器端批次安排时间验证******************************************************************/
            ClassMsg cm1 = new ClassMsg();
            // checkBatch asks the farrowing controller to validate the batch only. The insert is
            // sent later by save, and the loading box opened below is closed at once if sending
            // throws.
            cm1.methodName = "checkBatch";
            cm1.cmd = msgCommand.InsertData;
            cm1.mtype = msgType.SendRequest;
            cm1.source = this.GetType().Name;
            cm1.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";
            cm1.aryList = aryList;
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm1);
            try
            {
                operMessageBox(true, "数据正在保存中...");
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                operMessageBox(false, "");

                MessageBox.Show(ex.Message);
            }
            #endregion
        }
        /// <summary>
        /// Sends the same dtSourceNew as InsertData with no methodName, unlike the checkBatch
        /// request. The mode returns to None before sending. exeAllCheckSuccessOper calls it when
        /// the check succeeds.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;
            ClassMsg cm = new ClassMsg();
            cm.cmd =msgCommand.InsertData;
            cm.mtype =msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";
            cm.aryList.Add(dtSourceNew);
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                operMessageBox(false, "");
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="lstInt">int[0] 行index; int[1] 列号; </param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] row_column = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, row_column[0], row_column[1]);
                    actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// 验证错误或通过后，对错误字典数据的添加或移除
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Holds the dicCellErr entries whose key Equals this cell, so its count is 0 or 1 and
            // tells whether the cell is already registered.
            Dictionary<object, string> dic22 = dicCellErr.Where((c) => c.Key.Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                // Marking any error clears repeatCheckOk at once, whatever else is in the
                // dictionary.
                this.dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));

                if (isFromServerRltExc)
                {
                    // This Tag lets other code tell server-flagged cells from locally flagged
                    // ones.
                    dgc.Tag = "FromServerRltExc";
                }
                if (dic22.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                // On a pass, the first pair in lstIntErr that matches this cell's row and column
                // is removed.
                if (lstIntErr != null)
                {
                    int[] rowColumnIndex = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], rowColumnIndex))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }

                }
                // Clearing a server-flagged cell only unmarks it when
                // lstLocalRepeatDicFieldRowIndex has no entry for its field and row, so a
                // remaining local duplicate keeps it red. A local clear always unmarks it.
                if (dic22.Count != 0)
                {
                    //验证未通过但是验证已通过
                    if (isFromServerRltExc)
                    {
                        int iRowIndex = this.dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        // The field name comes from the column's binding path, which assumes the
                        // cell sits in a DataGridTextColumn.
                        string field = ((dgc.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                        var tt = lstLocalRepeatDicFieldRowIndex.Where((c) => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (tt.Count() == 0)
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
                // repeatCheckOk returns to true only when no error cell remains.
                if (dicCellErr.Count == 0)
                {
                    this.dgNew.repeatCheckOk = true;
                }
            }
        }
        /// <summary>
        /// CellEditEnding:结束编辑(无论编辑有没有修改数据 DataGridCellEditEndingEventArgs 参数e能拿到编辑框的值,但无法拿到datagrid绑定的datasorce的列字段名)
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Any cell edit leaves insert mode, so a save must start again from btnSave_Click.
            OperMode = DataOperMode.None;

            // Editing any count column re-reads all five counts from the row, and unparsable
            // values count as 0. Total and live are written to display columns 15 and 16 and to
            // totalCount and liveCount. For example, 10, 2, 1, 1 and "" give a total of 14 and a
            // live count of 13.
            if (e.Column.Header.ToString() == "健仔" || e.Column.Header.ToString() == "弱仔" ||
            e.Column.Header.ToString() == "畸形" || e.Column.Header.ToString() == "死胎" ||
            e.Column.Header.ToString() == "木乃伊")
            {
                string healthCount= dgNew.getCellValueFromBindField("healthCount");
                string weakCount= dgNew.getCellValueFromBindField("weakCount");
                string abnormalCount= dgNew.getCellValueFromBindField("abnormalCount");
                string stillbirthCount=dgNew.getCellValueFromBindField("stillbirthCount");
                string mummyCount= dgNew.getCellValueFromBindField("mummyCount");
                int healthCount_i = 0;
                int weakCount_i = 0;
                int abnormalCount_i = 0;
                int stillbirthCount_i = 0;
                int mummyCount_i = 0;
                int totalBorn = 0;
                int liveBorn = 0;
                try
                {
                    healthCount_i = int.Parse(healthCount);
                }
                catch (Exception)
                {
                }
                try
                {
                    weakCount_i = int.Parse(weakCount);
                }
                catch (Exception)
                {
                }
                try
                {
                    abnormalCount_i = int.Parse(abnormalCount);
                }
                catch (Exception)
                {
                }
                try
                {
                    stillbirthCount_i = int.Parse(stillbirthCount);
                }
                catch (Exception)
                {
                }
                try
                {
                    mummyCount_i = int.Parse(mummyCount);
                }
                catch (Exception)
                {
                }
                totalBorn = healthCount_i + weakCount_i + abnormalCount_i + stillbirthCount_i + mummyCount_i;
                liveBorn = healthCount_i + weakCount_i + abnormalCount_i;
                new CtrlsOper().SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentCell.Item), 15, totalBorn.ToString());
                new CtrlsOper().SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentCell.Item), 16, liveBorn.ToString());
                DataRowView drvBorn = e.Row.Item as DataRowView;
                drvBorn["totalCount"] = totalBorn.ToString();
                drvBorn["liveCount"] = liveBorn.ToString();
                // Count columns return here, so they never reach the repeat or ear-code checks.
                return;
            }

            // Column 10 holds 出生均重. A value of 0 or less, or one that cannot be parsed, is
            // replaced by 1.4 in the cell only, and the method then falls through to the header
            // filter below.
            if (e.Column.Header.ToString() == "出生均重")
            {
                string temp = new CtrlsOper().GetDataGridCellText(dgNew, App.getDataGridCurItemIndex(dgNew), 10);//默认数据库里number类型会有默认值的，平台解析时xml会取到

                decimal tmpDecimal = 0;
                try
                {
                    tmpDecimal = Decimal.Parse(temp);
                }
                catch (Exception)
                {
                }
                if (tmpDecimal<=0)
                {
                    new CtrlsOper().SetDataGridCellText(dgNew, App.getDataGridCurItemIndex(dgNew), 10, "1.4");
                }
            }
            // Only headers listed in lstRepeatCheck go further, which currently means only 耳号.
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)//需要重复验证的列  
            {
                //不处理
                return;
            }
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string field = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string txtValue = (e.EditingElement as TextBox).Text;
            // Blank or all-space values are neither checked locally nor sent to the server.
            if (txtValue.Replace(" ", "") == "")
            {
                return;
            }
            this.dgCurChkCell = dgc;
            // localRepeatCheck compares the cell against dtSourceNew and updates both error
            // collections through ref. A false result means a duplicate exists in the table.
            if (!App.localRepeatCheck(dgc, this.dtSourceNew, this.dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                this.dgNew.repeatCheckOk = false;
            }

            // Each ear code is also sent to the sow-pig controller as checkEarCode, with the
            // result message suppressed. The reply returns through this page's InterNetMessage
            // callbacks.
            if (e.Column.Header.ToString() == "耳号")
            {
                ClassMsg cm1 = new ClassMsg();
                cm1.cmd =msgCommand.SelectData;
                cm1.mtype =msgType.SendRequest;
                cm1.msgRltDisplay = false;
                cm1.displayDisabled = true;
                cm1.methodName = "checkEarCode";
                cm1.source = this.GetType().Name;
                cm1.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
                /*************************************体现位置：编辑单元格完成***********************************/
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("earCode", txtValue);
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cm1.aryList.Add(dic);
                byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm1);
                try
                {
                    App.tcpClient.Send(data);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }


        //DataGridRow更改事件
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // NamedObject is the type of the grid's new-item placeholder row, which carries no
            // data.
            if (e.Row.Item.GetType().Name == "NamedObject")
            {
                return;
            }
            //单元格验证
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgc = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgc.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, this.dtSourceNew, this.dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }
            if (dicCellErr.Count == 0)
            {
                this.dgNew.repeatCheckOk = true;
            }
        }

        #region 修改 与 删除
        /// <summary>
        /// Hides the overlay and edit window that btEdit_Click shows.
        /// </summary>
        public void finishEdit()
        {
            this.spBG.Visibility = System.Windows.Visibility.Hidden;
            this.bdEditWindow.Visibility = System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// 加载右击弹出菜单，需要再页面加载的时候去执行
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // The Tag keeps the target grid so cm_Loaded can reach it from the sender. MouseMove
            // and Loaded must be hooked because the item styling and visibility are decided there.
            ContextMenu dgCM = new ContextMenu();
            dgCM.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            dgCM.Tag = dataGrid;
            dgCM.MouseMove += cm_MouseMove;  //添加鼠标移动事件，判断是否离开了menu区域

            MenuItem mdEdit = new MenuItem();
            mdEdit.Header = "编辑";
            mdEdit.FontSize = 15;
            mdEdit.Icon = new Image() { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            mdEdit.Click += new RoutedEventHandler(btEdit_Click);

            MenuItem mdDel = new MenuItem();
            mdDel.Header = "删除";
            mdDel.FontSize = 15;
            mdDel.Icon = new Image() { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            mdDel.Click += new RoutedEventHandler(btDel_Click);
            dgCM.Items.Add(mdDel);
            //权限
            App.contextMenuPower(this, dgCM);

            dataGrid.ContextMenu = dgCM;
            dgCM.Loaded += cm_Loaded;//加载时判断是否禁用,否则第一次加载不会被禁用
        }
        void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point ms = Mouse.GetPosition(cm);
            // Outside the menu bounds, the first item's icon is hidden and it gets the out-of-menu
            // colour. Strictly inside, it shows the icon and the in-menu colour. A point exactly
            // on an edge, where X or Y equals 0 or the size, matches neither branch and changes
            // nothing.
            if ((ms.X > cm.Width || ms.X < 0) || (ms.Y > cm.Height || ms.Y < 0))
            {
                MenuItem menuItem1 = cm.Items[0] as MenuItem;
                Image img1 = menuItem1.Icon as Image;
                img1.Visibility = Visibility.Hidden;
                menuItem1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (ms.X < cm.Width && ms.X > 0 && ms.Y < cm.Height && ms.Y > 0)
            {
                MenuItem menuItem1 = cm.Items[0] as MenuItem;
                Image img1 = menuItem1.Icon as Image;
                img1.Visibility = Visibility.Visible;
                menuItem1.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// 在加载的时候对表格内容做判断
        /// </summary>
        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            //通过ContextMenu的tag属性拿到datagrid
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;

            // When the menu loads, every item is hidden if no row is selected or the mouse is at Y
            // 27 or less within the grid, and shown otherwise.
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                //用循环考虑到menu有较多的项数，遍历
                MenuItem menItem = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point ms = Mouse.GetPosition(dataGrid);//只有在datagrid的控制范围内才会有值，鼠标在该区域
                //判断粒度为格子可以判断有无数据，而非具体哪个格子
                //判断选中的东西
                if (dataGrid.SelectedItem == null || ms.Y <= 27)
                {
                    menItem.Visibility = Visibility.Hidden;
                }
                else
                {
                    menItem.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 右击时选中鼠标所在行，无选中数据或在表头时不弹出菜单
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The row under the pointer is selected before the test, so a right-click on an
            // unselected row still acts on it. Setting Handled stops the menu from opening when Y
            // is 40 or less.
            DataGrid dataGrid = sender as DataGrid;
            Point ms = Mouse.GetPosition(dataGrid);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, ms);
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }
            if (dataGrid.SelectedItem == null || ms.Y <= 40)
            {
                e.Handled = true;
            }
        }

        //右击弹出菜单，点击事件
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            //拿到右击的行号
            DataRow tmpDataRow= (dgFind.SelectedItem as DataRowView).Row;
            // Only an explicit Yes continues. The request carries id, earCode and farmCode, and
            // dgFind itself is not changed here.
            if (MessageBox.Show("确定删除耳号 " + tmpDataRow["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }
            ClassMsg cm1 = new ClassMsg();
            cm1.cmd = msgCommand.DeleteData;
            cm1.mtype = msgType.SendRequest;
            cm1.source = this.GetType().Name;
            cm1.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";

            /*************************************体现位置：menu点击事件***********************************/
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", tmpDataRow["id"].ToString());
            dic.Add("earCode", tmpDataRow["earCode"].ToString());
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
   
            cm1.aryList.Add(dic);
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm1);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Copies the selected row into a one-row clone to read its id. It shows a black
            // overlay and the edit window spanning clnCount by rowCount cells; for example,
            // captured values 3 and 2 make both cover 3 columns and 2 rows. The id is kept in
            // bdEditWindow.Tag for btnUpdate_Click.
            this.OperMode = DataOperMode.Edit;
            /*************************************体现位置：Edit编辑***********************************/

            DataTable dt = new DataTable();
            dt = (dgFind.ItemsSource as DataView).Table.Clone();
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            dt.ImportRow(dr);
            this.spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            this.spBG.Visibility = System.Windows.Visibility.Visible;
            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            this.bdEditWindow.Visibility = System.Windows.Visibility.Visible;
            this.bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
        }
        /// <summary>
        /// Every call pushes the message, overlay and span values onto bdMessageBox before opening
        /// or closing it. Callers close it with an empty message.
        /// </summary>
        public void operMessageBox(bool isOpen,string msg="")
        {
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
        /// <summary>
        /// On true, the box text changes and save sends the insert. On false, the box stays open
        /// with the failure text and nothing is sent.
        /// </summary>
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

        #region 修改
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            //验证
            ToggleButton btn = sender as ToggleButton;
            // A non-null Tag on the clicked toggle button blocks the update. Otherwise only the id
            // stored in bdEditWindow.Tag is sent.
            if (btn.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            #region update
            ClassMsg cm1 = new ClassMsg();
            cm1.cmd = msgCommand.EditData;
            cm1.mtype = msgType.SendRequest;
            cm1.source = this.GetType().Name;
            cm1.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", bdEditWindow.Tag.ToString());
            cm1.aryList.Add(dic);
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm1);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            #endregion
        }
        #endregion
        #endregion

        #region 鼠标滑过事件，悬浮选中行颜色修改
        /// <summary>
        /// Restores the previous row's saved brush, then highlights the row under the pointer. When
        /// the pointer is not over a row, dgr is null, so the last row is restored and nothing new
        /// is highlighted.
        /// </summary>
        private void dgFind_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //鼠标离开，之前选择的颜色修改回去
            Point ms = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, ms);
            if (dgrPre != null)//离开或在外围变成原来的颜色
            {
                dgrPre.Background = scb;
            }
            //鼠标上悬颜色文字颜色修改回去
            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }
        #endregion
        #region 时间选择事件
        /// <summary>
        /// Ignores the event when there is no current column, on the placeholder row, or when the
        /// item is not in the list. For 产仔日期, a row with an ear code in column 2 and a chosen date
        /// sends checkDateByEarCode with the date formatted yyyy-MM-dd.
        /// </summary>
        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            if (dgNew.CurrentColumn == null || dgNew.CurrentCell.Item.GetType().Name == "NamedObject" || dgNew.Items.IndexOf(dgNew.CurrentItem) == -1)
            {
                return;
            }
            if (dgNew.CurrentColumn.Header.ToString() == "产仔日期")
            {
                DatePicker dp = sender as DatePicker;
                string earCode = new CtrlsOper().GetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 2);
                if (earCode == "")
                {
                    return;
                }
                if (!dp.SelectedDate.HasValue)
                {
                    return;
                }
                string checkDate = dp.SelectedDate.Value.ToString("yyyy-MM-dd");
            ClassMsg cm1 = new ClassMsg();
            cm1.cmd = msgCommand.SelectData;
                cm1.mtype = msgType.SendRequest;
                cm1.msgRltDisplay = false;
                cm1.displayDisabled = true;
                cm1.methodName = "checkDateByEarCode";
                cm1.source = this.GetType().Name;
                cm1.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
                /*************************************体现位置：编辑单元格完成***********************************/
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("earCode", earCode);
                dic.Add("checkDate", checkDate);
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cm1.aryList.Add(dic);
                byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm1);
                try
                {
                    App.tcpClient.Send(data);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion

        /// <summary>
        /// A focused cell whose content is a TextBox becomes read-only, and other cell content is
        /// left alone.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dataGridCell = sender as DataGridCell;
            if (dataGridCell.Content is TextBox)
                (dataGridCell.Content as TextBox).IsReadOnly = true;
        }

        /// <summary>
        /// Uses the same filters and current sort as a normal query, starting at page 1 with
        /// isExport set.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            this.FindData(1, true);
        }

        /// <summary>
        /// Handled cancels the grid's own sort, so rows are ordered only by the server. The stored
        /// direction is sent and then toggled, so clicks go desc, asc, desc even when the clicked
        /// column changes. The binding path of the DataGridTextColumn gives the field name.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;

            orderDirection = orderSortColumnDirection;

            orderByField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
            this.FindData(1);
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }
        }

        /// <summary>
        /// Applies the same replacement with 1.4 to column 10 of the current row when Enter is
        /// pressed, and always returns true.
        /// </summary>
        private bool dgNew_EnterEvent(object sender, System.Windows.Input.KeyEventArgs e)
        {
            string temp = new CtrlsOper().GetDataGridCellText(dgNew, App.getDataGridCurItemIndex(dgNew), 10);//默认数据库里number类型会有默认值的，平台解析时xml会取到

            decimal tmpDecimal = 0;
            try
            {
                tmpDecimal = Decimal.Parse(temp);
            }
            catch (Exception)
            {
            }
            if (tmpDecimal <= 0)
            {
                new CtrlsOper().SetDataGridCellText(dgNew, App.getDataGridCurItemIndex(dgNew), 10, "1.4");
            }
            return true;
        }

        #region 分页事件
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // iCurrent moves before the request is sent, so it changes even if sending fails.
            // Previous and Next stay within 1 and iMaxPageCount.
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

        /// <summary>
        /// Jumps to the stored iMaxPageCount, which this page does not recompute.
        /// </summary>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        /// <summary>
        /// The selected item's text is parsed as the target page number, but only while
        /// isSelectClick is true.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick) return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32((cmbPageGoTo.SelectedItem.ToString())));
            }
        }

        /// <summary>
        /// 从DataTable获取DataGrid的行号
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The row header shows the 1-based position of the row within the loaded items.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion


        #region 数据库部分

        /// <summary>
        /// Builds a findListByCondition query with the page index, sort, export flag and filters,
        /// sending "" for any empty filter. farmCode comes from the first row of App.dt_PigFarm, as
        /// in every request on this page.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            ClassMsg cm1 = new ClassMsg();
            cm1.cmd =msgCommand.SelectData;
            cm1.mtype =msgType.SendRequest;
            cm1.iTargetPageIndex = pageIndex;
        cm1.msgRltDisplay = false;
            cm1.displayDisabled = true;
            cm1.isExport = isExport;
            cm1.isManualQuery = true;
            cm1.source = this.GetType().Name;
            cm1.methodName = "findListByCondition";
            cm1.orderByField = orderByField;
            cm1.orderDirection = orderDirection;
            cm1.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";
            /*************************************体现位置：查询点击事件***********************************/
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("earCode", txtEarCode.Text);
            dic.Add("boarEarCode", txtBoarEarCode.Text);
            dic.Add("parity", txtParity.Text);
            // SelectedValue is the room Key because SelectedValuePath was set to "Key" at load.
            dic.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            dic.Add("batchNo", txtBatchNo.Text);
            dic.Add("startFarrowingDate", dpStartFarrowingDate.SelectedDate == null ? "" : dpStartFarrowingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("endFarrowingDate", dpEndFarrowingDate.SelectedDate == null ? "" : dpEndFarrowingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm1.aryList.Add(dic);
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm1);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Runs whether or not sending succeeded, so the page-jump combo stays inactive after
            // any query.
            isSelectClick = false;
        }

        #endregion
    }
}
