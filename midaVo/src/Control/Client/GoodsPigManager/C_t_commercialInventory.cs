/*
 * Handles server replies for the commercial pig inventory page, casting the page object to
 * PageCommercialInventory and updating it from cmRecv.aryList. CheckRepeat marks duplicate-check
 * results on cells or the update button. Select either, when methodName is calcCurrentPigCount,
 * fills the edited row's stock and the difference from the counted figure, or pages and binds, or
 * exports, the list. Insert rebinds the refreshed list and resets the entry panel, and Delete
 * removes the matching row locally. An empty aryList makes each handler show msgRlt instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DataModule;
using midaVo.Method;


namespace midaVo.Control.Client.GoodsPigManager
{
    public class C_t_commercialInventory
    {
        /// <summary>
        /// One item is a repeat count, where above zero means a duplicate; two items with "batch"
        /// second carry a List&lt;int[]&gt; of failing cells; other sizes do nothing. Unlike
        /// Select, the empty case here only shows the message and leaves the operation box open.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {            
            Pages.PagesClient.GoodsPigManager.PageCommercialInventory pcci = ob as Pages.PagesClient.GoodsPigManager.PageCommercialInventory;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else if (cmRecv.aryList.Count == 1)
            {
                // int.Parse throws on a non-integer first item; "1" marks a repeat, "0" clears it.
                int iRepeat = int.Parse(cmRecv.aryList[0].ToString());
                if (iRepeat > 0)
                {
                    // None mode flags the checked cell dgCurChkCell; Edit mode sets btnUpdate.Tag
                    // to "err" and shows a duplicate-name message; Insert mode does nothing.
                    switch (pcci.OperMode)
                    {
                        case DataOperMode.None:
                            {
                                pcci.actionDicCellErr(pcci.dgCurChkCell, true, true);
                            } break;
                        case DataOperMode.Insert: break;
                        case DataOperMode.Edit:
                            {
                                pcci.btnUpdate.Tag = "err";
                                App.PageMessageBox("名称有重复！", "");
                            } break;
                        default: break;
                    }
                }
                else
                {
                    // Clearing counterpart: the cell error is removed, or btnUpdate.Tag is reset
                    // to null.
                    switch (pcci.OperMode)
                    {
                        case DataOperMode.None:
                            {
                                pcci.actionDicCellErr(pcci.dgCurChkCell, false, true);
                            } break;
                        case DataOperMode.Insert: break;
                        case DataOperMode.Edit:
                            {
                                pcci.btnUpdate.Tag = null;
                            } break;
                        default: break;
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 &&
                cmRecv.aryList[1].ToString() == "batch")
            {
                // lstIntErr keeps the list after batchSetCellErr marks the cells, and
                // exeAllCheckSuccessOper then runs with false.
                List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                pcci.lstIntErr = lstInt;
                pcci.batchSetCellErr(lstInt);
                pcci.exeAllCheckSuccessOper(false);
            }
        }
        public void Select(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageCommercialInventory pcci = ob as Pages.PagesClient.GoodsPigManager.PageCommercialInventory;
            // An empty reply also closes the operation box here.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                pcci.operMessageBox(false, "");
            }
            else
            {
                // Stock reply: the first cell of the result is written to column 5 and compared
                // against the figure already entered in column 6 of the current row.
                if (cmRecv.methodName == "calcCurrentPigCount")
                {
                    string zmzs = (cmRecv.aryList[0] as System.Data.DataTable).Rows[0][0].ToString();
                    CtrlsOper cOper = new CtrlsOper();
                    // cha starts at 0 and stays 0 if either text is not an integer, since the
                    // parse exception is swallowed; for example column 6 "120" and result "118"
                    // give 2, while an empty column 6 gives 0.
                    int cha = 0;
                    // The edited row is found from dgNew.CurrentItem.
                    int currentIndex = pcci.dgNew.Items.IndexOf(pcci.dgNew.CurrentItem);
                    string jckc = cOper.GetDataGridCellText(pcci.dgNew, currentIndex, 6);
                    cOper.SetDataGridCellText(pcci.dgNew, currentIndex, 5, zmzs);
                    try
                    {
                        cha = int.Parse(jckc) - int.Parse(zmzs);
                    }
                    catch (Exception)
                    {
                    } 
                    // The difference goes to column 7 and, with the result, into the row's
                    // liveCount and differenceCount fields, so the bound data matches the
                    // displayed cells.
                    cOper.SetDataGridCellText(pcci.dgNew, currentIndex, 7, cha.ToString());
                    ((System.Data.DataRowView)pcci.dgNew.Items[currentIndex])["liveCount"] = zmzs;
                    ((System.Data.DataRowView)pcci.dgNew.Items[currentIndex])["differenceCount"] = cha.ToString();
                }
                else
                {
                                    System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
                                    //分页
                                    if (!cmRecv.isExport)
                                    {
                                        // Page numbers are 1-based: iMaxPageCount 4 fills the jump
                                        // combo with 1 to 4, and target page 3 selects index 2.
                                        pcci.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                                        pcci.iCurrent = cmRecv.iTargetPageIndex;
                                        // The navigation bar shows only when the total exceeds
                                        // App.iRowsPerPage; the combo is rebuilt either way.
                                        if (cmRecv.iAllDataCount > App.iRowsPerPage)
                                        {
                                            pcci.NavigationBar.Visibility = System.Windows.Visibility.Visible;
                                            pcci.tbTotalPages.Text = "共 " + pcci.iMaxPageCount.ToString() + "页";
                                            pcci.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                                            pcci.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                                        }
                                        else
                                        {
                                            pcci.NavigationBar.Visibility = System.Windows.Visibility.Hidden;
                                        }
                                        pcci.cmbPageGoTo.Items.Clear();
                                        for (int i = 0; i < pcci.iMaxPageCount; i++)
                                        {
                                            pcci.cmbPageGoTo.Items.Add(i + 1);
                                        }
                                        pcci.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                                        pcci.isSelectClick = true;
                                    }
                    
                                    // Only room numbers are replaced on this page, roomNumber
                                    // keyed by id, before either binding or export.
                                    dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                    
                                    if (!cmRecv.isExport)
                                    {
                                        pcci.dgFind.ItemsSource = dt.DefaultView;
                                    }
                                    else
                                    {
                                        // BeginInvoke queues the export on the UI dispatcher, so
                                        // it runs after this handler returns.
                                        App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, pcci.dgFind, "商品猪盘点",null,null });
                                    }
                }
            }
        }
        /// <summary>
        /// On success the reply's table, with room numbers replaced, becomes the find grid source,
        /// and the page returns from the entry panel dpNew to the query panel dpSelect with btnNew
        /// relabelled.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageCommercialInventory pcci = ob as Pages.PagesClient.GoodsPigManager.PageCommercialInventory;
            // The operation box closes whatever the outcome.
            pcci.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {

                System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                pcci.dgFind.ItemsSource = dt.DefaultView;

                pcci.curDataGrid = pcci.dgFind.Name;
                pcci.dpSelect.Visibility = System.Windows.Visibility.Visible;
                pcci.dpNew.Visibility = System.Windows.Visibility.Hidden;
                pcci.btnNew.Content = "录入";
                pcci.dgNew.CanUserAddRows = true;
                // The entry grid is unbound, dtSourceNew emptied and the error list and dictionary
                // cleared, so the next entry starts with no rows or marks.
                pcci.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(pcci.dtSourceNew);
                pcci.lstIntErr = null;
                pcci.dicCellErr.Clear();
            }
        }
        public void Edit(object ob, ClassMsg cmRecv)
        {
        }
        /// <summary>
        /// Removes the first row whose id text equals the id returned, so the list updates without
        /// a new query; no match leaves the table unchanged.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            Pages.PagesClient.GoodsPigManager.PageCommercialInventory pcci = ob as Pages.PagesClient.GoodsPigManager.PageCommercialInventory;
            string strID = cmRecv.aryList[0].ToString();            
            // dgFind.ItemsSource must be a DataView; the bound grid reflects the removal from its
            // Table.
            System.Data.DataTable dt = (pcci.dgFind.ItemsSource as System.Data.DataView).Table;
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
