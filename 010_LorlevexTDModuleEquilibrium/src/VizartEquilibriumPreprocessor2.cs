/*
 * Builds equilibrium input data for the LogMDM calculation strategy from a parameter set of
 * compound amounts, one or more temperatures and a pressure, using Gibbs energy tables from a
 * single literary source reached through DataManager. Initialize must run first, because it fills
 * the amounts, the temperature list, the pressure and the source that Validate and Transform read.
 * Validate checks each temperature and reports candidate database phases as XML when a compound's
 * Gibbs data is missing or unusable. Transform builds a Gibbs energy map per compound, aligns all
 * maps on shared temperature points, and then packs the mass-balance rows and subtasks. The
 * private helpers interpolate or extrapolate Gibbs energies and rank candidate phases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.Ixrivo.Framework.Util;
using Lorlevex.TDModule.Equilibrium.Source.CalcStrategy;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Database.EDM;
using Lorlevex.TeDy.Math;
using Utils = Lorlevex.TeDy.Math.Utils;
using Phase = Lorlevex.Ixrivo.Framework.Chemistry.Phase;


namespace Lorlevex.TDModule.Equilibrium
{
    /// <summary>
    ///     Конвертер входных данных для модуля Equilibrium v2
    /// </summary>
    public class VizartEquilibriumPreprocessor2 : IPreprocessor<EquilibriumInputData>
    {
        /// <summary>
        ///     Данные для предобработки
        /// </summary>
        private Dictionary<Compound, double> _compoundMolarMass;

        /// <summary>
        /// Holds the scalar temperature. Transform falls back to it only when _temperatures is
        /// empty.
        /// </summary>
        private double _temperature;

        /// <summary>
        /// Rebuilt on every Transform call, with one entry per amount pair and ids assigned from 0
        /// in the dictionary's enumeration order.
        /// </summary>
        private List<CompoundEx> compMap;

        /// <summary>
        /// The source with Id 6, looked up in Initialize. Every database query in this class is
        /// limited to it, and the field stays null if no such source exists.
        /// </summary>
        private LiterarySource _litSource6;
        
        public bool Initialize(IEnumerable<Parameter> parameters)
        {
            if (parameters == null)
                return false;

            _litSource6 = LiterarySources.Instance.FirstOrDefault(li => li.Id == 6);

            // The "MolarMass" parameter must be a compound-to-number dictionary, otherwise
            // Initialize fails. Its values later become both QuantityMin and QuantityMax of each
            // compound.
            var mmDict = parameters.FirstOrDefault(m => m.Id.Equals("MolarMass")) as PDictionary<Compound, double>;
            if (mmDict == null)
                return false;
            _compoundMolarMass = mmDict.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            // Temperature may arrive as a scalar or as a vector. A scalar yields a one-item list
            // and a vector yields its items. If neither type matches, _temperatures ends up null
            // and Initialize returns false.
            var tScalar = parameters.FirstOrDefault(m => m != null && m.Id.Equals("Temperature")) as PScalar<double>;
            _temperatures = new List<double>();
            if (tScalar != null)
            {
                _temperature = tScalar;
                _temperatures.Add(_temperature);
            }

            if (tScalar == null)
            {
                var tVector = parameters.FirstOrDefault(m => m != null && m.Id.Equals("Temperature")) as PVector<double>;
                _temperatures = tVector?.ToList();
            }
            if (_temperatures == null)
                return false;

            var pAtmPrm = parameters.FirstOrDefault(m => m != null && m.Id.Equals("Pressure"));
            // Pressure falls back to 1 when it is absent or is not a scalar double. Transform uses
            // this value as its only pressure point.
            pAtm = pAtmPrm == null || !(pAtmPrm is PScalar<double>) ? 1d : (double)(pAtmPrm as PScalar<double>);
            
            // IsChanged is set here and nowhere else in this class.
            IsChanged = true;

            return true;
        }

        public string Id { get; private set; }
        public string Label { get; set; }


        public XElement SerializeToXml(string options = null, System.IO.FileInfo fileInfo = null)
        {
            throw new NotImplementedException();
        }

        public bool SetDataByXml(XElement xElement, System.IO.FileInfo file = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Реализация интерфейса IPreprocessor
        /// </summary>
        /// <returns>Экземпляр обработанных данных для расчета</returns>
        public EquilibriumInputData Transform()
        {
            double tMin = 0;
            double tMax = 0;

            //делаем список температур вида [T1, T2, ..., Tn]
            var temperatureRange = new List<double>();
            // A vector with no items leaves the list empty, so the scalar field (0 if it was never
            // set) becomes the single temperature.
            if (_temperatures.Count != 0)
            {
                foreach (var t in _temperatures)
                {
                    temperatureRange.Add(t);
                }
            }
            else
            {
                temperatureRange.Add(_temperature);
            }
            // These bounds form the requested window used later to clip every compound's table.
            // For example, temperatures [600, 300, 1000] give tMin 300 and tMax 1000.
            tMin = temperatureRange.Min();
            tMax = temperatureRange.Max();

            //явно перед сортировкой делаем список давлений вида [pAtm1, pAtm2, ..., pAtmn] - ДЕЛАЕМ ЕГО ПОКА ЧЕРЕЗ ЕДИНСТВЕННОЕ ДАВЛЕНИЕ!
            
            var pressureRange = new List<double>() {pAtm};

            // Resetting the list here means a repeated Transform does not accumulate compounds
            // from earlier calls.
            compMap = new List<CompoundEx>();

            int id = 0;
            foreach (var compMolMass in _compoundMolarMass)
            {
                var tdyPhase = compMolMass.Key.Parameters["TeDyPhase"] as PScalar<string>;
                var phaseGroup = compMolMass.Key.Parameters["PhaseGroup"] as PScalar<string>;

                // The phase name comes from the TeDyPhase parameter when one is set, otherwise
                // from the GAS, LIQ or SOL code of the aggregate state. That same name is used for
                // the existence check and for the data fetch.
                var phase = tdyPhase ?? AggregateState2String(compMolMass.Key.Phase.AggregateState);

                var epa = compMolMass.Key.Parameters["ExtrapolationAllowed"] as PScalar<bool>;
                var extrapolationAllowed = epa ?? false;

                // Fails fast with the formula, phase and source label when the source has no
                // thermodynamic data for this formula in this phase.
                if (!DataManager.Instance.ContainsThermData(compMolMass.Key.ChemicalContent, phase, new[] { _litSource6 }))
                {
                    throw new ArgumentException(string.Format("Компонент [{0}] в фазе [{1}] не найден в {2}",
                        compMolMass.Key.GetFullId(), phase, _litSource6.Label));
                }

                var thermData = DataManager.Instance.GetThermData(compMolMass.Key.ChemicalContent, phase, null, new[] { _litSource6 });
                var xy = new SortedDictionary<double, double>();
                foreach (var td in thermData.Where(td => td.G.HasValue))
                {
                    // Records without G are skipped. A duplicate T from the database makes Add throw.
                    xy.Add(td.T, td.G.Value);
                }
                // With extrapolation, the raw table is replaced by values at the requested
                // temperatures only: points inside the table are interpolated linearly and points
                // outside are extrapolated with a polynomial. Without extrapolation, the raw
                // database points are kept as they are.
                if (extrapolationAllowed)
                {
                    xy = CalculateGibbsEnergies(xy, temperatureRange, true);
                }

                // Any NaN value in the map aborts the whole transform, and the message lists all
                // requested temperatures.
                if (xy.Any(pair => double.IsNaN(pair.Value)))
                {
                    throw new ArgumentException(string.Format("Для компонента [{0}] в фазе [{1}] из {2} нет данных по энергии Гиббса при температуре {3} K",
                        compMolMass.Key.GetFullId(), phase, _litSource6.Label, string.Join(", ", temperatureRange)));
                }

                // PhaseGroup falls back to the phase name. Both quantity bounds take the same
                // amount, so a single balance point uses that amount directly.
                var compoundEx = new CompoundEx(id++, compMolMass.Key, xy)
                {
                    PhaseGroup = phaseGroup ?? phase,
                    QuantityMin = compMolMass.Value,
                    QuantityMax = compMolMass.Value
                };
                compMap.Add(compoundEx);
            }

            //заново создаём compMap с экстраполированными энергиями Гиббса компонентов вне их диапазонов
            //так как наши диапазоны в формулы внутрь не входят, делаем такой хак, чтобы они внутрь вошли - остальная проблема калькулятора
            //поэтому каждый из компонентов будет в общем случае отменеспенен на одну температуру
            var compMapExtrap = new List<CompoundEx>();
            //список температур, опр¥деляющих пересечени¥ температурных диапазонов все¥ компонентов
            var tCrossing = new List<double>();

            //цикл чтобы список температур, опр¥деляющих пересечени¥ температурных диапазонов все¥ компонентов собрать
            foreach (CompoundEx compoundEx in compMap)
            {
                var xy = compoundEx.GibbsEnergyMap;
                // Each compound contributes its table bounds clipped to [tMin, tMax], without
                // duplicates. Example with a window of 300..1000: table A spanning 298..1500 adds
                // 300 and 1000, and table B spanning 500..800 adds 500 and 800, so tCrossing
                // becomes [300, 500, 800, 1000].
                var tMin1 = xy.Keys.Min();
                var tMax1 = xy.Keys.Max();
                if (tMin1 < tMin)
                    tMin1 = tMin;
                if (tMax1 > tMax)
                    tMax1 = tMax;
                if (!tCrossing.Contains(tMin1))
                    tCrossing.Add(tMin1);
                if (!tCrossing.Contains(tMax1))
                    tCrossing.Add(tMax1);
            }
            // The sort is needed because the points are collected in compound order, not in
            // temperature order.
            tCrossing.Sort();

            //собственно цикл, каждый из компонентов расширяющий
            id = 0;
            // Ids restart at 0, and only the compounds that survive the range check consume an id,
            // so the extended list keeps contiguous ids.
            foreach (CompoundEx compoundEx in compMap)
            {
                var compound = compoundEx.Compound;
                var xy = compoundEx.GibbsEnergyMap;

                var tMin1 = xy.Keys.Min();
                var tMax1 = xy.Keys.Max();
                // A table lying wholly outside the window is dropped from compMapExtrap. For
                // example, a table spanning 1200..1500 in a window of 300..1000 is dropped.
                if (tMax1 < tMin || tMin1 > tMax)
                    continue; //компонент вообще вылетел за границы требуемого температурного диапазона, его не расширяем

                if (tMin1 < tMin)
                    tMin1 = tMin;
                if (tMax1 > tMax)
                    tMax1 = tMax;

                //новый температурный диапазон расширяемого компонента
                var temperatureRange1 = new List<double>();
                // c линиями его переопределения
                if (!temperatureRange1.Contains(tMin1))
                    temperatureRange1.Add(tMin1);
                if (!temperatureRange1.Contains(tMax1))
                    temperatureRange1.Add(tMax1);
                //и расширение по границам с температурным диапазонам
                foreach (double t in temperatureRange)
                    if (t > tMin1 && t < tMax1  &&  !(temperatureRange1.Contains(t)))
                        temperatureRange1.Add(t);
                //и расширением в техка пересечения с температурными диапазонами других компонентов
                foreach (double t in tCrossing)
                    if (t > tMin1 && t < tMax1 && !(temperatureRange1.Contains(t)))
                        temperatureRange1.Add(t);

                // The point set is the clipped bounds plus every requested temperature and
                // crossing point strictly between them. Continuing the example with requested
                // temperatures [300, 600, 1000]: B gets [500, 600, 800], and A gets [300, 500,
                // 600, 800, 1000]. With one temperature both bounds coincide and a single point
                // remains.
                temperatureRange1.Sort();

                //уточняем энергию Гиббса добавляя к первой n-границам с экстраполяцией основных φисковых чисел (а не отсутствующих значений как ранее)
                var xyi = CalculateGibbsEnergies(compoundEx.GibbsEnergyMap, temperatureRange1, true);
                //...создаём компонент расширенный
                var compoundExInter = new CompoundEx(id++, compound, xyi)
                {
                    QuantityMin = compoundEx.QuantityMin,
                    QuantityMax = compoundEx.QuantityMax,
                    PhaseGroup = compoundEx.PhaseGroup, 
                    CoefsActivity = compoundEx.CoefsActivity
                };

                // All points of the extended set lie within the clipped table range. After
                // clipping, a point falls outside the stored keys only when the map already came
                // from requested temperatures.
                compMapExtrap.Add(compoundExInter);
            }
        
        
            // The mass balance is built from one point, which is the QuantityMin vector of the
            // extended compounds.
            var eqInputData = new EquilibriumInputData
            {
                CalcStrategyName = CalcStrategyName.LogMDM,
                CalcMethodOptions = new LogCoordCalcOptions("LogMDMOptions"),
                ElementalCompositions = ElementalCompositions(compMapExtrap, 1)
            };
 
            // Subtasks combine the single pressure with the requested temperatures, not with the
            // extended per-compound point sets.
            eqInputData.SubTaskData.AddRange(EqUtils.MakeSubtasks(compMapExtrap, pressureRange, temperatureRange, 1));

            return eqInputData;

        }

        public bool Validate(out ErrorCollector errorCollector)
        {
            // A fresh collector is always returned. Missing amounts give false with nothing
            // collected.
            errorCollector = new ErrorCollector();
            if (_compoundMolarMass == null)
                return false;

            // One root element accumulates failures. The method returns at the first temperature
            // that adds any element, so the report covers that temperature only.
            var result = new XElement("TeDyData");
            bool recoverable = true;

            // This iterates _temperatures without the scalar fallback, so an empty list makes
            // Validate return true.
            foreach (double T in _temperatures)
            {
                foreach (var compMolMass in _compoundMolarMass)
                {
                    var tdyPhase = compMolMass.Key.Parameters.FirstOrDefault(m => m.Id.Equals("TeDyPhase")) as PScalar<string>;
                    var phase = tdyPhase ?? AggregateState2String(compMolMass.Key.Phase.AggregateState);

                    var epa = compMolMass.Key.Parameters.FirstOrDefault(m => m.Id.Equals("ExtrapolationAllowed")) as PScalar<bool>;
                    var extrapolationAllowed = epa ?? false;

                    // When the configured phase has no data in the source, candidates from every
                    // phase of the formula are listed instead.
                    if (!DataManager.Instance.ContainsThermData(compMolMass.Key.ChemicalContent, phase, new[] {_litSource6}))
                    {
                        var rPhases = FindMatchInDb(compMolMass.Key, T, _litSource6, extrapolationAllowed);
                        // Recoverability survives only if at least one alternative candidate has a
                        // finite Gibbs energy at T.
                        recoverable = recoverable && rPhases.Any(rph => !double.IsNaN(rph.Gx));
                        var compoundEle = new XElement("Compound");
                        compoundEle.SetAttributeValue("Formula", compMolMass.Key.ChemicalContent);
                        compoundEle.SetAttributeValue("FullId", compMolMass.Key.GetFullId());
                        foreach (var rPhase in rPhases)
                        {
                            compoundEle.Add(rPhase.SerializeToXml());
                        }
                        result.Add(compoundEle);
                        continue;
                    }

                    // When the phase exists, candidates are limited to that phase name. If none of
                    // them gives a finite Gibbs energy at T, the case is marked unrecoverable.
                    var recommendedPhases = FindMatchInDb(compMolMass.Key, T, _litSource6, extrapolationAllowed, phase);
                    if (!recommendedPhases.Any(rec => !double.IsNaN(rec.Gx)))
                    {
                        recoverable = false;
                        var compoundEle = new XElement("Compound");
                        compoundEle.SetAttributeValue("Formula", compMolMass.Key.ChemicalContent);
                        compoundEle.SetAttributeValue("FullId", compMolMass.Key.GetFullId());
                        foreach (var rPhase in recommendedPhases)
                        {
                            compoundEle.Add(rPhase.SerializeToXml());
                        }
                        result.Add(compoundEle);
                    }
                }
                // The recoverable flag and the failing temperature Tx are stamped on the root
                // before it is serialized into the collector.
                if (result.HasElements)
                {
                    result.SetAttributeValue("recoverable", recoverable);
                    result.SetAttributeValue("Tx", T);
                    errorCollector.Add(result.ToString());
                    return false;
                }
            }

            return true;
        }

        public bool IsChanged { get; private set; }

        private List<double> _temperatures = new List<double>();

        private double pAtm = 1;

        #region Private Methods

        /// <summary>
        /// Gibbs energies at the given temperatures from raw records. Only records that carry G and
        /// come from litSource are kept. A repeated T among those kept records makes ToDictionary
        /// throw.
        /// </summary>
        private static SortedDictionary<double, double> CalculateGibbsEnergies(
            IEnumerable<ThermData> thermData, IList<double> temperatures, bool extrapolationAllowed, LiterarySource litSource)
        {

            var result = new SortedDictionary<double, double>();
            var xy = thermData
                .Where(data => data.G.HasValue && data.SourceId == litSource.Id)
                .ToDictionary(data => data.T, data => data.G.Value);

            // The polynomial degree is floor(sqrt(n)) clamped to 1..6. For example, 10 points give
            // degree 3, 50 points give 7 clamped to 6, and 1 point gives degree 1.
            var polynomDegree = Math.Min(Math.Max((int) Math.Floor(Math.Sqrt(xy.Count)), 1), 6);

            foreach (double t in temperatures)
            {
                // Both bounds are inclusive. An empty table makes Min throw, and a repeated
                // temperature in the list makes result.Add throw.
                if (t >= xy.Min(pair => pair.Key) && t <= xy.Max(pair => pair.Key))
                {
                    result.Add(t, Interpolations.LinearInterpolation(xy, new List<double> { t }).FirstOrDefault());
                    continue;
                }

                if (extrapolationAllowed)
                {
                    result.Add(t, Extrapolations.PolynomExtrapolation(xy, new List<double> { t }, polynomDegree).FirstOrDefault());
                }
                else
                {
                    // NaN marks an out-of-range point when extrapolation is off. Callers treat NaN
                    // as missing data.
                    result.Add(t, double.NaN);
                }
            }

            return result;
        }



        /// <summary>
        /// Same interpolate-or-extrapolate rule as the record-based overload, applied to an already
        /// built temperature-to-G map without any source filtering.
        /// </summary>
        private static SortedDictionary<double, double> CalculateGibbsEnergies(SortedDictionary<double, double> xy, IList<double> temperatures, bool extrapolationAllowed)
        {

            var result = new SortedDictionary<double, double>();

            var polynomDegree = Math.Min(Math.Max((int)Math.Floor(Math.Sqrt(xy.Count)), 1), 6);

            foreach (double t in temperatures)
            {
                if (t >= xy.Min(pair => pair.Key) && t <= xy.Max(pair => pair.Key))
                {
                    result.Add(t, Interpolations.LinearInterpolation(xy, new List<double> { t }).FirstOrDefault());
                    continue;
                }

                if (extrapolationAllowed)
                {
                    result.Add(t, Extrapolations.PolynomExtrapolation(xy, new List<double> { t }, polynomDegree).FirstOrDefault());
                }
                else
                {
                    result.Add(t, double.NaN);
                }
            }

            return result;
        }

        /// <summary>
        ///     Формирование границ массового баланса
        /// </summary>
        /// <param name="compounds"></param>
        /// <param name="nPoints"></param>
        /// <returns></returns>
        private static List<double[]> ElementalCompositions(List<CompoundEx> compounds, int nPoints)
        {
            // For one point, Linspace is skipped and the single row is the minimum amounts; elementalCompositions
            // then holds S multiplied by that vector.
            List<double[]> elemSource = nPoints <= 1 ? new List<double[]>() : Utils.Linspace(
                                            compounds.Select(c => c.QuantityMin).ToArray(),
                                            compounds.Select(c => c.QuantityMax).ToArray(),
                                            nPoints);
            // The minimum amounts form the only row when nPoints is 1 or less.
            if (nPoints <= 1)
            {
                elemSource.Add(compounds
                    .Select(c => c.QuantityMin)
                    .ToArray());
            }
            // Each result row is the MatrixS product of the compound list with one amount row.
            // With nPoints of 0 the loop never runs and the list stays empty.
            var s = EqUtils.MatrixS(compounds);
            var elementalCompositions = new List<double[]>(nPoints);
            for (int i = 0; i < nPoints; i++)
                elementalCompositions.Add(Utils.MatrixMultiplication(s, elemSource[i]));

            return elementalCompositions;
        }

        /// <summary>
        /// Lists candidate database phases for a compound at one temperature. The result is empty
        /// when the source holds no data for the formula in any phase, or when no substance matches
        /// the requested phase.
        /// </summary>
        private List<RecommendedPhase> FindMatchInDb(Compound compound, double temperature, LiterarySource litSource, bool extrapolationAllowed = false,
            string phase = null)
        {
            var result = new List<RecommendedPhase>();
            if (!DataManager.Instance.ContainsThermData(compound.ChemicalContent, null, new[] { litSource }))
                return result;
            var substances = DataManager.Instance.GetSubstances(compound.ChemicalContent, phase, new[] { litSource});

            if (!substances.Any())
                return result;

            foreach (var substance in substances)
            {
                // Records are grouped by phase name, and only the groups with at least one Gibbs
                // value remain candidates.
                var thermDataForms = substance.ThermData
                    .GroupBy(td => td.PhaseState.PhaseName)
                    .Where(datas => datas.Any(data => data.G.HasValue));
                // A substance with exactly one usable phase is reported as is, without any
                // aggregate-state filtering.
                if (thermDataForms.Count() == 1)
                {

                    var data = thermDataForms.FirstOrDefault();
                    //то пиши в результат там вмерте и гиббсы
                    result.Add(new RecommendedPhase()
                    {
                        Formula = substance.Formula,
                        TeddySubstanceId = substance.SubstanceId,
                        TeddyPhase = data.Key,
                        Tmin = data.Min(td => td.T),
                        Tmax = data.Max(td => td.T),
                        Tx = temperature,
                        Gx = CalculateGibbsEnergy(data.ToList(), temperature, extrapolationAllowed, litSource)
                    });

                    continue;

                }
                var newThermDataForms = thermDataForms;
                // Name filtering applies only when no TeDyPhase parameter is set. Matching is by
                // lowercase substring, and for solids it also keeps names that contain neither
                // "gas" nor "liq".
                if (compound.Parameters.FirstOrDefault(m => m.Id.Equals("TeDyPhase")) == null && compound.Phase != null)
                {
                    switch (compound.Phase.AggregateState)
                    {
                        case AggregateState.Gas:
                            newThermDataForms = thermDataForms.Where(datas => datas.Key.ToLower().Contains("gas"));
                            break;
                        case AggregateState.Liquid:
                            newThermDataForms = thermDataForms.Where(datas => datas.Key.ToLower().Contains("liq"));
                            break;
                        case AggregateState.Solid:
                            newThermDataForms = thermDataForms.Where(datas => datas.Key.ToLower().Contains("sol") || (!datas.Key.ToLower().Contains("gas") && !datas.Key.ToLower().Contains("liq")));
                            break;
                    }
                }

                // If the filter removes every group, all usable groups are reported instead. A
                // substance with no usable group adds nothing.
                if (!newThermDataForms.Any())
                {
                    newThermDataForms = thermDataForms;
                }

                // Each candidate's Tmin and Tmax span all records in its group, including records
                // without G.
                foreach (var thermData in newThermDataForms)
                {
                    result.Add(new RecommendedPhase
                    {
                        Formula = substance.Formula,
                        TeddySubstanceId = substance.SubstanceId,
                        TeddyPhase = thermData.Key,
                        Tmin = thermData.Min(td => td.T),
                        Tmax = thermData.Max(td => td.T),
                        Tx = temperature,
                        Gx = CalculateGibbsEnergy(thermData.ToList(), temperature, extrapolationAllowed, litSource)
                    });
                }
            }
            // Finite Gibbs energies sort ascending ahead of NaN, and two NaNs compare equal. For
            // example, {-200, NaN, -350} sorts to [-350, -200, NaN].
            Comparison<RecommendedPhase> recommendedPhasesCmp = (r1, r2) =>
                !double.IsNaN(r1.Gx) || !double.IsNaN(r2.Gx) ? (!double.IsNaN(r1.Gx) ? (!double.IsNaN(r2.Gx) ? r1.Gx.CompareTo(r2.Gx) : -1) : 1) : 0;
            // Candidates whose range covers the temperature come first. Out-of-range candidates
            // follow and are sorted only when extrapolation can give them finite values.
            var inRange = result.Where(r => TInRange(r, temperature)).ToList();
            inRange.Sort(recommendedPhasesCmp);
            var outOfRange = result.Where(r => !TInRange(r, temperature)).ToList();
            if (extrapolationAllowed)
                outOfRange.Sort(recommendedPhasesCmp);
            inRange.AddRange(outOfRange);
            return inRange;
        }

        private static IEnumerable<IGrouping<string, ThermData>> SortPhasesByTemperatureDistance(
            IEnumerable<IGrouping<string, ThermData>> phases, double T)
        {
            // Keys each phase group by its distance from T: 0 when T is inside the group's range,
            // else the gap to the nearer bound. Two groups at the same distance make ToDictionary
            // throw.
            var distance2Phases = new SortedDictionary<double, string>(phases.ToDictionary(datas =>
            {
                var tMin = datas.Min(td => td.T);
                var tMax = datas.Max(td => td.T);

                return T >= tMin && T <= tMax ? 0 : Math.Min(Math.Abs(tMin - T), Math.Abs(tMax - T));

            }, datas => datas.Key));

            // Phase names are mapped back to their groups in ascending distance order.
            return distance2Phases.Select(pair => phases.FirstOrDefault(datas => datas.Key.Equals(pair.Value)));
        }

        private static bool TInRange(RecommendedPhase r, double T)
        {
            // Both range bounds are inclusive.
            return T >= r.Tmin && T <= r.Tmax;
        }

        private static string AggregateState2String(AggregateState aggregateState)
        {
            // These codes serve as phase names in the database lookups. Any other state yields a
            // fixed placeholder name.
            switch (aggregateState)
            {
                case AggregateState.Gas:
                    return "GAS";
                case AggregateState.Liquid:
                    return "LIQ";
                case AggregateState.Solid:
                    return "SOL";
                default:
                    return "UnknownAggregateState";
            }
        }

        private static double CalculateGibbsEnergy(List<ThermData> data, double T, bool extrapolationAllowed, LiterarySource litSource)
        {
            // Without extrapolation, a temperature outside the group's record range returns NaN
            // before any fitting is attempted.
            if (!extrapolationAllowed && (T < data.Min(td => td.T) || T > data.Max(td => td.T)))
            {
                return double.NaN;
            }
            return CalculateGibbsEnergies(data, new List<double> { T }, extrapolationAllowed, litSource).Values.FirstOrDefault();
        }

        #endregion
    }
}
