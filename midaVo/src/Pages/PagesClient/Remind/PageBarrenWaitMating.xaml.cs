/*
 * Shows a paged, sortable and exportable grid of records returned by a server, filtered by farm,
 * date, room and abnormal type. Every query is a serialized ClassMsg sent through App.tcpClient to
 * the same server-side target, built by FindData or once on load. Replies arrive on another thread
 * through ReivceSelect and are marshalled to the UI thread, where Select hands them to a
 * C_barrenWaitMating instance along with this page. The paging buttons, the page combo, the header
 * sort and export all share iCurrent, iMaxPageCount, the order fields and isSelectClick, and each
 * of them queries again through FindData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using System.Data;
using System.Data.Common;
using DataModule;

using midaVo.Method;
using midaVo.Control.Client.Remind;

namespace midaVo.Pages.PagesClient.Remind
{
    /// <summary>
    /// PageBarrenWaitMating.xaml 的交互逻辑
    /// </summary>
    public partial class PageBarrenWaitMating : Page, InterNetMessage
    {
        /// <summary>
        /// Gates cmbPageGoTo_SelectionChanged. Within this file only this initializer sets it to
        /// true, and FindData clears it after every request, so later page-combo changes are
        /// ignored while it stays false.
        /// </summary>
        public bool isSelectClick = true;

        public PageBarrenWaitMating()
        {
            InitializeComponent();

            // These delegates are assigned before any request is sent, so ReivceSelect always has
            // a target to dispatch when a reply comes in.
            mothedSelect = this.Select;
            mothedInsert = this.Insert;
            mothedEdit = this.Edit;
            mothedDelete = this.Delete;
            mothedCheckRepeat = this.CheckRepeat;
        }

        /// <summary>
        /// Grid column and row of the page's root Grid, read in Page_Loaded and passed to
        /// bdMessageBox in operMessageBox.
        /// </summary>
        private int clnCount;
        private int rowCount;

        /// <summary>
        /// 返回查询结果，如果该对象在其它页面中使用，一定要覆盖它,这个类的显示函数也要覆盖；
        /// 当查询用户回应时系统自动调用回应函数（已通过InvokeRequired判断，是否存在由其它线程创建的组件访问。）
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        /// <summary>
        /// 
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        /// <summary>
        /// 
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        /// <summary>
        /// 
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        /// <summary>
        /// 
        /// </summary>
        /// <param name="cmRecv"></param>
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);

        /// <summary>
        /// Dispatch targets for the InterNetMessage callbacks, filled in by the constructor.
        /// ReivceSelect passes mothedSelect to the Dispatcher.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        #region InterNetMessage 成员
        /// <summary>
        /// Called off the UI thread. BeginInvoke queues the handler on the page's dispatcher and
        /// returns at once, so Select runs later on the UI thread.
        /// </summary>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            //用于从其它线程调用(访问）创建了此控件(窗体创建的线程）
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
        }
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
        }
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
        }
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }

        //具体处理Server端的反馈信息：查询
        public void Select(DataModule.ClassMsg cmRecv)
        {
            // A new controller is made for each reply and gets the page itself, so it can read and
            // fill the page's public members and controls.
            C_barrenWaitMating C = new midaVo.Control.Client.Remind.C_barrenWaitMating();
            C.Select(this, cmRecv);
        }
        public void Insert(DataModule.ClassMsg cmRecv)
        {
        }
        public void Edit(DataModule.ClassMsg cmRecv)
        {
        }
        public void Delete(DataModule.ClassMsg cmRecv)
        {
        }
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }


        #endregion

        public DataTable dtSourceFind;
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();   //应为类变量。
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();   //应为类变量。

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false)) //在运行应用程序后，此函数只执行一次，如果已有数据源，下次进来将返回FALSE。
            {
                // The server-provided abnormal types come first, and then a fixed entry is
                // appended. Dictionary.Add throws ArgumentException if that key is already among
                // the loaded types.
                dicCmbSource2 = Method.Method.GetAllValueFromType("妊检异常类型", true, true);
                dicCmbSource2.Add("断奶", "断奶");

                // SelectedValuePath is Key, so FindData sends the dictionary key as eventName,
                // while the user sees the value.
                cmbAbnormalType.ItemsSource = dicCmbSource2;
                cmbAbnormalType.DisplayMemberPath = "Value";
                cmbAbnormalType.SelectedValuePath = "Key";
            }
            // The initial query on load carries no page index, sort or room and type filters, only
            // the farm code and today's date.
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.Remind.C_BarrenWaitMatingRemind";
            Dictionary<string, string> d = new Dictionary<string, string>();
            // The farm code is taken from the first row of App.dt_PigFarm, so that table must hold
            // at least one row before this page loads.
            d["farmCode"] = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
            d["queryDate"] = DateTime.Now.ToString("yyyy-MM-dd");
            cmSend.aryList.Add(d);
            byte[] bytes = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                // A send failure only shows its message, and the page stays usable for a retry.
                App.tcpClient.Send(bytes, true);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }


            // The rooms are yards of types "hb" and "ph". The dictionary is passed through
            // getSpaceFirstAtDictionary before binding, and its Key becomes roomNumber in
            // FindData.
            Dictionary<string, string> D = Method.Method.getYardNameFromType(new List<string> { "hb", "ph" }, false);
            cmbRoomNumber.ItemsSource = Method.Method.getSpaceFirstAtDictionary(D);
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";

            CtrlsOper.MaxWindowClient(this);
            // The page's Content must be a Grid. Otherwise the cast yields null and Grid.GetColumn
            // throws.
            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid);

        }
        /// <summary>
        /// 设置表头排序选项
        /// </summary>
        private void initOrderFieldAndOrderDirection()
        {
            // Resets the server-side sort to no field. orderSortColumnDirection returns to "desc",
            // so the next header click sorts descending first.
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // A new search drops any header sort and asks for page 1.
            initOrderFieldAndOrderDirection();
            FindData(1);
        }


        //编辑窗口所有操作复位
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        public void finishEdit()
        {
            // Hides both the background overlay and the edit border together.
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// find data at clause.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            // The page index is sent to the server, which does the paging. The grid only shows the
            // page that comes back.
            cmSend.iTargetPageIndex = pageIndex;

            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;       //disabled all controls.
            cmSend.isExport = isExport;
            cmSend.isManualQuery = true;
            cmSend.orderByField = orderByField;
            cmSend.orderDirection = orderDirection;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.Remind.C_BarrenWaitMatingRemind";
            Dictionary<string, string> d = new Dictionary<string, string>();
            d["farmCode"] = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
            // A blank date picker falls back to today formatted as yyyy-MM-dd. Otherwise the
            // picker's text is sent as it is.
            d["queryDate"] = dpEventDate.Text == "" ? DateTime.Now.ToString("yyyy-MM-dd") : dpEventDate.Text;
            // A combo with no selection sends an empty string instead of null, so the key is
            // always present in the request.
            d["roomNumber"] = cmbRoomNumber.SelectedValue == null
                                                                        ? ""
                                                                        : cmbRoomNumber.SelectedValue.ToString();

            d["eventName"] = cmbAbnormalType.SelectedValue == null
                                                                        ? ""
                                                                        : cmbAbnormalType.SelectedValue.ToString();
            cmSend.aryList.Add(d);
            byte[] bytes = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bytes, true);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }

            // Cleared after each request, so cmbPageGoTo changes stop triggering queries.
            isSelectClick = false;
        }

        /// <summary>
        /// Paging bounds used by the buttons below. Both start at 1.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        /// <summary>
        /// 第1页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }
        /// <summary>
        /// 向前翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Prefix decrement changes iCurrent before sending. For example, with iCurrent 3 the
            // request is for page 2. On page 1 nothing is sent.
            if (iCurrent > 1)
                FindData(--iCurrent);
        }
        /// <summary>
        /// 向后翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Prefix increment, bounded by iMaxPageCount. With the initial value 1, Next sends
            // nothing.
            if (iCurrent < iMaxPageCount)
                FindData(++iCurrent);
        }
        /// <summary>
        /// 最后页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips queries while isSelectClick is false. The selected item's text must parse as
            // an integer, or Convert.ToInt32 throws FormatException.
            if (!isSelectClick)
                return;
            if (this.cmbPageGoTo.SelectedItem != null)
                FindData(Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString()));
        }


        //编辑事件

        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Blank text, or text equal to the box's Tag, sends no check. Tag must be non-null, or
            // ToString throws.
            if (tb.Text.Replace(" ", "") == "" || tb.Text == tb.Tag.ToString())
                return;
            ArrayList aryCheckList = new ArrayList();
            Dictionary<string, string> d = new Dictionary<string, string>();
            d["farmCode"] = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
            d["name"] = tb.Text;
            aryCheckList.Add(d);
            // Asks the yard controller whether this name already exists for the farm. The reply
            // would come back through ReivceCheckRepeat.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", aryCheckList);
        }


        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based positions within the rows currently loaded. For example,
            // each returned page shows 1 to n.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        #region 提示信息
        /// <summary>
        /// 操作提示信息框
        /// </summary>
        /// <param name="isOpen"></param>
        /// <param name="msg"></param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // All properties are set before opening or closing, so the box uses the current
            // message, overlay and grid position.
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = spBG;
            bdMessageBox.clnCount = clnCount;
            bdMessageBox.rowCount = rowCount;
            if (isOpen)
                bdMessageBox.openMessageBox();
            else
                bdMessageBox.closeMessageBox();
        }
        #endregion


        /// <summary>
        /// Hover state: the row highlighted last and the brush it had before highlighting.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        /// <summary>
        /// 设置选中行背景色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(this.dgFind);
            DataGridRow selectedRow = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, pt);

            DataGridRow dgr = selectedRow;
            // The previous row's brush is restored first, so at most one row is highlighted. When
            // the pointer leaves all rows, nothing new is highlighted.
            if (dgrPre != null)
                dgrPre.Background = scb;

            if (selectedRow != null)
            {
                // The new row's original brush is saved before it is overwritten, so the next move
                // can restore it.
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            // Any TextBox inside a focused cell becomes read-only, which keeps grid cells from
            // being edited.
            if (cell.Content is TextBox)
                (cell.Content as TextBox).IsReadOnly = true;
        }

        private void dgFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Swallowing Delete keeps the DataGrid from removing rows locally.
            if (e.Key == Key.Delete)
                e.Handled = true;
        }
        /// <summary>
        /// 导出报表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }

        private string orderByField = "";
        private string orderDirection = "desc";
        private string orderSortColumnDirection = "desc";
        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled stops the DataGrid's own in-memory sort. The server sorts
            // instead, and the results start again at page 1.
            e.Handled = true;

            orderDirection = orderSortColumnDirection;
            // The column must be a DataGridTextColumn with a Binding, or the casts yield null and
            // the Path read throws. The binding path is sent as the sort field.
            orderByField =
                ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;
            FindData(1);

            // The direction flips after each request and is shared by all columns. For example,
            // clicking column A sorts it descending, and then clicking column B sorts B ascending.
            if (orderSortColumnDirection == "desc")
                orderSortColumnDirection = "asc";
            else
                orderSortColumnDirection = "desc";
        }
    }

}
