/*
 * Keeps PageCodeValueTemplate's grid and code-type trees in step with replies. Grid rows carry
 * mark and ownedStatus as the labels "启用" or "禁用", converted from "True" on arrival, while the
 * tree branches of Select map the table to code-type models instead. Insert, Edit and Delete patch
 * the DataTable behind the grid's DataView and rebind it rather than querying again. CheckRepeat
 * lets the dialog save only when the reply's first value is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Data;
using midaVo.Pages;
using midaVo.Method;
using DataModule;
using DataModule.Model;

namespace midaVo.Control{
    public class C_sys_codeValueTemplate{
        public void CheckRepeat(object ob, ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeValueTemplate page_codeValueTemplate = ob as PageCodeValueTemplate;
            // Nothing happens unless the dialog is open; a non-zero first value blocks the save.
            if (page_codeValueTemplate.dlgCodeValueTemplate == null || !page_codeValueTemplate.dlgCodeValueTemplate.IsVisible) {
                return;
            }

            if (Convert.ToInt32(cmRecv.aryList[0]) != 0) {
                return;
            }

            page_codeValueTemplate.dlgCodeValueTemplate.Save();
        }
        public void Select(object ob,ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeValueTemplate page_codeValueTemplate = ob as PageCodeValueTemplate;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            // The "grid" branch returns before the Level column is added, so grid tables never get
            // it.
            if (cmRecv.targetRecvedDoAction == "grid") {//填充grid
                for (int i = 0; i < dt.Rows.Count; i++) {
                    dt.Rows[i]["mark"] = (dt.Rows[i]["mark"].ToString() == "True") ? "启用" : "禁用";
                    dt.Rows[i]["ownedStatus"] = (dt.Rows[i]["ownedStatus"].ToString() == "True") ? "启用" : "禁用";
                }
                page_codeValueTemplate.gdCodeValueTemplate.ItemsSource = dt.DefaultView;
                return;
            }
            dt.Columns.Add("Level", typeof(int));
            for (int i = 0; i < dt.Rows.Count; i++) {
                dt.Rows[i]["Level"] = 0;
            }

            // "tree" draws the page's tree and "dlgTree" the dialog's; any other action adds Level
            // and then shows nothing.
            if (cmRecv.targetRecvedDoAction == "tree") {
                List<M_sys_codeTypeTemplate> lstCodeTypeTemplate = new Method.Method().GetModelFromTableUseProperty<M_sys_codeTypeTemplate>(dt);
                page_codeValueTemplate.lstCodeTypeTemplate = lstCodeTypeTemplate;
                new Method.CtrlsOper().GreateTreeViewAtCodeTypeWindow(page_codeValueTemplate.tvCodeTypeTemplate, lstCodeTypeTemplate);
            } else if (cmRecv.targetRecvedDoAction == "dlgTree") {
                List<M_sys_codeTypeTemplate> lstCodeTypeTemplate = new Method.Method().GetModelFromTableUseProperty<M_sys_codeTypeTemplate>(dt);
                page_codeValueTemplate.lstCodeTypeTemplate = lstCodeTypeTemplate;
                new Method.CtrlsOper().GreateTreeViewAtCodeTypeWindow(page_codeValueTemplate.dlgCodeValueTemplate.tvCodeTypeTemplate, lstCodeTypeTemplate);
            }
            
        }
        public void Insert(object ob, ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeValueTemplate page_codeValueTemplate = ob as PageCodeValueTemplate;
            DataTable dtSource = cmRecv.aryList[0] as DataTable;

            // New rows are converted to the display labels before merging, matching the rows
            // already in the grid.
            for (int i = 0; i < dtSource.Rows.Count; i++) {
                dtSource.Rows[i]["mark"]        = (dtSource.Rows[i]["mark"].ToString() == "True")?"启用":"禁用";
                dtSource.Rows[i]["ownedStatus"] = (dtSource.Rows[i]["ownedStatus"].ToString() == "True")?"启用":"禁用";
            }

            DataTable dt = null;
            // ImportRow copies the new rows into the table already bound to the grid; an unbound
            // grid takes the received table as it is.
            if (page_codeValueTemplate.gdCodeValueTemplate.ItemsSource != null) {
                dt = (page_codeValueTemplate.gdCodeValueTemplate.ItemsSource as DataView).Table;
                for (int i = 0; i < dtSource.Rows.Count; i++) {
                    dt.ImportRow(dtSource.Rows[i]);
                }
            } else {
                dt = dtSource;
            }
            // Select sorts by createTime descending and Clone gives an empty table with the same
            // columns, so importing again yields a sorted table; rows created at times 1, 3 and 2
            // end up in order 3, 2, 1.
            DataRow[] drs = dt.Select("", "createTime desc");
            dt = dt.Clone();
            for (int i = 0; i < drs.Length; i++) {
                dt.ImportRow(drs[i]);
            }
            page_codeValueTemplate.gdCodeValueTemplate.ItemsSource = dt.DefaultView;
        }
        public void Edit(object ob, ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeValueTemplate page_codeValueTemplate = ob as PageCodeValueTemplate;
            DataTable dt = cmRecv.aryList[0] as DataTable;
            dt.Rows[0]["mark"]        = (dt.Rows[0]["mark"].ToString() == "True")?"启用":"禁用";
            dt.Rows[0]["ownedStatus"] = (dt.Rows[0]["ownedStatus"].ToString() == "True")?"启用":"禁用";

            DataTable dt2 = (page_codeValueTemplate.gdCodeValueTemplate.ItemsSource as DataView).Table;

            // When a tree type is selected and the edited row's typeKey differs from it, the row
            // is removed from the grid instead of updated.
            bool isCanContinue = false;
            if (page_codeValueTemplate.tvCodeTypeTemplate.SelectedItem != null) {
                // The selected item must be a TreeViewItem whose Tag is the code-type model.
                M_sys_codeTypeTemplate m = (page_codeValueTemplate.tvCodeTypeTemplate.SelectedItem as TreeViewItem).Tag as M_sys_codeTypeTemplate;
                if (dt.Rows[0]["typeKey"].ToString() != m.typeKey) {
                    isCanContinue = true;
                }
            }

            // Only the first received row is applied; if no grid row shares its id, the grid is
            // left unchanged.
            for (int i = 0; i < dt2.Rows.Count; i++) {
                if (dt2.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString()) {
                    if (isCanContinue) {
                        dt2.Rows.RemoveAt(i);
                        return;
                    }
                    // Copies every received column by name as a string, so each column of the
                    // reply must also exist in the grid table.
                    for (int j = 0; j < dt.Columns.Count; j++) {
                        string colume_name = dt.Columns[j].ColumnName;
                        dt2.Rows[i][colume_name] = dt.Rows[0][colume_name].ToString();
                    }
                    page_codeValueTemplate.gdCodeValueTemplate.ItemsSource = dt2.DefaultView;
                    return;
                }
            }
        }
        public void Delete(object ob,ClassMsg cmRecv) {
            if (cmRecv.aryList.Count == 0) {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            PageCodeValueTemplate page_codeValueTemplate = ob as PageCodeValueTemplate;
            string id = cmRecv.aryList[0].ToString();

            DataTable dt = (page_codeValueTemplate.gdCodeValueTemplate.ItemsSource as DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++) {
                if (dt.Rows[i]["id"].ToString() == id) {
                    // The row stays in the grid; only its mark changes, to "禁用" when aryList[1] is
                    // "False" and to "启用" for any other value.
                    dt.Rows[i]["mark"] = (cmRecv.aryList[1].ToString() == "False") ? "禁用" : "启用";
                    break;
                }
            }
            page_codeValueTemplate.gdCodeValueTemplate.ItemsSource = dt.DefaultView;
        }
    }
}
