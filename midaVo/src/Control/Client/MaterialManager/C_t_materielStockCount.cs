/*
 * Applies server replies for the material stock page to a PageMaterielStockCount. Select fills a
 * paged dgFind, or queues an export, after passing the "warehouse" column through replaceType.
 * Edit routes settle and unsettle replies by methodName to two handlers. Each handler updates one
 * row's status and balance date, closes the settlement window, and, when the reply includes them,
 * refreshes that row's stockCount and replaces App.dt_t_feedMateriel. CheckRepeat, Insert and
 * Delete have empty bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModule;
using System.Data;
using System.Windows;
using midaVo.Pages.PagesClient.MaterialManager;
using System.Windows.Controls;

namespace midaVo.Control.Client.MaterialManager
{
    public class C_t_materielStockCount
    {
        #region 物料库存
        // 判断重复
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            
        }

        // 查询
        public void Select(object ob, ClassMsg cmRecv)
        {
            // The page is cast before the reply is checked; the cast is used in both branches.
            PageMaterielStockCount page = ob as PageMaterielStockCount;
            if (cmRecv.aryList.Count == 0)
                App.PageMessageBox(cmRecv.msgRlt);
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;

                // The extra "orderCode" argument matches the one in the stocktaking search's
                // replaceType call.
                dt = Method.Method.replaceType(dt, "warehouse", "入库仓库类型", "orderCode");

                // When exporting, the table is queued to the export delegate on the dispatcher,
                // and paging stays as it was.
                if (!cmRecv.isExport)
                {
                    page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);    // 获取最大页数
                    page.iCurrent = cmRecv.iTargetPageIndex;     // 当前目标分页 通用

                    // 分页区
                    if (cmRecv.iAllDataCount > App.iRowsPerPage)
                    {
                        // The bar is shown only when the total exceeds App.iRowsPerPage; otherwise
                        // it collapses.
                        page.NavigationBar.Visibility = Visibility.Visible;
                        page.tbTotalPages.Text = "共 " + page.iMaxPageCount + "页";
                        page.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                        page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
                    }
                    else
                        page.NavigationBar.Visibility = Visibility.Collapsed;

                    page.cmbPageGoTo.Items.Clear();     // 分页列表

                    // The jump list is rebuilt as 1..iMaxPageCount, and target page N selects
                    // index N-1; for example, page 1 selects index 0.
                    for (int i = 0; i < page.iMaxPageCount; i++)
                        page.cmbPageGoTo.Items.Add(i + 1);

                    page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

                    // 允许区域性分页
                    page.isSelectClick = true;

                    page.dgFind.ItemsSource = dt.DefaultView;

                }
                else
                    Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "物料库存", null, null);
            }
        }

        // 导入
        public void Insert(object ob, ClassMsg cmRecv)
        {
            
        }

        // 修改
        public void updateMaterialBySettlement(object ob, ClassMsg cmRecv)
        {
            // For settlement replies, success means msgRlt is exactly ""; any other value is shown
            // as an error.
            if (cmRecv.msgRlt != "")
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                PageMaterielStockCount page = ob as PageMaterielStockCount;

                // aryList[0] must be a dictionary. "balanceDate" is required, while "t_stockCount"
                // and "t_feedMateriel" are optional. The row index comes from
                // bdSettlementWindow.Tag and is applied to the underlying table's Rows, so it must
                // be a table position, not a position in a sorted view.
                Dictionary<string, object> dic = cmRecv.aryList[0] as Dictionary<string, object>;

                // 更改cell显示
                int selIndex = Int32.Parse(page.bdSettlementWindow.Tag.ToString());
                (page.dgFind.ItemsSource as DataView).Table.Rows[selIndex]["status"] = "已结算";
                (page.dgFind.ItemsSource as DataView).Table.Rows[selIndex]["balanceDate"] = dic["balanceDate"].ToString();

                // 关闭窗口
                page.spBG.Visibility = Visibility.Collapsed;
                // The settlement window and its background are hidden before the optional totals
                // are applied.
                page.bdSettlementWindow.Visibility = Visibility.Collapsed;

                // v1 and v2 only test whether each key is present. Count() evaluates them below,
                // which has the same effect as ContainsKey.
                var v1 = from kvp in dic
                         where kvp.Key == "t_stockCount"
                         select kvp;

                var v2 = from kvp in dic
                         where kvp.Key == "t_feedMateriel"
                         select kvp;

                // 存栏只有全部消化时，才会影响“合计”
                if (v1.Count() != 0)
                {
                    // The first cell of the returned stock table becomes the row's stockCount.
                    DataTable dt_t_stockCount = dic["t_stockCount"] as DataTable;
                    (page.dgFind.ItemsSource as DataView).Table.Rows[selIndex]["stockCount"] = dt_t_stockCount.Rows[0][0].ToString();
                }

                if (v2.Count() != 0)
                {
                    // The returned table replaces the App-level feed material table as a whole.
                    DataTable dt_t_feedMateriel = dic["t_feedMateriel"] as DataTable;
                    // 更新缓存中的物料  而 物料库存“合计” 要根据物料入库一同更新
                    App.dt_t_feedMateriel = dt_t_feedMateriel;
                }

                // The success message appears only after the row and the App-level table are
                // updated.
                App.PageMessageBox("结算成功！");
            }
        }

        // 删除结算
        public void deleteMaterielBySettlement(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.msgRlt != "")
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                PageMaterielStockCount page = ob as PageMaterielStockCount;

                // Unlike settling, this reply supplies the row index itself in its "selIndex"
                // entry rather than through the window's Tag.
                Dictionary<string, object> dic = cmRecv.aryList[0] as Dictionary<string, object>;

                // 更改cell显示
                int selIndex = Int32.Parse(dic["selIndex"].ToString());
                (page.dgFind.ItemsSource as DataView).Table.Rows[selIndex]["status"] = "未结算";
                (page.dgFind.ItemsSource as DataView).Table.Rows[selIndex]["balanceDate"] = "";

                // 关闭窗口
                page.spBG.Visibility = Visibility.Collapsed;
                // Closing the window and refreshing the optional totals follow the same steps as
                // settling.
                page.bdSettlementWindow.Visibility = Visibility.Collapsed;

                var v1 = from kvp in dic
                         where kvp.Key == "t_stockCount"
                         select kvp;

                var v2 = from kvp in dic
                         where kvp.Key == "t_feedMateriel"
                         select kvp;

                // 存栏只有全部消化时，才会影响“合计”
                if (v1.Count() != 0)
                {
                    // The row's stockCount is refreshed only when the reply includes
                    // "t_stockCount".
                    DataTable dt_t_stockCount = dic["t_stockCount"] as DataTable;
                    (page.dgFind.ItemsSource as DataView).Table.Rows[selIndex]["stockCount"] = dt_t_stockCount.Rows[0][0].ToString();
                }

                if (v2.Count() != 0)
                {
                    // App.dt_t_feedMateriel is replaced only when the reply includes
                    // "t_feedMateriel".
                    DataTable dt_t_feedMateriel = dic["t_feedMateriel"] as DataTable;
                    // 更新缓存中的物料  而 物料库存“合计” 要根据物料入库一同更新
                    App.dt_t_feedMateriel = dt_t_feedMateriel;
                }

                App.PageMessageBox("删除结算成功！");
            }
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
            // Only these two methodName values are handled; any other Edit reply does nothing.
            if (cmRecv.methodName == "updateMaterialBySettlement")
                updateMaterialBySettlement(ob, cmRecv);
            else if (cmRecv.methodName == "deleteMaterielBySettlement")
                deleteMaterielBySettlement(ob, cmRecv);
        }

        // 删除
        public void Delete(object ob, ClassMsg cmRecv)
        {
            
        }
        #endregion
    }
}
