/*
 * Provides a page for entering sow pregnancy-test records and for querying saved ones, with the
 * two tasks shown in separate panels. User actions build a ClassMsg request aimed at the
 * server-side C_t_pregnancyTest, serialize it with GetBinaryFormatData and send it through
 * App.tcpClient. Replies come back through the Reivce methods, which queue the matching delegate
 * on the page's Dispatcher; the handler then passes the page and the reply to a new
 * C_t_pregnancyTest. The entry grid dgNew is bound to dtSourceNew and the result grid dgFind to
 * dtSourceFind. FindData sends the paging fields (iCurrent, iMaxPageCount) and the sort fields
 * (orderByField, orderDirection) with every query.
 */
using System;
using System.Data;
using System.IO;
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
using DataModule;
using DataModule.Model.Client.SowPigManager;
using midaVo.CustomControl;
using midaVo.Control.Client.SowPigManager;
using midaVo.Method;
using System.Windows.Media.Imaging;
namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// PagePregnancyTest.xaml 的交互逻辑
    /// </summary>
    public partial class PagePregnancyTest : Page , InterNetMessage
    {

        /// <summary>
        /// The handler delegates are built once here so that each Reivce method can pass a ready
        /// delegate to Dispatcher.BeginInvoke.
        /// </summary>
        public PagePregnancyTest()
        {
            this.InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
            


        }

        //=================================
        #region
        public HandlerSelect mothedSelect;//要处理的方法
        /// <summary>
        /// Each delegate type takes the reply message, matching the handler methods below and the
        /// Reivce methods' parameter.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);

        public HandlerInsert mothedInsert;//要处理的方法
        public delegate void HandlerInsert(ClassMsg cmRecv);

        public HandlerEdit mothedEdit;//要处理的方法
        public delegate void HandlerEdit(ClassMsg cmRecv);

        public HandlerDelete mothedDelete;//要处理的方法
        public delegate void HandlerDelete(ClassMsg cmRecv);

        public HandlerCheckRepeat mothedCheckRepeat;//要处理的方法
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);


        /// <summary>
        /// BeginInvoke queues the handler and returns at once, so the handler always runs on the
        /// page's dispatcher thread and may touch its controls whatever thread called this method.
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
        #endregion
        //=================================

        public void Select(ClassMsg cmRecv)
        {
            // The handler passes the page itself, together with the reply, to a fresh controller
            // instance.
            new C_t_pregnancyTest().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_pregnancyTest().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
           
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_pregnancyTest().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            
        }

        /// <summary>
        /// Both tables are only created in Page_Loaded and stay null until then.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// Holds "dgNew" or "dgFind" depending on which panel was last made visible by the New or
        /// Find buttons.
        /// </summary>
        public string curDataGrid = "";
        public List<int[]> lstIntErr = null;
        public DataGridCell dgCurChkCell = null;
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;//检查重复结果
        public Dictionary<Object, string> dicCellErr = new Dictionary<object, string>();//key为cell,值为cell所在表格的列名
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();//局部重复检测时，需要记录重复的行和改行里的列名字典key：cell列名，value：行的序号

        /// <summary>
        /// FindData sets this to false, and while it is false cmbPageGoTo_SelectionChanged ignores
        /// page selections.
        /// </summary>
        public bool isSelectClick = true;
        public int iMaxPageCount = 1;
        /// <summary>
        /// One-based index of the page last requested through the paging buttons.
        /// </summary>
        public int iCurrent = 1;

        /// <summary>
        /// Grid column and row of the page's root Grid, read in Page_Loaded and passed to
        /// bdMessageBox every time it is opened or closed.
        /// </summary>
        private int clnCount;
        private int rowCount;

        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            // The grids, tables and column setup are configured only when App.addSourceToDic
            // returns true; otherwise only the window sizing and grid position reads below run.
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }
                
                this.dgNew.sourceClassName = this.GetType().Name;
                // Clone copies only the schema built from the model, so the find table starts
                // empty; its farmCode default comes from the first row of App.dt_PigFarm, which
                // therefore must contain at least one row.
                this.dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_pregnancyTest()).Clone();
                this.dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copy is taken after the default is set, so rows added in the entry grid also get
                // the farm code automatically.
                this.dtSourceNew = this.dtSourceFind.Copy();
                this.dgFind.ItemsSource = this.dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = this.dtSourceNew.DefaultView;

                // Only edits in a column with this header go on to the ear-code check in
                // dgNew_CellEditEnding.
                lstRepeatCheck = new List<string> { "母猪耳号" };

                #region 配置数据绑定
                {
                    // Each list handed to dgNew holds one entry for the test-result column: its
                    // header, its bound field "result", and a dictionary with the three allowed
                    // values.
                    List<Dictionary<string, string>> lstCmbItemSource = new List<Dictionary<string, string>>();
                    Dictionary<string, string> _1 = new Dictionary<string, string>();
                    _1.Add("妊娠", "妊娠");
                    _1.Add("可疑", "可疑");
                    _1.Add("失败", "失败");
                    lstCmbItemSource.Add(_1);
                    this.dgNew.setLstCmbCln(new List<string>(){
                        "孕检结果",
                      });

                    this.dgNew.setLstCmbClnBind(new List<string>()
                    {
                        "result"
                    });
                    this.dgNew.setComboxItemSource(lstCmbItemSource);

                    this.dgNew.setInputColumn(new List<string>
                    {
                        "母猪耳号",
                        "孕检日期",
                        "孕检结果"
                    });

                    this.dgNew.setLstDateClnBind(new List<string>
                 {
                     "testDate"
                 });

                    this.dgNew.setToUperColumn(new List<string>
                {
                    "母猪耳号"
                });

                }
                #endregion
            }

            CtrlsOper.MaxWindowClient(this);

            // Grid.GetColumn and Grid.GetRow read attached properties, so a root that is not a
            // Grid yields the defaults.
            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid);
        }

       

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button text acts as the mode flag: "录入" means the find panel is showing, so the
            // click switches to entry and relabels the button "返回"; any other text switches back.
            if (this.btnNew.Content.ToString() == "录入")
            {
                this.curDataGrid = "dgNew";
                this.dpSelect.Visibility = Visibility.Collapsed;
                this.dpNew.Visibility = Visibility.Visible;
                this.btnNew.Content = "返回";
                this.OperMode = DataOperMode.None;

                // The entry grid is rebound to the same entry table every time the entry panel is
                // opened.
                this.dgNew.ItemsSource = this.dtSourceNew.DefaultView;

            }
            else
            {
                this.curDataGrid = "dgFind";
                //显示查找面板
                this.dpSelect.Visibility = Visibility.Visible;
                this.dpNew.Visibility = Visibility.Collapsed;

                this.btnNew.Content = "录入";

            }

        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            this.curDataGrid = "dgFind";
            //显示查找面板
            this.dpSelect.Visibility = Visibility.Visible;
            this.dpNew.Visibility = Visibility.Collapsed;

            this.btnNew.Content = "录入";
            // A new search resets the sort to the default (no field, descending) and always asks
            // for page one.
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
            // A non-empty result is shown as the name of a required field, and nothing is sent.
            String rlt = this.dgNew.checkAllData();
            if (rlt != "")
            {
                MessageBox.Show("\"" + rlt + "\"是必填项！");
                return;
            }
            OperMode = DataOperMode.Insert;
            this.save();

        }





        /// <summary>
        /// Runs from the context-menu item, which dgFind_ContextMenuOpening and cm_Loaded keep
        /// hidden unless a row is selected, so SelectedItem is expected to be a DataRowView here.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {


            DataRow dr = ((DataRowView)this.dgFind.SelectedItem).Row;

            // The user must answer Yes; any other answer returns before anything is sent.
            MessageBoxResult rlt = MessageBox.Show("确定删除耳号 " + dr["earCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand);

            if (rlt != MessageBoxResult.Yes)
            {
                return;
            }


            MenuItem mi = (MenuItem)sender;


            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_pregnancyTest";
            // Only the row's id goes to the server, and the server's reply comes back through
            // ReivceDelete.
            cm.aryList.Add(dr["id"].ToString());

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);

            }





        }
        /// <summary>
        /// Sends the whole entry table as one insert request, or warns and resets the mode when it
        /// has no rows.
        /// </summary>
        void save()
        {
            if (this.dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                // On the empty case the grid is allowed to take new rows again so the user can
                // start entering data.
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }


            ClassMsg cmRq = new ClassMsg();
            cmRq.cmd = msgCommand.InsertData;
            cmRq.mtype = msgType.SendRequest;
            cmRq.source = this.GetType().Name;
            cmRq.target = "jnDataServer.Control.Client.SowPigManager.C_t_pregnancyTest";
            // The DataTable itself is put in the message, so every row currently in the entry grid
            // is submitted together.
            cmRq.aryList.Add(dtSourceNew);
     

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmRq);

            try
            {
                // The progress box opens before sending; this method closes it only when Send
                // throws.
                operMessageBox(true, "数据正在保存中...");
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ee)
            {
                operMessageBox(false);
                MessageBox.Show(ee.Message);

            }



        }
        List<string> lstRepeatCheck;
        /// <summary>
        /// Checks the committed ear code against the server when an ear-code cell leaves edit mode;
        /// any other column returns at once.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)//检测当前列是否需要检测重复
            {
                return;
            }
            if (!(e.Column is DataGridTextColumn))//检测列类型是否合适
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            // Casting the column's Binding to Binding only works because the type check above has
            // already ruled out non-text columns.
            string bindPath = (((e.Column as DataGridTextColumn).Binding as Binding).Path.Path);

            DataGridCell curCell = e.EditingElement.Parent as DataGridCell;
            // The value is read from the editing TextBox, because the bound row still holds the
            // old value while this event runs.
            string valCheck = ((TextBox)e.EditingElement).Text;
            // A value that is empty or only spaces is not sent, e.g. "  " becomes "" after Replace
            // and returns here.
            if (valCheck.Replace(" ", "") == "")
            {
                return;
            }
            if (e.Column.Header.ToString() == "母猪耳号")
            {
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.SelectData;
                cm.mtype = msgType.SendRequest;
                cm.msgRltDisplay = false;
                cm.displayDisabled = true;
                // methodName selects the CheckEarCode routine on the server; the ear code and this
                // farm's code travel in one dictionary, and the reply is handled through
                // ReivceSelect.
                cm.methodName = "CheckEarCode";
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.SowPigManager.C_t_pregnancyTest";
                Dictionary<string, string> dicEarCode= new Dictionary<string, string>();
                dicEarCode.Add("earCode", valCheck);
                dicEarCode.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                cm.aryList.Add(dicEarCode);

                byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(buffer, true);
                }
                catch (Exception ee)
                {
                    MessageBox.Show(ee.Message);
                }
            }


        }

        /// <summary>
        /// Builds the grid's right-click menu with a single delete item; the grid is stored in Tag
        /// so cm_Loaded can find it later.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += cm_MouseMove;


            MenuItem miDel = new MenuItem();
            miDel.Header = "删除";
            miDel.FontSize = 15;
            miDel.Icon = new Image { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            miDel.Click += btDel_Click;
            cm.Items.Add(miDel);

            // Permission handling is applied only after the delete item has been added, so it sees
            // the finished item list.
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += cm_Loaded;

        }

        /// <summary>
        /// Changes only the first menu item: outside the menu's Width and Height its icon is hidden
        /// and it gets the out-of-menu colour, inside it the icon shows with the in-menu colour.
        /// </summary>
        void cm_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.ContextMenu contextMenu = sender as System.Windows.Controls.ContextMenu;
            Point poionContext = System.Windows.Input.Mouse.GetPosition(contextMenu);
            //鼠标移出右键菜单时，将字体颜色改为白色
            if ((poionContext.X > contextMenu.Width || poionContext.X < 0 || poionContext.Y > contextMenu.Height || poionContext.Y < 0))
            {
                // A point lying exactly on an edge, such as X equal to 0, matches neither branch
                // and leaves the item unchanged.
                MenuItem mi = contextMenu.Items[0] as MenuItem; Image img = mi.Icon as Image; img.Visibility = Visibility.Collapsed;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (poionContext.X < contextMenu.Width && poionContext.X > 0 && poionContext.Y < contextMenu.Height && poionContext.Y > 0)
            {
                MenuItem mi = contextMenu.Items[0] as MenuItem; Image img = mi.Icon as Image; img.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }

        }
        /// <summary>
        /// 右键菜单加载时判断当前选择项，空白时隐藏相应的菜单项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // The grid is taken from Tag because the menu event itself does not reference the
            // grid.
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            //菜单设置给dataGrid dg通过Tag属性获取
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point poionMouse = System.Windows.Input.Mouse.GetPosition(dg);
                // Every item is hidden when no row is selected or when the pointer is within 27
                // units of the grid's top, e.g. a right-click at Y = 20 on the header shows an
                // empty menu.
                if (dg.SelectedItem == null || poionMouse.Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }

            }
        }
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point point = System.Windows.Input.Mouse.GetPosition(dg);
            // Selecting the row under the pointer first makes a right-click target that row, so
            // the delete handler acts on the row the user clicked.
            DataGridRow row = TreeHelper.FindPointProperty<DataGridRow>(dg, point);
            if (row != null)
            {
                row.IsSelected = true;
                DataRow dr = (row.Item as DataRowView).Row;
            }
            // Setting Handled stops the menu opening when nothing is selected or the pointer is
            // within 40 units of the grid's top.
            if (dg.SelectedItem == null || point.Y <= 40)
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="pageIndex">查询页码</param>
        private void FindData(int pageIndex,bool isExport = false)
        {
            // Sends the search filters, the page index and the current sort to the server; with
            // isExport set, the same query is flagged as an export.
            ClassMsg cmRq = new ClassMsg();
            cmRq.cmd = msgCommand.SelectData;
            cmRq.mtype = msgType.SendRequest;
            cmRq.iTargetPageIndex = pageIndex;
            cmRq.msgRltDisplay = false;
            cmRq.displayDisabled = true;
            cmRq.isExport = isExport;
            cmRq.isManualQuery = true;
            cmRq.orderByField = orderByField;
            cmRq.orderDirection = orderDirection;
            cmRq.source = this.GetType().Name;
            cmRq.target = "jnDataServer.Control.Client.SowPigManager.C_t_pregnancyTest";
            Dictionary<string, string> _1 = new Dictionary<string, string>();
            _1.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            _1.Add("earCode", this.txtEarCode.Text);
            // An unset date picker is sent as "", and a set one as yyyy-MM-dd, e.g. 2 March
            // becomes "…-03-02".
            _1.Add("startTestDate", (!this.dpStartTestDate.SelectedDate.HasValue)? "" : this.dpStartTestDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            _1.Add("endTestDate", (!this.dpEndTestDate.SelectedDate.HasValue) ? "" : this.dpEndTestDate.SelectedDate.Value.ToString("yyyy-MM-dd") );
            _1.Add("startMatingDate", (!this.dpStartMatingDate.SelectedDate.HasValue) ? "" : this.dpStartMatingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            _1.Add("endMatingDate", (!this.dpEndMatingDate.SelectedDate.HasValue) ? "" : this.dpEndMatingDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            cmRq.aryList.Add(_1);

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmRq);

            try
            {
                App.tcpClient.Send(buffer, true);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // This runs whether or not Send threw.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (this.iCurrent > 1)
            {
                // The index is decremented before the call, so from page 3 this asks for page 2
                // and leaves iCurrent at 2.
                FindData(--this.iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // On the last page (iCurrent equal to iMaxPageCount) the click does nothing.
            if (this.iCurrent < this.iMaxPageCount)
            {
                FindData(++this.iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = this.iMaxPageCount;
            FindData(this.iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.isSelectClick)
            {
                return;
            }
            if (this.cmbPageGoTo.SelectedItem == null)
            {
                return;
            }
            // The selected item's text is parsed as the page number and requested directly;
            // iCurrent is not changed here.
            FindData(Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString()));
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is labelled 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// The target panel and grid position are set on bdMessageBox on every call, before it is
        /// opened or closed.
        /// </summary>
        public void operMessageBox(bool isOpen,string msg="")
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

        /// <summary>
        /// Remember the row last highlighted by dgFind_MouseMove and its original brush, so the
        /// highlight can be undone.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;

        /// <summary>
        /// Restores the previously highlighted row's saved brush, then saves the brush of the row
        /// under the pointer and paints it with App.MouseRowBackColor; staying on the same row
        /// restores and re-applies the highlight each time.
        /// </summary>
        private void dgFind_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point pointFind = e.GetPosition(this.dgFind);
            DataGridRow dgrCur = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, pointFind);



            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgrCur != null)
            {
                scb = dgrCur.Background as SolidColorBrush;
                dgrCur.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrCur;


            }

        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dg = (DataGridCell)sender;
            if (dg.Content is TextBox)
            {
                (dg.Content as TextBox).IsReadOnly = true;
            }
        }


        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export reuses the current filters and sort and starts from page one.
            FindData(1,true);
        }

        /// <summary>
        /// Sort state sent by FindData; orderSortColumnDirection is the direction to use on the
        /// next header click.
        /// </summary>
        private string orderByField = "";
        private string orderDirection = "desc";
        private String orderSortColumnDirection = "desc";
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handling the event stops the grid's own local sort, so ordering is done by the
            // server through a fresh page-one query.
            e.Handled = true;
            this.orderDirection = this.orderSortColumnDirection;
            //设置 orderByField（要排序的字段） 
            this.orderByField = (((e.Column as DataGridTextColumn).Binding as Binding).Path.Path);
            FindData(1);
            // The direction alternates on every header click whatever the column: the first click
            // sorts descending, the next ascending, and so on, until Find resets it to descending.
            if (this.orderSortColumnDirection == "desc")
            {
                this.orderSortColumnDirection = "asc";
            }
            else
            {
                this.orderSortColumnDirection = "desc";
            }
            
        }

     
    }



}
