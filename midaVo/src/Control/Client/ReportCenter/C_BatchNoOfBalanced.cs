/*
 * Binds the first DataTable of a batch balance report reply to the grid on PageBatchNoOfBalanced,
 * or shows the reply message when the reply list is empty.
 */
using System.Data;
using System.Windows.Controls;

using DataModule;
using midaVo.Pages.PagesClient.ReportCenter;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_BatchNoOfBalanced
    {
        #region 批次平衡情况统计表 t_BatchNoOfBalanced

        public void Select(object ob, ClassMsg cmRecv)
        {
            PageBatchNoOfBalanced page = ob as PageBatchNoOfBalanced;
            // On an empty reply list nothing is bound, so the grid keeps the rows it showed
            // before.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = cmRecv.aryList[0] as DataTable;
                page.dgFind.ItemsSource = dt.DefaultView;
            }
        }
        #endregion
    }
}
