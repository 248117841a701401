/*
 * Shows a waiting window with the shared animated image App.gifImage and checks once a second
 * whether it should close. A reconnect flag on TCPClient makes it rebuild the admin main window,
 * or send a client back to the login window. MainWindow.blnAllowClose makes it close with no other
 * action. On closing, it gives selection and focus back to the grid cell held in dgcCur, detaches
 * the image and stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace midaVo
{
    /// <summary>
    /// Interaction logic for DataState.xaml
    /// </summary>
    public partial class DataState : Window, IDisposable
    {
        /// <summary>
        /// Grid cell that gets selection and focus back when this window closes; null leaves focus
        /// alone.
        /// </summary>
        public DataGridCell dgcCur;
        public DataState()
        {
            InitializeComponent();
            try
            {
                // An admin session, or a client with neither main window shown, gets the image as
                // the whole window content; otherwise the image goes into spMain. Any exception
                // here is swallowed and the window opens without the image.
                if (App.isAdmin)
                {
                    this.Content = App.gifImage;
                }
                else
                {
                    if (!App.mainWin.IsVisible && App.tcpClient.mainWinLarge == null)
                    {
                        this.Content = App.gifImage;
                    }
                    else
                    {
                        //避免定时器导致主窗口闪烁
                        if (spMain.Children.Count == 0)
                        {
                            spMain.Children.Add(App.gifImage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.gifImage.StartAnimate();//开始播放
            // The timer starts only once the window has loaded, and Window_Closed stops it.
            timer1 = new DispatcherTimer();
            timer1.Interval = TimeSpan.FromSeconds(1);
            timer1.Tick += timer1_Tick;
            timer1.Start();
        }

        public DispatcherTimer timer1;
        private void timer1_Tick(object sender, EventArgs e)
        {       
            if (midaVo.TcpModule.TCPClient.isRecon)
            {
                // The flag is cleared as soon as it is seen, so a single tick handles each
                // reconnect.
                midaVo.TcpModule.TCPClient.isRecon = false;
                if (App.isAdmin)
                {
                    if (!App.tcpClient.mWin.IsVisible)
                    {
                        // The cached tables and the role dictionary are dropped before the new
                        // MainWindow is created, so they do not carry over from the previous
                        // session.
                        App.dt_Menu = null;
                        App.dt_AllMenu = null;
                        App.dt_Button = null;
                        App.dt_S_Province = null;
                        App.dt_S_City = null;
                        App.dt_S_District = null;
                        App.dicRole.Clear();
                        App.dt_UserType = null;
                        App.dt_PigFarm = null;
                        App.dt_UserRoleMenuButton = null;
                        App.tcpClient.mWin.Close();
                        App.tcpClient.mWin = new MainWindow();
                        App.tcpClient.mWin.Show();
                    }
                }
                else
                {
                    if (!App.tcpClient.mWinClnt.IsVisible && App.tcpClient.mainWinLarge == null)
                    {
                        Close();
                        App.tcpClient.blnRecvFinish = true;
                        if (App.tcpClient.mWinSelect != null)
                        {
                            App.dt_PigFarm = null;
                            App.tcpClient.mWinSelect.Close();
                            App.tcpClient.mWinSelect = null;
                        }
                        // isExitProgram is set to false before mWinClnt.Close, so the value is
                        // already in place while that window closes.
                        App.tcpClient.mWinClnt.isExitProgram = false;
                        App.tcpClient.mWinClnt.Close();
                        App.objMsgRecv = null;
                        App.dicUriSource.Clear();
                        App.dicCurRoomNumberPigData.Clear();
                        App.tcpClient.loginClnt.Show();
                        // This window is already closed at this point, so the return skips the
                        // second Close below.
                        return;
                    }
                }
                if (App.tcpClient.mainWinLarge == null)
                {
                    Close();
                }
            }
            else
            {
                if (midaVo.MainWindow.blnAllowClose)
                {
                    // Both static flags are reset before closing, so the next DataState does not
                    // find blnAllowClose still set on its first tick.
                    midaVo.MainWindow.blnAllowClose = false;
                    midaVo.MainWindow.blnGetBaseData = false;
                    Close();
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {


            if (MainWindowClient.winSelect != null && MainWindowClient.winSelect.IsVisible)
            {
                MainWindowClient.winSelect.IsEnabled = true;
            }
            if (dgcCur != null)
            {
                try
                {
                    dgcCur.IsSelected = true;
                }
                catch(Exception exx)
                {

                }
                dgcCur.Focus();
            }
            // App.gifImage is one shared element, and a WPF element can have only one parent, so
            // it is detached here for the next DataState to reuse.
            spMain.Children.Clear();
            Content = null;         
            // If it is not stopped, the DispatcherTimer keeps raising Tick after the window has
            // closed.
            timer1.Stop();
            timer1 = null;
            Dispose(false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
           App.tcpClient.tcpSession.Close();
            Close();
        }
        #region IDisposable Support

        // 此代码添加后，才可正确实现可释放模式。
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //暂时使用窗口的清理类型
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }
        #endregion

       
    }
}
