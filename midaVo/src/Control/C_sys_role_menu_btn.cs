/*
 * Passes the role menu button table from a server reply to PageSysRole: Select stores the table on
 * the page and only then calls setRoleMenuBtnFromData. Insert and CheckRepeat do nothing.
 */
using DataModule;
using DataModule.Method;
using DataModule.Model;
using midaVo.Pages;
using System.Windows.Controls;

namespace midaVo.Control
{
    /// <summary>
    /// 角色菜单按钮表Control
    /// </summary>
    public class C_sys_role_menu_btn
    {
        /// <summary>
        /// 前台检查角色菜单按钮表是否存在
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 查询角色菜单按钮表
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageSysRole page = ob as PageSysRole;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            // The table is assigned before setRoleMenuBtnFromData is called, so that call sees
            // this reply's data.
            page.dtRoleMenuBtn = dt;
            page.setRoleMenuBtnFromData();
        }

        /// <summary>
        /// 前台插入角色菜单按钮表
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
        }
    }
}
