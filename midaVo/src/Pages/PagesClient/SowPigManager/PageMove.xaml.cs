/*
 * A data-entry and query page for move records, each holding an ear code, a move date and a
 * destination pen, with two grids: dgFind shows server query results and dgNew holds rows typed in
 * before saving. Every request is a ClassMsg that is serialized and sent through App.tcpClient to
 * the server-side C_t_move target. Replies come back through the Reivce methods, which queue them
 * on the UI dispatcher and then hand the page to a fresh C_t_move handler. Ear-code duplicates are
 * tracked in dicCellErr and lstIntErr, and either one can block saving. Page_Loaded must run
 * before any button or grid handler, because it creates the tables and the duplicate-check column
 * list that those handlers use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DataModule;
using midaVo;
using midaVo.Control.Client.SowPigManager;
using System.Data;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// PageMove.xaml 的交互逻辑
    /// </summary>
    public partial class PageMove : Page, InterNetMessage
    {
        /// <summary>
        /// These delegate fields point at the handler methods below, so that Dispatcher.BeginInvoke
        /// can run them on the UI thread with the received message as their argument.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// Set in dgNew_CellEditEnding to the cell whose text was just checked for duplicates.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// Holds "dgNew" while the entry panel is shown and "dgFind" while the query panel is
        /// shown.
        /// </summary>
        public string curDataGrid;
        /// <summary>
        /// Set to Insert while a batch save is under way and to Edit when a row is opened for
        /// editing; reset to None when editing or saving starts over.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;
        /// <summary>
        /// Pairs of grid indices for cells the server flagged; actionDicCellErr removes a pair once
        /// that cell's error is cleared.
        /// </summary>
        public List<int[]> lstIntErr;
        /// <summary>
        /// Keys are dgNew cells that currently show a duplicate error. While any entry is present,
        /// checkLocalErr refuses to save.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();//cell对象+cell的错误信息
        /// <summary>
        /// Filled by App.localRepeatCheck (passed by ref); each dictionary maps a field to a row
        /// index that clashes locally, and actionDicCellErr reads it.
        /// </summary>
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Not a column count: this is the Grid.Column value of the page's root Grid, read in
        /// Page_Loaded and then used as a span for the overlay and edit window.
        /// </summary>
        private int clnCount;
        private int rowCount;
        /// <summary>
        /// Headers of dgNew columns whose values must not repeat; only these columns trigger checks
        /// in dgNew_CellEditEnding.
        /// </summary>
        List<string> lstRepeatCheck; //列 检查重复
        /// <summary>
        /// cmbPageGoTo_SelectionChanged only sends a page request while this is true; FindData sets
        /// it to false after each query.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// iCurrent is kept between 1 and iMaxPageCount by the previous/next buttons.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1; //当前页

        /// <summary>
        /// Pen key to display name; the key is what FindData sends as roomNumber.
        /// </summary>
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();  //源comoobox元素值
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();  //源comoobox元素值
        /// <summary>
        /// The row last highlighted by dgFind_MouseMove, and its brush before highlighting, so that
        /// the brush can be put back.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        /// <summary>
        /// Sort field and direction sent with each query; orderSortColumnDirection is the direction
        /// the next column-header click will use.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";
        public PageMove()
        {
            // The XAML controls must exist before any handler can touch them; the delegates are
            // bound afterwards.
            InitializeComponent();
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        #region 实现服务器 回复 且客户端调用 service方法
        /// <summary>
        /// Called with server replies, possibly off the UI thread. BeginInvoke queues the handler
        /// on the dispatcher and returns without waiting for it.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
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
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);

        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        #endregion

        #region InterMeaasge Method
        /// <summary>
        /// Each reply is handled by a new C_t_move instance that receives this page, so no handler
        /// state carries over between replies.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_move().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_move().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_t_move().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new C_t_move().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_move().CheckRepeat(this, cmRecv);
        }
        #endregion

        /// <summary>
        /// Builds the tables, grid settings and combo sources once the page is shown.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // All setup inside this block happens only when App.addSourceToDic returns true. The
            // window sizing and the span reading at the end run in either case.
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }


                dgNew.sourceClassName = this.GetType().Name;

                //find data
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.SowPigManager.M_t_move()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                #region dggrid控件init start
                //以下是新增操作即dgNew初始化设置
                List<Dictionary<string, string>> lstDicCln = new List<Dictionary<string, string>>();
                //初始化下拉框数据源及添加相关dicClnName-->lstDicCln
                Dictionary<string, string> dicClnName = midaVo.Method.Method.getYardNameFromType(new List<string>() { "ph", "cz", "hb" }, false);
                lstDicCln.Add(dicClnName);
                // Headers of the columns the user types into in dgNew.
                List<string> lstClnName = new List<string>() { "耳号", 
                    "转移日期", "转入栋位"
                };

                //CheckRepeat start
                lstRepeatCheck = new List<string>() { "耳号" };
                //CheckRepeat end
                dgNew.setLstCmbCln(new List<string>() { "转入栋位" });
                dgNew.setLstCmbClnBind(new List<string>() { "inRoomNumber" });

                dgNew.setComboxItemSource(lstDicCln);
                dgNew.setInputCopyPre(new List<string>() { "转移日期", "转入栋位" });
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstClnName);
                dgNew.setLstDateClnBind(new List<string>() { "moveDate", });
                //以下是查询操作查询条件初始化设置

                //栋位
                dicCmbSource = midaVo.Method.Method.getYardNameFromType(new List<string>() { "ph", "cz", "hb" },true);
                cmbRoomNumber.ItemsSource = dicCmbSource;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";

                // The destination-pen filter lists only the ph and cz types.
                dicCmbSource2 = midaVo.Method.Method.getYardNameFromType(new List<string>() { "ph", "cz" }, true);
                cmbInRoomNumber.ItemsSource = dicCmbSource2;
                cmbInRoomNumber.DisplayMemberPath = "Value";
                cmbInRoomNumber.SelectedValuePath = "Key";



                // The ear-code column is registered with setToUperColumn.
                dgNew.setToUperColumn(new List<string>() { "耳号" });
                #endregion dggrid控件init end
            }
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
            // Both values are read after MaxWindowClient has run.
            clnCount = Grid.GetColumn((Content as Grid));
            rowCount = Grid.GetRow((Content as Grid));
        }

        /// <summary>
        /// Rebuilds the dgNew combo list with only the ph and cz types, unlike the three types set
        /// in Page_Loaded. It does nothing while dgNew has no current item (CurrentPosition below
        /// 0).
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition<0)
                return;
            List<Dictionary<string, string>> lstDicCln = new List<Dictionary<string, string>>();
            //初始化下拉框数据源及添加相关dicClnName-->lstDicCln
            //栋位
            Dictionary<string, string> dicClnName = midaVo.Method.Method.getYardNameFromType(new List<string>() { "ph", "cz"},false);
            lstDicCln.Add(dicClnName);
            dgNew.setComboxItemSource(lstDicCln);
        }

        /// <summary>
        /// A toggle driven by the button text: "录入" switches to the entry panel and rebinds dgNew
        /// to dtSourceNew; any other text switches back to the query panel.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e) //新增按钮
        {
            if (btnNew.Content.ToString() == "录入")
            {

                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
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

        /// <summary>
        /// Always returns to the query panel, drops any column sort chosen earlier, and requests
        /// page 1.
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
        /// The local duplicate and required-field checks come first; only then is the batch sent
        /// for server-side checking, with OperMode set to Insert.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!checkLocalErr()) return;
            OperMode = DataOperMode.Insert;
            actionAllCellToServer();
        }
         //保存
        //详细编辑 bdEditWindow 关闭按钮
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        //详细编辑 bdEditWindow 更新按钮
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            //名称重复验证

            if (btn.Tag != null)
            {
                MessageBox.Show("名称有重复！");
            }
            else
            {
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.EditData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_move";

                Dictionary<string, string> dic1 = new Dictionary<string, string>();
                dic1.Add("id", bdEditWindow.Tag.ToString());
                cmSend.aryList.Add(dic1);

                byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    App.tcpClient.Send(bytesSend, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        //dgFind右键菜单中 删除按钮
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow drCurRowData = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除耳号 " + drCurRowData["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                return;
            //从服务器上删除数据表中数据行
            MenuItem miTemp = sender as MenuItem;

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_move";

            Dictionary<string, string> dicPara = new Dictionary<string, string>();
            dicPara.Add("id", drCurRowData["id"].ToString());
            dicPara.Add("earCode", drCurRowData["earCode"].ToString());
            dicPara.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dicPara);

            byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bytesSend, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //dgFind右键菜单中 编辑按钮
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;

            DataRow drCurRowData = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dtCur = ((dgFind.ItemsSource as DataView).Table as DataTable).Clone();
            dtCur.ImportRow(drCurRowData);
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            //edit
            bdEditWindow.Tag = dtCur.Rows[0]["id"].ToString();

        }

        #region 新增与修改批处理
        //localErr的处理
        bool checkLocalErr()
        {
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("录入的耳号不能重复！");
                return false;
            }
            else
            {
                string checkRlt = dgNew.checkAllData();
                if (checkRlt != "")
                {
                    MessageBox.Show("\"" + checkRlt + "\"是必填项！");
                    return false;
                }
            }
            return true;
        }
        void actionAllCellToServer()
        {
            // An empty entry table sends nothing: the mode returns to None and row adding is
            // re-enabled.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
            }
            else
            {
                ArrayList aryList = new ArrayList();
                List<int> lstCheckCln = new List<int>();
                for (int i = 0; i < lstRepeatCheck.Count; i++)
                {
                    lstCheckCln.Add((from c in dgNew.Columns
                                     where c.Header.ToString().Equals(lstRepeatCheck[i])
                                     select c.DisplayIndex).ToList()[0]);
                }
                // The whole entry table goes as the single payload with methodName "checkBatch".
                // The progress box opens before Send and is closed again only if Send throws.
                aryList.Add(dtSourceNew);

                ClassMsg cmSend = new ClassMsg();
                cmSend.methodName = "checkBatch";
                cmSend.cmd = msgCommand.InsertData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_move";
                cmSend.aryList = aryList;
                byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    operMessageBox(true, "数据正在保存中...");
                    App.tcpClient.Send(bytesSend, true);
                }
                catch (Exception ex)
                {
                    operMessageBox(false, "");
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Sends the same table as actionAllCellToServer, but without "checkBatch", as the actual
        /// insert. OperMode is cleared before sending.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_move";
            cmSend.aryList.Add(dtSourceNew);
            byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bytesSend, true);
            }
            catch (Exception ex)
            {
                operMessageBox(false, "");
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Marks the dgNew cell at each index pair as a server-reported error, so the tag and red
        /// border are set.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] iaCurCell = lstInt[i];
                DataGridCell dgcCurErr = new midaVo.Method.CtrlsOper().
                GetDataGridCell(dgNew, iaCurCell[0], iaCurCell[1]);
                actionDicCellErr(dgcCurErr, true, true);
            }

        }
        /// <summary>
        /// Adds or clears one cell's duplicate error and keeps dgNew.repeatCheckOk in step with
        /// dicCellErr.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            #region 获取匹配的dgc的<dgc,dicCellErr>对，匹配的<dgc,dicCellErr>对本应只有0个或1个
            // Keys are compared by Equals on the cell object, so at most one entry can match.
            Dictionary<object, string> dicTemp = dicCellErr.Where(c =>
            { KeyValuePair<object, string> kvp = c; return (kvp.Key as DataGridCell).Equals(dgc); }).ToDictionary(k => k.Key, v => v.Value);
            #endregion
            #region isErr==true时的逻辑
            // Marking an error turns the border red and adds the cell only if it is absent,
            // because Dictionary.Add would throw on a repeated key.
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (isFromServerRltExc)
                {
                    dgc.Tag = "FromServerRltExc";
                }
                if (dicTemp.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            #endregion
            #region isErr==false时的逻辑
            else
            {
                // Removes only the first index pair equal to this cell's row and column.
                if (lstIntErr != null)
                {
                    int[] iRowColumn = new midaVo.Method.CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], iRowColumn))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                if (dicTemp.Count != 0)
                {
                    // A server-flagged cell stays in error while a local entry remains that has
                    // this field as a key and this row among its values. For example, with
                    // {"earCode": 2} present, clearing the server error on row 2 keeps the red
                    // border.
                    if (isFromServerRltExc)
                    {
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        IEnumerable<Dictionary<string, int>> lstDicLocal = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (lstDicLocal.Count() == 0)
                        {

                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }

                }
                // Only when no errors remain does repeatCheckOk become true again.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
            #endregion
        }
        #endregion


        /// <summary>
        /// Runs local and server duplicate checks on a cell in a watched column after it has been
        /// edited.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            // Edits in columns not listed in lstRepeatCheck return before any check.
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
            }
            else
            {
                string field = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                // The cell is taken from the editing TextBox's parent, and the text is read before
                // the edit is committed to the row.
                DataGridCell dgcCurErr = (e.EditingElement.Parent as DataGridCell);
                string strContent = (e.EditingElement as TextBox).Text;
                // Blank text, including text made only of spaces, skips both checks.
                if (strContent.Replace(" ", "") == "")
                {
                    return;
                }
                dgCurChkCell = dgcCurErr;
                //local check

                if (!App.localRepeatCheck(dgcCurErr, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
                {
                    dgNew.repeatCheckOk = false;
                }
                // Only the ear-code column is also checked on the server. The reply is handled
                // through ReivceSelect, with no result pop-up because msgRltDisplay is false.
                if (e.Column.Header.ToString() == "耳号")
                {
                    ClassMsg cmSend = new ClassMsg();
                    cmSend.cmd = msgCommand.SelectData;
                    cmSend.mtype = msgType.SendRequest;
                    cmSend.msgRltDisplay = false;
                    cmSend.displayDisabled = true;
                    cmSend.methodName = "checkEarCode";
                    cmSend.source = GetType().Name;
                    cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_move";

                    Dictionary<string, string> dic1 = new Dictionary<string, string>();
                    dic1.Add("earCode", strContent);
                    dic1.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                    cmSend.aryList.Add(dic1);

                    byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                    try
                    {
                        App.tcpClient.Send(bytesSend, true);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// When a row leaves dgNew, re-runs the local check for the first error cell found in that
        /// row, so that duplicate marks tied to it are re-evaluated.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            //解决wpf datagrid bug 当有一行超出当前窗体需要滚动条下拉显示内容时，
            //列数较少，如何设置col和row的span属性，在滚动上下移动时，
            //滚动条控件会覆盖datagrid
            //打开unloadingrow后，可在取消设定col和row的span属性的情况下，解决滚动条覆盖更新的bug
            if (e.Row.Item.GetType().Name == "NamedObject")
            {
                return;
            }
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dci.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }
            // Clears the grid-wide duplicate flag once no errors remain.
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }
        /// <summary>
        /// Hides the overlay and edit window opened by btEdit_Click.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Builds a context menu with a single delete item. The menu's Tag holds the grid so
        /// cm_Loaded can find it, and App.contextMenuPower receives the menu before it is attached.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, System.Windows.Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem mi1 = new MenuItem();
            mi1.Header = "删除";
            mi1.FontSize = 15;
            mi1.Icon = new Image() { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            mi1.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(mi1);

            App.contextMenuPower(this, cm);
            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        //ContextMenu cm mousemove 
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cmS = sender as ContextMenu;
            Point pCur = Mouse.GetPosition(cmS);
            if (pCur.X > cmS.Width || pCur.X < 0 || pCur.Y > cmS.Height || pCur.Y < 0)
            {
                {
                    //Mouse Out
                    MenuItem miCurrent = cmS.Items[0] as MenuItem;
                    Image img1 = miCurrent.Icon as Image;
                    img1.Visibility = Visibility.Hidden;
                    miCurrent.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                }
            }
            else if (pCur.X < cmS.Width && pCur.X > 0 && pCur.Y < cmS.Height && pCur.Y > 0)
            {
                MenuItem miCurrent = cmS.Items[0] as MenuItem;
                Image img1 = miCurrent.Icon as Image;
                img1.Visibility = Visibility.Visible;
                miCurrent.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        //ContextMenu cm Loaded
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi1 = dg.ContextMenu.Items[i] as MenuItem;
                Point pCur = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || pCur.Y <= 27)
                {
                    mi1.Visibility = Visibility.Hidden;
                }
                else
                {
                    mi1.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Right-clicking a row selects it first, so btDel_Click acts on that row. Opening is
        /// cancelled when nothing is selected or the pointer is 40 units or less from the grid's
        /// top.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point pt = Mouse.GetPosition(dg);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, pt);

            if (dgr != null)
            {
                dgr.IsSelected = true;
                DataRow drTemp = (dgr.Item as DataRowView).Row;

            }
            if (dg.SelectedItem == null || pt.Y <= 40)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sends one findListByCondition query for the given page with the current filters and
        /// sort. Unset combos and dates are sent as empty strings, and dates use yyyy-MM-dd. Export
        /// requests use the same query with isExport set.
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
            cm.source = GetType().Name;
            cm.methodName = "findListByCondition";
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_move";

            Dictionary<string, string> dic1 = new Dictionary<string, string>();
            dic1.Add("earCode", txtEarCode.Text);
            dic1.Add("roomNumber", cmbRoomNumber.SelectedValue==null?"": cmbRoomNumber.SelectedValue.ToString());
            dic1.Add("inRoomNumber", cmbInRoomNumber.SelectedValue == null ? "" : cmbInRoomNumber.SelectedValue.ToString());
            dic1.Add("startMoveDate", dpStartMoveDate.SelectedDate == null ? "" : ((DateTime)dpStartMoveDate.SelectedDate).ToString("yyyy-MM-dd"));
            dic1.Add("endMoveDate", dpEndMoveDate.SelectedDate == null ? "" : ((DateTime)dpEndMoveDate.SelectedDate).ToString("yyyy-MM-dd"));
            dic1.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dic1);

            byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bytesSend, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Cleared even when Send throws.
            isSelectClick = false;
        }
        #region data grid 下方 btn 翻页按钮
        //首页
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }
        //上一页
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // iCurrent changes before the request. For example, with iCurrent 3, Previous sends
            // page 2 and leaves iCurrent at 2; at iCurrent 1 it does nothing.
            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }
        //下一页
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // With iCurrent equal to iMaxPageCount, Next sends nothing.
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }
        //末页
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        #endregion
        //ComboBox SelectionChanged 转到指定页
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
                return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text must parse as an integer, because Convert.ToInt32
                // throws otherwise.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)//datagrid行列自动增加行号
        {
            // Row numbers start at 1: the row at index 0 gets header 1.
            e.Row.Header = e.Row.GetIndex() + 1;

        }
        /// <summary>
        /// Hands the overlay and span values to bdMessageBox on every call, then opens it with msg
        /// or closes it.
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
                bdMessageBox.closeMessageBox();
        }
        /// <summary>
        /// On success, shows the progress box and sends the real insert through save(). On failure,
        /// the box opens with the failure text and stays open.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            //整批次操作结果
            if (isSuccess)
            {

                operMessageBox(true, "验证已通过，正在保存...");
                save();   //整批通过save   
                return;
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }

        }

        /// <summary>
        /// Puts back the previous row's saved brush first, then saves the brush of the row under
        /// the pointer and highlights it. Moving within one row restores and re-highlights it, so
        /// scb keeps the original brush.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pCur = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pCur);
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                scb = ((dgr.Background) as SolidColorBrush);
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        /// <summary>
        /// A TextBox inside a focused cell becomes read-only.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Runs the page-1 query with the export flag set.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);  //查询导出
        }

        /// <summary>
        /// The grid's own sorting is turned off and the server sorts instead. Direction alternates
        /// between clicks on any column: the first click sends desc, the next asc, and
        /// btnFind_Click resets it to desc. Columns must be DataGridTextColumn for the binding path
        /// to be read.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //点击列头排序时不执行系统默认排序方法
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            } else
            {
                orderSortColumnDirection = "desc";
            }
            
           
        }
    }
}
