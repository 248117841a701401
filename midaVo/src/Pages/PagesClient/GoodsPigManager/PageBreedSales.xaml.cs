/*
 * Runs a WPF page for entering new breed pig sales and querying saved ones, with all data work
 * done by sending serialized ClassMsg requests through App.tcpClient. Replies come back through
 * the Reivce* methods, which marshal them onto the UI thread via the page's Dispatcher into the
 * delegates bound in the constructor; Select and Insert hand them on to a C_t_breedSale controller
 * together with the page. Two grids share one schema built in Page_Loaded: dgFind shows query
 * results in dtSourceFind and dgNew edits rows held in dtSourceNew, and btnNew_Click switches
 * between the two panels. Paging and sort state (iCurrent, iMaxPageCount, orderByField,
 * orderDirection) feed every FindData request. Duplicate-check state in dicCellErr and lstIntErr
 * decides the dgNew.repeatCheckOk flag.
 */
using DataModule;
using DataModule.Method;
using midaVo.CustomControl;
using midaVo.Method;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    public partial class PageBreedSales : Page, InterNetMessage
    {
        public PageBreedSales()
        {
            // InitializeComponent must run first so the named controls exist before any delegate
            // or handler touches them.
            InitializeComponent();

            // The delegates wrap the page's own handlers so the Reivce* callbacks can pass them to
            // Dispatcher.BeginInvoke; if a field is still null when a reply arrives, the queued
            // call has no target.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        //事件处理程序 声明
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        //实例化声明的事件处理程序
        public PageBreedSales.HandlerSelect mothedSelect;
        public PageBreedSales.HandlerInsert mothedInsert;
        public PageBreedSales.HandlerEdit mothedEdit;
        public PageBreedSales.HandlerDelete mothedDelete;
        public PageBreedSales.HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Set by dgNew_CellEditEnding to the cell whose value is being checked for repeats.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Set to Edit by btEdit_Click; reset to None when a dgNew cell edit ends, when input mode
        /// is entered, and when saving finds no rows.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// Keys are the DataGridCell objects marked with a duplicate error and each value is "Err";
        /// an empty dictionary is what lets repeatCheckOk go back to true.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        public DataTable dtSourceFind = null;          //查询结果数据源
        public DataTable dtSourceNew = null;             //新录入数据源
        /// <summary>
        /// Holds the Name of the grid whose panel is showing, switched between dgNew and dgFind by
        /// the panel buttons.
        /// </summary>
        public string curDataGrid = "";
        /// <summary>
        /// Each entry is a two-element index pair for a dgNew cell, matched against
        /// GetRowColumnIndexFromCell when the error on that cell is cleared.
        /// </summary>
        public List<int[]> lstIntErr = null;   //服务器验证返回有重复信息的单元格

        /// <summary>
        /// Passed by ref to App.localRepeatCheck together with dicCellErr so the local duplicate
        /// check can keep its own field/row bookkeeping between edits.
        /// </summary>
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();

        /// <summary>
        /// Only columns whose header text appears here are duplicate-checked in
        /// dgNew_CellEditEnding; while it is null, no cell is checked.
        /// </summary>
        List<string> lstRepeatCheck = null;   //重复验证的列

        //用于监控dataGrid中combox选中项变化 分页用
        public bool isSelectClick = true;
        /// <summary>
        /// Upper bound for btnNext_Click; btnLast_Click jumps straight to it.
        /// </summary>
        public int iMaxPageCount = 1;
        /// <summary>
        /// One-based current page; btnPre_Click and btnNext_Click change it before sending the
        /// request.
        /// </summary>
        public int iCurrent = 1;
        /// <summary>
        /// Read in Page_Loaded from the root Grid and used as the column and row span of the
        /// overlay, the edit window and the message box.
        /// </summary>
        private int clnCount;
        private int rowCount;

        /// <summary>
        /// When it equals 1, the batch list for a chosen room comes from unsettled batches in
        /// App.dt_t_batchHistory; any other value uses Method.getGoodsPigBatchType.
        /// </summary>
        private int batchType;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        private DataGridRow dgrPre = null; //鼠标滑过时变色保存之前行的使用
        private SolidColorBrush scb = null; //鼠标滑过时变色保存之前行的使用
        /// <summary>
        /// Set to a new "XS"-prefixed serial number each time input mode is entered.
        /// </summary>
        private string strOrderCode = "";

        /// <summary>
        /// An empty field name is sent as-is in FindData, so the query carries no explicit sort
        /// column.
        /// </summary>
        private string orderByField = "";
        /// <summary>
        /// Direction sent with the next query; dgFind_Sorting copies it from
        /// orderSortColumnDirection.
        /// </summary>
        private string orderDirection = "desc";
        /// <summary>
        /// Direction the next header click will use; dgFind_Sorting flips it after each click, so
        /// clicks alternate desc, asc, desc across all columns together.
        /// </summary>
        private string orderSortColumnDirection = "desc";

        #region 数据服务器回调方法
        /// <summary>
        /// BeginInvoke queues the handler on the page's Dispatcher and returns at once, so the
        /// handler runs on the UI thread and can touch controls whatever thread delivered the
        /// reply.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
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
        #endregion

        #region
        /// <summary>
        /// A new controller is created per reply and given the page, so any state it needs must
        /// live on the page, not on the controller.
        /// </summary>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.Client.GoodsPigManager.C_t_breedSale().Select(this, cmRecv);
        }

        public void Insert(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.Client.GoodsPigManager.C_t_breedSale().Insert(this, cmRecv);
        }

        public void Edit(DataModule.ClassMsg cmRecv)
        {
        }

        public void Delete(DataModule.ClassMsg cmRecv)
        {
        }

        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }
        #endregion


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // All table setup depends on App.addSourceToDic returning true; when it is false the
            // grids get no data source, but the window is still maximized and the overlay spans
            // are still read.
            if (App.addSourceToDic(this))
            {
                // The context menu is built only when App.contextMenuPower allows it for this
                // page.
                if (App.contextMenuPower(this))
                {
                    this.LoadContextMenu(this.dgFind);
                }

                // dgNew is told the page class name so it can identify its source page.
                this.dgNew.sourceClassName = this.GetType().Name;

                // Clone copies only the schema of the table built from an empty M_t_breedSale
                // model, giving an empty table with the model's columns.
                this.dtSourceFind = DataModule.Method.Method.GetTableFromModel<DataModule.Model.Client.GoodsPigManager.M_t_breedSale>(new DataModule.Model.Client.GoodsPigManager.M_t_breedSale()).Clone();
                // A default of "0" on the eight count columns makes each new row start with
                // parseable counts, which the total calculation in dgNew_CellLostFocusEvent relies
                // on, since an empty string fails int.TryParse.
                this.dtSourceFind.Columns["dBoarsCount"].DefaultValue = "0";
                this.dtSourceFind.Columns["dSowsCount"].DefaultValue = "0";
                this.dtSourceFind.Columns["lSowsCount"].DefaultValue = "0";
                this.dtSourceFind.Columns["lBoarsCount"].DefaultValue = "0";
                this.dtSourceFind.Columns["ySowsCount"].DefaultValue = "0";
                this.dtSourceFind.Columns["yBoarsCount"].DefaultValue = "0";
                this.dtSourceFind.Columns["f1Count"].DefaultValue = "0";
                this.dtSourceFind.Columns["totalCount"].DefaultValue = "0";

                // Copy of the still-empty table gives dgNew its own table with the same columns
                // and defaults, so rows entered there never appear in dgFind.
                this.dtSourceNew = this.dtSourceFind.Copy();


                this.dgFind.ItemsSource = this.dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = this.dtSourceNew.DefaultView;

                // These two fields are registered with dgNew as date columns.
                this.dgNew.setLstDateClnBind(new List<string>()
                {
                    "contractDate",
                    "saleBeginDate"
                });


                //设置只读行
                this.dgNew.setReadOnlyColumn(new List<string>()
                {
                    "销售订单号"
                });
            }

            // Runs whether or not the table setup above ran.
            CtrlsOper.MaxWindowClient(this);

            // Grid.GetColumn and Grid.GetRow return the attached column and row index of the
            // page's root Grid; these values become the spans used for the overlays.
            this.clnCount = Grid.GetColumn((this.Content as Grid));
            this.rowCount = Grid.GetRow((this.Content as Grid));


            // The flag is set on dgNew after the rest of the setup.
            this.dgNew.isSpaceEdit = true;

        }

        /// <summary>
        /// 刷新下拉框的数据源
        /// </summary>
        public void refreshComboBoxSource()
        {

            // CurrentPosition is below zero when dgNew has no current item, and then neither list
            // is rebuilt.
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }
            // Keyed by room number with the yard name as display text.
            Dictionary<string, string> dicRoomNumber = new Dictionary<string, string>();


            // Left empty on purpose in this method, so batch choices are cleared until a room is
            // picked in dgNew_ComboBoxSelectChangeEvent.
            Dictionary<string, string> dicBatchNo = new Dictionary<string, string>();


            // ToDictionary throws ArgumentException if two matching yards share a roomNumber, and
            // also if any roomNumber is null.
            dicRoomNumber = (from c in App.dt_t_yard.AsEnumerable()
                             where (c.Field<string>("yardType") == "by" || c.Field<string>("yardType") == "yf" || c.Field<string>("yardType") == "cz" || c.Field<string>("yardType") == "hb")
                             select c).ToDictionary(k => k.Field<string>("roomNumber"), v => v.Field<string>("name"));

            dgNew.resetComboxItemSource("roomNumber", dicRoomNumber);
            // Resetting batchNo to the empty dictionary keeps a batch list that belonged to an
            // earlier room from staying selectable.
            dgNew.resetComboxItemSource("batchNo", dicBatchNo);
        }

        #region 页面事件处理
        /// <summary>
        ///  新建
        ///  
        /// （录入/返回）切换
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The toggle state is kept only in the button text: "录入" means the query panel is
            // showing and a click opens the input panel, after which the button reads "返回".
            if (this.btnNew.Content.ToString() == "录入")
            {
                this.curDataGrid = this.dgNew.Name;
                this.dpSelect.Visibility = Visibility.Collapsed;
                this.dpNew.Visibility = Visibility.Visible;
                this.btnNew.Content = "返回";
                this.OperMode = DataOperMode.None;
                // A fresh order code is made each time input mode is entered, not once per page.
                this.strOrderCode = "XS" + Method.Method.getSerialNumber();
                // Rebinding makes sure dgNew shows dtSourceNew even if its ItemsSource was
                // replaced elsewhere.
                this.dgNew.ItemsSource = this.dtSourceNew.DefaultView;

            }
            else
            {
                // Going back hides the input panel but keeps dtSourceNew, so rows typed so far are
                // still there next time.
                this.curDataGrid = this.dgFind.Name;
                this.dpSelect.Visibility = Visibility.Visible;
                this.dpNew.Visibility = Visibility.Collapsed;
                this.btnNew.Content = "录入";
            }
        }

        #region 页面切换按钮
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            this.curDataGrid = this.dgFind.Name;
            this.dpSelect.Visibility = Visibility.Visible;
            this.dpNew.Visibility = Visibility.Collapsed;
            this.btnNew.Content = "录入";

            // Sorting is reset before the query, so a new search always starts unsorted from page
            // 1.
            initOrderFieldAndOrderDirection();

            //查询
            FindData(1);

        }

        private void initOrderFieldAndOrderDirection()
        {
            // Restores the same values the fields start with.
            this.orderByField = "";
            this.orderDirection = "desc";
            this.orderSortColumnDirection = "desc";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks every row before anything is sent; the first bad value stops the save with a
            // message naming the one-based row. Example: row index 2 with dBoarsCount "abc" fails
            // TryParse and shows a message for row 3.
            for (int i = 0; i < this.dtSourceNew.Rows.Count; i++)
            { 


                // One out variable serves all six checks, since each TryParse overwrites it before
                // it is read.
                int outValue = -1;
                // An empty cell is let through, and zero passes as well, because only values below
                // zero are rejected after parsing.
                if (!string.IsNullOrEmpty(this.dtSourceNew.Rows[i]["dBoarsCount"].ToString()))
                {
                    if (!int.TryParse(dtSourceNew.Rows[i]["dBoarsCount"].ToString(),out outValue))
                    {
                        MessageBox.Show("第"+(i+1)+"行杜洛克公猪头数必须正整数");
                        return;
                    }
                    if (outValue<0)
                    {
                        MessageBox.Show("第" + (i + 1) + "行杜洛克公猪头数必须正整数");
                        return ;
                    }   

                }
                if (!string.IsNullOrEmpty(this.dtSourceNew.Rows[i]["dSowsCount"].ToString()))
                {
                    if (!int.TryParse(dtSourceNew.Rows[i]["dSowsCount"].ToString(), out outValue))
                    {
                        MessageBox.Show("第" + (i + 1) + "行杜洛克母猪头数必须正整数");
                        return;
                    }
                    if (outValue < 0)
                    {
                        MessageBox.Show("第" + (i + 1) + "行杜洛克母猪头数必须正整数");
                        return;
                    }

                }
                if (!string.IsNullOrEmpty(this.dtSourceNew.Rows[i]["lBoarsCount"].ToString()))
                {
                    if (!int.TryParse(dtSourceNew.Rows[i]["lBoarsCount"].ToString(), out outValue))
                    {
                        MessageBox.Show("第" + (i + 1) + "行长白公猪头数必须正整数");
                        return;
                    }
                    if (outValue < 0)
                    {
                        MessageBox.Show("第" + (i + 1) + "行长白公猪头数必须正整数");
                        return;
                    }

                }
                if (!string.IsNullOrEmpty(this.dtSourceNew.Rows[i]["lSowsCount"].ToString()))
                {
                    if (!int.TryParse(dtSourceNew.Rows[i]["lSowsCount"].ToString(), out outValue))
                    {
                        MessageBox.Show("第" + (i + 1) + "行长白母猪头数必须正整数");
                        return;
                    }
                    if (outValue < 0)
                    {
                        MessageBox.Show("第" + (i + 1) + "行长白母猪头数必须正整数");
                        return;
                    }

                }
                if (!string.IsNullOrEmpty(this.dtSourceNew.Rows[i]["yBoarsCount"].ToString()))
                {
                    if (!int.TryParse(dtSourceNew.Rows[i]["yBoarsCount"].ToString(), out outValue))
                    {
                        MessageBox.Show("第" + (i + 1) + "行大白公猪头数必须正整数");
                        return;
                    }
                    if (outValue < 0)
                    {
                        MessageBox.Show("第" + (i + 1) + "行大白公猪头数必须正整数");
                        return;
                    }

                }
                if (!string.IsNullOrEmpty(this.dtSourceNew.Rows[i]["ySowsCount"].ToString()))
                {
                    if (!int.TryParse(dtSourceNew.Rows[i]["ySowsCount"].ToString(), out outValue))
                    {
                        MessageBox.Show("第" + (i + 1) + "行大白母猪头数必须正整数");
                        return;
                    }
                    if (outValue < 0)
                    {
                        MessageBox.Show("第" + (i + 1) + "行大白母猪头数必须正整数");
                        return;
                    }

                }
            }

            // With no rows the request is not sent, and row adding is switched back on so the user
            // can start entering.
            if (this.dtSourceNew.Rows.Count == 0)
            {
                this.OperMode = DataOperMode.None;
                this.dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
            }
            else
            {
                // The whole dtSourceNew table is sent as the single aryList entry of an InsertData
                // request.
                DataModule.ClassMsg cmSend = new DataModule.ClassMsg();

                cmSend.cmd = DataModule.msgCommand.InsertData;
                cmSend.mtype = DataModule.msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSale";

                cmSend.aryList.Add(this.dtSourceNew);

                // The request is serialized to bytes before the send attempt.
                byte[] binary_data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    // The "saving" overlay opens before the send; here it is closed only when the
                    // send throws, so on success it stays open after this method returns.
                    this.operMessageBox(true, "数据正在保存...");
                    App.tcpClient.Send(binary_data, true);
                }
                catch (Exception exp)
                {
                    this.operMessageBox(false);
                    MessageBox.Show(exp.Message);
                }

            }

        }


        #endregion
        #endregion

    
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Hides the overlay and edit window without sending anything.
            this.finishEdit();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the clicked ToggleButton is treated as a duplicate-name flag and
            // blocks the request.
            ToggleButton tb = sender as ToggleButton;
            if (tb.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            // Only spaces are stripped before the emptiness test, so a name made of other
            // whitespace passes.
            if (this.txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.EditData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            //需要几个参数，就在后面添加几个字典分别存储，其中每个字典中存储着相关信息
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The record id comes from the edit window's Tag, which btEdit_Click sets, so that
            // must run before this.
            dic.Add("id", this.bdEditWindow.Tag.ToString());
            dic.Add("name", this.txtName.Text.Trim());
            dic.Add("capacity", this.txtCapacity.Text.Trim());
            dic.Add("manager", this.txtManager.Text.Trim());
            // IsChecked.Value is turned into "True" or "False"; for a three-state check box left
            // indeterminate, Value would throw.
            dic.Add("mark", this.chkMark.IsChecked.Value.ToString());
            // The farm code is always taken from the first row of App.dt_PigFarm.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            //一个字典添加到list中，传递的参数只需要一个list
            cmSend.aryList.Add(dic);

            byte[] binary_data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(binary_data, true);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent unless the user answers Yes to the warning.
            if (MessageBox.Show("确定删除该数据吗？删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }
            MenuItem mi = sender as MenuItem;
            // Needs a selected row in dgFind; cm_Loaded hides the menu items when there is none.
            DataRow dr = (this.dgFind.SelectedItem as DataRowView).Row;
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.DeleteData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialSales";
            //需要几个参数，就在后面添加几个字典分别存储，其中每个字典中存储着相关信息
            cmSend.aryList.Add(dr["id"].ToString());

            byte[] binary_data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(binary_data, true);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // The row is copied before being shown, so the form works on a copy and the row in
            // dgFind is left untouched.
            OperMode = DataOperMode.Edit;
            DataRow dr = (this.dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = ((this.dgFind.ItemsSource as DataView).Table).Clone();
            // Clone gives an empty table with dgFind's columns, and ImportRow adds a copy of the
            // selected row to it.
            dt.ImportRow(dr);

            // The black overlay is stretched over the saved column and row counts to cover the
            // page behind the edit window.
            this.spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            this.spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            this.bdEditWindow.Visibility = Visibility.Visible;
            // The id stored here is read back by btnUpdate_Click.
            this.bdEditWindow.Tag = dt.Rows[0]["id"].ToString();

            this.txtName.Text = dt.Rows[0]["name"].ToString();
            // The original name kept in Tag lets txtName_LostFocus skip the repeat check when the
            // name has not changed.
            this.txtName.Tag = dt.Rows[0]["name"].ToString();
            this.txtType.Text = dt.Rows[0]["yardType"].ToString();
            this.txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            this.txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            this.txtManager.Text = dt.Rows[0]["manager"].ToString();
            // Only the exact text "启用" checks the box; any other value leaves it unchecked.
            this.chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用" ? true : false;

        }

        /// <summary>
        /// 本地验证函数
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // Any cell still marked in dicCellErr fails the check before required fields are
            // looked at.
            if (this.dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }

            // A non-empty result from checkAllData is shown as the caption of a required field.
            string notNullCaption = dgNew.checkAllData();
            if (notNullCaption != "")
            {
                MessageBox.Show("\"" + notNullCaption + "\"是必填项！");
                return false;
            }

            return true;
        }

        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each pair is resolved to a live dgNew cell and marked as an error, as if from a
            // server result.
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] aryInt = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(this.dgNew, aryInt[0], aryInt[1]);
                this.actionDicCellErr(dgc, true, true);
            }
        }

        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // At most one entry can match, since dictionary keys are unique; its count tells
            // whether the cell is already marked.
            Dictionary<object, string> dicCellErEx = (from c in this.dicCellErr where (c.Key as DataGridCell).Equals(dgc) select c).ToDictionary(k => k.Key, v => v.Value);

            if (isErr)
            {
                // Even when the cell is already marked, the grid is flagged and the red border set
                // again before the early return.
                this.dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (dicCellErEx.Count == 0)
                {
                    // A cell is added only once; marking it again leaves the dictionary unchanged.
                    this.dicCellErr.Add(dgc, "Err");
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Clearing a cell also drops its index pair from the server error list; only the
                // first matching pair is removed.
                if (this.lstIntErr != null)
                {
                    int[] aryIntCurErr = new CtrlsOper().GetRowColumnIndexFromCell(this.dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], aryIntCurErr))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                // Border and entry are cleared only if this cell was marked.
                if (dicCellErEx.Count != 0)
                {
                    dgc.BorderBrush = null;
                    this.dicCellErr.Remove(dgc);
                }
                // The grid becomes valid only once no marked cell remains. Example: with two cells
                // marked, clearing one leaves repeatCheckOk false and clearing the second sets it
                // true.
                if (this.dicCellErr.Count == 0)
                {
                    this.dgNew.repeatCheckOk = true;
                }
            }
        }

        /// <summary>
        /// dataGrid 插入时检查值是否重复事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Any edit end in dgNew resets the mode, even when no check follows.
            this.OperMode = DataOperMode.None;

            if (lstRepeatCheck == null)
            {
                return;
            }

            // Columns are matched by header text, not by bound field.
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }
            // Only text columns have the Binding whose path gives the field name below.
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }

            string curField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            // The editing TextBox's parent is taken as the cell being edited.
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string curEditFieldValue = (e.EditingElement as TextBox).Text;

            // Blank values are not checked for duplicates at all.
            if (curEditFieldValue.Replace(" ", "") == "")
            {
                return;
            }
            this.dgCurChkCell = dgc;

            // The local check compares against rows already in dtSourceNew; on failure the grid is
            // flagged at once, before the server answers.
            if (!App.localRepeatCheck(dgc, this.dtSourceNew, this.dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                this.dgNew.repeatCheckOk = false;
            }

            // The server request carries the farm code plus one entry mapping the edited field to
            // its new value.
            ArrayList lst = new ArrayList();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add(curField, curEditFieldValue);
            lst.Add(dic);

            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.GoodsPigManager.C_t_batchHistory", lst);
        }

        #region changeStateEvent
        //新录入行卸载时验证
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            //根据添加到字典里的DataGridCell与卸载行的行项比较，匹配把两个对应的字典搞掉
            for (int i = 0; i < this.dicCellErr.Count; i++)
            {

                // Wrapping the stored cell in DataGridCellInfo gives access to the data item its
                // row shows, which is compared with the item of the row being unloaded.
                DataGridCellInfo dgCellInfo = new DataGridCellInfo(this.dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgCellInfo.Item == e.Row.Item)
                {
                    // Only the first match is removed and the loop stops right after, so the
                    // removal does not disturb an ongoing index walk; the cell's red border is not
                    // reset here.
                    this.dicCellErr.Remove(this.dicCellErr.ElementAt(i).Key);
                    break;
                }
            }
            // Once no marks remain the grid counts as valid again.
            if (this.dicCellErr.Count == 0)
            {
                this.dgNew.repeatCheckOk = true;
            }
        }

        public void finishEdit()
        {
            // Hides both the overlay and the edit window; the values in the edit fields stay as
            // they were.
            this.spBG.Visibility = Visibility.Collapsed;
            this.bdEditWindow.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region contextMenu
        /// <summary>
        /// 执行查看操作
        /// </summary>

        public void LoadContextMenu(DataGrid dataGrid)
        {
            // The menu's Tag holds the grid so cm_Loaded can reach it from the menu alone.
            ContextMenu cM = new ContextMenu();
            cM.SetValue(FrameworkElement.StyleProperty, App.Current.Resources["DefaultContextMenu"]);
            cM.Tag = dataGrid;
            cM.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem menuView = new MenuItem();
            menuView.Header = "查看";
            menuView.FontSize = 15;
            // The icon is loaded from a relative URI; cm_MouseMove later shows or hides it.
            menuView.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextView.png", UriKind.Relative))
            };
            menuView.Click += new RoutedEventHandler(menuView_Click);
            cM.Items.Add(menuView);

            // The menu is handed to App.contextMenuPower after the view item is added and before
            // it is attached to the grid.
            App.contextMenuPower(this, cM);

            dataGrid.ContextMenu = cM;
            // The Loaded handler decides item visibility each time the menu is shown.
            cM.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        ///  查看按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuView_Click(object sender, RoutedEventArgs e)
        {
            // This path is both the permission key looked up in App.dt_Menu and the page that is
            // opened.
            string tagPageName = "Pages/PagesClient/GoodsPigManager/PageBreedSalesTag.xaml";
            DataRow[] drsAuth = App.dt_Menu.Select("windowName='" + tagPageName + "'");
            // Without a matching menu row the click does nothing and shows no message.
            if (drsAuth.Count() == 0)   //如果没有本菜单查看权限则直接退出
            {
                return;
            }
            // The value at position 2 of the selected row's ItemArray is passed to the opened page
            // as its data.
            string data = ((this.dgFind.SelectedItem as DataRowView).Row.ItemArray[2]).ToString();
            App.mainWin.changePageSource(tagPageName, "种猪耳号录入", true, false, data);
        }

        /// <summary>
        /// contextmenu的mousemove事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;

            // The position is taken relative to the menu itself, so inside means between 0 and its
            // Width and Height.
            Point pt = Mouse.GetPosition(cm);
            // Outside the menu the first item's icon is hidden and its text gets the out-of-menu
            // colour.
            if (pt.X > cm.Width || pt.X < 0 || pt.Y > cm.Height || pt.Y < 0)
            {
                MenuItem mi1 = cm.Items[0] as MenuItem;
                Image imgIcon = mi1.Icon as Image;
                imgIcon.Visibility = Visibility.Hidden;
                mi1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

            }
            else if (pt.X < cm.Width && pt.X > 0 && pt.Y < cm.Height && pt.Y > 0)
            {
                MenuItem mi1 = cm.Items[0] as MenuItem;
                Image imgIcon = mi1.Icon as Image;
                imgIcon.Visibility = Visibility.Visible;
                mi1.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// contextmenu的loaded事件 用于根据dataGrid点时菜单项有无选中以及菜单按钮的隐藏显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            ContextMenu cmenu = sender as ContextMenu;
            DataGrid dg = cmenu.Tag as DataGrid;

            // Every item gets the same visibility, decided afresh each time the menu loads.
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                // 在data 上点击右键 
                Point contextP = Mouse.GetPosition(dg);

                // Items are collapsed when nothing is selected or the mouse is at Y 27 or less in
                // grid coordinates. Example: a right-click at Y 20 hides all items, at Y 100 with
                // a selection shows them.
                if (dg.SelectedItem == null || contextP.Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        /// <summary>
        /// 只有鼠标右击不进行选中状态改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point ptContext = Mouse.GetPosition(dg);
            //获取右击的行，然后使之选中
            DataGridRow dgrIsSelected = TreeHelper.FindPointProperty<DataGridRow>(dg, ptContext);

            if (dgrIsSelected != null)
            {
                dgrIsSelected.IsSelected = true;
            }

            //在没有项或没选中项时不弹出菜单
            if (dg.SelectedItem == null || ptContext.Y <= 40)
            {
                e.Handled = true;
            }
        }

        #region 分页处理
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="pageIndex">目标页数</param>
        private void FindData(int pageIndex, bool isExport=false)
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            //给iTargetPageIndex指定新的数据,获取哪一页数据时只需要改变这里即可
            cmSend.iTargetPageIndex = pageIndex;
            // The two display flags are set on every query, export included.
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            // Export goes through the same request with the same filters and sort, marked by this
            // flag.
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.orderByField = orderByField;   //指定排序字段
            cmSend.orderDirection = orderDirection;       //指定排序方向
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_breedSale";
            //需要几个参数，就在后面添加几个字典分别存储，其中每个字典中存储着相关信息
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("SaleNo", this.txtSaleNo.Text.Trim());
            dic.Add("customerName", this.txtCustomerName.Text.Trim());

            // The date picker texts are sent as shown, so an empty picker sends an empty string.
            dic.Add("salesDateStart", this.dpSalesDateStart.Text.Trim());
            dic.Add("salesDateEnd", this.dpSalesDateEnd.Text.Trim());
            dic.Add("dpContractStart", this.dpContractStart.Text.Trim());
            dic.Add("dpContractEnd", this.dpContractEnd.Text.Trim());
            //一个字典添加到list中，传递的参数只需要一个list
            cmSend.aryList.Add(dic);

            // Serialized after all fields and the filter dictionary are set.
            byte[] binary_data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(binary_data, true);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            // Clearing this flag makes cmbPageGoTo_SelectionChanged ignore selection changes until
            // it is set true again.
            this.isSelectClick = false;
        }


        /// <summary>
        /// 首页按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // The page counter is set before the request, whatever page was showing.
            this.iCurrent = 1;
            this.FindData(1);
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (this.iCurrent > 1)
            {

                // The pre-decrement updates iCurrent before the request. Example: on page 3 this
                // asks for page 2 and iCurrent becomes 2.
                this.FindData(--this.iCurrent);
            }
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // On the last page the click does nothing.
            if (this.iCurrent < this.iMaxPageCount)
            {
                // The pre-increment moves iCurrent forward before asking for that page.
                this.FindData(++this.iCurrent);
            }
        }

        /// <summary>
        /// 末页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps to the last known page count from any page.
            this.iCurrent = this.iMaxPageCount;
            this.FindData(this.iMaxPageCount);
        }

        /// <summary>
        /// 控制页面跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While the flag is false, selection changes in the combo box send no query.
            if (!this.isSelectClick)
            {
                return;
            }

            if (this.cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is converted to the page number with Convert.ToInt32.
                this.FindData(Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString()));
            }

        }
        #endregion


        //当失去焦点时进行验证
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Blank names and names equal to the original value stored in Tag by btEdit_Click are
            // not checked.
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
            {
                return;
            }
            ArrayList lst = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The check sends the farm code and the typed name as one dictionary to the yard
            // controller.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", txt.Text);
            lst.Add(dic);

            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", lst);
        }
        /// <summary>
        /// 用于显示加载的行数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so headers read 1, 2, 3; rows reloaded while scrolling get
            // their number again.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 保存所有验证成功后执行的操作
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // A failed check opens the overlay with a duplicate message; a successful one does
            // nothing here.
            if (isSuccess)
            {
            }
            else
            {
                this.operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        /// <summary>
        /// 执行操作后显示消息和关闭消息
        /// </summary>
        /// <param name="isOpen"></param>
        /// <param name="msg"></param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // Message, parent overlay and spans are set on every call, opening or closing; closing
            // passes an empty message by default.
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

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // Gets the row under the mouse for hover highlighting in dgFind.
            Point ptContext = e.GetPosition(dgFind);
            //获取鼠标所在的行，然后使之变色
            DataGridRow dgrIsSelected = TreeHelper.FindPointProperty<DataGridRow>(dgFind, ptContext);

            // The previous row gets its saved brush back first, so only one row is highlighted at
            // a time.
            if (this.dgrPre != null)
            {
                this.dgrPre.Background = this.scb;
            }

            if (dgrIsSelected != null)
            {
                // The row's own brush is saved before painting, so it can be restored when the
                // mouse moves on. Example: moving from row A to row B restores A's brush, saves
                // B's and paints B.
                this.scb = dgrIsSelected.Background as SolidColorBrush;
                dgrIsSelected.Background = new SolidColorBrush(App.MouseRowBackColor);
                this.dgrPre = dgrIsSelected;
            }
        }


        
        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
        }

        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // The field name comes from the path of the SelectedValue binding; a combo box without
            // one gives an empty string and matches no branch.
            Binding b = BindingOperations.GetBinding(cmb, Selector.SelectedValueProperty);
            string field = b != null ? b.Path.Path : "";


            // A cleared selection changes nothing.
            if (cmb.SelectedValue == null)
            {
                return;
            }




            // Choosing a room rebuilds the batch list; choosing a batch asks the server for its
            // live count.
            if (field == "roomNumber")
            {
                #region

                Dictionary<string, string> dicBatchNo = null;

                if (batchType == 1)
                {
                    // Keeps unsettled batches ("未结算") for the chosen room, ordered by createTime
                    // parsed with DateTime.Parse, which throws on an unparsable date. Distinct on
                    // the anonymous pairs collapses repeated batch numbers, so ToDictionary sees
                    // each key once, and each batch number is both key and display text.
                    dicBatchNo = (from c in App.dt_t_batchHistory.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                  where (c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString())
                                  select new { batchValue = c.Field<string>("batchNo"), batchName = c.Field<string>("batchNo") }).Distinct().ToDictionary(k => k.batchValue, v => v.batchName);
                }
                else
                {
                    dicBatchNo = Method.Method.getGoodsPigBatchType();
                }

                this.dgNew.resetComboxItemSource("batchNo", dicBatchNo);
                #endregion
            }
            else if (field == "batchNo")
            {
                // The request is sent on every batch selection, including one made again.
                getLiveCountFromBatchNo(cmb.SelectedValue.ToString());
            }
        }

        /// <summary>
        /// 获取农场批次猪只头数
        /// </summary>
        /// <param name="batchNo">批次号</param>
        private void getLiveCountFromBatchNo(string batchNo)
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            //调用自定义方法
            cmSend.methodName = "getLiveCountFromBatchNo";
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_commercialSales";
            //需要几个参数，就在后面添加几个字典分别存储，其中每个字典中存储着相关信息
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The farm code always comes from the first row of App.dt_PigFarm.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("batchNo", batchNo);
            //一个字典添加到list中，传递的参数只需要一个list
            cmSend.aryList.Add(dic);

            byte[] binary_data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(binary_data, true);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        /// <summary>
        /// 用于解决dg中Textbox在点击时显示光标的问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            // A TextBox in the focused cell is made read-only; cells with other content are left
            // as they are.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;

            }
        }

        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            // Looks up the cell in column 2 of the current row; only a TextBlock there gets the
            // generated number.
            DataGridCell dgc = DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);
            if (dgc.Content is TextBlock)
            {
                (dgc.Content as TextBlock).Text = "XS" + Method.Method.getSerialNumber();
                // The number is written both to the shown TextBlock and to the row's saleNo, so
                // each new row gets its own number separate from strOrderCode.
                if (e.NewItem is DataRowView) (e.NewItem as DataRowView)["saleNo"] = (dgc.Content as TextBlock).Text;

            }
        }

        /// <summary>
        /// 检查当前行的数量是否大于零
        /// </summary>
        /// <returns></returns>
        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {

            // An empty, non-numeric, zero or negative pigCount is rejected.
            string breedSows = this.dgNew.getCellValueFromBindField("pigCount",false);
            // Reads pigCount from dgNew's current row as text before parsing.
            int iBreedSows;
            if (!int.TryParse(breedSows, out iBreedSows) || iBreedSows <= 0)
            {
                MessageBox.Show("数量（头）必须大于零！");
                return false;
            }

            return true;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export always starts from page 1 with the current filters and sort.
            FindData(1,true);
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //使用自定义排序规则
            e.Handled = true;
            // Setting Handled stops the grid from sorting locally; the server returns page 1 in
            // the requested order instead.
            orderDirection = this.orderSortColumnDirection;
            // The sort field is the column's binding path, not its header text.
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1, false);
            // The flip happens after the request, so the next click, on any column, uses the
            // opposite direction.
            if (orderSortColumnDirection.Equals("desc"))
            {
                orderSortColumnDirection="asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }
        }

        /// <summary>
        /// 计算销售总数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {

            DataGridCell cell = sender as DataGridCell;
            // Only the seven breed count columns trigger a recount; leaving any other cell changes
            // nothing.
            if (cell.Column.Header.ToString() == "杜洛克公猪" ||
                cell.Column.Header.ToString() == "杜洛克母猪" ||
                cell.Column.Header.ToString() == "长白公猪" ||
                cell.Column.Header.ToString() == "长白母猪" ||
                cell.Column.Header.ToString() == "大白公猪" ||
                cell.Column.Header.ToString() == "大白母猪" ||
                cell.Column.Header.ToString() == "父母代母猪")
            {
                // All seven counts are read from dgNew's current row by bound field name.
                string strDCount = dgNew.getCellValueFromBindField("dBoarsCount",false);
                string strDSCount = dgNew.getCellValueFromBindField("dSowsCount", false);
                string strLCount = dgNew.getCellValueFromBindField("lBoarsCount", false);
                string strLsCount = dgNew.getCellValueFromBindField("lSowsCount", false);
                string strYCount = dgNew.getCellValueFromBindField("yBoarsCount", false);
                string strYfCount = dgNew.getCellValueFromBindField("ySowsCount", false);
                string strFCount = dgNew.getCellValueFromBindField("f1Count", false);

                int dCount = 0;
                int dsCount=0;
                int lCount = 0;
                int lsCount=0;
                int yCount = 0;
                int yfCount=0;
                int fCount = 0;

                // Checks run in a fixed order and the first unparsable count stops with a message
                // naming that breed; the total is then not written. An empty cell fails here,
                // which the "0" defaults set in Page_Loaded avoid for fresh rows.
                if (!int.TryParse(strDCount,out dCount))
                {
                    MessageBox.Show("杜洛克公猪数量不正确");
                    return;
                }
                else if (!int.TryParse(strDSCount,out dsCount))
                {
                    MessageBox.Show("杜洛克母猪数量不正确");
                    return;
                }
                else if (!int.TryParse(strLCount, out lCount))
                {
                    MessageBox.Show("长白公猪数量不正确");
                    return;
                }

                else if (!int.TryParse(strLsCount, out lsCount))
                {
                    MessageBox.Show("长白母猪数量不正确");
                    return;
                }
                else if (!int.TryParse(strYCount, out yCount))
                {
                    MessageBox.Show("大白公猪数量不正确");
                    return;
                }
                else if (!int.TryParse(strYfCount, out yfCount))
                {
                    MessageBox.Show("大白母猪数量不正确");
                    return;
                }
                else if (!int.TryParse(strFCount, out fCount))
                {
                    MessageBox.Show("父母代母猪数量不正确");
                    return;
                }
                else
                {
                    // When dgNew has no current item, the cell that lost focus is made current so
                    // CurrentItem is its row.
                    if (dgNew.CurrentItem==null)
                    {
                        dgNew.CurrentCell = new DataGridCellInfo(cell);
                    }
                    // The total is the plain sum of the seven counts. Example: 2, 3, 0, 0, 1, 0
                    // and 4 give "10".
                    string strTotalCount = (dCount + dsCount + lCount + lsCount + yCount + yfCount + fCount).ToString();
                    // The total is written both to the on-screen cell in column 14 and to the
                    // row's totalCount field, keeping display and data in step.
                    new CtrlsOper().SetDataGridCellText(this.dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 14, strTotalCount);
                    ((DataRowView)dgNew.CurrentItem)["totalCount"] = strTotalCount;
                }
            }

            
        }
    }
}
