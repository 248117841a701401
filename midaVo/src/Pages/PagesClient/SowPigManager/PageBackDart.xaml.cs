/*
 * Lets the user enter batches of back-fat check rows in the editable grid dgNew and query saved
 * rows page by page in dgFind. It talks to a server by sending binary-serialized ClassMsg requests
 * over App.tcpClient. Replies come in through the ReivceX methods, which queue work on the UI
 * dispatcher; a new C_t_backDart then handles each reply and reads and updates this page's public
 * fields. A batch save has two steps: actionAllCellToServer sends the repeat-check keys together
 * with the table, then exeAllCheckSuccessOper, called with the check result, either calls save or
 * reports failure. dicCellErr holds the cells flagged as duplicates, and it is shared by the local
 * checks, the server-result handling and the save guard.
 */
using midaVo.Control.Client.SowPigManager;
using midaVo.CustomControl;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.SowPigManager;
using midaVo.Method;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    public partial class PageBackDart : Page, InterNetMessage
    {
        /// <summary>
        /// Each delegate type wraps one reply handler so it can be passed to
        /// Dispatcher.BeginInvoke, which takes a Delegate plus its arguments.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);                //声明返回消息处理委托
        public delegate void HandlerInsert(ClassMsg cmRecv);                //声明返回消息处理委托
        public delegate void HandlerEdit(ClassMsg cmRecv);                  //声明返回消息处理委托
        public delegate void HandlerDelete(ClassMsg cmRecv);                //声明返回消息处理委托
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);           //声明返回消息处理委托
        /// <summary>
        /// Bound once in the constructor; the matching ReivceX method queues them on the
        /// dispatcher.
        /// </summary>
        public HandlerSelect mothedSelect;                                  //委托方法
        public HandlerInsert mothedInsert;                                  //委托方法
        public HandlerEdit mothedEdit;                                      //委托方法
        public HandlerDelete mothedDelete;                                  //委托方法
        public HandlerCheckRepeat mothedCheckRepeat;                        //委托方法

        /// <summary>
        /// dtSourceFind backs dgFind with query results and dtSourceNew backs dgNew with rows being
        /// entered; Page_Loaded builds both from the same schema, so they share columns and the
        /// farmCode default.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// The dgNew cell whose value was most recently sent for a server repeat check in
        /// dgNew_CellEditEnding.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Insert is set only by btnSave_Click while a batch save is pending, and Edit by
        /// btEdit_Click; editing a cell, calling save and switching to entry mode set it back to
        /// None.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public string curDataGrid;
        /// <summary>
        /// Pairs of row index and column display index; while it is non-null, actionDicCellErr
        /// removes the pair of any cell that becomes valid.
        /// </summary>
        public List<int[]> lstIntErr;
        /// <summary>
        /// Keys are the DataGridCell objects flagged as errors, each with the value "Err"; a
        /// non-empty dictionary blocks saving in checkLocalErr and keeps dgNew.repeatCheckOk false.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Filled by App.localRepeatCheck through ref; each entry pairs a field name with a row
        /// index, and actionDicCellErr uses it to decide whether a server-flagged cell may be
        /// cleared.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// FindData sets this to false after every query, and cmbPageGoTo_SelectionChanged does
        /// nothing while it is false; this page itself never sets it back to true.
        /// </summary>
        public bool isSelectClick = true;   //用户选择 且不为首次加载时设置为true 用于控制分页控件被选择时的事件是否触发
        public int iMaxPageCount = 1;       //最大页数
        public int iCurrent = 1;            //当前页
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// Headers of the dgNew columns whose values must be unique; it stays null until
        /// Page_Loaded runs, which is why dgNew_CellEditEnding tests it for null.
        /// </summary>
        private List<string> lstRepeatCheck;
        /// <summary>
        /// Read once in Page_Loaded from the Grid.Column and Grid.Row attached values of the page's
        /// root Grid, then used as the spans for the overlay, the edit window and the message box.
        /// </summary>
        private int clnCount;
        private int rowCount;
        /// <summary>
        /// dgFind_MouseMove restores dgrPre to scb before highlighting the next row, so only one
        /// row is highlighted at a time.
        /// </summary>
        DataGridRow dgrPre = null;//记录当前行
        SolidColorBrush scb = null;//记录当前行色
        /// <summary>
        /// Sent with every query; an empty string means no column has been chosen by a header
        /// click.
        /// </summary>
        private string orderByField = "";           //排序字段
        private string orderDirection = "desc";              //排序方向
        /// <summary>
        /// Direction for the next header click; dgFind_Sorting flips it after each click, and
        /// btnFind_Click resets it to desc.
        /// </summary>
        private string orderSortColumnDirection = "desc";     //记录默认第一列字段排序方向

        /// <summary>
        /// Binds each reply delegate once, so the ReivceX methods can queue them without allocating
        /// a new delegate on every reply.
        /// </summary>
        public PageBackDart()
        {
            this.InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// Dispatcher.BeginInvoke returns at once and runs Select later on the page's dispatcher
        /// thread, where the controls may be touched; the other ReivceX methods work the same way.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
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
        /// A new C_t_backDart is made for every reply and receives this page, so all state between
        /// replies lives in the page's fields.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            C_t_backDart C_t_backDart = new C_t_backDart();
            C_t_backDart.Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            C_t_backDart C_t_backDart = new C_t_backDart();
            C_t_backDart.Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            C_t_backDart C_t_backDart = new C_t_backDart();
            C_t_backDart.Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            C_t_backDart C_t_backDart = new C_t_backDart();
            C_t_backDart.Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            C_t_backDart C_t_backDart = new C_t_backDart();
            C_t_backDart.CheckRepeat(this, cmRecv);
        }
        /// <summary>
        /// Grid setup runs only when App.addSourceToDic returns true; window maximizing and reading
        /// the spans always run.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                bool haveSubSubMenu = App.contextMenuPower(this);
                if (haveSubSubMenu)
                    LoadContextMenu(dgFind);

                //将类名传至自定义控件CustomDataGrid中 用与执行 增删改操作时调用异步处理数据类处理相应的方法
                dgNew.sourceClassName = this.GetType().Name;
                // Clone keeps only the columns of the table built from the model, giving an empty
                // table with the right schema.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_backDart()).Clone();
                // New rows get the first farm's code by default; if App.dt_PigFarm has no rows,
                // this indexer throws.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copying the empty table gives dgNew its own table with the same columns and
                // defaults, so entered rows never mix with query results.
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                // Only the 耳号 column is checked for duplicates, both locally and by the server.
                lstRepeatCheck = new List<string>() { "耳号" };
                //背膘检测阶段下拉选项
                List<Dictionary<string, string>> ls = new List<Dictionary<string, string>>();
                Dictionary<string, string> pd = midaVo.Method.Method.GetAllValueFromType("背膘检测阶段", false, true);
                ls.Add(pd);
                //控制 根据“欲输入的列”查询其是否有重复值 及 该列中的数据是否必填
                List<string> lstInputClmn = new List<string>() { "耳号", "背膘检测阶段", "检查日期", "背膘厚(毫米)" };
                // The combo column headers and their bound fields are given as two lists matched
                // by position, so 背膘检测阶段 pairs with dartType.
                dgNew.setLstCmbCln(new List<string>() { "背膘检测阶段" });
                dgNew.setLstCmbClnBind(new List<string>() { "dartType" });
                dgNew.setComboxItemSource(ls);
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstInputClmn);
                dgNew.setLstDateClnBind(new List<string>() { "checkDate" });
                Dictionary<string, int> lstInputClmnDecmal = new Dictionary<string, int>();
                lstInputClmnDecmal.Add("背膘厚(毫米)", 0);
                dgNew.setInputClnDecimal(lstInputClmnDecmal);

            }
            CtrlsOper.MaxWindowClient(this);
            // Read after MaxWindowClient, so these values reflect the layout once the window is
            // maximized.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        /// <summary>
        /// The button caption doubles as the mode flag: 录入 means the query panel is showing, and 返回
        /// means the entry panel is showing.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = dgNew.Name;
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // Rebinding to dtSourceNew's view keeps any rows already entered when the user
                // returns to entry mode.
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                curDataGrid = dgFind.Name;
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// A new search resets the sort to the default before asking for page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = dgFind.Name;
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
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
        /// 批量保存数据
        /// 数据类型 与库结构一致时
        /// 但用所有数据结构值时应用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent while a flagged duplicate exists or a required column is empty.
            if (!checkLocalErr())
                return;
            // Insert marks a batch save as pending until save sets the mode back to None.
            OperMode = DataOperMode.Insert;
            actionAllCellToServer();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// 编辑保存 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the toggle button is read as a duplicate-name flag. The id comes
            // from bdEditWindow.Tag, which btEdit_Click sets, so this needs the edit window to
            // have been opened first.
            var ucSend = sender as ToggleButton;
            if (ucSend.Tag != null)
                MessageBox.Show("名称有重复！");
            else if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
            }
            else
            {
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.EditData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_backDart";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("id", bdEditWindow.Tag.ToString());
                dic.Add("name", txtName.Text.Trim());
                dic.Add("capacity", txtCapacity.Text.Trim());
                dic.Add("manager", txtManager.Text.Trim());
                dic.Add("mark", chkMark.IsChecked.Value.ToString());
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cmSend.aryList.Add(dic);
                byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);

                try
                {
                    // Send errors are only shown to the user; the request is not retried.
                    App.tcpClient.Send(data, true);
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message);
                }
            }
        }

        /// <summary>
        /// Requires a selected row, or the cast result is null and .Row throws; cm_Loaded and
        /// dgFind_ContextMenuOpening keep the menu from showing when nothing is selected.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            // Only an explicit Yes goes on to send the delete request, which carries just the row
            // id.
            if(MessageBox.Show("确定删除耳号 " +dr["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand)!=MessageBoxResult.Yes)
                return;


            MenuItem DelMenu = sender as MenuItem;            

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_backDart";
            cmSend.aryList.Add(dr["id"].ToString());
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// The selected row is imported into an empty clone of dgFind's table, so the dialog reads
        /// from a detached copy rather than the row shown in the grid.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dtTemp = ((dgFind.ItemsSource as DataView).Table).Clone();
            dtTemp.ImportRow(dr);

            // A black panel spanning the page sits under the edit window, covering the rest of the
            // page while it is open.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            bdEditWindow.Tag = dtTemp.Rows[0]["id"].ToString();
            txtName.Text = dtTemp.Rows[0]["name"].ToString();
            // txtName.Tag keeps the original name, so txtName_LostFocus skips the server check
            // when the name has not changed.
            txtName.Tag = dtTemp.Rows[0]["name"].ToString();
            txtType.Text = dtTemp.Rows[0]["yardType"].ToString();
            txtNumber.Text = dtTemp.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dtTemp.Rows[0]["capacity"].ToString();
            txtManager.Text = dtTemp.Rows[0]["manager"].ToString();
            // The box is checked only when the mark text is exactly 启用.
            chkMark.IsChecked = dtTemp.Rows[0]["mark"].ToString() == "启用" ? true : false;

        }

        /// <summary>
        /// 检查是否可以提交到服务器
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // The first stage rejects any flagged cell. The second asks dgNew.checkAllData, which
            // returns the name of a required column that is empty, or "" when none is.
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            else
            {         
                string ret = dgNew.checkAllData();
                if (ret != "")
                {
                    MessageBox.Show("\"" + ret + "\"是必填项！");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the repeat-check request for every row of dtSourceNew and sends it together with
        /// the whole table; with no rows, it sets the mode back to None and lets the user add rows
        /// again.
        /// </summary>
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
                //不需要筛查栏 直接进行传参验证 并保存
                ArrayList alSendArg = new ArrayList();
                //获取要检测的列及所在十字坐标轴的位置信息
                List<int> lstChkClmnDisplayIndex = new List<int>();
                // Each header in lstRepeatCheck is mapped to its column's display index;
                // ToList()[0] throws if no column has that header.
                for (int i = 0; i < lstRepeatCheck.Count; i++)
                {
                    lstChkClmnDisplayIndex.Add(dgNew.Columns.Where(c => c.Header.ToString() == lstRepeatCheck[i]).Select(c => c.DisplayIndex).ToList()[0]);
                }
                // Holds one farmCode entry, then one entry per row. For example, two rows holding
                // A1 and A2 in a checked column at display index 0 give keys [[0,0]] and [[1,0]],
                // mapped to {field: "A1"} and {field: "A2"}.
                Dictionary<object, object> dicRltRtnData = new Dictionary<object, object>();
                dicRltRtnData.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                for (int i = 0; i < dtSourceNew.Rows.Count; i++)
                {
                    List<int[]> lstInt = new List<int[]>();
                    Dictionary<string, string> dicFields = new Dictionary<string, string>();
                    for (int j = 0; j < lstChkClmnDisplayIndex.Count; j++)
                    {
                        int[] arrInt = new int[2];
                        arrInt[0] = i;
                        arrInt[1] = lstChkClmnDisplayIndex[j];
                        lstInt.Add(arrInt);
                        // Only a text column exposes a Binding path to read the field from; on any
                        // other column type it returns without sending, and OperMode stays Insert.
                        if (!(dgNew.Columns[lstChkClmnDisplayIndex[j]] is DataGridTextColumn))
                        {
                            MessageBox.Show("要检测的列类型错误！");
                            return;
                        }
                        string strField = ((dgNew.Columns[lstChkClmnDisplayIndex[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                        // The value is read from the DataTable row at the same index as the grid
                        // row; if two checked columns bind the same field, Add throws on the
                        // duplicate key.
                        dicFields.Add(strField, dtSourceNew.Rows[i][strField].ToString());
                    }
                    dicRltRtnData.Add(lstInt, dicFields);

                }
                alSendArg.Add(dicRltRtnData);
                alSendArg.Add("batch");
                #region 向服务器发送验证请求
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.InsertData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_backDart";
                cmSend.aryList = alSendArg;
                // The full table goes along with the check keys, so the server has the rows the
                // check refers to.
                cmSend.tables.Add(dtSourceNew);
                byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);

                try
                {
                    // The busy box opens before sending and is closed here only when sending
                    // throws; otherwise exeAllCheckSuccessOper later changes its text.
                    operMessageBox(true, "数据正在保存...");
                    App.tcpClient.Send(data, true);
                }
                catch (Exception err)
                {
                    operMessageBox(false);
                    MessageBox.Show(err.Message);
                }
                #endregion
            }
        }

        /// <summary>
        /// The second step of a batch save: it sends dtSourceNew itself inside aryList as an
        /// InsertData request.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;
            #region 向服务器发送保存请求
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_backDart";
            cmSend.aryList.Add(dtSourceNew);
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception err)
            {
                operMessageBox(false);
                MessageBox.Show(err.Message);
            }
            #endregion
        }

        /// <summary>
        /// Each pair is [row index, column index] in dgNew; the cell it names is flagged with the
        /// server flag, so later local edits cannot clear it on their own.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] lstTemp = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(this.dgNew, lstTemp[0], lstTemp[1]);
                actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// Marks a dgNew cell as a duplicate or clears the mark, keeping dicCellErr, the cell
        /// border and dgNew.repeatCheckOk in step. lstTemp holds the entry for dgc, if there is
        /// one, so it has zero or one items.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            Dictionary<object, string> lstTemp = dicCellErr.Where(c => { return (c.Key as DataGridCell).Equals(dgc); }).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)      //如果是错误
            {
                dgNew.repeatCheckOk = false;
                // A red border is the visible mark for a flagged cell.
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (isFromServerRltExc)
                {
                    // The Tag records that the server raised this flag, and later clearing checks
                    // for this.
                    dgc.Tag = "FromServerRltExc";
                }
                // Adding only when the cell is absent avoids Dictionary.Add throwing on a cell
                // flagged twice.
                if (lstTemp.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                if (lstIntErr != null)//此时主要是在全体数据验证时 从错误列表中移除正确的项
                {
                    int[] lstRowClmn = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    // Only the first matching pair is removed.
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], lstRowClmn))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (lstTemp.Count != 0)    //如果已经存在('此时' 主要是其它的行选择了当前的选项)	
                {

                    if (isFromServerRltExc)        //如果是在服务器收到消息向客户端反射异常导致出错 此时要故意保留dicCellErr信息 防止用户进行修改时发向服务器
                    {
                        //做清空工作  条件：1.行项必须相同  2.在服务器验证重复的字段上必须相同	
                        int iRowIndex = this.dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);       //获取dgNew中当前的行索引
                        string strField = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;        //此列上绑定字段名
                        // A server-flagged cell is cleared only if no local duplicate is recorded
                        // for the same field and row, so a cell that still clashes locally keeps
                        // its flag.
                        IEnumerable<Dictionary<string, int>> ienTemp = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(strField) && c.ContainsValue(iRowIndex));
                        if (ienTemp.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        // A flag raised only by a local check is cleared without further checks.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }

                }



                // repeatCheckOk becomes true only once every flagged cell has been cleared.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        /// <summary>
        /// Runs the local duplicate check first and then the server check for an edited cell in a
        /// checked column; edits to other columns and blank values trigger neither.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            //只要编辑了就会进入此事件

            OperMode = DataOperMode.None;
            if (lstRepeatCheck == null || lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)      //在不用检测的列中编辑了 返回
                return;
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string strField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;        //此列上绑定字段名
            // The cell is found as the parent of the editing TextBox, so this assumes the editing
            // element sits directly in the cell.
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string strVal = (e.EditingElement as TextBox).Text.ToString();
            if (strVal.Replace(" ", "") == "")       //如果值为空 返回
                return;

            dgCurChkCell = dgc;

            // App.localRepeatCheck may change dicCellErr and the field/row list through ref; a
            // false result blocks saving.
            if (!App.localRepeatCheck(dgc, dtSourceNew, this.dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }

            // The server check always sends the value under the key earCode with the farm code,
            // whatever field the column binds.
            ArrayList alSendArg = new ArrayList();
            Dictionary<string, string> dicFields = new Dictionary<string, string>();
            dicFields.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicFields.Add("earCode", strVal);

            alSendArg.Add(dicFields);

            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.SowPigManager.C_t_backDart", alSendArg);
        }

        /// <summary>
        /// When a row unloads, the local check is run again for the first flagged cell in that row,
        /// so the flags on rows it clashed with can update.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgcTemp = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgcTemp.Item == e.Row.Item)     //只要项相同即可
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, this.dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    // The loop stops at the first match, since the ref call may have changed
                    // dicCellErr, which the loop indexes into.
                    break;
                }
            }
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

        /// <summary>
        /// Hides both the black overlay and the edit window.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 填充右键弹出菜单
        /// 右键菜单顺序在此方法中决定
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu RightCtnMenu = new ContextMenu();
            RightCtnMenu.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);  // 自动找子菜单的字体
            RightCtnMenu.Tag = dataGrid;
            RightCtnMenu.MouseMove += cm_MouseMove;

            //填充菜单
            MenuItem editMenu = new MenuItem();
            editMenu.Header = "编辑";
            editMenu.FontSize = 15;
            editMenu.Icon = new Image{ Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            editMenu.Click += btEdit_Click;
            MenuItem delMenu = new MenuItem();
            delMenu.Header = "删除";
            delMenu.FontSize = 15;
            delMenu.Icon = new Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            delMenu.Click += btDel_Click;
            RightCtnMenu.Items.Add(delMenu);

            //菜单权限过滤
            App.contextMenuPower(this, RightCtnMenu);

            dataGrid.ContextMenu = RightCtnMenu;
            RightCtnMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// 右键菜单鼠标移入事件 设置字体颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only the first menu item is restyled. Outside the menu bounds its icon is hidden,
            // and strictly inside the icon is shown; a point exactly on an edge matches neither
            // branch and leaves the item as it is.
            ContextMenu cm = sender as ContextMenu;
            Point point = System.Windows.Input.Mouse.GetPosition(cm);
            //如果鼠标在cm控件的范围外或者y小于0
            if (point.X > cm.Width || point.X < 0 || point.Y > cm.Height || point.Y < 0)
            {
                MenuItem op0 = cm.Items[0] as MenuItem;
                Image img0 = op0.Icon as Image;
                img0.Visibility = Visibility.Collapsed;
                op0.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if ((point.X < cm.Width && point.X > 0) && (point.Y < cm.Height && point.Y > 0))
            {
                MenuItem op0 = cm.Items[0] as MenuItem;
                Image img0 = op0.Icon as Image;
                img0.Visibility = Visibility.Visible;
                op0.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// 右键菜单打开此事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // All items are hidden when no row is selected or the pointer is within 27
            // device-independent units of the grid's top; otherwise all are shown.
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem op0 = dg.ContextMenu.Items[i] as MenuItem;
                Point p = System.Windows.Input.Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || p.Y <= 27)
                {
                    op0.Visibility = Visibility.Collapsed;
                }
                else
                {
                    op0.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 列表右键弹出，先选择行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Selects the row under the pointer so the menu acts on the row that was
            // right-clicked. The menu is cancelled when nothing is selected or the pointer is
            // within 40 units of the top.
            DataGrid dg = sender as DataGrid;

            //选中行
            Point point = System.Windows.Input.Mouse.GetPosition(dg);
            DataGridRow objRow = TreeHelper.FindPointProperty<DataGridRow>(dg, point);
            DataGridRow row = objRow;
            if (row != null)
            {
                row.IsSelected = true;
            }
            //如果没有选中行
            if (dg.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 获取数据表
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Every query carries the page index, the current sort, the export flag and the
            // filter: the farm code plus the two date pickers' texts as shown, which are empty
            // when no date is chosen.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;      //启用或冻结的查询也显示
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;        //对View所有的查询需开启此标识
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_backDart";

            Dictionary<string, string> dicPara = new Dictionary<string, string>();
            dicPara.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicPara.Add("checkDateStart", dpCheckDateStart.Text);
            dicPara.Add("checkDateEnd", dpCheckDateEnd.Text);
            cmSend.aryList.Add(dicPara);

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }

            // Set after every send, even one that failed, so page-combo changes are ignored from
            // then on.
            isSelectClick = false;
        }

        /// <summary>
        /// 分页显示相关开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(iCurrent);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Stops at page 1; for example, with iCurrent at 3 it becomes 2 and page 2 is
            // requested.
            if (iCurrent > 1)
            {
                int pageIndex = --iCurrent;
                FindData(pageIndex);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Stops at iMaxPageCount; with its default of 1, Next never sends a request.
            if (iCurrent < iMaxPageCount)
            {
                int pageIndex = ++iCurrent;
                FindData(pageIndex);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iCurrent);
        }

        /// <summary>
        /// The selected item's text is parsed as a page number; iCurrent is not updated here.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isSelectClick == false)
                return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
            /* 分页显示相关结束*/

        }

        /// <summary>
        /// The name check is skipped when the text is blank or equals the original name stored in
        /// Tag by btEdit_Click.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox sendTxt = sender as TextBox;

            if (sendTxt.Text.Replace(" ", "") == "" || sendTxt.Text == sendTxt.Tag.ToString())
                return;

            ArrayList alSendArg = new ArrayList();
            Dictionary<string, string> dicFields = new Dictionary<string, string>();
            dicFields.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicFields.Add("name", sendTxt.Text);
            alSendArg.Add(dicFields);

            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.SowPigManager.C_t_backDart", alSendArg);
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The header shows a 1-based row number; LoadingRow fires again when a virtualized row
            // container is reused, so the number follows the row's current index.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// On success, the busy box text changes and save sends the rows; on failure, the box stays
        /// open showing the failure text.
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

        /// <summary>
        /// The overlay panel and spans are copied to the box on every call, so it always covers the
        /// page with the current values.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = this.spBG;
            bdMessageBox.clnCount = this.clnCount;
            bdMessageBox.rowCount = this.rowCount;
            if (isOpen)
                bdMessageBox.openMessageBox();
            else
                bdMessageBox.closeMessageBox();
        }

        /// <summary>
        /// DataGrid的MouseMove事件 高亮行
        /// 当鼠标在DataGrid中移动时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Restores the previous row's brush and then highlights the row under the pointer,
            // saving its brush first. Leaving rows for empty space restores the last row without
            // setting a new one, and dgrPre keeps pointing to that row.
            Point point = e.GetPosition(this.dgFind);//获取当前鼠标指针位于DataGrid的坐标
            DataGridRow objRow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
            DataGridRow row = objRow;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;//恢复当前行
            }
            if (objRow != null)
            {
                scb = row.Background as SolidColorBrush;
                row.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = row;
            }
        }

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {

        }

        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {

        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Any TextBox content of a cell that receives focus is made read-only.
            var v = sender as DataGridCell;
            if (v.Content is TextBox)
                (v.Content as TextBox).IsReadOnly = true;
        }

        /// <summary>
        /// Export asks for page 1 with the current filter and sort, marked with isExport.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled stops the grid's own in-memory sort, so the server does the sorting. The
            // column must be a DataGridTextColumn, or the cast fails and the Binding access
            // throws.
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);
            // The direction flips after every header click, whatever the column; for example,
            // clicking column A sorts descending, then clicking column B sorts ascending.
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
