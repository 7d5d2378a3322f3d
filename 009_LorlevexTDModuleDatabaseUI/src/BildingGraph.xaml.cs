namespace Lorlevex.TDModule.Database.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;

    using System.Windows;
    using System.Windows.Controls;
    using Lorlevex.Ixrivo.Framework.Base.UI;
    using Lorlevex.TeDy.Database;
    using Lorlevex.TeDy.Database.EDM;

    using OxyPlot;
    using OxyPlot.Axes;
    using OxyPlot.Series;
    using OxyPlot.Wpf;
    using OxyPlot.Annotations;
    using System.Linq;

    using LinearAxis = OxyPlot.Axes.LinearAxis;
    using LineSeries = OxyPlot.Series.LineSeries;

    /// <summary>
    /// Логика взаимодействия для BildingGraph.xaml
    /// </summary>
    public partial class BildingGraph : IxrivoUserControl
    {
        private readonly PlotModel _plotModel;
        private readonly DatabaseMainControl _databaseMainControl;
        private WorkWithGraph _workWithGraph;

        /// <summary>
        /// Конструктор элемента для вывода графиков
        /// </summary>
        /// <param name="db">основной элемент принимашей лицо основного элемента модуля для работы с графиками</param>
        public BildingGraph(DatabaseMainControl db)
        {
            this._databaseMainControl = db;
            this.InitializeComponent();
            // The graph tab is the second tab of BaseData. DerivedBuildContent adds WorkWithGraph
            // to its DockingManager before creating this control, so child 0 is WorkWithGraph
            // here.
            var dockingManager = ((this._databaseMainControl.BaseData.Items[1] as TabItem).Content as Syncfusion.Windows.Tools.Controls.DockingManager);
            this._workWithGraph = dockingManager.Children[0] as WorkWithGraph;

            // The legend sits outside the plot at the top, so the series titles (formula, phase
            // and source) never cover the curves.
            this._plotModel = new PlotModel
            {
                IsLegendVisible = true,
                LegendOrientation = LegendOrientation.Horizontal,
                LegendPlacement = LegendPlacement.Outside,
                LegendPosition = LegendPosition.TopCenter,
                LegendBackground = OxyColor.FromAColor(200, OxyColors.White),
                LegendBorder = OxyColors.Black
            };

            var plotView = new PlotView
            {
                Model = this._plotModel
            };

            Grid.SetRow(plotView, 0);
            this.gridForGraphics.Children.Add(plotView);
        }
        public PlotModel Plot
        {
            get
            {
                return _plotModel;
            }
        }

        private DataManager _dataManager = DataManager.Instance;
        private List<Substances> _substances = new List<Substances>();

        /// <summary>
        /// Создает и отображает графики после выполнения всех условий
        /// </summary>
        public void CreatingGraphs()
        {
            // The list is rebuilt from the combo box on every call, so an earlier selection does
            // not pile up.
            _substances.Clear(); // чтобы каждый раз не удалять выбранные вручняю

            if (_workWithGraph.CompaundsComboBox.SelectedItems == null) // если ни одно вещесвто не выбрано, то ничего и не должно происходить
                return;

            foreach (var subs in _workWithGraph.CompaundsComboBox.SelectedItems)
            {
                this._substances.Add(subs as Substances);
            }

            string selectedHeaderX = _workWithGraph.axisX.SelectedItem.ToString(); // какие значения по осям выбраны
            string selectedHeaderY = _workWithGraph.axisY.SelectedItem.ToString();

            // хранилище. Имя формулы и её график
            var dic = new Dictionary<string, LineSeries>();
            // One series per formula, phase and source key. A row whose X or Y is null adds no
            // point, so a key shows up only if some row has both values. Points keep the
            // ThermDataSource order and are not sorted by X.
            Action<double?, double?, string> action = (x, y, formula) =>
            {
                if (!x.HasValue || !y.HasValue) // если данных нет, то их не нужно учитывать
                    return;

                if (dic.ContainsKey(formula)) // если такая формула уже была, то точка добавляется к её графику
                {
                    dic[formula].Points.Add(new DataPoint(x.Value, y.Value));
                }
                else
                {
                    var line = new LineSeries() { StrokeThickness = 2, MarkerSize = 3, MarkerType = MarkerType.Circle, CanTrackerInterpolatePoints = false };
                    line.Points.Add(new DataPoint(x.Value, y.Value));
                    line.Title = formula;
                    dic.Add(formula, line);
                }
            };

            _plotModel.Axes.Clear();
            dic.Clear();
            _plotModel.Series.Clear();

            foreach (var item in this._substances)
            {
                // Rows are matched by formula, and each phase and source gets its own series through
                // subName. A formula with rows in two phases or two sources gives two curves.
                foreach (var row in _dataManager.ThermDataSource.Where(o => o.Substances.Formula == item.Formula))
                {
                    var subName = item.Formula + " " + row.PhaseState.PhaseName + " " + row.SourceInform.NameSource;
                    // This starts at 0, not null. If the Y header matches no case, every point
                    // gets Y = 0. The header strings must match the list in
                    // WorkWithGraph.DerivedBuildContent exactly, including the "∆" character.
                    double? selectedValueY = 0;
                    switch (selectedHeaderY) // какое значение по оси может быть выбрано
                    {
                        case "T":
                            // T has no null state, so a T axis never drops a point.
                            selectedValueY = (double)row.T;
                            break;
                        case "Cp":
                            selectedValueY = row.Cp;
                            break;
                        case "(G-H298)/T":
                            selectedValueY = row.GibbsEnergyFunction;
                            break;
                        case "H":
                            selectedValueY = row.H;
                            break;
                        case "H-H298":
                            selectedValueY = row.EnthalpyIncrement;
                            break;
                        case "G":
                            selectedValueY = row.G;
                            break;
                        case "∆Hf":
                            selectedValueY = row.DeltaHf;
                            break;
                        case "lg(Kf)":
                            selectedValueY = row.logKf;
                            break;
                    }
                    // An X header that matches no case adds no points, and the plot stays empty.
                    switch (selectedHeaderX) // какое значение по оси может быть выбрано
                    {
                        case "T":
                            action((double)row.T, selectedValueY, subName);
                            break;
                        case "Cp":
                            action(row.Cp, selectedValueY, subName);
                            break;
                        case "(G-H298)/T":
                            action(row.GibbsEnergyFunction, selectedValueY, subName);
                            break;
                        case "H":
                            action(row.H, selectedValueY, subName);
                            break;
                        case "H-H298":
                            action(row.EnthalpyIncrement, selectedValueY, subName);
                            break;
                        case "G":
                            action(row.G, selectedValueY, subName);
                            break;
                        case "∆Hf":
                            action(row.DeltaHf, selectedValueY, subName);
                            break;
                        case "lg(Kf)":
                            action(row.logKf, selectedValueY, subName);
                            break;
                    }
                }
            }
            _plotModel.Series.Clear();

            // The title is the resource prefix followed by "X/Y", e.g. "T/Cp".
            _plotModel.Title = Properties.Resources.GraphHeader + selectedHeaderX + "/" + selectedHeaderY; 
                
            foreach (var item in dic.Values)
            {
                _plotModel.Series.Add(item);
            }

            // The axes were cleared above, so both are rebuilt on each call and take the current
            // headers as titles.
            this._plotModel.Axes.Add(new LinearAxis()
                {
                    Position = AxisPosition.Left,
                    Title = selectedHeaderY,
                    MajorGridlineStyle = LineStyle.Solid,
                    MinorGridlineStyle = LineStyle.None
                });

            this._plotModel.Axes.Add(new LinearAxis()
                {
                    Position = AxisPosition.Bottom,
                    Title = selectedHeaderX,
                    MajorGridlineStyle = LineStyle.Solid,
                    MinorGridlineStyle = LineStyle.None
                });

            // Passing true makes OxyPlot re-read the series data, which is needed because every
            // series was replaced.
            this._plotModel.InvalidatePlot(true);
        }
    }
}
