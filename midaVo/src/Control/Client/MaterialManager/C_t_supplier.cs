/*
 * Handles server replies for the supplier page PageSupplier, with the page passed as object and
 * the reply as ClassMsg. CheckRepeat, Select, Insert and Delete each show msgRlt and stop when
 * aryList is empty. CheckRepeat turns duplicate-name counts or batch error positions into cell and
 * button marks. Select fills the paged grid or queues an export titled 供应商管理, binding the table as
 * received. Insert replaces the search grid's source and resets the entry view, and Delete removes
 * the matching row from the table already bound to the grid.
 */
using DataModule;
using System.Data;
using System.Windows;
using midaVo.Method;
using midaVo.Pages.PagesClient.MaterialManager;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Controls;

namespace midaVo.Control.Client.MaterialManager
{
    public class C_t_supplier
    {
        #region 检查数据是否存在
        /// <summary>
        /// 检查数据是否存在
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            PageSupplier page = ob as PageSupplier;

            if (cmRecv.aryList.Count == 1)
            {
                // A single element is a count of records with the same name, and any count above
                // zero is treated as a duplicate.
                int num = int.Parse(cmRecv.aryList[0].ToString());

                if (num > 0)
                {
                    // With OperMode None, only the cell being checked (dgCurChkCell) is flagged;
                    // the Insert branch does nothing.
                    if (page.OperMode == DataOperMode.None)
                    {
                        page.actionDicCellErr(page.dgCurChkCell, true, true);
                    }
                    else if (page.OperMode == DataOperMode.Insert)
                    {

                    }
                    else if (page.OperMode == DataOperMode.Edit)
                    {
                        // In edit mode, the duplicate is recorded as "err" in the update button's
                        // Tag and reported to the user.
                        page.btnUpdate.Tag = "err";
                        App.PageMessageBox("名称有重复！");
                    }
                }
                else
                {
                    // No duplicate: the checked cell's flag is cleared, or in edit mode the update
                    // button's Tag is set back to null.
                    if (page.OperMode == DataOperMode.None)
                    {
                        page.actionDicCellErr(page.dgCurChkCell, false, true);
                    }
                    else if (page.OperMode == DataOperMode.Insert)
                    {

                    }
                    else if (page.OperMode == DataOperMode.Edit)
                    {
                        page.btnUpdate.Tag = null;
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 && cmRecv.aryList[1].ToString() == "batch")
            {
                // Batch reply: element 0 is a list of int arrays for the cells in error, and
                // element 1 is the "batch" marker. The list is stored on the page before the cells
                // are marked.
                List<int[]> lstIntErr = cmRecv.aryList[0] as List<int[]>;

                page.lstIntErr = lstIntErr;

                page.batchSetCellErr(lstIntErr);

                page.exeAllCheckSuccessOper(false);
            }
        }
        #endregion

        #region 查询方法
        /// <summary>
        /// 查询方法
        /// </summary>
        public void Select(object ob, DataModule.ClassMsg cmRecv)
        {
            //页
            PageSupplier page = ob as PageSupplier;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable table = cmRecv.aryList[0] as DataTable;
            if (!cmRecv.isExport)
            {
                // The server's page index is 1-based. The combo lists 1 to iMaxPageCount and
                // selects the target page minus one. The navigation bar shows only when the total
                // exceeds App.iRowsPerPage rows.
                page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                page.iCurrent = cmRecv.iTargetPageIndex;

                if (cmRecv.iAllDataCount > App.iRowsPerPage)
                {
                    page.NavigationBar.Visibility = Visibility.Visible;
                    page.tbTotalPages.Text = "共 " + page.iMaxPageCount.ToString() + "页";
                    page.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                    page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                }
                else
                {
                    page.NavigationBar.Visibility = Visibility.Hidden;
                }

                page.cmbPageGoTo.Items.Clear();

                for (int i = 0; i < page.iMaxPageCount; i++)
                {
                    page.cmbPageGoTo.Items.Add(i + 1);
                }

                page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

                page.isSelectClick = true;
                page.dgFind.ItemsSource = table.DefaultView;
            }
            else
            {
                // BeginInvoke queues the export delegate on the UI dispatcher with the table, the
                // grid, a title and two nulls, then returns. The grid is left as it was.
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, table, page.dgFind, "供应商管理", null, null);
            }
        }
        #endregion

        #region 插入方法
        /// <summary>
        /// 插入方法
        /// </summary>
        public void Insert(object ob, DataModule.ClassMsg cmRecv)
        {
            PageSupplier page = ob as PageSupplier;

            // This runs before the empty check, so it happens whether or not the reply carries
            // data.
            page.operMessageBox(false, "");

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable table = cmRecv.aryList[0] as DataTable;
            page.dgFind.ItemsSource = table.DefaultView;
            // Returns from entry mode to the search view and resets the entry grid. Its source and
            // the dtSourceNew rows are cleared and stored cell errors are dropped, so the next
            // entry starts empty.
            page.curDataGrid = "dgFind";
            page.dpSelect.Visibility = Visibility.Visible;
            page.dpNew.Visibility = Visibility.Hidden;
            page.btnNew.Content = "录入";
            page.dgNew.CanUserAddRows = true;
            page.dgNew.ItemsSource = null;
            Method.Method.removeTableAllRow(page.dtSourceNew);
            page.lstIntErr = null;
            page.dicCellErr.Clear();
        }
        #endregion

        #region 修改方法
        /// <summary>
        /// 修改方法
        /// </summary>
        public void Edit(object ob, DataModule.ClassMsg cmRecv)
        {
        }
        #endregion

        #region 删除方法
        /// <summary>
        /// 删除方法
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            PageSupplier page = ob as PageSupplier;
            // aryList[0] holds the id of the deleted record.
            string id = cmRecv.aryList[0].ToString();
            // Uses the table behind the grid's DataView, so removing a row updates the grid
            // without a new query. Only the first row with a matching id is removed, and nothing
            // changes if none matches.
            DataTable table = (page.dgFind.ItemsSource as DataView).Table;


            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (table.Rows[i]["id"].ToString() == id)
                {
                    table.Rows.RemoveAt(i);
                    break;
                }
            }
        }
        #endregion
    }
}
