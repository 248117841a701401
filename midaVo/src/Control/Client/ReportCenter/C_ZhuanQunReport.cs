/*
 * Shows transfer report rows in the grid and marks each row whose batchNo is 合计 with red text, a
 * yellow background, extra top padding and a height of 40.
 */
using DataModule;
using System;
using System.Data;
using midaVo.Pages.PagesClient.ReportCenter;
using System.Windows.Controls;
using System.Windows.Media;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_ZhuanQunReport
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageZhuanQunReport page = ob as PageZhuanQunReport;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;

            //  完成转群时，生成的批次情况 以及 合计数据列一定要加 颜色、大小标识，方便用户识别
            page.dgFind.ItemsSource = dt.DefaultView;
            // Virtualization is turned off and the layout is updated before the loop so that every
            // item has a generated DataGridRow. With virtualization on, ContainerFromItem returns
            // null for rows that have not been generated yet.
            page.dgFind.EnableRowVirtualization = false;
            page.dgFind.UpdateLayout();
            for (int j = 0; j < page.dgFind.Items.Count; j++)
            {
                DataRowView drvCur = page.dgFind.Items[j] as DataRowView;
                if ("合计".Equals(drvCur["batchNo"].ToString()))
                {
                    DataGridRow dgrow = page.dgFind.ItemContainerGenerator.ContainerFromItem(drvCur) as DataGridRow;
                    dgrow.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                    dgrow.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF00"));
                    dgrow.Padding = new System.Windows.Thickness(0, 12, 0, 0);
                    dgrow.Height = 40;
                }
            }
        }
    }
}
