/*
 * Queries pregnancy-check results for a required date range and a conclusion filter, shows them in
 * a grid and exports them. FindData rejects missing or reversed dates, then sends the farm code,
 * both dates and the conclusion text in a ClassMsg over App.tcpClient. The reply enters through
 * ReivceSelect, which queues Select on the page's Dispatcher so that C_pregnancyTest.Select fills
 * the page on the UI thread. The grid handlers number rows, highlight the hovered row and make
 * cell text boxes read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using DataModule;
using DataModule.Method;
using midaVo.Method;
namespace midaVo.Pages.PagesClient.DataAnalysis.PregnancyTest
{
    /// <summary>
    /// PagePregnancyTest.xaml 的交互逻辑
    /// </summary>
    public partial class PagePregnancyTest : Page, InterNetMessage
    {
        //查询
        public HandlerSelect mothedSelect;
        public delegate void HandlerSelect(ClassMsg cmRecv);
        //新增
        public HandlerInsert mothedInsert;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        //修改
        public HandlerEdit mothedEdit;
        public delegate void HandlerEdit(ClassMsg cmRecv);
        //删除
        public HandlerDelete mothedDelete;
        public delegate void HandlerDelete(ClassMsg cmRecv);
        //验证重复
        public HandlerCheckRepeat mothedCheckRepeat;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// Binds each delegate to its instance method once, so ReivceSelect can queue mothedSelect
        /// for every reply.
        /// </summary>
        public PagePregnancyTest()
        {
            this.InitializeComponent();
            this.mothedSelect = new HandlerSelect(this.Select);
            this.mothedInsert = new HandlerInsert(this.Insert);
            this.mothedEdit = new HandlerEdit(this.Edit);
            this.mothedDelete = new HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on this page's UI thread and returns at once, whatever
            // thread delivered the message.
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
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

        //查询
        public void Select(ClassMsg cmRecv)
        {
            // A new C_pregnancyTest is created for every reply and receives the page, so it can
            // fill the page's controls.
            midaVo.Control.Client.DataAnalysis.PregnancyTest.C_pregnancyTest t_CPregnancyTest = new midaVo.Control.Client.DataAnalysis.PregnancyTest.C_pregnancyTest();
            t_CPregnancyTest.Select(this, cmRecv);
        }

        //新增
        public void Insert(ClassMsg cmRecv)
        {

        }

        //修改
        public void Edit(ClassMsg cmRecv)
        {

        }

        //删除
        public void Delete(ClassMsg cmRecv)
        {

        }
        //验证重复
        public void CheckRepeat(ClassMsg cmRecv)
        {

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Registration runs when the page loads, before any query can be sent; its boolean
            // result is not used.
            if (App.addSourceToDic(this))
            { }

            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        //获得查询数据
        private void FindData()
        {
            // Both dates are required here. A blank or whitespace-only picker text stops the query
            // with a message.
            if (dpStartQueryDate.Text.Trim() == "" || dpEndQueryDate.Text.Trim() == "")
            { MessageBox.Show("起止时间不能为空！"); return; }

            // Dates are parsed with the current culture; a start after the end aborts before any
            // message is built.
            if (Convert.ToDateTime(dpStartQueryDate.Text) > Convert.ToDateTime(dpEndQueryDate.Text))
            {
                MessageBox.Show("开始日期不能大于结束日期！");
                return;
            }

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.PregnancyTest.C_pregnancyTest";

            Dictionary<string, string> dicT = new Dictionary<string, string>();
            // Only the first row of App.dt_PigFarm is used; an empty table makes Rows[0] throw.
            dicT.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicT.Add("startQueryDate", dpStartQueryDate.Text);
            dicT.Add("endQueryDate", dpEndQueryDate.Text);
            // The conclusion is sent as the combo box's display text, so the sent value is
            // whatever text the combo box shows.
            dicT.Add("conclusion", cmbConclusion.Text);
            cmSend.aryList.Add(dicT);

            // Serialization sits outside the try, so only failures from Send are caught and
            // reported.
            byte[] sendMsg = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(sendMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //设置序号
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is headed 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        //鼠标移动时，改变颜色
        DataGridRow dgrPre = null;
        /// <summary>
        /// dgrPre and scb hold the last highlighted row and the brush it had before highlighting.
        /// </summary>
        SolidColorBrush scb = null;
        /// <summary>
        /// Each move restores the previous row first and then saves and replaces the brush of the
        /// row under the pointer. A row whose background is not a SolidColorBrush gets null back
        /// when it is restored.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pp = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, pp);
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        //数据列表cell获取得到焦点
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Assumes the sender is a DataGridCell; making the TextBox read-only keeps values
            // viewable but not editable.
            DataGridCell t_cell = sender as DataGridCell;
            if (t_cell.Content is TextBox)
            {
                (t_cell.Content as TextBox).IsReadOnly = true;
            }
        }

        //数据导出
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // A null ItemsSource means no query result has been bound yet, so the export stops
            // with an error box.
            if (dgFind.ItemsSource == null)
            {
                MessageBox.Show("请先查询，再导出数据！", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // ItemsSource must be a DataView for the Table access to succeed. The export is queued
            // on the application dispatcher and runs after this handler returns.
            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, (dgFind.ItemsSource as DataView).Table, dgFind, "孕检分析", null,null);
        }
    }
}
