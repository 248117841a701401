/*
 * Lets a logged-in user pick a farm, or first choose an entry mode, and then asks the server for
 * that farm's data. Window_Loaded fills lst from dtPigFarm and preselects the farm stored on
 * App.mainWin. btnSel_Click checks the farm's usage period, warns when little remains, records the
 * choice and sends a SelectData request through App.tcpClient. getFunctionRlt takes the reply,
 * copies its tables into App's static fields and ends the dialog with a true result, or closes it
 * when the reply is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using DataModule.Method;

using SuperSocket.ClientEngine;

namespace midaVo
{
    /// <summary>
    /// WinSelect.xaml 的交互逻辑
    /// </summary>
    public partial class WinSelect : Window
    {
        public delegate void HandlerGetFunctionRlt(DataModule.ClassMsg cmRecv);

        /// <summary>
        /// Must be set before the window loads, since Window_Loaded reads its farmCode and farmName
        /// columns.
        /// </summary>
        public DataTable dtPigFarm = null;

        public HandlerGetFunctionRlt mothedGetFunctionRlt = null;
        public WinSelect()
        {
            InitializeComponent();
            App.tcpClient.mWinSelect = this;
            
            mothedGetFunctionRlt = new HandlerGetFunctionRlt(getFunctionRlt);
        }

        public MessageBoxResult ShowMessage(string msg, string caption, MessageBoxButton btn, MessageBoxImage icon)
        {
            return MessageBox.Show(this, msg, caption, btn, icon);
        }

        public void getFunctionRlt(DataModule.ClassMsg cmRecv)
        {
            App.clearCacheData();

            if (cmRecv.aryList.Count != 0)
            {
                // The first item must be a dictionary holding every key read below; a missing key
                // throws KeyNotFoundException, and an item of another type leaves dic null.
                Dictionary<string, DataTable> dic = cmRecv.aryList[0] as Dictionary<string, DataTable>;

                App.dt_PigFarm = dic["PigFarm"];
                App.dt_t_codeValue = dic["t_codeValue"];

                App.dt_t_yard = dic["t_yard"];
                App.dt_t_employee = dic["t_employee"];
                App.dt_t_department = dic["t_department"];

                App.dt_t_batchHistory = dic["t_batchHistory"];
                App.dt_t_farrowing_last = dic["t_farrowing_last"];
                App.dt_t_mating_last = dic["t_mating_last"];

                App.dt_t_supplier = dic["t_supplier"];
                App.dt_t_materiel = dic["t_materiel"];
                App.dt_t_feedMateriel = dic["t_feedMateriel"];
                
                App.dt_find_warningRemind = dic["find_warningRemind"];
                App.dt_find_DaysLivestockOfRoomNumber = dic["find_DaysLivestockOfRoomNumber"];
                App.dt_find_DaysLivestockOfGoodPigOfRoomNumber = dic["find_DaysLivestockOfGoodPigOfRoomNumber"];

                // Setting DialogResult to true ends a window shown by ShowDialog with that result;
                // the Close in the else branch leaves it unset, so ShowDialog returns false.
                DialogResult = true;
            }
            else
            {
                Close();
            }
        }

        
        

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }

        private void btnSel_Click(object sender, RoutedEventArgs e)
        {
            if (App.tcpClient.blnOffLined == true)
            {
                MessageBox.Show(this, "当前无网络，无法操作！", "警告", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Looks up the usage-period row for the selected farm; endTime is kept as text and
            // parsed on each read, and when no row matches, every expiry check below is skipped.
            IEnumerable<DataRow> rows = App.dt_sys_copyright.AsEnumerable().Where(c => c.Field<string>("farmCode") == lst.SelectedValue.ToString());
            if (rows.Count() != 0)
            {
                //判断猪场是否过期
                if (App.dtNowTime >= Convert.ToDateTime(rows.ElementAt(0).Field<string>("endTime")))
                {
                    MessageBox.Show("您在该猪场的使用期限已过期,请付费后使用！", "警告", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // Warnings appear only when ten days or less remain, shown in days, then hours,
                // then seconds: 3.6 days left shows 4 days, 0.5 days falls through to hours and
                // shows 12, and 0.5 hours falls through to seconds and shows 1800. Decimal.Round
                // rounds halves to even, so 2.5 days shows 2.
                double dTimes = (Convert.ToDateTime(rows.ElementAt(0).Field<string>("endTime")) - App.dtNowTime).TotalDays;

                if (dTimes <= 10)
                {
                    if (dTimes >= 1)
                    {
                        MessageBox.Show("您在该猪场的使用期限只剩下 " + Decimal.Round((decimal)dTimes).ToString() + " 天，请及时付费！", "警告", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        dTimes = (Convert.ToDateTime(rows.ElementAt(0).Field<string>("endTime")) - App.dtNowTime).TotalHours;
                        if (dTimes >= 1)
                        {
                            MessageBox.Show("您在该猪场的使用期限只剩下 " + Decimal.Round((decimal)dTimes).ToString() + " 小时，请及时续费！", "警告", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        else
                        {
                            dTimes = (Convert.ToDateTime(rows.ElementAt(0).Field<string>("endTime")) - App.dtNowTime).TotalSeconds;
                            MessageBox.Show("您在该猪场的使用期限只剩下 " + Decimal.Round((decimal)dTimes).ToString() + " 秒，请及时续费！", "警告", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                }
                
            }

            // Stored before sending so that Window_Loaded in a later instance preselects this
            // farm.
            App.mainWin.selectFarmCode = lst.SelectedValue.ToString();

            DataModule.ClassMsg cmSend = new DataModule.ClassMsg();
            cmSend.cmd = DataModule.msgCommand.SelectData;
            cmSend.mtype = DataModule.msgType.SendRequest;
            cmSend.msgRltDisplay = false;
            cmSend.source = this.GetType().Name;
            // The request names the server handler by target and methodName and carries the farm
            // code as its only argument dictionary.
            cmSend.target = "jnDataServer.Control.Client.GetFunction";
            cmSend.methodName = "AtWinSelect";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", lst.SelectedValue.ToString());
            cmSend.aryList.Add(dic);

            byte[] sendBuffer = DataModule.Method.Method.GetBinaryFormatData(cmSend);

            try
            {
                // If sending throws, the message is shown and the window stays as it was, so the
                // user can try again.
                App.tcpClient.Send(sendBuffer,true);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                return;
            }

            // Shrinking to zero size hides the window while it stays open for the reply, which
            // getFunctionRlt answers by setting DialogResult or closing.
            this.MaxHeight = 0;
            this.MaxWidth = 0;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化猪场列表
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Keeps one entry per farmCode with the first row's farmName; rows F1/A, F1/B, F2/C
            // give F1 to A and F2 to C.
            for (int i = 0; i < dtPigFarm.Rows.Count; i++)
            {
               
                IEnumerable<string> ieRows = dic.Keys.Where(c => c == dtPigFarm.Rows[i]["farmCode"].ToString());
                if (ieRows.Count() == 0)
                {
                    dic.Add(dtPigFarm.Rows[i]["farmCode"].ToString(), dtPigFarm.Rows[i]["farmName"].ToString());
                }
            }

            // Each item is a KeyValuePair, so the farm name is shown and the farm code becomes
            // SelectedValue.
            lst.ItemsSource = dic;
            lst.DisplayMemberPath = "Value";
            lst.SelectedValuePath = "Key";

            #region 自动定位
            if (App.mainWin.selectFarmCode != "")
            {
                // Relies on lst.Items following the dictionary's own enumeration order; a stored
                // code that is not in the list leaves nothing selected.
                for (int i = 0; i < lst.Items.Count; i++)
                {
                    if (dic.ElementAt(i).Key == App.mainWin.selectFarmCode)
                    {
                        lst.SelectedIndex = i;
                    }
                }
            }
            else if (lst.Items.Count != 0)
            {
                lst.SelectedIndex = 0;
            }

            #endregion

            int ct = 0;
            if (App.dt_CurrentUserAllPigFarm != null && App.dt_CurrentUserAllPigFarm.Rows.Count != 0)
            {
                // ct is the number of distinct farm codes the current user has.
                ct = App.dt_CurrentUserAllPigFarm.AsEnumerable().Select(c => c.Field<string>("farmCode")).Distinct().Count();
            }
            // Users with userType 总管理员, clientLevel admin, or more than one farm see the mode
            // choice first; App.UserInfo must have at least one row.
            if (App.UserInfo.Rows[0]["userType"].ToString() == "总管理员" || App.UserInfo.Rows[0]["clientLevel"].ToString() == "admin" || ct > 1)
            {
                tbTitle.Text = "选择进入模式：";
                spSelectPigFarm.Visibility = Visibility.Collapsed;
                spSelectInMode.Visibility = Visibility.Visible;
            }
            

        }

        private void btnLargeDataAnalysis_Click(object sender, RoutedEventArgs e)
        {
            Close();

            //设置关闭时不退出，跳过关闭程序弹出框
            App.tcpClient.blnRecvFinish = true;

            midaVo.LargeDataAnalysis.WinLargeDataAnalysis win = new midaVo.LargeDataAnalysis.WinLargeDataAnalysis();
            win.ShowDialog();
        }

        private void btnSinglePigFarm_Click(object sender, RoutedEventArgs e)
        {
            tbTitle.Text = "猪场列表：";
            spSelectPigFarm.Visibility = Visibility.Visible;
            spSelectInMode.Visibility = Visibility.Collapsed;
        }
    }
}
