/*
 * Runs a query page that asks the server for non-productive-day figures for one farm between two
 * query dates. The flow is the same as in PageAblactationMatingTrapezoid. FindData checks the two
 * pickers, builds a ClassMsg with the farm code and dates, serializes it and sends it over
 * App.tcpClient. The reply reaches C_nodays.Select through ReivceSelect and the page's dispatcher.
 * The export button writes the element named table to a spreadsheet through NPOIExport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataModule;
using midaVo.Control.Client.DataAnalysis;
using System.Windows.Threading;
using midaVo.Control.Client.DataAnalysis.Nodays;

namespace midaVo.Pages.PagesClient.DataAnalysis.Nodays
{
    /// <summary>
    /// PageNodays.xaml 的交互逻辑
    /// </summary>
    public partial class PageNodays : Page, InterNetMessage
    {
        /// <summary>
        /// Set in the constructor so that the Receive methods can hand a real Delegate to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Shared helper that carries out the actions of the buttons wired to Button_Click.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        public PageNodays()
        {
            InitializeComponent();

            mothedSelect = this.Select;
            mothedInsert = this.Insert;
            mothedEdit = this.Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = this.CheckRepeat;
        }
       
        //查询
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // Queues Select on the UI dispatcher without waiting, so C_nodays always runs on the
            // page's own thread.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        //添加
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {

        }
        //修改
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {

        }
        //删除
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {

        }
        //查重
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {

        }

        public void Select(DataModule.ClassMsg cmRecv)
        {
            // A new C_nodays is created for each reply and receives both this page and the
            // message.
            C_nodays c_nodays = new C_nodays();

            c_nodays.Select(this, cmRecv);

        }
        //添加
        public void Insert(DataModule.ClassMsg cmRecv)
        {

        }
        //修改
        public void Edit(DataModule.ClassMsg cmRecv)
        {

        }
        //删除
        public void Delete(DataModule.ClassMsg cmRecv)
        {

        }
        //查重
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                
            }
            //设置当前窗体满屏大小
            Method.CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        private void FindData()
        {
            // Empty or whitespace-only pickers are refused first. A start later than the end is
            // refused next, and equal dates are allowed.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
                MessageBox.Show("起止时间不能为空！");
            else if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
                MessageBox.Show("开始日期不能大于结束日期！");
            else
            {
                // The flags and the command mark this as a manual select request. Source carries
                // this page's class name, here "PageNodays".
                ClassMsg cmSendTo = new ClassMsg();
                cmSendTo.cmd = msgCommand.SelectData;
                cmSendTo.mtype = msgType.SendRequest;
                cmSendTo.msgRltDisplay = false;
                cmSendTo.displayDisabled = true;
                cmSendTo.isManualQuery = true;
                cmSendTo.source = this.GetType().Name;
                // The target is sent as a plain dotted type name string that names the server-side
                // handler.
                cmSendTo.target = "jnDataServer.Control.Client.DataAnalysis.Nodays.C_nodays";

                Dictionary<string, string> di03 = new Dictionary<string, string>();
                // The farm code comes from the first row of App.dt_PigFarm. The keys
                // startQueryDate and endQueryDate differ from the startDate and endDate keys used
                // by the mating page.
                di03.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                di03.Add("startQueryDate", dpStartQueryDate.Text);
                di03.Add("endQueryDate", dpEndQueryDate.Text);
                cmSendTo.aryList.Add(di03);
                byte[] sendData = DataModule.Method.Method.GetBinaryFormatData(cmSendTo);
                try
                {
                    // A failed send shows the exception text and sends nothing further.
                    App.tcpClient.Send(sendData, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport npoiExport = new NPOIExport();
            // The sheet title says the rows are non-productive days queried by date range.
            npoiExport.ExportFlowDocumentTable(table, "根据日期区间查询非生产天数");
        }
    }
}
