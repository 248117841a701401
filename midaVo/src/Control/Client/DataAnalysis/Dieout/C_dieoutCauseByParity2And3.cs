/*
 * Fills two flow-document tables from a reply carrying two DataTables: the first goes to table,
 * and the second, dataSourceStrand, goes to tableB. Both bodies are cleared and both new empty
 * bodies are appended before any rows are built. Each table then gets one row per data row, with
 * one cell per column of its own source. When the reply has no result list, its message is shown
 * and neither table changes.
 */
using DataModule;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using midaVo.Pages;
using midaVo.Pages.PagesClient.DataAnalysis.Dieout;

namespace midaVo.Control.Client.DataAnalysis.Dieout
{
    public class C_dieoutCauseByParity2And3
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageDieoutCauseByParity2And3 page = ob as PageDieoutCauseByParity2And3;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dataSource = cmRecv.aryList[0] as DataTable;
            // Any non-empty reply must hold at least two entries, or this index throws before
            // either table is touched.
            DataTable dataSourceStrand = cmRecv.aryList[1] as DataTable;
            //清空除表头外的所有tablerowgroup
            if (page.table.RowGroups.Count > 1)
            {
                page.table.RowGroups.RemoveAt(1);
            }
            // tableB is cleared the same way, dropping the group at index 1 and keeping its
            // header.
            if (page.tableB.RowGroups.Count > 1)
            {
                page.tableB.RowGroups.RemoveAt(1);
            }
            //添加一个grouprow，作为tbody
            TableRowGroup tbody = new TableRowGroup();
            page.table.RowGroups.Add(tbody);

            TableRowGroup tbodyB = new TableRowGroup();
            page.tableB.RowGroups.Add(tbodyB);

            for (int i = 0; i < dataSource.Rows.Count; i++)
            {
                DataRow dr = dataSource.Rows[i];

                TableRow row = new TableRow();
                for (int j = 0; j < dataSource.Columns.Count; j++)
                {
                    TableCell cell = new TableCell();
                    Paragraph para = new Paragraph();
                    TextRange tr = new TextRange(para.ContentStart, para.ContentEnd);
                    tr.Text = dr[j].ToString();
                    cell.Blocks.Add(para);
                    row.Cells.Add(cell);
                }

                tbody.Rows.Add(row);

            }

            // The second source may differ from the first in both row and column count, so this
            // loop uses its own sizes.
            for (int i = 0; i < dataSourceStrand.Rows.Count; i++)
            {
                DataRow dr = dataSourceStrand.Rows[i];

                TableRow row = new TableRow();
                for (int j = 0; j < dataSourceStrand.Columns.Count; j++)
                {
                    TableCell cell = new TableCell();
                    Paragraph para = new Paragraph();
                    TextRange tr = new TextRange(para.ContentStart, para.ContentEnd);
                    tr.Text = dr[j].ToString();
                    cell.Blocks.Add(para);
                    row.Cells.Add(cell);
                }

                tbodyB.Rows.Add(row);
            }
        }
    }
}
