/*
 * Shows one day's livestock counts from the first row of the server's reply, as a summary table
 * and three pie charts. Select writes each count into fixed (row, column) cells of the page
 * table's first row group. It then builds pies for the total, for sows and for commercial pigs
 * through CreateChartPie, each drawn into its own StackPanel. A Rendered handler on every chart
 * removes three children from the grid that holds the chart's legend.
 */
using System;
using System.Collections.Generic;
using midaVo.Pages.PagesClient.LiveStoreAnalysis;
using DataModule;
using System.Data;
using System.Windows;
using System.Windows.Documents;
using Visifire.Charts;
using System.Windows.Controls;
using midaVo.Method;

namespace midaVo.Control.Client.LiveStoreAnalysis
{
    public class C_daysLiveStock
    {
        public void Select(object ob, ClassMsg cmRecv)
        {
            PageDaysLiveStock page = ob as PageDaysLiveStock;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }

            // Only the first row is read; the reply is expected to hold one row of counts, and an
            // empty table makes Rows[0] throw.
            DataTable dt = cmRecv.aryList[0] as DataTable;
            DataRow dr = dt.Rows[0];

            // The cell positions (row, column) follow the page table's layout. Values go in the
            // odd columns, next to their labels.
            CtrlsOper co = new CtrlsOper();
            TableRowGroup rg1 = page.table.RowGroups[0];
            co.setTableCellText(rg1, 0, 1, dr["totalCount"].ToString());
            co.setTableCellText(rg1, 0, 3, dr["sowPigCount"].ToString());
            co.setTableCellText(rg1, 0, 5, dr["backupSowPigCount"].ToString());
            co.setTableCellText(rg1, 1, 1, dr["barrenCount"].ToString());
            co.setTableCellText(rg1, 2, 1, dr["gestationCount"].ToString());
            co.setTableCellText(rg1, 3, 1, dr["lactationCount"].ToString());
            co.setTableCellText(rg1, 4, 1, dr["boarPigCount"].ToString());
            co.setTableCellText(rg1, 4, 3, dr["backupBoarPigCount"].ToString());
            co.setTableCellText(rg1, 5, 1, dr["fineBoarPigCount"].ToString());
            co.setTableCellText(rg1, 6, 1, dr["goodsPigCount"].ToString());
            co.setTableCellText(rg1, 6, 3, dr["pigletCount"].ToString());
            co.setTableCellText(rg1, 7, 1, dr["nurseryPigCount"].ToString());
            co.setTableCellText(rg1, 8, 1, dr["fatteningPigCount"].ToString());

            // Slices: sows, boars and commercial pigs. The title shows totalCount, and lstValueX
            // and lstValueY pair up by index.
            List<string> lstValueX = new List<string>();
            List<string> lstValueY = new List<string>();
            lstValueX.Add("母猪");
            lstValueX.Add("公猪");
            lstValueX.Add("商品猪");
            lstValueY.Add(dr["sowPigCount"].ToString());
            lstValueY.Add(dr["boarPigCount"].ToString());
            lstValueY.Add(dr["goodsPigCount"].ToString());
            CreateChartPie("总存栏(" + dr["totalCount"].ToString() + ")", lstValueX, lstValueY, page.spGraphTotal); 

            // The sow pie splits sowPigCount into backup, empty, pregnant and nursing sows.
            List<string> lstValueX2 = new List<string>();
            List<string> lstValueY2 = new List<string>();
            lstValueX2.Add("后备母猪");
            lstValueX2.Add("空怀母猪");
            lstValueX2.Add("妊娠母猪");
            lstValueX2.Add("哺乳母猪");
            lstValueY2.Add(dr["backupSowPigCount"].ToString());
            lstValueY2.Add(dr["barrenCount"].ToString());
            lstValueY2.Add(dr["gestationCount"].ToString());
            lstValueY2.Add(dr["lactationCount"].ToString());
            CreateChartPie("母猪(" + dr["sowPigCount"].ToString() + ")", lstValueX2, lstValueY2, page.spGraphSowPig);

            // The commercial pig pie splits goodsPigCount into suckling piglets, nursery pigs and
            // finishing pigs.
            List<string> lstValueX3 = new List<string>();
            List<string> lstValueY3 = new List<string>();
            lstValueX3.Add("哺乳仔猪");
            lstValueX3.Add("保育猪");
            lstValueX3.Add("育肥猪");
            lstValueY3.Add(dr["pigletCount"].ToString());
            lstValueY3.Add(dr["nurseryPigCount"].ToString());
            lstValueY3.Add(dr["fatteningPigCount"].ToString());
            CreateChartPie("商品猪(" + dr["goodsPigCount"].ToString() + ")", lstValueX3, lstValueY3, page.spGraphGoodPig); 

        }

       
        /// <summary>
        /// Children are removed from the highest index down, so each removal leaves the lower
        /// indices unchanged. Any exception, such as a grid with fewer children, is swallowed and
        /// the chart stays as it is.
        /// </summary>
        private void chart_Rendered(object sender, EventArgs e)
        {
            try
            {
                Chart chart = sender as Chart;
                Legend l = chart.Legends[0];
                Grid g = (l as FrameworkElement).Parent as Grid;
                g.Children.RemoveAt(11);
                g.Children.RemoveAt(10);
                g.Children.RemoveAt(9);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a 3D pie with one data point per label, then replaces whatever the StackPanel
        /// held with a new Grid holding the chart. The size is copied from the panel's ActualWidth
        /// and ActualHeight, which are 0 if the panel has not yet been laid out.
        /// </summary>
        public void CreateChartPie(string name,List<string> valuex,List<string> valuey, StackPanel sp)
        {
            Chart chart = new Chart();
            chart.Rendered += new EventHandler(chart_Rendered);
            chart.Width = sp.ActualWidth ;
            chart.Height = sp.ActualHeight;
            chart.ToolBarEnabled = false;
            chart.ScrollingEnabled = false;
            chart.View3D = true;
            Title title = new Title();
            title.Text = name;
            title.Padding = new Thickness(0, 10, 5, 0);
            chart.Titles.Add(title);
            DataSeries dataseries = new DataSeries();
            dataseries.RenderAs = global::Visifire.Charts.RenderAs.Pie;
            for (int i = 0; i < valuex.Count; i++)
            {
                DataPoint datapoint = new DataPoint();
                datapoint.AxisXLabel = valuex[i];
                datapoint.LegendText = "##" + valuex[i];
                // Counts arrive as strings and are parsed with Double.Parse, so an empty or
                // non-numeric count throws here. valuey must have at least as many items as
                // valuex.
                datapoint.YValue = Double.Parse(valuey[i]);
                datapoint.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(dataPoint_MouseLeftButtonDown);
                dataseries.DataPoints.Add(datapoint);
            }
            chart.Series.Add(dataseries);
            Grid g1 = new Grid();
            g1.Children.Add(chart);
            sp.Children.Clear();
            sp.Children.Add(g1);
        }
        void dataPoint_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void chart_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
    }
}
