/*
 * Lets the user choose pig farms by province, city and district, set a date range, and send a
 * SelectData request over the shared App.tcpClient; replies come back through the InterNetMessage
 * "Reivce" methods, which queue the matching handler on the page's dispatcher, and Select results
 * are handed to C_OnlineTimesLength to fill the page. The farm picker is an overlay with two
 * lists: lstSource holds farms from App.dt_CurrentUserAllPigFarm narrowed by the three combo
 * boxes, and lstTarget holds the chosen farms as a farm-code-to-name dictionary. Any change of
 * area rebuilds lstSource and empties lstTarget. Results in dgFind can be exported, and per-row
 * checkboxes swap column 2 between the texts of columns 3 and 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using midaVo.Method;
using System.Data;
using System.Collections.ObjectModel;
using midaVo.Pages;

namespace midaVo.LargeDataAnalysis.Pages.ActiveUserAnalysis
{
    public partial class PageOnlineTimesLength : Page, InterNetMessage
    {
        /// <summary>
        /// One delegate type per message kind; the fields hold instances so Dispatcher.BeginInvoke,
        /// which takes a Delegate plus arguments, can call the handlers later.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Binds every delegate field to its handler; the Reivce methods pass these fields to
        /// BeginInvoke, so they must be set before any message arrives.
        /// </summary>
        public PageOnlineTimesLength()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// Each Reivce method queues its handler asynchronously on this page's dispatcher, so
        /// controls are touched only on the UI thread whichever thread delivers the message; the
        /// caller returns before the handler runs.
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

        public void Select(ClassMsg cmRecv)
        {
            // A new C_OnlineTimesLength is created per reply and given both the page and the
            // message, so it can write the results into this page's controls.
            new Control.ActiveUserAnalysis.C_OnlineTimesLength().Select(this, cmRecv);
        }
        /// <summary>
        /// Insert, Edit, Delete and CheckRepeat messages are accepted and do nothing on this page.
        /// </summary>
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

        #region 函数
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The combos and dates are filled only when App.addSourceToDic returns true; the
            // window sizing and grid counts below run either way.
            if (App.addSourceToDic(this, false))
            {
                // Key 0 with an empty name sits at index 0 as the "no filter" entry;
                // getFarmFromArea and the SelectionChanged handlers treat index 0 (and -1) as no
                // area chosen. A repeated ProvinceID would make Dictionary.Add throw.
                Dictionary<int, string> d = new Dictionary<int, string>();
                d.Add(0, "");
                for (int i = 0;i< App.dt_S_Province.Rows.Count;i++)
                {
                    d.Add(int.Parse(App.dt_S_Province.Rows[i]["ProvinceID"].ToString()), App.dt_S_Province.Rows[i]["ProvinceName"].ToString());
                }
                cmbProvince.ItemsSource = d;
                cmbProvince.DisplayMemberPath = "Value";
                cmbProvince.SelectedValuePath = "Key";

                // No province is selected yet, so this fills lstSource with all of the user's
                // farms and an empty lstTarget.
                getFarmFromArea();

                dpDateStart.SelectedDate = DateTime.Now;
                dpDateEnd.SelectedDate = DateTime.Now;
            }

            CtrlsOper.MaxWindowLargeDataAnalysis(this);

            // These two values are later used as column and row spans when the farm picker overlay
            // is shown.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // lstTarget.ItemsSource is always replaced with a Dictionary by getFarmFromArea and
            // the picker buttons, so the cast gives the chosen farms.
            Dictionary<string, string> d = lstTarget.ItemsSource as Dictionary<string, string>;
            string farmCode = "";

            if (d.Count == 0)
            {
                MessageBox.Show("猪场不能为空！");
                return;
            }
            // The DatePicker Text is checked rather than SelectedDate, so a cleared text box stops
            // the query.
            if ((string)dpDateStart.Text == "")
            {
                MessageBox.Show("开始日期不能为空！");
                return;
            }                
            if ((string)dpDateEnd.Text == "")
            {
                MessageBox.Show("结束日期不能为空！");
                return;
            }                

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.isManualQuery = true;
            cm.source = GetType().Name;
            cm.target = string.Format("{0}.{1}.{2}.{3}","jnDataServer","Control", "LargeDataAnalysis.ActiveUserAnalysis","C_OnlineTimesLength");

            Dictionary<string, string> dicAry = new Dictionary<string, string>();

            // Joins the chosen farm codes with commas and no trailing comma; for keys "A1" and
            // "B2" the value is "A1,B2".
            for (int i = 0; i < d.Count; i++)
            {
                farmCode += d.ElementAt(i).Key;
                if (i < d.Count - 1)
                {
                    farmCode += ",";
                }
            }
            dicAry.Add("farmCode", farmCode);
            dicAry.Add("dateStart", dpDateStart.Text);
            dicAry.Add("dateEnd", dpDateEnd.Text);
            // All query parameters travel as one string dictionary in aryList; the dates are sent
            // as the pickers' display text.
            cm.aryList.Add(dicAry);

            // The message is serialized to bytes before sending; a failed Send only shows the
            // exception text, with no retry, and no reply will arrive for it.
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }            
        }

        #region dgFind
        /// <summary>
        /// 处理鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // Hover highlight: the previously highlighted row gets its saved brush back, then the
            // row under the pointer has its brush saved in scb and is painted with
            // App.MouseRowBackColor. When the pointer stays on one row, the restore happens first,
            // so scb again captures that row's own brush rather than the highlight.
            Point p = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);

            DataGridRow drw = dgr;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }

            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = drw;
            }
        }
        /// <summary>
        /// 增加序号列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is shown as 1; the number is set each time
            // a row container is loaded.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// 设置不可编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Text boxes shown while a cell is in edit mode are made read-only as soon as the cell
            // gets focus, so the grid displays data but cannot change it.
            DataGridCell cell = sender as DataGridCell;
            if (cell.Content is TextBox)
            {
                TextBox tb = cell.Content as TextBox;
                tb.IsReadOnly = true;
            }
        }
        #endregion
        #region 选择猪场
        private void btnSelFarm_Click(object sender, RoutedEventArgs e)
        {
            //显示背景灰化层
            spBG.Background = Brushes.Black;
            // The gray layer and the picker window both span clnCount columns and rowCount rows,
            // so they cover the page content recorded in Page_Loaded.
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
        /// <summary>
        /// Only hides the overlay; the lstTarget selection is kept and is what btnFind_Click sends.
        /// </summary>
        public void finishEdit()
        {
            //消息层隐藏
            spBG.Visibility = Visibility.Hidden;
            bdSelFarmWindow.Visibility = Visibility.Hidden;
        }
        private void btnSelFarmIn_Click(object sender, RoutedEventArgs e)
        {
            // Adds every selected source farm. If any of them is already chosen, a message is
            // shown and nothing is added, not even the farms that were not duplicates.
            if (lstSource.SelectedItem == null)
            {
                return;
            }

            Dictionary<string, string> dAdd = null;
            Dictionary<string, string> dNew = new Dictionary<string, string>();
            ObservableCollection<object> oc = lstSource.SelectedItems as ObservableCollection<object>;
            Dictionary<string, string> dSource = lstTarget.ItemsSource as Dictionary<string, string>;

            for (int i = 0; i < oc.Count; i++)
            {
                KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)oc.ElementAt(i);
                IEnumerable<KeyValuePair<string, string>> query = from c in dSource where c.Key == kvpSel.Key select c;
                if (query.Count() > 0)
                {
                    MessageBox.Show("不能添加重复的项!");
                    return;
                }
                dNew.Add(kvpSel.Key, kvpSel.Value);
            }

            // A new dictionary is built from the new farms followed by the existing ones and
            // assigned as a new ItemsSource, so the list box re-reads it; a plain Dictionary
            // raises no change notifications.
            dAdd = dNew.Concat(dSource).ToDictionary(k => k.Key, v => v.Value);

            lstTarget.ItemsSource = dAdd;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setFarmNames();
            setTitle();

            // Clearing the source selection keeps a second click or double-click from re-adding
            // the same farms, which would hit the duplicate check.
            lstSource.SelectedIndex = -1;
        }
        private void btnSelFarmOut_Click(object sender, RoutedEventArgs e)
        {
            if (lstTarget.SelectedItem == null)
            {
                return;
            }

            KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)lstTarget.SelectedItem;
            Dictionary<string, string> dSource = lstTarget.ItemsSource as Dictionary<string, string>;
            // Removes from the same dictionary instance, so ItemsSource is set to null and back to
            // force the list box to rebuild from the changed dictionary.
            dSource.Remove(kvpSel.Key);

            lstTarget.ItemsSource = null;
            lstTarget.ItemsSource = dSource;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setFarmNames();
            setTitle();
        }
        private void lstSource_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The button handlers do not read their arguments, so double-clicks reuse them with
            // null.
            btnSelFarmIn_Click(null, null);
        }
        private void lstTarget_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSelFarmOut_Click(null, null);
        }
        private void setFarmNames()
        {
            Dictionary<string, string> dSource = lstTarget.ItemsSource as Dictionary<string, string>;
            // With two farms named X and Y the text becomes "已选择猪场(2个):\r\n" followed by "X\tY\t",
            // each name ending with a tab.
            string sFarm = "已选择猪场(" + dSource.Count.ToString() + "个):\r\n";

            for (int i = 0; i < dSource.Count; i++)
            {
                sFarm += dSource.ElementAt(i).Value + "\t";
            }

            txtFarmName.Text = sFarm;

        }
        private void setTitle()
        {
            // Reads both lists' dictionaries to show their counts.
            Dictionary<string, string> dSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dTarget = lstTarget.ItemsSource as Dictionary<string, string>;
            tbCanSel.Text = "可选择(" + dSource.Count.ToString() + ")：";
            tbIsSel.Text = "已选择(" + dTarget.Count.ToString() + ")：";
        }
        private void btnSelAllFarmIn_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> dAdd = null;
            Dictionary<string, string> dSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dTarget = new Dictionary<string, string>();

            // Concatenating with an empty dictionary copies every farm currently in lstSource into
            // a new dictionary that replaces lstTarget, so earlier choices outside the current
            // area filter are dropped.
            dAdd = dSource.Concat(dTarget).ToDictionary(k => k.Key, v => v.Value);

            lstTarget.ItemsSource = dAdd;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setTitle();
            setFarmNames();
        }
        private void btnSelAllFarmOut_Click(object sender, RoutedEventArgs e)
        {
            // A new empty dictionary clears the chosen farms; lstSource is left unchanged.
            Dictionary<string, string> dSource = new Dictionary<string, string>();
            lstTarget.ItemsSource = dSource;

            setTitle();
            setFarmNames();
        }
        private void cmbProvince_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = cmbProvince.SelectedIndex;
            // Refilters with the city combo's old selection still in place. Replacing or clearing
            // the city list below changes cmbCity's selection, which raises
            // cmbCity_SelectionChanged and runs getFarmFromArea again with the updated combos.
            getFarmFromArea();

            if (index == 0)
            {
                cmbCity.ItemsSource = null;
                cmbCountry.ItemsSource = null;
            }
            else
            {
                string code = Convert.ToString(cmbProvince.SelectedValue);
                // The filter value comes from the integer key of the selected province, so the
                // expression holds only the digits of that ID.
                DataRow[] drs = App.dt_S_City.Select("ProvinceID='" + code + "'");
                // Clone copies only the schema; ImportRow then copies the matching rows into the
                // new table.
                DataTable dt = App.dt_S_City.Clone();
                for (int i = 0; i < drs.Length; i++)
                {
                    dt.ImportRow(drs[i]);
                }

                Dictionary<int, string> d = new Dictionary<int, string>();
                d.Add(0, "");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    d.Add(int.Parse(dt.Rows[i]["CityID"].ToString()), dt.Rows[i]["CityName"].ToString());
                }

                cmbCity.ItemsSource = d;
                cmbCity.DisplayMemberPath = "Value";
                cmbCity.SelectedValuePath = "Key";
                cmbCity.SelectedIndex = 0;
            }
        }
        private void cmbCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = cmbCity.SelectedIndex;
            getFarmFromArea();
            // Index -1 occurs while the city list is being replaced or cleared; the farm list has
            // already been refiltered, so nothing else is needed.
            if (index == -1)
            {
                return;
            }
            else if (index == 0)
            {
                cmbCountry.ItemsSource = null;
            }
            else
            {
                KeyValuePair<int, string> keySel = (KeyValuePair<int, string>)cmbCity.SelectedItem;
                string cityID = keySel.Key.ToString();

                // Districts are looked up by the selected city's integer key; the new district
                // list starts on the empty entry at index 0.
                DataRow[] drs = App.dt_S_District.Select("CityID='" + cityID + "'");
                DataTable dt = App.dt_S_District.Clone();
                for (int i = 0; i < drs.Length; i++)
                {
                    dt.ImportRow(drs[i]);
                }

                Dictionary<int, string> d = new Dictionary<int, string>();
                d.Add(0, "");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    d.Add(int.Parse(dt.Rows[i]["DistrictID"].ToString()), dt.Rows[i]["DistrictName"].ToString());
                }

                cmbCountry.ItemsSource = d;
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
        /// Narrows the farms in order: province, then city, then district, comparing the
        /// "province", "city" and "country" columns with the combo display names, not their IDs. A
        /// level replaces dtSource only when it matches rows, but query always holds the last
        /// filter's result, and the list is built from query. So a level that matches nothing
        /// leaves lstSource empty. With no province chosen, dtSource stays null, the city and
        /// district steps are skipped, and all farms are listed.
        /// </summary>
        private void getFarmFromArea()
        {
            KeyValuePair<int, string> keySel;

            DataTable dtSource = null;
            var query = from c in App.dt_CurrentUserAllPigFarm.AsEnumerable() select c;
            if (cmbProvince.SelectedIndex > 0)
            {
                if (query.Count() > 0)
                {
                    keySel = (KeyValuePair<int, string>)cmbProvince.SelectedItem;

                    // When the province filter matches nothing, dtSource still holds a copy of all
                    // farms, so a chosen city or district is then matched against every farm.
                    dtSource = query.CopyToDataTable<DataRow>();
                    query = from c in dtSource.AsEnumerable() where c.Field<string>("province") == keySel.Value select c;
                    if (query.Count() > 0)
                    {
                        dtSource = query.CopyToDataTable<DataRow>();
                    }
                }
            }

            if (cmbCity.SelectedIndex > 0)
            {
                if (dtSource != null && dtSource.Rows.Count > 0)
                {
                    keySel = (KeyValuePair<int, string>)cmbCity.SelectedItem;

                    query = from c in dtSource.AsEnumerable() where c.Field<string>("city") == keySel.Value select c;
                    if (query.Count() > 0)
                    {
                        dtSource = query.CopyToDataTable<DataRow>();
                    }
                }
            }

            if (cmbCountry.SelectedIndex > 0)
            {
                if (dtSource != null && dtSource.Rows.Count > 0)
                {
                    keySel = (KeyValuePair<int, string>)cmbCountry.SelectedItem;

                    query = from c in dtSource.AsEnumerable() where c.Field<string>("country") == keySel.Value select c;
                    if (query.Count() > 0)
                    {
                        dtSource = query.CopyToDataTable<DataRow>();
                    }
                }
            }

            //row source
            Dictionary<string, string> d = (from c in query select new { farmCode = c.Field<string>("farmCode"), farmName = c.Field<string>("farmName") }).ToDictionary(k => k.farmCode, v => v.farmName);
            // ToDictionary throws if two rows share a farmCode, so farm codes must be unique in
            // the filtered rows.
            lstSource.ItemsSource = d;
            lstSource.DisplayMemberPath = "Value";
            lstSource.SelectedValuePath = "Key";

            //row select targe
            lstTarget.ItemsSource = new Dictionary<string, string>();
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            txtFarmName.Text = "";
        }
        #endregion
        #region 导出
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (dgFind.ItemsSource == null)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }

            // Export needs the grid bound to a DataView; its underlying table, the grid, the sheet
            // title and two lists of column numbers go to App.mothedNPOIExportDataGrid, which is
            // queued on the application dispatcher.
            DataTable dt = (dgFind.ItemsSource as DataView).Table;
            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, dgFind, "集团分析：活跃用户分析-在线时长", new List<int> { 1, 2 }, new List<int> { 4 });
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            // Finds the row holding the clicked checkbox, then reads that row's texts in columns 3
            // and 4 by grid index.
            DataGridRow dgr = dgFind.ContainerFromElement(checkBox) as DataGridRow;

            int index = dgFind.Items.IndexOf(dgr.Item);

            CtrlsOper ctrls = new CtrlsOper();

            string sMonth = ctrls.GetDataGridCellText(dgFind, index, 3);
            string lMonth = ctrls.GetDataGridCellText(dgFind, index, 4);


            // Checked shows the column 4 text in column 2, unchecked shows the column 3 text; for
            // example, with "5" in column 3 and "9" in column 4, checking shows "9" and unchecking
            // shows "5" again.
            if ((bool)checkBox.IsChecked)
            {
                ctrls.SetDataGridCellText(dgFind, index, 2, lMonth);
            }
            else
            {
                ctrls.SetDataGridCellText(dgFind, index, 2, sMonth);
            }
        }

        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            // Flips each checkbox found in dgFind and applies the same column 2 update;
            // CheckBox_Click reads only its sender, so null event arguments are accepted.
            List<CheckBox> list = new CtrlsOper().GetChildObjects<CheckBox>(dgFind, typeof(CheckBox));
            for (int i = 0; i < list.Count; i++)
            {
                list[i].IsChecked = !(bool)list[i].IsChecked;
                CheckBox_Click(list[i], null);
            }
        }
        #endregion
        private void dgFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking the Delete key as handled keeps the grid from removing rows from the
            // keyboard.
            if (e.Key == Key.Delete)
            {
                e.Handled = true;
            }
        }

        private void dpDateStart_Loaded(object sender, RoutedEventArgs e)
        {
            // The calendar cannot display days before dtStart; the handler below also moves any
            // earlier selection, such as typed text, up to dtStart. Only the start date is limited
            // this way.
            dpDateStart.DisplayDateStart = dtStart;
        }

        private void dpDateStart_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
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
                // Expects the first child of spGraph to be a Grid whose first child is the chart;
                // that chart is resized to fill spGraph whenever the panel's size changes.
                Visifire.Charts.Chart lc = ((sp.Children[0] as Grid).Children[0] as Visifire.Charts.Chart);
                lc.Width = spGraph.ActualWidth;
                lc.Height = spGraph.ActualHeight;
            }
        }

        #endregion

        #region 定义变量
        /// <summary>
        /// Set in Page_Loaded and used as the overlay's column and row spans.
        /// </summary>
        private int clnCount;
        private int rowCount;

        /// <summary>
        /// Hover state for dgFind_MouseMove: the highlighted row and the brush it had before
        /// highlighting.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        /// <summary>
        /// Earliest date the start picker allows.
        /// </summary>
        private DateTime dtStart = new DateTime(2018, 8, 28);

        #endregion

    }
}
