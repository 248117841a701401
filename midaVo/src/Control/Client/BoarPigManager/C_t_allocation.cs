/*
 * Applies server replies to the boar allocation page. Each handler receives the page as object and
 * the reply as a ClassMsg, and most of them show msgRlt in a message box when aryList is empty.
 * CheckRepeat first routes three named ear-code replies by methodName. It then reads the rest as a
 * single-cell or batch duplicate check, whose outcome lands on the cell error state, btnUpdate.Tag
 * or lstIntErr. Select binds a page of records to dgFind with its paging controls, or hands the
 * table to export. Insert, Edit and Delete keep dgFind in step with the saved, changed or removed
 * record.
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
    public class C_t_allocation
    {
        /// <summary>
        /// Only msgRlt is read, and an empty string means there is nothing to report. The true
        /// argument goes with an error text here, while Insert calls operMessageBox with false and
        /// an empty text.
        /// </summary>
        private void checkEarCode(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.BoarPigManager.PageBoarAllocation page = ob as Pages.PagesClient.BoarPigManager.PageBoarAllocation;
            //这批耳号检查完成, 若有错误则弹窗提醒
            if (cmRecv.msgRlt != "")
            {
                page.operMessageBox(true, cmRecv.msgRlt);
            }
        }
        /// <summary>
        /// A reply to checking one ear code comes in one of three shapes. A string first element is
        /// shown as is. An empty aryList shows msgRlt unless it is empty. A DataTable supplies the
        /// pen for the grid row being edited.
        /// </summary>
        private void checkEarCodeForSingle(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.BoarPigManager.PageBoarAllocation page = ob as Pages.PagesClient.BoarPigManager.PageBoarAllocation;
            if (cmRecv.aryList.Count != 0 && cmRecv.aryList[0] is string)
            {
                App.PageMessageBox(cmRecv.aryList[0].ToString());

            }
            else
            {
                if (cmRecv.aryList.Count == 0)
                {
                    if (cmRecv.msgRlt != "")
                        App.PageMessageBox(cmRecv.msgRlt);
                }
                else if (cmRecv.aryList[0] is DataTable)
                {
                    // The row index is found by walking up from dgCurChkCell to its DataGridRow
                    // and looking up that row's Item in dgNew.Items. So the checked cell must
                    // still belong to a dgNew row when the reply arrives.
                    int itemIndex = page.dgNew.Items.IndexOf(new CtrlsOper().GetParentObject<DataGridRow>(page.dgCurChkCell).Item);
                    // Only the first result row is read, and its roomNumber goes into column 6 of
                    // that row. The table is expected to hold at least one row.
                    new CtrlsOper().SetDataGridCellText(page.dgNew, itemIndex, 6, (cmRecv.aryList[0] as DataTable).Rows[0]["roomNumber"].ToString());
                }
            }
        }

        /// <summary>
        /// Takes the same three reply shapes as checkEarCodeForSingle, but here a DataTable becomes
        /// the choice list of the inRoomNumber column rather than one cell's text.
        /// </summary>
        private void checkEarCodeForSingleDR(object ob, ClassMsg cmRecv)
        {
            //修改栏舍下拉框的转入栏舍
            Pages.PagesClient.BoarPigManager.PageBoarAllocation page = ob as Pages.PagesClient.BoarPigManager.PageBoarAllocation;
            if (cmRecv.aryList.Count != 0 && cmRecv.aryList[0] is string)
            {
                App.PageMessageBox(cmRecv.aryList[0].ToString());

            }
            else
            {
                if (cmRecv.aryList.Count == 0)
                {
                    if (cmRecv.msgRlt != "")
                        App.PageMessageBox(cmRecv.msgRlt);
                }
                else if (cmRecv.aryList[0] is DataTable)
                {
                     // Maps roomNumber to name. Dictionary.Add throws on a repeated key, so each
                     // roomNumber may appear only once. For example, rows (R1, 一栋) and (R2, 二栋)
                     // give two entries keyed R1 and R2.
                     Dictionary< string,string> dicDataSource = new Dictionary<string, string>();
                     DataTable dt = cmRecv.aryList[0] as DataTable;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        dicDataSource.Add(dt.Rows[i]["roomNumber"].ToString(), dt.Rows[i]["name"].ToString());
                    }
                    page.dgNew.resetComboxItemSource("inRoomNumber", dicDataSource, -1);
                 }
            }
        }
        /// <summary>
        /// Named ear-code replies return early, so the count-based branches below only see plain
        /// duplicate results. An aryList count other than 1 or 2, or a second element other than
        /// "batch", changes nothing.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            string flagMethod= cmRecv.methodName;
            if (flagMethod == "checkEarCode")
            {
                checkEarCode(ob, cmRecv);
                return;
            }
            else if (flagMethod == "checkEarCodeForSingle")
            {
                checkEarCodeForSingle(ob, cmRecv);
                return;
            }
            else if (flagMethod == "checkEarCodeForSingleDR")
            {
                checkEarCodeForSingleDR(ob, cmRecv);
                return;
            }

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                Pages.PagesClient.BoarPigManager.PageBoarAllocation page = ob as Pages.PagesClient.BoarPigManager.PageBoarAllocation;
                if (cmRecv.aryList.Count == 1)
                {
                    int flag = 0;
                    // A one-element reply carries a match count, and int.Parse throws if it is not
                    // numeric. A count above zero means the value already exists: "2" takes the
                    // error branch and "0" the clear branch.
                    flag = int.Parse(cmRecv.aryList[0].ToString());
                    if (flag > 0)
                    {
                        // With no insert or edit under way, the checked cell itself is marked:
                        // true after a match, false otherwise. In Edit mode the result is kept on
                        // btnUpdate.Tag instead, and Insert mode leaves the page as it is.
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
                    // aryList[0] holds one int array per failing cell. An empty list means every
                    // row passed, so lstIntErr is reset to null and exeAllCheckSuccessOper gets
                    // true. Otherwise the list is stored and those cells are marked before it gets
                    // false.
                    List<int[]> lstInt = cmRecv.aryList[0] as List<int[]>;
                    if (lstInt.Count == 0)
                    {
                        page.lstIntErr = null;
                        page.exeAllCheckSuccessOper(true);
                    }
                    else
                    {
                        page.lstIntErr = lstInt;
                        page.batchSetCellErr(lstInt);
                        page.exeAllCheckSuccessOper(false);
                    }
                }
            }
        }
        public void GetYardFromFarmCode(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.BoarPigManager.PageBoarAllocation page = ob as Pages.PagesClient.BoarPigManager.PageBoarAllocation;
            Dictionary<string, DataTable> dicDrYardRlt = null;
        }
        /// <summary>
        /// An empty aryList shows msgRlt. A GetYardFromFarmCode reply goes to its own handler, and
        /// any other reply is one page of records in a DataTable at aryList[0].
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                if (cmRecv.methodName == "GetYardFromFarmCode")
                {
                    GetYardFromFarmCode(ob, cmRecv);
                }
                else
                {
                    Pages.PagesClient.BoarPigManager.PageBoarAllocation page = ob as Pages.PagesClient.BoarPigManager.PageBoarAllocation;
                    DataTable tabRecord = cmRecv.aryList[0] as DataTable;
                    // Paging controls are touched only for on-screen results. The navigation bar
                    // shows only when the total exceeds App.iRowsPerPage: 45 rows at 20 per page
                    // show it, while 20 rows hide it.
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
                        // The go-to list is rebuilt as 1 through iMaxPageCount. Pages are 1-based,
                        // so target page 3 selects index 2.
                        page.cmbPageGoTo.Items.Clear();
                        for (int i = 0; i < page.iMaxPageCount; i++)
                        {
                            page.cmbPageGoTo.Items.Add(i + 1);
                        }
                        page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                        page.isSelectClick = true;
                    }
                    // Every row's farmName is filled from its farmCode, for export as well as
                    // display, so the table needs both columns.
                    for (int i = 0; i < tabRecord.Rows.Count; i++)
                        tabRecord.Rows[i]["farmName"] = Method.Method.getFarmNameFromCode(tabRecord.Rows[i]["farmCode"].ToString());

                    tabRecord = Method.Method.replaceYardRoomNumber(tabRecord, "roomNumber", "id");
                    if (!cmRecv.isExport)
                    {
                        page.dgFind.ItemsSource = tabRecord.DefaultView;
                    }
                    else
                    {
                        // Export is queued on the UI dispatcher with the table, dgFind and the
                        // sheet title. The rows shown in dgFind stay as they were.
                        App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, tabRecord, page.dgFind, "公猪调拨", null, null);
                    }
                }
            }
        }
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.BoarPigManager.PageBoarAllocation page = ob as Pages.PagesClient.BoarPigManager.PageBoarAllocation;

            // Cleared before the reply is checked, so this also runs when the save failed.
            page.operMessageBox(false, "");

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                // The returned table replaces whatever dgFind showed, after both pen columns pass
                // through replaceYardRoomNumber.
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
                page.dgFind.ItemsSource = dt.DefaultView;

                // Switches from the entry panel back to the query panel and empties dgNew and
                // dtSourceNew, so the next entry starts from a blank grid.
                page.curDataGrid = "dgFind";
                page.dpSelect.Visibility = System.Windows.Visibility.Visible;
                page.dpNew.Visibility = System.Windows.Visibility.Hidden;
                page.btnNew.Content = "录入";
                page.dgNew.CanUserAddRows = true;
                page.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(page.dtSourceNew);
            }
        }
        /// <summary>
        /// The changed record is the first row of aryList[0]. Its mark becomes 启用 for "True" and 禁用
        /// for anything else.
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                Pages.PagesClient.BoarPigManager.PageBoarAllocation page = ob as Pages.PagesClient.BoarPigManager.PageBoarAllocation;
                DataTable tabRecord = cmRecv.aryList[0] as DataTable;
                //将返回结果处理
                tabRecord.Rows[0]["mark"] = tabRecord.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";

                //更新datagrid 显示 并展示select面;
                DataTable dt = ((DataView)page.dgFind.ItemsSource).Table;
                // The displayed row with the same id is overwritten through ItemArray, which
                // copies values by column position. So when dgFind has a rowNum column, one is
                // added at position 0 of the reply, carrying the old number, to keep the column
                // orders aligned. With no matching id nothing is replaced, but finishEdit still
                // runs.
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
        /// <summary>
        /// aryList[0] is the removed id. Only the first dgFind row with that id is taken out, and
        /// an unknown id leaves the grid unchanged.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                Pages.PagesClient.BoarPigManager.PageBoarAllocation page = ob as Pages.PagesClient.BoarPigManager.PageBoarAllocation;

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
