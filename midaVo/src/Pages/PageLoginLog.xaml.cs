/*
 * Queries a login log from a server over TCP and shows it page by page. The buttons and the page
 * combo box set the current page and call FindData, which sends a SelectData request through
 * App.tcpClient. If the account box has text, the request carries an account filter. Replies come
 * in through ReivceSelect, which queues Select on the page's dispatcher, and Select passes the
 * message to C_sys_LoginLog. iCurrent and iMaxPageCount hold the paging state, and each request
 * clears isSelectClick so the combo box's handler does nothing until the flag is set back to true.
 */
using DataModule;
using midaVo.Control;
using midaVo.Method;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace midaVo.Pages
{

    public partial class PageLoginLog : Page, midaVo.InterNetMessage
    {
        /// <summary>
        /// Typed delegates built in the constructor so Dispatcher.BeginInvoke can be given a method
        /// with its ClassMsg argument.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Gate for cmbPageGoTo_SelectionChanged: FindData sets it false after every request, so
        /// selection changes stop sending queries until it is true again.
        /// </summary>
        public bool isSelectClick = true;
        /// <summary>
        /// Upper bound for Next and Last; while it stays 1, Next does nothing and Last asks for
        /// page 1.
        /// </summary>
        public int iMaxPageCount = 1;
        private int iCurrent = 1;

        #region 重写方法
        public PageLoginLog()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(this.Select);
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// Queues the reply on the page's dispatcher so Select and the UI updates behind it run on
        /// the dispatcher thread.
        /// </summary>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedSelect, new object[] { cmRecv });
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

        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public void Select(DataModule.ClassMsg cmRecv)
        {
            new C_sys_LoginLog().Select(this, cmRecv);
        }

        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public void Insert(DataModule.ClassMsg cmRecv)
        {
        }

        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public void Edit(DataModule.ClassMsg cmRecv)
        {
        }

        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public void Delete(DataModule.ClassMsg cmRecv)
        {
        }

        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
        }

        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false)) { }
            midaVo.Method.CtrlsOper.MaxWindow(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = 1;
            FindData(1);
        }

        /// <summary>
        /// Builds and sends one select request for the given 1-based page; the reply comes back
        /// through ReivceSelect.
        /// </summary>
        private void FindData(int pageIndex)
        {
            App.addSourceToDic(this, false);
            ClassMsg cm = new ClassMsg();
            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            // Source is the page's type name and target names the server-side handler.
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_LoginLog";

            Dictionary<string, string> rlt = new Dictionary<string, string>();

            // Text made only of spaces counts as empty and adds no filter; otherwise the trimmed
            // text is sent, so "  bob " becomes "bob".
            if (txtNameFind.Text.Replace(" ", "") != "")
            {
                rlt.Add("account", txtNameFind.Text.Trim());
            }
            if (rlt.Count > 0)
            {
                cm.aryList.Add(rlt);
            }

            // If Send throws, the error is shown in a message box, and isSelectClick is still
            // cleared below.
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            isSelectClick = false;
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            this.iCurrent = 1;
            this.FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            // On page 1 this does nothing; from page 3 it requests page 2.
            if (this.iCurrent > 1)
            {
                this.iCurrent -= 1;
                this.FindData(this.iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // With iCurrent 2 and iMaxPageCount 5 this requests page 3; on the last page nothing
            // is sent.
            if (this.iCurrent < this.iMaxPageCount)
            {
                this.iCurrent += 1;
                this.FindData(this.iCurrent);
            }
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = this.iMaxPageCount;
            FindData(this.iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.isSelectClick == false)
                return;
            if (this.cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is read as a page number, for example "4" moves to page
                // 4; text that is not a number makes Convert.ToInt32 throw.
                this.iCurrent = Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString());
                FindData(this.iCurrent);
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.DataGridCell cell = sender as System.Windows.Controls.DataGridCell;
            // A text box that gets focus in a cell is made read-only, so the grid shows data but
            // does not let it be edited.
            if (cell.Content is TextBox)
            {
                (cell.Content as TextBox).IsReadOnly = true;
            }
        }


        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1 within the grid's current rows, so index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

    }

}
