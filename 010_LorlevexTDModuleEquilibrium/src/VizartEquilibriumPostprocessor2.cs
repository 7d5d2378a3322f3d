/*
 * Turns equilibrium results into a temperature-keyed table of compound quantities. Initialize must
 * succeed first to supply the compounds that result keys are matched against. DerivedProcess then
 * walks each result set and publishes the table as an output parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.TeDy.Base;

namespace Lorlevex.TDModule.Equilibrium
{
    public class VizartEquilibriumPostprocessor2 : BasePostprocessor
    {
        /// <summary>
        /// Keyed by compound; filled from the "MolarMass" parameter in Initialize, then read and
        /// overwritten by DerivedProcess.
        /// </summary>
        PDictionary<Compound, double> _compoundMolar = null;

        public override bool Initialize(IEnumerable<Parameter> parameters = null)
        {
            if (parameters == null)
                return false;

            // Initialize returns false when no parameter has Id "MolarMass" or that parameter is
            // not a compound-to-double dictionary.
            _compoundMolar = parameters.FirstOrDefault(m => m.Id.Equals("MolarMass")) as PDictionary<Compound, double>;
            if (_compoundMolar == null)
                return false;

            return true;
        }

        protected override bool DerivedProcess(ITDOutputData outputData)
        {
            EquilibriumOutputData eqOutputData = outputData as EquilibriumOutputData;
            // Rejects input that is not equilibrium data, and empty result sets.
            if (eqOutputData == null || eqOutputData.Count == 0)
                return false;

            PDictionary<double, PDictionary<Compound, double>> pDict = new PDictionary<double, PDictionary<Compound, double>>("MolarMass", null);
            Group<Parameter> group = new Group<Parameter>("OutputParameters", "Выходные параметры");
            foreach (OutputParameters outPars in eqOutputData)
            {
                PDictionary<Compound, double> compounds = new PDictionary<Compound, double>(null, null);
                foreach (KeyValuePair<string, double> pair in outPars.QuantitiesMap)
                {
                    string strKey = pair.Key;
                    double qQmol = pair.Value;

                    // A key splits on spaces into a name and a phase id, e.g. "H2O gas" gives
                    // "H2O" and "gas"; a key with fewer than two parts makes strKeys[1] throw.
                    string[] strKeys = strKey.Split(new string[] { " " },
                        StringSplitOptions.RemoveEmptyEntries);
                    string name = strKeys[0];
                    string phaseStr = strKeys[1];

                    // An entry is skipped unless a compound matches both its phase id and its
                    // chemical content.
                    Compound compound = _compoundMolar.Keys.FirstOrDefault(
                        c => c.Phase.Id == phaseStr && c.ChemicalContent == name);
                    if (compound != null)
                    {
                        // After the loop, each compound holds its quantity from the last result
                        // set that contained it.
                        _compoundMolar[compound] = qQmol;

                        compounds.Add(compound, qQmol, null);
                    }
                }
                // Adds one inner dictionary per result set, keyed by that set's temperature.
                pDict.Add(outPars.Temperature, compounds, null);

                PScalar<string> ps = new PScalar<string>("ExitCode", null);
                ps.Value = outPars.ExitCode;

                PScalar<int> pi = new PScalar<int>("IterCount", null);
                pi.Value = outPars.IterCount;
            }

            // A single result set is wrapped in the "OutputParameters" group; several are added as
            // the bare dictionary.
            if (eqOutputData.Count == 1)
            {
                group.Add(pDict);
                OutputParameters.Add(group, null);
            }
            else
            {
                OutputParameters.Add(pDict);
            }

            return true;
        }
    }
}
