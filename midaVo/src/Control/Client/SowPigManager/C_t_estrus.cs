/*
 * Applies server replies to the estrus page PageEstrus. Select hands a CheckEarGapCode reply to
 * CheckEarGapCode, which fills the current entry row of dgNew with the values already stored for
 * that ear code. Any other reply is treated as a page of list results for dgFind or for export.
 * Insert, Edit and Delete keep dgFind in step after saves. CheckEarGapCode also sets
 * btnSave.IsEnabled and iErrCellRow, which mark whether the current row failed its lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using DataModule;
using midaVo.Method;
using System.Windows;
using midaVo.Pages.PagesClient;
using midaVo.Pages.PagesClient.SowPigManager;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace midaVo.Control.Client.SowPigManager
{
   public class C_t_estrus
    {
        /// <summary>
        /// Takes no action on the reply.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }
        /// <summary>
        /// Reached only through Select, which has already checked that aryList is non-empty. It
        /// first re-enables saving and resets iErrCellRow to -1, so a later successful lookup
        /// clears an earlier failure. An empty result leaves the entry row as the user typed it.
        /// </summary>
        public void CheckEarGapCode(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageEstrus page = ob as Pages.PagesClient.SowPigManager.PageEstrus;
            DataTable dt = cmRecv.aryList[0] as DataTable;

            page.btnSave.IsEnabled = true;
            page.iErrCellRow = -1;
            try
            {
                if (dt.Rows.Count == 0)
                {

                }
                else
                {
                    CtrlsOper crtlSet = new CtrlsOper();
                    // The painted cells are also put on the entry row, since the save replaces the
                    // gilt's stored row with what that row holds.
                    DataRowView drvEstrus = page.dgNew.Items[App.getDataGridCurItemIndex(page.dgNew)] as DataRowView;
                    // Only non-empty stored values are copied, so a field with no stored value
                    // keeps what the user typed. The fixed column indexes 3 to 7 must match the
                    // layout of dgNew.
                    string firstEstrus = dt.Rows[0]["firstEstrus"].ToString();
                    string secondEstrus = dt.Rows[0]["secondEstrus"].ToString();
                    string threeEstrus = dt.Rows[0]["threeEstrus"].ToString();
                    string birthDate = dt.Rows[0]["birthDate"].ToString();
                    string remark = dt.Rows[0]["remark"].ToString();

                    if (firstEstrus != "")
                    {
                        crtlSet.SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 3, firstEstrus);
                        drvEstrus["firstEstrus"] = firstEstrus;
                    }
                    if(secondEstrus != "")
                    {
                        crtlSet.SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 4, secondEstrus);
                        drvEstrus["secondEstrus"] = secondEstrus;
                    }
                    if (threeEstrus != "")
                    {
                        crtlSet.SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 5, threeEstrus);
                        drvEstrus["threeEstrus"] = threeEstrus;
                    }
                    if (birthDate != "")
                    {
                        // The birth date cell holds a DatePicker, so it is set through
                        // SelectedDate rather than cell text; the row takes the date either way.
                        DataGridCell ce = new CtrlsOper().GetDataGridCell(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 6);
                        List<DatePicker> cbs = new CtrlsOper().GetChildObjects<DatePicker>(ce, typeof(DatePicker));
                        if (cbs.Count != 0)
                        {
                            // Convert.ToDateTime throws on text it cannot parse, and that
                            // exception lands in the catch below.
                            cbs[0].SelectedDate = Convert.ToDateTime(birthDate);
                        }
                        drvEstrus["birthDate"] = birthDate;
                    }
                    if (remark != "")
                    {
                        crtlSet.SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 7, remark);
                        drvEstrus["remark"] = remark;
                    }

                }
            }
            catch (Exception e)
            {
                // Any failure, such as an unparsable birth date, disables save and records the
                // current row in iErrCellRow. Both stay that way until the next successful lookup
                // resets them.
                page.btnSave.IsEnabled = false;
                page.iErrCellRow = App.getDataGridCurItemIndex(page.dgNew);
                App.PageMessageBox(e.Message, "");
                return;
            }
        }


        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            // The ear-code lookup arrives as a Select reply and is routed here; every other method
            // name is handled as a list reply.
            if (cmRecv.methodName == "CheckEarGapCode")
            {
                CheckEarGapCode(ob, cmRecv);
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            Pages.PagesClient.SowPigManager.PageEstrus page = ob as Pages.PagesClient.SowPigManager.PageEstrus;

            // For example, target page 2 of 5 fills the combo with 1 to 5 and selects index 1. The
            // bar is shown only when the total exceeds App.iRowsPerPage.
            if (!cmRecv.isExport)
            {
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
                page.isSelectClick = true;//触发修改选择Combobox 选择事件
            }

            if (!cmRecv.isExport)
            {
                 page.dgFind.ItemsSource = dt.DefaultView;
            }
            else
            {
                // The table is exported as received, with no room-number replacement first, and
                // the export runs after this handler returns.
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt,page.dgFind, "后备发情", null, null);
            }
        }

        /// <summary>
        /// After a save, binds the returned table to dgFind and returns to search mode. The entry
        /// grid is detached and dtSourceNew is emptied, so the next entry starts blank.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageEstrus page = ob as Pages.PagesClient.SowPigManager.PageEstrus;
            page.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            page.dgFind.ItemsSource = dt.DefaultView;

            page.curDataGrid = "dgFind";
            page.dpSelect.Visibility = Visibility.Visible;
            page.dpNew.Visibility = Visibility.Hidden;
            page.btnNew.Content = "录入";
            page.dgNew.CanUserAddRows = true;
            page.dgNew.ItemsSource = null;
            Method.Method.removeTableAllRow(page.dtSourceNew);
        }

        /// <summary>
        /// The reply carries only the id. The row's new values are read, trimmed, from the page's
        /// edit controls, so those controls must still hold the saved values when this runs. An
        /// unmatched id leaves the grid unchanged, but finishEdit still runs.
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            Pages.PagesClient.SowPigManager.PageEstrus page = ob as Pages.PagesClient.SowPigManager.PageEstrus;
            string id = cmRecv.aryList[0].ToString();

            DataTable dt = (page.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() == id)
                {
                    dt.Rows[i]["firstEstrus"] = page.tbFirstEstrus.Text.Trim();
                    dt.Rows[i]["secondEstrus"] = page.tbSecondEstrus.Text.Trim();
                    dt.Rows[i]["threeEstrus"] = page.tbThreeEstrus.Text.Trim();
                    dt.Rows[i]["birthDate"] = page.dpBirthDate.Text.Trim();
                    dt.Rows[i]["remark"] = page.tbRemark.Text.Trim();
                    break;
                }
            }
            page.dgFind.ItemsSource = dt.DefaultView;
            
            page.finishEdit();
        }

        /// <summary>
        /// Removes the first dgFind row whose id matches aryList[0]; an empty reply shows msgRlt
        /// instead.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            Pages.PagesClient.SowPigManager.PageEstrus page = ob as Pages.PagesClient.SowPigManager.PageEstrus;
            string id = cmRecv.aryList[0].ToString();

            DataTable dt = (page.dgFind.ItemsSource as DataView).Table;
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
