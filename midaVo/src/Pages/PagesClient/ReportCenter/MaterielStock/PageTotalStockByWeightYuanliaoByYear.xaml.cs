/*
 * Requests one farm's stock totals for a selected year and hands the server's answer to
 * C_TotalStockByWeightYuanliaoByYear, which receives this page so it can show the data. When the
 * page loads, a ten-year picker is built, the current year selected and a SelectData request sent
 * at once; Find repeats the request. Incoming replies go through ReivceSelect, which posts Select
 * to the UI dispatcher. Export passes the table element to NPOIExport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DataModule;
using System.Data;
using midaVo.Method;
using DataModule.Method;
using midaVo.Control.Client.ReportCenter;
using midaVo.Control.Client.ReportCenter.MaterielStock;

namespace midaVo.Pages.PagesClient.ReportCenter.MaterielStock
{
    public partial class PageTotalStockByWeightYuanliaoByYear : Page, InterNetMessage
    {
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// All five fields are assigned in the constructor; only mothedSelect is ever handed to the
        /// dispatcher, by ReivceSelect.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// A single instance lives as long as the page and serves every button wired to
        /// Button_Click.
        /// </summary>
        private MaterielStockPublicTranst transt = new MaterielStockPublicTranst();

        public PageTotalStockByWeightYuanliaoByYear()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region InterNetMessage 成员
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // The post is asynchronous: the caller returns immediately and Select runs later on
            // the thread that owns the page.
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
        #region 通讯消息
        public void Select(ClassMsg cmRecv)
        {
            C_TotalStockByWeightYuanliaoByYear cts = new C_TotalStockByWeightYuanliaoByYear();
            // Each reply gets its own handler object, built fresh here with this page and the
            // message.
            cts.Select(this, cmRecv);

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

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // When addSourceToDic returns false, the picker is not filled and no query is sent,
            // but CtrlsOper.MaxWindowClient still runs.
            if (App.addSourceToDic(this))
            {
                Dictionary<string, string> d = new Dictionary<string, string>();
                for (int i = 0; i < 10; i++)
                {
                    // Each entry maps a year's text to itself; with current year Y the order is Y,
                    // Y-1, and so on to Y-9.
                    d.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                }
                this.cmbYear.ItemsSource = d;
                this.cmbYear.DisplayMemberPath = "Value";
                this.cmbYear.SelectedValuePath = "Key";
                // Selecting index 0 means the automatic query on load always asks for the current
                // year.
                this.cmbYear.SelectedIndex = 0;
                FindData();
            }
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            FindData();
        }

        private void FindData()
        {
            // An empty year text stops the query with a message before any message object is
            // built.
            if (this.cmbYear.Text == "")
            {
                System.Windows.MessageBox.Show("年份不能为空！");
                return;
            }
            ClassMsg msg = new ClassMsg();
            msg.cmd = msgCommand.SelectData;
            msg.mtype = msgType.SendRequest;
            msg.msgRltDisplay = false;
            msg.displayDisabled = true;
            msg.isManualQuery = true;
            msg.source = this.GetType().Name;
            // The target string names the server-side class meant to handle this request; source
            // carries this page's class name.
            msg.target = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_TotalStockByWeightYuanliaoByYear";
            Dictionary<string, string> d = new Dictionary<string, string>();
            // farmCode comes from the first row of App.dt_PigFarm only, which therefore must hold
            // a row.
            d.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            d.Add("year", cmbYear.Text);
            msg.aryList.Add(d);

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(msg);

            try
            {
                App.tcpClient.Send(buffer);
            }
            catch (Exception ex)
            {
                // A failed Send is reported once in a message box, with no retry.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport oNPOIExport = new NPOIExport();
            // The table element is exported under a fixed title.
            oNPOIExport.ExportFlowDocumentTable(table, "饲料原料仓库");
        }
    }
}
