/*
 * Drives a WPF page that counts data-entry activity per farm: the user narrows farms by province,
 * city and county, moves them into a chosen list, picks a date range, and sends a query over the
 * shared TCP client. Incoming network messages reach the page through the Reivce* methods, which
 * hop onto the UI thread; Select hands the reply to a new C_InputDataCount, and from then on that
 * object's presence gates every chart rebuild. Page_Loaded builds one hidden grid column per entry
 * module plus one per parent group, and the checkboxes, radio buttons and combo boxes later show
 * or hide those columns by setting their width to 125 or 0. The farm lists are bound to Dictionary
 * instances, so every change either builds a new dictionary or rebinds the ItemsSource to make the
 * ListBox redraw.
 */
using DataModule;
using DataModule.Method;
using midaVo.LargeDataAnalysis.Control.ActiveUserAnalysis;
using midaVo.Method;
using midaVo.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace midaVo.LargeDataAnalysis.Pages.ActiveUserAnalysis
{
    /// <summary>
    /// PageInputDataCount.xaml 的交互逻辑
    /// 活跃用户分析-录入条数
    /// </summary>
    public partial class PageInputDataCount : System.Windows.Controls.Page, InterNetMessage
    {
        /// <summary>
        /// The delegate fields below are created once in the constructor so that the Reivce*
        /// methods can pass them to Dispatcher.BeginInvoke without allocating a new delegate on
        /// each message.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        /// <summary>
        /// 编辑函数委托声明
        /// </summary>
        public delegate void HandlerEdit(ClassMsg cmRecv);
        /// <summary>
        /// 编辑函数委托变量
        /// </summary>
        public HandlerEdit mothedEdit;
        /// <summary>
        /// 删除函数委托声明
        /// </summary>
        public delegate void HandlerDelete(ClassMsg cmRecv);
        /// <summary>
        /// 删除函数委托变量
        /// </summary>
        public HandlerDelete mothedDelete;
        /// <summary>
        /// 检查重复函数委托声明
        /// </summary>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// 检查重复函数委托变量
        /// </summary>
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// Row currently painted with the hover colour by dgFind_MouseMove, so the next move can
        /// restore it.
        /// </summary>
        DataGridRow dgrPre = null;
        /// <summary>
        /// Background brush that dgrPre had before it was highlighted; restored when the mouse
        /// leaves that row.
        /// </summary>
        SolidColorBrush scb = null;
        /// <summary>
        /// Parent group names; their columns are appended after all module columns, so the last
        /// lstParent.Count columns of dgFind are always the parent columns.
        /// </summary>
        public List<string> lstParent = null;
        /// <summary>
        /// Stays null until the first Select message arrives; the chart handlers return early while
        /// it is null because the grid has no DataView yet.
        /// </summary>
        C_InputDataCount inputControl = null;
        /// <summary>
        /// Attached Grid.Column and Grid.Row values of the page's root Grid, read in Page_Loaded
        /// and reused as ColumnSpan and RowSpan for the modal backdrop and dialogs.
        /// </summary>
        int clnCount;
        int rowCount;
        public PageInputDataCount()
        {
            // InitializeComponent must run first because the later handlers reference the named
            // XAML controls.
            InitializeComponent();
            //构造函数委托变量
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// Called from the network side, which may be off the UI thread; BeginInvoke queues Select
        /// on the page's dispatcher so it can touch controls, and returns without waiting for it.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// Same dispatcher hop as ReivceSelect, targeting Insert.
        /// </summary>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        /// <summary>
        /// Same dispatcher hop, targeting Edit.
        /// </summary>
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        /// <summary>
        /// Same dispatcher hop, targeting Delete.
        /// </summary>
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        /// <summary>
        /// Same dispatcher hop, targeting CheckRepeat.
        /// </summary>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        /// <summary>
        /// Runs on the UI thread after ReivceSelect; a fresh C_InputDataCount is made for every
        /// reply, and its Select receives this page so it can reach the page's controls.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            inputControl = new C_InputDataCount();
            inputControl.Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {

        }
        public void Edit(ClassMsg cmRecv)
        {

        }
        public void Delete(ClassMsg cmRecv)
        {

        }
        public void CheckRepeat(ClassMsg cmRecv)
        {

        }

        /// <summary>
        /// App.addSourceToDic returns false when the page was already registered, so the combo
        /// boxes and generated columns are built only on the first load and not duplicated when the
        /// page is shown again; the maximise and span lookup after the block run on every load.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //用于防止再次触发
            if (App.addSourceToDic(this, false))
            {
                // dic feeds cmbModel (total plus each module) and dicHeader feeds cmbModelParent
                // (total plus each parent group); both keys double as DataTable column names for
                // sorting the chart.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                Dictionary<string, string> dicHeader = new Dictionary<string, string>();
                //省份
                Dictionary<int, string> dicProvince = new Dictionary<int, string>();//省份
                // Key 0 with an empty name is the "no filter" entry; the SelectionChanged handlers
                // treat index 0 as no selection.
                dicProvince.Add(0, "");//默认选项
                for (int i = 0; i < App.dt_S_Province.Rows.Count; i++)
                {
                    // ProvinceID is parsed as int, so a non-numeric or duplicate ID throws here
                    // and stops the page setup.
                    dicProvince.Add(int.Parse(App.dt_S_Province.Rows[i]["ProvinceID"].ToString()), App.dt_S_Province.Rows[i]["ProvinceName"].ToString());
                }
                cmbProvince.ItemsSource = dicProvince;
                cmbProvince.DisplayMemberPath = "Value";
                cmbProvince.SelectedValuePath = "Key";

                // Fills lstSource with all of the user's farms, because no province is selected
                // yet.
                getFarmFromArea();

                dpDateStart.SelectedDate = DateTime.Now;
                dpDateEnd.SelectedDate = DateTime.Now;

                lstParent = new List<string>();

                lstParent.Add("猪场设置");
                lstParent.Add("公猪管理");
                lstParent.Add("母猪管理");
                lstParent.Add("商品猪管理");
                lstParent.Add("物料管理");
                lstParent.Add("免疫保健");
                lstParent.Add("成本核算");
                dic.Add("inputCount", "总录入量");
                dicHeader.Add("inputCount", "总录入量");

                //添加子选项
                for (int i = 0; i < App.inputModelList.Count; i++)//添加子选项
                {
                    // Underscores become hyphens only for display: the column header, the combo
                    // text and the checkbox text use itemHeader, while the binding keeps the raw
                    // name; chk_Click and cmbModel_SelectionChanged match columns by this display
                    // text, so the three must stay identical.
                    string itemHeader=App.inputModelList[i].Replace("_","-");
                    dic.Add(App.inputModelList[i], itemHeader);
                    DataGridTextColumn dgt = new DataGridTextColumn();
                    // MaxWidth 0 keeps the column hidden until a checkbox or combo selection
                    // widens it to 125.
                    dgt.MaxWidth = 0;
                    dgt.ElementStyle = (Style)Application.Current.TryFindResource("dgCell");
                    dgt.Width = DataGridLength.Auto;
                    dgt.Header = itemHeader;
                    dgt.Binding = new System.Windows.Data.Binding(App.inputModelList[i]);
                    dgFind.Columns.Add(dgt);

                    CheckBox chk = new CheckBox();
                    chk.Content = itemHeader;
                    chk.Click += chk_Click;
                    lstModelBox.Items.Add(chk);
                }
                //添加父选项
                for (int i = 0; i < lstParent.Count; i++)
                {
                    // Parent columns are added after all module columns; btnSelAll_Click and
                    // rbParent_Click rely on this order to split the two ranges.
                    dicHeader.Add(lstParent[i], lstParent[i]);
                    DataGridTextColumn dgt = new DataGridTextColumn();
                    dgt.MaxWidth = 0;
                    dgt.ElementStyle = (Style)Application.Current.TryFindResource("dgCell");
                    dgt.Width = DataGridLength.Auto;
                    dgt.Header = lstParent[i];
                    dgt.Binding = new System.Windows.Data.Binding(lstParent[i]);
                    dgFind.Columns.Add(dgt);
                }
                cmbModel.ItemsSource = dic;
                cmbModel.DisplayMemberPath = "Value";
                cmbModel.SelectedValuePath = "Key";

                cmbModelParent.ItemsSource = dicHeader;
                cmbModelParent.DisplayMemberPath = "Value";
                cmbModelParent.SelectedValuePath = "Key";

                // Setting index 0 raises cmbModel_SelectionChanged; because inputControl is still
                // null at load time, it only widens the matching column and ticks the matching
                // checkbox, then returns before charting.
                cmbModel.SelectedIndex = 0;
                cmbModelParent.SelectedIndex = 0;
            }
            //全屏页面
            CtrlsOper.MaxWindowLargeDataAnalysis(this);
            // Content is the page's root element; if it is not a Grid, GetColumn receives null and
            // throws.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        /// <summary>
        /// Shows or hides the module column whose header text equals the checkbox text;
        /// ElementAt(0) throws if no column matches, so checkbox text and headers must stay in
        /// sync.
        /// </summary>
        void chk_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            DataGridTextColumn dgt = null;
            var dgtList = dgFind.Columns.Where(c => c.Header.ToString() == chk.Content.ToString());
            if (chk.IsChecked.Value)
            {
                dgt = dgtList.ElementAt(0) as DataGridTextColumn;
                dgt.MaxWidth = 125;
                dgt.MinWidth = 125;
            }
            else
            {
                dgt = dgtList.ElementAt(0) as DataGridTextColumn;
                dgt.MaxWidth = 0;
                dgt.MinWidth = 0;
            }
        }
        /// <summary>
        /// 按查询条件发送查询
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // lstTarget always holds a Dictionary, because getFarmFromArea binds an empty one
            // before any query can be made.
            Dictionary<string, string> dicSelFarm = lstTarget.ItemsSource as Dictionary<string, string>;
            string farmCodes = "";
            if (dicSelFarm.Count == 0)
            {
                MessageBox.Show("猪场不能为空！");
                return;
            }
            // Text is checked rather than SelectedDate, so a cleared picker blocks the query; the
            // Text string is sent to the server as it is.
            if (dpDateStart.Text == "")
            {
                MessageBox.Show("开始日期不能为空！");
                return;
            }
            if (dpDateEnd.Text == "")
            {
                MessageBox.Show("结束日期不能为空！");
                return;
            }
            ClassMsg cmd = new ClassMsg();
            cmd.cmd = msgCommand.SelectData;
            cmd.mtype = msgType.SendRequest;
            cmd.msgRltDisplay = false;
            cmd.isManualQuery = true;
            cmd.source = this.GetType().Name;
            // cmd.target names the server-side handler class by its full name, so the request is
            // routed by this string.
            cmd.target = "jnDataServer.Control.LargeDataAnalysis.ActiveUserAnalysis.C_InputDataCount";
            Dictionary<string, string> dicQuery = new Dictionary<string, string>();
            // Joins the selected farm codes with commas and no trailing comma; for keys "A01" and
            // "B02" the value becomes "A01,B02".
            for (int i = 0; i < dicSelFarm.Count; i++)
            {
                farmCodes += dicSelFarm.ElementAt(i).Key;
                if (i < dicSelFarm.Count - 1)
                {
                    farmCodes += ",";
                }
            }
            dicQuery.Add("farmCode", farmCodes);
            dicQuery.Add("dateStart", dpDateStart.Text);
            dicQuery.Add("dateEnd", dpDateEnd.Text);
            cmd.aryList.Add(dicQuery);
            // The whole ClassMsg, including aryList with the query dictionary, is serialised to
            // bytes before sending.
            byte[] buffe = DataModule.Method.Method.GetBinaryFormatData(cmd);
            try
            {
                // A send failure only shows the exception text; no retry is made and the grid
                // keeps its old data.
                App.tcpClient.Send(buffe, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Hover highlight: the previously highlighted row gets its saved brush back before the
        /// current row's brush is saved, so moving within the same row captures the real background
        /// rather than the highlight colour.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePoint = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, mousePoint);
            DataGridRow dgrTemp = dgr;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            // dgr is null when the pointer is over empty space or the header; then the old row
            // stays restored and nothing new is highlighted, though dgrPre still points at it.
            if (dgr != null)
            {
                scb = dgrTemp.Background as SolidColorBrush;
                dgrTemp.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrTemp;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;  //显示行头
        }
        /// <summary>
        /// Cells that enter edit mode with a TextBox become read-only, so the grid cannot be used
        /// to change values.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (cell.Content is TextBox)
            {
                (cell.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Black backdrop and farm dialog are stretched across clnCount columns and rowCount rows
        /// to cover the page like a modal window; setTitle refreshes the counts shown in the
        /// dialog.
        /// </summary>
        private void btnSelFarm_Click(object sender, RoutedEventArgs e)
        {
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = System.Windows.Visibility.Visible;
            Grid.SetColumnSpan(bdSelFarmWindow, clnCount);
            Grid.SetRowSpan(bdSelFarmWindow, rowCount);
            bdSelFarmWindow.Visibility = System.Windows.Visibility.Visible;

            setTitle();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        /// <summary>
        /// Closes every overlay at once: the backdrop and both dialogs, whichever was open.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdSelFarmWindow.Visibility = System.Windows.Visibility.Collapsed;
            bdSelModelColumn.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Adds every highlighted farm in lstSource to lstTarget; if any one is already chosen, a
        /// message is shown and none of the selection is added.
        /// </summary>
        private void btnSelFarmIn_Click(object sender, RoutedEventArgs e)
        {
            if (lstSource.SelectedItem == null)
            {
                return;
            }
            Dictionary<string, string> dicTarget = null;
            Dictionary<string, string> dicSelected = new Dictionary<string, string>();
            // Cast to ObservableCollection<object>; if SelectedItems is some other collection
            // type, lstSels is null and the loop throws.
            ObservableCollection<object> lstSels = lstSource.SelectedItems as ObservableCollection<object>;
            Dictionary<string, string> newdic = lstTarget.ItemsSource as Dictionary<string, string>;
            for (int i = 0; i < lstSels.Count; i++)
            {
                KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)lstSels.ElementAt(i);
                var count = (from c in newdic where c.Key == kvpSel.Key select c).Count();

                if (count > 0)
                {
                    MessageBox.Show("不能添加重复的项!");
                    return;
                }
                dicSelected.Add(kvpSel.Key, kvpSel.Value);
            }
            // New items are placed before the existing ones, and a new Dictionary is bound because
            // a plain Dictionary raises no change notifications the ListBox could react to.
            dicTarget = dicSelected.Concat(newdic).ToDictionary(k => k.Key, v => v.Value);
            lstTarget.ItemsSource = dicTarget;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setFarmNames();
            setTitle();
            // Clearing the selection keeps a following double-click from adding the same farms
            // again and hitting the duplicate message.
            lstSource.SelectedIndex = -1;
        }

        /// <summary>
        /// Removes only the single SelectedItem, even if several are highlighted.
        /// </summary>
        private void btnSelFarmOut_Click(object sender, RoutedEventArgs e)
        {
            if (lstTarget.SelectedItem == null)
            {
                return;
            }
            KeyValuePair<string, string> dicSelected = (KeyValuePair<string, string>)lstTarget.SelectedItem;
            Dictionary<string, string> dic = lstTarget.ItemsSource as Dictionary<string, string>;
            // The dictionary is changed in place, so ItemsSource is first set to null and then
            // reassigned; rebinding the same instance would not refresh the list.
            dic.Remove(dicSelected.Key);
            lstTarget.ItemsSource = null;
            lstTarget.ItemsSource=dic;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setFarmNames();
            setTitle();
        }

        /// <summary>
        /// Double-click reuses the button handler; passing null arguments works because that
        /// handler reads neither.
        /// </summary>
        private void lstSource_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSelFarmIn_Click(null, null);
        }

        private void lstTarget_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSelFarmOut_Click(null, null);
        }

        /// <summary>
        /// Builds a header with the count followed by tab-separated farm names; two farms give
        /// "已选择猪场(2个):\r\n" plus "Name1\tName2\t".
        /// </summary>
        private void setFarmNames()//设置已选猪场名称
        {
            Dictionary<string, string> dic = lstTarget.ItemsSource as Dictionary<string, string>;
            string farmNames = "已选择猪场(" + dic.Count + "个):\r\n";
            for (int i = 0; i < dic.Count; i++)
            {
                farmNames += (dic.ElementAt(i).Value) + "\t";
            }
            txtFarmName.Text = farmNames;
        }
        /// <summary>
        /// Both ItemsSource values must already be dictionaries; this is called only after
        /// getFarmFromArea has bound them.
        /// </summary>
        private void setTitle()//设置标题
        {
            Dictionary<string, string> newdic = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dic = lstTarget.ItemsSource as Dictionary<string, string>;
            tbCanSel.Text = "可选择(" + newdic.Count + ")：";
            tbIsSel.Text = "已选择(" + dic.Count + ")：";
        }

        /// <summary>
        /// lstTarget is emptied every time getFarmFromArea rebuilds lstSource, so it only ever
        /// holds keys from the current source; copying the full source therefore selects every farm
        /// without losing or duplicating any.
        /// </summary>
        private void btnSelAllFarmIn_Click(object sender, RoutedEventArgs e)//全部转移右侧
        {
            Dictionary<string, string> dicSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dicTarget = new Dictionary<string, string>();
            // Concat onto an empty dictionary yields a separate copy, so later removals from
            // lstTarget leave lstSource untouched.
            dicTarget = dicTarget.Concat(dicSource).ToDictionary(k => k.Key, v => v.Value);
            lstTarget.ItemsSource = dicTarget;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setTitle();
            setFarmNames();
        }

        /// <summary>
        /// Binds a new empty dictionary rather than clearing the existing one, so the ListBox
        /// refreshes.
        /// </summary>
        private void btnSelAllFarmOut_Click(object sender, RoutedEventArgs e)
        {
            lstTarget.ItemsSource = new Dictionary<string, string>();
            setTitle();
            setFarmNames();
        }

        /// <summary>
        /// getFarmFromArea runs before the city list is rebuilt, so it still sees the old city
        /// index; the later cmbCity.SelectedIndex = 0 raises cmbCity_SelectionChanged, which
        /// filters again with the new state.
        /// </summary>
        private void cmbProvince_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selIndex = cmbProvince.SelectedIndex;
            getFarmFromArea();
            if (selIndex == 0)
            {
                cmbCity.ItemsSource = null;
                cmbCountry.ItemsSource = null;
                return;
            }
            string provinceId = ((KeyValuePair<int, string>)cmbProvince.SelectedItem).Key.ToString();
            // The ID is put into a DataTable.Select filter string, e.g. "ProvinceID='11'"; the
            // matches are imported into a clone so the city table itself is not altered.
            DataRow[] dr = App.dt_S_City.Select("ProvinceID='" + provinceId + "'");
            DataTable dtCity = App.dt_S_City.Clone();
            for (int i = 0; i < dr.Length; i++)
            {
                dtCity.ImportRow(dr[i]);
            }
            Dictionary<int, string> dicCity = new Dictionary<int, string>();//城市
            dicCity.Add(0, "");//默认选项
            for (int i = 0; i < dtCity.Rows.Count; i++)
            {
                // Same layout as the province list: key 0 is the empty "no city" entry, followed
                // by the parsed CityID values.
                dicCity.Add(int.Parse(dtCity.Rows[i]["CityID"].ToString()), dtCity.Rows[i]["CityName"].ToString());
            }
            cmbCity.ItemsSource = dicCity;
            cmbCity.DisplayMemberPath = "Value";
            cmbCity.SelectedValuePath = "Key";
            cmbCity.SelectedIndex = 0;
        }

        /// <summary>
        /// Index -1 occurs when cmbCity's ItemsSource has been cleared; the farm list is refreshed,
        /// but no county list is built.
        /// </summary>
        private void cmbCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selIndex = cmbCity.SelectedIndex;
            getFarmFromArea();
            if (selIndex == -1)
            {
                return;
            }
            else if (selIndex == 0)
            {
                cmbCountry.ItemsSource = null;
                return;
            }
            else
            {
                KeyValuePair<int, string> kvCity = (KeyValuePair<int, string>)cmbCity.SelectedItem;
                // County rows are filtered by the numeric key of the selected city, while
                // getFarmFromArea filters farms by its display name.
                DataRow[] dr = App.dt_S_District.Select("CityID='" + kvCity.Key + "'");
                DataTable dtCountry = App.dt_S_District.Clone();
                for (int i = 0; i < dr.Length; i++)
                {
                    dtCountry.ImportRow(dr[i]);
                }
                Dictionary<int, string> dicCountry = new Dictionary<int, string>();//县区
                dicCountry.Add(0, "");//默认选项
                for (int i = 0; i < dtCountry.Rows.Count; i++)
                {
                    dicCountry.Add(int.Parse(dtCountry.Rows[i]["DistrictID"].ToString()), dtCountry.Rows[i]["DistrictName"].ToString());
                }
                cmbCountry.ItemsSource = dicCountry;
                cmbCountry.DisplayMemberPath = "Value";
                cmbCountry.SelectedValuePath = "Key";
                cmbCountry.SelectedIndex = 0;
            }
        }

        private void cmbCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            getFarmFromArea();
        }
        /// <summary>
        /// Narrows App.dt_CurrentUserAllPigFarm step by step by the province, city and county
        /// names, comparing them with the farm table's province, city and country columns, then
        /// binds the result to lstSource and resets lstTarget and the selected-names text.
        /// </summary>
        private void getFarmFromArea()//获取地区猪场
        {
            DataTable dt = null;
            var query = from c in App.dt_CurrentUserAllPigFarm.AsEnumerable()
                        select c;
            // CopyToDataTable throws on an empty sequence, so every copy is guarded by Count() !=
            // 0; when a level matches nothing, dt keeps the rows from the previous level.
            if (cmbProvince.SelectedIndex > 0 && (query.Count() != 0))
            {
                KeyValuePair<int, string> kvProvince = (KeyValuePair<int, string>)cmbProvince.SelectedItem;
                dt = query.CopyToDataTable();
                query = from c in dt.AsEnumerable()
                        where c.Field<string>("province") == kvProvince.Value
                        select c;
                if (query.Count() != 0)
                {
                    dt = query.CopyToDataTable();
                }
            }
            if (cmbCity.SelectedIndex > 0 && dt != null && dt.Rows.Count != 0)
            {
                KeyValuePair<int, string> kvCity = (KeyValuePair<int, string>)cmbCity.SelectedItem;
                query = from c in dt.AsEnumerable()
                        where c.Field<string>("city") == kvCity.Value
                        select c;
                if (query.Count() != 0)
                {
                    dt = query.CopyToDataTable();
                }
            }
            if (cmbCountry.SelectedIndex > 0 && dt != null && dt.Rows.Count != 0)
            {
                KeyValuePair<int, string> kvCountry = (KeyValuePair<int, string>)cmbCountry.SelectedItem;
                query = from c in dt.AsEnumerable()
                        where c.Field<string>("country") == kvCountry.Value
                        select c;
                if (query.Count() != 0)
                {
                    dt = query.CopyToDataTable();
                }
            }
            // The list is built from query, the last filter that ran, not from dt; with farms only
            // in one province and another province chosen, query is empty and lstSource ends up
            // empty. ToDictionary throws if two rows share a farmCode.
            Dictionary<string, string> dicdst = (from c in query select new { farmCode = c.Field<string>("farmCode"), farmName = c.Field<string>("farmName") }).ToDictionary(k => k.farmCode, v => v.farmName);

            lstSource.ItemsSource = dicdst;
            lstSource.DisplayMemberPath = "Value";
            lstSource.SelectedValuePath = "Key";
            // Any change of area discards the chosen farms, so lstTarget always stays a subset of
            // lstSource.
            lstTarget.ItemsSource = new Dictionary<string, string>();
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            txtFarmName.Text = "";
        }

        /// <summary>
        /// dgFind.ItemsSource is expected to be a DataView once Select has filled it; both checks
        /// show the same message for no binding and for zero rows.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (dgFind.ItemsSource == null)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }
            DataTable dt = (dgFind.ItemsSource as DataView).Table;
            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }
            // The export runs later on the application dispatcher through
            // App.mothedNPOIExportDataGrid, with the table, the grid, a title and two index lists
            // passed through unchanged.
            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, dgFind, "集团分析：活跃用户分析-录入条数", new List<int>() { 1, 2 }, new List<int>() { 4 });
        }

        /// <summary>
        /// Row checkbox: when checked, the text of column 4 is copied into column 2; when
        /// unchecked, column 3's text is put back. Columns are addressed by index, so reordering
        /// the XAML columns changes what is copied.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk=sender as CheckBox;
            DataGridRow row = dgFind.ContainerFromElement(chk) as DataGridRow;
            int rowIndex=dgFind.Items.IndexOf(row.Item);
            CtrlsOper chkOper = new CtrlsOper();
            string beginValue = chkOper.GetDataGridCellText(dgFind, rowIndex, 3);
            string newValue = chkOper.GetDataGridCellText(dgFind, rowIndex, 4);
            if (chk.IsChecked.Value)
            {
                chkOper.SetDataGridCellText(dgFind, rowIndex, 2, newValue);
            }
            else
            {
                chkOper.SetDataGridCellText(dgFind, rowIndex, 2, beginValue);
            }
        }

        /// <summary>
        /// Inverts every checkbox inside dgFind; setting IsChecked in code raises no Click, so
        /// CheckBox_Click is called by hand for each box to update its row.
        /// </summary>
        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            CtrlsOper coChk = new CtrlsOper();
            List<CheckBox> lstChk = coChk.GetChildObjects<CheckBox>(dgFind, typeof(CheckBox));
            for (int i = 0; i < lstChk.Count; i++)
            {
                lstChk[i].IsChecked = !lstChk[i].IsChecked.Value;
                this.CheckBox_Click(lstChk[i], null);
            }
        }

        /// <summary>
        /// Same modal layout as btnSelFarm_Click, but shows the module column picker.
        /// </summary>
        private void btnSelModel_Click(object sender, RoutedEventArgs e)
        {
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = System.Windows.Visibility.Visible;

            Grid.SetColumnSpan(bdSelModelColumn, clnCount);
            Grid.SetRowSpan(bdSelModelColumn, rowCount);
            bdSelModelColumn.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Widens only the module columns, from index 6 up to the first parent column, and ticks
        /// every checkbox; setting IsChecked raises no Click, so the widths are set here directly.
        /// </summary>
        private void btnSelAll_Click(object sender, RoutedEventArgs e)//选择模块--全选
        {
            DataGridTextColumn dgt = null;
            CheckBox chk = null;
            for (int i = 6; i < dgFind.Columns.Count - lstParent.Count; i++)
            {
                dgt = dgFind.Columns[i] as DataGridTextColumn;
                dgt.MaxWidth = 125;
                dgt.MinWidth = 125;
            }
            for (int i = 0; i < lstModelBox.Items.Count; i++)
            {
                chk = lstModelBox.Items[i] as CheckBox;
                chk.IsChecked = true;
            }
        }

        /// <summary>
        /// Resets the module combo to the total, hides every column from index 6 on, parent columns
        /// included, and unticks all boxes; the columns are hidden after the combo reset, so the
        /// column its handler widened is hidden again.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)//选择模块--清除
        {
            DataGridTextColumn dgt = null;
            CheckBox chk = null;
            cmbModel.SelectedIndex = 0;

            for (int i = 6; i < dgFind.Columns.Count; i++)
            {
                dgt = dgFind.Columns[i] as DataGridTextColumn;
                dgt.MaxWidth = 0;
                dgt.MinWidth = 0;
            }
            for (int i = 0; i < lstModelBox.Items.Count; i++)
            {
                chk = lstModelBox.Items[i] as CheckBox;
                chk.IsChecked = false;
            }
            if (inputControl != null)
            {
                List<string> lstXLabel = new List<string>();
                List<string> lstData = new List<string>();
                DataTable dt = (dgFind.ItemsSource as DataView).Table;
                DataTable dtSort = null;
                // Sorts by the selected key, e.g. "inputCount desc"; unlike
                // cmbModel_SelectionChanged, rows with 0 are kept, so values 5, 12 and 0 chart as
                // 12, 5, 0.
                dt.DefaultView.Sort = cmbModel.SelectedValue.ToString() + " desc";
                dtSort = dt.DefaultView.ToTable();
                spGraph.Children.Clear();
                for (int i = 0; i < dtSort.Rows.Count; i++)
                {
                    lstXLabel.Add(dtSort.Rows[i]["farmName"].ToString());
                    lstData.Add(dtSort.Rows[i][cmbModel.SelectedValue.ToString()].ToString());
                }
                inputControl.CreateChartColumn("录入条数", lstXLabel, lstData);
            }
        }

        /// <summary>
        /// Widens the column whose header matches the chosen module and ticks its checkbox, then
        /// redraws the chart if data has arrived; earlier selections stay visible because nothing
        /// is hidden here.
        /// </summary>
        private void cmbModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<string> lstXLabel = new List<string>();
            List<string> lstData = new List<string>();
            CheckBox chk = null;
            KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)cmbModel.SelectedItem;
            DataTable dt = null;
            DataTable dtSort = null;
            DataGridTextColumn dgt = null;
            // Loops from index 6 and stop at the first header match; with no match, nothing is
            // widened.
            for (int i = 6; i < dgFind.Columns.Count; i++)
            {
                if (dgFind.Columns[i].Header.ToString() == kvpSel.Value)
                {
                    dgt = dgFind.Columns[i] as DataGridTextColumn;
                    dgt.MaxWidth = 125;
                    dgt.MinWidth = 125;
                    break;
                }
            }

            for (int i = 0; i < lstModelBox.Items.Count; i++)
            {
                chk = lstModelBox.Items[i] as CheckBox;
                if (chk.Content.ToString() == kvpSel.Value)
                {
                    chk.IsChecked = true;
                    break;
                }
            }
            if (inputControl == null)
            {
                return;
            }
            spGraph.Children.Clear();
            dt = (dgFind.ItemsSource as DataView).Table;
            // DefaultView.Sort takes the key and direction, and ToTable copies the rows in that
            // order for the chart.
            dt.DefaultView.Sort = cmbModel.SelectedValue.ToString() + " desc";
            dtSort = dt.DefaultView.ToTable();
            for (int i = 0; i < dtSort.Rows.Count; i++)
            {
                // Rows whose value text is "0" are left out; farms A=3, B=0, C=9 give labels C, A
                // with data 9, 3.
                if (dtSort.Rows[i][cmbModel.SelectedValue.ToString()].ToString() == "0")
                {
                    continue;
                }
                lstXLabel.Add(dtSort.Rows[i]["farmName"].ToString());
                lstData.Add(dtSort.Rows[i][cmbModel.SelectedValue.ToString()].ToString());
            }
            inputControl.CreateChartColumn("录入条数", lstXLabel, lstData);
        }

        /// <summary>
        /// Swallows the Delete key so rows cannot be removed from the grid with the keyboard.
        /// </summary>
        private void dgFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps the chart the same size as its panel; it expects the first child to be a Grid
        /// whose first child is the Visifire chart, the layout that CreateChartColumn presumably
        /// builds.
        /// </summary>
        private void spGraph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            if (sp.Children.Count > 0)
            {
                Visifire.Charts.Chart ct = (sp.Children[0] as Grid).Children[0] as Visifire.Charts.Chart;
                ((FrameworkElement)ct).Width = spGraph.ActualWidth;
                ((FrameworkElement)ct).Height = spGraph.ActualHeight;
            }
        }

        /// <summary>
        /// Switching to module mode enables the module controls, disables the parent controls, and
        /// reuses btnClear_Click to hide all columns and redraw the total chart.
        /// </summary>
        private void rbChild_Click(object sender, RoutedEventArgs e)
        {
            if (rbChild.IsChecked.Value)
            {
                spChild.IsEnabled = true;
                spParent.IsEnabled = false;
                btnClear_Click(null, null);
            }

        }

        /// <summary>
        /// Parent mode hides the module columns, unticks their boxes, shows every parent column,
        /// resets the parent combo, then charts by the selected parent key.
        /// </summary>
        private void rbParent_Click(object sender, RoutedEventArgs e)
        {
            if (rbParent.IsChecked.Value)
            {
                spChild.IsEnabled = false;
                spParent.IsEnabled = true;
                DataGridTextColumn dgt = null;
                CheckBox chk = null;
                for (int i = 6; i < dgFind.Columns.Count - lstParent.Count; i++)
                {
                    dgt = dgFind.Columns[i] as DataGridTextColumn;
                    dgt.MaxWidth = 0;
                    dgt.MinWidth = 0;
                }
                for (int i = 0; i < lstModelBox.Items.Count; i++)
                {
                    chk = lstModelBox.Items[i] as CheckBox;
                    chk.IsChecked = false;
                }
                // The last lstParent.Count columns are the parent columns because Page_Loaded
                // appended them after the module columns.
                for (int i = dgFind.Columns.Count - lstParent.Count; i < dgFind.Columns.Count; i++)
                {
                    dgt = dgFind.Columns[i] as DataGridTextColumn;
                    dgt.MaxWidth = 125;
                    dgt.MinWidth = 125;
                }
                // If the index was not already 0, this raises cmbModelParent_SelectionChanged,
                // which draws the chart once before the code below clears and redraws it.
                cmbModelParent.SelectedIndex = 0;

                List<string> lstXLabel = new List<string>();
                List<string> lstData = new List<string>();
                KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)cmbModelParent.SelectedItem;
                DataTable dt = null;
                DataTable dtSort = null;
                if (inputControl == null)
                {
                    return;
                }
                spGraph.Children.Clear();
                dt = (dgFind.ItemsSource as DataView).Table;
                dt.DefaultView.Sort = cmbModelParent.SelectedValue.ToString() + " desc";
                dtSort = dt.DefaultView.ToTable();
                for (int i = 0; i < dtSort.Rows.Count; i++)
                {
                    if (dtSort.Rows[i][cmbModelParent.SelectedValue.ToString()].ToString() == "0")
                    {
                        continue;
                    }
                    lstXLabel.Add(dtSort.Rows[i]["farmName"].ToString());
                    lstData.Add(dtSort.Rows[i][cmbModelParent.SelectedValue.ToString()].ToString());
                }
                inputControl.CreateChartColumn("录入条数", lstXLabel, lstData);
            }
        }

        /// <summary>
        /// Redraws the chart for the chosen parent group or the total, sorted from high to low with
        /// zero rows skipped, in the same way as cmbModel_SelectionChanged; it draws nothing until
        /// the first Select reply has set inputControl.
        /// </summary>
        private void cmbModelParent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<string> lstXLabel = new List<string>();
            List<string> lstData = new List<string>();
            KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)cmbModelParent.SelectedItem;
            DataTable dt = null;
            DataTable dtSort = null;
            if (inputControl == null)
            {
                return;
            }
            spGraph.Children.Clear();
            dt = (dgFind.ItemsSource as DataView).Table;
            dt.DefaultView.Sort = cmbModelParent.SelectedValue.ToString() + " desc";
            dtSort = dt.DefaultView.ToTable();
            for (int i = 0; i < dtSort.Rows.Count; i++)
            {
                if (dtSort.Rows[i][cmbModelParent.SelectedValue.ToString()].ToString() == "0")
                {
                    continue;
                }
                lstXLabel.Add(dtSort.Rows[i]["farmName"].ToString());
                lstData.Add(dtSort.Rows[i][cmbModelParent.SelectedValue.ToString()].ToString());
            }
            inputControl.CreateChartColumn("录入条数", lstXLabel, lstData);
        }
    }
}
