/*
 * Keeps one SuperSocket TCP session to a server picked from App.lstServers, turns the bytes it
 * receives into ClassMsg replies, and hands each reply to whichever window should show it. When
 * the session errors or closes, a new session goes to the next server in the list, and when it
 * connects a ReConnect request carries the logged-in user back to the server. Sends go one request
 * at a time: blnRecvFinish is cleared by Send and set again when a reply has been handled. On each
 * connection the first send is a header holding the protocol flag, local IP and MAC. After that,
 * every payload goes out as length-prefixed chunks followed by a zero length. Errors are appended
 * to err.txt and, when reported by hand, sent to the server with a screenshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using SuperSocket.ClientEngine;
using System.Windows;
using DataModule.Method;
using DataModule;
using System.Windows.Media;
using System.IO;
using System.Data;
using System.Management;
using System.Drawing.Imaging;
using ErrorEventArgs = SuperSocket.ClientEngine.ErrorEventArgs;

namespace midaVo.TcpModule
{
    //客户端类
    public class TCPClient
    {
        /// <summary>
        /// Set in the ReConnect branch of Start when the startup login window is hidden and no main
        /// window is showing; this class never clears it.
        /// </summary>
        public static bool isRecon = false;//是否需要打开最上层窗口

        public Login login = null;//登陆界面
        public LogimivaLia loginClnt = null;//登陆界面客户端模式
        public MainWindow mWin = null;//主界面
        public MainWindowClient mWinClnt = null;//主界面客户端模式
        public WinSelect mWinSelect = null;//选择界面
        /// <summary>
        /// Send refuses to start while this is false; Send clears it, and the receive, connect,
        /// close, AlertLogin and manual error-report paths set it again.
        /// </summary>
        public bool blnRecvFinish = true;//数据是否接收完成
        public bool blnAppExit = false;//程序正常退出
        public bool blnSuccess = false;
        /// <summary>
        /// Set by the Error handler and at the end of the Closed handler, and cleared at the end of
        /// the Connected handler. Closed reads it first, so its offline window handling runs only
        /// when Error has not already marked the drop.
        /// </summary>
        public bool blnOffLined = false;//是否已经掉线
        public midaVo.LargeDataAnalysis.WinLargeDataAnalysis mainWinLarge = null;
        public string user = "";

        /// <summary>
        /// Position in App.lstServers of the server for the next connect attempt; each reconnect
        /// attempt moves it forward and wraps it to 0.
        /// </summary>
        private int index = 0;
        public AsyncTcpSession tcpSession;
        /// <summary>
        /// Tells whether the IP/MAC header has gone out on the current connection; Connected and
        /// Closed reset it so the next Send sends the header again.
        /// </summary>
        private bool blnIsCheck = false;
        /// <summary>
        /// Set only by the Exit command, so that the close it causes does not start another
        /// reconnect.
        /// </summary>
        private bool exitConnect = false;
        /// <summary>
        /// Gates manual sends: cleared on error or close, set again when the server answers
        /// ReConnect, or straight away on connect when no user is logged in.
        /// </summary>
        private bool isSendUserInfo = true;
        
        private EndPoint ep;//服务器端点
        /// <summary>
        /// Holds received bytes across DataReceived events until they form one whole serialized
        /// object.
        /// </summary>
        private MemoryStream msRecv = new MemoryStream();//未收全的回复
        /// <summary>
        /// Collects each MessageServer that arrives in a GetNotice reply.
        /// </summary>
        public List<MessageServer> lstMsgSvr = new List<MessageServer>();

        //构造函数
        public TCPClient(object lgn)
        {
            // Any argument that is not a Login is taken as LogimivaLia; with the as cast,
            // loginClnt becomes null if it is neither.
            if (lgn is Login)
            {
                login = lgn as Login;
            }
            else
            {
                loginClnt = lgn as LogimivaLia;
            }
            // The first connection always targets the server at index 0, because index starts at 0
            // and is not advanced here.
            App.ip = App.lstServers[index].ToString();
            ep = new IPEndPoint(IPAddress.Parse(App.ip), App.port);
            tcpSession = new AsyncTcpSession();
            tcpSession.ReceiveBufferSize = ServerClientParms.iRecvLen;
            tcpSession.Connected += new EventHandler(tcpSession_Connected);
            tcpSession.Error += new EventHandler<ErrorEventArgs>(tcpSession_Error);
            tcpSession.DataReceived += new EventHandler<DataEventArgs>(tcpSession_DataReceived);
            tcpSession.Closed += new EventHandler(tcpSession_Closed);
            // Any exception from Connect is swallowed, so the constructor still completes with the
            // handlers attached.
            try
            {
                tcpSession.Connect(ep);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Blocks its calling thread forever, polling every 2 s. Whenever the session is down and
        /// the app is not exiting, it builds a new session to the current server, sends ReConnect
        /// if it gets through, and moves to the next server either way.
        /// </summary>
        public void ConnectToServer()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(2000);

                if (!tcpSession.IsConnected && !blnAppExit)
                {
                    App.ip = App.lstServers[index].ToString();
                    ep = new IPEndPoint(IPAddress.Parse(App.ip), App.port);
                    // The old session keeps its handlers. The Error and Closed handlers compare
                    // sender with tcpSession, so events from a replaced session do not trigger
                    // another reconnect.
                    tcpSession = new AsyncTcpSession();
                    tcpSession.ReceiveBufferSize = ServerClientParms.iRecvLen;
                    tcpSession.Connected += new EventHandler(tcpSession_Connected);
                    tcpSession.Error += new EventHandler<ErrorEventArgs>(tcpSession_Error);
                    tcpSession.DataReceived += new EventHandler<DataEventArgs>(tcpSession_DataReceived);
                    tcpSession.Closed += new EventHandler(tcpSession_Closed);
                    tcpSession.Connect(ep);
                    // Connect only starts the attempt; this fixed wait gives it time to finish
                    // before IsConnected is read.
                    System.Threading.Thread.Sleep(2000);
                    if (tcpSession.IsConnected)
                    {
                        Console.WriteLine(user);
                        // An empty user means nobody has logged in yet, so there is no session
                        // state for the server to restore.
                        if (user != "")
                        {
                            try
                            {
                                // Carries the user and, when a farm row is loaded, its farmCode.
                                // tcpSession_Connected builds a similar message that also adds
                                // roomNumbers.
                                ClassMsg cm = new ClassMsg();
                                cm.cmd = msgCommand.ReConnect;
                                cm.mtype = msgType.SendRequest;
                                cm.aryList.Add(user);
                                 if (App.dt_PigFarm != null)
                                {
                                    if (App.dt_PigFarm.Rows.Count > 0)
                                    {
                                        cm.aryList.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                                    }
                                }
                                byte[] bck = DataModule.Method.Method.GetBinaryFormatData(cm);
                                // Passing false skips the isSendUserInfo and offline checks, which
                                // would otherwise block this message while reconnecting. The
                                // blnRecvFinish check still applies.
                                Send(bck, false);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // Rotation example with three servers: index goes 0→1→2→0, whether or not the
                    // attempt succeeded.
                    if (index < App.lstServers.Count - 1)
                    {
                        index++;
                    }
                    else
                    {
                        index = 0;
                    }
                }
                else
                {
                }
            }
        }

        //处理网络连接是否掉线的委托
        private delegate MessageBoxResult HandleMessageBoxShow(string msg, string caption, MessageBoxButton btn, MessageBoxImage icon);

        //处理网络连接状态显示
        private void displayConnectState(Boolean isConnected)
        {
            // Runs on socket event threads, so every window update goes through that window's
            // Dispatcher.Invoke and waits until the UI thread has applied it.
            if (isConnected)
            {
                if (mWin != null)
                {
                    mWin.Dispatcher.Invoke(mWin.mothedUserState, (object)App.bmpOnline);
                    mWin.Dispatcher.Invoke(mWin.mothedDataMsg, App.ip + "服务器在线", System.Windows.Media.ColorConverter.ConvertFromString("#FFF5EE"));
                }
                // The client main window's online icon is updated only while no large-data window
                // exists; when one does, that window gets the state instead.
                if (mWinClnt != null && mainWinLarge == null)
                {
                    mWinClnt.Dispatcher.Invoke(mWinClnt.mothedOnlineState, (object)App.bmpOnlineClient);
                }
                if (mainWinLarge != null)
                {
                    mainWinLarge.Dispatcher.Invoke(mainWinLarge.mothedNetWorkState, true, App.onLineMsg);
                }
            }
            else
            {
                if (mWin != null)
                {
                    mWin.Dispatcher.Invoke(mWin.mothedUserState, (object)App.bmpOffline);
                    mWin.Dispatcher.Invoke(mWin.mothedDataMsg, "正在准备连接服务器" + App.ip + "。。。", System.Windows.Media.ColorConverter.ConvertFromString("#FF0000"));
                }
                if (mWinClnt != null && mainWinLarge == null)
                {
                    mWinClnt.Dispatcher.Invoke(mWinClnt.mothedOnlineState, (object)App.bmpOfflineClient);
                }
                if (mainWinLarge != null)
                {
                    mainWinLarge.Dispatcher.Invoke(mainWinLarge.mothedNetWorkState, false, App.offLineMsg);
                }
            }
        }

        /// <summary>
        /// Makes one reconnect attempt and returns. Another attempt happens only when this new
        /// session raises Error or Closed again. It does nothing once an Exit command has set
        /// exitConnect.
        /// </summary>
        public void againConnectToServer()
        {
            if (exitConnect)
            {
                return;
            }
            App.ip = App.lstServers[index].ToString();
            ep = new IPEndPoint(IPAddress.Parse(App.ip), App.port);
            // Handlers are attached before Connect so that a failed attempt still reaches
            // tcpSession_Error or tcpSession_Closed, which then call back here with the next
            // index.
            tcpSession = new AsyncTcpSession();
            tcpSession.ReceiveBufferSize = ServerClientParms.iRecvLen;
            tcpSession.Connected += new EventHandler(tcpSession_Connected);
            tcpSession.Error += new EventHandler<ErrorEventArgs>(tcpSession_Error);
            tcpSession.DataReceived += new EventHandler<DataEventArgs>(tcpSession_DataReceived);
            tcpSession.Closed += new EventHandler(tcpSession_Closed);
            try
            {
                // This sleep runs on the thread that raised Error or Closed, so that thread is
                // held 2 s before each retry.
                System.Threading.Thread.Sleep(2000);
                tcpSession.Connect(ep);
            }
            catch (Exception)
            {
            }

            // Moves to the next server after every attempt, so the next retry goes to the next
            // server in the list.
            if (index < App.lstServers.Count - 1)
            {
                index++;
            }
            else
            {
                index = 0;
            }
        }

        //客户端接收数据事件
        private void tcpSession_DataReceived(object sender, DataEventArgs e)
        {
            // Stays null when the bytes do not deserialize to a ClassMsg; the null check after the
            // try then only closes the busy indicator.
            ClassMsg cmSource = null;
            //一条回复可能分多次到达,收全后才能反序列化
            msRecv.Write(e.Data, e.Offset, e.Length);
            object objRecv;
            try
            {
                // A failed deserialization is taken to mean the reply is still incomplete. The
                // method returns and keeps the buffered bytes so the next chunk is appended to
                // them.
                objRecv = DataModule.Method.Method.RetrieveObject(msRecv.ToArray());
            }
            catch (Exception)
            {
                return;
            }
            // Cleared only after a whole object has been read, so the next reply starts from an
            // empty buffer.
            msRecv.SetLength(0);
            try
            {
                // If the object is not a ClassMsg, cmSource is null and reading cmd throws
                // NullReferenceException. That exception is logged below, and the else branch then
                // closes the busy indicator.
                cmSource = objRecv as ClassMsg;
                if (cmSource.cmd == msgCommand.Files)
                {
                    // Files replies return here, before the busy indicator is closed and before
                    // blnRecvFinish is set again.
                    return;
                }
                else
                {
                    Start(cmSource);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                writeErrLog(ex.Message);
            }

            if (cmSource != null)
            {
                if (mWin != null)
                {
                    // Passing false together with the reply switches the busy indicator off and
                    // hands the result to the window.
                    mWin.Dispatcher.BeginInvoke(mWin.m_dDataState, false, cmSource);
                }
                if (mWinClnt != null)
                {
                    mWinClnt.Dispatcher.BeginInvoke(mWinClnt.m_dDataState, false, cmSource);
                }
            }
            else
            {
                closeDataStateWindow();
            }
            // Lets the next Send through once this reply has been handled, whether or not Start
            // threw.
            blnRecvFinish = true;
        }

        //客户端连接异常事件
        private void tcpSession_Error(object sender, ErrorEventArgs e)
        {
            // Manual sends are blocked until a new connection is accepted by the server.
            isSendUserInfo = false;
            blnOffLined = true;
            displayConnectState(false);
            //同一会话断开时可能先后触发Closed和Error,只有当前会话重连一次
            if (sender == tcpSession)
            {
                againConnectToServer();
            }
        }

        //客户端连接成功事件
        private void tcpSession_Connected(object sender, EventArgs e)
        {
            // Drops any partial reply left from the previous connection so it cannot be joined
            // with new data.
            msRecv.SetLength(0);
            // Forces the next Send to send the IP/MAC header first, since the server sees this as
            // a new connection.
            blnIsCheck = false;
            blnRecvFinish = true;
            displayConnectState(true);
            if (user != "")
            {
                try
                {
                    ClassMsg cm = new ClassMsg();
                    cm.cmd = msgCommand.ReConnect;
                    cm.mtype = msgType.SendRequest;
                    cm.aryList.Add(user);
                    if (App.dt_PigFarm != null)
                    {
                        if (App.dt_PigFarm.Rows.Count > 0)
                        {
                            cm.aryList.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                            // roomNumbers is read from App.UserInfo but is added only when a farm
                            // row exists. Any exception, such as a missing row or column, is
                            // swallowed and no ReConnect is sent.
                            cm.aryList.Add(App.UserInfo.Rows[0]["roomNumbers"].ToString());
                        }
                    }
                    byte[] bck = DataModule.Method.Method.GetBinaryFormatData(cm);
                    // Because blnIsCheck was just cleared, this send goes out after the IP/MAC
                    // header.
                    Send(bck, false);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                //尚未登录的会话不会收到重连回复,连上即可发送
                isSendUserInfo = true;
            }
            if (mWinClnt != null)
            {
                if (mWinClnt.IsVisible == true)
                {
                    mWinClnt.Dispatcher.BeginInvoke(mWinClnt.mothedNetWorkState, true, App.onLineMsg);
                }
            }
            blnOffLined = false;
        }

        //客户端连接掉线事件
        private void tcpSession_Closed(object sender, EventArgs e)
        {
            // Resets every gate so that a reconnect starts clean and a request that was in flight
            // no longer blocks Send.
            isSendUserInfo = false;
            blnIsCheck = false;
            blnRecvFinish = true;
            if (mWinClnt != null)
            {
                mWinClnt.Dispatcher.BeginInvoke(mWinClnt.mothedCloseRequestBar);
            }
            closeDataStateWindow();
            //掉线 以离线方式打开
            if (!blnOffLined)
            {
                if (mWinClnt != null)
                {
                    if (!mWinClnt.isRunningMsg)
                    {
                        if (mWinClnt.IsVisible == true)
                        {
                            mWinClnt.Dispatcher.BeginInvoke(mWinClnt.mothedNetWorkState, false, App.offLineMsg);
                        }
                        // App.mothedOffLineOper runs only when no large-data window exists and
                        // either a select window exists or the client main window is hidden.
                        if (App.tcpClient.mainWinLarge == null)
                        {
                            if (mWinSelect != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(App.mothedOffLineOper);
                            }
                            else
                            {
                                if (mWinClnt.IsVisible == false)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(App.mothedOffLineOper);
                                }
                            }
                        }
                    }
                }
            }
            blnOffLined = true;
            displayConnectState(false);

            // Reconnects only for the current session and only when the app is not closing on
            // purpose.
            if (!blnAppExit && sender == tcpSession)
            {
                againConnectToServer();
            }
        }

        //start函数用来处理收到的客户端信息
        public void Start(ClassMsg cmRecv)
        {
            // Only SendResult messages are handled; every other message type is ignored.
            if (cmRecv.mtype == msgType.SendResult)
            {
                // WinSelect replies go straight to the select window and never reach the command
                // switch below.
                if (cmRecv.target == "WinSelect")
                {
                    mWinSelect.Dispatcher.BeginInvoke(mWinSelect.mothedGetFunctionRlt, cmRecv);
                }
                else
                {
                    // Results for the main windows pass through to the switch without a target
                    // check.
                    if (cmRecv.target == "MainWindow" || cmRecv.target == "MainWindowClient")
                    {

                    }
                    else
                    {
                        // Login, ReConnect, Exit and AlertLogin are handled whatever their target.
                        if (cmRecv.cmd == msgCommand.Login
                            || cmRecv.cmd == msgCommand.ReConnect
                            || cmRecv.cmd == msgCommand.Exit
                            || cmRecv.cmd == msgCommand.AlertLogin)
                        {

                        }
                        else
                        {
                            // Any other result must name the type of the current App.objMsgRecv.
                            // For example, a reply targeted at a page the user has already left no
                            // longer matches and is dropped.
                            if (cmRecv.target == "" || cmRecv.target != App.objMsgRecv.GetType().Name)
                            {
                                return;
                            }
                        }
                    }
                    switch (cmRecv.cmd)
                    {
                        case msgCommand.SelectData:
                            // Main-window results are routed by methodName; all other SelectData
                            // results go to App.objMsgRecv.
                            if (cmRecv.target == "MainWindow" || cmRecv.target == "MainWindowClient")
                            {
                                if (mWin != null)
                                {
                                    mWin.Dispatcher.BeginInvoke(mWin.mothedGetMenuRlt, cmRecv);
                                }
                                if (mWinClnt != null)
                                {
                                    if (cmRecv.methodName == "RefreshData")
                                    {
                                        mWinClnt.Dispatcher.BeginInvoke(mWinClnt.mothedRefreshDataRlt, cmRecv);
                                    }
                                    else if (cmRecv.methodName == "PSYDataRequest")
                                    {
                                        mWinClnt.Dispatcher.BeginInvoke(mWinClnt.mothedPSYDataRequestRlt, cmRecv);
                                    }
                                    else
                                    {
                                        mWinClnt.Dispatcher.BeginInvoke(mWinClnt.mothedGetMenuRlt, cmRecv);
                                    }
                                }
                            }
                            else
                            {
                                (App.objMsgRecv as InterNetMessage).ReivceSelect(cmRecv);
                            }
                            break;
                        case msgCommand.InsertData:
                             (App.objMsgRecv as InterNetMessage).ReivceInsert(cmRecv);
                            break;
                        case msgCommand.EditData:
                            // Only a password-update result for the client main window goes to
                            // that window; every other edit result goes to App.objMsgRecv.
                            if (cmRecv.target == "MainWindowClient" && mWinClnt != null && cmRecv.methodName == "UpdatePwd")
                            {
                                mWinClnt.Dispatcher.BeginInvoke(mWinClnt.mothedUpdatePwdRlt, cmRecv);
                            }
                            else
                            {
                                (App.objMsgRecv as InterNetMessage).ReivceEdit(cmRecv);
                            }
                            break;
                        case msgCommand.DeleteData:
                            (App.objMsgRecv as InterNetMessage).ReivceDelete(cmRecv);
                            break;
                        case msgCommand.CheckRepeat:
                            (App.objMsgRecv as InterNetMessage).ReivceCheckRepeat(cmRecv);
                            break;
                        case msgCommand.Login:
                            // App.isAdmin chooses which login window receives the result, so the
                            // matching login field must have been set by the constructor.
                            if (App.isAdmin)
                            {
                                login.Dispatcher.BeginInvoke(login.mothedLogin, cmRecv);
                            }
                            else
                            {
                                loginClnt.Dispatcher.BeginInvoke(loginClnt.mothedLogin, cmRecv);
                            }
                            break;
                        case msgCommand.ReConnect:
                            //连接重连
                            isSendUserInfo = true;
                                // StartupUri shows which login flow started the app. isRecon is
                                // raised only when that login window and its main window are both
                                // hidden.
                                if ((App.app.StartupUri.OriginalString.IndexOf("Login.xaml") != -1) && !login.IsVisible && (mWin == null || !mWin.IsVisible))
                                {
                                    isRecon = true;
                                }
                                else if (App.app.StartupUri.OriginalString.IndexOf("LogimivaLia.xaml") != -1 && !loginClnt.IsVisible && (mWinClnt == null || !mWinClnt.IsVisible))
                                {
                                    isRecon = true;
                                }
                                if (mWin != null)
                                {
                                    mWin.Dispatcher.BeginInvoke(mWin.m_dDataState, false, cmRecv);
                                }
                                if (mWinClnt != null)
                                {
                                    mWinClnt.Dispatcher.BeginInvoke(mWinClnt.m_dDataState, false, cmRecv);
                                }
                            break;
                        case msgCommand.GetNotice:
                            // aryList[0] is added as-is; if it is not a MessageServer, the as cast
                            // adds null.
                            MessageServer ms = cmRecv.aryList[0] as MessageServer;
                            lstMsgSvr.Add(ms);
                            break;
                        case msgCommand.AlertLogin:
                            // Cleared before the prompt so that the confirming Send below is not
                            // refused as a request still in progress.
                            blnRecvFinish = true;
                            if (cmRecv.methodName == "login")
                            {
                                if (loginClnt != null && loginClnt.IsVisible)
                                {
                                    // Invoke waits for the user's answer, so the receive thread is
                                    // held until the dialog closes.
                                    object obj = loginClnt.Dispatcher.Invoke(
                                        new TCPClient.HandleMessageBoxShow(loginClnt.ShowMessage), "该用户已经在其它地点登录,早否继续？",
                                        "警告",
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Hand);

                                    if (obj.ToString() == "Yes")
                                    {

                                        // The confirmation echoes the server's aryList and
                                        // methodName back as a request.
                                        ClassMsg newCm = new ClassMsg();
                                        newCm.cmd = msgCommand.AlertLogin;
                                        newCm.mtype = msgType.SendRequest;
                                        newCm.aryList = cmRecv.aryList;
                                        newCm.methodName = cmRecv.methodName;
                                        byte[] bck = DataModule.Method.Method.GetBinaryFormatData(newCm);

                                        try
                                        {
                                            // Uses the default manual mode, so it is dropped while
                                            // isSendUserInfo is false or the client is offline.
                                            Send(bck);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                            }
                            break;
                        case msgCommand.Exit:
                            // Set before Close so that the Closed handler's call to
                            // againConnectToServer returns without reconnecting.
                            exitConnect = true;
                            tcpSession.Close();
                            // The message goes to the first visible window in this order: client
                            // main, select, client login, large-data.
                            if (mWinClnt != null && mWinClnt.IsVisible)
                            {
                                object obj = mWinClnt.Dispatcher.Invoke(
                                        new TCPClient.HandleMessageBoxShow(mWinClnt.ShowMessage), cmRecv.msgRlt,
                                        "警告",
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand);
                            }
                            else if (mWinSelect != null && mWinSelect.IsVisible)
                            {
                                object obj = mWinSelect.Dispatcher.Invoke(
                                        new TCPClient.HandleMessageBoxShow(mWinSelect.ShowMessage), cmRecv.msgRlt,
                                        "警告",
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand);
                            }
                            else if (loginClnt != null && loginClnt.IsVisible)
                            {
                                object obj = loginClnt.Dispatcher.Invoke(
                                        new TCPClient.HandleMessageBoxShow(loginClnt.ShowMessage), cmRecv.msgRlt,
                                        "警告",
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand);
                            }
                            else if (mainWinLarge != null && mainWinLarge.IsVisible)
                            {
                                object obj = mainWinLarge.Dispatcher.Invoke(
                                        new TCPClient.HandleMessageBoxShow(mainWinLarge.ShowMessage), cmRecv.msgRlt,
                                        "警告",
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand);
                            }
                            // Ends the process only after the synchronous dialog above has been
                            // closed.
                            Environment.Exit(0);
                            break;
                    }
                }
            }
        }

        //客户端发送消息
        public void Send(byte[] bySend, bool isManualAction = true)
        {
            // Manual sends, the default, are refused while offline or before reconnect is
            // confirmed. Internal sends pass false to skip those checks. Every send is refused
            // while a reply is still pending.
            Console.WriteLine(bySend.Length);
            if (isManualAction && !isSendUserInfo)
            {
                // Returns without any UI change; this happens while the server has not yet
                // answered ReConnect.
                return;
            }
            // While offline, the busy indicators are closed and the offline message is shown on
            // the client window, instead of sending.
            if (isManualAction && blnOffLined)
            {
                Console.WriteLine("网络已中断！");
                if (mWinClnt != null)
                {
                    mWinClnt.Dispatcher.BeginInvoke(mWinClnt.mothedCloseRequestBar);
                }
                closeDataStateWindow();
                if (mWinClnt != null)
                {
                    if (!mWinClnt.isRunningMsg)
                    {
                        if (mWinClnt.IsVisible == true)
                        {
                            mWinClnt.Dispatcher.BeginInvoke(mWinClnt.mothedNetWorkState, false, App.offLineMsg);
                        }
                    }
                }
                return;
            }
            // Requests are not queued: a second send before the reply arrives is dropped.
            if (blnRecvFinish == false)
            {
                Console.WriteLine("上次数据还在请求中，请稍候！");
                return;
            }

            closeDataStateWindow();
            // Cleared before anything is written, so another send cannot start in between; the
            // reply or the Closed handler sets it again.
            blnRecvFinish = false;
            if (mWin != null)
            {
                mWin.Dispatcher.BeginInvoke(mWin.m_dDataState, true, null);
            }
            if (mWinClnt != null)       
            {
                mWinClnt.Dispatcher.BeginInvoke(mWinClnt.m_dDataState, true, null);
            }

            byte[] bySendTemp;

            if (!blnIsCheck)
            {
                // Both lists come from the same WMI enumeration of IP-enabled adapters, so equal
                // indexes are taken to be the same adapter. The socket's local address picks the
                // entry; if none matches, IP and MAC are sent empty.
                List<string> lstMacs = this.GetMacAddress();
                List<string> lstLocalIps = this.GetIPAddress();
                string szMac = "";
                string szLocalIP = "";
                string localip = ((IPEndPoint)tcpSession.LocalEndPoint).Address.ToString();
                for (int i = 0; i < lstLocalIps.Count; i++)
                {
                    if (lstLocalIps[i] == localip)
                    {
                        szMac = lstMacs[i];
                        szLocalIP = lstLocalIps[i];
                        break;
                    }
                }

                blnIsCheck = true;

                byte[] flag = System.Text.Encoding.UTF8.GetBytes(ServerClientParms.protocolHeader);
                byte[] ip = System.Text.Encoding.UTF8.GetBytes(szLocalIP);
                byte[] mac = System.Text.Encoding.UTF8.GetBytes(szMac);

                // ip.Length and mac.Length cancel out, so the size is flag.Length + iIPLen +
                // iMacLen. The IP sits at offset flag.Length and the MAC at flag.Length + iIPLen,
                // each followed by zero padding.
                bySendTemp = new byte[flag.Length + ip.Length + mac.Length + (ServerClientParms.iIPLen - ip.Length) + (ServerClientParms.iMacLen - mac.Length)];

                Buffer.BlockCopy(flag, 0, bySendTemp, 0, flag.Length);
                Buffer.BlockCopy(ip, 0, bySendTemp, flag.Length, ip.Length);
                Buffer.BlockCopy(mac, 0, bySendTemp, flag.Length + ServerClientParms.iIPLen, mac.Length);

                try
                {
                    tcpSession.Send(bySendTemp, 0, bySendTemp.Length);
                }
                catch (Exception exClosed)
                {
                    closeDataStateWindow();
                    // On failure the session is closed, which raises Closed and resets
                    // blnRecvFinish and the other gates. Only manual sends show a message box.
                    tcpSession.Close();
                    writeErrLog(exClosed.Message);
                    if (isManualAction)
                    {
                        MessageBox.Show("网络连接错误！");
                    }
                    return;
                }
            }
            // Payload bytes per frame; with the 4-byte length prefix, a full frame is 1024 bytes.
            int packs = 1020;

            for (int i = 0; i < bySend.Length; i++)
            {
                bySendTemp = new byte[1024];

                // Example for 2500 bytes: frames carry 1020, 1020, then 460 bytes (a 464-byte
                // frame). A 1020-byte payload is taken as the last frame at once. An empty payload
                // sends only the terminator.
                if (i + packs > bySend.Length - 1)
                {
                    packs = bySend.Length - i;
                    bySendTemp = new byte[4 + packs];
                }

                // The prefix is the chunk length as a 4-byte int in the machine's byte order.
                byte[] byteCount = BitConverter.GetBytes(packs);

                Buffer.BlockCopy(byteCount, 0, bySendTemp, 0, 4);

                Buffer.BlockCopy(bySend, i, bySendTemp, 4, packs);

                try
                {
                    tcpSession.Send(bySendTemp, 0, bySendTemp.Length); //建立通讯连接 
                }
                catch (Exception exClose)
                {
                    closeDataStateWindow();
                    tcpSession.Close();
                    writeErrLog(exClose.Message);
                    if (isManualAction)
                    {
                        MessageBox.Show("网络连接错误！");
                    }
                    return;
                }
                // Together with the loop's i++, this moves i forward by exactly packs bytes.
                i += packs;
                i--;
            }

            //发送完成信号
            byte[] finish = BitConverter.GetBytes(0);
            try
            {
                tcpSession.Send(finish, 0, finish.Length);
            }
            catch (Exception exCloseInner)
            {
                closeDataStateWindow();
                tcpSession.Close();
                writeErrLog(exCloseInner.Message);
                if (isManualAction)
                {
                    MessageBox.Show("网络连接错误！");
                }
            }
        }

        //关闭数据状态窗口
        private void closeDataStateWindow()
        {
            // BeginInvoke queues the hide without waiting, so callers on socket threads are not
            // held by the UI.
            if (mWin != null)
            {
                mWin.Dispatcher.BeginInvoke(mWin.m_dDataState, false, null);
            }
            if (mWinClnt != null)
            {
                mWinClnt.Dispatcher.BeginInvoke(mWinClnt.m_dDataState, false, null);
            }
        }

        /// <summary>
        /// 记录错误信息
        /// </summary>
        /// <param name="Message">错误信息</param>
        /// <param name="isFromControl">是否是手动上报错误信息</param>
        public void writeErrLog(string Message, bool isFromControl = false)
        {
            // Stays null when no screenshot was asked for or capturing it failed; the report is
            // still sent without an image.
            byte[] bitsScreen = null;
            try
            {
                if (isFromControl)
                {
                    bitsScreen = getScreenByte();
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // err.txt is a relative path, so it is appended in the process's current
                // directory; any I/O error is ignored.
                FileStream fsErr = new FileStream("err.txt", FileMode.Append);
                StreamWriter swErr = new StreamWriter(fsErr);
                swErr.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n" + Message + "\r\n");
                swErr.Close();
                swErr.Dispose();
                fsErr.Close();
                fsErr.Dispose();
            }
            catch (Exception)
            {
            }

            // Only hand-reported errors go to the server; errors logged by the receive and send
            // paths stay in the file.
            if (isFromControl)
            {
                try
                {
                    ClassMsg cm = new ClassMsg();
                    cm.cmd = msgCommand.UserPost;
                    cm.mtype = msgType.SendRequest;
                    cm.aryList.Add(Message);
                    cm.bBinary = bitsScreen;
                    byte[] bck = DataModule.Method.Method.GetBinaryFormatData(cm);
                    // Sent as an internal request, so it goes even while offline. It is still
                    // dropped if another request is pending.
                    Send(bck,false);
                }
                catch (Exception)
                {
                }
                closeDataStateWindow();
                // No reply is awaited for the report, so the busy indicator and the send gate are
                // released at once.
                blnRecvFinish = true;
            }
        }

        //获取屏幕图像
        private byte[] getScreenByte()
        {
            // Only the primary screen is captured, at its full pixel size, starting from the
            // top-left corner.
            int iWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            int iHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            MemoryStream ms = new MemoryStream();

            System.Drawing.Image img = new System.Drawing.Bitmap(iWidth, iHeight);

            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(img);

            graphics.CopyFromScreen(new System.Drawing.Point(0, 0), new System.Drawing.Point(0, 0), new System.Drawing.Size(iWidth, iHeight));

            // JPEG keeps the screenshot attached to the error report small.
            img.Save(ms, ImageFormat.Jpeg);

            byte[] imgByte = ms.ToArray();

            ms.Close();
            ms.Dispose();

            return imgByte;
        }

        //获取错误日志文本
        private string getErrContent()
        {
            FileStream fs;
            StreamReader reader;
            string strUnsend;
            try
            {
                // Returns the whole log, or an empty string if the file is missing or cannot be
                // opened.
                fs = new FileStream("err.txt", FileMode.Open);
                reader = new StreamReader(fs);
                strUnsend = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
                fs.Close();
                fs.Dispose();
                return strUnsend;
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// 获取客户端MAC地址
        /// </summary>
        public List<string> GetMacAddress()
        {
            List<string> lstMac = new List<string>(); 
            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Only IP-enabled adapters are listed, in WMI order, so the list lines up with
                    // GetIPAddress. A WMI failure returns whatever was collected so far.
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        lstMac.Add(mo["MacAddress"].ToString());
                    }
                }
                moc = null;
                mc = null;
            }
            catch
            {

            }
            return lstMac;
        }

        /// <summary>
        /// 获取客户端IP
        /// </summary>
        public List<string> GetIPAddress()
        {
            List<string> lstIPs = new List<string>(); 
            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        System.Array ar;
                        ar = (System.Array)(mo.Properties["IpAddress"].Value);
                        // Only the first address of each adapter is kept, so each adapter gives
                        // exactly one entry and the indexes match GetMacAddress.
                        lstIPs.Add(ar.GetValue(0).ToString());
                    }
                }
                moc = null;
                mc = null;
            }
            catch
            {
            }
            return lstIPs;
        }
    }
}
