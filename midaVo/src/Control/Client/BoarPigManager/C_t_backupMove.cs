/*
 * Applies server replies to the backup-to-boar move page, with the page passed as object and the
 * reply as a ClassMsg. CheckRepeat routes two named ear-code replies by methodName and reads the
 * rest as single-cell or batch duplicate checks. A passing batch also sets blnCheckRlt and enables
 * btnSave. Select additionally answers a batch-number lookup that fills the buying farm and
 * current pig count of the row being entered. Insert, Edit and Delete keep dgFind in step with the
 * saved, changed or removed record.
 */
using System;
using System.Collections.Generic;
using DataModule;
using System.Windows.Controls;
using System.Data;
using midaVo.Method;
using NPOI.SS.UserModel;
using System.Windows;

namespace midaVo.Control.Client.BoarPigManager
{
    public class C_t_backupMove
    {
        private void checkEarCode(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.BoarPigManager.PageBoarBackupMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarBackupMove;
            //这批耳号检查完成, 若有错误则弹窗提醒
            if (cmRecv.msgRlt != "")
            {
                page.operMessageBox(true, cmRecv.msgRlt);
            }
        }
        private void checkEarCodeForSingle(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.msgRlt != "")
            {
                return;
            }
        }
        /// <summary>
        /// Named ear-code replies return early. The rest is read by aryList count: 1 means one
        /// cell's match count, and 2 with "batch" means a whole-grid result. Any other shape
        /// changes nothing.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            string flagMethod = cmRecv.methodName;
            if (flagMethod == "checkEarCode" )
            {
                checkEarCode(ob, cmRecv);
                return;
            }
            else if (flagMethod == "checkEarCodeForSingle" )
            {
                checkEarCodeForSingle(ob, cmRecv);
                return;
            }

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                Pages.PagesClient.BoarPigManager.PageBoarBackupMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarBackupMove;
                if (cmRecv.aryList.Count == 1)
                {
                    int flag = 0;
                    // The count must parse as an int or int.Parse throws. Above zero marks a
                    // duplicate, so "1" flags the value and "0" clears it.
                    flag = int.Parse(cmRecv.aryList[0].ToString());
                    if (flag > 0)
                    {
                        // With no operation under way, the checked cell is marked or cleared. Edit
                        // mode keeps the result on btnUpdate.Tag as "err" or null, and Insert mode
                        // leaves the page as it is.
                        if (page.OperMode == DataOperMode.None)
                        {
                            page.actionDicCellErr(page.dgCurChkCell, true,true);
                        }
                        else if (page.OperMode == DataOperMode.Insert)
                        {
                        }
                        else if (page.OperMode == DataOperMode.Edit)
                        {
                            page.btnUpdate.Tag = "err";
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
                    // aryList[0] lists an int array for each failing cell. An empty list records
                    // the pass in blnCheckRlt, switches on btnSave and clears lstIntErr before
                    // calling exeAllCheckSuccessOper with true.
                    List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                    if (lstInt.Count == 0)
                    {
                        page.blnCheckRlt = true;
                        page.btnSave.IsEnabled = true;
                        page.lstIntErr = null;
                        page.exeAllCheckSuccessOper(true);
                    }
                    else
                    {
                         // On failure, btnSave and blnCheckRlt are not touched here. The list is
                         // stored, the cells are marked and exeAllCheckSuccessOper gets false.
                         page.lstIntErr = lstInt;
                        page.batchSetCellErr(lstInt);
                        page.exeAllCheckSuccessOper(false);
                    }
                }
            }
        }

        private void getBuyFarmFromBatchNo_calcCurrentPigCount(object ob, ClassMsg cmRecv)
        {
            // aryList[0] is a DataSet: its first table holds the buying farm and its second the
            // current pig count, each read from the first cell. An empty first table gives an
            // empty farm, while the second table must have a row.
            Pages.PagesClient.BoarPigManager.PageBoarBackupMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarBackupMove;
            DataSet ds = cmRecv.aryList[0] as DataSet;
            DataTable dt = ds.Tables[0];
            DataTable dtlivestockCount = ds.Tables[1];
            ((DataRowView)page.dgNew.CurrentItem)["buyFarm"] = dt.Rows.Count != 0 ? dt.Rows[0][0].ToString() : "";
            ((DataRowView)page.dgNew.CurrentItem)["pigCount"] = dtlivestockCount.Rows[0][0].ToString();
            // The same two values set on the bound row are also written as cell text, in column 13
            // for the farm and column 10 for the count.
            new CtrlsOper().SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 13,dt.Rows.Count!=0?dt.Rows[0][0].ToString():"");
            new CtrlsOper().SetDataGridCellText(page.dgNew, App.getDataGridCurItemIndex(page.dgNew), 10, dtlivestockCount.Rows[0][0].ToString());
        }
        public void Select(object ob, ClassMsg cmRecv)
        {
            string flagMethod = cmRecv.methodName;
            // The empty check comes first, so a batch-number lookup with an empty aryList only
            // shows msgRlt. Any other method name is a page of records.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                if (flagMethod == "getBuyFarmFromBatchNo_calcCurrentPigCount")
                {
                    getBuyFarmFromBatchNo_calcCurrentPigCount(ob, cmRecv);
                }
                else
                {
                    Pages.PagesClient.BoarPigManager.PageBoarBackupMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarBackupMove;
                    DataTable tabRecord = cmRecv.aryList[0] as DataTable;
                    // Paging controls are set only for on-screen results. The bar shows when the
                    // total exceeds App.iRowsPerPage, and the go-to list runs from 1 to
                    // iMaxPageCount with index iTargetPageIndex - 1 selected.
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
                        page.isSelectClick = true;
                    }
                    // Both pen columns pass through replaceYardRoomNumber before either display or
                    // export.
                    tabRecord = Method.Method.replaceYardRoomNumber(tabRecord, "inRoomNumber", "id");
                    tabRecord = Method.Method.replaceYardRoomNumber(tabRecord, "outRoomNumber", "id");
                    if (!cmRecv.isExport)
                    {
                        page.dgFind.ItemsSource = tabRecord.DefaultView;
                    }
                    else
                    {
                        // Export is queued on the UI dispatcher under the title 后备转公猪, and dgFind
                        // keeps its current rows.
                        App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, tabRecord, page.dgFind, "后备转公猪", null, null);
                    }
                }

            }
        }
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.BoarPigManager.PageBoarBackupMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarBackupMove;

            // Cleared before the reply is checked, so this also runs when the save failed.
            page.operMessageBox(false, "");

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                // The pen columns are mapped as in Select. The dgNew reset matches the other
                // insert handlers.
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "outRoomNumber", "id");
                page.dgFind.ItemsSource = dt.DefaultView;

                page.curDataGrid = "dgFind";
                page.dpSelect.Visibility = System.Windows.Visibility.Visible;
                page.dpNew.Visibility = System.Windows.Visibility.Hidden;
                page.btnNew.Content = "录入";
                page.dgNew.CanUserAddRows = true;
                page.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(page.dtSourceNew);
            }
        }
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                Pages.PagesClient.BoarPigManager.PageBoarBackupMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarBackupMove;
                // The changed record arrives as the first row. Its mark becomes 启用 for "True" and
                // 禁用 otherwise.
                DataTable tabRecord = cmRecv.aryList[0] as DataTable;
                //将返回结果处理
                tabRecord.Rows[0]["mark"] = tabRecord.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";

                //更新datagrid 显示 并展示select面;
                DataTable dt = ((DataView)page.dgFind.ItemsSource).Table;
                // ItemArray copies values by position, so when dgFind has a rowNum column, the old
                // number is inserted at position 0 of the reply. Only the first id match is
                // replaced, and finishEdit runs even without a match.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["id"].ToString() == tabRecord.Rows[0]["id"].ToString())
                    {
                        if (dt.Columns.IndexOf("rowNum") != -1)
                        {
                            tabRecord.Columns.Add("rowNum").SetOrdinal(0);
                            tabRecord.Rows[0]["rowNum"] = dt.Rows[i]["rowNum"].ToString(); ;
                        }
                        dt.Rows[i].ItemArray = tabRecord.Rows[0].ItemArray;
                        break;
                    }
                }
                page.dgFind.ItemsSource = dt.DefaultView;
                page.finishEdit();
            }
        }
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                Pages.PagesClient.BoarPigManager.PageBoarBackupMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarBackupMove;

                // Only the first dgFind row whose id equals this value is removed, and an unknown
                // id changes nothing.
                string id = cmRecv.aryList[0].ToString();

                DataTable dt = ((DataView)page.dgFind.ItemsSource).Table;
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
