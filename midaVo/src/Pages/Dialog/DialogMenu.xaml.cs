/*
 * A WPF dialog for inserting or editing one menu record, sent as a serialized ClassMsg over
 * App.tcpClient to the C_sys_menu target. On load it requests the menu tree, and the user picks a
 * parent in the tree inside cmbPid. The tree selection handler and btnSave.Tag share one list:
 * item 0 is the record being edited, and an optional item 1 is a descendant whose parent must also
 * change to avoid a cycle. Saving turns that list plus the form fields into DataTable rows, sends
 * them, then clears the shared state and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using midaVo.Method;
using DataModule;
using DataModule.Model;

namespace midaVo.Pages.Dialog
{
    /// <summary>
    /// DialogMenu.xaml 的交互逻辑
    /// </summary>
    public partial class DialogMenu : Window
    {
        /// <summary>
        /// Flat list of all menus; DiGuiFindParents walks it to find ancestors.
        /// </summary>
        public List<M_sys_menu> lstMenu;
        /// <summary>
        /// Insert creates a new Guid id; any other mode edits menuChild[0] and needs btnSave.Tag to
        /// hold that list.
        /// </summary>
        public DataOperMode OperMode;
        /// <summary>
        /// Set when the user picks the edited node as its own parent, so the next drop-down close
        /// clears the parent instead of keeping it.
        /// </summary>
        private bool blnCancel = false;

        public DialogMenu()
        {
            InitializeComponent();
        }


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // check returns an empty string only when the name is not blank and the rank parses as
            // Int32.
            string strCheckMsg = check();
            if (strCheckMsg != "")
            {
                MessageBox.Show(strCheckMsg);
                return;
            }

            ClassMsg tcMsg = new ClassMsg();
            if (OperMode == DataOperMode.Insert)
            {
                tcMsg.cmd = msgCommand.InsertData;
            }
            else
            {
                tcMsg.cmd = msgCommand.EditData;
            }

            tcMsg.mtype = msgType.SendRequest;
            tcMsg.source = this.Tag.ToString();
            tcMsg.target = "jnDataServer.Control.C_sys_menu";
            List<M_sys_menu> menuChild = new List<M_sys_menu>();
            if (btnSave.Tag != null)
            {
                // This is the same list object that tv_SelectedItemChanged changes, so a
                // descendant added there shows up here as item 1.
                menuChild = (List<M_sys_menu>)btnSave.Tag;
            }

            //根据实体类model表格架构
            DataTable dt = new Method.Method().GetTableFromModel(new M_sys_menu()).Clone();
            // The model table has Level and Children columns that this row never fills, so they
            // are dropped before the rows are built.
            dt.Columns.Remove("Level");//树形菜单使用  但这里没有
            dt.Columns.Remove("Children");  //树形菜单使用  但这里没有

            DataRow dr = dt.NewRow();
            // In edit mode this indexes menuChild[0], so an empty btnSave.Tag list throws here.
            dr["id"] = OperMode == DataOperMode.Insert ? Guid.NewGuid().ToString() : menuChild[0].id;
            dr["menuName"] = txtName.Text.Trim();
            dr["description"] = txtDes.Text.Trim();
            // The chosen parent id counts only if the combo still shows text; a cleared combo
            // sends an empty pId.
            dr["pId"] = cmbPid.Tag != null && cmbPid.Text != "" ? cmbPid.Tag.ToString() : "";
            dr["useType"] = "0";
            dr["windowName"] = txtWindowName.Text.Trim();
            dr["openWay"] = cmbOpenWay.SelectedIndex;
            dr["menuUrl"] = "";
            dr["rank"] = txtRank.Text.Trim() == "" ? "0" : txtRank.Text.Trim();
            dr["icon"] = txtIcon.Text.Trim();
            dr["mark"] = chkMark.IsChecked;
            // The creator and createTime of an edited record are carried over, and only updateBy
            // takes the current account.
            dr["creator"] = OperMode == DataOperMode.Insert ? App.UserInfo.Rows[0]["account"].ToString() : menuChild[0].creator;
            dr["createTime"] = OperMode == DataOperMode.Insert ? "" : menuChild[0].createTime;
            dr["updateBy"] = OperMode == DataOperMode.Insert ? "" : App.UserInfo.Rows[0]["account"].ToString();
            dr["updateTime"] = "";
            dt.Rows.Add(dr);

            //这些是作为它的子对象变动pid的父对象
            if (menuChild != null && menuChild.Count == 2)
            {
                DataRow dr2 = dt.NewRow();
                dr2["id"] = menuChild[1].id;
                dr2["menuName"] = menuChild[1].menuName;
                dr2["description"] =menuChild[1].description;
                dr2["pId"] =menuChild[1].pId;
                dr2["useType"] = menuChild[1].useType;
                dr2["windowName"] = menuChild[1].windowName;
                dr2["openWay"] = menuChild[1].openWay;
                dr2["menuUrl"] = menuChild[1].menuUrl;
                dr2["rank"] = menuChild[1].rank;
                dr2["icon"] = menuChild[1].icon;
                dr2["mark"] = menuChild[1].mark;
                dr2["creator"] = menuChild[1].creator;
                dr2["createTime"] = menuChild[1].createTime;
                dr2["updateBy"] =App.UserInfo.Rows[0]["account"].ToString();
                dr2["updateTime"] = "";
                dt.Rows.Add(dr2);
            }

            tcMsg.aryList.Add(dt);

            //源对象序列化
            byte[] cmdBytes = DataModule.Method.Method.GetBinaryFormatData(tcMsg);

            try
            {
                // If sending fails, the dialog stays open with its tags unchanged, so the user can
                // retry.
                App.tcpClient.Send(cmdBytes,true);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            // Tags are cleared only after a successful send, so no stale parent or descendant is
            // carried into later use.
            btnSave.Tag = null;
            cmbPid.Tag = null;
            cmbPid.Text = "";
            this.Close();
        }        

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            App.setVisibleState(this);  //置前

            //请求加载 菜单树型对象
            ClassMsg tcMsg = new ClassMsg();
            tcMsg.cmd = msgCommand.SelectData;
            tcMsg.mtype = msgType.SendRequest;
            // The reply to this tree request is not shown to the user as a result message.
            tcMsg.msgRltDisplay = false; //不显示返回值
            tcMsg.source = this.Tag.ToString();
            tcMsg.target = "jnDataServer.Control.C_sys_menu";
            tcMsg.aryList.Add("PageLoad");
            //源对象序列化
            byte[] cmdBytes = DataModule.Method.Method.GetBinaryFormatData(tcMsg);

            try
            {
                App.tcpClient.Send(cmdBytes,true);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
               

        private void cmbPid_DropDownClosed(object sender, EventArgs e)
        {
            //检测到右键点选取消了（右键会产生选择事件，所以增加顺序判断）
            if (tv.SelectedItem == null || blnCancel || txtName.Text.Trim() == "")
            {
                cmbPid.Tag = null;
                cmbPid.Text = "";
                blnCancel = false;
                return;
            }

            TreeViewItem node = tv.SelectedItem as TreeViewItem;
            StackPanel sp = node.Header as StackPanel;
            List<TextBlock> tbox = new CtrlsOper().GetChildObjects<TextBlock>(sp, typeof(TextBlock));
            if (tbox.Count > 0)
            {
                // Only the first TextBlock in the node header is used as the displayed parent
                // name.
                cmbPid.Text = tbox[0].Text;
            }
        }

        private void tv_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView node = sender as TreeView;
            if (node.SelectedItem == null)
            {
                return;
            }

            TreeViewItem lst = node.SelectedItem as TreeViewItem;
            M_sys_menu model = lst.Tag as M_sys_menu;

            //获取当前操作模式 在已选择子节点（菜单模块）父节点情况下
            List<M_sys_menu> menuChild = (List<M_sys_menu>)btnSave.Tag;
            if (btnSave.Tag != null)
            {
                //不允许做自己的父节点
                M_sys_menu entiy = menuChild[0];
                if (entiy.id == model.id) 
                {
                    cmbPid.Text = "";
                    cmbPid.Tag = null;
                    blnCancel = true;
                    MessageBox.Show("对象不能是自己的父对象！");
                    return;
                }

                //不允许做自己下级节点的父节点
                if (menuChild.Count > 1)
                {
                    // Removes the descendant fix-up from an earlier selection, so at most one
                    // second item exists.
                    menuChild.RemoveAt(1);//发生父节点变化的子对象是非顶级节点，需要修改它的父节点字符，先删除 原有的 更改记录 再添加新的修改
                }

                List<M_sys_menu> lstParents = new List<M_sys_menu>();
                List<M_sys_menu> lstMenu = this.lstMenu;
                lstParents.Add(model);
                lstParents = DiGuiFindParents(lstMenu, lstParents);//递归找到所有截止到顶级父节点
                List<M_sys_menu> findAll = lstParents.Where(c => entiy.id == c.id).ToList();
                // Example: with A above B above C, editing B and choosing C gives C's ancestors
                // [B, A], which contain B. C.pId then becomes A and the list becomes [B, C], so
                // saving writes B under C and C under A.
                if (model.pId == entiy.id || findAll.Count != 0) //【1、直接作为自己子对象的父节点】不允许  【2、作为自己下级子节点的父节点】不允许
                {
                    model.pId = entiy.pId; //根据被选中项的父ID 设置选中项的原有父节点 这个操作是将该【父节点】改为【原子对象的原父节点】
                    menuChild.Add(model);
                    tv.Tag = menuChild;
                }
            }
            // This runs for every valid choice, including the descendant case, so the edited
            // record's pId becomes the chosen node.
            cmbPid.Tag = model.id;    //这个是选中变动父节点并且操作为 pid=id 方式
        }

        //递归查找所有选中的对象上级
        List<M_sys_menu> DiGuiFindParents(List<M_sys_menu> lstMenu, List<M_sys_menu> lstId)
        {
            // Takes every menu whose id is a pId of the current set, which is one level up.
            // Example: for [C] with C.pId=B this returns [B], then [A], then [], so the total is
            // [B, A]. The starting nodes are not included.
            List<M_sys_menu> lstData = lstMenu.Where(c => lstId.Select(d => d.pId).Contains(c.id)).ToList();
            if (lstData.Count == 0)
            {
                return new List<M_sys_menu>();
            }
            else
            {
                return lstData.Concat(DiGuiFindParents(lstMenu, lstData)).ToList();
            }
        }
       

        private string check()
        {
            if (txtName.Text.Trim() == "")
            {
                return "菜单名不能为空！";
            }

            try
            {
                // The parsed value is discarded; only the FormatException or OverflowException
                // matters, so an empty rank fails here.
                int i = Convert.ToInt32(txtRank.Text.Trim());
            }
            catch (Exception)
            {
                return "排序未被识别为数字！";
            }

            return "";
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        #region control  MouseMove  处理
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Exceptions from DragMove are ignored, so a click that cannot start a drag does
                // nothing.
                this.DragMove();
            }
            catch
            {

            }
        }
        #endregion
    }
}
