/*
 * Shows sow status counts in the grid with an added summary row labelled 汇总 that holds the column
 * totals.
 */
using DataModule;
using midaVo.Pages.PagesClient.ReportCenter;
using System.Data;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_SowPigStatus2
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageSowPigStatus2 page = ob as PageSowPigStatus2;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;
            DataRow drSum = dt.NewRow();
            drSum["roomName"] = "汇总";
            // Summing starts at column 1, and every value is parsed as an int. The summary row is
            // added only after all sums are taken, so it is never counted in its own totals.
            for (int j = 1; j < dt.Columns.Count; j++)
            {
                int iSum = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    iSum = iSum + int.Parse(dr[j].ToString());
                }
                drSum[j] = iSum;
            }
            dt.Rows.Add(drSum);

            page.dgFind.ItemsSource = dt.DefaultView;
        }
    }
}
