/*
 * The login window for client mode. The constructor creates the TCP client that the rest of the
 * app reaches through App.tcpClient. btnLogin_Click sends the account and password as a Login
 * request. The server's reply reaches login, which either shows the returned error text or stores
 * the user table, updates the remembered-password file, hides this window and opens the client
 * main window. Window_Loaded and txtID_LostFocus prefill the form from that file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DataModule;
using midaVo.TcpModule;

namespace midaVo
{
    /// <summary>
    /// 客户端模式的登录窗口(管理端为 Login)
    /// </summary>
    public partial class LogimivaLia : Window
    {
        public Login.HandlerLogin mothedLogin;
        //记住密码的账号(UserRecord)
        public static string userRecordPath = App.appStartupPath + "\\Config\\UserRecord.xml";

        public LogimivaLia()
        {
            InitializeComponent();

            new LoadDLL();

            mothedLogin = new Login.HandlerLogin(login);

            // The new client is given this window and replaces whatever App.tcpClient held before.
            midaVo.App.tcpClient = new TCPClient(this);
        }

        public MessageBoxResult ShowMessage(string msg, string caption, MessageBoxButton btn, MessageBoxImage icon)
        {
            return MessageBox.Show(this, msg, caption, btn, icon);
        }

        public void login(ClassMsg cmRecv)
        {
            // A string as the first reply item is the server's error text. Anything else is read
            // as the user DataTable, and Rows[0] requires at least one row.
            if (cmRecv.aryList[0] is string)
            {
                MessageBox.Show((string)cmRecv.aryList[0], "错误提示", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            DataTable dtUserInfo = cmRecv.aryList[0] as DataTable;
            // The account comes from the reply, not the typed text, and becomes the connection's
            // user and the per-user file name.
            App.tcpClient.user = dtUserInfo.Rows[0]["account"].ToString();
            App.UserInfo = dtUserInfo;
            //外观设置按账号存于启动目录的 Config 下
            App.userConfigPath = App.appStartupPath + "\\Config\\" + App.tcpClient.user + ".dat";

            #region 记住密码
            if (chkSaveID.IsChecked == true)
            {
                // On the first save, creates the Config folder and a file with an empty Users root
                // so UserRecord has something to add to. CreateDirectory does nothing if the
                // folder already exists.
                if (!File.Exists(userRecordPath))
                {
                    Directory.CreateDirectory(App.appStartupPath + "\\Config");
                    File.WriteAllText(userRecordPath, "<Users></Users>");
                }
                // Stores the flag "true", which is the exact value txtID_LostFocus checks before
                // refilling the password.
                new UserRecord().WriteXML(userRecordPath, App.tcpClient.user, txtPWD.Password.Trim(), "true");
            }
            else if (File.Exists(userRecordPath))
            {
                // Unticking the box removes this account's saved entry, but only on the next
                // successful login.
                new UserRecord().DeleteNode(userRecordPath, App.tcpClient.user);
            }
            #endregion

            //隐藏登录窗口，进入主界面
            this.Hide();
            App.tcpClient.blnRecvFinish = true;
            MainWindowClient mwc = new MainWindowClient();
            mwc.aryListUserInfo = dtUserInfo;
            //连接事件在主界面创建前已触发,打开时显示当前的在线状态
            bool isConnected = App.tcpClient.tcpSession.IsConnected;
            mwc.displayOnlineState(isConnected ? App.bmpOnlineClient : App.bmpOfflineClient);
            mwc.NetWorkState(isConnected, isConnected ? App.onLineMsg : App.offLineMsg);
            mwc.Show();
        }

        /// <summary>
        /// 填入最近登录且记住密码的账号
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(userRecordPath))
            {
                return;
            }
            List<USERINFO> lstUser = new UserRecord().ReadAllUser(userRecordPath);
            if (lstUser.Count > 0)
            {
                // Only the first stored account is filled in. txtID_LostFocus is called directly
                // because setting Text does not move focus, and it fills in the saved password.
                txtID.Text = lstUser[0].UserCode;
                txtID_LostFocus(null, null);
            }
        }

        /// <summary>
        /// 填入该账号记住的密码
        /// </summary>
        private void txtID_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(userRecordPath))
            {
                return;
            }
            string[] aryPwd = new UserRecord().ReadPwdFromUser(userRecordPath, txtID.Text.Trim());
            // aryPwd[0] holds the password and aryPwd[1] the remember flag; any flag other than
            // "true" leaves the password box untouched.
            if (aryPwd[1] == "true")
            {
                txtPWD.Password = aryPwd[0];
                chkSaveID.IsChecked = true;
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // With no connection, it stops here with a message instead of sending. The cast
            // requires tcpSession to be a SuperSocket ClientSession.
            if (!((SuperSocket.ClientEngine.ClientSession)App.tcpClient.tcpSession).IsConnected)
            {
                MessageBox.Show("连接服务器错误！");
                return;
            }
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.Login;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            //"已在别处登录"的询问按 methodName 回到本窗口
            cm.methodName = "login";
            // Account first and password second, both trimmed, as the first two list items.
            cm.aryList.Add(txtID.Text.Trim());
            cm.aryList.Add(txtPWD.Password.Trim());
            try
            {
                App.tcpClient.Send(DataModule.Method.Method.GetBinaryFormatData(cm), true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not pressed, so that exception is
                // ignored.
                this.DragMove();
            }
            catch
            {
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process with exit code 0 rather than just closing this window, which
            // also closes the TCP connection.
            System.Environment.Exit(0);
        }
    }
}
