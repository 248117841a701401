/*
 * Applies server replies for the PageBackupImmune page to its controls. Each public method
 * receives the page as an object plus the reply ClassMsg. A reply with an empty aryList counts as
 * a failure and only its msgRlt is shown through App.PageMessageBox. Otherwise aryList[0] holds
 * either a result DataTable (Select, Insert) or the id of the affected row (Edit, Delete). Edit
 * and Delete change the DataTable already bound to dgFind in place, so an earlier Select or Insert
 * must have bound dgFind to a DataView.
 */
using System;
using System.Windows.Controls;
using System.Data;
using System.Windows;
using midaVo.Pages.PagesClient.ImmuneHealthcare;
using DataModule;

namespace midaVo.Control.Client.ImmuneHealthcare
{
    /// <summary>
    /// 后备免疫档案
    /// </summary>
    public class C_t_backup_immune
    {
        /// <summary>
        /// Only a non-empty msgRlt counts as a duplicate; an empty one leaves the page untouched.
        /// operMessageBox(false, "") runs first and closes the page's own message box before
        /// App.PageMessageBox shows the text.
        /// </summary>
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.msgRlt != "")
            {
                PageBackupImmune aimPage = ob as PageBackupImmune;
                aimPage.operMessageBox(false, "");
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
        }
        /// <summary>
        /// Same paging and export handling as the pedigree list.
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            // An empty aryList shows only the message; dgFind keeps whatever it showed before.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                PageBackupImmune aimPage = ob as PageBackupImmune;
                // Paging state is refreshed only for on-screen queries, not exports. The server's
                // iTargetPageIndex is 1-based: the jump combo lists 1..iMaxPageCount and its
                // SelectedIndex is iTargetPageIndex - 1, so page 3 selects index 2.
                if (!cmRecv.isExport)
                {
                    aimPage.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                    aimPage.iCurrent = cmRecv.iTargetPageIndex;
                    // The navigation bar shows only when the total exceeds one page; a total
                    // exactly equal to App.iRowsPerPage still collapses it.
                    if (cmRecv.iAllDataCount > App.iRowsPerPage)
                    {
                        aimPage.NavigationBar.Visibility = Visibility.Visible;
                        aimPage.tbTotalPages.Text = "共 " + aimPage.iMaxPageCount.ToString() + "页";
                        aimPage.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                        aimPage.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";

                    }
                    else
                    {
                        aimPage.NavigationBar.Visibility = Visibility.Collapsed;
                    }
                    aimPage.cmbPageGoTo.Items.Clear();
                    for (int i = 0; i < aimPage.iMaxPageCount; i++)
                    {
                        aimPage.cmbPageGoTo.Items.Add(i + 1);
                    }
                    aimPage.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                    aimPage.isSelectClick = true;
                }
                // On-screen queries bind the reply table directly. Export replies leave the grid
                // unchanged and queue App.mothedNPOIExportDataGrid on the dispatcher with the
                // table, dgFind and the sheet title.
                if (!cmRecv.isExport)
                {
                    aimPage.dgFind.ItemsSource = dt.DefaultView;
                }
                else
                {
                    //导出事件
                    App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, aimPage.dgFind,
                        "后备免疫", null, null);
                }
            }
        }
        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageBackupImmune aimPage = ob as PageBackupImmune;
            // The pending message box is closed before the result is checked, so it is dismissed
            // on success and on failure alike.
            aimPage.operMessageBox(false, "");
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // On success the reply holds the refreshed list, which replaces dgFind's source.
                // The page then switches from the entry panel dpNew back to the search panel
                // dpSelect. The new-entry grid is unbound and its backing table dtSourceNew is
                // emptied, so the next entry starts blank.
                DataTable dt = cmRecv.aryList[0] as DataTable;

                //查询列表
                aimPage.dgFind.ItemsSource = dt.DefaultView;
                //重置列表
                aimPage.curDataGrid = "dgFind";
                aimPage.dpSelect.Visibility = Visibility.Visible;
                aimPage.dpNew.Visibility = Visibility.Collapsed;
                aimPage.btnNew.Content = "录入";
                aimPage.dgNew.CanUserAddRows = true;//解绑时始终未绑定
                aimPage.dgNew.ItemsSource = null;
                Method.Method.removeTableAllRow(aimPage.dtSourceNew);
            }
        }
        public void Edit(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                PageBackupImmune aimPage = ob as PageBackupImmune;
                // The reply carries only the edited row's id. The new values are read back from
                // the page's edit controls (dpEditBirthDate and dp_a1 to dp_a16), so those
                // controls must still hold what was sent.
                string id = cmRecv.aryList[0].ToString();//获取编辑后的id

                // Works on the Table behind dgFind's current DataView and compares ids as strings;
                // only the first match is updated before the loop breaks.
                DataTable dtModify = ((DataView)aimPage.dgFind.ItemsSource).Table;
                for (int i = 0; i < dtModify.Rows.Count; i++)
                {
                    if (dtModify.Rows[i]["id"].ToString() == id)
                    {
                        //更新dtModify中对应id的那行

                    	dtModify.Rows[i]["birthDate"] = aimPage.dpEditBirthDate.Text.Trim();
                    	dtModify.Rows[i]["a1"] = aimPage.dp_a1.Text.Trim();
                    	dtModify.Rows[i]["a2"] = aimPage.dp_a2.Text.Trim();
                    	dtModify.Rows[i]["a3"] = aimPage.dp_a3.Text.Trim();
                    	dtModify.Rows[i]["a4"] = aimPage.dp_a4.Text.Trim();
                    	dtModify.Rows[i]["a5"] = aimPage.dp_a5.Text.Trim();
                    	dtModify.Rows[i]["a6"] = aimPage.dp_a6.Text.Trim();
                    	dtModify.Rows[i]["a7"] = aimPage.dp_a7.Text.Trim();
                    	dtModify.Rows[i]["a8"] = aimPage.dp_a8.Text.Trim();
                    	dtModify.Rows[i]["a9"] = aimPage.dp_a9.Text.Trim();
                    	dtModify.Rows[i]["a10"] = aimPage.dp_a10.Text.Trim();
                    	dtModify.Rows[i]["a11"] = aimPage.dp_a11.Text.Trim();
                    	dtModify.Rows[i]["a12"] = aimPage.dp_a12.Text.Trim();
                    	dtModify.Rows[i]["a13"] = aimPage.dp_a13.Text.Trim();
                    	dtModify.Rows[i]["a14"] = aimPage.dp_a14.Text.Trim();
                    	dtModify.Rows[i]["a15"] = aimPage.dp_a15.Text.Trim();
                    	dtModify.Rows[i]["a16"] = aimPage.dp_a16.Text.Trim();

                        break;
                    }
                }

                // The grid is rebound and finishEdit is called even when no row matched the id, in
                // which case the data is unchanged.
                aimPage.dgFind.ItemsSource = dtModify.DefaultView;
                aimPage.finishEdit();
            }

        }

        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                PageBackupImmune aimPage = ob as PageBackupImmune;
                string id = cmRecv.aryList[0].ToString();//获取删除的id

                // Removes the first row whose id text matches from the bound table; the DataView
                // over that table reflects the removal without rebinding. If nothing matches,
                // nothing is removed.
                DataTable dtModify = ((DataView)aimPage.dgFind.ItemsSource).Table;
                for (int i = 0; i < dtModify.Rows.Count; i++)
                {
                    if (dtModify.Rows[i]["id"].ToString() == id)
                    {
                        dtModify.Rows.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }
}
