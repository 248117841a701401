using DataModule;
using midaVo.Pages.PagesClient.DataAnalysis.Piglet;
using System.Data;

namespace midaVo.Control.Client.DataAnalysis.Piglet
{
    public class C_pigletDieoutDistribution
    {
        /// <summary>
        /// Binds the first returned table to the grid; an empty aryList shows the returned message.
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count >= 1)
            {
                PagePigletDieoutDistribution page = ob as PagePigletDieoutDistribution;
                DataTable dt = cmRecv.aryList[0] as DataTable;
                page.dgFind.ItemsSource = dt.DefaultView;
            }
            else
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
        }
    }
}
