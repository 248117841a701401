/*
 * Applies server replies for the pen page to its grids, its paging controls and the shared
 * App.dt_t_yard cache. Each method shows msgRlt and stops when aryList is empty. Insert and Edit
 * write the raw reply into the cache first. Only after that do they run the yardType replacement
 * and turn mark from True into 启用 or 禁用, so the cache and the grid hold different forms of the
 * same rows. Edit and Delete match grid rows by the text of their id column.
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
    /// c_t_yard 的摘要说明
    /// </summary>
    public class C_t_yard
    {
        /// <summary>
        /// Reads aryList by its shape. One item is a count of matching records. Two items ending in
        /// "batch" carry the error cells of a whole-grid check. Anything else is ignored. For a
        /// count, OperMode None sets or clears the mark on the cell under check, Insert and
        /// InsertOver do nothing, and Edit sets or clears the "err" tag on btnUpdate and warns on a
        /// duplicate.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageYard pageYard = ob as PageYard;
            if (cmRecv.aryList.Count == 1)
            {
                // The text must be an integer. For example, "2" gives 2 and takes the duplicate
                // branch, while "0" takes the clear branch.
                int iRecordCount = int.Parse(cmRecv.aryList[0].ToString());
                if (iRecordCount > 0)
                {
                    if (pageYard.OperMode == DataOperMode.None)
                    {
                        pageYard.actionDicCellErr(pageYard.dgCurChkCell, true, true);
                    }
                    else if (pageYard.OperMode == DataOperMode.Insert || pageYard.OperMode == DataOperMode.InsertOver) //新增时验证编号，并不提示有错误(单行验证不提示，双击单元格提示)。
                    {

                    }
                    else if (pageYard.OperMode == DataOperMode.Edit)
                    {
                        pageYard.btnUpdate.Tag = "err";
                        App.PageMessageBox("名称有重复！", "");
                    }
                }
                else
                {
                    if (pageYard.OperMode == DataOperMode.None)
                    {
                        pageYard.actionDicCellErr(pageYard.dgCurChkCell, false, true);
                    }
                    else if (pageYard.OperMode == DataOperMode.Insert || pageYard.OperMode == DataOperMode.InsertOver) //新增时验证编号，并不提示有错误(单行验证不提示，双击单元格提示)。
                    {

                    }
                    else if (pageYard.OperMode == DataOperMode.Edit)
                    {
                        pageYard.btnUpdate.Tag = null;
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 && cmRecv.aryList[1].ToString() == "batch") //批量检查.
            {
                //根据批量验证是否有错标记表格的单元格为红色，没有错则清除红色。
                List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                // The list is stored before the cells are coloured, so lstIntErr and the red marks
                // come from the same result.
                pageYard.lstIntErr = lstInt;
                pageYard.batchSetCellErr(lstInt);

                #region 更新数据中使用(单元格变红色和提示条数).
                pageYard.exeAllCheckSuccessOper(false);
                #endregion
            }
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            
            #region
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageYard pageYard = ob as PageYard;
            DataTable dtRetrun = cmRecv.aryList[0] as DataTable;
            // Paging controls change only for a displayed query; an export leaves them as they
            // are.
            if (!cmRecv.isExport)
            {
                pageYard.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                pageYard.iCurrent = cmRecv.iTargetPageIndex;
                // Example: with 30 rows per page, 31 records show the bar and 30 records hide it.
                if (cmRecv.iAllDataCount > App.iRowsPerPage)
                {
                    pageYard.NavigationBar.Visibility = Visibility.Visible;
                    pageYard.tbTotalPages.Text = "共 " + pageYard.iMaxPageCount.ToString() + "页";
                    pageYard.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                    pageYard.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                }
                else
                {
                    pageYard.NavigationBar.Visibility = Visibility.Collapsed;
                }
                pageYard.cmbPageGoTo.Items.Clear();
                for (int i = 0; i < pageYard.iMaxPageCount; i++)
                {
                    pageYard.cmbPageGoTo.Items.Add(i + 1);
                }
                // Pages count from 1, so page 1 selects index 0.
                pageYard.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                pageYard.isSelectClick = true;
            }
            // The type replacement and the mark conversion run for both branches below, so an
            // export also carries the display text rather than the raw values.
            dtRetrun = Method.Method.replaceType(dtRetrun, "yardType", "栋舍类型");
            #region 用于更改bool值到启用/禁用显示方式(敏感，涉及到选择，修改，新增数据时需要更改).
            for (int i = 0; i < dtRetrun.Rows.Count; i++)
            {
                // Any mark text other than "True" is shown as 禁用.
                dtRetrun.Rows[i]["mark"] = dtRetrun.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
            }
            #endregion
            if (!cmRecv.isExport)
            {
                pageYard.dgFind.ItemsSource = dtRetrun.DefaultView;
            }
            else //导出excel对话框.
            {
                // BeginInvoke queues the export delegate held by App on the UI dispatcher and does
                // not wait for it.
                App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dtRetrun, pageYard.dgFind, "栏舍管理", null, null);
            }
            #endregion
        }

        /// <summary>
        /// Handles the reply to saving new pens. The rows go into the cache in raw form, then are
        /// converted and shown in dgFind. The page then switches back to the query panel, and the
        /// entry grid and error state are reset.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageYard pageYard = ob as PageYard;
            pageYard.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dtRetrun = cmRecv.aryList[0] as DataTable;
            for (int i = 0; i < dtRetrun.Rows.Count; i++)
            {
                // ImportRow copies each row, so the conversions below change only dtRetrun and not
                // the cache.
                App.dt_t_yard.ImportRow(dtRetrun.Rows[i]);
            }
            dtRetrun = Method.Method.replaceType(dtRetrun, "yardType", "栋舍类型");
            #region 用于更改bool值到启用/禁用显示方式(敏感，涉及到选择，修改，新增数据时需要更改).
            for (int i = 0; i < dtRetrun.Rows.Count; i++)
            {
                dtRetrun.Rows[i]["mark"] = dtRetrun.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
            }
            #endregion
            pageYard.dgFind.ItemsSource = dtRetrun.DefaultView;
            pageYard.operMessageBox(false, "");
            pageYard.curDataGrid = "dgFind";
            pageYard.dpSelect.Visibility = Visibility.Visible;
            pageYard.dpNew.Visibility = Visibility.Collapsed;
            pageYard.btnNew.Content = "录入";
            #region 为录入数据表格重建数据源(因为隐藏列的原因，无法设置CanUserAddRows为False,进入该录入界面时会默认增加一行).
            pageYard.dgNew.CanUserAddRows = true; //易见内部增加行后会取消该属性.
            pageYard.dgNew.ItemsSource = null; //解除绑定.
            Method.Method.removeTableAllRow(pageYard.dtSourceNew);
            #endregion
           
            // The error list and the dictionary are cleared together, so red marks from the saved
            // rows do not remain.
            pageYard.lstIntErr = null;
            pageYard.dicCellErr.Clear(); //清空表格中错误标志.
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageYard pageYard = ob as PageYard;
            DataTable dtEdit = cmRecv.aryList[0] as DataTable;
             // The cache row receives dtEdit before the type and the mark are turned into text,
             // so it keeps the yardType code that the home tabs and pen pickers filter on.
              for (int i = 0; i < App.dt_t_yard.Rows.Count; i++)
             {
                 if (App.dt_t_yard.Rows[i]["id"].ToString() == dtEdit.Rows[0]["id"].ToString())
                 {
                     App.dt_t_yard.Rows[i].ItemArray = dtEdit.Rows[0].ItemArray;
                     break;
                 }
             }
             dtEdit = Method.Method.replaceType(dtEdit, "yardType", "栋舍类型");

            // Only the first returned row is used; its mark becomes text only after the cache has
            // been updated.
            dtEdit.Rows[0]["mark"] = dtEdit.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";
            DataTable dt = (pageYard.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                if (dt.Rows[i]["id"].ToString() == dtEdit.Rows[0]["id"].ToString())
                {
                    // ItemArray copies by position. If the grid table has a rowNum column, dtEdit
                    // gets one at position 0 filled with the row's current number, so the columns
                    // line up and the row keeps its number.
                    if (dt.Columns.IndexOf("rowNum") != -1)
                    {
                        DataColumn dc = dtEdit.Columns.Add("rowNum");
                        dc.SetOrdinal(0);
                        dtEdit.Rows[0]["rowNum"] = dt.Rows[i]["rowNum"].ToString();
                    }
                    dt.Rows[i].ItemArray = dtEdit.Rows[0].ItemArray;
                    break;
                }
            }
            // The updated table is bound again before finishEdit closes the edit on the page.
            pageYard.dgFind.ItemsSource = dt.DefaultView;
            pageYard.finishEdit();
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageYard pageYard = ob as PageYard;
            // The first grid row whose id text equals the returned id is removed and the loop
            // stops; if nothing matches, the table is unchanged.
            string idDel = cmRecv.aryList[0].ToString();
            DataTable dt = (pageYard.dgFind.ItemsSource as DataView).Table;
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
