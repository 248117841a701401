/*
 * Turns each server reply for the backfat measurement page into updates on that page: the page
 * arrives as an object and the reply as a ClassMsg. Select, Insert and Edit take the DataTable in
 * aryList[0] and pass it through the Method helpers to swap dartType codes and roomNumber ids
 * before binding. Edit and Delete change dgFind's current table in place. They only work after
 * Select or Insert has bound dgFind to a DataView. In Select, Insert, Edit and Delete, an empty
 * aryList means failure, and msgRlt is shown in a popup.
 */
using System;
using System.Data;

using System.Windows.Controls;
using System.Windows;

using midaVo.Method;

using DataModule;


namespace midaVo.Control.Client.SowPigManager
{
    /// <summary>
    /// Handles server replies for the backfat measurement page. ob must be a PageBackDart.
    /// </summary>
    public class C_t_backDart
    {
        #region CheckRepeat 重复进行校验
        /// <summary>
        /// Acts only when a message is returned: it clears the inline message and shows a popup
        /// instead. An empty msgRlt leaves the page as is.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            //1.插入重复信息检验
            if (cmRecv.msgRlt != "")
            {
                Pages.PagesClient.SowPigManager.PageBackDart PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackDart;
                PageCurr.operMessageBox(false, "");
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the paging controls from the total row count and target page, then either shows
        /// the rows or exports them.
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageBackDart PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackDart;
                DataTable dt = cmRecv.aryList[0] as DataTable;

                //基础数据替换
                dt = Method.Method.replaceType(dt, "dartType", "背膘检测阶段", "");
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");

                // Here dgFind is only rebound on this branch, so an export reply leaves the shown
                // rows unchanged.
                if (!cmRecv.isExport)
                {
                    // The page count is derived from iAllDataCount, and iCurrent follows the page
                    // the server actually returned.
                    PageCurr.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    PageCurr.iCurrent = cmRecv.iTargetPageIndex;
                    // The navigation bar appears only when rows overflow one page. For example, 25
                    // rows with 20 per page shows it, and 20 rows hides it.
                    if (cmRecv.iAllDataCount > App.iRowsPerPage)
                    {
                        PageCurr.NavigationBar.Visibility = Visibility.Visible;
                        PageCurr.tbTotalPages.Text = "共 " + PageCurr.iMaxPageCount + "页";
                        PageCurr.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                        PageCurr.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
                    }
                    else
                    {
                        PageCurr.NavigationBar.Visibility = Visibility.Collapsed;
                    }

                    // The jump list is refilled with pages 1 to iMaxPageCount. SelectedIndex is
                    // zero-based, so target page 3 selects index 2.
                    PageCurr.cmbPageGoTo.Items.Clear();
                    for (int i = 0; i < PageCurr.iMaxPageCount; i++)
                    {
                        PageCurr.cmbPageGoTo.Items.Add(i + 1);
                    }
                    PageCurr.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    PageCurr.isSelectClick = true;



                    PageCurr.dgFind.ItemsSource = dt.DefaultView;
                }
                else
                {
                    // The export is queued on the UI dispatcher rather than run inline. It
                    // receives the already-converted table and dgFind.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, PageCurr.dgFind, "背膘检测", null, null });
                }
            }
        }

        /// <summary>
        /// The inline message is cleared before the count check, so a failed insert also drops it
        /// in favour of the popup.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageBackDart PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackDart;
            //删除提示信息
            PageCurr.operMessageBox(false, "");

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt = Method.Method.replaceType(dt, "dartType", "背膘检测阶段", "");
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                // dgFind is rebound to the table returned by the server, replacing whatever query
                // result was shown.
                PageCurr.dgFind.ItemsSource = dt.DefaultView;


                PageCurr.operMessageBox(false, "");
                // These steps switch from the entry panel back to the query panel and reset the
                // button caption.
                PageCurr.curDataGrid = "dgFind";
                //界面处理
                PageCurr.dpSelect.Visibility = Visibility.Visible;
                PageCurr.dpNew.Visibility = Visibility.Collapsed;
                PageCurr.btnNew.Content = "录入";
                //添加界面状态更新
                PageCurr.dgNew.CanUserAddRows = true;
                // The entry grid is unbound and its source table emptied. Stored validation
                // results are also dropped, so the next entry starts with no leftover rows or cell
                // errors.
                PageCurr.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(PageCurr.dtSourceNew);
                //校验后的正确错误记录
                PageCurr.lstIntErr = null;
                PageCurr.dicCellErr.Clear();
            }

        }

        /// <summary>
        /// Replaces the matching row of the shown table with the server's updated row, keeping the
        /// grid's order and paging.
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageBackDart PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackDart;
                //此处更新DataGrid里面的内容
                DataTable dt = cmRecv.aryList[0] as DataTable;

                // Same replacements as Select and Insert, so the edited row shows names too.
                dt = Method.Method.replaceType(dt, "dartType", "背膘检测阶段", "");
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                //修改初始数据源
                DataTable dtSource = ((PageCurr.dgFind.ItemsSource) as DataView).Table;
                for (int i = 0; i < dtSource.Rows.Count; i++)
                {
                    // Ids are compared as text, and only the first match is replaced.
                    if (dtSource.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
                    {
                        if (dtSource.Columns.IndexOf("rowNum") != -1)
                        {
                            // The server row lacks rowNum. It is inserted at position 0 with the
                            // old value so the ItemArray copy below lines up column for column.
                            dt.Columns.Add("rowNum").SetOrdinal(0);
                            dt.Rows[0]["rowNum"] = dtSource.Rows[i]["rowNum"].ToString();
                        }

                        // ItemArray assigns by position, so the reply's columns must match
                        // dgFind's table in count and order.
                        dtSource.Rows[i].ItemArray = dt.Rows[0].ItemArray;
                        break;
                    }
                }//数据更新完成
                 //刷新DataGrid里面的内容
                PageCurr.dgFind.ItemsSource = dtSource.DefaultView;
                // finishEdit runs even if no row in dgFind matched.
                PageCurr.finishEdit();
            }
        }

        /// <summary>
        /// Here aryList[0] holds the deleted record's id rather than a DataTable.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageBackDart PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackDart;
                //执行删除操作
                String id = cmRecv.aryList[0].ToString();
                // Only the first row whose id text matches is removed. No match leaves the grid
                // unchanged.
                DataTable dt = ((PageCurr.dgFind.ItemsSource) as DataView).Table;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["id"].ToString() == id)
                    {

                        // Breaking right after RemoveAt avoids reading rows whose indexes have
                        // just shifted.
                        dt.Rows.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }
}
