/*
 * Builds a yearly report page for one farm, chosen by year alone. On load it fills the year list,
 * picks the newest year and sends a select request. The Find button first cuts table and tableDay
 * back to their first row group, then sends the same request again. The request is a serialized
 * ClassMsg with farm code and year, sent over the app's TCP client. A reply comes in through
 * ReivceSelect, which queues Select on the page's dispatcher, where C_ConsumeMaterielYimiaoByYear
 * receives the page and the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using DataModule;
using DataModule.Method;
using System.Data;
using midaVo.Control.Client.ReportCenter;
using midaVo.Control.Client.ReportCenter.MaterielStock;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.ReportCenter.MaterielStock
{
    public partial class PageConsumeMaterielYimiaoByYear : Page, InterNetMessage
    {
        /// <summary>
        /// There is one delegate type per kind of server message, and each takes the received
        /// ClassMsg. The constructor binds one instance of each to the method with the same role.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        public HandlerSelect mothedSelect;   //兽药疫苗一年消耗的方法
        public HandlerInsert mothedInsert;  //接受Insert函数消息的方法 
        public HandlerEdit mothedEdit;     //接受Edit函数消息的方法 
        public HandlerDelete mothedDelete;  //接受Delete函数消息的方法 
        public HandlerCheckRepeat mothedCheckRepeat;//接受检测重复函数的方法
        /// <summary>
        /// This helper lives as long as the page, and Button_Click forwards every clicked sender to
        /// it.
        /// </summary>
        MaterielStockPublicTranst transt = new MaterielStockPublicTranst();
        public PageConsumeMaterielYimiaoByYear()
        {
            InitializeComponent();
            // ReivceSelect queues mothedSelect, so it has to be bound here, before Page_Loaded
            // sends the first request.
            mothedSelect = new HandlerSelect(this.Select);  //初始化 
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);       //初始化 
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);//初始化
        }
        /*添加与数据管理服务器交互的函数*/
        #region Pages交互的函数

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select and returns at once, and Select then runs on the thread
            // that owns the page's controls.
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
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

        /*重载接受检测重复数据的消息方法*/
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
        }
        

        /*------以下进行双工处理--------------*/
        /*------1.接受到select消息后的动作---------------*/
        public void Select(ClassMsg cmRecv)
        {
            // A new control object is made for each reply and receives this page and the reply
            // message.
            C_ConsumeMaterielYimiaoByYear year = new C_ConsumeMaterielYimiaoByYear();
            year.Select(this, cmRecv);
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

        /*接受检测重复数据的消息方法*/
        public void CheckRepeat(ClassMsg cmRecv)
        {
        }
        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The year list is filled and the first query is sent only when addSourceToDic returns
            // true. CtrlsOper.MaxWindowClient runs either way.
            if (App.addSourceToDic(this, false))
            {
                Dictionary<string, string> years = new Dictionary<string, string>();    //选择年份
                // The list holds ten years, newest first: if the current year is N, the entries
                // are N down to N-9, each used as both key and label.
                for (int i = 0; i < 10; i++)
                {
                    years.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                }
                cmbYear.ItemsSource = years;
                cmbYear.DisplayMemberPath = "Value";
                cmbYear.SelectedValuePath = "Key";
                cmbYear.SelectedIndex = 0;
                FindData();
            }
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Only the row group at index 1 is removed from each table, and the first one is kept.
            // A table with a single group is left as it is. The query sent on load skips this
            // step.
            if (table.RowGroups.Count > 1)
            {
                table.RowGroups.RemoveAt(1);
            }
            if (tableDay.RowGroups.Count > 1)
            {
                tableDay.RowGroups.RemoveAt(1);
            }
            FindData();
        }

        #region 创建查询的消息类型
        /// <summary>
        /// 查询数据
        /// </summary>
        private void FindData()
        {
            // If the year text is empty, a message is shown and no request is built.
            if (cmbYear.Text=="")
            {
                MessageBox.Show("年份不能为空！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;                  //连接指令类型为查询
            cmSend.mtype = msgType.SendRequest;            //连接类型为请求
            cmSend.msgRltDisplay = false;              //结果不显示
            cmSend.displayDisabled = true;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;        //连接客户端
            cmSend.target = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_ConsumeMaterielYimiaoByYear";   //连接服务端

            //开始查询
            Dictionary<string, string> d = new Dictionary<string, string>();

            // Only the first row of App.dt_PigFarm is read, so a farm row must be loaded first.
            d.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            d.Add("year", cmbYear.Text);

            cmSend.aryList.Add(d);

            // Serialization sits outside the try, so only exceptions thrown by Send reach the
            // message box.
            Byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend); //序列化消息对象，序列化为字节数组
            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport export = new NPOIExport();
            export.ExportFlowDocumentTable(table, "兽药疫苗消耗");
            // The day table is exported only when it holds more than its first row group.
            if (tableDay.RowGroups.Count > 1)
            {
                // The first block of the first cell in tableDay's second row group is taken as a
                // Paragraph, and its text is read for the export name.
                Paragraph paragraph = tableDay.RowGroups[1].Rows[0].Cells[0].Blocks.ElementAt(0) as Paragraph;//表格中第1行第1个单元格
                TextRange txt = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                // Convert.ToDateTime parses with the current culture, so the cell text must be a
                // date, and only its month is kept: a date in month 3 gives the name
                // 兽药疫苗消耗_3月份的数据.
                DateTime d = Convert.ToDateTime(txt.Text);
                export.ExportFlowDocumentTable(tableDay, "兽药疫苗消耗_" + d.Month.ToString() + "月份的数据");
            }
        }
    }
}
