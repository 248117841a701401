/*
 * Shows the server's reply to a cost-by-batch query in its page. Select puts the first table of
 * the reply into the page's grid and rebuilds the pager from the total row count and the target
 * page index. The Method helpers rewrite the batch type and room number columns before the table
 * is bound. CheckRepeat, Insert, Edit and Delete have empty bodies.
 */
using midaVo.Pages.PagesClient.CostAccounting;
using DataModule;
using System.Data;
using System.Windows;
using midaVo.Method;

namespace midaVo.Control.Client.CostAccounting
{
    public class C_calculateCostByBatchNo
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            // An empty aryList means there is no table to show, so the reply's msgRlt text is
            // shown in a message box and the page is left as it is.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }


            PageCalculateCostByBatchNo page = ob as PageCalculateCostByBatchNo;
            DataTable dt = cmRecv.aryList[0] as DataTable;

            // GetPageCount works from the total row count on the server, not from the rows in this
            // reply, which hold only one page.
            page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
            page.iCurrent = cmRecv.iTargetPageIndex;
            // The navigation bar is shown only when the total is more than one page of
            // App.iRowsPerPage rows. For example, 45 rows at 20 per page shows the bar; 15 rows
            // hides it.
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
            // The page index is 1-based and the combo box index is 0-based, so page 3 selects item
            // 2.
            page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

            page.isSelectClick = true;

            // Both helpers get the table and batchNo as their last argument, one for the batchType
            // column and one for roomNumber. They run before binding, so the grid shows their
            // output and not the raw columns.
            dt = Method.Method.replaceNameFromGoodsPigBatchTypeCode(dt, "batchType", "batchNo");
            dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "batchNo");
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
