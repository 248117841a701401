/*
 * Binds the first DataTable of a reply to the piglet-live-rate page's grid, or shows the reply's
 * msgRlt text when the list holds no table.
 */
using DataModule;
using midaVo.Pages.PagesClient.DataAnalysis.Piglet;
using System.Data;

namespace midaVo.Control.Client.DataAnalysis.Piglet
{
    public class C_pigletLiveRate
    {
        public C_pigletLiveRate() { }

        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.aryList.Count >= 1)
            {
                PagePigletLiveRate page = ob as PagePigletLiveRate;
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
