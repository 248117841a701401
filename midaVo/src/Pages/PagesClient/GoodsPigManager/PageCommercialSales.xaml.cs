/*
 * Drives a WPF page for entering and querying commercial sales records, talking to a data server
 * through binary-serialized ClassMsg requests sent over App.tcpClient. The entry grid dgNew edits
 * a local DataTable (dtSourceNew); saving checks it locally and then sends the whole table as one
 * insert request. The query grid dgFind is filled from paged, filtered and sorted select requests
 * built by FindData. Replies come back through the Reivce* methods, which hop onto the UI thread
 * and hand the message to a new C_t_commercialSales together with this page, so that class reads
 * and writes the page's public fields. Cell error state is shared through dicCellErr, lstIntErr
 * and dgNew.repeatCheckOk, which must agree for a save to pass.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using midaVo.Control.Client.GoodsPigManager;
using midaVo.Method;
using midaVo.CustomControl;
using DataModule;
using DataModule.Method;
using DataModule.Model;
using DataModule.Model.Client.GoodsPigManager;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    /// <summary>
    /// PageCommercialSales.xaml 的交互逻辑
    /// </summary>
    public partial class PageCommercialSales : Page,InterNetMessage
    {
        #region 声明委托和变量

        /// <summary>
        /// Delegate types that let the handlers below be queued on the page's Dispatcher. They all
        /// take the received message.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// The cell most recently sent to the local and server repeat check in
        /// dgNew_CellEditEnding, kept public so reply handling can find it.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        public HandlerSelect mothedSelect;               //查询数据的对象
        public HandlerInsert mothedInsert;              //添加数据的对象
        public HandlerEdit mothedEdit;                 //更新数据的对象
        public HandlerDelete mothedDelete;            //删除数据的对象
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// Reset to None when entry starts and after each cell edit. It is set to Insert just
        /// before a save request and to Edit when the edit window opens.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;

        public Dictionary<Object, string> dicCellErr = new Dictionary<Object, string>();    //用来存储有错误的单元格标记
        /// <summary>
        /// Passed by ref to App.localRepeatCheck together with dicCellErr, so that helper can keep
        /// its own field and row bookkeeping across edits.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        public DataTable dtSourceFind;    //用于显示的数据集
        public DataTable dtSourceNew;    //用于新增的数据集
        public string curDataGrid;        //目前选中的是那个DataGrid
        /// <summary>
        /// Holds [row, column] pairs of cells in error. actionDicCellErr removes a pair when that
        /// cell is cleared, and only touches the list when it is not null.
        /// </summary>
        public List<int[]> lstIntErr;
        private List<string> lstRepeatCheck;
        #endregion

        #region 构造函数
        /// <summary>
        /// Binds each handler delegate to its method once, so the Reivce* methods can queue them
        /// without allocating per message.
        /// </summary>
        public PageCommercialSales()
        {
            InitializeComponent();
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        #endregion

        #region 接受数据
        /// <summary>
        /// May be called off the UI thread. BeginInvoke queues Select onto this page's Dispatcher
        /// and returns at once, so controls are touched only on the UI thread.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(this.mothedInsert, cmRecv);
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(this.mothedEdit, cmRecv);
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(this.mothedDelete, cmRecv);
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(this.mothedCheckRepeat, cmRecv);
        }

        /// <summary>
        /// A fresh C_t_commercialSales is created for every message, so any state that must last
        /// between replies lives on this page, not in that object.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_commercialSales().Select(this,cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_commercialSales().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_t_commercialSales().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new C_t_commercialSales().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_commercialSales().CheckRepeat(this, cmRecv);
        }
        #endregion

        /// <summary>
        /// All grid and table setup runs only when App.addSourceToDic accepts the page. The window
        /// sizing and span capture below run either way.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;
                // Both tables take their schema from M_t_commercialSales. DefaultValue on a column
                // fills every new DataRow, so a freshly added entry row starts with a count of 1
                // and zero weight, price and amount.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_commercialSales()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["pigCount"].DefaultValue = "1";
                dtSourceFind.Columns["weight"].DefaultValue = "0";
                dtSourceFind.Columns["price"].DefaultValue = "0";
                dtSourceFind.Columns["amount"].DefaultValue = "0";
                // Copy carries the defaults over. liveCount exists only in the entry table, and
                // its default of "0" means btnSave_Click rejects any positive count until
                // something writes a real live count into the row.
                dtSourceNew = dtSourceFind.Copy();
                dtSourceNew.Columns.Add("liveCount");
                dtSourceNew.Columns["liveCount"].DefaultValue = "0";
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                batchType = Method.Method.getBatchTypeFromFarmConfig();
                List<string> lstInput = new List<string>() { "单据号", "销售日期", "栋舍", "阶段/批号", "批次号", "数量（头）", "重量(公斤)", "单价（元）", "总金额（元）" };
                // The header list and the bind list are paired by position: 栋舍 goes with
                // roomNumber, 阶段/批号 with batchNo and 等级 with grade. getBatchHistory supplies the
                // item sources in this same order.
                dgNew.setLstCmbCln(new List<string>() { "栋舍", "阶段/批号","等级" });
                dgNew.setLstCmbClnBind(new List<string>() { "roomNumber", "batchNo", "grade" });
                dgNew.setInputColumn(lstInput);
                dgNew.setLstDateClnBind(new List<string> { "salesDate" });
                dgNew.setInputClnNumber(new List<string> { "数量（头）", "重量(公斤)" });
                dgNew.setReadOnlyColumn(new List<string> { "单据号" });
                getBatchHistory();
            }

            CtrlsOper.MaxWindowClient(this);
            // These become the ColumnSpan and RowSpan used by the edit overlay and by
            // operMessageBox, so they must be read before either is opened.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
            dgNew.isSpaceEdit = true;
            
        }
        
        /// <summary>
        /// Does nothing when dgNew has no current row. Otherwise it rebuilds the room list with the
        /// same yard filter as getBatchHistory.
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }
            Dictionary<string, string> dicRoomNumber = new Dictionary<string, string>();
            Dictionary<string, string> dicBatchNo = new Dictionary<string, string>();
            // Only yards whose yardType is one of five fixed codes are kept. ToDictionary throws
            // if two of those yards share a roomNumber.
            dicRoomNumber = App.dt_t_yard.AsEnumerable().Where(c => c.Field<string>("yardType") == "by" || c.Field<string>("yardType") == "yf" || c.Field<string>("yardType") == "cz" || c.Field<string>("yardType") == "hb" || c.Field<string>("yardType") == "ph").Select(c => new {
                    _k = c.Field<string>("roomNumber"), _v = c.Field<string>("name") }).ToDictionary(k => k._k, v => v._v);

            dgNew.resetComboxItemSource("roomNumber", dicRoomNumber, -1);
            dgNew.resetComboxItemSource("batchNo", dicBatchNo, -1);
        }

        /// <summary>
        /// Builds one item source per combo column, in the order given to setLstCmbCln. The batch
        /// list starts empty and is filled when a room is picked in
        /// dgNew_ComboBoxSelectChangeEvent.
        /// </summary>
        private void getBatchHistory()
        {
            List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            Dictionary<string, string> dic2 = new Dictionary<string, string>();
            Dictionary<string, string> dic3 = new Dictionary<string, string>();
            dic = App.dt_t_yard.AsEnumerable().Where(c => c.Field<string>("yardType") == "by" || c.Field<string>("yardType") == "yf" || c.Field<string>("yardType") == "cz" || c.Field<string>("yardType") == "hb" || c.Field<string>("yardType") == "ph").Select(c => new { _k = c.Field<string>("roomNumber"), _v = c.Field<string>("name") }).ToDictionary(k => k._k, v => v._v);
            dic3.Add("合格", "合格");
            dic3.Add("残次", "残次");
            lstDic.Add(dic);
            lstDic.Add(dic2);
            lstDic.Add(dic3);
            dgNew.setComboxItemSource(lstDic);
            // The filter combo on the query panel gets the same rooms with a blank entry put first
            // by getSpaceFirstAtDictionary, so the query can run unfiltered.
            cmbRoomNumber.ItemsSource = Method.Method.getSpaceFirstAtDictionary(dic);
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";
        }

        /// <summary>
        /// The button text itself holds the mode: 录入 switches to the entry panel, and any other
        /// text switches back to the query panel.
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
                // Each visit to the entry panel makes one new order code, and every row added
                // during that visit gets it in dgNew_InitializingNewItem.
                strOrderCode ="XS"+ Method.Method.getSerialNumber();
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
        /// A new search always drops any column sort and starts from page 1.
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

        private void initOrderFieldAndOrderDirection()
        {
            this.orderByField = "";
            this.orderDirection = "desc";
            this.orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// Every row is checked before anything is sent, and the first failing row stops the save.
        /// For example, pigCount 5 with liveCount 3 on the second row reports row 2. An empty or
        /// non-numeric count makes int.Parse throw, which is caught as the generic number message.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {

                try
                {
                    if (int.Parse(dtSourceNew.Rows[i]["pigCount"].ToString()) > int.Parse(dtSourceNew.Rows[i]["liveCount"].ToString()))
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行数量（头）必须小于等于当前存栏（头）！");
                        return;
                    }
                    if (int.Parse(dtSourceNew.Rows[i]["pigCount"].ToString()) <= 0)
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行数量（头）必须大于零！");
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("数量（头）无法识别的数字！");
                    return;
                }
            }
            // Only after the count checks pass does the save look at cell errors and required
            // fields. OperMode is set to Insert just before the request goes out.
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

        /// <summary>
        /// A non-null Tag on the toggle button is taken as a duplicate-name flag, and a blank name
        /// is refused. Otherwise the edit-window fields are sent as an edit request keyed by the id
        /// stored in bdEditWindow.Tag.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btnUpdate = sender as ToggleButton;
            if (btnUpdate.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            Dictionary<string, string> dicRow = new Dictionary<string, string>();
            dicRow.Add("id", bdEditWindow.Tag.ToString());
            dicRow.Add("name", txtName.Text.Trim());
            dicRow.Add("capacity", txtCapacity.Text.Trim());
            dicRow.Add("manager", txtManager.Text.Trim());
            dicRow.Add("mark", chkMark.IsChecked.Value.ToString());
            dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dicRow);
            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception exk)
            {
                MessageBox.Show(exk.Message);
            }
        }
       
        /// <summary>
        /// Deletes by the id of dgFind's selected row after a Yes answer. The context menu only
        /// appears when a row is selected (see dgFind_ContextMenuOpening), which keeps SelectedItem
        /// non-null here.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("确定删除该数据吗？删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Stop) != MessageBoxResult.Yes)
            {
                return;
            }
            MenuItem mi = sender as MenuItem;
            DataRow drSelect = (dgFind.SelectedItem as DataRowView).Row;
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialSales";
            cmSend.aryList.Add(drSelect["id"].ToString());
            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception exk)
            {
                MessageBox.Show(exk.Message);
            }
        }

        /// <summary>
        /// Imports the selected row into a one-row clone and copies its fields into the edit
        /// window. The dimmed spBG overlay and the window are spread over the page using the spans
        /// captured at load.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;
            DataRow drSelect = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dtTemp = (dgFind.ItemsSource as DataView).Table.Clone();
            dtTemp.ImportRow(drSelect);
            spBG.Background = Brushes.Black;
            spBG.SetValue(Grid.ColumnSpanProperty, clnCount);
            spBG.SetValue(Grid.RowSpanProperty, rowCount);
            spBG.Visibility = Visibility.Visible;
            bdEditWindow.SetValue(Grid.ColumnSpanProperty, clnCount);
            bdEditWindow.SetValue(Grid.RowSpanProperty, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            bdEditWindow.Tag = dtTemp.Rows[0]["id"].ToString();
            txtName.Text = dtTemp.Rows[0]["name"].ToString();
            // The original name is kept in Tag so txtName_LostFocus can skip the server repeat
            // check when the name is unchanged.
            txtName.Tag = dtTemp.Rows[0]["name"].ToString();
            txtType.Text = dtTemp.Rows[0]["yardType"].ToString();
            txtNumber.Text = dtTemp.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dtTemp.Rows[0]["capacity"].ToString();
            txtManager.Text = dtTemp.Rows[0]["manager"].ToString();
            chkMark.IsChecked = dtTemp.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }

        /// <summary>
        /// Any entry in dicCellErr blocks the save. checkAllData returns the header of a required
        /// column left empty, or an empty string when all are filled.
        /// </summary>
        private bool checkLocalErr()
        {
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            string haveNone = dgNew.checkAllData();
            if (haveNone != "")
            {
                MessageBox.Show("\"" + haveNone + "\"是必填项！");
                return false;
            }
            return true;
        }

        //客户端到服务器验证  验证重复性
        private void actionAllCellToServer()
        {
            // With no rows there is nothing to send: the mode is reset and adding rows is allowed
            // again.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            // The request body is an ArrayList of the position/value table followed by the marker
            // "batch". Each row's list of [row, column] pairs is used as a dictionary key next to
            // the farmCode entry.
            System.Collections.ArrayList aryList = new System.Collections.ArrayList();
            List<int> cellsColumnIndexOfNeedCheckCell = new List<int> {  };
            Dictionary<Object, Object> dicTable = new Dictionary<object, object>();
            dicTable.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            
            for (int row = 0; row < dtSourceNew.Rows.Count; row++)
            {
                List<int[]> lstPos = new List<int[]>();
                Dictionary<string, string> dicRow = new Dictionary<string, string>();
                for (int colNumOfCheckCell = 0; colNumOfCheckCell < cellsColumnIndexOfNeedCheckCell.Count; colNumOfCheckCell++)
                {
                    int[] row_column = new int[2];
                    row_column[0] = row;
                    row_column[1] = cellsColumnIndexOfNeedCheckCell[colNumOfCheckCell];
                    lstPos.Add(row_column);

                    // Checked columns must be text columns, because the bound field name is read
                    // from their Binding path.
                    if (!(dgNew.Columns[cellsColumnIndexOfNeedCheckCell[colNumOfCheckCell]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string bindFieldName = ((dgNew.Columns[cellsColumnIndexOfNeedCheckCell[colNumOfCheckCell]] as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                    
                    dicRow.Add(bindFieldName, dtSourceNew.Rows[row][bindFieldName].ToString());
                }
                dicTable.Add(lstPos, dicRow);
            }
            aryList.Add(dicTable);
            aryList.Add("batch");
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialSales";
            cmSend.aryList = aryList;
            // Fills each row's manager from the yard with the same roomNumber. A room number with
            // no matching yard makes the [0] index throw before anything is sent.
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                string curRoomNumber = dtSourceNew.Rows[i]["roomNumber"].ToString();
                string manager = App.dt_t_yard.AsEnumerable().Where(c => c.Field<string>("roomNumber") == curRoomNumber).Select(c => c.Field<string>("manager")).ToList()[0];
                dtSourceNew.Rows[i]["manager"] = manager;
            }
            cmSend.tables.Add(dtSourceNew);
            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // The progress box opens before sending. If the send throws, it is closed again
                // and the error message is shown.
                operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception exk)
            {
                operMessageBox(false);
                MessageBox.Show(exk.Message);
            }
        }
        
        /// <summary>
        /// Each entry is a [row, column] pair in dgNew. Every cell is marked as an error through
        /// actionDicCellErr with the server-result flag set.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] RowColNumber =lstInt[i];
                DataGridCell dgcCurCell = new CtrlsOper().GetDataGridCell(dgNew, RowColNumber[0], RowColNumber[1]);
                actionDicCellErr(dgcCurCell, true, true);
            }
        }

        /// <summary>
        /// Looks up the cell in dicCellErr by Equals. Marking an error paints the border red,
        /// clears repeatCheckOk and adds the cell only once.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            var suckCell = from c in dicCellErr where (c.Key as DataGridCell).Equals(dgc) select new { key = c.Key, val = c.Value };
            Dictionary<Object, string> dicTemp = suckCell.ToDictionary(k => k.key, v => v.val);
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (dicTemp.Count == 0)
                {

                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                // Clearing an error removes the first matching [row, column] pair from lstIntErr,
                // then the border and the dictionary entry. repeatCheckOk is restored only when no
                // error cells remain.
                if (lstIntErr != null)
                {
                    CtrlsOper co = new CtrlsOper();
                    int[] RowColNumber = co.GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], RowColNumber))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }

                }
                if (dicTemp.Count != 0)
                {
                    dgc.BorderBrush = null;
                    dicCellErr.Remove(dgc);
                }

                if (dicCellErr.Count == 0)
                {
                   dgNew.repeatCheckOk = true;
                }
            }
        }


        /// <summary>
        /// Any cell edit resets OperMode. The repeat check runs only for columns whose header is
        /// listed in lstRepeatCheck, and it skips blank text.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            if (lstRepeatCheck != null)
            {
                #region 单元格重复性检测

                if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) != -1)
                {
                    if (!(e.Column is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string curEditCellBindingPath = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                    DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
                    string newCellText = (e.EditingElement as TextBox).Text;
                    if (newCellText.Replace(" ", "") == "")
                    {
                        return;
                    }

                    dgCurChkCell = dgc;
                    // The local check against other rows runs first and can clear repeatCheckOk.
                    // The value is then still sent to the server for a batch-history repeat check,
                    // together with farmCode.
                    if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr,ref lstLocalRepeatDicFieldRowIndex))
                    {
                        dgNew.repeatCheckOk = false;
                        
                    }

                    ArrayList aryList = new ArrayList();
                    Dictionary<string, string> dicRow = new Dictionary<string, string>();
                    dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                    dicRow.Add(curEditCellBindingPath, newCellText);
                    aryList.Add(dicRow);
                    App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory", aryList);
                }

                #endregion
            }
        }

        /// <summary>
        /// Removes at most one error entry, the first one whose cell belongs to the row being
        /// unloaded. The loop breaks right after Remove, which changes the dictionary it is
        /// walking.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgci.Item == e.Row.Item)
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
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }

        #region 右键菜单
        /// <summary>
        /// Builds the right-click menu for dgFind. Its Tag holds the grid so cm_Loaded can find it,
        /// and App.contextMenuPower then sets item visibility from the user's rights.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);  
            cm.Tag = dataGrid;
            cm.MouseMove += new System.Windows.Input.MouseEventHandler(cm_MouseMove);
            MenuItem miEdit = new MenuItem();

            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            miEdit.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            miEdit.Click += new RoutedEventHandler(btEdit_Click);
            
            MenuItem miDelete = new MenuItem();
            miDelete.Header = "删除";
            miDelete.FontSize = 15;
            miDelete.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            miDelete.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(miDelete);
            //根据用户权限来给右键菜单赋可见属性
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// Only the first menu item reacts. Its icon shows and its color changes while the pointer
        /// is inside the menu's Width and Height, and the icon hides when the pointer leaves.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point pt = Mouse.GetPosition(cm);
            if (pt.X > cm.Width || pt.X < 0 || pt.Y > cm.Height || pt.Y < 0)
            {
                MenuItem curMenuItem = cm.Items[0] as MenuItem;
                System.Windows.Controls.Image img = curMenuItem.Icon as System.Windows.Controls.Image;
                img.Visibility = Visibility.Collapsed;
                curMenuItem.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (pt.X < cm.Width && pt.X > 0 && pt.Y < cm.Height && pt.Y > 0)
            {
                MenuItem curMenuItem = cm.Items[0] as MenuItem;
                System.Windows.Controls.Image img = curMenuItem.Icon as System.Windows.Controls.Image;
                img.Visibility = Visibility.Visible;
                curMenuItem.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// Every item is hidden when nothing is selected or when the pointer is within 27 pixels of
        /// the grid's top edge.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem curMenuItem = dg.ContextMenu.Items[i] as MenuItem;

                Point curMenuPoint = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || curMenuPoint.Y <= 27)
                {
                    curMenuItem.Visibility = Visibility.Collapsed;
                }
                else
                {
                    curMenuItem.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Selects the row under the pointer first, so a right-click acts on that row. The menu is
        /// then suppressed when nothing is selected or the click is within 40 pixels of the top.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dgTemp = sender as DataGrid;
            Point curPoint = Mouse.GetPosition(dgTemp);
            DataGridRow source = TreeHelper.FindPointProperty<DataGridRow>(dgTemp, curPoint);
            DataGridRow source1 = source;
            if (source != null)
            {
                source1.IsSelected = true;
            }
            if (dgTemp.SelectedItem == null || curPoint.Y <= 40)
            {
                e.Handled = true;
            }
        }
        #endregion
        //-----------以下是查询选项--------------
        
        /// <summary>
        /// 查找数据
        /// </summary>
        /// <param name="pageIndex">查找第几页</param>
        private void FindData(int pageIndex,bool isExport=false)
        {
            // The filters are farmCode, batch number, date range and room. Unset filters go as
            // empty strings, and the current sort field and direction travel with every page
            // request.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialSales";
            Dictionary<string, string> dicRow = new Dictionary<string, string>();
            dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicRow.Add("batchNo", txtBatchNo.Text.Trim());
            dicRow.Add("salesDateStart", dpSalesDateStart.Text.Trim());
            dicRow.Add("salesDateEnd", dpSalesDateEnd.Text.Trim());
            dicRow.Add("roomNumber", cmbRoomNumber.SelectedValue != null ? cmbRoomNumber.SelectedValue.ToString() : "");
            cmSend.aryList.Add(dicRow);
            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception exk)
            {
                MessageBox.Show(exk.Message);
            }
            // Cleared after every query, so cmbPageGoTo_SelectionChanged ignores selection changes
            // until the flag is set true again.
            isSelectClick = false;
        }
        //----下面 导航按钮 单击事件的过程-->
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                // Pre-decrement moves iCurrent before the request. For example, with iCurrent 3,
                // page 2 is requested and iCurrent becomes 2. Nothing happens on page 1.
                FindData(--iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // With iCurrent 4 and iMaxPageCount 5, page 5 is requested and iCurrent becomes 5. On
            // the last page nothing is sent.
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = this.iMaxPageCount;
            FindData(iMaxPageCount);
        }
        /// <summary>
        /// iMaxPageCount bounds btnNext_Click and btnLast_Click. Both it and iCurrent are public so
        /// reply handling can update them.
        /// </summary>
        public bool isSelectClick = true;
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        
        /// <summary>
        /// The selected item's text is parsed as the page number, so the items must be integers.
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
        /// No server check runs for a blank name or an unchanged one, compared with the original
        /// kept in Tag by btEdit_Click.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtbox = sender as TextBox;
            if (txtbox.Text.Replace(" ","") == "" || txtbox.Text == txtbox.Tag.ToString())
                return;
            System.Collections.ArrayList aryList = new System.Collections.ArrayList();
            Dictionary<string, string> dicRow = new Dictionary<string, string>();
            dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicRow.Add("name", txtbox.Text);
            aryList.Add(dicRow);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", aryList);
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based positions, set again each time a row container is loaded.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// Only the failure case does anything: it opens the message box with the duplicate
        /// message.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }
        /// <summary>
        /// Row and column spans read in Page_Loaded, shared by the edit overlay and the message
        /// box.
        /// </summary>
        private int clnCount, rowCount;
        /// <summary>
        /// Passes spBG and the spans on every call, so the box covers the same area as the edit
        /// overlay.
        /// </summary>
        public void operMessageBox(bool isOpen,string msg="")
        {
            bdMessageBox.msg=msg;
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
        /// The last highlighted row and its original background, kept so the highlight can be
        /// undone on the next move.
        /// </summary>
        private DataGridRow dgrPre = null;
        private System.Windows.Media.SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // The previous row is restored before the new one is read. This way, moving within the
            // same row saves the original brush, not the highlight color.
            Point pt = e.GetPosition(dgFind);
            DataGridRow source = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);
            DataGridRow source1 = source;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (source != null)
            {
                scb = source1.Background as SolidColorBrush;
                source1.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = source1;
            }
        }

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Which column changed is told by the field bound to the combo's SelectedValue. A null
        /// selection is ignored.
        /// </summary>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            System.Windows.Data.Binding curBind = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            string curBindingFieldName = curBind != null ? curBind.Path.Path : "";
            if (cmb.SelectedValue == null)
            {
                return;
            }
            if (curBindingFieldName == "roomNumber")
            {
               Dictionary<string, string> dicBatchNo = null;
               // With batchType 1, a room offers its batches whose status is 未结算, ordered by
               // createTime. DateTime.Parse throws on an unparseable createTime, and Distinct
               // drops repeated batch numbers before ToDictionary. Any other batchType uses a
               // fixed list from getGoodsPigBatchType.
               if (this.batchType == 1)
               {
                   dicBatchNo = App.dt_t_batchHistory.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime"))).Where(c => c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString()).Select
                       (c => new { _value = c.Field<string>("batchNo"), _name = c.Field<string>("batchNo") }).Distinct().ToDictionary(k => k._value, v => v._name);
               }
               else
               {
                   dicBatchNo = midaVo.Method.Method.getGoodsPigBatchType();
               }
               dgNew.resetComboxItemSource("batchNo", dicBatchNo, -1);
            }
            else if (curBindingFieldName == "batchNo")
            {
                // Picking a batch asks the server for its live count, which is the figure
                // btnSave_Click compares pigCount against.
                getLiveCountFromBatchNo(cmb.SelectedValue.ToString());
            }
        }

        /// <summary>
        /// Sent as a select request with methodName set and no page index, which is how it differs
        /// from the paged query built in FindData.
        /// </summary>
        private void getLiveCountFromBatchNo(string batchNo)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
             cmSend.methodName = "getLiveCountFromBatchNo";
             cmSend.source = this.GetType().Name;
             cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialSales";
             Dictionary<string, string> dicRow = new Dictionary<string, string>();
             dicRow.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
             dicRow.Add("batchNo", batchNo);
            cmSend.aryList.Add(dicRow);
            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception exk)
            {
                MessageBox.Show(exk.Message);
            }
        }

        /// <summary>
        /// A text cell that gets focus is made read-only.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell curCell = sender as DataGridCell;
            if (curCell.Content is TextBox)
            {
                (curCell.Content as System.Windows.Controls.TextBox).IsReadOnly = true;
            }
        }

        int batchType;//1-自动,2-手动

        string strOrderCode = "";

        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// Stamps the session's order code into the new row. It also writes the code into the
        /// TextBlock in column 2 of the current row, since that cell may already be showing.
        /// </summary>
        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            ((DataRowView)e.NewItem)["orderCode"] = strOrderCode;
            DataGridCell cell = midaVo.Method.DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);
            if (cell.Content is TextBlock)
            {
                TextBlock txtB = cell.Content as TextBlock;
                txtB.Text = strOrderCode;
            }
        }

        /// <summary>
        /// Returns false to refuse the Enter action when pigCount is not a positive integer. For
        /// example, "0" or "abc" is refused and "3" is accepted.
        /// </summary>
        private bool dgNew_EnterEvent(object sender, System.Windows.Input.KeyEventArgs e)
        {
            string pigCount=dgNew.getCellValueFromBindField("pigCount", false);
            int iPigCount;
            if (!int.TryParse(pigCount, out iPigCount) || iPigCount <= 0)
            {
                MessageBox.Show("数量（头）必须大于零！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same query as a search from page 1, but with the export flag set.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }

        /// <summary>
        /// Handled stops the grid's own sort, and the server sorts instead. The direction sent is
        /// the stored one, which then flips. So the first click sends desc and the second sends
        /// asc, and this toggle is shared by all columns. Every sortable column is assumed to be a
        /// text column.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            this.orderDirection = this.orderSortColumnDirection;
            this.orderByField = (((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path);
            FindData(1);
            if (this.orderSortColumnDirection == "desc")
            {
                this.orderSortColumnDirection = "asc";
            }
            else
            {
                this.orderSortColumnDirection = "desc";
            }
        }
        /// <summary>
        /// Reset by initOrderFieldAndOrderDirection whenever a new search starts. An empty field
        /// means no column sort is requested.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";
    }
}
