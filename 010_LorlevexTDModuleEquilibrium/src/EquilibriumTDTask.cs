/*
 * Runs the equilibrium calculation over every subtask of the input, using a calculation function
 * chosen at run time. DerivedCalculate creates fresh output, picks the strategy from
 * InputData.CalcStrategyName, then calculates the subtasks in order. For each elemental
 * composition and each pressure, the strategy delegate returns a collection of output parameters,
 * and these are appended to OutputData. The first failure stops the run with false, and results
 * already added stay in OutputData.
 */
using System;
using System.Collections.Generic;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Math;


namespace Lorlevex.TDModule.Equilibrium
{
    /// <summary>
    /// Задача по термодинамике
    /// </summary>
    public class EquilibriumTDTask : TDModuleTask<EquilibriumInputData, EquilibriumOutputData>
    {
        #region Расчетные задачи присоединяемые к объекту
        /// <summary>
        /// Делегат, с его помощью выбираем стратегию расчета (например, расчет на АлгЛиб или расчет в логарифмических координатах)
        /// </summary>
        protected Func<EquilibriumSubTaskData
            , double, double[], CalcMethodOptions, ICollection<OutputParameters>> CalcStategy;
        #endregion // Расчетные задачи присоединяемые к объекту

        #region Конструкторы
        public EquilibriumTDTask(string id, string label = null) : base(id, Properties.Resources.EquilibriumToolTip)
        {
            if (!string.IsNullOrEmpty(label))
            {
                Label = label;
            }
            // Sets a non-null default strategy at construction. DerivedCalculate reassigns it from
            // the input before use.
            CalcStategy = AlgLibCalcStrategy.OptimAlgLibFunction;
        }
        #endregion // Конструкторы

        #region Реализация абстрактных методов базового класса
        /// <summary>
        /// Выполняется расчет всех подзаданий выбранной стратегией
        /// </summary>
        /// <returns></returns>
        protected override bool DerivedCalculate()
        {
            // A new output object per run, so repeated calculations do not add to earlier results.
            OutputData = new EquilibriumOutputData();
            if (!SetCalcStrategy(InputData.CalcStrategyName)) return false;

            foreach (var subTask in InputData.SubTaskData)
                if (!SubTaskCalculate(subTask, InputData.ElementalCompositions)) return false;

            return true;
        }

        private bool SubTaskCalculate(EquilibriumSubTaskData subTask, List<double[]> elementalCompositions)
        {
            // Two compositions and three pressures give six delegate calls, in composition-major
            // order. With no compositions or no pressures the list stays empty and the subtask
            // fails.
            var lstOutM = new List<ICollection<OutputParameters>>();
            foreach (var compArray in elementalCompositions)
            {
                foreach (double pressure in subTask.PressureRange)
                {
                    lstOutM.Add(CalcStategy(subTask, pressure, compArray, InputData.CalcMethodOptions));
                }
            }
            if (lstOutM.Count == 0) return false;
            foreach (var xOut in lstOutM)
            {
                foreach (var outP in xOut)
                {
                    OutputData.Add(outP);
                }
            }
            return true;
        }

        private bool SetCalcStrategy(CalcStrategyName strategyName)
        {
            switch (strategyName)
            {
                case CalcStrategyName.AlgLib:
                    CalcStategy = AlgLibCalcStrategy.OptimAlgLibFunction;
                    break;
                case CalcStrategyName.LogMDM:
                    CalcStategy = Source.CalcStrategy.LogCoordinatesCalcStrategy.OptimLogCoord;
                    break;
                default:
                    // An unrecognised strategy is logged as an error, and the calculation stops
                    // before any subtask runs.
                    LogManager.Log(NLog.LogLevel.Error
                        , string.Format(Properties.Resources.ErrorMessage3, InputData.CalcStrategyName)
                        , LogDomain.System);
                    return false;
            }

            return true;
        }
        #endregion // Реализация абстрактных методов базового класса
    }
}
