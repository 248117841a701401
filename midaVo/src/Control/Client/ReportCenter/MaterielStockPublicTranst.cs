/*
 * Opens a stock report page chosen by the caption of the clicked button. The pages come from the
 * eighth entry of App.dicRelationPages, taken by position with ElementAt(7). Each caption maps to
 * an index from 0 to 5 in that entry's page list, and the page is passed to changePageSource
 * together with the entry's key. A caption that is not listed does nothing.
 */
using System.Linq;
using System.Windows.Controls;

namespace midaVo.Control.Client.ReportCenter
{
    public class MaterielStockPublicTranst
    {
        public void TranstAction(object sender)
        {
            Button btn = sender as Button;
            // Matching uses the exact caption text, so a button whose caption changes no longer
            // navigates.
            switch(btn.Content.ToString())
            {
                case "仓库总进销存":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(7).Value[0], App.dicRelationPages.ElementAt(7).Key, false);
                    break;
                case "一年中每月月底库存总金额":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(7).Value[1], App.dicRelationPages.ElementAt(7).Key, false);
                    break;
                case "饲料原料仓库":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(7).Value[2], App.dicRelationPages.ElementAt(7).Key, false);
                    break;
                case "饲料成品仓库":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(7).Value[3], App.dicRelationPages.ElementAt(7).Key, false);
                    break;
                case "兽药疫苗仓库":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(7).Value[4], App.dicRelationPages.ElementAt(7).Key, false);
                    break;
                case "兽药疫苗消耗":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(7).Value[5], App.dicRelationPages.ElementAt(7).Key, false);
                    break;
            }            
        }
    }
}
