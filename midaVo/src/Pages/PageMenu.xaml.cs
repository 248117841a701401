/*
 * Manages a tree of system menu entries in a WPF page. It sends select and delete requests as
 * serialized ClassMsg objects over App.tcpClient and opens DialogMenu for creating or editing
 * entries, giving each dialog the shared lstMenu. Replies reach the Reivce* methods, which queue
 * the matching handler on the page's dispatcher. Each handler then passes the reply and this page
 * to a fresh C_sys_menu. The tree's rows are recolored in alternating order through the shared
 * counter ir whenever nodes expand or collapse, and the row under the mouse is highlighted.
 * TreeHelper supplies the hit testing and the walk up the element tree that these handlers use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using midaVo.Method;
using DataModule;
using DataModule.Model;
using DataModule.Method;
using midaVo.Control;
using midaVo.Pages.Dialog;

namespace midaVo.Pages
{
    /// <summary>
    /// PageMenu.xaml 的交互逻辑
    /// </summary>
    public partial class PageMenu : Page, InterNetMessage
    {
        /// <summary>
        /// Delegate instances wrapping Select, Insert, Edit, Delete and CheckRepeat, built in the
        /// constructor so that Dispatcher.BeginInvoke has a concrete delegate to queue with the
        /// reply as its argument.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Starts as Insert and is set back to Insert after every Insert or Edit reply.
        /// </summary>
        private DataOperMode OperMode;
        /// <summary>
        /// The same list instance is handed to every DialogMenu this page opens, so the page and
        /// the dialog work on one list, not a copy.
        /// </summary>
        public List<M_sys_menu> lstMenu = new List<M_sys_menu>();
        public DialogMenu dlgMenu;

        public PageMenu()
        {
            InitializeComponent();
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
            OperMode = DataOperMode.Insert;
        }

        #region 网络处理：1.接收

        //查询
        public delegate void HandlerSelect(ClassMsg cmRecv);
        /// <summary>
        /// BeginInvoke returns at once and queues Select with cmRecv on the page's dispatcher, so
        /// whichever thread calls this, the handler runs on the UI thread.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        //增加
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        //修改
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        //删除
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }

        //检查重复
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The right-click menu is attached only when both App checks return true. The window
            // is maximized on every load regardless of the checks.
            if (App.addSourceToDic(this, false))
            {
                //如果这个权限存在，且发现右键菜单没有创建，则创建右键菜单
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(treeMain);
                }
            }
            CtrlsOper.MaxWindow(this);
        }

        #region 客户端处理：1.服务器通讯处理

        //查询
        public void Select(ClassMsg cmRecv)
        {
            // A new C_sys_menu is created for each reply and receives this page, so the reply
            // handling can reach lstMenu, treeMain and the other public members.
            new C_sys_menu().Select(this, cmRecv);            
        }

        //插入
        public void Insert(ClassMsg cmRecv)
        {
            new C_sys_menu().Insert(this, cmRecv);
            // After an insert reply is handled, the page returns to Insert mode, the same state
            // the constructor sets.
            OperMode = DataOperMode.Insert;
        }

        //编辑
        public void Edit(ClassMsg cmRecv)
        {
            new C_sys_menu().Edit(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }

        //删除
        public void Delete(ClassMsg cmRecv)
        {
            new C_sys_menu().Delete(this, cmRecv);
        }

        //检查重复
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_sys_menu().CheckRepeat(this, cmRecv);
        }

        #endregion

        //递归查找父节点
        private List<M_sys_menu> DiGuiFindParents(List<M_sys_menu> lstMenu, List<M_sys_menu> lstId)
        {
            // Collects the ancestors of the entries in lstId. It takes their pId values and keeps
            // the items of lstMenu whose id matches one of them, then repeats with those items
            // until a level finds nothing. Example: C(pId=B), B(pId=A), and A whose pId matches no
            // id. lstId=[C] gives [B], then [A], then [], so the result is [B, A], nearest first.
            List<M_sys_menu> lstChildren = lstMenu.Where(c => lstId.Select(d => d.pId).Contains(c.id)).ToList();
            if (lstChildren.Count == 0)
            {
                return new List<M_sys_menu>();
            }
            else
            {
                return lstChildren.Concat(DiGuiFindParents(lstMenu, lstChildren)).ToList();
            }
        }

        #region 控件处理：1.DataGrid 2.按钮处理
               
        #region 1.DataGrid
        
        private void columnHeader_Click(object sender, RoutedEventArgs e)
        {
            
        }

        #endregion

        #region 2.按钮处理

        private void TreeViewItem_MouseMove(object sender, RoutedEventArgs e)
        {
            // Walks up from the element under the mouse to the enclosing TreeViewItem; when the
            // pointer is over no item the result is null and nothing is painted.
            TreeViewItem tvi = (VisualUpwardSearch<TreeViewItem>((e.OriginalSource as DependencyObject))) as TreeViewItem;
            if (tvi != null)
            {
                tvi.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
            }
        }

        private void TreeViewItem_MouseLeave(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = (VisualUpwardSearch<TreeViewItem>((e.OriginalSource as DependencyObject))) as TreeViewItem;
            if (tvi != null)
            {
                tvi.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
        }

        /// <summary>
        /// Focusing the item under the right-click makes it the target for the context menu.
        /// Handling the event stops further routing of the button press.
        /// </summary>
        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tvi = (VisualUpwardSearch<TreeViewItem>((e.OriginalSource as DependencyObject))) as TreeViewItem;
            if (tvi !=null)
            {
                tvi.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 获取元素
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // The loop compares the exact runtime type, so a subclass of T is not matched, unlike
            // TreeHelper.TryFindParent. It returns null if it reaches the top of the tree without
            // a match.
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source;
        }

        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        #region 列表右键

        /// <summary>
        /// Builds a menu with exactly two items in a fixed order, Edit at index 0 and Delete at
        /// index 1. cm_MouseMove reads the items by these indexes and casts their icons to Image,
        /// so adding, reordering or changing an icon type breaks it.
        /// </summary>
        public void LoadContextMenu(TreeView tree)
        {
            ContextMenu menu = new ContextMenu();

            //列表菜单风格
            menu.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            menu.Tag = tree;

            //列表菜单鼠标移动事件：改变鼠标离开菜单区域后菜单项的字体颜色
            menu.MouseMove += new MouseEventHandler(cm_MouseMove);

            //列表“编辑”菜单：内容
            MenuItem miEdit = new MenuItem();            
            miEdit.Header = "编辑";
            miEdit.FontSize = 15;
            miEdit.Icon = new Image() { Source = new BitmapImage(new Uri("../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            miEdit.Click += btEdit_Click;
            menu.Items.Add(miEdit);

            //列表“删除”菜单：内容
            MenuItem miDelete = new MenuItem();            
            miDelete.Header = "删除";
            miDelete.FontSize = 15;
            miDelete.Icon = new Image() { Source = new BitmapImage(new Uri("../PicResource/ContextMenuDel.png", UriKind.Relative)) };                        
            miDelete.Click += btDel_Click;
            menu.Items.Add(miDelete);

            tree.ContextMenu = menu;

            //列表菜单Loaded事件
            menu.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        
        //列表右键菜单：鼠标移动事件
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu menu = sender as ContextMenu;
            // The position is relative to the menu and is compared with its Width and Height. A
            // point outside hides both icons and applies the out-of-menu color. A point strictly
            // inside shows them and applies the edit and disabled colors. A point exactly on an
            // edge, such as X equal to 0, matches neither branch and changes nothing.
            Point p = Mouse.GetPosition(menu);
            
            //鼠标离开菜单区域：隐藏图标并改变菜单项的字体颜色
            if (p.X > menu.Width || p.X < 0 || p.Y > menu.Height || p.Y < 0)
            {
                MenuItem miEdit1 = menu.Items[0] as MenuItem;
                Image imgEdit1 = miEdit1.Icon as Image;
                imgEdit1.Visibility = Visibility.Hidden;
                miEdit1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem miDel1 = menu.Items[1] as MenuItem;
                Image imgDel1 = miDel1.Icon as Image;
                imgDel1.Visibility = Visibility.Hidden;
                miDel1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < menu.Width && p.X > 0 && p.Y < menu.Height && p.Y > 0)
            {
                MenuItem miEdit2 = menu.Items[0] as MenuItem;
                Image imgEdit2 = miEdit2.Icon as Image;
                imgEdit2.Visibility = Visibility.Visible;
                miEdit2.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem miDel2 = menu.Items[1] as MenuItem;
                Image imgDel2 = miDel2.Icon as Image;
                imgDel2.Visibility = Visibility.Visible;
                miDel2.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        //列表右键菜单：删除
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // The context menu only opens with a node selected, so SelectedItem is assumed to be a
            // non-null M_sys_menu. A node with children is refused. Otherwise a DeleteData request
            // carrying only the node's id is serialized and sent, and a send failure is shown in a
            // message box rather than thrown.
            M_sys_menu menu = this.treeMain.SelectedItem as M_sys_menu;

            if (menu.Children.Count > 0)
            {
                MessageBox.Show("该菜单下有子菜单，禁止删除！");
                return;
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_menu";
            cm.aryList.Add(menu.id);

            //ClassMsg对象序列化为byte数组
            byte[] SendBuffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            //发送请求
            try
            {
                App.tcpClient.Send(SendBuffer,true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //列表右键菜单：编辑
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Relies on the selection that treeMain_ContextMenuOpening guarantees. The edited node
            // goes into a one-element list stored on the save button's Tag. The parent combo shows
            // the parent name and keeps the parent id in its Tag. int.Parse throws if openWay is
            // not an integer string.
            M_sys_menu menu = this.treeMain.SelectedItem as M_sys_menu;

            List<M_sys_menu> lstId = new List<M_sys_menu>();
            lstId.Add(menu);

            dlgMenu = new DialogMenu();
            dlgMenu.lstMenu = lstMenu;
            dlgMenu.btnSave.Tag = lstId;
           
            //数据
            dlgMenu.txtName.Text = menu.menuName;
            dlgMenu.txtDes.Text = menu.description;
            dlgMenu.cmbPid.Text = menu.pName;
            dlgMenu.cmbPid.Tag = menu.pId;
            dlgMenu.cmbOpenWay.SelectedIndex = int.Parse(menu.openWay);
            dlgMenu.txtWindowName.Text = menu.windowName;
            dlgMenu.txtRank.Text = menu.rank;
            dlgMenu.txtIcon.Text = menu.icon;
            // "启用" or the stored "True" checks the box, so saving an enabled entry keeps it enabled.
            dlgMenu.chkMark.IsChecked = (menu.mark == "启用" || menu.mark == "True") ? true : false;

            dlgMenu.OperMode = DataOperMode.Edit;
            dlgMenu.imgOperModel.Source = App.bmpEdit;
            dlgMenu.tbOperModel.Text = "编辑";
            dlgMenu.Tag = this.GetType().Name;

            // ShowDialog blocks until the dialog closes; a new dialog is created for each edit, so
            // no field values carry over between edits.
            dlgMenu.ShowDialog();
        }

        #endregion

        //按钮：新建
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // Unlike editing, nothing is put on btnSave.Tag and no fields are prefilled; the
            // dialog only receives the shared list and the Insert mode.
            dlgMenu = new DialogMenu();
            dlgMenu.lstMenu = lstMenu;

            dlgMenu.OperMode = DataOperMode.Insert;
            dlgMenu.imgOperModel.Source = App.bmpNew;
            dlgMenu.tbOperModel.Text = "新建";
            dlgMenu.Tag = this.GetType().Name;

            dlgMenu.ShowDialog();
        }

        //按钮：搜索
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Requests menu rows with displayDisabled set. The name filter is added only when the
            // search text contains something other than spaces. Example: "  ab " sends
            // menuName="ab", while "   " sends a request whose aryList holds no filter dictionary.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.displayDisabled = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_menu";

            Dictionary<string, string> pr = new Dictionary<string, string>();
            if (txtNameFind.Text.Replace(" ", "") != "")
            {
                pr.Add("menuName", txtNameFind.Text.Trim());
            }

            if (pr.Count > 0)
            {
                cm.aryList.Add(pr);
            }

            //ClassMsg对象序列化为byte数组
            byte[] SendBuffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            //发送请求
            try
            {
                App.tcpClient.Send(SendBuffer,true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        #endregion
        #endregion

        #region 编辑TreeView行

        /// <summary>
        /// ir is the index of the last colored row, shared by computRow across one full pass.
        /// Starting at -1 makes the first row index 0. tviPre and scb remember the hovered row and
        /// its brush from before the highlight, for treeMain_MouseMove.
        /// </summary>
        int ir = -1;//全局变量
        TreeViewItem tviPre = null;//鼠标指向前一个treeViewItem
        SolidColorBrush scb = null;//treeViewItem背景色

        //展开
        private void Expander_Checked(object sender, RoutedEventArgs e)
        {
            // Recolors every visible row depth-first. Each root is counted, then the descendants
            // of expanded roots. Example: root A is expanded with children A1 and A2, followed by
            // root B. A gets 0, A1 gets 1, A2 gets 2 and B gets 3. Resetting ir afterwards lets
            // the next pass start again from 0.
            for (int i = 0; i < treeMain.Items.Count; i++)
            {
                TreeViewItem tvi = treeMain.ItemContainerGenerator.ContainerFromItem(treeMain.Items[i]) as TreeViewItem;//treeMain根目录
                computRow(tvi);
                //判断是否有子节点
                if (tvi.HasItems)
                {//有子节点如果是展开状态，则执行getExpandState方法
                    if (tvi.IsExpanded)
                    {
                        getExpandState(treeMain, tvi);
                    }
                }
            }
            ir = -1;//树重新展开，重新计算行数
        }

        //递归执行方法用于检测树的展开状态
        public void getExpandState(TreeView treeView, TreeViewItem Item)
        {
            // The shown callers pass only expanded items with children, so they always take the
            // first branch. UpdateLayout there generates the child containers before
            // ContainerFromItem is called below. The children are colored in order, and only
            // expanded children with items are descended into.
            if (Item.HasItems && Item.IsExpanded)
            {//如果当前节点是展开的，而且含有子节点
                //设置Item的展开状态为true,保证绑定数据源的更新
                Item.SetValue(TreeViewItem.IsExpandedProperty, true);
                Item.UpdateLayout();//更新treeview
            }
            else
            {
                computRow(Item);
                return;
            }
            for (int i = 0; i < Item.Items.Count; i++)
            {
                DependencyObject dp = Item.ItemContainerGenerator.ContainerFromItem(Item.Items[i]);
                TreeViewItem NextItem = (TreeViewItem)dp;
                computRow(NextItem);
                if (NextItem.HasItems)
                {
                    if (NextItem.IsExpanded)
                    {
                        getExpandState(treeView, NextItem);
                    }
                }
            }
        }

        //折叠
        private void Expander_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same recoloring pass as Expander_Checked, so rows keep alternating after a collapse
            // removes rows from view.
            for (int i = 0; i < treeMain.Items.Count; i++)
            {
                TreeViewItem tvi = treeMain.ItemContainerGenerator.ContainerFromItem(treeMain.Items[i]) as TreeViewItem; //treeMain根目录
                computRow(tvi);
                //判断是否有子节点
                if (tvi.HasItems)
                {//有子节点如果是展开状态，则执行getExpandState方法                    
                    if (tvi.IsExpanded)
                    {
                        getExpandState(treeMain, tvi);
                    }
                }
            }
            ir = -1;//树重新折叠，重新计算行数
        }

        //计算行数
        private void computRow(TreeViewItem tvi)
        {
            // Even indexes get DoubleRowBackColor and odd indexes SingleRowBackColor; the parity
            // depends only on the order of calls within the pass.
            ir++;
            if (ir % 2 == 0)
            {//双行颜色
                tvi.Background = new SolidColorBrush(App.DoubleRowBackColor);
            }
            else
            {//单行颜色
                tvi.Background = new SolidColorBrush(App.SingleRowBackColor);
            }
        }

        #endregion

        #region 节点菜单

        private void treeMain_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            //根据鼠标坐标判断是否是树根目录的右键菜单，如是则不激活
            Point p = Mouse.GetPosition(treeMain);
            // Selects the node under the pointer so Edit and Delete act on it. The menu is then
            // cancelled if nothing is selected or the pointer is within 40 pixels of the tree's
            // top. Example: p.Y=40 gives 0 <= 0 and is cancelled, while p.Y=41 opens.
            TreeViewItem item = TreeHelper.FindPointProperty<TreeViewItem>(treeMain, p);

            //选择触发右键菜单的选项有效
            TreeViewItem cItem = item;
            if (cItem != null)
            {
                cItem.IsSelected = true;
            }

            //右键菜单无效的情况：1.没有选择菜单项；2.右键点击在树最上方40像素以内，需要屏蔽
            if (treeMain.SelectedItem == null || (p.Y - 40 <= 0))
            {
                e.Handled = true;
                return;
            }
        }

        #endregion

        //tree鼠标移动事件
        private void treeMain_MouseMove(object sender, MouseEventArgs e)
        {
            // First the previously hovered row gets its saved brush back, then the current row's
            // brush is saved and replaced. Because the restore happens before the save, moving
            // within the same row saves its real brush again rather than the hover color.
            Point p = e.GetPosition(treeMain);
            TreeViewItem item = TreeHelper.FindPointProperty<TreeViewItem>(treeMain, p);
            
            //当前鼠标所在的行
            TreeViewItem cItem = item;

            //还原前一条行背景色
            if (tviPre != null)
            {
                tviPre.Background = scb;
            }

            //根据鼠标坐标变化更换背景色
            if (item != null)
            {
                scb = cItem.Background as SolidColorBrush;
                cItem.Background = new SolidColorBrush(App.MouseRowBackColor);
                tviPre = cItem;
            }
        }
    }

    #region 辅助类

    /// <summary>
    /// 类型助手，返回当前鼠标所在的节点对应的类型实例：
    /// “向上查找父节点”的方法，用来在父级链中查找第一个符合指定类型的组件实例：
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// 查找父节点
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            //拿到当前节点的父节点
            DependencyObject parentObject = GetParentObject(child);

            //判断是否父节点为空
            if (parentObject == null)
                return null;

            //开始检查，当前节点是需要的子树节点实例吗？如果是，则返回，如果不是，那么继续递归检查父节点：
            T parent = parentObject as T;
            // Matching uses "as T", so any ancestor assignable to T counts, subclasses included.
            // The recursion ends with null once GetParentObject returns null.
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return TryFindParent<T>(parentObject);
            }
        }

        /// <summary>
        /// Content elements are not visuals, so their parent comes from ContentOperations or
        /// FrameworkContentElement.Parent and never from VisualTreeHelper. A framework element
        /// prefers its logical Parent and falls back to the visual parent only when that is null.
        /// </summary>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null) return null;
            ContentElement contentElement = child as ContentElement;

            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// 为元素位置处于指定点的特定类型的第一个元素
        /// </summary>
        /// <typeparam name="T">实例化类型</typeparam>
        /// <param name="reference">执行搜索的引用控件</param>
        /// <param name="point">元素被搜索的确切位置</param>
        /// <returns></returns>
        public static T FindPointProperty<T>(UIElement reference, Point point)
          where T : DependencyObject
        {
            //命中测试，取得指定点处的元素
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            // InputHitTest returns the topmost element that accepts input at the point, relative
            // to reference; a hit that is already of type T is returned directly, otherwise its
            // ancestors are searched.
            if (element == null)
                return null;
            else if (element is T)
                return (T)element;
            else
                return TryFindParent<T>(element);
        }
    }
    #endregion
}
