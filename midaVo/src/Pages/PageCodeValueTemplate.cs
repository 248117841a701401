/*
 * Lists dictionary value templates grouped under dictionary type templates, and lets the user add,
 * edit, and disable or re-enable them from a grid context menu. Loading the page requests the type
 * templates. Clicking a type in tvCodeTypeTemplate requests that type's values, filtered by
 * typeKey. Replies arrive through the Reivce methods, are queued onto the page's dispatcher, and
 * are handed with the page to a new C_sys_codeValueTemplate. Menu items are reached by position,
 * so LoadContextMenu, cm_MouseMove and gdCodeValueTemplate_ContextMenuOpening all rely on the
 * order add, edit, toggle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DataModule;
using DataModule.Model;
using DataModule.Method;
using midaVo.Method;
using midaVo.Control;
using midaVo.Pages.Dialog;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace midaVo.Pages
{
    public partial class PageCodeValueTemplate : Page, InterNetMessage
    {
        public PageCodeValueTemplate()
        {
            InitializeComponent();

            // The handlers are wrapped in delegate fields here because the Reivce methods pass
            // these fields to Dispatcher.BeginInvoke, which takes a Delegate rather than a method
            // group.
            mothedSelect = new HandlerSelect(this.Select);
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
        }

        #region
        //定义委托
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        public List<M_sys_codeTypeTemplate> lstCodeTypeTemplate;
        public DialogCodeValueTemplate dlgCodeValueTemplate;

        /// <summary>
        /// Set by the Insert and Edit handlers once they have passed a reply on.
        /// </summary>
        private DataOperMode OperMode;
        #endregion

        #region //实现 InterNetMessage.ReivceDataHandler
        /// <summary>
        /// BeginInvoke queues the call and returns at once, so the handler later runs on the thread
        /// that owns the page and its controls.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedSelect, new Object[] { cmRecv });
        }
        public void ReivceInsert(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedInsert, new Object[] { cmRecv });
        }
        public void ReivceEdit(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedEdit, new Object[] { cmRecv });
        }
        public void ReivceDelete(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedDelete, new Object[] { cmRecv });
        }
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedCheckRepeat, new Object[] { cmRecv });
        }
        /// <summary>
        /// Each handler builds a fresh C_sys_codeValueTemplate and passes the page itself, so no
        /// controller instance is kept between replies.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_sys_codeValueTemplate().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_sys_codeValueTemplate().Insert(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_sys_codeValueTemplate().Edit(this, cmRecv);
            OperMode = DataOperMode.Insert;
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_sys_codeValueTemplate().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_sys_codeValueTemplate().CheckRepeat(this, cmRecv);
        }
        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //添加资源字典.对于Application级的消息返回,必须有本函数.否则非当前窗口的过滤器Find无法返回Find
            if (App.addSourceToDic(this, true))
            {
                // The grid gets its menu only when App.addSourceToDic and then
                // App.contextMenuPower both return true; otherwise add, edit and toggle cannot be
                // reached from the grid.
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(gdCodeValueTemplate);
                }
            }

            // This page's two queries differ in sourceRecvedDoAction: "tree" for this
            // type-template request and "grid" for the value query sent on a tree click.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.sourceRecvedDoAction = "tree";
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_codeTypeTemplate";

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            // A send failure is only reported in a message box, and the page is still maximized
            // below.
            try
            {
                App.tcpClient.Send(bySend,true);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }

            CtrlsOper.MaxWindow(this);
        }
        /// <summary>
        /// Builds a three-item menu whose Tag holds its grid. Index 0 adds, 1 edits and 2 toggles,
        /// and other handlers find items by these indexes. Item 2 starts as "禁用";
        /// gdCodeValueTemplate_ContextMenuOpening rewrites it per row and btDel_Click reads it to
        /// pick the flag it sends.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, App.Current.Resources["CodeValueTemplateContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            MenuItem mi = new MenuItem();
            mi.Header = "添加";
            mi.FontSize = 15;
            mi.Icon = new Image() { Source = new BitmapImage(new Uri("../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            mi.Click += new RoutedEventHandler(menuNew_Click);
            cm.Items.Add(mi);

            mi = new MenuItem();
            mi.Header = "编辑";
            mi.FontSize = 15;
            mi.Icon = new Image() { Source = new BitmapImage(new Uri("../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            mi.Click += new RoutedEventHandler(btEdit_Click);
            cm.Items.Add(mi);

            mi = new MenuItem();
            mi.Header = "禁用";
            mi.FontSize = 15;
            mi.Icon = new Image() { Source = new BitmapImage(new Uri("../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            mi.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(mi);
            dataGrid.ContextMenu = cm;
        }
        
        private void menuNew_Click(object sender, RoutedEventArgs e)//增加字典值模板
        {
            if (tvCodeTypeTemplate.SelectedItem != null)
            {
                // The selected item is expected to be a TreeViewItem whose Tag is a
                // M_sys_codeTypeTemplate. Its typeKey rides in txtTypeKey.Tag, and its typeName is
                // what the dialog shows.
                M_sys_codeTypeTemplate m = (tvCodeTypeTemplate.SelectedItem as TreeViewItem).Tag as M_sys_codeTypeTemplate;

                dlgCodeValueTemplate = new DialogCodeValueTemplate();
                dlgCodeValueTemplate.OperMode = DataOperMode.Insert;
                // The page's type name goes in the dialog's Tag, the same string this page sends
                // as cmSend.source.
                dlgCodeValueTemplate.Tag = this.GetType().Name;
                dlgCodeValueTemplate.txtTypeKey.Tag = m.typeKey;
                dlgCodeValueTemplate.txtTypeKey.Text = m.typeName;
                dlgCodeValueTemplate.ShowDialog();
            }
            else
            {
                MessageBox.Show("没有选择字典类型！");
            }
        }
        /// <summary>
        /// Restyles only the first two items. Outside the menu's bounds their icons are hidden and
        /// both take App.MouseOutOfMenuForeColor. Inside, the icons show, item 0 takes
        /// App.MouseInMenuForeEditCmdColor and item 1 takes App.MouseInMenuForeDisableCmdColor.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point po = Mouse.GetPosition(cm);//相对于cm的位置
            // Both tests are strict, so a point on an edge matches neither and keeps the old
            // styling. For example, with cm.Width 120 and Y inside, X = 130 takes this branch, X =
            // 60 takes the next, and X = 120 takes neither.
            if (po.X > cm.Width || po.X < 0 || po.Y > cm.Height || po.Y < 0)
            {

                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Hidden;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem mi2 = cm.Items[1] as MenuItem;
                Image img2 = mi2.Icon as Image;
                img2.Visibility = Visibility.Hidden;
                mi2.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (po.X < cm.Width && po.X > 0 && po.Y < cm.Height && po.Y > 0)
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);
                MenuItem mi2 = cm.Items[1] as MenuItem;
                Image img2 = mi2.Icon as Image;
                img2.Visibility = Visibility.Visible;
                mi2.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// Sends DeleteData with the row id and a flag: "False" when the clicked item reads "禁用"
        /// and "True" otherwise, so one item both disables and re-enables. It needs a selected row,
        /// which the menu-opening handler provides by selecting the row under the pointer.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e) //禁用字典值模板
        {
            MenuItem mItem = sender as MenuItem;
            
            DataRow row = (gdCodeValueTemplate.SelectedItem as DataRowView).Row;
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_codeValueTemplate";
            cmSend.aryList.Add(row["id"].ToString());
            cmSend.aryList.Add(mItem.Header.ToString() == "禁用" ? "False" : "True");
            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bySend,true);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }
        private void btEdit_Click(object sender, RoutedEventArgs e) //编辑字典值模板
        {
            DataRow row = (gdCodeValueTemplate.SelectedItem as DataRowView).Row;
            // Clone copies only the columns, and ImportRow adds a copy of the selected row. The
            // dialog therefore gets a one-row table through btnSave.Tag and edits that copy, not
            // the row bound to the grid.
            DataTable src = (gdCodeValueTemplate.ItemsSource as DataView).Table.Clone();
            src.ImportRow(row);   
            
            dlgCodeValueTemplate = new DialogCodeValueTemplate();
            dlgCodeValueTemplate.btnSave.Tag = src;
            dlgCodeValueTemplate.OperMode = DataOperMode.Edit;
            dlgCodeValueTemplate.Tag = this.GetType().Name;
            dlgCodeValueTemplate.ShowDialog();
        }
        private void tvCodeTypeTemplate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (tvCodeTypeTemplate.SelectedItem == null)
            {
                return;
            }
            M_sys_codeTypeTemplate m = (tvCodeTypeTemplate.SelectedItem as TreeViewItem).Tag as M_sys_codeTypeTemplate;

            // Queries the clicked type's values. queryWhere is set, displayDisabled is set, and
            // the only condition is typeKey, passed as a dictionary in aryList.
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.queryWhere = true;
            cmSend.msgRltDisplay = false;
            cmSend.displayDisabled = true;
            cmSend.sourceRecvedDoAction = "grid";
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_codeValueTemplate";

            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("typeKey", m.typeKey);
            cmSend.aryList.Add(pairs);//查询条件

            byte[] bySend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bySend,true);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        /// <summary>
        /// Finds the row under the pointer. Over a row, the handler selects it so edit and toggle
        /// act on it, shows both items, and sets the toggle from column 4: a row reading "启用" gets
        /// "禁用", and anything else gets "启用". Off any row, only the add item stays visible.
        /// </summary>
        private void gdCodeValueTemplate_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            Point p = Mouse.GetPosition(dg);
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dg, p);
            DataGridRow temp = dgr;

            ContextMenu cm = dg.ContextMenu;
            if (dgr != null)
            {
                (cm.Items[1] as MenuItem).Visibility = Visibility.Visible;
                (cm.Items[2] as MenuItem).Visibility = Visibility.Visible;
                temp.IsSelected = true;
                // Column 4 is read by position, so the grid's table must keep its status text at
                // that index.
                string status = (temp.Item as DataRowView).Row[4].ToString();
                if (status == "启用")
                {
                    (cm.Items[2] as MenuItem).Header = "禁用";
                }
                else
                {
                    (cm.Items[2] as MenuItem).Header = "启用";
                }
            }
            else
            {
                (cm.Items[1] as MenuItem).Visibility = Visibility.Hidden;
                (cm.Items[2] as MenuItem).Visibility = Visibility.Hidden;
            }
            // A right-click within 40 units of the grid's top cancels the menu by marking the
            // event handled, even after a row was selected above.
            if (p.Y <= 40)
            {
                e.Handled = true;
            }
        }
    }
}
