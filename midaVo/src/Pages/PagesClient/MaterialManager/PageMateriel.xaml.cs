/*
 * Drives a WPF page for material records that talks to a data server through serialized ClassMsg
 * requests sent over App.tcpClient. Query filters, paging buttons and column sorting all go
 * through FindData, which asks for one page of results. New rows are typed into the dgNew grid,
 * checked for duplicates both locally and on the server, and then sent as one batch insert. Edits
 * and deletes start from a context menu on dgFind. Server replies come in through the Reivce
 * methods, which queue the matching handler on the Dispatcher, and each handler passes the message
 * to a new C_t_materiel controller together with this page so it can update the page's public
 * state.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace midaVo.Pages.PagesClient.MaterialManager {
    
    
    /// <summary>
    /// PageMateriel
    /// </summary>
    public partial class PageMateriel : System.Windows.Controls.Page, InterNetMessage {
        
        #pragma warning disable 1591
        
        /// <summary>
        /// Holds the dgNew cell whose value was last sent for a duplicate check in
        /// dgNew_CellEditEnding, so the cell stays reachable from outside the event handler while
        /// the server reply is pending.
        /// </summary>
        public System.Windows.Controls.DataGridCell dgCurChkCell = null;
        
        /// <summary>
        /// Current save state: set to Insert just before a batch save, to Edit when the edit
        /// overlay opens, and back to None when input mode starts, when a cell edit ends, or when a
        /// save finds no rows.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        
        /// <summary>
        /// Delegates bound in the constructor to the five handler methods below; the Reivce methods
        /// queue these on the Dispatcher, so they must be set before any reply arrives.
        /// </summary>
        public PageMateriel.HandlerSelect mothedSelect;
        
        public PageMateriel.HandlerInsert mothedInsert;
        
        public PageMateriel.HandlerEdit mothedEdit;
        
        public PageMateriel.HandlerDelete mothedDelete;
        
        public PageMateriel.HandlerCheckRepeat mothedCheckRepeat;
        
        /// <summary>
        /// Schema-only table built from the M_t_materiel model in Page_Loaded and bound to the
        /// query grid dgFind.
        /// </summary>
        public System.Data.DataTable dtSourceFind;
        
        /// <summary>
        /// Copy of the dtSourceFind schema bound to the input grid dgNew; its rows are what
        /// actionAllCellToServer sends in one batch.
        /// </summary>
        public System.Data.DataTable dtSourceNew;
        
        /// <summary>
        /// Cells of dgNew currently marked as duplicates, keyed by the DataGridCell object itself;
        /// while it holds any entry, checkLocalErr blocks saving.
        /// </summary>
        public System.Collections.Generic.Dictionary<object, string> dicCellErr = new System.Collections.Generic.Dictionary<object, string>();

        /// <summary>
        /// Either "dgNew" or "dgFind", following which panel btnNew_Click and btnFind_Click last
        /// made visible.
        /// </summary>
        public string curDataGrid;
        
        /// <summary>
        /// [row, column] index pairs of cells flagged in error; actionDicCellErr removes the first
        /// matching pair when a cell's error is cleared.
        /// </summary>
        public System.Collections.Generic.List<int[]> lstIntErr;
        
        /// <summary>
        /// Headers of dgNew columns that take part in duplicate checks; while it is null,
        /// dgNew_CellEditEnding returns before doing any check.
        /// </summary>
        private System.Collections.Generic.List<string> lstRepeatCheck;

        /// <summary>
        /// Bookkeeping passed by reference to App.localRepeatCheck on each checked edit, so it
        /// persists from one edit to the next.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, int>>();

        /// <summary>
        /// Gate for cmbPageGoTo_SelectionChanged; FindData clears it, so selection changes are
        /// ignored until the flag is set back to true.
        /// </summary>
        public bool isSelectClick = true;

        /// <summary>
        /// One-based page bounds used by the paging buttons; iCurrent never drops below 1 or rises
        /// above iMaxPageCount through btnPre or btnNext.
        /// </summary>
        public int iMaxPageCount = 1;

        public int iCurrent = 1;

        private System.Collections.Generic.Dictionary<string, string> dicCmbSource = new System.Collections.Generic.Dictionary<string, string>();
        
        /// <summary>
        /// Values read from the Grid.Column and Grid.Row attached properties of the page's root
        /// Grid, then used as span counts for the edit overlay and the message box.
        /// </summary>
        private int clnCount;
        
        private int rowCount;
        
        /// <summary>
        /// Row highlighted by dgFind_MouseMove and the brush it had before, so the highlight can be
        /// undone when the pointer moves on.
        /// </summary>
        private System.Windows.Controls.DataGridRow dgrPre = null;

        private System.Windows.Media.SolidColorBrush scb = null;
        
        /// <summary>
        /// Batch type read from the farm configuration when the page loads.
        /// </summary>
        private int batchType;

        private string strOrderCode = "";

        private string orderByField = "";

        /// <summary>
        /// Sort state sent to the server: orderDirection is the direction of the current request,
        /// and orderSortColumnDirection is the direction the next header click will use.
        /// </summary>
        private string orderDirection = "desc";

        private string orderSortColumnDirection = "desc";
        
        #pragma warning restore 1591
        
        
        /// <summary>
        /// Binds each handler delegate to its method after the XAML components are created, so the
        /// Reivce methods always have a target to queue.
        /// </summary>
        public PageMateriel() {
            
            InitializeComponent();
            #region default pig service mothed
            
            this.mothedSelect = new PageMateriel.HandlerSelect(this.Select);
            this.mothedInsert = new PageMateriel.HandlerInsert(this.Insert);
            this.mothedEdit = new PageMateriel.HandlerEdit(this.Edit);
            this.mothedDelete = new PageMateriel.HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new PageMateriel.HandlerCheckRepeat(this.CheckRepeat);
            #endregion
        }
        #region implement InternetMessagemothed
        
        /// <summary>
        /// BeginInvoke queues the handler on the page's Dispatcher and returns at once, so the
        /// controller code runs on the UI thread whatever thread calls this method. The four
        /// methods below work the same way.
        /// </summary>
        public void ReivceSelect(DataModule.ClassMsg cmRecv) {
            
            this.Dispatcher.BeginInvoke(this.mothedSelect,cmRecv);
        }
        
        public void ReivceInsert(DataModule.ClassMsg cmRecv) {
            
            this.Dispatcher.BeginInvoke(this.mothedInsert,cmRecv);
        }
        
        public void ReivceEdit(DataModule.ClassMsg cmRecv) {
            
            this.Dispatcher.BeginInvoke(this.mothedEdit,cmRecv);
        }
        
        public void ReivceDelete(DataModule.ClassMsg cmRecv) {
            
            this.Dispatcher.BeginInvoke(this.mothedDelete,cmRecv);
        }
        
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv) {
            
            this.Dispatcher.BeginInvoke(this.mothedCheckRepeat,cmRecv);
        }
        #endregion
        #region InternetMessageImpl
        
        /// <summary>
        /// Creates a new controller for every reply and gives it this page, so the controller can
        /// work directly with public fields such as dtSourceFind, iMaxPageCount and lstIntErr.
        /// </summary>
        public void Select(DataModule.ClassMsg cmRecv) {
            new midaVo.Control.Client.MaterialManager.C_t_materiel().Select(this, cmRecv);
        }
        
        public void Insert(DataModule.ClassMsg cmRecv) {
            new midaVo.Control.Client.MaterialManager.C_t_materiel().Insert(this, cmRecv);
        }
        
        public void Edit(DataModule.ClassMsg cmRecv) {
            new midaVo.Control.Client.MaterialManager.C_t_materiel().Edit(this, cmRecv);
        }
        
        public void Delete(DataModule.ClassMsg cmRecv) {
            new midaVo.Control.Client.MaterialManager.C_t_materiel().Delete(this, cmRecv);
        }
        
        public void CheckRepeat(DataModule.ClassMsg cmRecv) {
            new midaVo.Control.Client.MaterialManager.C_t_materiel().CheckRepeat(this, cmRecv);
        }
        #endregion
        #region 物料 页面初始化
        
        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // All setup depends on App.addSourceToDic returning true; when it returns false, only
            // the window sizing and span counts below run.
            if (App.addSourceToDic(this, false)) {
                if (App.contextMenuPower(this)) {
                    LoadContextMenu(dgFind);
                }
                
                dgNew.sourceClassName = this.GetType().Name;
                // Clone copies only the columns from the model-derived table, so both grids start
                // empty. farmCode then defaults to the first farm row, so new rows carry it
                // without being typed.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<DataModule.Model.Client.MaterialManager.M_t_materiel>(new DataModule.Model.Client.MaterialManager.M_t_materiel()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                
                batchType = midaVo.Method.Method.getBatchTypeFromFarmConfig();
                
                // The input columns and the combo columns are given as separate lists: the
                // material name is typed, while the material kind is picked from a combo box.
                var lstInputCln = new System.Collections.Generic.List<string> { "仓库", "物料名称", "供应商" };
                
                dgNew.setLstCmbCln(new System.Collections.Generic.List<string> { "仓库", "物料种类", "供应商" });
                dgNew.setLstCmbClnBind(new System.Collections.Generic.List<string> { "warehouse", "kind", "supplierName" });
                dgNew.setInputColumn(lstInputCln);
                
                // The combo sources are positional and match the order of setLstCmbCln and
                // setLstCmbClnBind: index 0 is the warehouse types, index 1 the kinds, which start
                // empty and are filled when a warehouse is chosen, and index 2 the suppliers.
                var lstdicCmbSource = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
                var dic1 = midaVo.Method.Method.GetAllValueFromType("入库仓库类型", false, true);
                System.Collections.Generic.Dictionary<string, string> dic2 = new System.Collections.Generic.Dictionary<string, string>();
                var dic3 = midaVo.Method.Method.getAllSupplier();
                lstdicCmbSource.Add(dic1);
                lstdicCmbSource.Add(dic2);
                lstdicCmbSource.Add(dic3);
                dgNew.setComboxItemSource(lstdicCmbSource);
                
                // The warehouse filter on the query panel shows the dictionary values and sends
                // the keys, so FindData filters by warehouse code.
                cmbWarehouse.ItemsSource = dic1;
                cmbWarehouse.DisplayMemberPath = "Value";
                cmbWarehouse.SelectedValuePath = "Key";
            }
            #region set current window show model
            
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
            #endregion
            #region 编辑框使用
            
            clnCount = System.Windows.Controls.Grid.GetColumn(Content as System.Windows.Controls.Grid);
            rowCount = System.Windows.Controls.Grid.GetRow(Content as System.Windows.Controls.Grid);
            #endregion
            dgNew.isSpaceEdit = true;
        }
        #endregion
        /// <summary>
        /// Rebuilds the three positional combo sources from fresh data, then resets the supplier
        /// combo with the new dictionary. It does nothing when dgNew has no current item
        /// (CurrentPosition is -1).
        /// </summary>
        public void refreshComboBoxSource() {
            if (dgNew.Items.CurrentPosition < 0) {
                return;
            }
            var lstdicCmbSource = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
            var dic1 = midaVo.Method.Method.GetAllValueFromType("入库仓库类型", false, true);
            System.Collections.Generic.Dictionary<string, string> dic2 = new System.Collections.Generic.Dictionary<string, string>();
            var dic3 = midaVo.Method.Method.getAllSupplier();
            lstdicCmbSource.Add(dic1);
            lstdicCmbSource.Add(dic2);
            lstdicCmbSource.Add(dic3);
            dgNew.setComboxItemSource(lstdicCmbSource);
            dgNew.resetComboxItemSource("supplierName", dic3, -1);
        }
        #region 切换dataGrid
        
        /// <summary>
        /// The button caption is the mode switch: "录入" opens the input panel and changes the
        /// caption to "返回", and clicking again goes back to the query panel. On entering, the grid
        /// is rebound to dtSourceNew and editing starts on the last row.
        /// </summary>
        private void btnNew_Click(object sender, System.Windows.RoutedEventArgs e) {
            if ((btnNew.Content.ToString() == "录入"))
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = System.Windows.Visibility.Collapsed;
                dpNew.Visibility = System.Windows.Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                dgNew.ItemsSource = this.dtSourceNew.DefaultView;
                dgNew.startEditLastRow();
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = System.Windows.Visibility.Visible;
                dpNew.Visibility = System.Windows.Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }
        
        /// <summary>
        /// A fresh search always clears any column sort and starts at page 1, whichever panel was
        /// showing.
        /// </summary>
        private void btnFind_Click(object sender, System.Windows.RoutedEventArgs e) {
            curDataGrid = "dgFind";
            dpSelect.Visibility = System.Windows.Visibility.Visible;
            dpNew.Visibility = System.Windows.Visibility.Collapsed;
            btnNew.Content = "录入";
            initOrderFieldAndOrderDirection();
            this.FindData(1);
        }

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        #endregion

        #region 保存与修改
        
        /// <summary>
        /// A batch save goes ahead only when no duplicate cells are marked and every required field
        /// is filled. OperMode is set to Insert before sending, so reply handling can tell this is
        /// a save.
        /// </summary>
        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (!checkLocalErr())
            {
                return;
            }
            OperMode = DataOperMode.Insert;
            actionAllCellToServer();
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e) {
            finishEdit();
        }
        
        /// <summary>
        /// Sends the edited fields of the record that btEdit_Click loaded. The id comes from
        /// bdEditWindow.Tag, so the edit overlay must have been opened first. A non-null Tag on the
        /// toggle is treated as a duplicate-name flag, and a name made only of spaces is refused.
        /// </summary>
        private void btnUpdate_Click(object sender, System.Windows.RoutedEventArgs e) {
            var toggle = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (toggle.Tag != null)
            {
                System.Windows.MessageBox.Show("名称有重复！");
                return;
            }
            else if (txtName.Text.Replace(" ", "") == "")
            {
                System.Windows.MessageBox.Show("名称不能为空！");
                return;
            }
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.EditData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_materiel";
            System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("name", txtName.Text.Trim());
            dic.Add("capacity", txtCapacity.Text.Trim());
            dic.Add("manager", txtManager.Text.Trim());
            // Sends the check box state as the text of a bool; the record id and the farm code go
            // in the same dictionary.
            dic.Add("mark", chkMark.IsChecked.Value.ToString());
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dic);
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return;
            }
        }
        #endregion
        #region 删除
        
        /// <summary>
        /// Deletes the row selected in dgFind after a Yes/No confirmation; only the row's id is
        /// sent. cm_Loaded hides the menu items when nothing is selected, so this runs only with a
        /// selected row.
        /// </summary>
        private void btDel_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Data.DataRow selectDR = ((dgFind.SelectedItem as System.Data.DataRowView).Row);
            if ((System.Windows.MessageBox.Show("确定删除物料 " + selectDR["materielName"].ToString() + " 吗？将删除该物料相关的所有数据，删除后不可恢复！", "警告"
                            , System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Hand) 
                        != System.Windows.MessageBoxResult.Yes))
            {
                return;
            }
            System.Windows.Controls.MenuItem mi = sender as System.Windows.Controls.MenuItem;
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.DeleteData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_materiel";
            cm.aryList.Add(selectDR["id"].ToString());
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return;
            }
        }
        #endregion
        #region 修改
        
        /// <summary>
        /// Copies the selected row into a single-row table with the same schema and fills the edit
        /// overlay from that copy. The overlay and its dark background are stretched over clnCount
        /// columns and rowCount rows.
        /// </summary>
        private void btEdit_Click(object sender, System.Windows.RoutedEventArgs e) {
            OperMode = DataOperMode.Edit;
            System.Data.DataRow selectDR = ((dgFind.SelectedItem as System.Data.DataRowView).Row);
            System.Data.DataTable dt = ((dgFind.ItemsSource as System.Data.DataView).Table).Clone();
            dt.ImportRow(selectDR);
            spBG.Background = System.Windows.Media.Brushes.Black;
            System.Windows.Controls.Grid.SetColumnSpan(spBG, clnCount);
            System.Windows.Controls.Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = System.Windows.Visibility.Visible;
            System.Windows.Controls.Grid.SetColumnSpan(bdEditWindow, clnCount);
            System.Windows.Controls.Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = System.Windows.Visibility.Visible;
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
            txtName.Text = dt.Rows[0]["name"].ToString();
            // The original name is kept in txtName.Tag, so txtName_LostFocus skips the server
            // duplicate check when the name was not changed.
            txtName.Tag = dt.Rows[0]["name"].ToString();
            txtType.Text = dt.Rows[0]["yardType"].ToString();
            txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            txtManager.Text = dt.Rows[0]["manager"].ToString();
            // The check box is ticked only when the mark column reads exactly "启用".
            chkMark.IsChecked = (dt.Rows[0]["mark"].ToString() == "启用" ? true : false);
        }
        #endregion
        
        /// <summary>
        /// Local checks run in order: any marked duplicate cell stops the save first. Then
        /// dgNew.checkAllData returns a column name when a required field is empty, and any
        /// non-empty result stops the save with that name in the message.
        /// </summary>
        private bool checkLocalErr() {
            if (dicCellErr.Count != 0)
            {
                System.Windows.MessageBox.Show("名称不能重复！");
                return false;
            }
            string strErrGrdName = dgNew.checkAllData();
            if (strErrGrdName != "")
            {
                System.Windows.MessageBox.Show("\"" + strErrGrdName + "\"" + "是必填项！");
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Builds the batch insert request. With no rows it resets OperMode, lets the user add rows
        /// again and stops. Otherwise the payload is one dictionary: a "farmCode" entry, then one
        /// entry per row whose key is that row's list of [rowIndex, columnIndex] pairs for the
        /// columns in lstClnIndex and whose value maps field names to cell text.
        /// </summary>
        private void actionAllCellToServer() {
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows=true;
                System.Windows.MessageBox.Show("无任何数据可供验证！");
                return;
            }
            System.Collections.ArrayList aryFieldsAndValues = new System.Collections.ArrayList();
            System.Collections.Generic.List<int> lstClnIndex = new System.Collections.Generic.List<int>();

            System.Collections.Generic.Dictionary<object, object> dicFarmCodeAndFieldsValueAndRowIndex = new System.Collections.Generic.Dictionary<object, object>();
            dicFarmCodeAndFieldsValueAndRowIndex.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                System.Collections.Generic.List<int[]> lstRowIndexClnIndex = new System.Collections.Generic.List<int[]>();
                System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
                for (int j = 0; j < lstClnIndex.Count; j++)
                {
                    // Each pair has the same [row, column] shape that batchSetCellErr reads back,
                    // e.g. {2, 5} for the column at index 5 of the third row.
                    int[] arrI = new int[2] { i, lstClnIndex[j] };
                    lstRowIndexClnIndex.Add(arrI);
                    // Only text columns have a binding path to read the field name from, so any
                    // other column type stops the whole save.
                    if (!(dgNew.Columns[lstClnIndex[j]] is System.Windows.Controls.DataGridTextColumn))
                    {
                        System.Windows.MessageBox.Show("要检测的列类型错误！");
                        return;
                    }

                    string fldName = ((dgNew.Columns[lstClnIndex[j]] as System.Windows.Controls.DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                    dic.Add(fldName, dtSourceNew.Rows[i][fldName].ToString());
                }
                dicFarmCodeAndFieldsValueAndRowIndex.Add(lstRowIndexClnIndex, dic);
            }
            // The "batch" string follows the data dictionary, and the whole dtSourceNew table is
            // attached as well.
            aryFieldsAndValues.Add(dicFarmCodeAndFieldsValueAndRowIndex);
            aryFieldsAndValues.Add("batch");
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.InsertData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_materiel";
            cm.aryList = aryFieldsAndValues;
            cm.tables.Add(dtSourceNew);
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // The progress box opens before sending and is closed here only when sending
                // throws; otherwise it stays open after this method returns.
                operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(buff, true);
            }
            catch (System.Exception ex)
            {
                operMessageBox(false);
                System.Windows.MessageBox.Show(ex.Message);
                return;
            }
        }
        
        /// <summary>
        /// Marks each [row, column] pair as an error cell of dgNew; arr[0] is the row index and
        /// arr[1] the column index.
        /// </summary>
        public void batchSetCellErr(System.Collections.Generic.List<int[]> lstInt) {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] arr = lstInt[i];
                System.Windows.Controls.DataGridCell dgc = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, arr[0], arr[1]);
                actionDicCellErr(dgc, true, true);
            }
        }
        
        /// <summary>
        /// Marks or clears the duplicate error on one dgNew cell. Marking sets a red border, sets
        /// repeatCheckOk to false and adds the cell once, so repeated marks do not create duplicate
        /// entries. Clearing also removes the cell's first matching pair from lstIntErr, and
        /// repeatCheckOk becomes true again only when no marked cell remains.
        /// </summary>
        public void actionDicCellErr(System.Windows.Controls.DataGridCell dgc, bool isErr, bool isFromServerRltExc = false) {
            // Looks up entries whose key is this very cell object; a count of 0 means the cell is
            // not marked yet.
            System.Collections.Generic.Dictionary<object, string> dicRlt = dicCellErr.Where(c => (c.Key as System.Windows.Controls.DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush=new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0000"));
                if (dicRlt.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                if (lstIntErr != null)
                {
                    int[] arrIndex = new midaVo.Method.CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], arrIndex))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                if (dicRlt.Count != 0)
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
        /// Runs the duplicate check when an edit ends in a column listed in lstRepeatCheck. A blank
        /// or all-space value is skipped. Otherwise the value is checked against the other rows of
        /// dtSourceNew through App.localRepeatCheck, and a farm-scoped check is also sent to the
        /// server. The server request goes out even when the local check fails.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e) {
            OperMode = DataOperMode.None;
            if (lstRepeatCheck == null || lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }
            if (!(e.Column is System.Windows.Controls.DataGridTextColumn))
            {
                System.Windows.MessageBox.Show("要检测的列类型错误！");
                return;
            }
            // The field name comes from the text column's binding path, so the server request uses
            // the data column name and not the header text.
            string fldName = ((e.Column as System.Windows.Controls.DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
            System.Windows.Controls.DataGridCell dgcTmp = e.EditingElement.Parent as System.Windows.Controls.DataGridCell;
            string curValue = (e.EditingElement as System.Windows.Controls.TextBox).Text;
            if (curValue.Replace(" ", "") == "")
            {
                return;
            }
            dgCurChkCell = dgcTmp;
            if (!App.localRepeatCheck(dgcTmp, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }
            System.Collections.ArrayList aryFieldsAndValues = new System.Collections.ArrayList();
            System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add(fldName, curValue);
            aryFieldsAndValues.Add(dic);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.MaterialManager.C_t_materiel", aryFieldsAndValues);
        }
        
        /// <summary>
        /// When dgNew unloads a row, removes the first error entry whose cell belongs to that row
        /// item; the loop stops after one removal. repeatCheckOk is restored once no error entry
        /// remains.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e) {
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                System.Windows.Controls.DataGridCellInfo dgci = new System.Windows.Controls.DataGridCellInfo(dicCellErr.ElementAt(i).Key as System.Windows.Controls.DataGridCell);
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
        
        /// <summary>
        /// Hides the edit overlay and its background; nothing is sent and no other state changes.
        /// </summary>
        public void finishEdit() {
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdEditWindow.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Builds the styled context menu for dgFind. The menu's Tag holds the grid, so cm_Loaded
        /// can reach it. Only the delete item is added to the menu, then App.contextMenuPower is
        /// given the menu before it is attached.
        /// </summary>
        public void LoadContextMenu(System.Windows.Controls.DataGrid dataGrid)
        {

            //=====创建ContextMenu=====
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();
            cm.SetValue(System.Windows.Controls.Control.StyleProperty, System.Windows.Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new System.Windows.Input.MouseEventHandler(cm_MouseMove);
            //=====创建菜单项=====
            //创建菜单项：编辑
            System.Windows.Controls.MenuItem miEdit = new System.Windows.Controls.MenuItem();
            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            miEdit.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            miEdit.Click += new System.Windows.RoutedEventHandler(this.btEdit_Click);
            //创建菜单项：删除
            System.Windows.Controls.MenuItem miDel = new System.Windows.Controls.MenuItem();
            miDel.Header = "删除";
            miDel.FontSize = 15;
            miDel.Icon = new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            miDel.Click += new System.Windows.RoutedEventHandler(this.btDel_Click);
            #region 右键菜单根据角色进行权限设置

            cm.Items.Add(miDel);
            #endregion
            App.contextMenuPower((this as System.Windows.Controls.Page), cm);
            //=====为DataGrid控件赋予ContextMenu=====
            dataGrid.ContextMenu = cm;
            cm.Loaded += new System.Windows.RoutedEventHandler(cm_Loaded);
        }
        /// <summary>
        /// Changes the first menu item's look by pointer position: outside the menu bounds its icon
        /// is hidden and the outside colour is used; strictly inside, the icon is shown. Points
        /// exactly on an edge, e.g. X equal to 0 or to Width, match neither test and leave it
        /// unchanged.
        /// </summary>
        private void cm_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Controls.ContextMenu cm = sender as System.Windows.Controls.ContextMenu;
            //-»Mouse=-»System-»Windows-»Input-»Mouse.cs-》Methods-》GetPosition-》获取当前鼠标位置相对于指定元素的坐标
            System.Windows.Point p = System.Windows.Input.Mouse.GetPosition(cm);
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                System.Windows.Controls.MenuItem miLog = cm.Items[0] as System.Windows.Controls.MenuItem;
                System.Windows.Controls.Image img = miLog.Icon as System.Windows.Controls.Image;
                img.Visibility = System.Windows.Visibility.Hidden;
                miLog.Foreground = new System.Windows.Media.SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                System.Windows.Controls.MenuItem miLog = cm.Items[0] as System.Windows.Controls.MenuItem;
                System.Windows.Controls.Image img = miLog.Icon as System.Windows.Controls.Image;
                img.Visibility = System.Windows.Visibility.Visible;
                miLog.Foreground = new System.Windows.Media.SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// Each time the menu loads, all items are hidden when dgFind has no selection or when the
        /// pointer is within the top 27 units of the grid, and shown otherwise.
        /// </summary>
        private void cm_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var dataGrid = (sender as System.Windows.Controls.ContextMenu).Tag as System.Windows.Controls.DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                System.Windows.Controls.MenuItem mi = dataGrid.ContextMenu.Items[i] as System.Windows.Controls.MenuItem;
                //-»Mouse=-»System-»Windows-»Input-》Mouse.cs-》Methods-》GetPosition-》获取当前鼠标位置相对于指定元素的坐标
                System.Windows.Point p = System.Windows.Input.Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || p.Y <= 27)
                {
                    mi.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        
        /// <summary>
        /// Right-click first selects the row under the pointer, then cancels the menu when there is
        /// still no selection or the pointer is within the top 40 units of the grid. For example, a
        /// click at Y = 35 never opens the menu, even over a row.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e) {
            var dataGrid = sender as System.Windows.Controls.DataGrid;
            System.Windows.Point p = System.Windows.Input.Mouse.GetPosition(dataGrid);
            var row = TreeHelper.FindPointProperty<System.Windows.Controls.DataGridRow>(dataGrid, p);
            if (row != null)
            {
                row.IsSelected = true;
            }
            if (dataGrid.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
            }
        }
        
        /// <summary>
        /// Sends one page request with the current filters and sort order. The same request with
        /// isExport true is used for export. The warehouse filter is sent as an empty string when
        /// nothing is selected. isSelectClick is cleared even when sending throws.
        /// </summary>
        private void FindData(int pageIndex,bool isExport=false) {
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport;
            cm.isManualQuery = true;
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_materiel";
            System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("supplierName", txtSupplierName.Text.Trim());
            dic.Add("materielName", txtMaterielName.Text.Trim());
            dic.Add("warehouse", (cmbWarehouse.SelectedValue != null ? cmbWarehouse.SelectedValue.ToString() : ""));
            cm.aryList.Add(dic);
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            isSelectClick = false;
        }
        
        /// <summary>
        /// Paging keeps iCurrent within 1..iMaxPageCount: with iCurrent 3 and a maximum of 5,
        /// Previous asks for page 2 and Next asks for page 4, and at either bound the button does
        /// nothing.
        /// </summary>
        private void btnFirst_Click(object sender, System.Windows.RoutedEventArgs e) {
            iCurrent = 1;
            FindData(1);
        }
        
        private void btnPre_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }
        
        private void btnNext_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }
        
        private void btnLast_Click(object sender, System.Windows.RoutedEventArgs e) {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        
        /// <summary>
        /// The page chosen in the combo box is requested directly; iCurrent is not changed here.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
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
        /// Asks the server to check the edited name for duplicates when the box loses focus, but
        /// only if the name is not blank and differs from the original name kept in Tag.
        /// </summary>
        private void txtName_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.TextBox txt = sender as System.Windows.Controls.TextBox;
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
            {
                return;
            }
            System.Collections.ArrayList aryFieldsAndValues = new System.Collections.ArrayList();
            System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", txt.Text);
            aryFieldsAndValues.Add(dic);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.MaterialManager.C_t_materiel", aryFieldsAndValues);
        }
        
        /// <summary>
        /// Shows one-based row numbers: the row at index 0 gets header 1.
        /// </summary>
        private void dgFind_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e) {
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        
        /// <summary>
        /// On a failed check the progress box is reopened with a duplicate message instead of being
        /// closed; success does nothing here.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess) {
            if (isSuccess)
	        {
            }
            else
            {
                operMessageBox(true,"数据有重复,保存失败！");
	        }
        }
        
        /// <summary>
        /// Gives the message box its overlay and span counts on each call before opening or closing
        /// it, so both actions use the same layout.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "") {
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
        /// Restores the previously highlighted row's brush before highlighting the row under the
        /// pointer. The current brush is saved before it is replaced, so moving within the same row
        /// restores and then saves the original brush, not the highlight.
        /// </summary>
        private void dgFind_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            System.Windows.Point p = e.GetPosition(dgFind);
            var rowCurrent = TreeHelper.FindPointProperty<System.Windows.Controls.DataGridRow>(dgFind, p);
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (rowCurrent != null)
            {
                scb = rowCurrent.Background as System.Windows.Media.SolidColorBrush;
                rowCurrent.Background = new System.Windows.Media.SolidColorBrush(App.MouseRowBackColor);
                dgrPre = rowCurrent;
            }
        }
        
        private void dgNew_DatePickerSelectChangeEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
        }
        
        /// <summary>
        /// When the warehouse combo changes, reloads the kind combo from
        /// App.dt_sys_codeValueTemplate: "siliao" selects the feedProduct entries and "shouyao" the
        /// veterinaryDrugs entries, ordered by their parsed createTime.
        /// </summary>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            System.Windows.Controls.ComboBox cmb = sender as System.Windows.Controls.ComboBox;
            System.Windows.Data.Binding bd = System.Windows.Data.BindingOperations.GetBinding(cmb, System.Windows.Controls.Primitives.Selector.SelectedValueProperty);
            string fldname = bd.Path.Path;
            if (cmb.SelectedValue == null)
            {
                return;
            }
            string itemValue = cmb.SelectedValue.ToString();
            if (fldname == "warehouse")
            {
                Dictionary<string, string> dic = null;
                string typeKey = "";
                if (itemValue == "siliao")
                {
                    typeKey = "feedProduct";
                }
                else if(itemValue == "shouyao")
                {
                    typeKey = "veterinaryDrugs";
                }
                // Distinct removes only identical code and name pairs; ToDictionary throws if one
                // valueCode appears with two different names, and DateTime.Parse throws on a
                // createTime that cannot be parsed.
                dic = App.dt_sys_codeValueTemplate.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime"))).Where(c => c.Field<string>("typeKey") == typeKey)
                                            .Select(c => new { _value = c.Field<string>("valueCode"), _name = c.Field<string>("valueName") }).Distinct()
                                            .ToDictionary(k => k._value, v => v._name);
                dgNew.resetComboxItemSource("kind", dic, -1);
            }
        }
        
        /// <summary>
        /// A cell that is hosting a TextBox is made read-only as soon as it gets focus.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, System.Windows.RoutedEventArgs e) {
            var dgc = sender as System.Windows.Controls.DataGridCell;
            if (dgc.Content is System.Windows.Controls.TextBox)
            {
                (dgc.Content as System.Windows.Controls.TextBox).IsReadOnly = true;
            }
        }
        
        /// <summary>
        /// Puts strOrderCode into that column's TextBlock of the new row, but only when the cell is
        /// showing a TextBlock and not an editor.
        /// </summary>
        private void dgNew_InitializingNewItem(object sender, System.Windows.Controls.InitializingNewItemEventArgs e) {
            // Column 2 of dgNew is "仓库" in the XAML order.
            System.Windows.Controls.DataGridCell dgc = midaVo.Method.DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);
            if (dgc.Content is System.Windows.Controls.TextBlock)
            {
                (dgc.Content as System.Windows.Controls.TextBlock).Text = this.strOrderCode;

            }
        }
        
        private bool dgNew_EnterEvent(object sender, System.Windows.Input.KeyEventArgs e) {
            return true;
        }
        
        private void btnExport_Click(object sender, System.Windows.RoutedEventArgs e) {
            FindData(1, true);
        }
        
        /// <summary>
        /// The built-in client sort is cancelled and the server sorts instead, always starting at
        /// page 1. Directions alternate per header click whatever the column: the first click sends
        /// desc, the next asc, then desc again. Only text columns work here, because the field name
        /// comes from their binding path.
        /// </summary>
        private void dgFind_Sorting(object sender, System.Windows.Controls.DataGridSortingEventArgs e) {
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as System.Windows.Controls.DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
            FindData(1);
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
        /// Delegate types whose signature matches the handler methods, so the handlers can be
        /// queued with Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);

        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);

        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);

        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);

        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
    }
}

#pragma warning restore 1591
