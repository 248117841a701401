/*
 * Shows a yearly farrowing summary for the current farm. On load it fills a year picker with the
 * current year and the nine before it. The Find button sends a SelectData request with the farm
 * code and the chosen year over the shared TCP client. The reply comes in through ReivceSelect, is
 * queued onto the page's dispatcher and is handed, together with this page, to
 * C_farrowingBasicSituationByYear.Select. Only the select reply is acted on, and Export writes the
 * same table out through NPOIExport.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using midaVo.Control.Client.DataAnalysis;
using DataModule;
using DataModule.Method;
using System.Linq;

namespace midaVo.Pages.PagesClient.DataAnalysis.Farrowing
{
    /// <summary>
    /// 产仔基本情况表
    /// </summary>
    public partial class PageFarrowingBasicSituationByYear : Page, InterNetMessage
    {
        /// <summary>
        /// Each delegate field is bound in the constructor to the handler below. ReivceSelect
        /// passes mothedSelect to Dispatcher.BeginInvoke, which takes a Delegate instance and not a
        /// bare method group.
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
        public PageFarrowingBasicSituationByYear()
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
            // BeginInvoke queues Select on the dispatcher thread and returns at once, so the
            // caller is not blocked and the table is touched only from the thread that owns it.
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

        /// <summary>
        /// Button_Click forwards every sender to this one helper instance.
        /// </summary>
        private DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        #region InterNetMessage方法实现

        public void Select(ClassMsg cmRecv)
        {
            // A new controller is created for each reply and is given this page with the message;
            // the page keeps no state between replies.
            new midaVo.Control.Client.DataAnalysis.Farrowing.C_farrowingBasicSituationByYear().Select(this, cmRecv);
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
            // The picker is built only when App.addSourceToDic returns true; otherwise it is left
            // as it was.
            if (App.addSourceToDic(this, false))
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // For current year Y the entries are Y, Y-1, …, Y-9, and key and value are the
                // same string.
                for (int i = 0; i < 10; i++)
                {
                    dic.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                }

                cmbYear.ItemsSource = dic;
                cmbYear.DisplayMemberPath = "Value";
                cmbYear.SelectedValuePath = "Key";
                // Index 0 is the current year, since it was added first.
                cmbYear.SelectedIndex = 0;
            }

            // Runs on every load, outside the setup check.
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
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.Farrowing.C_farrowingBasicSituationByYear";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The farm code comes from the first row of App.dt_PigFarm. An empty table throws
            // here, before the try, so nothing is sent.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // Text is used instead of SelectedValue; both hold the same year string because key
            // equals value.
            dic.Add("year", cmbYear.Text);
            cmSend.aryList.Add(dic);

            // Serialization is outside the try, so only exceptions from Send are shown in a
            // message box. An error while building the message goes to the caller.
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
            // Exports whatever the table currently shows, under a fixed title.
            new NPOIExport().ExportFlowDocumentTable(table, "产仔基本情况表");
        }

    }
}
