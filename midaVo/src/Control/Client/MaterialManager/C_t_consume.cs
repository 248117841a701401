/*
 * Applies server replies for the material consumption page to that page's grids, paging controls
 * and error marks. Each public method receives the PageConsume page as ob and a ClassMsg reply. In
 * CheckRepeat, getStockCount, Select, Insert and Delete, an empty aryList means the msgRlt text is
 * shown and nothing else happens. Select handles two kinds of reply: those whose methodName is
 * "getStockCount" go to getStockCount, and the rest are paged list results or exports. CheckRepeat
 * and Insert read and reset error state kept on the page itself, namely lstIntErr and dicCellErr.
 */
using DataModule;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Controls;
using midaVo.Method;
using System.Data;
using midaVo.Pages.PagesClient.MaterialManager;
using midaVo.Pages.PagesClient.PigFarmSet;
using System.Windows;

namespace midaVo.Control.Client.MaterialManager
{
    /// <summary>
    /// c_t_consume 的摘要说明
    /// </summary>
    public class C_t_consume
    {
        /// <summary>
        /// Reads aryList by its shape. One item is a count of matching records. Two items ending in
        /// "batch" carry the error cells of a whole-grid check. Any other shape changes nothing.
        /// For a count, OperMode decides what happens: None sets or clears the mark on the cell
        /// under check, Insert and InsertOver stay silent, and Edit sets or clears the "err" tag on
        /// btnUpdate.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageConsume pageConsume = ob as PageConsume;

            if (cmRecv.aryList.Count == 1)
            {
                // The count arrives as an object and is parsed from its text, so it must be an
                // integer string. For example, "2" gives 2 and takes the duplicate branch, while
                // "0" takes the clear branch below.
                int iRecordCount = int.Parse(cmRecv.aryList[0].ToString());
                if (iRecordCount > 0)
                {
                    if (pageConsume.OperMode == DataOperMode.None)
                    {
                        pageConsume.actionDicCellErr(pageConsume.dgCurChkCell, true, true);
                    }
                    else if (pageConsume.OperMode == DataOperMode.Insert || pageConsume.OperMode == DataOperMode.InsertOver) //新增时验证编号，并不提示有错误(单行验证不提示，双击单元格提示)。
                    {

                    }
                    else if (pageConsume.OperMode == DataOperMode.Edit)
                    {
                        // The "err" tag stays on the update button as a flag for the page; the
                        // no-duplicate branch below resets it to null.
                        pageConsume.btnUpdate.Tag = "err";
                        App.PageMessageBox("名称有重复！", "");
                    }
                }
                else
                {
                    if (pageConsume.OperMode == DataOperMode.None)
                    {
                        pageConsume.actionDicCellErr(pageConsume.dgCurChkCell, false, true);
                    }
                    else if (pageConsume.OperMode == DataOperMode.Insert || pageConsume.OperMode == DataOperMode.InsertOver) //新增时验证编号，并不提示有错误(单行验证不提示，双击单元格提示)。
                    {

                    }
                    else if (pageConsume.OperMode == DataOperMode.Edit)
                    {
                        pageConsume.btnUpdate.Tag = null;
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 && cmRecv.aryList[1].ToString() == "batch") //批量检查.
            {
                //根据批量验证是否有错标记表格的单元格为红色，没有错则清除红色。
                List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                // The list is stored on the page before the cells are coloured, so lstIntErr and
                // the red marks come from the same check.
                pageConsume.lstIntErr = lstInt;
                pageConsume.batchSetCellErr(lstInt);

                #region 更新数据中使用(单元格变红色和提示条数).
                // This runs only after lstIntErr and the cell marks are updated, so the page acts
                // on the current batch result.
                pageConsume.exeAllCheckSuccessOper(false);
                #endregion
            }
        }
        /// <summary>
        /// Shows the stock count returned for the current dgNew row, and warns when that row's
        /// consumption is above it. The count is the first cell of the first returned row, so the
        /// table needs at least one row.
        /// </summary>
        public void getStockCount(object ob, ClassMsg cmRecv)
        {
            PageConsume pageConsume = ob as PageConsume;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dtRetrun = cmRecv.aryList[0] as DataTable;
            string stockCount = dtRetrun.Rows[0][0].ToString();

            CtrlsOper cOper = new CtrlsOper();
            // The value is written both to column 8 of the visible row and to the "stockCount"
            // field of its DataRowView, so the cell text and the bound row agree.
            cOper.SetDataGridCellText(pageConsume.dgNew, App.getDataGridCurItemIndex(pageConsume.dgNew), 8, stockCount);
            (pageConsume.dgNew.Items[App.getDataGridCurItemIndex(pageConsume.dgNew)] as DataRowView)["stockCount"] = stockCount;
            // Column 11 of the same row holds the consumption quantity, and both texts must parse
            // as integers. Example: stock 20 with consumption 25 gives 20 < 25, so for grid index
            // 2 the message names row 3.
            if (int.Parse(stockCount) < int.Parse(cOper.GetDataGridCellText(pageConsume.dgNew, App.getDataGridCurItemIndex(pageConsume.dgNew), 11)))
            {
                App.PageMessageBox("第" + (App.getDataGridCurItemIndex(pageConsume.dgNew) + 1).ToString() + "行消耗数量不能大于存栏数量！","");
            }
        }
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.methodName == "getStockCount")
                getStockCount(ob, cmRecv);
            else
            {
                if (cmRecv.aryList.Count == 0)
                {
                    App.PageMessageBox(cmRecv.msgRlt, "");
                    return;
                }
                PageConsume pageConsume = ob as PageConsume;
                DataTable dtRetrun = cmRecv.aryList[0] as DataTable;
                // Each replacement's returned table replaces dtRetrun. Both run before the branch
                // below, so the grid and the export get the same converted columns.
                dtRetrun = Method.Method.replaceYardRoomNumber(dtRetrun, "roomNumber", "id");
                dtRetrun = Method.Method.replaceType(dtRetrun, "warehouse", "入库仓库类型");

                if (!cmRecv.isExport)
                {
                    pageConsume.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    pageConsume.iCurrent = cmRecv.iTargetPageIndex;
                    // The navigation bar is shown only when the total is larger than one page. For
                    // example, with 30 rows per page, 45 records show it and 30 records hide it.
                    if (cmRecv.iAllDataCount > App.iRowsPerPage)
                    {
                        pageConsume.NavigationBar.Visibility = Visibility.Visible;
                        pageConsume.tbTotalPages.Text = "共 " + pageConsume.iMaxPageCount.ToString() + "页";
                        pageConsume.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                        pageConsume.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                    }
                    else
                    {
                        pageConsume.NavigationBar.Visibility = Visibility.Collapsed;
                    }
                    pageConsume.cmbPageGoTo.Items.Clear();
                    // Fills the go-to list with page numbers from 1 to iMaxPageCount. Pages count
                    // from 1, so a target page of 3 selects index 2.
                    for (int i = 0; i < pageConsume.iMaxPageCount; i++)
                    {
                        pageConsume.cmbPageGoTo.Items.Add(i + 1);
                    }
                    pageConsume.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    pageConsume.isSelectClick = true;
                    pageConsume.dgFind.ItemsSource = dtRetrun.DefaultView;
                }
                else //导出excel对话框.
                {
                    // BeginInvoke queues the export delegate held by App on the UI dispatcher with
                    // the converted table, the find grid and the title text, and returns without
                    // waiting.
                    App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dtRetrun, pageConsume.dgFind, "物料消耗", null, null);
                }
            }
        }

        /// <summary>
        /// Handles the reply to saving new rows. The returned table replaces dgFind's content, the
        /// page switches from the entry panel back to the query panel, and the entry grid and its
        /// error state are reset for the next entry.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageConsume pageConsume = ob as PageConsume;
            // The message box is reset before the empty check, so it is cleared on a failed save
            // too.
            pageConsume.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dtRetrun = cmRecv.aryList[0] as DataTable;
            dtRetrun = Method.Method.replaceYardRoomNumber(dtRetrun, "roomNumber", "id");
            dtRetrun = Method.Method.replaceType(dtRetrun, "warehouse", "入库仓库类型");
            pageConsume.dgFind.ItemsSource = dtRetrun.DefaultView;
            pageConsume.curDataGrid = "dgFind";
            pageConsume.dpSelect.Visibility = Visibility.Visible;
            pageConsume.dpNew.Visibility = Visibility.Collapsed;
            pageConsume.btnNew.Content = "录入";
            #region 为录入数据表格重建数据源(因为隐藏列的原因，无法设置CanUserAddRows为False,进入该录入界面时会默认增加一行).
            pageConsume.dgNew.CanUserAddRows = true; //易见内部增加行后会取消该属性.
            pageConsume.dgNew.ItemsSource = null; //解除绑定.
            Method.Method.removeTableAllRow(pageConsume.dtSourceNew);
            #endregion

            // The error list and the dictionary are cleared together, so no red marks from the
            // saved rows carry over.
            pageConsume.lstIntErr = null;
            pageConsume.dicCellErr.Clear(); //清空表格中错误标志.
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageConsume pageConsume = ob as PageConsume;
            // aryList[0] carries the deleted id. The first row of dgFind's table whose id text
            // equals it is removed and the loop stops; if no row matches, nothing changes.
            string idDel = cmRecv.aryList[0].ToString();
            DataTable dt = (pageConsume.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() == idDel)
                {
                    dt.Rows.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
