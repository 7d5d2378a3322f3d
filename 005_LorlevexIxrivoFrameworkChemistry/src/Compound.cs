/*
 * Models a chemical compound as atom counts per element, backed by per-element Ch objects, and
 * keeps a running atomic-mass total as atoms arrive through the IAtomCount.Add members, which
 * raise FormulaChanged after each change. Density per phase is resolved lazily and shared across
 * all instances through static caches: the constructor or Parse strips the phase to form a lookup
 * key and reads the compounds database through Entity Framework. A later Phase change routes
 * through DataChanged to SetDensity, which falls back to periodic-table data or to another phase's
 * value. A failure to open the database switches UseCompoundsDb off for every later instance. The
 * class also serializes to XML, converts to a Composition, compares by formula, phase and
 * isotopes, and turns decay over time into a ProductType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.Units;
using Lorlevex.Ixrivo.Framework.Chemistry.EDM;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Mathematics;
using Lorlevex.Ixrivo.Framework.Util;
using NLog;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    public sealed class Compound : Component, ICompound, IAtomCount, IEquatable<Compound>, IEnumerable<KeyValuePair<Ch, double>>
    {
        #region STATIC CHEMICAL CONTENT MAP

        /// <summary>
        ///     включить предупреждения об отсутствии плотности в БД или в раписании
        /// </summary>
        public static bool LogDensityWarnings = true;

        /// <summary>
        ///     набор уже просмотренных формул веществ
        /// </summary>
        private static readonly Dictionary<string, bool> ChemicalContentValidMap =
            new Dictionary<string, bool>();

        /// <summary>
        ///     использовать БД для получения данных о компонентах
        /// </summary>
        public static bool UseCompoundsDb = true;

        /// <summary>
        /// Shared, lazily created database context; it stays null until the first database read and
        /// is reset to null if creating it fails.
        /// </summary>
        private static CompoundsEntities CompoundsContext;

        /// <summary>
        /// Receives the compound, the element id and that element's atom count from before the
        /// change.
        /// </summary>
        public event Action<Compound, ChId, double> FormulaChanged;

        /// <summary>
        /// Atom count per element; the Ch objects themselves live separately in ChElements, so both
        /// must be updated together.
        /// </summary>
        private readonly Dictionary<ChId, double> _chIdCount;

        /// <summary>
        ///     информация о плотности для веществ, которые уже встречались
        /// </summary>
        private static readonly Dictionary<string, Dictionary<Phase, double>> DensityMap = new Dictionary<string, Dictionary<Phase, double>>();

        /// <summary>
        /// Set by Parse when the database is off, and cleared at the start of ReadDensitiesFromDb;
        /// while set, SetDensity returns false before any lookup.
        /// </summary>
        private bool densitiesNotRead;
        /// <summary>
        ///     журнал отсутствует в БД
        /// </summary>
        private static readonly Dictionary<string, List<Phase>> NoDensityFound =
            new Dictionary<string, List<Phase>>();
        /// <summary>
        ///     журнал равна NULL в БД
        /// </summary>
        private static readonly Dictionary<string, List<string>> DbNullDensity =
            new Dictionary<string, List<string>>();

        private void OnFormulaChanged(Compound compound, ChId chId, double oldCount = 0.0)
        {
            // Copying the delegate to a local keeps a handler that unsubscribes between the null
            // check and the call from causing a null invocation.
            var handler = FormulaChanged;
            if (handler != null)
            {
                handler.Invoke(compound, chId, oldCount);
            }
        }

        #region IAtomCount members

        /// <summary>
        /// Adds count atoms of an element by id, creating and hooking a fresh Ch if the element is
        /// new, then grows AeMass by the mass those atoms carry.
        /// </summary>
        void IAtomCount.Add(ChId chId, double count)
        {
            var nucleus = Get(chId);
            if (nucleus == null)
            {
                nucleus = new Ch(chId) {Host = this};
                ChElements.Add(chId, nucleus);
                nucleus.IsotopicConcentrationsUpdating += OnIsotopicConcentrationsUpdating;
            }
            // The old count is read before the update because FormulaChanged reports it.
            var oldCount = Count(chId);
            if (_chIdCount.ContainsKey(chId))
            {
                _chIdCount[chId] += count;
            }
            else
            {
                _chIdCount.Add(chId, count);
            }
            var delta = count * nucleus.AeMass;
            // Contains is checked after the count was raised, so it asks whether the new total is
            // at least one atom; below that the plain mass times count is used.
            if (!Contains(chId))
            {
                AeMass += delta;
            }
            else
            {
                // When isotopes are set, one atom's mass is the concentration-weighted harmonic
                // mean of the isotope masses, with any unlisted remainder (1 - totalP) taking the
                // element's own AeMass. Example: concentrations 0.5 and 0.5 with masses 10 and 12
                // give 0.05 + 0.0417 = 0.0917, so each atom adds about 10.91.
                if (!DecayIsotopeHelper.Isotopes(chId).Any())
                    AeMass += delta;
                else
                {
                    double aeMassDelta = 0.0;
                    double totalP = 0.0;
                    foreach (var isotop in nucleus.IsotopicComposition)
                    {
                        var p = nucleus.GetConcentration(isotop);
                        aeMassDelta += p / isotop.AeMass;
                        totalP += p;
                    }
                    AeMass += count / (aeMassDelta + (1 - totalP) / nucleus.AeMass);
                }
            }
            OnFormulaChanged(this, chId, oldCount);
        }

        /// <summary>
        /// Adds atoms from an existing Ch by storing a clone owned by this compound, so the
        /// caller's object keeps its own Host and isotope settings. An element that is already
        /// present keeps its stored Ch, and only its count grows.
        /// </summary>
        void IAtomCount.Add(Ch ch, double count)
        {
            var chId = ch.ChId;
            var oldCount = Count(chId);
            var newCh = (Ch)ch.Clone();
            newCh.Host = this;
            if (!ChElements.ContainsKey(chId))
            {
                ChElements.Add(chId, newCh);
            }
            if (_chIdCount.ContainsKey(chId))
            {
                _chIdCount[chId] += count;
            }
            else
            {
                _chIdCount.Add(chId, count);
            }
            // A change of isotopic concentrations in the clone triggers a recalculation of this
            // compound's mass for that element.
            newCh.IsotopicConcentrationsUpdating += (ch1, iso) => UpdateAeMass(ch1.ChId);
            AeMass += newCh.AeMass * count;
            OnFormulaChanged(this, chId, oldCount);
        }

        #endregion
        /// <summary>
        /// The atom map is created before Initialize, which may add atoms. As in Parse, densities are
        /// read before Initialize, while Id is the formula without its phase. An invalid formula only
        /// logs an error; the object is still built, without densities.
        /// </summary>
        public Compound(string formula = null, string label = null) : base(formula, label)
        {
            // The count map is created before any formula work because the atom-adding members
            // write to it.
            _chIdCount = new Dictionary<ChId, double>();
            ComponentType = ComponentType.Compound;

            DataChanged += CompoundDataChanged;

            if (!string.IsNullOrEmpty(formula))
            {
                ChemicalContent = formula;
                // The phase in angle brackets is removed, and then a trailing "_suffix" is
                // removed, so "H2O_Liq" and "H2O<Liq>" both give the key "H2O".
                Id = CommonUtil.RemoveContentInBrakes(formula, '<');
                if (Id.LastIndexOf("_", StringComparison.Ordinal) > 0)
                    Id = Id.Remove(Id.LastIndexOf("_", StringComparison.Ordinal));
                if (UseCompoundsDb)
                    ReadDensitiesFromDb();
                if(!Initialize())
                    OnLogMessage(LogLevel.Error, $@"хим. соединение задано неверно: {ChemicalContent}");
            }
        }

        /// <summary>
        /// Sets Density for a phase and returns true if a value was found. It tries, in order: the
        /// cached value for that phase, the negative cache, the element's standard density when the
        /// compound has a single element kind, and then any nonzero density cached for another
        /// phase of the same id. If all fail, it records the phase as missing.
        /// </summary>
        private bool SetDensity(Phase phase, string id = null)
        {
            if (string.IsNullOrEmpty(id))
                id = Id;
            if (densitiesNotRead)
                return false;
            if (DensityMap.ContainsKey(id) && DensityMap[id].ContainsKey(phase))
                Density = DensityMap[id][phase];
            else
            {
                // A phase already recorded as missing is not searched again.
                if (NoDensityFound.ContainsKey(id) && NoDensityFound[id].Contains(phase))
                    return false;

                //если фазы соединения нет, но это единственный элемент в списке и это обычный элемент, то берем плотность из periodic.xml
                if (_chIdCount.Keys.Count == 1 && _chIdCount.Values.Count == 1)
                {
                    var chId = _chIdCount.Keys.First();
                    var ch = Ch.GetStandard(chId);
                    if (ch != null && ch.Properties != null && ch.Properties.Density != null)
                    {
                        double density = ch.Properties.Density.Value;
                        // Periodic-table densities are in g/cm³ and are converted to the standard
                        // unit before being cached under the requested phase.
                        Density = Base.Units.Quantities.MassDensity.GramPerCubicCentiMeter.AmountToStandardUnitConverter(density);
                        if (LogDensityWarnings)
                            LogManager.Log(LogLevel.Warn, $"взяли данные по плотности для {id}<{phase}> из periodic.xml (=={density} кг*м-3)");
                        if (!DensityMap.ContainsKey(id))
                            DensityMap.Add(id, new Dictionary<Phase, double>());
                        DensityMap[id].Add(phase, Density);
                        return true;
                    }
                }

                if (DensityMap.ContainsKey(id))
                {
                    // The first nonzero density of another phase is copied into the requested
                    // phase. The method returns right after the Add, so the enumeration does not
                    // continue over the changed dictionary.
                    foreach (var kvp in DensityMap[id])
                    {
                        Density = kvp.Value;
                       if (!MathHelper.AEquals(Density, 0))
                        {
                            if (LogDensityWarnings)
                                LogManager.Log(LogLevel.Warn, $"взяли данные по плотности для {id}<{kvp.Key}> вместо <{phase}> (=={kvp.Value} кг*м-3)");
                            DensityMap[id].Add(phase, kvp.Value);
                            return true;
                        }
                    }
                }

                // Records the miss so that later calls for this id and phase return early at the
                // negative-cache check.
                if (!NoDensityFound.ContainsKey(id))
                    NoDensityFound.Add(id, new List<Phase>{phase});
                else
                    NoDensityFound[id].Add(phase);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes two warning lines: one for id/phase pairs with no density found, and one for
        /// pairs whose database density is NULL. It returns before writing either line when the
        /// first list is empty.
        /// </summary>
        public static void LogDensities()
        {
            var sb = new StringBuilder();
            if (!NoDensityFound.Any())
                return;

            sb.Append($@"нет данных по плотности для веществ: ");
            foreach (var keyValuePair in NoDensityFound)
            {
                var s = keyValuePair.Key;
                foreach (var phase in keyValuePair.Value)
                {
                    sb.AppendFormat("{0}<{1}>,", s, phase.Id);
                }
            }
            // Removes the trailing comma left by the last appended entry.
            if (sb.Length > 0)
                sb.Length -= 1;

            LogManager.Log(LogLevel.Warn, sb.ToString());

            sb.Clear();
            sb.AppendFormat($@"плотность в БД == NULL для веществ: ");
            foreach (var keyValuePair in DbNullDensity)
            {
                var s = keyValuePair.Key;
                foreach (var phase in keyValuePair.Value)
                {
                    sb.AppendFormat("{0}<{1}>,", s, phase);
                }
            }
            if (sb.Length > 0)
                sb.Length -= 1;

            LogManager.Log(LogLevel.Warn, sb.ToString());
        }

        /// <summary>
        /// Builds the shared context only while UseCompoundsDb is true. The Formula.First() query
        /// checks the connection at once, so a missing or broken database is detected here and not
        /// on the first real lookup.
        /// </summary>
        private static void CreateCompoundContext()
        {
            if (UseCompoundsDb)
            {
                try
                {

                    CompoundsContext = new CompoundsEntities();
                    // The NoTracking merge option keeps read-only density queries from attaching
                    // entities to the long-lived shared context.
                    CompoundsContext.Substances.MergeOption = MergeOption.NoTracking;
                    CompoundsContext.Formula.MergeOption = MergeOption.NoTracking;
                    CompoundsContext.NormalState.MergeOption = MergeOption.NoTracking;
                    var testFormula = CompoundsContext.Formula.First();
                    System.Diagnostics.Trace.WriteLine(testFormula.Formula1);
                }
                catch (Exception exception)
                {
                    LogManager.Log(exception, @"Ошибка создания контекста БД веществ");
                    CompoundsContext = null;
                    // After one failure the database is turned off for all compounds, and later
                    // constructors and Parse calls skip it.
                    UseCompoundsDb = false;
                }
            }
        }

        /// <summary>
        /// Loads every phase density of the current Id from the database into DensityMap and
        /// returns true if any were stored or already cached. When no formula row matches, no
        /// negative entry is made, so the next compound with the same Id queries again.
        /// </summary>
        private bool ReadDensitiesFromDb()
        {
            densitiesNotRead = false;
            if (DensityMap.ContainsKey(Id))
                return true;

            if (NoDensityFound.ContainsKey(Id))
                return false;

            if (CompoundsContext == null)
            {
                CreateCompoundContext();
                if (CompoundsContext == null)
                    return false;
            }

            var formula = CompoundsContext.Formula.FirstOrDefault(f => f.Formula1 == Id);

            if (formula == null)
                return false;

            Phase phase = null;
            // Only the substance row with this suffix id is used; without it, the id goes into
            // NoDensityFound with an empty phase list.
            var substance = formula.Substances.FirstOrDefault(s => s.SuffixId == 6214); // STP - Standard Temperature and Pressure
            if (substance != null)
            {
                var storedCount = 0;
                // Rows are taken in ascending Prevalence, and only the first density stored for a
                // phase is kept, so the lowest-Prevalence row wins when two rows map to the same
                // phase.
                foreach (var normalState in substance.NormalState.OrderBy(normalState => normalState.Prevalence))
                {
                    var phaseName = GetCommonPhaseName(normalState.PhaseState.PhaseName);

                    if (Phases.Instance.TryGetValue(phaseName, out phase))
                    {
                        if (!DensityMap.ContainsKey(Id) || !DensityMap[Id].ContainsKey(phase))
                        {
                            // A NULL density is logged once per phase name in DbNullDensity and
                            // skipped, so it does not count towards storedCount.
                            if (normalState.Ro0 == null)
                            {
                                if (!DbNullDensity.ContainsKey(Id))
                                    DbNullDensity.Add(Id, new List<string>());
                                if (!DbNullDensity[Id].Contains(phaseName))
                                    DbNullDensity[Id].Add(phaseName);
                                continue;
                            }

                            var density = normalState.Ro0.Value;
                            var unit = normalState.Unit;
                            // The else below belongs to the inner check. A null Unit stores the
                            // value unchanged without logging, and a null Unit.Eng logs an error
                            // and stores the value unchanged.
                            if (unit != null)
                                if (unit.Eng != null)
                                    switch (unit.Eng)
                                    {
                                        // kg/m³ is the standard unit, and g/L is numerically equal
                                        // to it, so these values pass through unchanged.
                                        case "kg/m**3":
                                        case "кг*м-3":
                                        case "g/L":
                                            break;
                                        case "g/cm**3":
                                            {
                                                density = Base.Units.Quantities.MassDensity.GramPerCubicCentiMeter.AmountToStandardUnitConverter(density);
                                                break;
                                            }
                                        case "kg/l":
                                            {
                                                density = Base.Units.Quantities.MassDensity.KiloGramPerLiter.AmountToStandardUnitConverter(density);
                                                break;
                                            }
                                        // An unknown unit is only warned about; its value is still
                                        // stored as it stands.
                                        default:
                                            OnLogMessage(LogLevel.Warn,
                                                         $@"единица измерения вещества ""{Id}""   плотности ""{
                                                             unit.Eng
                                                             }"" не была обработана");
                                            break;
                                    }
                                else
                                    OnLogMessage(LogLevel.Error,
                                                 $@"для вещества ""{Id}"" единица измерения плотности в БД == NULL");

                            if (!DensityMap.ContainsKey(Id))
                                DensityMap.Add(Id, new Dictionary<Phase, double>());
                            DensityMap[Id].Add(phase, density);

                            ++storedCount;
                            if (LogDensityWarnings)
                                LogManager.Log(LogLevel.Debug, $"установлена плотность {Id}<{phaseName}> = {density} кг*м-3");
                        }
                    }
                }

                // When every matching row had a NULL density or an unknown phase, false is
                // returned and nothing is added to NoDensityFound.
                if (storedCount == 0)
                {
                    if (LogDensityWarnings)
                        LogManager.Log(LogLevel.Error, $"плотность {Id} в БД не определена");
                    return false;
                }
            }
            else
            {
                if (!NoDensityFound.ContainsKey(Id))
                    NoDensityFound.Add(Id, new List<Phase>());
                if (LogDensityWarnings)
                    LogManager.Log(LogLevel.Warn, $"нет данных по плотности для {Id}");

                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes every span from a ch1 to the next ch2, inclusive, recursing on the rest of the
        /// string. Example: "A&lt;x&gt;B&lt;y&gt;C" gives "A" + StripFormula("B&lt;y&gt;C"), that
        /// is "A" + "B" + "C" = "ABC". A string without either character is returned unchanged.
        /// </summary>
        private static string StripFormula(string formula, char ch1, char ch2)
        {
            if (string.IsNullOrEmpty(formula))
                return string.Empty;
            var index = formula.IndexOf(ch1);
            if (index < 0)
                return formula;
            var index1 = formula.IndexOf(ch2);
            if (index1 < 0)
                return formula;

            var s = formula.Substring(0, index);
            if (index1 == formula.Length - 1)
                return s;

            var subFormula = formula.Substring(index1 + 1);
            s += StripFormula(subFormula, ch1, ch2);
            return s;
        }

        /// <summary>
        /// Maps database phase names to the names used in Phases.Instance without regard to case;
        /// graphite counts as Solid, and unknown names are returned as given. A null alias would
        /// throw from ToUpper.
        /// </summary>
        private static string GetCommonPhaseName(string alias)
        {
            switch (alias.ToUpper())
            {
                case "SOL":
                case "GRAPHITE":
                {
                    return "Solid";
                }

                case "LIQ":
                {
                    return "Liquid";
                }

                case "GAS":
                {
                    return "Gas";
                }
                case "ORGANICS":
                    return "Organics";

                default:
                    return alias;
            }
        }

        #endregion


        #region HELPERS


        /// <summary>
        /// After Initialize, Id holds the full ChemicalContent, so the angle-bracket phase is
        /// stripped again to get the key used for densities.
        /// </summary>
        private void CompoundDataChanged(IElement sender, string property)
        {
            if (property == "Phase")
            {
                var id = StripFormula(Id, '<', '>');
                SetDensity(Phase, id);
            }
        }

        #endregion


        #region METHODS

        /// <summary>
        /// Turns the database flag off while the copy is built so the constructor does no database
        /// lookups, and then restores it.
        /// </summary>
        public override object Clone()
        {
            var use = UseCompoundsDb;
            if (use)
                UseCompoundsDb = false;
            // Density is assigned after Phase in the initializer, so the copied value overrides
            // anything a phase change might set.
            var res = new Compound(ChemicalContent, Label)
                          {
                              AggregateState = AggregateState,
                              Phase = Phase,
                              Density = Density,
                          };
            // Isotope concentrations are copied one by one after construction because the
            // constructor rebuilds elements from the formula with default isotopes.
            foreach (var isotop in IsotopicComposition)
                res.SetConcentration(isotop, this[isotop]);
            if (use)
                UseCompoundsDb = true;
            return res;
        }

        /// <summary>
        /// Writes the formula with isotope braces as Id. A registered phase goes into its own
        /// attribute; any other phase is appended as "_Phase", which the constructor strips again
        /// when reading. Label is written only when it differs from the formula, and Density only
        /// when it is nonzero.
        /// </summary>
        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            xRoot.RemoveAll();
            var id = GetChemicalContent();
            if (!string.IsNullOrEmpty(id))
            {
                if (Phase != null)
                {
                    if (Phase.IsRegister)
                        xRoot.Add(new XAttribute(XName.Get("Phase"), Phase.Id));
                    else
                        id = $"{id}_{Phase.Id}";
                }
                xRoot.Add(new XAttribute(XName.Get("Id"), id));
            }

            if (!string.IsNullOrEmpty(Label) && Label != ChemicalContent)
                xRoot.Add(new XAttribute(XName.Get("Label"), Label));
            if (Density != 0)
                xRoot.Add(new XAttribute(XName.Get("Density"), Density));
            return xRoot;
        }

        /// <summary>
        /// Rewrites the formula so that each element with an isotopic composition carries it in
        /// braces. Example: "UO2" with U235 at 0.2 and U238 at 0.8 becomes "U{235:0.2;238:0.8}O2";
        /// an excited isotope writes its mass number as "242m1".
        /// </summary>
        public override string GetChemicalContent()
        {
            var result = ChemicalContent;
            var index = 0;
            foreach (var nucleus in ChElements.Values)
            {
                var subFormula = nucleus.Id;
                var sb = new StringBuilder();

                foreach (var isotope in nucleus.IsotopicComposition)
                {
                    var sA = isotope.A.ToString(CultureInfo.InvariantCulture);
                    if (isotope.Level > 0)
                        sA = sA + "m" + isotope.Level;
                    sb.Append(sA + ":" + nucleus.GetConcentration(isotope).ToString(CultureInfo.InvariantCulture) + ";");
                }
                if(sb.Length > 0)
                {
                    sb.Length -= 1;
                    subFormula += "{" + sb + "}";
                    // Each element's search starts at index, which advances by one less than the
                    // substituted text of each element processed before it.
                    var startIndex = index;
                    while (startIndex < result.Length)
                    {
                        var i = result.IndexOf(nucleus.Id, startIndex, StringComparison.Ordinal);
                        // Hydrogen written as T or D has no "H" in the formula; a single-isotope
                        // H3 or H2 is then matched by that letter and replaced with itself.
                        if (i == -1 && nucleus.ChId == ChId.H)
                        {
                            if (nucleus.IsotopicComposition.Count() == 1)
                            {
                                var isotop = nucleus.IsotopicComposition.First();
                                if (isotop.Id == "H3")
                                {
                                    subFormula = "T";
                                    i = result.IndexOf("T", startIndex, StringComparison.Ordinal);
                                }
                                else if(isotop.Id == "H2")
                                {
                                    subFormula = "D";
                                    i = result.IndexOf("D", startIndex, StringComparison.Ordinal);
                                }
                            }
                        }
                        if (i == -1)
                            break;
                        // символ продолжается строчной буквой - это другой элемент ("C" в "Cl")
                        if (i + nucleus.Id.Length < result.Length && char.IsLower(result[i + nucleus.Id.Length]))
                        {
                            startIndex = i + 1;
                            continue;
                        }
                        result = result.Remove(i, nucleus.Id.Length);
                        result = result.Insert(i, subFormula);
                        // Searching resumes after the inserted text, so the element symbol inside
                        // the new braces is never matched again.
                        startIndex = i + subFormula.Length;
                    }
                }
                index += subFormula.Length - 1;
            }
            return result;
        }

        /// <summary>
        ///     Перечисление ядер, из которых состоит компонент
        /// </summary>
        public IEnumerator<KeyValuePair<Ch, double>> GetEnumerator()
        {
            // Yields each element's Ch with its atom count, in the order of _chIdCount.
            foreach (var kvp in _chIdCount)
            {
                var chId = kvp.Key;
                var count = kvp.Value;
                var ch = Get(chId);
                yield return new KeyValuePair<Ch, double>(ch, count);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override double PartSum()
        {
            // Sums GetPart over the elements reported by BasicElementalComposition.
            return BasicElementalComposition.Sum(chId => GetPart(chId));
        }

        /// <summary>
        ///     Возможно ли приготовить вещество с содержанием atom в n раз больше чем есть у него???
        /// </summary>
        public bool Contains(ChId chId, double n = 1.0)
        {
            // A missing element counts as zero, so Contains with n > 0 is false for it.
            return Count(chId) >= n;
        }

        /// <summary>
        /// A null predicate returns the total number of atoms; otherwise it returns only the counts
        /// of elements whose Ch matches.
        /// </summary>
        public double Count(Predicate<Ch> predicate = null)
        {
            if (predicate == null)
                return _chIdCount.Sum(kvp => kvp.Value);

            double result = 0;
            foreach (var kvp in _chIdCount)
            {
                var chId = kvp.Key;
                var count = kvp.Value;
                var ch = Get(chId);
                if (predicate(ch))
                    result += count;
            }
            return result;
        }

        /// <summary>
        ///     Количество атомов в m атомах данного вещества
        /// </summary>
        public override double Count(ChId chId)
        {
            if (!_chIdCount.ContainsKey(chId))
                return 0;
            return _chIdCount[chId];
        }

        public override string ToString()
        {
            // The formula is preferred; Id is the fallback when no formula is set.
            if (!string.IsNullOrEmpty(ChemicalContent))
                return ChemicalContent;
            return Id;
        }

        #endregion

        #region STATIC METHODS

        /// <summary>
        /// A cached result answers at once; otherwise Parse builds a compound, caches the answer
        /// and discards the compound.
        /// </summary>
        public static bool IsFormulaValid(string formula)
        {
            if (ChemicalContentValidMap.ContainsKey(formula))
                return ChemicalContentValidMap[formula];
            Compound compound;
            return Parse(formula, out compound);
        }

        /// <summary>
        /// The cache short-circuits only formulas already known to be invalid; a formula known to
        /// be valid still builds a new compound each time.
        /// </summary>
        public static bool Parse(string formula, out Compound compound)
        {
            if (string.IsNullOrEmpty(formula) || (ChemicalContentValidMap.ContainsKey(formula) && !ChemicalContentValidMap[formula]))
            {
                compound = null;
                return false;
            }

            var id = CommonUtil.RemoveContentInBrakes(formula, '<'); //полностью убираем фазу - необходимо для периодической таблицы

            var index = id.LastIndexOf("_", StringComparison.Ordinal);
            if (index > 0)
                id = id.Remove(index);

            compound = new Compound { Id = id, ChemicalContent = formula };
            if (UseCompoundsDb)
                compound.ReadDensitiesFromDb();
            else
                compound.densitiesNotRead = true;
            var result = false;

            if (compound.Initialize())
            {
                if (!ChemicalContentValidMap.ContainsKey(formula))
                    ChemicalContentValidMap.Add(formula, true);
                compound.Label = compound.ChemicalContent;
                result = true;
            }
            else
            {
                // The failure is cached, so later calls with the same formula return false at the
                // first check.
                ChemicalContentValidMap.Add(formula, false);
                compound = null;
            }
            return result;
        }

        /// <summary>
        /// An empty or invalid formula converts to null, not to an error.
        /// </summary>
        public static implicit operator Compound(string formula)
        {
            if (string.IsNullOrEmpty(formula))
                return null;

            Compound compound;
            Parse(formula, out compound);
            return compound;
        }

        /// <summary>
        /// Builds the compound from the element symbol, then copies the isotopic concentrations of
        /// the given Ch into its element.
        /// </summary>
        public static implicit operator Compound(Ch ch)
        {
            var compound = new Compound(ch.Id);
            compound[ch.ChId].SetConcentration(ch);
            return compound;
        }

        #endregion


        #region IEquatable Members
        // методы Equals и подобные для класса Compound

        public bool Equals(Compound that)
        {
            // Compounds are equal when formula and phase match, PrevPhase matches if
            // CheckPrevPhaseOnEquals is set, and every element equals the other compound's element
            // with the same id.
            if (ReferenceEquals(that, null))
                return false;
            if (ReferenceEquals(this, that))
                return true;
            // check if all fields are the same
            var result = that.ChemicalContent == ChemicalContent && Equals(that.Phase, Phase);
            //продукты могут совпадать по хим.составу, но одни свежие, другие отработанные,
            //другие нарабатывались по чуть разному - надо их разделять, так как они могут поставляться в разные мат.поиски
            if (CheckPrevPhaseOnEquals)
                if(PrevPhase != that.PrevPhase)
                    return false;
            //изотопный состав
            if (result)
                foreach (var ch in ElementalComposition)
                {
                    var theirchElement = that[ch.ChId];
                    if (!Equals(ch, theirchElement))
                        return false;
                }
            return result;
        }

        #endregion

        #region Override Equals And GetHashCode

        /// <summary>
        /// Hashes only ChemicalContent, which equal compounds share. ChemicalContent must be
        /// non-null before a compound is hashed.
        /// </summary>
        public override int GetHashCode()
        {
            return ChemicalContent.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return obj is Compound && Equals((Compound)obj);
        }

        public static bool operator ==(Compound left, Compound right)
        {
            // The static object.Equals treats two nulls as equal and one null as unequal, and
            // otherwise reaches Equals(Compound) through the override.
            return Equals(left, right);
        }

        public static bool operator !=(Compound left, Compound right)
        {
            return !(left == right);
        }

        #endregion

        protected override bool DerivedInitialize()
        {
            // Multiple atoms are allowed before the base initialization runs, so a formula may
            // hold counts above one.
            AllowMultipleAtoms = true;
            var result = base.DerivedInitialize();
            Id = ChemicalContent;
            return result;
        }

        /// <summary>
        /// Builds a Composition with the same parts per element. Each nucleus is added with count
        /// 0, and its part is then set from this compound.
        /// </summary>
        public override Composition GetComposition()
        {
            var composition = new Composition(Id, Label)
                {
                    AggregateState = AggregateState,
                    Phase = Phase,
                };

            foreach (var nucleus in ChElements.Values)
            {
                composition.Add(nucleus, 0);
                composition.SetPart(nucleus.ChId, GetPart(nucleus.ChId));
            }
            var chemicalContent = composition.GetChemicalContent();
            // Isotope braces, square-bracket content and the phase are all removed, so the
            // composition carries a bare formula.
            chemicalContent = CommonUtil.RemoveContentInBrakes(chemicalContent, '{');
            chemicalContent = CommonUtil.RemoveContentInBrakes(chemicalContent, '[');
            chemicalContent = CommonUtil.RemoveContentInBrakes(chemicalContent, '<');
            composition.ChemicalContent = chemicalContent;
            return composition;
        }

        public static explicit operator Composition(Compound compound)
        {
            return compound?.GetComposition();
        }

        /// <summary>
        /// Получить отладочную информацию по компоненту
        /// </summary>
        /// <param name="offset">смещения в строках</param>
        /// <returns>отладочная строка</returns>
        public override string GetTraceString(int offset = 0)
        {
            var s = new StringBuilder();
            s.AppendFormat(offset, "Хим. соединение {0}\n", Id);
            
            string err;
            var valid = IsValid(out err);
            if (!valid)
            {
                // The valid argument is passed but the format has no placeholder for it, so only
                // the fixed text appears.
                s.AppendFormat(offset, "ЗАДАНО НЕВЕРНО!\n", valid);
                if (!string.IsNullOrEmpty(err))
                    s.AppendFormat(offset, "ОШИБКА: {0}\n", err);
            }
            foreach (var element in ElementalComposition)            
            {
                s.AppendFormat(offset, "{0} доля={1}\n", element.Id, GetPart(element.ChId));
                foreach (var isotope in element.IsotopicComposition)                
                    s.AppendFormat(offset, "{0} концентрация={1} доля={2}\n", isotope.Id, element.GetConcentration(isotope), GetPart(isotope));           
            }
            return s.ToString();
        }

        /// <summary>
        /// Evolves the compound over the given years and splits the result into the part matching
        /// this compound and the decay remainder. The fraction from GetExtractMap weights the
        /// matching part, and the remainder gets the complement; for example, 0.9 gives 0.9 and
        /// 0.1.
        /// </summary>
        public ProductType EvolveToProductType(double years)
        {
            var evolvedComp = (Composition)Evolve(years);
            double percenteOfVisible;
            evolvedComp.GetExtractMap(GetComposition(), 1.0, out percenteOfVisible);

            Composition decayCompPart;
            var visiblePart = evolvedComp.Extract(this, out decayCompPart, 1.0);
            decayCompPart.Id = "decayProduct";
            decayCompPart.NormalizeParts();
            var decayProduct = new ProductType();
            if (visiblePart != null)
                decayProduct.Add(visiblePart, percenteOfVisible);
            // A remainder with no elements is left out of the product type.
            if (decayCompPart.ElementalComposition.Count() != 0)
                decayProduct.Add(decayCompPart, 1.0 - percenteOfVisible);
            return decayProduct;
        }
    }
}
