/*
 * Fixed-step drivers for ordinary differential equations that hand each step to a Differential
 * instance. RungeKutt45, Gir and Rosenbrock add a node for the initial values to the caller's
 * list, then one NodePoint per step, and return that same list; Gir takes three Runge-Kutta steps
 * before its own. The ode23tb and ode15s overloads instead build the whole grid of x values first
 * and flatten the initial array Y. They pass both to the solver, and if solving throws they show
 * an error dialog and return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Matrix = Lorlevex.Ixrivo.Framework.Mathematics.Matrix;
using System.Windows.Forms;

namespace TeldaTra.ODE
{
    public static class ODE
    {
        #region RungeKutt45
        /// <summary>
        /// Решение ОДУ методом Рунге-Кутты(4,5)
        /// </summary>
        /// <param name="_F">Переменная функции(список)</param>
        /// <param name="nodep">Список узлов</param>
        /// <param name="xStart">Начало диапазона изменения х</param>
        /// <param name="xEnd">Конец диапазона изменения х</param>
        /// <param name="step">Шаг</param>
        /// <param name="_fDiff">Делегат функции в дифференциальной форме</param>
        /// <returns>Возвращает список просчитанных узлов</returns>
        public static List<NodePoint> RungeKutt45(List<double> _F, ref List<NodePoint> nodep, double xStart, double xEnd, double step, FunctionDelegate _fDiff)
        {
            // Negating the step moves xStart toward xEnd when integrating backwards: xStart 1,
            // xEnd 0 and step 0.25 give step -0.25 and, with exact sums, four steps.
            if (xStart > xEnd) step = -step;
            Differential d = new Differential(step, _F, xStart);
            // The first node records the starting values at xStart before any step is taken; when
            // xStart equals xEnd it is the only node.
            NodePoint n = new NodePoint() { X = xStart, F = _F };
            nodep.Add(n);
            // Each pass adds one node and moves xStart by one step, so the pass count is the range
            // divided by the step, rounded up: 0 to 1 with step 0.3 runs four passes.
            if (xStart < xEnd)
                while (xStart < xEnd)
                {
                    nodep.Add(d.RungeKuttNext(_fDiff));
                    xStart += step;
                }
            else if (xStart > xEnd)
                while (xStart > xEnd)
                {
                    nodep.Add(d.RungeKuttNext(_fDiff));
                    xStart += step;
                }
            return nodep;
        }
        #endregion

        #region Gir

        public static List<NodePoint> Gir(List<double> _F, ref List<NodePoint> nodep, double xStart, double xEnd, double step, FunctionDelegate _fDiff)
        {
            // Starting step of the caller's size whose sign follows the integration direction; it
            // is zero when xStart equals xEnd.
            double dStep = Math.Sign(xEnd - xStart) * Math.Abs(step);
            // Gives step the same direction as dStep for the Gir loops below.
            if (xStart > xEnd) step = -step;
            // Three Runge-Kutta steps seed the equally spaced starting values that the Gir steps
            // use afterwards.
            double xMid = xStart + 3 * dStep;
            Differential d = new Differential(dStep, _F, xStart);
            NodePoint n = new NodePoint() { X = xStart, F = _F };
            nodep.Add(n);
            // With a nonzero dStep and exact sums this runs three passes, leaving four nodes in
            // nodep and xStart at xMid.
            if (xStart < xMid)
                while (xStart < xMid)
                {
                    nodep.Add(d.RungeKuttNext(_fDiff));
                    xStart += dStep;
                }
            else if (xStart > xMid)
                while (xStart > xMid)
                {
                    nodep.Add(d.RungeKuttNext(_fDiff));
                    xStart += dStep;
                }
            // Switch from the seeding step to the caller's step once the starting points exist.
            d.Step = step;
            // The same Differential keeps stepping, so the Gir steps continue from where the
            // seeding stopped.
            if (xStart < xEnd)
                while (xStart < xEnd)
                {
                    nodep.Add(d.Gir(_fDiff));
                    xStart += step;
                }
            else if (xStart > xEnd)
                while (xStart > xEnd)
                {
                    nodep.Add(d.Gir(_fDiff));
                    xStart += step;
                }
            return nodep;
        }
        #endregion

        #region Rosenbrock
        public static List<NodePoint> Rosenbrock(List<double> _F, ref List<NodePoint> nodep, double xStart, double xEnd, double step, FunctionDelegate _fDiff)
        {
            // Same direction handling and node layout as RungeKutt45, with each step taken by
            // Rosenbrock.
            if (xStart > xEnd) step = -step;
            Differential d = new Differential(step, _F, xStart);
            NodePoint n = new NodePoint() { X = xStart, F = _F };
            nodep.Add(n);
            if (xStart < xEnd)
                while (xStart < xEnd)
                {
                    nodep.Add(d.Rosenbrock(_fDiff));
                    xStart += step;
                }
            else if (xStart > xEnd)
                while (xStart > xEnd)
                {
                    nodep.Add(d.Rosenbrock(_fDiff));
                    xStart += step;
                }
            return nodep;
        }
        #endregion

        #region new format Matrix
        #region ode23tb

        public static object ode23tb(double xStart, double xEnd, double step, Array Y, FevalDelegate _feval)
        {
            List<double> x = new List<double>() { xStart };
            // The grid ends at the node within half a step of xEnd, as MATLAB's xStart:step:xEnd,
            // so rounding in the sum adds no node past xEnd; a step of zero or less never ends
            // this loop.
            while (xStart < xEnd - step / 2)
            {
                xStart += step;
                x.Add(xStart);
            }
            // The result of ConvertMass with 1 must be a double[] or the cast throws; this runs
            // outside the try, so failures here reach the caller instead of the error dialog.
            List<double> fy = ((double[])Matrix.Matrix.ConvertMass(Y, 1)).ToList();
            try
            {
                // The x grid goes to ode23tb itself; the start given to the constructor is 0, not
                // xStart.
                Differential d = new Differential(step, fy, 0);
                return d.ode23tb(x.ToArray(), _feval);
            }
            catch (Exception exc)
            {
                // Any solver exception is shown in a modal dialog and turned into null, so callers
                // must check the result for null.
                MessageBox.Show("Ошибка расчета!\n" + exc.Message, "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;

            }
        }
        public static object ode23tb(double xStart, double xEnd, int count, Array Y, FevalDelegate _feval)
        {


            // The step splits the range into count parts: 0 to 1 with count 4 gives 0.25 and a
            // grid of five nodes. The division is done in double, so a count of 0 with xEnd above
            // xStart gives an infinite step and a grid holding only xStart.
            double step = (xEnd - xStart) / count;
            List<double> x = new List<double>() { xStart };
            // As above, rounding in the sum adds no extra node.
            while (xStart < xEnd - step / 2)
            {
                xStart += step;
                x.Add(xStart);
            }
            List<double> fy = ((double[])Matrix.Matrix.ConvertMass(Y, 1)).ToList();

            try
            {
                Differential d = new Differential(step, fy, 0);
                return d.ode23tb(x.ToArray(), _feval);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Ошибка расчета!\n" + exc.Message, "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
        #endregion
        #region ode15
        /// <summary>
        /// Builds the grid as ode23tb does but solves with Differential.ode15s, and handles errors
        /// the same way.
        /// </summary>
        public static object ode15s(double xStart, double xEnd, double step, Array Y, FevalDelegate _feval)
        
        {
           
            List<double> x = new List<double>() { xStart };
            // Same grid construction as in ode23tb.
            while (xStart < xEnd - step / 2)
            {
                xStart += step;
                x.Add(xStart);
            }
            List<double> fy = ((double[])Matrix.Matrix.ConvertMass(Y, 1)).ToList();
            try
            {
                Differential d = new Differential(step, fy, 0);
                return d.ode15s(x.ToArray(), _feval);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Ошибка расчета!\n" + exc.Message, "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;

            }
        }
        public static object ode15s(double xStart, double xEnd, int count, Array Y, FevalDelegate _feval)
        {
            double step = (xEnd - xStart) / count;
            List<double> x = new List<double>() { xStart };
            // Same grid as the count overload of ode23tb.
            while (xStart < xEnd - step / 2)
            {
                xStart += step;
                x.Add(xStart);
            }
            List<double> fy = ((double[])Matrix.Matrix.ConvertMass(Y, 1)).ToList();
            try
            {
                Differential d = new Differential(step, fy, 0);
                return d.ode15s(x.ToArray(), _feval);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Ошибка расчета!\n" + exc.Message, "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
        #endregion
        #endregion
    }


    
}
