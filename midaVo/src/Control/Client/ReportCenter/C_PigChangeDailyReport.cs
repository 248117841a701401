/*
 * Fills the pig change daily report page from a server reply. The first table's first row is
 * written into fixed cells of the summary table, and the second table is rebuilt as rows of the
 * commercial pig table. Select reads cmRecv.aryList, and when that list is empty it only shows the
 * reply message. The summary cells are addressed by row and column through
 * CtrlsOper.setTableCellText, so the DataSet column names and the page's table layout have to
 * agree.
 */
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter;
using System.Data;
using System.Windows.Documents;
using midaVo.Method;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_PigChangeDailyReport
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        public void Select(object ob, ClassMsg cmRecv)
        {
            PagePigChangeDailyReport page = ob as PagePigChangeDailyReport;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            // aryList[0] has to be a DataSet with at least two tables, and the first table needs
            // at least one row; only that first row is read.
            DataSet ds = cmRecv.aryList[0] as DataSet;
            DataTable dt = ds.Tables[0];
            DataTable dtPig = ds.Tables[1];
            DataRow dr = dt.Rows[0];
            CtrlsOper co = new CtrlsOper();
            // Both groups are the first row group of their table. The summary cells already exist
            // in the page layout and only get text here.
            TableRowGroup rowGroup = page.table.RowGroups[0];
            TableRowGroup pigGroup = page.tableCommercialPig.RowGroups[0];

            // Each call names a row and a column inside rowGroup; for example boarPigCount goes to
            // row 0, column 1. Rows 6 and 7 fill only columns 5 and 6.
            co.setTableCellText(rowGroup, 0, 1, dr["boarPigCount"].ToString());
            co.setTableCellText(rowGroup, 0, 3, dr["matingCount"].ToString());
            co.setTableCellText(rowGroup, 1, 1, dr["sowPigCount"].ToString());
            co.setTableCellText(rowGroup, 1, 3, dr["returnCount"].ToString());
            co.setTableCellText(rowGroup, 1, 5, dr["totalCount"].ToString());
            co.setTableCellText(rowGroup, 1, 6, dr["avgtotalCount"].ToString());
            co.setTableCellText(rowGroup, 2, 1, dr["barrenCount"].ToString());
            co.setTableCellText(rowGroup, 2, 3, dr["moveFarrowingCount"].ToString());
            co.setTableCellText(rowGroup, 2, 5, dr["liveCount"].ToString());
            co.setTableCellText(rowGroup, 2, 6, dr["avgliveCount"].ToString());
            co.setTableCellText(rowGroup, 3, 1, dr["gestationCount"].ToString());
            co.setTableCellText(rowGroup, 3, 3, dr["farrowingCount"].ToString());
            co.setTableCellText(rowGroup, 3, 5, dr["healthCount"].ToString());
            co.setTableCellText(rowGroup, 3, 6, dr["avghealthCount"].ToString());
            co.setTableCellText(rowGroup, 4, 1, dr["lactationCount"].ToString());
            co.setTableCellText(rowGroup, 4, 3, dr["ablactationCount"].ToString());
            co.setTableCellText(rowGroup, 4, 5, dr["weakCount"].ToString());
            co.setTableCellText(rowGroup, 4, 6, dr["avgweakCount"].ToString());
            co.setTableCellText(rowGroup, 5, 1, dr["backupSowPigCount"].ToString());
            co.setTableCellText(rowGroup, 5, 3, dr["dieOutCount"].ToString());
            co.setTableCellText(rowGroup, 5, 5, dr["abnormalCount"].ToString());
            co.setTableCellText(rowGroup, 5, 6, dr["avgabnormalCount"].ToString());
            co.setTableCellText(rowGroup, 6, 5, dr["stillbirthCount"].ToString());
            co.setTableCellText(rowGroup, 6, 6, dr["avgstillbirthCount"].ToString());
            co.setTableCellText(rowGroup, 7, 5, dr["mummyCount"].ToString());
            co.setTableCellText(rowGroup, 7, 6, dr["avgmummyCount"].ToString());

            // Removes every row except row 0 from the commercial pig group, counting down so that
            // the indices still to be removed do not shift. The kept row 0 stays above the new
            // data rows.
            for (int i = pigGroup.Rows.Count - 1; i > 0; i--)
            {
                pigGroup.Rows.RemoveAt(i);
            }
            // Adds one table row per data row and one cell per data column in column order, so the
            // header kept in row 0 has to follow dtPig's column order.
            for (int i = 0; i < dtPig.Rows.Count; i++)
            {
                DataRow drPig = dtPig.Rows[i];
                TableRow tr = new TableRow();
                for (int j = 0; j < dtPig.Columns.Count; j++)
                {
                    TableCell tc = new TableCell();
                    Paragraph paragraph = new Paragraph();
                    // The TextRange spans the empty paragraph, so setting its Text writes the
                    // value into that paragraph.
                    TextRange rb = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                    rb.Text = drPig[j].ToString();
                    tc.Blocks.Add(paragraph);
                    tr.Cells.Add(tc);
                }
                pigGroup.Rows.Add(tr);
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
        }
    }
}
