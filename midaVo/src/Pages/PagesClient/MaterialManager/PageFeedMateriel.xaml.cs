/*
 * Provides a page for recording materials brought into storage. Users can query existing records
 * in dgFind, with paging, server-side sorting and export, or enter new rows in dgNew and save them
 * as one batch. From dgFind's context menu they can delete a record or return goods against it.
 * Each request is a ClassMsg that is serialized with GetBinaryFormatData and sent over
 * App.tcpClient to a named server class. The Reivce* methods queue incoming ClassMsg replies onto
 * the page's Dispatcher, and the matching delegate passes each reply to a new C_t_feedMateriel.
 * Page_Loaded must run first because it builds dtSourceFind and dtSourceNew. The handlers share
 * the error-cell dictionary, the paging counters and the sort fields.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Data;
using DataModule;
using DataModule.Method;
using DataModule.Model;
using DataModule.Model.Client;
using DataModule.Model.Client.MaterialManager;
using midaVo.Control;
using midaVo.Control.Client;
using midaVo.Control.Client.MaterialManager;
using midaVo.Method;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Net.NetworkInformation;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Imaging;

namespace midaVo.Pages.PagesClient.MaterialManager
{
    public partial class PageFeedMateriel : System.Windows.Controls.Page, InterNetMessage
    {
        /// <summary>
        /// One delegate type for each kind of server reply. They all share the ClassMsg signature,
        /// so each Reivce method can pass its delegate straight to Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Holds the cell whose value was last sent for a repeat check. dgNew_CellEditEnding sets
        /// it just before the local and server checks start.
        /// </summary>
        public DataGridCell dgCurChkCell = null;

        /// <summary>
        /// The constructor builds these delegate instances once, and every BeginInvoke call in the
        /// Reivce methods reuses them.
        /// </summary>
        public PageFeedMateriel.HandlerSelect mothedSelect;
        public PageFeedMateriel.HandlerInsert mothedInsert;
        public PageFeedMateriel.HandlerEdit mothedEdit;
        public PageFeedMateriel.HandlerDelete mothedDelete;
        public PageFeedMateriel.HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Both tables have the column layout of M_t_feedMateriel and the defaults set in
        /// Page_Loaded. dtSourceNew is a Copy of dtSourceFind, so it keeps those defaults but holds
        /// its own rows.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;

        /// <summary>
        /// Becomes Insert when a save starts. It goes back to None when entry mode opens, when a
        /// cell edit ends, or when a save finds no rows.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// Keys are the DataGridCell objects flagged as duplicates, and each value is "Err". While
        /// this holds any entry, checkLocalErr refuses to save and dgNew.repeatCheckOk stays false.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        public List<int[]> lstIntErr;//批量查出来的出错信息(行号、列号)
        /// <summary>
        /// Holds the column headers whose edits trigger a repeat check. While it is null,
        /// dgNew_CellEditEnding returns before any check runs.
        /// </summary>
        private List<string> lstRepeatCheck = null;
        /// <summary>
        /// Passed by ref to App.localRepeatCheck together with dicCellErr, so that call can update
        /// both collections across edits.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Either "dgNew" or "dgFind", following whichever panel btnNew_Click or btnFind_Click last
        /// made visible.
        /// </summary>
        public string curDataGrid="";

        /// <summary>
        /// Starts true. FindData sets it to false after every request, and from then on
        /// cmbPageGoTo_SelectionChanged ignores selection changes.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Page numbers start at 1. The navigation buttons keep iCurrent between 1 and
        /// iMaxPageCount: with iCurrent 3 and iMaxPageCount 3, btnNext_Click sends nothing.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        /// <summary>
        /// Page_Loaded reads these from the root Grid's column and row. They are used as the span
        /// for the spBG overlay, the return window and the message box.
        /// </summary>
        private int clnCount;
        private int rowCount;
        private int batchType;
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        #region SearchFuntion
       
        /// <summary>
        /// Page_Loaded never sets this. btnNew_Click gives it a new "WL" plus serial-number value
        /// each time entry mode opens.
        /// </summary>
        private String strOrderCode = "";
        /// <summary>
        /// An empty orderByField sends no sort field. orderDirection is the direction sent with the
        /// query. orderSortColumnDirection is the direction the next header click will use.
        /// </summary>
        private String orderByField = "";
        private String orderDirection = "desc";	//default desc
        private String orderSortColumnDirection = "desc";
        #endregion
        #region BaseDataSource
        /// <summary>
        /// Holds the item source of the combo last reported by dgNew_GetBaseDataSourceEvent. Key
        /// filtering and the text-match check both index into it by position and value.
        /// </summary>
        private Dictionary<string, string> dicBaseDataSource = new Dictionary<string, string>();
         
        #endregion
        public PageFeedMateriel()
        {
            this.InitializeComponent();
            mothedSelect = new PageFeedMateriel.HandlerSelect(this.Select);
            mothedInsert = new PageFeedMateriel.HandlerInsert(this.Insert);
            mothedEdit = new PageFeedMateriel.HandlerEdit(this.Edit);
            mothedDelete = new PageFeedMateriel.HandlerDelete(this.Delete);
            mothedCheckRepeat = new PageFeedMateriel.HandlerCheckRepeat(this.CheckRepeat);
        }

        /// <summary>
        /// BeginInvoke returns at once. Select then runs later on the page's UI thread, so this
        /// method can be called from a thread that does not own the page.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedSelect, new object[] { cmRecv });
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedInsert, new object[] { cmRecv });
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedEdit, new object[] { cmRecv });
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedDelete, new object[] { cmRecv });
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedCheckRepeat, new object[] { cmRecv });
        }

        /// <summary>
        /// Creates a new C_t_feedMateriel for every reply and passes it this page and the received
        /// message. Insert, Edit, Delete and CheckRepeat follow the same pattern.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        { 
            new C_t_feedMateriel().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_feedMateriel().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_t_feedMateriel().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new C_t_feedMateriel().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_feedMateriel().CheckRepeat(this, cmRecv);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // If App.addSourceToDic returns false, no table, grid source or combo is set up. The
            // window is still maximised and the grid span is still read below.
            if(App.addSourceToDic(this,false))
            {
                if (App.contextMenuPower(this))//如果没权限就不加载右键菜单
                {
                    LoadContextMenu(dgFind);
                }
                this.dgNew.sourceClassName = this.GetType().Name;
                // Clone copies only the model's column layout, so dtSourceFind starts with no
                // rows.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<M_t_feedMateriel>(new M_t_feedMateriel()).Clone();
                // Every new row gets the farm code from the first row of App.dt_PigFarm, so that
                // table must hold at least one row by now.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["buyCount"].DefaultValue = "0";
                dtSourceFind.Columns["price"].DefaultValue = "0";
                dtSourceFind.Columns["amount"].DefaultValue = "0";
                // Copy is made after the defaults are set, so rows added in dgNew also start with
                // the farm code and with "0" for count, price and amount.
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                this.batchType=midaVo.Method.Method.getBatchTypeFromFarmConfig();
                List<string> lstLine = new List<string> { "单据号", "入库仓库","入库日期","物资名称", "数量", "规格", "单价", "供应商" };
                // The header list and the bound-field list match by position: "入库仓库" goes with
                // warehouse, "物资名称" with materielName, and so on. The combo source list below must
                // follow the same order.
                this.dgNew.setLstCmbCln(new List<string> { "入库仓库", "物资种类", "物资名称", "规格", "供应商" });
                this.dgNew.setLstCmbClnBind(new List<string> { "warehouse", "kind", "materielName", "specifications", "supplier" });
                this.dgNew.setInputColumn(lstLine);
                // Only the warehouse list (index 0) is filled here. The kind, name, specification
                // and supplier lists start empty, and dgNew_ComboBoxSelectChangeEvent fills them
                // as earlier columns are chosen.
                List<Dictionary<string, string>> lstDicCmbSource = new List<Dictionary<string, string>>();
                Dictionary<string, string> dicCmbSource0 = midaVo.Method.Method.GetAllValueFromType("入库仓库类型", false, true);
                Dictionary<string, string> dicCmbSource1 =new Dictionary<string,string>(); 
                Dictionary<string, string> dicCmbSource2 = new Dictionary<string,string>(); 
                Dictionary<string, string> dicCmbSource3 = new Dictionary<string,string>(); 
                Dictionary<string, string> dicCmbSource4 = new Dictionary<string,string>(); 
                lstDicCmbSource.Add(dicCmbSource0);
                lstDicCmbSource.Add(dicCmbSource1);
                lstDicCmbSource.Add(dicCmbSource2);
                lstDicCmbSource.Add(dicCmbSource3);
                lstDicCmbSource.Add(dicCmbSource4);
               this.dgNew.setComboxItemSource(lstDicCmbSource);
                // Sets the decimal setting for the "数量" column to 1.
                Dictionary<string, int> decimalLine = new Dictionary<string, int>();
                decimalLine.Add("数量", 1);
                this.dgNew.setInputClnDecimal(decimalLine);
                List<string> dateBindSetWeek= new List<string>{ "buyDate" };
                this.dgNew.setLstDateClnBind(dateBindSetWeek);

                // 单据号 is filled by dgNew_InitializingNewItem and 金额 by dgNew_CellLostFocusEvent,
                // so users cannot type in either column.
                this.dgNew.setReadOnlyColumn(new List<string>{ "单据号","金额" });
                // The search combo shows each Value but selects by Key, and FindData sends that
                // Key as the warehouse filter.
                Dictionary<string, string> dicSource = midaVo.Method.Method.GetAllValueFromType("入库仓库类型", false, true);
                cmbWarehouse.ItemsSource = dicSource;
                cmbWarehouse.DisplayMemberPath = "Value";
                cmbWarehouse.SelectedValuePath = "Key";
            }
            midaVo.Method.CtrlsOper.MaxWindowClient(this);

            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid);
        }

        /// <summary>
        /// 批量验证重复完成后，根据是否验证正确来做对应的操作
        /// </summary>
        /// <param name="isSuccess"></param>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // A successful check does nothing here. Only a failure opens the overlay message.
            if (isSuccess)
            {
            }
            else
            {
                this.operMessageBox(true,"数据有重复,保存失败！");
            }
        }
        /// <summary>
        /// 刷新自动行数据源
        /// 当只有一行记录时删除时，itemsSource重置，再增加一条，
        /// 会发现原来的行编辑项中的一些下拉列表项没有显示，如：批次，
        /// 但点击增加按钮则能正常显示
        /// </summary>
        public void refreshComboBoxSource()
        {

            // With no current item there is nothing to remove. Otherwise the method commits the
            // current row, deletes it from the table, turns row adding back on, and stamps a fresh
            // order code through dgNew_InitializingNewItem.
            if (this.dgNew.Items.CurrentPosition < 0)
            {
                return;
            }
            bool canUserAddRows = this.dgNew.CanUserAddRows;
            // Row adding stays off from here until the current row has been committed and removed
            // from the table.
            this.dgNew.CanUserAddRows = false;
            this.dgNew.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Row, true);
            (this.dgNew.ItemsSource as DataView).Table.Rows.RemoveAt(this.dgNew.Items.CurrentPosition);
            this.dgNew.CanUserAddRows = true;
            // The fresh row is never added to the table. It is a DataRow, not a DataRowView, so
            // dgNew_InitializingNewItem only sets the displayed cell text and leaves the row's
            // orderCode unset.
            System.Windows.Controls.InitializingNewItemEventArgs initEvt = new System.Windows.Controls.InitializingNewItemEventArgs(this.dtSourceNew.NewRow());
            this.dgNew_InitializingNewItem(this.dgNew, initEvt);
        }

        /// <summary>
        /// 批量改变单元格有错标识
        /// </summary>
        /// <param name="lstInt">需要改变的单元格的行列号</param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each entry is {row, column} in dgNew. For example, {2, 4} marks the cell in row 2,
            // column 4 as a duplicate.
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] arrRowCol = lstInt[i];
                DataGridCell dgCell = new CtrlsOper().GetDataGridCell(this.dgNew, arrRowCol[0], arrRowCol[1]);
                actionDicCellErr(dgCell, true, true);
            }
        }
        /// <summary>
        /// 操作有错误的单元格字典
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr"></param>
        /// <param name="isFromServerRltExc">是否来自服务器返回导致的调用此方法</param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // First checks whether dgc is already a key. This makes repeated error marks add the
            // cell only once, and makes clearing a cell that was never flagged do nothing to the
            // dictionary.
            Dictionary<object, string> itemsWithMatchingValueForKey = (from c in this.dicCellErr
                                                                       where (c.Key as DataGridCell).Equals(dgc)
                                                                       select c).ToDictionary(k => k.Key, v => v.Value);
            // Marking always turns repeatCheckOk off and paints the border red, even when the cell
            // was already registered.
            if (isErr)
            {
                this.dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (itemsWithMatchingValueForKey.Count == 0)
                {
                    this.dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                // When clearing, only the first {row, column} entry that matches this cell is
                // removed from the batch error list.
                if (this.lstIntErr != null)
                {
                    int[] arrRowCol = new CtrlsOper().GetRowColumnIndexFromCell(this.dgNew, dgc);
                    for (int i = 0; i < this.lstIntErr.Count; i++)
                    {
                        if (App.compareArr(this.lstIntErr[i], arrRowCol))
                        {
                            this.lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                // The border is reset and the entry removed only if the cell was registered.
                if (itemsWithMatchingValueForKey.Count != 0)
                {
                    dgc.BorderBrush = null;
                    this.dicCellErr.Remove(dgc);
                }
                // repeatCheckOk becomes true again only once no flagged cell is left.
                if (this.dicCellErr.Count == 0)
                {
                    this.dgNew.repeatCheckOk = true;
                }
            }
        }


        #region 录入部分
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button's own text holds the mode. "录入" means the query panel is showing and a
            // click switches to entry mode; any other text switches back.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                strOrderCode = "WL" + midaVo.Method.Method.getSerialNumber();
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                // Starts editing the last row of dgNew straight after its source is rebound.
                this.dgNew.startEditLastRow();
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            } 
        }
        #endregion


        #region 查询部分
        /// <summary>
        /// Switches back to the query panel, clears any header sort, and asks for page 1.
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
        /// 初始化排序字段和排序方向
        /// </summary>
        private void initOrderFieldAndOrderDirection() {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        #endregion


        #region 保存部分 
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The local checks run first, and nothing is sent if they fail.
            if (!checkLocalErr())
            {
                return;
            }
            OperMode = DataOperMode.Insert;
            this.actionAllCellToServer();
        }

        /// <summary>
        /// 保存前本地验证：是否有重复的单元格以及必填项
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // Stops at the first failure: duplicates are checked before required fields.
            // checkAllData returns the header of a required column that has no value, or "" when
            // all are filled.
            if (this.dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            string strEmptyCln = this.dgNew.checkAllData();
            if (strEmptyCln != "")
            {
                MessageBox.Show("\"" + strEmptyCln + "\"是必填项！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 将录入的所有数据发送到服务器验证并保存
        /// </summary>
        private void actionAllCellToServer()
        {
            // An empty table resets the mode and row adding and sends nothing.
            if (this.dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                this.dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            // The payload list holds dicCheck at index 0 and the word "batch" at index 1. dicCheck
            // maps "farmCode" to the farm code and, for each row, a list of {row, column} pairs to
            // that row's field-to-value map. The whole dtSourceNew is sent as well.
            ArrayList arl = new ArrayList();
            List<int> lstCheckCln = new List<int>();
            Dictionary<object, object> dicCheck = new Dictionary<object, object>();
            dicCheck.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            for (int i = 0; i < this.dtSourceNew.Rows.Count; i++)
            {
                List<int[]> lstRowCol = new List<int[]>();
                Dictionary<string, string> dicFieldValue = new Dictionary<string, string>();
                for (int j = 0; j < lstCheckCln.Count; j++)
                {
                    int[] arrRowCol = new int[2];
                    arrRowCol[0] = i;
                    arrRowCol[1] = lstCheckCln[j];
                    lstRowCol.Add(arrRowCol);
                    // The field name comes from the column's Binding path, so every checked column
                    // must be a DataGridTextColumn. Otherwise the method shows a message and
                    // returns without sending.
                    if (!(this.dgNew.Columns[lstCheckCln[j]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string strField = ((this.dgNew.Columns[lstCheckCln[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicFieldValue.Add(strField, this.dtSourceNew.Rows[i][strField].ToString());
                }
                // Each key is a new list object, so these Adds never clash with each other or with
                // the "farmCode" key.
                dicCheck.Add(lstRowCol, dicFieldValue);
            }
            arl.Add(dicCheck);
            arl.Add("batch");
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_feedMateriel";
            cmSend.aryList = arl;
            cmSend.tables.Add(this.dtSourceNew);
            byte[] arr = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // The "saving" overlay is opened before the send. Only a send exception closes it
                // here.
                this.operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(arr, true);
            }
            catch (Exception ex)
            {
                this.operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
        }
        #endregion


        #region btnClose    
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.finishEdit();
        }
        #endregion


        #region btnUpdate    
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            //验证退料数量是否正确
            try
            {
                // The parsed value is discarded; this only checks that the text is a whole number.
                // "5" passes, but "2.5" and "" show the error. The count is sent as trimmed text.
                int i=int.Parse(this.txtReturnCount.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("退料数量无效！");
                return;
            }
            if (!this.dpReturnDate.SelectedDate.HasValue)
            {
                MessageBox.Show("退料日期不能为空！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            // The request names returnGoods_feedMateriel as the method, and cmSend.msgRltDisplay
            // is set to false.
            cmSend.methodName = "returnGoods_feedMateriel";
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_feedMateriel";
            Dictionary<string, string> dicReturn = new Dictionary<string, string>();
            // The record id comes from bdReturnWindow.Tag, which menuReturn_Click sets when the
            // return window opens. The date is sent as yyyy-MM-dd.
            dicReturn.Add("id", this.bdReturnWindow.Tag.ToString());
            dicReturn.Add("returnCount", this.txtReturnCount.Text.Trim());
            dicReturn.Add("returnDate", this.dpReturnDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            cmSend.aryList.Add(dicReturn);
            byte[] arr = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(arr, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 右键菜单
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Reads the selected row before asking for confirmation. The warning quotes its order
            // code, and after a Yes only its id is sent.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除单据号 " + dr["orderCode"].ToString() + " 吗？将删除该单据号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                MenuItem mi = sender as MenuItem;
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.DeleteData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_feedMateriel";
                cmSend.aryList.Add(dr["id"].ToString());
                byte[] arr = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    App.tcpClient.Send(arr, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region returnGoods

        /// <summary>
        /// Hides both the dark overlay and the return window that menuReturn_Click showed.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdReturnWindow.Visibility = Visibility.Collapsed;
        }

        // 加载右键菜单（退料、删除）
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // Tag keeps the owning grid so cm_Loaded can reach its selection and the mouse
            // position relative to it.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);
            MenuItem miReturn = new MenuItem();
            miReturn.Header = "编辑";
            miReturn.FontSize = 15;
            miReturn.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            miReturn.Click += new RoutedEventHandler(btEdit_Click);
            MenuItem mi2 = new MenuItem();
            mi2.Header = "退料";
            mi2.FontSize = 15;
            mi2.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            mi2.Click += new RoutedEventHandler(this.menuReturn_Click);
            // The return item is added first and the delete item second. cm_MouseMove relies on
            // this order when it reads Items[0] and Items[1].
            cm.Items.Add(mi2);

            MenuItem miDel = new MenuItem();
            miDel.Header = "删除";
            miDel.FontSize = 15;
            miDel.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            miDel.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(miDel);

            // App.contextMenuPower receives the menu after both items are in it and before the
            // menu is attached to the grid.
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        private void menuReturn_Click(object sender, RoutedEventArgs e)
        {
            // Copies the selected row into a one-row clone of the grid's table, then reads the id
            // and order code from that copy.
            DataRow dr = (this.dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = (this.dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(dr);
           
            spBG.Background = Brushes.Black;
            // The overlay and the window span every column and row of the root grid that
            // Page_Loaded counted, so they cover the whole page.
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdReturnWindow, clnCount);
            Grid.SetRowSpan(bdReturnWindow, rowCount);
            bdReturnWindow.Visibility = Visibility.Visible;
            // btnUpdate_Click later sends this id string as the record to return goods against.
            bdReturnWindow.Tag = dt.Rows[0]["id"].ToString();
            tbReturnOrder.Text = "退料 " + dt.Rows[0]["orderCode"].ToString();
        }
        // 右键菜单鼠标移动事件
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point point = Mouse.GetPosition(cm);
            // Pointer positions are relative to the menu. Outside its size, both icons are hidden
            // and the "outside" colour is used. Strictly inside, the icons show again. A point
            // exactly on an edge, such as X == 0, matches neither branch and changes nothing.
            if (point.X > cm.Width || point.X < 0 || point.Y > cm.Height || point.Y < 0)
            {
                MenuItem mmi1 = (cm.Items[0] as MenuItem);
                Image mmiImg1 = (mmi1.Icon as Image);
                mmiImg1.Visibility = Visibility.Collapsed;
                mmi1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem mmi2 = (cm.Items[1] as MenuItem);
                Image mmiImg2 = (mmi2.Icon as Image);
                mmiImg2.Visibility = Visibility.Collapsed;
                mmi2.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);


            }
            else if (point.X < cm.Width && point.X > 0 && point.Y < cm.Height && point.Y > 0)
            {
                MenuItem mmi1 = (cm.Items[0] as MenuItem);
                Image mmiImg1 = (mmi1.Icon as Image);
                mmiImg1.Visibility = Visibility.Visible;
                mmi1.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem mmi2 = (cm.Items[1] as MenuItem);
                Image mmiImg2 = (mmi2.Icon as Image);
                mmiImg2.Visibility = Visibility.Visible;
                // The return item uses the edit-command colour and the delete item uses the
                // disabled-command colour.
                mmi2.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        // 右键菜单加载时的操作
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            // Every item gets the same visibility. All are hidden when no row is selected or when
            // the pointer is 27 units or less from the grid's top; otherwise all are shown.
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem miTemp = dg.ContextMenu.Items[i] as MenuItem;
                Point point = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || point.Y <= 27)
                {
                    miTemp.Visibility = Visibility.Collapsed;
                }
                else
                {
                    miTemp.Visibility = Visibility.Visible;
                }
            }
        }
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point point = Mouse.GetPosition(dg);
            // The row under the pointer is selected first, so right-clicking a row makes it the
            // row that the delete and return handlers read.
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, point);
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }
            // Opening is cancelled when nothing is selected or the pointer is 40 units or less
            // from the grid's top. A click at Y = 35 never shows the menu.
            if (dg.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region navigationBar
        public void FindData(int pageIndex,bool isExport=false)
        {
            // Sends a SelectData request for the given page. It carries the export flag, the
            // current sort field and direction, and the filter values.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;

            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.orderByField = this.orderByField;
            cmSend.orderDirection = this.orderDirection;

            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_feedMateriel";

            // Blank inputs are sent as empty strings. The dates are sent as the pickers' displayed
            // text, and the warehouse as the selected Key or "".
            Dictionary<string, string> dicFind = new Dictionary<string, string>();
            dicFind.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicFind.Add("materielName", this.txtMaterielName.Text.Trim());
            dicFind.Add("orderCode", this.txtOrderCode.Text.Trim());
            dicFind.Add("warehouse", this.cmbWarehouse.SelectedValue!=null? this.cmbWarehouse.SelectedValue.ToString():"");
            dicFind.Add("buyDateStart", this.dpBuyDateStart.Text.Trim());
            dicFind.Add("buyDateEnd", this.dpBuyDateEnd.Text.Trim());

            cmSend.aryList.Add(dicFind);
            byte[] arr = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(arr, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // This runs even when the send throws, so page-combo selections stay ignored
            // afterwards.
            isSelectClick = false;
        }
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // On the first page this does nothing.
            if (iCurrent > 1)
            {
                iCurrent = iCurrent - 1;
                FindData(iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                iCurrent = iCurrent + 1;
                FindData(iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps to the page count last stored in iMaxPageCount.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }


        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes are ignored once FindData has cleared isSelectClick.
            if (!isSelectClick)
                return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is read as the page number, so "4" asks for page 4.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion


        #region New Edit Cell Event

        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Blank text, or text equal to the box's Tag, skips the check. The Tag must therefore
            // be set.
            if (txt.Text.Replace(" ", "") == "" ||
                txt.Text == txt.Tag.ToString())
                return;
            ArrayList arl = new ArrayList();
            Dictionary<string, string> conditions = new Dictionary<string, string>();
            conditions.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            conditions.Add("name", txt.Text);
            arl.Add(conditions);
            // Asks the supplier server class whether this name already exists for the current
            // farm.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.MaterialManager.C_t_supplier", arl);
        }

        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            // Every edit resets the mode. Only columns whose header is in lstRepeatCheck go on to
            // the repeat checks.
            if (this.lstRepeatCheck == null || this.lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string strField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            // The editing element must be a TextBox directly inside the DataGridCell. A blank or
            // all-space value is not checked.
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string strValue = (e.EditingElement as TextBox).Text;
            if (strValue.Replace(" ", "") == "")
            {
                return;
            }
            this.dgCurChkCell = dgc;
            // The local check compares against the other rows of dtSourceNew and may change
            // dicCellErr through the ref. The server check below still runs whatever the local
            // result.
            if (!App.localRepeatCheck(dgc, this.dtSourceNew, this.dgNew, this, ref this.dicCellErr, ref this.lstLocalRepeatDicFieldRowIndex))
            {
                this.dgNew.repeatCheckOk = false;
            }
            ArrayList arl = new ArrayList();
            Dictionary<string, string> conditions = new Dictionary<string, string>();
            conditions.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            conditions.Add(strField, strValue);
            arl.Add(conditions);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.MaterialManager.C_t_feedMateriel", arl);
        }

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Only the first flagged cell whose item is the unloading row is removed, so a row
            // with two flagged cells leaves one entry behind.
            for (int i = 0; i < this.dicCellErr.Count; i++)
            {
                DataGridCellInfo dgci = new DataGridCellInfo(this.dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgci.Item == e.Row.Item)
                {
                    this.dicCellErr.Remove(this.dicCellErr.ElementAt(i).Key);
                    break;
                }
            }
            if (this.dicCellErr.Count == 0)
            {
                this.dgNew.repeatCheckOk = true;
            }
        }
        #endregion


        #region dgFind
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row indexes start at 0, so the first row is labelled 1. The label is set again each
            // time a row container loads.
            e.Row.Header = e.Row.GetIndex()+1;
        }


        #region 弹出消息框额外处理
        /// <summary>
        /// The message, overlay panel and span are handed to bdMessageBox on every call, before it
        /// opens or closes. The message defaults to "".
        /// </summary>
        public void operMessageBox(bool isOpen,string msg="")
        {
            this.bdMessageBox.msg = msg;
            this.bdMessageBox.spParent = this.spBG;
            this.bdMessageBox.clnCount = this.clnCount;
            this.bdMessageBox.rowCount = this.rowCount;
            if (isOpen)
            {
                this.bdMessageBox.openMessageBox();
            }
            else
            {
                this.bdMessageBox.closeMessageBox();
            }
        }
        #endregion

        /// <summary>
        /// Hover state for dgFind: the last highlighted row and its background before highlighting.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(this.dgFind);
            var dgr = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, point);
            // The previous row gets its saved brush back first. When the pointer stays on the same
            // row, this restores its own brush, which is then saved again and covered by the
            // highlight.
            if (dgrPre!=null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                // A background that is not a SolidColorBrush is saved as null, so restoring clears
                // that row's background.
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }


        #endregion
        #region dgNew datagrid控件单元格内部相关事件
        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// 行编辑项combox选中值更改事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // Cascading combos for the entry row. A warehouse choice fills the kind list, a kind
            // choice fills names, and a name choice fills specifications and suppliers. All lists
            // come from App.dt_t_materiel ordered by createTime, which DateTime.Parse must be able
            // to read.
            ComboBox cmb = sender as ComboBox;
            Binding binding = BindingOperations.GetBinding(cmb, Selector.SelectedValueProperty);
            
            //绑定属性
            string strBindField = binding.Path.Path;
            if (cmb.SelectedValue == null)
                return;
            if (strBindField == "warehouse")
            {//选中入库仓库：更新物资种类的下拉列表项
                DataGridRow dgr = this.dgNew.ContainerFromElement(cmb) as DataGridRow;
                // GetChildObjects returns the row's combos in column order, so index 2 is the name
                // combo, which is made editable below.
                List<ComboBox> cmbs = new CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                // Takes the cell at column index 5 of the current item, which is disabled below
                // when the warehouse has no kinds.
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(this.dgNew, App.getDataGridCurItemIndex(this.dgNew), 5);
                Dictionary<string, string> dicSource=null;
                // Distinct compares the anonymous objects by value, and since _value and _name are
                // equal, the ToDictionary keys are unique. Two rows of kind "A" give a single
                // entry. Blank kinds are left out.
                dicSource = (from s in App.dt_t_materiel.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                  where s.Field<string>("warehouse") == cmb.SelectedValue.ToString() && s.Field<string>("kind").Replace(" ", "")!=""
                                  select new { _value = s.Field<string>("kind"), _name = s.Field<string>("kind") }).Distinct().ToDictionary(k => k._value, v => v._name);


                //重置物资种类下拉列表，清空物资名称和供应商下拉列表
                this.dgNew.resetComboxItemSource("kind", dicSource);
                this.dgNew.resetComboxItemSource("materielName", new Dictionary<string, string>());
                this.dgNew.resetComboxItemSource("supplier", new Dictionary<string, string>());
                ComboBox cmbMa = cmbs[2];
                cmbMa.IsEditable = true;
                // A warehouse with no kinds disables that cell and fills the name list straight
                // from the warehouse's materials.
                if (dicSource.Count == 0)
                {
                    dgc.IsEnabled = false;
                    Dictionary<string, string> dicSourceTemp = null;
                        dicSourceTemp = (from s in App.dt_t_materiel.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                          where s.Field<string>("warehouse") == cmb.SelectedValue.ToString()
                                          select new { _value = s.Field<string>("materielName"), _name = s.Field<string>("materielName") }).
                    Distinct().ToDictionary(k => k._value, v => v._name);//添加不重复的项

                    dicSourceTemp = midaVo.Method.Method.getSpaceFirstAtDictionary(dicSourceTemp);
                    this.dgNew.resetComboxItemSource("materielName", dicSourceTemp);
                    
                }
                else
                {
                    dgc.IsEnabled = true;
                }
            }
            else if (strBindField == "kind")
            {
                // The kind branch does nothing until the row's warehouse combo has a value. Names
                // are then filtered by both warehouse and kind, and the supplier list is emptied.
                DataGridRow dgr = this.dgNew.ContainerFromElement(cmb) as DataGridRow;
                List<ComboBox> lstCmb = new CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                Dictionary<string, string> dicSource = null;
                //子元素顺序：0：入库仓库 1:物资种类 2:物资名称 3:规格 4:供应商
                ComboBox cmbWarehouse = lstCmb[0];
                ComboBox cmbMaterialName = lstCmb[2];
                if (cmbWarehouse.SelectedValue == null || cmbWarehouse.SelectedValue.ToString() == "")
                {
                    return;
                }
                    dicSource = (from s in App.dt_t_materiel.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                  where s.Field<string>("warehouse") == lstCmb[0].SelectedValue.ToString() &&
                                  s.Field<string>("kind") == cmb.SelectedValue.ToString()
                                  select new { _value = s.Field<string>("materielName"), _name = s.Field<string>("materielName") }).
                Distinct().ToDictionary(k => k._value, v => v._name);//添加不重复的项

                dicSource = midaVo.Method.Method.getSpaceFirstAtDictionary(dicSource);
                this.dgNew.resetComboxItemSource("materielName", dicSource);
                this.dgNew.resetComboxItemSource("supplier", new Dictionary<string, string>());
            }
            else if (strBindField == "materielName")
            {
                DataGridRow dgr = this.dgNew.ContainerFromElement(cmb) as DataGridRow;
                List<ComboBox> lstCmb = new CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                Dictionary<string, string> dicSource = null;
                Dictionary<string, string> dicSourceTemp = null;
                //子元素顺序：0：入库仓库 1:物资种类 2:物资名称 3:规格 4:供应商
                ComboBox cmbWarehouse = lstCmb[0];
                ComboBox cmbKind = lstCmb[1];
                ComboBox cmbSpecif = lstCmb[3];
                ComboBox cmbSupplier = lstCmb[4];
                if (cmbWarehouse.SelectedValue == null || cmbWarehouse.SelectedValue.ToString() == "")
                {
                    return;
                }
                    // Specifications come from the model field of materials that match the
                    // warehouse and the chosen name.
                    dicSourceTemp = (from s in App.dt_t_materiel.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                      where s.Field<string>("warehouse") == cmbWarehouse.SelectedValue.ToString() &&
                                      s.Field<string>("materielName") == cmb.SelectedValue.ToString()
                                      select new { _value = s.Field<string>("model"), _name = s.Field<string>("model") }).
            Distinct().ToDictionary(k => k._value, v => v._name);//添加不重复的项
                    // Suppliers are filtered by kind as well only when a kind is selected.
                    // Otherwise warehouse and name are enough.
                    if (cmbKind.SelectedValue != null)
                    {
                        dicSource = (from s in App.dt_t_materiel.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                      where s.Field<string>("warehouse") == cmbWarehouse.SelectedValue.ToString() &&
                                      s.Field<string>("kind") == cmbKind.SelectedValue.ToString() &&
                                      s.Field<string>("materielName") == cmb.SelectedValue.ToString()
                                      select new { _value = s.Field<string>("supplierName"), _name = s.Field<string>("supplierName") }).
                    Distinct().ToDictionary(k => k._value, v => v._name);//添加不重复的项
                    }
                    else
                    {
                        dicSource = (from s in App.dt_t_materiel.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                      where s.Field<string>("warehouse") == cmbWarehouse.SelectedValue.ToString() &&
                                      s.Field<string>("materielName") == cmb.SelectedValue.ToString()
                                      select new { _value = s.Field<string>("supplierName"), _name = s.Field<string>("supplierName") }).
               Distinct().ToDictionary(k => k._value, v => v._name);//添加不重复的项
                    }
                // Adds "无" when the only specification is blank, so a list of {" "} becomes {" ",
                // "无"}. An empty list becomes {"无"}.
                if (dicSourceTemp.Count == 1)
                {
                    if (dicSourceTemp.ElementAt(0).Value.Replace(" ", "") == "")
                    {
                        dicSourceTemp.Add("无", "无");
                    }
                   
                }
                      if (dicSourceTemp.Count ==0)
                    {
                        dicSourceTemp.Add("无", "无");
                    }
                     dicSourceTemp = midaVo.Method.Method.getSpaceFirstAtDictionary(dicSourceTemp);
                         dicSource = midaVo.Method.Method.getSpaceFirstAtDictionary(dicSource);
                // The supplier combo is made editable, and both lists are passed through
                // getSpaceFirstAtDictionary before being bound.
                cmbSupplier.IsEditable = true;
                this.dgNew.resetComboxItemSource("specifications", dicSourceTemp);
                this.dgNew.resetComboxItemSource("supplier", dicSource);
            }
        }



        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;

            // When the cell that receives focus holds a TextBox, that box is made read-only. Other
            // content is left alone.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }

        }


        /// <summary>
        /// 行编辑状态编辑单据号是默认填写
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            // Skipped when dgNew has no current position. Otherwise the cell at column index 2 of
            // the current row gets a new "WL" serial.
            if (this.dgNew.Items.CurrentPosition < 0)
            {
                return;
            }
            DataGridCell dgc = midaVo.Method.DataGridPlus.GetCell(this.dgNew, this.dgNew.Items.CurrentPosition, 2);
            if (dgc.Content is TextBlock)
            {
                (dgc.Content as TextBlock).Text = "WL" + midaVo.Method.Method.getSerialNumber();
                // The same code is written into orderCode only when the new item is a DataRowView,
                // so the text shown and the row value agree.
                if (e.NewItem is DataRowView) (e.NewItem as DataRowView)["orderCode"] = (dgc.Content as TextBlock).Text;
            }
        }


        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            // Always returns true, whatever key is pressed.
            return true;
        }

        /// <summary>
        /// 不是兽药仓库时进编辑项自动下拉物资名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CurrentCellChanged(object sender, EventArgs e)
        {
            // The header must equal "物资名称" exactly. The first combo in that cell only receives
            // focus when the row's warehouse value is not "兽药仓库".
            if (this.dgNew.CurrentCell.Column != null && this.dgNew.CurrentCell.Column.Header.ToString() == "物资名称")
            {
                DataGridCell dgc = new CtrlsOper().GetDataGridCellFromCurrentCellInfo(this.dgNew);
                string strWarehouse = this.dgNew.getCellValueFromBindField("warehouse", false);
                if (strWarehouse != "兽药仓库")
                {
                    List<ComboBox> lstCmb = new CtrlsOper().GetChildObjects<ComboBox>(dgc, typeof(ComboBox));
                    ComboBox cmb = lstCmb[0];
                    cmb.Focus();
                }
            }
        }
        



        #region 行编辑项下拉项 关键词 调到下拉选择项
        private void dgNew_KeyInputEvent(object sender, KeyEventArgs e)
        {
            // All items are hidden first, and then only those whose GetChineseSpell result starts
            // with the upper-cased typed text are shown again. Typing "zl" matches on "ZL". Every
            // index must already have a generated ComboBoxItem.
            if (this.dicBaseDataSource == null)
            {
                return;
            }
            ComboBox cmb = sender as ComboBox;
            string strText = cmb.Text.ToUpper();
            List<ComboBoxItem> lstCmbItem = new List<ComboBoxItem>();
            for (int i = 0; i < this.dicBaseDataSource.Count; i++)//初始化所有下拉项隐藏
            {
                ComboBoxItem cmbi = cmb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
                cmbi.Visibility = Visibility.Collapsed; //隐藏
                lstCmbItem.Add(cmbi);
            }
            for (int i = 0; i < this.dicBaseDataSource.Count; i++)
            {
                if (midaVo.Method.Method.GetChineseSpell(this.dicBaseDataSource.ElementAt(i).Value).StartsWith(strText))
                {
                    lstCmbItem[i].Visibility = Visibility.Visible;
                }
            }
        }
        #endregion
        #region 获取行编辑项下拉项的绑定源
        private void dgNew_GetBaseDataSourceEvent(object sender)
        {
            ComboBox cmb = sender as ComboBox;
            // Stores the combo's source for the filter and match handlers. It becomes null when
            // the source is not a Dictionary<string, string>.
            dicBaseDataSource = cmb.ItemsSource as Dictionary<string, string>;
        }
        #endregion
        #region 行编辑项combox失去焦点 不在所输入的项存在 则清空输入项
        private void dgNew_CheckMatchingDataSourceEvent(object sender)
        {
            ComboBox cmb = sender as ComboBox;
            string txt = cmb.Text;
            // Needs an exact match on the display value. Text such as "ab" with no item named "ab"
            // clears both the text and the selection.
            IEnumerable<KeyValuePair<string, string>> list = from c in dicBaseDataSource
                                                             where c.Value == txt
                                                             select c;
            if (list.Count() == 0)
            {
                cmb.Text = "";
                cmb.SelectedValue = null;
            }
        }
        #endregion

        private void dgNew_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;

            string strHeader = dgc.Column.Header.ToString();
            // Leaving the count or price cell recomputes the amount as buyCount × price. For
            // example, 2.5 × 4.00 gives the decimal 10.000, which is written to the cell at column
            // index 11 and to the row's amount field.
            if (dgc.Column.Header.ToString() == "数量" || dgc.Column.Header.ToString() == "单价")//计算
            {
                // With no current item, this cell is made current so getCellValueFromBindField
                // reads from this row.
                if (this.dgNew.CurrentItem == null)
                {
                    DataGridCellInfo dgci = new DataGridCellInfo(dgc);
                    this.dgNew.CurrentCell = dgci;
                }
                string strValBuyCount = this.dgNew.getCellValueFromBindField("buyCount", false);
                string strValPrice = this.dgNew.getCellValueFromBindField("price", false);
                decimal dePrice = 0;
                try
                {
                    // Any parse failure skips every step after it and leaves the cells as they
                    // were. A valid entry is rewritten through decimal.Parse, so " 007" becomes
                    // "7".
                    dePrice = decimal.Parse(strValBuyCount) * decimal.Parse(strValPrice);
                    new CtrlsOper().SetDataGridCellText(this.dgNew, this.dgNew.Items.IndexOf(this.dgNew.CurrentItem), 11, dePrice.ToString());
                    (this.dgNew.CurrentItem as DataRowView)["amount"] = dePrice.ToString();
                    (dgc.Content as TextBox).Text = decimal.Parse((dgc.Content as TextBox).Text).ToString();
                }
                catch (Exception ex)
                { 
                }
            }
        }
        #endregion

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Sends the current filters for page 1 with the export flag set.
            FindData(1,true);
        }


        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //自定义排序
            //1.将系统的排序给禁止了
            e.Handled = true;
            //2.将点击的列作为获取值给存储起来,
            this.orderDirection = this.orderSortColumnDirection;
            this.orderByField = (((e.Column as DataGridTextColumn).Binding) as Binding).Path.Path;
            //3.进行排序后重新查询
            this.FindData(1);
            //4.修改排序方向
            if (this.orderSortColumnDirection == "desc")
            {
                this.orderSortColumnDirection = "asc";
            }
            else
            {
                this.orderSortColumnDirection = "desc";
            }
        }



    }
}
