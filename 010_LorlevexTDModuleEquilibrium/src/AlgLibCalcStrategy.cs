/*
 * Runs the AlgLib optimizer for one sub-task: it casts the options, sets the pressure and
 * free-component vector through Init, then returns per-temperature results.
 */
using System.Collections.Generic;
using Lorlevex.TeDy.Math;

namespace Lorlevex.TDModule.Equilibrium
{
    public class AlgLibCalcStrategy
    {
        public static ICollection<OutputParameters> OptimAlgLibFunction(EquilibriumSubTaskData subTaskData, double pAtm, double[] matrixSvobod, CalcMethodOptions calcOptions)
        {
            AlgLibOptim optimizer = new AlgLibOptim(subTaskData, (AlgLibCalcOptions)calcOptions);
            optimizer.Init(pAtm, matrixSvobod);
            return optimizer.Process();
        }
    }
}
