/*
 * Fills a PageNodaysByYear table with the raw result rows, followed by a single 合计 row of column
 * totals. Blank cells in columns 1 onward are set to 0 in the DataTable after display, so the
 * shown rows keep their blanks while the LINQ sums can read every value as an int. The totals
 * cover three numbered groups (pigCount1 to 3 with days1 to 3), each with its own average, plus
 * total_days. These columns must exist and be int typed for Field<int>.
 */
using DataModule;
using midaVo.Method;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Documents;
using midaVo.Pages.PagesClient.DataAnalysis.Nodays;

namespace midaVo.Control.Client.DataAnalysis.Nodays
{
    /// <summary>
    /// 空怀周期分析按年查询
    /// </summary>
    public class C_nodaysByYear
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageNodaysByYear p = ob as PageNodaysByYear;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;//查询结果

            // Replaces the body row group from an earlier call and leaves row group 0 in place.
            if (p.table.RowGroups.Count > 1)
                p.table.RowGroups.RemoveAt(1);
            TableRowGroup trg = new TableRowGroup();
            p.table.RowGroups.Add(trg);

            #region display row
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                TableRow tr = new TableRow();
                // Unlike C_nodays, every column, including column 0, is displayed.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    TableCell tc = new TableCell();
                    Paragraph p_ = new Paragraph();
                    TextRange tr_ = new TextRange(p_.ContentStart, p_.ContentEnd);
                    tr_.Text = dr[j].ToString();
                    tc.Blocks.Add(p_);
                    tr.Cells.Add(tc);
                }
                trg.Rows.Add(tr);
            }

            // This runs after the display loop, so the cells already show the original empty text
            // and only the data used for the sums changes. Column 0 is not touched.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 1; j < dt.Columns.Count; j++)
                {
                    // A DataRow indexer yields DBNull rather than null for missing values, and
                    // DBNull prints as empty text, so the second test is the one that catches it.
                    if (dt.Rows[i][j] == null || dt.Rows[i][j].ToString() == "")
                    {
                        dt.Rows[i][j] = 0;
                    }
                }
            }

            // Grouping by a constant puts all rows into one group, which gives one record of grand
            // totals. With no rows there is no group at all.
            var selectpigId = from c in dt.AsEnumerable() 
                             group c by "" into g
                              select new
                              {
                                  // Each average is days over pig count with two decimals, or "0"
                                  // when the count is 0. For example, pigCount1 values 4 and 6
                                  // with days1 values 100 and 140 give 10, 240 and "24.00".
                                  pigCount1 = g.Sum(t => t.Field<int>("pigCount1")),
                                  days1 = g.Sum(t => t.Field<int>("days1")),
                                  avg_days1 = g.Sum(t => t.Field<int>("pigCount1")) == 0 ? "0" : ((double)g.Sum(t => t.Field<int>("days1")) / (double)g.Sum(t => t.Field<int>("pigCount1"))).ToString("0.00"),
                                  pigCount2 = g.Sum(t => t.Field<int>("pigCount2")),
                                  days2 = g.Sum(t => t.Field<int>("days2")),
                                  avg_days2 = g.Sum(t => t.Field<int>("pigCount2")) == 0 ? "0" : ((double)g.Sum(t => t.Field<int>("days2")) / (double)g.Sum(t => t.Field<int>("pigCount2"))).ToString("0.00"),
                                  pigCount3 = g.Sum(t => t.Field<int>("pigCount3")),
                                  days3 = g.Sum(t => t.Field<int>("days3")),
                                  avg_days3 = g.Sum(t => t.Field<int>("pigCount3")) == 0 ? "0" : ((double)g.Sum(t => t.Field<int>("days3")) / (double)g.Sum(t => t.Field<int>("pigCount3"))).ToString("0.00"),
                                  total_days = g.Sum(t => t.Field<int>("total_days"))
                              };
            

            // This check must come before ElementAt(0), which would throw on the empty sequence an
            // empty table produces. When it returns, no total row is added.
            if (dt.Rows.Count == 0)
                return;

            // The total row has ten cells: the title, then count, days and average for groups 1, 2
            // and 3, then total_days. Unlike C_nodays, it has no colour and no separator row.
            TableRow tr_2nd = new TableRow();
            TableCell tc_2nd_title = new TableCell();
            Paragraph p_2nd_title = new Paragraph();
            TextRange tr_2nd_title = new TextRange(p_2nd_title.ContentStart, p_2nd_title.ContentEnd);
            tr_2nd_title.Text = "合计";
            tc_2nd_title.Blocks.Add(p_2nd_title);
            tr_2nd.Cells.Add(tc_2nd_title);

            TableCell tc_2nd_1 = new TableCell();
            Paragraph p_2nd_1 = new Paragraph();
            TextRange tr_2nd_1 = new TextRange(p_2nd_1.ContentStart, p_2nd_1.ContentEnd);
            // selectpigId is a deferred query, so each ElementAt(0) reruns the grouping over the
            // rows that now hold zeros in place of blanks.
            tr_2nd_1.Text = selectpigId.ElementAt(0).pigCount1.ToString();
            tc_2nd_1.Blocks.Add(p_2nd_1);
            tr_2nd.Cells.Add(tc_2nd_1);

            TableCell tc_2nd_1_days = new TableCell();
            Paragraph p_2nd_1_days = new Paragraph();
            TextRange tr_2nd_1_days = new TextRange(p_2nd_1_days.ContentStart, p_2nd_1_days.ContentEnd);
            tr_2nd_1_days.Text = selectpigId.ElementAt(0).days1.ToString();
            tc_2nd_1_days.Blocks.Add(p_2nd_1_days);
            tr_2nd.Cells.Add(tc_2nd_1_days);


            TableCell tc_2nd_1_avg = new TableCell();
            Paragraph p_2nd_1_avg = new Paragraph();
            TextRange tr_2nd_1_avg = new TextRange(p_2nd_1_avg.ContentStart, p_2nd_1_avg.ContentEnd);
            tr_2nd_1_avg.Text = selectpigId.ElementAt(0).avg_days1.ToString(); ;
            tc_2nd_1_avg.Blocks.Add(p_2nd_1_avg);
            tr_2nd.Cells.Add(tc_2nd_1_avg);

            TableCell tc_2nd_2 = new TableCell();
            Paragraph p_2nd_2 = new Paragraph();
            TextRange tr_2nd_2 = new TextRange(p_2nd_2.ContentStart, p_2nd_2.ContentEnd);
            tr_2nd_2.Text = selectpigId.ElementAt(0).pigCount2.ToString();
            tc_2nd_2.Blocks.Add(p_2nd_2);
            tr_2nd.Cells.Add(tc_2nd_2);

            TableCell tc_2nd_2_days = new TableCell();
            Paragraph p_2nd_2_days = new Paragraph();
            TextRange tr_2nd_2_days = new TextRange(p_2nd_2_days.ContentStart, p_2nd_2_days.ContentEnd);
            tr_2nd_2_days.Text = selectpigId.ElementAt(0).days2.ToString();
            tc_2nd_2_days.Blocks.Add(p_2nd_2_days);
            tr_2nd.Cells.Add(tc_2nd_2_days);

            TableCell tc_2nd_2_avg = new TableCell();
            Paragraph p_2nd_2_avg = new Paragraph();
            TextRange tr_2nd_2_avg = new TextRange(p_2nd_2_avg.ContentStart, p_2nd_2_avg.ContentEnd);
            tr_2nd_2_avg.Text = selectpigId.ElementAt(0).avg_days2.ToString();
            tc_2nd_2_avg.Blocks.Add(p_2nd_2_avg);
            tr_2nd.Cells.Add(tc_2nd_2_avg);

            TableCell tc_2nd_3 = new TableCell();
            Paragraph p_2nd_3 = new Paragraph();
            TextRange tr_2nd_3 = new TextRange(p_2nd_3.ContentStart, p_2nd_3.ContentEnd);
            tr_2nd_3.Text = selectpigId.ElementAt(0).pigCount3.ToString();
            tc_2nd_3.Blocks.Add(p_2nd_3);
            tr_2nd.Cells.Add(tc_2nd_3);

            TableCell tc_2nd_3_days = new TableCell();
            Paragraph p_2nd_3_days = new Paragraph();
            TextRange tr_2nd_3_days = new TextRange(p_2nd_3_days.ContentStart, p_2nd_3_days.ContentEnd);
            tr_2nd_3_days.Text = selectpigId.ElementAt(0).days3.ToString();
            tc_2nd_3_days.Blocks.Add(p_2nd_3_days);
            tr_2nd.Cells.Add(tc_2nd_3_days);

            TableCell tc_2nd_3_avg = new TableCell();
            Paragraph p_2nd_3_avg = new Paragraph();
            TextRange tr_2nd_3_avg = new TextRange(p_2nd_3_avg.ContentStart, p_2nd_3_avg.ContentEnd);
            tr_2nd_3_avg.Text = selectpigId.ElementAt(0).avg_days3.ToString();
            tc_2nd_3_avg.Blocks.Add(p_2nd_3_avg);
            tr_2nd.Cells.Add(tc_2nd_3_avg);

            // This cell shows the summed total_days value.
            TableCell tc_2nd_total_avg = new TableCell();
            Paragraph p_2nd_total_avg = new Paragraph();
            TextRange tr_2nd_total_avg = new TextRange(p_2nd_total_avg.ContentStart, p_2nd_total_avg.ContentEnd);
            tr_2nd_total_avg.Text = selectpigId.ElementAt(0).total_days.ToString(); ;
            tc_2nd_total_avg.Blocks.Add(p_2nd_total_avg);
            tr_2nd.Cells.Add(tc_2nd_total_avg);

            trg.Rows.Add(tr_2nd);
            #endregion  

        }
    }
}
