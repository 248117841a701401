/*
 * Runs a dieout-cause analysis over a date range, with no grouping factor. FindData checks the
 * start and end dates and sends a SelectData request for the current farm over App.tcpClient. A
 * reply arrives through ReivceSelect, which queues Select on the page's dispatcher, and Select
 * passes the page and the message to a new C_dieoutCause. The export button hands the page's table
 * to NPOIExport.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using midaVo.Control.Client;
using DataModule;
using DataModule.Method;
using midaVo.Control.Client.DataAnalysis.Dieout;
using midaVo.Control.Client.DataAnalysis;

namespace midaVo.Pages.PagesClient.DataAnalysis.Dieout
{
    /// <summary>
    /// PageDieoutCause.xaml 的交互逻辑
    /// </summary>
    public partial class PageDieoutCause : Page,InterNetMessage
    {
        /// <summary>
        /// Each delegate type shares the ClassMsg signature of its handler, so
        /// Dispatcher.BeginInvoke can call it with the message as its only argument.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;//查询交互
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;//插入交互
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;//编辑交互
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;//删除交互
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;//检查重复交互

        //转换方法
        private DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();
        /// <summary>
        /// Binding the delegates before InitializeComponent means they are set before any reply can
        /// be queued.
        /// </summary>
        public PageDieoutCause()
        {
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
            InitializeComponent();
        }
        //接受select消息
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke returns without waiting, and Select later runs on the UI thread that
            // owns this page's controls.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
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
        //查询交互
        public void Select(ClassMsg cmRecv)
        {
            // A new C_dieoutCause is created for each reply and given this page, so nothing
            // carries over between queries.
            C_dieoutCause selectCom = new C_dieoutCause();
            selectCom.Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv) { }
        public void Edit(ClassMsg cmRecv) { }
        public void Delete(ClassMsg cmRecv) { }
        public void CheckRepeat(ClassMsg cmRecv) { }


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The maximise step below runs whatever addSourceToDic returns.
            if (App.addSourceToDic(this,false))
            {
                
               
            }
            //切换窗口大小
            Method.CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        //查询
        private void FindData()
        {
            // Both dates must be present and the start must not be after the end. Equal dates are
            // accepted.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
                MessageBox.Show("起止时间不能为空！");
            else if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
                MessageBox.Show("开始日期不能大于结束日期！");
            else
            {

                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.SelectData;//发送select消息
                cmSend.mtype = msgType.SendRequest;//手动查询
                cmSend.msgRltDisplay = false;//消息返回后，不显示执行完成的消息
                cmSend.displayDisabled = true;
                cmSend.isManualQuery = true;//指示为手动查询
                // source is this page's class name, PageDieoutCause, and target is the receiving
                // class's full type-name string.
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutCause";
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // farmCode comes from the first row of App.dt_PigFarm, which must therefore have
                // at least one row.
                dictionary.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                // The dates are sent as the pickers' text, not as the DateTime values the check
                // above compared.
                dictionary.Add("startQueryDate", dpStartQueryDate.Text);
                dictionary.Add("endQueryDate", dpEndQueryDate.Text);
                cmSend.aryList.Add(dictionary);//查询日期
                // The ClassMsg, with its single dictionary in aryList, is converted to bytes by
                // GetBinaryFormatData.
                byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);//序列化类
                try
                {
                    App.tcpClient.Send(buffer, true);
                }
                catch (Exception ex)
                {
                    
                    // On a send error the exception text is shown and the method returns, with no
                    // retry.
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Hands the clicked control to this page's one DataAnalysisPublicTranst instance, so a
            // single handler serves every button bound to it.
            transt.TranstAction(sender);
        }
        //导出
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            (new NPOIExport()).ExportFlowDocumentTable(table, "时间段死淘原因分析");
        }
    }
}
