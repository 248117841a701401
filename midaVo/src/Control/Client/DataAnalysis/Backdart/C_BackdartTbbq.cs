/*
 * Draws a query result into a flow-document table on the page, with one table row per data row and
 * one cell per column, replacing any earlier result.
 */
using DataModule;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using midaVo.Method;

namespace midaVo.Control.Client.DataAnalysis.Backdart
{
    public class C_BackdartTbbq
    {
        public void Select(object ob,ClassMsg cmRecv)
        {
            Pages.PagesClient.DataAnalysis.Backdart.PageBackdartTbbq pageRec = ob as Pages.PagesClient.DataAnalysis.Backdart.PageBackdartTbbq;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable tabRecord = cmRecv.aryList[0] as DataTable;
                // Row group 0 is kept and only group 1, the previous result, is removed, so
                // repeated queries do not stack up.
                if(pageRec .table .RowGroups .Count >1)
                pageRec.table.RowGroups.RemoveAt(1);
                TableRowGroup row = new TableRowGroup();
                pageRec.table.RowGroups.Add(row);
                for(int i=0;i< tabRecord.Rows.Count;i++)
                {
                    DataRow dr = tabRecord.Rows[i];
                    TableRow tableRow = new TableRow();
                   for(int j=0;j< tabRecord.Columns.Count;j++)
                    {
                        TableCell cell = new TableCell();
                        Paragraph para = new Paragraph();
                       // Each value is set as plain text through a TextRange over the new
                       // paragraph, and a DBNull value shows as an empty string.
                       TextRange range = new TextRange(para.ContentStart, para.ContentEnd);
                       range.Text = dr[j].ToString();
                     
                        cell.Blocks.Add(para);
                        tableRow.Cells.Add(cell);
                    }
                    row.Rows.Add(tableRow);
                }
                // Cells are vertically centred only once all rows exist.
                new CtrlsOper().setCellVerticalCenter(pageRec.table);
            }
        }
    }
}
