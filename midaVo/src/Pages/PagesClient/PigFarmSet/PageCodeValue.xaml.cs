/*
 * Maintains the pig farm's dictionary values on one page. A tree on the left lists the code type
 * templates whose ownedStatus is 'True'; clicking one fills the grid with that type's platform
 * template values, then the farm's own values, with the template rows disabled. A right-click menu
 * on the grid opens an overlay dialog for adding or editing a value, or confirms a delete, and
 * each action serialises a ClassMsg and sends it over App.tcpClient. Replies come back through the
 * Reivce* methods, which queue the matching handler onto the page's dispatcher, and each handler
 * passes the page to a new C_t_codeValue. OperMode, set by the menu items, decides whether a save
 * is sent as an insert or an edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data;
using midaVo.Control.Client.PigFarmSet;
using midaVo.Method;
using DataModule;
using DataModule.Method;
using DataModule.Model.Client.PigFarmSet;
using DataModule.Model;

namespace midaVo.Pages.PagesClient.PigFarmSet
{
    /// <summary>
    /// PageCodeValue.xaml 的交互逻辑
    /// </summary>
    public partial class PageCodeValue : Page, InterNetMessage
    {
        /// <summary>
        /// 查询消息处理委托
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        /// <summary>
        /// 新增消息处理委托
        /// </summary>
        public delegate void HandlerInsert(ClassMsg cmRecv);
        /// <summary>
        /// 编辑消息处理委托
        /// </summary>
        public delegate void HandlerEdit(ClassMsg cmRecv);
        /// <summary>
        /// 删除消息处理委托
        /// </summary>
        public delegate void HandlerDelete(ClassMsg cmRecv);
        /// <summary>
        /// 查重消息处理委托
        /// </summary>
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        /// <summary>
        /// 委托HanderSelect声明的方法
        /// </summary>
        public HandlerSelect mothedSelect;
        /// <summary>
        /// 委托HandlerInsert声明的方法
        /// </summary>
        public HandlerInsert mothedInsert;
        /// <summary>
        /// 委托HanderEdit声明的方法
        /// </summary>
        public HandlerEdit mothedEdit;
        /// <summary>
        /// 委托HandlerDelete声明的方法
        /// </summary>
        public HandlerDelete mothedDelete;
        /// <summary>
        /// 委托HandlerCheckRepeat声明的方法
        /// </summary>
        public HandlerCheckRepeat mothedCheckRepeat;
        /// <summary>
        /// 字典模板集合
        /// </summary>
        public List<M_sys_codeTypeTemplate> lstCodeTypeTemplate;
        /// <summary>
        /// 字典数据操作方式
        /// </summary>
        private DataOperMode OperMode;
        /// <summary>
        /// 窗体列数
        /// </summary>
        private int clnCount;
        /// <summary>
        /// 窗体行数
        /// </summary>
        private int rowCount;
        /// <summary>
        /// 构造方法实现方法初始化
        /// </summary>
        public PageCodeValue()
        {
            InitializeComponent();
            // Each delegate field is bound once here, so the Reivce* methods can queue it through
            // Dispatcher.BeginInvoke without building a new delegate for every message.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// 所有接收到的消息，都要经过这里分发
        /// </summary>
        /// <param name="cmRecv">服务器发送过来的消息</param>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's dispatcher thread and returns at once,
            // so the calling thread never touches the controls itself; the other Reivce* methods
            // work the same way for their own handlers.
            Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// 所有接收到的消息，都要经过这里分发
        /// </summary>
        /// <param name="cmRecv">服务器发送过来的消息</param>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        /// <summary>
        /// 所有接收到的消息，都要经过这里分发
        /// </summary>
        /// <param name="cmRecv">服务器发送过来的消息</param>
        public void ReivceEdit(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        /// <summary>
        /// 所有接收到的消息，都要经过这里分发
        /// </summary>
        /// <param name="cmRecv">服务器发送过来的消息</param>
        public void ReivceDelete(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        /// <summary>
        /// 所有接收到的消息，都要经过这里分发
        /// </summary>
        /// <param name="cmRecv">服务器发送过来的消息</param>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        /// <summary>
        /// 委托调用的select方法
        /// </summary>
        /// <param name="cmRecv">消息类型</param>
        public void Select(ClassMsg cmRecv)
        {
            // A new C_t_codeValue is created for every message and is given this page, so instance
            // fields of the controller do not carry over from one message to the next.
            new C_t_codeValue().Select(this, cmRecv);
        }
        /// <summary>
        /// 委托调用的Insert方法
        /// </summary>
        /// <param name="cmRecv">消息类型</param>
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_codeValue().Insert(this, cmRecv);
            // After the insert reply is handled, the mode is left at Insert, so a save made before
            // any menu item sets the mode again is sent as an insert.
            OperMode = DataOperMode.Insert;
        }
        /// <summary>
        /// 委托调用的Edit方法
        /// </summary>
        /// <param name="cmRecv">消息类型</param>
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_codeValue().Edit(this, cmRecv);
            // The edit reply also leaves the mode at Insert; menuEdit_Click sets Edit again before
            // the next edit dialog opens.
            OperMode = DataOperMode.Insert;
        }
        /// <summary>
        /// 委托调用的Delete方法
        /// </summary>
        /// <param name="cmRecv">消息类型</param>
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_codeValue().Delete(this, cmRecv);
        }
        /// <summary>
        /// 委托调用的CheckRepeat方法
        /// </summary>
        /// <param name="cmRecv">消息类型</param>
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_codeValue().CheckRepeat(this, cmRecv);
        }
        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">路由事件参数</param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The tree and context menu are set up only when App.addSourceToDic returns true; the
            // grid position is read below in either case.
            if (App.addSourceToDic(this, false))
            {
                // The context menu is attached only when App.contextMenuPower allows it for this
                // page; without it, the add, edit and delete handlers cannot be reached from the
                // grid.
                if (App.contextMenuPower((Page)this))
                {
                    LoadContextMenu(dgCodeValue);
                }
                //-----给字典类型模板集合lstCodeTypeTemplate赋值开始-----
                DataRow[] drCodeTypeTemplate = App.dt_sys_codeTypeTemplate.Select("ownedStatus='True'");
                // Clone copies the schema without any rows, so ImportRow can fill it with just the
                // rows matched by the ownedStatus filter.
                DataTable dtCodeTypeTemplate = App.dt_sys_codeTypeTemplate.Clone();
                for (int i = 0; i < drCodeTypeTemplate.Length; i++)
                {
                    dtCodeTypeTemplate.ImportRow(drCodeTypeTemplate[i]);
                }
                // The filtered rows are mapped to models by property; this list is local to the
                // method and feeds only the tree built next.
                List<M_sys_codeTypeTemplate> lstCodeTypeTemplate = new Method.Method().GetModelFromTableUseProperty<M_sys_codeTypeTemplate>(dtCodeTypeTemplate);
                //-----给字典类型模板集合lstCodeTypeTemplate赋值结束-----
                //------给左侧的字典类型模板树形控件赋值开始-----
                new CtrlsOper().GreateTreeViewFromDataSourceAtCodeTypeWindow(tvCodeTypeTemplate, lstCodeTypeTemplate);
                //------给左侧的字典类型模板树形控件赋值结束-----
            }
            CtrlsOper.MaxWindowClient(this);
            // Grid.GetColumn and Grid.GetRow read the attached column and row of the page's root
            // grid, and openDialog later uses them as spans for the overlay and the dialog; a root
            // grid at column 2, row 3 gives spans of 2 columns and 3 rows.
            clnCount = Grid.GetColumn(this.Content as Grid);//获取当前所在容器的单元格的列数
            rowCount = Grid.GetRow(this.Content as Grid);//获取当前所在容器的单元格的行数
            // An unset position reads as 0, but a ColumnSpan or RowSpan must be at least 1, so a
            // zero is raised to 1 before openDialog uses it.
            if (clnCount == 0)
            {
                clnCount = 1;
            }
            if (rowCount == 0)
            {
                rowCount = 1;
            }
        }
        /// <summary>
        /// 当打开右键菜单激活事件时
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">上下文菜单激活事件参数</param>
        private void dgCodeValue_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The row under the pointer is found from the mouse position relative to the grid;
            // curRow is null when the click lands on space that holds no row.
            DataGrid dg = (sender as DataGrid);
            Point p = Mouse.GetPosition(dg);
            DataGridRow curRow = TreeHelper.FindPointProperty<DataGridRow>(dg, p);//右键选中的记录行
            DataGridRow currRow = curRow;
            ContextMenu cm = dg.ContextMenu;
            // With no dictionary type selected, the menu keeps whatever item visibility and height
            // it had when it was last shown.
            if (tvCodeTypeTemplate.SelectedItem == null)
            {
                return;
            }
            // Items 1 and 2 are Edit and Delete, in the order LoadContextMenu added them. They are
            // shown only when a row is under the pointer, and that row is selected so the menu
            // handlers can reach it through dgCodeValue.SelectedItem.
            if (curRow != null)
            {
                (cm.Items[1] as MenuItem).Visibility = Visibility.Visible;
                (cm.Items[2] as MenuItem).Visibility = Visibility.Visible;
                currRow.IsSelected = true;//当选中当前行
                string valueName = ((currRow.Item as System.Data.DataRowView).Row)[4].ToString();
            }
            else
            {
                (cm.Items[1] as MenuItem).Visibility = Visibility.Collapsed;
                (cm.Items[2] as MenuItem).Visibility = Visibility.Collapsed;
            }
            // The height is recomputed after the visibility changes, so collapsed items leave no
            // empty space in the menu.
            setContextMenuHeight(cm);
            // A pointer within 40 pixels of the grid's top edge suppresses the menu, because the
            // event is marked handled.
            if (p.Y <= 40)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 设置右键菜单的项所占高度
        /// </summary>
        /// <param name="cm">右键菜单对象</param>
        public void setContextMenuHeight(ContextMenu cm)
        {
            // Each visible item adds 55 pixels to MaxHeight: with Add, Edit and Delete visible the
            // menu gets 165, and with only Add it gets 55. Every item is cast to MenuItem, as
            // LoadContextMenu creates them.
            int height = 0;
            for (int i = 0; i < cm.Items.Count; i++)
            {
                if ((cm.Items[i] as MenuItem).Visibility == Visibility.Visible)
                {
                    height = height + 55;
                }
            }
            cm.MaxHeight = height;
        }
        /// <summary>
        /// 模板字典类型树行选择改变时，通过行选中，找到该记录关联源的数据表
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">鼠标按键事件参数</param>
        private void tvCodeTypeTemplate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click that leaves nothing selected in the tree does not change the grid.
            if (tvCodeTypeTemplate.SelectedItem == null)
            {
                return;
            }
            M_sys_codeTypeTemplate mCodeTypeTemplate = tvCodeTypeTemplate.SelectedItem as M_sys_codeTypeTemplate;
            // The template rows are taken from a Copy of App.dt_sys_codeValueTemplate, so
            // rewriting their mark values below does not alter the shared application table.
            DataRow[] drCodeValueTemplate = App.dt_sys_codeValueTemplate.Copy().Select("typeKey='" + mCodeTypeTemplate.typeKey + "'");
            // The clone has the template table's schema. It receives the template rows first and
            // then the farm rows of the same type, so template values appear first in the grid.
            DataTable dtCodeValueTemplate = App.dt_sys_codeValueTemplate.Clone();//模板字典值表
            // The farm table is copied as well, so removing farmCode and rewriting mark leave
            // App.dt_t_codeValue unchanged.
            DataTable dtCodeValue = App.dt_t_codeValue.Copy();//牧场字典值表
            dtCodeValue.Columns.Remove("farmCode");
            for (int i = 0; i < drCodeValueTemplate.Length; i++)
            {
                // mark is shown as text: only the string "True" becomes 启用, and any other value,
                // including an empty one, becomes 禁用.
                drCodeValueTemplate[i]["mark"] = drCodeValueTemplate[i]["mark"].ToString() == "True" ? "启用" : "禁用";
                dtCodeValueTemplate.ImportRow(drCodeValueTemplate[i]);
            }
            for (int i = 0; i < dtCodeValue.Rows.Count; i++)
            {
                // Farm rows of other dictionary types are skipped; a row is kept only when its
                // typeKey text equals the selected template's typeKey exactly.
                if (dtCodeValue.Rows[i]["typeKey"].ToString() != mCodeTypeTemplate.typeKey)
                {
                    continue;
                }
                dtCodeValue.Rows[i]["mark"] = dtCodeValue.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
                dtCodeValueTemplate.ImportRow(dtCodeValue.Rows[i]);
            }
            // Binding the grid to the combined view makes it load rows, and dgCodeValue_LoadingRow
            // then disables each row whose id also exists in the template table.
            dgCodeValue.ItemsSource = dtCodeValueTemplate.DefaultView;
        }
        /// <summary>
        /// 关闭编辑窗体
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">路由事件参数</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing discards the typed values without sending anything to the server.
            finishEdit();
        }
        /// <summary>
        /// 保存字典信息
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">路由事件参数</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Only space characters are stripped for this check, so a name of "   " is rejected;
            // the values that are sent are trimmed separately with Trim.
            if (txtValueName.Text.Replace(" ", "") == "" || txtValueCode.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("名称和值不能为空！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            // OperMode, set by menuNew_Click or menuEdit_Click, picks the command; any mode other
            // than Insert is sent as EditData.
            cmSend.cmd = OperMode == DataOperMode.Insert ? msgCommand.InsertData : msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_codeValue";
            // The selected tree item supplies the typeKey for both insert and edit, so the dialog
            // gives no way to change the dictionary type.
            M_sys_codeTypeTemplate mCodeTypeTemplate = tvCodeTypeTemplate.SelectedItem as M_sys_codeTypeTemplate;
            if (OperMode == DataOperMode.Insert)
            {
                // An insert is sent as a one-row DataTable with the M_t_codeValue schema; no id is
                // filled in here.
                DataTable dtParam = DataModule.Method.Method.GetTableFromModel(new M_t_codeValue()).Clone();
                DataRow drParam = dtParam.NewRow();
                drParam["valueName"] = txtValueName.Text.Trim();
                drParam["valueCode"] = txtValueCode.Text.Trim();
                drParam["typeKey"] = mCodeTypeTemplate.typeKey;
                // The farm code is taken from the first row of App.dt_PigFarm, so that table must
                // hold at least one row before a save.
                drParam["farmCode"] = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dtParam.Rows.Add(drParam);
                cmSend.aryList.Add(dtParam);
            }
            else
            {
                // An edit is sent as a string dictionary instead of a table. It is keyed by the id
                // that menuEdit_Click stored in bdEditWindow.Tag.
                Dictionary<string, string> dicParam = new Dictionary<string, string>();
                dicParam.Add("id", bdEditWindow.Tag.ToString());
                dicParam.Add("valueName", txtValueName.Text.Trim());
                dicParam.Add("valueCode", txtValueCode.Text.Trim());
                dicParam.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dicParam.Add("typeKey", mCodeTypeTemplate.typeKey);
                cmSend.aryList.Add(dicParam);
            }
            // GetBinaryFormatData serialises the message before it is sent. The dialog is not
            // closed here, and a send failure only shows the exception message, so the dialog
            // stays open with its values.
            byte[] sendByte = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(sendByte, true);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        /// <summary>
        /// 编辑字典信息完成后的操作
        /// </summary>
        public void finishEdit()
        {
            // Hides the overlay and the dialog and clears both text boxes; bdEditWindow.Tag keeps
            // the last edited id until the next edit overwrites it.
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
            txtValueName.Text = "";
            txtValueCode.Text = "";
        }
        /// <summary>
        /// 右键菜单加载事件
        /// </summary>
        /// <param name="dataGrid">右键菜单关联的表格</param>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            // Builds a new menu with Add, Edit and Delete at positions 0, 1 and 2. Other handlers
            // address these items by position, so this order must be kept.
            ContextMenu cm = new ContextMenu();
            cm.SetValue(StyleProperty, Application.Current.Resources["CodeValueTemplateContextMenu"]);
            // The grid is stored in the menu's Tag, so cm_Loaded can reach the grid from the menu.
            cm.Tag = dataGrid;
            cm.MouseMove +=new MouseEventHandler(cm_MouseMove);
            MenuItem newCm = new MenuItem();
            newCm.Header = "添加";
            newCm.FontSize = 15;
            newCm.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuNew.png", UriKind.Relative))
            };
            newCm.Click += new RoutedEventHandler(menuNew_Click);
            cm.Items.Add(newCm);
            MenuItem editCm = new MenuItem();
            editCm.Header = "编辑";
            editCm.FontSize = 15;
            editCm.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative))
            };
            editCm.Click += new RoutedEventHandler(menuEdit_Click);
            cm.Items.Add(editCm);
            MenuItem delCm = new MenuItem();
            delCm.Header = "删除";
            delCm.FontSize = 15;
            delCm.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative))
            };
            delCm.Click += new RoutedEventHandler(menuDel_Click);
            cm.Items.Add(delCm);
            dataGrid.ContextMenu = cm;
        }
        /// <summary>
        /// Shows the overlay and the edit dialog across the spans computed in Page_Loaded. It sets
        /// the title, icon and code box from OperMode, so callers set the mode before calling it.
        /// </summary>
        private void openDialog()
        {
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);//设置对话框的遮罩层的列数和行数同窗体相同
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;
            // In Insert mode the code can be typed. In edit mode the code box is read-only, so
            // only the name can change, although the edit message still carries the code.
            if (OperMode == DataOperMode.Insert)
            {
                tbOperModel.Text = "新建";
                imgOperModel.Source = App.bmpNew;
                txtValueCode.IsReadOnly = false;
            }
            else
            {
                tbOperModel.Text = "编辑";
                imgOperModel.Source = App.bmpEdit;
                txtValueCode.IsReadOnly = true;
            }
        }
        /// <summary>
        /// 右键菜单新建数据
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">上下文菜单激活事件参数</param>
        private void menuNew_Click(object sender, RoutedEventArgs e)
        {
            // A dictionary type must be selected, because btnSave_Click takes the new value's
            // typeKey from the tree selection.
            if (tvCodeTypeTemplate.SelectedItem != null)
            {
                OperMode = DataOperMode.Insert;
                openDialog();
            }
            else
            {
                MessageBox.Show("没有选择字典类型！");
            }
        }
        /// <summary>
        /// 右键菜单编辑数据
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">上下文菜单激活事件参数</param>
        private void menuEdit_Click(object sender, RoutedEventArgs e)
        {
            if (tvCodeTypeTemplate.SelectedItem != null)
            {
                // The mode is set before openDialog, which reads it to show the edit title and
                // make the code read-only.
                OperMode = DataOperMode.Edit;
                openDialog();
                // The selected grid row supplies the current values. Its id is kept in
                // bdEditWindow.Tag for btnSave_Click.
                DataRow dr = (dgCodeValue.SelectedItem as DataRowView).Row;
                txtValueName.Text = dr["valueName"].ToString();
                txtValueCode.Text = dr["valueCode"].ToString();
                bdEditWindow.Tag = dr["id"].ToString();
            }
            else
            {
                MessageBox.Show("没有选择字典类型！");
            }
        }
        /// <summary>
        /// 右键菜单删除数据
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">上下文菜单激活事件参数</param>
        private void menuDel_Click(object sender, RoutedEventArgs e)
        {
            if (tvCodeTypeTemplate.SelectedItem != null)
            {
                DataRowView drv = dgCodeValue.SelectedItem as DataRowView;
                // Nothing is sent when no grid row is selected.
                if (drv == null)
                {
                    return;
                }
                DataRow dr = drv.Row;
                // The delete goes ahead only after the user answers Yes, and the request carries
                // just the row id as a string.
                if (MessageBox.Show("确定删除字典 " + dr["valueName"].ToString() + " 吗？将删除该字典相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
                {
                    MenuItem mi = sender as MenuItem;
                    ClassMsg cmSend = new ClassMsg();
                    cmSend.cmd = msgCommand.DeleteData;
                    cmSend.mtype = msgType.SendRequest;
                    cmSend.source = this.GetType().Name;
                    cmSend.target = "jnDataServer.Control.Client.PigFarmSet.C_t_codeValue";
                    cmSend.aryList.Add(dr["id"].ToString());
                    byte[] sendByte = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                    try
                    {
                        App.tcpClient.Send(sendByte, true);
                    }
                    catch (Exception er)
                    {
                        MessageBox.Show(er.Message);
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// 右键菜单中设置鼠标经过菜单项的颜色
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">鼠标事件参数</param>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point pFromCM = Mouse.GetPosition(cm);
            // The pointer position relative to the menu decides the styling. Outside its bounds,
            // the icons of items 0 and 1 are hidden and both take the out-of-menu colour; a
            // pointer exactly on an edge matches neither test and changes nothing.
            if (pFromCM.X > cm.Width || pFromCM.X < 0 || pFromCM.Y > cm.Height || pFromCM.Y < 0)
            {
                MenuItem miChangeStatus = cm.Items[0] as MenuItem;
                Image imgChangeStatus = miChangeStatus.Icon as Image;
                imgChangeStatus.Visibility = Visibility.Collapsed;
                miChangeStatus.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem miDel = cm.Items[1] as MenuItem;
                Image imgDel = miDel.Icon as Image;
                imgDel.Visibility = Visibility.Collapsed;
                miDel.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            // Inside the bounds, both icons are shown, item 0 takes the edit colour and item 1
            // takes the disable colour.
            if (pFromCM.X < cm.Width && pFromCM.X > 0 && pFromCM.Y < cm.Height && pFromCM.Y > 0)
            {
                MenuItem miChangeStatus = cm.Items[0] as MenuItem;
                Image imgChangeStatus = miChangeStatus.Icon as Image;
                imgChangeStatus.Visibility = Visibility.Visible;
                miChangeStatus.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);
                MenuItem miDel = cm.Items[1] as MenuItem;
                Image imgDel = miDel.Icon as Image;
                imgDel.Visibility = Visibility.Visible;
                miDel.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
                return;
            }
        }
        /// <summary>
        /// 右键菜单中子菜单的加载完成事件
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">路由事件参数</param>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // The grid is read from the menu's Tag set in LoadContextMenu. Every item is collapsed
            // when the grid has no selected row or the pointer is within 27 pixels of its top, and
            // shown otherwise.
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point pFromDG = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || pFromDG.Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                    continue;
                }
                mi.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 设置表格行头显示行号
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">数据表格行事件参数</param>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1, so the row at index 0 shows "1".
            e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        }
        /// <summary>
        /// 表格加载行事件，将平台级别的记录置灰
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">路由事件参数</param>
        private void dgCodeValue_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            DataTable dt = (dg.ItemsSource as DataView).Table;
            // The loop acts only when its counter reaches the loading row's index, so the check
            // runs once for that row, provided the index is below the table's row count.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i != e.Row.GetIndex())
                {
                    continue;
                }
                // The row's id is looked up in the platform template table. A match means the row
                // came from the template, and that row is disabled so it cannot be selected or
                // edited.
                string id = (e.Row.Item as DataRowView)["id"].ToString();//牧场表中值的ID
                EnumerableRowCollection<DataRow> ieResult =
                    from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                    where c.Field<string>("id") == id//平台表中值的ID中寻找和牧场表中值的ID相同的记录
                    select c;
                if (ieResult.Count() != 0)
                {
                    DataGridRow r = DataGridPlus.GetRow(dg, e.Row.GetIndex());
                    r.IsEnabled = false;
                    return;
                }
            }
        }
        /// <summary>
        /// 右键按下时，选中鼠标所在的表格行
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">鼠标预览事件参数</param>
        private void dgCodeValue_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right click selects a row only when it lands on a cell's text: the original source
            // must be a TextBlock whose parent is a DataGridCell. Otherwise the event goes on
            // unchanged.
            if (!(e.OriginalSource is TextBlock))
                return;
            DataGridCell dc = (e.OriginalSource as TextBlock).Parent as DataGridCell;
            if (dc == null)
                return;
            DataGridCellInfo DCInfo = new DataGridCellInfo(dc);
            // The row index is found from the cell's item. The selection changes, and the event is
            // marked handled, only when DataGridPlus returns a row for that index.
            int rowIndex = dgCodeValue.Items.IndexOf(DCInfo.Item);
            DataGridRow dataGridRow = DataGridPlus.GetRow(dgCodeValue, rowIndex);
            if (dataGridRow != null)
            {
                dgCodeValue.SelectedIndex = rowIndex;
                e.Handled = true;
            }
        }
        /// <summary>
        /// 表格获得焦点后，内部的文本框控件只读
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">路由事件参数</param>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // When a focused cell holds a TextBox, the box is made read-only, so values cannot be
            // typed into the grid directly; changes go through the edit dialog.
            DataGridCell dc = sender as DataGridCell;
            if (dc.Content is TextBox)
            {
                (dc.Content as TextBox).IsReadOnly = true;
            }
        }
    }
}
