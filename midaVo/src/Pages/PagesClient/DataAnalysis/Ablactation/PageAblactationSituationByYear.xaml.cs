/*
 * Page that asks a data server for yearly statistics for the current farm and shows them in a
 * table that can be exported. A find click builds a SelectData request with the farm code and the
 * year, serializes it and sends it over the shared TCP client. The reply comes back through
 * ReivceSelect, which queues the Select delegate on the UI thread. Select then hands the page and
 * message to a new C_ablactationSituationByYear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using DataModule;
using midaVo.Control.Client;
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Ablactation;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.DataAnalysis.Ablactation
{
    /// <summary>
    /// 年断奶发情时间情况统计
    /// </summary>
    public partial class PageAblactationSituationByYear : Page, InterNetMessage
    {
        /// <summary>
        /// One helper is kept for the page's lifetime and reused by every Button_Click.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        /// <summary>
        /// 构造委托事件
        /// </summary>
        public PageAblactationSituationByYear()
        {
            InitializeComponent();

            // ReivceSelect invokes mothedSelect, so it must be bound before a reply arrives.
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }

        #region 请求
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on the page's dispatcher and returns at once, so the reply
            // updates controls on the UI thread.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public void ReivceInsert(ClassMsg cmRecv)
        {

        }

        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public void ReivceEdit(ClassMsg cmRecv)
        {

        }

        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public void ReivceDelete(ClassMsg cmRecv)
        {

        }

        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {

        }

        //查询
        public void Select(ClassMsg cmRecv)
        {
            // A fresh controller gets the page itself on each reply.
            new C_ablactationSituationByYear().Select(this, cmRecv);
        }

        //插入
        public void Insert(ClassMsg cmRecv)
        {

        }

        //修改
        public void Edit(ClassMsg cmRecv)
        {

        }

        //删除
        public void Delete(ClassMsg cmRecv)
        {

        }

        //重复查询
        public void CheckRepeat(ClassMsg cmRecv)
        {

        }
        #endregion


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The year list is filled only when addSourceToDic accepts the page. It holds the
            // current year Y down to Y-9, with the year string as both key and text, and index 0
            // selects Y.
            if (App.addSourceToDic(this))
            {
                Dictionary<string, string> _yearss = new Dictionary<string, string>();
                for (int i = 0; i < 10; i++)
                {
                    _yearss.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                }
                this.cmbYear.ItemsSource = _yearss;
                this.cmbYear.DisplayMemberPath = "Value";
                this.cmbYear.SelectedValuePath = "Key";
                this.cmbYear.SelectedIndex = 0;
            }
            CtrlsOper.MaxWindowClient(this);
        }

        /// <summary>
        /// 查询(放回记录集)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        /// <summary>
        /// 调用查询方法
        /// </summary>
        private void FindData()
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.DataAnalysis.Ablactation.C_ablactationSituationByYear";

            Dictionary<string, string> _dic = new Dictionary<string, string>();
            // The farm code comes from the first row of App.dt_PigFarm, so that table needs at
            // least one row.
            _dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The year is read from the combo's text. Here that text matches the key, since both
            // are the year string, and an empty box sends an empty year.
            _dic.Add("year", this.cmbYear.Text);
            cm.aryList.Add(_dic);

            byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                // A failed send only shows the exception message. Nothing is retried.
                App.tcpClient.Send(bytesSend);
            }
            catch (Exception errMessage)
            {
                MessageBox.Show(errMessage.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked control is passed unchanged to the shared helper.
            transt.TranstAction(sender);
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport npoi = new NPOIExport();
            // Hands the page's table element and a fixed name to NPOIExport. The name is the same
            // on every export.
            npoi.ExportFlowDocumentTable(this.table, "断奶发情基本表");
        }
    }
}
