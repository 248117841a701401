/*
 * Shows a production briefing report for one farm in a grid, with a period type chosen from a
 * combo box. Loading the page or pressing Find builds a select request holding the farm code,
 * query date and type, serializes it and sends it through the shared App.tcpClient. A message
 * delivered to ReivceSelect is queued onto the UI thread and handed, with this page, to a new
 * client controller. The insert, edit, delete and check-repeat entry points accept a message and
 * do nothing. The grid gets 1-based row headers, a hover highlight and export of its bound table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using midaVo.Method;
namespace midaVo.Pages.PagesClient.ReportCenter
{
	public partial class PageProductBriefingByType : Page, InterNetMessage
	{
		/// <summary>
		/// Row currently highlighted by dgFind_MouseMove; scb holds the background that row had
		/// before it was highlighted, so the pair lets the row be put back.
		/// </summary>
		DataGridRow dgrPre = null;
		SolidColorBrush scb = null;
		public delegate void HandlerSelect(ClassMsg cmRecv);
		/// <summary>
		/// Each delegate field is bound in the constructor, which lets ReivceSelect hand Select to
		/// Dispatcher.BeginInvoke.
		/// </summary>
		public HandlerSelect mothedSelect;
		public delegate void HandlerInsert(ClassMsg cmRecv);
		public HandlerInsert mothedInsert;
		public delegate void HandlerEdit(ClassMsg cmRecv);
		public HandlerEdit mothedEdit;
		public delegate void HandlerDelete(ClassMsg cmRecv);
		public HandlerDelete mothedDelete;
		public delegate void HandlerCheckRepeat(ClassMsg cmRecv);
		public HandlerCheckRepeat mothedCheckRepeat;
		public PageProductBriefingByType()
		{
			this.InitializeComponent();
			this.mothedSelect = new HandlerSelect(this.Select);
			this.mothedInsert = new HandlerInsert(this.Insert);
			this.mothedEdit = new HandlerEdit(this.Edit);
			this.mothedDelete = new HandlerDelete(this.Delete);
			this.mothedCheckRepeat = new HandlerCheckRepeat(this.CheckRepeat);
		}

		#region InterNetMessage 成员
		public void ReivceSelect(ClassMsg cmRecv)
		{
			// BeginInvoke queues Select on this page's dispatcher and returns at once, so the
			// caller does not wait and Select runs on the thread that owns the controls.
			this.Dispatcher.BeginInvoke(this.mothedSelect, cmRecv);
		}
		public void ReivceInsert(ClassMsg cmRecv)
		{
		}
		public void ReivceEdit(ClassMsg cmRecv)
		{
		}
		public void ReivceDelete(ClassMsg cmRecv)
		{
		}
		public void ReivceCheckRepeat(ClassMsg cmRecv)
		{
		}
		public void Select(ClassMsg cmRecv)
		{
			// A fresh controller is created for each message and given both the page and the
			// message.
			Control.Client.ReportCenter.C_ProductBriefingByType ctr = new Control.Client.ReportCenter.C_ProductBriefingByType();
			ctr.Select(this, cmRecv);
		}
		public void Insert(ClassMsg cmRecv)
		{
		}
		public void Edit(ClassMsg cmRecv)
		{
		}
		public void Delete(ClassMsg cmRecv)
		{
		}
		public void CheckRepeat(ClassMsg cmRecv)
		{
		}
		#endregion

		#region 控件方法
		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			// When App.addSourceToDic returns false, no combo items are set and no initial query
			// is sent; only the window maximize below still runs.
			if (App.addSourceToDic(this, false))
			{
				if (App.contextMenuPower(this))
				{ }

				Dictionary<string, string> dicType = new Dictionary<string, string>();
				// Keys 0 to 4 are the codes sent as "type"; the combo shows each label and yields
				// its key as SelectedValue.
				dicType.Add("0", "年度"); dicType.Add("1", "季度"); dicType.Add("2", "月度"); dicType.Add("3", "周"); dicType.Add("4", "日");
				cmbType.ItemsSource = dicType;
				cmbType.DisplayMemberPath = "Value"; ;
				cmbType.SelectedValuePath = "Key";
				// Index 3 is the fourth entry as added, key "3", so the query sent on load carries
				// type "3".
				cmbType.SelectedIndex = 3;

				FindData(DateTime.Now.ToString("yyyy-MM-dd"));
			}

			CtrlsOper.MaxWindowClient(this);
		}
		private void btnFind_Click(object sender, RoutedEventArgs e)
		{
			// A chosen date is passed as the picker's text, unchanged; only when the picker is
			// empty is today's date formatted as yyyy-MM-dd.
			if (dpQueryDate.Text != "")
			{
				FindData(dpQueryDate.Text);
			}
			else
			{
				FindData(DateTime.Now.ToString("yyyy-MM-dd"));
			}
		}
		private void FindData(string date)
		{
			ClassMsg cm = new ClassMsg();
			cm.cmd = msgCommand.SelectData;
			cm.mtype = msgType.SendRequest;
			cm.msgRltDisplay = false;
			cm.displayDisabled = true;

			cm.isManualQuery = true;
			cm.source = this.GetType().Name;
			cm.target = "jnDataServer.Control.Client.ReportCenter.C_ProductBriefingByType";

			Dictionary<string, string> dic = new Dictionary<string, string>();
			// Only the first row of App.dt_PigFarm is read; if that table has no rows this throws
			// before anything is sent.
			dic.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
			dic.Add("queryDate", date);
			dic.Add("type", cmbType.SelectedValue != null ? cmbType.SelectedValue.ToString() : "0");
			cm.aryList.Add(dic);

			// Serialization sits outside the try, so only a failure of the send itself is caught
			// and shown in a message box.
			byte[] bt = DataModule.Method.Method.GetBinaryFormatData(cm);
			try
			{
				App.tcpClient.Send(bt, true);
			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message);
			}
		}
		
		//禁止文本框触发TextInput事件，此控制主要是防止当文本框为数字类型时，按下“·”触发两次TextInput事件
		private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
		{
			DataGridCell cell = sender as DataGridCell;
			// The text box stays read-only after focus leaves; nothing here sets it back.
			if (cell.Content is TextBox)
			{
				(cell.Content as TextBox).IsReadOnly = true;
			}
		}
		private void dgFind_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			// Row indexes start at 0, so the row at index 0 gets header 1; the header is set again
			// each time a row is loaded.
			e.Row.Header = e.Row.GetIndex() + 1;
		}
		private void dgFind_MouseMove(object sender, MouseEventArgs e)
		{
			Point p = e.GetPosition(dgFind);
			DataGridRow dr = TreeHelper.FindPointProperty<DataGridRow>(dgFind, p);
			DataGridRow dr1 = dr;
			// The previous row is restored before the new one is read, so when the pointer stays
			// on the same row scb captures its original brush rather than the highlight.
			if (dgrPre != null)
			{
				dgrPre.Background = scb;
			}
			// When the pointer is over no row, only the restore above happens and dgrPre keeps
			// pointing at the old row.
			if (dr != null)
			{
				// A background that is not a SolidColorBrush is stored as null and is later
				// restored as null.
				scb = dr1.Background as SolidColorBrush;
				dr1.Background = new SolidColorBrush(App.MouseRowBackColor);
				dgrPre = dr1;
			}
		}

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The export is queued on the application dispatcher with the grid's DataTable, the
            // grid and the report title; the cast expects ItemsSource to be a DataView.
            if (dgFind.ItemsSource != null)
                Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, ((dgFind.ItemsSource) as DataView).Table, dgFind, "生产简表", null, null);
            else
                MessageBox.Show("未找到任何数据源，请确定是否已查询！");
        }
        #endregion
    }
}
