/*
 * Writes one summary record of culling and death figures into fixed cells of a table that the page
 * already lays out, instead of building rows. Only the first data row of the first DataTable is
 * read, and each value is fetched by column name, so the reply must carry every named column and
 * at least one row. Cells are addressed by row and cell index inside the first row group, so the
 * page's table must keep that layout: counts go to row 3, rates to row 4 and the second set of
 * rates to row 5.
 */
using System.Linq;
using DataModule;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using midaVo.Pages;
using midaVo.Pages.PagesClient.DataAnalysis.Dieout;

namespace midaVo.Control.Client.DataAnalysis.Dieout
{
    public class C_dieoutCause
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageDieoutCause page = ob as PageDieoutCause;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dataSource = cmRecv.aryList[0] as DataTable;
            // Only this row is used; any further rows are ignored, and a table with no rows makes
            // this index throw.
            DataRow dr = dataSource.Rows[0];

            // Every target lives in group 0; no body group is added or cleared, so each call
            // overwrites the same cells.
            TableRowGroup rowGroup = page.table.RowGroups[0];

            // Each target cell must already hold a Paragraph as its first block; only the text
            // inside it is replaced, so the paragraph and any formatting the page gave it stay in
            // place.
            Paragraph para54 = rowGroup.Rows[3].Cells[1].Blocks.ElementAt(0) as Paragraph;
            TextRange tr54 = new TextRange(para54.ContentStart, para54.ContentEnd);
            // Row 3, cells 1 to 9, take the counts in this order: normalOut, ztb, zglmy, fzxza,
            // qtjb, abnormalOut, out, die, dieout.
            tr54.Text = dr["normalOutCount"].ToString();
            Paragraph para57 = rowGroup.Rows[3].Cells[2].Blocks.ElementAt(0) as Paragraph;
            TextRange tr57 = new TextRange(para57.ContentStart, para57.ContentEnd);
            tr57.Text = dr["ztbCount"].ToString();
            Paragraph para60 = rowGroup.Rows[3].Cells[3].Blocks.ElementAt(0) as Paragraph;
            TextRange tr60 = new TextRange(para60.ContentStart, para60.ContentEnd);
            tr60.Text = dr["zglmyCount"].ToString();
            Paragraph para63 = rowGroup.Rows[3].Cells[4].Blocks.ElementAt(0) as Paragraph;
            TextRange tr63 = new TextRange(para63.ContentStart, para63.ContentEnd);
            tr63.Text = dr["fzxzaCount"].ToString();
            Paragraph para66 = rowGroup.Rows[3].Cells[5].Blocks.ElementAt(0) as Paragraph;
            TextRange tr66 = new TextRange(para66.ContentStart, para66.ContentEnd);
            tr66.Text = dr["qtjbCount"].ToString();
            Paragraph para69 = rowGroup.Rows[3].Cells[6].Blocks.ElementAt(0) as Paragraph;
            TextRange tr69 = new TextRange(para69.ContentStart, para69.ContentEnd);
            tr69.Text = dr["abnormalOutCount"].ToString();
            Paragraph para71 = rowGroup.Rows[3].Cells[7].Blocks.ElementAt(0) as Paragraph;
            TextRange tr71 = new TextRange(para71.ContentStart, para71.ContentEnd);
            tr71.Text = dr["outCount"].ToString();
            Paragraph para73 = rowGroup.Rows[3].Cells[8].Blocks.ElementAt(0) as Paragraph;
            TextRange tr73 = new TextRange(para73.ContentStart, para73.ContentEnd);
            tr73.Text = dr["dieCount"].ToString();
            Paragraph para75 = rowGroup.Rows[3].Cells[9].Blocks.ElementAt(0) as Paragraph;
            TextRange tr75 = new TextRange(para75.ContentStart, para75.ContentEnd);
            // A column name the DataTable lacks makes the DataRow indexer throw ArgumentException,
            // which stops the fill part way, with the earlier cells already written.
            tr75.Text = dr["dieoutCount"].ToString();

            //占比
            Paragraph para79 = rowGroup.Rows[4].Cells[1].Blocks.ElementAt(0) as Paragraph;
            // Row 4 takes five rates in cells 1 to 5, beginning with ztbRate in cell 1; it has no
            // normalOut rate, and cells 6 to 9 are not written.
            TextRange tr79 = new TextRange(para79.ContentStart, para79.ContentEnd);
            tr79.Text = dr["ztbRate"].ToString();
            Paragraph para82 = rowGroup.Rows[4].Cells[2].Blocks.ElementAt(0) as Paragraph;
            TextRange tr82 = new TextRange(para82.ContentStart, para82.ContentEnd);
            tr82.Text = dr["zglmyRate"].ToString();
            Paragraph para85 = rowGroup.Rows[4].Cells[3].Blocks.ElementAt(0) as Paragraph;
            TextRange tr85 = new TextRange(para85.ContentStart, para85.ContentEnd);
            tr85.Text = dr["fzxzaRate"].ToString();
            Paragraph para87 = rowGroup.Rows[4].Cells[4].Blocks.ElementAt(0) as Paragraph;
            TextRange tr87 = new TextRange(para87.ContentStart, para87.ContentEnd);
            tr87.Text = dr["qtjbRate"].ToString();
            Paragraph para90 = rowGroup.Rows[4].Cells[5].Blocks.ElementAt(0) as Paragraph;
            TextRange tr90 = new TextRange(para90.ContentStart, para90.ContentEnd);
            tr90.Text = dr["abnormalOutRate"].ToString();

            //占条件内已淘汰+母猪死亡的比
            Paragraph para94 = rowGroup.Rows[5].Cells[1].Blocks.ElementAt(0) as Paragraph;
            TextRange tr94 = new TextRange(para94.ContentStart, para94.ContentEnd);
            // Row 5 uses the same nine cells as row 3, in the same order, filled with the matching
            // Rate2 fields, starting with normalOutRate2.
            tr94.Text = dr["normalOutRate2"].ToString();

            Paragraph para97 = rowGroup.Rows[5].Cells[2].Blocks.ElementAt(0) as Paragraph;
            TextRange tr97 = new TextRange(para97.ContentStart, para97.ContentEnd);
            tr97.Text = dr["ztbRate2"].ToString();

            Paragraph para100 = rowGroup.Rows[5].Cells[3].Blocks.ElementAt(0) as Paragraph;
            TextRange tr100 = new TextRange(para100.ContentStart, para100.ContentEnd);
            tr100.Text = dr["zglmyRate2"].ToString();

            Paragraph para103 = rowGroup.Rows[5].Cells[4].Blocks.ElementAt(0) as Paragraph;
            TextRange tr103 = new TextRange(para103.ContentStart, para103.ContentEnd);
            tr103.Text = dr["fzxzaRate2"].ToString();

            Paragraph para106 = rowGroup.Rows[5].Cells[5].Blocks.ElementAt(0) as Paragraph;
            TextRange tr106 = new TextRange(para106.ContentStart, para106.ContentEnd);
            tr106.Text = dr["qtjbRate2"].ToString();

            Paragraph para109 = rowGroup.Rows[5].Cells[6].Blocks.ElementAt(0) as Paragraph;
            TextRange tr109 = new TextRange(para109.ContentStart, para109.ContentEnd);
            tr109.Text = dr["abnormalOutRate2"].ToString();

            Paragraph para112 = rowGroup.Rows[5].Cells[7].Blocks.ElementAt(0) as Paragraph;
            TextRange tr112 = new TextRange(para112.ContentStart, para112.ContentEnd);
            tr112.Text = dr["outRate2"].ToString();

            Paragraph para115 = rowGroup.Rows[5].Cells[8].Blocks.ElementAt(0) as Paragraph;
            TextRange tr115 = new TextRange(para115.ContentStart, para115.ContentEnd);
            tr115.Text = dr["dieRate2"].ToString();

            Paragraph para117 = rowGroup.Rows[5].Cells[9].Blocks.ElementAt(0) as Paragraph;
            TextRange tr117 = new TextRange(para117.ContentStart, para117.ContentEnd);
            tr117.Text = dr["dieoutRate2"].ToString();
        }
    }
}
