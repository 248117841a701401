/*
 * Lets the user pick a start and end date, checks the range, and sends a select request for the
 * current farm through App.tcpClient. The reply arrives through ReivceSelect, which queues Select
 * on the page's dispatcher. Select then passes the reply and this page to a new
 * C_dieoutCauseByParity2And3 controller. Button_Click hands clicks to the shared transt field, and
 * btnExport_Click writes the table element out through NPOIExport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace midaVo.Pages.PagesClient.DataAnalysis.Dieout
{
    /// <summary>
    /// PageDieoutCauseByParity2And3.xaml 的交互逻辑
    /// </summary>
    public partial class PageDieoutCauseByParity2And3 : Page, InterNetMessage
    {
        /// <summary>
        /// One instance is created with the page and reused by every Button_Click; no other member
        /// in this class touches it.
        /// </summary>
        private midaVo.Control.Client.DataAnalysis.DataAnalysisPublicTranst transt = new midaVo.Control.Client.DataAnalysis.DataAnalysisPublicTranst();
        #region 窗口必备函数
        /// <summary>
        /// These fields are set once in the constructor. ReivceSelect passes mothedSelect to the
        /// dispatcher, so it must be non-null before any reply is received.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        public PageDieoutCauseByParity2And3()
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
            // BeginInvoke queues the call asynchronously on the dispatcher that owns this page.
            // Select and the controller it builds therefore run on the UI thread, whichever thread
            // calls this, and this method returns before the reply is handled.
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
            // A new controller instance is built for each received message and is given both this
            // page and that message.
            new midaVo.Control.Client.DataAnalysis.Dieout.C_dieoutCauseByParity2And3().Select(this, cmRecv);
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

            // Loaded can fire again whenever the page re-enters the visual tree, so this call and
            // MaxWindowClient run on each such load. The boolean result is not acted on here.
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
            // Whitespace-only text counts as empty, but the untrimmed text is what gets sent
            // further down.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }
            // Only a start strictly later than the end is rejected, so a one-day range with equal
            // start and end passes. Both strings are parsed with the current culture.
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
            // source carries this page's class name, PageDieoutCauseByParity2And3. target names a
            // class that shares its name with the controller used in Select but sits under a
            // different namespace root.
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutCauseByParity2And3";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Only the first row of App.dt_PigFarm supplies the farm code. The dates go as the
            // date pickers' text, not as the parsed DateTime values.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("startQueryDate", dpStartQueryDate.Text);
            dic.Add("endQueryDate", dpEndQueryDate.Text);
            // The request carries exactly one parameter dictionary, keyed farmCode, startQueryDate
            // and endQueryDate.
            cm.aryList.Add(dic);
            byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            // Only the send sits inside the try, so serialization above runs outside it. An
            // exception from Send is shown in a message box and nothing is retried.
            try
            {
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
            // Passes the XAML element named table together with this caption string to the
            // exporter.
            new NPOIExport().ExportFlowDocumentTable(table, "时间段胎次死淘原因占比");
        }
    }
}
