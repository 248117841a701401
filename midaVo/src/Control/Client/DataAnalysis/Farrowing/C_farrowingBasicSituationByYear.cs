/*
 * Fills the year-summary flow table from the reply's first DataTable and emits two table rows for
 * each data row. The first row holds the raw values. The second row carries the 窝均 label and
 * shaded values read from the columns that follow. The header row's cell count N decides how many
 * columns each row reads. The last data row is moved to the top before rendering, and some cells
 * are coloured red.
 */
using DataModule;
namespace midaVo.Control.Client.DataAnalysis.Farrowing
{
    public class C_farrowingBasicSituationByYear
    {
        public void Select(object ob, ClassMsg cmRecv) {
            Pages.PagesClient.DataAnalysis.Farrowing.PageFarrowingBasicSituationByYear page = ob as Pages.PagesClient.DataAnalysis.Farrowing.PageFarrowingBasicSituationByYear;
            if (cmRecv.aryList.Count == 0) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            // The old body group is removed before the empty check, so an empty result leaves only
            // the header showing.
            if (page.table.RowGroups.Count > 1) {
                page.table.RowGroups.RemoveAt(1);
            }
            if (dt.Rows.Count == 0) {
                App.PageMessageBox("没有任何数据！", "");
                return;
            }
            System.Windows.Documents.TableRowGroup trg = new System.Windows.Documents.TableRowGroup();
            page.table.RowGroups.Add(trg);
            // Rotates the last row to the top: its values are copied into a new row inserted at 0,
            // then the original, now last, is removed. Rows A,B,C become C,A,B and the count is
            // unchanged.
            System.Data.DataRow dr0 = dt.NewRow();
            dr0.ItemArray = dt.Rows[dt.Rows.Count - 1].ItemArray;
            dt.Rows.InsertAt(dr0, 0);
            dt.Rows.RemoveAt(dt.Rows.Count - 1);
            for (int i = 0; i < dt.Rows.Count; i++) {
                System.Data.DataRow dr = dt.Rows[i];
                System.Windows.Documents.TableRow tr = new System.Windows.Documents.TableRow();
                System.Windows.Documents.TableRow tr1 = new System.Windows.Documents.TableRow();
                int serialNumber = 0;
                
                // With N header cells this row shows columns 0 to N-1, and serialNumber ends at N.
                // The second row below carries on reading from that position.
                for (serialNumber=0; serialNumber < page.table.RowGroups[0].Rows[0].Cells.Count; serialNumber++)
                {
                    System.Windows.Documents.TableCell tc = new System.Windows.Documents.TableCell();
                    System.Windows.Documents.Paragraph para = new System.Windows.Documents.Paragraph();
                    System.Windows.Documents.TextRange range = new System.Windows.Documents.TextRange(para.ContentStart, para.ContentEnd);
                    range.Text = dr[serialNumber].ToString();
                    tc.Blocks.Add(para);
                    tr.Cells.Add(tc);

                    // Only cells 1, 3 and 5 of the first row are red.
                    if (serialNumber == 1 || serialNumber == 3 || serialNumber == 5) {
                        tc.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0000"));
                    }
                }
                trg.Rows.Add(tr);


                // In the second row, cells 0 and 1 stay empty and cell 2 holds the label. Each
                // cell from 3 on takes the next column after the first N. With N = 8, cells 3 to 7
                // show columns 8 to 12, so the DataTable needs at least 2N-3 columns.
                for (int j = 0; j < page.table.RowGroups[0].Rows[0].Cells.Count; j++)
                {
                    System.Windows.Documents.TableCell tc = new System.Windows.Documents.TableCell();
                    System.Windows.Documents.Paragraph para = new System.Windows.Documents.Paragraph();
                    System.Windows.Documents.TextRange range = new System.Windows.Documents.TextRange(para.ContentStart, para.ContentEnd);
                    if (j == 2)
                    {
                        range.Text = "窝均";
                    }
                    else if (j > 2)
                    {
                        range.Text = dr[serialNumber].ToString();
                        tc.Background = App.scbFlowTableBackGround;
                        serialNumber++;
                    }
                    tc.Blocks.Add(para);
                    tr1.Cells.Add(tc);

                    // In the second row only cells 3 and 5 are red.
                    if (j == 3 || j == 5)
                    {
                        tc.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0000"));
                    }

                }
                trg.Rows.Add(tr1);
            }
        }
    }
}
