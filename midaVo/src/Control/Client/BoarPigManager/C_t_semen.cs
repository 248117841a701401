/*
 * Applies server replies (ClassMsg) to the boar semen page, which arrives as `ob`, a
 * PageBoarSemen. In most of the methods an empty aryList means the request failed, and msgRlt is
 * then shown in a message box. Select fills the grid and paging controls, or queues an export of
 * the returned table. Insert, Edit and Delete update dgFind in place. CheckRepeat routes
 * validation results by methodName and by the shape of aryList. Edit and Delete read the DataTable
 * behind dgFind's DataView, so Select or Insert must have bound it first.
 */
using DataModule;
using midaVo.Method;
using midaVo.Pages.PagesClient.BoarPigManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace midaVo.Control.Client.BoarPigManager
{
    /// <summary>
    /// Holds no state: every method works only on the page it is passed.
    /// </summary>
    public class C_t_semen
    {
        /// <summary>
        /// Shows a non-empty msgRlt through the page's own operMessageBox with the flag true. An
        /// empty msgRlt does nothing.
        /// </summary>
        private void checkEarCode(object ob, ClassMsg cmRecv)
        {
            var page = ob as PageBoarSemen;
            if (cmRecv.msgRlt != "")
                page.operMessageBox(true, cmRecv.msgRlt);
        }

        /// <summary>
        /// A text in aryList[0], where the boar's row would be, says the ear tag is unknown
        /// ("耳号 … 不存在！") and is shown.
        /// </summary>
        private void checkEarCodeForSingle(object ob, ClassMsg cmRecv)
        {
            // msgRlt takes precedence, and aryList is only read when msgRlt is empty. If
            // aryList[0] is not a string, nothing is shown.
            if (cmRecv.msgRlt != "")
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                if (cmRecv.aryList[0] is string)
                    App.PageMessageBox(cmRecv.aryList[0].ToString(), "");
            }
        }

        /// <summary>
        /// Tests run in this order: methodName first, then an empty aryList, then one item (single
        /// check) or two items (batch check). Lists with more than two items are ignored.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            var methodName = cmRecv.methodName;
            if (methodName == "checkEarCode")
                checkEarCode(ob, cmRecv);
            else if (methodName == "checkEarCodeForSingle")
                checkEarCodeForSingle(ob, cmRecv);
            else if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt, "");
            else
            {
                var page = ob as PageBoarSemen;
                if (cmRecv.aryList.Count == 1)
                {
                    // Throws if the text is not an integer. For example, "3" counts as a repeat,
                    // and "0" clears the error.
                    var amount = int.Parse(cmRecv.aryList[0].ToString());
                    // In None mode the current check cell is flagged or cleared through
                    // actionDicCellErr. In Edit mode btnUpdate.Tag carries the result as "err" or
                    // null. Insert and the other modes change nothing.
                    if (amount > 0)
                        if (page.OperMode == DataOperMode.None)
                            page.actionDicCellErr(page.dgCurChkCell, true, true);
                        else if (page.OperMode == DataOperMode.Insert)
                        {
                        }
                        else if (page.OperMode == DataOperMode.Edit)
                            page.btnUpdate.Tag = "err";
                        else
                        {
                        }
                    else if (page.OperMode == DataOperMode.None)
                        page.actionDicCellErr(page.dgCurChkCell, false, true);
                    else if (page.OperMode == DataOperMode.Insert)
                    {
                    }
                    else if (page.OperMode == DataOperMode.Edit)
                        page.btnUpdate.Tag = null;
                    else
                    {
                    }
                }
                else if (cmRecv.aryList.Count == 2)
                    if (cmRecv.aryList[1].ToString() == "batch")
                    {
                        // aryList[1] == "batch" marks aryList[0] as the list of failing cells,
                        // each an int[] passed on to batchSetCellErr.
                        var errList = cmRecv.aryList[0] as List<int[]>;
                        // An empty list means every cell passed, so saving is enabled and the
                        // stored errors are dropped. On failure btnSave is left as it was.
                        if (errList.Count == 0)
                        {
                            page.blnCheckRlt = true;
                            page.btnSave.IsEnabled = true;
                            page.lstIntErr = null;
                            page.exeAllCheckSuccessOper(true);
                        }
                        else
                        {
                            page.lstIntErr = errList;
                            page.batchSetCellErr(errList);
                            page.exeAllCheckSuccessOper(false);
                        }
                    }
                    else
                    {
                    }
            }
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt, "");
            else
            {
                // aryList[0] is the page's DataTable. It is either shown or exported, never both.
                var page = ob as PageBoarSemen;
                var dataTable = cmRecv.aryList[0] as DataTable;
                if (!cmRecv.isExport)
                {
                    // iTargetPageIndex is 1-based, which is why the page selector is set to index
                    // minus one.
                    page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    page.iCurrent = cmRecv.iTargetPageIndex;
                    // The navigation bar only appears when the total exceeds App.iRowsPerPage, so
                    // a single page hides it.
                    if (cmRecv.iAllDataCount > App.iRowsPerPage)
                    {
                        page.NavigationBar.Visibility = Visibility.Visible;
                        page.tbTotalPages.Text = "共 " + page.iMaxPageCount + "页";
                        page.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                        page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
                    }
                    else
                        page.NavigationBar.Visibility = Visibility.Collapsed;

                    // Rebuilds the selector with entries 1..iMaxPageCount. For example, 3 pages
                    // gives 1, 2, 3, and target page 2 selects index 1.
                    page.cmbPageGoTo.Items.Clear();
                    for (var i = 0; i < page.iMaxPageCount; i++)
                        page.cmbPageGoTo.Items.Add(i + 1);
                    page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    page.isSelectClick = true;
                    page.dgFind.ItemsSource = dataTable.DefaultView;
                }

                // An export leaves the grid and paging untouched and queues
                // App.mothedNPOIExportDataGrid on the UI dispatcher. It passes the table, the
                // grid, a sheet title and two nulls, and BeginInvoke returns without waiting.
                if (cmRecv.isExport)
                    Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[]
                    {
                        dataTable, page.dgFind, "采精记录", null, null
                    });
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            var page = ob as PageBoarSemen;
            // Runs before the result check, so it happens whether the insert succeeded or failed.
            page.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt, "");
            else
            {
                // On success the returned table replaces dgFind's rows. The page switches from the
                // entry panel (dpNew) back to the query panel and empties the entry grid and its
                // source table.
                var dataTable = cmRecv.aryList[0] as DataTable;
                page.dgFind.ItemsSource = dataTable.DefaultView;
                page.curDataGrid = "dgFind";
                page.dpSelect.Visibility = Visibility.Visible;
                page.dpNew.Visibility = Visibility.Collapsed;
                page.btnNew.Content = "录入";
                page.dgNew.CanUserAddRows = true;
                page.dgNew.ItemsSource = null;
                midaVo.Method.Method.removeTableAllRow(page.dtSourceNew);
            }
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt, "");
            else
            {
                var page = ob as PageBoarSemen;
                var dataTable = cmRecv.aryList[0] as DataTable;
                // Converts the boolean text of mark to its display label: "True" becomes 启用, and
                // any other value, such as "False", becomes 禁用.
                dataTable.Rows[0]["mark"] = dataTable.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";
                // Finds the grid row with the same id by linear scan and replaces only the first
                // match. If no row matches, the grid is still rebound and finishEdit still runs.
                var dataTable2 = ((DataView)page.dgFind.ItemsSource).Table;
                for (var i = 0; i < dataTable2.Rows.Count; i++)
                    if (dataTable2.Rows[i]["id"].ToString() == dataTable.Rows[0]["id"].ToString())
                    {
                        // ItemArray is copied by position, so when the grid has a leading rowNum
                        // column, one is inserted at ordinal 0 here to line the columns up and
                        // keep the row's existing number.
                        if (dataTable2.Columns.IndexOf("rowNum") != -1)
                        {
                            dataTable.Columns.Add("rowNum").SetOrdinal(0);
                            dataTable.Rows[0]["rowNum"] = dataTable2.Rows[i]["rowNum"].ToString();
                        }

                        dataTable2.Rows[i].ItemArray = dataTable.Rows[0].ItemArray;
                        break;
                    }

                // Rebinds the grid before finishEdit.
                page.dgFind.ItemsSource = dataTable2.DefaultView;
                page.finishEdit();
            }
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt, "");
            else
            {
                var page = ob as PageBoarSemen;
                // aryList[0] is the deleted record's id. Only the first row with equal id text is
                // removed, and nothing happens if none matches.
                var text = cmRecv.aryList[0].ToString();
                var dataTable = ((DataView)page.dgFind.ItemsSource).Table;
                for (var i = 0; i < dataTable.Rows.Count; i++)
                    if (dataTable.Rows[i]["id"].ToString() == text)
                    {
                        // The row leaves the table behind dgFind's DataView, so the grid is not
                        // rebound.
                        dataTable.Rows.RemoveAt(i);
                        return;
                    }
            }
        }
    }
}
