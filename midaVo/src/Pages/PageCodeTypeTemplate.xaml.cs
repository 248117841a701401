/*
 * Manages a tree of code-type templates in a WPF page: searches, disables or enables entries and
 * opens DialogCodeTypeTemplate to insert or edit them. Requests are built as ClassMsg objects,
 * serialized with GetBinaryFormatData and sent through App.tcpClient. Replies enter through the
 * Reivce methods, which queue the matching handler on the page's Dispatcher. Each handler then
 * passes the page and the message to a fresh Control.C_sys_codeTypeTemplate. The page also builds
 * a right-click menu whose item order the other menu handlers rely on, highlights the row under
 * the mouse, and changes App.objMsgRecv when the tab changes.
 */
using DataModule;
using DataModule.Model;
using midaVo.Pages.Dialog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace midaVo.Pages
{
    /// <summary>
    /// PageCodeTypeTemplate.xaml 的交互逻辑
    /// </summary>
    public partial class PageCodeTypeTemplate : Page,InterNetMessage
    {
        /// <summary>
        /// The same list instance is given to each dialog this page opens, so the dialog sees the
        /// page's current entries rather than a separate copy.
        /// </summary>
        public List<M_sys_codeTypeTemplate> lstCodeTypeTemplate = new List<M_sys_codeTypeTemplate>();
        public HandlerSelect mothedSelect;                     //查询
        public HandlerInsert mothedInsert;                     //新增
        public HandlerEdit mothedEdit;                        //修改
        public HandlerDelete mothedDelete;                     //删除
        public HandlerCheckRepeat mothedCheckRepeat;           //检测重名
        /// <summary>
        /// The Insert and Edit reply handlers both set this back to Insert after the controller has
        /// handled the reply.
        /// </summary>
        DataOperMode OperMode = DataOperMode.Insert;              //数据操作模式:Select,Insert,Edit...
        int ir = -1;                                                //点击序号
        public DialogCodeTypeTemplate dlgCodeTypeTemplate;         //代码分类字典编辑窗体
        /// <summary>
        /// Used with scb to restore the previously hovered row: tviPre is the row last highlighted
        /// and scb is the background it had before that.
        /// </summary>
        TreeViewItem tviPre = null;                             //前一个树中选中的TreeViewItem
        SolidColorBrush scb = null;
        /// <summary>
        /// Starts as this page and follows the active tab in TabControl_SelectionChanged.
        /// </summary>
        object objCurrentMsgRecv;                               //当前页面上接收消息的对象


        /// <summary>
        /// 构造函数
        /// </summary>
        public PageCodeTypeTemplate()
        {
            InitializeComponent();
            // The handler delegates are created once here so the Reivce methods can pass them to
            // Dispatcher.BeginInvoke without allocating a new delegate for each message.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
            objCurrentMsgRecv = this;
        }


        #region 响应方法
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// BeginInvoke queues the handler on the page's UI thread and returns at once, so the
        /// handler runs later and any exception it throws happens on the UI thread, not in the
        /// caller.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv) { Dispatcher.BeginInvoke(mothedSelect, cmRecv); }
        public void ReivceInsert(ClassMsg cmRecv) { Dispatcher.BeginInvoke(mothedInsert, cmRecv); }
        public void ReivceEdit(ClassMsg cmRecv) { Dispatcher.BeginInvoke(mothedEdit, cmRecv); }
        public void ReivceDelete(ClassMsg cmRecv) { this.Dispatcher.BeginInvoke(mothedDelete, cmRecv); }
        public void ReivceCheckRepeat(ClassMsg cmRecv) { Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv); }

        #endregion

        #region 初始化
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The context menu is built only when both App checks return true; for any other
            // result the tree has no context menu.
            if (App.addSourceToDic(this, true))
            {
                //权限检查(右键菜单)
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(treeMain);
                }
            }
            // Runs whatever the two checks above returned.
            midaVo.Method.CtrlsOper.MaxWindow(this);
        }
        #endregion

        #region 响应服务器数据
        public void Select(ClassMsg cmRecv)
        {
            // Each reply gets a new controller instance, which works directly on this page.
            new Control.C_sys_codeTypeTemplate().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new Control.C_sys_codeTypeTemplate().Insert(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }
        public void Edit(ClassMsg cmRecv)
        {
            new Control.C_sys_codeTypeTemplate().Edit(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }
        public void Delete(ClassMsg cmRecv)
        {
            new Control.C_sys_codeTypeTemplate().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new Control.C_sys_codeTypeTemplate().CheckRepeat(this, cmRecv);
        }
        #endregion


        #region 按钮控制Click
        //新增
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // A new dialog is created for every click and shown modally, so this method does not
            // return until the dialog closes.
            dlgCodeTypeTemplate = new DialogCodeTypeTemplate();
            dlgCodeTypeTemplate.lstCodeTypeTemplate = lstCodeTypeTemplate;
            dlgCodeTypeTemplate.OperMode = DataOperMode.Insert;
            dlgCodeTypeTemplate.Tag = this.GetType().Name;
            dlgCodeTypeTemplate.ShowDialog();
        }

        #endregion

        #region 查询
        //检索
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            ClassMsg cm = new ClassMsg();
            // The request names the server-side controller in target and this page's type name in
            // source.
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.displayDisabled = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_codeTypeTemplate";
            Dictionary<string, string> dicWhereItems = new Dictionary<string, string>();
            // Only spaces are removed before the emptiness check, so "   " adds no filter, while "
            // abc " adds typeName "abc" after Trim.
            if (txtTypeName.Text.Replace(" ", "") != "")
            {
                dicWhereItems.Add("typeName", txtTypeName.Text.Trim());
            }
            // When the box is blank, the request carries no filter dictionary at all.
            if (dicWhereItems.Count > 0)
            {
                cm.aryList.Add(dicWhereItems);
            }
            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // Send errors are shown to the user in a message box and are not rethrown.
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion


        #region 树展开、收缩后修改行的背景颜色
        private void Expander_Checked(object sender, RoutedEventArgs e)
        {
        }



        //递归检查父节点的下级节点的展开情况
        public void getExpandState(TreeView treeView, TreeViewItem Item)
        {
            // The child items are visited only if this item has children and is expanded;
            // otherwise the item itself goes to computRow and the recursion stops at it.
            if (Item.HasItems && Item.IsExpanded)
            {
                Item.SetValue(TreeViewItem.IsExpandedProperty, true);
                // UpdateLayout forces the child containers to be generated, because
                // ContainerFromItem returns null for items whose containers do not exist yet.
                Item.UpdateLayout();
            }
            else
            {
                computRow(Item);
                return;
            }
            for (int i = 0; i < Item.Items.Count; i++)
            {
                DependencyObject dp = Item.ItemContainerGenerator.ContainerFromItem(Item.Items[i]);
                TreeViewItem tviObj = dp as TreeViewItem;
                computRow(tviObj);
                // Goes down only into expanded children, so collapsed branches are passed to
                // computRow once, at their top node.
                if (tviObj.HasItems)
                {
                    if (tviObj.IsExpanded)
                    {
                        getExpandState(treeView, tviObj);
                    }
                }
            }
        }

        private void Expander_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void computRow(TreeViewItem tvi)
        {
        }
        #endregion

        #region 右键菜单
        //右键菜单状态监控
        private void treeMain_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            Point pntTree = Mouse.GetPosition(treeMain);
            // Gets the TreeViewItem that TreeHelper.FindPointProperty returns for the mouse point;
            // the result is null when no row is found there.
            TreeViewItem tvi = TreeHelper.FindPointProperty<TreeViewItem>(treeMain, pntTree);
            TreeViewItem tviChild = tvi;
            string mark;
            if (tviChild != null)
            {
                // Selecting the clicked row matters because btEdit_Click and btDel_Click act on
                // treeMain.SelectedItem, not on the row under the mouse.
                tviChild.IsSelected = true;
                mark = (tviChild.Header as M_sys_codeTypeTemplate).mark;
                //根据状态切换菜单项文字
                ContextMenu cmMenu = treeMain.ContextMenu;
                // Menu item 1 is the enable/disable toggle built in LoadContextMenu: an entry
                // marked "启用" offers "禁用", and any other mark offers "启用".
                if (mark == "启用")
                {
                    (cmMenu.Items[1] as MenuItem).Header = "禁用";
                }
                else
                {
                    (cmMenu.Items[1] as MenuItem).Header = "启用";
                }
            }
            // Setting Handled stops the menu from opening when no row is selected or when the
            // pointer is at Y of 40 or less inside the tree.
            if (treeMain.SelectedItem == null || pntTree.Y <= 40)
            {
                e.Handled = true;
            }
        }

        //树的移动，鼠标停留行背景色改变
        private void treeMain_MouseMove(object sender, MouseEventArgs e)
        {
            Point pnt = e.GetPosition(treeMain);
            TreeViewItem tvi = TreeHelper.FindPointProperty<TreeViewItem>(treeMain, pnt);
            TreeViewItem tviChild = tvi;
            // The previous row's saved brush is restored first, so only one row at a time keeps
            // the hover colour.
            if (tviPre != null)
            {
                tviPre.Background = scb;
            }
            if (tvi != null)
            {
                // Saves the row's own background before replacing it; tviPre and scb together let
                // the next move undo the highlight.
                scb = tviChild.Background as SolidColorBrush;
                tviChild.Background = new SolidColorBrush(App.MouseRowBackColor);
                tviPre = tviChild;
            }
        }

        private void cm_Loaded(object sender, RoutedEventArgs e)
        {

        }

        //加载右键菜单
        public void LoadContextMenu(TreeView tree)
        {
            // The menu is built in code, and its item order is fixed: index 0 is edit and index 1
            // is the enable/disable toggle, which ContextMenuOpening and cm_MouseMove look up by
            // index.
            ContextMenu cm = new ContextMenu();
            // Takes the style from the application resource "DefaultContextMenu".
            cm.SetValue(ContextMenu.StyleProperty, App.Current.Resources["DefaultContextMenu"]);
            cm.Tag = tree;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);
            MenuItem mi1 = new MenuItem();
            mi1.Header = "编辑";
            mi1.FontSize = 15;
            mi1.Icon = new Image() { Source = new BitmapImage(new Uri("../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            mi1.Click += new RoutedEventHandler(btEdit_Click);
            cm.Items.Add(mi1);
            MenuItem mi2 = new MenuItem();
            mi2.Header = "禁用";
            mi2.FontSize = 15;
            mi2.Icon = new Image() { Source = new BitmapImage(new Uri("../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            // The toggle's label is read again in btDel_Click to decide which state to send.
            mi2.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(mi2);
            tree.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }
        //菜单项鼠标在菜单上移动事件
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cmMain = (ContextMenu)sender;
            Point pntCMenu = Mouse.GetPosition(cmMain);
            // When the pointer is outside the menu's Width and Height, both icons are hidden and
            // both labels get the out-of-menu colour.
            if (pntCMenu.X > cmMain.Width || pntCMenu.X < 0 || pntCMenu.Y > cmMain.Height || pntCMenu.Y < 0)
            {
                MenuItem mi1 = (MenuItem)cmMain.Items[0];
                Image img1 = (Image)mi1.Icon;
                img1.Visibility = Visibility.Hidden;
                mi1.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                MenuItem mi2 = (MenuItem)cmMain.Items[1];
                Image img2 = (Image)mi2.Icon;
                img2.Visibility = Visibility.Hidden;
                mi2.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            // Both tests use strict comparisons, so a point exactly on an edge, such as X == 0,
            // matches neither branch and the menu keeps its last look.
            if (pntCMenu.X < cmMain.Width && pntCMenu.X > 0 && pntCMenu.Y < cmMain.Height && pntCMenu.Y > 0)
            {
                MenuItem mi1 = (MenuItem)cmMain.Items[0];
                Image img1 = (Image)mi1.Icon;
                img1.Visibility = Visibility.Visible;
                mi1.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);
                MenuItem mi2 = (MenuItem)cmMain.Items[1];
                Image img2 = (Image)mi2.Icon;
                img2.Visibility = Visibility.Visible;
                mi2.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        //禁用代码
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            M_sys_codeTypeTemplate menuClass = (M_sys_codeTypeTemplate)treeMain.SelectedItem;
            // Entries that have children are refused with a message and nothing is sent.
            if (menuClass.Children.Count > 0)
            {
                MessageBox.Show("该菜单下有子菜单，禁止禁用！");
            }
            else
            {
                MenuItem mi = (MenuItem)sender;
                ClassMsg cm = new ClassMsg();
                // The enable/disable toggle is sent with the DeleteData command.
                cm.cmd = msgCommand.DeleteData;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.target = "jnDataServer.Control.C_sys_codeTypeTemplate";
                // aryList holds the entry id, then the new state as text: an entry marked "启用"
                // shows "禁用", so "False" is sent; otherwise "True" is sent.
                cm.aryList.Add(menuClass.id);
                cm.aryList.Add(mi.Header.ToString() == "禁用" ? "False" : "True");
                byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {
                    App.tcpClient.Send(buffer, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

        }

        //编辑
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            M_sys_codeTypeTemplate mct = (M_sys_codeTypeTemplate)treeMain.SelectedItem;
            // The selected entry is wrapped in a one-item list and attached to the dialog's save
            // button Tag.
            List<M_sys_codeTypeTemplate> lstMenu = new List<M_sys_codeTypeTemplate>();
            lstMenu.Add(mct);
            dlgCodeTypeTemplate = new DialogCodeTypeTemplate();
            dlgCodeTypeTemplate.lstCodeTypeTemplate = lstCodeTypeTemplate;
            dlgCodeTypeTemplate.btnSave.Tag = lstMenu;
            dlgCodeTypeTemplate.txtName.Text = mct.typeName;
            dlgCodeTypeTemplate.txtKey.Text = mct.typeKey;
            dlgCodeTypeTemplate.cmbPid.Text = mct.pName;
            dlgCodeTypeTemplate.cmbPid.Tag = mct.pId;
            // ownedStatus must be a boolean string such as "True" or "False"; bool.Parse throws
            // FormatException for anything else.
            dlgCodeTypeTemplate.chkOwnedStatus.IsChecked = bool.Parse(mct.ownedStatus);
            // The box is checked only when mark is exactly "启用".
            dlgCodeTypeTemplate.chkMark.IsChecked = mct.mark == "启用" ? true : false;
            dlgCodeTypeTemplate.OperMode = DataOperMode.Edit;
            dlgCodeTypeTemplate.Tag = this.GetType().Name;
            dlgCodeTypeTemplate.ShowDialog();
        }
        #endregion


        #region TabItem切换
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl tc = sender as TabControl;
            // The "值" tab sends incoming messages to the PageCodeValueTemplate hosted in
            // fraCodeValueTemplate; any other tab sends them back to this page.
            if ((tc.SelectedItem as TabItem).Header.ToString() == "值")
            {
                // The as cast yields null if the frame holds something other than a
                // PageCodeValueTemplate, and that null is then stored as the receiver.
                App.objMsgRecv = (fraCodeValueTemplate.Content as PageCodeValueTemplate);
                objCurrentMsgRecv = App.objMsgRecv;
            }
            else
            {
                App.objMsgRecv = this;
                objCurrentMsgRecv = this;
            }
        }
        #endregion
    }
}
