/*
 * Requests a report from the server for a date range and a yard type, and exports it. On load,
 * after App.addSourceToDic succeeds, the yard-type combo and the date pickers are filled, and a
 * first query is sent from the start of the month to today. btnFind_Click repeats the query only
 * when both dates are set. FindData sends a serialized SelectData ClassMsg through App.tcpClient,
 * and ReivceSelect queues the reply on the UI thread so that Select can pass it to
 * C_ProductMonthReport.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataModule;
using DataModule.Method;
using midaVo.Method;
using midaVo.Control.Client.ReportCenter;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    /// <summary>
    /// PageProductMonthReport.xaml 的交互逻辑
    /// </summary>
    public partial class PageProductMonthReport : Page, InterNetMessage
    {
        /// <summary>
        /// Only mothedSelect is invoked within this page, from ReivceSelect, so that Select runs on
        /// the Dispatcher thread.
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
        public PageProductMonthReport()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #region 响应服务器返回

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke returns at once and runs Select later on the UI thread.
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
        #region 请求

        public void Select(ClassMsg cmRecv)
        {
            C_ProductMonthReport mclient = new C_ProductMonthReport();
            mclient.Select(this, cmRecv);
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
        #region 基础方法
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                bool support = App.contextMenuPower((Page)this);
                // The yard-type list is loaded by its category name, and then the "gz" key is
                // removed from it; Remove does nothing if that key is absent.
                Dictionary<string, string> dic = midaVo.Method.Method.GetAllValueFromType("栋舍类型", false, true);
                dic.Remove("gz");
                cmbYardType.ItemsSource = dic;
                cmbYardType.DisplayMemberPath = "Value";
                // No SelectedIndex is set, so the combo starts empty, and the first query sends an
                // empty yardType.
                cmbYardType.SelectedValuePath = "Key";
                // The start date comes from getStartMonth and the end date is today, both
                // formatted as yyyy-MM-dd.
                dpStartDate.Text = Method.Method.getStartMonth().ToString("yyyy-MM-dd");
                dpEndDate.Text = DateTime.Now.ToString("yyyy-MM-dd");
                FindData(dpStartDate.Text, dpEndDate.Text);
            }
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Both dates must be non-empty, or else a message is shown and no request is sent.
            if (dpStartDate.Text != "" && dpEndDate.Text != "")
            {
                FindData(dpStartDate.Text, dpEndDate.Text);
            }
            else
            {
                MessageBox.Show("必须选择起止日期！");
            }
        }

        private void FindData(string startDate, string endDate)
        {
            ClassMsg msgNew = new ClassMsg();
            msgNew.cmd = msgCommand.SelectData;
            msgNew.mtype = msgType.SendRequest;
            msgNew.msgRltDisplay = false;
            msgNew.displayDisabled = true;
            msgNew.isManualQuery = true;
            msgNew.source = this.GetType().Name;
            msgNew.target = "jnDataServer.Control.Client.ReportCenter.C_ProductMonthReport";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("startDate", startDate);
            dic.Add("endDate", endDate);
            // The key of the selected yard type is sent, or an empty string when nothing is
            // selected.
            dic.Add("yardType", cmbYardType.SelectedValue != null ? cmbYardType.SelectedValue.ToString() : "");
            msgNew.aryList.Add(dic);
            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(msgNew);

            try
            {
                // A failed send is reported in a message box and is not retried.
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        #endregion
        #region WinForm
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport npExportControl = new NPOIExport();
            // A new NPOIExport exports table under the given title; unlike the grid pages, there
            // is no check here that a query has already filled it.
            npExportControl.ExportFlowDocumentTable(table, "月报表");
        }
        #endregion
    }
}
