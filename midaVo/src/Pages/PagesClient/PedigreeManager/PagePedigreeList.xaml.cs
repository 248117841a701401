/*
 * Drives a WPF page with two grids: dgFind shows query results fetched page by page from a server,
 * and dgNew is an entry grid backed by dtSourceNew for new records. Every request is a ClassMsg
 * serialized to bytes and sent over App.tcpClient. Replies come in through the InterNetMessage
 * Reivce* methods, which queue them on the Dispatcher to delegates that hand each message, with
 * this page, to a new C_t_PedigreeList. Entry validation rests on shared state: dicCellErr holds
 * cells marked in error by local checks or by server results, and saving is refused while it is
 * non-empty. Saving has two steps: actionAllCellToServer sends the whole entry table as a check
 * request, and the public save() method sends the actual insert.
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
using System.Data;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.PedigreeManager;
using midaVo.Method;
using midaVo;
using midaVo.CustomControl;
using midaVo.Control.Client.PedigreeManager;

namespace midaVo.Pages.PagesClient.PedigreeManager
{
    /// <summary>
    /// 系谱列表窗体及操作
    /// </summary>
    public partial class PagePedigreeList : Page,InterNetMessage
    {
        #region 全局变量

        /// <summary>
        /// Set just before the local and server repeat checks run in dgNew_CellEditEnding, so it
        /// points to the last checked cell. It is public, so code outside this class can read it.
        /// </summary>
        public DataGridCell dgCurChkCell = null;

        //当前操作类型
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;

        /// <summary>
        /// Cells currently marked in error, keyed by the DataGridCell object itself, with the value
        /// "Err". A non-empty map blocks saving in checkLocalErr and keeps dgNew.repeatCheckOk
        /// false. It is passed by ref to App.localRepeatCheck, which can change it.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Passed by ref to App.localRepeatCheck. actionDicCellErr searches here for an entry whose
        /// keys include the cell's bound field and whose values include its row index. While such
        /// an entry exists, a server-side clear does not remove the cell's error mark.
        /// </summary>
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();//本地验证产生重复项集合

        #endregion

        #region 连接服务器消息处理

        /// <summary>
        /// Server返回的数据处理方法成员
        /// </summary>
        public HandlerSelect mothedSelect = null;
        /// <summary>
        /// Each handler is created in the constructor and is what the matching Reivce* method
        /// queues on the Dispatcher, so it runs on the thread that owns the page's controls.
        /// </summary>
        public HandlerInsert mothedInsert = null;
        public HandlerEdit mothedEdit = null;
        public HandlerDelete mothedDelete = null;
        public HandlerCheckRepeat mothedCheckRepeat = null;

        //执行方法淡出
        public void Select(ClassMsg cmRecv)
        {
            // A new C_t_PedigreeList is created for every reply and receives this page, so it can
            // reach the page's public fields and methods. Within this class it is reached through
            // mothedSelect.
            new C_t_PedigreeList().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_PedigreeList().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_PedigreeList().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_PedigreeList().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_PedigreeList().CheckRepeat(this, cmRecv);
        }

        //等服务器端返回的处理淡出
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // Called from the network side. BeginInvoke queues the handler on the page's UI thread
            // and returns at once, so the receiving side is not blocked while the grids are
            // updated.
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
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        #endregion

        #region 构造函数
        public PagePedigreeList()
        {
            this.InitializeComponent();

            // The delegates must exist before any reply arrives, because the Reivce* methods pass
            // them straight to BeginInvoke.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #endregion

        /// <summary>
        /// dtSourceFind backs dgFind (query results) and dtSourceNew backs dgNew (rows being
        /// entered). Both are created in Page_Loaded with the same schema and the same farmCode
        /// default.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// Headers of the dgNew columns that need a duplicate check. Only 耳号 is listed, so
        /// dgNew_CellEditEnding returns early for every other column.
        /// </summary>
        List<string> lstRepeatCheck;
        /// <summary>
        /// Values of the Grid.Column and Grid.Row attached properties of the page's root grid, read
        /// in Page_Loaded. They are later used as the column and row spans for the overlay, the
        /// edit window and the message box.
        /// </summary>
        int clnCount;
        int rowCount;

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup runs only when App.addSourceToDic accepts this page. The window sizing after
            // this block runs either way.
            if (App.addSourceToDic(this))
            {
                if (App.contextMenuPower(this))//该功能的操作权限
                {
                    LoadContextMenu(dgFind);
                }

                // Tells the entry grid which page class it belongs to; this is the same type name
                // that is sent as ClassMsg.source.
                dgNew.sourceClassName = this.GetType().Name;

                // Clone copies columns only, so this builds an empty table with the
                // M_t_PedigreeList schema. farmCode then defaults to the first row of
                // App.dt_PigFarm, so new rows carry the current farm. The default is set before
                // Copy, so dtSourceNew gets it too as a separate table.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<M_t_PedigreeList>(new M_t_PedigreeList()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceNew = dtSourceFind.Copy();

                dgFind.ItemsSource = dtSourceFind.DefaultView; //填充DataGrid
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                //DataGridComboBox绑定的数据源
                List<Dictionary<string, string>> lstItemBind = new List<Dictionary<string, string>>();
                // Order matters here. The headers 品种, 品系, 性别 and the fields breed, breeds, gender
                // given below follow the same order as the dictionaries in this list.
                Dictionary<string, string> dicVariety = midaVo.Method.Method.GetAllValueFromType("品种");
                lstItemBind.Add(dicVariety);
                Dictionary<string, string> dicStrain = midaVo.Method.Method.GetAllValueFromType("品系");
                lstItemBind.Add(dicStrain);
                // Sex values are fixed, with the key and the displayed text the same.
                Dictionary<string, string> dicSex = new Dictionary<string, string>();
                dicSex.Add("公", "公");
                dicSex.Add("母", "母");
                lstItemBind.Add(dicSex);

                List<string> lstFindClnBind = new List<string> { "耳号", "品种", "品系", "性别", "父亲", "母亲" };
                lstRepeatCheck = new List<string> { "耳号" };

                dgNew.setLstCmbCln(new List<string> { "品种", "品系", "性别" });     // 定义列与ItemsSource绑定集合中的绑定关系
                dgNew.setLstCmbClnBind(new List<string> { "breed", "breeds", "gender" });
                dgNew.setComboxItemSource(lstItemBind);

                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstFindClnBind);
                dgNew.setLstDateClnBind(new List<string> { "birthDate" });
                dgNew.setToUperColumn(new List<string> { "耳号" }); //必须定义在数据源生成之后
            }

            CtrlsOper.MaxWindowClient(this);
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        /// <summary>
        /// 外部调用 刷新ComboBox控件数据源
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0) //无数据就直接返回
                return;

            //刷新ComboBox控件数据源
            List<Dictionary<string, string>> lstItemBind = new List<Dictionary<string, string>>();
            Dictionary<string, string> dicVariety = midaVo.Method.Method.GetAllValueFromType("品种");
            lstItemBind.Add(dicVariety);
            Dictionary<string, string> dicStrain = midaVo.Method.Method.GetAllValueFromType("品系");
            lstItemBind.Add(dicStrain);
            // The list is rebuilt in positional order: variety, strain, yards of type hb, an empty
            // dictionary in the fourth slot, then yards of type ph.
            Dictionary<string, string> dicYard1 = midaVo.Method.Method.getYardNameFromType(new List<string> { "hb" });
            lstItemBind.Add(dicYard1);
            lstItemBind.Add(new Dictionary<string, string>());
            Dictionary<string, string> dicYard2 = midaVo.Method.Method.getYardNameFromType(new List<string> { "ph" });
            lstItemBind.Add(dicYard2);

            dgNew.setComboxItemSource(lstItemBind);
        }

        //右键菜单
        #region 右键菜单loading及hover事件

        /// <summary>
        /// 当前点击的DataGridRow
        /// </summary>
        DataGridRow dgrPre = null;
        /// <summary>
        /// dgrPre行的背景色
        /// </summary>
        SolidColorBrush scb = null;
        #endregion

        #region 按钮事件

        /// <summary>
        /// 录入或返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button text doubles as the mode flag: 录入 means the query panel is showing, 返回
            // means the entry panel is. Switching to entry resets OperMode and rebinds dgNew to
            // dtSourceNew, so rows typed earlier are still there.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;      //每次点击初始化操作模式
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                // Going back only swaps the panels; dtSourceNew keeps its rows.
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// 按耳号并条件查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            #region 界面控制

            // Searching always returns to the query view first, whichever panel was open.
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";
            #endregion

            // Resets sorting to no field and descending, so a fresh search does not keep a column
            // sort chosen earlier in dgFind_Sorting.
            initOrderFieldAndOrderDirection();
            
            // With both boxes empty, the general paged query runs for page 1. Otherwise
            // searchByEarCode is sent for page 1, with the text of txtEarCode as boarEarCode and
            // the text of txtbatchNo as sowEarCode.
            if (txtEarCode.Text.Trim() =="" && txtbatchNo.Text.Trim() == "")
            {
                FindData(1);
            }
            else
            {
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.SelectData;
                cm.mtype = msgType.SendRequest;
                cm.iTargetPageIndex = 1;
                cm.msgRltDisplay = false;
                cm.displayDisabled = true;
                cm.isExport = false;
                cm.isManualQuery = true;
                //request
                cm.source = this.GetType().Name;
                cm.methodName = "searchByEarCode";
                cm.orderByField = orderByField;
                cm.orderDirection = orderDirection;
                cm.target = "jnDataServer.Control.Client.PedigreeManager.C_t_PedigreeList";
                Dictionary<string, string> dicL = new Dictionary<string, string>();
                dicL.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dicL.Add("boarEarCode", txtEarCode.Text.Trim());
                dicL.Add("sowEarCode",  txtbatchNo.Text.Trim());
                cm.aryList.Add(dicL);

                // The request is serialized in DataModule's binary format and sent. A send failure
                // is only shown in a message box.
                byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(buf);
                }
                catch (Exception e1)
                {
                    MessageBox.Show(e1.Message);
                }
                // While this is false, cmbPageGoTo_SelectionChanged ignores selection changes. The
                // field is public, and no method in this class sets it back to true.
                isSelectClick = false;
            }

        }

        /// <summary>
        /// Called before each new search. dgFind_Sorting reads and writes these same three fields.
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// 提交数据到服务器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Local checks come first. The mode is set to Insert and the table is sent for
            // checking only when no error cell remains and all required cells are filled.
            if (!checkLocalErr())
                return;

            OperMode = DataOperMode.Insert;
            actionAllCellToServer();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing only hides the overlay and the edit window; nothing is sent.
            finishEdit();
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the toggle button blocks the update with a duplicate-name message.
            // Otherwise an EditData request carries only the id that btEdit_Click stored in
            // bdEditWindow.Tag, so that Tag must be set before this runs.
            ToggleButton tg = sender as ToggleButton;
            if (tg.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";
            Dictionary<string, string> dicL = new Dictionary<string, string>();
            dicL.Add("id", bdEditWindow.Tag.ToString());
            cm.aryList.Add(dicL);

            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buf);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        #endregion

        #region Context Menu Event

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Needs a selected row in dgFind; cm_Loaded collapses the menu items when SelectedItem
            // is null. After the user confirms, only the row's id string is sent.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除耳号 " + dr["earCode"].ToString() + " 吗？", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                MenuItem mi = sender as MenuItem;
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.DeleteData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.PedigreeManager.C_t_PedigreeList";
                cm.aryList.Add(dr["id"].ToString());
                byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(buf);
                }
                catch (Exception e1)
                {
                    MessageBox.Show(e1.Message);
                }
            }
        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Sets Edit mode and imports the selected row into a one-row table of the same schema,
            // from which the id is read.
            OperMode = DataOperMode.Edit;
            //开启编辑窗口
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = (dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(dr);

            //开启编辑窗口
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            // btnUpdate_Click reads this id back; the Tag is the only link between the edit window
            // and the record being edited.
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();//获取当前带编辑的ID，放在Border上
        }

        #endregion
        #region 保存操作

        /// <summary>
        /// Shows a message and returns false when any cell is still in dicCellErr, or when
        /// dgNew.checkAllData returns a non-empty string, which is shown as the name of a required
        /// column. Returning true lets btnSave_Click go on.
        /// </summary>
        private bool checkLocalErr()
        {
            #region 本机验证

            //本机程序验证窗体中的数据
            //按钮一点击就检测有没有出错单元格
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("录入耳号不能重复！");
                return false;
            }

            string strCln = dgNew.checkAllData();
            if (strCln != "")
            {
                MessageBox.Show("\"" + strCln + "\"是必填项！");
                return false;
            }

            return true;
            #endregion
        }

        /// <summary>
        /// （由保存方法调用）将DataTable里的所有数据依次按单元格检测，并向服务器获取结果
        /// </summary>
        private void actionAllCellToServer()
        {
            // An empty entry table ends the save here: the mode goes back to None and adding rows
            // is enabled again.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            #region 将批次表头数据传给服务器，查看是否已存在
            ClassMsg cm1 = new ClassMsg();
            cm1.methodName = "checkBatch";//用于保存和服务器端返回数据区分
            cm1.cmd = msgCommand.InsertData;
            cm1.mtype = msgType.SendRequest;
            cm1.source = this.GetType().Name;
            cm1.target = "jnDataServer.Control.Client.PedigreeManager.C_t_PedigreeList";

            //将表头数据放入集合
            cm1.aryList.Add(dtSourceNew);

            // The whole dtSourceNew table went in as the only aryList item. If sending fails, only
            // a message is shown and OperMode stays Insert.
            byte[] buf1 = DataModule.Method.Method.GetBinaryFormatData(cm1);
            try
            {
                App.tcpClient.Send(buf1);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
            #endregion

        }

        /// <summary>
        /// （服务器回复后）保存窗体数据到服务器
        /// </summary>
        public void save()
        {
            // Resets OperMode before sending. The same dtSourceNew table is sent as an InsertData
            // request with no methodName, unlike the checkBatch request. On a send failure, the
            // overlay message box is closed with operMessageBox(false) before the error is shown.
            OperMode = DataOperMode.None;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";
            cm.aryList.Add(dtSourceNew);

            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buf);
            }
            catch (Exception e1)
            {
                operMessageBox(false);
                MessageBox.Show(e1.Message);
            }
        }

        #region 批量检测重复性并设置出错单元格

        /// <summary>
        /// Each entry holds two indexes, passed in order to CtrlsOper.GetDataGridCell to locate a
        /// dgNew cell. Every located cell is marked as an error that came from a server result.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] pInt = lstInt[i];
                //当前单元格
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, pInt[0], pInt[1]);
                actionDicCellErr(dgc, true, true);
            }
        }
        /// <summary>
        /// 添加或删除界面中的单元格和错误提示信息
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr"></param>
        /// <param name="isFromServerRltExc"></param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            //根据真假操作指定单元格的错误提示信息
            Dictionary<object, string> rltDic = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            // rltDic holds the existing dicCellErr entry for this exact cell, if there is one, so
            // a cell is never added twice. Marking an error paints a red border and clears
            // dgNew.repeatCheckOk. For server results it also tags the cell, so a later clear can
            // tell the two sources apart.
            if (isErr == true)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));//红色
                if (isFromServerRltExc)
                {
                    dgc.Tag = "FromServerRltExc";
                }

                if (rltDic.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else//代表本地运算时走到这里
            {
                //直接需要在lstIntErr中移除
                if (lstIntErr != null)
                {
                    // Clearing first drops this cell's coordinates from lstIntErr; only the first
                    // matching pair is removed.
                    int[] dgcCoord = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], dgcCoord))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                //直接设置颜色再处理
                if (rltDic.Count != 0)
                {
                    if (isFromServerRltExc)//非本地验证时需进行重复验证
                    {
                        // A server-side clear keeps the mark while a local duplicate for this
                        // field and row is still recorded. For example, if row 2's 耳号 still
                        // repeats another entered row, a server reply saying the code is free
                        // leaves the red border in place. The column must be a DataGridTextColumn
                        // for the field lookup to work.
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        var a = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (a.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        // A local clear removes the border and the entry without looking at the
                        // server tag.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }


                }

                //补调 去除界面上原来已经显示的红色，补调
                if (dicCellErr.Count == 0)
                {
                    // repeatCheckOk turns true again only when no error cell is left anywhere in
                    // dgNew, not just when this one is cleared.
                    dgNew.repeatCheckOk = true;
                }
            }
        }
        #endregion
        #endregion

        #region dgNew事件

        /// <summary>
        /// Name of the grid in front, either 'dgFind' or 'dgNew', set whenever the panels are
        /// switched.
        /// </summary>
        public string curDataGrid;
        /// <summary>
        /// 耳号重复获得校验
        /// </summary>
        public List<int[]> lstIntErr;
        /// <summary>
        /// Runs when a dgNew cell edit ends. Only columns whose header is in lstRepeatCheck are
        /// checked, and blank input is skipped. The local check runs first against dtSourceNew; for
        /// 耳号, a checkEarCode query with the current farm is also sent to the server.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            #region 先清空

            OperMode = DataOperMode.None;

            #endregion

            // The header text, not the bound field, is what gets compared with lstRepeatCheck.
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)//无需重复性验证
                return;

            // Only a text column exposes the Binding that the check relies on; any other column
            // type only shows a message.
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
            }
            else
            {
                //绑定的列名
                string bindField = (((e.Column as DataGridTextColumn).Binding) as Binding).Path.Path;

                // The value is read from the editing TextBox, because at CellEditEnding it has not
                // yet been committed to the DataRow.
                DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
                string strParCellQueryValue = (e.EditingElement as TextBox).Text;
                //若录入值为空，则返回，不执行验证
                if (strParCellQueryValue.Replace(" ", "") == "")
                {
                    return;
                }

                dgCurChkCell = dgc;

                // App.localRepeatCheck may change dicCellErr and lstLocalRepeatDicFieldRowIndex,
                // both passed by ref. A false result only clears repeatCheckOk here; this call
                // never sets it back to true.
                if (!App.localRepeatCheck(dgc, dtSourceNew, this.dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
                {
                    dgNew.repeatCheckOk = false;
                }

                if (e.Column.Header.ToString() == "耳号")
                {
                    ClassMsg cm = new ClassMsg();
                    cm.cmd = msgCommand.SelectData;
                    cm.mtype = msgType.SendRequest;
                    cm.msgRltDisplay = false;
                    cm.displayDisabled = true;
                    cm.methodName = "checkEarCode";
                    cm.source = this.GetType().Name;
                    cm.target = "jnDataServer.Control.Client.PedigreeManager.C_t_PedigreeList";
                    Dictionary<string, string> dicL = new Dictionary<string, string>();
                    dicL.Add("earCode", strParCellQueryValue);
                    dicL.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                    cm.aryList.Add(dicL);

                    byte[] buf1 = DataModule.Method.Method.GetBinaryFormatData(cm);
                    try
                    {
                        App.tcpClient.Send(buf1);
                    }
                    catch (Exception e1)
                    {
                        MessageBox.Show(e1.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 删除行时的事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // NamedObject is the type of the new-item placeholder row, which has no data to
            // recheck.
            if (e.Row.Item.GetType().Name == "NamedObject")
                return;

            // Finds the first error cell on the row being removed and reruns the local repeat
            // check for it, then stops. Only one cell per removed row is rechecked.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgci.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, this.dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }

            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

        #endregion

        #region 方法


        /// <summary>
        /// Hides the overlay and the edit window opened by btEdit_Click. The mode and the id in
        /// bdEditWindow.Tag are left as they are.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }

        #region 右键菜单loading及hover事件

        /// <summary>
        /// 右键菜单
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // The menu's Tag holds the target grid, so cm_Loaded can reach the grid from the
            // sender. The delete item is added to the menu, and App.contextMenuPower then applies
            // this page's permissions to it.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            contextMenu.Tag = dataGrid;
            contextMenu.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem miEdit = new MenuItem();
            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            miEdit.Icon = new Image { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png", System.UriKind.Relative)) };
            miEdit.Click += new RoutedEventHandler(btEdit_Click);

            MenuItem miDel = new MenuItem();
            miDel.Header = "删除";
            miDel.FontSize = 15;
            miDel.Icon = new Image { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", System.UriKind.Relative)) };
            miDel.Click += new RoutedEventHandler(btDel_Click);

            contextMenu.Items.Add(miDel);
            //设置右键菜单中的权限
            App.contextMenuPower(this, contextMenu);

            dataGrid.ContextMenu = contextMenu;

            //只有出现右键菜单才会触发cm_Loaded事件
            contextMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// 右键菜单实现mousehover效果(在这里处理右键菜单在dgBreed上的问题)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            // The mouse position is taken relative to the menu. Outside its Width and Height, the
            // first item's icon is hidden and its text uses the out-of-menu colour; inside, both
            // are restored. A point exactly on an edge matches neither branch. If Width or Height
            // is unset (NaN), every comparison is false and nothing changes.
            ContextMenu cm = sender as ContextMenu;
            Point p1 = Mouse.GetPosition(cm);
            //处理右键菜单区域
            if (p1.X > cm.Width || p1.X < 0 || p1.Y > cm.Height || p1.Y < 0)
            {
                MenuItem firstItem = cm.Items[0] as MenuItem;
                Image firstImg = firstItem.Icon as Image;

                firstImg.Visibility = Visibility.Collapsed;
                firstItem.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p1.X < cm.Width && p1.X > 0 && p1.Y < cm.Height && p1.Y > 0)
            {
                MenuItem firstItem = cm.Items[0] as MenuItem;
                Image firstImg = firstItem.Icon as Image;

                firstImg.Visibility = Visibility.Visible;
                firstItem.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// 进入右键菜单前触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Every item is hidden when the grid has no selection or the pointer is at or above Y
            // 27 in it; otherwise every item is shown.
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dataGrid.ContextMenu.Items[i] as MenuItem;

                Point p2 = Mouse.GetPosition(dataGrid);

                if (dataGrid.SelectedItem == null || p2.Y <= 27)//空白处的坐标为p2.Y < 27,表头为p2.Y < 40
                    mi.Visibility = Visibility.Collapsed;
                else
                    mi.Visibility = Visibility.Visible;
            }
        }

        #endregion
        #endregion

        #region 查询相关
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Right-clicking a row selects it first, so the edit and delete handlers act on the
            // row under the pointer rather than an older selection. Setting Handled stops the menu
            // when nothing is selected or the pointer is within 40 units of the grid's top.
            DataGrid dg = sender as DataGrid;
            Point p3 = Mouse.GetPosition(dg);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, p3);

            #region Visibility控制
            DataGridRow xuanji = dgr;
            if (dgr != null)
            {
                xuanji.IsSelected = true;
                DataRow drSQuery = (xuanji.Item as DataRowView).Row;
            }
            #endregion

            //禁用菜单显示的条件控制
            if (dg.SelectedItem == null || p3.Y <= 40)
                e.Handled = true;

        }
        /// <summary>
        /// No method in this class changes iMaxPageCount. btnNext_Click and btnLast_Click use it as
        /// the upper page bound.
        /// </summary>
        public int iMaxPageCount = 1;//最大页数
        public int iCurrent = 1;//当前页
        /// <summary>
        /// 获取查询条件查询数据
        /// </summary>
        private void FindData(int pageIndex, bool isExport=false)
        {

            // The query sends only farmCode as its condition. The page, export flag and sort field
            // and direction travel in the message's own fields.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport;
            cm.isManualQuery = true;
            //request
            cm.source = this.GetType().Name;
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.methodName = "findListByCondition";
            cm.target = "jnDataServer.Control.Client.PedigreeManager.C_t_PedigreeList";
            Dictionary<string, string> dicL = new Dictionary<string, string>();
            dicL.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dicL);

            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buf);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
            isSelectClick = false;
        }

        
        
        #region 翻页
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Pages are 1-based, and at page 1 Previous sends nothing.
            if (iCurrent > 1)
            {
                iCurrent = --iCurrent;
                FindData(iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // At the last page Next sends nothing; for example, with iMaxPageCount 3 and iCurrent
            // 3, no request is made.
            if (iCurrent < iMaxPageCount)
            {
                iCurrent = ++iCurrent;
                FindData(iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // iCurrent is set before the request is sent, so it holds the last page even if the
            // send fails.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        /// <summary>
        /// True until the first query is sent. FindData and the ear-code search set it to false,
        /// and while it is false the page combo box is ignored.
        /// </summary>
        public bool isSelectClick = true;
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
                return;

            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is parsed as the page number; iCurrent is not updated
                // here.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion


        #endregion
        //添加行号
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is 0-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        /// <summary>
        /// Gives the shared message box its text, the overlay panel and the spans it should cover,
        /// then opens or closes it.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            //提示窗体消息
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = spBG;
            bdMessageBox.clnCount = clnCount;
            bdMessageBox.rowCount = rowCount;

            if (isOpen)
                bdMessageBox.openMessageBox();
            else
                bdMessageBox.closeMessageBox();
        }

        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            
        }

        /// <summary>
        /// Puts back the saved brush of the previously highlighted row, then highlights the row
        /// under the pointer. scb keeps that row's own background so it can be restored on the next
        /// move.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pMouse = e.GetPosition(this.dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pMouse);
            DataGridRow _MouseAt = dgr;
            if (dgrPre != null)
                dgrPre.Background = scb;
            if (dgr != null)
            {
                scb = _MouseAt.Background as SolidColorBrush;
                _MouseAt.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = _MouseAt;
            }
        }

        /// <summary>
        /// 对于单击数值单元格情形，将单元格的IsReadOnly属性置为true，禁止输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only cells whose Content is a TextBox are made read-only when they get focus.
            DataGridCell dgc = sender as DataGridCell;

            if (dgc.Content is TextBox)
                (dgc.Content as TextBox).IsReadOnly = true;
        }

        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // The branch is chosen by the path of the combo box's SelectedValue binding.
            Binding bindSelectedValue = BindingOperations.GetBinding(cmb, Selector.SelectedValueProperty);
            string bindPath = bindSelectedValue.Path.Path;

            if (cmb.SelectedValue == null) return;

            // For outRoomNumber, the batchNo choices are rebuilt from App.dt_t_batchHistory. It
            // takes rows with status 未结算, batch type hbmz and the chosen room number, ordered by
            // createTime, with the batch number as both key and text. Distinct removes repeated
            // batch numbers before ToDictionary, and createTime must parse as a date or the query
            // throws.
            if (bindPath == "outRoomNumber")
            {
                Dictionary<string, string> dic = null;
                dic = (from c in App.dt_t_batchHistory.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime"))).Where(c => (c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString() && c.Field<string>("batchType") == "hbmz"))
                       select new { _name = c.Field<string>("batchNo"), _value = c.Field<string>("batchNo") }).Distinct().ToDictionary(k => k._value, v => v._name);
                dgNew.resetComboxItemSource("batchNo", dic);
            }
            else if (bindPath == "batchNo" && cmb.SelectedValue.ToString() != "")
            {
                //cmb.SelectedValue == null 表示修改单元格情形
                string str = dgNew.getCellValueFromBindField("moveDate", false);
                // A non-empty batch choice sends the current moveDate cell text and the batch
                // number to the server.
                getBuyFarmFromBatchNo_calcCurrentPigCount(str, cmb.SelectedValue.ToString());
            }
            
        }
        private void getBuyFarmFromBatchNo_calcCurrentPigCount(string moveDate, string batchNo)
        {
            // An empty batch number sends nothing, so the date-picker handler below sends nothing
            // until a batch is chosen.
            if (batchNo == "") return;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false; //非标准通讯
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_backupMove";
            cm.methodName = "getBuyFarmFromBatchNo_calcCurrentPigCount";

            Dictionary<string, string> dicL = new Dictionary<string, string>();
            dicL.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicL.Add("moveDate", moveDate);
            dicL.Add("batchNo", batchNo);
            cm.aryList.Add(dicL);

            byte[] buf = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buf);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export reuses the paged query from page 1 with isExport set.
            FindData(1, true);
        }

        string orderByField = "";            //排序的列名
        string orderDirection = "desc";      //排序方向
        string orderSortColumnDirection = "desc";   //当前列的排序方向
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled stops the grid's own sort; instead the order is requested from the server
            // through FindData. The direction used is the one stored by the previous click, which
            // is then flipped: first click desc, second asc, third desc. The stored direction is
            // shared by all columns, and the column must be a DataGridTextColumn.
            e.Handled = true;

            orderDirection = orderSortColumnDirection;
            orderByField = (((e.Column as DataGridTextColumn).Binding) as Binding).Path.Path;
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

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // Either value may be empty. With an empty batch number, the called method returns
            // without sending.
            string str = dgNew.getCellValueFromBindField("moveDate", false);
            string str1 = dgNew.getCellValueFromBindField("batchNo", false);
            getBuyFarmFromBatchNo_calcCurrentPigCount(str,str1);
        }

        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            // Reads the text in column index 10 of dgNew's current row as an integer. Text that
            // does not parse, including empty text, or a value of zero or less shows a message and
            // returns false.
            int currentPigCount = 0;
            try
            {
                currentPigCount = int.Parse(new CtrlsOper().GetDataGridCellText(dgNew, App.getDataGridCurItemIndex(dgNew), 10));
            }
            catch (Exception)
            {
                MessageBox.Show("当前存栏头数无法识别！\r\n请注意：当前存栏头数是由您选择的'转出批次'自动计算出来的。");
                return false;
            }

            if (currentPigCount <= 0)
            {
                MessageBox.Show("当前存栏头数必须大于零！");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Delegate types for the five handler fields; each takes the received ClassMsg.
        /// </summary>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerSelect(ClassMsg cmRecv);
    }
}
