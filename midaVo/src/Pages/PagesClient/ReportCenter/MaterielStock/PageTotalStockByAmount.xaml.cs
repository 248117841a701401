/*
 * Stock-by-amount report over a date range: the Find button checks the two date pickers and sends
 * a SelectData request with the farm code and both dates over App.tcpClient. The reply comes back
 * later through ReivceSelect, which queues the stored Select delegate on the page's Dispatcher.
 * Select hands the message to a new C_TotalStockByAmount together with the page. Export writes the
 * displayed table through NPOIExport, and other routed button clicks go to a shared
 * MaterielStockPublicTranst. The insert, edit, delete and check-repeat callbacks are there for
 * InterNetMessage and do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataModule;
using midaVo.Method;
using DataModule.Method;
using midaVo.Control.Client.ReportCenter;
using midaVo.Control.Client.ReportCenter.MaterielStock;
using midaVo.Control.Client;
using System.Data;
using System.Windows.Media.Effects;

namespace midaVo.Pages.PagesClient.ReportCenter.MaterielStock
{
    public partial class PageTotalStockByAmount : Page, InterNetMessage
    {
        /// <summary>
        /// The constructor binds these fields to the page's own methods so the receive callbacks
        /// can pass a Delegate object to Dispatcher.BeginInvoke, which does not take a method
        /// group.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// One helper per page instance, and Button_Click forwards every click routed to it.
        /// </summary>
        MaterielStockPublicTranst transt = new MaterielStockPublicTranst();
        public PageTotalStockByAmount()
        {
            InitializeComponent();
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        #region 接收服务器消息回发处理
        /// <summary>
        /// Select
        /// </summary>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // BeginInvoke returns at once and runs Select later on the thread that owns this page,
            // so Select may touch controls whatever thread delivered the reply.
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// Insert
        /// </summary>
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {

        }
        /// <summary>
        /// Edit
        /// </summary>
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {

        }
        /// <summary>
        /// Delete
        /// </summary>
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {

        }
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {

        }
        #endregion
        /// <summary>
        /// 查询结果集绑定
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            // A new C_TotalStockByAmount is made for each reply and gets the page itself so it can
            // reach the page's controls.
            C_TotalStockByAmount me = new C_TotalStockByAmount();
            me.Select(this, cmRecv);
        }
        /// <summary>
        /// 插入记录信息
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Insert(DataModule.ClassMsg cmRecv)
        {
        }
        /// <summary>
        /// 编辑记录信息
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Edit(DataModule.ClassMsg cmRecv)
        {

        }
        /// <summary>
        /// 删除选定的记录数据
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Delete(DataModule.ClassMsg cmRecv)
        {
        }
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
            }

            CtrlsOper.MaxWindowClient(this);
        }
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }
        private void FindData()
        {
            // Trimming makes a picker holding only spaces count as empty, and the method returns
            // before any message is built.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }
            // Only a start strictly later than the end is rejected, so equal start and end dates
            // pass.
            if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
                return;
            }
            ClassMsg _cm = new ClassMsg();
            _cm.cmd = msgCommand.SelectData;
            _cm.mtype = msgType.SendRequest;
            _cm.msgRltDisplay = false;
            _cm.displayDisabled = true;
            _cm.isManualQuery = true;
            // The source is the runtime class name, and the target is the server handler's type as
            // a fully qualified string.
            _cm.source = GetType().Name;
            _cm.target = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_TotalStockByAmount";
            Dictionary<string, string> item = new Dictionary<string, string>();
            // The farm code always comes from the first row of App.dt_PigFarm, and the dates go
            // out as the pickers' raw text, not as parsed values.
            item.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            item.Add("startQueryDate", dpStartQueryDate.Text);
            item.Add("endQueryDate", dpEndQueryDate.Text);
            _cm.aryList.Add(item);
            // The whole message, including aryList, is serialized to bytes before sending.
            Byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(_cm);
            try
            {
                // If sending throws, the error text is shown and the method ends without retrying,
                // so no reply arrives for this query.
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the table control as it currently stands, under a fixed title.
            new NPOIExport().ExportFlowDocumentTable(table, "仓库总进销存");
        }

        /// <summary>
        /// The five callback delegates share one shape: a single ClassMsg argument and no return
        /// value.
        /// </summary>
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
    }
}
