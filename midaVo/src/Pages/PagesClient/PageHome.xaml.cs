/*
 * Drives the client home page, which has a reminder list, a tabbed grid of yard cards with stock
 * bars, three Visifire charts and a paged event-calendar log. getWillDo fills the reminder list
 * from the first row of App.dt_find_warningRemind. The tab buttons call getContent, which rebuilds
 * the yard cards from App.dt_t_yard and the livestock count tables. Clicking a yard card, or
 * picking a calendar date, serializes a ClassMsg and sends it through App.tcpClient. Of the
 * InterNetMessage receive methods, only ReivceSelect has a body: it hands the message to
 * C_pageHome on the UI thread. Tab styling shares btnPre and isFirstLoad, and log paging shares
 * iCurrent, iMaxPageCount and isSelectClick.
 */
using DataModule;
using DataModule.Method;
using midaVo.Control.Client;
using midaVo.Method;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Visifire.Charts;

namespace midaVo.Pages.PagesClient
{
    /// <summary>
    /// PageHome.xaml 的交互逻辑
    /// </summary>
    public partial class PageHome : Page, InterNetMessage
    {
        /// <summary>
        /// Each field holds a handler bound once in the constructor, so the receive methods can
        /// pass a ready delegate instance to Dispatcher.BeginInvoke.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// All five delegate types share one signature. BeginInvoke takes a Delegate, not a method
        /// group, so the fields above need a concrete type.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        public PageHome()
        {
            InitializeComponent();
            // The binding happens after InitializeComponent, so a queued handler never runs
            // against controls that have not been created yet.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        #region 继承InterNetMessage接口实现的方案

        /// <summary>
        /// BeginInvoke queues Select on this page's dispatcher and returns at once. If this is
        /// called from a non-UI thread, the code touching controls still runs on the UI thread.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        public void ReivceInsert(ClassMsg cmRecv)
        {
        }
        public void ReivceEdit(ClassMsg cmRecv)
        {
        }
        public void ReivceDelete(ClassMsg cmRecv)
        {
        }
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// A new C_pageHome is created for every message, and this page is passed so it can update
        /// the page. Because the call arrives through ReivceSelect's dispatcher, it runs on the UI
        /// thread.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_pageHome().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
        }
        public void Edit(ClassMsg cmRecv)
        {
        }
        public void Delete(ClassMsg cmRecv)
        {
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
        }

        #endregion

        /// <summary>
        /// Set on every Loaded event from the result of App.addSourceToDic. When it is false,
        /// tabLoaded returns early, so the tab styling and the yard content are left as they were.
        /// </summary>
        bool isFirstLoad;
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                isFirstLoad = true;
            }
            else
            {
                isFirstLoad = false;
            }
            // Runs on every Loaded event, whatever addSourceToDic returned.
            CtrlsOper.MaxWindowClient(this);
        }
        /// <summary>
        /// Used for the reminder dots in getWillDo, and draws from the single shared random field.
        /// </summary>
        public Color GetRandomColor()
        {
            // Random.Next excludes its upper bound, so each channel falls in 0–254 and is never
            // 255.
            return Color.FromRgb((byte)random.Next(0, 255), (byte)random.Next(0, 255), (byte)random.Next(0, 255));
        }
        /// <summary>
        /// Reads the first row of App.dt_find_warningRemind, so that table must have at least one
        /// row or Rows[0] throws. The five entries are added in a fixed order.
        /// img_PreviewMouseLeftButtonDown maps child index 0–4 back to a page, so the order here
        /// and the order of its switch cases must match.
        /// </summary>
        public void getWillDo()
        {

            DataRow dr = App.dt_find_warningRemind.Rows[0];

            ArrayList AryWillDo = new ArrayList();
            AryWillDo.Add("今日空怀待配   :   " + dr["barrenCount"].ToString());
            AryWillDo.Add("今日待产母猪   :   " + dr["waitingFarrowingCount"].ToString());
            AryWillDo.Add("今日超怀孕母猪   :   " + dr["superPregnancyCount"].ToString());
            AryWillDo.Add("今日可断母猪   :   " + dr["weaningPeriodCount"].ToString());
            AryWillDo.Add("今日可淘母猪   :   " + dr["eliminateCount"].ToString());
            // All three panels are cleared so repeated calls do not stack duplicates. They are
            // then filled in step, so child i of spWillDo and child i of spWillDoArrow both stand
            // for entry i.
            spWillDoFront.Children.Clear();
            spWillDo.Children.Clear();
            spWillDoArrow.Children.Clear();

            for (int i = 0; i < AryWillDo.Count; i++)
            {
                Ellipse elps = new Ellipse();
                elps.Width = 10;
                elps.Height = 10;
                elps.Fill = new SolidColorBrush(GetRandomColor());
                // Each dot is 10 high and each connector 42, giving 52 per row. Each text row is
                // 26 high with a 26 bottom margin, also 52, which keeps the dot column level with
                // the text column. X = 12.5 places the line in that column.
                Line l = new Line();
                l.X1 = 12.5;
                l.Y1 = 0;
                l.X2 = 12.5;
                l.Y2 = 42;
                l.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DCDCDC"));
                TextBlock tb = new TextBlock();
                tb.Margin = new Thickness(0d, 0, 0, 26);
                tb.Text = AryWillDo[i].ToString();
                tb.FontSize = 15;
                tb.Height = 26;
                // The text and the arrow image share one click handler, which works out the entry
                // index from the panel that holds the sender.
                tb.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(img_PreviewMouseLeftButtonDown);
                Image img = new Image();
                img.Margin = new Thickness(0, 0, 0, 26);
                img.HorizontalAlignment = HorizontalAlignment.Right;
                img.Source = App.bmpWillDo;
                img.Width = 18;
                img.Height = 26;
                img.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(img_PreviewMouseLeftButtonDown);
                spWillDoFront.Children.Add(elps);
                // Connectors go only between dots, so five dots get four lines and the last dot
                // has no tail.
                if (i < AryWillDo.Count - 1)
                {
                    spWillDoFront.Children.Add(l);
                }
                spWillDo.Children.Add(tb);
                spWillDoArrow.Children.Add(img);
            }
        }
        /// <summary>
        /// The index comes from IndexOf in the panel that owns the sender. It stays 0 if the sender
        /// is neither a TextBlock nor an Image. Each case navigates only when App.dt_Menu has a row
        /// whose windowName equals the target page path. With no matching row, the click does
        /// nothing.
        /// </summary>
        private void img_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int i = 0;

            if (sender is TextBlock)
            {
                i = spWillDo.Children.IndexOf(sender as TextBlock);
            }
            else if (sender is Image)
            {
                i = spWillDoArrow.Children.IndexOf(sender as Image);
            }
            string windowName;
            DataRow[] dr;
            // The case order follows AryWillDo: 0 barrenCount, 1 waitingFarrowingCount, 2
            // superPregnancyCount, 3 weaningPeriodCount, 4 eliminateCount.
            switch (i)
            {
                case 0:
                    windowName = "Pages/PagesClient/Remind/PageBarrenWaitMating.xaml";
                    dr = App.dt_Menu.Select("windowName='" + windowName + "'");
                    if (dr.Count() != 0)
                    {
                        App.mainWin.changePageSource(windowName, "空怀待配", true, false, "");
                    }
                    break;
                case 1:
                    windowName = "Pages/PagesClient/Remind/PageWaitingFarrowing.xaml";
                    dr = App.dt_Menu.Select("windowName='" + windowName + "'");
                    if (dr.Count() != 0)
                    {
                        App.mainWin.changePageSource(windowName, "待产提醒", true, false, "");
                    }
                    break;
                case 2:
                    windowName = "Pages/PagesClient/Remind/PageSuperPregnancy.xaml";
                    dr = App.dt_Menu.Select("windowName='" + windowName + "'");
                    if (dr.Count() != 0)
                    {
                        App.mainWin.changePageSource(windowName, "超怀孕", true, false, "");
                    }
                    break;
                case 3:
                    windowName = "Pages/PagesClient/Remind/PageWeaningPeriod.xaml";
                    dr = App.dt_Menu.Select("windowName='" + windowName + "'");
                    if (dr.Count() != 0)
                    {
                        App.mainWin.changePageSource(windowName, "断奶母猪", true, false, "");
                    }
                    break;
                case 4:
                    windowName = "Pages/PagesClient/Remind/PageEliminate.xaml";
                    dr = App.dt_Menu.Select("windowName='" + windowName + "'");
                    if (dr.Count() != 0)
                    {
                        App.mainWin.changePageSource(windowName, "淘汰提醒", true, false, "");
                    }
                    break;
            }
        }
        /// <summary>
        /// Hover highlight for a yard card. Every sibling in the parent WrapPanel is cleared first,
        /// then the hovered card is painted, so only one card is highlighted at a time. Every child
        /// of that WrapPanel must be a StackPanel, or the cast gives null and the loop throws.
        /// </summary>
        private void sp_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            WrapPanel wpY = sp.Parent as WrapPanel;
            for (int i = 0; i < wpY.Children.Count; i++)
            {
                (wpY.Children[i] as StackPanel).Background = null;
            }
            sp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(selectBackground));
        }
        /// <summary>
        /// The Tag dictionary read here is the one getContent builds for each card. Only yard types
        /// ph, cz and gz send a query. Any other type shows a warning. A card whose stored count is
        /// "0" shows a warning instead of sending.
        /// </summary>
        private void sp_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            WrapPanel wpY = sp.Parent as WrapPanel;
            var dr = sp.Tag as Dictionary<string, string>;
            for (int i = 0; i < wpY.Children.Count; i++)
            {
                (wpY.Children[i] as StackPanel).Background = null;
            }
            sp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(selectBackground));
            if (dr["yardType"] == "ph" || dr["yardType"] == "cz" || dr["yardType"] == "gz")
            {
                // The count is compared as a string. getContent clamps negative counts to 0 before
                // storing them, so "0" covers every empty room.
                if (dr["countCurrent"] == "0")
                {
                    MessageBox.Show("栋舍内没有种猪！", "系统警告", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    // The request goes to GetPigDataFromRoomNumber, keyed by the farm code from
                    // the first row of App.dt_PigFarm and the card's room number. The gender value
                    // is 公 for gz rooms and 母 for ph and cz rooms.
                    ClassMsg msg = new ClassMsg();
                    msg.cmd = msgCommand.SelectData;
                    msg.mtype = msgType.SendRequest;
                    msg.msgRltDisplay = false;
                    msg.isManualQuery = true;
                    msg.source = GetType().Name;
                    msg.target = "jnDataServer.Control.Client.GetFunction";
                    msg.methodName = "GetPigDataFromRoomNumber";
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                    dic.Add("roomNumber", dr["roomNumber"]);
                    if (dr["yardType"] == "gz")
                    {
                        dic.Add("gender", "公");
                    }
                    else
                    {
                        dic.Add("gender", "母");
                    }
                    msg.aryList.Add(dic);
                    // The message is sent as binary and no reply is awaited here. If Send throws,
                    // the exception text is shown in a message box and the method ends.
                    byte[] sendMsg = DataModule.Method.Method.GetBinaryFormatData(msg);
                    try
                    {
                        App.tcpClient.Send(sendMsg, true);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            else
            {
                MessageBox.Show("该类型栋舍内没有种猪，不提供数据查看！", "系统警告", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// btnPre holds the tab button currently shown as selected, so TabSelected can restore it.
        /// The colour strings below are parsed with ColorConverter each time a brush is made.
        /// </summary>
        Button btnPre = null;
        string foreGroundNotCurrent = "#5A5A5A";
        string colorBorderCurrent = "#6eb1f1";
        string colorBorderNotCurrent = "#E6E6E6";
        string selectBackground = "#DDEAFF";
        /// <summary>
        /// Restores the previous tab to the unselected look, then marks the clicked one. The
        /// selected tab is 49 high with a -1 bottom margin, one pixel taller than the 48 of the
        /// others and shifted down by that pixel. The clicked button's Tag must hold a yardType
        /// value, since getContent filters on it. A null Tag throws at ToString.
        /// </summary>
        public void TabSelected(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btnPre != null)
            {
                btnPre.Height = 48;
                btnPre.Margin = new Thickness(0, 0, 0, 0);
                btnPre.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorBorderNotCurrent));
                btnPre.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(foreGroundNotCurrent));
                // Only the first tab in spHead keeps a left border. The others use (0,1,1,0), so
                // neighbouring tabs do not draw a double border between them.
                if (btnPre == (spHead.Children[0] as Button))
                {
                    btnPre.BorderThickness = new Thickness(1, 1, 1, 0);
                }
                else
                {
                    btnPre.BorderThickness = new Thickness(0, 1, 1, 0);
                }
            }
            btn.BorderThickness = new Thickness(1, 1, 1, 0);
            btn.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorBorderCurrent));
            // The foreground reuses the same brush instance as the border, so text and border
            // share the highlight colour.
            btn.Foreground = btn.BorderBrush;
            btn.Height = 49;
            btn.Margin = new Thickness(0, 0, 0, -1);
            btnPre = btn;
            getContent(btn.Tag.ToString());
        }
        /// <summary>
        /// Raised by each tab button when it loads. On a first load, the first button in spHead is
        /// styled as selected and its content is loaded. Every other button gets the unselected
        /// look. isFirstLoad must already be set by Page_Loaded for this to do anything.
        /// </summary>
        public void tabLoaded(object sender, RoutedEventArgs e)
        {
            if (!isFirstLoad)
            {
                return;
            }
            Button btn = sender as Button;
            if (btn == (spHead.Children[0] as Button))
            {
                btn.BorderThickness = new Thickness(1, 1, 1, 0);
                btn.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorBorderCurrent));
                btn.Height = 49;
                btn.Margin = new Thickness(0, 0, 0, -1);
                btn.Foreground = btn.BorderBrush;
                btnPre = btn;
                getContent(btn.Tag.ToString());
            }
            else
            {
                btn.BorderThickness = new Thickness(0, 1, 1, 0);
                btn.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorBorderNotCurrent));
                btn.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(foreGroundNotCurrent));
            }
        }
        /// <summary>
        /// Builds one card per yard whose yardType equals name. When the user's roomNumbers field
        /// (first row of App.UserInfo) is non-empty, only yards whose roomNumber is in that list
        /// are kept.
        /// </summary>
        private void getContent(string name)
        {
            string fontColor = "#000000", redColor = "#FF0000", greenColor = "#50B948", bordorColor = "#959595", backGroundColor = "#E7E6E6";
            EnumerableRowCollection<DataRow> query = null;

            string manageRoomNumbers = App.UserInfo.Rows[0]["roomNumbers"].ToString();
            if (manageRoomNumbers != "")
            {
                // roomNumbers is split on commas, and the single quotes on each item are trimmed.
                // For example, 'A1','B2' becomes A1 and B2. Spaces are not trimmed, so an item
                // with a space next to the comma keeps it and will not match.
                List<string> aryRoomNumbers = manageRoomNumbers.Split(',').ToList<string>();
                List<string> listRoomNumbers = new List<string>();
                foreach (var item in aryRoomNumbers)
                {
                    listRoomNumbers.Add(item.TrimStart('\'').TrimEnd('\''));
                }
                query = from p in App.dt_t_yard.AsEnumerable()
                        where listRoomNumbers.Contains(p.Field<string>("roomNumber"))
                        where p.Field<string>("yardType") == name
                        select p;
            }
            else
            {
                query = from c in App.dt_t_yard.AsEnumerable()
                        where c.Field<string>("yardType") == name
                        select c;
            }
            // Existing cards are cleared first, so switching tabs replaces the grid instead of
            // adding to it.
            wpContent.Children.Clear();
            // query is deferred, so Count() and each ElementAt(i) run the filter over
            // App.dt_t_yard again. Cards appear in table order.
            for (int i = 0; i < query.Count(); i++)
            {
                var dr = query.ElementAt(i);
                // int.Parse throws if capacity is empty or not an integer.
                int capacity = int.Parse(dr["capacity"].ToString());//满存
                int countCurrent = 0;
                #region 从存栏统计表统计
                // Rooms of type cz, gz, ph and hb take their count from
                // dt_find_DaysLivestockOfRoomNumber. All other types use
                // dt_find_DaysLivestockOfGoodPigOfRoomNumber. Only the first matching row is used,
                // and no match leaves the count at 0. Field<int> throws if pigCount is DBNull.
                if (name == "cz" || name == "gz" || name == "ph" || name == "hb")
                {
                    var queryCount = from c in App.dt_find_DaysLivestockOfRoomNumber.AsEnumerable()
                                     where c.Field<string>("roomNumber") == dr["roomNumber"].ToString()
                                     select c.Field<int>("pigCount");
                    if (queryCount.Count() != 0)
                    {
                        countCurrent = queryCount.ElementAt(0);
                    }
                }
                else
                {
                    var queryCount = from c in App.dt_find_DaysLivestockOfGoodPigOfRoomNumber.AsEnumerable()
                                     where c.Field<string>("roomNumber") == dr["roomNumber"].ToString()
                                     select c.Field<int>("pigCount");
                    if (queryCount.Count() != 0)
                    {
                        countCurrent = queryCount.ElementAt(0);
                    }
                }
                // The clamp keeps the progress width from going negative. It also means the stored
                // count is never below 0, which the click handler's "0" check relies on.
                if (countCurrent < 0)
                {
                    countCurrent = 0;
                }
                #endregion
                #region UI
                // Each card is a fixed 155 × 155. Its name line shows the capacity, for example
                // "Room（满存200头）".
                StackPanel sp = new StackPanel();
                sp.HorizontalAlignment = HorizontalAlignment.Center;
                sp.Width = 155;
                sp.Height = 155;
                Image img = new Image();
                img.Source = App.bmpLanSe;
                img.Width = 62;
                img.Height = 62;
                img.Margin = new Thickness(15, 15, 30, 20);
                img.Style = TryFindResource("imgRender") as Style;
                TextBlock tbName = new TextBlock();
                tbName.HorizontalAlignment = HorizontalAlignment.Center;
                tbName.Text = dr["name"].ToString() + "（满存" + capacity.ToString() + "头）";
                tbName.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(bordorColor));

                StackPanel spOperate = new StackPanel();
                spOperate.Orientation = Orientation.Horizontal;
                spOperate.HorizontalAlignment = HorizontalAlignment.Center;
                spOperate.VerticalAlignment = VerticalAlignment.Center;
                spOperate.Margin = new Thickness(0, 5, 0, 5);
                TextBlock tbCur = new TextBlock();
                tbCur.Text = "存栏：";
                tbCur.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(bordorColor));
                Border bdProgress = new Border();
                bdProgress.CornerRadius = new CornerRadius(3);
                bdProgress.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(backGroundColor));
                bdProgress.Width = 70;
                bdProgress.Height = 13;
                StackPanel spLeft = new StackPanel();
                spLeft.Width = bdProgress.Width;
                spLeft.Height = bdProgress.Height;
                spLeft.Orientation = Orientation.Horizontal;
                Border bdLeftBack = new Border();
                bdLeftBack.HorizontalAlignment = HorizontalAlignment.Left;
                bdLeftBack.CornerRadius = new CornerRadius(3);
                bdLeftBack.Height = bdProgress.Height;
                // Example: capacity 200 and count 50 give a green bar 50/200 × 70 = 17.5 wide. A
                // count of 200 or more gives a red bar the full 70 wide. With capacity 0, any
                // clamped count is ≥ 0, so the red branch runs and the division is never reached.
                if (countCurrent >= capacity)
                {
                    bdLeftBack.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(redColor));
                    bdLeftBack.Width = bdProgress.Width;
                }
                else
                {
                    bdLeftBack.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(greenColor));
                    bdLeftBack.Width = ((double)countCurrent / (double)capacity) * bdProgress.Width;
                }
                spLeft.Children.Add(bdLeftBack);
                bdProgress.Child = spLeft;

                Border bdCountAll = new Border();
                bdCountAll.HorizontalAlignment = HorizontalAlignment.Center;
                bdCountAll.VerticalAlignment = VerticalAlignment.Center;
                TextBlock tbCount = new TextBlock();
                tbCount.Margin = new Thickness(0, -2, 0, 0);
                tbCount.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(fontColor));
                tbCount.Text = countCurrent.ToString() + "头";
                // On cz cards the label gets a second figure from the good-pig table for the same
                // room, for example "30头/12头". If that room has no row, the second figure is 0.
                if (name == "cz")
                {
                    tbCount.Text += "/";
                    var queryCount =
                   from c in App.dt_find_DaysLivestockOfGoodPigOfRoomNumber.AsEnumerable()
                   where c.Field<string>("roomNumber") == dr["roomNumber"].ToString()
                   select c.Field<int>("pigCount");
                    if (queryCount.Count() != 0)
                    {
                        tbCount.Text += queryCount.ElementAt(0);
                    }
                    else
                    {
                        tbCount.Text += "0";
                    }
                    tbCount.Text += "头";
                }

                bdCountAll.Child = tbCount;
                // bdCount has the same size as the bar and a left margin of minus the bar width.
                // Inside the horizontal spOperate this pulls it back over the bar, so the count
                // text sits on top of it.
                Border bdCount = new Border();
                bdCount.Width = bdProgress.Width;
                bdCount.Height = bdProgress.Height;
                bdCount.Margin = new Thickness(-bdProgress.Width, 0, 0, 0);
                bdCount.Child = bdCountAll;
                bdCount.HorizontalAlignment = HorizontalAlignment.Center;
                bdCount.VerticalAlignment = VerticalAlignment.Center;
                spOperate.Children.Add(tbCur);
                spOperate.Children.Add(bdProgress);
                spOperate.Children.Add(bdCount);
                sp.Children.Add(img);
                sp.Children.Add(tbName);
                sp.Children.Add(spOperate);
                // The Tag carries what sp_PreviewMouseLeftButtonUp reads: yardType, name,
                // roomNumber and the clamped countCurrent, all as strings.
                var tag = new Dictionary<string, string>();
                tag.Add("yardType", dr["yardType"].ToString());
                tag.Add("name", dr["name"].ToString());
                tag.Add("roomNumber", dr["roomNumber"].ToString());
                tag.Add("countCurrent", countCurrent.ToString());
                sp.Tag = tag;
                sp.PreviewMouseMove += new MouseEventHandler(sp_PreviewMouseMove);
                sp.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(sp_PreviewMouseLeftButtonUp);
                wpContent.Children.Add(sp);
                #endregion
            }
        }
        /// <summary>
        /// Toggles the calendar column. When bdLanSe spans one column, the calendar is collapsed
        /// and bdLanSe widens to two columns. Otherwise the calendar comes back and bdLanSe shrinks
        /// to one column. The icon is swapped to match each state.
        /// </summary>
        private void imgHiddenRight_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Grid.GetColumnSpan(bdLanSe) == 1)
            {
                scvCalendar.Visibility = Visibility.Collapsed;
                Grid.SetColumnSpan(bdLanSe, 2);
                imgHiddenRight.Source = App.bmpShowRight;
            }
            else
            {
                scvCalendar.Visibility = Visibility.Visible;
                Grid.SetColumnSpan(bdLanSe, 1);
                imgHiddenRight.Source = App.bmpHiddenRight;
            }
        }
        /// <summary>
        /// Hides tabs that would overflow the content width. Example: three buttons 100 wide each
        /// and wpContent 250 wide give running totals of 100, 200 and 300. The third button is
        /// collapsed because 300 ≥ 250. This uses Width, not ActualWidth, so each button needs an
        /// explicit width. An unset Width is NaN, which makes every comparison false and leaves all
        /// tabs visible. Every child must be a Button, or the cast gives null and this throws.
        /// </summary>
        private void spHead_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            double span = 0;
            for (int i = 0; i < sp.Children.Count; i++)
            {
                span += (sp.Children[i] as Button).Width;
                if (span >= wpContent.ActualWidth)
                {
                    sp.Children[i].Visibility = Visibility.Collapsed;
                }
                else
                {
                    sp.Children[i].Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// One instance serves every GetRandomColor call, so the colours in getWillDo's loop come
        /// from a single sequence.
        /// </summary>
        Random random = new Random();
        /// <summary>
        /// spGraph is cleared before drawing so that Children[0] is always the current chart, which
        /// spGraph_SizeChanged relies on.
        /// </summary>
        private void btnRec_Click(object sender, RoutedEventArgs e)
        {
            spGraph.Children.Clear();
            #region 柱状图
            CreateChartColumn("PSY 生产力趋势图表", strListx, strListy);
            #endregion
        }
        private void btnCircle_Click(object sender, RoutedEventArgs e)
        {
            spGraph.Children.Clear();
            CreateChartPie("配怀舍存栏概况图", strListx, strListy);
        }
        /// <summary>
        /// This uses the PSY field, which starts null. CreateChartSpline reads PSY[i] for each of
        /// the twelve LsTime entries, so PSY must first be given at least twelve numeric strings.
        /// </summary>
        public void btnLine_Click(object sender, RoutedEventArgs e)
        {
            spGraph.Children.Clear();
            CreateChartSpline("PSY 生产力趋势图表", LsTime, PSY);
        }
        /// <summary>
        /// The column and pie charts read index i from both lists, so they must stay the same
        /// length. Each y value must parse as a double.
        /// </summary>
        List<string> strListx = new List<string> { "1月", "2月", "3月", "4月", "5月", "6月", "7月", "8月", "9月", "10月", "11月", "12月" };
        List<string> strListy = new List<string> { "13", "75", "60", "38", "97", "22", "39", "80", "97", "22", "39", "80" };

        /// <summary>
        /// The first day of each month of the current year, computed once when the page object is
        /// constructed.
        /// </summary>
        List<DateTime> LsTime = new List<DateTime>{new DateTime(DateTime.Now.Year, 1, 1),new DateTime(DateTime.Now.Year, 2, 1),new DateTime(DateTime.Now.Year, 3, 1),
            new DateTime(DateTime.Now.Year, 4, 1),new DateTime(DateTime.Now.Year, 5, 1),new DateTime(DateTime.Now.Year, 6, 1),new DateTime(DateTime.Now.Year, 7, 1),
            new DateTime(DateTime.Now.Year, 8, 1),new DateTime(DateTime.Now.Year, 9, 1),new DateTime(DateTime.Now.Year, 10, 1),new DateTime(DateTime.Now.Year, 11, 1),
            new DateTime(DateTime.Now.Year, 12, 1)};
        public List<string> PSY = null;
        /// <summary>
        /// The chart size comes from spGraph's ActualWidth and ActualHeight at call time. Later
        /// resizes are handled by spGraph_SizeChanged. The chart is wrapped in a Grid because that
        /// handler expects spGraph.Children[0] to be a Grid whose first child is the Chart.
        /// double.Parse uses the current culture.
        /// </summary>
        public void CreateChartColumn(string name, List<string> valuex, List<string> valuey)
        {
            Chart chart = new Chart();
            chart.Rendered += chart_Rendered;
            chart.Width = spGraph.ActualWidth;
            chart.Height = spGraph.ActualHeight;
            chart.ToolBarEnabled = false;
            chart.ScrollingEnabled = false;
            chart.View3D = true;
            Title title = new Title();
            title.Text = name;
            title.Padding = new Thickness(0, 10, 5, 0);
            chart.Titles.Add(title);
            #region Axis Y
            Axis yAxis = new Axis();
            yAxis.AxisMinimum = 0;
            yAxis.Suffix = "头";
            chart.AxesY.Add(yAxis);
            #endregion

            #region DataSeries
            DataSeries dataSeries = new DataSeries();
            dataSeries.RenderAs = RenderAs.StackedColumn;
            DataPoint dataPoint;

            // A single series holds one stacked column per x label. The y axis starts at 0 and
            // adds the 头 suffix to its labels.
            for (int i = 0; i < valuex.Count; i++)
            {
                dataPoint = new DataPoint();
                dataPoint.AxisXLabel = valuex[i];
                dataPoint.YValue = double.Parse(valuey[i]);
                dataPoint.MouseLeftButtonDown += new MouseButtonEventHandler(dataPoint_MouseLeftButtonDown);
                dataSeries.DataPoints.Add(dataPoint);
            }

            chart.Series.Add(dataSeries);
            #endregion

            Grid grid = new Grid();
            grid.Children.Add(chart);
            spGraph.Children.Add(grid);
        }
        /// <summary>
        /// Built the same way as CreateChartColumn, including the Grid wrapper and the Rendered
        /// hook, but as a pie with no axes. Each slice also gets its own legend text built from its
        /// label.
        /// </summary>
        public void CreateChartPie(string name, List<string> valuex, List<string> valuey)
        {
            Chart chart = new Chart();
            chart.Rendered += chart_Rendered;
            chart.Width = spGraph.ActualWidth;
            chart.Height = spGraph.ActualHeight;
            chart.ToolBarEnabled = false;
            chart.ScrollingEnabled = false;
            chart.View3D = true;
            Title title = new Title();
            title.Text = name;
            title.Padding = new Thickness(0, 10, 5, 0);
            chart.Titles.Add(title);

            #region DataSeries
            DataSeries dataSeries = new DataSeries();
            dataSeries.RenderAs = RenderAs.Pie;
            DataPoint dataPoint;

            for (int i = 0; i < valuex.Count; i++)
            {
                dataPoint = new DataPoint();
                dataPoint.AxisXLabel = valuex[i];
                dataPoint.LegendText = "##" + valuex[i];
                dataPoint.YValue = double.Parse(valuey[i]);
                dataPoint.MouseLeftButtonDown += new MouseButtonEventHandler(dataPoint_MouseLeftButtonDown);
                dataSeries.DataPoints.Add(dataPoint);
            }

            chart.Series.Add(dataSeries);
            #endregion

            Grid grid = new Grid();
            grid.Children.Add(chart);
            spGraph.Children.Add(grid);
        }
        /// <summary>
        /// The PSY parameter hides the field of the same name inside this method. Points are placed
        /// on real DateTime x values, with a month interval of 1 and labels formatted as MM月. This
        /// chart is 2D, unlike the other two.
        /// </summary>
        public void CreateChartSpline(string name, List<DateTime> lsTime, List<string> PSY)
        {
            Chart chart = new Chart();
            chart.Rendered += chart_Rendered;
            chart.Width = spGraph.ActualWidth;
            chart.Height = spGraph.ActualHeight;
            chart.ToolBarEnabled = false;
            chart.ScrollingEnabled = false;
            chart.View3D = false;
            Title title = new Title();
            title.Text = name;
            title.Padding = new Thickness(0, 10, 5, 0);
            chart.Titles.Add(title);
            #region X Y
            Axis xAxis = new Axis();
            xAxis.IntervalType = IntervalTypes.Months;
            xAxis.Interval = 1;
            xAxis.ValueFormatString = "MM月";
            chart.AxesX.Add(xAxis);
            Axis yAxis = new Axis();
            yAxis.AxisMinimum = 0;
            yAxis.Suffix = "头";
            chart.AxesY.Add(yAxis);
            #endregion

            #region 曲线
            DataSeries dataSeries = new DataSeries();
            dataSeries.LegendText = "PSY";
            dataSeries.RenderAs = RenderAs.Spline;
            dataSeries.XValueType = ChartValueTypes.DateTime;
            DataPoint dataPoint;

            for (int i = 0; i < lsTime.Count; i++)
            {
                dataPoint = new DataPoint();
                dataPoint.XValue = lsTime[i];
                dataPoint.YValue = double.Parse(PSY[i]);
                dataPoint.MarkerSize = 8;
                dataSeries.DataPoints.Add(dataPoint);
            }
            // The click handler is attached to the whole chart rather than to points, so a click
            // anywhere on it opens the production index page.
            chart.MouseLeftButtonDown += new MouseButtonEventHandler(chart_MouseLeftButtonDown);
            chart.Series.Add(dataSeries);
            #endregion

            Grid grid = new Grid();
            grid.Children.Add(chart);
            spGraph.Children.Add(grid);
        }
        private void dataPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Navigation happens only when App.dt_Menu lists the target windowName. Otherwise it
        /// returns without any message.
        /// </summary>
        private void chart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string name = "生产指标", windowName = "Pages/PagesClient/ReportCenter/PageProductionIndex.xaml";
            var dr = App.dt_Menu.Select("windowName='" + windowName + "'");
            if (dr.Count() == 0)
                return;
            App.mainWin.changePageSource(windowName, name, true, false, "");
        }
        /// <summary>
        /// After rendering, three children of the legend's parent Grid are removed. They go in
        /// descending order, 11 then 10 then 9, so each removal leaves the lower indices unchanged.
        /// The chart must have at least one legend, and that Grid at least twelve children, or this
        /// throws.
        /// </summary>
        private void chart_Rendered(object sender, EventArgs e)
        {
            Chart chart = sender as Chart;
            Legend legend = chart.Legends[0];
            Grid grid = legend.Parent as Grid;
            grid.Children.RemoveAt(11);
            grid.Children.RemoveAt(10);
            grid.Children.RemoveAt(9);
        }
        /// <summary>
        /// Keeps the current chart sized to spGraph. It assumes the Grid-then-Chart layout that the
        /// three CreateChart methods build.
        /// </summary>
        private void spGraph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            if (sp.Children.Count > 0)
            {
                Chart chart = (sp.Children[0] as Grid).Children[0] as Chart;
                chart.Width = spGraph.ActualWidth;
                chart.Height = spGraph.ActualHeight;
            }
        }
        /// <summary>
        /// Every Loaded event of spGraph appends the same five pairs again, so the list grows by
        /// five each time.
        /// </summary>
        private void spGraph_Loaded(object sender, RoutedEventArgs e)
        {
            valueList.Add(new KeyValuePair<string, int>("Developer", 60));
            valueList.Add(new KeyValuePair<string, int>("Misc", 20));
            valueList.Add(new KeyValuePair<string, int>("Tester", 50));
            valueList.Add(new KeyValuePair<string, int>("QA", 30));
            valueList.Add(new KeyValuePair<string, int>("Project Manager", 40));
        }
        private List<KeyValuePair<string, int>> valueList = new List<KeyValuePair<string, int>>();
        /// <summary>
        /// This looks up the hosting window through Window.GetWindow, not App.mainWin. The page
        /// must sit in a MainWindowClient, or win is null and the call throws.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            string name = "栏舍管理", windowName = "Pages/PagesClient/PigFarmSet/PageYard.xaml";
            var dr = App.dt_Menu.Select("windowName='" + windowName + "'");
            if (dr.Count() == 0)
                return;
            var win = Window.GetWindow(this) as MainWindowClient;
            win.changePageSource(windowName, name, true, false, "");
        }
        /// <summary>
        /// Gives this button the same unselected look as the inactive tabs.
        /// </summary>
        private void btnNew_Loaded(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            btn.BorderThickness = new Thickness(0, 1, 1, 0);
            btn.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorBorderNotCurrent));
            btn.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(foreGroundNotCurrent));
        }
        /// <summary>
        /// Paging state for the log grid. FindData sets isSelectClick to false after each request
        /// it sends. While it is false, cmbPageGoTo_SelectionChanged ignores selection changes.
        /// iMaxPageCount starts at 1, so Next does nothing until it is raised.
        /// </summary>
        public bool isSelectClick = true;
        public int iMaxPageCount = 1;
        public int iCurrent = 1;
        /// <summary>
        /// Picking a date resets paging to page 1 and clears the grid. It hides the yard and PSY
        /// panels, shows the log panel, then requests page 1.
        /// </summary>
        private void calendarLog_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            iCurrent = 1;
            dgFind.ItemsSource = null;
            bdLanSe.Visibility = Visibility.Collapsed;
            bdPSY.Visibility = Visibility.Collapsed;
            bdOperLog.Visibility = Visibility.Visible;

            FindData(1);
        }
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The header is the row's index among the loaded items plus one, so every page numbers
            // its rows from 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;
        /// <summary>
        /// The previous row's saved brush is restored before the new row is painted, so only one
        /// row shows the hover colour. scb keeps the original brush of dgrPre. When the pointer is
        /// over no row, dgrPre is restored but stays set.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            #region DataGridRow 的鼠标移动效果
            var point = e.GetPosition(dgFind);
            var row = TreeHelper.FindPointProperty<DataGridRow>(dgFind, point);
            DataGridRow dgr = row;
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (row != null)
            {
                scb = dgr.Background as SolidColorBrush;
                dgr.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgr;
            }
            #endregion
        }
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Editing is blocked by making any TextBox cell read-only as soon as it gets focus.
            DataGridCell dgc = sender as DataGridCell;
            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }
        /// <summary>
        /// Does nothing unless a calendar date is selected. Otherwise it updates the main window's
        /// position text and week label. It then sends a LogDataRequest for the farm, with the date
        /// formatted as yyyy-MM-dd and the page number in iTargetPageIndex.
        /// </summary>
        private void FindData(int pageIndex)
        {
            #region calendarLog.SelectedDate.HasValue
            if (calendarLog.SelectedDate.HasValue)
            {
                App.mainWin.tbCurPos.Text = "首页→事件日历";
                int weekOfYear = midaVo.Method.Method.GetWeekOfYear(calendarLog.SelectedDate.Value);
                App.mainWin.tbWeek.Text = "第" + weekOfYear.ToString() + "周";
                ClassMsg msg = new ClassMsg();
                msg.cmd = msgCommand.SelectData;
                msg.mtype = msgType.SendRequest;
                msg.iTargetPageIndex = pageIndex;
                msg.msgRltDisplay = false;
                msg.displayDisabled = true;
                msg.isManualQuery = true;
                msg.source = GetType().Name;
                msg.methodName = "LogDataRequest";
                msg.target = "jnDataServer.Control.Client.GetFunction";
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                dic.Add("createTime", calendarLog.SelectedDate.Value.ToString("yyyy-MM-dd"));
                msg.aryList.Add(dic);
                byte[] sendMsg = DataModule.Method.Method.GetBinaryFormatData(msg);
                try
                {
                    App.tcpClient.Send(sendMsg, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                // Cleared even when Send threw, so the page combo box ignores changes after any
                // attempt.
                isSelectClick = false;
            }
            #endregion
        }
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = 1;
            FindData(1);
        }
        /// <summary>
        /// The lower bound keeps the page from going below 1.
        /// </summary>
        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                iCurrent = iCurrent - 1;
                FindData(iCurrent);
            }
        }
        /// <summary>
        /// The upper bound is iMaxPageCount.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                iCurrent = iCurrent + 1;
                FindData(iCurrent);
            }
        }
        /// <summary>
        /// Jumps straight to iMaxPageCount without comparing it to iCurrent.
        /// </summary>
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }
        /// <summary>
        /// The selected item's text must be an integer, or Convert.ToInt32 throws. The request goes
        /// out for that page, but iCurrent is left as it was.
        /// </summary>
        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }
            if (cmbPageGoTo.SelectedItem != null)
            {
                int index = Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString());
                FindData(index);
            }
        }
        private void dgFind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region 数据表格dataGrid1不为空
            // ItemsSource must be a DataView with at least one row. Otherwise dv is null, or dv[0]
            // is out of range, and this throws. When ItemsSource is null, the details fields are
            // blanked instead.
            if (dgFind.ItemsSource != null)
            {
                // With no selection, the details panel shows the first row of the view.
                int i = dgFind.SelectedIndex == -1 ? 0 : dgFind.SelectedIndex;
                DataView dv = dgFind.ItemsSource as DataView;
                var dr = dv[i].Row;
                tbDes.Text = dr["description"].ToString();
                tbOperType.Text = dr["operateType"].ToString();
                tbFarmName.Text = dr["farmCode"].ToString();
                tbCreater.Text = dr["creator"].ToString();
                tbCreateTime.Text = dr["createTime"].ToString();
            }
            #endregion
            else
            {
                tbDes.Text = "";
                tbOperType.Text = "";
                tbFarmName.Text = "";
                tbCreater.Text = "";
                tbCreateTime.Text = "";
            }
        }
    }
}
