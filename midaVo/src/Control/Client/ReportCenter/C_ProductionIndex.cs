/*
 * Writes production index data, transposed, into existing cells of the page's second row group.
 * Each data column after column 0 fills one table row, and the data rows fill that row's cells.
 */
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter;
using System.Data;
using System.Windows.Documents;
using midaVo.Method;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_ProductionIndex
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageProductionIndex page = ob as PageProductionIndex;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;
            TableRowGroup rowGroup = page.table.RowGroups[1];
            CtrlsOper co = new CtrlsOper();
            int rowIndex = 0;
            int columnIndex = 0;
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                columnIndex = rowGroup.Rows[rowIndex].Cells.Count - 1;
                // Data rows are written from last to first, starting at the rightmost cell and
                // moving left. With 3 data rows and 5 cells, data rows 2, 1 and 0 go to cells 4, 3
                // and 2.
                for (int j = dt.Rows.Count - 1; j >= 0; j--)
                {
                    co.setTableCellText(rowGroup, rowIndex, columnIndex, dt.Rows[j][i].ToString());
                    columnIndex--;
                }
                rowIndex++;
            }
        }
    }
}
