/*
 * Handles the server's replies for the breed sale ear tag page, which is cast from ob to
 * PageBreedSalesTag. Select dispatches on cmRecv.methodName. The three lookup replies (by ear tag,
 * ear gap code or order number) pass their table to page.test. Only the "common" reply drives the
 * pager, the result grid and the export. Insert returns the page from entry mode to query mode
 * after a save. An empty aryList counts as a failure and shows msgRlt.
 */
namespace midaVo.Control.Client.GoodsPigManager {
    using System.Windows;
    using System.Windows.Controls;
    using DataModule;
    using midaVo;
    using midaVo.Method;
    using midaVo.Pages.PagesClient.GoodsPigManager;
    
    
    public class C_t_breedSaleTag {
        
        public void Select(object ob, ClassMsg cmRecv) {
            PageBreedSalesTag page = ((PageBreedSalesTag)(ob));
            if ((cmRecv.aryList.Count == 0)) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            System.Data.DataTable dt = ((System.Data.DataTable)(cmRecv.aryList[0]));
            // Lookup replies leave the pager and dgFind untouched. Any methodName not listed here
            // does nothing after the empty check.
            if ((cmRecv.methodName == "getDataByEartag")) {
                page.test(dt);
            }
            if ((cmRecv.methodName == "getDataByEarGapCode")) {
                page.test(dt);
            }
            if ((cmRecv.methodName == "getDataByorderNo")) {
                page.test(dt);
            }
            if ((cmRecv.methodName == "common")) {
                // Paging is updated only when the reply is not an export, so exporting keeps the
                // current page and its navigation.
                if ((cmRecv.isExport == false)) {
                    page.iMaxPageCount = Method.GetPageCount(cmRecv.iAllDataCount);
                    page.iCurrent = cmRecv.iTargetPageIndex;
                    // The bar stays collapsed when every row fits on one page, for example 20 rows
                    // when iRowsPerPage is 20.
                    if ((cmRecv.iAllDataCount > App.iRowsPerPage)) {
                        page.NavigationBar.Visibility = Visibility.Visible;
                        page.tbTotalPages.Text = "共 " + (page.iMaxPageCount .ToString() + "页");
                        page.tbTotalData.Text = (cmRecv.iAllDataCount.ToString() + " 条数据");
                        page.tbCurrent.Text = "当前在第 " + (cmRecv.iTargetPageIndex.ToString() + " 页");
                    }
                    else {
                        page.NavigationBar.Visibility = Visibility.Collapsed;
                    }
                    // The page list is rebuilt as 1..iMaxPageCount, and the selection is set to
                    // the zero-based index of the target page.
                    page.cmbPageGoTo.Items.Clear();
                    for (int j = 0; (j < page.iMaxPageCount); j++) {
                        page.cmbPageGoTo.Items.Add(j + 1);
                    }
                    page.cmbPageGoTo.SelectedIndex = (cmRecv.iTargetPageIndex - 1);
                    page.isSelectClick = true;
                }
                if ((cmRecv.isExport == false)) {
                    page.dgFind.ItemsSource = dt.DefaultView;
                }
                else {
                    // The export is queued on the dispatcher with the sheet title, rather than run
                    // inline in this handler.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "种猪耳号录入", null, null);
                }
            }
        }
        
        public void Insert(object ob, ClassMsg cmRecv) {
            PageBreedSalesTag page = ((PageBreedSalesTag)(ob));
            // The operation message box is closed even when the save failed.
            page.operMessageBox(false, "");
            if ((cmRecv.aryList.Count == 0)) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            System.Data.DataTable dt = ((System.Data.DataTable)(cmRecv.aryList[0]));
            page.dgFind.ItemsSource = dt.DefaultView;
            page.curDataGrid = "dgFind";
            page.dpSelect.Visibility = Visibility.Visible;
            page.dpNew.Visibility = Visibility.Collapsed;
            page.btnNew.Content = "录入";
            page.dgNew.CanUserAddRows = true;
            page.dgNew.ItemsSource = null;
            // The entry rows and both error stores are emptied so stale errors cannot carry over
            // to the next entry.
            Method.removeTableAllRow(page.dtSourceNew);
            page.lstIntErr = null;
            page.dicCellErr.Clear();
        }
    }
}
