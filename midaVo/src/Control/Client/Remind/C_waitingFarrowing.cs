/*
 * Shows the farrowing-due reminder list from a Select reply. An empty aryList shows msgRlt.
 * Otherwise the row count is written, and paging controls are rebuilt only when the reply is not
 * an export. Room numbers become yard names and the view is sorted by days descending. The result
 * is then bound to dgFind or queued for export through App.mothedNPOIExportDataGrid.
 */
using DataModule;
using midaVo.Pages.PagesClient.Remind;
using System.Data;
using static midaVo.Method.Method;
using System.Windows;

namespace midaVo.Control.Client.Remind
{
	/// <summary>
	/// 待产提醒
	/// </summary>
	public class C_waitingFarrowing
	{
		public void Select(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				App.PageMessageBox(cmRecv.msgRlt, "");
			}
			else
			{
				PageWaitingFarrowing pg = ob as PageWaitingFarrowing;
				DataTable dtSource = cmRecv.aryList[0] as DataTable;
				// This reflects the rows in this reply only, not cmRecv.iAllDataCount.
				pg.txtCount.Text = "当前数据量：" + dtSource.Rows.Count.ToString();
				if (!cmRecv.isExport)
				{


					// The bar appears only when the total exceeds App.iRowsPerPage. The combo
					// index is the one-based page number minus one.
					pg.iMaxPageCount = GetPageCount(cmRecv.iAllDataCount);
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
				}

				for (int i = 0; i < dtSource.Rows.Count; i++)
				{
					dtSource.Rows[i]["roomNumber"] = Method.Method.getYardNameFromRoomNumber(dtSource.Rows[i]["roomNumber"].ToString());
				}
				// Setting Sort on DefaultView orders the bound grid by days, largest first. The
				// export call receives the table rather than the view.
				dtSource.DefaultView.Sort = "days desc";
				if (!cmRecv.isExport)
				{
					pg.dgFind.ItemsSource = dtSource.DefaultView;
				}
				else
				{
					App.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dtSource, pg.dgFind, "待产提醒", null, null);
				}

			}
		}

	}
}
