/*
 * Shows a production brief on PageProductionSimpleTable. The first returned table is copied row by
 * row into a schema clone whose farmCode column is an int, and that copy is bound to the grid. An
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
    /// Function: 生产简报
    /// </summary>
    public class C_ProductionSimpleTable
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            // 查询结果为空
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, Data.D_Message.mbLDA);
                return;
            }

            
            PageProductionSimpleTable pageTemp = ob as PageProductionSimpleTable;
            DataTable tableData = cmRecv.aryList[0] as DataTable;

            // 转换类型
            DataTable tableChange = tableData.Clone();
            // The type is changed while the clone is still empty; ImportRow then converts each
            // value so the grid sorts farm codes numerically.
            tableChange.Columns["farmCode"].DataType = typeof(int);

            for (int i = 0; i < tableData.Rows.Count; i++)
            {
                tableChange.ImportRow(tableData.Rows[i]);
            }

            pageTemp.dgFind.ItemsSource = tableChange.DefaultView;
        }
    }
}
