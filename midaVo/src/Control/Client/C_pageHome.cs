/*
 * Handles replies for the home page. Select sends log-paging replies to LogDataRequest. For pig
 * data, it caches the returned table under a yard name and navigates to the pig data page. The
 * cache is App.dicCurRoomNumberPigData, keyed by the name derived from the first row's roomNumber.
 * App.curRoomNumber records the same key. Failures show msgRlt through App.PageMessageBox.
 */
using DataModule;
using midaVo.Pages.PagesClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Data;
using midaVo.Pages.PagesClient.PigFarmSet;

namespace midaVo.Control.Client
{
    public class C_pageHome
    {
		/// <summary>
		/// 查询八类猪只数据
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void Select(object ob, ClassMsg cmRecv)
        {
			if(cmRecv.methodName == "LogDataRequest")
            {
				LogDataRequest(ob, cmRecv);
			}
			else if(cmRecv.aryList.Count == 0)
			{
				App.PageMessageBox(cmRecv.msgRlt, "");
			}
			else
			{
				PageHome pg = ob as PageHome;
				DataTable dt = cmRecv.aryList[0] as DataTable;
				
				// Only the first row's roomNumber decides the key for the whole table.
				string roomNumber = Method.Method.getYardNameFromRoomNumber(dt.Rows[0]["roomNumber"].ToString());
				
				App.curRoomNumber = roomNumber;
				IEnumerable<KeyValuePair<string, DataTable>> findResult = (from kvp in App.dicCurRoomNumberPigData
																		   where kvp.Key == roomNumber
																		   select kvp);
				// An entry that already exists for the key is overwritten; otherwise a new entry
				// is added.
				if (findResult.Count() == 0)
				{	
					App.dicCurRoomNumberPigData.Add(roomNumber, dt);
				}
				else
				{
					App.dicCurRoomNumberPigData[roomNumber] = dt;
                }
				// The yard name goes into the page URI query and is also passed as a separate
				// argument.
				App.mainWin.changePageSource("Pages/PagesClient/PagePigData.xaml?roomNumber=" + roomNumber, roomNumber, true, true, "");
			}
		}

		private void LogDataRequest(object ob, ClassMsg cmRecv)
        {
			PageHome pg = ob as PageHome;

			if (cmRecv.aryList.Count == 0)
			{
				App.PageMessageBox(cmRecv.msgRlt, "");
			}
			else
			{

				DataTable dtSource = cmRecv.aryList[0] as DataTable;

				// The navigation bar is shown only when the total count exceeds App.iRowsPerPage.
				// The page combo is refilled with 1 to iMaxPageCount, and it selects
				// iTargetPageIndex minus one because pages are numbered from 1.
				pg.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
				pg.iCurrent = cmRecv.iTargetPageIndex;
				if (cmRecv.iAllDataCount > App.iRowsPerPage)
				{
					pg.NavigationBar.Visibility = Visibility.Visible;
					pg.tbTotalPages.Text = "共 " + pg.iMaxPageCount.ToString() + "页";
					pg.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
					pg.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
				}
				else
				{
					pg.NavigationBar.Visibility = Visibility.Collapsed;
				}
				pg.cmbPageGoTo.Items.Clear();
				for (int i = 0; i < pg.iMaxPageCount; i++)
				{
					pg.cmbPageGoTo.Items.Add(i + 1);
				}
				pg.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
				pg.isSelectClick = true;

				for (int i = 0; i < dtSource.Rows.Count; i++)
				{

					// Every row's farmCode is overwritten with the farmName from the first row of
					// App.dt_PigFarm, so all rows show that one name.
					dtSource.Rows[i]["farmCode"] = App.dt_PigFarm.Rows[0]["farmName"].ToString();
				}
				pg.dgFind.ItemsSource = dtSource.DefaultView;
			}
		}

	}
}
