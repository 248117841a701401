/*
 * Links one user to pig farms. Only one user can be ticked in the user grid. Each farm ticked in
 * the farm grid adds a link row to dtUserPigFarm, and Save sends the whole table as one Insert or
 * Edit message. Before a farm is added, checkRepeatData disables the window and asks the server
 * whether that user–farm pair already exists. continueSetData handles the result, using the farm
 * index and checkbox remembered in iPreIndex and chkPre. The caller must fill dtUser and
 * dtPigFarm, both with id and mark columns. In Edit mode the caller must also put the existing
 * link into btnSave.Tag as a DataTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DataModule;
using System.Linq;

namespace midaVo.Pages.Dialog
{
    /// <summary>
    /// DialogUserPigFarm.xaml 的交互逻辑
    /// </summary>
    public partial class DialogUserPigFarm : Window
    {
        public DataOperMode OperMode;							//操作模式
        public DataTable dtUser = null;							//person数据
        public DataTable dtPigFarm = null;						//猪场数据
        public DataTable dtUserPigFarm = null;					//用户猪场数据
        /// <summary>
        /// Holds at most one entry, the chosen user's id mapped to its account; farm clicks are
        /// refused while it is empty.
        /// </summary>
        private Dictionary<string, string> dicUserInfo = new Dictionary<string, string>();			//用户相关信息
        /// <summary>
        /// Set in chkPigFarm_Click and read back in continueSetData, because the check result
        /// arrives apart from the click.
        /// </summary>
        private int iPreIndex = 0;								//前段新增的猪场索引
        private CheckBox chkPre = null;							//当前选择的猪场checkBox

        public DialogUserPigFarm()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.setVisibleState(this);
            // Rebuilt on every load, so links exist only in memory until Save sends them.
            dtUserPigFarm = new DataTable();
            dtUserPigFarm.Columns.Add("id");
            dtUserPigFarm.Columns.Add("uId");
            dtUserPigFarm.Columns.Add("fId");
            dtUserPigFarm.Columns.Add("account");
            dtUserPigFarm.Columns.Add("farmName");
            dtUserPigFarm.Columns.Add("mark");

            dgUserPigFarm.ItemsSource = dtUserPigFarm.DefaultView;
            dgUser.ItemsSource = dtUser.DefaultView;
            dgPigFarm.ItemsSource = dtPigFarm.DefaultView;

            // Edit seeds the table with the single existing link from btnSave.Tag, turning the
            // mark text 启用 into "True" and anything else into "False". It marks the matching user
            // and farm rows the same way and records the user, so that farm clicks are allowed.
            if (OperMode == DataOperMode.Edit)		//编辑
            {
                DataTable dtTag = btnSave.Tag as DataTable;
                DataRow rowNew = dtUserPigFarm.NewRow();
                rowNew["id"] = dtTag.Rows[0]["id"].ToString();
                rowNew["uId"] = dtTag.Rows[0]["uId"].ToString();
                rowNew["fId"] = dtTag.Rows[0]["fId"].ToString();
                rowNew["account"] = dtTag.Rows[0]["account"].ToString();
                rowNew["farmName"] = dtTag.Rows[0]["farmName"].ToString();
                rowNew["mark"] = dtTag.Rows[0]["mark"].ToString() == "启用" ? "True" : "False";
                dtUserPigFarm.Rows.Add(rowNew);
                // Select(...)[0] requires the id to exist in the table; if it is missing, indexing
                // the empty result throws.
                DataRow rowUser = dtUser.Select("id='" + dtTag.Rows[0]["uId"].ToString() + "'")[0];
                DataRow rowPigFarm = dtPigFarm.Select("id='" + dtTag.Rows[0]["fId"].ToString() + "'")[0];
                rowUser["mark"] = dtTag.Rows[0]["mark"].ToString() == "启用" ? "True" : "False";
                rowPigFarm["mark"] = dtTag.Rows[0]["mark"].ToString() == "启用" ? "True" : "False";
                dicUserInfo.Add(dtTag.Rows[0]["uId"].ToString(), dtTag.Rows[0]["account"].ToString());
            }
        }

        //选择用户
        private void chkUser_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbox = sender as CheckBox;
            int iIndex = getCheckRowIndex(dgUser, cbox);

            // Any user click, tick or untick, discards all links and unticks every farm, since
            // those belonged to the previous choice.
            dtUserPigFarm.Rows.Clear();
            dicUserInfo.Clear();
            for (int i = 0; i < dtUser.Rows.Count; i++)
            {
                // Only a tick unticks the other users and records the clicked one. For example,
                // with three users and row 1 ticked, rows 0 and 2 get mark false and dicUserInfo
                // gets row 1's id. After an untick, dicUserInfo stays empty.
                if (cbox.IsChecked == true)
                {
                    if (i != iIndex)
                    {
                        dtUser.Rows[i]["mark"] = false;
                    }
                    else
                    {
                        dicUserInfo.Add(dtUser.Rows[i]["id"].ToString(), dtUser.Rows[i]["account"].ToString());
                    }
                }
            }

            for (int i = 0; i < dtPigFarm.Rows.Count; i++)
            {
                dtPigFarm.Rows[i]["mark"] = false;
            }
        }

        //选择猪场
        private void chkPigFarm_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbox = sender as CheckBox;
            int iIndex = getCheckRowIndex(dgPigFarm, cbox);
            if (dicUserInfo.Count == 0)
            {
                cbox.IsChecked = false;
                MessageBox.Show("请先选择用户！");
                return;
            }
            iPreIndex = iIndex;
            chkPre = cbox;

            //编辑，并且点击了当前行
            if (OperMode == DataOperMode.Edit)
            {
                // In Edit mode, re-ticking the farm of the existing link skips the server check,
                // because that pair is the record being edited.
                if (dtUserPigFarm.Rows.Count > 0)
                {
                    if (dtPigFarm.Rows[iIndex]["id"].ToString() == dtUserPigFarm.Rows[0]["fId"].ToString())
                    {
                        continueSetData(false);
                        return;
                    }
                }
            }
            // First() is the only user that dicUserInfo can hold.
            checkRepeatData(dicUserInfo.Keys.First(), dtPigFarm.Rows[iIndex]["id"].ToString());
        }
        
        //接受返回参数，是否重复。继续操作
        public void continueSetData(bool isRepeat)
        {
            int iIndex = iPreIndex;
            CheckBox cbox = chkPre;
            this.IsEnabled = true;
            // IsChecked already shows the state after the click: a tick adds a link, an untick
            // removes it.
            if (cbox.IsChecked == true)
            {
                if (isRepeat)
                {
                    cbox.IsChecked = false;
                    return;
                }
                // The id is left empty for new links; in Edit mode btnSave_Click fills it in.
                DataRow row = dtUserPigFarm.NewRow();
                row["uId"] = dicUserInfo.Keys.First();
                row["account"] = dicUserInfo.Values.First();
                row["fId"] = dtPigFarm.Rows[iIndex]["id"].ToString();
                row["farmName"] = dtPigFarm.Rows[iIndex]["farmName"].ToString();
                row["mark"] = "True";
                if (OperMode == DataOperMode.Insert)		//新增
                {
                    dtUserPigFarm.Rows.Add(row);
                }
                else										//编辑
                {
                    // Edit keeps exactly one link: every other farm is unticked and the link table
                    // is replaced by the new row.
                    for (int i = 0; i < dtPigFarm.Rows.Count; i++)
                    {
                        if (i != iIndex)
                        {
                            dtPigFarm.Rows[i]["mark"] = "False";
                        }
                    }
                    dtUserPigFarm.Rows.Clear();
                    dtUserPigFarm.Rows.Add(row);
                }
            }
            else
            {
                // Select(...)[0] assumes a link row for this farm exists. Insert drops the row;
                // Edit keeps it with mark false, so it is sent as disabled.
                DataRow rowRemove = dtUserPigFarm.Select("fId='" + dtPigFarm.Rows[iIndex]["id"].ToString() + "'")[0];
                if (OperMode == DataOperMode.Insert)		//新增
                {
                    dtUserPigFarm.Rows.Remove(rowRemove);
                }
                else										//编辑
                {
                    rowRemove["mark"] = false;
                }
            }
        }

        //检测用户绑定猪场是否已经存在
        private void checkRepeatData(string uId, string fId)
        {
            this.IsEnabled = false;

            ArrayList aryList = new ArrayList();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("uId", uId);
            dict.Add("fId", fId);
            aryList.Add(dict);

            App.checkRepeatData(this.Tag.ToString(), "jnDataServer.Control.C_sys_user_pigFarm", aryList);
        }

        //获取checkBox所在的行索引
        private int getCheckRowIndex(DataGrid dgSource, CheckBox chkTarget)
        {
            DataRowView drvTarget = chkTarget.DataContext as DataRowView;
            if (drvTarget != null)
            {
                // The DataContext path gives the row's position in the underlying table, whatever
                // order the grid shows. The fallback counts checkboxes in visual-tree order, which
                // matches the row index only when each row shows one checkbox in row order. It
                // returns -1 when the box is not found.
                return drvTarget.Row.Table.Rows.IndexOf(drvTarget.Row);
            }
            Method.CtrlsOper ctrsOper = new Method.CtrlsOper();
            List<CheckBox> lstChkRoom = ctrsOper.GetChildObjects<CheckBox>(dgSource, typeof(CheckBox));
            for (int i = 0; i < lstChkRoom.Count; i++)
            {
                if (lstChkRoom[i] == chkTarget)
                {
                    return i;
                }
            }
            return -1;
        }

        //保存数据
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (dtUserPigFarm.Rows.Count == 0)
            {
                MessageBox.Show("没有任何数据可供保存！");
                return;
            }

            ClassMsg sfm = new ClassMsg();
            sfm.cmd = (OperMode == DataOperMode.Insert ? msgCommand.InsertData : msgCommand.EditData);
            sfm.mtype = msgType.SendRequest;
            sfm.source = this.Tag.ToString();
            sfm.target = "jnDataServer.Control.C_sys_user_pigFarm";
            if (OperMode == DataOperMode.Edit)
            {
                // The single Edit row takes the existing record's id so that record is targeted.
                dtUserPigFarm.Rows[0]["id"] = (btnSave.Tag as DataTable).Rows[0]["id"].ToString();
            }
            sfm.aryList.Add(dtUserPigFarm);
            byte[] bf = DataModule.Method.Method.GetBinaryFormatData(sfm);
            try
            {
                App.tcpClient.Send(bf, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // The window closes even when Send throws, after the error message is shown.
            this.Close();
        }

        //点击用户猪场已选名单 的checkBox
        private void chkUserPigFarm_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbox = sender as CheckBox;
            // Only an untick acts: the farm is unticked in its grid, Insert removes the link row,
            // and Edit keeps it.
            if (cbox.IsChecked == false)
            {
                int iRIndex = getCheckRowIndex(dgUserPigFarm, cbox);
                string fId = dtUserPigFarm.Rows[iRIndex]["fId"].ToString();
                DataRow rowPigFarm = dtPigFarm.Select("id='" + fId + "'")[0];
                rowPigFarm["mark"] = false;
                if (OperMode == DataOperMode.Insert)
                {
                    dtUserPigFarm.Rows.RemoveAt(iRIndex);
                }
            }
        }

    }
}
