/*
 * Runs a WPF page where the user narrows the current user's pig farms by province, city and
 * district, moves farms into a selected list, and sends a production index query for those farms
 * and a date range over the TCP client. Replies come in through the Reivce methods, which queue
 * the matching handler on the page's dispatcher, and Select hands the message and the page to
 * C_ProductionIndex. The three area combo boxes and the two farm list boxes share state: every
 * area change rebuilds the source list from App.dt_CurrentUserAllPigFarm and empties the target
 * list. The result grid gets per-row hover coloring, 1-based row headers, read-only cells, Excel
 * export and check boxes that switch column 2 between the texts of columns 3 and 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using System.Collections.ObjectModel;

using DataModule;
using DataModule.Method;
using midaVo.Method;
using midaVo.Pages;
using midaVo.LargeDataAnalysis.Control;

namespace midaVo.LargeDataAnalysis.Pages
{
    /// <summary>
    /// PageProductionIndex.xaml 的交互逻辑
    /// </summary>
    public partial class PageProductionIndex : Page, InterNetMessage
    {
        /// <summary>
        /// Concrete delegate types let Dispatcher.BeginInvoke take the handler methods as Delegate
        /// objects together with the ClassMsg argument.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Created once in the constructor and reused by every Reivce call, so no new delegate is
        /// built per message.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Hold the Grid.Column and Grid.Row values read from the root Grid in Page_Loaded;
        /// btnSelFarm_Click uses them as the spans of the overlay and the farm dialog.
        /// </summary>
        private int clnCount;
        private int rowCount;
        public PageProductionIndex()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        public void ReivceSelect(ClassMsg cmRecv) {
            // BeginInvoke queues Select on the page's dispatcher, so it runs on the thread that
            // owns the controls, whatever thread calls this method.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public void ReivceInsert(ClassMsg cmRecv) {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        public void ReivceEdit(ClassMsg cmRecv) {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        public void ReivceDelete(ClassMsg cmRecv) {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv) {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        public void Select(ClassMsg cmRecv) {
            C_ProductionIndex cpi = new C_ProductionIndex();
            // The page itself is passed so C_ProductionIndex can reach its controls while handling
            // the reply.
            cpi.Select(this,cmRecv);
        }

        /// <summary>
        /// Insert, Edit, Delete and CheckRepeat have empty bodies, so messages routed to them
        /// change nothing on the page.
        /// </summary>
        public void Insert(ClassMsg cmRecv) {

        }

        public void Edit(ClassMsg cmRecv) {

        }

        public void Delete(ClassMsg cmRecv) {

        }

        public void CheckRepeat(ClassMsg cmRecv) {

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The combo boxes, farm lists and dates are set up only when App.addSourceToDic
            // returns true; window sizing and span reading below run in either case.
            if (App.addSourceToDic(this, false)) {
                Dictionary<int, string> dicProvince = new Dictionary<int, string>();
                // Key 0 with an empty name is a blank first entry, so SelectedIndex 0 means no
                // province filter in getFarmFromArea and cmbProvince_SelectionChanged.
                dicProvince.Add(0, "");
                for (int i = 0; i < App.dt_S_Province.Rows.Count; i++) {
                    // int.Parse throws if a ProvinceID is not numeric, and Add throws on a
                    // repeated ID.
                    dicProvince.Add(int.Parse(App.dt_S_Province.Rows[i]["ProvinceID"].ToString()),App.dt_S_Province.Rows[i]["ProvinceName"].ToString());
                }
                cmbProvince.ItemsSource = dicProvince;
                cmbProvince.DisplayMemberPath = "Value";
                cmbProvince.SelectedValuePath = "Key";
                // Fills the source list with all of the user's farms, since no province is
                // selected yet.
                getFarmFromArea();

                this.dpDateStart.SelectedDate = DateTime.Now;
                this.dpDateEnd.SelectedDate = DateTime.Now;              
            }

            CtrlsOper.MaxWindowLargeDataAnalysis(this);

            // Reads the attached Grid.Column and Grid.Row of the root Grid itself, not its number
            // of columns or rows.
            clnCount = Grid.GetColumn((Grid)this.Content);
            rowCount = Grid.GetRow((Grid)this.Content);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The target list always holds a Dictionary after getFarmFromArea or any of the move
            // buttons, so its count is the number of chosen farms.
            Dictionary<string, string> dicTgt = this.lstTarget.ItemsSource as Dictionary<string, string>;

            string farmInfo = "";
            // Checks run in order farm, start date, end date; the first failure shows its message
            // and nothing is sent.
            if (dicTgt.Count == 0)
            {
                MessageBox.Show("猪场不能为空！");
                return;
            }
            else if (this.dpDateStart.Text == "")
            {
                MessageBox.Show("开始日期不能为空！");
                return;
            }
            else if (this.dpDateEnd.Text == "")
            {
                MessageBox.Show("结束日期不能为空！");
                return;
            }
            #region 封装消息
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            // The target string names the server-side class that handles this request; the request
            // and the reply both carry the SelectData command.
            cmSend.target = "jnDataServer.Control.LargeDataAnalysis.C_ProductionIndex";

            Dictionary<string, string> dicValues = new Dictionary<string, string>();
            
            // Joins the chosen farm codes with commas and no trailing comma, e.g. keys "F01" and
            // "F02" give "F01,F02".
            for (int i = 0; i < dicTgt.Count; i++) {
                farmInfo += dicTgt.ElementAt(i).Key;
                if (i < dicTgt.Count - 1) {
                    farmInfo += ",";
                }
            }
            dicValues.Add("farmCode", farmInfo);//farmInfo
            // Dates go out as the DatePicker display text, not as DateTime values.
            dicValues.Add("dateStart", this.dpDateStart.Text);
            dicValues.Add("dateEnd", this.dpDateEnd.Text);

            cmSend.aryList.Add(dicValues);

            // The whole ClassMsg is serialized to bytes before sending; a send failure is only
            // shown to the user and the page stays as it was.
            byte[] bytes = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bytes, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// dgrPre is the row last painted with the hover color and scb is the brush that row had
        /// before, kept so it can be put back.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(dgFind);

            DataGridRow dgrCur = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, p);
            DataGridRow dgrTmp_1 = dgrCur;
            // The previous row is restored before the current one is read, so when the pointer
            // stays on the same row scb saves its real brush and not the hover brush.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgrCur != null)
            {
                scb = dgrCur.Background as SolidColorBrush;
                dgrCur.Background = new SolidColorBrush(App.MouseRowBackColor);
                // When the pointer is over no row, the last row is restored but dgrPre is kept, so
                // a later restore just sets the same brush again.
                dgrPre = dgrTmp_1;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            //禁止文本框输入，文本框不可输入
            DataGridCell dgc = (DataGridCell)sender;
            // Only cells whose content is a TextBox are affected; other cell contents stay as they
            // are.
            if (dgc.Content is TextBox)
            {
                ((TextBox)dgc.Content).IsReadOnly = true;
            }
        }

        private void btnSelFarm_Click(object sender, RoutedEventArgs e)
        {   
            // spBG is stretched over the spans read in Page_Loaded as a dark backdrop behind the
            // farm selection dialog.
            spBG.Background = Brushes.Black;            
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdSelFarmWindow, clnCount);
            Grid.SetRowSpan(bdSelFarmWindow, rowCount);
            bdSelFarmWindow.Visibility = Visibility.Visible;

            // Refreshes the available and selected counts each time the dialog opens.
            setTitle();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        public void finishEdit()
        {
            // Hides the dialog but keeps the chosen farms in lstTarget for btnFind_Click.
            spBG.Visibility = Visibility.Collapsed;
            bdSelFarmWindow.Visibility = Visibility.Collapsed;
        }

        private void btnSelFarmIn_Click(object sender, RoutedEventArgs e)
        {
            // With no selection nothing happens; otherwise every selected source item is moved in
            // one batch.
            if (lstSource.SelectedItem == null) return;
            Dictionary<string, string> dicR = null;
            Dictionary<string, string> dicSel = new Dictionary<string, string>();
            ObservableCollection<object> lstSel = lstSource.SelectedItems as ObservableCollection<object>;
            Dictionary<string, string> dicT = lstTarget.ItemsSource as Dictionary<string, string>;
            for (int i = 0; i < lstSel.Count; i++)
            {
                KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)lstSel.ElementAt(i);
                var lstC = from c in dicT where c.Key == kvpSel.Key select c;
                // One already-chosen farm aborts the whole batch before the target changes, so no
                // partial add happens.
                if(lstC.Count() > 0){
                    MessageBox.Show("不能添加重复的项!");
                    return;
                }
                dicSel.Add(kvpSel.Key, kvpSel.Value);
            }
            // Builds a new dictionary from the newly picked pairs followed by the existing ones;
            // the source list keeps its items, so its count does not drop.
            dicR = dicSel.Concat(dicT).ToDictionary(k => k.Key, v=> v.Value);
            lstTarget.ItemsSource = dicR;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setFarmNames();
            setTitle();
            // Clears the source selection so the same farms are not added again by a second click.
            lstSource.SelectedIndex = -1;
        }

        private void btnSelFarmOut_Click(object sender, RoutedEventArgs e)
        {
            // Removes only the single SelectedItem, even when several target items are selected.
            if (lstTarget.SelectedItem == null) return;
            KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)lstTarget.SelectedItem;
            Dictionary<string, string> dicSource = lstTarget.ItemsSource as Dictionary<string, string>;
            // The dictionary is changed in place, and a Dictionary raises no change notice, so the
            // ItemsSource is set to null and back to make the list redraw.
            dicSource.Remove(kvpSel.Key);

            lstTarget.ItemsSource = null;
            lstTarget.ItemsSource = dicSource;

            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setFarmNames();
            setTitle();
        }

        private void lstSource_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The click handlers do not read sender or e, so passing null is enough to reuse them
            // for double-click.
            btnSelFarmIn_Click(null, null);
        }

        private void lstTarget_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSelFarmOut_Click(null, null);
        }

        private void setFarmNames()
        {
            Dictionary<string, string> dic = lstTarget.ItemsSource as Dictionary<string, string>;
            // For two farms named A and B the text becomes the header with count 2, a line break,
            // then "A\tB\t".
            string farmNames = "已选择猪场(" + dic.Count.ToString() + "个):\r\n";
            for (int i = 0; i < dic.Count; i++) {
                farmNames += dic.ElementAt(i).Value + "\t";               
            }
            this.txtFarmName.Text = farmNames;
        }

        private void setTitle()
        {
            Dictionary<string, string> dicSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dicT = lstTarget.ItemsSource as Dictionary<string, string>;
            // The available count is the whole source list, which moving farms into the target
            // does not shrink.
            this.tbCanSel.Text = "可选择(" + dicSource.Count.ToString() + ")：";
            this.tbIsSel.Text = "已选择(" + dicT.Count.ToString() + ")：";
        }

        private void btnSelAllFarmIn_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> dicSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dicAll = new Dictionary<string, string>();
            // A union with a fresh empty dictionary copies every source pair, so the target gets
            // its own dictionary and later removals from it leave the source list untouched.
            dicAll = dicSource.Union(dicAll).ToDictionary(k => k.Key, v=> v.Value);
            lstTarget.ItemsSource = dicAll;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            setTitle();
            setFarmNames();
        }

        private void btnSelAllFarmOut_Click(object sender, RoutedEventArgs e)
        {
            // A fresh empty dictionary replaces the target, so setTitle and setFarmNames show
            // zero.
            lstTarget.ItemsSource = new Dictionary<string,string>();
            setTitle();
            setFarmNames();
        }

        private void cmbProvince_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is taken before the farm list is rebuilt; index 0 is the blank entry added
            // in Page_Loaded.
            int pSel = cmbProvince.SelectedIndex;
            // This first rebuild still sees the old city and district selections; assigning the
            // city source and index below can raise cmbCity_SelectionChanged, which filters again
            // with the new choices.
            getFarmFromArea();
            if (pSel == 0) {
                cmbCity.ItemsSource = null;
                cmbCountry.ItemsSource = null;
            }
            else{
                string prvId = Convert.ToString(cmbProvince.SelectedValue);
                // The province ID is quoted into a DataTable filter expression, e.g. ID 3 gives
                // ProvinceID='3'.
                DataRow[] drCity = App.dt_S_City.Select("ProvinceID='" + prvId + "'");
                // Clone copies only the columns, and ImportRow then copies the matching rows into
                // the new table.
                DataTable dtCity = App.dt_S_City.Clone();
                for (int i = 0; i < drCity.Length; i++)
                {
                    dtCity.ImportRow(drCity[i]);
                }
                Dictionary<int, string> dicCity = new Dictionary<int, string>();
                dicCity.Add(0, "");
                for (int i = 0; i < dtCity.Rows.Count; i++)
                {
                    dicCity.Add(int.Parse(dtCity.Rows[i]["CityID"].ToString()), dtCity.Rows[i]["CityName"].ToString());
                }
                cmbCity.ItemsSource = dicCity;
                cmbCity.DisplayMemberPath = "Value";
                cmbCity.SelectedValuePath = "Key";
                cmbCity.SelectedIndex = 0;
            }
        }

        private void cmbCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int cSel = cmbCity.SelectedIndex;
            getFarmFromArea();
            // Index -1 means the city box has no selected item, e.g. after its source was set to
            // null; then only the farm list is rebuilt.
            if (cSel == -1) {
            }
            else if (cSel == 0)
            {
                cmbCountry.ItemsSource = null;
            }
            else
            {
                KeyValuePair<int, string> keyCity = (KeyValuePair<int, string>)cmbCity.SelectedItem;
                string ctyId = keyCity.Key.ToString();
                // Looks up districts by the key of the selected city item, in the same quoted
                // filter form as the city lookup.
                DataRow[] drDistrict = App.dt_S_District.Select("CityID='" + ctyId + "'");
                DataTable dtDistrict = App.dt_S_District.Clone();
                for (int i = 0; i < drDistrict.Length; i++)
                {
                    dtDistrict.ImportRow(drDistrict[i]);
                }
                Dictionary<int, string> dicDistrict = new Dictionary<int, string>();
                dicDistrict.Add(0, "");
                for (int i = 0; i < dtDistrict.Rows.Count; i++)
                {
                    dicDistrict.Add(int.Parse(dtDistrict.Rows[i]["DistrictID"].ToString()), dtDistrict.Rows[i]["DistrictName"].ToString());
                }
                cmbCountry.ItemsSource = dicDistrict;
                cmbCountry.DisplayMemberPath = "Value";
                cmbCountry.SelectedValuePath = "Key";
                // Selecting the blank entry means no district filter; setting it can raise
                // cmbCountry_SelectionChanged and rebuild the farm list again.
                cmbCountry.SelectedIndex = 0;
            }
        }

        private void cmbCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            getFarmFromArea();
        }

        private void getFarmFromArea()
        {
            KeyValuePair<int, string> keySel;
            DataTable dtFarm = null;
            // Starts from all of the user's farms; when no province is selected this is the final
            // list.
            var lstFarm = from c in App.dt_CurrentUserAllPigFarm.AsEnumerable() select c;
            if (cmbProvince.SelectedIndex > 0 && lstFarm.Count() != 0)
            {
                keySel = (KeyValuePair<int, string>)cmbProvince.SelectedItem;
                dtFarm = lstFarm.CopyToDataTable<DataRow>();
                // Farms are matched on the displayed province name, not on its ID; the same holds
                // for city and district below.
                lstFarm = from c in dtFarm.AsEnumerable() where c.Field<string>("province") == keySel.Value select c;
                // A stage narrows dtFarm only when it matched rows, but lstFarm still holds that
                // stage's query, so a stage with no matches leaves the source list empty.
                if (lstFarm.Count() != 0)
                {
                    dtFarm = lstFarm.CopyToDataTable<DataRow>();
                }
            }
            // City and district filters run only after a province stage has produced a table, e.g.
            // province matches 5 farms, city matches 2, district blank, giving those 2 farms.
            if (cmbCity.SelectedIndex > 0 && dtFarm != null && dtFarm.Rows.Count != 0)
            {
                keySel = (KeyValuePair<int, string>)cmbCity.SelectedItem;
                lstFarm = from c in dtFarm.AsEnumerable() where c.Field<string>("city") == keySel.Value select c;
                if (lstFarm.Count() != 0)
                {
                    dtFarm = lstFarm.CopyToDataTable<DataRow>();
                }
            }
            if (cmbCountry.SelectedIndex > 0 && dtFarm != null && dtFarm.Rows.Count != 0)
            {
                keySel = (KeyValuePair<int, string>)cmbCountry.SelectedItem;
                lstFarm = from c in dtFarm.AsEnumerable() where c.Field<string>("country") == keySel.Value select c;
                if (lstFarm.Count() != 0)
                {
                    dtFarm = lstFarm.CopyToDataTable<DataRow>();
                }
            }

            // Uses the last built query; ToDictionary throws if two rows share a farmCode.
            Dictionary<string, string> dicFarmN = lstFarm.Select(c => new { farmCode = c.Field<string>("farmCode"), farmName = c.Field<string>("farmName") }).ToDictionary(k => k.farmCode, v => v.farmName);
            lstSource.ItemsSource = dicFarmN;
            lstSource.DisplayMemberPath = "Value";
            lstSource.SelectedValuePath = "Key";
            // Every area change empties the selected farms and their summary text, so choices made
            // under another area are dropped.
            lstTarget.ItemsSource = new Dictionary<string, string>();
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";
            this.txtFarmName.Text = "";

        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // A grid with no source or with a source table of zero rows stops with the same
            // message.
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
            // Queues App.mothedNPOIExportDataGrid on the application dispatcher with the table,
            // the grid, a sheet title and two lists of column numbers.
            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, dgFind, "集团分析：生产指标", new List<int> { 1, 2 }, new List<int> { 4 });
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            // Finds the row that contains the clicked check box and its index among the grid
            // items.
            DataGridRow dgr = dgFind.ContainerFromElement(chk) as DataGridRow;
            int r = dgFind.Items.IndexOf(dgr.Item);
            CtrlsOper ctrls = new CtrlsOper();
            String avgEvNum = ctrls.GetDataGridCellText(dgFind, r, 3);
            String actEvNum = ctrls.GetDataGridCellText(dgFind, r, 4);
            // Checked copies the text of column 4 into column 2, unchecked copies column 3, e.g.
            // 10.5 in column 3 and 11.2 in column 4 show 11.2 when checked.
            if (chk.IsChecked == true)
            {
                ctrls.SetDataGridCellText(dgFind, r, 2, actEvNum); 
            }
            else
            {
                ctrls.SetDataGridCellText(dgFind, r, 2, avgEvNum);
            }
        }

        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            CtrlsOper ctrls = new CtrlsOper();
            List<CheckBox> chks = ctrls.GetChildObjects<CheckBox>(dgFind, typeof(CheckBox));
            for (int i = 0; i < chks.Count; i++)
            {
                // Setting IsChecked in code raises no Click event, so CheckBox_Click is called
                // here; an undetermined box stays undetermined and gets the column 3 text.
                chks[i].IsChecked = !chks[i].IsChecked;
                this.CheckBox_Click(chks[i], null);
            }
        }
    }
}
