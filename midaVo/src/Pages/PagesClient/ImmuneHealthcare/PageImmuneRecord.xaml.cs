/*
 * Queries immune records from a data server over TCP, shows them in a FlowDocument table, and lets
 * the user record one vaccine's injections for several pigs through an overlay input window.
 * Replies arrive on the Reivce* methods, which queue the matching handler onto the UI thread; each
 * handler passes the message to a new C_t_immuneRecord controller along with the page. FindData
 * sends a SelectData request built from the filter controls, and btnSave_Click sends InsertData
 * with one row per selected ear code. openInputWindow, btnClose_Click and btnSave_Click share the
 * body column index kept in bdInputWindow.Tag, and they rely on a fixed table layout: row group 0
 * is the header, row group 1 the body, and cell 0 of each body row holds the ear code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
namespace midaVo.Pages.PagesClient.ImmuneHealthcare
{
    public partial class PageImmuneRecord : Page, InterNetMessage
    {
        /// <summary>
        /// clnIndex is the table column that btnLeft_Click and btnRight_Click collapse next,
        /// starting at 5; openInputWindow's parameter of the same name hides this field inside that
        /// method.
        /// </summary>
        int clnIndex = 5, rowIndex = 0;
        /// <summary>
        /// Set in Page_Loaded from Grid.GetColumn and Grid.GetRow of the page's Content grid, and
        /// used as the spans of the overlay in openInputWindow.
        /// </summary>
        int clnCount; //列的数量
        int rowCount; //行的数量
        /// <summary>
        /// Each delegate type wraps one reply handler so that Dispatcher.BeginInvoke can queue it
        /// with the received message.
        /// </summary>
        public delegate void HandlerSelect(DataModule.ClassMsg cmRecv);
        public PageImmuneRecord.HandlerSelect mothedSelect;
        public delegate void HandlerInsert(DataModule.ClassMsg cmRecv);
        public PageImmuneRecord.HandlerInsert mothedInsert;
        public delegate void HandlerEdit(DataModule.ClassMsg cmRecv);
        public PageImmuneRecord.HandlerEdit mothedEdit;
        public delegate void HandlerDelete(DataModule.ClassMsg cmRecv);
        public PageImmuneRecord.HandlerDelete mothedDelete;
        public delegate void HandlerCheckRepeat(DataModule.ClassMsg cmRecv);
        public PageImmuneRecord.HandlerCheckRepeat mothedCheckRepeat;

        public PageImmuneRecord()
        {
            // Required to initialize variables
            InitializeComponent();
            // The Reivce* methods pass these fields to BeginInvoke, so they must be assigned here
            // before any reply arrives.
            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }
        /// <summary>
        /// 接收查询结果
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(DataModule.ClassMsg cmRecv)
        {
            // BeginInvoke queues Select on the page's dispatcher thread and returns at once, so
            // the receiving thread is not blocked and the controls are touched only from the UI
            // thread.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }
        /// <summary>
        /// 添加操作响应
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceInsert(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }
        /// <summary>
        /// 保存修改响应
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceEdit(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }
        /// <summary>
        /// 删除操作响应
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceDelete(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete, cmRecv);
        }
        /// <summary>
        /// 检查重复的响应
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceCheckRepeat(DataModule.ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }
        /// <summary>
        /// 查询结果处理
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Select(DataModule.ClassMsg cmRecv)
        {
            // A new controller is made for every reply, and the page is passed so it can fill the
            // table and controls.
            new Control.Client.ImmuneHealthcare.C_t_immuneRecord().Select(this, cmRecv);
        }
        /// <summary>
        /// 添加记录处理
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Insert(DataModule.ClassMsg cmRecv)
        {
            new Control.Client.ImmuneHealthcare.C_t_immuneRecord().Insert(this, cmRecv);
        }
        /// <summary>
        /// 修改记录处理
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Edit(DataModule.ClassMsg cmRecv)
        {
            new Control.Client.ImmuneHealthcare.C_t_immuneRecord().Edit(this, cmRecv);
        }
        /// <summary>
        /// 删除记录处理
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Delete(DataModule.ClassMsg cmRecv)
        {
            new Control.Client.ImmuneHealthcare.C_t_immuneRecord().Delete(this, cmRecv);
        }
        /// <summary>
        /// 检查重复记录的处理
        /// </summary>
        /// <param name="cmRecv"></param>
        public void CheckRepeat(DataModule.ClassMsg cmRecv)
        {
            new Control.Client.ImmuneHealthcare.C_t_immuneRecord().CheckRepeat(this, cmRecv);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The room list and the first query are set up only when App.addSourceToDic returns
            // true; the maximize call and the span values below run in either case.
            if (App.addSourceToDic(this, false))
            {
                //右击菜单权限
                if (App.contextMenuPower(this))
                { }

                // Yards of type "gz" are listed at first, the same list that
                // cmbGender_SelectionChanged uses for any index other than 1; the dictionary key
                // becomes the selected value and the value is the shown text.
                Dictionary<string, string> dicYard = Method.Method.getYardNameFromType(new List<string>() { "gz" }, true);
                cmbRoomNumber.ItemsSource = dicYard;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";
                FindData();
            }

            Method.CtrlsOper.MaxWindowClient(this);//当窗口最大化时，最大化当前窗口
            // openInputWindow reads these spans, so it gives the right overlay size only after the
            // page has loaded.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }
        private void FindData()
        {
            // When no room is selected, an empty string is sent as the room filter.
            string roomNumber = cmbRoomNumber.SelectedValue != null ? cmbRoomNumber.SelectedValue.ToString() : "";
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.SelectData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.msgRltDisplay = false; cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = GetType().Name;
            cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immuneRecord";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The farm code always comes from the first row of App.dt_PigFarm, so that table must
            // hold at least one row.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // pigStatus takes cmbGender's shown text, not a selected value.
            dic.Add("pigStatus", cmbGender.Text);
            dic.Add("roomNumber", roomNumber);
            dic.Add("earCode", txtEarCode.Text.Trim());
            // The dates are sent as the DatePickers' text; by default they hold January 1 of the
            // current year and today, set by their Loaded handlers.
            dic.Add("startPeriodDate", dpStartPeriodDate.Text.Trim());
            dic.Add("endPeriodDate", dpEndPeriodDate.Text.Trim());
            cm.aryList.Add(dic);
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            // The matching reply comes back later through ReivceSelect; a send failure is only
            // shown in a message box.
            try { App.tcpClient.Send(sendBytes, true); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        public void btnClose_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = Visibility.Hidden;
            bdInputWindow.Visibility = Visibility.Hidden;
            // Tag holds clnIndex + 5 from openInputWindow, so index - 4 is the header cell
            // clnIndex + 1; for example clnIndex 2 gives Tag 7, header cell 3 and body cell 7.
            int index = int.Parse(bdInputWindow.Tag.ToString());
            Paragraph headen = table.RowGroups[0].Rows[0].Cells[index - 4].Blocks.ElementAt(0) as Paragraph;
            InlineUIContainer inline = headen.Inlines.ElementAt(0) as InlineUIContainer;
            StackPanel sp = inline.Child as StackPanel;
            CheckBox cb = sp.Children[0] as CheckBox;
            // Closing the window clears the column's header checkbox.
            cb.IsChecked = false;
            for (int i = 0; i < table.RowGroups[1].Rows.Count; i++)
            {
                Paragraph ph = table.RowGroups[1].Rows[i].Cells[index].Blocks.ElementAt(0) as Paragraph;
                InlineUIContainer inlineHis = ph.Inlines.ElementAt(0) as InlineUIContainer;
                CheckBox cbHis = inlineHis.Child as CheckBox;
                // Only body checkboxes without Content are unchecked; those that carry Content
                // keep their state.
                if (cbHis.Content == null)
                {
                    cbHis.IsChecked = false;
                }
            }
        }
        public void openInputWindow(int clnIndex)
        {
            // The black backdrop and the input border are stretched over clnCount columns and
            // rowCount rows of the root grid.
            spBG.Background = Brushes.Black; Grid.SetColumnSpan(spBG, clnCount); Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;
            Grid.SetColumnSpan(bdInputWindow, clnCount); Grid.SetRowSpan(bdInputWindow, rowCount);
            bdInputWindow.Visibility = Visibility.Visible;
            // The body cell index is kept in Tag for btnClose_Click and btnSave_Click.
            bdInputWindow.Tag = clnIndex + 5;
            txtCurEarCode.Text = "";
            int index = clnIndex + 5;
            for (int i = 0; i < table.RowGroups[1].Rows.Count; i++)//行
            {
                Paragraph ph = table.RowGroups[1].Rows[i].Cells[index].Blocks.ElementAt(0) as Paragraph;
                InlineUIContainer inline = ph.Inlines.ElementAt(0) as InlineUIContainer;
                CheckBox cb = inline.Child as CheckBox;
                // Ear codes of rows whose checkbox is checked and has no Content are joined with
                // "、"; for rows A and C checked this gives "A、C、", and the trailing separator is
                // cut below to leave "A、C".
                if (cb.IsChecked.Value && cb.Content == null)
                {
                    Paragraph ph1 = table.RowGroups[1].Rows[i].Cells[0].Blocks.ElementAt(0) as Paragraph;
                    Run earCode = ph1.Inlines.ElementAt(0) as Run;
                    txtCurEarCode.Text += earCode.Text + "、";
                }
            }
            if (txtCurEarCode.Text.EndsWith("、"))
            {
                txtCurEarCode.Text = txtCurEarCode.Text.Substring(0, txtCurEarCode.Text.Length - 1);
            }
            // Header row 0 at cell clnIndex + 1 holds a StackPanel whose first child is a checkbox
            // with the vaccine name; header row 1 at cell clnIndex + 5 holds a Run with the period
            // date.
            Paragraph headen = table.RowGroups[0].Rows[0].Cells[clnIndex + 1].Blocks.ElementAt(0) as Paragraph;
            StackPanel headenCB = (headen.Inlines.ElementAt(0) as InlineUIContainer).Child as StackPanel;
            CheckBox cbVal1 = headenCB.Children[0] as CheckBox;
            txtCurImmuneName.Text = cbVal1.Content.ToString();

            Paragraph headen1 = table.RowGroups[0].Rows[1].Cells[clnIndex + 5].Blocks.ElementAt(0) as Paragraph;
            Run run = headen1.Inlines.ElementAt(0) as Run;
            txtCurDate.Text = run.Text;
            // Rows of App.dt_t_materiel whose materielName equals the vaccine name supply the
            // choices; supplier and model are added in the same order, so position i in both combo
            // boxes comes from the same material row.
            var query = from c in App.dt_t_materiel.AsEnumerable()
                        where c.Field<string>("materielName") == txtCurImmuneName.Text
                        select new { supplierName = c.Field<string>("supplierName"), model = c.Field<string>("model") };
            dpInjectionDate.Text = "";
            cmbSupplier.Items.Clear();
            cmbMode.Items.Clear();
            for (int i = 0; i < query.Count(); i++)
            {
                cmbSupplier.Items.Add(query.ElementAt(i).supplierName);
                cmbMode.Items.Add(query.ElementAt(i).model);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The injection date and an ear code are required; supplier and model may be blank or typed
            // freely, as both combo boxes are editable.
            if (dpInjectionDate.Text.Replace(" ", "") == "")
            {
                MessageBox.Show("注射日期不能为空！");
                return;
            }
            // A date made only of spaces counts as empty and stops the save above.
            DataModule.ClassMsg cm = new DataModule.ClassMsg();
            cm.cmd = DataModule.msgCommand.InsertData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.source = GetType().Name;
            cm.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_immuneRecord";
            //添加需修改的字段信息
            DataTable dt = new DataTable();
            dt.Columns.Add("farmCode"); dt.Columns.Add("immuneName");
            dt.Columns.Add("injectionDate"); dt.Columns.Add("gender");
            dt.Columns.Add("earCode"); dt.Columns.Add("model");
            dt.Columns.Add("supplier"); dt.Columns.Add("remark"); dt.Columns.Add("periodDate");
            int index = int.Parse(bdInputWindow.Tag.ToString());
            // Splitting with RemoveEmptyEntries turns "A、C" into two ear codes; empty text gives
            // none, and the save stops with a message.
            string[] arrEarCodes = txtCurEarCode.Text.Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrEarCodes.Length == 0)
            {
                MessageBox.Show("耳号不能为空！");
                return;
            }
            // Every row shares the vaccine name, period date, injection date, model, supplier and
            // gender; only the ear code differs, and the remark is always empty.
            for (int i = 0; i < arrEarCodes.Length; i++)
            {
                DataRow dr = dt.NewRow();
                dr["farmCode"] = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                dr["immuneName"] = txtCurImmuneName.Text;
                dr["periodDate"] = txtCurDate.Text;
                dr["injectionDate"] = dpInjectionDate.Text.Trim();
                dr["earCode"] = arrEarCodes[i];
                dr["model"] = cmbMode.Text.Trim();
                dr["supplier"] = cmbSupplier.Text.Trim();
                dr["gender"] = cmbGender.Text;
                dr["remark"] = "";
                dt.Rows.Add(dr);
            }
            cm.tables.Add(dt);
            byte[] sendBytes = DataModule.Method.Method.GetBinaryFormatData(cm);
            // The server's answer is handled through ReivceInsert.
            try{App.tcpClient.Send(sendBytes, true);}
            catch (Exception ex){ MessageBox.Show(ex.Message);}
        }

        private void dpStartPeriodDate_Loaded(object sender, RoutedEventArgs e)
        {
            DatePicker dp = sender as DatePicker;

            dp.SelectedDate = new DateTime(DateTime.Now.Year, 1, 1);
        }

        private void dpEndPeriodDate_Loaded(object sender, RoutedEventArgs e)
        {
            DatePicker dp = sender as DatePicker;
            dp.SelectedDate = DateTime.Now;
        }

        private void btnTop_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            // Each click collapses the current column to zero width and then moves clnIndex one to
            // the right, so repeated clicks hide columns 5, 6, 7 and so on; no column is restored
            // here.
            table.Columns[clnIndex].Width = new GridLength(0);
            clnIndex++;
        }

        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            // The current column is collapsed first, and clnIndex then moves left but never below
            // 0, so at 0 further clicks keep collapsing column 0.
            table.Columns[clnIndex].Width = new GridLength(0);
            if (clnIndex > 0)
            {
                clnIndex--;
            }
        }

        private void btnBottom_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnTag_Click(object sender, RoutedEventArgs e)
        {
            bool IsFind = false; ;
            // The trimmed input is compared with each body row's ear code; only the first match is
            // coloured pink across all its cells, because the loop stops there.
            for (int i = 0; i < table.RowGroups[1].Rows.Count; i++)
            {
                Paragraph ph = table.RowGroups[1].Rows[i].Cells[0].Blocks.ElementAt(0) as Paragraph;
                Run run = ph.Inlines.ElementAt(0) as Run;
                if (run.Text == txtTagEarCode.Text.Trim())
                {
                    IsFind = true;
                    for (int j = 0; j < table.RowGroups[1].Rows[i].Cells.Count; j++)
                    {
                        table.RowGroups[1].Rows[i].Cells[j].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB6C1"));
                    }
                    break;
                }
            }
            if (IsFind)
            {
                // The message shows the input as typed, untrimmed.
                MessageBox.Show("'" + txtTagEarCode.Text + "'标记成功！");
            }
            else
            {
                MessageBox.Show("'" + txtTagEarCode.Text + "'未找到！");
            }
        }

        private void cmbGender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 1 lists yards of types "ph", "cz", "by" and "yf"; any other index lists
                // "gz". If an exception is thrown, it is ignored and the room list stays as it
                // was.
                if (cmbGender.SelectedIndex == 1)
                {
                    Dictionary<string, string> dicYard = Method.Method.getYardNameFromType(new List<string>() { "ph", "cz", "by", "yf" }, true);
                    cmbRoomNumber.ItemsSource = dicYard;
                    cmbRoomNumber.DisplayMemberPath = "Value";
                    cmbRoomNumber.SelectedValuePath = "Key";
                }
                else
                {
                    Dictionary<string, string> dicYard = Method.Method.getYardNameFromType(new List<string>() { "gz" }, true);
                    cmbRoomNumber.ItemsSource = dicYard;
                    cmbRoomNumber.DisplayMemberPath = "Value";
                    cmbRoomNumber.SelectedValuePath = "Key";
                }
            }
            catch (Exception ex) { }
        }
    }
}
