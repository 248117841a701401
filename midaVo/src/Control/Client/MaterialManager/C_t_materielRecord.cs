/*
 * Handles server replies for the material history page PageMaterielRecord, where only Select has a
 * body. Select shows msgRlt when aryList is empty and turns warehouse codes into names. It then
 * either binds the table to dgFind and sets the paging controls, or, when isExport is set, queues
 * an export titled 物料历史.
 */
using midaVo.Method;
using midaVo.Pages.PagesClient.MaterialManager;
using System.Data;
using System.Windows;

namespace midaVo.Control.Client.MaterialManager
{
    public class C_t_materielRecord
    {
        #region 检查是数据显存在
        /// <summary>
        /// 检查是数据显否存在
        /// </summary>
        public void CheckRepeat(object ob, DataModule.ClassMsg cmRecv)
        {
        }
        #endregion

        #region 查询页面数据显示
        /// <summary>
        /// 查询页面数据显示
        /// </summary>
        public void Select(object ob, DataModule.ClassMsg cmRecv)
        {
            //页
            PageMaterielRecord page = ob as PageMaterielRecord;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable table = cmRecv.aryList[0] as DataTable;
            table = Method.Method.replaceType(table, "warehouse", "入库仓库类型");
            if (!cmRecv.isExport)
            {
                // The server's page index is 1-based. Combo items run from 1 to iMaxPageCount, and
                // SelectedIndex is that index minus one, so page 3 selects item 2.
                page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                page.iCurrent = cmRecv.iTargetPageIndex;

                // The navigation bar is shown only when the total row count exceeds
                // App.iRowsPerPage.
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
            else
            {
                // BeginInvoke queues the export on the UI dispatcher and returns; the grid keeps
                // its current rows.
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, table, page.dgFind, "物料历史", null, null);
            }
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
