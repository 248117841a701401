/*
 * Handles server replies for the page that assigns users to pig farms. Each public method takes
 * the page object and a received message. An empty aryList counts as failure and shows msgRlt in a
 * message box. Otherwise the page is cast and the reply is written into its tables or grid. Select
 * loads the user, farm, role and assignment data. Edit and Delete patch the table behind
 * dgUserPigFarm in place, so they expect that grid to be bound already. Insert merges into it when
 * it is bound and binds the reply directly when it is not.
 */
using DataModule;
using midaVo.Pages;
using System;
using System.Data;
using System.Windows;


namespace midaVo.Control
{
    public class C_sys_user_pigFarm
    {

		/// <summary>
		/// 检查账户是否重复
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void CheckRepeat(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				MessageBox.Show(cmRecv.msgRlt);
			}
			else
			{
				PageUserPigFarm pg = ob as PageUserPigFarm;
				// The duplicate result only matters while the edit dialog is open and visible. A
				// reply that arrives after the dialog has closed is dropped.
				if (pg.dlgUserPigFarm != null && pg.dlgUserPigFarm.IsVisible)
				{
					// A count of zero calls continueSetData(false). Any other count, such as 2,
					// calls it with true.
					if (Convert.ToInt32(cmRecv.aryList[0]) == 0)
					{
						pg.dlgUserPigFarm.continueSetData(false);
					}
					else
					{
						pg.dlgUserPigFarm.continueSetData(true);
					}
				}
			}
		}
		/// <summary>
		/// 查询配置用户数据
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void Select(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				MessageBox.Show(cmRecv.msgRlt);
			}
			else
			{
				PageUserPigFarm pg = ob as PageUserPigFarm;
				DataTable dt = null;
				DataSet ds = null;
				// A DataSet reply carries the user and farm lists together. A DataTable reply is
				// routed by targetRecvedDoAction.
				if (cmRecv.aryList[0].GetType().Name == "DataSet")
				{
					ds = cmRecv.aryList[0] as DataSet;
					for (int i = 0; i < ds.Tables.Count; i++)
					{
						// Every table in the set gets a new mark column set to false on every row.
						// Table 0 then becomes dtUser and table 1 becomes dtPigFarm.
						ds.Tables[i].Columns.Add("mark");
						for (int j = 0; j < ds.Tables[i].Rows.Count; j++)
						{
							ds.Tables[i].Rows[j]["mark"] = false;
						}
					}
					pg.dtUser = ds.Tables[0];
					pg.dtPigFarm = ds.Tables[1];
				}
				else
				{
					dt = cmRecv.aryList[0] as DataTable;
					if (dt != null )
					{
						if (cmRecv.targetRecvedDoAction == "get_user_pigFarm")
						{
							pg.dtUserPigFarm = dt;
							// setUser is called after dtUserPigFarm is stored, so it works on the
							// fresh assignment table.
							pg.setUser();
						}
						else if(cmRecv.targetRecvedDoAction=="get_role")
                        {
							pg.dtRole = dt;
							// Receiving the role table enables the page.
							pg.IsEnabled = true;
						}
						else
                        {
							// Any other action is the listing reply. Each mark value is relabelled
							// 启用 when it reads "True" and 禁用 otherwise, and the table is sorted by
							// account descending before binding.
							for(int i=0;i< dt.Rows.Count;i++)
                            {
								dt.Rows[i]["mark"] = dt.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
							}
							dt = Method.Method.sortDataTable(dt, "account desc");
							pg.dgUserPigFarm.ItemsSource = dt.DefaultView;
						}
						
					}
				}
			}
		}
		/// <summary>
		/// 插入配置用户数据
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void Insert(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				MessageBox.Show(cmRecv.msgRlt);
			}
			else
			{
				PageUserPigFarm pg = ob as PageUserPigFarm;
				DataTable dtSource = cmRecv.aryList[0] as DataTable;
				// New rows get the same 启用/禁用 label as the listing, so imported rows match the
				// text already in the grid's mark column.
				for (int i = 0; i < dtSource.Rows.Count; i++)
				{
					dtSource.Rows[i]["mark"] = dtSource.Rows[i]["mark"].ToString() == "True" ? "启用" : "禁用";
				}
				DataTable dtTarget = null;
				// When the grid already shows data, the new rows are imported into its table.
				// Otherwise the reply table itself becomes the source.
				if (pg.dgUserPigFarm.ItemsSource != null)
				{
					dtTarget = (pg.dgUserPigFarm.ItemsSource as DataView).Table;
					for (int i = 0; i < dtSource.Rows.Count; i++)
					{
						dtTarget.ImportRow(dtSource.Rows[i]);
					}
				}
				else
				{
					dtTarget = dtSource;
				}
				// The rows are reordered by createTime descending: they are selected in sorted
				// order and imported into an empty clone, because Select does not reorder the
				// table itself. Example: existing rows at 09:00 and 10:00 plus a new one at 11:00
				// end up as 11:00, 10:00, 09:00.
				DataRow[] drs = dtTarget.Select("", "createTime desc");
				dtTarget = dtTarget.Clone();
				for (int i = 0; i < drs.Length; i++)
				{
					dtTarget.ImportRow(drs[i]);
				}
				pg.dgUserPigFarm.ItemsSource = dtTarget.DefaultView;
			}
		}
		/// <summary>
		/// 更新配置用户
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void Edit(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				MessageBox.Show(cmRecv.msgRlt);
			}
			else
			{
				PageUserPigFarm pg = ob as PageUserPigFarm;
				DataTable dt = cmRecv.aryList[0] as DataTable;
				// Only the first returned row is used, and it is matched to the displayed row by
				// id.
				dt.Rows[0]["mark"] = dt.Rows[0]["mark"].ToString() == "True" ? "启用" : "禁用";
				
				DataTable dtShow = (pg.dgUserPigFarm.ItemsSource as DataView).Table;
				for (int i = 0; i < dtShow.Rows.Count; i++)
				{
					if (dtShow.Rows[i]["id"].ToString() == dt.Rows[0]["id"].ToString())
					{
						for (int j = 0; j < dt.Columns.Count; j++)
						{
							string columnName = dt.Columns[j].ColumnName;
							// Every column of the reply is copied by name as a string, so the
							// displayed table must contain each column the reply carries.
							dtShow.Rows[i][columnName] = dt.Rows[0][columnName].ToString();
						}
						pg.dgUserPigFarm.ItemsSource = dtShow.DefaultView;
						// The loop stops at the first matching id. If no row matches, the grid is
						// left as it was.
						return;
					}
				}
			}
		}
		/// <summary>
		/// 删除配置用户数据
		/// </summary>
		/// <param name="ob"></param>
		/// <param name="cmRecv"></param>
		public void Delete(object ob, ClassMsg cmRecv)
		{
			if (cmRecv.aryList.Count == 0)
			{
				MessageBox.Show(cmRecv.msgRlt);
			}
			else
			{
				PageUserPigFarm pg = ob as PageUserPigFarm;
				string id = cmRecv.aryList[0].ToString();
				DataTable dt = (pg.dgUserPigFarm.ItemsSource as DataView).Table;
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					if (dt.Rows[i]["id"].ToString() == id)
					{
						// Deleting here only changes status; the row stays in the grid. aryList[1]
						// of "False" gives 禁用 and anything else gives 启用, while aryList[2] and
						// aryList[3] fill updateBy and updateTime.
						dt.Rows[i]["mark"] = cmRecv.aryList[1].ToString()=="False" ? "禁用" : "启用";
						dt.Rows[i]["updateBy"] = cmRecv.aryList[2].ToString();
						dt.Rows[i]["updateTime"] = cmRecv.aryList[3].ToString();
						break;
					}
				}
				pg.dgUserPigFarm.ItemsSource = dt.DefaultView;
			}
		}
	}
}
