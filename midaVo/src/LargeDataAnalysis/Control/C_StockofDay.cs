/*
 * Shows daily stock on PageStockofDay. The first returned table is copied row by row into a clone
 * whose farmCode column is an int, and that copy is bound to the grid. When no table came back,
 * the returned message is shown instead.
 */
using DataModule;
using midaVo.LargeDataAnalysis.Pages;
using System.Windows.Controls;

using System.Windows;
using System.Data;


namespace midaVo.LargeDataAnalysis.Control
{
    /// <summary>
    /// Function: 天存栏量
    /// </summary>
    public class C_StockofDay
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            // 查询结果为空
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, Data.D_Message.mbLDA);
                return;
            }
            
            PageStockofDay pageTemp = ob as PageStockofDay;
            DataTable tableData = cmRecv.aryList[0] as DataTable;

            // 转换类型
            DataTable tableChange = tableData.Clone();
            // The clone holds no rows yet, so the column type can change, and each imported
            // farmCode is converted to int.
            tableChange.Columns["farmCode"].DataType = typeof(int);

            for (int i = 0; i < tableData.Rows.Count; i++)
            {
                tableChange.ImportRow(tableData.Rows[i]);
            }

            pageTemp.dgFind.ItemsSource = tableChange.DefaultView;
        }
    }
}
