/*
 * Manages the current farm's yard records: it queries them page by page with server-side sorting,
 * enters new ones in batches through an editable grid, edits one at a time in an overlay and
 * deletes them from a context menu. Every server action builds a DataModule.ClassMsg, serializes
 * it and sends it over App.tcpClient. Replies come in through the Reivce* methods, which post to
 * the UI thread and pass this page to a new C_t_yard controller. Batch saving runs checkLocalErr,
 * then actionAllCellToServer, and saves through exeAllCheckSuccessOper and save. dicCellErr holds
 * the entry-grid cells flagged as duplicates and drives dgNew.repeatCheckOk, and Page_Loaded must
 * run first because it creates the tables and the duplicate-check column list that the other
 * handlers use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using midaVo.CustomControl;

namespace midaVo.Pages.PagesClient.PigFarmSet
{
    /// <summary>
    /// PageYard.xaml 的交互逻辑
    /// </summary>
    public partial class PageYard :  Page, InterNetMessage
    {
        /// <summary>
        /// These five delegates wrap the instance handlers so that incoming messages can be posted
        /// to the dispatcher. They are assigned in the constructor, so the Reivce* methods depend
        /// on construction having finished.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// dtSourceFind backs the query grid and dtSourceNew backs the entry grid. Page_Loaded
        /// creates both with the same schema and column defaults, and both stay null until then.
        /// </summary>
        public System.Data.DataTable dtSourceFind, dtSourceNew;
        /// <summary>
        /// The entry-grid cell whose value was most recently sent for a server duplicate check. It
        /// is set in dgNew_CellEditEnding just before the request goes out.
        /// </summary>
        public System.Windows.Controls.DataGridCell dgCurChkCell = null;
        /// <summary>
        /// None after a cell edit or an empty batch, Insert while a batch save is being sent, and
        /// Edit once the edit overlay opens.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;

        /// <summary>
        /// Holds "dgNew" or "dgFind" to record which grid panel is showing. btnNew_Click and
        /// btnFind_Click switch it.
        /// </summary>
        public string curDataGrid;
        //已经出错的单元格,每行的第几列;
        public List<int[]> lstIntErr;
        //操作详情及状态
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Headers of the entry-grid columns that must not repeat. Page_Loaded sets it to the name
        /// column only, and dgNew_CellEditEnding checks it for null because it is unset before
        /// loading.
        /// </summary>
        private List<string> lstRepeatCheck;  //重复性检测的列名
        //localRepeatCheck检查与本地其他是否重复时,将检查出的DataGridCell的行索引和列名加入KeyValuePair中,每个KeyValuePair对应一个,并将该容器即List引用传回调用函数
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string,int>>();   //格式DataGridCell[第几列]所对应的Field，当前列索引、该单元格的Row索引

        /// <summary>
        /// cmbPageGoTo_SelectionChanged requests a page only while this is true, and FindData sets
        /// it to false after every send.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Paging is 1-based. iCurrent is the page shown and iMaxPageCount is the upper bound used
        /// by the Next and Last buttons.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        /// <summary>
        /// Page_Loaded reads these from the Grid.Column and Grid.Row values of the page's root
        /// Grid. They are reused as the spans for the backdrop, the edit window and the message
        /// box.
        /// </summary>
        private int clnCount, rowCount;

        /// <summary>
        /// Yard-type key/value pairs for the query filter combo. FindData sends the selected Key as
        /// yardType.
        /// </summary>
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        /// <summary>
        /// dgrPre is the dgFind row last highlighted under the mouse, and scb is its background
        /// before highlighting, which dgFind_MouseMove restores when the pointer moves on.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        /// <summary>
        /// An empty orderByField means no explicit sort. orderDirection is the direction sent with
        /// the query, and orderSortColumnDirection is the direction the next header click will use.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "asc";
        private string orderSortColumnDirection = "asc";
        public PageYard()
        {
            InitializeComponent();

            // Each delegate binds an instance method once, and the Reivce* methods post these same
            // objects on every message.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit =new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);

        //接收消息
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's dispatcher and returns at once, so the
            // handler, which touches controls, runs on the UI thread whichever thread delivered
            // the message.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        //接收消息
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        //接收消息
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        //接收消息
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        //接收消息
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        /// <summary>
        /// 获取消息后操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            // A new controller is created for each reply and receives this page together with the
            // message.
            Control.Client.PigFarmSet.C_t_yard func = new Control.Client.PigFarmSet.C_t_yard();
            func.Select(this, cmRecv);
        }
        /// <summary>
        /// 获取消息后操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Insert(DataModule.ClassMsg cmRecv)
        {
            Control.Client.PigFarmSet.C_t_yard func = new Control.Client.PigFarmSet.C_t_yard();
            func.Insert( this, cmRecv);
        }

        /// <summary>
        /// 获取消息后操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Edit(DataModule.ClassMsg cmRecv)
        {
            Control.Client.PigFarmSet.C_t_yard func = new Control.Client.PigFarmSet.C_t_yard();
            func.Edit(this, cmRecv);
        }
        /// <summary>
        /// 获取消息后操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Delete(DataModule.ClassMsg cmRecv)
        {
            Control.Client.PigFarmSet.C_t_yard func = new Control.Client.PigFarmSet.C_t_yard();
            func.Delete(this, cmRecv);
        }

        /// <summary>
        /// 获取消息后操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
            Control.Client.PigFarmSet.C_t_yard func = new Control.Client.PigFarmSet.C_t_yard();
            func.CheckRepeat(this, cmRecv);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            
            // The data setup runs only when App.addSourceToDic returns true. The window sizing and
            // layout capture at the end run in either case.
            if (App.addSourceToDic(this, false))
            {
                // The edit/delete context menu is attached to the query grid only when
                // App.contextMenuPower allows it.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;

                // Clone copies the schema from the model's table without any rows. The defaults
                // are set before dtSourceNew is copied, so new rows in both tables start with mark
                // "True", the current farm code, capacity "1" and rank "0".
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.PigFarmSet.M_t_yard()).Clone();
                dtSourceFind.Columns["mark"].DefaultValue = "True";
                // Row 0 of App.dt_PigFarm is treated as the current farm everywhere in this page,
                // so that table must hold at least one row.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["capacity"].DefaultValue = "1";
                dtSourceFind.Columns["rank"].DefaultValue = "0";
                // Copy gives the entry grid its own table with the same schema and defaults, so
                // entered rows never show up in the query grid.
                dtSourceNew = dtSourceFind.Copy();


                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;


                // The entry grid has one combo column, so the list holds one dictionary of yard
                // types, matched to that column by position.
                List<Dictionary<string, string>> lstCmbValueSource = new List<Dictionary<string, string>>();
                Dictionary<string, string> dicCmbtp = Method.Method.GetAllValueFromType("栋舍类型", false, true);
                lstCmbValueSource.Add(dicCmbtp);

                // Required and duplicate-checked columns are named by header text, not by field.
                // checkAllData reports missing required values, and lstRepeatCheck feeds both the
                // cell-edit check and the batch check.
                List<string> lstMustInput = new List<string>() { "栋舍名称", "栋舍类型", "容量" };
                lstRepeatCheck = new List<string>() { "栋舍名称" };
                // These two lists pair by position: the column headed 栋舍类型 is bound to the
                // yardType field.
                dgNew.setLstCmbCln(new List<string>() { "栋舍类型"});
                dgNew.setLstCmbClnBind(new List<string>() { "yardType" });
                dgNew.setComboxItemSource(lstCmbValueSource);
                dgNew.setInputCopyPre(new List<string>() { "栋舍名称", "栋舍类型", "容量", "负责人" });
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstMustInput);
                //判断非负整数的列名集合，如id类型，都为int类型，可在这属性中指定非负数或不限制正负数的列名
                dgNew.setInputClnNumber(new List<string>() { "容量","排序" });

                // The query filter loads yard types with a separate call that differs from the
                // entry-grid call in its second flag, and it shows Value while submitting Key.
                dicCmbSource = Method.Method.GetAllValueFromType("栋舍类型", true, true);
                cmbtp.ItemsSource = dicCmbSource;
                cmbtp.DisplayMemberPath = "Value";
                cmbtp.SelectedValuePath = "Key";

               
            }

            Method.CtrlsOper.MaxWindowClient(this);
            // The root content is cast to Grid, and its placement values are stored for the
            // overlays opened later.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);

        }

        /// <summary>
        /// 录入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button text is the mode flag: 录入 means the query panel is showing, and clicking
            // it opens the entry panel and changes the text to 返回.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                this.dpSelect.Visibility = Visibility.Collapsed;
                this.dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // The entry table's view is rebound each time the entry panel opens.
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                curDataGrid = "dgFind";
                this.dpSelect.Visibility = Visibility.Visible;
                this.dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";
            // A new query clears any header sort and always asks for page 1.
            initOrderFieldAndOrderDirection();
            FindData(1);
        }

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "asc";
            orderSortColumnDirection = "asc";

        }

        /// <summary>
        /// 录入界面里面的保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //对"dgNew"型数据表格内的数据进行本地非空验证与重复验证
            if (checkLocalErr())
            {
                // Insert mode is set only after the local checks pass, and the actual send happens
                // in actionAllCellToServer.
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
            // A non-null Tag on the clicked toggle button blocks the update as a duplicate name.
            ToggleButton tbtn = sender as ToggleButton;
            if (tbtn.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            // Replace removes only space characters, so a name made of only spaces is rejected,
            // while tabs or other whitespace still pass.
            if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }

            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.EditData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            Dictionary<string, string> dicTemp = new Dictionary<string, string>();
            // bdEditWindow.Tag holds the record id set by btEdit_Click, so an update needs the
            // overlay to have been opened through the edit menu first.
            dicTemp.Add("id", bdEditWindow.Tag.ToString());
            dicTemp.Add("name", txtName.Text.Trim());
            dicTemp.Add("capacity", txtCapacity.Text.Trim());
            dicTemp.Add("manager", txtManager.Text.Trim());
            dicTemp.Add("rank", txtRank.Text.Trim());
            // The active flag is sent as the text "True" or "False".
            dicTemp.Add("mark", chkMark.IsChecked.Value.ToString());
            dicTemp.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dicTemp);
            byte[] SendByte = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
               // On a send failure only the exception text is shown, and the edit overlay stays
               // open either way, since closing it is left to finishEdit.
               App.tcpClient.Send(SendByte, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// DataGrid菜单里的删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // The menu is shown only when a row is selected (see cm_Loaded and
            // dgFind_ContextMenuOpening), so SelectedItem is expected to be a row here.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            MessageBoxResult res = MessageBox.Show("确定删除栋舍 " + dr["name"].ToString() + " 吗？将删除该栋舍相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Stop);
            // Only No stops the request, and Yes goes on to send the delete.
            if (res == MessageBoxResult.No)
            {
                return;
            }

            MenuItem cur = sender as MenuItem;

            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.DeleteData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            // The delete request carries only the record id.
            cmSend.aryList.Add(dr["id"].ToString());
            byte[] SendByte = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(SendByte, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            // Clone plus ImportRow makes a separate copy of the selected row in an empty table
            // with the same schema, and all overlay fields are read from that copy.
            System.Data.DataTable dt = (dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(dr);

            // A black backdrop and the edit window both span the full layout grid, using the sizes
            // captured in Page_Loaded.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
            txtName.Text = dt.Rows[0]["name"].ToString();
            // Tag keeps the original name so that txtName_LostFocus skips the duplicate check
            // while the name is unchanged.
            txtName.Tag = dt.Rows[0]["name"].ToString();
            txtType.Text = dt.Rows[0]["yardType"].ToString();
            txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            txtManager.Text = dt.Rows[0]["manager"].ToString();
            txtRank.Text = dt.Rows[0]["rank"].ToString();
            // In the query table the active column holds display text, so the box is checked only
            // when it reads 启用.
            chkMark.IsChecked = (dt.Rows[0]["mark"].ToString() == "启用") ? true : false;
        }

        /// <summary>
        /// Returns true only when no cell is flagged in dicCellErr and every required column has a
        /// value. A flagged duplicate is reported first, and the required-field check is skipped in
        /// that case.
        /// </summary>
        private bool checkLocalErr()
        {
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            else
            {
                // checkAllData returns an empty string when all required values are present, and
                // otherwise returns text naming the missing column, which is quoted in the
                // message.
                String SHmsg = dgNew.checkAllData();
                if (SHmsg != "")
                {
                    MessageBox.Show("\"" + SHmsg + "\"是必填项！");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 对DataGrid的各单元格进行出错检测（先检测本地再发送至服务器检测）
        /// </summary>
        private void actionAllCellToServer()
        {   
            //没有数据可供验证
            if (dtSourceNew.Rows.Count == 0)
            {
                // With no entry rows nothing is sent: the mode goes back to None and row adding is
                // switched back on.
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
            }
            else
            {
                //需要传送的参数
                ArrayList aryList = new ArrayList();
                //保存列类型为TextBox型的列的索引，以免每行都需要进行转型
                List<int> lstColIndex = new List<int>();
                //需要重复性检查的多个列的索引值
                for (int i = 0; i < lstRepeatCheck.Count; i++)
                {
                    // Each duplicate-check header is resolved to the DisplayIndex of its column.
                    // That index is used below both as the cell's column coordinate and to index
                    // dgNew.Columns, and [0] throws if no column has that header.
                    lstColIndex.Add(
                        (from c in dgNew.Columns where c.Header.ToString() == lstRepeatCheck[i] select c.DisplayIndex).ToList<int>()
                    [0]);
                }

                //farmCode唯一性
                Dictionary<object, object> dicfarmCodeAndLstData = new Dictionary<object, object>();

                // The payload dictionary starts with the farm code. Then each row adds a key that
                // is a list of [row, column] pairs and a value that maps field to text. For
                // example, two rows with the name column at index 0 give {"farmCode": code,
                // [[0,0]]: {"name": "A"}, [[1,0]]: {"name": "B"}}.
                dicfarmCodeAndLstData.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                //遍历每行指定的几列属性,但不遍历自定义添加行
                for (int dsIndexRow = 0; dsIndexRow < dtSourceNew.Rows.Count; dsIndexRow++)
                {
                    List<int[]> lstInt = new List<int[]>();
                    Dictionary<string, string> dicPropertyNameAndValue = new Dictionary<string, string>();
                    for (int coIndexColumn = 0; coIndexColumn < lstColIndex.Count; coIndexColumn++)
                    {
                        // Each pair records a cell position as row index then column index, the
                        // same form batchSetCellErr later turns back into a cell.
                        int[] temp = new int[2];temp[0] = dsIndexRow;temp[1] = lstColIndex[coIndexColumn];
                        lstInt.Add(temp);
                        
                        // A non-text column stops the whole batch with a message, before anything
                        // is sent and with OperMode still Insert.
                        if ((dgNew.Columns[lstColIndex[coIndexColumn]] as DataGridTextColumn) == null)
                        {
                            MessageBox.Show("要检测的列类型错误！");
                            return;
                        }
                         // The binding path gives the field name, which is used to read the value
                         // from dtSourceNew rather than from the visual cell.
                         String strPath = ((dgNew.Columns[lstColIndex[coIndexColumn]] as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                        dicPropertyNameAndValue.Add(strPath, dtSourceNew.Rows[dsIndexRow][strPath].ToString());

                    }
                    dicfarmCodeAndLstData.Add(lstInt, dicPropertyNameAndValue);
                }
                // aryList ends up as [payload dictionary, "batch"], and the full entry table
                // travels separately in cmSend.tables.
                aryList.Add(dicfarmCodeAndLstData);
                aryList.Add("batch");

                DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
                cmSend.cmd = DataModule.msgCommand.InsertData;
                cmSend.mtype = DataModule.msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
                cmSend.aryList = aryList;
                cmSend.tables.Add(dtSourceNew);
                byte[] b = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                 // The wait message opens before the send and is closed here only when the send
                 // throws.
                 operMessageBox(true, "数据正在保存...");
                 App.tcpClient.Send(b, true);
                }
                catch (Exception ex)
                {
                    operMessageBox(false);
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Sends the entry table itself in aryList, with no "batch" marker, and resets the mode to
        /// None first. exeAllCheckSuccessOper calls it after checking passes.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.InsertData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            cmSend.aryList.Add(dtSourceNew);
            byte[] SendByte = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(SendByte , true);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }

        }
        //初始出错所有检测方法
        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each [row, column] pair is turned into the matching entry-grid cell and flagged as a
            // server-reported error.
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] iArrTemp=lstInt[i];
                DataGridCell dgc= new Method.CtrlsOper().GetDataGridCell(this.dgNew ,iArrTemp[0],iArrTemp[1]);
                actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// 将该单元格的判断值保存或去掉
        /// </summary>
        /// <param name="dgc"></param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Collects the dicCellErr entries whose key is this cell, which gives either none or
            // one, since a cell is added only when it is missing.
            Dictionary<object, string> dicTemp = (from c in dicCellErr where (c.Key as DataGridCell).Equals(dgc) select c).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                // Flagging any cell clears repeatCheckOk and paints the cell's border red.
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
    
                //说明是服务端返回的值异常
                if (isFromServerRltExc)
                {
                    // The Tag marks the cell as flagged by the server, as opposed to a local
                    // duplicate.
                    dgc.Tag = "FromServerRltExc";
                }

                // The entry is added only when it is missing, because Dictionary.Add throws on an
                // existing key.
                if (dicTemp.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                //取消该单元格的标记，如果已经记录了错误单元格
                if (lstIntErr != null)
                {
                    // If the cell's row/column pair is in lstIntErr, the first match is removed.
                    int[] iArrType = new Method.CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], iArrType))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (dicTemp.Count != 0)
                {
                    /*得出重复值已存在于本地且服务器也存在（说明需要指定单元格必须去掉边框）。
                     * 得出重复值已存在于本地且不存于服务器,此时不作任何操作*/
                    if (isFromServerRltExc)
                    {
                        //插入行中这单元格的值已存在于服务器，针对指定值去掉了对应的边框、将Tag、dicCellErr值置为空
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        // The bound field and row index of the cell are used to check whether it
                        // is still listed as a local duplicate.
                        String field = ((dgc.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;

                        /*-------------------------------------------------------------------------------------
                         相应的lstLocalRepeatDicFieldRowIndex中在调用localRepeatCheck()当返回true时，会将第一个DataGridCell从
                         lstLocalRepeatDicFieldRowIndex中移除，该变量只保存资源中剩余的与第一个DataGridCell值相同的其他DataGridCell
                         ------------------------------------------------------------------------------------- */
                       //每行中第某列的对象对应的字段值
                        var q = from c in lstLocalRepeatDicFieldRowIndex where c.ContainsKey(field)&&c.ContainsValue(iRowIndex) select c;
                        // A cell is kept flagged while some entry in
                        // lstLocalRepeatDicFieldRowIndex has this field as a key and this row
                        // index as any value. For example, an entry {"name": 3} keeps the name
                        // cell of row 3 red. Otherwise the border, Tag and error entry are
                        // cleared.
                        if (q.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        // A locally cleared cell loses its border and its error entry, but any Tag
                        // is left as it was.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }
                }

                // repeatCheckOk becomes true again only once no flagged cells remain.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        /// <summary>
        /// 本地进行重复性检查—out出错时边框颜色为红色，无错则清除Dictionary该值的内容-----重复性检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            // Only columns whose header is in lstRepeatCheck are checked, whatever the bound field
            // is.
            if (lstRepeatCheck != null && lstRepeatCheck.IndexOf(e.Column.Header.ToString()) != -1)
            {
                if ((e.Column as DataGridTextColumn) == null)
                {
                    MessageBox.Show("要检测的列类型错误！");
                    return;
                }
                String Smem = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                // The editing TextBox sits directly inside the cell, so its parent is the cell
                // being committed.
                DataGridCell dgCell = (e.EditingElement.Parent as DataGridCell);

                string strCmb = ((e.EditingElement as TextBox).Text);
                // A blank value skips both the local and the server duplicate check.
                if (strCmb.Replace(" ", "") == "")
                {
                    return;  //如果为空则不验证
                }

                dgCurChkCell = dgCell;

                //localRepeatCheck()----其中对 List<DataGridCell> lstDgcErr的操作既包含添加检测出错的DataGridCell也包含清除已检出的错误
                if (!App.localRepeatCheck(dgCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
                {
                    // A false local result clears repeatCheckOk, while a true one leaves it
                    // unchanged.
                    dgNew.repeatCheckOk = false;
                }
                
                // The server check sends the farm code plus the edited field and its typed text,
                // and runs even when the local check already found a duplicate.
                ArrayList aryList = new ArrayList();
                Dictionary<string, string> dicPropertyNameAndValue = new Dictionary<string, string>();
                dicPropertyNameAndValue.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dicPropertyNameAndValue.Add(Smem, strCmb);
                aryList.Add(dicPropertyNameAndValue);
                App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", aryList);
            }
        }

        /// <summary>
        /// 重复性验证时，如果被检测的DataGrid行的引用被对象重载，需得到重载后的检验值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Finds the first flagged cell that belongs to the row being unloaded, by comparing
            // row items, and checks it again against the local data.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                /*每一个DataGridCell.Item的对象引用都唯一，所以可如此检测是否为同一行,行变更后，本地所有的错误行的DataGridCell引用的对象重载了*/
                DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgci.Item == e.Row.Item)
                {
                    //当前行已经验证过重复性检测后必定存在于dicCellErr中，so验证后的未执行重复性检测的行的单元格值的Content必与现在DataGrid的显示值一致
                    //localRepeatCheck()----其中对 List<DataGridCell> lstDgcErr的操作，功能是：该方法的验证后的返回值可能为true，但isRepeat为重复->依然存在于lstDgcErr
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this,  ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    // localRepeatCheck can change dicCellErr through ref, so the loop stops right
                    // after that call instead of going on with ElementAt over a changed
                    // dictionary.
                    break;
                }
            }
            //控制按钮是否可编辑
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

       
       //最后关闭编辑界面
        public void finishEdit()
        {
            // Closes the edit overlay by hiding the backdrop and the edit window.
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }


        public  void LoadContextMenu(DataGrid dataGrid)
        {
            // The grid is stored in the menu's Tag so that cm_Loaded can reach the grid from the
            // menu.
            ContextMenu menu = new ContextMenu();
            menu.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            menu.Tag = dataGrid;
            menu.MouseMove += new MouseEventHandler(cm_MouseMove);

            /*编辑按钮设置*/
            MenuItem menuItemEdit = new MenuItem();
            menuItemEdit.Header = "编辑";
            menuItemEdit.FontSize = 15;
            // 图标
            Image imgEdit = new Image();
            // The icons are loaded from relative URIs to images under PicResource.
            imgEdit.Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative));
            menuItemEdit.Icon = imgEdit;
            menuItemEdit.Click += new RoutedEventHandler(btEdit_Click);

            menu.Items.Add(menuItemEdit);

            /*删除按钮设置*/
            MenuItem miDelete = new MenuItem();
            miDelete.Header = "删除";
            miDelete.FontSize = 15;

            // 图标
            Image imgDel = new Image();
            imgDel.Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative));
            miDelete.Icon = imgDel;
            miDelete.Click += new RoutedEventHandler(btDel_Click);

            menu.Items.Add(miDelete);
            // Permissions are applied after both items are added, and the menu is then attached to
            // the grid.
            App.contextMenuPower(this, menu);//权限设置
            dataGrid.ContextMenu = menu;

            menu.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        //设置字体颜色和图标
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            // Items[0] and Items[1] are taken as the Edit and Delete entries, in the order they
            // were added.
            ContextMenu contextMenu = sender as ContextMenu;
            //得到光标在Menu上的位置 
            Point p = Mouse.GetPosition(contextMenu);

            // A pointer outside the menu hides both icons and uses the outside colour. Points
            // exactly on an edge, such as X equal to 0 or to Width, match neither branch and leave
            // the items as they were.
            if (p.X > contextMenu.Width || p.X < 0 || p.Y > contextMenu.Height
               || p.Y < 0)
            {
                MenuItem miEdit = (MenuItem)contextMenu.Items[0];
                Image imgMiEdit = miEdit.Icon as Image;
                imgMiEdit.Visibility = Visibility.Collapsed;
                miEdit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem miDel = (MenuItem)contextMenu.Items[1];
                Image imgMiDel = miDel.Icon as Image;
                imgMiDel.Visibility = Visibility.Collapsed;
                miDel.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

            }
            else if (p.X < contextMenu.Width && p.X > 0 && p.Y < contextMenu.Height
                  && p.Y > 0)
            {

                MenuItem miEdit = (MenuItem)contextMenu.Items[0];
                Image imgMiEdit = miEdit.Icon as Image;
                imgMiEdit.Visibility = Visibility.Visible;
                miEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem miDel = (MenuItem)contextMenu.Items[1];
                Image imgMiDel = miDel.Icon as Image;
                imgMiDel.Visibility = Visibility.Visible;
                // Delete gets a different colour from Edit when the pointer is inside the menu.
                miDel.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }

        }
        
        //设置ContextMenu显示状态
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem miCur = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dataGrid);
                // Every item is hidden when no row is selected or when the pointer is within the
                // top 27 units of the grid. The pointer position is the same for each item.
                if (dataGrid.SelectedItem == null || p.Y <= 27)
                {
                    miCur.Visibility = Visibility.Collapsed;
                }
                else
                {
                    miCur.Visibility = Visibility.Visible;
                }
            }
        }

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid DG = sender as DataGrid;
            Point p = Mouse.GetPosition(DG);


            // The row under the pointer is selected before the check, so right-clicking an
            // unselected row selects it and lets the menu open.
            DataGridRow r = TreeHelper.FindPointProperty<DataGridRow>(DG, p);
            DataGridRow dgr = r;
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }

            // Setting Handled cancels the menu when nothing is selected or when the pointer is
            // within the top 40 units.
            if (DG.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sends a query for one page with the current sort, filtered by farm code and by the
        /// chosen yard type, or an empty string when none is chosen. isExport is true only from the
        /// export button.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("yardType", cmbtp.SelectedValue == null ? "" : cmbtp.SelectedValue.ToString());
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dic);
            byte[] SendByte = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(SendByte, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            // After every query, page-combo selection changes stop requesting pages.
            isSelectClick = false;

        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The pre-decrement keeps iCurrent and the requested page the same. For example, at
            // page 3 it requests page 2 and leaves iCurrent at 2.
            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // The pre-increment is applied only while below iMaxPageCount, so page 4 of 4 stays
            // put.
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps to the last page from iMaxPageCount, which is read as it stands at this
            // moment.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick) return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is converted to a page number, and text that is not a
                // number would throw here.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            // No server check is made for a blank name or for one equal to the original stored in
            // Tag by btEdit_Click.
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString()) return;

            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", txt.Text);
            aryList.Add(dic);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", aryList);
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based position within the loaded rows, so the first row reads
            // 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// On success it shows the saving message and sends the table through save. On failure the
        /// message box stays open with the failure text.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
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
        /// The message box's parent and spans are set on every call, then it is opened or closed.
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

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // The previous row's saved brush is restored before the current row's brush is
            // captured. So while the pointer stays on one row, scb always holds the original
            // background rather than the highlight colour.
            Point p = e.GetPosition(dgFind);
            DataGridRow r = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);
            DataGridRow dgr = r;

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

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
        }

        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb.SelectedIndex > 0)
            {
               
            }
        }



        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing a cell makes any TextBox content read-only, so edits through that box are
            // blocked.
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly=true;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export repeats the query from page 1 with the export flag set.
            FindData(1, true);
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
               // Setting Handled stops the grid's own sort, and the server sorts by the clicked
               // column's bound field from page 1. The direction toggles on every click, shared by
               // all columns: the first click sends asc, the next sends desc, and a new query
               // resets it to asc.
               e.Handled = true;
               orderDirection = orderSortColumnDirection;
               orderByField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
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
    }
}
