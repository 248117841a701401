/*
 * Shows one data-analysis report whose rows come from the server in reply to a SelectData request.
 * FindData runs on load and on Find. It sends the first farm code to the server-side C_BackdartFmq
 * class as a serialized message through App.tcpClient. The reply goes through ReivceSelect and the
 * dispatcher to Select, which hands it and this page to a fresh client-side C_BackdartFmq. The
 * export button passes the table element to NPOIExport.
 */
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Backdart;
using midaVo.Method;
using DataModule;
using DataModule.Method;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace midaVo.Pages.PagesClient.DataAnalysis.Backdart
{
    public partial class PageBackdartFmq : Page, InterNetMessage
    {
        #region 通讯
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Dispatcher.BeginInvoke needs a Delegate, so each handler is kept in a typed delegate
        /// field. The fields are set in the constructor right after InitializeComponent.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        #endregion

        /// <summary>
        /// Created with the page and reused by every Button_Click.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        #region 构造函数
        public PageBackdartFmq()
        {
            InitializeComponent();

            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        #endregion

        #region 网络接收
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // Posts the reply to the UI thread asynchronously, so Select runs later on the
            // dispatcher, not on the thread that delivered the message.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// The insert, edit, delete and check-repeat paths have empty bodies here, so such replies
        /// change nothing on this page.
        /// </summary>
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

        #region 处理网络数据
        public void Select(ClassMsg cmRecv)
        {
            // Each reply gets its own controller instance, which receives this page and the
            // message.
            new C_BackdartFmq().Select(this, cmRecv);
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

        #region 页面基本事件

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The query on load depends on App.addSourceToDic(this) returning true. The page is
            // maximized whether or not it does.
            if (App.addSourceToDic(this) == true)
            {
                FindData();
            }
            CtrlsOper.MaxWindowClient(this);
        }
        #endregion


        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        /// <summary>
        /// Unlike some other pages, this request takes no date range; farmCode is its only
        /// parameter.
        /// </summary>
        private void FindData()
        {
            ClassMsg cmRequery = new ClassMsg();
            cmRequery.cmd = msgCommand.SelectData;
            cmRequery.mtype = msgType.SendRequest;

            cmRequery.msgRltDisplay = false;//自动处理
            cmRequery.displayDisabled = true;//禁用原来的处理
            cmRequery.isManualQuery = true;

            // The target string must match the server-side class name exactly, and the source is
            // taken from this page's runtime type.
            cmRequery.source = this.GetType().Name;
            cmRequery.target = "jnDataServer.Control.Client.DataAnalysis.Backdart.C_BackdartFmq";

            Dictionary<string, string> di = new Dictionary<string, string>();
            // The farm code comes from row zero of App.dt_PigFarm. This runs outside the try
            // block, so an empty table raises an exception here.
            di.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmRequery.aryList.Add(di);

            // The request is serialized in full, and only the network send is wrapped so its
            // failure is reported to the user.
            byte[] comboType = DataModule.Method.Method.GetBinaryFormatData(cmRequery);
            try
            {
                App.tcpClient.Send(comboType, true);
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button itself is handed to the shared helper.
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport Export = new NPOIExport();
            // Hands the element named table and the title text to the exporter.
            Export.ExportFlowDocumentTable(table, "分娩前背膘厚");
        }

    }
}
