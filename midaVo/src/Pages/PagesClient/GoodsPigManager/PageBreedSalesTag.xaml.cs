/*
 * Drives a WPF page that searches breed sales tag records on a server and lets the user enter new
 * ones in a second grid, sending every request as a binary-serialized DataModule.ClassMsg through
 * App.tcpClient.Send. Replies arrive through the Reivce* methods of InterNetMessage, which queue
 * Select, Insert and the other handlers on the page's dispatcher, and Select and Insert hand the
 * page itself to a fresh C_t_breedSaleTag. Page_Loaded normally runs NewMethod first, which builds
 * the two DataTables and fills the breed and birth-year combo boxes. Several fields are shared
 * between steps: dgNew_CellEditEnding stores index and saleNo before sending a lookup, and test
 * later fills that row from the reply. Paging (iCurrent, iMaxPageCount), sorting (orderByField,
 * orderDirection) and dicCellErr are likewise kept across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using midaVo.Control.Client.GoodsPigManager;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    /// <summary>
    /// PageBreedSalesTag.xaml 的交互逻辑
    /// </summary>
    public partial class PageBreedSalesTag : Page, InterNetMessage
    {
        /// <summary>
        /// Each Handler* delegate gives a Reivce* method a typed target to pass to
        /// Dispatcher.BeginInvoke, so the matching handler runs later on the page's UI thread.
        /// </summary>
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);

        /// <summary>
        /// Bound to Select in the constructor; ReivceSelect invokes it through the dispatcher, so
        /// it must be set before any reply arrives.
        /// </summary>
        public HandlerSelect mothedSelect;

        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);

        public HandlerInsert mothedInsert;

        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);

        public HandlerEdit mothedEdit;

        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);

        public HandlerDelete mothedDelete;

        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        /// <summary>
        /// Bound to CheckRepeat, whose body is empty, so a queued repeat-check reply leaves the
        /// page unchanged.
        /// </summary>
        public HandlerCheckRepeat mothedCheckRepeat;

        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Set to Edit by btEdit_Click and back to None when the entry panel opens, when a save
        /// finds no rows, and at the start of each dgNew cell edit ending.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// Keys are DataGridCell objects and each value is "Err"; while the dictionary has any
        /// entry, actionDicCellErr keeps dgNew.repeatCheckOk false and checkLocalErr refuses to
        /// continue.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();

        /// <summary>
        /// Holds only the column layout of M_t_breedSaleTag, because NewMethod clones the model
        /// table; it backs dgFind.
        /// </summary>
        public DataTable dtSourceFind;
        /// <summary>
        /// Starts as an empty copy of dtSourceFind with the same columns, and test can later swap
        /// in a rebuilt table; btnSave_Click sends whichever table is held here.
        /// </summary>
        public DataTable dtSourceNew;
        /// <summary>
        /// Set to "dgNew" or "dgFind" by the panel switching buttons to record which grid is
        /// showing.
        /// </summary>
        public string curDataGrid;
        /// <summary>
        /// Each entry is a {row, column} index pair; actionDicCellErr removes the first pair that
        /// matches a cell when that cell's error is cleared.
        /// </summary>
        public List<int[]> lstIntErr;

        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        private List<string> lstRepeatCheck;

        /// <summary>
        /// clnCount and rowCount take the Grid.GetColumn and Grid.GetRow values of the page's root
        /// Grid in Page_Loaded and serve as the column and row spans of the overlay, edit window
        /// and message box.
        /// </summary>
        int clnCount;
        int rowCount;

        private int batchType;
        /// <summary>
        /// Binds the five handler delegates; the Reivce* methods depend on these being non-null.
        /// </summary>
        public PageBreedSalesTag()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// BeginInvoke queues Select on the page's dispatcher and returns at once, so the controls
        /// Select touches are reached on the thread that owns them; the other Reivce* methods
        /// follow the same pattern.
        /// </summary>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
        }

        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedInsert, cmRecv);
        }

        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedEdit, cmRecv);
        }

        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedDelete, cmRecv);
        }
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedCheckRepeat, cmRecv);
        }
        public void Select(DataModule.ClassMsg cmRecv)
        {
            // A new C_t_breedSaleTag is made for each reply and given the page, so it keeps no
            // state of its own between replies.
            C_t_breedSaleTag c_t_breedSaleTag = new C_t_breedSaleTag();
            c_t_breedSaleTag.Select(this, cmRecv);
        }

        public void Insert(DataModule.ClassMsg cmRecv)
        {
            C_t_breedSaleTag c_t_breedSaleTag = new C_t_breedSaleTag();
            c_t_breedSaleTag.Insert(this, cmRecv);
        }

        /// <summary>
        /// Edit and Delete have empty bodies, so edit and delete replies change nothing on this
        /// page.
        /// </summary>
        public void Edit(DataModule.ClassMsg cmRecv) { }

        public void Delete(DataModule.ClassMsg cmRecv) { }

        public void CheckRepeat(DataModule.ClassMsg cmRecv) { }
        /// <summary>
        /// NewMethod runs only when App.addSourceToDic returns true; otherwise dtSourceNew stays
        /// null until btnNew_Click creates it.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                    LoadContextMenu(dgFind);

                NewMethod();
            }
            //收别人传来的值
            if (Application.Current.Properties["saleNo"] != null)
            {
                // A value stored under "saleNo" in the application properties by another page
                // fills the sale number box and triggers a query for page 1.
                txtSaleNo.Text = Application.Current.Properties["saleNo"].ToString();
                FindData(1);
            }
           
            Method.CtrlsOper.MaxWindowClient(this);
            // These must be read before any overlay opens, since btEdit_Click and operMessageBox
            // use them as spans.
            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid);
        }

        private void NewMethod()
        {
            // Tells dgNew which page class owns it, using the runtime class name.
            this.dgNew.sourceClassName = this.GetType().Name;

            // Clone copies only the schema of the model table, so the find grid starts empty with
            // the model's columns.
            dtSourceFind = DataModule.Method.Method.GetTableFromModel<DataModule.Model.Client.GoodsPigManager.M_t_breedSaleTag>(new DataModule.Model.Client.GoodsPigManager.M_t_breedSaleTag()).Clone();
            // Copying the empty clone gives the entry grid its own table, so rows typed into dgNew
            // never appear in dgFind.
            dtSourceNew = dtSourceFind.Copy();

            dgFind.ItemsSource = dtSourceFind.DefaultView;
            dgNew.ItemsSource = dtSourceNew.DefaultView;

            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The blank first entry stands for no selection; btnSave_Click and
            // dgNew_CellEditEnding test SelectedValue against "" to detect it.
            dic.Add("", "");
            dic.Add("杜洛克", "杜洛克");
            dic.Add("长白", "长白");
            dic.Add("大白", "大白");
            dic.Add("父母代", "父母代");
            this.cmbBreed.ItemsSource = dic;
            this.cmbBreed.DisplayMemberPath = "Value";
            this.cmbBreed.SelectedValuePath = "Key";
            this.cmbBreed.SelectedIndex = 0;

            Dictionary<string, string> dic1 = new Dictionary<string, string>();
            dic1.Add("", "");
            // Adds the current year and the nine before it, newest first, as key and text; with
            // year Y the list reads "", Y, Y-1 … Y-9.
            for (int i = 0; i < 10; i++)
            {
                dic1.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
            }

            this.cmdBirthYear.ItemsSource = dic1;
            this.cmdBirthYear.DisplayMemberPath = "Value";
            this.cmdBirthYear.SelectedValuePath = "Key";
            this.cmdBirthYear.SelectedIndex = 0;


        }
        /// <summary>
        /// Reloads the roomNumber and batchNo column choices of dgNew and does nothing when no row
        /// is current.
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0) return;

            Dictionary<string, string> dicRoomNumber = new Dictionary<string, string>();
            Dictionary<string, string> dicBatchNo = new Dictionary<string, string>();

            // Keeps yards whose yardType is one of four codes and maps roomNumber to name;
            // ToDictionary throws ArgumentException if two kept yards share a roomNumber.
            dicRoomNumber = App.dt_t_yard.AsEnumerable()
                .Where(c => c.Field<string>("yardType") == "by"||
                    c.Field<string>("yardType")=="yf"||
                    c.Field<string>("yardType")=="cz"||
                    c.Field<string>("yardType")=="hb")
                    .Select(c => new
                {
                    roomNumber = c.Field<string>("roomNumber"),
                    name = c.Field<string>("name")
                }).ToDictionary(k => k.roomNumber, v => v.name);
           

            dgNew.resetComboxItemSource("roomNumber", dicRoomNumber, -1);
            // dicBatchNo is never filled here, so the batchNo choices are reset to an empty set.
            dgNew.resetComboxItemSource("batchNo", dicBatchNo, -1);
        }


        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        #region 界面操作

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button text itself is the state: "录入" opens the entry panel and switches the
            // text to "返回", and the other branch goes back to the find panel.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";

                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";

                OperMode = DataOperMode.None;

                // dtSourceNew is null only when Page_Loaded skipped NewMethod, so the tables and
                // combo boxes get built the first time entry opens.
                if (dtSourceNew == null)
                {
                    NewMethod();
                }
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
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Clicking Find always returns to the find panel and resets sorting before asking for
            // page 1.
            curDataGrid = "dgFind";

            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";
            initOrderFieldAndOrderDirection();
            FindData(1);
        }

        /// <summary>
        /// orderByField and orderDirection are sent with every query; orderSortColumnDirection is
        /// the direction the next header click will request.
        /// </summary>
        string orderByField = "";
        string orderDirection = "desc";
        string orderSortColumnDirection = "desc";

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// Checks the entry rows, then sends the whole dtSourceNew table as one InsertData request
        /// and opens the saving overlay.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no rows it resets OperMode and lets the user add rows, then stops.
            if(dtSourceNew.Rows.Count==0)
            {
                OperMode=DataOperMode.None;
                dgNew.CanUserAddRows = true;

                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            // SelectedValue "" is the blank first breed entry.
            if(this.cmbBreed.SelectedValue.ToString()=="")
            {
                MessageBox.Show("请选择品种");
                return;
            }
            for (int i = 0; i < this.dtSourceNew.Rows.Count; i++)
            {
                
                // The chosen breed is written into each row before that row's fields are checked,
                // so if row 3 lacks an ear tag, rows 1 to 3 already carry the breed when
                // "第3行耳牌号不能为空" is shown.
                this.dtSourceNew.Rows[i]["breed"] = this.cmbBreed.SelectedValue.ToString();
                if(string.IsNullOrEmpty(this.dtSourceNew.Rows[i]["breedSaleNo"].ToString()))
                {
                    MessageBox.Show("第" + (i + 1).ToString() + "行销售订单号不能为空");
                    return;
                }
                if (string.IsNullOrEmpty(this.dtSourceNew.Rows[i]["earTag"].ToString()))
                {
                    MessageBox.Show("第" + (i + 1).ToString() + "行耳牌号不能为空");
                    return;
                }

                if (string.IsNullOrEmpty(this.dtSourceNew.Rows[i]["earGapCode"].ToString()))
                {
                    MessageBox.Show("第" + (i+1).ToString() + "行耳缺号不能为空");
                    return;
                }
               
            }
            // Request order matters: cmd, type, source page name and server target are set before
            // the table is added to aryList and the message is serialized.
            DataModule.ClassMsg cmSnd = new DataModule.ClassMsg();
            cmSnd.cmd = DataModule.msgCommand.InsertData;
            cmSnd.mtype = DataModule.msgType.SendRequest;
            cmSnd.source = this.GetType().Name;
            cmSnd.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSaleTag";
            cmSnd.aryList.Add(this.dtSourceNew);
            //以二进制的形式发送给服务器，服务器要以二进制的方式接收

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSnd);

            try
            {
                // The overlay opens before Send; this method closes it only when Send throws, and
                // leaves it open after a send that succeeds.
                operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// Sends an EditData request built from the edit window's fields; the record id comes from
        /// bdEditWindow.Tag, set by btEdit_Click.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tbtnUpdate = sender as ToggleButton;

            // A non-null Tag on the toggle button is treated as a duplicate-name flag and blocks
            // the update.
            if (tbtnUpdate.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }

            // Removing spaces first means a name made only of spaces counts as empty.
            if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }

            DataModule.ClassMsg cmSnd = new DataModule.ClassMsg();
            cmSnd.cmd = DataModule.msgCommand.EditData;
            cmSnd.mtype = DataModule.msgType.SendRequest;
            cmSnd.source = this.GetType().Name;
            cmSnd.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("name", txtName.Text.Trim());
            dic.Add("capacity", txtCapacity.Text.Trim());
            dic.Add("manager", txtManager.Text.Trim());
            dic.Add("mark", chkMark.IsChecked.Value.ToString());
            // The farm code always comes from the first row of App.dt_PigFarm, so that table needs
            // at least one row.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSnd.aryList.Add(dic);
            //以二进制的形式发送给服务器，服务器要以二进制的方式发送

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSnd);

            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation, then sends a DeleteData request carrying only the id of the
        /// selected dgFind row.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("确定删除该数据吗？删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.No)
                return;

            MenuItem mi = sender as MenuItem;
            // cm_Loaded hides the menu items when no row is selected, which is how this cast
            // normally gets a selected row.
            DataRow theRow = (dgFind.SelectedItem as DataRowView).Row;

            DataModule.ClassMsg cmSnd = new DataModule.ClassMsg();
            cmSnd.cmd = DataModule.msgCommand.DeleteData;
            cmSnd.mtype = DataModule.msgType.SendRequest;
            cmSnd.source = this.GetType().Name;
            cmSnd.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSaleTag";
            cmSnd.aryList.Add(theRow["id"].ToString());
            //以二进制的形式发送给服务器，服务器要以二进制的方式发送

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSnd);

            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the selected row into a detached one-row table, covers the page with the black
        /// spBG layer and the edit window, then fills the edit fields.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit; 

            DataRow theRow = (dgFind.SelectedItem as DataRowView).Row;

            // Clone keeps the schema and ImportRow copies the row, so the edit fields read from a
            // copy rather than the grid's own row.
            DataTable r_DataTable = ((dgFind.ItemsSource as DataView).Table).Clone();
            r_DataTable.ImportRow(theRow);

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            //修改时标识
            bdEditWindow.Tag = r_DataTable.Rows[0]["id"].ToString();
            txtName.Text = r_DataTable.Rows[0]["name"].ToString();
            // The original name is kept in the Tag so txtName_LostFocus skips the repeat check
            // when the name is unchanged.
            txtName.Tag = r_DataTable.Rows[0]["name"].ToString();
            txtType.Text = r_DataTable.Rows[0]["yardType"].ToString();
            txtNumber.Text = r_DataTable.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = r_DataTable.Rows[0]["capacity"].ToString();
            txtManager.Text = r_DataTable.Rows[0]["manager"].ToString();
            // The box is checked only when the mark column holds exactly "启用".
            chkMark.IsChecked = (r_DataTable.Rows[0]["mark"].ToString() == "启用" ? true : false);
        }

        /// <summary>
        /// Returns false if any cell is flagged in dicCellErr, or if dgNew.checkAllData names a
        /// required column left empty; an empty string from checkAllData means every required
        /// column is filled.
        /// </summary>
        private bool checkLocalErr()
        {
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }

            //检查必填列是否有空值
            string s_strCheckOut = dgNew.checkAllData();
            if (s_strCheckOut != "")
            {
                MessageBox.Show("\"" + s_strCheckOut + "\"是必填项！");
                return false;
            }

            return true;
        }

        #endregion

        #region  dgNew

        /// <summary>
        /// Each int[] holds a row and column index into dgNew; each cell found is flagged as an
        /// error coming from a server result.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] intRowColumn = lstInt[i];
                DataGridCell theDataGridCell = new Method.CtrlsOper().GetDataGridCell(dgNew, intRowColumn[0], intRowColumn[1]);
                actionDicCellErr(theDataGridCell, true, true);
            }
        }

        /// <param name="isFromServerRltExc">是否来自服务器返回的异常处理</param>
        public void actionDicCellErr(DataGridCell dgc,bool isErr,bool isFromServerRltExc=false)
        {
            // Collects the entries whose key is this cell, so a cell already flagged is not added
            // a second time, which Dictionary.Add would reject.
            Dictionary<object, string> tmpDicF = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            // Flagging sets a red border and marks dgNew as failing its repeat check even if the
            // cell was already flagged.
            if (isErr==true)/////添加
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                if (tmpDicF.Count==0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                // On clearing, only the first matching {row, column} pair is removed, because of
                // the break.
                if (lstIntErr != null)
                {
                    int[] intRowColumn = new Method.CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], intRowColumn))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                // The border is reset and the entry removed only if the cell had been flagged.
                if (tmpDicF.Count != 0)
                {
                    dgc.BorderBrush = null;
                    dicCellErr.Remove(dgc);
                }
                // dgNew.repeatCheckOk turns true again only once no flagged cell remains.
                if (dicCellErr.Count==0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        /// <summary>
        /// Handles three columns by header text; each branch records the edited row and its sale
        /// number, then sends a SelectData lookup whose methodName picks the server query.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;

            if (e.Column.Header.ToString() == "耳牌号")
            {
            
                // The text comes from the editing TextBox because the edit has not been committed
                // to the row yet when this event runs.
                string strNew = (e.EditingElement as TextBox).Text.ToString();
                if (strNew.Replace(" ", "") == "")
                {
                    return;
                }

                if (!(e.Column is DataGridTextColumn))
                {
                    MessageBox.Show("要检测的列类型错误！");
                    return;
                }
              
                // index and saleNo are page fields that test later reads, so a lookup reply fills
                // the row that was being edited when the request left.
                int rowNow = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                index = rowNow;
               midaVo.Method.CtrlsOper ctrlsOper = new Method.CtrlsOper();
                // Column 2 of the edited row is read as the sale number and later copied into
                // breedSaleNo by test.
                saleNo= ctrlsOper.GetDataGridCellText(dgNew, rowNow, 2);
                //查耳牌号
                DataModule.ClassMsg cmSnd = new DataModule.ClassMsg();
                cmSnd.cmd = DataModule.msgCommand.SelectData;
                cmSnd.mtype = DataModule.msgType.SendRequest;

                //前台浏览

                cmSnd.msgRltDisplay = false;

                cmSnd.displayDisabled = true;

                cmSnd.isManualQuery = true;

                cmSnd.orderByField = orderByField;
                // "getDataByEartag" selects the ear tag lookup on the server; the other two
                // branches differ mainly in this name and the filter keys.
                cmSnd.methodName = "getDataByEartag";

                cmSnd.orderDirection = orderDirection;

                cmSnd.source = this.GetType().Name;

                cmSnd.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSaleTag";

                Dictionary<string, string> dic = new Dictionary<string, string>();

                dic.Add("earTag", strNew.Trim());

                cmSnd.aryList.Add(dic);
                //以二进制的形式发送给服务器，服务器要以二进制的方式发送

                byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSnd);

                try
                {
                    App.tcpClient.Send(buffer, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }


                // Setting isSelectClick false makes cmbPageGoTo_SelectionChanged ignore selection
                // changes until something sets it back to true.
                isSelectClick = false;
            }
            if (e.Column.Header.ToString() == "耳缺号")
            {
                

                // index and saleNo are updated before the year and breed checks, so they change
                // even when the branch stops early with a message.
                int rowNow = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                index = rowNow;
                midaVo.Method.CtrlsOper ctrlsOper = new Method.CtrlsOper();
                saleNo = ctrlsOper.GetDataGridCellText(dgNew, rowNow, 2);
                // Birth year and breed must both be chosen, since the gap-code lookup filters on
                // them.
                if (this.cmdBirthYear.SelectedValue.ToString() == "")
                {
                    MessageBox.Show("请选择出生年份");
                    return;
                }
                if (this.cmbBreed.SelectedValue.ToString() == "")
                {
                    MessageBox.Show("请选择品种");
                    return;
                }
                string strNew = (e.EditingElement as TextBox).Text.ToString();
                if (strNew.Replace(" ", "") == "")
                    return;
                //查耳缺号
                DataModule.ClassMsg cmSnd = new DataModule.ClassMsg();
                cmSnd.cmd = DataModule.msgCommand.SelectData;
                cmSnd.mtype = DataModule.msgType.SendRequest;

                //前台浏览

                cmSnd.msgRltDisplay = false;

                cmSnd.displayDisabled = true;

                cmSnd.isManualQuery = true;

                cmSnd.orderByField = orderByField;
                cmSnd.methodName = "getDataByEarGapCode";

                cmSnd.orderDirection = orderDirection;

                cmSnd.source = this.GetType().Name;

                cmSnd.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSaleTag";

                Dictionary<string, string> dic = new Dictionary<string, string>();

                // The key is "earTag" even though the value is the text typed into the 耳缺号 column.
                dic.Add("earTag", strNew.Trim());
                dic.Add("birthYear", this.cmdBirthYear.SelectedValue.ToString());
                dic.Add("breed", this.cmbBreed.SelectedValue.ToString());
                cmSnd.aryList.Add(dic);
                //以二进制的形式发送给服务器，服务器要以二进制的方式发送

                byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSnd);

                try
                {
                    App.tcpClient.Send(buffer, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }


                isSelectClick = false;
            }
            // Same flow as the gap-code branch, but the typed text goes under "orderNo" and the
            // query is "getDataByorderNo".
            if (e.Column.Header.ToString() == "顺序耳号")
            {

                int rowNow = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                index = rowNow;
                midaVo.Method.CtrlsOper ctrlsOper = new Method.CtrlsOper();
                saleNo = ctrlsOper.GetDataGridCellText(dgNew, rowNow, 2);
                if (this.cmdBirthYear.SelectedValue.ToString() == "")
                {
                    MessageBox.Show("请选择出生年份");
                    return;
                }
                if (this.cmbBreed.SelectedValue.ToString() == "")
                {
                    MessageBox.Show("请选择品种");
                    return;
                }
                string strNew = (e.EditingElement as TextBox).Text.ToString();
                if (strNew.Replace(" ", "") == "")
                    return;
                //查顺序耳号
                DataModule.ClassMsg cmSnd = new DataModule.ClassMsg();
                cmSnd.cmd = DataModule.msgCommand.SelectData;
                cmSnd.mtype = DataModule.msgType.SendRequest;

                //前台浏览

                cmSnd.msgRltDisplay = false;

                cmSnd.displayDisabled = true;

                cmSnd.isManualQuery = true;

                cmSnd.orderByField = orderByField;
                cmSnd.methodName = "getDataByorderNo";

                cmSnd.orderDirection = orderDirection;

                cmSnd.source = this.GetType().Name;

                cmSnd.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSaleTag";

                Dictionary<string, string> dic = new Dictionary<string, string>();

                dic.Add("orderNo", strNew.Trim());
                dic.Add("birthYear", this.cmdBirthYear.SelectedValue.ToString());
                dic.Add("breed", this.cmbBreed.SelectedValue.ToString());
                cmSnd.aryList.Add(dic);
                //以二进制的形式发送给服务器，服务器要以二进制的方式发送

                byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSnd);

                try
                {
                    App.tcpClient.Send(buffer, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }


                isSelectClick = false;
            }
        }

        /// <summary>
        /// Fills row index of the entry grid from the first row of dt, unless some row of
        /// dtSourceNew already has that ear tag; an empty dt leaves everything as it was.
        /// </summary>
        public void test(DataTable dt)
        {
            if (dt.Rows.Count>0)
            {
                DataRow dr = dt.Rows[0];
               // ToTable builds a new table from the rows of dgNew's view, in view order, so index
               // points into that order.
               DataTable dtNew = ((this.dgNew.ItemsSource as DataView).ToTable());

                // Single quotes are doubled so an ear tag holding a quote stays a valid filter
                // expression for DataTable.Select.
                DataRow[] drsourse = this.dtSourceNew.Select("earTag='" + (dr["earTag"]?.ToString() ?? "").Replace("'", "''") + "'");
                if (!(drsourse.Count() > 0))
                {
                    dtNew.Rows[index]["breedSaleNo"] = saleNo;
                    dtNew.Rows[index]["earTag"] = dr["earTag"];
                    // The gap code is the last six characters of the ear tag, so "AB12345678"
                    // gives "345678"; Substring throws ArgumentOutOfRangeException for a tag
                    // shorter than six characters.
                    dtNew.Rows[index]["earGapCode"] = dr["earTag"].ToString().Substring(dr["earTag"].ToString().Length - 6);
                    dtNew.Rows[index]["orderNo"] = dr["orderNo"];
                    dtNew.Rows[index]["roomNumber"] = dr["roomNumber"];
                    dtNew.Rows[index]["columnNumber"] = dr["columnNumber"];
                    dtNew.Rows[index]["pigCode"] = dr["pigCode"];
                    dtNew.Rows[index]["birthDate"] = dr["birthDate"];
                    dtNew.Rows[index]["fatherPigCode"] = dr["fatherPigCode"];
                    dtNew.Rows[index]["motherPigCode"] = dr["motherPigCode"];
                    dtNew.Rows[index]["breed"] = dr["breed"];
                    dtNew.Rows[index]["pigId"] = dr["pigId"];
                }
               

                // The rebuilt table replaces dtSourceNew and is rebound even when the duplicate
                // test skipped the fill, so later saves send this table.
                dtSourceNew = dtNew;
                dgNew.ItemsSource = dtNew.DefaultView;
            }

        }
        
        /// <summary>
        /// Removes at most one flagged cell whose row item matches the row being unloaded, then
        /// resets repeatCheckOk when no flags remain.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgc = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgc.Item == e.Row.Item)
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

        #endregion

        #region 界面操作
        /// <summary>
        /// Hides the overlay layer and the edit window that btEdit_Click showed.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds a menu with a single 查看 item, lets App.contextMenuPower adjust it, and stores the
        /// grid in the menu's Tag so cm_Loaded can find it.
        /// </summary>
        public  void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new System.Windows.Input.MouseEventHandler(cm_MouseMove);

            MenuItem menuView = new MenuItem();
            menuView.Header = "查看";
            menuView.FontSize = 15;
            menuView.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextView.png", UriKind.Relative))
            };
            menuView.Click += new RoutedEventHandler(menuView_Click);
            cm.Items.Add(menuView);

            App.contextMenuPower(this, cm);/////菜单权限限制

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }
   
        /// <summary>
        /// 跳转窗体
        /// </summary>
        ///
        private void menuView_Click(object sender, RoutedEventArgs e)
        {
            //跳转窗体
            string windowForwardName = "Pages/PagesClient/SowPigManager/PageFamily.xaml";
            // The page change happens only when App.dt_Menu has a row for the target window, so a
            // missing menu entry makes the click do nothing.
            DataRow[] dr = App.dt_Menu.Select("windowName='" + windowForwardName + "'");
            if (dr.Count() != 0)
            {
                App.mainWin.changePageSource(windowForwardName, "添加仔猪信息", true,false,"test");
            }

        }
        /// <summary>
        /// Only the first menu item is restyled; outside the menu its icon is hidden, inside it is
        /// shown, and a point exactly on an edge (X of 0 or Width) matches neither test and leaves
        /// the item as it was.
        /// </summary>
        private void cm_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point absPoint = Mouse.GetPosition(cm);
            if (absPoint.X > cm.Width || absPoint.X < 0 || absPoint.Y > cm.Height || absPoint.Y < 0)
            {
                MenuItem mi = (cm.Items[0] as MenuItem);
                Image img = (mi.Icon as Image);
                img.Visibility = Visibility.Hidden;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            if (absPoint.X < cm.Width && absPoint.X > 0 && absPoint.Y < cm.Height && absPoint.Y > 0)
            {
                MenuItem mi = (cm.Items[0] as MenuItem);
                Image img = (mi.Icon as Image);
                img.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// Hides every item when no row is selected or the pointer is within 27 units of the grid's
        /// top, and shows them otherwise.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int cmi = 0; cmi < dataGrid.ContextMenu.Items.Count; cmi++)
            {
                MenuItem cItem = dataGrid.ContextMenu.Items[cmi] as MenuItem;
                Point point = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || point.Y <= 27)
                {
                    cItem.Visibility = Visibility.Collapsed;
                }
                else
                {
                    cItem.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Selects the row under the pointer first so SelectedItem matches the right-clicked row,
        /// then cancels the menu when nothing is selected or the pointer is within 40 units of the
        /// top.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            Point point = Mouse.GetPosition(dataGrid);
            DataGridRow row = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, point);
            if (row != null)
            {
                row.IsSelected = true;
            }
            if (dataGrid.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sends one SelectData request for the given page using the filter boxes and current sort;
        /// isExport marks the request as an export.
        /// </summary>
        private void FindData(int pageIndex,bool isExport=false)
        {
            DataModule.ClassMsg cmSnd = new DataModule.ClassMsg();
            cmSnd.cmd = DataModule.msgCommand.SelectData;
            cmSnd.mtype = DataModule.msgType.SendRequest;
            cmSnd.iTargetPageIndex = pageIndex;

            //前台浏览

            cmSnd.msgRltDisplay = false;

            cmSnd.displayDisabled = true;
            cmSnd.isExport = isExport; 
            cmSnd.isManualQuery = true;

            cmSnd.orderByField = orderByField;
            cmSnd.orderDirection = orderDirection;

            cmSnd.source = this.GetType().Name;
            cmSnd.methodName = "common";
            cmSnd.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSaleTag";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("breedSaleNo", txtSaleNo.Text.Trim());
           
                // The birthDate filter carries the year text shown in the combo box, or "" for the
                // blank entry.
                dic.Add("birthDate", this.cmdBirthYear.Text.Trim());
          
            // The cast holds because the breed ItemsSource is a Dictionary<string, string>; the
            // blank entry sends "".
            dic.Add("breed",cmbBreed.SelectedValue==null?"":((KeyValuePair<string,string>)cmbBreed.SelectedItem).Value);
            dic.Add("gender", cmbGender.SelectedValue == null ? "" : cmbGender.Text);
            cmSnd.aryList.Add(dic);
            //以二进制的形式发送给服务器，服务器要以二进制的方式发送

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSnd);

            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            isSelectClick = false;
        }
       

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
              // Paging keeps iCurrent in step with the requested page; btnPre and btnNext change
              // it before sending, so at page 3 Previous requests page 2.
              iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // iMaxPageCount starts at 1, so Next does nothing until something raises it.
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Last jumps straight to iMaxPageCount and records it as the current page.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
      
        /// <summary>
        /// iMaxPageCount is the upper bound for Next and Last; iCurrent is the page last requested
        /// through these buttons.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;

        public bool isSelectClick = true;

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isSelectClick == false)//isSelectClick未来处理程序化赋值时，不触发该事件
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text must parse as an integer; Convert.ToInt32 throws
                // FormatException otherwise.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion

        /// <summary>
        /// Sends a repeat check for the edited name within the farm, but skips it when the text is
        /// blank or equals the original name kept in Tag.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            //通过查询不修改

            if (tb.Text.Replace(" ", "") == "" || tb.Text == tb.Tag.ToString())
            {
                return;
            }

            ArrayList arrSear = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", tb.Text);
            arrSear.Add(dic);

            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", arrSear);
        }

      

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// A failed repeat check opens the overlay with the failure text; success leaves the page
        /// as it is.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
           if (isSuccess == true)
            {
         
            }
           else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        #region  InformationShowMessageBox
        /// <summary>
        /// The overlay's message, parent and spans are reset on every call, so opening and closing
        /// both use the current clnCount and rowCount.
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
        #endregion



        #region dgFind 鼠标移动显示行颜色
        /// <summary>
        /// dgrPre is the last highlighted row and scb its brush from before the highlight; on each
        /// move the old brush goes back first, so hovering row A twice restores A, stores its
        /// original brush again and re-highlights it.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(dgFind);
            DataGridRow row = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
            if (dgrPre!=null)
            {
                dgrPre.Background = scb;
            }
            if (row!=null)
            {
                scb = row.Background as SolidColorBrush;
                row.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = row;
            }
           
        }
        #endregion

        #region 逻辑处理方法

        /// <summary>
        /// Asks the C_t_commercialSales target for the live count of a batch in the current farm,
        /// with result display turned off.
        /// </summary>
        private void getLiveCountFromBatchNo(string batchNo)
        {
            DataModule.ClassMsg cmSnd = new DataModule.ClassMsg();
            cmSnd.cmd = DataModule.msgCommand.SelectData;
            cmSnd.mtype = DataModule.msgType.SendRequest;

            cmSnd.msgRltDisplay = false;
            cmSnd.displayDisabled = true;

            cmSnd.methodName = "getLiveCountFromBatchNo";
            cmSnd.source = this.GetType().Name;
            cmSnd.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialSales";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("batchNo", batchNo);
            cmSnd.aryList.Add(dic);
            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSnd);

            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
      

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dg = sender as DataGridCell;
            // A TextBox inside a focused cell is made read-only, so the cell cannot be typed into
            // through it.
            if(dg.Content is TextBox)
            {
                (dg.Content as TextBox).IsReadOnly = true;
            }
        }
        #endregion

        /// <summary>
        /// Reads pigCount from the current dgNew row and accepts it only as a positive integer, so
        /// "5" passes while "0", "-2" or "abc" show a message and return false.
        /// </summary>
        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {

            string pigCount = dgNew.getCellValueFromBindField("pigCount");
            int iPigCount;
            if (!int.TryParse(pigCount, out iPigCount) || iPigCount <= 0)
            {
                MessageBox.Show("数量（头）必须大于零！");
                return false;
            }
            return true;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export requests page 1 with isExport set, using the same filters and sort as a
            // normal query.
            FindData(1, true);
           
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled cancels the grid's own sort; the server sorts instead, using the column's
            // binding path as the field name.
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);
            // The direction flips after each header click, so the first click asks for desc and
            // the next for asc, whichever column is clicked.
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
        /// index and saleNo are written by dgNew_CellEditEnding and read by test.
        /// </summary>
        public int index = 0;
        public string saleNo = "";
        /// <summary>
        /// For the six boar and sow count columns, parses all six counts of the current row and
        /// writes their sum into column 13.
        /// </summary>
        private void dgNew_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {
            DataGridCell dg = sender as DataGridCell;

            if (dg.Column.Header.ToString() == "杜洛克公猪" ||
                dg.Column.Header.ToString() == "杜洛克母猪" ||
                dg.Column.Header.ToString() == "长白公猪"||
                dg.Column.Header.ToString() == "长白母猪"||
                dg.Column.Header.ToString() == "大白公猪"||
                dg.Column.Header.ToString() == "大白母猪")
            {
               
                string dukeln = dgNew.getCellValueFromBindField("dBoarsCount");
                string dukeSow = dgNew.getCellValueFromBindField("dSowsCount");
                string whiteln = dgNew.getCellValueFromBindField("lBoarsCount");
                string whiteSow = dgNew.getCellValueFromBindField("lSowsCount");
                string bigln = dgNew.getCellValueFromBindField("yBoarsCount");
                string bigSow = dgNew.getCellValueFromBindField("ySowsCount");
                int dukenlqz=0;
                int dukeSowqz=0;
                int whitelqz=0;
                int whiteSowqz=0;
                int biglnqz=0;
                int bigSowqz=0;
                // Each count must parse as an integer, so an empty cell stops the total with a
                // message and column 13 is left unchanged.
                if (!int.TryParse(dukeln,out dukenlqz))
                {
                    MessageBox.Show("杜洛克公猪数量不正确");
                    return;
                }
                if (!int.TryParse(dukeSow, out dukeSowqz))
                {
                    MessageBox.Show("杜洛克母猪数量不正确");
                    return;
                }
                if (!int.TryParse(whiteln, out whitelqz))
                {
                    MessageBox.Show("长白公猪数量不正确");
                    return;
                }
                if (!int.TryParse(whiteSow, out whiteSowqz))
                {
                    MessageBox.Show("长白母猪数量不正确");
                    return;
                }
                if (!int.TryParse(bigln, out biglnqz))
                {
                    MessageBox.Show("大白公猪数量不正确");
                    return;
                }
                if (!int.TryParse(bigSow, out bigSowqz))
                {
                    MessageBox.Show("大白母猪数量不正确");
                    return;
                }

                // When the grid has no current item, the cell losing focus is made current so
                // IndexOf finds its row.
                if (dgNew.CurrentItem == null)
                {
                    DataGridCellInfo cellInfoFrom = new DataGridCellInfo(dg);
                    dgNew.CurrentCell = cellInfoFrom;
               }
                // Counts of 2, 3, 0, 0, 1 and 4 give "10" as the total text.
                string strQz = (dukenlqz + dukeSowqz + whitelqz + whiteSowqz + biglnqz + bigSowqz).ToString();
                new Method.CtrlsOper().SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 13, strQz);
            }


        }
    }
}
