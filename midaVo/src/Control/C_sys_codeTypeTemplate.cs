/*
 * Applies replies for code-type template operations to PageCodeTypeTemplate and its dialog. Select
 * maps the received table to models and draws either the dialog tree or the main tree. Insert,
 * Edit and Delete instead read back the main tree's current items through lstMenuGet, patch that
 * flat list in memory and redraw it with createTree. CheckRepeat lets the dialog's Save run
 * depending on the reply's first value, and each handler first shows the reply message and stops
 * when the payload is empty.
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
    public class C_sys_codeTypeTemplate{
        /// <summary>
        /// Save runs only when the dialog is open and the first payload value converts to 0; any
        /// other number leaves the dialog as it is.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeTypeTemplate page_codeTypeTemplate = ob as PageCodeTypeTemplate;
            if (page_codeTypeTemplate.dlgCodeTypeTemplate == null || !page_codeTypeTemplate.dlgCodeTypeTemplate.IsVisible) {
                return;
            }

            if (Convert.ToInt32(cmRecv.aryList[0]) != 0) {
                return;
            }

            page_codeTypeTemplate.dlgCodeTypeTemplate.Save();
        }
        public void Select(object ob,ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeTypeTemplate page_codeTypeTemplate = ob as PageCodeTypeTemplate;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            // Every row gets Level 0 before mapping; Columns.Add throws if the table already has a
            // Level column.
            dt.Columns.Add("Level",typeof(int));
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["Level"] = 0;
            }

            List<M_sys_codeTypeTemplate> lstCodeTypeTemplate = new Method.Method().GetModelFromTableUseProperty<M_sys_codeTypeTemplate>(dt);
            page_codeTypeTemplate.lstCodeTypeTemplate = lstCodeTypeTemplate;

            // While the dialog is open only its list and tree are refreshed, and the main tree is
            // left as drawn.
            if (page_codeTypeTemplate.dlgCodeTypeTemplate != null && page_codeTypeTemplate.dlgCodeTypeTemplate.IsVisible) {
                page_codeTypeTemplate.dlgCodeTypeTemplate.lstCodeTypeTemplate = lstCodeTypeTemplate;
                new Method.CtrlsOper().GreateTreeViewAtCodeTypeWindow(page_codeTypeTemplate.dlgCodeTypeTemplate.tv,lstCodeTypeTemplate);
                return;
            }

            createTree(page_codeTypeTemplate, lstCodeTypeTemplate);
        }
        public void Insert(object ob, ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeTypeTemplate page_codeTypeTemplate = ob as PageCodeTypeTemplate;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            List<M_sys_codeTypeTemplate> lstCodeTypeTemplate = new Method.Method().GetModelFromTableUseProperty<M_sys_codeTypeTemplate>(dt);

            // A main tree with no bound items starts from an empty list; only the first returned
            // row is used, placed at the front.
            List<M_sys_codeTypeTemplate> lstTemp = page_codeTypeTemplate.treeMain.ItemsSource == null ? new List<M_sys_codeTypeTemplate>() : lstMenuGet(page_codeTypeTemplate.treeMain);
            lstTemp.Insert(0, lstCodeTypeTemplate[0]);

            createTree(page_codeTypeTemplate, lstTemp);
        }
        public void Edit(object ob, ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeTypeTemplate page_codeTypeTemplate = ob as PageCodeTypeTemplate;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            List<M_sys_codeTypeTemplate> lstCodeTypeTemplate = new Method.Method().GetModelFromTableUseProperty<M_sys_codeTypeTemplate>(dt);

            List<M_sys_codeTypeTemplate> lstTemp = lstMenuGet(page_codeTypeTemplate.treeMain);
            // Each returned item replaces the first flattened item with the same id; returned
            // items with no match are not added.
            for (int i = 0; i < lstCodeTypeTemplate.Count; i++) {
                for (int j = 0; j < lstTemp.Count; j++) {
                    if (lstTemp[j].id == lstCodeTypeTemplate[i].id) {
                        lstTemp[j] = lstCodeTypeTemplate[i];
                        break;
                    }
                }
            }
            // Normalises mark for the tree: "启用" or "True" become "True", and anything else, such
            // as "禁用", becomes "False".
            lstTemp.ForEach(o => {
                o.mark = (o.mark == "启用" ||o.mark == "True") ? "True" : "False";
            });

            createTree(page_codeTypeTemplate, lstTemp);
        }
        public void Delete(object ob,ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeTypeTemplate page_codeTypeTemplate = ob as PageCodeTypeTemplate;
            // aryList[0] holds the id and aryList[1] the new mark; the matching item is kept in
            // the tree with that mark rather than removed.
            string id = cmRecv.aryList[0].ToString();

            List<M_sys_codeTypeTemplate> lstTemp = lstMenuGet(page_codeTypeTemplate.treeMain);
            lstTemp.ForEach(o => {
                o.mark = (o.mark == "启用"||o.mark == "True") ? "True" : "False";
            });
            for (int i = 0; i < lstTemp.Count; i++) {
                if (lstTemp[i].id == id) {
                    lstTemp[i].mark = cmRecv.aryList[1].ToString();
                    break;
                }
            }
            createTree(page_codeTypeTemplate,lstTemp);
        }
        /// <summary>
        /// Flattens the tree's bound ObservableCollection by passing each root, with the growing
        /// result list, to CtrlsOper, whose return value becomes the list for the next root.
        /// </summary>
        List<M_sys_codeTypeTemplate> lstMenuGet(TreeView tree) {
            List<M_sys_codeTypeTemplate> lstResult = new List<M_sys_codeTypeTemplate>();
            ObservableCollection<M_sys_codeTypeTemplate> lstTemp = tree.ItemsSource as ObservableCollection<M_sys_codeTypeTemplate>;
            List<M_sys_codeTypeTemplate> lst = lstTemp.Cast<M_sys_codeTypeTemplate>().ToList();
            for (int i = 0; i < lst.Count; i++) {
                lstResult = CtrlsOper.getCodeTypeTemplateDataTreeViewFromBindingData(lst[i], lstResult);
            }
            return lstResult;
        }
        /// <summary>
        /// Redraws the tree, then alternates the background of top-level items: even indexes get
        /// App.DoubleRowBackColor, odd ones App.SingleRowBackColor.
        /// </summary>
        void createTree(PageCodeTypeTemplate source, List<DataModule.Model.M_sys_codeTypeTemplate> lstMenu) {
            new CtrlsOper().GreateTreeViewFromDataSourceAtCodeTypeWindow(source.treeMain, lstMenu);
            for (int i = 0; i < source.treeMain.Items.Count; i++) {
                TreeViewItem tvi = source.treeMain.ItemContainerGenerator.ContainerFromItem(source.treeMain.Items[i]) as TreeViewItem;
                if (i % 2 == 0) {
                    tvi.Background = new SolidColorBrush(App.DoubleRowBackColor);
                } else {
                    tvi.Background = new SolidColorBrush(App.SingleRowBackColor);
                }
            }
        }
        /// <summary>
        /// Grows an id set to a fixed point: each pass keeps the ids of menus whose id or pId is in
        /// the set, stopping when the count no longer changes. With A the parent of B and B of C,
        /// {A} becomes {A,B}, then {A,B,C}, which repeats and is returned. An id absent from
        /// lstMenu and without children drops out.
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
    }
}
