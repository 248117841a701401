/*
 * Shows mating-to-farrowing rates for a date range, counted either by tracing forward from mating
 * or back from farrowing, and grouped by breeding technician, boar, breed, line or parity. On
 * first setup it fills both pickers, sets the range from one month ago to today and queries at
 * once; the Find button runs the same query. FindData relabels the first header cell for the
 * chosen grouping and sends a SelectData request with the farm code, the trimmed dates and both
 * keys over the shared TCP client. The reply is queued onto the UI thread and passed with this
 * page to C_parturitionRateByCondition.Select.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using midaVo.Control.Client.DataAnalysis;
using DataModule;
using DataModule.Method;
using System.Linq;
using System.Windows.Documents;

namespace midaVo.Pages.PagesClient.DataAnalysis.Mating
{
    /// <summary>
    /// 不同查询类型的配种分娩率
    /// </summary>
    public partial class PageParturitionRateByCondition : Page, InterNetMessage
    {
        /// <summary>
        /// These are bound in the constructor so ReivceSelect can give Dispatcher.BeginInvoke a
        /// Delegate instance.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        
        public PageParturitionRateByCondition()
        {
            this.InitializeComponent();

            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        #region InterNetMessage接口方法

        public void ReivceSelect(ClassMsg cmRecv)
        { 
            // The controller runs on the dispatcher thread, and this call returns without waiting
            // for it.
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

        private DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        #region InterNetMessage方法实现

        public void Select(ClassMsg cmRecv)
        {
            // A new controller is created for each reply and is handed this page and the message.
            new midaVo.Control.Client.DataAnalysis.Mating.C_parturitionRateByCondition().Select(this, cmRecv);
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

        #region 查询

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Pickers, default dates and the first query are set up only when App.addSourceToDic
            // returns true.
            if (App.addSourceToDic(this, false))
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The keys "1" and "2" are sent as "type" for the two tracing methods.
                dic.Add("1", "配种追溯方式");
                dic.Add("2", "分娩回溯方式");
                cmbType.ItemsSource = dic;
                cmbType.DisplayMemberPath = "Value";
                cmbType.SelectedValuePath = "Key";

                Dictionary<string, string> dic1 = new Dictionary<string, string>();
                // The keys "1" to "5" must match the cases of the switch in FindData, which sets
                // the header from the key, not from the shown text.
                dic1.Add("1", "配种员");
                dic1.Add("2", "公猪");
                dic1.Add("3", "品种");
                dic1.Add("4", "品系");
                dic1.Add("5", "胎次");
                cmbCondition.ItemsSource = dic1;
                cmbCondition.DisplayMemberPath = "Value";
                cmbCondition.SelectedValuePath = "Key";

                // Selecting index 0 here keeps SelectedValue non-null for the ToString calls in
                // FindData.
                cmbType.SelectedIndex = 0;
                cmbCondition.SelectedIndex = 0;
                // AddMonths(-1) keeps the day but caps it at the month's last day, so day 31 gives
                // the last day of a shorter previous month. The fixed format makes the empty check
                // pass.
                dpStartQueryDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                dpEndQueryDate.Text = DateTime.Now.ToString("yyyy-MM-dd");

                // The query runs only after the pickers and dates are set, because FindData reads
                // all of them.
                FindData();
            }

            Method.CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        private void FindData()
        {
            // Only emptiness is checked here; the text is not parsed before it is sent.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }

            //更改查询条件
            Paragraph pgtitle = (Paragraph)table.RowGroups[0].Rows[0].Cells[0].Blocks.ElementAt(0);
            Run runTitle = (Run)pgtitle.Inlines.ElementAt(0);
            // SelectedValue is null if setup was skipped, and then ToString throws. A key outside
            // "1" to "5" leaves the previous header text.
            switch (cmbCondition.SelectedValue.ToString())
            {
                case "1": runTitle.Text = "配种员"; break;
                case "2": runTitle.Text = "公猪"; break;
                case "3": runTitle.Text = "品种"; break;
                case "4": runTitle.Text = "品系"; break;
                case "5": runTitle.Text = "胎次"; break;
            }

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.Mating.C_parturitionRateByCondition";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // An empty App.dt_PigFarm throws here, before the try.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The dates are trimmed before sending, in the same way as the empty check.
            dic.Add("startQueryDate", dpStartQueryDate.Text.Trim());
            dic.Add("endQueryDate", dpEndQueryDate.Text.Trim());
            dic.Add("type", cmbType.SelectedValue.ToString());
            dic.Add("condition", cmbCondition.SelectedValue.ToString());
            cmSend.aryList.Add(dic);

            // Only exceptions from Send are caught and shown; serialization errors go to the
            // caller.
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 公用方法
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }
        /// <summary>
        /// 导出
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the table as shown, with the relabelled header, under a fixed title.
            new NPOIExport().ExportFlowDocumentTable(table, "不同查询类型的配种分娩率");
        }

    }
}
