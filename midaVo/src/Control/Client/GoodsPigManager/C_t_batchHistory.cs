/*
 * Applies server replies to the batch history page and keeps the app-wide App.dt_t_batchHistory
 * table in step with the rows shown in dgFind. Select routes by methodName to four detail grids, a
 * room count check or the paged batch list. Edit routes to settling or unsettling a batch, and
 * CheckRepeat reports duplicate names for a single cell, for the update form or for a whole batch.
 * Insert, Delete, batchNoSettlement and deleteBatchBySettlement change dgFind's underlying table
 * and mirror the change into App.dt_t_batchHistory by id. Most handlers treat an empty aryList as
 * failure, but the two settlement handlers treat a non-empty msgRlt as failure instead.
 */
namespace midaVo.Control.Client.GoodsPigManager
{
    using DataModule;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;

    public class C_t_batchHistory
    {
        /// <summary>
        /// Two reply shapes are handled. One is a single element holding a duplicate count. The
        /// other is two elements, where the second is "batch" and the first is a List&lt;int[]&gt;
        /// that is passed to batchSetCellErr. Any other shape is ignored.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageBatchHistory batchHistory = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
                if (cmRecv.aryList.Count == 1)
                {
                    // The count is parsed with int.Parse, so a non-numeric value throws
                    // FormatException; any value above 0 means a duplicate exists.
                    if (int.Parse(cmRecv.aryList[0].ToString()) > 0)
                    {
                        // In OperMode None the result marks or clears the error on the cell being
                        // checked. The second test holds exactly when OperMode is Edit, and then
                        // the update button's Tag carries the error. In any other mode nothing
                        // happens.
                        if (batchHistory.OperMode == DataOperMode.None)
                        {
                            batchHistory.actionDicCellErr(batchHistory.dgCurChkCell, true, true);
                        }
                        else if ((batchHistory.OperMode != DataOperMode.Insert) && (batchHistory.OperMode == DataOperMode.Edit))
                        {
                            // Tag is set to "err" on a duplicate and back to null in the matching
                            // branch below when the name is free.
                            batchHistory.btnUpdate.Tag = "err";
                            App.PageMessageBox("名称有重复！", "");
                        }
                    }
                    else if (batchHistory.OperMode == DataOperMode.None)
                    {
                        batchHistory.actionDicCellErr(batchHistory.dgCurChkCell, false, true);
                    }
                    else if ((batchHistory.OperMode != DataOperMode.Insert) && (batchHistory.OperMode == DataOperMode.Edit))
                    {
                        batchHistory.btnUpdate.Tag = null;
                    }
                }
                else if ((cmRecv.aryList.Count == 2) && (cmRecv.aryList[1].ToString() == "batch"))
                {
                    // The list is stored on the page as lstIntErr before the cells are marked, and
                    // exeAllCheckSuccessOper is then called with false.
                    List<int[]> list = cmRecv.aryList[0] as List<int[]>;
                    batchHistory.lstIntErr = list;
                    batchHistory.batchSetCellErr(list);
                    batchHistory.exeAllCheckSuccessOper(false);
                }
            }
        }

        /// <summary>
        /// Called only from Select for methodName batchNoDetails; the sort puts the newest
        /// changeDate first and needs that column in the returned table.
        /// </summary>
        private void batchNoDetails(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageBatchHistory batchHistory = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt.DefaultView.Sort = "changeDate desc";
                batchHistory.dgFindDetails.ItemsSource = dt.DefaultView;
            }
        }

        private void batchNoPigCountChange(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageBatchHistory batchHistory = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt.DefaultView.Sort = "changeDate desc";
                batchHistory.dgFindBatchNoPigCountChange.ItemsSource = dt.DefaultView;
            }
        }

        /// <summary>
        /// The columns of this reply are not fixed, so the grid's text columns are rebuilt on every
        /// reply.
        /// </summary>
        private void batchNoUseMaterielChange(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageBatchHistory batchHistory = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt.DefaultView.Sort = "日期 desc";
                // Walks backwards so that RemoveAt does not shift the indices still to be visited;
                // columns of other kinds, such as template columns, are kept.
                for (int i = batchHistory.dgFindBatchNoUseMaterielChange.Columns.Count - 1; i >= 0; i--)
                {
                    if (batchHistory.dgFindBatchNoUseMaterielChange.Columns[i] is DataGridTextColumn)
                    {
                        batchHistory.dgFindBatchNoUseMaterielChange.Columns.RemoveAt(i);
                    }
                }
                // Adds one text column per table column, bound by name. The first two are 100 wide
                // and the rest 250, so a four-column table gives 100, 100, 250, 250.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    DataGridTextColumn element = new DataGridTextColumn
                    {
                        Header = dt.Columns[j].ColumnName,
                        Binding = new System.Windows.Data.Binding(dt.Columns[j].ColumnName),
                        MinWidth = 100.0,
                        Width = (j < 2) ? ((DataGridLength)100.0) : ((DataGridLength)250.0),
                        ElementStyle = Application.Current.TryFindResource("dgCell") as Style
                    };
                    batchHistory.dgFindBatchNoUseMaterielChange.Columns.Add(element);
                }
                batchHistory.dgFindBatchNoUseMaterielChange.ItemsSource = dt.DefaultView;
            }
        }

        private void getImmuneHealthcare(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageBatchHistory batchHistory = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // Bound as returned, with no sort applied.
                batchHistory.dgFindImmuneHealthcare.ItemsSource = dt.DefaultView;
            }
        }

        public void batchNoSettlement(object ob, ClassMsg cmRecv)
        {
            // Success is judged by an empty msgRlt, not by aryList. The dictionary in aryList[0]
            // must then hold balanceDate, updateBy and updateTime, or the lookups throw
            // KeyNotFoundException.
            if (cmRecv.msgRlt != "")
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageBatchHistory batchHistory = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
                Dictionary<string, string> dictionary = cmRecv.aryList[0] as Dictionary<string, string>;
                // The row to settle is an index into dgFind's underlying table, read from the
                // settlement window's Tag, which must hold that integer as text.
                int index = int.Parse(batchHistory.bdSettlementWindow.Tag.ToString());
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[index]["status"] = "已结算";
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[index]["pigCount"] = "0";
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[index]["balanceDate"] = dictionary["balanceDate"];
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[index]["updateBy"] = dictionary["updateBy"];
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[index]["updateTime"] = dictionary["updateTime"];
                // Hides the settlement window and its background layer once the grid row is
                // updated.
                batchHistory.spBG.Visibility = Visibility.Collapsed;
                batchHistory.bdSettlementWindow.Visibility = Visibility.Collapsed;
                string id = (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[index]["id"].ToString();
                // Mirrors status, balanceDate, updateBy and updateTime into the first
                // App.dt_t_batchHistory row with the same id; if none matches, only the grid
                // changes.
                for (int i = 0; i < App.dt_t_batchHistory.Rows.Count; i++)
                {
                    if (App.dt_t_batchHistory.Rows[i]["id"].ToString() == id)
                    {
                        App.dt_t_batchHistory.Rows[i]["status"] = "已结算";
                        App.dt_t_batchHistory.Rows[i]["balanceDate"] = dictionary["balanceDate"];
                        App.dt_t_batchHistory.Rows[i]["updateBy"] = dictionary["updateBy"];
                        App.dt_t_batchHistory.Rows[i]["updateTime"] = dictionary["updateTime"];
                        break;
                    }
                }
                App.PageMessageBox("结算成功！", "");
            }
        }

        /// <summary>
        /// Reverses a settlement: status goes back to 未结算, pigCount is restored from the reply and
        /// balanceDate is emptied. Unlike batchNoSettlement, the row index comes from selIndex in
        /// the reply's dictionary.
        /// </summary>
        public void deleteBatchBySettlement(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.msgRlt != "")
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageBatchHistory batchHistory = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
                Dictionary<string, string> dictionary = cmRecv.aryList[0] as Dictionary<string, string>;
                int selectedIndex = int.Parse(dictionary["selIndex"]);
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[selectedIndex]["status"] = "未结算";
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[selectedIndex]["pigCount"] = dictionary["pigCount"];
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[selectedIndex]["balanceDate"] = "";
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[selectedIndex]["updateBy"] = dictionary["updateBy"];
                (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[selectedIndex]["updateTime"] = dictionary["updateTime"];
                batchHistory.spBG.Visibility = Visibility.Collapsed;
                batchHistory.bdSettlementWindow.Visibility = Visibility.Collapsed;
                string id = (batchHistory.dgFind.ItemsSource as DataView).Table.Rows[selectedIndex]["id"].ToString();
                // Same mirroring by id as in batchNoSettlement, with balanceDate cleared.
                for (int i = 0; i < App.dt_t_batchHistory.Rows.Count; i++)
                {
                    if (App.dt_t_batchHistory.Rows[i]["id"].ToString() == id)
                    {
                        App.dt_t_batchHistory.Rows[i]["status"] = "未结算";
                        App.dt_t_batchHistory.Rows[i]["balanceDate"] = "";
                        App.dt_t_batchHistory.Rows[i]["updateBy"] = dictionary["updateBy"];
                        App.dt_t_batchHistory.Rows[i]["updateTime"] = dictionary["updateTime"];
                        break;
                    }
                }
                App.PageMessageBox("删除结算成功！", "");
            }
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.GoodsPigManager.PageBatchHistory batchHistory = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
                // The reply's first element is the id of the deleted batch.
                string id = cmRecv.aryList[0].ToString();
                DataTable table = (batchHistory.dgFind.ItemsSource as DataView).Table;
                // Each of the two loops removes only the first row with that id and then stops,
                // because RemoveAt shifts later rows down; an id found in neither table changes
                // nothing.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (table.Rows[i]["id"].ToString() == id)
                    {
                        table.Rows.RemoveAt(i);
                        break;
                    }
                }
                for (int j = 0; j < App.dt_t_batchHistory.Rows.Count; j++)
                {
                    if (App.dt_t_batchHistory.Rows[j]["id"].ToString() == id)
                    {
                        App.dt_t_batchHistory.Rows.RemoveAt(j);
                        // A return here ends the method, since nothing follows the loop.
                        return;
                    }
                }
            }
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
            // Any other method name is ignored.
            if (cmRecv.methodName == "batchNoSettlement")
            {
                this.batchNoSettlement(ob, cmRecv);
            }
            else if (cmRecv.methodName == "deleteBatchBySettlement")
            {
                this.deleteBatchBySettlement(ob, cmRecv);
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageBatchHistory batchHistory = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
            batchHistory.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // ImportRow copies each returned row into the app-wide table before the
                // replacements below. Those copies keep the values as received, while dgFind shows
                // the table returned by the replacements.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    App.dt_t_batchHistory.ImportRow(dt.Rows[i]);
                }
                dt = Method.Method.replaceNameFromGoodsPigBatchTypeCode(dt, "batchType", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                batchHistory.dgFind.ItemsSource = dt.DefaultView;
                // Back to search mode: the search panel is shown, the entry panel hidden and the
                // caption reset to 录入. The entry grid and its table are emptied and the error
                // state is cleared.
                batchHistory.curDataGrid = "dgFind";
                batchHistory.dpSelect.Visibility = Visibility.Visible;
                batchHistory.dpNew.Visibility = Visibility.Collapsed;
                batchHistory.btnNew.Content = "录入";
                batchHistory.dgNew.CanUserAddRows = true;
                batchHistory.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(batchHistory.dtSourceNew);
                batchHistory.lstIntErr = null;
                batchHistory.dicCellErr.Clear();
            }
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            // The four detail queries go to their own handlers, each of which checks aryList
            // itself; every other method name falls through to the shared path below.
            if (cmRecv.methodName == "batchNoDetails")
            {
                this.batchNoDetails(ob, cmRecv);
            }
            else if (cmRecv.methodName == "batchNoPigCountChange")
            {
                this.batchNoPigCountChange(ob, cmRecv);
            }
            else if (cmRecv.methodName == "batchNoUseMaterielChange")
            {
                this.batchNoUseMaterielChange(ob, cmRecv);
            }
            else if (cmRecv.methodName == "getImmuneHealthcare")
            {
                this.getImmuneHealthcare(ob, cmRecv);
            }
            else
            {
                if (cmRecv.aryList.Count == 0)
                {
                    App.PageMessageBox(cmRecv.msgRlt, "");
                }
                else
                {
                    Pages.PagesClient.GoodsPigManager.PageBatchHistory curPage = ob as Pages.PagesClient.GoodsPigManager.PageBatchHistory;
                    DataTable dt = cmRecv.aryList[0] as DataTable;
                    if (cmRecv.methodName == "checkUnSettledBatchCountAtRoomNumber")
                    {
                        // The first cell of the first row is parsed as a count, and 2 or more
                        // shows the warning: 1 shows nothing, 2 warns. Nothing else on the page
                        // changes for this query.
                        if (int.Parse(dt.Rows[0][0].ToString()) >= 2)
                        {
                            App.PageMessageBox("该栋舍未结算批次的数量已经大于或者等于2 ！", "");
                        }
                    }
                    else
                    {
                        // Paging controls are refreshed only for on-screen queries. The bar shows
                        // when the total exceeds iRowsPerPage, and the page combo holds 1-based
                        // numbers, so SelectedIndex is the target page minus 1.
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
                            for (int j = 0; j < curPage.iMaxPageCount; j++)
                            {
                                curPage.cmbPageGoTo.Items.Add(j + 1);
                            }
                            curPage.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                            curPage.isSelectClick = true;
                        }

                        // The replacements run after paging and before the branch, so both the
                        // grid and the export get the replaced table.
                        dt = Method.Method.replaceNameFromGoodsPigBatchTypeCode(dt, "batchType", "id");
                        dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                        if (!cmRecv.isExport)
                        {
                            curPage.dgFind.ItemsSource = dt.DefaultView;
                        }
                        else
                        {
                            // Queued on the UI dispatcher; this handler does not rebind dgFind.
                            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, curPage.dgFind, "批次档案", null, null });
                        }
                    }
                }
            }
        }
    }
}
