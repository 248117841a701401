/*
 * Requests a yearly report for the current farm, selected through a list of recent years. FindData
 * sends a SelectData request for the C_ProductionIndex target through App.tcpClient. Of the
 * receive methods, only ReivceSelect dispatches anything: it queues Select on the page's
 * Dispatcher, where a new C_ProductionIndex controller processes the message with the page. The
 * insert, edit, delete and check-repeat receive methods and handlers have empty bodies, so those
 * messages do nothing here.
 */
using DataModule;
using DataModule.Method;
using NPOI.HSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    /// <summary>
    /// PageProductionIndex.xaml 的交互逻辑
    /// </summary>
    public partial class PageProductionIndex : Page, InterNetMessage
    {
        public PageProductionIndex()
        {
            InitializeComponent();

            // All five delegates are built, but only mothedSelect is passed on by a receive
            // method.
            mothedSelect = new HandlerSelect(this.Select);
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select to run on the page's own thread and returns at once,
            // whichever thread called it.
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
        public void Select(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_ProductionIndex cmClient = new Control.Client.ReportCenter.C_ProductionIndex();
            cmClient.Select(this, cmRecv);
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
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // 将此页必要资源添加到App.xaml，以便调用，如果已存在则不执行后续代码
            if (App.addSourceToDic(this))
            {
                // 页面权限设定
                if (App.contextMenuPower(this)) { }

                Dictionary<string, string> dics = new Dictionary<string, string>();
                // Builds ten entries, each with the year text as both key and value, counting down
                // from now. If the current year is Y, the list is Y, Y-1, …, Y-9, and index 0 is
                // Y.
                for (int i = 0; i < 10; i++)
                {
                    dics.Add((System.DateTime.Now.Year - i).ToString(), (System.DateTime.Now.Year - i).ToString());
                }
                this.cmbYear.ItemsSource = dics;
                this.cmbYear.DisplayMemberPath = "Value";
                this.cmbYear.SelectedValuePath = "Key";
                this.cmbYear.SelectedIndex = 0;
                // Queries the current year directly, which matches the entry selected at index 0.
                FindData(System.DateTime.Now.Year.ToString());

            }

            Method.CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // SelectedValue is the Key of the chosen pair, so the year text is sent.
            FindData(this.cmbYear.SelectedValue.ToString());
        }
        private void FindData(string year)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ReportCenter.C_ProductionIndex";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The farm code is read from the first row of App.dt_PigFarm, so that table must hold
            // a row before any query.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("year", year);
            cm.aryList.Add(dic);
            // The request is serialized to bytes and sent; a send exception is shown in a message
            // box instead of propagating.
            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Passes the page's table element to NPOIExport.ExportFlowDocumentTable with the title
            // 生产指标, called directly on the click rather than queued on a dispatcher.
            new NPOIExport().ExportFlowDocumentTable(table, "生产指标");
        }


    }
}
