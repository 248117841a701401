/*
 * Applies server replies for the material stocktaking page to a PageMaterialsInventory. Each
 * public method takes the page and a ClassMsg reply. Select routes two replies by methodName.
 * "getStockCount" writes a stock figure into column 7 of the current dgNew row.
 * "select_view_materiel_stockCount" loads a searched table into dgNew and opens the entry panel
 * with row adding turned off. Other Select replies, and Insert, pass the "warehouse" column
 * through replaceType and bind the result to dgFind, and Delete later removes rows from that bound
 * table. CheckRepeat marks cells or flags the update button depending on page.OperMode.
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
    public class C_t_materialsInventory
    {
        #region 物料盘点
        // 判断重复
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            // An empty aryList means failure, and only msgRlt is shown.
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                PageMaterialsInventory page = ob as PageMaterialsInventory;
                // A single element is a match count for one cell. A two-element reply tagged
                // "batch" carries the cells to mark. Any other shape is ignored.
                if (cmRecv.aryList.Count == 1)
                {
                    // The count must be an integer string, or Int32.Parse throws.
                    int iCount = Int32.Parse(cmRecv.aryList[0].ToString());
                    if (iCount > 0)
                    {
                        // 当前所选中的行，名称错误
                        if (page.OperMode == DataOperMode.None)
                            page.actionDicCellErr(page.dgCurChkCell, true, true);

                        // Insert mode returns without acting on either outcome.
                        if (page.OperMode == DataOperMode.Insert)
                            return;

                        if (page.OperMode == DataOperMode.Edit)
                        {
                            // The "err" Tag on btnUpdate remains until a zero-count check resets
                            // it to null.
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
                    // The batch list is kept in lstIntErr, passed to batchSetCellErr, and then
                    // exeAllCheckSuccessOper(false) is called.
                    List<int[]> lstIntErr = cmRecv.aryList[0] as List<int[]>;

                    // 最后一次，所选中的定位cell
                    page.lstIntErr = lstIntErr;

                    // 批量标记错误的cell
                    page.batchSetCellErr(lstIntErr);

                    page.exeAllCheckSuccessOper(false);
                }
            }
        }

        // 添加记录时，获取物料“合计存栏”
        public void getStockCount(object ob, ClassMsg cmRecv)
        {
            // Fills in the stock total for the row being entered.
            PageMaterialsInventory page = ob as PageMaterialsInventory;

            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // The figure is the first cell of the first row, so an empty table throws.
                string stockCount = dt.Rows[0][0].ToString();

                CtrlsOper coper = new CtrlsOper();
                // The figure is written into column 7 of the row at dgNew's current item index.
                coper.SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 7, stockCount);
            }
        }

        // 物料名字检索货单
        private void select_view_materiel_stockCount(object ob, ClassMsg cmRecv)
        {
            // Only Select calls this handler, and only when methodName is
            // "select_view_materiel_stockCount".
            PageMaterialsInventory page = ob as PageMaterialsInventory;

            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;

                // This call passes a "warehouseName" column and an extra "orderCode" argument,
                // unlike the list query's replaceType call.
                dt = Method.Method.replaceType(dt, "warehouseName", "入库仓库类型", "orderCode");

                // The old source is cleared before row adding is turned off and targetRowIndex is
                // reset to 0. Only then is the new view bound.
                page.dgNew.ItemsSource = null;
                // With CanUserAddRows off, the entry grid holds only the searched rows. Insert
                // turns it back on.
                page.dgNew.CanUserAddRows = false;
                page.dgNew.targetRowIndex = 0;
                page.dgNew.ItemsSource = dt.DefaultView;
                page.curDataGrid = "dgNew";

                // 录入区
                page.dpSelect.Visibility = Visibility.Collapsed;
                page.dpNew.Visibility = Visibility.Visible;
                page.btnNew.Content = "返回";
                // Opening the entry panel sets OperMode to None, the mode in which CheckRepeat
                // marks single cells through actionDicCellErr.
                page.OperMode = DataOperMode.None;
                // The background layer and the condition window are hidden along with the switch
                // to the entry panel.
                page.spBG.Visibility = Visibility.Collapsed;
                page.bdConditionWindow.Visibility = Visibility.Collapsed;
            }
        }

        // 查询
        public void Select(object ob, ClassMsg cmRecv)
        {
            // Two reply kinds share this callback and are routed by methodName. Anything else is
            // treated as a list query.
            if (cmRecv.methodName == "getStockCount")
                getStockCount(ob, cmRecv);
            else if (cmRecv.methodName == "select_view_materiel_stockCount")
                select_view_materiel_stockCount(ob, cmRecv);
            else
            {
                PageMaterialsInventory page = ob as PageMaterialsInventory;

                if (cmRecv.aryList.Count == 0)
                    App.PageMessageBox(cmRecv.msgRlt);
                else
                {
                    DataTable dt = cmRecv.aryList[0] as DataTable;

                    dt = Method.Method.replaceType(dt, "warehouse", "入库仓库类型");

                    // When exporting, the table is queued to App.mothedNPOIExportDataGrid through
                    // the dispatcher, and the paging controls are left untouched.
                    if (!cmRecv.isExport)
                    {
                        page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);    // 获取最大页数
                        page.iCurrent = cmRecv.iTargetPageIndex;     // 当前目标分页 通用

                        // 分页区
                        if (cmRecv.iAllDataCount > App.iRowsPerPage)
                        {
                            // The bar is shown only when the total exceeds App.iRowsPerPage.
                            page.NavigationBar.Visibility = Visibility.Visible;
                            page.tbTotalPages.Text = "共 " + page.iMaxPageCount + "页";
                            page.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                            page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
                        }
                        else
                            page.NavigationBar.Visibility = Visibility.Collapsed;

                        page.cmbPageGoTo.Items.Clear();     // 分页列表

                        // The jump list is rebuilt as 1..iMaxPageCount, and page N selects index
                        // N-1; for example, 3 pages give 1, 2, 3.
                        for (int i = 0; i < page.iMaxPageCount; i++)
                            page.cmbPageGoTo.Items.Add(i + 1);

                        page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

                        // 允许区域性分页
                        page.isSelectClick = true;

                        page.dgFind.ItemsSource = dt.DefaultView;
                    }
                    else
                        Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "物料盘点", null, null);
                }
            }
        }

        // 导入
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageMaterialsInventory page = ob as PageMaterialsInventory;

            // operMessageBox(false) runs before the reply is checked, so it also runs on failure.
            page.operMessageBox(false);

            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;

                // 物料仓库类型
                dt = Method.Method.replaceType(dt, "warehouse", "入库仓库类型");

                // The imported rows become dgFind's source, and a later Delete searches this
                // table.
                page.dgFind.ItemsSource = dt.DefaultView;
                page.curDataGrid = "dgFind";

                page.dpSelect.Visibility = Visibility.Visible;
                page.dpNew.Visibility = Visibility.Collapsed;
                page.btnNew.Content = "录入";

                // 导入数据录入页
                page.dgNew.CanUserAddRows = true;
                page.dgNew.ItemsSource = null;

                Method.Method.removeTableAllRow(page.dtSourceNew);

                // 重置错误类
                page.lstIntErr = null;
                // Clearing the stored error list and dicCellErr drops all cell marks from earlier
                // checks.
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
                PageMaterialsInventory page = ob as PageMaterialsInventory;
                string strid = cmRecv.aryList[0].ToString();
                // ItemsSource must be the DataView bound by Select or Insert for dv.Table to work.
                DataView dv = page.dgFind.ItemsSource as DataView;
                DataTable dt = dv.Table;

                // Only the first row whose "id" text matches the returned id is removed, and the
                // method returns at once. A missing id leaves the table as it is.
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
