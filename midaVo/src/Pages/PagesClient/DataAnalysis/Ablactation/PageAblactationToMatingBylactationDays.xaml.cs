/*
 * A WPF page that requests a report over a date range from a server and hands the reply to
 * C_ablactationToMatingBylactationDays. btnFind runs FindData, which checks that both date pickers
 * are filled and in order, puts farmCode and both dates into a DataModule.ClassMsg, serializes it
 * and sends it through App.tcpClient. The answer arrives through ReivceSelect, which queues Select
 * on the page's Dispatcher, and Select gives the page and the message to the controller.
 * ReivceSelect is the only InterNetMessage method with a body.
 */
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Ablactation;
using midaVo.Method;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace midaVo.Pages.PagesClient.DataAnalysis.Ablactation
{
    /// <summary>
    /// PageAblactationToMatingBylactationDays.xaml 的交互逻辑
    /// </summary>
    public partial class PageAblactationToMatingBylactationDays : Page, InterNetMessage
    {
        #region 声明
        /// <summary>
        /// Delegate types matching the interface's signature; they wrap the page's methods so that
        /// Dispatcher.BeginInvoke, which takes a Delegate, can queue them.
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
        /// A single helper kept for the page's lifetime and used only by Button_Click.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();
        #endregion 声明


        #region 构造和初始化
        /// <summary>
        /// Controls are created by InitializeComponent before anything else; binding the delegates
        /// afterwards means mothedSelect is ready before Page_Loaded registers the page.
        /// </summary>
        public PageAblactationToMatingBylactationDays()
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
            // Queues mothedSelect with cmRecv on the page's Dispatcher and returns without
            // waiting, so Select runs on the thread that owns the page's controls.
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
        /// A new C_ablactationToMatingBylactationDays is made for each reply and receives this page
        /// together with the message; no reference to it is kept.
        /// </summary>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            new C_ablactationToMatingBylactationDays().Select(this, cmRecv);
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

        /// <summary>
        /// Registers the page with App.addSourceToDic and maximizes the client window; no request
        /// is sent on load, so data appears only after btnFind.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {

            }
            //窗体最大化
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        private void FindData()
        {
            // Blank or all-space picker text counts as empty. Only a start later than the end
            // fails the second test, so a start equal to the end is sent. A failure shows a box
            // and returns with nothing sent.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
            }
            else if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
            }
            else
            {
                // source is filled from this class's runtime name,
                // PageAblactationToMatingBylactationDays; target is a hand-written full type name
                // that no compile-time check covers.
                DataModule.ClassMsg cm = new DataModule.ClassMsg()
                {
                    cmd = DataModule.msgCommand.SelectData,
                    mtype = DataModule.msgType.SendRequest,
                    msgRltDisplay = false,
                    displayDisabled = true,
                    isManualQuery = true,
                    source = this.GetType().Name,
                    target = "jnDataServer.Control.Client.DataAnalysis.Ablactation.C_ablactationToMatingBylactationDays"
                };
                // Rows[0] requires App.dt_PigFarm to have at least one row. Both dates travel as
                // the pickers' raw text, not as the parsed DateTime values, so the server sees the
                // pickers' display format.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dict.Add("startQueryDate", dpStartQueryDate.Text);
                dict.Add("endQueryDate", dpEndQueryDate.Text);
                cm.aryList.Add(dict);

                // Serialization happens outside the try; only the send is guarded, so a send
                // failure is shown in a box rather than leaving the click handler.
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
        }

        /// <summary>
        /// Passes the clicked control to transt.TranstAction, which works out from the sender what
        /// to do.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        /// <summary>
        /// Each click makes a new NPOIExport and passes it the page's table control with a fixed
        /// title.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport npoi = new NPOIExport();
            npoi.ExportFlowDocumentTable(table, "哺乳天数与发情间隔表");
        }

        #endregion 页面事件
    }
}
