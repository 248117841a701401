/*
 * Applies server replies to the boar pen-move page. Select handles both ear-code lookups for the
 * row being entered and pages of move records. Insert and Delete keep dgFind in step with saved or
 * removed records. As with the other handlers, an empty aryList is shown as msgRlt, while
 * CheckRepeat and Edit accept a reply and change nothing.
 */
using DataModule;
using System.Windows.Controls;
using System.Data;
using midaVo.Method;
using NPOI.SS.UserModel;
using System.Windows;

namespace midaVo.Control.Client.BoarPigManager
{
    public class C_t_boarPigMove
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv) 
        {
         
        }

        /// <summary>
        /// Handles the reply to an ear-tag lookup. An empty table means the tag is unknown, and a
        /// mark of "0" means the boar is off the farm. Otherwise the pen name goes into column 2
        /// (当前栋位) of the current dgNew row.
        /// </summary>
        private void checkEarCode(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
              DataTable dt = cmRecv.aryList[0] as DataTable;
                Pages.PagesClient.BoarPigManager.PageBoarPigMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarPigMove;
                if (dt.Rows.Count == 0)
                {
                    App.PageMessageBox("系统不存在此公猪耳号");
                }
                else
                {
                    if (dt.Rows[0]["mark"].ToString()=="0")
                    {
                        App.PageMessageBox("此耳号的公猪不在场,请确定是否已死亡或淘汰！");
                    }
                    else
                    {
                        // When dgNew has no current row, the reply is dropped without any message.
                        if (page.dgNew.CurrentItem != null)
                        { //将转入栏舍显示
                            string  yardName = Method.Method.getYardNameFromRoomNumber(dt.Rows[0]["roomNumber"].ToString()); 
                            ((DataRowView)page.dgNew.CurrentItem)["roomNumber"] = dt.Rows[0]["roomNumber"].ToString();
                            new CtrlsOper().SetDataGridCellText(page.dgNew, App .getDataGridCurItemIndex (page.dgNew), 2, yardName);
                        }
                       
                    }
                }
              
            }
        }
        public void Select(object ob, ClassMsg cmRecv)
        {
            string flagMethod = cmRecv.methodName;
            // Ear-code replies are routed before the empty check because checkEarCode handles an
            // empty aryList itself.
            if (flagMethod == "checkEarCode")
            {
                checkEarCode(ob, cmRecv);
                return;
            }

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable tabRecord = cmRecv.aryList[0] as DataTable;
                Pages.PagesClient.BoarPigManager.PageBoarPigMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarPigMove;

                // Paging controls are updated only for on-screen results. The bar shows when
                // iAllDataCount exceeds App.iRowsPerPage, for example 45 rows at 20 per page, and
                // target page 3 selects go-to index 2.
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
                // roomNumber and inRoomNumber are both mapped before display or export. Export is
                // queued on the UI dispatcher under 公猪转舍 and leaves dgFind alone.
                tabRecord = Method.Method.replaceYardRoomNumber(tabRecord, "roomNumber", "id");
                tabRecord = Method.Method.replaceYardRoomNumber(tabRecord, "inRoomNumber", "id");
                if (!cmRecv.isExport)
                {
                    page.dgFind.ItemsSource = tabRecord.DefaultView;
                }
                else
                {
                    App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, tabRecord, page.dgFind, "公猪转舍", null, null);
                }
            }
        }
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.BoarPigManager.PageBoarPigMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarPigMove;

            // Cleared before the reply is checked, so this also runs on failure.
            page.operMessageBox(false, "");

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                // The saved rows replace dgFind's contents. Then the query panel returns, and
                // dgNew and dtSourceNew are emptied for the next entry.
                DataTable dt = cmRecv.aryList[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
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
        { }
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                Pages.PagesClient.BoarPigManager.PageBoarPigMove page = ob as Pages.PagesClient.BoarPigManager.PageBoarPigMove;

                // Only the first dgFind row whose id matches this value is removed, and an unknown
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
