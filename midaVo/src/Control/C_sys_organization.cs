/*
 * Applies server replies about organizations to PageOrganization and keeps its tree views in step.
 * Each public handler takes the page object and the reply message. Select maps the reply table
 * into a list, stores it on the page and rebuilds the tree in the open dialog and the main tree.
 * Insert, Edit and Delete do not reload anything. They read the current entries back out of the
 * main tree with lstOrganizationGet, patch that list in memory and redraw the tree through
 * createTree. btDel_Click gathers a menu id plus all its descendants with DiGuiFindChildrenID and
 * sends one delete request over App.tcpClient.
 */
using DataModule;
using DataModule.Method;
using DataModule.Model;
using midaVo.Method;
using midaVo.Pages;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace midaVo.Control
{
    /// <summary>
    /// 组织机构Control
    /// </summary>
    public class C_sys_organization
    {
        /// <summary>
        /// 前台检查组织机构是否存在
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 查询组织机构
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            // An empty reply list means there is no data to apply, so the reply's message text is
            // shown and the page is left unchanged; every handler in this class starts with this
            // guard.
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageOrganization page = ob as PageOrganization;

            //查询组织机构表
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            // Each row gets a Level column set to 0, so the table carries that column before it is
            // mapped by property onto M_sys_organization objects.
            dt.Columns.Add("Level", typeof(int));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dt.Rows[i]["Level"] = 0;
            }
            List<M_sys_organization> lstOrganization = new Method.Method().GetModelFromTableUseProperty<M_sys_organization>(dt);
            // The page keeps the full list even when the main tree later shows only the entries
            // that match a name.
            page.lstOrganization = lstOrganization;

            //组织机构信息修改
            if (page.dlgOrganization != null && page.dlgOrganization.IsVisible)
            {
                // The edit dialog's list and tree are refreshed only while the dialog is open, so
                // it offers the current organizations.
                page.dlgOrganization.lstOrganization = lstOrganization;
                new CtrlsOper().GreateTreeViewWithOrganization(((PageOrganization)page).dlgOrganization.tv, lstOrganization);
            }
            //PageLoad信息
            if (cmRecv.aryList.Count > 1 && cmRecv.aryList[1].ToString() == "PageLoad")
            {
                // A second item equal to "PageLoad" ends the handler here, so the main tree is not
                // rebuilt on that reply.
                return;
            }
            //按名称筛选
            if (cmRecv.aryList.Count > 1)
            {
                // Any other second item is treated as an organization name, and only entries whose
                // orgName equals it exactly stay in the tree. For example, "A" keeps every entry
                // named "A" and leaves an empty tree if none matches.
                var enm = from c in lstOrganization where c.orgName == cmRecv.aryList[1].ToString() select c;
                List<M_sys_organization> lstOrganizationFind = enm.ToList<M_sys_organization>();
                lstOrganization = lstOrganizationFind;
            }
            createTree(page, lstOrganization);
        }

        /// <summary>
        /// 前台插入组织机构
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageOrganization page = ob as PageOrganization;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;

            List<M_sys_organization> lstNew = new Method.Method().GetModelFromTableUseProperty<M_sys_organization>(dt);
            // A tree with no items source yet starts from an empty list; otherwise the current
            // entries are read back from the tree.
            List<M_sys_organization> lstOrganization = (page.treeMain.ItemsSource == null) ? new List<M_sys_organization>() : lstOrganizationGet(page.treeMain);
            // Only the first returned row is used, and it is placed at the top of the list.
            lstOrganization.Insert(0, lstNew[0]);
            createTree(page, lstOrganization);
        }

        /// <summary>
        /// 前台编辑组织机构
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageOrganization page = ob as PageOrganization;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;

            List<M_sys_organization> lstEdit = new Method.Method().GetModelFromTableUseProperty<M_sys_organization>(dt);
            List<M_sys_organization> lstOld = lstOrganizationGet(page.treeMain);
            // Each edited entry replaces the first old entry with the same id, and the search
            // stops there; an edited entry with no matching id is dropped.
            for (int j = 0; j < lstEdit.Count; j++)
            {
                for (int i = 0; i < lstOld.Count; i++)
                {
                    if (lstOld[i].id == lstEdit[j].id)
                    {
                        lstOld[i] = lstEdit[j];
                        break;
                    }
                }
            }
            createTree(page, lstOld);
        }

        /// <summary>
        /// 前台删除组织机构
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageOrganization page = ob as PageOrganization;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;

            // Only the first row's id is used, and only the first tree entry with that id is
            // removed.
            string deleteId = dt.Rows[0]["id"].ToString();
            List<M_sys_organization> lstOld = lstOrganizationGet(page.treeMain);
            for (int j = 0; j < lstOld.Count; j++)
            {
                if (lstOld[j].id == deleteId)
                {
                    lstOld.RemoveAt(j);
                    break;
                }
            }
            createTree(page, lstOld);
        }

        #region 自定义方法
        /// <summary>
        /// Flattens the tree into a list by handing each root item to
        /// CtrlsOper.getDataTreeViewFromBindingDataWithOrganization, which returns the accumulated
        /// list. It then turns the mark text 启用 into "True" and 禁用 into "False", and leaves any
        /// other value as it is.
        /// </summary>
        List<M_sys_organization> lstOrganizationGet(TreeView tree)
        {
            List<M_sys_organization> lstOrganization = new List<M_sys_organization>();

            System.Collections.ObjectModel.ObservableCollection<M_sys_organization> item = tree.ItemsSource as System.Collections.ObjectModel.ObservableCollection<M_sys_organization>;
            var enm = from c in item select c;
            List<M_sys_organization> lstTest = enm.ToList<M_sys_organization>();

            for (int i = 0; i < lstTest.Count; i++)
            {
                lstOrganization = CtrlsOper.getDataTreeViewFromBindingDataWithOrganization(lstTest[i], lstOrganization);
            }
            for (int i = 0; i < lstOrganization.Count; i++)
            {
                if (lstOrganization[i].mark == "启用")
                {
                    lstOrganization[i].mark = "True";
                }
                else if (lstOrganization[i].mark == "禁用")
                {
                    lstOrganization[i].mark = "False";
                }
            }
            return lstOrganization;
        }
        /// <summary>
        /// 组建组织机构树形结构
        /// </summary>
        private void createTree(PageOrganization source, List<DataModule.Model.M_sys_organization> lstOrganization)
        {
            // Redraws the main tree from the given list; every handler that changes data ends
            // here.
            new CtrlsOper().GreateTreeViewFromDataSourceWithOrganization(((PageOrganization)source).treeMain, lstOrganization);
        }

        /// <summary>
        /// Grows the id set until it stops changing. Each pass keeps the id of every menu whose own
        /// id or pId is already in the set, and recursion ends when the count stays the same.
        /// Example: menus 1, 2 (pId 1) and 3 (pId 2) starting from {1} give {1,2}, then {1,2,3},
        /// then {1,2,3} again, which is returned.
        /// </summary>
        private List<string> DiGuiFindChildrenID(List<M_sys_menu> lstMenu, List<string> lstId)
        {
            var enm = from c in lstMenu
                      where
                          (from d in (from d in lstId select d) select d).Contains(c.id)
                          || (from d in (from d in lstId select d) select d).Contains(c.pId)
                      select c.id;
            List<string> lstIdNew = enm.ToList<string>();
            if (lstId.Count == lstIdNew.Count)
            {
                return lstId;
            }
            else
            {
                lstId = lstIdNew.ToList();
                return DiGuiFindChildrenID(lstMenu, lstId);
            }
        }

        /// <summary>
        /// 【删除】按钮监听事件
        /// </summary>
        private void btDel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            List<string> lstId = new List<string>();

            // The DataGrid is read from the Tag of the context menu that owns the clicked menu
            // item.
            DataGrid dataGrid = ((sender as MenuItem).Parent as ContextMenu).Tag as DataGrid;

            //确认要删除的数据
            string selectId = new CtrlsOper().GetDataGridCellText(dataGrid, dataGrid.SelectedIndex, 0);
            System.Data.DataTable dt = (dataGrid.ItemsSource as System.Data.DataView).Table;
            // The grid's whole table is mapped to menus, so descendants are found only among the
            // rows the grid currently holds.
            List<M_sys_menu> lstMenu = new Method.Method().GetModelFromTable<M_sys_menu>(dt);
            lstId.Add(selectId);
            lstId = DiGuiFindChildrenID(lstMenu, lstId);

            // The request is a DeleteData command of type SendRequest aimed at the menu control,
            // and the complete id list is its only item.
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            cm.target = "jnDataServer.Control.C_sys_menu";
            cm.aryList.Add(lstId);
            byte[] data = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // A send failure is shown in a message box; no local rows are touched here.
                App.tcpClient.Send(data, true);
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
