/*
 * Queries per-farm login counts for a date range. The user narrows the farm list by province, city
 * and district, moves farms from a source list box into a target list box, and sends a SelectData
 * request through App.tcpClient. Replies come in through the Reivce* methods, which queue the
 * delegate fields set in the constructor on the page's dispatcher; Select hands the reply to
 * C_LoginedCount. Both list boxes are bound to Dictionary<string,string> keyed by farm code, and
 * every area change rebuilds the source list and empties the target list. The result grid has row
 * hover highlighting, a per-row checkbox that swaps one cell's text, and export.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;

using DataModule;
using midaVo.Pages;

namespace midaVo.LargeDataAnalysis.Pages.ActiveUserAnalysis
{
    /// <summary>
    /// Interaction logic for PageLoginedCount.xaml
    /// </summary>
    public partial class PageLoginedCount : Page, InterNetMessage
    {
        /// <summary>
        /// Each delegate matches a handler's signature so that the handler can be passed to
        /// Dispatcher.BeginInvoke together with the received message.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// These are bound once in the constructor, so every Reivce* call queues the same handler
        /// instance.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// The row currently highlighted by dgFind_MouseMove, and its background before
        /// highlighting, which is restored when the pointer moves on.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        /// <summary>
        /// A fixed lower bound for the start date picker, enforced by dpDateStart_Loaded and
        /// dpDateStart_SelectedDateChanged.
        /// </summary>
        DateTime dtStart = new DateTime(2018, 8, 18);

        /// <summary>
        /// Read in Page_Loaded from the Grid.Column and Grid.Row values of the page's root Grid,
        /// and used as the span of the overlay and the farm selection window.
        /// </summary>
        int clnCount;
        int rowCount;

        public PageLoginedCount()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's dispatcher and returns at once, so the
            // handler runs on the thread that owns the controls and the caller does not wait for
            // it.
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        public void Select(ClassMsg cmRecv)
        {
            // A new C_LoginedCount is created for each reply and receives both the page and the
            // message.
            new Control.ActiveUserAnalysis.C_LoginedCount().Select(this, cmRecv);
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

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The province list, the farm list and the default dates are set up only when
            // App.addSourceToDic returns true. The maximize call and the span reads below run in
            // every case.
            if (App.addSourceToDic(this, false))
            {
                Dictionary<int, string> dicP = new Dictionary<int, string>();
                // Key 0 with an empty name is a blank first entry. Index 0 means "no province
                // filter" to cmbProvince_SelectionChanged and getFarmFromArea. A non-numeric
                // ProvinceID makes int.Parse throw, and a repeated ID makes Add throw.
                dicP.Add(0, "");
                for (int iP = 0; iP < App.dt_S_Province.Rows.Count; iP++)
                {
                    dicP.Add(int.Parse(App.dt_S_Province.Rows[iP]["ProvinceID"].ToString()), App.dt_S_Province.Rows[iP]["ProvinceName"].ToString());
                }
                cmbProvince.ItemsSource = dicP;
                cmbProvince.DisplayMemberPath = "Value";
                cmbProvince.SelectedValuePath = "Key";

                // No province is selected yet, so this fills the source list with all of the
                // user's farms and sets the target list to an empty dictionary.
                getFarmFromArea();

                dpDateStart.SelectedDate = DateTime.Now;
                dpDateEnd.SelectedDate = DateTime.Now;
            }

            Method.CtrlsOper.MaxWindowLargeDataAnalysis(this);

            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The target list box always holds a Dictionary once getFarmFromArea has run. Its keys
            // are the farm codes that get sent.
            Dictionary<string, string> tbFarm = lstTarget.ItemsSource as Dictionary<string, string>;
            string param = "";
            // The checks run in order and stop at the first failure, so only one message is shown
            // per click.
            if (tbFarm.Count == 0)
            {
                MessageBox.Show("猪场不能为空！");
                return;
            }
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
            ClassMsg msgSend = new ClassMsg();
            msgSend.cmd = msgCommand.SelectData;
            msgSend.mtype = msgType.SendRequest;
            msgSend.msgRltDisplay = false;
            msgSend.isManualQuery = true;
            msgSend.source = GetType().Name;
            msgSend.target = "jnDataServer.Control.LargeDataAnalysis.ActiveUserAnalysis.C_LoginedCount";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Joins the farm codes with commas and no trailing comma. For example, keys A1 and B2
            // give "A1,B2".
            for (int i = 0; i < tbFarm.Count; i++)
            {
                param += tbFarm.ElementAt(i).Key;
                if (i < tbFarm.Count - 1)
                {
                    param += ",";
                }
            }
            dic.Add("farmCode", param);
            // The dates go out as the pickers' display text, so their format follows the picker's
            // date format rather than a fixed pattern.
            dic.Add("dateStart", dpDateStart.Text);
            dic.Add("dateEnd", dpDateEnd.Text);
            msgSend.aryList.Add(dic);

            byte[] msgSendBuffer = DataModule.Method.Method.GetBinaryFormatData(msgSend);
            try
            {
                App.tcpClient.Send(msgSendBuffer, true);
            }
            catch (Exception ex)
            {
                // A send failure is only reported to the user. Nothing is retried and no state is
                // rolled back.
                MessageBox.Show((ex.Message));
            }
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // Hit-tests at row level because the header can keep the cell under the pointer from
            // being found.
            Point pPoint = e.GetPosition(dgFind);
            //Header too long, cell can not monitor the mouse, so row is better.
            DataGridRow dgRow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pPoint);
            DataGridRow dgr = dgRow;

            // The previous row's saved background is restored first, so at most one row is
            // highlighted at a time.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgRow != null)
            {
                // Saves the row's current brush before highlighting so it can be restored. A
                // non-solid brush is saved as null.
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based. For example, the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Cells that edit through a TextBox are made read-only on focus, so grid values cannot
            // be changed by typing.
            DataGridCell dgCell = sender as DataGridCell;
            if (dgCell.Content is TextBox)
            {
                (dgCell.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// 选择猪场
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelFarm_Click(object sender, RoutedEventArgs e)
        {
            // The black backdrop and the selection window both span the page grid using the counts
            // read in Page_Loaded. setTitle then refreshes the two list counts.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdSelFarmWindow, clnCount);
            Grid.SetRowSpan(bdSelFarmWindow, rowCount);
            bdSelFarmWindow.Visibility = Visibility.Visible;

            setTitle();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        public void finishEdit()
        {
            // Hides the backdrop and the window. The farm choices stay in lstTarget.
            spBG.Visibility = Visibility.Collapsed;
            bdSelFarmWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 添加选择的猪场
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelFarmIn_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no source item is selected.
            if (lstSource.SelectedItem == null) return;
            Dictionary<string, string> dicTarget = null;
            Dictionary<string, string> dicSelected = new Dictionary<string, string>();//用于保存找出的未重名的选择数据
            ObservableCollection<object> objs = lstSource.SelectedItems as ObservableCollection<object>;
            Dictionary<string, string> tbSelected = lstTarget.ItemsSource as Dictionary<string, string>;
            for (int i = 0; i < objs.Count; i++)
            {
                KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)objs.ElementAt(i);
                // A single selected farm already in the target aborts the whole add. None of the
                // selected farms are added, including ones checked earlier in the loop.
                IEnumerable<KeyValuePair<string, string>> ie = tbSelected.Where(c => c.Key == kvpSel.Key);
                if (ie.Count() > 0)
                {
                    MessageBox.Show("不能添加重复的项!");
                    return;
                }
                dicSelected.Add(kvpSel.Key, kvpSel.Value);
            }
            // Concat puts the new farms ahead of the existing ones. ToDictionary builds a fresh
            // dictionary, so assigning it makes the list box re-read its items.
            dicTarget = dicSelected
                .Concat(tbSelected)
                .ToDictionary(k => k.Key, v => v.Value);

            lstTarget.ItemsSource = dicTarget;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setFarmNames();
            setTitle();
            // Clears the source selection so the farms just moved are no longer selected.
            lstSource.SelectedIndex = -1;
        }

        /// <summary>
        /// 移除选择的猪场
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelFarmOut_Click(object sender, RoutedEventArgs e)
        {
            // Removes only the single SelectedItem, even when several items are selected.
            if (lstTarget.SelectedItem == null) return;
            KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)lstTarget.SelectedItem;
            Dictionary<string, string> tbSelected = lstTarget.ItemsSource as Dictionary<string, string>;
            // Removing from the bound dictionary in place raises no change notification, which is
            // why ItemsSource is reassigned below.
            tbSelected.Remove(kvpSel.Key);
            //ListBox卸载选择猪场的代码如果容易出现错误，需重新执行ItemsSource
            lstTarget.ItemsSource = null;
            lstTarget.ItemsSource = tbSelected;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setFarmNames();
            setTitle();
        }

        /// <summary>
        /// 可选猪场列表双击添加猪场
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstSource_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reuses the button handler. It ignores sender and e, so null is acceptable.
            btnSelFarmIn_Click(null, null);
        }

        /// <summary>
        /// 已选猪场列表双击移除猪场
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstTarget_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSelFarmOut_Click(null, null);
        }

        /// <summary>
        /// 设置已选择的猪场于文本框中
        /// </summary>
        private void setFarmNames()
        {
            Dictionary<string, string> tbSelected = lstTarget.ItemsSource as Dictionary<string, string>;
            // For two farms this gives the count header with 2, a line break, then both names each
            // followed by a tab.
            string farmNames = "已选择猪场(" + tbSelected.Count.ToString() + "个):\r\n";
            for (int i = 0; i < tbSelected.Count; i++)
            {
                farmNames += tbSelected.ElementAt(i).Value + "\t";
            }
            txtFarmName.Text = farmNames;
        }

        private void setTitle()
        {
            // Both list boxes must already hold dictionaries, or the Count reads fail.
            Dictionary<string, string> tbSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> tbTarget = lstTarget.ItemsSource as Dictionary<string, string>;
            tbCanSel.Text = "可选择(" + tbSource.Count.ToString() + ")：";
            tbIsSel.Text = "已选择(" + tbTarget.Count.ToString() + ")：";
        }

        /// <summary>
        /// 选择全部猪场
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelAllFarmIn_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> tbSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> tbTarget = new Dictionary<string, string>();
            // Replaces the target with a copy of every source entry. Because it is a copy, later
            // removals from the target do not touch the source dictionary.
            tbTarget = tbTarget
               .Concat(tbSource)
               .ToDictionary(k => k.Key, v => v.Value);

            lstTarget.ItemsSource = tbTarget;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setTitle();
            setFarmNames();
        }

        /// <summary>
        /// 移除全部猪场
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelAllFarmOut_Click(object sender, RoutedEventArgs e)
        {
            // A new empty dictionary, not a cleared one, so the list box sees a new source.
            lstTarget.ItemsSource = new Dictionary<string, string>();

            setTitle();
            setFarmNames();
        }

        private void cmbProvince_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int iP = cmbProvince.SelectedIndex;
            // Runs before the city and district lists are reset. Reassigning those lists below
            // also fires their SelectionChanged handlers, which call getFarmFromArea again.
            getFarmFromArea();
            if (iP == 0)
            {
                cmbCity.ItemsSource = null;
                cmbCountry.ItemsSource = null;
                return;
            }
            string provinceID = ((KeyValuePair<int, string>)cmbProvince.SelectedItem).Key.ToString();
            // The filter uses the int key of the selected entry, so the quoted value is always a
            // number.
            var rows = App.dt_S_City.Select("ProvinceID='" + provinceID + "'");
            // Clone copies only the schema. ImportRow then adds copies of the matching city rows.
            DataTable dtC = App.dt_S_City.Clone();
            for (int iR = 0; iR < rows.Length; iR++)
            {
                dtC.ImportRow(rows[iR]);
            }

            Dictionary<int, string> dicC = new Dictionary<int, string>();
            dicC.Add(0, "");
            for (int iC = 0; iC < dtC.Rows.Count; iC++)
            {
                dicC.Add(int.Parse(dtC.Rows[iC]["CityID"].ToString()), dtC.Rows[iC]["CityName"].ToString());
            }
            cmbCity.ItemsSource = dicC;
            cmbCity.DisplayMemberPath = "Value";
            cmbCity.SelectedValuePath = "Key";
            // Selecting the blank entry leaves the city filter off. It also fires
            // cmbCity_SelectionChanged with index 0, which clears the district list.
            cmbCity.SelectedIndex = 0;
        }

        private void cmbCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int iC = cmbCity.SelectedIndex;
            getFarmFromArea();
            // Index -1 occurs when the city list is cleared or replaced.
            if (iC == -1)
            {
                //从省切换到市会自动选中第一个，这里排除。
                return;
            }
            else if (iC == 0)
            {
                cmbCountry.ItemsSource = null;
                return;
            }
            KeyValuePair<int, string> keySel = (KeyValuePair<int, string>)cmbCity.SelectedItem;
            // Same pattern as the city lookup: select the district rows for this city, copy them
            // into a table with the same schema, and put a blank entry first.
            var rows = App.dt_S_District.Select("CityID='" + keySel.Key.ToString() + "'");
            DataTable dtD = App.dt_S_District.Clone();
            for (int iR = 0; iR < rows.Length; iR++)
            {
                dtD.ImportRow(rows[iR]);
            }

            Dictionary<int, string> dicD = new Dictionary<int, string>();
            dicD.Add(0, "");
            for (int iC2 = 0; iC2 < dtD.Rows.Count; iC2++)
            {
                dicD.Add(int.Parse(dtD.Rows[iC2]["DistrictID"].ToString()), dtD.Rows[iC2]["DistrictName"].ToString());
            }
            cmbCountry.ItemsSource = dicD;
            cmbCountry.DisplayMemberPath = "Value";
            cmbCountry.SelectedValuePath = "Key";
            cmbCountry.SelectedIndex = 0;
        }

        private void cmbCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            getFarmFromArea();
        }

        private void getFarmFromArea()
        {
            DataTable dt = null;
            // Starts from all of the user's farms. Each filter below matches the selected entry's
            // display name against the province, city or country column in turn.
            var en = from c in App.dt_CurrentUserAllPigFarm.AsEnumerable()
                     select c;

            if (cmbProvince.SelectedIndex > 0 && en.Count() != 0)
            {
                KeyValuePair<int, string> keySel = (KeyValuePair<int, string>)cmbProvince.SelectedItem;
                dt = en.CopyToDataTable();
                en = dt.AsEnumerable().Where(c => c.Field<string>("province") == keySel.Value);
                // CopyToDataTable throws on an empty sequence, so dt only takes non-empty results.
                // After a filter that matches nothing, dt keeps the previous level's rows while en
                // stays empty.
                if (en.Count() != 0)
                {
                    dt = en.CopyToDataTable();
                }
            }
            if (cmbCity.SelectedIndex > 0 && dt != null && dt.Rows.Count != 0)
            {
                KeyValuePair<int, string> keySel = (KeyValuePair<int, string>)cmbCity.SelectedItem;
                en = dt.AsEnumerable().Where(c => c.Field<string>("city") == keySel.Value);
                if (en.Count() != 0)
                {
                    dt = en.CopyToDataTable();
                }
            }
            if (cmbCountry.SelectedIndex > 0 && dt != null && dt.Rows.Count != 0)
            {
                KeyValuePair<int, string> keySel = (KeyValuePair<int, string>)cmbCountry.SelectedItem;
                en = dt.AsEnumerable().Where(c => c.Field<string>("country") == keySel.Value);
                if (en.Count() != 0)
                {
                    dt = en.CopyToDataTable();
                }
            }
            // The source list is built from en, the result of the last filter that ran.
            // ToDictionary throws if two rows share a farmCode.
            var dicQueried = en.Select(c => new { farmCode = c.Field<string>("farmCode"), farmName = c.Field<string>("farmName") }).ToDictionary(k => k.farmCode, v => v.farmName);
            lstSource.ItemsSource = dicQueried;
            lstSource.DisplayMemberPath = "Value";
            lstSource.SelectedValuePath = "Key";
            // Any area change discards the current target choices and the displayed farm names.
            lstTarget.ItemsSource = new Dictionary<string, string>();
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            txtFarmName.Text = "";
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is exported when the grid has no source or an empty table.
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

            // Export is queued through App's export delegate. The two index lists are passed
            // through unchanged to that handler, which defines their meaning.
            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, dgFind, "集团分析：活跃用户分析-登录次数", new List<int> { 1, 2, }, new List<int> { 4, });
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbCurrent = sender as CheckBox;
            // Finds the row that contains the clicked checkbox, then uses its item's position as
            // the grid row index.
            DataGridRow dgRow = dgFind.ContainerFromElement(cbCurrent) as DataGridRow;
            int rowIndex = dgFind.Items.IndexOf(dgRow.Item);
            Method.CtrlsOper ctrlsOper = new Method.CtrlsOper();
            // Column 2 shows column 4's text when the box is checked and column 3's text when it
            // is not.
            string farmName = ctrlsOper.GetDataGridCellText(dgFind, rowIndex, 3);
            string hq = ctrlsOper.GetDataGridCellText(dgFind, rowIndex, 4);

            if (cbCurrent.IsChecked.Value)
            {
                ctrlsOper.SetDataGridCellText(dgFind, rowIndex, 2, hq);
            }
            else
            {
                ctrlsOper.SetDataGridCellText(dgFind, rowIndex, 2, farmName);
            }
        }

        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            Method.CtrlsOper ctrlsOper = new Method.CtrlsOper();
            List<CheckBox> cbs = ctrlsOper.GetChildObjects<CheckBox>(dgFind, typeof(CheckBox));
            for (int i = 0; i < cbs.Count; i++)
            {
                // Setting IsChecked in code does not raise Click, so CheckBox_Click is called
                // directly to update column 2. Its e argument is unused, so null is acceptable.
                cbs[i].IsChecked = !cbs[i].IsChecked.Value;
                CheckBox_Click(cbs[i], null);
            }
        }

        private void dgFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Marking Delete as handled keeps the grid from removing rows.
                e.Handled = true;
            }
        }

        private void dpDateStart_Loaded(object sender, RoutedEventArgs e)
        {
            // Limits the calendar so earlier dates cannot be picked from it.
            dpDateStart.DisplayDateStart = dtStart;
        }

        private void dpDateStart_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Typed text can still produce an earlier date, so it is clamped back to the lower
            // bound.
            if (dpDateStart.SelectedDate.HasValue && dpDateStart.SelectedDate.Value < dtStart)
            {
                dpDateStart.SelectedDate = dtStart;
            }
        }

        private void spGraph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            if (sp.Children.Count > 0)
            {
                // Expects a Grid as the panel's first child whose first child is the chart, and
                // sizes the chart to fill the panel.
                Visifire.Charts.Chart chart = (sp.Children[0] as Grid).Children[0] as Visifire.Charts.Chart;

                chart.Width = spGraph.ActualWidth;
                chart.Height = spGraph.ActualHeight;
            }
        }
    }
}
