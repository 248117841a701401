/*
 * Renders the reply for the PageTotalStockByAmountYimiaoByYear page into its FlowDocument table.
 * aryList[0] holds a DataTable whose rows each become a TableRow with one text cell per column,
 * all placed in a fresh TableRowGroup.
 */
using System.Data;
using System.Windows.Documents;
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter.MaterielStock;

namespace midaVo.Control.Client.ReportCenter.MaterielStock
{
    /// <summary>
    /// 查询年疫苗库存总量
    /// </summary>
    public class C_TotalStockByAmountYimiaoByYear
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageTotalStockByAmountYimiaoByYear pTotalStockByAmountYimiaoByYear = ob as PageTotalStockByAmountYimiaoByYear;
            if (cmRecv.aryList.Count == 0)
            {
                // An empty aryList is the failure case; the message is shown and the table is left
                // exactly as it was.
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dtData = cmRecv.aryList[0] as DataTable;
                // The group at index 1 holds the previous reply's rows and is dropped before the
                // new group is added, so group 0 is never touched.
                if (pTotalStockByAmountYimiaoByYear.table.RowGroups.Count > 1)
                {
                    pTotalStockByAmountYimiaoByYear.table.RowGroups.RemoveAt(1);
                }

                TableRowGroup trg = new TableRowGroup();
                pTotalStockByAmountYimiaoByYear.table.RowGroups.Add(trg);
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
