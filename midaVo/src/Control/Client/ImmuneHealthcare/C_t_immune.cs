/*
 * Applies server replies to the vaccine schedule page PageImmune: duplicate-name checks, paged
 * queries, inserts and deletes. Each handler casts ob to that page and, when aryList is empty,
 * shows msgRlt instead of changing the page. Select and Insert both bind a DataTable to dgFind,
 * and Delete removes a row from whatever table dgFind is bound to at that moment.
 */
using System;
using System.Collections.Generic;
using DataModule;
using System.Windows.Controls;
using System.Data;
using System.Windows;

namespace midaVo.Control.Client.ImmuneHealthcare
{
	public class C_t_immune
	{
        #region 增删改操作---

        /// <summary>
        /// 增加名称前，判断名称是否有重复
        /// </summary>
        /// <param name="ob"></param>
        /// <param name="cmRecv"></param>
        public void CheckRepeat(Object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            midaVo.Pages.PagesClient.ImmuneHealthcare.PageImmune obj = ob as midaVo.Pages.PagesClient.ImmuneHealthcare.PageImmune;
            // A single item is the duplicate count for one name, and any count above zero is a
            // duplicate. The response depends on OperMode: in None the current grid cell is
            // flagged or cleared, in Edit btnUpdate.Tag is set to "err" or cleared, and Insert
            // does nothing.
            if (cmRecv.aryList.Count == 1)
            {
                int result = int.Parse(cmRecv.aryList[0].ToString());
                if (result > 0)
                {
                    if (obj.OperMode == DataOperMode.None)
                    {
                        obj.actionDicCellErr(obj.dgCurChkCell, true, true);
                    }
                    else if (obj.OperMode == DataOperMode.Insert)
                    {

                    }
                    else if (obj.OperMode == DataOperMode.Edit)
                    {
                        obj.btnUpdate.Tag = "err";
                        App.PageMessageBox("名称有重复！", "");
                    }
                }
                else
                {
                    //无重复错误
                    if (obj.OperMode == DataOperMode.None)
                    {
                        obj.actionDicCellErr(obj.dgCurChkCell, false, true);
                    }
                    else if (obj.OperMode == DataOperMode.Insert)
                    {

                    }
                    else if (obj.OperMode == DataOperMode.Edit)
                    {
                        obj.btnUpdate.Tag = null;
                    }
                }
            }
            else if (cmRecv.aryList.Count == 2 && cmRecv.aryList[1].ToString() == "batch")
            {
                //批量编辑提示错误
                List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                // A two-item reply tagged "batch" carries the positions of every duplicate found
                // in a batch edit; they are stored, marked on the grid, and exeAllCheckSuccessOper
                // is called with false.
                obj.lstIntErr = lstInt;
                obj.batchSetCellErr(lstInt);
                obj.exeAllCheckSuccessOper(false);
            }
        }

        public void Select(Object ob, ClassMsg cmRecv)
        {
            midaVo.Pages.PagesClient.ImmuneHealthcare.PageImmune obj = ob as midaVo.Pages.PagesClient.ImmuneHealthcare.PageImmune;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            #region 分页处理
            DataTable dt = cmRecv.aryList[0] as DataTable;
            // The page count comes from the total row count, and the navigation bar appears only
            // when that total exceeds App.iRowsPerPage.
            obj.iMaxPageCount = midaVo.Method.Method.GetPageCount(cmRecv.iAllDataCount);
            obj.iCurrent = cmRecv.iTargetPageIndex;
            if (cmRecv.iAllDataCount > App.iRowsPerPage)
            {
                obj.NavigationBar.Visibility = Visibility.Visible;
                obj.tbTotalPages.Text = "共 " + obj.iMaxPageCount.ToString() + "页";
                obj.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                obj.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
            }
            else
            {
                obj.NavigationBar.Visibility = Visibility.Collapsed;
            }
            // The jump list holds page numbers 1 to iMaxPageCount; pages are 1-based, so page 3
            // selects index 2.
            obj.cmbPageGoTo.Items.Clear();
            for (int i = 0; i < obj.iMaxPageCount; i++)
            {
                obj.cmbPageGoTo.Items.Add(i + 1);
            }
            obj.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
            #endregion
            obj.isSelectClick = true;
            obj.dgFind.ItemsSource = dt.DefaultView;
        }

        public void Insert(Object ob, ClassMsg cmRecv)
        {
            midaVo.Pages.PagesClient.ImmuneHealthcare.PageImmune obj = ob as midaVo.Pages.PagesClient.ImmuneHealthcare.PageImmune;
            obj.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dtNew = cmRecv.aryList[0] as DataTable;
            obj.dgFind.ItemsSource = dtNew.DefaultView;
            // The sort is applied to the view after binding: feedDays first, then pigStatus, then
            // periodDate, all ascending.
            dtNew.DefaultView.Sort = "feedDays asc,pigStatus asc,periodDate asc";
            obj.curDataGrid = "dgFind";
            obj.dpSelect.Visibility = Visibility.Visible;
            obj.dpNew.Visibility = Visibility.Collapsed;
            obj.btnNew.Content = "录入";
            // Only the entry grid that matches pigType is reset and reopened for new rows; the
            // other one is left untouched.
            if (obj.pigType == "商品猪")
            {
                obj.dgNew.CanUserAddRows = true;
                obj.dgNew.ItemsSource = null;
            }
            else
            {
                obj.dgNewSeed.CanUserAddRows = true;
                obj.dgNewSeed.ItemsSource = null;
            }
            // Entry rows, the batch error list and the cell error markers are all cleared, so the
            // next entry starts with no flagged cells.
            midaVo.Method.Method.removeTableAllRow(obj.dtSourceNew);
            obj.lstIntErr = null;
            obj.dicCellErr.Clear();

        }

        public void Edit(Object ob, ClassMsg cmRecv)
        {

        }

        //批次疫苗-删除
        public void Delete(Object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            midaVo.Pages.PagesClient.ImmuneHealthcare.PageImmune obj = ob as midaVo.Pages.PagesClient.ImmuneHealthcare.PageImmune;
            string id = cmRecv.aryList[0].ToString();
            DataTable dt = (obj.dgFind.ItemsSource as DataView).Table;
            // Only the first row whose id matches is removed; if no row matches, the grid stays
            // unchanged.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() == id)
                {
                    dt.Rows.RemoveAt(i);
                    return;
                }
            }
        }

        #endregion

	}
}
