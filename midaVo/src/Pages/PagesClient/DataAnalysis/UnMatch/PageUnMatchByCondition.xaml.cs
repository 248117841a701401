/*
 * Queries the server for this page's report for the current farm over a date range, split by one
 * condition chosen from a combo box. Page_Loaded fills the combo with five keyed options. FindData
 * checks the selection and the dates, writes the chosen option's text into the table's first cell,
 * then sends the farm code, dates and condition key in a serialized ClassMsg. The reply goes
 * through ReivceSelect, which queues Select on the dispatcher. Select hands the message and this
 * page to C_UnMatchByCondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DataModule;
using DataModule.Method;
using midaVo.Method;
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.UnMatch;

namespace midaVo.Pages.PagesClient.DataAnalysis.UnMatch
{
    /// <summary>
    /// PageUnMatchByCondition.xaml 的交互逻辑
    /// </summary>
    public partial class PageUnMatchByCondition : Page, InterNetMessage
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
        /// InitializeComponent runs first so the controls exist, then each delegate is bound.
        /// ReivceSelect relies on mothedSelect being set.
        /// </summary>
        public PageUnMatchByCondition()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// BeginInvoke moves handling of the reply onto this page's Dispatcher thread and returns
        /// at once, leaving Select to run later.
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
            // Each reply gets its own C_UnMatchByCondition, which receives this page so it can
            // fill the page's controls.
            new C_UnMatchByCondition().Select(this, cmRecv);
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
            // The combo box is filled only when this call returns true. The window is sized in
            // both cases.
            if (App.addSourceToDic(this, false))
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // The keys are the strings "1" to "5". The key becomes SelectedValue and is sent
                // as "condition", while the Value is what the user sees.
                dic.Add("1", "配种员");
                dic.Add("2", "公猪");
                dic.Add("3", "品种");
                dic.Add("4", "品系");
                dic.Add("5", "胎次");

                this.cmbCondition.ItemsSource = dic;
                this.cmbCondition.DisplayMemberPath = "Value";
                this.cmbCondition.SelectedValuePath = "Key";
                // With index -1, nothing is selected, so FindData rejects a query until the user
                // picks an option.
                this.cmbCondition.SelectedIndex = -1;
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
            // The checks run in order, and the first one that fails shows its message and stops.
            // The condition is checked before the dates.
            if (cmbCondition.SelectedValue == null)
            {
                MessageBox.Show("类型不能为空！");
                return;
            }
            else if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }
            else if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
                return;
            }
            // The first cell of the first row of the table's first row group must start with a
            // Paragraph whose first inline is a Run, or the cast yields null and the next lines
            // throw.
            Paragraph pgh = (this.table.RowGroups[0].Rows[0].Cells[0].Blocks.ElementAt(0) as Paragraph);
            Run run = pgh.Inlines.ElementAt(0) as Run;
            // The header shows the selected option's text. For example, picking key "2" writes its
            // display label here while "2" is sent. This happens before sending, so the header
            // changes even if the send fails.
            run.Text = cmbCondition.Text;

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;//设置显示不可用，即整个窗作不可用
            cmSend.isManualQuery = true;
            // This gives "PageUnMatchByCondition", the type name without its namespace.
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.UnMatch.C_UnMatchByCondition";

            Dictionary<string, string> mDic = new Dictionary<string, string>();
            // Row zero of App.dt_PigFarm supplies the farm code, so that table must not be empty
            // when querying.
            mDic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            mDic.Add("startQueryDate", dpStartQueryDate.Text);
            mDic.Add("endQueryDate", dpEndQueryDate.Text);
            // The key string, not the display text, is what the request carries.
            mDic.Add("condition", cmbCondition.SelectedValue.ToString());

            //数据提交
            cmSend.aryList.Add(mDic);
            byte[] vs = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            // Only the send is inside the try. On failure, the message is shown and the query is
            // not repeated.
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
            // Exports the page's FlowDocument table, including the header written by FindData,
            // under the fixed title given here.
            new NPOIExport().ExportFlowDocumentTable(this.table, "某一时间段内不同因素失配表");
        }
    }
}
