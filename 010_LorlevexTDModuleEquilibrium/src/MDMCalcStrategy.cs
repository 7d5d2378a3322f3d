/*
 * Computes equilibrium compositions for a sub-task at every temperature in its range, calling
 * EqUtils.Elements2Composition once per temperature in parallel. It first gathers component names,
 * integer phase ids and Gibbs energies. It takes the reaction matrix from the sub-task, or derives
 * it from the GetMatrixS matrix when none is supplied. Each solver result becomes an
 * OutputParameters entry, and the list keeps the order of the temperature range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.TeDy.Math;
using NLog;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;
using LogLevel = NLog.LogLevel;

namespace Lorlevex.TDModule.Equilibrium
{
    public class MDMCalcStrategy
    {
        public static ICollection<OutputParameters> OptimMDM(EquilibriumSubTaskData subTaskData, double pAtm, double[] matrixSvobod,
            CalcMethodOptions calcOptions)
        {
            var results = new List<OutputParameters>();
            // Passed to the solver, and also used to derive the reaction matrix when the sub-task
            // carries none.
            double[,] matrixS = subTaskData.GetMatrixS();
            string[] nameComp = new string[subTaskData.Count];
            string[] phaseGroups = new string[subTaskData.Count];
            Dictionary<int, List<double>> gibbs = new Dictionary<int, List<double>>();
            
            #region Заполнение начальных матриц параметрами последовательности из БД

            for (int i = 0; i < subTaskData.Count; i++)
            {
                var c = subTaskData[i];
                nameComp[i] = c.GetFullName();
                phaseGroups[i] = c.PhaseGroup;
                // The per-temperature loop indexes these lists by temperature index, so each list
                // needs at least one value per temperature.
                var list = c.GibbsEnergyMap.Select(kvp => kvp.Value).ToList();
                gibbs.Add(i, list);
            }
            int[] phasesInt = EqUtils.GetPhaseIntIds(phaseGroups);
            #endregion

            #region Начало расчетов. Массив температур.
            List<double> temperatures = subTaskData.TemperatureRange.ToList();
            int numTemp = temperatures.Count;

            #endregion

            #region Матрица коэффициентов реакции
            double[,] matrixV;
            if (subTaskData.MatrixV != null)
            {
                // Copies the supplied matrix into a new array element by element.
                matrixV = new double[subTaskData.MatrixV.GetLength(0), subTaskData.MatrixV.GetLength(1)];
                for (int i = 0; i < subTaskData.MatrixV.GetLength(0); i++)
                    for (int j = 0; j < subTaskData.MatrixV.GetLength(1); j++)
                        matrixV[i, j] = subTaskData.MatrixV[i, j];
                
            }
            else
            {
                matrixV = MatrixHelper.GetReactionsMatrix(matrixS);
            }
            #endregion

            #region Расчет для каждой температуры
            double[] gi = new double[nameComp.Count()];
            for (int i = 0; i < gi.Count(); i++)
            {
                // Gas-phase components (id 0) get pAtm as their coefficient and all others get 1.
                // For example, pAtm 2 with phases [0,1] gives [2,1].
                gi[i] = phasesInt[i] == 0 ? pAtm : 1;
            }
            OutputParameters[] resMap = new OutputParameters[numTemp];
            // Each iteration writes only its own resMap slot, so results stay in temperature order
            // whichever thread finishes first.
            Parallel.For(0, numTemp, i =>
            {
                // Бежим по списку газовых компонент, их синглеты
                double[] enGibbs = new double[gibbs.Count];
                for (int j = 0; j < gibbs.Count; j++)
                {
                    // Energies are scaled by 1000 before solving, and funcResult is divided by
                    // 1000 afterwards. For example, -250 becomes -250000 for the solver.
                    enGibbs[j] = gibbs[j][i]*1000;
                }
                int iterCount;
                // Расчет симплекс методом
                double funcResult;
                double[] qi;
                double temperature = temperatures[i];
                // The options are cast with as, so options of any other type arrive as null. Debug
                // messages are prefixed with the temperature, for example "T=298.15 K ".
                var composition = EqUtils.Elements2Composition(matrixS, matrixSvobod, matrixV, phasesInt, gi, enGibbs, temperature, out funcResult, out qi, out iterCount,
                    str => LogManager.Log(LogLevel.Debug, str), $"T={temperatures[i]} K ", calcOptions as Simplex53CalcOptions);

                // The specific energy below divides this total by the sum of all component
                // quantities.
                funcResult = funcResult/1000;
                // Преобразование в datatable выходных данных
                OutputParameters res = new OutputParameters
                {
                    EnergGibbs = funcResult,
                    EnergGibbsSpec = funcResult/composition.Sum(),
                    Pressure = pAtm,
                    Temperature = temperature,
                    IterCount = iterCount
                };
                for (int j = 0; j < nameComp.Length; j++)
                {
                    res.QuantitiesMap.Add(nameComp[j], composition[j]);
                }
                for (int j = 0; j < qi.Length; j++)
                {
                    res.CoordinatesReact.Add(qi[j]);
                }
                resMap[i] = res;
            });
            results.AddRange(resMap);

            return results;
            #endregion
        }
    }
}
