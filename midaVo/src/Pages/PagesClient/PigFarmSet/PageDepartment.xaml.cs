/*
 * Runs a WPF page for keeping the department list of the current pig farm. It has a search grid
 * (dgFind) and an entry grid (dgNew), each backed by its own DataTable, and an overlay window for
 * editing one row. Each user action builds a ClassMsg aimed at
 * "jnDataServer.Control.Client.PigFarmSet.C_t_department", serialises it with GetBinaryFormatData
 * and sends it over App.tcpClient. Replies come in through the InterNetMessage Reivce* methods,
 * which queue them on the UI thread and pass the page to a new C_t_department. Duplicate names are
 * checked per cell as each edit ends and again for the whole batch on save, with flagged cells
 * kept in dicCellErr and dgNew.repeatCheckOk. Page_Loaded must run before the other handlers
 * because it creates the tables, lstRepeatCheck and the span counts they use.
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

using midaVo.Method;
using midaVo.CustomControl;
using midaVo.Control;
using midaVo.Control.Client.PigFarmSet;
using DataModule.Method;
using DataModule;
using DataModule.Model.Client.PigFarmSet;
using System.IO;
using System.Windows.Media.Imaging;

namespace midaVo.Pages.PagesClient.PigFarmSet
{
    /// <summary>
    /// PageDepartment.xaml 的交互逻辑
    /// </summary>
    public partial class PageDepartment : Page, InterNetMessage
    {

        /// <summary>
        /// Delegates bound once in the constructor to Select, Insert, Edit, Delete and CheckRepeat.
        /// The Reivce* methods queue them on the Dispatcher, so reply handling touches controls
        /// only on the UI thread.
        /// </summary>
        public HandlerSelect mothedSelect;  //代理（接收消息用）
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Backing table for dgFind. Page_Loaded creates it as an empty schema clone of the
        /// M_t_department table, with defaults set on the mark and farmCode columns.
        /// </summary>
        public DataTable dtSourceFind;  //数据源，用于DataGrid显示
        /// <summary>
        /// Backing table for dgNew. It starts as a copy of dtSourceFind's schema and defaults,
        /// holds the rows typed in for insertion, and is sent whole for validation and for saving.
        /// </summary>
        public DataTable dtSourceNew;
        /// <summary>
        /// Grid in use: "dgNew" in entry mode and "dgFind" in search mode. btnNew_Click and
        /// btnFind_Click set it.
        /// </summary>
        public string curDataGrid;      //当前的DataGrid
        /// <summary>
        /// Row/column index pairs. actionDicCellErr removes a cell's pair when it clears that
        /// cell's error, and skips this step entirely while the list is null.
        /// </summary>
        public List<int[]> lstIntErr;       //行列的err：index

        public delegate void HandlerSelect(ClassMsg cmRecv);        //代理（接收消息用）
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Set in dgNew_CellEditEnding just before a server check is sent. It holds only the last
        /// cell sent; an earlier cell is overwritten.
        /// </summary>
        public DataGridCell dgCurChkCell = null;        //正在检查重复的单元格

        /// <summary>
        /// Insert while a batch save is being validated, Edit after btEdit_Click, and None
        /// otherwise. save(), entering entry mode, an empty batch and every finished cell edit set
        /// it back to None.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None; //默认不操作

        /// <summary>
        /// Page_Loaded reads these with Grid.GetColumn and Grid.GetRow on the page's root Grid.
        /// They are then used as ColumnSpan and RowSpan for the overlay, the edit window and the
        /// message box.
        /// </summary>
        private int clnCount;   //当前页所跨越的列数
        private int rowCount;   //当前页所跨越的行数

        /// <summary>
        /// Each handler delegate is created once here, so every Reivce* call reuses the same
        /// instance.
        /// </summary>
        public PageDepartment()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region InterNetMessage成员接口

        /// <summary>
        /// 指令查找
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke returns at once. Select runs later on the UI thread, after any work
            // already queued there.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);   //异步访问UI线程上的元素          
        }

        /// <summary>
        /// 指令插入
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);   //异步访问UI线程上的元素      
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);   //异步访问UI线程上的元素 
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);   //异步访问UI线程上的元素 
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);   //异步访问UI线程上的元素 
        }

        #endregion

        /// <summary>
        /// 查找数据
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Select(ClassMsg cmRecv)
        {
            // A new C_t_department is created for every reply, so nothing held in that object
            // lasts from one reply to the next on this page.
            C_t_department c_t_department = new C_t_department();
            c_t_department.Select(this, cmRecv);
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Insert(ClassMsg cmRecv)
        {
            C_t_department c_t_department = new C_t_department();
            c_t_department.Insert(this, cmRecv);
        }

        /// <summary>
        /// 编辑数据
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Edit(ClassMsg cmRecv)
        {
            C_t_department c_t_department = new C_t_department();
            c_t_department.Edit(this, cmRecv);
        }


        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Delete(ClassMsg cmRecv)
        {
            C_t_department c_t_department = new C_t_department();
            c_t_department.Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            C_t_department c_t_department = new C_t_department();
            c_t_department.CheckRepeat(this, cmRecv);
        }

        /// <summary>
        /// Result flag for the whole-batch duplicate check. It is false until something sets it.
        /// </summary>
        public bool blnCheckRlt = false;    //所有数据后台重复检测结果
        /// <summary>
        /// Cells currently marked as duplicates, keyed by the DataGridCell object. checkLocalErr
        /// blocks saving while any entry exists. actionDicCellErr and dgNew_UnloadingRow set
        /// dgNew.repeatCheckOk back to true only once the dictionary is empty.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>(); // key:dgCell Value:错误关联msg
        

        /// <summary>
        /// Headers of dgNew columns whose values must be unique. Page_Loaded fills it, and
        /// actionAllCellToServer and dgNew_CellEditEnding match column headers against these
        /// strings.
        /// </summary>
        List<string> lstRepeatCheck;

        /// <summary>
        /// FindData sets this to false after each query. While it is false,
        /// cmbPageGoTo_SelectionChanged ignores selection changes.
        /// </summary>
        public bool isSelectClick = true;

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //加入公用排序
            if (App.addSourceToDic(this))
            {
                // The context menu is attached only when App.contextMenuPower allows it for this
                // page. Otherwise dgFind has no Edit/Delete menu at all.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }
                dgNew.sourceClassName = this.GetType().Name;

                // Clone copies only the schema. The defaults set next then apply to every new row:
                // mark becomes "True" and farmCode comes from the first row of App.dt_PigFarm.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_department()).Clone();
                dtSourceFind.Columns["mark"].DefaultValue = "True";
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();

                // The copy is taken after the defaults are set, so dtSourceNew inherits them as
                // well.
                dtSourceNew = dtSourceFind.Copy();
                

                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;


                // Both lists use the visible header text. actionAllCellToServer indexes [0] into
                // the columns that match these headers, so a renamed header must be changed here
                // too.
                List<string> lstNeedSet = new List<string> { "部门名称" };

                lstRepeatCheck = new List<string> { "部门名称" };

                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn (lstNeedSet);

            }
            //最大化窗体
            Method.CtrlsOper.MaxWindowClient(this);

            //获取当前页列所跨越的行列属性
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
            
        }

        #region 画面内逻辑操作
        /// <summary>
        /// 录入页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button's label doubles as the mode flag. "录入" means the search panel is showing
            // and a click opens the entry panel; any other label switches back to search.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // dgNew is rebound to dtSourceNew every time entry mode opens.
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

        /// <summary>
        /// 查询页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";

            // Clicking the search button always resets the sort to the default before asking for
            // page 1.
            initOrderFieldAndOrderDirection();

            FindData(1);
            
        }
        //恢复查询的排序为默认
        private void initOrderFieldAndOrderDirection()
        {
            // An empty orderByField leaves the order to the server. orderSortColumnDirection is
            // reset as well, so the next header click sends "desc" again.
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// 保存页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            //本地所有数据检测 
            if (!checkLocalErr()) return;
            
            //准换到服务器验证
            OperMode = DataOperMode.Insert;  //设定操作模式为插入 
            // Only the validation request is sent here. The actual insert happens in save(), which
            // exeAllCheckSuccessOper calls when the result passed to it is a success.
            actionAllCellToServer();

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // This only hides the overlay and the edit window. The edit boxes keep their text
            // until btEdit_Click fills them again.
            finishEdit();
        }

        /// <summary>
        /// 更新编辑结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tgb = sender as ToggleButton;
            // Any non-null Tag on the toggle button blocks the update with a duplicate-name
            // message.
            if (tgb.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            ClassMsg msg = new ClassMsg();
            msg.cmd = msgCommand.EditData;
            msg.mtype = msgType.SendRequest;
            msg.source = this.GetType().Name;
            msg.target = "jnDataServer.Control.Client.PigFarmSet.C_t_department";
            Dictionary<string, string> dicTemp = new Dictionary<string, string>();
            // bdEditWindow.Tag holds the row id stored by btEdit_Click, so this handler depends on
            // the edit window having been opened first.
            dicTemp.Add("id", bdEditWindow.Tag.ToString());
            dicTemp.Add("deptName", txtEditDeptName.Text.Trim());
            dicTemp.Add("manager", txtEditManager.Text.Trim());
            // mark is sent as "True" or "False". IsChecked.Value needs the check box to be checked
            // or unchecked, not in the null state.
            dicTemp.Add("mark", chkMark.IsChecked.Value.ToString());
            dicTemp.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            msg.aryList.Add(dicTemp);
            // A send failure is only shown to the user. The edit window stays open and nothing is
            // retried.
            Byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(msg);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Uses the row selected in dgFind. dgFind_ContextMenuOpening selects the row under the
            // pointer and cancels the menu when no row is selected, so the menu items normally
            // have a row to act on.
            DataRow row = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除部门 " + row["deptName"].ToString() + " 吗？将删除该部门相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Error) != MessageBoxResult.Yes) return;
            MenuItem mt = sender as MenuItem;
            ClassMsg msg = new ClassMsg();
            msg.cmd = msgCommand.DeleteData;
            msg.mtype = msgType.SendRequest;
            msg.source = this.GetType().Name;
            msg.target = "jnDataServer.Control.Client.PigFarmSet.C_t_department";
            // Only the row id goes in the request; the server side decides what data goes with it.
            msg.aryList.Add(row["id"].ToString());
            Byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(msg);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit; //设定操作模式为编辑
            DataRow row = (dgFind.SelectedItem as DataRowView).Row;
            // ImportRow puts a copy of the selected row into a one-row clone. The values read
            // below come from that copy, not from the live grid row.
            DataTable dtRepeat = ((dgFind.ItemsSource as DataView).Table).Clone();
            dtRepeat.ImportRow(row);

            //编辑窗口背景
            spBG.Background = Brushes.Black;
            // The dark background and the edit window both span clnCount columns and rowCount
            // rows, as read in Page_Loaded.
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            //编辑窗口
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            bdEditWindow.Tag = dtRepeat.Rows[0]["id"].ToString();

            txtEditDeptName.Text = dtRepeat.Rows[0]["deptName"].ToString();
            // txtName_LostFocus compares the text against this Tag and skips the server check
            // while the name is unchanged.
            txtEditDeptName.Tag = dtRepeat.Rows[0]["deptName"].ToString();   //不修改的情况下 重复检测结果仍返回该值
            txtEditManager.Text = dtRepeat.Rows[0]["manager"].ToString();
            // The grid shows an enabled department's mark as "启用". Any other text leaves the box
            // unchecked.
            chkMark.IsChecked = dtRepeat.Rows[0]["mark"].ToString() == "启用" ? true : false;    //启用禁用标志
        }

        /// <summary>
        /// 本地所有的检测
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            //检测是否有重复的  
            if (dicCellErr.Count != 0)
            {
                // Any flagged cell, whether flagged locally or by the server, stops the save
                // before the required-field check runs.
                MessageBox.Show("名称不能重复！");
                return false;
            }

            //检测是否为空
            string emptyCells = dgNew.checkAllData();
            // A non-empty result from checkAllData is shown in quotes as the list of required
            // items, and the save stops.
            if (emptyCells != "")
            {
                MessageBox.Show("\"" + emptyCells + "\"是必填项！");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 转换表并发送 准备与服务器验证
        /// </summary>
        private void actionAllCellToServer()
        {
            // With no rows, nothing is sent: the mode returns to None and dgNew is allowed to add
            // rows again.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            ArrayList aryList = new ArrayList();
            List<int> newCheckedWidlts = new List<int>();

            for (int i = 0; i < lstRepeatCheck.Count; i++)
            {
                // Finds each checked header's column and keeps its DisplayIndex. That index is
                // later used to index dgNew.Columns, which assumes the columns are shown in their
                // declared order.
                newCheckedWidlts.Add(dgNew.Columns.Where(c => c.Header.ToString() == lstRepeatCheck[i]).Select(c => c.DisplayIndex).ToList()[0]);
            }

            // Request layout: one "farmCode" entry, then one entry per row whose key is that row's
            // list of [row, column] pairs and whose value maps each checked field to its text.
            // Example: with one checked column at index 1 and two rows, the keys are [[0,1]] and
            // [[1,1]]. Keys are new list objects, so they never collide.
            Dictionary<object, object> dicDataOnly = new Dictionary<object, object>();
            dicDataOnly.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString()); //不要忘了此行
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                List<int[]> lstInt = new List<int[]>();
                Dictionary<string, string> dicDataCheck = new Dictionary<string, string>();
                for (int j = 0; j < newCheckedWidlts.Count; j++)
                {
                    //将行、列存入
                    int[] arrInt = { i, newCheckedWidlts[j] };
                    lstInt.Add(arrInt);


                    // A checked column that is not a text column stops the whole send, because the
                    // field name is read from the text column's binding path.
                    if (!(dgNew.Columns[newCheckedWidlts[j]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string field = ((dgNew.Columns[newCheckedWidlts[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicDataCheck.Add(field, dtSourceNew.Rows[i][field].ToString());
                }

                dicDataOnly.Add(lstInt, dicDataCheck);
            }
            aryList.Add(dicDataOnly);
            // The trailing "batch" entry and the table in msg.tables set this InsertData request
            // apart from the one save() sends, which carries dtSourceNew inside aryList instead.
            aryList.Add("batch");
            ClassMsg msg = new ClassMsg();
            msg.cmd = msgCommand.InsertData;
            msg.mtype = msgType.SendRequest;
            msg.source = this.GetType().Name;
            msg.target = "jnDataServer.Control.Client.PigFarmSet.C_t_department";
            msg.aryList = aryList;
            msg.tables.Add(dtSourceNew);
            Byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(msg);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 执行保存 该保存有可能在验证完成后（成功）调用 
        /// </summary>
        public void save()
        {
            // Sends dtSourceNew as the only aryList item of an InsertData request, with no "batch"
            // marker and no tables entry.
            OperMode = DataOperMode.None;
            ClassMsg msg = new ClassMsg();
            msg.cmd = msgCommand.InsertData;
            msg.mtype = msgType.SendRequest;
            msg.source = this.GetType().Name;
            msg.target = "jnDataServer.Control.Client.PigFarmSet.C_t_department";
            msg.aryList.Add(dtSourceNew);
            Byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(msg);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// 根据列表指定单元格 设定错误 并附加相关信息
        /// </summary>
        /// <param name="lstInt"></param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each pair is [row index, column index] as built in actionAllCellToServer. Every cell
            // listed is flagged as a duplicate reported by the server.
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] indexRC = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, indexRC[0], indexRC[1]);
                actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// 操作错误值集合
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr"></param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            //获取集合中具备有此单元格的key（正常情况只有有0或1个）
            Dictionary<object, string> tmpDicCell = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            // tmpDicCell is empty when dgc is not flagged yet. This keeps the same cell from being
            // added to dicCellErr twice.
            if (isErr)
            {

                //将err标记打加入检测字典
                dgNew.repeatCheckOk = false;
                // Any error sets the overall result to false and gives the cell a red border.
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (isFromServerRltExc)
                {
                    // This Tag marks a duplicate reported by the server. The clearing branch below
                    // treats such cells differently.
                    dgc.Tag = "FromServerRltExc";  //用于区分此次检测是从服务器返回的重复
                }
                if (tmpDicCell.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }


            }
            else
            {
                //取消err标记
                if (lstIntErr != null)
                {
                    //本地检测时 将从触犯检测时的所有检测cell的行列index集合中移除 用于下次判定
                    int[] rowColumnIndex = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    // Only the first matching pair is removed; the loop stops after it.
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], rowColumnIndex))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (tmpDicCell.Count != 0)
                {
                    // For a clear that comes with isFromServerRltExc, the flag stays while
                    // lstLocalRepeatDicFieldRowIndex still records a local duplicate for this
                    // field and row. The Tag, border and entry are removed only when no such
                    // record exists.
                    if (isFromServerRltExc)
                    {
                        //获取该单元格的字段
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        // A record matches when it has the field as a key and the row index among
                        // any of its values, not necessarily as the value of that key.
                        IEnumerable<Dictionary<string, int>> query = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (query.Count() == 0)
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


                // repeatCheckOk becomes true only when no flagged cell is left in dgNew.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }



        /// <summary>
        /// 编辑完成后 检测重复值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Every finished cell edit resets the mode, including edits in columns that are not
            // checked.
            OperMode = DataOperMode.None;   //设定操作模式为无

            //是否需要检测
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1) return;

            // Only columns listed in lstRepeatCheck get this far. They must be text columns so the
            // field name can be read from the binding path.
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string field = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            //获取当前单元格
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;

            //被检测内容为空格不检测
            string val = (e.EditingElement as TextBox).Text;
            // A value made only of spaces is neither checked locally nor sent. Only spaces are
            // removed for this test, not tabs or other whitespace.
            if (val.Replace(" ", "") == "") return;

            //为方便检测后操作  为了明确 重复性检测 哪个单元格重复 特记录该值 
            dgCurChkCell = dgc;


            //本地检测优先  在服务器验证之前
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                // A local failure only clears repeatCheckOk. The server check below is sent either
                // way.
                dgNew.repeatCheckOk = false; //将最终的重复性检测结果设为失败 
            }


            //如果需要检测 send
            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dicDataCheck = new Dictionary<string, string>();
            // Every server check carries the current farm's code along with the field value.
            dicDataCheck.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString()); //不要忘了此行

            // The key is the column's binding path. The value is the editor's text, because the
            // row has not taken the new value yet when CellEditEnding fires.
            dicDataCheck.Add(field, val);
            aryList.Add(dicDataCheck);

            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_department", aryList);
        }


        /// <summary>
        /// 修改后 重新检测其他行
        /// </summary>
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>(); //记录的本地重复  fields（由于性能原因 其他的服务器端检测的错误没记录，毕竟在定位时要遍历整个表～）

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // NamedObject is the type of the grid's new-item placeholder row, which holds no data
            // to recheck.
            if (e.Row.Item.GetType().Name == "NamedObject") return;

            // 先检测可能存在的 重复错误并标记  
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                // Finds the first flagged cell on the row being unloaded and runs the local
                // duplicate check again from that cell. At most one cell is rechecked for each
                // unloaded row.
                DataGridCellInfo dgCI = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgCI.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }

            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true; //将最终的重复性检测结果设为成功
            }
        }

        public void finishEdit()
        {
            // Hides the overlay and the edit window without resetting OperMode, which stays Edit
            // until another action changes it.
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }

        #endregion

        #region 右键菜单

        /// <summary>
        /// 为DataGrid加载右键菜单
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu dataGridContextMenu = new ContextMenu();
            dataGridContextMenu.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // The grid is kept in the menu's Tag so cm_Loaded can reach it from the menu.
            dataGridContextMenu.Tag = dataGrid;
            dataGridContextMenu.MouseMove += new MouseEventHandler(cm_MouseMove);

            //编辑
            MenuItem EditMenuItem = new MenuItem();
            EditMenuItem.Header = "编辑";
            EditMenuItem.FontSize = 15;
            EditMenuItem.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            EditMenuItem.Click += new RoutedEventHandler(btEdit_Click);
            dataGridContextMenu.Items.Add(EditMenuItem);

            //删除
            MenuItem DelMenuItem = new MenuItem();
            DelMenuItem.Header = "删除";
            DelMenuItem.FontSize = 15;
            DelMenuItem.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            // cm_MouseMove depends on this order: Edit at index 0 and Delete at index 1.
            DelMenuItem.Click += new RoutedEventHandler(btDel_Click);
            dataGridContextMenu.Items.Add(DelMenuItem);

            // Called after both items are added, so it receives the complete menu.
            App.contextMenuPower(this, dataGridContextMenu);

            dataGrid.ContextMenu = dataGridContextMenu;
            dataGridContextMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point point = Mouse.GetPosition(cm);
            // Outside the menu bounds, both icons hide and both items take the out-of-menu color.
            // Inside, the icons show and Edit and Delete take their own colors. A point exactly on
            // an edge matches neither branch and changes nothing.
            if ((point.X > cm.Width) || (point.X < 0) || (point.Y > cm.Height) || (point.Y < 0))
            {
                MenuItem item = cm.Items[0] as MenuItem;
                Image img = item.Icon as Image;
                img.Visibility = Visibility.Hidden;
                item.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem item1 = cm.Items[1] as MenuItem;
                Image img1 = item1.Icon as Image;
                img1.Visibility = Visibility.Hidden;
                item1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if ((point.X < cm.Width) && (point.X > 0) && (point.Y < cm.Height) && (point.Y > 0))
            {
                MenuItem item = cm.Items[0] as MenuItem;
                Image img = item.Icon as Image;
                img.Visibility = Visibility.Visible;
                item.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem item1 = cm.Items[1] as MenuItem;
                Image img1 = item1.Icon as Image;
                img1.Visibility = Visibility.Visible;
                item1.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// 在cm加载的时候根据条件设定菜单项的Visibility
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {

            DataGrid dg = ((sender as ContextMenu).Tag as DataGrid);
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {

                MenuItem mt = dg.ContextMenu.Items[i] as MenuItem;
                Point curP = Mouse.GetPosition(dg);
                // Every item is hidden when no row is selected or when the pointer is within the
                // top 27 pixels of the grid.
                if (dg.SelectedItem == null || curP.Y <= 27) mt.Visibility = Visibility.Hidden; else mt.Visibility = Visibility.Visible;
            }

        }

        #endregion

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point curP = Mouse.GetPosition(dg);
            // A right-click on a row selects that row first, so Edit and Delete act on the row
            // under the pointer.
            DataGridRow dgR = TreeHelper.FindPointProperty<DataGridRow>(dg, curP);
            if (dgR != null)
            {
                dgR.IsSelected = true;
            }
            if (dg.SelectedItem == null || curP.Y <= 40)    //列头高度40
            {
                // Handled stops the menu from opening over the header or when no row is selected.
                e.Handled = true;
            }
        }

        #region 模糊查询
        private void FindData(int pageIndex)
        {
            ClassMsg msg = new ClassMsg();
            msg.cmd = msgCommand.SelectData;
            msg.mtype = msgType.SendRequest;
            // Page indexes start at 1. This method never changes iCurrent; the paging handlers
            // keep it in step themselves.
            msg.iTargetPageIndex = pageIndex;
            msg.msgRltDisplay = false;
            msg.displayDisabled = true;
            msg.isManualQuery = true;
            msg.orderByField = orderByField;
            msg.orderDirection = orderDirection;
            msg.source = this.GetType().Name;
            msg.target = "jnDataServer.Control.Client.PigFarmSet.C_t_department";
            Dictionary<string, string> dicTemp = new Dictionary<string, string>();
            dicTemp.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The name filter is sent exactly as typed, without trimming.
            dicTemp.Add("deptName", txtDeptName.Text);
            msg.aryList.Add(dicTemp);
            Byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(msg);
            try
            {
                App.tcpClient.Send(bySend);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Clearing isSelectClick stops cmbPageGoTo_SelectionChanged from sending more queries.
            isSelectClick = false;
        }

        /// <summary>
        /// iMaxPageCount starts at 1. The previous and next buttons keep iCurrent between 1 and
        /// iMaxPageCount.
        /// </summary>
        public int iMaxPageCount = 1;     //最多页码
        public int iCurrent = 1;   //当前页

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                // Pre-decrement: from page 3 this asks for page 2 and leaves iCurrent at 2.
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

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick) return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is parsed as the page number. iCurrent is not updated
                // here.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        #endregion



        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        //失去焦点检测是否已存在的数据
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Blank names and names equal to the Tag (the value shown when editing began) are not
            // sent for checking.
            if (tb.Text.Replace(" ", "") == "") return;
            // The Tag must be set before focus is lost, as btEdit_Click does; calling ToString on
            // a null Tag throws.
            if (tb.Text == tb.Tag.ToString())
            {
                return;
            }

            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dicRealRepeatCheck = new Dictionary<string, string>();
            dicRealRepeatCheck.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicRealRepeatCheck.Add("deptName", tb.Text);
            aryList.Add(dicRealRepeatCheck);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_department", aryList);
        }

        /// <summary>
        /// The row dgFind_MouseMove highlighted last, and that row's background before
        /// highlighting, which is restored on the next move.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show positions starting at 1 within the rows of the current page.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        #region 警告提示框

        /// <summary>
        /// On success the message box stays open while save() sends the table. On failure only the
        /// message is shown, and nothing is sent.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {

            //输出check结果
            if (isSuccess)
            {
                operMessageBox(true, "验证已通过，正在保存...");

                //执行保存
                save();
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }

        }

        /// <summary>
        /// spBG and the span counts are passed on every call so the message box can cover the page
        /// before it opens or closes.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = spBG;
            bdMessageBox.clnCount = clnCount;
            bdMessageBox.rowCount = rowCount;
            if (isOpen)
                bdMessageBox.openMessageBox();
            else
                bdMessageBox.closeMessageBox();
        }

        #endregion

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point curP = e.GetPosition(dgFind);
            DataGridRow dgR = TreeHelper.FindPointProperty<DataGridRow>(dgFind, curP);

            if (dgrPre != null)
            {
                // The previous row is restored before the current background is recorded. Moving
                // within the same row therefore records its real background, not the highlight
                // color.
                dgrPre.Background = scb as SolidColorBrush;
            }
            if (dgR != null)
            {
                scb = dgR.Background as SolidColorBrush;
                dgR.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgR;
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // A TextBox inside a focused cell becomes read-only, so cells wired to this handler
            // cannot be typed into.
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Server-side sort state. orderDirection is what the next query uses;
        /// orderSortColumnDirection is what the following header click will use.
        /// </summary>
        string orderByField = "";
        string orderDirection = "desc";
        string orderSortColumnDirection = "desc";
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled stops the grid from sorting only the rows on the current page. The server
            // returns page 1 in the requested order instead.
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            // Every sortable dgFind column must be a DataGridTextColumn with a Binding, or this
            // line throws.
            orderByField = ((e.Column as System.Windows.Controls.DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);
            // The direction toggles after sending and is shared by all columns. Clicking the name
            // header and then the manager header sends "desc" and then "asc", and a third click of
            // either sends "desc".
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
