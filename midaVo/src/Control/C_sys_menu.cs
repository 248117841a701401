/*
 * Applies menu-operation replies to PageMenu and keeps the shared App.dt_AllMenu table in step.
 * Select maps the received table to menu models for the page, the open dialog tree and, unless the
 * reply is marked "PageLoad", the main tree. Insert, Edit and Delete flatten the main tree through
 * lstMenuGet, change that list, mirror the change in App.dt_AllMenu and redraw with createTree.
 * btDel_Click works the other way, collecting a menu and all its descendants and sending them in a
 * delete request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Data;
using midaVo.Pages;
using midaVo.Method;
using DataModule;
using DataModule.Model;

namespace midaVo.Control{
    public class C_sys_menu{
        public void CheckRepeat(object ob, ClassMsg cmRecv) {
        }
        public void Select(object ob,ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageMenu page_menu = ob as PageMenu;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            // Each row gets Level 0 before mapping; adding the column throws if the table already
            // has one.
            dt.Columns.Add("Level",typeof(int));
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["Level"] = 0;
            }
            
            List<M_sys_menu> lstMenu = new Method.Method().GetModelFromTableUseProperty<M_sys_menu>(dt);
            page_menu.lstMenu = lstMenu;

            // An open dialog gets its list and tree refreshed, and the method still goes on to the
            // main tree.
            if (page_menu.dlgMenu != null && page_menu.dlgMenu.IsVisible) {
                page_menu.dlgMenu.lstMenu = lstMenu;
                new Method.CtrlsOper().GreateTreeView(page_menu.dlgMenu.tv, lstMenu);
            }
            // A second payload entry of "PageLoad" keeps the stored list but skips drawing the
            // main tree.
            if (cmRecv.aryList.Count > 1 && cmRecv.aryList[1].ToString() == "PageLoad")
            {
                return;
            }
            createTree(page_menu, lstMenu);
        }
        public void Insert(object ob, ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageMenu page_menu = ob as PageMenu;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            List<M_sys_menu> lstMenu = new Method.Method().GetModelFromTableUseProperty<M_sys_menu>(dt);

            List<M_sys_menu> lstTemp = page_menu.treeMain.ItemsSource == null?new List<M_sys_menu>() : lstMenuGet(page_menu.treeMain);
            // Only the first returned menu is used: it goes to the front of the flattened list and
            // is appended to App.dt_AllMenu.
            lstTemp.Insert(0, lstMenu[0]);

            App.dt_AllMenu.ImportRow(dt.Rows[0]);

            createTree(page_menu, lstTemp);
        }
        public void Edit(object ob, ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageMenu page_menu = ob as PageMenu;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            List<M_sys_menu> lstMenu = new Method.Method().GetModelFromTableUseProperty<M_sys_menu>(dt);

            List<M_sys_menu> lstTemp = lstMenuGet(page_menu.treeMain);
            for (int i = 0; i < lstMenu.Count; i++) {
                for (int j = 0; j < lstTemp.Count; j++) {
                    if (lstTemp[j].id == lstMenu[i].id) {
                        lstTemp[j] = lstMenu[i];
                        break;
                    }
                }
            }

            // The matching App.dt_AllMenu row is removed and the received row imported, so the
            // edited menu moves to the end of that table.
            for (int i = 0; i < dt.Rows.Count; i++) {
                for (int j = 0; j < App.dt_AllMenu.Rows.Count; j++) {
                    if (dt.Rows[i]["id"].ToString() == App.dt_AllMenu.Rows[j]["id"].ToString()) {
                        App.dt_AllMenu.Rows.RemoveAt(j);
                        App.dt_AllMenu.ImportRow(dt.Rows[i]);
                        break;
                    }
                }
            }
            createTree(page_menu, lstTemp);
        }
        public void Delete(object ob,ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageMenu page_menu = ob as PageMenu;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            // The id comes from the first row of the returned table; only that one entry is
            // removed from the list and from App.dt_AllMenu.
            string id = dt.Rows[0]["id"].ToString();

            List<M_sys_menu> lstTemp = lstMenuGet(page_menu.treeMain);
            for (int i = 0; i < lstTemp.Count; i++) {
                if (lstTemp[i].id == id) {
                    lstTemp.RemoveAt(i);
                    break;
                }
            }
            for (int i = 0; i < App.dt_AllMenu.Rows.Count; i++) {
                if (id == App.dt_AllMenu.Rows[i]["id"].ToString()) {
                    App.dt_AllMenu.Rows.RemoveAt(i);
                    break;
                }
            }
            createTree(page_menu,lstTemp);
        }
        /// <summary>
        /// Flattens the bound ObservableCollection root by root, threading the result list through
        /// CtrlsOper.getDataTreeViewFromBindingData.
        /// </summary>
        List<M_sys_menu> lstMenuGet(TreeView tree) {
            List<M_sys_menu> lstResult = new List<M_sys_menu>();
            ObservableCollection<M_sys_menu> lstTemp = tree.ItemsSource as ObservableCollection<M_sys_menu>;
            List<M_sys_menu> lst = lstTemp.Cast<M_sys_menu>().ToList();
            for (int i = 0; i < lst.Count; i++) {
                lstResult = CtrlsOper.getDataTreeViewFromBindingData(lst[i],lstResult);
            }
            return lstResult;
        }
        /// <summary>
        /// Top-level rows alternate backgrounds after the redraw: index 0 takes
        /// App.DoubleRowBackColor, index 1 App.SingleRowBackColor, and so on.
        /// </summary>
        void createTree(PageMenu source, List<DataModule.Model.M_sys_menu> lstMenu) {
            new CtrlsOper().GreateTreeViewFromDataSource(source.treeMain, lstMenu);
            for (int i = 0; i < source.treeMain.Items.Count; i++) {
                TreeViewItem tvi = source.treeMain.ItemContainerGenerator.ContainerFromItem(source.treeMain.Items[i]) as TreeViewItem;
                if (i % 2 == 0) {
                    tvi.Background = new SolidColorBrush(App.DoubleRowBackColor);
                }
                else {
                    tvi.Background = new SolidColorBrush(App.SingleRowBackColor);
                }
            }
        }
        /// <summary>
        /// Expands a set of ids with all descendants by repeating a pass until the set size stops
        /// changing. Given {M1}, where M2.pId is M1 and M3.pId is M2, the passes give {M1,M2}, then
        /// {M1,M2,M3}, then the same three, which are returned.
        /// </summary>
        List<string> DiGuiFindChildrenID(List<M_sys_menu> lstMenu, List<string> lstId) {
            List<string> lstTemp = lstMenu.Where(c => lstId.Select(d => d).Contains(c.id) || lstId.Select(d => d).Contains(c.pId)).Select(c => c.id).ToList();
            if (lstId.Count == lstTemp.Count) {
                return lstId;
            }
            else {
                lstId = lstTemp.ToList();
                return DiGuiFindChildrenID(lstMenu, lstId);
            }
        }

        private void btDel_Click(object sender, RoutedEventArgs e) {
            List<string> lstId = new List<string>();
            // The DataGrid is reached through the context menu's Tag, and column 0 of the selected
            // row holds the menu id.
            DataGrid dg = ((sender as MenuItem).Parent as ContextMenu).Tag as DataGrid;
            string strId = new CtrlsOper().GetDataGridCellText(dg,dg.SelectedIndex,0);
            
            List<M_sys_menu> allMenu = new Method.Method().GetModelFromTable<M_sys_menu>((dg.ItemsSource as DataView).Table);
            lstId.Add(strId);
            // Descendants are found among every row of the grid's table, so children of the chosen
            // menu go into the request with it.
            lstId = DiGuiFindChildrenID(allMenu,lstId);
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.DeleteData;
            cm.mtype = msgType.SendRequest;
            // The request carries the whole id list as its only payload entry and is addressed by
            // target to the class named here.
            cm.target = "jnDataServer.Control.C_sys_menu";
            cm.aryList.Add(lstId);
            byte[] bret = DataModule.Method.Method.GetBinaryFormatData(cm);
            // The message is serialized with GetBinaryFormatData before sending; a send failure is
            // shown in a message box, not rethrown.
            try {
                App.tcpClient.Send(bret,true);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
