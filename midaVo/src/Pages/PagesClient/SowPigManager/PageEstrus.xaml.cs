/*
 * Drives the estrus-record page, which has a search grid (dgFind) and an entry grid (dgNew).
 * Query, insert, edit, delete and repeat-check requests are packed into ClassMsg objects,
 * serialized by GetBinaryFormatData and sent over App.tcpClient to the C_t_estrus target. Replies
 * arrive through the Reivce* methods, which move onto the UI dispatcher and hand the message and
 * the page to a new C_t_estrus. Page_Loaded must run first because it builds dtSourceFind and
 * dtSourceNew from the M_t_estrus model and sets up dgNew. Sort and paging state (orderByField,
 * orderDirection, iCurrent, iMaxPageCount) is kept on the page and re-sent with every FindData
 * query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using midaVo.Method;
using DataModule;
using midaVo.CustomControl;
using midaVo.Control.Client.SowPigManager;
using DataModule.Model.Client.SowPigManager;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Resources;
using midaVo.Pages;
using System.ComponentModel;

namespace midaVo.Pages.PagesClient.SowPigManager
{
    /// <summary>
    /// PageEstrus.xaml 的交互逻辑
    /// </summary>
    public partial class PageEstrus : Page, InterNetMessage
    {
        /// <summary>
        /// Binds each handler delegate to its method once, so the Reivce* methods can queue them on
        /// the dispatcher.
        /// </summary>
        public PageEstrus()
        {
            InitializeComponent();

            mothedSelect = new HandlerSelect(Select);
            mothedInsert = new HandlerInsert(Insert);
            mothedEdit = new HandlerEdit(Edit);
            mothedDelete = new HandlerDelete(Delete);
            mothedCheckRepeat = new HandlerCheckRepeat(CheckRepeat);
        }

        /// <summary>
        /// Each delegate type matches the handler signature that BeginInvoke calls back with the
        /// received ClassMsg.
        /// </summary>
        public delegate void HandlerSelect(ClassMsg cmRecv);
        public HandlerSelect mothedSelect;

        public delegate void HandlerInsert(ClassMsg cmRecv);
        public HandlerInsert mothedInsert;

        public delegate void HandlerEdit(ClassMsg cmRecv);
        public HandlerEdit mothedEdit;

        public delegate void HandlerDelete(ClassMsg cmRecv);
        public HandlerDelete mothedDelete;

        public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
        public HandlerCheckRepeat mothedCheckRepeat;

        /// <summary>
        /// dtSourceFind backs dgFind and dtSourceNew backs dgNew. Both stay null until Page_Loaded
        /// builds them from the M_t_estrus schema, and save sends dtSourceNew as a whole.
        /// </summary>
        public DataTable dtSourceFind = null;
        public DataTable dtSourceNew = null;

        //当前显示的表格名称
        public string curDataGrid;

        /// <summary>
        /// dgCurChkCell holds the cell being checked when dgNew_CellEditEnding sends a repeat
        /// check, and is set only after the blank-value test passes. OperMode is set to Insert by
        /// btnSave_Click and to Edit by menuEdit_Click. It goes back to None on any cell edit or
        /// after an empty save.
        /// </summary>
        public DataGridCell dgCurChkCell = null;
        public DataOperMode OperMode = DataOperMode.None;

        //判断校验结果： true表示已经通过所有检测    false表示至少有一个字段未检测通过
        public bool blnCheckRlt = false;

        /// <summary>
        /// 存储表格失去焦点，本地校验未通过的单元格信息： key 为单元格，value 为未通过的原因
        /// </summary>
        public Dictionary<Object, string> dicCellErr = new Dictionary<object, string>();

        //本地重复检测的行的字段位置
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();

        //区别手动点击分页还是代码赋值分页，代码赋值分页有多次操作，会引发多次查询操作
        //此变量为true，点击操作正常执行并查询，为false点击不操作，从而屏蔽多次查询操作
        public bool isSelectClick = true;

        //存放将dataGrid中的字典值对用的 combBox 集合
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();//渲染新建表格时所用源字典

        //分页：最大页数与当前页
        public int iMaxPageCount = 1;
        public int iCurrent = 1;

        /// <summary>
        /// dgrPre is the row currently highlighted by dgFind_MouseMove, and scb is the brush it had
        /// before. That brush is put back when the pointer leaves the row.
        /// </summary>
        DataGridRow dgrPre = null;
        SolidColorBrush scb = null;

        /// <summary>
        /// Sort state sent with each query. orderByField is a binding path and orderDirection is
        /// the direction of the current request. orderSortColumnDirection is the direction the next
        /// header click will use.
        /// </summary>
        string orderByField = "";
        string orderDirection = "desc";
        String orderSortColumnDirection = "desc";

        /// <summary>
        /// While iErrCellRow is not -1, dgNew_EnterEvent fails. It is cleared by
        /// dgNew_RowDeleteEvent when that row is deleted.
        /// </summary>
        public int iErrCellRow = -1;//保存时，新建表格是否有错误的单元格:  -1表示无错误，不为-1表示有错误的行
        public List<int[]> lstIntErr = null;//存放校验错误信息的列表 ： 0 表示行索引 ， 1 表示列索引

        /// <summary>
        /// Holds the headers of dgNew columns that dgNew_CellEditEnding checks for repeats. It is
        /// filled only in Page_Loaded's setup, which must have run before any cell edit.
        /// </summary>
        private List<string> lstRepeatCheck = null;

        /// <summary>
        /// Spans used to stretch the overlay, edit window and message box over the page's root
        /// Grid; both are set at the end of Page_Loaded.
        /// </summary>
        private int clnCount = 0;//外部窗体有多少列
        private int rowCount = 0;//外部窗体有多少行

        #region 收发数据
        /// <summary>
        /// 接收发情记录(查询)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            // BeginInvoke queues the handler on the page's UI dispatcher and returns at once, so
            // the caller's thread does not wait and the handler can touch controls whichever
            // thread delivered the message. The other Reivce* methods work the same way.
            this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
        }

        /// <summary>
        /// 接收发情记录(插入)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedInsert, cmRecv);
        }

        /// <summary>
        /// 接收发情记录(编辑)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedEdit, cmRecv);
        }

        /// <summary>
        /// 接收发情记录(删除)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedDelete, cmRecv);
        }

        /// <summary>
        /// 接收发情记录(重复检测)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(this.mothedCheckRepeat, cmRecv);
        }

        /// <summary>
        /// 处理发情记录(查询)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Select(ClassMsg cmRecv)
        {
            // A fresh C_t_estrus is made for each reply and given both the page and the message;
            // Insert, Edit, Delete and CheckRepeat follow the same pattern.
            C_t_estrus cC_t_estrus = new C_t_estrus();
            cC_t_estrus.Select(this, cmRecv);
        }

        /// <summary>
        /// 处理发情记录(插入)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Insert(ClassMsg cmRecv)
        {
            C_t_estrus cC_t_estrus = new C_t_estrus();
            cC_t_estrus.Insert(this, cmRecv);
        }

        /// <summary>
        /// 处理发情记录(编辑)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Edit(ClassMsg cmRecv)
        {
            C_t_estrus cC_t_estrus = new C_t_estrus();
            cC_t_estrus.Edit(this, cmRecv);
        }

        /// <summary>
        /// 处理发情记录(删除)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void Delete(ClassMsg cmRecv)
        {
            C_t_estrus cC_t_estrus = new C_t_estrus();
            cC_t_estrus.Delete(this, cmRecv);
        }

        /// <summary>
        /// 处理发情记录(重复检测)
        /// </summary>
        /// <param name="cmRecv"></param>
        public void CheckRepeat(ClassMsg cmRecv)
        {
            C_t_estrus cC_t_estrus = new C_t_estrus();
            cC_t_estrus.CheckRepeat(this, cmRecv);
        }

        #endregion

        #region 控件事件函数

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //返回true时初始化页面的数据源和表格设置
            if (App.addSourceToDic(this))
            {
                //设置右键菜单
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;//设置source类型名，此处为 "PageEstrus"
                // Clone copies only the schema of the model table, so dtSourceFind starts with no
                // rows. farmCode then defaults to the code in the first pig-farm row, so new rows
                // get it without user input.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new M_t_estrus()).Clone();
                dtSourceFind.Columns["farmCode"].DefaultValue = App.dt_PigFarm.Rows[0]["farmCode"].ToString();
                // Copy gives dtSourceNew its own DataTable with the same columns and the farmCode
                // default, so rows entered in dgNew never show up in dgFind.
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;

                List<string> lstInputCol = new List<string>() { "耳缺号" };

                // Columns listed here by header text are checked for repeats in
                // dgNew_CellEditEnding, so entries must match a column Header exactly.
                lstRepeatCheck = new List<string>() { "耳缺号" };

                dgNew.setInputColumn(lstInputCol);
                // setLstDateClnBind takes a field name ("birthDate"), while setInputColumn and
                // setToUperColumn take header text.
                dgNew.setLstDateClnBind(new List<string>(){"birthDate"});
                dgNew.setToUperColumn(new List<string>() { "耳缺号" });

            }//end of if (App.addSourceToDic(this))

            // Runs whether or not the setup above ran.
            CtrlsOper.MaxWindowClient(this);

            //通过访问Content的方式，获取grid对象
            clnCount = Grid.GetColumn((System.Windows.UIElement)(this.Content as Grid));
            rowCount = Grid.GetRow((System.Windows.UIElement)(this.Content as Grid));
        }
 
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The mode is chosen by the button's current caption. "录入" switches to the entry panel
            // and relabels the button "返回"; any other caption switches back to search. dgNew is
            // re-bound to dtSourceNew each time the entry panel opens.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                
                dgNew.ItemsSource = dtSourceNew.DefaultView;
            }
            else
            {
                curDataGrid = "dgFind";
                dpSelect.Visibility = Visibility.Visible;
                dpNew.Visibility = Visibility.Collapsed;
                btnNew.Content = "录入";
            }
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Always returns to the search panel and resets sorting before asking for page 1.
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";

            initOrderFieldAndOrderDirection();
            FindData(1);
        }

        private void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // checkAllData returns the name of a required field left empty, or an empty string
            // when all are filled.
            string sChkstr = dgNew.checkAllData();
            if (sChkstr != "")
            {
                MessageBox.Show("\"" + sChkstr + "\"" + "是必填项！");
                return;
            }

            // Pairwise check over all rows, comparing earGapCode as strings; the first match stops
            // the save. If the rows at indexes 0 and 2 are equal, the message reports rows 1 and
            // 3.
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                for (int j = i + 1; j < dtSourceNew.Rows.Count; j++)
                {
                    if (dtSourceNew.Rows[i]["earGapCode"].ToString() == dtSourceNew.Rows[j]["earGapCode"].ToString())
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行和第 " + (j + 1).ToString() + " 行耳缺号重复！");
                        return;
                    }
                }
            }


            // OperMode is Insert while save runs; save resets it to None only when there are no
            // rows.
            OperMode = DataOperMode.Insert;
            save();
        }

        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            // The row comes from dgFind's selection. dgFind_ContextMenuOpening selects the row
            // under the pointer and cancels the menu when nothing is selected, so this handler
            // sees the right-clicked row.
            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            // Only a Yes answer continues; No or closing the box returns without sending anything.
            if (MessageBox.Show("确定删除耳缺号 " + dr["earGapCode"].ToString() + " 吗？将删除该耳号相关的所有数据，删除后不可恢复！", "警告", System.Windows.MessageBoxButton.YesNo
                , System.Windows.MessageBoxImage.Hand) != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }

            MenuItem menuItem = sender as MenuItem;

            // The delete request carries only the record id, taken from the selected row.
            ClassMsg classMsg = new ClassMsg();
            classMsg.cmd = msgCommand.DeleteData;
            classMsg.mtype = msgType.SendRequest;
            classMsg.source = this.GetType().Name;
            classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_estrus";
            classMsg.aryList.Add(dr["id"].ToString());

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(classMsg);

            // A send failure only shows the exception message; nothing on the page is changed.
            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Sends the edited record as a field-name to value dictionary. The id comes from
            // bdEditWindow.Tag and earGapCode from the title with the "耳缺号：" prefix removed. Both
            // are set by menuEdit_Click, so it must have run first.
            ClassMsg classMsg = new ClassMsg();
            classMsg.cmd = msgCommand.EditData;
            classMsg.mtype = msgType.SendRequest;
            classMsg.source = this.GetType().Name;
            classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_estrus";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("earGapCode", tbTitle.Text.Replace("耳缺号：", ""));
            // Text fields are trimmed, and birthDate is sent as the DatePicker's displayed text
            // rather than a formatted date.
            dic.Add("firstEstrus", tbFirstEstrus.Text.Trim());
            dic.Add("secondEstrus", tbSecondEstrus.Text.Trim());
            dic.Add("threeEstrus", tbThreeEstrus.Text.Trim());
            dic.Add("birthDate", dpBirthDate.Text.Trim());
            dic.Add("remark", tbRemark.Text.Trim());
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            classMsg.aryList.Add(dic);

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(classMsg);

            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Hides the dimmed background and the edit window; also called by btnClose_Click.
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = Visibility.Collapsed;
            bdEditWindow.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 自定义函数
        private void save()
        {
            // With no rows, the mode goes back to None, dgNew again allows new rows, and nothing
            // is sent.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show("无任何数据可供验证！");
                return;
            }

            ClassMsg classMsg = new ClassMsg();
            classMsg.cmd = msgCommand.InsertData;
            classMsg.mtype = msgType.SendRequest;
            classMsg.source = this.GetType().Name;//this.ToString()获得的是命名空间加类型
            classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_estrus";

            // aryList carries the whole dtSourceNew first and the list of ear codes second.
            classMsg.aryList.Add(dtSourceNew);
            string earGapCodes = "";
            // Each earGapCode is wrapped in single quotes with any embedded quote doubled, then
            // joined with commas. Codes A1 and B'2 give 'A1','B''2', and Substring plus the
            // parentheses turn that into ('A1','B''2'). Rows.Count is at least 1 here, so there is
            // always a trailing comma to drop.
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                earGapCodes += "'" + dtSourceNew.Rows[i]["earGapCode"].ToString().Replace("'", "''") + "',";
            }

            earGapCodes = "(" + earGapCodes.Substring(0, earGapCodes.Length - 1) + ")";
            classMsg.aryList.Add(earGapCodes);

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(classMsg);

            try
            {
                // The saving box is shown before sending and is hidden here only when Send throws;
                // otherwise it stays up after this method returns.
                operMessageBox(true, "数据正在保存中...");
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        /// <summary>     
        /// CellEditEnding 事件,当DataGridCell编辑完之后发生
        /// </summary> 
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Any cell edit resets OperMode to None.
            OperMode = DataOperMode.None;
            //在本方法中判断当前被编辑的单元格是否需要检测重复
            //如果当前被编辑单元格的需要重复检测，再取出此列中其他单元格的值，与当前单元格的值逐个比较
            if (lstRepeatCheck.IndexOf(e.Column.Header.ToString()) != -1)//不为-1表示当前列需要检测重复
            {
                if (!(e.Column is DataGridTextColumn))
                {
                    MessageBox.Show("要检测的列类型错误！"); return;
                }

                //绑定的是数据库的数据库表列名，而非header
                String sClnBinding = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;
                // EditingElement is the TextBox being edited, so its Text is the value the user
                // typed before it is committed.
                DataGridCell dgCell = e.EditingElement.Parent as DataGridCell;
                string editVal = (e.EditingElement as TextBox).Text;
                // A value that is empty once spaces are removed skips both the local and the
                // server check, and dgCurChkCell is left unchanged.
                if (editVal.Replace(" ", "") == "")//去掉空格后没有内容则不进行耳缺号本地和数据库检测重复
                {
                    return;
                }
                dgCurChkCell = dgCell;//存储正在编辑的dataGridCell对象


                if (e.Column.Header.ToString() == "耳缺号")
                {
                    //本地查找与dataGrid中其他耳缺号需要检测重复
                    CtrlsOper ctrlsOper = new CtrlsOper();
                    List<string> lstEarGapCode = new List<string>();
                    // Collects the text of column index 2 for every other row. The new-row
                    // placeholder (type name NamedObject) and the row being edited are skipped, so
                    // the edited value never matches itself.
                    int editRowIndex = App.getDataGridCurItemIndex(dgNew);
                    for (int i = 0; i < dgNew.Items.Count; i++)
                    {
                        if (dgNew.Items[i].GetType().Name == "NamedObject")
                        {
                            continue;
                        }

                        if (i == editRowIndex)
                        {
                            continue;
                        }

                        string cellArrierVal = ctrlsOper.GetDataGridCellText(dgNew, i, 2);
                        lstEarGapCode.Add(cellArrierVal);
                    }

                    // The edited row is left out of the list, so list indexes at or after it are
                    // one lower than grid indexes. Editing row index 2 with a match at list index
                    // 2 gives repeatIndex 3, and the message reports rows 3 and 4.
                    int repeatIndex = lstEarGapCode.IndexOf(editVal);
                    if (repeatIndex != -1)
                    {
                        //跳过了正在编辑的行，其后的行索引需要加1
                        if (editRowIndex >= 0 && repeatIndex >= editRowIndex)
                        {
                            repeatIndex++;
                        }

                        //如果本地检测耳缺号本地有重复项,终止后续操作，以免向数据库发起查询请求
                        MessageBox.Show("第 " + (editRowIndex + 1).ToString() + " 行和第 " + (repeatIndex + 1).ToString() + " 行耳缺号重复！");
                        return;
                    }

                    // With no local repeat, asks the server through methodName CheckEarGapCode
                    // with the typed code and the current farmCode, with result display turned
                    // off.
                    ClassMsg classMsg = new ClassMsg();
                    classMsg.cmd = msgCommand.SelectData;
                    classMsg.mtype = msgType.SendRequest;
                    classMsg.msgRltDisplay = false;
                    classMsg.displayDisabled = true;
                    classMsg.source = this.GetType().Name;
                    classMsg.methodName = "CheckEarGapCode";
                    classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_estrus";
                    Dictionary<string, string> dicField = new Dictionary<string, string>();
                    dicField.Add("earGapCode", editVal);
                    dicField.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

                    classMsg.aryList.Add(dicField);

                    byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(classMsg);

                    try
                    {
                        App.tcpClient.Send(buffer, true);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the edit/delete context menu for a grid and keeps the grid in cm.Tag so cm_Loaded
        /// can find it. Items are added edit first and delete second, the order cm_MouseMove uses
        /// when it reads Items[0] and Items[1].
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            //加载右键列表
            ContextMenu cm = new ContextMenu();
            cm.SetValue(FrameworkElement.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);

            cm.Tag = dataGrid;

            cm.MouseMove += cm_MouseMove;

            MenuItem menuEdit = new MenuItem();
            menuEdit.Header = "编辑";
            menuEdit.FontSize = 15;
            menuEdit.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative))
            };
            menuEdit.Click += new RoutedEventHandler(menuEdit_Click);
            cm.Items.Add(menuEdit);

            MenuItem menuDel = new MenuItem();
            menuDel.Header = "删除";
            menuDel.FontSize = 15;
            menuDel.Icon = new Image()
            {
                Source = new BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative))
            };
            // Delete reuses btDel_Click, which works on dgFind's selected row.
            menuDel.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(menuDel);

            // contextMenuPower is called again, now with the menu, before the menu is attached.
            App.contextMenuPower(this, cm);

            dataGrid.ContextMenu = cm;

            cm.Loaded += new RoutedEventHandler(cm_Loaded);
        }

        private void menuEdit_Click(object sender, RoutedEventArgs e)
        {
            // Copies the selected row into a one-row clone table with ImportRow, then fills the
            // edit window from that copy.
            OperMode = DataOperMode.Edit;

            DataRow dr = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dtTemp = (dgFind.ItemsSource as DataView).Table.Clone();
            dtTemp.ImportRow(dr);

            // Stretches the black background and the edit window across clnCount columns and
            // rowCount rows of the page grid before showing them.
            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            // The record id is stored in bdEditWindow.Tag for btnUpdate_Click.
            bdEditWindow.Tag = dtTemp.Rows[0]["id"].ToString();

            tbTitle.Text = "耳缺号：" + dtTemp.Rows[0]["earGapCode"].ToString();
            tbFirstEstrus.Text = dtTemp.Rows[0]["firstEstrus"].ToString();
            tbSecondEstrus.Text = dtTemp.Rows[0]["secondEstrus"].ToString();
            tbThreeEstrus.Text = dtTemp.Rows[0]["threeEstrus"].ToString();
            dpBirthDate.Text = dtTemp.Rows[0]["birthDate"].ToString();
            tbRemark.Text = dtTemp.Rows[0]["remark"].ToString();
        }

        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point p = Mouse.GetPosition(cm);

            // Outside the menu bounds, both item icons are hidden and use the out-of-menu color.
            // Inside, the icons show, with the edit color on the first item and the disabled color
            // on the second. A point exactly on an edge matches neither branch, so the previous
            // look stays.
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Collapsed;
                mi.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);

                MenuItem mi2Del = cm.Items[1] as MenuItem;
                Image img2Del = mi2Del.Icon as Image;
                img2Del.Visibility = Visibility.Collapsed;
                mi2Del.Foreground = new SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                MenuItem mi = cm.Items[0] as MenuItem;
                Image img = mi.Icon as Image;
                img.Visibility = Visibility.Visible;
                mi.Foreground = new SolidColorBrush(App.MouseInMenuForeEditCmdColor);

                MenuItem mi2Del = cm.Items[1] as MenuItem;
                Image img2Del = mi2Del.Icon as Image;
                img2Del.Visibility = Visibility.Visible;
                mi2Del.Foreground = new SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }

        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            // Each time the menu loads, every item is collapsed when the grid has no selection or
            // the pointer is within 27 units of the grid's top, and shown otherwise.
            DataGrid dataGrid = (sender as ContextMenu).Tag as DataGrid;
            for (int i = 0; i < dataGrid.ContextMenu.Items.Count; i++)
            {
                MenuItem mi = dataGrid.ContextMenu.Items[i] as MenuItem;
                Point p = Mouse.GetPosition(dataGrid);
                if (dataGrid.SelectedItem == null || p.Y <= 27)
                {
                    mi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mi.Visibility = Visibility.Visible;
                }
            }
        }

        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            Point p = Mouse.GetPosition(dataGrid);
            // Selects the row under the pointer before the menu opens, so btDel_Click and
            // menuEdit_Click act on the right-clicked row.
            DataGridRow dgRow = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, p);
            if (dgRow != null)
            {
                dgRow.IsSelected = true;
                DataRow dr = (dgRow.Item as DataRowView).Row;
            }

            // The menu is cancelled when nothing is selected or the pointer is within the top 40
            // units.
            if (dataGrid.SelectedItem == null)
            {
                e.Handled = true;//禁止弹出右键菜单
            }
            else
            {
                if (p.Y <= 40)//禁止表头区域弹出右键菜单，40为经验值
                {
                    e.Handled = true;//禁止弹出右键菜单
                }
            }
        }

        //查询数据
        //查询时根据各查询条件限制，获取数据，并定位到指定页显示
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Each query is built from the current criteria, the target page and the sort state.
            // isManualQuery is always true here, and isExport marks the request from
            // btnExport_Click.
            ClassMsg classMsg = new ClassMsg();
            classMsg.cmd = msgCommand.SelectData;
            classMsg.mtype = msgType.SendRequest;
            classMsg.iTargetPageIndex = pageIndex;
            classMsg.msgRltDisplay = false;
            classMsg.displayDisabled = true;
            classMsg.isExport = isExport;
            classMsg.isManualQuery = true;

            classMsg.orderByField = orderByField;
            classMsg.orderDirection = orderDirection;

            classMsg.source = this.GetType().Name;
            classMsg.target = "jnDataServer.Control.Client.SowPigManager.C_t_estrus";


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("earGapCode", txtEarGapCode.Text);
            // Dates are sent as yyyy-MM-dd, or as an empty string when no date is picked.
            dic.Add("startBirthDate", dpStartBirthDate.SelectedDate == null ? "" : dpStartBirthDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("endBirthDate", dpEndBirthDate.SelectedDate == null ? "" : dpEndBirthDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());

            classMsg.aryList.Add(dic);

            byte[] buffer = DataModule.Method.Method.GetBinaryFormatData(classMsg);

            try
            {
                App.tcpClient.Send(buffer, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Set even when Send throws.
            isSelectClick = false;//触发查找时方法内设置为不可点击，第2次触发事件时即可恢复点击
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            // btnFirst and btnLast set iCurrent directly. btnPre and btnNext change it before
            // sending and stay within 1 and iMaxPageCount: from page 3 btnPre requests page 2, and
            // at iMaxPageCount btnNext does nothing.
            iCurrent = 1;
            FindData(1);
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent > 1)
            {
                FindData(--iCurrent);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (iCurrent < iMaxPageCount)
            {
                FindData(++iCurrent);
            }
        }
        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selections while isSelectClick is false, which FindData sets after every
            // query.
            if (isSelectClick == false)
            {
                return;
            }

            if (this.cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is read as the page number.
                FindData(Convert.ToInt32(this.cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        //在数据表格中绘制行号
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so row headers start at 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 显示或隐藏居中的操作正在连接数据库提示框.
        /// 参数true:显示提示框，参数false:隐藏提示框
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            // The message box is given the background panel and the page spans each time, so it
            // covers the same area as the edit window.
            bdMessageBox.msg = msg;
            bdMessageBox.spParent = spBG;
            bdMessageBox.clnCount = clnCount;
            bdMessageBox.rowCount = rowCount;
            if (isOpen)
            {
                bdMessageBox.openMessageBox();
            }
            else
            {
                bdMessageBox.closeMessageBox();
            }
        }

        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(dgFind);
            DataGridRow dgrNow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);

            // Restores the previous row's saved brush before saving the current row's, so scb
            // holds an unhighlighted brush even when the pointer stays on the same row.
            if (dgrPre != null)
            {
                dgrPre.Background = scb;
            }
            if (dgrNow != null)
            {
                scb = dgrNow.Background as SolidColorBrush;
                dgrNow.Background = new SolidColorBrush(App.MouseRowBackColor);
                dgrPre = dgrNow;//本次操作之前鼠标所在DataGridRow 行
            }
        }

        #region 调用校验控件  jsonMessageBox

        /// <summary>
        /// 自定义 DataGridCell 获得焦点事件，将单元格中的文本框设为只读
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // A focused cell's TextBox becomes read-only; the content type is checked first
            // because cells may hold other elements.
            DataGridCell dgCell = sender as DataGridCell;
            if (dgCell.Content is TextBox)
            {
                (dgCell.Content as TextBox).IsReadOnly = true;
            }
        }
        #endregion

        #region 导出Excel
        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export reuses the page 1 query with isExport set.
            FindData(1, true);
        }

        #endregion

        #region datagrid标题栏点击排序
        private void dgFind_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //取消表格的本地排序，改为按服务器查询排序
            e.Handled = true;
            orderDirection = orderSortColumnDirection;

            //取绑定路径作为排序字段名
            orderByField = ((e.Column as DataGridTextColumn).Binding as System.Windows.Data.Binding).Path.Path;

            this.FindData(1);

            //下次点击时切换排序方向
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else 
            {
                orderSortColumnDirection = "desc";
            }
        }
        #endregion

        /// <summary>
        /// Commits the current row first so dtSourceNew holds the typed values, then repeats the
        /// pairwise earGapCode check. Returns false on a duplicate or while iErrCellRow marks an
        /// error row, and true otherwise.
        /// </summary>
        private bool dgNew_EnterEvent(object sender, KeyEventArgs e)
        {
            dgNew.CommitEdit(DataGridEditingUnit.Row, true);

            //检测 dgNew 所有行的 “耳缺号” 是否有重复
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                for (int j = i + 1; j < dtSourceNew.Rows.Count; j++)
                {
                    if (dtSourceNew.Rows[i]["earGapCode"].ToString() == dtSourceNew.Rows[j]["earGapCode"].ToString())
                    {
                        MessageBox.Show("第 " + (i + 1).ToString() + " 行和第 " + (j + 1).ToString() + " 行耳缺号重复！");
                        return false;
                    }
                }
            }

            if (iErrCellRow != -1)
            {
                MessageBox.Show("获取单元格失败！", "警告", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return false;
            }
            return true;
        }

        private void dgNew_RowDeleteEvent(object sender, KeyEventArgs e)
        {
            // Deleting the row recorded in iErrCellRow clears the mark and re-enables btnSave;
            // deleting any other row leaves both unchanged.
            if (iErrCellRow != -1)
            {
                int rowIndex = App.getDataGridCurItemIndex(dgNew);
                if (iErrCellRow == rowIndex)
                {
                    iErrCellRow = -1;
                    btnSave.IsEnabled = true;
                }
            }
        }
    }
}
