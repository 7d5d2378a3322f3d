/*
 * Turns equilibrium results into per-reaction conversion fractions, plus each result's exit code
 * and iteration count, and appends them to OutputParameters. Initialize must succeed before
 * DerivedProcess runs, because the processing step reads both dictionaries that Initialize stores.
 */
using System.Collections.Generic;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.TeDy.Base;
using System.Linq;

namespace Lorlevex.TDModule.Equilibrium
{
   /// <summary>
   /// Постпроцессор расчетов равновесия для платформы "Визарт".
   /// </summary>
   public class VizartEquilibriumPostprocessor : BasePostprocessor
   {
       #region Fields
       /// <summary>
       /// Compound values read by position; each entry is used as a reference quantity for its
       /// compound.
       /// </summary>
       PDictionary<Compound, double> _compoundMolar;
       /// <summary>
       /// Maps a reaction key to a position in _compoundMolar.
       /// </summary>
       PDictionary<int, int> _keySubstance;
       #endregion

       #region Methods

       #region Public methods
       /// <summary>
       /// Метод инициализации постпроцессора.
       /// </summary>
       /// <param name="parameters">Параметры инициализации.</param>
       /// <returns>Результат исполнения.</returns>
       public override bool Initialize(IEnumerable<Parameter> parameters = null)
       {
           if (parameters == null)
               return false;

           // A missing parameter, or one of another type, leaves the field null and fails
           // initialization.
           _compoundMolar = parameters.FirstOrDefault(m => m.Id.Equals("MolarMass")) as PDictionary<Compound, double>;

           if (_compoundMolar == null)
               return false;

           _keySubstance = parameters.FirstOrDefault(m => m.Id.Equals("ReactionKeyCompound")) as PDictionary<int, int>;

           if (_keySubstance == null)
               return false;

           return true;
       }
       #endregion

       #region Protected methods
       /// <summary>
       /// метод обработки.
       /// </summary>
       protected override bool DerivedProcess(ITDOutputData outputData)
       {
           if (!(outputData is EquilibriumOutputData equilibriumOutputData)) return false;
           foreach (var item in equilibriumOutputData)
           {
               PDictionary<int, double> reactionConversions = new PDictionary<int, double>("ReactKoefs");

               foreach (var sub in _keySubstance)
               {
                   // Conversion is (reference − equilibrium quantity) / reference, with the
                   // quantity found by a map key of the form "content phaseId". For example,
                   // reference 2.0 and quantity 0.5 give 0.75. First throws if no key matches.
                   var koef = (_compoundMolar.Values.ToList().ElementAt(sub.Value) -
                              item.QuantitiesMap.First(q => q.Key.Split(' ')[0] == _compoundMolar.Keys.ElementAt(sub.Value).ChemicalContent
                                  && q.Key.Split(' ')[1] == _compoundMolar.Keys.ElementAt(sub.Value).Phase.Id).Value) /
                              _compoundMolar.Values.ToList().ElementAt(sub.Value);
                   // Pulls values just above 1 (by less than 0.0001) back to exactly 1.
                   if (koef > 1 && koef - 1 < 0.0001) koef = 1;
                   reactionConversions.Add(sub.Key, koef);
               }

               PScalar<string> exitCodeParameter = new PScalar<string>("ExitCode") { Value = item.ExitCode};
               PScalar<int> psScalarIterCount = new PScalar<int>("IterCount") { Value = item.IterCount };

               // Three parameters are appended for every result item, so several items give
               // repeated Ids.
               OutputParameters.Add(reactionConversions);
               OutputParameters.Add(exitCodeParameter);
               OutputParameters.Add(psScalarIterCount);
           }
           return true;
       }
       #endregion

       #endregion
   }
}
