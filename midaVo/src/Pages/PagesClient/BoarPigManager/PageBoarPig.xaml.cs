/*
 * Drives a two-panel WPF page for boar records: dgFind shows server query results page by page,
 * and dgNew collects new rows for a batch insert. Every request is a ClassMsg serialized and sent
 * through App.tcpClient. Server replies arrive through the Reivce* methods, which queue them onto
 * the page's dispatcher and hand the page to a fresh C_t_boarPig controller. Saving happens in two
 * steps: actionAllCellToServer sends the ear tags for a duplicate check with OperMode set to
 * Insert, then exeAllCheckSuccessOper either calls save or reports the duplicates. Error cells are
 * tracked in dicCellErr, and that state is shared by the local checks, the server checks and the
 * save gate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DataModule.Model.Client.BoarPigManager;
using DataModule;
using System.Data;
using midaVo.CustomControl;

namespace midaVo.Pages.PagesClient.BoarPigManager {
    /// <summary>
    /// PageBoarPig.xaml 的交互逻辑
    /// </summary>
    public partial class PageBoarPig : Page,InterNetMessage {

        #region  -- DataGrid格式 --

            /// <summary>
            /// Set only in dgNew_CellEditEnding, to the cell whose value was most recently sent for
            /// a server repeat check; it is public so it can be read from outside the page.
            /// </summary>
            public DataGridCell dgCurChkCell = null;
        #endregion

        /// <summary>
        /// The five delegate types share one signature; each backs one of the handler fields below
        /// that Dispatcher.BeginInvoke receives.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);


        #region  -- 方法声明 --
        /// <summary>
        /// Assigned once in the constructor to the matching handler methods, so the Reivce* methods
        /// always dispatch to Select, Insert, Edit, Delete or CheckRepeat.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        #endregion
        /// <summary>
        /// Tracks the current phase. It is None after entering input mode, after each cell edit and
        /// after save; Insert during the batch duplicate check; Edit while the edit window is open.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;
        //错误单元
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        //本地重复查看
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Schema-only table built from the M_t_boarPig model and bound to dgFind; its farmCode
        /// column defaults to the first farm's code.
        /// </summary>
        public System.Data.DataTable dtSourceFind;
        /// <summary>
        /// A separate copy of dtSourceFind's schema, including the farmCode default, bound to dgNew
        /// so entered rows never mix with query results.
        /// </summary>
        public System.Data.DataTable dtSourceNew;
        /// <summary>
        /// Holds "dgFind" or "dgNew" to match whichever panel is visible.
        /// </summary>
        public string curDataGrid;
        //用于判断是否是点击查询按钮
        public bool isSelectClick = true;
        //最大页数
        public int iMaxPageCount = 1;
        //当前页
        public int iCurrent = 1;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource3 = new Dictionary<string, string>();

        //获得移动的焦点Dgr;
        private DataGridRow dgrPre = null;
        //记录修改的dagRow的Background;
        private SolidColorBrush scb = null;

        /// <summary>
        /// Order matters: index 0 breed, 1 breeds, 2 pigStatus, 3 roomNumber, which pairs by
        /// position with the column lists passed to dgNew in Page_Loaded; refreshComboBoxSource
        /// replaces index 3.
        /// </summary>
        private List<Dictionary<string, string>> lstComboxItemSource = new List<Dictionary<string, string>>();
        //当前查询字段的名字
        private string orderByField = "";
        //当前查询方向
        private string orderDirection = "desc";
        //当前查询下一个请求的查询方向
        private string orderSortColumnDirection = "desc";
        //要进行重复检测的列名集合
        List<string> lstRepeatCheck;
        //声明可选列数
        private int clnCount;
        /// <summary>
        /// Together with clnCount, read from the Grid.Column and Grid.Row values of the page's root
        /// Grid, then reused as the column and row spans of the spBG overlay, the edit window and
        /// the message box.
        /// </summary>
        private int rowCount;
        //验证错误的行列集合
        public List<int[]> lstIntErr = null;
        /// <summary>
        /// Binds the dispatch delegates before any server reply can be routed to this page.
        /// </summary>
        public PageBoarPig() {
            InitializeComponent();
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }

        #region  -- 接受服务器数据 --

        /// <summary>
        /// Each Reivce* method returns as soon as the work is queued; BeginInvoke runs the handler
        /// later on the page's dispatcher thread, where it can touch controls.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv) {
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public void ReivceInsert(ClassMsg cmRecv) {
            Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        public void ReivceEdit(ClassMsg cmRecv) {
            Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        public void ReivceDelete(ClassMsg cmRecv) {
            Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        public void ReivceCheckRepeat(ClassMsg cmRecv) {
            Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        #endregion
        #region  -- 处理服务器已处理数据 --
        /// <summary>
        /// Each handler creates a new controller and passes it the page, so all result processing
        /// reads and writes this page's public members.
        /// </summary>
        public void Select(ClassMsg cmRecv) {
            new midaVo.Control.Client.BoarPigManager.C_t_boarPig().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv) {
            new midaVo.Control.Client.BoarPigManager.C_t_boarPig().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv) {
            new midaVo.Control.Client.BoarPigManager.C_t_boarPig().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv) {
            new midaVo.Control.Client.BoarPigManager.C_t_boarPig().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv) {
            new midaVo.Control.Client.BoarPigManager.C_t_boarPig().CheckRepeat(this, cmRecv);
        }
        #endregion
        #region  -- 初始化 --
        /// <summary>
        /// 页面加载时初始化数据源、下拉框及新数据区设置
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e) {
            // If App.addSourceToDic returns false, none of the grid, table or combo setup below
            // runs; only the maximize call and the span reads at the end still happen.
            if(App.addSourceToDic(this, false) == false) {

            }else {
                // The context menu with edit and delete entries is attached to dgFind only when
                // App.contextMenuPower returns true.
                if(App.contextMenuPower(this) == true) {
                    LoadContextMenu(dgFind);
                }
                dgNew.sourceClassName = this.GetType().Name;

                // These are column headers, not field names. actionAllCellToServer looks each
                // repeat-check header up among dgNew's columns and takes the first match, so each
                // entry must equal a real header.
                List<string> lstInputColumn = new List<string> { "耳号", "品种", "品系", "阶段", "栋舍", "入场日期" };
                //重复性验证必需从input表头中选出来
                lstRepeatCheck = new List<string> { "耳号" };

                // Clone copies only the schema, so the table starts empty. Setting the default
                // means every new row in either grid starts with the first farm's code.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_boarPig()).Clone();
                //farmCode默认为养猪场集合表集合第一行的猪场编号
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copy rather than sharing the table gives dgNew its own rows; at this point there
                // are none to copy.
                dtSourceNew = dtSourceFind.Copy();

                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                //初始化 ComboBox
                Dictionary<string, string> dicBreed = midaVo.Method.Method.GetAllValueFromType("品种", false, true);

                lstComboxItemSource.Add(dicBreed);
                cmbBreed.ItemsSource = midaVo.Method.Method.GetAllValueFromType("品种", false, true);
                cmbBreed.DisplayMemberPath = "Value";
                cmbBreed.SelectedValuePath = "Key";


                Dictionary<string, string> Breedss = midaVo.Method.Method.GetAllValueFromType("品系", false, true);
                lstComboxItemSource.Add(Breedss);
                cmbBreeds.ItemsSource = midaVo.Method.Method.GetAllValueFromType("品系", false, true);
                cmbBreeds.DisplayMemberPath = "Value";
                cmbBreeds.SelectedValuePath = "Key";

                Dictionary<string, string> pigStatus = midaVo.Method.Method.GetAllValueFromType("公猪阶段", false, true);
                lstComboxItemSource.Add(pigStatus);
                cmbPigStatus.ItemsSource = midaVo.Method.Method.GetAllValueFromType("公猪阶段", false, true);
                cmbPigStatus.DisplayMemberPath = "Value";
                cmbPigStatus.SelectedValuePath = "Key";

                // The empty key lets the query skip the mark filter. SelectedIndex 1 selects the
                // second entry added, key "1", so FindData sends mark=1 until the user changes it.
                Dictionary<string, string> dicMark = new Dictionary<string, string>();
                dicMark.Add("", "");
                dicMark.Add("1", "是");
                dicMark.Add("0", "否");
                cmbMark.ItemsSource = dicMark;
                cmbMark.DisplayMemberPath = "Value";
                cmbMark.SelectedValuePath = "Key";
                cmbMark.SelectedIndex = 1;

                // The yard list for the "gz" type feeds both the dgNew roomNumber column (slot 3)
                // and the query combo.
                Dictionary<string, string> dicRoomNumber = midaVo.Method.Method.getYardNameFromType(new List<string> { "gz" }, false);
                lstComboxItemSource.Add(dicRoomNumber);
                cmbRoomNumber.ItemsSource = dicRoomNumber;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";

                //设置combox源绑定
                dgNew.setLstCmbCln(new List<string> { "品种", "品系", "阶段", "栋舍" });
                dgNew.setLstCmbClnBind(new List<string> { "breed", "breeds", "pigStatus", "roomNumber" });
                dgNew.setComboxItemSource(lstComboxItemSource);
                //新数据Grid设置验证重复列属性和必录列属性,设置日期选择绑定，设置要转成大写的列
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstInputColumn);
                dgNew.setLstDateClnBind(new List<string> { "birthDate", "intoDate" });
                dgNew.setToUperColumn(new List<string> { "耳号", "耳缺号" });
            }
            // Runs whether or not initialization succeeded; the span values must be read before
            // any overlay is opened.
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);

        }





        #endregion

        /// <summary>
        /// 环境变化时，刷新栋舍信息
        /// </summary>
        public void refreshComboBoxSource() {
            // Does nothing unless dgNew has a current item; otherwise it reloads the yard list and
            // pushes it to the roomNumber column.
            if(dgNew.Items.CurrentPosition < 0) {
                //没有选择任何行
            } else {
                Dictionary<string, string> dicRoomNumber = midaVo.Method.Method.getYardNameFromType(new List<string> { "gz" }, false);

                dgNew.resetComboxItemSource("roomNumber", dicRoomNumber, -1);

                // The shared list is updated too, so a later full setComboxItemSource call does
                // not restore the old yards.
                lstComboxItemSource[3] = dicRoomNumber;
                dgNew.setComboxItemSource(lstComboxItemSource);
            }
        }

        /// <summary>
        /// 录入按钮事件，切换到tbNew；如果已保存，应该切换回来。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e) {
            // The button's caption decides the direction: "录入" switches to input mode, and any
            // other caption returns to the query panel. Returning does not clear dtSourceNew, so
            // entered rows survive the round trip.
            if(btnNew.Content.ToString() == "录入") {
                curDataGrid = "dgNew";

                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";

                OperMode = DataOperMode.None;
                // Rebinds dgNew to dtSourceNew each time input mode opens.
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            } else {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }

        }

        /// <summary>
        /// 批量导入
        /// </summary>
        private void importData() {
            // Clears dgNew's rows, then loads tab-separated lines from data.txt in the working
            // directory; OpenOrCreate creates an empty file if none exists, and the loop then ends
            // at once.
            Method.Method.removeTableAllRow(dtSourceNew);

            System.IO.FileStream file = new System.IO.FileStream("data.txt", System.IO.FileMode.OpenOrCreate);
            System.IO.StreamReader sr = new System.IO.StreamReader(file);
            string stringLine = sr.ReadLine();
            // Reading stops at end of file or at the first empty line, so later lines are ignored.
            while(stringLine != null && stringLine != "") {
                string[] dataColumn = stringLine.Split('\t');

                // A line whose first field is empty also ends the import, not just that line.
                if(dataColumn[0] == "") {
                    break;
                }

                // Fields map by position 0 to 14, so each line needs at least 15 tab-separated
                // values; a shorter line throws IndexOutOfRangeException. Example: "F01\tA12\t..."
                // sets farmCode F01 and earCode A12.
                DataRow dr = dtSourceNew.NewRow();
                dr["farmCode"] = dataColumn[0];
                dr["earCode"] = dataColumn[1];
                dr["earGapCode"] = dataColumn[2];
                dr["breed"] = dataColumn[3];
                dr["breeds"] = dataColumn[4];
                dr["roomNumber"] = dataColumn[5];
                dr["birthDate"] = dataColumn[6];
                dr["intoDate"] = dataColumn[7];
                dr["mark"] = dataColumn[8];
                dr["creator"] = dataColumn[9];
                dr["createTime"] = dataColumn[10];
                dr["updateBy"] = dataColumn[11];
                dr["updateTime"] = dataColumn[12];
                dr["pigStatus"] = dataColumn[13];
                dr["departureDate"] = dataColumn[14];

                dtSourceNew.Rows.Add(dr);
                //must have this statement
                stringLine = sr.ReadLine();

            }
            sr.Dispose();
            file.Dispose();

        }

        #region 查询按钮响应事件；查询相关方法

        /// <summary>
        /// Forces the query panel, clears any header sort and asks for page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e) {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";
            initOrderFieldAndOrderDirection();
            FindData(1);
        }

        /// <summary>
        /// An empty field means the server gets no sort column; both directions go back to desc, so
        /// the next header click starts descending.
        /// </summary>
        private void initOrderFieldAndOrderDirection() {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        #endregion

        #region \\保存按钮响应事件
        /// <summary>
        /// Local checks must pass first; the actual save only happens after the server's duplicate
        /// check, through exeAllCheckSuccessOper and save.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e) {
            //保存前做检查工作
            if(checkLocalErr() == false) {
                //数据验证存在错误
                return;
            }

            OperMode = DataOperMode.Insert;
            actionAllCellToServer();
        }

        #endregion

        #region \\更新弹出框关闭按钮及更新按钮逻辑
        /// <summary>
        /// Only hides the overlay and edit window; values typed there are not sent.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e) {

            finishEdit();
        }

        /// <summary>
        /// A non-null Tag on the clicked button is treated as a flagged duplicate, and nothing is
        /// sent.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e) {
            ToggleButton tb = sender as ToggleButton;
            if(tb.Tag != null) {
                //有重复
                MessageBox.Show("名称有重复！");
            } else {
                // Sends EditData with the id stored on bdEditWindow.Tag by btEdit_Click. The mark
                // is sent as bool.ToString, "True" or "False".
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.EditData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
                Dictionary<string, string> ht = new Dictionary<string, string>();
                ht.Add("id", bdEditWindow.Tag.ToString());
                ht.Add("name", txtName.Text.Trim());
                ht.Add("capacity", txtCapacity.Text.Trim());
                ht.Add("manager", txtManager.Text.Trim());
                ht.Add("mark", chkMark.IsChecked.Value.ToString());
                cm.aryList.Add(ht);
                byte[] b_Send = DataModule.Method.Method.GetBinaryFormatData(cm);
                try {
                    App.tcpClient.Send(b_Send, true);
                } catch(Exception err) {
                    MessageBox.Show(err.Message);
                }
            }
        }
        #endregion
        #region \\编辑，删除按钮响应事件
        /// <summary>
        /// Relies on dgFind having a selected row; dgFind_ContextMenuOpening cancels the menu when
        /// there is none.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e) {
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            if(MessageBox.Show("确定删除耳号 " + dr["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes) {
                MenuItem mi = sender as MenuItem;
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.DeleteData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig";
                // Only the row id is sent; the confirmation text says all data tied to that ear
                // tag will be removed.
                cm.aryList.Add(dr["id"].ToString());
                byte[] b_Send = DataModule.Method.Method.GetBinaryFormatData(cm);
                try {
                    App.tcpClient.Send(b_Send, true);
                } catch(Exception err) {
                    MessageBox.Show(err.Message);
                }
            }

        }

        /// <summary>
        /// Fills the edit window from the selected dgFind row and shows it over a black background
        /// that spans the page grid.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e) {
            OperMode = DataOperMode.Edit;
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            /*使用dr全部的列名新建DataTable，这样为DataTable导入新行时，将使用原DataTable的列名*/
            DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();

            // ImportRow adds a copy to dtEdit, so filling the window never changes dgFind's table.
            dtEdit.ImportRow(dr);

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, this.clnCount);
            Grid.SetRowSpan(spBG, this.rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdEditWindow, this.clnCount);
            Grid.SetRowSpan(bdEditWindow, this.rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            // The id stored here is what btnUpdate_Click sends. txtName.Tag keeps the original
            // name so txtName_LostFocus can skip an unchanged name.
            bdEditWindow.Tag = dtEdit.Rows[0]["id"].ToString();
            txtName.Text = dtEdit.Rows[0]["name"].ToString();
            txtName.Tag = dtEdit.Rows[0]["name"].ToString();
            txtType.Text = dtEdit.Rows[0]["yardType"].ToString();
            txtNumber.Text = dtEdit.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dtEdit.Rows[0]["capacity"].ToString();
            txtManager.Text = dtEdit.Rows[0]["manager"].ToString();
            // The checkbox is checked only when mark reads exactly "启用".
            chkMark.IsChecked = dtEdit.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }
        #endregion

        #region 保存方法
        /// <summary>
        /// Any entry in dicCellErr blocks saving, whether a local check or a server result flagged
        /// it. checkAllData must return "" for saving to go on; any other value is shown as the
        /// required field's name.
        /// </summary>
        private bool checkLocalErr() {
            //存在本地重复项
            if(dicCellErr.Count != 0) {
                MessageBox.Show("耳号不能重复！");
                return false;
            }

            string strIsNull = dgNew.checkAllData();
            if(strIsNull != "") {
                MessageBox.Show("\"" + strIsNull + "\"是必填项！");
                return false;
            }

            return true;
        }
        /// <summary>
        /// 将新数据区的数据全部提交到服务器进行数据检测，并检测列表中是否有重复数数据。
        /// </summary>
        public void actionAllCellToServer() {
            // With no rows, the batch check is abandoned: the phase resets and row adding is
            // re-enabled.
            if(dtSourceNew.Rows.Count == 0) {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            System.Collections.ArrayList aryParameter = new System.Collections.ArrayList();
            List<int> lstClnInt = new List<int>();

            for(int i = 0; i < lstRepeatCheck.Count; i++) {
                // Converts each repeat-check header to that column's DisplayIndex, which is then
                // used both as the cell's column coordinate and as an index into dgNew.Columns. A
                // header with no match throws on [0].
                lstClnInt.Add(dgNew.Columns.Where(c => (c.Header.ToString() == lstRepeatCheck[i])).Select<DataGridColumn, int>(c => c.DisplayIndex).ToList()[0]);
            }

            // dicRoute holds one "farmCode" entry plus one entry per row. Each row entry is keyed
            // by a list of {row, column} pairs and maps field names to values. Example: if the ear
            // tag column is at display index 2, row 2 becomes key [[2,2]] with value {"earCode":
            // that row's tag}.
            Dictionary<object, object> dicRoute = new Dictionary<object, object>();
            dicRoute.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            // Every row contributes one entry, so with 3 rows and one repeat column dicRoute holds
            // farmCode plus 3 row keys.
            for(int iRow = 0; iRow < dtSourceNew.Rows.Count; iRow++) {
                List<int[]> lstSameRowCellInt = new List<int[]>();

                Dictionary<string, string> dicFieldValue = new Dictionary<string, string>();
                for(int i = 0; i < lstClnInt.Count; i++) {
                    int[] arrRecInt = { iRow, lstClnInt[i] };
                    lstSameRowCellInt.Add(arrRecInt);
                    // A repeat column that is not a text column aborts the whole request before
                    // anything is sent.
                    if( !(dgNew.Columns[lstClnInt[i]] is DataGridTextColumn) ) {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }

                    string strField = ((dgNew.Columns[lstClnInt[i]] as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                    dicFieldValue.Add(strField, dtSourceNew.Rows[iRow][strField].ToString());
                }
                dicRoute.Add(lstSameRowCellInt, dicFieldValue);
            }

            // The second element is the literal "batch". save() instead sends the table itself as
            // the only aryList element, so the two InsertData messages differ in aryList shape.
            aryParameter.Add(dicRoute);
            aryParameter.Add("batch");

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig";
            cm.aryList = aryParameter;

            // The whole entry table also travels in cm.tables along with the per-cell check data.
            cm.tables.Add(dtSourceNew);
            byte[] b_Send = DataModule.Method.Method.GetBinaryFormatData(cm);
            try {
                App.tcpClient.Send(b_Send, true);
            } catch(Exception err) {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// 所有数据检测通过后，提交到服务器进行保存.
        /// </summary>
        public void save() {
            // Called only after a successful check; OperMode goes back to None as the check phase
            // ends.
            OperMode = DataOperMode.None;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig";
            cm.aryList.Add(dtSourceNew);
            byte[] b_Send = DataModule.Method.Method.GetBinaryFormatData(cm);
            try {
                App.tcpClient.Send(b_Send, true);
            } catch(Exception err) {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// 将指定的行列标记为错误状态
        /// </summary>
        /// <param name="lstInt"></param>
        public void batchSetCellErr(List<int[]> lstInt) {
            // Each pair is [row, column] in dgNew. The matching cell is marked as a
            // server-reported error, so it stays marked until a server result clears it.
            for(int i = 0; i < lstInt.Count; i++) {
                int[] arrInt = lstInt[i];
                DataGridCell dgc = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, arrInt[0], arrInt[1]);
                actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// 重复检测方法。
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr"></param>
        /// <param name="isFromServerRltExc"></param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false) {
            // Collects the existing dicCellErr entry for this cell, if any. Cells compare by
            // reference, so the result has zero or one entry.
            Dictionary<object, string> dgcTarg = (from c in dicCellErr where (c.Key as DataGridCell).Equals(dgc) == true select c).ToDictionary(k => k.Key, v => v.Value);

            // Marking an error makes dgNew report repeatCheckOk false and draws a red border. The
            // Tag records that the mark came from a server result.
            if(isErr) {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if(isFromServerRltExc) {
                    dgc.Tag = "FromServerRltExc";
                }

                // Added only when absent, because Dictionary.Add throws on a duplicate key.
                if(dgcTarg.Count == 0) {
                    dicCellErr.Add(dgc, "Err");
                }


            } else {

                // Clearing removes the first matching [row, column] pair from lstIntErr, found by
                // comparing the cell's own coordinates.
                if(lstIntErr != null) {
                    int[] arrInt = new midaVo.Method.CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for(int i = 0; i < lstIntErr.Count; i++) {
                        if(App.compareArr(lstIntErr[i], arrInt)) {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if(dgcTarg.Count != 0) {
                    // A server-side clear keeps the mark when a local duplicate record still
                    // covers this cell. The test is any recorded dictionary that has the field as
                    // a key and this row index among its values. Example: rows 1 and 3 share an
                    // ear tag, and the server clears row 3; a record containing earCode and 3
                    // keeps it red.
                    if(isFromServerRltExc) {
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;

                        var qReRowIndex = from c in lstLocalRepeatDicFieldRowIndex
                                          where c.ContainsKey(field) && c.ContainsValue(iRowIndex)
                                          select c;
                        if(qReRowIndex.Count() == 0) {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    } else {
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }
                }

                // repeatCheckOk becomes true only once no error cells remain.
                if(dicCellErr.Count == 0) {
                    dgNew.repeatCheckOk = true;
                }

            }
        }

        /// <summary>
        /// 每个单元编辑结束后，立即对数据进行验证。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e) {
            // Runs before the new value is committed, so the text comes from the editing TextBox
            // rather than from dtSourceNew.
            OperMode = DataOperMode.None;

            if(lstRepeatCheck.IndexOf(e.Column.Header.ToString()) != -1) {
                if( !(e.Column is DataGridTextColumn) ) {
                    MessageBox.Show("要检测的列类型错误！");
                    return;
                }

                string strField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;

                DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
                string strText = (e.EditingElement as TextBox).Text;
                // Blank or all-space input skips both the local and the server checks.
                if(strText.Replace(" ", "") == "") {
                    return;
                }
                dgCurChkCell = dgc;
                // App.localRepeatCheck receives dicCellErr and the local duplicate list by ref and
                // may update both. Its failure only clears repeatCheckOk; the server check below
                // is still sent.
                if(App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex) == false) {
                    dgNew.repeatCheckOk = false;
                }
                //此列需要检测重复性
                System.Collections.ArrayList aryParameter = new System.Collections.ArrayList();
                Dictionary<string, string> dicFieldValue = new Dictionary<string, string>();
                // The server check is scoped to the first farm and carries just the edited field
                // and value, for example earCode=A12.
                dicFieldValue.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dicFieldValue.Add(strField, strText);
                aryParameter.Add(dicFieldValue);

                App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig", aryParameter);
            }
        }

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e) {
            // NamedObject is the type of the grid's new-item placeholder row, which has no data to
            // recheck.
            if(e.Row.Item.GetType().Name == "NamedObject") {
                return;
            }

            // Finds the first error cell belonging to the departing row and reruns the local check
            // on it; only that one cell is rechecked.
            for(int i = 0; i < dicCellErr.Count; i++) {
                DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if(dgci.Item == e.Row.Item) {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }

            if(dicCellErr.Count == 0) {
                dgNew.repeatCheckOk = true;
            }
        }
        #endregion

        #region 关闭编辑窗口


        /// <summary>
        /// Hides both layers of the edit window; also the close button's only action.
        /// </summary>
        public void finishEdit() {
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region  -- DataGrid ContextMenu菜单效果方法 --


        /// <summary>
        /// 动态添加ContextMenu并加载到DataGrid
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid) {
            // The menu's Tag holds the grid so cm_Loaded can find it again. Only the delete item
            // is added to Items here.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);

            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);
            #region 编辑
            MenuItem mi2 = new MenuItem();
            mi2.Header = "编辑";
            mi2.FontSize = 15;
            Image img = new Image();
            img.Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative));
            mi2.Icon = img;
            mi2.Click += new RoutedEventHandler(btEdit_Click);
            #endregion

            #region 删除
            MenuItem mi = new MenuItem();
            mi.Header = "删除";
            mi.FontSize = 15;
            img = new Image();
            img.Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative));
            mi.Icon = img;
            mi.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(mi);
            #endregion
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        #region Menu移入移出时效果


        /// <summary>
        /// Only the first menu item is restyled: outside the menu bounds its icon is hidden and it
        /// gets the out-of-menu color; inside, the icon shows. A point exactly on an edge (0 or
        /// equal to Width or Height) matches neither branch and changes nothing.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e) {
            ContextMenu cm = sender as ContextMenu;

            Point p = Mouse.GetPosition(cm);
            if((p.X > cm.Width) || (p.X < 0) || (p.Y > cm.Height) || (p.Y < 0)) {
                //用在移出菜单状态
                MenuItem mi = cm.Items[0] as MenuItem;
                Image ig = mi.Icon as Image;
                ig.Visibility = Visibility.Collapsed;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            } else if((p.X < cm.Width) && (p.X > 0) && (p.Y < cm.Height) && (p.Y > 0)) {
                #region 用于移入菜单状态
                MenuItem mi = cm.Items[0] as MenuItem;
                Image ig = mi.Icon as Image;
                ig.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// Re-evaluated on every load: each item is hidden when nothing is selected or the mouse is
        /// within the grid's top 27 pixels.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e) {

            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;

            for(int i = 0; i < dataGrid.ContextMenu.Items.Count; i++) {
                MenuItem mi = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point point = Mouse.GetPosition(dataGrid);
                if(dataGrid.SelectedItem == null || point.Y <= 27) {
                    mi.Visibility = Visibility.Collapsed;
                } else {
                    mi.Visibility = Visibility.Visible;
                }
            }

        }


        #region dgFind鼠标右击事件
        /// <summary>
        /// Selects the row under the pointer first, so a right-click on a row acts on that row.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
            DataGrid dg = sender as DataGrid;
            Point point = Mouse.GetPosition(dg);
            DataGridRow dataGridRow = TreeHelper.FindPointProperty<DataGridRow>(dg, point);
            DataGridRow tagRow = dataGridRow as DataGridRow;
            if(tagRow != null) {
                tagRow.IsSelected = true;
            }
            // Setting Handled cancels the menu when nothing is selected or the pointer is within
            // 40 pixels of the grid's top.
            if(dg.SelectedItem == null || point.Y <= 40) {
                e.Handled = true;
                return;
            }
        }
        #endregion
        #endregion

        #region  -- 查询 --
        /// <summary>
        /// Builds one SelectData request carrying page index, export flag and current sort; the
        /// same path serves paging, sorting and export.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false) {

            DataModule.ClassMsg cm = new ClassMsg();
            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport;
            cm.isManualQuery = true;
            cm.orderByField = this.orderByField;
            cm.orderDirection = this.orderDirection;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig";

            //添加查询参数
            Dictionary<string, string> htSearch = new Dictionary<string, string>();
            // farmCode, earCode and earGapCode are always sent, even when empty; each combo filter
            // is added only when it has a selected value, so cmbMark's "" entry sends an empty
            // mark.
            htSearch.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            htSearch.Add("earCode", txtEarCode.Text.Trim());
            htSearch.Add("earGapCode", cmEarGapCode.Text);

            if(cmbBreed.SelectedValue != null) {
                htSearch.Add("breed", cmbBreed.SelectedValue.ToString());
            }
            if(cmbBreeds.SelectedValue != null) {
                htSearch.Add("breeds", cmbBreeds.SelectedValue.ToString());
            }
            if(cmbMark.SelectedValue != null) {
                htSearch.Add("mark", cmbMark.SelectedValue.ToString());
            }
            if(cmbPigStatus.SelectedValue != null) {
                htSearch.Add("pigStatus", cmbPigStatus.SelectedValue.ToString());
            }
            if(cmbRoomNumber.SelectedValue != null) {
                htSearch.Add("roomNumber", cmbRoomNumber.SelectedValue.ToString());
            }
            cm.aryList.Add(htSearch);


            byte[] b_Send = DataModule.Method.Method.GetBinaryFormatData(cm);
            try {
                App.tcpClient.Send(b_Send, true);
            } catch(Exception err) {
                MessageBox.Show(err.Message);
            }
            // While false, cmbPageGoTo_SelectionChanged ignores selection changes, so filling the
            // page list in response does not trigger another query.
            isSelectClick = false;
        }
        #endregion
        #region  -- 翻页按钮事件 --

        /// <summary>
        /// Paging keeps iCurrent within 1..iMaxPageCount. Prefix ++ and -- update it before the
        /// request, so with iCurrent 2 and 5 pages, Next requests page 3.
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e) {
            iCurrent = 1;
            FindData(1);
        }
        private void btnPre_Click(object sender, RoutedEventArgs e) {
            if(iCurrent > 1) {
                FindData(--iCurrent);
            }
        }
        private void btnNext_Click(object sender, RoutedEventArgs e) {
            if(iCurrent < iMaxPageCount) {
                FindData(++iCurrent);
            }
        }
        private void btnLast_Click(object sender, RoutedEventArgs e) {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        /// <summary>
        /// Page numbers are read as text and converted with Convert.ToInt32; iCurrent is not
        /// changed here.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(isSelectClick == false) {
                return;
            }

            if(cmbPageGoTo.SelectedItem != null) {
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }

        }
        #endregion


        /// <summary>
        /// Skips blank input and a name equal to the original stored in Tag; any other value is
        /// sent for a server repeat check on name.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e) {
            TextBox tb = sender as TextBox;
            if(tb.Text.Replace(" ", "") == "" || tb.Text == tb.Tag.ToString()) {
                return;
            }
            System.Collections.ArrayList aryParameter = new System.Collections.ArrayList();

            Dictionary<string, string> htItem = new Dictionary<string, string>();
            htItem.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            htItem.Add("name", tb.Text);
            aryParameter.Add(htItem);

            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig", aryParameter);
        }

        #region  序列号为datagrid1添加序列
        /// <summary>
        /// GetIndex is zero-based and counts within the loaded items, so each page's rows are
        /// numbered from 1.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e) {
            //为查询结果表添加序列号

            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        /// <summary>
        /// Both branches open the page message box; only success goes on to save.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess) {
            if(isSuccess) {
                operMessageBox(true, "验证已通过，正在保存...");
                save();
            } else {
                //重复检测失败，相应错误控件将引入错误数据。
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }




        /// <summary>
        /// 信息提示窗控制
        /// </summary>
        /// <param name="isOpen"></param>
        /// <param name="msg"></param>
        public void operMessageBox(bool isOpen, string msg = "") {
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = this.spBG;
            bdMessageBox.clnCount = this.clnCount;
            bdMessageBox.rowCount = this.rowCount;
            if(isOpen) {
                bdMessageBox.openMessageBox();
            } else {
                bdMessageBox.closeMessageBox();
            }
        }

        /// <summary>
        /// 高亮当前鼠标所在行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_MouseMove(object sender, MouseEventArgs e) {
            // Each move first restores the previously highlighted row, then saves the current
            // row's brush and paints it. On the same row twice, the restore runs first, so scb
            // again holds the true original rather than the highlight.
            Point point = e.GetPosition(dgFind);
            DataGridRow dataGridRow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
            DataGridRow dgrCur = dataGridRow as DataGridRow;

            if(dgrPre != null) {
                dgrPre.Background = scb;
            }

            if(dataGridRow != null) {
                scb = dgrCur.Background as SolidColorBrush;
                dgrCur.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrCur;
            }
        }

        /// <summary>
        /// Content that is a TextBox is made read-only whenever its cell gets focus.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e) {
            DataGridCell dgC = sender as DataGridCell;
            if(dgC.Content is TextBox) {
                (dgC.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Export reuses the query with page 1, the current filters and sort, and isExport set.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e) {
            FindData(1, true);
        }

        /// <summary>
        /// Sorting is done by the server: the clicked column's bound field becomes orderByField and
        /// page 1 is requested.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e) {

            //拒绝WPF执行根据列类型实施默认的排序行为
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
            FindData(1);
            // The pending direction flips after every click and is shared across columns. The
            // first click sends desc, and the next click on any column sends asc.
            if(orderSortColumnDirection == "desc") {
                orderSortColumnDirection = "asc";
            } else {
                orderSortColumnDirection = "desc";
            }
        }
    }
}
