/*
 * Builds a page that plots a user's logged values over a date range as spline series on one
 * Syncfusion chart. The constructor creates the chart and the log controllers, configures axes,
 * legend and zoom through InitializeChart, then adds one series per log type through ShowGraph.
 * Blood and wellness series are always attempted; the other four are added only when the user's
 * matching prescribed value is above zero. OnAppearing warns when any of those four values is
 * zero. Both chart helpers swallow exceptions, so a failing step just leaves that part off the
 * chart.
 */
using Syncfusion.SfChart.XForms;
using System;
using TheBalancer.Classes;
using TheBalancer.Controller;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraphView : ContentPage
    {
        SfChart chart;
        DietaryLogController dietaryController;
        BloodLogController bloodController;
        KuvanLogController kuvanController;
        RatingController ratingController;

        /// <summary>
        /// App.CurrentUser is read once in the constructor, so assigning a different user to
        /// App.CurrentUser later does not affect this page.
        /// </summary>
        TheBalancer.Model.User currentUser;
        
        /// <summary>
        /// FromDate and ToDate are passed unchanged to every controller's Graph call, so each
        /// controller parses them itself.
        /// </summary>
        public GraphView(string FromDate, string ToDate)
        {
            chart = new SfChart();
            dietaryController = new DietaryLogController();
            bloodController = new BloodLogController();
            kuvanController = new KuvanLogController();
            ratingController = new RatingController();

            currentUser = App.CurrentUser;

            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            InitializeChart(FromDate, ToDate);

            //plot blood
            ShowGraph(bloodController.Graph(FromDate, ToDate), "Blood Level", Color.FromHex("FDF93C"));

            //plot wellness
            ShowGraph(ratingController.Graph(FromDate, ToDate), "Wellness", Color.FromHex("70F330"));

            //plot only calories if target is configured
            if (currentUser.CalorieTarget > 0)
            {
                // The third argument chooses the dietary value to plot; the same Graph method
                // serves calories, protein equivalent and protein with the keys "cal",
                // "formula_pe" and "protein".
                ShowGraph(dietaryController.Graph(FromDate, ToDate, "cal"), "Calories", Color.FromHex("EC57FB"));
            }

            //plot only kuvan if target is configured
            if (currentUser.Kuvan_Intake > 0)
            {
                ShowGraph(kuvanController.Graph(FromDate, ToDate), "Kuvan", Color.White);
            }

            //plot only pe if target is configured
            if (currentUser.PE_Intake > 0)
            {
                ShowGraph(dietaryController.Graph(FromDate, ToDate, "formula_pe"), "Protein Equivalent", Color.FromHex("EA3A22"));
            }

            //plot only protein if target is configured
            if (currentUser.Protein_Intake > 0)
            {
                ShowGraph(dietaryController.Graph(FromDate, ToDate, "protein"), "Dietary Protein", Color.FromHex("1B41F9"));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The alert fires if any one of the four values is zero, even when the others plot.
            // For example, CalorieTarget 2000 with Kuvan_Intake 0 still warns. It is shown again
            // each time the page appears.
            if (currentUser.CalorieTarget == 0 || currentUser.Kuvan_Intake == 0 || currentUser.PE_Intake == 0 || currentUser.Protein_Intake == 0)
            {
                DisplayAlert("", "One or more plots cannot be drawn because the prescribed values for this user are not set up. Please go to the user screen to configure these values.", "OK");
            }
        }

        /// <summary>
        /// Binds each Graph item's LogDate to the x axis and its Val to the y axis. The "Blood
        /// Level" series gets Opacity 0 with cross markers and a cross legend icon. Every other
        /// series is opaque and uses circles.
        /// </summary>
        private void ShowGraph(System.Collections.Generic.List<Model.Graph> graph, string title, Color color)
        {
            try
            {
                ChartSeriesCollection seriesCollection = this.chart.Series;

                SplineSeries series = new SplineSeries()
                {
                    DataMarker = new ChartDataMarker()
                    {
                        ShowMarker = true,
                        MarkerType = title == "Blood Level" ? DataMarkerType.Cross : DataMarkerType.Circle,
                        ShowLabel = false,
                        MarkerHeight = 10,
                        MarkerWidth = 10,
                    },
                    EnableTooltip = true,
                    Color = color,
                    Label = title,
                    Opacity = title == "Blood Level" ? 0 : 1,
                    LegendIcon = title == "Blood Level" ? ChartLegendIcon.Cross : ChartLegendIcon.Circle,
                    EnableAnimation = true,
                    StrokeWidth = 4,
                    SplineType = SplineType.Cardinal,
                    XBindingPath = "LogDate",
                    YBindingPath = "Val",
                    ItemsSource = graph,
                    IsVisibleOnLegend = true
                };

                // Any exception while building or adding the series is swallowed, so that series
                // is simply missing from the chart.
                seriesCollection.Add(series);
            }
            catch { }
        }

        private void InitializeChart(string DateFromString, string DateToString)
        {
            try
            {
                DateTime DateFrom = DateFromString.ConvertToDate();
                DateTime DateTo = DateToString.ConvertToDate();

                // The axis has one label per day, formatted month/day and rotated -45 degrees to
                // reduce overlap on long ranges.
                DateTimeAxis xAxis = new DateTimeAxis()
                 {
                     CrossesAt = 0,
                     IntervalType = DateTimeIntervalType.Days,
                     Interval = 1,
                     LabelRotationAngle = -45,
                     LabelStyle = new ChartAxisLabelStyle()
                     {
                         LabelFormat = "MM/dd",
                     },
                     RangePadding = DateTimeRangePadding.Round,                    
                     ShowMinorGridLines = false,
                 };

                chart.PrimaryAxis = xAxis;
                chart.PrimaryAxis.Title.Text = "Date";
                chart.PrimaryAxis.Title.TextColor = Color.White;
                                
                // Ticks every 25 match the percentage scale named in the axis title, for example
                // 0, 25, 50, 75, 100.
                NumericalAxis yAxis = new NumericalAxis()
                {
                    Interval = 25,
                    RangePadding = NumericalPadding.Additional,                    
                };

                chart.SecondaryAxis = yAxis;
                chart.SecondaryAxis.Title.Text = "Actual / Prescribed Intake (%)";
                chart.SecondaryAxis.Title.TextColor = Color.White;

                chart.BackgroundColor = Color.Black;

                // Tapping a legend entry hides or shows its series. Entries wrap onto new lines
                // instead of overflowing.
                chart.Legend = new ChartLegend()
                {
                    OverflowMode = ChartLegendOverflowMode.Wrap,
                    ToggleSeriesVisibility = true,
                };
                var zoom = new ChartZoomPanBehavior();


                // XY lets the user zoom and pan both the date axis and the percentage axis.
                zoom.ZoomMode = ZoomMode.XY;
                        
                chart.ChartBehaviors.Add(zoom);

                // Assigning Content replaces whatever InitializeComponent loaded from XAML with
                // the chart.
                Content = chart;
            }
            catch { }            
        }
    }
}
