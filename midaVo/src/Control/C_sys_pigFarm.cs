/*
 * Applies server replies about pig farms to PagePigFarm: the grid of farms and the organization
 * tree in the farm dialog. When the second reply item is "organization", Select loads the
 * organization list; otherwise it fills the grid. Insert, Edit and Delete patch the DataTable
 * behind the grid and rebind its default view. Before display, a stored mark of "True" becomes 启用
 * and any other value becomes 禁用.
 */
using DataModule;
using DataModule.Method;
using DataModule.Model;
using midaVo.Method;
using midaVo.Pages;
using System.Windows.Controls;

namespace midaVo.Control
{
    /// <summary>
    /// 猪场Control
    /// </summary>
    public class C_sys_pigFarm
    {
        /// <summary>
        /// 前台检查猪场是否存在
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 查询猪场
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PagePigFarm page = ob as PagePigFarm;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            //设定树形图信息
            if (cmRecv.aryList.Count > 1 && cmRecv.aryList[1].ToString() == "organization")
            {
                // The organization list is kept on the page, and the dialog tree is rebuilt only
                // while the dialog is open.
                page.lstOrganization = new Method.Method().GetModelFromTableUseProperty<M_sys_organization>(dt);
                if (page.dlgPigFarm != null && page.dlgPigFarm.IsVisible)
                {
                    page.dlgPigFarm.lstOrganization = page.lstOrganization;
                    new CtrlsOper().GreateTreeViewWithOrganization(page.dlgPigFarm.tv, page.lstOrganization);
                }
            }

            //设定表格数据信息
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Only the exact text "True" shows as 启用; empty or any other value shows as
                    // 禁用.
                    dt.Rows[i]["mark"] = dt.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
                }
                page.gridList.ItemsSource = dt.DefaultView;
            }
        }

        /// <summary>
        /// 前台插入猪场
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PagePigFarm page = ob as PagePigFarm;
            System.Data.DataTable dtNew = cmRecv.aryList[0] as System.Data.DataTable;

            dtNew.Rows[0]["mark"] = dtNew.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";

            System.Data.DataTable dt = null;
            if (page.gridList.ItemsSource != null)
            {
                dt = (page.gridList.ItemsSource as System.Data.DataView).Table;
            }
            else
            {
                // With no grid data yet, an empty table is made with the schema of an empty
                // M_sys_pigFarm model.
                dt = new Method.Method().GetTableFromModel(new M_sys_pigFarm()).Clone();
            }
            dt.ImportRow(dtNew.Rows[0]);
            // Select with an empty filter and "createTime desc" returns the current rows newest
            // first. They are reimported into an empty clone, so the rebound view keeps that order
            // and rows already marked deleted drop out.
            System.Data.DataRow[] arrDr = dt.Select("", "createTime desc");
            dt = dt.Clone();
            for (int i = 0; i < arrDr.Length; i++)
            {
                dt.ImportRow(arrDr[i]);
            }
            page.gridList.ItemsSource = dt.DefaultView;
        }

        /// <summary>
        /// 前台编辑猪场
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PagePigFarm pageGrid = ob as PagePigFarm;
            System.Data.DataTable dtEdit = cmRecv.aryList[0] as System.Data.DataTable;

            dtEdit.Rows[0]["mark"] = dtEdit.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";

            System.Data.DataTable dt = (pageGrid.gridList.ItemsSource as System.Data.DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Rows marked deleted are skipped because reading a deleted row's values throws.
                if (dt.Rows[i].RowState != System.Data.DataRowState.Deleted && dt.Rows[i]["id"].ToString() == dtEdit.Rows[0]["id"].ToString())
                {
                    for (int j = 0; j < dtEdit.Columns.Count; j++)
                    {
                        string columnName = dtEdit.Columns[j].ColumnName;
                        // Every reply column is copied as a string into the grid column of the
                        // same name, so each reply column must exist in the grid table.
                        dt.Rows[i][columnName] = dtEdit.Rows[0][columnName].ToString();
                    }
                    pageGrid.gridList.ItemsSource = dt.DefaultView;
                    break;
                }
            }
        }

        /// <summary>
        /// 前台删除猪场
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PagePigFarm page = ob as PagePigFarm;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;

            string deleteId = dt.Rows[0]["id"].ToString();

            dt = (page.gridList.ItemsSource as System.Data.DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i].RowState != System.Data.DataRowState.Deleted && dt.Rows[i]["id"].ToString() == deleteId)
                {
                    // Delete only marks the row, and no AcceptChanges follows, so the row stays in
                    // the table in the Deleted state and is hidden from DefaultView; this is why
                    // the loops check RowState.
                    dt.Rows[i].Delete();
                    break;
                }
            }
            page.gridList.ItemsSource = dt.DefaultView;
        }
    }
}
