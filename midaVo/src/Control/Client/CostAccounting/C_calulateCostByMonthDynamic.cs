/*
 * Shows the reply to a monthly dynamic cost query in its page. Select checks that the reply holds
 * data, rebuilds the pager from the server's total row count, and binds the first returned table
 * to the grid without changing it. The other handlers have empty bodies.
 */
using midaVo.Pages.PagesClient.CostAccounting;
using DataModule;
using System.Data;
using System.Windows;
using midaVo.Method;

namespace midaVo.Control.Client.CostAccounting
{
    public class C_calulateCostByMonthDynamic
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            // No result table: the server's message is shown instead, and the grid and pager keep
            // their previous content.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            PageCalulateCostByMonthDynamic page = ob as PageCalulateCostByMonthDynamic;
            DataTable dt = cmRecv.aryList[0] as DataTable;

            page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
            page.iCurrent = cmRecv.iTargetPageIndex;
            // Paging text is written only when the total is more than App.iRowsPerPage rows.
            // Otherwise the bar is just hidden, and its stale text stays unseen.
            if (cmRecv.iAllDataCount > App.iRowsPerPage)
            {
                page.NavigationBar.Visibility = Visibility.Visible;
                page.tbTotalPages.Text = "共 " + page.iMaxPageCount + "页";
                page.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
            }
            else
            {
                page.NavigationBar.Visibility = Visibility.Hidden;
            }

            page.cmbPageGoTo.Items.Clear();
            for (int i = 0; i < page.iMaxPageCount; i++)
            {
                page.cmbPageGoTo.Items.Add(i + 1);
            }
            // The selection is 1-based page number minus one. Items are refilled first, so the
            // index is always within the freshly added pages.
            page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

            // The flag is set only after the pager combo box has been refilled and its selection
            // changed.
            page.isSelectClick = true;
            page.dgFind.ItemsSource = dt.DefaultView;
        }


        public void Insert(object ob, ClassMsg cmRecv)
        {
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
        }
    }
}
