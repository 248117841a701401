/*
 * Handles server replies for the commercial pig death page: each public method receives the page
 * as an object plus the received ClassMsg, casts the page to PageCommercialDeath and updates its
 * grids and controls from cmRecv.aryList. An empty aryList means no data came back, and each
 * handler then shows cmRecv.msgRlt in a message box instead. CheckRepeat marks duplicate-check
 * results on cells or on the update button. Select either routes batch live-count replies to
 * getLiveCountFromBatchNo or pages and binds, or exports, the list. Insert rebinds the refreshed
 * list and resets the entry panel, and Delete drops the removed row locally.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using DataModule;
using System.Data;
using midaVo.Method;


namespace midaVo.Control.Client.GoodsPigManager
{
    public class C_t_commercialDeath
    {
        /// <summary>
        /// The reply's shape decides the case: one item is a repeat count, where above zero means a
        /// duplicate; two items with "batch" second carry a List&lt;int[]&gt; of failing cells from
        /// a batch check. Any other item count is ignored.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {            
            Pages.PagesClient.GoodsPigManager.PageCommercialDeath pcd = ob as Pages.PagesClient.GoodsPigManager.PageCommercialDeath;
            // On an empty reply the page's operation box is closed as well as the server message
            // shown.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                pcd.operMessageBox(false, "");
            }
            else if (cmRecv.aryList.Count == 1)
            {
                // int.Parse throws if the first item is not an integer string; for example "2"
                // marks a repeat and "0" clears it.
                int iRepeat = int.Parse(cmRecv.aryList[0].ToString());
                if (iRepeat > 0)
                {
                    // In None mode the cell under check, dgCurChkCell, gets its error flag set; in
                    // Edit mode the mark goes on btnUpdate.Tag as "err" and a duplicate-name
                    // message shows; Insert mode takes no action.
                    switch (pcd.OperMode)
                    {
                        case DataOperMode.None:
                            {
                                pcd.actionDicCellErr(pcd.dgCurChkCell, true, true);
                            } break;
                        case DataOperMode.Insert: break;
                        case DataOperMode.Edit:
                            {
                                pcd.btnUpdate.Tag = "err";
                                App.PageMessageBox("名称有重复！", "");
                            } break;
                        default: break;
                    }
                }
                else
                {
                    // Clearing counterpart of the switch above: the cell error is removed, or
                    // btnUpdate.Tag is reset to null.
                    switch (pcd.OperMode)
                    {
                        case DataOperMode.None:
                            {
                                pcd.actionDicCellErr(pcd.dgCurChkCell, false, true);
                            } break;
                        case DataOperMode.Insert: break;
                        case DataOperMode.Edit:
                            {
                                pcd.btnUpdate.Tag = null;
                            } break;
                        default: break;
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 &&
                cmRecv.aryList[1].ToString() == "batch")
            {
                // The list is kept in lstIntErr as well as used to mark the cells, and
                // exeAllCheckSuccessOper is then called with false.
                List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                pcd.lstIntErr = lstInt;
                pcd.batchSetCellErr(lstInt);
                pcd.exeAllCheckSuccessOper(false);
            }
        }
        /// <summary>
        /// Puts the batch's current stock into the row being edited in dgNew: pigCount from the
        /// first result row goes both into the displayed cell at column 7 and into the row's
        /// liveCount field, so the view and the bound DataRowView agree. With no result rows a
        /// message shows and the grid is left unchanged.
        /// </summary>
        public void getLiveCountFromBatchNo(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageCommercialDeath pcd = ob as Pages.PagesClient.GoodsPigManager.PageCommercialDeath;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            if (dt.Rows.Count == 0)
            {
                App.PageMessageBox("未获取到该批次的当前存栏！", "");
                return;
            }
            CtrlsOper cOper = new CtrlsOper();
            // The row comes from App.getDataGridCurItemIndex, and the cast on Items[currentIndex]
            // requires that item to be a DataRowView.
            int currentIndex = App.getDataGridCurItemIndex(pcd.dgNew);
            cOper.SetDataGridCellText(pcd.dgNew, currentIndex, 7, dt.Rows[0]["pigCount"].ToString());
            ((DataRowView)pcd.dgNew.Items[currentIndex])["liveCount"] = dt.Rows[0]["pigCount"].ToString();
        }
        public void Select(object ob, ClassMsg cmRecv)
        {            
            Pages.PagesClient.GoodsPigManager.PageCommercialDeath pcd = ob as Pages.PagesClient.GoodsPigManager.PageCommercialDeath;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // Live-count lookups arrive through this same Select reply, so they are told apart
                // by methodName and handled before any paging or binding.
                if (cmRecv.methodName == "getLiveCountFromBatchNo")
                {
                    getLiveCountFromBatchNo(ob, cmRecv);
                    return;
                }
                System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
                //分页
                if (!cmRecv.isExport)
                {
                    // Page numbers are 1-based: iMaxPageCount 3 fills the jump combo with 1, 2 and
                    // 3, and target page 2 selects index 1.
                    pcd.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    pcd.iCurrent = cmRecv.iTargetPageIndex;
                    // The navigation bar shows only when the total row count exceeds
                    // App.iRowsPerPage; otherwise it is hidden, but the combo is still rebuilt.
                    if (cmRecv.iAllDataCount > App.iRowsPerPage)
                    {
                        pcd.NavigationBar.Visibility = System.Windows.Visibility.Visible;
                        pcd.tbTotalPages.Text = "共 " + pcd.iMaxPageCount.ToString() + "页";
                        pcd.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                        pcd.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                    }
                    else
                    {
                        pcd.NavigationBar.Visibility = System.Windows.Visibility.Hidden;
                    }
                    pcd.cmbPageGoTo.Items.Clear();
                    for (int i = 0; i < pcd.iMaxPageCount; i++)
                    {
                        pcd.cmbPageGoTo.Items.Add(i + 1);
                    }
                    pcd.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    pcd.isSelectClick = true;
                }

                // Codes are replaced with display values before the split below, deathType through
                // the named lookup and roomNumber keyed by id, so the grid and the export see the
                // same text.
                dt = Method.Method.replaceType(dt, "deathType", "商品猪死亡类型", "");
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                
                if (!cmRecv.isExport)
                {
                    pcd.dgFind.ItemsSource = dt.DefaultView;
                }
                else
                {
                    // BeginInvoke queues the export on the UI dispatcher, so it runs after this
                    // handler returns; the table goes with dgFind and a title string.
                    App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, pcd.dgFind, "商品猪死淘",null,null });
                }
            }
        }
        /// <summary>
        /// On success the reply's table, with the same replacements as Select, becomes the find
        /// grid's source, and the page switches from the entry panel dpNew back to the query panel
        /// dpSelect with btnNew relabelled.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageCommercialDeath pcd = ob as Pages.PagesClient.GoodsPigManager.PageCommercialDeath;
            // The operation box closes whether or not the insert succeeded.
            pcd.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {

                System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
                dt = Method.Method.replaceType(dt, "deathType", "商品猪死亡类型", "");
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                pcd.dgFind.ItemsSource = dt.DefaultView;

                pcd.curDataGrid = pcd.dgFind.Name;
                pcd.dpSelect.Visibility = System.Windows.Visibility.Visible;
                pcd.dpNew.Visibility = System.Windows.Visibility.Hidden;
                pcd.btnNew.Content = "录入";
                pcd.dgNew.CanUserAddRows = true;
                // The entry grid is unbound, dtSourceNew emptied and lstIntErr and dicCellErr
                // reset, so no rows or cell errors from the finished entry carry into the next
                // one.
                pcd.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(pcd.dtSourceNew);
                pcd.lstIntErr = null;
                pcd.dicCellErr.Clear();
            }
        }
        public void Edit(object ob, ClassMsg cmRecv)
        {
        }
        /// <summary>
        /// Removes locally the first row whose id text equals the id returned by the server, so the
        /// list updates without a new query; if no row matches, the table is unchanged.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            Pages.PagesClient.GoodsPigManager.PageCommercialDeath pcd = ob as Pages.PagesClient.GoodsPigManager.PageCommercialDeath;
            string strID = cmRecv.aryList[0].ToString();            
            // dgFind.ItemsSource must be a DataView here; removing a row from its Table is
            // reflected in the bound grid.
            System.Data.DataTable dt = (pcd.dgFind.ItemsSource as System.Data.DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() == strID)
                {
                    dt.Rows.RemoveAt(i);
                    break;
                }
            }
        }


    }
}
