/*
 * Writes WPF tabular content to an Excel workbook with NPOI. ExportDataGrid copies DataTable
 * values through the columns of a DataGrid, and ExportFlowDocumentTable rebuilds a FlowDocument
 * Table, including row spans, column spans and cell colours. Both ask for a path with a
 * SaveFileDialog, build the workbook in memory, write it to the chosen file and then show a
 * success message. ExportFlowDocumentTable first creates a grid of empty styled cells and then
 * fills it, so its cell lookups rely on those cells existing. Styling goes through setCellStyle,
 * whose XSSF overload keeps a reusable style in the fCellStyle field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.IO;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using System.Data;
using NPOI.POIFS;
using NPOI.SS.Formula;
using NPOI.POIFS.Properties;
using NPOI.POIFS.FileSystem;
using NPOI.Util;
using System.Windows.Documents;
using System.Windows;
using NPOI.XSSF.UserModel;
using System.Windows.Media;

namespace midaVo
{
    /// <summary>
    /// 使用NPOI导出Excel，无需安装Office。
    /// </summary>
    public class NPOIExport
    {
        //导出数据网格控件为Excel。
        public void ExportDataGrid(DataTable dtSource, DataGrid datagrid,string fileName, List<int> lstExclude = null, List<int> lstInclude = null)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "Excel(*.xlsx)|*.xlsx";
            dlg.FilterIndex = 0;
            dlg.RestoreDirectory = true;
            dlg.CreatePrompt = false;
            dlg.Title = "保存为Excel文件";
            dlg.FileName = fileName + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
         
            //点击保存按钮
            App.ClearMemory();
            // Cancelling the dialog ends the method with no workbook built and no busy-state call.
            if (dlg.ShowDialog().Value)
            {
                // m_dDataState is posted with true here, and with false on both exits below: the
                // error return and the end of a successful write.
                App.tcpClient.mWinClnt.Dispatcher.BeginInvoke(App.tcpClient.mWinClnt.m_dDataState, new object[] { true, null });
                IWorkbook workbook = null;
                // The setCellStyle calls below cast the workbook to XSSFWorkbook, so they need the
                // XSSF branch.
                if (dlg.FilterIndex == 1)
                {
                    workbook = new XSSFWorkbook();
                }
                else
                {
                    workbook = new HSSFWorkbook();
                }

                ISheet sheet1 = workbook.CreateSheet("导出数据");
                IRow xRow = sheet1.CreateRow(0);
                // xI is the next sheet column; it grows only when a cell is written, so skipped
                // grid columns leave no gaps.
                int xI = 0;

                //生成标题行
                try
                {
                    for (int i = 0; i < datagrid.Columns.Count; i++)
                    {
                        // Header cells and data cells line up only while both loops skip the same
                        // columns; the header loop matches "id" by header text, and the data loop
                        // matches it by binding path.
                        if (datagrid.Columns[i].Header.ToString() == "id")
                            continue;
                        // The data rows write no cell for a column other than "序号" with no bound
                        // text (the 切换/选择 checkbox column), so it gets no header.
                        if (App.isUnboundColumn(datagrid.Columns[i]))
                            continue;
                        // A column with MaxWidth 0 counts as hidden and is left out unless its
                        // index is in lstInclude; lstExclude overrides both.
                        if (datagrid.Columns[i].MaxWidth == 0 && (lstInclude == null || lstInclude.IndexOf(i) == -1))//隐藏的列不导出
                            continue;
                        if (lstExclude != null && lstExclude.IndexOf(i) != -1)//排除的列不导出
                            continue;

                        ICell xCell = xRow.CreateCell(xI);
                        xCell.SetCellType(CellType.String);
                        xCell.SetCellValue(datagrid.Columns[i].Header.ToString());
                        setCellStyle((XSSFWorkbook)workbook, xCell, null, null);
                        xI++;
                    }

                    // Data row i goes to sheet row i + 1, below the header. Example: columns 序号,
                    // an id column with MaxWidth 0 and a text column with header 名称 bound to name
                    // give header cells 序号 and 名称 in columns 0 and 1; the first data row becomes
                    // "1" and that row's trimmed name value.
                    for (int i = 0; i < dtSource.Rows.Count; i++)
                    {
                        xI = 0;
                        xRow = sheet1.CreateRow(i + 1);
                        for (int j = 0; j < datagrid.Columns.Count; j++)
                        {
                            string xvBind = "";
                            if (datagrid.Columns[j].MaxWidth == 0 && (lstInclude == null || lstInclude.IndexOf(j) == -1))
                                continue;
                            if (lstExclude != null && lstExclude.IndexOf(j) != -1)//排除的列不导出
                                continue;
                            if (datagrid.Columns[j].Header.ToString() == "序号")
                            {
                                ICell xCell = xRow.CreateCell(xI);
                                xCell.SetCellType(CellType.String);
                                // 序号 is a 1-based running number made from the loop index, not a
                                // DataTable value.
                                xCell.SetCellValue((i + 1).ToString());
                                setCellStyle((XSSFWorkbook)workbook, xCell, null, null);
                                xI++;
                            }
                            else
                            {
                                try
                                {
                                    // A column that is not a DataGridTextColumn with a Binding
                                    // makes this throw; the exception is swallowed, xvBind stays
                                    // empty and the column is skipped.
                                    xvBind = (((datagrid.Columns[j] as DataGridTextColumn).Binding) as System.Windows.Data.Binding).Path.Path;
                                }
                                catch (Exception xex)
                                {

                                }
                                if (xvBind == "")
                                    continue;
                                if (xvBind == "id")
                                    continue;
                                ICell xCell = xRow.CreateCell(xI);
                                xCell.SetCellType(CellType.String);
                                // A binding path that is not a column of dtSource throws here and
                                // reaches the outer catch, which shows the exception and returns
                                // without writing any file.
                                xCell.SetCellValue(dtSource.Rows[i][xvBind].ToString().Trim());
                                setCellStyle((XSSFWorkbook)workbook, xCell, null, null);
                                xI++;
                            }
                        }

                    }
                }
                catch (Exception exx)
                {
                    MessageBox.Show(exx.ToString());
                    App.tcpClient.mWinClnt.Dispatcher.BeginInvoke(App.tcpClient.mWinClnt.m_dDataState, new object[] { false, null });
                    return;
                }
                finally
                {

                }

                //写入到客户端 
                MemoryStream ms = new MemoryStream();
                // The whole workbook is serialised to memory first and then copied to the file;
                // FileMode.Create replaces an existing file of the same name.
                workbook.Write(ms);
                workbook = null;
                using (FileStream fs = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write))
                {
                    byte[] data = ms.ToArray();
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                }
                ms.Close();
                ms.Dispose();

                App.tcpClient.mWinClnt.Dispatcher.BeginInvoke(App.tcpClient.mWinClnt.m_dDataState, new object[] { false, null });

                App.ClearMemory();
                MessageBox.Show("导出成功！");
            }

        }

        //导出FlowDocumentTable控件为Excel。
        public void ExportFlowDocumentTable(Table table,string fileName)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "Excel(*.xlsx)|*.xlsx";
            dlg.FilterIndex = 0;
            dlg.RestoreDirectory = true;
            dlg.CreatePrompt = false;
            dlg.Title = "保存为Excel文件";
            dlg.FileName = fileName + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
          
            //点击保存按钮
            App.ClearMemory();
            // The export window is shown before the save dialog;
            // btnCloseExitExportFlowDocumentTable_Click closes it both on cancel and after a
            // successful write.
            App.mainWin.displayExportFlowDocumentTableWindow(fileName);
            
            //是否点击保存
            if (!dlg.ShowDialog().Value)
            {
                App.mainWin.btnCloseExitExportFlowDocumentTable_Click(null, null);
                return;
            }

            IWorkbook workbook = null;
            if (dlg.FilterIndex == 1)
            {
                workbook = new XSSFWorkbook();
            }
            else
            {
                workbook = new HSSFWorkbook();
            }
            // The plain style belongs to one workbook, so a second export by the same NPOIExport
            // makes its own.
            fCellStyle = null;

            //初始化excel表格样式
            ISheet sheet1 = workbook.CreateSheet("导出数据");
            int rowIndex = 0;
            // A table that declares no TableColumn (the report pages only add rows) gets as many
            // sheet cells per row as its widest row spans.
            int columnCount = table.Columns.Count != 0 ? table.Columns.Count : table.RowGroups.SelectMany(g => g.Rows).Select(r => r.Cells.Sum(c => c.ColumnSpan)).DefaultIfEmpty(0).Max();
            // The first pass gives every sheet row a styled, empty string cell for each of
            // columnCount columns, skipping declared columns of width 0. The fill pass below finds
            // cells through GetRow(...).Cells[index], which needs these cells to exist. Example:
            // with no TableColumns, and rows whose cells span 1, 2, 1 and 1, 1, columnCount is 4.
            for(int i=0;i<table.RowGroups.Count;i++)
            {
                for(int j=0;j<table.RowGroups[i].Rows.Count;j++)
                {
                    IRow aRow = sheet1.CreateRow(rowIndex);
                    rowIndex++;
                    int cellIndex = 0;
                    for(int k=0;k<columnCount;k++)
                    {
                        // Columns beyond the declared TableColumns, or all columns when none are
                        // declared, are never skipped.
                        if (k < table.Columns.Count && table.Columns[k].Width.Value == 0)
                            continue;
                        ICell xCell1 = aRow.CreateCell(cellIndex);
                        xCell1.SetCellType(CellType.String);
                        setCellStyle((XSSFWorkbook)workbook, xCell1, null, null);
                        cellIndex++;
                    }
                }
            }

            //生成表格
            rowIndex = 0;
            for (int i = 0; i < table.RowGroups.Count; i++)
            {
                // lstrCell holds one dictionary per spanning cell in the current row group. Each
                // maps every sheet row the cell covers to its first sheet column, so later cells
                // can step past columns already taken by row spans from above.
                List<Dictionary<int, int>> lstrCell = new List<Dictionary<int, int>>();
                for (int j = 0; j < table.RowGroups[i].Rows.Count; j++)
                {
                    App.ClearMemory();
                    // Once any cell of this row has been placed, preColumnSpan is the sheet column
                    // where the next cell starts; while it is still 0, the first cell uses its
                    // index k.
                    int preColumnSpan = 0;
                    for (int k=0;k<table.RowGroups[i].Rows[j].Cells.Count;k++)
                    {
                        Dictionary<int, int> cell         = new Dictionary<int, int>();
                        // An ordinary cell has RowSpan and ColumnSpan of 1, so neither branch
                        // below runs for it.
                        int columnSpan                    = table.RowGroups[i].Rows[j].Cells[k].ColumnSpan;//当前单元格的列个数
                        int rowSpan                       = table.RowGroups[i].Rows[j].Cells[k].RowSpan;//当前单元格的行个数
                        int mergeRowIndex                 = 0;
                        int lstRowNumber                  = 0;
                        int mergeRow_StartRowIndex        = 0;
                        int mergeRow_EndRowIndex          = 0;
                        int mergeRow_FirstColumnInitIndex = 0;
                        int mergeRow_lastColumnInitIndex  = 0;
                        // lstRowNumber is the number of rows in earlier row groups, so
                        // mergeRowIndex is the cell's sheet row; for the first group both values
                        // are just j and 0.
                        if (i != 0)
                        {
                            //将前面行组的行数相加
                            for (int p = 0; p < i; p++)
                            {
                                lstRowNumber = lstRowNumber + table.RowGroups[p].Rows.Count;
                            }
                            mergeRowIndex = j + lstRowNumber;
                        }
                        else
                        {
                            mergeRowIndex = j;
                        }
                         
                        //多行列合并
                        if (rowSpan > 1)
                        {
                            // For each covered row m, numberCorrection counts spans recorded by
                            // earlier rows that also cover m at or left of column numberCorrection
                            // + k, and moves the start right by one for each.
                            for (int m=j;m<j+rowSpan;m++)
                            {
                                int numberCorrection = 0;
                                //当RowSpan>1时，可能会有列合并
                                for(int l=0;l<lstrCell.Count;l++)
                                {
                                    Dictionary<int, int> rCell = lstrCell[l];
                                    for (int f = 0; f < rCell.Count; f++)
                                    {
                                        if (rCell.ElementAt(f).Key == m+lstRowNumber && rCell.ElementAt(0).Key != j + lstRowNumber
                                        && rCell.ElementAt(f).Value <= (numberCorrection + k))
                                        {
                                            numberCorrection++;
                                            break;
                                        }
                                    }
                                }
                                //是否有列合并
                                if (preColumnSpan != 0)
                                {
                                    cell.Add(m + lstRowNumber, numberCorrection + preColumnSpan);
                                }
                                else
                                {
                                    if (numberCorrection != 0)
                                        cell.Add(m + lstRowNumber, numberCorrection + k);
                                    else
                                    {
                                        cell.Add(m + lstRowNumber, k);
                                    }
                                }
                            }
                            lstrCell.Add(cell);  
                             
                            // The merge runs from the first to the last recorded row, and across
                            // columnSpan columns from the first recorded start column.
                            mergeRow_StartRowIndex        = cell.ElementAt(0).Key;
                            mergeRow_EndRowIndex          = cell.ElementAt(cell.Count - 1).Key;
                            mergeRow_FirstColumnInitIndex = cell.ElementAt(0).Value;
                            mergeRow_lastColumnInitIndex  = mergeRow_FirstColumnInitIndex + columnSpan - 1;
                        }
                        //合并列单元格
                        if (columnSpan > 1)
                        {
                            // A span that is only horizontal is recorded for this row alone,
                            // starting at preColumnSpan.
                            if (rowSpan <= 1)
                            {
                                cell.Add(j + lstRowNumber, preColumnSpan);
                                lstrCell.Add(cell);
                            }
                            mergeRow_StartRowIndex        = mergeRowIndex; 
                            mergeRow_EndRowIndex          = mergeRow_StartRowIndex + rowSpan - 1; 
                            mergeRow_FirstColumnInitIndex = cell.ElementAt(0).Value;
                            mergeRow_lastColumnInitIndex  = mergeRow_FirstColumnInitIndex + columnSpan - 1;
                            // Example: in a row whose cells span 2, 1, 1, the first cell merges
                            // sheet columns 0 to 1, and the next two cells land in columns 2 and 3
                            // as preColumnSpan goes 2, 3, 4.
                            preColumnSpan                 = preColumnSpan + columnSpan;
                        }

                        ICell xCell = null;
                        //如果单元格是被合并的单元格
                        if (rowSpan > 1 || columnSpan > 1)
                        {
                            //合并单元格
                            CellRangeAddress rCell = new CellRangeAddress(mergeRow_StartRowIndex, mergeRow_EndRowIndex, mergeRow_FirstColumnInitIndex, mergeRow_lastColumnInitIndex);
                            sheet1.AddMergedRegion(rCell);
                            // After AddMergedRegion, the text and style go into the region's
                            // top-left cell.
                            xCell = sheet1.GetRow(mergeRow_StartRowIndex).Cells[mergeRow_FirstColumnInitIndex];
                        }
                        else
                        {
                            //查找当前行的当前列在Dictionary中的位置
                            int columnIndex = 0;
                            // A plain cell moves right by one for each recorded span that started
                            // in an earlier row, covers this row and starts at or left of column
                            // columnIndex + k; d != 0 skips each span's own first row.
                            for (int f = 0; f < lstrCell.Count; f++)
                            {
                                Dictionary<int, int> rCell = lstrCell[f];
                                for (int d = 0; d < rCell.Count; d++)
                                {
                                    if (rCell.ElementAt(0).Key != rowIndex && d != 0 && rCell.ElementAt(d).Key == rowIndex
                                    && rCell.ElementAt(0).Value <= (columnIndex + k))
                                    {
                                        columnIndex++;
                                        break;
                                    }
                                }
                            }
                            if (preColumnSpan == 0)
                            {
                                xCell = sheet1.GetRow(rowIndex).Cells[columnIndex + k];
                            }
                            else
                            {
                                xCell = sheet1.GetRow(rowIndex).Cells[columnIndex + preColumnSpan];
                            }
                        }

                        xCell.SetCellType(CellType.String);
                        // getCellText gets k, the cell's position within the table row, not its
                        // sheet column.
                        xCell.SetCellValue(getCellText(table, i, j, k));

                        #region 导出时如果设置文本颜色和背景也随之变化
                        Color fontColor = getCellForegroundColor(table, i, j, k);
                        Color cellColor = getCellBackgroundColor(table, i, j, k);
                        // Only a cell whose text is not black, or whose background is not white,
                        // gets its own coloured style; the others keep the style from the first
                        // pass.
                        if (!(fontColor.R == 0 && fontColor.G == 0 && fontColor.B == 0) ||
                            !(cellColor.R == 255 && cellColor.G == 255 && cellColor.B == 255))
                        {
                            setCellStyle((XSSFWorkbook)workbook, xCell, new byte[] { fontColor.R, fontColor.G, fontColor.B }, new byte[] { cellColor.R, cellColor.G, cellColor.B });
                        }
                        #endregion

                        //计算列被合并后的移位
                        if (columnSpan == 1)
                            preColumnSpan++;
                    }
                    rowIndex++;
                }
            }

            //写入到客户端 
            MemoryStream ms = new MemoryStream();
            workbook.Write(ms);
            workbook = null;
            using (FileStream fs = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write))
            {
                byte[] data = ms.ToArray();
                fs.Write(data, 0, data.Length);
                fs.Flush();
            }
            ms.Close();
            ms.Dispose();

            App.mainWin.btnCloseExitExportFlowDocumentTable_Click(null, null);
            App.ClearMemory();
            MessageBox.Show("导出成功！");
        }

        /// <summary>
        /// Returns the text of the cell's first block, read as a Paragraph, or "" for a cell with
        /// no blocks; later blocks are not read.
        /// </summary>
        private String getCellText(Table table, int rowGroupsIndex, int rowIndex, int columnIndex)
        {
            String cellText = "";
            if (table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Blocks.Count != 0)
            {
                Paragraph paragraph = table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Blocks.ElementAt(0) as Paragraph;
                TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                cellText = textRange != null ? textRange.Text : "";
            }
            return cellText;
        }

        /// <summary>
        /// Returns the cell's solid foreground colour; when that colour is black, it tries the
        /// first block's solid foreground instead. A non-solid cell brush gives black, and a first
        /// block without a SolidColorBrush throws inside the try, which keeps black.
        /// </summary>
        private Color getCellForegroundColor(Table table, int rowGroupsIndex, int rowIndex, int columnIndex)
        {
            Color color = new Color();
            if (table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Foreground is SolidColorBrush)
            {
                color = (table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Foreground as SolidColorBrush).Color;
                try
                {
                    if (color.R == 0 && color.G == 0 && color.B == 0)
                    {
                        if (table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Blocks.Count > 0)
                        {
                            color = (table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Blocks.ElementAt(0).Foreground as SolidColorBrush).Color;
                        }
                    }
                }
                catch (Exception xex)
                {
                }
            }
            else
            {
                color.R = 0; color.G = 0; color.B = 0;
            }
            return color;
        }

        /// <summary>
        /// Works like getCellForegroundColor, for backgrounds, with white as the default. A
        /// non-solid or missing cell background gives white, and a white one is replaced by the
        /// first block's solid background when that exists.
        /// </summary>
        private Color getCellBackgroundColor(Table table, int rowGroupsIndex, int rowIndex, int columnIndex)
        {
            Color color = new Color();
            if (table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Background is SolidColorBrush)
            {
                color = (table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Background as SolidColorBrush).Color;
                try
                {
                    if (color.R == 255 && color.G == 255 && color.B == 255)
                    {
                        if (table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Blocks.Count > 0)
                        {
                            color = (table.RowGroups[rowGroupsIndex].Rows[rowIndex].Cells[columnIndex].Blocks.ElementAt(0).Background as SolidColorBrush).Color;
                        }
                    }
                }
                catch (Exception xex)
                {
                }
            }
            else
            {
                color.R = 255; color.G = 255; color.B = 255;
            }
            return color;
        }

        //设置单元格的样式
        private void setCellStyle(HSSFWorkbook workbook, ICell cell, Byte[] fontRGB, Byte[] cellRGB)
        {
            // Each call creates a new style and font: 宋体 at 11.25 pt (FontHeight is in twentieths
            // of a point, so 225 / 20), centred, with thin borders and optional font and fill
            // colours.
            HSSFCellStyle cStyle = (HSSFCellStyle)workbook.CreateCellStyle();
            HSSFFont cFont = (HSSFFont)workbook.CreateFont();
            cFont.FontHeight = 225;
            cFont.FontName = "宋体";
            if (fontRGB != null)
            {
                HSSFColor color;
                // A colour with no exact match in the palette is written into the Lime slot, which
                // every such colour in this workbook shares.
                color = workbook.GetCustomPalette().FindColor(fontRGB[0], fontRGB[1], fontRGB[2]);
                if (color != null)
                {
                    cFont.Color = color.Indexed;
                }
                else
                {
                    HSSFPalette pal = workbook.GetCustomPalette();                     // get the palette
                    pal.SetColorAtIndex(HSSFColor.Lime.Index, fontRGB[0], fontRGB[1], fontRGB[2]);//get color
                    cFont.Color = HSSFColor.Lime.Index;                    // get the color from the palette
                }
            }
            cStyle.SetFont(cFont);
            cStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            cStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
            if (cellRGB != null)
            {
                HSSFColor color = workbook.GetCustomPalette().FindColor(cellRGB[0], cellRGB[1], cellRGB[2]);
                if (color != null)
                {
                    cStyle.FillForegroundColor = (color).Indexed;
                }
                else
                {
                    HSSFPalette pal = workbook.GetCustomPalette();             
                    pal.SetColorAtIndex(HSSFColor.Lime.Index, cellRGB[0], cellRGB[1], cellRGB[2]);
                    cStyle.FillForegroundColor = HSSFColor.Lime.Index;
                }
                cStyle.FillPattern = FillPattern.SolidForeground;
            }
            cStyle.BorderLeft = BorderStyle.Thin;//左边框   
            cStyle.BorderTop = BorderStyle.Thin;//上边框 
            cStyle.BorderRight = BorderStyle.Thin;//右边框 
            cStyle.BorderBottom = BorderStyle.Thin;//下边框 
            cell.CellStyle = cStyle;
        }

        /// <summary>
        /// Style assigned by the XSSF setCellStyle; it belongs to the workbook that created it.
        /// </summary>
        private XSSFCellStyle fCellStyle = null;//初始单元格样式
        //设置单元格的样式
        private void setCellStyle(XSSFWorkbook workbook, ICell cell, Byte[] fontRGB, Byte[] cellRGB)
        {
            //第一次设置单元格样式
            if (fCellStyle == null && fontRGB == null && cellRGB == null)
            {                
                // The plain style is built on the first call without colours while the field is
                // null: 宋体 at 13 pt, centred, with thin borders.
                fCellStyle = (XSSFCellStyle)workbook.CreateCellStyle();
                XSSFFont cFont = (XSSFFont)workbook.CreateFont();
                cFont.FontHeightInPoints = 13;
                cFont.FontName = "宋体";
                fCellStyle.SetFont(cFont);
                fCellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                fCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                fCellStyle.BorderLeft = BorderStyle.Thin;//左边框   
                fCellStyle.BorderTop = BorderStyle.Thin;//上边框 
                fCellStyle.BorderRight = BorderStyle.Thin;//右边框 
                fCellStyle.BorderBottom = BorderStyle.Thin;//下边框          
            }

            // A call with both colours builds a new style and stores it in fCellStyle; a call with
            // only one of them builds nothing and assigns whatever fCellStyle already holds.
            if (fontRGB != null && cellRGB != null)
            {
                fCellStyle = (XSSFCellStyle)workbook.CreateCellStyle();
                XSSFFont cFont = (XSSFFont)workbook.CreateFont();
                cFont.FontHeightInPoints = 13;
                cFont.FontName = "宋体";
                XSSFColor fontColor = new XSSFColor();
                fontColor.SetRgb(fontRGB);
                cFont.SetColor(fontColor);
                fCellStyle.SetFont(cFont);
                fCellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                fCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                XSSFColor cellColor = new XSSFColor(cellRGB);
                fCellStyle.SetFillForegroundColor(cellColor);
                fCellStyle.FillPattern = FillPattern.SolidForeground;
                fCellStyle.BorderLeft = BorderStyle.Thin;//左边框   
                fCellStyle.BorderTop = BorderStyle.Thin;//上边框 
                fCellStyle.BorderRight = BorderStyle.Thin;//右边框 
                fCellStyle.BorderBottom = BorderStyle.Thin;//下边框 
            }
            // ExportFlowDocumentTable styles every plain cell in its first pass, before any call
            // with colours.
            cell.CellStyle = fCellStyle;
        }

    }
}
