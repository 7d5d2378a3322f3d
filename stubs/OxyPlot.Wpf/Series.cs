// Stand-in for OxyPlot.Wpf's series elements, written from the project's callers: XAML/WPF elements
// (ItemsControl, as in OxyPlot.Wpf) that PlotView turns into OxyPlot.Core series of its internal model;
// a series whose Visibility is not Visible is left out.
using System.Windows.Controls;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// Серия данных графика.
    /// </summary>
    public abstract class Series : ItemsControl
    {
        public string Title { get; set; }

        internal abstract OxyPlot.Series.Series CreateModel();
    }

    /// <summary>
    /// Линия по точкам ItemsSource (поля DataFieldX, DataFieldY).
    /// </summary>
    public class LineSeries : Series
    {
        public LineSeries()
        {
            LineStyle = LineStyle.Automatic;
            MarkerType = MarkerType.None;
        }

        public string DataFieldX { get; set; }

        public string DataFieldY { get; set; }

        public LineStyle LineStyle { get; set; }

        public MarkerType MarkerType { get; set; }

        internal override OxyPlot.Series.Series CreateModel()
        {
            var series = CreateModelSeries();
            series.Title = Title;
            series.ItemsSource = ItemsSource;
            series.DataFieldX = DataFieldX;
            series.DataFieldY = DataFieldY;
            series.LineStyle = LineStyle;
            series.MarkerType = MarkerType;
            return series;
        }

        protected virtual OxyPlot.Series.LineSeries CreateModelSeries()
        {
            return new OxyPlot.Series.LineSeries();
        }
    }

    /// <summary>
    /// Ступенчатая линия.
    /// </summary>
    public class StairStepSeries : LineSeries
    {
        protected override OxyPlot.Series.LineSeries CreateModelSeries()
        {
            return new OxyPlot.Series.StairStepSeries();
        }
    }
}
