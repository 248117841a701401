/*
 * Binds the first table of a production-index result straight to PageProductionIndex's grid, or
 * shows the returned message when no table came back; unlike the other handlers here it keeps
 * farmCode in its returned type.
 */
using DataModule;
using midaVo.LargeDataAnalysis.Pages;
using System.Windows.Controls;

using System.Windows;
using System.Data;


namespace midaVo.LargeDataAnalysis.Control
{
    /// <summary>
    /// Function: 生产指标
    /// </summary>
    public class C_ProductionIndex
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            // 查询结果为空
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, Data.D_Message.mbLDA);
                return;
                }
            
            PageProductionIndex pageTemp = ob as PageProductionIndex;
            DataTable tableData = cmRecv.aryList[0] as DataTable;

            pageTemp.dgFind.ItemsSource = tableData.DefaultView;
        }
    }
}
