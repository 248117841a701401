/*
 * Builds a mating-week grid from rows carrying matingWeekX, matingWeekY, cycleX, cycleY and
 * matingCount. Header columns come from the matingWeekX sequence and are labelled from cycleX, and
 * there is one body row for each matingWeekY, labelled from cycleY. Counts are placed at row
 * matingWeekY, cell matingWeekX+1. A rate is then written into the first empty cell after each
 * row's values. Finally the header row and first column are handed to fdScroll.setTitle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModule;
using System.Windows.Documents;
using System.Data;
namespace midaVo.Control.Client.DataAnalysis.Mating
{
    public class C_matingParturitionTrapezoid
    {
        public void Select(object ob, ClassMsg cmRecv) {
            Pages.PagesClient.DataAnalysis.Mating.PageMatingParturitionTrapezoid page = ob as Pages.PagesClient.DataAnalysis.Mating.PageMatingParturitionTrapezoid;
            if (cmRecv.aryList.Count == 0) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            if (dt.Rows.Count == 0) {
                App.PageMessageBox("没有任何数据可查看！", "");
                return;
            }
            page.fdScroll.fdsvMain.Visibility = System.Windows.Visibility.Visible;
            TableRowGroup trg0 = page.table.RowGroups[0];
            TableRowGroup trg = page.table.RowGroups[1];
            // All body rows and every column except the first are removed, so only the label
            // column and its header cell survive between queries.
            trg.Rows.Clear();
            for (int i = page.table.Columns.Count - 1; i > 0; i--) {
                trg0.Rows[0].Cells.RemoveAt(i);
                page.table.Columns.RemoveAt(i);
            }
            page.fd.PageWidth = 400;
            // A column is added for row 0 and for each row whose matingWeekX follows the previous
            // one by exactly 1. After a break, rows are skipped until one has matingWeekX one past
            // the last value in the run. For example, 0,1,2,0,1,2,3 yields columns for the first
            // 0,1,2 and then for 3.
            int matingWeekX = -1;
            for (int i = 0; i < dt.Rows.Count; i++) {
                TableColumn column = new TableColumn();
                TableCell cell = null;
                if (i == 0) {
                    page.table.Columns.Add(column);
                    cell = new TableCell();
                    trg0.Rows[0].Cells.Add(cell);
                } else {
                    if (matingWeekX == -1) {
                        if ((int.Parse(dt.Rows[i]["matingWeekX"].ToString()) - int.Parse(dt.Rows[i - 1]["matingWeekX"].ToString())) == 1) {
                            page.table.Columns.Add(column);
                            cell = new TableCell();
                            trg0.Rows[0].Cells.Add(cell);
                        } else {
                            matingWeekX = int.Parse(dt.Rows[i - 1]["matingWeekX"].ToString());
                            continue;
                        }
                    } else {
                        if ((int.Parse(dt.Rows[i]["matingWeekX"].ToString()) - matingWeekX) == 1) {
                            matingWeekX = -1;
                            page.table.Columns.Add(column);
                            cell = new TableCell();
                            trg0.Rows[0].Cells.Add(cell);
                        } else {
                            continue;
                        }
                    }
                }
                column.Width = new System.Windows.GridLength(50);
                Paragraph para = new Paragraph();
                TextRange range = new TextRange(para.ContentStart, para.ContentEnd);
                // cycleX is split on '到', and the first five characters of each half are dropped
                // before the halves are rejoined. The value must contain the separator, or strs[1]
                // is out of range.
                string [] strs = dt.Rows[i]["cycleX"].ToString().Split('到');
                range.Text = strs[0].Substring(5) + "到" + strs[1].Substring(5);
                cell.Blocks.Add(para);
                page.fd.PageWidth += column.Width.Value;
            }
            //1.获取行数
            int matingWeekY = int.Parse(dt.Rows[dt.Rows.Count - 1]["matingWeekY"].ToString()) + 1;
            //1.创建行，并添加首行数据
            for (int i = 0; i < matingWeekY; i++) {
                // Each body row starts as one empty paragraph per column. Step 2 fills these by
                // position, and step 3 writes its rate into them.
                TableRow tr = new TableRow();
                trg.Rows.Add(tr);
                for (int j = 0; j < page.table.Columns.Count; j++) {
                    TableCell tc = new TableCell();
                    tr.Cells.Add(tc);
                    Paragraph para = new Paragraph();
                    if (j == 0) {
                        // The label is cycleY from the first data row with this matingWeekY.
                        // Field<int> needs that column typed as int, and a week with no row makes
                        // [0] throw.
                        string str = dt.AsEnumerable().Where(v => (int)v.Field<int>("matingWeekY") == i).Select(v => (string)v.Field<string>("cycleY")).ToList()[0];
                        TextRange range = new TextRange(para.ContentStart, para.ContentEnd);
                        string[] strs = str.Split('到');
                        range.Text = strs[0].Substring(5) + "到" + strs[1].Substring(5);
                    }
                    // Rows alternate between the single and double backgrounds, starting with
                    // single at row 0.
                    if (i % 2 == 0) {
                        tc.Background = App.scbFlowTableSingleBackGround;
                    } else {
                        tc.Background = App.scbFlowTableDoubleBackGround;
                    }
                    tc.Blocks.Add(para);
                }
             
            }
            //2，追加数据
            for (int i = 0; i < dt.Rows.Count; i++) {
                // Counts go to row matingWeekY, cell matingWeekX+1, because cell 0 holds the
                // label. For example, y 1 and x 2 fill row 1, cell 3.
                int y = int.Parse(dt.Rows[i]["matingWeekY"].ToString());
                int x = int.Parse(dt.Rows[i]["matingWeekX"].ToString()) + 1;
                Paragraph para = trg.Rows[y].Cells[x].Blocks.ElementAt(0) as Paragraph;
                TextRange range = new TextRange(para.ContentStart, para.ContentEnd);
                range.Text = dt.Rows[i]["matingCount"].ToString();
                para.Margin = new System.Windows.Thickness(0, 20, 0, 0);
            }
            //3.填充分娩率
            for (int i = 0; i < trg.Rows.Count; i++) {
                // Scanning from cell 1, the first non-empty cell supplies matingCount. Each later
                // non-empty cell overwrites parturitionCount, so it ends up as the last value
                // before the first empty cell. The rate is written into that empty cell. A row
                // with no empty cell after its values gets no rate.
                int matingCount = 0;
                int parturitionCount = 0;
                bool flag = false;
                for (int j = 1; j < page.table.Columns.Count; j++) {
                    Paragraph para = trg.Rows[i].Cells[j].Blocks.ElementAt(0) as Paragraph;
                    if (para.Inlines.Count != 0) {
                        Run run = para.Inlines.ElementAt(0) as Run;
                        if (!flag) {
                            flag = true;
                            matingCount = int.Parse(run.Text);
                        } else {
                            parturitionCount = int.Parse(run.Text);
                        }
                    } else {
                        if (flag) {
                          
                            TextRange range = new TextRange(para.ContentStart, para.ContentEnd);
                            // The rate is rounded to two places. For example, a first value of 3
                            // and a last value of 2 give "66.67%". A first value of 0 leaves the
                            // cell blank.
                            range.Text = matingCount == 0 ? "" : Convert.ToString(Decimal.Round(((decimal)parturitionCount / (decimal)matingCount)*100, 2))+"%";
                            para.Margin = new System.Windows.Thickness(0, 20, 0, 0);
                            break;
                        }
                    }
                }
            }
            //4.添加行，列固定功能
            page.fdScroll.setTitle(new List<TableRow>() {
                trg0.Rows[0]
            }, new List<TableColumn>() { 
                page.table.Columns[0]
            });

        }
    }
}
