// Plain stand-in for the Visifire chart library, written for this project, which draws only
// what the client gives it: the title texts, and for each series its data points as labelled
// bars (StackedColumn), markers (Spline) or rows with their share (Pie), plus a legend. It
// redraws on Loaded and when its collections change, and raises Rendered after each drawing.
// No 3D, no animation, no toolbar, no scrolling: View3D, ToolBarEnabled and ScrollingEnabled
// are kept only.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Visifire.Charts
{
    public class Chart : UserControl
    {
        static readonly Brush[] Palette =
        {
            Brushes.SteelBlue, Brushes.IndianRed, Brushes.SeaGreen, Brushes.Goldenrod,
            Brushes.MediumPurple, Brushes.Teal, Brushes.Chocolate, Brushes.SlateGray
        };

        // The client's Rendered handlers remove children 11, 10 and 9 of the Grid holding
        // Legends[0] (one of them without a try). That Grid therefore always holds twelve
        // children: the legend first, then empty fillers that may be removed freely.
        const int LegendHostChildren = 12;

        bool redrawPending;

        public Chart()
        {
            Titles = new ObservableCollection<Title>();
            Series = new ObservableCollection<DataSeries>();
            Legends = new ObservableCollection<Legend>();
            AxesX = new ObservableCollection<Axis>();
            AxesY = new ObservableCollection<Axis>();
            Legends.Add(new Legend());

            Titles.CollectionChanged += OnPartsChanged;
            Legends.CollectionChanged += OnPartsChanged;
            AxesX.CollectionChanged += OnPartsChanged;
            AxesY.CollectionChanged += OnPartsChanged;
            Series.CollectionChanged += OnSeriesChanged;
            Loaded += delegate { Draw(); };
        }

        public ObservableCollection<Title> Titles { get; private set; }
        public ObservableCollection<DataSeries> Series { get; private set; }
        public ObservableCollection<Legend> Legends { get; private set; }
        public ObservableCollection<Axis> AxesX { get; private set; }
        public ObservableCollection<Axis> AxesY { get; private set; }
        public bool View3D { get; set; }
        public bool ToolBarEnabled { get; set; }
        public bool ScrollingEnabled { get; set; }

        /// <summary>Raised after each drawing, with the chart as sender.</summary>
        public event EventHandler Rendered;

        void OnSeriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (DataSeries s in e.OldItems)
                    s.DataPoints.CollectionChanged -= OnPartsChanged;
            if (e.NewItems != null)
                foreach (DataSeries s in e.NewItems)
                    s.DataPoints.CollectionChanged += OnPartsChanged;
            OnPartsChanged(sender, e);
        }

        // Changes made while loaded are drawn once, after the current batch of changes.
        void OnPartsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!IsLoaded || redrawPending)
                return;
            redrawPending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                redrawPending = false;
                if (IsLoaded)
                    Draw();
            }));
        }

        void Draw()
        {
            Grid root = new Grid();
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            StackPanel titles = new StackPanel();
            foreach (Title t in Titles)
                titles.Children.Add(new TextBlock
                {
                    Text = t.Text, Padding = t.Padding, FontSize = 14, FontWeight = FontWeights.Bold,
                    TextWrapping = TextWrapping.Wrap, HorizontalAlignment = HorizontalAlignment.Center
                });
            Grid.SetColumnSpan(titles, 2);
            root.Children.Add(titles);

            Axis axisX = AxesX.FirstOrDefault();
            Axis axisY = AxesY.FirstOrDefault();
            List<KeyValuePair<string, Brush>> entries = new List<KeyValuePair<string, Brush>>();
            Grid plot = new Grid();
            // Each series gets its own star-sized row, one under another. Visifire instead draws
            // all series in one shared plot area, where StackedColumn piles each series' values
            // onto those of the others.
            for (int i = 0; i < Series.Count; i++)
            {
                DataSeries s = Series[i];
                Brush brush = Palette[i % Palette.Length];
                FrameworkElement part;
                // A Pie series is drawn here as rows of horizontal bars, where Visifire draws a
                // circle of slices.
                if (s.RenderAs == RenderAs.Pie)
                {
                    part = DrawShares(s);
                    for (int j = 0; j < s.DataPoints.Count; j++)
                        entries.Add(new KeyValuePair<string, Brush>(
                            s.DataPoints[j].LegendText ?? Label(s.DataPoints[j], axisX, j), Palette[j % Palette.Length]));
                }
                else
                {
                    part = DrawColumns(s, brush, axisX, axisY);
                    if (!string.IsNullOrEmpty(s.LegendText))
                        entries.Add(new KeyValuePair<string, Brush>(s.LegendText, brush));
                }
                plot.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                Grid.SetRow(part, i);
                plot.Children.Add(part);
            }
            Grid.SetRow(plot, 1);
            root.Children.Add(plot);

            Grid legendHost = new Grid { VerticalAlignment = VerticalAlignment.Center };
            if (Legends.Count > 0)
            {
                Legend legend = Legends[0];
                Panel oldHost = legend.Parent as Panel;
                if (oldHost != null)
                    oldHost.Children.Remove(legend);
                legend.Show(entries);
                legendHost.Children.Add(legend);
            }
            while (legendHost.Children.Count < LegendHostChildren)
                legendHost.Children.Add(new Border());
            Grid.SetRow(legendHost, 1);
            Grid.SetColumn(legendHost, 1);
            root.Children.Add(legendHost);

            Content = root;
            EventHandler rendered = Rendered;
            if (rendered != null)
                rendered(this, EventArgs.Empty);
        }

        // One column per point: a bar (StackedColumn) or a marker (Spline) scaled between the Y
        // axis minimum (else 0 or the lowest value) and the highest value, the X label below.
        FrameworkElement DrawColumns(DataSeries s, Brush brush, Axis axisX, Axis axisY)
        {
            string suffix = axisY != null ? axisY.Suffix : null;
            double[] values = s.DataPoints.Select(p => p.YValue).Where(IsFinite).ToArray();
            double min = axisY != null && axisY.AxisMinimum.HasValue && IsFinite(axisY.AxisMinimum.Value)
                ? axisY.AxisMinimum.Value : Math.Min(0, values.DefaultIfEmpty(0).Min());
            double max = Math.Max(min, values.DefaultIfEmpty(min).Max());
            if (max <= min)
                max = min + 1;

            Grid g = new Grid { Margin = new Thickness(4) };
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            g.Children.Add(new TextBlock { Text = Number(max) + suffix, Margin = new Thickness(0, 0, 4, 0) });
            TextBlock bottom = new TextBlock { Text = Number(min) + suffix, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(0, 0, 4, 18) };
            g.Children.Add(bottom);

            for (int i = 0; i < s.DataPoints.Count; i++)
            {
                DataPoint p = s.DataPoints[i];
                double v = IsFinite(p.YValue) ? Math.Max(min, Math.Min(max, p.YValue)) : min;
                Grid col = new Grid();
                col.RowDefinitions.Add(new RowDefinition { Height = new GridLength(max - v, GridUnitType.Star) });
                col.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                col.RowDefinitions.Add(new RowDefinition { Height = new GridLength(v - min, GridUnitType.Star) });
                col.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Row 1 sits just above the value's height: its label and, for Spline, the marker.
                StackPanel top = new StackPanel();
                if (s.LabelEnabled == true)
                    top.Children.Add(new TextBlock { Text = Number(p.YValue) + suffix, HorizontalAlignment = HorizontalAlignment.Center });
                // Only a marker per point is drawn, while a Visifire Spline joins its points with
                // a smooth curve.
                if (s.RenderAs == RenderAs.Spline)
                {
                    double size = p.MarkerSize ?? 6;
                    top.Children.Add(new Ellipse { Width = size, Height = size, Fill = brush });
                }
                else
                {
                    Border bar = new Border { Background = brush, Margin = new Thickness(3, 0, 3, 0), MinHeight = 1 };
                    Grid.SetRow(bar, 2);
                    col.Children.Add(bar);
                }
                Grid.SetRow(top, 1);
                col.Children.Add(top);
                TextBlock label = new TextBlock { Text = Label(p, axisX, i), HorizontalAlignment = HorizontalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
                Grid.SetRow(label, 3);
                col.Children.Add(label);

                Hook(col, p, Label(p, axisX, i) + ": " + Number(p.YValue) + suffix);
                g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                Grid.SetColumn(col, i + 1);
                g.Children.Add(col);
            }
            return g;
        }

        // One row per point: label, a bar as long as its share of the total, value and percent.
        FrameworkElement DrawShares(DataSeries s)
        {
            double total = s.DataPoints.Where(p => p.YValue > 0 && IsFinite(p.YValue)).Sum(p => p.YValue);
            Grid g = new Grid { Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            for (int i = 0; i < s.DataPoints.Count; i++)
            {
                DataPoint p = s.DataPoints[i];
                double share = total > 0 && IsFinite(p.YValue) ? Math.Max(0, p.YValue) / total : 0;
                string text = Number(p.YValue) + " (" + share.ToString("0.#%", CultureInfo.CurrentCulture) + ")";
                g.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                TextBlock label = new TextBlock { Text = Label(p, null, i), Margin = new Thickness(0, 2, 6, 2) };
                Grid bar = new Grid { Margin = new Thickness(0, 2, 6, 2), Background = Brushes.Transparent };
                bar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(share, GridUnitType.Star) });
                bar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1 - share, GridUnitType.Star) });
                bar.Children.Add(new Border { Background = Palette[i % Palette.Length], MinHeight = 12 });
                TextBlock value = new TextBlock { Text = text, Margin = new Thickness(0, 2, 0, 2) };
                Hook(bar, p, Label(p, null, i) + ": " + text);

                FrameworkElement[] cells = { label, bar, value };
                for (int c = 0; c < cells.Length; c++)
                {
                    Grid.SetRow(cells[c], i);
                    Grid.SetColumn(cells[c], c);
                    g.Children.Add(cells[c]);
                }
            }
            return g;
        }

        static void Hook(FrameworkElement element, DataPoint p, string tip)
        {
            element.ToolTip = tip;
            element.MouseLeftButtonDown += (sender, e) => p.RaiseMouseLeftButtonDown(e);
        }

        static string Label(DataPoint p, Axis axisX, int index)
        {
            if (!string.IsNullOrEmpty(p.AxisXLabel))
                return p.AxisXLabel;
            string format = axisX != null ? axisX.ValueFormatString : null;
            IFormattable formattable = p.XValue as IFormattable;
            if (formattable != null && !string.IsNullOrEmpty(format))
                return formattable.ToString(format, CultureInfo.CurrentCulture);
            return p.XValue != null ? p.XValue.ToString() : (index + 1).ToString(CultureInfo.CurrentCulture);
        }

        static bool IsFinite(double v)
        {
            return !double.IsNaN(v) && !double.IsInfinity(v);
        }

        static string Number(double v)
        {
            return v.ToString("0.##", CultureInfo.CurrentCulture);
        }
    }
}
