/*
 * Turns server replies for the gestation-abnormal page into UI changes, with each public method
 * taking the page as an object and a ClassMsg reply. Select checks that an ear code belongs to a
 * living pregnant sow, then copies that sow's event date into the entry row. It writes the day
 * count between the event date and the check date into the entry row, and otherwise fills the
 * paged result grid or queues an export. Insert, Edit and Delete change the DataTable behind
 * dgFind to match the server, so Edit and Delete need dgFind to already be bound to a DataView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using midaVo.Method;
using midaVo.Pages.PagesClient.SowPigManager;
using DataModule;
namespace midaVo.Control.Client.SowPigManager
{
    /// <summary>
    /// Holds no fields; each handler works only on the page passed in and on App-wide objects.
    /// </summary>
    public class C_t_gestationAbnormal
    {

        #region 检查重复数据
        /// <summary>
        /// A checkBatch reply with a non-empty msgRlt is shown to the user; an empty msgRlt, or any
        /// other methodName, shows nothing once operMessageBox(false, "") has run.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            PageGestationAbnormal page = ob as PageGestationAbnormal;
            page.operMessageBox(false, "");
            if (cmRecv.methodName == "checkBatch")
            {
                string message = cmRecv.msgRlt;
                if (message == "")
                {
                }
                else
                {
                    App.PageMessageBox(message, "");
                }
            }
        }
        #endregion
        #region 查询
        public void Select(object ob, ClassMsg cmRecv)
        {
            // With no result set only msgRlt is shown; every branch below reads just the first
            // table.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                PageGestationAbnormal pageMating = ob as PageGestationAbnormal;
                // The sow must exist, must not have mark "0" (dead or culled) and must be in
                // status 妊娠 (pregnant); each failure shows its message and returns before any cell
                // is written.
                if (cmRecv.methodName == "checkEarCode")
                {
                    if (dt.Rows.Count == 0)
                    {
                        App.PageMessageBox("系统不存在此母猪耳号", "");
                        return;
                    }
                    else
                    {
                        if (dt.Rows[0]["mark"].ToString() == "0")
                        {
                            App.PageMessageBox("此耳号的母猪已死亡或淘汰", "");
                            return;
                        }
                        else if (dt.Rows[0]["pigStatus"].ToString() != "妊娠")
                        {
                            App.PageMessageBox("只有阶段是妊娠的母猪才会有妊娠异常记录", "");
                            return;
                        }
                        else//正常查找到母猪
                        {
                            // The sow's eventDate from the server goes into column 7 of the row
                            // holding dgNew's current cell, so the day count can use it without
                            // the user typing it.
                            string eventDate = dt.Rows[0]["eventDate"].ToString();
                            new CtrlsOper().SetDataGridCellText(pageMating.dgNew, pageMating.dgNew.Items.IndexOf(pageMating.dgNew.CurrentCell.Item), 7, eventDate);
                            // The day count is only written when the row already has a checkDate;
                            // an empty one leaves column 8 as it is.
                            string checkDate = pageMating.dgNew.getCellValueFromBindField( "checkDate", false);
                            if (checkDate != "")
                            {
                                // DateDiff gets the event date first and the check date second,
                                // and its string result goes into column 8 of the row that owns
                                // dgCurChkCell. Both values go through Convert.ToDateTime, so each
                                // must parse as a date.
                                string day = Method.Method.DateDiff(Convert.ToDateTime(eventDate), Convert.ToDateTime(checkDate));
                                int chkRowIndex = pageMating.dgNew.Items.IndexOf(new CtrlsOper().GetParentObject<DataGridRow>(pageMating.dgCurChkCell).Item);
                                new CtrlsOper().SetDataGridCellText(pageMating.dgNew, chkRowIndex, 8, day);
                            }
                        }
                    }
                }
                else if (cmRecv.methodName == "checkDateByEarCode")
                {
                    // dataStateWindow.dgcCur is given the current cell before the reply is judged.
                    DataGridCell dgc = new CtrlsOper().GetDataGridCellFromCurrentCellInfo(pageMating.dgNew);
                    App.mainWin.dataStateWindow.dgcCur = dgc;
                    // No rows means the new date is earlier than the sow's last event date.
                    if (dt.Rows.Count == 0)
                    {
                        App.PageMessageBox("日期不对，此母猪本次事件日期不能在上次事件日期之前", "");
                        return;
                    }
                    else
                    {
                        // When the date passes, the day count is recomputed from the row's
                        // eventDate and checkDate, but only when both are non-empty.
                        string eventDate = pageMating.dgNew.getCellValueFromBindField("eventDate", false);
                        string checkDate = pageMating.dgNew.getCellValueFromBindField("checkDate", false);
                        if (checkDate != "" && eventDate != "")
                        {
                            string day = Method.Method.DateDiff(Convert.ToDateTime(eventDate), Convert.ToDateTime(checkDate));
                            int chkRowIndex = pageMating.dgNew.Items.IndexOf(new CtrlsOper().GetParentObject<DataGridRow>(pageMating.dgCurChkCell).Item);
                            new CtrlsOper().SetDataGridCellText(pageMating.dgNew, chkRowIndex, 8, day);
                        }
                    }
                }
                // methodName has one value, so this plain if runs only for search replies even
                // though it follows the else-if chain.
                if (cmRecv.methodName == "findListByCondition")
                {
                    if (!cmRecv.isExport)
                    {
                        pageMating.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                        pageMating.iCurrent = cmRecv.iTargetPageIndex;
                        // Navigation appears only when the total is more than App.iRowsPerPage;
                        // the jump combo lists pages 1 to iMaxPageCount and selects the target
                        // page minus one, so page 2 sits at index 1.
                        if (cmRecv.iAllDataCount > App.iRowsPerPage)
                        {
                            pageMating.NavigationBar.Visibility = Visibility.Visible;
                            pageMating.tbTotalPages.Text = "共 " + pageMating.iMaxPageCount.ToString() + "页";
                            pageMating.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                            pageMating.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                        }
                        else
                        {
                            pageMating.NavigationBar.Visibility = Visibility.Collapsed;
                        }
                        pageMating.cmbPageGoTo.Items.Clear();
                        for (int i = 0; i < pageMating.iMaxPageCount; i++)
                        {
                            pageMating.cmbPageGoTo.Items.Add(i + 1);
                        }
                        pageMating.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                        pageMating.isSelectClick = true;
                    }
                    #region  
                    // Room numbers are rewritten before either binding or export, so both show the
                    // same values.
                    dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber","id");
                    #endregion
                    if (!cmRecv.isExport)
                    {
                        pageMating.dgFind.ItemsSource = dt.DefaultView;
                    }
                    else
                    {
                        // Export replies are not bound; the table, the grid and the title 妊检记录 are
                        // queued to App.mothedNPOIExportDataGrid on the UI dispatcher.
                        App.Current.Dispatcher.BeginInvoke(
                                            App.mothedNPOIExportDataGrid, new object[] { dt, pageMating.dgFind, "妊检记录", null, null });
                    }
                }
            }
        }
        #endregion 查询
        #region 保存新录入的数据
        /// <summary>
        /// On a successful save the returned rows replace dgFind's contents and the page goes back
        /// to the search panel. The entry grid and dtSourceNew are emptied for the next entry.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageGestationAbnormal page = ob as PageGestationAbnormal;
            page.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                //如果返回零结果集
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                #region  
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber","id");
                page.dgFind.ItemsSource = dt.DefaultView;
                #endregion
                page.curDataGrid = "dgFind";
                page.dpSelect.Visibility = Visibility.Visible;
                page.dpNew.Visibility = Visibility.Hidden;
                page.btnNew.Content = "录入";
                page.dgNew.CanUserAddRows = true;
                page.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(page.dtSourceNew);
            }
        }
        #endregion
        #region 编辑数据
        /// <summary>
        /// Replaces the dgFind row whose id equals the first returned row's id. When the view has a
        /// rowNum column, that column is added at ordinal 0 of the returned table with the old
        /// value, so the positional ItemArray copy lines up.
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                //如果返回零结果集
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                PageGestationAbnormal pageMating = ob as PageGestationAbnormal;
                DataTable dtFind = cmRecv.aryList[0] as DataTable;
                DataTable dtView = ((pageMating.dgFind.ItemsSource as System.Data.DataView).Table) as DataTable;
                for (int i = 0; i < dtView.Rows.Count; i++)
                {
                    if (dtView.Rows[i]["id"].ToString() == dtFind.Rows[0]["id"].ToString())
                    {
                        #region 补齐行号列
                        if (dtView.Columns.IndexOf("rowNum") != -1)
                        {
                            dtFind.Columns.Add("rowNum").SetOrdinal(0);
                            dtFind.Rows[0]["rowNum"] = dtView.Rows[i]["rowNum"].ToString();
                        }
                        #endregion
                        dtView.Rows[i].ItemArray = dtFind.Rows[0].ItemArray;
                        break;
                    }
                }
                pageMating.dgFind.ItemsSource = dtView.DefaultView;//不加改这个界面数据不会刷新
                pageMating.finishEdit();
            }
        }
        #endregion
        #region 删除数据
        /// <summary>
        /// aryList[0] is taken as the id of the removed record, and the first dgFind row with that
        /// id is dropped; an empty reply does nothing.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                //如果返回零结果集
            }
            else
            {
                PageGestationAbnormal pageMating = ob as PageGestationAbnormal;
                String id = cmRecv.aryList[0].ToString();
                DataTable dtView = ((pageMating.dgFind.ItemsSource as System.Data.DataView).Table) as DataTable;
                for (int i = 0; i < dtView.Rows.Count; i++)
                {
                    if (dtView.Rows[i]["id"].ToString() == id)
                    {
                        dtView.Rows.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
