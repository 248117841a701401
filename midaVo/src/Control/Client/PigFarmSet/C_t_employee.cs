/*
 * Applies server replies for the employee page to its grids and paging controls. Each public
 * method receives the PageEmployee page as ob and a ClassMsg reply, and shows msgRlt and stops
 * when aryList is empty. Select, Insert and Edit pass the returned table through the post and
 * education replacements before it reaches dgFind, so the grid shows the replaced values. Edit and
 * Delete find the affected row in dgFind's bound table by the text of its id column.
 */
using DataModule;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Controls;
using midaVo.Method;
using System.Data;
using midaVo.Pages.PagesClient.PigFarmSet;
using System.Windows;

namespace midaVo.Control.Client.PigFarmSet
{
    /// <summary>
    /// c_employee 的摘要说明
    /// </summary>
    public class C_t_employee
    {
        /// <summary>
        /// Reads aryList by its shape: a single count of matching records, or a two-item list
        /// ending in "batch" with the error cells of a whole-grid check. Any other shape is
        /// ignored. Only the None mode reacts to a single count, by setting or clearing the error
        /// mark on the cell under check; Insert, InsertOver and Edit leave the page unchanged.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            PageEmployee pageEmployee = ob as PageEmployee;
            if (cmRecv.aryList.Count == 1)
            {
                // The text must be an integer. For example, "1" parses to 1 and marks the cell,
                // while "0" clears it.
                int iRecordCount = int.Parse(cmRecv.aryList[0].ToString());
                if (iRecordCount > 0)
                {
                    if (pageEmployee.OperMode == DataOperMode.None)
                    {
                        pageEmployee.actionDicCellErr(pageEmployee.dgCurChkCell, true, true);
                    }
                    else if (pageEmployee.OperMode == DataOperMode.Insert || pageEmployee.OperMode == DataOperMode.InsertOver) //新增时验证编号，并不提示有错误(单行验证不提示，双击单元格提示)。
                    {

                    }
                    else if (pageEmployee.OperMode == DataOperMode.Edit)
                    {

                    }
                }
                else
                {
                    if (pageEmployee.OperMode == DataOperMode.None)
                    {
                        pageEmployee.actionDicCellErr(pageEmployee.dgCurChkCell, false, true);
                    }
                    else if (pageEmployee.OperMode == DataOperMode.Insert || pageEmployee.OperMode == DataOperMode.InsertOver) //新增时验证编号，并不提示有错误(单行验证不提示，双击单元格提示)。
                    {
                    }
                    else if (pageEmployee.OperMode == DataOperMode.Edit)
                    {
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 && cmRecv.aryList[1].ToString() == "batch") //批量检查.
            {
                //根据批量验证是否有错标记表格的单元格为红色，没有错则清除红色。
                List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                // The list is stored before the cells are coloured, so lstIntErr matches the marks
                // the page shows.
                pageEmployee.lstIntErr = lstInt;
                pageEmployee.batchSetCellErr(lstInt);

                #region 更新数据中使用(单元格变红色和提示条数).
                pageEmployee.exeAllCheckSuccessOper(false);
                #endregion
            }
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageEmployee pageEmployee = ob as PageEmployee;
            DataTable dtRetrun = cmRecv.aryList[0] as DataTable;
            dtRetrun = Method.Method.replaceEmployeeNameFromPost(dtRetrun, "post");
            dtRetrun = Method.Method.replaceEmployeeNameFromEducation(dtRetrun, "education");
            // When isExport is set, no paging control is touched and the converted table goes
            // straight to the export delegate.
            if (!cmRecv.isExport)
            {
                pageEmployee.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                pageEmployee.iCurrent = cmRecv.iTargetPageIndex;
                // Navigation is shown only when the total is larger than App.iRowsPerPage. The
                // go-to list holds pages 1 to iMaxPageCount and selects iTargetPageIndex - 1,
                // because pages count from 1.
                if (cmRecv.iAllDataCount > App.iRowsPerPage)
                {
                    pageEmployee.NavigationBar.Visibility = Visibility.Visible;
                    pageEmployee.tbTotalPages.Text = "共 " + pageEmployee.iMaxPageCount.ToString() + "页";
                    pageEmployee.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                    pageEmployee.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                }
                else
                {
                    pageEmployee.NavigationBar.Visibility = Visibility.Collapsed;
                }
                pageEmployee.cmbPageGoTo.Items.Clear();
                for (int i = 0; i < pageEmployee.iMaxPageCount; i++)
                {
                    pageEmployee.cmbPageGoTo.Items.Add(i + 1);
                }
                pageEmployee.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                pageEmployee.isSelectClick = true;
                pageEmployee.dgFind.ItemsSource = dtRetrun.DefaultView;
            }
            else //导出excel对话框.
            {
                // BeginInvoke queues the export on the UI dispatcher and returns at once.
                App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dtRetrun, pageEmployee.dgFind, "员工管理", null, null);
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageEmployee pageEmployee = ob as PageEmployee;
            // This is reset before the empty check, so a failed save also clears the page's
            // message box.
            pageEmployee.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            DataTable dtRetrun = cmRecv.aryList[0] as DataTable;
            dtRetrun = Method.Method.replaceEmployeeNameFromPost(dtRetrun, "post");
            dtRetrun = Method.Method.replaceEmployeeNameFromEducation(dtRetrun, "education");
            pageEmployee.dgFind.ItemsSource = dtRetrun.DefaultView;
            pageEmployee.curDataGrid = "dgFind";
            pageEmployee.dpSelect.Visibility = Visibility.Visible;
            pageEmployee.dpNew.Visibility = Visibility.Collapsed;
            pageEmployee.btnNew.Content = "录入";
            #region 为录入数据表格重建数据源(因为隐藏列的原因，无法设置CanUserAddRows为False,进入该录入界面时会默认增加一行).
            pageEmployee.dgNew.CanUserAddRows = true; //易见内部增加行后会取消该属性.
            pageEmployee.dgNew.ItemsSource = null; //解除绑定.
            Method.Method.removeTableAllRow(pageEmployee.dtSourceNew);
            #endregion

            // The error list and the dictionary are cleared together, so no stale red marks carry
            // over to the next entry.
            pageEmployee.lstIntErr = null;
            pageEmployee.dicCellErr.Clear(); //清空表格中错误标志.
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageEmployee pageEmployee = ob as PageEmployee;
            DataTable dtEdit = cmRecv.aryList[0] as DataTable;
            dtEdit = Method.Method.replaceEmployeeNameFromPost(dtEdit, "post");
            dtEdit = Method.Method.replaceEmployeeNameFromEducation(dtEdit, "education");
            DataTable dt = (pageEmployee.dgFind.ItemsSource as DataView).Table;
            // ItemArray copies by position, so dtEdit's columns must line up with those of
            // dgFind's table. Only the first returned row is used.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() == dtEdit.Rows[0]["id"].ToString())
                {
                    // If the grid table has a rowNum column, dtEdit gets one at position 0 holding
                    // the row's current number, so the copy lines up and the row keeps its number.
                    // For example, columns id, name become rowNum, id, name.
                    if (dt.Columns.IndexOf("rowNum") != -1)
                    {
                        DataColumn dc=dtEdit.Columns.Add("rowNum");
                        dc.SetOrdinal(0);
                        dtEdit.Rows[0]["rowNum"]=dt.Rows[i]["rowNum"].ToString();
                    }
                    dt.Rows[i].ItemArray = dtEdit.Rows[0].ItemArray;
                    break;
                }
            }
            // The same table's view is bound again before finishEdit ends the edit on the page.
            pageEmployee.dgFind.ItemsSource = dt.DefaultView;
            pageEmployee.finishEdit();
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageEmployee pageEmployee = ob as PageEmployee;
            // Only the first row whose id text equals the returned id is removed; if none matches,
            // nothing changes.
            string idDel = cmRecv.aryList[0].ToString();
            DataTable dt = (pageEmployee.dgFind.ItemsSource as DataView).Table;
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
