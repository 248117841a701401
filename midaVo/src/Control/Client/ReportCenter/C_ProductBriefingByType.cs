/*
 * Shows a production briefing reply in the page's grid. When aryList is empty it shows the reply
 * message; otherwise the first entry is taken as a DataTable and its default view becomes the
 * grid's items source.
 */
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter;
using System.Data;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_ProductBriefingByType
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageProductBriefingByType page = ob as PageProductBriefingByType;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;
            
            page.dgFind.ItemsSource = dt.DefaultView;           
        }
    }
}
