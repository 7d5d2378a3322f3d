/*
 * Shows equilibrium results as a data grid and two OxyPlot charts: chart 1 plots substance amounts
 * or temperature against an argument, and chart 2 plots total and specific Gibbs energy. Process
 * takes the output data and calls BuildTable, which fills the grid and collects substance names
 * into _nameComp. It then calls BuildGraphic, which picks the X argument, fills both axis
 * selectors from _nameComp and draws chart 2, so the two must run in that order. Selecting items
 * in the selectors runs SelectItemAxis, which redraws chart 1. UpdateAxis rebuilds a chart's axes
 * from min/max fields that persist between calls, with AxisGrid rounding each range to a grid.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TDModule.Equilibrium.UI.Properties;
using Lorlevex.TeDy.Base;
using OxyPlot;
using OxyPlot.Axes;
using DataPoint = OxyPlot.DataPoint;
using Axis = OxyPlot.Axes.Axis;
using OxyPlot.Series;
using Clipboard = System.Windows.Forms.Clipboard;
using Color = OxyPlot.OxyColor;
using Grid = System.Windows.Controls.Grid;
using Path = System.IO.Path;
using PlotView = OxyPlot.Wpf.PlotView;
using PngExporter = OxyPlot.Wpf.PngExporter;
using ShapesRenderContext = OxyPlot.Wpf.ShapesRenderContext;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using Binding = System.Windows.Data.Binding;
using Point = System.Drawing.Point;
using System.Windows.Controls.Primitives;
using System.Windows.Media.TextFormatting;
using Lorlevex.TeDy.Math;
using Utils = Lorlevex.TeDy.Math.Utils;
using Syncfusion.Windows.Tools.Controls;
using System.Drawing;
using System.Drawing.Imaging;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    public partial class EquilibriumResult : IxrivoUserControl, ITDGuiPostprocessor
    {
        /// <summary>
        /// Exposes only the first chart model, the one SelectItemAxis draws; the energy model is
        /// not reachable through this property.
        /// </summary>
        public PlotModel Plot
        {
            get
            {
                return _plotModel1;
            }
        }

        /// <summary>
        /// Both models get a horizontal legend placed outside the plot area, above it, on a
        /// translucent white background. At this point f1Title is still null and f2Title is empty.
        /// Later code reassigns only _plotModel1.Title, in SelectItemAxis.
        /// </summary>
        public EquilibriumResult()
        {
            InitializeComponent();
            SetAxisLabels();
            _plotModel1 = new PlotModel { Title = f1Title, IsLegendVisible = true, LegendOrientation = LegendOrientation.Horizontal, LegendPlacement = LegendPlacement.Outside, LegendPosition = LegendPosition.TopCenter, LegendBackground = OxyColor.FromAColor(200, OxyColors.White), LegendBorder = OxyColors.Black, };
            _plotModel2 = new PlotModel { Title = f2Title, IsLegendVisible = true, LegendOrientation = LegendOrientation.Horizontal, LegendPlacement = LegendPlacement.Outside, LegendPosition = LegendPosition.TopCenter, LegendBackground = OxyColor.FromAColor(200, OxyColors.White), LegendBorder = OxyColors.Black, };
            // Each model is hosted in its own PlotView, and the two views go into two different
            // grids, gridForGraphics and gridForGraphics1.
            var view = new PlotView { Model = _plotModel1 };
            Grid.SetRow(view, 0);
            gridForGraphics.Children.Add(view);
            var view1 = new PlotView { Model = _plotModel2 };
            Grid.SetRow(view1, 1);
            gridForGraphics1.Children.Add(view1);
            Grid.SetRow(this, 0);
        }

        /// <summary>
        /// Holds the solutions being displayed. Process replaces it with the incoming data, and
        /// BuildTable also uses it as the grid's ItemsSource.
        /// </summary>
        private EquilibriumOutputData _solutions = new EquilibriumOutputData();
        /// <summary>
        /// Maps a solution to its X value. It is used for the energy chart and for chart 1 when the
        /// argument entry at index 0 is chosen on X. BuildGraphic and SelectItemAxis assign it.
        /// </summary>
        private Func<OutputParameters, double> _funcArg;
        private string _xLabel;
        /// <summary>
        /// Holds distinct substance names in the order they first appear across solutions. Selector
        /// item i (for i of 1 or more) corresponds to _nameComp[i - 1], because item 0 is the
        /// argument label.
        /// </summary>
        private readonly List<string> _nameComp = new List<string>();
        private string f1Title;
        private string f2Title = string.Empty;
        /// <summary>
        /// Series bind to axes through these keys. UpdateAxis gives the left Y axis the key Y1 and
        /// the right Y axis the key Y2.
        /// </summary>
        private const string Axis1Key = "Y1";
        private const string Axis2Key = "Y2";

        /// <summary>
        /// _yLabel1 and _yLabel4 are not readonly because SelectItemAxis overwrites them to retitle
        /// the axes of chart 1.
        /// </summary>
        private string _yLabel1 = Properties.Resources.AxisN;
        private readonly string _yLabel2 = Properties.Resources.TableHeaderTotalEnergy;
        private readonly string _yLabel3 = Properties.Resources.TableHeaderSpecificEnergy;
        private string _yLabel4 = Properties.Resources.AxisT;

        private readonly PlotModel _plotModel1;
        private readonly PlotModel _plotModel2;

        /// <summary>
        /// Starts in the user's Pictures folder. SavePicture then moves it to the folder of the
        /// last saved file.
        /// </summary>
        private string _initialDir = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        /// <summary>
        /// Maps each selected Y-selector index to the series title, which is the item text cut
        /// before any '('. SelectItemAxis rebuilds it on every redraw.
        /// </summary>
        private Dictionary<int, string> _dictSelect = new Dictionary<int, string>();

        /// <summary>
        /// Range fields. MinX/MaxX, MinY/MaxY and MinY1/MaxY1 hold the X, left and right ranges of
        /// chart 1. MinXG/MaxXG, MinYG/MaxYG and MinY2/MaxY2 hold the same ranges for the energy
        /// chart. UpdateCombo reads them back to rebuild the axes.
        /// </summary>
        private double MaxX;
        private double MinX;
        private double MaxXG;
        private double MinXG;
        private double MaxY = double.NegativeInfinity;
        private double MinY = double.PositiveInfinity;
        private double MaxX1;
        private double MinY1;
        private double MinX1;
        private double MaxY1;
        private double MaxY2 = double.NegativeInfinity;
        private double MinY2 = double.PositiveInfinity;
        private double MinYG;
        private double MaxYG;
        /// <summary>
        /// Holds the substance whose amount serves as X on chart 1. SelectItemAxis sets it from the
        /// chosen X item.
        /// </summary>
        private string _xSubstanceName = "";
        /// <summary>
        /// Holds the X-selector position of the last X item that raised an event. Index 0 means the
        /// argument entry; 1 or more means a substance.
        /// </summary>
        private int indx;

        public static List<double [,]> vL;
        public static List<string[]> nameCom;

        /// <summary>
        /// Tab 0 saves chart 1, tab 1 saves chart 2, and any other tab shows two dialogs, one per
        /// chart, with the same default name. Because _initialDir is passed by ref, the second
        /// dialog opens in the folder chosen in the first.
        /// </summary>
        public void SaveFigure()
        {
            var filename = "Безыменный";
            switch (TabControlResults.SelectedIndex)
            {
                case 0:
                    SavePicture(_plotModel1, ref _initialDir, filename);
                    break;
                case 1:
                    SavePicture(_plotModel2, ref _initialDir, filename);
                    break;
                default:
                    SavePicture(_plotModel1, ref _initialDir, filename);
                    SavePicture(_plotModel2, ref _initialDir, filename);
                    break;
            }
        }

        /// <summary>
        /// The format comes from FilterIndex (1 BMP, 2 PNG, 3 SVG), not from the extension the user
        /// types. Cancelling the dialog leaves initialDir unchanged. The image size is the model's
        /// Width and Height, which come from its last render in the view.
        /// </summary>
        public static void SavePicture(PlotModel plotModel, ref string initialDir, string fileName)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "BMP (*.bmp)|*.bmp|PNG (*.png)|*.png|SVG (*.svg)|*.svg",
                RestoreDirectory = true,
                DefaultExt = ".bmp",
                AddExtension = true,
                FileName = fileName,
                InitialDirectory = initialDir,
            };

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                switch (saveFileDialog.FilterIndex)
                {
                    case 1:
                        {
                            // For BMP, the chart is rendered at 96 dpi on white into a WPF bitmap.
                            // The pixels are copied into a GDI+ bitmap of the same size and
                            // premultiplied 32-bit format. Int32Rect.Empty selects the whole
                            // source, and Height * Stride is the size of the locked buffer.
                            var bitmapSource = PngExporter.ExportToBitmap(plotModel, (int)plotModel.Width, (int)plotModel.Height, OxyColors.White, 96);
                            var bitmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, PixelFormat.Format32bppPArgb);
                            var data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
                            bitmapSource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                            // The bits must be unlocked before Save, because the bitmap's memory
                            // is pinned while locked.
                            bitmap.UnlockBits(data);
                            bitmap.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                            break;
                        }
                    case 2:
                        {
                            using (Stream stream = saveFileDialog.OpenFile())
                            {
                                // PNG is rendered on the same white background as BMP.
                                PngExporter.Export(plotModel, stream, (int)plotModel.Width, (int)plotModel.Height, OxyColors.White, 96);
                            }
                            break;
                        }
                    case 3:
                        {
                            // SVG is written through File.Create on the chosen path rather than
                            // through the dialog's OpenFile. The render context over a new canvas
                            // supplies text measurement for the export.
                            using (Stream s = File.Create(saveFileDialog.FileName))
                            {
                                var context = new ShapesRenderContext(new Canvas());
                                SvgExporter.Export(plotModel, s, (int)plotModel.Width, (int)plotModel.Height, false, context);
                            }
                            break;
                        }
                }
                // Remembers the folder only after a confirmed save, so the next dialog opens
                // there.
                initialDir = Path.GetDirectoryName(saveFileDialog.FileName);
            }
        }

        private void SetAxisLabels()
        {
        }

        /// <summary>
        /// Implements the base-class build hook by calling SetAxisLabels and reporting success.
        /// </summary>
        protected override bool DerivedBuildContent()
        {
            SetAxisLabels();

            return true;
        }

        /// <summary>
        /// Builds chart 2 and prepares the selectors for chart 1. Min and Max on the pressure and
        /// temperature lists throw InvalidOperationException when there are no solutions. When
        /// neither pressure nor temperature varies (case 0), X is read from the quantity named by
        /// the X selector's first selected item. That lambda reads the selector each time it is
        /// called, not when it is created, so it sees the selectors as rebuilt below.
        /// </summary>
        private void BuildGraphic()
        {
            var listPressure = new List<double>();
            var listTemperature = new List<double>();
            var numberAbscisses = 0;

            foreach (var solution in _solutions)
            {
                listPressure.Add(solution.Pressure);
                listTemperature.Add(solution.Temperature);
            }

            // Only pressure varies, so pressure becomes the X axis. Case 2 is the same for
            // temperature. If both vary (case 3), the previous values of _funcArg, _xLabel and the
            // titles stay in effect; when there are none yet, case 2 is used.
            if ((listPressure.Min() != listPressure.Max()) && (listTemperature.Min() == listTemperature.Max()))
            {
                numberAbscisses = 1;
            }

            if ((listTemperature.Min() != listTemperature.Max()) && (listPressure.Min() == listPressure.Max()))
            {
                numberAbscisses = 2;
            }

            // This check runs last, so when both vary it overrides the two earlier assignments.
            if (((listPressure.Min() != listPressure.Max()) && listTemperature.Min() != listTemperature.Max()))
            {
                numberAbscisses = 3;
            }

            switch (numberAbscisses)
            {
                case 0:
                    _funcArg = s =>
                    {
                        var displayName = ChangeAxisX.SelectedItems.OfType<ComboBoxItemAdv>().FirstOrDefault().Content as string;
                        if (s.QuantitiesMap.ContainsKey(displayName))
                            return s.QuantitiesMap[displayName];
                        else
                            return 0.0;

                    };
                    _xLabel = Properties.Resources.AxisN;
                    f1Title = Properties.Resources.ERGraphHeader1;
                    f2Title = Properties.Resources.ERGraphHeader2;
                    break;
                case 1:
                    _funcArg = s => s.Pressure;
                    _xLabel = Properties.Resources.PressureAxis;
                    f1Title = Properties.Resources.ERGraphHeader3;
                    f2Title = Properties.Resources.ERGraphHeader4;
                    break;
                case 2:
                    _funcArg = s => s.Temperature;
                    _xLabel = Properties.Resources.AxisT;
                    f1Title = Properties.Resources.ERGraphHeader5;
                    f2Title = Properties.Resources.ERGraphHeader6;
                    break;
                case 3:
                    if (_funcArg == null)
                        goto case 2;
                    break;
            }
            //очищаем при загрузки несколько файлов, чтобы не было дублей
            ChangeAxisX.Items.Clear();
            ChangeAxisY.Items.Clear();
            // Both selectors get the same entries: the argument label first, then every substance.
            // X items react only to Selected, while Y items react to both Selected and UnSelected,
            // so unticking a Y set also redraws chart 1. The handlers are attached before the
            // selections below are set.
            var axisnames = new List<string> { _xLabel };
            axisnames.AddRange(_nameComp);
            //флаг для выбора
            var index = 0;
            foreach (var celem in axisnames)
            {
                var itemX = new ComboBoxItemAdv { Content = celem };
                itemX.Selected += SelectItemAxis;
                ChangeAxisX.Items.Add(itemX);
                var itemY = new ComboBoxItemAdv { Content = celem };
                itemY.Selected += SelectItemAxis;
                itemY.UnSelected += SelectItemAxis;
                ChangeAxisY.Items.Add(itemY);
                index++;
            }
            //выделяем набор для графиков
            ChangeAxisX.SelectedItems = new ObservableCollection<ComboBoxItemAdv>(ChangeAxisX.Items.OfType<ComboBoxItemAdv>());
            ChangeAxisY.SelectedItems = new ObservableCollection<ComboBoxItemAdv>(ChangeAxisY.Items.OfType<ComboBoxItemAdv>());
            index = 0;
            //выключаем и включаем нужные наборы
            foreach (var itemcomx in ChangeAxisX.Items)
            {
                var item = itemcomx as ComboBoxItemAdv;
                if (index != 0)
                {
                    item.IsSelected = false;
                    (ChangeAxisX.SelectedItems as ObservableCollection<ComboBoxItemAdv>).Remove(item);
                }
                else
                {
                    item.IsSelected = true;
                    ChangeAxisX.DefaultText = item.Content.ToString();
                }
                index++;
            }
            ChangeAxisX.SelectedIndex = 0;

            index = 0;
            foreach (var itemcomy in ChangeAxisY.Items)
            {
                var item = itemcomy as ComboBoxItemAdv;
                if (index == 0)
                {
                    item.IsSelected = false;
                    (ChangeAxisY.SelectedItems as ObservableCollection<ComboBoxItemAdv>).Remove(item);
                }
                else
                    item.IsSelected = true;
                index++;
            }

            //значения для графиков энергии
            var series1 = new LineSeries
            {
                StrokeThickness = 2,
                CanTrackerInterpolatePoints = false,
                Title = _yLabel2,
                MarkerSize = 3,
                MarkerType = MarkerType.Circle,
                Color = _plotModel2.DefaultColors[0],
                MarkerFill = _plotModel2.DefaultColors[0],
                YAxisKey = Axis1Key
            };
            var series2 = new LineSeries
            {
                StrokeThickness = 2,
                CanTrackerInterpolatePoints = false,
                Title = _yLabel2,
                MarkerSize = 3,
                MarkerType = MarkerType.Circle,
                Color = _plotModel2.DefaultColors[1],
                MarkerFill = _plotModel2.DefaultColors[1],
                YAxisKey = Axis2Key
            };
            SetAxisLabels();
            // Points follow the order of _solutions. Each point takes X from _funcArg, and Y from
            // the total or the specific Gibbs energy.
            foreach (var solution in _solutions)
            {
                series1.Points.Add(new DataPoint(_funcArg(solution), solution.EnergGibbs));
                series2.Points.Add(new DataPoint(_funcArg(solution), solution.EnergGibbsSpec));
            }
            // Max/Min over the points throw if there are no solutions. X limits for the energy
            // chart come from the values _funcArg plots.
            MaxYG = series1.Points.Max(p => p.Y);
            MinYG = series1.Points.Min(p => p.Y);
            MaxY2 = series2.Points.Max(p => p.Y);
            MinY2 = series2.Points.Min(p => p.Y);
            MinXG = series1.Points.Min(p => p.X);
            MaxXG = series1.Points.Max(p => p.X);
            _plotModel2.Series.Clear();
            _plotModel2.Series.Add(series1);
            _plotModel2.Series.Add(series2);
            // The X title passed here is _yLabel1, which SelectItemAxis can change. flagColor 1
            // colours each Y axis like its series.
            UpdateAxis(_plotModel2, MinYG, MaxYG, MinY2, MaxY2, MinXG, MaxXG, _yLabel2, _yLabel3, _yLabel1, 1);
        }

        /// <summary>
        /// Reapplies the stored limits to the chart on the current tab: tab 1 is the energy chart,
        /// and any other tab is chart 1. UpdateAxisClick calls it, so lin/log choices take effect
        /// without rebuilding series.
        /// </summary>
        public void UpdateCombo()
        {
            if (TabControlResults.SelectedIndex == 1)
                UpdateAxis(_plotModel2, MinYG, MaxYG, MinY2, MaxY2, MinXG, MaxXG, _yLabel2, _yLabel3, _yLabel1, 1);
            else
                UpdateAxis(_plotModel1, MinY, MaxY, MinY1, MaxY1, MinX, MaxX, _yLabel1, _yLabel4, _xLabel, 0);
        }

        /// <summary>
        /// Handles selection changes from both selectors. anyXSelected and anyYSelected reflect the
        /// IsSelected state at the moment the handler runs. The handler may change the argument,
        /// and then redraws chart 1 from the ticked Y sets.
        /// </summary>
        private void SelectItemAxis(object sender, RoutedEventArgs e)
        {
            var item = sender as ComboBoxItemAdv;
            if (item != null)
            {
                var nameCombobox = ((item.Parent as ComboBoxAdv).Name);
                var anyXSelected = ChangeAxisX.Items.Cast<object>().Select(itemcombobox => itemcombobox as ComboBoxItemAdv).Any(itcb => itcb.IsSelected);
                var anyYSelected = ChangeAxisY.Items.Cast<object>().Select(itemcombobox => itemcombobox as ComboBoxItemAdv).Any(itcb => itcb.IsSelected);

                //Дополнительная обработка названия добавляемого набора, для соответствия взятия массива из _solutions
                if (nameCombobox == "ChangeAxisX")
                {
                    // For an X item, the name is taken as the text before the first "моль" or,
                    // failing that, before the first comma, minus one more character. When an item
                    // at index 1 or above is selected, the name is replaced below with the exact
                    // entry from _nameComp.
                    var index = item.Content.ToString().IndexOf("моль");
                    if (index != -1)
                        _xSubstanceName = item.Content.ToString().Substring(0, index - 1);
                    else
                    {
                        index = item.Content.ToString().IndexOf(",");
                        if (index != -1)
                            _xSubstanceName = item.Content.ToString().Substring(0, index - 1);
                    }
                    indx = ChangeAxisX.Items.IndexOf(item);

                }

                // Only a Selected event on an X item changes the argument. Choosing index 0 sets
                // the right-axis title to the current _xLabel.
                if ((nameCombobox == "ChangeAxisX") && (e.RoutedEvent.Name == "SelectedEvent"))
                {
                    if (indx == 0)
                    {
                        SetAxisLabels();
                        _yLabel4 = _xLabel;
                    }
                    else
                        if (indx >= 1)
                    {
                        // The chosen substance is the argument; a solution without it plots as 0.
                        _xSubstanceName = _nameComp[indx - 1];
                        var xName = _xSubstanceName;
                        _funcArg = s =>
                        {
                            return s.QuantitiesMap.ContainsKey(xName) ? s.QuantitiesMap[xName] : 0.0;
                        }
                        ;
                        // For example, a substance named CO2 gives the X title "CO2, моль" and a
                        // chart title made of ERGraphHeader7 followed by CO2.
                        _xLabel = _nameComp[indx - 1] + ", моль";
                        f1Title = Properties.Resources.ERGraphHeader7 + _nameComp[indx - 1];
                    }
                }

                //если в обоиз списках есть хоть один выбранный набор
                if (anyXSelected && anyYSelected)
                {
                    // Chart-1 limits restart at 0 on every redraw. Because they are then combined
                    // with Math.Max and Math.Min, each range always includes zero: Y values from 2
                    // to 5 give MinY 0 and MaxY 5.
                    MaxY = 0;
                    MinY = 0;
                    MaxY1 = 0;
                    MinY1 = 0;
                    MaxX = 0;
                    MinX = 0;
                    _plotModel1.Title = f1Title;
                    //рисуем новую кривую
                    _plotModel1.Series.Clear();
                    _dictSelect.Clear();
                    //Заполняем имена выбранных наборов
                    foreach (var itemcomy in ChangeAxisY.Items)
                    {
                        var it = itemcomy as ComboBoxItemAdv;
                        if (it.IsSelected == true)
                        {
                            var contentY = it.Content.ToString();
                            var indexY = contentY.IndexOf('(');
                            if (indexY != -1)
                                contentY = it.Content.ToString().Substring(0, indexY);
                            _dictSelect.Add(ChangeAxisY.Items.IndexOf(it), contentY);
                        }
                    }
                    //Цикл проходит по кол-ву выбранных наборов и строит графики
                    foreach (var selected in _dictSelect)
                    {
                        // Установка параметров графика
                        var series = new LineSeries
                        {
                            StrokeThickness = 2,
                            CanTrackerInterpolatePoints = false,
                            Title = selected.Value,
                            MarkerSize = 3,
                            MarkerType = MarkerType.Circle,
                        };
                        //если в списке _solutions есть такое значение то строим графики зависимости от него
                        if (selected.Key >= 1)
                        {
                            // Only solutions that contain the plotted substance are used. If
                            // _xSubstanceName is one of their keys, it supplies X; otherwise points
                            // are added only when the argument entry (index 0) is chosen.
                            foreach (var solution in _solutions.Where(s => s.QuantitiesMap.ContainsKey(selected.Value)).ToList())
                            {
                                // Checking the index in the key list has the same effect as
                                // ContainsKey on _xSubstanceName.
                                if (solution.QuantitiesMap.Keys.ToList().IndexOf(_xSubstanceName) != -1)
                                {
                                    series.Points.Add(new DataPoint(solution.QuantitiesMap[_xSubstanceName], solution.QuantitiesMap[selected.Value]));

                                }
                                else if (indx == 0)
                                {
                                    series.Points.Add(new DataPoint(_funcArg(solution), solution.QuantitiesMap[selected.Value]));

                                }
                            }
                            // The limits are updated only when points were added, which is not the
                            // case when _xSubstanceName matches nothing and indx is not 0.
                            if (series.Points.Count > 0)
                            {
                                MaxY = Math.Max(MaxY, series.Points.Max(p => p.Y));
                                MinY = Math.Min(MinY, series.Points.Min(p => p.Y));
                                MaxX = Math.Max(MaxX, series.Points.Max(p => p.X));
                                MinX = Math.Min(MinX, series.Points.Min(p => p.X));
                            }
                            series.YAxisKey = Axis1Key;
                            _plotModel1.Series.Add(series);
                            // Whenever a substance series is drawn, the left-axis title becomes
                            // _yLabel2.
                            _yLabel1 = _yLabel2;
                        }

                        // The argument entry on Y plots temperature against the current X on the
                        // right axis. The X limits are recomputed against MaxX1 and MinX1, not
                        // against the running MaxX and MinX.
                        if (selected.Key == 0)
                        {
                            foreach (var solution in _solutions)
                            {
                                if (solution.QuantitiesMap.ContainsKey(_xSubstanceName))
                                {
                                    series.Points.Add(new DataPoint(solution.QuantitiesMap[_xSubstanceName], solution.Temperature));
                                }
                                else if (indx == 0)
                                {
                                    series.Points.Add(new DataPoint(_funcArg(solution), solution.Temperature));

                                }
                            }
                            series.YAxisKey = Axis2Key;
                            _plotModel1.Series.Add(series);
                            MaxX = Math.Max(MaxX1, series.Points.Max(p => p.X));
                            MinX = Math.Min(MinX1, series.Points.Min(p => p.X));
                            // When temperature is the only selected set, its range goes to the
                            // left-axis fields and the left title becomes temperature. Otherwise
                            // it goes to the right-axis fields MinY1 and MaxY1.
                            if (_dictSelect.Count == 1)
                            {
                                MaxY = Math.Max(MaxY1, series.Points.Max(p => p.Y));
                                MinY = Math.Min(MinY1, series.Points.Min(p => p.Y));
                                _yLabel1 = "Температура, К";
                            }
                            else
                            {
                                MaxY1 = Math.Max(MaxY1, series.Points.Max(p => p.Y));
                                MinY1 = Math.Min(MinY1, series.Points.Min(p => p.Y));
                            }
                        }
                    }
                    UpdateAxis(_plotModel1, MinY, MaxY, MinY1, MaxY1, MinX, MaxX, _yLabel1, _yLabel4, _xLabel, 0);
                }

                //Если в списке нет выделенных графиков
                else
                {
                    // With nothing selected in either selector, chart 1 is emptied and redrawn
                    // blank.
                    _plotModel1.Series.Clear();
                    _plotModel1.InvalidatePlot(true);
                }
            }


        }

        //Созданеи кастомной оси, чтобы сетка была видна вне зависимости от того сколько там реально точек
        public void UpdateAxis(PlotModel plotModel, double miny1, double maxy1, double miny2, double maxy2, double minx1, double maxx1, string titley1, string titley2, string titlex, int flagColor)
        {
            // Axes are rebuilt from scratch on every call. A range whose two ends are both 0 skips
            // AxisGrid, so its limits and steps stay 0. The right axis is created only when its
            // range is not 0 to 0.
            double minY1 = 0, maxY1 = 0, minY2 = 0, maxY2 = 0, stepy1 = 0, stepyMinor1 = 0, stepy2 = 0, stepyMinor2 = 0, minX1 = 0, maxX1 = 0, stepx = 0, stepxMinor = 0;
            if (maxy1 != 0 || miny1 != 0)
                AxisGrid(maxy1, miny1, out minY1, out maxY1, out stepy1, out stepyMinor1);
            if (minx1 != 0 || maxx1 != 0)
                AxisGrid(maxx1, minx1, out minX1, out maxX1, out stepx, out stepxMinor);
            if (maxy2 != 0 || miny2 != 0)
                AxisGrid(maxy2, miny2, out minY2, out maxY2, out stepy2, out stepyMinor2);
            plotModel.Axes.Clear();
            Axis yAxis1, yAxis2, xAxis;
            // Linear axes take the rounded limits. Logarithmic axes get no limits from here.
            if (Y1Lin.IsChecked == true)
            {
                yAxis1 = new LinearAxis { Minimum = minY1, Maximum = maxY1, Position = AxisPosition.Left };
            }
            else
            {
                yAxis1 = new LogarithmicAxis { Position = AxisPosition.Left };

            }
            yAxis1.MajorGridlineStyle = LineStyle.Solid;
            yAxis1.MinorGridlineStyle = LineStyle.None;
            yAxis1.Title = titley1;
            yAxis1.Key = Axis1Key;
            yAxis1.IntervalLength = 200;
            // The major step is half of AxisGrid's step, and the minor step is a tenth of its
            // minor step. For example, a step of 10 gives major 5, and a minor step of 5 gives a
            // minor step of 0.5.
            yAxis1.MajorStep = stepy1 / 2;
            yAxis1.MinorStep = stepyMinor1 / 10;
            if (flagColor == 1)
            {
                yAxis1.TextColor = plotModel.DefaultColors[0];
                yAxis1.TitleColor = plotModel.DefaultColors[0];
                yAxis1.TicklineColor = plotModel.DefaultColors[0];
                yAxis1.AxislineColor = plotModel.DefaultColors[0];
            }
            // With flagColor 1, the right axis uses colour 1 to match the second energy series.
            // Otherwise it uses colour 0.
            if (maxy2 != 0 || miny2 != 0)
            {

                if (Y2Lin.IsChecked == true)
                {

                    yAxis2 = new LinearAxis { Minimum = minY2, Maximum = maxY2, Position = AxisPosition.Right };
                }
                else
                {
                    yAxis2 = new LogarithmicAxis { Position = AxisPosition.Right };

                }
                yAxis2.MajorGridlineStyle = LineStyle.Solid;
                yAxis2.MinorGridlineStyle = LineStyle.None;
                yAxis2.Title = titley2;
                yAxis2.IntervalLength = 200;
                yAxis2.MajorStep = stepy2 / 2;
                yAxis2.MinorStep = stepyMinor2 / 10;
                yAxis2.Key = Axis2Key;
                if (flagColor == 1)
                {
                    yAxis2.TextColor = plotModel.DefaultColors[1];
                    yAxis2.TitleColor = plotModel.DefaultColors[1];
                    yAxis2.TicklineColor = plotModel.DefaultColors[1];
                    yAxis2.AxislineColor = plotModel.DefaultColors[1];
                    yAxis2.AxislineThickness = 2;
                }
                else
                {
                    yAxis2.TextColor = plotModel.DefaultColors[0];
                    yAxis2.TitleColor = plotModel.DefaultColors[0];
                    yAxis2.TicklineColor = plotModel.DefaultColors[0];
                    yAxis2.AxislineColor = plotModel.DefaultColors[0];
                    yAxis2.AxislineThickness = 2;
                }
                plotModel.Axes.Add(yAxis2);
            }
            // The X axis gets only limits, not explicit steps. Its spacing comes from
            // IntervalLength.
            if (X1Lin.IsChecked == true)
            {

                xAxis = new LinearAxis { Minimum = minX1, Maximum = maxX1, Position = AxisPosition.Bottom };
            }
            else
            {
                xAxis = new LogarithmicAxis { Position = AxisPosition.Bottom };

            }

            xAxis.MajorGridlineStyle = LineStyle.Solid;
            xAxis.MinorGridlineStyle = LineStyle.None;
            xAxis.Title = titlex;
            xAxis.IntervalLength = 200;
            plotModel.Axes.Add(yAxis1);
            plotModel.Axes.Add(xAxis);
            plotModel.InvalidatePlot(true);
        }

        private void UpdateAxisClick(object sender, RoutedEventArgs e)
        {
            UpdateCombo();
        }

        /// <summary>
        /// Rounds a range outward to multiples of half a power-of-ten step. x1 and x2 may arrive in
        /// either order. a is the end with the larger magnitude and b the other end, and the if
        /// below picks which is the top.
        /// </summary>
        public static void AxisGrid(double x1, double x2, out double min, out double max, out double majorStep, out double minorStep)
        {
            // диапазон от x1 до x2
            double a, b; // |a| > |b|
            if (Math.Abs(x1) > Math.Abs(x2))
            {
                a = x1; b = x2;
            }
            else
            {
                a = x2; b = x1;
            }

            // If the span is under 1e-12 (a flat series), the step becomes a tenth of the value so
            // the axis still has a visible range. If the value is also near zero, a fixed 1e-12 is
            // used instead, which keeps the divisions below from dividing by zero. The step uses
            // the magnitude of a, so it stays positive when a is negative.
            majorStep = Math.Abs(a - b) < 1e-12
                ? Math.Abs(a) < 1e-12
                  ? 1e-12
                  : Math.Abs(a) / 10
                : Utils.Power(10, (int)Math.Floor(Math.Log10(Math.Abs(a - b))));

            // For example, with a minor step of 5, x1 = 37 and x2 = 2 give max = ceil(37/5)*5 = 40
            // and min = floor(2/5)*5 = 0.
            minorStep = majorStep / 2;

            if (a > b)
            {
                max = Math.Ceiling(a / minorStep) * minorStep;
                min = Math.Floor(b / minorStep) * minorStep;
            }
            else
            {
                // This branch handles a below b. For example, x1 = -5 and x2 = -40 give a = -40
                // and b = -5; with a minor step of 5, max = ceil(-1)*5 = -5 and min = floor(-8)*5
                // = -40.
                max = Math.Ceiling(b / minorStep) * minorStep;
                min = Math.Floor(a / minorStep) * minorStep;
            }
            // If rounding still leaves a collapsed range, it is widened by one minor step on each
            // side.
            if (max - min < 1e-12)
            {
                max += minorStep;
                min -= minorStep;
            }
        }

        /// <summary>
        /// Shows or hides a series and redraws its model. A series not attached to any model only
        /// has its flag changed.
        /// </summary>
        private static void SelectCombo(Series series, bool visible)
        {
            series.IsVisible = visible;

            if (series.PlotModel != null)
            {
                series.PlotModel.InvalidatePlot(true);
            }
        }



        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        public static List<string> TempList = new List<string>();

        /// <summary>
        /// Returns false when the data is not equilibrium output, and then neither the table nor
        /// the charts are rebuilt. BuildTable runs first because BuildGraphic builds the selectors
        /// from the _nameComp it fills.
        /// </summary>
        public bool Process(ITDOutputData outputData)
        {
            _solutions = outputData as EquilibriumOutputData;
            if (_solutions == null)
            {
                return false;
            }
            BuildTable();

            BuildGraphic();
            return true;
        }

        /// <summary>
        /// Three fixed columns are followed by one column per substance, bound through the indexer
        /// path QuantitiesMap[name]. The Where filter keeps a name from appearing twice when it
        /// occurs in several solutions. All columns share _valuesStringFormat.
        /// </summary>
        private void BuildTable()
        {
            listOfResult.Columns.Clear();
            listOfResult.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.TableHeaderTemperature, Binding = new Binding("Temperature") { StringFormat = _valuesStringFormat } });
            listOfResult.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.TableHeaderTotalEnergy, Binding = new Binding("EnergGibbs") { StringFormat = _valuesStringFormat } });
            listOfResult.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.TableHeaderSpecificEnergy, Binding = new Binding("EnergGibbsSpec") { StringFormat = _valuesStringFormat } });

            _nameComp.Clear();
            foreach (var sol in _solutions)
            {
                _nameComp.AddRange(sol.QuantitiesMap.Keys.Where(comName => !_nameComp.Contains(comName)));
            }
            foreach (var name in _nameComp)
            {
                listOfResult.Columns.Add(new DataGridTextColumn { Header = string.Format("{0}, {1}", name, Properties.Resources.TableHeaderSubstanceQuantity), Binding = new Binding(string.Format("QuantitiesMap[{0}]", name)) { StringFormat = _valuesStringFormat } });
            }
            listOfResult.ItemsSource = _solutions;
        }

        /// <summary>
        /// "f2" is fixed-point with two decimals. ApplyOptionsButtonClick changes it.
        /// </summary>
        private string _valuesStringFormat = "f2";

        /// <summary>
        /// For example, entering 4 gives "f4" and rebuilds the table only, not the charts. Text
        /// that is not an integer is ignored.
        /// </summary>
        private void ApplyOptionsButtonClick(object sender, RoutedEventArgs e)
        {
            int count;
            if (int.TryParse(TbCharCount.Text, out count))
            {
                // InvariantCulture builds the format string from plain digits, whatever the
                // current culture.
                _valuesStringFormat = "f" + count.ToString(CultureInfo.InvariantCulture);
                BuildTable();
            }
        }
    }
}
