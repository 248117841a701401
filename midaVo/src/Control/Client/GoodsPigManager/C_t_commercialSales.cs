/*
 * Handles server replies for the commercial pig sales page, casting the page object to
 * PageCommercialSales and updating it from cmRecv.aryList. CheckRepeat marks duplicate-check
 * results on cells or the update button. Select routes getLiveCountFromBatchNo replies to fill a
 * row's stock, and otherwise pages and binds, or exports, the list with room numbers replaced.
 * Insert rebinds the refreshed list and resets the entry panel, Delete removes the row locally,
 * and an empty aryList makes each handler show msgRlt instead.
 */
using System.Collections.Generic;
using DataModule;
using midaVo.Method;


namespace midaVo.Control.Client.GoodsPigManager
{
    public class C_t_commercialSales
    {
        /// <summary>
        /// One item is a repeat count, where above zero means a duplicate; two items with "batch"
        /// second carry a List&lt;int[]&gt; of failing cells; other sizes are ignored.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {            
            Pages.PagesClient.GoodsPigManager.PageCommercialSales pcs = ob as Pages.PagesClient.GoodsPigManager.PageCommercialSales;
            // On an empty reply the operation box is closed as well as the message shown.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                pcs.operMessageBox(false, "");
            }
            else if (cmRecv.aryList.Count == 1)
            {
                // int.Parse throws on a non-integer first item; "2" marks a repeat, "0" clears it.
                int iRepeat = int.Parse(cmRecv.aryList[0].ToString());
                if (iRepeat > 0)
                {
                    // None mode flags the checked cell dgCurChkCell; Edit mode sets btnUpdate.Tag
                    // to "err" and shows a duplicate-name message; Insert mode does nothing.
                    switch (pcs.OperMode)
                    {
                        case DataOperMode.None:
                            {
                                pcs.actionDicCellErr(pcs.dgCurChkCell, true, true);
                            } break;
                        case DataOperMode.Insert: break;
                        case DataOperMode.Edit:
                            {
                                pcs.btnUpdate.Tag = "err";
                                App.PageMessageBox("名称有重复！", "");
                            } break;
                        default: break;
                    }
                }
                else
                {
                    // Clearing counterpart: the cell error is removed, or btnUpdate.Tag is reset
                    // to null.
                    switch (pcs.OperMode)
                    {
                        case DataOperMode.None:
                            {
                                pcs.actionDicCellErr(pcs.dgCurChkCell, false, true);
                            } break;
                        case DataOperMode.Insert: break;
                        case DataOperMode.Edit:
                            {
                                pcs.btnUpdate.Tag = null;
                            } break;
                        default: break;
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 &&
                cmRecv.aryList[1].ToString() == "batch")
            {
                // The list is kept in lstIntErr, the cells are marked, and exeAllCheckSuccessOper
                // is called with false.
                List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                pcs.lstIntErr = lstInt;
                pcs.batchSetCellErr(lstInt);
                pcs.exeAllCheckSuccessOper(false);
            }
        }
        /// <summary>
        /// Writes the batch's current stock, pigCount from the first result row, into column 6 of
        /// the edited dgNew row and into its liveCount field so display and bound data agree. With
        /// no result rows a message shows and the grid is left unchanged.
        /// </summary>
        public void getLiveCountFromBatchNo(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageCommercialSales pcs = ob as Pages.PagesClient.GoodsPigManager.PageCommercialSales;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            if (dt.Rows.Count == 0)
            {
                App.PageMessageBox("未获取到该批次的当前存栏！", "");
                return;
            }
            CtrlsOper cOper = new CtrlsOper();
            // The row comes from App.getDataGridCurItemIndex, and the cast requires
            // Items[currentIndex] to be a DataRowView.
            int currentIndex = App.getDataGridCurItemIndex(pcs.dgNew);
            cOper.SetDataGridCellText(pcs.dgNew, currentIndex, 6, dt.Rows[0]["pigCount"].ToString());
            ((System.Data.DataRowView)pcs.dgNew.Items[currentIndex])["liveCount"] = dt.Rows[0]["pigCount"].ToString();
        }
        public void Select(object ob, ClassMsg cmRecv)
        {            
            Pages.PagesClient.GoodsPigManager.PageCommercialSales pcs = ob as Pages.PagesClient.GoodsPigManager.PageCommercialSales;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // Live-count lookups share this Select reply, so methodName separates them before
                // any paging or binding.
                if (cmRecv.methodName == "getLiveCountFromBatchNo")
                {
                    getLiveCountFromBatchNo(ob, cmRecv);
                    return;
                }
                System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;                
                //分页
                if (!cmRecv.isExport)
                {
                    // Page numbers are 1-based: iMaxPageCount 3 fills the jump combo with 1 to 3,
                    // and target page 1 selects index 0.
                    pcs.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    pcs.iCurrent = cmRecv.iTargetPageIndex;
                    // The navigation bar shows only when the total exceeds App.iRowsPerPage; the
                    // combo is rebuilt either way.
                    if (cmRecv.iAllDataCount > App.iRowsPerPage)
                    {
                        pcs.NavigationBar.Visibility = System.Windows.Visibility.Visible;
                        pcs.tbTotalPages.Text = "共 " + pcs.iMaxPageCount.ToString() + "页";
                        pcs.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                        pcs.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                    }
                    else
                    {
                        pcs.NavigationBar.Visibility = System.Windows.Visibility.Hidden;
                    }
                    pcs.cmbPageGoTo.Items.Clear();
                    for (int i = 0; i < pcs.iMaxPageCount; i++)
                    {
                        pcs.cmbPageGoTo.Items.Add(i + 1);
                    }
                    pcs.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    pcs.isSelectClick = true;
                }

                // Only room numbers are replaced here, roomNumber keyed by id, before binding or
                // export.
                dt =Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                
                if (!cmRecv.isExport)
                {
                    pcs.dgFind.ItemsSource = dt.DefaultView;
                }
                else
                {
                    // BeginInvoke queues the export on the UI dispatcher, so it runs after this
                    // handler returns.
                    App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, pcs.dgFind, "商品猪销售",null ,null });
                }
            }
        }
        /// <summary>
        /// On success the reply's table, with room numbers replaced, becomes the find grid source,
        /// and the page returns from dpNew to dpSelect with btnNew relabelled.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageCommercialSales pcs = ob as Pages.PagesClient.GoodsPigManager.PageCommercialSales;
            // The operation box closes whatever the outcome.
            pcs.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                
                System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
                
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                
                pcs.dgFind.ItemsSource = dt.DefaultView;

                pcs.curDataGrid = pcs.dgFind.Name;
                pcs.dpSelect.Visibility = System.Windows.Visibility.Visible;
                pcs.dpNew.Visibility = System.Windows.Visibility.Hidden;
                pcs.btnNew.Content = "录入";
                pcs.dgNew.CanUserAddRows = true;
                // The entry grid is unbound, dtSourceNew emptied and the error list and dictionary
                // cleared, so the next entry starts clean of rows and marks.
                pcs.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(pcs.dtSourceNew);
                pcs.lstIntErr = null;
                pcs.dicCellErr.Clear();
            }
        }
        public void Edit(object ob, ClassMsg cmRecv)
        {
        }
        /// <summary>
        /// Removes the first row whose id text equals the id returned; no match leaves the table
        /// unchanged.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            Pages.PagesClient.GoodsPigManager.PageCommercialSales pcs = ob as Pages.PagesClient.GoodsPigManager.PageCommercialSales;
            string strID = cmRecv.aryList[0].ToString();            
            // dgFind.ItemsSource must be a DataView; the bound grid reflects the removal from its
            // Table.
            System.Data.DataTable dt = (pcs.dgFind.ItemsSource as System.Data.DataView).Table;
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
