/*
 * Shows a table of mating situations for different sows over a date range. On load it defaults the
 * range to the last three months and queries at once. FindData checks that both dates are present
 * and in order, then sends farm code and both date strings as a SelectData request that names the
 * server-side class. ReivceSelect queues the reply to the UI thread, where it is handed with the
 * page to C_matingSituation; export writes the table out.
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


namespace midaVo.Pages.PagesClient.DataAnalysis.Mating
{
    /// <summary>
    /// 不同母猪配种情况表
    /// </summary>
    public partial class PageMatingSituation : Page, InterNetMessage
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

        /// <summary>
        /// Shared by every click routed to Button_Click, which passes its sender to TranstAction.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        public PageMatingSituation()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region 4个方法 供tcpclient调用（由于我用了if else的方式处理消息分类回调，所以对应的方法没有真正处理消息）
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select onto the page's dispatcher and returns at once, so the
            // controller that fills the table runs on the UI thread.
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
            // A new controller is made for each reply and is given this page to write the result
            // into.
            C_matingSituation c = new C_matingSituation();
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
            if (App.addSourceToDic(this, false))
            {
                // Runs only when addSourceToDic returns true. The start is today minus three
                // months and the end is today, both as yyyy-MM-dd. AddMonths clamps the day, so a
                // 31st maps to the last day of a shorter target month. FindData then runs straight
                // away with these values.
                this.dpStartQueryDate.Text = DateTime.Now.AddMonths(-3).ToString("yyyy-MM-dd");
                this.dpEndQueryDate.Text = DateTime.Now.ToString("yyyy-MM-dd");

                FindData();
            }

            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        private void FindData()
        {
            // If either date is blank, a message is shown and no query is sent.
            if (this.dpStartQueryDate.Text.Trim() == "" || this.dpEndQueryDate.Text.Trim() == "")
            {
                System.Windows.MessageBox.Show("起止时间不能为空！" );
            }
            else if (Convert.ToDateTime(this.dpStartQueryDate.Text) > Convert.ToDateTime(this.dpEndQueryDate.Text))
            {
                // Reached when the start, parsed by Convert.ToDateTime under the current culture,
                // is later than the end; equal dates pass. Text that Convert.ToDateTime cannot
                // parse throws FormatException here, outside any try.
                System.Windows.MessageBox.Show("开始日期不能大于结束日期！");
            }
            else
            {
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.SelectData;
                cm.mtype = msgType.SendRequest;
                cm.msgRltDisplay = false;             // 是否弹出操作结果提示框
                cm.displayDisabled = true;
                cm.isManualQuery = true;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.Client.DataAnalysis.Mating.C_matingSituation";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                // Both dates are sent as the pickers' text, not as the parsed values, so the
                // server receives whatever format the pickers show.
                dic.Add("startQueryDate", this.dpStartQueryDate.Text);
                dic.Add("endQueryDate", this.dpEndQueryDate.Text);
                cm.aryList.Add(dic);

                Byte[] bytmMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    // Only Send is guarded; its exception is shown in a message box and the reply
                    // otherwise arrives later through ReivceSelect.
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

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the table as it currently stands, passing the report title as the name.
            NPOIExport export = new NPOIExport();
            export.ExportFlowDocumentTable(table, "不同母猪配种情况表");
        }

    }
}
