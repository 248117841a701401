// Plain stand-in for the Visifire chart library, written for this project, which draws only
// what the client gives it. The parts a Chart is built from: they keep the values set on them;
// Chart reads them when it draws.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Visifire.Charts
{
    /// <summary>A title line drawn above the plot.</summary>
    public class Title
    {
        public string Text { get; set; }
        public Thickness Padding { get; set; }
    }

    /// <summary>An axis. Only AxisMinimum (lowest value of the Y scale), Suffix (appended to
    /// Y values) and ValueFormatString (format of DateTime X values) affect the drawing; the
    /// interval settings are kept only.</summary>
    public class Axis
    {
        public double? AxisMinimum { get; set; }
        public string Suffix { get; set; }
        public string ValueFormatString { get; set; }
        public IntervalTypes IntervalType { get; set; }
        public double? Interval { get; set; }
    }

    /// <summary>A series of data points.</summary>
    public class DataSeries
    {
        public DataSeries()
        {
            DataPoints = new ObservableCollection<DataPoint>();
        }

        public RenderAs RenderAs { get; set; }
        public ObservableCollection<DataPoint> DataPoints { get; private set; }
        /// <summary>When true, each bar shows its value above it.</summary>
        public bool? LabelEnabled { get; set; }
        /// <summary>Legend entry of the series (bars and markers; a pie lists its points).</summary>
        public string LegendText { get; set; }
        public ChartValueTypes XValueType { get; set; }
    }

    /// <summary>One value. Its label is AxisXLabel, else XValue (a DateTime formatted with the X
    /// axis' ValueFormatString). MouseLeftButtonDown is raised when its bar/row is clicked.</summary>
    public class DataPoint
    {
        public double YValue { get; set; }
        public string AxisXLabel { get; set; }
        public string LegendText { get; set; }
        public object XValue { get; set; }
        /// <summary>Marker diameter of a Spline point (default 6).</summary>
        public double? MarkerSize { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;

        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            MouseButtonEventHandler handler = MouseLeftButtonDown;
            if (handler != null)
                handler(this, e);
        }
    }

    /// <summary>The legend box: a coloured swatch and a text per entry. A Chart starts with one
    /// (Legends[0]); it is placed in a Grid of the chart's layout, so Parent is that Grid.</summary>
    public class Legend : Border
    {
        internal void Show(IList<KeyValuePair<string, Brush>> entries)
        {
            StackPanel list = new StackPanel { Margin = new Thickness(6) };
            foreach (KeyValuePair<string, Brush> entry in entries)
            {
                StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
                row.Children.Add(new Rectangle { Width = 10, Height = 10, Fill = entry.Value, Margin = new Thickness(0, 0, 4, 0) });
                row.Children.Add(new TextBlock { Text = entry.Key, VerticalAlignment = VerticalAlignment.Center });
                list.Children.Add(row);
            }
            Child = list;
            Visibility = entries.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
