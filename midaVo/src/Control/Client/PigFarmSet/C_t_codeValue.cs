/*
 * Applies server replies for the code-value page to two tables: the shared App.dt_t_codeValue
 * cache and the table bound to dgCodeValue. Insert, Edit and Delete each show msgRlt and stop when
 * aryList is empty. Rows go into the cache in raw form first. Only after that is farmCode dropped
 * and mark turned into display text for the grid, so the cache keeps the raw columns.
 */
using DataModule;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Controls;
using midaVo.Method;
using System.Data;
using midaVo.Pages.PagesClient.PigFarmSet;
using System.Windows;

namespace midaVo.Control.Client.PigFarmSet
{
    /// <summary>
    /// c_codeValue 的摘要说明
    /// </summary>
    public class C_t_codeValue
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {

        }

        public void Select(object ob, ClassMsg cmRecv)
        {

        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageCodeValue pageCodeValue = ob as PageCodeValue;
            DataTable dtNew = cmRecv.aryList[0] as DataTable;
            for (int i = 0; i < dtNew.Rows.Count; i++)
            {
                // ImportRow copies each row into the cache, so the changes made to dtNew below do
                // not reach the cache.
                App.dt_t_codeValue.ImportRow(dtNew.Rows[i]);
            }

            DataTable dtDetail = (pageCodeValue.dgCodeValue.ItemsSource as DataView).Table;
            dtNew.Columns.Remove("farmCode");
            for (int i = 0; i < dtNew.Rows.Count; i++)
            {
                // Any mark text other than "True", including "False" or empty, is shown as 禁用.
                dtNew.Rows[i]["mark"] = dtNew.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
                dtDetail.ImportRow(dtNew.Rows[i]);
            }

            #region 清空输入.
            pageCodeValue.txtValueName.Text = "";
            pageCodeValue.txtValueCode.Text = "";
            #endregion
        }

        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageCodeValue pageCodeValue = ob as PageCodeValue;
            DataTable dtEdit = cmRecv.aryList[0] as DataTable;

            // Only the first returned row is used. The cache row is found by its string id and
            // overwritten position by position with the raw values, before mark and farmCode are
            // changed.
            DataRow dr = App.dt_t_codeValue.AsEnumerable().FirstOrDefault(r => r.Field<string>("id") == dtEdit.Rows[0]["id"].ToString());
            if (dr != null)
            {
                dr.ItemArray = dtEdit.Rows[0].ItemArray;
            }

            dtEdit.Rows[0]["mark"] = dtEdit.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";
            DataTable dtOrigin = (pageCodeValue.dgCodeValue.ItemsSource as DataView).Table;
            dtEdit.Columns.Remove("farmCode");
            for (int i = 0; i < dtOrigin.Rows.Count; i++)
            {
                if (dtOrigin.Rows[i]["id"].ToString() == dtEdit.Rows[0]["id"].ToString())
                {                   
                    // ItemArray assigns by column position, so OrderColumn is run on both tables
                    // just before the copy into the grid row.
                    Method.Method.OrderColumn(dtOrigin, dtEdit);
                    dtOrigin.Rows[i].ItemArray = dtEdit.Rows[0].ItemArray;
                    break;
                }
            }
            pageCodeValue.txtValueName.Text = "";
            pageCodeValue.txtValueCode.Text = "";
            pageCodeValue.finishEdit();
        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageCodeValue pageCodeValue = ob as PageCodeValue;
            string idDel = cmRecv.aryList[0].ToString();
            DataTable dt = (pageCodeValue.dgCodeValue.ItemsSource as DataView).Table;
            // The id is removed from the cache as well as from the grid table; if the cache has no
            // such row, that step is skipped.
            DataRow dr = App.dt_t_codeValue.AsEnumerable().FirstOrDefault(r => r.Field<string>("id") == idDel);
            if (dr != null)
            {
                App.dt_t_codeValue.Rows.Remove(dr);
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["id"].ToString() == idDel)
                {
                    dt.Rows.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
