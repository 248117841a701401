/*
 * Applies server replies for the purchased semen page (PageBoarPigSemen) to that page, following
 * one pattern throughout. An empty aryList means the call failed, and its msgRlt is shown.
 * Otherwise the reply drives the page: duplicate checks set cell error marks or btnUpdate.Tag,
 * Select and Insert convert codes in the returned table and bind it to dgFind, and Edit and Delete
 * change the table already bound to dgFind. Edit and Delete therefore rely on an earlier Select or
 * Insert having bound a DataView to that grid.
 */
using DataModule;
using midaVo.Method;
using midaVo.Pages.PagesClient.BoarPigManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace midaVo.Control.Client.BoarPigManager
{
    /// <summary>
    /// 外购精液的类
    /// </summary>
    public class C_t_boarPigSemen
    {
        /// <summary>
        /// 外购精液的重复检查
        /// </summary>
        /// <param name="ob">页面对象</param>
        /// <param name="cmRecv">接收消息</param>
        public void CheckRepeat(Object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPigSemen pbp = ob as PageBoarPigSemen;
            if (cmRecv.aryList.Count == 1)
            {
                // A one-item reply is a match count read with int.Parse, which throws on
                // non-numeric text. A value of 0 or below clears the check, and above 0 flags it.
                int j = int.Parse(cmRecv.aryList[0].ToString());
                if (j > 0)
                {
                    // With no operation pending, the verdict goes onto the cell being checked. The
                    // second and third actionDicCellErr arguments set the error flag and then
                    // true.
                    if (pbp.OperMode == DataOperMode.None)
                    {
                        pbp.actionDicCellErr(pbp.dgCurChkCell, true, true);
                    }
                    else if (pbp.OperMode == DataOperMode.Insert)
                    {
                    }
                    else if (pbp.OperMode == DataOperMode.Edit)
                    {
                        (pbp.btnUpdate.Tag) = "err";
                    }
                }
                else
                {
                    if (pbp.OperMode == DataOperMode.None)
                    {
                        pbp.actionDicCellErr(pbp.dgCurChkCell, false, true);
                    }
                    else if (pbp.OperMode == DataOperMode.Insert)
                    {
                    }
                    else if (pbp.OperMode == DataOperMode.Edit)
                    {
                        (pbp.btnUpdate.Tag) = null;
                    }
                }
            }
            if (cmRecv.aryList.Count == 2)
            {
                // Two items with "batch" in the second carry the row and column positions of every
                // failing cell as int arrays. The list is kept on the page and marked, and an
                // empty list means every cell passed, so the check succeeds and the rows are saved.
                if ((cmRecv.aryList[1]).ToString() == "batch")
                {
                    List<int[]> lstIntBatchErr = cmRecv.aryList[0] as List<int[]>;
                    pbp.lstIntErr = lstIntBatchErr;
                    pbp.batchSetCellErr(lstIntBatchErr);
                    pbp.exeAllCheckSuccessOper(lstIntBatchErr.Count == 0);
                }
            }
        }
        /// <summary>
        /// 查询外購精液
        /// </summary>
        /// <param name="ob">頁面對象</param>
        /// <param name="cmRecv">接收消息</param>
        public void Select(Object ob, ClassMsg cmRecv)
        {
            // Shows one page of query results or hands them to export. For a normal query, the
            // navigation bar shows only when iAllDataCount is above App.iRowsPerPage. The page
            // picker lists 1 to iMaxPageCount and selects iTargetPageIndex - 1, so a target of 1
            // selects index 0.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPigSemen pbp = ob as PageBoarPigSemen;
            DataTable dtTemp = cmRecv.aryList[0] as DataTable;
            if (!cmRecv.isExport)
            {
                pbp.iMaxPageCount = midaVo.Method.Method.GetPageCount(cmRecv.iAllDataCount);
                pbp.iCurrent = cmRecv.iTargetPageIndex;
                if (cmRecv.iAllDataCount > App.iRowsPerPage)
                {
                    pbp.NavigationBar.Visibility = System.Windows.Visibility.Visible;
                    pbp.tbTotalPages.Text = "共 " + pbp.iMaxPageCount + "页";
                    pbp.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                    pbp.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
                }
                else
                {
                    pbp.NavigationBar.Visibility = System.Windows.Visibility.Collapsed;
                }
                pbp.cmbPageGoTo.Items.Clear();
                for (int i = 0; i < pbp.iMaxPageCount; i++)
                {
                    pbp.cmbPageGoTo.Items.Add(i + 1);
                }
                pbp.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                // Export replies leave all paging state and controls as they were.
                pbp.isSelectClick = true;
            }
            // Only breed and breeds codes are converted here, each through replaceType with its
            // label. This table has no pigStatus conversion.
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "breed", "品种", "");
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "breeds", "品系", "");
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                // Only "1" reads as 是. Any other stored value, including empty, becomes 否.
                dtTemp.Rows[i]["mark"] = dtTemp.Rows[i]["mark"].ToString() == "1" ? "是" : "否";
            }
            if (dtTemp.Rows.Count > 0)
            {
                // replaceYardRoomNumber runs only when there are rows, so an empty result is bound
                // with just the type replacements.
                dtTemp = midaVo.Method.Method.replaceYardRoomNumber(dtTemp, "roomNumber", "id");
            }
            if (!cmRecv.isExport)
            {
                pbp.dgFind.ItemsSource = dtTemp.DefaultView;
            }
            else
            {
                // When exporting, dgFind is not rebound. The converted table, the grid and the
                // title are queued on the UI dispatcher for App.mothedNPOIExportDataGrid.
                App.Current.Dispatcher.BeginInvoke(
                    App.mothedNPOIExportDataGrid,
                    dtTemp,
                    pbp.dgFind,
                    "外购精液",
                    null,
                    null
                    );
            }
        }
        
        /// <summary>
        /// 录入外购精液
        /// </summary>
        /// <param name="ob">页面对象</param>
        /// <param name="cmRecv">接到的消息</param>
        public void Insert(Object ob, ClassMsg cmRecv)
        {
            // Handles a successful insert, whose reply is the refreshed list. It converts that
            // list the same way Select does, binds it to dgFind, and then switches the page from
            // entry back to query view.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPigSemen pbp = ob as PageBoarPigSemen;
            DataTable dtTemp = cmRecv.aryList[0] as DataTable;
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "breed", "品种", "");
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "breeds", "品系", "");
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                dtTemp.Rows[i]["mark"] = dtTemp.Rows[i]["mark"].ToString() == "1" ? "是" : "否";
            }
            if (dtTemp.Rows.Count > 0)
            {
                dtTemp = midaVo.Method.Method.replaceYardRoomNumber(dtTemp, "roomNumber", "id");
            }
            pbp.dgFind.ItemsSource = dtTemp.DefaultView;
            pbp.operMessageBox(false, "");
            pbp.curDataGrid = "dgFind";
            pbp.dpSelect.Visibility = System.Windows.Visibility.Visible;
            pbp.dpNew.Visibility = System.Windows.Visibility.Collapsed;
            pbp.btnNew.Content = "录入";
            pbp.dgNew.CanUserAddRows = true;
            // The entry grid is detached and its source table emptied, and CanUserAddRows is
            // turned back on, so the next entry starts with a blank grid.
            pbp.dgNew.ItemsSource = null;
            Method.Method.removeTableAllRow(pbp.dtSourceNew);
            // Stale batch error positions and cell error marks are cleared so they do not carry
            // over to the next entry.
            pbp.lstIntErr = null;
            pbp.dicCellErr.Clear();
        }

        /// <summary>
        /// 編輯外購精液
        /// </summary>
        /// <param name="ob">頁面對象</param>
        /// <param name="cmRecv">接收消息</param>
        public void Edit(Object ob, ClassMsg cmRecv)
        {
            // Updates the edited record in dgFind from the single returned row. mark is compared
            // with "True", so a boolean true shows 启用 and anything else shows 禁用.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPigSemen pbp = ob as PageBoarPigSemen;
            DataTable dtTemp = cmRecv.aryList[0] as DataTable;
            dtTemp.Rows[0]["mark"] = dtTemp.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";
            DataTable dtFind = (pbp.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dtFind.Rows.Count; i++)
            {
                if (dtFind.Rows[i]["id"].ToString() == dtTemp.Rows[0]["id"].ToString())
                {
                    // When the bound table numbers its rows, a rowNum column is added at ordinal 0
                    // of the reply row and the old number is copied in. ItemArray assigns by
                    // position, so without this column every value would shift one column left.
                    if (!(dtFind.Columns.IndexOf("rowNum") == -1))
                    {
                        dtTemp.Columns.Add("rowNum").SetOrdinal(0);
                        dtTemp.Rows[0]["rowNum"] = dtFind.Rows[i]["rowNum"].ToString();
                    }
                    dtFind.Rows[i].ItemArray = dtTemp.Rows[0].ItemArray;
                    break;
                }
            }
            // Rebinding happens even if no id matched, and finishEdit is still called.
            pbp.dgFind.ItemsSource = dtFind.DefaultView;
            pbp.finishEdit();
        }

        /// <summary>
        /// 刪除外購精液
        /// </summary>
        /// <param name="ob">頁面對象</param>
        /// <param name="cmRecv">接收消息</param>
        public void Delete(Object ob, ClassMsg cmRecv)
        {
            // aryList[0] holds the deleted id as text. The loop removes only the first matching
            // row and stops, and an id with no match leaves the grid unchanged.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPigSemen pbp = ob as PageBoarPigSemen;
            String strDeleteID = cmRecv.aryList[0].ToString();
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
