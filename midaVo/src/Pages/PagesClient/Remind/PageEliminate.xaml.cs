/*
 * Lets the user query elimination-remind records for the current farm by reason and room, page
 * through the results and request an export. Each request is a ClassMsg that is serialized to
 * bytes and sent over App.tcpClient to the same server-side target. A select reply enters through
 * ReivceSelect, is queued on the page's dispatcher and reaches Select, which hands the page and
 * the message to C_eliminate. The navigation buttons share iCurrent and iMaxPageCount with
 * FindData, and isSelectClick controls whether cmbPageGoTo reacts to selection changes.
 */
using midaVo.Control.Client;
using midaVo.CustomControl;
using midaVo.Method;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using DataModule.Method;
using midaVo.Control;
using midaVo.Control.Client.Remind;

namespace midaVo.Pages.PagesClient.Remind
{
    /// <summary>
    /// PageEliminate.xaml 的交互逻辑
    /// </summary>
    public partial class PageEliminate : Page, InterNetMessage
    {
        // 判断combobox是点击还是键入
        public bool isSelectClick = true;
        // 最大页数
        public int iMaxPageCount = 1;
        // 当前页
        public int iCurrent = 1;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        // 源表
        public DataTable dtSourceFind;

        // 列、行号
        private int clnCount;
        private int rowCount;

		public PageEliminate()
		{
			this.InitializeComponent();

			// Each delegate wraps an instance method of this page, so the Reivce methods can hand
			// it to Dispatcher.BeginInvoke together with the received message.
			mothedSelect = new HandlerSelect(this.Select);
			mothedInsert = new HandlerInsert(this.Insert);
			mothedEdit = new HandlerEdit(this.Edit);
			mothedDelete = new HandlerDelete(this.Delete);
			mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
		}
        // 声明并定义委托
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on the page's dispatcher thread and returns without
            // waiting for it to run.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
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
        {
        }
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public void Select(ClassMsg cmRecv)
        {
            // A new C_eliminate is created for each reply and receives both this page and the
            // received message.
            new C_eliminate().Select(this, cmRecv);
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
        /// 界面初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // 添加资源字典
            App.addSourceToDic(this, false);

            // 猪场数据
            /////////////////////////////////////////////////////////
            ClassMsg cm = new ClassMsg();
            // This first request carries only farmCode. FindData also sends reason, roomNumber and
            // a target page index.
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.Remind.C_EliminateRemind";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            // App.dt_PigFarm needs at least one row here, otherwise Rows[0] throws. The same holds
            // in FindData and txtName_LostFocus.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            cm.aryList.Add(dic);

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                // If the send fails, the exception text is shown and loading goes on, so both
                // combo boxes are still filled.
                App.tcpClient.Send(buffer, true);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            Dictionary<string, string> dicReason = new Dictionary<string, string>();
            // The empty entry lets the user leave the reason unset. Keys and values are the same,
            // so the displayed text that FindData reads matches the key.
            dicReason.Add("", "");
            dicReason.Add("胎次超过8", "胎次超过8");
            dicReason.Add("产健仔数两次小于7头", "产健仔数两次小于7头");
            dicReason.Add("流产过2次", "流产过2次");
            dicReason.Add("一胎返情3次", "一胎返情3次");
            dicReason.Add("空怀超过28天", "空怀超过28天");
            this.cmbReason.ItemsSource = dicReason;
            this.cmbReason.DisplayMemberPath = "Value";
            this.cmbReason.SelectedValuePath = "Key";

            /////////////////////////////////////////////////////////
            Dictionary<string, string> dicYardType = midaVo.Method.Method.getYardNameFromType(new List<string> { "hb", "gz", "cz", "ph" }, false);
            // The keys of this dictionary become cmbRoomNumber.SelectedValue, which FindData sends
            // as roomNumber.
            this.cmbRoomNumber.ItemsSource = midaVo.Method.Method.getSpaceFirstAtDictionary(dicYardType);
            this.cmbRoomNumber.DisplayMemberPath = "Value";
            this.cmbRoomNumber.SelectedValuePath = "Key";

            CtrlsOper.MaxWindowClient(this);


            // 列、行号
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData(1);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }
        /// <summary>
        /// 完成编辑
        /// </summary>
        public void finishEdit()
        {
            // Hides the background panel and the edit border together, which closes the edit
            // window.
            this.spBG.Visibility = Visibility.Collapsed;
            this.bdEditWindow.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 查找数据
        /// </summary>
        /// <param name="pageIndex"></param>
        private void FindData(int pageIndex, bool isExport = false)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            // The requested page number goes in iTargetPageIndex. The navigation buttons pass
            // iCurrent here after adjusting it.
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            // 无错误信息时，不显示成功提示
            cm.displayDisabled = true;
            // 是否为导出处理
            cm.isExport = isExport;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.Remind.C_EliminateRemind";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The reason is sent as the combo box's displayed text rather than its SelectedValue.
            dic.Add("reason", cmbReason.Text != "" ? cmbReason.Text : "");
            // With no room selected, SelectedValue is null and an empty string is sent instead.
            dic.Add("roomNumber", cmbRoomNumber.SelectedValue != null ? cmbRoomNumber.SelectedValue.ToString() : "");

            cm.aryList.Add(dic);

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);

            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // After any query, cmbPageGoTo_SelectionChanged returns early until isSelectClick is
            // set back to true.
            isSelectClick = false;
        }
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(iCurrent);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                // The prefix decrement changes iCurrent before the call: from page 3 it requests
                // page 2. On page 1 nothing is sent.
                FindData(--iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                // iMaxPageCount starts at 1. If iCurrent is 2 and the maximum is 5, page 3 is
                // requested. At the maximum, nothing is sent.
                FindData(++iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            // Requests whatever iMaxPageCount currently holds, which is 1 unless it has been
            // changed.
            iCurrent = iMaxPageCount;
            FindData(iCurrent);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                // Each item's ToString must be a whole number, or Convert.ToInt32 throws.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Skips text that is blank once spaces are removed, and text equal to the box's Tag.
            // Tag must be non-null, because ToString is called on it.
            if (tb.Text.Replace(" ", "") == "" || tb.Text == tb.Tag.ToString())
            {
                return;
            }
            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", tb.Text);
            aryList.Add(dic);
            // The name and farmCode are passed to App.checkRepeatData with the C_t_yard target.
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.PigFarmSet.C_t_yard", aryList);
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // 显示行号
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// 错误信息提示 true打开 false关闭
        /// </summary>
        /// <param name="isOpen">true打开 false关闭</param>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The message, the background panel and the stored grid column and row are set on
            // bdMessageBox before it is opened or closed.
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
        SolidColorBrush scb = null;
        /// <summary>
        /// Gives the row under the pointer a highlight and puts back the previous row's saved
        /// brush.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(dgFind);
            DataGridRow visualHit = TreeHelper.FindPointProperty<DataGridRow>(dgFind, pt);
            DataGridRow dgr = visualHit;

            
                if (dgrPre != null)
                {
                    // The previous row's brush is restored before the current row's brush is read.
                    // When the pointer stays on one row, this ensures the saved brush is the
                    // original one and not the highlight colour.
                    dgrPre.Background = scb;
                }
                if (visualHit != null)
                {
                    // Moving from row A to row B restores A, saves B's own brush in scb, paints B
                    // with App.MouseRowBackColor and remembers B in dgrPre.
                    scb = dgr.Background as SolidColorBrush;
                    dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                    dgrPre = dgr;
                }

        }
        // DataGridCell获取编辑焦点时
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;
            // Any TextBox shown in a focused cell becomes read-only, so grid values cannot be
            // typed over.
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }
        // 屏蔽delete
        private void dgFind_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling Delete in the preview event stops it before the DataGrid acts on it, so
            // rows cannot be removed with the key.
            if (e.Key == Key.Delete)
            {
                e.Handled = true;
            }
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export sends the same query as btnFind for page 1, with isExport set to true.
            FindData(1, true);
        }
    }
}
