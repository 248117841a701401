/*
 * Turns a reply listing sow counts per parity into a percentage grid and a 3D column chart on
 * PageParityDistribution. Select stores the page in source, adds a Percent column, folds every
 * parity above 8 into one extra bar, and then calls CreateChartColumn. The chart builders read
 * source.spGraph, so Select must run first. Each chart hooks chart_Rendered, which removes three
 * fixed children from the legend's parent grid after every render.
 */
using DataModule;
using midaVo.Method;
using midaVo.Pages.PagesClient.DataAnalysis.Parity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Visifire.Charts;

namespace midaVo.Control.Client.DataAnalysis.Parity
{
    public class C_parityDistribution
    {
        /// <summary>
        /// Set by Select on each non-empty reply and read by both chart builders for the target
        /// panel and its size; null until then.
        /// </summary>
        private PageParityDistribution source;

        public void Select(object ob, ClassMsg cmRecv)
        {
            // If the list holds no table, only the reply's msgRlt text is shown and the page is
            // left as it was.
            if (cmRecv.aryList.Count >= 1)
            {
                source = ob as PageParityDistribution;
                DataTable dt = cmRecv.aryList[0] as DataTable;

                List<string> valuex = new List<string>();
                List<string> valuey = new List<string>();

                int sum = 0;
                int sumlast = 0;
                bool lastTag = false;
                dt.Columns.Add("Percent");

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The parity text carries a suffix character that is stripped before parsing,
                    // so '3胎' gives 3; any other non-numeric text makes int.Parse throw.
                    var parityNo = int.Parse(dt.Rows[i]["parity"].ToString().Replace("胎", ""));

                    // Parities 1 to 8 keep their own bar and label, and higher ones only add to
                    // sumlast. For example, rows 2胎=20, 9胎=5 and 10胎=7 give bars 2胎=20 and
                    // catch-all=12.
                    if (parityNo > 8)
                    {
                        lastTag = true;
                        sumlast += int.Parse(dt.Rows[i]["pigCount"].ToString());
                    }
                    else
                    {
                        valuex.Add(dt.Rows[i]["parity"].ToString());
                        valuey.Add(dt.Rows[i]["pigCount"].ToString());
                    }

                    // Every row, including the folded ones, adds to the total, so each Percent is
                    // taken against the full count (20 of 32 in the example). The second loop
                    // exists because this total is only known here.
                    sum += int.Parse(dt.Rows[i]["pigCount"].ToString());
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["Percent"] = Method.Method.calcPercent(int.Parse(dt.Rows[i]["pigCount"].ToString()), sum);
                }

                // The catch-all bar is appended after the individual parities, and only when at
                // least one row was above 8.
                if (lastTag)
                {
                    valuex.Add("其它胎次(8胎以上)");
                    valuey.Add(sumlast.ToString());
                }

                CreateChartColumn("母猪胎次分布", valuex, valuey);
                
                source.dgFind.ItemsSource = dt.DefaultView;
            }
            else
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
        }

        /// <summary>
        /// Removes the children at indices 11, 10 and 9 of the grid holding the first legend,
        /// highest first so each removal leaves the next index unchanged. Any failure, such as a
        /// grid with fewer children, is swallowed.
        /// </summary>
        void chart_Rendered(object sender, EventArgs e)
        {
            try
            {
                var chart = sender as Chart;
                var lg = chart.Legends[0];
                var grid = lg.Parent as Grid;
                grid.Children.RemoveAt(11);
                grid.Children.RemoveAt(10);
                grid.Children.RemoveAt(9);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a 3D pie with one slice per label, sized from spGraph's current ActualWidth and
        /// ActualHeight, and appends it inside a new Grid. Every valuey entry must parse as a
        /// double.
        /// </summary>
        public void CreateChartPie(string name, List<string> valuex, List<string> valuey)
        {
            Chart chart = new Chart();
            chart.Rendered += new EventHandler(chart_Rendered);
            chart.Width = source.spGraph.ActualWidth;
            chart.Height = source.spGraph.ActualHeight;
            chart.ToolBarEnabled = false;
            chart.ScrollingEnabled = false;
            chart.View3D = true;

            Title titlen = new Title();
            titlen.Text = name;
            titlen.Padding = new Thickness(0, 10, 5, 0);
            chart.Titles.Add(titlen);

            DataSeries dataSeries = new DataSeries();
            dataSeries.RenderAs = RenderAs.Pie;

            for (int i = 0; i < valuex.Count; i++)
            {
                DataPoint dataPoint = new DataPoint();
                dataPoint.AxisXLabel = valuex[i];
                dataPoint.LegendText = "##" + valuex[i];
                dataPoint.YValue = double.Parse(valuey[i]);
                dataPoint.MouseLeftButtonDown += new MouseButtonEventHandler(dataPoint_MouseLeftButtonDown);
                dataSeries.DataPoints.Add(dataPoint);
            }

            chart.Series.Add(dataSeries);
            Grid gd = new Grid();
            gd.Children.Add(chart);
            source.spGraph.Children.Add(gd);
        }

        /// <summary>
        /// Built like CreateChartPie but as stacked columns, with a Y axis that starts at 0 and
        /// adds a unit suffix to its labels. Each call appends another chart to spGraph.
        /// </summary>
        public void CreateChartColumn(string name, List<string> valuex, List<string> valuey)
        {
            Chart chart = new Chart();
            chart.Rendered += new EventHandler(chart_Rendered);
            chart.Width = source.spGraph.ActualWidth;
            chart.Height = source.spGraph.ActualHeight;
            chart.ToolBarEnabled = false;
            chart.ScrollingEnabled = false;
            chart.View3D = true;

            Title titlen = new Title();
            titlen.Text = name;
            titlen.Padding = new Thickness(0, 10, 5, 0);
            chart.Titles.Add(titlen);

            Axis axisy = new Axis();
            axisy.AxisMinimum = 0;
            axisy.Suffix = "头";
            chart.AxesY.Add(axisy);

            DataSeries dataSeries = new DataSeries();
            dataSeries.RenderAs = RenderAs.StackedColumn;

            for (int i = 0; i < valuex.Count; i++)
            {
                DataPoint dataPoint = new DataPoint();
                dataPoint.AxisXLabel = valuex[i];
                dataPoint.YValue = double.Parse(valuey[i]);
                dataPoint.MouseLeftButtonDown += new MouseButtonEventHandler(dataPoint_MouseLeftButtonDown);
                dataSeries.DataPoints.Add(dataPoint);
            }

            chart.Series.Add(dataSeries);
            Grid gd = new Grid();
            gd.Children.Add(chart);
            source.spGraph.Children.Add(gd);
        }

        private void dataPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void chart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
