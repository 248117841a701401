/*
 * Shows the daily sow production records on PageSowsDayLivestock. The first returned table is
 * copied into a schema clone with an int farmCode column, and that copy is bound to the grid. An
 * empty result only shows the returned message.
 */
using DataModule;
using midaVo.LargeDataAnalysis.Pages;
using System.Windows.Controls;

using System.Windows;
using System.Data;


namespace midaVo.LargeDataAnalysis.Control
{
    /// <summary>
    /// Function: 日种猪生产流水
    /// </summary>
    public class C_SowsDayLivestock
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            // 查询结果为空
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, Data.D_Message.mbLDA);
                return;
            }

            
            PageSowsDayLivestock pageTemp = ob as PageSowsDayLivestock;
            DataTable tableData = cmRecv.aryList[0] as DataTable;

            // 转换类型
            DataTable tableChange = tableData.Clone();
            // The type change happens on the empty clone, and ImportRow converts each farmCode so
            // the grid orders codes numerically.
            tableChange.Columns["farmCode"].DataType = typeof(int);

            for (int i = 0; i < tableData.Rows.Count; i++)
            {
                tableChange.ImportRow(tableData.Rows[i]);
            }

            pageTemp.dgFind.ItemsSource = tableChange.DefaultView;
        }
    }
}
