/*
 * Shows a sow status report that, once loaded, sends a select request for the current farm to the
 * server over App.tcpClient. The reply comes back through ReivceSelect, which queues mothedSelect
 * on the page Dispatcher so that Select runs on the UI thread and passes the reply and this page
 * to C_SowPigStatus2. No other interface method does any work. The page also numbers rows,
 * highlights the row under the pointer, keeps cell text boxes read-only and exports the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Data;
using DataModule;
using midaVo.Method;
using midaVo.Control.Client.ReportCenter;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    public partial class PageSowPigStatus2 : Page, InterNetMessage
    {
        /// <summary>
        /// 回调函数
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        /// <summary>
        /// 回调函数
        /// </summary>
        public HandlerSelect mothedSelect;
        /// <summary>
        /// 回调函数
        /// </summary>
        public delegate void HandlerInsert(ClassMsg cmRecv);
        /// <summary>
        /// 回调函数
        /// </summary>
        public HandlerInsert mothedInsert;
        /// <summary>
        /// 回调函数
        /// </summary>
        public delegate void HandlerEdit(ClassMsg cmRecv);
        /// <summary>
        /// 回调函数
        /// </summary>
        public HandlerEdit mothedEdit;
        /// <summary>
        /// 回调函数
        /// </summary>
        public delegate void HandlerDelete(ClassMsg cmRecv);
        /// <summary>
        /// 回调函数
        /// </summary>
        public HandlerDelete mothedDelete;
        /// <summary>
        /// 回调函数
        /// </summary>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// 回调函数
        /// </summary>
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PageSowPigStatus2()
        {
            //初始化TCP回调函数
            mothedSelect = new HandlerSelect(Select);
            // The four delegates besides mothedSelect are built but never queued by this page,
            // because their Reivce methods are empty.
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);

            InitializeComponent();
        }

        #region 实现接口方法

        /// <summary>
        /// 接收查询结果
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            //调用回调函数通知前台
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        /// <summary>
        /// 接收插入结果
        /// </summary>
        public void ReivceInsert(ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 接收修改结果
        /// </summary>
        public void ReivceEdit(ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 接收删除结果
        /// </summary>
        public void ReivceDelete(ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 接收后台发送的重复列验证的结果
        /// </summary>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 接收到查询消息
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            // Each reply gets its own C_SowPigStatus2 together with this page; Select is reached
            // only through the Dispatcher queue set up in ReivceSelect.
            C_SowPigStatus2 CS = new C_SowPigStatus2();
            CS.Select(this, cmRecv);
        }

        /// <summary>
        /// 接收到插入消息
        /// </summary>
        public void Insert(ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 接收到修改消息
        /// </summary>
        public void Edit(ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 接收到删除消息
        /// </summary>
        public void Delete(ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 接收待验证列重复性的消息
        /// </summary>
        public void CheckRepeat(ClassMsg cmRecv)
        {
        }

        #endregion

        /// <summary>
        /// 自动加载的函数
        /// </summary>
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //绑定右键菜单
            if (App.addSourceToDic(this))
            {
                //界面权限判定
                if (App.contextMenuPower(this))
                {
                }

                // The query runs as soon as addSourceToDic accepts the page; the empty
                // contextMenuPower branch has no effect on it.
                FindData();
            }
            // Runs even when addSourceToDic returns false and no query was sent.
            CtrlsOper.MaxWindowClient(this);
        }

        #region 

        private void FindData()
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.isManualQuery = true;
            // The request names this page as its source by type name and names the server-side
            // C_SowPigStatus2 class as its target.
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ReportCenter.C_SowPigStatus2";
            Dictionary<string, string> condition = new Dictionary<string, string>();
            // The only condition is farmCode, taken from the first row of App.dt_PigFarm; an empty
            // farm table makes Rows[0] throw here.
            condition.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cm.aryList.Add(condition);

            // Only the Send call is inside the try, so a serialisation failure is not caught by
            // this method.
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // No result comes back from this call; the data arrives later through
                // ReivceSelect.
                App.tcpClient.Send(data);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
        }

        #endregion

        /// <summary>
        /// DataGrid中TextBox的GotFocus路由
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            //单击该文本内容时设为只读
            DataGridCell Cellbox = sender as DataGridCell;
            // Text box cells become read-only when they get focus; cells with other content are
            // left as they are.
            if (Cellbox.Content is TextBox)
            {
                (Cellbox.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// These two fields carry the highlighted row and its original brush from one mouse move to
        /// the next.
        /// </summary>
        private System.Windows.Controls.DataGridRow dgrPre = null;
        private System.Windows.Media.SolidColorBrush scb = null;
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Headers count from 1, so index 0 is shown as 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point hitPoint = e.GetPosition(dgFind);
            DataGridRow row = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, hitPoint);
            DataGridRow dgr = row;
            // Restoring the earlier row first means at most one row carries the highlight colour
            // at a time.
            if (dgrPre != null) dgrPre.Background = scb;
            if (row != null)
            {
                // For example, moving from row 2 to row 5 gives row 2 its saved brush back, stores
                // row 5's brush and paints row 5 with App.MouseRowBackColor.
                scb = (row.Background as System.Windows.Media.SolidColorBrush);
                dgr.Background = new System.Windows.Media.SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        } 

        /// <summary>
        /// 导出EXCEL
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            DataView dv = dgFind.ItemsSource as DataView;
            if (dgFind.ItemsSource != null)
            {
                // Queues the export of the grid's DataTable with a fixed title on the application
                // Dispatcher, so the export runs after this handler has finished.
                Application.Current.Dispatcher.BeginInvoke(new App.HandlerNPOIExportDataGrid(App.mothedNPOIExportDataGrid), dv.Table, dgFind, "母猪状态二 ",null,null);
            }
            else
            {
                MessageBox.Show("未找到任何数据源！");
            }
        }
    }
}
