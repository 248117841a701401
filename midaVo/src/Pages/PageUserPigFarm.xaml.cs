/*
 * Manages which pig farms each user is linked to and which roles each user holds per farm, by
 * sending requests to the data server over App.tcpClient and handling the replies on the UI
 * thread. The Reivce* methods are the entry points for replies. They queue the matching handler on
 * the page's Dispatcher, and that handler passes the message to the C_sys_user_pigFarm or
 * C_sys_user_farm_role controller, chosen by cmRecv.source. On the role tab, the page builds one
 * CheckBox per role and farm pair. Each CheckBox's Tag holds the role id and the farm id, and both
 * setUserPigFarmRoleFromData and btnSave_Click read that Tag. The shared DataTable fields must be
 * filled before the handlers that read them run: dtUser and dtPigFarm before the dialogs open, and
 * dtRole and dtUserPigFarm before users are picked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using midaVo.Method;
using DataModule;
using DataModule.Method;
using DataModule.Model;
using midaVo.Pages.Dialog;
using midaVo.Control;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Input;

namespace midaVo.Pages
{
    /// <summary>
    /// PageUserPigFarm.xaml 的交互逻辑
    /// </summary>
    public partial class PageUserPigFarm : Page, InterNetMessage
    {
        /// <summary>
        /// One delegate instance per reply kind, built once in the constructor so that
        /// Dispatcher.BeginInvoke can queue the matching handler with the received message as its
        /// only argument.
        /// </summary>
        public HandlerSelect mothedSelect;
        public delegate void HandlerSelect(ClassMsg cmRecv);

        public HandlerInsert mothedInsert;
        public delegate void HandlerInsert(ClassMsg cmRecv);

        public HandlerEdit mothedEdit;
        public delegate void HandlerEdit(ClassMsg cmRecv);

        public HandlerDelete mothedDelete;
        public delegate void HandlerDelete(ClassMsg cmRecv);

        public HandlerCheckRepeat mothedCheckRepeat;
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        int iCurrent = 1;
        int iMaxPageCount = 1;
        int iDataCount = 0;

        /// <summary>
        /// Updated by the reply handlers; no method shown here reads it.
        /// </summary>
        DataOperMode OperMode;
        public DialogUserPigFarm dlgUserPigFarm;//人员管理设备功能
        /// <summary>
        /// The page only reads these tables; they are assigned through the public fields.
        /// dtUserPigFarm also acts as a flag: while it is null, switching to the role tab requests
        /// the links again.
        /// </summary>
        public DataTable dtUser;
        public DataTable dtPigFarm;
        public DataTable dtUserPigFarm;
        public DataTable dtRole;
        public DataTable dtUserPigFarmRole;

        public PageUserPigFarm()
        {
            InitializeComponent();
            // The delegates must exist before any Reivce* call, because those calls hand them
            // straight to the Dispatcher.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// 接收信息
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // Replies can arrive on a thread other than the UI thread, so the handler is queued on
            // the page's Dispatcher instead of being run here; it touches controls and the shared
            // tables only on the UI thread.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        public void Select(ClassMsg cmRecv)
        {
            // A reply whose source is the user-farm-role controller carries role assignments;
            // every other source is treated as user-farm link data.
            if (cmRecv.source == "jnDataServer.Control.C_sys_user_farm_role")
            {
                C_sys_user_farm_role c = new C_sys_user_farm_role();
                c.Select(this, cmRecv);
            }
            else
            {
                C_sys_user_pigFarm c = new C_sys_user_pigFarm();
                c.Select(this, cmRecv);
            }
        }

        public void Insert(ClassMsg cmRecv)
        {
            if (cmRecv.source == "jnDataServer.Control.C_sys_user_farm_role")
            {
                C_sys_user_farm_role c = new C_sys_user_farm_role();
                c.Select(this, cmRecv);
            }
            else
            {
                C_sys_user_pigFarm c = new C_sys_user_pigFarm();
                c.Insert(this, cmRecv);
            }

            OperMode = DataOperMode.Insert;
        }

        public void Edit(ClassMsg cmRecv)
        {
            C_sys_user_pigFarm c = new C_sys_user_pigFarm();
            c.Edit(this, cmRecv);

            OperMode = DataOperMode.Insert;
        }

        public void Delete(ClassMsg cmRecv)
        {
            C_sys_user_pigFarm c = new C_sys_user_pigFarm();
            c.Delete(this, cmRecv);
        }

        public void CheckRepeat(ClassMsg cmRecv)
        {
            C_sys_user_pigFarm c = new C_sys_user_pigFarm();
            c.CheckRepeat(this, cmRecv);
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // A new dialog is created for each click, and dlgUserPigFarm keeps a reference to the
            // last one opened.
            dlgUserPigFarm = new DialogUserPigFarm();

            // The dialog gets copies of the lookup tables, so changes it makes to them do not
            // reach the page's dtUser and dtPigFarm; dtUser and dtPigFarm must not be null at this
            // point.
            dlgUserPigFarm.dtUser = dtUser.Copy();
            dlgUserPigFarm.dtPigFarm = dtPigFarm.Copy();
            dlgUserPigFarm.Tag = this.GetType().Name;
            dlgUserPigFarm.OperMode = DataOperMode.Insert;
            dlgUserPigFarm.ShowDialog();
           
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The context menu and the first load happen only when addSourceToDic returns true,
            // and the menu is attached only when contextMenuPower allows it. Without the menu, the
            // grid has no edit or enable/disable actions.
            if(App.addSourceToDic(this, false))
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgUserPigFarm);

                }
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.SelectData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.C_sys_user_pigFarm";
                // The single string argument names the query the server should run for the initial
                // grid contents.
                cmSend.aryList.Add("GetBaseUserPigFarmInfo");
                byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);

                try
                {
                    App.tcpClient.Send(buff, true);
                }
                catch (Exception e1)
                {
                    MessageBox.Show(e1.Message);
                }

            }

            // Runs whatever the outcome of the checks above, so the window is maximized even when
            // no data request is sent.
            CtrlsOper.MaxWindow(this);//登陆后默认最大化窗口
        }

        public void LoadContextMenu(DataGrid dataGrid)
        {
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            //只有设置一个Tag，后面分配事件才有用，否则分配的死事件
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);

            // The order matters: Edit must be item 0 and the enable/disable toggle item 1, because
            // cm_MouseMove and dgUser_ContextMenuOpening look them up by index.
            MenuItem btEdit = new MenuItem();
            btEdit.Header = "编辑";
            btEdit.FontSize = 15;
            btEdit.Icon = new System.Windows.Controls.Image
            {
                Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../PicResource/ContextMenuEdit.png", UriKind.Relative))
            };
            btEdit.Click += new RoutedEventHandler(btEdit_Click);
            cm.Items.Add(btEdit);

            MenuItem btDel = new MenuItem();
            btDel.Header = "禁用";
            btDel.FontSize = 15;
            btDel.Icon = new System.Windows.Controls.Image
            {
                Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../PicResource/ContextMenuDel.png", UriKind.Relative))
            };
            btDel.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(btDel);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        /// <summary>
        /// Dims the icons and text of both items when the pointer leaves the menu's Width by Height
        /// box and shows them again when it is inside. A point exactly on an edge (X equal to 0 or
        /// to Width) matches neither branch and leaves the look unchanged.
        /// </summary>
        private void cm_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ContextMenu cm = (sender as ContextMenu);
            System.Windows.Point p = System.Windows.Input.Mouse.GetPosition(cm);
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                MenuItem iEdit = (cm.Items[0]) as MenuItem;
                System.Windows.Controls.Image iEditImg = (iEdit.Icon) as System.Windows.Controls.Image;
                iEditImg.Visibility = Visibility.Hidden;
                iEdit.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
                MenuItem iDel = (cm.Items[1]) as MenuItem;
                System.Windows.Controls.Image iDelImg = (iDel.Icon) as System.Windows.Controls.Image;
                iDelImg.Visibility = Visibility.Hidden;
                iDel.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                MenuItem iEdit = (cm.Items[0]) as MenuItem;
                System.Windows.Controls.Image iEditImg = (iEdit.Icon) as System.Windows.Controls.Image;
                iEditImg.Visibility = Visibility.Visible;
                iEdit.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem iDel = (cm.Items[1]) as MenuItem;
                
                System.Windows.Controls.Image iDelImg = (iDel.Icon) as System.Windows.Controls.Image;
                iDelImg.Visibility = Visibility.Visible;
                iDel.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
                
                
            }
        }


        /// <summary>
        /// The DataGrid is found through the menu's Tag set in LoadContextMenu. Every item is
        /// collapsed when nothing is selected or the pointer is within 27 units of the grid's top;
        /// otherwise every item is visible.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem item = dataGrid.ContextMenu.Items[i] as MenuItem;
                System.Windows.Point p = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || p.Y <= 27)
                {
                    item.Visibility = Visibility.Collapsed;
                }
                else
                {
                    item.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Sends the selected row's id with the new enabled state; the reply comes back through
        /// ReivceDelete and Delete. A row must be selected, because the cast below assumes it.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menu = (sender as MenuItem);

            DataRow drSelected = ((dgUserPigFarm.SelectedItem as DataRowView).Row);

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.DeleteData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_user_pigFarm";
            cmSend.aryList.Add(drSelected["id"].ToString());
            // The header was set when the menu opened. For a row whose column 3 reads "启用", the
            // header is "禁用", so "False" is sent and the row is disabled; any other header sends
            // "True".
            cmSend.aryList.Add(menu.Header.ToString() == "禁用" ? "False" : "True");
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(buff, true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            // Passes the selected row to the dialog as a one-row table in btnSave.Tag and marks
            // the dialog as an edit, so its save works on that row only.
            DataRow drSelected = ((dgUserPigFarm.SelectedItem as DataRowView).Row);
            // Clone copies only the schema, so ImportRow can add the selected row without moving
            // it out of the grid's table.
            DataTable dtSelected = (dgUserPigFarm.ItemsSource as DataView).Table.Clone();
            dtSelected.ImportRow(drSelected);
            dlgUserPigFarm = new DialogUserPigFarm();
            
            dlgUserPigFarm.btnSave.Tag = dtSelected;
            dlgUserPigFarm.OperMode = DataOperMode.Edit;
            dlgUserPigFarm.dtUser = dtUser.Copy();
            dlgUserPigFarm.dtPigFarm = dtPigFarm.Copy();
            dlgUserPigFarm.Tag = this.GetType().Name;
            dlgUserPigFarm.ShowDialog();
        }

        /// <summary>
        /// Server-side search for the link grid. displayDisabled asks the server to include
        /// disabled rows as well.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.displayDisabled = true;//禁用数据也显示
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_user_pigFarm";
            Dictionary<string, string> dSql = new Dictionary<string, string>();

            // A field holding only spaces counts as empty and adds no condition, while a field
            // with text is trimmed before it is sent.
            if (txtAccount.Text.Replace(" ", "") != "")
            {
                dSql.Add("account", txtAccount.Text.Trim());
            }

            if (txtFarmName.Text.Replace(" ", "") != "")
            {
                dSql.Add("farmName", txtFarmName.Text.Trim());
            }
            
            // With no conditions, no dictionary is added, so the request has an empty aryList.
            if (dSql.Count > 0)
            {
                cmSend.aryList.Add(dSql);
            }

            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(buff,true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        /// <summary>
        /// Selects the row under the pointer before the menu shows, so the menu actions work on
        /// that row, and relabels the toggle item from the row's status.
        /// </summary>
        private void dgUserPigFarm_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

            DataGrid dataGrid = sender as DataGrid;
            System.Windows.Point p = Mouse.GetPosition(dataGrid);
            DataGridRow row = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, p);//获取右键菜单的数据网格
            DataGridRow curRow = row;
            if (curRow != null)
            {
                curRow.IsSelected = true;//表格选中时再弹出菜单
                // Column 3 is read by position, so the grid source must keep the status column
                // fourth.
                string cmdString = (((curRow).Item as DataRowView).Row)[3].ToString();
                ContextMenu cm = (dataGrid).ContextMenu as ContextMenu;
                if (cm != null)
                {
                    if (cmdString == "启用")
                    {
                        (cm.Items[1] as MenuItem).Header = "禁用";
                    }
                    else
                    {
                        (cm.Items[1] as MenuItem).Header = "启用";
                    }
                }
            }

            // Cancels the menu when nothing is selected or the pointer is within 40 units of the
            // top.
            if (dataGrid.SelectedItem == null || p.Y <= 40)
            {
                e.Handled = true;
            }

        }


        //角色分配
   
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The role tab data is requested only once: after dtUserPigFarm is set, later tab
            // switches do nothing here.
            if (dtUserPigFarm != null)
            {//已经加载信息到datagrid后不再加载信息
            }
            else
            {
                TabControl tabControl = sender as TabControl;
                if ((tabControl.SelectedItem as TabItem).Header.ToString() == "角色分配")
                {
                    // The page is disabled before the request is sent; this method does not enable
                    // it again.
                    this.IsEnabled = false;
                    
                    ClassMsg cmSend = new ClassMsg();
                    cmSend.cmd = msgCommand.SelectData;
                    cmSend.mtype = msgType.SendRequest;
                    cmSend.msgRltDisplay = false;
                    // Tags the reply so the receiving side can tell this request apart from the
                    // plain link queries; msgRltDisplay false keeps the result quiet.
                    cmSend.sourceRecvedDoAction = "get_user_pigFarm";
                    cmSend.source = this.GetType().Name;
                    cmSend.target = "jnDataServer.Control.C_sys_user_pigFarm";
                    byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);

                    try
                    {
                        App.tcpClient.Send(buff, true);
                    }
                    catch (Exception e1)
                    {
                        MessageBox.Show(e1.Message);
                    }
                }

            }
            
        }

        /// <summary>
        /// Returns a new table named "Dist" that has only the given columns, with duplicate rows
        /// across those columns removed; the source table is left unchanged.
        /// </summary>
        public DataTable Distinct(DataTable dt,string[] filedNames)
        {
            DataView dataView = dt.DefaultView; 
            DataTable dt2 = dataView.ToTable("Dist", true, filedNames);   
            return dt2;
        }

        /// <summary>
        /// Fills the user grid on the role tab, then requests the role list. A user is kept only if
        /// they have at least one link in dtUserPigFarm whose mark is not "False", or if their
        /// userType is "区域管理员".
        /// </summary>
        public void setUser()
        {
            DataTable distUser = dtUser.Copy();
            
            for (int i = 0; i < distUser.Rows.Count; i++)
            {
                bool boolFind = false;
                for (int j = 0; j < dtUserPigFarm.Rows.Count; j++)
                {
                    // A link marked "False" is disabled and does not count as a link for this
                    // filter.
                    if (dtUserPigFarm.Rows[j]["mark"].ToString() == "False")
                    {
                        continue;
                    }
                    if (distUser.Rows[i]["id"].ToString() == dtUserPigFarm.Rows[j]["uId"].ToString())
                    {
                        boolFind = true;
                        break;
                    }
                }

                if (!boolFind && distUser.Rows[i]["userType"].ToString() != "区域管理员")
                {
                    // i is stepped back after a removal because the next row shifts into slot i.
                    // With rows A, B, C and B removed at i=1, i goes back to 0 and the loop's
                    // increment then checks C at 1.
                    distUser.Rows.RemoveAt(i);
                    i--;
                }
            }

            dgUser.ItemsSource = distUser.DefaultView;
            //加载猪场角色联系分配系统角色，猪场角色不选择，不存在区域性的
            ClassMsg cmSend = new ClassMsg();
            // The role reply is tagged "get_role"; dgUser_SelectionChanged refuses to build
            // checkboxes until dtRole is set.
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.sourceRecvedDoAction = "get_role";
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_role";
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(buff,true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        /// <summary>
        /// Rebuilds the role checkboxes in spUserPigRole for the selected user and then asks the
        /// server for that user's current assignments, which setUserPigFarmRoleFromData later
        /// applies to the boxes.
        /// </summary>
        private void dgUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // SelectionChanged is a bubbling routed event; marking it handled stops it from
            // reaching TabControl_SelectionChanged, which would otherwise treat a row click as a
            // tab change.
            e.Handled = true;
            // Without the role list no checkbox can be built, so the message is shown and the
            // panel keeps its old contents.
            if (dtRole == null)
            {
                MessageBox.Show("权限获取失败！");
            }
            else
            {
                // Old checkboxes are removed first so boxes from the previously selected user are
                // never read or saved.
                spUserPigRole.Children.Clear();
                if (dgUser.SelectedItem == null)
                {
                    return;
                }
                string Id = (dgUser.SelectedItem as DataRowView).Row["id"].ToString();

                if ((dgUser.SelectedItem as DataRowView).Row["userType"].ToString() == "区域管理员")
                {//区域管理员列表专门显示
                    // For a regional administrator, the roles with roleType '3' appear in one
                    // bordered group and are tagged with farm id "-1". After that group, every
                    // farm gets its own row of the other roles.
                    StackPanel sp = new StackPanel();

                    StackPanel spUserRole = new StackPanel();
                    StackPanel spRole = new StackPanel();
                    spRole.Orientation = System.Windows.Controls.Orientation.Horizontal;

                    Border border = new Border();
                    border.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
                    border.BorderThickness = new Thickness(1, 1, 1, 1);
                    border.Margin = new Thickness(0, 0, 0, 30);
                    border.Height = 100;

                    TextBlock tx = new TextBlock();
                    tx.Text = "请在此选择后端管理员类型的角色：";
                    spUserRole.Children.Add(tx);

                    //需获得角色表里的数据
                    DataRow[] drRole = dtRole.Select("roleType='3'");
                    for (int i = 0; i < drRole.Length; i++)
	                {
                        List<string> node = new List<string>();
                        CheckBox cb = new CheckBox();
                        node.Add(drRole[i]["id"].ToString());//角色id
                        node.Add("-1");//猪场id这里为-1
                        cb.Content = drRole[i]["roleName"].ToString();//角色名称
                        cb.Tag = node;
                        cb.Margin = new Thickness(0, 15, 15, 0);
                        spRole.Children.Add(cb);
	                }

                    sp.Children.Add(spUserRole);
                    sp.Children.Add(spRole);

                    border.Child = sp;

                    spUserPigRole.Children.Add(border);
                    // Order matters: the farm checkboxes must exist before the assignment reply
                    // arrives, or setUserPigFarmRoleFromData has nothing to mark.
                    getTotalPigFarm();
                    getUserFarmRole(Id);

                }
                else
                {//猪场管理员列表专门显示
                    DataTable dPigFarm = new DataTable();
                    dPigFarm.Columns.Add("id");
                    dPigFarm.Columns.Add("farmName");

                    //根据该用户的猪场表，去获取猪场信息
                    DataRow[] drUserPigFarm = dtUserPigFarm.Select("uId='" + Id + "' and mark='True'");
                    // Any other user sees only the farms they are actively linked to (mark
                    // 'True'), with farm names looked up in dtPigFarm.
                    for (int i = 0; i < drUserPigFarm.Length; i++)
                    {
                        DataRow[] drRow1 = dtPigFarm.Select("id='" + drUserPigFarm[i]["fId"].ToString() + "'");
                        DataRow dr = dPigFarm.NewRow();
                        dr["id"] = drUserPigFarm[i]["fId"].ToString();
                        // The first matching farm row is used, so each linked fId is expected to
                        // exist in dtPigFarm.
                        dr["farmName"] = drRow1[0]["farmName"].ToString();
                        dPigFarm.Rows.Add(dr);
                    }

                    for (int i = 0; i < dPigFarm.Rows.Count; i++)
                    {
                        StackPanel sp = new StackPanel();
                        sp.Margin = new Thickness(0, 0, 0, 10);
                        TextBlock tx = new TextBlock();
                        tx.Text = dPigFarm.Rows[i]["farmName"].ToString();
                        sp.Children.Add(tx);

                        StackPanel sp1 = new StackPanel();
                        sp1.Orientation = System.Windows.Controls.Orientation.Horizontal;
                        sp1.Margin = new Thickness(0, 0, 0, 20);
                        // Roles with roleType "3" are skipped here; they are offered only in the
                        // regional administrator group.
                        for (int j = 0; j < dtRole.Rows.Count; j++)
                        {
                            if (dtRole.Rows[j]["roleType"].ToString() == "3")
                            {
                                continue;
                            }

                            List<string> node = new List<string>();
                            CheckBox cb = new CheckBox();
                            node.Add(dtRole.Rows[j]["id"].ToString());

                            node.Add(dPigFarm.Rows[i]["id"].ToString());
                            cb.Content = dtRole.Rows[j]["roleName"].ToString();
                            cb.Tag = node;
                            cb.Margin = new Thickness(0, 0, 15, 0);
                            sp1.Children.Add(cb);

                        }

                        spUserPigRole.Children.Add(sp);
                        spUserPigRole.Children.Add(sp1);

                    }

                    //加载该人员的权限到控件里
                    getUserFarmRole(Id);

                }

            }

            
            
        }

        /// <summary>
        /// Adds one farm name plus a row of non-type-3 role checkboxes for every farm in dtPigFarm.
        /// Each box is tagged with its role id and farm id, in the same way as the per-user layout,
        /// so saving treats both layouts alike.
        /// </summary>
        public void getTotalPigFarm()
        {
            DataTable dPigFarm = new DataTable();
            dPigFarm.Columns.Add("id");
            dPigFarm.Columns.Add("farmName");

            for (int i = 0; i < dtPigFarm.Rows.Count; i++)
            {
                DataRow dr = dPigFarm.NewRow();
                dr["id"] = dtPigFarm.Rows[i]["id"].ToString();
                dr["farmName"] = dtPigFarm.Rows[i]["farmName"].ToString();
                dPigFarm.Rows.Add(dr);
            }

            for (int i = 0; i < dPigFarm.Rows.Count; i++)
            {
                StackPanel sp = new StackPanel();
                sp.Margin = new Thickness(0, 0, 0, 10);
                TextBlock tx = new TextBlock();
                tx.Text = dPigFarm.Rows[i]["farmName"].ToString();
                sp.Children.Add(tx);

                StackPanel sp1 = new StackPanel();
                sp1.Orientation = System.Windows.Controls.Orientation.Horizontal;
                sp1.Margin = new Thickness(0, 0, 0, 20);
                for (int j = 0; j < dtRole.Rows.Count; j++)
                {
                    if (dtRole.Rows[j]["roleType"].ToString() == "3")
                    {
                        continue;
                    }

                    List<string> node = new List<string>();
                    node.Add(dtRole.Rows[j]["id"].ToString());//角色id
                    node.Add(dPigFarm.Rows[i]["id"].ToString());//猪场id
                    CheckBox cb = new CheckBox();
                    cb.Content = dtRole.Rows[j]["roleName"].ToString();
                    cb.Tag = node;
                    cb.Margin = new Thickness(0, 0, 15, 0);
                    sp1.Children.Add(cb);

                }

                spUserPigRole.Children.Add(sp);
                spUserPigRole.Children.Add(sp1);
            }
        }

        /// <summary>
        /// Asks the user-farm-role controller for the assignments of one user; the user id is the
        /// only argument.
        /// </summary>
        public void getUserFarmRole(string uId)
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_user_farm_role";
            cmSend.aryList.Add(uId);
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(buff,true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        /// <summary>
        /// Applies dtUserPigFarmRole to the checkboxes of the selected user. It does nothing if no
        /// user is selected.
        /// </summary>
        public void setUserPigFarmRoleFromData()
        {
            if (dgUser.SelectedItem == null)
            {
                return;
            }
            string Id = (dgUser.SelectedItem as DataRowView).Row["id"].ToString();

            //先获取当前的
            List<CheckBox> listCb = new CtrlsOper().GetChildObjects<CheckBox>(spUserPigRole, typeof(CheckBox));
            // Every box is cleared first, so any assignment that is absent from the table shows as
            // unchecked.
            for (int j = 0; j < listCb.Count; j++)
            {
                listCb[j].IsChecked = false;
            }
            //设置初始值
            for (int i = 0; i < dtUserPigFarmRole.Rows.Count; i++)
            {
                // Convert.ToBoolean accepts only true/false text, so a mark value of any other
                // form throws here.
                string rId = dtUserPigFarmRole.Rows[i]["rId"].ToString();
                string uId = dtUserPigFarmRole.Rows[i]["uId"].ToString();
                string fId = dtUserPigFarmRole.Rows[i]["fId"].ToString();
                bool mark = Convert.ToBoolean(dtUserPigFarmRole.Rows[i]["mark"].ToString());

                for (int j = 0; j < listCb.Count; j++)
                {
                    List<string> li = listCb[j].Tag as List<string>;
                    string rIdMark = li[0];
                    string fIdMark = li[1];
                    // A box is set when its Tag matches the row's farm and role and the row
                    // belongs to the selected user. For example, a row with rId "5" and fId "-1"
                    // sets the regional-administrator box for role 5. When two rows match the same
                    // box, the later row wins.
                    if (Id == uId && fIdMark == fId && rIdMark == rId)
                    {
                        listCb[j].IsChecked = mark;
                    }
                }
            }

        }

        /// <summary>
        /// Saves the full checkbox state of the selected user as one EditData request to the
        /// user-farm-role controller.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            List<CheckBox> listCb = new CtrlsOper().GetChildObjects<CheckBox>(spUserPigRole, typeof(CheckBox));
            if (dgUser.SelectedItem == null)
            {
                MessageBox.Show("未选择用户！");
                return;
            }

            string Id = (dgUser.SelectedItem as DataRowView).Row["id"].ToString();

            DataTable dt = new Method.Method().GetTableFromModel<M_sys_user_farm_role>(new M_sys_user_farm_role()).Clone();

            // Every box produces a row, checked or not, so unchecked boxes are sent with mark
            // false instead of being left out. Each row gets a fresh Guid id.
            for (int i = 0; i < listCb.Count; i++)
            {
                List<string> node = listCb[i].Tag as List<string>;

                DataRow dr = dt.NewRow();
                dr["id"] = Guid.NewGuid().ToString();
                dr["uId"] = Id;
                dr["fId"] = node[1];
                dr["rId"] = node[0];
                // The nullable IsChecked value is stored directly in the mark column.
                dr["mark"] = listCb[i].IsChecked;
                dr["creator"] = "";
                dr["createTime"] = "";
                dr["updateTime"] = "";
                dr["updateBy"] = "";
                dt.Rows.Add(dr);

            }

            ClassMsg cmSend = new ClassMsg();
            // The table is the only argument of the request; the audit columns are sent as empty
            // strings.
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_user_farm_role";
            cmSend.aryList.Add(dt);
            byte[] buff = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                App.tcpClient.Send(buff,true);
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {

        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// A TextBox in a focused cell is made read-only, so grid cells that use TextBox content
        /// cannot be typed into.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (cell.Content is TextBox)
            {
                ((TextBox)cell.Content).IsReadOnly = true;
            }
        }

       
        /// <summary>
        /// Numbers rows from 1 in the row header; the row at index 0 shows 1.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// Local search on the role tab that filters a copy of dtUser by account substring. It
        /// searches the full dtUser, not the reduced list built by setUser.
        /// </summary>
        private void btnFind_Click1(object sender, RoutedEventArgs e)
        {
            // A blank search term returns at once and leaves the grid as it is.
            if (txtAccount2.Text.Trim() == "")
            {
                return;
            }

            DataTable dt = dtUser.Copy();
            DataTable dtSelect = dt.Clone();

            // The term is escaped so that quotes and wildcard characters are matched literally
            // inside the LIKE pattern.
            DataRow[] dr = dt.Select("account like'%" + EscapeLikeValue(txtAccount2.Text.Trim()) + "%'");
            for (int i = 0; i < dr.Length; i++)
            {
                dtSelect.ImportRow(dr[i]);//根据检索条件，取出数据
            }
            dgUser.ItemsSource = dtSelect.DefaultView;
        }

        /// <summary>
        /// Makes text safe to use inside a DataTable LIKE filter that is wrapped in single quotes.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                if (ch == '[' || ch == ']' || ch == '*' || ch == '%')
                {
                    // Brackets turn a wildcard or bracket into a literal, and a quote is doubled.
                    // For example, 50%' becomes 50[%]''.
                    sb.Append('[').Append(ch).Append(']');
                }
                else if (ch == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

    }
}
