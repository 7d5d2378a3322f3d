/*
 * Abstract base for a component built from a chemical formula. It holds one cloned Ch per element
 * in ChElements, optional explicit mass fractions, a molar mass and a phase. DerivedInitialize
 * turns ChemicalContent into (element, atom count) pairs through the recursive ParseGroup,
 * ParseCount and ParseIsotopes. It then merges repeated elements with Ch.Merge and either hands
 * the pairs to IAtomCount or adds clones to ChElements. DerivedSetDataByXml takes the formula from
 * the Id attribute and then calls Initialize. Mass fractions and molar mass are derived from the
 * abstract Count, so subclasses decide how many atoms each element contributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Компонент: химические элементы (с изотопным составом), их массовые доли, фаза и агрегатное состояние.
    /// Содержит разбор химической формулы <see cref="ChemicalContent"/>: символы элементов с числом атомов ("H2SO4", "C0.5"),
    /// изотопный состав после символа ("U{235:0.9;238:0.1}O2", "Hf{178m2:1}"), D и T, скобки с множителем ("Ca(OH)2"),
    /// пояснения в квадратных скобках, фазу в угловых скобках ("H2O&lt;Liquid&gt;") или после последнего подчёркивания ("H2O_GAS").
    /// Атомы передаются через <see cref="IAtomCount"/>, если компонент его реализует, иначе добавляются элементы.
    /// </summary>
    public abstract class Component : Element, IComponent, IAeMass, ICloneable, IGetElementalComposition, IGetIsotopicComposition, IGetRadioactivityType
    {
        /// <summary>
        /// Учитывать предыдущую фазу при сравнении соединений
        /// </summary>
        public static bool CheckPrevPhaseOnEquals;

        /// <summary>
        /// Химические элементы компонента
        /// </summary>
        protected readonly Dictionary<ChId, Ch> ChElements = new Dictionary<ChId, Ch>();

        /// <summary>
        /// Заданные массовые доли элементов
        /// </summary>
        private readonly Dictionary<ChId, double> _parts = new Dictionary<ChId, double>();

        /// <summary>
        /// Backing field for Phase; set it through the property so that the aggregate state and the
        /// change notification follow.
        /// </summary>
        private Phase _phase;

        /// <summary>
        /// Nothing is parsed here; ChElements stays empty until DerivedInitialize reads
        /// ChemicalContent.
        /// </summary>
        protected Component(string id = null, string label = null)
            : base(id, label)
        {
        }

        #region Свойства

        /// <summary>
        /// Допускается несколько атомов элемента (число атомов, повтор символа)
        /// </summary>
        protected bool AllowMultipleAtoms { get; set; }

        /// <summary>
        /// Химическая формула
        /// </summary>
        public string ChemicalContent { get; set; }

        /// <summary>
        /// Плотность, кг/м3
        /// </summary>
        public double Density { get; set; }

        /// <summary>
        /// Молярная масса, г/моль
        /// </summary>
        public double AeMass { get; protected set; }

        public AggregateState AggregateState { get; set; }

        public ComponentType ComponentType { get; protected set; }

        /// <summary>
        /// Предыдущая фаза (для различения продуктов с разной историей)
        /// </summary>
        public Phase PrevPhase { get; set; }

        /// <summary>
        /// Фаза; её агрегатное состояние (если определено) переходит компоненту
        /// </summary>
        public Phase Phase
        {
            get { return _phase; }
            set
            {
                _phase = value;
                // A null phase, or one whose aggregate state is Undefined, leaves AggregateState
                // as it was. The phase itself is still replaced and the change is still reported.
                if (value != null && value.AggregateState != AggregateState.Undefined)
                    AggregateState = value.AggregateState;
                OnDataChanged(this, "Phase");
            }
        }

        public Ch this[ChId chId]
        {
            get { return Get(chId); }
        }

        /// <summary>
        /// Концентрация изотопа в его элементе
        /// </summary>
        public double this[Iso iso]
        {
            get
            {
                // iso must not be null, because its ChId is read directly. An element absent from
                // the component reads as 0, and the setter ignores it.
                var ch = Get(iso.ChId);
                return ch == null ? 0 : ch.GetConcentration(iso);
            }
            set { SetConcentration(iso, value); }
        }

        public IEnumerable<Ch> ElementalComposition
        {
            get { return ChElements.Values; }
        }

        public IEnumerable<ChId> BasicElementalComposition
        {
            get { return ChElements.Keys; }
        }

        public IEnumerable<Iso> IsotopicComposition
        {
            get { return ChElements.Values.SelectMany(ch => ch.IsotopicComposition); }
        }

        public int IsotopeCount
        {
            get { return IsotopicComposition.Count(); }
        }

        public ActivityType ActivityType
        {
            get { return ChElements.Values.Aggregate(ActivityType.Undefined, (t, ch) => t | ch.ActivityType); }
        }

        #endregion

        #region Состав

        public Ch Get(ChId chId)
        {
            Ch ch;
            return ChElements.TryGetValue(chId, out ch) ? ch : null;
        }

        /// <summary>
        /// Массовая доля элемента: заданная, иначе по числу атомов
        /// </summary>
        public virtual double GetPart(ChId chId)
        {
            double part;
            // An explicit fraction from SetPart wins over the derived one. Derived example: with
            // Count(H) = 2, H.AeMass = 1.008 and AeMass = 18.015, the fraction is 2 × 1.008 /
            // 18.015 ≈ 0.112.
            if (_parts.TryGetValue(chId, out part))
                return part;
            var ch = Get(chId);
            // A missing element or a non-positive molar mass yields 0 instead of a division.
            return ch == null || AeMass <= 0 ? 0 : Count(chId) * ch.AeMass / AeMass;
        }

        /// <summary>
        /// Массовая доля изотопа
        /// </summary>
        public double GetPart(Iso iso)
        {
            // Gives the isotope's share of the whole component: an element part of 0.88 and a
            // concentration of 0.9 within it give 0.792.
            return GetPart(iso.ChId) * this[iso];
        }

        public void SetPart(ChId chId, double part)
        {
            // Fractions can be set only for elements already present, so call this after the
            // formula has been parsed; other ids are ignored silently.
            if (ChElements.ContainsKey(chId))
                _parts[chId] = part;
        }

        public virtual double PartSum()
        {
            // Only explicitly set fractions are summed; fractions that GetPart derives from atom
            // counts are not included.
            return _parts.Values.Sum();
        }

        /// <summary>
        /// Нормировать заданные доли элементов на единицу
        /// </summary>
        public void NormalizeParts()
        {
            var sum = PartSum();
            // A zero sum leaves the fractions unchanged; otherwise 0.3 and 0.9 become 0.25 and
            // 0.75. The keys are copied to a list because assigning into the dictionary while
            // enumerating Keys would throw.
            if (sum > 0)
                foreach (var chId in _parts.Keys.ToList())
                    _parts[chId] /= sum;
        }

        /// <summary>
        /// Количество атомов элемента
        /// </summary>
        public abstract double Count(ChId chId);

        public bool Contains(ChId chId)
        {
            return ChElements.ContainsKey(chId);
        }

        public bool Contains(Iso iso)
        {
            // A null isotope, or one whose element is absent, gives false.
            var ch = iso == null ? null : Get(iso.ChId);
            return ch != null && ch.Contains(iso);
        }

        public bool Contains(ChId chId, int a, int level = 0)
        {
            var ch = Get(chId);
            return ch != null && ch.Contains(chId, a, level);
        }

        public void SetConcentration(Iso iso, double value)
        {
            var ch = Get(iso.ChId);
            // Ch.SetConcentration also ignores an isotope of a different element, so a mismatch is
            // silently dropped.
            if (ch != null)
                ch.SetConcentration(iso, value);
        }

        public void SetConcentration(ChId chId, int a, int level, double value)
        {
            SetConcentration(Iso.Get(chId, a, level), value);
        }

        /// <summary>
        /// Состав после распада за заданное число лет
        /// </summary>
        public IComponent Evolve(double years)
        {
            return EvolutionManager.Instance.Evolve(this, years);
        }

        public abstract Composition GetComposition();

        public abstract object Clone();

        /// <summary>
        /// Символы элементов с изотопным составом, например "U{235:0.9;238:0.1}O"
        /// </summary>
        public virtual string GetChemicalContent()
        {
            var sb = new StringBuilder();
            foreach (var ch in ChElements.Values)
            {
                // Atom counts are not written, so a component parsed from "H2O" yields "HO"; only
                // the isotope blocks are appended.
                sb.Append(ch.Id);
                // Invariant culture keeps '.' as the decimal point, matching how ParseIsotopes
                // reads the value back; a metastable level is written as in "178m2".
                if (ch.IsotopicComposition.Any())
                    sb.Append("{" + string.Join(";", ch.IsotopicComposition.Select(iso =>
                        iso.A.ToString(CultureInfo.InvariantCulture) + (iso.Level > 0 ? "m" + iso.Level : string.Empty) + ":" +
                        ch.GetConcentration(iso).ToString(CultureInfo.InvariantCulture))) + "}");
            }
            return sb.ToString();
        }

        protected void OnIsotopicConcentrationsUpdating(Ch ch, Iso iso)
        {
            // The signature matches Ch's IsotopicConcentrationsUpdating event; whichever element
            // changed, the whole molar mass is recomputed.
            UpdateAeMass(ch.ChId);
        }

        /// <summary>
        /// Пересчитать молярную массу после изменения изотопного состава элемента
        /// </summary>
        protected void UpdateAeMass(ChId chId)
        {
            // Sums Count times the element's atomic mass over all elements; for H2O with masses
            // 1.008 and 15.999 this gives 2 × 1.008 + 15.999 = 18.015.
            AeMass = ChElements.Sum(kvp => Count(kvp.Key) * kvp.Value.AeMass);
        }

        #endregion

        #region Разбор формулы

        /// <summary>
        /// Разбор <see cref="ChemicalContent"/>
        /// </summary>
        protected override bool DerivedInitialize()
        {
            var formula = ChemicalContent;
            if (string.IsNullOrWhiteSpace(formula))
                return false;
            Phase phase = null;
            // The phase suffix follows the last underscore, so "H2O_GAS" gives phase "GAS" and
            // formula "H2O". An underscore at position 0 is not a suffix, and a trailing
            // underscore fails the formula.
            var index = formula.LastIndexOf('_');
            if (index > 0)
            {
                if (index == formula.Length - 1)
                    return false;
                phase = GetPhase(formula.Substring(index + 1));
                formula = formula.Remove(index);
            }
            // формула хранится без изотопного состава: его добавляет GetChemicalContent
            ChemicalContent = CommonUtil.RemoveContentInBrakes(formula, '{');
            // Only the first '<' is examined. Its contents name the phase only when no underscore
            // suffix did, and an empty "<>" sets no phase.
            var open = formula.IndexOf('<');
            if (open >= 0)
            {
                var close = formula.IndexOf('>', open);
                if (close < 0)
                    return false;
                if (phase == null && close > open + 1)
                    phase = GetPhase(formula.Substring(open + 1, close - open - 1));
            }
            // Only the counts of '[' and ']' are compared, not their order.
            if (formula.Count(c => c == '[') != formula.Count(c => c == ']'))
                return false;

            // The text keeps the {…} isotope blocks, because it is built from formula and not from
            // the stripped ChemicalContent.
            var text = CommonUtil.RemoveContentInBrakes(CommonUtil.RemoveContentInBrakes(formula, '<'), '[');
            var position = 0;
            var atoms = ParseGroup(text, ref position);
            // ParseGroup stops at ')', so a stray closing bracket leaves position short of the
            // end; "H2O)" fails here.
            if (atoms == null || atoms.Count == 0 || position != text.Length)
                return false;
            // Without multiple atoms, every count must be 1 and no element may repeat, so "NaCl"
            // passes while "H2O" and "HDO" fail.
            if (!AllowMultipleAtoms && (atoms.Any(atom => atom.Value != 1) || atoms.Select(atom => atom.Key.ChId).Distinct().Count() != atoms.Count))
                return false;

            // вхождения одного элемента ("HDO") - один элемент с общим изотопным составом
            atoms = atoms.GroupBy(atom => atom.Key.ChId).Select(g => new KeyValuePair<Ch, double>(Ch.Merge(g.ToList()), g.Sum(atom => atom.Value))).ToList();
            var atomCount = this as IAtomCount;
            foreach (var atom in atoms)
            {
                // Merged elements that carry an isotopic composition go to IAtomCount as Ch
                // objects; natural ones go by ChId only.
                if (atomCount != null)
                {
                    if (atom.Key.IsotopicComposition.Any())
                        atomCount.Add(atom.Key, atom.Value);
                    else
                        atomCount.Add(atom.Key.ChId, atom.Value);
                }
                else if (!ChElements.ContainsKey(atom.Key.ChId))
                {
                    // Cloning keeps the shared standard instances, Ch.D and Ch.T from being
                    // changed through this component. After grouping each ChId appears once, so
                    // the ContainsKey check only skips elements already in ChElements.
                    var ch = (Ch)atom.Key.Clone();
                    ch.Host = this;
                    ChElements.Add(ch.ChId, ch);
                }
            }
            // Without a parsed phase, the current Phase is kept.
            if (phase != null)
                Phase = phase;
            return true;
        }

        /// <summary>
        /// Последовательность элементов и групп в скобках до ')' или конца строки; null - ошибка
        /// </summary>
        private static List<KeyValuePair<Ch, double>> ParseGroup(string text, ref int i)
        {
            var atoms = new List<KeyValuePair<Ch, double>>();
            while (i < text.Length && text[i] != ')')
            {
                if (text[i] == '(')
                {
                    // The recursion returns with i on ')' or at the end of the text; reaching the
                    // end means the ')' is missing, and the formula fails.
                    i++;
                    var inner = ParseGroup(text, ref i);
                    if (inner == null || inner.Count == 0 || i >= text.Length)
                        return null;
                    // Skips ')' before reading the multiplier, which scales each inner count, so
                    // "Ca(OH)2" gives Ca 1, O 2, H 2. An empty "()" fails.
                    i++;
                    var multiplier = ParseCount(text, ref i);
                    if (multiplier <= 0)
                        return null;
                    atoms.AddRange(inner.Select(atom => new KeyValuePair<Ch, double>(atom.Key, atom.Value * multiplier)));
                    continue;
                }
                // A symbol must start with an upper-case letter; a digit or lower-case letter here
                // fails the formula.
                if (!char.IsUpper(text[i]))
                    return null;
                var start = i++;
                // Lower-case letters extend the symbol, so "Co" is cobalt while "CO" reads as C
                // followed by O.
                while (i < text.Length && char.IsLower(text[i]))
                    i++;
                var symbol = text.Substring(start, i - start);
                Ch ch;
                ChId chId;
                // D and T map to Ch.D and Ch.T, which already carry a pure isotope, so
                // ParseIsotopes rejects an isotope block after them. A valid ChId without standard
                // data from periodic.xml is rejected as well.
                if (symbol == "D" || symbol == "T")
                    ch = symbol == "D" ? Ch.D : Ch.T;
                else if (Enum.TryParse(symbol, out chId) && Ch.GetStandard(chId) != null)
                    ch = Ch.GetStandard(chId);
                else
                    return null;
                if (i < text.Length && text[i] == '{')
                {
                    ch = ParseIsotopes(text, ref i, ch);
                    if (ch == null)
                        return null;
                }
                // "C0.5" gives 0.5, while an explicit zero such as "H0" fails.
                var count = ParseCount(text, ref i);
                if (count <= 0)
                    return null;
                atoms.Add(new KeyValuePair<Ch, double>(ch, count));
            }
            return atoms;
        }

        /// <summary>
        /// Число атомов (множитель) после символа; 1, если не задано; 0 - ошибка
        /// </summary>
        private static double ParseCount(string text, ref int i)
        {
            var start = i;
            // Digits and dots are taken greedily, and no sign or exponent is accepted. No digits
            // gives 1, while "1.2.3" fails to parse and gives 0.
            while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                i++;
            if (i == start)
                return 1;
            double count;
            return double.TryParse(text.Substring(start, i - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out count) ? count : 0;
        }

        /// <summary>
        /// Изотопный состав "{235:0.9;238:0.1}" (уровень: "178m2:1"); null - ошибка
        /// </summary>
        private static Ch ParseIsotopes(string text, ref int i, Ch standard)
        {
            var close = text.IndexOf('}', i);
            // The '}' is searched from the opening '{'. Parsing fails when there is none, or when
            // the base element already has isotopes, as D and T do.
            if (close < 0 || standard.IsotopicComposition.Any())
                return null;
            var items = text.Substring(i + 1, close - i - 1).Split(';');
            // Position moves past the block before the items are checked; on failure the null
            // result rejects the whole formula.
            i = close + 1;
            // A fresh element from standard data collects the concentrations, and each
            // SetConcentration recomputes its atomic mass.
            var ch = new Ch(standard.ChId);
            foreach (var item in items)
            {
                var pair = item.Split(':');
                var nuclide = pair[0].Split('m');
                int a, level = 0;
                double concentration;
                // Each item must be exactly "A:value" or "AmL:value". NumberStyles.None rejects
                // signs and spaces in A and L, while the value allows exponents such as "1e-3".
                // Both "{}" and "235" without a colon fail.
                if (pair.Length != 2 || nuclide.Length > 2 || !int.TryParse(nuclide[0], NumberStyles.None, CultureInfo.InvariantCulture, out a)
                    || (nuclide.Length == 2 && !int.TryParse(nuclide[1], NumberStyles.None, CultureInfo.InvariantCulture, out level))
                    || !double.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out concentration))
                    return null;
                var iso = DecayIsotopeHelper.GetIsotope(ch.ChId, a, level);
                if (iso == null)
                    return null;
                // Concentrations are not normalized: "{235:0.9}" leaves 0.1, which Ch.UpdateAeMass
                // counts at the element's base atomic mass. A repeated isotope overwrites, so the
                // last value wins.
                ch.SetConcentration(iso, concentration);
            }
            return ch;
        }

        /// <summary>
        /// Фаза по идентификатору (полному или короткому); незарегистрированная фаза сохраняет идентификатор (он же её название),
        /// а агрегатное состояние берёт у зарегистрированной с тем же коротким идентификатором
        /// </summary>
        private static Phase GetPhase(string phaseId)
        {
            var phase = Phases.Instance[phaseId];
            if (phase != null)
                return phase;
            phase = new Phase(phaseId, phaseId);
            var known = Phases.Instance[phase.ShortId];
            if (known != null)
                phase.AggregateState = known.AggregateState;
            return phase;
        }

        #endregion

        #region XML

        /// <summary>
        /// Чтение атрибутов Id (формула, возможно с фазой "_Фаза"), Phase, Label, Density и разбор формулы
        /// </summary>
        protected override bool DerivedSetDataByXml(XElement xroot, FileInfo file = null)
        {
            // Phase and Density are read and then removed from the caller's element, so
            // base.DerivedSetDataByXml never sees them; xroot stays modified afterward.
            var phaseId = (string)xroot.Attribute("Phase");
            var density = (double?)xroot.Attribute("Density");
            xroot.Attributes("Phase").Remove();
            xroot.Attributes("Density").Remove();
            var result = base.DerivedSetDataByXml(xroot, file);
            // The Id read by the base becomes the formula, including any "_Phase" suffix.
            ChemicalContent = Id;
            // Initialize is evaluated first, so it runs even when the base read failed.
            result = Initialize() && result;
            // The Phase attribute is applied after Initialize and replaces any phase taken from
            // the formula; the Density attribute likewise overrides.
            if (phaseId != null)
                Phase = GetPhase(phaseId);
            if (density.HasValue)
                Density = density.Value;
            return result;
        }

        #endregion
    }
}
