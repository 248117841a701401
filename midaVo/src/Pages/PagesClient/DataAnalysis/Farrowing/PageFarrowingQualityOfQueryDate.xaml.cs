/*
 * Requests, for one farm and one date, an analysis of litters graded by total born or healthy
 * born, and shows the reply through C_farrowingQualityOfQueryDate. FindData checks the date and
 * type and relabels the report table's header row for the chosen type. It then serializes a
 * ClassMsg carrying the farm code, date and type key and sends it on the shared TCP client.
 * Results come back through ReivceSelect, which queues Select on the dispatcher; the other message
 * hooks are empty. The export button passes the relabelled table to NPOIExport.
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
    /// PageFarrowingQualityOfQueryDate.xaml 的交互逻辑
    /// </summary>
    public partial class PageFarrowingQualityOfQueryDate : Page, InterNetMessage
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
        /// here.
        /// </summary>
        public PageFarrowingQualityOfQueryDate()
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
            // Runs on the UI thread; a fresh C_farrowingQualityOfQueryDate receives this page and
            // the reply message.
            new C_farrowingQualityOfQueryDate().Select(this, cmRecv);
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
            // Type items are filled only when addSourceToDic returns true; the maximize call below
            // runs either way.
            if (App.addSourceToDic(this, false))
            {
                // Key "1" is total born (总仔) and "2" is healthy born (健仔); the key is sent as
                // type, and index 0 makes total born the default.
                Dictionary<String, String> dic = new Dictionary<string, string>();
                dic.Add("1", "总仔");
                dic.Add("2", "健仔");
                cmbType.ItemsSource = dic;
                cmbType.DisplayMemberPath = "Value";
                cmbType.SelectedValuePath = "Key";
                cmbType.SelectedIndex = 0;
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
            // The date text is tested for empty without trimming, is never parsed here, and is
            // sent exactly as shown; an empty type is the second check.
            if (dpQueryDate.Text == "")
            {
                MessageBox.Show("日期不能空！");
                return;
            }
            if (cmbType.SelectedValue == null)
            {
                MessageBox.Show("类型不能空！");
                return;
            }
            // Fetches the first five header cells by position, and each must begin with a
            // Paragraph whose first inline is a Run; cell 0 gets the type's display text.
            Paragraph para1 = table.RowGroups[0].Rows[0].Cells[0].Blocks.ElementAt(0) as Paragraph;
            Run run1 = para1.Inlines.ElementAt(0) as Run;
            run1.Text = cmbType.Text;
            Paragraph para2 = table.RowGroups[0].Rows[0].Cells[1].Blocks.ElementAt(0) as Paragraph;
            Run run2 = para2.Inlines.ElementAt(0) as Run;
            Paragraph para3 = table.RowGroups[0].Rows[0].Cells[2].Blocks.ElementAt(0) as Paragraph;
            Run run3 = para3.Inlines.ElementAt(0) as Run;
            Paragraph para4 = table.RowGroups[0].Rows[0].Cells[3].Blocks.ElementAt(0) as Paragraph;
            Run run4 = para4.Inlines.ElementAt(0) as Run;
            Paragraph para5 = table.RowGroups[0].Rows[0].Cells[4].Blocks.ElementAt(0) as Paragraph;
            Run run5 = para5.Inlines.ElementAt(0) as Run;
            // Index 0 (total born) labels the bands 1-8, 9-11, 12-13 and 14+, and healthy born
            // shifts each band down by one. A litter of 8 therefore sits under 差 in the total-born
            // labels but under 中 (8-10) in the healthy-born labels.
            if (cmbType.SelectedIndex == 0)
            {
                run2.Text = "差  1-8头";
                run3.Text = "中  9-11头";
                run4.Text = "良  12-13头";
                run5.Text = "优  14头以上";
            }
            else {
                run2.Text = "差  1-7头";
                run3.Text = "中  8-10头";
                run4.Text = "良  11-12头";
                run5.Text = "优  13头以上";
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
            cm.target = "jnDataServer.Control.Client.DataAnalysis.Farrowing.C_farrowingQualityOfQueryDate";
            Dictionary<String, String> dic = new Dictionary<string, string>();
            // Farm code always comes from the first row of App.dt_PigFarm, and the date is sent as
            // the picker's text.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("QueryDate", dpQueryDate.Text);
            dic.Add("type", cmbType.SelectedValue.ToString());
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
            // Exports the table with the band labels last written by FindData under this report
            // title.
            nx.ExportFlowDocumentTable(table, "总仔和健仔优良中差分析");
        }
    }
}
