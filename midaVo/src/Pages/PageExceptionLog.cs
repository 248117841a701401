/*
 * Shows exception log records page by page, optionally filtered by creator. Every query goes
 * through FindData, which sends SelectData to C_sys_exceptionLog with the wanted page index and
 * any filter. Only the select reply is handled, through ReivceSelect on the page's dispatcher. The
 * paging buttons move iCurrent between 1 and iMaxPageCount before each request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using midaVo.Method;
using DataModule;
using DataModule.Model;
using DataModule.Method;
using midaVo.Control;

namespace midaVo.Pages
{
    public partial class PageExceptionLog : Page, InterNetMessage
    {
        public PageExceptionLog()
        {
            InitializeComponent();

            mothedSelect =  new HandlerSelect(this.Select);
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }

        #region
        //定义委托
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
        #endregion

        #region //实现 InterNetMessage.ReivceDataHandler
        public void ReivceSelect(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedSelect, new Object[] { cmRecv });
        }
        /// <summary>
        /// Insert, edit, delete and duplicate-check replies are accepted and dropped; this page
        /// sends only SelectData.
        /// </summary>
        public void ReivceInsert(ClassMsg cmRecv){ }
        public void ReivceEdit(ClassMsg cmRecv){}
        public void ReivceDelete(ClassMsg cmRecv){}
        public void ReivceCheckRepeat(ClassMsg cmRecv){}
        public void Select(ClassMsg cmRecv)
        {
            new C_sys_exceptionLog().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv){ }
        public void Edit(ClassMsg cmRecv){ }
        public void Delete(ClassMsg cmRecv){}
        public void CheckRepeat(ClassMsg cmRecv){}
        #endregion

        /// <summary>
        /// Starts at 1, so Next stays on page 1 and Last requests page 1 until the value is raised.
        /// It is public, so it can be set from outside the page.
        /// </summary>
        public int iMaxPageCount = 1;
        private int iCurrent = 1;

        /// <summary>
        /// Cleared after every request, and nothing in this class sets it back to true. While it is
        /// false, cmbPageGoTo selection changes send no query.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// The result of App.addSourceToDic is ignored, and nothing is queried until Find is
        /// clicked.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //添加资源字典.对于Application级的消息返回,必须有本函数.否则非当前窗口的过滤器Find无法返回Find
            if (App.addSourceToDic(this,false))
            {
            }
            CtrlsOper.MaxWindow(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void FindData(int pageIndex)
        {
            // The page is registered again before each query.
            App.addSourceToDic(this,false);
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.iTargetPageIndex = pageIndex;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_exceptionLog";

            Dictionary<string, string> pairs = new Dictionary<string, string>();
            // The filter is added only when the text holds something besides spaces, and it is
            // sent trimmed: "  ab " becomes "ab". With no filter, aryList stays empty.
            if (txtNameFind.Text.Replace(" ", "") != "")
            {
                pairs.Add("creator", txtNameFind.Text.Trim());
            }
            if (pairs.Count > 0)
            {
                cmSend.aryList.Add(pairs);
            }

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bySend,true);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            // The flag is cleared even when the send failed.
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // Previous stops at page 1 and Next at iMaxPageCount, so with 3 pages iCurrent stays
            // within 1 to 3.
            if (iCurrent > 1)
            {
                this.iCurrent--;
                FindData(iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                this.iCurrent++;
                FindData(iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick) return;

            if (cmbPageGoTo.SelectedItem != null)
            {
                // Each item's text must be a whole number, because it is parsed with
                // Convert.ToInt32.
                iCurrent = Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString());
                FindData(iCurrent);
            }
        }

        #region 公用函数
        /// <summary>
        /// Makes a focused cell's TextBox read-only, so cells can be focused but not edited.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (cell.Content is TextBox)
            {
                (cell.Content as TextBox).IsReadOnly = true;
            }
        }

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Numbers rows from 1 within the loaded page: the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion
    }
}
