/*
 * Builds a per-room livestock table under the page table's fixed header. Select drops the previous
 * data row group, sorts the rows by yard type, and sums six count columns. It then adds one table
 * row per data row, merging equal adjacent values in the first shown column with RowSpan, and
 * inserts a coloured totals row at the top. Room numbers and yard type codes are turned into names
 * through Method helpers before display.
 */
using System.Collections.Generic;
using midaVo.Pages.PagesClient.LiveStoreAnalysis;
using System.Data;
using System.Windows.Documents;
using midaVo.Method;
using DataModule;
using System.Windows.Media;

namespace midaVo.Control.Client.LiveStoreAnalysis
{
    public class C_daysLivestockOfRoomNumber
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageDaysLivestockOfRoomNumber page = ob as PageDaysLivestockOfRoomNumber;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            if (dt.Rows.Count == 0)
            {
                App.PageMessageBox("没有任何数据！", "");
                return;
            }
            else
            {
                // Row group 0 is the header. Any group after it holds the previous query's rows
                // and is removed, so results don't stack.
                if (page.table.RowGroups.Count > 1)
                {
                    page.table.RowGroups.RemoveAt(1);
                }

                // typeSort fixes the display order gz, ph, cz, hb (1 to 4). Other yard types get
                // no value. The view is sorted, copied into a new table in that order, and the
                // helper column is dropped.
                dt.Columns.Add("typeSort", typeof(int));
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["yardType"].ToString() == "gz")
                    {
                        dt.Rows[i]["typeSort"] = 1;
                    }
                    else if (dt.Rows[i]["yardType"].ToString() == "ph")
                    {
                        dt.Rows[i]["typeSort"] = 2;
                    }
                    else if (dt.Rows[i]["yardType"].ToString() == "cz")
                    {
                        dt.Rows[i]["typeSort"] = 3;
                    }
                    else if (dt.Rows[i]["yardType"].ToString() == "hb")
                    {
                        dt.Rows[i]["typeSort"] = 4;
                    }
                }

                dt.DefaultView.Sort = "typeSort asc";
                dt = dt.DefaultView.ToTable();
                dt.Columns.Remove("typeSort");

                // Six totals for data columns 3 to 8, in order. Each value must parse as an int.
                int[] sumARY = new int[2 * 3];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sumARY[0] += int.Parse(dt.Rows[i][3].ToString());
                    sumARY[1] += int.Parse(dt.Rows[i][4].ToString());
                    sumARY[2] += int.Parse(dt.Rows[i][5].ToString());
                    sumARY[3] += int.Parse(dt.Rows[i][6].ToString());
                    sumARY[4] += int.Parse(dt.Rows[i][7].ToString());
                    sumARY[5] += int.Parse(dt.Rows[i][8].ToString());
                }

                TableRowGroup trgdt = new TableRowGroup();
                page.table.RowGroups.Add(trgdt);
                int addFromNumber = -1;
                // Every data row becomes one table row. Cell j shows data column j + 1, so data
                // column 0 is never shown.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    dr["roomNumber"] = Method.Method.getYardNameFromRoomNumber(dr["roomNumber"].ToString());
                    dr["yardType"] = Method.Method.getNameFromCode(dr["yardType"].ToString(), "栋舍类型");
                    TableRow newTR = new TableRow();
                    for (int j = 0; j < page.table.RowGroups[0].Rows[0].Cells.Count; j++)
                    {
                        // Equal values in the first shown column are merged. The run's start row
                        // is recorded in addFromNumber, its first cell's RowSpan grows by one, and
                        // the current row gets no first cell. For example, three rows with the
                        // same value give the first row a RowSpan of 3.
                        if (j == 0 && i > 0)
                        {
                            if (dr[j + 1].ToString() == dt.Rows[i - 1][j + 1].ToString())
                            {
                                if (addFromNumber == -1)
                                {
                                    addFromNumber = i - 1;
                                }

                                // trgdt holds one row per data row so far, so addFromNumber
                                // indexes trgdt.Rows directly. The totals row is inserted only
                                // after this loop.
                                trgdt.Rows[addFromNumber].Cells[0].RowSpan += 1;
                                continue;
                            }
                            addFromNumber = -1;
                        }
                        TableCell cell = new TableCell();
                        Paragraph pp = new Paragraph();
                        TextRange textRange = new TextRange(pp.ContentStart, pp.ContentEnd);
                        textRange.Text = dr[j + 1].ToString();
                        cell.Blocks.Add(pp);
                        newTR.Cells.Add(cell);
                    }
                    trgdt.Rows.Add(newTR);
                }

                // The totals row starts with a cell labelled "全部汇总" that spans two columns. The
                // loop then skips column 1, and column i shows sumARY[i - 2], so column 2 shows
                // the total of data column 3.
                TableRow tr100 = new TableRow();
                for (int i = 0; i < page.table.Columns.Count; i++)
                {
                    TableCell tc100 = new TableCell();
                    if (i == 0)
                    {
                        tc100.ColumnSpan = 2;
                    }
                    Paragraph pp100 = new Paragraph();
                    pp100.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                    pp100.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB6C1"));
                    TextRange textRange100 = new TextRange(pp100.ContentStart, pp100.ContentEnd);
                    textRange100.Text = (i == 0) ? "全部汇总" : sumARY[i - 2].ToString();
                    tc100.Blocks.Add(pp100);
                    tr100.Cells.Add(tc100);
                    if (i == 0)
                    {
                        i++;
                    }
                }
                // Inserted at index 0, so the totals appear above the per-room rows, directly
                // under the header.
                trgdt.Rows.Insert(0, tr100);

                CtrlsOper co = new CtrlsOper();
                co.setCellVerticalCenter(page.table);
            }

        }
    }
}
