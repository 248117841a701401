/*
 * Login window: it installs the dll-folder assembly resolver, creates the shared TCP client with
 * itself as owner, and binds three public delegates to its handlers. A click serialises the
 * trimmed account and password into a Login request and sends it. The reply goes to login, which
 * shows error text, refuses accounts whose userType is not one of the two accepted values, stores
 * the user in App, may save the credentials to the protected appSettings section, hides this
 * window and shows the main window modally.
 */
using System;
using System.Configuration;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using midaVo.TcpModule;

namespace midaVo
{
    /// <summary>
    /// login.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class Login : Window
    {
        #region 委托(用于连接服务器线程)
        /// <summary>
        /// 初始化窗口引发的委托
        /// </summary>
        public HandlerLogin mothedLogin;
        public delegate void HandlerLogin(ClassMsg cmRecv);

        /// <summary>
        /// 初始化窗口引发的委托
        /// </summary>
        public HandlerConToDataServerRlt mothedDataMsg;
        public delegate void HandlerConToDataServerRlt(string strMsg, Color color);

        /// <summary>
        /// 初始化窗口引发的委托
        /// </summary>
        public HandlerConToUpdateServerRlt mothedUpdateMsg;
        public delegate void HandlerConToUpdateServerRlt(string strMsg);
        #endregion

        public Login()
        {
            InitializeComponent();

            // Created before the TCP client so the resolver is already attached; the instance
            // itself is not kept, because only its event subscription matters.
            new LoadDLL();

            mothedLogin = new HandlerLogin(login);
            mothedDataMsg = new HandlerConToDataServerRlt(displayDataMsg);
            mothedUpdateMsg = new HandlerConToUpdateServerRlt(displayUpdateMsg);

            midaVo.App.tcpClient = new TCPClient(this);
        }

        public void login(ClassMsg cmRecv)
        {
            // aryList[0] is either an error string, which re-enables the button and is shown, or a
            // DataTable whose first row holds account, password and userType.
            if (cmRecv.aryList[0] is string)
            {
                btnLogin.IsEnabled = true;
                MessageBox.Show((string)cmRecv.aryList[0], "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            #region 验证账号密码
            else
            {
                DataTable dtUserInfo = cmRecv.aryList[0] as System.Data.DataTable;
                // Any other userType shows a refusal and returns with the window still open; a
                // table with no rows throws at Rows[0].
                if (dtUserInfo.Rows[0]["userType"].ToString() != "总管理员" && dtUserInfo.Rows[0]["userType"].ToString() != "区域管理员")
                {
                    MessageBox.Show("用户无权登录！", "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                if (cmRecv.aryList[0] is DataTable)
                {
                    App.tcpClient.user = dtUserInfo.Rows[0]["account"].ToString();
                    //将用户列表登录成功的用户信息传递给主窗体
                    App.UserInfo = dtUserInfo;
                }
                #region 更改配置文件以记住密码
                // Saves the account and password from the reply, not from the text boxes, and sets
                // isRemind to "true" so Window_Loaded fills them in next time.
                if (chkSaveID.IsChecked == true)
                {
                    UpdateSettingString("userName", dtUserInfo.Rows[0]["account"].ToString());
                    UpdateSettingString("password", dtUserInfo.Rows[0]["password"].ToString());
                    UpdateSettingString("isRemind", "true");
                }
                #endregion

                //隐藏登录窗口，进入主界面
                this.Hide();

                //login窗体，登录成功。
                App.tcpClient.blnRecvFinish = true;

                #region 打开主界面
                // ShowDialog blocks here until the main window closes, and the hidden login window
                // stays hidden meanwhile.
                MainWindow mw = new MainWindow();
                mw.aryListUserInfo = dtUserInfo;
                mw.ShowDialog();
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// 连接云服务器消息提醒
        /// </summary>
        public void displayDataMsg(String strMsg, Color color)
        {
            tbOnline.Text = strMsg;
            tbOnline.Foreground = new SolidColorBrush(color);
        }

        public void displayUpdateMsg(String strMsg)
        {
        }

        /// <summary>
        /// 登录
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Casts the session to ClientSession to read IsConnected; without a connection no
            // request is built.
            if (!((SuperSocket.ClientEngine.ClientSession)App.tcpClient.tcpSession).IsConnected)
            {
                MessageBox.Show("连接服务器错误！");
            }
            else
            {
                #region 检查服务器连接状态和档次登录用户信息
                ClassMsg cm = new ClassMsg();
                cm.cmd = msgCommand.Login;
                cm.mtype = msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.aryList.Add(txtID.Text.Trim());
                cm.aryList.Add(txtPWD.Password.Trim());
                // If the send throws, its message is shown and nothing else happens.
                byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(cm);

                try
                {
                    App.tcpClient.Send(buffer, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                #endregion
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not pressed; the empty catch ignores
                // that.
                this.DragMove();
            }
            catch
            {
            }
        }

        #region 读取用户账号等信息
        /// <summary>
        /// 是否读取用户账号和密码
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            String isRemind = GetSettingString("isRemind");
            // A missing key gives null, which fails the is check; only the exact text "true"
            // restores the fields.
            if (isRemind is String && isRemind == "true")
            {
                txtID.Text = GetSettingString("userName");
                txtPWD.Password = GetSettingString("password");
                chkSaveID.IsChecked = true;
            }
        }
        /// <summary>
        /// 退出系统
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process with exit code 0, not only this window.
            System.Environment.Exit(0);
        }
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.163.com");
            }
            catch
            {
            }
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        public static string GetSettingString(string settingName)
        {
            try
            {
                // A missing key gives null from AppSettings, so ToString throws and the catch
                // returns null.
                string str = ConfigurationManager.AppSettings[settingName].ToString();
                return str;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 修改配置文件
        /// </summary>
        public static void UpdateSettingString(String settingName, String valueName)
        {
            System.Configuration.Configuration oConfiguration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // An existing key is removed first so it ends up holding only the new value; the check
            // reads the cached view that RefreshSection updates below.
            if (ConfigurationManager.AppSettings[settingName] != null)
            {
                oConfiguration.AppSettings.Settings.Remove(settingName);
            }
            oConfiguration.AppSettings.Settings.Add(settingName, valueName);
            // Encrypts the section with the Windows data-protection provider the first time it is
            // written. Saving then writes only the changed settings, and RefreshSection makes
            // later AppSettings reads return the new value.
            if (!oConfiguration.AppSettings.SectionInformation.IsProtected)
            {
                oConfiguration.AppSettings.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
            }
            oConfiguration.Save(ConfigurationSaveMode.Modified);

            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// 记住密码操作
        /// </summary>
        private void chkSaveID_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking clears all three settings to empty strings, so isRemind is no longer
            // "true"; checking the box writes nothing until a login succeeds.
            if (chkSaveID.IsChecked == false)
            {
                UpdateSettingString("userName", "");
                UpdateSettingString("password", "");
                UpdateSettingString("isRemind", "");
            }
        }
        #endregion
    }
}
