/*
 * Queries the server for this page's report for the current farm at a single query date, then
 * shows and exports the returned table. The Find button requires a date, packs the farm code and
 * that date into a ClassMsg, serializes it and sends it over App.tcpClient. The reply comes back
 * through ReivceSelect, which queues Select on the page's dispatcher. Select passes the message
 * and this page to C_UnMatchByCheckMonthOfQueryDate. Only query replies are acted on.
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
    /// PageUnMatchByCheckMonthOfQueryDate.xaml 的交互逻辑
    /// </summary>
    public partial class PageUnMatchByCheckMonthOfQueryDate : Page, InterNetMessage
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
        /// The delegate fields are bound after InitializeComponent, and mothedSelect must be set
        /// before ReivceSelect is first called.
        /// </summary>
        public PageUnMatchByCheckMonthOfQueryDate()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// The handler is queued on this page's Dispatcher instead of being called directly, so it
        /// runs on the thread that owns the controls, after this method has returned.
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
            // A new C_UnMatchByCheckMonthOfQueryDate per reply receives this page and fills its
            // controls from the message.
            new C_UnMatchByCheckMonthOfQueryDate().Select(this, cmRecv);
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
            // The return value does not change anything here, and the window is sized in every
            // case.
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
            // Only an exactly empty text is rejected here, with no Trim. There is a single date,
            // so no order check is needed.
            if (dpQueryDate.Text == "")
            {
                MessageBox.Show("日期不能空！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;//设置显示不可用，即整个窗作不可用
            cmSend.isManualQuery = true;
            // This resolves to "PageUnMatchByCheckMonthOfQueryDate", the class name without its
            // namespace.
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_UnMatchByCheckMonthOfQueryDate";

            Dictionary<string, string> mDic = new Dictionary<string, string>();
            // Reads the farm code from row zero of App.dt_PigFarm, so at least one row must be
            // loaded before querying.
            mDic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The key here is "QueryDate", and its value is the picker's text as displayed.
            mDic.Add("QueryDate", dpQueryDate.Text);

            //数据提交
            cmSend.aryList.Add(mDic);
            byte[] vs = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            // A failed send is reported in a message box and nothing is retried. Building the
            // bytes above is not covered by this try.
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
            // Exports the page's FlowDocument table under the fixed title given here.
            new NPOIExport().ExportFlowDocumentTable(this.table, "按孕检月份计算失配表");
        }
    }
}
