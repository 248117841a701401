/*
 * Handles server replies for the sow departure page (PageSowDeparture). Each handler casts the
 * page argument, reads msgRlt and aryList from the ClassMsg reply, and updates the page.
 * CheckRepeat carries most of the logic. It routes two named ear-code checks to private handlers.
 * It reads a single-item reply as an error count for one cell or for the edit form. It reads a
 * two-item reply tagged "batch" as a list of errors across the entry grid, which decides whether
 * saving is enabled. Select, Insert and Edit all turn departureCause, pigStatus, departureType and
 * roomNumber into display text with the same four steps, so rows look alike wherever they come
 * from. Delete removes a row from dgFind's bound table.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Windows.Controls;
using System.Windows;
using midaVo.Method;

using DataModule;


namespace midaVo.Control.Client.SowPigManager
{
    public class C_t_departure
    {
        #region CheckRepeat 重复进行校验
        /// <summary>
        /// A non-empty msgRlt is shown in the page message area. An empty one leaves the area
        /// unchanged.
        /// </summary>
        private void checkEarCode(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageSowDeparture PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowDeparture;

            if (cmRecv.msgRlt != "")
            {
                PageCurr.operMessageBox(true, cmRecv.msgRlt);
            }
        }

        private void checkEarCodeForSingle(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageSowDeparture PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowDeparture;


            // aryList[0] is a string when the server sends a message instead of data. Otherwise it
            // is a table, and its first row's roomNumber goes into column 8 of the dgNew row that
            // holds the checked cell.
            if (cmRecv.aryList[0] is string)
            {
                App.PageMessageBox(cmRecv.aryList[0].ToString(), "");
            }
            else
            {
                // The row index comes from walking up from dgCurChkCell to its DataGridRow and
                // finding that row's item in dgNew.
                int rowNum = PageCurr.dgNew.Items.IndexOf(new CtrlsOper().GetParentObject<DataGridRow>(PageCurr.dgCurChkCell).Item);
                new CtrlsOper().SetDataGridCellText(PageCurr.dgNew, rowNum, 8, (cmRecv.aryList[0] as DataTable).Rows[0]["roomNumber"].ToString());
            }
        }

        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            // Routing uses the method name first. Count-based handling applies only to replies
            // from other methods.
            string curMethodName = cmRecv.methodName;

            if (curMethodName == "checkEarCode")
            {
                checkEarCode(ob, cmRecv);
            }
            else if (curMethodName == "checkEarCodeForSingle")
            {
                checkEarCodeForSingle(ob, cmRecv);
            }
            else if (cmRecv.aryList.Count == 0)
            {
                // Other replies without data just show msgRlt.
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else 
            {
                Pages.PagesClient.SowPigManager.PageSowDeparture PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowDeparture;

                if (cmRecv.aryList.Count == 1)
                {
                    // A single item is an error count. int.Parse needs it to be integer text and
                    // throws otherwise.
                    int iErrCount = int.Parse(cmRecv.aryList[0].ToString());

                    if (iErrCount > 0) //如果大于零，则说明有重复的
                    {
                        // In plain entry mode (DataOperMode.None) the checked cell is flagged. In
                        // edit mode the flag is the update button's Tag. Any other mode changes
                        // nothing.
                        if (PageCurr.OperMode == DataOperMode.None)
                        {
                            PageCurr.actionDicCellErr(PageCurr.dgCurChkCell, true);
                        }
                        else if (PageCurr.OperMode == DataOperMode.Edit)
                        {
                            PageCurr.btnUpdate.Tag = "err";
                        }
                    }
                    else  //说明没有重复的，应该校验通过
                    {
                        if (PageCurr.OperMode == DataOperMode.None)
                        {
                            // The pass case clears the same flag that the fail case sets, so an
                            // earlier error mark is removed once the value passes.
                            PageCurr.actionDicCellErr(PageCurr.dgCurChkCell, false);
                        }
                        else if (PageCurr.OperMode == DataOperMode.Edit)
                        {
                            PageCurr.btnUpdate.Tag = null;
                        }
                    }
                }

                else if (cmRecv.aryList.Count == 2 && cmRecv.aryList[1].ToString() == "batch")
                {
                    // A "batch" reply carries a list of int arrays. An empty list means every row
                    // passed.
                    List<int[]> lstIntErr = cmRecv.aryList[0] as List<int[]>;

                    //如果校验都完成了
                    if (lstIntErr.Count == 0)
                    {
                        // On full success the check result is set, Save is enabled and the stored
                        // error list is cleared before exeAllCheckSuccessOper(true) runs.
                        PageCurr.blnCheckRlt = true;
                        PageCurr.btnSave.IsEnabled = true;
                        PageCurr.lstIntErr = null;
                        PageCurr.exeAllCheckSuccessOper(true);
                    }
                    else //未全部校验完成的说明，有错误发生
                    {
                        // On failure the list is kept on the page and handed to batchSetCellErr to
                        // mark the cells. Save is not enabled here.
                        PageCurr.lstIntErr = lstIntErr;
                        PageCurr.batchSetCellErr(lstIntErr);
                        PageCurr.exeAllCheckSuccessOper(false);
                    }
                }

            }


        }
        #endregion

        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                // An empty aryList shows msgRlt and leaves the grid as it is.
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageSowDeparture PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowDeparture;
                DataTable dt = cmRecv.aryList[0] as DataTable;

                //普通操作
                //计算总页数 20一页
                //总数据大于20
                if (!cmRecv.isExport)
                {
                    // Paging controls change only for on-screen queries. The navigation bar
                    // appears only when the total exceeds App.iRowsPerPage, and the 1-based target
                    // page maps to combo index page minus one.
                    PageCurr.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    PageCurr.iCurrent = cmRecv.iTargetPageIndex;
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

                    PageCurr.cmbPageGoTo.Items.Clear();
                    // The go-to combo is refilled with pages 1 to iMaxPageCount. For example, 3
                    // pages give the items 1, 2 and 3.
                    for (int i = 0; i < PageCurr.iMaxPageCount; i++)
                    {
                        PageCurr.cmbPageGoTo.Items.Add(i + 1);
                    }
                    PageCurr.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    PageCurr.isSelectClick = true;
                }

                // Code columns are replaced with display text in a fixed order: departureCause by
                // name, pigStatus and departureType from their type lists, then roomNumber.
                dt = Method.Method.replaceNameFromSowDepartureCause(dt, "departureCause");
                dt = Method.Method.replaceType(dt, "pigStatus", "母猪阶段", "");
                dt = Method.Method.replaceType(dt, "departureType", "母猪死淘类型", "");
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");

                if (!cmRecv.isExport)
                {
                    PageCurr.dgFind.ItemsSource = dt.DefaultView;
                }
                else
                {
                    // The export is queued on the UI dispatcher with the translated table and
                    // dgFind. It runs after this handler returns, and dgFind is not rebound.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, PageCurr.dgFind, "母猪死淘", null, null });
                }
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageSowDeparture PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowDeparture;
            //删除提示信息
            PageCurr.operMessageBox(false, "");

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // New rows get the same four translations as query results before they replace
                // dgFind's contents. The page then returns to the query panel.
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt = Method.Method.replaceNameFromSowDepartureCause(dt, "departureCause");
                dt = Method.Method.replaceType(dt, "pigStatus", "母猪阶段", "");
                dt = Method.Method.replaceType(dt, "departureType", "母猪死淘类型", "");
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                PageCurr.dgFind.ItemsSource = dt.DefaultView;
                PageCurr.curDataGrid = "dgFind";
                //界面处理
                PageCurr.dpSelect.Visibility = Visibility.Visible;
                PageCurr.dpNew.Visibility = Visibility.Collapsed;
                PageCurr.btnNew.Content = "录入";
                //添加界面状态更新
                PageCurr.dgNew.CanUserAddRows = true;
                // The entry grid is detached before its source table is emptied, so the next entry
                // starts clean.
                PageCurr.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(PageCurr.dtSourceNew);
            }

        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageSowDeparture PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowDeparture;
                //此处更新DataGrid里面的内容
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt = Method.Method.replaceNameFromSowDepartureCause(dt, "departureCause");
                dt = Method.Method.replaceType(dt, "pigStatus", "母猪阶段", "");
                dt = Method.Method.replaceType(dt, "departureType", "母猪死淘类型", "");
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");

                // mark becomes 启用 only for the text "True". Any other value becomes 禁用, including
                // an empty or DBNull value, whose text is empty.
                dt.Rows[0]["mark"] = dt.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";
                //修改初始数据源
                DataTable dtSource = ((PageCurr.dgFind.ItemsSource) as DataView).Table;
                for (int i = 0; i < dtSource.Rows.Count; i++)
                {
                    if (dtSource.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
                    {
                        // The ItemArray copy is positional. When dgFind's table carries rowNum,
                        // the reply table gets that column first with the old row number so the
                        // columns line up and the numbering is kept.
                        if (dtSource.Columns.IndexOf("rowNum") != -1)
                        {
                            dt.Columns.Add("rowNum").SetOrdinal(0);
                            dt.Rows[0]["rowNum"] = dtSource.Rows[i]["rowNum"].ToString();
                        }
                        // Only the first row with a matching id is overwritten, and the break ends
                        // the scan.
                        dtSource.Rows[i].ItemArray = dt.Rows[0].ItemArray;
                        break;
                    }
                }//数据更新完成
                 //刷新DataGrid里面的内容
                PageCurr.dgFind.ItemsSource = dtSource.DefaultView;
                // finishEdit runs after dgFind is rebound to the updated table.
                PageCurr.finishEdit();
            }
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageSowDeparture PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowDeparture;
                //执行删除操作
                String id = cmRecv.aryList[0].ToString();
                // aryList[0] holds the deleted id. Only the first dgFind row whose id text matches
                // is removed from the bound table.
                DataTable dt = ((PageCurr.dgFind.ItemsSource) as DataView).Table;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["id"].ToString() == id)
                    {
                        dt.Rows.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }
}
