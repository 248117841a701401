/*
 * Runs a WPF page with two grids: dgFind lists records returned by the server, and dgNew lets the
 * user type new rows that are checked for duplicate 耳号 and then saved. Every request is a ClassMsg
 * serialized by GetBinaryFormatData and sent over App.tcpClient. Replies come back through the
 * ReivceX methods, which move each reply onto the UI thread and pass it, together with this page,
 * to a new C_t_boarPigSemen instance. Page_Loaded must run first, because it builds the two data
 * tables, lstRepeatCheck and the grid settings that the other methods depend on. Saving happens in
 * stages: btnSave_Click checks locally, actionAllCellToServer sends a batch duplicate check, and
 * exeAllCheckSuccessOper(true) calls save().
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
using System.Windows.Media.Imaging;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.BoarPigManager;
using midaVo.CustomControl;
using midaVo.Method;
using midaVo.Control.Client.BoarPigManager;

namespace midaVo.Pages.PagesClient.BoarPigManager
{
    /// <summary>
    /// PageBoarPigSemen.xaml 的交互逻辑
    /// </summary>
    public partial class PageBoarPigSemen : Page, InterNetMessage
    {
        #region 成员变量
        /// <summary>
        /// Each Handler delegate type takes a single ClassMsg. Its field is assigned to the
        /// matching handler method in the constructor, and that field is what the ReivceX methods
        /// pass to Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);//回调函数委托
        public HandlerSelect mothedSelect;
        public delegate void HandlerInsert(ClassMsg cmRecv);//回调函数委托
        public HandlerInsert mothedInsert;
        public delegate void HandlerEdit(ClassMsg cmRecv);//回调函数委托
        public HandlerEdit mothedEdit;
        public delegate void HandlerDelete(ClassMsg cmRecv);//回调函数委托
        public HandlerDelete mothedDelete;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);//回调函数委托
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// After Page_Loaded runs, dtSourceFind is bound to dgFind and dtSourceNew to dgNew. Both
        /// tables have the model's columns, and both default farmCode to the code in App.dt_PigFarm
        /// row 0.
        /// </summary>
        public DataTable dtSourceFind;//数据源
        public DataTable dtSourceNew;//数据源
        /// <summary>
        /// Set in dgNew_CellEditEnding just before App.localRepeatCheck is called, so that the
        /// check can see which cell is under test.
        /// </summary>
        public DataGridCell dgCurChkCell = null;//当前正在重复性验证的单元格
        public string curDataGrid;//当前操作表格

        /// <summary>
        /// Set to Insert when a batch check starts, to Edit by btEdit_Click, and back to None in
        /// save, in dgNew_CellEditEnding and when there are no rows to check.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;//编辑模式("编辑"/"新建")
        public bool blnCheckRlt = false;//验证是否通过
        /// <summary>
        /// Keys are dgNew cells marked as duplicates, and every value is "Err". checkLocalErr
        /// refuses to save while this is non-empty, and actionDicCellErr sets dgNew.repeatCheckOk
        /// back to true once it empties.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();//出现错误的所有单元格
        /// <summary>
        /// Holds [row, column] pairs. When a cell is cleared, actionDicCellErr removes the first
        /// pair that matches that cell.
        /// </summary>
        public List<int[]> lstIntErr;//传入的要在表格中标注为错误的单元格的对应行列索引集合
        /// <summary>
        /// Holds column headers, not field names. Page_Loaded sets it to only "耳号". Headers are
        /// matched against dgNew column headers.
        /// </summary>
        private List<string> lstRepeatCheck;//需要重复验证的列的列名集合
        /// <summary>
        /// Filled by App.localRepeatCheck through ref. Each entry maps a field name to a row index,
        /// and actionDicCellErr reads it to decide whether a cell flagged by the server may be
        /// cleared.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();//本地重复验证时错误数据的集合
        /// <summary>
        /// Both come from the Grid.Column and Grid.Row values of the page's root Grid. They are
        /// used as spans for the mask spBG, the edit window and the message box.
        /// </summary>
        private int clnCount;//列数
        private int rowCount;//行数
        #endregion
        public PageBoarPigSemen()
        {

            // The delegates are wired after InitializeComponent. A reply received before this
            // point would find null handler fields.
            InitializeComponent();
            this.mothedSelect = Select;//初始化回调函数
            this.mothedInsert = Insert;
            this.mothedEdit = Edit;
            this.mothedDelete = Delete;
            this.mothedCheckRepeat = CheckRepeat;
        }

        #region 数据处理
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's dispatcher and returns at once, so the
            // thread that delivers the reply does not wait and controls are touched only on the UI
            // thread. The other four ReivceX methods follow the same pattern.
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);//线程更新界面UI
        }
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedInsert, cmRecv);//线程更新界面UI
        }
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedEdit, cmRecv);//线程更新界面UI
        }
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedDelete, cmRecv);//线程更新界面UI
        }
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedCheckRepeat, cmRecv);//线程更新界面UI
        }
        //查
        public void Select(ClassMsg cmRecv)
        {
            // Each reply gets a new C_t_boarPigSemen instance, so instance state lasts for one
            // reply only. Passing this gives the controller access to the page's public tables,
            // grids and error state.
            new C_t_boarPigSemen().Select(this, cmRecv);
        }
        //增
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_boarPigSemen().Insert(this, cmRecv);
        }
        //改
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_boarPigSemen().Edit(this, cmRecv);
        }
        //删
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_boarPigSemen().Delete(this, cmRecv);
        }
        //验重
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_boarPigSemen().CheckRepeat(this, cmRecv);
        }
        #endregion

        #region 指令
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // All the setup inside this block runs only when App.addSourceToDic returns true.
            // Maximizing the window and reading the row and column counts below run either way.
            if (App.addSourceToDic(this, false))
            {
                // The right-click menu is attached to dgFind only when App.contextMenuPower allows
                // it for this page.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }
                //初始化变量
                dgNew.sourceClassName = this.GetType().Name;
                // These headers are passed to dgNew.setInputColumn, and dgNew.checkAllData later
                // reports any of them left empty.
                List<string> lstIn = new List<string> { "耳号", "品种", "品系", "栋舍", "入场日期" };//需要验证必填项的列名集合
                lstRepeatCheck = new List<string> { "耳号" };//需要重复验证的列名集合
                //初始化数据源
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_boarPigSemen()).Clone();
                // A farm code is needed here, so App.dt_PigFarm must have at least one row. Row 0
                // supplies the farm code for every request on this page.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // The copy is made after the default is set, so dtSourceNew also fills farmCode in
                // each new row.
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                //加载表格
                List<Dictionary<string, string>> lstDicCmbSource = new List<Dictionary<string, string>>();
                // dicBreed goes into the grid's combo sources, while cmbBreed receives the result
                // of a second call. lstDicCmbSource is filled as breed, breeds, room, which is the
                // same order as the headers and bindings passed to dgNew at 161–162.
                Dictionary<string, string> dicBreed = midaVo.Method.Method.GetAllValueFromType("品种", false, true);
                lstDicCmbSource.Add(dicBreed);
                cmbBreed.ItemsSource = midaVo.Method.Method.GetAllValueFromType("品种", false, true);
                cmbBreed.DisplayMemberPath = "Value";
                cmbBreed.SelectedValuePath = "Key";
                //品系
                Dictionary<string, string> dicBreeds = midaVo.Method.Method.GetAllValueFromType("品系", false, true);
                lstDicCmbSource.Add(dicBreeds);
                cmbBreeds.ItemsSource = midaVo.Method.Method.GetAllValueFromType("品系", false, true);
                cmbBreeds.DisplayMemberPath = "Value";
                cmbBreeds.SelectedValuePath = "Key";
                //标记
                Dictionary<string, string> dicMark = new Dictionary<string, string>();
                // The empty key gives a blank choice. Selecting index 1 picks key "1", so the
                // first query FindData sends includes mark "1".
                dicMark.Add("", "");
                dicMark.Add("1", "是");
                dicMark.Add("0", "否");
                cmbMark.ItemsSource = dicMark;
                cmbMark.DisplayMemberPath = "Value";
                cmbMark.SelectedValuePath = "Key";
                cmbMark.SelectedIndex = 1;
                //栋舍
                Dictionary<string, string> dicRoomNumber = midaVo.Method.Method.getYardNameFromType(new List<string> { "gz" }, true);
                lstDicCmbSource.Add(dicRoomNumber);
                cmbRoomNumber.ItemsSource = dicRoomNumber;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";
                //
                dgNew.setLstCmbCln(new List<string> { "品种", "品系", "栋舍" });
                dgNew.setLstCmbClnBind(new List<string> { "breed", "breeds", "roomNumber" });
                dgNew.setComboxItemSource(lstDicCmbSource);
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstIn);
                dgNew.setLstDateClnBind(new List<string> { "intoDate" });
                dgNew.setToUperColumn(new List<string>() { "耳号" });
            }
            //1.最大化窗口
            CtrlsOper.MaxWindowClient(this);
            //2.取列和行的数量
            //取列数
            clnCount = Grid.GetColumn(Content as Grid);
            //取行数
            rowCount = Grid.GetRow(Content as Grid);
        }
        // 更新dataGrid列表中栋舍的下拉框数据源为全部数据
        public void refreshComboBoxSource()
        {
            // CurrentPosition is negative when dgNew has no current item, so the room list is not
            // reloaded for an empty grid.
            if (dgNew.Items.CurrentPosition < 0)
            {
                return;
            }
            Dictionary<string, string> dicRoomNumber = midaVo.Method.Method.getYardNameFromType(new List<string> { "gz" }, false);
            dgNew.resetComboxItemSource("roomNumber", dicRoomNumber, -1);

        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button's text holds the mode. "录入" switches to the entry panel and relabels the
            // button "返回", and any other text switches back to the query panel.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // Rebinding on every entry makes sure dgNew shows dtSourceNew's current rows.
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

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";
            // Every new search clears the sort column and restarts at page 1 in descending order.
            initOrderFieldAndOrderDirection();
            FindData(1);
        }

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc"; 
            // Resetting this makes the next header click sort descending first.
            orderSortColumnDirection = "desc"; 
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //验证数据是否合法
            if (!checkLocalErr())
            {     
                return;
            }
            else
            {
                OperMode = DataOperMode.Insert;
                actionAllCellToServer();
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tb = sender as ToggleButton;
            // A non-null Tag on the toggle button stops the request and shows the duplicate-name
            // message.
            if (tb.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            Dictionary<string, string> dicQuery = new Dictionary<string, string>();
            // bdEditWindow.Tag holds the id string stored by btEdit_Click, so this click depends
            // on btEdit_Click having filled the form first.
            dicQuery.Add("id", bdEditWindow.Tag.ToString());
            dicQuery.Add("name", txtName.Text.Trim());
            dicQuery.Add("capacity", txtCapacity.Text.Trim());
            dicQuery.Add("manager", txtManager.Text.Trim());
            // bool.ToString sends "True" or "False".
            dicQuery.Add("mark", chkMark.IsChecked.Value.ToString());
            cmSend.aryList.Add(dicQuery);
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(sendBytes);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        void btDel_Click(object sender, RoutedEventArgs e)
        {
            // This needs a selected row. dgFind_ContextMenuOpening cancels the menu when nothing
            // is selected, so SelectedItem is set when this handler runs.
            DataRow drInfo = (dgFind.SelectedItem as DataRowView).Row;

            // Any answer other than Yes cancels, and nothing is sent.
            if (MessageBox.Show("确定删除耳号 " + drInfo["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                return;
            MenuItem mi = sender as MenuItem;
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigSemen";
            // The only payload is the row's id as a string. The server's answer comes back through
            // ReivceDelete.
            cmSend.aryList.Add(drInfo["id"].ToString());
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // A send failure only shows the exception text. The selected row stays in dgFind.
                App.tcpClient.Send(sendBytes);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;//设置编辑状态为“编辑”
            DataRow drInfo = (dgFind.SelectedItem as DataRowView).Row;
            // Clone and ImportRow copy the selected row into a separate table, so filling the form
            // reads a copy and not the row bound to dgFind.
            DataTable dtTemp = (dgFind.ItemsSource as DataView).Table.Clone();
            dtTemp.ImportRow(drInfo);
            spBG.Background = Brushes.Black;
            // The black mask and the edit window both span clnCount columns by rowCount rows of
            // the root Grid, so they cover the page.
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible; 
            bdEditWindow.Tag = dtTemp.Rows[0]["id"].ToString();
            txtName.Text = dtTemp.Rows[0]["name"].ToString();
            // The original name is kept in Tag so that txtName_LostFocus skips the duplicate check
            // when the name has not changed.
            txtName.Tag = dtTemp.Rows[0]["name"].ToString();
            txtType.Text = dtTemp.Rows[0]["yardType"].ToString();
            txtNumber.Text = dtTemp.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dtTemp.Rows[0]["capacity"].ToString();
            txtManager.Text = dtTemp.Rows[0]["manager"].ToString();
            // The box is checked only when the mark text is exactly "启用".
            chkMark.IsChecked = dtTemp.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }
        #endregion



        #region 方法
        /// <summary>
        /// 本地验证必填项
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // Any cell still in dicCellErr blocks saving before the required-field check runs.
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("耳号不能重复！");
                return false;
            }
            // checkAllData returns "" when every required column is filled. Otherwise the returned
            // text is shown inside quotes in the message.
            string strColumns= dgNew.checkAllData();
            if (strColumns != "")
            {
                MessageBox.Show("\"" + strColumns + "\"是必填项！");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 执行要验证重复的表格中的所有行至服务器
        /// </summary>
        public void actionAllCellToServer()
        {
            // With no rows, the mode returns to None and adding rows is switched back on before
            // the user is told.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            ArrayList aryTosend = new ArrayList();//发送的对象集合

            //1.获取待验证重复的列的所有单元格地址
            List<int> lstIntIndex = new List<int>();
            for (int i = 0; i < lstRepeatCheck.Count; i++)
            {
                // This finds the DisplayIndex of the first column whose header matches, and
                // ToList()[0] throws if no header matches. The index is used below both as the
                // cell's column coordinate and as an index into dgNew.Columns.
                lstIntIndex.Add((from c in dgNew.Columns where c.Header.ToString() == lstRepeatCheck[i] select c.DisplayIndex).ToList()[0]);
            }
            // Keys are mixed: "farmCode" plus one fresh List<int[]> per row. Lists compare by
            // reference, so rows never collide. With 耳号 at display index 2 and two rows, the keys
            // are [[0,2]] and [[1,2]], each mapped to {"earCode": that row's value}.
            Dictionary<object, object> dicTosend = new Dictionary<object, object>();
            //添加牧场号作为重复验证数据
            dicTosend.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            //2.遍历表格所有行，待验证列的每个单元格，逐一验证
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                List<int[]> lstInt = new List<int[]>();
                Dictionary<string, string> dicTemp = new Dictionary<string, string>();
                for (int j = 0; j < lstIntIndex.Count; j++)
                {
                    int[] intTemp = new int[2];
                    intTemp[0] = i;
                    intTemp[1] = lstIntIndex[j];
                    lstInt.Add(intTemp);
                    //设置服务器端验重指定待验证数据格式Dictionary<列名,待验证数据>
                    if (!(dgNew.Columns[lstIntIndex[j]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    // The column's binding path gives the field name, for example earCode, and
                    // that field's value in row i is sent.
                    string strField = ((dgNew.Columns[lstIntIndex[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicTemp.Add(strField, dtSourceNew.Rows[i][strField].ToString());
                }
                dicTosend.Add(lstInt, dicTemp);
            }
            //将action名字加入到要验证的数据字典中[ new Dictionary<object, object>()必须同服务器端声明的类型一致]
            aryTosend.Add(dicTosend);
            aryTosend.Add("batch");//设置批量查重还是单条查重服务标志
            //第一次验证
            ClassMsg cm = new ClassMsg();
            // The duplicate check goes as InsertData, with the new rows added to cm.tables, so the
            // server gets the check keys and the data in one message.
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigSemen";
            cm.aryList = aryTosend;
            cm.tables.Add(dtSourceNew);
            // The bytes are produced here, so edits made to dtSourceNew after this line do not
            // change what is sent.
            byte[] btCm = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(btCm);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        public void save()
        {
            // The mode is reset before sending. The table goes in aryList without the "batch"
            // flag, unlike the check in actionAllCellToServer.
            OperMode = DataOperMode.None;//设置编辑状态为“无”
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigSemen";
            cmSend.aryList.Add(dtSourceNew);
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(sendBytes);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Takes [row, column] pairs in the same form as the keys built in actionAllCellToServer.
        /// Each pair is resolved to its dgNew cell and marked as a server-reported error.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] intIndex = lstInt[i];
                DataGridCell dgcTemp = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, intIndex[0], intIndex[1]);
                actionDicCellErr(dgcTemp, true, true);
            }
        }
        /// <summary>
        /// 操作错误日志集合
        /// </summary>
        /// <param name="dgc">指定</param>
        /// <param name="isErr">做还是取消标记</param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Finds the existing entry for dgc. Since dictionary keys are unique, the count is 0
            // or 1.
            Dictionary<Object, string> dicTemp = (from c in dicCellErr where (c.Key as DataGridCell).Equals(dgc) select c).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                //重复性验证未通过
                dgNew.repeatCheckOk = false;
                // Any error makes repeatCheckOk false and gives the cell a red border.
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (isFromServerRltExc) 
                {
                    // This Tag marks the cell as flagged by a server result. Only the server
                    // branch below sets it back to null.
                    dgc.Tag = "FromServerRltExc";
                }
                // An entry is added only if none exists, so marking the same cell twice leaves one
                // entry.
                if (dicTemp.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                if (lstIntErr != null)//如果有错误的项被传入
                {
                    int[] intCellIndex = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        // Only the first matching pair is removed, because of the break.
                        if (App.compareArr(lstIntErr[i], intCellIndex))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                ////此if语句需在以上代码后执行，因为以下代码被执行后在以上代码中的dgc.Tag = "FromServerRltExc"; 不成立
                if (dicTemp.Count != 0)
                {
                    // A clear from a server result keeps the mark while
                    // lstLocalRepeatDicFieldRowIndex still links this field to this row. For
                    // example, an entry {"earCode": 3} keeps row 3's 耳号 cell red even if the
                    // server found no duplicate.
                    if (isFromServerRltExc)
                    {
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);//此dgc来自于记录

                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        var v = from c in lstLocalRepeatDicFieldRowIndex where c.ContainsKey(field) && c.ContainsValue(iRowIndex) select c;
                        if (v.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }

                    else
                    {
                        // A local clear removes the mark unconditionally.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }
                }
                // The grid is reported as passing only when no cell is left in error.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }
        #endregion
        #region 事件
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            // Only columns whose header is in lstRepeatCheck are checked. Edits to other columns
            // just reset the mode.
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string strField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

            // The editing TextBox's parent is the cell being edited.
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            //此行数据待验证
            string strCheckData = (e.EditingElement as TextBox).Text;
            // Values that are empty or contain only spaces are not checked. Only spaces are
            // removed, so text containing only tabs is still checked.
            if (strCheckData.Replace(" ", "") == "")
            {
                return;
            }
            //记录被编辑的每一个单元格，提供localRepeatCheck()方法所用
            dgCurChkCell = dgc;

            //1.先本地验证
            //当返回是false时,错误cell已在函数内加到错误字典,无需再加
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }
            //2.再访问库验证
            ArrayList aryTosend = new ArrayList();//发送的对象集合
            Dictionary<string, string> dicTosend = new Dictionary<string, string>();
            //添加牧场号作为重复验证数据
            dicTosend.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            //设置服务器端验重指定待验证数据格式Dictionary<列名,待验证数据>
            dicTosend.Add(strField, strCheckData);
            aryTosend.Add(dicTosend);
            //第一次验证
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigSemen", aryTosend);
        }

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            //如果删除的是新增行底部的新行
            if (e.Row.Item.GetType().Name == "NamedObject")
            {
                return;
            }
            // Only the first error cell found on the unloading row is re-checked, and the break
            // ends the loop after that.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgc = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgc.Item == e.Row.Item)
                {
                    //要执行此方法，以确保要删除的错误行的重复文件名数据已移除lstLocalRepeatDicFieldRowIndex
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }
            //判断deleted的行是否有错误(如果字典集合数量为0，则deleted的行不包含错误，也不影响其他行)，
            //如果有则将errCell从字典中移除
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

        /// <summary>
        /// 完成本窗口编辑进入父窗口
        /// </summary>
        public void finishEdit()
        {
            // This only hides the mask and the edit form. Form fields and Tags keep their values.
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 加载右键菜单
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            /******************定义右键菜单及其命令******************/
            ContextMenu contextMenu = new ContextMenu();

            // The style comes from the application resource "DefaultContextMenu". The grid is kept
            // in Tag so that cm_Loaded can reach it from the menu.
            contextMenu.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            contextMenu.Tag = dataGrid;
            contextMenu.MouseMove += cm_MouseMove;
            /******************添加右键菜单项******************/
            //修改
            MenuItem btEdit = new MenuItem();
            btEdit.Header = "编辑";
            btEdit.FontSize = 15;
            Image imgCMEdit = new Image();
            imgCMEdit.Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png", UriKind.Relative));
            btEdit.Icon = imgCMEdit;
            btEdit.Click += new RoutedEventHandler(btEdit_Click);
            //删除
            MenuItem btDel = new MenuItem();
            btDel.Header = "删除";
            btDel.FontSize = 15;
            Image imgCMDel = new Image();
            imgCMDel.Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative));
            btDel.Icon = imgCMDel;
            // The delete item confirms with the user and then sends the delete request.
            btDel.Click += new RoutedEventHandler(btDel_Click);

            contextMenu.Items.Add(btDel);

            /******************权限统一操作******************/
            App.contextMenuPower(this, contextMenu);


            //嵌入到此dataGrid的右键菜单中
            dataGrid.ContextMenu = contextMenu;
            // cm_Loaded re-evaluates item visibility each time the menu loads.
            contextMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// Only Items[0] is changed. A pointer exactly on an edge, such as X equal to 0 or to
        /// Width, matches neither branch, so nothing changes.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point point = Mouse.GetPosition(cm);
            //鼠标移出菜单范围则隐藏所有MenuItem图标
            if (point.X > cm.Width || point.X < 0 || point.Y > cm.Height || point.Y < 0)
            {
                MenuItem miEdit = cm.Items[0] as MenuItem;
                Image imgEdit = miEdit.Icon as Image;
                imgEdit.Visibility = Visibility.Hidden;
                miEdit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            //鼠标移入菜单范围则显示MenuItem图标
            else if (point.X < cm.Width && point.X > 0 && point.Y < cm.Height && point.Y > 0)
            {
                MenuItem miEdit = cm.Items[0] as MenuItem;
                Image imgEdit = miEdit.Icon as Image;
                imgEdit.Visibility = Visibility.Visible;
                miEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// 右键菜单加载时操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Every item is hidden when no row is selected or the pointer is within the top 27
            // pixels of the grid, and shown otherwise.
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point point = Mouse.GetPosition(dataGrid);
                //当fdItem为null或者鼠标指向GradsView列标题部分以上区域时，菜单项设置为Hidden
                if (dataGrid.SelectedItem == null || point.Y <= 27)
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
        /// 右键菜单打开时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point point = Mouse.GetPosition(dg);
            // Right-clicking a row selects it first, so the SelectedItem test below applies to the
            // row that was clicked.
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, point);
            //如果鼠标右击在行上，则将此行设置为选中状态
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }
            //如果没有选中任何行（SelectItem==null）则取消右键菜单的打开
            if (dg.SelectedItem == null || point.Y <= 40)
            {
                // Marking the event handled cancels opening when nothing is selected or the
                // pointer is within the top 40 pixels of the grid.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 查询操作
        /// </summary>
        /// <param name="pageIndex">指定要查询的页码</param>
        private void FindData(int pageIndex, bool isExport = false)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            // pageIndex is sent as given. The server's reply is handled through ReivceSelect.
            cmSend.iTargetPageIndex = pageIndex;
            //服务器端不进行操作结果消息提示
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;//标记是否是要将数据导出到电子表
            cmSend.isManualQuery = true;//标记是否是手动按照条件切换查询，如果不是则为自动查询
            // The sort field and direction come from dgFind_Sorting or from
            // initOrderFieldAndOrderDirection.
            cmSend.orderByField = orderByField;//要排序的字段
            cmSend.orderDirection = orderDirection;//排序的方向

            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigSemen";
            Dictionary<string, string> dicQuery = new Dictionary<string, string>();
            // farmCode and earCode are always sent, and earCode may be empty. Breed, breeds, mark
            // and room are added only when their combo has a selected value.
            dicQuery.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicQuery.Add("earCode", txtEarCode.Text.Trim());
            if (cmbBreed.SelectedValue != null)
            {
                dicQuery.Add("breed", cmbBreed.SelectedValue.ToString());
            }
            if (cmbBreeds.SelectedValue != null)
            {
                dicQuery.Add("breeds", cmbBreeds.SelectedValue.ToString());
            }
            if (cmbMark.SelectedValue != null)
            {
                dicQuery.Add("mark", cmbMark.SelectedValue.ToString());
            }
            if (cmbRoomNumber.SelectedValue != null)
            {
                dicQuery.Add("roomNumber", cmbRoomNumber.SelectedValue.ToString());
            }
            cmSend.aryList.Add(dicQuery);
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(sendBytes);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // After any query, cmbPageGoTo_SelectionChanged ignores changes while isSelectClick
            // stays false.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // iCurrent is kept between 1 and iMaxPageCount by these four buttons.
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // On page 1 the Previous button does nothing.
            if (iCurrent > 1)
            {
                iCurrent--;
                FindData(iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // iMaxPageCount starts at 1, so Next does nothing until the count is raised. With 5
            // pages, it steps 1→2→…→5 and then stops.
            if (iCurrent < iMaxPageCount)
            {
                iCurrent++;
                FindData(iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // The current page is set to the last page and that page is queried.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        public int iMaxPageCount = 1;//记录总页数的数量
        public int iCurrent = 1;//记录第几页显示当前数据

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //阻止第一次查询
            if (!isSelectClick)
            {
                return;
            }
            //指定页码GoTo查询
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text must be a page number for Convert.ToInt32. iCurrent is
                // not updated here.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        /// <summary>
        /// Starts true and is cleared by each FindData call.
        /// </summary>
        public bool isSelectClick = true;

        #region 控制键入数据格式
        /// <summary>
        /// 绑定的下拉框数据
        /// </summary>
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource3 = new Dictionary<string, string>();
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbSender = sender as TextBox;
            // Blank names and names equal to the original stored in Tag by btEdit_Click are not
            // checked.
            if (tbSender.Text.Replace(" ", "") == "" || tbSender.Text == tbSender.Tag.ToString()) return;
            ArrayList aryTosend = new ArrayList();//发送的对象集合
            Dictionary<string, string> dicTosend = new Dictionary<string, string>();
            //添加牧场号作为重复验证数据
            dicTosend.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicTosend.Add("name", tbSender.Text);
            aryTosend.Add(dicTosend);
            //第一次验证
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigSemen", aryTosend);
        }

        #endregion

        /// <summary>
        /// 定义网格显示序号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        #region 回调方法
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // Both outcomes open the message box. Only true goes on to send the rows through
            // save().
            if (isSuccess)
            {
                operMessageBox(true, "验证已通过，正在保存...");
                save();
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        public void operMessageBox(bool isOpen, string msg = "")
        {
            // Message text and layout are set on every call before the box is opened or closed,
            // with spBG passed as the mask.
            bdMessageBox.msg = msg;//传入消息
            bdMessageBox.spParent = spBG;//传入父容器StackPanel，操作遮罩层使用
            bdMessageBox.clnCount = clnCount;//指定消息框要占据的列数
            bdMessageBox.rowCount = rowCount;//指定消息框要占据的行数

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


        /// <summary>
        /// Holds the highlighted row and the brush it had before, so that the brush can be put back
        /// when the pointer moves.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            //鼠标移动改变背景色
            Point point = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);

            // The previous row is restored before the new row's brush is read. Otherwise, moving
            // within the same row would save the highlight color as that row's original brush.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            // When the pointer is over no row, the last row stays recorded and is restored again
            // on the next move.
            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);  
                dgrPre = dgr;
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            // Only TextBox content is made read-only. Other kinds of cell content are left as they
            // are.
            if (dgc.Content is TextBox)
            {
                var cont = dgc.Content as TextBox;
                cont.IsReadOnly = true;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same query from page 1 with isExport set.
            FindData(1, true);
        }

        /// <summary>
        /// An empty orderByField means no sort column has been chosen, and the direction defaults
        /// to desc.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";


        /// <summary>
        /// 设置排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Setting Handled stops the grid's own local sort, so sorting is done on the server
            // and the query restarts at page 1.
            e.Handled = true;//阻止原来的自动排序方式
            orderDirection = orderSortColumnDirection;
            // The column must be a DataGridTextColumn with a Binding, because its path is used as
            // the sort field.
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);
            // The direction toggles after each click whatever column was clicked. Starting from
            // desc, clicking column A sorts it desc, and then clicking column B sorts it asc.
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
    #endregion
}
