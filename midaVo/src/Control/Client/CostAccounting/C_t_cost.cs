/*
 * Handles the server's replies for the cost records page: duplicate checks, paged queries,
 * inserts, edits and deletes. Each handler receives the page as object and a ClassMsg, and shows
 * msgRlt whenever aryList is empty. Select and Insert replace the grid's table and run the
 * code-to-name lookup on every row. Edit and Delete change the grid's existing table in place,
 * matched by id, so they expect a table already bound to dgFind.
 */
using System;
using System.Collections.Generic;
using midaVo.Method;
using midaVo.Pages.PagesClient.CostAccounting;
using DataModule;
using System.Data;
using System.Linq;

namespace midaVo.Control.Client.CostAccounting
{
    public class C_t_cost
    {
        /// <summary>
        /// Two reply shapes are handled. A single count means a check of one value, and a positive
        /// count means the name already exists. A list of error positions paired with the marker
        /// "batch" comes from checking all new rows.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            PageCost page = ob as PageCost;
            if (cmRecv.aryList.Count == 1)
            {
                int cmRecvNumber = int.Parse(cmRecv.aryList[0].ToString());
                if (cmRecvNumber > 0)
                {
                    // With no insert or edit in progress, the check came from a grid cell, and
                    // dgCurChkCell is marked as in error. In Insert mode a single result changes
                    // nothing.
                    if (page.OperMode == DataOperMode.None)
                    {
                        page.actionDicCellErr(page.dgCurChkCell, true, true);
                    }
                    else if (page.OperMode == DataOperMode.Insert)
                    {
                    }
                    else if (page.OperMode == DataOperMode.Edit)
                    {
                        page.btnUpdate.Tag = "err";
                        App.PageMessageBox("名称有重复！", "");
                        return;
                    }
                }
                else
                {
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
                // Each int array marks one cell in error. The list is kept on the page, the cells
                // are marked, and the all-checks-passed step is run with false.
                List<int[]> lstErr = cmRecv.aryList[0] as List<int[]>;
                page.lstIntErr = lstErr;
                page.batchSetCellErr(lstErr);
                page.exeAllCheckSuccessOper(false);
            }
        }

        /// <summary>
        /// Binds one page of cost records and rebuilds the pager. The pager is rebuilt the same way
        /// as in the other cost pages, and rows are then translated from codes to display names.
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }


            PageCost page = ob as PageCost;
            DataTable dt = cmRecv.aryList[0] as DataTable;

            page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
            page.iCurrent = cmRecv.iTargetPageIndex;
            if (cmRecv.iAllDataCount > App.iRowsPerPage)
            {
                page.NavigationBar.Visibility = System.Windows.Visibility.Visible;
                page.tbTotalPages.Text = "共 " + page.iMaxPageCount + "页";
                page.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
            }
            else
            {
                page.NavigationBar.Visibility =  System.Windows.Visibility.Hidden;
            }
            
            page.cmbPageGoTo.Items.Clear();
            for (int i = 0; i < page.iMaxPageCount; i++)
            {
                page.cmbPageGoTo.Items.Add(i+1);
            }
            page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex -1;

            page.isSelectClick = true;

            // Each row's payType, category and type codes are replaced with names before binding,
            // so the grid never shows the raw codes.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                replaceCodeNames(dt.Rows[i]);
            }
            page.dgFind.ItemsSource = dt.DefaultView;

        }


        /// <summary>
        /// The code-to-name lookups described in Select, applied to one row.
        /// </summary>
        private void replaceCodeNames(DataRow row)
        {
            // payType and category are looked up as type keys in the type template. type is looked
            // up in the value template, matched on both the row's category and its value code.
            var payType_temp = from c in App.dt_sys_codeTypeTemplate.AsEnumerable()
                                  where c.Field<string>("typeKey") == row["payType"].ToString()
                                  select c.Field<string>("typeName") into m
                                  select m;

            var category_temp = from c in App.dt_sys_codeTypeTemplate.AsEnumerable()
                                   where c.Field<string>("typeKey") == row["category"].ToString()
                                   select c.Field<string>("typeName") into m
                                   select m;

            var type_temp = from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                               where c.Field<string>("typeKey") == row["category"].ToString()
                               && c.Field<string>("valueCode") == row["type"].ToString()
                               select c.Field<string>("valueName") into m
                               select m;

            // Each lookup takes its first match. A code with no entry in the template tables makes
            // ToList()[0] throw.
            row["payType"] = payType_temp.ToList()[0];
            row["category"] = category_temp.ToList()[0];
            row["type"] = type_temp.ToList()[0];
        }

        /// <summary>
        /// After a successful insert the server returns the table to show. The page then leaves
        /// entry mode: the select panel is shown, the new-entry grid and its source table are
        /// emptied, and all cell error state is cleared.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageCost page = ob as PageCost;
            page.operMessageBox(false, "");
            // The message box is closed before this check, so a failure reply still replaces the
            // pending box with the server's message.
            if (cmRecv.aryList.Count == 0) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                replaceCodeNames(dt.Rows[i]);
            }
            page.dgFind.ItemsSource = dt.DefaultView;

            page.operMessageBox(false, "");

            // From here the page switches back to the query view, with the button label "录入" and
            // an empty new-entry grid that accepts rows again.
            page.curDataGrid = "dgFind";
            page.dpSelect.Visibility = System.Windows.Visibility.Visible;
            page.dpNew.Visibility = System.Windows.Visibility.Collapsed;
            page.btnNew.Content = "录入";
            page.dgNew.CanUserAddRows = true;
            page.dgNew.ItemsSource = null;
            Method.Method.removeTableAllRow(page.dtSourceNew);

            page.lstIntErr = null;
            page.dicCellErr.Clear();

        }

        /// <summary>
        /// Replaces the edited row, matched by id, in the grid's table. Only the reply's first row
        /// is used.
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageCost page = ob as PageCost;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            // Same lookups as in Select, applied to the edited row.
            replaceCodeNames(dt.Rows[0]);
            // Works on the grid's current table, so the row is replaced in place without a new
            // query.
            DataTable dtfind = (page.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dtfind.Rows.Count; i++)
            {
                if (dtfind.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
                {
                    // When the grid's table has a rowNum column, one is added to the reply at
                    // position 0 with the old value copied in. This keeps the ItemArray columns in
                    // the same order as dtfind's before the whole array is assigned.
                    if (dtfind.Columns.IndexOf("rowNum") != -1)
                    {
                        dt.Columns.Add("rowNum").SetOrdinal(0);
                        dt.Rows[0]["rowNum"] = dtfind.Rows[i]["rowNum"].ToString();
                    }
                    // If no row has a matching id, nothing is replaced, but the grid is still
                    // rebound and the edit is still finished.
                    dtfind.Rows[i].ItemArray = dt.Rows[0].ItemArray;
                    break;
                }
            }
            page.dgFind.ItemsSource = dtfind.DefaultView;

            page.finishEdit();
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            PageCost page = ob as PageCost;
            // The reply carries only the deleted id. The first grid row whose id text matches is
            // removed from the bound table, and the grid shows the change through its DataView.
            string id = cmRecv.aryList[0].ToString();
            DataTable dtfind = (page.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dtfind.Rows.Count; i++)
            {
                if (dtfind.Rows[i]["id"].ToString() == id)
                {
                    dtfind.Rows.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
