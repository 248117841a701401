/*
 * Applies server replies to the weaning page: each public method takes the page object and a
 * ClassMsg reply and updates PageAblactation to match. Select routes on methodName: it validates
 * an entered ear code, tests an event date, or fills the paged result grid dgFind or exports it.
 * Insert, Edit and Delete then keep dgFind in step with what the server saved. Every method casts
 * ob to PageAblactation, so the caller must pass that page.
 */
using System;
using System.Data;
using System.Windows.Controls;
using DataModule;
using midaVo.Method;
using System.Windows;
using midaVo.Pages.PagesClient;
using midaVo.Pages.PagesClient.SowPigManager;


namespace midaVo.Control.Client.SowPigManager
{
   public class C_t_ablactation
    {

        /// <summary>
        /// Clears the page's busy message first. For a checkBatch reply it shows msgRlt only when
        /// that text is non-empty, so an empty message means the batch passed.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageAblactation page = ob as Pages.PagesClient.SowPigManager.PageAblactation;
            page.operMessageBox(false, "");
            if (cmRecv.methodName == "checkBatch")
            {
                string msg = cmRecv.msgRlt;
                if (msg != "")
                {
                    App.PageMessageBox(msg, "");
                }
                    return;
            }
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            // An empty aryList means no table came back; msgRlt then carries the reason and the
            // page is left unchanged.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            Pages.PagesClient.SowPigManager.PageAblactation page = ob as Pages.PagesClient.SowPigManager.PageAblactation;
            // Ear-code validation stops at the first failed test, in this order: no matching sow,
            // mark "0", then a stage other than 哺乳. A sow that passes all three gets no message.
            if (cmRecv.methodName == "checkEarCode")
            {
                if (dt.Rows.Count == 0)
                {
                    App.PageMessageBox("系统不存在此母猪耳号", "");
                    return;
                }
                if (dt.Rows[0]["mark"].ToString() == "0")
                {
                    App.PageMessageBox("此耳号的母猪已死亡或淘汰", "");
                    return;
                }
                if (dt.Rows[0]["pigStatus"].ToString() != "哺乳")
                {
                    App.PageMessageBox("只有阶段是哺乳的母猪才能断奶", "");
                    return;
                }
            }
            else if (cmRecv.methodName == "checkDateByEarCode")
            {
                // The current entry cell is stored on the shared state window before the date
                // test, so it is recorded whether or not the date is accepted.
                DataGridCell tmpdgc = new CtrlsOper().GetDataGridCellFromCurrentCellInfo(page.dgNew);
                App.mainWin.dataStateWindow.dgcCur = tmpdgc;
                if (dt.Rows.Count == 0)//日期不对
                {
                    App.PageMessageBox("日期不对，此母猪本次事件日期不能在上次事件日期之前", "");
                    return;
                }
            }
            if (cmRecv.methodName == "findListByCondition")
            {
                if (!cmRecv.isExport)
                {
                    page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    page.iCurrent = cmRecv.iTargetPageIndex;

                    // The navigation bar appears only when the total exceeds one page. For
                    // example, if iRowsPerPage were 20, 45 rows would show it and 20 rows would
                    // hide it.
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

                    // Page numbers are 1-based: target page 3 selects combo index 2, which holds
                    // the item 3.
                    page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    page.isSelectClick = true;//触发修改选择Combobox 选择事件
                }
                // Both room columns are converted before the branch, so the grid and the export
                // get the same table.
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
                if (!cmRecv.isExport)
                {
                    page.dgFind.ItemsSource = dt.DefaultView;
                }
                else
                {
                    // The export is queued on the dispatcher, so it runs after this handler
                    // returns.
                    Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "断奶记录", null, null);
                }
            }
        }



        /// <summary>
        /// After a save, shows the returned table in dgFind and switches from entry back to search
        /// mode. The entry grid is detached and dtSourceNew is emptied, so the next batch starts
        /// blank.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageAblactation page = ob as Pages.PagesClient.SowPigManager.PageAblactation;
            page.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
            dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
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
        /// Overwrites the dgFind row whose id matches the first reply row. If no row matches, the
        /// grid stays as it was and finishEdit still runs.
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            Pages.PagesClient.SowPigManager.PageAblactation  page = ob as Pages.PagesClient.SowPigManager.PageAblactation;
            DataTable dt1 = cmRecv.aryList[0] as DataTable;

            DataTable dt = (page.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() == dt1.Rows[0]["id"].ToString())
                {
                    // ItemArray assignment is positional, so when the shown table has a rowNum
                    // column the reply row gets one at ordinal 0 holding the existing number. For
                    // example, shown [rowNum, id, ...] and reply [id, ...] then line up, and the
                    // row keeps its number.
                    if (dt.Columns.IndexOf("rowNum") != -1)
                    {
                        dt1.Columns.Add("rowNum").SetOrdinal(0);
                        dt1.Rows[0]["rowNum"] = dt.Rows[i]["rowNum"].ToString();
                    }
                    dt.Rows[i].ItemArray = dt1.Rows[0].ItemArray;
                    break;
                }
            }
            page.dgFind.ItemsSource = dt.DefaultView;
            
            page.finishEdit();
        }


        /// <summary>
        /// Removes the first dgFind row whose id equals aryList[0]. An empty reply returns with no
        /// message, and an unmatched id changes nothing.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                return;
            }
            Pages.PagesClient.SowPigManager.PageAblactation page = ob as Pages.PagesClient.SowPigManager.PageAblactation;
            string id = cmRecv.aryList[0].ToString();
            DataTable dt = (page.dgFind.ItemsSource as DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() ==id)
                {
                    dt.Rows.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
