/*
 * Shows the results of an equilibrium calculation as a data grid and a line plot, and exports them
 * to a picture or a spreadsheet. Process accepts only EquilibriumOutputData, then BuildTable adds
 * a grid column for every substance found in any result row and fills _nameComp. BuildGraphic then
 * uses that list to build one DataSelector and one line series per substance. The two combo boxes
 * pick the quantity shown on each axis, and SelectArgument swaps the selectors' delegates so the
 * series read new points. BuildTable must run before BuildGraphic and export, since both read
 * _nameComp and the grid columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Wpf;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Base.UI;
using Lorlevex.TeDy.Math;
using Axis = OxyPlot.Wpf.Axis;
using LogarithmicAxis = OxyPlot.Wpf.LogarithmicAxis;
using LineStyle = OxyPlot.LineStyle;
using MessageBox = System.Windows.MessageBox;
using Brushes = System.Windows.Media.Brushes;
using Lorlevex.TDModule.Equilibrium.UI.Properties;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    /// <summary>
    /// Логика взаимодействия для EquilibriumGraphics.xaml
    /// </summary>
    public partial class EquilibriumGraphics : IxrivoUserControl, ITDGuiPostprocessor
    {
        #region Fields

        /// <summary>
        /// результат
        /// </summary>
        private EquilibriumOutputData _solutions;

        /// <summary>
        /// формат вывода данных
        /// </summary>
        private readonly string _valuesStringFormat = "g4";

        /// <summary>
        /// список имен веществ, которые принимали участие в расчете
        /// </summary>
        private readonly List<string> _nameComp = new List<string>();
        
        /// <summary>
        /// Cловарь из выборок данных
        /// </summary>
        private readonly Dictionary<string, DataSelector<OutputParameters>> _selectors =
            new Dictionary<string, DataSelector<OutputParameters>>();

        /// <summary>
        /// Логарифмическая ось оси абцисс 
        /// </summary>
        private readonly LogarithmicAxis LogXAxis = new LogarithmicAxis
        {
            MajorGridlineStyle = LineStyle.Dot,
            Position = AxisPosition.Bottom,
            Title = "X"
        };

        /// <summary>
        /// Логарифмическая ось оси ординат 
        /// </summary>
        private readonly LogarithmicAxis LogYAxis = new LogarithmicAxis
        {
            MajorGridlineStyle = LineStyle.Dot,
            Position = AxisPosition.Left,
            Title = "Y"
        };

        /// <summary>
        /// каталог для сохранения рисунков
        /// </summary>
        private string _initialDir = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        /// <summary>
        /// Возможные выборки
        /// </summary>
        public ObservableCollection<string> AxisArguments;

        /// <summary>
        /// Точки на графике
        /// </summary>
        public ObservableCollection<double[]> Points;

        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор
        /// </summary>
        public EquilibriumGraphics()
        {
            // Both collections are created before InitializeComponent and before any handler runs,
            // so code that reads them, such as SelectArgument, never sees null.
            AxisArguments = new ObservableCollection<string>();
            Points = new ObservableCollection<double[]>();
            InitializeComponent();
        }

        #endregion

        #region Process

        /// <summary>
        /// Process input data
        /// </summary>
        /// <param name="outputData">Output of TD module</param>
        /// <returns></returns>
        public bool Process(ITDOutputData outputData)
        {
            //проверка, что на вход поступят данные конкретного типа
            _solutions = outputData as EquilibriumOutputData;
            // Any other output type is rejected with false, and the grid and plot are not rebuilt.
            if (_solutions == null)
            {
                return false;
            }
            //Вывод на экран
            BuildTable();
            // BuildGraphic comes after BuildTable because it reads the substance list _nameComp
            // that BuildTable fills.
            BuildGraphic();

            return true;
        }

        /// <summary>
        /// Экспорт в Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Export2ExcelClick(object sender, RoutedEventArgs e)
        {
            DataForExcel();

        }

        /// <summary>
        /// Формирование и передача данных для сохранения
        /// </summary>
        public void DataForExcel()
        {
            var excelTables = new List<DataTable>();
            List<string> colHeaders;
            DataTable table;
            // The export table copies the grid's current columns and the last processed result, so
            // it reflects the most recent Process call.
            BuildExportTable(out table, out colHeaders);
            excelTables.Add(table);
            
            // The spreadsheet writer gets a list holding this one table, together with the grid's
            // header texts.
            new CreateExcel().CreateXls(excelTables, colHeaders);

        }

        /// <summary>
        /// Формирует таблицу данных для сохранения
        /// </summary>
        /// <param name="table"></param>
        /// <param name="colHeaders"></param>
        private void BuildExportTable(out DataTable table, out List<string> colHeaders)
        {
            // Header order matches BuildTable: temperature, total energy, specific energy, one
            // column per substance, iterations, exit code.
            colHeaders = ListOfResult.Columns.Select(column => column.Header.ToString()).ToList();

            table = new DataTable("результаты расчёта");
            // Every column is untyped apart from its name, so each cell takes whatever value the
            // loop below stores in it.
            table.Columns.AddRange(colHeaders.Select(column => new DataColumn(column)).ToArray());
            //Заполняем таблицу
            foreach (OutputParameters res in _solutions)
            {
                DataRow row = table.NewRow();
                row[0] = res.Temperature;
                row[1] = res.EnergGibbs;
                row[2] = res.EnergGibbsSpec;
                // colHeaders.Count - 5 is the number of substance columns; with substances A and B
                // there are 7 headers, so i runs 0 and 1 and fills columns 3 and 4.
                for (int i = 0; i < colHeaders.Count - 5; i++)
                {
                    // A substance missing from this row leaves its cell empty instead of throwing
                    // on the dictionary lookup.
                    if (res.QuantitiesMap.ContainsKey(_nameComp[i]))
                    {
                        row[i + 3] = res.QuantitiesMap[_nameComp[i]];
                    }
                }
                // The last two columns are located from the end of the grid's column list, so
                // their position follows the number of substance columns.
                row[ListOfResult.Columns.Count - 2] = res.IterCount.ToString();
                row[ListOfResult.Columns.Count - 1] = res.ExitCode;
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Создает таблицу результатов
        /// </summary>
        private void BuildTable()
        {
            //считаем количество веществ и параметры для вывода параметров
            ListOfResult.Columns.Clear();
            ListOfResult.Columns.Add(new DataGridTextColumn
            {
                Header = Properties.Resources.TableHeaderTemperature,
                Binding = new Binding("Temperature") { StringFormat = _valuesStringFormat }
            });
            ListOfResult.Columns.Add(new DataGridTextColumn
            {
                Header = Properties.Resources.TableHeaderTotalEnergy,
                Binding = new Binding("EnergGibbs") { StringFormat = _valuesStringFormat }   
            });
            ListOfResult.Columns.Add(new DataGridTextColumn
            {
                Header = Properties.Resources.TableHeaderSpecificEnergy,
                Binding = new Binding("EnergGibbsSpec") { StringFormat = _valuesStringFormat}
            });
            // Cleared so a new result does not keep substances from the previous one.
            _nameComp.Clear();
            foreach (OutputParameters solution in _solutions)
            {
                // Builds the union of keys over all rows in first-seen order without duplicates;
                // rows with {A, B} and {B, C} give A, B, C.
                _nameComp.AddRange(solution.QuantitiesMap.Keys.Where(comName => !_nameComp.Contains(comName)));
            }

            foreach (string comName in _nameComp)
            {
                // The binding uses the indexer path QuantitiesMap[name] with the name inserted as
                // is, so each column shows that substance's quantity in each row.
                ListOfResult.Columns.Add(new DataGridTextColumn
                {
                    Header = string.Format("{0}, {1}", comName, Properties.Resources.TableHeaderSubstanceQuantity),
                    Binding = new Binding(string.Format("QuantitiesMap[{0}]", comName))
                    {
                        StringFormat = _valuesStringFormat
                    }
                });
            }

            ListOfResult.Columns.Add(new DataGridTextColumn
            {
                Header = Properties.Resources.TableHeaderIterationsQuantity,
                Binding = new Binding("IterCount") { StringFormat = _valuesStringFormat }
            });
            ListOfResult.Columns.Add(new DataGridTextColumn
            {
                Header = Properties.Resources.TableHeaderExitCode,
                Binding = new Binding("ExitCode") { StringFormat = _valuesStringFormat }
            });

            // The item source is set after all columns exist, so every bound row fills them.
            ListOfResult.ItemsSource = _solutions;
        }

        /// <summary>
        /// Создает графики
        /// </summary>
        private void BuildGraphic()
        {
            // The old series are removed because a new series is built for every substance of the
            // new result.
            MainFigure.Series.Clear();

            //список значений давления и температуры для их сравнения с температурами
            var pres = new List<double>();
            var temper = new List<double>();
            // Distinct pressures and temperatures are collected only to decide below whether P or
            // T vary and are worth offering as axis arguments.
            foreach (OutputParameters solution in _solutions)
            {
                if (!pres.Contains(solution.Pressure))
                {
                    pres.Add(solution.Pressure);
                }
                if (!temper.Contains(solution.Temperature))
                {
                    temper.Add(solution.Temperature);
                }
            }

            // The selectors are keyed by substance name, which is unique because _nameComp has no
            // duplicates.
            _selectors.Clear();
            foreach (string name in _nameComp)
            {
                // By default each selector plots temperature against its own substance's quantity;
                // rows without that substance give NaN on both coordinates.
                var sel = new DataSelector<OutputParameters>
                {
                    Source = _solutions,
                    SelX = delegate(OutputParameters src)
                    {
                        return src.QuantitiesMap.ContainsKey(name) ? src.Temperature : double.NaN;
                    },
                    SelY = delegate (OutputParameters src)
                    {
                            return src.QuantitiesMap.ContainsKey(name) ? src.QuantitiesMap[name] : double.NaN;
                    }
                };
                _selectors.Add(name, sel);
            }

            AxisArguments.Clear();
            // "P" is a literal while T and N come from resources; SelectArgument compares the
            // selected entry against these same values.
            if (pres.Count > 1)AxisArguments.Add("P");
            if (temper.Count > 1)AxisArguments.Add(Properties.Resources.AxisT);
            // For results with two pressures, one temperature and substances A and B the list
            // becomes P, N, A, B.
            AxisArguments.Add(Properties.Resources.AxisN);
            foreach (string comName in _nameComp)
            {
                AxisArguments.Add(comName);
            }
            ComboBoxX.ItemsSource = AxisArguments;
            ComboBoxY.ItemsSource = AxisArguments;            

            //Заполняем фигуру
            foreach (string name in _nameComp)
            {
                // DataFieldX and DataFieldY name the Key and Value of the KeyValuePair items that
                // the selector enumerates.
                var lineserie = new LineSeries
                {
                    MarkerType = MarkerType.Circle,
                    DataFieldY = "Value",
                    DataFieldX = "Key",
                    Title = name,
                    ItemsSource = _selectors[name]
                };
                MainFigure.Series.Add(lineserie);
            }
            // Index 0 is the first offered argument, which is P, T or N depending on which values
            // vary; Y defaults to the substance quantity N.
            ComboBoxX.SelectedIndex = 0;
            ComboBoxY.SelectedIndex = AxisArguments.IndexOf(Properties.Resources.AxisN);
        }

        #endregion

        #region Export

        /// <summary>
        /// Сохранение файла
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveFigureClick(object sender, RoutedEventArgs e)
        {
            SaveFigure();
        }

        /// <summary>
        /// Open the Save image dialog and save the image
        /// </summary>
        public void SaveFigure()
        {
            // The folder is passed by ref so SavePicture can update it, letting the next save
            // start in the folder used last.
            UiHelper.SavePicture(MainFigure, ref _initialDir, "Безыменный");
        }

        #endregion

        #region AxisSelect

        /// <summary>
        /// Выбор выборки для x или y
        /// </summary>
        /// <param name="xAxis">отметка выбора, true - ось абцисс, false - ось ординат</param>
        /// <param name="idx">Индекс выбранной выборки</param>
        private void SelectArgument(bool xAxis, int idx)
        {
            // An index of -1, which a combo box reports with nothing selected, or one past the
            // list, does nothing.
            if (idx < 0 || idx >= AxisArguments.Count) return;
            foreach (var selector in _selectors)
            {
                DataSelector<OutputParameters>.SelectValue selfunc;
                // In every branch a row gives NaN unless it holds this series' substance and all
                // its quantities are non-NaN and non-negative, so such rows drop out of every
                // curve.
                if (AxisArguments[idx] == Properties.Resources.AxisT)
                {
                    selfunc = (src => (!(src.QuantitiesMap.ContainsKey(selector.Key) &&
                            src.QuantitiesMap.Values.All(d => !double.IsNaN(d) && d >= 0)))
                ? double.NaN
                : src.Temperature);
                }
                else if (AxisArguments[idx] == "P")
                {
                    selfunc = delegate(OutputParameters src)
                    {
                        return (!(src.QuantitiesMap.ContainsKey(selector.Key) &&
                                  src.QuantitiesMap.Values.All(d => !double.IsNaN(d) && d >= 0)))
                            ? double.NaN
                            : src.Pressure;
                    };
                }
                else if (AxisArguments[idx] == Properties.Resources.AxisN)
                {
                    // N gives each series its own substance's quantity, so each curve shows a
                    // different substance.
                    selfunc = delegate(OutputParameters src)
                    {
                        return (!(src.QuantitiesMap.ContainsKey(selector.Key) &&
                                  src.QuantitiesMap.Values.All(d => !double.IsNaN(d) && d >= 0)))
                            ? double.NaN
                            : src.QuantitiesMap[selector.Key];
                    };
                }
                else
                {
                    // A substance name gives that one substance's quantity to every series, so all
                    // curves share this coordinate.
                    selfunc = delegate(OutputParameters src)
                    {
                        return (!(src.QuantitiesMap.ContainsKey(AxisArguments[idx]) &&
                                  src.QuantitiesMap.Values.All(d => !double.IsNaN(d) && d >= 0)))
                            ? double.NaN
                            : src.QuantitiesMap[AxisArguments[idx]];
                    };
                }
                // Assigning SelX or SelY makes the selector raise a Reset notification.
                if (xAxis)
                {
                    selector.Value.SelX = selfunc;
                }
                else
                {
                    selector.Value.SelY = selfunc;
                }
            }

            if (xAxis)
            {
                // The title stores the chosen argument; the visibility check below compares titles
                // with substance names.
                MainXAxis.Title = AxisArguments[idx];
            }
            else
            {
                MainYAxis.Title = AxisArguments[idx];
            }

            foreach (Series series in MainFigure.Series)
            {
                series.Visibility = Visibility.Visible;
            }
            // A series whose own substance is the chosen argument would plot its quantity against
            // itself, so it is hidden.
            if (_nameComp.Contains(AxisArguments[idx]))
            {
                Series selfSeries = MainFigure.Series.FirstOrDefault(s => s.Title.Equals(AxisArguments[idx]));
                if (selfSeries != null)
                {
                    selfSeries.Visibility = Visibility.Collapsed;
                }
            }
            // When both axes are substances, every series shows the same pair, so only the one
            // named on Y stays; X = A and Y = B shows just series B.
            if (_nameComp.Contains(MainXAxis.Title) && _nameComp.Contains(MainYAxis.Title))
            {
                foreach (var series in MainFigure.Series)
                {
                    series.Visibility = series.Title.Equals(MainYAxis.Title) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            ResetFigure();
        }

        /// <summary>
        /// Сброс масштабов осей на фигуре
        /// </summary>
        private void ResetFigure()
        {
            // InvalidatePlot(true) makes the plot re-read items through the selectors, then
            // ResetAllAxes drops any zoom or pan.
            MainFigure.InvalidatePlot(true);
            MainFigure.ResetAllAxes();
        }

        #endregion

        #region Events

        /// <summary>
        /// Изменение выбора аргумента для x
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxX_OnSelected(object sender, RoutedEventArgs e)
        {
            SelectArgument(true, ComboBoxX.SelectedIndex);
        }

        /// <summary>
        /// Изменение выбора аргумента для y
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxY_OnSelected(object sender, RoutedEventArgs e)
        {
            SelectArgument(false, ComboBoxY.SelectedIndex);
        }

        /// <summary>
        /// Восстановление масштаба фигуры
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            ResetFigure();
        }

        /// <summary>
        /// Включение логарифмической оси x, если флаг установлен
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChBoxXLog_OnClick(object sender, RoutedEventArgs e)
        {
            // Removing one axis before adding the other keeps a single horizontal axis in the
            // figure.
            if (ChBoxXLog.IsChecked == true)
            {
                MainFigure.Axes.Remove(MainXAxis);
                MainFigure.Axes.Add(LogXAxis);
            }
            else
            {
                MainFigure.Axes.Remove(LogXAxis);
                MainFigure.Axes.Add(MainXAxis);
            }

            ResetFigure();
        }

        /// <summary>
        /// Включение логарифмической оси y, если флаг установлен
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChBoxYLog_OnClick(object sender, RoutedEventArgs e)
        {
            // Same swap for the vertical axis, between the linear axis and the prepared
            // logarithmic one.
            if (ChBoxYLog.IsChecked == true)
            {
                MainFigure.Axes.Remove(MainYAxis);
                MainFigure.Axes.Add(LogYAxis);
            }
            else
            {
                MainFigure.Axes.Remove(LogYAxis);
                MainFigure.Axes.Add(MainYAxis);
            }

            // Resetting rescales the axes to fit the data on the newly added axis.
            ResetFigure();
        }
        #endregion

    }
}
