/*
 * Shows one page of sow attendance data and updates the paging controls. When the reply is an
 * export, it hands all the data to the export routine instead. For a query it sets iMaxPageCount
 * and iCurrent from the reply and shows the navigation bar only when the total count exceeds
 * App.iRowsPerPage. It then fills cmbPageGoTo with page numbers and selects the target page. The
 * grid is filled only for queries.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using midaVo.Method;
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter;
using System.Data;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_SowPigsAttendance
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }
            PageSowPigsAttendance page = ob as PageSowPigsAttendance;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            DataTable dtClone = dt.Clone();
            //  如果是导出操作，此时应该是导出全部数据，而不是当前页数据
            if (!cmRecv.isExport)
            {
                //  最大页数
                page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                //  当前页数
                page.iCurrent = cmRecv.iTargetPageIndex;
                if (cmRecv.iAllDataCount > App.iRowsPerPage)
                {
                    page.NavigationBar.Visibility = Visibility.Visible;
                    page.tbTotalPages.Text = "共 " + page.iMaxPageCount + "页";
                    page.tbTotalData.Text = cmRecv.iAllDataCount + " 条数据";
                    page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex + " 页";
                }
                else
                {
                    page.NavigationBar.Visibility = Visibility.Collapsed;
                }

                page.cmbPageGoTo.Items.Clear();
                for (int i = 0; i < page.iMaxPageCount; i++)
                {
                    page.cmbPageGoTo.Items.Add(i + 1);
                }
                // The combo box is zero-based and page numbers start at 1, so target page 3
                // selects index 2.
                page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                page.isSelectClick = true;
    	}
            if (!cmRecv.isExport)
            {
    		    //  查询时，需要显示数据至DataGrid
                page.dgFind.ItemsSource = dt.DefaultView;
            }
            else
            {
    		//  导出时，需要进行导出操作
                string fileName = "种猪考勤";
                // The export is queued on the UI dispatcher rather than run inline, and it
                // receives the whole DataTable together with the grid and the file name.
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, fileName, new List<int>() { 1, 2 }, new List<int>() { 4 });
            }
        }
    }
}
