/*
 * Page that asks a data server for monthly dynamic cost figures of the current farm for a chosen
 * year and shows the paged result in a grid. A find or pager click builds a SelectData request
 * with the farm code, year and target page, serializes it and sends it over the shared TCP client.
 * The reply comes back later through ReivceSelect. The Reivce methods queue each reply onto the UI
 * thread through delegates bound in the constructor, and each delegate hands the page and message
 * to a fresh C_calulateCostByMonthDynamic. iCurrent, iMaxPageCount and isSelectClick are public
 * pager state, and the paging handlers here read and change them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DataModule;
using midaVo.Control.Client.CostAccounting;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.CostAccounting
{
    /// <summary>
    /// 月动态成本计算
    /// </summary>
    public partial class PageCalulateCostByMonthDynamic : Page, InterNetMessage
    {
        /// <summary>
        /// 是否为下拉列表点击
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// 总页数
        /// </summary>
        public int iMaxPageCount = 1;
        /// <summary>
        /// 当前页
        /// </summary>
        public int iCurrent = 1;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        /// <summary>
        /// The row now painted with the hover colour, and the brush it had before, so the next
        /// mouse move can put that brush back.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        int clnCount;
        int rowCount;

        /// <summary>
        /// 构造委托事件
        /// </summary>
        public PageCalulateCostByMonthDynamic()
        {
            InitializeComponent();

            // The Reivce methods invoke these delegates, so they must be bound before any reply
            // reaches the page.
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }

        #region 请求
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's dispatcher and returns without waiting,
            // so the reply touches controls only on the thread that owns them.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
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

        //查询
        public void Select(ClassMsg cmRecv)
        {
            // A new controller is made for each reply and given the page itself, so state that
            // must outlive one reply lives on the page.
            new C_calulateCostByMonthDynamic().Select(this, cmRecv);
        }

        //插入
        public void Insert(ClassMsg cmRecv)
        {
            new C_calulateCostByMonthDynamic().Insert(this, cmRecv);
        }

        //修改
        public void Edit(ClassMsg cmRecv)
        {
            new C_calulateCostByMonthDynamic().Edit(this, cmRecv);
        }

        //删除
        public void Delete(ClassMsg cmRecv)
        {
            new C_calulateCostByMonthDynamic().Delete(this, cmRecv);
        }

        //重复查询
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_calulateCostByMonthDynamic().CheckRepeat(this, cmRecv);
        }
        #endregion


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The year list is filled only when addSourceToDic accepts the page. It holds the
            // current year Y and the nine before it, Y down to Y-9, with the year string as both
            // key and text; index 0 selects Y.
            if (App.addSourceToDic(this))
            {
                if (App.contextMenuPower(this))
                {
                    
                }
                Dictionary<string, string> _yearss = new Dictionary<string, string>();
                for (int i = 0; i < 10; i++)
                {
                    _yearss.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                }
                this.cmbYear.ItemsSource = _yearss;
                this.cmbYear.DisplayMemberPath = "Value";
                this.cmbYear.SelectedValuePath = "Key";
                this.cmbYear.SelectedIndex = 0;
            }
            CtrlsOper.MaxWindowClient(this);
            // Reads the column and row that the page's root Grid occupies in its parent, from the
            // Grid attached properties.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        /// <summary>
        /// 查询(放回记录集)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData(1);
        }

        /// <summary>
        /// 调用查询方法
        /// </summary>
        /// <param name="pageIndex"></param>
        private void FindData(int pageIndex)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.CostAccounting.C_calulateCostByMonthDynamic";

            Dictionary<string, string> _dic = new Dictionary<string, string>();
            // The farm code is taken from the first row of App.dt_PigFarm, so that table needs at
            // least one row before a query.
            _dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // With no year selected, an empty string is sent rather than null.
            _dic.Add("year", this.cmbYear.SelectedValue != null ? this.cmbYear.SelectedValue.ToString() : "");
            cm.aryList.Add(_dic);

            byte[] bytesSend = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(bytesSend);
            }
            catch (Exception errMessage)
            {
                MessageBox.Show(errMessage.Message);
            }
            // Cleared after every send, failed or not, so cmbPageGoTo selection changes are
            // ignored until the flag is set to true again.
            isSelectClick = false;
        }

        #region 分页

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // The prefix decrement changes iCurrent before the request: on page 3 it becomes 2 and
            // page 2 is asked for. On page 1 nothing is sent.
            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // With 5 pages, page 5 stays put and sends nothing; otherwise iCurrent moves up first,
            // so page 2 becomes 3 before page 3 is requested.
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // iCurrent jumps to the last page before the server replies.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The item text must parse as an integer, or Convert.ToInt32 throws
                // FormatException. The reply sets iCurrent to the page shown.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(dgFind);
            DataGridRow eRow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);
            DataGridRow currentRow = eRow;
            // The previous row is restored before the current one is saved. If the mouse is still
            // over the same row, its own brush goes back first, so scb keeps the original colour
            // and not the hover colour.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            // Off any row, the last row is restored but dgrPre still points at it, so later moves
            // simply restore it again.
            if (eRow != null)
            {
                scb = (currentRow.Background as SolidColorBrush);
                currentRow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = currentRow;
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell c = sender as DataGridCell;

            // A cell holding a TextBox turns read-only when it gets focus, so values can't be
            // edited in place.
            if (c.Content is TextBox)
            {
                (c.Content as TextBox).IsReadOnly = true;
            }
        }
    }
}
