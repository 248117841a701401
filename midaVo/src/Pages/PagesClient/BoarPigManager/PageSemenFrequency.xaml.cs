/*
 * A page that shows semen collection frequency for each day of a chosen year and month. On load,
 * when App.addSourceToDic returns true, it adds one DataGrid column per day, fills the year and
 * month lists, and sends a query for the current farm; btnFind sends the same query again. Server
 * replies come in through the Reivce methods, which queue the matching stored delegate on the UI
 * thread. That delegate hands the message to a new C_semenFrequency together with this page. Mouse
 * movement highlights the row under the pointer, and export passes the grid's table to
 * App.mothedNPOIExportDataGrid.
 */
using DataModule;
using DataModule.Method;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using midaVo.Method;
using midaVo.Control.Client.BoarPigManager;

namespace midaVo.Pages.PagesClient.BoarPigManager
{
    public partial class PageSemenFrequency : Page, InterNetMessage
    {
        /// <summary>
        /// These delegate types let each handler be passed to Dispatcher.BeginInvoke with its
        /// ClassMsg argument.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);         //查询
        public delegate void HandlerInsert(ClassMsg cmRecv);         //插入
        public delegate void HandlerEdit(ClassMsg cmRecv);           //修改
        public delegate void HandlerDelete(ClassMsg cmRecv);         //删除
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);    //验证重复数据

        /// <summary>
        /// Set once in the constructor to this page's own Select, Insert, Edit, Delete and
        /// CheckRepeat methods.
        /// </summary>
        public HandlerSelect mothedSelect;
        public HandlerInsert mothedInsert;
        public HandlerEdit mothedEdit;
        public HandlerDelete mothedDelete;
        public HandlerCheckRepeat mothedCheckRepeat;

        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private DataGridRow dgrPre = null;       //记录鼠标移动所在行，用于恢复其颜色资源
        private SolidColorBrush scb = null;      //用于记录鼠标移动通过的所在行的背景资源


        public PageSemenFrequency()
        {
            InitializeComponent();

            mothedSelect      = Select;
            mothedInsert      = Insert;
            mothedEdit        = Edit;
            mothedDelete      = Delete;
            mothedCheckRepeat = CheckRepeat;
        }

        /// <summary>
        /// 接受消息：查询
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's UI thread and returns without waiting,
            // so the handler can touch controls.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);  //执行方法
        }

        /// <summary>
        /// 接受消息：插入
        /// </summary>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);  //执行方法
        }

        /// <summary>
        /// 接受消息：修改
        /// </summary>
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);  //执行方法
        }

        /// <summary>
        /// 接受消息：删除
        /// </summary>
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);  //执行方法
        }

        /// <summary>
        /// 接收消息：验证重复数据
        /// </summary>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);  //执行方法
        }

        #region 通讯方法

        /// <summary>
        /// 查询
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            // A new controller is created for each message, so no controller state carries over
            // between replies.
            new C_semenFrequency().Select(this, cmRecv);
        }

        /// <summary>
        /// 插入
        /// </summary>
        public void Insert(ClassMsg cmRecv)
        {
            new C_semenFrequency().Insert(this, cmRecv);
        }

        /// <summary>
        ///  修改
        /// </summary>
        public void Edit(ClassMsg cmRecv)
        {
            new C_semenFrequency().Edit(this, cmRecv);
        }

        /// <summary>
        ///  删除
        /// </summary>
        public void Delete(ClassMsg cmRecv)
        {
            new C_semenFrequency().Delete(this, cmRecv);
        }

        /// <summary>
        /// 验证重复数据
        /// </summary>
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_semenFrequency().CheckRepeat(this, cmRecv);
        }

        #endregion

        #region Load界面

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Column setup, list filling and the first query run only when addSourceToDic returns
            // true; MaxWindowClient runs either way.
            if (App.addSourceToDic(this, false))
            {
                #region 动态创建Dg列
                // i from 1 to 31 gives one column for each possible day; header and binding path
                // are both the day number, so the result table needs columns named "1" to "31".
                for (int i = 1; i < 32; i++)
                {
                    DataGridTextColumn dtc = new DataGridTextColumn();
                    dtc.ElementStyle = Application.Current.TryFindResource("dgCell") as Style;
                    dtc.MinWidth = 115;
                    dtc.Width = DataGridLength.Auto;
                    dtc.Header = i.ToString();
                    dtc.Binding = new System.Windows.Data.Binding(i.ToString());

                    dgFind.Columns.Add(dtc);
                }
                #endregion

                Dictionary<string, string> dic1 = new Dictionary<string, string>();
                Dictionary<string, string> dic2 = new Dictionary<string, string>();
                // Ten years, newest first: for current year Y the keys run Y, Y-1 down to Y-9,
                // with key and display text equal.
                for (int i = 0; i < 10; i++)
                {
                    dic1.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                }
                for (int i = 1; i < 13; i++)
                {
                    dic2.Add(i.ToString(), i.ToString());
                }
                cmbYear.ItemsSource = dic1;
                cmbYear.DisplayMemberPath = "Value";
                cmbYear.SelectedValuePath = "Key";
                cmbMonth.ItemsSource = dic2;
                cmbMonth.DisplayMemberPath = "Value";
                cmbMonth.SelectedValuePath = "Key";

                // Index 0 is the current year; Month-1 turns the month into a zero-based index, so
                // month 3 selects index 2, the item "3".
                cmbYear.SelectedIndex = 0;
                cmbMonth.SelectedIndex = DateTime.Now.Month-1;

                // The selections are set first because FindData sends the combos' text as the year
                // and month.
                FindData();
            }
            CtrlsOper.MaxWindowClient(this);
        }

        #endregion

        #region 数据库操作

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        private void FindData()
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.BoarPigManager.C_semenFrequency";

            Dictionary<string, string> _dic = new Dictionary<string, string>();
            // Takes the farm code from the first row of App.dt_PigFarm, so that table must have at
            // least one row.
            _dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // The display text is sent, and it equals the key because both lists use the same
            // string for key and value.
            _dic.Add("year", cmbYear.Text);
            _dic.Add("month", cmbMonth.Text);

            cm.aryList.Add(_dic);

            byte[] byteMsg = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(byteMsg, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region DataGrid

        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so adding 1 makes the row headers start at 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgFind_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(dgFind);
            // Hit-tests the pointer position; the result is null when the pointer is not over a
            // row.
            DataGridRow dgr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, mousePosition);
            DataGridRow dgrNow = dgr;
            if (dgrPre != null)
            {
                // The previous row's brush is restored before the current one is read. Staying on
                // the same row therefore captures its original brush, not the highlight.
                dgrPre.Background = scb;
            }
            if (dgr != null)
            {
                // The as cast yields null if the background is not a SolidColorBrush, and
                // restoring later then sets Background to null.
                var temp = dgrNow.Background as SolidColorBrush;
                scb = temp;
                dgrNow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrNow;
            }
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;

            // Editing text boxes are made read-only, so cells can take focus but their values
            // cannot be changed.
            if (cell.Content is TextBox)
            {
                TextBox _txt = (TextBox)(cell.Content);
                _txt.IsReadOnly = true;
            }
        }

        #endregion

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            DataView dv = dgFind.ItemsSource as DataView;
            // There is nothing to export until a query result has been bound as a DataView.
            if (dv == null)
            {
                return;
            }
            DataTable dtPrint = dv.Table;

            // The export is queued on the application dispatcher with the table, the grid and the
            // sheet title, and the last two arguments are null.
            App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dtPrint, dgFind, "采精频率",null,null);// 异步执行 执行打印功能
        }
    }
}
