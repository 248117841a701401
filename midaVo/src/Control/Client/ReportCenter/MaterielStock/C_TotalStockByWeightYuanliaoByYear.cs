/*
 * Renders the reply for the PageTotalStockByWeightYuanliaoByYear page into its FlowDocument table.
 * The DataTable in aryList[0] is copied row by row into a new TableRowGroup. Every value is shown
 * as the ToString text of a Paragraph in its own TableCell.
 */
using System.Data;
using System.Windows.Documents;
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter.MaterielStock;

namespace midaVo.Control.Client.ReportCenter.MaterielStock
{
    /// <summary>
    /// 操作年原料库存详情查询控件
    /// </summary>
    public class C_TotalStockByWeightYuanliaoByYear
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageTotalStockByWeightYuanliaoByYear pTotalStockByWeightYuanliaoByYear = ob as PageTotalStockByWeightYuanliaoByYear;
            if (cmRecv.aryList.Count == 0)
            {
                // With no data, only the server's msgRlt is shown, and the previous rows remain.
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dtData = cmRecv.aryList[0] as DataTable;
                // Clearing index 1 before adding the new group means a reply with zero rows still
                // replaces the old data with an empty group, while group 0 stays.
                if (pTotalStockByWeightYuanliaoByYear.table.RowGroups.Count > 1)
                {
                    pTotalStockByWeightYuanliaoByYear.table.RowGroups.RemoveAt(1);
                }

                TableRowGroup trg = new TableRowGroup();
                pTotalStockByWeightYuanliaoByYear.table.RowGroups.Add(trg);
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    TableRow tr = new TableRow();

                    for (int j = 0; j < dtData.Columns.Count; j++)
                    {
                        TableCell tc = new TableCell();
                        Paragraph paragraph = new Paragraph();
                        TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                        textRange.Text = dr[j].ToString();
                        tc.Blocks.Add(paragraph);
                        tr.Cells.Add(tc);
                    }
                    trg.Rows.Add(tr);
                }
            }

        }
    }
}
