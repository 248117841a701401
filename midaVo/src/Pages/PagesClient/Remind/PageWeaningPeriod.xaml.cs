/*
 * Shows weaning-period reminders by sending serialized ClassMsg requests over App.tcpClient to a
 * server-side class named by string, and handing select replies to C_weaningPeriod on the page's
 * dispatcher thread. Page_Loaded sends a first query for the current farm and today's date, fills
 * the room filter and records the root grid's position for the message box overlay. The find,
 * paging and export buttons all go through FindData, which sends the current filters with a page
 * index. FindData clears isSelectClick, and while it is false, selection changes in the page jump
 * combo send no request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using DataModule;
using DataModule.Method;
using midaVo.Method;
using midaVo.Control.Client.Remind;


namespace midaVo.Pages.PagesClient.Remind
{
    /// <summary>
    /// PageWeaningPeriod.xaml 的交互逻辑
    /// </summary>
    public partial class PageWeaningPeriod : Page, InterNetMessage
    {
        //构造方法
        public PageWeaningPeriod()
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.

            mothedSelect = new HandlerSelect(Select);
            // Each delegate wraps the matching handler so a Reivce* method can queue it on the
            // page's dispatcher; only the select delegate is used that way here.
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        public DataTable dtSourceFind;
        /// <summary>
        /// The Grid.Column and Grid.Row values of the page's root Grid, read in Page_Loaded and
        /// copied to bdMessageBox by operMessageBox.
        /// </summary>
        private int clnCount;
        private int rowCount;

        /// <summary>
        /// All five delegate types share the same ClassMsg signature; separate types keep each
        /// handler field distinct.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        #region InterNetMessage 成员
        /// <summary>
        /// BeginInvoke returns at once and Select runs later on the dispatcher thread, where the
        /// page's controls may be touched.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            //返回查询列表
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        /// <summary>
        /// Insert, edit, delete and check-repeat replies reach these empty bodies, so nothing on
        /// the page reacts to them.
        /// </summary>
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
        #endregion

        #region 对接收到服务端的消息进行处理，通过委托方法来实现
        public void Select(ClassMsg cmRecv)
        {
            // A new controller is made for every reply and given the page itself together with the
            // received message.
            Control.Client.Remind.C_weaningPeriod cwo = new Control.Client.Remind.C_weaningPeriod();
            cwo.Select(this, cmRecv);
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
        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this))
            {

            }
            // Unlike FindData, this first request sets no page index, export flag or room filter;
            // it sends only the farm code from the first row of App.dt_PigFarm and today's date as
            // yyyy-MM-dd.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;

            cmSend.msgRltDisplay = false;

            cmSend.isManualQuery = true;

            // Source is the page's type name, PageWeaningPeriod, and target is the server class
            // given as a plain string.
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.Remind.C_WeaningPeriodRemind";
            Dictionary<string, string> aryWhere = new Dictionary<string, string>
            {
                {"farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString()},
                {"queryDate", DateTime.Now.ToString("yyyy-MM-dd") }
            };
            cmSend.aryList.Add(aryWhere);
            // If sending throws, the message is shown and loading still goes on to fill the room
            // combo.
            byte[] bData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bData);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            Dictionary<string, string> dicRoomNumber;
            // Only yards of type "cz" are listed; the Key of the chosen entry is what FindData
            // later sends as roomNumber.
            dicRoomNumber = Method.Method.getYardNameFromType(new List<string>() { "cz" });
            cmbRoomNumber.ItemsSource = Method.Method.getSpaceFirstAtDictionary(dicRoomNumber);
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";

            CtrlsOper.MaxWindowClient(this);

            //记录要隐藏的ROW与COL的顺序
            clnCount = Grid.GetColumn(this.Content as Grid);
            // Both calls cast the page content to Grid, so the content must be a Grid for these
            // values to be read.
            rowCount = Grid.GetRow(this.Content as Grid);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Find always asks for page 1 with whatever filters are set at that moment.
            FindData(1);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        public void finishEdit()
        {
            //取消编辑
            spBG.Visibility = Visibility.Collapsed;
            // Hides both the background overlay spBG and the edit panel.
            bdEditWindow.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Builds the same kind of request as Page_Loaded but adds the page index, the
            // displayDisabled and export flags, and a room filter.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            //还应该指定页数

            cmSend.iTargetPageIndex = pageIndex;

            cmSend.msgRltDisplay = false;

            cmSend.displayDisabled = true;       //启用才显示

            cmSend.isExport = isExport;

            cmSend.isManualQuery = true;

            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.Remind.C_WeaningPeriodRemind";
            // Fallbacks apply to empty inputs: with no date picked and no room selected, queryDate
            // becomes today's yyyy-MM-dd and roomNumber becomes "".
            Dictionary<string, string> aryWhere = new Dictionary<string, string>
            {
                {"farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString()},
                {"queryDate", dpEventDate.Text!=""?dpEventDate.Text:DateTime.Now.ToString("yyyy-MM-dd")},
                {"roomNumber",cmbRoomNumber.SelectedValue!=null?cmbRoomNumber.SelectedValue.ToString():""}
            };
            cmSend.aryList.Add(aryWhere);
            byte[] bData = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bData);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Set after sending, so page-jump combo changes made before something sets it back to
            // true trigger no second request.
            isSelectClick = false;
        }
        #region 分页
        /// <summary>
        /// Both start at 1, so the paging buttons stay on page 1 until these are changed.
        /// </summary>
        public int iMaxPageCount = 1;//总的页数量
        public int iCurrent = 1;//当前页

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Example: at iCurrent 3 this moves to 2 and requests page 2; at page 1 nothing is
            // sent.
            if (iCurrent > 1)
            {
                iCurrent = iCurrent - 1;
                FindData(iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Example: with iMaxPageCount 5 and iCurrent 5 no request is sent; at 4 it moves to 5.
            if (iCurrent < iMaxPageCount)
            {
                iCurrent = iCurrent + 1;
                FindData(iCurrent);
            }
            else
            {
                return;
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps straight to iMaxPageCount without comparing it to iCurrent.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }


        /// <summary>
        /// Starts true, so before the first FindData call a page-jump selection does send a
        /// request.
        /// </summary>
        public bool isSelectClick = true;

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isSelectClick == true)
            {
                // The selected item's text is converted to a page number, for example "4" requests
                // page 4.
                if (cmbPageGoTo.SelectedItem != null)
                {
                    // The reply sets iCurrent to the page jumped to.
                    FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
                }
            }
            else
            {
                return;
            }
        }
        #endregion

        /// <summary>
        /// 当前查询的下拉框数据集合
        /// </summary>
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtTemp = sender as TextBox;
            // Stops when the text is blank after spaces are removed or equals the box's Tag text;
            // otherwise it asks the server to check the name.
            if (txtTemp.Text.Replace(" ", "") == "" || txtTemp.Text == txtTemp.Tag.ToString())
            {
                return;
            }
            ArrayList alAry = new ArrayList();

            Dictionary<string, string> diTemp = new Dictionary<string, string>();

            diTemp.Add("farmCode",App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            diTemp.Add("name", txtTemp.Text);
            alAry.Add(diTemp);
            // The check goes to the yard class with the farm code and the typed name, and its
            // reply arrives through ReivceCheckRepeat.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", alAry);
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are one-based, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // All settings are copied on every call, open or close, before the box is acted on.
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

        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;       //原始颜色
        /// <summary>
        /// Restores the last highlighted row's saved brush, then highlights the row under the
        /// pointer and remembers it and its original brush.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(dgFind);
            DataGridRow dgrTemp = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);

            DataGridRow dgr = dgrTemp;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgrTemp != null)
            {
                // The brush is saved before it is replaced; if the background is not a
                // SolidColorBrush, scb becomes null and that is what gets restored.
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrTemp;
            }
        }
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            // Focused cells whose content is a TextBox become read-only, so values in the grid
            // cannot be typed over.
            if (cell.Content is TextBox)
            {
                (cell.Content as TextBox).IsReadOnly = true;
            }
        }

        private void dgFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //禁止Delete键删除行
            if (e.Key == Key.Delete)
            {
                e.Handled = true;
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export requests page 1 with isExport set, using the same filters as Find.
            FindData(1, true);
        }
    }
}
