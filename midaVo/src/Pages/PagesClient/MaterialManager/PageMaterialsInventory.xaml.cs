/*
 * Runs a WPF page for recording material stock-takes. It builds query, insert, edit and delete
 * requests as ClassMsg objects, serializes them with GetBinaryFormatData and sends them over
 * App.tcpClient to the C_t_materialsInventory target. Replies come back through the Reivce*
 * methods, which marshal onto the UI thread and pass the message and this page to a local
 * C_t_materialsInventory helper, so public fields such as dtSourceFind, dtSourceNew, iMaxPageCount
 * and lstIntErr are part of that contract. Cascading combo boxes filter App.dt_t_materiel and
 * App.dt_t_feedMateriel locally to narrow warehouse, kind, material name and order code, both
 * inside the entry grid dgNew and in the condition dialog. Page_Loaded has to run before the other
 * handlers because it creates the tables and reads the span counts the overlays use.
 */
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
using System.Windows.Media.Imaging;
using midaVo.Method;
using DataModule;
using DataModule.Method;
using midaVo.Control.Client.MaterialManager;
using DataModule.Model.Client.MaterialManager;

namespace midaVo.Pages.PagesClient.MaterialManager
{
    /// <summary>
    /// PageMaterialsInventory.xaml 的交互逻辑
    /// </summary>
    public partial class PageMaterialsInventory : Page, InterNetMessage
    {

        /// <summary>
        /// Each reply kind has its own delegate type and field, so each Reivce* method can hand a
        /// typed delegate to Dispatcher.BeginInvoke. The constructor binds every field to the
        /// matching handler.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Backing tables for the query grid and the entry grid. Both stay null until Page_Loaded
        /// builds them, and dtSourceNew starts as a copy of dtSourceFind with the same column
        /// defaults.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;

        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// btnSave_Click sets this to Insert and btEdit_Click sets it to Edit just before their
        /// work. It is public, so the helper that receives this page with a reply can see it.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;

        /// <summary>
        /// Set to "dgFind" each time the query panel is shown again.
        /// </summary>
        public string curDataGrid;

        /// <summary>
        /// Cells of dgNew currently marked as errors, keyed by the DataGridCell object, with the
        /// marker "Err" as value. A non-empty dictionary blocks saving in checkLocalErr.
        /// dgNew.repeatCheckOk returns to true only once the dictionary is empty.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();

        /// <summary>
        /// FindData clears this after each send. cmbPageGoTo_SelectionChanged ignores selection
        /// changes while it is false.
        /// </summary>
        public bool isSelectClick = true;

        /// <summary>
        /// Upper bound for the Next and Last buttons. It starts at 1, so Next does nothing until
        /// the value is raised.
        /// </summary>
        public int iMaxPageCount = 1;

        /// <summary>
        /// 1-based page currently shown. Only the pager buttons move it.
        /// </summary>
        public int iCurrent = 1;

        /// <summary>
        /// [row, column] index pairs of cells in error. actionDicCellErr removes the matching pair
        /// when a cell is cleared, and skips that step while the list is null.
        /// </summary>
        public List<int[]> lstIntErr = null;

        /// <summary>
        /// Warehouse list behind the cmbWarehouse query filter. Keys are sent and values are
        /// displayed.
        /// </summary>
        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        List<string> lstRepeatCheck = null;

        /// <summary>
        /// Read in Page_Loaded from the Grid.Column and Grid.Row attached properties of the page's
        /// root Grid. They are used as span counts for the backdrop, the dialogs and the message
        /// box.
        /// </summary>
        int clnCount;
        int rowCount;

        int batchType;

        /// <summary>
        /// Hover state for dgFind_MouseMove: the row highlighted last and the brush it had before,
        /// restored on the next move.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;

        /// <summary>
        /// Written into column 2 of a new dgNew row by dgNew_InitializingNewItem. It starts empty.
        /// </summary>
        string strOrderCode = "";

        /// <summary>
        /// Sort state sent with each query. orderDirection is what FindData sends.
        /// orderSortColumnDirection is the direction the next header click will use, toggled in
        /// dgFind_Sorting. initOrderFieldAndOrderDirection resets all three.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        public PageMaterialsInventory()
        {
            // InitializeComponent comes first so the named controls exist. The delegates must be
            // bound before any reply arrives, or BeginInvoke would get a null method.
            InitializeComponent();
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's Dispatcher and returns without waiting,
            // so Select runs later on the UI thread. ReivceInsert, ReivceEdit and ReivceDelete
            // follow the same pattern.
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

        /// <summary>
        /// 接收一个检查数据是否重复的消息...
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        #region 实现消息处理

        /// <summary>
        /// Each handler creates a fresh C_t_materialsInventory and passes this page together with
        /// the reply. This class therefore keeps no per-reply state of its own.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_materialsInventory().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_materialsInventory().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_t_materialsInventory().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new C_t_materialsInventory().Delete(this, cmRecv);
        }

        /// <summary>
        /// 检查指定表中的指定的表列名是否存在重复的数据
        /// </summary>
        /// <param name="cmRecv"></param>
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_materialsInventory().CheckRepeat(this, cmRecv);
        }

        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // When App.addSourceToDic returns false, the one-time setup below is skipped.
            // Maximizing and reading the span counts still run.
            if (App.addSourceToDic(this, false))
            {
                // The delete context menu is attached to dgFind only when App.contextMenuPower
                // allows it for this page.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;

                // Clone copies the model table's schema without rows. The defaults set next fill
                // each new row with the farm code of the first App.dt_PigFarm row and "0" for the
                // four numeric columns.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_materialsInventory()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["stockCount"].DefaultValue = "0";
                dtSourceFind.Columns["price"].DefaultValue = "0";
                dtSourceFind.Columns["inventoryCount"].DefaultValue = "0";
                dtSourceFind.Columns["differenceCount"].DefaultValue = "0";
                // Copy runs after the defaults are set, so dtSourceNew inherits them. It is a
                // separate table, so later edits in one table do not show in the other.
                dtSourceNew = dtSourceFind.Copy();

                dgFind.ItemsSource = dtSourceFind.DefaultView;

                dgNew.allowNewRow = false;

                batchType = Method.Method.getBatchTypeFromFarmConfig();

                #region 条件CMB
                // Warehouse list for the condition dialog. The call differs from the one at
                // cmbWarehouse only in its second argument.
                Dictionary<string, string> dic定义入库仓库 = Method.Method.GetAllValueFromType("入库仓库类型", false, true);

                cmbConditionWarehouse.ItemsSource = dic定义入库仓库;
                cmbConditionWarehouse.DisplayMemberPath = "Value";
                cmbConditionWarehouse.SelectedValuePath = "Key";
                #endregion

                dicCmbSource = Method.Method.GetAllValueFromType("入库仓库类型", true, true);

                cmbWarehouse.ItemsSource = dicCmbSource;
                cmbWarehouse.DisplayMemberPath = "Value";
                cmbWarehouse.SelectedValuePath = "Key";

                // The headers 盘点日期 and 盘点数量 go to setInputColumn. 盘点数量 is also the header that
                // dgNew_CellLostFocusEvent reacts to.
                dgNew.setInputColumn(new List<string>() { "盘点日期", "盘点数量", });
                dgNew.setLstDateClnBind(new List<string>() { "inventoryDate" });
                dgNew.rowIsFromDataSoure = true;

                // The price and amount columns of both grids go to App.setColumnDisplayStatus
                // under a fixed key.
                Dictionary<DataGrid, List<string>> dicDgInfo = new Dictionary<DataGrid, List<string>>();
                dicDgInfo.Add(dgNew, new List<string>(new string[] { "price", "amount", }));
                dicDgInfo.Add(dgFind, new List<string>(new string[] { "price", "amount", }));

                App.setColumnDisplayStatus(dicDgInfo, "5640819d-6aff-41d7-8b71-569b191821e3");
            }

            Method.CtrlsOper.MaxWindowClient(this);

            // These run on every load, whether or not setup ran above. The overlays and
            // operMessageBox read them.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);

            dgNew.isSpaceEdit = true;
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button caption doubles as state. While it reads 录入, a click opens the condition
            // dialog over a black backdrop spanning clnCount by rowCount. Any other caption
            // switches back to the query panel and restores 录入.
            if (btnNew.Content.ToString() == "录入")
            {
                spBG.Background = Brushes.Black;
                Grid.SetColumnSpan(spBG, clnCount);
                Grid.SetRowSpan(spBG, rowCount);
                spBG.Visibility = Visibility.Visible;

                Grid.SetColumnSpan(bdConditionWindow, clnCount);
                Grid.SetRowSpan(bdConditionWindow, rowCount);
                bdConditionWindow.Visibility = Visibility.Visible;
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Showing the query panel and resetting the sort before the query means a new search
            // starts at page 1, with no order field and direction desc.
            curDataGrid = "dgFind";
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

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Duplicate order codes are found with a nested scan. For each row, every row with the
            // same orderCode value is counted, so n rows cost about n² comparisons. Example: codes
            // A, B, A give a count of 2 at the first row, and the save stops before any other
            // check.
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                var rows = from c in dtSourceNew.AsEnumerable()
                           where c.Field<string>("orderCode") == dtSourceNew.Rows[i]["orderCode"].ToString()
                           select c;

                if (rows.Count() > 1)
                {
                    MessageBox.Show("单据号不能重复！");
                    return;
                }
            }

            // Saving needs three steps in order: no duplicate codes, then checkLocalErr, then
            // OperMode set to Insert before the table is sent.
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
        /// Sends an edit request from the edit dialog. A non-null Tag on the clicked toggle button
        /// counts as a duplicate-name flag. A name made only of spaces is rejected.
        /// bdEditWindow.Tag must already hold the row id, which btEdit_Click places there.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tbSource = sender as ToggleButton;

            if (tbSource.Tag != null)
            {
                MessageBox.Show("名称有重复！");
            }
            else if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
            }
            else
            {
                ClassMsg sendClassMsg = new ClassMsg();
                sendClassMsg.cmd = msgCommand.EditData;
                sendClassMsg.mtype = msgType.SendRequest;
                sendClassMsg.source = this.GetType().Name;
                sendClassMsg.target = "jnDataServer.Control.Client.MaterialManager.C_t_materialsInventory";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("id", bdEditWindow.Tag.ToString());
                dic.Add("name", txtName.Text.Trim());
                dic.Add("capacity", txtCapacity.Text.Trim());
                dic.Add("manager", txtManager.Text.Trim());
                // The check box state is sent as the text True or False.
                dic.Add("mark", chkMark.IsChecked.Value.ToString());
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                sendClassMsg.aryList.Add(dic);

                // The message is serialized to bytes and sent in one call. A send exception is
                // shown to the user, and no retry is made.
                byte[] byte_info = DataModule.Method.Method.GetBinaryFormatData(sendClassMsg);

                try
                {
                    App.tcpClient.Send(byte_info, true);
                }
                catch (Exception excption)
                {
                    MessageBox.Show(excption.Message);
                }
            }
        }

        /// <summary>
        /// Deletes the selected dgFind row by sending only its id, after a Yes/No warning. It reads
        /// dgFind.SelectedItem directly. The context menu handlers keep the menu closed or its item
        /// hidden while nothing is selected.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow drCurrent = (dgFind.SelectedItem as DataRowView).Row;

            if (MessageBox.Show("确定删除单据号 " + drCurrent["orderCode"].ToString() + " 吗？将删除该单据号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }

            ClassMsg sendClassMsg = new ClassMsg();
            sendClassMsg.cmd = msgCommand.DeleteData;
            sendClassMsg.mtype = msgType.SendRequest;
            sendClassMsg.source = this.GetType().Name;
            sendClassMsg.target = "jnDataServer.Control.Client.MaterialManager.C_t_materialsInventory";
            sendClassMsg.aryList.Add(drCurrent["id"].ToString());

            byte[] byte_info = DataModule.Method.Method.GetBinaryFormatData(sendClassMsg);

            try
            {
                App.tcpClient.Send(byte_info, true);
            }
            catch (Exception excption)
            {
                MessageBox.Show(excption.Message);
            }
        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // ImportRow into a clone of the grid's table gives a detached copy, so filling the
            // dialog does not touch the displayed row.
            OperMode = DataOperMode.Edit;

            DataRow drCurrent = (dgFind.SelectedItem as DataRowView).Row;

            DataTable dtCurrent = (dgFind.ItemsSource as DataView).Table.Clone();
            dtCurrent.ImportRow(drCurrent);

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            bdEditWindow.Tag = dtCurrent.Rows[0]["id"].ToString();
            txtName.Text = dtCurrent.Rows[0]["name"].ToString();
            // The original name is kept in Tag so txtName_LostFocus can skip the duplicate check
            // while the name is unchanged.
            txtName.Tag = dtCurrent.Rows[0]["name"].ToString();
            txtType.Text = dtCurrent.Rows[0]["yardType"].ToString();
            txtNumber.Text = dtCurrent.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dtCurrent.Rows[0]["capacity"].ToString();
            txtManager.Text = dtCurrent.Rows[0]["manager"].ToString();
            // The box is checked only when the mark text equals 启用 exactly.
            chkMark.IsChecked = dtCurrent.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }

        /// <summary>
        /// Two gates in order. Any entry in dicCellErr blocks first. Then a non-empty result from
        /// dgNew.checkAllData is shown in quotes as the name of a required field.
        /// </summary>
        private bool checkLocalErr()
        {
            //重复错误
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }

            string reslut = dgNew.checkAllData();
            if (reslut != "")
            {
                MessageBox.Show("\"" + reslut + "\"是必填项！");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the whole dgNew table as one insert, not only the changed rows. Every
        /// inventoryCount must first parse as an int. Example: "12" passes, but "12.5" or an empty
        /// cell stops at that row, reports its 1-based number, and sends nothing.
        /// </summary>
        private void actionAllCellToServer()
        {
            ClassMsg sendClassMsg = new ClassMsg();
            sendClassMsg.cmd = msgCommand.InsertData;
            sendClassMsg.mtype = msgType.SendRequest;
            sendClassMsg.source = this.GetType().Name;
            sendClassMsg.target = "jnDataServer.Control.Client.MaterialManager.C_t_materialsInventory";

            DataTable dt = (dgNew.ItemsSource as DataView).Table;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string inventoryCount = dt.Rows[i]["inventoryCount"].ToString();

                try
                {
                    int iIventoryCount = int.Parse(inventoryCount);
                }
                catch (Exception)
                {
                    MessageBox.Show("第 " + (i + 1) + " 行，盘点数量格式不正确！");

                    return;
                }
            }

            sendClassMsg.tables.Add(dt);

            byte[] byte_info = DataModule.Method.Method.GetBinaryFormatData(sendClassMsg);

            try
            {
                // The waiting message opens before Send. If Send throws, it is closed again here.
                // After a successful send it stays open.
                operMessageBox(true, "数据正在保存...");

                App.tcpClient.Send(byte_info, true);
            }
            catch (Exception except)
            {
                operMessageBox(false, "");

                MessageBox.Show(except.Message);
            }
        }

        /// <summary>
        /// Each entry is a [row, column] pair in dgNew. The cell is looked up and marked as an
        /// error through actionDicCellErr with isFromServerRltExc set to true.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] intCurrent = lstInt[i];

                CtrlsOper coCurrent = new CtrlsOper();
                DataGridCell dgCellCurrent = coCurrent.GetDataGridCell(dgNew, intCurrent[0], intCurrent[1]);

                actionDicCellErr(dgCellCurrent, true, true);
            }
        }

        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // dicTemp holds the entries whose key equals dgc. Since dictionary keys are unique, it
            // has zero or one entry, which decides whether the cell is already marked.
            Dictionary<object, string> dicTemp = dicCellErr
                .Where(c => (c.Key as DataGridCell).Equals(dgc))
                .ToDictionary(k => k.Key, v => v.Value);

            // Marking paints a red border and adds the cell once. Clearing drops its pair from
            // lstIntErr, removes the border and the entry, and restores repeatCheckOk only when no
            // marked cell is left.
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
                if (lstIntErr != null)
                {
                    // Only the first pair that App.compareArr reports as equal to this cell's row
                    // and column is removed.
                    int[] iCurrentCell = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);

                    for (int j = 0; j < lstIntErr.Count; j++)
                    {
                        if (App.compareArr(lstIntErr[j], iCurrentCell))
                        {
                            lstIntErr.RemoveAt(j);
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

        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // When a row container unloads, the first error entry whose cell belongs to that row's
            // item is removed, at most one per row. Breaking right after Remove also stops
            // indexing into a dictionary that just changed.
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

        /// <summary>
        /// Hides the backdrop and the edit dialog. The condition dialog and the message box are
        /// left as they are.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The menu keeps its DataGrid in Tag so cm_Loaded can reach it. The delete entry is added
        /// first, so cm_MouseMove addresses it as Items[0].
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cmTree = new ContextMenu();
            cmTree.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cmTree.Tag = dataGrid;
            cmTree.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem meDel = new MenuItem();
            meDel.Header = "删除";
            meDel.FontSize = 15;
            meDel.Icon = new Image() { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.RelativeOrAbsolute)) };
            meDel.Click += new RoutedEventHandler(btDel_Click);
            cmTree.Items.Add(meDel);

            App.contextMenuPower(this, cmTree);

            dataGrid.ContextMenu = cmTree;
            cmTree.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        void cm_MouseMove(object sender, MouseEventArgs e)
        {
            // Outside the menu bounds, the first item's icon is hidden and the out-of-menu color
            // applies. Strictly inside, the icon is shown with the in-menu color. A point exactly
            // on an edge matches neither branch and leaves both unchanged.
            ContextMenu cm = sender as ContextMenu;

            Point p1 = Mouse.GetPosition(cm);

            if (p1.X > cm.Width || p1.X < 0 || p1.Y > cm.Height || p1.Y < 0)
            {
                MenuItem miUpdate = cm.Items[0] as MenuItem;
                Image imgUpdate = miUpdate.Icon as Image;
                imgUpdate.Visibility = Visibility.Collapsed;
                miUpdate.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p1.X < cm.Width && p1.X > 0 && p1.Y < cm.Height && p1.Y > 0)
            {
                MenuItem miUpdate = cm.Items[0] as MenuItem;
                Image imgUpdate = miUpdate.Icon as Image;
                imgUpdate.Visibility = Visibility.Visible;
                miUpdate.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Every item is hidden when nothing is selected or the pointer is within the top 27
            // units of the grid. Otherwise every item is shown.
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;

            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;

                Point p = Mouse.GetPosition(dg);

                if (dg.SelectedItem == null || p.Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Right-clicking a row selects it first, so btDel_Click acts on the row under the
            // pointer. The menu is cancelled if nothing is still selected or the pointer is within
            // the top 40 units. That check is stricter than the 27 used in cm_Loaded.
            DataGrid currentDataGrid = sender as DataGrid;

            Point pMoust = Mouse.GetPosition(currentDataGrid);

            var dataGridRow = TreeHelper.FindPointProperty<DataGridRow>(currentDataGrid, pMoust);

            if (dataGridRow != null)
            {
                dataGridRow.IsSelected = true;
            }

            if (currentDataGrid.SelectedItem == null || pMoust.Y <= 40)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Builds one select request with the page index, the sort state and the filter dictionary.
        /// Export reuses the same query with isExport set. Dates are sent as the pickers' display
        /// text, and an unselected warehouse is sent as an empty string.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport;
            cm.isManualQuery = true;
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_materialsInventory";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("materielName", txtMaterielName.Text.Trim());
            dic.Add("orderCode", txtOrderCode.Text.Trim());
            dic.Add("warehouse", cmbWarehouse.SelectedValue != null ? cmbWarehouse.SelectedValue.ToString() : "");
            dic.Add("inventoryDateStart", dpInventoryDateStart.Text.Trim());
            dic.Add("inventoryDateEnd", dpInventoryDateEnd.Text.Trim());

            cm.aryList.Add(dic);

            byte[] send_bytes = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(send_bytes, true);
            }
            catch (Exception excption)
            {
                MessageBox.Show(excption.Message);
            }

            // Reached even when Send threw, because the catch does not return.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        /// <summary>
        /// Prev and Next move iCurrent only inside 1..iMaxPageCount. Example: with iMaxPageCount 3
        /// and iCurrent 3, Next does nothing, while Prev pre-decrements to 2 and requests page 2.
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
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

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps straight to the stored maximum. The value is not checked against the server.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }

            // Items are converted with Convert.ToInt32 on their text, so each page item must be a
            // plain number. iCurrent is not changed here.
            if (cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        /// <summary>
        /// Asks the server whether this name is already used in the farm. Blank text and text equal
        /// to the Tag are skipped. The answer comes back through ReivceCheckRepeat.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;

            if (txtBox.Text.Replace(" ", "") == "" || txtBox.Text == txtBox.Tag.ToString())
            {
                return;
            }

            ArrayList alary = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", txtBox.Text);
            alary.Add(dic);

            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.MaterialManager.C_t_materialsInventory", alary);
        }
        
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based positions among the loaded rows.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// On failure, the shared message box opens with a duplicate-data notice. Success does
        /// nothing here.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (!isSuccess)
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        /// <summary>
        /// The message, backdrop panel and span counts are refreshed before every open or close, so
        /// the box covers the same area as the other overlays.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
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
            // The previous row's saved brush is restored before the row under the pointer is
            // highlighted. When no row is under the pointer, dgrPre still points at the old row,
            // so later moves set the same brush again.
            Point pCurrent = e.GetPosition(dgFind);
            var dataGridRow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pCurrent);

            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }

            if (dataGridRow != null)
            {
                scb = dataGridRow.Background as SolidColorBrush;

                dataGridRow.Background = new SolidColorBrush(App.MouseRowBackColor);

                dgrPre = dataGridRow;
            }
        }

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Cascading filters for the combo boxes in a dgNew row, chosen by the binding path of the
        /// changed combo. Warehouse fills kind, kind fills material name, material name fills order
        /// code, and order code fetches price and stock. Each level empties the order-code list
        /// below it.
        /// </summary>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;

            Binding bd = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            string strBindPath = bd.Path.Path;

            CtrlsOper coCurrent = new CtrlsOper();

            if (cmb.SelectedValue == null)
            {
                // A cleared material name empties the order codes and zeroes cells 7 to 11 of the
                // current row.
                if (strBindPath == "materielName")
                {
                    dgNew.resetComboxItemSource("orderCode", new Dictionary<string, string>(), -1);

                    clearDgNewConsumeOfStockCountAmountPrice();
                }
            }
            else if (strBindPath == "warehouse")
            {
                DataGridRow dgr = dgNew.ContainerFromElement(cmb) as DataGridRow;
                // Sibling combos are found by walking the row's visual tree. Index 0 is read as
                // warehouse and 2 as material name, so these positions follow the grid's column
                // order.
                var lstCurrent = new CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));

                // Kinds are the distinct non-blank values among this warehouse's materials,
                // ordered by createTime ascending, so the list keeps first-creation order. Every
                // createTime must parse as a date, or enumeration throws.
                var rows = from c in App.dt_t_materiel.AsEnumerable()
                           where c.Field<string>("warehouse") == cmb.SelectedValue.ToString()
                           && c.Field<string>("kind").Replace(" ", "") != ""
                           orderby DateTime.Parse(c.Field<string>("createTime")) ascending
                           select c;

                Dictionary<string, string> dic = null;

                dic = rows
                        .Select(c => new { value = c.Field<string>("kind"), name = c.Field<string>("kind") })
                        .Distinct()
                        .ToDictionary(k => k.value, v => v.name);

                dgNew.resetComboxItemSource("kind", dic, -1);

                ComboBox materielName = lstCurrent[2];

                // A warehouse whose materials have no kind skips the kind level and fills the
                // material names directly.
                if (dic.Count == 0)
                {
                    var dicTyep = from c in App.dt_t_materiel.AsEnumerable()
                               where c.Field<string>("warehouse") == cmb.SelectedValue.ToString()
                               orderby DateTime.Parse(c.Field<string>("createTime")) ascending
                               select c;

                    Dictionary<string, string> dic1 = null;

                    dic1 = dicTyep
                            .Select(c => new { value = c.Field<string>("materielName"), name = c.Field<string>("materielName") })
                            .Distinct()
                            .ToDictionary(k => k.value, v => v.name);

                    dic1 = Method.Method.getSpaceFirstAtDictionary(dic1);

                    dgNew.resetComboxItemSource("materielName", dic1, -1);
                }

                dgNew.resetComboxItemSource("orderCode", new Dictionary<string, string>(), -1);
            }
            else if (strBindPath == "kind")
            {
                DataGridRow dgr = dgNew.ContainerFromElement(cmb) as DataGridRow;
                var lstCurrent = new CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));

                Dictionary<string, string> dic = null;

                ComboBox WarehouseName = lstCurrent[0];
                ComboBox materielName = lstCurrent[2];

                if (WarehouseName.SelectedValue == null || WarehouseName.SelectedValue.ToString() == "")
                {
                    return;
                }

                var rows = from c in App.dt_t_materiel.AsEnumerable()
                           where c.Field<string>("warehouse") == lstCurrent[0].SelectedValue.ToString()
                           && c.Field<string>("kind") == cmb.SelectedValue.ToString()
                           orderby DateTime.Parse(c.Field<string>("createTime")) ascending
                           select c;

                dic = rows
                   .Select(c => new { value = c.Field<string>("materielName"), name = c.Field<string>("materielName") })
                   .Distinct()
                   .ToDictionary(k => k.value, v => v.name);

                dic = Method.Method.getSpaceFirstAtDictionary(dic);

                dgNew.resetComboxItemSource("materielName", dic, -1);

                dgNew.resetComboxItemSource("orderCode", new Dictionary<string, string>(), -1);
            }
            else if (strBindPath == "materielName")
            {
                // Here the warehouse is read from the current row's bound cell rather than from a
                // sibling combo.
                string sWarehouse = dgNew.getCellValueFromBindField("warehouse", true);

                var rows = from c in App.dt_t_feedMateriel.AsEnumerable()
                           where c.Field<string>("warehouse") == sWarehouse
                           && c.Field<string>("materielName") == cmb.SelectedValue.ToString()
                           select c;

                Dictionary<string, string> dic = null;

                dic = rows
                   .Select(c => new { kk = c.Field<string>("orderCode"), vv = c.Field<string>("orderCode") })
                   .Distinct()
                   .ToDictionary(k => k.kk, v => v.vv);

                // An empty entry is placed first so the order-code list offers a blank choice.
                // Concat keeps that entry ahead of the real codes.
                Dictionary<string, string> dicEmpty = new Dictionary<string, string>();
                dicEmpty.Add("", "");

                dic = dicEmpty.Concat(dic).ToDictionary(k => k.Key, v => v.Value);

                dgNew.resetComboxItemSource("orderCode", dic, -1);

                clearDgNewConsumeOfStockCountAmountPrice();
            }
            else if (strBindPath == "orderCode")
            {
                // The query is lazy and runs once for Count and again for ToList. The first
                // matching feed record's price becomes the unit price in column 9. Example:
                // inventoryCount 5 and price 2.5 write 12.5 into column 10. A non-numeric count
                // makes decimal.Parse throw, and the empty catch leaves column 10 as it was.
                var materielPrice = from c in App.dt_t_feedMateriel.AsEnumerable()
                         where c.Field<string>("orderCode") == cmb.SelectedValue.ToString()
                         && cmb.SelectedValue.ToString() != ""
                         select c.Field<decimal>("price");

                if (materielPrice.Count() != 0)
                {
                    //计算盘盈金额
                    string sInventoryNumber = dgNew.getCellValueFromBindField("inventoryCount", false);
                    string sUnitPrice = materielPrice.ToList()[0].ToString();

                    coCurrent.SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.Items.CurrentItem), 9, sUnitPrice);

                    decimal dRlt = 0;

                    try
                    {
                        dRlt = decimal.Parse(sInventoryNumber) * decimal.Parse(sUnitPrice);
                        coCurrent.SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 10, dRlt.ToString());
                    }
                    catch
                    {
                    }
                }

                // A blank order code zeroes the numeric cells. Otherwise the stock is requested
                // for today's date, formatted yyyy-MM-dd.
                if (cmb.SelectedValue.ToString() != "")
                {
                    getStockCount(cmb.SelectedValue.ToString(), DateTime.Now.ToString("yyyy-MM-dd"));
                }
                else
                {
                    clearDgNewConsumeOfStockCountAmountPrice();
                }
            }
        }

        /// <summary>
        /// Writes "0" into columns 7 to 11 of the current dgNew row. The indexes are positional and
        /// must match the grid's column order.
        /// </summary>
        private void clearDgNewConsumeOfStockCountAmountPrice()
        {
            CtrlsOper coCurrent = new CtrlsOper();

            int currentCell = App.getDataGridCurItemIndex(dgNew);

            coCurrent.SetDataGridCellText(dgNew, currentCell, 7, "0");
            coCurrent.SetDataGridCellText(dgNew, currentCell, 8, "0");
            coCurrent.SetDataGridCellText(dgNew, currentCell, 9, "0");
            coCurrent.SetDataGridCellText(dgNew, currentCell, 10, "0");
            coCurrent.SetDataGridCellText(dgNew, currentCell, 11, "0");
        }

        /// <summary>
        /// Stock request for one order code and date. Unlike FindData, it sends no page or sort
        /// fields, sets displayDisabled to false and names the method getStockCount.
        /// </summary>
        private void getStockCount(string orderCode, string eventDate)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = false;
            cm.source = this.GetType().Name;
            cm.methodName = "getStockCount";
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_materialsInventory";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("orderCode", orderCode);
            dic.Add("eventDate", eventDate);

            cm.aryList.Add(dic);

            byte[] send_bytes = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(send_bytes, true);
            }
            catch (Exception excption)
            {
                MessageBox.Show(excption.Message);
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;

            // A TextBox shown in a focused cell is made read-only.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            // With no current position there is no row to fill. Otherwise strOrderCode goes into
            // column 2 of the row at CurrentPosition.
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }

            DataGridCell dgc = DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);

            if (dgc.Content is TextBlock)
            {
                (dgc.Content as TextBlock).Text = strOrderCode;
            }
        }

        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Typeahead filter. Every item container is collapsed first, then items whose
        /// GetChineseSpell result starts with the upper-cased typed text are shown again. Example:
        /// typing "ab" compares against "AB". Containers are paired with dicBaseDataSource entries
        /// by index, so the combo's items must be in that dictionary's order.
        /// </summary>
        private void dgNew_KeyInputEvent(object sender, KeyEventArgs e)
        {
            ComboBox cmbSource = sender as ComboBox;

            string cmbText = cmbSource.Text.ToUpper();

            List<ComboBoxItem> txtlst = new List<ComboBoxItem>();

            for (int i = 0; i < dicBaseDataSource.Count; i++)
            {
                ComboBoxItem cbiCurrent = cmbSource.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;

                cbiCurrent.Visibility = Visibility.Collapsed;

                txtlst.Add(cbiCurrent);
            }

            for (int i = 0; i < dicBaseDataSource.Count; i++)
            {
                if (Method.Method.GetChineseSpell(dicBaseDataSource.ElementAt(i).Value).StartsWith(cmbText))
                {
                    txtlst[i].Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Last ItemsSource captured from a dgNew combo. It starts empty and becomes null if the
        /// source is not a Dictionary&lt;string, string&gt;.
        /// </summary>
        Dictionary<string, string> dicBaseDataSource = new Dictionary<string, string>();

        private void dgNew_GetBaseDataSourceEvent(object sender)
        {
            ComboBox cmbSource = sender as ComboBox;

            dicBaseDataSource = cmbSource.ItemsSource as Dictionary<string, string>;
        }

        private void dgNew_CheckMatchingDataSourceEvent(object sender)
        {
            ComboBox cmbSource = sender as ComboBox;

            string text = cmbSource.Text;

            // Typed text that matches no value in the captured list clears both the text and the
            // selection, so only listed values can remain.
            var dict = dicBaseDataSource.Where(c =>
            {
                KeyValuePair<string, string> item = c;
                return item.Value == text;
            });

            if (dict.Count() == 0)
            {
                cmbSource.Text = "";
                cmbSource.SelectedValue = null;
            }
        }

        private void dgNew_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {
            // When the stock-take count cell loses focus, the difference is the count minus column
            // 7, and the amount is the difference times price. Example: count 8, column 7 holding
            // 10 and price 3 give a difference of -2 and an amount of -6. Both go to cells 11 and
            // 10 and to the row's differenceCount and amount fields.
            DataGridCell dgc = sender as DataGridCell;

            if (dgc.Column.Header.ToString() == "盘点数量")
            {
                // The reads below go through CurrentItem, so a missing current item is replaced by
                // this cell.
                if (dgNew.CurrentItem == null)
                {
                    DataGridCellInfo dgci = new DataGridCellInfo(dgc);
                    dgNew.CurrentCell = dgci;
                }

                string s1 = dgNew.getCellValueFromBindField("inventoryCount", false);

                // An empty count returns without touching the difference or amount cells.
                if (s1 == "")
                {
                    return;
                }

                string s2 = dgNew.getCellValueFromBindField("price", false); ;

                decimal amount = 0;

                CtrlsOper coCurrent = new CtrlsOper();

                try
                {
                    decimal iCount = decimal.Parse(s1) - decimal.Parse(coCurrent.GetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 7));
                    amount = iCount * decimal.Parse(s2);

                    coCurrent.SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 10, amount.ToString());
                    coCurrent.SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 11, iCount.ToString());
                    (dgNew.CurrentItem as DataRowView)["amount"] = amount.ToString();
                    (dgNew.CurrentItem as DataRowView)["differenceCount"] = iCount.ToString();

                    // The typed count is normalized by round-tripping it through decimal.Parse.
                    // Any parse failure blanks cells 10 and 11 instead.
                    if (dgc.Content is TextBox)
                    {
                        (dgc.Content as TextBox).Text = decimal.Parse((dgc.Content as TextBox).Text).ToString();
                    }
                    else
                    {
                        (dgc.Content as TextBlock).Text = decimal.Parse((dgc.Content as TextBlock).Text).ToString();
                    }
                }
                catch (Exception)
                {
                    coCurrent.SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 10, "");
                    coCurrent.SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 11, "");
                }
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export runs the same query as search, from page 1, with the export flag set.
            FindData(1, true);
        }

        private void btnConditionClose_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = Visibility.Collapsed;
            bdConditionWindow.Visibility = Visibility.Collapsed;
        }

        private void btnConditionNew_Click(object sender, RoutedEventArgs e)
        {
            // Sends the condition dialog's four selections under the method name
            // select_view_materiel_stockCount. An unselected box is sent as an empty string.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.source = this.GetType().Name;
            cm.methodName = "select_view_materiel_stockCount";
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_materialsInventory";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("warehouse", cmbConditionWarehouse.SelectedValue != null ? cmbConditionWarehouse.SelectedValue.ToString() : "");
            dic.Add("kind", cmbConditionKind.SelectedValue != null ? cmbConditionKind.SelectedValue.ToString() : "");
            dic.Add("materielName", cmbConditionMaterielName.SelectedValue != null ? cmbConditionMaterielName.SelectedValue.ToString() : "");
            dic.Add("orderCode", cmbConditionOrderCode.SelectedValue != null ? cmbConditionOrderCode.SelectedValue.ToString() : "");
            cm.aryList.Add(dic);

            byte[] send_bytes = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(send_bytes, true);
            }
            catch (Exception excption)
            {
                MessageBox.Show(excption.Message);
            } 
        }

        private void cmbConditionWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same cascade as the in-grid warehouse branch, but for the dialog. The material and
            // order-code lists are reset, kinds are filled, and material names are filled at once
            // when the warehouse has no kinds. SelectedValue must be non-null when this runs.
            ComboBox cmb = sender as ComboBox;

            Dictionary<string, string> dicTyep = null;

            dicTyep = (from c in App.dt_t_materiel.AsEnumerable()
                       where c.Field<string>("warehouse") == cmb.SelectedValue.ToString()
                       && c.Field<string>("kind").Replace(" ", "") != ""
                       orderby DateTime.Parse(c.Field<string>("createTime")) ascending
                       select c)
                     .Select(c => new { value = c.Field<string>("kind"), name = c.Field<string>("kind") })
                     .Distinct()
                     .ToDictionary(k => k.value, v => v.name);

            cmbConditionMaterielName.ItemsSource = null;
            cmbConditionOrderCode.ItemsSource = null;

            cmbConditionKind.ItemsSource = dicTyep;
            cmbConditionKind.DisplayMemberPath = "Value";
            cmbConditionKind.SelectedValuePath = "Key";

            if (dicTyep.Count() == 0)
            {
                Dictionary<string, string> dicTyep1 = null;

                dicTyep1 = (from c in App.dt_t_materiel.AsEnumerable()
                           where c.Field<string>("warehouse") == cmb.SelectedValue.ToString()
                           orderby DateTime.Parse(c.Field<string>("createTime")) ascending
                           select c)
                        .Select(c => new { value = c.Field<string>("materielName"), name = c.Field<string>("materielName") })
                        .Distinct()
                        .ToDictionary(k => k.value, v => v.name);

                cmbConditionOrderCode.ItemsSource = null;
                cmbConditionMaterielName.ItemsSource = dicTyep1;
                cmbConditionMaterielName.DisplayMemberPath = "Value";
                cmbConditionMaterielName.SelectedValuePath = "Key";
            }
        }

        private void cmbConditionKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;

            Dictionary<string, string> dic = null;

            // The null check on the kind sits inside the where clause, so clearing the kind yields
            // an empty material list instead of a null dereference on that value.
            dic = (from c in App.dt_t_materiel.AsEnumerable()
                   where cmb.SelectedValue != null
                   && c.Field<string>("warehouse") == cmbConditionWarehouse.SelectedValue.ToString()
                   && c.Field<string>("kind") == cmb.SelectedValue.ToString()
                   orderby DateTime.Parse(c.Field<string>("createTime")) ascending
                   select c)
               .Select(c => new { value = c.Field<string>("materielName"), name = c.Field<string>("materielName") })
               .Distinct()
               .ToDictionary(k => k.value, v => v.name);

            cmbConditionOrderCode.ItemsSource = null;
            cmbConditionMaterielName.ItemsSource = dic;
            cmbConditionMaterielName.DisplayMemberPath = "Value";
            cmbConditionMaterielName.SelectedValuePath = "Key";
        }

        private void cmbConditionMaterielName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Dictionary<string, string> dic = null;

            // The kind filter is added only when the kind combo has a source and a selected value.
            // A null warehouse or material selection makes the where clause false for every row,
            // which leaves an empty order-code list.
            if (cmbConditionKind.ItemsSource == null)
            {
                dic = (from c in App.dt_t_feedMateriel.AsEnumerable()
                       where cmbConditionWarehouse.SelectedValue != null
                       && cmbConditionMaterielName.SelectedValue != null
                       && c.Field<string>("warehouse") == cmbConditionWarehouse.SelectedValue.ToString()
                       && c.Field<string>("materielName") == cmbConditionMaterielName.SelectedValue.ToString()
                       select c)
               .Select(c => new { kk = c.Field<string>("orderCode"), vv = c.Field<string>("orderCode") })
               .Distinct()
               .ToDictionary(k => k.kk, v => v.vv);
            }
            else
            {
                dic = (from c in App.dt_t_feedMateriel.AsEnumerable()
                       where cmbConditionWarehouse.SelectedValue != null
                       && cmbConditionMaterielName.SelectedValue != null
                       && c.Field<string>("warehouse") == cmbConditionWarehouse.SelectedValue.ToString()
                       && (cmbConditionKind.SelectedValue != null
                            ? c.Field<string>("kind") == cmbConditionKind.SelectedValue.ToString()
                            : true)
                       && c.Field<string>("materielName") == cmbConditionMaterielName.SelectedValue.ToString()
                       select c)
               .Select(c => new { kk = c.Field<string>("orderCode"), vv = c.Field<string>("orderCode") })
               .Distinct()
               .ToDictionary(k => k.kk, v => v.vv);
            }

            cmbConditionOrderCode.ItemsSource = dic;
            cmbConditionOrderCode.DisplayMemberPath = "Value";
            cmbConditionOrderCode.SelectedValuePath = "Key";
        }

        private void btnConditionClear_Click(object sender, RoutedEventArgs e)
        {
            // Selecting index 0 raises cmbConditionWarehouse_SelectionChanged only when the index
            // actually changes, and that resets the lists below it.
            cmbConditionWarehouse.SelectedIndex = 0;
        }

        private void cmbConditionWarehouse_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Enter moves focus through the dialog in a fixed order: warehouse, kind, material
            // name, order code, then the query button.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                cmbConditionKind.Focus();
            }
        }

        private void cmbConditionKind_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                cmbConditionMaterielName.Focus();
            }
        }

        private void cmbConditionMaterielName_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                cmbConditionOrderCode.Focus();
            }
        }

        private void cmbConditionOrderCode_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                btnConditionNew.Focus();
            }
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Sorting is done by the server. The grid's own sort is suppressed, the clicked
            // column's binding path becomes the order field, and the query restarts at page 1. The
            // column must be a DataGridTextColumn with a Binding.
            e.Handled = true;

            orderDirection = orderSortColumnDirection;

            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

            FindData(1);

            // The direction alternates on every click, whichever column is clicked. Example: the
            // first click sends desc, the second asc, the third desc, even if the second click was
            // on another column.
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
