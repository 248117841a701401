/*
 * Applies server replies for the boar departure page (PageBoarDeparture) to that page. CheckRepeat
 * also receives two ear code checks, told apart by cmRecv.methodName, besides the generic
 * duplicate check. Select and Insert translate the cause, stage, type and room columns of the
 * returned table before binding it to dgFind or exporting it. Edit and Delete work on the table
 * already bound to dgFind, so a list must have been bound first. Where aryList is empty, msgRlt is
 * shown instead, except in the two ear code handlers, which use their own reply shapes.
 */
using DataModule;
using midaVo.Pages.PagesClient.BoarPigManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace midaVo.Control.Client.BoarPigManager
{
    public class C_t_departure
    {
        /// <summary>
        /// Shows a non-empty msgRlt in the page's own message box, with true as the first argument.
        /// An empty msgRlt changes nothing, and aryList is not read.
        /// </summary>
        private void checkEarCode(Object ob, ClassMsg cmRecv)
        {
            PageBoarDeparture pbp = ob as PageBoarDeparture;
            if (cmRecv.msgRlt != "")
            {
                pbp.operMessageBox(true, cmRecv.msgRlt);
            }
        }

        /// <summary>
        /// A string in aryList[0] is a message and is shown as is. Otherwise aryList[0] is a table
        /// whose first row's roomNumber is written into the entry grid, on the row holding the
        /// checked cell.
        /// </summary>
        private void checkEarCodeForSingle(Object ob, ClassMsg cmRecv)
        {
            PageBoarDeparture pbp = ob as PageBoarDeparture;
            if (cmRecv.aryList[0] is String)
            {
                App.PageMessageBox(cmRecv.aryList[0].ToString(), "");
                return;
            }
            //修改单项工作的焦点公猪舍在dgnew里的位置
            int rowIndex = pbp.dgNew.Items.IndexOf(new Method.CtrlsOper().GetParentObject<System.Windows.Controls.DataGridRow>(pbp.dgCurChkCell).Item);
            new Method.CtrlsOper().SetDataGridCellText(pbp.dgNew, rowIndex, 7, (cmRecv.aryList[0] as DataTable).Rows[0]["roomNumber"].ToString());
        }

        /// <summary>
        /// Dispatches on methodName. "checkEarCode" and "checkEarCodeForSingle" go to their
        /// handlers. Any other name gets the generic handling: a one-item count above zero flags a
        /// duplicate, and a two-item reply tagged "batch" carries the failing cell positions.
        /// </summary>
        public void CheckRepeat(Object ob, ClassMsg cmRecv)
        {
            string methodName = cmRecv.methodName;
            if (methodName == "checkEarCode")
            {
                checkEarCode(ob, cmRecv);
            }
            else if (methodName == "checkEarCodeForSingle")
            {
                checkEarCodeForSingle(ob, cmRecv);
            }
            else
            {
                if (cmRecv.aryList.Count == 0)
                {
                    App.PageMessageBox(cmRecv.msgRlt, "");
                    return;
                }
                PageBoarDeparture pbs = ob as PageBoarDeparture;
                if (cmRecv.aryList.Count == 1)
                {
                    int j = int.Parse(cmRecv.aryList[0].ToString());
                    if (j > 0)
                    {
                        // With no operation pending, the checked cell is marked or cleared. In
                        // Edit mode, btnUpdate.Tag holds "err" or null. In Insert mode, the page
                        // is left alone.
                        if (pbs.OperMode == DataOperMode.None)
                        {
                            pbs.actionDicCellErr(pbs.dgCurChkCell, true, true);
                        }
                        else if (pbs.OperMode == DataOperMode.Insert)
                        {
                        }
                        else if (pbs.OperMode == DataOperMode.Edit)
                        {
                            (pbs.btnUpdate.Tag) = "err";
                        }
                    }
                    else
                    {
                        if (pbs.OperMode == DataOperMode.None)
                        {
                            pbs.actionDicCellErr(pbs.dgCurChkCell, false, true);
                        }
                        else if (pbs.OperMode == DataOperMode.Insert)
                        {
                        }
                        else if (pbs.OperMode == DataOperMode.Edit)
                        {
                            (pbs.btnUpdate.Tag) = null;
                        }
                    }
                }
                else if (cmRecv.aryList.Count == 2)
                {
                    if (cmRecv.aryList[1].ToString() == "batch")
                    {
                        List<int[]> lstIntBatchErr = cmRecv.aryList[0] as System.Collections.Generic.List<int[]>;
                        // An empty list means every row passed. The check result is set, Save is
                        // enabled and the stored error list is cleared before the success step
                        // runs with true.
                        if (lstIntBatchErr.Count == 0)
                        {
                            pbs.blnCheckRlt = true;
                            pbs.btnSave.IsEnabled = true;
                            pbs.lstIntErr = null;
                            pbs.exeAllCheckSuccessOper(true);
                        }
                        else
                        {
                            // Otherwise the failing positions are stored, marked on the grid, and
                            // the success step runs with false.
                            pbs.lstIntErr = lstIntBatchErr;
                            pbs.batchSetCellErr(lstIntBatchErr);
                            pbs.exeAllCheckSuccessOper(false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 查詢数据
        /// </summary>
        /// <param name="ob">頁面對象</param>
        /// <param name="cmRecv">接收消息</param>
        public void Select(Object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarDeparture pbd = ob as PageBoarDeparture;
            DataTable dtTemp = cmRecv.aryList[0] as DataTable;
            // Paging controls are rebuilt only for a normal query. If there are 45 rows in total
            // and that exceeds App.iRowsPerPage, the navigation bar shows; otherwise it is
            // collapsed. The picker offers pages 1 to iMaxPageCount, with iTargetPageIndex - 1
            // selected.
            if (!cmRecv.isExport)
            {
                pbd.iMaxPageCount = midaVo.Method.Method.GetPageCount(cmRecv.iAllDataCount);
                pbd.iCurrent = cmRecv.iTargetPageIndex;
                if (cmRecv.iAllDataCount > App.iRowsPerPage)
                {
                    pbd.NavigationBar.Visibility = System.Windows.Visibility.Visible;
                    pbd.tbTotalPages.Text = "共 " + pbd.iMaxPageCount + "页";
                    pbd.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                    pbd.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
                }
                else
                {
                    pbd.NavigationBar.Visibility = System.Windows.Visibility.Collapsed;
                }
                pbd.cmbPageGoTo.Items.Clear();
                for (int i = 0; i < pbd.iMaxPageCount; i++)
                {
                    pbd.cmbPageGoTo.Items.Add(i + 1);
                }
                pbd.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                pbd.isSelectClick = true;
            }
            // departureCause is translated by its own helper, then pigStatus and departureType
            // through replaceType with their labels, and then room numbers, for both the grid and
            // export.
            dtTemp = midaVo.Method.Method.replaceNameFromBoarDepartureCause(dtTemp, "departureCause");
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "pigStatus", "公猪阶段", "");
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "departureType", "公猪死淘类型", "");
            dtTemp = midaVo.Method.Method.replaceYardRoomNumber(dtTemp, "roomNumber", "id");
            if (!cmRecv.isExport)
            {
                pbd.dgFind.ItemsSource = dtTemp.DefaultView;
            }
            else
            {
                // For export, the converted table goes to App.mothedNPOIExportDataGrid on the UI
                // dispatcher together with dgFind and a title, and dgFind keeps its current
                // source.
                App.Current.Dispatcher.BeginInvoke(
                    App.mothedNPOIExportDataGrid,
                    dtTemp,
                    pbd.dgFind,
                    "公猪死淘",
                    null,
                    null);
            }
        }
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="ob">頁面對象</param>
        /// <param name="cmRecv">接收消息</param>
        public void Insert(Object ob, ClassMsg cmRecv)
        {
            PageBoarDeparture pbp = ob as PageBoarDeparture;
            // The page's message box is closed before the reply is checked, so it closes even when
            // the insert failed and msgRlt is shown.
            pbp.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dtTemp = cmRecv.aryList[0] as DataTable;
            dtTemp = midaVo.Method.Method.replaceNameFromBoarDepartureCause(dtTemp, "departureCause");
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "pigStatus", "公猪阶段", "");
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "departureType", "公猪死淘类型", "");
            dtTemp = midaVo.Method.Method.replaceYardRoomNumber(dtTemp, "roomNumber", "id");
            // After binding the refreshed list, the page swaps back to the query panel and resets
            // the button text.
            pbp.dgFind.ItemsSource = dtTemp.DefaultView;
            pbp.curDataGrid = "dgFind";
            pbp.dpSelect.Visibility = System.Windows.Visibility.Visible;
            pbp.dpNew.Visibility = System.Windows.Visibility.Collapsed;
            pbp.btnNew.Content = "录入";
            //重置为可添加状态 
            pbp.dgNew.CanUserAddRows = true;
            //重置为新增数据的dgNew的itemssource为null
            pbp.dgNew.ItemsSource = null;
            // The entry rows in dtSourceNew are emptied so that the next entry starts from a blank
            // grid.
            Method.Method.removeTableAllRow(pbp.dtSourceNew);
        }
        /// <summary>
        /// 編輯數據
        /// </summary>
        /// <param name="ob">頁面對象</param>
        /// <param name="cmRecv">接收消息</param>
        public void Edit(Object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarDeparture pbp = ob as PageBoarDeparture;

            DataTable dtTemp = cmRecv.aryList[0] as DataTable;
            // Only the first returned row is used. mark is read as "True" for 启用, and anything
            // else becomes 禁用.
            dtTemp.Rows[0]["mark"] = dtTemp.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";
            DataTable dtFind = (pbp.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dtFind.Rows.Count; i++)
            {
                if (dtFind.Rows[i]["id"].ToString() == dtTemp.Rows[0]["id"].ToString())
                {
                    // If dgFind's table has a rowNum column, the reply row gets one at position 0
                    // holding the old number, because ItemArray copies values by position and the
                    // columns must line up.
                    if (!(dtFind.Columns.IndexOf("rowNum") == -1))
                    {
                        dtTemp.Columns.Add("rowNum").SetOrdinal(0);
                        dtTemp.Rows[0]["rowNum"] = dtFind.Rows[i]["rowNum"].ToString();
                    }
                    dtFind.Rows[i].ItemArray = dtTemp.Rows[0].ItemArray;
                    break;
                }
            }
            // The grid is rebound and finishEdit is called even when no row id matched.
            pbp.dgFind.ItemsSource = dtFind.DefaultView;
            pbp.finishEdit();
        }
        /// <summary>
        /// 刪除數據
        /// </summary>
        /// <param name="ob">頁面對象</param>
        /// <param name="cmRecv">接收消息</param>
        public void Delete(Object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarDeparture pbp = ob as PageBoarDeparture;

            // Deletion matches on the id text. Only the first matching row is removed, and an id
            // that is not in the table leaves it unchanged.
            string strDeleteID = cmRecv.aryList[0].ToString();
            DataTable dtFind = (pbp.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dtFind.Rows.Count; i++)
            {
                if (dtFind.Rows[i]["id"].ToString() == strDeleteID)
                {
                    dtFind.Rows.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
