/*
 * Handles server replies for the sow allocation page. Each public method takes the page as an
 * object and a ClassMsg reply, casts the page to PageSowAllocation, and updates the page's grids,
 * paging controls or message area from msgRlt and aryList. CheckRepeat and Select route on the
 * reply's methodName, so the name carried by the reply decides which handler runs. dgFind, the
 * query grid, and dgNew, the entry grid, belong to the page. Insert and Delete change dgFind's
 * bound table in place. The ear-code lookups write into the dgNew row that contains dgCurChkCell.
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
    public class C_t_allocation
    {
        #region CheckRepeat 重复进行校验
        /// <summary>
        /// Fills the yard name and column number of the dgNew row that holds the checked cell,
        /// using the first returned row. A non-empty msgRlt is shown instead and nothing is
        /// written. On success the table needs at least one row.
        /// </summary>
        private void checkEarCodeOut(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageSowAllocation PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowAllocation;

            if (cmRecv.msgRlt != "")
            {
                PageCurr.operMessageBox(true, cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = (cmRecv.aryList[0] as DataTable);

                // The yard name is looked up from the room number. Column 7 gets columnNumber
                // unchanged.
                string YardName = Method.Method.getYardNameFromRoomNumber(dt.Rows[0]["roomNumber"].ToString());

                // The row index comes from walking up from the checked cell to its DataGridRow and
                // finding that row's item in dgNew, so cells 6 and 7 land on the row being edited.
                int rowNum = PageCurr.dgNew.Items.IndexOf(new CtrlsOper().GetParentObject<DataGridRow>(PageCurr.dgCurChkCell).Item);
                new CtrlsOper().SetDataGridCellText(PageCurr.dgNew, rowNum, 6, YardName);
                new CtrlsOper().SetDataGridCellText(PageCurr.dgNew, rowNum, 7, dt.Rows[0]["columnNumber"].ToString());
            }
        }

        /// <summary>
        /// Rebuilds the inRoomNumber combo choices as roomNumber-to-name pairs. On an error message
        /// the dictionary stays empty, so the combo is reset to no choices rather than kept as
        /// before.
        /// </summary>
        private void checkEarCodeIn(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageSowAllocation PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowAllocation;
            Dictionary<string, string> dic = new Dictionary<string, string>();


            if (cmRecv.msgRlt != "")
            {
                PageCurr.operMessageBox(true, cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // roomNumber values must be distinct, because Dictionary.Add throws on a
                    // repeated key.
                    dic.Add(dt.Rows[i]["roomNumber"].ToString(), dt.Rows[i]["name"].ToString());
                }
            }

            PageCurr.dgNew.resetComboxItemSource("inRoomNumber", dic);
        }

        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageSowAllocation PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowAllocation;
            // The message area is cleared first, so each reply starts from a blank message.
            PageCurr.operMessageBox(false, "");

            if (cmRecv.methodName == ("checkEarCodeOut"))
            {
                checkEarCodeOut(ob, cmRecv);
            }
            else if (cmRecv.methodName == ("checkEarCodeIn"))
            {
                checkEarCodeIn(ob, cmRecv);
            }
            else if (cmRecv.aryList.Count == 0 && cmRecv.msgRlt != "")
            {
                // Any other reply is shown only when it has no data and a non-empty message.
                // Otherwise it is ignored.
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
        }
        #endregion
        public void GetYardFromFarmCode(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageSowAllocation PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowAllocation;

            Dictionary<string, DataTable> dicDt = null;


        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            // An empty aryList shows msgRlt and leaves every grid untouched.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else if (cmRecv.methodName == "GetYardFromFarmCode")
            {
                GetYardFromFarmCode(ob, cmRecv);
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageSowAllocation PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowAllocation;
                DataTable dt = cmRecv.aryList[0] as DataTable;


                // Paging controls change only for on-screen queries, so an export leaves the
                // current page state as it was.
                if (!cmRecv.isExport)
                {
                    PageCurr.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    PageCurr.iCurrent = cmRecv.iTargetPageIndex;
                    // The navigation bar appears only when the total exceeds one page of
                    // App.iRowsPerPage rows. For example, with 20 per page, 20 rows hide it and 21
                    // show it.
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

                    // The go-to combo lists pages 1 to iMaxPageCount. The 1-based target page maps
                    // to a 0-based index, so page 3 selects index 2.
                    PageCurr.cmbPageGoTo.Items.Clear();
                    for (int i = 0; i < PageCurr.iMaxPageCount; i++)
                    {
                        PageCurr.cmbPageGoTo.Items.Add(i + 1);
                    }
                    PageCurr.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    PageCurr.isSelectClick = true;
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // farmName is filled from farmCode for every row before the table is shown or
                    // exported.
                    dt.Rows[i]["farmName"] = Method.Method.getFarmNameFromCode(dt.Rows[i]["farmCode"].ToString());
                }

                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");

                if (!cmRecv.isExport)
                {
                    PageCurr.dgFind.ItemsSource = dt.DefaultView;
                }
                else
                {
                    // The export is queued on the UI dispatcher with the table, dgFind and a sheet
                    // title. It runs after this handler returns, and dgFind is not rebound.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, PageCurr.dgFind, "母猪调拨", null, null });
                }


            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageSowAllocation PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowAllocation;
            //删除提示信息
            PageCurr.operMessageBox(false, "");

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // On success the returned table replaces dgFind's contents and the page switches
                // back to the query panel. The entry grid is detached before its source table is
                // emptied, ready for the next entry.
                DataTable dt = cmRecv.aryList[0] as DataTable;

                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");

                PageCurr.dgFind.ItemsSource = dt.DefaultView;

                PageCurr.curDataGrid = "dgFind";
                //界面处理
                PageCurr.dpSelect.Visibility = Visibility.Visible;
                PageCurr.dpNew.Visibility = Visibility.Collapsed;
                PageCurr.btnNew.Content = "录入";
                //添加界面状态更新
                PageCurr.dgNew.CanUserAddRows = true;
                PageCurr.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(PageCurr.dtSourceNew);
            }

        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageSowAllocation PageCurr = ob as Pages.PagesClient.SowPigManager.PageSowAllocation;
                //执行删除操作
                String id = cmRecv.aryList[0].ToString();
                // aryList[0] holds the deleted id. Only the first dgFind row whose id text matches
                // is removed from the bound table, so the view drops it without a new query.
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
