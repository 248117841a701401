/*
 * Runs a WPF page for recording and searching gestation-abnormality records for sows. It has a
 * search grid (dgFind) and an entry grid (dgNew), each bound to its own DataTable. Every action
 * serializes a ClassMsg and sends it over App.tcpClient. Replies come back through the Reivce*
 * methods, which post them to the UI dispatcher; the handlers then hand this page to a new
 * C_t_gestationAbnormal, which acts on the page's public fields and methods. Saving takes two
 * round trips: checkLocalErr, then a batch check ("checkBatch") of the whole entry table, then
 * save once exeAllCheckSuccessOper reports success. Cell errors are tracked in dicCellErr,
 * lstIntErr and dgNew.repeatCheckOk, while paging and sort state sit in iCurrent, iMaxPageCount
 * and the order fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using midaVo.Method;
using System.Data;
using System.Windows.Media.Imaging;
using midaVo.Control.Client.SowPigManager;
using midaVo.Control.Client;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// PageGestationAbnormal.xaml 的交互逻辑
    /// </summary>
    public partial class PageGestationAbnormal : Page, InterNetMessage
    {
        #region 自动化事件转换为的内部方法
        /// <summary>
        /// Typed delegates over this page's own handler methods, built in the constructor so
        /// Dispatcher.BeginInvoke has a concrete target when a reply arrives.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        #endregion
        #region 页面使用的变量
        //查询和录入的数据集
        public DataTable dtSourceFind;
        /// <summary>
        /// Entry table. It starts as a copy of the search schema, including the farmCode default,
        /// and gains two extra string columns, eventDate and checkDays, that the search table
        /// lacks.
        /// </summary>
        public DataTable dtSourceNew;
        //当前操作的表格
        public string curDataGrid;
        //服务器返回的错误单元格位置
        public List<int[]> lstIntErr;
        //需要重复校验的列
        private List<string> lstRepeatCheck;
        //页面布局的列数和行数
        private int clnCount;
        /// <summary>
        /// These hold the Grid.Column and Grid.Row attached values of the page's root Grid, not
        /// counts read from its definitions. They are used as span values so the overlay, the edit
        /// window and the message box cover the page.
        /// </summary>
        private int rowCount;
        //当前校验的单元格
        public DataGridCell dgCurChkCell = null;
        //当前数据操作方式
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;
        //校验错误的单元格
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        //本地重复的字段和行号
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        //分页
        public int iMaxPageCount = 1;
        /// <summary>
        /// One-based page number that the pager buttons move within 1..iMaxPageCount before calling
        /// FindData.
        /// </summary>
        public int iCurrent = 1;
        //查询条件下拉框数据源
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// Abnormal-type choices for the search filter; the selected key, not the shown text, is
        /// sent as abnormalType.
        /// </summary>
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        #endregion
        #region 委托方法的初始化
        /// <summary>
        /// The handler delegates must exist before any Reivce* method can run, because each of
        /// those passes its delegate straight to BeginInvoke.
        /// </summary>
        public PageGestationAbnormal()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #endregion
        #region 网络数据接收时触发的委托方法
        //查询方法的委托
        public delegate void HandlerSelect(ClassMsg cmRecv);
        /// <summary>
        /// BeginInvoke posts the call to the page's dispatcher and returns at once. The handler
        /// therefore runs later on the UI thread, whatever thread the receiver calls from, and the
        /// caller does not wait for it.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        //新增方法的委托
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        //修改方法的委托
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        //删除方法的委托
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        //校验方法的委托
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        #endregion
        #region 网络数据接收触发的具体方法
        /// <summary>
        /// 查询数据后的操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Select(ClassMsg cmRecv)
        {
            // A new controller is created for every reply, so nothing on the controller instance
            // survives from one reply to the next; state that has to persist lives on this page,
            // which is passed in.
            new C_t_gestationAbnormal().Select(this, cmRecv);
        }
        /// <summary>
        /// 新增后的操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_gestationAbnormal().Insert(this, cmRecv);
        }
        /// <summary>
        /// 修改后的操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_gestationAbnormal().Edit(this, cmRecv);
        }
        /// <summary>
        /// 删除后的操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_gestationAbnormal().Delete(this, cmRecv);
        }
        /// <summary>
        /// 检查重复数据后的操作
        /// </summary>
        /// <param name="cmRecv"></param>
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_gestationAbnormal().CheckRepeat(this, cmRecv);
        }
        #endregion
        #region page加载事件
        /// <summary>
        /// 页面的加载事件，实例化数据集等操作，包含所有写法的事件定义。
        /// 1、创建的table中的Clone方法，可以只克隆结构，新出现的字段为行默认值。
        /// 新字段需要记录默认值，绑定事件后，不能在事件中定义默认值，会导致修改后无法正常修改数据。
        /// 2、页面中DataGrid的加载，单独定议了两个，一个查询，一个输入两个ItemSourse
        /// 3、时间格式化()，在input中无作用，绑定时进行格式化
        /// 主绑定项中只有文本和combobox较为常见，主操作中比较复杂。
        /// 只需要指定主绑定项、附加项、依赖项三种prpo，主绑定要绑定
        /// 4、初始判断cmb下啦时的字段正确性目前使用的click，进入cell后远程副本文件
        /// 5、文本type为text时不显示，格式化必须使用converter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //编辑时需要用到当前页面的控件，因此此处使用了page而不是user control不得不与client客户端页面控件有部分重合所
            //进行的表述。
            if (App.addSourceToDic(this))
            {
                // The context menu on dgFind is attached only when App.contextMenuPower(this)
                // returns true. Otherwise the grid has no edit or delete menu.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }
                // Gives the entry grid this page's class name.
                dgNew.sourceClassName = GetType().Name;
                // 查询和录入所需要的dataTable
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.SowPigManager.M_t_gestationAbnormal()).Clone();
                // The farm code comes from the first row of App.dt_PigFarm, so that table must
                // have at least one row. It is set as a column default before the Copy below, so
                // new rows in both tables get it.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copy duplicates the schema, including the farmCode default, into an independent
                // table, so rows typed into the entry grid never appear in the search grid.
                dtSourceNew = dtSourceFind.Copy();
                dtSourceNew.Columns.Add("eventDate");
                dtSourceNew.Columns.Add("checkDays");

                // 绑定查询和录入所需要的dataTable
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                //基础数据加载

                List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();
                // The three dictionaries are added in a fixed order: abnormal type, abnormal
                // cause, surveyor. Position i in lstDic pairs with position i in setLstCmbCln and
                // setLstCmbClnBind, so all three lists must stay in the same order.
                Dictionary<string, string> dicMaxVal = midaVo.Method.Method.GetAllValueFromType("妊检异常类型", false, false);
                lstDic.Add(dicMaxVal);////妊检异常类型
                Dictionary<string, string> dicMntVal = midaVo.Method.Method.GetAllValueFromType("妊检异常原因", false, true);
                lstDic.Add(dicMntVal);////妊检异常原因
                Dictionary<string, string> dicParty = midaVo.Method.Method.getEmployeeNameFromPost(new List<string> { "surveyor" }, false);
                lstDic.Add(dicParty);//妊检员
                // Ear tag, abnormal date and abnormal type are the columns the user types or picks
                // into.
                List<string> lstCol = new List<string> { "耳号", "异常日期", "异常类型" };
                // The ear-tag header is the only column checked for duplicates. It is used both by
                // the cell-edit check and by the header lookup in actionAllCellToServer.
                lstRepeatCheck = new List<string> { "耳号" };
                dgNew.setLstCmbCln(new List<string> { "异常类型", "异常原因", "查情员" });
                dgNew.setLstCmbClnBind(new List<string> { "abnormalType", "abnormalCause", "surveyor" });
                dgNew.setComboxItemSource(lstDic);
                //输入列，输入同上，绑定字段为本列+“Val”，如“学历Val”
                dgNew.setInputCopyPre(new List<string> { "异常日期" });
                dgNew.setDataCheckColumn(lstRepeatCheck);
                dgNew.setInputColumn(lstCol);
                dgNew.setLstDateClnBind(new List<string> { "checkDate" });
                //所属栏舍combobox
                dicCmbSource = midaVo.Method.Method.getYardNameFromType(new List<string> { "ph" }, true);
                cmbRoomNumber.ItemsSource = dicCmbSource;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";
                //异常类型comboBox
                dicCmbSource2 = midaVo.Method.Method.GetAllValueFromType("妊检异常类型", true, true);
                cmbAbnormalType.ItemsSource = dicCmbSource2;
                cmbAbnormalType.DisplayMemberPath = "Value";
                cmbAbnormalType.SelectedValuePath = "Key";

                //以下代码请保留,查询不用验证，录入需要验证
                //耳号改成大写
                dgNew.setToUperColumn(new List<string> { "耳号" });
            }
            // The setup above runs only when App.addSourceToDic(this) returns true, but the window
            // sizing and the grid-position reads below run on every load.
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
            //为查找合适的方法实现的特殊需求
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        #endregion
        #region 选项卡选中改变触发效果
        /// <summary>
        /// 选项卡切换会判断校验
        /// </summary>
        public void refreshComboBoxSource()
        {
            // With no current item in dgNew nothing is reloaded. Otherwise the three combo sources
            // are rebuilt in the same order as in Page_Loaded, which the column pairing requires.
            if (dgNew.Items.CurrentPosition < 0)
            {
                //导致后续方法改变
            }
            else
            {
                List<Dictionary<string, string>> lstDic = new List<Dictionary<string, string>>();
                Dictionary<string, string> dicMaxVal = midaVo.Method.Method.GetAllValueFromType("妊检异常类型", false, false);
                lstDic.Add(dicMaxVal);////妊检异常类型
                Dictionary<string, string> dicMntVal = midaVo.Method.Method.GetAllValueFromType("妊检异常原因", false, true);
                lstDic.Add(dicMntVal);////妊检异常原因
                Dictionary<string, string> dicParty = midaVo.Method.Method.getEmployeeNameFromPost(new List<string> { "surveyor" }, false);
                lstDic.Add(dicParty);//妊检员
                dgNew.setComboxItemSource(lstDic);
            }
        }
        #endregion
        #region 查询录入选项卡切换
        /// <summary>
        /// 录入和查询的选中切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button's caption is the only record of which view is showing: "录入" means search
            // is showing. Changing the caption text elsewhere breaks this toggle.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                //切换时，表格还未进行绑定，状态为“无操作”
                OperMode = DataOperMode.None;
                // The entry grid is rebound to the entry table each time the entry view opens.
                // OperMode is reset first so pending server replies are not treated as part of a
                // save.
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
        /// 查找按钮更新当前数据集合，选中改为查找选项卡，查询条件未加入。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";
            //清空排序相关字段
            initOrderFieldAndOrderDirection();
            FindData(1);
        }
        #endregion
        #region 保存相关操作
        /// <summary>
        /// 点击保存按钮时的操作
        /// 录入的保存的不同，可进行后续改变，可整合到一起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Local checks must pass before anything is sent. OperMode is set to Insert before the
            // batch check, so the check reply is handled as part of a save.
            if (!checkLocalErr())
            {

            }
            else
            {
                OperMode = DataOperMode.Insert;
                actionAllCellToServer();
            }
        }
        #endregion
        #region 编辑动作的相关操作
        /// <summary>
        /// 关闭编辑窗口时执行的方法，后续需要统一
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        /// <summary>
        /// 编辑信息面板的修改功能
        ///  1、控件的绑定属性有些不一致
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton targetBtn = sender as ToggleButton;
            // A non-null Tag on the toggle button is treated as a duplicate-name flag and blocks
            // the request.
            if (targetBtn.Tag != null)
            {//可改为背景高亮或者Text set focus。
                MessageBox.Show("名称有重复！");
            }
            else
            {
                ClassMsg msgPass = new ClassMsg();
                //编辑动作
                msgPass.cmd = msgCommand.EditData;
                //类型为客户端
                msgPass.mtype = msgType.SendRequest;
                msgPass.source = GetType().Name;
                msgPass.target = "jnDataServer.Control.Client.SowPigManager.C_t_gestationAbnormal";
                Dictionary<string, string> param = new Dictionary<string, string>();
                // The record id comes from bdEditWindow.Tag, which btEdit_Click fills when the
                // edit window opens, so this button only works after an edit has been started.
                param.Add("id", bdEditWindow.Tag.ToString());
                msgPass.aryList.Add(param);
                byte[] byteSend = DataModule.Method.Method.GetBinaryFormatData(msgPass);
                try
                {
                    App.tcpClient.Send(byteSend, true);
                }
                catch (Exception e1)
                {
                    MessageBox.Show(e1.Message);
                }
            }
        }

        /// <summary>
        /// 可根据需求调整
        /// 删除菜单的删除动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // Assumes a row is selected. cm_Loaded and dgFind_ContextMenuOpening keep the menu
            // closed or hidden when SelectedItem is null.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除耳号 " + dr["earCode"] + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                MenuItem mItem = sender as MenuItem;
                ClassMsg msgPass = new ClassMsg();
                //删除动作
                msgPass.cmd = msgCommand.DeleteData;
                //类型为客户端
                msgPass.mtype = msgType.SendRequest;
                msgPass.source = GetType().Name;
                msgPass.target = "jnDataServer.Control.Client.SowPigManager.C_t_gestationAbnormal";
                Dictionary<string, string> param = new Dictionary<string, string>();
                // The request carries the row's id and ear tag plus the current farm code. The
                // confirmation text warns that all data for that ear tag is removed.
                param.Add("id", dr["id"].ToString()); // 妊检异常表主键 id 关键字
                param.Add("earCode", dr["earCode"].ToString());
                param.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                msgPass.aryList.Add(param);
                byte[] byteSend = DataModule.Method.Method.GetBinaryFormatData(msgPass);
                try
                {
                    App.tcpClient.Send(byteSend, true);
                }
                catch (Exception e1)
                {
                    MessageBox.Show(e1.Message);
                }
            }
        }

        /// <summary>
        /// 可根据需求调整
        /// 编辑菜单对应的编辑动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;//---
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            // Clone gives an empty table with the same schema, and ImportRow copies the selected
            // row into it, so the id is read from a detached copy.
            DataTable dt = ((dgFind.ItemsSource) as DataView).Table.Clone();
            dt.ImportRow(dr);

            //为防止bdEditWindow的出现影响上面的内容，需如下两个参数
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            //下面两行为编辑需要的固定代码
            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
        }

        #endregion

        #region 检查异常local和远程的通用方法
        /// <summary>
        /// 有dgNew中数据的几个校验判断
        /// 1、校验空的列，可对应页面整体的保存按钮处
        /// 2、本地耳号785重复校验，可对应dgNew的cell编辑事件处(表格自身删除行、远程检测后删除)
        /// 3、下面的远程无重复校验，对应各个提交远程检测按钮的校验处
        /// 暂时无列数据格式检查（未做）
        /// </summary>
        /// <returns></returns>
        private bool checkLocalErr()
        {
            // Any entry in dicCellErr blocks saving, whether it came from the local duplicate
            // check or from a server reply. Both cases show the duplicate-ear-tag message.
            if (dicCellErr.Count != 0)
            {
                MessageBox.Show("录入耳号不能重复！");
                return false;
            }
            else
            {
                // checkAllData returns the header of a required column left empty, or "" when
                // every required cell is filled.
                string strErrColumn = dgNew.checkAllData();
                if (strErrColumn != "")
                {
                    MessageBox.Show("\"" + strErrColumn + "\"" + "是必填项！");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 联系多个表中的数据，整体发送到服务器进行一次校验。
        /// </summary>
        private void actionAllCellToServer()
        {
            // With no rows there is nothing to check, so the save is abandoned, OperMode is
            // cleared and new rows are allowed again.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
            }
            else
            {
                ArrayList aryData = new ArrayList();
                List<int> lstIndex = new List<int>();
                for (int i = 0; i < lstRepeatCheck.Count; i++)
                {
                    lstIndex.Add(dgNew.Columns.Where(c => c.Header.ToString() == lstRepeatCheck[i]).Select(c => c.DisplayIndex).ToList()[0]);
                }
                // The whole entry table goes as the single list element. The methodName
                // "checkBatch" on an InsertData command is what tells this check apart from the
                // real insert in save, which sends the same table without a method name.
                aryData.Add(dtSourceNew);
                ClassMsg msgPass = new ClassMsg();
                msgPass.methodName = "checkBatch";
                //校验动作
                msgPass.cmd = msgCommand.InsertData;
                //类型为客户端
                msgPass.mtype = msgType.SendRequest;
                msgPass.source = GetType().Name;
                msgPass.target = "jnDataServer.Control.Client.SowPigManager.C_t_gestationAbnormal";
                msgPass.aryList = aryData;

                byte[] byteSend = DataModule.Method.Method.GetBinaryFormatData(msgPass);
                try
                {
                    // The waiting box is opened before sending and is closed only if the send
                    // itself throws. On success it stays open until a later step closes it or
                    // changes its text.
                    operMessageBox(true, "数据正在校验中...");
                    App.tcpClient.Send(byteSend, true);
                }
                catch (Exception e1)
                {
                    operMessageBox(false);
                    MessageBox.Show(e1.Message);
                }
            }
        }
        /// <summary>
        /// 接收到验证消息后自动进行保存
        /// </summary>
        public void save()
        {
            // Sends the real insert of the entry table. OperMode goes back to None first, so any
            // later cell reply is not treated as part of this save.
            OperMode = DataOperMode.None;
            ClassMsg msgPass = new ClassMsg();
            //Insert插入数据
            msgPass.cmd = msgCommand.InsertData;
            //类型为客户端
            msgPass.mtype = msgType.SendRequest;
            msgPass.source = GetType().Name;
            msgPass.target = "jnDataServer.Control.Client.SowPigManager.C_t_gestationAbnormal";
            msgPass.aryList.Add(dtSourceNew);
            byte[] byteSend = DataModule.Method.Method.GetBinaryFormatData(msgPass);
            try
            {
                App.tcpClient.Send(byteSend, true);
            }
            catch (Exception e1)
            {
                operMessageBox(false);
                MessageBox.Show(e1.Message);
            }
        }
        /// <summary>
        /// 有服务器校验触发的一个批处理方法，通过集合中的srcCellPosition分别进行判断
        /// </summary>
        /// <param name="lstInt"></param>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            // Each int[] is passed as the two index arguments of GetDataGridCell. This is the same
            // layout GetRowColumnIndexFromCell returns and that actionDicCellErr compares against
            // lstIntErr. Every cell found is marked as a server-flagged error.
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] iArr = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, iArr[0], iArr[1]);
                actionDicCellErr(dgc, true, true);
            }
        }
        /// <summary>
        /// 设置Cell红色验证错误的方法
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr">可见错误色或正常无触发色</param>
        /// <param name="isFromServerRltExc">是否服务器发来的数据或控制的数据</param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            //找到effeectCell是否已经添加
            Dictionary<object, string> dicCellByTar = dicCellErr.Where(k => (k.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            // Holds the existing error entry for this cell, if any. Its count decides whether to
            // add on marking and whether to remove on clearing, so a cell is never added twice.
            if (isErr)
            {
                //不加载或不处理前进行验证不通过，会打断添加批处理动作
                dgNew.repeatCheckOk = false;
                //textCellErrBorder Cell中的文本框的Border
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                //usual 可在save时得到之前服务器返回验证不通过的来源以便后续进行后续清除处理
                //effect 在远程检测的Cell中设置SelectionChanged事件，因为需要下发服务器进行校验，检验后把
                //处理的结果包装到集合中Client端进行批量操作 dic集合（srcCell，distCell）
                if (isFromServerRltExc)
                {
                    // The Tag marks the error as coming from the server, which tells the two kinds
                    // apart when they are cleared later.
                    dgc.Tag = "FromServerRltExc";
                }
                if (dicCellByTar.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                // On clearing, the first lstIntErr entry with the same row and column as this cell
                // is removed; the loop stops there, so duplicates further on stay.
                if (lstIntErr != null)
                {
                    int[] iRowColArr = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int j = 0; j < lstIntErr.Count; j++)
                    {
                        if (App.compareArr(lstIntErr[j], iRowColArr))
                        {
                            lstIntErr.RemoveAt(j);
                            break;//推荐写法
                        }
                    }
                }
                // A server-flagged cell is cleared only if no local-duplicate record holds both
                // its field name and its row index. For example, a record {earCode: 3} keeps the
                // earCode cell of row 3 red. A cell marked only locally is cleared at once.
                if (dicCellByTar.Count != 0)
                {
                    if (isFromServerRltExc)
                    {
                        /*判断本地重复所记录的字典是否crgCurrent
                        *参数传递的同时，DistCellErr的remove也已经实施。
                        * 如果是本地错误，直接删除cell的背景色和dicDistCellErr的error记录
                        * localRepeatCheck 中的处理比这儿先进行，所以此处判断基本上没意义。
                        */
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        // Assumes the cell's column is a DataGridTextColumn with a Binding; any
                        // other column type throws here.
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        var lstCurrentRepeatCell = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (lstCurrentRepeatCell.Count() == 0)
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
                // repeatCheckOk goes back to true only when no error of either kind remains.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }
        #endregion
        #region cell中定义的一个方法和数据的本地的重复
        /// <summary>
        /// 系统中的GotFocus很頻繁，导致校验频繁，
        /// 而update是Cell进行切换时的事件
        /// 系统CellEditEnding事件，单击后进入复制框的编辑状态。
        /// 只进入系统CellEditEnding事件
        /// 校验条件是达到指定列，和校验样式要正确
        /// cell事件历遍和校验事件分离，分离后可以在批量提交数据时的合法核查中提前进行判空校验，
        /// 断绝了界面表格中跳动的隐患
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            //一开始就设置无操作，因为cell中的相关方法都是基于远程提交，所以此句作为一个一开始就执行的本地校验
            OperMode = DataOperMode.None;
            //单元格进入编辑状态后（包含点击或暴力破解）对耳号的格式校验，前体条件加指定列耳号判断后，
            //后续正则表匹配只能严格要求长度为{6}{8}
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) != -1)
            {
                // Only columns named in lstRepeatCheck are checked, and they must be text columns,
                // because the field name and the edited text are read through DataGridTextColumn
                // and TextBox.
                if (!(e.Column is DataGridTextColumn))
                {
                    MessageBox.Show("要检测的列类型错误！");
                    return;
                }
                string field = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                DataGridCell textCellErr = e.EditingElement.Parent as DataGridCell;
                // The text is read from the editing TextBox before the edit is committed, so the
                // new value is checked, not the old one.
                string editByUser = (e.EditingElement as TextBox).Text;
                // Blank or space-only input skips both checks and is left to the required-field
                // check at save time.
                if (editByUser.Replace(" ", "") == "")
                {
                    return;//要严谨在commitEdit页面之外进行非空判断
                }
                // Remembers which cell is being checked.
                dgCurChkCell = textCellErr;

                //得到编辑的dgc，在local中验证，同时将优先检测通知其他方法
                if (!App.localRepeatCheck(textCellErr, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
                {
                    dgNew.repeatCheckOk = false;
                }
                //远程校验
                if (e.Column.Header.ToString() == "耳号")
                {
                    ClassMsg msgPass = new ClassMsg();
                    msgPass.cmd = msgCommand.SelectData;
                    msgPass.mtype = msgType.SendRequest;
                    msgPass.msgRltDisplay = false;
                    msgPass.displayDisabled = true;
                    msgPass.methodName = "checkEarCode";
                    msgPass.source = GetType().Name;
                    msgPass.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
                    Dictionary<string, string> dicParam = new Dictionary<string, string>();
                    dicParam.Add("earCode", editByUser);
                    dicParam.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                    msgPass.aryList.Add(dicParam);
                    byte[] byteSend = DataModule.Method.Method.GetBinaryFormatData(msgPass);

                    try
                    {
                        App.tcpClient.Send(byteSend, true);
                    }
                    catch (Exception e1)
                    {
                        MessageBox.Show(e1.Message);
                    }
                }


            }
        }
        /// <summary>
        /// 新增中行卸载事件处理
        /// 进行不规范操作时（双击快捷键或异常起保时）直接触发编辑界面的卸载，后期需要修改。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {//不使用，查用点击新增按钮的方式
            // NamedObject is the type of the DataGrid's new-item placeholder row, which has no
            // data to recheck.
            if (e.Row.Item.GetType().Name == "NamedObject") { return; }
            //避免双击当前cell进行一个退出的操作（改变了dgNew的行高度，导致整行卸载，通过下面判断抑制），只出现在新增行。
            //循环检测复制框中的内容(防止卸载行时进行本地校验但行数据已经不在)
            for (int j = 0; j < dicCellErr.Count; j++)
            {
                //如果此处dicCellErr刚好为0时，系统通过for检测会出错，抑制为数据为0时。
                DataGridCellInfo dlg = new DataGridCellInfo(dicCellErr.ElementAt(j).Key as DataGridCell);
                if (dlg.Item == e.Row.Item)
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(j).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    break;
                }
            }
            // Once every error entry is gone, saving is allowed again.
            if (dicCellErr.Count == 0)
            {
                //为全部删除时进行的处理
                dgNew.repeatCheckOk = true;
            }
        }
        #endregion
        #region 关闭编辑窗口的通用动作
        /// <summary>
        /// 关闭编辑窗口时执行的一个方法，系统两种关闭方式后续进行统一(有的两个按键，有的三个)
        /// 需要做的效果，编辑后如果选中编辑过的项目，saveLog记录的友善
        /// </summary>
        public void finishEdit()
        {
            // Hides the background panel and the edit window shown by btEdit_Click.
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }
        #endregion
        #region 表格中右键菜单的通用方法
        /// <summary>
        /// 给一个form中的一个dataGrid绑定对应的ContextMenu
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            // The menu's Tag keeps the grid so cm_Loaded can reach the grid and its selection.
            cm.Tag = dataGrid;
            cm.MouseMove += new System.Windows.Input.MouseEventHandler(cm_MouseMove);
            MenuItem miModf = new MenuItem();
            miModf.Header = "编辑";
            miModf.FontSize = 15;

            miModf.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };

            miModf.Click += new RoutedEventHandler(btEdit_Click);
            MenuItem miDele = new MenuItem();
            miDele.Header = "删除";
            miDele.FontSize = 15;

            miDele.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };

            miDele.Click += new RoutedEventHandler(btDel_Click);

            // Only the delete item is added to the menu, so Items[0] in cm_MouseMove refers to the
            // delete item.
            cm.Items.Add(miDele);

            // The finished menu is passed to App.contextMenuPower before being attached to the
            // grid.
            App.contextMenuPower(this, cm);
            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        /// <summary>
        /// 右键菜单隐藏
        /// 64、112已计算好，坐标为绝对值，无论是窗体还是dataGrid都是相对的。
        /// 窗体、bDataGrid、editBox最终均是相对绝对区域坐标。
        /// 系统不能扩充大窗体，所以此处直接用整体窗体决定关闭更好判断
        /// ContextMenu的Width和Height均为0
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cm_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point pMouseMenu = Mouse.GetPosition(cm);
            //55，80   不参与
            if (pMouseMenu.X > cm.Width || pMouseMenu.X < 0 || pMouseMenu.Y > cm.Height || pMouseMenu.Y < 0)
            {
                MenuItem miEdit = cm.Items[0] as MenuItem;
                Image iEdit = miEdit.Icon as Image;
                iEdit.Visibility = Visibility.Hidden;
                miEdit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (pMouseMenu.X < cm.Width && pMouseMenu.X > 0 && pMouseMenu.Y < cm.Height && pMouseMenu.Y > 0)
            {
                MenuItem miEdit = cm.Items[0] as MenuItem;
                Image iEdit = miEdit.Icon as Image;
                iEdit.Visibility = Visibility.Visible;
                miEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// loaded中colorWhiteBlue左下图标无法显示
        /// 控制表格中的内容决定右键菜单是否显性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem mItem = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point mPosition = Mouse.GetPosition(dataGrid);
                // Every item is hidden when nothing is selected or when the mouse is within 27
                // units of the grid's top, so the menu shows nothing in that band.
                if (dataGrid.SelectedItem == null || mPosition.Y <= 27)
                {
                    mItem.Visibility = Visibility.Hidden;
                }
                else
                {
                    mItem.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 表格的右键菜单的现实判断
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point mousePostion = Mouse.GetPosition(dg);
            // The row under the mouse is selected before the menu opens, so SelectedItem, which
            // the edit and delete handlers read, is the row that was right-clicked.
            DataGridRow isMouseInRowIndex = TreeHelper.FindPointProperty<DataGridRow>(dg, mousePostion);
            if (isMouseInRowIndex != null)
            {
                isMouseInRowIndex.IsSelected = true;
                var dr = (isMouseInRowIndex.Item as DataRowView).Row;
            }
            // Setting Handled stops the menu from opening when nothing is selected or the mouse is
            // within 40 units of the top of the grid.
            if (dg.SelectedItem == null || mousePostion.Y <= 40)
            {
                e.Handled = true;
            }
        }
        #endregion
        #region 查找方式的数据下发
        /// <summary>
        /// 准备查询通信数据传输到服务器，分页的前置方法
        /// </summary>
        /// <param name="pageIndex">目标页</param>
        private void FindData(int pageIndex,bool isExport = false)
        {
            // Builds one search request from the current filters and sort, for the given one-based
            // page. With isExport the same query is flagged for export instead of display.
            ClassMsg msgPass = new ClassMsg();
            //查询动作
            msgPass.cmd = msgCommand.SelectData;
            //类型为客户端
            msgPass.mtype = msgType.SendRequest;
            //目标页和当前页面不一致，在客户端进行分页查询是击中服务器端分页
            msgPass.iTargetPageIndex = pageIndex;
            msgPass.msgRltDisplay = false;
            msgPass.displayDisabled = true;
            msgPass.isExport = isExport;
            msgPass.isManualQuery = true;
            msgPass.orderByField = orderByField;
            msgPass.orderDirection = orderDirection;
            msgPass.source = GetType().Name;
            msgPass.methodName = "findListByCondition";
            msgPass.target = "jnDataServer.Control.Client.SowPigManager.C_t_gestationAbnormal";
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Each unset filter is sent as an empty string. Dates are formatted yyyy-MM-dd, and
            // the farm code always comes from the first App.dt_PigFarm row.
            param.Add("earCode", txtEarCode.Text);
            param.Add("boarEarCode",txtBoarEarCode.Text); // 公猪耳号(配种公猪号)
            param.Add("parity", txtParity.Text);
            param.Add("roomNumber", cmbRoomNumber.SelectedValue == null ? "" : cmbRoomNumber.SelectedValue.ToString());
            param.Add("abnormalType", cmbAbnormalType.SelectedValue == null ? "" : cmbAbnormalType.SelectedValue.ToString());
            param.Add("startCheckDate", !dpStartCheckDate.SelectedDate.HasValue ? "" : dpStartCheckDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            param.Add("endCheckDate", !dpEndCheckDate.SelectedDate.HasValue ? "" : dpEndCheckDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            param.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            msgPass.aryList.Add(param);
            byte[] byteSend = DataModule.Method.Method.GetBinaryFormatData(msgPass);
            try
            {
                App.tcpClient.Send(byteSend, true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
            // The flag is cleared after each request, so a SelectionChanged on cmbPageGoTo that
            // follows does not send a second query; the combo only queries again once
            // isSelectClick is true again.
            isSelectClick = false;
        }
        #endregion
        #region 定义分页控件的相关操作
        /// <summary>
        /// 定义了当前页，可点击到第一页,导航忽略，按钮点击询问范围错误时，从新查找不受影响。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // Jumps to page 1 whatever the current page is.
            iCurrent = 1;
            FindData(1);
        }
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Pre-decrement updates iCurrent before the request. From page 3 this sends page 2; on
            // page 1 nothing is sent.
            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Pre-increment, limited by iMaxPageCount. On page 4 of 5 this sends page 5; on page 5
            // nothing is sent.
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps to iMaxPageCount.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        /// <summary>
        /// 页面初始加载时，不对combobox进行操作，否则会造成查询不符合条件，并且combobox不会改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public bool isSelectClick = true;
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {

            }
            else
            {
                if (cmbPageGoTo.SelectedItem != null)
                {
                    // The chosen item's text is parsed as the page number; it must be a whole
                    // number or Convert.ToInt32 throws.
                    FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
                }
            }
        }
        #endregion
        #region 序号的填充
        /// <summary>
        /// 给datagrid头头部添加序号1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is the row's position among the grid's current items, so numbering restarts
            // at 1 on every page of results.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion
        #region 等待提示背景框
        /// <summary>
        /// 是否进行了操作，转交验证形式的调用方法（体现于弹出框）
        /// </summary>
        /// <param name="isOpen"></param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The background panel and spans are handed to the message box on every call, before
            // it is opened or closed.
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
        /// 服务器整体校验结果返回后的操作，通过则保存
        /// </summary>
        /// <param name="isSuccess"></param>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // On success the waiting text changes and the insert is sent. On failure the box stays
            // open showing the duplicate message instead of closing.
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
        /// <summary>
        /// DataGrid表格中的当前行的总背景
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        DataGridRow dgrPre = null; SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pMouse = e.GetPosition(dgFind);
            DataGridRow isMouseInRowIndex = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pMouse);
            // The previous row's saved brush is put back before a new row is highlighted. If the
            // mouse stays on the same row, the original brush is restored, saved again and then
            // replaced, so the saved brush never becomes the highlight color.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (isMouseInRowIndex != null)
            {
                scb = isMouseInRowIndex.Background as SolidColorBrush;
                isMouseInRowIndex.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = isMouseInRowIndex;
            }
        }
        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            //选择卸载行时，的时间空值控制
            if (dgNew.CurrentColumn == null || dgNew.CurrentCell.Item.GetType().Name == "NamedObject")
            {
                return;
            }
            else
            {
                if (dgNew.CurrentColumn.Header.ToString() == "异常日期")
                {
                    DatePicker dp = sender as DatePicker;
                    // Column index 2 is the ear-tag column in dgNew's declared order (猪场 0, 编号 1,
                    // 耳号 2). Reordering the columns in the XAML changes which text is sent as
                    // earCode.
                    string earCode = new CtrlsOper().GetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 2);
                    // Nothing is sent until both the ear tag and a date are present in the row.
                    if (earCode == "")
                    {
                        return;
                    }
                    if (!dp.SelectedDate.HasValue)
                    {
                        return;
                    }
                    ClassMsg msgPass = new ClassMsg();
                    msgPass.cmd = msgCommand.SelectData;
                    msgPass.mtype = msgType.SendRequest;
                    msgPass.msgRltDisplay = false;
                    msgPass.displayDisabled = true;
                    // Asks the sow-pig controller ("checkDateByEarCode") to check the chosen date,
                    // sent as checkDate, for this ear tag and farm.
                    msgPass.methodName = "checkDateByEarCode";
                    msgPass.source = GetType().Name;
                    msgPass.target = "jnDataServer.Control.Client.SowPigManager.C_t_sowPig";
                    Dictionary<string, string> dicParam = new Dictionary<string, string>();
                    string coatingDate = dp.SelectedDate.Value.ToString("yyyy-MM-dd");
                    dicParam.Add("earCode", earCode);
                    dicParam.Add("checkDate", coatingDate);
                    dicParam.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                    msgPass.aryList.Add(dicParam);
                    byte[] byteSend = DataModule.Method.Method.GetBinaryFormatData(msgPass);

                    try
                    {
                        App.tcpClient.Send(byteSend, true);
                    }
                    catch (Exception e1)
                    {
                        MessageBox.Show(e1.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Any cell whose content is a TextBox becomes read-only when it gets focus.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }
        #region 导出数据
        /// <summary>
        /// 导出数据相关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>      
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports with the current filters and sort, starting from page 1.
            FindData(1, true);
        }


        //定义排序后的排序字段
        private string orderByField = "";
        //定义排序方向
        private string orderDirection = "desc";
        //初始化排序相关字段
        private void initOrderFieldAndOrderDirection()
        {
            // Clears the sort field and sets both directions back to desc, so the next header
            // click sorts descending.
            orderByField = "";
            orderDirection = "desc";
            //定义dataGrid中列排序方式切换字段 第一次是desc
            orderSortColumnDirection = "desc";
        }

        //定义DataGrid列排序方式
        //desc代表下降的排序，asc代表上升的排序
        private string orderSortColumnDirection = "desc";

        /// <summary>
        /// Sorting is done on the server: Handled stops the grid sorting locally, and the request
        /// goes out for page 1.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;

            // The direction is taken before the toggle below and is shared by all columns. The
            // first click sends desc and the next sends asc, even if that second click is on a
            // different column.
            orderDirection = orderSortColumnDirection;
            //获得排序的列的名称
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
        #endregion
    }
}
