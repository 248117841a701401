/*
 * Handles server replies for the semen frequency page: Select rewrites the returned table so
 * comma-separated values wrap inside grid cells and binds it to dgFind, while the other handlers
 * take the same arguments and do nothing.
 */
using System;
using System.Data;
using DataModule;
using System.Windows.Controls;
using midaVo.Method;
using NPOI.SS.UserModel;

namespace midaVo.Control.Client.BoarPigManager
{
    public class C_semenFrequency
    {
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        { }
        public void Select(object ob, ClassMsg cmRecv)
        {
            // An empty aryList means no table came back, so the reply's msgRlt text is shown and
            // the grid keeps its old contents.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                Pages.PagesClient.BoarPigManager.PageSemenFrequency mySelf = ob as Pages.PagesClient.BoarPigManager.PageSemenFrequency;

                DataTable tabRecord = cmRecv .aryList [0]as DataTable;
                for(int i=0;i< tabRecord.Rows.Count;i++)
                { 
                    // Column 0 is left unchanged. In every later column each comma gets a line
                    // break after it, so "3,5" shows as "3," above "5" inside the grid cell.
                    for(int j=1;j < tabRecord.Columns .Count ;j++)
                    {
                        tabRecord.Rows[i][j] = tabRecord.Rows[i][j].ToString().Replace(",", ",\r\n");
                    }
                }
                // The rewritten values are stored in tabRecord itself, so the view bound here
                // shows the wrapped text.
                mySelf.dgFind.ItemsSource = tabRecord.DefaultView;
            }
        }
        public void Insert(object ob, ClassMsg cmRecv)
        { }
        public void Edit(object ob, ClassMsg cmRecv)
        { }
        public void Delete(object ob, ClassMsg cmRecv)
        { }
    }
}
