/*
 * Handles server replies for the department page. Each method takes the page and a received
 * message, and shows msgRlt through App.PageMessageBox when aryList is empty. CheckRepeat marks
 * name duplicates either on a single checked cell or, for a batch check, with a list of error
 * positions. Select binds a paged list and fills the navigation controls. Insert rebinds the list
 * and resets the entry panel. Edit and Delete patch the table behind dgFind in place, so they
 * expect dgFind to be bound already.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using DataModule;
using midaVo.Method;
using midaVo.Pages;
using midaVo.Pages.PagesClient.PigFarmSet;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.Versioning;
using static midaVo.Method.Method;

namespace midaVo.Control.Client.PigFarmSet
{
    public class C_t_department
    {



		/// <summary>
		/// 检查农场名称是否重复
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void CheckRepeat(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				App.PageMessageBox(cmRecv.msgRlt, "");
			}
			else
			{
				PageDepartment pg = ob as PageDepartment;
				// A single element is a count from a one-cell check. Two elements, with "batch" as
				// the second, carry a list of int arrays from a whole-grid check.
				if (cmRecv.aryList.Count == 1)
				{
					int iCount = Int32.Parse(cmRecv.aryList[0].ToString());

					// A count above zero means the name already exists. In None mode the cell
					// dgCurChkCell is flagged. In Edit mode btnUpdate.Tag becomes "err" and a
					// message is shown.
					if (iCount > 0)
					{
						if (pg.OperMode == DataOperMode.None)
						{
							pg.actionDicCellErr(pg.dgCurChkCell, true, true);
						}
						if (pg.OperMode == DataOperMode.Edit)
						{
							pg.btnUpdate.Tag = "err";
							App.PageMessageBox("名称有重复！", "");
						}
					}
					else
					{
						// With no duplicate, None mode clears the cell flag and Edit mode clears
						// the update button's Tag. Insert mode changes nothing here.
						if (pg.OperMode == DataOperMode.None)
						{
							pg.actionDicCellErr(pg.dgCurChkCell, false, true);
						}
						if (pg.OperMode == DataOperMode.Insert || pg.OperMode == DataOperMode.Edit)
						{
							if (pg.OperMode == DataOperMode.Edit)
							{
								pg.btnUpdate.Tag = null;
							}
						}
					}
				}
				else if (cmRecv.aryList.Count == 2 && cmRecv.aryList[1].ToString() == "batch")
				{
					// The batch error list is stored on the page and applied to the cells, and
					// then exeAllCheckSuccessOper is called with false.
					System.Collections.Generic.List<int[]> lstErr = cmRecv.aryList[0] as System.Collections.Generic.List<int[]>;
					pg.lstIntErr = lstErr;
					pg.batchSetCellErr(lstErr);
					pg.exeAllCheckSuccessOper( false);

				
				}
			}
		}

		/// <summary>
		/// 查询配置数据
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void Select(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				App.PageMessageBox(cmRecv.msgRlt, "");
			}
			else
			{
				PageDepartment pg = ob as PageDepartment;
				DataTable dt = cmRecv.aryList[0] as DataTable;


				// GetPageCount turns the total into a page count. The bar appears only when the
				// total exceeds App.iRowsPerPage, and SelectedIndex is iTargetPageIndex minus one
				// because pages are numbered from 1.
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

				for (int i = 0; i < dt.Rows.Count; i++)
				{
					// The mark value is shown as 启用 when it reads "True" and as 禁用 otherwise.
					dt.Rows[i]["mark"] = dt.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
				}
				pg.dgFind.ItemsSource = dt.DefaultView;

			}
		}

		/// <summary>
		/// 插入农场列表
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void Insert(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				App.PageMessageBox(cmRecv.msgRlt, "");
			}
			else
			{
				PageDepartment pg = ob as PageDepartment;
				// The returned table replaces the whole list. The page then goes back to browse
				// mode: the select panel is shown, the entry panel is hidden and the button text
				// is reset.
				pg.operMessageBox( false, "");
				DataTable dt = cmRecv.aryList[0] as DataTable;
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					dt.Rows[i]["mark"] = dt.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
				}
				pg.dgFind.ItemsSource = dt.DefaultView;
				pg.curDataGrid = "dgFind";


				pg.dpSelect.Visibility = Visibility.Visible;
				pg.dpNew.Visibility = Visibility.Collapsed;
				pg.btnNew.Content = "录入";
				
				pg.dgNew.CanUserAddRows = true;
				// The entry grid is unbound before its source rows are removed. The batch error
				// list and the cell error dictionary are then cleared, so stale marks do not carry
				// over.
				pg.dgNew.ItemsSource = null;
				removeTableAllRow(pg.dtSourceNew);
				pg.lstIntErr = null;
				pg.dicCellErr.Clear();



			}
		}

		/// <summary>
		/// 更新农场列表
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void Edit(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				App.PageMessageBox(cmRecv.msgRlt, "");
			}
			else
			{
				PageDepartment pg = ob as PageDepartment;
				DataTable dt = cmRecv.aryList[0] as DataTable;
				dt.Rows[0]["mark"] = dt.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";

				DataTable dtShow = (pg.dgFind.ItemsSource as DataView).Table;
				for (int i = 0; i < dtShow.Rows.Count; i++)
				{
					if (dtShow.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
					{
						// If the displayed table has a rowNum column, the reply gets one at
						// ordinal 0 holding the row's current number. This lines up the positional
						// ItemArray copy. Example: shown columns rowNum,id,name and reply columns
						// id,name become rowNum,id,name, with the old rowNum kept.
						if (dtShow.Columns.IndexOf("rowNum") != -1)
						{
							dt.Columns.Add("rowNum").SetOrdinal(0);
							dt.Rows[0]["rowNum"] = dtShow.Rows[i]["rowNum"].ToString();

						}
						// ItemArray assigns values by position, so both tables must list their
						// columns in the same order.
						dtShow.Rows[i].ItemArray = dt.Rows[0].ItemArray;
						break;
					}
				}
				pg.dgFind.ItemsSource = dtShow.DefaultView;

				// finishEdit runs whether or not a row with the returned id was found.
				pg.finishEdit();
			}
		}

		/// <summary>
		/// 删除农场列表
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void Delete(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				App.PageMessageBox(cmRecv.msgRlt, "");
			}
			else
			{
				PageDepartment pg = ob as PageDepartment;
				string id = cmRecv.aryList[0].ToString();
				DataTable dt = (pg.dgFind.ItemsSource as DataView).Table;
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					if (dt.Rows[i]["id"].ToString() == id)
					{

						// Only the first row with the returned id is removed, and the method
						// returns at once, so the loop never continues over the shifted rows.
						dt.Rows.RemoveAt(i);
						return;
					}
				}
			}
		}

	}
}
