/*
 * Monthly report page: on load it asks for the current month, and the Find button asks for the
 * month chosen in dpQueryDate. Each request is a SelectData message with year, month and farm code
 * sent over App.tcpClient. ReivceSelect queues Select on the Dispatcher, and Select hands the
 * reply to a new C_ZhuanQunReport. Export passes the grid's DataTable to
 * App.mothedNPOIExportDataGrid, and hovering highlights the row under the mouse. Only the select
 * path is wired, and the other receive callbacks are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using DataModule;
using System.Drawing;
using midaVo.Control.Client;
using midaVo.Method;
using DataModule.Method;
using midaVo.Control.Client.ReportCenter;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    public partial class PageZhuanQunReport : Page, InterNetMessage
    {
        /// <summary>
        /// Hover state kept between MouseMove calls: the row highlighted last and its brush from
        /// before the highlight.
        /// </summary>
        System.Windows.Media.SolidColorBrush scb = null;
        DataGridRow dgrPre = null;
        public HandlerSelect mothedSelect;
        public PageZhuanQunReport()
        {
            InitializeComponent();
            // Only the select delegate is bound, because ReivceSelect is the only callback that
            // dispatches anything.
            mothedSelect = Select;
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Unlike PageSowPigStatus, the initial query here runs whatever the registration call
            // returns.
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this)) {
                }
            }
            CtrlsOper.MaxWindowClient(this);

            // Year and month go out as plain integers, so March is sent as "3", not "03".
            FindData(DateTime.Today.Year, DateTime.Today.Month);
        }
        /// <summary>
        /// 查询结果集绑定
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            C_ZhuanQunReport me = new C_ZhuanQunReport();
            me.Select(this, cmRecv);
        }
        #region 查询数据准备
        private void FindData(int year, int month)
        {
            var _cm = new ClassMsg();
            _cm.cmd = msgCommand.SelectData;
            _cm.mtype = msgType.SendRequest;
            _cm.msgRltDisplay = false;
            _cm.displayDisabled = true;
            _cm.isManualQuery = true;
            _cm.source = GetType().Name;
            _cm.target = "jnDataServer.Control.Client.ReportCenter.C_ZhuanQunReport";
            Dictionary<string, string> item = new Dictionary<string, string>();
            item.Add("year", year.ToString());
            item.Add("month", month.ToString());
            // The key here is farmid, but the value is the same farmCode column the other pages
            // send.
            item.Add("farmid", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            _cm.aryList.Add(item);
            Byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(_cm);
            try
            {
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        #endregion
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Only the year and month of SelectedMonth are used, and any day part is ignored.
            FindData(dpQueryDate.SelectedMonth.Year, dpQueryDate.SelectedMonth.Month);
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // With no ItemsSource there is nothing to export. The cast below expects the grid to
            // be bound to a DataView.
            if (dgFind.ItemsSource != null)
            {
                // The export runs later on the application dispatcher. The five arguments (table,
                // grid, title and two nulls) must match the delegate's parameters, or the
                // invocation fails at run time.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { (dgFind.ItemsSource as DataView).Table, dgFind, "转群表", null, null });
            }
            else
            {
                System.Windows.MessageBox.Show("未找到任何数据源，请确定是否已查询！");
            }
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row gets the header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point p = e.GetPosition(dgFind);
            System.Windows.Controls.DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);
            DataGridRow dgrCurr = dgr;
            // Restoring before capturing means that when the pointer stays on one row, scb is
            // taken from the original brush and not from the highlight.
            if (dgrPre != null) { dgrPre.Background = scb; }
            if (dgr != null)
            {
                scb = dgrCurr.Background as System.Windows.Media.SolidColorBrush;
                dgrCurr.Background = new System.Windows.Media.SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrCurr;
            }
        }

        private void DataGridCell_GotFocus(Object sender, RoutedEventArgs e)
        {
        }

        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
        }
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
        }
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
        }
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // Runs Select asynchronously on the thread that owns this page.
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        /// <summary>
        /// Only the select delegate type is declared here, since only the select reply is
        /// dispatched.
        /// </summary>
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
    }
}
