/*
 * Builds a grid from rows carrying dayX, dayY and barrenCount. Header columns come from the dayX
 * sequence, there is one body row for each dayY up to the last row's value, and each count lands
 * at row dayY, cell dayX+1. Select prepares the table and queues threadCount pool items.
 * AsyncCallback hands out row indexes one at a time under a lock, and ThreadMessage posts work to
 * the page's dispatcher so table changes happen on the UI thread. work buffers rows and, on the
 * last index, adds them, fills the counts and fixes the title row and first column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModule;
using System.Windows.Documents;
using System.Collections;
using System.Data;
namespace midaVo.Control.Client.DataAnalysis.Mating
{
    public class C_ablactationMatingTrapezoid
    {
        public void Select(object ob, ClassMsg cmRecv) {
            Pages.PagesClient.DataAnalysis.Mating.PageAblactationMatingTrapezoid page = ob as Pages.PagesClient.DataAnalysis.Mating.PageAblactationMatingTrapezoid;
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
            // Body rows are cleared, and every column except the first is removed along with its
            // header cell. Removal runs back to front so the remaining indexes stay valid.
            trg.Rows.Clear();
            for (int i = page.table.Columns.Count - 1; i > 0; i--) {
                trg0.Rows[0].Cells.RemoveAt(i);
                page.table.Columns.RemoveAt(i);
            }
            // Shared state is reset before any work is queued. The field needs this.i because the
            // loop variables named i shadow it.
            lstTR.Clear();
            this.i = 0;
            // The page width starts at 400 and grows by 50 for each added column.
            page.fd.PageWidth = 400;
            int dayX = -1;
            int k = 0;
            // A column is added for row 0 and for each row whose dayX is one more than the
            // previous row's. When the run breaks, the previous dayX is remembered and rows are
            // skipped until one has dayX one past it. For example, dayX 0,1,2,0,1 gives three
            // columns, and the later 0,1 rows are skipped.
            for (int i = 0; i < dt.Rows.Count; i++) {
                TableColumn column = new TableColumn();
                TableCell cell = null;
                if (i == 0) {
                    page.table.Columns.Add(column);
                    cell = new TableCell();
                    trg0.Rows[0].Cells.Add(cell);
                } else {
                    if (dayX == -1) {
                        if ((int.Parse(dt.Rows[i]["dayX"].ToString()) - int.Parse(dt.Rows[i - 1]["dayX"].ToString())) == 1) {
                            page.table.Columns.Add(column);
                            cell = new TableCell();
                            trg0.Rows[0].Cells.Add(cell);
                        } else {
                            dayX = int.Parse(dt.Rows[i - 1]["dayX"].ToString());
                            continue;
                        }
                    } else {
                        if ((int.Parse(dt.Rows[i]["dayX"].ToString()) - dayX) == 1) {
                            dayX = -1;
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
                // The header text is the running count k of added columns, not the dayX value
                // itself.
                range.Text = k.ToString();
                cell.Blocks.Add(para);
                page.fd.PageWidth += column.Width.Value;
                k++;
            }
            // The row count is taken from the final DataTable row, so that row must carry the
            // largest dayY.
            rowCount = int.Parse(dt.Rows[dt.Rows.Count - 1]["dayY"].ToString()) + 1;
            page.OpenStateWindow();
            page.txtRowIndex.Visibility = System.Windows.Visibility.Visible;
            page.txtBack.Visibility = System.Windows.Visibility.Visible;
            page.txtRowCount.Visibility = System.Windows.Visibility.Visible;
            page.txtRowCount.Text = "共" + rowCount + "行。";
            page.txtFront.Text = "正在计算第";
            // The pool is capped at threadCount threads and that many items are queued. All of
            // them share the same arylst holding dt, trg and page.
            System.Threading.ThreadPool.SetMaxThreads(threadCount, threadCount);
            dlg = new DLG(work);
            ArrayList arylst = new ArrayList();
            arylst.Add(dt);
            arylst.Add(trg);
            arylst.Add(page);
            for (int i = 0; i < threadCount; i++) {
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(AsyncCallback), arylst);
            }
        }

        public void AsyncCallback(object obj) {
            // Each worker loops until the shared counter reaches rowCount. The check is repeated
            // inside the lock because another worker may have taken the last index in the
            // meantime. Because the 100 ms sleep happens while the lock is held, indexes are
            // posted strictly in order, about one every 100 ms, however many workers run.
            while (i < rowCount) {
                System.Threading.Monitor.Enter(_lockQueue);
                if (i < rowCount) {
                    System.Threading.Thread.Sleep(100);
                    ThreadMessage(i, obj);
                    i++;
                }
                System.Threading.Monitor.Exit(_lockQueue);
            }
        }

        public void ThreadMessage(int index, object obj) {
            ArrayList arylst = obj as ArrayList;
            Pages.PagesClient.DataAnalysis.Mating.PageAblactationMatingTrapezoid page = arylst[2] as Pages.PagesClient.DataAnalysis.Mating.PageAblactationMatingTrapezoid;
            // BeginInvoke returns at once, and work later runs on the page's UI thread, so the
            // worker never touches the table itself.
            page.Dispatcher.BeginInvoke(dlg, index, obj);
        }
        /// <summary>
        /// Rows built by work are held here until the last index arrives, then added to the table
        /// in a single pass.
        /// </summary>
        private List<TableRow> lstTR = new List<TableRow>();
        private object _lockQueue = new object();
        private int rowCount = 0;
        /// <summary>
        /// The next row index to post. All workers share it, and it changes only inside the lock.
        /// </summary>
        private int i = 0;
        private int threadCount = 10;
        private DLG dlg;
        private delegate void DLG(int index, object obj);
        /// <summary>
        /// Builds the row for index with one empty paragraph per current column and labels cell 0
        /// with the index. Because indexes are posted in order, every row is in lstTR by the time
        /// index equals rowCount-1.
        /// </summary>
        public void work(int index, object obj) {
            ArrayList arylst = obj as ArrayList;
            DataTable dt = arylst[0] as DataTable;
            TableRowGroup trg = arylst[1] as TableRowGroup;
            Pages.PagesClient.DataAnalysis.Mating.PageAblactationMatingTrapezoid page = arylst[2] as Pages.PagesClient.DataAnalysis.Mating.PageAblactationMatingTrapezoid;
            TableRow rows = new TableRow();
            page.txtRowIndex.Text = (index + 1).ToString();
            for (int j = 0; j < page.table.Columns.Count; j++) {
                TableCell cell = new TableCell();
                rows.Cells.Add(cell);
                Paragraph para = new Paragraph();
                if (j == 0) {
                    TextRange range = new TextRange(para.ContentStart, para.ContentEnd);
                    range.Text = index.ToString();
                }               
                cell.Blocks.Add(para);
            }
            lstTR.Add(rows);
            if (index == rowCount - 1) {
                page.txtFront.Text = "正在绘制表格，请稍候...";  
                page.txtRowIndex.Visibility = System.Windows.Visibility.Hidden;
                page.txtBack.Visibility = System.Windows.Visibility.Hidden;
                page.txtRowCount.Visibility = System.Windows.Visibility.Hidden;
                page.DoEvents();
                // Appending in lstTR order makes body row y match dayY = y, which the fill loop
                // below depends on.
                for (int i = 0; i < lstTR.Count; i++) {
                    trg.Rows.Add(lstTR[i]);
                    page.txtRowIndex.Text = (i+1).ToString();
                }
                page.txtFront.Text = "正在填充数据，请稍候...";
                page.DoEvents();
                // Each count goes to row dayY, cell dayX+1, since cell 0 holds the row label. For
                // example, dayY 2 and dayX 3 fill row 2, cell 4. This relies on each cell's first
                // block being the Paragraph created in work.
                for (int i = 0; i < dt.Rows.Count; i++) {
                    int y = int.Parse(dt.Rows[i]["dayY"].ToString());
                    int x = int.Parse(dt.Rows[i]["dayX"].ToString()) + 1;
                    Paragraph para = trg.Rows[y].Cells[x].Blocks.ElementAt(0) as Paragraph;
                    TextRange range = new TextRange(para.ContentStart, para.ContentEnd);
                    range.Text = dt.Rows[i]["barrenCount"].ToString();
                }
                page.CloseStateWindow();
                page.fdScroll.setTitle(new List<TableRow>() {
                        page.table.RowGroups[0].Rows[0]
                    }, new List<TableColumn>() {
                        page.table.Columns[0]
                    });
                
            }
        }
    }
}
