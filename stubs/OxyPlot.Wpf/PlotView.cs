// Stand-in for OxyPlot.Wpf's PlotView, written from the project's callers: a plain WPF Control that
// renders an OxyPlot.Core PlotModel with ShapesRenderContext on a Canvas. The model is either Model or,
// when Model is not set, one built from the Axes and Series elements given in XAML or code. There is
// no mouse interaction (no controller, tracker or zoom rectangle).
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// Элемент показа графика.
    /// </summary>
    public class PlotView : Control, IPlotView
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(PlotModel), typeof(PlotView), new PropertyMetadata(null, OnModelChanged));

        private readonly Canvas _canvas = new Canvas { ClipToBounds = true };

        private readonly ObservableCollection<Axis> _axes = new ObservableCollection<Axis>();

        private readonly ObservableCollection<Series> _series = new ObservableCollection<Series>();

        private PlotModel _internalModel;

        static PlotView()
        {
            // No theme style: the view draws its own canvas, not a template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PlotView), new FrameworkPropertyMetadata(typeof(PlotView)));
        }

        public PlotView()
        {
            AddVisualChild(_canvas);
            SizeChanged += (s, e) => Redraw();
            Loaded += (s, e) => InvalidatePlot();
        }

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Оси для модели, строящейся по элементам (когда Model не задана).
        /// </summary>
        public ObservableCollection<Axis> Axes
        {
            get { return _axes; }
        }

        /// <summary>
        /// Серии для модели, строящейся по элементам (когда Model не задана).
        /// </summary>
        public ObservableCollection<Series> Series
        {
            get { return _series; }
        }

        /// <summary>
        /// Показываемая модель: Model или модель по элементам Axes и Series.
        /// </summary>
        public PlotModel ActualModel
        {
            get
            {
                if (Model == null && _internalModel == null)
                    UpdateModel(true);
                return Model ?? _internalModel;
            }
        }

        Model IView.ActualModel
        {
            get { return ActualModel; }
        }

        public IController ActualController
        {
            get { return null; }
        }

        public OxyRect ClientArea
        {
            get { return new OxyRect(0, 0, ActualWidth, ActualHeight); }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Обновляет модель (с данными, если updateData) и перерисовывает график.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => InvalidatePlot(updateData)));
                return;
            }
            UpdateModel(updateData);
            Redraw();
        }

        /// <summary>
        /// Возвращает оси к исходному масштабу.
        /// </summary>
        public void ResetAllAxes()
        {
            ActualModel.ResetAllAxes();
            InvalidatePlot(false);
        }

        public void SetClipboardText(string text)
        {
            Clipboard.SetText(text);
        }

        // No tracker, zoom rectangle or cursor change in this stand-in: nothing calls these without a controller.
        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        public void HideTracker()
        {
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
        }

        public void HideZoomRectangle()
        {
        }

        public void SetCursorType(CursorType cursorType)
        {
        }

        protected override Visual GetVisualChild(int index)
        {
            return _canvas;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _canvas.Measure(constraint);
            return new Size();
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _canvas.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (PlotView)d;
            var oldModel = e.OldValue as IPlotModel;
            if (oldModel != null)
                oldModel.AttachPlotView(null);
            var newModel = e.NewValue as IPlotModel;
            if (newModel != null)
                newModel.AttachPlotView(view);
            view.InvalidatePlot();
        }

        private void UpdateModel(bool updateData)
        {
            if (Model == null && (updateData || _internalModel == null))
            {
                _internalModel = new PlotModel();
                foreach (var axis in Axes)
                    _internalModel.Axes.Add(axis.CreateModel());
                foreach (var series in Series)
                    if (series.Visibility == Visibility.Visible)
                        _internalModel.Series.Add(series.CreateModel());
                updateData = true;
            }
            ((IPlotModel)(Model ?? _internalModel)).Update(updateData);
        }

        private void Redraw()
        {
            _canvas.Children.Clear();
            if (ActualWidth <= 0 || ActualHeight <= 0) return;
            ((IPlotModel)ActualModel).Render(new ShapesRenderContext(_canvas), ActualWidth, ActualHeight);
        }
    }
}
