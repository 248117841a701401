/*
 * Shows boar transfer records in a paged grid that the server sorts, and takes new transfer rows
 * in a second editable grid. Every request is a ClassMsg that is serialised with
 * GetBinaryFormatData and sent over App.tcpClient. Replies come back through the InterNetMessage
 * Reivce* methods, which queue them onto the page's dispatcher and pass the page to a new
 * C_t_allocation instance. Saving takes two round trips: btnSave_Click runs local checks, sets
 * OperMode to Insert and sends every row for an ear-code check, and exeAllCheckSuccessOper(true)
 * then calls save. Duplicate marks are shared state across methods: dicCellErr holds the flagged
 * cells, lstIntErr holds server-reported row/column pairs, and dgNew.repeatCheckOk becomes true
 * again only when dicCellErr is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using midaVo.Method;
using DataModule;
using midaVo.CustomControl;
using midaVo.Control.Client.BoarPigManager;

namespace midaVo.Pages.PagesClient.BoarPigManager
{
    /// <summary>
    /// PageBoarAllocation.xaml 的交互逻辑
    /// </summary>
    public partial class PageBoarAllocation : Page, InterNetMessage
    {
        /// <summary>
        /// Binds each handler delegate field to the page method of the same kind, so that each
        /// Reivce* method has a delegate it can queue on the dispatcher.
        /// </summary>
        public PageBoarAllocation()
        {
            InitializeComponent();

            mothedSelect = Select;
            mothedInsert = Insert;
            mothedEdit = Edit;
            mothedDelete = Delete;
            mothedCheckRepeat = CheckRepeat;
        }

        #region InterNetMessage 成员

        /// <summary>
        /// One delegate type and one field per message kind, all with the same ClassMsg signature;
        /// the fields are public, so the target of each one can be replaced after construction.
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
        /// Set in dgNew_CellEditEnding to the cell being checked, just before the local check and
        /// the server request are made.
        /// </summary>
        public DataGridCell dgCurChkCell = null;

        /// <summary>
        /// Starts as None. btnSave_Click sets Insert before the full ear-code check and
        /// btEdit_Click sets Edit; cell edits, save, entering input mode and an empty save reset it
        /// to None.
        /// </summary>
        public DataOperMode OperMode = DataOperMode.None;
        public bool blnCheckRlt = false;
        /// <summary>
        /// Keys are DataGridCell objects and every value is "Err". While the dictionary is not
        /// empty, checkLocalErr refuses to save, and dgNew.repeatCheckOk cannot be set back to
        /// true.
        /// </summary>
        public Dictionary<object, string> dicCellErr = new Dictionary<object, string>();
        /// <summary>
        /// Filled through a ref argument by App.localRepeatCheck. Each dictionary maps a field name
        /// to a row index, and actionDicCellErr reads it to decide whether a cell flagged by the
        /// server still clashes with a local row.
        /// </summary>
        private List<Dictionary<string, int>> lstLocalRepeatDicFieldRowIndex = new List<Dictionary<string, int>>();

        /// <summary>
        /// May be called off the UI thread; BeginInvoke queues the stored delegate with cmRecv on
        /// the page's dispatcher and returns without waiting, so the handler runs on the UI thread
        /// where it can touch the controls.
        /// </summary>
        public void ReivceSelect(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(
                    mothedSelect,
                    new object[] 
                    {
                        cmRecv 
                    }
            );
        }
        public void ReivceInsert(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(
                    mothedInsert,
                    new object[] 
                    {
                        cmRecv
                    }
            );
        }
        public void ReivceEdit(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(
                    mothedEdit,
                    new object[] 
                    {
                        cmRecv
                    }
            );
        }
        public void ReivceDelete(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(
                    mothedDelete,
                    new object[] 
                    {
                        cmRecv
                    }
            );
        }
        public void ReivceCheckRepeat(ClassMsg cmRecv)
        {
            this.Dispatcher.BeginInvoke(
                    mothedCheckRepeat,
                    new object[] 
                    {
                        cmRecv
                    }
            );
        }

        /// <summary>
        /// Each message gets a new C_t_allocation instance, which receives this page so it can work
        /// with the page's public fields and methods.
        /// </summary>
        public void Select(ClassMsg cmRecv)
        {
            new C_t_allocation().Select(this, cmRecv);
        }
        public void Insert(ClassMsg cmRecv)
        {
            new C_t_allocation().Insert(this, cmRecv);
        }
        public void Edit(ClassMsg cmRecv)
        {
            new C_t_allocation().Edit(this, cmRecv);
        }
        public void Delete(ClassMsg cmRecv)
        {
            new C_t_allocation().Delete(this, cmRecv);
        }
        public void CheckRepeat(ClassMsg cmRecv)
        {
            new C_t_allocation().CheckRepeat(this, cmRecv);
        }

        #endregion

        /// <summary>
        /// FindData clears this flag after each request. While it is false,
        /// cmbPageGoTo_SelectionChanged ignores selection changes, so picking a page there issues
        /// no query until the flag is set back to true.
        /// </summary>
        public bool isSelectClick = true;       //是否查询点击
        /// <summary>
        /// Bounds for the paging buttons, with iCurrent counted from 1; for example, with
        /// iMaxPageCount 3 and iCurrent 3, btnNext_Click sends nothing.
        /// </summary>
        public int iMaxPageCount = 1;           //总页数
        public int iCurrent = 1;                //当前所在的页号

        /// <summary>
        /// Both tables start as empty copies of the M_t_allocation schema in Page_Loaded;
        /// dtSourceNew is also the payload for the ear-code check and for save.
        /// </summary>
        public DataTable dtSourceFind;        //查询数据源
        public DataTable dtSourceNew;         //录入数据源

        public DataTable dtYard = null;
        public string curDataGrid;
        private Dictionary<string, string> dicCmbSource = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource2 = new Dictionary<string, string>();
        private Dictionary<string, string> dicCmbSource3 = new Dictionary<string, string>();
        /// <summary>
        /// Hover state for dgFind_MouseMove: the last highlighted row and the brush it had before
        /// it was highlighted.
        /// </summary>
        private DataGridRow dgrPre = null;
        private SolidColorBrush scb = null;

        /// <summary>
        /// Each entry is a {row, column} pair in dgNew; actionDicCellErr removes the first matching
        /// pair when a cell stops being an error.
        /// </summary>
        public List<int[]> lstIntErr;
        /// <summary>
        /// Column headers whose edits trigger the local and server repeat checks; it is assigned
        /// inside the permission branch of Page_Loaded.
        /// </summary>
        private List<string> lstRepeatCheck;

        /// <summary>
        /// Read in Page_Loaded from the Grid.Column and Grid.Row values attached to the page's root
        /// Grid, then used as span counts for the overlay, the edit window and the message box.
        /// </summary>
        private int clnCount;
        private int rowCount;
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // All grid setup below runs only when this returns true; otherwise only the window
            // maximising and the span reads at the end are done.
            if (App.addSourceToDic(this, false)) //在前一页面已经添加了权限Dictionary，返回True
            {
                if (App.contextMenuPower(this))
                {
                    LoadContextMenu(dgFind);
                }

                dgNew.sourceClassName = this.GetType().Name;
                dgNew.isSpaceEdit = true;
                // Headers passed to setInputColumn; checkLocalErr shows whatever
                // dgNew.checkAllData returns as a required item.
                List<string> lstNotNullColumn = new List<string>()
                {
                "单号","调拨日期","耳号","调出场","调入场","调入耳号","调入栋舍"        //下方使用
                };
                lstRepeatCheck = new List<string>()
                {
                "耳号","调入耳号"
                };

                // Clone copies only the columns, so dtSourceFind starts empty. Copy of that empty
                // table gives dtSourceNew the same columns but keeps it a separate table, so rows
                // added in one grid never show up in the other.
                dtSourceFind = DataModule.Method.Method.GetTableFromModel(new DataModule.Model.Client.BoarPigManager.M_t_allocation()).Clone();
                dtSourceNew = dtSourceFind.Copy();
                dgFind.ItemsSource = dtSourceFind.DefaultView;
                dgNew.ItemsSource = dtSourceNew.DefaultView;


                #region dgNew绑定，字段名要与数据库统一

                //设置只读列
                dgNew.setReadOnlyColumn(new List<string>()
                {
                  "单号"
                });

                // The three dictionaries added below line up by position with the columns given to
                // setLstCmbCln and setLstCmbClnBind: source farm, destination farm and destination
                // yard.
                List<Dictionary<string, string>> lstTableDataSourceToComboBox = new List<Dictionary<string, string>>();

                DataTable dt_PigFarmCodeName = new DataTable();

                dt_PigFarmCodeName = App.getCurrentUserAllPigFarmCodeName();

                Dictionary<string, string> dicBox = new Dictionary<string, string>();
                // The source-farm list has a single entry, the current farm from row 0 of
                // App.dt_PigFarm, so that table must have at least one row here.
                dicBox.Add(App.dt_PigFarm.Rows[0]["farmCode"].ToString(), App.dt_PigFarm.Rows[0]["farmName"].ToString());
                lstTableDataSourceToComboBox.Add(dicBox);


                Dictionary<string, string> dicBox2 = new Dictionary<string, string>();
                // Builds the destination list from the user's farms minus the current one; for
                // example, farms A, B and C with A current give {B, C}. Dictionary.Add throws if
                // the same farmCode appears twice.
                for (int i = 0; i < dt_PigFarmCodeName.Rows.Count; i++)
                {

                    if (dt_PigFarmCodeName.Rows[i]["farmCode"].ToString() == App.dt_PigFarm.Rows[0]["farmCode"].ToString())
                    {
                        continue;
                    }
                    dicBox2.Add(dt_PigFarmCodeName.Rows[i]["farmCode"].ToString(), dt_PigFarmCodeName.Rows[i]["farmName"].ToString());

                }
                lstTableDataSourceToComboBox.Add(dicBox2);


                Dictionary<string, string> dicBox3 = new Dictionary<string, string>();
                dicBox3.Add("", "");
                // The yard list is the dictionary returned for the yard type list { "gz" }.
                dicBox3 = midaVo.Method.Method.getYardNameFromType(new List<string>() { "gz" });
                lstTableDataSourceToComboBox.Add(dicBox3);

                //绑定下拉列表,包含绑定数据源
                dgNew.setLstCmbCln(new List<string>()
               {
                "调出场","调入场","调入栋舍"
               });
                dgNew.setLstCmbClnBind(new List<string>()
               {
                   "farmCode","inFarmCode","inRoomNumber"
               });

                // Receives the lists in the same order as the combo column headers and bound
                // fields above.
                dgNew.setComboxItemSource(lstTableDataSourceToComboBox);

                // Edits to these headers are what dgNew_CellEditEnding checks for repeats.
                dgNew.setDataCheckColumn(lstRepeatCheck);

                //设置输入项
                dgNew.setInputColumn(lstNotNullColumn);

                // moveDate is the field bound to a date column.
                dgNew.setLstDateClnBind(new List<string>(){"moveDate"});

                // Ear-code columns are converted to upper case, so repeat checks compare
                // upper-case values.
                dgNew.setToUperColumn(new List<string>() { "耳号", "调入耳号" }); 


                #endregion
            }
            // Runs whether or not the permission branch ran.
            CtrlsOper.MaxWindowClient(this);
            // If the page's Content is not a Grid, the cast gives null here.
            clnCount = Grid.GetColumn(Content as Grid);
            rowCount = Grid.GetRow(Content as Grid);
        }

        #region 获取编辑界面的数据来源

        /// <summary>
        /// Asks the server for the yards of every farm the current user has. Farm codes go in a
        /// dictionary keyed 0..n-1; for example, farms X and Y give {0: "X", 1: "Y"}.
        /// </summary>
        private void GetData()
        {
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.source = this.GetType().Name;
            cm.target = "jnDataServer.Control.Client.GetFunction";
            cm.methodName = "GetYardFromFarmCode";
            DataTable dtFarmCode = App.getCurrentUserAllPigFarmCodeName();
            Dictionary<int, string> dic = new Dictionary<int, string>();
            for (int i = 0; i < dtFarmCode.Rows.Count; i++)
            {
                dic.Add(i, dtFarmCode.Rows[i]["farmCode"].ToString());
            }
            cm.aryList.Add(dic);
            // The message is serialised before the send; a send failure only shows the exception
            // text, and nothing is retried.
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 新建数据

        /// <summary>
        /// 关联界面中数据显示界面的切换
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The button's label holds the mode: "录入" means the query view is showing, and any
            // other label switches back to it.
            if (btnNew.Content.ToString() == "录入")
            {
                curDataGrid = "dgNew";
                dpSelect.Visibility = Visibility.Collapsed;
                dpNew.Visibility = Visibility.Visible;
                btnNew.Content = "返回";
                OperMode = DataOperMode.None;
                // A new order code is made each time input mode is entered, and
                // dgNew_InitializingNewItem stamps it on every row added in that session.
                strOrderCode = "DB" + Method.Method.getSerialNumber();
                // The input grid is bound to dtSourceNew again on every entry.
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

        /// <summary>
        /// Switches to the query view, clears the server sort and asks for page 1.
        /// </summary>
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            curDataGrid = "dgFind";
            dpSelect.Visibility = Visibility.Visible;
            dpNew.Visibility = Visibility.Collapsed;
            btnNew.Content = "录入";

            initOrderFieldAndOrderDirection();



            FindData(1);

        }



        /// <summary>
        /// Resets the sort so that the next header click sends that column in "desc" order.
        /// </summary>
        void initOrderFieldAndOrderDirection()
        {
            orderByField = "";
            orderDirection = "desc";
            orderSortColumnDirection = "desc";
        }





        #endregion

        #region 保存数据

        /// <summary>
        /// Local checks run first and stop the save without sending anything. OperMode is set to
        /// Insert before the ear-code request goes out.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //校验局部重复
            if (!checkLocalErr())
            {
                return;
            }

            OperMode = DataOperMode.Insert;
            //全数据校验耳号！
            actionAllCellToServerEarCode();
        }

        /// <summary>
        /// Sends every input row to the server's checkEarCode. Each value is keyed by field name
        /// plus row index; for example, row 0 with farmCode "F1" gives "farmCode0" → "F1". Farm
        /// names are looked up from their codes.
        /// </summary>
        void actionAllCellToServerEarCode()
        {
            // With no rows, the insert is abandoned: OperMode goes back to None, adding rows is
            // allowed again, and no request is sent.
            if (dtSourceNew.Rows.Count == 0)
            {
                OperMode = DataOperMode.None;
                dgNew.CanUserAddRows = true;
                MessageBox.Show(@"无任何数据可供验证！");
                return;
            }

            Dictionary<string, string> dic1 = new Dictionary<string, string>();
            Dictionary<string, string> dic2 = new Dictionary<string, string>();
            Dictionary<string, string> dic3 = new Dictionary<string, string>();
            Dictionary<string, string> dic4 = new Dictionary<string, string>();
            Dictionary<string, string> dic5 = new Dictionary<string, string>();
            Dictionary<string, string> dic6 = new Dictionary<string, string>();
            Dictionary<string, string> dic7 = new Dictionary<string, string>();
            for (int i = 0; i < dtSourceNew.Rows.Count; i++)
            {
                dic1.Add("farmCode" + i.ToString(), dtSourceNew.Rows[i]["farmCode"].ToString());
                dic2.Add("farmName" + i.ToString(), Method.Method.getFarmNameFromCode(dtSourceNew.Rows[i]["farmCode"].ToString()));
                dic3.Add("earCode" + i.ToString(), dtSourceNew.Rows[i]["earCode"].ToString());
                dic5.Add("inFarmCode" + i.ToString(), dtSourceNew.Rows[i]["inFarmCode"].ToString());
                dic6.Add("inFarmName" + i.ToString(), Method.Method.getFarmNameFromCode(dtSourceNew.Rows[i]["inFarmCode"].ToString()));
                dic7.Add("inearCode" + i.ToString(), dtSourceNew.Rows[i]["inearCode"].ToString());
                dic4.Add("moveDate" + i.ToString(), dtSourceNew.Rows[i]["moveDate"].ToString());
            }


            ClassMsg cm = new ClassMsg();
            cm.methodName = "checkEarCode";
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = @"jnDataServer.Control.Client.BoarPigManager.C_t_allocation";

            // The receiver reads these by position, so the order is farmCode, farmName, earCode,
            // inFarmCode, inFarmName, inearCode, moveDate; dic4 (moveDate) goes last on purpose.
            cm.aryList.Add(dic1);
            cm.aryList.Add(dic2);
            cm.aryList.Add(dic3);
            cm.aryList.Add(dic5);
            cm.aryList.Add(dic6);
            cm.aryList.Add(dic7);
            cm.aryList.Add(dic4);
            // The whole input table is also attached in tables, apart from the per-row
            // dictionaries.
            cm.tables.Add(dtSourceNew);

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // The busy box is opened before Send so that it stays up while the reply is
                // pending; if Send throws, it is closed again before the error is shown.
                operMessageBox(true, @"数据正在保存中...");
                //如果有重复的，给出提示框，退出程序；如果没有，直接保存数据
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                operMessageBox(false);
                MessageBox.Show(ex.Message);
            }


        }

        #endregion

        /// <summary>
        /// Hides the dark overlay and the edit window without sending anything.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            finishEdit();
        }

        /// <summary>
        /// A non-null Tag on the toggle button blocks the update with a duplicate-name message.
        /// Otherwise the edit fields go out, with the record id taken from bdEditWindow.Tag, which
        /// btEdit_Click set.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton t = sender as ToggleButton;
            if (t.Tag != null)      //判断重复后的Tag是？
            {
                MessageBox.Show(@"名称有重复！");
                return;
            }
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.EditData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = @"jnDataServer.Control.Client.PigFarmSet.C_t_yard";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("id", bdEditWindow.Tag.ToString());
            dic.Add("name", txtName.Text.Trim());
            dic.Add("capacity", txtCapacity.Text.Trim());
            dic.Add("manager", txtManager.Text.Trim());
            // The checkbox state is sent as the text form of the bool, "True" or "False".
            dic.Add("mark", chkMark.IsChecked.Value.ToString());
            cm.aryList.Add(dic);
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 界面布局及其基本操作相关

        /// <summary>
        /// Works on the row selected in dgFind; dgFind_ContextMenuOpening selects the row under the
        /// pointer before the menu opens.
        /// </summary>
        private void btDel_Click(object sender, RoutedEventArgs e)
        {
            //获得选中的数据库行
            DataRow row = (dgFind.SelectedItem as DataRowView).Row;
            // Nothing is sent unless the user answers Yes.
            if (MessageBox.Show("确定删除单号 " + row["orderCode"] + " 吗？将删除该单号相关的所有数据，删除后不可恢复！", "警告", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes)
            {
                return;
            }
            var t = sender as MenuItem;
            ClassMsg cm = new ClassMsg();
            cm.cmd = DataModule.msgCommand.DeleteData;
            cm.mtype = DataModule.msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.target = @"jnDataServer.Control.Client.BoarPigManager.C_t_allocation";
            // Only the id of the selected row goes into the delete message.
            cm.aryList.Add(row["id"].ToString());
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the selected row into a cloned one-row table, then shows a black overlay and the
        /// edit window across clnCount by rowCount cells, filled from that copy.
        /// </summary>
        private void btEdit_Click(object sender, RoutedEventArgs e)
        {
            OperMode = DataOperMode.Edit;

            DataRow row = (dgFind.SelectedItem as DataRowView).Row;
            DataTable dt = (dgFind.ItemsSource as DataView).Table.Clone();
            dt.ImportRow(row);

            spBG.Background = Brushes.Black;
            Grid.SetColumnSpan(spBG, clnCount);
            Grid.SetRowSpan(spBG, rowCount);
            spBG.Visibility = Visibility.Visible;

            Grid.SetColumnSpan(bdEditWindow, clnCount);
            Grid.SetRowSpan(bdEditWindow, rowCount);
            bdEditWindow.Visibility = Visibility.Visible;

            bdEditWindow.Tag = dt.Rows[0]["id"].ToString();
            txtName.Text = dt.Rows[0]["name"].ToString();
            // txtName.Tag keeps the original name, so that txtName_LostFocus skips the repeat
            // check while the name is unchanged.
            txtName.Tag = dt.Rows[0]["name"].ToString();
            txtType.Text = dt.Rows[0]["yardType"].ToString();
            txtNumber.Text = dt.Rows[0]["roomNumber"].ToString();
            txtCapacity.Text = dt.Rows[0]["capacity"].ToString();
            txtManager.Text = dt.Rows[0]["manager"].ToString();
            // The checkbox is ticked only when mark is exactly "启用".
            chkMark.IsChecked = dt.Rows[0]["mark"].ToString() == "启用" ? true : false;
        }

        #endregion

        /// <summary>
        /// Two gates, checked in order: any flagged cell blocks the save with a duplicate ear-code
        /// message; then a non-empty result from dgNew.checkAllData blocks it with that text shown
        /// quoted as a required field. Returns true only when both pass.
        /// </summary>
        bool checkLocalErr()
        {
            if (dicCellErr.Count != 0)                  //判断是否出现编辑结束事件
            {
                MessageBox.Show(@"耳号不能重复！");
                return false;
            }

            string strIsOk = dgNew.checkAllData();

            if (strIsOk != "")
            {
                MessageBox.Show("\"" + strIsOk + "\"" + @"是必填项！");
                return false;
            }

            return true;

        }

        /// <summary>
        /// Sends the whole input table in aryList, not in tables, with result display turned off.
        /// OperMode is reset first because the checks are already done.
        /// </summary>
        public void save()
        {
            OperMode = DataOperMode.None;
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.InsertData;
            cm.mtype = msgType.SendRequest;
            cm.source = this.GetType().Name;
            cm.msgRltDisplay = false;
            cm.target = @"jnDataServer.Control.Client.BoarPigManager.C_t_allocation";
            cm.aryList.Add(dtSourceNew);
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Each int[] is {row, column} in dgNew. For example, {2, 4} flags the cell at row 2,
        /// column 4 as an error and tags it "FromServerRltExc".
        /// </summary>
        public void batchSetCellErr(List<int[]> lstInt)
        {
            for (int i = 0; i < lstInt.Count; i++)
            {
                int[] lstBox = lstInt[i];
                DataGridCell dgc = new CtrlsOper().GetDataGridCell(dgNew, lstBox[0], lstBox[1]);      //通过dgc提供的行列获取指定单元格
                actionDicCellErr(dgc, true, true);
            }
        }

        /// <summary>
        /// 验证耳号结果处理
        /// </summary>
        /// <param name="dgc"></param>
        /// <param name="isErr"></param>
        /// <param name="isFromServerRltExc">是否来自服务端发起的返回修改重复项</param>
        public void actionDicCellErr(DataGridCell dgc, bool isErr, bool isFromServerRltExc = false)
        {

            // Collects the dicCellErr entries whose key equals dgc; because keys are unique, this
            // holds zero or one entry.
            Dictionary<object, string> dic = dicCellErr.Where(c => (c.Key as DataGridCell).Equals(dgc)).ToDictionary(k => k.Key, v => v.Value);

            //需要添加标记
            if (isErr)
            {
                dgNew.repeatCheckOk = false;
                dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                if (isFromServerRltExc)
                {
                    dgc.Tag = "FromServerRltExc";
                }
                if (dic.Count == 0)
                {
                    dicCellErr.Add(dgc, "Err");
                }
            }
            else
            {
                // Clearing: first removes the cell's {row, column} from the server list; the break
                // means only the first matching pair is removed.
                if (lstIntErr != null)
                {
                    //取出修改项的行列
                    int[] lstIntEdit = new CtrlsOper().GetRowColumnIndexFromCell(dgNew, dgc);
                    for (int i = 0; i < lstIntErr.Count; i++)
                    {
                        if (App.compareArr(lstIntErr[i], lstIntEdit))
                        {
                            lstIntErr.RemoveAt(i);                              //如果有修改项，移除服务端返回的重复项lstIntErr
                            break;
                        }
                    }
                }
                if (dic.Count != 0)
                {
                    // A server-flagged cell keeps its mark while any local-repeat dictionary still
                    // has its field with its row index. For example, a cell at row 3 bound to
                    // earCode stays red if some dictionary has key earCode and value 3.
                    if (isFromServerRltExc)
                    {
                        int iRowIndex = dgNew.Items.IndexOf(new DataGridCellInfo(dgc).Item);
                        string field = ((dgc.Column as DataGridTextColumn).Binding as Binding).Path.Path;
                        IEnumerable<Dictionary<string, int>> lstFinRst = lstLocalRepeatDicFieldRowIndex.Where(c => c.ContainsKey(field) && c.ContainsValue(iRowIndex));
                        if (lstFinRst.Count() == 0)
                        {
                            dgc.Tag = null;
                            dgc.BorderBrush = null;
                            dicCellErr.Remove(dgc);
                        }
                    }
                    else
                    {
                        // A cell marked only by local checks is cleared at once.
                        dgc.BorderBrush = null;
                        dicCellErr.Remove(dgc);
                    }
                }
                // repeatCheckOk comes back only when no flagged cell is left at all.
                if (dicCellErr.Count == 0)
                {
                    dgNew.repeatCheckOk = true;
                }
            }
        }


        /// <summary>
        /// Runs after each edit in dgNew, but only for columns listed in lstRepeatCheck. It first
        /// runs the local repeat check, then asks the server to check the single ear code against
        /// the source or destination farm.
        /// </summary>
        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            OperMode = DataOperMode.None;
            //需要进行重复性验证的列
            List<string> lstCheckRepeatColNames = lstRepeatCheck;

            if (lstCheckRepeatColNames.IndexOf(e.Column.Header.ToString()) == -1)        //判断进行重复性验证的列中是否存在第几列头
            {
                return;
            }

            // The field name is read from the text column's Binding path, so other column types
            // stop here.
            if (!(e.Column is DataGridTextColumn))
            {
                MessageBox.Show(@"要检测的列类型错误！");
                return;
            }

            string strField = ((e.Column as DataGridTextColumn).Binding as Binding).Path.Path;

            DataGridCell dgCurrentCell = e.EditingElement.Parent as DataGridCell;
            // Reads the text from the editing TextBox, which is the value being typed before it is
            // committed to the row.
            string strFieldVal = (e.EditingElement as TextBox).Text;

            // Blank or space-only input (for example "  ", which becomes "") is not checked.
            if (strFieldVal.Replace(" ", "") == "")
            {
                return;
            }

            dgCurChkCell = dgCurrentCell;
            // Both tracking collections are passed by ref so the check can update them; a false
            // result clears repeatCheckOk.
            if (!App.localRepeatCheck(dgCurrentCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex))
            {
                dgNew.repeatCheckOk = false;
            }

            // The local check above has already run when the missing-farm guard clears the text.
            if (e.Column.Header.ToString() == "耳号")
            {
                if (dgNew.getComboBoxValue("farmCode") == "")
                {
                    (e.EditingElement as TextBox).Text = "";
                    MessageBox.Show("请先选择调出场！");
                    return;
                }
                // The server reads these by position: the farmCode cell value, the ear code, then
                // the farm name.
                ArrayList lstStrField = new ArrayList();
                string strFarmName = Method.Method.getFarmNameFromCode(dgNew.getComboBoxValue("farmCode"));
                lstStrField.Add(dgNew.getCellValueFromBindField("farmCode", true));
                lstStrField.Add(strFieldVal);
                lstStrField.Add(strFarmName);
                ClassMsg cm = new ClassMsg();
                cm.methodName = "checkEarCodeForSingle";
                cm.cmd = DataModule.msgCommand.CheckRepeat;
                cm.mtype = DataModule.msgType.SendRequest;
                cm.source = this.GetType().Name;
                cm.msgRltDisplay = false;
                cm.target = @"jnDataServer.Control.Client.BoarPigManager.C_t_allocation";
                // The whole aryList is replaced by the three-item list.
                cm.aryList = lstStrField;
                byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {

                    App.tcpClient.Send(data);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            // Same as the ear-code branch, but it uses the destination farm and the
            // checkEarCodeForSingleDR method.
            if (e.Column.Header.ToString() == "调入耳号")
            {
                if (dgNew.getComboBoxValue("inFarmCode") == "")
                {
                    (e.EditingElement as TextBox).Text = "";
                    MessageBox.Show("请先选择调入场！");
                    return;
                }
                ArrayList lstStrField = new ArrayList();
                string strFarmName = Method.Method.getFarmNameFromCode(dgNew.getComboBoxValue("inFarmCode"));
                lstStrField.Add(dgNew.getCellValueFromBindField("inFarmCode", true));
                lstStrField.Add(strFieldVal);
                lstStrField.Add(strFarmName);
                ClassMsg cm = new ClassMsg();
                cm.methodName = "checkEarCodeForSingleDR";
                cm.cmd = DataModule.msgCommand.CheckRepeat;
                cm.mtype = DataModule.msgType.SendRequest;
                cm.msgRltDisplay = false;
                cm.source = this.GetType().Name;
                cm.target = @"jnDataServer.Control.Client.BoarPigManager.C_t_allocation";
                cm.aryList = lstStrField;
                byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
                try
                {

                    App.tcpClient.Send(data);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

        }

        /// <summary>
        /// When a row is unloaded, the local check runs again for every flagged cell in that row.
        /// The new-item placeholder row, whose item type name is "NamedObject", is skipped.
        /// </summary>
        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.Item.GetType().Name == "NamedObject")
            {
                return;
            }


            for (int i = 0; i < dicCellErr.Count; i++)     //在不可用时判断是否发生过编辑事件
            {
                DataGridCellInfo cellInfo = new DataGridCellInfo(dicCellErr.ElementAt(i).Key as DataGridCell);
                if (cellInfo.Item == e.Row.Item)                     //找到被改的那一行
                {
                    App.localRepeatCheck(dicCellErr.ElementAt(i).Key as DataGridCell, dtSourceNew, dgNew, this, ref dicCellErr, ref lstLocalRepeatDicFieldRowIndex);
                    // The index steps back so that, when localRepeatCheck removes the entry at i,
                    // the entry that moves into that index is still visited.
                    i--;
                }
            }
            if (dicCellErr.Count == 0)
            {
                dgNew.repeatCheckOk = true;
            }
        }

        /// <summary>
        /// 保存完数据后隐藏编辑窗口
        /// </summary>
        public void finishEdit()
        {
            spBG.Visibility = System.Windows.Visibility.Collapsed;
            bdEditWindow.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Builds the row context menu and stores the grid in its Tag for cm_Loaded.
        /// App.contextMenuPower is applied after the items exist.
        /// </summary>
        public void LoadContextMenu(DataGrid dataGrid)
        {
            var cm = new ContextMenu();
            cm.SetValue(ContextMenu.StyleProperty, Application.Current.Resources["DefaultContextMenu"]);
            cm.Tag = dataGrid;
            cm.MouseMove += new MouseEventHandler(cm_MouseMove);
            //编辑
            MenuItem btEdit = new MenuItem();
            btEdit.Header = "编辑";
            btEdit.FontSize = 15;

            btEdit.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuEdit.png", UriKind.Relative)) };
            btEdit.Click += new RoutedEventHandler(btEdit_Click);
            //删除
            MenuItem btDel = new MenuItem();
            btDel.Header = "删除";
            btDel.FontSize = 15;
            btDel.Icon = new Image() { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../PicResource/ContextMenuDel.png", UriKind.Relative)) };
            btDel.Click += new RoutedEventHandler(btDel_Click);
            cm.Items.Add(btDel);

            App.contextMenuPower(this,cm);

            dataGrid.ContextMenu = cm;
            cm.Loaded += new RoutedEventHandler(cm_Loaded);

        }
        /// <summary>
        /// Greys Items[0] and hides its icon when the pointer leaves the menu's Width/Height box,
        /// and restores them inside it. A point exactly on an edge (X or Y equal to 0 or to the
        /// size) matches neither branch, so the state stays as it was.
        /// </summary>
        private void cm_MouseMove(object sender, MouseEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            Point p = Mouse.GetPosition(cm);
            if (p.X > cm.Width || p.X < 0 || p.Y > cm.Height || p.Y < 0)
            {
                MenuItem m1 = cm.Items[0] as MenuItem;
                Image img = m1.Icon as Image;
                img.Visibility = System.Windows.Visibility.Collapsed;
                m1.Foreground = new System.Windows.Media.SolidColorBrush(App.MouseOutOfMenuForeColor);
            }
            else if (p.X < cm.Width && p.X > 0 && p.Y < cm.Height && p.Y > 0)
            {
                MenuItem m1 = cm.Items[0] as MenuItem;
                Image img = m1.Icon as Image;
                img.Visibility = System.Windows.Visibility.Visible;
                m1.Foreground = new System.Windows.Media.SolidColorBrush(App.MouseInMenuForeDisableCmdColor);
            }
        }
        /// <summary>
        /// Hides every item when nothing is selected or when the pointer is within 27 px of the
        /// grid's top; for example, a right click at Y = 20 shows an empty menu.
        /// </summary>
        private void cm_Loaded(object sender, RoutedEventArgs e)
        {
            //获得DataGrid对象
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
        /// <summary>
        /// Selects the row under the pointer first, so that btDel_Click and btEdit_Click act on the
        /// row that was right-clicked.
        /// </summary>
        private void dgFind_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            Point clickPoint = Mouse.GetPosition(dataGrid);
            DataGridRow dataGridRow = TreeHelper.FindPointProperty<DataGridRow>(dataGrid, clickPoint);
            if (dataGridRow != null)
            {
                dataGridRow.IsSelected = true;
            }
            // 如果表格里没有数据，或者点击的事件处理为标头的话不会弹出菜单。  clickPoint.Y <= 40为解决filterRow控件遮挡datagrid的contextMenu
            if (dataGrid.SelectedItem == null || clickPoint.Y <= 40)
                e.Handled = true;
        }

        #region 分页
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageIndex">目标页</param>
        private void FindData(int pageIndex, bool isExport = false)
        {
            // Requests one page of records for the current farm with gender "公". The sort field
            // and direction come from the sort state, and isExport asks for the same query as an
            // export.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.iTargetPageIndex = pageIndex;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isExport=isExport;
            cm.isManualQuery = true;
            cm.orderByField = orderByField;
            cm.orderDirection = orderDirection;
            cm.source = this.GetType().Name;
            cm.target = @"jnDataServer.Control.Client.BoarPigManager.C_t_allocation";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("gender", "公");
            cm.aryList.Add(dic);

            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                App.tcpClient.Send(data);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Cleared even if Send threw.
            isSelectClick = false;
        }

        /// <summary>
        /// Paging keeps iCurrent in step before each request: Pre and Next change it first with
        /// --/++ inside the bounds, so iCurrent 2 sends page 1.
        /// </summary>
        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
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
            // Jumps to iMaxPageCount, which stays 1 until some other code changes it.
            iCurrent = iMaxPageCount;
            FindData(iMaxPageCount);
        }

        private void cmbPageGoTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isSelectClick)
            {
                return;
            }

            if (cmbPageGoTo.SelectedItem != null)
            {
                // The selected item's text is converted to an int, so a non-numeric item makes
                // Convert.ToInt32 throw FormatException.
                FindData(Convert.ToInt32(cmbPageGoTo.SelectedItem.ToString()));
            }
        }

        #endregion

        /// <summary>
        /// Asks the server whether the name repeats for the current farm, but only when the text is
        /// not blank and differs from the original name btEdit_Click stored in Tag.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t.Text.Replace(" ", "") == "" || t.Text == t.Tag.ToString())
            {
                return;
            }
            ArrayList listStr = new ArrayList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dic.Add("name", t.Text);
            listStr.Add(dic);
            App.checkRepeatData(this.GetType().Name, "jnDataServer.Control.Client.BoarPigManager.C_t_boarPig", listStr);
        }

        /// <summary>
        /// Numbers rows from 1 within the rows on the current page, so every page starts again at
        /// 1.
        /// </summary>
        private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// 验证完毕后的操作，如果成功，保存数据，如果失败，不保存数据
        /// </summary>
        public void exeAllCheckSuccessOper(bool isSuccess)
        {
            // On failure the busy box stays open with the failure text and nothing is saved; on
            // success the box's text is updated and save sends the table.
            if (isSuccess)
            {
                operMessageBox(true, @"校验成功，数据正在保存...");

                save();
            }
            else
            {
                operMessageBox(true, @"数据有重复,保存失败！");
            }
        }

        #region 界面动画效果

        /// <summary>
        /// Restores the previous row's saved brush before reading the current row's brush. If the
        /// order were reversed, moving within the same row would save the highlight colour as the
        /// row's own colour.
        /// </summary>
        private void dgFind_MouseMove(object sender, MouseEventArgs e)
        {
            Point clickPoint = e.GetPosition(dgFind);
            DataGridRow dataGridRow = TreeHelper.FindPointProperty<DataGridRow>(dgFind, clickPoint);

            if (dgrPre != null)
                dgrPre.Background = scb;

            if (dataGridRow != null)
            {
                scb = dataGridRow.Background as SolidColorBrush;
                dataGridRow.Background = new SolidColorBrush(App.MouseRowBackColor);

                dgrPre = dataGridRow;
            }

        }

        #endregion

        /// <summary>
        /// Hands the text, the overlay panel and the span counts to bd000MessageBox before opening
        /// or closing it, so it covers the same area as the edit overlay.
        /// </summary>
        public void operMessageBox(bool isOpen, string msg = "")
        {
            bd000MessageBox.msg = msg;
            bd000MessageBox.spParent = spBG;
            bd000MessageBox.clnCount = clnCount;
            bd000MessageBox.rowCount = rowCount;

            if (isOpen)
            {
                bd000MessageBox.openMessageBox();
            }
            else
            {
                bd000MessageBox.closeMessageBox();
            }
        }

        private void dgNew_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void cmDepartureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// datagrid区域的下拉框选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgNew_ComboBoxSelectChangeEvent(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Set each time input mode is entered in btnNew_Click.
        /// </summary>
        string strOrderCode = "";
        /// <summary>
        /// Writes the order code into the new row's orderCode field, and also into the TextBlock of
        /// column 2 at the current position, so the code shows before the row is committed.
        /// </summary>
        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {

            DataGridCell dgCell0 = DataGridPlus.GetCell(dgNew, dgNew.Items.CurrentPosition, 2);

            if (dgCell0.Content is TextBlock)
            {
                (dgCell0.Content as TextBlock).Text = this.strOrderCode;
            }
            ((DataRowView)e.NewItem)["orderCode"] = this.strOrderCode;
        }

        /// <summary>
        /// For cells wired to this handler, a TextBox content becomes read-only when it gets focus.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell dgc = sender as DataGridCell;

            if (dgc.Content is TextBox)
            {
                (dgc.Content as TextBox).IsReadOnly = true;
            }
        }

        /// <summary>
        /// Same query as page 1 of a search, but marked as an export.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            FindData(1, true);
        }

        /// <summary>
        /// orderDirection is what gets sent; orderSortColumnDirection is the direction the next
        /// header click will send.
        /// </summary>
        string orderByField = "";
        string orderDirection = "desc";   //传递，后台排序
        string orderSortColumnDirection = "desc";   //前台进行本次排序是排序方向
        /// <summary>
        /// Cancels the grid's own in-memory sort so the server sorts instead. The direction toggle
        /// is shared by all columns: after a reset, clicking column A and then column B sends A
        /// "desc" and then B "asc".
        /// </summary>
        private void dgFind_Sorting(object sender, System.Windows.Controls.DataGridSortingEventArgs e)
        {
            e.Handled = true;

            orderDirection = orderSortColumnDirection;
            // Reading the sort field this way needs a DataGridTextColumn with a Binding.
            orderByField = (((e.Column as DataGridTextColumn).Binding as Binding).Path.Path);

            FindData(1);

            // The direction flips only after the request is sent, so the current click uses the
            // value from before the flip.
            if (orderSortColumnDirection == "desc")
            {
                orderSortColumnDirection = "asc";
            }
            else
            {
                orderSortColumnDirection = "desc";
            }
        }

    }

}
