/*
 * Manages sow mating records on a WPF page that has two grids: dgFind shows server-side query
 * results one page at a time, and dgNew is used to enter new records in batches. Each request is a
 * ClassMsg that is binary-serialized and sent through App.tcpClient. Replies come back through the
 * Reivce* methods, which queue them onto the UI thread; a new C_t_mating controller then handles
 * each one. Saving runs in stages: checkLocalErr runs first, then actionAllCellToServer sends a
 * batch duplicate check, and a successful outcome passed to exeAllCheckSuccessOper triggers save.
 * The cell error dictionary dicCellErr and dgNew.repeatCheckOk are shared by the edit handlers,
 * the row-unload handler and actionDicCellErr. Page_Loaded must build the tables and the
 * repeat-check column list before the other handlers can work.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.IO.Ports;
using System.Collections;
using System.Windows.Media.Imaging;
using midaVo.Method;
using DataModule.Model.Client.SowPigManager;
using System.Data;
using DataModule;
using DataModule.Method;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Data.OleDb;
using NPOI.HSSF.UserModel;
using System.Windows.Threading;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.Net.Sockets;
using midaVo.CustomControl;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// 母猪配种管理-配种记录
    /// </summary>
    public partial class PageMating : Page, InterNetMessage
    {

        #region 多线程
        /// <summary>
        /// There is one delegate type per reply kind, and all share the ClassMsg signature so
        /// Dispatcher.BeginInvoke can pass the message through as its only argument.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// These fields are assigned in the constructor; Dispatcher.BeginInvoke throws on a null
        /// delegate, so the Reivce* methods depend on the constructor having run.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Queues the reply onto this page's dispatcher thread and returns without waiting, so the
        /// handler can touch controls safely even when the network receive runs on another thread.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // The reply is forwarded unchanged; the Select handler runs later, in dispatcher order
            // with any other queued replies.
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
        //此方法用单一线程来执行每个方法
        public void Select(ClassMsg cmRecv)
        {
            // A fresh controller is created for each reply and given this page, so the controller
            // is the one that reads and updates page state such as the tables, paging and error
            // cells.
            midaVo.Control.Client.SowPigManager.C_t_mating ctmating = new midaVo.Control.Client.SowPigManager.C_t_mating();
            ctmating.Select(this, cmRecv);
        }
        //此方法用单一线程来执行每个方法
        public void Insert(ClassMsg cmRecv)
        {
            // Like Select, each insert reply gets its own controller instance and no state is kept
            // between replies.
            midaVo.Control.Client.SowPigManager.C_t_mating ctmating = new midaVo.Control.Client.SowPigManager.C_t_mating();
            ctmating.Insert(this, cmRecv);
        }
        //此方法用单一线程来执行每个方法
        public void Edit(ClassMsg cmRecv)
        {
            midaVo.Control.Client.SowPigManager.C_t_mating ctmating = new midaVo.Control.Client.SowPigManager.C_t_mating();
            ctmating.Edit(this, cmRecv);            
        }
        //此方法用单一线程来执行每个方法
        public void Delete(ClassMsg cmRecv)
        {
            midaVo.Control.Client.SowPigManager.C_t_mating ctmating = new midaVo.Control.Client.SowPigManager.C_t_mating();
            ctmating.Delete(this, cmRecv);
        }
        //此方法用单一线程来执行每个方法
        public void CheckRepeat(ClassMsg cmRecv)
        {
            midaVo.Control.Client.SowPigManager.C_t_mating ctmating = new midaVo.Control.Client.SowPigManager.C_t_mating();
            ctmating.CheckRepeat(this, cmRecv);
        }

        #endregion
        /// <summary>
        /// The constructor wires each reply delegate to its handler; this must happen before any
        /// reply arrives, or BeginInvoke receives a null delegate.
        /// </summary>
        public PageMating()
        {
            InitializeComponent();
            //线程
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// Holds the key cell that was edited last. dgNew_CellEditEnding sets it just before the
        /// local check and the server ear-code check, and nothing in this page clears it.
        /// </summary>
        public DataGridCell dgCurChkCell = null;  //当前检测一致性的DataGridCell
        /// <summary>
        /// Tracks the current operation. It is Insert only between btnSave_Click and save(), Edit
        /// after btEdit_Click, and None otherwise; cell edits and switching to entry mode reset it.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;

        public bool blnCheckRlt = false;

        /// <summary>
        /// Keys are DataGridCell objects and values are "Err" when added here. While it has any
        /// entry, checkLocalErr refuses to save and dgNew.repeatCheckOk stays false.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();  //错误或者需要检查的单元格（值是该单元格的值）

        /// <summary>
        /// 本地重复记录的行号和重复的字段
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();

        /// <summary>
        /// Both tables share the M_t_mating schema: dtSourceFind feeds dgFind, and dtSourceNew
        /// holds the rows typed into dgNew, which are sent whole to the server.
        /// </summary>
        public DataTable dtSourceFind;      //用于查找数据的Table
        public DataTable dtSourceNew;       //用于添加数据的Table

        public string curDataGrid = "";

        /// <summary>
        /// When false, cmbPageGoTo_SelectionChanged ignores selection changes. FindData sets it to
        /// false after each request, so changes made while results are loaded do not trigger
        /// another query.
        /// </summary>
        public bool isSelectClick = true;      //cmbPageGo是自动改变还是点击改变
        /// <summary>
        /// iCurrent is 1-based and the paging buttons keep it between 1 and iMaxPageCount.
        /// </summary>
        public int iMaxPageCount = 1;          //最大页数
        public int iCurrent = 1;               //当前页

        /// <summary>
        /// Holds [row, column] pairs of cells with a value-mismatch error; actionDicCellErr removes
        /// the first matching pair when that cell is cleared.
        /// </summary>
        public List<int[]> lstIntErr;

        //需要进行重复性检验的列表头
        private List<string> lstRepeatCheck;

        /// <summary>
        /// Both come from the root Grid's attached Grid.Column and Grid.Row values in Page_Loaded,
        /// and are used as span values for the overlay, the edit window and the message box.
        /// </summary>
        private int clnCount;
        private int rowCount;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();   //猪栏号

        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();  //配种原因

        /// <summary>
        /// Hover state for dgFind: the row highlighted last and the brush it had before, so the
        /// next mouse move can restore it.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        #region 页面加载
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // All setup inside this block runs only when App.addSourceToDic returns true;
            // otherwise the tables and lstRepeatCheck stay unset.
            if (App.addSourceToDic(this, false))
            {
                // The context menu is attached only when App.contextMenuPower allows it for this
                // page.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(this.dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;
                // Clone copies the schema without rows, giving both grids empty tables with the
                // model's columns.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_mating()).Clone();
                // Every new row gets the farmCode of the first row of App.dt_PigFarm by default,
                // so the entry grid never needs a farm column filled in by hand.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copy keeps the schema and the farmCode default, so the entry table is separate
                // from the query table.
                dtSourceNew = dtSourceFind.Copy();
                this.dgFind.ItemsSource = dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;

                //配种方式（配种方式包括人工输精和自然交配）、配种员;
                List<Dictionary<string, string>> lstDicComboxSource = new List<Dictionary<string, string>>();
                // The list order matters: index 0 feeds the "配种方式" column bound to matingType and
                // index 1 feeds "配种员" bound to breeder, matching the lists passed to setLstCmbCln
                // and setLstCmbClnBind.
                Dictionary<string, string> dicRltPigQuantity = midaVo.Method.Method.GetAllValueFromType("配种方式", false, false);
                lstDicComboxSource.Add(dicRltPigQuantity);

                Dictionary<string, string> dicRltEmployeeName = midaVo.Method.Method.getEmployeeNameFromPost(new List<string>() { "breeder" }, false);
                lstDicComboxSource.Add(dicRltEmployeeName);
                
                //需要检查本地是否有重复记录的列
                List<string> lstInputClnTextHeader = new List<string>() { "耳号", "与配公猪", "配种日期" };

                // Only "耳号" is checked for duplicates. The same list drives CellEditEnding,
                // setDataCheckColumn and the column lookup in actionAllCellToServer.
                lstRepeatCheck = new List<string>() { "耳号" };

                dgNew.setLstCmbCln(new List<string>() { "配种方式", "配种员" });
                dgNew.setLstCmbClnBind(new List<string>() { "matingType", "breeder" });
                dgNew.setComboxItemSource(lstDicComboxSource); 
                dgNew.setInputCopyPre(new List<string>() { "与配公猪", "配种日期" });
                dgNew.setDataCheckColumn(lstRepeatCheck);                       //设置需要进行一致性校验的列表
                dgNew.setInputColumn(lstInputClnTextHeader);
                dgNew.setLstDateClnBind (new List<string>(){"matingDate"});

                // The room combo is keyed by code and shows the name, so FindData sends
                // SelectedValue, which is the key.
                dicCmbSource = Method.Method.getYardNameFromType(new List<string>(){"ph"},true);
                cmbRoomNumber.ItemsSource = dicCmbSource;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";

                dicCmbSource2 = midaVo.Method.Method.GetAllValueFromType("配种原因", false, true);
                cmbMatingCause.ItemsSource = dicCmbSource2;
                cmbMatingCause.DisplayMemberPath = "Value";
                cmbMatingCause.SelectedValuePath = "Key";

                dgNew.setToUperColumn(new List<string>(){"耳号", "与配公猪"});
            }
           
            // Runs whether or not the setup block ran.
            Method.CtrlsOper.MaxWindowClient(this);

            // These attached values are read from the page's root Grid, which must be a Grid for
            // the cast to yield a usable element.
            clnCount = System.Windows.Controls.Grid.GetColumn(this.Content as Grid);
            rowCount = System.Windows.Controls.Grid.GetRow(this.Content as Grid);

        }

        /// <summary>
        /// Reloads the two combo-box sources in the same order as Page_Loaded; it does nothing when
        /// dgNew has no current item.
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0)            
            {
                return;
            }
        
            List<Dictionary<string, string>> lstDicComboxSource = new List<Dictionary<string, string>>();
            Dictionary<string, string> dicRltPigQuantity = midaVo.Method.Method.GetAllValueFromType("配种方式", false, false);
            lstDicComboxSource.Add(dicRltPigQuantity);

            Dictionary<string, string> dicRltEmployeeName = midaVo.Method.Method.getEmployeeNameFromPost(new List<string>() { "breeder" }, false);
            lstDicComboxSource.Add(dicRltEmployeeName);

            dgNew.setComboxItemSource(lstDicComboxSource);
        }

        #endregion

        #region 事件处理
        /// <summary>
        /// 录入新的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {

            // The button text itself is the mode flag: "录入" means the query view is showing, and
            // any other text means entry mode.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible; 
                // Switching to entry mode keeps rows already typed into dtSourceNew, because only
                // the view is re-bound and the table is not cleared.
                btnNew.Content = "返回";
                //当前操作模式为添加
                OperMode = DataOperMode.None;

                //重新设置数据源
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
        /// 查找数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Forces the query view even when it is clicked from entry mode.
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";

            //查询数据，每次点击查询都从第一页开始查找
            initOrderFieldAndOrderDirection();
            // Sorting is reset first, so a new query always starts at page 1 with no sort field
            // and a descending direction.
            FindData(1);
        }

        /// <summary>
        /// Resets both the direction that is sent and the direction for the next header click, so
        /// the next column sort starts descending.
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //1、本地检测
            //2、服务器重复性检测

            //等待结果返回
            if (!checkLocalErr())
                return;

            // The local check is synchronous, but the save is not: this only starts the server
            // batch check, and the insert happens later in save() once exeAllCheckSuccessOper
            // receives a success.
            OperMode = DataOperMode.Insert;
            actionAllCellToServer();

        }
        /// <summary>
        /// 关闭编辑框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

            // Hides only the overlay and the edit window; bdEditWindow.Tag keeps the last record
            // id.
            finishEdit();
        }
        /// <summary>
        /// 编辑完成后执行的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton tb = (sender as ToggleButton);

            // A non-null Tag on the toggle button blocks the update and shows a duplicate-name
            // message.
            if (tb.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }

            //构造消息
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_mating";
            cmSend.mtype = msgType.SendRequest;
            //条件
            Dictionary<string, string> dicVal = new Dictionary<string, string>() { { "id", bdEditWindow.Tag.ToString() } };

            cmSend.aryList.Add(dicVal);
            //二进制序列化
            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // Any send failure is shown to the user; the result of the edit arrives later
                // through ReivceEdit.
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Assumes a row is selected. The context menu is hidden or cancelled when there is no
            // selection, which is the only way this handler is reached.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;


            // Nothing is sent unless the user answers Yes.
            if (MessageBox.Show("确定删除耳号 " + dr["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                return;
            
            MenuItem curMenu = (sender as MenuItem);

            //构造消息
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_mating";
            cmSend.mtype = msgType.SendRequest;
            //条件
            Dictionary<string, string> dicVal = new Dictionary<string, string>(){
                {"id", dr["id"].ToString()},
                {"earCode",dr["earCode"].ToString()},
                {"farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString()},
            };

            cmSend.aryList.Add(dicVal);
            //二进制序列化
            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 编辑修改记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            //当前操作模式为修改
            OperMode = DataOperMode.Edit;

            //获取当前选择行的数据
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            // The selected row is copied into a clone of the query table so its id can be read
            // from a standalone row.
            DataTable dt = (dgFind.ItemsSource as DataView).Table.Clone();

            dt.ImportRow(dr);
            spBG.Background = System.Windows.Media.Brushes.Black;
            // The black background panel and the edit window both span clnCount × rowCount cells
            // so they cover the page content.
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            // The id is stored as a string here and read back by btnUpdate_Click.
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();


        }
        #endregion

        #region 自定义方法
        /// <summary>
        /// 保存之前的错误性检查
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // Any remaining flagged cell stops the save before the required-field check runs.
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("录入的耳号不能重复！");
                return false;
            }
            else
            {
                // checkAllData returns an empty string when all required cells are filled, and
                // otherwise returns the name of a column that is missing a value.
                string clnName = dgNew.checkAllData();
                if (clnName != "")
                {
                    MessageBox.Show("\"" + clnName + "\"" + "是必填项！");
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// 批量执行重复性验证，如果不存在重复数据则保存不重复的数据
        /// </summary>
        private void actionAllCellToServer()
        {
            // With no rows there is nothing to check: the mode is reset and adding rows is
            // re-enabled before returning.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            ArrayList aryList = new ArrayList();
            List<int> lstDiffClnIndex = new List<int>();

            for (int i = 0; i < this.lstRepeatCheck.Count; i++)
            {
                lstDiffClnIndex.Add(
                                    (from c in dgNew.Columns
                                     where c.Header.ToString() == lstRepeatCheck[i]
                                     select c.DisplayIndex).ToList()[0]);
            }


            // The whole entry table is the only payload item; the server checks every row at once.
            aryList.Add(dtSourceNew);


            //一致性校验(生成消息)
            ClassMsg cmMsg = new ClassMsg();
            // The InsertData command with methodName "checkBatch" asks only for a duplicate check;
            // save() later sends InsertData without a method name to store the rows.
            cmMsg.methodName = "checkBatch";
            cmMsg.cmd = msgCommand.InsertData;
            cmMsg.mtype = msgType.SendRequest;
            cmMsg.source = this.GetType().Name;
            cmMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_mating";
            cmMsg.aryList = aryList;

            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmMsg);
            try
            {
                // The overlay opens before sending and stays open until a reply changes it; it
                // closes here only if the send throws.
                operMessageBox(true, "数据正在保存中...");
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                operMessageBox(false, "");
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Called after a successful batch check. It resends dtSourceNew as a plain InsertData
        /// request and puts OperMode back to None.
        /// </summary>
        public void save()
        {
            //当前操作模式为添加
            OperMode = DataOperMode.None;

            //生成消息
            ClassMsg cmMsg = new ClassMsg();
            cmMsg.cmd = msgCommand.InsertData;
            cmMsg.mtype = msgType.SendRequest;
            cmMsg.source = this.GetType().Name;
            cmMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_mating";
            cmMsg.aryList.Add(dtSourceNew);

            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmMsg);
            try
            {
                // On success the "saving" overlay set by exeAllCheckSuccessOper stays open; it
                // closes here only if the send throws.
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                operMessageBox(false, "");
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 批量设置错误，用于指示应该设置为错误的单元格
        /// </summary>
        /// <param name="lstInt">索引[0]:行   索引[1]：列</param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] _intIndex = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, _intIndex[0], _intIndex[1]);

                actionDicCellErr(dgc, true, true);
            }

        }

        /// <summary>
        /// 对dic操作
        /// </summary>
        /// <param name="dgc">检查的单元格</param>
        /// <param name="isErr">是否错误，true：错误，false：无错误</param>
        /// /// <param name="isFromServerRltExc">是否为"从服务器发回消息（主动）-校验数据"方法发回的错误结果，判断该标记的情况：当本地检验与之前参加服务器检测的值相同，则不执行删除操作</param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            //如果存在该cell 则更新改cell 的value
            Dictionary<object, string> dicSingle = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);

            if (isErr)
            {
                //设为不唯一
                dgNew.repeatCheckOk = false;
                // A red border marks the cell; clearing it sets BorderBrush back to null.
                dgc.BorderBrush = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#FF0000"));

                if (isFromServerRltExc)
                {
                    // The marker shows the error came from the server batch check, which changes
                    // how a later clear is handled below.
                    dgc.Tag = "FromServerRltExc";
                }

                //不存在则添加一个新的
                if (dicSingle.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                //建议值错误
                if (lstIntErr != null)
                {
                    //判断是否是输入值与建议值不符的错误
                    int[] intRowCln = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);


                    // Only the first matching [row, column] pair is removed, then the loop stops.
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], intRowCln))
                        {
                            lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (dicSingle.Count != 0)
                {
                    
                    //本地重复性检验会用到：判断是不是同一字段上的拷贝值重复，两方法达到统一
                    if(isFromServerRltExc)                    
                    {
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item) ;
                        // The cell's column must be a DataGridTextColumn with a Binding for the
                        // field name to be read.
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
                        // Errors found locally are cleared at once.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }
                }

                // The grid is marked unique again only when no flagged cell remains.
                if (dicCellErr.Count == 0)
                {
                    //设为唯一
                    dgNew.repeatCheckOk = true;
                }
            }
        }
        #endregion

        #region dgNew相关事件
        /// <summary>
        /// datagrid控件相关事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {

            // Any cell edit takes the page out of a pending insert or edit mode.
            OperMode = DataOperMode.None;

            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) != -1)
            {
                // Repeat-checked columns must be text columns, because the new value is read from
                // a TextBox and the binding path from DataGridTextColumn.
                if (!(e.Column is DataGridTextColumn))
                {
                    MessageBox.Show("要检测的列类型错误！");
                }
                else
                {

                    String specialColumnName = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

                    DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
                    // CellEditEnding fires before the edit is committed to the row, so the new
                    // value has to be read from the editing TextBox rather than from the
                    // DataRowView.
                    string curText = (e.EditingElement as TextBox).Text;

                    //如果输入的文本全部为空字符串，则不行检测
                    if (curText.Replace(" ", "") == "")
                    {
                        return;
                    }

                    dgCurChkCell = dgc;                    
           
                    //本地重复的性检测
                    if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
                        dgNew.repeatCheckOk = false;


                    // After the local check, an ear-code edit is also sent to the sow-pig service
                    // as checkEarCode. Its reply is handled by Select, because the command is
                    // SelectData.
                    if (e.Column.Header.ToString() == "耳号"  )
                    {
                        ClassMsg cmMsg_SourceChk = new ClassMsg();

                        cmMsg_SourceChk.cmd = msgCommand.SelectData;
                        cmMsg_SourceChk.mtype = msgType.SendRequest;
                        // These two flags are set on every background check request in this page,
                        // and also on FindData queries.
                        cmMsg_SourceChk.msgRltDisplay = false;
                        cmMsg_SourceChk.displayDisabled = true;

                        cmMsg_SourceChk.methodName = "checkEarCode";
                        cmMsg_SourceChk.source = this.GetType().Name;
                        cmMsg_SourceChk.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";


                        Dictionary<string, string> dicVal = new Dictionary<string, string>();
                        dicVal.Add("earCode", curText);
                        dicVal.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                        cmMsg_SourceChk.aryList.Add(dicVal);
                        Byte[] buffer2 = DataModule.Method.Method.GetBinaryFormatData(cmMsg_SourceChk);
                        try
                        {
                            App.tcpClient.Send(buffer2, true);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }


                }
            }
            else
            {
                // The "与配公猪" column is not repeat-checked locally but is still sent to the server
                // as checkBoarEarCodeAndSemen, using the editing text as earCode.
                if (e.Column.Header.ToString() == "与配公猪")
                {
                    ClassMsg cmMsg_SourceChk = new ClassMsg();

                    cmMsg_SourceChk.cmd = msgCommand.SelectData;
                    cmMsg_SourceChk.mtype = msgType.SendRequest;
                    cmMsg_SourceChk.msgRltDisplay = false;
                    cmMsg_SourceChk.displayDisabled = true;

                    cmMsg_SourceChk.methodName = "checkBoarEarCodeAndSemen";
                    cmMsg_SourceChk.source = this.GetType().Name;
                    cmMsg_SourceChk.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";


                    Dictionary<string, string> dicVal = new Dictionary<string, string>();
                    string textVal = (e.EditingElement as TextBox).Text;
                    dicVal.Add("earCode", textVal);
                    dicVal.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

                    cmMsg_SourceChk.aryList.Add(dicVal);
                    Byte[] buffer2 = DataModule.Method.Method.GetBinaryFormatData(cmMsg_SourceChk);
                    try
                    {
                        App.tcpClient.Send(buffer2, true);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }        
                }
            }

        }

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // WPF gives the new-item placeholder row an item of internal type NamedObject; it has
            // no data, so there is nothing to recheck.
            if (e.Row.Item.GetType().Name == "NamedObject")
            {
                return;
            }

            // Only the first flagged cell in the unloading row is rechecked. The loop stops
            // because the ref call can change dicCellErr while it is being indexed with ElementAt.
            for (int i = 0; i < dicCellErr.Count; i++)
            {
                DataGridCellInfo dgci = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (dgci.Item == e.Row.Item)
                {
                    App.localRepeatCheck(
                        dicCellErr.ElementAt(i).Key as DataGridCell,
                        dtSourceNew,
                        dgNew,
                        this,
                        ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }
            
            // The uniqueness flag is restored once the recheck leaves no flagged cells.
            if (dicCellErr.Count == 0)
            {
                //设为唯一
                dgNew.repeatCheckOk = true;
            }
        }
        #endregion

        #region 编辑功能
        /// <summary>
        /// 完成编辑的相关操作
        /// </summary>
        public void finishEdit()
        {
            // Hides the overlay and the edit window.
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }
        #endregion

        #region 右键菜单
        /// <summary>
        /// 添加右键菜单
        /// </summary>
        /// <param name="dataGrid">右键菜单所在的DataGrid</param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // Builds the dgFind context menu with the app's DefaultContextMenu style; its Tag
            // holds the grid so cm_Loaded can find it.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);

            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem miEdit = new MenuItem();
            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            // The icon URIs are relative paths to the page's picture resources.
            miEdit.Icon = new System.Windows.Controls.Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", System.UriKind.Relative)) };
            miEdit.Click += new RoutedEventHandler(btEdit_Click);

            MenuItem miDel = new MenuItem();
            miDel.Header = "删除";
            miDel.FontSize = 15;
            miDel.Icon = new System.Windows.Controls.Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", System.UriKind.Relative)) };
            miDel.Click += new RoutedEventHandler(btDel_Click);

            cm.Items.Add(miDel);

            // App.contextMenuPower gets the finished menu after its items are added, so it can
            // adjust them.
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// Restyles only the first menu item: outside the menu its icon is hidden and the item gets
        /// the out-of-menu colour, and inside it the icon is shown. Points exactly on an edge, such
        /// as X == 0, match neither test and leave the style as it was.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu c = (sender) as ContextMenu;
            Point p = Mouse.GetPosition(c);
            //鼠标在ContextMenu外面
            if (p.X > c.Width || p.X < 0 || p.Y > c.Height || p.Y < 0)
            {
                MenuItem miTemp = c.Items[0] as MenuItem;
                System.Windows.Controls.Image imgTemp = miTemp.Icon as System.Windows.Controls.Image;
                imgTemp.Visibility = Visibility.Hidden;
                miTemp.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

            }

            //鼠标在ContextMenu里面
            if (p.X < c.Width && p.X > 0 && p.Y < c.Height && p.Y > 0)
            {
                MenuItem miTemp = c.Items[0] as MenuItem;
                System.Windows.Controls.Image imgTemp = miTemp.Icon as System.Windows.Controls.Image;
                imgTemp.Visibility = Visibility.Visible;
                miTemp.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// Each time the menu loads, every item is hidden when no row is selected or when the
        /// pointer is within the top 27 pixels of the grid, and shown otherwise.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            //菜单数量
            ContextMenu cm = sender as ContextMenu;
            DataGrid dgTemp = cm.Tag as DataGrid;
            for (int i = 0; i < dgTemp.ContextMenu.Items.Count; i++)
            {
                MenuItem miTemp = dgTemp.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dgTemp);
                if (dgTemp.SelectedItem == null || p.Y <= 27)
                {
                    miTemp.Visibility = Visibility.Hidden;
                }
                else
                {
                    miTemp.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Right-clicking a row selects it first, so btDel_Click and btEdit_Click act on the
        /// clicked row.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point point = Mouse.GetPosition(dg);

            //获取点击到的DataGridRow
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, point);


            if (dgr != null)
            {
                dgr.IsSelected = true;
                DataRow drCurrent = (dgr.Item as DataRowView).Row;
            }

            // The menu is cancelled when nothing is selected or the click is within the top 40
            // pixels of the grid.
            if (dg.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }
        }

        #endregion

        #region 分页
        /// <summary>
        /// 查找数据
        /// </summary>
        /// <param name="pageIndex">查询的目标页</param>
        private void FindData(int pageIndex, bool isExport = false)
        {

            ClassMsg cmMsg_SourceChk = new ClassMsg();

            cmMsg_SourceChk.cmd = msgCommand.SelectData;
            cmMsg_SourceChk.mtype = msgType.SendRequest;
            cmMsg_SourceChk.iTargetPageIndex = pageIndex;
            cmMsg_SourceChk.msgRltDisplay = false;
            cmMsg_SourceChk.displayDisabled = true;
            cmMsg_SourceChk.isExport = isExport;
            cmMsg_SourceChk.isManualQuery = true;
            cmMsg_SourceChk.source = this.GetType().Name;
            cmMsg_SourceChk.methodName = "findListByCondition";
            // The sort field and direction come from dgFind_Sorting or from the reset in
            // initOrderFieldAndOrderDirection.
            cmMsg_SourceChk.orderByField = orderByField;
            cmMsg_SourceChk.orderDirection = orderDirection;
            cmMsg_SourceChk.target = "jnDataServer.Control.Client.SowPigManager.C_t_mating";


            Dictionary<string, string> dicVal = new Dictionary<string, string>();
            dicVal.Add("earCode", this.txtEarCode.Text);
            dicVal.Add("boarEarCode", this.txtBoarEarCode.Text);
            dicVal.Add("parity", this.txtParity.Text);
            dicVal.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            dicVal.Add("matingCause", cmbMatingCause.SelectedValue == null ? "" : cmbMatingCause.SelectedValue.ToString());

            dicVal.Add("startMatingDate", dpStartMatingDate.SelectedDate == null ? "" : dpStartMatingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dicVal.Add("endMatingDate", dpEndMatingDate.SelectedDate == null ? "" : dpEndMatingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));

            dicVal.Add("startPreBirthDate", dpStartPrepBirthDate.SelectedDate == null ? "" : dpStartPrepBirthDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dicVal.Add("endPreBirthDate", dpEndPrepBirthDate.SelectedDate == null ? "" : dpEndPrepBirthDate.SelectedDate.Value.ToString("yyyy-MM-dd"));

            dicVal.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The selected index is sent as it is, so no selection sends "-1".
            dicVal.Add("gestation", this.cmbGestation.SelectedIndex.ToString());
            cmMsg_SourceChk.aryList.Add(dicVal);

            Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmMsg_SourceChk);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Stops programmatic updates of cmbPageGoTo from starting another query.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                // Pre-decrement updates iCurrent before the request: from page 3 it becomes 2 and
                // page 2 is requested; on page 1 nothing happens.
                FindData(--iCurrent);
            }
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                // Bounded by iMaxPageCount: when iCurrent equals the maximum, no request is sent.
                FindData(++iCurrent);
            }
        }
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps straight to the last known page count.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
                return;

            if (this.cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is parsed as the target page number; iCurrent is not
                // changed here.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //根据索引生成行号
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        #region 验证返回结果

        /// <summary>
        /// 消息框
        /// </summary>
        /// <param name="isOpen">打开还是关闭</param>
        /// <param name="msg">提示消息</param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The message, parent panel and spans are set again on every call, whether the box is
            // being opened or closed.
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = this.spBG;
            bdMessageBox.clnCount = this.clnCount;
            bdMessageBox.rowCount = this.rowCount;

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
        /// 数据录入或者一致性检验结果返回
        /// </summary>
        /// <param name="isSuccess"></param>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // On success the overlay message changes and save() is called at once. On failure the
            // overlay stays open with the failure message.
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

        #endregion


        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);

            // The previous row gets back its saved brush before the row under the pointer is
            // highlighted.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }

            if (dgr != null)
            {
                // Saves the current row's own brush so it can be restored on the next mouse move.
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;

            }
        }

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // Skips when no column is current or when the current item is the new-row placeholder.
            if (dgNew.CurrentColumn == null || dgNew.CurrentCell.Item.GetType().Name == "NamedObject")
                return;

            DatePicker dp = sender as DatePicker;

            // Changing the mating date recomputes the predicted birth date, even when the date is
            // cleared.
            if (dgNew.CurrentColumn.Header.ToString() == "配种日期")
            {
                setYuCanQi(dgNew.Items.IndexOf(dgNew.CurrentItem));
            }

            if (dgNew.CurrentColumn.Header.ToString() == "配种日期" && dp.SelectedDate != null)
            {
                // Column index 2 of the current row supplies the value sent as earCode; without it
                // no date check is made.
                string textVal = new CtrlsOper().GetDataGridCellText(dgNew,dgNew.Items.IndexOf(dgNew.CurrentItem),2);
                if (textVal == "")
                {
                    return;
                }

                if (dp.SelectedDate == null)
                    return;

                //构造消息
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.SelectData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.msgRltDisplay = false;
                cmSend.displayDisabled = true;

                // Sends the ear code and chosen date to the sow-pig service as checkDateByEarCode;
                // the reply is handled by Select.
                cmSend.methodName = "checkDateByEarCode";
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
                //条件
                Dictionary<string, string> dicVal = new Dictionary<string, string>();
                
                string strDate = dp.SelectedDate.Value.ToString("yyyy-MM-dd");
                dicVal.Add("earCode", textVal);
                dicVal.Add("checkDate", strDate);
                dicVal.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());


                cmSend.aryList.Add(dicVal);
                //二进制序列化
                Byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    App.tcpClient.Send(buffer, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dc = sender as DataGridCell;
            // When a cell receives focus, a TextBox shown in it is made read-only.
            if (dc.Content is System.Windows.Controls.TextBox)
            {
                (dc.Content as System.Windows.Controls.TextBox).IsReadOnly = true;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Runs the current filters from page 1 with the export flag set.
            FindData(1, true);
        }

        /// <summary>
        /// Recomputes the predicted birth date as the row's matingDate plus 114 days. The result
        /// goes both into the row's prepBirthDate field as yyyy-MM-dd and into the displayed cell
        /// at column 8. A value that fails to parse, such as an empty one, clears both.
        /// </summary>
        private void setYuCanQi(int rIndex)
        {
            //预产期=此日期+114天
            string ymDate = (this.dgNew.getCellValueFromBindField("matingDate", false));
            // When rIndex is negative, only the displayed cell is written, because there is no
            // DataRowView.
            DataRowView drv = rIndex >= 0 ? dgNew.Items[rIndex] as DataRowView : null;
            DateTime dtOld;
            if (DateTime.TryParse(ymDate, out dtOld))
            {
                DateTime dtYucanqi = dtOld.AddDays(114);
                if (drv != null) drv["prepBirthDate"] = dtYucanqi.ToString("yyyy-MM-dd");
                new CtrlsOper().SetDataGridCellText(dgNew, rIndex, 8,
                    dtYucanqi.ToString("yyyy-MM-dd"));
            }
            else
            {
                if (drv != null) drv["prepBirthDate"] = "";
                new CtrlsOper().SetDataGridCellText(dgNew, rIndex, 8,
                    "");
            }
        }

        private void dgNew_DatePickerLoadedEvent(object sender, RoutedEventArgs e)
        {

            // Recomputes when a date picker loads, so a row that already has a mating date shows
            // its birth date.
            setYuCanQi(dgNew.Items.IndexOf(dgNew.CurrentItem));
        }



        #region 排序代码
        /// <summary>
        /// orderDirection is the direction sent with a query, and orderSortColumnDirection is the
        /// one the next header click will send.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";
        #endregion

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handling the event stops the DataGrid's local sort; rows are sorted by the server
            // instead.
            e.Handled = true;

            //之前的排序方式
            orderDirection = orderSortColumnDirection;

            // The sort field is the clicked column's binding path, and the query restarts at page
            // 1.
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
    }


}
