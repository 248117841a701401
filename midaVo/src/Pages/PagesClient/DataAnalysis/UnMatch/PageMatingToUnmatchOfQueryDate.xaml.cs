/*
 * Lets the user send a date-based query for the current farm and shows the reply as an exportable
 * table. FindData packs the farm code and date into a ClassMsg, serializes it and sends it through
 * App.tcpClient. A reply handed to ReivceSelect is queued to the UI thread, where Select passes
 * the page to C_matingToUnmatchOfQueryDate to fill table and scroll. Only the select path does any
 * work; the other interface members are empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DataModule;
using midaVo.Method;
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.UnMatch;
using System.Data;

namespace midaVo.Pages.PagesClient.DataAnalysis.UnMatch
{
    /// <summary>
    /// PageMatingToUnmatchOfQueryDate.xaml 的交互逻辑
    /// </summary>
    public partial class PageMatingToUnmatchOfQueryDate : Page, InterNetMessage
    {
        #region 接口强制实现
        /// <summary>
        /// These delegate types and fields let each handler be passed to Dispatcher.BeginInvoke.
        /// The constructor binds each one to its matching method.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        public PageMatingToUnmatchOfQueryDate()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on the page's dispatcher and returns at once. The table is
            // therefore built on the UI thread, which WPF requires for touching controls, whatever
            // thread delivers the reply.
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public void ReivceInsert(ClassMsg cmRecv) { }
        public void ReivceEdit(ClassMsg cmRecv) { }
        public void ReivceDelete(ClassMsg cmRecv) { }
        public void ReivceCheckRepeat(ClassMsg cmRecv) { }

        public void Select(ClassMsg cmRecv)
        {
            // Each reply gets a new handler instance, which writes directly into this page's table
            // and scroll.
            new C_matingToUnmatchOfQueryDate().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv) { }
        public void Edit(ClassMsg cmRecv) { }
        public void Delete(ClassMsg cmRecv) { }
        public void CheckRepeat(ClassMsg cmRecv) { }
        #endregion

        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        #region 加载
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this))
            {
            }

            //最大化
            CtrlsOper.MaxWindowClient(this);
        }
        #endregion

        #region 查询
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }
        #endregion

        #region 处理方法
        private void FindData()
        {
            if (this.dpQueryDate.Text == "")
            {
                MessageBox.Show("日期不能空！");
                return;
            }
            else
            {
                ClassMsg cmSend = new ClassMsg();

                cmSend.cmd = msgCommand.SelectData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.msgRltDisplay = false;
                cmSend.displayDisabled = true;
                cmSend.isManualQuery = true;
                // source carries this class's name. target is the full type name of a jnDataServer
                // handler class, given as a plain string.
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_matingToUnmatchOfQueryDate";

                Dictionary<string, string> dic = new Dictionary<string, string>();
                // farmCode comes from the first row of App.dt_PigFarm. If that table has no rows
                // the indexer throws, and because this is outside the try block the exception is
                // not caught here.
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                // The date is sent as the control's text, unparsed, so its format is whatever
                // dpQueryDate displays.
                dic.Add("QueryDate", dpQueryDate.Text);

                cmSend.aryList.Add(dic);

                //序列化cmSend对象  
                Byte[] netMsg = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                // Only the send is guarded. A failed send shows the exception message, and nothing
                // is retried.
                try
                {
                    App.tcpClient.Send(netMsg);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever table currently holds, which is the last result Select rendered,
            // under a fixed title.
            new NPOIExport().ExportFlowDocumentTable(table, "配种到失配间隔、失配时间表");
        }
    }
}
