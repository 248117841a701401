/*
 * Runs a page for recording and querying boar pig moves, with a query grid dgFind filled page by
 * page from server replies and an entry grid dgNew whose rows are checked and then sent to the
 * server. Edits to the 耳号 column are checked locally for duplicates through App.localRepeatCheck
 * and also sent to the server, and the marked cells are tracked in dicCellErr, lstIntErr and
 * lstLocalRepeatDicFieldRowIndex. Replies enter through the Reivce methods, are queued onto the
 * page's dispatcher, and are handed with the page itself to a new C_t_boarPigMove instance.
 * Page_Loaded must finish its setup before either grid or lstRepeatCheck is used.
 */
using DataModule;
using DataModule.Method;
using DataModule.Model;
using DataModule.Model.Client;
using DataModule.Model.Client.BoarPigManager;
using midaVo.Control.Client.BoarPigManager;
using midaVo.Method;
using midaVo.CustomControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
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

namespace midaVo.Pages.PagesClient.BoarPigManager
{
    public partial class PageBoarPigMove : Page, InterNetMessage
    {
        /// <summary>
        /// Binds each handler delegate once so that the Reivce methods can pass it to
        /// Dispatcher.BeginInvoke. All five must be set before any reply arrives, or BeginInvoke
        /// would be given a null delegate.
        /// </summary>
        public PageBoarPigMove()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);

            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);

        }
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the call and returns at once, so the handler runs later on the
            // dispatcher thread, where grid controls may be touched, and never on the caller's
            // thread.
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
        /// Each delegate type matches the signature of its handler and of the BeginInvoke argument
        /// array built in the Reivce methods.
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
        public void Select(ClassMsg cmRecv)
        {
            // A new C_t_boarPigMove is made for every message, so nothing is kept there between
            // replies. Any lasting state lives in this page's public fields, which it receives
            // through `this`.
            new C_t_boarPigMove().Select(this, cmRecv);

        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_boarPigMove().Insert(this, cmRecv);

        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_boarPigMove().Edit(this, cmRecv);

        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_boarPigMove().Delete(this, cmRecv);

        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_boarPigMove().CheckRepeat(this, cmRecv);

        }
        #region Page级
        /// <summary>
        /// Holds the query results. Its schema is cloned from the M_t_boarPigMove model in
        /// Page_Loaded, and it stays null until then.
        /// </summary>
        public DataTable dtSourceFind;
        /// <summary>
        /// Holds the rows being entered. It is copied from the still-empty dtSourceFind, so it has
        /// the same columns and the same farmCode default.
        /// </summary>
        public DataTable dtSourceNew;
        /// <summary>
        /// Set to either "dgNew" or "dgFind" by the mode buttons.
        /// </summary>
        public string curDataGrid;
        public DataGridCell dgCurChkCell = null;
        public DataOperMode OperMode = DataOperMode.None;//用于区分当前的dataGrid的数据录入是插入还是编辑
        public bool blnCheckRlt = false;//检查结果，false表示不正常，为检测到错误
                                        //存储本地验证有错误的单元格对象和错误类型
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Holds {row, column} pairs. It stays null until assigned elsewhere, and actionDicCellErr
        /// removes a pair once its cell is cleared.
        /// </summary>
        public List<int[]> lstIntErr;
        //本地重复验证中对应的字典
        //如录入数据的字段+" " +对应的行的索引，如果字段相同，但值不相同的两个数值放在一起说明此次录入本身重复
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();//每一行的关键字段+" "+行索引的键值对存储着

        /// <summary>
        /// Lists the column headers whose edits start a duplicate check. It is null until
        /// Page_Loaded runs, and dgNew_CellEditEnding reads it on every edit.
        /// </summary>
        private List<string> lstRepeatCheck;

        /// <summary>
        /// The guarded block builds the tables and combos only once per page instance, while the
        /// maximize step and the grid position reads run on every Loaded event.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this))//连续调用多次，只有第一次返回true，以后都是返回false
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }
                dgNew.sourceClassName = this.GetType().Name;
                // Clone copies only the schema, so the query table starts empty.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_boarPigMove()).Clone();

                // Uses the first row of App.dt_PigFarm, so that table must already hold at least
                // one farm row when the page loads.
                dtSourceFind.Columns["farmCode"].DefaultValue= App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copy runs after the default is set, so new rows in the entry table also get the
                // farmCode.
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                //使用哪个dic没什么关系
                List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();

                // The entry combo offers yards of the three types gz, hb and ph, while both query
                // combos below offer only gz.
                Dictionary<string, string> dic = Method.Method.getYardNameFromType(new List<string> { "gz", "hb", "ph" }, false);
                lstDic.Add(dic);
                List<string> lstClnName = new List<string>();
                lstClnName.Add("耳号");
                lstClnName.Add("转移日期");
                lstClnName.Add("当前栋位");
                lstClnName.Add("转入栋位");
                //需要验证正确性的列，初始化其错误信息，从第一列开始算起
                lstRepeatCheck = new List<string> { "耳号" };
                // The combo column header and its bound field are paired by list position: 转入栋位
                // with inRoomNumber.
                dgNew.setLstCmbCln(new List<string> { "转入栋位" });
                dgNew.setLstCmbClnBind(new List<string> { "inRoomNumber" });
                dgNew.setComboxItemSource(lstDic);
                dgNew.setInputCopyPre(new List<string> { "转移日期", "转入栋位" });
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstClnName);
                dgNew.setLstDateClnBind(new List<string> { "moveDate" });
                dicCmbSource = Method.Method.getYardNameFromType(new List<string> { "gz" }, false);
                dicCmbSource = Method.Method.insertEmptyHeaderInDictionary(dicCmbSource);
                cmbRoomNumber.ItemsSource = dicCmbSource;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";

                dicCmbSource2 = Method.Method.getYardNameFromType(new List<string> { "gz" }, false);
                dicCmbSource2 = Method.Method.insertEmptyHeaderInDictionary(dicCmbSource2);
                cmbInRoomNumber.ItemsSource = dicCmbSource2;
                cmbInRoomNumber.DisplayMemberPath = "Value";
                cmbInRoomNumber.SelectedValuePath = "Key";

                dgNew.setToUperColumn(new List<string>() { "耳号" });
            }
            CtrlsOper.MaxWindowClient(this);
            // Reads the Grid.Column and Grid.Row of the root Grid so that operMessageBox can pass
            // them to bdMessageBox.
            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid);
        }
        /// <summary>
        /// Does nothing when dgNew has no current item. Otherwise it rebuilds the entry combo
        /// source with gz yards only, which is narrower than the three types set in Page_Loaded.
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0)
                return;
            //刷新转入库

            List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();
            Dictionary<string, string> dic = Method.Method.getYardNameFromType(new List<string> { "gz" }, false);
            lstDic.Add(dic);
            dgNew.setComboxItemSource(lstDic);
        }
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button caption itself is the mode flag. btnFind_Click also resets it to 录入, so
            // both places must use the same text.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";

                OperMode = DataOperMode.None;
                dgNew.ItemsSource = dtSourceNew.DefaultView;//防止录入完成后，新加一行导致的数量不一致的问题

            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = "录入";

            }

        }
        /// <summary>
        /// Always returns to query mode, resets sorting to no field with descending order, and asks
        /// for page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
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
        /// <summary>
        /// Local checks must pass before anything is sent. OperMode is set to Insert before the
        /// request goes out.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!checkLocalErr())
                return;
            OperMode = DataOperMode.Insert;
            //开始异步验证
            actionAllCellToServer();
        }

        /// <summary>
        /// Casts the selected row directly, which relies on dgFind_ContextMenuOpening and cm_Loaded
        /// hiding or cancelling the menu when no row is selected.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除耳号 " + dr["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！",
                 "警告",
                 MessageBoxButton.YesNo,
                 MessageBoxImage.Error) == MessageBoxResult.Yes)
            {
                MenuItem mi = sender as MenuItem;
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.DeleteData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigMove";
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // The server receives the row id, the ear code and the farm code. The reply comes
                // back through ReivceDelete to Delete.
                dic.Add("id", dr["id"].ToString());
                dic.Add("earCode", dr["earCode"].ToString());

                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cm.aryList.Add(dic);

                // The message is serialized by GetBinaryFormatData and written to App.tcpClient. A
                // send failure is only shown to the user, and nothing is retried.
                byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bt);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        /// <summary>
        /// Has two gates. Any entry left in dicCellErr from a duplicate check blocks saving. After
        /// that, dgNew.checkAllData returns the name shown as a required item, or "" when nothing
        /// is missing.
        /// </summary>
        private bool checkLocalErr()
        {
            //先判断本地验证结果，本地验证通过后再异步验证
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("录入的耳号不能重复！");
                return false;
            }
            //非空验证
            string strErr = dgNew.checkAllData();
            if (strErr != "")
            {
                MessageBox.Show("\"" + strErr + "\"" + "是必填项！");
                return false;
            }
            return true;
        }
        /// <summary>
        /// With no rows, it resets OperMode and lets the user add rows again. Otherwise it sends
        /// all of dtSourceNew as InsertData and opens the overlay, which is closed here only when
        /// the send throws.
        /// </summary>
        private void actionAllCellToServer()
        {
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            //将录入表数据发送到服务器进行验证
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigMove";
            cm.aryList.Add(dtSourceNew);
            byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                operMessageBox(true, "数据正在保存中...");
                App.tcpClient.Send(bt);
            }
            catch (Exception ex)
            {
                operMessageBox(false, "");
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Sends the same InsertData payload as actionAllCellToServer, but resets OperMode to None
        /// first and leaves opening the overlay to exeAllCheckSuccessOper.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigMove";
            cm.aryList.Add(dtSourceNew);
            byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bt);
            }
            catch (Exception ex)
            {
                operMessageBox(false, "");
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Each array is {row, column} in dgNew. Every cell found is marked as a server error, so
        /// its Tag keeps it from being cleared by local checks alone.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] aryPostion = lstInt[i];//行，列
                DataGridCell dataGridCell = new CtrlsOper().GetDataGridCell(dgNew, aryPostion[0], aryPostion[1]);
                actionDicCellErr(dataGridCell, true, true);
            }
        }
        /// <summary>
        /// Keeps at most one dicCellErr entry per cell. A true isErr paints the border red, clears
        /// dgNew.repeatCheckOk and adds the cell if it is absent. A false isErr removes the cell's
        /// lstIntErr pair and unmarks the cell. repeatCheckOk is set back to true only when
        /// dicCellErr becomes empty.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            //操作字典，如果单元格有错误了，那么把就给他打上错误标志
            var dicErrOfCell = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                //表示此cell是服务器返回的错误，如果清除字段集合判断重复的时候，不能清除此字段
                if (isFromServerRltExc)
                {
                    dgc.Tag = "FromServerRltExc";
                }
                if (dicErrOfCell.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                if (lstIntErr != null)
                {
                    //如果此错误行的错误修正，那么从错误列表中删除相应的错误行
                    int[] aryPostion = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    // Removes only the first pair that App.compareArr matches with the cell's
                    // position, then stops.
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], aryPostion))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }

                }
                if (dicErrOfCell.Count != 0)
                {
                    if (isFromServerRltExc)
                    {

                        // Finds the row index and bound field of the cell. If a dictionary holds
                        // that field as a key and that row index as a value (for example, row 3
                        // while the cell sits in row 3), the server mark stays. Note that the key
                        // and the value are checked separately, not as one pair.
                        int iRowIndex = dgNew.Items.IndexOf((new DataGridCellInfo(dgc)).Item);
                        string field = ((((dgc.Column as DataGridTextColumn).Binding) as Binding).Path.Path);
                        var dicTmps = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (dicTmps.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        // A locally marked cell is cleared right away with no dictionary lookup.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }
                }
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }
        /// <summary>
        /// Acts only on the columns listed in lstRepeatCheck, and those columns must be text
        /// columns. The value is read from the editing TextBox because CellEditEnding fires before
        /// the edit is committed to the row.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            #region 提交服务端发送前验证
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
                return;
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }


            string field = (((e.Column as DataGridTextColumn).Binding as Binding).Path.Path);
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string txtValue = (e.EditingElement as TextBox).Text;
            // Only spaces are stripped, so a value made only of spaces is skipped without any
            // check.
            if (txtValue.Replace(" ", "") == "")
                return;
            // A failed local check clears repeatCheckOk. The server query below is still sent
            // either way.
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
                dgNew.repeatCheckOk = false;
            if (e.Column.Header.ToString() == "耳号")
            {

                // Asks the server method checkEarCode about this ear code on this farm, without
                // showing the result. The reply comes back through ReivceSelect to Select.
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.SelectData;
                cm.mtype = msgType.SendRequest;
                cm.msgRltDisplay = false;
                cm.displayDisabled = true;
                cm.methodName = "checkEarCode";
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigMove";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("earCode", txtValue);
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cm.aryList.Add(dic);
                byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bt);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            #endregion
        }
        /// <summary>
        /// When a row is unloaded, looks for the first dicCellErr cell on that row and reruns the
        /// local duplicate check for it. Only one cell is rechecked because of the break.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // The placeholder new row has an item of type NamedObject, not a DataRowView, so it is
            // skipped.
            if (e.Row.Item.GetType().Name == "NamedObject")//新加行没有保存时，可以移动行
            {
                return;
            }
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo cellInfo = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                //从行中找到Item为上面取出的行的Item的cell,然后在当前要滚上去的行那里，遍历本地重复的那个集合，如果发现字段和行索引在同一个字典，那么就修改这个cell的状态
                if (cellInfo.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }

            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }

        }

        #endregion
        #region 展示数据级
        #region ContextMenu设置

        /// <summary>
        /// Builds a one-item menu whose 删除 item calls btDel_Click. cm_MouseMove depends on item 0
        /// being a MenuItem with an Image icon.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            contextMenu.Tag = dataGrid;
            contextMenu.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem mi1 = new MenuItem();
            mi1.Header = "删除";
            mi1.FontSize = 15;
            // The icon is loaded from a relative file path.
            mi1.Icon = new System.Windows.Controls.Image { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };

            mi1.Click += new RoutedEventHandler(btDel_Click);
            contextMenu.Items.Add(mi1);

            App.contextMenuPower(this, contextMenu);

            dataGrid.ContextMenu = contextMenu;

            contextMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// Outside the menu bounds, the icon is hidden and the out-of-menu color is used. Strictly
        /// inside, the icon is shown. A point exactly on an edge (X equal to 0 or to Width) matches
        /// neither branch, so nothing changes.
        /// </summary>
        void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point pt = Mouse.GetPosition(cm);

            if (pt.X > cm.Width || pt.X < 0 || pt.Y > cm.Height || pt.Y < 0)
            {
                MenuItem mi1 = cm.Items[0] as MenuItem;
                Image img1 = (mi1.Icon as Image);
                img1.Visibility = Visibility.Hidden;
                mi1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

            }
            else if (pt.X < cm.Width && pt.X > 0 && pt.Y < cm.Height && pt.Y > 0)
            {
                MenuItem mi1 = cm.Items[0] as MenuItem;
                Image img1 = (mi1.Icon as Image);
                img1.Visibility = Visibility.Visible;
                mi1.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }

        }

        /// <summary>
        /// Hides every item when nothing is selected or the pointer is within the top 27 units of
        /// the grid. Otherwise it shows them.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;

            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point pt = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || pt.Y <= 27)
                {
                    mi.Visibility = Visibility.Hidden;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;

                }
            }

        }
        #endregion
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

            DataGrid dg = sender as DataGrid;
            Point pt = Mouse.GetPosition(dg);
            // Selects the row under the pointer so that btDel_Click deletes the row that was
            // right-clicked.
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, pt);

            if (dgr != null)
            {
                dgr.IsSelected = true;
                DataRow dr = (dgr.Item as DataRowView).Row;
            }
            //如果鼠标点击的地方在表头那边或者不在任何行的位置
            if (dg.SelectedItem == null || pt.Y <= 40)
            {
                e.Handled = true;
            }

        }
        /// <summary>
        /// iCurrent is 1-based. iMaxPageCount starts at 1, which keeps the Next button from moving
        /// until it is raised.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        /// <summary>
        /// Missing filters are sent as "", and dates are sent as yyyy-MM-dd. The same request
        /// serves export when isExport is true.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            //1.生成发送服务器的请求信息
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
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_t_boarPigMove";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("earCode", txtEarCode.Text);
            dic.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            dic.Add("inRoomNumber", cmbInRoomNumber.SelectedValue == null ? "" : cmbInRoomNumber.SelectedValue.ToString());
            dic.Add("startMoveDate", dpStartMoveDate.SelectedDate == null ? "" : dpStartMoveDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("endMoveDate", dpEndMoveDate.SelectedDate == null ? "" : dpEndMoveDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());


            cm.aryList.Add(dic);
            //2.然后异步向服务器发送请求信息
            byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bt);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Cleared after each request so that cmbPageGoTo_SelectionChanged ignores selection
            // changes until isSelectClick is true again.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The pre-decrement keeps iCurrent equal to the requested page. For example, when
            // iCurrent is 3, page 2 is requested and iCurrent becomes 2.
            if (iCurrent > 1)
                FindData(--iCurrent);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                // Stops at iMaxPageCount. For example, with 5 pages and iCurrent at 5, nothing is
                // sent.
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        public bool isSelectClick = true;
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
                return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                // Requests the page number shown in the selected item.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //设置序号
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        private int clnCount;
        private int rowCount;
        /// <summary>
        /// Copies the message, the parent panel and the grid position into bdMessageBox on every
        /// call, then opens or closes it.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            //设置提示信息的style01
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
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // On success, shows the saving message and sends the rows. On failure, the overlay
            // stays open and shows the failure text instead.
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
        /// <summary>
        /// Remembers the last highlighted row and its original brush so it can be restored on the
        /// next move.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);

            // Restores the previous row first, then highlights the row under the pointer. Moving
            // off all rows only restores the previous one.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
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
            // Makes a TextBox in the focused cell read-only.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Sends the current filters and sort order as a page 1 request with the export flag
            // set.
            FindData(1, true);

        }
        /// <summary>
        /// orderDirection is what gets sent, and orderSortColumnDirection is the direction the next
        /// header click will use.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handling the event stops the grid's own sorting, so the server does the ordering.
            // The toggle is shared by all columns: clicking column A sends desc, and then clicking
            // column B sends asc.
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = (((e.Column as DataGridTextColumn).Binding as Binding).Path.Path);
            FindData(1);
            if (orderSortColumnDirection == "desc")
                orderSortColumnDirection = "asc";
            else
                orderSortColumnDirection = "desc";


        }
        #endregion

    }
}
