/*
 * Handles server replies for PageBackupMove. Each handler casts the page argument, reads msgRlt
 * and aryList from the ClassMsg reply, and updates the page. Select routes on methodName to one of
 * three paths: a lookup that fills buy farm and pig count into the current entry row, an ear-code
 * duplicate check, or the paged query that feeds dgFind or an export. Insert, Edit and Delete keep
 * dgFind's bound table matched to the server without a new query. Whenever a table is shown, both
 * outRoomNumber and inRoomNumber first go through replaceYardRoomNumber.
 */
using System;
using System.Data;

using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows;

using midaVo.Method;

using DataModule;


namespace midaVo.Control.Client.SowPigManager
{
    public class C_t_backupMove
    {
        #region CheckRepeat 重复进行校验
        /// <summary>
        /// Only checkBatch replies are handled. The message area is cleared first and filled again
        /// only when msgRlt is non-empty, so a passing check leaves it blank.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageBackupMove PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackupMove;
            PageCurr.operMessageBox(false, "");

            if (cmRecv.methodName == "checkBatch")
            {
                string rlt = cmRecv.msgRlt;
                if (rlt == "")
                {
                }
                else
                {
                    PageCurr.operMessageBox(true, rlt);
                }
            }



        }
        #endregion


        /// <summary>
        /// Expects a DataSet with two tables. The first cell of table 0 is the buy farm, left blank
        /// when that table has no rows. The first cell of table 1 is the pig count, so that table
        /// must have a row.
        /// </summary>
        private void getBuyFarmFromBatchNo_calcCurrentPigCount(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageBackupMove PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackupMove;

            DataSet ds = cmRecv.aryList[0] as DataSet;
            DataTable dt1 = ds.Tables[0];
            DataTable dt2 = ds.Tables[1];
            ((DataRowView)PageCurr.dgNew.CurrentItem)["buyFarm"] = dt1.Rows.Count == 0 ? "" : dt1.Rows[0][0].ToString();
            ((DataRowView)PageCurr.dgNew.CurrentItem)["pigCount"] = dt2.Rows[0][0].ToString();

            // Each value is written both to the current item's DataRowView and to visible cells 14
            // and 10 of the current row, so the bound data and the shown text agree.
            new CtrlsOper().SetDataGridCellText(PageCurr.dgNew, App.getDataGridCurItemIndex(PageCurr.dgNew), 14, dt1.Rows.Count == 0 ? "" : dt1.Rows[0][0].ToString());
            new CtrlsOper().SetDataGridCellText(PageCurr.dgNew, App.getDataGridCurItemIndex(PageCurr.dgNew), 10, dt2.Rows[0][0].ToString());
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            //取出方法名
            string curMethodName = cmRecv.methodName;

            // An empty aryList shows msgRlt and stops before any method-specific handling.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else if (curMethodName == "getBuyFarmFromBatchNo_calcCurrentPigCount")
            {
                getBuyFarmFromBatchNo_calcCurrentPigCount(ob, cmRecv);
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                Pages.PagesClient.SowPigManager.PageBackupMove PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackupMove;


                //普通操作
                if (cmRecv.methodName == "checkEarCode")
                {
                    // A checkEarCode reply with any rows means the ear code already exists, so the
                    // warning is shown and processing stops. With zero rows it falls through, and
                    // because the name is not findListByCondition nothing else happens.
                    if (dt.Rows.Count != 0)
                    {
                        App.PageMessageBox("系统已存在此母猪耳号，不能重复分配","");
                        return;
                    }
                }

                // Only findListByCondition replies update paging and dgFind. Other method names
                // that carry data do nothing further here.
                if (cmRecv.methodName == "findListByCondition")
                {
                    if (!cmRecv.isExport)
                    {
                        PageCurr.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                        PageCurr.iCurrent = cmRecv.iTargetPageIndex;
                        // The navigation bar is shown only when the total exceeds one page of
                        // App.iRowsPerPage rows. Otherwise it is collapsed.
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

                        PageCurr.cmbPageGoTo.Items.Clear();
                        for (int i = 0; i < PageCurr.iMaxPageCount; i++)
                        {
                            PageCurr.cmbPageGoTo.Items.Add(i + 1);
                        }
                        // Converts the 1-based target page to the 0-based combo index, so page 1
                        // selects index 0.
                        PageCurr.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                        PageCurr.isSelectClick = true;
                    }

                    dt = Method.Method.replaceYardRoomNumber(dt, "outRoomNumber", "id");
                    dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");

                    if (!cmRecv.isExport)
                    {
                        PageCurr.dgFind.ItemsSource = dt.DefaultView;
                    }
                    else
                    {
                        // The export is queued on the UI dispatcher with the translated table and
                        // dgFind. dgFind keeps its current rows.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, new object[] { dt, PageCurr.dgFind, "后备转母猪", null, null });
                    }


                }
            }

        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageBackupMove PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackupMove;
            //删除提示信息
            PageCurr.operMessageBox(false, "");

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // The new rows get the same out and in room translation as query results, then
                // replace dgFind's contents. The page then returns to the query panel.
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "outRoomNumber", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
                PageCurr.dgFind.ItemsSource = dt.DefaultView;
                PageCurr.curDataGrid = "dgFind";
                //界面处理
                PageCurr.dpSelect.Visibility = Visibility.Visible;
                PageCurr.dpNew.Visibility = Visibility.Collapsed;
                PageCurr.btnNew.Content = "录入";
                //添加界面状态更新
                PageCurr.dgNew.CanUserAddRows = true;
                // The entry grid is detached before its source table is emptied, so the next entry
                // starts with no rows.
                PageCurr.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(PageCurr.dtSourceNew);
            }

        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageBackupMove PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackupMove;
                //此处更新DataGrid里面的内容
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "outRoomNumber", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");

                //修改初始数据源
                DataTable dtSource = ((PageCurr.dgFind.ItemsSource) as DataView).Table;
                for (int i = 0; i < dtSource.Rows.Count; i++)
                {
                    if (dtSource.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
                    {
                        // The ItemArray copy below is positional. When the grid's table carries
                        // rowNum, the reply table gets that column placed first with the old row
                        // number, which keeps the displayed numbering.
                        if (dtSource.Columns.IndexOf("rowNum") != -1)
                        {
                            dt.Columns.Add("rowNum").SetOrdinal(0);
                            dt.Rows[0]["rowNum"] = dtSource.Rows[i]["rowNum"].ToString();
                        }

                        // Only the first row with a matching id is replaced, and the break ends
                        // the scan.
                        dtSource.Rows[i].ItemArray = dt.Rows[0].ItemArray;
                        break;
                    }
                }//数据更新完成
                 //刷新DataGrid里面的内容
                PageCurr.dgFind.ItemsSource = dtSource.DefaultView;
                // finishEdit runs after dgFind is rebound to the updated table.
                PageCurr.finishEdit();
            }
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                Pages.PagesClient.SowPigManager.PageBackupMove PageCurr = ob as Pages.PagesClient.SowPigManager.PageBackupMove;

                //执行删除操作
                String id = cmRecv.aryList[0].ToString();
                // aryList[0] holds the deleted id. The first dgFind row with that id text is
                // removed from the bound table, so the view updates without a new query.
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
