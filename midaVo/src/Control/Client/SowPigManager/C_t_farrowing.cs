/*
 * Turns server replies for the farrowing page into UI changes: each public method takes the page
 * as an object and a ClassMsg reply, and reads its methodName, msgRlt, aryList and paging fields.
 * Select does the most work. It checks a sow's ear code and room, then loads open batches into the
 * entry grid's batch combo. It also checks event-date order, and either fills the paged result
 * grid or queues an export. Insert, Edit and Delete keep the DataTable behind dgFind in step with
 * what the server saved, so Edit and Delete need an earlier Select or Insert to have bound dgFind
 * to a DataView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using midaVo.Method;
using midaVo.Pages.PagesClient.SowPigManager;
using DataModule;
namespace midaVo.Control.Client.SowPigManager
{
    /// <summary>
    /// Holds no fields; each handler works only on the page passed in and on App-wide state such as
    /// App.dt_t_batchHistory and App.mainWin.
    /// </summary>
    public class C_t_farrowing
    {

        #region 检查重复数据
        /// <summary>
        /// Handles the reply to a duplicate-batch check: only a checkBatch reply is looked at, and
        /// its msgRlt is shown only when non-empty, so an empty string shows the user nothing.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            PageFarrowing pageFarrowing = ob as PageFarrowing;
            // Runs before the methodName test, so operMessageBox(false, "") is called for any
            // reply, including ones this method otherwise ignores.
            pageFarrowing.operMessageBox(false, "");
            if (cmRecv.methodName == "checkBatch")
            {
                string message = cmRecv.msgRlt;
                if (message == "")
                {
                }
                else
                {
                    App.PageMessageBox(message, "");
                }
            }
        }
        #endregion
        #region 查询
        public void Select(object ob, ClassMsg cmRecv)
        {
            // No result set came back, so msgRlt is shown and none of the methodName branches run.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // Every branch below reads only the first table in aryList.
                DataTable dt = cmRecv.aryList[0] as DataTable;
                PageFarrowing pageFarrowing = ob as PageFarrowing;
                // The sow checks run in a fixed order, and each failure shows its own message and
                // returns: not found, mark "0" (dead or culled), a status other than 妊娠
                // (pregnant), then a room whose yard type is not "cz". Only a sow passing all four
                // gets its batch list and yard name loaded.
                if (cmRecv.methodName == "checkEarCode")
                {
                    if (dt.Rows.Count == 0)
                    {
                        App.PageMessageBox("系统不存在此母猪耳号", "");
                        return;
                    }
                    else
                    {
                        if (dt.Rows[0]["mark"].ToString() == "0")
                        {
                            App.PageMessageBox("此耳号的母猪已死亡或淘汰", "");
                            return;
                        }
                        else if (dt.Rows[0]["pigStatus"].ToString() != "妊娠")
                        {
                            App.PageMessageBox("只有妊娠阶段的母猪才能产仔", "");
                            return;
                        }
                        else//正常查找到母猪
                        {
                            #region 校验产仔舍并加载批次
                            // The room number from the sow row is used three ways: to find the
                            // yard type here, to filter batches and to look up the yard name
                            // below.
                            string roomNumber = dt.Rows[0]["roomNumber"].ToString();
                            string yardType = Method.Method.getYardTypeFromRoomNumber(roomNumber);
                            if (yardType != "cz")
                            {
                                App.PageMessageBox("母猪必须在产仔舍才能产仔", "");
                                return;
                            }
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            try
                            {
                                // Picks unsettled (未结算) batches of type "zz" in the sow's room,
                                // ordered by createTime parsed with DateTime.Parse. Because value
                                // and name both hold batchNo, Distinct folds repeated batch
                                // numbers into one entry, so ToDictionary never meets a duplicate
                                // key: rows B1, B1, B2 give {B1: B1, B2: B2}. A createTime that
                                // fails to parse throws into the catch, leaving dic empty.
                                var c0 = (from c in App.dt_t_batchHistory.AsEnumerable().OrderBy(s => DateTime.Parse(s.Field<string>("createTime")))
                                          where c.Field<string>("status") == "未结算"
                                          && c.Field<string>("roomNumber") == roomNumber
                                          && c.Field<string>("batchType") == "zz"
                                          select new
                                          {
                                              value = c.Field<string>("batchNo"),
                                              name = c.Field<string>("batchNo"),
                                          }).Distinct();
                                dic = c0.ToDictionary(k => k.value, v => v.name);
                            }
                            catch (Exception ex)
                            {
                            }
                            try
                            {
                                // Column 12 of the current entry row is cleared and then given the
                                // yard name for the room; an exception here is caught, so the
                                // batch combo below is still reset.
                                CtrlsOper co = new CtrlsOper();
                                co.SetDataGridCellText(pageFarrowing.dgNew, App.getDataGridCurItemIndex(pageFarrowing.dgNew), 12, "");
                                co.SetDataGridCellText(pageFarrowing.dgNew, App.getDataGridCurItemIndex(pageFarrowing.dgNew), 12, Method.Method.getYardNameFromRoomNumber(roomNumber));
                            }
                            catch (Exception ex)
                            {
                            }
                            // Replaces the batchNo combo's items with the batches found; when
                            // nothing matched or the query threw, the combo gets an empty list.
                            pageFarrowing.dgNew.resetComboxItemSource("batchNo", dic, -1);
                            #endregion
                        }
                    }
                }
                else if (cmRecv.methodName == "checkDateByEarCode")
                {
                    // The current cell of dgNew is handed to dataStateWindow.dgcCur before the
                    // result is read, whether or not the date passes.
                    DataGridCell dgc = new CtrlsOper().GetDataGridCellFromCurrentCellInfo(pageFarrowing.dgNew);
                    App.mainWin.dataStateWindow.dgcCur = dgc;
                    // An empty reply means the new event date is earlier than the sow's previous
                    // event, so the message is shown and nothing else changes.
                    if (dt.Rows.Count == 0)
                    {
                        App.PageMessageBox("日期不对，此母猪本次事件日期不能在上次事件日期之前", "");
                        return;
                    }
                    else
                    {

                    }
                }
                // This is a separate if, not an else-if, but methodName holds one value, so at
                // most one of these branches runs for a reply.
                if (cmRecv.methodName == "findListByCondition")
                {
                    // Paging widgets are only touched for on-screen queries; an export reply
                    // leaves the current page state as it was.
                    if (!cmRecv.isExport)
                    {
                        pageFarrowing.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                        pageFarrowing.iCurrent = cmRecv.iTargetPageIndex;
                        // The navigation bar shows only when the total exceeds one page: with
                        // iRowsPerPage at 20, 21 rows show it and 20 rows hide it.
                        if (cmRecv.iAllDataCount > App.iRowsPerPage)
                        {
                            pageFarrowing.NavigationBar.Visibility = Visibility.Visible;
                            pageFarrowing.tbTotalPages.Text = "共 " + pageFarrowing.iMaxPageCount.ToString() + "页";
                            pageFarrowing.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                            pageFarrowing.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                        }
                        else
                        {
                            pageFarrowing.NavigationBar.Visibility = Visibility.Collapsed;
                        }
                        // The jump combo is refilled with page numbers 1 to iMaxPageCount;
                        // SelectedIndex is the target page minus one because the list is
                        // zero-based, so page 3 selects index 2.
                        pageFarrowing.cmbPageGoTo.Items.Clear();
                        for (int i = 0; i < pageFarrowing.iMaxPageCount; i++)
                        {
                            pageFarrowing.cmbPageGoTo.Items.Add(i + 1);
                        }
                        pageFarrowing.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                        pageFarrowing.isSelectClick = true;
                    }
                    // Room numbers are rewritten for both the display and the export path, so
                    // exported rows match what the grid shows.
                    dt = Method.Method.replaceYardRoomNumber(dt,"roomNumber","id");
                    if (!cmRecv.isExport)
                    {
                        pageFarrowing.dgFind.ItemsSource = dt.DefaultView;
                        CtrlsOper co = new CtrlsOper();
                        // After binding, each row is scanned for the column headed 妊娠天数 (days
                        // pregnant). Its text is read from a TextBlock or TextBox, and the cell
                        // turns red when the number is outside 107 to 120 inclusive: 106 and 121
                        // are red, while 107 and 120 are not. Empty or non-numeric text makes
                        // int.Parse throw into the catch and leaves the cell as is. The break
                        // stops scanning a row's columns once the header is found.
                        for (int i = 0; i < pageFarrowing.dgFind.Items.Count; i++)
                        {
                            for (int j = 0; j < pageFarrowing.dgFind.Columns.Count; j++)
                            {
                                string header = pageFarrowing.dgFind.Columns[j].Header.ToString();
                                if (header == "妊娠天数")
                                {
                                    DataGridCell dgc = co.GetDataGridCell(pageFarrowing.dgFind, i, j);
                                    string value = "";
                                    if (dgc.Content is TextBlock)
                                    {
                                        value = (dgc.Content as TextBlock).Text;
                                    }
                                    else if (dgc.Content is TextBox)
                                    {
                                        value = (dgc.Content as TextBox).Text;
                                    }
                                    try
                                    {
                                        int day = int.Parse(value);
                                        if (day < 107 || day > 120)
                                        {
                                            dgc.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0000"));
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    break;
                                }
                            }
                        }

                    }
                    else
                    {
                        // For exports, the table, the dgFind grid and the title 产仔记录 (farrowing
                        // records) are queued on the UI dispatcher for
                        // App.mothedNPOIExportDataGrid instead of being bound.
                        App.Current.Dispatcher.BeginInvoke(
                     App.mothedNPOIExportDataGrid, new object[] { dt, pageFarrowing.dgFind, "产仔记录", null, null });
                    }
                }
            }
        }
        #endregion 查询
        #region 保存新录入的数据
        /// <summary>
        /// After a save, shows the rows the server returned in dgFind and switches the page from
        /// the entry panel back to the search panel. It also restores the button text 录入 and
        /// empties both the entry grid and its backing table dtSourceNew, so the next entry starts
        /// blank.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageFarrowing pageFarrowing = ob as PageFarrowing;
            pageFarrowing.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                //如果返回零结果集
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                #region  
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber","id");
                pageFarrowing.dgFind.ItemsSource = dt.DefaultView;
                #endregion
                pageFarrowing.curDataGrid = "dgFind";
                pageFarrowing.dpSelect.Visibility = Visibility.Visible;
                pageFarrowing.dpNew.Visibility = Visibility.Hidden;
                pageFarrowing.btnNew.Content = "录入";
                pageFarrowing.dgNew.CanUserAddRows = true;
                pageFarrowing.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(pageFarrowing.dtSourceNew);
            }
        }
        #endregion
        #region 编辑数据
        /// <summary>
        /// Puts the server's updated row in place of the matching row in dgFind's table, matched by
        /// the id of the first returned row; if no id matches, the table is left unchanged, but the
        /// grid is still rebound and finishEdit is still called.
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                //如果返回零结果集
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                PageFarrowing pageFarrowing = ob as PageFarrowing;
                DataTable dtFind = cmRecv.aryList[0] as DataTable;
                DataTable dtView = ((pageFarrowing.dgFind.ItemsSource as System.Data.DataView).Table) as DataTable;
                for (int i = 0; i < dtView.Rows.Count; i++)
                {
                    if (dtView.Rows[i]["id"].ToString() == dtFind.Rows[0]["id"].ToString())
                    {
                        #region 补齐行号列
                        // The displayed table may carry an extra rowNum column that the server row
                        // lacks; it is added at position 0 and filled with the old row number so
                        // the two tables line up column by column.
                        if (dtView.Columns.IndexOf("rowNum") != -1)
                        {
                            dtFind.Columns.Add("rowNum").SetOrdinal(0);
                            dtFind.Rows[0]["rowNum"] = dtView.Rows[i]["rowNum"].ToString();
                        }
                        #endregion
                        // ItemArray is copied by position, so dtFind's columns must be in the same
                        // order as dtView's: a view of [rowNum, id, ...] needs dtFind reshaped
                        // from [id, ...] to [rowNum, id, ...] first.
                        dtView.Rows[i].ItemArray = dtFind.Rows[0].ItemArray;
                        break;
                    }
                }
                pageFarrowing.dgFind.ItemsSource = dtView.DefaultView;//不加改这个界面数据不会刷新
                pageFarrowing.finishEdit();
            }
        }
        #endregion
        #region 删除数据
        /// <summary>
        /// aryList[0] holds the id of the deleted record, and only the first row with that id is
        /// removed from dgFind's table; an empty reply changes nothing and shows no message.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                //如果返回零结果集
            }
            else
            {
                PageFarrowing pageFarrowing = ob as PageFarrowing;
                String id = cmRecv.aryList[0].ToString();
                DataTable dtView = ((pageFarrowing.dgFind.ItemsSource as System.Data.DataView).Table) as DataTable;
                for (int i = 0; i < dtView.Rows.Count; i++)
                {
                    if (dtView.Rows[i]["id"].ToString() == id)
                    {
                        dtView.Rows.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
