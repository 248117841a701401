/*
 * Builds a query for one farm over a date range, grouped by one chosen condition, and sends it on
 * the shared TCP client; the reply is handed to C_effectToMatingAndFarrowingByCondition. FindData
 * validates the inputs and writes the chosen condition's text into the report table's first header
 * cell. It then serializes a ClassMsg whose single parameter dictionary carries the farm code,
 * both dates and the condition key. Select results enter through ReivceSelect, which queues Select
 * on the page's dispatcher; the insert, edit, delete and repeat-check hooks are empty. The export
 * button passes that same table to NPOIExport.
 */
using DataModule;
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Farrowing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace midaVo.Pages.PagesClient.DataAnalysis.Farrowing
{
    /// <summary>
    /// PageEffectToMatingAndFarrowingByCondition.xaml 的交互逻辑
    /// </summary>
    public partial class PageEffectToMatingAndFarrowingByCondition : Page, InterNetMessage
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

        /// <summary>
        /// Binds each delegate field to its handler; ReivceSelect depends on mothedSelect being set
        /// here before any reply arrives.
        /// </summary>
        public PageEffectToMatingAndFarrowingByCondition()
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
            // Runs on the UI thread; a fresh C_effectToMatingAndFarrowingByCondition receives this
            // page and the reply message.
            new C_effectToMatingAndFarrowingByCondition().Select(this, cmRecv);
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
                // Keys "1" to "6" are what the server receives as condition, and values are the
                // display text; picking parity (胎次), for example, sends "5".
                Dictionary<String, String> dic = new Dictionary<string, string>();
                dic.Add("1", "断配间隔天数");
                dic.Add("2", "配种月份");
                dic.Add("3", "品种");
                dic.Add("4", "品系");
                dic.Add("5", "胎次");
                dic.Add("6", "公猪");
                // Items bind as KeyValuePairs: Value is shown and Key becomes SelectedValue, and
                // index 0 preselects the weaning-to-mating interval.
                cmbCondition.ItemsSource = dic;
                cmbCondition.DisplayMemberPath = "Value";
                cmbCondition.SelectedValuePath = "Key";
                cmbCondition.SelectedIndex = 0;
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
            // any header text changes or anything is sent.
            if (cmbCondition.SelectedValue == null)
            {
                MessageBox.Show("条件不能为空！");
                return;
            }
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }
            // Both texts are parsed only for this comparison; the request still carries the raw
            // picker text, not a reformatted date.
            if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
                return;
            }
            // Assumes the first cell of the first row starts with a Paragraph whose first inline
            // is a Run; the header then shows the condition's display text, e.g. 品种 when key "3"
            // is chosen.
            Paragraph para1 = table.RowGroups[0].Rows[0].Cells[0].Blocks.ElementAt(0) as Paragraph;
            Run run1 = para1.Inlines.ElementAt(0) as Run;
            run1.Text = cmbCondition.Text;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            // The page's type name goes out as source; target names the server-side class that
            // handles the query.
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.DataAnalysis.Farrowing.C_effectToMatingAndFarrowingByCondition";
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
            // Exports the table, including the header text set by FindData, under this report
            // title.
            nx.ExportFlowDocumentTable(table, "时间段查询条件对配种及产仔影响");
        }
    }
}
