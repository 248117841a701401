/*
 * Runs a query page that asks the server for weaning-to-mating figures for one farm and a date
 * range, then exports the result table. A click on the find button runs FindData, which checks
 * both date pickers, packs the farm code and dates into a ClassMsg and sends its serialized bytes
 * through App.tcpClient. The reply comes in through ReivceSelect, which moves onto the page's
 * dispatcher so that C_ablactationMatingTrapezoid.Select runs on the UI thread. Page_Loaded caches
 * the flow document's first table and the grid size, which OpenStateWindow later uses to stretch
 * its overlay across the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataModule;
using midaVo.Control.Client.DataAnalysis;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Documents;
using midaVo.Control.Client.DataAnalysis.Mating;
using midaVo.Method;
using System.Data;

namespace midaVo.Pages.PagesClient.DataAnalysis.Mating
{
    /// <summary>
    /// PageAblactationMatingTrapezoid.xaml 的交互逻辑
    /// </summary>
    public partial class PageAblactationMatingTrapezoid : Page, InterNetMessage
    {
        /// <summary>
        /// The constructor binds these to this page's own methods. Dispatcher.BeginInvoke takes a
        /// Delegate, not a method group, so the Receive methods pass these fields to it.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// Both are set in Page_Loaded. The table stays null before then, and also stays null if
        /// the document's first block is not a Table.
        /// </summary>
        public FlowDocument fd;
        public Table table;
        /// <summary>
        /// Grid spans used by OpenStateWindow. They stay 0 until Page_Loaded sets them, and a Grid
        /// span must be at least 1, so the overlay must not be opened before the page has loaded.
        /// </summary>
        private int clnCount = 0;
        private int rowCount = 0;
        DataAnalysisPublicTranst transt = new DataAnalysisPublicTranst();

        public PageAblactationMatingTrapezoid()
        {
            InitializeComponent();

            mothedSelect = this.Select;
            mothedInsert = this.Insert;
            mothedEdit = this.Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = this.CheckRepeat;
        }

        //查询
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on this page's dispatcher and returns at once. The handler
            // therefore works on UI elements from the UI thread, whatever thread delivered the
            // message.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        //添加
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {

        }
        //修改
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {

        }
        //删除
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {

        }
        //查重
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {

        }

        public void Select(DataModule.ClassMsg cmRecv)
        {
            // A new C_ablactationMatingTrapezoid is created for each reply and is handed this page
            // together with the received message.
            C_ablactationMatingTrapezoid c_ablactationMatingTrapezoid = new C_ablactationMatingTrapezoid();

            c_ablactationMatingTrapezoid.Select(this, cmRecv);
        }
        /// <summary>
        /// 借助Dispatcher的异步处理机制，先更新UI，再执行耗时操作
        /// </summary>
        public void DoEvents()
        {
            // PushFrame runs a nested message loop. The Background-priority callback is dispatched
            // only after pending higher-priority work such as layout, rendering and input. Setting
            // Continue to false then ends the loop, so the call returns once the queue has drained
            // down to that level.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
             new DispatcherOperationCallback(delegate (object f)
             {
                 ((DispatcherFrame)f).Continue = false;

                 return null;
             }), frame);
            Dispatcher.PushFrame(frame);
        }

        //添加
        public void Insert(DataModule.ClassMsg cmRecv)
        {

        }
        //修改
        public void Edit(DataModule.ClassMsg cmRecv)
        {

        }
        //删除
        public void Delete(DataModule.ClassMsg cmRecv)
        {

        }
        //查重
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (App.addSourceToDic(this, false))
            {
                
            }

            fd = fdScroll.fdsvMain.Document;

            // The document's first block is taken as the result table, and btnExport_Click writes
            // it out.
            table = fd.Blocks.ElementAt(0) as Table;

            //设置当前窗体满屏大小
            Method.CtrlsOper.MaxWindowClient(this);

            // A Grid with no explicit definitions still has one implicit row and column, so
            // Math.Max raises a count of 0 to 1. For example, 3 column definitions and 0 row
            // definitions give spans of 3 and 1.
            clnCount = Math.Max(1, (this.Content as Grid).ColumnDefinitions.Count);
            rowCount = Math.Max(1, (this.Content as Grid).RowDefinitions.Count);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        private void FindData()
        {
            // Blank or whitespace-only text in either picker is rejected before any parsing. Equal
            // start and end dates pass, because only a start later than the end is refused.
            if (dpStartDate.Text.Trim() == "" || dpEndDate.Text.Trim() == "")
                MessageBox.Show("起止时间不能为空！");
            else if (Convert.ToDateTime(dpStartDate.Text) > Convert.ToDateTime(dpEndDate.Text))
                MessageBox.Show("开始日期不能大于结束日期！");
            else
            {
                ClassMsg cmSendTo = new ClassMsg();
                cmSendTo.cmd = msgCommand.SelectData;
                cmSendTo.mtype = msgType.SendRequest;
                cmSendTo.msgRltDisplay = false;
                cmSendTo.displayDisabled = true;
                cmSendTo.isManualQuery = true;
                cmSendTo.source = this.GetType().Name;
                cmSendTo.target = "jnDataServer.Control.Client.DataAnalysis.Mating.C_ablactationMatingTrapezoid";

                Dictionary<string, string> di03 = new Dictionary<string, string>();
                // The farm code is read from the first row of App.dt_PigFarm, so that table must
                // hold at least one row when a query is made.
                di03.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
                // Both dates are sent as the pickers' display text, not as DateTime values.
                di03.Add("startDate", dpStartDate.Text);
                di03.Add("endDate", dpEndDate.Text);
                cmSendTo.aryList.Add(di03);
                byte[] sendData = DataModule.Method.Method.GetBinaryFormatData(cmSendTo);
                // Any exception thrown by Send is shown in a message box, and the page keeps its
                // current content.
                try
                {
                    App.tcpClient.Send(sendData, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }


        public void OpenStateWindow()
        {
            // The black backing panel and the state border are both spanned over every row and
            // column, so together they cover the whole page grid.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdStateWindow, clnCount);
            Grid.SetRowSpan(bdStateWindow, rowCount);
            bdStateWindow.Visibility = Visibility.Visible;
        }

        public void CloseStateWindow()
        {
            // Collapsed rather than Hidden, so the closed overlays take no layout space.
            spBG.Visibility = Visibility.Collapsed;
            bdStateWindow.Visibility = Visibility.Collapsed;
        }

        private void dpStartDate_Loaded(object sender, RoutedEventArgs e)
        {
            // Caps the calendar at today's date at midnight. For example, at 15:40 the cap is
            // 00:00 of the same day, so today can still be chosen but later days are not shown.
            dpStartDate.DisplayDateEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        }

        private void dpEndDate_Loaded(object sender, RoutedEventArgs e)
        {
            dpEndDate.DisplayDateEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport npoiExport = new NPOIExport();
            // Exports the table cached in Page_Loaded under a fixed sheet title for the
            // weaning-to-mating trapezoid chart.
            npoiExport.ExportFlowDocumentTable(table, "断奶到配种梯形图");
        }
    }
}
