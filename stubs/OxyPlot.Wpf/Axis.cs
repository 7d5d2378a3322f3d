// Stand-in for OxyPlot.Wpf's axis elements, written from the project's callers: XAML/WPF elements that
// PlotView turns into OxyPlot.Core axes of its internal model.
using System.Windows;
using OxyPlot.Axes;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// Ось графика.
    /// </summary>
    public abstract class Axis : FrameworkElement
    {
        protected Axis()
        {
            Position = AxisPosition.Left;
            MajorGridlineStyle = LineStyle.None;
        }

        public string Title { get; set; }

        public AxisPosition Position { get; set; }

        public LineStyle MajorGridlineStyle { get; set; }

        internal OxyPlot.Axes.Axis CreateModel()
        {
            var axis = CreateModelAxis();
            axis.Title = Title;
            axis.Position = Position;
            axis.MajorGridlineStyle = MajorGridlineStyle;
            return axis;
        }

        protected abstract OxyPlot.Axes.Axis CreateModelAxis();
    }

    /// <summary>
    /// Линейная ось.
    /// </summary>
    public class LinearAxis : Axis
    {
        protected override OxyPlot.Axes.Axis CreateModelAxis()
        {
            return new OxyPlot.Axes.LinearAxis();
        }
    }

    /// <summary>
    /// Логарифмическая ось.
    /// </summary>
    public class LogarithmicAxis : Axis
    {
        protected override OxyPlot.Axes.Axis CreateModelAxis()
        {
            return new OxyPlot.Axes.LogarithmicAxis();
        }
    }
}
