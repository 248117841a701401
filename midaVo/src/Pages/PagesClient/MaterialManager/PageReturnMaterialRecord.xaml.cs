/*
 * Shows returned-material records in a paged, sortable DataGrid whose data comes from a server
 * over TCP. User actions (search, paging buttons, page combo box, column header clicks) all go
 * through FindData, which packs the search text, page index and sort settings into a ClassMsg,
 * serializes it and sends it. Replies arrive through the Reivce* methods, which queue them onto
 * the page's dispatcher, and Select hands them to C_t_returnMateriel along with this page. The
 * paging fields iCurrent and iMaxPageCount, the sort fields and isSelectClick are shared between
 * the outgoing requests and that reply handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using DataModule;
using DataModule.Method;
using midaVo.Method;
using System.Data;
using midaVo.Control.Client.MaterialManager;

namespace midaVo.Pages.PagesClient.MaterialManager
{
    /// <summary>
    /// PageReturnMaterialRecord.xaml 的交互逻辑
    /// </summary>
    public partial class PageReturnMaterialRecord : Page, InterNetMessage
    {
        /// <summary>
        /// One delegate type per reply kind, so that each handler can be passed to
        /// Dispatcher.BeginInvoke as a Delegate.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Set in Page_Loaded from the Grid.Column and Grid.Row attached values of the page's root
        /// Grid.
        /// </summary>
        private int clnCount;
        private int rowCount;
        /// <summary>
        /// Cleared after every request; cmbPageGoTo ignores selection changes while it is false.
        /// </summary>
        public bool isSelectClick = true;       //查询按钮被点击
        public int iMaxPageCount = 1;           //总的页数，默认1页
        public int iCurrent = 1;     //当前页
        private Dictionary<string,string> dicCmbSource = new Dictionary<string,string>();//下拉列表
        private DataGridRow dgrPre = null;      //用于判断鼠标悬停行
        private SolidColorBrush scb = null;     //背景色
        private string orderByField = "";      //排序依据
        private string orderDirection = "desc";      //排序方向
        /// <summary>
        /// Direction the next header click will send, toggled after each sort request.
        /// </summary>
        private string orderSortColumnDirection = "desc";      //列的排序方向

        public PageReturnMaterialRecord()
        {
            InitializeComponent();

            this.mothedSelect = new HandlerSelect(this.Select);
            this.mothedInsert = new HandlerInsert(this.Insert);
            this.mothedEdit = new HandlerEdit(this.Edit);
            this.mothedDelete = new HandlerDelete(this.Delete);
            this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }
        /// <summary>
        /// BeginInvoke queues the handler and returns at once, so the reply is processed later on
        /// the thread that owns the page's controls, where WPF allows them to be updated.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        //定义select方法，接受服务器发来的消息，并更新datagird的数据源
        public void Select(ClassMsg cmRecv)
        {
            // The page itself is passed along so the receiving class can work on this page's
            // controls and fields.
            new C_t_returnMateriel().Select(this, cmRecv);
        }
        //定义插入
        public void Insert(ClassMsg cmRecv)
        {
        }
        //定义更改
        public void Edit(ClassMsg cmRecv)
        {
        }
        //定义删除
        public void Delete(ClassMsg cmRecv)
        {
        }
        //定义检查重复
        public void CheckRepeat(ClassMsg cmRecv)
        {
        }
        #region 查询数据
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // A new search drops any column sort and goes back to the default descending order
            // with no sort field.
            initOrderFieldAndOrderDirection();
            FindData(1);
        }

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageIndex">页码索引</param>
        /// <param name="isExport">是否是导出时查询数据</param>
        private void FindData(int pageIndex,bool isExport=false)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.orderByField = this.orderByField;
            cmSend.orderDirection = this.orderDirection;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_returnMateriel";
            Dictionary<string, string> dicData = new Dictionary<string, string>();
            // Requires at least one row in App.dt_PigFarm; an empty table makes Rows[0] throw
            // before anything is sent.
            dicData.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicData.Add("materielName", txtMaterielName.Text.Trim());
            dicData.Add("orderCode", txtOrderCode.Text.Trim());
            cmSend.aryList.Add(dicData);
            // Send errors are shown in a message box, and isSelectClick is cleared whether or not
            // the send succeeded.
            Byte[] msgSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(msgSend, true);
            }
            catch (Exception excSend)
            {
                MessageBox.Show(excSend.Message);
            }
            isSelectClick = false;
        }
        #region 翻页
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                // Decrements before sending, so from page 3 this asks for page 2; on page 1
                // nothing is sent.
                FindData(--iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                // Bounded by iMaxPageCount, so with 5 pages a click on page 5 does nothing.
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        #endregion
        #region 选择页面跳转
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }
            // The item's text is parsed as the page number, so every combo box entry must be an
            // integer string.
            if (cmbPageGoTo.SelectedItem != null)
            {
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        #endregion
        #endregion
        #region 设置datagrid显示行标
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first visible row is labelled 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region 鼠标悬停高亮
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point point = e.GetPosition(dgFind);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
            DataGridRow dgrNow = dgr;
            // The previous row gets back the brush saved for it before the new row is painted;
            // when the pointer is over no row, this still clears the old highlight.
            if (dgrPre!=null)
            {
                dgrPre.Background = scb; 
            }
            if (dgr != null)
            {
                // The row's own brush is saved before it is overwritten, so the next move can put
                // it back.
                scb = dgrNow.Background as SolidColorBrush;
                dgrNow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrNow;
            }
        }
        #endregion

        #region 单元格获得焦点时设为只读
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            // Only cells whose content is a TextBox are made read-only; other content is left as
            // it is.
            if (cell.Content is TextBox)
            {
                TextBox tb = cell.Content as TextBox;
                tb.IsReadOnly = true;
            }
        }
        #endregion
        #region 页面初始化
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // contextMenuPower is applied only when addSourceToDic returns true.
            if (App.addSourceToDic(this))
            {
                App.contextMenuPower(this);
            }
            //最大化窗口
            CtrlsOper.MaxWindowClient(this);
            #region 获取网格布局的行数和列数
            clnCount=Grid.GetColumn(this.Content as Grid);
            rowCount=Grid.GetRow(this.Content as Grid);

            #endregion
        }
        #endregion
        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled stops the DataGrid's own in-memory sort, so rows are
            // ordered only by the server query.
            e.Handled = true;
            orderDirection = orderSortColumnDirection;
            // The sort field is the column's binding path; the column must be a DataGridTextColumn
            // with a Binding, or the casts return null and the Path access throws.
            orderByField = (((e.Column as DataGridTextColumn).Binding as Binding).Path).Path;
            // The request uses the direction set just above, so the first click sends desc, the
            // second asc, and so on; each sort starts again from page 1.
            FindData(1); 
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }
        }

    }
}
