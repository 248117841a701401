/*
 * Shows one data-analysis report that is fetched from the server over the app's TCP client.
 * Loading the page or clicking Find builds a SelectData request carrying the first farm code and
 * addresses it to the server-side C_BackdartDnsh class. A reply is handed to ReivceSelect, queued
 * onto the UI thread through the stored delegate, and then passed with this page to a new
 * client-side C_BackdartDnsh. Export passes the page's table element to NPOIExport.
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
    public partial class PageBackdartDnsh : Page, InterNetMessage
    {
        #region 通讯
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// These fields hold the handlers as typed delegates because Dispatcher.BeginInvoke takes a
        /// Delegate, not a method group. The constructor must assign them before any reply is
        /// delivered.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        #endregion

        /// <summary>
        /// One helper per page, shared by every Button_Click call.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        #region 构造函数
        public PageBackdartDnsh()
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
            // BeginInvoke queues Select on this page's dispatcher and returns without waiting, so
            // a reply delivered on another thread is handled where the page's controls may be
            // touched.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// Only the select reply is acted on; this receive method and the other empty ones ignore
        /// their messages.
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
            // A new controller is created for each reply and is given this page together with the
            // message.
            new C_BackdartDnsh().Select(this, cmRecv);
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
            // The first query runs only when App.addSourceToDic(this) returns true, while the
            // window-sizing call below runs either way.
            if (App.addSourceToDic(this) == true)
            {
                FindData();
            }
            CtrlsOper.MaxWindowClient(this);
        }
        #endregion


        #region 查询
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        /// <summary>
        /// Sends a request and reads no result itself; the result is handled in Select once a reply
        /// reaches ReivceSelect.
        /// </summary>
        private void FindData()
        {
            ClassMsg cmRequery = new ClassMsg();
            cmRequery.cmd = msgCommand.SelectData;
            cmRequery.mtype = msgType.SendRequest;

            cmRequery.msgRltDisplay = false;//自动处理
            cmRequery.displayDisabled = true;//禁用原来的处理
            cmRequery.isManualQuery = true;

            // The source is the runtime class name, and the target is a plain string naming the
            // server-side class, so renaming either side means changing this text.
            cmRequery.source = this.GetType().Name;
            cmRequery.target = "jnDataServer.Control.Client.DataAnalysis.Backdart.C_BackdartDnsh";

            Dictionary<string, string> di = new Dictionary<string, string>();
            // Only the first row of App.dt_PigFarm is used, so the table must hold at least one
            // row; this line sits outside the try, and an empty table throws here.
            di.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmRequery.aryList.Add(di);

            // The whole message is serialized before sending. Only Send is guarded, and any
            // exception it throws is shown in a message box, not rethrown.
            byte[] comboType = DataModule.Method.Method.GetBinaryFormatData(cmRequery);
            try
            {
                App.tcpClient.Send(comboType,true);
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Each button wired to this handler passes itself as the sender to the shared helper.
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport Export = new NPOIExport();
            // Exports the XAML element named table under the given report title.
            Export.ExportFlowDocumentTable(table, "断奶时背膘厚");
        }

    }
}
