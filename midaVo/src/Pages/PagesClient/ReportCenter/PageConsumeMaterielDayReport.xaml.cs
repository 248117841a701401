/*
 * Shows a daily report of materials consumed for one date and one farm. FindData sends a select
 * request holding the farm code and a date string over App.tcpClient. Each of the five Reivce*
 * callbacks queues its matching delegate on the page dispatcher, and that delegate calls the
 * same-named method on a new C_ConsumeMaterielDayReport controller, passing this page. Grid cells
 * are made read-only on focus, rows are numbered and highlighted under the pointer, and Export
 * hands the data to the application's shared export delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    /// <summary>
    /// PageConsumeMaterielDayReport.xaml 的交互逻辑
    /// </summary>
    public partial class PageConsumeMaterielDayReport : Page, InterNetMessage
    {
        public PageConsumeMaterielDayReport()
        {
            InitializeComponent();

            // All five delegates must be set here before any reply arrives, because the Reivce*
            // methods pass them straight to BeginInvoke.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// Each receive method queues its handler asynchronously on this page's dispatcher and
        /// returns without waiting.
        /// </summary>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public HandlerSelect mothedSelect;//查找

        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public HandlerInsert mothedInsert;//添加

        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public HandlerEdit mothedEdit;//编辑

        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public HandlerDelete mothedDelete;//删除

        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv); //检测重复输入
        public HandlerCheckRepeat mothedCheckRepeat;//检测是否重复

        /// <summary>
        /// Reached only through mothedSelect; the controller receives the page itself along with
        /// the reply, and no controller instance is kept on the page.
        /// </summary>
        public void Select(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_ConsumeMaterielDayReport().Select(this, cmRecv); }

        public void Insert(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_ConsumeMaterielDayReport().Insert(this, cmRecv); }

        public void Edit(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_ConsumeMaterielDayReport().Edit(this, cmRecv); }

        public void Delete(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_ConsumeMaterielDayReport().Delete(this, cmRecv); }

        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_ConsumeMaterielDayReport().CheckRepeat(this, cmRecv); }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                }

                // The picker text and the first query both use the current date as a four-digit
                // year, two-digit month and two-digit day joined by hyphens. Neither runs if
                // App.addSourceToDic returns false, while MaxWindowClient below always runs.
                dpQueryDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                FindData(System.DateTime.Now.ToString("yyyy-MM-dd"));
            }
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The picker text is sent unchanged, so the query date is whatever string the picker
            // shows; an empty box falls back to today in the fixed format.
            if (dpQueryDate.Text != "")
            { FindData(dpQueryDate.Text); }
            else
            { FindData(System.DateTime.Now.ToString("yyyy-MM-dd")); }

        }

        private void FindData(string date)
        {
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true; //屏蔽服务器端显示
            cm.isManualQuery = true; //屏蔽其他返回的查询
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ReportCenter.C_ConsumeMaterielDayReport";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // App.dt_PigFarm must hold at least one row. This line is outside the try, so a
            // missing row surfaces as an unhandled exception, not a message box.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("queryDate", date);
            cm.aryList.Add(dic);
            byte[] by = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // A send failure is shown in a message box, and the request is not retried.
                App.tcpClient.Send(by, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // The handler must be attached to DataGridCell elements; only cells whose content is a
            // TextBox are switched to read-only, and others are left unchanged.
            DataGridCell cell = sender as DataGridCell;

            if (cell.Content is TextBox)
                (cell.Content as TextBox).IsReadOnly = true;
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The zero-based index plus one means the first row is headed 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private System.Windows.Controls.DataGridRow dgrPre = null;
        private System.Windows.Media.SolidColorBrush scb = null; //鼠标移动过后的行背景颜色
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {

            System.Windows.Point pt = e.GetPosition(dgFind); //获得当前单击的点 
            System.Windows.Controls.DataGridRow row = TreeHelper.FindPointProperty<System.Windows.Controls.DataGridRow>(dgFind, pt);

            System.Windows.Controls.DataGridRow rw = row; //声明并实例化鼠标移动过的行
            // Restoring comes before the new row's brush is saved, so hovering the same row twice
            // saves its original brush and not the highlight.
            if (dgrPre != null) //还原前一行的背景色，如果得到的行不为空
            { dgrPre.Background = scb; }
            if (row != null) //如果鼠标移动过的地方显示的行不是空行时执行
            {
                // A background that is not a SolidColorBrush yields null here, and the later
                // restore then sets the row's Background to null.
                scb = rw.Background as System.Windows.Media.SolidColorBrush; //记录此行的背景色
                rw.Background = new SolidColorBrush(App.MouseRowBackColor); //置行的背景色
                dgrPre = rw; //记录此行
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (dgFind.ItemsSource != null)
            {
                // ItemsSource must be a DataView. Its Table is passed with the grid and the report
                // title to the shared export delegate, which is queued on the application
                // dispatcher.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid,
                    (dgFind.ItemsSource as System.Data.DataView).Table,
                    dgFind, "耗料日报表", null, null);
            }
            else
            { MessageBox.Show("未找到任何数据源，请确定是否已查询！"); }
        }

    }
}
