/*
 * Renders the reply for the PageTotalStockByAmount page into its FlowDocument table. The DataTable
 * in aryList[0] becomes a new TableRowGroup with one TableRow per data row and one text cell per
 * column, in column order.
 */
using System.Data;
using System.Windows.Documents;
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter.MaterielStock;

namespace midaVo.Control.Client.ReportCenter.MaterielStock
{
    /// <summary>
    /// 操作总库存详情查询控件
    /// </summary>
    public class C_TotalStockByAmount
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageTotalStockByAmount pTotalStockByAmount = ob as PageTotalStockByAmount;
            if (cmRecv.aryList.Count == 0)
            {
                // An empty reply only shows msgRlt and keeps the rows already displayed.
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dtData = cmRecv.aryList[0] as DataTable;
                // Only the group at index 1 is removed, so group 0 stays and each reply replaces
                // the one previous data group. After any number of queries the table still holds
                // two groups.
                if (pTotalStockByAmount.table.RowGroups.Count > 1)
                {
                    pTotalStockByAmount.table.RowGroups.RemoveAt(1);
                }

                TableRowGroup trg = new TableRowGroup();
                pTotalStockByAmount.table.RowGroups.Add(trg);
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    TableRow tr = new TableRow();

                    for (int j = 0; j < dtData.Columns.Count; j++)
                    {
                        TableCell tc = new TableCell();
                        Paragraph paragraph = new Paragraph();
                        TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                        textRange.Text = dr[j].ToString();
                        tc.Blocks.Add(paragraph);
                        tr.Cells.Add(tc);
                    }
                    trg.Rows.Add(tr);
                }
            }
            
        }
    }
}
