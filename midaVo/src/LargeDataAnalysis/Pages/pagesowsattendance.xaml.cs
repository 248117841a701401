/*
 * Lets the user pick farms, enter a start and end date and request a paged sows-attendance query
 * from a server, then shows the results in a grid. Farm picking moves entries between a source
 * list, filled from App.dt_CurrentUserAllPigFarm, and a target list, each backed by a code-to-name
 * Dictionary. FindData packs the target farm codes and the dates into a ClassMsg and sends it
 * through App.tcpClient. Replies come in through the Reivce methods, which queue the matching
 * handler onto the page's dispatcher; Select hands the reply to a new C_SowsAttendance along with
 * this page. Paging buttons share iCurrent and iMaxPageCount.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

using System.Management;
using System.Windows.Markup;
using DataModule;
using DataModule.Method;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Input;
using midaVo.Method;
using midaVo.Pages;
using midaVo.LargeDataAnalysis.Control;

namespace midaVo.LargeDataAnalysis.Pages
{
    /// <summary>
    /// PageSowsAttendance.xaml 的交互逻辑
    /// </summary>
    public partial class PageSowsAttendance : Page, midaVo.InterNetMessage
    {
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// The constructor binds each field to its handler method, so the Reivce methods can pass a
        /// ready delegate to Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect = null;
        public HandlerInsert mothedInsert = null;
        public HandlerEdit mothedEdit = null;
        public HandlerDelete mothedDelete = null;
        public HandlerCheckRepeat mothedCheckRepeat = null;

        public PageSowsAttendance()
        {
            InitializeComponent();

            this.mothedSelect = new HandlerSelect(Select);
            this.mothedInsert = new HandlerInsert(Insert);
            this.mothedEdit = new HandlerEdit(Edit);
            this.mothedDelete = new HandlerDelete(Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// BeginInvoke queues the handler on the page's UI thread and returns at once, so these
        /// methods can be called from a non-UI thread that receives replies.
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
        /// A new C_SowsAttendance is created for every reply and is given this page and the
        /// received message.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            C_SowsAttendance control = new C_SowsAttendance();
            control.Select(this, cmRecv);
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
            // Farm lists are filled only when App.addSourceToDic returns true; the window-size
            // call and the grid values below run either way.
            if (App.addSourceToDic(this,false))
            {
                //获取农场信息
                getFarmFromArea();
            }
            CtrlsOper.MaxWindowLargeDataAnalysis(this);

            // These read the Grid.Column and Grid.Row values set on the page's root Grid;
            // btnSelFarm_Click later uses them as spans for the overlay and the farm window.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        private void getFarmFromArea()
        {
            // Builds farmCode to farmName pairs; ToDictionary throws if two rows share a farmCode.
            // The lists show Value (the name) and select by Key (the code).
            var farms = App.dt_CurrentUserAllPigFarm.AsEnumerable().Select(c => c);
            Dictionary<string, string> dicFarms = farms.Select(c => new { farmCode = c.Field<string>("farmCode"), farmName = c.Field<string>("farmName") }).ToDictionary(k => k.farmCode, v => v.farmName);
            lstSource.ItemsSource = dicFarms;
            lstSource.DisplayMemberPath = "Value";
            lstSource.SelectedValuePath = "Key";

            // The target starts as an empty dictionary, so FindData refuses to query until at
            // least one farm is moved over.
            Dictionary<string, string> dicFarmsTarget = new Dictionary<string, string>();
            lstTarget.ItemsSource = dicFarmsTarget;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            txtFarmName.Text = "";
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData(1);
        }

        #region 翻页
        public int iCurrent = 1;
        public int iMaxPageCount = 1;

        /// <summary>
        /// Checks run in order: farms, start date, end date; the first failing check shows a
        /// message and sends nothing. isExport asks the server to export rather than only display.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            Dictionary<string, string> dic = lstTarget.ItemsSource as Dictionary<string, string>;
            string farmCodes = "";
            if (dic.Count == 0)
            {
                System.Windows.MessageBox.Show("猪场不能为空！");
                return;
            }
            if (dpDate.Text == "")
            {
                System.Windows.MessageBox.Show("日期不能为空！");
                return;
            }
            if (dpDateEnd.Text == "")
            {
                System.Windows.MessageBox.Show("日期不能为空！");
                return;
            }

            // Joins target keys with commas and no trailing comma, so keys F1 and F2 give "F1,F2".
            for (int i = 0; i < dic.Count; i++)
            {
                farmCodes += dic.ElementAt(i).Key;
                if (i < dic.Count - 1)
                {
                    farmCodes += ",";
                }
            }

            ClassMsg cmSnd = new ClassMsg();
            cmSnd.cmd = msgCommand.SelectData;
            cmSnd.mtype = msgType.SendRequest;
            cmSnd.msgRltDisplay = false;
            cmSnd.isManualQuery = true;
            cmSnd.isExport = isExport;
            cmSnd.iTargetPageIndex = pageIndex;
            cmSnd.source = GetType().Name;
            cmSnd.target = "jnDataServer.Control.LargeDataAnalysis.C_SowsAttendance";
            // The server reads the farm codes, start date and end date from this one dictionary
            // under the keys farmCode, date and dateEnd.
            Dictionary<string, string> dicSend = new Dictionary<string, string>();
            dicSend.Add("farmCode", farmCodes);
            dicSend.Add("date", dpDate.Text);
            dicSend.Add("dateEnd", dpDateEnd.Text);
            cmSnd.aryList.Add(dicSend);
            //请求后台服务，返回数据
            byte[] dataToSend = DataModule.Method.Method.GetBinaryFormatData(cmSnd);
            try
            {
                // A send failure only shows the exception message; the page stays as it was.
                App.tcpClient.Send(dataToSend, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            // Runs even after a send failure; from then on cmbPageGoTo changes do nothing until
            // isSelectClick is set back to true.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // The first four paging handlers write the requested page into iCurrent before
            // querying.
            iCurrent = 1;
            FindData(iCurrent);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Pre-decrement and pre-increment change iCurrent before FindData sees it; the bounds
            // keep it within 1 to iMaxPageCount. iMaxPageCount starts at 1, so Next does nothing
            // until another part of the code raises it.
            if (iCurrent > 1)
                FindData(--iCurrent);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
                FindData(++iCurrent);
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        /// <summary>
        /// Guards cmbPageGoTo_SelectionChanged so that filling the combo in code does not start a
        /// new query. The combo does not update iCurrent.
        /// </summary>
        public bool isSelectClick = true;
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
        }
        #endregion

        private DataGridRow dgrPre = null;
        private System.Windows.Media.SolidColorBrush scb = null;
        /// <summary>
        /// Restoring the previous row before saving the current brush matters: when the pointer
        /// stays on one row, scb is refilled with that row's own brush rather than the highlight
        /// color.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);
            DataGridRow dgrCur = dgr;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                scb = dgrCur.Background as System.Windows.Media.SolidColorBrush;
                dgrCur.Background = new System.Windows.Media.SolidColorBrush(App.MouseRowBackColor);

                dgrPre = dgrCur;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based: the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGridCell_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            // Cells that hold a TextBox become read-only when focused, so grid values can be seen
            // but not edited.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        private void btnSelFarm_Click(object sender, RoutedEventArgs e)
        {
            // Shows a black backdrop and the farm window over the area given by clnCount and
            // rowCount, then refreshes the two list counts.
            spBG.Background = System.Windows.Media.Brushes.Black;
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
        /// Hides the backdrop and the farm window; the farm selection made inside it is kept.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Hidden;
            bdSelFarmWindow.Visibility = Visibility.Hidden;
        }

        int clnCount = 0;
        int rowCount = 0;




        private void btnSelFarmIn_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing if no source item is selected.
            if (lstSource.SelectedItem == null)
            {
                return;
            }

            Dictionary<string, string> dicFarms = null;

            Dictionary<string, string> dicSel = new Dictionary<string, string>();
            var sels = lstSource.SelectedItems as ObservableCollection<object>;
            Dictionary<string, string> dicSource = lstTarget.ItemsSource as Dictionary<string, string>;
            for (int i = 0; i < sels.Count; i++)
            {
                KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)sels.ElementAt(i);
                // If any selected farm is already in the target, the whole add is canceled and
                // nothing is added.
                var result = dicSource.Where(c => { var kp = c; return kp.Key == kvpSel.Key; });
                if (result.Count() > 0)
                {
                    System.Windows.MessageBox.Show("不能添加重复的项!");
                    return;
                }
                dicSel.Add(kvpSel.Key, kvpSel.Value);
            }

            // Newly added farms are placed before the existing ones. A new dictionary is set as
            // ItemsSource, so the list shows the change.
            dicFarms = dicSel.Concat(dicSource).ToDictionary(k => k.Key, v => v.Value);
            lstTarget.ItemsSource = dicFarms;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setFarmNames();
            setTitle();
            // Clears the source selection so the same farms are not added again by accident.
            lstSource.SelectedIndex = -1;
        }

        private void btnSelFarmOut_Click(object sender, RoutedEventArgs e)
        {
            if (lstTarget.SelectedItem == null)
            {
                return;
            }
            // Only the single SelectedItem is removed. The dictionary is changed in place and
            // cannot notify the list, so ItemsSource is set to null and back to force a redraw.
            KeyValuePair<string, string> kvpSel = (KeyValuePair<string, string>)lstTarget.SelectedItem;
            Dictionary<string, string> dic = lstTarget.ItemsSource as Dictionary<string, string>;
            dic.Remove(kvpSel.Key);
            lstTarget.ItemsSource = null;
            lstTarget.ItemsSource = dic;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setFarmNames();
            setTitle();
        }

        private void lstSource_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the button handlers, which ignore their sender and event
            // arguments, so passing null is enough.
            btnSelFarmIn_Click(null, null);
        }

        private void lstTarget_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnSelFarmOut_Click(null, null);
        }

        private void setFarmNames()
        {
            Dictionary<string, string> dictClms = lstTarget.ItemsSource as Dictionary<string, string>;
            // Two farms A and B give the line "已选择猪场(2个):" followed by "A\tB\t"; an empty target
            // gives a count of 0 and no names.
            string strFarms = "已选择猪场(" + dictClms.Count.ToString() + "个):\r\n";
            for (int i = 0; i < dictClms.Count; i++)
            {
                strFarms += dictClms.ElementAt(i).Value + "\t";
            }
            this.txtFarmName.Text = strFarms;
        }

        private void setTitle()
        {
            Dictionary<string, string> dicSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dicTarget = lstTarget.ItemsSource as Dictionary<string, string>;

            // The source dictionary is never changed by the picker, so "可选择" always shows the full
            // farm count.
            tbCanSel.Text = "可选择(" + dicSource.Count.ToString() + ")：";
            tbIsSel.Text = "已选择(" + dicTarget.Count.ToString() + ")：";
        }

        private void btnSelAllFarmIn_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, string> dicSource = lstSource.ItemsSource as Dictionary<string, string>;
            Dictionary<string, string> dicTarget = new Dictionary<string, string>();


            // Concat onto an empty dictionary copies every source farm, replacing any earlier
            // target selection instead of merging with it.
            dicTarget = dicTarget.Concat(dicSource).ToDictionary(k => k.Key, v => v.Value);

            lstTarget.ItemsSource = dicTarget;
            lstTarget.DisplayMemberPath = "Value";
            lstTarget.SelectedValuePath = "Key";

            setTitle();
            setFarmNames();
        }

        private void btnSelAllFarmOut_Click(object sender, RoutedEventArgs e)
        {
            // The display and value paths set earlier still apply, because only ItemsSource is
            // replaced.
            Dictionary<string, string> dicTarget = new Dictionary<string, string>();
            lstTarget.ItemsSource = dicTarget;

            setTitle();
            setFarmNames();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox chkSender = sender as System.Windows.Controls.CheckBox;
            // Finds the row that holds the clicked checkbox and its index among the grid items.
            DataGridRow dgr = dgFind.ContainerFromElement(chkSender) as DataGridRow;
            int iRowCurIdx = dgFind.Items.IndexOf(dgr.Item);

            CtrlsOper funCommon = new CtrlsOper();
            string PositiveVar = funCommon.GetDataGridCellText(dgFind, iRowCurIdx, 3);
            string SurplusVar = funCommon.GetDataGridCellText(dgFind, iRowCurIdx, 4);

            // Column 2 shows column 4's text when checked and column 3's text when unchecked; a
            // row with 3 and 4 holding 10 and 7 shows 7 when checked.
            if (chkSender.IsChecked.Value)
            {
                funCommon.SetDataGridCellText(dgFind, iRowCurIdx, 2, SurplusVar);
            }
            else
            {
                funCommon.SetDataGridCellText(dgFind, iRowCurIdx, 2, PositiveVar);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export requires the grid to already hold rows from a DataView; it then queries page
            // 1 again with isExport set, using the current farm and date inputs rather than the
            // rows shown.
            if (dgFind.ItemsSource == null)
            {
                System.Windows.MessageBox.Show("没有任何数据！");
                return;
            }
            DataTable dt = (dgFind.ItemsSource as DataView).Table;
            if (dt.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("没有任何数据！");
                return;
            }
            FindData(1, true);
        }

        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            List<System.Windows.Controls.CheckBox> chks = new CtrlsOper().GetChildObjects<System.Windows.Controls.CheckBox>(dgFind, typeof(System.Windows.Controls.CheckBox));
            for (int i = 0; i < chks.Count; i++)
            {
                // Setting IsChecked in code does not raise Click, so CheckBox_Click is called by
                // hand to update column 2 for each toggled row.
                chks[i].IsChecked = !chks[i].IsChecked.Value;
                CheckBox_Click(chks[i], null);
            }
        }
    }
}
