/*
 * Lists material records by sending filtered, paged and sorted queries to a server over the shared
 * TCP client, and shows the replies. Button, combo box, export and column-sort handlers all build
 * the request through FindData, which reads the filter controls and the page and sort fields.
 * Server replies arrive on a socket thread through the Reivce methods. Each Reivce method queues
 * its reply onto the UI thread with Dispatcher.BeginInvoke, using a delegate bound in the
 * constructor. The handler it reaches passes this page and the reply to a new C_t_materielRecord
 * instance.
 */
using midaVo.Control.Client.MaterialManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DataModule;
using midaVo.Method;
using System.Data;
using System.IO;

namespace midaVo.Pages.PagesClient.MaterialManager
{
    /// <summary>
    /// PageMaterielRecord.xaml 的交互逻辑
    /// </summary>
    public partial class PageMaterielRecord : Page, InterNetMessage
    {
        /// <summary>
        /// Starts true, and FindData sets it false after every send. While it is false, the
        /// page-jump combo box's selection handler returns without sending a query.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Upper bound used by the Next and Last buttons. At its initial value of 1, Next does
        /// nothing and Last requests page 1.
        /// </summary>
        public int iMaxPageCount = 1;
        /// <summary>
        /// One-based number of the current page. First, Prev, Next and Last change it before they
        /// call FindData. A jump through the page combo box requests a page without changing it.
        /// </summary>
        public int iCurrent = 1;
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();

        /// <模块编码=5640819d-6aff-41d7-8b71-569b191821e3 />
        /// 
        ////////////
        ///  子线程与UI线程交互方法声明及注册
        ////////////

        /// <summary>
        /// 定义子线程与UI线程交互的方法签名
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);

        /// <summary>
        /// 定义子线程与UI线程交互的方法签名
        /// </summary>
        public delegate void HandlerInsert(ClassMsg cmRecv);

        /// <summary>
        /// 定义子线程与UI线程交互的方法签名
        /// </summary>
        public delegate void HandlerEdit(ClassMsg cmRecv);

        /// <summary>
        /// 定义子线程与UI线程交互的方法签名
        /// </summary>
        public delegate void HandlerDelete(ClassMsg cmRecv);

        /// <summary>
        /// 定义子线程与UI线程交互的方法签名
        /// </summary>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        /// <summary>
        /// 声明一个对象引用，继续将子线程与UI线程交互的方法签名
        /// </summary>
        public HandlerSelect mothedSelect;

        /// <summary>
        /// 声明一个对象引用，继续将子线程与UI线程交互的方法签名
        /// </summary>
        public HandlerInsert mothedInsert;

        /// <summary>
        /// 声明一个对象引用，继续将子线程与UI线程交互的方法签名
        /// </summary>
        public HandlerEdit mothedEdit;

        /// <summary>
        /// 声明一个对象引用，继续将子线程与UI线程交互的方法签名
        /// </summary>
        public HandlerDelete mothedDelete;

        /// <summary>
        /// 声明一个对象引用，继续将子线程与UI线程交互的方法签名
        /// </summary>
        public HandlerCheckRepeat mothedCheckRepeat;

        public PageMaterielRecord()
        {
            InitializeComponent();
            // The delegates are created once here so that each Reivce method can hand a ready
            // delegate to the Dispatcher instead of building one for every message.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// 实现接口InterNetMessage的消息获取方法，用于socket连接的回调函数
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            //在UI线程中处理此任务
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        /// <summary>
        /// 实现接口InterNetMessage的消息获取方法，用于socket连接的回调函数
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            //在UI线程中处理此任务
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        /// <summary>
        /// 实现接口InterNetMessage的消息获取方法，用于socket连接的回调函数
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void ReivceEdit(ClassMsg cmRecv)
        {
            //在UI线程中处理此任务
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        /// <summary>
        /// 实现接口InterNetMessage的消息获取方法，用于socket连接的回调函数
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void ReivceDelete(ClassMsg cmRecv)
        {
            //在UI线程中处理此任务
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        /// <summary>
        /// 实现接口InterNetMessage的消息获取方法，用于socket连接的回调函数
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            //在UI线程中处理此任务
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void Select(ClassMsg cmRecv)
        {
            // Each reply gets a new C_t_materielRecord together with this page instance. The page
            // keeps no reference to the instance after the call.
            C_t_materielRecord c_t_MR = new C_t_materielRecord();
            c_t_MR.Select(this, cmRecv);
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void Insert(ClassMsg cmRecv)
        {
            C_t_materielRecord c_t_MR = new C_t_materielRecord();
            c_t_MR.Insert(this, cmRecv);
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void Edit(ClassMsg cmRecv)
        {
            C_t_materielRecord c_t_MR = new C_t_materielRecord();
            c_t_MR.Edit(this, cmRecv);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void Delete(ClassMsg cmRecv)
        {
            C_t_materielRecord c_t_MR = new C_t_materielRecord();
            c_t_MR.Delete(this, cmRecv);
        }

        /// <summary>
        /// 重复验证
        /// </summary>
        /// <param name="cmRecv">ClassMsg类的对象，服务器返回的信息封装类</param>
        public void CheckRepeat(ClassMsg cmRecv)
        {
            C_t_materielRecord c_t_MR = new C_t_materielRecord();
            c_t_MR.CheckRepeat(this, cmRecv);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The context menu, warehouse combo box and column settings are set up only when this
            // call returns true. MaxWindowClient below runs either way.
            if (App.addSourceToDic(this, false))
            {
                // The call is made for its effect; the empty body means its result changes nothing
                // here.
                if (App.contextMenuPower(this))
                { }//contextMenu事件设置
                //初始化入库仓库类型
                Dictionary<String, String> dic = Method.Method.GetAllValueFromType("入库仓库类型", false, true);
                cmbWarehouse.ItemsSource = dic;
                cmbWarehouse.DisplayMemberPath = "Value";
                cmbWarehouse.SelectedValuePath = "Key";

                Dictionary<DataGrid, List<string>> dicReadOnly = new Dictionary<DataGrid, List<string>>();
                // Lists the price and amount columns of dgFind and passes them under the same
                // module code as the tag at the top of the class.
                dicReadOnly.Add(dgFind, new List<string>() { "price", "amount" });
                App.setColumnDisplayStatus(dicReadOnly, "5640819d-6aff-41d7-8b71-569b191821e3");
            }
            CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Clears any header-click sort before a new search, so the query goes out with an
            // empty order field and "desc". The next header click then sorts descending.
            initOrderFieldAndOrderDirection();
            FindData();
        }
        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";
        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        /// <summary>
        /// Every query and export goes through here. pageIndex defaults to the first page. The
        /// current sort fields are read at call time, so callers must set them before calling.
        /// </summary>
        private void FindData(int pageIndex = 1, bool isExport = false)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            //排序
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;

            // The source is this page's class name; the target is a fully qualified type name
            // string.
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.MaterialManager.C_t_materielRecord";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The farm code comes from the first row, so App.dt_PigFarm must hold at least one
            // row. DataTable throws IndexOutOfRangeException on an empty table.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("materielName", txtMaterielName.Text.Trim());
            // Sends an empty string when no warehouse is selected.
            dic.Add("warehouse", cmbWarehouse.SelectedValue != null ? cmbWarehouse.SelectedValue.ToString() : "");
            dic.Add("orderCode", txtOrderCode.Text.Trim());
            // The date pickers' display text is sent as-is, which is empty when no date is picked.
            dic.Add("startDate", dpStartDate.Text.Trim());
            dic.Add("endDate", dpEndDate.Text.Trim());
            cmSend.aryList.Add(dic);
            byte[] bMsg = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            // A failed send is reported in a message box and not rethrown, and isSelectClick is
            // still cleared below.
            try
            {
                App.tcpClient.Send(bMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            this.isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Page 1 is the floor.
            if (this.iCurrent > 1)
            {
                // The pre-decrement stores and requests the same page: with iCurrent at 3, it
                // becomes 2 and page 2 is requested.
                int i = --this.iCurrent;
                FindData(i);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // The last page is the ceiling.
            if (this.iCurrent < this.iMaxPageCount)
            {
                // The pre-increment mirrors Prev: with iCurrent 2 and iMaxPageCount 5, iCurrent
                // becomes 3 and page 3 is requested.
                int i = ++this.iCurrent;
                FindData(i);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = this.iMaxPageCount;
            FindData(this.iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the query when isSelectClick is false.
            if (!this.isSelectClick)//当分页是后台设置时
                return;
            if (cmbPageGoTo.SelectedItem != null)
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Shows a one-based row number: the row at index 0 gets header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #region DataGrid的行颜色处理--鼠标移动时变色
        private DataGridRow dgrPre = null;
        private System.Windows.Media.SolidColorBrush scb = null;
        /// <summary>
        /// Highlights the row under the pointer. The previous row gets its saved brush back first,
        /// then the current row's brush is saved and replaced. Because the restore comes first,
        /// moving within one row re-saves the original brush rather than the highlight.
        /// </summary>
        private void dgFind_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point point = e.GetPosition(dgFind);
            DataGridRow rw = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
            DataGridRow dgr = rw as DataGridRow;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            // When the pointer is over no row, only the restore happens.
            if (rw != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }
        #endregion

        #region DataGrid的单元格只读属性--视觉体验
        private void DataGridCell_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            DataGridCell dataGridCell = sender as DataGridCell;
            // Any TextBox inside a focused cell is made read-only, so its text can be focused but
            // not edited.
            if (dataGridCell.Content is System.Windows.Controls.TextBox)
                (dataGridCell.Content as System.Windows.Controls.TextBox).IsReadOnly = true;
        }
        #endregion

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // An export always requests page 1 with the current filters and sort, flagged with
            // isExport.
            FindData(1, true);
        }
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled stops the DataGrid's own in-memory sort; ordering comes
            // from the server instead.
            e.Handled = true;
            // The direction pending before this click is applied, then flipped further below.
            orderDirection = orderSortColumnDirection;
            // Sorting requires the clicked column to be a DataGridTextColumn with a Binding; its
            // path becomes the order field.
            orderByField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
            // Called without a page argument, so a sort always goes back to page 1 while iCurrent
            // stays unchanged.
            FindData();
            // A single toggle is shared by all columns. Clicking column A sorts it descending;
            // clicking column B next sorts B ascending, not descending.
            if (orderSortColumnDirection == "desc")
                orderSortColumnDirection = "asc";
            else
                orderSortColumnDirection = "desc";
        }
    }
}
