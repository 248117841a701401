/*
 * Requests a report from the server for one date and period type, shows the reply in a grid, and
 * exports that grid. When the page loads and App.addSourceToDic returns true, it fills the period
 * combo and queries today's date. btnFind_Click queries again for the picked date. FindData
 * serializes a SelectData ClassMsg and sends it over App.tcpClient. The reply comes back through
 * ReivceSelect, which queues Select on the UI thread so that Select can pass the reply and this
 * page to C_ProductBarrenDynamicType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using DataModule.Method;
using midaVo.Control.Client.ReportCenter;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    /// <summary>
    /// PageProductBarrenDynamicType.xaml 的交互逻辑
    /// </summary>
    public partial class PageProductBarrenDynamicType : Page, InterNetMessage
    {
        /// <summary>
        /// Each delegate field wraps the request method of the same name so that the method can be
        /// queued on the Dispatcher; within this page only mothedSelect is invoked, from
        /// ReivceSelect.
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
        public PageProductBarrenDynamicType()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #region 响应服务器返回

        /// <summary>
        /// BeginInvoke queues Select on this page's Dispatcher and returns at once, so the reply is
        /// handled on the UI thread even if it arrives on another thread.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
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
            // A new handler object is made for each reply and given this page together with the
            // message.
            C_ProductBarrenDynamicType mclient = new C_ProductBarrenDynamicType();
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
            // The combo setup and first query run only when registration returns true;
            // MaxWindowClient below runs in either case.
            if (App.addSourceToDic(this, false))
            {
                bool support = App.contextMenuPower((Page)this);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("3", "周");
                dic.Add("4", "日");
                cmbType.ItemsSource = dic;
                cmbType.DisplayMemberPath = "Value";
                cmbType.SelectedValuePath = "Key";
                // Index 1 selects the second entry added, key "4", so the first query on load
                // sends type "4".
                cmbType.SelectedIndex = 1;
                FindData(DateTime.Now.ToString("yyyy-MM-dd"));
            }
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // An empty picker falls back to today's date as yyyy-MM-dd; any other picker text is
            // sent exactly as it is shown.
            if (dpQueryDate.Text != "")
            {
                FindData(dpQueryDate.Text);
            }
            else
            {
                FindData(DateTime.Now.ToString("yyyy-MM-dd"));
            }
        }

        private void FindData(string date)
        {
            ClassMsg msgNew = new ClassMsg();
            msgNew.cmd = msgCommand.SelectData;
            msgNew.mtype = msgType.SendRequest;
            msgNew.msgRltDisplay = false;
            msgNew.displayDisabled = true;
            msgNew.isManualQuery = true;
            // source carries this page's class name and target carries the server-side handler as
            // a full type name.
            msgNew.source = this.GetType().Name;
            msgNew.target = "jnDataServer.Control.Client.ReportCenter.C_ProductBarrenDynamicType";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("queryDate", date);
            // The key of the selected combo entry is sent, or "3" when nothing is selected.
            dic.Add("type", cmbType.SelectedValue != null ? cmbType.SelectedValue.ToString() : "3");
            msgNew.aryList.Add(dic);
            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(msgNew);

            try
            {
                // A failed send is shown in a message box and is not retried.
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region Datagrid
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Lookup for the source to be DataGridCell
            DataGridCell cell = sender as DataGridCell;
            // A TextBox cell becomes read-only when it gets focus, so its value can be selected
            // but not typed over.
            if (cell.Content is TextBox)
            {
                (cell.Content as TextBox).IsReadOnly = true;
            }
        }
        #endregion
        #region DataGrid事件
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        //存储上一次选中
        DataGridRow dgrPre = null;
        //存储上一次背景色
        SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);
            //备份选中行（避免被上一行代码修改）
            DataGridRow dgrNow = dgr;
            // The previous row is restored before the current row is saved, so the saved brush is
            // always an original one. For example, entering row A with brush X saves X and
            // highlights A; moving within A restores X and saves X again; moving to B puts X back
            // on A. A brush that is not a SolidColorBrush is saved as null.
            if (dgrPre != null)
            {
                //恢复上一次背景色
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                //备份当前背景色
                scb = dgrNow.Background as SolidColorBrush;
                dgrNow.Background = new SolidColorBrush(App.MouseRowBackColor);//赋值背景
                dgrPre = dgrNow;
            }
        }
        #endregion
        #region WinForm
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {

            if (dgFind.ItemsSource != null)
            {
                // The cast requires the grid to be bound to a DataView; the table, the grid and
                // the sheet title are queued for App.mothedNPOIExportDataGrid.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, ((DataView)dgFind.ItemsSource).Table, dgFind, "空怀动态表", null, null);
            }
            else
            {
                MessageBox.Show("未找到任何数据源，请确定是否已查询！");
            }
        }
        #endregion
    }
}
