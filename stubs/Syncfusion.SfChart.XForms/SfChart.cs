// Stand-in for Syncfusion.SfChart.XForms (paid licence): the chart members TheBalancer calls; it keeps its series and their points, it draws nothing.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public enum DataMarkerType { Cross, Circle }
    public enum ChartLegendIcon { Cross, Circle }
    public enum SplineType { Cardinal }
    public enum DateTimeIntervalType { Days }
    public enum DateTimeRangePadding { Round }
    public enum NumericalPadding { Additional }
    public enum ChartLegendOverflowMode { Wrap }
    public enum ZoomMode { XY }

    public class SfChart : View
    {
        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();
        public ChartAxis PrimaryAxis { get; set; }
        public ChartAxis SecondaryAxis { get; set; }
        public ChartLegend Legend { get; set; }
        public ChartBehaviorCollection ChartBehaviors { get; } = new ChartBehaviorCollection();
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    /// <summary>A series' points are the items of ItemsSource, read through XBindingPath and YBindingPath.</summary>
    public class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(ChartSeries));

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Label, Color and the other settings here are plain properties, so bindings and styles
        /// cannot set them, unlike Syncfusion's ChartSeries, where they are bindable properties.
        /// </summary>
        public string Label { get; set; }
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public Color Color { get; set; }
        public double Opacity { get; set; } = 1;
        public ChartDataMarker DataMarker { get; set; }
        public bool EnableTooltip { get; set; }
        public bool EnableAnimation { get; set; }
        public ChartLegendIcon LegendIcon { get; set; }
        public bool IsVisibleOnLegend { get; set; }
    }

    public class SplineSeries : ChartSeries
    {
        public SplineType SplineType { get; set; }
        public double StrokeWidth { get; set; }
    }

    public class ChartDataMarker
    {
        public bool ShowMarker { get; set; }
        public DataMarkerType MarkerType { get; set; }
        public bool ShowLabel { get; set; }
        public double MarkerHeight { get; set; }
        public double MarkerWidth { get; set; }
    }

    public class ChartAxis
    {
        public ChartAxisTitle Title { get; } = new ChartAxisTitle();
    }

    public class ChartAxisTitle
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
    }

    public class ChartAxisLabelStyle
    {
        public string LabelFormat { get; set; }
    }

    public class DateTimeAxis : ChartAxis
    {
        public object CrossesAt { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public double Interval { get; set; }
        public double LabelRotationAngle { get; set; }
        public ChartAxisLabelStyle LabelStyle { get; set; }
        public DateTimeRangePadding RangePadding { get; set; }
        public bool ShowMinorGridLines { get; set; }
    }

    public class NumericalAxis : ChartAxis
    {
        public double Interval { get; set; }
        public NumericalPadding RangePadding { get; set; }
    }

    public class ChartLegend
    {
        public ChartLegendOverflowMode OverflowMode { get; set; }
        public bool ToggleSeriesVisibility { get; set; }
    }

    public class ChartBehaviorCollection : ObservableCollection<ChartBehavior>
    {
    }

    public class ChartBehavior
    {
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public ZoomMode ZoomMode { get; set; }
    }
}
