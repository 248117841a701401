/*
 * Shows one data-analysis report over a user-chosen date range, requested from the server. Unlike
 * a page that queries on load, loading here only sizes the window, so the first query needs a Find
 * click. FindData checks that both date pickers hold text and that the start is not after the end.
 * It then sends the farm code and both dates to the server class C_dieoutSituationOfLossDays. The
 * reply goes through ReivceSelect and the dispatcher to Select, which hands it and this page to a
 * new client-side controller.
 */
using midaVo.Control.Client.DataAnalysis;
using midaVo.Control.Client.DataAnalysis.Dieout;
using midaVo.Method;
using DataModule;
using DataModule.Method;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace midaVo.Pages.PagesClient.DataAnalysis.Dieout
{
    public partial class PageDieoutSituationOfLossDays : Page, InterNetMessage
    {
        #region 通讯
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Typed delegate fields let the handlers be passed to Dispatcher.BeginInvoke. They are
        /// assigned in the constructor.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        #endregion

        /// <summary>
        /// One helper shared by every Button_Click on this page.
        /// </summary>
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        #region 构造函数
        public PageDieoutSituationOfLossDays()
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
            // Queues Select on the UI dispatcher and returns at once, so the controller runs on
            // the thread that owns the page's controls.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// This and the other receive methods with empty bodies leave their replies unhandled; only
        /// select does anything.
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
            // Each reply gets a new controller, which is given this page and the message.
            new C_dieoutSituationOfLossDays().Select(this, cmRecv);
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
            // The result of App.addSourceToDic is checked, but nothing runs when it is true, so no
            // data is fetched until Find is clicked.
            if (App.addSourceToDic(this) == true)
            {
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
        /// Validates the dates before building anything. Either failure shows a message and returns
        /// without sending a request.
        /// </summary>
        private void FindData()
        {

            // Text made only of whitespace counts as empty after Trim, so a blank or space-only
            // picker stops the query.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            {
                MessageBox.Show("起止时间不能为空！");
                return;
            }
            // Both texts are parsed with Convert.ToDateTime, and text that cannot be parsed throws
            // here, outside any try. Equal dates pass. For example, a start on the 10th and an end
            // on the 1st of the same month is rejected.
            if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
                return;
            }

            ClassMsg cmRequery = new ClassMsg();
            cmRequery.cmd = msgCommand.SelectData;
            cmRequery.mtype = msgType.SendRequest;

            cmRequery.msgRltDisplay = false;//自动处理
            cmRequery.displayDisabled = true;//禁用原来的处理
            cmRequery.isManualQuery = true;

            // The source is this page's runtime type name, and the target string must match the
            // server-side class name.
            cmRequery.source = this.GetType().Name;
            cmRequery.target = "jnDataServer.Control.Client.DataAnalysis.Dieout.C_dieoutSituationOfLossDays";

            Dictionary<string, string> di = new Dictionary<string, string>();
            // The farm code comes from the first row of App.dt_PigFarm, so that table must not be
            // empty. This line also sits outside the try.
            di.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // Both dates are sent as the pickers' raw text, not as the parsed values, so the
            // server receives the format the control displays.
            di.Add("startQueryDate", dpStartQueryDate.Text);
            di.Add("endQueryDate", dpEndQueryDate.Text);
            cmRequery.aryList.Add(di);

            // The request is serialized in full, and only the send is guarded, with any
            // exception's message shown to the user.
            byte[] comboType = DataModule.Method.Method.GetBinaryFormatData(cmRequery);
            try
            {
                App.tcpClient.Send(comboType,true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked control is handed to the shared helper as the sender.
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport Export = new NPOIExport();
            // Exports the element named table under the given title text.
            Export.ExportFlowDocumentTable(table, "时间段母猪死淘时间分析");
        }

    }
}
