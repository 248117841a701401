/*
 * Queries the server for grid rows filtered by the first pig farm's code, a batch date range, a
 * room number and a batch type, and shows the paged result with row numbers and hover
 * highlighting. FindData builds a SelectData ClassMsg carrying the filters and the wanted page
 * index, serializes it and sends it over App.tcpClient. The find button, the four paging buttons
 * and the page combo all go through FindData. Replies arrive through the Reivce methods, which
 * pass them to the UI thread and then to a new C_calculateCostByBatchNo together with this page.
 */
using DataModule;
using DataModule.Method;
using midaVo.Control.Client.CostAccounting;
using midaVo.Method;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace midaVo.Pages.PagesClient.CostAccounting
{
    /// <summary>
    /// PageCalculateCostByBatchNo.xaml 的交互逻辑
    /// </summary>
    public partial class PageCalculateCostByBatchNo : Page, InterNetMessage
    {
        /// <summary>
        /// Each field is bound in the constructor to this page's handler of the same kind, so the
        /// Reivce methods have a delegate ready to give the dispatcher.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();   // combox里面的字符与值映射

        int clnCount;
        int rowCount;

        /// <summary>
        /// FindData sets this false after every query, and cmbPageGoTo_SelectionChanged ignores
        /// selection changes while it is false.
        /// </summary>
        public bool isSelectClick = true;          // 判断combox是否是选择改变执行的
        public int iMaxPageCount = 1;            // 最大页数
        /// <summary>
        /// The previous and next buttons keep iCurrent between 1 and iMaxPageCount; when both are
        /// 1, neither button sends anything.
        /// </summary>
        public int iCurrent = 1;          // 当前页码

        System.Windows.Controls.DataGridRow dgrPre = null;  // 前面动到的那行dataGrid的row
        SolidColorBrush scb = null;                   // 前面动到的那行dataGrid的row的背景色

        public PageCalculateCostByBatchNo()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        #region 服务器命令接收
        /// <summary>
        /// BeginInvoke queues Select on the page's UI thread and returns at once, so controls are
        /// only touched on that thread whichever thread delivers the reply; the other Reivce
        /// methods do the same for their reply kind.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, new object[] { cmRecv });
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, new object[] { cmRecv });
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, new object[] { cmRecv });
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, new object[] { cmRecv });
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, new object[] { cmRecv });
        }

        #endregion


        #region 服务器返回命令处理

        /// <summary>
        /// Each reply gets a fresh C_calculateCostByBatchNo that is handed this page; the four
        /// handlers below do the same with their matching method.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_calculateCostByBatchNo().Select(this, cmRecv);

        }

        public void Insert(ClassMsg cmRecv)
        {
            new C_calculateCostByBatchNo().Insert(this, cmRecv);

        }

        public void Edit(ClassMsg cmRecv)
        {
            new C_calculateCostByBatchNo().Edit(this, cmRecv);

        }

        public void Delete(ClassMsg cmRecv)
        {
            new C_calculateCostByBatchNo().Delete(this, cmRecv);

        }


        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_calculateCostByBatchNo().CheckRepeat(this, cmRecv);

        }

        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this))
            {
                if (App.contextMenuPower(this))
                {

                }

                // A blank key and value is put first so the combo offers a "no batch type" choice;
                // ToDictionary throws if the source also has an empty key.
                Dictionary<string, string> dicBatchType = midaVo.Method.Method.getGoodsPigBatchType();
                Dictionary<string, string> dicBatchType1 = new Dictionary<string, string>();
                dicBatchType1.Add("", "");
                dicBatchType1 = dicBatchType1.Concat(dicBatchType).ToDictionary(k => k.Key, v => v.Value);
                cmbBatchType.ItemsSource = dicBatchType1;
                cmbBatchType.SelectedValuePath = "Key";
                cmbBatchType.DisplayMemberPath = "Value";
            }

            midaVo.Method.CtrlsOper.MaxWindowClient(this);

            // Content must be a Grid, since the as cast gives null otherwise and Grid.GetColumn
            // rejects null.
            clnCount = Grid.GetColumn((Content as Grid));
            rowCount = Grid.GetRow((Content as Grid));
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData(1);
        }

        private void FindData(int pageIndex)
        {
            // Only a non-empty entry that maps to no room stops the query; an empty box skips this
            // check.
            string roomNumber = midaVo.Method.Method.getRoomNumberFromName(txtRoomNumber.Text.Trim());
            if (txtRoomNumber.Text.Trim() != "" && roomNumber == "")
            {
                MessageBox.Show("该栋舍不存在！");
                return;
            }

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.isManualQuery = true;
            cmSend.displayDisabled = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.CostAccounting.C_calculateCostByBatchNo";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            // App.dt_PigFarm must hold at least one row, as only the first row's farm code is
            // sent; dates go as the DatePicker text, which is empty when unset.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("batchDateStart", dpBatchDateStart.Text);
            dic.Add("batchDateEnd", dpBatchDateEnd.Text);
            dic.Add("roomNumber", roomNumber);
            // SelectedValue is null when nothing is picked and "" for the blank entry, so both
            // send an empty batchType.
            dic.Add("batchType", cmbBatchType.SelectedValue != null ? cmbBatchType.SelectedValue.ToString() : "");
            cmSend.aryList.Add(dic);

            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // A send failure only shows the exception message, and isSelectClick is still
                // cleared afterwards.
                App.tcpClient.Send(buff, true);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }

            // 首次isSelectClick为true，防止第一次自动选择跳页
            isSelectClick = false;
        }

        #region 页码栏的处理
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The prefix decrement updates iCurrent before sending, so from page 3 this asks for
            // page 2 and iCurrent stays 2 even if the send fails.
            if (iCurrent > 1)
                FindData(--iCurrent);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // With iCurrent 4 and iMaxPageCount 5 this requests page 5; a further click does
            // nothing.
            if (iCurrent < iMaxPageCount)
                FindData(++iCurrent);
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
                return;

            // The item text must parse as an integer, e.g. "3" requests page 3; iCurrent is not
            // updated here.
            if (cmbPageGoTo.SelectedItem != null)
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
        }
        #endregion

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(dgFind);  //获取鼠标相对于表格的位置
            DataGridRow wantrow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
            DataGridRow row = wantrow;

            // The last highlighted row gets its saved brush back first; dgrPre is never cleared,
            // so over empty space the same brush is just reapplied.
            if (dgrPre != null)
                dgrPre.Background = scb;

            if (wantrow != null)
            {
                // A background that is not a SolidColorBrush is saved as null and restored as
                // null.
                scb = wantrow.Background as SolidColorBrush;
                row.Background = new SolidColorBrush(App.MouseRowBackColor);

                dgrPre = row;
            }
        }


        /// <summary>
        /// 单元格获得焦点时，将其中的文本框设为只读
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (cell.Content is TextBox)
            {
                (cell.Content as TextBox).IsReadOnly = true;
            }
        }
    }
}
