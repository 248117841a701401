/*
 * Runs the main shell window. On load it hides itself, sends a menu query over the shared TCP
 * client, and reappears once getMenuRlt has stored the reply's lookup tables on App, hidden the
 * management buttons that the user's menus do not cover, and built the left tree menu. Pages open
 * in the frame f1, from the tree or from the top buttons, through changePageSource, which reuses
 * page objects cached by URL in App.dicUriSource and otherwise navigates by relative URI. Each
 * opened page gets a tab in bdHistory, and bdLast marks the selected tab. The close image on a tab
 * sets blnClose and bdClose, so the tab's following MouseUp closes it instead of selecting it.
 */
using DataModule;
using DataModule.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace midaVo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 变量
        private double w = 0;//主窗体显示宽度
        private double h = 0;//主窗体显示高度
        /// <summary>
        /// displayState closes the loading dialog only while this is false.
        /// </summary>
        public static bool blnGetBaseData = true;//是否正在拉取数据，如果有其他界面在请求数据，停止拉取本窗体数据
        /// <summary>
        /// Set by imgClose_MouseUp and cleared by bd_MouseUp. The image's MouseUp runs first
        /// because the routed event bubbles from the image up to its parent Border.
        /// </summary>
        private bool blnClose = false;//是否点击了历史记录的关闭按钮
        /// <summary>
        /// setUserInfo reads only row 0 of this table and shows nothing while it is null.
        /// </summary>
        public DataTable aryListUserInfo;
        /// <summary>
        /// Becomes true only at the end of getMenuRlt, after the window has been shown.
        /// </summary>
        public static bool blnAllowClose = false;
        private TreeViewItem tviLast = null;

        /// <summary>
        /// Currently selected history tab. bd_MouseMove compares the hovered tab against it to
        /// choose the close icon.
        /// </summary>
        private System.Windows.Controls.Border bdLast;
        /// <summary>
        /// Tab whose close image was last clicked; the bubbling MouseUp in bd_MouseUp removes
        /// exactly this tab.
        /// </summary>
        private System.Windows.Controls.Border bdClose;

        //委托
        public HandlerGetMenuRlt mothedGetMenuRlt;
        public HandlerConToDataServerRlt mothedDataMsg;
        public HandlerConToDataServerRltState mothedUserState;

        public dDataState m_dDataState;
        public dDataStateMsg m_dDataStateMsg;

        /// <summary>
        /// Created anew by each displayState(true) call. ShowDialog blocks that call until the
        /// dialog is closed.
        /// </summary>
        private DataState dataStateWindow;//正在加载数据状态窗体

        /// <summary>
        /// Menu rows converted to M_sys_menu objects in getMenuRlt. TreeViewItem_MouseLeftButtonUp
        /// reads a node's Header as this type.
        /// </summary>
        List<DataModule.Model.M_sys_menu> lstMenu;
        #endregion

        /// <summary>
        /// Delegate types matching the handlers bound in the constructor: a connection message with
        /// its color, an online-state image, the menu reply, opening or closing the loading dialog,
        /// and a status text.
        /// </summary>
        public delegate void HandlerConToDataServerRlt(string strMsg, System.Windows.Media.Color color);
        public delegate void HandlerConToDataServerRltState(System.Windows.Media.Imaging.BitmapImage imgState);
        public delegate void HandlerGetMenuRlt(ClassMsg cmRecv);
        public delegate void dDataState(bool open, ClassMsg cmRecv);
        public delegate void dDataStateMsg(string msg);

        #region 初始构造方法
        public MainWindow()
        {
            // Named controls such as f1, tvMenu and the buttons exist only after
            // InitializeComponent, so it must come first.
            InitializeComponent();

            // Registers this window with the shared TCP client held on App.
            App.tcpClient.mWin = this;

            // The handlers are exposed through public delegate fields rather than called by name.
            mothedGetMenuRlt = new HandlerGetMenuRlt(getMenuRlt);
            mothedDataMsg = new HandlerConToDataServerRlt(displayDataMsg);//委托实例化
            mothedUserState = new HandlerConToDataServerRltState(displayUserState);
            m_dDataState = new dDataState(displayState);//委托实例化
            m_dDataStateMsg = new dDataStateMsg(displayStateMsg);//委托实例化
        }
        #endregion

        #region 获取菜单数据
        /// <summary>
        /// An empty aryList means failure: msgRlt is shown and the method returns, so the window
        /// stays hidden. Otherwise aryList[0] must be a Dictionary of DataTables. Every key read
        /// below must be present, or the indexer throws KeyNotFoundException.
        /// </summary>
        public void getMenuRlt(ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count ==0)
            {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            //菜单
            Dictionary<string, DataTable> dic = (Dictionary<string, DataTable>)cmRecv.aryList[0];

            // The received tables are kept in App static fields, not in this window.
            App.dt_Menu = dic["menu"];
            App.dt_AllMenu = dic["allMenu"];
            App.dt_Button = dic["button"];

            App.dt_S_Province = dic["Province"];
            App.dt_S_City = dic["City"];
            App.dt_S_District = dic["District"];
            // A new empty row is inserted at index 0 of the province table, so that table starts
            // with a blank entry ahead of the server rows.
            DataRow drProvince = App.dt_S_Province.NewRow();
            App.dt_S_Province.Rows.InsertAt(drProvince, 0);

            App.addDicRole(dic["RoleType"]);

            App.dt_UserType = dic["UserType"];

            App.dt_PigFarm = dic["PigFarm"];

            //产生左侧的树状菜单列表
            DataTable dtRet =  App.dt_Menu.Copy();//复制
            // The six columns are added to the copy only, so App.dt_Menu keeps its original
            // schema.
            dtRet.Columns.Add("Level", typeof(int));
            dtRet.Columns.Add("visible", typeof(string));
            dtRet.Columns.Add("fontSize", typeof(string));
            dtRet.Columns.Add("height", typeof(string));
            dtRet.Columns.Add("borderBrush", typeof(string));
            dtRet.Columns.Add("visible_sj", typeof(string));
            // Every row starts with Level 0 and empty strings in the five text columns.
            for (int i=0;i<dtRet.Rows.Count;i++)
            {
                dtRet.Rows[i]["Level"] = 0;
                dtRet.Rows[i]["visible"] = "";
                dtRet.Rows[i]["fontSize"] = "";
                dtRet.Rows[i]["height"] = "";
                dtRet.Rows[i]["borderBrush"] = "";
                dtRet.Rows[i]["visible_sj"] = "";
                
            }

            //处理用户的接触菜单
            string strUserType = App.UserInfo.Rows[0]["userType"].ToString();
            // Only the exact text 总管理员 in row 0 of userType skips this block. Any other value,
            // including an empty one, leads to hiding the management buttons whose pages are
            // absent from the menu.
            if (strUserType != "总管理员")
            {
                //非总管理员角色,按菜单权限隐藏按钮
                DataTable dtUserMenu = dtRet.Clone();
                // Assigned to App only on this non-总管理员 path.
                DataTable dtUserButton = dic["RoleMenuButton"];//菜单按钮
                App.dt_UserRoleMenuButton = dtUserButton;

                // Each query counts the menu rows whose windowName equals one page path.
                // Field<string> yields null for DBNull, which never matches.
                List<DataRow> lstPageUserMenu = dtRet.AsEnumerable().Where(c => c.Field<string>("windowName") == "Pages/PageUser.xaml").ToList();//用户管理
                List<DataRow> lstPagePigFarmMenu = dtRet.AsEnumerable().Where(c => c.Field<string>("windowName") == "Pages/PagePigFarm.xaml").ToList();//猪场管理
                List<DataRow> lstPageOrgMenu = dtRet.AsEnumerable().Where(c => c.Field<string>("windowName") == "Pages/PageOrganization.xaml").ToList();//组织架构
                List<DataRow> lstPageMenuMenu = dtRet.AsEnumerable().Where(c => c.Field<string>("windowName") == "Pages/PageMenu.xaml").ToList();//菜单管理
                List<DataRow> lstPageButtonMenu = dtRet.AsEnumerable().Where(c => c.Field<string>("windowName") == "Pages/PageButton.xaml").ToList();//按钮管理

                // A count of 0 collapses the button. Nothing here makes a button visible, so the
                // XAML setting applies otherwise.
                if (lstPageUserMenu.Count == 0)
                {
                    btnUser.Visibility = System.Windows.Visibility.Collapsed;//用户管理
                }
                if (lstPagePigFarmMenu.Count == 0)
                {
                    btnPigFarm.Visibility = System.Windows.Visibility.Collapsed;//猪场管理
                }
                if (lstPageOrgMenu.Count == 0)
                {
                    btnOrg.Visibility = System.Windows.Visibility.Collapsed;//组织架构
                }
                if (lstPageMenuMenu.Count == 0)
                {
                    btnMenu.Visibility = System.Windows.Visibility.Collapsed;//菜单管理
                }
                if (lstPageButtonMenu.Count == 0)
                {
                    btnButton.Visibility = System.Windows.Visibility.Collapsed;//按钮管理
                }
            }

            // With no menu rows the tree is left unbuilt, but the window is still shown below.
            if (dtRet.Rows.Count > 0)
            {
                // Maps the rows of the extended copy, not App.dt_Menu, into M_sys_menu objects.
                lstMenu = new Method.Method().GetModelFromTableUseProperty<M_sys_menu>(dtRet);//从备份得到的列表数据生成类的列表

                // The tree is built from lstMenu and then fully expanded.
                new Method.CtrlsOper().GreateTreeViewFromDataSourceAtMainWindow(tvMenu, lstMenu);//产生树状菜单

                //展开左侧树状菜单
                new Method.CtrlsOper().ExpandAll(tvMenu);//展开全部
            }

            // Along with the failure path in GetMenu, this is the only place that makes the hidden
            // window visible.
            this.Show();
            blnAllowClose = true;
        }
        #endregion

        /// <summary>
        /// When open is true, a new loading dialog is shown modally. When open is false, the dialog
        /// is closed only if blnGetBaseData is false. A message is then shown only when cmRecv is
        /// non-null, msgRlt is non-empty and msgRltDisplay is true.
        /// </summary>
        public void displayState(Boolean open, ClassMsg cmRecv)
        {
            if (open)
            {
                dataStateWindow = new DataState();//正在加载数据状态窗体
                dataStateWindow.ShowDialog();
            }
            else
            {
                if (!blnGetBaseData)
                {
                    dataStateWindow.Close();
                }

                if (cmRecv != null && cmRecv.msgRlt != "" && cmRecv.msgRltDisplay)
                {
                    MessageBox.Show(cmRecv.msgRlt);
                }
            }
        }

        /// <summary>
        /// Bound to m_dDataStateMsg; its body is empty, so calls through it have no effect.
        /// </summary>
        private void displayStateMsg(string msg)
        {
        }

        /// <summary>
        /// Writes the connection message into lblOnLine and paints it with a new brush of the given
        /// color.
        /// </summary>
        public void displayDataMsg(string strMsg, System.Windows.Media.Color color)
        {
            lblOnLine.Text = strMsg;
            lblOnLine.Foreground = new System.Windows.Media.SolidColorBrush(color);
        }
        /// <summary>
        /// Replaces the online-state icon with the supplied image.
        /// </summary>
        public void displayUserState(System.Windows.Media.Imaging.BitmapImage imgState)
        {
            imgOnlineState.Source = imgState;
        }

        /// <summary>
        /// Closing this window ends the whole process with exit code 0, not only the window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }


        /// <summary>
        /// Expects at least one row when the table is set. lblAddress is filled with the gender
        /// column, exactly as the code reads.
        /// </summary>
        private void setUserInfo()
        {
            if (aryListUserInfo != null)
            {
                lblName.Text = aryListUserInfo.Rows[0]["account"].ToString();//姓名
                lblUser.Text = "用户: " + aryListUserInfo.Rows[0]["trueName"].ToString(); ;//用户
               
                    lblTell.Text = "电话： " + aryListUserInfo.Rows[0]["phone"].ToString();
                    lblAddress.Text = "性别： " + aryListUserInfo.Rows[0]["gender"].ToString();
                
                
            }
        }

        public void DragWindow(object sender, MouseButtonEventArgs args)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window stays hidden until getMenuRlt receives the menu reply and calls Show, or
            // until GetMenu fails to send the request.
            Hide();
            // Called while the window is hidden.
            GetMenu();//查询菜单

            // Places the window at the top-left corner and sizes it to SystemParameters.WorkArea,
            // the screen area outside the taskbar.
            this.Left = 0;
            this.Top = 0;

            this.Height = SystemParameters.WorkArea.Height;
            this.Width = SystemParameters.WorkArea.Width;

            // The frame width is the window width less the tree column and the toggle control. For
            // example, a 1920-pixel width, a 202-pixel column and a 10-pixel toggle give 1708.
            f1.Width = (this.Width - App.iMainMenuTreeColumnWidth - App.iMainMenuTreeShowHideCtrlWidth);
            // The frame height is the window height less 185, so a 1040-pixel work area gives 855.
            f1.Height = (this.Height - 185);

            // Runs after the layout code; it shows data only if aryListUserInfo was set before the
            // window loaded.
            setUserInfo();
        }

        /// <summary>
        /// Builds a SelectData request addressed to jnDataServer.Control.C_sys_menu. Its source is
        /// this class name, MainWindow, and msgRltDisplay is false.
        /// </summary>
        private void GetMenu()//获取菜单数据
        {
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.C_sys_menu";

            // The message is serialized to a byte array by GetBinaryFormatData before it is sent.
            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(buffer, true);

            }
            catch (Exception ex)
            {
                // If sending throws, the error text is shown and the window is made visible
                // without a menu.
                MessageBox.Show(ex.Message);
                this.Show();
            }
        }

        /// <summary>
        /// 产生一个Stack为横向的panel,panel里Image和Label
        /// </summary>
        /// <param name="value"></param>
        /// <param name="btmapImg"></param>
        /// <returns></returns>
        StackPanel createTreeViewItem(string value, BitmapImage btmapImg)
        {
            // Builds a 30-pixel-high horizontal row: a 15×15 icon only when btmapImg is non-null,
            // followed by a 12-point centered label.
            StackPanel sp = new StackPanel();
            sp.Height = 30;
            sp.Orientation = Orientation.Horizontal;

            if (btmapImg != null)
            {
                Image img = new Image();
                img.Source = btmapImg;
                img.Width = 15;
                img.Height = 15;
                sp.Children.Add(img);
            }

            Label lbl = new Label();
            lbl.FontSize = 12;
            // This red foreground is replaced by black a few lines later, so the label ends up
            // black.
            lbl.Foreground = new SolidColorBrush(Color.FromRgb(255, 59, 59));

            lbl.Content = value;
            lbl.VerticalAlignment = VerticalAlignment.Center;
            lbl.HorizontalAlignment = HorizontalAlignment.Center;
            lbl.Foreground = new SolidColorBrush(Colors.Black);
            sp.Children.Add(lbl);

            return sp;
        }

        /// <summary>
        /// 改变子页面大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizes only when a page is loaded. The page gets the root grid size less 202 in
            // width and 200 in height, so 1920×1040 becomes 1718×840.
            if (f1.Content != null)
            {
                double codeRootWidth = rootGrid.ActualWidth - 202;

                double codeRootHeight = rootGrid.ActualHeight - 200;//rowHistory==50高度状态时

                (f1.Content as System.Windows.Controls.Page).Width = codeRootWidth;
                (f1.Content as System.Windows.Controls.Page).Height = codeRootHeight;
            }

        }

        /// <summary>
        /// 单机树控件选中项事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tv_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem tvi = sender as TreeViewItem;
        }



        private void setHistoryHead(String url,string text)
        {

            // The parent Border of the tab strip is made visible on every page open. This undoes
            // the Hidden state set when the last tab closes.
            System.Windows.Controls.Border bd = bdHistory.Parent as System.Windows.Controls.Border;
            bd.Visibility = System.Windows.Visibility.Visible;

            //设置菜单历史记录区域

            //判断是否已经存在历史记录
            for (int j = 0; j < bdHistory.Children.Count; j++)
            {
                // Tabs are keyed by their Tag, which holds the page URL. An existing URL just
                // selects that tab, so no duplicate tab is ever added.
                if(((System.Windows.Controls.Border)bdHistory.Children[j]).Tag.ToString()==url)
                {

                    setCurrentSel((System.Windows.Controls.Border)bdHistory.Children[j]);
                    return;
                }
            }


            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Horizontal;
            sp.HorizontalAlignment= HorizontalAlignment.Center;
            // Each new tab is a 106×30 Border, rounded at the top, that holds the title text and a
            // close image.
            System.Windows.Controls.Border bdCur = new System.Windows.Controls.Border();
            bdCur.Margin = new Thickness(0, 2, 2, 0);
            bdCur.CornerRadius = new CornerRadius(5, 5, 0, 0);
            bdCur.Width = 106;
            bdCur.Height = 30;
            bdCur.VerticalAlignment = VerticalAlignment.Bottom;
            bdCur.HorizontalAlignment = HorizontalAlignment.Left;
            bdCur.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#68A0FF")); ;
            bdCur.BorderThickness = new Thickness(1, 1, 1, 0);
            bdCur.BorderBrush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#68A0FF"));
            // Hover handlers show and hide the close image; MouseUp both selects and closes tabs.
            bdCur.MouseUp += bd_MouseUp;
            bdCur.MouseMove += bd_MouseMove;
            bdCur.MouseLeave += bd_MouseLeave;
            TextBlock tb = new TextBlock();
            tb.FontSize = 12;
            tb.Text = text;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            tb.Foreground = new SolidColorBrush(Colors.White);

            Image img = new Image();
            BitmapImage btmapImg = new BitmapImage(new Uri("PicResource\\closeHeader.png", UriKind.Relative));
            img.Source = btmapImg;
            img.Width = 8;
            img.Height = 9;
            img.HorizontalAlignment = HorizontalAlignment.Right;
            // The negative right margin pulls the close image past the right edge of the text.
            img.Margin = new Thickness(0, -3, -18, 0);
            img.MouseUp += imgClose_MouseUp;
            img.Cursor = Cursors.Hand;
            // The close image starts collapsed; bd_MouseMove shows it while the pointer is over
            // the tab, and bd_MouseLeave hides it again.
            img.Visibility = Visibility.Collapsed;

            sp.Children.Add(tb);
            sp.Children.Add(img);
            bdCur.Child = sp;
            bdHistory.Children.Add(bdCur);

            // bdHistory and bd_MouseUp compare against this Tag, so it must equal the URL passed
            // to changePageSource.
            bdCur.Tag = url;

            // Every tab, including the new one, is first reset to the unselected style of blue
            // background and white text.
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                System.Windows.Controls.Border bdCur1 = (System.Windows.Controls.Border)bdHistory.Children[i];
                bdCur1.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#68A0FF"));
                (((bdCur1.Child as StackPanel).Children[0])as TextBlock).Foreground = new SolidColorBrush(Colors.White);
            }



            // The selected style is the inverse: white background and blue text. Child 0 of the
            // StackPanel is the title TextBlock.
            bdCur.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFF"));
            (((bdCur.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#68A0FF"));
            
            // Records the new tab as selected, just as setCurrentSel does for an existing tab.
            bdLast = bdCur;//当前选中项
        }

        private void bd_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Border bd = sender as System.Windows.Controls.Border;
            StackPanel sp = (bd.Child as StackPanel);
            // Child 1 of the tab's StackPanel is the close image, in the order setHistoryHead
            // added it.
            if(sp.Children[1].Visibility==Visibility.Visible)
            {
                sp.Children[1].Visibility = Visibility.Collapsed;
            }
        }

        private void bd_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Border bd = sender as System.Windows.Controls.Border;
            StackPanel sp = (bd.Child as StackPanel);
            System.Windows.Controls.Image img = (sp.Children[1] as System.Windows.Controls.Image);
            // The selected tab has a white background and gets closeHeader.png; the other tabs get
            // closeHeaderWhite.png. A new BitmapImage is created on each mouse move.
            if (bd != bdLast)
            {
                img.Source = new BitmapImage(new Uri("PicResource\\closeHeaderWhite.png", UriKind.Relative));
            }
            else
            {
                img.Source = new BitmapImage(new Uri("PicResource\\closeHeader.png", UriKind.Relative));
            }

            if (sp.Children[1].Visibility == Visibility.Collapsed)
            {
                sp.Children[1].Visibility = Visibility.Visible;
            }
        }

        private void imgClose_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Closes nothing by itself. It records the flag and the owning tab, reached through
            // image, then StackPanel, then Border. The same mouse-up then bubbles to that Border,
            // where bd_MouseUp does the work.
            blnClose = true;
            System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;//关闭当前页



            StackPanel sp  = (img.Parent as StackPanel);

            bdClose =( sp.Parent as System.Windows.Controls.Border);//设置关闭当前项


        }

        private void setCurrentSel(System.Windows.Controls.Border bd)
        {
            // Updates bdLast first, then restyles all tabs so that only bd shows the selected
            // look.
            bdLast = bd;
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                System.Windows.Controls.Border bdCur1 = (System.Windows.Controls.Border)bdHistory.Children[i];
                bdCur1.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#68A0FF"));
                (((bdCur1.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush(Colors.White);
            }

            bd.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFF"));
            (((bd.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#68A0FF"));
        }

        private void bd_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Takes the close path when the click started on a close image.
            if (blnClose)//应该是关闭按钮
            {
                blnClose = false;

                System.Windows.Controls.Border bdCtrl = null;
                for (int i=0;i<bdHistory.Children.Count;i++)
                {
                    bdCtrl = (System.Windows.Controls.Border)bdHistory.Children[i];
                    if(bdCtrl==bdClose)
                    {
                        // Picks the tab to show next: the right neighbour if there is one,
                        // otherwise the left one, otherwise none. Closing B among A, B and C
                        // selects C. Closing C selects B. Closing a lone tab leaves none.
                        if(i<bdHistory.Children.Count-1)
                        {
                            bdCtrl = (System.Windows.Controls.Border)bdHistory.Children[i + 1];
                        }
                        else if(i>0)
                        {
                            bdCtrl = (System.Windows.Controls.Border)bdHistory.Children[i-1];
                        }
                        else
                        {
                            bdCtrl = null;
                        }
                        break;
                    }
                    
                }

                // Closing the log page drops its cached entry together with three related log
                // pages. Any other tab drops only its own URL, so reopening it builds a fresh
                // page.
                if (bdClose.Tag.ToString() == "Pages/PageLog.xaml")
                {
                    App.dicUriSource.Remove("Pages/PageLog.xaml");
                    App.dicUriSource.Remove("Pages/PageLoginLog.xaml");
                    App.dicUriSource.Remove("Pages/PageOperateLog.xaml");
                    App.dicUriSource.Remove("Pages/PageExceptionLog.xaml");
                }
                else
                {
                    App.dicUriSource.Remove(bdClose.Tag.ToString());
                }

                // The neighbour was found before this removal, so the indices used above were
                // still valid.
                bdHistory.Children.Remove(bdClose);


                if (bdCtrl != null)
                {
                    setCurrentSel(bdCtrl);

                    // This recursive call with null event args finds blnClose already false. It
                    // therefore takes the select branch and loads the neighbour's page without
                    // adding a tab.
                    bd_MouseUp(bdCtrl, null);
                }
                else
                {
                    // With no tabs left, the frame is emptied and the tab strip is hidden.
                    f1.Content = null;

                    System.Windows.Controls.Border bd = bdHistory.Parent as System.Windows.Controls.Border;
                    bd.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else//不是关闭按钮
            {
                // A plain click selects the tab and loads its page. setHistory is false because
                // the tab already exists, and the empty head is unused.
                setCurrentSel((System.Windows.Controls.Border)sender);
                changePageSource((((System.Windows.Controls.Border)sender).Tag.ToString()), "", false);
            }
        }

        /// <summary>
        /// 跳转用户管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUser_Click(object sender, RoutedEventArgs e)
        {
            // This URL must match the windowName checked in getMenuRlt; it is also the key of the
            // tab it opens.
            changePageSource("Pages/PageUser.xaml", "用户管理");
        }

        /// <summary>
        /// 跳转猪场管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPigFarm_Click(object sender, RoutedEventArgs e)
        {
           changePageSource("Pages/PagePigFarm.xaml", "猪场管理");
        }

        /// <summary>
        /// 跳转组织架构
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOrg_Click(object sender, RoutedEventArgs e)
        {
            changePageSource("Pages/PageOrganization.xaml", "组织架构");
        }

        /// <summary>
        /// 跳转菜单管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            changePageSource("Pages/PageMenu.xaml", "菜单管理");
        }

        /// <summary>
        /// 跳转按钮管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnButton_Click(object sender, RoutedEventArgs e)
        {
            changePageSource("Pages/PageButton.xaml", "按钮管理");
        }

        private void changePageSource(string url, string head,bool setHistory=true)
        {
            // The tab is added or selected before the page changes, so the tab strip already
            // reflects the target.
            if (setHistory)
            {
                setHistoryHead(url, head);
            }
            //判断需要跳转
            Dictionary<string, object> dic = (Dictionary<string, object>)App.dicUriSource
                .Where(c => c.Key == url)
                .ToDictionary(k => k.Key, v => v.Value);
            // A page object cached under this exact URL is placed directly in f1, so that same
            // instance comes back. Otherwise f1 navigates to the relative URI.
            if (dic.Count!= 0)
            {
                f1.Content = dic.ElementAt(0).Value;
            }
            else
            {
                f1.Source = new System.Uri(url, UriKind.Relative);//设置当前的Frame1加载的页面为btn的Tag
            }
        }

        /// <summary>
        /// 递归-找到选中节点及其父节点，显示用
        /// </summary>
        /// <param name="lstMenu"></param>
        /// <param name="lstId"></param>
        /// <returns></returns>
        private List<DataModule.Model.M_sys_menu> DiGuiFindParents(List<DataModule.Model.M_sys_menu> lstMenu, List<DataModule.Model.M_sys_menu> lstId)
        {
            // Each round collects the menus whose id is a pId of the current set and then recurses
            // on them. For example, leaf 7 with pId 3, menu 3 with pId 1, and menu 1 whose pId
            // matches no id returns [3, 1]. Duplicates are not removed.
            List<DataModule.Model.M_sys_menu> lstRlt = lstMenu.Where(c => lstId.Select(d => d.pId).Contains(c.id)).ToList();
            if (lstRlt.Count == 0)
            {
                return new List<DataModule.Model.M_sys_menu>();
            }
            else
            {
                return lstRlt.Concat(DiGuiFindParents(lstMenu, lstRlt)).ToList();
            }
        }

        #region TreeView事件
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;//最小
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Sets blnAppExit on the TCP client before Environment.Exit ends the process.
            App.tcpClient.blnAppExit = true;//已登出
            Environment.Exit(0);
        }

        private void Expander_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void Expander_Unchecked(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// 展开和收缩左侧菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbLeftShowHide_MouseUp(object sender, MouseButtonEventArgs e)
        {
            string szUp = "》";
            string szDown = "《";

            TextBlock tb = sender as TextBlock;
            double vW = 0;
            // The toggle's own text holds the state. While it shows 《, a click collapses column 0
            // to 0 pixels and switches to 》. Any other text reopens the column at 202 pixels.
            if (tb.Text == szDown)
            {
                tb.Text = szUp;
                tb.Margin = new Thickness(0,0, -10, 0);
                vW = 0;

                rootGrid.ColumnDefinitions[0].Width = new GridLength(vW, GridUnitType.Pixel);
                rootGrid.ColumnDefinitions[1].Width = new GridLength(this.ActualWidth - vW, GridUnitType.Pixel);


                // Stored on App so that later width calculations, such as those in Window_Loaded,
                // use the current tree width.
                App.iMainMenuTreeColumnWidth = vW;

                // With ActualWidth 1920 and a 10-pixel toggle, the frame becomes 1910 when
                // collapsed and 1708 when expanded.
                f1.Width = this.ActualWidth - vW - App.iMainMenuTreeShowHideCtrlWidth;
            }
            else
            {
                tb.Text = szDown;
                tb.Margin = new Thickness(-10,0, 0, 0);
                vW = 202;
                rootGrid.ColumnDefinitions[0].Width = new GridLength(vW, GridUnitType.Pixel);
                rootGrid.ColumnDefinitions[1].Width = new GridLength(this.ActualWidth - vW, GridUnitType.Pixel);


                App.iMainMenuTreeColumnWidth = vW;
                f1.Width =this.ActualWidth - vW - App.iMainMenuTreeShowHideCtrlWidth;


            }

            if (f1.Content != null)
            {
                // A loaded page is resized to the new area through CtrlsOper.MaxWindow.
                System.Windows.Controls.Page p = (f1.Content as System.Windows.Controls.Page);

                Method.CtrlsOper.MaxWindow(p);
            }
        }



        private void TreeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Finds the TreeViewItem that contains the clicked visual element, because the
            // original source is usually a text or border inside it.
            TreeViewItem tvi =  (VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject)) as TreeViewItem;

            if (tvi != null)
            {
                DataModule.Model.M_sys_menu m = tvi.Header as DataModule.Model.M_sys_menu;

                // Items with an empty windowName open nothing, but the event is still marked
                // handled.
                if(m.windowName != "")
                {
                    changePageSource(m.windowName, m.menuName);
                }
                // Marking the event handled keeps it from bubbling further up the tree.
                e.Handled = true;
            }
        }
        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Walks visual parents until it finds an element of exactly type T, since subclasses
            // do not match. It returns null when the chain ends first.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void f1_Navigated(object sender, NavigationEventArgs e)
        {
            // Removes the back entry after each navigation, so the frame's journal keeps no
            // earlier pages to return to.
            if(e.Content !=null)
                ((Page)e.Content).NavigationService.RemoveBackEntry();
        }
    }
}
