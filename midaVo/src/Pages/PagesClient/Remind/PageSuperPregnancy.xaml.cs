/*
 * Queries a remote server over the shared TCP client for one farm's reminder rows and shows the
 * answer in a paged grid. On load the page registers itself as a message source, sends a first
 * query for today's date and fills the room filter from yards of types "hb", "cz" and "ph". Later
 * queries come from the find, paging, page-jump and export controls, which all build the request
 * in FindData. Replies reach ReivceSelect, are moved onto the UI thread, and are handed to
 * C_superPregnancy.Select together with this page, so that class fills the grid and can update the
 * paging fields. Only the select path has work to do; the insert, edit, delete and repeat-check
 * handlers are empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using DataModule.Method;
using midaVo.Control.Client.Remind;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.Remind
{
    /// <summary>
    /// PageSuperPregnancy.xaml 的交互逻辑
    /// </summary>
    public partial class PageSuperPregnancy : Page, InterNetMessage
    {
        /// <summary>
        /// Signature shared by every reply handler here: each takes the received message as its
        /// only argument.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect = null;
        public PageSuperPregnancy()
        {
            InitializeComponent();
            // These must be assigned before any reply arrives, because ReivceSelect invokes
            // mothedSelect through the dispatcher.
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        #region 接收数据

        #region 接收查找数据

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on the page's dispatcher and returns at once, so grid
            // updates run on the UI thread whatever thread delivered the reply.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        #endregion 接收查找数据

        #region 接收插入数据

        public void ReivceInsert(ClassMsg cmRecv)
        {
        }

        #endregion 接收插入数据

        #region 接收编辑数据

        public void ReivceEdit(ClassMsg cmRecv)
        {
        }

        #endregion 接收编辑数据

        #region 接收删除数据

        public void ReivceDelete(ClassMsg cmRecv)
        {
        }

        #endregion 接收删除数据

        #region 接收检测重复数据

        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
        }

        #endregion 接收检测重复数据

        #endregion 接收数据

        #region 处理数据

        #region 接收查找数据

        public void Select(ClassMsg cmRecv)
        {
            // A new C_superPregnancy is made for every reply and is given this page, so it can
            // reach the page's public members such as the paging fields.
            C_superPregnancy c_superPregnancy = new C_superPregnancy();
            c_superPregnancy.Select(this, cmRecv);
        }

        #endregion 接收查找数据

        #region 接收插入数据

        public void Insert(ClassMsg cmRecv)
        {
        }

        #endregion 接收插入数据

        #region 接收编辑数据

        public void Edit(ClassMsg cmRecv)
        {
        }

        #endregion 接收编辑数据

        #region 接收删除数据

        public void Delete(ClassMsg cmRecv)
        {
        }

        #endregion 接收删除数据

        #region 接收检测重复数据

        public void CheckRepeat(ClassMsg cmRecv)
        {
        }

        #endregion 接收检测重复数据

        #endregion 处理数据

        #region 页面加载
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The page must be registered before the request is sent; otherwise the reply
            // addressed to this source may not find it.
            App.addSourceToDic(this, false);           //判断传送器是否存在，不存在添加到传送器

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.Remind.C_SuperPregnancyRemind";
            Dictionary<string, string> dicQuery = new Dictionary<string, string>();
            // Takes the farm code from the first row of App.dt_PigFarm, so that table needs at
            // least one row before the page loads.
            dicQuery.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The first load always asks for today's date, formatted yyyy-MM-dd, and sends no room
            // or page index, unlike FindData.
            dicQuery.Add("queryDate", DateTime.Now.ToString("yyyy-MM-dd"));
            cm.aryList.Add(dicQuery);

            byte[] request_data = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(request_data, true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }



            // The dictionary keys become SelectedValue and are sent as roomNumber; the values are
            // what the combo box shows.
            Dictionary<string, string> dicTable = midaVo.Method.Method.getYardNameFromType(new List<string> { "hb", "cz", "ph" }, false); 
            cmbRoomNumber.ItemsSource = midaVo.Method.Method.getSpaceFirstAtDictionary(dicTable);
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";

         

            midaVo.Method.CtrlsOper.MaxWindowClient(this);          //将页面最大化

            // Column and row of the root Grid are stored so operMessageBox can give them to the
            // message box for placement over spBG.
            clnCount = Grid.GetColumn(this.Content as Grid);
            rowCount = Grid.GetRow(this.Content as Grid); 
        }
        #endregion

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {

            FindData(1);


        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        public void finishEdit()
        {
            // Hides both the background layer and the edit window; closing the edit window does
            // nothing else.
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;

        }
        /// <summary>
        /// Builds and sends one query for pageIndex, and asks for an export instead of a normal
        /// view when isExport is true.
        /// </summary>
        private void FindData(int pageIndex, bool isExport = false)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport = isExport;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.Remind.C_SuperPregnancyRemind";
            Dictionary<string, string> dicQuery = new Dictionary<string, string>();
            dicQuery.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // An empty date picker falls back to today in yyyy-MM-dd; otherwise the picker's
            // display text is sent as it is.
            dicQuery.Add("queryDate", dpEventDate.Text != "" ? dpEventDate.Text : DateTime.Now.ToString("yyyy-MM-dd"));
            // With no room selected an empty roomNumber is sent.
            dicQuery.Add("roomNumber", cmbRoomNumber.SelectedValue != null ? cmbRoomNumber.SelectedValue.ToString() : "");
          
            cm.aryList.Add(dicQuery);

            byte[] request_data = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                // A send failure is only shown in a message box; iCurrent has already changed in
                // the paging handlers and is not rolled back.
                App.tcpClient.Send(request_data, true);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            // Clearing this makes cmbPageGoTo_SelectionChanged ignore the selection changes that
            // follow, until something sets it back to true.
            isSelectClick = false;
        }
        /// <summary>
        /// Paging state: iCurrent starts at page 1, and iMaxPageCount caps btnNext and sets the
        /// target of btnLast.
        /// </summary>
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {


                // Pre-decrement changes the field before the request; for example, iCurrent 3
                // sends page 2 and leaves iCurrent at 2.
                FindData(--this.iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // With iMaxPageCount at 1, its starting value, the next button does nothing.
            if (iCurrent < iMaxPageCount)
            {


                FindData(++this.iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Sets iCurrent to the last page before the query is sent, even if the send then
            // fails.
            this.iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }


        public bool isSelectClick = true;
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops selection changes from sending a query while FindData has left the flag false.
            if (!isSelectClick)
            {
                return;
            }

            if (this.cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is read as the page number, so each item must be a
                // whole number.
                FindData(Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {

            TextBox txt = sender as TextBox;


            // A repeat check is sent only for non-blank text, after spaces are removed, that
            // differs from the value kept in Tag.
            if (txt.Text.Replace(" ", "") != "" && txt.Text != txt.Tag.ToString())
            {
                ArrayList arrayMain = new ArrayList();

                Dictionary<string, string> dict = new Dictionary<string, string>();

                dict.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

                dict.Add("name", txt.Text);

                arrayMain.Add(dict);

                // Sends farm code and name to the yard service for a repeat check; the reply would
                // reach ReivceCheckRepeat, which is empty.
                App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", arrayMain);
            }


        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Numbers rows from 1 by their index in the grid: row index 0 shows header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        public void operMessageBox(bool isOpen, string msg = "")
        {
            // Passes the layout values and background panel to the message box each time, then
            // opens or closes it.
            this.bdMessageBox.msg = msg;
            this.bdMessageBox.spParent = this.spBG;
            this.bdMessageBox.clnCount = clnCount;
            this.bdMessageBox.rowCount = rowCount;


            if (isOpen)
            {
                this.bdMessageBox.openMessageBox();
            }
            else
            {
                this.bdMessageBox.closeMessageBox();
            }



        }

        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pi = e.GetPosition(this.dgFind);           //获取当前鼠标的相对位置 
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(this.dgFind, pi);
            DataGridRow DRow = dgr;

            // Restores the previous hovered row's saved brush before the row now under the mouse
            // is highlighted.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }

            if (dgr != null)
            {
                // Saves the row's own brush first, so the next move can restore it.
                scb = DRow.Background as SolidColorBrush;
                DRow.Background = new SolidColorBrush(App.MouseRowBackColor);         //改变行的颜色 
                dgrPre = DRow;                                  //保存改变颜色的DataGridRow
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {

            DataGridCell dataGridCell = sender as DataGridCell;
            // Text box cells become read-only when they get focus, so the grid cannot be edited in
            // place.
            if (dataGridCell.Content is TextBox)
            {
                (dataGridCell.Content as TextBox).IsReadOnly = true;
            }



        }

        private void dgFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Marks Delete as handled in the preview stage, so the key does not reach the
                // grid's own handling.
                e.Handled = true;
            }
        }
        private int clnCount;
        private int rowCount;

        public DataTable dtSourceFind;

        public HandlerInsert mothedInsert = null;
        public HandlerEdit mothedEdit = null;
        public HandlerDelete mothedDelete = null;
        public HandlerCheckRepeat mothedCheckRepeat = null;
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        private Dictionary<String, String> dicCmbSource = new Dictionary<String, String>();

        /// <summary>
        /// Export asks for page 1 with isExport set, and goes through the same request path as a
        /// normal query.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }




    }
}
