/*
 * Fetches a farm's daily live-stock table for one date over the app's TCP client and shows the
 * server's reply on the page. FindData runs on load and on each Find click, packing the farm code
 * and date into a SelectData request. The reply comes back through ReivceSelect, which queues
 * Select on the page's dispatcher, and Select passes the page and the reply to C_daysLiveStock.
 * The export button writes out whatever the table currently holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using midaVo.Control.Client.LiveStoreAnalysis;
using DataModule;
using DataModule.Method;
using System.Windows.Threading;
using midaVo.Method;
namespace midaVo.Pages.PagesClient.LiveStoreAnalysis
{
    public partial class PageDaysLiveStock : Page, InterNetMessage
    {
        #region 委托
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        #endregion
        /// <summary>
        /// Bound once in the constructor to this page's own methods, so ReivceSelect can hand the
        /// dispatcher a ready-made delegate for each reply.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        public PageDaysLiveStock()
        {
            InitializeComponent();
            this.mothedSelect = new HandlerSelect(this.Select);
            this.mothedInsert = new HandlerInsert(this.Insert);
            this.mothedEdit = new HandlerEdit(this.Edit);
            this.mothedDelete = new HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }
        #region ClientAnalysis 接口
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on the page's dispatcher and returns at once, so the
            // caller never waits and the reply is handled on the thread that owns the page's
            // controls.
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
        #region 数据库操作  可远程可本地操作数据
        public void Select(ClassMsg cmRecv)
        {
            // A new C_daysLiveStock is made for every reply and given the page itself with the
            // message, so no controller state carries over from one query to the next.
            C_daysLiveStock cLogic = new C_daysLiveStock();
            cLogic.Select(this, cmRecv);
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
        #region event
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The first query only runs when App.addSourceToDic returns true for this page; the
            // window sizing and cell alignment below run either way.
            if (App.addSourceToDic(this, false))
            {
                // The result of contextMenuPower is not used; the call is made only for what it
                // does.
                if (App.contextMenuPower(this)) { }
                this.FindData(DateTime.Now.ToString("yyyy-MM-dd"));
            }
            CtrlsOper.MaxWindowClient(this);
            new CtrlsOper().setCellVerticalCenter(this.table);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // An empty picker falls back to today in yyyy-MM-dd form, while a picked date is sent
            // as the picker's own text, so its format follows the picker.
            if (dpQueryDate.Text != "")
            {
                FindData(dpQueryDate.Text);
            }
            else
            {
                FindData(DateTime.Now.ToString("yyyy-MM-dd"));
            }
        }
        #endregion
        #region function
        private void FindData(string date)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            // The page's type name, PageDaysLiveStock, goes out as the source, and the target
            // names the server-side handler type as a string.
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.LiveStoreAnalysis.C_daysLiveStock";
            Dictionary<string, string> hasMsg = new Dictionary<string, string>();
            // Rows[0] is read before the try block, so an empty farm table throws here instead of
            // reaching the message box below.
            hasMsg.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            hasMsg.Add("queryDate", date);
            cm.aryList.Add(hasMsg);
            byte[] datas = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // Only failures inside Send are caught; they are shown to the user and the request
                // is not retried.
                App.tcpClient.Send(datas, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport export = new NPOIExport();
            // Exports the table as it stands, so an export made before a reply arrives holds
            // whatever rows were there before.
            export.ExportFlowDocumentTable(this.table, "日存栏");
        }
    }
}
