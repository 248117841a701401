/*
 * Receives the warehouse material stock report reply for PageMaterielStoreByWarehouse. Only Select
 * acts: it binds the first returned DataTable to the page grid, or shows msgRlt when the reply
 * list is empty. The other handlers take the same arguments and do nothing.
 */
using System.Data;
using System.Windows.Controls;

using DataModule;
using midaVo.Pages.PagesClient.ReportCenter;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_MaterielStoreByWarehouse
    {
        #region 仓库物料库存表 t_MaterielStoreByWarehouse
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
        }
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageMaterielStoreByWarehouse page = ob as PageMaterielStoreByWarehouse;
            // Nothing is bound in this case, so the grid keeps its previous rows.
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
        public void Insert(object ob, ClassMsg cmRecv)
        { }
        public void Edit(object ob, ClassMsg cmRecv)
        { }
        public void Delete(object ob, ClassMsg cmRecv)
        {
        }
        #endregion
    }
}
