/*
 * Shows F1 pedigree change records fetched from a server and lets the user filter them by ear code
 * and approval status, page and sort them, and approve, reject or edit a record. Every action
 * builds a ClassMsg, serializes it with GetBinaryFormatData and sends it over App.tcpClient
 * without waiting for a reply. Replies arrive through the Reivce* methods, which queue them onto
 * the page's UI thread, where C_t_F1PedigreeApprove updates the page. Page_Loaded must run before
 * any query, because it builds the empty grid schema, fills the status combo box that FindData
 * reads, and records clnCount and rowCount, which size the overlays. Paging, sort and edit state
 * live in page fields that the handlers below share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using DataModule;
using DataModule.Method;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.GoodsPigManager
{
    /// <summary>
    /// PageF1PedigreeApprove.xaml 的交互逻辑
    /// </summary>
    public partial class PageF1PedigreeApprove : Page, InterNetMessage
    {
        #region 字段、枚举、数据验证的代理
        //支持异步调用方法定义
        public HandlerSelect mothedSelect;
        /// <summary>
        /// Each handler field wraps one of the page's own methods, so Dispatcher.BeginInvoke can
        /// call it later with the received message as its argument.
        /// </summary>
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        //页面数据源
        public DataTable dtSourceFind = null;
        public DataTable dtSourceNew = null;
        public string curDataGrid;

        public DataGridCell dgCurChkCell = null;
        /// <summary>
        /// Set to Edit when btEdit_Click opens the edit window.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public List<int[]> lstIntErr;
        public bool blnCheckRlt = false;
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        //安全重复字段
        private List<string> lstRepeatCheck;
        private DataTable tempTable = null;
        public string selectFlag = "";
        #endregion

        #region View初始化、重新初始化、Model绑定
        //构造函数
        public PageF1PedigreeApprove()
        {
            // The five handlers are created once here and reused for every reply, so each Reivce*
            // call only has to queue work.
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #endregion

        #region 通信交互、异步调用事件处理及方法
        /// <summary>
        /// These signatures match Select, Insert, Edit, Delete and CheckRepeat, so BeginInvoke can
        /// pass one ClassMsg through as the argument.
        /// </summary>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerSelect(ClassMsg cmRecv);

        //异步方法，接收反馈信息
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke returns at once and runs mothedSelect later on the page's dispatcher
            // thread, where controls may be changed; the sender does not wait for the reply to be
            // handled.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        //异步方法，接收反馈信息
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        //异步方法，接收反馈信息
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        //异步方法，接收反馈信息
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        //异步方法，接收反馈信息
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        public void Select(ClassMsg cmRecv)
        {
            // A new controller is made for each reply and is given this page, so it works on the
            // page's grids and fields directly.
            new midaVo.Control.Client.GoodsPigManager.C_t_F1PedigreeApprove().Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.GoodsPigManager.C_t_F1PedigreeApprove().Insert(this, cmRecv);
        }

        public void Edit(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.GoodsPigManager.C_t_F1PedigreeApprove().Edit(this, cmRecv);
        }

        public void Delete(ClassMsg cmRecv)
        {
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
        }
        #endregion



        #region 页面逻辑处理
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        /// <summary>
        /// Runs when the page loads; the grids, schema and combo box are set up only when
        /// App.addSourceToDic returns true.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //添加页面采用的数据源//
            if (App.addSourceToDic(this, false))
            {
                // The right-click menu is attached to dgFind only when App.contextMenuPower(this)
                // returns true; otherwise dgFind has no context menu.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }
                dgNew.sourceClassName = this.GetType().Name;
                // Clone keeps only the columns of the table built from M_F1_PedigreeUpdate, so
                // both grids start with the right columns and no rows.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.GoodsPigManager.M_F1_PedigreeUpdate()).Clone();
                dtSourceNew = dtSourceFind.Copy();
                //页面初始化时设定dgFind和dgNew数据源，但无数据
                //可用于绑定数据使用

                dgFind.ItemsSource = dtSourceFind.DefaultView;
                // dgNew is bound to the same view as dgFind, so the two grids show the same rows.
                dgNew.ItemsSource = dtSourceFind.DefaultView;

                // Keys and values are the same text, so the selected key is the status string that
                // FindData sends as approveStatus.
                dicCmbSource.Add("", "");
                dicCmbSource.Add("同意", "同意");
                dicCmbSource.Add("不同意", "不同意");
                dicCmbSource.Add("待审批", "待审批");
                cmbApproveStatus.ItemsSource = dicCmbSource;
                cmbApproveStatus.DisplayMemberPath = "Value";
                cmbApproveStatus.SelectedValuePath = "Key";
                // Index 3 is the fourth entry added, "待审批", so the page opens already filtered to
                // that status.
                cmbApproveStatus.SelectedIndex = 3;
            }
            dgFind.FrozenColumnCount = 1;
            dgFind.FrozenColumnCount = 2;
            dgFind.FrozenColumnCount = 3;
            CtrlsOper.MaxWindowClient(this);
            // Reads the Grid.Column and Grid.Row values attached to the page's root Grid;
            // btEdit_Click and operMessageBox use them as the column and row spans of the
            // overlays.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        int clnCount;
        int rowCount;
        #endregion

        #region 页面查询功能及操作
        /// <summary>
        /// A new search clears any header sort first, so results come back in the default "desc"
        /// order, starting at page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            dpSelect.Visibility = Visibility.Visible;
            initOrderFieldAndOrderDirection();
            FindData(1);   
        }

        /// <summary>
        /// Builds a SelectData request for the server method findListByCondition. It sends the ear
        /// code text, the selected status, the target page and the current sort. Export uses the
        /// same query with isExport set. cmbApproveStatus must have a selection; with none,
        /// SelectedValue.ToString() throws before anything is sent.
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
            cm.source = this.GetType().Name;
            cm.methodName = "findListByCondition";
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1PedigreeApprove";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("earCode", txtEarCode.Text);
            dic.Add("approveStatus", cmbApproveStatus.SelectedValue.ToString());
            cm.aryList.Add(dic);
            byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // A send failure is only shown in a message box; the paging fields and
                // isSelectClick change as if the request had gone out.
                App.tcpClient.Send(bt, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // While this is false, cmbPageGoTo_SelectionChanged returns at once, so changes to the
            // page combo box send no query until the flag is set back to true.
            isSelectClick = false;
        }

        #region 分页处理
        /// <summary>
        /// Starts true, so the jump-to-page combo box can query until the first FindData call
        /// clears it.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Upper bound for btnNext_Click and the target of btnLast_Click; it stays 1 until a reply
        /// changes it.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        #endregion

        #region 排序
        /// <summary>
        /// orderByField and orderDirection go out with every query. orderSortColumnDirection is the
        /// direction the next header click will use. Example: the first header click sends "desc"
        /// and flips this to "asc", so a second click sends "asc". The flip is shared by all
        /// columns, so clicking a different column second also sends "asc".
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        #endregion

        #endregion

        #region 页面保存功能及操作
        //将新添加的数据送往服务器保存
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Sends the whole table behind dgNew as one EditData request, including every row it
            // holds.
            DataTable dtPost = (dgNew.ItemsSource as DataView).Table;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1PedigreeApprove";
            cm.aryList.Add(dtPost);
            byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bt, true);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
            // The edit window is hidden and the message box closed whether or not the send
            // succeeded.
            bdEditWindow.Visibility = Visibility.Hidden;
            operMessageBox(false);
        }

        /*点击关闭，终止编辑*/
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /*点击修改，保存修改数据*/
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // A non-null Tag on the button blocks the update and shows the duplicate-name message
            // instead; only a null Tag lets the request go out.
            ToggleButton btn = sender as ToggleButton;
            if (btn.Tag != null)
            {
                MessageBox.Show("名称有重复！");
            }
            else
            {
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.EditData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1PedigreeApprove";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // bdEditWindow.Tag holds the pedF1PedigreeId that btEdit_Click stored. If the
                // window was never opened, Tag is null and this line throws.
                dic.Add("id", bdEditWindow.Tag.ToString());
                // The birth date goes out as the date picker's display text, trimmed, in whatever
                // format the picker shows.
                dic.Add("birthDate", dpEditBirthDate.Text.Trim());
                dic.Add("fatherPigCode", txtEditFatherPigCode.Text.Trim());
                dic.Add("motherPigCode", txtEditMotherPigCode.Text.Trim());
                cm.aryList.Add(dic);
                byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bt, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion

        #region 编辑修改功能及操作
        /*点击修改，弹出修改编辑窗口*/
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Needs a selected row in dgFind; with none, SelectedItem is null and the cast to its
            // Row throws. The row is copied into a one-row table with the same columns, so the
            // reads below never touch the grid's own table.
            OperMode = DataOperMode.Edit;
            DataRow drSelect = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();
            dtEdit.ImportRow(drSelect);
            // spBG becomes a black backdrop stretched over the page's grid cells, and bdEditWindow
            // is stretched over the same area, so the edit form covers the list.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            // The record id is kept on the window so btnUpdate_Click can send it with the edited
            // fields.
            bdEditWindow.Tag = dtEdit.Rows[0]["pedF1PedigreeId"].ToString();
            txtEditEarCode.Text = dtEdit.Rows[0]["earCode"].ToString();
            dpEditBirthDate.Text = dtEdit.Rows[0]["birthDate"].ToString();
            txtEditFatherPigCode.Text = dtEdit.Rows[0]["fatherPigCode"].ToString();
            txtEditMotherPigCode.Text = dtEdit.Rows[0]["motherPigCode"].ToString();
        }
        #endregion

        #region 新增功能
        /// <summary>
        /// Asks for confirmation before sending anything; only the Yes answer sends the request.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow drSelect = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除耳号 " + drSelect["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                MenuItem mi = sender as MenuItem;
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.DeleteData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_farrowing";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("id", drSelect["id"].ToString());
                dic.Add("earCode", drSelect["earCode"].ToString());
                // The farm code always comes from the first row of App.dt_PigFarm, so that table
                // must hold at least one row.
                dic.Add("farmCode",App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cm.aryList.Add(dic);
                byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bt, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion

        #region DataGrid事件
        private void dgFindDetails_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first visible row is labelled 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region DataGridRow色彩
        /// <summary>
        /// Remembers the last highlighted row in dgNew and the brush it had, so the highlight can
        /// be undone when the pointer moves on.
        /// </summary>
        private DataGridRow dgrPreDetails = null;
        private SolidColorBrush scbDetails = null;

        private void dgFindDetails_MouseMove(object sender, MouseEventArgs e)
        {
            // The old row's brush is restored before the new row is painted. If the pointer is
            // over no row, the old row is still restored, and restoring it again on a later move
            // sets the same brush.
            Point pt = e.GetPosition(dgNew);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgNew, pt);
            DataGridRow dgrTmp = dgr;
            if (dgrPreDetails != null)
            {
                dgrPreDetails.Background = scbDetails;
            }
            if (dgr != null)
            {
                scbDetails = dgrTmp.Background as SolidColorBrush;
                dgrTmp.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPreDetails = dgrTmp;
            }
        }
        #endregion

        #region 公用函数
        /// <summary>
        /// Only hides the backdrop and the edit window; the edit fields and bdEditWindow.Tag keep
        /// their values until the next btEdit_Click.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Hidden;
            bdEditWindow.Visibility = Visibility.Hidden;
        }
        #endregion

        #region 右键菜单
        /// <summary>
        /// Builds the right-click menu for dataGrid. The order of items matters: cm_Loaded and
        /// cm_MouseMove find them by index, with 0 for "同意", 1 for "不同意" and 2 for "编辑".
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            #region 创建右键菜单对象
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);

            // Stores the grid on the menu so cm_Loaded can reach the grid that owns the menu.
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem miModify = new MenuItem();
            miModify.Header = "同意";
            miModify.FontSize = 15;
            miModify.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            miModify.Click += new RoutedEventHandler(BtnAgree_Click);
            cm.Items.Add(miModify);

            MenuItem miDisable = new MenuItem();
            miDisable.Header = "不同意";
            miDisable.FontSize = 15;
            miDisable.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            miDisable.Click += BtnDisagree_Click;
            cm.Items.Add(miDisable);
            MenuItem miEnable = new MenuItem();
            miEnable.Header = "编辑";
            miEnable.FontSize = 15;
            miEnable.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            miEnable.Click += btEdit_Click;
            cm.Items.Add(miEnable);
            #endregion

            #region 为菜单项权限设定
            // Applies the user's menu permissions to the three items before the menu is attached
            // to the grid.
            App.contextMenuPower(this, cm);
            #endregion

            dataGrid.ContextMenu = cm;
            cm.Loaded += cm_Loaded;
        }

        /// <summary>
        /// Mouse.GetPosition(menu) measures from the menu's top-left corner, so the pointer is
        /// inside when 0 &lt; X &lt; Width and 0 &lt; Y &lt; Height. A point exactly on an edge
        /// matches neither branch and leaves the items as they were.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu menu = sender as ContextMenu;
            Point pt = Mouse.GetPosition(menu);
            if (pt.X > menu.Width || pt.X < 0 || pt.Y > menu.Height || pt.Y < 0)
            {
                MenuItem miN = menu.Items[0] as MenuItem;
                Image imN = miN.Icon as Image;

                imN.Visibility = Visibility.Hidden;
                miN.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem miD = menu.Items[0] as MenuItem;
                Image imD = miD.Icon as Image;
                imD.Visibility = Visibility.Hidden;
                miD.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (pt.X < menu.Width && pt.X > 0 && pt.Y < menu.Height && pt.Y > 0)
            {
                MenuItem miN = menu.Items[0] as MenuItem;
                Image imN = miN.Icon as Image;
                imN.Visibility = Visibility.Visible;
                miN.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem miD = menu.Items[0] as MenuItem;
                Image imD = miD.Icon as Image;
                imD.Visibility = Visibility.Visible;
                miD.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        /// <summary>
        /// Sets the items according to the approveStatus of the selected row. For users whose role
        /// name is not "育种普通用户": "不同意" hides items 0 and 1 and shows edit; "同意" disables items 0
        /// and 1 and hides edit; "待审批" enables and shows items 0 and 1 and hides edit. For any
        /// other status, or for that role, the status rules change nothing.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            // Needs a selected row; with none, the cast throws before the visibility check in the
            // loop below is reached.
            DataRow drSelect = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();
            dtEdit.ImportRow(drSelect);
            if (App.dt_UserRoleMenuButton.Rows[0]["roleName"].ToString() != "育种普通用户")
            {
                if (dtEdit.Rows[0]["approveStatus"].ToString() == "不同意")
                {
                    MenuItem miA = dg.ContextMenu.Items[0] as MenuItem;
                    miA.Visibility = Visibility.Hidden;
                    MenuItem miN = dg.ContextMenu.Items[1] as MenuItem;
                    miN.Visibility = Visibility.Hidden;
                    MenuItem miX = dg.ContextMenu.Items[2] as MenuItem;
                    miX.Visibility = Visibility.Visible;
                }
                else if (dtEdit.Rows[0]["approveStatus"].ToString() == "同意")
                {
                    MenuItem miA = dg.ContextMenu.Items[0] as MenuItem;
                    miA.IsEnabled = false;
                    MenuItem miN = dg.ContextMenu.Items[1] as MenuItem;
                    miN.IsEnabled = false;
                    MenuItem miX = dg.ContextMenu.Items[2] as MenuItem;
                    miX.Visibility = Visibility.Hidden;
                }
                else if (dtEdit.Rows[0]["approveStatus"].ToString() == "待审批")
                {
                    MenuItem miA = dg.ContextMenu.Items[0] as MenuItem;
                    miA.IsEnabled = true;
                    miA.Visibility = Visibility.Visible;
                    MenuItem miN = dg.ContextMenu.Items[1] as MenuItem;
                    miN.IsEnabled = true;
                    miN.Visibility = Visibility.Visible;
                    MenuItem miX = dg.ContextMenu.Items[2] as MenuItem;
                    miX.Visibility = Visibility.Hidden;
                }
            }
            // As a last step, every item is hidden when no row is selected or the pointer is
            // within the top 27 pixels of the grid. This loop only hides items and never shows
            // them.
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem contextMenuItem = dg.ContextMenu.Items[i] as MenuItem;
                Point pt = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || pt.Y <= 27)
                {
                    //如果没有选中行，则取消浏览
                    contextMenuItem.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion

        #region DataGrid右键事件
        /// <summary>
        /// Right-clicking a row selects it first, so the menu and its handlers act on the row under
        /// the pointer rather than on an earlier selection.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point pt = Mouse.GetPosition(dg);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, pt);
            DataGridRow dgrTmp = dgr;
            if (dgr != null)
            {
                dgrTmp.IsSelected = true;
                DataRow dr = (dgrTmp.Item as DataRowView).Row;
            }
            // Setting Handled stops the menu from opening when nothing is selected or the pointer
            // is within the top 40 pixels of the grid.
            if (dg.SelectedItem == null || pt.Y <= 40)
            {
                e.Handled = true;
            }
        }
        #endregion



        #region dgFind点击分页事件
        /// <summary>
        /// Paging buttons keep iCurrent in step with the page they request. btnFirst_Click always
        /// sends page 1.
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                // The pre-decrement sends the new page number: with iCurrent at 3, page 2 is
                // requested and iCurrent becomes 2. On page 1 nothing is sent.
                FindData(--iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                // With iMaxPageCount 5 and iCurrent 5 the test fails and nothing is sent; from 4,
                // page 5 is requested.
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        /// <summary>
        /// Requests the page whose number is the text of the selected item; the text must parse as
        /// an integer. This handler leaves iCurrent unchanged.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
                return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion

        #region 弹出框请求与操作方法
        /// <summary>
        /// The message box is given the backdrop panel and the span counts on every call, so it can
        /// cover the same area as the edit window before it opens or closes.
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
        #endregion

        #region 数据验证成功执行操作
        /// <summary>
        /// Opens the message box with the saving text when isSuccess is true, and with the
        /// duplicate-data text otherwise; the box stays open until operMessageBox(false) is called.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
                operMessageBox(true, "验证已通过，正在保存...");
            }
            else
            {
                operMessageBox(true, "数据有重复,保存失败！");
            }
        }
        #endregion




        #region DataGridRow色彩
        /// <summary>
        /// Same hover highlight as for dgNew, with its own remembered row and brush, so the two
        /// grids never restore each other's rows.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);
            DataGridRow dgrTmp = dgr;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                scb = dgrTmp.Background as SolidColorBrush;
                dgrTmp.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrTmp;
            }
        }
        #endregion

        #region DataGridCell 的Gotfocus事件
        /// <summary>
        /// Any cell whose content is a TextBox is made read-only when it gets focus, so text in the
        /// grid can be selected but not changed.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }
        #endregion

        /// <summary>
        /// Handled stops the DataGrid from sorting locally; the server sorts instead, and the
        /// request always starts again at page 1. The clicked column must be a DataGridTextColumn
        /// with a Binding, because its binding path becomes the sort field; any other column type
        /// throws here.
        /// </summary>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            orderByField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
            FindData(1);
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else {
                orderSortColumnDirection = "desc";
            }
        }

        /// <summary>
        /// Sends the selected row's ear code and parity to the server method checkFarrow with the
        /// current sort; the reply is handled through the page's select path. A row must be
        /// selected.
        /// </summary>
        private void btnInsert_Click(object sender, RoutedEventArgs e)
        {
            DataRow drSelect = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();
            dtEdit.ImportRow(drSelect);
            string earCode = dtEdit.Rows[0]["earCode"].ToString();
            string parity = dtEdit.Rows[0]["parity"].ToString();
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.methodName = "checkFarrow";
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_family";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("earCode", earCode);
            dic.Add("parity", parity);
            cm.aryList.Add(dic);
            byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(bt, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs the current search, with the current filters and sort, from page 1 with isExport
        /// set.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }

        /// <summary>
        /// The new status is written only into a one-row copy of the selected row, so the grid
        /// keeps showing the old status until the server's reply updates it.
        /// </summary>
        private void BtnAgree_Click(object sender, RoutedEventArgs e)
        {
            DataRow drSelect = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定同意耳号 " + drSelect["earCode"].ToString() + "修改吗？", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.EditData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1PedigreeApprove";
                DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();
                dtEdit.ImportRow(drSelect);
                dtEdit.Rows[0]["approveStatus"] = "同意";
                cm.aryList.Add(dtEdit);
                byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bt, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Works like BtnAgree_Click, but the copied row is sent with approveStatus set to "不同意".
        /// </summary>
        private void BtnDisagree_Click(object sender, RoutedEventArgs e)
        {
            DataRow drSelect = (dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定不同意耳号 " + drSelect["earCode"].ToString() + "修改吗？", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.EditData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.GoodsPigManager.C_t_F1PedigreeApprove";
                DataTable dtEdit = (dgFind.ItemsSource as DataView).Table.Clone();
                dtEdit.ImportRow(drSelect);
                dtEdit.Rows[0]["approveStatus"] = "不同意";
                cm.aryList.Add(dtEdit);
                byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(bt, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
