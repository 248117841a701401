/*
 * Applies server replies for the boar record page (PageBoarPig) to that page. Each public method
 * receives the page as an object plus a ClassMsg, treats an empty aryList as a failed call by
 * showing msgRlt and returning, and otherwise updates the page's grids, paging controls and error
 * state. Select and Insert pass the reply table through convertRows before binding it to dgFind.
 * Edit and Delete patch the table already bound to dgFind in place, so a Select or Insert must
 * have bound a DataView there first. CheckRepeat stores its result either as cell error marks or
 * on btnUpdate.Tag, depending on the page's OperMode.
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
    /// <summary>
    /// 公猪档案的类
    /// </summary>
    public class C_t_boarPig
    {
        /// <summary>
        /// Handles a duplicate check reply. A one-item reply is a count, and any value above zero
        /// (for example "2") means a duplicate. With OperMode None, the current checked cell
        /// dgCurChkCell is marked or cleared through actionDicCellErr. In Edit mode the result is
        /// kept on btnUpdate.Tag as "err" or null. In Insert mode nothing changes. A two-item reply
        /// is a batch result.
        /// </summary>
        public void CheckRepeat(Object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPig pbp = ob as PageBoarPig;
            if (cmRecv.aryList.Count == 1)
            {
                // int.Parse throws unless the single item's text is an integer, so a one-item
                // reply must be a count.
                int j = int.Parse(cmRecv.aryList[0].ToString());
                if (j > 0)
                {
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
                if ((cmRecv.aryList[1]).ToString() == "batch")
                {
                    // The batch list is stored, and the check is reported as passed
                    // only when the list is empty.
                    List<int[]> lstIntBatchErr = cmRecv.aryList[0] as List<int[]>;
                    pbp.lstIntErr = lstIntBatchErr;
                    pbp.batchSetCellErr(lstIntBatchErr);
                    // The "as" cast yields null when the first item is not a List<int[]>, and that
                    // case passes false here as well.
                    pbp.exeAllCheckSuccessOper(lstIntBatchErr != null && lstIntBatchErr.Count == 0);
                }
            }
        }

        /// <summary>
        /// Binds one page of query results, or exports them. Paging is rebuilt only for a normal
        /// query. The navigation bar shows only when iAllDataCount exceeds App.iRowsPerPage.
        /// cmbPageGoTo is refilled with 1 to iMaxPageCount, so a target page of 3 gives
        /// SelectedIndex 2.
        /// </summary>
        public void Select(Object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPig pbp = ob as PageBoarPig;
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
                pbp.isSelectClick = true;
            }
            // Conversion runs on both paths, so an exported table carries the same names as the
            // grid.
            dtTemp = convertRows(dtTemp);
            if (!cmRecv.isExport)
            {
                pbp.dgFind.ItemsSource = dtTemp.DefaultView;
            }
            else
            {
                // On export, dgFind keeps its current source. The table, the grid and a title go
                // to App.mothedNPOIExportDataGrid, queued on the UI dispatcher.
                App.Current.Dispatcher.BeginInvoke(
                    App.mothedNPOIExportDataGrid,
                    dtTemp,
                    pbp.dgFind,
                    "公猪档案",
                    null,
                    null
                    );
            }
        }

        /// <summary>
        /// The codes of a list reply shown as names, as Select and Insert bind it.
        /// </summary>
        private DataTable convertRows(DataTable dtTemp)
        {
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "pigStatus", "公猪阶段", "");
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "breed", "品种", "");
            dtTemp = midaVo.Method.Method.replaceType(dtTemp, "breeds", "品系", "");
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                // Only "1" becomes 是. Any other value, including an empty or DBNull cell, becomes
                // 否.
                dtTemp.Rows[i]["mark"] = dtTemp.Rows[i]["mark"].ToString() == "1" ? "是" : "否";
            }
            if (dtTemp.Rows.Count > 0)
            {
                // An empty reply skips replaceYardRoomNumber and is returned with only the type
                // columns replaced.
                dtTemp = midaVo.Method.Method.replaceYardRoomNumber(dtTemp, "roomNumber", "id");
            }
            return dtTemp;
        }

        /// <summary>
        /// The reply is the refreshed list, converted as in Select.
        /// </summary>
        public void Insert(Object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPig pbp = ob as PageBoarPig;
            DataTable dtTemp = cmRecv.aryList[0] as DataTable;
            dtTemp = convertRows(dtTemp);
            pbp.dgFind.ItemsSource = dtTemp.DefaultView;
            // With the list refreshed, the page leaves entry mode. The message box closes, dpNew
            // gives way to dpSelect, the button text is reset, and the entry grid is emptied and
            // detached.
            pbp.operMessageBox(false, "");
            pbp.curDataGrid = "dgFind";
            pbp.dpSelect.Visibility = System.Windows.Visibility.Visible;
            pbp.dpNew.Visibility = System.Windows.Visibility.Collapsed;
            pbp.btnNew.Content = "录入";
            pbp.dgNew.CanUserAddRows = true;
            pbp.dgNew.ItemsSource = null;
            Method.Method.removeTableAllRow(pbp.dtSourceNew);
            // Dropping the stored error positions and cell marks keeps them from being applied to
            // rows typed in next.
            pbp.lstIntErr = null;
            pbp.dicCellErr.Clear();
        }
        /// <summary>
        /// 编辑响应数据
        /// </summary>
        /// <param name="ob">页面对象</param>
        /// <param name="cmRecv">接收消息</param>
        public void Edit(Object ob, ClassMsg cmRecv)
        {
            // Replaces the edited row in dgFind with the single returned row. Here mark is read as
            // a boolean string: "True" shows 启用 and anything else shows 禁用.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPig pbp = ob as PageBoarPig;
            DataTable dtTemp = cmRecv.aryList[0] as DataTable;
            dtTemp.Rows[0]["mark"] = dtTemp.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";
            DataTable dtFind = (pbp.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dtFind.Rows.Count; i++)
            {
                if (dtFind.Rows[i]["id"].ToString() == dtTemp.Rows[0]["id"].ToString())
                {
                    // ItemArray assignment copies values by position. When the grid table has a
                    // leading rowNum column, the reply row gets one at ordinal 0 holding the old
                    // number, so every later value lands in its matching column.
                    if (!(dtFind.Columns.IndexOf("rowNum") == -1))
                    {
                        dtTemp.Columns.Add("rowNum").SetOrdinal(0);
                        dtTemp.Rows[0]["rowNum"] = dtFind.Rows[i]["rowNum"].ToString();
                    }
                    dtFind.Rows[i].ItemArray = dtTemp.Rows[0].ItemArray;
                    break;
                }
            }
            // If no id matches, the grid is rebound unchanged and finishEdit still runs.
            pbp.dgFind.ItemsSource = dtFind.DefaultView;
            pbp.finishEdit();
        }
        /// <summary>
        /// 刪除響應數據
        /// </summary>
        /// <param name="ob">頁面對象</param>
        /// <param name="cmRecv">接收消息</param>
        public void Delete(Object ob, ClassMsg cmRecv)
        {
            // aryList[0] is the id of the removed record. Only the first dgFind row with that id
            // is deleted, and an unknown id leaves the table as it was. The bound DataView
            // reflects the removal, so no rebinding is needed.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageBoarPig pbp = ob as PageBoarPig;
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
