/*
 * Fills the immune record query page with paged results and removes a row from the shown results
 * after a delete. Select splits the rows between two grids by page.pigType: "0" uses dgFind, and
 * any other value uses dgFind2. Delete then reads from whichever grid that same pigType selects.
 * An empty aryList is treated as a failure and shows msgRlt.
 */
namespace midaVo.Control.Client.ImmuneHealthcare {
    using System;
    using System.Linq;
    using System.Net.Sockets;
    using System.Windows;
    using System.Windows.Controls;
    using DataModule;
    using midaVo;
    using midaVo.Method;
    using midaVo.Pages.PagesClient.ImmuneHealthcare;
    
    
    public class C_t_QueryImmuneRecord {
        
        public void CheckRepeat(object ob, ClassMsg cmRecv) {
            
        }
        
        /// <summary>
        /// Unlike the breed sales handlers, this Select has no export branch: every reply updates
        /// the pager and a grid.
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv) {
            PageQueryImmuneRecord page = ((PageQueryImmuneRecord)(ob));
            if ((cmRecv.aryList.Count == 0)) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            System.Data.DataTable dt = ((System.Data.DataTable)(cmRecv.aryList[0]));
            page.iMaxPageCount = Method.GetPageCount(cmRecv.iAllDataCount);
            page.iCurrent = cmRecv.iTargetPageIndex;
            // The navigation bar is shown only when there is more than one page of data.
            if ((cmRecv.iAllDataCount > App.iRowsPerPage)) {
                page.NavigationBar.Visibility = Visibility.Visible;
                page.tbTotalPages.Text = "共 " + (page.iMaxPageCount .ToString() + "页");
                page.tbTotalData.Text = (cmRecv.iAllDataCount.ToString() + " 条数据");
                page.tbCurrent.Text = "当前在第 " + (cmRecv.iTargetPageIndex.ToString() + " 页");
            }
            else {
                page.NavigationBar.Visibility = Visibility.Collapsed;
            }
            // The jump list is refilled with the page numbers from 1 upward, and its selected
            // index is the target page minus one.
            page.cmbPageGoTo.Items.Clear();
            for (int j = 0; (j < page.iMaxPageCount); j++) {
                page.cmbPageGoTo.Items.Add(j + 1);
            }
            page.cmbPageGoTo.SelectedIndex = (cmRecv.iTargetPageIndex - 1);
            page.isSelectClick = true;
            // The pigStatus column is rewritten by Method.replacePigStatus before binding, so both
            // grids show the converted values.
            dt = Method.replacePigStatus(dt, "pigStatus");
            // Only one grid is visible at a time, and the other one is collapsed so the two never
            // show together.
            if ((page.pigType == "0")) {
                page.dgFind.Visibility = Visibility.Visible;
                page.dgFind2.Visibility = Visibility.Collapsed;
                page.dgFind.ItemsSource = dt.DefaultView;
            }
            else {
                page.dgFind2.Visibility = Visibility.Visible;
                page.dgFind.Visibility = Visibility.Collapsed;
                page.dgFind2.ItemsSource = dt.DefaultView;
            }
        }
        
        public void Insert(object ob, ClassMsg cmRecv) {
            
        }
        
        public void Edit(object ob, ClassMsg cmRecv) {
            
        }
        
        public void Delete(object ob, ClassMsg cmRecv) {
            // This check runs before the page cast; on failure only the message is shown.
            if ((cmRecv.aryList.Count == 0)) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            PageQueryImmuneRecord page = ((PageQueryImmuneRecord)(ob));
            // aryList[0] holds the deleted row's id, which is compared as a string with each row's
            // "id" column.
            string id = cmRecv.aryList[0].ToString();
            System.Data.DataTable dt = null;
            // The table comes from the DataView currently bound to the grid that pigType selects,
            // so this relies on Select having bound that grid.
            if ((page.pigType == "0")) {
                dt = ((System.Data.DataView)(page.dgFind.ItemsSource)).Table;
            }
            else {
                dt = ((System.Data.DataView)(page.dgFind2.ItemsSource)).Table;
            }
            // Only the first matching row is removed, then the method returns. If no id matches,
            // the table is left unchanged.
            for (int j = 0; (j < dt.Rows.Count); j++) {
                if ((dt.Rows[j]["id"].ToString() == id)) {
                    dt.Rows.RemoveAt(j);
                    return;
                }
            }
        }
    }
}
