/*
 * Applies server replies to the disease management page; an empty aryList is treated as failure
 * and its msgRlt is shown. Delete drops the row with the returned id from the table behind dgFind.
 * Insert binds the returned table to dgFind and resets the entry panel, and Select refreshes
 * paging and then shows or exports the result. CheckRepeat and Edit have empty bodies, so replies
 * routed to them leave the page unchanged.
 */
namespace midaVo.Control.Client.GoodsPigManager
{
    using DataModule;
    using System;
    using System.Data;
    using System.Windows;

    public class C_t_disease
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageDisease disease = ob as Pages.PagesClient.GoodsPigManager.PageDisease;
                // The reply's first element is the id of the deleted record; dgFind must be bound
                // to a DataView for the lookup below.
                string id = cmRecv.aryList[0].ToString();
                DataTable table = ((disease.dgFind.ItemsSource as DataView)).Table;
                int num = 0;
                // Stops at the first row with that id, because RemoveAt shifts later rows; if no
                // row matches, the table is unchanged.
                while (num < table.Rows.Count)
                {
                    if (table.Rows[num]["id"].ToString() == id)
                    {
                        table.Rows.RemoveAt(num);
                        break;
                    }
                    num++;
                }
            }
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageDisease disease = ob as Pages.PagesClient.GoodsPigManager.PageDisease;
            // Runs before the result check, so it happens on failure too.
            disease.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable table = cmRecv.aryList[0] as DataTable;
                // The returned table goes through Method.replaceYardRoomNumber with roomNumber and
                // id, and the table that call returns is the one bound to dgFind.
                table = Method.Method.replaceYardRoomNumber(table, "roomNumber", "id");
                disease.dgFind.ItemsSource = table.DefaultView;
                // Back to search mode: the search panel is shown, the entry panel hidden and the
                // caption reset to 录入. The entry grid and its table are emptied and the error
                // state is cleared.
                disease.curDataGrid = "dgFind";
                disease.dpSelect.Visibility = Visibility.Visible;
                disease.dpNew.Visibility = Visibility.Collapsed;
                disease.btnNew.Content = "录入";
                disease.dgNew.CanUserAddRows = true;
                disease.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(disease.dtSourceNew);
                disease.lstIntErr = null;
                disease.dicCellErr.Clear();
            }
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageDisease curPage = ob as Pages.PagesClient.GoodsPigManager.PageDisease;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // Only on-screen queries touch the paging controls. The navigation bar shows when
                // iAllDataCount exceeds iRowsPerPage, and page 3 becomes combo index 2 because the
                // items are 1-based numbers.
                if (!cmRecv.isExport)
                {
                    curPage.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    curPage.iCurrent = cmRecv.iTargetPageIndex;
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
                    curPage.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    curPage.isSelectClick = true;
                }
                // Runs before the branch, so an export gets the replaced table too.
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");

                if (!cmRecv.isExport)
                {
                    curPage.dgFind.ItemsSource = dt.DefaultView;
                }
                else
                {
                    // Queued on the UI dispatcher; this handler does not rebind dgFind.
                    Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, curPage.dgFind, "疾病管理", null, null });
                }
            }
        }
    }
}
