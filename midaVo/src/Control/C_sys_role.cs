/*
 * Applies server replies about roles to PageSysRole. When the second reply item is "PageLoad",
 * Select fills dicRole and the role combo box; otherwise it converts the rows and binds the role
 * grid. Insert and Edit make the same two conversions: a mark of "True" becomes 启用 and anything
 * else becomes 禁用, and the numeric roleType is replaced by its text from App.dicRole. Delete does
 * not remove a row; it only switches that row's mark.
 */
using DataModule;
using DataModule.Method;
using DataModule.Model;
using midaVo.Pages;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace midaVo.Control
{
    /// <summary>
    /// 角色Control
    /// </summary>
    public class C_sys_role
    {
        /// <summary>
        /// 前台检查角色是否存在
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 查询角色
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageSysRole page = ob as PageSysRole;
            //查询角色表
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;

            //PageLoad信息
            if (cmRecv.aryList.Count > 1 && cmRecv.aryList[1].ToString() == "PageLoad")
            {
                // dicRole is cleared and rebuilt from this reply, so earlier loads leave no stale
                // roles.
                page.dicRole.Clear();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    page.dicRole.Add(dt.Rows[i]["id"].ToString(), dt.Rows[i]["roleName"].ToString());
                }
                // The combo box shows each role name and uses the role id as its SelectedValue.
                page.cmbRole.ItemsSource = page.dicRole;
                page.cmbRole.SelectedValuePath = "Key";
                page.cmbRole.DisplayMemberPath = "Value";
            }
            else
            {
                //转换数据
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["mark"] = dt.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
                    // roleType is parsed as an int and looked up among App.dicRole keys. For
                    // example, "2" becomes the value stored under key 2. int.Parse throws on
                    // non-numeric text, and First throws when no key matches.
                    IEnumerable<string> enm = from c in App.dicRole
                                              where c.Key == int.Parse(dt.Rows[i]["roleType"].ToString())
                                              select c.Value;
                    dt.Rows[i]["roleType"] = enm.First();
                }

                page.dgSysRole.ItemsSource = dt.DefaultView;
            }
        }

        /// <summary>
        /// 前台插入角色
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageSysRole page = ob as PageSysRole;
            System.Data.DataTable dtNew = cmRecv.aryList[0] as System.Data.DataTable;

            //转换数据
            for (int i = 0; i < dtNew.Rows.Count; i++)
            {
                dtNew.Rows[i]["mark"] = dtNew.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
                IEnumerable<string> enm = from c in App.dicRole
                                          where c.Key == int.Parse(dtNew.Rows[i]["roleType"].ToString())
                                          select c.Value;
                dtNew.Rows[i]["roleType"] = enm.First();
            }

            System.Data.DataTable dt = null;
            if (page.dgSysRole.ItemsSource != null)
            {
                dt = (page.dgSysRole.ItemsSource as System.Data.DataView).Table;

                // When the grid already has data, the new rows are imported into its table;
                // otherwise the reply table itself becomes the source.
                for (int i = 0; i < dtNew.Rows.Count; i++)
                {
                    dt.ImportRow(dtNew.Rows[i]);
                }
            }
            else
            {
                dt = dtNew;
            }

            // The rows are sorted newest first by createTime and copied into an empty clone, so
            // the grid shows them in that order.
            System.Data.DataRow[] arrDr = dt.Select("", "createTime desc");
            dt = dt.Clone();
            for (int i = 0; i < arrDr.Length; i++)
            {
                dt.ImportRow(arrDr[i]);
            }
            ((PageSysRole)page).dgSysRole.ItemsSource = dt.DefaultView;
        }

        /// <summary>
        /// 前台编辑角色
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageSysRole page = ob as PageSysRole;
            System.Data.DataTable dtEdit = cmRecv.aryList[0] as System.Data.DataTable;

            dtEdit.Rows[0]["mark"] = dtEdit.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";

            System.Data.DataTable dt = (page.dgSysRole.ItemsSource as System.Data.DataView).Table;

            //转换数据
            IEnumerable<string> enm = from c in App.dicRole
                                      where c.Key == int.Parse(dtEdit.Rows[0]["roleType"].ToString())
                                      select c.Value;
            // The edited row's roleType must be turned into text first, because it is copied as a
            // string into the grid's roleType column, which holds text.
            dtEdit.Rows[0]["roleType"] = enm.First();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The first grid row with the same id receives every reply column as a string, and
                // the grid is rebound only when a match is found.
                if (dt.Rows[i]["id"].ToString() == dtEdit.Rows[0]["id"].ToString())
                {
                    for (int j = 0; j < dtEdit.Columns.Count; j++)
                    {
                        string columnName = dtEdit.Columns[j].ColumnName;
                        dt.Rows[i][columnName] = dtEdit.Rows[0][columnName].ToString();
                    }
                    page.dgSysRole.ItemsSource = dt.DefaultView;
                    break;
                }
            }
        }

        /// <summary>
        /// 前台删除角色
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageSysRole page = ob as PageSysRole;
            // In this reply the first item is the id itself rather than a table, and the second
            // item carries the new mark state.
            string deleteId = cmRecv.aryList[0].ToString();

            System.Data.DataTable dt = (page.dgSysRole.ItemsSource as System.Data.DataView).Table;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() == deleteId)
                {
                    // "False" shows as 禁用 and any other value shows as 启用; the row stays in the
                    // grid.
                    dt.Rows[i]["mark"] = cmRecv.aryList[1].ToString() == "False" ? "禁用" : "启用";
                    break;
                }
            }
            page.dgSysRole.ItemsSource = dt.DefaultView;
        }
    }
}
