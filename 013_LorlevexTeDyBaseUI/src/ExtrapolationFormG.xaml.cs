/*
 * Shows a dialog where the user picks one of several registered extrapolation delegates and
 * applies it to a set of source x→y points plus extra x positions. The dialog then shows the
 * fitted curve, the residuals and a standard deviation. SetData loads the points and builds the
 * table rows, and AddExtrapolationMethod adds one radio button per delegate. Checking a button
 * stores its delegate and runs CalcNewPoints, which fills the fitted and deviation collections
 * bound to the plots and enables OK. ShowModal wraps the control in a themed Window, and GetResult
 * reads the fitted points afterwards. SetData must run before any fit, because CalcNewPoints reads
 * the source dictionary it stores.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using OxyPlot;
using OxyPlot.Wpf;
using Syncfusion.Windows.Shared;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TeDy.Base.UI.Properties;
using Lorlevex.TeDy.Math;

namespace Lorlevex.TeDy.Base.UI
{
    public partial class ExtrapolationFormG
    {

        /// <summary>
        /// One table row: the x position, the source y (null for an x that comes only from the
        /// extra list) and the fitted y1 (null until a fit runs).
        /// </summary>
        private struct dataPoint
        {
            public double? x;
            public double? y;
            public double? y1;


            public double? X
            {
                get { return x; }
                set { x = value; }
            }

            public double? Y
            {
                get { return y; }
                set { y = value; }
            }

            public double? Y1
            {
                get { return y1; }
                set { y1 = value; }
            }
        }

        /// <summary>
        /// The rows are structs, so a changed row is a copy and must be assigned back by index to
        /// reach the grid.
        /// </summary>
        private readonly ObservableCollection<dataPoint> _dataForTable =
            new ObservableCollection<dataPoint>();

        private readonly ObservableCollection<KeyValuePair<double, double>> _xyApprox =
            new ObservableCollection<KeyValuePair<double, double>>();

        private readonly ObservableCollection<KeyValuePair<double, double>> _deviations =
            new ObservableCollection<KeyValuePair<double, double>>();

        private readonly List<KeyValuePair<double, double>> _xyExtra = new List<KeyValuePair<double, double>>();
        private readonly List<double> _xExtra = new List<double>();

        /// <summary>
        /// Stays null until SetData, and CalcNewPoints reads it without checking.
        /// </summary>
        private SortedDictionary<double, double> _xySrc;

        /// <summary>
        /// Null until the first method is added or after ClearExtrapolationMethods, and
        /// CalcNewPoints invokes it without checking.
        /// </summary>
        private ExtrapolationDelegate _selected = null;
        private readonly IDictionary<ExtrapolationDelegate, string> _methodsMap =
            new Dictionary<ExtrapolationDelegate, string>();

        private Window _window;

        private List<System.Windows.Controls.RadioButton> _rbList = new List<System.Windows.Controls.RadioButton>();

        private readonly Thickness _th2 = new Thickness(2);

        private string _visualThemeName = "";

        public ExtrapolationFormG()
        {
            InitializeComponent();
        }

        public bool? ShowModal()
        {
            _window = new Window()
            {
                Title = Properties.Resources.ApproximationLegend,
                Content = this,
                MinWidth = 900,
                MinHeight = 700
            };

            // The theme is applied here because SetVisualTheme returns early while _window is
            // null, so VisualThemeName set earlier has only been stored.
            SetVisualTheme(VisualThemeName);
            return _window.ShowDialog();
        }

        public void SetData(string name, string litSrc, SortedDictionary<double, double> xy, IEnumerable<double> x1)
        {
            ItemName = name;
            LitSource = litSrc;
            _xySrc = xy;

            _xExtra.Clear();
            _xExtra.AddRange(x1);


            _xyApprox.Clear();


            List<dataPoint> list = new List<dataPoint>();
            list.AddRange(_xySrc.Select(d => new dataPoint {x = d.Key, y = d.Value, y1 = null}));
            // Extra x values that are already source keys are skipped, so those positions get a
            // single row that holds the source y.
            list.AddRange(x1.Where(v => !_xySrc.ContainsKey(v)).Select(d => new dataPoint {x = d}));
            list.Sort((p1, p2) => System.Nullable.Compare(p1.x, p2.x));


            _dataForTable.Clear();
            foreach (var p in list)
            {
                _dataForTable.Add(p);
            }

            PointsDataGrid.ItemsSource = _dataForTable;
            LS1.ItemsSource = _xySrc;
            // Clears any fitted curve left from earlier data, matching the table rows whose y1 is
            // now null.
            LS2.ItemsSource = null;

            CompoundNameLabel.Text = ItemName;
            LitSrcLabel.Text = LitSource;
        }

        private void SetVisualTheme(string themeName)
        {
            if (_window == null) return;

            if (SkinStorage.GetVisualStyle(_window) != themeName)
            {
                SkinStorage.SetVisualStyle(_window, themeName);
            }

        }

        public string VisualThemeName
        {
            get { return _visualThemeName; }
            set
            {
                _visualThemeName = value;
                SetVisualTheme(value);
            }
        }


        public double CalcNewPoints()
        {
            // The fitting grid is the source keys plus the extra x values not already present,
            // sorted. For example, source {1,2,3} and extra {2.5,4} give [1,2,2.5,3,4]. The
            // delegate's result is read by the same index, so it needs at least x1.Count values.
            var x1 = _xySrc.Select(kvp => kvp.Key).ToList();
            x1.AddRange(_xExtra.Where(v => !x1.Contains(v)));
            x1.Sort();

            var r = _selected(_xySrc, x1);

            _xyApprox.Clear();

            for (int i = 0; i < x1.Count; i++)
            {
                _xyApprox.Add(new KeyValuePair<double, double>(x1[i], r[i]));
            }

            for (int i = 0; i < _dataForTable.Count; i++)
            {
                var p = _dataForTable[i];
                // Every row's x came from the source keys or the extra list, so it is found in the
                // grid and picks up its fitted value.
                var ind = x1.IndexOf(_dataForTable[i].x ?? double.NaN);
                if (ind >= 0)
                {
                    p.y1 = r[ind];
                    // Writing the row back raises a replace notification, so the grid shows the
                    // new y1.
                    _dataForTable[i] = p;
                }
            }

            double sumOfSquares = 0;
            _deviations.Clear();
            // Only rows with a source y count, so rows for extra positions add nothing to the sum
            // or the residual plot.
            foreach (var d in _dataForTable.Where(d => d.y != null && d.y1 != null))
            {
                var dif = (d.y - d.y1) ?? double.NaN;
                _deviations.Add(new KeyValuePair<double, double>(d.x ?? double.NaN, dif));

                sumOfSquares += dif*dif;
            }

            LS2.ItemsSource = _xyApprox;
            StepSeries.ItemsSource = null; // врменное решение проблемы долгой прорисовки
            StepSeries.ItemsSource = _deviations;

            MainFigure.InvalidatePlot();

            // Standard deviation is sqrt(sumOfSquares / n) over the points that have both a source
            // and a fitted value, e.g. residuals 0.1 and -0.3 give sumOfSquares = 0.10 and std =
            // sqrt(0.05) ≈ 2.236e-001. With no such point, n is 0 and the text shows NaN.
            MSELabel.Text = string.Format("std = {0:e3}", System.Math.Sqrt(sumOfSquares/_deviations.Count));
            // OK becomes available only after at least one fit, so GetResult then has points to
            // return.
            OkButton.IsEnabled = true;

            // Returns the raw sum of squared residuals, not the std shown in the label.
            return sumOfSquares;
        }

        public string ItemName { get; set; }
        public string LitSource { get; set; }

        /// <summary>
        /// Returns false when the delegate is already registered. The first method added is checked
        /// and selected, and its handler is attached after IsChecked is set, so adding it does not
        /// start a fit.
        /// </summary>
        public bool AddExtrapolationMethod(ExtrapolationDelegate extrapolationMethod, string methodName)
        {
            if (_methodsMap.ContainsKey(extrapolationMethod))
            {
                return false;
            }

            _methodsMap.Add(extrapolationMethod, methodName);

            var rb = new System.Windows.Controls.RadioButton()
            {
                Content = methodName,
                Tag = extrapolationMethod,
                Margin = new Thickness(5, 5, 5, 15)
            };
            if (_methodsMap.Count == 1)
            {
                rb.IsChecked = true;
                _selected = extrapolationMethod;
            }
            else
            {
                rb.IsChecked = false;
            }
            rb.Checked += RbChecked;


            MethodPanel.Children.Add(rb);
            return true;
        }

        public bool ClearExtrapolationMethods()
        {
            // Reports whether any method was removed.
            var ret = _methodsMap.Count > 0;

            MethodPanel.Children.Clear();
            _methodsMap.Clear();

            _selected = null;

            return ret;
        }

        public override void ResetToDefaults()
        {
        }

        protected override bool DerivedBuildContent()
        {
            return true;
        }

        private void RbChecked(object sender, RoutedEventArgs e)
        {
            // The Tag holds the delegate stored by AddExtrapolationMethod, and the fit is
            // recomputed at once for the newly chosen method.
            _selected = (ExtrapolationDelegate) ((System.Windows.Controls.RadioButton) sender).Tag;
            CalcNewPoints();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window opened by ShowDialog, and ShowModal then
            // returns this value.
            _window.DialogResult = true;
        }

        public ExtrapolationDelegate SelectedMethod
        {
            get { return _selected; }
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            _window.DialogResult = false;
        }

        public SortedDictionary<double,double> GetResult()
        {
            // Null when no fit has run since the last SetData, because SetData clears the fitted
            // points.
            if (_xyApprox.Count == 0) return null;
            var sd = new SortedDictionary<double, double>();
            foreach (var d in _xyApprox)
            {
                sd.Add(d.Key, d.Value);
            }
            return sd;
        }

        private void MainFigureButtonClick(object sender, RoutedEventArgs e)
        {
            // Resets zoom and pan on the main plot.
            MainFigure.ResetAllAxes();
        }

        private void DeviationFigureClick(object sender, RoutedEventArgs e)
        {
            DeviationFigure.ResetAllAxes();
        }
    }
}
