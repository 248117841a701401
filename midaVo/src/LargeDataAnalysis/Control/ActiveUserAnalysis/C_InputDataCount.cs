/*
 * Turns a query result into per-farm data-entry counts for PageInputDataCount. Select adds one
 * summed column per parent category to the first returned table and sorts it by the category
 * chosen on the page. It then binds all rows to the grid and passes the non-zero values to
 * CreateChartColumn, which draws them as one 3D column series inside the page's graph panel. After
 * drawing, chart_Rendered removes three elements from the legend's parent grid. Select must run
 * before CreateChartColumn, because the chart reads the page from the source field that Select
 * sets.
 */
using DataModule;
using midaVo.LargeDataAnalysis;
using midaVo.LargeDataAnalysis.Pages.ActiveUserAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using System.Windows;
using System.Windows.Input;

using System.Data;

using Visifire.Charts;
using midaVo.Method;


namespace midaVo.LargeDataAnalysis.Control.ActiveUserAnalysis
{
    /// <summary>
    /// Function: 用户活跃度分析：数据录入量
    /// </summary>
    public class C_InputDataCount
    {

        /// <summary>
        /// The page being filled; each Select call sets it, and CreateChartColumn reads it.
        /// </summary>
        private PageInputDataCount source;
        public void Select(object ob, ClassMsg cmRecv)
        {
            // 查询结果为空
            if (cmRecv.aryList.Count == 0)
            {
                // An empty result list shows the returned message and leaves the page untouched.
                App.PageMessageBox(cmRecv.msgRlt, Data.D_Message.mbLDA);
                return;
            }
            List<string> valuex = new List<string>();
            List<string> valuey = new List<string>();
            source = ob as PageInputDataCount;
            DataTable tableData = cmRecv.aryList[0] as DataTable;
            DataTable temp1 = null;
            DataTable temp2 = null;

            for (int i = 0; i < source.lstParent.Count; i++)//根据条件将小类列加在列表末尾
            {
                // The new columns go after the returned ones, so the first Columns.Count -
                // lstParent.Count columns are the originals that the summing loop scans.
                tableData.Columns.Add(source.lstParent[i], typeof(int));
            }
            for (int i = 0; i < source.lstParent.Count; i++)//求和
            {
                for (int j = 0; j < tableData.Rows.Count; j++)
                {
                    int sum = 0;
                    for (int k = 0; k < (tableData.Columns.Count - source.lstParent.Count); k++)
                    {
                        // A column counts toward a category when the category name appears
                        // anywhere in its name: for category A with columns A1=3, A2=4, B1=5 the
                        // new A cell is 7; each value is parsed as an int from its text.
                        if (tableData.Columns[k].ColumnName.IndexOf(source.lstParent[i]) != -1)
                        {
                            sum += int.Parse(tableData.Rows[j][k].ToString());
                        }
                    }
                    tableData.Rows[j][source.lstParent[i]] = sum;
                }
            }
            // Sorts by the column picked in whichever selector panel is enabled, checking the
            // child panel first; with neither enabled the rows keep their query order.
            if (source.spChild.IsEnabled)
            {
                tableData.DefaultView.Sort = source.cmbModel.SelectedValue.ToString() + " desc";
            }
            else if (source.spParent.IsEnabled)
            {
                tableData.DefaultView.Sort = source.cmbModelParent.SelectedValue.ToString() + " desc";
            }

            // ToTable copies the rows in the view's sorted order, so temp1 is read in descending
            // order.
            temp1 = tableData.DefaultView.ToTable();
            // Clone copies only the schema, so farmCode's type can still be changed to int; the
            // grid then sorts farm codes numerically, and ImportRow converts each value.
            temp2 = temp1.Clone();
            temp2.Columns["farmCode"].DataType = typeof(int);
            // Clearing the panel first means each query leaves a single chart.
            source.spGraph.Children.Clear();
            for (int i = 0; i < temp1.Rows.Count; i++)
            {

                // Every row goes into the grid table before the zero check, so the grid lists all
                // farms while the chart skips those whose selected value is "0".
                temp2.ImportRow(temp1.Rows[i]);
                if (source.spChild.IsEnabled)
                {
                    if (temp1.Rows[i][source.cmbModel.SelectedValue.ToString()].ToString() == "0")
                    {
                        continue;
                    }
                }
                else if (source.spParent.IsEnabled)
                {
                    if (temp1.Rows[i][source.cmbModelParent.SelectedValue.ToString()].ToString() == "0")
                    {
                        continue;
                    }
                }

                valuex.Add(temp1.Rows[i]["farmName"].ToString());
                if (source.spChild.IsEnabled)
                {
                    valuey.Add(temp1.Rows[i][source.cmbModel.SelectedValue.ToString()].ToString());
                }
                else if (source.spParent.IsEnabled)
                {
                    valuey.Add(temp1.Rows[i][source.cmbModelParent.SelectedValue.ToString()].ToString());
                }
            }

            source.dgFind.ItemsSource = temp2.DefaultView;
            CreateChartColumn("录入的数据量（单位：行、条）", valuex, valuey);
        }

        private void chart_Rendered(object sender, EventArgs e)
        {
            try
            {
                // Children 11, 10 and 9 of legend 0's parent grid are removed from the highest
                // index down, so each removal leaves the next index in place; any exception, such
                // as a missing legend or too few children, is swallowed and the chart stays as
                // drawn.
                Chart temp = sender as Chart;
                Legend legend = temp.Legends[0];
                Grid pp = (legend as FrameworkElement).Parent as Grid;
                //移除多余的元素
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

            // The chart takes the panel's laid-out size at the moment the query result arrives.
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
            // The Y axis starts at zero whatever the data.
            axisy.AxisMinimum = 0;
            str.AxesY.Add(axisy);

            DataSeries dataseries = new DataSeries();
            dataseries.RenderAs = RenderAs.StackedColumn;
            dataseries.LabelEnabled = true;//显示label值

            for (int i = 0; i < valuex.Count; i++)
            {
                DataPoint dp = new DataPoint();
                dp.AxisXLabel = valuex[i];
                // valuex and valuey are parallel lists of equal length; each Y text is parsed as a
                // double, e.g. "42" becomes 42.0.
                dp.YValue = Double.Parse(valuey[i]);
                dp.MouseLeftButtonDown += dataPoint_MouseLeftButtonDown;
                dataseries.DataPoints.Add(dp);
            }
            str.Series.Add(dataseries);//加入集合为一组
            // The chart is wrapped in its own Grid before it goes into spGraph.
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
