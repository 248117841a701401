/*
 * Shows the server's reply to the batch statistics report on PageBatchNoKaoQin. An empty reply
 * list only raises the reply message. Otherwise the first DataTable is bound to the grid, and each
 * row whose batchNo is 合计 is drawn red on yellow, padded and set to a height of 40.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using DataModule;
using midaVo.Method;
using midaVo.Pages.PagesClient.ReportCenter;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_BatchNoKaoQin
    {
        #region 批次分娩统计资料表 t_BatchNoKaoQin

        public void Select(object ob, ClassMsg cmRecv)
        {
            PageBatchNoKaoQin page = ob as PageBatchNoKaoQin;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                page.dgFind.ItemsSource = dt.DefaultView;
                // Virtualization is turned off and the layout is forced so that every row, visible
                // or not, has a generated DataGridRow. With virtualization on, ContainerFromItem
                // returns null for rows that have not been generated yet.
                page.dgFind.EnableRowVirtualization = false;
                page.dgFind.UpdateLayout();
                for (int i = 0; i < page.dgFind.Items.Count; i++)
                {

                    DataRowView rowItem = page.dgFind.Items[i] as DataRowView;

                    if ("合计".Equals(rowItem["batchNo"].ToString()))
                    {
                        DataGridRow dr = page.dgFind.ItemContainerGenerator.ContainerFromItem(rowItem) as DataGridRow;
                        dr.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                        dr.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF00"));
                        dr.Padding = new Thickness(0, 12, 0, 0);
                        dr.Height = 40;
                    }
                }

            }
        }
        #endregion
    }
}
