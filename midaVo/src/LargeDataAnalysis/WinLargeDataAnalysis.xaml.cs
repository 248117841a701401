/*
 * Hosts analysis report pages in the frame frmMod, with a row of module buttons and a strip of
 * closable history tabs. On load the window fills the work area and gives each module button a
 * relative page path in its Tag. A click passes that path and the button caption to
 * changePageSource, which adds or reselects a tab through setHistoryHead, navigates frmMod and
 * highlights the matching button. Each tab is a Border in bdHistory whose Tag holds its URL, and
 * bdCur points to the selected tab. Clicking a tab's close image only sets blnClose and bdClose;
 * the tab's own bd_MouseUp then removes it and selects a neighbour. isMax and ptPre drive the
 * maximize/restore toggle.
 */
using midaVo.Method;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace midaVo.LargeDataAnalysis
{
    public partial class WinLargeDataAnalysis : Window
    {
        /// <summary>
        /// 网络状态
        /// </summary>
        /// <param name="state">网络状态</param>
        /// <param name="netMsg">网络信息</param>
        public delegate void HandlerNetWorkState(bool state, string netMsg);

        #region 成员变量

        /// <summary>
        /// 网络状态
        /// </summary>
        public HandlerNetWorkState mothedNetWorkState;

        /// <summary>
        /// 是否最大化状态
        /// </summary>
        private bool isMax = true;

        /// <summary>
        /// 窗体位置
        /// </summary>
        private Point ptPre = new Point(0, 0);

        /// <summary>
        /// 当前的border
        /// </summary>
        private Border bdCur;

        /// <summary>
        /// 关闭的border
        /// </summary>
        private Border bdClose;

        /// <summary>
        /// 关闭标识
        /// </summary>
        private bool blnClose = false;

        #endregion

        #region 构造函数

        public WinLargeDataAnalysis()
        {
            InitializeComponent();
            // Binds the public delegate to NetWorkState, so any code holding this window can push
            // a network status through the field.
            mothedNetWorkState = NetWorkState;
        }

        #endregion

        #region 方法

        public MessageBoxResult ShowMessage(string msg, string caption, MessageBoxButton btn, MessageBoxImage icon)
        {
            // Passing this window as owner makes the message box modal to it.
            return MessageBox.Show(this, msg, caption, btn, icon);
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Environment.Exit ends the whole process with code 0, not only this window, so any
            // other open windows close as well.
            Environment.Exit(0);
        }

        /// <summary>
        /// 更新网络状态
        /// </summary>
        /// <param name="state">网络状态</param>
        /// <param name="netMsg">网络状态信息</param>
        public void NetWorkState(bool state, string netMsg)
        {
            // The notice text is always replaced; only the colour depends on state: true takes
            // App.onLineForeColor and false takes App.offLineForeColor.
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
        /// 窗体最小化
        /// </summary>
        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                // Failures are written through App.tcpClient.writeErrLog with the class name and
                // method name ahead of the exception message.
                App.tcpClient.writeErrLog("模块：" + this.GetType().Name + "\r\n方法:btnMin_Click\r\n" + ex.Message, true);
            }
        }

        /// <summary>
        /// 窗体加载成功
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Placing the window at 0,0 with the exact work-area size is what Border_SizeChanged
            // treats as maximized, which matches isMax starting as true.
            this.Left = 0;
            this.Top = 0;
            this.Height = SystemParameters.WorkArea.Height;
            this.Width = SystemParameters.WorkArea.Width;
            // Stores this window on App.tcpClient.mainWinLarge.
            App.tcpClient.mainWinLarge = this;

            // Each Tag is a relative page path. The same string is the navigation URI, the
            // App.dicUriSource key, the history tab's Tag and the key that picks which button to
            // highlight. A button whose Tag stays null does nothing when clicked.
            btnSowsDayLivestock.Tag = "Pages/PageSowsDayLivestock.xaml";
            btnGoodPigDayLivestock.Tag = "Pages/PageGoodPigDayLivestock.xaml";
            btnStockofDay.Tag = "Pages/PageStockofDay.xaml";
            btnProductionIndex.Tag = "Pages/PageProductionIndex.xaml";
            btnProductionSimpleTable.Tag = "Pages/PageProductionSimpleTable.xaml";
            btnSowsAttendance.Tag = "Pages/PageSowsAttendance.xaml";
            // The three active-user paths contain "ActiveUserAnalysis", which makes
            // changePageSource highlight btnActiveUser instead of these buttons.
            btnInputDataCount.Tag = "Pages/ActiveUserAnalysis/PageInputDataCount.xaml";
            btnOnlineTimes.Tag = "Pages/ActiveUserAnalysis/PageOnlineTimesLength.xaml";
            btnLoginCount.Tag = "Pages/ActiveUserAnalysis/PageLoginedCount.xaml";
        }

        /// <summary>
        /// 更改显示范围
        /// </summary>
        public void changePageSource(string url, string head, bool setHistory = true, bool allowRepeat = false)
        {
            // bd_MouseUp passes setHistory false when it reselects an existing tab, so the tab
            // strip is neither searched nor extended a second time.
            if (setHistory)
            {
                setHistoryHead(url, head, allowRepeat);
            }

            // Filters App.dicUriSource to the entry whose key equals url. If one exists, its
            // stored object is navigated to directly and that instance is reused; otherwise the
            // page is loaded fresh from the relative URI.
            Dictionary<string, object> dicTemp = App.dicUriSource.Where(c => c.Key == url).ToDictionary(k => k.Key, v => v.Value);
            if (dicTemp.Count != 0)
            {
                frmMod.Navigate(dicTemp.ElementAt(0).Value);
            }
            else
            {
                frmMod.Source = new Uri(url, UriKind.Relative);
            }

            // Drops one back-journal entry after navigating, so the frame journal does not
            // accumulate; the tabs in bdHistory serve as the navigation history.
            if (frmMod.CanGoBack)
            {
                frmMod.RemoveBackEntry();
            }

            // Restyles every child of spBtnModels. For an ActiveUserAnalysis URL only
            // btnActiveUser gets red text and a 1-pixel red border. Otherwise the button whose Tag
            // equals url gets that style. For example, "Pages/PageStockofDay.xaml" marks
            // btnStockofDay and resets all others to black text with no border.
            for (int i = 0; i < spBtnModels.Children.Count; i++)
            {
                Button btn = spBtnModels.Children[i] as Button;
                if (url.IndexOf("ActiveUserAnalysis") != -1)
                {
                    if (btn.Name == "btnActiveUser")
                    {
                        btn.Foreground = App.redBordBrush;
                        btn.BorderThickness = new Thickness(1);
                        btn.BorderBrush = App.redBordBrush;
                    }
                    else
                    {
                        btn.Foreground = App.blackBordBrush;
                        btn.BorderThickness = new Thickness(0);
                        btn.BorderBrush = null;
                    }
                }
                else
                {
                    if (btn.Tag != null && btn.Tag.ToString() == url)
                    {
                        btn.Foreground = App.redBordBrush;
                        btn.BorderThickness = new Thickness(1);
                        btn.BorderBrush = App.redBordBrush;
                    }
                    else
                    {
                        btn.Foreground = App.blackBordBrush;
                        btn.BorderThickness = new Thickness(0);
                        btn.BorderBrush = null;
                    }
                }
            }
        }

        /// <summary>
        /// 设置历史头
        /// </summary>
        private void setHistoryHead(string url, string text, bool allowRepeat)
        {
            // Looks for an existing tab. With allowRepeat the tab is matched by its title text
            // (head); otherwise it is matched by its Tag URL. The first match becomes selected and
            // the method returns without adding a tab.
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                if (allowRepeat)
                {
                    // Follows the fixed tab layout built below: Border, then StackPanel, then
                    // child 0, the title TextBlock.
                    string txt = (((((bdHistory.Children[i] as Border).Child as StackPanel).Children[0]) as TextBlock)).Text;
                    if (txt == text)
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

            // Builds a new tab: a Border with rounded top corners holding a horizontal StackPanel.
            // The title TextBlock sits at index 0 and the close Image at index 1, and the hover,
            // close and selection handlers all rely on these positions.
            StackPanel spHistoryItem = new StackPanel();
            Border bd = new Border();
            spHistoryItem.Orientation = Orientation.Horizontal;
            spHistoryItem.HorizontalAlignment = HorizontalAlignment.Center;

            bd.Margin = new Thickness(2, 0, 0, 0);
            bd.CornerRadius = new CornerRadius(9, 9, 0, 0);
            bd.Width = 100;
            bd.Height = 25;
            bd.VerticalAlignment = VerticalAlignment.Bottom;
            bd.HorizontalAlignment = HorizontalAlignment.Left;
            bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
            bd.BorderThickness = new Thickness(1, 1, 1, 0);
            bd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
            // MouseUp either selects the tab or completes a close started on its image; the move
            // and leave handlers show and hide the close image.
            bd.MouseUp += bd_MouseUp;
            bd.MouseMove += bd_MouseMove;
            bd.MouseLeave += bd_MouseLeave;

            TextBlock tb = new TextBlock();
            tb.FontSize = 12;
            tb.Text = text;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.HorizontalAlignment = HorizontalAlignment.Center;
            tb.Foreground = new SolidColorBrush(Colors.White);

            Image img = new Image();
            // The close image starts collapsed and appears only while the mouse is over its tab.
            BitmapImage bitimg = new BitmapImage(new Uri("Pack://application:,,,/midaVo;component/PicResource/closeHeader.png"));
            img.Source = bitimg;
            img.Width = 13;
            img.Height = 7;
            img.HorizontalAlignment = HorizontalAlignment.Right;
            img.Margin = new Thickness(0, -3, -13, 0);
            // The image's handler only records the close request. Because MouseUp bubbles from the
            // Image through the StackPanel to the Border, bd_MouseUp runs afterwards and does the
            // removal.
            img.MouseUp += imgClose_MouseUp;
            img.Cursor = Cursors.Hand;
            img.Visibility = Visibility.Collapsed;

            spHistoryItem.Children.Add(tb);
            spHistoryItem.Children.Add(img);
            bd.Child = spHistoryItem;
            // New tabs are appended, so bdHistory keeps tabs in creation order. This order decides
            // which neighbour is chosen when a tab closes.
            bdHistory.Children.Add(bd);
            bd.Tag = url;

            // Resets every tab to the unselected colours (#68A0FF background, white text), then
            // gives the new tab the selected colours: white background and #68A0FF text.
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                Border bdHistoryLeft = bdHistory.Children[i] as Border;
                bdHistoryLeft.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                (((bdHistoryLeft.Child as StackPanel).Children[0]) as TextBlock).Foreground = new SolidColorBrush(Colors.White);
            }

            bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            ((bd.Child as StackPanel).Children[0] as TextBlock).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
            // The new tab becomes the current one, which bd_MouseMove uses to choose the close
            // icon.
            bdCur = bd;
        }

        /// <summary>
        /// 鼠标移除历史的头
        /// </summary>
        private void bd_MouseLeave(object sender, MouseEventArgs e)
        {
            Border bd = sender as Border;
            StackPanel sp = bd.Child as StackPanel;
            // Index 1 is the close image; hiding it when the mouse leaves keeps it visible only on
            // the tab under the mouse.
            if (sp.Children[1].Visibility == Visibility.Visible)
            {
                sp.Children[1].Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 鼠标移动到历史的头
        /// </summary>
        private void bd_MouseMove(object sender, MouseEventArgs e)
        {
            Border obj = sender as Border;
            StackPanel sp = obj.Child as StackPanel;
            Image img = sp.Children[1] as Image;
            // The selected tab (bdCur) gets closeHeader.png and any other tab gets
            // closeHeaderWhite.png. The image is rebuilt on each move so it follows changes of
            // selection.
            if (obj != bdCur)
            {
                img.Source = new BitmapImage(new Uri("Pack://application:,,,/midaVo;component/PicResource/closeHeaderWhite.png"));
            }
            else
            {
                img.Source = new BitmapImage(new Uri("Pack://application:,,,/midaVo;component/PicResource/closeHeader.png"));
            }

            if (sp.Children[1].Visibility == Visibility.Collapsed)
            {
                sp.Children[1].Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 历史的头闭合
        /// </summary>
        private void imgClose_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // No removal happens here; the flag and bdClose are read by bd_MouseUp on the Border
            // that contains this image, reached through the image's StackPanel parent.
            blnClose = true;
            Image img = sender as Image;
            StackPanel sp = img.Parent as StackPanel;
            bdClose = sp.Parent as Border;
        }

        /// <summary>
        /// 设置历史当前选项
        /// </summary>
        private void setCurrentSel(Border bd)
        {
            // Same colour reset as in setHistoryHead: all tabs become unselected, then bd gets the
            // selected colours. No navigation happens here.
            bdCur = bd;
            for (int i = 0; i < bdHistory.Children.Count; i++)
            {
                Border bdHistoryLeft = bdHistory.Children[i] as Border;
                bdHistoryLeft.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                ((bdHistoryLeft.Child as StackPanel).Children[0] as TextBlock).Foreground = new SolidColorBrush(Colors.White);
            }

            bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            ((bd.Child as StackPanel).Children[0] as TextBlock).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
        }

        /// <summary>
        /// 历史鼠标抬起
        /// </summary>
        private void bd_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Close path. The flag is cleared first so the recursive bd_MouseUp call below takes
            // the select branch. The loop finds bdClose's index and picks the next tab, or else
            // the previous one. For tabs A, B, C: closing B selects C, closing C selects B, and
            // closing a lone tab selects nothing and resets every module button.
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
                            for (int j = 0; j < spBtnModels.Children.Count; j++)
                            {
                                Button btn = spBtnModels.Children[j] as Button;
                                btn.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                                btn.BorderThickness = new Thickness(0);
                                btn.BorderBrush = null;
                            }
                        }

                        break;
                    }
                }

                // Drops the cached page for this URL, so reopening it loads a fresh page, then
                // removes the tab. This runs after the loop because the neighbour search needs
                // bdClose still in the collection.
                App.dicUriSource.Remove(bdClose.Tag.ToString());
                bdHistory.Children.Remove(bdClose);

                if (bdTemp != null)
                {
                    setCurrentSel(bdTemp);
                    // Reenters with blnClose already false, so the else branch navigates to the
                    // neighbour's Tag URL without touching history; the null event args are never
                    // read there.
                    bd_MouseUp(bdTemp, null);
                }
                else
                {
                    // With no tabs left, the frame is emptied.
                    frmMod.Content = null;
                }
            }
            else
            {
                Border bd = sender as Border;
                // Plain tab click: mark it current, repaint all tabs and navigate to its stored
                // URL with setHistory false, so the tab strip is left unchanged.
                bdCur = bd;
                for (int i = 0; i < bdHistory.Children.Count; i++)
                {
                    Border bdHistoryLeft = bdHistory.Children[i] as Border;
                    bdHistoryLeft.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                    ((bdHistoryLeft.Child as StackPanel).Children[0] as TextBlock).Foreground = new SolidColorBrush(Colors.White);
                }

                bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
                ((bd.Child as StackPanel).Children[0] as TextBlock).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#68A0FF"));
                changePageSource(bd.Tag.ToString(), "", false, false);
            }
        }

        /// <summary>
        /// 母猪日生产基本表
        /// </summary>
        private void btnSowsDayLivestock_Click(object sender, RoutedEventArgs e)
        {
            // Shared pattern for module buttons: the Tag is the page URL and the caption becomes
            // the tab title, with allowRepeat false so tabs are matched by URL.
            Button btn = sender as Button;
            if (btn.Tag != null)
            {
                changePageSource(btn.Tag.ToString(), btn.Content.ToString());
            }
        }

        /// <summary>
        /// 商品猪日生产基本表
        /// </summary>
        private void btnGoodPigDayLivestock_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag != null)
            {
                changePageSource(btn.Tag.ToString(), btn.Content.ToString());
            }
        }

        /// <summary>
        /// 生猪存栏明细
        /// </summary>
        private void btnStockofDay_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag != null)
            {
                changePageSource(btn.Tag.ToString(), btn.Content.ToString());
            }
        }

        /// <summary>
        /// 生产指标
        /// </summary>
        private void btnProductionIndex_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag != null)
            {
                changePageSource(btn.Tag.ToString(), btn.Content.ToString());
            }
        }

        /// <summary>
        /// 生产简要
        /// </summary>
        private void btnProductionSimpleTable_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag != null)
            {
                changePageSource(btn.Tag.ToString(), btn.Content.ToString());
            }
        }

        /// <summary>
        /// 活跃用户统计
        /// </summary>
        private void btnActiveUser_Click(object sender, RoutedEventArgs e)
        {
            // Instead of navigating, this button opens a chooser. spBG turns black and spans 2
            // columns by 3 rows of the window grid, and bdSelTargetWindow is placed over the same
            // span.
            btnActiveUser.BorderBrush = App.redBordBrush;
            int col = 2, row = 3;
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, col);
            Grid.SetRowSpan(spBG, row);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdSelTargetWindow, col);
            Grid.SetRowSpan(bdSelTargetWindow, row);
            bdSelTargetWindow.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 活跃用户统计窗口选择关闭
        /// </summary>
        private void btnSelTargetClose_Click(object sender, RoutedEventArgs e)
        {
            // Hides both the backdrop and the chooser; it never reads its arguments, so other
            // handlers call it with nulls.
            spBG.Visibility = Visibility.Collapsed;
            bdSelTargetWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 活跃用户登录次数统计
        /// </summary>
        private void btnLoginCount_Click(object sender, RoutedEventArgs e)
        {
            // Each active-user chooser button navigates like the module buttons and then closes
            // the chooser overlay.
            Button btn = sender as Button;
            if (btn.Tag != null)
            {
                changePageSource(btn.Tag.ToString(), btn.Content.ToString());
            }
            btnSelTargetClose_Click(null, null);
        }

        /// <summary>
        /// 活跃用户在线时间统计
        /// </summary>
        private void btnOnlineTimes_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag != null)
            {
                changePageSource(btn.Tag.ToString(), btn.Content.ToString());
            }
            btnSelTargetClose_Click(null, null);
        }

        /// <summary>
        /// 活跃用户录入数据量统计
        /// </summary>
        private void btnInputDataCount_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Tag != null)
            {
                changePageSource(btn.Tag.ToString(), btn.Content.ToString());
            }
            btnSelTargetClose_Click(null, null);
        }

        /// <summary>
        /// 最大化与还原
        /// </summary>
        private void btnMaxRestore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // isMax true restores: the window moves to ptPre, the last dragged position (0,0
                // until a drag), and shrinks by 150 in each dimension. For example, a 1920×1040
                // work area gives 1770×890. Otherwise it fills the work area again. isMax itself
                // is only reassigned in Border_SizeChanged, from the new size.
                if (isMax)
                {
                    this.Left = ptPre.X;
                    this.Top = ptPre.Y;
                    this.Height = SystemParameters.WorkArea.Height - 150;
                    this.Width = SystemParameters.WorkArea.Width - 150;
                }
                else
                {
                    this.Left = 0;
                    this.Top = 0;
                    this.Height = SystemParameters.WorkArea.Height;
                    this.Width = SystemParameters.WorkArea.Width;
                }
                setMaxRestoreButtonStyle(isMax);

                // The hosted page is passed to CtrlsOper.MaxWindowLargeDataAnalysis only when the
                // frame is visible and holds content.
                if (frmMod.IsVisible && frmMod.Content != null)
                {
                    CtrlsOper.MaxWindowLargeDataAnalysis(frmMod.Content as Page);
                }
            }
            catch (Exception ex)
            {
                App.tcpClient.writeErrLog("模块：" + this.GetType().Name + "\r\n方法:btnMaxRestore_Click\r\n" + ex.Message, true);
            }
        }

        /// <summary>
        /// 窗体拖动
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // e.Source is the element that raised the routed event, so dragging starts only when
            // the press began directly on the StackPanel named spDrag.
            if (e.Source is StackPanel)
            {
                if ((e.Source as StackPanel).Name == "spDrag")
                {
                    try
                    {
                        // DragMove returns after the button is released, and the final position is
                        // then saved in ptPre for restore. Any exception from DragMove, such as
                        // when the left button is no longer pressed, is silently swallowed.
                        DragMove();
                        ptPre.X = this.Left;
                        ptPre.Y = this.Top;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// 改动大小
        /// </summary>
        private void Border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only an exact match with the work-area size counts as maximized. The restored size
            // (work area minus 150) and any other size set isMax to false.
            if (this.Height == SystemParameters.WorkArea.Height && this.Width == SystemParameters.WorkArea.Width)
            {
                isMax = true;
            }
            else
            {
                isMax = false;
            }

            setMaxRestoreButtonStyle(isMax);
        }

        /// <summary>
        /// 改变最大最小化的按钮样式
        /// </summary>
        /// <param name="max">是否满屏</param>
        private void setMaxRestoreButtonStyle(bool max)
        {
            if (max)
            {
                // Styles are looked up in application resources. TryFindResource returns null when
                // a key is missing, which clears the button's explicit style.
                this.btnMaxRestore.Style = (Style)Application.Current.TryFindResource("MainWindowClientRestoreButton");
            }
            else
            {
                this.btnMaxRestore.Style = (Style)Application.Current.TryFindResource("MainWindowClientMaxButton");
            }
        }

        /// <summary>
        /// 母猪考勤表
        /// </summary>
        private void btnSowsAttendance_Click(object sender, RoutedEventArgs e)
        {
            // Same Tag-and-caption navigation as the other module buttons.
            Button btn = sender as Button;
            if (btn.Tag != null)
            {
                changePageSource(btn.Tag.ToString(), btn.Content.ToString());
            }
        }

        #endregion //方法


    }
}
