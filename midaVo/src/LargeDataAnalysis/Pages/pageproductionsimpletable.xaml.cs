/*
 * Runs a WPF page where a user picks pig farms by province, city and district, then chooses a date
 * and a type, and sends a SelectData request for a production summary table through App.tcpClient.
 * Reply messages arrive through the Reivce methods, which queue the matching handler on the page's
 * dispatcher; of those handlers only Select does any work, passing the message and the page to
 * C_ProductionSimpleTable. The area combos cascade: each change rebuilds the city or district list
 * and calls getFarmFromArea, which refills the source farm list and empties the selected list. The
 * farms held in lstTarget.ItemsSource are what btnFind_Click sends. The result grid supports row
 * highlighting, a per-row checkbox that swaps the text of column 4, and export.
 */
using DataModule;
using midaVo.LargeDataAnalysis.Control;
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

namespace midaVo.LargeDataAnalysis.Pages
{
    /// <summary>
    /// PageProductionSimpleTable.xaml 的交互逻辑
    /// </summary>
    public partial class PageProductionSimpleTable : Page, InterNetMessage
    {
        #region 委托
        //Select   
        public delegate void HandlerSelect(ClassMsg cmRecv);
        /// <summary>
        /// Each mothed field wraps one handler so that the matching Reivce method can pass it to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect;

        //Insert   
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;

        //Edit
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;

        //Delete
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;

        //CheckRepeat
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        #endregion

        /// <summary>
        /// Set in Page_Loaded from the root Grid's attached Column value, and used as the column
        /// span that stretches the farm picker overlay.
        /// </summary>
        private int clnCount;
        /// <summary>
        /// Set in Page_Loaded from the root Grid's attached Row value, and used as the overlay's
        /// row span.
        /// </summary>
        private int rowCount;

        DataGridRow dgrPre = null; //记录行风格
        SolidColorBrush scb = null; //记录老行背景色

        public PageProductionSimpleTable()
        {
            InitializeComponent();

            // The delegates must exist before any Reivce call, because BeginInvoke is handed these
            // fields rather than the methods themselves.
            this.mothedSelect = new HandlerSelect(this.Select);
            this.mothedInsert = new HandlerInsert(this.Insert);
            this.mothedEdit = new HandlerEdit(this.Edit);
            this.mothedDelete = new HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }

        #region 接收服务器数据
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // Network callbacks may run off the UI thread, so the handler is queued on the page's
            // dispatcher, where it can touch controls. The caller returns without waiting for it.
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

        #region Select
        public void Select(ClassMsg cmRecv)
        {
            C_ProductionSimpleTable cc = new C_ProductionSimpleTable();
            // A new C_ProductionSimpleTable is created for each reply, and the page is passed in
            // so it can work on this page's controls.
            cc.Select(this, cmRecv);
        }
        #endregion

        #region Insert
        public void Insert(ClassMsg cmRecv)
        {

        }
        #endregion

        #region Edit
        public void Edit(ClassMsg cmRecv)
        {

        }
        #endregion

        #region Delete
        public void Delete(ClassMsg cmRecv)
        {

        }
        #endregion

        #region CheckRepeat
        public void CheckRepeat(ClassMsg cmRecv)
        {

        }
        #endregion

        #region 页面初始化
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The combos, farm lists and date are filled only when this call returns true. The
            // window maximizing and the span capture below still run when it returns false.
            if (App.addSourceToDic(this, false) == true)//加载页面资源并检测权限
            {
                //省份
                Dictionary<int, string> cmbProvinceSource = new Dictionary<int, string>();
                // Key 0 with a blank name is the "whole country" entry at index 0. The selection
                // handlers treat index 0 as "no filter". A ProvinceID of 0 in the table would
                // collide with this key, and Add would throw.
                cmbProvinceSource.Add(0, "");
                for (int i = 0; i < App.dt_S_Province.Rows.Count; i++)
                {
                    cmbProvinceSource.Add(int.Parse(App.dt_S_Province.Rows[i]["ProvinceID"].ToString()), App.dt_S_Province.Rows[i]["ProvinceName"].ToString());
                }

                cmbProvince.ItemsSource = cmbProvinceSource;
                cmbProvince.DisplayMemberPath = "Value";
                cmbProvince.SelectedValuePath = "Key";

                //猪场界面初始化
                getFarmFromArea();

                //日期
                dpDate.SelectedDate = DateTime.Now;
            }

            CtrlsOper.MaxWindowLargeDataAnalysis(this);

            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid);
        }
        #endregion

        #region btnFind_Click
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The request is built from the dictionary currently bound to lstTarget. The picker
            // handlers replace or mutate that dictionary, and getFarmFromArea resets it to empty.
            Dictionary<string, string> farms = (Dictionary<string, string>)(this.lstTarget.ItemsSource);
            string farmCodes = "";

            if (farms.Count == 0)
            {
                MessageBox.Show("猪场不能为空！");
                return;
            }

            if (this.dpDate.Text == "")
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
            cmSend.target = "jnDataServer.Control.LargeDataAnalysis.C_ProductionSimpleTable";

            Dictionary<string, string> farmCode = new Dictionary<string, string>();

            // Joins the farm codes with commas and no trailing comma. For example, keys A01 and
            // B02 give "A01,B02".
            for (int i = 0; i < farms.Count; i++)
            {
                farmCodes += farms.ElementAt(i).Key;

                if (i < farms.Count - 1)
                {
                    farmCodes += ",";
                }
            }

            farmCode.Add("farmCode", farmCodes);
            // The date is sent as the DatePicker's displayed text, so its format follows the
            // picker's display format. The type is the combo's index, which is "-1" when nothing
            // is selected.
            farmCode.Add("date", this.dpDate.Text);
            farmCode.Add("type", this.cmbType.SelectedIndex.ToString());

            cmSend.aryList.Add(farmCode);

            byte[] writeBuffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // Only a failure thrown by Send is shown here. The query result comes back as a
                // separate message.
                App.tcpClient.Send(writeBuffer, true);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        #endregion

        #region 转移背景
        //例子：https://social.msdn.microsoft.com/Forums/vstudio/en-US/75ef4862-5520-4fc3-97fa-a08c3a589fb0/wpf-toolkit-datagrid-ondblclick-problem

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            // Finds the row under the mouse by hit-testing the grid at the cursor position.
            Point currentPoint = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, currentPoint);
            DataGridRow dgrTmp = dgr;

            if (dgrPre != null)
            {
                // The previous row gets its saved brush back before anything else. If the mouse is
                // still on that same row, the saved brush is then re-read from the row's real
                // background, so the highlight colour never gets stored as the original.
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

        #region 鼠标选择 和 单元格不可编辑
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1, so the item at index 0 shows 1. LoadingRow also fires when
            // a recycled row is reused, which keeps the numbers current.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        //单元格不可编辑
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;

            // Cells are left in an editable template, but their TextBox is made read-only on
            // focus, so text can be selected but not changed.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }
        #endregion

        #region 指定猪场
        private void btnSelFarm_Click(object sender, RoutedEventArgs e)//指定猪场
        {
            // A black background panel and the picker border are both stretched over the page's
            // captured column and row spans, then shown, so the picker covers the page.
            this.spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(this.spBG, clnCount);
            Grid.SetRowSpan(this.spBG, rowCount);

            this.spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(this.bdSelFarmWindow, clnCount);
            Grid.SetRowSpan(this.bdSelFarmWindow, rowCount);

            this.bdSelFarmWindow.Visibility = Visibility.Visible;

            setTitle();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)//btnClose
        {
            this.finishEdit();
        }

        public void finishEdit()
        {
            // Hiding the overlay does not touch lstTarget, so the chosen farms stay in place for
            // btnFind_Click.
            this.spBG.Visibility = Visibility.Collapsed;
            this.bdSelFarmWindow.Visibility = Visibility.Collapsed;
        }

        private void btnSelFarmIn_Click(object sender, RoutedEventArgs e)
        {
            if (lstSource.SelectedItem == null)
            {
                return;
            }

            Dictionary<string, string> FarmCodeNameAll = null;

            Dictionary<string, string> FarmCodeNameSelIn = new Dictionary<string, string>();

            // This supports multi-select: every selected source entry is added in one pass.
            ObservableCollection<object> kvpSelSource = lstSource.SelectedItems as ObservableCollection<object>;

            Dictionary<string, string> FarmCodeNameSelOut = (Dictionary<string, string>)(lstTarget.ItemsSource);

            for (int i = 0; i < kvpSelSource.Count; i++)
            {
                KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)kvpSelSource.ElementAt(i);

                //判断重复项
                var tmp = from c in FarmCodeNameSelOut
                          where c.Key == kvpSel.Key
                          select c;

                // If any selected farm is already in the target, the whole add is cancelled with a
                // message and nothing is added, not even the entries checked before it.
                if (tmp.Count() > 0)
                {
                    MessageBox.Show("不能添加重复的项!");
                    return;
                }
                //生成新的List
                FarmCodeNameSelIn.Add(kvpSel.Key, kvpSel.Value);
            }

            // The new entries are concatenated with the existing ones into a fresh dictionary, so
            // the list control sees a new ItemsSource and redraws.
            FarmCodeNameAll = FarmCodeNameSelIn.Concat(FarmCodeNameSelOut).ToDictionary(k => k.Key, v => v.Value);

            this.lstTarget.ItemsSource = FarmCodeNameAll;
            this.lstTarget.DisplayMemberPath = "Value";
            this.lstTarget.SelectedValuePath = "Key";

            setFarmNames();
            setTitle();
            // Clears the source selection so the same entries are not added again by a repeated
            // click.
            this.lstSource.SelectedIndex = -1;
        }

        private void btnSelFarmOut_Click(object sender, RoutedEventArgs e)
        {
            if (lstTarget.SelectedItem == null)
            {
                return;
            }

            // Only the single SelectedItem is removed, even if several items are selected.
            KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)lstTarget.SelectedItem;

            Dictionary<string, string> FarmCodeNameSelOut = (Dictionary<string, string>)(lstTarget.ItemsSource);

            FarmCodeNameSelOut.Remove(kvpSel.Key);

            // The dictionary is changed in place and raises no change notification, so ItemsSource
            // is cleared and set again to make the ListBox redraw.
            lstTarget.ItemsSource = null;
            lstTarget.ItemsSource = FarmCodeNameSelOut;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setFarmNames();
            setTitle();
        }

        private void lstSource_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Both click handlers ignore their arguments, so a double-click can reuse them with
            // null.
            btnSelFarmIn_Click(null, null);
        }

        private void lstTarget_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSelFarmOut_Click(null, null);
        }

        private void setFarmNames()
        {
            Dictionary<string, string> farmNames = (Dictionary<string, string>)(this.lstTarget.ItemsSource);

            // Builds a header with the count, then each farm name followed by a tab. For example,
            // two farms give the header, a line break, and "name1\tname2\t".
            string farmNamesString = "已选择猪场(" + farmNames.Count.ToString() + "个):\r\n";

            for (int i = 0; i < farmNames.Count; i++)
            {
                farmNamesString += farmNames.ElementAt(i).Value + "\t";
            }

            txtFarmName.Text = farmNamesString;
        }

        private void setTitle()
        {
            // Both lists must already have a dictionary bound, which getFarmFromArea guarantees
            // once the page has loaded.
            Dictionary<string, string> FarmCodeNameAll = (Dictionary<string, string>)(this.lstSource.ItemsSource);
            Dictionary<string, string> FarmCodeNameSelOut = (Dictionary<string, string>)(lstTarget.ItemsSource);

            tbCanSel.Text = "可选择(" + FarmCodeNameAll.Count.ToString() + ")：";
            tbIsSel.Text = "已选择(" + FarmCodeNameSelOut.Count.ToString() + ")：";
        }


        private void btnSelAllFarmIn_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> FarmCodeNameAll = (Dictionary<string, string>)(this.lstSource.ItemsSource);
            Dictionary<string, string> FarmCodeNameSelIn = new Dictionary<string, string>();

            // Copies all source entries into a new dictionary. Later removals from the target
            // therefore leave lstSource's dictionary untouched.
            FarmCodeNameSelIn = FarmCodeNameSelIn.Concat(FarmCodeNameAll).ToDictionary(k => k.Key, v => v.Value);

            this.lstTarget.ItemsSource = FarmCodeNameSelIn;
            this.lstTarget.DisplayMemberPath = "Value";
            this.lstTarget.SelectedValuePath = "Key";

            setTitle();
            setFarmNames();
        }

        private void btnSelAllFarmOut_Click(object sender, RoutedEventArgs e)
        {
            this.lstTarget.ItemsSource = new Dictionary<string, string>();

            setTitle();
            setFarmNames();
        }

        private void cmbProvince_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int indexSel = cmbProvince.SelectedIndex;

            getFarmFromArea();

            // Index 0 is the blank province entry. The lower combos are emptied, and
            // getFarmFromArea has already returned to the unfiltered farm list.
            if (indexSel == 0)//全省
            {
                cmbCity.ItemsSource = null;
                cmbCountry.ItemsSource = null;

                return;
            }

            string key = Convert.ToString(cmbProvince.SelectedValue);
            // City rows are found by matching ProvinceID as text, and the matches are copied into
            // a clone of the table's schema before being loaded into the combo.
            DataRow[] drs = App.dt_S_City.Select("ProvinceID='" + key + "'");
            DataTable dtTmp = App.dt_S_City.Clone();

            for (int i = 0; i < drs.Length; i++)
            {
                dtTmp.ImportRow(drs[i]);
            }

            Dictionary<int, string> cmbCitySource = new Dictionary<int, string>();
            cmbCitySource.Add(0, "");
            for (int i = 0; i < dtTmp.Rows.Count; i++)
            {
                cmbCitySource.Add(int.Parse(dtTmp.Rows[i]["CityID"].ToString()), dtTmp.Rows[i]["CityName"].ToString());
            }

            cmbCity.ItemsSource = cmbCitySource;
            cmbCity.DisplayMemberPath = "Value";
            cmbCity.SelectedValuePath = "Key";
            // Selecting the blank city entry raises cmbCity_SelectionChanged, which clears the
            // district combo and filters the farms again.
            cmbCity.SelectedIndex = 0;
        }

        private void cmbCity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int indexSel = cmbCity.SelectedIndex;

            getFarmFromArea();

            // Clearing cmbCity.ItemsSource from the province handler drops the selection to -1 and
            // can raise this handler. No city item exists to read in that case.
            if (indexSel == -1)
            {
                return;
            }

            if (indexSel == 0)//全市
            {
                cmbCountry.ItemsSource = null;
                return;
            }

            // The selected item is the KeyValuePair from the city dictionary, so its Key is the
            // CityID.
            KeyValuePair<int, string> kvpSel = (KeyValuePair<int, string>)cmbCity.SelectedItem;

            string key = kvpSel.Key.ToString();
            
            
            DataRow[] drs = App.dt_S_District.Select("CityID='" + key + "'");
            DataTable dtTmp = App.dt_S_District.Clone();

            for (int i = 0; i < drs.Length; i++)
            {
                dtTmp.ImportRow(drs[i]);
            }

            Dictionary<int, string> cmbCountrySource = new Dictionary<int, string>();

            cmbCountrySource.Add(0, "");
            for (int i = 0; i < dtTmp.Rows.Count; i++)
            {
                cmbCountrySource.Add(int.Parse(dtTmp.Rows[i]["DistrictID"].ToString()), dtTmp.Rows[i]["DistrictName"].ToString());
            }

            cmbCountry.ItemsSource = cmbCountrySource;
            cmbCountry.DisplayMemberPath = "Value";
            cmbCountry.SelectedValuePath = "Key";
            cmbCountry.SelectedIndex = 0;
        }

        private void cmbCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            getFarmFromArea();
        }

        /// <summary>
        /// Filters farms by province, then city, then district, matching on the selected names
        /// rather than IDs. Each level runs only when its combo index is above 0 and the previous
        /// table still has rows.
        /// </summary>
        private void getFarmFromArea()
        {
            KeyValuePair<int, string> keySel;
            DataTable dtTmp = null;

            var q = from c in App.dt_CurrentUserAllPigFarm.AsEnumerable()
                    select c;

            if (cmbProvince.SelectedIndex > 0 && q.Count() > 0)
            {
                keySel = (KeyValuePair<int, string>)cmbProvince.SelectedItem;
                // CopyToDataTable throws on an empty sequence, which is why every copy is guarded
                // by a Count check.
                dtTmp = q.CopyToDataTable();

                q = from c in dtTmp.AsEnumerable()
                    where c.Field<string>("province") == keySel.Value
                    select c;

                // When a filter matches nothing, dtTmp keeps the previous level's rows, but q
                // stays empty. The list built below then shows no farms.
                if (q.Count() > 0)
                {
                    dtTmp = q.CopyToDataTable();
                }
            }

            if (cmbCity.SelectedIndex > 0 && dtTmp != null && dtTmp.Rows.Count > 0)
            {
                keySel = (KeyValuePair<int, string>)cmbCity.SelectedItem;

                q = from p in dtTmp.AsEnumerable()
                    where p.Field<string>("city") == keySel.Value
                    select p;

                if (q.Count() > 0)
                {
                    dtTmp = q.CopyToDataTable();
                }
            }

            if (cmbCountry.SelectedIndex > 0 && dtTmp != null && dtTmp.Rows.Count > 0)
            {
                keySel = (KeyValuePair<int, string>)cmbCountry.SelectedItem;

                q = from o in dtTmp.AsEnumerable()
                    where o.Field<string>("country") == keySel.Value
                    select o;

                if (q.Count() > 0)
                {
                    dtTmp = q.CopyToDataTable();
                }
            }

            // The list is built from q, the last query run, not from dtTmp. ToDictionary throws if
            // two rows share a farmCode.
            var FarmCodeNameAll = q.Select(c => new { farmCode = c.Field<string>("farmCode"), farmName = c.Field<string>("farmName") }).ToDictionary(k => k.farmCode, v => v.farmName);

            lstSource.ItemsSource = FarmCodeNameAll;
            lstSource.DisplayMemberPath = "Value";
            lstSource.SelectedValuePath = "Key";

            // Every change of area empties the selected-farm list and its summary text, so earlier
            // picks do not survive a filter change.
            lstTarget.ItemsSource = new Dictionary<string, string>();
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            this.txtFarmName.Text = "";
        }

        #endregion

        #region 上传或下载
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // Finds the grid row that contains the clicked checkbox, then its item index, which is
            // used to address cells.
            DataGridRow dgr = dgFind.ContainerFromElement(sender as CheckBox) as DataGridRow;

            int i = dgFind.Items.IndexOf(dgr.Item);

            CtrlsOper co = new CtrlsOper();
            string d = (string)co.GetDataGridCellText(dgFind, i, 2);
            string u = (string)co.GetDataGridCellText(dgFind, i, 5);

            // When checked, column 4 takes the text from column 5; when unchecked, it takes the
            // text from column 2. The texts of both columns are read before either write.
            if (cb.IsChecked.Value)
            {
                co.SetDataGridCellText(dgFind, i, 4, u);
            }
            else
            {
                co.SetDataGridCellText(dgFind, i, 4, d);
            }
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

            // Export expects the grid to be bound to a DataView. The table behind that view is
            // what gets exported.
            DataTable dt = (dgFind.ItemsSource as DataView).Table;

            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }

            // The export is queued on the application dispatcher with the table, the grid, a sheet
            // title and two column-index lists, {1, 4} and {5}, defined by the export handler.
            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, dgFind, "集团分析：生产简表", new List<int>() { 1, 4 }, new List<int>() { 5 });
        }
        #endregion

        #region btnSwitch
        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            CtrlsOper co = new CtrlsOper();
            // Collects every CheckBox found in the grid's visual tree.
            List<CheckBox> ls = co.GetChildObjects<CheckBox>(dgFind, typeof(CheckBox));

            for (int i = 0; i < ls.Count; i++)
            {
                ls[i].IsChecked = !ls[i].IsChecked.Value;
                // Setting IsChecked in code does not raise Click, so the click handler is called
                // directly to update column 4 for each row.
                this.CheckBox_Click(ls[i], null);
            }
        }
        #endregion
    }
}
