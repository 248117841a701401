/*
 * Lets the user choose one of the last ten years and sends a select request for that year and the
 * current farm over App.tcpClient. Page_Loaded fills the year combo, and FindData reads its text
 * without any further check. Replies come in through ReivceSelect, which queues Select on the UI
 * dispatcher, and Select passes them with this page to a new C_dieoutSituationByYear controller.
 * Button_Click forwards to the shared transt field and btnExport_Click exports the table element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace midaVo.Pages.PagesClient.DataAnalysis.Dieout
{
    public partial class PageDieoutSituationByYear : Page, InterNetMessage
    {
        /// <summary>
        /// One instance per page, reused by every Button_Click and used by nothing else here.
        /// </summary>
        private midaVo.Control.Client.DataAnalysis.DataAnalysisPublicTranst transt = new midaVo.Control.Client.DataAnalysis.DataAnalysisPublicTranst();
        #region 窗口必备函数
        /// <summary>
        /// Set in the constructor; ReivceSelect queues mothedSelect, so it must be assigned before
        /// any reply is received.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        public PageDieoutSituationByYear()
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
            // BeginInvoke returns at once and runs Select later on the page's own dispatcher
            // thread, where the controller can safely reach WPF controls.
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
            // A new controller is made for every received message and given both this page and
            // that message.
            new midaVo.Control.Client.DataAnalysis.Dieout.C_dieoutSituationByYear().Select(this, cmRecv);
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

            // The year list is built only when this call returns true. If it returns false the
            // combo stays empty, and FindData then sends an empty year.
            if (App.addSourceToDic(this, false))
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Adds ten entries from the current year backwards, so with current year Y the
                // keys run Y, Y-1, down to Y-9. Each key and value are the same string, which
                // keeps Dictionary.Add free of duplicate keys.
                for (int yearIndex = 0; yearIndex < 10; yearIndex++)
                {
                    dic.Add((DateTime.Now.Year - yearIndex).ToString(), (DateTime.Now.Year - yearIndex).ToString());
                }
                // A Dictionary binds as KeyValuePair items, hence Value as the display path and
                // Key as the selected-value path. SelectedIndex 0 picks the current year.
                this.cmbYear.ItemsSource = dic;
                this.cmbYear.DisplayMemberPath = "Value";
                this.cmbYear.SelectedValuePath = "Key";
                this.cmbYear.SelectedIndex = 0;
            }
            // Runs on every load, whether or not the year list was built.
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
            // Unlike the date-range pages, no input check comes before the request.
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            // source is this class name, PageDieoutSituationByYear, and target reuses the
            // controller name from Select under another namespace root.
            cm.target = "jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutSituationByYear";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // cmbYear.Text shows the Value, which equals the Key, so the selected year string is
            // sent. Only row 0 of App.dt_PigFarm supplies the farm code.
            dic.Add("year", cmbYear.Text);
            cm.aryList.Add(dic);
            byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // Only the send is inside the try; an exception it throws is shown in a message
                // box and nothing is retried.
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
            // Passes the XAML element named table and this caption string to the exporter.
            new NPOIExport().ExportFlowDocumentTable(table, "死淘基本表");
        }
    }
}
