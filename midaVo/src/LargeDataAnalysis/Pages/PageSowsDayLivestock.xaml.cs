/*
 * A WPF page for querying daily sow stock: the user narrows the pig farms by province, city and
 * district, moves farms into a chosen list, picks a date and sends a select request over the app's
 * TCP client. The Reivce methods post incoming messages to the page's dispatcher, so Select runs
 * on the UI thread and hands the reply to C_SowsDayLivestock together with the page. Both farm
 * lists hold a Dictionary<string,string> that maps farm code to farm name. Every area change
 * rebuilds the source list and empties the chosen list. The results grid adds hover highlighting,
 * 1-based row numbers, per-row checkboxes that swap the text shown in one column, and export.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DataModule;
using DataModule.Method;
using midaVo.LargeDataAnalysis.Control;
using midaVo.Method;
using midaVo.Pages;

namespace midaVo.LargeDataAnalysis.Pages
{
    public partial class PageSowsDayLivestock : Page, InterNetMessage
    {
        #region 委托
        /// <summary>
        /// Each handler delegate wraps one instance method so that the matching Reivce method can
        /// pass it to Dispatcher.BeginInvoke.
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
        #endregion

        /// <summary>
        /// 实例化窗口时初始化
        /// </summary>
        public PageSowsDayLivestock()
        {
            InitializeComponent();

            // The Reivce methods post these fields, so the fields are set in the constructor
            // before any message can arrive.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region Implementation of InterNetMessage
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the call and returns at once; Select then runs later on the
            // page's dispatcher thread, where it may touch controls.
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
        //查找
        public void Select(ClassMsg cmRecv)
        {
            // A new C_SowsDayLivestock is created for each reply and is given this page and the
            // message.
            C_SowsDayLivestock controlfarmin = new C_SowsDayLivestock();
            controlfarmin.Select(this, cmRecv);
        }
        //添加
        public void Insert(ClassMsg cmRecv)
        {
        }
        //修改
        public void Edit(ClassMsg cmRecv)
        {
        }
        //删除
        public void Delete(ClassMsg cmRecv)
        {

        }
        //判断重复
        public void CheckRepeat(ClassMsg cmRecv)
        {
        }
        #endregion

        /// <summary>
        /// dgrPre is the row last highlighted by the mouse and scb is its background before
        /// highlighting, so the next move can restore it.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;


        /// <summary>
        /// Province, city and farm lists are filled only when App.addSourceToDic returns true; the
        /// layout lines after the if block run in either case.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                Dictionary<int, string> dic = new Dictionary<int, string>();
                // Key 0 with an empty name is the "no province" entry; the selection handlers
                // treat index 0 as "no filter" and clear the lower levels. An ID that fails
                // Int32.Parse, or a duplicate ID, throws here.
                dic.Add(0, "");
                for (int i = 0; i < App.dt_S_Province.Rows.Count; i++)
                {
                    dic.Add(Int32.Parse(App.dt_S_Province.Rows[i]["ProvinceID"].ToString()), App.dt_S_Province.Rows[i]["ProvinceName"].ToString());
                }
                cmbProvince.ItemsSource = dic;
                cmbProvince.DisplayMemberPath = "Value";
                cmbProvince.SelectedValuePath = "Key";

                // Fills lstSource with all of the user's farms, because no province is selected
                // yet, and clears lstTarget.
                getFarmFromArea();
                dpDate.SelectedDate = DateTime.Now;
            }
            midaVo.Method.CtrlsOper.MaxWindowLargeDataAnalysis(this);
            // These are the attached Grid.Column and Grid.Row values of the page's root Grid;
            // btnSelFarm_Click uses them as the span of the overlay and the picker.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        private int clnCount;
        private int rowCount;

        /// <summary>
        /// Validates that the chosen list is not empty and that the date is set, then sends one
        /// SelectData request whose payload has the comma-joined farm codes and the date as
        /// displayed.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> dic = lstTarget.ItemsSource as Dictionary<string, string>;
            string farms = "";
            if (dic.Count == 0)
            {
                MessageBox.Show("猪场不能为空！");
                return;
            }
            else if (dpDate.Text == "")
            {
                MessageBox.Show("日期不能为空！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.LargeDataAnalysis.C_SowsDayLivestock";
            Dictionary<string, string> dicDtp = new Dictionary<string, string>();
            for (int i = 0; i < dic.Count; i++)
            {
                // Codes are joined with commas and no trailing comma; for example, keys "A01" and
                // "B02" give "A01,B02".
                farms += dic.ElementAt(i).Key;
                if (i < dic.Count - 1)
                {
                    farms += ",";
                }
            }
            dicDtp.Add("farmCode", farms);
            dicDtp.Add("date", dpDate.Text);
            cmSend.aryList.Add(dicDtp);
            // The message is serialized to bytes before sending; an exception from Send is shown
            // to the user rather than thrown on.
            byte[] AryData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(AryData, true);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Restores the previous row's brush before highlighting the row under the cursor. Over
        /// blank space the old row is restored and no row is highlighted.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentPos = e.GetPosition(dgFind);
            //判断当前光标位置是否在空白处 
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, currentPos);
            DataGridRow newdgr = dgr;
            if (dgrPre != null)
                dgrPre.Background = scb;
            if (dgr != null)
            {
                // The original brush is saved before it is overwritten. A background that is not a
                // SolidColorBrush is saved as null, so restoring it sets Background to null.
                scb = newdgr.Background as SolidColorBrush;
                newdgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = newdgr;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Shows the 1-based position; the first row gets header 1. LoadingRow fires again when
            // a row container is reused, so headers follow the row's current index.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            // A TextBox inside a cell becomes read-only when the cell gains focus, so grid text
            // can be selected but not edited.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        #region 控件
        private void btnSelFarm_Click(object sender, RoutedEventArgs e)
        {
            // Shows the black backdrop and the farm picker stretched over clnCount columns and
            // rowCount rows, then refreshes the count captions.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, this.clnCount);
            Grid.SetRowSpan(spBG, this.rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdSelFarmWindow, this.clnCount);
            Grid.SetRowSpan(bdSelFarmWindow, this.rowCount);
            bdSelFarmWindow.Visibility = Visibility.Visible;
            setTitle();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        /// <summary>
        /// Hides the backdrop and the picker only; the chosen farms stay in lstTarget for
        /// btnFind_Click.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdSelFarmWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Adds every selected source farm to the chosen list. If any selected key is already
        /// chosen, a message is shown and nothing is added, not even the new keys.
        /// </summary>
        private void btnSelFarmIn_Click(object sender, RoutedEventArgs e)
        {
            if (lstSource.SelectedItem == null)
                return;
            Dictionary<string, string> dic = null;
            Dictionary<string, string> dicSelect = new Dictionary<string, string>();
            ObservableCollection<object> keys = lstSource.SelectedItems as ObservableCollection<object>;
            Dictionary<string, string> dicTarget = lstTarget.ItemsSource as Dictionary<string, string>;
            for (int i = 0; i < keys.Count; i++)
            {
                KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)keys.ElementAt(i);
                IEnumerable<KeyValuePair<string, string>> keysReference =
                    from c in dicTarget
                    where c.Key == kvpSel.Key
                    select c;
                if (keysReference.Count() > 0)
                {
                    MessageBox.Show("不能添加重复的项!");
                    return;
                }
                dicSelect.Add(kvpSel.Key, kvpSel.Value);
            }
            // The new entries come first. For example, target {B} plus selected {A} gives {A, B}.
            // Building a new dictionary also gives lstTarget a new ItemsSource, so the list
            // redraws.
            dic = dicSelect.Concat(dicTarget).ToDictionary(k => k.Key, v => v.Value);
            lstTarget.ItemsSource = dic;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setFarmNames();
            setTitle();
            // Clears the source selection so the same farms are not added again by a second click.
            lstSource.SelectedIndex = -1;
        }
        private void btnSelFarmOut_Click(object sender, RoutedEventArgs e)
        {
            if (lstTarget.SelectedItem == null)
                return;
            // Removes only the single SelectedItem, even when several items are selected.
            KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)lstTarget.SelectedItem;
            Dictionary<string, string> dic = lstTarget.ItemsSource as Dictionary<string, string>;
            dic.Remove(kvpSel.Key);
            // A Dictionary sends no change notifications, so the source is reset to null and set
            // again to make the ListBox redraw after the Remove.
            lstTarget.ItemsSource = null;
            lstTarget.ItemsSource = dic;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setFarmNames();
            setTitle();
        }
        private void lstSource_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click moves the selected farm in; the handler ignores its arguments, so
            // null is passed.
            btnSelFarmIn_Click(null, null);
        }
        private void lstTarget_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSelFarmOut_Click(null, null);
        }

        /// <summary>
        /// Builds the summary text; for two farms it gives "已选择猪场(2个):\r\n" followed by each name
        /// and a tab.
        /// </summary>
        private void setFarmNames()
        {
            Dictionary<string, string> dic = lstTarget.ItemsSource as Dictionary<string, string>;
            string farmNames = "已选择猪场(" + dic.Count.ToString() + "个):\r\n";
            for (int i = 0; i < dic.Count; i++)
            {
                farmNames += dic.ElementAt(i).Value + "\t";
            }
            txtFarmName.Text = farmNames;
        }
        /// <summary>
        /// Updates the two captions with the number of entries in each list.
        /// </summary>
        private void setTitle()
        {
            Dictionary<string, string> dicLeft = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dicRight = lstTarget.ItemsSource as Dictionary<string, string>;
            tbCanSel.Text = "可选择(" + dicLeft.Count.ToString() + ")：";
            tbIsSel.Text = "已选择(" + dicRight.Count.ToString() + ")：";
        }

        private void btnSelAllFarmIn_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> dicLeft = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Copies the source entries into a new dictionary so that a later Remove on lstTarget
            // does not change lstSource; the old chosen list is replaced rather than merged.
            dic = dic.Concat(dicLeft).ToDictionary(k => k.Key, v => v.Value);
            lstTarget.ItemsSource = dic;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setTitle();
            setFarmNames();
        }
        private void btnSelAllFarmOut_Click(object sender, RoutedEventArgs e)
        {
            // Empties the chosen list by giving it a new dictionary, so the old one is not
            // changed.
            lstTarget.ItemsSource = new Dictionary<string, string>();
            setTitle();
            setFarmNames();
        }
        #endregion

        #region 查询条件
        /// <summary>
        /// getFarmFromArea runs first, so any province change resets both farm lists. The blank
        /// entry clears the city and district boxes. Clearing them raises their own
        /// SelectionChanged with index -1.
        /// </summary>
        private void cmbProvince_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int idx = cmbProvince.SelectedIndex;
            getFarmFromArea();
            if (idx == 0)
            {
                cmbCity.ItemsSource = null;
                cmbCountry.ItemsSource = null;
                return;
            }
            string ProvinceID = Convert.ToString(cmbProvince.SelectedValue);
            // Cities are taken by ProvinceID with a DataTable.Select filter; Clone copies only the
            // schema and ImportRow copies each matching row into it.
            DataRow[] drc = App.dt_S_City.Select("ProvinceID='" + ProvinceID + "'");
            DataTable dtc = App.dt_S_City.Clone();
            for (int i = 0; i < drc.Length; i++)
            {
                dtc.ImportRow(drc[i]);
            }
            Dictionary<int, string> dic = new Dictionary<int, string>();
            dic.Add(0, "");
            for (int i = 0; i < dtc.Rows.Count; i++)
            {
                dic.Add(Int32.Parse(dtc.Rows[i]["CityID"].ToString()), dtc.Rows[i]["CityName"].ToString());
            }
            cmbCity.ItemsSource = dic;
            cmbCity.DisplayMemberPath = "Value";
            cmbCity.SelectedValuePath = "Key";
            // Selecting the blank city raises cmbCity_SelectionChanged, which rebuilds the farm
            // lists again and clears the district box.
            cmbCity.SelectedIndex = 0;
        }
        private void cmbCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int idx = cmbCity.SelectedIndex;
            getFarmFromArea();
            // Index -1 appears when the city ItemsSource is set to null by a province change, so
            // there are no districts to load.
            if (idx == -1)
                return;
            if (idx == 0)
            {
                cmbCountry.ItemsSource = null;
                return;
            }
            KeyValuePair<int, string> kvpSel = (KeyValuePair<int, string>)cmbCity.SelectedItem;
            string CityID = kvpSel.Key.ToString();

            DataRow[] drd = App.dt_S_District.Select("CityID='" + CityID + "'");
            DataTable dtd = App.dt_S_District.Clone();
            for (int i = 0; i < drd.Length; i++)
            {
                dtd.ImportRow(drd[i]);
            }
            Dictionary<int, string> dic = new Dictionary<int, string>();
            dic.Add(0, "");
            for (int i = 0; i < dtd.Rows.Count; i++)
            {
                dic.Add(Int32.Parse(dtd.Rows[i]["DistrictID"].ToString()), dtd.Rows[i]["DistrictName"].ToString());
            }
            cmbCountry.ItemsSource = dic;
            cmbCountry.DisplayMemberPath = "Value";
            cmbCountry.SelectedValuePath = "Key";
            cmbCountry.SelectedIndex = 0;
        }
        private void cmbCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            getFarmFromArea();
        }

        /// <summary>
        /// Narrows the current user's farms by the province, city and district names shown in the
        /// boxes. A level is applied only when its box is past the blank entry and the previous
        /// table has rows.
        /// </summary>
        private void getFarmFromArea()
        {
            var query = from c in App.dt_CurrentUserAllPigFarm.AsEnumerable()
                        select c;
            KeyValuePair<int, string> kvpSel;
            DataTable temp = null;
            // Matching uses the display name (kvpSel.Value) against the "province" text column,
            // not the numeric ID.
            if (cmbProvince.SelectedIndex > 0 && query.Count() != 0)
            {
                kvpSel = (KeyValuePair<int, string>)cmbProvince.SelectedItem;
                temp = query.CopyToDataTable();
                query = from c in temp.AsEnumerable()
                        where c.Field<string>("province") == kvpSel.Value
                        select c;
                // temp is replaced only when the filter matches something. The source list is
                // built from query, so when the last applied level matches nothing, the source
                // list is empty.
                if (query.Count() != 0)
                {
                    temp = query.CopyToDataTable();
                }
            }
            if (cmbCity.SelectedIndex > 0 && temp != null && temp.Rows.Count != 0)
            {
                kvpSel = (KeyValuePair<int, string>)cmbCity.SelectedItem;
                query = from c in temp.AsEnumerable()
                        where c.Field<string>("city") == kvpSel.Value
                        select c;
                if (query.Count() != 0)
                {
                    temp = query.CopyToDataTable();
                }
            }
            if (cmbCountry.SelectedIndex > 0 && temp != null && temp.Rows.Count != 0)
            {
                kvpSel = (KeyValuePair<int, string>)cmbCountry.SelectedItem;
                query = from c in temp.AsEnumerable()
                        where c.Field<string>("country") == kvpSel.Value
                        select c;
                if (query.Count() != 0)
                {
                    temp = query.CopyToDataTable();
                }
            }

            // Each farm code becomes a key; a farm code that appears twice makes ToDictionary
            // throw.
            Dictionary<string, string> dic = query.Select(c => new { farmCode = c.Field<string>("farmCode"), farmName = c.Field<string>("farmName") }).ToDictionary(k => k.farmCode, v => v.farmName);
            lstSource.ItemsSource = dic;
            lstSource.DisplayMemberPath = "Value";
            lstSource.SelectedValuePath = "Key";

            // Any area change drops the chosen farms and the summary text, so the chosen list only
            // ever holds farms from the current filter.
            lstTarget.ItemsSource = new Dictionary<string, string>();
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            txtFarmName.Text = "";
        }

        #endregion

        /// <summary>
        /// Finds the row that holds the clicked checkbox. Checked writes the text from cell index 4
        /// into cell index 2; unchecked writes the text from cell index 3 back. The event args are
        /// not read, so btnSwitch_Click can pass null.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            DataGridRow dgr = dgFind.ContainerFromElement(cb) as DataGridRow;
            int index = dgFind.Items.IndexOf(dgr.Item);
            CtrlsOper csOper = new CtrlsOper();
            string quantityText = csOper.GetDataGridCellText(dgFind, index, 3);
            string quantityTextInOne = csOper.GetDataGridCellText(dgFind, index, 4);
            if (cb.IsChecked.Value)
            {
                csOper.SetDataGridCellText(dgFind, index, 2, quantityTextInOne);
            }
            else
            {
                csOper.SetDataGridCellText(dgFind, index, 2, quantityText);
            }
        }

        /// <summary>
        /// Exports only when the grid has a DataView with at least one row; the export runs later
        /// through App.mothedNPOIExportDataGrid, with this title and the two index lists as given.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (dgFind.ItemsSource == null)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }
            DataTable dtSource = (dgFind.ItemsSource as DataView).Table;
            if (dtSource.Rows.Count == 0)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dtSource, dgFind, "集团分析：种猪日存栏", new List<int> { 1, 2 }, new List<int> { 4 });
        }

        /// <summary>
        /// Setting IsChecked from code does not raise Click, so each flipped checkbox is passed to
        /// CheckBox_Click by hand to update its row's cell.
        /// </summary>
        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            CtrlsOper csop = new CtrlsOper();
            List<CheckBox> cbs = csop.GetChildObjects<CheckBox>(dgFind, typeof(CheckBox));
            foreach (CheckBox cb in cbs)
            {
                cb.IsChecked = !cb.IsChecked.Value;
                CheckBox_Click(cb, null);
            }
        }
    }
}
