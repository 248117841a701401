/*
 * Queries weaning survival rates by batch and lets the user export the resulting grid. Page_Loaded
 * fills the room and feeder combo boxes, selects the first item in each combo box and reads the
 * grid position of the root content. FindData checks the date range, then packs the farm code and
 * every filter into a ClassMsg and sends it over App.tcpClient. The reply enters through
 * ReivceSelect, which queues Select on the Dispatcher so that C_pigletLiveRate.Select fills the
 * page on the UI thread. Buttons wired to Button_Click pass themselves to a single shared
 * DataAnalysisPublicTranst instance, and export hands the grid's DataTable to
 * App.mothedNPOIExportDataGrid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using DataModule.Method;
using midaVo.Control.Client.DataAnalysis.Piglet;
using midaVo.Method;
using System.Data;
using midaVo.Control.Client.DataAnalysis;

namespace midaVo.Pages.PagesClient.DataAnalysis.Piglet
{
    /// <summary>
    /// PagePigletLiveRate.xaml 的交互逻辑
    /// </summary>
    public partial class PagePigletLiveRate : Page, InterNetMessage
    {
        //查询
        public HandlerSelect mothedSelect;
        public delegate void HandlerSelect(ClassMsg cmRecv);
        //新增
        public HandlerInsert mothedInsert;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        //修改
        public HandlerEdit mothedEdit;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        //删除
        public HandlerDelete mothedDelete;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        //验证重复
        public HandlerCheckRepeat mothedCheckRepeat;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        private int clnCount;
        private int rowCount;
        /// <summary>
        /// One instance per page, shared by every button routed through Button_Click.
        /// </summary>
        private DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        public PagePigletLiveRate()
        {
            this.InitializeComponent();
            this.mothedSelect = new HandlerSelect(this.Select);
            this.mothedInsert = new HandlerInsert(this.Insert);
            this.mothedEdit = new HandlerEdit(this.Edit);
            this.mothedDelete = new HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on this page's UI thread and returns at once, whatever
            // thread delivered the message.
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
        }

        //查询
        public void Select(ClassMsg cmRecv)
        {
            C_pigletLiveRate t_CPigletLiveRate = new C_pigletLiveRate();
            t_CPigletLiveRate.Select(this, cmRecv);
        }

        //新增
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
        //验证重复
        public void CheckRepeat(ClassMsg cmRecv)
        {

        }

        #region 事件
        //统计方式
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element is passed on as sender, so one handler serves several buttons.
            this.transt.TranstAction(sender);
        }

        //加载
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this))
            { }

            //猪场栋舍
            Dictionary<string, string> dicYard = Method.Method.getAllYard();
            // The combo boxes show the dictionary Value, and SelectedValue returns the Key, which
            // is what FindData sends.
            cmbRoomNumber.ItemsSource = dicYard;
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";
            //饲养员
            Dictionary<string, string> dicEmployee = Method.Method.getEmployeeNameFromPost(new List<string> { "syy" }, true);
            cmbFeeder.ItemsSource = dicEmployee;
            cmbFeeder.DisplayMemberPath = "Value";
            cmbFeeder.SelectedValuePath = "Key";
            // The first item is selected after ItemsSource is set, so SelectedValue is not null in
            // FindData. If a dictionary is empty, SelectedValue stays null, and the ToString call
            // in FindData then throws.
            cmbRoomNumber.SelectedIndex = 0;
            cmbFeeder.SelectedIndex = 0;
            cmbStatus.SelectedIndex = 0;

            CtrlsOper.MaxWindowClient(this);

            // The root content must be a Grid, otherwise the cast yields null and GetColumn
            // throws. These values are the Grid.Column and Grid.Row attached values of that root,
            // 0 when unset.
            clnCount = Grid.GetColumn((Content as Grid));
            rowCount = Grid.GetRow((Content as Grid));
        }

        //获得查询数据
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        //获得查询数据
        private void FindData()
        {
            // The order check runs only when both dates are filled in. Either date may be left
            // empty and is then sent as an empty string.
            if (dpStartDate.Text.Trim() != "" && dpEndDate.Text.Trim() != "")
            {
                // Both strings are parsed with the current culture; a start later than the end
                // shows a message and returns before anything is sent.
                if (Convert.ToDateTime(dpStartDate.Text) > Convert.ToDateTime(dpEndDate.Text))
                {
                    MessageBox.Show("开始日期不能大于结束日期！");
                    return;
                }
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.Piglet.C_pigletLiveRate";

            Dictionary<string, string> dicT = new Dictionary<string, string>();
            // Only the first row of App.dt_PigFarm is used; an empty table makes Rows[0] throw
            // before the request is built.
            dicT.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicT.Add("startDate", dpStartDate.Text);
            dicT.Add("endDate", dpEndDate.Text);
            dicT.Add("roomNumber", cmbRoomNumber.SelectedValue.ToString());
            dicT.Add("feeder", cmbFeeder.SelectedValue.ToString());
            // Status is sent as the combo box's display text, while room and feeder send their
            // keys.
            dicT.Add("status", cmbStatus.Text);
            cmSend.aryList.Add(dicT);

            // Serialization sits outside the try, so only failures from Send are caught and shown.
            byte[] sendMsg = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(sendMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //设置日期范围
        private void dpStartDate_Loaded(object sender, RoutedEventArgs e)
        {
            // Caps the calendar at today's date with the time part dropped; the cap is computed
            // once, when the picker loads.
            dpStartDate.DisplayDateEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        }

        private void dpEndDate_Loaded(object sender, RoutedEventArgs e)
        {
            dpEndDate.DisplayDateEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        }

        //设置序号
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is headed 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        //鼠标移动时，改变颜色
        DataGridRow dgrPre = null;
        /// <summary>
        /// dgrPre and scb remember the last highlighted row and the brush it had before
        /// highlighting.
        /// </summary>
        SolidColorBrush scb = null;
        /// <summary>
        /// Restores the previous row's saved brush before highlighting the row under the pointer.
        /// When the pointer is over no row, the old row is restored and stays remembered. A
        /// background that is not a SolidColorBrush is saved as null.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pp = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, pp);
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        //数据列表cell获取得到焦点
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Assumes the sender is a DataGridCell; the read-only flag keeps cell text selectable
            // but not editable.
            DataGridCell t_cell = sender as DataGridCell;
            if (t_cell.Content is TextBox)
            {
                (t_cell.Content as TextBox).IsReadOnly = true;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The grid's ItemsSource must be a DataView; anything else makes the cast yield null,
            // and reading Table then throws. The export is queued on the application dispatcher
            // with a fixed sheet title, so this handler returns before the export finishes.
            if (dgFind.ItemsSource != null)
            { 
                //执行导出
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, (dgFind.ItemsSource as DataView).Table,dgFind,"按批次统计断奶成活率",null,null);
            }
            else
            {
                MessageBox.Show("未找到任何数据源，请确定是否已查询！");
            }
        }
        #endregion
    }
}
