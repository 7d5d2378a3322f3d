/*
 * Turns a set of compounds with quantities, a reaction matrix and one temperature into equilibrium
 * calculation input, using thermodynamic data from the literary source with Id 6. Initialize
 * copies the three named parameters into fields, and both Validate and Transform depend on them.
 * Validate checks each compound's Gibbs energy at the temperature and reports gaps as one XML
 * error string, ranking candidate phases from the database. Transform does the same lookups but
 * throws ArgumentException on the first gap. It then builds the per-compound records in compMap,
 * the reaction matrix rows in the same order, and the elemental compositions, all inside one
 * subtask at the fixed pressure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Math;
using Utils = Lorlevex.TeDy.Math.Utils;
using Lorlevex.TeDy.Database.EDM;
using Lorlevex.TDModule.Equilibrium.Source.CalcStrategy;

namespace Lorlevex.TDModule.Equilibrium
{
	public class VizartEquilibriumPreprocessor : IPreprocessor<EquilibriumInputData>
	{
		// Атмосферное давление
		private const double pAtm = 1.0D;

		/// <summary>
		/// Keys are the compounds. Transform uses each value as both the minimum and the maximum
		/// quantity of that compound.
		/// </summary>
		private Dictionary<Compound, double> _compoundMolarMass ;
		/// <summary>
		/// Holds one row per compound. Transform looks up a row for every key of _compoundMolarMass
		/// and reads each row to the length of the first row.
		/// </summary>
		private Dictionary<Compound, double[]> _reactionMatrix;
		/// <summary>
		/// The only temperature used for lookups, validation and the subtask; error messages give
		/// it in K.
		/// </summary>
		private double _temperature;

        /// <summary>
        /// Fields are filled in order and the method returns false at the first parameter that is
        /// missing or has the wrong type, so earlier fields may already be replaced. If several
        /// parameters share an Id, FirstOrDefault takes the first.
        /// </summary>
        public bool Initialize(IEnumerable<Parameter> parameters)
        {
            if (parameters == null)
                return false;
            var compoundMolMass = parameters.FirstOrDefault(m => m.Id.Equals("MolarMass")) as PDictionary<Compound, double>;
            if (compoundMolMass!=null)
                _compoundMolarMass = compoundMolMass.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            else 
				return false;

            var reactionMatrix = parameters.FirstOrDefault(m => m.Id.Equals("ReactionMatrix")) as PDictionary<Compound, double[]>;
            if (reactionMatrix!=null)
                _reactionMatrix = reactionMatrix.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            else
				return false;

			var temp = parameters.FirstOrDefault(m => m.Id.Equals("Temperature")) as PScalar<double>;
			if (temp!=null)
			    _temperature = temp;
			else
				return false;

		    // Nothing in this class sets IsChanged back to false.
		    IsChanged = true;

            return true;
        }

	    public string ErrorMessage
		{
			get;
		}

		/// <summary>
		/// Keeps only rows that have G and come from litSource, keyed by temperature. Two such rows
		/// with the same T make ToDictionary throw. Each requested T inside the inclusive data
		/// range is interpolated linearly. Outside it, T is extrapolated by a polynomial if
		/// allowed, otherwise it gets NaN. Repeated requested temperatures make Add throw.
		/// </summary>
		private static SortedDictionary<double, double> CalculateGibbsEnergies(IEnumerable<ThermData> thermData, IList<double> temperatures, bool extrapolationAllowed, LiterarySource litSource)
		{
			SortedDictionary<double, double> gibbsEnergies = new SortedDictionary<double, double>();
			Dictionary<double, double> gibbsEnergiesData = thermData
				.Where(data => data.G.HasValue && data.SourceId == litSource.Id)
				.ToDictionary(data => data.T, data => data.G.Value);
			// Degree is floor(sqrt(count)) clamped to 1..6. For example, 10 points give 3, 50
			// points give 7 clamped to 6, and 1 point gives 1.
			int polynomApproximationDeg = System.Math.Min(System.Math.Max((int)System.Math.Floor(System.Math.Sqrt(gibbsEnergiesData.Count)), 1), 6);

			foreach (double T in temperatures)
			{
				if (T >= gibbsEnergiesData.Min(pair => pair.Key) && (T <= gibbsEnergiesData.Max(pair => pair.Key)))
					gibbsEnergies.Add(T, Interpolations.LinearInterpolation(gibbsEnergiesData, new List<double> { T }).FirstOrDefault());
				else if (extrapolationAllowed)
					gibbsEnergies.Add(T, Extrapolations.PolynomExtrapolation(gibbsEnergiesData, new List<double> {T}, polynomApproximationDeg).FirstOrDefault());
				else
					gibbsEnergies.Add(T, double.NaN);
			}
			return gibbsEnergies;
		}

	    public string Id { get; private set; }

        public string Label { get; set; }

		/// <summary>
		/// Rebuilt on each Transform. Its order follows the enumeration of _compoundMolarMass and
		/// fixes the row order of MatrixV and the order of values in the compositions.
		/// </summary>
		private List<CompoundEx> compMap;

		public EquilibriumInputData Transform()
		{
			List<double> temperatures = new List<double> { _temperature };
		    List<double> pressures = new List<double> { pAtm };
			int compCounter = 0;
			// Validate looks up the same source, so both methods check against one data set.
			LiterarySource litSource = LiterarySources.Instance.FirstOrDefault(li => li.Id == 6);
			var st = new EquilibriumSubTaskData(temperatures)
			{
				PressureRange = pressures,
				QuantityPointsCount = 1
			};
			compMap = new List<CompoundEx>();
            foreach (var compMolMass in _compoundMolarMass)
            {
                PScalar<string> tePhase = compMolMass.Key.Parameters.FirstOrDefault(m => m.Id.Equals("TeDyPhase")) as PScalar<string>;
                // An explicit TeDyPhase parameter takes priority. Otherwise the aggregate state is
                // mapped to GAS, LIQ or SOL.
                string phase = tePhase != null ? tePhase : AggregateState2String(compMolMass.Key.Phase.AggregateState);

                PScalar<bool> extAllowPar = compMolMass.Key.Parameters.FirstOrDefault(m => m.Id.Equals("ExtrapolationAllowed")) as PScalar<bool>;
                // A missing ExtrapolationAllowed parameter means no extrapolation.
                bool extrapolationAllowed = extAllowPar ?? false;

                if (!DataManager.Instance.ContainsThermData(compMolMass.Key.ChemicalContent, phase, litSource))
                {
                    throw new ArgumentException(string.Format("Компонент [{0}] в фазе [{1}] не найден в {2}", compMolMass.Key.GetFullId(), phase, litSource.Label));
                }
                SortedDictionary<double, double> eGibbs = CalculateGibbsEnergies(DataManager.Instance.GetThermData(compMolMass.Key.ChemicalContent, phase, null, litSource).ToList(), temperatures, extrapolationAllowed, litSource);
                // NaN here means the temperature lies outside the tabulated range and
                // extrapolation was not allowed.
                if (eGibbs.Any(pair => double.IsNaN(pair.Value)))
                {
                    throw new ArgumentException(string.Format("Для компонента [{0}] в фазе [{1}] из {2} нет данных по энергии Гиббса при температуре {3} K", compMolMass.Key.GetFullId(), phase, litSource.Label, string.Join(", ", temperatures)));
                }
                // compCounter gives each record its position in compMap. Equal QuantityMin and
                // QuantityMax fix the compound's amount.
                var ce = new CompoundEx(compCounter++, compMolMass.Key, eGibbs)
                {
                    PhaseGroup = compMolMass.Key.Phase.Label,
                    QuantityMin = compMolMass.Value,
                    QuantityMax = compMolMass.Value
                };
                compMap.Add(ce);
            }
            // i advances even when Extract returns null, so each index passed matches the
            // compound's position in compMap.
            int i = 0;
			foreach (var ce in compMap)
			{
			    CompoundEx comp = ce.Extract(i++, temperatures);
                if (comp!=null)
                    st.Add(comp);
			}

			// N is taken from the first row; an empty reaction matrix leaves N at 0.
			int N = 0;
			foreach (var rcPair in _reactionMatrix)
			{
				N = rcPair.Value.Length;
				break;
			}
			// Row count comes from _reactionMatrix, but rows are filled in compMap order. A
			// compound with no row throws KeyNotFoundException.
			st.MatrixV = new double[_reactionMatrix.Count,N];
			int m = 0;
			// Row m is the row of _reactionMatrix for substance m.
			foreach (var ce in compMap)
			{
				for (int n = 0; n < N; n++)
					st.MatrixV[m,n] = _reactionMatrix[ce.Compound][n];
				m++;
			}


			// Compositions are built for a single point, matching QuantityPointsCount = 1.
			EquilibriumInputData equilibriumInputData = new EquilibriumInputData()
			{
                CalcStrategyName = CalcStrategyName.LogMDM,
                CalcMethodOptions = new LogCoordCalcOptions("LogMDMOptions"),
				ElementalCompositions = ElementalCompositions(compMap, 1),
			};

			equilibriumInputData.SubTaskData.Add(st);

			return equilibriumInputData;
		}

		/// <summary>
		/// With nPoints of 1 or less, the quantity vector is QuantityMin only. With more, Linspace
		/// spreads vectors from QuantityMin to QuantityMax. Each vector is multiplied by MatrixS.
		/// With nPoints of 0 the loop never runs and the list comes back empty.
		/// </summary>
		private static List<double[]> ElementalCompositions(List<CompoundEx> compounds, int nPoints)
		{
			List<double[]> eCompsLin;
			if (nPoints <= 1)
			{
				eCompsLin = new List<double[]> { compounds.Select(c => c.QuantityMin).ToArray() };
			}
			else
			{
				eCompsLin = Utils.Linspace(compounds.Select(c => c.QuantityMin).ToArray(), compounds.Select(c => c.QuantityMax).ToArray(), nPoints);
			}
			double[,] matrixS = EqUtils.MatrixS(compounds);
			List<double[]> eElementaryCompositions = new List<double[]>(nPoints);
			for (int i = 0; i < nPoints; i++)
			{
				eElementaryCompositions.Add(Utils.MatrixMultiplication(matrixS, eCompsLin[i]));
			}
			return eElementaryCompositions;
		}

		/// <summary>
		/// Returns false with an empty collector if Initialize has not filled both dictionaries.
		/// Otherwise it collects one Compound node per failing compound. It returns false with a
		/// single XML string, whose root carries recoverable and Tx.
		/// </summary>
		public bool Validate(out ErrorCollector errorCollector)
        {
			errorCollector = new ErrorCollector();
			if (_compoundMolarMass == null)
				return false;
			if (_reactionMatrix == null)
				return false;
			LiterarySource litSource = LiterarySources.Instance.FirstOrDefault(li => li.Id == 6);
			XElement root = new XElement("TeDyData");

			bool recoverable = true;

			foreach (var compMolMass in _compoundMolarMass)
			{
				PScalar<string> tePhase = compMolMass.Key.Parameters.FirstOrDefault(m => m.Id.Equals("TeDyPhase")) as PScalar<string>;
				string phase = tePhase != null ? tePhase : AggregateState2String(compMolMass.Key.Phase.AggregateState);

				PScalar<bool> extAllowPar = compMolMass.Key.Parameters.FirstOrDefault(m => m.Id.Equals("ExtrapolationAllowed")) as PScalar<bool>;
				bool extrapolationAllowed = extAllowPar ?? false;
				if (!DataManager.Instance.ContainsThermData(compMolMass.Key.ChemicalContent, phase, litSource))
				{
					// No data exists in the resolved phase, so every phase of the formula is
					// searched. The compound is reported even if an alternative phase has a usable
					// Gibbs energy.
					var rPhs = FindMatchInDb(compMolMass.Key, _temperature, litSource, extrapolationAllowed);
					// Combined by AND over all such compounds. An empty candidate list makes Any
					// false, so one compound found in no phase marks the whole result
					// unrecoverable.
					recoverable = recoverable && rPhs.Any(rph => !double.IsNaN(rph.Gx));
					XElement errorNode = new XElement("Compound");
					errorNode.SetAttributeValue("Formula", compMolMass.Key.ChemicalContent);
					errorNode.SetAttributeValue("FullId", compMolMass.Key.GetFullId());
					foreach (var rph in rPhs)
					{
						errorNode.Add(rph.SerializeToXml());
					}
					root.Add(errorNode);
				}
				else
				{
				    // Data exists in the phase, so only that phase is searched. The compound is
				    // reported only when no candidate gives a number.
				    List<RecommendedPhase> rPhs = FindMatchInDb(compMolMass.Key, _temperature, litSource, extrapolationAllowed, phase);
					if (!rPhs.Any(rec => !double.IsNaN(rec.Gx)))
					{
					    recoverable = false;
					    XElement errorNode = new XElement("Compound");
					    errorNode.SetAttributeValue("Formula", compMolMass.Key.ChemicalContent);
					    errorNode.SetAttributeValue("FullId", compMolMass.Key.GetFullId());
					    foreach (var rph in rPhs)
					    {
					        errorNode.Add(rph.SerializeToXml());
					    }
					    root.Add(errorNode);
					}
				}
			}

			if (root.HasElements)
			{
				XDocument errDoc = new XDocument();
				root.SetAttributeValue("recoverable", recoverable);
				root.SetAttributeValue("Tx", _temperature);
				errDoc.Add(root);
				errorCollector.Add(errDoc.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// With phase null, all phases are searched. For each substance, thermal data is grouped by
		/// phase name, keeping groups with at least one G. A single group is taken as is. Several
		/// groups are narrowed by aggregate state, and the result is sorted so the lowest finite
		/// Gibbs energies come first.
		/// </summary>
		private List<RecommendedPhase> FindMatchInDb(Compound compound, double temperature, LiterarySource litSource, bool extrapolationAllowed = false, string phase=null)
		{
			List<RecommendedPhase> recPhs = new List<RecommendedPhase>();
			if (!DataManager.Instance.ContainsThermData(compound.ChemicalContent, null, litSource))
				return recPhs;
			List<LiterarySource> listLiterarySources = new List<LiterarySource>(1) { litSource };
			var substances = DataManager.Instance.GetSubstancesAndApplyFunc(compound.ChemicalContent, listLiterarySources,
				(subs, ls) => new ObjectWithLitSource<Substances>(subs, ls), phase);
		    if (!substances.Any()) return recPhs;
		    foreach (ObjectWithLitSource<Substances> substance in substances)
		    {
		        // The query is lazy and is evaluated again by Count, FirstOrDefault and each later
		        // enumeration.
		        var phases = from td in substance.Key.ThermData
		            group td by td.PhaseState.PhaseName
		            into datas
		            where datas.Any(data => data.G.HasValue)
		            select datas;
		        if (phases.Count() == 1)
		        {
		            var datas = phases.FirstOrDefault();
		            recPhs.Add(new RecommendedPhase
		            {
		                Formula = substance.Key.Formula,
		                TeddySubstanceId = substance.Key.SubstanceId,
                        TeddyPhase = datas.Key,
		                Tmin = datas.Min(td => td.T),
                        Tmax = datas.Max(td => td.T),
		                Tx = temperature,
                        Gx = CalculateGibbsEnergy(datas.ToList(), temperature, extrapolationAllowed, litSource)
		            });
		            continue;
		        }
		        IEnumerable<IGrouping<string, ThermData>> sortedPhases = phases;
		        // Filtering is skipped when an explicit TeDyPhase parameter is present or the
		        // compound has no Phase.
		        if (compound.Parameters.FirstOrDefault(m => m.Id.Equals("TeDyPhase")) == null && compound.Phase != null)
		        {
		            switch (compound.Phase.AggregateState)
		            {
		                case AggregateState.Gas:
		                    sortedPhases = phases.Where(datas => datas.Key.ToLower().Contains("gas"));
		                    break;
		                case AggregateState.Liquid:
		                    sortedPhases = phases.Where(datas => datas.Key.ToLower().Contains("liq"));
		                    break;
		                case AggregateState.Solid:
		                    // Solid accepts names containing "sol" and any name without "gas" or
		                    // "liq". For example, a phase named "cr" passes.
		                    sortedPhases = phases.Where(datas => datas.Key.ToLower().Contains("sol") || (!(datas.Key.ToLower().Contains("gas") || datas.Key.ToLower().Contains("liq"))));
		                    break;
		            }
		        }
		        // If the filter removes every group, all groups are kept again.
		        if (!sortedPhases.Any())
		            sortedPhases = phases;
		        foreach (var datas in sortedPhases)
		        {
		            recPhs.Add(new RecommendedPhase
		            {
		                Formula = substance.Key.Formula,
		                TeddySubstanceId = substance.Key.SubstanceId,
                        TeddyPhase = datas.Key,
		                Tmin = datas.Min(td => td.T),
                        Tmax = datas.Max(td => td.T),
		                Tx = temperature,
                        Gx = CalculateGibbsEnergy(datas.ToList(), temperature, extrapolationAllowed, litSource)
		            });
		        }
		    }
		    // Sorts ascending by Gx with NaN last. For example, -5, NaN, -8 becomes -8, -5, NaN.
		    Comparison<RecommendedPhase> comparison = (r1, r2) =>
		    {
		        if (double.IsNaN(r1.Gx) && double.IsNaN(r2.Gx)) return 0;
		        if (double.IsNaN(r1.Gx)) return 1;
		        if (double.IsNaN(r2.Gx)) return -1;
		        return r1.Gx > r2.Gx ? 1 : (r1.Gx == r2.Gx ? 0 : -1);
		    };
		    var inRange = recPhs.Where(r => TInRange(r, temperature)).ToList();
		    inRange.Sort(comparison);

		    // Out-of-range phases come after all in-range ones. Without extrapolation, their Gx is
		    // NaN, so they keep database order.
		    var outRange = recPhs.Where(r => !TInRange(r, temperature)).ToList();
		    if (extrapolationAllowed)
		        outRange.Sort(comparison);

		    inRange.AddRange(outRange);
		    return inRange;
		}

		private static bool TInRange(RecommendedPhase r, double T)
		{
			return T >= r.Tmin && T <= r.Tmax;
		}

		private static string AggregateState2String(AggregateState aggregateState)
		{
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


		/// <summary>
		/// The range check uses every row passed in, including rows without G, before
		/// CalculateGibbsEnergies filters them. The single requested temperature yields a one-entry
		/// dictionary, so FirstOrDefault returns its value.
		/// </summary>
		private static double CalculateGibbsEnergy(List<ThermData> data, double T, bool extrapolationAllowed, LiterarySource litSource)
		{
			if (!extrapolationAllowed)
			{
				if (T < data.Min(td => td.T) || T > data.Max(td => td.T))
					return double.NaN;
			}
			return CalculateGibbsEnergies(data, new List<double> { T }, extrapolationAllowed, litSource).Values.FirstOrDefault();
		}

		public bool IsChanged { get; private set; }
	}
}
