/*
 * Handles sow attendance results for PageSowsAttendance in two modes, chosen by isExport. Both
 * modes bind a copy of the first table, with an int farmCode column, to the grid. A normal query
 * then sets the page count, current page, navigation bar text and go-to list. An export instead
 * queues the returned table and the grid to the app's export delegate on the UI dispatcher.
 */
using DataModule;
using midaVo.LargeDataAnalysis.Pages;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using System.Windows;
using System.Data;


namespace midaVo.LargeDataAnalysis.Control
{
    /// <summary>
    /// Function: 种猪考勤
    /// </summary>
    public class C_SowsAttendance
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            // 查询结果为空
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, Data.D_Message.mbLDA);
                return;
            }
            

            PageSowsAttendance pageTemp = ob as PageSowsAttendance;
            DataTable tableChange = (cmRecv.aryList[0] as DataTable).Clone();
            tableChange.Columns["farmCode"].DataType = typeof(int);

            for (int i = 0; i < (cmRecv.aryList[0] as DataTable).Rows.Count; i++)
            {
                tableChange.ImportRow((cmRecv.aryList[0] as DataTable).Rows[i]);
            }
            pageTemp.dgFind.ItemsSource = tableChange.DefaultView;

            if (cmRecv.isExport == false)
            {
                // 转换页数计算
                pageTemp.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                // Page numbers are 1-based: a target index of 3 selects go-to entry 2 below.
                pageTemp.iCurrent = cmRecv.iTargetPageIndex;

                // 数据网格下方翻页功能
                if (cmRecv.iAllDataCount > App.iRowsPerPage)
                {
                    // The navigation bar appears only when the total exceeds one page of
                    // App.iRowsPerPage rows.
                    pageTemp.NavigationBar.Visibility = System.Windows.Visibility.Visible;
                    pageTemp.tbTotalPages.Text = "共 " + pageTemp.iMaxPageCount.ToString() + "页";
                    pageTemp.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                    pageTemp.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                }
                else
                {
                    pageTemp.NavigationBar.Visibility = System.Windows.Visibility.Collapsed;
                }

                // 转到列表填充
                pageTemp.cmbPageGoTo.Items.Clear();
                // Entries run from 1 to iMaxPageCount; with zero pages the list stays empty.
                for (int i = 0; i < pageTemp.iMaxPageCount; i++)
                {
                    pageTemp.cmbPageGoTo.Items.Add(i + 1);
                }
                pageTemp.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

                //改变查询按钮标识
                pageTemp.isSelectClick = true;
            }

            /// 导出到excel
            if (cmRecv.isExport == false)
            {
                pageTemp.dgFind.ItemsSource = tableChange.DefaultView;
            }
            else
            {
                // The header is the selected targets' display values joined by commas, followed by
                // the report name. BeginInvoke queues the export and returns, so it runs after
                // Select finishes, and it receives the original returned table rather than the
                // int-farmCode copy.
                string strHeader = string.Join(",",
                    (pageTemp.lstTarget.ItemsSource as Dictionary<string, string>).Values.ToArray()) + "种猪考勤";

                // 以线程方式调用主程序exportDataGrid()
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid,
                    cmRecv.aryList[0] as DataTable,
                    pageTemp.dgFind,
                    strHeader,
                    new List<int> { 1, 2 },
                    new List<int> { 4 });
            }
        }
    }
}
