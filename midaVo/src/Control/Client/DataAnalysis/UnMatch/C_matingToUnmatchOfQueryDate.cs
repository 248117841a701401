/*
 * Shows a query reply on a PageMatingToUnmatchOfQueryDate page. An empty reply list ends in a
 * notice with the reply's own message or a default no-data text. Otherwise CreateTable fills the
 * page's table from the DataTable under "dt" in the first entry, and the scroll viewer then shows
 * that table.
 */
using System;
using System.Collections.Generic;
using DataModule;
using midaVo.Pages.PagesClient.DataAnalysis.UnMatch;
using System.Windows.Controls;
using System.Windows;
using System.Data;
using midaVo.Control.Client.ParsingTable.Table;

namespace midaVo.Control.Client.DataAnalysis.UnMatch
{
    class C_matingToUnmatchOfQueryDate
    {
        Dictionary<string, object> dic;
        List<Dictionary<string, object>> aryList;
        string message = "";
        public void Select(PageMatingToUnmatchOfQueryDate pmtuoqd, ClassMsg cmRecv)
        {
            aryList = cmRecv.aryList;
            if (aryList.Count <= 0)
            {
                if (cmRecv.manualQueryMessage != "")
                    message = cmRecv.manualQueryMessage;
                else
                    message = "没有查询到数据！";
                new System.Windows.Controls.ProgressBar().Value = 0;
                NoticeUser.ShowCloseNotice(message, 3);
            }
            else
            {
                // Later entries in aryList, if any, are ignored.
                dic = aryList[0];
                DataTable dt = (DataTable)dic["dt"];
                CreateTable ct = new CreateTable();
                ct.CreateTableFromDataTable(pmtuoqd.table, dt);
                pmtuoqd.scroll.Content = pmtuoqd.table;
            }
        }
    }
}
