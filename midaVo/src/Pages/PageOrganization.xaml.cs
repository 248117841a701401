/*
 * Manages an organization tree: btnFind sends a select request with an optional name, btnNew and
 * the Edit menu item open DialogOrganization, and the Delete menu item sends the selected node's
 * id. Server replies arrive through the Reivce methods, which queue them onto the UI thread
 * through the delegate fields; each handler then forwards the message and this page to
 * C_sys_organization. Page_Loaded attaches a right-click menu to treeMain only when both App
 * checks pass. A right-click focuses the node under the pointer, so Edit and Delete act on
 * SelectedItem. lstOrganization is handed to each new dialog by reference, so both work on the
 * same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Input;
using System.Windows.Media;
using midaVo.Method;
using DataModule.Model;
using midaVo.Pages.Dialog;

namespace midaVo.Pages
{
    public partial class PageOrganization : Page, InterNetMessage
    {
        #region 委托

        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public HandlerSelect mothedSelect;

        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public HandlerInsert mothedInsert;

        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public HandlerEdit mothedEdit;

        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public HandlerDelete mothedDelete;

        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        #endregion

        #region 私有成员

        /// <summary>
        /// Starts as Insert and is set back to Insert after every insert or edit reply.
        /// </summary>
        private DataOperMode OperMode;
        /// <summary>
        /// 组织机构集合
        /// </summary>
        public List<DataModule.Model.M_sys_organization> lstOrganization = new List<DataModule.Model.M_sys_organization>();
        /// <summary>
        /// A fresh dialog replaces this one on every New or Edit click.
        /// </summary>
        public DialogOrganization dlgOrganization;
        #endregion
        #region 构造函数
        public PageOrganization()
        {
            this.InitializeComponent();

            
            mothedSelect = new HandlerSelect(this.Select);
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
            OperMode = DataOperMode.Insert;
        }

        #endregion

        #region 反射调用内部

        /// <summary>
        /// Each Reivce method follows the same pattern: BeginInvoke queues the matching handler
        /// with the message and returns without waiting.
        /// </summary>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        #endregion
        #region 控件事件
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // If either check returns false, treeMain gets no context menu, so Edit and Delete
            // cannot be reached.
            if (App.addSourceToDic(this))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(treeMain);
                }
            }
            CtrlsOper.MaxWindow(this);
        }
        #endregion
        #region 服务端反射方法

        public void Select(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.C_sys_organization().Select(this, cmRecv);
        }
        public void Insert(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.C_sys_organization().Insert(this, cmRecv);
            // Forwarding happens before the reset, so C_sys_organization still sees the mode that
            // was in effect when the reply came.
            OperMode = DataOperMode.Insert;
        }
        public void Edit(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.C_sys_organization().Edit(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }
        public void Delete(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.C_sys_organization().Delete(this, cmRecv);
        }
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
            new midaVo.Control.C_sys_organization().CheckRepeat(this, cmRecv);
        }
        #endregion

        #region 自定义方法
        /// <summary>
        /// 递归查找父节点
        /// </summary>
        /// <param name="lstMenu"></param>
        /// <param name="lstId"></param>
        /// <returns></returns>
        private List<M_sys_menu> DiGuiFindParents(List<DataModule.Model.M_sys_menu> lstMenu, List<M_sys_menu> lstId)
        {

            // Keeps every menu whose id is the pId of some item in lstId, then recurses on that
            // result to climb one level at a time. With A(id 1, pId 0), B(id 2, pId 1) and C(id 3,
            // pId 2), starting from [C] gives [B], then [A], then an empty list, so the result is
            // [B, A]. The parent links must not form a cycle, or the recursion never ends.
            List<M_sys_menu> lstQuery = lstMenu.Where(c => lstId.Select(d => d.pId).Contains(c.id)).ToList();

            if (lstQuery.Count == 0)
            {
                return new List<DataModule.Model.M_sys_menu>();

            }
            else
            {
                return lstQuery.Concat(DiGuiFindParents(lstMenu, lstQuery)).ToList();
            }

        }
        #endregion

        #region 树节点的右击菜单

        private void columnHeader_Click(object sender, RoutedEventArgs e)
        {
        }


        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Focusing the node under the pointer makes it the tree's SelectedItem before the menu
            // opens. Marking the event handled stops further handling of this button press.
            TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                e.Handled = true;
            }

        }
        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // The loop compares exact types, so a subclass of T is passed over, and null is
            // returned when no ancestor matches.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);
            return source;
        }
        void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // The tree comes from the Tag that LoadContextMenu set, so this handler only works for
            // menus built there.
            TreeView obj = (sender as ContextMenu).Tag as TreeView;
            for (int i = 0; i < obj.ContextMenu.Items.Count; i++)
            {
                MenuItem mItem = obj.ContextMenu.Items[i] as MenuItem;
                Point mp = Mouse.GetPosition(obj);
                // Items are collapsed when no node is selected or when the pointer is within 27
                // units of the tree's top. When every item is collapsed, the menu opens empty.
                if (obj.SelectedItem == null || mp.Y <= 27) //菜单叠加
                    mItem.Visibility = System.Windows.Visibility.Collapsed;
                else
                    mItem.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// 返回指定对象的右击菜单
        /// </summary>
        /// <param name="tree"></param>
        public void LoadContextMenu(TreeView tree)
        {
            ContextMenu cm = new ContextMenu();
            // The style is looked up by key in the application resources, so that key must exist
            // there.
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            //菜单的使用者
            cm.Tag = tree;
            //背景色
            cm.Background = new SolidColorBrush(App.ContextMenuBackColor);
            cm.BorderBrush = new SolidColorBrush(App.ContextMenuBorderColor);
            MenuItem item;

            item = new MenuItem();
            item.Header = "编辑";
            item.Foreground = new SolidColorBrush(App.ContextMenuItemForeColor);
            item.Click += new RoutedEventHandler(this.btEdit_Click);
            cm.Items.Add(item);

            item = new MenuItem();
            item.Header = "删除";
            item.Foreground = new SolidColorBrush(App.ContextMenuItemForeColor);
            item.Click += new RoutedEventHandler(this.btDel_Click);
            cm.Items.Add(item);


            tree.ContextMenu = cm;
            // The Loaded handler is what shows or hides the items on each opening, so the
            // visibility rule lives in cm_Loaded and not here.
            cm.Loaded += this.cm_Loaded;
        }

        /// <summary>
        /// 树节点的删除菜单
        /// </summary>

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            DataModule.Model.M_sys_organization sodel = this.treeMain.SelectedItem as DataModule.Model.M_sys_organization;
            // Only leaf nodes can be deleted: any node with a child is refused here, before a
            // request is built.
            if (sodel.Children.Count > 0)
            {
                MessageBox.Show("该组织架构下有子架构，禁止删除！");
                return;
            }

            DataModule.ClassMsg cm = new DataModule.ClassMsg();

            cm.cmd = DataModule.msgCommand.DeleteData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_organization";
            // The request carries only the node's id, so the server gets no other field of the
            // record.
            cm.aryList.Add(sodel.id);


            byte[] arry = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(arry, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        /// <summary>
        /// 树节点的编辑菜单
        /// </summary>

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is filled from the selected node. btnSave.Tag holds a one-element list
            // with the original object. cmbPid shows the parent's name while its Tag keeps the
            // parent id.
            DataModule.Model.M_sys_organization soEdit = this.treeMain.SelectedItem as DataModule.Model.M_sys_organization;
            List<DataModule.Model.M_sys_organization> list = new List<DataModule.Model.M_sys_organization>();
            list.Add(soEdit);
            dlgOrganization = new DialogOrganization();
            dlgOrganization.lstOrganization = this.lstOrganization;
            dlgOrganization.btnSave.Tag = list;
            dlgOrganization.txtOrgName.Text = soEdit.orgName;
            dlgOrganization.txtOrgCode.Text = soEdit.orgCode;
            dlgOrganization.txtIntroduction.Text = soEdit.introduction;
            dlgOrganization.cmbPid.Text = soEdit.pName;
            dlgOrganization.cmbPid.Tag = soEdit.pId;
            dlgOrganization.txtRank.Text =soEdit.rank;

            
            // Only the exact text "启用" checks the box, and any other mark value, including null,
            // leaves it unchecked.
            dlgOrganization.chkMark.IsChecked = soEdit.mark == "启用" ? true : false;

            dlgOrganization.OperMode = DataOperMode.Edit;
            dlgOrganization.tbOperMode.Text = "编辑";

            dlgOrganization.Tag = this.GetType().Name;// 并对话框里的 消息类型，要和本页面关联的类匹配
            // ShowDialog blocks until the dialog closes, so dlgOrganization stays the active
            // dialog for that whole time.
            dlgOrganization.ShowDialog();
        }

        #endregion

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            
            // The new dialog gets only the shared list and Insert mode, so its fields start empty.
            dlgOrganization = new DialogOrganization();
            dlgOrganization.lstOrganization = this.lstOrganization;
            dlgOrganization.OperMode = DataOperMode.Insert;
            dlgOrganization.tbOperMode.Text = "新建";
            dlgOrganization.Tag = this.GetType().Name;// 并对话框里的 消息类型，要和本页面关联的类匹配
            dlgOrganization.ShowDialog();
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            DataModule.ClassMsg cm = new DataModule.ClassMsg();

            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.displayDisabled = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.C_sys_organization";
            // Unlike the operate-log query, the name goes into aryList as a plain trimmed string,
            // not a dictionary, and a space-only entry adds nothing.
            if (txtNameFind.Text.Replace(" ", string.Empty) != string.Empty)
            {
                cm.aryList.Add(txtNameFind.Text.Trim());
            }
            byte[] arry = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(arry, true);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
    }
}
