/*
 * Handles server replies for the commercial pig move page, casting the page object to
 * PageCommercialMove. Select serves three replies by methodName: fn_calculate_feedDaysAndAgeDays
 * fills age and feed days in the edited row and may then run a callback stored in App.callbackObj;
 * calcCurrentPigCount fills the stock and drops that callback; anything else is list data, paged
 * and bound or exported after move type and both room columns are replaced. CheckRepeat marks
 * duplicate results, Insert rebinds the list and resets the entry panel, and Delete removes the
 * row locally. An empty aryList makes each handler show msgRlt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DataModule;
using System.Data;
using midaVo.Method;


namespace midaVo.Control.Client.GoodsPigManager
{
    public class C_t_commercialMove
    {
        /// <summary>
        /// One item is a repeat count, where above zero means a duplicate; two items with "batch"
        /// second carry a List&lt;int[]&gt; of failing cells; any other size is ignored.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {            
            Pages.PagesClient.GoodsPigManager.PageCommercialMove pcm = ob as Pages.PagesClient.GoodsPigManager.PageCommercialMove;
            // On an empty reply the operation box is closed as well as the message shown.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                pcm.operMessageBox(false, "");
            }
            else if (cmRecv.aryList.Count == 1)
            {
                // int.Parse throws on a non-integer first item; "3" marks a repeat, "0" clears it.
                int iRepeat = int.Parse(cmRecv.aryList[0].ToString());
                if (iRepeat > 0)
                {
                    // None mode flags the checked cell dgCurChkCell; Edit mode sets btnUpdate.Tag
                    // to "err" and shows a duplicate-name message; Insert mode does nothing.
                    switch (pcm.OperMode)
                    {
                        case DataOperMode.None:
                            {
                                pcm.actionDicCellErr(pcm.dgCurChkCell, true, true);
                            } break;
                        case DataOperMode.Insert: break;
                        case DataOperMode.Edit:
                            {
                                pcm.btnUpdate.Tag = "err";
                                App.PageMessageBox("名称有重复！", "");
                            } break;
                        default: break;
                    }
                }
                else
                {
                    // Clearing counterpart: the cell error is removed, or btnUpdate.Tag is reset
                    // to null.
                    switch (pcm.OperMode)
                    {
                        case DataOperMode.None:
                            {
                                pcm.actionDicCellErr(pcm.dgCurChkCell, false, true);
                            } break;
                        case DataOperMode.Insert: break;
                        case DataOperMode.Edit:
                            {
                                pcm.btnUpdate.Tag = null;
                            } break;
                        default: break;
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 &&
                cmRecv.aryList[1].ToString() == "batch")
            {
                // The list is stored in lstIntErr, the cells are marked, and
                // exeAllCheckSuccessOper is called with false.
                List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                pcm.lstIntErr = lstInt;
                pcm.batchSetCellErr(lstInt);
                pcm.exeAllCheckSuccessOper(false);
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
                // The page is cast only once the reply is known to carry data.
                Pages.PagesClient.GoodsPigManager.PageCommercialMove pcm = ob as Pages.PagesClient.GoodsPigManager.PageCommercialMove;
                if (cmRecv.methodName == "fn_calculate_feedDaysAndAgeDays")
                {
                    // Days reply: the first row's ageDays and feedDays go to columns 9 and 10 of
                    // the current dgNew row and into the row's same-named fields, keeping the
                    // display and the bound data in step.
                    System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
                    CtrlsOper cOper = new CtrlsOper();
                    int currentIndex = pcm.dgNew.Items.IndexOf(pcm.dgNew.CurrentItem);
                    string ageDays = dt.Rows[0]["ageDays"].ToString();
                    string feedDays = dt.Rows[0]["feedDays"].ToString();
                    //新增商品猪转舍 转入方饲养天数及月龄计算
                    cOper.SetDataGridCellText(pcm.dgNew, currentIndex, 9, ageDays);
                    cOper.SetDataGridCellText(pcm.dgNew, currentIndex, 10, feedDays);
                    ((DataRowView)pcm.dgNew.Items[currentIndex])["ageDays"] = ageDays;
                    ((DataRowView)pcm.dgNew.Items[currentIndex])["feedDays"] = feedDays;
                    // The stored callback is invoked with its saved target and parameters whenever
                    // targetRecvedDoAction differs from the empty string, null included; the
                    // return below keeps this reply from being treated as list data.
                    if(cmRecv.targetRecvedDoAction != ""){
                        App.callbackObj.methodObj.Invoke(App.callbackObj.classObj, App.callbackObj.parameterObj);
                    }
                    return;
                }
                if (cmRecv.methodName == "calcCurrentPigCount")
                {
                    // Stock reply: the first cell of the first row goes to column 6 and to the
                    // row's liveCount field.
                    string jckc = (cmRecv.aryList[0] as System.Data.DataTable).Rows[0][0].ToString();
                    CtrlsOper cOper = new CtrlsOper();
                    int currentIndex = pcm.dgNew.Items.IndexOf(pcm.dgNew.CurrentItem);
                    cOper.SetDataGridCellText(pcm.dgNew, currentIndex, 6, jckc);
                    ((DataRowView)pcm.dgNew.Items[currentIndex])["liveCount"] = jckc;
                    // The stored callback is dropped once the stock is filled; the days branch
                    // above is the only place in this class that invokes it.
                    App.callbackObj = null;
                }
                else
                {
                                    System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
                                    //分页
                                    if (!cmRecv.isExport)
                                    {
                                        // Page numbers are 1-based: iMaxPageCount 5 fills the jump
                                        // combo with 1 to 5, and target page 4 selects index 3.
                                        pcm.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                                        pcm.iCurrent = cmRecv.iTargetPageIndex;
                                        // The navigation bar shows only when the total exceeds
                                        // App.iRowsPerPage; the combo is rebuilt either way.
                                        if (cmRecv.iAllDataCount > App.iRowsPerPage)
                                        {
                                            pcm.NavigationBar.Visibility = System.Windows.Visibility.Visible;
                                            pcm.tbTotalPages.Text = "共 " + pcm.iMaxPageCount.ToString() + "页";
                                            pcm.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                                            pcm.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                                        }
                                        else
                                        {
                                            pcm.NavigationBar.Visibility = System.Windows.Visibility.Hidden;
                                        }
                                        pcm.cmbPageGoTo.Items.Clear();
                                        for (int i = 0; i < pcm.iMaxPageCount; i++)
                                        {
                                            pcm.cmbPageGoTo.Items.Add(i + 1);
                                        }
                                        pcm.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                                        pcm.isSelectClick = true;
                                    }
                    
                                    // Move type codes and both room columns, inRoomNumber and
                                    // outRoomNumber each keyed by id, are replaced before the
                                    // split below, so the grid and the export see the same text.
                                    dt = Method.Method.replaceMoveType(dt, "moveType");
                    
                                    dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
                    
                                    dt = Method.Method.replaceYardRoomNumber(dt, "outRoomNumber", "id");
                    
                    
                                    if (!cmRecv.isExport)
                                    {
                                        pcm.dgFind.ItemsSource = dt.DefaultView;
                                    }
                                    else
                                    {
                                        // BeginInvoke queues the export on the UI dispatcher, so
                                        // it runs after this handler returns.
                                        App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, pcm.dgFind, "商品猪转舍",null,null});
                                    }
                }
            }
        }
        /// <summary>
        /// On success the reply's table gets the same three replacements as the list path, becomes
        /// the find grid source, and the page returns from the entry panel dpNew to the query panel
        /// dpSelect with btnNew relabelled.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.GoodsPigManager.PageCommercialMove pcm = ob as Pages.PagesClient.GoodsPigManager.PageCommercialMove;
            // The operation box closes whatever the outcome.
            pcm.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {

                System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
                dt = Method.Method.replaceMoveType(dt, "moveType");
                dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "outRoomNumber", "id");
                pcm.dgFind.ItemsSource = dt.DefaultView;

                pcm.curDataGrid = pcm.dgFind.Name;
                pcm.dpSelect.Visibility = System.Windows.Visibility.Visible;
                pcm.dpNew.Visibility = System.Windows.Visibility.Hidden;
                pcm.btnNew.Content = "录入";
                pcm.dgNew.CanUserAddRows = true;
                // The entry grid is unbound, dtSourceNew emptied and the error list and dictionary
                // cleared, so no rows or cell marks carry into the next entry.
                pcm.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(pcm.dtSourceNew);
                pcm.lstIntErr = null;
                pcm.dicCellErr.Clear();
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
            Pages.PagesClient.GoodsPigManager.PageCommercialMove pcm = ob as Pages.PagesClient.GoodsPigManager.PageCommercialMove;
            string strID = cmRecv.aryList[0].ToString();            
            // dgFind.ItemsSource must be a DataView; the bound grid reflects the removal from its
            // Table.
            System.Data.DataTable dt = (pcm.dgFind.ItemsSource as System.Data.DataView).Table;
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
