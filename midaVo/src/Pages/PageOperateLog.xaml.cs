/*
 * Builds a paged query for operation-log records, serializes it and sends it through
 * App.tcpClient, then shows the reply when the server answers. A reply enters through
 * ReivceSelect, which may run off the UI thread, so it is queued on the page's Dispatcher through
 * the mothedSelect delegate; Select then passes the message and this page to C_sys_operateLog. The
 * paging buttons keep iCurrent between 1 and iMaxPageCount before each request. FindData clears
 * isSelectClick, and while it is false, changes in cmbPageGoTo send no request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using midaVo.Method;
using DataModule.Model;

namespace midaVo.Pages
{
    public partial class PageOperateLog : Page, InterNetMessage
    {
        #region 委托

        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        /// <summary>
        /// Holding the handlers in delegate fields lets Dispatcher.BeginInvoke take them with the
        /// received message as its single argument.
        /// </summary>
        public HandlerSelect mothedSelect;

        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public HandlerInsert mothedInsert;

        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public HandlerEdit mothedEdit;

        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public HandlerDelete mothedDelete;

        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        #endregion


        public bool isSelectClick = true;
        #region 构造函数
        public PageOperateLog()
        {
            this.InitializeComponent();
            

            // These must be bound before any Reivce call arrives, because BeginInvoke throws on a
            // null delegate.
            mothedSelect = new HandlerSelect(this.Select);
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }
        #endregion
        #region 反射调用内部

        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // BeginInvoke returns at once and runs Select later on the UI thread, so the caller
            // does not wait for the grid to update.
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
        #endregion

        #region 服务端反射方法

        public void Select(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.C_sys_operateLog().Select(this, cmRecv);
           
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

        #region 控件事件
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this))
            {
 
            }
            CtrlsOper.MaxWindow(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // A new search always starts again from page 1, whatever page was shown before.
            this.iCurrent = 1;
            FindData(1);
        }
        /// <summary>
        /// 5.查询全部数据
        /// </summary>
        private void FindData(int pageIndex)
        {
            App.addSourceToDic(this, false);
            DataModule.ClassMsg cm = new DataModule.ClassMsg();

            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            // The requested page travels inside the message, so every paging button reuses this
            // one method with a different index.
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_operateLog";
            Dictionary<string, string> where = new Dictionary<string, string>();
            // Only spaces are stripped for this test, so a name of "   " adds no filter, while "
            // Li " filters on "Li".
            if (txtNameFind.Text.Replace(" ",string.Empty) != string.Empty)
            {
                where.Add("creator", txtNameFind.Text.Trim());
            }
            // The dictionary is attached only when it holds a condition, so an empty search sends
            // aryList without a filter entry.
            if (where.Count > 0)
            {
                cm.aryList.Add(where);
            }


            byte[] arry = DataModule.Method.Method.GetBinaryFormatData(cm);
            // A send failure is shown in a message box and not rethrown, and isSelectClick is
            // still cleared afterwards.
            try
            {
                App.tcpClient.Send(arry, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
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
            // Pre-decrement moves the state and the request together: with iCurrent 3 it becomes 2
            // and page 2 is requested, and on page 1 nothing is sent.
            if (this.iCurrent > 1)
            {
                int i = --this.iCurrent;
                FindData(i);
            }

        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // iMaxPageCount starts at 1, so Next sends nothing until that value is raised above
            // the current page.
            if (this.iCurrent < this.iMaxPageCount)
            {
                int i = ++this.iCurrent;
                FindData(i);
            }

        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {

            this.iCurrent = this.iMaxPageCount;
            FindData(this.iMaxPageCount);

        }

        private void cmbPageGoTo_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // While isSelectClick is false, selection changes in the combobox are ignored and no
            // request is sent.
            if (this.isSelectClick == false) return;
            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text must parse as an integer, since Convert.ToInt32 throws
                // on anything else.
                this.iCurrent = Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString());
                FindData(this.iCurrent);

            }
        }
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            // A focused cell that holds a TextBox is made read-only, so grid values can be
            // selected and copied but not changed.
            if (cell.Content is TextBox)
            {
                (cell.Content as TextBox).IsReadOnly = true;
            }
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// iCurrent is the 1-based page last requested, and only the button handlers in this page
        /// change it.
        /// </summary>
        private int iCurrent = 1;
        public int iMaxPageCount = 1;

        #endregion

    }
}
