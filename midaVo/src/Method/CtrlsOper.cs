/*
 * Collects WPF helpers for pages and windows: finding elements in the visual tree, reading and
 * writing DataGrid cell text, building TreeView menus from flat id/pId lists, flattening bound
 * trees back into lists, greying and restoring button images, and sizing pages and flow-document
 * tables. The DataGrid helpers find cells through DataGridPlus and then read or write the cell's
 * TextBlock or TextBox content. Every tree builder first sorts the flat list into depth levels,
 * with the roots at level 0, and then attaches each item to its parent in the previous level. That
 * previous level must therefore be complete before the next one is handled. The builders either
 * fill TreeView.Items with TreeViewItem controls or set ItemsSource to a tree of new model copies
 * linked through Children, and the getDataTreeView... methods walk such a copy tree back into a
 * list.
 */
using DataModule.Model;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace midaVo.Method
{
    /// <summary>
    /// 控件操作类
    /// </summary>
    public class CtrlsOper
    {
        /// <summary>
        /// 获得全部子元素对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="typename"></param>
        /// <returns></returns>
        public List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : FrameworkElement
        {
            // Walks the visual tree below obj depth first. An element is collected only when it is
            // a T and its runtime type is exactly typename, so an instance of a subclass of
            // typename is not collected, though its own children are still searched. Results come
            // in pre-order: each match comes before the matches beneath it, and siblings come in
            // child-index order.
            DependencyObject child = null;
            List<T> childList = new List<T>();

            // GetChildrenCount is read again on each pass. On an element with no visual children
            // the body never runs, and the empty list ends that branch of the recursion.
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                // The is test guards the cast, and the exact-type test narrows the match further.
                // Example: with T = Control and typename = typeof(TextBox), only TextBox instances
                // pass, although every Control passes the first test.
                if (child is T && (((T)child).GetType() == typename))
                {
                    childList.Add((T)child);
                }
                // The recursion runs for every child, matched or not, so matches nested inside a
                // matched element are also returned. Example: a Grid holding a Border that holds a
                // TextBox gives [TextBox] for T = TextBox, found by going through the Border.
                childList.AddRange(GetChildObjects<T>(child, typename));
            }
            return childList;
        }

        /// <summary>
        /// 获得父元素对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public T GetParentObject<T>(DependencyObject obj) where T : FrameworkElement
        {
            // The search starts at the parent, so obj itself is never returned even when it is a
            // T. Only the visual tree is walked, so an element that has no visual parent gives
            // null at once.
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                // This is test also accepts subclasses of T, unlike GetChildObjects, which
                // requires the exact type.
                if (parent is T)
                {
                    return (T)parent;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            // Reached when the walk passes the root of the visual tree without meeting a T.
            return null;
        }

        /// <summary>
        /// 获得DataGrid数据库列表控件指定（Row，Column）坐标位置上的控件元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="gridList"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <returns></returns>
        public List<T> GetControlsFromGridData<T>(DataGrid gridList, int Row, int Column) where T : FrameworkElement
        {
            // Passing typeof(T) as the type filter means only controls whose runtime type is
            // exactly T are returned, not subclasses. The search covers the whole visual subtree
            // of the cell that DataGridPlus.GetCell gives for (Row, Column), and the cell itself
            // is not tested.
            List<T> objs = this.GetChildObjects<T>(DataGridPlus.GetCell(gridList, Row, Column), typeof(T));

            return objs;
        }

        /// <summary>
        /// 获得DataGrid数据库列表控件指定（Row，Column）坐标位置上的控件行
        /// </summary>
        /// <param name="gridList"></param>
        /// <param name="Row"></param>
        /// <returns></returns>
        public DataGridRow GetDataGridRow(DataGrid gridList, int Row)
        {
            // Returns whatever DataGridPlus.GetRow gives for this index, with no extra checks.
            DataGridRow obj = DataGridPlus.GetRow(gridList, Row);

            return obj;
        }

        /// <summary>
        /// 获得DataGrid数据库单元列表
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public List<DataGridCell> GetCellsFromRow(DataGrid dataGrid, int rowIndex)
        {
            // When DataGridPlus.GetRow yields no row, the method returns null rather than an empty
            // list, so callers must test for null before counting cells.
            var row = DataGridPlus.GetRow(dataGrid, rowIndex);
            if (row != null)
            {
                // The cells of a row are containers generated by the DataGridCellsPresenter inside
                // the row's visual tree. Index c in its generator lines up with index c in
                // dataGrid.Columns.
                DataGridCellsPresenter presenter = DataGridPlus.GetVisualChild<DataGridCellsPresenter>(row);
                List<DataGridCell> returnCells = new List<DataGridCell>();

                // One entry is added per column, so a returned list always has Columns.Count
                // entries in column order.
                for (int c = 0; c < dataGrid.Columns.Count; c++)
                {
                    DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(c);
                    // With column virtualisation, a cell that is off screen has no container yet
                    // and ContainerFromIndex gives null. Scrolling that row and column into view
                    // makes the grid generate it, and the lookup is then repeated once. The second
                    // result is the one added.
                    if (cell == null)
                    {
                        dataGrid.ScrollIntoView(row, dataGrid.Columns[c]);
                        cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(c);
                    }
                    returnCells.Add(cell);
                }

                return returnCells;
            }

            return null;
        }

        /// <summary>
        /// 获得DataGrid数据库列表控件指定（Row，Column）坐标位置上的单元控件
        /// </summary>
        /// <param name="gridList"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <returns></returns>
        public DataGridCell GetDataGridCell(DataGrid gridList, int Row, int Column)
        {
            // Returns the cell that DataGridPlus.GetCell gives for (Row, Column), with no extra
            // checks.
            DataGridCell obj = DataGridPlus.GetCell(gridList, Row, Column);

            return obj;
        }

        /// <summary>
        /// 获得DataGrid数据库列表控件指定（Row，Column）坐标位置上的单元控件上的文本
        /// </summary>
        /// <param name="gridList"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        public string GetDataGridCellText(DataGrid gridList, int Row, int Column)
        {
            // The text starts empty, so content that is neither a TextBlock nor a TextBox, such as
            // the ContentPresenter of a template column, yields "" rather than null.
            string text = "";
            DataGridCell dgc = DataGridPlus.GetCell(gridList, Row, Column);
            // A DataGridTextColumn cell holds a TextBlock while displaying and a TextBox while
            // being edited, so these two tests cover both states of a text column.
            if (dgc.Content is TextBlock)
            {
                text = (dgc.Content as TextBlock).Text;
            }
            else if (dgc.Content is TextBox)
            {
                text = (dgc.Content as TextBox).Text;
            }

            return text;
        }

        /// <summary>
        /// 获得DataGrid数据库列表控件指定单元控件上的文本
        /// </summary>
        /// <param name="gridList"></param>
        /// <param name="dgc"></param>
        public string GetDataGridCellText(DataGrid gridList, DataGridCell dgc)
        {
            // Reads the text by the same rules as the row/column overload, for a cell the caller
            // already holds.
            string text = "";
            if (dgc.Content is TextBlock)
            {
                text = (dgc.Content as TextBlock).Text;
            }
            else if (dgc.Content is TextBox)
            {
                text = (dgc.Content as TextBox).Text;
            }

            return text;
        }

        /// <summary>
        /// 设置DataGrid数据库列表控件指定（Row，Column）坐标位置上的单元控件上的文本
        /// </summary>
        /// <param name="gridList"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="text"></param>
        public void SetDataGridCellText(DataGrid gridList, int Row, int Column, string text)
        {
            // The cell is looked up through DataGridPlus.GetCell again for each test and each
            // assignment. Only the Text of the displayed element is written. Content that is
            // neither a TextBlock nor a TextBox is left unchanged, and nothing reports that case.
            if (DataGridPlus.GetCell(gridList, Row, Column).Content is TextBlock)
            {
                (DataGridPlus.GetCell(gridList, Row, Column).Content as TextBlock).Text = text;
            }
            else if (DataGridPlus.GetCell(gridList, Row, Column).Content is TextBox)
            {
                (DataGridPlus.GetCell(gridList, Row, Column).Content as TextBox).Text = text;
            }
        }

        /// <summary>
        /// 设置DataGrid数据库列表控件指定单元控件上的文本
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="text"></param>
        public void SetDataGridCellText(DataGridCell dgc, string text)
        {
            // Writes by the same rule as the row/column overload, for a cell the caller already
            // holds.
            if (dgc.Content is TextBlock)
            {
                (dgc.Content as TextBlock).Text = text;
            }
            else if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).Text = text;
            }
        }

        /// <summary>
        /// 获得DataGrid数据库列表控件中列当前位置上的单元控件
        /// </summary>
        /// <param name="gridList"></param>
        /// <returns></returns>
        public DataGridCell GetDataGridCellFromCurrentCellInfo(DataGrid gridList)
        {
            // CurrentCell.Item is the data item, so IndexOf gives its position in Items. The
            // result is -1 when no cell is current or when the item is not in Items.
            int row = gridList.Items.IndexOf(gridList.CurrentCell.Item);
            // Columns.IndexOf gives the position in the Columns collection. After the user
            // reorders columns, this can differ from the on-screen DisplayIndex used by
            // GetRowColumnIndexFromCell.
            int column = gridList.Columns.IndexOf(gridList.CurrentCell.Column);

            // Either index being -1 means there is no usable current cell. In that case null is
            // returned instead of calling GetDataGridCell with a negative index.
            if (column == -1 || row == -1)
            {
                return null;
            }

            // GetDataGridCell takes the Columns index found above, not a display position.
            DataGridCell currentCell = this.GetDataGridCell(gridList, row, column);
            return currentCell;
        }

        /// <summary>
        /// 获得DataGrid数据库列表控件中指定DataGridCell单元格的行列索引
        /// </summary>
        /// <param name="dg"></param>
        /// <param name="dgc"></param>
        /// <returns></returns>
        public int[] GetRowColumnIndexFromCell(DataGrid dg, DataGridCell dgc)
        {
            // The result always has two entries: [0] is the row's index in Items and [1] is the
            // column's DisplayIndex.
            int[] indexes = new int[2];

            // A DataGridCellInfo built from a cell carries that cell's data item and column.
            DataGridCellInfo dgci = new DataGridCellInfo(dgc);

            // This is -1 when the cell's item is not found in Items.
            int row_index = dg.Items.IndexOf(dgci.Item);
            // The column number is the DisplayIndex, which is the on-screen position and not the
            // position in Columns. Example: after the user drags the third column to the front,
            // this reports 0, while Columns.IndexOf would report 2.
            int column_display_index = dgci.Column.DisplayIndex;

            indexes[0] = row_index;
            indexes[1] = column_display_index;

            return indexes;
        }

        /// <summary>
        /// 创建Tree列表控件项
        /// </summary>
        /// <param name="value"></param>
        /// <param name="btmapImg"></param>
        /// <param name="itemHeight"></param>
        /// <returns></returns>
        public StackPanel CreateTreeViewItem(object value, BitmapImage btmapImg, double itemHeight)
        {
            // Builds a header panel of the given height, laid out left to right: an optional icon,
            // then the value's text.
            StackPanel stackPanel = new StackPanel();
            stackPanel.Height = itemHeight;
            stackPanel.Orientation = Orientation.Horizontal;

            TextBlock txt;
            if (btmapImg != null)
            {
                // The icon is fixed at 12 by 12, with a right margin of 5 as a gap before the
                // text.
                System.Windows.Controls.Image imgItem = new System.Windows.Controls.Image();
                imgItem.Source = btmapImg;
                imgItem.Width = 12;
                imgItem.Height = 12;
                imgItem.Margin = new Thickness(0, 0, 5, 0);
                stackPanel.Children.Add(imgItem);

                // The TextBlock is built the same way with or without an icon: font size 12,
                // centred in the panel, with black as its final foreground.
                txt = new TextBlock();
                txt.FontSize = 12;
                txt.Foreground = new SolidColorBrush(Color.FromRgb(255, 59, 59));
                // ToString is called on value directly, so value must not be null.
                txt.Text = value.ToString();
                txt.VerticalAlignment = VerticalAlignment.Center;
                txt.HorizontalAlignment = HorizontalAlignment.Center;
                txt.Foreground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                // Same TextBlock as in the icon branch. Only the presence of the image differs
                // between the two branches.
                txt = new TextBlock();
                txt.FontSize = 12;
                txt.Foreground = new SolidColorBrush(Color.FromRgb(255, 59, 59));
                txt.Text = value.ToString();
                txt.VerticalAlignment = VerticalAlignment.Center;
                txt.HorizontalAlignment = HorizontalAlignment.Center;
                txt.Foreground = new SolidColorBrush(Colors.Black);
            }
            // The text is added after the optional image, so the icon appears to its left.
            stackPanel.Children.Add(txt);
            return stackPanel;
        }

        /// <summary>
        /// 设置上下文菜单的高度
        /// </summary>
        /// <param name="cm"></param>
        public void SetContextMenuHeight(ContextMenu cm)
        {
            // Allows 35 per item plus 16 (6 + 10). Example: 4 items give 4 * 35 + 16 = 156. Only
            // MinHeight is set, so the menu can still grow taller than this.
            cm.MinHeight = cm.Items.Count * 35 + 6 + 10;
        }

        /// <summary>
        /// 复制表格
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public Table copyFlowTable(Table source)
        {
            // Makes a deep copy by round-tripping through XAML text: the table is serialised and
            // the text is parsed into a new object tree, so the copy shares no elements with the
            // source. Only what XamlWriter writes carries over, so event handlers attached to the
            // source are not copied.
            string str = XamlWriter.Save(source);
            return XamlReader.Parse(str) as Table;
        }

        /// <summary>
        /// 按钮图片进行灰度化处理
        /// </summary>
        /// <param name="img"></param>
        public void SetGrayscale(System.Windows.Controls.Image img)
        {
            // The image is disabled together with the grey look, and SetDefalut turns IsEnabled
            // back on.
            img.IsEnabled = false;
            // The converter is set up between BeginInit and EndInit, so Source and
            // DestinationFormat take effect together when EndInit runs.
            FormatConvertedBitmap bitmap = new FormatConvertedBitmap();
            bitmap.BeginInit();
            // The converter wraps the image's current source. SetDefalut later reads that wrapped
            // source back through FormatConvertedBitmap.Source.
            bitmap.Source = img.Source as BitmapSource;
            // Gray32Float is a single-channel grey format, so colour is dropped in the converted
            // image.
            bitmap.DestinationFormat = PixelFormats.Gray32Float;
            bitmap.EndInit();
            // The swap is queued at Background priority, so it runs after higher-priority
            // dispatcher work instead of at once. Code that reads img.Source right after this call
            // still sees the original image.
            img.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                img.Source = bitmap;
            }));
        }

        /// <summary>
        /// 按钮图片进行默认化处理
        /// </summary>
        /// <param name="img"></param>
        public void SetDefalut(System.Windows.Controls.Image img)
        {
            // The image is rebuilt from the text of its current Source, or of the original image
            // when SetGrayscale has replaced it. The one-argument Uri constructor accepts only an
            // absolute URI, so that text must be one.
            img.IsEnabled = true;
            // BeginInit and EndInit make the image load from UriSource in one step.
            BitmapImage btm = new BitmapImage();
            btm.BeginInit();
            // The ?? falls back to img.Source itself when it is not a FormatConvertedBitmap. An
            // image that was never greyed is therefore rebuilt from its own source.
            btm.UriSource = new Uri(((img.Source as FormatConvertedBitmap)?.Source ?? img.Source).ToString());
            btm.EndInit();
            // The new BitmapImage replaces the grey converter outright, so a later SetGrayscale
            // wraps this fresh image.
            img.Source = btm;
        }

        /// <summary>
        /// 构造树形列表控件，使用静态资源信息
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="lstMenu"></param>
        public void GreateTreeView(System.Windows.Controls.TreeView tree, List<M_sys_menu> lstMenu)
        {
            // lstFatherMotherMenu holds the data items by depth. lstFatherMotherMenu_tree holds,
            // at the same [level][index], the TreeViewItem built for each item, and this pairing
            // is how a child finds its parent's control.
            List<List<M_sys_menu>> lstFatherMotherMenu = new List<List<M_sys_menu>>();
            List<List<TreeViewItem>> lstFatherMotherMenu_tree = new List<List<TreeViewItem>>();
            // The tree is cleared first, so each call rebuilds it from scratch and items added
            // before are dropped.
            tree.Items.Clear();

            // Roots are items whose pId matches the id of no other item in the list, so an item
            // whose pId equals its own id is a root too. rank goes through Convert.ToInt32, so it
            // must be numeric text or a number, and null counts as 0. Items with equal rank keep
            // their input order because OrderBy is stable.
            List<M_sys_menu> children = lstMenu.Where(c => !lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId))//查找初始目录(父id在lstMenu中没有出现的数据)
                .OrderBy(c => Convert.ToInt32(c.rank))//升序
                .ToList();
            // Level 0 is always added, even when empty, so the loop below can always read the last
            // level.
            lstFatherMotherMenu.Add(children);//第一级(最初级)是一级目录

            //除第一级外剩余的所有父子级关系树
            lstMenu = lstMenu.Where(c => lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId)).ToList();
            // The list filtered just above comes from ToList, so it is a new list and the removals
            // below never touch the caller's list. It keeps only items whose pId is the id of some
            // other item, which are exactly the items that are not roots. Each pass moves into a
            // new level the items whose parent is in the deepest level built so far, so the levels
            // grow one depth per pass. The loop exits only once every kept item has been placed,
            // so each one must reach a root through its pId chain. Example: A(id 1, pId 0), B(2, 1), C(3, 2) and D(4, 1) give
            // the levels [A], [B, D], [C]. An empty input gives one empty level and an empty tree.
            while (true)
            {
                // lst collects the items placed in this pass, which become the next level.
                List<M_sys_menu> lst = new List<M_sys_menu>();
                for (int i = 0; i < lstMenu.Count; i++)
                {
                    // iIndex is the number of levels so far, so iIndex - 1 is the deepest level. A
                    // pass only matches parents from that level.
                    int iIndex = lstFatherMotherMenu.Count;
                    bool blRlt = false;
                    for (int j = 0; j < lstFatherMotherMenu[iIndex - 1].Count; j++)
                    {
                        // The first matching parent ends the inner search, so each item is placed
                        // once per pass even if several items in the level share its parent's id.
                        if (lstMenu[i].pId == lstFatherMotherMenu[iIndex - 1][j].id)
                        {
                            lst.Add(lstMenu[i]);
                            blRlt = true;
                            break;
                        }
                    }

                    if (blRlt)
                    {
                        // Removing an item during the forward loop shifts later items down by one.
                        // Stepping i back makes the loop look at the same index again, so no item
                        // is skipped.
                        lstMenu.RemoveAt(i);
                        i -= 1;
                    }
                }
                // A pass that placed nothing adds no level, so every stored level is non-empty
                // except possibly level 0.
                if (lst.Count > 0)
                {
                    // Siblings within a level are ordered by numeric rank, as the roots are.
                    // Convert.ToInt32 throws on text that is not a number.
                    lst = lst.OrderBy(c => Convert.ToInt32(c.rank)).ToList();
                    lstFatherMotherMenu.Add(lst);
                }
                if (lstMenu.Count == 0)
                {
                    break;
                }
            }

            //将数据树列表转换为控件树列表并绑定在TreeView控件上
            for (int i = 0; i < lstFatherMotherMenu.Count; i++)
            {
                // Controls for this level are kept in the same order as the data level, so index k
                // here matches index k in lstFatherMotherMenu[i].
                List<TreeViewItem> lstGATreeItem = new List<TreeViewItem>();

                for (int j = 0; j < lstFatherMotherMenu[i].Count; j++)
                {
                    TreeViewItem tvItem = new TreeViewItem();
                    // icon is read as a relative URI. A menu without an icon gets no image, since
                    // an empty URI names no resource to load.
                    BitmapImage btmapImg = string.IsNullOrEmpty(lstFatherMotherMenu[i][j].icon) ? null : new BitmapImage(new Uri(lstFatherMotherMenu[i][j].icon, UriKind.Relative));
                    // The header is a 30-high panel made by CreateTreeViewItem, with menuName as
                    // its text.
                    StackPanel treeItem = App.ctrl.CreateTreeViewItem(lstFatherMotherMenu[i][j].menuName, btmapImg, 30);
                    tvItem.Header = treeItem;
                    // Tag keeps the source M_sys_menu, so event handlers can get the record back
                    // from the TreeViewItem.
                    tvItem.Tag = lstFatherMotherMenu[i][j];
                    lstGATreeItem.Add(tvItem);

                    // Roots go straight into the TreeView. Deeper items are attached to the
                    // control of their parent in the previous level.
                    if (i == 0)
                    {
                        tree.Items.Add(tvItem);
                    }
                    else
                    {
                        // Searches the previous level for the item whose id equals this pId. That
                        // level's controls were stored before this level began, so
                        // lstFatherMotherMenu_tree[i - 1][k] is the parent's TreeViewItem.
                        // Example: with levels [A], [B, D], [C], C's pId 2 matches B at index 0 of
                        // level 1, so C goes under B.
                        for (int k = 0; k < lstFatherMotherMenu[i - 1].Count; k++)
                        {
                            if (lstFatherMotherMenu[i][j].pId == lstFatherMotherMenu[i - 1][k].id)
                            {
                                lstFatherMotherMenu_tree[i - 1][k].Items.Add(tvItem);
                                break;
                            }
                        }
                    }
                }

                // The level's controls are stored only once the level is done, ready for the next
                // level to look up its parents.
                lstFatherMotherMenu_tree.Add(lstGATreeItem);
            }
        }

        /// <summary>
        /// 构造树形列表控件，直接使用缓存数据源的内容
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="lstMenu"></param>
        public void GreateTreeViewFromDataSource(TreeView tree, List<M_sys_menu> lstMenu)
        {
            // Splits the list into levels as GreateTreeView does, but builds a tree of new
            // M_sys_menu copies linked through Children and binds it through ItemsSource instead
            // of creating TreeViewItem controls. WPF rejects ItemsSource while Items holds
            // directly added entries, so the TreeView must not have been filled through Items.
            List<List<M_sys_menu>> lstFatherMotherMenu = new List<List<M_sys_menu>>();
            List<List<TreeViewItem>> lstFatherMotherMenu_tree = new List<List<TreeViewItem>>();

            // As in GreateTreeView, the item's own id is left out of the test. An item whose pId
            // equals its id therefore becomes a root here.
            List<M_sys_menu> children = lstMenu.Where(c => !lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId))//查找初始目录(父id在lstMenu中没有出现的数据)
              .OrderBy(c => Convert.ToInt32(c.rank))//升序
              .ToList();
            // The roots, sorted by numeric rank, form level 0, which exists even when empty.
            lstFatherMotherMenu.Add(children);//第一级(最初级)是一级目录

            //除第一级外剩余的所有父子级关系树
            lstMenu = lstMenu.Where(c => lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId)).ToList();
            // Groups the remaining items one depth per pass, and sorts each level by rank, exactly
            // as GreateTreeView does.
            while (true)
            {
                List<M_sys_menu> lst = new List<M_sys_menu>();
                for (int i = 0; i < lstMenu.Count; i++)
                {
                    int iIndex = lstFatherMotherMenu.Count;
                    bool blRlt = false;
                    for (int j = 0; j < lstFatherMotherMenu[iIndex - 1].Count; j++)
                    {
                        if (lstMenu[i].pId == lstFatherMotherMenu[iIndex - 1][j].id)
                        {
                            lst.Add(lstMenu[i]);
                            blRlt = true;
                            break;
                        }
                    }

                    if (blRlt)
                    {
                        lstMenu.RemoveAt(i);
                        i -= 1;
                    }
                }
                if (lst.Count > 0)
                {
                    lst = lst.OrderBy(c => Convert.ToInt32(c.rank)).ToList();
                    lstFatherMotherMenu.Add(lst);
                }
                if (lstMenu.Count == 0)
                {
                    break;
                }
            }

            //将数据树列表转换为控件树列表并绑定在TreeView控件上
            M_sys_menu msm = new M_sys_menu();
            // msm is a holder whose Children become the TreeView's top entries. msm_Item mirrors
            // the levels: its Children entry i is a holder whose Children are the copies made for
            // level i, in the same order as lstFatherMotherMenu[i], so a parent copy can be found
            // by level and index.
            M_sys_menu msm_Item = new M_sys_menu();
            for (int i = 0; i < lstFatherMotherMenu.Count; i++)
            {
                // Holds this level's copies. It is appended to msm_Item only after the whole level
                // is done.
                M_sys_menu tree_Item = new M_sys_menu();
                for (int j = 0; j < lstFatherMotherMenu[i].Count; j++)
                {
                    // Each record is copied into a new object. The copies are what get linked and
                    // bound, and the input objects' own Children are not used.
                    M_sys_menu m_sys_menu = new M_sys_menu();
                    m_sys_menu.id = lstFatherMotherMenu[i][j].id;
                    m_sys_menu.menuName = lstFatherMotherMenu[i][j].menuName;
                    m_sys_menu.description = lstFatherMotherMenu[i][j].description;
                    m_sys_menu.pId = lstFatherMotherMenu[i][j].pId;
                    m_sys_menu.useType = lstFatherMotherMenu[i][j].useType;
                    m_sys_menu.windowName = lstFatherMotherMenu[i][j].windowName;
                    m_sys_menu.openWay = lstFatherMotherMenu[i][j].openWay;
                    m_sys_menu.menuUrl = lstFatherMotherMenu[i][j].menuUrl;
                    m_sys_menu.rank = lstFatherMotherMenu[i][j].rank;
                    m_sys_menu.icon = lstFatherMotherMenu[i][j].icon;
                    // mark becomes display text: "True" or "启用" give "启用", and any other value,
                    // null included, gives "禁用".
                    m_sys_menu.mark = (lstFatherMotherMenu[i][j].mark == "True" || lstFatherMotherMenu[i][j].mark == "启用") ? "启用" : "禁用";
                    m_sys_menu.creator = lstFatherMotherMenu[i][j].creator;
                    m_sys_menu.createTime = lstFatherMotherMenu[i][j].createTime;
                    m_sys_menu.updateBy = lstFatherMotherMenu[i][j].updateBy;
                    m_sys_menu.updateTime = lstFatherMotherMenu[i][j].updateTime;
                    m_sys_menu.pName = lstFatherMotherMenu[i][j].pName;
                    // Level records the depth, which is 0 for roots.
                    m_sys_menu.Level = i;
                    tree_Item.Children.Add(m_sys_menu);

                    // Root copies become direct children of msm. Deeper copies are attached under
                    // their parent's copy.
                    if (i == 0)
                    {
                        msm.Children.Add(m_sys_menu);
                    }
                    else
                    {
                        for (int k = 0; k < lstFatherMotherMenu[i - 1].Count; k++)
                        {
                            if (lstFatherMotherMenu[i][j].pId == lstFatherMotherMenu[i - 1][k].id)
                            {
                                // pId and pName are set from the matched parent, so pName becomes
                                // the parent's menuName whatever the input item carried. The
                                // parent copy is reached as msm_Item.Children[i - 1].Children[k]
                                // through ElementAt, which works because that level's holder kept
                                // its copies in the order of lstFatherMotherMenu[i - 1].
                                m_sys_menu.pId = lstFatherMotherMenu[i - 1][k].id;
                                m_sys_menu.pName = lstFatherMotherMenu[i - 1][k].menuName;
                                (((msm_Item.Children).ElementAt<M_sys_menu>(i - 1)).Children).ElementAt<M_sys_menu>(k).Children.Add(m_sys_menu);
                                break;
                            }
                        }
                    }
                }

                // Stored after the level is complete, so the next level can index into it.
                msm_Item.Children.Add(tree_Item);
            }
            // Binds the root copies. Deeper levels are reached through each copy's Children.
            tree.ItemsSource = msm.Children;
        }

        /// <summary>
        /// 构造树形列表控件，直接使用缓存数据源的内容 At MainWindow
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="lstMenu"></param>
        public void GreateTreeViewFromDataSourceAtMainWindow(TreeView tree, List<M_sys_menu> lstMenu)
        {
            // Builds the same bound copy tree as GreateTreeViewFromDataSource. It also stores
            // display values on each copy as text: font size, height, border brush and two
            // visibility strings, all chosen by depth and position.
            List<List<M_sys_menu>> lstFatherMotherMenu = new List<List<M_sys_menu>>();
            List<List<TreeViewItem>> lstFatherMotherMenu_tree = new List<List<TreeViewItem>>();

            // Root selection follows GreateTreeView: the item's own id is left out of the parent
            // test, and rank must convert to an integer.
            List<M_sys_menu> children = lstMenu.Where(c => !lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId))//查找初始目录(父id在lstMenu中没有出现的数据)
              .OrderBy(c => Convert.ToInt32(c.rank))//升序
              .ToList();
            lstFatherMotherMenu.Add(children);//第一级(最初级)是一级目录

            //除第一级外剩余的所有父子级关系树
            lstMenu = lstMenu.Where(c => lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId)).ToList();
            // The level grouping is the same as in GreateTreeView, so every non-root item must
            // lead to a root through its pId chain.
            while (true)
            {
                List<M_sys_menu> lst = new List<M_sys_menu>();
                for (int i = 0; i < lstMenu.Count; i++)
                {
                    int iIndex = lstFatherMotherMenu.Count;
                    bool blRlt = false;
                    for (int j = 0; j < lstFatherMotherMenu[iIndex - 1].Count; j++)
                    {
                        if (lstMenu[i].pId == lstFatherMotherMenu[iIndex - 1][j].id)
                        {
                            lst.Add(lstMenu[i]);
                            blRlt = true;
                            break;
                        }
                    }

                    if (blRlt)
                    {
                        lstMenu.RemoveAt(i);
                        i -= 1;
                    }
                }
                if (lst.Count > 0)
                {
                    lst = lst.OrderBy(c => Convert.ToInt32(c.rank)).ToList();
                    lstFatherMotherMenu.Add(lst);
                }
                if (lstMenu.Count == 0)
                {
                    break;
                }
            }

            //将数据树列表转换为控件树列表并绑定在TreeView控件上
            M_sys_menu msm = new M_sys_menu();
            // msm holds the bound root copies. msm_Item holds one holder per level, indexed the
            // same way as lstFatherMotherMenu.
            M_sys_menu msm_Item = new M_sys_menu();
            // blFirst marks the first root met. Roots are in rank order, so that is the root with
            // the lowest rank.
            bool blFirst = true;
            for (int i = 0; i < lstFatherMotherMenu.Count; i++)
            {
                M_sys_menu tree_Item = new M_sys_menu();
                for (int j = 0; j < lstFatherMotherMenu[i].Count; j++)
                {
                    M_sys_menu m_sys_menu = new M_sys_menu();
                    m_sys_menu.id = lstFatherMotherMenu[i][j].id;
                    m_sys_menu.menuName = lstFatherMotherMenu[i][j].menuName;
                    m_sys_menu.description = lstFatherMotherMenu[i][j].description;
                    m_sys_menu.pId = lstFatherMotherMenu[i][j].pId;
                    m_sys_menu.useType = lstFatherMotherMenu[i][j].useType;
                    m_sys_menu.windowName = lstFatherMotherMenu[i][j].windowName;
                    m_sys_menu.openWay = lstFatherMotherMenu[i][j].openWay;
                    m_sys_menu.menuUrl = lstFatherMotherMenu[i][j].menuUrl;
                    m_sys_menu.rank = lstFatherMotherMenu[i][j].rank;
                    m_sys_menu.icon = lstFatherMotherMenu[i][j].icon;
                    m_sys_menu.mark = (lstFatherMotherMenu[i][j].mark == "True" || lstFatherMotherMenu[i][j].mark == "启用") ? "启用" : "禁用";
                    m_sys_menu.creator = lstFatherMotherMenu[i][j].creator;
                    m_sys_menu.createTime = lstFatherMotherMenu[i][j].createTime;
                    m_sys_menu.updateBy = lstFatherMotherMenu[i][j].updateBy;
                    m_sys_menu.updateTime = lstFatherMotherMenu[i][j].updateTime;
                    m_sys_menu.pName = lstFatherMotherMenu[i][j].pName;
                    m_sys_menu.Level = i;

                    // Example: a level-1 item gets font size 16 and height 35, while every level
                    // from 2 down gets 14 and 30.
                    switch (i)
                    { //菜单字体和高度一级一级递减
                        case 0:
                            {
                                m_sys_menu.fontSize = "18";
                                m_sys_menu.height = "40";
                                break;
                            }
                        case 1:
                            {
                                m_sys_menu.fontSize = "16";
                                m_sys_menu.height = "35";
                                break;
                            }
                        case 2:
                            {
                                m_sys_menu.fontSize = "14";
                                m_sys_menu.height = "30";
                                break;
                            }
                        default:
                            {
                                m_sys_menu.fontSize = "14";
                                m_sys_menu.height = "30";
                                break;
                            }
                    }
                    // Every copy starts with this lighter brush, and for roots the choice below
                    // may replace it.
                    m_sys_menu.borderBrush = "#8DB6FF";

                    tree_Item.Children.Add(m_sys_menu);

                    if (i == 0)
                    {
                        msm.Children.Add(m_sys_menu);
                        // The two visibility strings are always opposite: roots get visible
                        // "Visible" and visible_sj "Collapsed", and deeper items get the reverse.
                        m_sys_menu.visible = "Visible";
                        m_sys_menu.visible_sj = "Collapsed";


                        // Only the first root keeps "#8DB6FF", and every later root gets
                        // "#4C83DE". Example: roots R1, R2, R3 in rank order get #8DB6FF, #4C83DE,
                        // #4C83DE.
                        if (blFirst)
                        {
                            blFirst = false;
                            m_sys_menu.borderBrush = "#8DB6FF";
                        }
                        else
                        {
                            m_sys_menu.borderBrush = "#4C83DE";
                        }
                    }
                    else
                    {
                        m_sys_menu.visible = "Collapsed";
                        m_sys_menu.visible_sj = "Visible";
                        // The parent lookup and the overwrite of pId and pName work as in
                        // GreateTreeViewFromDataSource.
                        for (int k = 0; k < lstFatherMotherMenu[i - 1].Count; k++)
                        {
                            if (lstFatherMotherMenu[i][j].pId == lstFatherMotherMenu[i - 1][k].id)
                            {
                                m_sys_menu.pId = lstFatherMotherMenu[i - 1][k].id;
                                m_sys_menu.pName = lstFatherMotherMenu[i - 1][k].menuName;
                                (((msm_Item.Children).ElementAt<M_sys_menu>(i - 1)).Children).ElementAt<M_sys_menu>(k).Children.Add(m_sys_menu);
                                break;
                            }
                        }
                    }
                }

                msm_Item.Children.Add(tree_Item);
            }

            // A separator entry is appended after the roots. It is a bare M_sys_menu with only a
            // brush and a height of "1", so the bound list has one more entry than there are
            // roots, and the separator's other fields keep their defaults.
            M_sys_menu borderMenu = new M_sys_menu();
            borderMenu.borderBrush = "#4C83DE";
            borderMenu.height = "1";
            msm.Children.Add(borderMenu);

            // Binds the root copies together with the separator, which comes last.
            tree.ItemsSource = msm.Children;
        }

        /// <summary>
        /// 构造树形列表控件，直接使用缓存数据源的内容 At MainWindow For ClientSource
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="lstMenu"></param>
        public void GreateTreeViewFromDataSourceAtMainWindowClient(TreeView tree, List<M_sys_menu> lstMenu)
        {
            // Works like GreateTreeViewFromDataSourceAtMainWindow, with smaller fonts (13, 12,
            // then 11) and a foreground value copied onto every item.
            List<List<M_sys_menu>> lstFatherMotherMenu = new List<List<M_sys_menu>>();
            List<List<TreeViewItem>> lstFatherMotherMenu_tree = new List<List<TreeViewItem>>();

            List<M_sys_menu> children = lstMenu.Where(c => !lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId))//查找初始目录(父id在lstMenu中没有出现的数据)
              .OrderBy(c => Convert.ToInt32(c.rank))//升序
              .ToList();
            lstFatherMotherMenu.Add(children);//第一级(最初级)是一级目录

            //除第一级外剩余的所有父子级关系树
            lstMenu = lstMenu.Where(c => lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId)).ToList();
            while (true)
            {
                List<M_sys_menu> lst = new List<M_sys_menu>();
                for (int i = 0; i < lstMenu.Count; i++)
                {
                    int iIndex = lstFatherMotherMenu.Count;
                    bool blRlt = false;
                    for (int j = 0; j < lstFatherMotherMenu[iIndex - 1].Count; j++)
                    {
                        if (lstMenu[i].pId == lstFatherMotherMenu[iIndex - 1][j].id)
                        {
                            lst.Add(lstMenu[i]);
                            blRlt = true;
                            break;
                        }
                    }

                    if (blRlt)
                    {
                        lstMenu.RemoveAt(i);
                        i -= 1;
                    }
                }
                if (lst.Count > 0)
                {
                    lst = lst.OrderBy(c => Convert.ToInt32(c.rank)).ToList();
                    lstFatherMotherMenu.Add(lst);
                }
                if (lstMenu.Count == 0)
                {
                    break;
                }
            }

            //将数据树列表转换为控件树列表并绑定在TreeView控件上
            M_sys_menu msm = new M_sys_menu();
            M_sys_menu msm_Item = new M_sys_menu();
            bool blFirst = true;
            for (int i = 0; i < lstFatherMotherMenu.Count; i++)
            {
                M_sys_menu tree_Item = new M_sys_menu();
                for (int j = 0; j < lstFatherMotherMenu[i].Count; j++)
                {
                    M_sys_menu m_sys_menu = new M_sys_menu();
                    m_sys_menu.id = lstFatherMotherMenu[i][j].id;
                    m_sys_menu.menuName = lstFatherMotherMenu[i][j].menuName;
                    m_sys_menu.description = lstFatherMotherMenu[i][j].description;
                    m_sys_menu.pId = lstFatherMotherMenu[i][j].pId;
                    m_sys_menu.useType = lstFatherMotherMenu[i][j].useType;
                    m_sys_menu.windowName = lstFatherMotherMenu[i][j].windowName;
                    m_sys_menu.openWay = lstFatherMotherMenu[i][j].openWay;
                    m_sys_menu.menuUrl = lstFatherMotherMenu[i][j].menuUrl;
                    m_sys_menu.rank = lstFatherMotherMenu[i][j].rank;
                    m_sys_menu.icon = lstFatherMotherMenu[i][j].icon;
                    m_sys_menu.mark = (lstFatherMotherMenu[i][j].mark == "True" || lstFatherMotherMenu[i][j].mark == "启用") ? "启用" : "禁用";
                    m_sys_menu.creator = lstFatherMotherMenu[i][j].creator;
                    m_sys_menu.createTime = lstFatherMotherMenu[i][j].createTime;
                    m_sys_menu.updateBy = lstFatherMotherMenu[i][j].updateBy;
                    m_sys_menu.updateTime = lstFatherMotherMenu[i][j].updateTime;
                    m_sys_menu.pName = lstFatherMotherMenu[i][j].pName;
                    m_sys_menu.Level = i;
                    // Every copy at every level gets the same value from
                    // LevelToForegroundConverterClientMenu.strColorMain.
                    m_sys_menu.CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;   //更改当前菜单项的字体颜色

                    // The heights are the same as in the main-window version (40, 35, then 30),
                    // and only the font sizes differ.
                    switch (i)
                    { //菜单字体和高度一级一级递减
                        case 0:
                            {
                                m_sys_menu.fontSize = "13";
                                m_sys_menu.height = "40";
                                break;
                            }
                        case 1:
                            {
                                m_sys_menu.fontSize = "12";
                                m_sys_menu.height = "35";
                                break;
                            }
                        case 2:
                            {
                                m_sys_menu.fontSize = "11";
                                m_sys_menu.height = "30";
                                break;
                            }
                        default:
                            {
                                m_sys_menu.fontSize = "11";
                                m_sys_menu.height = "30";
                                break;
                            }
                    }
                    m_sys_menu.borderBrush = "#8DB6FF";

                    tree_Item.Children.Add(m_sys_menu);

                    if (i == 0)
                    {
                        msm.Children.Add(m_sys_menu);
                        m_sys_menu.visible = "Visible";
                        m_sys_menu.visible_sj = "Collapsed";


                        // As in the main-window version, the first root in rank order keeps the
                        // lighter brush, and every later root gets "#4C83DE".
                        if (blFirst)
                        {
                            blFirst = false;
                            m_sys_menu.borderBrush = "#8DB6FF";
                        }
                        else
                        {
                            m_sys_menu.borderBrush = "#4C83DE";
                        }
                    }
                    else
                    {
                        m_sys_menu.visible = "Collapsed";
                        m_sys_menu.visible_sj = "Visible";
                        for (int k = 0; k < lstFatherMotherMenu[i - 1].Count; k++)
                        {
                            if (lstFatherMotherMenu[i][j].pId == lstFatherMotherMenu[i - 1][k].id)
                            {
                                m_sys_menu.pId = lstFatherMotherMenu[i - 1][k].id;
                                m_sys_menu.pName = lstFatherMotherMenu[i - 1][k].menuName;
                                (((msm_Item.Children).ElementAt<M_sys_menu>(i - 1)).Children).ElementAt<M_sys_menu>(k).Children.Add(m_sys_menu);
                                break;
                            }
                        }
                    }
                }

                msm_Item.Children.Add(tree_Item);
            }

            // A separator entry one unit high is added after the roots, as in the main-window
            // version.
            M_sys_menu borderMenu = new M_sys_menu();
            borderMenu.borderBrush = "#4C83DE";
            borderMenu.height = "1";
            msm.Children.Add(borderMenu);

            tree.ItemsSource = msm.Children;
        }

        /// <summary>
        /// 构造组织机构树形列表控件，使用静态资源信息
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="lstOrganization"></param>
        public void GreateTreeViewWithOrganization(System.Windows.Controls.TreeView tree, List<M_sys_organization> lstOrganization)
        {
            // Uses the same level split and control building as GreateTreeView, for organisation
            // records. The header text is orgName and no icon is shown.
            List<List<M_sys_organization>> lstFatherMotherMenu = new List<List<M_sys_organization>>();
            List<List<TreeViewItem>> lstFatherMotherMenu_tree = new List<List<TreeViewItem>>();
            // The tree is cleared first, so each call rebuilds it from scratch.
            tree.Items.Clear();

            // The root test leaves out the item's own id. As in GreateTreeView, an organisation
            // whose pId equals its id is a root.
            List<M_sys_organization> children = lstOrganization.Where(c => !lstOrganization.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId))//查找初始目录(父id在lstMenu中没有出现的数据)
                .OrderBy(c => Convert.ToInt32(c.rank))//升序
                .ToList();
            // The roots, sorted by numeric rank, form level 0.
            lstFatherMotherMenu.Add(children);//第一级(最初级)是一级目录

            //除第一级外剩余的所有父子级关系树
            lstOrganization = lstOrganization.Where(c => lstOrganization.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId)).ToList();
            // Places the remaining organisations one depth per pass, and sorts each level by rank.
            while (true)
            {
                List<M_sys_organization> lst = new List<M_sys_organization>();
                for (int i = 0; i < lstOrganization.Count; i++)
                {
                    int iIndex = lstFatherMotherMenu.Count;
                    bool blRlt = false;
                    for (int j = 0; j < lstFatherMotherMenu[iIndex - 1].Count; j++)
                    {
                        if (lstOrganization[i].pId == lstFatherMotherMenu[iIndex - 1][j].id)
                        {
                            lst.Add(lstOrganization[i]);
                            blRlt = true;
                            break;
                        }
                    }

                    if (blRlt)
                    {
                        lstOrganization.RemoveAt(i);
                        i -= 1;
                    }
                }
                if (lst.Count > 0)
                {
                    lst = lst.OrderBy(c => Convert.ToInt32(c.rank)).ToList();
                    lstFatherMotherMenu.Add(lst);
                }
                if (lstOrganization.Count == 0)
                {
                    break;
                }
            }

            //将数据树列表转换为控件树列表并绑定在TreeView控件上
            for (int i = 0; i < lstFatherMotherMenu.Count; i++)
            {
                List<TreeViewItem> lstGATreeItem = new List<TreeViewItem>();

                for (int j = 0; j < lstFatherMotherMenu[i].Count; j++)
                {
                    TreeViewItem tvItem = new TreeViewItem();
                    BitmapImage btmapImg = null;
                    // A null image makes CreateTreeViewItem build a text-only header 30 high.
                    StackPanel treeItem = App.ctrl.CreateTreeViewItem(lstFatherMotherMenu[i][j].orgName, btmapImg, 30);
                    tvItem.Header = treeItem;
                    // Tag keeps the M_sys_organization record for event handlers.
                    tvItem.Tag = lstFatherMotherMenu[i][j];
                    lstGATreeItem.Add(tvItem);

                    if (i == 0)
                    {
                        tree.Items.Add(tvItem);
                    }
                    else
                    {
                        // Finds the parent in the previous level. Its control sits at the same
                        // index in lstFatherMotherMenu_tree[i - 1].
                        for (int k = 0; k < lstFatherMotherMenu[i - 1].Count; k++)
                        {
                            if (lstFatherMotherMenu[i][j].pId == lstFatherMotherMenu[i - 1][k].id)
                            {
                                lstFatherMotherMenu_tree[i - 1][k].Items.Add(tvItem);
                                break;
                            }
                        }
                    }
                }

                // Stored after the level is done, so the next level can look up its parents.
                lstFatherMotherMenu_tree.Add(lstGATreeItem);
            }
        }

        /// <summary>
        /// 构造树形列表控件，直接使用缓存数据源的组织机构内容
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="lstOrganization"></param>
        public void GreateTreeViewFromDataSourceWithOrganization(TreeView tree, List<M_sys_organization> lstOrganization)
        {
            // The organisation counterpart of GreateTreeViewFromDataSource. It copies each record
            // into a new M_sys_organization, sets Level and the parent's id and orgName, and binds
            // the root copies through ItemsSource.
            List<List<M_sys_organization>> lstFatherMotherMenu = new List<List<M_sys_organization>>();
            List<List<TreeViewItem>> lstFatherMotherMenu_tree = new List<List<TreeViewItem>>();

            // Root selection leaves out the item's own id, so a self-parented organisation becomes
            // a root.
            List<M_sys_organization> children = lstOrganization.Where(c => !lstOrganization.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId))//查找初始目录(父id在lstMenu中没有出现的数据)
              .OrderBy(c => Convert.ToInt32(c.rank))//升序
              .ToList();
            lstFatherMotherMenu.Add(children);//第一级(最初级)是一级目录

            //除第一级外剩余的所有父子级关系树
            lstOrganization = lstOrganization.Where(c => lstOrganization.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId)).ToList();
            // Groups the remaining organisations one depth per pass, with the same loop as
            // GreateTreeView.
            while (true)
            {
                List<M_sys_organization> lst = new List<M_sys_organization>();
                for (int i = 0; i < lstOrganization.Count; i++)
                {
                    int iIndex = lstFatherMotherMenu.Count;
                    bool blRlt = false;
                    for (int j = 0; j < lstFatherMotherMenu[iIndex - 1].Count; j++)
                    {
                        if (lstOrganization[i].pId == lstFatherMotherMenu[iIndex - 1][j].id)
                        {
                            lst.Add(lstOrganization[i]);
                            blRlt = true;
                            break;
                        }
                    }

                    if (blRlt)
                    {
                        lstOrganization.RemoveAt(i);
                        i -= 1;
                    }
                }
                if (lst.Count > 0)
                {
                    lst = lst.OrderBy(c => Convert.ToInt32(c.rank)).ToList();
                    lstFatherMotherMenu.Add(lst);
                }
                if (lstOrganization.Count == 0)
                {
                    break;
                }
            }

            //将数据树列表转换为控件树列表并绑定在TreeView控件上
            M_sys_organization msm = new M_sys_organization();
            // msm holds the bound roots. msm_Item holds one holder per level, in the same order as
            // lstFatherMotherMenu.
            M_sys_organization msm_Item = new M_sys_organization();
            for (int i = 0; i < lstFatherMotherMenu.Count; i++)
            {
                M_sys_organization tree_Item = new M_sys_organization();
                for (int j = 0; j < lstFatherMotherMenu[i].Count; j++)
                {
                    M_sys_organization m_sys_organization = new M_sys_organization();
                    m_sys_organization.id = lstFatherMotherMenu[i][j].id;
                    m_sys_organization.orgName = lstFatherMotherMenu[i][j].orgName;
                    m_sys_organization.orgCode = lstFatherMotherMenu[i][j].orgCode;
                    m_sys_organization.introduction = lstFatherMotherMenu[i][j].introduction;
                    m_sys_organization.pId = lstFatherMotherMenu[i][j].pId;
                    m_sys_organization.rank = lstFatherMotherMenu[i][j].rank;
                    // "True" or "启用" give "启用", and anything else gives "禁用".
                    m_sys_organization.mark = (lstFatherMotherMenu[i][j].mark == "True" || lstFatherMotherMenu[i][j].mark == "启用") ? "启用" : "禁用";
                    m_sys_organization.creator = lstFatherMotherMenu[i][j].creator;
                    m_sys_organization.createTime = lstFatherMotherMenu[i][j].createTime;
                    m_sys_organization.updateBy = lstFatherMotherMenu[i][j].updateBy;
                    m_sys_organization.updateTime = lstFatherMotherMenu[i][j].updateTime;
                    m_sys_organization.pName = lstFatherMotherMenu[i][j].pName;
                    m_sys_organization.Level = i;

                    tree_Item.Children.Add(m_sys_organization);

                    if (i == 0)
                    {
                        msm.Children.Add(m_sys_organization);
                    }
                    else
                    {
                        for (int k = 0; k < lstFatherMotherMenu[i - 1].Count; k++)
                        {
                            if (lstFatherMotherMenu[i][j].pId == lstFatherMotherMenu[i - 1][k].id)
                            {
                                // pName becomes the parent's orgName. The parent copy is reached
                                // by level and index through msm_Item.
                                m_sys_organization.pId = lstFatherMotherMenu[i - 1][k].id;
                                m_sys_organization.pName = lstFatherMotherMenu[i - 1][k].orgName;
                                (((msm_Item.Children).ElementAt<M_sys_organization>(i - 1)).Children).ElementAt<M_sys_organization>(k).Children.Add(m_sys_organization);
                                break;
                            }
                        }
                    }
                }

                // Stored after the level, for the next level's parent lookup.
                msm_Item.Children.Add(tree_Item);
            }
            // Binds the root copies, and deeper levels come in through Children.
            tree.ItemsSource = msm.Children;
        }

        ///********************数据字典模版树程序******************************
        /// <summary>
        /// 构造树形列表控件，使用静态资源信息
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="lstMenu"></param>
        public void GreateTreeViewAtCodeTypeWindow(System.Windows.Controls.TreeView tree, List<M_sys_codeTypeTemplate> lstMenu)
        {
            // Same structure as GreateTreeView, for code-type templates, with typeName as the text
            // and no icon.
            List<List<M_sys_codeTypeTemplate>> lstFatherMotherMenu = new List<List<M_sys_codeTypeTemplate>>();
            List<List<TreeViewItem>> lstFatherMotherMenu_tree = new List<List<TreeViewItem>>();
            // The tree is cleared first, so each call rebuilds it.
            tree.Items.Clear();

            // Code types are ordered by id, not rank, at every level. The root test leaves out the
            // item's own id, so a self-parented entry is a root.
            List<M_sys_codeTypeTemplate> children = lstMenu.Where(c => !lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId))//查找初始目录(父id在lstMenu中没有出现的数据)
                .OrderBy(c => c.id)//升序
                .ToList();
            // The roots, sorted by id, form level 0.
            lstFatherMotherMenu.Add(children);//第一级(最初级)是一级目录

            //除第一级外剩余的所有父子级关系树
            lstMenu = lstMenu.Where(c => lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId)).ToList();
            // Places the remaining templates one depth per pass, with the same loop as
            // GreateTreeView.
            while (true)
            {
                List<M_sys_codeTypeTemplate> lst = new List<M_sys_codeTypeTemplate>();
                for (int i = 0; i < lstMenu.Count; i++)
                {
                    int iIndex = lstFatherMotherMenu.Count;
                    bool blRlt = false;
                    for (int j = 0; j < lstFatherMotherMenu[iIndex - 1].Count; j++)
                    {
                        if (lstMenu[i].pId == lstFatherMotherMenu[iIndex - 1][j].id)
                        {
                            lst.Add(lstMenu[i]);
                            blRlt = true;
                            break;
                        }
                    }

                    if (blRlt)
                    {
                        lstMenu.RemoveAt(i);
                        i -= 1;
                    }
                }
                if (lst.Count > 0)
                {
                    // Each later level is also sorted by id, so no rank conversion happens in this
                    // builder.
                    lst = lst.OrderBy(c => c.id).ToList();
                    lstFatherMotherMenu.Add(lst);
                }
                if (lstMenu.Count == 0)
                {
                    break;
                }
            }

            //将数据树列表转换为控件树列表并绑定在TreeView控件上
            for (int i = 0; i < lstFatherMotherMenu.Count; i++)
            {
                List<TreeViewItem> lstGATreeItem = new List<TreeViewItem>();

                for (int j = 0; j < lstFatherMotherMenu[i].Count; j++)
                {
                    TreeViewItem tvItem = new TreeViewItem();
                    // No image is passed, so CreateTreeViewItem shows the type name only.
                    BitmapImage btmapImg = null;
                    StackPanel treeItem = App.ctrl.CreateTreeViewItem(lstFatherMotherMenu[i][j].typeName, btmapImg, 30);
                    tvItem.Header = treeItem;
                    // Tag keeps the M_sys_codeTypeTemplate record for event handlers.
                    tvItem.Tag = lstFatherMotherMenu[i][j];
                    lstGATreeItem.Add(tvItem);

                    if (i == 0)
                    {
                        tree.Items.Add(tvItem);
                    }
                    else
                    {
                        for (int k = 0; k < lstFatherMotherMenu[i - 1].Count; k++)
                        {
                            // The parent's control sits at index k of the previous level in
                            // lstFatherMotherMenu_tree.
                            if (lstFatherMotherMenu[i][j].pId == lstFatherMotherMenu[i - 1][k].id)
                            {
                                lstFatherMotherMenu_tree[i - 1][k].Items.Add(tvItem);
                                break;
                            }
                        }
                    }
                }

                // Stored after the level is done, for the next level's parent lookup.
                lstFatherMotherMenu_tree.Add(lstGATreeItem);
            }
        }

        /// <summary>
        /// 构造树形列表控件，直接使用缓存数据源的数据字典内容
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="lstMenu"></param>
        public void GreateTreeViewFromDataSourceAtCodeTypeWindow(TreeView tree, List<M_sys_codeTypeTemplate> lstMenu)
        {
            // Code-type counterpart of GreateTreeViewFromDataSource, ordering by id instead of
            // rank.
            List<List<M_sys_codeTypeTemplate>> lstFatherMotherMenu = new List<List<M_sys_codeTypeTemplate>>();
            List<List<TreeViewItem>> lstFatherMotherMenu_tree = new List<List<TreeViewItem>>();

            // A template whose pId matches no other template's id is a root.
            List<M_sys_codeTypeTemplate> children = lstMenu.Where(c => !lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId))//查找初始目录(父id在lstMenu中没有出现的数据)
              .OrderBy(c => c.id)//升序
              .ToList();
            lstFatherMotherMenu.Add(children);//第一级(最初级)是一级目录

            //除第一级外剩余的所有父子级关系树
            lstMenu = lstMenu.Where(c => lstMenu.Where(d => d.id != c.id).Select(d => d.id).Contains(c.pId)).ToList();
            // Groups the remaining templates one depth per pass.
            while (true)
            {
                List<M_sys_codeTypeTemplate> lst = new List<M_sys_codeTypeTemplate>();
                for (int i = 0; i < lstMenu.Count; i++)
                {
                    int iIndex = lstFatherMotherMenu.Count;
                    bool blRlt = false;
                    for (int j = 0; j < lstFatherMotherMenu[iIndex - 1].Count; j++)
                    {
                        if (lstMenu[i].pId == lstFatherMotherMenu[iIndex - 1][j].id)
                        {
                            lst.Add(lstMenu[i]);
                            blRlt = true;
                            break;
                        }
                    }

                    if (blRlt)
                    {
                        lstMenu.RemoveAt(i);
                        i -= 1;
                    }
                }
                if (lst.Count > 0)
                {
                    // Siblings are sorted by id.
                    lst = lst.OrderBy(c => c.id).ToList();
                    lstFatherMotherMenu.Add(lst);
                }
                if (lstMenu.Count == 0)
                {
                    break;
                }
            }

            //将数据树列表转换为控件树列表并绑定在TreeView控件上
            M_sys_codeTypeTemplate msm = new M_sys_codeTypeTemplate();
            // msm holds the bound roots. msm_Item mirrors the levels by index, as in the menu
            // version.
            M_sys_codeTypeTemplate msm_Item = new M_sys_codeTypeTemplate();
            for (int i = 0; i < lstFatherMotherMenu.Count; i++)
            {
                M_sys_codeTypeTemplate tree_Item = new M_sys_codeTypeTemplate();
                for (int j = 0; j < lstFatherMotherMenu[i].Count; j++)
                {
                    M_sys_codeTypeTemplate m_sys_menu = new M_sys_codeTypeTemplate();
                    m_sys_menu.id = lstFatherMotherMenu[i][j].id;
                    m_sys_menu.typeName = lstFatherMotherMenu[i][j].typeName;
                    m_sys_menu.typeKey = lstFatherMotherMenu[i][j].typeKey;
                    m_sys_menu.pId = lstFatherMotherMenu[i][j].pId;
                    m_sys_menu.ownedStatus = lstFatherMotherMenu[i][j].ownedStatus;
                    // "True" or "启用" give "启用", and anything else gives "禁用".
                    m_sys_menu.mark = (lstFatherMotherMenu[i][j].mark == "True" || lstFatherMotherMenu[i][j].mark == "启用") ? "启用" : "禁用";
                    m_sys_menu.creator = lstFatherMotherMenu[i][j].creator;
                    m_sys_menu.createTime = lstFatherMotherMenu[i][j].createTime;
                    m_sys_menu.updateBy = lstFatherMotherMenu[i][j].updateBy;
                    m_sys_menu.updateTime = lstFatherMotherMenu[i][j].updateTime;
                    m_sys_menu.pName = lstFatherMotherMenu[i][j].pName;
                    m_sys_menu.Level = i;

                    tree_Item.Children.Add(m_sys_menu);

                    if (i == 0)
                    {
                        msm.Children.Add(m_sys_menu);
                    }
                    else
                    {
                        for (int k = 0; k < lstFatherMotherMenu[i - 1].Count; k++)
                        {
                            if (lstFatherMotherMenu[i][j].pId == lstFatherMotherMenu[i - 1][k].id)
                            {
                                // pName becomes the parent's typeName.
                                m_sys_menu.pId = lstFatherMotherMenu[i - 1][k].id;
                                m_sys_menu.pName = lstFatherMotherMenu[i - 1][k].typeName;
                                (((msm_Item.Children).ElementAt<M_sys_codeTypeTemplate>(i - 1)).Children).ElementAt<M_sys_codeTypeTemplate>(k).Children.Add(m_sys_menu);
                                break;
                            }
                        }
                    }
                }

                // Stored after the level, for the next level's parent lookup.
                msm_Item.Children.Add(tree_Item);
            }
            // Binds the root copies through ItemsSource.
            tree.ItemsSource = msm.Children;
        }

        /// <summary>
        /// 获得所有根节点的扩展状态（True/false）
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="Item"></param>
        public static void getExpandState(TreeView treeView, TreeViewItem Item)
        {
            // Walks the descendants of Item depth first, finding each child's TreeViewItem through
            // Item's own container generator.
            foreach (var item in Item.Items)
            {
                DependencyObject obj = Item.ItemContainerGenerator.ContainerFromItem(item);
                TreeViewItem tvi = obj as TreeViewItem;
                if (tvi.HasItems)
                {

                    if (tvi.IsExpanded == true)
                    {
                        var str = tvi.Header;
                    }

                    // Recursion happens only for items that have children, so leaves end each
                    // branch.
                    getExpandState(treeView, tvi);
                }
            }
        }

        /// <summary>
        /// 控件树节点堆叠
        /// </summary>
        /// <param name="treeView"></param>
        public void CollapseAll(TreeView treeView)
        {
            // Looks up each top-level container and passes it to CollapseTreeviewItems, which
            // collapses it and goes below it.
            foreach (var item in treeView.Items)
            {
                // ContainerFromItem maps an entry of Items to its TreeViewItem. This works both
                // for trees bound through ItemsSource and for directly added TreeViewItems, which
                // are their own containers.
                DependencyObject obj = treeView.ItemContainerGenerator.ContainerFromItem(item);

                CollapseTreeviewItems(treeView, obj as TreeViewItem);
            }
        }

        /// <summary>
        /// ExpandSubtree expands each root and all of its descendants, so no recursion is needed
        /// here.
        /// </summary>
        public void ExpandAll(TreeView treeView)
        {
            foreach (var item in treeView.Items)
            {
                DependencyObject obj = treeView.ItemContainerGenerator.ContainerFromItem(item);


                (obj as TreeViewItem).ExpandSubtree();
            }
        }

        /// <summary>
        /// Collapses Item and then each child container it can find, going into children that have
        /// items of their own.
        /// </summary>
        public void CollapseTreeviewItems(TreeView treeView, TreeViewItem Item)
        {
            Item.IsExpanded = false;
            foreach (var item in Item.Items)
            {
                DependencyObject obj = treeView.ItemContainerGenerator.ContainerFromItem(item);

                // Children whose container is not found are skipped.
                if (obj != null)
                {
                    (obj as TreeViewItem).IsExpanded = false;

                    if ((obj as TreeViewItem).HasItems)
                    {
                        CollapseTreeviewItems(treeView, obj as TreeViewItem);
                    }
                }

            }
        }

        /// <summary>
        /// 控件树技能获得数据树
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="lstRlt"></param>
        public static List<M_sys_organization> getDataTreeViewFromBindingDataWithOrganization(M_sys_organization Item, List<M_sys_organization> lstRlt)
        {
            // Flattens in pre-order: Item comes first, then each child. Children with their own
            // Children are handled by recursion, and leaves are added directly. Example: A with
            // children B (which has child C) and D gives A, B, C, D.
            lstRlt.Add(Item);
            foreach (var item in Item.Children)
            {
                if (item.Children.Count > 0)
                {
                    getDataTreeViewFromBindingDataWithOrganization(item, lstRlt);
                }
                else
                {
                    lstRlt.Add(item);
                }
            }
            // The caller's list is returned, so the return value and lstRlt are the same object.
            return lstRlt;
        }

        /// <summary>
        /// 树类对象（非控件，非配置信息）转数据对象
        /// </summary>
        /// <param name="Item"></param>
        /// <returns></returns>
        public static List<M_sys_menu> getDataTreeViewFromBindingData(M_sys_menu Item, List<M_sys_menu> lstRlt)
        {
            // Flattens the same way as the organisation version: the node first, then its children
            // in pre-order.
            lstRlt.Add(Item);
            foreach (var item in Item.Children)
            {
                if (item.Children.Count > 0)
                {
                    getDataTreeViewFromBindingData(item, lstRlt);
                }
                else
                {
                    lstRlt.Add(item);
                }
            }
            // Returns lstRlt itself, with the new items appended after anything already in it.
            return lstRlt;
        }

        /// <summary>
        /// 树类对象（CodeTypeTemplate，非控件，非配置信息）转数据对象
        /// </summary>
        /// <param name="Item"></param>
        /// <returns></returns>
        public static List<M_sys_codeTypeTemplate> getCodeTypeTemplateDataTreeViewFromBindingData(M_sys_codeTypeTemplate Item, List<M_sys_codeTypeTemplate> lstRlt)
        {
            // Flattens code-type templates in the same pre-order as the menu version.
            lstRlt.Add(Item);
            foreach (var item in Item.Children)
            {
                if (item.Children.Count > 0)
                {
                    getCodeTypeTemplateDataTreeViewFromBindingData(item, lstRlt);
                }
                else
                {
                    lstRlt.Add(item);
                }
            }
            // Returns the caller's list, with the new items appended.
            return lstRlt;
        }

        /// <summary>
        /// 重新设置Page宽高
        /// </summary>
        /// <param name="page"></param>
        public static void MaxWindow(System.Windows.Controls.Page page)
        {
            // The page must be shown inside a MainWindow, since that window's rootGrid is read.
            MainWindow win = System.Windows.Window.GetWindow(page) as MainWindow;

            System.Windows.Controls.Grid grd = win.rootGrid;

            // ActualWidth and ActualHeight come from layout, so this must run after the window has
            // been laid out.
            double dw = grd.ActualWidth;
            // 185 is taken off the grid height. Example: a rootGrid of 1200 by 800 with menu
            // widths of 200 and 10 gives a page of 990 by 615.
            double dh = grd.ActualHeight - 185;

            // The width leaves out the menu tree column and its show/hide control, both read from
            // App.
            page.Width = dw - App.iMainMenuTreeColumnWidth - App.iMainMenuTreeShowHideCtrlWidth;
            page.Height = dh;
        }

        /// <summary>
        /// 重新设置Page宽高 For MaimivaLiaWindow
        /// </summary>
        /// <param name="page"></param>
        public static void MaxWindowClient(System.Windows.Controls.Page page)
        {
            // The page must be shown inside a MainWindowClient.
            MainWindowClient win = System.Windows.Window.GetWindow(page) as MainWindowClient;

            System.Windows.Controls.Grid grd = win.rootGrid;

            double dw = grd.ActualWidth;
            // 93 + 43 + 33 = 169 is taken off the height. Example: a grid 1000 high gives a page
            // 831 high.
            double dh = grd.ActualHeight - 93 - 43 - 33;

            // GridLength.Value is the real size only for a fixed pixel width, so the first column
            // is expected to have one.
            page.Width = dw - win.rootGrid.ColumnDefinitions[0].Width.Value;
            page.Height = dh;
        }

        /// <summary>
        /// 重新设置Page宽高,For LargeDataWindow
        /// </summary>
        /// <param name="page"></param>
        public static void MaxWindowLargeDataAnalysis(System.Windows.Controls.Page page)
        {
            // The page must be shown inside a WinLargeDataAnalysis window.
            midaVo.LargeDataAnalysis.WinLargeDataAnalysis win = System.Windows.Window.GetWindow(page) as midaVo.LargeDataAnalysis.WinLargeDataAnalysis;

            System.Windows.Controls.Grid grd = win.rootGrid;

            double dw = grd.ActualWidth;
            // 20 + 43 + 33 = 96 is taken off the height. Example: a grid 900 high gives a page 804
            // high.
            double dh = grd.ActualHeight - 20 - 43 - 33;

            // As in MaxWindowClient, the first column's Width.Value is subtracted as a pixel
            // width.
            page.Width = dw - win.rootGrid.ColumnDefinitions[0].Width.Value;
            page.Height = dh;
        }

        /// <summary>
        /// 设置主菜单内容控制区域内的按钮是否可以点击
        /// </summary>
        /// <param name="state"></param>
        public void setMainWindowControlState(System.Windows.Controls.Page page, bool state)
        {
            // Sets the same state on all five buttons. The page must be shown inside a MainWindow.
            MainWindow win = System.Windows.Window.GetWindow(page) as MainWindow;
            win.btnUser.IsEnabled = state;
            win.btnOrg.IsEnabled = state;
            win.btnPigFarm.IsEnabled = state;
            win.btnMenu.IsEnabled = state;
            win.btnButton.IsEnabled = state;
        }

        /// <summary>
        /// 设置指定表格中的某单元格的文本信息
        /// </summary>
        /// <param name="trg"></param>
        /// <param name="rowIndex"></param>
        /// <param name="clnIndex"></param>
        /// <param name="text"></param>
        public void setTableCellText(TableRowGroup trg, int rowIndex, int clnIndex, string text)
        {
            // The cell's first block must be a Paragraph, and other blocks in the cell are left
            // unchanged.
            Paragraph pgh = trg.Rows[rowIndex].Cells[clnIndex].Blocks.ElementAt(0) as Paragraph;
            // A TextRange from ContentStart to ContentEnd covers the paragraph's whole content, so
            // setting Text replaces all of it with plain text.
            TextRange txtRnge = new TextRange(pgh.ContentStart, pgh.ContentEnd);
            txtRnge.Text = text;
        }

        /// <summary>
        /// 获得行高
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public double getRowHeight(TableRow row)
        {
            // The row height is the tallest cell's height. Each cell is measured from the top of
            // the character rectangle at its start to the bottom of the rectangle just before its
            // end.
            double rowHeight = 0;
            foreach (TableCell cell in row.Cells)
            {
                // The rectangles come from the current layout, so the table must be displayed for
                // this measure to mean anything.
                Rect start = cell.ElementStart.GetCharacterRect(LogicalDirection.Forward);
                // Stepping back from the end tag to the last insertion position gives the cell's
                // last line, so the bottom is that line's bottom.
                Rect end = cell.ElementEnd.GetNextInsertionPosition(LogicalDirection.Backward).GetCharacterRect(LogicalDirection.Forward);
                double cellHeight = end.Bottom - start.Top;
                // Keeps the maximum, so a row with no cells gives 0.
                rowHeight = rowHeight > cellHeight ? rowHeight : cellHeight;
            }

            return rowHeight;
        }

        /// <summary>
        /// 设置单元格上的文本垂直水平居中
        /// </summary>
        /// <param name="table"></param>
        public void setCellVerticalCenter(Table table)
        {
            // Visits every cell of every row in every row group, but changes only cells that span
            // more than one row.
            for (int i = 0; i < table.RowGroups.Count; i++)//rowgroups
            {
                for (int rc = 0; rc < table.RowGroups[i].Rows.Count; rc++)//rows
                {
                    for (int cc = 0; cc < table.RowGroups[i].Rows[rc].Cells.Count; cc++)//cells
                    {
                        TableCell tc = table.RowGroups[i].Rows[rc].Cells[cc];
                        // The height of the row where the cell starts, plus 4, is used for every
                        // row it spans, and it is recomputed for each cell.
                        double rowHeight = getRowHeight(table.RowGroups[i].Rows[rc]) + 4;
                        if (tc.RowSpan > 1)
                        {
                            // The top padding is half the spanned height minus half the font size,
                            // which puts one line of text near the middle. Example: a row height
                            // of 26 (22 + 4), a span of 3 and font size 12 give 26 * 3 / 2 - 6 =
                            // 33. The left padding is 3, and the right and bottom paddings are 0.
                            tc.Padding = new Thickness(3, rowHeight * tc.RowSpan / 2 - tc.FontSize * 1 / 2, 0, 0);
                        }


                    }
                }
            }
        }

    }
}
