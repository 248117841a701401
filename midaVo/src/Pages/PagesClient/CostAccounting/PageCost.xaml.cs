/*
 * A WPF page for entering and querying cost and expense records: new rows are typed into dgNew,
 * and query results are shown page by page in dgFind. Every request is a ClassMsg serialized with
 * GetBinaryFormatData and sent through App.tcpClient to the C_t_cost target. Replies arrive
 * through the Reivce* methods, which marshal them onto the UI thread and pass the page to a fresh
 * C_t_cost, and that object reads and updates the page's public state. To save, checkLocalErr runs
 * first, then actionAllCellToServer sends a batch duplicate check, and
 * exeAllCheckSuccessOper(true) then calls save. The insert path shares dtSourceNew, dicCellErr,
 * lstIntErr and OperMode, which is why those members are public.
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
using System.Windows.Input;
using System.Windows.Media;
using midaVo.Method;
using DataModule;
using midaVo.CustomControl;
using midaVo.Control.Client.CostAccounting;
using NPOI.HSSF.UserModel;

namespace midaVo.Pages.PagesClient.CostAccounting
{
    /// <summary>
    /// PageCost.xaml 的交互逻辑
    /// </summary>
    public partial class PageCost : Page, InterNetMessage
    {
        /// <summary>
        /// Points at the cell whose value is being checked in dgNew_CellEditEnding, so that reply
        /// handlers can find it and restore its colour.
        /// </summary>
        public DataGridCell dgCurChkCell = null; // 操作时当前正在改变的单元格，用于保存操作后恢复该单元格的颜色 
        /// <summary>
        /// Each delegate wraps the matching instance method, so that Dispatcher.BeginInvoke can
        /// queue it with the received message as its only argument.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        public delegate void HandlerSelect(ClassMsg cmRecv);

        public delegate void HandlerInsert(ClassMsg cmRecv);

        public delegate void HandlerEdit(ClassMsg cmRecv);

        public delegate void HandlerDelete(ClassMsg cmRecv);

        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Query results bound to dgFind; its schema comes from M_t_cost in Page_Loaded.
        /// </summary>
        public DataTable dtSourceFind = null;
        /// <summary>
        /// Rows typed on the entry screen, bound to dgNew; the batch duplicate check and save both
        /// send this whole table.
        /// </summary>
        public DataTable dtSourceNew = null;
        /// <summary>
        /// Tells reply handlers which operation is in progress: Insert when Save is clicked, Edit
        /// when the edit window opens, and None again after a cell edit or a save.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;

        /// <summary>
        /// Each cell currently flagged as an error, mapped to the text "Err"; while it is
        /// non-empty, checkLocalErr blocks saving and dgNew.repeatCheckOk stays false.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        // eg:<dc,Err>,<dc1,Err> dc--->datagridcell
        public string curDataGrid;
        // 标记当前显示的dataGrid
        public List<int[]> lstIntErr = null; // 对于Insert数据格时，对于导入引起的重复，直接返回重复的行和列，通过此list绑定上

        // 本地重复检查的设值，在插入列表为空时或者datagrid列更改时，需要重新设置该设置
        private List<string> lstRepeatCheck = null;

        /// <summary>
        /// Passed by ref to App.localRepeatCheck, which keeps its per-field row indexes between
        /// edits.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        // 记录每种类型的所有行，用于本地Repeat检查时用，加载插入的List时会初始化一次
        private int clnCount, rowCount;

        // 查询
        public bool isSelectClick = true; // 只是为了禁用页码菜单由页面加载时导致的相应事件的触发
        /// <summary>
        /// iMaxPageCount and iCurrent are 1-based page numbers, and the paging buttons keep
        /// iCurrent within 1..iMaxPageCount.
        /// </summary>
        public int iMaxPageCount = 1; // 查询结果总页数
        public int iCurrent = 1;

        /// <summary>
        /// The combo sources that are actually used are built as locals in Page_Loaded; this field
        /// is not filled there.
        /// </summary>
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        /// <summary>
        /// dgrPre and scb hold the row last highlighted by the mouse and its original background,
        /// so the colour can be restored when the pointer moves on.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;

        /// <summary>
        /// Sort state sent with each query; orderSortColumnDirection is the direction the next
        /// header click will use, and it alternates after every click.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        public PageCost()
        {
            // The delegates must exist before any reply arrives, because each Reivce* method
            // queues them.
            InitializeComponent();
            this.mothedSelect = new HandlerSelect(this.Select);
            this.mothedInsert = new HandlerInsert(this.Insert);
            this.mothedEdit = new HandlerEdit(this.Edit);
            this.mothedDelete = new HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke returns at once, and Select then runs later on the UI thread, since the
            // reply is received off it.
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

        // 查询结果
        public void Select(ClassMsg cmRecv)
        {
            // A new C_t_cost is created for each reply and keeps no state between calls;
            // everything lives on this page.
            new C_t_cost().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_cost().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_t_cost().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new C_t_cost().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_cost().CheckRepeat(this, cmRecv);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // All setup below runs only when App.addSourceToDic returns true, while the window
            // maximizing and span capture after the block run on every load.
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }

                // 给Row加入右键菜单
                dgNew.sourceClassName = this.GetType().Name; // 解决检测重复中点击"是"来继续插入，赋值dgNew.itemsSource
                
                // Clone copies only the model's schema; the two defaults set next fill farmCode
                // from the first farm row and amount with "0" in every new row.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.CostAccounting.M_t_cost()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["amount"].DefaultValue = "0";
                // Copy takes the schema and defaults just set, so dgNew starts with the same
                // columns and defaults but as its own table.
                dtSourceNew = dtSourceFind.Copy();

                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                // Starts empty; each column header added to this list becomes subject to the local
                // and server duplicate checks in CellEditEnding and in the batch send.
                lstRepeatCheck = new List<string>();

                // The three sources match the three combo columns by position: the first is the
                // fixed payType list (with a blank choice), and category and type start empty
                // until dgNew_ComboBoxSelectChangeEvent fills them.
                List<Dictionary<string, string>> lstDicCmbSource = new List<Dictionary<string, string>>();
                Dictionary<string, string> dicCmb1Source = new Dictionary<string, string>();
                dicCmb1Source.Add(@"", @"");
                dicCmb1Source.Add(@"chengbenlei", @"成本类");
                dicCmb1Source.Add(@"feiyonglei", @"费用类");
                Dictionary<string, string> dicCmb2Source = new Dictionary<string, string>();
                Dictionary<string, string> dicCmb3Source = new Dictionary<string, string>();
                lstDicCmbSource.Add(dicCmb1Source);
                lstDicCmbSource.Add(dicCmb2Source);
                lstDicCmbSource.Add(dicCmb3Source);
                
                List<string> lstInputColumn = new List<string>() { @"支付日期", @"成本/费用", @"分类", @"具体类型", @"金额" };
                // The combo column headers and their binding fields on the next line must stay in
                // the same order.
                dgNew.setLstCmbCln(new List<string>() { @"成本/费用", @"分类", @"具体类型" });//combox所在的列
                dgNew.setLstCmbClnBind(new List<string>() { @"payType", @"category", @"type" });//combox的binding字段
                dgNew.setComboxItemSource(lstDicCmbSource);
               
                dgNew.setInputColumn(lstInputColumn);
                dgNew.setInputClnNumber(new List<string>() { @"金额" });
                dgNew.setLstDateClnBind(new List<string>() { @"payDate" });
            }

            CtrlsOper.MaxWindowClient(this);


            // 编辑界面
            clnCount = Grid.GetColumn(Content as Grid);
            // The page root Grid's Grid.Column and Grid.Row values are kept as the spans for the
            // edit overlay and the message box.
            rowCount = Grid.GetRow(Content as Grid);

            //允许修改日期
            dgNew.isSpaceEdit = true;
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button's label records which screen is showing: with the entry label it switches
            // to dgNew and relabels itself to return, and otherwise it goes back to the query
            // screen.
            if (btnNew.Content.ToString() == @"录入")
            {
                curDataGrid = @"dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = @"返回";
                OperMode = DataOperMode.None;

                // Rebinds dgNew to dtSourceNew and puts its last row into edit mode, ready for
                // typing.
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                dgNew.startEditLastRow();
            }
            else
            {
                curDataGrid = @"dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = @"录入";
            }
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = @"dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = @"录入";

            // A new query drops any column sort chosen earlier and starts again from page 1.
            initOrderFieldAndOrderDirection();
            FindData(1);
        }

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = @"";
            orderDirection = @"desc";
            orderSortColumnDirection = @"desc";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Local errors stop the save before anything is sent; OperMode changes to Insert only
            // once they pass.
            if (!checkLocalErr())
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

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btnUpdate = sender as ToggleButton;
            // A non-null Tag on the toggle button marks the name as a duplicate; that Tag is set
            // outside this page's shown code.
            if (btnUpdate.Tag != null)
            {
                MessageBox.Show(@"名称有重复！");
                return;
            }

            if (txtName.Text.Replace(" ", "") == @"")
            {
                MessageBox.Show(@"名称不能为空！");
                return;
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = @"jnDataServer.Control.Client.CostAccounting.C_t_cost";
            Dictionary<string, string> header = new Dictionary<string, string>();
            // The row id comes from bdEditWindow.Tag, which btEdit_Click set when it opened the
            // window.
            header.Add(@"id", bdEditWindow.Tag.ToString());
            header.Add(@"name", txtName.Text.Trim());
            header.Add(@"capacity", txtCapacity.Text.Trim());
            header.Add(@"manager", txtManager.Text.Trim());
            header.Add(@"mark", chkMark.IsChecked.Value.ToString());
            header.Add(@"farmCode", App.dt_PigFarm.Rows[0][@"farmCode"].ToString());
            cm.aryList.Add(header);

            byte[] bytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bytes, true);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Assumes a selected row; cm_Loaded and dgFind_ContextMenuOpening keep the menu from
            // opening without one.
            DataRow drDel = (dgFind.SelectedItem as DataRowView).Row;

            if (MessageBox.Show(@"确定删除支付日期 " + drDel[@"payDate"].ToString() + @" 吗？将删除该支付日期相关的所有数据，删除后不可恢复！", @"警告", MessageBoxButton.YesNo,
                            MessageBoxImage.Error) == MessageBoxResult.No)
            {
                return;
            }

            MenuItem mi = sender as MenuItem;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = @"jnDataServer.Control.Client.CostAccounting.C_t_cost";
            // Only the row id is sent; the confirmation text warns that all data for that pay date
            // will be removed.
            cm.aryList.Add(drDel[@"id"].ToString());

            byte[] bytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bytes, true);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;

            DataRow drEdit = (dgFind.SelectedItem as DataRowView).Row;
            // The selected row is imported into a one-row clone of the result table, so the form
            // reads a copy rather than the bound row.
            DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();
            dtEdit.ImportRow(drEdit);

            // A black backdrop and the edit window are stretched across clnCount columns and
            // rowCount rows to cover the page.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            bdEditWindow.Tag = dtEdit.Rows[0][@"id"].ToString();
            txtName.Text = dtEdit.Rows[0][@"name"].ToString();
            // The original name is kept in Tag so that txtName_LostFocus can skip the duplicate
            // check while the name is unchanged.
            txtName.Tag = dtEdit.Rows[0][@"name"].ToString();
            txtType.Text = dtEdit.Rows[0][@"yardType"].ToString();
            txtNumber.Text = dtEdit.Rows[0][@"roomNumber"].ToString();
            txtCapacity.Text = dtEdit.Rows[0][@"capacity"].ToString();
            txtManager.Text = dtEdit.Rows[0][@"manager"].ToString();
            // The checkbox is ticked only when the mark column holds exactly "启用".
            chkMark.IsChecked = dtEdit.Rows[0][@"mark"].ToString() == @"启用";
        }

        private bool checkLocalErr()
        {
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show(@"名称不能重复！");
                return false;
            }

            // checkAllData returns the name of a required column that is empty, or "" when every
            // required input is filled, and the name is quoted in the message.
            string clmExcep = dgNew.checkAllData();
            if (clmExcep != @"")
            {
                MessageBox.Show(@"""" + clmExcep + @"""" + @"是必填项！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 在Insert之前要进行行和列编辑，对dgNew中存储的所有（行，列）进行检查
        /// </summary>
        private void actionAllCellToServer()
        {
            // With no rows there is nothing to check, so the mode is reset and dgNew may add rows
            // again.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show(@"无任何数据可供验证！");
                return;

            }

            ArrayList alDtSourceNew = new ArrayList();

            //获取用于检查重复列的顺序
            List<int> lstIntRepeatCheckDisplayIndex = new List<int>();
            for (int i = 0; i < lstRepeatCheck.Count; i++)
            {
                // Finds the display index of the column whose header matches; ToList()[0] throws
                // if no column has that header.
                lstIntRepeatCheckDisplayIndex.Add(dgNew.Columns.Where(c => c.Header.ToString() == lstRepeatCheck[i]).Select(c => c.DisplayIndex).ToList()[0]);
            }

            Dictionary<object, object> dicTmp = new Dictionary<object, object>();
            // The request dictionary mixes key types: "farmCode" maps to the farm code, and each
            // row adds a List<int[]> key mapping to that row's values.
            dicTmp.Add(@"farmCode", App.dt_PigFarm.Rows[0][@"farmCode"].ToString());

            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                List<int[]> lstFieldIndex = new List<int[]>();
                Dictionary<string, string> dicColByIndex = new Dictionary<string, string>();
                for (int k = 0; k < lstIntRepeatCheckDisplayIndex.Count; k++)
                {
                    // Each pair is {row, column}; for example, row 2 with check columns at indexes
                    // 1 and 3 gives the key [[2,1],[2,3]], mapped to {field1: value, field3:
                    // value}, so the server can report duplicates by cell position.
                    int[] index = new int[] { i, lstIntRepeatCheckDisplayIndex[k] };
                    lstFieldIndex.Add(index);

                    if (!(dgNew.Columns[lstIntRepeatCheckDisplayIndex[k]] is DataGridTextColumn))
                    {
                        MessageBox.Show(@"要检测的列类型错误！");
                        // A non-text check column ends the whole send here, so nothing reaches the
                        // server.
                        return;
                    }
                    string rptCheckBindField = ((dgNew.Columns[lstIntRepeatCheckDisplayIndex[k]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicColByIndex.Add(rptCheckBindField, dtSourceNew.Rows[i][rptCheckBindField].ToString());
                }
                dicTmp.Add(lstFieldIndex, dicColByIndex);//相当于为整行数据封装了一层字典以在服务器端进行识别
            }
            alDtSourceNew.Add(dicTmp);
            // The "batch" marker follows the dictionary, and the full table travels in cm.tables.
            alDtSourceNew.Add(@"batch");

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = @"jnDataServer.Control.Client.CostAccounting.C_t_cost";
            cm.aryList = alDtSourceNew;
            cm.tables.Add(dtSourceNew);

            byte[] bytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // The waiting box is opened before Send; if Send throws, it is closed again and
                // the error is shown.
                operMessageBox(true, @"数据正在保存...");
                App.tcpClient.Send(bytes, true);
            }
            catch (Exception exc)
            {
                operMessageBox(false);
                MessageBox.Show(exc.Message);
            }
        }

        //数据保存
        public void save()
        {
            OperMode = DataOperMode.None;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = @"jnDataServer.Control.Client.CostAccounting.C_t_cost";
            cm.aryList.Add(dtSourceNew);

            byte[] bytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bytes, true);
            }
            catch (Exception exc)
            {
                // Only a send failure closes the "saving" box here; on success it is left open.
                operMessageBox(false);
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Marks every {row, column} pair reported by the server as an error cell in dgNew, through
        /// actionDicCellErr.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] lstTmp = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, lstTmp[0], lstTmp[1]);
                actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// Flags a cell as an error or clears it, keeping dicCellErr, lstIntErr, the cell's red
        /// border and dgNew.repeatCheckOk consistent; isFromServerRltExc is accepted but not read
        /// here.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            Dictionary<object, string> tmp =
                dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                // 开启验证时对话框为False,此处逻辑便与服务端插入判断重复
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(@"#FF0000"));
                if (tmp.Count == 0)
                {
                    dicCellErr.Add(dgc, @"Err");
                }
            }
            else
            {
                // On clearing, the first matching {row, column} pair reported by the server is
                // also dropped from lstIntErr.
                if (lstIntErr != null)
                {
                    int[] clmCurrentIndex = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], clmCurrentIndex))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (tmp.Count != 0)
                {
                    dgc.BorderBrush = null;
                    dicCellErr.Remove(dgc);
                }

                // Only when no error cell remains does dgNew accept its duplicate check again.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Any cell edit resets OperMode to None, so a later reply is no longer treated as part
            // of an insert or edit.
            OperMode = DataOperMode.None;

            if (lstRepeatCheck == null)
            {
                return;
            }
            // Only columns whose header is in lstRepeatCheck are checked; all other edits end
            // here.
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }

            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show(@"要检测的列类型错误！");
                return;
            }
            string rptCheckBindField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            
            DataGridCell cellCurrent = e.EditingElement.Parent as DataGridCell;

            string strCurrentCellValue = (e.EditingElement as TextBox).Text;

            // Blank or space-only values skip both the local and the server check.
            if (strCurrentCellValue.Replace(@" ", "") == "")
            {
                return;
            }

            dgCurChkCell = cellCurrent;

            // The local check compares the value against the other rows in dtSourceNew and may
            // update dicCellErr; the server check below runs in either case.
            if (!App.localRepeatCheck(cellCurrent, dtSourceNew, dgNew, this, ref dicCellErr,ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }

            ArrayList al = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(@"farmCode", App.dt_PigFarm.Rows[0][@"farmCode"].ToString());
            // The server check sends the farm code and the single field being edited, keyed by its
            // binding path.
            dic.Add(rptCheckBindField, strCurrentCellValue);
            al.Add(dic);

            App.checkRepeatData(this.GetType().Name, @"jnDataServer.Control.Client.CostAccounting.C_t_cost", al);
        }

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Removes the first error entry whose cell belongs to the row being unloaded, at most
            // one per row, then re-enables the check if none remain.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgCellInfo = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgCellInfo.Item == e.Row.Item) // 只要对象相等，Row对象就已经从dgNew.ItemSource中移除了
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

        public void finishEdit()
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }

        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources[@"DefaultContextMenu"]);
            contextMenu.Tag = dataGrid;
            // Tag lets cm_Loaded find the owning grid; MouseMove restyles the first menu item as
            // the pointer leaves or enters the menu.
            contextMenu.MouseMove += cm_MouseMove;//贼麻烦呢，为了解决右键显示问题

            //编辑
            MenuItem miEdit = new MenuItem();
            miEdit.Header = @"编辑";
            miEdit.FontSize = 15;
            miEdit.Icon = new Image()
            {
                Source =
                        new System.Windows.Media.Imaging.BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png",
                                                                              UriKind.Relative))
            };
            miEdit.Click += btEdit_Click;

            //删除
            MenuItem miDel = new MenuItem();
            miDel.Header = @"删除";
            miDel.FontSize = 15;
            miDel.Icon = new Image()
            {
                Source =
                        new System.Windows.Media.Imaging.BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png",
                                                                              UriKind.Relative))
            };
            // The menu's items hold only miDel, so miEdit has no effect in this method.
            miDel.Click += btDel_Click;
            contextMenu.Items.Add(miDel);

            //权限控制
            App.contextMenuPower(this, contextMenu);

            dataGrid.ContextMenu = contextMenu;
            contextMenu.Loaded += cm_Loaded;
        }

        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point p = Mouse.GetPosition(cm);
            // Outside the menu bounds, the first item's icon is hidden and it gets the out-of-menu
            // colour; strictly inside, it gets its icon back and the other colour, and points
            // exactly on the edge match neither.
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Hidden;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else
            {
                if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
                {
                    MenuItem mi = cm.Items[0] as MenuItem;
                    Image img = mi.Icon as Image;
                    img.Visibility = Visibility.Visible;
                    mi.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
                }
            }
        }

        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int k = 0; k < dg.ContextMenu.Items.Count; k++)
            {
                MenuItem mi = dg.ContextMenu.Items[k] as MenuItem;
                Point pp = Mouse.GetPosition(dg);
                // Each item is hidden when no row is selected or the pointer is within 27 pixels
                // of the grid's top.
                if (dg.SelectedItem == null || pp.Y <= 27)
                {
                    // 由于选择行接近标题行时，可能会有problem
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
            DataGrid dataGrid = sender as DataGrid;
            Point pt = Mouse.GetPosition(dataGrid);
            // Right-clicking a row selects it first, so that the menu actions act on the row under
            // the pointer.
            DataGridRow rowHit = TreeHelper.FindPointProperty<DataGridRow>(dataGrid,pt);

            if (rowHit != null) rowHit.IsSelected = true;

            // The menu is cancelled when nothing is selected or the click is within 40 pixels of
            // the top, the header area.
            if (dataGrid.SelectedItem == null || pt.Y <= 40)
            {
                e.Handled = true;
            }
        }

        #region 数据查询

        private void FindData(int pageIndex)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            // The query uses the current sort field and direction and the pay date range typed in
            // the two pickers, as text.
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;

            cm.isManualQuery = true;
            // 以下两句为Orderby的必须字段和排序方式
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;

            cm.source = this.GetType().Name;
            cm.target = @"jnDataServer.Control.Client.CostAccounting.C_t_cost";
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add(@"farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            header.Add(@"payDateStart", dpPayDateStart.Text);
            header.Add(@"payDateEnd", dpPayDateEnd.Text);
            cm.aryList.Add(header);

            byte[] bytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bytes, true);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

            // Cleared after every request, so cmbPageGoTo ignores selection changes until
            // something sets it true again.
            isSelectClick = false;
        }

        #region 页码操作

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                // The counter moves before the request: at page 3, Previous sets iCurrent to 2 and
                // asks for page 2.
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
            if (!isSelectClick) // 禁止控件加载时激发相应
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is the page number; unlike the buttons, this path
                // leaves iCurrent unchanged.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        #endregion

        /// <summary>
        /// 编辑窗口，名称输入框，焦点移开时进行重复检查
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Skips blank names, and names equal to the original held in Tag, so an unchanged name
            // is never flagged as its own duplicate.
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
            {
                return;
            }

            ArrayList al = new ArrayList();
            Dictionary<string, string> tmp = new Dictionary<string, string>();
            tmp.Add(@"farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            tmp.Add(@"name", txt.Text);
            al.Add(tmp);

            App.checkRepeatData(this.GetType().Name, @"jnDataServer.Control.Client.CostAccounting.C_t_cost", al);
        }

        #endregion

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based position, so the first visible data row reads 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// True shows a "passed, saving" box and sends the insert; false leaves the box open with a
        /// failure message and sends nothing.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
                operMessageBox(true, @"验证已通过，正在保存...");
                save();
            }
            else
            {
                operMessageBox(true, @"数据有重复,保存失败！");
            }
        }

        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The box receives the overlay panel and the spans each time, so it can cover the page
            // the same way the edit window does.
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

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(dgFind);
            DataGridRow rowHit = TreeHelper.FindPointProperty<DataGridRow>(dgFind,pt);
            // The previous row's background is restored before the new row under the pointer is
            // highlighted and its own brush saved.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (rowHit != null)
            {
                scb = rowHit.Background as SolidColorBrush;
                rowHit.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = rowHit;
            }
        }

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {

        }

        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // A pay date must be chosen before the type combos can cascade; without one, the
            // change is refused with a message.
            string payDate = dgNew.getCellValueFromBindField(@"payDate", false);
            if (payDate == "")
            {
                MessageBox.Show(@"支付日期不能为空！");
                return;
            }

            ComboBox cb = sender as ComboBox;
            Binding b = BindingOperations.GetBinding(cb, Selector.SelectedValueProperty);
            string bindFieldStr = b.Path.Path;
            if (cb.SelectedValue == null)
            {
                return;
            }
            // Choosing payType refills category from its child codes and clears type; choosing a
            // category refills type from the selected item's display value, or empties it when the
            // blank entry is chosen.
            if (bindFieldStr == @"payType")
            {
                Dictionary<string, string> dicTmp = midaVo.Method.Method.getChildTypeFromCode(cb.SelectedValue.ToString());
                dgNew.resetComboxItemSource(@"category", dicTmp, -1);
                dgNew.resetComboxItemSource(@"type", new Dictionary<string, string>(), -1);
            }
            else if (bindFieldStr == @"category")
            {
                Dictionary<string, string> dicTmpTwo = new Dictionary<string, string>();
                if (cb.SelectedValue.ToString() != @"")
                {
                    dicTmpTwo = midaVo.Method.Method.GetAllValueFromType(((KeyValuePair<string, string>)cb.SelectedItem).Value, false, true);
                }
                dgNew.resetComboxItemSource(@"type", dicTmpTwo, -1);
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            // A cell that takes focus with a TextBox as its content becomes read-only.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Sorting is done on the server: the default sort is cancelled and page 1 is queried
            // again with the chosen column's binding path.
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);
            // The direction alternates across every header click, whatever the column: the first
            // click sorts desc, the next asc, and so on, until btnFind_Click resets it to desc.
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
