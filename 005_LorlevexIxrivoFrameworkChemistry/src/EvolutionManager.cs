/*
 * Evolves chemical components over a given number of years and caches the slow results. Evolve is
 * the public entry point. It returns the input unchanged for zero years and otherwise serves a
 * clone from a cache keyed by component and exact year value. Failing that, it calls EvolveDirect
 * and caches the result if computing it took over 50 ms. EvolveDirect handles product types by
 * evolving their parts and merging decay products through FillComposition. For all other
 * components it runs Decay, which passes isotope amounts to DecayIsotopeHelper and converts the
 * results back to masses. Counters and timings are shared across calls and reported by LogResults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Mathematics;
using Lorlevex.Ixrivo.Framework.Util;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;
using LogLevel = NLog.LogLevel;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
	/// <summary> Менеджер эволюций </summary>
	public class EvolutionManager
	{
		/// <summary> Общее количество вызовов метода <see cref="Evolve"/> </summary>
		private int _totalCallCount;
		/// <summary> Количество "тяжелых" вызовов метода <see cref="Evolve"/> (врямя выполнения свыше 50 мсек) </summary>
		private int _heavyCallCount;
		/// <summary> Количество некэшированных вызовов метода <see cref="Evolve"/> </summary>
		private int _directCallCount;
		/// <summary> Количество кэшированных вызовов метода <see cref="Evolve"/> </summary>
		private int _cachedCallCount;
		/// <summary> среднее время выполнения метода <see cref="Evolve"/> </summary>
		private double _avgtime;
		/// <summary> максимальное время выполнения метода <see cref="Evolve"/> </summary>
		private double _maxtime;
		/// <summary> общее время выполнения метода <see cref="Evolve"/> без учета инициализации кэша </summary>
		private double _totalTime;

		/// <summary> Карта кэша </summary>
		private readonly Dictionary<IComponent, Dictionary<double, IComponent>> _evolveMap = new Dictionary<IComponent, Dictionary<double, IComponent>>();

		/// <summary>Конструктор.</summary>
		protected EvolutionManager()
		{
		}

		/// <summary> Метод эволюции </summary>
		/// <param name="component"></param>
		/// <param name="years"></param>
		/// <returns></returns>
		public IComponent Evolve(IComponent component, double years)
		{
			// Zero years is logged as a warning and returns the same instance rather than a copy;
			// such calls are not counted in any statistic.
			if (MathHelper.AEquals(years, 0, 0))
			{
				LogManager.Log(LogLevel.Warn, "передано время эволюции == 0", LogDomain.Chemistry);
				return component;
			}
			var startingDate = DateTime.Now;
			_totalCallCount++;

			IComponent result;
			bool cacheResult = false;
			// The key is the component plus the exact double value of years, so 1.0 and 0.9999999
			// are separate entries. A hit hands out a clone, so the caller never holds the stored
			// object; a cached value that is not ICloneable makes the cast throw
			// InvalidCastException.
			if (_evolveMap.ContainsKey(component) && _evolveMap[component].ContainsKey(years))
			{
				var cached = _evolveMap[component][years];
				result = (IComponent)((ICloneable)cached).Clone();
				_cachedCallCount++;
			}
			else
			{
				DateTime sd = DateTime.Now;
				result = EvolveDirect(component, years);
				TimeSpan calctime = DateTime.Now - sd;
				int calctm = (int)calctime.TotalMilliseconds;
				// The text is used only in the debug log below. For years = 1.5: 1 gives "1 лет",
				// 0.5*365.25 = 182.625 gives " 182 дней", and 0.625*24 = 15 gives " 15 часов". The
				// remaining fraction is zero, so nothing more is appended.
				string str = string.Empty;
				int intyears = (int)years;
				if (intyears > 0)
				{
					str += intyears + " лет";
				}
				double restpart = years - intyears;
				if (restpart > 0)
				{
					double days = restpart * 365.25;
					int intdays = (int)days;
					if (intdays > 0)
					{
						str += string.Format(" {0} дней", intdays);
					}
					double restpart2 = days - intdays;
					if (restpart2 > 0)
					{
						double hours = restpart2 * 24;
						int inthours = (int)hours;
						if (inthours > 0)
						{
							str += string.Format(" {0} часов", inthours);
						}
						double restpart3 = hours - inthours;
						if (restpart3 > 0)
						{
							double minutes = restpart3 * 60;
							int intminutes = (int)minutes;
							if (intminutes > 0)
							{
								str += string.Format(" {0} минут", intminutes);
							}
							double restpart4 = minutes - intminutes;
							if (restpart4 > 0)
							{
								double secs = restpart4 * 60;
								str += string.Format(" {0} секунд", secs);
							}
						}
					}

				}

				// Only direct computations slower than 50 ms are cached and counted as heavy;
				// faster ones are recomputed on every call.
				if (calctime.TotalMilliseconds > 50)
				{
					cacheResult = true;
					LogManager.Log(LogLevel.Debug, string.Format("{0}[{1}] {2} -> {3} мсек",
						component.Id, component.IsotopeCount, str, calctm
					), LogDomain.Framework);
					_heavyCallCount++;
				}
			}

			if (cacheResult)
			{
				if (!_evolveMap.ContainsKey(component))
				{
					// The new inner dictionary already holds this entry, so the following
					// ContainsKey check skips it and no duplicate Add happens. The stored object
					// is the same instance returned to this caller; later hits return clones of
					// it.
					_evolveMap.Add(component, new Dictionary<double, IComponent>() { { years, result } });
				}
				if (!_evolveMap[component].ContainsKey(years))
				{
					_evolveMap[component].Add(years, result);
				}
			}

			// This time includes cache lookup and log formatting, truncated to whole milliseconds.
			// The average is the summed time over the calls counted since the last Clear.
			int calcTime = (int)(DateTime.Now - startingDate).TotalMilliseconds;
			_totalTime += calcTime;
			if (calcTime > _maxtime)
			{
				_maxtime = calcTime;
			}
			_avgtime = _totalTime / _totalCallCount;
			return result;
		}

		/// <summary>
		/// Counts every direct computation, including calls made from outside Evolve. Product types
		/// are rebuilt with the same id and label. Child product types and compositions keep their
		/// parts. Each compound is expanded into the components it evolves into.
		/// </summary>
		public IComponent EvolveDirect(IComponent component, double years)
		{
			_directCallCount++;
			switch (component.ComponentType)
			{
				case ComponentType.ProductType:
				{
					var productType = (ProductType)component;
					var evoultedProductType = new ProductType(productType.Id, productType.Label);
					foreach (ProductType childProductType in productType.ProductTypes)
					{
						var part = productType.GetPart(childProductType, false);
						evoultedProductType.Add(childProductType.Evolve(years), part);
					}
					foreach (Composition composition in productType.Compositions)
					{
						var part = productType.GetPart(composition, false);
						evoultedProductType.Add(composition.Evolve(years), part);
					}

					var compositionsMap = new Dictionary<Composition, double>();
					double totalMass = 0;
					foreach (Compound compound in productType.Compounds)
					{
						var part = productType.GetPart(compound, false);
						// Compounds with zero part contribute nothing and are skipped.
						if (MathHelper.AEquals(part, 0.0, 0.0))
						{
							continue;
						}
						var evolvedProduct = compound.EvolveToProductType(years);
						foreach (IComponent component1 in evolvedProduct)
						{
							if (component1.Id == "decayProduct")
							{
								// Mass is the compound's part scaled by the decay product's share.
								// For example, part 0.4 and share 0.25 give 0.1, which is
								// collected for merging instead of being added directly.
								var mass = part * evolvedProduct.GetPart(component1, false);
								// Dictionary.Add throws if two compounds yield keys that compare
								// equal.
								compositionsMap.Add((Composition)component1, mass);
								totalMass += mass;
								continue;
							}
							evoultedProductType.Add(component1, part * evolvedProduct.GetPart(component1, false));
						}
					}
					if (compositionsMap.Any())
					{
						// All collected decay products become one "decayProduct" composition,
						// whose part is the sum of their masses.
						var composition = FillComposition(compositionsMap);
						evoultedProductType.Add(composition, totalMass);
					}
					return evoultedProductType;
				}
			}

			// атомные композиции
			{
				// Non-product components must implement IGetIsotopicComposition and
				// IGetElementalComposition, or the casts throw. totalMass is the sum of the
				// isotope parts.
				var initialComposition = new Composition(null, null);
				var ic = ((IGetIsotopicComposition)component).IsotopicComposition;
				double totalMass = ic.Sum(iso => ((IGetIsotopicComposition)component).GetPart(iso));

				var decayMap = Decay(component, years, totalMass);

				// Elements without an isotopic breakdown are copied with their part as is;
				// elements with isotopes are rebuilt from the decay result below.
				foreach (Ch elmnt in ((IGetElementalComposition)component).ElementalComposition)
				{
					if (elmnt.IsotopicComposition.Count() != 0)
					{
						continue;
					}
					initialComposition.Add(elmnt, 0);
					initialComposition.SetPart(elmnt.ChId, ((IGetElementalComposition)component).GetPart(elmnt.ChId));
				}

				// Each nuclide's mass is added to its element's part, and a new element is created
				// on first sight. The part only becomes final once every nuclide has been added.
				foreach (var decay in decayMap)
				{
					var elmnt1 = new Ch(decay.Key.ChId);
					if (initialComposition.Contains(elmnt1.ChId))
					{
						initialComposition[elmnt1.ChId, decay.Key.A, decay.Key.Level] = decay.Value;
						initialComposition.SetPart(elmnt1.ChId, initialComposition.GetPart(elmnt1.ChId) + decay.Value);
					}
					else
					{
						initialComposition.Add(elmnt1, 0);
						initialComposition.SetPart(elmnt1.ChId, decay.Value);
						initialComposition[elmnt1.ChId, decay.Key.A, decay.Key.Level] = decay.Value;
					}
				}
				// Runs after the previous loop because it needs the final element parts. Nuclides
				// of 0.3 and 0.1 give a part of 0.4 and concentrations of 0.75 and 0.25.
				foreach (var decay1 in decayMap)
				{
					var elmntId = decay1.Key.ChId;
					initialComposition.SetConcentration(elmntId, decay1.Key.A, decay1.Key.Level, decay1.Value / initialComposition.GetPart(elmntId));
				}

				return initialComposition;
			}
		}

		/// <summary>
		/// Merges several decay-product compositions, weighting each by its mass. An element's
		/// contribution is the composition mass times the element's concentration. The first
		/// element seen with a given ChId is kept, and its object is updated in place when later
		/// ones merge into it.
		/// </summary>
		private static Composition FillComposition(Dictionary<Composition, double> compositionsMap)
		{
			var result = new Composition("decayProduct", "продукты распада");
			var totalMass = compositionsMap.Values.Sum();
			var nuclConc = new Dictionary<Ch, double>();
			foreach (var decayProd in compositionsMap)
			{
				var mass = decayProd.Value;
				foreach (KeyValuePair<Ch, double> nuclData in decayProd.Key)
				{
					var nucleus = nuclData.Key;
					var conc = nuclData.Value;
					#region original
					// Lookup is by ChId with a linear scan; when nothing matches, FirstOrDefault
					// yields a pair with a null Key.
					var kvp = nuclConc.FirstOrDefault(kvp3 => kvp3.Key.ChId == nucleus.ChId);
					var nucl = kvp.Key;
					if (nucl == null)
					{
						nuclConc.Add(nucleus, mass * conc);
						continue;
					}
					var resultMass = kvp.Value + mass * conc;

					// Isotope concentrations are mass-weighted. Old mass 0.2 with X at 1.0, plus
					// added mass 0.3 with X and Y at 0.5, gives X = 0.35/0.5 = 0.7 and Y =
					// 0.15/0.5 = 0.3.
					var nuclDataResult = new Dictionary<Iso, List<double>>();
					foreach (var resultNuclData in nucl.IsotopicComposition)
					{
						if (nuclDataResult.ContainsKey(resultNuclData))
							nuclDataResult[resultNuclData].Add(nucl.GetConcentration(resultNuclData) * kvp.Value);
						else
							nuclDataResult.Add(resultNuclData, new List<double> { nucl.GetConcentration(resultNuclData) * kvp.Value });
					}
					foreach (var nuclData1 in nucleus.IsotopicComposition)
					{
						if (nuclDataResult.ContainsKey(nuclData1))
							nuclDataResult[nuclData1].Add(nucleus.GetConcentration(nuclData1) * mass * conc);
						else
							nuclDataResult.Add(nuclData1, new List<double> { nucleus.GetConcentration(nuclData1) * mass * conc });
					}
					if (nuclDataResult.Any())
					{
						foreach (var kvp2 in nuclDataResult)
						{
							var isotop = kvp2.Key;
							var sum = kvp2.Value.Sum();
							var value = sum / resultMass;
							nucl.SetConcentration(isotop, value);
						}
					}
					nuclConc[nucl] = resultMass;
					#endregion
				}
			}
			// Each element's accumulated mass is divided by the total of the composition masses to
			// give its part.
			foreach (var nuclData in nuclConc)
			{
				var nucleus = nuclData.Key;
				var conc = nuclData.Value;
				result.Add(nucleus, conc / totalMass);
			}

			return result;
		}


		public int Count()
		{
			// Counts the cached results across all components.
			return _evolveMap.Sum(kvp => kvp.Value.Count());
		}


		/// <summary> синглетон-экземпляр EvolutionManager </summary>
		public static readonly EvolutionManager Instance = new EvolutionManager();


		/// <summary> Очистить кэш </summary>
		public void Clear()
		{
			// The cache and call counters are reset, but the total, maximum and average times are
			// not.
			_cachedCallCount = _directCallCount = _heavyCallCount = _totalCallCount = 0;
			_evolveMap.Clear();
		}

		private static Dictionary<Nucleus, double> Decay(IComponent component, double years, double totalMass = 1.0)
		{
			// 3.15576e+07 is 365.25 days of 86400 seconds, matching the year length used in the
			// log text.
			var seconds = years * 3.15576e+07;
			int totalIsotopeCount = DecayIsotopeHelper.Decay2GetTotalIsotopeCount();
			var isotopes = new double[totalIsotopeCount];
			foreach (Iso isotopicBit in ((IGetIsotopicComposition)component).IsotopicComposition)
			{
				Nucleus nucleus = isotopicBit;
				double mass = ((IGetIsotopicComposition)component).GetPart(isotopicBit);
				// Atomic number, which is the mass number minus the neutron count, is what the
				// helper index is built from.
				int z = nucleus.A - nucleus.NeutronCount;
				int index = DecayIsotopeHelper.Decay2GetIsotopeIndex(z, nucleus.A, nucleus.Level);
				// Each mass becomes an amount by dividing by the nuclide's mass; a nuclide whose
				// mass is not positive starts at zero.
				isotopes[index] = nucleus.AeMass > 0 ? (mass * totalMass) / nucleus.AeMass : 0;
			}
			// перерасчет массы до AE по массовому числу - AE/A 

			unsafe
			{
				fixed (double* amounts = isotopes)
				{
					// The helper takes raw pointers and rewrites the amounts in place; fixed pins
					// the array so the pointer stays valid for the call.
					DecayIsotopeHelper.Decay2GetIsotopeCount(amounts, &seconds);
				}
			}

			// обработаем результат
			var isoMass = new Dictionary<Nucleus, double>();
			for (int i = 0; i < totalIsotopeCount; i++)
			{
				double isoData = isotopes[i];
				if (MathHelper.AEquals(isoData, 0.0, 0.0))
					continue;
				// Selectors 0, 1 and 2 return the element id, the mass number and the level for
				// index i.
				int chid = DecayIsotopeHelper.Decay2GetIsotopeDecayData(i, 0);
				int A = DecayIsotopeHelper.Decay2GetIsotopeDecayData(i, 1);
				int level = DecayIsotopeHelper.Decay2GetIsotopeDecayData(i, 2);
				var ch = new Ch(chid);

				var nuclid = Iso.Get(ch.ChId, A, level);
				isoData *= nuclid.AeMass / totalMass; //восстановим массу согласно начальной
				isoMass.Add(nuclid, isoData);
			}

			//2. не сошелся ли баланс по массам?
			double disparity = totalMass - isoMass.Values.Sum();
			// Any imbalance from rounding goes entirely to the heaviest nuclide by mass; if the
			// result is empty, nothing is adjusted.
			if (!MathHelper.AEquals(disparity, 0, 0))
			{
				Nucleus maxNucleid = null;
				double maxMass = -1;
				foreach (var kvp in isoMass)
				{
					var nucleus = kvp.Key;
					var mass = kvp.Value;
					if (mass > maxMass)
					{
						maxMass = mass;
						maxNucleid = nucleus;
					}

				}
				if (maxNucleid != null)
				{
					isoMass[maxNucleid] += disparity;
				}
			}
			return isoMass;
		}


		/// <summary> Залогировать статистику работы менеджера эволюций </summary>
		public void LogResults()
		{
			// The percentages divide by _totalCallCount, so with no counted calls the double
			// division yields NaN.
			LogManager.Log(LogLevel.Debug, "Статистика менеджера эволюций", LogDomain.Framework);
			LogManager.Log(LogLevel.Debug, string.Format("всего времени затрачено на эволюцию: {0}",
				TimeSpan.FromMilliseconds(_totalTime)), LogDomain.Framework);
			LogManager.Log(LogLevel.Debug, string.Format("max. время на 1 эволюцию, мс       : {0}", _maxtime), LogDomain.Framework);
			LogManager.Log(LogLevel.Debug, string.Format("среднее время на 1 эволюцию, мс    : {0}", _avgtime), LogDomain.Framework);
			LogManager.Log(LogLevel.Debug, string.Format("всего вызовов                      : {0}", _totalCallCount), LogDomain.Framework);
			LogManager.Log(LogLevel.Debug, string.Format("некэшированных вызовов             : {0} ( {1}% )", _directCallCount, Math.Round((double)_directCallCount / _totalCallCount * 100, 1)), LogDomain.Framework);
			LogManager.Log(LogLevel.Debug, string.Format("кэшированных вызовов               : {0} ( {1}% )", _cachedCallCount, Math.Round((double)_cachedCallCount / _totalCallCount * 100, 1)), LogDomain.Framework);
			LogManager.Log(LogLevel.Debug, string.Format("тяжелых вызовов (>50мс)            : {0} ( {1}% )", _heavyCallCount, Math.Round((double)_heavyCallCount / _totalCallCount * 100, 1)), LogDomain.Framework);
		}
	}
}
