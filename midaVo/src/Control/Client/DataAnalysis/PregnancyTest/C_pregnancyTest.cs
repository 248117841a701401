/*
 * Binds a query result to the page's dgFind grid. Before binding, it puts a line break after every
 * comma in columns 1 onward so comma separated values wrap. An empty reply only shows its message.
 */
using DataModule;
using midaVo.Method;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using midaVo.Pages.PagesClient.DataAnalysis.PregnancyTest;

namespace midaVo.Control.Client.DataAnalysis.PregnancyTest
{
    /// <summary>
    /// 妊娠检查查询
    /// </summary>
    public class C_pregnancyTest
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PagePregnancyTest p = ob as PagePregnancyTest;

            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;//查询结果
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 1; j < dt.Columns.Count; j++)
                {
                    // For example, "A,B" becomes "A,\r\nB", and column 0 is left as it is.
                    dt.Rows[i][j] = dt.Rows[i][j].ToString().Replace(",", ",\r\n");
                }
            }
            // The grid shows the edited rows through the table's default view.
            p.dgFind.ItemsSource = dt.DefaultView;
        }
    }
}
