/*
 * Handles two kinds of sow status reply. For getEarCodesFromSel it writes a heading built from the
 * room and status in aryList[1], followed by the ear code of every returned row, into txtEarCode.
 * For any other method it shows the DataTable in the grid. An empty aryList only shows the reply
 * message.
 */
using System.Collections.Generic;
using System.Data;
using DataModule;
using System.Windows.Controls;
using System.Windows;
using midaVo.Pages.PagesClient.ReportCenter;

namespace midaVo.Control.Client.ReportCenter
{
    public class C_SowPigStatus
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageSowPigStatus page = ob as PageSowPigStatus;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
                return;
            }

            DataTable dt = cmRecv.aryList[0] as DataTable;
            if (cmRecv.methodName == "getEarCodesFromSel")
            {
                System.Collections.Generic.Dictionary<string, string> dic = cmRecv.aryList[1] as System.Collections.Generic.Dictionary<string, string>;
                string sub = "栋舍：" + dic["roomName"] + "," + dic["pigStatus"] + ":\r\n";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Ear codes are separated by tabs, and the last code is also followed by a
                    // tab.
                    sub = sub + dt.Rows[i]["earCode"].ToString() + "\t";
                }
                page.txtEarCode.Text = sub;
            }
            else
            {
                page.dgFind.ItemsSource = dt.DefaultView;
            }
        }
    }
}
