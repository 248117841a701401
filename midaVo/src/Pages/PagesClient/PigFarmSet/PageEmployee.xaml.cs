/*
 * Manages employee records for the current pig farm: a query grid (dgFind) with paging,
 * server-side sorting and export; a batch-entry grid (dgNew) with duplicate checks; and editing
 * and deleting through a context menu and popup panel. Each user action builds a ClassMsg aimed at
 * the server employee controller, serializes it and sends it over App.tcpClient. Replies come back
 * through the Reivce* methods, which queue the matching handler on the page's dispatcher, and each
 * handler passes the page and reply to a new C_t_employee. Page_Loaded must run first, because it
 * builds the tables, combo sources and lstRepeatCheck that later handlers read. Entry-grid error
 * state is shared across dicCellErr, lstIntErr and lstLocalRepeatDicFieldRowIndex and is kept in
 * step with dgNew.repeatCheckOk.
 */
using DataModule;
using DataModule.Model.Client.PigFarmSet;
using midaVo.CustomControl;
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
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace midaVo.Pages.PagesClient.PigFarmSet
{
    /// <summary>
    /// PageEmployee.xaml 的交互逻辑
    /// </summary>
    public partial class PageEmployee : Page,InterNetMessage
    {
        /// <summary>
        /// The five delegate types have the same signature. Each one types its own handler field,
        /// so the handler can be passed to Dispatcher.BeginInvoke as a Delegate with the reply as
        /// its single argument.
        /// </summary>
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);

        /// <summary>
        /// These are created once in the constructor, so every queued reply reuses the same
        /// delegate instance.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Set in dgNew_CellEditEnding to the entry cell whose new value has just been sent for a
        /// server duplicate check.
        /// </summary>
        public DataGridCell dgCurChkCell = null;

        /// <summary>
        /// Holds query results bound to dgFind. Its schema is cloned from the employee model in
        /// Page_Loaded.
        /// </summary>
        public DataTable dtSourceFind;

        /// <summary>
        /// Set to Insert by btnSave_Click and to Edit by btEdit_Click. It is reset to None when a
        /// cell edit ends, when entry mode opens, when there is nothing to save, and in save().
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;

        /// <summary>
        /// A separate table with the same schema, bound to dgNew. The whole table goes to the
        /// server on save, so the rows the user types are the rows that get inserted.
        /// </summary>
        public DataTable dtSourceNew;

        /// <summary>
        /// Holds "dgNew" or "dgFind" to match whichever panel btnNew_Click or btnFind_Click made
        /// visible.
        /// </summary>
        public string curDataGrid;

        public bool blnCheckRlt = false;
        //记录验证结果 lstErr

        public List<int[]> lstIntErr;

        /// <summary>
        /// Keys are entry-grid cells currently marked as errors, and each value is "Err". Any entry
        /// here makes checkLocalErr refuse to save.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();


        /// <summary>
        /// Filled by App.localRepeatCheck through a ref argument. actionDicCellErr searches it by
        /// field name and row index to decide whether a server-flagged cell still repeats locally.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();

        /// <summary>
        /// FindData clears this after every request. Until something sets it true again,
        /// cmbPageGoTo_SelectionChanged ignores selection changes and does not trigger another
        /// query.
        /// </summary>
        public bool isSelectClick = true;

        /// <summary>
        /// Upper bound for btnNext_Click and btnLast_Click. Pages are 1-based, so the default of 1
        /// means a single page.
        /// </summary>
        public int iMaxPageCount = 1;

        /// <summary>
        /// The 1-based page shown now. The paging buttons move it and pass the new value to
        /// FindData.
        /// </summary>
        public int iCurrent = 1;

        /// <summary>
        /// A scratch reference that Page_Loaded points at different combo dictionaries in turn.
        /// Each ComboBox keeps the dictionary that was current when its ItemsSource was set.
        /// </summary>
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();


        /// <summary>
        /// Each entry must exactly match a dgNew column header. actionAllCellToServer takes the
        /// first match by index, so a header with no match throws there.
        /// </summary>
        private List<string> lstRepeatCheck;

        /// <summary>
        /// Read in Page_Loaded from the Grid.Column and Grid.Row attached values on the page's root
        /// Grid. btEdit_Click and operMessageBox use them as spans for the overlay and popup.
        /// </summary>
        private int clnCount;
        private int rowCount;
        DataGridRow dgrPre = null;
        private System.Windows.Media.SolidColorBrush scb = null;

        /// <summary>
        /// The bound field of the last sorted column, sent with every query. An empty string means
        /// no ordering is requested.
        /// </summary>
        private string orderByField = "";
        /// <summary>
        /// The direction sent with the query. orderSortColumnDirection is the direction the next
        /// header click will use, and it flips after each click.
        /// </summary>
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        /// <summary>
        /// The handler delegates are bound here so the Reivce* methods can queue them as soon as
        /// the page exists.
        /// </summary>
        public PageEmployee()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// Returns immediately. Select runs later on the page's dispatcher thread, where it can
        /// touch the controls and the bound tables.
        /// </summary>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        /// <summary>
        /// Each reply gets a fresh C_t_employee, which receives this page along with the message.
        /// Insert, Edit, Delete and CheckRepeat below follow the same pattern.
        /// </summary>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.Client.PigFarmSet.C_t_employee().Select(this, cmRecv);
        }

        public void Insert(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.Client.PigFarmSet.C_t_employee().Insert(this, cmRecv);
        }

        public void Edit(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.Client.PigFarmSet.C_t_employee().Edit(this, cmRecv);
        }

        public void Delete(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.Client.PigFarmSet.C_t_employee().Delete(this, cmRecv);
        }

        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.Client.PigFarmSet.C_t_employee().CheckRepeat(this, cmRecv);
        }

        /// <summary>
        /// The setup block runs only when App.addSourceToDic returns true. Window maximizing and
        /// reading the grid spans run on every Loaded event either way.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    // The edit and delete context menu is attached to dgFind only when
                    // App.contextMenuPower allows it. Without it, the grid has no right-click
                    // actions.
                    this.LoadContextMenu(dgFind);
                }

                // Set to "PageEmployee", the same name used as the message source in every
                // request.
                dgNew.sourceClassName = this.GetType().Name;

                // Header texts of dgNew columns that must be filled in. checkLocalErr shows the
                // name that checkAllData reports for an empty one.
                List<string> lstInputCln = new List<string> { "姓名", "岗位类型", "联系方式", "所属部门","性别" };

                lstRepeatCheck = new List<string>();
                //此处lstRepeatCheck里边的项一定要与前面lstInputCln项一一对应

                DataModule.Model.Client.PigFarmSet.M_t_employee m = new DataModule.Model.Client.PigFarmSet.M_t_employee();
                // Clone copies only the schema, so the query table starts empty. The farmCode
                // default then stamps every new row with the farm code from the first row of
                // App.dt_PigFarm, and the indexer throws if that table has no rows.
                this.dtSourceFind = DataModule.Method.Method.GetTableFromModel(m).Clone();
                this.dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copied after the default is set, so the entry table inherits both the schema and
                // the farmCode default, while its rows stay apart from the query grid's rows.
                dtSourceNew = this.dtSourceFind.Copy();
                this.dgFind.ItemsSource = this.dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = this.dtSourceNew.DefaultView;

                //使用的客户端自定义控件的下拉框初始化 Start
                List<Dictionary<string, string>> lstDicComboSource = new List<Dictionary<string, string>>();

                // List order matters: index 0 post, 1 gender, 2 education, 3 department, 4 mark.
                // It must line up position by position with the header and field lists given to
                // setLstCmbCln and setLstCmbClnBind below.
                Dictionary<string, string> dicPost = Method.Method.GetAllValueFromType("岗位类型", false, true);//【1】
                lstDicComboSource.Add(dicPost);
                // The "001" key shows as empty text, which gives the gender combo a blank choice.
                Dictionary<string, string> dicGender = new Dictionary<string, string> { { "001", "" }, { "男", "男" }, { "女", "女" }};//【2】
                lstDicComboSource.Add(dicGender);
                Dictionary<string, string> dicEducation = Method.Method.GetAllValueFromType("学历", false, true);//【3】
                lstDicComboSource.Add(dicEducation);
                Dictionary<string, string> dicDept = Method.Method.getDepartment();//【4】
                lstDicComboSource.Add(dicDept);
                Dictionary<string, string> dicMark = new Dictionary<string, string> { { "在职", "在职" }, { "离职", "离职" } };//【5】
                lstDicComboSource.Add(dicMark);

                // Headers and bound field names are paired by position. For example, "岗位类型" goes
                // with "post", and "在职状态" goes with "mark".
                this.dgNew.setLstCmbCln(new List<string> { "岗位类型", "性别", "学历", "所属部门", "在职状态"});
                this.dgNew.setLstCmbClnBind(new List<string> { "post", "gender", "education", "deptId", "mark"});//对应上一行的【1】
                this.dgNew.setComboxItemSource(lstDicComboSource);
                this.dgNew.setInputColumn(lstInputCln);
                // The query and edit post combos both use dictionary 0. Every combo shows the
                // Value and yields the Key as SelectedValue.
                this.dicCmbSource = lstDicComboSource[0];
                this.cmPost.ItemsSource = this.dicCmbSource;
                this.cmPost.DisplayMemberPath = "Value";
                this.cmPost.SelectedValuePath = "Key";
                this.dicCmbSource = lstDicComboSource[0];
                this.cmEditPost.ItemsSource = this.dicCmbSource;
                this.cmEditPost.DisplayMemberPath = "Value";
                this.cmEditPost.SelectedValuePath = "Key";
                this.dicCmbSource = lstDicComboSource[1];
                this.cmGender.ItemsSource = this.dicCmbSource;
                this.cmGender.DisplayMemberPath = "Value";
                this.cmGender.SelectedValuePath = "Key";
                this.dicCmbSource = lstDicComboSource[2];
                this.cmEducation.ItemsSource = this.dicCmbSource;
                this.cmEducation.DisplayMemberPath = "Value";
                this.cmEducation.SelectedValuePath = "Key";
                this.dicCmbSource = lstDicComboSource[4];
                this.cmMark.ItemsSource = this.dicCmbSource;
                this.cmMark.DisplayMemberPath = "Value";
                this.cmMark.SelectedValuePath = "Key";
                // The department combo uses dicDept directly rather than going through the scratch
                // field.
                this.txtDeptId.ItemsSource = dicDept;
                this.txtDeptId.DisplayMemberPath = "Value";
                this.txtDeptId.SelectedValuePath = "Key";
                // A yes/no source used only by the status combo in the edit popup.
                Dictionary<string, string> dicStatus = new Dictionary<string, string> { { "是", "是" }, { "否", "否" } };
                this.cmStatus.ItemsSource = dicStatus;
                this.cmStatus.DisplayMemberPath = "Value";
                this.cmStatus.SelectedValuePath = "Key";
                //使用的客户端自定义控件的下拉框初始化 End

                //使用的客户端自定义控件的日期框初始化 Start
                dgNew.setLstDateClnBind(new List<string> { "joinDate" });
                //使用的客户端自定义控件的日期框初始化 End
            }

            // Runs whether or not the setup block ran.
            Method.CtrlsOper.MaxWindowClient(this);

            // These read attached values on the root Grid, not counts of its columns or rows.
            this.clnCount = Grid.GetColumn(this.Content as Grid);
            this.rowCount = Grid.GetRow(this.Content as Grid);
        }

        /// <summary>
        /// Reloads the department list into the entry grid's deptId combo column.
        /// </summary>
        public void refreshComboBoxSource()
        {
            // A CurrentPosition below zero means dgNew has no current item, so there is nothing to
            // refresh.
            if (dgNew.Items.CurrentPosition < 0)//判断datagrid是否为空
            {
                return;
            }

            Dictionary<string, string> dicDept = Method.Method.getDepartment();
            // The -1 argument is passed through unchanged to resetComboxItemSource.
            dgNew.resetComboxItemSource("deptId", dicDept, -1);
        }

        /// <summary>
        /// The button caption holds the state. "录入" opens the entry panel, and any other caption
        /// returns to the query panel, so the caption strings here and below must stay identical.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (btnNew.Content.ToString() == "录入")
            {
                this.curDataGrid = "dgNew";

                this.dpSelect.Visibility = Visibility.Hidden;
                this.dpNew.Visibility = Visibility.Visible;
                this.btnNew.Content = "返回";
                this.OperMode = DataOperMode.None;
                // The entry grid is rebound each time entry mode opens, and any rows already in
                // dtSourceNew are kept.
                this.dgNew.ItemsSource = this.dtSourceNew.DefaultView;
            }
            else
            {
                this.curDataGrid = "dgFind";

                this.dpSelect.Visibility = Visibility.Visible;
                this.dpNew.Visibility = Visibility.Hidden;
                this.btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// Forces the query panel, clears any column ordering, and requests page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            this.curDataGrid = "dgFind";

            this.dpSelect.Visibility = Visibility.Visible;
            this.dpNew.Visibility = Visibility.Hidden;
            this.btnNew.Content = "录入";

            initOrderFieldAndOrderDirection();

            this.FindData(1);
        }

        private void initOrderFieldAndOrderDirection() {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// Nothing is sent when local checks fail. Otherwise the mode becomes Insert and the whole
        /// entry table is sent for a batch check and insert.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!checkLocalErr())
            {
                return;
            }
            OperMode = DataOperMode.Insert;//设置为新增
            actionAllCellToServer();

        }

        //删除
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Assumes a selected DataRowView. cm_Loaded hides the menu items when dgFind has no
            // selection.
            DataRow dr = (this.dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除员工 " + dr["trueName"].ToString() + " 吗？将删除该员工相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                MenuItem mi = sender as MenuItem;
                DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
                cmSend.cmd = msgCommand.DeleteData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_employee";
                // The row id is the only payload of the delete request.
                cmSend.aryList.Add(dr["id"].ToString());
                byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    App.tcpClient.Send(buf, true);
           
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message);
                }
            }
        }

        //保存的check
        private bool checkLocalErr()
        {
            // Marked duplicate cells are checked first. The required-field check runs only when no
            // cell is marked.
            if (this.dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            else
            {
                // An empty string means every required column has a value. Otherwise it names the
                // first missing column for the message.
                string inputColumn = dgNew.checkAllData();
                if (inputColumn != "")
                {
                    MessageBox.Show("\"" + inputColumn + "\"是必填项！");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends the entry table with a per-row map of the values to check for duplicates. A column
        /// that is not a text column aborts the whole save before anything is sent.
        /// </summary>
        private void actionAllCellToServer()
        {
            // With no rows, the mode is cancelled, adding rows is re-enabled, and no message goes
            // out.
            if (this.dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;//取消操作

                this.dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            ArrayList al = new ArrayList();
            List<int> alColumnNeedToCheckRepeat = new List<int>();
            for (int i = 0; i < this.lstRepeatCheck.Count; i++)//确定要验证的列 
            {
                // DisplayIndex is later used to index dgNew.Columns, which follows collection
                // order. This only lines up while the user has not reordered the columns.
                alColumnNeedToCheckRepeat.Add(this.dgNew.Columns.Where(c => c.Header.ToString() == lstRepeatCheck[i]).Select(c => c.DisplayIndex).ToList()[0]);
            }

            Dictionary<object, object> dicSend = new Dictionary<object, object>();
            // dicSend mixes a string key for the farm code with one List<int[]> key per row. Lists
            // compare by reference, so every row's freshly built list is a distinct key.
            dicSend.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            for (int iR = 0; iR < this.dtSourceNew.Rows.Count; iR++)
            {
                List<int[]> lstCellIndex = new List<int[]>();
                Dictionary<string, string> dicFieldValue = new Dictionary<string, string>();
                for (int iC = 0; iC < alColumnNeedToCheckRepeat.Count; iC++)
                {
                    // Each cell is recorded as {rowIndex, columnIndex}. For example, two rows with
                    // one checked column at index 2 give the keys [[0,2]] and [[1,2]], each
                    // mapping that column's bound field to the row's text.
                    int[] intCell = new int[2];
                    intCell[0] = iR;
                    intCell[1] = alColumnNeedToCheckRepeat[iC];
                    lstCellIndex.Add(intCell);
                    if (!(dgNew.Columns[alColumnNeedToCheckRepeat[iC]] is DataGridTextColumn))
                    {
                        // Returns with OperMode still set to Insert and no request sent.
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string fieldName = ((dgNew.Columns[alColumnNeedToCheckRepeat[iC]] as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                    dicFieldValue.Add(fieldName, this.dtSourceNew.Rows[iR][fieldName].ToString());
                }
                dicSend.Add(lstCellIndex, dicFieldValue);//Dictionary可以用数组或ArrayList作为key
            }

            // The message list is [dicSend, "batch"], and the table rows travel separately in
            // cmSend.tables.
            al.Add(dicSend);
            al.Add("batch");

            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;//不设置为此值，服务端就不能正确验证类型单机
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_employee";
            cmSend.aryList = al;
            cmSend.tables.Add(dtSourceNew);


            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buf, true);

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        // 服务端验证出错的单元格，只有在本地不再重复时才清除错误标记
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {

            // A non-empty result means this cell is already recorded, which prevents a duplicate
            // key on Add.
            Dictionary<object, string> dicCellErr1 = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);


            if (isErr)//本地验证出错时
            {
                this.dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0000"));
                // The tag marks the error as coming from the server result, so later clearing can
                // tell it apart from a local mark.
                if (isFromServerRltExc) { dgc.Tag = "FromServerRltExc"; }
                if (dicCellErr1.Count == 0)
                {
                    this.dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                if (this.lstIntErr != null)
                {
                    // Only the first matching position is removed. The break also stops the loop
                    // from running on over indexes shifted by RemoveAt.
                    int[] intCell = new CtrlsOper().GetRowColumnIndexFromCell(this.dgNew, dgc);
                    for (int i = 0; i < this.lstIntErr.Count; i++)
                    {
                        if (App.compareArr(this.lstIntErr[i], intCell))
                        {
                            this.lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (dicCellErr1.Count != 0)
                {
                    if (isFromServerRltExc)
                    {
                        // The row index is the item's position in dgNew.Items. It is compared
                        // against the row indexes App.localRepeatCheck stored.
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                        // A record matches when it has this field as a key and the row index among
                        // any of its values.
                        IEnumerable<Dictionary<string, int>> lstLocalRepeat = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (lstLocalRepeat.Count() == 0)
                        {
                            // The server tag is cleared with the border, so a later mark starts
                            // fresh.
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            this.dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        dgc.BorderBrush = null;
                        this.dicCellErr.Remove(dgc);
                    }
                }

                // Clears the grid-wide flag only when the dictionary is empty. One cell becoming
                // valid does not unblock a save while other cells are still marked.
                if (this.dicCellErr.Count == 0)
                {
                    this.dgNew.repeatCheckOk = true;
                }

            }



        }







        /// <summary>
        /// Any finished edit cancels a pending mode. Only columns listed in lstRepeatCheck get
        /// duplicate checks, first locally and then on the server with the farm code and the new
        /// value.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;

            if (this.lstRepeatCheck != null && this.lstRepeatCheck.IndexOf(e.Column.Header.ToString()) != -1)//判断编辑完的列是否是只能在此进行数据重复性验证的列
            {
                if (!(e.Column is DataGridTextColumn))
                {
                    MessageBox.Show("要检测的列类型错误！");
                    return;
                }
                string fieldName = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                // The editing TextBox sits directly inside the cell, so its Parent is the
                // DataGridCell being edited.
                DataGridCell dgCell = e.EditingElement.Parent as DataGridCell;
                
                // The text is read from the editor because the bound row value is not committed
                // yet when CellEditEnding fires.
                string newContent = (e.EditingElement as TextBox).Text;
                // Only spaces are removed before the emptiness test, so text containing only tabs
                // still gets checked.
                if (newContent.Replace(" ", "") == "")
                {
                    return;
                }

                this.dgCurChkCell = dgCell;

                // localRepeatCheck updates dicCellErr and the repeat records through ref
                // arguments. The server check below is sent whatever it returns.
                if (!App.localRepeatCheck(dgCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
                {

                    this.dgNew.repeatCheckOk = false;
                }
                ArrayList arrCheckRepeat = new ArrayList();
                Dictionary<string, string> dicFieldValue = new Dictionary<string, string>();
                dicFieldValue.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dicFieldValue.Add(fieldName, newContent);
                arrCheckRepeat.Add(dicFieldValue);
                App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_employee", arrCheckRepeat);
            }

        }

        /// <summary>
        /// When a row leaves the grid, the local duplicate check reruns once for its first marked
        /// cell, so that marks on other rows can be re-evaluated.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // The new-item placeholder row has an item of type NamedObject and no data, so it is
            // skipped.
            if (e.Row.Item.GetType().Name == "NamedObject")
            {
                return;
            }

            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgci.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    // Stops after one cell, since the check may change dicCellErr while it is
                    // being enumerated by index.
                    break;
                }
            }
            if (this.dicCellErr.Count == 0)
            {
                this.dgNew.repeatCheckOk = true;
            }

        }

        /// <summary>
        /// The selected item's text is parsed as the page number, so the items must be integer
        /// strings.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.isSelectClick)
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {

                this.FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based container indexes. For example, the first visible row of any
            // page shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            this.FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (this.iCurrent > 1)
            {
                // The pre-decrement passes the new page. For example, iCurrent 3 becomes 2, and
                // FindData(2) is sent.
                this.FindData(--this.iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (this.iCurrent < this.iMaxPageCount)
            {
                // Bounded by iMaxPageCount. On the last page this does nothing.
                this.FindData(++this.iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Set before the request, so iCurrent matches the page asked for.
            this.iCurrent = this.iMaxPageCount;
            this.FindData(this.iMaxPageCount);
        }

        /// <summary>
        /// Sends the entry table inside aryList with no "batch" marker. It runs after a successful
        /// check or when the user confirms in the message box.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;//取消操作
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_employee";
            cmSend.aryList.Add(dtSourceNew);
            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buf, true);

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Builds one query request from the filters, paging and ordering. The same request with
        /// isExport true serves the export button.
        /// </summary>
        private void FindData(int pageIndex,bool isExport=false)
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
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
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_employee";
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            if (this.cmPost.SelectedValue != null)
            {
                // The selected post key is sent as the filter, and an empty string is sent when no
                // post is chosen.
                dicParam.Add("post", cmPost.SelectedValue.ToString());
            }
            else
            {
                dicParam.Add("post", "");
            }
            // The name box text is sent as typed, without trimming.
            dicParam.Add("trueName", txtTrueName.Text);
            cmSend.aryList.Add(dicParam);

            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buf, true);

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
            // Cleared even when the send throws, because the catch does not return.
            this.isSelectClick = false;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.finishEdit();
        }

        /// <summary>
        /// Hides the dark overlay and the edit popup together.
        /// </summary>
        public void finishEdit()
        {
            this.spBG.Visibility = Visibility.Hidden;
            this.bdEditWindow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Must follow btEdit_Click, which stores the row id in bdEditWindow.Tag; the Tag's
        /// ToString() here assumes it was set. Post and education send the combo key, while gender,
        /// department, mark and status send the displayed text.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_employee";
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add("id", this.bdEditWindow.Tag.ToString());//传入id
            if (this.cmEditPost.SelectedValue != null)
            {
                dicParam.Add("post", cmEditPost.SelectedValue.ToString());
            }
            else
            {
                dicParam.Add("post", "");
            }
            dicParam.Add("email", txtEmail.Text.Trim());
            dicParam.Add("phone", txtPhone.Text.Trim());
            dicParam.Add("gender", cmGender.Text);
            dicParam.Add("idCard", txtIdCard.Text.Trim());
            if (this.cmEducation.SelectedValue != null)
            {
                dicParam.Add("education", cmEducation.SelectedValue.ToString());
            }
            else
            {
                dicParam.Add("education", "");
            }
            dicParam.Add("deptId", txtDeptId.Text.ToString());
            // An empty or unparsable picker sends an empty string.
            // Any date that parses is sent as zero-padded yyyy-MM-dd.
            DateTime joinDate;
            dicParam.Add("joinDate", DateTime.TryParse(this.txtJoinDate.Text.Trim(), out joinDate) ? joinDate.ToString("yyyy-MM-dd") : "");//解决日期整型转换
            dicParam.Add("mark",cmMark.Text);
            dicParam.Add("status", cmStatus.Text);
            dicParam.Add("account", txtAccount.Text.Trim());

            cmSend.aryList.Add(dicParam);
            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cmSend);//序列化消息cmSend
            try
            {
                App.tcpClient.Send(buf, true);

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        /// <summary>
        /// 加载右键菜单
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // The menu's Tag holds the grid so cm_Loaded can find it. The item order, edit then
            // delete, each with an Image icon, is what cm_MouseMove relies on when it reads
            // Items[0] and Items[1].
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new System.Windows.Input.MouseEventHandler(cm_MouseMove);
            //编辑
            MenuItem mEdit = new MenuItem();
            mEdit.Header = "编辑";
            mEdit.FontSize = 15;
            // The icon paths are relative URIs resolved from the page's location.
            mEdit.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)),
            };
            mEdit.Click += new RoutedEventHandler(btEdit_Click);
            cm.Items.Add(mEdit);
            //删除
            MenuItem mDel = new MenuItem();
            mDel.Header = "删除";
            mDel.FontSize = 15;
            mDel.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)),
            };
            mDel.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(mDel);

            //如果没有编辑 删除权限
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// 初始化右键控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Every item is hidden when dgFind has no selection or the pointer is within 27 pixels
            // of the grid's top.
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dg);

                if (dg.SelectedItem == null || p.Y<=27)
                {
                    mi.Visibility = Visibility.Hidden;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 右键菜单项去掉图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //首先获取菜单父级
            ContextMenu rcm = (sender as ContextMenu);
            //获取相对于菜单的坐标值
            Point po_Relative = Mouse.GetPosition(rcm);
            //鼠标在菜单范围之外时隐藏图标，在范围之内时显示图标
            if (po_Relative.X > rcm.Width || po_Relative.X < 0 || po_Relative.Y > rcm.Height || po_Relative.Y < 0)
            {
                // Outside the menu, the icons are hidden and both items use the out-of-menu
                // colour. A point exactly on an edge, such as X equal to 0, matches neither
                // branch, so nothing changes.
                MenuItem mi = rcm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Hidden;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem mi1 = rcm.Items[1] as MenuItem;
                Image img1 = mi1.Icon as Image;
                img1.Visibility = Visibility.Hidden;
                mi1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (po_Relative.X < rcm.Width && po_Relative.X > 0 && po_Relative.Y < rcm.Height && po_Relative.Y > 0)
            {
                // Inside the menu, the icons show again, and edit and delete get different
                // foreground colours.
                MenuItem mi = rcm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem mi1 = rcm.Items[1] as MenuItem;
                Image img1 = mi1.Icon as Image;
                img1.Visibility = Visibility.Visible;
                mi1.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);

            }
        }

        /// <summary>
        /// 右键菜单方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // The selected row is copied into a single-row table with the same schema. The overlay
            // and popup are spread across the stored spans, and the form is filled from that row.
            OperMode = DataOperMode.Edit;//设置为编辑
            DataRow dr = (this.dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = ((this.dgFind.ItemsSource as DataView).Table).Clone();
            dt.ImportRow(dr);

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, this.clnCount); //控制面板啊底色画布（其实是个Stack控件而已）
            Grid.SetRowSpan(spBG, this.rowCount);
            this.spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, this.clnCount);//控制弹出面板自己
            Grid.SetRowSpan(bdEditWindow, this.rowCount);
            this.bdEditWindow.Visibility = Visibility.Visible;

            //拿到传过来的值为下一步传值做准备 传值用于通过id编辑
            this.bdEditWindow.Tag = dt.Rows[0]["id"].ToString();


            //默认加载要编辑数据的值用于编辑你
            this.txtEditTrueName.Text = dt.Rows[0]["trueName"].ToString();
            // Combos are set by Text, so a stored value selects an item only when it equals a
            // displayed Value.
            this.cmEditPost.Text = dt.Rows[0]["post"].ToString();
            this.txtEmail.Text = dt.Rows[0]["email"].ToString();
            this.txtPhone.Text = dt.Rows[0]["phone"].ToString();
            this.cmGender.Text = dt.Rows[0]["gender"].ToString();
            this.txtIdCard.Text = dt.Rows[0]["idCard"].ToString();
            this.cmEducation.Text = dt.Rows[0]["education"].ToString();
            this.txtDeptId.Text = dt.Rows[0]["deptId"].ToString();
            // The date is shown as the row value's ToString text. btnUpdate_Click parses it again
            // before sending.
            this.txtJoinDate.Text = dt.Rows[0]["joinDate"].ToString();
            this.cmMark.Text = dt.Rows[0]["mark"].ToString();
            this.cmStatus.Text = dt.Rows[0]["status"].ToString();
            this.txtAccount.Text = dt.Rows[0]["account"].ToString();

        }

        /// <summary>
        /// Selects the row under the pointer, so the menu acts on the row that was right-clicked.
        /// The menu is suppressed when nothing is selected or the pointer is within 40 pixels of
        /// the top.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            //通过右键菜单指向的鼠标位置获取相对应的DataGrid
            DataGrid dg = sender as DataGrid;
            //鼠标指向位置
            Point p = Mouse.GetPosition(dg);
            DataGridRow r = TreeHelper.FindPointProperty<DataGridRow>(dg, p);
            if (r != null)
            {
                r.IsSelected = true;

            }

            if (dg.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// On success, a notice is shown and the entry table is saved at once. On failure, only a
        /// notice is shown.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)//验证成功:服务端验证成功
            {
                this.operMessageBox(true,"验证已通过，正在保存...");
                this.save();
            }
            else//验证出错:本地验证出错 或者 服务端验证失败
            {
                this.operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        /// <summary>
        /// The message, overlay and spans are pushed to the message box before every open or close,
        /// so it always uses the page's current values.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            this.bdMessageBox.msg = msg;
            this.bdMessageBox.spParent = spBG;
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

        /// <summary>
        /// Each pair is {row, column} in dgNew. For example, [[1,2]] marks the cell at row 1,
        /// column 2 as a server-origin error.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] intCell = lstInt[i];
                DataGridCell dgcOk = new CtrlsOper().GetDataGridCell(this.dgNew, intCell[0], intCell[1]);
                actionDicCellErr(dgcOk, true,true);
            }

        }

        /// <summary>
        /// Hides the overlay and message box and then saves the entry table.
        /// </summary>
        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            this.spBG.Visibility = Visibility.Hidden;
            this.bdMessageBox.Visibility = Visibility.Hidden;
            save();
        }

        /// <summary>
        /// Hides the overlay and message box without saving.
        /// </summary>
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.spBG.Visibility = Visibility.Hidden;
            this.bdMessageBox.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A cell whose content is a TextBox is made read-only as soon as it gets focus.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgcBelongTo = sender as DataGridCell;
            if (dgcBelongTo.Content is TextBox)
            {
                (dgcBelongTo.Content as TextBox).IsReadOnly = true;
            }

        }

        /// <summary>
        /// Exports with the current filters and ordering, starting at page 1.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            this.FindData(1, true);
        }

        /// <summary>
        /// e.Handled stops the DataGrid's own sort, so ordering happens on the server. For example,
        /// the first click sends desc and the next sends asc.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;

            this.orderDirection = this.orderSortColumnDirection;

            // Assumes the clicked column is a text column with a Binding, and uses its path as the
            // order field.
            this.orderByField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;

            this.FindData(1);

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
