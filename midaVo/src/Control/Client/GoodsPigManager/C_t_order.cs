/*
 * Handles server replies for the PageOrder page: duplicate checks, paged queries or exports,
 * inserts and deletes. Each handler receives the page as an object along with a ClassMsg. An empty
 * aryList means the operation failed, and cmRecv.msgRlt is shown. Select and Insert both run the
 * reply table through the batchType and roomNumber replacement helpers before binding it to
 * dgFind. Delete edits the table already bound to dgFind, so it needs an earlier Select or Insert
 * to have bound a DataView.
 */
using System.Collections.Generic;
using System.Windows;
using System.Data;
using System.Windows.Controls;


using DataModule;
using midaVo.Pages;
using midaVo.Method;

using midaVo.Pages.PagesClient.GoodsPigManager;

namespace midaVo.Control.Client.GoodsPigManager
{
    public class C_t_order
    {
        /// <summary>
        /// The shape of the reply picks the branch. No items means an error. One item is a
        /// duplicate count. Two items with "batch" second carry a list of error positions. Any
        /// other shape is ignored.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            PageOrder page = ob as PageOrder;

            if (cmRecv.aryList.Count == 0)
            {
                // 检查出错
                App.PageMessageBox(cmRecv.msgRlt, "");
                // Only this error branch also calls operMessageBox(false, "") on the page.
                page.operMessageBox(false, "");
            }
            else if (cmRecv.aryList.Count == 1)
            {
                // int.Parse throws if the item is not an integer string. Any value above zero
                // counts as a duplicate.
                int iRepeat = int.Parse(cmRecv.aryList[0].ToString());
                if (iRepeat > 0)
                {
                    // In None mode, the cell in dgCurChkCell gets its error flag set. Insert mode
                    // does nothing here. Edit mode tags btnUpdate with "err" and shows a
                    // duplicate-name message.
                    if (page.OperMode == DataOperMode.None)
                    {
                        page.actionDicCellErr(page.dgCurChkCell, true, true);
                    }
                    else if (page.OperMode == DataOperMode.Insert)
                    {
                    }
                    else if (page.OperMode == DataOperMode.Edit)
                    {
                        page.btnUpdate.Tag = "err";
                        App.PageMessageBox("名称有重复！", "");
                    }
                }
                else
                {
                    if (page.OperMode == DataOperMode.None)
                    {
                        page.actionDicCellErr(page.dgCurChkCell, false, true);
                    }
                    else if (page.OperMode == DataOperMode.Insert)
                    {
                    }
                    else if (page.OperMode == DataOperMode.Edit)
                    {
                        // Clearing the Tag removes an earlier "err" mark once a later check finds
                        // no duplicate.
                        page.btnUpdate.Tag = null;
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 && cmRecv.aryList[1].ToString() == "batch")
            {
                // The list is stored on page.lstIntErr and also applied to the cells.
                // exeAllCheckSuccessOper is then called with false.
                List<int[]> lstErr = cmRecv.aryList[0] as List<int[]>;
                page.lstIntErr = lstErr;
                page.batchSetCellErr(lstErr);
                page.exeAllCheckSuccessOper(false);
            }
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                PageOrder page = ob as PageOrder;
                DataTable dtSource = cmRecv.aryList[0] as DataTable;

                // Paging controls are updated only for an on-screen query. An export skips them
                // and the grid binding.
                if (cmRecv.isExport == false)
                {
                    page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    page.iCurrent = cmRecv.iTargetPageIndex;
                    // The navigation bar is shown only when the total exceeds App.iRowsPerPage.
                    // The page-jump list below is rebuilt with items 1 to iMaxPageCount either
                    // way.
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
                    // iTargetPageIndex is 1-based, hence the -1: page 3 selects item index 2.
                    page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    page.isSelectClick = true;
                }

                // The same two column conversions run for display and for export, so both see the
                // same table.
                dtSource = Method.Method.replaceNameFromGoodsPigBatchTypeCode(dtSource, "batchType", "id");
                dtSource = Method.Method.replaceYardRoomNumber(dtSource, "roomNumber", "id");

                if (cmRecv.isExport == false)
                {
                    page.dgFind.ItemsSource = dtSource.DefaultView;
                }
                else
                {
                    // The export is queued through the dispatcher's BeginInvoke, not run inline.
                    // It receives the table, the dgFind grid, a title and two nulls.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dtSource, page.dgFind, "猪只引进", null, null });
                }
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageOrder page = ob as PageOrder;
            // The operation box is closed before the reply is checked, so the success and failure
            // paths both dismiss it.
            page.operMessageBox(false, "");

            if (cmRecv.aryList.Count == 0)
            {
                // 录入出错。
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dtSource = cmRecv.aryList[0] as DataTable;

                dtSource = Method.Method.replaceNameFromGoodsPigBatchTypeCode(dtSource, "batchType", "id");
                dtSource = Method.Method.replaceYardRoomNumber(dtSource, "roomNumber", "id");

                page.dgFind.ItemsSource = dtSource.DefaultView;

                // 初始化中间的变量
                page.curDataGrid = "dgFind";
                // After a successful insert, the page returns to the query panel. dgNew is
                // unbound, dtSourceNew is emptied, and the recorded cell errors are cleared.
                page.dpSelect.Visibility = Visibility.Visible;
                page.dpNew.Visibility = Visibility.Hidden;
                page.btnNew.Content = "录入";

                page.dgNew.CanUserAddRows = true;
                page.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(page.dtSourceNew);

                page.lstIntErr = null;
                page.dicCellErr.Clear();
            }
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                // 删除出错
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // 在dataGrid中删除掉leid.
                PageOrder page = ob as PageOrder;
                // The reply's single item is the deleted record's id, compared as a string with
                // each row's id column.
                string leid = cmRecv.aryList[0].ToString();

                // ItemsSource must be a DataView, or this line throws. Rows are removed from its
                // underlying table, so dgFind updates directly. Only the first matching row is
                // removed, and nothing changes if no row matches.
                DataTable dtDelete = (page.dgFind.ItemsSource as System.Data.DataView).Table;
                for (int iRow = 0; iRow < dtDelete.Rows.Count; iRow++)
                {
                    if (dtDelete.Rows[iRow]["id"].ToString() == leid)
                    {
                        dtDelete.Rows.RemoveAt(iRow);
                        break;
                    }
                }
            }
        }
    }
}
