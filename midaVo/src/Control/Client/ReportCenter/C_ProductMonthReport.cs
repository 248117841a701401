/*
 * Builds the monthly production report table from a DataTable and inserts a subtotal row after
 * each run of neighbouring rows that share the same key. Select first renders one 50-cell table
 * row per data row and stores the key from data column 3 in the first cell's Tag. It then walks
 * the rendered rows, sums their cell values per column in lstDecimal, and inserts a red-on-yellow
 * subtotal row when a run of two or more rows ends. addRowValues seeds the sums from a single row.
 * Rows with the same key that are not adjacent form separate runs and get separate subtotals.
 */
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows;
using midaVo.Method;
using System.Windows.Media;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_ProductMonthReport
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageProductMonthReport page = ob as PageProductMonthReport;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;
            
            // Row group 0 is the header. The data group added by an earlier call is removed, so
            // the table is rebuilt instead of growing.
            if (page.table.RowGroups.Count > 1)
            {
                page.table.RowGroups.RemoveAt(1);
            }
            TableRowGroup rowGroup = new TableRowGroup();
            page.table.RowGroups.Add(rowGroup);
            // Every row gets exactly 50 cells. Cell 0 shows data column 2, and cells 1 to 49 show
            // data columns 4 to 52, so the table needs at least 53 columns. Column 3 is never
            // shown and only serves as the grouping key.
            int iColCount = 50;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
    		// The room number and yard type are replaced with display names in the DataTable
    		// itself, before the cells read them.
    		dr["roomNumber"] = Method.Method.getYardNameFromRoomNumber(dr["roomNumber"].ToString());
    		dr["yardType"] = Method.Method.getNameFromCode(dr["yardType"].ToString(),"栋舍类型");
                
                TableRow tr = new TableRow();
                for (int j = 0; j < iColCount; j++)
                {
                    TableCell tc = new TableCell();
                    Paragraph paragraph = new Paragraph();
                    
                    if (j == 12)
                    {
                        paragraph.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                    }
                    if (j == 47 || j == 48)
                    {
                        tc.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF00"));
                    }
    		     if (j == 0)
                    {
                        // The second pass compares this Tag between neighbouring rows. Subtotal
                        // rows are created without a Tag, and the pass uses that to recognise
                        // them.
                        tc.Tag = dr[3].ToString();
                    }
                    paragraph.FontSize = 12;
            
                    TextRange rb = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                                    
                    if (j == 0)
                    {
                        rb.Text = dr[j + 2].ToString();
                    }
                    else
                    {
                        rb.Text = dr[j + 3].ToString();
                    }
                    tc.Blocks.Add(paragraph);
                    tr.Cells.Add(tc);
                }
                rowGroup.Rows.Add(tr);
            }

            // flagTotalBatchNo is true while the current row continues a run of equal keys, and
            // flagBatchNo is true while that run can still go on. lstDecimal holds the running
            // column sums of the current run, one entry per cell.
            bool flagTotalBatchNo = false;
            bool flagBatchNo = false;
            List<decimal> lstDecimal = new List<decimal>();
            for (int i = 0; i < rowGroup.Rows.Count; i++)
            {
                TableRow newRow = new TableRow();
                bool flagNewTotalRow = false;
                for (int j = 0; j < rowGroup.Rows[i].Cells.Count; j++)
                {
                    if (j == 0)
                    {
                        if (i > 0)
                        {
                            // tcCurr is the previous row's first cell and tcLast is the current
                            // row's, so a match means the current row extends the run above it.
                            TableCell tcCurr = rowGroup.Rows[i - 1].Cells[j];
                            TableCell tcLast = rowGroup.Rows[i].Cells[j];
                            if (tcLast.Tag != null && tcCurr.Tag != null && tcLast.Tag.ToString() == tcCurr.Tag.ToString())
                            {
                                flagTotalBatchNo = true;
                                flagBatchNo = true;
                                // A run that reaches the last row is closed here, because no later
                                // row can end it.
                                if (i == rowGroup.Rows.Count - 1)
                                {
                                    flagBatchNo = false;
                                    flagNewTotalRow = true;
                                }
                            }
                            else if (tcCurr.Tag == null)
                            {
                                // The previous row is a subtotal that was just inserted and
                                // lstDecimal was cleared, so this row starts the sums of the next
                                // run.
                                addRowValues(rowGroup.Rows[i], lstDecimal);
                            }
                            else
                            {
                                flagBatchNo = false;
                                if (flagTotalBatchNo)
                                {
                                    // A run of two or more rows ended at the previous row. The
                                    // current row is not added yet; it starts the next sums once
                                    // the subtotal has been inserted before it.
                                    flagNewTotalRow = true;
                                }
                                else
                                {
                                    // A single-row run gets no subtotal; the sums restart from the current row.
                                    lstDecimal.Clear();
                                    addRowValues(rowGroup.Rows[i], lstDecimal);
                                }
                                flagTotalBatchNo = false;
                            }
                        }
                        else if (i == 0)
                        {
                            // Row 0 seeds the sums.
                            addRowValues(rowGroup.Rows[i], lstDecimal);
                        }
                    }

                    // Only rows that continue a run are added, cell by cell. A cell whose text
                    // does not parse as a number leaves its sum unchanged, so cell 0 and any text
                    // cells keep the value that addRowValues gave them.
                    if (flagTotalBatchNo)
                    {
                        try
                        {
                            Paragraph p = rowGroup.Rows[i].Cells[j].Blocks.ElementAt(0) as Paragraph;
                            Run r = p.Inlines.ElementAt(0) as Run;
                            try
                            {
                                lstDecimal[j] = lstDecimal[j] + decimal.Parse(r.Text);
                            }
                            catch (Exception eee)
                            {
                            }
                        }
                        catch (Exception ee)
                        {
                        }
                    }

                    //开始新的批次统计
                    if (flagNewTotalRow)
                    {
                        TableCell tc = new TableCell();
                        Paragraph paragraph = new Paragraph();
                        tc.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                        tc.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFF00"));
                        TextRange rb = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                        // Cells 8 and 9 of the subtotal are ratios recomputed from the sums rather
                        // than sums. For example, with 3 in cell 5, 25 in cell 6 and 22 in cell 7,
                        // cell 8 becomes 8.33 and cell 9 becomes 7.33. A zero in cell 5 makes the
                        // division throw, and the catch sets the ratio to 0.
                        try
                        {
                            //窝均产仔
                            lstDecimal[8] = decimal.Round(lstDecimal[6] / lstDecimal[5], 2);
                        }
                        catch (Exception eee)
                        {
                            lstDecimal[8] = decimal.Zero;
                        }
                        try
                        {
                            //活产均仔
                            lstDecimal[9] = decimal.Round(lstDecimal[7] / lstDecimal[5], 2);
                        }
                        catch (Exception eee)
                        {
                            lstDecimal[9] = decimal.Zero;
                        }
                        if (j == 0)
                        {                            
                           // The subtotal is labelled with the key of the row just above it, which
                           // is the last row of the run.
                           rb.Text = rowGroup.Rows[i - 1].Cells[0].Tag.ToString()+"合计";
                        }
                        else
                        {
                            rb.Text = lstDecimal[j].ToString();
                        }
                        tc.Blocks.Add(paragraph);
                        newRow.Cells.Add(tc);
                    }
                }
                
                //最后一行数据,行数大于1时,进入插入环节
                if (flagNewTotalRow == true & flagBatchNo == false)
                {
                    //如果是最后一行数据,判断当前最后的批次是否结束统计,如果结束,则补充最后一行数据
                    if (i == rowGroup.Rows.Count - 1 && flagTotalBatchNo)
                    {
                        // When the run reaches the last row the subtotal goes after it and the pass stops.
                        rowGroup.Rows.Insert(rowGroup.Rows.Count, newRow);
                        // Stopping here keeps the appended subtotal from being compared and read
                        // as if it were a data row.
                        break;
                    }
                    // Inserting at i puts the subtotal after the run and before the current row,
                    // which moves to i+1. The next iteration therefore compares that row with the
                    // subtotal, and the subtotal's null Tag restarts the sums.
                    rowGroup.Rows.Insert(i, newRow);
                    lstDecimal.Clear();
                    flagTotalBatchNo = false;
                }
            }

            setHeadVerticalCenter(page.table);
        }

        /// <summary>
        /// Appends one value per cell of the row to lstDecimal. A cell whose first inline is not a
        /// Run holding a number gives 0.
        /// </summary>
        private void addRowValues(TableRow row, List<decimal> lstDecimal)
        {
            foreach (TableCell cell in row.Cells)
            {
                try
                {
                    Paragraph p = cell.Blocks.ElementAt(0) as Paragraph;
                    Run r = p.Inlines.ElementAt(0) as Run;
                    lstDecimal.Add(decimal.Parse(r.Text));
                }
                catch (Exception)
                {
                    lstDecimal.Add(decimal.Zero);
                }
            }
        }

        /// <summary>
        /// Gives each header cell that spans more than one row a top padding of 22, which moves its
        /// text down within the taller cell. Cells that span a single row are left unchanged.
        /// </summary>
        public void setHeadVerticalCenter(Table table)
        {
            for (int i = 0; i < table.RowGroups[0].Rows.Count; i++)
            {
                for (int j = 0; j < table.RowGroups[0].Rows[i].Cells.Count; j++)
                {
                    TableCell tc = table.RowGroups[0].Rows[i].Cells[j];
                    if (tc.RowSpan > 1)
                    {
                        tc.Padding = new Thickness(0,22,0,0);
                    }
                }
            }
        }
    }
}
