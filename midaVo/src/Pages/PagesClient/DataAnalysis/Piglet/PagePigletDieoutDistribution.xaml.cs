/*
 * A query page for the report on piglet deaths and culls by date. btnFind_Click checks the date
 * range and sends a SelectData request with the farm code and both dates to a server-side class
 * named in text. The reply comes in on ReivceSelect, is queued on the page's dispatcher through
 * mothedSelect, and is handed with this page to C_pigletDieoutDistribution.Select. Export passes
 * the grid's table to the app's NPOI export delegate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DataModule;
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Piglet;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.DataAnalysis.Piglet
{
    /// <summary>
    /// PagePigletDieoutDistribution.xaml 的交互逻辑（死淘日期分布表）
    /// </summary>
    public partial class PagePigletDieoutDistribution : Page, InterNetMessage
    {
        /// <summary>
        /// Wraps Select so that Dispatcher.BeginInvoke can queue it with the received message as
        /// its argument.
        /// </summary>
        public HandlerSelect mothedSelect;
        public delegate void HandlerSelect(ClassMsg cmRecv);
        private DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        public PagePigletDieoutDistribution()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
        }

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke returns at once; Select runs later on the page's UI thread, where
            // controls may be touched.
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// Only queries are made here, so the other interface callbacks are left empty.
        /// </summary>
        public void ReivceInsert(ClassMsg cmRecv) { }
        public void ReivceEdit(ClassMsg cmRecv) { }
        public void ReivceDelete(ClassMsg cmRecv) { }
        public void ReivceCheckRepeat(ClassMsg cmRecv) { }

        //查询
        public void Select(ClassMsg cmRecv)
        {
            new C_pigletDieoutDistribution().Select(this, cmRecv);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Passes the page to App.addSourceToDic; the returned bool is ignored.
            if (App.addSourceToDic(this))
            { }
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The order check applies only when both dates are filled. An empty date is sent
            // unchanged.
            if (dpStartDate.Text.Trim() != "" && dpEndDate.Text.Trim() != "")
            {
                // Equal dates pass; only a start later than the end blocks the query.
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
            // Names the server-side handler as a full type name in text.
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.Piglet.C_pigletDieoutDistribution";

            Dictionary<string, string> dicT = new Dictionary<string, string>();
            // Always uses the first farm row, so App.dt_PigFarm must contain at least one row.
            dicT.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // Dates are sent as the picker's display text, not as parsed DateTime values.
            dicT.Add("startDate", dpStartDate.Text);
            dicT.Add("endDate", dpEndDate.Text);
            cmSend.aryList.Add(dicT);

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

        //设置序号
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are numbered from 1, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (dgFind.ItemsSource != null)
            {
                // Queued on the application dispatcher with the grid's table, the grid, the sheet
                // title and two nulls. ItemsSource is read as a DataView to reach its table.
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, (dgFind.ItemsSource as DataView).Table, dgFind, "死淘日期分布表", null, null);
            }
            else
            {
                MessageBox.Show("未找到任何数据源，请确定是否已查询！");
            }
        }
    }
}
