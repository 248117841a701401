/*
 * Shows livestock dynamic data in the page's grid and chooses which data columns grid columns 3 to
 * 9 display, based on the pig type selected in cmbPig. An empty aryList only shows the reply
 * message. The seven bindings are rebuilt on every call before the new items source is set.
 */
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter;
using System.Data;
using System.Windows.Data;
using System.Windows.Controls;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_ProductLivestockDynamicByType
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageProductLivestockDynamicByType pageProductLivestockDynamicByType = ob as PageProductLivestockDynamicByType;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;

            //  需要根据期初数量的下拉数据进行动态控制DataGrid里面的列显示内容
            string strIndex = "";
            // Grid columns 3 to 9 are taken by position, so their order in the page must match the
            // order listed here.
            DataGridTextColumn dgOriginalLiveStock = pageProductLivestockDynamicByType.dgFind.Columns[3] as DataGridTextColumn;
            DataGridTextColumn dgMoveIn = pageProductLivestockDynamicByType.dgFind.Columns[4] as DataGridTextColumn;
            DataGridTextColumn dgMoveOut = pageProductLivestockDynamicByType.dgFind.Columns[5] as DataGridTextColumn;
            DataGridTextColumn dgDeathOut = pageProductLivestockDynamicByType.dgFind.Columns[6] as DataGridTextColumn;
            DataGridTextColumn dgSalesOut = pageProductLivestockDynamicByType.dgFind.Columns[7] as DataGridTextColumn;
            DataGridTextColumn dgInventryDifference = pageProductLivestockDynamicByType.dgFind.Columns[8] as DataGridTextColumn;
            DataGridTextColumn dgLastLiveStock = pageProductLivestockDynamicByType.dgFind.Columns[9] as DataGridTextColumn;
            
            // A selected index of 0, or -1 when nothing is selected, leaves the suffix empty and
            // binds the base names such as moveIn. Index 1 gives the suffix 2 (moveIn2), and index
            // 2 gives the suffix 3 (moveIn3). No index produces the suffix 1.
            if (pageProductLivestockDynamicByType.cmbPig.SelectedIndex > 0)
            {
                strIndex = (pageProductLivestockDynamicByType.cmbPig.SelectedIndex + 1).ToString();
            }
            // Each path is a base name followed by the suffix, so the DataTable needs a column
            // with exactly that name for the cells to show a value.
            Binding bindingOriginalLiveStock = new Binding("originalLiveStock" + strIndex);
            Binding bindingMoveIn = new Binding("moveIn" + strIndex);
            Binding bindingMoveOut = new Binding("moveOut" + strIndex);
            Binding bindingDeathOut = new Binding("deathOut" + strIndex);
            Binding bindingSalesOut = new Binding("salesOut" + strIndex);
            Binding bindingInventryDifference = new Binding("inventryDifference" + strIndex);
            Binding bindingLastLiveStock = new Binding("lastLiveStock" + strIndex);

            dgOriginalLiveStock.Binding = bindingOriginalLiveStock;
            dgMoveIn.Binding = bindingMoveIn;
            dgMoveOut.Binding = bindingMoveOut;
            dgDeathOut.Binding = bindingDeathOut;
            dgSalesOut.Binding = bindingSalesOut;
            dgInventryDifference.Binding = bindingInventryDifference;
            dgLastLiveStock.Binding = bindingLastLiveStock;

            pageProductLivestockDynamicByType.dgFind.ItemsSource = dt.DefaultView;
        }
    }
}
