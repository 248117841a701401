/*
 * Requests a mating-to-farrowing trapezoid report from a chosen start date. Page_Loaded caches the
 * scroll viewer's FlowDocument and its first block as table, and sends no query by itself.
 * FindData checks the date and then sends farm code and start date as a SelectData request that
 * names the server-side class. The reply goes through ReivceSelect to the dispatcher thread, where
 * Select passes the page and the reply to C_matingParturitionTrapezoid; export writes the cached
 * table.
 */
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Mating;
using DataModule;
using DataModule.Method;
using midaVo.Method;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Documents;


namespace midaVo.Pages.PagesClient.DataAnalysis.Mating
{
    /// <summary>
    /// 配种到分娩梯形图
    /// </summary>
    public partial class PageMatingParturitionTrapezoid : Page, InterNetMessage
    {
        // 定义委托方法
        public delegate void HandlerSelect(ClassMsg cmRecv);        // 1、报表
        public delegate void HandlerInsert(ClassMsg cmRecv);        // 2、--
        public delegate void HandlerEdit(ClassMsg cmRecv);          // 3、--
        public delegate void HandlerDelete(ClassMsg cmRecv);        // 4、--
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);  // 5、--

        // 定义委托方法
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        // 流文档对象
        public FlowDocument fd = null;
        public Table table = null;

        public PageMatingParturitionTrapezoid()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region 4个方法 供tcpclient调用（由于我用了if else的方式处理消息分类回调，所以对应的方法没有真正处理消息）
        /// <summary>
        /// BeginInvoke queues Select onto the page's dispatcher and returns without waiting, so the
        /// controller runs on the UI thread.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv); // 数据库查询，load处理
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {

        }

        public void ReivceEdit(ClassMsg cmRecv)
        {


        }

        public void ReivceDelete(ClassMsg cmRecv)
        {


        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {

        }

        #endregion

        #region 5个方法 接收消息
        public void Select(ClassMsg cmRecv)
        {
            // A fresh controller is made for each reply and is handed this page so it can write
            // into it.
            C_matingParturitionTrapezoid c = new C_matingParturitionTrapezoid();
            c.Select(this, cmRecv);
        }

        public void Insert(ClassMsg cmRecv)
        {
        }

        public void Edit(ClassMsg cmRecv)
        {
        }

        public void Delete(ClassMsg cmRecv)
        {

        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            
        }
        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //添加窗体改变事件（最大最小化）
            App.addSourceToDic(this, false);

            // The result of addSourceToDic is not checked here, so the document is cached on every
            // load. fdScroll.fdsvMain must already hold its Document when Loaded fires.
            fd = fdScroll.fdsvMain.Document;
            // The as cast yields null when the first block is not a Table, which leaves table
            // null.
            table = fd.Blocks.ElementAt(0) as Table;

            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        private void FindData()
        {
            // A blank or whitespace-only start date shows a message and sends nothing. Any other
            // text is sent as typed, without being parsed.
            if (this.dpStartDate.Text.Trim() == "")
            {
                System.Windows.MessageBox.Show("开始日期不能为空！");
            }
            else
            {
                // Same message shape as the sibling report pages: a SelectData request with no
                // result popup, marked as a manual query, with source set to this page's type
                // name.
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.SelectData;
                cm.mtype = msgType.SendRequest;
                cm.msgRltDisplay = false;             // 是否弹出操作结果提示框
                cm.displayDisabled = true;
                cm.isManualQuery = true;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.DataAnalysis.Mating.C_matingParturitionTrapezoid";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The farm code comes from the first row of App.dt_PigFarm; the start date is sent
                // as the picker's text.
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dic.Add("startDate", dpStartDate.Text);
                cm.aryList.Add(dic);

                Byte[] bytmMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    // Send exceptions are caught and shown in a message box; the reply comes back
                    // later through ReivceSelect.
                    App.tcpClient.Send(bytmMsg, true);
                }
                catch (Exception er)
                {
                    System.Windows.MessageBox.Show(er.Message);
                }
            }
           
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        private void dpStartDate_Loaded(object sender, RoutedEventArgs e)
        {
            // Midnight today is the last date the calendar displays, so later dates are not
            // offered in the calendar.
            dpStartDate.DisplayDateEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the cached table under the report title.
            NPOIExport export = new NPOIExport();
            export.ExportFlowDocumentTable(table, "配种到分娩梯形图");
        }

    }
}
