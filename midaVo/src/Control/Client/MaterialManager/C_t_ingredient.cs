/*
 * Applies server replies for the production ingredient page to a PageIngredient. Each public
 * method takes the page and a ClassMsg reply and updates grids, panels and error state from it. On
 * top of the duplicate-check, paging, import and delete handling, it keeps a second grid of
 * consumed materials. Select and Insert store consumption tables, keyed by order, in
 * page.dicConsume. getStockCount is reached through Select when methodName is "getStockCount"; it
 * writes a stock figure into the current consumption row and checks it against that row's total.
 * Rather than a type lookup, each returned row's "warehouse" is set to one fixed text.
 */
using DataModule;
using midaVo.Method;
using midaVo.Pages.PagesClient.MaterialManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace midaVo.Control.Client.MaterialManager
{
    public class C_t_ingredient
    {
        #region 配料
        // 判断重复
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            // An empty aryList means failure, so only the reply text is shown.
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                PageIngredient page = ob as PageIngredient;
                // A one-element reply carries a match count for the cell being checked; a count
                // above zero means the name already exists.
                if (cmRecv.aryList.Count == 1)
                {
                    // The element must be an integer string, or Int32.Parse throws.
                    int iCount = Int32.Parse(cmRecv.aryList[0].ToString());
                    if (iCount > 0)
                    {
                        // 当前所选中的行，名称错误
                        if (page.OperMode == DataOperMode.None)
                            page.actionDicCellErr(page.dgCurChkCell, true, true);

                        // Insert mode ignores the single-cell result both ways.
                        if (page.OperMode == DataOperMode.Insert)
                            return;

                        if (page.OperMode == DataOperMode.Edit)
                        {
                            // The update button's Tag is set to "err" on a duplicate and cleared
                            // to null by a later clean check.
                            page.btnUpdate.Tag = "err";
                            App.PageMessageBox("名称有重复！");
                        }
                    }
                    else
                    {
                        // 当前所选中的行，名称正确
                        if (page.OperMode == DataOperMode.None)
                            page.actionDicCellErr(page.dgCurChkCell, false);

                        if (page.OperMode == DataOperMode.Insert)
                            return;

                        if (page.OperMode == DataOperMode.Edit)
                            page.btnUpdate.Tag = null;

                        return;
                    }
                }
                else if (cmRecv.aryList.Count == 2 && cmRecv.aryList[1].ToString() == "batch")
                {
                    // The batch reply's element 0 is the list of int arrays. It is stored in
                    // lstIntErr and passed to batchSetCellErr before exeAllCheckSuccessOper(false)
                    // runs.
                    List<int[]> lstIntErr = cmRecv.aryList[0] as List<int[]>;

                    // 最后一次，所选中的定位cell
                    page.lstIntErr = lstIntErr;

                    // 批量标记错误的cell
                    page.batchSetCellErr(lstIntErr);

                    page.exeAllCheckSuccessOper(false);
                }
            }
        }

        /// <summary>
        /// Writes the stock count for the selected row of dgNewConsume and warns when that row's
        /// total is larger.
        /// </summary>
        public void getStockCount(object ob, ClassMsg cmRecv)
        {
            PageIngredient page = ob as PageIngredient;

            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // The stock count is the first cell of the first row, so an empty table makes
                // Rows[0] throw.
                string count = dt.Rows[0][0].ToString();

                CtrlsOper coper = new CtrlsOper();
                // The value goes into displayed column 6 and into the bound row's "liveCount"
                // field, so the grid text and the row data agree.
                coper.SetDataGridCellText(page.dgNewConsume, App.getDataGridCurItemIndex(page.dgNewConsume), 6, count);
                (page.dgNewConsume.Items[App.getDataGridCurItemIndex(page.dgNewConsume)] as DataRowView)["liveCount"] = count;
                // The stock is compared with the text of column 9, and both texts must parse as
                // integers. For example, at row index 2 with stock "50" and column 9 "60", 50 <
                // 60, and the message names row 3 because the index is shown 1-based.
                if (Int32.Parse(count) < Int32.Parse(coper.GetDataGridCellText(page.dgNewConsume, App.getDataGridCurItemIndex(page.dgNewConsume), 9)))
                    App.PageMessageBox("第" + (App.getDataGridCurItemIndex(page.dgNewConsume) + 1) + "行合计不能大于存栏数量！");
            }
        }

        // 查询
        public void Select(object ob, ClassMsg cmRecv)
        {
            // The stock-count reply shares the Select callback, so it is routed by methodName
            // before the normal list handling.
            if (cmRecv.methodName == "getStockCount")
                getStockCount(ob, cmRecv);
            else
            {
                PageIngredient page = ob as PageIngredient;

                if (cmRecv.aryList.Count == 0)
                    App.PageMessageBox(cmRecv.msgRlt);
                else
                {
                    DataTable dt = cmRecv.aryList[0] as DataTable;
                    // A non-empty reply must have two elements: the list table, and a dictionary
                    // of consumption tables that replaces page.dicConsume even when exporting.
                    Dictionary<string, DataTable> dic1 = cmRecv.aryList[1] as Dictionary<string, DataTable>;

                    page.dicConsume = dic1;

                    // Every row's warehouse is overwritten, so the displayed table and the
                    // exported table carry the same fixed value.
                    for (int i = 0; i < dt.Rows.Count; i++)
                        dt.Rows[i]["warehouse"] = "饲料成品仓库";

                    // When exporting, paging and dgFind stay as they are, and the table is queued
                    // to the export delegate on the dispatcher.
                    if (!cmRecv.isExport)
                    {
                        page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);    // 获取最大页数
                        page.iCurrent = cmRecv.iTargetPageIndex;     // 当前目标分页 通用

                        // 分页区
                        if (cmRecv.iAllDataCount > App.iRowsPerPage)
                        {
                            // Navigation shows only when the total exceeds App.iRowsPerPage;
                            // otherwise it collapses.
                            page.NavigationBar.Visibility = Visibility.Visible;
                            page.tbTotalPages.Text = "共 " + page.iMaxPageCount + "页";
                            page.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                            page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
                        }
                        else
                            page.NavigationBar.Visibility = Visibility.Collapsed;

                        page.cmbPageGoTo.Items.Clear();     // 分页列表

                        // The jump list holds 1..iMaxPageCount, and page N selects index N-1; for
                        // example, page 2 selects index 1.
                        for (int i = 0; i < page.iMaxPageCount; i++)
                            page.cmbPageGoTo.Items.Add(i + 1);

                        page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

                        // 允许区域性分页
                        page.isSelectClick = true;

                        page.dgFind.ItemsSource = dt.DefaultView;
                    }
                    else
                        Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "生产配料", null, null);
                }
            }
        }

        // 导入
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageIngredient page = ob as PageIngredient;

            // The message box is closed with false whether or not the import succeeded.
            page.operMessageBox(false);

            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;

                for (int i = 0; i < dt.Rows.Count; i++)
                    dt.Rows[i]["warehouse"] = "饲料成品仓库";

                DataTable dtCon = cmRecv.aryList[1] as DataTable;
                Dictionary<string, DataTable> dic1 = new Dictionary<string, DataTable>();
                // The one consumption table is keyed by the orderCode of the first returned row,
                // so an empty main table throws here.
                string key = dt.Rows[0]["orderCode"].ToString();
                dic1.Add(key, dtCon);

                // This single-entry dictionary replaces any consumption tables loaded earlier.
                page.dicConsume = dic1;

                // dgFind now shows the imported rows, and Delete searches this table.
                page.dgFind.ItemsSource = dt.DefaultView;
                page.curDataGrid = "dgFind";

                page.dpSelect.Visibility = Visibility.Visible;
                page.dpNew.Visibility = Visibility.Collapsed;
                page.btnNew.Content = "录入";

                // 导入数据录入页
                page.dgNew.CanUserAddRows = true;
                page.dgNew.ItemsSource = null;

                Method.Method.removeTableAllRow(page.dtSourceNew);

                // The consumption entry grid is reset the same way as dgNew, including emptying
                // its source table.
                page.dgNewConsume.CanUserAddRows = true;
                page.dgNewConsume.ItemsSource = null;

                Method.Method.removeTableAllRow(page.dtSourceNewConsume);

                // 重置错误类
                page.lstIntErr = null;
                // Earlier cell error marks are dropped along with lstIntErr.
                page.dicCellErr.Clear();
            }
        }

        // 修改
        public void Edit(object ob, ClassMsg cmRecv)
        {
            
        }

        // 删除
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                PageIngredient page = ob as PageIngredient;
                string strid = cmRecv.aryList[0].ToString();
                // The bound source must be a DataView, as Select or Insert leaves it.
                DataView dv = page.dgFind.ItemsSource as DataView;
                DataTable dt = dv.Table;

                // Only the first row whose "id" text matches is removed. The early return stops
                // the scan, and if nothing matches, nothing changes.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["id"].ToString() == strid)
                    {
                        dt.Rows.RemoveAt(i);
                        return;
                    }
                }
            }
        }
        #endregion
    }
}
