/*
 * Fills a fixed FlowDocument table on PagePregnancyTest from grid cells, each with a pointY row
 * index, a pointX column index, labels cycleY and cycleX, and an unMatchCount. Select clears and
 * rewrites the column labels, rebuilds one body row per pointY, places each count, then writes row
 * totals in column 13 and column and grand totals in the bottom group. The header walk and limitY
 * rely on rows sorted by pointY, then pointX.
 */
using DataModule;
using midaVo.Pages.PagesClient.DataAnalysis.UnMatch;
using System;
using System.Data;
using System.Linq;
using System.Windows.Documents;

namespace midaVo.Control.Client.DataAnalysis.UnMatch
{
    public class C_PregnancyTest
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PagePregnancyTest page = ob as PagePregnancyTest;
            if (cmRecv.aryList.Count >= 1)
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;

                // The table must hold three row groups: header, body and totals. Only the body's
                // rows are rebuilt; the other two are edited in place.
                TableRowGroup rgTop = page.table.RowGroups[0];
                TableRowGroup rgContent = page.table.RowGroups[1];
                TableRowGroup rgBottom = page.table.RowGroups[2];
                rgContent.Rows.Clear();

                // Header cells 1 to 12 of the second header row hold column labels; cells 0 and 13
                // are left as they are.
                for (int i = 1; i < 13; i++)
                {
                    var paragraph = rgTop.Rows[1].Cells[i].Blocks.ElementAt(0) as Paragraph;
                    paragraph.Inlines.Clear();
                }

                // outFlag is -1 while labels are written. Once pointX fails to step by 1, outFlag
                // keeps the last written pointX and rows are skipped until one reaches the next
                // column. With (Y,X) rows (0,0),(0,1),(1,0),(1,1),(1,2), labels come from (0,0),
                // (0,1) and (1,2) and fill header cells 1, 2 and 3.
                var outFlag = -1;
                var innerCount = 1;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i != 0)
                    {
                        if (outFlag == -1)
                        {
                            if ((int.Parse(dt.Rows[i]["pointX"].ToString()) - int.Parse(dt.Rows[i - 1]["pointX"].ToString())) != 1)
                            {
                                outFlag = int.Parse(dt.Rows[i - 1]["pointX"].ToString());
                                continue;
                            }
                        }
                        else
                        {
                            if ((int.Parse(dt.Rows[i]["pointX"].ToString()) - outFlag) == 1)
                            {
                                outFlag = -1;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    var paragraph = rgTop.Rows[1].Cells[innerCount].Blocks.ElementAt(0) as Paragraph;
                    TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                    textRange.Text = dt.Rows[i]["cycleX"].ToString();
                    innerCount++;
                }

                // The last row's pointY is taken as the highest row index, which holds only when
                // rows are sorted by pointY.
                var limitY = int.Parse(dt.Rows[dt.Rows.Count - 1]["pointY"].ToString()) + 1;

                for (int y = 0; y < limitY; y++)
                {
                    var tr = new TableRow();
                    rgContent.Rows.Add(tr);

                    for (int i = 0; i < page.table.Columns.Count; i++)
                    {
                        var tc = new TableCell();
                        tr.Cells.Add(tc);
                        var paragraph = new Paragraph();

                        if (i == 0)
                        {
                            // Column 0 takes cycleY from the first row with this pointY.
                            // Field<int> needs an int-typed column, and a pointY with no rows
                            // makes [0] throw.
                            var strMonth = (from p in dt.AsEnumerable()
                                            where p.Field<int>("pointY") == y
                                            select p.Field<string>("cycleY")).ToList()[0];
                            TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                            textRange.Text = strMonth;
                        }

                        // Row backgrounds alternate by even and odd body row.
                        if (y % 2 == 0)
                        {
                            tc.Background = App.scbFlowTableSingleBackGround;
                        }
                        else
                        {
                            tc.Background = App.scbFlowTableDoubleBackGround;
                        }

                        tc.Blocks.Add(paragraph);
                    }
                }

                // Here x is the body row taken from pointY, and y is the cell from pointX shifted
                // one place past the label column.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var x = int.Parse(dt.Rows[i]["pointY"].ToString());
                    var y = int.Parse(dt.Rows[i]["pointX"].ToString()) + 1;
                    var paragraph = rgContent.Rows[x].Cells[y].Blocks.ElementAt(0) as Paragraph;
                    TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                    textRange.Text = dt.Rows[i]["unMatchCount"].ToString();
                }

                // Sums unMatchCount per pointY, ordered by key. The i-th sum goes to body row i,
                // which is the matching row only when every pointY from 0 upward appears.
                var rlt = from c in dt.AsEnumerable()
                          group c by c.Field<int>("pointY") into g
                          select new { g, sum = g.Sum(p => p.Field<int>("unMatchCount")) }
                          into a
                          orderby a.g.Key
                          select new { id = a.g.Key, rlt = a.sum };

                // The same grouping by pointX gives the column totals for the bottom row.
                var rlt1 = from c in dt.AsEnumerable()
                           group c by c.Field<int>("pointX") into g
                           select new { g, sum = g.Sum(p => p.Field<int>("unMatchCount")) }
                          into a
                           orderby a.g.Key
                           select new { id = a.g.Key, rlt = a.sum };

                for (int i = 0; i < rlt.Count(); i++)
                {
                    var paragraph = rgContent.Rows[i].Cells[13].Blocks.ElementAt(0) as Paragraph;
                    TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                    textRange.Text = rlt.ElementAt(i).rlt.ToString();
                }

                // Cleared before refilling so that totals from an earlier reply don't remain in
                // columns the new data leaves empty.
                for (int i = 1; i < 13; i++)
                {
                    var paragraph = rgBottom.Rows[0].Cells[i].Blocks.ElementAt(0) as Paragraph;
                    paragraph.Inlines.Clear();
                }

                for (int i = 0; i < rlt1.Count(); i++)
                {
                    var paragraph = rgBottom.Rows[0].Cells[i + 1].Blocks.ElementAt(0) as Paragraph;
                    TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                    textRange.Text = rlt1.ElementAt(i).rlt.ToString();
                }

                // The grand total is the sum of the column totals, which equals the sum of all
                // counts.
                var paragrapht = rgBottom.Rows[0].Cells[13].Blocks.ElementAt(0) as Paragraph;
                TextRange textRanget = new TextRange(paragrapht.ContentStart, paragrapht.ContentEnd);
                textRanget.Text = rlt1.Sum(p => p.rlt).ToString();
            }
            else
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
        }
    }
}
