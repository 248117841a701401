/*
 * Shows one page of exception-log rows: it refreshes the paging bar and page picker from the
 * reply's counts, then binds the received table to dgExceptionLog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data;
using midaVo.Pages;
using midaVo.Method;
using DataModule;

namespace midaVo.Control{
    public class C_sys_exceptionLog{
        public void Select(object ob,ClassMsg cmRecv) {
            // With no payload the reply's message is shown and no control is touched.
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageExceptionLog page_ExceptionLog = ob as PageExceptionLog;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            #region "设置页码"
            page_ExceptionLog.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
            // Paging controls appear only for more rows than App.iRowsPerPage; otherwise the bar
            // collapses, yet the picker below is still refilled.
            if (cmRecv.iAllDataCount > App.iRowsPerPage) {
                page_ExceptionLog.NavigationBar.Visibility = Visibility.Visible;

                page_ExceptionLog.tbTotalPages.Text = "共 " + page_ExceptionLog.iMaxPageCount.ToString() + "页";
                page_ExceptionLog.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                page_ExceptionLog.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
            }
            else {
                page_ExceptionLog.NavigationBar.Visibility = Visibility.Collapsed;
            }
            // The picker is rebuilt as 1 through iMaxPageCount, and the selected index is the
            // target page minus one, so page 1 gives index 0.
            page_ExceptionLog.cmbPageGoTo.Items.Clear();
            for (int i = 0; i < page_ExceptionLog.iMaxPageCount; i++) {
                page_ExceptionLog.cmbPageGoTo.Items.Add(i + 1);
            }
            page_ExceptionLog.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
            page_ExceptionLog.isSelectClick = true;
            #endregion
            page_ExceptionLog.dgExceptionLog.ItemsSource = dt.DefaultView;
        }
    }
}
