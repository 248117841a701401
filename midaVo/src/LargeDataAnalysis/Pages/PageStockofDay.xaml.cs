/*
 * Lets the user pick pig farms by province, city and district plus a date, sends a select request
 * over TCP, and shows the reply in a grid with row highlighting, per-row checkbox switching and
 * export. Replies come in through the Reivce methods, which queue the matching handler on the
 * page's dispatcher; of those handlers only Select has a body, and it passes the page and message
 * to Control.C_StockofDay. getFarmFromArea rebuilds lstSource from the user's farms filtered by
 * the combo boxes and resets lstTarget to an empty dictionary. The move buttons transfer entries
 * between the two lists, then refresh the labels through setTitle and setFarmNames.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DataModule;

namespace midaVo.LargeDataAnalysis.Pages
{
    /// <summary>
    /// PageStockofDay.xaml 的交互逻辑
    /// </summary>
    public partial class PageStockofDay : Page, InterNetMessage
    {
        /// <summary>
        /// Each delegate wraps a handler so it can be handed to Dispatcher.BeginInvoke with the
        /// received message as its single argument.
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
        /// Read from the Grid.Column and Grid.Row attached values of the root content in
        /// Page_Loaded, then used as span counts for the selection overlay, so that overlay should
        /// only be opened after the page has loaded.
        /// </summary>
        int clnCount;
        int rowCount;

        public PageStockofDay()
        {
            InitializeComponent();

            // Bound once here so every Reivce call reuses the same delegate instances.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// BeginInvoke is asynchronous, so the caller returns at once and Select later runs on the
        /// thread that owns the page.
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

        public void Select(ClassMsg cmRecv)
        {
            // A new controller is made per reply and is given the page itself, so it works
            // directly on this page's controls.
            Control.C_StockofDay css = new Control.C_StockofDay();
            css.Select(this, cmRecv);
        }
        /// <summary>
        /// Insert, Edit, Delete and CheckRepeat have empty bodies, so replies of those kinds are
        /// queued and then do nothing.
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

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Province list, farm lists and date are set up only when App.addSourceToDic returns
            // true; maximizing and reading the spans run either way.
            if (App.addSourceToDic(this, false))
            {
                Dictionary<int, string> dicData = new Dictionary<int, string>();
                // Key 0 with an empty name is a blank first entry; the selection handlers and
                // getFarmFromArea treat index 0 as no filter. Dictionary.Add throws if a
                // ProvinceID repeats or equals 0.
                dicData.Add(0, "");
                for (int i = 0; i < App.dt_S_Province.Rows.Count; i++)
                {
                    dicData.Add(int.Parse(App.dt_S_Province.Rows[i]["ProvinceID"].ToString()), App.dt_S_Province.Rows[i]["ProvinceName"].ToString());
                }
                cmbProvince.ItemsSource = dicData;
                cmbProvince.DisplayMemberPath = "Value";
                cmbProvince.SelectedValuePath = "Key";

                // With no province chosen yet, this lists every farm of the current user in
                // lstSource and leaves lstTarget empty.
                getFarmFromArea();

                // btnFind_Click sends dpDate.Text, so the date reaches the server in the picker's
                // display format.
                dpDate.SelectedDate = DateTime.Now;
            }
            midaVo.Method.CtrlsOper.MaxWindowLargeDataAnalysis(this);

            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The selection methods always assign a Dictionary<string,string> keyed by farm code
            // to lstTarget, so this cast yields the chosen farms.
            Dictionary<string, string> dictSel = lstTarget.ItemsSource as Dictionary<string, string>;
            string farmCode = "";

            if (dictSel.Count == 0)
            {
                MessageBox.Show("猪场不能为空！");
                return;
            }

            if (dpDate.Text == "")
            {
                MessageBox.Show("日期不能为空！");
                return;
            }

            // The request names this page's class as source and a server-side controller as
            // target, and asks for the result message not to be shown.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.LargeDataAnalysis.C_StockofDay";
            Dictionary<string, string> dictTemp = new Dictionary<string, string>();

            // Keys are joined with commas and the separator is added only before the last key,
            // e.g. F01, F02, F03 give "F01,F02,F03".
            for (int i = 0; i < dictSel.Count; i++)
            {
                farmCode += dictSel.ElementAt(i).Key;

                if (i < dictSel.Count - 1)
                {
                    farmCode += ",";
                }
            }
            dictTemp.Add("farmCode", farmCode);
            dictTemp.Add("date", dpDate.Text);
            // One dictionary in aryList carries both parameters, farmCode and date.
            cmSend.aryList.Add(dictTemp);

            // The message is serialized to bytes before sending; any exception thrown by Send is
            // shown in a message box instead of propagating.
            byte[] btTemp = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(btTemp, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Remember the last highlighted row and its original brush so the next mouse move can
        /// restore it.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;

        private void dgFind_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point point = e.GetPosition(dgFind);
            DataGridRow dgr = midaVo.Pages.TreeHelper.FindPointProperty<DataGridRow>(dgFind, point) as DataGridRow;
            DataGridRow dgrNow = dgr;

            // Trace: a row with brush W is hovered, so scb becomes W and the row turns to the
            // hover color; moving to another row with brush W2 first restores W, then saves W2 and
            // highlights the new row.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                scb = dgrNow.Background as SolidColorBrush;
                dgrNow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrNow;
            }
        }

        private void dgFind_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is headed 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;

            // Text boxes inside cells become read-only on focus, so a cell can take focus but its
            // text cannot be typed over.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        private void btnSelFarm_Click(object sender, RoutedEventArgs e)
        {
            // The black backdrop and the farm selection window are stretched across clnCount
            // columns and rowCount rows, then shown; setTitle refreshes the two counts.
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

        /// <summary>
        /// Only hides the overlay; both lists and the chosen farms stay as they are.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdSelFarmWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Moves the items selected in lstSource into lstTarget; if any of them is already in
        /// lstTarget, a message is shown and nothing is added, not even the other selected items.
        /// </summary>
        private void btnSelFarmIn_Click(object sender, RoutedEventArgs e)
        {
            if (lstSource.SelectedItem == null)
            {
                return;
            }

            Dictionary<string, string> dictTemp = null;
            Dictionary<string, string> dictSelTemp = new Dictionary<string, string>();
            // Relies on SelectedItems being an ObservableCollection<object> holding
            // KeyValuePair<string,string> entries from the source dictionary.
            ObservableCollection<object> ocSeled = lstSource.SelectedItems as ObservableCollection<object>;
            Dictionary<string, string> dictSource = lstTarget.ItemsSource as Dictionary<string, string>;

            for (int i = 0; i < ocSeled.Count; i++)
            {
                KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)ocSeled.ElementAt(i);
                var selItem = dictSource.Where(c =>
                    {
                        KeyValuePair<string, string> kvp = c;

                        return kvp.Key == kvpSel.Key;
                    }
                );

                if (selItem.Count() > 0)
                {
                    MessageBox.Show("不能添加重复的项!");
                    return;
                }

                dictSelTemp.Add(kvpSel.Key, kvpSel.Value);
            }

            // New items go before the existing ones in a new dictionary, e.g. target {F03} plus
            // selected F01, F02 gives F01, F02, F03.
            dictTemp = dictSelTemp.Concat(dictSource).ToDictionary(k => k.Key, v => v.Value);
            lstTarget.ItemsSource = dictTemp;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setFarmNames();
            setTitle();

            // Clearing the selection keeps the next click from adding the same items again, which
            // would hit the duplicate message.
            lstSource.SelectedIndex = -1;
        }

        private void btnSelFarmOut_Click(object sender, RoutedEventArgs e)
        {
            if (lstTarget.SelectedItem == null)
            {
                return;
            }

            // Only the single SelectedItem is removed, even when several items are selected.
            KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)lstTarget.SelectedItem;
            Dictionary<string, string> dictSource = lstTarget.ItemsSource as Dictionary<string, string>;

            dictSource.Remove(kvp.Key);
            // The entry is removed from the same dictionary instance, which raises no change
            // notification, so the source is set to null and back to make the list redraw.
            lstTarget.ItemsSource = null;
            lstTarget.ItemsSource = dictSource;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setFarmNames();
            setTitle();
        }

        private void lstSource_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicking reuses the button handlers; passing null is fine because they read
            // neither argument.
            btnSelFarmIn_Click(null, null);
        }

        private void lstTarget_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            btnSelFarmOut_Click(null, null);
        }

        private void setFarmNames()
        {
            Dictionary<string, string> dictTemp = lstTarget.ItemsSource as Dictionary<string, string>;
            // For two farms A and B the text is the count header, a line break, then "A\tB\t",
            // each name followed by a tab.
            string str = "已选择猪场(" + dictTemp.Count.ToString() + "个):\r\n";

            for (int i = 0; i < dictTemp.Count; i++)
            {
                str += dictTemp.ElementAt(i).Value + "\t";
            }

            txtFarmName.Text = str;
        }

        private void setTitle()
        {
            Dictionary<string, string> dictSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dictTarget = lstTarget.ItemsSource as Dictionary<string, string>;

            // Both lists must hold dictionaries here, or the Count calls fail.
            tbCanSel.Text = "可选择(" + dictSource.Count.ToString() + ")：";
            tbIsSel.Text = "已选择(" + dictTarget.Count.ToString() + ")：";
        }

        private void btnSelAllFarmIn_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> dictSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dictTemp = new Dictionary<string, string>();

            // Concatenating onto an empty dictionary copies lstSource's entries, so later removals
            // from lstTarget leave lstSource's dictionary intact.
            dictTemp = dictTemp.Concat(dictSource).ToDictionary(k => k.Key, v => v.Value);
            lstTarget.ItemsSource = dictTemp;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setTitle();
            setFarmNames();
        }

        private void btnSelAllFarmOut_Click(object sender, RoutedEventArgs e)
        {
            // A new empty dictionary clears the selection; the display and value paths set earlier
            // on lstTarget still apply.
            Dictionary<string, string> dictSource = new Dictionary<string, string>();

            lstTarget.ItemsSource = dictSource;
            setTitle();
            setFarmNames();
        }

        private void cmbProvince_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int index = cmbProvince.SelectedIndex;

            // The farm list is refiltered before the city list is rebuilt, and replacing the city
            // source and selecting index 0 can raise cmbCity_SelectionChanged, which filters again
            // with the new city state.
            getFarmFromArea();

            // The blank province entry clears both lower lists, so no city or district filter
            // remains.
            if (index == 0)
            {
                cmbCity.ItemsSource = null;
                cmbCountry.ItemsSource = null;
                return;
            }

            // Cities are looked up by the selected province's ID key.
            string strTemp = ((KeyValuePair<int, string>)cmbProvince.SelectedItem).Key.ToString();
            // Matching rows are copied into an empty clone of the city table, then turned into a
            // dictionary with the same blank key-0 entry first.
            DataRow[] dataRowAry = App.dt_S_City.Select("ProvinceID='" + strTemp + "'");
            DataTable dtTemp = App.dt_S_City.Clone();

            for (int i = 0; i < dataRowAry.Length; i++)
            {
                dtTemp.ImportRow(dataRowAry[i]);
            }

            Dictionary<int, string> dicData = new Dictionary<int, string>();
            dicData.Add(0, "");
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                dicData.Add(int.Parse(dtTemp.Rows[i]["CityID"].ToString()), dtTemp.Rows[i]["CityName"].ToString());
            }
            cmbCity.ItemsSource = dicData;
            cmbCity.DisplayMemberPath = "Value";
            cmbCity.SelectedValuePath = "Key";

            cmbCity.SelectedIndex = 0;
        }

        private void cmbCity_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int index = cmbCity.SelectedIndex;

            getFarmFromArea();

            // Index -1 appears while the city list is being replaced or cleared; the farms were
            // already refiltered above and the district list is left alone.
            if (index == -1)
            {
                return;
            }
            else if (index == 0)
            {
                cmbCountry.ItemsSource = null;
                return;
            }

            // Districts are looked up by the city's ID key, as cities are by the province's key.
            KeyValuePair<int, string> kvp = (KeyValuePair<int, string>)cmbCity.SelectedItem;
            string strTemp = kvp.Key.ToString();
            DataRow[] dataRowAry = App.dt_S_District.Select("CityID='" + strTemp + "'");
            DataTable dtTemp = App.dt_S_District.Clone();

            for (int i = 0; i < dataRowAry.Length; i++)
            {
                dtTemp.ImportRow(dataRowAry[i]);
            }

            Dictionary<int, string> dicData = new Dictionary<int, string>();
            dicData.Add(0, "");
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                dicData.Add(int.Parse(dtTemp.Rows[i]["DistrictID"].ToString()), dtTemp.Rows[i]["DistrictName"].ToString());
            }
            cmbCountry.ItemsSource = dicData;
            cmbCountry.DisplayMemberPath = "Value";
            cmbCountry.SelectedValuePath = "Key";

            cmbCountry.SelectedIndex = 0;
        }

        private void cmbCountry_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            getFarmFromArea();
        }

        /// <summary>
        /// Narrows the user's farms by province, then city, then district, matching the combo box
        /// names against the text columns province, city and country. Each call also resets
        /// lstTarget to an empty dictionary and clears txtFarmName, so changing any area combo
        /// discards the farms already chosen.
        /// </summary>
        private void getFarmFromArea()
        {
            KeyValuePair<int, string> kvp;
            DataTable dtTemp = null;
            EnumerableRowCollection<DataRow> dataRows = from c in App.dt_CurrentUserAllPigFarm.AsEnumerable() select c;

            // CopyToDataTable throws on an empty sequence, which is why every copy here is guarded
            // by a row count.
            if (cmbProvince.SelectedIndex > 0 && dataRows.Count() != 0)
            {
                kvp = (KeyValuePair<int, string>)cmbProvince.SelectedItem;
                dtTemp = dataRows.CopyToDataTable();
                // The query is deferred, so dataRows is re-evaluated by each later Count and by
                // the final ToDictionary.
                dataRows = from c in dtTemp.AsEnumerable() where c.Field<string>("province") == kvp.Value select c;
                if (dataRows.Count() != 0)
                {
                    dtTemp = dataRows.CopyToDataTable();
                }
            }

            if (cmbCity.SelectedIndex > 0 && dtTemp != null && dtTemp.Rows.Count != 0)
            {
                kvp = (KeyValuePair<int, string>)cmbCity.SelectedItem;
                dataRows = from c in dtTemp.AsEnumerable() where c.Field<string>("city") == kvp.Value select c;
                if (dataRows.Count() != 0)
                {
                    dtTemp = dataRows.CopyToDataTable();
                }
            }
            if (cmbCountry.SelectedIndex > 0 && dtTemp != null && dtTemp.Rows.Count != 0)
            {
                kvp = (KeyValuePair<int, string>)cmbCountry.SelectedItem;
                dataRows = from c in dtTemp.AsEnumerable() where c.Field<string>("country") == kvp.Value select c;
                if (dataRows.Count() != 0)
                {
                    dtTemp = dataRows.CopyToDataTable();
                }
            }

            // Builds the farm list from the last query, e.g. rows (F01, Farm A) and (F02, Farm B)
            // give {F01: Farm A, F02: Farm B}; ToDictionary throws if a farmCode repeats.
            Dictionary<string, string> dictSource = (from c in dataRows select new { farmCode = c.Field<string>("farmCode"), farmName = c.Field<string>("farmName") }).ToDictionary(k => k.farmCode, v => v.farmName);

            lstSource.ItemsSource = dictSource;
            lstSource.DisplayMemberPath = "Value";
            lstSource.SelectedValuePath = "Key";

            lstTarget.ItemsSource = new Dictionary<string, string>();
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            txtFarmName.Text = "";
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Finds the row holding the clicked checkbox, then writes the text of column 4 into
            // column 2 when checked and the text of column 3 when unchecked; the indexes 2, 3 and
            // 4 must stay in step with the grid's column layout.
            CheckBox cb = sender as CheckBox;
            DataGridRow dr = dgFind.ContainerFromElement(cb) as DataGridRow;
            int row = dgFind.Items.IndexOf(dr.Item);
            Method.CtrlsOper co = new Method.CtrlsOper();
            string strHeigh = co.GetDataGridCellText(dgFind, row, 3);
            string strLittle = co.GetDataGridCellText(dgFind, row, 4);

            if (cb.IsChecked.Value)
            {
                co.SetDataGridCellText(dgFind, row, 2, strLittle);
            }
            else
            {
                co.SetDataGridCellText(dgFind, row, 2, strHeigh);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (dgFind.ItemsSource == null)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }

            // The grid's DataView wraps a DataTable, and that table is what gets exported.
            DataTable dtTemp = (dgFind.ItemsSource as System.Data.DataView).Table;
            if (dtTemp.Rows.Count == 0)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }

            // The two integer lists and the title are passed with the table and grid to the export
            // delegate, which is queued on the application dispatcher rather than run here.
            List<int> listHide = new List<int>() { 1, 2 };
            List<int> listDate = new List<int>() { 4 };
            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dtTemp, dgFind, "集团分析：日存栏总览", listHide, listDate });
        }

        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            Method.CtrlsOper co = new Method.CtrlsOper();
            List<CheckBox> listCb = co.GetChildObjects<CheckBox>(dgFind, typeof(CheckBox));

            for (int i = 0; i < listCb.Count; i++)
            {
                // Setting IsChecked in code does not raise Click, so CheckBox_Click is called by
                // hand to update the row; it reads only the sender, so null event args are fine.
                listCb[i].IsChecked = !listCb[i].IsChecked.Value;
                CheckBox_Click(listCb[i], null);
            }
        }
    }
}
