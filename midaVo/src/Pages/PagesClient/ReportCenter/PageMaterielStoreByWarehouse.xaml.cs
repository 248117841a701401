/*
 * Requests a warehouse report for the current farm over a date range and one warehouse chosen from
 * a list, then lets the user browse and export it. On first load, and when Find is clicked,
 * FindData sends a SelectData request for the C_MaterielStoreByWarehouse target through
 * App.tcpClient. Incoming messages arrive through the InterNetMessage receive methods, which queue
 * the matching handler on the page's Dispatcher; each handler creates a new
 * C_MaterielStoreByWarehouse and hands it the page with the message. The grid numbers its rows
 * from 1, highlights the hovered row using dgrPre and scb, and blocks editing in text cells.
 */
using DataModule;
using DataModule.Method;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    /// <summary>
    /// PageMaterielStoreByWarehouse.xaml 的交互逻辑
    /// </summary>
    public partial class PageMaterielStoreByWarehouse : System.Windows.Controls.Page, InterNetMessage
    {
        public PageMaterielStoreByWarehouse()
        {
            InitializeComponent();

            // These delegates must exist before any receive method runs, because those methods
            // hand them straight to Dispatcher.BeginInvoke.
            mothedSelect = new HandlerSelect(this.Select);
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        // 处理DataGrid鼠标移过时行恢复原来的颜色
        private DataGridRow dgrPre = null;
        /// <summary>
        /// Remembers the background of the row now highlighted so the next move can restore it; it
        /// stays null if that background is not a SolidColorBrush.
        /// </summary>
        private SolidColorBrush scb = null;
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the call and returns at once, so Select runs on the page's own
            // thread whichever thread delivered the message.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        /// <summary>
        /// Uses the same queuing as ReivceSelect; the edit, delete and check-repeat receive methods
        /// do likewise.
        /// </summary>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        /// <summary>
        /// Each message gets a new controller that receives the page itself; the page keeps no
        /// reference to it once the call returns.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_MaterielStoreByWarehouse cmClient = new Control.Client.ReportCenter.C_MaterielStoreByWarehouse();
            cmClient.Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_MaterielStoreByWarehouse cmClient = new Control.Client.ReportCenter.C_MaterielStoreByWarehouse();
            cmClient.Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_MaterielStoreByWarehouse cmClient = new Control.Client.ReportCenter.C_MaterielStoreByWarehouse();
            cmClient.Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_MaterielStoreByWarehouse cmClient = new Control.Client.ReportCenter.C_MaterielStoreByWarehouse();
            cmClient.Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            Control.Client.ReportCenter.C_MaterielStoreByWarehouse cmClient = new Control.Client.ReportCenter.C_MaterielStoreByWarehouse();
            cmClient.CheckRepeat(this, cmRecv);
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // 将此页必要资源添加到App.xaml，以便调用，如果已存在则不执行后续代码
            if (App.addSourceToDic(this))
            {
                // 页面权限设定
                if (App.contextMenuPower(this)) { }

                // Sets the default range from the date getStartMonth returns through today, both
                // written as yyyy-MM-dd.
                this.dpStartDate.Text = Method.Method.getStartMonth().ToString("yyyy-MM-dd");
                this.dpEndDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                // The list comes from GetAllValueFromType for 入库仓库类型. Bound as a Dictionary, each
                // item is a KeyValuePair, so the Value is displayed and the Key becomes
                // SelectedValue.
                Dictionary<string, string> dics = Method.Method.GetAllValueFromType("入库仓库类型");
                this.cmbWarehouse.ItemsSource = dics;
                this.cmbWarehouse.DisplayMemberPath = "Value";
                this.cmbWarehouse.SelectedValuePath = "Key";
                // Index 1 picks the second pair in the dictionary's enumeration order; its Key is
                // what the first query sends as warehouse.
                this.cmbWarehouse.SelectedIndex = 1;

                // The initial query runs only when addSourceToDic returned true, using the
                // defaults just set.
                FindData(this.dpStartDate.Text, this.dpEndDate.Text, this.cmbWarehouse.SelectedValue.ToString());
            }

            // This sits outside the check above, so it runs on every load, including loads where
            // no query is sent.
            Method.CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Only the two date boxes are tested for emptiness; the warehouse value is read from
            // SelectedValue as it is.
            if (this.dpStartDate.Text != "" && this.dpEndDate.Text != "")
            {
                FindData(this.dpStartDate.Text, this.dpEndDate.Text, this.cmbWarehouse.SelectedValue.ToString());
            }
            else
            {
                MessageBox.Show("必须选择起止日期！");
            }
        }
        /// <summary>
        /// Sends one SelectData request whose single aryList entry carries farmCode, startDate,
        /// endDate and the warehouse Key; the reply is handled elsewhere, through ReivceSelect.
        /// </summary>
        private void FindData(string startDate, string endDate, string warehouse)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ReportCenter.C_MaterielStoreByWarehouse";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The farm code is read from the first row of App.dt_PigFarm, so that table needs at
            // least one row before any query.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("startDate", startDate);
            dic.Add("endDate", endDate);
            dic.Add("warehouse", warehouse);
            cm.aryList.Add(dic);
            // The message is serialized and sent; a send exception is caught and shown in a
            // message box instead of leaving the click handler.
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

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex counts from 0, so the header is the index plus one: the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);

            // The old row is restored before the new brush is saved, so if the pointer stays on
            // one row the saved brush is the restored original, not the highlight colour. Example:
            // pointer moves inside highlighted row 5; row 5 is reset, its brush saved again, and
            // highlighted again.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            // With no row under the pointer, the last row is restored and dgrPre keeps pointing at
            // it, so restoring it again later changes nothing.
            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            // A TextBox shown in a cell turns read-only as soon as the cell takes focus, so focus
            // does not open its text for editing.
            if (dgc.Content is System.Windows.Controls.TextBox)
            {
                (dgc.Content as System.Windows.Controls.TextBox).IsReadOnly = true;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgFind.ItemsSource != null)
            {
                // ItemsSource is treated as a DataView, so this expects the grid to have been
                // bound to a DataTable; its Table is exported under the title 仓库进销存, queued on the
                // application dispatcher.
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, (this.dgFind.ItemsSource as System.Data.DataView).Table, dgFind, "仓库进销存", null, null);
            }
            else
            {
                MessageBox.Show("未找到任何数据源，请确定是否已查询！");
            }
        }
    }
}
