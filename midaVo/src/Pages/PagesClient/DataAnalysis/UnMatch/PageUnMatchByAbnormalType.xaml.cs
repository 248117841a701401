/*
 * Queries the server for this page's report for the current farm over a start and end date, then
 * shows and exports the returned table. The Find button checks the two date pickers, puts the farm
 * code and both dates into a ClassMsg, serializes it and sends it over App.tcpClient. The reply
 * arrives through ReivceSelect, which queues Select on the page's dispatcher. Select passes the
 * message and this page to C_UnMatchByAbnormalType. Of the five reply kinds, only query replies
 * are acted on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DataModule;
using DataModule.Method;
using midaVo.Method;
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.UnMatch;

namespace midaVo.Pages.PagesClient.DataAnalysis.UnMatch
{
    /// <summary>
    /// PageUnMatchByAbnormalType.xaml 的交互逻辑
    /// </summary>
    public partial class PageUnMatchByAbnormalType : Page, InterNetMessage
    {
        /// <summary>
        /// 功能：处理查询的返回数据
        /// 创建时间：2013-8-21
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        
        /// <summary>
        /// 功能：处理新增的返回数据
        /// 创建时间：2013-8-21
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;

        /// <summary>
        /// 功能：处理更新的返回数据
        /// 创建时间：2013-8-21
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;

        /// <summary>
        /// 功能：处理删除的返回数据
        /// 创建时间：2013-12-1
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;


        /// <summary>
        /// 功能：处理查重的返回数据
        /// 创建时间：2013-8-21
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;


        //设置全局共有的成功返回表数据
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();
        /// <summary>
        /// Each delegate field is bound to the method of the same kind after InitializeComponent.
        /// ReivceSelect needs mothedSelect to be set before any reply comes in.
        /// </summary>
        public PageUnMatchByAbnormalType()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// BeginInvoke queues mothedSelect with the message on this page's Dispatcher, so the reply
        /// is handled on the thread that owns the page's controls. This method returns before
        /// Select runs.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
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
        public void Select(ClassMsg cmRecv)
        {
            // A new C_UnMatchByAbnormalType is created for each reply and given this page, so
            // results reach the page's controls through that class and not through code here.
            new C_UnMatchByAbnormalType().Select(this, cmRecv);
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

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The result of this call has no effect here, because the window is sized either way.
            if (App.addSourceToDic(this, false))
            {
            }
            //设置窗体大小
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        private void FindData()
        {
            // Both pickers are required, and text made only of spaces counts as empty because of
            // Trim.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }
            else if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
                return;
            }

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;//设置显示不可用，即整个窗作不可用
            cmSend.isManualQuery = true;
            // This is the bare class name, "PageUnMatchByAbnormalType", without its namespace.
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_UnMatchByAbnormalType";

            Dictionary<string, string> mDic = new Dictionary<string, string>();
            // The farm code comes from the first row of App.dt_PigFarm, so that table must hold at
            // least one row before any query.
            mDic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The dates are sent as the pickers' display text, without reformatting.
            mDic.Add("startQueryDate", dpStartQueryDate.Text);
            mDic.Add("endQueryDate", dpEndQueryDate.Text);

            //数据提交
            cmSend.aryList.Add(mDic);
            byte[] vs = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            // Only the send is guarded. If it fails, the error text is shown and the query is
            // dropped. Serialization above runs outside this try.
            try
            {
                App.tcpClient.Send(vs, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// 功能：报表点击事件
        /// 创建时间：2013-12-1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //返回数据初始化
            transt.TranstAction(sender);
        }

        /// <summary>
        /// 功能：Excel导出
        /// 创建时间：2014-1-2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports this page's FlowDocument table under the fixed title passed with it.
            new NPOIExport().ExportFlowDocumentTable(this.table, "失配分类表");
        }

    }
}
