/*
 * Lets the user enter new sow departure records in an editable grid (dgNew) and query stored ones
 * in a paged, server-sorted grid (dgFind), exchanging serialized ClassMsg requests with the server
 * over App.tcpClient. Replies come in through the InterNetMessage Reivce* methods, which queue the
 * matching handler on the UI thread, and each handler passes the message and this page to a new
 * C_t_departure. Saving happens in two steps: btnSave_Click runs local checks and sends a
 * "checkEarCode" request, and only when exeAllCheckSuccessOper is later called with true does
 * save() send the new table. Duplicate ear-code errors are kept per cell in dicCellErr, which cell
 * edits, row unloading and batchSetCellErr all update and checkLocalErr reads. Query paging and
 * sort state live in fields that FindData reads on every request.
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
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.SowPigManager;
using midaVo;
using midaVo.Control.Client.SowPigManager;

using midaVo.Method;
using midaVo.CustomControl;


namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// PageSowDeparture.xaml 的交互逻辑
    /// </summary>
    public partial class PageSowDeparture : Page,InterNetMessage
    {
        /// <summary>
        /// Delegates wrapping the five handler methods, created once in the constructor so the
        /// Reivce* methods can pass them to Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// Set in dgNew_CellEditEnding to the cell whose ear code was just sent for a single-value
        /// server check.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Becomes Insert when saving starts and Edit when the edit menu opens, and returns to None
        /// after cell edits, after save() and when there is nothing to verify.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;
        /// <summary>
        /// dtSourceFind and dtSourceNew share the M_t_departure schema and the farmCode default set
        /// in Page_Loaded; dgFind shows the first and dgNew edits the second.
        /// </summary>
        public DataTable dtSourceFind;//source
        public DataTable dtSourceNew;//source
        public string curDataGrid;
        /// <summary>
        /// Keys are dgNew cells currently marked as duplicates, and every value added here is
        /// "Err". While it is not empty, checkLocalErr refuses to save.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();  //需本地校验的cell
        /// <summary>
        /// Row and column pairs of flagged cells; actionDicCellErr removes the first matching pair
        /// when a cell is cleared.
        /// </summary>
        public List<int[]> lstIntErr;
        /// <summary>
        /// Passed by reference to App.localRepeatCheck. actionDicCellErr reads it to keep a
        /// server-flagged cell marked while a local duplicate still lists its field and row.
        /// </summary>
        List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        /// <summary>
        /// Column headers whose edits trigger the ear-code checks; compared with e.Column.Header in
        /// dgNew_CellEditEnding.
        /// </summary>
        List<string> lstRepeatCheck;
        /// <summary>
        /// clnCount and rowCount come from Grid.GetColumn and Grid.GetRow of the page Content. They
        /// are used as spans for the mask layer and the edit window, and are passed to the message
        /// box.
        /// </summary>
        int clnCount;
        int rowCount;

        public PageSowDeparture()
        {
            InitializeComponent();

            // The delegates have to exist before any reply arrives, because the Reivce* methods
            // hand them to BeginInvoke.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region  InterNetMessage
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// BeginInvoke queues the handler on the page's Dispatcher so it runs on the thread that
        /// owns the controls, and returns without waiting for it.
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

        /// <summary>
        /// Each handler builds a new C_t_departure and passes this page to it, so the controller
        /// can read and update the page's public fields.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_departure().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_t_departure().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {

            new C_t_departure().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {

            new C_t_departure().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_departure().CheckRepeat(this, cmRecv);
        }

        #endregion
        #region 页面加载、界面按钮事件
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Grid setup runs only when App.addSourceToDic(this, false) returns true. Window
            // maximising and the mask parameters below run in either case.
            if (App.addSourceToDic(this, false))
            {
                // The dgFind context menu is built only when App.contextMenuPower(this) returns
                // true.
                if (App.contextMenuPower(this)) { LoadContextMenu(dgFind); }  //检查权限、并加载菜单

                //加载dg数据
                dgNew.sourceClassName = this.GetType().Name;
                //加载需校验数据格式的列
                List<string> lstDataCheckColumn = new List<string>()
                {
                    "耳号",
                    "死淘日期",
                    "淘汰/死亡/销售"
                };
                lstRepeatCheck = new List<string>()
                         {
                             "耳号"
                         };
                // Clone copies the column layout only, so dtSourceFind starts empty.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<M_t_departure>(new M_t_departure()).Clone();
                // Reads the first row of App.dt_PigFarm, so that table must hold at least one row.
                // New rows then get this farmCode without any input.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // The Copy is taken after the default is set, so dtSourceNew gets the same
                // farmCode default and also starts with no rows.
                dtSourceNew = dtSourceFind.Copy();

                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                // The order of lstDic matches the column lists at the setLstCmbCln calls. Index 0
                // holds the departure type options, and indexes 1 and 2 start empty until
                // dgNew_ComboBoxSelectChangeEvent refills them.
                List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();

                Dictionary<string, string> dic = midaVo.Method.Method.GetAllValueFromType("母猪死淘类型", false, true);


                lstDic.Add(dic);

                // Query-side filter combobox: it shows Value and keeps Key as SelectedValue, which
                // FindData sends as departureType.
                cmDepartureType.ItemsSource = midaVo.Method.Method.GetAllValueFromType("母猪死淘类型", false, true);
                cmDepartureType.DisplayMemberPath = "Value";
                cmDepartureType.SelectedValuePath = "Key";

                Dictionary<string, string> dicCmb2 = new Dictionary<string, string>();
                Dictionary<string, string> dicCmb3 = new Dictionary<string, string>();

                lstDic.Add(dicCmb2);
                lstDic.Add(dicCmb3);

                // The header list and the bound-field list match by position. For example, header
                // "类型" pairs with field departureCause and with lstDic[1].
                dgNew.setLstCmbCln(new List<string>() { "淘汰/死亡/销售", "类型", "原因" });
                dgNew.setLstCmbClnBind(new List<string>() { "departureType", "departureCause", "smallCause" });
                dgNew.setComboxItemSource(lstDic);
                // The duplicate-check columns are lstRepeatCheck, and the three headers in
                // lstDataCheckColumn are passed separately through setInputColumn.
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstDataCheckColumn);
                dgNew.setLstDateClnBind(new List<string>() { "departureDate" });
                List<string> lstNum = new List<string>();
                lstNum.Add("重量(公斤)");
                lstNum.Add("单价(元)");
                lstNum.Add("总金额(元)");
                dgNew.setInputClnNumber(lstNum);
                dgNew.setToUperColumn(new List<string>() { "耳号" });
            }
            CtrlsOper.MaxWindowClient(this);

            #region 遮罩层参数确定

            // Read once on load and reused by btEdit_Click and operMessageBox.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);

            #endregion
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button text is the mode flag: "录入" means the query panel is showing.
            // btnFind_Click also resets it.
            if (btnNew.Content.ToString() == "录入")
            {

                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // Rebinds dgNew to dtSourceNew each time the entry panel opens.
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

            // Switches back to the query panel, resets sorting and requests page 1.
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";

            initOrderFieldAndOrderDirection();

            FindData(1);
        }

        /// <summary>
        /// orderDirection is the direction sent now. orderSortColumnDirection is the direction the
        /// next header click will use.
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            
            // Local checks must pass before anything is sent. The actual save waits for the
            // server's ear-code verification.
            if (!checkLocalErr()) return;

            OperMode = DataOperMode.Insert;
            actionAllCellToServerEarCode();
        }

        private void actionAllCellToServerEarCode()
        {
            // With no rows, the insert mode is undone, row adding is re-enabled and the user is
            // told there is nothing to verify.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            Dictionary<string, string> dicFarmCode = new Dictionary<string, string>();
            Dictionary<string, string> dicEarCode = new Dictionary<string, string>();
            Dictionary<string, string> dicDepartureDate = new Dictionary<string, string>();
            dicFarmCode.Add("farmCode",App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            // Keys carry the row index, so row 0 gives "earCode0" and row 2 gives
            // "departureDate2", and the two dictionaries pair up by index. Rows are read in table
            // order.
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                dicEarCode.Add("earCode" + i.ToString(), dtSourceNew.Rows[i]["earCode"].ToString());  
                dicDepartureDate.Add("departureDate" + i.ToString(), dtSourceNew.Rows[i]["departureDate"].ToString());  
            }

            ClassMsg classMsg = new ClassMsg();
            classMsg.methodName = "checkEarCode";
            classMsg.cmd = msgCommand.InsertData;
            classMsg.mtype = msgType.SendRequest;
            classMsg.source = this.GetType().Name;
            classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_departure";
            // aryList order is farm code, then ear codes, then departure dates, and the whole new
            // table also travels in tables.
            classMsg.aryList.Add(dicFarmCode);
            classMsg.aryList.Add(dicEarCode);
            classMsg.aryList.Add(dicDepartureDate);

            classMsg.tables.Add(dtSourceNew);

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(classMsg);

            try
            {
                // The mask opens before sending. This method closes it only if Send throws; on
                // success it stays open for the reply path, which exeAllCheckSuccessOper changes
                // to new text.
                operMessageBox(true,"数据正在保存中...");
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Always refreshes the message text, parent and spans on bd000MessageBox, then opens or
        /// closes it. msg defaults to empty for the closing call.
        /// </summary>
        public void operMessageBox(bool isOpen,string msg="")
        {
         
            bd000MessageBox.msg = msg;
            bd000MessageBox.spParent = spBG;
            bd000MessageBox.clnCount = clnCount;
            bd000MessageBox.rowCount = rowCount;
            if (isOpen)
            {
                bd000MessageBox.openMessageBox();
            }
            else
            {
                bd000MessageBox.closeMessageBox();
            }

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing only hides the mask and the edit window; the field values stay.
            finishEdit();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the sender stops the request and shows a duplicate-name message.
            ToggleButton btnSender = sender as ToggleButton;
            if (btnSender.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            ClassMsg classMsg = new ClassMsg();
            classMsg.cmd = msgCommand.EditData;
            classMsg.mtype = msgType.SendRequest;
            classMsg.source = this.GetType().Name;
            classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_departure";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The id comes from bdEditWindow.Tag, which btEdit_Click sets. "mark" is the checkbox
            // state as "True" or "False".
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("name", txtName.Text.Trim());
            dic.Add("capacity", txtCapacity.Text.Trim());
            dic.Add("manager", txtManager.Text.Trim());
            dic.Add("mark", chkMark.IsChecked.Value.ToString());
            classMsg.aryList.Add(dic);

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(classMsg);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        #endregion
        #region 右键菜单 删除、修改  及相关的 X按钮事件

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Needs a selected row; dgFind_ContextMenuOpening cancels the menu when nothing is
            // selected. Only the row's id is sent, and only after a Yes.
            DataRow drSel = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删耳号 " + drSel["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                MenuItem mi = sender as MenuItem;
                ClassMsg classMsg = new ClassMsg();
                classMsg.cmd = msgCommand.DeleteData;
                classMsg.mtype = msgType.SendRequest;
                classMsg.source = this.GetType().Name;
                classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_departure";
                classMsg.aryList.Add(drSel["id"].ToString());

                byte[] data = DataModule.Method.Method.GetBinaryFormatData(classMsg);
                try
                {
                    App.tcpClient.Send(data);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Copies the selected row into a one-row clone, so the fields below all read
            // dt.Rows[0].
            OperMode = DataOperMode.Edit;

            DataRow drSel = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = (dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(drSel);
            // Lays the black mask and the edit window over the page using the spans saved on load.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
            txtName.Text = dt.Rows[0]["name"].ToString();
            // txtName.Tag keeps the original name so txtName_LostFocus can skip the repeat check
            // when it is unchanged.
            txtName.Tag = dt.Rows[0]["name"].ToString();
            txtType.Text = dt.Rows[0]["yardType"].ToString();
            txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            txtManager.Text = dt.Rows[0]["manager"].ToString();
            // The checkbox is ticked only when the stored mark text equals "启用".
            chkMark.IsChecked = (dt.Rows[0]["mark"].ToString() == "启用");
        }

        #endregion

        #region 本地数据校验、批量设置错误校验、保存到服务器
        /// <summary>
        /// 本地数据校验
        /// </summary>
        private bool checkLocalErr()
        {
            // Checks run in order: any flagged duplicate cell first, then required fields through
            // dgNew.checkAllData. The first failure shows a message and returns false.
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("耳号不能重复！");
                return false;

            }
            // A non-empty return is shown to the user as the name of a required field.
            string maybeErrStr =  dgNew.checkAllData() ;
            if (maybeErrStr != "")
            {
                MessageBox.Show("\"" + maybeErrStr + "\"是必填项！");
                return false; 
            }

            return true ;
        }

      

        public void save()
        {
            // Called after verification succeeds. Unlike the verify request, the table is the
            // first aryList entry here and msgRltDisplay is false.
            OperMode = DataOperMode.None;

            ClassMsg classMsg = new ClassMsg();
            classMsg.cmd = msgCommand.InsertData;
            classMsg.mtype = msgType.SendRequest;
            classMsg.source = this.GetType().Name;
            classMsg.msgRltDisplay = false;
            classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_departure";
            classMsg.aryList.Add(dtSourceNew);

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(classMsg);
          
            try
            {
                App.tcpClient.Send(data);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Each int[] is a row and column index into dgNew. For example, {3,0} marks the row 3,
        /// column 0 cell as an error that came from the server.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] single = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, single[0], single[1]);
                actionDicCellErr(dgc, true,true);
            }
        }
        public void actionDicCellErr(DataGridCell dgc, bool isErr,bool isFromServerRltExc = false)
        {
            // Holds this cell's existing entry, if there is one; since keys are unique, its count
            // is 0 or 1.
            Dictionary<object, string> dicTmp = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);

            if (isErr)
            {
                // Any error clears dgNew.repeatCheckOk and paints the cell border red. Adding
                // happens only if the cell is not already present, so repeated marks never add
                // duplicate keys.
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));

                // The tag tells later clearing calls that this mark came from the server result.
                if (isFromServerRltExc) { dgc.Tag = "FromServerRltExc";  }

                if (dicTmp.Count == 0)
                { dicCellErr.Add(dgc, "Err"); }
            }
            else
            {
                // Removes only the first lstIntErr pair equal to this cell's row and column.
                if (lstIntErr != null)
                {
                    int[] iRowCol = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], iRowCol))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (dicTmp.Count != 0)
                {

                    // A server-marked cell is cleared only when no local duplicate record lists
                    // this field at this row. For example, if the ear code cell at row 2 is marked
                    // and an entry {"earCode":2} exists, it stays red.
                    if (isFromServerRltExc)
                    {
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        IEnumerable<Dictionary<string, int>> lstTmp = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (lstTmp.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        // Marks set locally are cleared without checking other records.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }
                }

                // repeatCheckOk turns true again only after the last flagged cell is removed.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }
        #endregion

        #region CUD操作后返回信息、刷新text，如修改信息框
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
           
            // Only edits to columns listed in lstRepeatCheck go on; a blank value or only spaces
            // stops before any check.
            OperMode = DataOperMode.None;
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1) return;  //要检测的列需含于lstRepeatCheck

            // The bound field path is taken from a text column binding, so other column types are
            // rejected first.
            if (!(e.Column is DataGridTextColumn)) { MessageBox.Show("要检测的列类型错误！"); return; }
            string field = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string val = (e.EditingElement as TextBox).Text;
            if (val.Replace(" ", "") == "") { return; }

            dgCurChkCell = dgc;
            // The local duplicate check runs first. A false result clears repeatCheckOk, but the
            // server check is still sent.
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex)) { dgNew.repeatCheckOk = false; }
            ArrayList arrayList = new ArrayList();

            // aryList holds the farm code and then the edited value, for the
            // "checkEarCodeForSingle" method.
            arrayList.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString());  
            arrayList.Add(val); 


            ClassMsg classMsg = new ClassMsg();
            classMsg.methodName = "checkEarCodeForSingle";
            classMsg.cmd = msgCommand.CheckRepeat;
            classMsg.mtype = msgType.SendRequest;
            classMsg.msgRltDisplay = false;
            classMsg.source = this.GetType().Name;
            classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_departure";
            classMsg.aryList = arrayList;

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(classMsg);

            try
            {
                App.tcpClient.Send(data);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            //dgNew的unloadingRow时销毁对应的cell错误项
            if (e.Row.Item.GetType().Name == "NamedObject") return;
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                // Finds the first flagged cell on the unloading row and reruns the local check for
                // it. The loop then stops, because that call receives dicCellErr by reference and
                // may change it.
                DataGridCellInfo dgc_Info = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgc_Info.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }
            if (dicCellErr.Count == 0) { dgNew.repeatCheckOk = true; }
        }
        public void finishEdit()
        {
            // Hides the mask and the edit window that btEdit_Click showed.
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }
        #endregion
        #region 公共菜单
        public void LoadContextMenu(DataGrid dataGrid)//供DataGrid添加右键菜单
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, System.Windows.Application.Current.Resources["DefaultContextMenu"]);
            // The grid is stored in Tag so cm_Loaded can find it from the menu.
            cm.Tag = dataGrid;
            cm.MouseMove += cm_MouseMove;

            MenuItem mi = new MenuItem();
            mi.Header = "编辑";
            mi.FontSize = 15;
            mi.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            mi.Click += btEdit_Click;
            MenuItem mi1 = new MenuItem();
            mi1.Header = "删除";
            mi1.FontSize = 15;
            mi1.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            mi1.Click += btDel_Click;
            cm.Items.Add(mi1);


            // Permission filtering gets the menu after its items are added and before it is
            // attached to the grid.
            App.contextMenuPower(this, cm);
            dataGrid.ContextMenu = cm;
            cm.Loaded += cm_Loaded;
        }
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu context = sender as ContextMenu;
            Point point = Mouse.GetPosition(context);
            // Only the first menu item changes. Its icon hides and it uses the out-of-menu color
            // when the pointer is outside, and the reverse when strictly inside. A point exactly
            // on an edge matches neither branch and leaves it unchanged.
            if (point.X > context.Width || point.X < 0.0 || point.Y > context.Height || point.Y < 0.0)
            {
                MenuItem item = context.Items[0] as MenuItem;
                Image image = item.Icon as Image;
                image.Visibility = Visibility.Hidden;
                item.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor); ;
            }
            else if (point.X < context.Width && point.X > 0.0 && point.Y < context.Height && point.Y > 0.0)
            {

                MenuItem item = context.Items[0] as MenuItem;
                Image image = item.Icon as Image;
                image.Visibility = Visibility.Visible;
                item.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Every item is hidden when no row is selected or when the pointer, relative to the
            // grid, is at Y 27 or less.
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point pMenu = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || pMenu.Y <= 27) { mi.Visibility = Visibility.Hidden; }
                else { mi.Visibility = Visibility.Visible; }

            }
        }
        #endregion
        /// <summary>
        /// dgFind右键菜单公共代码
        /// </summary>



        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Right-click first selects the row under the pointer, so the menu acts on that row.
            // The menu is cancelled if nothing is selected or the pointer is at Y 40 or less.
            DataGrid dataGrid = sender as DataGrid;
            Point point = Mouse.GetPosition(dataGrid);
            DataGridRow element = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, point);
            if (element != null)
            {
                element.IsSelected = true;
            }
            if (dataGrid.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }
        }



        #region 分页

        /// <summary>
        /// FindData sets this to false, so cmbPageGoTo ignores selection changes until it becomes
        /// true again.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Upper bound for the next-page and last-page buttons; it starts at 1.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;

        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        Dictionary<string, string> dicCmbSource3 = new Dictionary<string, string>();

        /// <summary>
        /// dgrPre and scb hold the row highlighted by the hover and its original brush, so
        /// dgFind_MouseMove can restore it.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        string orderByField = "";
        string orderDirection = "desc";
        string orderSortColumnDirection = "desc";
        /// <summary>
        /// Sends one query with the current page, sort and filters. Empty text boxes go as empty
        /// strings, while type and cause are added only when a value is selected.
        /// </summary>
        private void FindData(int pageIndex,bool isExport = false)
        {

            ClassMsg classMsg = new ClassMsg();
            classMsg.cmd = msgCommand.SelectData;
            classMsg.mtype = msgType.SendRequest;
            classMsg.iTargetPageIndex = pageIndex;
            classMsg.msgRltDisplay = false;
            classMsg.displayDisabled = true;
            classMsg.isExport = isExport;
            classMsg.isManualQuery = true;
            classMsg.orderByField = orderByField;
            classMsg.orderDirection = orderDirection;
            classMsg.source = this.GetType().Name;
            classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_departure";


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());  

            dic.Add("earCode", txtEarCode.Text.Trim());
            dic.Add("departureDateStart", dpDepartureDateStart.Text.Trim());
            dic.Add("departureDateEnd", dpDepartureDateEnd.Text.Trim());
            if (cmDepartureType.SelectedValue != null) { dic.Add("departureType", cmDepartureType.SelectedValue.ToString()); }
            if (cmDepartureCause.SelectedValue != null) { dic.Add("departureCause", cmDepartureCause.SelectedValue.ToString()); }
    

            classMsg.aryList.Add(dic);

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(classMsg);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Set after every request, including a failed send.
            isSelectClick = false;
        }
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // iCurrent changes before FindData is called. For example, with iCurrent 3 and
            // iMaxPageCount 5, Next sends page 4; at page 5 Next does nothing and Pre sends 4.
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
                FindData(--iCurrent);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
                FindData(++iCurrent);
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(isSelectClick)) return;


            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item text is converted to the page number to request.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Stops when the text is blank or still equals the original name stored in Tag by
            // btEdit_Click.
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
            {
                return;
            }
            ArrayList arrayList = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());  
            dic.Add("name", txt.Text);
            arrayList.Add(dic);
            // The farm code and name go as one dictionary inside the list passed to
            // App.checkRepeatData with the target named here.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig", arrayList);
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1 within the rows loaded, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 所有的校验都完成后，耳号也校验成功后执行data的具体保存操作
        /// </summary>
        /// <param name="isSuccess"></param>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // On success the mask text changes and save() sends the table. On failure the mask is
            // opened with the failure message rather than closed.
            if (isSuccess)
            {
                operMessageBox(true, "校验成功，数据正在保存...");
                save();
            }
            else 
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
            // The previous row's brush is restored before the new one is captured. Hovering the
            // same row twice therefore saves its original brush, not the highlight color.
            if (dgrPre != null) dgrPre.Background = scb;
            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }

        }

        private void dgNew_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        
        private void cmDepartureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cause controls are always shown. A new cause list loads only for the keys "mzsw"
            // and "mztt", and any other key keeps the previous list.
            txtDepartureCause.Visibility = System.Windows.Visibility.Visible;
            cmDepartureCause.Visibility = System.Windows.Visibility.Visible;
            bDepartureCause.Visibility = System.Windows.Visibility.Visible;
            if (cmDepartureType.SelectedValue.ToString() == "mzsw")
            {
                cmDepartureCause.ItemsSource = midaVo.Method.Method.GetAllValueFromType("母猪死亡原因", false, true);
                cmDepartureCause.DisplayMemberPath = "Value";
                cmDepartureCause.SelectedValuePath = "Key";
            }
            if (cmDepartureType.SelectedValue.ToString() == "mztt")
            {

                cmDepartureCause.ItemsSource = midaVo.Method.Method.GetAllValueFromType("母猪淘汰原因", false, true);
                cmDepartureCause.DisplayMemberPath = "Value";
                cmDepartureCause.SelectedValuePath = "Key";
            }
        }

       
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            //获取dg的同列并判断
            ComboBox cmb = sender as ComboBox;
           // The binding on SelectedValue tells which dgNew column this combobox belongs to.
           Binding bindSource = BindingOperations.GetBinding(cmb, Selector.SelectedValueProperty);;
            string bindField = bindSource.Path.Path;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            
            
            if (cmb.SelectedValue == null)  return;

            // A new departureType picks the cause list ("mzxs" gets an empty one) and always
            // resets smallCause to the empty dic, so stale sub-causes disappear.
            if (bindField == "departureType")
            {
                if (cmb.SelectedValue.ToString() == "mztt")
                {
                    Dictionary<string, string> dicCmb1 = midaVo.Method.Method.GetAllValueFromType("母猪淘汰原因", false, true);
                    dgNew.resetComboxItemSource("departureCause", dicCmb1, -1);

                
                }
                else if (cmb.SelectedValue.ToString() == "mzsw")
                {
                    Dictionary<string, string> dicCmb2 = midaVo.Method.Method.GetAllValueFromType("母猪死亡原因", false, true);
                    dgNew.resetComboxItemSource("departureCause", dicCmb2, -1);
             
                }
                else if (cmb.SelectedValue.ToString() == "mzxs")
                {
                    Dictionary<string, string> dicCmb3 = new Dictionary<string, string>();
                    dgNew.resetComboxItemSource("departureCause", dicCmb3, -1);
                }
                dgNew.resetComboxItemSource("smallCause", dic, -1);
            }
            else if (bindField == "departureCause")
            {

                // Sub-causes load only when the row's departureType is "mztt" and the cause is one
                // of three keys; otherwise smallCause is reset to empty.
                if (dgNew.getCellValueFromBindField("departureType", true) == "mztt")
                {
                    if (cmb.SelectedValue.ToString() == "zctt")
                    {
                        dic = midaVo.Method.Method.GetAllValueFromType("母猪淘汰_正常淘汰", false, true);
                    }
                    else if (cmb.SelectedValue.ToString() == "fzxza")
                    {
                        dic = midaVo.Method.Method.GetAllValueFromType("母猪淘汰_繁殖性障碍", false, true);
                    }
                    else if (cmb.SelectedValue.ToString() == "qtjb")
                    {
                        dic = midaVo.Method.Method.GetAllValueFromType("母猪淘汰_其他疾病", false, true);
                    }

                }

                dgNew.resetComboxItemSource("smallCause", dic, -1);
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            // A focused cell holding a TextBox becomes read-only.
            if (dgc.Content as TextBox != null)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export reuses the query with page 1, the current filters and sort, and isExport set
            // to true.
            FindData(1, true);
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled stops the grid's own sort; the server sorts instead,
            // starting again from page 1.
            e.Handled = true;
            // The direction toggles on every header click whatever the column. For example, the
            // first click on any column sends desc, and a later click on another column sends asc.
            // btnFind_Click resets it to desc.
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

            FindData(1); 

            //切换排序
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
