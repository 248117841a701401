/*
 * Requests a report for the current farm over a date range and lets the user browse and export the
 * result. On first load, and when Find is clicked, FindData sends a SelectData request to
 * App.tcpClient. The request's target names the server-side C_ConsumeMaterielMonthReport class.
 * Incoming messages enter through the InterNetMessage receive methods, which queue the matching
 * handler on the page's Dispatcher; each handler builds a new C_ConsumeMaterielMonthReport and
 * passes it the page and the message. The grid shows 1-based row headers, highlights the hovered
 * row using the saved state in dgrPre and scb, and keeps text cells read-only.
 */
using DataModule;
using DataModule.Method;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    /// <summary>
    /// PageConsumeMaterielMonthReport.xaml 的交互逻辑
    /// </summary>
    public partial class PageConsumeMaterielMonthReport : System.Windows.Controls.Page, InterNetMessage
    {
        public PageConsumeMaterielMonthReport()
        {
            InitializeComponent();

            // The receive methods pass these delegate fields to Dispatcher.BeginInvoke, so they
            // are assigned here before the page can take any message.
            mothedSelect = new HandlerSelect(this.Select);
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        // 处理DataGrid鼠标移过时行恢复原来的颜色
        private DataGridRow dgrPre = null;
        /// <summary>
        /// Holds the hovered row's own brush so it can be put back when the pointer leaves; it is
        /// null before the first hover or when that background is not a SolidColorBrush.
        /// </summary>
        private SolidColorBrush scb = null;
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues mothedSelect and returns at once, so Select runs on the thread
            // that owns the page, whichever thread called this.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        /// <summary>
        /// Uses the same queuing pattern as ReivceSelect, as do the edit, delete and check-repeat
        /// receive methods below.
        /// </summary>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        /// <summary>
        /// A fresh controller is created for every message and given the page itself; the page
        /// keeps no reference to it afterwards.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_ConsumeMaterielMonthReport cmClient = new Control.Client.ReportCenter.C_ConsumeMaterielMonthReport();
            cmClient.Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_ConsumeMaterielMonthReport cmClient = new Control.Client.ReportCenter.C_ConsumeMaterielMonthReport();
            cmClient.Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_ConsumeMaterielMonthReport cmClient = new Control.Client.ReportCenter.C_ConsumeMaterielMonthReport();
            cmClient.Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_ConsumeMaterielMonthReport cmClient = new Control.Client.ReportCenter.C_ConsumeMaterielMonthReport();
            cmClient.Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_ConsumeMaterielMonthReport cmClient = new Control.Client.ReportCenter.C_ConsumeMaterielMonthReport();
            cmClient.CheckRepeat(this, cmRecv);
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // 将此页必要资源添加到App.xaml，以便调用，如果已存在则不执行后续代码
            if (App.addSourceToDic(this))
            {
                // 页面权限设定
                if (App.contextMenuPower(this)) { }

                // Sets the default range from the date getStartMonth returns through today, both
                // as yyyy-MM-dd text, and runs the first query.
                this.dpStartDate.Text = Method.Method.getStartMonth().ToString("yyyy-MM-dd");
                this.dpEndDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                FindData(this.dpStartDate.Text, this.dpEndDate.Text);
            }

            // This sits outside the check above, so it runs on every load, even when resources
            // were already registered and no query is sent.
            Method.CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Only emptiness of the two date boxes is checked; their text is sent to the server as
            // it stands.
            if (this.dpStartDate.Text != "" && this.dpEndDate.Text != "")
            {
                FindData(this.dpStartDate.Text, this.dpEndDate.Text);
            }
            else
            {
                MessageBox.Show("必须选择起止日期！");
            }
        }
        /// <summary>
        /// Builds one SelectData request whose single aryList entry carries farmCode, startDate and
        /// endDate; no reply is read here.
        /// </summary>
        private void FindData(string startDate, string endDate)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ReportCenter.C_ConsumeMaterielMonthReport";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The farm code comes from the first row of App.dt_PigFarm, so that table must hold at
            // least one row before any query.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("startDate", startDate);
            dic.Add("endDate", endDate);
            cm.aryList.Add(dic);
            // The message is serialized to bytes and sent; a send failure is caught and its text
            // is shown instead of escaping the event handler.
            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is 0-based, so the first row shows 1 and the tenth shows 10.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);

            // The previous row is restored before the current brush is saved, so a pointer staying
            // on the same row saves the restored original, not the highlight. Example: row 3 is
            // highlighted and the pointer moves within it; row 3 is reset, its own brush is saved
            // again, then it is highlighted again.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            // Over no row, the last row has already been restored and dgrPre still points at it,
            // so a later restore is harmless.
            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            // A TextBox cell becomes read-only when it gets focus, so cells can be focused without
            // their text being editable.
            if (dgc.Content is System.Windows.Controls.TextBox)
            {
                (dgc.Content as System.Windows.Controls.TextBox).IsReadOnly = true;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgFind.ItemsSource != null)
            {
                // ItemsSource is cast to DataView, so this relies on the grid having been filled
                // from a DataTable; the export is queued on the application dispatcher with the
                // title 耗料月报表.
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, (this.dgFind.ItemsSource as System.Data.DataView).Table, dgFind, "耗料月报表", null, null);
            }
            else
            {
                MessageBox.Show("未找到任何数据源，请确定是否已查询！");
            }
        }
    }
}
