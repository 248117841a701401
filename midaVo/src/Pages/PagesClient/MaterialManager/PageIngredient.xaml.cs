/*
 * Records feed batches: one finished-product row plus the raw-material rows it consumed. It also
 * queries saved records page by page from a server over TCP. Page_Loaded builds the DataTables and
 * configures the two entry grids; it must run before any other handler. btnNew_Click fills the
 * combo sources and starts editing, and btnSave_Click validates both tables and sends them
 * together in one InsertData request. Server replies reach the Reivce methods, are queued on the
 * Dispatcher and handled by a new C_t_ingredient instance. While editing, cell and combo events
 * keep each material amount (price × total) and the product price (sum of amounts ÷ product count)
 * in step in both the visible cells and the bound rows. dicCellErr is shared error state read when
 * saving.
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
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DataModule;
using DataModule.Model.Client.MaterialManager;
using DataModule.Method;
using midaVo.Method;
using midaVo.Control.Client.MaterialManager;

namespace midaVo.Pages.PagesClient.MaterialManager
{

    public partial class PageIngredient : Page, InterNetMessage
    {
        /// <summary>
        /// Bound in the constructor to the matching methods below; the Reivce methods hand them to
        /// Dispatcher.BeginInvoke so each reply is handled on the page's UI thread.
        /// </summary>
        public PageIngredient.HandlerSelect mothedSelect;
        public PageIngredient.HandlerInsert mothedInsert;
        public PageIngredient.HandlerEdit mothedEdit;
        public PageIngredient.HandlerDelete mothedDelete;
        public PageIngredient.HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// dtSourceFind backs the query grid and dtSourceNew the product entry grid; both are null
        /// until Page_Loaded has run, and dtSourceNew starts as a copy of dtSourceFind's schema and
        /// column defaults.
        /// </summary>
        public DataTable dtSourceFind;
        public DataTable dtSourceNew;
        /// <summary>
        /// Same pairing for consumed materials: dtSourceFindConsume only serves as the template,
        /// and dtSourceNewConsume backs dgNewConsume and is sent as the second table on save.
        /// </summary>
        public DataTable dtSourceFindConsume;
        public DataTable dtSourceNewConsume;

        /// <summary>
        /// Set to "dgNew" when the entry panel opens and to "dgFind" when the query panel is shown.
        /// </summary>
        public string curDataGrid; //显示新建还是查询
        /// <summary>
        /// Pairs of [row, column] in dgNew; actionDicCellErr removes the first pair matching a cell
        /// whose error is cleared.
        /// </summary>
        public List<int[]> lstIntErr;
        public PageIngredient.StartEdit startEdit;
        /// <summary>
        /// Keyed by order code; the 序号 double-click handler takes the first table whose key equals
        /// the selected row's orderCode, and ElementAt(0) throws when there is none.
        /// </summary>
        public Dictionary<string, DataTable> dicConsume;

        /// <summary>
        /// When null, dgNew_CellEditEnding returns before any duplicate check; otherwise it holds
        /// column headers whose edits are checked.
        /// </summary>
        private List<string> lstRepeatCheck;//要进行相同检测的列
        /// <summary>
        /// Column and row counts read in Page_Loaded; the overlay, edit windows and message box
        /// span this many cells so they cover the whole layout grid.
        /// </summary>
        private int clnCount;//编辑窗口Grid列数
        private int rowCount;//编辑窗口Grid行数
        private int batchType; // 用于确定批次类型，以显示动物生长阶段栏位
        /// <summary>
        /// Wires every handler delegate before any reply can be dispatched, since the Reivce
        /// methods pass these fields straight to BeginInvoke.
        /// </summary>
        public PageIngredient()
        {
            this.InitializeComponent();
            this.mothedSelect = new HandlerSelect(this.Select);
            this.mothedInsert = new HandlerInsert(this.Insert);
            this.mothedEdit = new HandlerEdit(this.Edit);
            this.mothedDelete = new HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
            this.startEdit = new StartEdit(this.excuteStartEdit);
        }

        /// <summary>
        /// BeginInvoke returns at once; Select runs later on the Dispatcher thread with the
        /// received message.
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
        /// Each reply creates a fresh C_t_ingredient and passes this page, so that class works on
        /// this page's public fields and grids rather than on its own state.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_ingredient().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_ingredient().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_ingredient().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_ingredient().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_ingredient().CheckRepeat(this, cmRecv);
        }

        /// <summary>
        /// Set by dgNew_CellEditEnding just before it starts the local and server repeat checks, so
        /// it holds the cell whose value was checked last.
        /// </summary>
        public DataGridCell dgCurChkCell = null;//当前检测相同的Cell
        /// <summary>
        /// 当前用户控件被按钮换页显示时执行的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The one-time setup inside this block runs only when App.addSourceToDic returns true;
            // the window sizing and span counts after the block run on every load.
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    // Only the query grid gets the context menu, and only when
                    // App.contextMenuPower allows it for this page.
                    this.LoadContextMenu(this.dgFind);//右键菜单加载
                }

                dgNew.sourceClassName = this.GetType().Name;
                dgNewConsume.sourceClassName = this.GetType().Name;

                // Clone copies the model table's schema without rows; defaults make a new row
                // start with this farm's code (first row of App.dt_PigFarm) and "0" for count,
                // price and amount, and Copy passes those defaults on to dtSourceNew.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_ingredient()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFind.Columns["productCount"].DefaultValue = "0";
                dtSourceFind.Columns["price"].DefaultValue = "0";
                dtSourceFind.Columns["amount"].DefaultValue = "0";
                dtSourceNew = dtSourceFind.Copy();

                this.dgFind.ItemsSource = dtSourceFind.DefaultView;
                this.dgNew.ItemsSource = dtSourceNew.DefaultView;

                // Consume rows get the same farm default plus "0" for use, loss, total, price and
                // amount, so the parsing in the recalculation handlers sees numbers on fresh rows.
                dtSourceFindConsume = DataModule.Method.Method.GetTableFromModel(new M_t_ingredientConsume()).Clone();
                dtSourceFindConsume.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtSourceFindConsume.Columns["useCount"].DefaultValue = "0";
                dtSourceFindConsume.Columns["lossCount"].DefaultValue = "0";
                dtSourceFindConsume.Columns["totalCount"].DefaultValue = "0";
                dtSourceFindConsume.Columns["price"].DefaultValue = "0";
                dtSourceFindConsume.Columns["amount"].DefaultValue = "0";
                dtSourceNewConsume = dtSourceFindConsume.Copy();
                this.dgNewConsume.ItemsSource = dtSourceNewConsume.DefaultView;
                

                //list<datagrid列名>和list<datagrid列绑定数据列名>需对应
                this.batchType = Method.Method.getBatchTypeFromFarmConfig();
               
                // The header list and bind list pair by position (入库仓库 ↔ warehouse, 物资种类 ↔ kind,
                // 成品名称 ↔ productName); setCmbDataSource later supplies the item lists in the same
                // order: three for dgNew, four for dgNewConsume.
                this.dgNew.setLstCmbCln(new List<string>() { "入库仓库" ,  "物资种类" , "成品名称" });
                this.dgNew.setLstCmbClnBind(new List<string>() {  "warehouse" , "kind" ,  "productName" });

                this.dgNewConsume.setLstCmbCln(new List<string>() {  "出库仓库" ,  "物资种类" , "原料名称", "单据号"  });
                this.dgNewConsume.setLstCmbClnBind(new List<string>() {   "warehouse" , "kind"  , "material" , "orderCode"  });

                //不可编辑列清单
                this.dgNew.setReadOnlyColumn(new List<string>() {  "单价" , "金额" });
                // These columns hold values computed by the lost-focus and combo handlers (stock,
                // total, price, amount), so users cannot type over them.
                this.dgNewConsume.setReadOnlyColumn(new List<string>() { "库存数量", "合计" , "单价" , "金额"  });
                //列为必填项清单
                this.dgNew.setInputColumn(new List<string>() {  "入库仓库" , "成品名称", "产量" });
                // Checked by the grid's checkAllData; btnSave_Click separately requires material,
                // order code and stock on every consume row.
                this.dgNewConsume.setInputColumn(new List<string>() { "出库仓库","原料名称", "单据号" , "单价" });
                //小数型列名要与小数精度int对应
                Dictionary<string, int> inputDecimalDic = new Dictionary<string, int>();
                // A precision of 0 limits 产量 here and 正常耗用 and 损耗 on the consume grid to whole
                // numbers.
                inputDecimalDic.Add("产量", 0);
                this.dgNew.setInputClnDecimal(inputDecimalDic);
                Dictionary<string, int> inputDecimalDics = new Dictionary<string, int>();
                inputDecimalDics.Add("正常耗用", 0);
                inputDecimalDics.Add("损耗", 0);
                this.dgNewConsume.setInputClnDecimal(inputDecimalDics);
                
                //双精度型
                this.dgNew.setInputClnNumber(new List<string>() {  "单价" , "金额" });
                this.dgNewConsume.setInputClnNumber(new List<string>() {   "合计" , "单价" , "金额" });

                // Maps each of the four grids to its price and amount fields;
                // App.setColumnDisplayStatus gets this map together with the fixed string argument
                // below.
                Dictionary<DataGrid, List<string>> dicCln = new Dictionary<DataGrid, List<string>>();
                dicCln.Add(dgNew, new List<string>() { "price", "amount" });
                dicCln.Add(dgNewConsume, new List<string>() { "price", "amount" });
                dicCln.Add(dgFind, new List<string>() { "price", "amount" });
                dicCln.Add(dgConsume, new List<string>() { "price", "amount" });
                App.setColumnDisplayStatus(dicCln, "5640819d-6aff-41d7-8b71-569b191821e3");

                //可编辑下拉框设置
                this.dgNew.setComboBoxIsEditable(new List<string>() { "productName" });
                // Together with the productName entry above, these are the combos whose typing is
                // filtered by the KeyInput handlers and checked by the CheckMatchingDataSource
                // handlers.
                this.dgNewConsume.setComboBoxIsEditable(new List<string>() { "material" });

                //加载仓库下拉列表
                Dictionary<string, string> dicWarehouse = Method.Method.GetAllValueFromType("入库仓库类型", false, true);
                // The filter combo shows the dictionary Value and yields the Key as SelectedValue,
                // which FindData sends as the warehouse condition.
                cmbWarehouse.ItemsSource = dicWarehouse;
                cmbWarehouse.DisplayMemberPath = "Value";
                cmbWarehouse.SelectedValuePath = "Key";

            }

            // Runs on every load, even when the setup block was skipped.
            CtrlsOper.MaxWindowClient(this);
            
            //编辑窗口Grid行列数
            clnCount = Grid.GetColumn(Content as Grid);
            // Read from the Grid attached properties of the page's root content; the results are
            // used as span counts for the overlays.
            rowCount = Grid.GetRow(Content as Grid);
            this.dgNewConsume.isSpaceEdit = true;
        }
        #region DataGrid右键菜单
        /// <summary>
        /// 给DataGrid添加右键菜单
        /// </summary>
        /// <param name="dataGrid"></param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // Tag stores the grid so cm_Loaded can reach it from the menu, and the menu is handed
            // to App.contextMenuPower after its items are added.
            ContextMenu cm = new ContextMenu();

            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem mi_Edit = new MenuItem();
            mi_Edit.Header = "编辑";
            mi_Edit.FontSize = 15;
            mi_Edit.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            mi_Edit.Click += new RoutedEventHandler(this.btEdit_Click);

            MenuItem mi_Delete = new MenuItem();
            mi_Delete.Header = "删除";
            mi_Delete.FontSize = 15;
            mi_Delete.Icon = new Image() { Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            mi_Delete.Click += new RoutedEventHandler(this.btDel_Click);
            cm.Items.Add(mi_Delete);

            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(this.cm_Loaded);
        }
        /// <summary>
        /// Points exactly on the menu edge (X or Y equal to 0 or to the size) match neither branch,
        /// so the first item keeps its last state.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point p = Mouse.GetPosition(cm);
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                MenuItem mi_Edit = cm.Items[0] as MenuItem;
                Image mi_Edit_Image = mi_Edit.Icon as Image;
                mi_Edit_Image.Visibility = Visibility.Hidden;
                mi_Edit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else
            {
                if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
                {
                    MenuItem mi_Edit = cm.Items[0] as MenuItem;
                    Image mi_Edit_Image = mi_Edit.Icon as Image;
                    mi_Edit_Image.Visibility = Visibility.Visible;
                    mi_Edit.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
                }
            }
        }
        /// <summary>
        /// Hides each item when nothing is selected or the pointer is within 27 pixels of the grid
        /// top, which this code treats as the header area.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dg.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dg.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dg);
                if (dg.SelectedItem == null || p.Y <= 27)
                    mi.Visibility = Visibility.Hidden;
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// DataGrid右键菜单打开时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Selecting the row under the pointer first makes SelectedItem the right-clicked row,
            // which btDel_Click and btEdit_Click read.
            DataGrid dg = sender as DataGrid;
            Point p = Mouse.GetPosition(dg);
            DataGridRow dr = TreeHelper.FindPointProperty<DataGridRow>(dg, p);
            if (dr != null)
            {
                dr.IsSelected = true;
            }

            //判断鼠标在列标题和list最后一条数据的空白处时，不显示菜单
            //SelectedItem：当前选中行的项目对象，点击列标题和最后一条数据空白区，返回为空
            if ((dg.SelectedItem == null) || (p.Y <= 40)) //点击datagrid列标题（高度大约为27），和最下面的空白区时返回true
                e.Handled = true;//不弹出菜单
        }
        #endregion
        #region 查询数据
        /// <summary>
        /// Builds a SelectData request from the filter controls, the page number and the current
        /// sort, and sends it; the results come back through ReivceSelect.
        /// </summary>
        private void FindData(int pageIndex,bool isExport = false)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;//要显示的页数        
            cm.msgRltDisplay = false;//不显示服务器返回信息
            cm.displayDisabled = true;//禁止显示
            cm.isExport = isExport;//是否导出excel表格
            cm.isManualQuery = true;//用户手动查询（true），定时刷新（false）
            cm.orderByField = orderByField;//排序列
            cm.orderDirection = orderDirection;//排序方向asc or desc
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_ingredient";

            Dictionary<string, string> dicWheres = new Dictionary<string, string>();//查询条件参数式子
            dicWheres.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicWheres.Add("productName", txtProductName.Text.Trim());//成品名称
            dicWheres.Add("orderCode", txtOrderCode.Text.Trim());//配料单号
            // An empty string is sent when no warehouse is chosen.
            dicWheres.Add("warehouse", cmbWarehouse.SelectedValue != null ? cmbWarehouse.SelectedValue.ToString() : "");//仓库
            dicWheres.Add("ingredientDateStart", dpIngredientDateStart.Text.Trim());//配料日期开始
            dicWheres.Add("ingredientDateEnd", dpIngredientDateEnd.Text.Trim());//配料日期结束

            cm.aryList.Add(dicWheres);
            // The message is serialized with GetBinaryFormatData; a Send exception is only shown,
            // and the flag below is still cleared.
            byte[] bufSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bufSend, true);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }

            // While this is false, cmbPageGoTo_SelectionChanged ignores selection changes instead
            // of starting another query.
            this.isSelectClick = false;
        }
        #endregion

        #region 查询区翻页
        /// <summary>
        /// The paging buttons keep iCurrent within 1..iMaxPageCount: Pre does nothing on page 1,
        /// and Next does nothing when iCurrent equals iMaxPageCount (for example 3 of 3).
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = 1;
            this.FindData(1,false);
        }
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (this.iCurrent > 1)
            {
                this.iCurrent--;
                this.FindData(this.iCurrent,false);
            }
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (this.iCurrent < this.iMaxPageCount)
            {
                this.iCurrent++;
                this.FindData(this.iCurrent,false);
            }
        }
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps straight to the stored page total, so it relies on iMaxPageCount being updated
            // after each query.
            this.iCurrent = this.iMaxPageCount;
            this.FindData(this.iMaxPageCount,false);
        }
        public bool isSelectClick = true;
        /// <summary>
        /// The chosen item's text is converted to an int; an item that is not a whole number makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.isSelectClick)
                return;

            if (this.cmbPageGoTo.SelectedItem != null)
            {
                this.FindData(Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString()),false);
            }
        }

        public int iMaxPageCount = 1;//数据的总页数
        public int iCurrent = 1;//当前显示第几页的数据
        #endregion

        #region 各文本框检测重复性LostFocus
        /// <summary>
        /// Skips blank text and text equal to the Tag that btEdit_Click sets to the original name,
        /// so an unchanged name is not checked; Tag must be set or ToString throws.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)//名称检测重复性
        {
           TextBox txt = sender as TextBox;
           if (txt.Text.Replace(" ", "") == "" || txt.Text == txt.Tag.ToString())
               return;

            ArrayList alRepFG = new ArrayList();
            Dictionary<string, string> dicRepeat = new Dictionary<string, string>();
            dicRepeat.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicRepeat.Add("name", txt.Text);
            alRepFG.Add(dicRepeat);

            // Sends the farm code and name to the C_t_supplier handler for a duplicate check; the
            // reply comes back through ReivceCheckRepeat.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.MaterialManager.C_t_supplier", alRepFG);
        }

        #endregion

        #region 点击新建数据
        /// <summary>
        /// The button caption chooses the mode: "录入" opens the entry panel and changes the caption
        /// to "返回", and any other caption returns to the query panel.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            if (btnNew.Content.ToString() == "录入")
            {
                this.curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Hidden;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                this.OperMode = DataOperMode.None;

                // A new order code is made each time the panel opens, as "RK" plus a serial
                // number; btnSave_Click reads it back from tbOrderCodeNew rather than from this
                // field.
                strOrderCode = "RK" + Method.Method.getSerialNumber();
                tbOrderCodeNew.Text = strOrderCode;
                dpIngredientDateNew.SelectedDate = null;
                // Rebinding to the same tables keeps any rows typed before the panel was last
                // left.
                dgNew.ItemsSource = dtSourceNew.DefaultView;
                dgNewConsume.ItemsSource = dtSourceNewConsume.DefaultView;
                this.setCmbDataSource();
            }
            else
            {
                this.curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                // Only panels and caption change here, so dtSourceNew and dtSourceNewConsume keep
                // their rows.
                dpNew.Visibility = Visibility.Hidden;
                btnNew.Content = "录入";
            }

        }



        /// <summary>
        /// Supplies the combo lists for both entry grids by column position, then starts editing
        /// the last row of each grid and focuses dgNew.
        /// </summary>
        private void setCmbDataSource()
        {
            // Names of raw materials (warehouse "yuanliao"), used as both key and value; Distinct
            // on the anonymous pair removes repeated names before ToDictionary, which would
            // otherwise throw on a duplicate key.
            Dictionary<string, string> dicMatterialKind = App.dt_t_materiel.AsEnumerable().Where(c => c.Field<string>("warehouse") == "yuanliao").Select(c => new { k = c.Field<string>("materielName"), v = c.Field<string>("materielName") })
                .Distinct().ToDictionary(kk => kk.k, vv => vv.v);
            dicMatterialKind = Method.Method.DicInsertEmptyHeader(dicMatterialKind);

            List<Dictionary<string, string>> lstDicWarehouseSource = new List<Dictionary<string, string>>();
            List<Dictionary<string, string>> lstDicWarehouseSourceConsume = new List<Dictionary<string, string>>();


            Dictionary<string, string> dicWarehouseSiliao = new Dictionary<string, string>();
            Dictionary<string, string> dicWarehouseYuanliao = new Dictionary<string, string>();
            Dictionary<string, string> dicSiliao = Method.Method.GetAllValueFromType("饲料成品" , false,true);

            dicWarehouseSiliao.Add("siliao", "饲料成品仓库");
            dicWarehouseYuanliao.Add("yuanliao", "饲料原料仓库");

            // dgNew gets, in order: the fixed finished-goods warehouse, the feed product types for
            // kind, and an empty product list that dgNew_ComboBoxSelectChangeEvent fills once a
            // kind is chosen.
            lstDicWarehouseSource.Add(dicWarehouseSiliao);
            lstDicWarehouseSource.Add(dicSiliao);
            lstDicWarehouseSource.Add(new Dictionary<string, string>());

            this.dgNew.setComboxItemSource(lstDicWarehouseSource);

            // dgNewConsume gets the raw-material warehouse, an empty kind list, the material
            // names, and an empty order-code list that dgNewConsume_ComboBoxSelectChangeEvent
            // fills once a material is chosen.
            lstDicWarehouseSourceConsume.Add(dicWarehouseYuanliao);
            lstDicWarehouseSourceConsume.Add(new Dictionary<string, string>());
            lstDicWarehouseSourceConsume.Add(dicMatterialKind);
            lstDicWarehouseSourceConsume.Add(new Dictionary<string, string>());
            this.dgNewConsume.setComboxItemSource(lstDicWarehouseSourceConsume);
            this.excuteStartEdit();
            this.dgNew.Focus();
        }

        /// <summary>
        /// 录入菜单
        /// </summary>
        public void excuteStartEdit()
        {
            this.dgNew.startEditLastRow();
            this.dgNewConsume.startEditLastRow();
        }

        /// <summary>
        /// Clears kind and product in the current dgNew row, then clears the material in the
        /// current consume row and reloads its list; it returns early when either grid has no
        /// current position.
        /// </summary>
        public void refreshComboBoxSource()
        {
            if (dgNew.Items.CurrentPosition < 0)
                return;

            //request effect of new value
            DataGridRow curDr = DataGridPlus.GetRow(dgNew, dgNew.Items.CurrentPosition);
            List<ComboBox> lstCmb = new CtrlsOper().GetChildObjects<ComboBox>(curDr, typeof(ComboBox));

            // The index is a position among the ComboBoxes found in the row, in the order
            // GetChildObjects returns them; the row must contain at least three.
            lstCmb[1].SelectedItem = null;//物资种类
            lstCmb[2].SelectedItem = null;//成品名称

            if (dgNewConsume.Items.CurrentPosition < 0)
                return;

            Dictionary<string, string> dicMatterialKind = App.dt_t_materiel.AsEnumerable().Where(c => c.Field<string>("warehouse") == "yuanliao").Select(c => new { k = c.Field<string>("materielName"), v = c.Field<string>("materielName") })
            .Distinct().ToDictionary(kk => kk.k, vv => vv.v);

            //reset consume data
            DataGridCell curDgc = DataGridPlus.GetCell(dgNewConsume, dgNewConsume.Items.CurrentPosition, 4);
            List<ComboBox> lstCmb2 = new CtrlsOper().GetChildObjects<ComboBox>(curDgc, typeof(ComboBox));
            lstCmb2[0].SelectedValue = null;
            if (dgNewConsume.CurrentItem == null)//首次点击table时，currentitem不会改变，也还没有焦点
            {
                DataGridCellInfo dgcinfo = new DataGridCellInfo(curDgc);
                dgNewConsume.CurrentCell = dgcinfo;
            }
            // The new list is not passed through DicInsertEmptyHeader here, unlike the one built
            // in setCmbDataSource.
            dgNewConsume.resetComboxItemSource("material", dicMatterialKind, -1);

        }
        #endregion
        #region 菜单页面切换
        /// <summary>
        /// Resets sorting to no field, descending, so a column sort from an earlier query does not
        /// carry over, then asks for page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            this.curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Hidden;
            btnNew.Content = "录入";
            this.initOrderFieldAndOrderDirection();
            this.FindData(1,false);
        }
        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        #endregion
        #region 存储整个矩阵的LocalRepeatCheck字典的List
        /// <summary>
        /// Passed by ref to App.localRepeatCheck, which keeps per-row field data between edits.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();
        #endregion
        /// <summary>
        /// Checks run in order (date, product row, consume rows, each consume row's fields, product
        /// name and count, duplicate order codes and stock, cell errors); the first failure shows a
        /// message and returns before anything is sent.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (dpIngredientDateNew.Text.Trim() == "")
            {
                MessageBox.Show("配料日期不能为空！");
                return;
            }
            if (dtSourceNew.Rows.Count == 0)
            {
                MessageBox.Show("成品信息未填写！");
                return;
            }
            if (dtSourceNewConsume.Rows.Count == 0)
            {
                MessageBox.Show("配料信息未填写！");
                return;
            }
            for (int i = 0; i < dtSourceNewConsume.Rows.Count; i++)
            {
                // An empty liveCount, the stock figure filled after an order code is chosen, also
                // fails this check.
                if (dtSourceNewConsume.Rows[i]["material"].ToString() == "" || dtSourceNewConsume.Rows[i]["orderCode"].ToString() == "" || dtSourceNewConsume.Rows[i]["liveCount"].ToString()=="")
                {
                    MessageBox.Show("配料信息原料名称、单据号是必填项！");
                    return;
                }
            }
            decimal decTemp = 0;
            // Only the first product row is checked; for example, a productCount of "12a" fails
            // TryParse and stops the save.
            if (dtSourceNew.Rows[0]["productName"].ToString() == "" || dtSourceNew.Rows[0]["productCount"].ToString() == "" || !decimal.TryParse(dtSourceNew.Rows[0]["productCount"].ToString(), out decTemp))
            {
                MessageBox.Show("成品名称或产量格式错误！");
                return;
            }
            //赋值
            dtSourceNew.Rows[0]["orderCode"] = this.tbOrderCodeNew.Text;
            dtSourceNew.Rows[0]["ingredientDate"] = this.dpIngredientDateNew.Text;

            //检查重复单据号
            for (int i = 0; i < dtSourceNewConsume.Rows.Count; i++)
            {
                // Each consume row gets serialNum set to the product's order code, which links the
                // materials to that product record.
                dtSourceNewConsume.Rows[i]["serialNum"] = this.tbOrderCodeNew.Text;
                dtSourceNewConsume.Rows[i]["ingredientDate"] = this.dpIngredientDateNew.Text;

                // Counts rows sharing this row's orderCode; a count above 1 means the same
                // document appears twice.
                var rsSame = dtSourceNewConsume.AsEnumerable().Where(c => c.Field<string>("orderCode") == dtSourceNewConsume.Rows[i]["orderCode"].ToString());
                if (rsSame.Count() > 1)
                {
                    MessageBox.Show("单据号不能重复！");
                    return;
                }
                // Parse needs numeric text; totalCount defaults to "0" and liveCount was checked
                // non-empty above. For example, total 120 against stock 100 on the first row
                // reports row 1.
                decimal totalCount = decimal.Parse(dtSourceNewConsume.Rows[i]["totalCount"].ToString());
                decimal liveCount = decimal.Parse(dtSourceNewConsume.Rows[i]["liveCount"].ToString());
                if (totalCount > liveCount)
                {
                    App.PageMessageBox("第" + (i + 1) + "行合计不能大于库存数量！", "");
                    return;
                }
            }

            if (!this.checkLocalErr())
            {
                return;
            }

            // Insert mode is set only after every check has passed.
            this.OperMode = DataOperMode.Insert;
            this.actionAllCellToServer();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.finishEdit();
        }

        /// <summary>
        /// A non-null Tag on the button is treated as a duplicate-name flag; otherwise it sends the
        /// edit window's values, keyed by the id stored in bdEditWindow.Tag, as an EditData request
        /// to the C_t_feedMateriel handler.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            if (btn.Tag != null)
            {
                MessageBox.Show("名称有重复！");
                return;
            }
            if (txtName.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称不能为空！");
                return;
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_feedMateriel";

            Dictionary<string, string> dicEdit = new Dictionary<string, string>();
            dicEdit.Add("id", bdEditWindow.Tag.ToString());
            dicEdit.Add("name", txtName.Text.Trim());
            dicEdit.Add("capacity", txtCapacity.Text.Trim());
            dicEdit.Add("manager", txtManager.Text.Trim());
            // The check state is sent as the text "True" or "False".
            dicEdit.Add("mark", chkMark.IsChecked.Value.ToString());
            dicEdit.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dicEdit);

            byte[] bufSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bufSend, true);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// The context menu only opens with a selected row, so SelectedItem is set here; only the
        /// row's id is sent, and nothing is sent unless the user answers Yes.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataRow drSel = (this.dgFind.SelectedItem as DataRowView).Row;
            if (MessageBox.Show("确定删除单据号 " + drSel["orderCode"].ToString() + " 吗？将删除该单据号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
                return;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_ingredient";
            cm.aryList.Add(drSel["id"].ToString());

            byte[] bufSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bufSend, true);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// Clone plus ImportRow copies the selected row into a separate table, so the edit fields
        /// are filled from a copy and not from the row bound to dgFind.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            this.OperMode = DataOperMode.Edit;
            DataRow drSel = (this.dgFind.SelectedItem as DataRowView).Row;
            DataTable dtSel = (dgFind.ItemsSource as DataView).Table.Clone();
            dtSel.ImportRow(drSel);

            //编辑窗口打开时，禁用查询区
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            bdEditWindow.Tag = dtSel.Rows[0]["id"].ToString();
            txtName.Text = dtSel.Rows[0]["name"].ToString();
            // The original name kept in Tag lets txtName_LostFocus skip the duplicate check when
            // the name has not changed.
            txtName.Tag = dtSel.Rows[0]["name"].ToString();
            txtType.Text = dtSel.Rows[0]["yardType"].ToString();
            txtNumber.Text = dtSel.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dtSel.Rows[0]["capacity"].ToString();
            txtManager.Text = dtSel.Rows[0]["manager"].ToString();
            // The box is checked only when mark holds exactly "启用".
            chkMark.IsChecked = dtSel.Rows[0]["mark"].ToString() == "启用";
        }

        /// <summary>
        /// Any entry in dicCellErr blocks the save; otherwise checkAllData returns the first empty
        /// required column header, or "" when all are filled.
        /// </summary>
        private bool checkLocalErr()
        {
            if (this.dicCellErr.Count != 0)
            {
                MessageBox.Show("名称不能重复！");
                return false;
            }

            string clnName = this.dgNew.checkAllData();
            if (clnName != "")
            {
                MessageBox.Show("\"" + clnName + "\"是必填项！");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Packs farm code and per-row check data with both tables into one InsertData message; the
        /// saving overlay opens before Send and is closed here only when Send throws.
        /// </summary>
        private void actionAllCellToServer()
        {
            if (dtSourceNew.Rows.Count == 0)
            {
                this.OperMode = DataOperMode.None;
                this.dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            ArrayList alFromClient = new ArrayList();
            // lstInteger has no entries here, so the inner loop does not run and each row adds a
            // new empty List<int[]> key mapped to an empty dictionary; list keys compare by
            // reference, so rows do not collide.
            List<int> lstInteger = new List<int>();

            Dictionary<object, object> dicTW = new Dictionary<object, object>();
            dicTW.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            for (int r = 0; r < dtSourceNew.Rows.Count; r++)
            {
                List<int[]> lstRCIndex = new List<int[]>();
                Dictionary<string, string> dicFN = new Dictionary<string, string>();
                for (int i = 0; i < lstInteger.Count; i++)
                {
                    int[] irc = new int[2];
                    irc[0] = r;
                    irc[1] = lstInteger[i];
                    lstRCIndex.Add(irc);

                    if (!(dgNew.Columns[lstInteger[i]] is DataGridTextColumn))
                    {
                        MessageBox.Show("要检测的列类型错误！");
                        return;
                    }
                    string field = ((dgNew.Columns[lstInteger[i]] as DataGridTextColumn).Binding as Binding).Path.Path;
                    dicFN.Add(field, dtSourceNew.Rows[r][field].ToString());
                }
                dicTW.Add(lstRCIndex, dicFN);
            }
            alFromClient.Add(dicTW);
            // The second list element is the fixed text "batch", placed after the check
            // dictionary.
            alFromClient.Add("batch");//动物生长阶段

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_ingredient";//界面中插入一条数据时，调用服务器中相应的处理方法
            cm.aryList = alFromClient;//将所有要检查的值传入
            // Table order matters to the receiver: product rows first, consumed materials second.
            cm.tables.Add(dtSourceNew);
            cm.tables.Add(dtSourceNewConsume);

            byte[] bufSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                this.operMessageBox(true, "数据正在保存...");
                App.tcpClient.Send(bufSend, true);
            }
            catch (Exception ee)
            {
                this.operMessageBox(false, "");
                MessageBox.Show(ee.Message);
            }
        }

        #region DataGrid公共方法
        /// <summary>
        /// Each entry is [row, column] in dgNew; every addressed cell is marked as an error coming
        /// from a server result.
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] row_col = lstInt[i];
                DataGridCell curDataGridCell = new CtrlsOper().GetDataGridCell(dgNew, row_col[0], row_col[1]);
                this.actionDicCellErr(curDataGridCell, true, true);
            }
        }
        /// <summary>
        /// 【必须和具体的数据结构绑定关系无关】
        /// 记录DataGrid中重复检测出错的信息,在方法中使用到了一个全局变量,DataGrid的dicCellErr
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr"></param>
        /// <param name="isFromServerRltExc"></param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {
            // Finds whether this cell is already recorded; with isErr the cell gets a red border
            // and is added once. Otherwise its lstIntErr pair and border are removed, and
            // repeatCheckOk is set back to true once no errors remain.
            Dictionary<object, string> dicCellErrExist = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);
            if (isErr)
            {
                this.dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));//背景列框置为红色

                //如以前有相同的cell则不添加
                if (dicCellErrExist.Count == 0)
                    dicCellErr.Add(dgc, "Err");
            }
            else
            {
                if (this.lstIntErr != null)
                {
                    int[] row_col = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < this.lstIntErr.Count; i++)
                    {
                        if (App.compareArr(this.lstIntErr[i], row_col))
                        {
                            this.lstIntErr.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (dicCellErrExist.Count != 0)
                {
                    dgc.BorderBrush = null;
                    dicCellErr.Remove(dgc);
                }



                if (this.dicCellErr.Count == 0)
                {
                    this.dgNew.repeatCheckOk = true;
                }
            }

        }

        /// <summary>
        /// Any edit resets OperMode to None; the duplicate check runs only for text columns whose
        /// header is in lstRepeatCheck and whose new value is not blank.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            this.OperMode = DataOperMode.None;
            if (this.lstRepeatCheck == null || this.lstRepeatCheck.IndexOf(e.Column.Header.ToString()) == -1)
                return;

            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show("要检测的列类型错误！");
                return;
            }
            string field = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            DataGridCell dgc = e.EditingElement.Parent as DataGridCell;
            string value = (e.EditingElement as TextBox).Text;
            if (value.Replace(" ", "") == "")
                return;

            this.dgCurChkCell = dgc;
            // A local duplicate marks the grid as failing, but the server check below is still
            // sent.
            if (!App.localRepeatCheck(dgc, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                this.dgNew.repeatCheckOk = false;
            }

            ArrayList alRepFG = new ArrayList();
            Dictionary<string, string> dicRepeat = new Dictionary<string, string>();
            dicRepeat.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicRepeat.Add(field, value);
            alRepFG.Add(dicRepeat);
            // The edited field and value go to the C_t_feedMateriel handler; the reply arrives
            // through ReivceCheckRepeat.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.MaterialManager.C_t_feedMateriel", alRepFG);
        }

        /// <summary>
        /// Removes at most one error entry belonging to the unloading row and then stops.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            for (int i = 0; i < this.dicCellErr.Count; i++)
            {
                DataGridCellInfo curCellInfo = new DataGridCellInfo(this.dicCellErr.ElementAt(i).Key as DataGridCell);

                if (curCellInfo.Item == e.Row.Item)
                {
                    dicCellErr.Remove(this.dicCellErr.ElementAt(i).Key);
                    break;
                }
            }
            if (this.dicCellErr.Count == 0)
            {
                this.dgNew.repeatCheckOk = true;
            }
        }

        /// <summary>
        /// Keys are DataGridCell objects and values are "Err"; checkLocalErr and both UnloadingRow
        /// handlers read it, and the dgNew handlers add and remove entries.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();

        public void finishEdit()
        {
            this.spBG.Visibility = Visibility.Hidden;
            this.bdEditWindow.Visibility = Visibility.Hidden;
        }
        public delegate void StartEdit();
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        //查询数据
        private string strOrderCode = "";//产生一个批次号，用于查询及打开编辑窗口
      
        /// <summary>
        /// orderDirection is what FindData sends; orderSortColumnDirection is the direction the
        /// next header click will use.
        /// </summary>
        private string orderByField = "";//默认排序列是空
        private string orderDirection = "desc";//默认查询时倒序排序
        private string orderSortColumnDirection = "desc";//单击某列标题时的排序方向

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// Remember the last highlighted row and its original brush so dgFind_MouseMove can restore
        /// it.
        /// </summary>
        private DataGridRow dgrPre = null;//鼠标滑动数据行时，高亮当前数据行，恢复的条件以前背景色
        private SolidColorBrush scb = null;//鼠标滑动数据行时，高亮当前数据行，恢复的条件以前背景色
        #endregion

        /// <summary>
        /// Row headers show 1-based positions within the loaded items, so the first row of any page
        /// shows 1.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// On failure the message overlay opens with the duplicate-data text.
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            if (isSuccess)
            {
            }
            else
            {
                this.operMessageBox(true, "数据有重复,保存失败！");
            }
        }
        /// <summary>
        /// The overlay's parent and span counts are refreshed before each open or close so the
        /// message box covers the same area as spBG.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            this.bdMessageBox.msg = msg;
            this.bdMessageBox.spParent = this.spBG;
            this.bdMessageBox.clnCount = this.clnCount;
            this.bdMessageBox.rowCount = this.rowCount;
            if (isOpen)
            {

                this.bdMessageBox.openMessageBox();
            }
            else
            {
                this.bdMessageBox.closeMessageBox();
            }
        }
        #region 
        /// <summary>
        /// 鼠标滑动的行高亮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // The previous row's brush is restored before the new row is highlighted, so only one
            // row is highlighted at a time.
            Point p = e.GetPosition(this.dgFind);
            DataGridRow dr = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, p);
            if (this.dgrPre != null)
            {
                this.dgrPre.Background = this.scb;
            }
            if (dr != null)
            {
                this.scb = dr.Background as SolidColorBrush;
                dr.Background = new SolidColorBrush(App.MouseRowBackColor);
                this.dgrPre = dr;
            }
        }
        #endregion

        private void dgNew_DatePickerSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
        }

        //品名变动事件
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // The sender must have a SelectedValue binding, or reading Path throws; the binding
            // path tells which column's combo changed.
            Binding bind = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            string bindField = bind.Path.Path;

            if (cmb.SelectedValue == null)
                return;

            // Choosing a kind reloads the product list with distinct finished-goods names
            // (warehouse "siliao") of that kind whose kind also appears among the feed product
            // type values.
            if (bindField == "kind")
            {
                //先查出饲料成品的FeedType
                Dictionary<string, string> dicSiliao = Method.Method.GetAllValueFromType("饲料成品", false, false);
                //得到物资种类表的名称
                Dictionary<string, string> dicMatterialKind = App.dt_t_materiel.AsEnumerable().Where(c => c.Field<string>("warehouse") == "siliao" && c.Field<string>("kind") == cmb.SelectedValue.ToString()  && dicSiliao.ContainsValue(c.Field<string>("kind"))).Select(c => new { k = c.Field<string>("materielName"), v = c.Field<string>("materielName") })
                    .Distinct().ToDictionary(kk => kk.k, vv => vv.v);
                dicMatterialKind = Method.Method.DicInsertEmptyHeader(dicMatterialKind);
                this.dgNew.resetComboxItemSource("productName", dicMatterialKind, -1);
                
            }
        }

        #region 一个datagrid双击效果
        #region 搜索查询结果datagrid双击后获取相关的数据
        /// <summary>
        /// Makes text cells read-only when focused, so query results can be selected but not
        /// edited.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dc = sender as DataGridCell;
            if (dc.Content is TextBox)
            {
                (dc.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Only a double-click on the 序号 column opens the materials window for the selected row's
        /// order code.
        /// </summary>
        private void DataGridCell_PreviewMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            DataGridCell dc = sender as DataGridCell;

            if (dc.Column.Header.ToString() == "序号")
            {
                DataRow drSel = (this.dgFind.SelectedItem as DataRowView).Row;
                DataTable dtSel = (dgFind.ItemsSource as DataView).Table.Clone();
                //datagrid数据源不会为空，数据行最少初始为1行空行，用于新建
                dtSel.ImportRow(drSel);

                //编辑窗口打开时，禁用查询区
                spBG.Background = Brushes.Black;
                Grid.SetColumnSpan(spBG, clnCount);
                Grid.SetRowSpan(spBG, rowCount);
                spBG.Visibility = Visibility.Visible;


                Grid.SetColumnSpan(bdConsumeWindow, clnCount);
                Grid.SetRowSpan(bdConsumeWindow, rowCount);
                this.bdConsumeWindow.Visibility = Visibility.Visible;
                txtConsume.Text = "[" + dtSel.Rows[0]["orderCode"].ToString() + "]";
                var rs = dicConsume.Where(c => c.Key == dtSel.Rows[0]["orderCode"].ToString()).Select(c => c.Value);
                DataTable dtConsume = rs.ElementAt<DataTable>(0);
                // The warehouse field is overwritten with the display label in the table taken
                // from dicConsume itself, and that same table is then bound to dgConsume.
                for (int i = 0; i < dtConsume.Rows.Count; i++)
                {
                    dtConsume.Rows[i]["warehouse"] = "饲料原料仓库";
                }
                dgConsume.ItemsSource = dtConsume.DefaultView;
            }

        }
        #endregion
        #endregion
        #region 编辑及提交时相应判断入口

        /// <summary>
        /// 响应事件，当开始新建时，向数据行中添加新数据
        /// </summary>
        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
        }



        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            return false;
        }

        private bool dgNewConsume_EnterEvent(object sender, KeyEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// When the loading combo is the first ComboBox in column 2 of the current row, its
        /// drop-down is closed and it is preset by grid name: "siliao" for dgNew, "yuanliao" for
        /// dgNewConsume.
        /// </summary>
        private void DataGridComboBoxLoadedEvent(ComboBox cmb, DataGrid datagrid)
        {
            if (datagrid.Items.CurrentPosition == -1)
                return;

            DataGridCell dgc = DataGridPlus.GetCell(datagrid, datagrid.Items.CurrentPosition, 2);
            List<ComboBox> lstCmb = new CtrlsOper().GetChildObjects<ComboBox>(dgc, typeof(ComboBox));
            if (lstCmb[0].Equals(cmb))//物资种类
            {
                cmb.IsDropDownOpen = false;
                if (datagrid.Name == "dgNew")
                {
                    cmb.SelectedValue = "siliao";
                }
                else if (datagrid.Name == "dgNewConsume")
                {
                    cmb.SelectedValue = "yuanliao";
                }
            }

        }

        #endregion

        //关闭出库显示
        private void btnCloseConsume_Click(object sender, RoutedEventArgs e)
        {
            // Hides both the overlay and the materials window opened by the double-click handler.
            this.spBG.Visibility = Visibility.Hidden;
            this.bdConsumeWindow.Visibility = Visibility.Hidden;
        }

        #region 在dgNewComsume中监听是否离开焦点

        /// <summary>
        /// Leaving a count or price cell recomputes this row's total and amount, then the product's
        /// total amount and unit price in row 0 of dgNew. Each cell and its DataRowView field are
        /// written together.
        /// </summary>
        private void dgNewConsume_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {

            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Column.Header.ToString() == "正常耗用" || dgc.Column.Header.ToString() == "损耗")
            {
                // Making this cell current lets getCellValueFromBindField read the right row when
                // the grid has no current item yet.
                if (dgNewConsume.CurrentItem == null)//首次点击table时，currentitem不会改变，也还没有焦点
                {
                    DataGridCellInfo dgcinfo = new DataGridCellInfo(dgc);
                    dgNewConsume.CurrentCell = dgcinfo;
                }
                string useCount = dgNewConsume.getCellValueFromBindField("useCount", false);
                string lossCount = dgNewConsume.getCellValueFromBindField("lossCount", false);

                decimal decUseCount = 0;
                try
                {
                    // Total = use + loss, written to column 9 and to totalCount; for example 90 +
                    // 10 = 100. If either value fails to parse, decUseCount stays 0 and the block
                    // below then computes an amount of 0.
                    decUseCount = decimal.Parse(useCount) + decimal.Parse(lossCount);
                    CtrlsOper ctrOpr = new CtrlsOper();
                    ctrOpr.SetDataGridCellText(dgNewConsume, dgNewConsume.Items.IndexOf(dgNewConsume.CurrentItem), 9, decUseCount.ToString());
                    (dgNewConsume.CurrentItem as DataRowView)["totalCount"] = decUseCount.ToString();

                    // Column 6 holds the stock figure; the warning does not undo the total.
                    if (decUseCount > decimal.Parse(ctrOpr.GetDataGridCellText(dgNewConsume, dgNewConsume.Items.IndexOf(dgNewConsume.CurrentItem), 6)))
                    {
                        App.PageMessageBox("第" + (dgNewConsume.Items.IndexOf(dgNewConsume.CurrentItem) + 1).ToString() + "行合计不能大于存栏数量！", "");
                    }

                    //将余额设置为数值
                    (dgc.Content as TextBox).Text = decimal.Parse((dgc.Content as TextBox).Text).ToString();
                }
                catch (Exception) { }

                string price = dgNewConsume.getCellValueFromBindField("price", false);
                try
                {
                    // Column 5 of the first dgNew row is the product count; if it does not parse,
                    // the whole block is skipped without a message.
                    decimal productCount = decimal.Parse(new CtrlsOper().GetDataGridCellText(dgNew, 0, 5));
                    // Amount = price × total, for example 2.5 × 100 = 250, written to column 11
                    // and to amount.
                    decimal amount = decimal.Parse(price) * decUseCount;
                    new CtrlsOper().SetDataGridCellText(dgNewConsume, dgNewConsume.Items.IndexOf(dgNewConsume.CurrentItem), 11, amount.ToString());
                    (dgNewConsume.CurrentItem as DataRowView)["amount"] = amount.ToString();
                    decimal productprice = 0;
                    decimal amountsum = 0;
                    for (int i = 0; i < dgNewConsume.Items.Count; i++)
                    {
                        //next row is ""
                        //后面计算，直接把所有行的金额算了就行
                        if (dgNewConsume.Items[i].GetType().Name == "NamedObject")
                            break;
                        DataRow drItem = (dgNewConsume.Items[i] as DataRowView).Row;
                        // Sums the value at ItemArray index 16 of each bound row; with amounts 250
                        // and 150 the sum is 400.
                        amountsum = amountsum + decimal.Parse(drItem.ItemArray[16].ToString());
                        // ContainerFromIndex returns null for a row with no generated container;
                        // the resulting exception is caught and dgNew is then not updated.
                        DataGridRow drow = dgNewConsume.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                        // The IsSum tag records that the row's amount is in the product total,
                        // which dgNewConsume_RowDeleteEvent checks before subtracting.
                        drow.Tag = "IsSum";
                    }
                    // Unit price = sum ÷ product count, for example 400 ÷ 200 = 2; with a count of
                    // 0 the price stays 0 instead of dividing by zero.
                    if (productCount != 0)
                    {
                        productprice = amountsum / productCount;
                    }
                    // Column 7 of dgNew's first row takes the total amount and column 6 the unit
                    // price.
                    new CtrlsOper().SetDataGridCellText(dgNew, 0, 7, amountsum.ToString());
                    new CtrlsOper().SetDataGridCellText(dgNew, 0, 6, productprice.ToString());
                    (dgNew.Items[0] as DataRowView)["amount"] = amountsum.ToString();
                    (dgNew.Items[0] as DataRowView)["price"] = productprice.ToString();
                }
                catch (Exception) { }

            }
            else if (dgc.Column.Header.ToString() == "单价")
            {
                if (dgNewConsume.CurrentItem == null)//首次点击table时，currentitem不会改变，也还没有焦点
                {
                    DataGridCellInfo dgcinfo = new DataGridCellInfo(dgc);
                    dgNewConsume.CurrentCell = dgcinfo;
                }
                // Editing the unit price keeps the stored total and recomputes amount and totals,
                // for example 3 × 100 = 300.
                string price = dgNewConsume.getCellValueFromBindField("price", false);
                string totalCount = dgNewConsume.getCellValueFromBindField("totalCount", false);
                try
                {
                    decimal productCount = decimal.Parse(new CtrlsOper().GetDataGridCellText(dgNew, 0, 5));
                    decimal amount = decimal.Parse(price) * decimal.Parse(totalCount);
                    new CtrlsOper().SetDataGridCellText(dgNewConsume, dgNewConsume.Items.IndexOf(dgNewConsume.CurrentItem), 11, amount.ToString());
                    (dgNewConsume.CurrentItem as DataRowView)["amount"] = amount.ToString();
                    decimal productprice = 0;
                    decimal amountsum = 0;

                    for (int i = 0; i < dgNewConsume.Items.Count; i++)
                    {
                        //下一行是空白
                        if (dgNewConsume.Items[i].GetType().Name == "NamedObject")
                            break;
                        DataRow drItem = (dgNewConsume.Items[i] as DataRowView).Row;
                        amountsum = amountsum + decimal.Parse(drItem.ItemArray[16].ToString());
                        DataGridRow drow = dgNewConsume.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                        drow.Tag = "IsSum";
                    }

                    if (productCount != 0)
                    {
                        productprice = amountsum / productCount;
                    }
                    new CtrlsOper().SetDataGridCellText(dgNew, 0, 7, amountsum.ToString());
                    new CtrlsOper().SetDataGridCellText(dgNew, 0, 6, productprice.ToString());
                    (dgNew.Items[0] as DataRowView)["amount"] = amountsum.ToString();
                    (dgNew.Items[0] as DataRowView)["price"] = productprice.ToString();

                    //将余额设置为数值
                    (dgc.Content as TextBox).Text = decimal.Parse(price).ToString();
                }
                catch (Exception) { }

            }
        }

        #endregion
        #region DataGrid UnloadingRow事件【必须和具体的数据结构绑定关系无关】
        /// <summary>
        /// Removes every error entry for the unloading row; i-- keeps the index on the element that
        /// moved into the removed slot.
        /// </summary>
        private void dgNewConsume_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            for (int i = 0; i < this.dicCellErr.Count; i++)
            {
                DataGridCellInfo curCellInfo = new DataGridCellInfo(this.dicCellErr.ElementAt(i).Key as DataGridCell);

                if (curCellInfo.Item == e.Row.Item)
                {

                    dicCellErr.Remove(this.dicCellErr.ElementAt(i).Key);
                    i--;
                }
            }
            if (this.dicCellErr.Count == 0)
            {
                this.dgNewConsume.repeatCheckOk = true;
            }
        }
        #endregion

        /// <summary>
        /// Only a row tagged IsSum, already counted in the product total, has its amount
        /// subtracted; for example 400 − 150 = 250 with a count of 200 gives a unit price of 1.25.
        /// </summary>
        private void dgNewConsume_RowDeleteEvent(object sender, KeyEventArgs e)//进行删除行的时候合计价格进行重新计算
        {

            {
                DataGridRow drow = dgNewConsume.ItemContainerGenerator.ContainerFromIndex(dgNewConsume.SelectedIndex) as DataGridRow;
                if (drow.Tag != null && drow.Tag.ToString() == "IsSum")
                {
                    try
                    {
                        DataRow drCurItem = (drow.Item as DataRowView).Row;
                        decimal unitprice = 0;

                        //获得要删除cell的数值
                        decimal amount = decimal.Parse(drCurItem.ItemArray[16].ToString());
                        //获得成品的产量
                        decimal productCount = decimal.Parse(new CtrlsOper().GetDataGridCellText(dgNew, 0, 5));
                        //获得合计之前的数值
                        decimal amount1 = decimal.Parse(new CtrlsOper().GetDataGridCellText(dgNew, 0, 7));
                        amount1 = amount1 - amount;

                        if (productCount != 0)
                        {
                            unitprice = amount1 / productCount;
                        }
                        new CtrlsOper().SetDataGridCellText(dgNew, 0, 7, amount1.ToString());
                        new CtrlsOper().SetDataGridCellText(dgNew, 0, 6, unitprice.ToString());
                        (dgNew.Items[0] as DataRowView)["amount"] = amount1.ToString();
                        (dgNew.Items[0] as DataRowView)["price"] = unitprice.ToString();


                    }
                    catch (Exception) { }
                }
            }
        }

        #region DataGrid成品的值改变时其他值的计算
        /// <summary>
        /// Leaving the count cell recomputes the unit price as amount ÷ count, for example 400 ÷
        /// 200 = 2; a count of 0 or text that does not parse throws, the exception is caught and
        /// the old price stays.
        /// </summary>
        private void dgNew_CellLostFocusEvent(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Column.Header.ToString() == "产量")
            {
                if (dgNew.CurrentItem == null)//首次点击table时，currentitem不会改变，也还没有焦点
                {
                    DataGridCellInfo dgcinfo = new DataGridCellInfo(dgc);
                    dgNew.CurrentCell = dgcinfo;
                }

                string productCount = dgNew.getCellValueFromBindField("productCount", false);
                string amount = dgNew.getCellValueFromBindField("amount", false);
                decimal unitprice = 0;
                try
                {
                    unitprice = decimal.Parse(amount) / decimal.Parse(productCount);
                    new CtrlsOper().SetDataGridCellText(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), 6, unitprice.ToString());
                    (dgNew.CurrentItem as DataRowView)["price"] = unitprice.ToString();
                    (dgc.Content as TextBox).Text = decimal.Parse((dgc.Content as TextBox).Text).ToString();
                }
                catch (Exception) { }
            }
        }
        #endregion

        //原料名称及单据号发生变动时自动填充相关数据
        private void dgNewConsume_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {
            // Reacts to the material or order-code combo of the current consume row and keeps
            // stock, price, amount and the product totals in step.
            ComboBox cmb = sender as ComboBox;
            Binding bind = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
            string bindField = bind.Path.Path;

            CtrlsOper ctrlOpr = new CtrlsOper();
            if (cmb.SelectedValue == null)
            {
                // Clearing the material empties the order-code list and zeroes this row's stock,
                // price and amount before the totals are recomputed.
                if (bindField == "material")
                {
                    //用于获得订单号
                    dgNewConsume.resetComboxItemSource("orderCode", new Dictionary<string, string>(), -1);
                    this.clearDgNewConsumeOfStockCountAmountPrice();
                    this.againCalcDgNewOfAmountPrice();
                }
                return;
            }


            if (bindField == "material")
            {
                //需要还未结算物资
                var rs = App.dt_t_feedMateriel.AsEnumerable().Where(c => c.Field<string>("warehouse") == "yuanliao" && c.Field<string>("materielName") == cmb.SelectedValue.ToString() && c.Field<string>("status") == "未结算").Select(c => new { k = c.Field<string>("orderCode"), v = c.Field<string>("orderCode") });
                var dgOderCode = rs.Distinct().ToDictionary(kk => kk.k, vv => vv.v);
                Dictionary<string, string> dicBlankValue = new Dictionary<string, string>();
                dicBlankValue.Add("", "");
                // A blank entry is put first so the order code can be cleared again.
                dgOderCode = dicBlankValue.Concat(dgOderCode).ToDictionary(k => k.Key, v => v.Value);
                this.dgNewConsume.resetComboxItemSource("orderCode", dgOderCode, -1);

                this.clearDgNewConsumeOfStockCountAmountPrice();
                this.againCalcDgNewOfAmountPrice();
            }
            else if (bindField == "orderCode")
            {
                // The empty-text condition filters out the blank entry; the first matching price
                // goes to column 10 and the amount to column 11 as total × price.
                var rs = App.dt_t_feedMateriel.AsEnumerable().Where(c => c.Field<string>("orderCode") == cmb.SelectedValue.ToString() && cmb.SelectedValue.ToString() != "").Select(c => c.Field<decimal>("price"));
                if (rs.Count() != 0)
                {
                    string useCount = this.dgNewConsume.getCellValueFromBindField("totalCount", false);
                    string price = rs.ToList<decimal>()[0].ToString();
                    decimal amount = 0;
                    ctrlOpr.SetDataGridCellText(dgNewConsume, dgNewConsume.Items.IndexOf(dgNewConsume.CurrentItem), 10, price);
                    (dgNewConsume.CurrentItem as DataRowView)["price"] = price;

                    try
                    {
                        amount = decimal.Parse(useCount) * decimal.Parse(price);
                        ctrlOpr.SetDataGridCellText(dgNewConsume, dgNewConsume.Items.IndexOf(dgNewConsume.CurrentItem), 11, amount.ToString());
                        (dgNewConsume.CurrentItem as DataRowView)["amount"] = amount.ToString();
                    }
                    catch { }

                }

                if (cmb.SelectedValue.ToString() != "")
                {
                    // Asks the server for the stock of this order code as of today, in yyyy-MM-dd
                    // form.
                    getStockCount(cmb.SelectedValue.ToString(), DateTime.Now.ToString("yyyy-MM-dd"));
                }
                else
                {
                    this.clearDgNewConsumeOfStockCountAmountPrice();
                }

                this.againCalcDgNewOfAmountPrice();

            }
        }

        /// <summary>
        /// Zeroes columns 6, 10 and 11 of the current consume row; the bound fields are zeroed only
        /// when the item is a DataRowView, which the new-item placeholder is not.
        /// </summary>
        private void clearDgNewConsumeOfStockCountAmountPrice()
        {
            CtrlsOper ctrlOpr = new CtrlsOper();
            int curIndex = App.getDataGridCurItemIndex(this.dgNewConsume);
            ctrlOpr.SetDataGridCellText(dgNewConsume, curIndex, 6, "0");
            ctrlOpr.SetDataGridCellText(dgNewConsume, curIndex, 10, "0");
            ctrlOpr.SetDataGridCellText(dgNewConsume, curIndex, 11, "0");
            if (dgNewConsume.Items[curIndex] is DataRowView)
            {
                (dgNewConsume.Items[curIndex] as DataRowView)["liveCount"] = "0";
                (dgNewConsume.Items[curIndex] as DataRowView)["price"] = "0";
                (dgNewConsume.Items[curIndex] as DataRowView)["amount"] = "0";
            }

        }

        /// <summary>
        /// Recomputes the product total and unit price from all bound consume rows, using the same
        /// sum and division as the lost-focus handler; any failure leaves dgNew unchanged without a
        /// message.
        /// </summary>
        private void againCalcDgNewOfAmountPrice()
        {
            try
            {
                decimal productCount = decimal.Parse(new CtrlsOper().GetDataGridCellText(dgNew, 0, 5));
                decimal productprice = 0;
                decimal amountsum = 0;

                for (int i = 0; i < dgNewConsume.Items.Count; i++)
                {
                    //dgNewConsume最后一行是添加新行用的未绑定数据行
                    if (dgNewConsume.Items[i].GetType().Name == "NamedObject")
                        break;
                    DataRow drItem = (dgNewConsume.Items[i] as DataRowView).Row;
                    amountsum = amountsum + decimal.Parse(drItem.ItemArray[16].ToString());
                    DataGridRow drow = dgNewConsume.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                    drow.Tag = "IsSum";
                }
                if (productCount != 0)
                {
                    productprice = amountsum / productCount;
                }
                new CtrlsOper().SetDataGridCellText(dgNew, 0, 7, amountsum.ToString());
                new CtrlsOper().SetDataGridCellText(dgNew, 0, 6, productprice.ToString());
                (dgNew.Items[0] as DataRowView)["amount"] = amountsum.ToString();
                (dgNew.Items[0] as DataRowView)["price"] = productprice.ToString();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Uses cmd SelectData like FindData, but sets methodName to "getStockCount" and sends
        /// order code and date as conditions.
        /// </summary>
        private void getStockCount(string orderCode, string eventDate)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;//不显示服务器返回信息
            cm.displayDisabled = false;
            cm.source = this.GetType().Name;
            cm.methodName = "getStockCount";
            cm.target = "jnDataServer.Control.Client.MaterialManager.C_t_ingredient";

            Dictionary<string, string> dicWheres = new Dictionary<string, string>();//查询条件参数式子
            dicWheres.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicWheres.Add("orderCode", orderCode);
            dicWheres.Add("eventDate", eventDate);
            cm.aryList.Add(dicWheres);
            byte[] bufSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(bufSend, true);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        //根据可编辑dataGrid中ComboBox的修改发生改变时检查是否还在原来的数据中确认不是模糊查询
        private void dgNewConsume_CheckMatchingDataSourceEvent(object sender)
        {
            // Text that matches no item value exactly, with case counted, is cleared along with
            // the selection, so only listed values remain.
            ComboBox cmb = sender as ComboBox;
            string txt = cmb.Text;
            var rs = dicBaseDataSource.Where(c => c.Value == txt);
            if (rs.Count() == 0)
            {
                cmb.Text = "";
                cmb.SelectedValue = null;
            }
        }
        //发生变动时检查
        private void dgNewConsume_KeyInputEvent(object sender, KeyEventArgs e)
        {
            // Collapses all item containers, then shows those whose GetChineseSpell form starts
            // with the upper-cased typed text, for example "ym" is compared as "YM".
            ComboBox cmb = sender as ComboBox;
            string txt = cmb.Text.ToUpper();
            List<ComboBoxItem> lstComboBoxItem = new List<ComboBoxItem>();
            for (int i = 0; i < dicBaseDataSource.Count; i++)
            {
                ComboBoxItem cbi = cmb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
                cbi.Visibility = Visibility.Collapsed;
                lstComboBoxItem.Add(cbi);
            }
            for (int i = 0; i < dicBaseDataSource.Count; i++)
            {
                if (Method.Method.GetChineseSpell(dicBaseDataSource.ElementAt(i).Value).StartsWith(txt))
                {
                    lstComboBoxItem[i].Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Holds the same dictionary object as the combo's ItemsSource, taken when the event fires;
        /// it is not a copy.
        /// </summary>
        private Dictionary<string, string> dicBaseDataSource = new Dictionary<string, string>();//首次刷新combox数据源
        private void dgNewConsume_GetBaseDataSourceEvent(object sender)
        {
            ComboBox cmb = sender as ComboBox;

            dicBaseDataSource = cmb.ItemsSource as Dictionary<string, string>;
        }
        /// <summary>
        /// The dgNew counterpart of dicBaseDataSource, read by the dgNew filter and match handlers
        /// below.
        /// </summary>
        private Dictionary<string, string> dicBaseDataSourceYuanLiao = new Dictionary<string, string>();//首次刷新combox数据源
        private void dgNew_KeyInputEvent(object sender, KeyEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            string txt = cmb.Text.ToUpper();
            List<ComboBoxItem> lstComboBoxItem = new List<ComboBoxItem>();
            for (int i = 0; i < dicBaseDataSourceYuanLiao.Count; i++)
            {
                ComboBoxItem cbi = cmb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
                cbi.Visibility = Visibility.Collapsed;
                lstComboBoxItem.Add(cbi);
            }
            for (int i = 0; i < dicBaseDataSourceYuanLiao.Count; i++)
            {
                if (Method.Method.GetChineseSpell(dicBaseDataSourceYuanLiao.ElementAt(i).Value).StartsWith(txt))
                {
                    lstComboBoxItem[i].Visibility = Visibility.Visible;
                }
            }
        }

        private void dgNew_GetBaseDataSourceEvent(object sender)
        {
            ComboBox cmb = sender as ComboBox;
            dicBaseDataSourceYuanLiao = cmb.ItemsSource as Dictionary<string, string>;
        }

        private void dgNew_CheckMatchingDataSourceEvent(object sender)
        {
            ComboBox cmb = sender as ComboBox;
            string txt = cmb.Text;
            var rs = dicBaseDataSourceYuanLiao.Where(c => c.Value == txt);
            if (rs.Count() == 0)
            {
                cmb.Text = "";
                cmb.SelectedValue = null;
            }
        }



        #region 导出表格
        /// <summary>
        /// Export reuses the query request for page 1 with isExport set, so the current filters and
        /// sort apply.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            this.FindData(1,true);
        }
        #endregion

        #region 单击datagrid列标题进行排序

        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Handled stops the grid's own sorting; the server sorts, and page 1 is reloaded.
            e.Handled = true;

            orderDirection = orderSortColumnDirection;
            // The column must be a DataGridTextColumn with a Binding, or the cast and Path access
            // throw.
            orderByField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            this.FindData(1);

            //记录当次排序方向，下次进行相反方向排序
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
        //弹出设置消息框之前检测编辑窗口打开方式：新建，还是编辑
        public DataOperMode OperMode = DataOperMode.None;
    }
}
