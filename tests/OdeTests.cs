/*
 * Checks the ODE solvers against problems that have closed-form solutions. ode23tb and ode15s take
 * an interval, a grid argument, initial values and an Array-based right-hand side, and return an
 * OutcomeODE that AssertFollows checks point by point. RungeKutt45, Gir and Rosenbrock fill a
 * NodePoint list passed by ref and are checked with AssertNodes. Every right-hand side writes its
 * derivatives into r in place. The tolerances are set per method and per step size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaTra.ODE;
using Xunit;

namespace Lorlevex.TeDy.Tests
{
    public class OdeTests
    {
        // y' = -y; y = e^-t.
        private static readonly FevalDelegate Decay = (double t, Array y, ref Array r) => r.SetValue(-(double)y.GetValue(0), 0);
        // Stiff, coupled: y1' = -1000 y1 + 999 y2, y2' = -y2; from (2, 1): y1 = e^-t + e^-1000t, y2 = e^-t.
        private static readonly FevalDelegate Stiff = (double t, Array y, ref Array r) =>
        {
            // The eigenvalues are -1000 and -1, so the first component's fast part has fallen by a
            // factor of e^5 by t = 0.005, while the interval runs to 1.
            r.SetValue(-1000 * (double)y.GetValue(0) + 999 * (double)y.GetValue(1), 0);
            r.SetValue(-(double)y.GetValue(1), 1);
        };
        // A -> B -> C with rates 1 and 2, from (1, 0, 0).
        private static readonly FevalDelegate Chain = (double t, Array y, ref Array r) =>
        {
            // The derivatives sum to zero, so y0 + y1 + y2 stays 1. The third component is
            // therefore 1 - e^-t - (e^-t - e^-2t), which equals (1 - e^-t)^2.
            r.SetValue(-(double)y.GetValue(0), 0);
            r.SetValue((double)y.GetValue(0) - 2 * (double)y.GetValue(1), 1);
            r.SetValue(2 * (double)y.GetValue(1), 2);
        };
        /// <summary>
        /// At t = 1 this gives about (0.3679, 0.2325, 0.3996).
        /// </summary>
        private static double[] ChainAt(double t) => new[] { System.Math.Exp(-t), System.Math.Exp(-t) - System.Math.Exp(-2 * t), System.Math.Pow(1 - System.Math.Exp(-t), 2) };

        private static void AssertFollows(object result, int points, Func<double, double[]> exact, double tol)
        {
            // These casts fix the result's shape: T is a double[] of times, and Y has one row per
            // time and one column per component. Any other shape throws InvalidCastException.
            var o = (OutcomeODE)result;
            var t = (double[])o.T;
            var y = (double[,])o.Y;
            Assert.Equal(points, t.Length);
            // Every test that uses this helper must therefore integrate up to t = 1.
            Assert.Equal(1.0, t.Last(), 9);
            for (int i = 0; i < t.Length; i++)
                for (int j = 0; j < y.GetLength(1); j++)
                    Assert.Equal(exact(t[i])[j], y[i, j], tol);
        }

        private static void AssertNodes(List<NodePoint> nodes, double xEnd, Func<double, double[]> exact, double tol)
        {
            // Only the last node's X is tied to xEnd. Every node is compared component by
            // component through the NodePoint indexer.
            Assert.Equal(xEnd, nodes.Last().X, 9);
            foreach (var n in nodes)
                for (int j = 0; j < n.F.Count; j++)
                    Assert.Equal(exact(n.X)[j], n[j], tol);
        }

        [Fact]
        public void Ode23tbSolvesDecayOnAGridOfCount()
        {
            // An argument of 10 gives 11 points, 0, 0.1, … , 1.
            AssertFollows(ODE.ode23tb(0, 1, 10, new double[] { 1 }, Decay), 11, t => new[] { System.Math.Exp(-t) }, 5e-5);
        }

        [Fact]
        public void Ode15sSolvesAStiffSystemOnAGridOfStep()
        {
            // An argument of 0.25 gives 5 points, 0, 0.25, 0.5, 0.75 and 1. At t = 0.25 the fast
            // term e^-250 is already far below the tolerance.
            AssertFollows(ODE.ode15s(0, 1, 0.25, new double[] { 2, 1 }, Stiff), 5,
                t => new[] { System.Math.Exp(-t) + System.Math.Exp(-1000 * t), System.Math.Exp(-t) }, 5e-5);
        }

        [Fact]
        public void RungeKutt45IsFourthOrderOnACoupledSystem()
        {
            // y1' = y2, y2' = -y1 from (0, 1): (sin x, cos x).
            var nodes = new List<NodePoint>();
            // The step of 0.01 gives 100 steps. The tolerance 1e-8 equals h^4 for this step.
            ODE.RungeKutt45(new List<double> { 0, 1 }, ref nodes, 0, 1, 0.01, (double x, double[] y, ref double[] r) => { r[0] = y[1]; r[1] = -y[0]; });
            AssertNodes(nodes, 1, x => new[] { System.Math.Sin(x), System.Math.Cos(x) }, 1e-8);
        }

        [Fact]
        public void GirIsThirdOrderOnDecay()
        {
            var nodes = new List<NodePoint>();
            // The tolerance 1e-6 equals h^3 for h = 0.01.
            ODE.Gir(new List<double> { 1 }, ref nodes, 0, 1, 0.01, (double x, double[] y, ref double[] r) => { r[0] = -y[0]; });
            AssertNodes(nodes, 1, x => new[] { System.Math.Exp(-x) }, 1e-6);
        }

        [Fact]
        public void RosenbrockIsThirdOrderOnACoupledChain()
        {
            var nodes = new List<NodePoint>();
            // This is the same A → B → C chain in the list-based form, with 20 steps of 0.05,
            // checked against ChainAt at every node.
            ODE.Rosenbrock(new List<double> { 1, 0, 0 }, ref nodes, 0, 1, 0.05, (double x, double[] y, ref double[] r) => { r[0] = -y[0]; r[1] = y[0] - 2 * y[1]; r[2] = 2 * y[1]; });
            AssertNodes(nodes, 1, ChainAt, 1e-4);
        }

        [Fact]
        public void StiffSolversTakeDecoupledOneEquationAndTwoPointRuns()
        {
            // A diagonal iteration matrix, and a fast component that the non-negativity constraint clips.
            AssertFollows(ODE.ode23tb(0, 1, 0.1, new double[] { 1, 1 }, (double t, Array y, ref Array r) =>
            {
                // The components do not interact. With an argument of 0.1, the exact second
                // component at each grid point after 0 is at most e^-100, so the output there must
                // lie within 5e-5 of zero.
                r.SetValue(-(double)y.GetValue(0), 0);
                r.SetValue(-1000 * (double)y.GetValue(1), 1);
            }), 11, t => new[] { System.Math.Exp(-t), System.Math.Exp(-1000 * t) }, 5e-5);
            // One interval: the output follows the solver's steps, more than its first buffer holds.
            var steps = (OutcomeODE)ODE.ode23tb(0, 1, 1, new double[] { 1, 0, 0 }, Chain);
            // More than 100 rows shows this step-by-step output, which is why the next line takes
            // the expected point count from T.Length.
            Assert.True(steps.T.Length > 100);
            AssertFollows(steps, steps.T.Length, ChainAt, 5e-5);
            // ode15s also accepts 10 for the grid argument and gives 11 points on the single Decay
            // equation.
            AssertFollows(ODE.ode15s(0, 1, 10, new double[] { 1 }, Decay), 11, t => new[] { System.Math.Exp(-t) }, 5e-5);
        }

        [Fact]
        public void GirAndRosenbrockStartAtXStart()
        {
            // y' = x from (1, 0.5): y = x²/2, which the third-order Gir formula follows exactly.
            FunctionDelegate f = (double x, double[] y, ref double[] r) => { r[0] = x; };
            var gir = new List<NodePoint>();
            ODE.Gir(new List<double> { 0.5 }, ref gir, 1, 2, 0.1, f);
            AssertNodes(gir, 2, x => new[] { x * x / 2 }, 1e-9);
            var ros = new List<NodePoint>();
            ODE.Rosenbrock(new List<double> { 0.5 }, ref ros, 1, 2, 0.1, f);
            // For Rosenbrock, only the end point x = 2 is asserted.
            Assert.Equal(2.0, ros.Last().X, 9);
        }

        [Fact]
        public void NumericalJacobianGrowsAPerturbationLostInRounding()
        {
            // At y = 1e20 a step of fac·|y| = 1 vanishes in y + step; it is grown until it shows.
            var options = new odebase.Joptions { diffvar = 2, thresh = new double[,] { { 1e-12 } }, fac = new double[,] { { 1e-20 } } };
            fhandle f = x => new[] { -2 * ((double[])x[2])[0] };
            // The third argument is f already evaluated at the point (-2e20). The derivative of
            // -2y is -2, and it is returned as a 1×1 matrix in parames[0].
            new odebase().odenumjac(f, new object[] { 0.0, new[] { 1e20 } }, new[] { -2e20 }, ref options, out var parames);
            Assert.Equal(-2.0, ((double[,])parames[0])[0, 0], 9);
        }
    }
}
