/*
 * Fills the login-log page from a paged query reply: it sets up the paging controls from the
 * reply's counts and binds the first table in the reply to dgLoginLog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data;
using midaVo.Pages;
using midaVo.Method;
using DataModule;

namespace midaVo.Control{
    public class C_sys_LoginLog{
        public void Select(object ob,ClassMsg cmRecv) {
            // An empty payload shows the reply's result text in a message box and leaves the page
            // unchanged.
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageLoginLog page_loginLog = ob as PageLoginLog;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            #region "设置页码"
            page_loginLog.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
            // The bar is shown only when the total exceeds one page; a total equal to
            // App.iRowsPerPage hides it, and the page texts are then not refreshed.
            if (cmRecv.iAllDataCount > App.iRowsPerPage) {
                page_loginLog.NavigationBar.Visibility = Visibility.Visible;

                page_loginLog.tbTotalPages.Text = "共 " + page_loginLog.iMaxPageCount.ToString() + "页";
                page_loginLog.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                page_loginLog.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
            }
            else {
                page_loginLog.NavigationBar.Visibility = Visibility.Collapsed;
            }
            page_loginLog.cmbPageGoTo.Items.Clear();
            for (int i = 0; i < page_loginLog.iMaxPageCount; i++) {
                page_loginLog.cmbPageGoTo.Items.Add(i + 1);
            }
            // Combo indices start at 0 while page numbers start at 1, so target page 3 selects
            // index 2.
            page_loginLog.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
            page_loginLog.isSelectClick = true;
            #endregion
            page_loginLog.dgLoginLog.ItemsSource = dt.DefaultView;
        }
    }
}
