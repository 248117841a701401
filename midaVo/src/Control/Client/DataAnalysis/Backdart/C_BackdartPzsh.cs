/*
 * Copies the first DataTable of a query reply into the table of a PageBackdartPzsh, one text cell
 * per value, after dropping the body a previous call added. An empty reply only shows its message.
 */
using DataModule;
using midaVo.Method;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Documents;
using midaVo.Pages.PagesClient.DataAnalysis.Backdart;

namespace midaVo.Control.Client.DataAnalysis.Backdart
{
    public class C_BackdartPzsh
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageBackdartPzsh p = ob as PageBackdartPzsh;

            // The message is shown and the old table contents stay as they were.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;

            // Removing index 1 before adding the new group keeps the page at one fixed group plus
            // one result group.
            if (p.table.RowGroups.Count > 1)
                p.table.RowGroups.RemoveAt(1);
            TableRowGroup trg = new TableRowGroup();
            p.table.RowGroups.Add(trg);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                TableRow tr = new TableRow();
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    TableCell tc = new TableCell();
                    Paragraph p_ = new Paragraph();
                    TextRange tr_ = new TextRange(p_.ContentStart, p_.ContentEnd);
                    // The text is set through a TextRange over the new, empty paragraph, and
                    // DBNull values become empty text.
                    tr_.Text = dr[j].ToString();
                    tc.Blocks.Add(p_);
                    tr.Cells.Add(tc);
                }
                trg.Rows.Add(tr);
            }

            new CtrlsOper().setCellVerticalCenter(p.table);

        }
    }
}
