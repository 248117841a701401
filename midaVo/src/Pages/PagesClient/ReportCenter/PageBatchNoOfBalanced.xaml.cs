/*
 * Shows a batch report page that loads the growth-stage choices, then asks the server for data for
 * the current farm and chosen batch type over App.tcpClient. The answer arrives later through
 * ReivceSelect, which queues mothedSelect on the page Dispatcher, so Select runs on the UI thread
 * and hands the reply and this page to C_BatchNoOfBalanced. Of the interface methods, only the
 * select pair does any work. The page also numbers rows, highlights the row under the mouse, keeps
 * cell text boxes read-only and exports the grid.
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
    public partial class PageBatchNoOfBalanced : Page, InterNetMessage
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
        public PageBatchNoOfBalanced()
        {
            //初始化TCP回调函数
            mothedSelect = new HandlerSelect(Select);
            // Each field wraps the handler of the same name so a Reivce method can queue it on the
            // Dispatcher; in this page only ReivceSelect queues one, so the other four are created
            // but never queued here.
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
            // A new C_BatchNoOfBalanced is created for every reply and gets this page and the
            // received message; this runs on the UI thread because ReivceSelect queued it there.
            C_BatchNoOfBalanced CS = new C_BatchNoOfBalanced();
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

                //生长阶段
                Dictionary<string, string> dic_batchType = midaVo.Method.Method.getGoodsPigBatchType();
                // The combo shows each dictionary Value and reports the matching Key as
                // SelectedValue, and that key is what FindData sends as batchType.
                cmbBatchType.ItemsSource = dic_batchType;
                cmbBatchType.DisplayMemberPath = "Value";
                cmbBatchType.SelectedValuePath = "Key";
                // FindData calls SelectedValue.ToString(), so the first entry has to be selected
                // before the query below runs.
                cmbBatchType.SelectedIndex = 0;

                // The first query runs only when addSourceToDic returns true; the contextMenuPower
                // result above changes nothing because its branch is empty.
                FindData();
            }
            // Runs whether or not addSourceToDic accepted the page.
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
            // source is this page's type name, and target is the full name of the server-side
            // class that answers the request.
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.ReportCenter.C_BatchNoOfBalanced";
            Dictionary<string, string> condition = new Dictionary<string, string>();
            // The first row of App.dt_PigFarm is taken as the current farm; with an empty table,
            // Rows[0] throws before anything is sent.
            condition.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            condition.Add("batchType", cmbBatchType.SelectedValue.ToString());
            cm.aryList.Add(condition);

            // Serialisation happens outside the try, so only a failure inside Send is caught and
            // shown in a message box.
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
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
            // Only cells whose content is a TextBox are changed; any other cell content is left as
            // it is.
            if (Cellbox.Content is TextBox)
            {
                (Cellbox.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// dgrPre and scb hold the last highlighted row and the brush it had before highlighting,
        /// so dgFind_MouseMove can put that brush back.
        /// </summary>
        private System.Windows.Controls.DataGridRow dgrPre = null;
        private System.Windows.Media.SolidColorBrush scb = null;
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based: the row at index 0 shows 1, and index 4 shows 5.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point hitPoint = e.GetPosition(dgFind);
            DataGridRow row = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, hitPoint);
            DataGridRow dgr = row;
            // The previous row gets its saved brush back before a new row is painted; after the
            // pointer leaves all rows, dgrPre still points at the old row, so later moves reassign
            // the same brush.
            if (dgrPre != null) dgrPre.Background = scb;
            if (row != null)
            {
                // The brush is saved before it is overwritten. For example, moving from row 3 to
                // row 4 restores row 3, saves row 4's brush and paints row 4 with
                // App.MouseRowBackColor; a background that is not a SolidColorBrush is saved as
                // null.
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
                // The export is queued on the application Dispatcher with the grid's DataTable,
                // the grid and a fixed title, so it runs after this click handler returns.
                Application.Current.Dispatcher.BeginInvoke(new App.HandlerNPOIExportDataGrid(App.mothedNPOIExportDataGrid), dv.Table, dgFind, "批次分析 ",null,null);
            }
            else
            {
                MessageBox.Show("未找到任何数据源！");
            }
        }
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the query with the batch type currently selected in cmbBatchType.
            FindData();
        }
    }
}
