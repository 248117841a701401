/*
 * Sends a farrowing query for one farm over a date range, grouped by a chosen condition such as
 * mating technician or boar, and passes the reply to C_farrowingSituationByCondition. FindData
 * validates the condition and dates, then serializes a ClassMsg whose one parameter dictionary
 * holds the farm code, start and end dates and the condition key. The message goes out on the
 * shared TCP client. Unlike the other two pages, this one leaves the report table's header
 * untouched. Replies arrive via ReivceSelect, which queues Select on the dispatcher; the other
 * hooks are empty.
 */
using DataModule;
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Farrowing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace midaVo.Pages.PagesClient.DataAnalysis.Farrowing
{
    /// <summary>
    /// PageFarrowingSituationByCondition.xaml 的交互逻辑
    /// </summary>
    public partial class PageFarrowingSituationByCondition : Page, InterNetMessage
    {
        /// <summary>
        /// One delegate type per message kind, so each handler can be wrapped and passed to
        /// Dispatcher.BeginInvoke, which takes a Delegate.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// 声明实现调用的函数
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Shared helper; Button_Click hands it whichever control was clicked.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        public PageFarrowingSituationByCondition()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #region ImlInterNetMessage创建函数接口
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // Queues Select on this page's UI dispatcher and returns at once, so the calling
            // thread never touches WPF controls directly.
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
        #endregion
        #region ImlInterNetMessage实现函数
        public void Select(ClassMsg cmRecv)
        {
            // Runs on the UI thread; a fresh C_farrowingSituationByCondition receives this page
            // and the reply message.
            new C_farrowingSituationByCondition().Select(this, cmRecv);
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
        #region Page控件事件
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Condition items are filled only when addSourceToDic returns true; the maximize call
            // below runs either way.
            if (App.addSourceToDic(this, false))
            {
                // Keys "1" to "5" are sent as condition; boar (公猪), for example, sends "2" here,
                // while on the mating-and-farrowing page "2" means mating month.
                Dictionary<String, String> dic = new Dictionary<string, string>();
                dic.Add("1", "配种员");
                dic.Add("2", "公猪");
                dic.Add("3", "品种");
                dic.Add("4", "品系");
                dic.Add("5", "胎次");
                cmbCondition.ItemsSource = dic;
                cmbCondition.DisplayMemberPath = "Value";
                cmbCondition.SelectedValuePath = "Key";
                // Index -1 leaves no condition chosen, so a search before the user picks one stops
                // at the first check in FindData.
                cmbCondition.SelectedIndex = -1;
            }
            Method.CtrlsOper.MaxWindowClient(this);
        }
        #endregion
        #region 功能菜单
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }
        #endregion
        /// <summary>
        /// 取数据
        /// </summary>
        private void FindData()
        {
            // Checks run in order, and the first failure shows a message box and returns before
            // anything is sent.
            if (cmbCondition.SelectedValue == null)
            {
                MessageBox.Show("类型不能为空！");
                return;
            }
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }
            // Both texts are parsed only for this comparison; the request carries the raw picker
            // text.
            if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
                return;
            }
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            // The page's type name goes out as source; target names the server-side class that
            // handles the query.
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.DataAnalysis.Farrowing.C_farrowingSituationByCondition";
            Dictionary<String, String> dic = new Dictionary<string, string>();
            // Farm code always comes from the first row of App.dt_PigFarm.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("startQueryDate", dpStartQueryDate.Text);
            dic.Add("endQueryDate", dpEndQueryDate.Text);
            dic.Add("condition", cmbCondition.SelectedValue.ToString());
            cm.aryList.Add(dic);
            // Only the send is inside the try; a failure shows its message and is not retried.
            byte[] btaryRltCnt = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(btaryRltCnt, true);
            }
            catch (Exception ec)
            {
                MessageBox.Show(ec.Message);
            }
        }
        #region 传递计划数据事件
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }
        #endregion
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport nx = new NPOIExport();
            // Exports the table as filled by the reply handler, under this report title.
            nx.ExportFlowDocumentTable(table, "查询条件对产仔的影响");
        }
    }
}
