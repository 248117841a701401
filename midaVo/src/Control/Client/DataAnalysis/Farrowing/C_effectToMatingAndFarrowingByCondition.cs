/*
 * Renders the reply's first DataTable as the body of the page's flow table. Each data row becomes
 * one table row with one cell per column, except that a totalCount or avgtotalCount column shares
 * a cell with the column after it. The header group at index 0 is kept, and the old body group at
 * index 1 is replaced on each call.
 */
using DataModule;
namespace midaVo.Control.Client.DataAnalysis.Farrowing
{
    public class C_effectToMatingAndFarrowingByCondition
    {
        public void Select(object ob, ClassMsg cmRecv) {
            Pages.PagesClient.DataAnalysis.Farrowing.PageEffectToMatingAndFarrowingByCondition page = ob as Pages.PagesClient.DataAnalysis.Farrowing.PageEffectToMatingAndFarrowingByCondition;
            // With no result tables, the reply's msgRlt text is shown and the table is left
            // untouched.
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
                for (int j = 0; j < dt.Columns.Count; j++) {
                    System.Windows.Documents.TableCell tc = new System.Windows.Documents.TableCell();
                    System.Windows.Documents.Paragraph para = new System.Windows.Documents.Paragraph();
                    System.Windows.Documents.TextRange range = new System.Windows.Documents.TextRange(para.ContentStart, para.ContentEnd);
                    // The two values are written as "a/b", and j is advanced past the second
                    // column so it does not get a cell of its own. For example, totalCount 12
                    // followed by 30 gives "12/30".
                    if (dt.Columns[j].ColumnName == "totalCount"||dt.Columns[j].ColumnName=="avgtotalCount") {
                        range.Text = dr[j].ToString() +"/"+dr[j+1].ToString();
                        j++;
                    } else {
                        range.Text = dr[j].ToString();
                    }
                    tc.Blocks.Add(para);
                    tr.Cells.Add(tc);
                }
                trg.Rows.Add(tr);
            }
        }
    }
}
