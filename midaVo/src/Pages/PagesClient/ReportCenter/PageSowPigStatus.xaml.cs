/*
 * Sow status report page: on load it asks the server for the current farm's counts, and focusing a
 * grid cell asks for the ear codes behind that cell. Both requests are SelectData messages to the
 * same server handler over App.tcpClient, and the drill-down request is marked by methodName
 * getEarCodesFromSel. Replies come back through ReivceSelect, which queues Select on the page's
 * Dispatcher, and Select passes the message to a new C_SowPigStatus. The grid numbers its rows as
 * they load and highlights the row under the mouse, restoring the previous row's brush as the
 * pointer moves. The insert, edit, delete and check-repeat callbacks are empty and only satisfy
 * InterNetMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using DataModule;
using System.Drawing;
using midaVo.Control.Client;
using midaVo.Method;
using DataModule.Method;
using midaVo.Control.Client.ReportCenter;

namespace midaVo.Pages.PagesClient.ReportCenter
{
    public partial class PageSowPigStatus : Page, InterNetMessage
    {
        /// <summary>
        /// The constructor binds these delegate fields to this page's methods so they can be passed
        /// to Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        public PageSowPigStatus()
        {
            InitializeComponent();
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        #region 接收服务器消息回发处理
        /// <summary>
        /// Select
        /// </summary>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // Queues Select on the page's UI thread and returns at once, so controls are touched
            // only on the thread that owns them.
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// Insert
        /// </summary>
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {

        }
        /// <summary>
        /// Edit
        /// </summary>
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {

        }
        /// <summary>
        /// Delete
        /// </summary>
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {

        }
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {

        }
        #endregion
        /// <summary>
        /// 查询结果集绑定
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            // A fresh C_SowPigStatus gets the page and whatever reply ReivceSelect queued.
            C_SowPigStatus me = new C_SowPigStatus();
            me.Select(this, cmRecv);
        }
        /// <summary>
        /// 插入记录信息
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Insert(DataModule.ClassMsg cmRecv)
        {
        }
        /// <summary>
        /// 编辑记录信息
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Edit(DataModule.ClassMsg cmRecv)
        {

        }
        /// <summary>
        /// 删除选定的记录数据
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Delete(DataModule.ClassMsg cmRecv)
        {
        }
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The first query runs only when registering the page returns true, while the window
            // is maximised either way.
            if (App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this)) { }
                FindData(DateTime.Now.ToString("yyyy-MM-dd"));
            }

            CtrlsOper.MaxWindowClient(this);
        }
        private void FindData(string date)
        {
            ClassMsg _cm = new ClassMsg();
            _cm.cmd = msgCommand.SelectData;
            _cm.mtype = msgType.SendRequest;
            _cm.msgRltDisplay = false;
            _cm.isManualQuery = true;
            _cm.source = GetType().Name;
            // The target names the server handler type as a string, and the same target is used by
            // the cell drill-down below.
            _cm.target = "jnDataServer.Control.Client.ReportCenter.C_SowPigStatus";
            Dictionary<string, string> item = new Dictionary<string, string>();
            // The farm code is always read from the first row of App.dt_PigFarm.
            item.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            _cm.aryList.Add(item);
            Byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(_cm);
            try
            {
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        private void DataGridCell_GotFocus(Object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.DataGridCell DC = sender as System.Windows.Controls.DataGridCell;
            // A focused TextBox cell is made read-only, so clicking a cell to drill down cannot
            // also edit the value shown.
            if (DC.Content is TextBox)
            {
                (DC.Content as System.Windows.Controls.TextBox).IsReadOnly = true;
            }
            // With no current row there is no room to look up, so no request is sent.
            if (dgFind.CurrentItem == null)
            {
                return;
            }
            DataRow dr = (dgFind.CurrentItem as DataRowView).Row;
            string roomNumber = dr["roomNumber"].ToString();
            // The clicked column's header text picks the status filter.
            string whichStatus = DC.Column.Header.ToString();
            string whichStatusTitle = whichStatus;
            // Any header other than the four named statuses sends an empty pigStatus with the
            // title 总数 ("total"). For example, a cell under 妊娠 sends pigStatus 妊娠 with title 妊娠,
            // while a room-name cell sends "" with title 总数.
            if (whichStatus != "后备" && whichStatus != "空怀" && whichStatus != "妊娠" && whichStatus != "哺乳")
            {
                whichStatus = "";
                whichStatusTitle = "总数";
            }
            ClassMsg _cm = new ClassMsg();
            _cm.cmd = msgCommand.SelectData;
            _cm.mtype = msgType.SendRequest;
            _cm.msgRltDisplay = false;
            _cm.source = GetType().Name;
            // methodName sets this request apart from the report query FindData sends to the same
            // target.
            _cm.methodName = "getEarCodesFromSel";
            _cm.target = "jnDataServer.Control.Client.ReportCenter.C_SowPigStatus";
            Dictionary<string, string> item = new Dictionary<string, string>();
            item.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            item.Add("roomNumber", roomNumber);
            item.Add("pigStatus", whichStatus);
            _cm.aryList.Add(item);
            // A second dictionary, added after the filters, carries the room name and the status
            // title instead of the filter values.
            Dictionary<string, string> item2 = new Dictionary<string, string>();
            item2.Add("roomName", dr["roomName"].ToString());
            item2.Add("pigStatus", whichStatusTitle);
            _cm.aryList.Add(item2);
            Byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(_cm);
            try
            {
                App.tcpClient.Send(sendBytes, true);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row gets the header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// Shared across MouseMove calls: the row highlighted last and the brush it had before it
        /// was highlighted.
        /// </summary>
        DataGridRow dgrPre = null; System.Windows.Media.SolidColorBrush scb = null;
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point p = e.GetPosition(dgFind);
            System.Windows.Controls.DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);
            DataGridRow dgrCurr = dgr;
            // The restore runs first. When the pointer stays on the same row, that row gets its
            // original brush back before the brush is captured again, so scb never holds the
            // highlight brush.
            if (dgrPre != null) { dgrPre.Background = scb; }
            if (dgr != null)
            {
                // The as cast gives null when the row's background is not a SolidColorBrush.
                scb = dgrCurr.Background as System.Windows.Media.SolidColorBrush;
                dgrCurr.Background = new System.Windows.Media.SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrCurr;
            }
        }

        /// <summary>
        /// All five callback delegates share this shape: one ClassMsg argument and no return value.
        /// </summary>
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
    }
}
