/*
 * Applies server replies for the PagePedigreeList page to its controls. Select tells request kinds
 * apart by methodName. A checkEarCode reply enables or blocks saving. findListByCondition and
 * searchByEarCode replies either bind a page of rows to dgFind or hand the table to the export
 * routine; when bound, repeated ear codes in the ancestor columns are marked red. Insert, Edit and
 * Delete keep dgFind in step with the server after changes. The breed and breeds columns pass
 * through Method.replaceType before any table is bound. A reply with an empty aryList counts as a
 * failure and shows msgRlt.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using midaVo.Pages.PagesClient.PedigreeManager;
using midaVo.Method;
using DataModule;
using SuperSocket.ClientEngine;
using System;

namespace midaVo.Control.Client.PedigreeManager
{
    /// <summary>
    /// 系谱管理
    /// </summary>
    public class C_t_PedigreeList
    {
        /// <summary>
        /// The page's message box is always closed first. Only a checkBatch reply with a non-empty
        /// msgRlt reopens it with that text. Replies with any other method name end after the
        /// close.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            PagePedigreeList aimPage = ob as PagePedigreeList;
            aimPage.operMessageBox(false, "");

            if (cmRecv.methodName == "checkBatch")
            {
                string rlt = cmRecv.msgRlt;

                if (rlt == "")
                {

                }
                else
                {
                    aimPage.operMessageBox(true, rlt);
                }
            }


        }

        /// <summary>
        /// 根据批次号 推断 出生场 及 当前数量
        /// </summary>
        /// <param name="ob"></param>
        /// <param name="cmRecv"></param>
        private void getBuyFarmFromBatchNo_calcCurrentPigCount(object ob, ClassMsg cmRecv)
        {
            // aryList[0] must be a DataSet with two tables. The first cell of table 0 goes into
            // column 14 of dgNew's current row, or an empty string when table 0 has no rows. The
            // first cell of table 1 goes into column 10 and is read without a row check, so table
            // 1 needs at least one row.
            PagePedigreeList aimPage = ob as PagePedigreeList;
            DataSet ds = (DataSet)cmRecv.aryList[0];

            DataTable dtBuyFarm = ds.Tables[0];
            DataTable dtCurrentCount = ds.Tables[1];
            CtrlsOper co = new CtrlsOper();
            co.SetDataGridCellText(aimPage.dgNew, App.getDataGridCurItemIndex(aimPage.dgNew), 14, dtBuyFarm.Rows.Count != 0 ? dtBuyFarm.Rows[0][0].ToString() : "");
            co.SetDataGridCellText(aimPage.dgNew, App.getDataGridCurItemIndex(aimPage.dgNew), 10, dtCurrentCount.Rows[0][0].ToString());
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            string curMethodName = cmRecv.methodName;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;

                PagePedigreeList aimPage = ob as PagePedigreeList;

                #region 替换猪只类型
                // Both columns are converted here, once, before any branch below reads or binds
                // the table.
                dt = Method.Method.replaceType(dt, "breed", "品种", "");
                dt = Method.Method.replaceType(dt, "breeds", "品系", "");
                #endregion

                // For checkEarCode, any returned row means a pedigree already exists for that ear
                // code. Saving is disabled, a message is shown and the method returns. An empty
                // result re-enables btnSave.
                if (cmRecv.methodName == "checkEarCode")
                {
                    if (dt.Rows.Count != 0)
                    {
                        aimPage.btnSave.IsEnabled = false;
                        App.PageMessageBox("系统已存在此猪耳号系谱，不能重复创建", "");
                        return;
                    }
                    aimPage.btnSave.IsEnabled = true;
                }

                // Only these two list queries touch paging, binding and export; a checkEarCode
                // reply that reached this point ends here.
                if (cmRecv.methodName == "findListByCondition" || cmRecv.methodName == "searchByEarCode")
                {
                    // Paging is updated only for on-screen queries. The combo lists pages
                    // 1..iMaxPageCount with SelectedIndex iTargetPageIndex - 1, so the server's
                    // page index is 1-based. The bar is shown only when iAllDataCount exceeds
                    // App.iRowsPerPage.
                    if (!cmRecv.isExport)
                    {
                        aimPage.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                        aimPage.iCurrent = cmRecv.iTargetPageIndex;
                        if (cmRecv.iAllDataCount > App.iRowsPerPage)
                        {
                            aimPage.NavigationBar.Visibility = Visibility.Visible;
                            aimPage.tbTotalPages.Text = "共 " + aimPage.iMaxPageCount.ToString() + "页";
                            aimPage.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                            aimPage.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                        }
                        else
                        {
                            aimPage.NavigationBar.Visibility = Visibility.Collapsed;
                        }
                        aimPage.cmbPageGoTo.Items.Clear();
                        for (int i = 0; i < aimPage.iMaxPageCount; i++)
                        {
                            aimPage.cmbPageGoTo.Items.Add(i + 1);
                        }
                        aimPage.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                        aimPage.isSelectClick = true;
                    }
                    // Export replies skip binding; the else branch queues
                    // App.mothedNPOIExportDataGrid on the dispatcher with the table, dgFind and
                    // the sheet title.
                    if (!cmRecv.isExport)
                    {
                        aimPage.dgFind.ItemsSource = dt.DefaultView;
                        // aryList[1] holds the ear codes reported as repeated; a null or empty
                        // list skips highlighting. The scan reads the grid, so it must run after
                        // ItemsSource is assigned.
                        List<string> lstRepeatEarCodes = cmRecv.aryList[1] as List<string>;
                        if (lstRepeatEarCodes != null && lstRepeatEarCodes.Count > 0)
                        {
                            CtrlsOper co = new CtrlsOper();
                            // Every row is scanned, but only the 14 ancestor columns, matched by
                            // header text from 父亲 to 母母母, are checked. A cell is compared by the
                            // text of its TextBlock or TextBox content. Any other content compares
                            // as an empty string.
                            for (int i = 0; i < aimPage.dgFind.Items.Count; i++)
                            {
                                for (int j = 0; j < aimPage.dgFind.Columns.Count; j++)
                                {
                                    string headName = aimPage.dgFind.Columns[j].Header.ToString();
                                    if (headName == "父亲" || headName == "母亲" || headName == "父父" || headName == "父母" || headName == "母父" || headName == "母母"
                                        || headName == "父父父" || headName == "父父母" || headName == "父母父" || headName == "父母母" || headName == "母父父" || headName == "母父母"
                                        || headName == "母母父" || headName == "母母母")
                                    {
                                        // The red background is set on the DataGridCell returned
                                        // by CtrlsOper and is not stored in the DataTable.
                                        DataGridCell dgCell = co.GetDataGridCell(aimPage.dgFind, i, j);
                                        string cellText = "";
                                        if (dgCell.Content is TextBlock)
                                        {
                                            cellText = (dgCell.Content as TextBlock).Text;
                                        }
                                        else if (dgCell.Content is TextBox)
                                        {
                                            cellText = (dgCell.Content as TextBox).Text;
                                        }
                                        if (lstRepeatEarCodes.Contains(cellText))
                                        {
                                            dgCell.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //导出事件
                        App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, aimPage.dgFind, 
                            "种猪系谱", null, null);
                    }
                }
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            PagePedigreeList aimPage = ob as PagePedigreeList;
            aimPage.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // The reply holds the refreshed list, converted with replaceType as in Select. The
                // page then leaves entry mode: search panel visible, entry panel hidden, dgNew
                // unbound and dtSourceNew emptied.
                DataTable dt = cmRecv.aryList[0] as DataTable;

                #region 替换猪只类型
                dt = Method.Method.replaceType(dt, "breed", "品种", "");
                dt = Method.Method.replaceType(dt, "breeds", "品系", "");
                #endregion

                //查询列表
                aimPage.dgFind.ItemsSource = dt.DefaultView;
                //重置列表
                aimPage.curDataGrid = "dgFind";
                aimPage.dpSelect.Visibility = Visibility.Visible;
                aimPage.dpNew.Visibility = Visibility.Collapsed;
                aimPage.btnNew.Content = "录入";
                aimPage.dgNew.CanUserAddRows = true;//解绑时始终未绑定
                aimPage.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(aimPage.dtSourceNew);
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
                PagePedigreeList aimPage = ob as PagePedigreeList;
                // Here the reply holds the full updated row as a DataTable. Its first row replaces
                // the row with the same id in dgFind's table.
                DataTable dt = (DataTable)cmRecv.aryList[0];
                dt = Method.Method.replaceType(dt, "breed", "品种", "");
                dt = Method.Method.replaceType(dt, "breeds", "品系", "");

                DataTable dtModify = ((DataView)aimPage.dgFind.ItemsSource).Table;
                for (int i = 0; i < dtModify.Rows.Count; i++)
                {
                    if (dtModify.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
                    {
                        // ItemArray copies values by position, so the reply row must line up with
                        // the bound table's columns. When the bound table has a rowNum column, one
                        // is inserted at ordinal 0 of the reply table and filled with the old
                        // value; a row numbered 5 keeps rowNum 5 after editing. This matches only
                        // when rowNum is the bound table's first column.
                        if (dtModify.Columns.IndexOf("rowNum") != -1)
                        {
                            dt.Columns.Add("rowNum").SetOrdinal(0);
                            dt.Rows[0]["rowNum"] = dtModify.Rows[i]["rowNum"].ToString();
                        }
                        dtModify.Rows[i].ItemArray = dt.Rows[0].ItemArray;
                        break;
                    }
                }

                // finishEdit runs after the rebind whether or not a matching id was found.
                aimPage.dgFind.ItemsSource = dtModify.DefaultView;
                aimPage.finishEdit();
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
                PagePedigreeList aimPage = ob as PagePedigreeList;
                string id = cmRecv.aryList[0].ToString();//获取删除的id

                // Removes only the first row whose id text equals the returned id; the DataView
                // shows the removal without rebinding.
                DataTable dtModify = ((DataView)aimPage.dgFind.ItemsSource).Table;
                for (int i = 0; i < dtModify.Rows.Count; i++)
                {
                    if (dtModify.Rows[i]["id"].ToString() == id)
                    {
                        dtModify.Rows.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }
}
