/*
 * Handles replies from the server for the button settings page. Every method takes the page that
 * sent the request and the received ClassMsg, and shows msgRlt when aryList is empty. Select fills
 * either the menu list and tree or the button grid. Insert, Edit and Delete keep the shared
 * App.dt_Button table and the grid's own table in step. Edit and Delete work on the table behind
 * the grid's current DataView, so they rely on Select or Insert having set ItemsSource first. In
 * the grid, mark shows as 启用 or 禁用 text instead of True/False.
 */
using DataModule;
using DataModule.Model;
using midaVo.Method;
using midaVo.Pages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace midaVo.Control
{
    /// <summary>
    /// 按钮设置控制器
    /// </summary>
    public class C_sys_button
    {
        /// <summary>
        /// 查询按钮名称是否重复
        /// </summary>
        public void CheckRepeat(Object ob, ClassMsg cmRecv)
        {
            //提示设置结果
            if (cmRecv.aryList.Count == 0)
            {
                // An empty aryList is the failure case, and msgRlt holds the text to show, so
                // nothing else is touched.
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }

            // The reply only matters while the page's input dialog exists and is visible;
            // otherwise it is dropped.
            PageButton pf = ob as PageButton;
            //如果输入页面存在
            if (pf.dlgButton != null && pf.dlgButton.IsVisible)
            {
                // aryList[0] is read as a number: 0 passes false to continueSetData and any other
                // value passes true, so "2" gives true. Text that is not a number makes
                // Convert.ToInt32 throw.
                if (Convert.ToInt32(cmRecv.aryList[0]) == 0)
                {
                    pf.dlgButton.continueSetData(false);
                    return;
                }
                else
                {
                    pf.dlgButton.continueSetData(true);
                    return;
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="ob"></param>
        /// <param name="cmRecv"></param>
        public void Select(Object ob, ClassMsg cmRecv)
        {
            //提示设置结果
            if (cmRecv.aryList.Count == 0)
            {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            else
            {
                PageButton pf = ob as PageButton;
                // aryList[0] is the result table; a second item equal to "PageLoad" marks the menu
                // query made while the page loads.
                DataTable dt = cmRecv.aryList[0] as DataTable;
                if (cmRecv.aryList.Count > 1 && cmRecv.aryList[1].ToString() == "PageLoad")
                {
                    //加载菜单目录页面，把菜单树获取
                    //加载DataGrid
                    dt.Columns.Add("Level",typeof(int));
                    // Every row gets Level 0 before the table is turned into M_sys_menu models, so
                    // each menu starts at level 0.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        dt.Rows[i]["Level"] = 0;
                    }
                    List<M_sys_menu> lstMenu = new Method.Method().GetModelFromTableUseProperty<M_sys_menu>(dt);
                    // The page always keeps the menu list; the dialog gets the list and a rebuilt
                    // tree only while it is visible.
                    pf.lstMenu = lstMenu;
                    //如果输入页面存在
                    if (pf.dlgButton != null && pf.dlgButton.IsVisible)
                    {                        
                        pf.dlgButton.lstMenu = lstMenu;
                        new CtrlsOper().GreateTreeView(pf.dlgButton.tvMenu, lstMenu);
                    }                    
                }
                else
                {
                    //替换标记
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // mark arrives as boolean text: "True" becomes 启用 and anything else
                        // becomes 禁用, overwriting the column so the grid shows words.
                        dt.Rows[i]["mark"] = dt.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
                    }
                    pf.dgButton.ItemsSource = dt.DefaultView;
                }
            }
        }

        public void Insert(Object ob, ClassMsg cmRecv)
        {
            //提示设置结果
            if (cmRecv.aryList.Count == 0)
            {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            else
            {
                PageButton pf = ob as PageButton;
                DataTable dt = cmRecv.aryList[0] as DataTable;
                // The new row goes into App.dt_Button before mark is rewritten, so the shared
                // table keeps the raw value while the grid gets the display text.
                App.dt_Button.ImportRow(dt.Rows[0]);
                //替换标记
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["mark"] = dt.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
                }

                DataTable dtTemp = null;

                //如果是新添加模块
                if (pf.dgButton.ItemsSource != null)
                {
                    // When the grid already has data, the new rows are added to its table;
                    // otherwise the reply table becomes the grid's table.
                    dtTemp = (pf.dgButton.ItemsSource as DataView).Table;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        dtTemp.ImportRow(dt.Rows[i]);
                    }
                }
                else
                {
                    dtTemp = dt;
                }

                //创建时间倒序
                DataRow[] drs = dtTemp.Select("", "createTime desc");
                dtTemp = dtTemp.Clone();
                for (int i = 0; i < drs.Length; i++)
                {
                    dtTemp.ImportRow(drs[i]);
                }

                pf.dgButton.ItemsSource = dtTemp.DefaultView;
            }
        }

        public void Edit(Object ob, ClassMsg cmRecv)
        {
            //提示设置结果
            if (cmRecv.aryList.Count == 0)
            {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            else
            {
                PageButton pf = ob as PageButton;
                DataTable dt = cmRecv.aryList[0] as DataTable;

                // Each returned row replaces the row with the same id in App.dt_Button. The
                // replacement is appended at the end, so rows in the shared table change order.
                // break stops after the first match.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int j = 0; j < App.dt_Button.Rows.Count; j++)
                    {
                        if (dt.Rows[i]["id"].ToString() == App.dt_Button.Rows[j]["id"].ToString())
                        {
                            App.dt_Button.Rows.RemoveAt(j);
                            App.dt_Button.ImportRow(dt.Rows[i]);
                            break;
                        }
                    }
                }
                // Only the first reply row is converted and copied into the grid.
                dt.Rows[0]["mark"] = dt.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";

                DataTable dtTemp = (pf.dgButton.ItemsSource as DataView).Table;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    // Every column of the reply row is copied by name as a string into the
                    // matching grid row, so those columns must exist in the grid table. If no id
                    // matches, the grid is left as it was.
                    if (dtTemp.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
                    {
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            string strCln = dt.Columns[j].ColumnName;
                            dtTemp.Rows[i][strCln] = dt.Rows[0][strCln].ToString();
                        }
                        pf.dgButton.ItemsSource = dtTemp.DefaultView;
                        return;
                    }
                }
            }
        }

        public void Delete(Object ob, ClassMsg cmRecv)
        {
            //提示设置结果
            if (cmRecv.aryList.Count == 0)
            {
                MessageBox.Show(cmRecv.msgRlt);
                return;
            }
            else
            {
                PageButton pf = ob as PageButton;
                // aryList[0] is the id and aryList[1] the new mark. Rows are not removed; only
                // their mark changes.
                string id = cmRecv.aryList[0].ToString();
                for (int j = 0; j < App.dt_Button.Rows.Count; j++)
                {
                    if (id == App.dt_Button.Rows[j]["id"].ToString())
                    {
                        App.dt_Button.Rows[j]["mark"] = cmRecv.aryList[1].ToString();
                        break;
                    }
                }

                DataTable dtTemp = (pf.dgButton.ItemsSource as DataView).Table;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["id"].ToString() == id)
                    {
                        // App.dt_Button keeps the raw mark text, while the grid shows "False" as
                        // 禁用 and any other value as 启用.
                        dtTemp.Rows[i]["mark"] = cmRecv.aryList[1].ToString() == "False" ? "禁用" : "启用";
                        break;
                    }
                }
                pf.dgButton.ItemsSource = dtTemp.DefaultView;
            }
        }
    }
}
