/*
 * Shows a FlowDocument table with a header band and a side band that stay in view while the main
 * table scrolls. setTitle takes the title rows and columns and places three XAML copies of the
 * main document's first table into the column-title, row-title and corner documents. Once the main
 * viewer is laid out and both lists are non-empty, fdsvMain_LayoutUpdated measures them once to
 * size the title viewers and move the scroll bars clear of them. svMain_ScrollChanged then carries
 * the main offsets to the title viewers. The column-title viewer ignores key and mouse-move input,
 * and the row-title viewer also ignores the wheel, so they move only with the main view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using midaVo.Method;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Markup;

namespace midaVo.CustomControl
{
    /// <summary>
    /// FlowDocumentControl.xaml 的交互逻辑
    /// </summary>
    public partial class FlowDocumentControl : UserControl
    {
        public FlowDocumentControl()
        {
            this.InitializeComponent();
        }

        public FlowDocument Document
        {
            get { return (FlowDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        /// <summary>
        /// Registering Document as a dependency property lets it be set or bound from XAML.
        /// </summary>
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(FlowDocument), typeof(FlowDocumentControl));

        /// <summary>
        /// -1 means not measured yet; once both are set, fdsvMain_LayoutUpdated no longer measures.
        /// </summary>
        public double height = -1;
        public double width = -1;
        /// <summary>
        /// lstRow's summed heights size the column-title band, and lstCln's summed widths size the
        /// row-title band.
        /// </summary>
        public List<TableRow> lstRow = new List<TableRow>();
        public List<TableColumn> lstCln = new List<System.Windows.Documents.TableColumn>();

        private ScrollViewer svMain = null;
        private ScrollViewer svColumn = null;
        private ScrollViewer svRow = null;
        /// <summary>
        /// Read from the second scroll bar's Height and used to pull the main view back when it
        /// reaches an end.
        /// </summary>
        private double thumbHeight = 0;

        /// <summary>
        /// 显示列标题和行标题
        /// </summary>
        public void setTitle(List<TableRow> lstR, List<System.Windows.Documents.TableColumn> lstL) 
        {
            lstRow = lstR;
            lstCln = lstL;
            FlowDocument fd = fdsvMain.Document;
            // A block can belong to only one document, so a XAML save and three parses give each
            // title document its own copy of the first table.
            string str = System.Windows.Markup.XamlWriter.Save((fd.Blocks.ElementAt(0) as Table));
            Table tlb = System.Windows.Markup.XamlReader.Parse(str) as Table;
            Table tlb1 = System.Windows.Markup.XamlReader.Parse(str) as Table;
            Table tlb2 = System.Windows.Markup.XamlReader.Parse(str) as Table;
            fdColumndTitle.Blocks.Clear();
            fdRowTitle.Blocks.Clear();
            fdRowColumnTitle.Blocks.Clear();
            fdColumndTitle.Blocks.Add(tlb);
            fdRowTitle.Blocks.Add(tlb1);
            fdRowColumnTitle.Blocks.Add(tlb2);
            // The copies take the main document's page width so their columns line up with it.
            fdColumndTitle.PageWidth = fd.PageWidth;
            fdRowTitle.PageWidth = fd.PageWidth;
            GC.Collect();
        }
               
        //滚动跟随
        private void svMain_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //横向滚动跟随
            if (fdsvColumnTitle != null)
            {
                List<ScrollViewer> lstSv = new CtrlsOper().GetChildObjects<ScrollViewer>(fdsvColumnTitle, typeof(ScrollViewer));                
                // At the right end the main view is pulled back by thumbHeight rather than synced,
                // which raises another ScrollChanged with the smaller offset. With ScrollableWidth
                // 500 and thumbHeight 17, the main view moves to 483 and the next event moves the
                // header to 483.
                if (e.HorizontalOffset == svMain.ScrollableWidth)
                {
                    svMain.ScrollToHorizontalOffset(e.HorizontalOffset - thumbHeight);
                }
                else
                {
                    lstSv[0].ScrollToHorizontalOffset(e.HorizontalOffset);
                }
            }

            //纵向滚动跟随
            if (fdsvRowTitle != null)
            {
                List<ScrollViewer> lstSv = new CtrlsOper().GetChildObjects<ScrollViewer>(fdsvRowTitle, typeof(ScrollViewer));                
                // The row title follows the vertical offset before the end check, so it moves even
                // on the pass that pulls the main view back.
                lstSv[0].ScrollToVerticalOffset(e.VerticalOffset);

                if (e.VerticalOffset == svMain.ScrollableHeight)
                {
                    svMain.ScrollToVerticalOffset(e.VerticalOffset - thumbHeight);
                }
                else
                {
                    lstSv[0].ScrollToVerticalOffset(e.VerticalOffset);
                }
            }
        }

        /// <summary>
        /// 获取滚动控件
        /// </summary>
        private void getScrollView()
        {
            // Called on each layout pass until a ScrollViewer is found; after that svMain is set,
            // so the handler is attached only once.
            List<ScrollViewer> lstSv = new CtrlsOper().GetChildObjects<ScrollViewer>(fdsvMain, typeof(ScrollViewer));
            if (lstSv.Count != 0)
            {
                svMain = lstSv[0];
                svMain.ScrollChanged += new ScrollChangedEventHandler(svMain_ScrollChanged);
            }
        }

        private double getRowHeight(TableRow row)
        {
            double rowHeight = 0;
            // For each cell, the height runs from the cell's first character to its last insertion
            // position. Positive padding and the first paragraph's positive margins are added, and
            // the row takes the largest cell. Cells of 18 and 24 give 24.
            foreach (TableCell cell in row.Cells)
            {
                Rect startRect = cell.ElementStart.GetCharacterRect(LogicalDirection.Forward);
                Rect otherRect = cell.ElementEnd.GetNextInsertionPosition(LogicalDirection.Backward).GetCharacterRect(LogicalDirection.Forward);
                double tempHeight = otherRect.Bottom - startRect.Top;
                if (cell.Padding.Top > 0)
                {
                    tempHeight += cell.Padding.Top;
                }

                if (cell.Padding.Bottom > 0)
                {
                    tempHeight += cell.Padding.Bottom;
                }
                if (cell.Blocks.Count > 0)
                {
                    // If the first block is not a Paragraph, pg is null, the exception is caught
                    // and the margins are skipped.
                    try
                    {
                        Paragraph pg = (cell.Blocks.ElementAt(0) as Paragraph);

                        if (pg.Margin.Top > 0)
                        {
                            tempHeight += pg.Margin.Top;
                        }

                        if (pg.Margin.Bottom > 0)
                        {
                            tempHeight += pg.Margin.Bottom;
                        }
                    }
                    catch (Exception ex)
                    { }
                }
                rowHeight = rowHeight > tempHeight ? rowHeight : tempHeight;
            }
            return rowHeight;
        }

        //滚动条锁定
        private void fdsvMain_LayoutUpdated(object sender, EventArgs e)
        {
            if (svMain == null)
            {
                getScrollView();
            }

            if (height == -1)
            {
                if (lstRow.Count != 0 && lstCln.Count != 0)
                {                     
                    // Each pass adds a row's height plus 2, so the result covers every row in
                    // lstRow. A single row of 20 gives 22. The width loop below likewise sums
                    // each column's width plus 2.
                    height = 0;
                    width = 0;
                    for (int i = 0; i < lstRow.Count; i++)
                    {
                        Paragraph pg = (lstRow[i].Cells[0].Blocks.ElementAt(0) as Paragraph);
                        height += getRowHeight(lstRow[i]);
                        height += 2;//边框宽度
                    }
                    for (int i = 0; i < lstCln.Count; i++)
                    {
                        width += lstCln[i].Width.Value;
                        width += 2;//边框宽度
                    }
                    // The column title gets the band height, the row title the band width, and the
                    // corner both.
                    fdsvColumnTitle.Height = height;
                    fdsvRowTitle.Width = width;
                    fdsvRowColumnTitle.Width = width;
                    fdsvRowColumnTitle.Height = height;
                    List<ScrollBar> lstSb = new CtrlsOper().GetChildObjects<ScrollBar>(this, typeof(ScrollBar));
                    if (lstSb.Count != 0)
                    {
                        // The first scroll bar found starts below the header band and the second
                        // starts right of the side band.
                        lstSb[0].Margin = new Thickness(0, height, 0, 0);
                        lstSb[1].Margin = new Thickness(width, 0, 0, 0);
                        thumbHeight = lstSb[1].Height;
                    }                    
                }
            }
        }           

        private void fdsvColumnTitle_LayoutUpdated(object sender, EventArgs e)
        {
            // The column-title viewer's inner ScrollViewer is looked up on layout until found and
            // then hooked once; fdsvRowTitle_LayoutUpdated does the same for the row title.
            if (svColumn == null)
            {
                List<ScrollViewer> lstSv = new CtrlsOper().GetChildObjects<ScrollViewer>(fdsvColumnTitle, typeof(ScrollViewer));
                if (lstSv.Count != 0)
                {
                    svColumn = lstSv[0];
                    svColumn.ScrollChanged += new ScrollChangedEventHandler(svColumn_ScrollChanged);
                }
            }
        }
        
        private void fdsvRowTitle_LayoutUpdated(object sender, EventArgs e)
        {
            if (svRow == null)
            {
                List<ScrollViewer> lstSv = new CtrlsOper().GetChildObjects<ScrollViewer>(fdsvRowTitle, typeof(ScrollViewer));
                if (lstSv.Count != 0)
                {
                    svRow = lstSv[0];
                    svRow.ScrollChanged += new ScrollChangedEventHandler(svRow_ScrollChanged);
                }
            }
        }

        private void svColumn_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }


        private void svRow_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            
        }

        private void fdsvColumnTitle_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking preview input as handled keeps the title viewers from scrolling on their
            // own, so they move only through svMain_ScrollChanged.
            e.Handled = true;
        }

        private void fdsvColumnTitle_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }

        private void fdsvRowTitle_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        private void fdsvRowTitle_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }

        private void fdsvRowTitle_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
    }
}
