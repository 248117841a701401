/*
 * A WPF page that queries a server with farmCode as its only parameter and passes the reply to
 * C_BackdartTbbq. On load the page registers itself with App.addSourceToDic and, if that returns
 * true, sends the query immediately; btnFind repeats it. FindData packs a DataModule.ClassMsg,
 * serializes it and sends it through App.tcpClient. The reply enters through ReivceSelect, which
 * queues Select on the page's Dispatcher, and the other four InterNetMessage methods are empty.
 */
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Backdart;
using midaVo.Method;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace midaVo.Pages.PagesClient.DataAnalysis.Backdart
{
    /// <summary>
    /// PageBackdartTbbq.xaml 的交互逻辑
    /// </summary>
    public partial class PageBackdartTbbq : Page, InterNetMessage
    {
        #region 声明
        /// <summary>
        /// Delegate types matching the interface methods; they let the page's methods be passed to
        /// Dispatcher.BeginInvoke, which takes a Delegate.
        /// </summary>
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);

        /// <summary>
        /// 要查询的方法委托
        /// </summary>
        public HandlerSelect mothedSelect;
        /// <summary>
        /// 要添加的方法委托
        /// </summary>
        public HandlerInsert mothedInsert;
        /// <summary>
        /// 要编辑的方法委托
        /// </summary>
        public HandlerEdit mothedEdit;
        /// <summary>
        /// 要删除的方法委托
        /// </summary>
        public HandlerDelete mothedDelete;
        /// <summary>
        ///要检查重复的方法委托
        /// </summary>
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// A single helper kept for the page's lifetime and used by Button_Click.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        #endregion 声明


        #region 构造和初始化
        /// <summary>
        /// Controls are built by InitializeComponent first; the delegates are bound afterwards, so
        /// mothedSelect is ready before Page_Loaded can send the first query.
        /// </summary>
        public PageBackdartTbbq()
        {
            InitializeComponent();

            //初始化加载method
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #endregion 构造和初始化


        #region 接口继承

        /// <summary>
        /// 查询方法派发
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // Queues mothedSelect with cmRecv on the Dispatcher that owns this page and returns
            // without waiting, so Select can safely update controls on that thread.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        /// <summary>
        /// 添加方法派发
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 编辑方法派发
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 删除方法派发
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 存在性检查
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }
        #endregion 接口继承



        #region 方法处理

        /// <summary>
        /// Builds a new C_BackdartTbbq for each reply and hands it this page and the message; the
        /// page keeps no reference to it.
        /// </summary>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            new C_BackdartTbbq().Select(this, cmRecv);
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
        #endregion 方法处理



        #region 页面事件

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The query is sent on load only when App.addSourceToDic returns true; otherwise the
            // page waits for btnFind. The window is maximized either way.
            if (App.addSourceToDic(this, false))
            {
                FindData();
            }
            //窗体最大化
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        /// <summary>
        /// Takes no input from the page: every call sends the same request built from
        /// App.dt_PigFarm, so btnFind only repeats the load-time query.
        /// </summary>
        private void FindData()
        {
            //发送查询命令
            DataModule.ClassMsg cm = new DataModule.ClassMsg()
            {
                cmd = DataModule.msgCommand.SelectData,
                mtype = DataModule.msgType.SendRequest,
                msgRltDisplay = false,
                displayDisabled = true,
                isManualQuery = true,
                source = this.GetType().Name,
                target = "jnDataServer.Control.Client.DataAnalysis.Backdart.C_BackdartTbbq"
            };
            // Rows[0] requires App.dt_PigFarm to hold at least one row; farmCode is the only
            // parameter in the single dictionary.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(dict);

            // Serialization sits outside the try; only the send is guarded, so a send failure
            // shows its message in a box instead of escaping the caller.
            byte[] clientSendData = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(clientSendData, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Forwards the clicked control to transt.TranstAction, which decides from the sender what
        /// to do.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        /// <summary>
        /// Each click creates a new NPOIExport and passes it the page's table control with a fixed
        /// title.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport npoi = new NPOIExport();
            npoi.ExportFlowDocumentTable(table, "调膘前背膘厚");
        }
        #endregion 页面事件
    }
}
