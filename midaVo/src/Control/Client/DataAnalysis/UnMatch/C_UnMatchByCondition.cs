/*
 * Shows the first DataTable of a reply as the body of PageUnMatchByCondition's flow table, one
 * table row per data row, with the fourth column on a distinct background. When the list holds no
 * table, it shows msgRlt instead.
 */
using DataModule;
using midaVo.Pages.PagesClient.DataAnalysis.UnMatch;
using System.Data;
using System.Windows.Documents;

namespace midaVo.Control.Client.DataAnalysis.UnMatch
{
    public class C_UnMatchByCondition
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageUnMatchByCondition page = ob as PageUnMatchByCondition;
            if (cmRecv.aryList.Count >= 1)
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;

                // Dropping group 1 removes the previous body, and the header at index 0 stays, so
                // a new query does not stack a second body.
                if (page.table.RowGroups.Count > 1)
                {
                    page.table.RowGroups.RemoveAt(1);
                }

                TableRowGroup rg = new TableRowGroup();
                page.table.RowGroups.Add(rg);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    TableRow tr = new TableRow();

                    // The header's first row fixes how many cells each row gets, and dr[j] reads
                    // by position, so the result columns must match header order.
                    for (int j = 0; j < page.table.RowGroups[0].Rows[0].Cells.Count; j++)
                    {
                        var tc = new TableCell();
                        var paragraph = new Paragraph();
                        TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                        textRange.Text = dr[j].ToString();
                        tc.Blocks.Add(paragraph);
                        tr.Cells.Add(tc);

                        // The fourth cell of every row (j == 3) gets the
                        // App.scbFlowTableBackGround brush.
                        if (j == 3)
                        {
                            tc.Background = App.scbFlowTableBackGround;
                        }
                    }

                    rg.Rows.Add(tr);
                }
            }
            else
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
        }
    }
}
