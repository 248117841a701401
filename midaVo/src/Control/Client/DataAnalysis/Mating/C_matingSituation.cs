/*
 * Copies the single summary row of the reply's first DataTable into the existing cells of the
 * page's table body at row group 1. It then centres the cells vertically. No rows are created or
 * removed, so the page layout fixes where each value appears.
 */
using System.Linq;
using DataModule;
namespace midaVo.Control.Client.DataAnalysis.Mating
{
    public class C_matingSituation
    {
        public void Select(object ob, ClassMsg cmRecv) {
            Pages.PagesClient.DataAnalysis.Mating.PageMatingSituation page = ob as Pages.PagesClient.DataAnalysis.Mating.PageMatingSituation;
            if (cmRecv.aryList.Count == 0) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            //主体体赋值
            System.Windows.Documents.TableRowGroup trg = page.table.RowGroups[1];
            int index = 0;
            // Cells are visited row by row, left to right. A cell whose first paragraph has a Tag
            // is skipped, and every other cell takes the next DataTable column. For example, a row
            // with a tagged cell followed by two untagged cells uses columns 0 and 1. The number
            // of untagged cells must not exceed the number of columns.
            for (int i = 0; i < trg.Rows.Count; i++) {
                for (int j = 0; j < trg.Rows[i].Cells.Count; j++) {
                    System.Windows.Documents.Paragraph para = trg.Rows[i].Cells[j].Blocks.ElementAt(0) as System.Windows.Documents.Paragraph;
                    if (para.Tag != null) {
                        continue;
                    }
                    para.Inlines.Clear();
                    System.Windows.Documents.TextRange range = new System.Windows.Documents.TextRange(para.ContentStart, para.ContentEnd);
                    range.Text = dt.Rows[0][index].ToString();
                    index++;
                }
            }

            new Method.CtrlsOper().setCellVerticalCenter(page.table);
        }
    }
}
