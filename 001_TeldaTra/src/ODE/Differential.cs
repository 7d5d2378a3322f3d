/*
 * Integrates a system of ordinary differential equations in one of two ways: fixed-step methods
 * that extend a list of solution nodes, or a single call to the ode23tb or ode15s solver whose T
 * and Y results are copied into an OutcomeODE. Each step method (Runge-Kutta, Gir
 * predictor-corrector, Rosenbrock) stores its right-hand side in fDiff, evaluates it through
 * Function and appends the new node, so every step starts from the node the previous one left. The
 * solver wrappers store their delegate in feval, which FunctionODE forwards to, so FunctionODE
 * works only after one of them has set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Matrix = Lorlevex.Ixrivo.Framework.Mathematics.Matrix;

namespace TeldaTra.ODE
{
    class Differential
    {
        /// <summary>
        /// The step methods add this to X. The constructor taking only F leaves it at zero, so Step
        /// must be set first; otherwise each step appends a node at the same X.
        /// </summary>
        double _step;
        readonly int _size;

        /// <summary>
        /// Solution history in step order. Both constructors seed it with the initial node, so
        /// Last() always has a starting point.
        /// </summary>
        readonly List<NodePoint> _nodepoints;

        public Differential(double step, List<double> F, double X = 0)
        {
            _step = step;
            _size = F.Count;
            _nodepoints = new List<NodePoint> { new NodePoint { F = F, X = X } };
        }

        public Differential(List<double> F)
        {
            _size = F.Count;
            _nodepoints = new List<NodePoint> { new NodePoint { F = F } };
        }

        public double Step
        {
            get { return _step; }
            set { _step = value; }
        }

        public List<NodePoint> NodePoints
        {
            get{ return _nodepoints; }
        }

        public int Size
        {
            get { return _size; }
        }

        protected NodePoint CurrentNodePoint
        {
            get { return _nodepoints.Last(); }
            // The setter replaces the last node rather than appending one.
            set { _nodepoints[_nodepoints.Count - 1] = value; }
        }
        protected double CurrentX
        {
            get { return CurrentNodePoint.X; }
            set { CurrentNodePoint.X = value; }
        }

        FevalDelegate feval;
        FunctionDelegate fDiff;

        /// <summary>
        /// Classical fourth-order Runge-Kutta step from the last node; appends the new node at X +
        /// step and returns it. The right-hand side is evaluated four times per step, each stage
        /// shifting every component by its own slope.
        /// </summary>
        public NodePoint RungeKuttNext(FunctionDelegate _fDiff)
        {
            // Store the right-hand side first, because Function reads fDiff for every stage below.
            fDiff = _fDiff;
           var res = new NodePoint();

            if (CurrentNodePoint != null)
            {
                var k1 = Function(CurrentNodePoint.X, CurrentNodePoint.F);
                var k2 = Function(CurrentNodePoint.X + _step / 2, CurrentNodePoint.F.Select((x, j) => x + _step * k1[j] / 2).ToList());
                var k3 = Function(CurrentNodePoint.X + _step / 2, CurrentNodePoint.F.Select((x, j) => x + _step * k2[j] / 2).ToList());
                var k4 = Function(CurrentNodePoint.X + _step, CurrentNodePoint.F.Select((x, j) => x + _step * k3[j]).ToList());
                // For y' = y, y = 1 and step 0.1, the slopes are 1, 1.05, 1.0525 and 1.10525,
                // giving 1 + 0.1 * 6.31025 / 6 ≈ 1.1051708.
                for (int i = 0; i < _size; i++)
                {
                    res.F.Add(_nodepoints.Last()[i] + _step * (k1[i] + 2 * k2[i] + 2 * k3[i] + k4[i]) / 6);
                }
                res.X = CurrentX + _step;

                _nodepoints.Add(res);
            }
            return res;
        }

        /// <summary>
        /// Three-step predictor-corrector: an Adams-Bashforth predictor from the slopes at the last
        /// three nodes, then a third-order backward-differentiation corrector that uses the slope
        /// at the predicted point. It needs at least three nodes; with fewer, an index falls below
        /// zero and ElementAt throws. Only the corrected node is appended and returned. For y' = 1,
        /// step 0.1 and nodes 0, 0.1, 0.2, the predictor gives 0.2 + 0.1 * 12 / 12 = 0.3 and the
        /// corrector gives (3.6 - 0.9 + 0 + 0.6) / 11 = 0.3.
        /// </summary>
        public NodePoint Gir(FunctionDelegate _fDiff)
        {
            fDiff = _fDiff;
            var nextPredict = new NodePoint();
            var nextCorrect = new NodePoint();

            if (CurrentNodePoint != null)
            {
                var yk = _nodepoints.Last();
                // The earlier nodes are found relative to the first node whose X equals the last
                // node's X.
                var yk1 = _nodepoints.ElementAt(_nodepoints.FindIndex(m => m.X.Equals(yk.X)) - 1);
                var yk2 = _nodepoints.ElementAt(_nodepoints.FindIndex(m => m.X.Equals(yk.X)) - 2);

                // The full right-hand side is evaluated three times for each component, so one
                // predictor pass calls fDiff 3 * Size times.
                for (var i = 0; i < _size; i++)
                {
                    nextPredict.F.Add(yk[i] + _step * (23.0 * Function(yk.X, yk.F)[i] - 16.0 * Function(yk1.X, yk1.F)[i] + 5.0 * Function(yk2.X, yk2.F)[i]) / 12.0);
                }

                nextPredict.X = CurrentX + _step;

                for (var i = 0; i < _size; i++)
                {
                    nextCorrect.F.Add((18 * yk[i] - 9.0 * yk1[i] + 2.0 * yk2[i] + 6.0 * _step * Function(nextPredict.X, nextPredict.F)[i]) / 11.0);
                }
                nextCorrect.X = CurrentX + _step;

                _nodepoints.Add(nextCorrect);
            }

            return nextCorrect;
        }

        /// <summary>
        /// Adapts fDiff to lists. It passes an array copy of Y and a result array sized to Y, which
        /// the delegate fills or replaces through ref, then returns that array as a list.
        /// </summary>
        List<double> Function(double x, List<double> Y)
        {
            var res = new double[Y.Count];
            fDiff(x, Y.ToArray(), ref res);
            return res.ToList();
        }

        public delegate List<double> SampleDelegate(double x, List<double> F);

        /// <summary>
        /// Two-stage Rosenbrock step (third order). The stages solve through the inverses of
        /// (E - p*step*J) and (E - p1*step*J), with the Jacobian taken by finite differences at the
        /// stage point.
        /// </summary>
        public NodePoint Rosenbrock(FunctionDelegate _fDiff)
        {
            fDiff = _fDiff;
            var next = new NodePoint();

            if (CurrentNodePoint != null)
            {
                // p is 1 + sqrt(6)/6, about 1.408, for the first stage; p1 has the opposite sign on
                // the root and serves the second.
                var p = 1.0 + Math.Sqrt(6) / 6.0;
                var p1 = 1.0 - Math.Sqrt(6) / 6.0;
                // q and q1 weight the two stages in the final sum and add up to 1. With a zero
                // Jacobian and a constant slope f, the step reduces to y + step * f.
                var q = -0.41315432;
                var q1 = 1.41315432;

                // a and a1 scale k1 to place the stage points; the formula evaluates to about
                // 0.174.
                var a = (-6.0 - Math.Sqrt(6) + Math.Sqrt(58 + 20 * Math.Sqrt(6))) / (6.0 + 2.0 * Math.Sqrt(6));
                var a1 = (-6.0 - Math.Sqrt(6) + Math.Sqrt(58 + 20 * Math.Sqrt(6))) / (6.0 + 2.0 * Math.Sqrt(6));

                // Jacobian takes a list of delegates; Function is wrapped as its single entry.
                var functions = new List<GirDelegate>();
                functions.Add(Function);

                // Subtract p * step * J from an identity sized to J, then invert the result. lEr
                // turns the slope into the first stage.
                var jacobyanMatrix = Jacobian(functions, CurrentNodePoint.F.ToArray(), 0.00000001);
                var lEr = Matrix.Matrix.inverseA(Matrix.Matrix.ConvertMass(Matrix.Matrix.subtractionAB(new Array[] { Matrix.Matrix.OnesE(new[] { jacobyanMatrix.GetLength(0), jacobyanMatrix.GetLength(0) }), Matrix.Matrix.productAN(jacobyanMatrix, p * _step) }), 2));

                var fx = Function(CurrentNodePoint.X, CurrentNodePoint.F);
                var fxMatrix = new double[fx.Count, 1];
                for (var i = 0; i < fxMatrix.GetLength(0); i++)
                    fxMatrix[i, 0] = fx[i];

                // k1 = step * lEr * f(X, y), a column with one row per component.
                var k1 = Matrix.Matrix.productAN(Matrix.Matrix.productM(lEr, fxMatrix, false), _step);
                var yy1 = new double[_size];
                for (var i = 0; i < _size; i++)
                    yy1[i] = CurrentNodePoint.F[i] + a * (double)Matrix.Matrix.ConvertMass(k1, 2).GetValue(i, 0);

                // The second stage repeats the construction with the Jacobian taken at yy1 and the
                // coefficient p1.
                var jacobyanMatrix1 = Jacobian(functions, yy1, 0.00000001);
                var lEr1 = Matrix.Matrix.inverseA(Matrix.Matrix.ConvertMass(Matrix.Matrix.subtractionAB(new Array[] { Matrix.Matrix.OnesE(new[] { jacobyanMatrix1.GetLength(0), jacobyanMatrix1.GetLength(0) }), Matrix.Matrix.productAN(jacobyanMatrix1, p1 * _step) }), 2));

                var yy2 = new double[_size];
                for (var i = 0; i < _size; i++)
                    yy2[i] = CurrentNodePoint.F[i] + a1 * (double)Matrix.Matrix.ConvertMass(k1, 2).GetValue(i, 0);


                // fx1 is the slope at yy2, taken at the current X. k2 = lEr1 * fx1 is scaled by
                // step only in the final sum.
                var fx1 = Function(CurrentNodePoint.X, yy2.ToList());
                var fx1Matrix = new double[fx1.Count, 1];
                for (var i = 0; i < fx1Matrix.GetLength(0); i++)
                    fx1Matrix[i, 0] = fx1[i];


                var k2 = Matrix.Matrix.productM(lEr1, fx1Matrix, false);

                // Each component of the new node is the last node's value plus q * k1 + q1 * step
                // * k2.
                for (var i = 0; i < _size; i++)
                {
                    var f1 = (double)Matrix.Matrix.ConvertMass(k1, 2).GetValue(i, 0);
                    var f2 = _step * (double)Matrix.Matrix.ConvertMass(k2, 2).GetValue(i, 0);
                    next.F.Add(_nodepoints.Last()[i] + q * f1 + q1 * f2);
                }

                next.X = CurrentX + _step;

                _nodepoints.Add(next);
            }
            return next;
        }

        /// <summary>
        /// Forward-difference Jacobian of the first delegate in f at args, evaluated at the current
        /// node's X. Column i holds (f(shifted) - f(args)) / step, where shifted is args plus the
        /// step-scaled term built for index i. Entry [j, i] is thus the difference quotient of
        /// component j for that shift. The unshifted value is recomputed for each column, so f is
        /// called 2n times for n components.
        /// </summary>
        double[,] Jacobian(List<GirDelegate> f, double[] args, double step)
        {
            var m = f.Count;
            var n = args.Length;
            var res = new double[n, n];
            var func = f.ElementAt(0);

            for (var i = 0; i < n; i++)
            {
                var yk = func.Invoke(CurrentNodePoint.X, args.ToList()).ToArray();
                var shifted = Matrix.Matrix.sumAB(new Array[] { args, Matrix.Matrix.productAN(Matrix.Matrix.OneE(new[] { n, i }), step, new[] { i }) });
                var diff = Matrix.Matrix.subtractionAB(new Array[] { func(CurrentNodePoint.X, shifted.OfType<double>().ToList()).ToArray(), yk });

                for (var j = 0; j < n; j++)
                    res[j, i] = (double)Matrix.Matrix.ConvertMass(diff, 1).GetValue(j) / step;
            }
            return res;
        }

        /// <summary>
        /// Sets feval, then runs the solver from the last node's F with FunctionODE as the
        /// right-hand side and converts the result with ResultODE. Returns null only when the last
        /// node is null.
        /// </summary>
        public object ode23tb(Array tspan, FevalDelegate _feval)
        {
            feval = _feval;
            var opts = Matrix.Matrix.mtrxNum(1, _size, true, typeof(int));
            var ins = Matrix.Matrix.mtrxNum(0, _size - 1, true, typeof(int));
            if (CurrentNodePoint != null)
            {
                var result = new ode23tb(FunctionODE, tspan, CurrentNodePoint.F.ToArray(), opts, ins);

                return ResultODE(result);
            }
            return null;
        }


        /// <summary>
        /// Same pattern as ode23tb, but passes null as the last solver argument.
        /// </summary>
        public object ode15s(Array tspan, FevalDelegate _feval)
        {
            feval = _feval;
            var opts = Matrix.Matrix.mtrxNum(1, _size, true, typeof(int));
            var ins = Matrix.Matrix.mtrxNum(0, 0, true, typeof(int));
            if (CurrentNodePoint != null)
            {
                var result = new ode15s(FunctionODE, tspan, CurrentNodePoint.F.ToArray(), opts, null);

                return ResultODE(result);
            }
            return null;
        }

        /// <summary>
        /// Solver callback. It takes the time from x[1] and the state from x[2], ignores x[0], and
        /// returns what feval writes into, or puts in place of, a result array of the state's
        /// length.
        /// </summary>
        public object FunctionODE (params Object[] x)
        {
            var t = (double)x[1];
            var y = (double[])x[2];
            Array res = new double[y.GetLength(0)];

            feval(t, y, ref res);

            return res;
        }

        /// <summary>
        /// Builds new arrays with the element type and shape of the solver's T and Y. It then
        /// copies every position yielded by createListIndexes, so the OutcomeODE holds its own
        /// arrays rather than the solver's.
        /// </summary>
        public OutcomeODE ResultODE(ode23tb result)
        {
            var output = new OutcomeODE();

            output.T = Array.CreateInstance(Matrix.Matrix.getType(result.T), Matrix.Matrix.getSize(result.T));
            output.Y = Array.CreateInstance(Matrix.Matrix.getType(result.Y), Matrix.Matrix.getSize(result.Y));

            int[] position;
            var indexes1 = Matrix.Matrix.createListIndexes(output.T, null);
            foreach (var index in indexes1)
            {
                position = index;
                output.T.SetValue(result.T.GetValue(position), position);
            }

            var indexes2 = Matrix.Matrix.createListIndexes(output.Y, null);
            foreach (var index in indexes2)
            {
                position = index;
                output.Y.SetValue(result.Y.GetValue(position), position);
            }

            return output;
        }

        /// <summary>
        /// Same copy as the ode23tb overload, for an ode15s result.
        /// </summary>
        public OutcomeODE ResultODE(ode15s result)
        {
            var output = new OutcomeODE();

            output.T = Array.CreateInstance(Matrix.Matrix.getType(result.T), Matrix.Matrix.getSize(result.T));
            output.Y = Array.CreateInstance(Matrix.Matrix.getType(result.Y), Matrix.Matrix.getSize(result.Y));

            int[] position;
            var indexes1 = Matrix.Matrix.createListIndexes(output.T, null);
            foreach (var index in indexes1)
            {
                position = index;
                output.T.SetValue(result.T.GetValue(position), position);
            }

            var indexes2 = Matrix.Matrix.createListIndexes(output.Y, null);
            foreach (var index in indexes2)
            {
                position = index;
                output.Y.SetValue(result.Y.GetValue(position), position);
            }

            return output;
        }

    }

    /// <summary>
    /// Holds the T and Y arrays that ResultODE copies from a solver result.
    /// </summary>
    public class OutcomeODE
    {
        System.Array _y;
        System.Array _t;

        public System.Array Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public System.Array T
        {
            get { return _t; }
            set { _t = value; }
        }
    }
}
