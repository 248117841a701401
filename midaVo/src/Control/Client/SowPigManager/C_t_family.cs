/*
 * Applies server replies to the farrowing page PageFamily, which shows one of two result grids at
 * a time. Select handles each reply by its method name. A list reply fills dgFind and paints
 * out-of-range day counts red. findFarrow fills dgFindTwo and swaps which grid is visible.
 * findPigs loads rows into dgNew, and checkFarrow passes two tables to the page. Insert and Delete
 * follow saves, while Edit and CheckRepeat take no action.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using DataModule;
using midaVo.Method;
using System.Windows;
using midaVo.Pages.PagesClient;
using midaVo.Pages.PagesClient.SowPigManager;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace midaVo.Control.Client.SowPigManager
{
   public class C_t_family
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            Pages.PagesClient.SowPigManager.PageFamily page = ob as Pages.PagesClient.SowPigManager.PageFamily;

            // The method-name tests are separate ifs, but a reply carries a single methodName, so
            // at most one block runs.
            if (cmRecv.methodName == "findListByCondition")
            {
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                if (!cmRecv.isExport)
                {

                    // dgFind is bound before the paging and colouring steps because the colouring
                    // below reads cell text back out of the grid.
                    page.dgFind.ItemsSource = dt.DefaultView;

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
                    page.dgFindTwo.Visibility = Visibility.Hidden;
                    page.dgFind.Visibility = Visibility.Visible;

                    // Scans each row for the column headed 妊娠天数 and reads that cell's text from a
                    // TextBlock or a TextBox. Text that does not parse as an integer leaves the
                    // cell unpainted.
                    CtrlsOper co = new CtrlsOper();
                    for (int rowIndex = 0; rowIndex < page.dgFind.Items.Count; rowIndex++)
                    {
                        for (int colIndex = 0; colIndex < page.dgFind.Columns.Count; colIndex++)
                        {
                            if (page.dgFind.Columns[colIndex].Header.ToString() == "妊娠天数")
                            {
                                DataGridCell dgc = co.GetDataGridCell(page.dgFind,rowIndex,colIndex);
                                string cellData = "";
                                if (dgc.Content is TextBlock)
                                {
                                    cellData = (dgc.Content as TextBlock).Text;

                                }
                                else if (dgc.Content is TextBox)
                                {
                                    cellData = (dgc.Content as TextBox).Text;
                                }

                                int day ;

                                if (int.TryParse(cellData, out day))
                                {
                                    // Values outside 107 to 120 inclusive turn the cell red: 106
                                    // and 121 are painted, 107 and 120 are not.
                                    if (day < 107 || day > 120)
                                    {
                                        dgc.Background = new SolidColorBrush(
                                            (Color)ColorConverter.ConvertFromString("#FF0000"));
                                    }
                                }
                                
                                // Only the first column with that header is checked in each row.
                                break;
                            }
                        }

                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "产仔记录", null, null);
                }
            }
            
            if (cmRecv.methodName == "findFarrow")//产仔记录
            {
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                if (!cmRecv.isExport)
                {
                    // The paging controls are shared between both grids, so after this they
                    // describe dgFindTwo until a list reply switches back to dgFind.
                    page.dgFindTwo.ItemsSource = dt.DefaultView;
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
                    page.dgFindTwo.Visibility = Visibility.Visible;
                    page.dgFind.Visibility = Visibility.Hidden;
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFindTwo, "产仔记录", null, null);
                }
            }

            if (cmRecv.methodName == "findPigs")
            {
                // sowRow counts the rows whose gender is 公, taken before sorting. The ascending
                // gender sort then groups rows of the same gender together in dgNew.
                page.sowRow = dt.Select("gender='公'").Count();
                dt.DefaultView.Sort = "gender asc";
                page.dgNew.ItemsSource = dt.DefaultView;
            }

            if (cmRecv.methodName == "checkFarrow")
            {
                // A checkFarrow reply must carry two tables, at aryList[0] and aryList[1], and the
                // page's test method receives both.
                page.test(cmRecv.aryList[0] as DataTable, cmRecv.aryList[1] as DataTable);
            }
        }

        /// <summary>
        /// The returned table is not displayed; after a successful save the page moves on through
        /// SaveAfterChangeToNext.
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            Pages.PagesClient.SowPigManager.PageFamily page = ob as Pages.PagesClient.SowPigManager.PageFamily;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            page.SaveAfterChangeToNext();
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {

        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            Pages.PagesClient.SowPigManager.PageFamily page = ob as Pages.PagesClient.SowPigManager.PageFamily;
            string id = cmRecv.aryList[0].ToString();
            // Deletion by id acts only on the table behind dgFind, not on dgFindTwo.
            new Method.Method().DeleteRowsFromTable((page.dgFind.ItemsSource as DataView).Table, "id", id);
        }
    }  
}
