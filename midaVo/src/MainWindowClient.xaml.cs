/*
 * Main client window of the farm application. On load it takes the menu and base tables from a
 * Redis cache, or asks the server for them over App.tcpClient. getMenuRlt then lets the user pick
 * a farm, filters the menu by role, builds the tree menu, applies the saved appearance and shows
 * the window. Pages open through changePageSource, which fills the frmMod frame, keeps a strip of
 * closable history tabs in bdHistory and highlights the matching top-level menu item. Server
 * results come back through the public delegate fields bound in the constructor. State is shared
 * through App statics (tables, the page cache dicUriSource, the current page objMsgRecv) and
 * fields such as lastUrl, tviLast, bdCur and the tab-strip widths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Timers;
using System.Reflection;
using System.Windows.Threading;
using System.Runtime.InteropServices;

using DataModule;
using DataModule.Method;

using midaVo.Method;
using midaVo.Pages.PagesClient;


namespace midaVo
{
    public partial class MainWindowClient : Window
    {
        public static bool blnGetBaseData = true;
        /// <summary>
        /// Native call that writes the path of the shell folder nFolder into lpszPath; only
        /// GetAllUsersDesktopFolderPath calls it, with the common-desktop CSIDL and a buffer of
        /// MAX_PATH characters.
        /// </summary>
        [DllImport("shfolder.dll", CharSet = CharSet.Auto)]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder lpszPath);
        /// <summary>
        /// User row table set from outside the window; only row 0 is read (account, userType,
        /// phone, id, decryptPassWord). updatePwdRlt writes the new password back into it, and the
        /// password dialog assumes it is not null.
        /// </summary>
        public DataTable aryListUserInfo;
        /// <summary>
        /// Menu models built by getMenuRlt from the role-filtered, pruned copy of the menu table;
        /// the same list is handed to the tree builder.
        /// </summary>
        private List<DataModule.Model.M_sys_menu> lstMenu;
        public string selectFarmCode = "";
        //返回菜单信息代理
        public HandlerGetMenuRlt mothedGetMenuRlt;
        /// <summary>
        /// Each public delegate field in this block is bound in the constructor to the handler
        /// named beside it, so code holding the window can raise the handler through the field.
        /// </summary>
        public delegate void HandlerGetMenuRlt(ClassMsg cmRecv);
        //刷新数据返回代理
        public HandlerRefreshDataRlt mothedRefreshDataRlt;
        public delegate void HandlerRefreshDataRlt(ClassMsg cmRecv);
        //关闭请求提示栏代理
        public HandlerCloseRequestBar mothedCloseRequestBar;
        public delegate void HandlerCloseRequestBar();
        //综合健康指数请求返回代理
        public HandlerPSYDataRequestRlt mothedPSYDataRequestRlt;
        public delegate void HandlerPSYDataRequestRlt(ClassMsg cmRecv);
        //修改密码返回代理
        public HandlerUpdatePwdRlt mothedUpdatePwdRlt;
        public delegate void HandlerUpdatePwdRlt(ClassMsg cmRecv);
        //连接服务器状态显示代理
        public HandlerConToDataServerRltState mothedOnlineState;
        /// <summary>
        /// Carries the image that displayOnlineState places into imgOnlineState.
        /// </summary>
        public delegate void HandlerConToDataServerRltState(BitmapImage imgState);
        //数据连接状态显示窗体代理
        public dDataState m_dDataState;
        /// <summary>
        /// With open true a modal DataState window is shown; with false it is closed, a deferred
        /// method may run, and msgRlt may be shown (see displayState).
        /// </summary>
        public delegate void dDataState(bool open, ClassMsg cmRecv);
        //页面消息显示代理
        public dDataStateAtPage m_dDataStateAtPage;
        /// <summary>
        /// Bound to ShowMsg; the title defaults to an empty string.
        /// </summary>
        public delegate void dDataStateAtPage(string msg, string title = "");
        public HandlerNetWorkState mothedNetWorkState;
        /// <summary>
        /// state chooses between App.onLineForeColor and App.offLineForeColor for the notice text
        /// netMsg.
        /// </summary>
        public delegate void HandlerNetWorkState(bool state, string netMsg);
        /// <summary>
        /// The DataState window currently open, or null; displayState(false, ...) closes, disposes
        /// and clears it.
        /// </summary>
        public DataState dataStateWindow;
        /// <summary>
        /// Farm-selection dialog; getMenuRlt creates a new one on every run, including each farm
        /// switch.
        /// </summary>
        public static WinSelect winSelect;
        /// <summary>
        /// Fires every 10 seconds and calls App.ClearMemory for as long as the window lives.
        /// </summary>
        private DispatcherTimer timer1;
        /// <summary>
        /// Becomes true the first time getMenuRlt runs and is never reset in this class.
        /// </summary>
        public static bool blnAllowClose = false;
        /// <summary>
        /// Buffer length handed to SHGetFolderPath.
        /// </summary>
        private const int MAX_PATH = 260;
        /// <summary>
        /// CSIDL value passed to SHGetFolderPath to ask for the all-users desktop.
        /// </summary>
        private const int CSIDL_COMMON_DESKTOPDIRECTORY = 25;
        
        /// <summary>
        /// Last menu result. tbSwitch_PreviewMouseLeftButtonUp replays it through getMenuRlt, so
        /// switching farm fetches nothing again.
        /// </summary>
        ClassMsg cmRecvSave = null;
        /// <summary>
        /// Counter appended as the L query value, so each farm switch gives the home-page frames a
        /// Uri they have not seen before.
        /// </summary>
        int reload = 0;
        /// <summary>
        /// Window name of the page last opened by changePageSource; a folder click in the tree uses
        /// it to select that page's menu item again.
        /// </summary>
        string lastUrl = "";
        /// <summary>
        /// First URL of the App.dicRelationPages group that contains lastUrl, or empty when lastUrl
        /// is in no group.
        /// </summary>
        string lastAtUrl = "";
        /// <summary>
        /// Colour a top-level menu item gets back when the red highlight moves elsewhere;
        /// loadUserConfig and btnDefineFace_Click overwrite it with the saved main colour.
        /// </summary>
        string strTvMainMenuOriginalColor = "#FFFFFF";
        /// <summary>
        /// Colour put into the shared converter colour to mark the top-level menu item of the open
        /// page.
        /// </summary>
        string redTagColor = "#FF0000";
        /// <summary>
        /// True while the window fills the work area exactly; Border_SizeChanged keeps it current
        /// and btnMaxRestore_Click uses it to choose between restore and maximize.
        /// </summary>
        bool isMax = true;
        /// <summary>
        /// Position after the last title-bar drag; restoring from maximized puts the window back
        /// here.
        /// </summary>
        Point ptPre = new Point(0, 0);
        double w = 0, h = 0;
        /// <summary>
        /// History tab shown as active; bd_MouseMove uses it to choose the close-icon image.
        /// </summary>
        Border bdCur;
        /// <summary>
        /// Tab whose close icon was clicked; set by imgClose_MouseUp and used by bd_MouseUp.
        /// </summary>
        Border bdClose;
        /// <summary>
        /// Container of the top-level menu item highlighted last; its header colour is reset before
        /// another item takes the highlight.
        /// </summary>
        TreeViewItem tviLast = null;
        /// <summary>
        /// The close image's MouseUp bubbles up to its Border, so imgClose_MouseUp runs first and
        /// sets this flag. bd_MouseUp then closes the tab instead of activating it, and clears the
        /// flag.
        /// </summary>
        bool blnClose = false;
        /// <summary>
        /// Deferred call: when displayState closes the state window with a non-null message and
        /// this flag is set, the public parameterless method objMethodName is invoked on objOther
        /// by reflection, and the flag is cleared.
        /// </summary>
        public bool blnExeOtherMethod = false;
        public object objOther;
        public string objMethodName;
        /// <summary>
        /// True only while ShowMsg's modal box is open.
        /// </summary>
        public bool isRunningMsg = false;
        /// <summary>
        /// When true, closing this window marks the TCP client as exiting and ends the whole
        /// process.
        /// </summary>
        public bool isExitProgram = true;
        /// <summary>
        /// Horizontal scroll offset of the tab strip; it moves in steps of 92, the width a tab
        /// takes.
        /// </summary>
        double offsetScroll = 0;
        /// <summary>
        /// Width taken by all history tabs: each tab adds 92, its width of 90 plus the left margin
        /// of 2.
        /// </summary>
        double currentTitleLength = 0;

        /// <summary>
        /// The result of SHGetFolderPath is not checked; the returned string is whatever the call
        /// left in the buffer.
        /// </summary>
        public static string GetAllUsersDesktopFolderPath()
        {
            StringBuilder pathBuilder = new StringBuilder(MAX_PATH);
            SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DESKTOPDIRECTORY, IntPtr.Zero, 0, pathBuilder);
            return pathBuilder.ToString();
        }

        /// <summary>
        /// Registers this instance as App.tcpClient.mWinClnt and App.mainWin, then binds every
        /// delegate field to its handler; this must be done before any of those fields is raised.
        /// </summary>
        public MainWindowClient()
        {
            InitializeComponent();

            App.tcpClient.mWinClnt = this;
            App.mainWin = this;

            mothedGetMenuRlt = new HandlerGetMenuRlt(getMenuRlt);
            mothedRefreshDataRlt = new HandlerRefreshDataRlt(refreshDataRlt);
            mothedPSYDataRequestRlt = new HandlerPSYDataRequestRlt(PSYDataRequestRlt);
            mothedUpdatePwdRlt = new HandlerUpdatePwdRlt(updatePwdRlt);
            mothedOnlineState = new HandlerConToDataServerRltState(displayOnlineState);
            mothedCloseRequestBar = new HandlerCloseRequestBar(closeRequestBar);
            m_dDataState = new dDataState(displayState);
            m_dDataStateAtPage = new dDataStateAtPage(ShowMsg);
            mothedNetWorkState = new HandlerNetWorkState(NetWorkState);
        }

        /// <summary>
        /// Modal box owned by this window; returns the button the user pressed.
        /// </summary>
        public MessageBoxResult ShowMessage(string msg, string caption, MessageBoxButton btn, MessageBoxImage icon){
           return MessageBox.Show(this, msg, caption, btn, icon);        
        }

        /// <summary>
        /// Writes netMsg into the notice bar and colours it with the online or offline brush,
        /// depending on state.
        /// </summary>
        public void NetWorkState(bool state, string netMsg)
        {
            tbSystemNotice.Text = netMsg;
            if (state)
            {
                tbSystemNotice.Foreground = App.onLineForeColor;
            }
            else
            {
                tbSystemNotice.Foreground = App.offLineForeColor;
            }
        }

        /// <summary>
        /// Rebuilds the yard-type tab buttons on the home page from the user's room list,
        /// App.dt_t_yard and the code-value template. App.UserInfo and App.dt_t_yard must be
        /// filled, and frmHomePage must hold a PageHome.
        /// </summary>
        public void setHomePageData(){
            string strRoomNumbers = App.UserInfo.Rows[0]["roomNumbers"].ToString();
            List<string> lstYardType = null;
            // A non-empty roomNumbers limits the yard types to the user's rooms; an empty one
            // takes every yard type in the yard table.
            if (strRoomNumbers != "")
            {
                List<string> lstRoomNumbers = strRoomNumbers.Split(',').ToList();
                List<string> lstRoomNumbers1 = new List<string>();
                for (var i = 0; i < lstRoomNumbers.Count; i++)
                {
                    // Entries come quoted; for example "'A1','B2'" splits into 'A1' and 'B2', and
                    // trimming the quotes gives A1 and B2 to match against the yard roomNumber
                    // column.
                    lstRoomNumbers1.Add(lstRoomNumbers[i].TrimStart('\'').TrimEnd('\''));
                }
                // Yard types of the yard rows whose roomNumber is in the list, one of each.
                lstYardType = App.dt_t_yard.AsEnumerable().Where(p => lstRoomNumbers1.Contains(p.Field<string>("roomNumber"))).Select(c => c.Field<string>("yardType")).Distinct().ToList();
            }
            else
            {
                // Yard rows are made unique through a DataRowComparer built with the yardType
                // column, then their yardType values are taken.
                lstYardType = App.dt_t_yard.AsEnumerable().Distinct(new DataRowComparer("yardType")).Select(c => c.Field<string>("yardType")).ToList();
            }
            // With no yard types the home page is left unchanged, including its to-do content.
            if (lstYardType.Count != 0)
            {
                // Left join on valueCode, keeping only template rows with typeKey "2"; a yard type
                // with no such template row is dropped, so it gets no button.
                var dic = from c in lstYardType
                          join d in App.dt_sys_codeValueTemplate.AsEnumerable() on c equals d.Field<string>("valueCode") into rlt
                          from a in rlt.DefaultIfEmpty()
                          where a != null && a.Field<string>("typeKey") == "2"
                          select new { value = c, name = a.Field<string>("valueName") };
                // Maps yard-type code to display name; ToDictionary throws if the template holds
                // two typeKey "2" rows for the same code.
                Dictionary<string, string> dicYardType = dic.ToDictionary(k => k.value, v => v.name);
                //准备要做的事项
                PageHome page = frmHomePage.Content as PageHome;
                page.getWillDo();

                // Removes every child of spHead except the last, counting down so indices stay
                // valid. With 4 children it removes indices 2, 1 and 0 and keeps the original last
                // element.
                for (int i = page.spHead.Children.Count-2; i >=0 ; i--)
                {
                    page.spHead.Children.RemoveAt(i);
                }
                // Each button goes in at index i, so the buttons keep dictionary order in front of
                // the element that was kept; its Tag holds the yard-type code for the page's click
                // and load handlers.
                for (int i = 0; i < dicYardType.Count; i++)
                {
                    Button btn = new Button();
                    btn.FontSize = 15;
                    btn.Content = dicYardType.ElementAt(i).Value;
                    btn.Tag = dicYardType.ElementAt(i).Key;
                    btn.Loaded += page.tabLoaded;
                    btn.Click += page.TabSelected;
                    page.spHead.Children.Insert(i, btn);
                }
            }
        }

        /// <summary>
        /// The window stays hidden until getMenuRlt shows it after a farm is chosen. On the cache
        /// path that happens inside GetMenu; on the server path it waits for the reply.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Hide();

            GetMenu();
            
            // Fills the work area, which Border_SizeChanged treats as the maximized state.
            this.Left = 0;
            this.Top = 0;
            this.Height = System.Windows.SystemParameters.WorkArea.Height;
            this.Width = System.Windows.SystemParameters.WorkArea.Width;

            setUserInfo();
            LoadContextMenu(imgOnlineState);
            setTimer();
        }

        /// <summary>
        /// Takes the host from the App "Redis" setting: the first ';'-separated part, text after
        /// its '='. For "server=cachehost;x=y" this gives "cachehost". Only the per-user menu key
        /// decides between the cache and the server.
        /// </summary>
        private void GetMenu() {
            //从REdis取出菜单数据
            ServiceStack.Redis.RedisClient rClient = new ServiceStack.Redis.RedisClient(App.app.ReadAllKeyValue("Redis").Split(';')[0].Split('=')[1], 6378, "REDIS_PASSWORD", 15);
            // Holds the user row's id column despite its name; it prefixes the per-user cache keys
            // menu, RoleMenuButton and PigFarm.
            string strFarmCode = App.UserInfo.Rows[0]["id"].ToString();
            Dictionary<string, DataTable> dicMenuRlt = new Dictionary<string, DataTable>();
            byte[] bytMenu = rClient.Get(strFarmCode + "menu");
            // Cache miss: asks jnDataServer.Control.C_sys_menu for the menu with a SelectData
            // request. This method does not wait for the answer.
            if (bytMenu == null)
            {
                ClassMsg cmSend = new ClassMsg();
                cmSend.cmd = msgCommand.SelectData;
                cmSend.mtype = msgType.SendRequest;
                cmSend.msgRltDisplay=false;
                cmSend.source = this.GetType().Name;
                cmSend.target = "jnDataServer.Control.C_sys_menu";

                byte[] bytSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
                try
                {
                    App.tcpClient.Send(bytSend,true);
                }
                catch (Exception ex)
                {
                    // If sending fails the error is shown and the window is shown as well,
                    // although no menu has been loaded.
                    MessageBox.Show(ex.Message);
                    this.Show();
                }
            }
            else
            {
                #region 获取redis数据

                // Cache hit: nine tables are read and deserialized. Only the menu key was checked,
                // so any other key's bytes go to RetrieveObject unchecked.
                DataTable dt_Menu = (DataTable)DataModule.Method.Method.RetrieveObject(bytMenu);
                DataTable dt_RoleMenuButton = (DataTable)DataModule.Method.Method.RetrieveObject(rClient.Get(strFarmCode + "RoleMenuButton"));
                DataTable dt_PigFarm = (DataTable)DataModule.Method.Method.RetrieveObject(rClient.Get(strFarmCode + "PigFarm")); 
                DataTable dt_Province = (DataTable)DataModule.Method.Method.RetrieveObject(rClient.Get("Province"));
                DataTable dt_City = (DataTable)DataModule.Method.Method.RetrieveObject(rClient.Get("City"));
                DataTable dt_District = (DataTable)DataModule.Method.Method.RetrieveObject(rClient.Get("District")); 
                DataTable dt_sys_codeTypeTemplate = (DataTable)DataModule.Method.Method.RetrieveObject(rClient.Get("sys_codeTypeTemplate"));
                DataTable dt_sys_codeValueTemplate = (DataTable)DataModule.Method.Method.RetrieveObject(rClient.Get("sys_codeValueTemplate"));
                DataTable dt_sys_copyright = (DataTable)DataModule.Method.Method.RetrieveObject(rClient.Get("sys_copyright")); 

                // These keys must match the ones getMenuRlt reads; a missing key throws
                // KeyNotFoundException there.
                dicMenuRlt.Add("menu",dt_Menu);
                dicMenuRlt.Add("Province", dt_Province);
                dicMenuRlt.Add("City", dt_City);
                dicMenuRlt.Add("District", dt_District);
                dicMenuRlt.Add("RoleMenuButton", dt_RoleMenuButton);
                dicMenuRlt.Add("PigFarm", dt_PigFarm);
                dicMenuRlt.Add("sys_codeTypeTemplate",dt_sys_codeTypeTemplate);
                dicMenuRlt.Add("sys_codeValueTemplate",dt_sys_codeValueTemplate);
                dicMenuRlt.Add("sys_copyright", dt_sys_copyright);
                
                
                // Wrapped in a ClassMsg the same way as a server reply, so both paths go through
                // getMenuRlt; dtNowTime is not set here.
                ClassMsg cm = new ClassMsg();
                cm.aryList.Add(dicMenuRlt);
                getMenuRlt(cm);
                #endregion
            }
        }
        /// <summary>
        /// Handles the menu data from either source. In order, it stores the shared tables, lets
        /// the user pick a farm, builds role-filtered menu permissions, prunes and builds the tree,
        /// applies the appearance, shows the window and may start the PSY request. It is also
        /// replayed on every farm switch.
        /// </summary>
        public void getMenuRlt(ClassMsg cmRecv)
        {
            blnAllowClose = true;
            // Kept so a farm switch can replay this call without another fetch.
            cmRecvSave = cmRecv;
            // An empty reply shows the server text and returns with the window still hidden.
            if (cmRecv.aryList.Count == 0)
            {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            Dictionary<string, DataTable> dic = cmRecv.aryList[0] as Dictionary<string, DataTable>;
            App.dt_Menu = dic["menu"];
            App.dt_CurrentUserAllPigFarm = dic["PigFarm"];
            App.dt_sys_codeTypeTemplate = dic["sys_codeTypeTemplate"];
            App.dt_sys_codeValueTemplate = dic["sys_codeValueTemplate"];
            App.dt_sys_copyright = dic["sys_copyright"];
            App.dtNowTime = cmRecv.dtNowTime;
            App.dt_S_Province = dic["Province"];
            App.dt_S_City = dic["City"];
            App.dt_S_District = dic["District"];
            // A user with no farms ends the process right away.
            if (dic["PigFarm"].Rows.Count == 0) {
                MessageBox.Show("获取猪场权限失败！");
                Environment.Exit(0);
                return;
            }
            // Modal farm picker. App.dt_PigFarm is read as the chosen farm once it closes; when it
            // is null the method returns and the window stays hidden.
            winSelect = new WinSelect();
            winSelect.dtPigFarm = App.dt_CurrentUserAllPigFarm;
            winSelect.ShowDialog();
            if (App.dt_PigFarm == null)
            {
                return;
            }
            App.tcpClient.mWinSelect = null;
            #region 用户当前猪场设置
            //设置选择猪场
            tbType.Text = "[" + App.dt_PigFarm.Rows[0]["farmName"].ToString() + "]";
            // The header Tag holds the farm code; the text shows the farm name in brackets.
            tbType.Tag = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
            #endregion

            // Yard tabs need the yard table and the home page; App.dt_t_yard must already be
            // loaded at this point.
            setHomePageData();
            

            #region  菜单权限
            // Works on a copy, so the extra display columns and role filtering never touch
            // App.dt_Menu, which keeps every row as received.
            DataTable dt_Menu = App.dt_Menu.Copy();
            dt_Menu.Columns.Add("Level", typeof(int));
            dt_Menu.Columns.Add("visible", typeof(string));
            dt_Menu.Columns.Add("fontSize", typeof(string));
            dt_Menu.Columns.Add("height", typeof(string));
            dt_Menu.Columns.Add("borderBrush", typeof(string));
            dt_Menu.Columns.Add("visible_sj", typeof(string));
            // Gives the added columns 0 or empty strings, so no row reaches the model conversion
            // with DBNull in them.
            for (int i = 0; i < dt_Menu.Rows.Count; i++)
            {
                dt_Menu.Rows[i]["Level"] = 0;
                dt_Menu.Rows[i]["visible"] = "";
                dt_Menu.Rows[i]["fontSize"] = "";
                dt_Menu.Rows[i]["height"] = "";
                dt_Menu.Rows[i]["borderBrush"] = "";
                dt_Menu.Rows[i]["visible_sj"] = "";
            }
            // The menu is filtered by role only when the user is neither the top administrator
            // type nor has the admin client level; those two see every row.
            if (App.UserInfo.Rows[0]["userType"].ToString() != "总管理员" && App.UserInfo.Rows[0]["clientLevel"].ToString() != "admin"){
                // Clone copies the schema only; rows are imported below.
                DataTable dt_MenuAtRole = dt_Menu.Clone();
                DataTable dt_RoleMenuButton = dic["RoleMenuButton"];
                App.dt_UserRoleMenuButton = dt_RoleMenuButton;
                //获取对应角色
                List<string> lstRoleNameOfUser = (from c in App.dt_CurrentUserAllPigFarm.AsEnumerable() where c.Field<string>("farmCode") == App.dt_PigFarm.Rows[0]["farmCode"].ToString() select c.Field<string>("roleName")).ToList();

                // Joins the role names into one comma-separated roleName on the chosen farm row;
                // roles A and B give "A,B".
                App.dt_PigFarm.Columns.Add("roleName");
                for (int i = 0; i < lstRoleNameOfUser.Count; i++) {
                    App.dt_PigFarm.Rows[0]["roleName"] += lstRoleNameOfUser[i];
                    if(i < lstRoleNameOfUser.Count-1) App.dt_PigFarm.Rows[0]["roleName"] += ",";
                }
                //获取角色拥有的菜单权限ID集合
                List<string> lstMenuId = (from c in App.dt_UserRoleMenuButton.AsEnumerable() where (from d in App.dt_PigFarm.AsEnumerable() select d.Field<string>("roleName")).ToList()[0].IndexOf(c.Field<string>("roleName")) != -1 && c.Field<string>("mark") == "True" select c.Field<string>("mId")).ToList();
                // Granted rows, matched by id.
                List<DataRow> childMenu = (from c in dt_Menu.AsEnumerable() where lstMenuId.IndexOf(c.Field<string>("id")) != -1 select c).ToList();
                // Parents of the granted rows, found through pId; only one level up is added.
                List<DataRow> parentMenu = (from c in dt_Menu.AsEnumerable() where childMenu.Select(d=>d.Field<string>("pId")).Contains(c.Field<string>("id")) select c).ToList();
                for (int i = 0; i < childMenu.Count; i++)
                {
                    dt_MenuAtRole.ImportRow(childMenu[i]);
                }
                for (int i = 0; i < parentMenu.Count; i++)
                {
                    dt_MenuAtRole.ImportRow(parentMenu[i]);
                }

                dt_Menu = dt_MenuAtRole;
            }
            // Loads the converter colours into the sliders. On the first run the tree has no
            // ItemsSource yet, so the slider handlers return without recolouring anything.
            setMainColorSliderValue();
            if (dt_Menu.Rows.Count > 0)
            {
                // Removes rows that have no child rows and no windowName, that is, empty folders.
                // i-- makes up for RemoveAt shifting the next row into index i. It is a single
                // pass: a folder whose children are removed later is not checked again.
                for (int i = 0; i < dt_Menu.Rows.Count; i++)
                {
                    var dr = from c in dt_Menu.AsEnumerable()
                             where dt_Menu.Rows[i]["id"].ToString() == c.Field<string>("pId")
                             select c;
                    if (dr.Count() == 0 && dt_Menu.Rows[i]["windowName"].ToString() == "")
                    {
                        dt_Menu.Rows.RemoveAt(i);
                        i--;
                    }
                }
                // Turns the rows into M_sys_menu models and builds the tvMenu tree from them.
                List<DataModule.Model.M_sys_menu> dt = (new Method.Method()).GetModelFromTableUseProperty<DataModule.Model.M_sys_menu>(dt_Menu);
                lstMenu = dt;
                (new Method.CtrlsOper()).GreateTreeViewFromDataSourceAtMainWindowClient(tvMenu, dt);
            }
            #endregion

            //设置背景数据
            loadUserConfig();
            // The window appears only here, once a farm is chosen and the menu is built.
            this.Show();
            if (App.isPSYDataRequest)
            {
                PSYDataRequest();
            }
        }

        /// <summary>
        /// Splits the converter's current main and child colours into the RGB sliders; each value
        /// change fires the slider handlers.
        /// </summary>
        public void setMainColorSliderValue() {
            System.Drawing.Color ccClr = Method.Method.colorHx16toRGB(LevelToForegroundConverterClientMenu.strColorMain);
            System.Drawing.Color ccClrTag = Method.Method.colorHx16toRGB(LevelToForegroundConverterClientMenu.strColorChild);
            sliderMainR.Value = ccClr.R;
            sliderMainG.Value = ccClr.G;
            sliderMainB.Value = ccClr.B;

            sliderChildR.Value = ccClrTag.R;
            sliderChildG.Value = ccClrTag.G;
            sliderChildB.Value = ccClrTag.B;
        }

        /// <summary>
        /// Covers the root grid (2 columns by 3 rows) with the dark layer and a progress box, then
        /// asks the server for PSY data of the chosen farm. PSYDataRequestRlt, or closeRequestBar
        /// on the home page, removes the overlay.
        /// </summary>
        public void PSYDataRequest(){
            int Indexcol = 2;
            int Indexrow = 3;

            spBG.Background = System.Windows.Media.Brushes.Black;
            Grid.SetColumnSpan(spBG, Indexcol);
            Grid.SetRowSpan(spBG, Indexrow);
            spBG.Visibility = System.Windows.Visibility.Visible;

            Grid.SetColumnSpan(bdPSYProgressWindow, Indexcol);
            Grid.SetRowSpan(bdPSYProgressWindow, Indexrow);
            bdPSYProgressWindow.Visibility = System.Windows.Visibility.Visible;

            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "PSYDataRequest";
            cmSend.target = "jnDataServer.Control.Client.GetFunction";
            cmSend.aryList.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            byte[] bytSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bytSend, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Hides the progress overlay and stores the PSY table. It copies each row's psy column
        /// into the home page's PSY list and calls its btnLine_Click to redraw. aryList[0] must be
        /// a DataTable with a psy column.
        /// </summary>
        public void PSYDataRequestRlt(ClassMsg cmRecv) {
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdPSYProgressWindow.Visibility = System.Windows.Visibility.Collapsed;
            App.dt_calculatePSYByYear = cmRecv.aryList[0] as DataTable;
            if(frmHomePage.Content != null){
                PageHome page = frmHomePage.Content as PageHome;
                page.PSY = new List<string>();
                for (int i = 0; i < App.dt_calculatePSYByYear.Rows.Count; i++)
                {
                    page.PSY.Add(App.dt_calculatePSYByYear.Rows[i]["psy"].ToString());
                }
                page.btnLine_Click(null, null);
            }
            // With App.isHomePageCloudMsg set, the reminder box follows the PSY result.
            if (App.isHomePageCloudMsg) {
                showMainInterFaceReminderMessage();
            }
        }

        /// <summary>
        /// Replaces thirteen shared App tables from the RefreshData reply; every listed key must be
        /// in the dictionary. The current page App.objMsgRecv must not be null, which
        /// btnRefresh_Click checks before sending.
        /// </summary>
        public void refreshDataRlt(ClassMsg cmRecv) {
            Dictionary<string, DataTable> dicRefresh = cmRecv.aryList[0] as Dictionary<string, DataTable>;
            App.dt_t_codeValue = dicRefresh["t_codeValue"];
            App.dt_t_yard = dicRefresh["t_yard"];
            App.dt_t_employee = dicRefresh["t_employee"];
            App.dt_t_department = dicRefresh["t_department"];
            App.dt_t_batchHistory = dicRefresh["t_batchHistory"];
            App.dt_t_farrowing_last = dicRefresh["t_farrowing_last"];
            App.dt_t_mating_last = dicRefresh["t_mating_last"];
            App.dt_t_supplier = dicRefresh["t_supplier"];
            App.dt_t_materiel = dicRefresh["t_materiel"];
            App.dt_t_feedMateriel = dicRefresh["t_feedMateriel"];
            App.dt_find_warningRemind = dicRefresh["find_warningRemind"];
            App.dt_find_DaysLivestockOfGoodPigOfRoomNumber = dicRefresh["find_DaysLivestockOfGoodPigOfRoomNumber"];
            App.dt_find_DaysLivestockOfRoomNumber = dicRefresh["find_DaysLivestockOfRoomNumber"];
            Type objType = App.objMsgRecv.GetType();
            // Looks for a public parameterless refreshComboBoxSource on the current page.
            MethodInfo info = objType.GetMethod("refreshComboBoxSource", new Type[0]);
            // The home page is handled here: its yard tabs are rebuilt and, once PSY data exists,
            // its chart is drawn again from that data.
            if (objType.Name == "PageHome") {
                setHomePageData();
                if (App.dt_calculatePSYByYear != null) {
                    PageHome page = App.mainWin.frmHomePage.Content as PageHome;
                    page.PSY = new List<string>();
                    for (int i = 0; i < App.dt_calculatePSYByYear.Rows.Count; i++)
                    {
                        page.PSY.Add(App.dt_calculatePSYByYear.Rows[i]["psy"].ToString());
                    }
                    page.btnLine_Click(null, null);
                }
                return;
            }
            if (info == null) {return;}
            // Other pages refresh only when they have refreshComboBoxSource. Its MethodInfo goes
            // to App.mothedRefresh asynchronously through the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(App.mothedRefresh, info);
        }

        /// <summary>
        /// Any text in msgRlt counts as failure, and the dialog stays open with its fields kept. On
        /// success the trimmed new password is read again from txtNewPwd, so that box must be
        /// unchanged since the request was sent.
        /// </summary>
        public void updatePwdRlt(ClassMsg cmRecv) {
            if (cmRecv.msgRlt != "")
            {
                App.PageMessageBox("密码修改失败！", "");
                return;
            }
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdUpdatePwdWindow.Visibility = System.Windows.Visibility.Collapsed;
            string strNewPwd = txtNewPwd.Password.Trim();

            // Both user tables get the new value in both password columns, so the old-password
            // check in btnUpdatePwd_Click matches it next time.
            App.UserInfo.Rows[0]["password"] = strNewPwd;
            aryListUserInfo.Rows[0]["password"] = strNewPwd;

            App.UserInfo.Rows[0]["decryptPassWord"] = strNewPwd;
            aryListUserInfo.Rows[0]["decryptPassWord"] = strNewPwd;
            //记住的密码随之更新
            if (File.Exists(LogimivaLia.userRecordPath))
            {
                new UserRecord().UpdateXML(LogimivaLia.userRecordPath, aryListUserInfo.Rows[0]["account"].ToString(), strNewPwd);
            }

            txtOldPwd.Password = "";
            txtNewPwd.Password = "";
            txtConfirmPwd.Password = "";
            App.PageMessageBox("密码修改成功！", "");
        }

        /// <summary>
        /// Shows the reminder box over the dark layer. It fills the last farrowing and mating dates
        /// from the first cell of their tables; when a table is missing or empty, the old text
        /// stays.
        /// </summary>
        private void showMainInterFaceReminderMessage() {
            int Indexcol = 2;
            int Indexrow = 3;

            spBG.Background = System.Windows.Media.Brushes.Black;
            Grid.SetColumnSpan(spBG, Indexcol);
            Grid.SetRowSpan(spBG, Indexrow);
            spBG.Visibility = System.Windows.Visibility.Visible;
            Grid.SetColumnSpan(bdMsgWindow, Indexcol);
            Grid.SetRowSpan(bdMsgWindow, Indexrow);
            bdMsgWindow.Visibility = System.Windows.Visibility.Visible;

            if (App.dt_t_farrowing_last != null && App.dt_t_farrowing_last.Rows.Count != 0)
            {
                lastFarrowingDate.Text = App.dt_t_farrowing_last.Rows[0][0].ToString();
            }
            if (App.dt_t_mating_last != null && App.dt_t_mating_last.Rows.Count != 0)
            {
                lastMatingDate.Text = App.dt_t_mating_last.Rows[0][0].ToString();
            }
        }

        /// <summary>
        /// Closes a waiting bar for the current page: the home page hides the PSY overlay. Other
        /// pages get their operMessageBox(bool, string) MethodInfo dispatched to
        /// App.mothedCloseRequestBar; a page without that method is skipped.
        /// </summary>
        public void closeRequestBar(){
            Type objType = App.objMsgRecv.GetType();
            if (objType == null){
                return;
            }
            if (objType.Name == "PageHome")
            {
                spBG.Visibility = System.Windows.Visibility.Collapsed;
                bdPSYProgressWindow.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            MethodInfo info = objType.GetMethod("operMessageBox",new Type[]{typeof(Boolean), typeof(string)});
            if (info == null) {return;}
            Application.Current.Dispatcher.BeginInvoke(App.mothedCloseRequestBar, info);
        }

        private void tvMenu_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

        /// <summary>
        /// Walks up from the clicked element to its TreeViewItem. A leaf (non-empty windowName)
        /// opens its page. A folder toggles its expansion and then selects again the child whose
        /// window is lastUrl or lastAtUrl, so the open page's item stays selected.
        /// </summary>
        private void TreeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tv = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (tv != null)
            {
                DataModule.Model.M_sys_menu menu = tv.Header as DataModule.Model.M_sys_menu;
                if (menu.windowName != "")
                {
                    changePageSource(menu.windowName, menu.menuName);
                }
                else
                {
                    tv.IsExpanded = !tv.IsExpanded;
                    for (int i = 0; i < tvMenu.Items.Count; i++)
                    {
                        DataModule.Model.M_sys_menu menuAtLevelTop = tvMenu.Items[i] as DataModule.Model.M_sys_menu;
                        
                        for (int j = 0; j < menuAtLevelTop.Children.Count; j++) {
                            if (menuAtLevelTop.Children[j].windowName == lastUrl || (lastAtUrl != "" && menuAtLevelTop.Children[j].windowName == lastAtUrl)) {
                                tvMenu.SelectObject(menuAtLevelTop.Children[j]);
                            }
                        }
                    }
                }
                // Marked handled so the bubbling MouseUp stops at the first TreeViewItem and outer
                // items do not react to the same click.
                e.Handled = true; 
            }
        }

        /// <summary>
        /// Sets the breadcrumb for url after clearing the menu selection. A room-data URL shows the
        /// home label followed by the query remainder;
        /// "Pages/PagesClient/PagePigData.xaml?roomNumber=B3" shows the home label and B3.
        /// </summary>
        private void setCurPos(string url) {
            clearSelectMenuTag(url);
            
            string url1 = "Pages/PagesClient/PagePigData.xaml?roomNumber=";
            if (url.IndexOf(url1) != -1)
            {
                tbCurPos.Text = "首页→" + url.Substring(url1.Length);
                return;
            }
            // Other URLs show "parent→item" from App.dt_Menu. An unknown url leaves the text
            // unchanged; a matched row must have a parent row, or ElementAt(0) throws.
            var aryDr = from c in App.dt_Menu.AsEnumerable() where c.Field<string>("windowName") == url select c;
            if (aryDr.Count() == 0)
            {
                return;
            }
            DataRow dr = aryDr.ElementAt(0);
            var dtMenuParent = from c in App.dt_Menu.AsEnumerable() where c.Field<string>("id") == dr["pId"].ToString() select c.Field<string>("menuName");
            tbCurPos.Text = dtMenuParent.ElementAt(0) + "→" + dr["menuName"].ToString();
        }

        /// <summary>
        /// Opens url in frmMod. With setHistory it adds or selects a history tab captioned head;
        /// allowRepeat makes that match on caption instead of url. A non-empty ding forces a fresh
        /// load and passes ding as the saleNo application property. It also updates the breadcrumb,
        /// lastUrl and lastAtUrl, and the red top-level menu highlight.
        /// </summary>
        public void changePageSource(string url, string head,bool setHistory = true,bool allowRepeat = false,string ding = "") {
            setCurPos(url);
            // The home tab is drawn inactive (blue background, white text) while a module page
            // shows.
            bdHomePage.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
            (((bdHomePage.Child as StackPanel).Children[0] as TextBlock)).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            lastUrl = url;
            // App.dicRelationPages groups related page URLs; lastAtUrl becomes the first URL of
            // the group containing url, or empty.
            var ableWindow = from c in App.dicRelationPages where c.Value.IndexOf(url) != -1 select c.Value[0];
            lastAtUrl = ableWindow.Count() != 0 ? ableWindow.ElementAt(0) : "";
            if (setHistory)
            {
                setHistoryHead(url, head, allowRepeat);
            }
            // A page object cached under url in App.dicUriSource is navigated to directly, keeping
            // its state; otherwise the page loads from its Uri.
            Dictionary<string, object> dic = (from c in App.dicUriSource where (c.Key == url)  select c).ToDictionary((k)=>k.Key,(v)=>v.Value);
            frmHomePage.Visibility = System.Windows.Visibility.Collapsed;
            frmMod.Visibility = System.Windows.Visibility.Visible;
            if (ding != "")
            {
                frmMod.Source = new Uri(url, UriKind.Relative);
                Application.Current.Properties["saleNo"] = ding;
            }
            else {
                if (dic.Count != 0)
                {
                    frmMod.Navigate(dic.ElementAt(0).Value);
                }
                else
                {
                    frmMod.Source = new Uri(url, UriKind.Relative);
                }
            }
            // Drops a journal entry when one exists; frmMod_Navigated does the same after each
            // navigation.
            if (frmMod.CanGoBack) {
                frmMod.RemoveBackEntry();
            }

            for (int i = 0; i < tvMenu.Items.Count; i++)
            {
                DataModule.Model.M_sys_menu menuTop = tvMenu.Items[i] as DataModule.Model.M_sys_menu;
                DependencyObject dpo = tvMenu.ItemContainerGenerator.ContainerFromItem(tvMenu.Items[i]);
                TreeViewItem tv = dpo as TreeViewItem;

                // Pages under DataAnalysis or ReportCenter.MaterielStock highlight their top-level
                // item by URL text, without being a direct child in the tree. The previous
                // highlighted item first gets the original colour, then the shared converter
                // colour is set to red and given to this item.
                if(url.IndexOf("DataAnalysis") != -1 && menuTop.menuName == "数据分析" || url.IndexOf("ReportCenter.MaterielStock") != -1 && menuTop.menuName == "报表中心"){
                    if (tviLast != null) {
                        if (tviLast.Header as DataModule.Model.M_sys_menu != null) { 
                            LevelToForegroundConverterClientMenu.strColorMain = strTvMainMenuOriginalColor;
                            (tviLast.Header as DataModule.Model.M_sys_menu).Level = 0;
                            (tviLast.Header as DataModule.Model.M_sys_menu).CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;
                        }
                    }
                    tviLast = tv;
                    LevelToForegroundConverterClientMenu.strColorMain = redTagColor;
                    (menuTop).Level = 0;
                    (menuTop).CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;
                }

                 // A direct child match selects and expands its parent, selects the child, then
                 // moves the red highlight to the parent the same way as above.
                 for (int j = 0; j < menuTop.Children.Count; j++)
                {
                    if (menuTop.Children[j].windowName == url)
                    {
                        tvMenu.SelectObject(menuTop);
                        tvMenu.ExpandObject(menuTop);
                        tvMenu.SelectObject(menuTop.Children[j]);
                        
                        if (tviLast != null) {
                            if (tviLast.Header as DataModule.Model.M_sys_menu != null) {
                                LevelToForegroundConverterClientMenu.strColorMain = strTvMainMenuOriginalColor;
                                (tviLast.Header as DataModule.Model.M_sys_menu).Level = 0;
                                (tviLast.Header as DataModule.Model.M_sys_menu).CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;
                            }
                        }
                        tviLast = tv;
                        LevelToForegroundConverterClientMenu.strColorMain = redTagColor;
                        (menuTop).Level = 0;
                        (menuTop).CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;
                        
                    }
                }
            }
        }

        /// <summary>
        /// Checks existing tabs first: with allowRepeat it matches on caption text, otherwise on
        /// the url in Tag. A match is only selected. Otherwise a new tab 90 wide with a 2 margin is
        /// built, so 92 is the step the strip counters use.
        /// </summary>
        private void setHistoryHead(string url, string text, bool allowRepeat) {
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                if (allowRepeat)
                {
                    string strText = ((((bdHistory.Children[i] as Border).Child as StackPanel).Children[0]) as TextBlock).Text;
                    if (strText == text)
                    {
                        setCurrentSel(bdHistory.Children[i] as Border);
                        return;
                    }
                }
                else
                {
                    if ((bdHistory.Children[i] as Border).Tag.ToString() == url)
                    {
                        setCurrentSel(bdHistory.Children[i] as Border);
                        return;
                    }
                }
            }
            StackPanel sp = new StackPanel();
            Border bd = new Border();
            sp.Orientation = Orientation.Horizontal;
            sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            bd.Margin = new Thickness(2, 0, 0, 0);
            bd.CornerRadius = new System.Windows.CornerRadius(9, 9, 0, 0);
            bd.Width = 90;
            bd.Height = 25;
            bd.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            bd.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
            bd.BorderThickness = new Thickness(1, 1, 1, 0);
            bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
            bd.MouseUp += bd_MouseUp;
            bd.MouseMove+=bd_MouseMove;
            bd.MouseLeave += bd_MouseLeave;

            TextBlock tbText = new TextBlock();
            tbText.FontSize = 12;
            tbText.Text = text;
            tbText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            tbText.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            tbText.Foreground = new SolidColorBrush(Colors.White);
            Image imgClose = new Image();
            BitmapImage biclose = new BitmapImage(new Uri("PicResource\\closeHeader.png", UriKind.Relative));
            imgClose.Source = biclose;
            imgClose.Width = 13;
            imgClose.Height = 7;
            imgClose.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            imgClose.Margin = new System.Windows.Thickness(0, -3, -13, 0);
            imgClose.MouseUp += imgClose_MouseUp;
            imgClose.Cursor = Cursors.Hand;
            // The close icon stays hidden until the pointer moves over the tab.
            imgClose.Visibility = System.Windows.Visibility.Collapsed;
            sp.Children.Add(tbText);
            sp.Children.Add(imgClose);
            bd.Child = sp;
            bdHistory.Children.Add(bd);
            // The tab's url: setHistoryHead matches on it, bd_MouseUp navigates with it and
            // frmMod_NavigationFailed removes by it.
            bd.Tag = url;

            currentTitleLength += 92;
            // Scroll arrows appear once the tabs overflow: with titleScroll 460 wide, the sixth
            // tab brings the total to 552 and shows them.
            if (currentTitleLength > titleScroll.Width)
            {
                btnToLeft.Visibility = System.Windows.Visibility.Visible;
                btnToRight.Visibility = System.Windows.Visibility.Visible;
            }
            // Every tab is drawn inactive (blue, white text), then the new tab active (white, blue
            // text), and it becomes bdCur.
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                Border bdSet = bdHistory.Children[i] as Border;

                bdSet.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                (((bdSet.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush(Colors.White);
            }
            bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            (((bd.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
            bdCur = bd;
        }

        /// <summary>
        /// Hides the close icon, the second child of the tab's panel, when the pointer leaves.
        /// </summary>
        private void bd_MouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            StackPanel sp = border.Child as StackPanel;
            if (sp.Children[1].Visibility == Visibility.Visible)
            {
                sp.Children[1].Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Uses the white icon on inactive blue tabs and the default icon on the active white tab,
        /// then shows it; a new bitmap is created on every move.
        /// </summary>
        private void bd_MouseMove(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            StackPanel sp = border.Child as StackPanel;
            Image img = sp.Children[1] as Image;
            if (border != bdCur)
            {
                img.Source = new BitmapImage(new Uri("PicResource\\closeHeaderWhite.png", UriKind.Relative));
            }
            else
            {
                img.Source = new BitmapImage(new Uri("PicResource\\closeHeader.png", UriKind.Relative));
            }
            if (sp.Children[1].Visibility == Visibility.Collapsed)
            {
                sp.Children[1].Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Only records the tab to close; bd_MouseUp does the closing when the event bubbles up to
        /// the tab.
        /// </summary>
        private void imgClose_MouseUp(object sender, MouseButtonEventArgs e)
        {
            blnClose = true;
            Image img = sender as Image;
            StackPanel sp = img.Parent as StackPanel;
            bdClose = sp.Parent as Border;
        }

        /// <summary>
        /// Changes the tab styles and bdCur only; it does not navigate.
        /// </summary>
        private void setCurrentSel(Border bd) {
            bdCur = bd;

            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                Border bdSet = bdHistory.Children[i] as Border;

                bdSet.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                (((bdSet.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush(Colors.White);
            }
            bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            (((bd.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
        }

        /// <summary>
        /// Close path: picks the next tab, or else the previous one, or else none. With tabs A, B,
        /// C, closing B picks C and closing C picks B. Closing the only tab returns to the home
        /// frame.
        /// </summary>
        private void bd_MouseUp(object sender, MouseButtonEventArgs e)
        {

            if (blnClose)
            {
                blnClose = false;

                Border bdTemp = null;
                for (int i = 0; i < bdHistory.Children.Count; i++)
                {
                    bdTemp = bdHistory.Children[i] as Border;
                    if (bdTemp == bdClose)
                    {
                        if (i < bdHistory.Children.Count - 1)
                        {
                            bdTemp = bdHistory.Children[i + 1] as Border;
                        }
                        else if (i > 0)
                        {
                            bdTemp = bdHistory.Children[i - 1] as Border;
                        }
                        else
                        {
                            bdTemp = null;
                        }
                        break;
                    }
                }
                // Closing the log tab drops all four log pages from the page cache. A tab in a
                // relation group drops every page of that group; any other tab drops only its own
                // url.
                if (bdClose.Tag.ToString() == "Pages/PageLog.xaml")
                {
                    App.dicUriSource.Remove("Pages/PageLog.xaml");
                    App.dicUriSource.Remove("Pages/PageLoginLog.xaml");
                    App.dicUriSource.Remove("Pages/PageOperateLog.xaml");
                    App.dicUriSource.Remove("Pages/PageExceptionLog.xaml");
                }
                else
                {
                    var dic = from c in App.dicRelationPages where c.Value.IndexOf(bdClose.Tag.ToString()) != -1 select c.Value;
                    if (dic.Count() != 0)
                    {
                        List<string> lstUrl = dic.ElementAt(0).ToList();
                        for (int i = 0; i < lstUrl.Count; i++)
                        {
                            App.dicUriSource.Remove(lstUrl[i]);
                        }
                    }
                    else { 
                        App.dicUriSource.Remove(bdClose.Tag.ToString());
                    }
                }
                bdHistory.Children.Remove(bdClose);

                // The strip shrinks by one tab width; the offset moves back only while it is above
                // zero, and the arrows hide once the tabs fit again.
                currentTitleLength -= 92;

                if (offsetScroll > 0) {
                    offsetScroll -= 92;
                }
                if (currentTitleLength <= titleScroll.Width)
                {
                    btnToLeft.Visibility = System.Windows.Visibility.Hidden;
                    btnToRight.Visibility = System.Windows.Visibility.Hidden;
                }
                if(bdTemp != null){
                    setCurrentSel(bdTemp);
                    // Called again on the chosen tab with blnClose already false, so it takes the
                    // activate path below and navigates there; e is not used on that path.
                    bd_MouseUp(bdTemp, null);
                }else{
                    frmMod.Content = null;
                    frmMod.Visibility = System.Windows.Visibility.Collapsed;
                    bdHomePage.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
                    (((bdHomePage.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7E8E9D"));
                    frmHomePage.Visibility = System.Windows.Visibility.Visible;
                }
                return;
            }
            
            // Activate path: draws this tab active and the rest inactive.
            Border bdNow = sender as Border;
            bdCur = bdNow;
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                Border bd = bdHistory.Children[i] as Border;
                bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                (((bd.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush(Colors.White);
            }
            bdNow.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            (((bdNow.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
            
            //设置值
            App.curRoomNumber = (((bdNow.Child as StackPanel).Children[0]) as TextBlock).Text;
            // Opens the tab's page with setHistory false, so no tab is added.
            changePageSource(bdNow.Tag.ToString(), "",false);
        }

        /// <summary>
        /// Clears the tree selection, except when url belongs to a relation group; with no url it
        /// always clears. It also gives the last highlighted top-level item its original colour
        /// again; tviLast itself is kept.
        /// </summary>
        private void clearSelectMenuTag(string url = "") {
            if (tvMenu.SelectedItem != null)
            {
                if (url != "")
                {
                    var uaa = from c in App.dicRelationPages where c.Value.IndexOf(url) != -1 select c;
                    if (uaa.Count() == 0)
                    {
                        tvMenu.SelectObject(tvMenu.SelectedItem, false);
                    }
                }
                else
                {
                    tvMenu.SelectObject(tvMenu.SelectedItem, false);
                }
            }
            if (tviLast != null) {
                if (tviLast.Header as DataModule.Model.M_sys_menu != null) {
                    LevelToForegroundConverterClientMenu.strColorMain = strTvMainMenuOriginalColor;
                    (tviLast.Header as DataModule.Model.M_sys_menu).Level = 0;
                    (tviLast.Header as DataModule.Model.M_sys_menu).CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;
                }
            }
        }

        /// <summary>
        /// Climbs VisualTreeHelper parents until the type is exactly T (subclasses do not count) or
        /// the root is passed, in which case it returns null.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            return source;
        }

        /// <summary>
        /// open shows a modal DataState, and this call blocks until it closes. On close the
        /// deferred method runs first, and only when cmRecv is non-null; then the state window is
        /// closed and disposed. Then msgRlt is shown if the message allows it and it is not empty.
        /// </summary>
        public void displayState(bool open, ClassMsg cmRecv){
            if (open){                
                dataStateWindow = new DataState();
                dataStateWindow.ShowDialog();
            }else{
                if (blnExeOtherMethod && cmRecv != null) {
                    blnExeOtherMethod = false;
                    MethodInfo info = objOther.GetType().GetMethod(objMethodName,new Type[]{});
                    info.Invoke(objOther, new object[]{ });
                }
                
                if (dataStateWindow != null) {
                    dataStateWindow.Close();
                    dataStateWindow.Dispose();
                    dataStateWindow = null;
                }
                
                if (cmRecv != null && cmRecv.msgRlt != "" && cmRecv.msgRltDisplay)
                {
                    MessageBox.Show(cmRecv.msgRlt);
                }
            }
        }

        /// <summary>
        /// isRunningMsg is true only while the modal box is open, so other code can tell a message
        /// is on screen.
        /// </summary>
        public void ShowMsg(string msg, string title = "") {
            isRunningMsg = true;
            MessageBox.Show(this,msg,title, MessageBoxButton.OK,MessageBoxImage.Information);
            isRunningMsg = false;
        }

        public void displayOnlineState(BitmapImage imgState){
            imgOnlineState.Source = imgState;
        }

        /// <summary>
        /// Header shows "account [userType]" and the phone; nothing happens before aryListUserInfo
        /// is set.
        /// </summary>
        private void setUserInfo() {
            if (aryListUserInfo != null)
            {
                tbUser.Text = aryListUserInfo.Rows[0]["account"].ToString() + " [" + aryListUserInfo.Rows[0]["userType"].ToString() + "]";
                tbPhone.Text = aryListUserInfo.Rows[0]["phone"].ToString();
            }

        }

        private void setTimer()
        {
            timer1 = new DispatcherTimer();
            timer1.Interval = TimeSpan.FromSeconds(10);
            timer1.Tick += timer1_Tick;
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            App.ClearMemory();
        }

        /// <summary>
        /// With isExitProgram set, it flags the TCP client as exiting and ends the whole process,
        /// closing every other window as well.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (isExitProgram) {
                App.tcpClient.blnAppExit = true;
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Escape exits only when App.isEscKeyExit is set; Environment.Exit follows the shutdown
        /// request so the process ends at once.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && App.isEscKeyExit)
            {
                Application.Current.Shutdown();
                Environment.Exit(0);
            }
        }
       
        /// <summary>
        /// With App.isExitConfirm set a confirmation box is shown; otherwise the process ends
        /// immediately.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            if(App.isExitConfirm){
               int Indexcol = 2;
               int Indexrow = 3;

                spBG.Background = System.Windows.Media.Brushes.Black;
                Grid.SetColumnSpan(spBG, Indexcol);
                Grid.SetRowSpan(spBG, Indexrow);
                spBG.Visibility = System.Windows.Visibility.Visible;
                Grid.SetColumnSpan(bdExitProgramWindow, Indexcol);
                Grid.SetRowSpan(bdExitProgramWindow, Indexrow);
                bdExitProgramWindow.Visibility = System.Windows.Visibility.Visible;
            }else{
                Environment.Exit(0);
            }
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception eag) {
                // A failure to minimize is logged with the module and method name and is not shown
                // to the user.
                App.tcpClient.writeErrLog("模块："+this.GetType().Name+"\r\n方法:btnMin_Click\r\n" + eag.Message,true);
            }
        }

        /// <summary>
        /// Position is relative to bdLeft. The hide button shows while X is below bdLeft's width,
        /// which also holds left of the border, and Y is below its top edge.
        /// </summary>
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            Point pLeft = Mouse.GetPosition(bdLeft);
            if (pLeft.X < bdLeft.ActualWidth && pLeft.Y > 0)
            {
                bdHiddenLeft.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                bdHiddenLeft.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Narrows the menu column to an 11-pixel strip and shows the button to bring it back. The
        /// home page, and the module page when present, are laid out again through
        /// CtrlsOper.MaxWindowClient.
        /// </summary>
        private void imgHiddenLeft_MouseUp(object sender, MouseButtonEventArgs e)
        {
            rootGrid.ColumnDefinitions[0].Width = new GridLength(11, GridUnitType.Pixel);
            bdShowLeft.Visibility = System.Windows.Visibility.Visible;
            Page page = frmHomePage.Content as Page;
            CtrlsOper.MaxWindowClient(page);
            if (frmMod.Content != null)
            {
                Page pageMod = frmMod.Content as Page;
                CtrlsOper.MaxWindowClient(pageMod);
            }
        }

        /// <summary>
        /// Gives the menu column its 145-pixel width back and lays out the pages again.
        /// </summary>
        private void imgShowLeft_MouseUp(object sender, MouseButtonEventArgs e)
        {
            rootGrid.ColumnDefinitions[0].Width = new GridLength(145, GridUnitType.Pixel);
            bdShowLeft.Visibility = System.Windows.Visibility.Hidden;
            Page page = frmHomePage.Content as Page;
            CtrlsOper.MaxWindowClient(page);
            if (frmMod.Content != null) {
                Page pageMod = frmMod.Content as Page;
                CtrlsOper.MaxWindowClient(pageMod);
            }
        }

        /// <summary>
        /// Shows the home frame and draws the home tab active. A cached PageHome is navigated to
        /// again and becomes the current page; its PSY and LanSe panels are shown and its calendar
        /// panel hidden. History tabs are drawn inactive but stay.
        /// </summary>
        private void bdHomePage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            frmMod.Visibility = System.Windows.Visibility.Collapsed;
            frmHomePage.Visibility = System.Windows.Visibility.Visible;
            bdHomePage.Background =  new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            (((bdHomePage.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7E8E9D"));

            var uaa = from c in App.dicUriSource where c.Key == "Pages/PagesClient/PageHome.xaml" select c;
            if (uaa.Count() != 0)
            {
                Dictionary<string, object> dic = (from c in App.dicUriSource where (c.Key == "Pages/PagesClient/PageHome.xaml") select c).ToDictionary((k) => k.Key, (v) => v.Value);
                PageHome page = dic.ElementAt(0).Value as PageHome;
                App.objMsgRecv = dic.ElementAt(0).Value;
                frmHomePage.Navigate(dic.ElementAt(0).Value);
                if (frmHomePage.CanGoBack)
                {
                    frmHomePage.RemoveBackEntry();
                }
                page.bdLanSe.Visibility = System.Windows.Visibility.Visible;
                page.bdPSY.Visibility = System.Windows.Visibility.Visible;
                page.bdOperLog.Visibility = System.Windows.Visibility.Collapsed;
                setCurPosOfHomePage();
            }
            //header
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                Border bdSet = bdHistory.Children[i] as Border;

                bdSet.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                (((bdSet.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush(Colors.White);
            }
        }

        /// <summary>
        /// Removes the back entry after each navigation, so the frame never keeps a back history.
        /// </summary>
        private void frmMod_Navigated(object sender, NavigationEventArgs e)
        {
            if (e.Content != null)
            {
                (e.Content as Page).NavigationService.RemoveBackEntry();
            }
        }

        /// <summary>
        /// Fades the reminder box with the ClosedBrush mask and ClosedStoryboard. When the
        /// storyboard completes, the box and dark layer are hidden and the storyboard is removed.
        /// </summary>
        private void btnMsgClose_Click(object sender, RoutedEventArgs e)
        {
            bdMsgWindow.OpacityMask = this.Resources["ClosedBrush"] as LinearGradientBrush; ;
            Storyboard std = this.Resources["ClosedStoryboard"] as Storyboard;
            std.Completed += (object a, EventArgs b) =>
            {
                bdMsgWindow.Visibility = System.Windows.Visibility.Collapsed;
                spBG.Visibility = System.Windows.Visibility.Collapsed;
                std.Remove();
            };
            std.Begin();
        }

        private void btnToLeft_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls the tab strip one tab width to the left while the offset is above zero.
            if (offsetScroll > 0) {
                offsetScroll -= 92;
                titleScroll.ScrollToHorizontalOffset(offsetScroll);
            }
        }

        private void btnToRight_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls right only while the strip's right edge is short of the total. With a 460
            // view and 552 of tabs, offset 0 moves to 92; then 460 + 92 is not below 552, so it
            // stops.
            if (currentTitleLength > titleScroll.Width && titleScroll.Width + offsetScroll < currentTitleLength)
            {
                offsetScroll += 92;
                titleScroll.ScrollToHorizontalOffset(offsetScroll);
            }
        }

        /// <summary>
        /// Asks the server for fresh data of the chosen farm; refreshDataRlt handles the reply.
        /// Without a current page nothing is sent.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (App.objMsgRecv == null) {
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.source = this.GetType().Name;
            cmSend.target = "jnDataServer.Control.Client.GetFunction";
            cmSend.methodName = "RefreshData";
            Dictionary<string, string> dicPara = new Dictionary<string, string>();
            dicPara.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            cmSend.aryList.Add(dicPara);
            byte[] bytSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bytSend, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The home breadcrumb gains the calendar label only while the home page's bdOperLog panel
        /// is visible.
        /// </summary>
        private void setCurPosOfHomePage() {
            PageHome page = frmHomePage.Content as PageHome;
            if (page.bdOperLog.Visibility == System.Windows.Visibility.Visible)
            {
                tbCurPos.Text = "首页→事件日历";
            }
            else {
                tbCurPos.Text = "首页";
            }
        }

        /// <summary>
        /// Removes the back entry in the home frame as well, like frmMod_Navigated.
        /// </summary>
        private void frmHomePage_Navigated(object sender, NavigationEventArgs e)
        {
            if (e.Content != null)
            {
                (e.Content as Page).NavigationService.RemoveBackEntry();
            }
        }

        /// <summary>
        /// When the home frame becomes visible it becomes the current page, the menu selection and
        /// highlight are cleared, and the breadcrumb is set.
        /// </summary>
        private void frmHomePage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (frmHomePage.Visibility == Visibility.Visible && frmHomePage.Content != null) {
                App.objMsgRecv = (frmHomePage.Content as Page);
                clearSelectMenuTag();
                setCurPosOfHomePage();
            }
        }

        /// <summary>
        /// A visible module frame makes its page the current page, the target of refresh and
        /// request-bar calls.
        /// </summary>
        private void frmMod_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (frmMod.Visibility == Visibility.Visible && frmMod.Content != null)
            {
                App.objMsgRecv = (frmMod.Content as Page);
            }
        }

        /// <summary>
        /// Switches farm: refused while the TCP client is offline. Both frames reload the home page
        /// with a new L value, and tabs, page caches and the current page are cleared. Then the
        /// saved menu result is replayed so the farm dialog, role filtering and tree building run
        /// again.
        /// </summary>
        private void tbSwitch_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (App.tcpClient.blnOffLined) {
                MessageBox.Show(this, "当前无网络，无法操作！", "警告", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            frmHomePage.Source = frmMod.Source = new Uri("Pages/PagesClient/PageHome.xaml?L=" + (this.reload+=1).ToString(), UriKind.Relative);
            bdHistory.Children.Clear();
            frmMod.Content = null;
            App.objMsgRecv = null;
            App.dicUriSource.Clear();
            App.dicCurRoomNumberPigData.Clear();
            // Runs after the page cache is cleared, so it only styles the home tab and shows the
            // home frame.
            bdHomePage_MouseLeftButtonUp(null, null);
            
            offsetScroll = 0;
            currentTitleLength = 0;

            this.Hide();
            // The window hides first; getMenuRlt shows it again once a farm is chosen, and stays
            // hidden if the dialog is cancelled.
            getMenuRlt(cmRecvSave);
            this.Left = 0;
            this.Top = 0;
            this.Height = System.Windows.SystemParameters.WorkArea.Height;
            this.Width = System.Windows.SystemParameters.WorkArea.Width;
            ptPre.X = 0;
            ptPre.Y = 0;
            setUserInfo();
        }

        /// <summary>
        /// Removes the tab whose url equals the failed Uri path with the component prefix stripped.
        /// "/midaVo;component/Pages/X.xaml" gives "Pages/X.xaml". It then returns home and shows
        /// the missing-module box; Handled stops the failure from being thrown further.
        /// </summary>
        private void frmMod_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                if ((bdHistory.Children[i] as Border).Tag.ToString() == e.Uri.PathAndQuery.Replace("/midaVo;component/",""))
                {
                    bdHistory.Children.RemoveAt(i);
                    break;
                }
            }
            bdHomePage_MouseLeftButtonUp(null, null);
            MessageBox.Show("该模块不存在，或正在开发中，请联系‘系统管理员’！", "模块缺失", MessageBoxButton.OK, MessageBoxImage.Stop);
            e.Handled = true;
        }

        #region 必用桌面快捷

        /// <summary>
        /// Deletes every .lnk file anywhere under the common desktop whose full path contains the
        /// fixed application label.
        /// </summary>
        private void DeleteShortCut()
        {
            var path = GetAllUsersDesktopFolderPath();

            var lnks = Directory.GetFiles(path, "*.lnk", SearchOption.AllDirectories);
            foreach (var item in lnks)
            {
                if (item.Contains("猪乐管"))
                {
                    File.Delete(item);
                }
            }
        }

        /// <summary>
        /// Creates a shell COM object from the CLSID and uses its CreateShortcut to write a
        /// shortcut with the fixed label on the common desktop. It targets exeFullName in workDir
        /// with window style 1, then closes this window; with isExitProgram set, that ends the
        /// process.
        /// </summary>
        public void CreateShortCut(string exeFullName, string workDir)
        {
            var path = GetAllUsersDesktopFolderPath();

            dynamic shell = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
            dynamic shortcut = shell.CreateShortcut(path + "\\猪乐管.lnk");

            shortcut.TargetPath = exeFullName;
            shortcut.Arguments = "";
            shortcut.Description = "猪乐管的快捷方式";
            shortcut.WorkingDirectory = workDir;
            shortcut.Hotkey = "";
            shortcut.WindowStyle = 1;
            shortcut.Save();
            this.Close();
        }
        #endregion
        #region 右键菜单

        /// <summary>
        /// Right-click menu on the given image with password and appearance entries; the menu's Tag
        /// keeps the image.
        /// </summary>
        public void LoadContextMenu(Image imgSource)
        {
            ContextMenu cMenu = new ContextMenu();
            cMenu.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cMenu.Tag = imgSource;

            MenuItem mUpdatePwd = new MenuItem();
            mUpdatePwd.Header = "密码";
            mUpdatePwd.FontSize = 18;
            mUpdatePwd.Click += menuUpdatePwd_Click;

            MenuItem mDefineFace = new MenuItem();
            mDefineFace.Header = "外观";//外观
            mDefineFace.FontSize = 18;
            mDefineFace.Click += menuDefineFace_Click;

            cMenu.Items.Add(mUpdatePwd);
            cMenu.Items.Add(mDefineFace);

            imgSource.ContextMenu = cMenu;
        }

        /// <summary>
        /// Opens the password box over the dark layer and fills in the account name.
        /// </summary>
        private void menuUpdatePwd_Click(object sender, RoutedEventArgs e)
        {
            int Indexcol = 2;
            int Indexrow = 3;

            spBG.Background = System.Windows.Media.Brushes.Black;
            Grid.SetColumnSpan(spBG, Indexcol);
            Grid.SetRowSpan(spBG, Indexrow);
            spBG.Visibility = System.Windows.Visibility.Visible;
            Grid.SetColumnSpan(bdUpdatePwdWindow, Indexcol);
            Grid.SetRowSpan(bdUpdatePwdWindow, Indexrow);
            bdUpdatePwdWindow.Visibility = System.Windows.Visibility.Visible;

            //显示用户UID
            txtUid.Text = aryListUserInfo.Rows[0]["account"].ToString();
        }

        /// <summary>
        /// The appearance box uses its own dark layer, spBGFace, instead of spBG.
        /// </summary>
        private void menuDefineFace_Click(object sender, RoutedEventArgs e)
        {
            int Indexcol = 2;
            int Indexrow = 3;

            spBGFace.Background = System.Windows.Media.Brushes.Black;
            Grid.SetColumnSpan(spBGFace, Indexcol);
            Grid.SetRowSpan(spBGFace, Indexrow);
            spBGFace.Visibility = System.Windows.Visibility.Visible;
            Grid.SetColumnSpan(bdDefineFace, Indexcol);
            Grid.SetRowSpan(bdDefineFace, Indexrow);
            bdDefineFace.Visibility = System.Windows.Visibility.Visible;
        }

        #endregion
        #region 修改密码

        /// <summary>
        /// Hides the password box; typed values stay in the fields.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdUpdatePwdWindow.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: old password equals decryptPassWord,
        /// new one non-empty, different from the old one, equal to the confirmation. Only the new
        /// password is trimmed, so "ab1 " typed in both boxes fails the confirm check.
        /// </summary>
        private void btnUpdatePwd_Click(object sender, RoutedEventArgs e)
        {
            string pwd = aryListUserInfo.Rows[0]["decryptPassWord"].ToString();
            string strMsgPre = "abcdefghijklmnopqrstuvwxyz0123456789";
            string strNewPwd = txtNewPwd.Password.Trim();
            if (txtOldPwd.Password != pwd)
            {
                MessageBox.Show("原始密码错误，无法提交修改！", "警告", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }
            else if (strNewPwd == "")
            {
                MessageBox.Show("新密码不能为空，无法提交修改！", "警告", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }
            else if(strNewPwd == pwd)
            {
                MessageBox.Show("新密码与旧密码相同，无法提交修改！", "警告", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }
            else if (strNewPwd != txtConfirmPwd.Password)
            {
                MessageBox.Show("新密码与确认密码不相符，无法提交修改！", "警告", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;            
            }
            // Each character must be an ASCII letter or digit, either in the lowercase list or its
            // upper-cased form. "Abc123" passes and "abc_1" stops at '_'; there is no length rule
            // beyond non-empty.
            for (int i = 0; i < strNewPwd.Length; i++) {
                if (strMsgPre.IndexOf(strNewPwd[i]) == -1 && strMsgPre.ToUpper().IndexOf(strNewPwd[i]) == -1)
                {
                    MessageBox.Show("新密码格式不符合要求，无法提交修改！", "警告", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
            }
            //发送修改密码请求
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.EditData;
            cmSend.mtype = msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.source = this.GetType().Name;
            cmSend.methodName = "UpdatePwd";
            cmSend.target = "jnDataServer.Control.Client.GetFunction";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", aryListUserInfo.Rows[0]["id"].ToString());
            dic.Add("password", strNewPwd);
            cmSend.aryList.Add(dic);
            byte[] bytSend = DataModule.Method.Method.GetBinaryFormatData(cmSend);
            try
            {
                App.tcpClient.Send(bytSend, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion
        #region 自定义界面

        /// <summary>
        /// Closing discards unsaved changes by reloading the saved settings; without a saved file,
        /// colours and background go back to the defaults. It also runs after saving.
        /// </summary>
        private void btnDefineFaceClose_Click(object sender, RoutedEventArgs e)
        {
            spBGFace.Visibility = System.Windows.Visibility.Collapsed;
            bdDefineFace.Visibility = System.Windows.Visibility.Collapsed;
            if (File.Exists(App.userConfigPath))
            {
                loadUserConfig();
            }
            else {
                btnColorReset_Click(null, null);
                btnBackgroundReset_Click(null, null);
            }
        }

        /// <summary>
        /// Reads the whole settings file into one buffer and deserializes a UserConfig. It sets the
        /// original menu colour, the shared brush and all slider values, which fire their handlers.
        /// The path boxes are filled before selUseBackMethod because that method reads them.
        /// </summary>
        private void loadUserConfig() {
            if (!File.Exists(App.userConfigPath))
            {
                return;
            }
            FileStream stream = new FileStream(App.userConfigPath, FileMode.Open);
            int len = Convert.ToInt32(stream.Length);
            byte[] bytInfo = new byte[len];
            stream.Read(bytInfo, 0, len);
            UserConfig ucInfo = DataModule.Method.Method.RetrieveObject(bytInfo) as UserConfig;
            stream.Close();
            stream.Dispose();
            strTvMainMenuOriginalColor = ucInfo.mainColor;
            App.scbTvMainMenuOriginalColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ucInfo.mainColor));
            System.Drawing.Color ccClr = Method.Method.colorHx16toRGB(ucInfo.mainColor);
            System.Drawing.Color ccClrTag = Method.Method.colorHx16toRGB(ucInfo.childColor);
            System.Drawing.Color ccClrBack = Method.Method.colorHx16toRGB(ucInfo.backColor);
            sliderMainR.Value = ccClr.R;
            sliderMainG.Value = ccClr.G;
            sliderMainB.Value = ccClr.B;

            sliderChildR.Value = ccClrTag.R;
            sliderChildG.Value = ccClrTag.G;
            sliderChildB.Value = ccClrTag.B;

            sliderBackR.Value = ccClrBack.R;
            sliderBackG.Value = ccClrBack.G;
            sliderBackB.Value = ccClrBack.B;


            txtUserHead.Text = ucInfo.userHead;
            txtImgTop.Text = ucInfo.backTop;
            txtImgLeft.Text = ucInfo.backLeft;

            // A saved avatar is an absolute file path; an empty one means the App default image.
            if (ucInfo.userHead != "")
            {
                imgUser.Source = new BitmapImage(new Uri(ucInfo.userHead));
            }
            else
            {
                imgUser.Source = App.iSourceUserHead;
            }
            if (ucInfo.isBackGround)
            {
                rbtnBackGround.IsChecked = true;
                selUseBackMethod(rbtnBackGround);
            }
            else
            {
                rbtnColor.IsChecked = true;
                selUseBackMethod(rbtnColor);
            }
            
            // Opacity is stored as text and parsed back here.
            sliderBackGroundOpacity.Value = double.Parse(ucInfo.BackGroundOpacity);
        }

        /// <summary>
        /// Creates the Config folder if needed and overwrites the settings file. The UserConfig
        /// comes from the sliders, cast to whole numbers, then the image paths, opacity text and
        /// background mode. After writing, the menu colour is updated and the dialog closes, which
        /// reloads the file just written.
        /// </summary>
        private void btnDefineFace_Click(object sender, RoutedEventArgs e)
        {
            if (!Directory.Exists(App.appStartupPath + "\\Config"))
            {
                Directory.CreateDirectory(App.appStartupPath + "\\Config");
            }
            FileStream stream = new FileStream(App.userConfigPath, FileMode.Create);
            UserConfig ucInfo = new UserConfig();

            int r = (int)sliderMainR.Value;
            int g = (int)sliderMainG.Value;
            int b = (int)sliderMainB.Value;
            int rTag = (int)sliderChildR.Value;
            int gTag = (int)sliderChildG.Value;
            int bTag = (int)sliderChildB.Value;
            int rBack = (int)sliderBackR.Value;
            int gBack = (int)sliderBackG.Value;
            int bBack = (int)sliderBackB.Value;
            
            ucInfo.mainColor = Method.Method.colorRGBtoHx16(r, g, b);
            ucInfo.childColor = Method.Method.colorRGBtoHx16(rTag, gTag, bTag);
            ucInfo.backColor = Method.Method.colorRGBtoHx16(rBack, gBack, bBack);

            ucInfo.userHead = txtUserHead.Text;
            ucInfo.backTop = txtImgTop.Text;
            ucInfo.backLeft = txtImgLeft.Text;
            ucInfo.BackGroundOpacity = sliderBackGroundOpacity.Value.ToString();
            ucInfo.isBackGround = rbtnBackGround.IsChecked.Value;
            
            byte[] bInfo = DataModule.Method.Method.GetBinaryFormatData(ucInfo);
            stream.Write(bInfo, 0, bInfo.Length);
            stream.Close();
            stream.Dispose();
            strTvMainMenuOriginalColor = ucInfo.mainColor;
            App.scbTvMainMenuOriginalColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ucInfo.mainColor));
            btnDefineFaceClose_Click(null, null);
        }
        #endregion

        #region 常用数据输入

        /// <summary>
        /// Opens the quick-pick box with the common-input pages.
        /// </summary>
        private void btnOffenInput_Click(object sender, RoutedEventArgs e)
        {
            selTarget("OffenInput");
        }
        #endregion

        #region 常用数据项目

        /// <summary>
        /// Opens the quick-pick box with the common-project pages.
        /// </summary>
        private void btnOffenProject_Click(object sender, RoutedEventArgs e)
        {
            selTarget("OffenProject");
        }
        #endregion

        #region 关闭退出程序窗体
        /// <summary>
        /// Hides the exit box and its dark layer without exiting.
        /// </summary>
        private void btnCloseExitProgramWindow_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdExitProgramWindow.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void btnCancelExitProgramWindow_Click(object sender, RoutedEventArgs e)
        {
            btnCloseExitProgramWindow_Click(null, null);
        }

        private void btnOKExitProgramWindow_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }
        #endregion
        #region 导出流文档窗体

        public void btnCloseExitExportFlowDocumentTable_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdExportFlowDocumentTableWindow.Visibility = System.Windows.Visibility.Collapsed;
        }
        
        /// <summary>
        /// Shows the export box over the dark layer with filename in its label;
        /// btnCloseExitExportFlowDocumentTable_Click hides it.
        /// </summary>
        public void displayExportFlowDocumentTableWindow(string filename) {
            int Indexcol = 2;
            int Indexrow = 3;

            spBG.Background = System.Windows.Media.Brushes.Black;
            Grid.SetColumnSpan(spBG, Indexcol);
            Grid.SetRowSpan(spBG, Indexrow);
            spBG.Visibility = System.Windows.Visibility.Visible;

            Grid.SetColumnSpan(bdExportFlowDocumentTableWindow, Indexcol);
            Grid.SetRowSpan(bdExportFlowDocumentTableWindow, Indexrow);
            bdExportFlowDocumentTableWindow.Visibility = System.Windows.Visibility.Visible;
            
            tbFlowDocumentTableTag.Text = filename;
        }
        #endregion
        #region 设置背景

        #region ColorSlider
        /// <summary>
        /// Each of the three main sliders rebuilds the whole colour from all three values through
        /// setMainColor.
        /// </summary>
        private void sliderMainR_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            setMainColor();
        }

        private void sliderMainG_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            setMainColor();
        }

        private void sliderMainB_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            setMainColor();
        }

        private void sliderChildR_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            setChildColor();
        }

        private void sliderChildG_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            setChildColor();
        }

        private void sliderChildB_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            setChildColor();
        }

        /// <summary>
        /// ValueChanged can fire while the XAML is still loading, before all three slider fields
        /// are set, hence the null checks. Without tree items there is nothing to recolour. The new
        /// hex colour goes into the shared converter colour and is written to every top-level item
        /// and child.
        /// </summary>
        private void setMainColor() {
            if (sliderMainR == null || sliderMainG == null || sliderMainB == null)
            {
                return;
            }
            if (tvMenu.ItemsSource == null) {
                return;
            }
            int r = (int)sliderMainR.Value;
            int g = (int)sliderMainG.Value;
            int b = (int)sliderMainB.Value;
            string strHx16 = Method.Method.colorRGBtoHx16(r, g, b);
            LevelToForegroundConverterClientMenu.strColorMain = strHx16;
            
            var src = (tvMenu.ItemsSource as System.Collections.ObjectModel.ObservableCollection<DataModule.Model.M_sys_menu>);
            for (int i = 0; i < src.Count; i++) {
                var childs = src[i].Children;
                // Assigns each item's Level to itself and sets CurrenItemForeground again, so
                // every item's bound values are set with the new shared colour.
                src[i].Level = src[i].Level;
                src[i].CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;
                for (int j = 0; j < childs.Count; j++) {
                    childs[j].Level = childs[j].Level;
                    childs[j].CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;
                }
            }
        }

        /// <summary>
        /// Stores the new hex colour as the converter's child colour, then runs the same pass over
        /// the items as setMainColor, writing the main colour into CurrenItemForeground.
        /// </summary>
        private void setChildColor() {
            if (sliderChildR == null || sliderChildG == null || sliderChildB == null)
            {
                return;
            }
            if (tvMenu.ItemsSource == null)
            {
                return;
            }
            int r = (int)sliderChildR.Value;
            int g = (int)sliderChildG.Value;
            int b = (int)sliderChildB.Value;
            string strHx16 = Method.Method.colorRGBtoHx16(r, g, b);
            LevelToForegroundConverterClientMenu.strColorChild = strHx16;

            var src = (tvMenu.ItemsSource as System.Collections.ObjectModel.ObservableCollection<DataModule.Model.M_sys_menu>);
            for (int i = 0; i < src.Count; i++)
            {
                var childs = src[i].Children;
                src[i].Level = src[i].Level;
                src[i].CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;
                for (int j = 0; j < childs.Count; j++)
                {
                    childs[j].Level = childs[j].Level;
                    childs[j].CurrenItemForeground = LevelToForegroundConverterClientMenu.strColorMain;
                }
            }
        }
        #endregion

        #region BackSlider

        /// <summary>
        /// One opacity value applies to both background images.
        /// </summary>
        private void sliderBackGroundOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //设置背景透明度
            backTop.Opacity = sliderBackGroundOpacity.Value;
            backLeft.Opacity = sliderBackGroundOpacity.Value;
        }

        private void sliderBackR_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            setBackColor();
        }

        private void sliderBackG_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            setBackColor();
        }

        private void sliderBackB_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            setBackColor();
        }
        
        /// <summary>
        /// Replaces the backgrounds of bdLeft and bdTop with one solid colour taken from the three
        /// background sliders.
        /// </summary>
        private void setBackColor() {
            int r = (int)sliderBackR.Value;
            int g = (int)sliderBackG.Value;
            int b = (int)sliderBackB.Value;
            string strHx16 = Method.Method.colorRGBtoHx16(r, g, b);

            bdLeft.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(strHx16));
            bdTop.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(strHx16));
        }
        #endregion

        private void rbtnBackGround_Click(object sender, RoutedEventArgs e)
        {
            selUseBackMethod(sender);
        }

        private void rbtnColor_Click(object sender, RoutedEventArgs e)
        {
            selUseBackMethod(sender);
        }

        /// <summary>
        /// Background mode enables the image controls and disables the colour sliders. It puts the
        /// backLeft and backTop image brushes on the borders, loads the images from the path boxes
        /// or the App defaults, and applies the opacity. Any other radio button, or an unchecked
        /// one, takes colour mode.
        /// </summary>
        private void selUseBackMethod(object sender) {
            RadioButton rbtn = sender as RadioButton;
            if (rbtn.Name == "rbtnBackGround" && rbtn.IsChecked.Value)
            {
                spBack.IsEnabled = true;
                spColor.IsEnabled = false;
                bdLeft.Background = backLeft;
                bdTop.Background = backTop;
                backLeft.ImageSource = txtImgLeft.Text == "" ? App.iSourceLeft : (ImageSource)new BitmapImage(new Uri(txtImgLeft.Text));
                backTop.ImageSource = txtImgTop.Text == "" ? App.iSourceTop : (ImageSource)new BitmapImage(new Uri(txtImgTop.Text));
                backTop.Opacity = sliderBackGroundOpacity.Value;
                backLeft.Opacity = sliderBackGroundOpacity.Value;
            }
            else
            {
                spBack.IsEnabled = false;
                spColor.IsEnabled = true;
                
                setBackColor();
                //根据颜色滑到进行色值读取
            }
        }
        #endregion
        #region clickMenu

        private void btnUserHead_Click(object sender, RoutedEventArgs e)
        {
            //选择文件
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "jpg文件 (*.jpg)|*.jpg|jpeg文件(*.jpeg)|*.jpeg|bmp文件(*.bmp)|*.bmp|png文件(*.png)|*.png|gif文件(*.gif)|*.gif";
            ofd.FilterIndex = 0;
            ofd.Multiselect = false;
            ofd.RestoreDirectory = true;
            ofd.Title = "选择头像";
            string str = "";
            if (ofd.ShowDialog().Value)
            {
                string strType = "";
                switch (ofd.FilterIndex) { 
                    case 1:
                        strType = "jpg";
                        break;
                    case 2:
                        strType = "jpeg";
                        break;
                    case 3:
                        strType = "bmp";
                        break;
                    case 4:
                        strType = "png";
                        break;
                    case 5:
                        strType = "gif";
                        break;
                    default:
                        strType = "jpg";
                        break;
                }
                str = App.UserInfo.Rows[0]["account"].ToString() + "_Head." + strType;
                if (!Directory.Exists(App.appStartupPath + "\\skin"))
                {
                    DirectoryInfo di = new DirectoryInfo(App.appStartupPath + "\\skin");
                    di.Create();
                }
                File.Copy(ofd.FileName, App.appStartupPath + "\\skin\\" + str, true);
                imgUser.Source = new BitmapImage(new Uri("pack://SiteOfOrigin:,,,/skin/" + str));
                txtUserHead.Text = App.appStartupPath + "\\skin\\" + str;
            }
        }

        /// <summary>
        /// Same flow as the avatar: the picked file is copied to
        /// skin\&lt;account&gt;_Top.&lt;ext&gt; and shown in the top background brush.
        /// </summary>
        private void btnImgTop_Click(object sender, RoutedEventArgs e)
        {
            //选择文件
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "jpg文件 (*.jpg)|*.jpg|jpeg文件(*.jpeg)|*.jpeg|bmp文件(*.bmp)|*.bmp|png文件(*.png)|*.png|gif文件(*.gif)|*.gif";
            ofd.FilterIndex = 0;
            ofd.Multiselect = false;
            ofd.RestoreDirectory = true;
            ofd.Title = "选择顶部背景图";
            string str = "";
            if (ofd.ShowDialog().Value)
            {
                string strType = "";
                switch (ofd.FilterIndex)
                {
                    case 1:
                        strType = "jpg";
                        break;
                    case 2:
                        strType = "jpeg";
                        break;
                    case 3:
                        strType = "bmp";
                        break;
                    case 4:
                        strType = "png";
                        break;
                    case 5:
                        strType = "gif";
                        break;
                    default:
                        strType = "jpg";
                        break;
                }
                str = App.UserInfo.Rows[0]["account"].ToString() + "_Top." + strType;
                if (!Directory.Exists(App.appStartupPath + "\\skin"))
                {
                    DirectoryInfo di = new DirectoryInfo(App.appStartupPath + "\\skin");
                    di.Create();
                }
                File.Copy(ofd.FileName, App.appStartupPath + "\\skin\\" + str, true);
                backTop.ImageSource = new BitmapImage(new Uri("pack://SiteOfOrigin:,,,/skin/" + str));
                txtImgTop.Text = App.appStartupPath + "\\skin\\" + str;
            }
        }

        /// <summary>
        /// Same flow again for the left background, copied to
        /// skin\&lt;account&gt;_Left.&lt;ext&gt;.
        /// </summary>
        private void btnImgLeft_Click(object sender, RoutedEventArgs e)
        {
            //选择文件
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "jpg文件 (*.jpg)|*.jpg|jpeg文件(*.jpeg)|*.jpeg|bmp文件(*.bmp)|*.bmp|png文件(*.png)|*.png|gif文件(*.gif)|*.gif";
            ofd.FilterIndex = 0;
            ofd.Multiselect = false;
            ofd.RestoreDirectory = true;
            ofd.Title = "选择左部背景图";
            string str = "";
            if (ofd.ShowDialog().Value)
            {
                string strType = "";
                switch (ofd.FilterIndex)
                {
                    case 1:
                        strType = "jpg";
                        break;
                    case 2:
                        strType = "jpeg";
                        break;
                    case 3:
                        strType = "bmp";
                        break;
                    case 4:
                        strType = "png";
                        break;
                    case 5:
                        strType = "gif";
                        break;
                    default:
                        strType = "jpg";
                        break;
                }
                str = App.UserInfo.Rows[0]["account"].ToString() + "_Left." + strType;
                if (!Directory.Exists(App.appStartupPath + "\\skin"))
                {
                    DirectoryInfo di = new DirectoryInfo(App.appStartupPath + "\\skin");
                    di.Create();
                }
                File.Copy(ofd.FileName, App.appStartupPath + "\\skin\\" + str, true);
                backLeft.ImageSource = new BitmapImage(new Uri("pack://SiteOfOrigin:,,,/skin/" + str));
                txtImgLeft.Text = App.appStartupPath + "\\skin\\" + str;
            }
        }

        /// <summary>
        /// Sets the sliders to the App default colours; their handlers recolour the menu, and
        /// nothing is saved until the save button.
        /// </summary>
        private void btnColorReset_Click(object sender, RoutedEventArgs e)
        {
            System.Drawing.Color ccClr = Method.Method.colorHx16toRGB(App.strDefaultColorMain);
            System.Drawing.Color ccClrTag = Method.Method.colorHx16toRGB(App.strDefaultColorChild);
            sliderMainR.Value = ccClr.R;
            sliderMainG.Value = ccClr.G;
            sliderMainB.Value = ccClr.B;
            sliderChildR.Value = ccClrTag.R;
            sliderChildG.Value = ccClrTag.G;
            sliderChildB.Value = ccClrTag.B;
        }

        /// <summary>
        /// Returns to image mode with the default images, full opacity and empty paths; like the
        /// colour reset, it is not saved until the save button.
        /// </summary>
        private void btnBackgroundReset_Click(object sender, RoutedEventArgs e)
        {
            rbtnBackGround.IsChecked = true;
            selUseBackMethod(rbtnBackGround);

            imgUser.Source = App.iSourceUserHead;
            backTop.ImageSource = App.iSourceTop;
            backLeft.ImageSource = App.iSourceLeft;

            sliderBackGroundOpacity.Value = 1;
            txtUserHead.Text = "";
            txtImgTop.Text = "";
            txtImgLeft.Text = "";
        }

        #endregion
        #region TypeSelect
        private void btnHomePage_Click(object sender, RoutedEventArgs e)
        {
            bdHomePage_MouseLeftButtonUp(null, null);
        }

        private void btnInit_Click(object sender, RoutedEventArgs e)
        {
            selTarget("Init");
        }

        /// <summary>
        /// Fills spSelBox with buttons whose Tag holds [page url, tab caption], then shows the box
        /// over the dark layer. An unknown target name leaves the box empty but still shows it.
        /// </summary>
        private void selTarget(string targetName) {
            int IndexCol = 2;
            int IndexRow = 3;

            spSelBox.Children.Clear();
            Button btn;
            switch (targetName)
            {
                case "Init":
                    btn = new Button();
                    btn.Content = "公猪";
                    btn.Tag = new List<string>(){"Pages/PagesClient/BoarPigManager/PageBoarPig.xaml", "公猪档案" }; 
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);

                    btn = new Button();
                    btn.Content = "母猪";
                    btn.Tag = new List<string>() { "Pages/PagesClient/SowPigManager/PageSowPig.xaml", "母猪档案" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);
                    break;
                case "OffenInput":
                    btn = new Button();
                    btn.Content = "母猪转舍";
                    btn.Tag = new List<string>() { "Pages/PagesClient/SowPigManager/PageMove.xaml", "母猪转舍" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);

                    btn = new Button();
                    btn.Content = "配种记录";
                    btn.Tag = new List<string>() { "Pages/PagesClient/SowPigManager/PageMating.xaml", "配种记录" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);

                    btn = new Button();
                    btn.Content = "产仔记录";
                    btn.Tag = new List<string>() { "Pages/PagesClient/SowPigManager/PageFarrowing.xaml", "产仔记录" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);

                    btn = new Button();
                    btn.Content = "断奶记录";
                    btn.Tag = new List<string>() { "Pages/PagesClient/SowPigManager/PageAblactation.xaml", "断奶记录" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);
                    break;
                case "OffenProject":
                    btn = new Button();
                    btn.Content = "批次档案";
                    btn.Tag = new List<string>() { "Pages/PagesClient/GoodsPigManager/PageBatchHistory.xaml", "批次档案" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);

                    btn = new Button();
                    btn.Content = "月报表";
                    btn.Tag = new List<string>() { "Pages/PagesClient/ReportCenter/PageProductMonthReport.xaml", "月报表" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);

                    btn = new Button();
                    btn.Content = "生产指标";
                    btn.Tag = new List<string>() { "Pages/PagesClient/ReportCenter/PageProductionIndex.xaml", "生产指标" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);

                    btn = new Button();
                    btn.Content = "产仔";
                    btn.Tag = new List<string>() { "Pages/PagesClient/DataAnalysis/Farrowing/PageFarrowingBasicSituationByYear.xaml", "产仔" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);

                    btn = new Button();
                    btn.Content = "日存栏";
                    btn.Tag = new List<string>() { "Pages/PagesClient/LiveStoreAnalysis/PageDaysLiveStock.xaml", "日存栏" };
                    btn.Click += btn_Click;
                    btn.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["selInputButton"]);
                    spSelBox.Children.Add(btn);
                    break;
            }

            spBG.Background = System.Windows.Media.Brushes.Black;
            Grid.SetColumnSpan(spBG, IndexCol);
            Grid.SetRowSpan(spBG, IndexRow);
            spBG.Visibility = System.Windows.Visibility.Visible;
            Grid.SetColumnSpan(bdSelTargetWindow, IndexCol);
            Grid.SetRowSpan(bdSelTargetWindow, IndexRow);
            bdSelTargetWindow.Visibility = System.Windows.Visibility.Visible;
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            btnSelTargetClose_Click(null, null);
            Button btn = sender as Button;
            List<string> lstInformation = btn.Tag as List<string>;
            // Requires only that App.dt_Menu has a row for the url. That table is the menu as
            // received, before the role filtering done on the copy in getMenuRlt.
            DataRow[] dHasMatching = App.dt_Menu.Select("windowName='" + lstInformation[0] + "'");
            if (dHasMatching.Length == 0) {
                MessageBox.Show("您没有操作该模块的任何权限，请联系系统管理员！", "系统警告", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }
            changePageSource(lstInformation[0], lstInformation[1]);
        }

        private void btnSelTargetClose_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdSelTargetWindow.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// When maximized, the window moves to the last dragged position at the work area less 150
        /// in each direction; otherwise it fills the work area. The button style is set from the
        /// old isMax; Border_SizeChanged then recomputes it from the new size.
        /// </summary>
        private void btnMaxRestore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (isMax)
                {
                    this.Left = ptPre.X;
                    this.Top = ptPre.Y;
                    this.Height = System.Windows.SystemParameters.WorkArea.Height - 150;
                    this.Width = System.Windows.SystemParameters.WorkArea.Width - 150;
                }
                else
                {
                    this.Left = 0;
                    this.Top = 0;
                    this.Height = System.Windows.SystemParameters.WorkArea.Height;
                    this.Width = System.Windows.SystemParameters.WorkArea.Width;
                }
                setMaxRestoreButtonStyle(isMax);
                if (frmMod.IsVisible && frmMod.Content != null) {
                    CtrlsOper.MaxWindowClient(frmMod.Content as Page);
                }
            }
            catch (Exception eag)
            {
                App.tcpClient.writeErrLog("模块：" + this.GetType().Name + "\r\n方法:btnMaxRestore_Click\r\n" + eag.Message, true);
            }
        }

        /// <summary>
        /// Only presses on the bdTop border drag the window. DragMove returns once the button is
        /// released, so the new position is then stored as the restore point. If DragMove throws,
        /// the press is ignored.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is Border) {
                if ((e.Source as Border).Name == "bdTop") {
                    try
                    {
                        DragMove();
                        ptPre.X = Left;
                        ptPre.Y = Top;
                    }
                    catch
                    {
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// Lays out the home page again, then counts the window as maximized only when its size
        /// equals the work area exactly.
        /// </summary>
        private void Border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (frmHomePage.Content != null)
            {
                CtrlsOper.MaxWindowClient(frmHomePage.Content as Page);
            }
            if (this.Height == System.Windows.SystemParameters.WorkArea.Height && this.Width == System.Windows.SystemParameters.WorkArea.Width)
            {
                isMax = true;
            }
            else {
                isMax = false;
            }

            setMaxRestoreButtonStyle(isMax);
        }

        /// <summary>
        /// A maximized window shows the restore-button style; otherwise it shows the maximize
        /// style.
        /// </summary>
        private void setMaxRestoreButtonStyle(bool max) {
            if (max)
            {
                btnMaxRestore.Style = Application.Current.TryFindResource("MainWindowClientRestoreButton") as Style;
            }
            else { 
                btnMaxRestore.Style = Application.Current.TryFindResource("MainWindowClientMaxButton") as Style;
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Shows the not-ready message unless App.ip equals one fixed value, in which case the
            // click does nothing.
            if (App.ip != "192.168.31.251") {
                MessageBox.Show("该功能正在开发中！", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void tbType_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            resetPos();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            resetPos();
        }

        /// <summary>
        /// Centres the breadcrumb box in the space right of the header items, keeping 540 pixels
        /// back. Width 1920, header items 400 and box 300 give a margin of 680 and a left margin of
        /// 740. tbType's measured width is included, so a longer farm name moves the box.
        /// </summary>
        private void resetPos() {
            //猪场 所有位置定位
            double stayPos = spOnlineState.Width + spOnlineState.Margin.Left + spInfo.Margin.Left + imgPigFarm.Width + imgPigFarm.Margin.Right + tbType.DesiredSize.Width + tbSwitch.DesiredSize.Width + tbSwitch.Margin.Left;
            double margin = this.Width - stayPos - 540 - bdCurPosWindow.Width;
            bdCurPosWindow.Margin = new Thickness(stayPos + margin / 2, 0, 0, 0); 
        }
    }
}
