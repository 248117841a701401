/*
 * Applies server replies for the material inbound page to a PageFeedMateriel passed in as an
 * object. Each public method takes the page and a ClassMsg reply and updates the page's grids,
 * panels and error state from the reply's aryList, msgRlt and paging fields. CheckRepeat, Select,
 * Insert and Delete treat an empty aryList as failure and then only show msgRlt, while Edit treats
 * a non-empty msgRlt as failure. Select and Insert pass the returned table through replaceType on
 * its "warehouse" column and bind it to dgFind. Delete later removes a row from that same bound
 * table.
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
    public class C_t_feedMateriel
    {
        #region 物料入库
        // 判断重复
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            // An empty aryList means the check failed, so the reply text is shown and the page is
            // left unchanged.
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                PageFeedMateriel page = ob as PageFeedMateriel;
                // One element is a single-cell check whose value is a count of matches. Any other
                // element count is ignored, except the two-element batch form.
                if (cmRecv.aryList.Count == 1)
                {
                    // Int32.Parse throws unless the element is an integer string: "0" parses, but
                    // "" does not.
                    int iCount = Int32.Parse(cmRecv.aryList[0].ToString());
                    if (iCount > 0)
                    {
                        // 当前所选中的行，名称错误
                        if (page.OperMode == DataOperMode.None)
                            page.actionDicCellErr(page.dgCurChkCell, true, true);

                        // In Insert mode neither a duplicate nor a clean result changes anything
                        // here.
                        if (page.OperMode == DataOperMode.Insert)
                            return;

                        if (page.OperMode == DataOperMode.Edit)
                        {
                            // The "err" Tag stays on the update button until a later check with a
                            // zero count sets it back to null.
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
                    // In the batch form, element 0 is the list of int arrays and element 1 is the
                    // marker "batch". The list is stored on the page and handed to
                    // batchSetCellErr, and then exeAllCheckSuccessOper is called with false.
                    List<int[]> lstIntErr = cmRecv.aryList[0] as List<int[]>;

                    // 最后一次，所选中的定位cell
                    page.lstIntErr = lstIntErr;

                    // 批量标记错误的cell
                    page.batchSetCellErr(lstIntErr);

                    page.exeAllCheckSuccessOper(false);
                }
            }
        }

        // 查询
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageFeedMateriel page = ob as PageFeedMateriel;

            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;

                dt = Method.Method.replaceType(dt, "warehouse", "入库仓库类型");

                // With isExport set, the paging fields and dgFind are left alone. The table is
                // queued through the dispatcher to App.mothedNPOIExportDataGrid with dgFind and a
                // sheet title.
                if (!cmRecv.isExport)
                {
                    page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);    // 获取最大页数
                    page.iCurrent = cmRecv.iTargetPageIndex;     // 当前目标分页 通用

                    // 分页区
                    if (cmRecv.iAllDataCount > App.iRowsPerPage)
                    {
                        // The bar shows only when the total exceeds App.iRowsPerPage. If that were
                        // 20, 20 records would keep the bar collapsed and 21 would show it.
                        page.NavigationBar.Visibility = Visibility.Visible;
                        page.tbTotalPages.Text = "共 " + page.iMaxPageCount + "页";
                        page.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                        page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
                    }
                    else
                        page.NavigationBar.Visibility = Visibility.Collapsed;

                    // The jump list is rebuilt as 1..iMaxPageCount, so 4 pages give the items 1,
                    // 2, 3, 4.
                    page.cmbPageGoTo.Items.Clear();     // 分页列表

                    for (int i = 0; i < page.iMaxPageCount; i++)
                        page.cmbPageGoTo.Items.Add(i + 1);

                    // Pages are 1-based and the list is 0-based, so target page 3 selects index 2.
                    page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

                    // 允许区域性分页
                    page.isSelectClick = true;

                    page.dgFind.ItemsSource = dt.DefaultView;
                }
                else
                    Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "物料入库", null, null);
            }
        }

        // 导入
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageFeedMateriel page = ob as PageFeedMateriel;

            // operMessageBox(false) runs before the result is checked, so it runs on failure as
            // well as on success.
            page.operMessageBox(false);

            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;

                // 物料仓库类型
                dt = Method.Method.replaceType(dt, "warehouse", "入库仓库类型");

                // The returned table replaces whatever dgFind showed, and a later Delete searches
                // this table.
                page.dgFind.ItemsSource = dt.DefaultView;
                page.curDataGrid = "dgFind";

                // The page switches from the entry panel back to the query panel and resets the
                // toggle button text.
                page.dpSelect.Visibility = Visibility.Visible;
                page.dpNew.Visibility = Visibility.Collapsed;
                page.btnNew.Content = "录入";

                // 导入数据录入页
                page.dgNew.CanUserAddRows = true;
                page.dgNew.ItemsSource = null;

                // The entry grid's source table is emptied so the next entry starts blank.
                Method.Method.removeTableAllRow(page.dtSourceNew);

                // 重置错误类
                page.lstIntErr = null;
                // Clearing both lstIntErr and dicCellErr drops every cell mark that earlier
                // CheckRepeat replies set.
                page.dicCellErr.Clear();
            }
        }

        // 修改
        public void Edit(object ob, ClassMsg cmRecv)
        {
            PageFeedMateriel page = ob as PageFeedMateriel;

            // Only the "returnGoods_feedMateriel" reply is handled; any other methodName does
            // nothing.
            if (cmRecv.methodName == "returnGoods_feedMateriel")
            {
                if (cmRecv.msgRlt != "")
                    App.PageMessageBox(cmRecv.msgRlt);
                else
                {
                    page.finishEdit();
                    App.PageMessageBox("退料成功！");
                    // After the edit is finished, the page the user is on (iCurrent) is reloaded.
                    page.FindData(page.iCurrent, false);
                }
            }
        }

        // 删除
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                PageFeedMateriel page = ob as PageFeedMateriel;
                string strid = cmRecv.aryList[0].ToString();
                // dgFind.ItemsSource must be the DataView bound by Select or Insert; otherwise dv
                // is null.
                DataView dv = page.dgFind.ItemsSource as DataView;
                DataTable dt = dv.Table;

                // The loop finds the first row whose "id" text equals the returned id and removes
                // only that row. Returning right after RemoveAt stops the loop before indexes
                // shift. If no row matches, the table is unchanged.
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
