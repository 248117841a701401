/*
 * Runs a parity-distribution query for the current farm as soon as the page loads and renders the
 * reply through C_parityDistribution. Page_Loaded builds a ClassMsg that carries only the first
 * farm's code, serializes it and sends it over App.tcpClient. The reply enters through
 * ReivceSelect, which queues Select on the page's Dispatcher so that C_parityDistribution.Select
 * runs on the UI thread. The remaining handlers number grid rows, highlight the hovered row, make
 * cell text boxes read-only and keep the chart sized to its panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using DataModule.Method;
using midaVo.Control.Client.DataAnalysis.Parity;
using midaVo.Method;
using System.Data;
using Visifire.Charts;
using System.Windows.Media.Effects;

namespace midaVo.Pages.PagesClient.DataAnalysis.Parity
{
    /// <summary>
    /// PageParityDistribution.xaml 的交互逻辑
    /// </summary>
    public partial class PageParityDistribution : Page, InterNetMessage
    {
        //查询
        public HandlerSelect mothedSelect;
        /// <summary>
        /// Each handler delegate takes the received ClassMsg, so an instance can be passed straight
        /// to Dispatcher.BeginInvoke together with that message.
        /// </summary>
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
        private int clnCount;
        private int rowCount;

        /// <summary>
        /// Binds each delegate to its instance method once, so ReivceSelect can queue mothedSelect
        /// without creating a new delegate per message.
        /// </summary>
        public PageParityDistribution()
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
            this.Dispatcher.BeginInvoke(this.mothedSelect,  cmRecv);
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
            C_parityDistribution t_CParityDistribution = new C_parityDistribution();
            // A new C_parityDistribution is created for every reply and receives the page itself,
            // so it can reach the page's controls.
            t_CParityDistribution.Select(this, cmRecv);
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

        #region 事件
        //加载
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs before the request is sent; its boolean result is not used.
            if (App.addSourceToDic(this))
            { }

            CtrlsOper.MaxWindowClient(this);

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            // source carries this page's type name and target names the server-side handler class
            // as a string.
            cmSend.target = "jnDataServer.Control.Client.DataAnalysis.Parity.C_parityDistribution";

            Dictionary<string, string> dicT = new Dictionary<string, string>();
            // Only the first row of App.dt_PigFarm is used; if that table has no rows, Rows[0]
            // throws and no request is sent.
            dicT.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dicT);

            // Serialization happens outside the try, so only failures from Send are caught and
            // shown in a message box.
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
        /// Each move first restores the previous row, then saves and replaces the brush of the row
        /// under the pointer. Moving from row 2 to row 3 gives row 2 its saved brush back, then
        /// saves row 3's brush and paints it. A background that is not a SolidColorBrush is saved
        /// as null.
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
            // Assumes the sender is a DataGridCell; the read-only flag lets cell text be selected
            // but not changed.
            DataGridCell t_cell = sender as DataGridCell;
            if (t_cell.Content is TextBox)
            {
                (t_cell.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Expects the panel's first child to be a Grid whose first child is a Visifire Chart; the
        /// chart then takes spGraph's actual size on each resize.
        /// </summary>
        private void spGraph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            StackPanel sp = sender as StackPanel ;
            if (sp.Children.Count > 0)
            {
                Chart chart = ((((sp.Children[0]) as Grid).Children[0]) as Chart);
                chart.Width = spGraph.ActualWidth;
                chart.Height = spGraph.ActualHeight;
            }
        }

        #endregion
    }
}
