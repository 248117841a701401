/*
 * Rebuilds the yearly feed consumption table. The data row group from an earlier call is removed
 * and a new group is added after the header group. Each DataTable row then becomes a table row
 * with one text cell per column, in column order.
 */
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter.MaterielStock;
using System.Data;
using System.Windows.Controls;
using System.Windows.Documents;

namespace midaVo.Control.Client.ReportCenter.MaterielStock
{
    public class C_ConsumeMaterielOfSiliaoByYear
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageConsumeMaterielOfSiliaoByYear page = ob as PageConsumeMaterielOfSiliaoByYear;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;
            // Group 0 is kept as the header. Removing the group at index 1 before adding a new one
            // keeps repeated queries from stacking data groups.
            if (page.table.RowGroups.Count > 1)
            {
                page.table.RowGroups.RemoveAt(1);
            }
            TableRowGroup rowGroup = new TableRowGroup();
            page.table.RowGroups.Add(rowGroup);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                TableRow tr = new TableRow();
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    TableCell tc = new TableCell();
                    Paragraph paragraph = new Paragraph();
                    TextRange rb = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                    rb.Text = dr[j].ToString();
                    tc.Blocks.Add(paragraph);
                    tr.Cells.Add(tc);
                }
                rowGroup.Rows.Add(tr);
            }
        }
    }
}
