/*
 * Handles server replies for PageReturnMaterialRecord, where only Select has a body. When aryList
 * is empty it shows msgRlt. Otherwise it turns warehouse codes into names, sets the page count and
 * current page, shows or hides the navigation bar, fills the page-jump combo box and binds the
 * table to dgFind. isExport is not read here, so every reply goes to the grid.
 */
using midaVo.Method;
using midaVo.Pages.PagesClient.MaterialManager;
using System.Data;
using System.Windows;

namespace midaVo.Control.Client.MaterialManager
{
    public class C_t_returnMateriel
    {
        #region 检查数据是否存在
        /// <summary>
        /// 检查数据是否存在
        /// </summary>
        public void CheckRepeat(object ob, DataModule.ClassMsg cmRecv)
        {
        }
        #endregion

        #region 查询方法
        /// <summary>
        /// 查询方法
        /// </summary>
        public void Select(object ob, DataModule.ClassMsg cmRecv)
        {
            //页
            PageReturnMaterialRecord page = ob as PageReturnMaterialRecord;

            if (cmRecv.aryList.Count == 0)
            {               
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable table = cmRecv.aryList[0] as DataTable;
            table = Method.Method.replaceType(table, "warehouse", "入库仓库类型");

            // iTargetPageIndex is 1-based, so the combo's SelectedIndex below is that index minus
            // one; for example, page 2 selects item 1.
            page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
            page.iCurrent = cmRecv.iTargetPageIndex;

            // The navigation bar appears only when the total exceeds App.iRowsPerPage rows.
            if (cmRecv.iAllDataCount > App.iRowsPerPage)
            {
                page.NavigationBar.Visibility = Visibility.Visible;
                page.tbTotalPages.Text = "共 " + page.iMaxPageCount.ToString() + "页";
                page.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
            }
            else
            {
                page.NavigationBar.Visibility = Visibility.Hidden;
            }

            page.cmbPageGoTo.Items.Clear();

            for (int i = 0; i < page.iMaxPageCount; i++)
            {
                page.cmbPageGoTo.Items.Add(i + 1);
            }

            page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;

            page.isSelectClick = true;
            page.dgFind.ItemsSource = table.DefaultView;
        }
        #endregion

        #region 插入方法
        /// <summary>
        /// 插入方法
        /// </summary>
        public void Insert(object ob, DataModule.ClassMsg cmRecv)
        {
        }
        #endregion

        #region 修改方法
        /// <summary>
        /// 修改方法
        /// </summary>
        public void Edit(object ob, DataModule.ClassMsg cmRecv)
        {
        }
        #endregion

        #region 删除方法
        /// <summary>
        /// 删除方法
        /// </summary>
        public void Delete(object ob, DataModule.ClassMsg cmRecv)
        {
        }
        #endregion
    }
}
