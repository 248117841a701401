/*
 * Applies server replies about users to PageUser. CheckRepeat tells the open user dialog whether a
 * user already exists. Select, Insert, Edit and Delete keep the DataTable behind the user grid in
 * step and rebind its default view. A mark of "True" shows as 启用 and any other value as 禁用.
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
    /// 用户Control
    /// </summary>
    public class C_sys_user
    {
        /// <summary>
        /// 前台检查用户是否存在
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            // The first reply item is converted to an int. Zero means no such user, so
            // continueSetData gets false; any other value passes true. Nothing happens unless the
            // dialog is open.
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageUser page = ob as PageUser;
            if (page.dlgUser != null && page.dlgUser.IsVisible)
            {
                //序号为“0”时用户不存在，添加用户。
                if (System.Convert.ToInt32(cmRecv.aryList[0]) == 0)
                {
                    page.dlgUser.continueSetData(false);
                }
                else//存在用户
                {
                    page.dlgUser.continueSetData(true);
                }
            }
        }

        /// <summary>
        /// 查询用户
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageUser page = ob as PageUser;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;

            //转换数据
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Only the exact text "True" shows as 启用; every other value shows as 禁用.
                dt.Rows[i]["mark"] = dt.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
            }

            page.gridList.ItemsSource = dt.DefaultView;
        }

        /// <summary>
        /// 前台插入用户
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageUser page = ob as PageUser;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;

            dt.Rows[0]["mark"] = dt.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";

            System.Data.DataTable dtNew = null;
            if (page.gridList.ItemsSource != null)
            {
                dtNew = (page.gridList.ItemsSource as System.Data.DataView).Table;
            }
            else
            {
                // With no grid data yet, an empty table is made with the schema of an empty
                // M_sys_user model.
                dtNew = new Method.Method().GetTableFromModel(new M_sys_user()).Clone();
            }
            dtNew.ImportRow(dt.Rows[0]);
            // The rows are sorted newest first by createTime and copied into an empty clone, so
            // the grid shows them in that order.
            System.Data.DataRow[] arrDr = dtNew.Select("", "createTime desc");
            dtNew = dtNew.Clone();
            for (int i = 0; i < arrDr.Length; i++)
            {
                dtNew.ImportRow(arrDr[i]);
            }
            page.gridList.ItemsSource = dtNew.DefaultView;
        }

        /// <summary>
        /// 前台编辑用户
        /// </summary>
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageUser page = ob as PageUser;
            System.Data.DataTable dtEdit = cmRecv.aryList[0] as System.Data.DataTable;

            dtEdit.Rows[0]["mark"] = dtEdit.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";

            System.Data.DataTable dt = (page.gridList.ItemsSource as System.Data.DataView).Table;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The first row with the same id receives every reply column as a string; reply
                // columns must exist in the grid table.
                if (dt.Rows[i]["id"].ToString() == dtEdit.Rows[0]["id"].ToString())
                {
                    for (int j = 0; j < dtEdit.Columns.Count; j++)
                    {
                        string columnName = dtEdit.Columns[j].ColumnName;
                        dt.Rows[i][columnName] = dtEdit.Rows[0][columnName].ToString();
                    }
                    page.gridList.ItemsSource = dt.DefaultView;
                    break;
                }
            }
        }

        /// <summary>
        /// 前台删除用户
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageUser page = ob as PageUser;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;

            string deleteId = dt.Rows[0]["id"].ToString();

            dt = (page.gridList.ItemsSource as System.Data.DataView).Table;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() == deleteId)
                {
                    dt.Rows[i].Delete();
                    break;
                }
            }
            // AcceptChanges after Delete removes the row from the table outright, and it also
            // commits every other pending change in the table.
            dt.AcceptChanges();
            page.gridList.ItemsSource = dt.DefaultView;
        }
    }
}
