/*
 * Runs the WPF application object and also serves as a process-wide store of static tables,
 * brushes, images and callbacks that other windows and pages read and write. The constructor lets
 * only one process named midaVo continue and chooses the login window from the /admin argument.
 * App_Startup then reads Config.ini through kernel32 into the flags, appVersion and lstServers,
 * binds the mothed delegates and fills the page lists. Permission helpers turn a page's type name
 * into a XAML path, match it to dt_Menu.windowName, and show, hide or disable controls from the
 * dt_UserRoleMenuButton rows of that menu id. addSourceToDic stores that path in the shared URL
 * field before setVisibleState reads it, so setRoleMenuButton relies on an earlier addSourceToDic
 * call for the same page. The remaining helpers write grid data as tab-separated text, check one
 * edited grid column for repeated values, and log errors to err.txt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using DataModule;
using midaVo.TcpModule;
using System.IO;
using System.Threading;
using System.Globalization;
using Microsoft.Win32;

namespace midaVo
{
    public partial class App : Application
    {
        /// <summary>
        /// Each flag is set once in App_Startup from the first key=value pair of the Config.ini
        /// section with the same name. The value is parsed as an int and any nonzero number gives
        /// true: a pair k=1 sets the flag and k=0 clears it.
        /// </summary>
        public static bool isUpdateCheck;
        public static bool isHomePageCloudMsg;
        public static bool isEscKeyExit;
        public static bool isExitConfirm;
        public static bool isPSYDataRequest;
        public static double appVersion;

        #region 一些基础静态数据
        //登录管理员时需保留的文件
        public static string userConfigPath;
        /// <summary>
        /// 是否管理员
        /// </summary>
        public static bool isAdmin = false;

        public static DataTable UserInfo;//登录的用户信息表

        /// <summary>
        /// 最大行数
        /// </summary>
        public static int iMaxInputRowCount = 20;
        /// <summary>
        /// Copied from ServerClientParms.iPageDataCount once, when App's static fields are
        /// initialized; an int is copied by value, so later changes to iPageDataCount do not reach
        /// this field.
        /// </summary>
        public static int iRowsPerPage = DataModule.ServerClientParms.iPageDataCount;//每页行数
        #endregion

        /// <summary>
        /// Config.ini文件路径
        /// </summary>
        static string strConfigFile = Directory.GetCurrentDirectory() + "\\\\Config.ini";

        /// <summary>
        /// 本地保存最新升级程序的文件夹
        /// </summary>
        public static string targetDir = Directory.GetCurrentDirectory() + "\\updateCopyDir";
        /// <summary>
        /// The folder of the running executable, which can differ from the current directory that
        /// strConfigFile and targetDir are built from when the program is started from another
        /// working folder.
        /// </summary>
        public static string appStartupPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
        public static string ip;
        #region 端口
        /// <summary>
        /// Being const, these numbers are compiled into every assembly that references them, so
        /// changing either one requires rebuilding those assemblies as well.
        /// </summary>
        public const int port = 2000;
        public const int portFiles = 2001;
        /// <summary>
        /// Filled by App_Startup with the text after the first '=' of each non-blank entry of the
        /// Server section, in the order the keys appear in the file.
        /// </summary>
        public static ArrayList lstServers = new ArrayList();
        #endregion

        #region 消息

        public const string serverOnline = "服务器在线";
        public const string userLoginState = "用户已在其它地点登录！";

        #endregion

        #region 委托

        /// <summary>
        /// Delegate types whose static instances below are bound in App_Startup to
        /// MultiPageExportExcel, NPOIExportDataGrid, refreshComboBoxSource, closeRequestBar and
        /// offLineOper. The optional list parameters of HandlerNPOIExportDataGrid are null when a
        /// caller leaves them out.
        /// </summary>
        public delegate void HandlerMultiPageExportExcel(DataTable dtSource,DataGrid datagrid,string fileName);
        public delegate void HandlerNPOIExportDataGrid(DataTable dtSource, DataGrid datagrid, string fileName, List<int> lstExclude=null, List<int> lstInclude=null);
        public delegate void HandlerRefresh(MethodInfo method);
        public delegate void HandlerCloseRequestBar(MethodInfo method);
        public delegate void HandlerOffLineOper();

        /// <summary>
        /// These fields stay null until App_Startup has run, so invoking any of them earlier throws
        /// a NullReferenceException.
        /// </summary>
        public static HandlerMultiPageExportExcel mothedMultiPageExportExcel;
        public static HandlerNPOIExportDataGrid mothedNPOIExportDataGrid;
        public static HandlerRefresh mothedRefresh;
        public static HandlerCloseRequestBar mothedCloseRequestBar;
        public static HandlerOffLineOper mothedOffLineOper;

        #endregion

        #region 字典静态变量
        /// <summary>
        /// 1 服务器端控制
        /// </summary>
        public static DataTable dt_Menu;           //菜单 权限全部加载  
        /// <summary>
        /// 全部菜单
        /// </summary>
        public static DataTable dt_AllMenu;
        /// <summary>
        /// 按钮
        /// </summary>
        public static DataTable dt_Button;
        /// <summary>
        /// 省份
        /// </summary>
        public static DataTable dt_S_Province;
        /// <summary>
        /// 市
        /// </summary>
        public static DataTable dt_S_City;
        /// <summary>
        /// 区
        /// </summary>
        public static DataTable dt_S_District;
        /// <summary>
        /// 用户类型
        /// </summary>
        public static DataTable dt_UserType;
        /// <summary>
        /// 用户菜单按钮
        /// </summary>
        public static DataTable dt_UserRoleMenuButton;
        /// <summary>
        /// 版权
        /// </summary>
        public static DataTable dt_sys_copyright;
        /// <summary>
        /// 编码类型字典模板
        /// </summary>
        public static DataTable dt_sys_codeTypeTemplate;
        /// <summary>
        /// 编码值字典模板
        /// </summary>
        public static DataTable dt_sys_codeValueTemplate;

        #endregion

        #region 猪场字典静态变量
        /// <summary>
        /// 该用户所有license的猪场 
        /// </summary>
        public static DataTable dt_CurrentUserAllPigFarm;
        /// <summary>
        /// 当前猪场
        /// </summary>
        public static DataTable dt_PigFarm;
        /// <summary>
        /// 猪场编码
        /// 该猪场只向该字典表保存一次
        /// </summary>
        public static DataTable dt_t_codeValue;
        /// <summary>
        /// Set to null by clearCacheData together with the other per-farm tables.
        /// </summary>
        public static DataTable dt_t_yard;
        /// <summary>
        /// 员工
        /// </summary>
        public static DataTable dt_t_employee;
        /// <summary>
        /// 部门
        /// </summary>
        public static DataTable dt_t_department;

        /// <summary>
        /// 批次记录
        /// </summary>
        public static DataTable dt_t_batchHistory;
        /// <summary>
        /// 产仔记录（最后的）
        /// </summary>
        public static DataTable dt_t_farrowing_last;
        /// <summary>
        /// 配种记录（最后的）
        /// </summary>
        public static DataTable dt_t_mating_last;

        /// <summary>
        /// 供应商
        /// </summary>
        public static DataTable dt_t_supplier;
        /// <summary>
        /// 物料
        /// </summary>
        public static DataTable dt_t_materiel;
        /// <summary>
        /// 饲料物料
        /// </summary>
        public static DataTable dt_t_feedMateriel;

        /// <summary>
        /// 首页提醒
        /// </summary>
        public static DataTable dt_find_warningRemind;
        /// <summary>
        /// 空怀待配
        /// </summary>
        public static DataTable dt_barrenWaitMatingRemind;
        /// <summary>
        /// 	待产/哺乳
        /// </summary>
        public static DataTable dt_waitingFarrowingRemind;
        /// <summary>
        /// 超期别猪
        /// </summary>
        public static DataTable dt_superPregnancyRemind;
        /// <summary>
        /// 断奶预警
        /// </summary>
        public static DataTable dt_weaningPeriodRemind;
        /// <summary>
        /// 淘汰预警
        /// </summary>
        public static DataTable dt_eliminateRemind;

        /// <summary>
        /// 饲养天数
        /// </summary>
        public static DataTable dt_find_DaysLivestockOfRoomNumber;
        /// <summary>
        /// 饲养天数
        /// </summary>
        public static DataTable dt_find_DaysLivestockOfGoodPigOfRoomNumber;
        /// <summary>
        /// 按年份查询窝产仔数
        /// </summary>
        public static DataTable dt_calculatePSYByYear;

        #endregion

        #region 当前时间
        /// <summary>
        /// 服务器当前时间
        /// </summary>
        public static DateTime dtNowTime;

        #endregion

        #region 对话框
        /// <summary>
        /// 总等待时间
        /// </summary>
        public const int iReconTimes = 2000;

        //客户端
        public static TCPClient tcpClient;
        //响应事件
        public static object objMsgRecv;
        //提示栏
        public static string onLineMsg = "网络已连接！";
        public static string offLineMsg = "您的网络已中断,请稍后再试！";

        /// <summary>
        /// 用户头像
        /// </summary>
        public static BitmapImage bmpOnline = new BitmapImage(new Uri("PicResource/head_img_online.jpg", UriKind.Relative));
        public static BitmapImage bmpOffline = new BitmapImage(new Uri("PicResource/head_img_Offline.jpg", UriKind.Relative));
        /// <summary>
        /// 客户端
        /// </summary>
        public static BitmapImage bmpOnlineClient = new BitmapImage(new Uri("PicResource/Client/MainWindow/headOnline.png", UriKind.Relative));
        public static BitmapImage bmpOfflineClient = new BitmapImage(new Uri("PicResource/Client/MainWindow/headOffline.png", UriKind.Relative));
        /// <summary>
        /// dialog
        /// </summary>
        public static BitmapImage bmpNew = new BitmapImage(new Uri("../../../../PicResource/DialogNew.png", UriKind.Relative));
        public static BitmapImage bmpEdit = new BitmapImage(new Uri("../../../../PicResource/DialogEdit.png", UriKind.Relative));
        public static BitmapImage bmpEar = new BitmapImage(new Uri("../../../../PicResource/Client/ear.png", UriKind.Relative));
        public static BitmapImage bmpPig = new BitmapImage(new Uri("../../../../PicResource/Client/pig.png", UriKind.Relative));
        public static BitmapImage bmpTop1 = new BitmapImage(new Uri("../../../../PicResource/Client/1.png", UriKind.Relative));
        public static BitmapImage bmpTop2 = new BitmapImage(new Uri("../../../../PicResource/Client/2.png", UriKind.Relative));
        public static BitmapImage bmpTop3 = new BitmapImage(new Uri("../../../../PicResource/Client/3.png", UriKind.Relative));
        /// <summary>
        /// 头像
        /// </summary>
        public static BitmapImage iSourceUserHead = new BitmapImage(new Uri("PicResource/Client/MainWindow/defaulUsertHead.png", UriKind.Relative));
        /// <summary>
        /// 最上广告栏的图像
        /// </summary>
        public static BitmapImage iSourceTop = new BitmapImage(new Uri("PicResource/Client/MainWindow/top.jpg", UriKind.Relative));
        /// <summary>
        /// 菜单树
        /// </summary>
        public static BitmapImage iSourceLeft = new BitmapImage(new Uri("PicResource/Client/MainWindow/left.jpg", UriKind.Relative));
        #endregion

        #region  color
        /// <summary>
        /// ColorConverter.ConvertFromString parses each hex text while App's static fields are
        /// initialized; a text it cannot parse throws at that point and makes the whole App type
        /// unusable.
        /// </summary>
        public static Color ContextMenuItemForeColor = (Color)ColorConverter.ConvertFromString("#6495ED");
        public static Color ContextMenuBackColor = (Color)ColorConverter.ConvertFromString("#FFFFFF");
        public static Color ContextMenuBorderColor = (Color)ColorConverter.ConvertFromString("#FFEBCD");

        //单元格背景颜色
        public static Color DoubleRowBackColor = (Color)ColorConverter.ConvertFromString("#ffffff"); //纯白
        public static Color SingleRowBackColor = (Color)ColorConverter.ConvertFromString("#fcfcfc"); //稍暗
        public static Color MouseRowBackColor = (Color)ColorConverter.ConvertFromString("#C0C0C0"); //灰色

        public static Color MouseOutOfMenuForeColor = (Color)ColorConverter.ConvertFromString("#5E5E5E"); //文字颜色
        
        public static Color MouseInMenuForeEditCmdColor = (Color)ColorConverter.ConvertFromString("#4288F1");
        public static Color MouseInMenuForeDisableCmdColor = (Color)ColorConverter.ConvertFromString("#A12424");

        public static SolidColorBrush scbFlowTableBackGround = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fbdec8"));
        public static SolidColorBrush scbFlowTableSingleBackGround = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
        public static SolidColorBrush scbFlowTableDoubleBackGround = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FCFCFC"));
        public static SolidColorBrush scbImmuneedBackGround = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#32CD32"));
        public static SolidColorBrush scbImmuneBackGround = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF4500"));

        public static SolidColorBrush defaultBordBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C9C9C9"));
        public static SolidColorBrush redBordBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
        public static SolidColorBrush blackBordBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
        public static SolidColorBrush blueBordBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#529DFF"));

        public static SolidColorBrush enableForceColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
        public static SolidColorBrush disableForceColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DCDCDC"));

        public static SolidColorBrush onLineForeColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#008000")); //绿色
        public static SolidColorBrush offLineForeColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000")); //红色

        public static SolidColorBrush scbTvMainMenuOriginalColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
        /// <summary>
        /// Static fields are initialized in textual order, so this brush picks up MouseRowBackColor
        /// only because that field is declared above it. If it were moved below, the brush would be
        /// built from the default Color with all channels zero.
        /// </summary>
        public static SolidColorBrush scbMouseRowBackColor = new SolidColorBrush(MouseRowBackColor);
        public static SolidColorBrush scbMouseSelectRowBackColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF7F50"));

        public static BitmapImage bmpLanSe = new BitmapImage(new Uri("../../PicResource/Client/PageHome/lanse.png", UriKind.Relative));
        public static BitmapImage bmpWillDo = new BitmapImage(new Uri("../../PicResource/Client/PageHome/arrow.png", UriKind.Relative));
        public static BitmapImage bmpHiddenRight = new BitmapImage(new Uri("../../PicResource/Client/PageHome/hiddenRight.png", UriKind.Relative));
        public static BitmapImage bmpShowRight = new BitmapImage(new Uri("../../PicResource/Client/PageHome/showRight.png", UriKind.Relative));

        /// <summary>
        /// App_Startup sizes this animation to 200 by 200 before any window is shown.
        /// </summary>
        public static GifImage gifImage=new GifImage("PicResource/process.gif");

        #endregion

        #region 导入文件
        public static double iMainMenuTreeColumnWidth = 202;//树容器宽度
        public static double iMainMenuTreeShowHideCtrlWidth = 10;//收起按钮区域宽度

        /// <summary>
        /// 字符串颜色
        /// </summary>
        public static string strDefaultColorMain = "#FFFFFF";
        public static string strDefaultColorChild = "#7FFF00";
        public static string curRoomNumber;//当前的栋舍号
        #endregion

        //全局变量
        public static MainWindowClient mainWin = null;
        public static CallBackClass callbackObj = null;
        /// <summary>
        /// Assigned as the last step of App_Startup, so it is null during the constructor and
        /// during the earlier startup steps.
        /// </summary>
        public static App app;

        /// <summary>
        /// Shared helper instance. localRepeatCheck uses it to read cell text and to find a cell by
        /// row and column index.
        /// </summary>
        public static midaVo.Method.CtrlsOper ctrl = new midaVo.Method.CtrlsOper();
        /// <summary>
        /// Keys are page paths built by addSourceToDic, and each value is the first page instance
        /// registered under that key; offLineOper empties it.
        /// </summary>
        public static Dictionary<string, object> dicUriSource = new Dictionary<string, object>();
        /// <summary>
        /// Emptied by offLineOper when the user is sent back to the login window.
        /// </summary>
        public static Dictionary<string, DataTable> dicCurRoomNumberPigData = new Dictionary<string, DataTable>();
        /// <summary>
        /// Filled by addDicRole with keys 0, 1, 2… taken from row positions. Dictionary.Add throws
        /// ArgumentException on a repeated key, so a second call with a non-empty table needs
        /// dicRole cleared first.
        /// </summary>
        public static Dictionary<int, string> dicRole = new Dictionary<int, string>();

        #region 启动
        /// <summary>
        /// Runs before the Startup event. What it does here decides whether App_Startup is ever
        /// attached and which window opens first.
        /// </summary>
        public App()
        {
            // Both handlers are attached before the single-instance test, so anything that goes
            // unhandled later is written to err.txt. The dispatcher handler also marks UI-thread
            // exceptions as handled so they do not end the process, while the AppDomain one can
            // only log.
            Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            //只允许运行一个实例
            Process[] processes = Process.GetProcesses();
            // The process list includes this process itself, so a count above 1 means another
            // process with the exact, case-sensitive name midaVo is already running. An executable
            // started under another file name is not counted.
            int count = processes.Where(p => p.ProcessName.Equals("midaVo")).Count();
            if (count > 1)
            {
                // Shutting down here skips setting StartupUri and attaching App_Startup, so this
                // second process opens no window and reads no configuration.
                Application.Current.Shutdown();
            }
            else
            {
                // Started with the argument /admin, the back-office Login.xaml opens; otherwise
                // LogimivaLia.xaml.
                isAdmin = Environment.GetCommandLineArgs().Contains("/admin");
                if (isAdmin)
                {
                    StartupUri = new Uri("Login.xaml", UriKind.Relative);
                }
                else
                {
                    StartupUri = new Uri("LogimivaLia.xaml", UriKind.Relative);
                }
                // Attached only on the single-instance path; App_Startup runs once, when Run
                // raises Startup.
                Startup += new StartupEventHandler(App_Startup);
                // The thread's culture object can be read-only, and changing its DateTimeFormat
                // would then throw InvalidOperationException. The writable clone allows
                // ShortDatePattern to be set to year-month-day with hyphens, and the change
                // applies to this thread only.
                Thread.CurrentThread.CurrentCulture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
                Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
            }
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            // ReadAllKeyValue joins the section as key=value pairs, each followed by ';'. For
            // example, keys s1 and s2 with values x and y give s1=x;s2=y;, so Split leaves a
            // trailing empty piece that the loop below skips.
            string servers = ReadAllKeyValue("Server");
            string[] aryServers = servers.Split(';');
            // Each of these lines keeps only the first key=value pair of its section and the text
            // after its first '='. A section UpdateCheck whose first pair is k=1 yields int 1,
            // then true. An empty section string (an absent section, or any key reading back the
            // default text) leaves no '=' to split on, and indexing [1] throws
            // IndexOutOfRangeException.
            isUpdateCheck = Convert.ToBoolean(int.Parse(ReadAllKeyValue("UpdateCheck").Split(';')[0].Split('=')[1]));
            isHomePageCloudMsg = Convert.ToBoolean(int.Parse(ReadAllKeyValue("HomePageCloudMsg").Split(';')[0].Split('=')[1]));
            isEscKeyExit = Convert.ToBoolean(int.Parse(ReadAllKeyValue("EscKeyExit").Split(';')[0].Split('=')[1]));
            isExitConfirm = Convert.ToBoolean(int.Parse(ReadAllKeyValue("ExitConfirm").Split(';')[0].Split('=')[1]));
            isPSYDataRequest = Convert.ToBoolean(int.Parse(ReadAllKeyValue("PSYDataRequest").Split(';')[0].Split('=')[1]));
            appVersion = Convert.ToDouble(ReadAllKeyValue("appVersion").Split(';')[0].Split('=')[1]);
            for (int i = 0; i < aryServers.Length; i++)
            {
                // Skips blank pieces, such as the one after the final ';' or an entry made only of
                // spaces.
                if (aryServers[i].Replace(" ", "") == "")
                {
                    continue;
                }
                // Keeps the text between the first '=' and any second one, so s1=x stores x. An
                // entry with no '=' throws IndexOutOfRangeException here.
                lstServers.Add(aryServers[i].Split('=')[1]);
            }
            gifImage.Width = 200;
            gifImage.Height = 200;
            // The delegate fields become usable only once start-up has reached these lines;
            // callers elsewhere invoke them through the mothed fields.
            mothedMultiPageExportExcel = new HandlerMultiPageExportExcel(MultiPageExportExcel);
            mothedNPOIExportDataGrid = new HandlerNPOIExportDataGrid(NPOIExportDataGrid);
            mothedRefresh = new HandlerRefresh(refreshComboBoxSource);
            mothedCloseRequestBar = new HandlerCloseRequestBar(closeRequestBar);
            mothedOffLineOper = new HandlerOffLineOper(offLineOper);
            // A class handler runs for the Loaded event of every DatePicker that loads from now
            // on, so DatePicker_Loaded replaces each one's watermark text without any page doing
            // it itself.
            EventManager.RegisterClassHandler(typeof(DatePicker), FrameworkElement.LoadedEvent, new RoutedEventHandler(DatePicker_Loaded));
            // Both methods fill static collections with Add. App_Startup runs once, but another
            // call to fillDicRelationPages would throw on keys already present, and
            // setInputModelList would append its names a second time.
            fillDicRelationPages();
            setInputModelList();
            app = this;
        }

        /// <summary>
        /// Logs only the exception message, without the stack trace, and sets Handled so the
        /// dispatcher keeps running and the application stays open.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            writeErrLog("Dispatcher:" + e.Exception.Message);
            e.Handled = true;
        }

        /// <summary>
        /// The runtime offers no way to cancel this event, so the handler only records the message
        /// with a Thread: prefix after casting ExceptionObject to Exception.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            writeErrLog("Thread:" + ex.Message);
        }
        #endregion

        #region 全局公用
        /// <summary>
        /// PInvoke函数用于内存回收
        /// </summary>
        /// <param name="process"></param>
        /// <param name="minSize"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);
        /// <summary>
        /// 强制释放内存
        /// </summary>
        public static void ClearMemory()
        {
            //内存回收
            GC.Collect();
            // Waiting for the finalizer queue lets objects freed by the collection release their
            // resources before the working set is trimmed.
            GC.WaitForPendingFinalizers();

            //设置内存的工作集
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both sizes asks Windows to remove as many pages as possible from
                // this process's working set. Pages come back on their next access, so this lowers
                // the resident memory figure rather than releasing managed memory.
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
        #endregion

        #region 判断页面是否加入字典，供前进后退使用
        /// <summary>
        /// Holds the page path computed by the most recent addSourceToDic call. setVisibleState and
        /// setRoleMenuButton find the menu row by it, so both act on whichever page called
        /// addSourceToDic last.
        /// </summary>
        private static string URL = "";
        /// <summary>
        /// 
        /// </summary>
        /// <param name="pageSource"></param>
        /// <param name="inTabControl"></param>
        /// <returns></returns>
        public static bool addSourceToDic(Page pageSource, bool inTabControl=false)
        {
            // Returned as true only when this page path was not yet in dicUriSource and has just
            // been added.
            bool flag = false;
            string strNameSpace = "midaVo.";
            // tcpClient must already be set. While the large-data window is visible, a longer
            // namespace prefix is stripped from the type name below.
            if (tcpClient.mainWinLarge != null)
            {
                if (tcpClient.mainWinLarge.IsVisible)
                {
                    strNameSpace = "midaVo.LargeDataAnalysis.";
                }
            }
            // The key is the type's full name without the namespace prefix, with dots turned into
            // slashes: midaVo.Pages.X.PageA becomes Pages/X/PageA.xaml. While
            // tcpClient.mainWinLarge is visible, the page type must sit under
            // midaVo.LargeDataAnalysis.
            string url = pageSource.GetType().FullName.Substring(strNameSpace.Length).Replace(".", "/") + ".xaml";

            URL = url;
            // Filtering by key yields a dictionary with zero or one entry, so this test amounts to
            // checking whether url is already a key.
            Dictionary<string, object> dic = App.dicUriSource
                            .Where(c => c.Key == url)
                            .ToDictionary(k => k.Key, v => v.Value);
            if (dic.Count == 0)//默认全局变量不存在，没有什么页面，但以防万一加了容错处理
            {
                flag = true;
                // Only the first instance of a page type is stored. A later instance of the same
                // type is not saved here, but it still becomes the message receiver below.
                App.dicUriSource.Add(url, pageSource);
            }
            // Outside a tab, the page itself receives messages. Inside one, reflection reads the
            // private instance field objCurrentMsgRecv declared on the page's own class; GetField
            // with these flags does not return private fields of base classes. When that field is
            // absent, objMsgRecv keeps its earlier value.
            if (!inTabControl)
            {
                App.objMsgRecv = pageSource;
            }
            else
            {
                FieldInfo fieldInfo = pageSource.GetType().GetField("objCurrentMsgRecv", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    App.objMsgRecv = fieldInfo.GetValue(pageSource) as object;
                    
                }

            }
            // Runs after URL has been set above, because setVisibleState looks the page up by it.
            setVisibleState(pageSource);
            return flag;
        }
        #endregion

        #region 根据权限生成管理员

        /// <summary>
        /// Collects every Button reachable through SetNotEditable into btnAry. It then shows a
        /// button only if a row of this menu in dt_UserRoleMenuButton carries its Name with mark
        /// True, and collapses all others, including unnamed buttons and those absent from the
        /// table. URL must name a page with a row in dt_Menu, since rows[0] is read without a
        /// check, and the Page or Window content must be a Grid. Unlike setVisibleState, rows are
        /// not narrowed by role name.
        /// </summary>
        public static void setRoleMenuButton(object ctrl)
        {

            if (dt_UserRoleMenuButton != null)
            {
                // btnAry is shared, so it is emptied before each collection to keep out buttons
                // from earlier pages.
                btnAry.Clear();
                DataRow[] rows = dt_Menu.Select("windowName='" + URL + "'");
                string mId = rows[0]["id"].ToString();
                var lstBtn = dt_UserRoleMenuButton.AsEnumerable().Where(c => c.Field<string>("mId") == mId).ToList<DataRow>();
                if (ctrl is Page)
                {
                    SetNotEditable(((ctrl as Page).Content as Grid).Children);
                }
                else
                {
                    SetNotEditable(((ctrl as Window).Content as Grid).Children);
                }
                for (int i = 0; i < btnAry.Count; i++)
                {
                    // The Where over btnAry keeps only btnAry[i] or buttons with the same name, so
                    // the test amounts to asking whether this button's Name is among the btnName
                    // values with mark True. For rows btnAdd True and btnDel False, btnAdd becomes
                    // Visible and btnDel Collapsed.
                    var btnTemp = btnAry.Where(c => c.Name != "" && c.Name == btnAry[i].Name && lstBtn.Where(d => d.Field<string>("mark") == "True").Select(d => d.Field<string>("btnName")).Contains(c.Name)).ToList<Button>();
                    if (btnTemp.Count != 0)
                    {
                        btnAry[i].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        btnAry[i].Visibility = Visibility.Collapsed;
                    }
                }
                
               
            }
        }
        #endregion

        #region 权限按钮容错判定
        /// <summary>
        /// Unlike setRoleMenuButton, this touches only buttons named in the permission rows of the
        /// current menu and leaves all other buttons as they are. It returns early when
        /// dt_UserRoleMenuButton is null or URL has no row in dt_Menu.
        /// </summary>
        public static void setVisibleState(object objSource)
        {

            if (dt_UserRoleMenuButton != null)
            {
                List<Button> lstButton = new List<Button>();
                List<Button> picketButton = new List<Button>();
                DataRow[] rows = dt_Menu.Select("windowName='" + URL + "'");
                if (rows.Length == 0)
                {
                    return;
                }
                string mId = rows[0]["id"].ToString();
                var lstBtn = dt_UserRoleMenuButton.AsEnumerable().Where(c => c.Field<string>("mId") == mId).ToList<DataRow>();
                // For non-admin users, only rows whose roleName occurs as a substring of the first
                // dt_PigFarm row's roleName are kept; if that text is R1,R2, rows with R1 or R2
                // pass. dt_PigFarm needs at least one row and a roleName column here.
                if (!isAdmin)
                {
                    lstBtn = dt_UserRoleMenuButton.AsEnumerable().Where(c => c.Field<string>("mId") == mId && dt_PigFarm.AsEnumerable().Select(d => d.Field<string>("roleName")).ToList<string>()[0].IndexOf(c.Field<string>("roleName")) != -1).ToList<DataRow>();
                }

                for (int i = 0; i < lstBtn.Count; i++)
                {
                    Button btn = null;
                    if (objSource is Page)
                    {
                        // FindName searches the name scope of the page or window. A btnName with
                        // no matching element, or one naming something other than a Button, is
                        // skipped.
                        btn = (objSource as Page).FindName(lstBtn[i]["btnName"].ToString()) as Button;
                    }
                    else
                    {
                        btn = (objSource as Window).FindName(lstBtn[i]["btnName"].ToString()) as Button;
                    }
                    if (btn == null)
                    {
                        continue;
                    }
                    // A name can appear in several rows, for example once per role, so the same
                    // Button can be added more than once.
                    lstButton.Add(btn);
                }


                for (int i = 0; i < lstButton.Count; i++)
                {
                    // Visible when any remaining row for this name has mark True; if the only rows
                    // for it have mark False, the button collapses.
                    var btnTemp = lstButton.Where(c => c.Name != "" && c.Name == lstButton[i].Name && lstBtn.Where(d => d.Field<string>("mark") == "True").Select(d => d.Field<string>("btnName")).Contains(c.Name)).ToList<Button>();
                    if (btnTemp.Count != 0)
                    {
                        lstButton[i].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        lstButton[i].Visibility = Visibility.Collapsed;
                    }
                    // picketButton already holds the current button, so the inner loop always
                    // reaches it. An entry with the same name that is Visible, this one included,
                    // keeps the button Visible.
                    picketButton.Add(lstButton[i]);
                    for (int k = 0; k < picketButton.Count; k++)
                    {  //判断所有按钮中是否有与当前GET到的名字相同的按钮存在，相同按钮名称的可见性都将设置相同
                        if (picketButton[k].Name == lstButton[i].Name && picketButton[k].Visibility == Visibility.Visible)
                        {
                            lstButton[i].Visibility = Visibility.Visible;
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region 判断是否拥有菜单的右键权限

        /// <summary>
        /// This one-argument overload returns true for every page. The per-item check is done by
        /// the overload that takes a ContextMenu and by getContextMenuPower.
        /// </summary>
        public static bool contextMenuPower(Page pageSource)
        {
            return true;
        }
        #endregion

        #region 右键菜单权限
        public static void contextMenuPower(Page pageSource, ContextMenu cm)
        {
            if (dt_UserRoleMenuButton == null)
            {
                return;
            }

            // The page type must be in the midaVo namespace and have a row in dt_Menu, or the
            // lookup below throws.
            string pageName = pageSource.GetType().FullName.Substring("midaVo.".Length).Replace(".", "/") + ".xaml";
            DataRow[] rows = dt_Menu.Select("windowName='" + pageName + "'");
            string mId = rows[0]["id"].ToString();
            // Here rows are narrowed by farmCode, not by roleName: a row passes when its farmCode
            // occurs inside the farmCode of the first dt_PigFarm row, which must exist.
            var lstCtrl = dt_UserRoleMenuButton.AsEnumerable().Where(c => c.Field<string>("mId") == mId && dt_PigFarm.AsEnumerable().Select(d => d.Field<string>("farmCode")).ToList<string>()[0].IndexOf(c.Field<string>("farmCode")) != -1).ToList<DataRow>();//找出权限表中每个按钮权限存在与当前页面相同的列
            // Every entry in cm.Items needs to be a MenuItem whose Header text is the btnName
            // stored in the permission rows.
            for (int i = 0; i < cm.Items.Count; i++)
            {
                var mi = cm.Items[i] as MenuItem;
                var lstMenuItem = lstCtrl.Where(c => c.Field<string>("mark") == "True" && c.Field<string>("btnName") == mi.Header.ToString());//找出该页面有权限的按钮
                if (lstMenuItem.Count() == 0)//如果没有，该菜单项不可用
                {
                    // Items are only ever disabled here, never re-enabled, so calling this again
                    // after the rows change does not restore an item.
                    mi.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Same lookup as contextMenuPower, for a single item. It returns true when no permission
        /// table is loaded or when a mark True row of this menu and farm names the item's Header,
        /// and false otherwise. The page needs a dt_Menu row, since rows[0] is read without a
        /// check.
        /// </summary>
        public static bool getContextMenuPower(Page pageSource,MenuItem mi)
        {
            if (dt_UserRoleMenuButton == null)
            {
                return true;
            }
            string pageName = pageSource.GetType().FullName.Substring("midaVo.".Length).Replace(".", "/") + ".xaml";
            DataRow[] rows = dt_Menu.Select("windowName='" + pageName + "'");
            string mId = rows[0]["id"].ToString();
            var lstCtrl = dt_UserRoleMenuButton.AsEnumerable().Where(c => c.Field<string>("mId") == mId && dt_PigFarm.AsEnumerable().Select(d => d.Field<string>("farmCode")).ToList<string>()[0].IndexOf(c.Field<string>("farmCode")) != -1).ToList<DataRow>();//找出权限表中每个按钮权限存在与当前页面相同的列
            var lstMenuItem = lstCtrl.Where(c => c.Field<string>("mark") == "True" && c.Field<string>("btnName") == mi.Header.ToString());
            if (lstMenuItem.Count() == 0)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region 弹出页面错误消息、公共方法
        public static void PageMessageBox(string msg,string title="")
        {
            // BeginInvoke queues m_dDataStateAtPage with msg and title on the main window's thread
            // and returns at once. This can therefore be called from a worker thread, and the
            // message appears later; mainWin must already be set.
            mainWin.Dispatcher.BeginInvoke(mainWin.m_dDataStateAtPage, new object[] { msg,title});
        }
        #endregion

        #region 获取当前用户所有猪场(已经登录猪场)的Code-Name
        public static DataTable getCurrentUserAllPigFarmCodeName()
        {
            // ToTable with distinct set to true keeps one row per farmCode and farmName pair: rows
            // F1-A, F1-A and F2-B give two rows.
            DataTable t = dt_CurrentUserAllPigFarm.AsDataView().ToTable(true, "farmCode", "farmName");
            return t;
        }

        #endregion

        #region 功能输入页面
        /// <summary>
        /// 功能输入页面列表
        /// </summary>
        public static List<string> inputModelList = new List<string>();

        /// <summary>
        /// Appends fixed entries of the form module_function. A List allows duplicates, so a second
        /// call would list each name twice; App_Startup calls it once.
        /// </summary>
        public void setInputModelList()
        {
            #region 猪场设置
            inputModelList.Add("猪场设置_栏舍管理");
            inputModelList.Add("猪场设置_员工管理");
            inputModelList.Add("猪场设置_部门管理");
            inputModelList.Add("猪场设置_字典设置");

            #endregion

            #region 公猪管理管理
            inputModelList.Add("公猪管理_公猪档案");
            inputModelList.Add("公猪管理_采精记录");
            inputModelList.Add("公猪管理_公猪死淘");
            inputModelList.Add("公猪管理_公猪调拨");
            inputModelList.Add("公猪管理_后备转公猪");
            inputModelList.Add("公猪管理_外购精液");
            inputModelList.Add("公猪管理_公猪转舍");

            #endregion

            #region 母猪管理
            inputModelList.Add("母猪管理_母猪档案");
            inputModelList.Add("母猪管理_配种记录");
            inputModelList.Add("母猪管理_产仔记录");
            inputModelList.Add("母猪管理_妊检记录");
            inputModelList.Add("母猪管理_断奶记录");
            inputModelList.Add("母猪管理_母猪转舍");
            inputModelList.Add("母猪管理_后备转母猪");
            inputModelList.Add("母猪管理_母猪死淘");
            inputModelList.Add("母猪管理_母猪调拨");
            inputModelList.Add("母猪管理_背膘检测");
            inputModelList.Add("母猪管理_后备发情");
            inputModelList.Add("母猪管理_孕检记录");

            #endregion

            #region 商品猪管理
            inputModelList.Add("商品猪管理_批次档案");
            inputModelList.Add("商品猪管理_猪只引进");
            inputModelList.Add("商品猪管理_商品猪转舍");
            inputModelList.Add("商品猪管理_商品猪死亡");
            inputModelList.Add("商品猪管理_商品猪销售");
            inputModelList.Add("商品猪管理_商品猪盘点");
            #endregion

            #region 物料管理
            inputModelList.Add("物料管理_供应商管理");
            inputModelList.Add("物料管理_物料设置");
            inputModelList.Add("物料管理_物料入库");
            inputModelList.Add("物料管理_生产配料");
            inputModelList.Add("物料管理_物料消耗");
            inputModelList.Add("物料管理_物料盘点");
            #endregion

            #region 免疫保健
            inputModelList.Add("免疫保健_免保程序");
            inputModelList.Add("免疫保健_商品猪免疫");
            inputModelList.Add("免疫保健_种猪免疫");
            inputModelList.Add("免疫保健_免疫记录");
            inputModelList.Add("免疫保健_后备免疫");
            #endregion

            #region 成本核算
            inputModelList.Add("成本核算_费用录入");
            #endregion



        }

        #endregion

        /// <summary>
        /// Filled by SetNotEditable and SetTabControl and read by setRoleMenuButton. Being static,
        /// it is shared by every page and window.
        /// </summary>
        private static List<Button> btnAry=new List<Button>();

        #region 建立页面字典关系
        //功能名称,页面集合
        public static Dictionary<string, List<string>> dicRelationPages = new Dictionary<string, List<string>>();

        /// <summary>
        /// Maps each analysis group label to the page paths grouped under it. The paths use the
        /// same folder/Name.xaml form as the keys addSourceToDic builds.
        /// </summary>
        private void fillDicRelationPages()
        {
            #region 字典中的value集合
            #region 猪场端
            string bulkText = "配种";
            string unmatchText = "失配";
            string farrowText = "产仔";
            string ablactationText = "断奶";
            string dieoutText = "死淘";
            string pigletText = "仔猪";
            string backdartText = "背膘";
            string totalSotckPricePriceBalance = "物料进销存";
            string non_Days = "非生产天数";
            List<string> lstBulk = new List<string>();
            List<string> lstUnmatch = new List<string>();//失配
            List<string> lstFarrow = new List<string>();
            List<string> lstAblactation = new List<string>();
            List<string> lstDieout = new List<string>();
            List<string> lstPiglet = new List<string>();
            List<string> lstBackdart = new List<string>();
            List<string> lstTotalSotckPricePriceBalance = new List<string>();
            List<string> lstNon_Days = new List<string>();

            #region 配种
            lstBulk.Add("Pages/PagesClient/DataAnalysis/Mating/PageMatingParturitionRate.xaml");//配种统计_配种分娩率统计图
            lstBulk.Add("Pages/PagesClient/DataAnalysis/Mating/PageMatingParturitionTrapezoid.xaml");//配种统计_配种分娩率统计图梯形
            lstBulk.Add("Pages/PagesClient/DataAnalysis/Mating/PageAblactationMatingTrapezoid.xaml");//配种统计_断奶配种率统计图梯形
            lstBulk.Add("Pages/PagesClient/DataAnalysis/Mating/PageParturitionRateByCondition.xaml");//配种统计_按条件查询各年的分娩率分析
            lstBulk.Add("Pages/PagesClient/DataAnalysis/Mating/PageMatingSituation.xaml");//配种统计_配种情况统计
            #endregion

            #region 失配
            lstUnmatch.Add("Pages/PagesClient/DataAnalysis/UnMatch/PagePregnancyTest.xaml");//空返率分析_妊检结果分析
            lstUnmatch.Add("Pages/PagesClient/DataAnalysis/UnMatch/PageUnMatchByCheckMonthOfQueryDate.xaml");//空返率分析_按查询日期查询的妊检失败分析
            lstUnmatch.Add("Pages/PagesClient/DataAnalysis/UnMatch/PageUnMatchByMatingMonthOfQueryDate.xaml");//空返率分析_按查询日期查询的配种失败分析
            lstUnmatch.Add("Pages/PagesClient/DataAnalysis/UnMatch/PageMatingToUnmatchOfQueryDate.xaml");//空返率分析_配种妊检失败情况
            lstUnmatch.Add("Pages/PagesClient/DataAnalysis/UnMatch/PageUnMatchByAbnormalType.xaml");//空返率分析_配种异常原因分析
            lstUnmatch.Add("Pages/PagesClient/DataAnalysis/UnMatch/PageUnMatchByCondition.xaml");//空返率分析_按条件查应重检母猪
            #endregion

            #region 产仔
            lstFarrow.Add("Pages/PagesClient/DataAnalysis/Farrowing/PageFarrowingBasicSituationByYear.xaml");//分娩情况_各年情况统计
            lstFarrow.Add("Pages/PagesClient/DataAnalysis/Farrowing/PageFarrowingSituationByCondition.xaml");//分娩情况_按条件查询各条件的分娩率分析
            lstFarrow.Add("Pages/PagesClient/DataAnalysis/Farrowing/PageFarrowingQualityOfQueryDate.xaml");//分娩质量_按查询日期分娩平均数统计
            lstFarrow.Add("Pages/PagesClient/DataAnalysis/Farrowing/PageFarrowingQualityByCondition.xaml");//分娩质量_按条件查询母猪分娩分析、
            lstFarrow.Add("Pages/PagesClient/DataAnalysis/Farrowing/PageEffectToMatingAndFarrowingByCondition.xaml");//分娩质量_按条件查询影响窝产仔数的因素
            #endregion

            #region 断奶
            lstAblactation.Add("Pages/PagesClient/DataAnalysis/Ablactation/PageAblactationSituationByYear.xaml");//断奶情况_各年断奶情况
            lstAblactation.Add("Pages/PagesClient/DataAnalysis/Ablactation/PageAblactationSituationByRoomNumber.xaml");//断奶情况_按条件查询各条件的断奶率分析
            lstAblactation.Add("Pages/PagesClient/DataAnalysis/Ablactation/PageAblactationToMatingBylactationDays.xaml");//断奶情况_按条件查询断奶与再配关系
            #endregion
            #region 死淘
            lstDieout.Add("Pages/PagesClient/DataAnalysis/Dieout/PageDieoutSituationByYear.xaml");//母猪死淘分析_各年死淘情况
            lstDieout.Add("Pages/PagesClient/DataAnalysis/Dieout/PageDieoutSituationByPigStatus.xaml");//母猪死淘分析_按条件查询死淘淘汰情况
            lstDieout.Add("Pages/PagesClient/DataAnalysis/Dieout/PageDieoutSituationOfLossDays.xaml");//母猪死淘分析_损失天数统计分析
            lstDieout.Add("Pages/PagesClient/DataAnalysis/Dieout/PageDieoutByCondition.xaml");//母猪损失天数影响因素分析
            lstDieout.Add("Pages/PagesClient/DataAnalysis/Dieout/PageDieoutCause.xaml");//母猪死淘 病理分析
            lstDieout.Add("Pages/PagesClient/DataAnalysis/Dieout/PageDieoutCauseByParity.xaml");//母猪淘汰 病理分析根据胎次筛选测试图
            lstDieout.Add("Pages/PagesClient/DataAnalysis/Dieout/PageDieoutCauseByParity2And3.xaml");//母猪淘汰 病理分析根据胎次筛选测试图
            #endregion

            #region 仔猪
            lstPiglet.Add("Pages/PagesClient/DataAnalysis/Piglet/PagePigletLiveRate.xaml");
            lstPiglet.Add("Pages/PagesClient/DataAnalysis/Piglet/PagePigletDieoutDistribution.xaml");
            lstPiglet.Add("Pages/PagesClient/DataAnalysis/Piglet/PagePigletDieoutCause.xaml");
            #endregion

            #region 背膘
            lstBackdart.Add("Pages/PagesClient/DataAnalysis/Backdart/PageBackdartFmq.xaml");
            lstBackdart.Add("Pages/PagesClient/DataAnalysis/Backdart/PageBackdartDnsh.xaml");
            lstBackdart.Add("Pages/PagesClient/DataAnalysis/Backdart/PageBackdartPzsh.xaml");
            lstBackdart.Add("Pages/PagesClient/DataAnalysis/Backdart/PageBackdartTbbq.xaml");
            lstBackdart.Add("Pages/PagesClient/DataAnalysis/Backdart/PageBackdartLoss.xaml");
            #endregion

            #region 物料进销存信息
            lstTotalSotckPricePriceBalance.Add("Pages/PagesClient/ReportCenter/MaterielStock/PageTotalStockByAmount.xaml");
            lstTotalSotckPricePriceBalance.Add("Pages/PagesClient/ReportCenter/MaterielStock/PageTotalStockByAmountByYear.xaml");
            lstTotalSotckPricePriceBalance.Add("Pages/PagesClient/ReportCenter/MaterielStock/PageTotalStockByWeightYuanliaoByYear.xaml");
            lstTotalSotckPricePriceBalance.Add("Pages/PagesClient/ReportCenter/MaterielStock/PageConsumeMaterielOfSiliaoByYear.xaml");
            lstTotalSotckPricePriceBalance.Add("Pages/PagesClient/ReportCenter/MaterielStock/PageTotalStockByAmountYimiaoByYear.xaml");
            lstTotalSotckPricePriceBalance.Add("Pages/PagesClient/ReportCenter/MaterielStock/PageConsumeMaterielYimiaoByYear.xaml");
            #endregion

            #region 非生产天数分析
            lstNon_Days.Add("Pages/PagesClient/DataAnalysis/Nodays/PageNodays.xaml");
            lstNon_Days.Add("Pages/PagesClient/DataAnalysis/Nodays/PageNodaysByYear.xaml");
            #endregion
            #endregion
            #endregion

            // Dictionary.Add throws on an existing key, so every label must be distinct, and this
            // method can run only once unless dicRelationPages is cleared.
            dicRelationPages.Add(bulkText, lstBulk);
            dicRelationPages.Add(unmatchText, lstUnmatch);
            dicRelationPages.Add(farrowText, lstFarrow);
            dicRelationPages.Add(ablactationText, lstAblactation);
            dicRelationPages.Add(dieoutText, lstDieout);
            dicRelationPages.Add(pigletText, lstPiglet);
            dicRelationPages.Add(backdartText, lstBackdart);
            dicRelationPages.Add(totalSotckPricePriceBalance, lstTotalSotckPricePriceBalance);
            dicRelationPages.Add(non_Days, lstNon_Days);

        }

        #endregion

        #region 写入错误日志
        /// <summary>
        /// Appends a timestamp line, the message and an empty line to err.txt in the current
        /// directory, creating the file if needed. Any failure to open or write is swallowed, so
        /// logging cannot throw to the caller.
        /// </summary>
        public void writeErrLog(string Message)
        {
            try
            {
                FileStream fs = new FileStream("err.txt", FileMode.Append);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n" + Message + "\r\n");
                // Closing the StreamWriter also closes the FileStream beneath it; the later calls
                // on fs do nothing further.
                sw.Close();
                sw.Dispose();
                fs.Close();
                fs.Dispose();
            }
            catch (Exception)
            {

            }
        }
        #endregion

        //字符串
        private static StringBuilder temp = null;
        /// <summary>
        /// Section and key of the last ReadValue call. Together with temp, they let a repeated
        /// request for the same pair return the stored text without reading the file again.
        /// </summary>
        private static string strSection = "";
        private static string strKey = "";

        #region 脱机操作
        /// <summary>
        /// 脱机操作
        /// </summary>
        private void offLineOper()
        {

            //清理掉缓存数据
            dt_PigFarm = null;

            // Wrapped in try so that an absent or already closed selection window does not stop
            // the rest of the sequence.
            try
            {
                tcpClient.mWinSelect.Close();
                tcpClient.mWinSelect = null;
            }
            catch (Exception)
            {
                
            }


            // Set to false before Close, so any close handling that reads isExitProgram sees false
            // while this window is closing.
            tcpClient.mWinClnt.isExitProgram = false;
            tcpClient.mWinClnt.Close();
            objMsgRecv = null;
            dicUriSource.Clear();

            dicCurRoomNumberPigData.Clear();

            tcpClient.loginClnt.Show();
        }

        #endregion

        #region 服务端源数据检验重复
        /// <summary>
        /// 服务端源数据检验重复
        /// </summary>
        /// <param name="sendSource"></param>
        /// <param name="sendTarget"></param>
        /// <param name="aryListCondition"></param>
        public static void checkRepeatData(string sendSource, string sendTarget, ArrayList aryListCondition)
        {
            // Serializes a CheckRepeat SendRequest message carrying aryListCondition and sends it
            // over tcpClient; no reply is read here. A send failure is shown in a message box
            // instead of being thrown.
            ClassMsg msgOpenUpload = new ClassMsg();
            msgOpenUpload.cmd = msgCommand.CheckRepeat;
            msgOpenUpload.mtype = msgType.SendRequest;
            msgOpenUpload.source = sendSource;
            msgOpenUpload.target = sendTarget;
            msgOpenUpload.aryList=aryListCondition;
            byte[] bytMsg = DataModule.Method.Method.GetBinaryFormatData(msgOpenUpload);
            try
            {
                tcpClient.Send(bytMsg, true);
                
            }
            catch (Exception e)
            {
                
                MessageBox.Show(e.Message);
            }
            
        }
        #endregion

        /// <summary>
        /// 清除缓存数据
        /// </summary>
        public static void clearCacheData()
        {
            // Drops only per-farm data; dt_Menu, dt_UserRoleMenuButton and the other dictionary
            // tables stay loaded.
            dt_PigFarm = null;
            dt_t_codeValue = null;
            dt_t_yard = null;
            dt_t_employee = null;
            dt_t_department = null;
            dt_t_batchHistory = null;
            dt_t_farrowing_last = null;
            dt_t_mating_last = null;
            dt_t_supplier = null;
            dt_t_materiel = null;
            dt_t_feedMateriel = null;
            dt_find_warningRemind = null;
        }


        #region 栏舍模块角色权限控制菜单
        public static void controlRole()
        {
        }

        ///<summary>
        ///判断两个整型数据数组是否相等
        ///</summary>
        ///<param name="arr1"></param>
        ///<param name="arr2"></param>
        ///<returns></returns>
        public static bool compareArr(int[] arr1, int[] arr2)
        {
            // Join pairs equal values, and the result is true when the lengths match and the
            // number of pairs equals that length. Order is ignored: {1,2} and {2,1} give 2 pairs,
            // so true. With repeated values each matching pair counts, so {1,1} and {1,2} also
            // give 2 pairs and return true.
            var r = arr1.Join(arr2, a => a, b => b, (a, b) => a);
            bool flag = arr1.Length == arr2.Length && r.Count() == arr1.Length;
            return flag;
        }
        #endregion

        #region 填充全局变量
        ///<summary>
        ///增加全局变量(数组)
        ///</summary>
        ///<param name="dt"></param>
        public static void addDicRole(DataTable dt)
        {
            // Key i is the row position, so rows with valueName X and Y become 0→X and 1→Y.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dicRole.Add(i, dt.Rows[i]["valueName"].ToString());
            }
        }
        #endregion


        #region 获取配置文件Config.ini

        /// <summary>
        /// 读取INI配置文件中的内容
        /// </summary>
        /// <param name="Section">标识</param>
        /// <param name="Key">KEY：XXX=111</param>
        /// <returns></returns>
        public static string ReadValue(string Section, string Key)
        {
            // Rereads the file only when Section or Key differs from the previous call; otherwise
            // the text left in temp by that call is returned. A key that is not present comes back
            // as the default text 读取错误. Values longer than 254 characters are cut, since the
            // buffer holds 255 including the terminator.
            if (strSection != Section || strKey != Key)
            {
                strSection = Section;

                strKey = Key;

                temp = new StringBuilder(255);

                int i = App.GetPrivateProfileString(Section, Key, "读取错误", temp, 255, strConfigFile);

            }
            return temp.ToString();

        }

        /// <summary>
        /// 读取INI全部配置文件中的内容
        /// </summary>
        /// <param name="Section">标识</param>
        /// <returns></returns>
        public string ReadAllKeyValue(string Section)
        {
            // Returns the section as key=value; pairs, for example a=1;b=2;. It returns an empty
            // string if the section has no keys or if any key reads back the default text.
            ArrayList aryList = ReadALLKeys(Section);
            string keyValue = "";

            foreach (string key in aryList)
            {
                string strVal = ReadValue(Section, key);
                if (strVal == "读取错误")
                {
                    aryList.Clear();
                    aryList = null;
                    keyValue = "";
                    return keyValue;
                }
                keyValue += key + "=" + strVal + ";";

            }

            return keyValue;

        }

        /// <summary>
        /// With a null key, GetPrivateProfileString fills the buffer with all key names of the
        /// section, each ending in a zero byte, and returns the number of bytes written without the
        /// final zero. For keys a and b the buffer starts with a, 0, b, 0 and the count is 4, so
        /// the loop emits a and b.
        /// </summary>
        public ArrayList ReadALLKeys(string Section)
        {
            ArrayList myList = new ArrayList();
            byte[] innerStr = new byte[65536];//声明字节数组，存放Ini中读出来的数据

            // Without an explicit CharSet the ANSI entry point is used, so the names arrive as
            // ANSI bytes and are decoded with Encoding.Default. A section larger than the
            // 65536-byte buffer is truncated.
            UInt32 i = GetPrivateProfileString(Section, null, null, innerStr, (uint)innerStr.Length, strConfigFile);//从Ini文件内容中获取数据

            int p = 0;
            for (int j = 0; j < i; j++)
            {
                if (innerStr[j] == 0)//等于0的话说明读取到了一个键名的末尾
                {
                    myList.Add(Encoding.Default.GetString(innerStr, p, j - p));//记录数据
                    p = j + 1;
                }
            }
            return myList;

        }

        /// <summary>
        /// 在配置文件中读取数据
        /// </summary>
        /// <param name="section">INI标识</param>
        /// <param name="key">INI对应Key</param>
        /// <param name="def"></param>
        /// <param name="retVal"></param>
        /// <param name="size"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// 在配置文件中读取数据
        /// </summary>
        /// <param name="lpAppName">INI标识</param>
        /// <param name="lpKeyName">INI对应Key</param>
        /// <param name="lpDefault"></param>
        /// <param name="lpReturnedString"></param>
        /// <param name="nSize"></param>
        /// <param name="lpFileName"></param>
        /// <returns></returns>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, byte[] lpReturnedString, uint nSize, string lpFileName);



        #endregion

        #region 列宽与日期控件
        /// <summary>
        /// Sets Handled for a leftward drag of a column header gripper while its parent Grid is
        /// under 50 wide, so a column cannot be dragged narrower past that point. Wider headers and
        /// rightward drags pass through. The Thumb's parent must be a Grid.
        /// </summary>
        private void PART_HeaderGripper_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = (Thumb)sender;
            Grid grid = thumb.Parent as Grid;
            if (e.HorizontalChange < 0 && grid.ActualWidth < 50)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Replaces the watermark text of a DatePicker's inner text box. It returns quietly when
        /// the sender is not a DatePicker, when the template has produced no DatePickerTextBox, or
        /// when the template has no PART_Watermark ContentControl.
        /// </summary>
        private void DatePicker_Loaded(object sender, RoutedEventArgs e)
        {
            DatePicker datePicker = sender as DatePicker;
            if (datePicker == null)
            {
                return;
            }
            DatePickerTextBox textBox = GetChildOfType<DatePickerTextBox>(datePicker);
            if (textBox == null)
            {
                return;
            }
            ContentControl watermark = textBox.Template.FindName("PART_Watermark", textBox) as ContentControl;
            if (watermark == null)
            {
                return;
            }
            watermark.Content = "选择日期";
        }

        /// <summary>
        /// Depth-first search of the visual tree: each child is tested, then its own subtree is
        /// searched before the next sibling, so the first match in that order is returned, or null
        /// if there is none. Calls made before a control's template is applied find nothing.
        /// </summary>
        public static T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                T result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        #endregion

        #region 设置DataGrid的显示状态
        /// <summary>
        /// When the first dt_PigFarm row's roles have no btnFind row with mark True for menu mId,
        /// every DataGridTextColumn whose binding path is listed for its grid gets MaxWidth 0,
        /// which hides it. MultiPageExportExcel also skips MaxWidth 0 columns. Without a roleName
        /// column nothing changes, and this method never shows columns again.
        /// </summary>
        public static void setColumnDisplayStatus(Dictionary<DataGrid, List<string>> dicDisplayStatus, string mId)
        {
            if (dt_PigFarm.Columns.IndexOf("roleName") == -1)
            {
                return;
            }
            string roleName = dt_PigFarm.Rows[0]["roleName"].ToString();
            var lstFindAllowCol = dt_UserRoleMenuButton.AsEnumerable().Where(c => c.Field<string>("mId") == mId && c.Field<string>("btnName") == "btnFind" && c.Field<string>("mark") == "True" && roleName.IndexOf(c.Field<string>("roleName")) != -1 );//找出菜单的查询按钮权限
            if (lstFindAllowCol.Count() == 0)//如果没有查询操作权限,未得到查询按钮的权限，
            {
                for (int i = 0; i < dicDisplayStatus.Count; i++)
                {
                    for (int j = 0; j < dicDisplayStatus.ElementAt(i).Key.Columns.Count; j++)
                    {
                        var column = dicDisplayStatus.ElementAt(i).Key.Columns[j] as DataGridTextColumn;
                        if (column != null)
                        {
                            var bind = column.Binding as Binding;
                            // Text columns here need a Binding with a path, since bind is used
                            // without a check.
                            string field = bind.Path.Path;
                            if (dicDisplayStatus.ElementAt(i).Value.IndexOf(field) != -1)
                            {
                                dicDisplayStatus.ElementAt(i).Key.Columns[j].MaxWidth = 0;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region 获取当前行索引
        /// <summary>
        /// Prefers CurrentItem, then the item of the first selected cell, and returns -1 when there
        /// is neither. IndexOf also yields -1 for an item that is not in Items.
        /// </summary>
        public static int getDataGridCurItemIndex(DataGrid datagrid)
        {
            if (datagrid.CurrentItem != null)
            {
                return datagrid.Items.IndexOf(datagrid.CurrentItem);
            }
            else if (datagrid.SelectedCells.Count > 0)
            {
                return datagrid.Items.IndexOf(datagrid.SelectedCells[0].Item);
            }
            return -1;
        }
        #endregion

        #region 刷新Datagrid中的ComboxBox字典
        public static void refreshComboBoxSource(MethodInfo method)
        {
            // method must be a parameterless instance method of objMsgRecv's type. It runs on
            // whichever page addSourceToDic last made the receiver.
            method.Invoke(objMsgRecv, null);
        }
        #endregion

        #region 公共请求委托
        public static void closeRequestBar(MethodInfo method)
        {
            // method must take a bool and a string; it is invoked on objMsgRecv with false and an
            // empty text.
            method.Invoke(objMsgRecv, new object[] { false, "" });
        }
        #endregion

        #region 按查询行，本地重复校验
        /// <summary>
        /// Checks one edited column for repeated values inside the grid. It copies the source
        /// table, writes the edited text into the copy, finds every row whose value in that field
        /// equals another row's, and marks those cells through the page's actionDicCellErr. Their
        /// row indices are stored as one-entry dictionaries {field: row} in
        /// lstLocalRepeatDicFieldRowIndex, replacing earlier entries for the same field. Returns
        /// false on any repeat or on an exception, which is logged, and true otherwise.
        /// </summary>
        public static bool localRepeatCheck(DataGridCell dgc,DataTable dtDataGridSource,midaVo.CustomControl.CustomDataGrid dataGrid, Page pageSource,
            ref Dictionary<object, string> dicCellErr,ref List<Dictionary<string,int>> lstLocalRepeatDicFieldRowIndex)
        {
            int index = -1;
            try
            {

                // Looked up by exact parameter types among public methods. When the page has no
                // public actionDicCellErr(DataGridCell, bool, bool), repeats are still recorded
                // but no cell is marked.
                MethodInfo method = pageSource.GetType().GetMethod("actionDicCellErr", new Type[] { typeof(DataGridCell), typeof(bool), typeof(bool) });

                // Works on a copy so that rows added, changed or removed during the check never
                // touch the grid's source.
                DataTable dtRepeact = dtDataGridSource.Copy();
                // Row position of the edited cell in Items, or -1 when its item is not found.
                index = dataGrid.Items.IndexOf(new DataGridCellInfo(dgc).Item);


                // The edited column must be a DataGridTextColumn with a Binding; otherwise this
                // throws and the catch below logs and returns false.
                string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;//当前DataGrdCell列的字段名
                string text = ctrl.GetDataGridCellText(dataGrid, dgc);
                List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndexTemp = new List<Dictionary<string, int>>();

                // An index within the table means an existing row. An index at or past the row
                // count is the grid's new-item row: with 3 table rows, index 3 appends to the copy
                // a row holding only the edited value.
                if (index < dtRepeact.Rows.Count )//当前修改的行在table中
                {
                    if (index != -1)
                    {
                        // Puts the text shown in the cell into the copy, so the scan compares the
                        // value being entered rather than the one last stored in the table.
                        dtRepeact.Rows[index][field] = text;
                    }
                    else//添加行
                    {
                        //编辑某行字段结束后，解除与该值相同的单元格的重复校验
                        for (int i = dicCellErr.Count - 1; i >= 0; i--)
                        {
                            // When the row is not found, error cells of this field that show the
                            // same text lose their border and their entry, except cells whose Tag
                            // is set.
                            DataGridCell cell = dicCellErr.ElementAt(i).Key as DataGridCell;
                            string temField = ((cell.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                            string temText = ctrl.GetDataGridCellText(dataGrid, cell);
                            if (temField == field && temText == text && cell.Tag == null)//去除原有错误的框,已设置为忽略错误项的除外
                            {
                                cell.BorderBrush = null;
                                //移除错误cell项
                                dicCellErr.Remove(dicCellErr.ElementAt(i).Key);
                            }

                        }

                        // A Tag on the edited cell itself removes that cell from dicCellErr as
                        // well.
                        if (dgc.Tag != null)
                        {
                            dicCellErr.Remove(dgc);
                        }

                        //移除该列值为空的行
                        for (int i = 0; i < dtRepeact.Rows.Count; i++)
                        {
                            // Only the first row with an empty value in this field is removed,
                            // because the loop stops after one removal.
                            if (dtRepeact.Rows[i][field].ToString() == "")
                            {
                                dtRepeact.Rows.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    DataRow row = dtRepeact.NewRow();
                    row[field] = text;
                    dtRepeact.Rows.Add(row);
                }

                #region 检验错误
                // Pairwise scan of the copy: values A, B, A record rows 0 and 2, and A, A, A
                // record rows 0, 1 and 2. The lstTemI and lstTemJ checks keep each row index only
                // once per field.
                for (int i = 0; i < dtRepeact.Rows.Count; i++)
                {
                    if (i + 1 < dtRepeact.Rows.Count)
                    {
                        for (int j = i + 1; j < dtRepeact.Rows.Count; j++)
                        {
                            // Values are compared as text with ordinary case-sensitive string
                            // equality, so abc and ABC do not count as repeats.
                            if (dtRepeact.Rows[j][field].ToString() == dtRepeact.Rows[i][field].ToString())
                            {
                                //判断是否有重复情况
                                var lstTemI = lstLocalRepeatDicFieldRowIndexTemp.Where(c => c.ContainsKey(field) && c.ContainsValue(i));
                                var lstTemJ = lstLocalRepeatDicFieldRowIndexTemp.Where(c => c.ContainsKey(field) && c.ContainsValue(j));
                                if (lstTemI.Count() == 0)
                                {
                                    //该列该行没有新增
                                    Dictionary<string, int> dic = new Dictionary<string, int>();
                                    dic.Add(field, i);
                                    lstLocalRepeatDicFieldRowIndexTemp.Add(dic);
                                }
                                if (lstTemJ.Count() == 0)
                                {
                                    Dictionary<string, int> dic = new Dictionary<string, int>();
                                    dic.Add(field, j);
                                    lstLocalRepeatDicFieldRowIndexTemp.Add(dic);
                                }
                            }
                        }

                    }
                }
                //遍历错误列表中所有有关修改列的错误移除
                for (int i = dicCellErr.Count - 1; i >= 0; i--)
                {
                    // Old error cells of this field whose row was in the previous repeat list lose
                    // their border and entry, unless their Tag is set. The loop runs backwards
                    // because entries are removed while iterating.
                    DataGridCell cell = dicCellErr.ElementAt(i).Key as DataGridCell;
                    DataGridCellInfo dgci = new DataGridCellInfo(cell);
                    int rowIndex = dataGrid.Items.IndexOf(dgci.Item);
                    string temField = ((cell.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                    var lst = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(rowIndex));
                    if (temField == field && lst.Count() != 0 && cell.Tag == null)//去除原有错误的框
                    {
                        cell.BorderBrush = null;
                        //移除错误cell项，移除后再给其添加
                        dicCellErr.Remove(cell);
                    }
                }
                //执行重复效果
                if (method != null)
                {
                    // Marks the cell in the edited column of each repeated row. A row whose cell
                    // cannot be obtained throws and is skipped without stopping the others.
                    for (int i = 0; i < lstLocalRepeatDicFieldRowIndexTemp.Count; i++)
                    {
                        try
                        {
                            DataGridCell curDgc = ctrl.GetDataGridCell(dataGrid, lstLocalRepeatDicFieldRowIndexTemp[i].ElementAt(0).Value, dataGrid.Columns.IndexOf(dgc.Column));
                            method.Invoke(pageSource, new object[] { curDgc, true, false });//添加到具体页面的错误列表中dicErr
                        }
                        catch (Exception)
                        {
                            //操作取消，增加一行数据处，此处会报错，用容错处理，不影响程序继续执行
                        }
                    }
                }

                //遍历错误列表中取出只有本地重复的行的错误，进行移除
                for (int i = lstLocalRepeatDicFieldRowIndex.Count - 1; i >= 0; i--)
                {
                    // Replaces this field's previous entries with the new set; entries for other
                    // fields stay in the list.
                    if (lstLocalRepeatDicFieldRowIndex[i].ElementAt(0).Key ==  field)
                    {
                        lstLocalRepeatDicFieldRowIndex.RemoveAt(i);
                    }
                }
                //添加改字段下的本地重复
                for (int i = 0; i < lstLocalRepeatDicFieldRowIndexTemp.Count; i++)
                {
                    lstLocalRepeatDicFieldRowIndex.Add(lstLocalRepeatDicFieldRowIndexTemp[i]);
                }

                //判断是否重复，是则返回false
                if (lstLocalRepeatDicFieldRowIndexTemp.Count != 0)
                {
                    return false;
                }
                else
                {
                    if (dicCellErr.Count == 0)
                    {
                        dataGrid.repeatCheckOk = true;
                    }

                    return true;
                }
                #endregion
            }
            catch (Exception e)
            {
                // The note written to the log depends on whether a row index had been found before
                // the failure.
                string remark="";
                if (index != -1)
                {
                    remark= "单元格编辑结束";
                }
                else
                {
	                remark="行御载";
                }
                tcpClient.writeErrLog("模块：" + pageSource.GetType().Name + "\r\n方法:" + remark + "\r\n" + e.Message,true);
                return false;
            }
        }



        /// <summary>
        /// A column other than 序号 that is not a DataGridTextColumn bound to a field writes no
        /// cell in the data lines, so it gets no header either.
        /// </summary>
        internal static bool isUnboundColumn(DataGridColumn column)
        {
            DataGridTextColumn textColumn = column as DataGridTextColumn;
            Binding binding = textColumn == null ? null : textColumn.Binding as Binding;
            // Header must not be null, since ToString is called on it. A DataGridTemplateColumn
            // with any header other than 序号 gives true; a text column bound to a field name gives
            // false.
            return column.Header.ToString() != "序号" && (binding == null || binding.Path == null || binding.Path.Path == "");
        }

        /// <summary>
        /// Writes dtSource, with every row rather than only the page shown, to a tab-separated .txt
        /// file, using the grid's columns for order and headers. m_dDataState is queued with true
        /// before writing and with false afterwards, on success and on failure.
        /// </summary>
        public static void MultiPageExportExcel(DataTable dtSource, DataGrid datagrid,string fileName)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "文本文件 (*.txt)|*.txt";
            sfd.FilterIndex = 0;
            sfd.RestoreDirectory = true;
            sfd.CreatePrompt = false;
            sfd.Title = "保存为文本文件";
            // The suggested file name is the given base plus the current time as
            // year-month-day-hour-minute-second, separated by hyphens.
            sfd.FileName = fileName + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            // ShowDialog returns false when the dialog is cancelled, and nothing is written in
            // that case.
            if (sfd.ShowDialog().Value == true)
            {
                tcpClient.mWinClnt.Dispatcher.BeginInvoke(tcpClient.mWinClnt.m_dDataState, new object[] { true, null });
                Stream myStream = sfd.OpenFile();
                // GetEncoding(0) selects the system's default code page, and the text file is
                // written in that encoding.
                StreamWriter sw = new StreamWriter(myStream, Encoding.GetEncoding(0));
                string str = "";
                try
                {
                    //表头
                    for (int i = 0; i < datagrid.Columns.Count; i++)
                    {
                        // The header line leaves out columns headed id, columns hidden with
                        // MaxWidth 0 by setColumnDisplayStatus, and columns that isUnboundColumn
                        // reports.
                        if (datagrid.Columns[i].Header.ToString() == "id" || datagrid.Columns[i].MaxWidth == 0)
                        {
                            continue;
                        }
                        if (isUnboundColumn(datagrid.Columns[i]))
                        {
                            continue;
                        }
                        if (i > 0)
                        {
                            str += "\t";
                        }
                        str += datagrid.Columns[i].Header.ToString();
                    }
                    //写入表的标题
                    sw.WriteLine(str);
                    //写入表的内容
                    for (int i = 0; i < dtSource.Rows.Count; i++)
                    {
                        string tempStr = "";
                        for (int j = 0; j < datagrid.Columns.Count; j++)//去除操作列
                        {
                            string propertyName = "";
                            if (datagrid.Columns[j].MaxWidth == 0)
                            {
                                continue;//过滤最大宽度为0的菜单列
                            }
                            // The 序号 column gets a 1-based row number: the third row writes 3.
                            if (datagrid.Columns[j].Header.ToString() == "序号")//添加序号
                            {
                                tempStr += (i + 1).ToString();
                            }
                            else
                            {
                                try
                                {
                                    // A column that is not a bound DataGridTextColumn throws here;
                                    // the catch leaves propertyName empty and the column is
                                    // skipped.
                                    propertyName = ((datagrid.Columns[j] as DataGridTextColumn).Binding as Binding).Path.Path;
                                }
                                catch (Exception) { }
                                if (propertyName == "" || propertyName == "id")
                                {
                                    continue;
                                }
                                if (j > 0)
                                {
                                    tempStr += "\t";
                                }
                                if (dtSource.Rows[i][propertyName] == null)
                                {
                                    tempStr = tempStr ?? "";
                                }
                                else
                                {
                                    // dtSource must have a column for every binding path; a path
                                    // it lacks throws and ends the export through the catch below.
                                    // Values are trimmed of surrounding white space.
                                    tempStr += dtSource.Rows[i][propertyName].ToString().Trim();
                                }
                            }
                        }
                        sw.WriteLine(tempStr);
                    }
                    sw.Close();
                    myStream.Close();
                }
                catch (Exception e)
                {
                    // On failure, the full exception text is shown, the busy state is reset and
                    // the method returns; the finally block still closes the writer and the
                    // stream.
                    MessageBox.Show(e.ToString());
                    tcpClient.mWinClnt.Dispatcher.BeginInvoke(tcpClient.mWinClnt.m_dDataState, new object[] { false, null });
                    return;
                }
                finally
                {
                    // Close can be called again after the try block has closed them; a second
                    // Close does nothing.
                    sw.Close();
                    myStream.Close();
                }
                tcpClient.mWinClnt.Dispatcher.BeginInvoke(tcpClient.mWinClnt.m_dDataState, new object[] { false, null });
                MessageBox.Show("导出成功！");
            }
        }

        /// <summary>
        /// Passes all arguments, including the optional column lists, to a new NPOIExport instance.
        /// </summary>
        public static void NPOIExportDataGrid(DataTable dtSource,DataGrid datagrid,string fileName, List<int> lstExclude=null, List<int> lstInclude=null)
        {
            new NPOIExport().ExportDataGrid(dtSource,datagrid,fileName,lstExclude,lstInclude);
        }

        /// <summary>
        /// 图示化导出数据
        /// </summary>
        /// <param name="datagrid"></param>
        /// <param name="fileName"></param>
        public static void ExportExcel(DataGrid datagrid, string fileName)
        {
            // Same text export as MultiPageExportExcel, but the rows come from the grid's own
            // source. ItemsSource must be a DataView, and its Table is the whole underlying table,
            // regardless of the view's filter or sort. Columns with MaxWidth 0 are exported here.
            DataTable dt = (datagrid.ItemsSource as DataView).Table;
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "文本文件 (*.txt)|*.txt";
            sfd.FilterIndex = 0;
            sfd.RestoreDirectory = true;
            sfd.CreatePrompt = false;
            sfd.Title = "保存为文本文件";
            sfd.FileName = fileName + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            if (sfd.ShowDialog().Value == true)
            {
                tcpClient.mWinClnt.Dispatcher.BeginInvoke(tcpClient.mWinClnt.m_dDataState, new object[] { true, null });
                Stream myStream = sfd.OpenFile();
                StreamWriter sw = new StreamWriter(myStream, Encoding.GetEncoding(0));
                string str = "";
                try
                {
                    //表头
                    for (int i = 0; i < datagrid.Columns.Count; i++)
                    {
                        if (datagrid.Columns[i].Header.ToString() == "id")
                        {
                            continue;
                        }
                        if (isUnboundColumn(datagrid.Columns[i]))
                        {
                            continue;
                        }
                        if (i > 0)
                        {
                            str += "\t";
                        }
                        str += datagrid.Columns[i].Header.ToString();
                    }
                    //写入表的标题
                    sw.WriteLine(str);
                    //写入表的内容
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string tempStr = "";
                        for (int j = 0; j < datagrid.Columns.Count; j++)//去除操作列
                        {
                            string propertyName = "";
                            if (datagrid.Columns[j].Header.ToString() == "序号")//添加序号
                            {
                                tempStr += (i + 1).ToString();
                            }
                            else
                            {
                                try
                                {
                                    propertyName = ((datagrid.Columns[j] as DataGridTextColumn).Binding as Binding).Path.Path;
                                }
                                catch (Exception) { }
                                if (propertyName == "" || propertyName == "id")
                                {
                                    continue;
                                }
                                if (j > 0)
                                {
                                    tempStr += "\t";
                                }
                                if (dt.Rows[i][propertyName] == null)
                                {
                                    tempStr = tempStr ?? "";
                                }
                                else
                                {
                                    tempStr += dt.Rows[i][propertyName].ToString().Trim();
                                }
                            }
                        }
                        sw.WriteLine(tempStr);
                    }
                    sw.Close();
                    myStream.Close();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                    tcpClient.mWinClnt.Dispatcher.BeginInvoke(tcpClient.mWinClnt.m_dDataState, new object[] { false, null });
                    return;
                }
                finally
                {
                    sw.Close();
                    myStream.Close();
                }
                tcpClient.mWinClnt.Dispatcher.BeginInvoke(tcpClient.mWinClnt.m_dDataState, new object[] { false, null });
                MessageBox.Show("导出成功！");
            }
        }

        #endregion

        #region 收集控件中的按钮，用于权限控制
        //将控制的控件加入到列表，进行控制该控件及其子控件属性
        private static void SetNotEditable(UIElementCollection uiControls)
        {
            // Walks a panel's children recursively and adds every Button found to btnAry,
            // scrolling any ListBox that has items to its last item along the way. Only Grid,
            // StackPanel, Expander content that is a StackPanel or Grid, ScrollViewer content and
            // TabControl are entered. Buttons inside other containers at this level, such as a
            // Border or DockPanel, are not collected, so setRoleMenuButton leaves them untouched.
            foreach (UIElement ctrl in uiControls)
            {
                if (ctrl is TextBox)
                {

                }
                else if (ctrl is ListBox)
                {
                    if ((ctrl as ListBox).Items.Count > 0)
                    {
                        (ctrl as ListBox).ScrollIntoView((ctrl as ListBox).Items[(ctrl as ListBox).Items.Count - 1]);//滚动到最后一条记录
                    }
                }
                else if (ctrl is Grid)
                {
                    SetNotEditable((ctrl as Grid).Children);
                }
                else if (ctrl is Expander)
                {
                    if ((ctrl as Expander).Content is StackPanel)
                    {
                        StackPanel stackPanel = (ctrl as Expander).Content as StackPanel;
                        SetNotEditable(stackPanel.Children);
                    }
                    else if ((ctrl as Expander).Content is Grid)
                    {
                        Grid grid = (ctrl as Expander).Content as Grid;
                        SetNotEditable(grid.Children);
                    }
                }
                else if (ctrl is StackPanel)
                {
                    SetNotEditable((ctrl as StackPanel).Children);
                }
                else if (ctrl is Button)
                {
                    btnAry.Add(ctrl as Button);
                }
                else if (ctrl is ScrollViewer)
                {
                    // ScrollViewer content must be a StackPanel, since sp is used without a null
                    // check.
                    StackPanel sp = (ctrl as ScrollViewer).Content as StackPanel;
                    SetNotEditable(sp.Children);
                }
                else if (ctrl is TabControl)
                {
                    SetTabControl(ctrl as TabControl);
                }
            }
        }

        /// <summary>
        /// Every item of the TabControl must be a TabItem, or the foreach cast throws
        /// InvalidCastException. Unlike SetNotEditable, this also descends into DockPanel content
        /// and into a Border whose child is a StackPanel, DockPanel or Grid.
        /// </summary>
        private static void SetTabControl(TabControl uiControls)
        {
            ItemCollection items = uiControls.Items;
            foreach (TabItem item in items)
            {
                // A Button set directly as tab content is collected; TextBox and ComboBox content
                // is passed over.
                if (item.Content is Button)
                {
                    btnAry.Add(item.Content as Button);
                }
                else if (item.Content is TextBox)
                {
                    continue;
                }
                else if (item.Content is ComboBox)
                {
                    continue;
                }
                else if (item.Content is Grid)
                {
                    SetNotEditable((item.Content as Grid).Children);
                }
                else if(item.Content is StackPanel)
                {
                    SetNotEditable((item.Content as StackPanel).Children);
                }
                else if (item.Content is DockPanel)
                {
                    SetNotEditable((item.Content as DockPanel).Children);
                }
                else if(item.Content is Border)
                {
                    Border border = item.Content as Border;
                    if (border.Child is StackPanel)
                    {
                        SetNotEditable((border.Child as StackPanel).Children);
                    }
                    else if (border.Child is DockPanel)
                    {
                        SetNotEditable((border.Child as DockPanel).Children);
                    }
                    else if (border.Child is Grid)
                    {
                        SetNotEditable((border.Child as Grid).Children);
                    }
                }
            }
        }

        #endregion

    }
}
