/*
 * Applies server replies to the F1 pedigree screens. Each handler gets the page as ob and the
 * reply as cmRecv. An empty aryList counts as failure, and its msgRlt is shown in a message box.
 * Select routes a findListByCondition reply, by isExport and the page's editFlag, to an export, to
 * the edit grid or to the paged search grid. Edit reads nothing beyond whether the reply is empty.
 * Insert binds the returned table to a PageBreedSalesTag page's search grid and clears that page's
 * entry state.
 */
namespace midaVo.Control.Client.GoodsPigManager
{
    using DataModule;
    using System.Data;
    using System.Windows;

    public class C_t_F1Pedigree
    {
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageF1Pedigree pedigree = ob as Pages.PagesClient.GoodsPigManager.PageF1Pedigree;
                // A non-empty reply means the edit succeeded. The edit window and its dimming
                // layer are closed; the grid is not refreshed here.
                pedigree.finishEdit();
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            // ob must be a PageBreedSalesTag here; as gives null for any other page, and the next
            // call would then throw a NullReferenceException.
            Pages.PagesClient.GoodsPigManager.PageBreedSalesTag tag = ob as Pages.PagesClient.GoodsPigManager.PageBreedSalesTag;
            // Called before the result check, so it runs on both success and failure.
            tag.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable table = cmRecv.aryList[0] as DataTable;
                tag.dgFind.ItemsSource = table.DefaultView;
                // Switches the page from entry mode back to search mode. The search panel is
                // shown, the entry panel hidden and the button caption reset to 录入. The entry
                // grid, its backing table and both error stores are emptied.
                tag.curDataGrid = "dgFind";
                tag.dpSelect.Visibility = Visibility.Visible;
                tag.dpNew.Visibility = Visibility.Collapsed;
                tag.btnNew.Content = "录入";
                tag.dgNew.CanUserAddRows = true;
                tag.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(tag.dtSourceNew);
                tag.lstIntErr = null;
                tag.dicCellErr.Clear();
            }
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageF1Pedigree curPage = ob as Pages.PagesClient.GoodsPigManager.PageF1Pedigree;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // The three branches are tested in order and only for findListByCondition; any
                // other method name leaves the page unchanged.
                if (((cmRecv.methodName == "findListByCondition") && cmRecv.isExport) && (curPage.editFlag == ""))
                {
                    Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, curPage.dgFind, "种猪销售单据", null, null });
                }
                else if ((cmRecv.methodName == "findListByCondition") && (curPage.editFlag != ""))
                {
                    // While editFlag is non-empty the rows fill the edit grid whatever isExport
                    // says, so no export happens during editing.
                    curPage.dgNew.ItemsSource = dt.DefaultView;
                }
                else if (((cmRecv.methodName == "findListByCondition") && !cmRecv.isExport) && (curPage.editFlag == ""))
                {
                    curPage.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    curPage.iCurrent = cmRecv.iTargetPageIndex;
                    // The navigation bar appears only when the total exceeds one page: with
                    // iRowsPerPage at 20, 20 rows hide it and 21 show it.
                    if (cmRecv.iAllDataCount > App.iRowsPerPage)
                    {
                        curPage.NavigationBar.Visibility = Visibility.Visible;
                        curPage.tbTotalPages.Text = "共 " + curPage.iMaxPageCount.ToString() + "页";
                        curPage.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                        curPage.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                    }
                    else
                    {
                        curPage.NavigationBar.Visibility = Visibility.Collapsed;
                    }
                    curPage.cmbPageGoTo.Items.Clear();
                    for (int i = 0; i < curPage.iMaxPageCount; i++)
                    {
                        curPage.cmbPageGoTo.Items.Add(i + 1);
                    }
                    // The combo lists 1-based page numbers in a 0-based list, so page 3 becomes
                    // index 2.
                    curPage.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    curPage.isSelectClick = true;
                    curPage.dgFind.ItemsSource = dt.DefaultView;
                }
            }
        }
    }
}
