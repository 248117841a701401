/*
 * Shows a per-batch attendance table for one month and one farm. Page_Loaded and the Find button
 * both call FindData, which packs the year, month and farm code into a select request and sends it
 * over App.tcpClient. The reply comes back through ReivceSelect, which queues Select on the page
 * dispatcher, so the C_BatchNoKaoQin controller gets the page and the message on the UI thread.
 * Grid rows get 1-based headers and a hover highlight, and Export passes the grid's DataTable to
 * the application's shared export delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Threading;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    /// <summary>
    /// PageBatchNoKaoQin.xaml 的交互逻辑
    /// </summary>
    public partial class PageBatchNoKaoQin : Page, InterNetMessage
    {
        /// <summary>
        /// Saved before the highlight is painted and put back on the next move; null when the row's
        /// background was not a SolidColorBrush.
        /// </summary>
        private System.Windows.Media.SolidColorBrush scb = null; //鼠标移动过后的行背景颜色
        /// <summary>
        /// Row painted by the last mouse move, or null until a row has been hovered.
        /// </summary>
        private System.Windows.Controls.DataGridRow dgrPre = null;

        public PageBatchNoKaoQin()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                { }
            }

            dgFind.FrozenColumnCount = 1;
            dgFind.FrozenColumnCount = 2;
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
            // Runs whether or not App.addSourceToDic returned true, and queries the current
            // calendar month on first load.
            FindData(DateTime.Today.Year, DateTime.Today.Month);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // With no month chosen, the query falls back to the current year and month.
            if (dpQueryDate.SelectedMonth !=null)
            { FindData(dpQueryDate.SelectedMonth.Year, dpQueryDate.SelectedMonth.Month); }
            else
            { FindData(DateTime.Now.Year, DateTime.Now.Month); }

        }

        //处理查询
        //===============================================================================
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        /// <summary>
        /// A new controller is built for each reply and none is kept on the page.
        /// </summary>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.Client.ReportCenter.C_BatchNoKaoQin().Select(this, cmRecv);
        }

        private void FindData(int year,int month)
        {
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true; //屏蔽服务器端显示
            cm.isManualQuery = true; //屏蔽其他返回的查询
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ReportCenter.C_BatchNoKaoQin";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("year", year.ToString());
            dic.Add("month", month.ToString());
            // App.dt_PigFarm must hold at least one row, because the farm is read from Rows[0];
            // this line is outside the try, so a failure here is not shown in a message box.
            dic.Add("farmid",App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dic);
            byte[] by = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // A send failure is shown to the user, and the request is dropped with no retry.
                App.tcpClient.Send(by, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // BeginInvoke queues mothedSelect on this page's dispatcher and returns at once, so
            // the caller does not wait for the grid to refill.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        //================================================================================

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (dgFind.ItemsSource != null)
            {
                // ItemsSource must be a DataView for .Table to resolve; the export runs later on
                // the application dispatcher with the title and two null arguments.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid,
                    (dgFind.ItemsSource as System.Data.DataView).Table,
                    dgFind, "批次考勤表", null, null);
            }
            else
            { MessageBox.Show("未找到任何数据源，请确定是否已查询！"); }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is headed 1 and the tenth is headed 10.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {

            System.Windows.Point pt = e.GetPosition(dgFind); //获得当前单击的点 
            System.Windows.Controls.DataGridRow row = TreeHelper.FindPointProperty<System.Windows.Controls.DataGridRow>(dgFind, pt);

            System.Windows.Controls.DataGridRow rw = row; //声明并实例化鼠标移动过的行
            // The old row is restored before the new brush is saved, so when the pointer stays on
            // one row, scb keeps the original brush and not the highlight.
            if (dgrPre != null) //还原前一行的背景色，如果得到的行不为空
            { dgrPre.Background = scb; }
            if (row != null) //如果鼠标移动过的地方显示的行不是空行时执行
            {
                scb = rw.Background as System.Windows.Media.SolidColorBrush; //记录此行的背景色
                rw.Background = new SolidColorBrush(App.MouseRowBackColor); //置行的背景色
                dgrPre = rw; //记录此行
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        #region  无用方法
        /// <summary>
        /// 处理添加
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
        }
        /// <summary>
        /// 处理编辑
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
        }
        /// <summary>
        /// 处理删除
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
        }
        /// <summary>
        /// 处理检查是否可以重复
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }
        #endregion
    }
}
