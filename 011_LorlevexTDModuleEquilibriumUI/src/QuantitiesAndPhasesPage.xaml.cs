/*
 * Lets the user turn a chosen set of substances, each paired with a literary source, into a table
 * of compounds with phases, quantities and activity coefficients, and turns that table into
 * equilibrium subtasks in InputData. The substance list arrives through In and is kept by
 * DerivedBuildContent. The fill handler then calls BuildCompoundExList, which interpolates Gibbs
 * energies on a temperature grid, and BuildRangeTable, which shows the result in RTable. Row
 * edits, deletions and G extrapolation all end in PrepareToEndWork, which writes each row's values
 * back into its compound and rebuilds InputData. SerializeToXml and SetDataByXml save and restore
 * the parameters, the substance and source ids, and the edited compounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.TDModule.Equilibrium.UI.Properties;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Base.UI;
using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Database.EDM;
using Lorlevex.TeDy.Math;
using Compound = Lorlevex.Ixrivo.Framework.Chemistry.Compound;
using Substances = Lorlevex.TeDy.Database.EDM.Substances;
using System.Xml.XPath;
using Syncfusion.Windows.Shared;
using System.Diagnostics;
using System.Globalization;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    /// <summary>
    /// Interaction logic for QuantitiesAndPhasesPage.xaml
    /// </summary>
    public partial class QuantitiesAndPhasesPage : IxrivoUserControl, ITDPage<EquilibriumInputData>
    {
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public QuantitiesAndPhasesPage()
        {
            InitializeComponent();
        }

        #region Implementation of ITDPage

        /// <summary>
        /// Блок входных данных подпроект "Равновесие"
        /// </summary>
        public EquilibriumInputData InputData { get; set; }

        /// <summary>
        /// Created on the first call to ExtrapolateG and reused afterwards, so the registered
        /// methods are added only once. ResetToDefaults resets it if it exists.
        /// </summary>
        private ExtrapolationFormG _extrapolationFormG;

        /// <summary>
        /// Substance-and-source list set by DerivedBuildContent or rebuilt from the XML "Data"
        /// element. While it is null, the fill handler does nothing and SerializeToXml writes only
        /// an empty root element.
        /// </summary>
        private IEnumerable<ObjectWithLitSource<Substances>> _dataSource;

        /// <summary>
        /// Флаг инициализации страницы (True — инициализация завершена, иначе false).
        /// </summary>
        public bool PageIsInitialized { get; private set; }

        /// <summary>
        /// Флаг, определяющий поведение прокручивания страниц во время навигации (True — СУПРОЕКТ сам определяет какие страницы и как прокручивать, иначе false — во время навигации содержимое страницы будет обрезано).
        /// </summary>
        public bool DefineCustomScrolling { get; protected set; }

        /// <summary>
        /// Флаг отложенной загрузки содержимого страниц (True — загрузка страниц будет осуществлена только после перехода на страницу, иначе false — страницы будут загружены в момент загрузки программы).
        /// </summary>
        public bool LazyLoading { get; private set; }

        /// <summary>
        /// Флаг инициализации страницы (True — инициализация завершена, иначе false).
        /// </summary>
        public bool InitializePage()
        {
            // Always reports success; the page has no other setup step here.
            DefineCustomScrolling = true;
            PageIsInitialized = true;
            return true;
        }

        /// <summary>
        /// Reads the compound held in the Tag of each key row and stores a copy of it in the Tag of
        /// the paired value row. The copy takes the value row's Id, so the two rows stay distinct.
        /// Only the Tag of the value row is replaced; its visible Start, Finish and quantity
        /// properties are not touched here.
        /// </summary>
        private void RTableCopyToEventHandler(Dictionary<RangeTableRow, RangeTableRow> pairs)
        {
            foreach (RangeTableRow destination in pairs.Keys)
            {
                var objectWithLitSource = destination.Tag as ObjectWithLitSource<CompoundEx>;
                if (objectWithLitSource == null)
                {
                    // A key row without a compound tag is logged and skipped, and the remaining
                    // pairs are still copied.
                    LogManager.Log(NLog.LogLevel.Error, $"отсутствует ссылка на ObjectWithLitSource<CompoundEx> для строки таблицы {destination.Name} {destination.LitSource}", LogDomain.UI);
                    continue;
                }

                CompoundEx compoundEx = objectWithLitSource.Key;
                // The Gibbs map is copied entry by entry into a new dictionary, so the two rows do
                // not share one map. Attach clears a map in place, which would otherwise change
                // both rows.
                var sorted = new SortedDictionary<double, double>();
                foreach (KeyValuePair<double, double> kvp in compoundEx.GibbsEnergyMap)
                {
                    sorted.Add(kvp.Key, kvp.Value);
                }
                var compoundEx2 = new CompoundEx(pairs[destination].Id, compoundEx.Compound, sorted)
                {
                    PhaseGroup    = compoundEx.PhaseGroup,
                    QuantityMin   = compoundEx.QuantityMin,
                    QuantityMax   = compoundEx.QuantityMax,
                    CoefsActivity = compoundEx.CoefsActivity
                };
                pairs[destination].Tag = new ObjectWithLitSource<CompoundEx>(compoundEx2, objectWithLitSource.LiterarySource);
            }
        }

        /// <summary>
        /// Opens the modal extrapolation form for one compound. If the user accepts, it returns a
        /// new compound with the same Id, Compound, PhaseGroup and literary source, and the form's
        /// result as its Gibbs map. QuantityMin, QuantityMax and CoefsActivity are not set in that
        /// initializer. If the user cancels, it returns the input unchanged.
        /// </summary>
        private ObjectWithLitSource<CompoundEx> ExtrapolateG(ObjectWithLitSource<CompoundEx> src)
        {
            // Gathers every temperature that appears in any row's Gibbs map, without repeats, in
            // order of first appearance and not sorted. For example, maps with keys {300, 400} and
            // {400, 500} give [300, 400, 500]. The direct cast requires every row's Tag to hold an
            // ObjectWithLitSource<CompoundEx>.
            var newTemperatures = RTable.DataSource.Aggregate(new List<double>(), (l, rr) => l.Union(((ObjectWithLitSource<CompoundEx>) rr.Tag).Key.GibbsEnergyMap.Select(e => e.Key).Where(d => !l.Contains(d))).ToList());
            if (_extrapolationFormG == null)
            {
                _extrapolationFormG = new ExtrapolationFormG{VisualThemeName = SkinStorage.GetVisualStyle(this)};
                // Registers five methods in a fixed order, each calling PolynomExtrapolation with
                // a different last argument from 2 to 6, and each with its own resource label.
                _extrapolationFormG.AddExtrapolationMethod((xy, x1) => Extrapolations.PolynomExtrapolation(xy, x1, 2), Properties.Resources.QAPPLinearApproximation);
                _extrapolationFormG.AddExtrapolationMethod((xy, x1) => Extrapolations.PolynomExtrapolation(xy, x1, 3), Properties.Resources.QAPPPolynom2);
                _extrapolationFormG.AddExtrapolationMethod((xy, x1) => Extrapolations.PolynomExtrapolation(xy, x1, 4), Properties.Resources.QAPPPolynom3);
                _extrapolationFormG.AddExtrapolationMethod((xy, x1) => Extrapolations.PolynomExtrapolation(xy, x1, 5), Properties.Resources.QAPPPolynom4);
                _extrapolationFormG.AddExtrapolationMethod((xy, x1) => Extrapolations.PolynomExtrapolation(xy, x1, 6), Properties.Resources.QAPPPolynom5);
            }
            _extrapolationFormG.SetData(src.Key.GetFullName(), src.LiterarySource.Label, src.GetDefaultData(), newTemperatures);
            _extrapolationFormG.CalcNewPoints();
            _extrapolationFormG.BuildContent();
            // ShowModal returns a nullable bool, so both null and false count as a cancel.
            var result = _extrapolationFormG.ShowModal();
            if (!result.HasValue || result.Value == false)
            {
                return src;
            }

            return new ObjectWithLitSource<CompoundEx>(new CompoundEx(src.Key.Id, src.Key.Compound, _extrapolationFormG.GetResult()) {PhaseGroup = src.Key.PhaseGroup}, src.LiterarySource);
        }

        /// <summary>
        /// Extrapolates each requested row in turn and copies the new TMin and TMax into the row's
        /// Start and Finish, so the table shows the new range. It then rebuilds the subtasks once.
        /// Any exception is logged and reported as false, and rows that were already updated keep
        /// their changes.
        /// </summary>
        private bool RTableExtrapolationEventHandler(IEnumerable<RangeTableRow> tasks)
        {
            try
            {
                foreach (RangeTableRow rangeTableRow in tasks)
                {
                    var c = rangeTableRow.Tag as ObjectWithLitSource<CompoundEx>;
                    var extrapolated = ExtrapolateG(c);
                    rangeTableRow.Start = extrapolated.Key.TMin;
                    rangeTableRow.Finish = extrapolated.Key.TMax;
                    rangeTableRow.Tag = extrapolated;
                }
                PrepareToEndWork();
            }
            catch (Exception ex)
            {
                LogManager.Log(ex, null, LogDomain.UI);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Метод по шаблону перегружается прикладным разработчиком в зависимости от назначения страниц. Используется библиотекой компонентов TeDy.Base.UI.
        /// </summary>
        protected override bool DerivedBuildContent()
        {
            // Only an IEnumerable<ObjectWithLitSource<Substances>> is accepted as In. The table is
            // not built here; that waits for the fill handler.
            _dataSource = this.In as IEnumerable<ObjectWithLitSource<Substances>>;
            if (_dataSource == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Сброс страницы к значениям по умолчанию
        /// </summary>
        public override void ResetToDefaults()
        {
            // Hides the table and empties its rows. _dataSource and the parameters panel are left
            // as they are.
            _extrapolationFormG?.ResetToDefaults();
            RTable.Visibility = Visibility.Hidden;
            RTable.DataSource?.Clear();
        }

        /// <summary>
        /// Метод по шаблону перегружается прикладным разработчиком в зависимости от назначения страниц. Используется библиотекой компонентов TeDy.Base.UI.
        /// </summary>
        public bool Validate(out ErrorCollector errorCollector)
        {
            // Runs the checks in a fixed order and returns at the first stage that fails. Only the
            // duplicate stage and the temperature coverage stage can collect several messages
            // before returning.
            errorCollector = new ErrorCollector();
            if (!ParametersPanel.Validate(out var collectorP))
            {
                errorCollector.Add(collectorP.ToString());
                return false;
            }
            if (RTable.DataSource == null)
            {
                errorCollector.Add(Properties.Resources.ErrorMessage7);
                return false;
            }

            // errorKind keeps the kind from the last rule that fired. For example, if row A has a
            // negative quantity and a later row B has a negative activity, it ends as 2 and only
            // ErrorMessage9 is reported.
            int errorKind = 0;
            int zeroQuantityCount = 0;
            int zeroActivityCount = 0;
            foreach (var gr in RTable.DataSource)
            {
                if (gr.QuantityMin < 0 || gr.QuantityMax < 0)
                {
                    errorKind = 1;
                }
                if (gr.QuantityMax == 0)
                {
                    zeroQuantityCount++;
                }
                if (gr.CoefsActivity == 0)
                {
                    zeroActivityCount++;
                }
                if (gr.CoefsActivity < 0)
                {
                    errorKind = 2;
                }
            }
            if (errorKind == 1)
            {
                errorCollector.Add(Properties.Resources.ErrorMessage8);
                return false;
            }
            if (errorKind == 2)
            {
                errorCollector.Add(Properties.Resources.ErrorMessage9);
                return false;
            }
            // An empty table also lands here, because 0 rows equals 0 zero-quantity rows, so it
            // gets the same message as a missing table.
            if (RTable.DataSource.Count == zeroQuantityCount)
            {
                errorCollector.Add(Properties.Resources.ErrorMessage7);
                return false;
            }
            if (RTable.DataSource.Count == zeroActivityCount)
            {
                errorCollector.Add(Properties.Resources.ErrorMessage10);
                return false;
            }

            int count = errorCollector.Count;
            // Compares every row with every other row by full compound name. Each member of a
            // duplicate set is reported, so two rows with the same name give two messages.
            foreach (RangeTableRow row in RTable.DataSource)
            {
                if (RTable.DataSource.Count(t => (t.Tag as ObjectWithLitSource<CompoundEx>)?.Key.GetFullName() == (row.Tag as ObjectWithLitSource<CompoundEx>)?.Key.GetFullName()) > 1)
                {
                    errorCollector.Add(string.Format(Properties.Resources.ErrorMessage11, row.Name, row.LitSource));
                }
            }
            if (count < errorCollector.Count)
            {
                return false;
            }

            // Sums, for each key of the compounds' compositions, the composition value times the
            // row's QuantityMax. For example, a compound with {X:2} at QuantityMax 3 and one with
            // {X:1, Y:1} at QuantityMax 0 give X = 6 and Y = 0, so Y is reported below.
            var elements = new Dictionary<Ch, double>();
            foreach (var rangeTableRow in RTable.DataSource)
            {
                foreach (var el in ((ObjectWithLitSource<CompoundEx>) rangeTableRow.Tag).Key.Compound)
                {
                    if (elements.ContainsKey(el.Key))
                    {
                        elements[el.Key] += el.Value * rangeTableRow.QuantityMax;
                    }
                    else
                    {
                        elements.Add(el.Key, el.Value * rangeTableRow.QuantityMax);
                    }
                }
            }
            // Every key whose sum is zero or negative gets its own message before the method
            // returns.
            if (elements.Any(kvp => kvp.Value <= 0))
            {
                foreach (var kvp in elements.Where(kvp => kvp.Value <= 0))
                {
                    errorCollector.Add(string.Format(Properties.Resources.ErrorMessage12, kvp.Key.ChId));
                }
                return false;
            }
            bool flag = true;
            // For every panel temperature and every key, at least one row's compound must contain
            // that key's ChId and have TMin ≤ t ≤ TMax. For example, at t = 1500, if the only
            // compound containing a key spans 300–1200, a message is added. All gaps are collected
            // before the method returns.
            foreach (var t in ParametersPanel.Temperatures)
            {
                foreach (var ch in elements.Keys)
                {
                    if (
                        !RTable.DataSource.Any(
                            rtr => ((ObjectWithLitSource<CompoundEx>) rtr.Tag).Key.Compound.ElementalComposition.Contains(ch.ChId) &&
                                   ((ObjectWithLitSource<CompoundEx>) rtr.Tag).Key.TMin <= t &&
                                   ((ObjectWithLitSource<CompoundEx>) rtr.Tag).Key.TMax >= t))
                    {
                        errorCollector.Add(string.Format(Properties.Resources.ErrorMessage15, ch, t));
                        flag = false;
                    }
                }
            }
            if (!flag)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Splits compounds at every distinct end of their temperature ranges. For compounds
        /// spanning 300–800 and 500–1000, the sorted ends are [300, 500, 800, 1000], giving the
        /// intervals [300,500], [500,800] and [800,1000]. Each interval's point list holds both
        /// ends plus the panel temperatures strictly inside it. Extract receives that list unsorted
        /// and may return null, in which case no entry is added. The input must not be empty,
        /// because Max throws on an empty sequence.
        /// </summary>
        private ObservableCollection<ObjectWithLitSource<CompoundEx>> AddDataAllSubtasks(ICollection<ObjectWithLitSource<CompoundEx>> compoundsWithSource)
        {
            var resultCompoundes = new ObservableCollection<ObjectWithLitSource<CompoundEx>>();
            var sortedT = new List<double>();
            foreach (var compoundWithSource in compoundsWithSource)
            {
                var compound     = compoundWithSource.Key;
                double localTmin = compound.TemperatureRange.Min();
                double localTmax = compound.TemperatureRange.Max();
                if (!sortedT.Contains(localTmin))
                {
                    sortedT.Add(localTmin);
                }
                if (!sortedT.Contains(localTmax))
                {
                    sortedT.Add(localTmax);
                }
            }
            sortedT.Sort();
            // New ids are counted up from the largest existing Id, one for each Extract call,
            // including calls that return null.
            int index = compoundsWithSource.Max(kvp => kvp.Key.Id);
            for (int t = 1; t < sortedT.Count; t++)
            {
                double current = sortedT[t - 1];
                double next = sortedT[t];
                var addTemp = new List<double>{current, next};
                addTemp.AddRange(ParametersPanel.Temperatures.Where(x => x > current && x < next));
                foreach (ObjectWithLitSource<CompoundEx> compoundWithSource in compoundsWithSource)
                {
                    CompoundEx newCompoundEx = compoundWithSource.Key.Extract(index++, addTemp);
                    if (newCompoundEx != null)
                    {
                        resultCompoundes.Add(new ObjectWithLitSource<CompoundEx>(newCompoundEx, compoundWithSource.LiterarySource));
                    }
                }
            }
            // When all ranges share a single temperature, no interval exists, so each compound is
            // extracted at that one point.
            if (sortedT.Count == 1)
            {
                var addTemp = new Collection<double>{sortedT[0]};
                foreach (ObjectWithLitSource<CompoundEx> compoundWithSource in compoundsWithSource)
                {
                    CompoundEx newCompoundEx = compoundWithSource.Key.Extract(index++, addTemp);
                    if (newCompoundEx != null)
                    {
                        resultCompoundes.Add(new ObjectWithLitSource<CompoundEx>(newCompoundEx, compoundWithSource.LiterarySource));
                    }
                }
            }
            return resultCompoundes;
        }

        /// <summary>
        /// Delegates to MakeSubtasks with the current pressures, temperatures and quantity point
        /// count from the parameters panel.
        /// </summary>
        private IEnumerable<EquilibriumSubTaskData> CreateSubTasks(ICollection<CompoundEx> compounds) => compounds.MakeSubtasks(ParametersPanel.Pressures.ToList(), ParametersPanel.Temperatures, ParametersPanel.QuantityPoints);

        /// <summary>
        /// Флаг изменения данных на текущей странице
        /// </summary>
        public bool IsChanged { get; private set; }

        /// <summary>
        /// Входной объект страницы 
        /// </summary>
        public object In { get; set; }

        /// <summary>
        /// Выходной объект страницы 
        /// </summary>
        public object Out { get; private set; }

        /// <summary>
        /// Writes each row's edits into the compound held in its Tag, so the Tag objects themselves
        /// change. It then recomputes the elemental compositions, replaces the subtasks and traces
        /// their reactions. It requires InputData to be set, RTable.DataSource to be non-null, and
        /// every row to carry a compound tag.
        /// </summary>
        public void PrepareToEndWork()
        {
            var compoundExList    = new List<CompoundEx>();
            foreach (var row in RTable.DataSource)
            {
                var compoundEx = (row.Tag as ObjectWithLitSource<CompoundEx>)?.Key;
                ApplyChange(compoundEx, row);
                compoundExList.Add(compoundEx);
            }
            InputData.ElementalCompositions = compoundExList.ElementalCompositions(ParametersPanel.QuantityPoints);
            // The list is cleared before refilling, so repeated calls after each edit do not pile
            // up subtasks.
            InputData.SubTaskData.Clear();
            InputData.SubTaskData.AddRange(CreateSubTasks(compoundExList));

            foreach (var subTaskData in InputData.SubTaskData)
            {
                OutputListOfReactions(subTaskData);
            }
        }

        /// <summary>
        /// Builds the reaction matrix from the subtask's S matrix and stores it in MatrixV. It then
        /// writes each column to Trace as an equation; rows of the matrix index the subtask's
        /// compounds. Coefficients are rounded to one decimal. Negatives go to the left side,
        /// positives to the right, zeros are dropped, and a magnitude of exactly 1 is printed
        /// without a number.
        /// </summary>
        private void OutputListOfReactions(EquilibriumSubTaskData subTaskData)
        {
            double[,] leftMatrix = subTaskData.GetMatrixS();
            subTaskData.MatrixV  = MatrixHelper.GetReactionsMatrix(leftMatrix);
            Trace.WriteLine($"\tДиапазон температур: {subTaskData.Id} ");
            for (int reaction = 0; reaction< subTaskData.MatrixV.GetLength(1); reaction++)
            {
                string reactants = "", products = "";
                for (int j = 0; j < subTaskData.MatrixV.GetLength(0); j++)
                {
                    // Example: a column [-2, -1, 2] for compounds A, B and C builds "2 A + " and "
                    // B + " on the left and "2 C + " on the right. The line below then prints "2 A
                    // +  B  = 2 C ". ToString uses the current culture, so 0.5 may print as "0,5".
                    var e = Math.Round(subTaskData.MatrixV[j, reaction], 1);
                    if (e < 0.0)
                    {
                        string t = Math.Abs(e).ToString();
                        if (t == "1")
                        {
                            t = "";
                        }
                        reactants = reactants + t + " " + subTaskData[j].GetFullName() + " + ";
                    }
                    else if (e != 0.0)
                    {
                        string t = Math.Abs(e).ToString();
                        if (t == "1")
                        {
                            t = "";
                        }
                        products = products + t + " " + subTaskData[j].GetFullName() + " + ";
                    }
                }
                // Remove drops the trailing "+ " but keeps the space before it. A side with no
                // terms stays empty.
                var equation = (reactants.Length >= 2 ? reactants.Remove(reactants.Length - 2) : reactants) + " = " + (products.Length >= 2 ? products.Remove(products.Length - 2) : products);
                Trace.WriteLine($"\tРеакции: {equation} ");
            }
        }

        /// <summary>
        /// Copies the editable row fields into the compound; Start and Finish are not copied here.
        /// With a single quantity point, only one quantity column is shown (see BuildRangeTable),
        /// so QuantityMin is forced equal to QuantityMax.
        /// </summary>
        private void ApplyChange(CompoundEx cEx, RangeTableRow row)
        {
            cEx.PhaseGroup = row.PhaseGroup;
            cEx.QuantityMax = row.QuantityMax;
            cEx.CoefsActivity = row.CoefsActivity;
            cEx.QuantityMin = ParametersPanel.QuantityPoints == 1 ? cEx.QuantityMax : row.QuantityMin;
        }

        /// <summary>
        /// Rebuilds the table from scratch without splitting compounds by interval (false), which
        /// discards any earlier row edits.
        /// </summary>
        private void FillCompoundExOnClick(object sender)
        {
            if (this._dataSource == null)
            {
                return;
            }
            this.BuildRangeTable(this.BuildCompoundExList(false));
        }

        #endregion

        #region Implementation of IXmlSerializable

        /// <summary>
        /// Writes a QuantitiesAndPhasesPage element with the panel's XML, then "Data" with the
        /// substance ids and source ids as parallel ";"-joined lists in the same order, then
        /// "CompoundExLitSource" with each row's compound. With no substances, the root is written
        /// empty. With no table, the compound element is omitted.
        /// </summary>
        public override XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            var xPage = new XElement("QuantitiesAndPhasesPage");
            if (_dataSource == null)
            {
                return xPage;
            }
            var xElement  = ParametersPanel.SerializeToXml();
            var compounds = new XElement("Data");
            var substanceIds = new List<string>();
            var sourceIds    = new List<string>();
            foreach (ObjectWithLitSource<Substances> substance in _dataSource)
            {
                // Invariant culture keeps the ids free of culture-specific formatting, so the
                // integer parsing on load reads them back.
                substanceIds.Add(substance.Key.SubstanceId.ToString(CultureInfo.InvariantCulture));
                sourceIds.Add(substance.LiterarySource.Id.ToString(CultureInfo.InvariantCulture));
            }
            compounds.Add(new XAttribute("AIdSubstance", GenericHelper.GetSequence(substanceIds, ";")));
            compounds.Add(new XAttribute("ALitSource", GenericHelper.GetSequence(sourceIds, ";")));
            xPage.Add(xElement);
            xPage.Add(compounds);
            if (RTable.DataSource == null)
            {
                return xPage;
            }
            var      enumerable = RTable.DataSource.Select(r => r.Tag as ObjectWithLitSource<CompoundEx>);
            XElement content    = new XElement("CompoundExLitSource");
            foreach (ObjectWithLitSource<CompoundEx> objectWithLitSource in enumerable)
            {
                content.Add(objectWithLitSource.Key.SerializeToXml());
            }
            xPage.Add(content);
            return xPage;
        }

        /// <summary>
        /// Handles child elements in document order and ignores unknown names.
        /// "CompoundExLitSource" rebuilds compounds from _dataSource and the panel temperatures, so
        /// "InitialData" and "Data" must come before it, as SerializeToXml writes them. It returns
        /// false only when a saved compound fails to parse, and parts handled before that stay
        /// applied.
        /// </summary>
        public override bool SetDataByXml(XElement xElement, FileInfo file)
        {
            foreach (XElement element in xElement.Elements())
            {
                switch (element.Name.ToString())
                {
                    case "InitialData":
                        ParametersPanel.SetDataByXml(element);
                        break;

                    case "Data":
                        var source = new List<ObjectWithLitSource<Substances>>();
                        var ids = new
                        {
                            sourceIds    = new List<int>(),
                            substanceIds = new List<int>()
                        };
                        foreach (var xAttribute in element.Attributes())
                        {
                            switch (xAttribute.Name.ToString())
                            {
                                case "AIdSubstance":
                                    // Empty tokens are removed by the split, and tokens that are
                                    // not integers are dropped from their own list only.
                                    var ss = xAttribute.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int i = 0; i < ss.Length; i++)
                                    {
                                        if (int.TryParse(ss[i], out var id))
                                            ids.substanceIds.Add(id);
                                    }
                                    break;
                                case "ALitSource":
                                    var ll = xAttribute.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int i = 0; i < ll.Length; i++)
                                    {
                                        if (int.TryParse(ll[i], out var num))
                                            ids.sourceIds.Add(num);
                                    }
                                    break;
                            }
                        }
                        // Pairs the k-th substance id with the k-th source id, so the source list
                        // must be at least as long as the substance list. A source id with no
                        // match passes a null source to GetSubstances.
                        for (int k = 0; k < ids.substanceIds.Count; k++)
                        {
                            var literarySource = LiterarySources.Instance.FirstOrDefault(li => li.Id == ids.sourceIds[k]);
                            foreach (var substances in DataManager.Instance.GetSubstances(
                                s => s.SubstanceId == ids.substanceIds[k], literarySource))
                            {
                                source.Add(new ObjectWithLitSource<Substances>(substances, literarySource));
                            }
                        }
                        _dataSource = source;
                        break;

                    case "CompoundExLitSource":
                        // Rebuilds fresh compounds from the current data, then overlays the saved
                        // values on those with a matching Id. Ids come from the running index in
                        // BuildCompoundExList, so a match needs the same substances, data and
                        // panel temperatures that produced the save. Both branches keep only Ids
                        // present on both sides; they differ in which list sets the order. For
                        // example, fresh ids 0–4 and saved ids 3 and 1 give [1, 3].
                        var compoundExSource = BuildCompoundExList(false);
                        var resultCompoundes = new ObservableCollection<ObjectWithLitSource<CompoundEx>>();
                        var savedCompounds = new List<CompoundEx>();
                        foreach (XElement xCompound in element.Elements("CompoundEx"))
                        {
                            var savedCompound = CompoundEx.Parse(xCompound);
                            if (savedCompound != null)
                            {
                                savedCompounds.Add(savedCompound);
                            }
                            else
                            {
                                // One unparsable compound aborts the whole section, and the table
                                // is not rebuilt.
                                return false;
                            }
                        }

                        if (compoundExSource.Count > savedCompounds.Count)
                        {
                            foreach (var cExSource in compoundExSource)
                            {
                                var original = cExSource.Key;
                                var saved = savedCompounds.FirstOrDefault(cEx => cEx.Id == original.Id);
                                if (saved != null)
                                {
                                    Attach(original, saved);
                                    resultCompoundes.Add(cExSource);
                                }
                            }
                        }
                        else
                        {
                            foreach (var cEx in savedCompounds)
                            {
                                var withSource = compoundExSource.FirstOrDefault(kvp => kvp.Key.Id == cEx.Id);
                                if (withSource != null)
                                {
                                    Attach(withSource.Key, cEx);
                                    resultCompoundes.Add(withSource);
                                }
                            }
                        }
                        BuildRangeTable(resultCompoundes);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Overwrites the quantities, phase group, activity coefficient and Gibbs map of the
        /// existing compound in place. Its Id and Compound stay, so the fresh row keeps its
        /// database identity with the saved edits.
        /// </summary>
        private static void Attach(CompoundEx original, CompoundEx newcEx)
        {
            original.QuantityMin = newcEx.QuantityMin;
            original.QuantityMax = newcEx.QuantityMax;
            original.PhaseGroup = newcEx.PhaseGroup;
            original.CoefsActivity = newcEx.CoefsActivity;
            original.GibbsEnergyMap.Clear();
            foreach (var temp in newcEx.GibbsEnergyMap)
            {
                original.GibbsEnergyMap.Add(temp.Key, temp.Value);
            }
        }

        /// <summary>
        /// Creates one row per compound and subscribes to each row's changes, so editing a
        /// quantity, phase group, activity or temperature bound reruns PrepareToEndWork. Deleting
        /// rows does the same. The quantity columns shown follow the same rule as ApplyChange: min
        /// and max columns when there are several quantity points, a single column otherwise.
        /// </summary>
        private void BuildRangeTable(IEnumerable<ObjectWithLitSource<CompoundEx>> compoundsWithSource)
        {
            var sourse = new ObservableCollection<RangeTableRow>();
            foreach (ObjectWithLitSource<CompoundEx> ows in compoundsWithSource)
            {
                var row = CreateRangeTableRow(ows);
                row.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "QuantityMin" ||
                        args.PropertyName == "QuantityMax" ||
                        args.PropertyName == "PhaseGroup" ||
                        args.PropertyName == "CoefsActivity" ||
                        args.PropertyName == "Start" ||
                        args.PropertyName == "Finish")
                    {
                       PrepareToEndWork();
                    }
                };
                sourse.Add(row);
            }
            RTable.DeleteEvent += rows =>
            {
                PrepareToEndWork();
            };
            if (ParametersPanel.QuantityPoints > 1)
            {
                RTable.ShowQmaxColumn = true;
                RTable.ShowQminColumn = true;
                RTable.ShowQantityColumn = false;
            }
            else
            {
                RTable.ShowQmaxColumn = false;
                RTable.ShowQminColumn = false;
                RTable.ShowQantityColumn = true;
            }
            // Replaces the previous row collection as a whole.
            RTable.DataSource = sourse;
            RTable.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Mirrors the compound into a table row. Tag keeps the whole ObjectWithLitSource, so
        /// PrepareToEndWork, validation and serialization can reach the compound and its source
        /// from the row.
        /// </summary>
        private static RangeTableRow CreateRangeTableRow(ObjectWithLitSource<CompoundEx> ows)
        {
            var compoundEx = ows.Key;
            var rangeTableRow = new RangeTableRow
            {
                Id = compoundEx.Id,
                Name = compoundEx.Compound.ChemicalContent,
                Start = compoundEx.TMin,
                Finish = compoundEx.TMax,
                Phase = compoundEx.Compound.Phase.Label,
                PhaseGroup = compoundEx.PhaseGroup,
                QuantityMin = compoundEx.QuantityMin,
                QuantityMax = compoundEx.QuantityMax,
                CoefsActivity = compoundEx.CoefsActivity,
                LitSource = ows.LiterarySource.Label,
                Tag = ows
            };
            return rangeTableRow;
        }

        /// <summary>
        /// Works per literary source. Each substance's thermal data is filtered to that source and
        /// grouped by phase name, and a compound is parsed from "formula_phase"; names that fail to
        /// convert are skipped. Ranges are clamped to the panel's minimum and maximum temperatures,
        /// and compounds entirely outside them are dropped. Ids run from 0 across all sources. The
        /// panel must hold at least one temperature, because Min and Max throw on an empty
        /// sequence.
        /// </summary>
        private ObservableCollection<ObjectWithLitSource<CompoundEx>> BuildCompoundExList(bool createDataToAllSubTask = true)
        {
            var tmin = ParametersPanel.Temperatures.Min();
            var tmax = ParametersPanel.Temperatures.Max();
            var result = new ObservableCollection<ObjectWithLitSource<CompoundEx>>();
            var thermdataWithStateDics = new Dictionary<Lorlevex.Ixrivo.Framework.Chemistry.Compound, IEnumerable<ThermData>>();
            var groupsBySource = _dataSource.GroupBy(ows => ows.LiterarySource, sh => sh.Key);
            int index = 0;
            foreach (var groupsBySourceElement in groupsBySource)
            {
                // Cleared for each source, so the temperature breakpoints below come only from
                // compounds of the same source.
                thermdataWithStateDics.Clear();
                var literarySource = groupsBySourceElement.Key;
                foreach (var substanceWithThermData in groupsBySourceElement.ToDictionary(t => t, substance => substance.ThermData.Where(td => td.SourceId == literarySource.Id).ToList()))
                {
                    var substance = substanceWithThermData.Key;
                    foreach (var phase in substanceWithThermData.Value.GroupBy(td => td.PhaseState.PhaseName))
                    {
                        var phaseState = phase.Key;
                        var formulaWithPhase = substance.Formula + "_" + phaseState;
                        Lorlevex.Ixrivo.Framework.Chemistry.Compound compound;
                        try
                        {
                            compound = (Lorlevex.Ixrivo.Framework.Chemistry.Compound) formulaWithPhase;
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        thermdataWithStateDics.Add(compound, phase);
                    }
                }

                var temperatures = new List<double>();
                foreach (var thermdataWithStateDic in thermdataWithStateDics)
                {
                    var temperature = thermdataWithStateDic.Value.Select(td => td.T).ToList();
                    double minT     = temperature.Min();
                    double maxT     = temperature.Max();
                    if (minT < tmin) minT = tmin;
                    if (maxT > tmax) maxT = tmax;
                    
                    // Example with panel temperatures {300, 700, 1000}: compound A with data over
                    // 298–600 clamps to 300–600, and compound B over 500–1500 clamps to 500–1000.
                    // The breakpoints are then [300, 500, 600, 1000].
                    if (!temperatures.Contains(minT)) temperatures.Add(minT);
                    if (!temperatures.Contains(maxT)) temperatures.Add(maxT);
                }
                temperatures.Sort();
                foreach (var thermdataWithStateDic in thermdataWithStateDics)
                {
                    var compound          = thermdataWithStateDic.Key;
                    var temperatureDics   = thermdataWithStateDic.Value.Select(td => td.T).ToList();
                    double localTempMin   = temperatureDics.Min();
                    double localTempMax   = temperatureDics.Max();
                    if (localTempMax < tmin || localTempMin > tmax) continue;
                    if (localTempMin < tmin) localTempMin = tmin;
                    if (localTempMax > tmax) localTempMax = tmax;
                    // Continuing the example: A's grid is its panel points plus both ends plus B's
                    // breakpoint 500, giving [300, 500, 600]. B's grid is [500, 600, 700, 1000].
                    // Both compounds then have values at 500 and 600, where their ranges overlap.
                    var temp = ParametersPanel.Temperatures.Where(t => t >= localTempMin && t  <= localTempMax).ToList();
                    if (!temp.Contains(localTempMin)) temp.Add(localTempMin);
                    if (!temp.Contains(localTempMax)) temp.Add(localTempMax);
                    foreach (var t in temperatures.Where(t => t > localTempMin && t < localTempMax && !temp.Contains(t)))
                    {
                        temp.Add(t);
                    }
                    temp.Sort();
                    var gibbsEnergies = Lorlevex.TDModule.Equilibrium.UI.QuantitiesAndPhasesPage.CalculateGibbsEnergies(thermdataWithStateDic.Value, temp);
                    result.Add(new ObjectWithLitSource<CompoundEx>(new CompoundEx(index++, compound, gibbsEnergies) {PhaseGroup = compound.Phase.Label}, literarySource));
                }
            }
            return createDataToAllSubTask ? AddDataAllSubtasks(result) : result;
        }

        /// <summary>
        /// Linearly interpolates G at each requested temperature from the records that have a G
        /// value, keyed by T. Two such records with the same T make ToDictionary throw, and so does
        /// a repeated temperature on SortedDictionary.Add. The interpolated values are matched to
        /// temperatures by position.
        /// </summary>
        private static SortedDictionary<double, double> CalculateGibbsEnergies(IEnumerable<ThermData> thermData, IList<double> temperatures)
        {
            var result = new SortedDictionary<double, double>();
            var gValues = Interpolations.LinearInterpolation(thermData.Where(data => data.G.HasValue).ToDictionary(data => data.T, data => data.G.Value), temperatures).ToList();
            for (int i = 0; i < temperatures.Count; i++)
            {
                result.Add(temperatures[i], gValues[i]);
            }
            return result;
        }

        private void ParametersPanel_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion
    }
}
