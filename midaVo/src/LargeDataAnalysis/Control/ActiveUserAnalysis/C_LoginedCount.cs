/*
 * Fills PageLoginedCount with per-farm login counts. Select copies the first returned table into a
 * clone whose farmCode column is an int, keeping only farms whose 总次数 total is not "0". It binds
 * that copy to the grid and charts the same farms by name and total. CreateChartColumn builds one
 * 3D column series in the page's graph panel, and chart_Rendered removes three elements from the
 * legend's parent grid after drawing. Select sets the page field that CreateChartColumn reads, so
 * it has to run first.
 */
using DataModule;
using midaVo.LargeDataAnalysis.Pages.ActiveUserAnalysis;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using Visifire.Charts;
using System.Data;
using System.Windows.Input;
using System.Windows;


namespace midaVo.LargeDataAnalysis.Control.ActiveUserAnalysis
{
    /// <summary>
    /// Function: 用户活跃度分析：数据登录数量
    /// </summary>
    public class C_LoginedCount
    {

        /// <summary>
        /// The page most recently passed to Select.
        /// </summary>
        private PageLoginedCount source;
        public void Select(object ob, ClassMsg cmRecv)
        {
            // 查询结果为空
            if (cmRecv.aryList.Count == 0)
            {
                // When no result table came back, the returned message is shown and nothing else
                // changes.
                App.PageMessageBox(cmRecv.msgRlt, Data.D_Message.mbLDA);
                return;
            }
            List<string> valuex = new List<string>();
            List<string> valuey = new List<string>();
            source = ob as PageLoginedCount;
            DataTable tableData = cmRecv.aryList[0] as DataTable;
            // 转换类型
            DataTable tableChange = tableData.Clone();
            // The clone has no rows yet, so the column type can still change; int makes the grid
            // sort farm codes numerically.
            tableChange.Columns["farmCode"].DataType = typeof(int);
            source.spGraph.Children.Clear();
            for (int i = 0; i < tableData.Rows.Count; i++)
            {
                // Rows whose total is the text "0" are left out of both the grid and the chart, so
                // grid rows and chart columns match one to one.
                if (tableData.Rows[i]["总次数"].ToString() == "0")
                {
                    continue;
                }
                tableChange.ImportRow(tableData.Rows[i]);
                valuex.Add(tableData.Rows[i]["farmName"].ToString());
                valuey.Add(tableData.Rows[i]["总次数"].ToString());
            }
            source.dgFind.ItemsSource = tableChange.DefaultView;
            CreateChartColumn("猪场用户登录次数", valuex, valuey);
        }



        private void chart_Rendered(object sender, EventArgs e)
        {
            try
            {
                Chart temp = sender as Chart;
                Legend legend = temp.Legends[0];
                Grid pp = (legend as FrameworkElement).Parent as Grid;
                // Indexes are removed from 11 down to 9 so that earlier removals don't shift later
                // ones; any failure is ignored.
                pp.Children.RemoveAt(11);
                pp.Children.RemoveAt(10);
                pp.Children.RemoveAt(9);
            }
            catch (Exception)
            {
            }
        }
        public void CreateChartColumn(string name, List<string> valuex, List<string> valuey)//柱状图
        {
            Chart str = new Chart();
            str.Rendered += chart_Rendered;//图例显示样式

            // The chart takes the graph panel's current laid-out size.
            str.Width = source.spGraph.ActualWidth;
            str.Height = source.spGraph.ActualHeight;
            str.ToolBarEnabled = false;
            str.ScrollingEnabled = false;
            str.View3D = true;
            Title title = new Title();
            title.Text = name;//显示在图外名称
            title.Padding = new Thickness(0, 10, 5, 0);
            str.Titles.Add(title);
            Axis axisy = new Axis();
            axisy.AxisMinimum = 0;
            str.AxesY.Add(axisy);

            DataSeries dataseries = new DataSeries();
            dataseries.RenderAs = RenderAs.StackedColumn;
            dataseries.LabelEnabled = true;//显示label值

            for (int i = 0; i < valuex.Count; i++)
            {
                DataPoint dp = new DataPoint();
                dp.AxisXLabel = valuex[i];
                // Each total is parsed as a double for the Y value, and the X label is the farm
                // name at the same index.
                dp.YValue = Double.Parse(valuey[i]);
                dp.MouseLeftButtonDown += dataPoint_MouseLeftButtonDown;
                dataseries.DataPoints.Add(dp);
            }
            str.Series.Add(dataseries);
            Grid pp = new Grid();
            pp.Children.Add(str);
            source.spGraph.Children.Add(pp);
        }

        private void dataPoint_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void chart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

    }
}
