

/*
 * Fills the FlowDocument table on the mating-to-unmatch page with the rows of a query reply. An
 * empty reply only shows cmRecv.msgRlt. Otherwise the previous result group is dropped and a new
 * row group is added. Each DataRow then becomes a TableRow of text cells.
 */
using DataModule;
using midaVo.Pages;
using System.Data;
using System.Windows.Documents;
using System.Windows.Controls;

namespace midaVo.Control.Client.DataAnalysis.UnMatch
{
    /// <summary>
    /// 配种到失配间隔、失配时间表（按查询日期）
    /// </summary>
    public class C_matingToUnmatchOfQueryDate
    {
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="ob"></param>
        /// <param name="cmRecv"></param>
        public void Select(object ob, ClassMsg cmRecv)
        {
            midaVo.Pages.PagesClient.DataAnalysis.UnMatch.PageMatingToUnmatchOfQueryDate page = ob as midaVo.Pages.PagesClient.DataAnalysis.UnMatch.PageMatingToUnmatchOfQueryDate;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dtSource = cmRecv.aryList[0] as DataTable;

                // Row group 0 holds the header row and is kept. Only the previous result group at
                // index 1 is removed. Each call adds one group after this, so repeated queries
                // don't stack results.
                if (page.table.RowGroups.Count > 1)
                {
                    page.table.RowGroups.RemoveAt(1);
                }

                TableRowGroup rg = new TableRowGroup();
                page.table.RowGroups.Add(rg);

                for (int iRow = 0; iRow < dtSource.Rows.Count; iRow++)
                {
                    DataRow dr = dtSource.Rows[iRow];

                    TableRow tr = new TableRow();

                    // The number of cells comes from the header row, not the DataTable. The
                    // DataTable must have at least that many columns, or dr[iCol] throws.
                    for (int iCol = 0; iCol < page.table.RowGroups[0].Rows[0].Cells.Count; iCol++)
                    {
                        TableCell tc = new TableCell();
                        Paragraph pg = new Paragraph();
                        // A TextRange spanning the empty paragraph is used to write the cell value
                        // as its text.
                        TextRange tr2 = new TextRange(pg.ContentStart, pg.ContentEnd);
                        tr2.Text = dr[iCol].ToString();
                        tc.Blocks.Add(pg);
                        tr.Cells.Add(tc);

                        // Columns 4, 10, 12 and 14 get the shared brush
                        // App.scbFlowTableBackGround.
                        if (iCol == 4 || iCol == 10 || iCol == 12 || iCol == 14)
                        {
                            tc.Background = App.scbFlowTableBackGround;
                        }
                    }
                    rg.Rows.Add(tr);
                }
            }
        }
    }
}
