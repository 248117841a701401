/*
 * Applies server replies for the sow move page (PageMove) to its controls. Each handler takes the
 * page as an object plus the ClassMsg reply, and mostly treats an empty aryList as failure by
 * showing msgRlt. Otherwise it reads the first list element: a DataTable for queries, inserts and
 * edits, and an id for deletes. Before display, moveType codes become text and both room number
 * columns go through replaceYardRoomNumber. Select also serves the ear code check for new rows and
 * the paged query, whose result may be exported instead of shown.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DataModule;
using midaVo.Method;
using midaVo.Pages.PagesClient.SowPigManager;

namespace midaVo.Control.Client.SowPigManager
{
    public class C_t_move
    {
        public C_t_move()
        {
        }
        #region 母猪转舍表 t_move
        /// <summary>
        /// Closes the page's operation message box first. For a checkBatch reply, an empty msgRlt
        /// means the batch shift succeeded and nothing is shown; any other text is shown as it is.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            PageMove page = ob as PageMove;
            page.operMessageBox(false, "");
            if (cmRecv.methodName == "checkBatch")
            {
                String str = cmRecv.msgRlt;
                if (str == "")
                { //平移批次成功
                }
                else
                {
                    App.PageMessageBox(str);
                }
            }
        }

        /// <summary>
        /// aryList is cast to ArrayList. An empty list shows msgRlt and leaves every grid as it
        /// was.
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                Pages.PagesClient.SowPigManager.PageMove page = ob as Pages.PagesClient.SowPigManager.PageMove;
                if (cmRecv.methodName == "checkEarCode")
                {
                    // For checkEarCode, no row means the ear code is unknown, and a mark of "0"
                    // means the sow has died or been culled. Both cases stop here without touching
                    // dgNew.
                    if (dt.Rows.Count == 0)
                    {
                        App.PageMessageBox("系统不存在此母猪耳号");
                        return;
                    }
                    if (dt.Rows[0]["mark"].ToString() == "0")
                    {
                        App.PageMessageBox("此耳号的母猪已死亡或淘汰");
                        return;
                    }
                    // Only when dgNew has a current row are cells 4, 5 and 6 of that row filled
                    // with the yard name derived from the sow's roomNumber, its pigStatus and its
                    // days. These indexes must follow the dgNew column order.
                    if (page.dgNew.CurrentItem != null)
                    {
                        Method.CtrlsOper ctrlsOper = new Method.CtrlsOper();
                        String yardName = Method.Method.getYardNameFromRoomNumber(dt.Rows[0]["roomNumber"].ToString());
                        String pigStatus = dt.Rows[0]["pigStatus"].ToString();
                        String days = dt.Rows[0]["days"].ToString();
                        ctrlsOper.SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 4, yardName);
                        ctrlsOper.SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 5, pigStatus);
                        ctrlsOper.SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 6, days);
                    }
                }
                //分页设置
                if (cmRecv.methodName == "findListByCondition")
                {
                    if (cmRecv.isExport == false)
                    {
                        // Paging controls are updated only for on-screen queries, not for exports,
                        // so an export leaves the visible page state as it was.
                        page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                        page.iCurrent = cmRecv.iTargetPageIndex; ;

                        // The navigation bar shows only when the total row count exceeds
                        // App.iRowsPerPage; a result that fits on one page needs no paging.
                        if (cmRecv.iAllDataCount > App.iRowsPerPage)
                        {
                            page.NavigationBar.Visibility = Visibility.Visible;
                            page.tbTotalPages.Text = "共 " + page.iMaxPageCount.ToString() + "页";
                            page.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                            page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                        }
                        else
                        {
                            page.NavigationBar.Visibility = Visibility.Collapsed;
                        }

                        page.cmbPageGoTo.Items.Clear();
                        for (int i = 0; i < page.iMaxPageCount; i++)
                        {
                            page.cmbPageGoTo.Items.Add(i + 1);
                        }
                        // Page numbers are 1-based while the combo index is 0-based: a target page
                        // of 3 selects index 2, which holds the item 3.
                        page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                        page.isSelectClick = true;
                    }

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // moveType "0" becomes 调舍 and any other value becomes 临产, so the column
                        // holds text from here on.
                        dt.Rows[i]["moveType"] = dt.Rows[i]["moveType"].ToString() == "0" ? "调舍" : "临产";
                    }
                    dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                    dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");

                    if (cmRecv.isExport == false)
                    {
                        page.dgFind.ItemsSource = dt.DefaultView;
                    }
                    else
                    {
                        //导出Excel到文件  mothedNPOIExportDataGrid
                        Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "母猪转舍", null, null);
                    }
                }
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageMove page = ob as PageMove;
            page.operMessageBox(false, "");
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {

                // An insert reply returns the refreshed list, which is converted the same way as
                // in Select and shown in dgFind.
                DataTable dt = cmRecv.aryList[0] as DataTable;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["moveType"] = dt.Rows[i]["moveType"].ToString() == "0" ? "调舍" : "临产";
                }
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
                page.dgFind.ItemsSource = dt.DefaultView;
                //界面状态修改
                page.curDataGrid = "dgFind";
                page.dpSelect.Visibility = Visibility.Visible;
                page.dpNew.Visibility = Visibility.Collapsed;
                page.btnNew.Content = "录入";
                page.dgNew.CanUserAddRows = true;
                page.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(page.dtSourceNew);
            }
        }
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageMove page = ob as Pages.PagesClient.SowPigManager.PageMove;
                // The edited row comes back alone. After the same conversions, it replaces the
                // dgFind row with the same id in place, so the grid keeps its current page and
                // order.
                DataTable dtEdit = cmRecv.aryList[0] as DataTable;
                for (int i = 0; i < dtEdit.Rows.Count; i++)
                {
                    dtEdit.Rows[i]["moveType"] = dtEdit.Rows[i]["moveType"].ToString() == "0" ? "调舍" : "临产";
                }
                dtEdit = Method.Method.replaceYardRoomNumber(dtEdit, "roomNumber", "id");
                dtEdit = Method.Method.replaceYardRoomNumber(dtEdit, "inRoomNumber", "id");
                DataTable dtGrid = (page.dgFind.ItemsSource as DataView).Table;
                for (int i = 0; i < dtGrid.Rows.Count; i++)
                {
                    if (dtGrid.Rows[i]["id"].ToString() == dtEdit.Rows[0]["id"].ToString())
                    {
                        // ItemArray copies values by position. When the grid table has a rowNum
                        // column, one is inserted at position 0 of the edited table and given the
                        // grid row's number, so both column lists line up.
                        if (dtGrid.Columns.IndexOf("rowNum") != -1)
                        {
                            dtEdit.Columns.Add("rowNum").SetOrdinal(0);
                            dtEdit.Rows[0]["rowNum"] = dtGrid.Rows[i]["rowNum"].ToString();
                        }
                        dtGrid.Rows[i].ItemArray = dtEdit.Rows[0].ItemArray;
                        break;
                    }
                }
                page.dgFind.ItemsSource = dtGrid.DefaultView;
                page.finishEdit();
            }
        }
        public void Delete(object ob, ClassMsg cmRecv)
        {
            // Removes the first grid row whose id matches aryList[0]. An empty reply list does
            // nothing and shows no message.
            if (((ArrayList)cmRecv.aryList).Count != 0)
            {
                Pages.PagesClient.SowPigManager.PageMove page = ob as Pages.PagesClient.SowPigManager.PageMove;
                String id = cmRecv.aryList[0].ToString();
                DataTable dtGrid = (page.dgFind.ItemsSource as DataView).Table;
                for (int i = 0; i < dtGrid.Rows.Count; i++)
                {
                    if (dtGrid.Rows[i]["id"].ToString() == id)
                    {
                        dtGrid.Rows.RemoveAt(i);
                        break;
                    }
                }
            }

        }
        #endregion


    }
}
