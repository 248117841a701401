/*
 * Applies server replies to the pregnancy test page PagePregnancyTest. Select first diverts a
 * CheckEarCode reply to CheckEarCode, which copies details of the entered sow into the current
 * entry row of dgNew. Any other reply is a page of list results, shown in dgFind or exported.
 * Insert then returns the page to search mode, and Delete removes the deleted row from dgFind.
 */
using System.Data;
using System.Windows.Controls;
using DataModule;
using midaVo.Method;
using System.Windows;
using midaVo.Pages.PagesClient;
using midaVo.Pages.PagesClient.SowPigManager;


namespace midaVo.Control.Client.SowPigManager
{
   public class C_t_pregnancyTest
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// Copies parity, room number, mating date and gestation days into columns 3, 4, 8 and 9 of
        /// the current entry row, so these indexes must match dgNew's layout. When no row matches,
        /// nothing is filled and no message is shown.
        /// </summary>
        private void CheckEarCode(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            Pages.PagesClient.SowPigManager.PagePregnancyTest page = ob as Pages.PagesClient.SowPigManager.PagePregnancyTest;
            CtrlsOper cos = new CtrlsOper();
            int index = App.getDataGridCurItemIndex(page.dgNew);
            if (dt.Rows.Count > 0)
            {
                 // roomNumber is written here as received, without the replaceYardRoomNumber step
                 // that list results go through.
                 cos.SetDataGridCellText (page.dgNew, index, 3,dt.Rows[0]["parity"].ToString()) ;
                 cos.SetDataGridCellText (page.dgNew, index, 4, dt.Rows[0]["roomNumber"].ToString()) ;
                 cos.SetDataGridCellText (page.dgNew, index, 8, dt.Rows[0]["matingDate"].ToString());

                 cos.SetDataGridCellText(page.dgNew, index, 9, dt.Rows[0]["gestationDays"].ToString());
            }
            
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            // This check comes before the empty-reply test because CheckEarCode performs that test
            // itself.
            if (cmRecv.methodName == "CheckEarCode")
            {
                CheckEarCode(ob, cmRecv);
                return;
            }

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            Pages.PagesClient.SowPigManager.PagePregnancyTest page = ob as Pages.PagesClient.SowPigManager.PagePregnancyTest;

            // The room column is converted before branching, so the grid and the export both use
            // the converted table.
            dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");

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

                // Page numbers are 1-based: target page 4 selects combo index 3, the entry holding
                // 4.
                page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                page.isSelectClick = true;//触发修改选择Combobox 选择事件

            }
            
            if (!cmRecv.isExport)
            {
                page.dgFind.ItemsSource = dt.DefaultView;
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "孕检记录", null, null);
            }
        }

        /// <summary>
        /// After a save, shows the returned table with its converted room column in dgFind and
        /// returns to search mode. The entry grid is detached and dtSourceNew is emptied for the
        /// next entry.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PagePregnancyTest page = ob as Pages.PagesClient.SowPigManager.PagePregnancyTest;
            page.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
            page.dgFind.ItemsSource = dt.DefaultView;

            page.curDataGrid = "dgFind";
            page.dpSelect.Visibility = Visibility.Visible;
            page.dpNew.Visibility = Visibility.Hidden;
            page.btnNew.Content = "录入";
            page.dgNew.CanUserAddRows = true;
            page.dgNew.ItemsSource = null;
            Method.Method.removeTableAllRow(page.dtSourceNew);
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {

        }


        /// <summary>
        /// Removes the first dgFind row whose id equals aryList[0]; an empty reply shows msgRlt
        /// instead, and an unmatched id changes nothing.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            Pages.PagesClient.SowPigManager.PagePregnancyTest page = ob as Pages.PagesClient.SowPigManager.PagePregnancyTest;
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
