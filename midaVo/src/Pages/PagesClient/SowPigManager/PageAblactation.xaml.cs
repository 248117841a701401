/*
 * Runs a WPF page for entering and querying weaning records for the first farm in App.dt_PigFarm.
 * It uses two grids: dgFind shows paged, sortable query results from the server, and dgNew is a
 * batch-entry grid. Every request is a ClassMsg serialized and sent over App.tcpClient. Replies
 * come back through the Reivce* interface methods, which queue them onto the UI thread and hand
 * them to a new C_t_ablactation controller together with this page. Saving is two-step:
 * checkLocalErr, then a checkBatch duplicate check of the whole dtSourceNew table, then save()
 * once exeAllCheckSuccessOper(true) is called. dicCellErr, lstIntErr and
 * lstLocalRepeatDicFieldRowIndex hold the duplicate-cell state shared by these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using midaVo.Method;
using DataModule;
using DataModule.Model.Client.SowPigManager;
using DataModule.Method;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// PageAblactation.xaml 的交互逻辑
    /// </summary>
    public partial class PageAblactation : Page, InterNetMessage
    {
        /// <summary>
        /// Each delegate matches one handler's signature, so Dispatcher.BeginInvoke can be given a
        /// typed delegate plus the received message as its argument.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Bound to the matching business methods in the constructor; the Reivce* methods pass
        /// these to BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect = null;
        public HandlerInsert mothedInsert = null;
        public HandlerEdit mothedEdit = null;
        public HandlerDelete mothedDelete = null;
        public HandlerCheckRepeat mothedCheckRepeat = null;

        /// <summary>
        /// Set to Insert before the batch check, to Edit when the edit overlay opens, and back to
        /// None on save, on cell edit end, on an empty table and on entering input mode.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// The last dgNew cell whose text was sent for a duplicate ear-code check; it is set just
        /// before the local and server checks run.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        public bool blnCheckRlt = false;
        /// <summary>
        /// Cells currently marked as duplicates, keyed by the DataGridCell itself with the value
        /// "Err". Any entry blocks saving in checkLocalErr, and dgNew.repeatCheckOk is set back to
        /// true only when this becomes empty.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Query results bound to dgFind; it starts as an empty clone of the model's table schema.
        /// </summary>
        public System.Data.DataTable dtSourceFind;
        /// <summary>
        /// Batch-entry rows bound to dgNew; this whole table is what checkBatch and save() send.
        /// </summary>
        public System.Data.DataTable dtSourceNew;
        /// <summary>
        /// Holds "dgNew" or "dgFind", depending on which panel the input and query buttons last
        /// made visible.
        /// </summary>
        public string curDataGrid;

        //本机重复验证结果字典字段与行索引
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Row and column index pairs for dgNew cells that the server marked as duplicates; an
        /// entry is removed when its cell is cleared in actionDicCellErr.
        /// </summary>
        public List<int[]> lstIntErr;

        #region 没有浏览时，页面的可视范围
        /// <summary>
        /// Read from the root content Grid's Grid.Column and Grid.Row values after the window is
        /// maximised, then used as the column and row spans for the dimming overlay, the edit
        /// window and the message box.
        /// </summary>
        int clnCount = 0;//要使某一列展示，在该范围内
        int rowCount = 0;
        #endregion
        public PageAblactation()
        {
            // The handler delegates must exist before any network reply arrives, because every
            // Reivce* method passes them to BeginInvoke.
            InitializeComponent();
            mothedSelect = new HandlerSelect(this.Select);
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }

        #region 接口实现
        /// <summary>
        /// Called with a received message; BeginInvoke queues the handler on the page's UI thread
        /// and returns without waiting, so controls are touched only from that thread.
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
        //业务逻辑============================================================================
        public void Select(ClassMsg cmRecv)
        {
            // A new controller instance is created for each message and given this page, so it can
            // reach the page's public fields and methods.
            new midaVo.Control.Client.SowPigManager.C_t_ablactation().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.SowPigManager.C_t_ablactation().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.SowPigManager.C_t_ablactation().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.SowPigManager.C_t_ablactation().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.SowPigManager.C_t_ablactation().CheckRepeat(this, cmRecv);
        }
        #endregion end 接口实现

        System.Collections.Generic.List<string> lstRepeatCheck;
        System.Collections.Generic.Dictionary<string, string> dicCmbSource = new System.Collections.Generic.Dictionary<string, string>();
        System.Collections.Generic.Dictionary<string, string> dicCmbSource2 = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// All grid and filter setup runs only when App.addSourceToDic accepts the page; maximising
        /// and reading the layout spans run either way.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //将当前控件加入全局字典 20170323
            if (App.addSourceToDic(this, false))
            {
                //加载右键功能菜单 20170417
                if (App.contextMenuPower(this))
                {
                    // Only dgFind gets the right-click menu, and only when App.contextMenuPower
                    // allows it.
                    LoadContextMenu(dgFind);
                }
                this.dgNew.sourceClassName = this.GetType().Name;
                // Clone copies only the schema of the model's table, so the query grid starts
                // empty.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.SowPigManager.M_t_ablactation()).Clone();
                // New rows default to the first farm's code, so entered rows carry farmCode
                // without user input.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copy of the still-empty table gives dgNew its own table with the same schema and
                // farmCode default.
                dtSourceNew = dtSourceFind.Copy();
                this.dgFind.ItemsSource = dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = this.dtSourceNew.DefaultView;
                List<Dictionary<string, string>> listCmb = new List<Dictionary<string, string>>();
                // Yard names for type "ph" become the dropdown items of the entry grid's combo
                // column; the false argument differs from the true used for the search filters
                // below.
                Dictionary<string, string> dicCmb = midaVo.Method.Method.getYardNameFromType(new List<string>() { "ph" }, false);
                listCmb.Add(dicCmb);

                // The header list, the binding list and listCmb are paired by position: the column
                // "转入栋舍" binds to inRoomNumber and takes listCmb[0] as its items.
                this.dgNew.setLstCmbCln(new List<string>() { "转入栋舍" });
                this.dgNew.setLstCmbClnBind(new List<string>() { "inRoomNumber" });
                this.dgNew.setComboxItemSource(listCmb);
                // The columns checked for duplicates; dgNew_CellEditEnding checks only these
                // headers, and actionAllCellToServer looks them up by header.
                lstRepeatCheck = new List<string>() { "耳号" };
                List<string> lstInputCopyPre = new System.Collections.Generic.List<string>() { "断奶日期", "转入栋舍" };
                dgNew.setInputCopyPre(lstInputCopyPre);
                dgNew.setDataCheckColumn(lstRepeatCheck);
                // Only these four headers are editable in dgNew.
                List<string> lstOnlyCanInput = new System.Collections.Generic.List<string>() { "耳号", "断奶日期", "断奶头数", "转入栋舍" };
                dgNew.setInputColumn(lstOnlyCanInput);
                this.dgNew.setLstDateClnBind(new List<string>() { "ablactationDate" });
                #region 设置表格不可输入类型的列 数字 小数
                this.dgNew.setInputClnNumber(new List<string>() { "断奶头数" });
                // Maps the weaning litter weight column to 1, the value passed to
                // setInputClnDecimal for that column.
                Dictionary<string, int> dicClnPoint = new Dictionary<string, int>() { { "断奶窝重", 1 } };
                this.dgNew.setInputClnDecimal(dicClnPoint);
                #endregion end 设置表格不可输入类型的列 数字 小数

                #region 设置搜索条件 栋舍
                // Search filter for the transfer-in house; SelectedValuePath "Key" means FindData
                // sends the dictionary key while the combo shows the value.
                dicCmbSource = midaVo.Method.Method.getYardNameFromType(new List<string>() { "ph" }, true);
                cmbInRoomNumber.ItemsSource = dicCmbSource;
                cmbInRoomNumber.DisplayMemberPath = "Value";
                cmbInRoomNumber.SelectedValuePath = "Key";
                // Second filter built the same way from type "cz" yards and sent as roomNumber.
                dicCmbSource2 = midaVo.Method.Method.getYardNameFromType(new List<string>() { "cz" }, true);
                cmbRoomNumber.ItemsSource = dicCmbSource2;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";
                #endregion

                // Ear codes typed into dgNew are set to upper case by the grid.
                dgNew.setToUperColumn(new List<string>() { "耳号" });
            }
            // The spans are read after MaxWindowClient, so they reflect the maximised layout.
            CtrlsOper.MaxWindowClient(this);
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }


        /// <summary>
        /// 更新 防止同批新建的耳号等重复 20170305
        /// </summary>
        public void refreshComboBoxSource()
        {
            // With no current item in dgNew there is nothing to refresh; otherwise the "ph" combo
            // items are rebuilt and reassigned to the grid.
            if (this.dgNew.Items.CurrentPosition < 0) return;
            System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> listCmb = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
            System.Collections.Generic.Dictionary<string, string> dicCmb = midaVo.Method.Method.getYardNameFromType(new System.Collections.Generic.List<string>() { "ph" }, false);
            listCmb.Add(dicCmb);
            this.dgNew.setComboxItemSource(listCmb);
        }
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button text itself serves as the mode flag: "录入" switches to the entry panel and
            // relabels the button "返回", and the other branch switches back.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                this.dpSelect.Visibility = Visibility.Collapsed;
                this.dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // Rebinding makes sure dgNew shows dtSourceNew each time input mode opens.
                this.dgNew.ItemsSource = this.dtSourceNew.DefaultView;
            }
            else
            {
                curDataGrid = "dgFind";
                this.dpSelect.Visibility = Visibility.Visible;
                this.dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            this.dpSelect.Visibility = Visibility.Visible;
            this.dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";
            #region 用于切换查询后 点击排序或直接导出 需求：排列后 再点排序记录该如何排 点排序后 再点导出的依据是什么 三个参数确定谁排前 谁排后
            // Sorting is reset to no field and descending before the new query, so a sort or
            // export after a fresh search starts from the default order.
            initOrderFieldAndOrderDirection();
            #endregion
            FindData(1);
        }

        /// <summary>
        /// Resets the sort field, the direction sent with queries, and the direction the next
        /// header click will use.
        /// </summary>
        private void initOrderFieldAndOrderDirection() {
            this.orderByField = "";
            this.orderDirection = "desc";
            this.orderSortColumnDirection = "desc";
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent while local duplicates or missing required values exist.
            if (!this.checkLocalErr())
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

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the toggle button is treated as a duplicate-name flag and blocks
            // the update.
            System.Windows.Controls.Primitives.ToggleButton button = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (button.Tag != null)
            {
                MessageBox.Show("名称有重复！");
            }
            else
            {
                #region 验证无误 修改
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.EditData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_ablactation";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // bdEditWindow.Tag holds the row id stored by btEdit_Click; only the id is sent
                // with the edit request.
                dic.Add("id", bdEditWindow.Tag.ToString());
                cmSend.aryList.Add(dic);
                Byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    App.tcpClient.Send(data, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                #endregion
            }
        }

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Requires a selected DataRowView; the context menu hides its items when nothing is
            // selected.
            System.Data.DataRow dr = ((this.dgFind.SelectedItem) as System.Data.DataRowView).Row;
            // Anything other than Yes on the confirmation dialog stops the delete before any
            // message is built.
            if (MessageBox.Show("确定删除耳号 " + dr["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Error) != MessageBoxResult.Yes)
            {
                return;
            }
            MenuItem mi = sender as MenuItem;
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_ablactation";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // id, earCode and the first farm's code form the delete request's only parameter
            // dictionary.
            dic.Add("id", dr["id"].ToString());
            dic.Add("earCode", dr["earCode"].ToString());
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dic);
            Byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;
            // The selected row is imported into an empty clone of the source table, and then only
            // its id is read.
            System.Data.DataRow dr = ((this.dgFind.SelectedItem) as System.Data.DataRowView).Row;
            System.Data.DataTable dt = ((this.dgFind.ItemsSource) as DataView).Table.Clone();
            dt.ImportRow(dr);
            // Shows a black backdrop and the edit window spanning the stored layout range, then
            // stores the row id in the window's Tag for btnUpdate_Click.
            this.spBG.Background = System.Windows.Media.Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);
            this.spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(this.bdEditWindow, clnCount);
            Grid.SetRowSpan(this.bdEditWindow, rowCount);
            this.bdEditWindow.Visibility = Visibility.Visible;
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();

        }

        #region 保存数据
        /// <summary>
        /// 本机验证是否有错误 20170302
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // Any entry in dicCellErr counts as a duplicate ear code, whichever checked cell holds
            // it.
            if (this.dicCellErr.Count != 0)//本地重复了
            {
                MessageBox.Show("录入耳号不能重复！");
                return false;
            }
            // An empty string means every required value is present; any other returned text is
            // shown in quotes as the name of the missing field.
            string isOk = this.dgNew.checkAllData();
            if (isOk != "")
            {
                MessageBox.Show("\"" + isOk + "\"" + "是必填项！");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 调用服务端全部检测，全部检测成功后保存 批量验重
        /// </summary>
        private void actionAllCellToServer()
        {
            //1、服务端检测
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                this.dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }
            ArrayList aryMsg = new ArrayList();
            List<int> lstClnHeaderIndex = new List<int>();
            for (int i = 0, j = lstRepeatCheck.Count; i < j; i++)
            {
                lstClnHeaderIndex.Add(this.dgNew.Columns.Where(c => c.Header.ToString() == lstRepeatCheck[i]).Select(c => c.DisplayIndex).ToList()[0]);
            }
            // The whole entry table travels as the single aryList item; methodName "checkBatch"
            // asks the server to check it for duplicates rather than insert it.
            aryMsg.Add(dtSourceNew);
            ClassMsg cmSend = new ClassMsg();
            cmSend.methodName = "checkBatch";
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_ablactation";
            cmSend.aryList = aryMsg;

            Byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // The progress box opens before sending and is closed only if Send throws;
                // otherwise it stays open until a later operMessageBox call replaces or closes it.
                operMessageBox(true, "数据正在保存中...");
                App.tcpClient.Send(data, true);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Sends dtSourceNew as an InsertData request with no methodName, unlike the checkBatch
        /// request. It is reached from exeAllCheckSuccessOper(true), and the progress box is closed
        /// here only when Send throws.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_ablactation";
            cmSend.aryList.Add(dtSourceNew);
            Byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
        }
        #endregion end 保存数据
        /// <summary>
        /// Each int[] holds a dgNew row index at [0] and column index at [1]; for example {2, 1}
        /// marks the cell at row 2, column 1 as a server-reported duplicate.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0, j = lstInt.Count; i < j; i++)
            {
                int[] iArr = lstInt[i];
                DataGridCell dgc = (new CtrlsOper()).GetDataGridCell(this.dgNew, iArr[0], iArr[1]);
                actionDicCellErr(dgc, true, true);
            }
        }
        /// <summary>
        /// Marks a cell as a duplicate (red border, entry in dicCellErr) or clears it.
        /// isFromServerRltExc tags cells flagged by the server so they are cleared only when no
        /// local duplicate remains.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Holds at most one entry, because dicCellErr is keyed by the cell.
            System.Collections.Generic.Dictionary<object, string> dicFind = dicCellErr.Where(c => c.Key.Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                // Any error marks the grid's duplicate check as failed until dicCellErr empties
                // again.
                this.dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (isFromServerRltExc)
                {
                    dgc.Tag = "FromServerRltExc";
                }
                // The duplicate-key check avoids the exception Dictionary.Add would throw for a
                // cell already marked.
                if (dicFind.Count == 0)
                {
                    this.dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                #region 从服务端检测重复列表中移除该项
                // Removes only the first lstIntErr entry equal to this cell's row and column; the
                // loop breaks right after RemoveAt, so the shifted indexes are never read.
                if (this.lstIntErr != null)
                {
                    int[] curInt = (new CtrlsOper()).GetRowColumnIndexFromCell(this.dgNew, dgc);
                    for (int i = 0, j = this.lstIntErr.Count; i < j; i++)
                    {
                        if (App.compareArr(this.lstIntErr[i], curInt))
                        {
                            this.lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }
                #endregion
                if (dicFind.Count != 0)
                {
                    // A server-flagged cell keeps its red border while
                    // lstLocalRepeatDicFieldRowIndex still has a dictionary holding this binding
                    // field and row index; for example, a field earCode at row 3 stays marked
                    // until no dictionary holds both.
                    if (isFromServerRltExc)//控制无法恢复正常颜色的边界
                    {
                        System.Windows.Controls.DataGridCellInfo cellInfo = new System.Windows.Controls.DataGridCellInfo(dgc);
                        int iRowIndex = this.dgNew.Items.IndexOf(cellInfo.Item);
                        string field = (((System.Windows.Controls.DataGridTextColumn)(dgc.Column)).Binding as System.Windows.Data.Binding).Path.Path;
                        var dicFields = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (dicFields.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            this.dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        // Locally flagged cells are cleared at once.
                        dgc.BorderBrush = null;
                        this.dicCellErr.Remove(dgc);
                    }
                }
                // repeatCheckOk goes back to true only when no marked cell remains.
                if (this.dicCellErr.Count == 0)
                {
                    this.dgNew.repeatCheckOk = true;
                }
            }
        }
        /// <summary>
        /// Runs the duplicate checks when a checked column's cell finishes editing; other columns
        /// return at once.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            this.OperMode = DataOperMode.None;
            if (this.lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
            {
                return;
            }
            // The binding path is read from a DataGridTextColumn, so any other column type is
            // refused with a message.
            if (!(e.Column is System.Windows.Controls.DataGridTextColumn))
            {
                System.Windows.MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string binding = (((System.Windows.Controls.DataGridTextColumn)(e.Column)).Binding as System.Windows.Data.Binding).Path.Path;
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string editStr = (e.EditingElement as System.Windows.Controls.TextBox).Text;//本字段判重
            // Text made only of spaces is skipped; Replace removes only the space character, not
            // tabs.
            if (editStr.Replace(" ", "") == "")
            {
                return;
            }
            dgCurChkCell = dgc;
            // App.localRepeatCheck compares the cell against dtSourceNew and may update dicCellErr
            // and the local duplicate list through ref; a false result marks the grid as failing.
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                this.dgNew.repeatCheckOk = false;
            }
            // Ear codes also go to the sow-pig controller's checkEarCode on the server, with the
            // first farm's code; msgRltDisplay is false for this request.
            if (e.Column.Header.ToString() == "耳号")
            {
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.SelectData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.msgRltDisplay = false;
                cmSend.displayDisabled = true;
                cmSend.methodName = "checkEarCode";
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
                System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
                dic.Add("earCode", editStr);
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cmSend.aryList.Add(dic);
                Byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    App.tcpClient.Send(data, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        /// <summary>
        /// Re-checks duplicates when a dgNew row is removed from view, so marks tied to that row
        /// can be cleared.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // NamedObject is the type of the placeholder item for the grid's blank new row; it has
            // no data to check.
            if (e.Row.Item.GetType().Name == "NamedObject") return;
            for (int i = 0, j = this.dicCellErr.Count; i < j; i++)
            {
                DataGridCellInfo dgcfo = new DataGridCellInfo(this.dicCellErr.ElementAt(i).Key as DataGridCell);
                // Only the first error cell belonging to the unloaded row is re-checked; the loop
                // breaks because localRepeatCheck can change dicCellErr, which the loop indexes
                // into.
                if (dgcfo.Item == e.Row.Item)
                {
                    App.localRepeatCheck(this.dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }
            if (this.dicCellErr.Count == 0)
            {
                this.dgNew.repeatCheckOk = true;
            }
        }
        /// <summary>
        /// 编辑结束
        /// </summary>
        public void finishEdit()
        {
            this.spBG.Visibility = Visibility.Collapsed;
            this.bdEditWindow.Visibility = Visibility.Collapsed;
        }

        #region 右键菜单
        /// <summary>
        /// 加载右键菜单
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu conMenu = new ContextMenu();//创建右键菜单
            conMenu.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            conMenu.Tag = dataGrid;
            conMenu.MouseMove += cm_MouseMove;//移动事件

            #region 行控制菜单
            #region 编辑
            MenuItem cmEdit = new MenuItem();//创建按钮
            cmEdit.Header = "编辑";
            cmEdit.FontSize = 15;
            cmEdit.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png", UriKind.Relative)), };

            cmEdit.Click += btEdit_Click;
            #endregion end 编辑
            #region 删除
            MenuItem cmDel = new MenuItem();//创建按钮
            cmDel.Header = "删除";
            cmDel.FontSize = 15;
            cmDel.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative)), };

            cmDel.Click += btDel_Click;
            #endregion end 删除

            // Only the delete item is added to the menu here.
            conMenu.Items.Add(cmDel);
            #endregion end 行控制菜单

            App.contextMenuPower(this, conMenu);//在加载的时候就加载菜单项


            dataGrid.ContextMenu = conMenu;
            conMenu.Loaded += cm_Loaded;
        }
        /// <summary>
        /// 菜单事件
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu menuItem = sender as ContextMenu;
            Point pt = Mouse.GetPosition(menuItem);
            // Points exactly on an edge (X or Y equal to 0 or the size) match neither branch and
            // leave the item unchanged.
            if (pt.X > menuItem.Width || pt.X < 0 || pt.Y > menuItem.Height || pt.Y < 0)//不在菜单内
            {
                MenuItem m1 = (menuItem.Items[0] as MenuItem);
                Image ii = m1.Icon as Image;
                ii.Visibility = Visibility.Collapsed;
                m1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (pt.X < menuItem.Width && pt.X > 0 && pt.Y < menuItem.Height && pt.Y > 0)//在菜单内
            {
                MenuItem m1 = (menuItem.Items[0] as MenuItem);
                Image ii = m1.Icon as Image;
                ii.Visibility = Visibility.Visible;
                m1.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);

            }
        }
        /// <summary>
        /// 右键菜单生成前先隐藏菜单按钮，再根据情况显示
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            DataGrid dataGrid = cm.Tag as DataGrid;

            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem item = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point pt = Mouse.GetPosition(dataGrid);

                if (dataGrid.SelectedItem == null || pt.Y <= 27)
                {
                    item.Visibility = Visibility.Collapsed;
                }
                else
                {
                    item.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// 右键菜单生成前考虑是否弹出，当点击时，使该行变选中
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            Point pt = Mouse.GetPosition(dataGrid);
            DataGridRow curDgr = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, pt);
            DataGridRow dgr;
            if (curDgr == null)
            {
                dgr = null;
            }
            else
            {
                dgr = curDgr;
                dgr.IsSelected = true;

                System.Data.DataRow dr = (dgr.Item as System.Data.DataRowView).Row;
            }

            // Setting Handled cancels opening when nothing is selected or the pointer is within 40
            // pixels of the top; this limit is stricter than the 27 used in cm_Loaded.
            if (dataGrid.SelectedItem == null || pt.Y <= 40)
            {
                e.Handled = true;
            }
        }
        #endregion end 右键菜单

        #region 查询

        
        /// <summary>
        /// Upper bound for btnNext_Click; public, so it can be set when a query result arrives.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        /// <summary>
        /// Sends findListByCondition with the filter values, requested page, export flag and
        /// current sort. Unset filters are sent as empty strings, and dates as yyyy-MM-dd, so a
        /// start date of 5 March 2017 becomes "2017-03-05".
        /// </summary>
        private void FindData(int pageIndex, bool isExport=false)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "findListByCondition";
            cmSend.orderByField = this.orderByField;
            cmSend.orderDirection = this.orderDirection;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_ablactation";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("earCode", txtEarCode.Text);
            dic.Add("parity",txtParity.Text);
            dic.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            dic.Add("inRoomNumber", cmbInRoomNumber.SelectedValue == null ? "" : cmbInRoomNumber.SelectedValue.ToString());
            dic.Add("startAblactationDate", dpStartAblactationDate.SelectedDate == null ? "" : Convert.ToDateTime(dpStartAblactationDate.SelectedDate).ToString("yyyy-MM-dd"));
            dic.Add("endAblactationDate", dpEndAblactationDate.SelectedDate == null ? "" : Convert.ToDateTime(dpEndAblactationDate.SelectedDate).ToString("yyyy-MM-dd"));
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dic);
            Byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // After every query, cmbPageGoTo_SelectionChanged ignores selection changes until
            // something sets isSelectClick back to true.
            isSelectClick = false;
        }
        #region 分页按钮
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1,false);
        }

        /// <summary>
        /// The page number is decremented before sending, so from page 3 the request is for page 2;
        /// nothing is sent when already on page 1.
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                FindData(--iCurrent,false);
            }
        }

        /// <summary>
        /// Incremented before sending and only while below iMaxPageCount, so with 5 pages, page 5
        /// sends nothing.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent,false);
            }
        }

        /// <summary>
        /// Requests iMaxPageCount directly; with the default of 1 this is page 1.
        /// </summary>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        public bool isSelectClick = true;
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the query while isSelectClick is false, which is the case right after any
            // query.
            if (isSelectClick == false) { return; }
            if (cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion
        /// <summary>
        /// 显示行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based numbers, so the first loaded row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion end 查询 20170312
        /// <summary>
        /// Passes the message, the backdrop panel and the layout spans to bdMessageBox on each
        /// call, then opens or closes it.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            this.bdMessageBox.msg = msg;
            this.bdMessageBox.spParent = this.spBG;
            this.bdMessageBox.clnCount = clnCount;
            this.bdMessageBox.rowCount = rowCount;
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
        /// On success the progress text changes and save() sends the insert; on failure the box
        /// stays open with a save-failed message.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
                operMessageBox(true, "验证已通过，正在保存...");
                this.save();
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }
        /// <summary>
        /// dgrPre and scb remember the previously hovered row and its original brush, so the
        /// highlight can be undone on the next move.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(dgFind);
            DataGridRow curDgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);
            DataGridRow dgr;
            if (curDgr == null)
            {
                dgr = null;
            }
            else
            {
                dgr = curDgr;
            }
            if (dgrPre != null)
            {
                // The previous row's original brush is restored before a new row is highlighted.
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                // The current brush is saved before the hover colour replaces it.
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        /// <summary>
        /// Asks the server's checkDateByEarCode to check a weaning date chosen in dgNew against the
        /// ear code in the same row.
        /// </summary>
        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // Returns when no column is current or the current item is the blank new-row
            // placeholder.
            if (this.dgNew.CurrentColumn == null || this.dgNew.CurrentCell.Item.GetType().Name == "NamedObject") return;
            if (this.dgNew.CurrentColumn.Header.ToString() == "断奶日期")
            {
                DatePicker dp = sender as DatePicker;
                // The ear code is read from column index 2 of the current row, so the check
                // depends on that column order.
                string earCode = (new CtrlsOper()).GetDataGridCellText(this.dgNew, this.dgNew.Items.IndexOf(this.dgNew.CurrentItem), 2);

                // Nothing is sent until both an ear code and a date are present.
                if (earCode == "")
                {
                    return;
                }
                if (!dp.SelectedDate.HasValue)
                {
                    return;
                }
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.SelectData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.msgRltDisplay = false;
                cmSend.displayDisabled = true;
                cmSend.methodName = "checkDateByEarCode";
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
                System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
                string date = dp.SelectedDate.Value.ToString("yyyy-MM-dd");
                dic.Add("earCode", earCode);
                dic.Add("checkDate", date);
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cmSend.aryList.Add(dic);
                Byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    App.tcpClient.Send(data, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Any TextBox shown as cell content is made read-only when its cell gets focus.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell d = sender as DataGridCell;
            if (d.Content is System.Windows.Controls.TextBox)
            {
                (d.Content as System.Windows.Controls.TextBox).IsReadOnly = true;
            }
        }


        #region 排序后的处理
        /// <summary>
        /// 按当前条件和排序导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export repeats the query from page 1 with the current filters and sort, with
            // isExport set.
            FindData(1, true);
        }
        /// <summary>
        /// 用于配合排序取数据
        /// </summary>
        private string orderByField = "";
        /// <summary>
        /// 用于配合排序取数据
        /// </summary>
        private string orderDirection = "desc";
        /// <summary>
        /// Direction the next header click will send; it flips after each sort request and is reset
        /// only by initOrderFieldAndOrderDirection.
        /// </summary>
        private string orderSortColumnDirection = "desc";
        /// <summary>
        /// Server-side sorting: setting Handled stops the grid's own sort, the clicked column's
        /// binding path is sent as the sort field for page 1, and the direction then flips. For
        /// example, the first click sends desc and the next sends asc, even if the second click is
        /// on a different column.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            this.orderDirection = this.orderSortColumnDirection;
            this.orderByField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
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
        #endregion

    }
}
