/*
 * Reports farrowing quality for a date range, split by litter count type (total or healthy
 * piglets) and grouped by breeding technician, boar or parity. On load two pickers are filled with
 * numeric keys and Chinese labels. The Find button checks the inputs, rewrites the header cells of
 * the FlowDocument table to match the chosen type and condition, and sends a SelectData request
 * with the farm code, the dates and both keys. The reply arrives through ReivceSelect, is queued
 * onto the UI thread and is passed with this page to C_farrowingQualityByCondition.Select. Export
 * writes the table, headers included.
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

namespace midaVo.Pages.PagesClient.DataAnalysis.Farrowing
{
    public partial class PageFarrowingQualityByCondition : Page, InterNetMessage
    {
        /// <summary>
        /// These are bound in the constructor so ReivceSelect can hand a Delegate instance to
        /// Dispatcher.BeginInvoke.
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
        public PageFarrowingQualityByCondition()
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
            // The handler is queued on the dispatcher thread, so the table is updated only on the
            // UI thread, and the caller returns at once.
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
            // A fresh controller is created for each reply and receives this page and the message.
            new midaVo.Control.Client.DataAnalysis.Farrowing.C_farrowingQualityByCondition().Select(this, cmRecv);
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
            // The pickers are filled only when App.addSourceToDic returns true.
            if (App.addSourceToDic(this, false))
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The keys "1" and "2" are what the server receives as "type". FindData also
                // relies on index 0 being total piglets when it picks header bands.
                dic.Add("1", "总仔");
                dic.Add("2", "健仔");
                cmbType.ItemsSource = dic;
                cmbType.DisplayMemberPath = "Value";
                cmbType.SelectedValuePath = "Key";

                Dictionary<string, string> dic1 = new Dictionary<string, string>();
                // The keys "1" to "3" are sent as "condition". The label shown is copied into the
                // table header.
                dic1.Add("1", "配种员");
                dic1.Add("2", "公猪");
                dic1.Add("3", "胎次");
                cmbCondition.ItemsSource = dic1;
                cmbCondition.DisplayMemberPath = "Value";
                cmbCondition.SelectedValuePath = "Key";

                // The defaults are set after ItemsSource, so each picker starts on key "1".
                // FindData's null checks fail only when this setup was skipped.
                cmbType.SelectedIndex = 0;
                cmbCondition.SelectedIndex = 0;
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
            // SelectedValue is null when nothing is selected; the check stops the ToString calls
            // further down from throwing.
            if (cmbType.SelectedValue == null)
            {
                MessageBox.Show("猪仔类型不能为空！");
                return;
            }
            if (cmbCondition.SelectedValue == null)
            {
                MessageBox.Show("条件类型不能为空！");
                return;
            }
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }
            // Convert.ToDateTime parses each text with the current culture. Equal dates pass, so a
            // one-day range is allowed.
            if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
                return;
            }

            //更改查询条件
            Paragraph pgtitle = (Paragraph)table.RowGroups[0].Rows[0].Cells[0].Blocks.ElementAt(0);
            // The header is rewritten before sending, so it changes even if Send fails. Each
            // cell's first block must be a Paragraph whose first inline is a Run, or these casts
            // throw.
            Run runTitle = (Run)pgtitle.Inlines.ElementAt(0);
            runTitle.Text = cmbType.Text;

            Paragraph pgtitle1 = (Paragraph)table.RowGroups[0].Rows[1].Cells[0].Blocks.ElementAt(0);
            Run runTitle1 = (Run)pgtitle1.Inlines.ElementAt(0);
            runTitle1.Text = cmbCondition.Text;

            // Cells 1 to 4 of header row 0 are the four grade columns; their texts depend on the
            // type chosen.
            Paragraph pgtitle11 = (Paragraph)table.RowGroups[0].Rows[0].Cells[1].Blocks.ElementAt(0);
            Run runTitle11 = (Run)pgtitle11.Inlines.ElementAt(0);

            Paragraph pgtitle22 = (Paragraph)table.RowGroups[0].Rows[0].Cells[2].Blocks.ElementAt(0);
            Run runTitle22 = (Run)pgtitle22.Inlines.ElementAt(0);

            Paragraph pgtitle33 = (Paragraph)table.RowGroups[0].Rows[0].Cells[3].Blocks.ElementAt(0);
            Run runTitle33 = (Run)pgtitle33.Inlines.ElementAt(0);

            Paragraph pgtitle44 = (Paragraph)table.RowGroups[0].Rows[0].Cells[4].Blocks.ElementAt(0);
            Run runTitle44 = (Run)pgtitle44.Inlines.ElementAt(0);
            // These are header labels only; no grading is done on this page. The total bands are
            // 1-8, 9-11, 12-13 and 14+. Each healthy band is one lower, so a litter of 8 reads as
            // poor under total but fair under healthy.
            if (cmbType.SelectedIndex == 0)
            {
                runTitle11.Text = "差  1-8头";
                runTitle22.Text = "中  9-11头";
                runTitle33.Text = "良  12-13头";
                runTitle44.Text = "优  14头以上";
            }
            else
            {
                runTitle11.Text = "差  1-7头";
                runTitle22.Text = "中  8-10头";
                runTitle33.Text = "良  11-12头";
                runTitle44.Text = "优  13头以上";
            }

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.Farrowing.C_farrowingQualityByCondition";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // An empty App.dt_PigFarm throws here, outside the try.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The dates are sent as raw picker text, not trimmed, though the empty check above
            // trimmed them.
            dic.Add("startQueryDate", dpStartQueryDate.Text);
            dic.Add("endQueryDate", dpEndQueryDate.Text);
            // The keys are sent, not the labels; SelectedValue was checked for null above.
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
            // Exports the table as it stands, with the rewritten headers, under a fixed title.
            new NPOIExport().ExportFlowDocumentTable(table, "时间段查询条件对总仔健仔优良中差的影响");
        }

    }
}
