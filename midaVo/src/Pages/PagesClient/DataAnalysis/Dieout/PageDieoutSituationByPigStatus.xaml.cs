/*
 * Collects a start and end date, rejects an empty or reversed range, and sends a select request
 * for the current farm over App.tcpClient. The answer comes back through ReivceSelect, which
 * queues Select on the UI dispatcher. Select forwards it, along with this page, to a fresh
 * C_dieoutSituationByPigStatus controller. Navigation clicks go to the shared transt field, and
 * export writes the table element through NPOIExport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace midaVo.Pages.PagesClient.DataAnalysis.Dieout
{
    public partial class PageDieoutSituationByPigStatus : Page, InterNetMessage
    {
        /// <summary>
        /// Created once with the page; only Button_Click uses it, so every click reaches the same
        /// instance.
        /// </summary>
        private midaVo.Control.Client.DataAnalysis.DataAnalysisPublicTranst transt = new midaVo.Control.Client.DataAnalysis.DataAnalysisPublicTranst();
        #region 窗口必备函数
        /// <summary>
        /// Assigned in the constructor. mothedSelect is the delegate ReivceSelect hands to the
        /// dispatcher, so it has to exist before a reply is received.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        public PageDieoutSituationByPigStatus()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // Queues Select without waiting on the dispatcher that owns this page. The controller
            // then works on the UI thread no matter which thread delivers the message.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
        }
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
        }
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
        }
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        #endregion
        #region 数据交互
        public void Select(DataModule.ClassMsg cmRecv)
        {
            // Each reply gets its own new controller instance, which receives this page and the
            // received message.
            new midaVo.Control.Client.DataAnalysis.Dieout.C_dieoutSituationByPigStatus().Select(this, cmRecv);
        }
        public void Insert(DataModule.ClassMsg cmRecv)
        {
        }
        public void Edit(DataModule.ClassMsg cmRecv)
        {
        }
        public void Delete(DataModule.ClassMsg cmRecv)
        {
        }
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }
        #endregion
        #region 页面
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            // Runs on every Loaded event, which can fire more than once if the page is shown
            // again. The result of the call is ignored.
            if (App.addSourceToDic(this, false))
            {
            }
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
        }
        #endregion
        #region 查询数据
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }
        private void FindData()
        {
            // Trimming only affects this check; the text sent later keeps any surrounding spaces.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }
            // Equal dates pass because only a strictly later start is refused. Parsing follows the
            // current culture.
            if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
                return;
            }
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            // source is this page's class name, PageDieoutSituationByPigStatus. target matches the
            // controller name used in Select apart from its namespace root.
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutSituationByPigStatus";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The farm code always comes from row 0 of App.dt_PigFarm. Both dates are sent as the
            // pickers' raw text.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("startQueryDate", dpStartQueryDate.Text);
            dic.Add("endQueryDate", dpEndQueryDate.Text);
            // One dictionary, holding farmCode, startQueryDate and endQueryDate, is the whole
            // parameter set.
            cm.aryList.Add(dic);
            byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // Only this send is guarded; an exception it throws is reported in a message box
                // and the request is not retried.
                App.tcpClient.Send(bytesSend, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region 跳转页面
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }
        #endregion

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The exporter receives the XAML element named table and this caption string.
            new NPOIExport().ExportFlowDocumentTable(table, "时间段不同阶段母猪死淘表");
        }
    }
}
