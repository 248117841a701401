/*
 * Shows farrowing figures in the page's table with two table rows per data row, after moving the
 * last data row to the top. The header row's cell count, not the DataTable's column count, sets
 * how many cells each row gets, and the second row continues reading data columns where the first
 * row stopped. Old body rows are removed before the no-data check, so an empty result both clears
 * the table and shows a message.
 */
using DataModule;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using midaVo.Pages;
using midaVo.Pages.PagesClient.DataAnalysis.Farrowing;

namespace midaVo.Control.Client.DataAnalysis.Farrowing
{
    public class C_farrowingSituationByCondition
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageFarrowingSituationByCondition page = ob as PageFarrowingSituationByCondition;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dataSource = cmRecv.aryList[0] as DataTable;

            //清空除表头外的所有tablerowgroup
            if (page.table.RowGroups.Count > 1)
            {

                page.table.RowGroups.RemoveAt(1);
            }

            if (dataSource.Rows.Count == 0)
            {
                App.PageMessageBox("没有任何数据！", "");
                return;
            }

            //添加一个grouprow，作为tbody
            TableRowGroup tbody = new TableRowGroup();
            page.table.RowGroups.Add(tbody);

            //将最后一行添加到第一行
            DataRow newRow = dataSource.NewRow();
            // Rotates the rows: for rows A, B, C, a copy of C is inserted at 0, giving C, A, B, C,
            // and then the trailing original is removed, leaving C, A, B. This changes the
            // DataTable held in the reply itself.
            newRow.ItemArray = dataSource.Rows[dataSource.Rows.Count - 1].ItemArray;
            dataSource.Rows.InsertAt(newRow, 0);
            dataSource.Rows.RemoveAt(dataSource.Rows.Count - 1);

            for (int i = 0; i < dataSource.Rows.Count; i++)
            {
                DataRow dr = dataSource.Rows[i];

                TableRow row1 = new TableRow();
                TableRow row2 = new TableRow();

                int n = 0;
                // n is declared outside the loop because its final value, the header cell count,
                // is where the second row starts reading data.
                for (n = 0; n < page.table.RowGroups[0].Rows[0].Cells.Count; n++)
                {
                    TableCell cell = new TableCell();
                    Paragraph para = new Paragraph();
                    TextRange tr = new TextRange(para.ContentStart, para.ContentEnd);
                    tr.Text = dr[n].ToString();
                    cell.Blocks.Add(para);
                    row1.Cells.Add(cell);

                    switch (n)
                    {
                        case 1:
                        case 3:
                        case 5:
                            cell.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                            break;
                    }
                }

                tbody.Rows.Add(row1);

                for (int j = 0; j < page.table.RowGroups[0].Rows[0].Cells.Count; j++)
                {
                    TableCell cell = new TableCell();
                    Paragraph para = new Paragraph();
                    TextRange tr = new TextRange(para.ContentStart, para.ContentEnd);
                    // Cells 0 and 1 stay empty and cell 2 holds a fixed label; from cell 3 on,
                    // data continues at column n. With 8 header cells, the first row reads columns
                    // 0 to 7 and the second row's cells 3 to 7 read columns 8 to 12, so the
                    // DataTable needs at least twice the header count minus 3 columns.
                    if (j == 2)
                    {
                        tr.Text = "窝均";
                    }
                    else if (j > 2)
                    {
                        tr.Text = dr[n].ToString();
                        cell.Background = App.scbFlowTableBackGround;
                        n++;
                    }

                    cell.Blocks.Add(para);
                    row2.Cells.Add(cell);

                    switch (j)
                    {
                        case 3:
                        case 5:
                            cell.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                            break;
                    }
                }

                tbody.Rows.Add(row2);

            }

            //垂直居中
            Method.CtrlsOper co = new Method.CtrlsOper();
            // Runs once, after every row pair has been appended, so it is given the table with the
            // complete new body.
            co.setCellVerticalCenter(page.table);
        }
    }
}
