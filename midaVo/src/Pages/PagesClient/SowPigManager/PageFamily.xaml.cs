/*
 * Drives a WPF screen for querying farrowing records, opening an overlay for one record,
 * generating piglet rows for it, checking the litter counts and sending the result. Each button
 * handler builds a ClassMsg carrying a command, a server method name, a target and a dictionary or
 * tables as aryList, serializes it with GetBinaryFormatData and sends it through App.tcpClient.
 * Incoming messages enter through the Reivce methods, which queue Select, Insert or Delete on the
 * UI thread, and those hand the whole page to a new C_t_family. The handlers share page state: the
 * dgFind table, pFlagRowNum, dtSourceNew, tempTable, sowRow, selectFlag and the sort fields.
 * Page_Loaded must run first, because it fixes the overlay spans and the table schemas that the
 * later handlers read.
 */
using midaVo.CustomControl;
using midaVo.Method;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client;
using DataModule.Model.Client.SowPigManager;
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
using midaVo.Control.Client.SowPigManager;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// PageFamily.xaml 的交互逻辑
    /// </summary>
    public partial class PageFamily : Page, InterNetMessage
    {
        /*自定义方法委托   开始*/
        //查询方法
        public delegate void HandlerSelect(ClassMsg cmRecv);
        //插入方法
        public delegate void HandlerInsert(ClassMsg cmRecv);
        //修改方法
        public delegate void HandlerEdit(ClassMsg cmRecv);
        //删除方法
        public delegate void HandlerDelete(ClassMsg cmRecv);
        //查重方法
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Each delegate is bound once in the constructor and then passed to
        /// Dispatcher.BeginInvoke, so the matching handler method runs on the page's UI thread.
        /// </summary>
        public HandlerSelect mothedSelect;          //查询方法
        public HandlerInsert mothedInsert;          //插入方法
        public HandlerEdit mothedEdit;              //更新方法
        public HandlerDelete mothedDelete;          //删除方法
        public HandlerCheckRepeat mothedCheckRepeat;//查重方法
        /*自定义方法委托   结束*/

        //当前操作数据类型
        public DataOperMode OperMode = DataOperMode.None;
        //当前grid选中格
        public DataGridCell dgCurChkCell = null;
        //service端返回的查验结果，true成功，false失败
        public Boolean blnCheckRlt = false;
        //文件夹检查时返回的错误结果
        public Dictionary<Object, string> dicCellErr = new Dictionary<object, string>();
        //datatable类型数据源
        public System.Data.DataTable dtSourceFind;
        /// <summary>
        /// Holds the single farrowing record that the overlay shows; test and btnView_Click replace
        /// it, and actionAllCellToServer checks its count columns.
        /// </summary>
        public System.Data.DataTable dtSourceNew;
        //当前grid名称  dgFind  dgNew
        public string curDataGrid;
        //异奶单双行错误格记录
        //第一个数组[]表示全部记录，第二个数组[n]表示一条记录，第三个[m]表示该条记录的n列
        public List<int[]> lstIntErr = null;
        //重复项xml
        private List<string> lstRepeatCheck;
        //局部重复项检查
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        //遮罩层跨越的列数和行数
        private int clnCount;
        /// <summary>
        /// Together with clnCount, this is read from the root Grid's own Grid.Row and Grid.Column
        /// in Page_Loaded and then used as the span for spBG, bdEditWindow and the message box;
        /// before Page_Loaded both are zero.
        /// </summary>
        private int rowCount;
        /*数据查询  部分  开始*/
        /// <summary>
        /// 查询时用的标识，避免与点击数据库自动提交搞混
        /// </summary>
        public Boolean isSelectClick = true;
        // 控制page按钮的使用状况       
        public int iMaxPageCount = 1;
        /// <summary>
        /// The 1-based page number the paging buttons last requested; in this file iMaxPageCount is
        /// only read, as the upper bound for btnNext and btnLast.
        /// </summary>
        public int iCurrent = 1;
        /*下拉菜单   开始*/
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();        
        /*下拉菜单   结束*/
        //当前查询类型  selectOne  selectTwo
        public string selectFlag = "";
        /*数据查询  部分  结束*/

        /// <summary>
        /// 初始化页面
        /// </summary>
        public PageFamily()
        {
            // The named controls exist only after InitializeComponent, so the delegates are bound
            // after it.
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// 调用查询方法
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the call on the page's dispatcher and returns at once, so Select
            // runs later on the UI thread, where it may touch controls; the other Reivce methods
            // work the same way.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        /// <summary>
        /// 调用新增方法
        /// </summary>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        /// <summary>
        /// 调用修改方法
        /// </summary>
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        /// <summary>
        /// 调用删除方法
        /// </summary>
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        /// <summary>
        /// 调用查重方法
        /// </summary>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            // A fresh C_t_family is made for each message and given this page, so it can work on
            // the page's public fields and controls; no instance is kept between messages.
            new C_t_family().Select(this, cmRecv);
        }

        /// <summary>
        /// 执行新增
        /// </summary>
        public void Insert(ClassMsg cmRecv)
        {
            // Same pattern as Select: the page is handed to a new C_t_family, which works on it.
            new C_t_family().Insert(this, cmRecv);
        }

        /// <summary>
        /// 执行修改
        /// </summary>
        public void Edit(ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 执行删除
        /// </summary>
        public void Delete(ClassMsg cmRecv)
        {
            // Same pattern as Select, for a delete message.
            new C_t_family().Delete(this, cmRecv);
        }
        /// <summary>
        /// 查重检查结果
        /// </summary>
        public void CheckRepeat(ClassMsg cmRecv)
        {
        }

        //Page加载时的相应事件
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The setup block runs only when App.addSourceToDic returns true; the frozen columns,
            // window sizing and overlay spans below run in either case.
            if (App.addSourceToDic((Page)this, false))
            {
                // The context menu is attached to dgFind only when App.contextMenuPower allows it
                // for this page.
                if (App.contextMenuPower(this))
                    LoadContextMenu(dgFind);
                //保存不允许新增
                dgFindSelected.allowNewRow = false;
                // Both overlay grids show one existing farrowing record, so users may not add rows
                // to them.
                dgFindSelectedTwo.allowNewRow = false;
                dgNew.sourceClassName = this.GetType().Name;  //用于单元格值替换，重复项判断
                //保存属性
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.SowPigManager.M_t_farrowing()).Clone();
                // dtSourceFind is an empty copy of the M_t_farrowing table schema, and these
                // defaults make any new row start with the first farm's farmCode and zero counts;
                // App.dt_PigFarm must have at least one row or Rows[0] fails.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["weakCount"].DefaultValue = "0";
                dtSourceFind.Columns["abnormalCount"].DefaultValue = "0";
                dtSourceFind.Columns["stillbirthCount"].DefaultValue = "0";
                dtSourceFind.Columns["mummyCount"].DefaultValue = "0";
                dtSourceFind.Columns["avgCoteWeight"].DefaultValue = "0";
                // dgFind stays empty until a query result is loaded into this table or its source
                // is replaced.
                dgFind.ItemsSource = this.dtSourceFind.DefaultView;
                // tempTable starts as the empty piglet schema, and dgNew shows that same table, so
                // btnAdd_Click first sees zero rows.
                tempTable = CreateTable();
                dgNew.ItemsSource = tempTable.DefaultView;
                // The repeat-check list holds one entry, 耳号 (ear number).
                lstRepeatCheck = new List<string>() { "耳号" };
                // 建立查询条件下拉菜单的权限
                dicCmbSource = midaVo.Method.Method.getYardNameFromType(new List<string>() { "cz" }, true);
                // The combo shows each dictionary Value and returns the Key as SelectedValue,
                // which FindData and FindDataForFarrow send as roomNumber.
                cmbRoomNumber.ItemsSource = dicCmbSource;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";
            }
            // Only the last of these three assignments has effect, so dgFind ends with three
            // frozen columns.
            dgFind.FrozenColumnCount = 1;
            dgFind.FrozenColumnCount = 2;
            dgFind.FrozenColumnCount = 3;
            CtrlsOper.MaxWindowClient(this);

            // The page's Content must be a Grid; these read the attached column and row values of
            // that root Grid, not its counts of columns or rows.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        //查询按钮
        private void btnFindTwo_Click(object sender, RoutedEventArgs e)
        {
            // selectTwo sends later paging clicks to FindDataForFarrow; unlike btnFind_Click, the
            // sort fields are not reset, so any earlier header sort is sent again.
            selectFlag = "selectTwo";
            FindDataForFarrow(1);
            dgFindTwo.Visibility = Visibility.Visible;
            dgFind.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// 查询按钮动作
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // selectOne sends paging clicks to FindData, and the sort fields are reset before page
            // 1 is requested.
            selectFlag = "selectOne";
            dpSelect.Visibility = System.Windows.Visibility.Visible;
            initOrderFieldAndOrderDirection();
            FindData(1);
        }

        /// <summary>
        /// 执行查询操作
        /// </summary>
        /// <param name="pageIndex">目标页号</param>
        /// <param name="isExport">是否为数据导出</param>
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Builds a findListByCondition request for one page; each filter that is not set goes
            // as an empty string, so with only ear code "A1" entered the dictionary holds earCode
            // "A1" and empty roomNumber, batchNo and both dates.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            //数据导出相关
            cmSend.isExport = isExport;//是否数据导出
            cmSend.isManualQuery = true;//是否手动点击查询
            //束句相关                
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "findListByCondition";
            //排序相关
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_family";
            Dictionary<string, string> dicCmd = new Dictionary<string, string>();
            dicCmd.Add("earCode", txtEarCode.Text);
            dicCmd.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            dicCmd.Add("batchNo", txtBatchNo.Text);
            // Dates go as yyyy-MM-dd text; a cleared date picker sends an empty string, not a
            // minimum date.
            dicCmd.Add("startFarrowingDate", !dpStartFarrowingDate.SelectedDate.HasValue ? "" : dpStartFarrowingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dicCmd.Add("endFarrowingDate", !dpEndFarrowingDate.SelectedDate.HasValue ? "" : dpEndFarrowingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));

            // The farm filter is always the farmCode of the first row of App.dt_PigFarm.
            dicCmd.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            cmSend.aryList.Add(dicCmd);

            // A send failure is only shown in a message box; the flag below is still cleared.
            Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(btSendData, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            // The page-jump combo sends a query only while this flag is true, and this file never
            // sets it back to true.
            isSelectClick = false;
        }

        //查询按钮动作 for farrowing is select
        private void FindDataForFarrow(int pageIndex, bool isExport = false)
        {
            // Same request as FindData apart from two fields: methodName is findFarrow, and the
            // farmCode key carries the farm's shortName.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            //数据导出相关
            cmSend.isExport = isExport;//是否数据导出
            cmSend.isManualQuery = true;//是否手动点击查询
            //束句相关                
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "findFarrow";
            //排序相关
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_family";
            Dictionary<string, string> dicCmd = new Dictionary<string, string>();
            dicCmd.Add("earCode", txtEarCode.Text);
            dicCmd.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            dicCmd.Add("batchNo", txtBatchNo.Text);
            dicCmd.Add("startFarrowingDate", !dpStartFarrowingDate.SelectedDate.HasValue ? "" : dpStartFarrowingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dicCmd.Add("endFarrowingDate", !dpEndFarrowingDate.SelectedDate.HasValue ? "" : dpEndFarrowingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));

            // The key is farmCode, but the value sent is the shortName column.
            dicCmd.Add("farmCode", App.dt_PigFarm.Rows[0]["shortName"].ToString());

            cmSend.aryList.Add(dicCmd);

            Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(btSendData, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            isSelectClick = false;
        }
        /// <summary>
        /// 初始化排序条件
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            // orderSortColumnDirection also returns to desc, so the next header click after a
            // fresh query again sends desc first.
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty flag keeps the overlay open after the save is sent.
            SaveCommonMethod();
        }
        /// <summary>
        /// Checks run in a fixed order: dgNew must have rows, then three sums on the first
        /// farrowing row, then every piglet row; the first failing check shows a message and
        /// nothing is sent. Convert.ToInt32 throws FormatException on an empty or non-numeric count
        /// cell, so these sums expect integers in every count column.
        /// </summary>
        private void SaveCommonMethod(string flag="")
        {
            DataTable dt = (dgNew.ItemsSource as DataView).Table;
            if(dt.Rows.Count>0)
            {
                DataRow r = (dgFindSelectedTwo.ItemsSource as DataView).Table.Rows[0];
                // Example: liveSow 5 and liveBoar 6 pass with liveCount 11; with liveCount 10 the
                // message is shown and no request is sent.
                if (Convert.ToInt32(r["liveSow"].ToString()) + Convert.ToInt32(r["liveBoar"].ToString()) != Convert.ToInt32(r["liveCount"].ToString()))
                {
                    MessageBox.Show("母仔+公仔必须等于活仔数");
                }
                else if (Convert.ToInt32(r["weakCount"].ToString()) + Convert.ToInt32(r["healthCount"].ToString()) != Convert.ToInt32(r["liveCount"].ToString()))
                {
                    MessageBox.Show("弱仔+健仔必须等于活仔");
                }
                else if (Convert.ToInt32(r["liveCount"].ToString())+ Convert.ToInt32(r["stillbirthCount"].ToString())+ Convert.ToInt32(r["mummyCount"].ToString()) != Convert.ToInt32(r["totalCount"].ToString()))
                {
                    // Example: liveCount 11, stillbirthCount 1 and mummyCount 0 need totalCount
                    // 12.
                    MessageBox.Show("活仔数+死胎+木乃伊,不等于总仔,请重新填写");
                }
                else
                {
                    // Empty nipple and weight cells are accepted; the first bad cell stops the
                    // save and reports its 1-based row number.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The same variable serves both nipple checks; TryParse overwrites the -1
                        // each time.
                        int iNipples = -1;
                        if (!string.IsNullOrEmpty(dt.Rows[i]["leftNipple"].ToString()))
                        {
                            if (!int.TryParse(dt.Rows[i]["leftNipple"].ToString(), out iNipples))
                            {
                                MessageBox.Show("第"+(i+1)+"行左乳头数必须正整数");
                                return;
                            }
                            else if (iNipples < 0)
                            {
                                MessageBox.Show("第" + (i+1) + "行左乳头数必须正整数");
                                return;
                            }
                        }
                        if (!string.IsNullOrEmpty(dt.Rows[i]["rightNipple"].ToString()))
                        {
                            if (!int.TryParse(dt.Rows[i]["rightNipple"].ToString(), out iNipples))
                            {
                                MessageBox.Show("第" + (i+1) + "行右乳头数必须正整数");
                                return;
                            }
                            else if (iNipples < 0)
                            {
                                MessageBox.Show("第" + (i+1) + "行右乳头数必须正整数");
                                return;
                            }
                        }
                        // decimal.TryParse uses the current culture, so "1.25" passes where the
                        // decimal point is '.', and "-0.5" parses but is rejected just below.
                        decimal birthWeight = 0;
                        if (!string.IsNullOrEmpty(dt.Rows[i]["birthWeight"].ToString()))
                        {
                            if (!decimal.TryParse(dt.Rows[i]["birthWeight"].ToString(), out birthWeight))
                            {
                                MessageBox.Show("第" + (i+1) + "行出生重必须正整数或带小数的数值");
                                return;
                            }
                            else if (birthWeight < 0)
                            {
                                MessageBox.Show("第" + (i+1) + "行出生重必须正整数或带小数的数值");
                                return;
                            }
                        }
                    }
                    // No methodName is set, so the insert request carries only the command,
                    // source, target and two tables.
                    ClassMsg cmSend = new ClassMsg();
                    cmSend.cmd = msgCommand.InsertData;
                    cmSend.mtype = msgType.SendRequest;
                    cmSend.source = this.GetType().Name;
                    cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_family";  //前端上传数据储存到 服务器中
                    DataTable dtFarrow = (dgFindSelectedTwo.ItemsSource as DataView).Table;
                    // The column is added to the table bound to the overlay grids, so it stays
                    // there for later saves; its value is rewritten on every save.
                    if (!dtFarrow.Columns.Contains("shortName"))
                        dtFarrow.Columns.Add("shortName");
                    dtFarrow.Rows[0]["shortName"] = App.dt_PigFarm.Rows[0]["shortName"].ToString();
                    // char.IsLetter(string, 0) needs a non-empty coteCode; a leading letter is
                    // dropped, so "B12" becomes "12", and because the bound table is changed in
                    // place the grid shows "12" afterwards.
                    if (char.IsLetter(dtFarrow.Rows[0]["coteCode"].ToString(), 0))
                    {
                        //当有字母的时候 去除字母
                        dtFarrow.Rows[0]["coteCode"] = dtFarrow.Rows[0]["coteCode"].ToString().Substring(1);
                    }
                    // The farrowing table goes first and the piglet table second in aryList.
                    cmSend.aryList.Add((dgFindSelectedTwo.ItemsSource as DataView).Table);
                    cmSend.aryList.Add((dgNew.ItemsSource as DataView).Table);

                    Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                    try
                    {
                        App.tcpClient.Send(btSendData, true);
                    }
                    catch (Exception ex)
                    {
                        // Closes the mask opened by earlier steps before the error text is shown.
                        operMessageBox(false);
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                    // With the exit flag, the window and mask close right after sending, without
                    // waiting for any result; a plain save leaves the overlay open.
                    if(flag=="exit")
                    {
                        bdEditWindow.Visibility = Visibility.Collapsed;
                        operMessageBox(false);
                    }
                }
            }
            else
            {
                MessageBox.Show("请添加数据后保存");
            }
        }

        /// <summary>
        /// 向服务端发送全部数据进行验证
        /// </summary>
        private void actionAllCellToServer()
        {
            // An empty dtSourceNew resets OperMode and stops; otherwise each count column must be
            // empty or pass IsInteger before a checkBatch request goes to the C_t_farrowing
            // target.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                System.Windows.MessageBox.Show("无任何数据可供验证！");
            }
            else
            {
                for (int i = 0; i < dtSourceNew.Rows.Count; i++)
                {
                    // An empty cell passes; only non-empty text that IsInteger rejects stops the
                    // check, and the message names the 1-based row.
                    if (dtSourceNew.Rows[i]["healthCount"].ToString() != "" && !midaVo.Method.Method.IsInteger(dtSourceNew.Rows[i]["healthCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        System.Windows.MessageBox.Show("第 " + (i + 1).ToString() + " 行'健仔'数字不是整数！");
                        return;
                    }
                    if (dtSourceNew.Rows[i]["weakCount"].ToString() != "" && !midaVo.Method.Method.IsInteger(dtSourceNew.Rows[i]["weakCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        System.Windows.MessageBox.Show("第 " + (i + 1).ToString() + " 行'弱仔'数字不是整数！");
                        return;
                    }
                    if (dtSourceNew.Rows[i]["abnormalCount"].ToString() != "" && !midaVo.Method.Method.IsInteger(dtSourceNew.Rows[i]["abnormalCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        System.Windows.MessageBox.Show("第 " + (i + 1).ToString() + " 行'畸形'数字不是整数！");
                        return;
                    }
                    if (dtSourceNew.Rows[i]["stillbirthCount"].ToString() != "" && !midaVo.Method.Method.IsInteger(dtSourceNew.Rows[i]["stillbirthCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        System.Windows.MessageBox.Show("第 " + (i + 1).ToString() + " 行'死胎'数字不是整数！");
                        return;
                    }
                    if (dtSourceNew.Rows[i]["mummyCount"].ToString() != "" && !midaVo.Method.Method.IsInteger(dtSourceNew.Rows[i]["mummyCount"].ToString()))
                    {
                        OperMode = DataOperMode.None;
                        System.Windows.MessageBox.Show("第 " + (i + 1).ToString() + " 行'木乃伊'数字不是整数！");
                        return;
                    }
                }
                // dtSourceNew is the single item in aryList.
                ArrayList aryList = new ArrayList();
                List<int> lstAllCellErr = new List<int>();
                for (int i = 0; i < lstRepeatCheck.Count; i++)
                {
                }
                aryList.Add(dtSourceNew);
                ClassMsg cmMsg = new ClassMsg();
                cmMsg.methodName = "checkBatch";
                cmMsg.cmd = msgCommand.InsertData;
                cmMsg.mtype = msgType.SendRequest;
                cmMsg.source = this.GetType().Name;
                cmMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";
                cmMsg.aryList = aryList;
                Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmMsg);
                try
                {
                    // The mask is opened before Send and closed again in the catch, so the user
                    // sees "saving" only while a send is under way or has succeeded.
                    operMessageBox(true, "数据正在保存中...");
                    App.tcpClient.Send(btSendData, true);
                }
                catch (Exception ex)
                {
                    operMessageBox(false);
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing only hides the mask and window; dtSourceNew, tempTable and pFlagRowNum keep
            // their values.
            finishEdit();
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a ToggleButton; any non-null Tag on it stops the update with a
            // duplicate-name message.
            ToggleButton tb = sender as ToggleButton;
            if (tb.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";

            Dictionary<string, string> dicCmd = new Dictionary<string, string>();

            // The id comes from bdEditWindow.Tag, which btEdit_Click sets, so the update can only
            // be sent after an edit window has been opened.
            dicCmd.Add("id", bdEditWindow.Tag.ToString());

            cmSend.aryList.Add(dicCmd);

            Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(btSendData, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// 数据删除按钮动作
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // A row must be selected in dgFind; dgFind_ContextMenuOpening selects the row under
            // the mouse before the menu opens. The request goes out only after the user answers
            // Yes.
            DataRow r = (dgFind.SelectedItem as DataRowView).Row;
            if (System.Windows.MessageBox.Show("确定删除耳号 " + r["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Stop) != MessageBoxResult.Yes)
                return;
            MenuItem mi = sender as MenuItem;

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";

            Dictionary<string, string> dicCmd = new Dictionary<string, string>();

            // The delete request carries the record id, its earCode and the current farm's
            // farmCode.
            dicCmd.Add("id", r["id"].ToString());
            dicCmd.Add("earCode", r["earCode"].ToString());
            dicCmd.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            cmSend.aryList.Add(dicCmd);

            Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(btSendData, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 编辑量化表按钮
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // The selected row is copied into a one-row clone, so later changes to the copy do not
            // touch dgFind's table.
            OperMode = DataOperMode.Edit;
            DataRow r = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = ((DataView)dgFind.ItemsSource).Table.Clone();
            dt.ImportRow(r);

            // The black backing spans the same columns and rows as the window so it covers the
            // page behind it.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            // The record id is kept in Tag for btnUpdate_Click.
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
        }
        //表格加载
        private void dgFindDetails_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Headers are 1-based. Rows with an index below sowRow get one color and the rest
            // another; for example, with sowRow 3 rows 0 to 2 take RGB 0,255,255 and row 3 onward
            // RGB 238,130,238.
            e.Row.Header = e.Row.GetIndex() + 1;
            if (e.Row.GetIndex() < sowRow)
            {
                e.Row.Background = new SolidColorBrush(Color.FromRgb(0, 255, 255));
            }
            else
            {
                e.Row.Background = new SolidColorBrush(Color.FromRgb(238, 130, 238));
            }
        }

        //明细表上鼠标经过行的背景颜色
        DataGridRow dgrPreDetails = null;
        SolidColorBrush scbDetails = null;
        /// <summary>
        /// grid鼠标移除响应事件方法
        /// </summary>
        private void dgFindDetails_MouseMove(object sender, MouseEventArgs e)
        {
            // The previous row's saved brush is restored before the current row's brush is read,
            // so the saved brush is the original one and never the highlight, even while the mouse
            // stays on the same row.
            Point ptGetBySender = e.GetPosition(dgNew);
            DataGridRow rowUnderMouse = TreeHelper.FindPointProperty<DataGridRow>(dgNew, ptGetBySender);

            /*判断是否是当前行   恢复上一行颜色 开始*/
            DataGridRow currentRow = rowUnderMouse;
            if (dgrPreDetails != null)
            {
                dgrPreDetails.Background = scbDetails;
            }
            /*判断是否是当前行   恢复上一行颜色 结束*/
            if (rowUnderMouse != null)
            {
                scbDetails = currentRow.Background as SolidColorBrush;
                currentRow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPreDetails = currentRow;
            }
        }

        /// <summary>
        /// 隐藏编书窗口
        /// </summary>
        public void finishEdit()
        {
            // Only visibility changes here; the overlay's tables and grids keep their data.
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 加载上下文菜单  只有修改和删除
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // Tag holds the grid so cm_Loaded can find it again when the menu opens.
            ContextMenu cm = new ContextMenu();
            //加载菜单的样式
            cm.SetValue(FrameworkElement.StyleProperty, System.Windows.Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += cm_MouseMove;

            //编辑
            MenuItem miEdit = new MenuItem();
            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            miEdit.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            miEdit.Click += new RoutedEventHandler(btEdit_Click);     //菜单的点击事件
            //删除
            MenuItem miDel = new MenuItem();
            miDel.Header = "删除";
            miDel.FontSize = 15;
            miDel.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            miDel.Click += new RoutedEventHandler(btDel_Click);     //菜单的点击事件

            // Only miDel is added to Items, so it is Items[0], the entry cm_MouseMove reads.
            cm.Items.Add(miDel);
            // Called after the items exist so the permission check can act on them.
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;

            //禁用某些菜单的方法要在其他菜单添加完后写  写在Loaded事件里面
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// 菜单鼠标移除响应事件方法
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            // WPF leaves Width and Height as NaN unless a style or code sets them, and every
            // comparison with NaN is false, so neither branch runs then; a point exactly on an
            // edge also matches neither branch.
            ContextMenu cm = sender as ContextMenu;
            Point ptGetBySender = Mouse.GetPosition(cm);
            if (ptGetBySender.X > cm.Width || ptGetBySender.X < 0 || ptGetBySender.Y > cm.Height || ptGetBySender.Y < 0)
            {
                //删除
                MenuItem miDel = cm.Items[0] as MenuItem;
                Image miDelIcon = miDel.Icon as Image;
                miDelIcon.Visibility = Visibility.Collapsed;
                miDel.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);


                //删除
                MenuItem miEdit = cm.Items[0] as MenuItem;
                Image miEditIcon = miEdit.Icon as Image;
                miEditIcon.Visibility = Visibility.Collapsed;
                miEdit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (ptGetBySender.X < cm.Width && ptGetBySender.X > 0 && ptGetBySender.Y < cm.Height && ptGetBySender.Y > 0)
            {
                //删除
                MenuItem miDel = cm.Items[0] as MenuItem;
                Image miDelIcon = miDel.Icon as Image;
                miDelIcon.Visibility = Visibility.Visible;
                miDel.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);


                //修改
                MenuItem miEdit = cm.Items[0] as MenuItem;
                Image miEditIcon = miEdit.Icon as Image;
                miEditIcon.Visibility = Visibility.Visible;
                miEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// 上下文菜单加载完操作
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            //根据鼠标所选行是否为当前操作人员，控制右键修改和删除菜单项的Visibility
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            // Each item is hidden when nothing is selected or when the mouse is within 27 units of
            // the grid's top, and shown otherwise; the decision is made each time the menu loads.
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem miCmd = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point ptGetBySender = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || ptGetBySender.Y <= 27)
                    miCmd.Visibility = Visibility.Collapsed;
                else
                    miCmd.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 判断加载上下文菜单之前信息行是否存在，并选中行
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Selecting the row under the mouse first makes btEdit_Click and btDel_Click act on
            // the row that was right-clicked.
            DataGrid dataGrid = sender as DataGrid;
            Point ptGetBySender = Mouse.GetPosition(dataGrid);
            DataGridRow rowUnderMouse = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, ptGetBySender);
            DataGridRow currentRow = rowUnderMouse;
            if (currentRow != null)
            {
                currentRow.IsSelected = true;   //  选中这行
                DataRowView drvSelected = currentRow.Item as DataRowView;
                DataRow r = drvSelected.Row;
            }
            // Setting Handled stops the menu from opening at all when nothing is selected or the
            // pointer is within 40 units of the top, so cm_Loaded's 27-unit test only sees menus
            // opened below that.
            if (dataGrid.SelectedItem == null || ptGetBySender.Y <= 40)
            {

                //e.Handled = true会屏蔽掉右键菜单和原有菜单
                e.Handled = true;
            }
        }

        //datagird的首略按钮
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // Any selectFlag other than "selectOne", including the initial empty string, goes to
            // FindDataForFarrow.
            iCurrent = 1;
            if (selectFlag == "selectOne")
            {
                FindData(1);
            }
            else
            {
                FindDataForFarrow(1);
            }
        }

        /// <summary>
        /// 前一页
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The pre-decrement updates iCurrent before the request, so from page 3 both the
            // request and iCurrent become 2.
            if (iCurrent > 1)
            {
                if (selectFlag == "selectOne")
                {
                    FindData(--iCurrent);
                }
                else
                {
                    FindDataForFarrow(--iCurrent);
                }
            }
        }

        /// <summary>
        /// 后一页
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent on the last page; from page 2 of 5 the request and iCurrent both
            // become 3.
            if (iCurrent < iMaxPageCount)
            {
                if (selectFlag == "selectOne")
                {
                    FindData(++iCurrent);
                }
                else
                {
                    FindDataForFarrow(++iCurrent);
                }
            }
        }

        /// <summary>
        /// 最后一页
        /// </summary>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // iCurrent jumps straight to iMaxPageCount, which is 1 unless something else sets it.
            iCurrent = iMaxPageCount;
            if (selectFlag == "selectOne")
            {
                FindData(iMaxPageCount);
            }
            else
            {
                FindDataForFarrow(iMaxPageCount);
            }
        }

        /// <summary>
        /// 转页
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The selected item's text is parsed as the page number, so a non-numeric item throws
            // FormatException; iCurrent is not changed here.
            if (isSelectClick)
            
                if (cmbPageGoTo.SelectedItem != null)
                {
                    if (selectFlag == "selectOne")
                    {
                        FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
                    }
                    else
                    {
                        FindDataForFarrow(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
                    }
                }
            
        }

        //行容器加载时 首列自动加序号
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based index taken from the row container's position.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 打开or关闭遮罩层
        /// </summary>
        /// <param name="isOpen"></param>
        /// <param name="msg"></param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The settings are pushed on every call, so the box always uses the current spans,
            // message and spBG.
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

        /// <summary>
        /// 所有检查完成后，显示验证结果提示
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // Both outcomes open the mask; only its message differs, and closing it is left to
            // later calls.
            if (isSuccess)
            {
                operMessageBox(true, "验证已通过，正在保存...");
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        //只是用在统计表上（当鼠标的位置改变时更改行的背景颜色）
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // Same restore-then-save order as dgFindDetails_MouseMove, so the saved brush is the
            // row's original one.
            Point ptGetBySender = e.GetPosition(dgFind);
            DataGridRow rowUnderMouse = TreeHelper.FindPointProperty<DataGridRow>(dgFind, ptGetBySender);
            DataGridRow currentRow = rowUnderMouse;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (rowUnderMouse != null)
            {
                scb = currentRow.Background as SolidColorBrush;
                currentRow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = currentRow;
            }
        }
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only a cell whose content is a TextBox is made read-only; other cells are left as
            // they are.
            DataGridCell dgGotFocusCell = sender as DataGridCell;
            TextBox txtGotFocusTextBox = dgGotFocusCell.Content as TextBox;
            if (dgGotFocusCell.Content is TextBox)
                txtGotFocusTextBox.IsReadOnly = true;
        }

        //窗体按列排序    排序自己不能默认
        string orderByField = "";
        string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";
        /// <summary>
        /// Handled stops the DataGrid's own client-side sort, so the order comes only from the
        /// query sent by FindData. The direction toggles across all columns: clicking column A
        /// sends desc, then clicking column B sends asc.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //排序时自动找自己排序
            e.Handled = true;
            //将上次的递减类型复制给排序的类型  保证默认排序放下一个单击会降序执行（带向下箭头）
            orderDirection = orderSortColumnDirection;
            // The sorted column must be a DataGridTextColumn with a Binding; its binding path is
            // sent as the sort field name.
            orderByField = (((e.Column as DataGridTextColumn).Binding as Binding).Path.Path);
            FindData(1);
            //双击表头会使表头排的序反转
            //如第一次单击id排序后该表头有一个向下箭头   第二次双击表头可发现向上箭头，排序顺序发生了改变
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }

        }
        #region 亲情窗口相关
        //增
        private void btnInsert_Click(object sender, RoutedEventArgs e)
        {
            // The selected dgFind row's rowNum becomes pFlagRowNum, which test,
            // btnViewPrevious_Click and NextMethod use to find neighbouring records, and pFlagExit
            // is cleared so saves may advance again.
            dgFindSelected.Columns[1].Visibility = Visibility.Collapsed;
            dgFindSelectedTwo.Columns[1].Visibility = Visibility.Collapsed;
            DataRow r = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dtTemp = ((DataView)dgFind.ItemsSource).Table.Clone();
            dtTemp.ImportRow(r);
            pFlagRowNum = Convert.ToInt32(dtTemp.Rows[0]["rowNum"]);
            pFlagExit = "";
            //此处是将该条记录 的数据下载传入，在该窗体下查储存到数据库，因为客户端只储存最新的20条记录
            string earCode = dtTemp.Rows[0]["earCode"].ToString();
            // earCode and parity together name the record in the checkFarrow request.
            string parity = dtTemp.Rows[0]["parity"].ToString();
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "checkFarrow";
            //排序相关
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_family";
            Dictionary<string, string> dicCmd = new Dictionary<string, string>();
            dicCmd.Add("earCode", earCode);
            dicCmd.Add("parity", parity);

            cmSend.aryList.Add(dicCmd);

            Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(btSendData, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// In every place shown, tempTable and dgNew's source table are the same object, so rows
        /// added to tempTable appear in dgNew and are what SaveCommonMethod sends.
        /// </summary>
        DataTable tempTable = null;
        /// <summary>
        /// Opens the overlay. When dt1 has rows, it shows dt1 as the record and dt2 as its piglets;
        /// otherwise it rebuilds the record from dgFind's row matching pFlagRowNum, adds empty
        /// liveBoar and liveSow columns and starts an empty piglet table. The save buttons are
        /// shown in both cases.
        /// </summary>
        public void test(DataTable dt1, DataTable dt2)
        {
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            spBG.Background = Brushes.Black;

            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            if (dt1.Rows.Count > 0)
            {
                dtSourceNew = dt1;
                dgFindSelected.ItemsSource = dtSourceNew.DefaultView;
                dgFindSelectedTwo.ItemsSource = dtSourceNew.DefaultView;
                // Example: dt2 with 4 rows of gender 公 and 5 of 母 gives sowRow 4, which
                // dgFindDetails_LoadingRow uses to color the first four rows.
                sowRow = dt2.Select("gender='公'").Count();
                dt2.DefaultView.Sort = "gender asc";
                dgNew.ItemsSource = dt2.DefaultView;
                tempTable = dt2;
            }
            else
            {
                // This branch needs a dgFind row whose rowNum equals pFlagRowNum, or dr[0] is out
                // of range.
                DataTable dtTemp = ((DataView)dgFind.ItemsSource).Table;
                DataRow[] dr = dtTemp.Select("rowNum=" + pFlagRowNum);
                DataTable dtOne = ((DataView)dgFind.ItemsSource).Table.Clone();
                dtOne.ImportRow(dr[0]);
                dtSourceNew = dtOne;
                dtSourceNew.Columns.Add("liveBoar");
                dtSourceNew.Columns.Add("liveSow");
                dgFindSelected.ItemsSource = dtSourceNew.DefaultView;
                dgFindSelectedTwo.ItemsSource = dtSourceNew.DefaultView;
                tempTable = CreateTable();
                dgNew.ItemsSource = tempTable.DefaultView;
            }
            // All three buttons are shown in both branches, undoing btnView_Click's hiding.
            btnAdd.Visibility = Visibility.Visible;
            btnSaveAfterExit.Visibility = Visibility.Visible;
            btnSave.Visibility = Visibility.Visible;
        }
        //查
        public int sowRow = 0;
        /// <summary>
        /// Read-only view of a dgFindTwo record: the add and save buttons are hidden and a findPigs
        /// request is sent with the record's farrowId; dgNew keeps its current source here.
        /// </summary>
        private void btnView_Click(object sender, RoutedEventArgs e)
        {
            dgFindSelected.Columns[1].Visibility = Visibility.Collapsed;
            dgFindSelectedTwo.Columns[1].Visibility = Visibility.Collapsed;

            // With sowRow at 0, dgFindDetails_LoadingRow gives every row the second color until
            // sowRow changes.
            sowRow = 0;
            DataRow r = (dgFindTwo.SelectedItem as DataRowView).Row;
            DataTable dtTemp = ((DataView)dgFindTwo.ItemsSource).Table.Clone();
            dtTemp.ImportRow(r);
            pFlagRowNum = Convert.ToInt32(dtTemp.Rows[0]["rowNum"]);
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            dtSourceNew = dtTemp;
            dgFindSelected.ItemsSource = dtSourceNew.DefaultView;
            dgFindSelectedTwo.ItemsSource = dtSourceNew.DefaultView;
            btnAdd.Visibility = Visibility.Collapsed;
            btnSaveAfterExit.Visibility = Visibility.Collapsed;
            btnSave.Visibility = Visibility.Collapsed;
            //此处是将该条记录 的数据下载传入，在该窗体下查储存到数据库，因为客户端只储存最新的20条记录
            string farrowId = dtTemp.Rows[0]["farrowId"].ToString();
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "findPigs";
            //排序相关
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_family";
            Dictionary<string, string> dicCmd = new Dictionary<string, string>();
            dicCmd.Add("farrowId", farrowId);

            cmSend.aryList.Add(dicCmd);

            Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(btSendData, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            isSelectClick = false;
        }
        /// <summary>
        /// pFlagExit is set to "exit" by btnSaveAfterExit_Click and cleared only by
        /// btnInsert_Click, so after one save-and-exit later calls do not advance until a record is
        /// opened again with btnInsert_Click.
        /// </summary>
        public void SaveAfterChangeToNext()
        {
            if (pFlagExit != "exit")
            {
                NextMethod();
            }
        }
        //无数据时创建表格
        DataTable CreateTable()
        {
            // DataColumnCollection.Add(name) makes string columns, so every piglet value,
            // including counts and weights, is held as text.
            DataTable dtNew = new DataTable();
            dtNew.Columns.Add("id");
            dtNew.Columns.Add("pigCode");
            dtNew.Columns.Add("earTag");
            dtNew.Columns.Add("pigNo");
            dtNew.Columns.Add("orderNo");
            dtNew.Columns.Add("gender");
            dtNew.Columns.Add("leftNipple");
            dtNew.Columns.Add("rightNipple");
            dtNew.Columns.Add("birthWeight");
            dtNew.Columns.Add("sampleNumber");
            return dtNew;
        }
        public int pFlagRowNum = 0;
        public string pFlagExit = "";
        //增Button
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Piglet rows can be generated only once per record; tempTable must be empty.
            if (tempTable.Rows.Count > 0)
            {
                MessageBox.Show("已经添加数据了");
                return;
            }
            else
            {
                DataTable dtTemp = (dgFindSelectedTwo.ItemsSource as DataView).Table;
                DataRow r = dtTemp.Rows[0];
                string coteCode=r["coteCode"].ToString();
                if(string.IsNullOrEmpty(coteCode))
                {
                    MessageBox.Show("窝号为空暂不做系谱");
                    return;
                }
                int sowNumber;
                if (!int.TryParse(r["liveSow"].ToString(), out sowNumber))
                {
                    MessageBox.Show("母仔数量必须正整数");
                    return;
                }
                int boarNumber;
                if (!int.TryParse(r["liveBoar"].ToString(), out boarNumber))
                {
                    MessageBox.Show("公仔数量必须正整数");
                    return;
                }
                int weakCount;
                if (!int.TryParse(r["weakCount"].ToString(), out weakCount))
                {
                    MessageBox.Show("弱仔数量必须正整数");
                    return;
                }
                // From here on Convert.ToInt32 is used, so a non-integer in liveCount,
                // healthCount, stillbirthCount, mummyCount or totalCount throws instead of showing
                // a message.
                if (sowNumber + boarNumber != Convert.ToInt32(r["liveCount"].ToString()))
                {
                    MessageBox.Show("母仔+公仔必须等于活仔数");
                    return;
                }
                if (weakCount + Convert.ToInt32(r["healthCount"].ToString()) != Convert.ToInt32(r["liveCount"].ToString()))
                {
                    MessageBox.Show("弱仔+健仔必须等于活仔数");
                    return;
                }
                if(Convert.ToInt32(r["liveCount"].ToString()) + Convert.ToInt32(r["stillbirthCount"].ToString())+ Convert.ToInt32(r["mummyCount"].ToString())!=Convert.ToInt32(r["totalCount"].ToString()))
                {
                    MessageBox.Show("活仔数+死胎+木乃伊,不等于总仔,请重新填写");
                    // After the message, cell 0,3 of dgFindSelectedTwo is selected, focused and
                    // put into edit mode so the user can correct the value.
                    DataGridCell dgCell = new CtrlsOper().GetDataGridCell(dgFindSelectedTwo, 0,3);
                    dgCell.IsSelected = true;
                    dgCell.Focus();
                    dgFindSelectedTwo.BeginEdit();
                    return;
                }
                // Codes are built from the farm's shortName and simpleCode, the first character of
                // earCode and of boarEarCode, characters 3 and 4 of the farrowingDate text, breed1
                // and coteCode; each Substring throws if its source text is too short.
                DataTable dtFarmNew = App.dt_PigFarm;
                string shortName = dtFarmNew.Rows[0]["shortName"].ToString();
                string simpleCode = dtFarmNew.Rows[0]["simpleCode"].ToString();
                string ear = r["earCode"].ToString().Substring(0,1);
                string boarEar = r["boarEarCode"].ToString().Substring(0, 1);
                string no = r["farrowingDate"].ToString().Substring(2, 2);
                string breed1 = r["breed1"].ToString();
                if (char.IsLetter(coteCode, 0))
                {
                    //当有字母的时候 去除字母
                    coteCode = coteCode.Substring(1);
                }
                // Males take odd sequence numbers 1, 3, 5 and females even numbers 2, 4, 6, padded
                // to two digits below 10. With coteCode "B7", the third male gets 05, so both
                // codes end in "705", and pigNo holds the unpadded "5".
                int space=1;
                for (int i = 0; i < boarNumber; i++)
                {
                    DataRow dr = tempTable.NewRow();
                    dr["pigCode"] = ear+boarEar+ shortName + no + coteCode+ (space < 10 ? "0" + space.ToString() : space.ToString());
                    dr["earTag"] = breed1 + simpleCode + no + coteCode + (space < 10 ? "0" + space.ToString() : space.ToString());
                    dr["pigNo"] = space.ToString();
                    dr["gender"] = "公";
                    tempTable.Rows.Add(dr);
                    space += 2;
                }
                int space2 = 2;
                for (int i = 0; i < sowNumber; i++)
                {
                    DataRow dr = tempTable.NewRow();
                    dr["pigCode"] = ear + boarEar + shortName + no + coteCode + (space2 < 10 ? "0" + space2.ToString() : space2.ToString());
                    dr["earTag"] = breed1 + simpleCode + no + coteCode + (space2 < 10 ? "0" + space2.ToString() : space2.ToString());
                    dr["pigNo"] = space2.ToString();
                    dr["gender"] = "母";
                    tempTable.Rows.Add(dr);
                    space2 += 2;
                }
                // Male rows were added first, so setting sowRow to their count makes
                // dgFindDetails_LoadingRow color them apart from the female rows.
                sowRow = boarNumber;
            }
        }
        private void btnSaveAfterExit_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before saving so SaveAfterChangeToNext does not move to the next
            // record.
            pFlagExit = "exit";
            SaveCommonMethod("exit");
        }
        /// <summary>
        /// 重新定义亲属窗体二中弱仔生和健仔生的关系
        /// </summary>
        private void dgNew_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {
            // Only cells headed 母仔, 公仔 or 弱仔 trigger the update; values are read from
            // dgFindSelectedTwo by bound field, and empty ones count as 0.
            DataGridCell currentCell = sender as DataGridCell;
            if(currentCell.Column.Header.ToString()=="母仔"|| currentCell.Column.Header.ToString() == "公仔"|| currentCell.Column.Header.ToString() == "弱仔")
            {
                string liveSowCount = dgFindSelectedTwo.getCellValueFromBindField("liveSow", false);
                string liveBoarCount = dgFindSelectedTwo.getCellValueFromBindField("liveBoar", false);
                string weakCount = dgFindSelectedTwo.getCellValueFromBindField("weakCount", false);
                if(string.IsNullOrEmpty(liveSowCount))
                    liveSowCount ="0";
                if (string.IsNullOrEmpty(liveBoarCount))
                    liveBoarCount = "0";
                if (string.IsNullOrEmpty(weakCount))
                    weakCount = "0";
                int iLiveSow = 0;
                int iLiveBoar = 0;
                int iWeak = 0;
                if (!int.TryParse(liveSowCount, out iLiveSow))
                {
                    MessageBox.Show("母仔数字不正确");
                    return;
                }
                if (!int.TryParse(liveBoarCount, out iLiveBoar))
                {
                    MessageBox.Show("公仔数字不正确");
                    return;
                }
                if (!int.TryParse(weakCount, out iWeak))
                {
                    MessageBox.Show("弱仔数字不正确");
                    return;
                }
                // With no current item, IndexOf(CurrentItem) would give -1, so the cell that lost
                // focus is made current first.
                if(dgFindSelectedTwo.CurrentItem==null)
                {
                    DataGridCellInfo ci = new DataGridCellInfo(currentCell);
                    dgFindSelectedTwo.CurrentCell= ci;
                }
                // Example: sow 5, boar 6 and weak 2 give liveCount 11 and healthCount 9 in the
                // row, and the displayed cells 9 and 10 become 11 and 9; with weak 0 the row gets
                // healthCount 11, but cell 10 is not rewritten.
                int iLive = iLiveSow + iLiveBoar;
                DataRow r = (dgFindSelectedTwo.ItemsSource as DataView).Table.Rows[0];
                r["liveCount"] = iLive;
                r["healthCount"] = (iLive - iWeak).ToString();
                new CtrlsOper().SetDataGridCellText(dgFindSelectedTwo, dgFindSelectedTwo.Items.IndexOf(dgFindSelectedTwo.CurrentItem),9, iLive.ToString());
                if (iWeak > 0)
                    new CtrlsOper().SetDataGridCellText(dgFindSelectedTwo, dgFindSelectedTwo.Items.IndexOf(dgFindSelectedTwo.CurrentItem), 10, (iLive - iWeak).ToString());
            }
        }

        /// <summary>
        /// Moves the overlay to the record one rowNum before the current one by sending checkFarrow
        /// for its earCode and parity; the request uses the same sort fields as the page query.
        /// </summary>
        private void btnViewPrevious_Click(object sender, RoutedEventArgs e)
        {
            // The grid holds only the current page, so the first record is the one with no rowNum before it.
            if (((DataView)dgFind.ItemsSource).Table.Select("rowNum=" + (pFlagRowNum - 1)).Length == 0)
            {
                // At the top, the window and mask are closed before the message, and pFlagRowNum
                // stays unchanged.
                bdEditWindow.Visibility = Visibility.Collapsed;
                operMessageBox(false);
                MessageBox.Show("已经到顶了");
                return;
            }
            // pFlagRowNum changes only after the neighbour is found, so it always names a row
            // present on the current page; for example, from 5 it becomes 4 and "rowNum=4" selects
            // that row.
            pFlagRowNum--;
            DataTable dtTemp = ((DataView)dgFind.ItemsSource).Table;
            DataRow[] dr = dtTemp.Select("rowNum=" + pFlagRowNum);
            DataTable dtOne = ((DataView)dgFind.ItemsSource).Table.Clone();
            dtOne.ImportRow(dr[0]);
            //此处是将该条记录 的数据下载传入，在该窗体下查储存到数据库，因为客户端只储存最新的20条记录
            string earCode = dtOne.Rows[0]["earCode"].ToString();
            string parity = dtOne.Rows[0]["parity"].ToString();
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "checkFarrow";
            //排序相关
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_family";
            Dictionary<string, string> dicCmd = new Dictionary<string, string>();
            dicCmd.Add("earCode", earCode);
            dicCmd.Add("parity", parity);

            cmSend.aryList.Add(dicCmd);

            Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(btSendData, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void btnViewNext_Click(object sender, RoutedEventArgs e)
        {
            // Shares NextMethod with SaveAfterChangeToNext, so a manual step and a step after
            // saving behave the same.
            NextMethod();
        }
        private void NextMethod()
        {
            // The grid holds only the current page, so the last record is the one with no rowNum after it.
            if (((DataView)dgFind.ItemsSource).Table.Select("rowNum=" + (pFlagRowNum + 1)).Length == 0)
            {
                bdEditWindow.Visibility = Visibility.Collapsed;
                operMessageBox(false);
                MessageBox.Show("已经到底了");
                return;
            }
            // Incremented only after the check, so the filter below always finds exactly the row
            // that was checked.
            pFlagRowNum++;
            DataTable dtTemp = ((DataView)dgFind.ItemsSource).Table;
            DataRow[] dr = dtTemp.Select("rowNum=" + pFlagRowNum);
            DataTable dtOne = ((DataView)dgFind.ItemsSource).Table.Clone();
            dtOne.ImportRow(dr[0]);
            //此处是将该条记录 的数据下载传入，在该窗体下查储存到数据库，因为客户端只储存最新的20条记录
            string earCode = dtOne.Rows[0]["earCode"].ToString();
            string parity = dtOne.Rows[0]["parity"].ToString();
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "checkFarrow";
            //排序相关
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_family";
            Dictionary<string, string> dicCmd = new Dictionary<string, string>();
            dicCmd.Add("earCode", earCode);
            dicCmd.Add("parity", parity);

            cmSend.aryList.Add(dicCmd);

            Byte[] btSendData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(btSendData, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
