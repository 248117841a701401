/*
 * Shows a waiting-for-farrowing reminder list in a WPF page. On load, search, paging or export it
 * builds a query message with the farm code, a date and optionally a room number, serializes it
 * and sends it through the shared TCP client. Replies come in through ReivceSelect, which queues
 * them onto the UI thread and hands them to C_waitingFarrowing together with this page. Paging
 * state lives in iCurrent and iMaxPageCount, and the grid gets row numbers, a hover highlight and
 * read-only cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using midaVo.CustomControl;
using midaVo.Control.Client.Remind;
using DataModule.Method;
using DataModule;
using System.Data;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.Remind
{
    /// <summary>
    /// PageWaitingFarrowing.xaml 的交互逻辑
    /// </summary>
    public partial class PageWaitingFarrowing : Page, InterNetMessage
    {
        /// <summary>
        /// Each handler delegate is bound in the constructor so that a Receive method can queue it
        /// on the Dispatcher with the received message as its argument.
        /// </summary>
        public HandlerSelect mothedSelect = null;
        public delegate void HandlerSelect(ClassMsg cmRecv);

        public HandlerInsert mothedInsert = null;
        public delegate void HandlerInsert(ClassMsg cmRecv);

        public HandlerEdit mothedEdit = null;
        public delegate void HandlerEdit(ClassMsg cmRecv);

        public HandlerDelete mothedDelete = null;
        public delegate void HandlerDelete(ClassMsg cmRecv);

        public HandlerCheckRepeat mothedCheckRepeat = null;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// FindData sets this to false after every request, and while it is false
        /// cmbPageGoTo_SelectionChanged ignores selection changes; no code here sets it back to
        /// true.
        /// </summary>
        public bool isSelectClick = true; //是否由查看按钮触发查询
        /// <summary>
        /// Pages are counted from 1; the paging buttons never move iCurrent past this bound.
        /// </summary>
        public int iMaxPageCount = 1;   //最大查看页码数
        public int iCurrent = 1;        //当前查看页码

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// The last highlighted row and its original brush, kept so the hover highlight can be
        /// undone when the pointer moves.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        public DataTable dtSourceFind = null;//查询用的
        /// <summary>
        /// Both values are read from the page's root Grid in Page_Loaded and passed on to the
        /// message box overlay in operMessageBox.
        /// </summary>
        private int clnCount = 0; //列数
        private int rowCount = 0; //行数

        public PageWaitingFarrowing()
        {
            InitializeComponent();

            // Wraps the query handler so ReivceSelect can queue it on the UI thread.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// 对外开放此接口,接收信息
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke returns at once and runs Select later on the page's UI thread, which is
            // the only thread allowed to touch its controls.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);//在Dispatcher上执行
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
        {//判断接口
        }
        /// <summary>
        /// 查询逻辑
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            // A new C_waitingFarrowing is made for each reply and gets this page so it can fill
            // the page's controls.
            C_waitingFarrowing cSelect = new C_waitingFarrowing();
            cSelect.Select(this, cmRecv);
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

        /// <summary>
        /// 页面加载
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The return value is not used.
            if (App.addSourceToDic(this, false)) { }
            //加载页面时,查询列表
            ClassMsg cm = new ClassMsg();
            // The first query on load sends no page index and no room number and uses today's
            // date.
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;

            cm.msgRltDisplay = false;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.Remind.C_WaitingFarrowingRemind";

            //参数
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            // Uses the farm code from the first row of App.dt_PigFarm; an empty table would throw
            // here.
            dicParam.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicParam.Add("queryDate", DateTime.Now.ToString("yyyy-MM-dd"));
            cm.aryList.Add(dicParam);
            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                // A failed send only shows the exception text; the page stays open with no data.
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            //栋舍
            Dictionary<string, string> dic_Safe = midaVo.Method.Method.getYardNameFromType(new List<string> { "cz", "ph" }, false);
            // The combo box shows each entry's Value and returns its Key as SelectedValue, which
            // FindData sends as roomNumber.
            cmbRoomNumber.ItemsSource = midaVo.Method.Method.getSpaceFirstAtDictionary(dic_Safe);
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";
            //最大化界面
            CtrlsOper.MaxWindowClient(this);
            // Reads the Grid.Column and Grid.Row attached values of the page's root content.
            clnCount = Grid.GetColumn((Content as Grid)); //列数
            rowCount = Grid.GetRow((Content as Grid));    //行数
        }
        #region 查询逻辑
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData(1);
        }
        #endregion

        #region 关闭编辑界面
        /*关闭编辑界面*/
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// Builds and sends one paged query; pageIndex is the page to fetch and isExport marks the
        /// request as an export.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport; //标记是否导出
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.Remind.C_WaitingFarrowingRemind";
            //参数
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // An empty date picker falls back to today in yyyy-MM-dd form.
            dicParam.Add("queryDate", dpEventDate.Text != "" ? dpEventDate.Text : DateTime.Now.ToString("yyyy-MM-dd"));
            // With no room selected an empty string is sent.
            dicParam.Add("roomNumber", cmbRoomNumber.SelectedValue != null ? cmbRoomNumber.SelectedValue.ToString() : "");
            cm.aryList.Add(dicParam);

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Cleared after every send, which stops the page selector from firing further queries.
            isSelectClick = false;
        }
        #region 翻页
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // Resets the counter before asking for page 1 so later Previous and Next steps start
            // from the first page.
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Pre-decrement: with iCurrent at 3 it becomes 2 and page 2 is requested; at 1 nothing
            // happens.
            if (iCurrent > 1) FindData(--iCurrent);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Pre-increment, bounded by iMaxPageCount: with 2 of 5 it requests page 3; at 5
            // nothing happens.
            if (iCurrent < iMaxPageCount) FindData(++iCurrent);
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps straight to the highest known page.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick) return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is parsed as the page number, so "4" requests page 4.
                int iTargetPageIndex = Convert.ToInt32((cmbPageGoTo.SelectedItem).ToString());
                FindData(iTargetPageIndex);
            }
        }
        #endregion
        /*验重*/
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Skips the check when the text is blank or only spaces, or equals the value stored in
            // Tag.
            if (tb.Text.Replace(" ", "") == "" || tb.Text == tb.Tag.ToString()) return;

            ArrayList arySource = new ArrayList();
            Dictionary<string, string> saveData = new Dictionary<string, string>();

            saveData.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            saveData.Add("name", tb.Text);
            arySource.Add(saveData);

            // Sends the farm code and typed name as a repeat check to the yard target.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", arySource);
        }

        #region dataGrid
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is shown as 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 窗体显示或关闭
        /// </summary>
        /// <param name="isOpen"></param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The overlay gets the message, the background panel and the root grid's column and
            // row before it opens or closes.
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = spBG;
            bdMessageBox.clnCount = clnCount;
            bdMessageBox.rowCount = rowCount;
            if (isOpen)
            {
                bdMessageBox.openMessageBox();
            }
            else
            {
                bdMessageBox.closeMessageBox();
            }
        }
        #endregion

        #region 鼠标事件
        /*
         * 鼠标高亮
         */
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);
            var dgr0 = dgr;
            // Restores the previous row's saved brush first, so only one row stays highlighted;
            // off any row the old one is still restored.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                // Saves the row's own brush before painting it with App.MouseRowBackColor.
                scb = dgr0.Background as SolidColorBrush;
                dgr0.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr0;
            }
        }
        #endregion
        /*
         * 编辑时,文本框全选
         */
        #region 编辑时,文本框全选
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgce = sender as DataGridCell;
            // A cell whose content is a TextBox is made read-only, so cells can take focus but not
            // be edited.
            if (dgce.Content is TextBox)
            {
                (dgce.Content as TextBox).IsReadOnly = true;
            }
        }

        private void dgFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Marks the Delete key as handled so the grid does not act on it.
                e.Handled = true;
            }
        }
        #endregion

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports from page 1 with the export flag set on the query.
            FindData(1, true);
        }
    }
}
