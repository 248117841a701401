/*
 * Shows the reply to a dynamic cost-by-yard-type query in its page. Select leaves the page
 * unchanged when the reply has no table. Otherwise it sets the pager state and the navigation text
 * from the total row count and target page, then binds the first table. CheckRepeat, Insert, Edit
 * and Delete do nothing.
 */
using System.Windows;
using midaVo.Pages.PagesClient.CostAccounting;
using DataModule;
using System.Data;

namespace midaVo.Control.Client.CostAccounting
{
    public class C_calulateCostByYardTypeDynamic
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            // An empty aryList carries the server's message in msgRlt, which is shown instead of
            // results.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            PageCalulateCostByYardTypeDynamic page = ob as PageCalulateCostByYardTypeDynamic;
            DataTable dt = cmRecv.aryList[0] as DataTable;

            // The page count comes from the full result count, so the pager covers every page even
            // though dt holds only the current one.
            page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
            page.iCurrent = cmRecv.iTargetPageIndex;
            // With a single page or fewer rows, the bar is hidden rather than collapsed, so it
            // keeps its layout space.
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

            // The combo box lists page numbers 1 to iMaxPageCount. It is cleared first so that
            // repeated queries don't add the same numbers again.
            page.cmbPageGoTo.Items.Clear();
            for (int i = 0; i < page.iMaxPageCount; i++)
            {
                page.cmbPageGoTo.Items.Add(i + 1);
            }
            page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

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
