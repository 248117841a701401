/*
 * Provides a WPF page for recording boar departures and querying past ones, talking to a data
 * server through serialized ClassMsg requests sent over App.tcpClient. Replies arrive on another
 * thread through the Reivce methods, which queue them onto the UI thread, and each reply is handed
 * to a fresh C_t_departure controller together with this page so the controller can read and
 * update the page's public fields. Saving takes three steps: local checks, a batch ear-code check
 * on the server, and then, once exeAllCheckSuccessOper is called with success, the insert done by
 * save. Per-cell duplicate errors live in dicCellErr, and dgNew.repeatCheckOk is true only while
 * that dictionary is empty.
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
using midaVo.CustomControl;
using midaVo.Method;
using DataModule;

namespace midaVo.Pages.PagesClient.BoarPigManager
{
    /// <summary>
    /// PageBoarDeparture.xaml 的交互逻辑
    /// </summary>
    public partial class PageBoarDeparture : Page, InterNetMessage
    {
        /// <summary>
        /// One delegate type per reply kind, each matching the signature of the handler it wraps so
        /// that Dispatcher.BeginInvoke can call it with the received message.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Delegate instances are bound once in the constructor and reused by every Reivce call.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// Holds the cell whose ear code was most recently sent for a single-value server check in
        /// dgNew_CellEditEnding.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Both tables share the schema built from the departure model. dtSourceFind holds query
        /// results shown in dgFind, and dtSourceNew holds the rows being entered in dgNew.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// Holds either "dgNew" or "dgFind", depending on which panel btnNew_Click or btnFind_Click
        /// last made visible.
        /// </summary>
        public string curDataGrid;
        /// <summary>
        /// Set to Insert when Save is pressed and to Edit when the edit window opens. It goes back
        /// to None on any cell edit, when there are no rows to save, and when save sends the
        /// insert.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;
        /// <summary>
        /// Each entry is a [row, column] pair in dgNew. Nothing in this class assigns it, so
        /// actionDicCellErr skips the removal step while it is null.
        /// </summary>
        public List<int[]> lstIntErr; 
        /// <summary>
        /// Keys are dgNew cells currently shown with a red border, and the value is always "Err". A
        /// non-empty dictionary blocks saving in checkLocalErr.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Column headers whose edits trigger a duplicate check. Page_Loaded fills it, so it is
        /// null until the page has loaded.
        /// </summary>
        List<string> lstRepeatCheck;
        //本地重复检测扩大化，pig耳号为例，"引入,耳号"相同表示重复
        //源表id作为key,targe耳号出现的列索引作为value,表示list中的两个字段重复
        List<Dictionary<string,int>> lstLocalRepeatDicFieldRowIndex=new List<Dictionary<string,int>>(); 
        /// <summary>
        /// FindData sets this to false after every request, so that the page-selector changes
        /// caused by a new result set are not treated as user navigation.
        /// </summary>
        public bool isSelectClick = true; //区分ComboBox是否点击，统一用SelectionChanged响应

        //用于分页的参数
        //最大化页数
        public int iMaxPageCount = 1;
        //当前页
        public int iCurrent = 1;

        /// <summary>
        /// Captured in Page_Loaded from the page content's grid position and used as the span for
        /// the dimming panel, the edit window and the message box overlay.
        /// </summary>
        int clnCount;
        int rowCount;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource3 = new Dictionary<string, string>();

        /// <summary>
        /// The last hovered dgFind row and the brush it had before highlighting, so the brush can
        /// be restored when the pointer moves on.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        /// <summary>
        /// An empty orderByField sends no sort field. orderDirection is the direction sent with the
        /// query, and orderSortColumnDirection is the direction the next header click will use.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";


        /// <summary>
        /// InitializeComponent must run first, because the delegates and later handlers rely on the
        /// named controls it creates.
        /// </summary>
        public PageBoarDeparture()
        {
            InitializeComponent();
            //把方法名赋给定义的方法，可以装多个方法进去
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// Network callbacks run off the UI thread. BeginInvoke queues the handler without waiting,
        /// so the network thread is never blocked by UI work.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            //因为此方法是其他线程的方法调用过来的, 直接访问本线程会出错，所以用Invoke 访问本线程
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
        /// A new controller is created for each reply; all state it needs is reached through the
        /// page passed in.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.BoarPigManager.C_t_departure().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.BoarPigManager.C_t_departure().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.BoarPigManager.C_t_departure().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.BoarPigManager.C_t_departure().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.BoarPigManager.C_t_departure().CheckRepeat(this, cmRecv);
        }

        /// <summary>
        /// The grid and column setup runs only when App.addSourceToDic returns true. Window sizing
        /// and capturing the grid spans always run.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                //绑定右键菜单
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;

                //配置字段数据验证
                //检测需要重复的列的时候。因为列要跟source类中的顺序相对应，若中间插入列，那么需要重复检测的列需要重新确定
                List<string> lstColumn =new List<string>(){"耳号","死淘日期","死淘类型"};
                lstRepeatCheck = new List<string>(){"耳号"};
                //配置在数据上下文中自动添加的字段的值，以string类型初始化dtSource
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.BoarPigManager.M_t_departure()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();

                // Copy of the still-empty find table, so dtSourceNew gets the same columns and the
                // farmCode default without sharing rows.
                dtSourceNew = (dtSourceFind.Copy());
                
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                // A positional list of ComboBox sources. Index 0 serves the departure-type column
                // and index 1 the departure-cause column, matching the order given to
                // setLstCmbCln. The cause source starts empty and is replaced later in
                // dgNew_ComboBoxSelectChangeEvent.
                List<Dictionary<string, string>> lstAllSource = new List<Dictionary<string, string>>();

                Dictionary<string, string> dicDepartureType = Method.Method.GetAllValueFromType("公猪死淘类型", false, true);
                lstAllSource.Add(dicDepartureType);
                // The search ComboBox displays the dictionary values and yields the keys as
                // SelectedValue, and FindData sends that key.
                cmDepartureType.ItemsSource = Method.Method.GetAllValueFromType("公猪死淘类型", false, true);
                cmDepartureType.DisplayMemberPath = "Value";
                cmDepartureType.SelectedValuePath = "Key";

                Dictionary<string, string> dicCmbSource5 = new Dictionary<string, string>();
                lstAllSource.Add(dicCmbSource5);
                //配置资源

                dgNew.setLstCmbCln(new List<string>() { "死淘类型","死淘原因" });
                // Binding paths pair by position with the headers in the previous call.
                dgNew.setLstCmbClnBind(new List<string>() { "departureType","departureCause" });
                dgNew.setComboxItemSource(lstAllSource); 
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstColumn);
                dgNew.setLstDateClnBind(new List<string>() { "departureDate" });//日期列绑定赋值   

                //设置数字列，用于最后的显示的时候替换，因为输入字符的时候无法自动替换
                List<string> lstCln = new List<string>();
                lstCln.Add("重量(公斤)");
                lstCln.Add("单价(元)");
                lstCln.Add("总金额(元)");
                dgNew.setInputClnNumber(lstCln);

                //设置到大写列，作用于isAllValidate之前，不然验证规则出错
                dgNew.setToUperColumn(new List<string>() { "耳号" });
            }
            CtrlsOper.MaxWindowClient(this);

            // Read after the setup block, so the overlays have spans even when that block was
            // skipped.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }


        /// <summary>
        /// The button's caption doubles as the panel state. In entry mode dgNew is rebound to
        /// dtSourceNew and OperMode is cleared.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = System.Windows.Visibility.Hidden;
                dpNew.Visibility = System.Windows.Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = System.Windows.Visibility.Visible;
                dpNew.Visibility = System.Windows.Visibility.Hidden;
                btnNew.Content = "录入";
            }
        }
        /// <summary>
        /// Each new search resets sorting, so the first page comes back in the server's default
        /// order.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = System.Windows.Visibility.Visible;
            dpNew.Visibility = System.Windows.Visibility.Hidden;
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
        /// Local errors stop the save before any request is sent. Otherwise OperMode becomes Insert
        /// and the server is asked to check every ear code.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!checkLocalErr())
                return;
            OperMode = DataOperMode.Insert;

            actionAllCellToServerEarCode();
        }

        /// <summary>
        /// Sends every entered row for a batch ear-code check. Ear codes and dates are keyed by row
        /// index, so two rows give earCode0, earCode1, departureDate0 and departureDate1, and the
        /// whole table travels along as well.
        /// </summary>
        private void actionAllCellToServerEarCode()
        {
            // With no rows there is nothing to check, so the mode is cleared and adding rows is
            // re-enabled.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true; //同时确保新增行的恢复
                MessageBox.Show("无任何数据可供验证！");
            }
            else
            {
                Dictionary<string, string> dicFarmEarnumber = new Dictionary<string, string>();
                Dictionary<string, string> dicEarnumber = new Dictionary<string, string>();
                Dictionary<string, string> dicTRECS_DEPARTURE_DATE = new Dictionary<string, string>();

                dicFarmEarnumber.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                for (int i = 0; i < dtSourceNew.Rows.Count; i++)
                {
                    // DBNull.ToString returns an empty string, so a blank cell is sent as "".
                    dicEarnumber.Add("earCode" + i.ToString(), dtSourceNew.Rows[i]["earCode"].ToString());
                    dicTRECS_DEPARTURE_DATE.Add("departureDate" + i.ToString(), dtSourceNew.Rows[i]["departureDate"].ToString());
                }
           

                ClassMsg cmSend = new ClassMsg();
                cmSend.methodName = "checkEarCode";
                cmSend.cmd = msgCommand.InsertData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.BoarPigManager.C_t_departure";
                cmSend.aryList.Add(dicFarmEarnumber);
                cmSend.aryList.Add(dicEarnumber);
                cmSend.aryList.Add(dicTRECS_DEPARTURE_DATE);
                cmSend.tables.Add(dtSourceNew);

                byte[] byteData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    // The busy overlay stays open after a successful send. It is closed here only
                    // when sending throws.
                    operMessageBox(true, "数据正在保存中...");
                    App.tcpClient.Send(byteData, true);

                }
                catch (Exception ex)
                {
                    operMessageBox(false);
                    MessageBox.Show(ex.Message);
                } 
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// A non-null Tag on the toggle button blocks the update. The id comes from
        /// bdEditWindow.Tag, so btEdit_Click must have run first.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btnUpdate = sender as ToggleButton;
            if (btnUpdate.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("name", txtName.Text.Trim());
            dic.Add("capacity", txtCapacity.Text.Trim());
            dic.Add("manager", txtManager.Text.Trim());
            dic.Add("mark", chkMark.IsChecked.Value.ToString());
            cmSend.aryList.Add(dic);

            byte[] byteData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(byteData, true);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// dgFind_ContextMenuOpening cancels the menu when nothing is selected, so a selected row
        /// exists when this runs from the menu. Only the row id is sent once the user confirms.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除耳号 " + dr["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                return;

            MenuItem mi = sender as MenuItem;

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.BoarPigManager.C_t_departure";

            cmSend.aryList.Add(dr["id"].ToString());
            byte[] byteData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(byteData, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Imports the selected row into an empty clone, so editing the fields never touches
        /// dgFind's table. It then dims the page and shows the edit window across the captured grid
        /// spans.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;

            //****** 在编辑窗口中显示
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            //****** 生成一个空的用来显示编辑结果的数据表
            DataTable dtTempSource = ((dgFind.ItemsSource as DataView).Table).Clone();

            //****** 将选中的行用来显示在编辑框里面
            dtTempSource.ImportRow(dr);

            //********** 背景变暗
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            //********** 设置编辑窗口
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            //********** 绑定控件
            bdEditWindow.Tag = dtTempSource.Rows[0]["id"].ToString();
            txtName.Text = dtTempSource.Rows[0]["name"].ToString();
            txtName.Tag = dtTempSource.Rows[0]["name"].ToString();
            txtType.Text = dtTempSource.Rows[0]["yardType"].ToString();
            txtNumber.Text = dtTempSource.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dtTempSource.Rows[0]["capacity"].ToString();
            txtManager.Text = dtTempSource.Rows[0]["manager"].ToString();
            // The checkbox is ticked only when the stored text equals "启用" exactly; any other
            // value leaves it unticked.
            chkMark.IsChecked = dtTempSource.Rows[0]["mark"].ToString() == "启用" ? true : false;      
        }

        /// <summary>
        /// Duplicate errors are checked first. dgNew.checkAllData then returns the name of a
        /// missing required column, or an empty string when all required columns are filled.
        /// </summary>
        private bool checkLocalErr()
        {
            if(dicCellErr.Count!=0)
            {
                MessageBox.Show("耳号不能重复！");
                return false;
            }
            string value = dgNew.checkAllData();
            if (value != "")
            {
                MessageBox.Show("\"" + value + "\"是必填项！");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends all of dtSourceNew as a single insert request, with the reply not shown directly
        /// to the user.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.InsertData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.msgRltDisplay = false;
            cmSend.target = "jnDataServer.Control.Client.BoarPigManager.C_t_departure";
            cmSend.aryList.Add(dtSourceNew);  //考虑到下列的处理都是多个，而实际是单个，所以偷懒用了dt来替代，只需赋值一次！判断的时候只需要处理一条即可

            byte[] byteData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(byteData, true);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Each array is [row, column] in dgNew. Every listed cell is marked as an error that came
        /// from the server.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] iRc = lstInt[i];
                DataGridCell dataGridCell = new CtrlsOper().GetDataGridCell(dgNew, iRc[0], iRc[1]);
                actionDicCellErr(dataGridCell, true, true);
            }
        }

        /// <summary>
        /// Marks a cell red and records it, or clears it. A cell marked from a server result is
        /// cleared only when no local duplicate record still covers its field and row. Local marks
        /// are cleared directly. After any clear, an empty dicCellErr restores dgNew.repeatCheckOk.
        /// </summary>
        public void actionDicCellErr(DataGridCell dgc, bool isErr,bool isFromServerRltExc=false)
        {
            // Dictionary keys are unique, so dicTemp holds at most one entry and serves as a
            // contains test.
            Dictionary<object, string> dicTemp = dicCellErr.Where(c => c.Key.Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (isFromServerRltExc)
                {
                    dgc.Tag = "FromServerRltExc";
                }
                // Adding only when absent keeps a second mark on the same cell from throwing on a
                // duplicate key.
                if (dicTemp.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                if (lstIntErr != null)
                {
                    int[] iRc = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        // Only the first matching pair is removed; the break also avoids indexing
                        // past a removal.
                        if (App.compareArr(lstIntErr[i], iRc))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }

                }//否则服务器端错误在这里无法解决
                if (dicTemp.Count != 0)
                {
                    if (isFromServerRltExc)
                    {
                        // Example: if lstLocalRepeatDicFieldRowIndex holds {earCode: 2} and this
                        // cell is in row 2 of the earCode column, a match is found and the cell
                        // stays red. The key and the value are tested separately, not as a pair.
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field=((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        IEnumerable<Dictionary<string, int>> matchedRlt = lstLocalRepeatDicFieldRowIndex.Where(
                            (c => c.ContainsKey(field) && c.ContainsValue(iRowIndex)));
                        if (matchedRlt.Count() == 0)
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
                if (dicCellErr.Count == 0) //代表这里最后消除校验的错误，所有单元格校验测试过的全部执行成功，回复标志位
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }

        /// <summary>
        /// Runs only for columns listed in lstRepeatCheck, matched by header text, so renaming a
        /// header in Page_Loaded also changes which columns are checked. Blank input is skipped. A
        /// local duplicate check runs first, then the single ear code goes to the server, even when
        /// the local check failed.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
                return;
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }

            string strBindPath = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            // While editing, the editor's parent is the DataGridCell being edited.
            DataGridCell dataGridCell = e.EditingElement.Parent as DataGridCell;
            string strEarCode = (e.EditingElement as TextBox).Text;
            if (strEarCode.Replace(" ", "") == "")
                return;

            dgCurChkCell = dataGridCell;
            if (!App.localRepeatCheck(dataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }

            ArrayList aryList = new ArrayList();
            aryList.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            aryList.Add(strEarCode);

            ClassMsg cmSend = new ClassMsg();
            cmSend.methodName = "checkEarCodeForSingle";
            cmSend.cmd = msgCommand.CheckRepeat;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.BoarPigManager.C_t_departure";
            cmSend.aryList = aryList;

            byte[] byteData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(byteData, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// When an ordinary row leaves dgNew, the first error cell found on that row is passed back
        /// to App.localRepeatCheck together with the shared error state. The new-item placeholder
        /// row is ignored.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            //新增行的占位项不做处理
            if (e.Row.Item.GetType().Name == "NamedObject")
                return;

            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCell dgcErr = dicCellErr.ElementAt(i).Key as DataGridCell;
                DataGridCellInfo cellInfo = new DataGridCellInfo(dgcErr);
                if (cellInfo.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dgcErr, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    // Stopping after one call means the loop never continues over a dictionary
                    // that the check may have changed.
                    break;
                }
            }
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

        /// <summary>
        /// Closes the edit overlay without sending anything.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The menu's Tag holds the grid so cm_Loaded can find it. Only the Delete item is placed
        /// in the menu.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);
            MenuItem miEdit = new MenuItem();
            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            miEdit.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            miEdit.Click += new RoutedEventHandler(btEdit_Click);
            MenuItem miDelete = new MenuItem();
            miDelete.Header = "删除";
            miDelete.FontSize = 15;
            miDelete.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            miDelete.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(miDelete);

            App.contextMenuPower(this, cm);//有取消权限可以关掉
            dataGrid.ContextMenu = cm;

            cm.Loaded += new RoutedEventHandler(cm_Loaded);

        }

        /// <summary>
        /// Only the first menu item reacts: outside the menu bounds its icon hides and it takes the
        /// out-of-menu color, inside the bounds it shows the icon. A point exactly on an edge
        /// matches neither branch and changes nothing.
        /// </summary>
        void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cmsender = sender as ContextMenu;
            Point p = Mouse.GetPosition(cmsender);
            if (p.X > cmsender.Width || p.X < 0 || p.Y > cmsender.Height || p.Y < 0)
            {
                MenuItem cmsenderitem = cmsender.Items[0] as MenuItem;
                Image imgChecked = cmsenderitem.Icon as Image;
                imgChecked.Visibility = Visibility.Hidden;
                cmsenderitem.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cmsender.Width && p.X > 0 && p.Y < cmsender.Height && p.Y > 0)
            {
                MenuItem cmsenderitem = cmsender.Items[0] as MenuItem;
                Image imgChecked = cmsenderitem.Icon as Image;
                imgChecked.Visibility = Visibility.Visible;
                cmsenderitem.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// Every item is hidden when no row is selected or when the pointer is within the top 27
        /// pixels of the grid.
        /// </summary>
        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dataGrid.ContextMenu.Items[i] as MenuItem;

                Point p = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || p.Y <= 27)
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
        /// Right-clicking selects the row under the pointer, so Delete acts on that row. The menu
        /// is cancelled when nothing is selected or when the pointer is within the top 40 pixels.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            Point pt = Mouse.GetPosition(dataGrid);
            DataGridRow hit = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, pt);
            if (hit != null)
                hit.IsSelected = true;

            if ((dataGrid.SelectedItem == null) || (pt.Y <= 40))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Requests one page using the current filters and sort. The ear code and date go as
        /// trimmed text, while type and cause are sent only when something is selected. The same
        /// request with isExport set serves the export button.
        /// </summary>
        private void FindData(int pageIndex,bool isExport=false)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            //设置返回结果是否直接显示
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;

            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.BoarPigManager.C_t_departure";
            Dictionary<string, string> dicFind = new Dictionary<string, string>();
            dicFind.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicFind.Add("earCode", txtEarCode.Text.Trim());
            dicFind.Add("departureDate", txtDepartureDate.Text.Trim());
            if (cmDepartureType.SelectedValue != null)
            {
                dicFind.Add("departureType", cmDepartureType.SelectedValue.ToString());
            }
            if (cmDepartureCause.SelectedValue != null)
            {
                dicFind.Add("departureCause", (cmDepartureCause.SelectedValue.ToString() == "" ? "" : cmDepartureCause.SelectedValue.ToString()));
            }
            cmSend.aryList.Add(dicFind);

            byte[] byteData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(byteData, true);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Cleared after the send, so that result-driven changes to cmbPageGoTo are ignored.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        /// <summary>
        /// Pre-decrement sends the new page: with iCurrent at 3 this requests page 2. On page 1
        /// nothing is sent.
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }

        /// <summary>
        /// With iCurrent equal to iMaxPageCount nothing is sent; otherwise the page after the
        /// current one is requested.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        /// <summary>
        /// The selected item's text is parsed as the page number to request.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
                return;
            //由于以上方法会改变iMaxPageCount值，所以此事件会被调用，必须判断
            if (cmbPageGoTo.SelectedItem != null)
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
        }

        /// <summary>
        /// Blank names and names equal to the original stored in txtName.Tag are not sent.
        /// Otherwise the farm code and the new name go to the server for a duplicate check.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtName = (sender as TextBox);
            if (txtName.Text.Replace(" ", "") == "" || txtName.Text==txtName.Tag.ToString())
                return;

            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", txtName.Text);
            aryList.Add(dic);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig", aryList);
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1 within the current page.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// On success the overlay text changes and save sends the insert. On failure the overlay is
        /// opened again with the failure message rather than closed.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
                //保存操作成功，可以保存了
                operMessageBox(true, "校验成功，数据正在保存...");
                save();
            }
            else
            {
                //保存操作失败
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }

        /// <summary>
        /// Restores the previous row's brush before saving the brush of the row under the pointer,
        /// so moving within one row saves the original brush rather than the hover color. For
        /// example, moving from row A to row B repaints A and then highlights B.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }

            if (dgr !=null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        /// <summary>
        /// The parent panel and spans are passed on every call, so the box always covers the same
        /// area as the dimming panel.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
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

        private void dgNew_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Shows the cause controls and loads the cause list that matches the selected type key.
        /// Keys other than "gzsw" and "gztt" leave the previous list in place.
        /// </summary>
        private void cmDepartureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            txtDepartureCause.Visibility = Visibility.Visible;
            cmDepartureCause.Visibility = Visibility.Visible;
            bDepartureCause.Visibility = Visibility.Visible;
            if (cmDepartureType.SelectedValue.ToString() == "gzsw")
            {
                cmDepartureCause.ItemsSource = Method.Method.GetAllValueFromType("公猪死亡原因", false, true);
                cmDepartureCause.DisplayMemberPath = "Value";
                cmDepartureCause.SelectedValuePath = "Key";
            }
            if (cmDepartureType.SelectedValue.ToString() == "gztt")
            {
                cmDepartureCause.ItemsSource = Method.Method.GetAllValueFromType("公猪淘汰原因", false, true);
                cmDepartureCause.DisplayMemberPath = "Value";
                cmDepartureCause.SelectedValuePath = "Key";
            }
        }

        /// <summary>
        /// Reacts only to the ComboBox bound to departureType. Any value other than the two known
        /// keys yields an empty cause list, which then replaces the departureCause column's source.
        /// </summary>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (sender as ComboBox);
            Binding b = BindingOperations.GetBinding(cb, ComboBox.SelectedValueProperty);
            string strBindPath = b.Path.Path;
            if (strBindPath == "departureType")
            {
                Dictionary<string, string> dcmbSouce5 = new Dictionary<string, string>();
                if (cb.SelectedValue.ToString() == "gztt")
                {
                    dcmbSouce5 = Method.Method.GetAllValueFromType("公猪淘汰原因", false, true);
                }
                else if (cb.SelectedValue.ToString() == "gzsw")
                {
                    dcmbSouce5 = Method.Method.GetAllValueFromType("公猪死亡原因", false, true);
                }
                dgNew.resetComboxItemSource("departureCause", dcmbSouce5, -1);
            }
        }

        /// <summary>
        /// Any TextBox shown in a cell is made read-only as soon as the cell gets focus.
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
        /// Export uses the current filters and sort, starting from page 1.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }


        /// <summary>
        /// Marking the event handled stops the DataGrid's own client-side sort, so ordering is done
        /// by the server. The direction flips after every click whatever the column: clicking
        /// column A sends desc, then clicking column B sends asc.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

            FindData(1);
            if (orderSortColumnDirection == "desc")
                orderSortColumnDirection = "asc";
            else
                orderSortColumnDirection = "desc";
        }

    }
}
