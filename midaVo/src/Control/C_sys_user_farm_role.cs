/*
 * Passes the user pig farm role table from a server reply to PageUserPigFarm: Select stores the
 * table on the page and only then calls setUserPigFarmRoleFromData. Insert and CheckRepeat do
 * nothing.
 */
using DataModule;
using DataModule.Method;
using DataModule.Model;
using midaVo.Pages;
using System.Windows.Controls;

namespace midaVo.Control
{
    /// <summary>
    /// 用户猪场角色表Control
    /// </summary>
    public class C_sys_user_farm_role
    {
        /// <summary>
        /// 前台检查用户猪场角色表是否存在
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }

        /// <summary>
        /// 查询用户猪场角色表
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0) { System.Windows.MessageBox.Show(cmRecv.msgRlt); return; }

            PageUserPigFarm page = ob as PageUserPigFarm;
            System.Data.DataTable dt = cmRecv.aryList[0] as System.Data.DataTable;
            // The table is assigned before setUserPigFarmRoleFromData is called, so that call sees
            // this reply's data.
            page.dtUserPigFarmRole = dt;
            page.setUserPigFarmRoleFromData();
        }

        /// <summary>
        /// 前台插入用户猪场角色表
        /// </summary>
        public void Insert(object ob, ClassMsg cmRecv)
        {
        }
    }
}
