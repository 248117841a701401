/*
 * Binds one page of operation-log rows to dgOperateLog and syncs the navigation bar, page totals
 * and go-to combo with the counts carried by the reply.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data;
using midaVo.Pages;
using midaVo.Method;
using DataModule;
using DataModule.Model;

namespace midaVo.Control{
    public class C_sys_operateLog{
        public void Select(object ob,ClassMsg cmRecv) {
            // No payload: show msgRlt and stop before any control changes.
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageOperateLog page_operateLog = ob as PageOperateLog;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            #region "设置页码"
            page_operateLog.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
            // Navigation text is updated only when the bar is visible; with a single page the
            // earlier text is left in place but hidden.
            if (cmRecv.iAllDataCount > App.iRowsPerPage) {
                page_operateLog.NavigationBar.Visibility = Visibility.Visible;

                page_operateLog.tbTotalPages.Text = "共 " + page_operateLog.iMaxPageCount.ToString() + "页";
                page_operateLog.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                page_operateLog.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
            }
            else {
                page_operateLog.NavigationBar.Visibility = Visibility.Collapsed;
            }
            page_operateLog.cmbPageGoTo.Items.Clear();
            for (int i = 0; i < page_operateLog.iMaxPageCount; i++) {
                page_operateLog.cmbPageGoTo.Items.Add(i + 1);
            }
            // Page numbers in the reply start at 1, so 1 is subtracted, and target page 4 selects
            // the fourth entry at index 3.
            page_operateLog.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
            page_operateLog.isSelectClick = true;
            #endregion
            page_operateLog.dgOperateLog.ItemsSource = dt.DefaultView;
        }
    }
}
