/*
 * Applies server replies to the parent-generation pedigree approval page; an empty aryList is
 * treated as failure and its msgRlt is shown. Select handles findListByCondition in one of two
 * ways: it refreshes the paging controls and the search grid, or it hands the table to the export
 * routine. Insert and Edit share one path. The single returned row is written over the row with
 * the same id in the table behind dgFind, the grid is rebound, and finishEdit ends the edit.
 */
namespace midaVo.Control.Client.GoodsPigManager
{
    using DataModule;
    using System;
    using System.Data;
    using System.Windows;

    public class C_t_F1PedigreeApprove
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageF1PedigreeApprove curPage = ob as Pages.PagesClient.GoodsPigManager.PageF1PedigreeApprove;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // Replies for any other method name are ignored.
                if (cmRecv.methodName == "findListByCondition")
                {
                    // Paging controls change only for on-screen queries; an export leaves the page
                    // count, navigation bar and page combo as they were.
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

                    if (!cmRecv.isExport)
                    {
                        curPage.dgFind.ItemsSource = dt.DefaultView;
                    }
                    else
                    {
                        // BeginInvoke queues the export on the UI dispatcher and returns at once;
                        // this handler does not rebind dgFind.
                        Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, curPage.dgFind, "父母代档案审批", null, null });
                    }
                }
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageF1PedigreeApprove curPage = ob as Pages.PagesClient.GoodsPigManager.PageF1PedigreeApprove;
            // Runs before the result check, on success and failure alike; apart from this the
            // method matches Edit.
            curPage.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // dgFind must already be bound to a DataView, or the Table access throws.
                DataTable table = (curPage.dgFind.ItemsSource as DataView).Table;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // Rows are matched by the string form of id, and only the first match is
                    // replaced. If none matches, the table is left as it was, but the grid is
                    // still rebound and finishEdit still runs.
                    if (table.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
                    {
                        // ItemArray copies by position, so the reply must have the grid table's
                        // columns in the same order. When the grid table has a rowNum column that
                        // the reply lacks, the column is added at position 0 and filled with the
                        // old value. For example, a grid table [rowNum, id, name] and a reply [id,
                        // name] become the same shape, and the row keeps its displayed number.
                        if (table.Columns.IndexOf("rowNum") != -1)
                        {
                            dt.Columns.Add("rowNum").SetOrdinal(0);
                            dt.Rows[0]["rowNum"] = table.Rows[i]["rowNum"].ToString();
                        }
                        table.Rows[i].ItemArray = dt.Rows[0].ItemArray;
                        break;
                    }
                }
                curPage.dgFind.ItemsSource = table.DefaultView;
                curPage.finishEdit();
            }
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageF1PedigreeApprove curPage = ob as Pages.PagesClient.GoodsPigManager.PageF1PedigreeApprove;
                DataTable dt = cmRecv.aryList[0] as DataTable;
                DataTable table = (curPage.dgFind.ItemsSource as DataView).Table;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (table.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
                    {
                        if (table.Columns.IndexOf("rowNum") != -1)
                        {
                            dt.Columns.Add("rowNum").SetOrdinal(0);
                            dt.Rows[0]["rowNum"] = table.Rows[i]["rowNum"].ToString();
                        }
                        table.Rows[i].ItemArray = dt.Rows[0].ItemArray;
                        break;
                    }
                }
                curPage.dgFind.ItemsSource = table.DefaultView;
                curPage.finishEdit();
            }
        }
    }
}
