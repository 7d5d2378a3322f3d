/*
 * A WPF page that lets the user assemble the list of substances for a calculation, where each row
 * pairs a Substances record with the literary source it was taken from. The page keeps two bound
 * collections: the active rows and the rows the user has set aside. Rows move between them with
 * the Delete key or the two transfer buttons, and new rows can be added by typing a formula.
 * InitializePage must run first, because it fills the formula auto-completion list, gives the
 * literature combo its source and binds both grids. After that, content arrives either through In
 * (DerivedBuildContent) or from saved XML (SetDataByXml). Validate enforces the count limits, and
 * PrepareToEndWork publishes the active rows through Out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using NLog;
using Syncfusion.UI.Xaml.Grid;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Base.UI;
using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Database.EDM;
using Lorlevex.TDModule.Equilibrium.UI.Properties;
using XName = System.Xml.Linq.XName;

using static Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.TDModule.Equilibrium.UI {
    /// <summary>
    ///     Логика взаимодействия для ListOfCompoundsPage.xaml
    /// </summary>
    public partial class ListOfCompoundsPage : IxrivoUserControl, ITDPage<EquilibriumInputData> {
        /// <summary>
        /// Максимально кол-во веществ.
        /// </summary>
        private const int MaxCompounds = 100;
        /// <summary>
        ///     Признак, что счетчик агрегированных функций или конструкций больше не активен
        /// </summary>
        private bool _allFunctionActive = true;

        /// <summary>
        /// Active rows, bound to ActualDatagrid in InitializePage, so every Add or Remove here
        /// shows in the grid at once; this is the collection handed on through Out.
        /// </summary>
        private readonly ObservableCollection<ObjectWithLitSource<Substances>> _actualData = new ObservableCollection<ObjectWithLitSource<Substances>>();
        /// <summary>
        /// Rows the user moved out of the active list; they are kept so they can be restored, and
        /// they reach nothing but RemoveDatagrid and the saved XML.
        /// </summary>
        private readonly ObservableCollection<ObjectWithLitSource<Substances>> _remData = new ObservableCollection<ObjectWithLitSource<Substances>>();

        /// <summary>
        /// Максимальное кол-во веществ при неактивных агрегированных функциях.
        /// </summary>
        private static readonly int _limit = 5;


        public ListOfCompoundsPage() {
            InitializeComponent();

            DefineCustomScrolling = true;
        }

        /// <summary>
        /// When called with false, Validate caps the active list at _limit (5) instead of
        /// MaxCompounds (100).
        /// </summary>
        internal void SetupConstractions(bool allFunctionActive) {
            _allFunctionActive = allFunctionActive;
        }

        public EquilibriumInputData InputData { get; set; }

        /// <summary>
        /// Always returns true. The formulas loaded here become the only text AddSubstanceClick
        /// accepts, and the combo data source must be set before any SelectedItems assignment made
        /// by the other methods.
        /// </summary>
        public bool InitializePage() {
            var sortedF = DataManager.Instance.GetFormulas(false).OrderBy(f => f);
            TbFormula.AutoCompletionList.AddRange(sortedF);

            LiteraturesComboBox.DataSource = LiterarySources.Instance;
            LiteraturesComboBox.BuildContent();
            // Default selection by position in LiterarySources.Instance; DerivedBuildContent and
            // SetDataByXml later replace it.
            LiteraturesComboBox.SelectedItems = new List<object>() { LiterarySources.Instance[6] };

            ActualDatagrid.ItemsSource = _actualData;
            RemoveDatagrid.ItemsSource = _remData;

            PageIsInitialized = true;

            return true;
        }

        public bool PageIsInitialized { get; private set; }

        public bool DefineCustomScrolling { get; protected set; }
        public bool LazyLoading { get; protected set; }

        /// <summary>
        /// Messages accumulate, but the result is recomputed from the count. For example, with 0
        /// rows, ErrorMessage2 is added and false is returned; with 101 rows, ErrorMessage4
        /// followed by 100 is added and false is returned.
        /// </summary>
        public bool Validate(out ErrorCollector errorCollector) {
            errorCollector = new ErrorCollector();

            if (_actualData == null) {
                errorCollector.Add(Properties.Resources.ErrorMessage1);
            }

            if (_actualData.Count == 0) {
                errorCollector.Add(Properties.Resources.ErrorMessage2);
            }

            // меньше лимита с агрегированными функциями
            if (!_allFunctionActive && _actualData.Count > _limit) {
                errorCollector.Add($"{Properties.Resources.ErrorMessage3}{_limit}");

                return false;
            }

            // если нет, то проверяем вхождение в рамки MaxCompounds
            if (_actualData.Count > MaxCompounds) {
                errorCollector.Add($"{Properties.Resources.ErrorMessage4}{MaxCompounds}");
            }


            // True only for 1 to 100 rows; with the reduced limit, anything above 5 has already
            // returned false.
            return _actualData != null && _actualData.Count > 0 && _actualData.Count <= MaxCompounds;
        }

        public bool IsChanged { get; private set; }

        public object In { get; set; }
        public object Out { get; private set; }

        /// <summary>
        /// Out receives the live collection itself, not a snapshot, so any later edits to the
        /// active rows are visible to whoever reads Out.
        /// </summary>
        public void PrepareToEndWork() {
            Out = _actualData;
        }

        /// <summary>
        /// Only the two row lists are cleared; the literature selection and IsChanged keep their
        /// current values.
        /// </summary>
        public override void ResetToDefaults() {
            _actualData.Clear();
            _remData.Clear();
        }

        /// <summary>
        /// In must be an object[] of exactly two items: [0] an IList&lt;object&gt; of literature
        /// selections and [1] an IEnumerable&lt;Ch&gt;. Any other shape returns false.
        /// </summary>
        protected override bool DerivedBuildContent() {
            object[] dataIn = In as object[];

            if (dataIn == null || dataIn.Length != 2) {
                return false;
            }

            if (!(dataIn[0] is IList<object> selectedLiterature)) {
                return false;
            }

            // This is applied before [1] is checked, so a bad second item leaves the combo changed
            // while the rows stay untouched. The order matters because FillActualData reads the
            // selected sources back from the combo.
            LiteraturesComboBox.SelectedItems = selectedLiterature;

            if (!(dataIn[1] is IEnumerable<Ch> selectedChs)) {
                return false;
            }

            // Rows are appended without clearing first, so calling this method twice adds the same
            // rows twice.
            FillActualData(selectedChs);

            ActualDatagrid.ExpandAllGroup();

            return true;
        }

        /// <summary>
        /// Rows are fetched for the given Ch set, limited to the sources currently selected in the
        /// combo. Lookup problems gathered in ec are written to the log at Info level only and are
        /// never shown to the user. No duplicate filtering is done here, unlike AddSubstanceClick.
        /// </summary>
        private void FillActualData(IEnumerable<Ch> selectChs) {
            IEnumerable<LiterarySource> literatures = LiteraturesComboBox.SelectedItems.OfType<LiterarySource>();
            ErrorCollector ec;
            foreach (
                    ObjectWithLitSource<Substances> objectWithLitSource in
                    DataManager.Instance.GetSubstancesAndApplyFunc(selectChs, literatures,
                        (subs, ls) => new ObjectWithLitSource<Substances>(subs, ls), out ec)) {
                _actualData.Add(objectWithLitSource);
            }

            if (!ec.IsEmpty) {
                Log(LogLevel.Info, ec.ToString(), LogDomain.TDB);
            }

            IsChanged = true;
        }

        /// <summary>
        /// Only a plain Delete moves rows; Delete combined with Shift, Ctrl or Alt is ignored.
        /// </summary>
        private void Datagrid_OnKeyUp(object sender, KeyEventArgs e) {
            if (Keyboard.Modifiers == ModifierKeys.None) {
                if (e.Key == Key.Delete) {
                    RemoveSelected();
                }
            }
        }

        private void RemoveSelected() {
            // ToList takes a snapshot, because removing an item from the bound collection alters
            // SelectedItems while it is being enumerated.
            foreach (ObjectWithLitSource<Substances> sVal in ActualDatagrid.SelectedItems.ToList()) {
                _actualData.Remove(sVal);

                // Removed rows are stored at most once, while a second equal row in the active
                // list is still removed on a later pass.
                if (!_remData.Contains(sVal)) {
                    _remData.Add(sVal);
                }
            }

            // Expands the groups so that rows moved into RemoveDatagrid are visible without manual
            // expanding.
            RemoveDatagrid.ExpandAllGroup();

            IsChanged = true;
        }

        private void RemToActual(object sender, RoutedEventArgs e) {
            // Unlike RemoveSelected, there is no Contains check here, so a row is added to the
            // active list even if an equal row is already there.
            foreach (ObjectWithLitSource<Substances> sVal in RemoveDatagrid.SelectedItems.ToList()) {
                _remData.Remove(sVal);
                _actualData.Add(sVal);
            }

            ActualDatagrid.ExpandAllGroup();

            IsChanged = true;
        }

        /// <summary>
        /// The button shares the Delete-key path, so both routes move rows in the same way.
        /// </summary>
        private void ActualToRem(object sender, RoutedEventArgs e) {
            RemoveSelected();
        }

        /// <summary>
        /// Если состав для данного набора Сr или ранее добавлялся в выборку, то это вещество не будет добавленно.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddSubstanceClick(object sender, RoutedEventArgs e) {

            // The trimmed text must match an auto-completion entry exactly; "NaCl " passes as
            // "NaCl", but a formula that was not loaded in InitializePage is rejected with an
            // error box.
            string f = TbFormula.Text.Trim();
            if(!TbFormula.AutoCompletionList.Contains(f)) {
                MessageBox.Show(string.Format(Properties.Resources.ErrorMessage5, f), Properties.Resources.ErrorMessage5Title,
                    MessageBoxButton.OK, MessageBoxImage.Hand);

                return;
            }

            var litS = LiteraturesComboBox.SelectedItems.OfType<LiterarySource>().ToArray();

            // Checks that thermodynamic data exists for the formula within the selected sources
            // before any rows are fetched.
            if (!DataManager.Instance.ContainsThermData(f, literarySources: litS)) {
                MessageBox.Show(string.Format(Properties.Resources.ErrorMessage6, f), Properties.Resources.ErrorMessage6Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }

            // The error collector is null here, so problems with this lookup are neither gathered
            // nor logged. Where is lazy, so each Contains runs while the foreach adds rows; an
            // equal row returned twice by this query is therefore added only once. Rows currently
            // in the removed list are not checked.
            var missingSubstances = DataManager.Instance.GetSubstancesAndApplyFunc(f, litS
                    , 
                    (subs, ls) => new ObjectWithLitSource<Substances>(subs, ls), 
                    null)
                    .Where(ows => !_actualData.Contains(ows));

            foreach (ObjectWithLitSource<Substances> objectWithLitSource in missingSubstances) {
                _actualData.Add(objectWithLitSource);
            }

            IsChanged = true;
        }

        /// <summary>
        /// Produces, for example, &lt;ListOfCompoundsPage LiterarySources="3, 7"&gt;&lt;ActualData
        /// AIdSubstance="12;15" ALitSource="3;7"/&gt;&lt;/ListOfCompoundsPage&gt;. Ids are written
        /// with the invariant culture so that SetDataByXml can parse them under any locale.
        /// </summary>
        public override XElement SerializeToXml(string options = null, FileInfo fileInfo = null) {
            XElement xE = new XElement(nameof(ListOfCompoundsPage));

            IEnumerable<string> lss = from ls in LiteraturesComboBox.SelectedItems.OfType<LiterarySource>()
                                      select ls.Id.ToString(CultureInfo.InvariantCulture);
            xE.Add(new XAttribute("LiterarySources", GenericHelper.GetSequence(lss, ", ")));

            XElement ad = new XElement("ActualData");
            XElement rD = new XElement("RemData");

            // The two attribute lists are parallel: the i-th substance id belongs to the i-th
            // source id. An empty list writes no element at all, which SetDataByXml reads back as
            // empty because it resets first.
            if (_actualData.Count != 0) {
                List<string> idSubstances = new List<string>();
                List<string> idLits = new List<string>();
                foreach (ObjectWithLitSource<Substances> entry in _actualData) {
                    idSubstances.Add(entry.Key.SubstanceId.ToString(CultureInfo.InvariantCulture));
                    idLits.Add(entry.LiterarySource.Id.ToString(CultureInfo.InvariantCulture));
                }

                ad.Add(new XAttribute("AIdSubstance", GenericHelper.GetSequence(idSubstances, ";")));
                ad.Add(new XAttribute("ALitSource", GenericHelper.GetSequence(idLits, ";")));

                xE.Add(ad);
            } 
            
            if(_remData.Count != 0) {
                List<string> idSubs = new List<string>();
                List<string> idL = new List<string>();
                foreach (ObjectWithLitSource<Substances> entry in _remData) {
                    idSubs.Add(entry.Key.SubstanceId.ToString(CultureInfo.InvariantCulture));
                    idL.Add(entry.LiterarySource.Id.ToString(CultureInfo.InvariantCulture));
                }

                rD.Add(new XAttribute("RIdSubstance", GenericHelper.GetSequence(idSubs, ";")));
                rD.Add(new XAttribute("RLitSource", GenericHelper.GetSequence(idL, ";")));

                xE.Add(rD);
            }

            return xE;
        }

        /// <summary>
        /// The lists are cleared first, so the result reflects only this XML. A root with any other
        /// name leaves both lists empty and still returns true. Ids that fail to parse are skipped
        /// without notice.
        /// </summary>
        public override bool SetDataByXml(XElement xElement, FileInfo file = null) {
            ResetToDefaults();

            string tag = xElement.Name.ToString();
            if (tag == nameof(ListOfCompoundsPage)) {
                foreach (XAttribute xAttribute in xElement.Attributes()) {
                    tag = xAttribute.Name.ToString();
                    if (tag == "LiterarySources") {
                        // Split on ',' with empty entries dropped; the ", " separator used when
                        // writing leaves a leading space that int.TryParse accepts. An id with no
                        // matching source adds FirstOrDefault's default to the selection.
                        var sL = xAttribute.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        var list = new List<object>();

                        foreach (string s in sL) {
                            if (int.TryParse(s, out int id)) {
                                LiterarySource ls = LiterarySources.Instance.FirstOrDefault(li => li.Id == id);
                                list.Add(ls);
                            }
                        }

                        LiteraturesComboBox.SelectedItems = list;
                    }
                }

                foreach (XElement xE in xElement.Elements()) {
                    tag = xE.Name.ToString();
                    switch (tag) {
                        case "ActualData":

                            // Holds the two parallel id lists until both attributes have been
                            // read, because the attributes can appear in either order.
                            var actual = new { substanceIds = new List<int>(), sourceIds = new List<int>() };

                            foreach (XAttribute attribute in xE.Attributes()) {
                                tag = attribute.Name.ToString();
                                switch (tag) {
                                    case "AIdSubstance": {
                                            var sL = attribute.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                            for (int i = 0; i < sL.Length; i++) {
                                                if (int.TryParse(sL[i], out int id)) {
                                                    actual.substanceIds.Add(id);
                                                }
                                            }
                                        }
                                        break;
                                    case "ALitSource": {
                                            var sL = attribute.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                            for (int i = 0; i < sL.Length; i++) {
                                                if (int.TryParse(sL[i], out int id)) {
                                                    actual.sourceIds.Add(id);
                                                }
                                            }
                                        }

                                        break;
                                    default:

                                        break;
                                }
                            }

                            // Pairing is by index, so both lists must have the same length and
                            // order, as SerializeToXml writes them; the source list is indexed
                            // with the count of the substance list.
                            for (int i = 0; i < actual.substanceIds.Count; i++) {
                                int id = actual.substanceIds[i];
                                LiterarySource l = LiterarySources.Instance.FirstOrDefault(li => li.Id == actual.sourceIds[i]);

                                // A single substance id can yield several Substances for one
                                // source; each one becomes its own row.
                                foreach (Substances substances in DataManager.Instance.GetSubstances(s => s.SubstanceId == id, l)) {
                                    _actualData.Add(new ObjectWithLitSource<Substances>(substances, l));
                                }
                            }

                            break;
                        case "RemData":

                            var rem = new { substanceIds = new List<int>(), sourceIds = new List<int>() };

                            foreach (XAttribute attribute in xE.Attributes()) {
                                tag = attribute.Name.ToString();
                                switch (tag) {
                                    case "RIdSubstance": {
                                            var sL = attribute.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                            for (int i = 0; i < sL.Length; i++) {
                                                if (int.TryParse(sL[i], out int id)) {
                                                    rem.substanceIds.Add(id);
                                                }
                                            }
                                        }
                                        break;
                                    case "RLitSource": {
                                            var sL = attribute.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                            for (int i = 0; i < sL.Length; i++) {
                                                if (int.TryParse(sL[i], out int id)) {
                                                    rem.sourceIds.Add(id);
                                                }
                                            }
                                        }

                                        break;
                                    default:

                                        break;
                                }
                            }

                            // Same index pairing as the active rows, this time restoring the rows
                            // that had been set aside.
                            for (int i = 0; i < rem.substanceIds.Count; i++) {
                                int id = rem.substanceIds[i];
                                LiterarySource l = LiterarySources.Instance.FirstOrDefault(li => li.Id == rem.sourceIds[i]);

                                foreach (Substances substances in DataManager.Instance.GetSubstances(s => s.SubstanceId == id, l)) {
                                    _remData.Add(new ObjectWithLitSource<Substances>(substances, l));
                                }
                            }

                            break;

                    }


                }

            }

            // Returns true even when nothing was read; IsChanged is not touched.
            return true;
        }
    }
}
