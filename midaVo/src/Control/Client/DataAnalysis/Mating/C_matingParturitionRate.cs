/*
 * Fills a fresh body group of the page's flow table from the reply's first DataTable, one table
 * row per data row. It reads as many columns as the header row has cells and shades cells 3, 5 and
 * 7 of every row, then centres the cells vertically. An empty result list shows the reply message
 * instead, and an empty DataTable leaves an empty body.
 */
using DataModule;
namespace midaVo.Control.Client.DataAnalysis.Mating
{
    public class C_matingParturitionRate
    {
        public void Select(object ob, ClassMsg cmRecv) {
            Pages.PagesClient.DataAnalysis.Mating.PageMatingParturitionRate page = ob as Pages.PagesClient.DataAnalysis.Mating.PageMatingParturitionRate;
            if (cmRecv.aryList.Count == 0) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            if (page.table.RowGroups.Count > 1) {
                page.table.RowGroups.RemoveAt(1);
            }
            System.Windows.Documents.TableRowGroup trg = new System.Windows.Documents.TableRowGroup();
            page.table.RowGroups.Add(trg);
            for (int i = 0; i < dt.Rows.Count; i++) {
                System.Data.DataRow dr = dt.Rows[i];
                System.Windows.Documents.TableRow tr = new System.Windows.Documents.TableRow();
                // The header row's cell count decides how many DataTable columns are read, so the
                // DataTable must have at least that many.
                for (int j = 0; j < page.table.RowGroups[0].Rows[0].Cells.Count; j++) {
                    System.Windows.Documents.TableCell tc = new System.Windows.Documents.TableCell();
                    System.Windows.Documents.Paragraph para = new System.Windows.Documents.Paragraph();
                    System.Windows.Documents.TextRange range = new System.Windows.Documents.TextRange(para.ContentStart, para.ContentEnd);
                    range.Text = dr[j].ToString();
                    tc.Blocks.Add(para);
                    tr.Cells.Add(tc);
                    // Shading is applied to these three cells in every row, not just the last row.
                    if (j == 3 || j == 5 || j == 7) {
                        tc.Background = App.scbFlowTableBackGround;
                    }
                }
                trg.Rows.Add(tr);
            }
            new Method.CtrlsOper().setCellVerticalCenter(page.table);
        }
    }
}
