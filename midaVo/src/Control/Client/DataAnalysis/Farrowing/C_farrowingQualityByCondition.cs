/*
 * Renders the reply's first DataTable into a new body group with ten cells per data row. It shades
 * cells 2, 4, 6 and 8 of the final row and then vertically centres the table's cells. With no
 * result tables it shows the reply message. With an empty DataTable it shows a no-data message
 * after the old body has already been removed.
 */
using DataModule;
namespace midaVo.Control.Client.DataAnalysis.Farrowing
{
    public class C_farrowingQualityByCondition
    {
        public void Select(object ob, ClassMsg cmRecv) {
            Pages.PagesClient.DataAnalysis.Farrowing.PageFarrowingQualityByCondition page = ob as Pages.PagesClient.DataAnalysis.Farrowing.PageFarrowingQualityByCondition;
            if (cmRecv.aryList.Count == 0) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            if (page.table.RowGroups.Count > 1) {
                page.table.RowGroups.RemoveAt(1);
            }
            if (dt.Rows.Count == 0) {
                App.PageMessageBox("没有任何数据！", "");
                return;
            }
            System.Windows.Documents.TableRowGroup trg = new System.Windows.Documents.TableRowGroup();
            page.table.RowGroups.Add(trg);
            for (int i = 0; i < dt.Rows.Count; i++) {
                System.Data.DataRow dr = dt.Rows[i];
                System.Windows.Documents.TableRow tr = new System.Windows.Documents.TableRow();
                // Exactly ten columns are read whatever the header holds, so the DataTable must
                // have at least ten.
                for (int j = 0; j < 10; j++) {
                    System.Windows.Documents.TableCell tc = new System.Windows.Documents.TableCell();
                    System.Windows.Documents.Paragraph para = new System.Windows.Documents.Paragraph();
                    System.Windows.Documents.TextRange range = new System.Windows.Documents.TextRange(para.ContentStart, para.ContentEnd);
                    range.Text = dr[j].ToString();
                    tc.Blocks.Add(para);
                    tr.Cells.Add(tc);
                    // Shading applies to the last data row only, on cells 2, 4, 6 and 8.
                    if (i == dt.Rows.Count - 1 && (j == 2 || j == 4 || j == 6 || j == 8)) {
                        tc.Background = App.scbFlowTableBackGround;
                    }
                }
                trg.Rows.Add(tr);
            }
            // Called once the new body group is already in the table.
            new Method.CtrlsOper().setCellVerticalCenter(page.table);
        }
    }
}
