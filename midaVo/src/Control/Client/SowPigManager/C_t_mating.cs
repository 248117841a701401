/*
 * Turns server replies for the mating page into UI changes. Select handles several checks by
 * methodName. A sow ear code must belong to a living gilt or open sow in a "ph" yard, and then its
 * parity is written into the entry row. A boar ear code must exist and be living, or the typed
 * code is cleared, and an event date must not precede the sow's last event. Select also fills the
 * paged search grid or queues an export, converting three flag columns to display text on the way.
 * Insert, Edit and Delete keep the DataTable behind dgFind in step with the server, so Edit and
 * Delete need dgFind to already be bound to a DataView.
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
    public class C_t_mating
    {

        #region 检查重复数据
        /// <summary>
        /// Only a checkBatch reply is looked at, and only a non-empty msgRlt is shown.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            PageMating pageMating = ob as PageMating;
            pageMating.operMessageBox(false, "");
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
            // The page is cast before the empty check, but it is only used once a result set
            // exists.
            PageMating pageMating = ob as PageMating;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // Sow checks run as one if/else chain: not found, mark "0" (dead or culled), a
                // status other than 后备 or 空怀, then a room not of yard type "ph". Each failure
                // shows a message and writes nothing, and a wrong status is named in its message.
                if (cmRecv.methodName == "checkEarCode")
                {
                    if (dt.Rows.Count == 0)
                    {
                        App.PageMessageBox("系统不存在此母猪耳号", "");
                    }
                    else
                    {
                        if (dt.Rows[0]["mark"].ToString() == "0")
                        {
                            App.PageMessageBox("此耳号的母猪已死亡或淘汰", "");
                        }
                        else if (dt.Rows[0]["pigStatus"].ToString() != "后备" && dt.Rows[0]["pigStatus"].ToString() != "空怀")
                        {
                            App.PageMessageBox("此母猪是"+dt.Rows[0]["pigStatus"].ToString()+"母猪，只有阶段是后备或者空怀的母猪才能配种", "");
                        }
                        else//正常查找到母猪
                        {
                            #region 加上去胎次
                            string roomNumber = dt.Rows[0]["roomNumber"].ToString();
                            string yardType = Method.Method.getYardTypeFromRoomNumber(roomNumber);
                            if (yardType != "ph")
                            {
                                App.PageMessageBox("母猪必须在配怀舍才能配种", "");
                            }
                            else
                            {
                                // The sow's parity goes both into the bound DataRowView field and
                                // into column 7's cell, on the row that owns dgCurChkCell, so the
                                // backing data and the visible text agree; actionDicCellErr then
                                // runs on that checked cell.
                                string parity = dt.Rows[0]["parity"].ToString();
                                int chkRowIndex = pageMating.dgNew.Items.IndexOf(new CtrlsOper().GetParentObject<DataGridRow>(pageMating.dgCurChkCell).Item);
                                ((DataRowView)pageMating.dgNew.Items[chkRowIndex])["parity"] = parity;
                                new CtrlsOper().SetDataGridCellText(pageMating.dgNew, chkRowIndex, 7, parity);
                                pageMating.actionDicCellErr(pageMating.dgCurChkCell, false, true);
                            }
                            #endregion
                        }
                    }
                }
                else if (cmRecv.methodName == "checkBoarEarCode")
                {
                    // For checkBoarEarCode, the checked cell itself (dgCurChkCell) is cleared when
                    // the boar is missing or has mark "0"; a living boar leaves it untouched.
                    if (dt.Rows.Count == 0)
                    {
                        App.PageMessageBox("系统不存在此公猪耳号", "");
                        new CtrlsOper().SetDataGridCellText(pageMating.dgCurChkCell, "");
                    }
                    else
                    {
                        if (dt.Rows[0]["mark"].ToString() == "0")
                        {
                            App.PageMessageBox("此耳号的公猪已死亡或淘汰", "");
                            new CtrlsOper().SetDataGridCellText(pageMating.dgCurChkCell, "");
                        }
                    }
                }
                else if (cmRecv.methodName == "checkBoarEarCodeAndSemen")
                {
                    // For checkBoarEarCodeAndSemen, the same two conditions clear column 3 of
                    // dgNew's current row instead of the checked cell.
                    if (dt.Rows.Count == 0)
                    {
                        App.PageMessageBox("系统不存在此公猪耳号", "");
                        new CtrlsOper().SetDataGridCellText(pageMating.dgNew, App.getDataGridCurItemIndex(pageMating.dgNew), 3, "");
                    }
                    else
                    {
                        if (dt.Rows[0]["mark"].ToString() == "0")
                        {
                            App.PageMessageBox("此耳号的公猪已死亡或淘汰", "");
                            new CtrlsOper().SetDataGridCellText(pageMating.dgNew, App.getDataGridCurItemIndex(pageMating.dgNew), 3, "");
                        }
                    }
                }
                else if (cmRecv.methodName == "checkDateByEarCode")
                {
                    // dgcCur is set to the current cell before the date result is read; an empty
                    // reply means the new date falls before the sow's last event.
                    DataGridCell dgc = new CtrlsOper().GetDataGridCellFromCurrentCellInfo(pageMating.dgNew);
                    App.mainWin.dataStateWindow.dgcCur = dgc;
                    if (dt.Rows.Count == 0)
                    {
                        App.PageMessageBox("日期不对，此母猪本次事件日期不能在上次事件日期之前", "");
                    }
                    else
                    {

                    }
                }
                // This is a separate if, but methodName has one value, so only search replies
                // reach it.
                if (cmRecv.methodName == "findListByCondition")
                {
                    if (!cmRecv.isExport)
                    {
                        pageMating.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                        pageMating.iCurrent = cmRecv.iTargetPageIndex;
                        // The bar appears only when the total is above App.iRowsPerPage, and the
                        // jump combo selects the target page minus one because its list of pages 1
                        // to iMaxPageCount is zero-based.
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
                    dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber","id");
                    #region 替换字段为中文
                    // The gestationAbnormal, delivery and dieout columns are each run through
                    // replaceStringFromZoneOrOne. Insert repeats the same three calls, so saved
                    // rows look the same as searched ones.
                    dt = Method.Method.replaceStringFromZoneOrOne(dt, "gestationAbnormal");
                    dt = Method.Method.replaceStringFromZoneOrOne(dt, "delivery");
                    dt = Method.Method.replaceStringFromZoneOrOne(dt, "dieout");
                    #endregion
                    #endregion
                    if (!cmRecv.isExport)
                    {
                        pageMating.dgFind.ItemsSource = dt.DefaultView;
                    }
                    else
                    {
                        // Exports are queued on the UI dispatcher with the title 配种记录 (mating
                        // records) instead of being bound to dgFind.
                        App.Current.Dispatcher.BeginInvoke(
                                            App.mothedNPOIExportDataGrid, new object[] { dt, pageMating.dgFind, "配种记录", null, null });
                    }
                }
            }
        }
        #endregion 查询
        #region 保存新录入的数据
        /// <summary>
        /// After a save, dgFind shows the returned rows, converted as in Select, and the search
        /// panel comes back. The entry grid and dtSourceNew are cleared.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageMating pageMating = ob as PageMating;
            pageMating.operMessageBox(false, "");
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
                #region 替换字段为中文
                dt = Method.Method.replaceStringFromZoneOrOne(dt, "gestationAbnormal");
                dt = Method.Method.replaceStringFromZoneOrOne(dt, "delivery");
                dt = Method.Method.replaceStringFromZoneOrOne(dt, "dieout");
                #endregion
                pageMating.dgFind.ItemsSource = dt.DefaultView;
                #endregion
                pageMating.curDataGrid = "dgFind";
                pageMating.dpSelect.Visibility = Visibility.Visible;
                pageMating.dpNew.Visibility = Visibility.Hidden;
                pageMating.btnNew.Content = "录入";
                pageMating.dgNew.CanUserAddRows = true;
                pageMating.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(pageMating.dtSourceNew);
            }
        }
        #endregion
        #region 编辑数据
        /// <summary>
        /// Replaces the dgFind row whose id matches the first returned row's id. ItemArray copies
        /// by position, so when the view has a rowNum column, that column is first added at ordinal
        /// 0 of the returned table and given the old number.
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            PageMating pageMating = ob as PageMating;
            if (cmRecv.aryList.Count == 0)
            {
                //如果返回零结果集
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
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
        /// Removes the first dgFind row whose id equals aryList[0]; an empty reply leaves the grid
        /// as it is.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            PageMating pageMating = ob as PageMating;
            if (cmRecv.aryList.Count == 0)
            {
                //如果返回零结果集
            }
            else
            {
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
