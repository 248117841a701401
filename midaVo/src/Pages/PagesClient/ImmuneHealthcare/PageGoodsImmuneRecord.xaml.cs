/*
 * Shows and records immunizations for commercial pig batches in a WPF page. On load it fills the
 * batch-type and room combo boxes and sends an unfiltered select request over App.tcpClient, and
 * the Find button sends the same request with the user's filters. Server replies come in through
 * the Reivce* methods, which queue them onto the page's UI thread and hand them to a new
 * C_t_goodsImmuneRecord controller. openInputWindow fills a dialog from a clicked cell of the
 * FlowDocument table, and Save sends a one-row insert request. clnCount and rowCount are set in
 * Page_Loaded, and bdInputWindow.Tag is set in openInputWindow, so both must run before the
 * methods that read them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Data;

using midaVo.Method;
using DataModule;

namespace midaVo.Pages.PagesClient.ImmuneHealthcare
{
    /// <summary>
    /// PageGoodsImmuneRecord.xaml 的交互逻辑
    /// </summary>
    public partial class PageGoodsImmuneRecord : Page,InterNetMessage
    {
        //构造函数，初始化委托delegate
        public PageGoodsImmuneRecord()
        {
            InitializeComponent();

            // These fields are the targets the Reivce* methods pass to BeginInvoke, so they must
            // be assigned here before any reply arrives; a null delegate would make BeginInvoke
            // throw.
            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }
        //声明delegate
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's dispatcher and returns at once, so
            // Select runs later on the UI thread where controls may be touched.
            this.Dispatcher.BeginInvoke(mothedSelect, cmRecv);
        }

        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedInsert, cmRecv);
        }

        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedEdit, cmRecv);
        }

        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedDelete,cmRecv);
        }

        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(mothedCheckRepeat, cmRecv);
        }

        //调用Control中响应函数
        public void Select(ClassMsg cmRecv)
        {
            // A new controller instance is built for every message, and it receives this page
            // together with the received message.
            midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord c = new midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord();
            c.Select(this,cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord c = new midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord();
            c.Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord c = new midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord();
            c.Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord c = new midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord();
            c.Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord c = new midaVo.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord();
            c.CheckRepeat(this, cmRecv);
        }
        
        //全局变量声明
        int clnCount;
        int rowCount;

        //页面加载，执行初始化方法
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //添加资源字典
            if (App.addSourceToDic(this))
            {
                if (App.contextMenuPower(this))
                {
                }

                //控件赋值
                Dictionary<string, string> dicAscription = Method.Method.GetAllValueFromType("商品猪批次类型", false, false);
                this.cmbBatchType.ItemsSource = dicAscription;
                cmbBatchType.DisplayMemberPath = "Value";
                cmbBatchType.SelectedValuePath = "Key";

                // The room list starts with the "cz" yard type, which is also the default in
                // cmbBatchType_SelectionChanged.
                Dictionary<string, string> dicYardName = Method.Method.getYardNameFromType(new List<string> { "cz" },true);
                this.cmbRoomNumber.ItemsSource = dicYardName;
                cmbRoomNumber.DisplayMemberPath = "Value";
                cmbRoomNumber.SelectedValuePath = "Key";

                cmbBatchType.SelectedIndex = 0;
                cmbRoomNumber.SelectedIndex = 0;
            }

            // This initial query is sent whether or not the resource branch above ran, with room,
            // batch number and dates left empty.
            ClassMsg cmIssus = new ClassMsg();
            cmIssus.cmd = msgCommand.SelectData;
            cmIssus.mtype = msgType.SendRequest;
            cmIssus.msgRltDisplay = false;
            cmIssus.isManualQuery = true;
            cmIssus.source = this.GetType().Name;
            cmIssus.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Only the first farm row is used, so App.dt_PigFarm must hold at least one row or
            // Rows[0] throws.
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            // pigStatus carries the combo's displayed text, not its key.
            dic.Add("pigStatus", cmbBatchType.Text);
            dic.Add("roomNumber", "");
            dic.Add("batchNo", "");
            dic.Add("startDate", "");
            dic.Add("endDate", "");
            cmIssus.aryList.Add(dic);

            byte[] getByte = DataModule.Method.Method.GetBinaryFormatData(cmIssus);
            try
            {
                // A failed send is only reported in a message box and is not retried.
                App.tcpClient.Send(getByte, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            //最大化时，使页面元素自动充满
            midaVo.Method.CtrlsOper.MaxWindowClient(this);
            // These values are later used as column and row spans for the overlay in
            // openInputWindow.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        //查询
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        /// <summary>
        /// Unlike the load query, this sends the selected room key, the trimmed batch number and
        /// date texts, and sets displayDisabled.
        /// </summary>
        private void FindData()
        {
            ClassMsg cmIssus = new ClassMsg();
            cmIssus.cmd = msgCommand.SelectData;
            cmIssus.mtype = msgType.SendRequest;
            cmIssus.msgRltDisplay = false;
            cmIssus.displayDisabled = true;
            cmIssus.isManualQuery = true;
            cmIssus.source = this.GetType().Name;
            cmIssus.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("pigStatus", cmbBatchType.Text);
            // With no room selected, SelectedValue is null and an empty string is sent.
            dic.Add("roomNumber", cmbRoomNumber.SelectedValue != null ? cmbRoomNumber.SelectedValue.ToString() : "");
            dic.Add("batchNo", txtBatchNo.Text.Trim());
            dic.Add("startDate", dpBatchDateStart.Text.Trim());
            dic.Add("endDate", dpBatchDateEnd.Text.Trim());
            cmIssus.aryList.Add(dic);

            byte[] getByte = DataModule.Method.Method.GetBinaryFormatData(cmIssus);
            try
            {
                App.tcpClient.Send(getByte, true);
            }
            catch (Exception msg)
            {
                MessageBox.Show(msg.Message);
            }
        }

        /// <summary>
        /// Relies on openInputWindow having stored the row's CheckBox in bdInputWindow.Tag, which
        /// is unchecked here as the dialog closes.
        /// </summary>
        public void btnClose_Click(object sender, RoutedEventArgs e)
        {
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdInputWindow.Visibility = System.Windows.Visibility.Collapsed;
            (bdInputWindow.Tag as CheckBox).IsChecked = false;
        }

        /// <summary>
        /// rowIndex indexes the body row group (RowGroups[1]), and clnIndex indexes the header
        /// rows. For example, clnIndex 2 takes the immune name from header row 0, cell 3, and the
        /// feed days from header row 1, cell 2.
        /// </summary>
        public void openInputWindow(int rowIndex, int clnIndex,CheckBox chk)
        {
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = System.Windows.Visibility.Visible;

            Grid.SetColumnSpan(bdInputWindow, clnCount);
            Grid.SetRowSpan(bdInputWindow, rowCount);
            bdInputWindow.Visibility = System.Windows.Visibility.Visible;
            bdInputWindow.Tag = chk;

            // Each cell read must hold a Paragraph as its first block and a Run as that
            // paragraph's first inline, or the casts yield null and .Text throws.
            Paragraph p0 = table.RowGroups[1].Rows[rowIndex].Cells[0].Blocks.ElementAt(0) as Paragraph;
            Run r0 = p0.Inlines.ElementAt(0) as Run;
            txtCurBatchNo.Text = r0.Text;

            Paragraph p1 = table.RowGroups[1].Rows[rowIndex].Cells[1].Blocks.ElementAt(0) as Paragraph;
            Run r1 = p1.Inlines.ElementAt(0) as Run;
            txtCurBatchDate.Text = r1.Text;

            Paragraph p2 = table.RowGroups[0].Rows[0].Cells[clnIndex+1].Blocks.ElementAt(0) as Paragraph;
            Run r2 = p2.Inlines.ElementAt(0) as Run;
            txtCurImmuneName.Text = r2.Text;

            Paragraph p3 = table.RowGroups[0].Rows[1].Cells[clnIndex].Blocks.ElementAt(0) as Paragraph;
            Run r3 = p3.Inlines.ElementAt(0) as Run;
            txtCurFeedDays.Text = r3.Text;

            // The injection date is cleared so that each entry needs a fresh date, which
            // btnSave_Click checks.
            dpInjectionDate.Text = "";
            //根据产品名称查询供应商和型号
            var p = (from c in App.dt_t_materiel.AsEnumerable()
                     where c.Field<string>("materielName") == r2.Text
                     select new { supplierName = c.Field<string>("supplierName"), model = c.Field<string>("model") }
                    );
            cmbSupplier.Items.Clear();
            cmbMode.Items.Clear();

            // The query is deferred, so Count() and each ElementAt re-evaluate it over the table.
            // Adding supplier and model together keeps the two combos' items at matching indexes.
            for (int i = 0;i < p.Count();i++)
            {
                this.cmbSupplier.Items.Add(p.ElementAt(i).supplierName);
                this.cmbMode.Items.Add(p.ElementAt(i).model);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Removing spaces makes a date text made only of spaces count as empty.
            if (dpInjectionDate.Text.Replace(" ","") == "")
            {
                MessageBox.Show("注射日期不能为空！");
                return;
            }
            ClassMsg cmIssus = new ClassMsg();
            cmIssus.cmd = msgCommand.InsertData;
            cmIssus.mtype = msgType.SendRequest;
            cmIssus.source = this.GetType().Name;
            cmIssus.target = "jnDataServer.Control.Client.ImmuneHealthcare.C_t_goodsImmuneRecord";

            // All columns default to string, and the row takes batch, immune name and feed days
            // from the texts filled by openInputWindow.
            DataTable dt = new DataTable();
            dt.Columns.Add("farmCode");
            dt.Columns.Add("immuneName");
            dt.Columns.Add("injectionDate");
            dt.Columns.Add("batchNo");
            dt.Columns.Add("model");
            dt.Columns.Add("supplier");
            dt.Columns.Add("remark");
            dt.Columns.Add("feedDays");
            DataRow dr = dt.NewRow();
            dr["farmCode"] = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
            dr["immuneName"] = txtCurImmuneName.Text;
            dr["feedDays"] = txtCurFeedDays.Text;
            dr["injectionDate"] = dpInjectionDate.Text.Trim();
            dr["batchNo"] = txtCurBatchNo.Text;
            // Model and supplier are the trimmed combo texts and may be empty if nothing was
            // picked.
            dr["model"] = cmbMode.Text.Trim();
            dr["supplier"] = cmbSupplier.Text.Trim();
            // remark is always sent empty.
            dr["remark"] = "";
            dt.Rows.Add(dr);
            cmIssus.tables.Add(dt);

            byte[] getByte = DataModule.Method.Method.GetBinaryFormatData(cmIssus);
            try
            {
                App.tcpClient.Send(getByte, true);
            }
            catch (Exception msg)
            {
                MessageBox.Show(msg.Message);
            }
        }

        /// <summary>
        /// Maps the selected batch code to a yard type and reloads the room list. For example, both
        /// "hbgz" and "hbmz" give "hb", and any unlisted code keeps "cz".
        /// </summary>
        private void cmbBatchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //改变暖棚选择
            string stype = "cz";
            // A selected item is required here, because a null SelectedValue would throw on
            // ToString().
            switch(this.cmbBatchType.SelectedValue.ToString())
            {
                case "zz":
                    stype = "cz";
                    break;
                case "byz":
                    stype = "by";
                    break;
                case "yfz":
                    stype = "yf";
                    break;
                case "hbgz":
                case "hbmz":
                    stype = "hb";
                    break;
            }
            Dictionary<string, string> dicYardName = Method.Method.getYardNameFromType(new List<string> { stype }, true);
            // Only the item source is replaced; unlike Page_Loaded, no room index is selected
            // afterwards.
            this.cmbRoomNumber.ItemsSource = dicYardName;
            cmbRoomNumber.DisplayMemberPath = "Value";
            cmbRoomNumber.SelectedValuePath = "Key";
        }
    }
}
