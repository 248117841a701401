/*
 * Shows a yearly mating-to-farrowing rate report. On load it fills a year combo with the current
 * and nine previous years and a mode combo with two calculation modes, then requests data at once.
 * FindData relabels the header row of the FlowDocument table for the chosen mode and sends a
 * SelectData request that names the server-side class and carries farm code, year and mode. The
 * reply comes back through ReivceSelect, which queues Select onto the page's dispatcher, and
 * Select hands the page and the reply to C_matingParturitionRate to fill the table. Export writes
 * that same table out through NPOIExport.
 */
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Mating;
using DataModule;
using DataModule.Method;
using midaVo.Method;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using System.Windows.Documents;


namespace midaVo.Pages.PagesClient.DataAnalysis.Mating
{
    /// <summary>
    /// 配种分娩率
    /// </summary>
    public partial class PageMatingParturitionRate : Page, InterNetMessage
    {
        // 定义委托方法
        public delegate void HandlerSelect(ClassMsg cmRecv);        // 1、报表
        public delegate void HandlerInsert(ClassMsg cmRecv);        // 2、--
        public delegate void HandlerEdit(ClassMsg cmRecv);          // 3、--
        public delegate void HandlerDelete(ClassMsg cmRecv);        // 4、--
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);  // 5、--

        // 定义委托方法
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Shared by every click routed to Button_Click, which passes its sender to TranstAction.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        public PageMatingParturitionRate()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);

        }

        #region 4个方法 供tcpclient调用（由于我用了if else的方式处理消息分类回调，所以对应的方法没有真正处理消息）
        /// <summary>
        /// Called from the network side. BeginInvoke queues Select on the page's dispatcher and
        /// returns at once, so the controller that writes into the page's controls runs on the UI
        /// thread rather than on the caller's thread.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv); // 数据库查询，load处理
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

        #region 5个方法 接收消息
        public void Select(ClassMsg cmRecv)
        {
            // A new controller is made for each reply and is given the page itself, so it can
            // write the result into the page.
            C_matingParturitionRate c = new C_matingParturitionRate();
            c.Select(this, cmRecv);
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

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //添加窗体改变事件（最大最小化）
            if (App.addSourceToDic(this, false))
            {
                // Runs only when addSourceToDic returns true. When it returns false the combos
                // stay unfilled and no query is sent, but MaxWindowClient below still runs.
                Dictionary<string, string> dicYear = new Dictionary<string, string>();
                // Ten entries, newest first: a current year N yields N, N-1, down to N-9. Key and
                // shown text are the same string, so cmbYear.Text read in FindData equals the key.
                for (int i = 0; i < 10; i++)
                {
                    dicYear.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                }
                this.cmbYear.ItemsSource = dicYear;
                cmbYear.DisplayMemberPath = "Value";
                cmbYear.SelectedValuePath = "Key";

                Dictionary<string, string> dicType = new Dictionary<string, string>();
                // Keys "1" and "2" are the mode codes that FindData tests and sends as "type"; the
                // values are only display text.
                dicType.Add("1", "以配种月份(配种追溯方式)计算");
                dicType.Add("2", "以预产期月份（分娩回溯方式）计算");
                this.cmbType.ItemsSource = dicType;
                cmbType.DisplayMemberPath = "Value";
                cmbType.SelectedValuePath = "Key";

                // Index 0 selects the current year and mode 1. This must happen before FindData,
                // which calls SelectedValue.ToString() and would throw on a null selection.
                cmbYear.SelectedIndex = 0;
                cmbType.SelectedIndex = 0;
                FindData();
            }

            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();        
        }

        private void FindData()
        {
            // Header cell 0 of the first row of the first row group. Each relabeled cell must hold
            // a Paragraph as its first block with a Run as its first inline, or these casts throw
            // InvalidCastException.
            Paragraph paragraph = (Paragraph)(table.RowGroups[0].Rows[0].Cells[0].Blocks.ElementAt(0));
            Run run = (Run)(paragraph.Inlines.ElementAt(0));

            // Mode 1 labels cells 0, 1, 2 and 8 for counting by mating month. Mode 2 relabels the
            // same cells for counting by due month and blanks cell 8. All other header cells keep
            // the text from markup.
            if (this.cmbType.SelectedValue.ToString() == "1")
            {
                run.Text = "配种月份";

                Paragraph paragraph1 = (Paragraph)(table.RowGroups[0].Rows[0].Cells[1].Blocks.ElementAt(0));
                Run run1 = (Run)(paragraph1.Inlines.ElementAt(0));
                run1.Text = "配种头数";

                Paragraph paragraph2 = (Paragraph)(table.RowGroups[0].Rows[0].Cells[2].Blocks.ElementAt(0));
                Run run2 = (Run)(paragraph2.Inlines.ElementAt(0));
                run2.Text = "分娩头数";

                Paragraph paragraph8 = (Paragraph)(table.RowGroups[0].Rows[0].Cells[8].Blocks.ElementAt(0));
                Run run8 = (Run)(paragraph8.Inlines.ElementAt(0));
                run8.Text = "妊娠数";
            }
            else if (this.cmbType.SelectedValue.ToString() == "2")
            {
                run.Text = "预产期月份";

                Paragraph paragraph1 = (Paragraph)(table.RowGroups[0].Rows[0].Cells[1].Blocks.ElementAt(0));
                Run run1 = (Run)(paragraph1.Inlines.ElementAt(0));
                run1.Text = "预产分娩头数";

                Paragraph paragraph2 = (Paragraph)(table.RowGroups[0].Rows[0].Cells[2].Blocks.ElementAt(0));
                Run run2 = (Run)(paragraph2.Inlines.ElementAt(0));
                run2.Text = "预产实际分娩头数";

                Paragraph paragraph8 = (Paragraph)(table.RowGroups[0].Rows[0].Cells[8].Blocks.ElementAt(0));
                Run run8 = (Run)(paragraph8.Inlines.ElementAt(0));
                run8.Text = "";
            }

            // Built and sent after the headers change, whichever mode is chosen; the reply arrives
            // later through ReivceSelect.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;             // 是否弹出操作结果提示框
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.DataAnalysis.Mating.C_matingParturitionRate";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The farm code comes from the first row of App.dt_PigFarm, so that table must hold at
            // least one row by now.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("year", cmbYear.Text);
            dic.Add("type", this.cmbType.SelectedValue.ToString());
            cm.aryList.Add(dic);
            
            Byte[] bytmMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // Only the Send call is inside the try; a send exception is shown in a message box
                // and the table keeps its current rows.
                App.tcpClient.Send(bytmMsg, true);
            }
            catch (Exception er)
            {
                System.Windows.MessageBox.Show(er.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the table with its current headers and rows, passing the report title as the
            // name.
            NPOIExport export = new NPOIExport();
            export.ExportFlowDocumentTable(table, "配种分娩率");
        }

    }
}
