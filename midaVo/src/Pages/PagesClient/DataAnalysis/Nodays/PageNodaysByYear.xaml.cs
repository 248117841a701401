/*
 * Runs a query page that asks the server for one farm's non-productive-day figures for a single
 * year picked from a combo box. Page_Loaded fills the combo with the current year and the nine
 * years before it and selects the current year. FindData sends the farm code and the chosen year
 * as a ClassMsg over App.tcpClient. The reply comes back through ReivceSelect, on the page's
 * dispatcher, to C_nodaysByYear.Select.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataModule;
using midaVo.Control.Client.DataAnalysis;
using System.Windows.Threading;
using midaVo.Control.Client.DataAnalysis.Nodays;

namespace midaVo.Pages.PagesClient.DataAnalysis.Nodays
{
    /// <summary>
    /// PageNodaysByYear.xaml 的交互逻辑
    /// </summary>
    public partial class PageNodaysByYear : Page, InterNetMessage
    {
        /// <summary>
        /// Bound to this page's methods in the constructor, so that ReivceSelect can pass
        /// mothedSelect to Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        public PageNodaysByYear()
        {
            InitializeComponent();

            mothedSelect = this.Select;
            mothedInsert = this.Insert;
            mothedEdit = this.Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = this.CheckRepeat;
        }
       
        //查询
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // Defers Select to the UI thread. BeginInvoke returns before the reply is handled.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        //添加
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {

        }
        //修改
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {

        }
        //删除
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {

        }
        //查重
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {

        }

        public void Select(DataModule.ClassMsg cmRecv)
        {
            // A new C_nodaysByYear handles each reply and receives this page together with the
            // message.
            C_nodaysByYear c_nodaysByYear = new C_nodaysByYear();

            c_nodaysByYear.Select(this, cmRecv);

        }
        //添加
        public void Insert(DataModule.ClassMsg cmRecv)
        {

        }
        //修改
        public void Edit(DataModule.ClassMsg cmRecv)
        {

        }
        //删除
        public void Delete(DataModule.ClassMsg cmRecv)
        {

        }
        //查重
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The year list is filled only when App.addSourceToDic returns true.
            if (App.addSourceToDic(this, false))
            {

                Dictionary<string, string> di04 = new Dictionary<string, string>();
                // Ten entries, newest first. With current year Y the keys run Y, Y-1, down to Y-9.
                // Each key is unique, so Dictionary.Add cannot fail here.
                for (int i = 0; i < 10; i++)
                {
                    di04.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                }
                cmbYear.ItemsSource = di04;
                // Key and value are the same year string, so the displayed text and the selected
                // value match.
                cmbYear.DisplayMemberPath = "Value";
                cmbYear.SelectedValuePath = "Key";
                // Index 0 is the current year, so a query works without the user choosing a year.
                cmbYear.SelectedIndex = 0;

            }
            //设置当前窗体满屏大小
            Method.CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        /// <summary>
        /// Unlike the date-range pages, nothing is checked before sending. The year is taken
        /// straight from the combo text.
        /// </summary>
        private void FindData()
        {
            ClassMsg cmSendTo = new ClassMsg();
            cmSendTo.cmd = msgCommand.SelectData;
            cmSendTo.mtype = msgType.SendRequest;
            cmSendTo.msgRltDisplay = false;
            cmSendTo.displayDisabled = true;
            cmSendTo.isManualQuery = true;
            cmSendTo.source = this.GetType().Name;
            cmSendTo.target = "jnDataServer.Control.Client.DataAnalysis.Nodays.C_nodaysByYear";

            Dictionary<string, string> di03 = new Dictionary<string, string>();
            // The farm code comes from the first row of App.dt_PigFarm, so that table must hold at
            // least one row.
            di03.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            di03.Add("year", cmbYear.Text);
            cmSendTo.aryList.Add(di03);
            byte[] sendData = DataModule.Method.Method.GetBinaryFormatData(cmSendTo);
            try
            {
                // Any exception from Send is shown to the user, and no reply is expected in that
                // case.
                App.tcpClient.Send(sendData, true);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button is passed as sender to the shared DataAnalysisPublicTranst
            // handler.
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport npoiExport = new NPOIExport();
            // The sheet title says the rows are non-productive days queried by year.
            npoiExport.ExportFlowDocumentTable(table, "根据年份查询非生产天数");
        }
    }
}
