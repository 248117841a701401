/*
 * Turns the server's daily outflow rows into a grouped FlowDocument table on
 * PageDaysLivestockOfGoodPig. Select sorts the DataTable by yard type, swaps codes for display
 * names and writes one TableRow per data row. It then walks the rows to insert a red 汇总 subtotal
 * row after each run of rows that share the same first-cell text, plus one after the last run.
 * After that it merges the first column of each run with RowSpan and puts a 全部汇总 grand total row
 * at the top. Row group 0 is kept, and its first row sets the column count; the group at index 1
 * is removed and rebuilt on each call.
 */
using System;
using DataModule;
using System.Data;
using System.Windows;
using midaVo.Method;
using midaVo.Pages.PagesClient.LiveStoreAnalysis;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Point = System.Windows.Point;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Linq;
using System.Windows.Controls;

namespace midaVo.Control.Client.LiveStoreAnalysis
{
    /// <summary>
    /// 日出栏统计状态
    /// 业务处理
    /// 2019-12-04
    /// </summary>
    public class C_daysLivestockOfGoodPig
    {
        #region 查询方法
        /// <summary>
        /// 查询方法
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            //页
            PageDaysLivestockOfGoodPig page = ob as PageDaysLivestockOfGoodPig;

            // With nothing in aryList, the page only shows msgRlt and stays unchanged.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }
            
            DataTable dt = cmRecv.aryList[0] as DataTable;

            // A table with no rows also stops here, before the previous result is removed, so the
            // old rows stay on screen.
            if (dt.Rows.Count == 0)
            {
                App.PageMessageBox("没有任何数据！");
                return;
            }

            // Drops the previous result, held in the group at index 1, so repeated queries don't
            // stack up; group 0 stays.
            if (page.table.RowGroups.Count > 1)
            {
                page.table.RowGroups.RemoveAt(1);
            }

            // Temporary sort key: cz gets 1, by gets 2 and yf gets 3, and rows with any other
            // yardType keep a null key. The sort reads the raw codes, so it must run before the
            // codes are replaced by names below.
            dt.Columns.Add("typeSort", typeof(int));

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["yardType"].ToString() == "cz")
                {
                    dt.Rows[i]["typeSort"] = 1;
                }
                else if (dt.Rows[i]["yardType"].ToString() == "by")
                {
                    dt.Rows[i]["typeSort"] = 2;
                }
                else if (dt.Rows[i]["yardType"].ToString() == "yf")
                {
                    dt.Rows[i]["typeSort"] = 3;
                }
            }

            dt.DefaultView.Sort = "typeSort asc";
            // ToTable builds a new table in the view's order, so dt now refers to the sorted copy
            // and the helper column is dropped from that copy.
            dt = dt.DefaultView.ToTable();
            dt.Columns.Remove("typeSort");

            // Grand totals of source columns 4 to 7 are taken before any subtotal rows exist, and
            // they feed table columns 3 to 6 of the top row. Each value must be integer text,
            // because int.Parse throws otherwise.
            int[] arrAllCount = new int[4];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                arrAllCount[0] += int.Parse(dt.Rows[i][4].ToString());
                arrAllCount[1] += int.Parse(dt.Rows[i][5].ToString());
                arrAllCount[2] += int.Parse(dt.Rows[i][6].ToString());
                arrAllCount[3] += int.Parse(dt.Rows[i][7].ToString());
            }

            TableRowGroup trg = new TableRowGroup();
            page.table.RowGroups.Add(trg);

            //添加数据
            for (int q = 0; q < dt.Rows.Count; q++)
            {
                DataRow dr = dt.Rows[q];

                // Codes are replaced in place only after the sort and the totals have used them.
                dr["roomNumber"] = Method.Method.getYardNameFromRoomNumber(dr["roomNumber"].ToString());
                dr["yardType"] = Method.Method.getNameFromCode(dr["yardType"].ToString(), "栋舍类型");

                TableRow tr = new TableRow();
                // The header row's cell count sets how many cells each row gets. Cell i shows
                // source column i+1, so source column 0 is never shown and table column k matches
                // source column k+1.
                for (int i = 0; i < page.table.RowGroups[0].Rows[0].Cells.Count; i++)
                {
                    TableCell tc = new TableCell();
                    Paragraph p = new Paragraph();
                    TextRange textRange = new TextRange(p.ContentStart, p.ContentEnd);
                    textRange.Text = dr[i + 1].ToString();
                    tc.Blocks.Add(p);
                    tr.Cells.Add(tc);
                }
                trg.Rows.Add(tr);
            }

            int summaryRowIndex = -1;

            // Subtotal pass: a row whose first cell differs from the row above starts a new group,
            // and a subtotal row is inserted in front of it. For example, first cells A, A, B
            // become A, A, 汇总, B here, and the pass after this loop appends another 汇总 after B.
            for (int i = 1; i < trg.Rows.Count; i++)
            {
                Paragraph preAreaP = trg.Rows[i - 1].Cells[0].Blocks.ElementAt(0) as Paragraph;
                Run preAreaR = preAreaP.Inlines.ElementAt(0) as Run;

                Paragraph curAreaP = trg.Rows[i].Cells[0].Blocks.ElementAt(0) as Paragraph;
                Run curAreaR = curAreaP.Inlines.ElementAt(0) as Run;

                if (curAreaR.Text != preAreaR.Text)
                {
                    TableRow tr = new TableRow();

                    for (int j = 0; j < trg.Rows[i].Cells.Count; j++)
                    {
                        TableCell tc = new TableCell();
                        Paragraph p = new Paragraph();
                        p.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                        p.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB6C1"));
                        TextRange textRange = new TextRange(p.ContentStart, p.ContentEnd);

                        // Column 1 carries the 汇总 label, which the merge pass looks for later.
                        // Column 0 gets no text, and columns 3 to 6 get sums.
                        if (j == 1)
                        {
                            textRange.Text = "汇总";
                        }
                        else if (j == 3 || j == 4 || j == 5 || j == 6)
                        {
                            decimal sum = 0M;

                            // Sums upward from the row just above the insert point while the first
                            // cell still matches the group. Reaching an earlier subtotal row,
                            // whose empty first cell has no Run, throws and ends the scan. A value
                            // cell with no text or with non-numeric text is skipped.
                            for (int q = i - 1; q >= 0; q--)
                            {
                                try
                                {
                                    Paragraph areaTempP = trg.Rows[q].Cells[0].Blocks.ElementAt(0) as Paragraph;
                                    Run areaTempR = areaTempP.Inlines.ElementAt(0) as Run;

                                    if (areaTempR.Text != preAreaR.Text)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                                try
                                {
                                    Paragraph levelTempP = trg.Rows[q].Cells[j].Blocks.ElementAt(0) as Paragraph;
                                    Run levelTempR = levelTempP.Inlines.ElementAt(0) as Run;

                                    try
                                    {
                                        sum += decimal.Parse(levelTempR.Text);
                                    }
                                    catch (Exception ex) {
                                    }
                                }
                                catch (Exception ex)
                                {
                                }

                            }

                            textRange.Text = sum.ToString();
                        }

                        tc.Blocks.Add(p);
                        tr.Cells.Add(tc);
                    }

                    // Inserting at i pushes the current row to i+1. The extra step plus the loop's
                    // own step moves on to the row after it, so the next comparison is again
                    // between two data rows.
                    trg.Rows.Insert(i, tr);

                    // Keeps the latest subtotal position so the final-group pass knows where to
                    // stop.
                    summaryRowIndex = i;

                    i += 1;
                }
            }

            // Subtotals are only ever inserted in front of a row, so the last row here is a data
            // row and the final group still lacks its subtotal.
            Paragraph lastAreaP = trg.Rows[trg.Rows.Count - 1].Cells[0].Blocks.ElementAt(0) as Paragraph;
            Run lastAreaR = lastAreaP.Inlines.ElementAt(0) as Run;

            if (lastAreaR.Text != "汇总")
            {
                TableRow tr = new TableRow();

                for (int j = 0; j < trg.Rows[0].Cells.Count; j++)
                {
                    TableCell tc = new TableCell();
                    Paragraph p = new Paragraph();
                    p.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                    p.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB6C1"));
                    TextRange textRange = new TextRange(p.ContentStart, p.ContentEnd);

                    if (j == 1)
                    {
                        textRange.Text = "汇总";
                    }
                    else if (j == 3 || j == 4 || j == 5 || j == 6)
                    {
                        decimal sum = 0M;

                        // Sums from the bottom up to, but not including, the last inserted
                        // subtotal. When summaryRowIndex is still -1 (a single group), the sum
                        // covers every row. All later inserts landed below that index, so it still
                        // points at the subtotal row.
                        for (int q = trg.Rows.Count - 1; q >= 0; q--)
                        {
                            if (q == summaryRowIndex)
                            {
                                break;
                            }

                            try
                            {
                                Paragraph levelTempP = trg.Rows[q].Cells[j].Blocks.ElementAt(0) as Paragraph;
                                Run levelTempR = levelTempP.Inlines.ElementAt(0) as Run;

                                try
                                {
                                    sum += decimal.Parse(levelTempR.Text);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        textRange.Text = sum.ToString();
                    }

                    tc.Blocks.Add(p);
                    tr.Cells.Add(tc);
                }

                trg.Rows.Insert(trg.Rows.Count, tr);
            }

            // Merge pass: tempRowIndex is the first row of the current group, and tempCount counts
            // the group's other data rows, whose first cells are removed.
            int tempRowIndex = 0;
            int tempCount = 0;

            for (int i = 0; i < trg.Rows.Count; i++)
            {
                Paragraph curAreaP = trg.Rows[i].Cells[1].Blocks.ElementAt(0) as Paragraph;
                Run curAreaR = curAreaP.Inlines.ElementAt(0) as Run;

                if (curAreaR.Text == "汇总")
                {
                    // The group's first cell spans its own row, the tempCount rows below it and
                    // the subtotal row. For example, A, A, 汇总 gives tempCount 1 and RowSpan 3, and
                    // a one-row group gives RowSpan 2.
                    trg.Rows[tempRowIndex].Cells[0].RowSpan = tempCount + 2;
                    tempRowIndex = i + 1;
                    tempCount = 0;

                    // Removing cell 0 from the subtotal and the following rows makes their
                    // remaining cells line up beside the spanning cell.
                    trg.Rows[i].Cells.RemoveAt(0);
                }
                else
                {
                    if (i != tempRowIndex)
                    {
                        trg.Rows[i].Cells.RemoveAt(0);
                        tempCount += 1;
                    }
                }
            }

            //添加全部汇总数据
            TableRow jiangTr = new TableRow();
            // The grand total row is built last. Cell 0 spans two columns, and the index then
            // skips column 1, so the row has one cell fewer than the column count. Columns 3 to 6
            // take arrAllCount[0] to [3], and column 2 stays empty.
            for (int i = 0; i < page.table.Columns.Count; i++)
            {
                TableCell tc = new TableCell();

                if (i == 0)
                {
                    tc.ColumnSpan = 2;
                }

                Paragraph p = new Paragraph();
                p.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                p.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB6C1"));

                TextRange textRange = new TextRange(p.ContentStart, p.ContentEnd);

                if (i == 0)
                {
                    textRange.Text = "全部汇总";
                }
                else if (i == 3)
                {
                    textRange.Text = arrAllCount[0].ToString();
                }
                else if (i == 4)
                {
                    textRange.Text = arrAllCount[1].ToString();
                }
                else if (i == 5)
                {
                    textRange.Text = arrAllCount[2].ToString();
                }
                else if (i == 6)
                {
                    textRange.Text = arrAllCount[3].ToString();
                }

                tc.Blocks.Add(p);
                jiangTr.Cells.Add(tc);

                if (i == 0)
                {
                    i += 1;
                }
            }

            // Index 0 of the result group places the grand total directly under the kept header
            // group.
            trg.Rows.Insert(0, jiangTr);

            new CtrlsOper().setCellVerticalCenter(page.table);
        }
        #endregion
    }
}
