/*
 * Copies every row and column of the reply's first DataTable into the page's table as plain text
 * cells. Each call first discards the previously added body group. When the reply holds no result
 * list, the reply message is shown and nothing on the table changes.
 */
using DataModule;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using midaVo.Pages;
using midaVo.Pages.PagesClient.DataAnalysis.Ablactation;

namespace midaVo.Control.Client.DataAnalysis.Ablactation
{
    public class C_ablactationToMatingBylactationDays
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageAblactationToMatingBylactationDays page = ob as PageAblactationToMatingBylactationDays;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dataSource = cmRecv.aryList[0] as DataTable;
            //清空除表头外的所有tablerowgroup
            if (page.table.RowGroups.Count > 1)
            {
                // Removes the body group that a previous call appended; the header group at index
                // 0 is kept.
                page.table.RowGroups.RemoveAt(1);
            }
            //添加一个grouprow，作为tbody
            TableRowGroup tbody = new TableRowGroup();
            page.table.RowGroups.Add(tbody);

            for (int i = 0; i < dataSource.Rows.Count; i++)
            {
                DataRow dr = dataSource.Rows[i];

                TableRow row = new TableRow();
                for (int j = 0; j < dataSource.Columns.Count; j++)
                {
                    TableCell cell = new TableCell();
                    Paragraph para = new Paragraph();
                    TextRange tr = new TextRange(para.ContentStart, para.ContentEnd);
                    // Each value is written through a TextRange over a fresh Paragraph, and
                    // ToString turns DBNull into empty text.
                    tr.Text = dr[j].ToString();
                    cell.Blocks.Add(para);
                    row.Cells.Add(cell);
                }

                tbody.Rows.Add(row);

            }
        }
    }
}
