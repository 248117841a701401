/*
 * Builds a yearly report page of stock amounts for one farm, chosen by year and by one of three
 * types: closing stock, stock in or consumption. On load it fills both lists, selects the first
 * entry of each and sends a select request. The Find button repeats that request. The request is a
 * serialized ClassMsg holding farm code, year and type index, sent through the app's TCP client.
 * Replies pass through ReivceSelect, which queues Select on the dispatcher, and Select hands the
 * page and the reply to C_TotalStockByAmountByYear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using DataModule;
using DataModule.Method;
using System.Data;
using midaVo.Control.Client.ReportCenter;
using midaVo.Control.Client.ReportCenter.MaterielStock;
using midaVo.Method;

namespace midaVo.Pages.PagesClient.ReportCenter.MaterielStock
{
    public partial class PageTotalStockByAmountByYear : Page, InterNetMessage
    {
        /// <summary>
        /// Each kind of server message has its own delegate type, and each takes the received
        /// ClassMsg. The constructor binds one instance of each type to its handler below.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public delegate void HandlerInsert(ClassMsg cmRecv);
        public delegate void HandlerEdit(ClassMsg cmRecv);
        public delegate void HandlerDelete(ClassMsg cmRecv);
        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);

        public HandlerSelect mothedSelect;   //一年中末库存总金额的方法
        public HandlerInsert mothedInsert;  //接受Insert函数消息的方法 
        public HandlerEdit mothedEdit;     //接受Edit函数消息的方法 
        public HandlerDelete mothedDelete;  //接受Delete函数消息的方法 
        public HandlerCheckRepeat mothedCheckRepeat;//接受检测重复函数的方法
        /// <summary>
        /// This helper is kept for the page's lifetime, and Button_Click passes each clicked sender
        /// to its TranstAction.
        /// </summary>
        MaterielStockPublicTranst transt = new MaterielStockPublicTranst();
        public PageTotalStockByAmountByYear()
        {
            InitializeComponent();
            // mothedSelect is what ReivceSelect queues, so it must be set before Page_Loaded sends
            // the first query.
            mothedSelect = new HandlerSelect(this.Select);  //初始化 
            mothedInsert = new HandlerInsert(this.Insert);
            mothedEdit = new HandlerEdit(this.Edit);       //初始化 
            mothedDelete = new HandlerDelete(this.Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);//初始化
        }
        /*添加与数据管理服务器交互的函数*/
        #region Pages交互的函数

        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke returns without waiting and later runs Select on the page's own
            // dispatcher thread.
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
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

        /*重载接受检测重复数据的消息方法*/
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
        }
        

        /*------以下进行双工处理--------------*/
        /*------1.接受到select消息后的动作---------------*/
        public void Select(ClassMsg cmRecv)
        {
            // A fresh control object handles each reply and is given this page and the message.
            C_TotalStockByAmountByYear year = new C_TotalStockByAmountByYear();
            year.Select(this, cmRecv);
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

        /*接受检测重复数据的消息方法*/
        public void CheckRepeat(ClassMsg cmRecv)
        {
        }
        #endregion

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The lists are filled and the load-time query is sent only if addSourceToDic returns
            // true. The window call below runs regardless.
            if (App.addSourceToDic(this, false))
            {
                Dictionary<string, string> years = new Dictionary<string, string>();    //选择年份
                Dictionary<string, string> types = new Dictionary<string, string>();    //选择类型
                // The list holds ten years, newest first: with current year N, the years are N,
                // N-1 down to N-9.
                for (int i = 0; i < 10; i++)
                {
                    years.Add((DateTime.Now.Year - i).ToString(), (DateTime.Now.Year - i).ToString());
                }
                // The selected index is what gets sent, so it equals these keys only while they
                // are added as 0, 1, 2 in this order.
                types.Add("0", "末库存");
                types.Add("1", "入库");
                types.Add("2", "消耗");

                cmbYear.ItemsSource = years;
                cmbYear.DisplayMemberPath = "Value";
                cmbYear.SelectedValuePath = "Key";
                cmbType.ItemsSource = types;
                cmbType.DisplayMemberPath = "Value";
                cmbType.SelectedValuePath = "Key";
                // Preselecting the first entries gives both combos text, so the query sent on load
                // is not stopped by FindData's empty checks.
                cmbYear.SelectedIndex = 0;
                cmbType.SelectedIndex = 0;
                FindData();
            }
           CtrlsOper.MaxWindowClient(this);
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            FindData();
        }

        #region 创建查询的消息类型
        /// <summary>
        /// 查询数据
        /// </summary>
        private void FindData()
        {
            // If either combo text is empty, a message is shown and nothing is sent.
            if (cmbYear.Text == "")
            {
                MessageBox.Show("年份不能为空！");
                return;
            }
            if (cmbType.Text == "")
            {
                MessageBox.Show("类型不能为空！");
                return;
            }
            ClassMsg cmSend = new ClassMsg();
            cmSend.cmd = msgCommand.SelectData;                  //连接指令类型为查询
            cmSend.mtype = msgType.SendRequest;            //连接类型为请求
            cmSend.msgRltDisplay = false;              //结果不显示
            cmSend.displayDisabled = true;
            cmSend.isManualQuery = true;
            cmSend.source = this.GetType().Name;        //连接客户端
            cmSend.target = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_TotalStockByAmountByYear";   //连接服务端

            //开始查询
            Dictionary<string, string> d = new Dictionary<string, string>();

            // Only the first row of App.dt_PigFarm is used, so at least one farm row is needed.
            d.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            d.Add("year", cmbYear.Text);
            // For example, choosing 入库 gives index 1, so "1" is sent as the type.
            d.Add("type", cmbType.SelectedIndex.ToString());

            cmSend.aryList.Add(d);

            // Serialization runs outside the try, so only exceptions thrown by Send are caught and
            // shown.
            Byte[] data = DataModule.Method.Method.GetBinaryFormatData(cmSend); //序列化消息对象，序列化为字节数组
            try
            {
                App.tcpClient.Send(data, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            transt.TranstAction(sender);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            NPOIExport export = new NPOIExport();
            // Exports table as currently shown, under a fixed title.
            export.ExportFlowDocumentTable(table, "一年中每月月底库存总金额");
        }

    }
}
