/*
 * Shows a grouped analysis in a PageNodays table: the result rows, a blue total row, a blank
 * separator, then a grey summary row per distinct tag. The per-tag figures come from a LINQ
 * grouping over the same DataTable. The total row is summed from those groups, so it equals the
 * sum over all rows. The tag, pigCount and days columns must exist, and pigCount and days must
 * hold non-null ints for Field<int> to read them.
 */
using DataModule;
using midaVo.Method;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Documents;
using System.Windows.Media;
using midaVo.Pages.PagesClient.DataAnalysis.Nodays;

namespace midaVo.Control.Client.DataAnalysis.Nodays
{
    /// <summary>
    /// 空怀周期分析查询
    /// </summary>
    public class C_nodays
    {
        /// <summary>
        /// Grey background for the per-tag summary rows.
        /// </summary>
        public SolidColorBrush scb = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C0C0C0"));
        /// <summary>
        /// Blue text colour for the total row.
        /// </summary>
        public SolidColorBrush scbTotal = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0000FF"));

        public void Select(object ob, ClassMsg cmRecv)
        {
            PageNodays p = ob as PageNodays;
            int count = 0, days = 0;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;//查询结果

            // Keeps row group 0 and replaces the body that an earlier call added at index 1.
            if (p.table.RowGroups.Count > 1)
                p.table.RowGroups.RemoveAt(1);
            TableRowGroup trg = new TableRowGroup();
            p.table.RowGroups.Add(trg);

            #region display row
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                TableRow tr = new TableRow();
                // Column 0 is left out of the detail rows, and only columns 1 onward are shown.
                for (int j = 1; j < dt.Columns.Count; j++)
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

            // Groups rows by tag and sums pigCount and days per group. The average is days over
            // pigCount with two decimals, or "0" when the count is 0. For example, rows (A, 3, 90)
            // and (A, 2, 60) give A, 5, 150, "30.00".
            var selectpigId = from c in dt.AsEnumerable()
                              group c by c.Field<string>("tag") into b
                              select new
                              {
                                  name = b.ElementAt(0).Field<string>("tag"),
                                  pigCount = b.Sum(t => t.Field<int>("pigCount")),
                                  days = b.Sum(t => t.Field<int>("days")),
                                  avg_days = b.Sum(t => t.Field<int>("pigCount")) == 0 ? "0" : ((double)b.Sum(t => t.Field<int>("days")) / (double)b.Sum(t => t.Field<int>("pigCount"))).ToString("0.00")
                              };

            // The query is deferred, so each Count() and ElementAt() reruns the grouping. Here the
            // group sums are added up: groups 5/150 and 3/60 give count 8 and days 210.
            for (int i = 0; i < selectpigId.Count(); i++)
            {
                count = count + selectpigId.ElementAt(i).pigCount;
                days = days + selectpigId.ElementAt(i).days;
            }
            TableRow tr_2nd = new TableRow();
            TableCell tc_2nd_title = new TableCell();
            Paragraph p_2nd_title = new Paragraph();
            p_2nd_title.Foreground = scbTotal;
            TextRange tr_2nd_title = new TextRange(p_2nd_title.ContentStart, p_2nd_title.ContentEnd);
            tr_2nd_title.Text = "合计";
            tc_2nd_title.Blocks.Add(p_2nd_title);
            tr_2nd.Cells.Add(tc_2nd_title);

            TableCell tc_2nd_1 = new TableCell();
            Paragraph p_2nd_1 = new Paragraph();
            p_2nd_1.Foreground = scbTotal;
            TextRange tr_2nd_1 = new TextRange(p_2nd_1.ContentStart, p_2nd_1.ContentEnd);
            tr_2nd_1.Text = count.ToString();
            tc_2nd_1.Blocks.Add(p_2nd_1);
            tr_2nd.Cells.Add(tc_2nd_1);

            TableCell tc_2nd_1_days = new TableCell();
            Paragraph p_2nd_1_days = new Paragraph();
            p_2nd_1_days.Foreground = scbTotal;
            TextRange tr_2nd_1_days = new TextRange(p_2nd_1_days.ContentStart, p_2nd_1_days.ContentEnd);
            tr_2nd_1_days.Text = days.ToString();
            tc_2nd_1_days.Blocks.Add(p_2nd_1_days);
            tr_2nd.Cells.Add(tc_2nd_1_days);


            TableCell tc_2nd_1_avg = new TableCell();
            Paragraph p_2nd_1_avg = new Paragraph();
            p_2nd_1_avg.Foreground = scbTotal;
            TextRange tr_2nd_1_avg = new TextRange(p_2nd_1_avg.ContentStart, p_2nd_1_avg.ContentEnd);
            // Uses the same zero guard as the per-group average. 210 days over 8 shows "26.25",
            // and an empty result shows 0, 0 and "0".
            tr_2nd_1_avg.Text = count == 0 ? "0" : ((double)days / (double)count).ToString("0.00");
            tc_2nd_1_avg.Blocks.Add(p_2nd_1_avg);
            tr_2nd.Cells.Add(tc_2nd_1_avg);

            // The total row is added even when the result has no rows.
            trg.Rows.Add(tr_2nd);
            #endregion

            #region write blank row
            // An empty row spanning the four summary columns separates the total row from the
            // per-tag rows.
            TableRow tr_blankRow = new TableRow();
            TableCell tc_blankRow = new TableCell();
            tc_blankRow.ColumnSpan = 4;
            tr_blankRow.Cells.Add(tc_blankRow);
            trg.Rows.Add(tr_blankRow);
           
            #endregion

            #region display sum
            for (int i = 0; i < selectpigId.Count(); i++)
            {
                TableRow tr_3rd = new TableRow();
                // Each tag gets four cells in the order name, pig count, days, average, matching
                // the total row layout.
                for (int j = 0; j < 4; j++)
                {
                    string data = "";
                    switch (j)
                    {
                        case 0: data = selectpigId.ElementAt(i).name; break;
                        case 1: data = selectpigId.ElementAt(i).pigCount.ToString(); break;
                        case 2: data = selectpigId.ElementAt(i).days.ToString(); break;
                        case 3: data = selectpigId.ElementAt(i).avg_days; break;
                    }
                    TableCell tc_3rd = new TableCell();
                    Paragraph p_3rd = new Paragraph();
                    p_3rd.Background = scb;
                    TextRange tr_3rd_ = new TextRange(p_3rd.ContentStart, p_3rd.ContentEnd);
                    tr_3rd_.Text = data;
                    tc_3rd.Blocks.Add(p_3rd);
                    tr_3rd.Cells.Add(tc_3rd);
                }
                trg.Rows.Add(tr_3rd);
            }
            #endregion

        }
    }
}
