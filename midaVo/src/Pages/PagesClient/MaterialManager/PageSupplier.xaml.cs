/*
 * Manages supplier records. It queries them page by page from a server through the TCP client,
 * sends many new rows typed into a second grid as one batch insert, and edits or deletes a
 * selected row through an overlay panel or a context menu. Each request is a serialized ClassMsg
 * addressed to the server-side supplier controller. Replies come back through the Reivce* methods,
 * are queued onto the page's dispatcher, and are handed to a fresh C_t_supplier together with this
 * page. Duplicate names are checked both locally and on the server, and both results meet in
 * dicCellErr, which blocks saving while it has entries. Page_Loaded builds the tables, the
 * check-column list and the span values that later handlers read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using DataModule.Method;
using System.Windows.Media.Imaging;
using midaVo.Method;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using System.IO;

namespace midaVo.Pages.PagesClient.MaterialManager
{
    public partial class PageSupplier : Page, InterNetMessage
    {
        //定义全部委托
        public delegate void HandlerSelect(ClassMsg cmRecv);//声明委托查询
        /// <summary>
        /// Each delegate field is bound once in the constructor to the matching instance method, so
        /// the Reivce* methods can pass it to Dispatcher.BeginInvoke with the received message as
        /// its only argument.
        /// </summary>
        public HandlerSelect mothedSelect;
        public delegate void HandlerInsert(ClassMsg cmRecv);//声明委托添加
        public HandlerInsert mothedInsert;
        public delegate void HandlerEdit(ClassMsg cmRecv);//声明委托修改
        public HandlerEdit mothedEdit;
        public delegate void HandlerDelete(ClassMsg cmRecv);//声明委托删除
        public HandlerDelete mothedDelete;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);//声明委托检测重复性
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// The entry-grid cell whose edit last started a duplicate check; set in
        /// dgNew_CellEditEnding before the server request goes out.
        /// </summary>
        public DataGridCell dgCurChkCell = null;

        /// <summary>
        /// dtSourceFind backs the query grid dgFind. dtSourceNew is a copy with the same schema and
        /// defaults that backs the entry grid dgNew and is sent whole on batch insert.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;

        public string curDataGrid;
        /// <summary>
        /// Server-reported [row, column] error pairs. A pair is removed when its cell is cleared,
        /// and a null list simply skips that step.
        /// </summary>
        public List<int[]> lstIntErr;
        private List<string> lstRepeatCheck;
        public DataOperMode OperMode = DataOperMode.None;
        /// <summary>
        /// Keyed by the DataGridCell object itself with the value "Err". While it has any entry,
        /// checkLocalErr refuses to save and dgNew.repeatCheckOk stays false.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string> { };
        /// <summary>
        /// Local duplicate findings, each dictionary mapping a field name to a row index. It is
        /// passed by ref to App.localRepeatCheck and consulted before a server-reported error is
        /// cleared.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>> { };
        /// <summary>
        /// clnCount and rowCount come from Grid.GetColumn and Grid.GetRow on the page content in
        /// Page_Loaded. They are then used as column and row spans for the overlay, the edit panel
        /// and the message box.
        /// </summary>
        private int clnCount;
        private int rowCount;
        /// <summary>
        /// Read from the farm config in Page_Loaded. A value of 1 makes the batch list come from
        /// unsettled batch history for the chosen room; any other value uses getGoodsPigBatchType.
        /// </summary>
        private int batchType;
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        public PageSupplier()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit); 
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }


        /// <summary>
        /// 接收消息内容重写方法
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(ClassMsg cmRecv)  //接受查询结果的委托
        {
            // The caller may not be on the UI thread. BeginInvoke queues the handler on the page's
            // dispatcher and returns without waiting for it.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public void ReivceInsert(ClassMsg cmRecv)  //接受添加结果的委托
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        public void ReivceEdit(ClassMsg cmRecv)  //接受修改结果的委托
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        public void ReivceDelete(ClassMsg cmRecv)  //接受删除结果的委托
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        public void ReivceCheckRepeat(ClassMsg cmRecv)  //接受检测结果的委托
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        public void Select(ClassMsg cmRecv)
        {
            // A new controller instance handles each message and receives this page, so it can
            // work against the page's grids and fields.
            new Control.Client.MaterialManager.C_t_supplier().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new Control.Client.MaterialManager.C_t_supplier().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new Control.Client.MaterialManager.C_t_supplier().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new Control.Client.MaterialManager.C_t_supplier().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new Control.Client.MaterialManager.C_t_supplier().CheckRepeat(this, cmRecv);
        }
        #region 页面加载事件，按钮事件

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The rest of the setup runs only when App.addSourceToDic returns true. The maximize
            // call and the span reads below run either way.
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);//初始化右键菜单
                }

                dgNew.sourceClassName = this.GetType().Name;

                // Clone copies only the schema of the model's table. Setting the farmCode default
                // before Copy gives new rows in both tables the first farm's code.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.MaterialManager.M_t_supplier()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                batchType = midaVo.Method.Method.getBatchTypeFromFarmConfig();

                // Required and duplicate-check columns are named by grid header text, not by field
                // name. actionAllCellToServer and dgNew_CellEditEnding look each header up to
                // reach its bound field.
                List<string> lstInputCheck = new List<string> { "供应商名称" };
                lstRepeatCheck = new List<string> { "供应商名称" };
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstInputCheck);
            }
            Method.CtrlsOper.MaxWindowClient(this);

            clnCount = Grid.GetColumn((Content as Grid));
            rowCount = Grid.GetRow((Content as Grid));
        }
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button toggles on its caption. The initial caption opens the entry panel and
            // switches the caption; any other caption returns to the query panel.
            if ((sender as Button).Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // Rebinding before entry keeps row lookups from the grid's buttons aligned with
                // the table after deletes, as the existing comment notes.
                dgNew.ItemsSource = dtSourceNew.DefaultView; //更新表格绑定的数据源，防止因为删除功能，导致绑定的数据源的索引改变，如果不重新绑定数据源，表格上的按钮点击时取的行就不准确了
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";
            // A query started by this button drops any column sort, goes back to descending order
            // and starts at page 1.
            initOrderFieldAndOrderDirection();
            FindData(1);
        }
        private void initOrderFieldAndOrderDirection() 
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //客户端先验证 是否可以进行批量插入
            //如果有批量唯一性验证错误记录，不允许批量插入，但可以录入上次未插入成功的内容
            if (!checkLocalErr()) return;
            // Marks the pending operation as a batch insert. Any later cell edit in dgNew resets
            // the mode to None.
            OperMode = DataOperMode.Insert;
            actionAllCellToServer();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tb = sender as ToggleButton;
            // A non-null Tag on the sender is treated as a duplicate-name flag and blocks the
            // update before the blank test runs.
            if (tb.Tag != null)
            {
                MessageBox.Show("名称有重复！");
            }
            else if(txtName.Text.Replace(" ","") == "")
            {
                MessageBox.Show("名称不能为空！");
            }
            else
            {
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.EditData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_supplier";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The id comes from bdEditWindow.Tag, which btEdit_Click fills, so an update needs
                // the edit panel to have been opened first.
                dic.Add("id", bdEditWindow.Tag.ToString());
                dic.Add("name", txtName.Text.Trim());
                dic.Add("capacity", txtCapacity.Text.Trim());
                dic.Add("manager", txtManager.Text.Trim());
                // The mark travels as the text form of the check box's bool value.
                dic.Add("mark", chkMark.IsChecked.Value.ToString());
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cm.aryList.Add(dic);
                byte[] b = DataModule.Method.Method.GetBinaryFormatData(cm);       //将类序列化为字符数组
                try
                {
                    App.tcpClient.Send(b, true);      //异步发送数据
                }
                catch (Exception excSend)
                {
                    MessageBox.Show(excSend.Message);
                }
            }
        }
        #endregion

        #region 界面上显示内容的方法区

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Assumes a selected row. The menu only opens when SelectedItem is non-null; see
            // dgFind_ContextMenuOpening and cm_Loaded.
            DataRow drSel = (dgFind.SelectedItem as DataRowView).Row;
            MessageBoxResult r = MessageBox.Show("确定删除供应商 " + drSel["supplierName"].ToString() + " 吗？将删除该供应商相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand);
            if (r != MessageBoxResult.Yes)
                return;
            MenuItem menuItem = sender as MenuItem;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_supplier";
            // Only the row id is sent; the grid row is not removed here.
            cm.aryList.Add(drSel["id"].ToString());
            byte[] b = DataModule.Method.Method.GetBinaryFormatData(cm);       //将类序列化为字符数组
            try
            {
                App.tcpClient.Send(b, true);      //异步发送数据
            }
            catch (Exception excSend)
            {
                MessageBox.Show(excSend.Message);
            }
        }
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;
            DataRow drSel = (dgFind.SelectedItem as DataRowView).Row;
            // The selected row is imported into a one-row clone of the table, so the panel fills
            // from a detached copy.
            DataTable dtTemp = (dgFind.ItemsSource as DataView).Table.Clone();
            dtTemp.ImportRow(drSel);
            //设置遮罩的和编辑界面的属性
            spBG.Background = Brushes.Black;
            // The overlay and the panel span the stored column and row counts so they cover the
            // page content.
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            bdEditWindow.Tag = dtTemp.Rows[0]["id"].ToString();
            txtName.Text = dtTemp.Rows[0]["name"].ToString();
            // txtName.Tag keeps the original name, so txtName_LostFocus skips the server check
            // while the name is unchanged.
            txtName.Tag = dtTemp.Rows[0]["name"].ToString();
            txtType.Text = dtTemp.Rows[0]["yardType"].ToString();
            txtNumber.Text = dtTemp.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dtTemp.Rows[0]["capacity"].ToString();
            txtManager.Text = dtTemp.Rows[0]["manager"].ToString();
            // The check box is ticked only when the mark column holds exactly the shown literal.
            chkMark.IsChecked = dtTemp.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }
        #endregion

        #region 批量插入的主要客户端方法

        private bool checkLocalErr()
        {
            // Any recorded cell error, local or from the server, stops the save before the
            // required-field check runs.
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }
            // checkAllData returns a column name to report, or an empty string when nothing
            // required is missing.
            string strColName = dgNew.checkAllData();
            if (strColName != "")
            {
                MessageBox.Show("\"" + strColName + "\"是必填项！");
                return false;
            }
            return true;
        }
        private void actionAllCellToServer()
        {        
            // With no rows, the mode is reset, adding rows is re-enabled and nothing is sent.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            ArrayList al = new ArrayList();
            List<int> iReapetCheckCulumnIndex = new List<int> { };
            for (int i = 0; i < lstRepeatCheck.Count; i++)//读取需要检测重复的列的位置
            {
                // Each header in lstRepeatCheck must match a grid column, or ToList()[0] throws;
                // the column's DisplayIndex is what gets stored.
                iReapetCheckCulumnIndex.Add(dgNew.Columns.Where(c => c.Header.ToString() == lstRepeatCheck[i]).Select(c => c.DisplayIndex).ToList()[0]);
            }
            // The layout is farmCode mapped to the farm code, then one entry per row, keyed by
            // that row's [row, column] pairs and holding a field-to-text map. Example: two rows
            // and one check column at index 1 give the keys [[0,1]] and [[1,1]].
            Dictionary<object, object> dicAction = new Dictionary<object, object> { };
            dicAction.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)//对行循环
            {
                List<int[]> lstInt = new List<int[]> { };//批量插入要检测的列在datagrid中位置
                Dictionary<string, string> dicColumnValue = new Dictionary<string, string> { };//批量插入时对应的要检测的列
                for (int j = 0; j < iReapetCheckCulumnIndex.Count; j++)
                {
                    int[] a = new int[2];
                    a[0] = i;
                    a[1] = iReapetCheckCulumnIndex[j];
                    lstInt.Add(a);
                    // A non-text check column stops the whole send, because the field name is
                    // taken from a text column's binding path.
                    if (!(dgNew.Columns[iReapetCheckCulumnIndex[j]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string fieldName = ((dgNew.Columns[iReapetCheckCulumnIndex[j]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicColumnValue.Add(fieldName, dtSourceNew.Rows[i][fieldName].ToString());
                }
                dicAction.Add(lstInt, dicColumnValue);
            }
            al.Add(dicAction);
            // The second list entry "batch" tags the request, and the full dtSourceNew table
            // travels in cmSend.tables.
            al.Add("batch");

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_supplier";
            cmSend.aryList = al;
            cmSend.tables.Add(dtSourceNew);

            byte[] b = DataModule.Method.Method.GetBinaryFormatData(cmSend);       //将类序列化为字符数组
            try
            {
                // The progress box opens before Send, and only the failure path closes it here.
                operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(b, true);      //异步发送数据
            }
            catch (Exception excSend)
            {
                operMessageBox(false);
                MessageBox.Show(excSend.Message);
            }
        }
        /// <summary>
        /// Marks every [row, column] pair the server reported, flagged as server results so that
        /// clearing them later takes the server branch of actionDicCellErr.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            //设置错误表格
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] intIndex = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, intIndex[0], intIndex[1]);
                actionDicCellErr(dgc, true, true);
            }
        }
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Looks the cell up by object equality, so the same cell is never added to dicCellErr
            // twice.
            Dictionary<object, string> dicTemp = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr == true)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                // The existing comment explains the Tag. Note that the red border and
                // repeatCheckOk = false are set even when the cell was already recorded.
                if (isFromServerRltExc)//如果要添加的错误项是服务器发来的批量检测结果，则添加表格项的tag，标记其是检测重复的结果，在本地单元格检测失败后是否添加到错误列表的判定中会用到
                {
                    dgc.Tag = "FromServerRltExc";
                }
                if (dicTemp.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                //客户端列表只保留服务端返回的错误
                if (lstIntErr != null)
                {
                    // The grid position of the cell is compared with each server pair, and only
                    // the first match is removed before the loop stops.
                    int[] indexDg = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], indexDg))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (dicTemp.Count != 0)
                {
                    if (isFromServerRltExc)//如果要清除的错误项是服务器发来的批量检测结果，则需要在本地批量重复检测结果保存的字典中搜索是否这个被清除的错误也存在本地重复检测结果字典中，如果存在则不能清除服务端返回的记录项
                    {
                        //获取当前要清除的项所在表格的行号 
                        //首先应该在列表中找到所有字段名称和dgc的列的类型相同的列，因为不同列有可能检测结果相同
                        //存放到一个新的list<dictionary<string, int>>中 qlstLocalRepeatDicFieldRowIndex，
                        //此list的每个项的dictionary是一个列的每个字段名称（行号）组成的每个能和dgc匹配的列的每个字段名称（行号）                     
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        // If any local finding still holds this field at this row, the server mark
                        // stays. Example: with a finding {field: 2}, clearing the server error at
                        // row 2 leaves the border, Tag and entry in place.
                        var r = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (r.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        // Errors found locally are cleared right away, without consulting the
                        // local finding list.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }
                }
                // repeatCheckOk turns true only once no error cell remains.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            // Only columns whose header is listed are checked; the null test covers edits made
            // before Page_Loaded filled the list.
            if (lstRepeatCheck != null && lstRepeatCheck.IndexOf(e.Column.Header.ToString()) != -1)
            {
                if (!(e.Column is DataGridTextColumn))
                {
                    MessageBox.Show("要检测的列类型错误！");
                    return;
                }
                string fieldName = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                // The editing TextBox's parent is taken as the cell that gets marked.
                DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
                string strInput = (e.EditingElement as TextBox).Text;
                // Blank input skips both the local and the server checks, so earlier marks on the
                // cell are left unchanged.
                if (strInput.Replace(" ", "") == "")
                    return;
                dgCurChkCell = dgc;
                // The local check against the other rows runs first. The server check is sent
                // whatever the local result was.
                if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
                {
                    dgNew.repeatCheckOk = false;
                }
                ArrayList al = new ArrayList();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dic.Add(fieldName, strInput);
                al.Add(dic);
                App.checkRepeatData(this.GetType().Name
                   , "jnDataServer.Control.Client.MaterialManager.C_t_supplier"
                   , al);
            }
        }
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Finds the first recorded error cell in the row being unloaded and re-runs the local
            // check for it. The loop breaks right away because that call can change dicCellErr
            // while it is being walked.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo di = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if(di.Item == e.Row.Item)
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
        public void finishEdit()
        {
            // Hides the overlay and the edit panel without sending anything.
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 右键菜单

        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu mContextMenu = new ContextMenu();
            mContextMenu.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // The menu's Tag holds the grid, so cm_Loaded can reach the grid's selection and
            // pointer position.
            mContextMenu.Tag = dataGrid;
            mContextMenu.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem menuEdit = new MenuItem();
            menuEdit.Header = "编辑";
            menuEdit.FontSize = 15;
            menuEdit.Icon = new Image() { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            menuEdit.Click += new RoutedEventHandler(btEdit_Click);
            MenuItem menuDel = new MenuItem();
            menuDel.Header = "删除";
            menuDel.FontSize = 15;
            menuDel.Icon = new Image() { Source = new BitmapImage(new Uri(@"../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            menuDel.Click += new RoutedEventHandler(btDel_Click);
            mContextMenu.Items.Add(menuDel);
            // App.contextMenuPower receives the built menu after the delete item is added, before
            // the menu is attached to the grid.
            App.contextMenuPower(this, mContextMenu);
            dataGrid.ContextMenu = mContextMenu;
            mContextMenu.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point p = Mouse.GetPosition(cm);
            // Only the first menu item reacts. Outside the menu's bounds its icon is hidden and
            // the out-of-menu colour is used; strictly inside, the icon shows. A point exactly on
            // an edge matches neither branch and changes nothing.
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                MenuItem item = cm.Items[0] as MenuItem;
                Image img = item.Icon as Image;
                img.Visibility = Visibility.Collapsed;
                item.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                MenuItem item = cm.Items[0] as MenuItem;
                Image img = item.Icon as Image;
                img.Visibility = Visibility.Visible;
                item.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            int item = dg.ContextMenu.Items.Count;
            for (int i = 0; i < item; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dg);
                // Every item is hidden when nothing is selected or when the pointer is within 27
                // units of the grid's top.
                if (dg.SelectedItem == null || p.Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }
        //在datagrid弹出右键时的操作
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point p = Mouse.GetPosition(dg);
            // A right click first selects the row under the pointer, so the edit and delete
            // handlers act on that row.
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, p);
            if (dgr != null)
            {
                dgr.IsSelected = true;
            }
            // Setting Handled keeps the menu closed when nothing is selected or the pointer is
            // within 40 units of the grid's top.
            if (dg.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region datagrid分页

        /// <summary>
        /// iCurrent is 1-based, and the navigation buttons keep it between 1 and iMaxPageCount.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        /// <summary>
        /// The filters are the trimmed search boxes plus the farm code, and the sort comes from the
        /// order fields. With isExport true the same query is sent marked for export.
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
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_supplier";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("supplierName", txtSupplierName.Text.Trim());
            dic.Add("contant", txtContant.Text.Trim());
            dic.Add("address", txtAddress.Text.Trim());
            cm.aryList.Add(dic);
            byte[] b = DataModule.Method.Method.GetBinaryFormatData(cm);       //将类序列化为字符数组
            try
            {
                App.tcpClient.Send(b, true);      //异步发送数据
            }
            catch (Exception excSend)
            {
                MessageBox.Show(excSend.Message);
            }
            // Cleared after every query, even when Send fails. The page combo box then ignores
            // selection changes until something sets the flag back to true.
            isSelectClick = false;
        }
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // At page 1 Previous does nothing, just as Next does nothing at iMaxPageCount.
            if (iCurrent > 1)
            {
                iCurrent--;
                FindData(iCurrent);
            }
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                iCurrent++;
                FindData(iCurrent);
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
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is parsed as the page number to request.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion


        /*在失去焦点时触发服务端的mehtod检测重复的。*/
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Skips blank names and names equal to the Tag, which btEdit_Click sets to the
            // original, so an unchanged name is not sent for a check.
            if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
                return;
            ArrayList al = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", txt.Text);
            al.Add(dic);
            App.checkRepeatData(this.GetType().Name
               , "jnDataServer.Control.Client.MaterialManager.C_t_supplier"
               , al);
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based position, so index 0 shows as 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        /// <summary>
        /// 批量保存检测结果的处理
        /// </summary>
        /// <param name="isSuccess">是否批量操作成功</param>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {

            if (isSuccess == true)
            {
            }
            else
            {
                // On failure the progress box is reused to show the duplicate message instead of
                // being closed.
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }
         public void operMessageBox(bool isOpen, string msg="")
         {
             // Gives the message box the page's overlay and spans before opening or closing it, so
             // it covers the same area as the edit panel.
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
        /// <summary>
        /// The last highlighted row and its original background, so the highlight can be undone
        /// when the pointer moves.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point ptFrm = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, ptFrm);
            // Restoring first means that when the pointer stays on the same row, scb is read back
            // as the original brush, not the highlight. Over no row, the previous row is only
            // restored.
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
            // The field name is taken from the binding path of SelectedValue. A null selection, as
            // seen while items are being reset, is ignored.
            Binding b = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            string strFieldName = b.Path.Path;
            if (cmb.SelectedValue == null)
                return;
            if (strFieldName == "roomNumber")
            {
                //根据选择圈舍类型reset批次号
                Dictionary<string, string> dicBatchNo = null;
                if (batchType == 1)
                {
                    // Picks batches with the shown status literal for the selected room, ordered
                    // by createTime parsed as a date. batchNo serves as both key and value, and
                    // Distinct collapses repeats before ToDictionary.
                    dicBatchNo = App.dt_t_batchHistory.AsEnumerable()
                        .OrderBy(s=>DateTime.Parse(s.Field<string>("createTime")))
                        .Where(c=>c.Field<string>("status") == "未结算" && c.Field<string>("roomNumber") == cmb.SelectedValue.ToString())
                        .Select(c=>new {_name = c.Field<string>("batchNo"), _value = c.Field<string>("batchNo")})
                        .Distinct()
                        .ToDictionary(k => k._value, v => v._name);
                }
                else
                {
                    dicBatchNo = midaVo.Method.Method.getGoodsPigBatchType();
                }
                dgNew.resetComboxItemSource("batchNo", dicBatchNo, -1);
            }
        }

        //动态生成的dataGridCell添加GotFocus事件（因为要对由Binding生成的TextBox加上默认只读属性，而DataGridTemplateColumn生成的TextBlock不用设置）
        //当然如果这里的批次号不设置成系统自动生成，也可以这里设置成TextBox默认只读
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dataGridCell = sender as DataGridCell;
            // Text cells become read-only as soon as they get focus, while template cells that
            // show a TextBlock are left as they are.
            if (dataGridCell.Content is TextBox)
            {
                (dataGridCell.Content as TextBox).IsReadOnly = true;
            }
        }
        string strOrderCode = "";
        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            // Writes strOrderCode into the TextBlock at column 2 of the row at
            // Items.CurrentPosition.
            DataGridCell dgc = DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);
            if (dgc.Content is TextBlock)
            {
                (dgc.Content as TextBlock).Text = strOrderCode;
            }
        }
        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            return true;
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export reruns the current filters from page 1 with the export flag set.
            FindData(1, true);
        }

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled stops the grid's own sort. The server sorts instead, and the query goes back
            // to page 1.
            e.Handled = true;
            // The pending direction is sent, then flipped, and it is shared across columns.
            // Example: after a reset the first click sends desc and sets asc, and the next click
            // on any column sends asc.
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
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
        /// <summary>
        /// The sort state read by FindData is reset by initOrderFieldAndOrderDirection; an empty
        /// field means no column sort is requested.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";
    }
}
