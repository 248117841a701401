/*
 * Role management page: it lists roles in a grid, sends create, find, edit and enable/disable
 * requests for roles to the server over App.tcpClient, and builds a permission panel where each
 * menu's buttons are checkboxes that can be saved per role. Every request is a ClassMsg serialized
 * with GetBinaryFormatData, with source set to this page's type name and target naming a server
 * control. Replies come back through the InterNetMessage Receive methods, which move them onto the
 * UI thread and hand them to C_sys_role or C_sys_role_menu_btn. On load, Page_Loaded builds the
 * grid's context menu and calls displayRoleMenuBtn, which builds the checkbox panel from
 * App.dt_Button and lstMenu and then requests role data. Choosing a role in cmbRole requests that
 * role's saved permissions, setRoleMenuBtnFromData applies dtRoleMenuBtn to the checkboxes, and
 * btnSave_Click sends every checkbox's state back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModule;
using DataModule.Method;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.Util;
using midaVo.Method;
using DataModule.Model;

namespace midaVo.Pages
{
    /// <summary>
    /// PageSysRole.xaml 的交互逻辑
    /// </summary>
    public partial class PageSysRole : Page, InterNetMessage
    {
        /// <summary>
        /// Delegate instances created in the constructor and passed to Dispatcher.BeginInvoke by
        /// the Receive methods; together with the four fields below they point at Select, Insert,
        /// Edit, Delete and CheckRepeat.
        /// </summary>
        public HandlerSelect mothedSelect;
        #region 定义委托
        /// <summary>
        /// All five delegate types have the same shape, taking the received ClassMsg, so each
        /// handler below can be wrapped in its own typed delegate.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        #endregion
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;
        private DataOperMode OperMode;//转储数据表用来判断操作模式
        /// <summary>
        /// Holds the most recent role dialog opened by btnNew_Click or btEdit_Click; each click
        /// replaces it with a new instance.
        /// </summary>
        private Dialog.DialogSysRole dlgSysRole;

        public Dictionary<string, string> dicRole = new Dictionary<string, string>();
        /// <summary>
        /// Menu models converted from App.dt_AllMenu in Page_Loaded; displayRoleMenuBtn reads this
        /// list, so it must be filled first.
        /// </summary>
        public List<M_sys_menu> lstMenu;
        /// <summary>
        /// Saved role/menu/button rows read by setRoleMenuBtnFromData; each row needs rId, bId, mId
        /// and a mark column whose text converts to a boolean.
        /// </summary>
        public DataTable dtRoleMenuBtn;
        public PageSysRole()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #region 实现消息获取接口
        /// <summary>
        /// Receive methods may be called from the network side; BeginInvoke queues the handler on
        /// the page's dispatcher thread and returns at once, so the handlers can touch controls and
        /// the caller does not wait for them.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, new object[] { cmRecv });
        }
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, new object[] { cmRecv });
        }
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, new object[] { cmRecv });
        }
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, new object[] { cmRecv });

        }
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, new object[] { cmRecv });
        }
        #endregion

        #region 服务器消息委托函数
        public  void Select(ClassMsg cmRecv)
        {
            // Replies from the role/menu/button control go to C_sys_role_menu_btn; the return
            // keeps them from also reaching C_sys_role, which handles every other source.
            if (cmRecv.source == "jnDataServer.Control.C_sys_role_menu_btn")
            {
                new Control.C_sys_role_menu_btn().Select(this, cmRecv);
                return;
            }               
            new Control.C_sys_role().Select(this, cmRecv);
        }
        public  void Insert(ClassMsg cmRecv)
        {
            // Insert replies use the same source split as Select: role/menu/button replies go to
            // C_sys_role_menu_btn, everything else to C_sys_role.
            if (cmRecv.source == "jnDataServer.Control.C_sys_role_menu_btn")
            {
                new Control.C_sys_role_menu_btn().Insert(this, cmRecv);
            }
            else
            {
                new Control.C_sys_role().Insert(this, cmRecv);
            }
            // OperMode is set after the controller call returns, so it records Insert only once
            // the reply has been handled.
            OperMode = DataOperMode.Insert;
        }
        public void Edit(ClassMsg cmRecv)
        {
            new Control.C_sys_role().Edit(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }
        public  void Delete(ClassMsg cmRecv)
        {
            // Delete replies cover both disabling and enabling, because btDel_Click sends
            // DeleteData for both.
            new Control.C_sys_role().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new Control.C_sys_role().CheckRepeat(this, cmRecv);
        }
        #endregion

        #region 新增
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal dialog in Insert mode; Tag carries this page's type name, the same
            // value the page puts in ClassMsg.source.
            dlgSysRole = new Dialog.DialogSysRole();
            dlgSysRole.OperMode = DataOperMode.Insert;
            dlgSysRole.Tag = this.GetType().Name;
            dlgSysRole.ShowDialog();
        }
        #endregion
        #region 查询
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            // displayDisabled is set only on this search request; the other requests in this page
            // leave it unset.
            cm.displayDisabled = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_role";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Removing spaces before the test makes a box of only spaces count as empty, while the
            // value sent is only trimmed at the ends, so ' a b ' is sent as 'a b'.
            if (txtRoleName.Text.Replace(" ", "") != "" )
            {
                dic.Add("roleName", txtRoleName.Text.Trim());
            }
            // The dictionary is added only when it holds a filter, so a blank search sends an
            // empty aryList.
            if (dic.Count > 0)
            {
                cm.aryList.Add(dic);
            }
            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // Send failures are shown in a message box and the request is dropped; nothing is
                // retried.
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Everything except maximizing depends on App.addSourceToDic returning true; when it
            // returns false the page gets no context menu and no permission panel.
            if (App.addSourceToDic(this, false))
            {
                // The grid's right-click menu is built only when App.contextMenuPower allows it
                // for this page.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgSysRole);
                }

                lstMenu = new Method.Method().GetModelFromTableUseProperty<M_sys_menu>(App.dt_AllMenu);
                displayRoleMenuBtn();
            }
            CtrlsOper.MaxWindow(this);
        }

        #region DataGrid右键菜单
        //右键菜单
        public void LoadContextMenu(DataGrid dataGrid)
        {

            // The menu keeps its grid in Tag so cm_Loaded can reach the grid when the menu opens.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            //修改
            MenuItem menuItemEdit = new MenuItem();
            // Item order matters: cm_MouseMove and dgSysRole_ContextMenuOpening address Edit as
            // Items[0] and the enable/disable item as Items[1], and cm_MouseMove expects each Icon
            // to be an Image.
            menuItemEdit.Header = "编辑";
            menuItemEdit.FontSize = 15;
            menuItemEdit.Icon = new Image { Source = new BitmapImage(new Uri("../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            menuItemEdit.Click += btEdit_Click;
            cm.Items.Add(menuItemEdit);
            //禁用
            MenuItem menuItemDelete = new MenuItem();
            // Starts as 禁用 (disable); dgSysRole_ContextMenuOpening rewrites it for the clicked
            // row, and btDel_Click reads it to decide which state to send.
            menuItemDelete.Header = "禁用";
            menuItemDelete.FontSize = 15;
            menuItemDelete.Icon = new Image { Source = new BitmapImage(new Uri("../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            menuItemDelete.Click += btDel_Click;
            cm.Items.Add(menuItemDelete);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            // The position is relative to the menu, so a point inside it lies between 0 and the
            // menu's Width and Height.
            Point point = Mouse.GetPosition(cm);
            // Outside the menu both icons are hidden and both items take the out-of-menu color;
            // inside, the icons show and each item gets its own color. A point exactly on an edge,
            // such as X equal to 0, matches neither branch and leaves the look unchanged.
            if (point.X > cm.Width || point.X < 0 || point.Y > cm.Height || point.Y < 0)
            {
                MenuItem menuItemEdit = cm.Items[0] as MenuItem;
                Image imageEdit = menuItemEdit.Icon as Image;
                imageEdit.Visibility = Visibility.Hidden;
                menuItemEdit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem menuItemDelete = cm.Items[1] as MenuItem;
                Image imageDelete = menuItemDelete.Icon as Image;
                imageDelete.Visibility = Visibility.Hidden;
                menuItemDelete.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (point.X < cm.Width && point.X > 0 && point.Y < cm.Height && point.Y > 0)
            {
                MenuItem menuItemEdit = cm.Items[0] as MenuItem;
                Image imageEdit = menuItemEdit.Icon as Image;
                imageEdit.Visibility = Visibility.Visible;
                menuItemEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem menuItemDelete = cm.Items[1] as MenuItem;
                Image imageDelete = menuItemDelete.Icon as Image;
                imageDelete.Visibility = Visibility.Visible;
                menuItemDelete.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }

        }

        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dataGrid.ContextMenu.Items[i] as MenuItem;
                //根据点击行是否为空设置右键菜单显示状态
                Point pp = Mouse.GetPosition(dataGrid);
                // Every item is collapsed when no row is selected or the mouse is within the top
                // 27 pixels of the grid; otherwise all items are shown.
                if (dataGrid.SelectedItem == null || pp.Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            // SelectedItem must be a DataRowView here; dgSysRole_ContextMenuOpening cancels the
            // menu when nothing is selected.
            DataRow dr = (dgSysRole.SelectedItem as DataRowView).Row;

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_role";
            // aryList carries the role id followed by the new state: a 禁用 header sends "False",
            // any other header (启用) sends "True". For a row whose status is 启用 the menu shows 禁用,
            // so the request is the id then "False".
            cm.aryList.Add(dr["id"].ToString());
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
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {

            DataRow dr = (dgSysRole.SelectedItem as DataRowView).Row;
            // Clone copies only the columns, and ImportRow adds a copy of the selected row, so the
            // dialog receives through btnSave.Tag a one-row table apart from the grid's own table.
            DataTable dt = ((dgSysRole.ItemsSource as DataView).Table).Clone();
            dt.ImportRow(dr);

            dlgSysRole = new Dialog.DialogSysRole();
            dlgSysRole.btnSave.Tag = dt;
            dlgSysRole.OperMode = DataOperMode.Edit;
            dlgSysRole.Tag = this.GetType().Name;
            dlgSysRole.ShowDialog();
        }

        private void dgSysRole_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            Point point = Mouse.GetPosition(dataGrid);
            DataGridRow row = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, point);
            if (row != null)
            {
                // Selecting the row under the mouse makes a right-click target that row, so the
                // edit and disable handlers read the row that was clicked.
                row.IsSelected = true;
                // Column index 4 holds the status text; status 启用 (enabled) labels the second item
                // 禁用 (disable), any other value labels it 启用, so the item always offers the
                // opposite state.
                string status = (row.Item as DataRowView).Row[4].ToString();
                ContextMenu cm = dataGrid.ContextMenu;
                if (status == "启用")
                {
                    (cm.Items[1] as MenuItem).Header = "禁用";
                }
                else
                {
                    (cm.Items[1] as MenuItem).Header = "启用";
                }

            }
            //根据点击行是否为空设置右键菜单显示状态
            if (dataGrid.SelectedItem == null || point.Y <= 40)
            {
                // Marking the event handled stops the menu from opening when nothing is selected
                // or the click is within the top 40 pixels of the grid.
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// 递归查找父菜单
        /// </summary>
        /// <param name="lstMenu"></param>
        /// <param name="lstId"></param>
        /// <returns></returns>
        private List<M_sys_menu> DiGuiFindParents(List<M_sys_menu> lstMenu, List<M_sys_menu> lstId)
        {
            // Takes every menu whose id is the pId of some menu in lstId, that is the direct
            // parents, then recurses on those parents and concatenates. Example: for lstId [C]
            // with C.pId = B and B.pId = A, the first pass finds [B], the next [A], the next
            // nothing, giving [B, A].
            List<M_sys_menu> lst = lstMenu.Where(c => lstId.Select(d => d.pId).Contains(c.id)).ToList();
            // A level with no parents ends the recursion and adds nothing.
            if (lst.Count == 0) return new List<M_sys_menu>();
            else
            {
                return lst.Concat(DiGuiFindParents(lstMenu, lst)).ToList();
            }
        }
        /// <summary>
        /// 加载菜单按钮权限
        /// </summary>
        public void displayRoleMenuBtn()
        {
            // When a role was selected, setting -1 raises cmbRole_SelectionChanged, which returns
            // at once on a null selection, so no permission request goes out while the panel is
            // rebuilt; a role must be chosen again afterwards.
            cmbRole.SelectedIndex = -1;

            //根据菜单加载按钮
            List<MenuButton> lstMenuBtn = new List<MenuButton>();
            // Groups buttons by menu: each button whose mark is not "False" is attached to the
            // first menu with a matching id whose mark is not "False". The first button for a menu
            // creates a MenuButton holding a column copy of App.dt_Button; later ones are imported
            // into that same table. Buttons whose mId matches no such menu are dropped.
            for (int i = 0; i < App.dt_Button.Rows.Count; i++)
            {
                if (App.dt_Button.Rows[i]["mark"].ToString() == "False")
                {
                    continue;
                }
                for (int j = 0; j < lstMenu.Count; j++)
                {
                    if (lstMenu[j].mark == "False")
                    {
                        continue;
                    }
                    if (App.dt_Button.Rows[i]["mId"].ToString() == lstMenu[j].id)
                    {
                        List<MenuButton> lstMenuBtn2 = lstMenuBtn.Where(c => c.menu.id == lstMenu[j].id).ToList();
                        if (lstMenuBtn2.Count == 0)
                        {
                            MenuButton mb = new MenuButton();
                            mb.menu = lstMenu[j];
                            mb.dt_Button = App.dt_Button.Clone();
                            mb.dt_Button.ImportRow(App.dt_Button.Rows[i]);
                            lstMenuBtn.Add(mb);
                        }
                        else
                        {
                            lstMenuBtn2.First().dt_Button.ImportRow(App.dt_Button.Rows[i]);
                        }
                        // Stopping at the first matching menu means a button is never added twice.
                        break;
                    }
                }
            }

            spRole.Children.Clear();
            // Sorting by parent id puts all child menus of one parent next to each other, which
            // the loop relies on: sp is replaced only when a new parent appears, so later children
            // of the same parent are appended to the still-current card.
            lstMenuBtn = lstMenuBtn.OrderBy(c => c.menu.pId).ToList();
            List<M_sys_menu> lstMenu2 = new List<M_sys_menu>();
            StackPanel sp = null;
            Button btn = null;
            for (int m = 0; m < lstMenuBtn.Count; m++)
            {
                // A parent not yet in lstMenu2 starts a new card; a parent already seen reuses sp.
                List<M_sys_menu> lstMenu3 = lstMenu2.Where(c => c.id == lstMenuBtn[m].menu.pId).ToList();
                if (lstMenu3.Count == 0)//添加一级菜单
                {
                    Border b1B = new Border();
                    Border b1 = new Border();
                    StackPanel bSP = new StackPanel();
                    sp = new StackPanel();
                    sp.Margin = new Thickness(0, 0, 0, 10);
                    b1.CornerRadius = new CornerRadius(10, 10, 0, 0);
                    b1.BorderThickness = new Thickness(1, 1, 1, 0);
                    b1.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                    b1.HorizontalAlignment = HorizontalAlignment.Left;
                    b1.VerticalAlignment = VerticalAlignment.Center;
                    b1.Padding = new Thickness(15, 3, 15, 3);
                    b1B.BorderThickness = new Thickness(0, 0, 0, 1);
                    b1B.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                    bSP.Orientation = Orientation.Horizontal;

                    // The parent must exist in lstMenu; if no menu has that id, indexing the empty
                    // list throws.
                    M_sys_menu menuI = lstMenu.Where(c => c.id == lstMenuBtn[m].menu.pId).ToList()[0];
                    lstMenu2.Add(menuI);

                    TextBlock txt1 = new TextBlock();
                    txt1.FontSize = 22;
                    txt1.Text = menuI.menuName;
                    txt1.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                    b1.Child = txt1;
                    bSP.Children.Add(b1);
                    btn = new Button();
                    btn.Content = "+";
                    btn.Margin = new Thickness(2, 0, 0, 0);
                    btn.VerticalAlignment = VerticalAlignment.Center;
                    // TryFindResource returns null for a missing key, and the button then keeps
                    // its default style.
                    btn.Style = Application.Current.TryFindResource("ExpandCollapseButton") as Style;
                    btn.Click += new RoutedEventHandler(btnExpand_Click);

                    Button btnSel = new Button();
                    btnSel.Content = "全选";
                    btnSel.Margin = new Thickness(50, 0, 5, 0);
                    btnSel.VerticalAlignment = VerticalAlignment.Center;
                    btnSel.Style = Application.Current.TryFindResource("SelAllButton") as Style;
                    // Select-all and clear get the card as Tag, so they act only on that card's
                    // checkboxes.
                    btnSel.Tag = sp;
                    btnSel.Click += new RoutedEventHandler(btnSelAll_Click);

                    Button btnClear = new Button();
                    btnClear.Content = "清空";
                    btnClear.VerticalAlignment = VerticalAlignment.Center;
                    btnClear.Style = Application.Current.TryFindResource("SelClearButton") as Style;
                    btnClear.Tag = sp;
                    btnClear.Click += new RoutedEventHandler(btnSelClear_Click);

                    bSP.Children.Add(btn);
                    bSP.Children.Add(btnSel);
                    bSP.Children.Add(btnClear);

                    b1B.Child = bSP;
                    sp.Children.Add(b1B);
                    // The card whose parent menu is named 系统管理 (system management) is tagged
                    // SystemManagement and starts collapsed; btnDisplayHideSystemManagement_Click
                    // finds it by that tag.
                    if (txt1.Text == "系统管理")
                    {
                        sp.Tag = "SystemManagement";
                        sp.Visibility = Visibility.Collapsed;
                    }
                    spRole.Children.Add(sp);
                }

                // Each child menu adds two rows to its card: the menu name, then its button
                // checkboxes.
                StackPanel sp2 = new StackPanel();
                sp2.Orientation = Orientation.Horizontal;
                sp2.Margin = new Thickness(0, 0, 0, 10);
                TextBlock txt2 = new TextBlock();
                txt2.FontSize = 15;
                txt2.Text = lstMenuBtn[m].menu.menuName;
                sp2.Children.Add(txt2);

                sp.Children.Add(sp2);

                StackPanel sp3 = new StackPanel();
                sp3.Orientation = Orientation.Horizontal;
                sp3.Margin = new Thickness(0, 0, 0, 20);

                for (int n = 0; n < lstMenuBtn[m].dt_Button.Rows.Count; n++)//添加Button
                {
                    // The Tag list is [button id, menu id]; btnSave_Click and
                    // setRoleMenuBtnFromData read index 0 as bId and index 1 as mId.
                    List<string> lst = new List<string>();
                    lst.Add(lstMenuBtn[m].dt_Button.Rows[n]["id"].ToString());
                    lst.Add(lstMenuBtn[m].menu.id);
                    CheckBox chk = new CheckBox();
                    chk.FontSize = 12;
                    chk.Content = lstMenuBtn[m].dt_Button.Rows[n]["description"].ToString();
                    chk.Tag = lst;
                    chk.Margin = new Thickness(0, 0, 15, 0);
                    sp3.Children.Add(chk);
                }
                sp.Children.Add(sp3);
                // Child rows start collapsed, so a card shows only its header row (child 0) until
                // btnExpand_Click toggles the children from index 1.
                sp2.Visibility = Visibility.Collapsed;
                sp3.Visibility = Visibility.Collapsed;
                // Reassigned on every pass, but btn always belongs to the current card, so each
                // expand button ends with its own card as Tag.
                btn.Tag = sp;
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            // This select request for roles has result display turned off and carries the single
            // item PageLoad; its reply comes back through ReivceSelect and Select.
            cm.msgRltDisplay = false;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_role";
            cm.aryList.Add("PageLoad");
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
        //清空当前卡片全部选中
        private void btnSelClear_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            StackPanel sp = btn.Tag as StackPanel;
            // Unchecks every checkbox found under the card stored in Tag; btnSelAll_Click below
            // does the same with true.
            List<CheckBox> lstChk = new CtrlsOper().GetChildObjects<CheckBox>(sp, typeof(CheckBox));
            for (int i = 0; i < lstChk.Count; i++)
            {
                lstChk[i].IsChecked = false;
            }
        }
        //选中当前卡片全部选中
        private void btnSelAll_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            StackPanel sp = btn.Tag as StackPanel;
            List<CheckBox> lstChk = new CtrlsOper().GetChildObjects<CheckBox>(sp, typeof(CheckBox));
            for (int i = 0; i < lstChk.Count; i++)
            {
                lstChk[i].IsChecked = true;
            }
        }
        //展开收扰父菜单
        private void btnExpand_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            StackPanel sp = btn.Tag as StackPanel;
            // The +/- label and each child row are flipped separately; the loop starts at 1
            // because child 0 is the header row holding this button.
            if (btn.Content.ToString() == "+")
            {
                btn.Content = "-";
            }
            else
            {
                btn.Content = "+";
            }
            for (int j = 1; j < sp.Children.Count; j++)
            {
                sp.Children[j].Visibility = (Visibility)sp.Children[j].Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        /// <summary>
        /// 保存选择的菜单按钮到数据库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            List<CheckBox> lstChk = new CtrlsOper().GetChildObjects<CheckBox>(spRole, typeof(CheckBox));
            if (cmbRole.SelectedItem == null)
            {
                MessageBox.Show("未选择角色！");
                return;
            }
            string roleId = cmbRole.SelectedValue.ToString();
            // GetTableFromModel gives a table shaped like M_sys_role_menu_btn; Clone keeps only
            // its columns.
            DataTable dt = new Method.Method().GetTableFromModel(new M_sys_role_menu_btn()).Clone();
            // One row is written for every checkbox, checked or not, with mark set to IsChecked,
            // so the request carries the full state for the role rather than only the granted
            // buttons. Each row gets a fresh Guid id and empty audit fields.
            for (int i = 0; i < lstChk.Count; i++)
            {
                List<string> lstTag = lstChk[i].Tag as List<string>;
                DataRow dr = dt.NewRow();
                dr["id"] = Guid.NewGuid().ToString();
                dr["rId"] = roleId;
                dr["mId"] = lstTag[1];
                dr["bId"] = lstTag[0];
                dr["mark"] = lstChk[i].IsChecked;
                dr["creator"] = "";
                dr["createTime"] = "";
                dr["updateTime"] = "";
                dr["updateBy"] = "";
                dt.Rows.Add(dr);
            }

            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            // Sent as InsertData to the role/menu/button control; Insert routes its reply to
            // C_sys_role_menu_btn.
            cm.target = "jnDataServer.Control.C_sys_role_menu_btn";
            cm.aryList.Add(dt);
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

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl tc = sender as TabControl;
            TabItem ti = tc.SelectedItem as TabItem;
            if (ti.Header.ToString() == "权限配制")
            {

            }
        }
        /// <summary>
        /// 角色选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbRole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handling the event stops SelectionChanged from bubbling on to ancestor elements,
            // such as a TabControl that also listens for SelectionChanged.
            e.Handled = true;
            // A null selection, as set by displayRoleMenuBtn, sends nothing.
            if (cmbRole.SelectedItem == null)
            {
                return;
            }
            string roleId = cmbRole.SelectedValue.ToString();

            //从数据库获取配制权限
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_role_menu_btn";
            // aryList holds only the role id, and result display is turned off for this request.
            cm.aryList.Add(roleId);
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
        /// <summary>
        /// 根据选择显示配制数据
        /// </summary>
        public void setRoleMenuBtnFromData()
        {
            if (cmbRole.SelectedItem == null)
            {
                return;
            }
            string roleId = cmbRole.SelectedValue.ToString();
            List<CheckBox> lstChk = new CtrlsOper().GetChildObjects<CheckBox>(spRole, typeof(CheckBox));

            //全部反选
            for (int k = 0; k < lstChk.Count; k++)
            {
                // All boxes are cleared first, so a button with no saved row for this role stays
                // unchecked.
                lstChk[k].IsChecked = false;
            }
            // Each saved row is compared with every checkbox by button id, menu id and role id,
            // and a match takes the row's mark. Example: a row with rId R1, bId B2, mId M3 and
            // mark "True" checks the box tagged [B2, M3] while R1 is selected.
            for (int i = 0; i < dtRoleMenuBtn.Rows.Count; i++)
            {
                string roleIdD = dtRoleMenuBtn.Rows[i]["rId"].ToString();
                string buttonId_M = dtRoleMenuBtn.Rows[i]["bId"].ToString();
                string menuId_M = dtRoleMenuBtn.Rows[i]["mId"].ToString();
                // Convert.ToBoolean accepts only text such as True or False and throws on other
                // values.
                bool mark = Convert.ToBoolean(dtRoleMenuBtn.Rows[i]["mark"].ToString());
                for (int j = 0; j < lstChk.Count; j++)
                {
                    List<string> lstChkTag = lstChk[j].Tag as List<string>;
                    string buttonId_C = lstChkTag[0];
                    string menuId_C = lstChkTag[1];
                    if (buttonId_C == buttonId_M && menuId_C == menuId_M && roleId == roleIdD)
                    {
                        lstChk[j].IsChecked = mark;
                    }
                }
            }

        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            // When a cell shows a TextBox, the box is made read-only, so the grid shows values
            // without letting them be changed.
            if (cell.Content is TextBox)
            {
                (cell.Content as TextBox).IsReadOnly = true;
            }
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void btnDisplayHideSystemManagement_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Content.ToString() == "显示系统项目")
            {
                btn.Content = "隐藏系统项目";
            }
            else
            {
                btn.Content = "显示系统项目";
            }
            // Only the first StackPanel tagged SystemManagement is toggled, and break ends the
            // search there; every child of spRole is a StackPanel added by displayRoleMenuBtn.
            for (int n = 0; n < spRole.Children.Count; n++)
            {
                StackPanel sp = spRole.Children[n] as StackPanel;
                if (sp.Tag != null && sp.Tag.ToString() == "SystemManagement")
                {
                    sp.Visibility = sp.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
                    break;
                }
            }
        }

    }
}
