/*
 * Shows a paged sow attendance report for a date range; queries are sent to the server over
 * App.tcpClient, and the reply comes back through ReivceSelect, which queues Select on the
 * Dispatcher so that C_SowPigsAttendance can handle it with this page. Every Reivce method queues
 * its delegate, but only Select does any work. The page sends nothing on load; btnFind, the first,
 * previous, next and last buttons and cmbPageGoTo all call FindData with a page number, while
 * iCurrent and iMaxPageCount track the position. Export asks the server again with isExport set,
 * and a check box per row switches column 2 between the texts of columns 3 and 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Data;
using DataModule;
using System.Windows.Controls.Primitives;
using midaVo.Method;
using midaVo.Control.Client.ReportCenter;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    public partial class PageSowPigsAttendance : Page, InterNetMessage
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
        /// Set in Page_Loaded from the root Grid's attached values.
        /// </summary>
        int clnCount;
        int rowCount;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PageSowPigsAttendance()
        {
            //初始化TCP回调函数
            mothedSelect = new HandlerSelect(Select);
            // Unlike the other report pages, the Reivce methods here queue all five delegates, but
            // the four non-select handlers are empty.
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
            //调用回调函数通知前台
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        /// <summary>
        /// 接收修改结果
        /// </summary>
        public void ReivceEdit(ClassMsg cmRecv)
        {
            //调用回调函数通知前台
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        /// <summary>
        /// 接收删除结果
        /// </summary>
        public void ReivceDelete(ClassMsg cmRecv)
        {
            //调用回调函数通知前台
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        /// <summary>
        /// 接收后台发送的重复列验证的结果
        /// </summary>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            //调用回调函数通知前台
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        /// <summary>
        /// 接收到查询消息
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            // Runs on the UI thread for each select reply and hands this page and the reply to a
            // fresh C_SowPigsAttendance.
            C_SowPigsAttendance CS = new C_SowPigsAttendance();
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
            }

            // These read the Grid.Column and Grid.Row attached values of the root Grid itself, not
            // the number of its columns or rows.
            clnCount = Grid.GetColumn((Content as Grid));
            rowCount = Grid.GetRow((Content as Grid));
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // A new search always asks for page 1; iCurrent is not changed by this button.
            FindData(1);
        }

        #region 

        private void FindData(int pageIndex, bool isExport = false)
        {
            // Both date pickers must hold text; if either is empty, the user sees a message and
            // nothing is sent.
            if (dpDate.Text == "")
            {
                MessageBox.Show("日期不能为空！");
                return;
            }
            if (dpDateEnd.Text == "")
            {
                MessageBox.Show("日期不能为空！");
                return;
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.isManualQuery = true;
            // isExport tells the server whether this request is for display or for export, and
            // iTargetPageIndex is the 1-based page being asked for.
            cm.isExport = isExport;
            cm.iTargetPageIndex = pageIndex;
            cm.source = this.GetType().Name;
            // The target class sits under LargeDataAnalysis, not under ReportCenter like the
            // client-side C_SowPigsAttendance used in Select.
            cm.target = "jnDataServer.Control.LargeDataAnalysis.C_SowsAttendance";
            Dictionary<string, string> condition = new Dictionary<string, string>();
            // The farm comes from the first row of App.dt_PigFarm, and the two date strings are
            // sent exactly as the pickers show them.
            condition.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            condition.Add("date", dpDate.Text);
            condition.Add("dateEnd", dpDateEnd.Text);
            cm.aryList.Add(condition);

            // Serialisation is outside the try, so only a Send failure is caught and shown.
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
            // Set false after every send attempt, including a failed one. isSelectClick is public
            // and starts true; this page only ever clears it, so from the first query on
            // cmbPageGoTo_SelectionChanged returns at once unless other code sets it back.
            isSelectClick = false;
        }

        #endregion

        #region NavigationBar

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // Going to the first page resets iCurrent to 1 before the request.
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Stops at page 1, so pressing previous on the first page sends nothing.
            if (iCurrent > 1)
            {
                iCurrent--;
                FindData(iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Example: with iCurrent 3 and iMaxPageCount 5, next moves to page 4 and asks for it;
            // with both at their starting value of 1, nothing is sent.
            if (iCurrent < iMaxPageCount)
            {
                iCurrent++;
                FindData(iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps to iMaxPageCount, which is 1 unless other code has raised it.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        public bool isSelectClick = true;
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick) return;

            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is read as the page number; Convert.ToInt32 throws on
                // text that is not a number. iCurrent is not updated here.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        /// <summary>
        /// Both start at 1 and are public; the previous, next and last buttons read them to keep
        /// requests within 1..iMaxPageCount.
        /// </summary>
        public int iCurrent = 1; //当前页码
        public int iMaxPageCount = 1; //当前查询结果集的总页数

        #endregion NavigationBar

        private System.Windows.Controls.DataGridRow dgrPre = null;
        private System.Windows.Media.SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point hitPoint = e.GetPosition(dgFind);
            DataGridRow row = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, hitPoint);
            DataGridRow dgr = row;
            // The previous row gets back its saved brush before the row under the pointer is saved
            // and painted with App.MouseRowBackColor.
            if (dgrPre != null) dgrPre.Background = scb;
            if (row != null)
            {
                scb = (row.Background as System.Windows.Media.SolidColorBrush);
                dgr.Background = new System.Windows.Media.SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers start at 1 for the row at index 0.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            //单击该文本内容时设为只读
            DataGridCell Cellbox = sender as DataGridCell;
            // Only TextBox content is made read-only; other cell content is left as it is.
            if (Cellbox.Content is TextBox)
            {
                (Cellbox.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// 单击CheckBox
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chb = sender as CheckBox;
            // The clicked box's containing row gives the item, and its index in dgFind.Items
            // selects the row for the cell reads and writes below.
            DataGridRow row = (dgFind.ContainerFromElement(chb)) as DataGridRow;  //行对象
            int intSelect = dgFind.Items.IndexOf(row.Item);

            CtrlsOper CO = new CtrlsOper();
            // Columns 3 and 4 hold the two texts that column 2 switches between.
            string beforeBreed = CO.GetDataGridCellText(dgFind, intSelect, 3);
            string contentBreed = CO.GetDataGridCellText(dgFind, intSelect, 4);

            // Checked copies column 4 into column 2, and unchecked copies column 3 back. For
            // example, a row with column 3 "A" and column 4 "B" shows "B" in column 2 when checked
            // and "A" when cleared.
            if (chb.IsChecked.Value)
            {
                CO.SetDataGridCellText(dgFind, intSelect, 2, contentBreed);
            }
            else
            {
                CO.SetDataGridCellText(dgFind, intSelect, 2, beforeBreed);
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (dgFind.ItemsSource == null)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }
            // Export needs a grid that already holds at least one row; it then asks the server for
            // page 1 with isExport true, rather than exporting the grid locally, and FindData's
            // date checks still apply.
            DataTable dt = (dgFind.ItemsSource as DataView).Table;
            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("没有任何数据！");
                return;
            }
            else
                FindData(1, true);
        }

        private void btnSwitch_Click(object sender, RoutedEventArgs e)
        {
            CtrlsOper CO = new CtrlsOper();
            // Collects every CheckBox found inside dgFind, flips each one and applies the same
            // column 2 update that a click would apply.
            List<CheckBox> list_CB = CO.GetChildObjects<CheckBox>(dgFind, typeof(CheckBox));
            for (int i = 0; i < list_CB.Count; i++)
            {
                list_CB[i].IsChecked = ! list_CB[i].IsChecked.Value;
                // CheckBox_Click ignores its event arguments, so passing null is enough to reuse
                // it here.
                CheckBox_Click(list_CB[i], null);
            }
        }
    }
}
