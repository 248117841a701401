/*
 * Lets the user query, batch-enter, edit and delete backup-pig immune records keyed by ear gap
 * code, always scoped to the farm in the first row of App.dt_PigFarm. Each action builds a
 * ClassMsg, serializes it with GetBinaryFormatData and sends it through App.tcpClient. Replies
 * come back through the InterNetMessage Reivce* methods, are queued onto the page's dispatcher,
 * and are passed together with this page to a new C_t_backup_immune. Page_Loaded must run before
 * anything else, because it builds both grid tables, the repeat-check list and the span counts
 * that the overlay and edit window use. Several fields are public, so the reply handlers that
 * receive this page can read or set them.
 */
using DataModule;
using midaVo.CustomControl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DataModule.Method;
using DataModule.Model.Client.ImmuneHealthcare;

namespace midaVo.Pages.PagesClient.ImmuneHealthcare
{
    /// <summary>
    /// PageBackupImmune.xaml 的交互逻辑
    /// </summary>
    public partial class PageBackupImmune : Page, InterNetMessage
    {
        /// <summary>
        /// The five delegate types share one ClassMsg signature, and each one only names a separate
        /// dispatch target.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Bound in the constructor to the matching instance methods; these are the Delegate
        /// objects that the Reivce* methods hand to Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect = null;
        public HandlerInsert mothedInsert = null;
        public HandlerEdit mothedEdit = null;
        public HandlerDelete mothedDelete = null;
        public HandlerCheckRepeat mothedCheckRepeat = null;

        /// <summary>
        /// dtSourceFind backs dgFind and dtSourceNew backs dgNew; both get the same schema in
        /// Page_Loaded, so their columns line up.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// Holds "dgFind" or "dgNew", switched by btnNew_Click and btnFind_Click to record which
        /// panel is showing.
        /// </summary>
        public string curDataGrid;
        public List<int[]> lstIntErr;
        /// <summary>
        /// Read in Page_Loaded from the Grid.Column and Grid.Row values on the root Content grid,
        /// then used as span values so the overlay, edit window and message box stretch across the
        /// layout.
        /// </summary>
        private int clnCount;
        private int rowCount;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();


        public PageBackupImmune()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// Each Reivce* method only queues the matching handler with BeginInvoke and returns at
        /// once; the reply is processed later on the page's UI thread.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, new object[] { cmRecv });
        }
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, new object[] { cmRecv });
        }
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, new object[] { cmRecv });
        }
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, new object[] { cmRecv });
        }
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, new object[] { cmRecv });
        }

        /// <summary>
        /// A fresh C_t_backup_immune is created for every reply, so its instance fields carry
        /// nothing from one reply to the next; lasting state has to sit on this page.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.ImmuneHealthcare.C_t_backup_immune().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.ImmuneHealthcare.C_t_backup_immune().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.ImmuneHealthcare.C_t_backup_immune().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.ImmuneHealthcare.C_t_backup_immune().Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            new midaVo.Control.Client.ImmuneHealthcare.C_t_backup_immune().CheckRepeat(this, cmRecv);
        }



        /// <summary>
        /// 新建时  datagrid三列活动焦点保持用
        /// </summary>
        public DataGridCell dgCurChkCell = null;

        /// <summary>
        /// The tables, context menu and grid column setup are built only when
        /// App.addSourceToDic(this, false) returns true, while window sizing and the span counts
        /// below are always set.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this)) { LoadContextMenu(dgFind); }
                dgNew.sourceClassName = this.GetType().Name;

                // Clone keeps only the columns of the table made from an empty model, so both
                // grids start with no rows.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel<M_t_backup_immune>(new M_t_backup_immune()).Clone();
                // The default must be set before the Copy below, because Copy carries the column
                // defaults into dtSourceNew, so every new row in either grid gets this farm code.
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();

                dtSourceNew = dtSourceFind.Copy();


                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;



                // These lists hold header text, not binding paths, and dgNew_CellEditEnding
                // matches lstRepeatCheck against e.Column.Header, so they must match the grid's
                // header string exactly.
                List<string> lstNewRowCheck = new List<string>() { "耳缺号" };
                lstRepeatCheck = new List<string>() { "耳缺号" };
                dgNew.setInputColumn(lstNewRowCheck);
                // These are birthDate and a1 to a16, the same fields that menuEdit_Click and
                // btnUpdate_Click move through the edit window.
                dgNew.setLstDateClnBind(new List<string>() { "birthDate", "a1", "a2", "a3", "a4", "a5", "a6", "a7", "a8", "a9", "a10", "a11", "a12", "a13", "a14", "a15", "a16" });
                dgNew.setToUperColumn(new List<string>(){"耳缺号"});

            }



            midaVo.Method.CtrlsOper.MaxWindowClient(this);

            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);

        }

        public DataOperMode OperMode = DataOperMode.None;//定义数据操作模式  
        public bool blnCheckRlt = false;//检查数据结果
        /// <summary>
        /// 保存错了的单元格列表
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();

        #region UI事件
        /// <summary>
        /// 录入按钮操作；原录入按钮已改名为返回，状态切换
        /// 但按钮代码不可删，当前仅为隐藏
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button's own label is the mode flag: "录入" switches to the entry panel and
            // anything else switches back, so the label strings here and in btnFind_Click must
            // stay the same.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;//设置
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }

        /// <summary>
        /// Always returns to the query panel and requests page 1, but iCurrent is not reset here.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";

            FindData(1);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A non-empty result from checkAllData stops the save before any duplicate check or
            // send.
            string strErr = dgNew.checkAllData();
            if (strErr != "")
            {
                MessageBox.Show("\"" + strErr + "\"是必填项！");

                return;
            }

            // Each pair of rows is compared once as strings, and the first match is reported with
            // 1-based row numbers; for example, rows at index 1 and 4 with the same earGapCode
            // show "第 2 行和第 5 行".
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                for (int j = i+1; j < dtSourceNew.Rows.Count; j++)
                {
                    if (dtSourceNew.Rows[i]["earGapCode"].ToString() == dtSourceNew.Rows[j]["earGapCode"].ToString())
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行和第 " + (j + 1).ToString() + " 行耳缺号重复！");

                        return;                       
                    }
                }
            }

            // OperMode becomes Insert just before save; save puts it back to None only on the
            // empty-table path.
            OperMode = DataOperMode.Insert;
            save();
        }

        /// <summary>
        /// Acts on dgFind's selected row, which dgFind_ContextMenuOpening sets to the row under the
        /// pointer; answering No returns before anything is sent.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            if (MessageBox.Show("确定删除耳缺号 " + dr["earGapCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Stop) == MessageBoxResult.No)
            {
                return;
            }


            MenuItem menuItem = sender as MenuItem;


            // Only the row id is sent; the result comes back through ReivceDelete.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_backup_immune";
            cm.aryList.Add(dr["id"].ToString());

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }           
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// id comes from bdEditWindow.Tag and earGapCode is taken back out of tbTitle by removing
        /// the prefix, so both depend on menuEdit_Click writing them in exactly this form.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
          ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_backup_immune";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("earGapCode", tbTitle.Text.Replace("耳缺号：", ""));
            // Dates are sent as the pickers' trimmed text, so a cleared picker sends an empty
            // string; the window stays open after sending.
            dic.Add("birthDate", dpEditBirthDate.Text.Trim());
            dic.Add("a1", dp_a1.Text.Trim());
            dic.Add("a2", dp_a2.Text.Trim());
            dic.Add("a3", dp_a3.Text.Trim());
            dic.Add("a4", dp_a4.Text.Trim());
            dic.Add("a5", dp_a5.Text.Trim());
            dic.Add("a6", dp_a6.Text.Trim());
            dic.Add("a7", dp_a7.Text.Trim());
            dic.Add("a8", dp_a8.Text.Trim());
            dic.Add("a9", dp_a9.Text.Trim());
            dic.Add("a10", dp_a10.Text.Trim());
            dic.Add("a11", dp_a11.Text.Trim());
            dic.Add("a12", dp_a12.Text.Trim());
            dic.Add("a13", dp_a13.Text.Trim());
            dic.Add("a14", dp_a14.Text.Trim());
            dic.Add("a15", dp_a15.Text.Trim());
            dic.Add("a16", dp_a16.Text.Trim());

            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            cm.aryList.Add(dic);

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Public so a reply handler can hide the overlay and edit window as well as the close
        /// button can.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }

        #endregion


        /// <summary>
        /// 保存数据
        /// </summary>
        private void save()
        {
            // When there are no rows, nothing is sent; the mode is reset and adding rows is
            // switched back on.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
            }
            else
            {
                //开始提交前
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.InsertData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_backup_immune";
                // The whole dtSourceNew table goes out as one insert request.
                cm.aryList.Add(dtSourceNew);

                byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    // The progress box opens before Send and is closed here only when Send throws;
                    // on success nothing in this method closes it, and operMessageBox is public
                    // for the reply path.
                    operMessageBox(true, "数据正在保存中...");
                    App.tcpClient.Send(data, true);
                }
                catch (Exception ex)
                {
                    operMessageBox(false);
                    MessageBox.Show(ex.Message);
                }      
           }

        }


        /// <summary>
        /// 重复检测
        /// </summary>
        private List<string> lstRepeatCheck;

        /// <summary>
        /// Every finished cell edit resets OperMode; only columns whose header is in lstRepeatCheck
        /// are checked, and they must be text columns.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {            
            OperMode = DataOperMode.None;
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1) 
            {
            }
            else
            {
                if (!(e.Column is DataGridTextColumn))
                {
                    MessageBox.Show("要检测的列类型错误！");
                }
                else
                {
                    string strBind = (((e.Column as DataGridTextColumn).Binding) as Binding).Path.Path;
                    DataGridCell dgCell = e.EditingElement.Parent as DataGridCell;
                    // The text is read from the editing TextBox before the edit commits, so it is
                    // the newly typed value; input that is blank or only spaces sends nothing.
                    string curvalue = (e.EditingElement as TextBox).Text;
                    if (curvalue.Replace(" ", "") == "")
                        return;
                    if (e.Column.Header.ToString() == "耳缺号")
                    {
                        // Asks whether this ear gap code already exists for the farm, with result
                        // display turned off; the answer arrives through ReivceCheckRepeat.
                        ClassMsg cm = new ClassMsg();
                        cm.cmd = msgCommand.CheckRepeat;
                        cm.mtype = msgType.SendRequest;
                        cm.msgRltDisplay = false;
                        cm.displayDisabled = true;
                        cm.source = this.GetType().Name;
                        cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_backup_immune";

                        Dictionary<string, string> dicCheck = new Dictionary<string, string>();
                        dicCheck.Add("earGapCode", curvalue);
                        dicCheck.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                        cm.aryList.Add(dicCheck);
                        byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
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
            }

        }

        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();


        /// <summary>
        /// true-选择下拉列表事件响应 false-分页按钮访问数据库；用于解决combobox与分页按钮冲突
        /// </summary>
        public bool isSelectClick = true;

        #region 分页

        /// <summary>
        /// Starts at 1, so btnNext_Click does nothing until this value is raised.
        /// </summary>
        public int iMaxPageCount = 1;

        /// <summary>
        /// 界面显示1开始
        /// </summary>
        public int iCurrent = 1;//当前页=跳转页

        #endregion

        #region 上下文菜单
        /// <summary>
        /// cm.Tag stores the grid for cm_Loaded, and cm_MouseMove reads Items[0] and Items[1] as
        /// edit and delete, so the order in which items are added matters.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            
            cm.SetValue(FrameworkElement.StyleProperty, App.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem miEdit = new MenuItem();
            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            miEdit.Icon = new Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            miEdit.Click += new RoutedEventHandler(menuEdit_Click);
            cm.Items.Add(miEdit);

            MenuItem miDel = new MenuItem();
            miDel.Header = "删除";
            miDel.FontSize = 15;
            miDel.Icon = new Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            miDel.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(miDel);

           // Called after both items are added, so it gets the finished menu.
           App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// The selected row is imported into a one-row clone so the fields are read from a copy
        /// with the same schema.
        /// </summary>
        private void menuEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;

            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;

            DataTable dtSource = (dgFind.ItemsSource as DataView).Table.Clone();
            dtSource.ImportRow(dr);


            // The dark background and the edit window are both spanned by clnCount and rowCount so
            // they cover the page.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            // The Tag and title set here are what btnUpdate_Click reads back as id and earGapCode.
            bdEditWindow.Tag = dtSource.Rows[0]["id"].ToString();

            tbTitle.Text = "耳缺号：" + dtSource.Rows[0]["earGapCode"].ToString();

            // A DBNull cell gives an empty string through ToString, which leaves that picker
            // blank.
            dpEditBirthDate.Text = dtSource.Rows[0]["birthDate"].ToString();
            dp_a1.Text = dtSource.Rows[0]["a1"].ToString();
            dp_a2.Text = dtSource.Rows[0]["a2"].ToString();
            dp_a3.Text = dtSource.Rows[0]["a3"].ToString();
            dp_a4.Text = dtSource.Rows[0]["a4"].ToString();
            dp_a5.Text = dtSource.Rows[0]["a5"].ToString();
            dp_a6.Text = dtSource.Rows[0]["a6"].ToString();
            dp_a7.Text = dtSource.Rows[0]["a7"].ToString();
            dp_a8.Text = dtSource.Rows[0]["a8"].ToString();
            dp_a9.Text = dtSource.Rows[0]["a9"].ToString();
            dp_a10.Text = dtSource.Rows[0]["a10"].ToString();
            dp_a11.Text = dtSource.Rows[0]["a11"].ToString();
            dp_a12.Text = dtSource.Rows[0]["a12"].ToString();
            dp_a13.Text = dtSource.Rows[0]["a13"].ToString();
            dp_a14.Text = dtSource.Rows[0]["a14"].ToString();
            dp_a15.Text = dtSource.Rows[0]["a15"].ToString();
            dp_a16.Text = dtSource.Rows[0]["a16"].ToString();

        }

        /// <summary>
        /// When the pointer is outside the menu bounds, icons are hidden and the outside colour is
        /// used; when strictly inside, icons show with the edit and disable colours. On an exact
        /// edge such as X equal to 0, neither branch runs and the colours stay as they were.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point mousePoint = Mouse.GetPosition(cm);
            if (mousePoint.X > cm.Width || mousePoint.X < 0 || mousePoint.Y > cm.Height || mousePoint.Y < 0)
            {
                MenuItem mi1 = cm.Items[0] as MenuItem;
                Image img1 = mi1.Icon as Image;
                img1.Visibility = Visibility.Collapsed;
                mi1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem mi2 = cm.Items[1] as MenuItem;
                Image img2 = mi2.Icon as Image;
                img2.Visibility = Visibility.Collapsed;
                mi2.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                return;
            }

            if (mousePoint.X < cm.Width && mousePoint.X > 0 && mousePoint.Y < cm.Height && mousePoint.Y > 0)
            {
                MenuItem mi1 = cm.Items[0] as MenuItem;
                Image img1 = mi1.Icon as Image;
                img1.Visibility = Visibility.Visible;
                mi1.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem mi2 = cm.Items[1] as MenuItem;
                Image img2 = mi2.Icon as Image;
                img2.Visibility = Visibility.Visible;
                mi2.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);

                return;
            }
        }

        /// <summary>
        /// Every item is hidden when the grid has no selection or the pointer is within 27 units of
        /// the grid's top, which covers the header area.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;

            DataGrid dg = cm.Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem miCur = dg.ContextMenu.Items[i] as MenuItem;
                Point dgRowP = Mouse.GetPosition(dg);

                if (dg.SelectedItem == null || dgRowP.Y <= 27)
                {
                    miCur.Visibility = Visibility.Collapsed;
                }
                else
                {
                    miCur.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        #region dgSelect
        /// <summary>
        ///dgFind为空时主菜单出菜单，左上角空白处出菜单，不被主菜单屏蔽
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point dgP = Mouse.GetPosition(dg);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, dgP);
            if (dgr != null)
            {
                dgr.IsSelected = true;
                DataRow dr = (dgr.Item as DataRowView).Row;
            }

            if (dg.SelectedItem == null || dgP.Y <= 40)
            {
                e.Handled = true;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based position within the rows currently loaded.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region 查找分页
        /// <summary>
        /// Empty filter fields are sent as empty strings and the dates use yyyy-MM-dd; export sends
        /// the same query with isExport set, and the reply arrives through ReivceSelect.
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
            cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_backup_immune";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("earGapCode", txtEarGapCode.Text);
            dic.Add("startBirthDate", dpStartBirthDate.SelectedDate == null ? "" : dpStartBirthDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("endBirthDate", dpEndBirthDate.SelectedDate == null ? "" : dpEndBirthDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dic);

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }


            // Set to false even when Send threw.
            isSelectClick = false;
        }

        /// <summary>
        /// iCurrent is changed before the request, so a failed send still leaves the new page
        /// number; for example, Pre from 3 sends 2 and keeps 2.
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1, false);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                FindData(--iCurrent, false);
            }
        }

        /// <summary>
        /// Bounded by iMaxPageCount, so with the initial value of 1 no next page is ever requested.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent, false);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount, false);
        }

        /// <summary>
        /// The selected item's text is parsed as the page number; iCurrent is not changed here.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        #endregion




        #region 提示Message

        /// <summary>
        /// 共用提示Message
        /// </summary>
        /// <param name="isOpen"></param>
        /// <param name="msg">即将提示框显示的信息</param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The layout values are copied in on every call so the box covers the current layout;
            // msg is empty when closing.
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

        #region dgFind _MouseMove事件

        /// <summary>
        /// dgrPre and scb remember the last highlighted row and its original brush, so the old row
        /// gets its colour back before the row under the pointer is highlighted.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point dgP = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, dgP);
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

        #endregion

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // A cell that uses this handler and holds a TextBox becomes read-only as soon as it
            // gets focus.
            DataGridCell c = (sender as DataGridCell);
            if (c.Content is TextBox)
            {
	            (c.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Export sends the current filters with page index 1 and the export flag set.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }
    }
}
