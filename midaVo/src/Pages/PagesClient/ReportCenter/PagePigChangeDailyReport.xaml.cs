/*
 * Shows a daily report of pig herd changes for one date and one farm, laid out in two document
 * tables. FindData sends a select request holding the farm code and the date over App.tcpClient.
 * The five Reivce* callbacks queue their matching delegates on the page dispatcher, and each
 * delegate calls the same-named method on a new C_PigChangeDailyReport controller. Export writes
 * out both tables, each under its own title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    /// <summary>
    /// PagePigChangeDailyReport.xaml 的交互逻辑
    /// </summary>
    public partial class PagePigChangeDailyReport : Page, InterNetMessage
    {
        public PagePigChangeDailyReport()
        {
            InitializeComponent();

            // Every delegate is assigned before the page can receive replies, because the Reivce*
            // methods hand them straight to BeginInvoke.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// Queues the select handler on the page dispatcher and returns immediately; the other four
        /// receivers work the same way.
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
        /// No controller object is kept on the page; one is created per reply and given this page
        /// plus the message.
        /// </summary>
        public void Select(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_PigChangeDailyReport().Select(this, cmRecv); }

        public void Insert(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_PigChangeDailyReport().Insert(this, cmRecv); }

        public void Edit(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_PigChangeDailyReport().Edit(this, cmRecv); }

        public void Delete(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_PigChangeDailyReport().Delete(this, cmRecv); }

        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        { new midaVo.Control.Client.ReportCenter.C_PigChangeDailyReport().CheckRepeat(this, cmRecv); }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                }

                // The picker is preset to today and the first query is sent only when
                // App.addSourceToDic returns true; MaxWindowClient runs either way.
                dpQueryDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                FindData(System.DateTime.Now.ToString("yyyy-MM-dd"));
            }
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Empty picker text falls back to today's date as year, month and day joined by
            // hyphens; otherwise the text goes to the server unchanged.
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
            cm.target = "jnDataServer.Control.Client.ReportCenter.C_PigChangeDailyReport";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // App.dt_PigFarm must hold at least one row; this lookup sits outside the try, so a
            // failure here is not caught.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("queryDate", date);
            cm.aryList.Add(dic);
            byte[] by = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // Only the send is guarded; its exception message is shown, and the query is
                // dropped.
                App.tcpClient.Send(by, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the herd table first and the commercial pig table second, each in its own
            // call with its own title; no check is made that a query has run.
            new NPOIExport().ExportFlowDocumentTable(table,"猪群变动日报表");
            new NPOIExport().ExportFlowDocumentTable(tableCommercialPig, "商品猪猪群变动日报表");
        }
    }
}
