/*
 * Integrates a system of ordinary differential equations from the start of tspan to its end with a
 * one-step implicit scheme. Each step takes a trapezoidal-rule stage to t + a*h and a BDF2 stage
 * to t + h, and solves both by a simplified Newton iteration on LU factors of Mt - gamma*h*J. The
 * constructor builds default options and runs _ode23tb, which keeps the step size, the scaled
 * slope z, the Jacobian and the LU factors in locals. _ode23tb calls itsolve for each stage and
 * ntrp23tb to interpolate at requested times. A step is accepted when a weighted error estimate is
 * within rtol, the step size is then adapted, accepted points go into growing buffers, and the
 * buffers are finally copied into T and Y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaTra;
using Lorlevex.Ixrivo.Framework.Mathematics.Matrix;
using Matrix = Lorlevex.Ixrivo.Framework.Mathematics.Matrix;
using System.Windows.Forms;
using System.Diagnostics;

namespace TeldaTra.ODE
{
    /// <summary>
    /// Solver object whose work is all done during construction; callers read the results from T
    /// and Y afterwards.
    /// </summary>
    class ode23tb : odebase
    {
        #region конструкторы
        /// <summary>
        /// Construction runs the whole integration, so it returns only after the run reaches tfinal
        /// or stops on a failure message.
        /// </summary>
        public ode23tb(fhandle dxfun, Array tspan, Array y0, Array OutSel, Array NoNeg)
        {
            Odeset options = DefaultOptions(OutSel, NoNeg);

            _ode23tb(dxfun, tspan, y0, options);
        }
        #endregion
        #region props
        /// <summary>
        /// Solution values at the output times, built at the end of _ode23tb from the
        /// nt-by-(nout+1) buffer through Matrix.Converter; it stays unset when the run stops early.
        /// </summary>
        public Array Y { get; set; }
        /// <summary>
        /// Output times, the first being t0, with one entry per column of the solution buffer.
        /// </summary>
        public Array T { get; set; }
        #endregion
        #region методы
        /// <summary>
        /// Runs the integration loop. odearguments must fill parames first, in the fixed slot order
        /// read below. The same variable is later reused for Jacobian and LU results, so each read
        /// has to follow the call that filled it.
        /// </summary>
        void _ode23tb(fhandle dxfun, Array tspan, Array y0, Odeset options)
        {
            Trace.WriteLine("Начало _ode23tb: " + DateTime.Now);

            #region Инициализация переменных
            // Statistics counters: accepted steps, failed attempts, function evaluations, Jacobian
            // evaluations, LU decompositions and linear solves.
            double nsteps = 0, nfailed = 0, neval = 0, npds = 0, ndecomps = 0, nsolves = 0;
            bool haveOutput = true;
            object[] parames = new object[15];

            // Fills parames from the arguments; slot 6 (fzero) serves as the slope at t0, and the
            // increment of neval that follows counts that evaluation.
            odearguments(dxfun, ref tspan, ref y0, ref options, out parames);

            int nt = (int)parames[0];
            int nout1 = (int)parames[1];
            int next = (int)parames[2];
            double t0 = (double)parames[3];
            double tfinal = (double)parames[4];
            int tdir = (int)parames[5];
            object fzero = parames[6];
            fhandle ode = (fhandle)parames[7];
            // The threshold may come back as a scalar or as an array; a scalar is wrapped in a
            // one-element array so later code can always index it.
            Array threshold = parames[8] is double ? new double[] { (double)parames[8] } : (Array)parames[8];
            double rtol = (double)parames[9];
            bool normcontrol = (bool)parames[10];
            double hmax = (double)parames[11];
            double htry = (double)parames[12];
            Array normy = (Array)parames[14];

            neval=neval+1;
            // Only whether this value is empty matters below: a non-empty name switches
            // haveOutputFcn on.
            string OutFcn = (string)odeget(options, "OutputFcn", "odeplot2");
            bool haveOutputFcn = false;

            //определение обработчика событий
            haveOutputFcn = !string.IsNullOrEmpty(OutFcn);
            object outputSel = null;
            if (haveOutputFcn)
            {
                outputSel = odeget(options, "OutputSel", Matrix.Matrix.mtrxNum(1, 31, false, null));
            }

            //параметры обработчика событий
            double dosteps = Math.Max(1, (double)odeget(options, "Refine", 1.0));
            string printType = "";

            //как выводятся результаты
            if (nout1 > 2) printType = "RequestedPoints"; //по requested points
            else if (dosteps <= 1) printType = "SolverSteps"; //по solver steps
            else printType = "RefinedSteps"; //по refined solver steps

            // Statistics are on only when the Stats option's text matches "on" exactly, since the
            // compare is case-sensitive.
            bool statOn = string.Compare(odeget(options, "Stats", "off").ToString(), "on") == 0;

            //для линнейно-неявных систем
            int massType = 0;
            // Mt, an n-by-n matrix from OnesE, is the mass matrix used in Miter = Mt -
            // gamma*h*dfdx and in the Newton residual.
            Array Mt = Matrix.Matrix.OnesE(new int[] { y0.Length, y0.Length });

            Array Mfun = null;

            Array idxNonNegative = (Array)odeget(options, "NonNegative", null);
            #endregion

            //non negative
            bool issNonNeg = (idxNonNegative != null);
            // Sized to the constrained components; odenonnegative fills it when the option is
            // present.
            Array thresholdNonNeg = new double[issNonNeg ? idxNonNegative.Length : 0];

            if(issNonNeg)
            {
                // The constraint is applied only with massType 0: odenonnegative wraps ode, and
                // the initial slope is then recomputed through the wrapped function at the cost of
                // one more evaluation.
                if (massType == 0)
                {                   
                    odenonnegative(ref ode, out thresholdNonNeg, y0, threshold, idxNonNegative);

                    fzero = feval(new object[] { ode, t0, y0 });
                    neval += 1;               
                }
                else
                {
                    // For any other mass type the NonNegative request is dropped after the
                    // message, and the integration continues unconstrained.
                    MessageBox.Show("For linearly implicit systems, ODE23TB does not constrain the solution.", "NonNegativeIgnoredForLinearlyImplicitSystems", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    issNonNeg = false;
                    idxNonNegative = null;
                }
            }

            //getting jacobian
            parames = new object[2];
            // Reports whether an analytic Jacobian is available and returns the options for
            // forming a numerical one; null options are marked by IsDefOpt.
            odejacobian(ode, ref t0, ref y0, ref options, out parames);
            bool isJacobian = (bool)parames[0];
            Joptions n_odeopt = (Joptions)parames[1];
            bool IsDefOpt = n_odeopt == null;

            double t = t0;
            Array y = y0;
            bool Mcurrent = true;

            Array Mt2 = Mt.Clone() as Array, Mtnew = Mt.Clone() as Array;
            // pow = 1/3 is the exponent applied to err/rtol whenever the step size is rescaled.
            double pow = 1.0 / 3;
            // a = 2 - sqrt(2) ≈ 0.5858 places the intermediate stage at t + a*h. gamma = a/2 ≈
            // 0.2929 is the coefficient shared by both implicit stages, so one LU factorization of
            // Mt - gamma*h*J serves both.
            double a = 2 - Math.Sqrt(2);
            double gamma = a / 2;
            // dd = sqrt(2)/4 ≈ 0.3536 weights z + z2 in the prediction of ynew. b1, b2 and b3 form
            // the predicted znew, and e32, c31 and c32 combine z, z2 and znew into the local error
            // estimate.
            double dd = Math.Sqrt(2) / 4;
            double e32 = (a - 1) / 3;
            double c31 = 1.0 / 3;
            double c32 = -a / 3;
            double b1 = (3.0 / 2) + Math.Sqrt(2);
            double b2 = (5.0 / 2) + 2 * Math.Sqrt(2);
            double b3 = -(6 + (9.0 / 2) * Math.Sqrt(2));

            // f0 starts as zeros of the same length; with massType 0, as set above, it becomes a
            // copy of fzero, the slope at t0.
            Array f0 = new double[((Array)fzero).Length];

            if (massType <= 0)
                f0 = (double[])((Array)fzero).Clone();

            //проверяем нужно ли выполнять оценку Якобиана
            if (!isJacobian && !IsDefOpt)
            {
                parames = new object[4];
                odenumjac(ode, new object[] { t, y }, (Array)fzero, ref n_odeopt, out parames);
            }

            //считываем переменные
            object dfdx = parames[0];
            n_odeopt.fac = (Array)parames[1];
            int nfevalJ = (int)parames[2];

            neval += nfevalJ;
            npds += 1;

            //инициализируем переменные
            bool Jcurrent = true;
            bool needNewJ = false;
            // hmin = 16*eps*|t| keeps h resolvable against t; at t = 0 it is 0, so only hmax and
            // htry bound the first step.
            double hmin = 16 * eps * Math.Abs(t);
            // The first step is htry (InitialStep), kept between hmin and hmax.
            double absh = Math.Min(hmax, Math.Max(hmin, htry));
            double h = tdir * absh;

            Array torigout;
            Array youtorig;

            // With requested output times the buffers hold exactly nout1 columns.
            if (nout1 > 2)
            {
                torigout = Matrix.Matrix.Zeros(new int[] { 1, nout1 });
                youtorig = Matrix.Matrix.Zeros(new int[] { nt, nout1 });
            }
            else
            {
                // Otherwise the column count is a guess of min(max(100, 50*Refine), Refine +
                // ceil(8192/nt)). For Refine = 1 and nt = 10 that is min(100, 821) = 100; for nt =
                // 100 it is min(100, 83) = 83. The buffers double later when full.
                int guessout = (int)Math.Min(Math.Max(100, 50 * dosteps), dosteps + Math.Ceiling(Math.Pow(2, 13) / nt));

                torigout = Matrix.Matrix.Zeros(new int[] { 1, guessout });
                youtorig = Matrix.Matrix.Zeros(new int[] { nt, guessout });
            }

            int nout = 0;
            // Column 0 holds the initial point t0, y0, and nout counts the columns filled after
            // it.
            torigout = ConvertMass(torigout, 1);
            torigout.SetValue(t, nout);
            for (int iy = 0; iy < y.Length; iy++)
            {
                youtorig.SetValue((double)y.GetValue(iy), iy, nout);
            }

            // z carries h times the slope, so it must be rescaled whenever h changes: a z built
            // for h = 0.1 is halved when h drops to 0.05.
            Array z = Matrix.Matrix.productAN(ConvertMass(f0, 2), h);

            double err = double.NaN;
            double rate = double.NaN;
            bool needNewLU = true;
            bool done = false;
            double tnew = 0;
            Array znew = new double[1], ynew = new double[1];
            Array Q = new double[1], R = new double[1];
            Array L = new double[1], U = new double[1], P = new double[1];
            Array Miter = (Array)Mt.Clone();
            double nout_new = double.NaN;
            Array tout_new = null, yout_new = null;
            double t2 = double.NaN;
            double[,] y2 = null;

            Trace.WriteLine("шаг - " + next + ": " + DateTime.Now);
            // Each pass yields one accepted step. The inner loop retries the same step, with a
            // smaller h or a fresh Jacobian, until the step is accepted or a failure ends the run.
            while (!done)
            {
                // hmin is refreshed on every step because it grows with |t|.
                hmin = 16 * eps * Math.Abs(t);
                double abshlast = absh;
                absh = Math.Min(hmax, Math.Max(hmin, absh));
                h = tdir * absh;

                // The step is stretched or shortened to land exactly on tfinal when tfinal lies
                // within 10% more than one step. With t = 0.95, tfinal = 1 and absh = 0.05, the
                // test 0.055 ≥ 0.05 holds, so h = 0.05 and this is the last step.
                if (1.1 * absh >= Math.Abs(tfinal - t))
                {
                    h = tfinal - t;
                    absh = Math.Abs(h);
                    done = true;
                }

                // Any change of absh rescales z and invalidates the LU factors, which were built
                // with the old h.
                if (absh != abshlast)
                {
                    z = Matrix.Matrix.productAN(z, absh / abshlast);
                    needNewLU = true;
                }

                // nofailed stays true only if this step is accepted on the first attempt, and only
                // then may the step size grow afterwards.
                bool nofailed = true;
                while (true)
                {
                    Trace.WriteLineIf(next == 1, "шаг - " + next + ": " + DateTime.Now);

                    Array wt;
                    // Under NormControl the weight is one scalar, the larger of normy and the
                    // threshold; otherwise it is max of y against the threshold, and a one-element
                    // threshold is passed as a scalar for every component.
                    if (normcontrol)
                    {
                        wt = new double[1];
                        wt.SetValue(Math.Max((double)normy.GetValue(0), (double)threshold.GetValue(0)), 0);
                    }
                    else
                    {
                        object thr = threshold.Length == 1 ? threshold.GetValue(0) : threshold;
                        wt = (Array)max(ConvertMass(y, 1), thr);
                    }

                    // After a Newton failure with a stale Jacobian, a fresh one is taken at the
                    // current (t, y). This costs one new f evaluation plus the evaluations
                    // odenumjac reports, and it forces a new LU.
                    if (needNewJ)
                    {
                        if (!IsDefOpt)
                        {
                            fzero = feval(new object[] { ode, t, ConvertMass(y, 1) });
                            parames = new object[4];
                            odenumjac(ode, new object[] { t, y }, (Array)fzero, ref n_odeopt, out parames);
                            dfdx = parames[0];
                            n_odeopt.fac = (Array)parames[1];
                            nfevalJ = (int)parames[2];
                            neval = neval + nfevalJ + 1;
                        }
                        npds += 1;
                        Jcurrent = true;
                        needNewJ = false;
                        needNewLU = true;
                    }

                    if (needNewLU)
                    {
                        // Miter = Mt - gamma*h*dfdx is the Newton matrix for both stages. It
                        // depends on h, so every change of step size has to come back here through
                        // needNewLU.
                        Miter = Matrix.Matrix.subtractionAB(new Array[] { Mt, Matrix.Matrix.productAN((double[,])dfdx, gamma * h) });

                        // No matrix here is held in sparse storage (see issparse), so the dense LU
                        // path below is taken.
                        if (issparse(Miter))
                        {
                            // The five-output form yields L, U and P plus the Q and R factors used
                            // on the sparse path.
                            Matrix.Matrix.LU(Miter, out parames, 5);
                            L = (Array)parames[0];
                            U = (Array)parames[1];
                            P = (Array)parames[2];
                            Q = (Array)parames[3];
                            R = (Array)parames[4];
                        }
                        else
                        {
                            Trace.WriteLineIf(next == 1, " LU start: " + DateTime.Now);
                            // Three outputs L, U and P. Both stage calls to itsolve pass R as
                            // null, so itsolve solves with P, L and U alone.
                            Matrix.Matrix.LU(Miter, out parames, 3);
                            Trace.WriteLineIf(next == 1, " LU end: " + DateTime.Now);
                            L = (Array)parames[0];
                            U = (Array)parames[1];
                            P = (Array)parames[2];
                            Q = null;
                            R = null;
                        }
                        ndecomps += 1;
                        // A new factorization makes the old convergence rate meaningless, so rate
                        // is reset to NaN and itsolve estimates it afresh.
                        rate = double.NaN;
                        needNewLU = false;
                    }

                    //первая стадия
                    t2 = t + a * h;
                    y2 = (double[,])Matrix.Matrix.sumAB(new Array[] { ConvertMass(y, 2), Matrix.Matrix.productAN(z, a) });
                    double[,] z2 = (double[,])z.Clone();
                    if (massType == 2)
                    {
                        Mt2 = (double[,])feval(new object[] { Mfun, t2 });
                    }
                    Array result = itsolve((double[,])Mt2, t2, ref y2, ref z2, gamma, h, (double[,])L, (double[,])U, (double[,])P, Q, ode, rtol, (double[,])ConvertMass(wt, 2), massType, Mfun, rate, null);
                    // result holds [iterations, failure flag, convergence rate]. The rate is
                    // carried into the next itsolve call, which lets that call stop after one
                    // iteration when convergence is already fast.
                    int iter = Convert.ToInt16(result.GetValue(0));
                    bool itfail = Convert.ToInt16(result.GetValue(1)) == 1;
                    rate = (double)result.GetValue(2);
                    neval += iter;
                    nsolves += iter;

                    //вторая стадия
                    if (!itfail)
                    {
                        // Weights are raised to at least the size of the stage value, so a growing
                        // solution is measured relatively.
                        wt = normcontrol ? (Array)max(wt, Matrix.Matrix.norm(y2, 2)) : (Array)max(wt, Matrix.Matrix.Abs(y2));
                        tnew = t + h;
                        // On the last step tnew is set to tfinal exactly, avoiding the rounding in
                        // t + h.
                        if (done)
                            tnew = tfinal;

                        // Second stage: znew = b1*z + b2*z2 + b3*(y2 - y) and ynew = y + dd*(z +
                        // z2) + gamma*znew form the prediction, which itsolve then corrects at
                        // tnew with the same LU factors.
                        znew = Matrix.Matrix.sumAB(new Array[] {
                            Matrix.Matrix.productAN(z, b1),
                            Matrix.Matrix.productAN(z2, b2),
                            Matrix.Matrix.productAN(Matrix.Matrix.subtractionAB(new Array[] { y2, ConvertMass(y, 2) }), b3) });
                        ynew = Matrix.Matrix.sumAB(new Array[] {
                            ConvertMass(y, 2),
                            Matrix.Matrix.productAN(Matrix.Matrix.sumAB(new Array[] { z, z2 }), dd),
                            Matrix.Matrix.productAN(ConvertMass(znew, 2), gamma) });

                        if (massType == 2)
                        {
                            Mtnew = (double[,])feval(new object[] { Mfun, tnew });
                        }

                        double[,] ynewM = (double[,])ynew;
                        double[,] znewM = (double[,])znew;
                        result = itsolve((double[,])Mtnew, tnew, ref ynewM, ref znewM, gamma, h, (double[,])L, (double[,])U, (double[,])P, Q, ode, rtol, (double[,])ConvertMass(wt, 2), massType, Mfun, rate, null);
                        ynew = ynewM;
                        znew = znewM;
                        iter = Convert.ToInt16(result.GetValue(0));
                        itfail = Convert.ToInt16(result.GetValue(1)) == 1;
                        rate = (double)result.GetValue(2);
                        neval += iter;
                        nsolves += iter;
                    }

                    // On a Newton failure with both J and M current, the only remedy is a smaller
                    // step, cut to 30% but not below hmin. Otherwise the step is retried at the
                    // same h with a fresh Jacobian.
                    if (itfail)
                    {
                        nofailed = false;
                        nfailed += 1;
                        if (Jcurrent && Mcurrent)
                        {
                            // Already at hmin, so no smaller step is possible; the run ends after
                            // the message and T and Y stay unset.
                            if (absh <= hmin)
                            {
                                MessageBox.Show("Error:Failure at t. Unable to meet integration tolerances without reducing the step size below the smallest value allowed at time t", "IntegrationTolNotMet");
                                odefinalize();
                                return;
                            }
                            abshlast = absh;
                            absh = Math.Max(0.3 * absh, hmin);
                            h = tdir * absh;
                            z = Matrix.Matrix.productAN(z, absh / abshlast);
                            needNewLU = true;
                            done = false;
                        }
                        else
                        {
                            needNewJ = !Jcurrent;
                        }
                    }
                    else
                    {
                        // Weights are raised again to cover the size of ynew before the error is
                        // measured.
                        wt = normcontrol ? (Array)max(wt, Matrix.Matrix.norm(ynew, 2)) : (Array)max(wt, Matrix.Matrix.Abs(ynew));

                        //оценка погрешности
                        Array est1 = Matrix.Matrix.sumAB(new Array[] {
                            Matrix.Matrix.productAN(z, e32),
                            Matrix.Matrix.productAN(z2, c31),
                            Matrix.Matrix.productAN(znew, c32) });
                        double err1 = Matrix.Matrix.norm(Matrix.Matrix.divisionM(est1, ConvertMass(wt, 2)), double.PositiveInfinity);
                        // On the dense path Matrix.take applies P before the two triangular
                        // solves, the same order itsolve uses.
                        Array est2 = issparse(Miter)
                            ? Matrix.Matrix.productM(Q, Matrix.Matrix.divideL(U, Matrix.Matrix.divideL(L, Matrix.Matrix.productM(P, Matrix.Matrix.divideL(R, est1), false))), false)
                            : Matrix.Matrix.divideL(U, Matrix.Matrix.divideL(L, ConvertMass(Matrix.Matrix.take(est1, P), 2)));
                        nsolves += 1;
                        double err2 = Matrix.Matrix.norm(Matrix.Matrix.divisionM(est2, ConvertMass(wt, 2)), double.PositiveInfinity);
                        err = Math.Max(err2, err1 / 16);

                        bool nnrejectStep = false;
                        // A step within tolerance can still be rejected when a constrained
                        // component of ynew went negative. errNN measures those entries against
                        // thresholdNonNeg, or against wt under NormControl, and when it exceeds
                        // rtol it replaces err.
                        if (issNonNeg && err <= rtol && Matrix.Matrix.take(ynew, idxNonNegative).OfType<double>().Any(m => m < 0))
                        {
                            double errNN = normcontrol
                                ? Matrix.Matrix.norm(Matrix.Matrix.divideL((double[,])max(0d, Matrix.Matrix.backA(Matrix.Matrix.take(ynew, idxNonNegative))), wt), 2)
                                : Matrix.Matrix.norm(Matrix.Matrix.divisionM((double[,])max(0d, Matrix.Matrix.backA(Matrix.Matrix.take(ynew, idxNonNegative))), thresholdNonNeg), double.PositiveInfinity);
                            if (errNN > rtol)
                            {
                                err = errNN;
                                nnrejectStep = true;
                            }
                        }

                        if (err > rtol)
                        {
                            nfailed += 1;
                            // Rejection at hmin cannot be retried with a smaller step, so the run
                            // ends here.
                            if (absh <= hmin)
                            {
                                MessageBox.Show("Error:Failure at t. Unable to meet integration tolerances without reducing the step size below the smallest value allowed at time t", "IntegrationTolNotMet");
                                odefinalize();
                                return;
                            }
                            nofailed = false;
                            abshlast = absh;
                            // An error rejection scales the step by 0.7*(rtol/err)^(1/3), but by
                            // no less than 0.1; err = 8*rtol gives 0.7*0.5 = 0.35 of the old step.
                            // A NonNegative rejection halves the step. Both are floored at hmin.
                            absh = nnrejectStep ? Math.Max(hmin, 0.5 * absh) : Math.Max(abshlast * Math.Max(0.1, 0.7 * Math.Pow(rtol / err, pow)), hmin);
                            h = tdir * absh;
                            z = Matrix.Matrix.productAN(z, absh / abshlast);
                            needNewLU = true;
                            done = false;
                        }
                        else
                        {
                            // Accepted: the retry loop ends with ynew, znew and err for this step.
                            break;
                        }
                    }
                }

                Trace.WriteLineIf(next == 1, " end true, шаг - " + next + ": " + DateTime.Now);
                nsteps += 1;

                // Constrained components of the accepted ynew that are still negative within
                // tolerance are set to zero before output and before ynew becomes the next y.
                if (issNonNeg && Matrix.Matrix.take(ynew, idxNonNegative).OfType<double>().Any(m => m < 0))
                {
                    IEnumerable<double> ynewNonNeg = Matrix.Matrix.take(ynew, idxNonNegative).OfType<double>();
                    for (int k = 0; k < ynewNonNeg.Count(); k++)
                    {
                        if (ynewNonNeg.ElementAt(k) < 0)
                            ynew.SetValue(0d, Convert.ToInt16(ConvertMass(idxNonNegative, 1).GetValue(k)), 0);
                    }
                }

                // haveOutput is set true above and not changed, so this block runs for every
                // accepted step.
                if (haveOutput || haveOutputFcn)
                {
                    switch (printType)
                    {
                        // One output column per accepted step, holding tnew and ynew.
                        case "SolverSteps":
                            nout_new = 1;
                            tout_new = new double[] { tnew };
                            yout_new = ynew;
                            break;
                        case "RequestedPoints":
                            nout_new = 0;
                            tout_new = null;
                            yout_new = null;
                            // Collect each requested time in tspan, from index next on, that this
                            // step reached. An exact hit copies ynew; any other time is
                            // interpolated between t and tnew using the stage value y2.
                            while (next < nout1)
                            {
                                double tnext = (double)tspan.GetValue(next);
                                // Multiplying by tdir makes the test work in both directions of
                                // integration; the loop stops at the first tnext still beyond
                                // tnew.
                                if (tdir * (tnew - tnext) < 0)
                                    break;

                                nout_new += 1;
                                tout_new = tout_new != null ? generateMatrx(tout_new, tnext) : generateMatrx(tnext);

                                if (yout_new == null)
                                {
                                    if (tnext == tnew)
                                    {
                                        yout_new = generateMatrx(ynew);
                                    }
                                    else
                                    {
                                        Array yint = ntrp23tb(tnext, t, y, tnew, ynew, t2, y2, idxNonNegative);
                                        yout_new = yint.Length != 1 ? generateMatrx(yint.GetValue(0), yint.GetValue(1)) : generateMatrx(yint.GetValue(0));
                                    }
                                }
                                else
                                {
                                    if (tnext == tnew)
                                    {
                                        yout_new = generateMatrx(yout_new, ynew);
                                    }
                                    else
                                    {
                                        Array yint = ntrp23tb(tnext, t, y, tnew, ynew, t2, y2, idxNonNegative);
                                        yout_new = yint.Length != 1 ? generateMatrx(yout_new, yint.GetValue(0), yint.GetValue(1)) : generateMatrx(yout_new, yint.GetValue(0));
                                    }
                                }

                                next++;
                                Trace.WriteLine("шаг - " + next + ": " + DateTime.Now);
                            }
                            break;
                        default:
                            break;
                    }

                    if (nout_new > 0)
                    {
                        if (haveOutput)
                        {
                            // The new columns follow nout, so outIdx runs from oldnout + 1 to the
                            // new nout.
                            int oldnout = nout;
                            nout += Convert.ToInt16(nout_new);
                            // Output by solver steps doubles the buffers when they are full.
                            if (nout >= torigout.Length)
                            {
                                // Old contents are copied into buffers twice as wide, and the
                                // extra columns stay zero until filled.
                                Array tgrow = new double[2 * torigout.Length], ygrow = new double[nt, 2 * torigout.Length];
                                Array.Copy(torigout, tgrow, torigout.Length);
                                for (int r = 0; r < nt; r++)
                                    for (int c = 0; c < torigout.Length; c++)
                                        ygrow.SetValue(youtorig.GetValue(r, c), r, c);
                                torigout = tgrow;
                                youtorig = ygrow;
                            }
                            Array outIdx = Matrix.Matrix.mtrxNum(oldnout + 1, nout, false, null);
                            // A mismatch between the number of indices and new times ends the run
                            // after a message, leaving T and Y unset.
                            if (outIdx.Length != tout_new.Length)
                            {
                                MessageBox.Show("Error:idx.Length != tout_new.Length", "RequestedPoints");
                                return;
                            }
                            for (int k = 0; k < outIdx.Length; k++)
                            {
                                int col = Convert.ToInt16(outIdx.GetValue(k, 0));
                                torigout.SetValue(tout_new.GetValue(k), col);
                                for (int r = 0; r < youtorig.GetLength(0); r++)
                                {
                                    youtorig.SetValue(yout_new.GetValue(r, k), r, col);
                                }
                            }
                        }
                    }
                }

                // The last step ends the loop only after its output has been stored.
                if (done)
                    break;

                // Advance the state; znew becomes z and is already scaled for the current h.
                t = tnew;
                y = ynew;
                z = znew;
                // An analytic Jacobian counts as current at the new point. A numerical one becomes
                // stale and is recomputed only if a later Newton iteration fails.
                Jcurrent = isJacobian;
                // Mass types 3 and 4 depend on the state, so M is marked stale. Type 2 takes the
                // matrix already evaluated at tnew.
                switch (massType)
                {
                    case 0:
                    case 1:
                        Mcurrent = true;
                        break;
                    case 2:
                        Mt = Mtnew;
                        Mcurrent = true;
                        break;
                    case 3:
                    case 4:
                        Mcurrent = false;
                        break;
                }

                // Growth is considered only after a step accepted on the first attempt. q =
                // (err/rtol)^(1/3), and the ratio is hmax/absh capped at 0.7/q and clamped to
                // [0.2, 5]; for err = rtol/8 and a large hmax, q = 0.5 and the ratio is 1.4.
                if (nofailed)
                {
                    double q = Math.Pow(err / rtol, pow);
                    double ratio = hmax / absh;
                    if (0.7 < q * ratio)
                        ratio = 0.7 / q;
                    ratio = Math.Min(5, Math.Max(0.2, ratio));
                    // Changes of 20% or less are skipped so the LU factors can be reused on the
                    // next step; a larger change rescales z and requires a new LU.
                    if (Math.Abs(ratio - 1) > 0.2)
                    {
                        absh = ratio * absh;
                        needNewLU = true;
                        z = Matrix.Matrix.productAN(z, ratio);
                    }
                }
            }

            // Only the nout + 1 filled columns are returned.
            Array tout = new double[nout + 1], yout = new double[nt, nout + 1];
            Array.Copy(torigout, tout, nout + 1);
            for (int r = 0; r < nt; r++)
                for (int c = 0; c <= nout; c++)
                    yout.SetValue(youtorig.GetValue(r, c), r, c);
            // Y is built from the trimmed buffer, and T holds the matching nout + 1 times.
            Y = Matrix.Matrix.Converter(yout);
            T = tout;
            Trace.WriteLine("Конец _ode23: " + DateTime.Now);
        }

        /// <summary>
        /// Simplified Newton iteration for one implicit stage, reusing the given LU factors. Each
        /// pass drives the residual h*f(t, y) - M*z toward zero, changing z by the correction del
        /// and y by d*del, and both are updated in place. Returns [iterations, failure flag 0 or 1,
        /// estimated contraction rate].
        /// </summary>
        Array itsolve(double[,] M, double t, ref double[,] y, ref double[,] z, double d, double h, double[,] L, double[,] U, double[,] P, Array Q, fhandle odeFcn, double rtol, double[,] wt, double Mtype, Array Mfun, double rate = double.NaN, Array R = null)
        {
            // kappa = 0.5 is the fraction of rtol that the predicted remaining iteration error
            // must fall below.
            double kappa = 0.5;
            int itfail = 0;
            // minnrm: a correction smaller than 100*eps times the weighted size of y counts as
            // converged outright.
            double minnrm = 100 * eps * Matrix.Matrix.norm(Matrix.Matrix.divisionM(y, wt), double.PositiveInfinity);
            double lastnrm = 1;
            int iter = 1;

            for (; iter <= 5; iter++)
            {
                // State-dependent mass matrices (types 3 and 4) are re-evaluated at every iterate.
                if (Mtype >= 3)
                {
                    M = (double[,])feval(new object[] { Mfun, t, y });
                }

                Array rhs = Matrix.Matrix.subtractionAB(new Array[] {
                    Matrix.Matrix.productAN(ConvertMass((double[])feval(new object[] { odeFcn, t, ConvertMass(y, 1) }), 2), h),
                    Matrix.Matrix.productM(M, z, false) });

                // With R null, changE permutes rhs by P, and forward and back substitution with L
                // and U give the correction.
                Array del = R == null
                    ? Matrix.Matrix.divideL(U, Matrix.Matrix.divideL(L, Matrix.Matrix.changE(rhs, P)))
                    : Matrix.Matrix.productM(Q, Matrix.Matrix.divideL(U, Matrix.Matrix.divideL(L, Matrix.Matrix.productM(P, Matrix.Matrix.divideL(R, rhs), true))), true);

                z = (double[,])Matrix.Matrix.sumAB(new Array[] { z, del });
                y = (double[,])Matrix.Matrix.sumAB(new Array[] { y, Matrix.Matrix.productAN(del, d) });

                // Each component of the correction is weighted by max(wt, |y|), so the check is
                // relative for large components and absolute below the threshold.
                double[,] scale = new double[del.GetLength(0), 1];
                for (int m = 0; m < scale.GetLength(0); m++)
                {
                    scale[m, 0] = Math.Max(wt[m, 0], Math.Abs(y[m, 0]));
                }
                double newnrm = Matrix.Matrix.norm(Matrix.Matrix.divisionM(del, scale), double.PositiveInfinity);

                if (newnrm <= minnrm)
                    break;

                double errit;
                // On the first iteration, a rate carried over from an earlier call stops the
                // iteration at once when the predicted error newnrm*rate/(1-rate) is under a tenth
                // of kappa*rtol. For example, rate 0.2 and newnrm 1e-4 give 2.5e-5. Without a
                // known rate, rate starts at 0.
                if (iter == 1)
                {
                    if (!double.IsNaN(rate))
                    {
                        errit = newnrm * rate / (1 - rate);
                        if (errit <= 0.1 * kappa * rtol)
                            break;
                    }
                    else
                    {
                        rate = 0;
                    }
                }
                else
                {
                    // From the second iteration on, a correction that does not shrink below 90% of
                    // the previous one counts as divergence. Otherwise rate becomes the larger of
                    // 0.9*rate and the latest ratio, and convergence is declared once errit ≤
                    // kappa*rtol.
                    if (newnrm > 0.9 * lastnrm)
                    {
                        itfail = 1;
                        break;
                    }
                    rate = Math.Max(0.9 * rate, newnrm / lastnrm);
                    errit = newnrm * rate / (1 - rate);
                    if (errit <= kappa * rtol)
                        break;
                    // The fifth iteration is the last; without convergence by then the iteration
                    // fails.
                    if (iter == 5)
                    {
                        itfail = 1;
                        break;
                    }
                    // It also fails early when errit*rate, raised to the number of remaining
                    // iterations, exceeds kappa*rtol.
                    if (kappa * rtol < Math.Pow(errit * rate, 5 - iter))
                    {
                        itfail = 1;
                        break;
                    }
                }
                lastnrm = newnrm;
            }

            // iter is the number of iterations performed, from 1 to 5, because each path out of
            // the loop breaks by the fifth pass.
            Array result = new double[3];
            result.SetValue((double)iter, 0);
            result.SetValue((double)itfail, 1);
            result.SetValue(rate, 2);
            return result;
        }

        /// <summary>
        /// Interpolates the solution at tint with the quadratic through (t, y), (t2, y2) and (tnew,
        /// ynew). s1, s2 and s3 are the Lagrange weights, so tint = t gives s1 = 1 and s2 = s3 = 0
        /// and returns y. t, t2 and tnew must be distinct. The result is the single element of the
        /// returned object array.
        /// </summary>
        Array ntrp23tb(double tint, double t, Array y,double tnew, Array ynew, double t2 , Array y2, Array idxNonNegative)
        {
            List<int> negativeIdx;
            Array ynew_this, temp;

            double s1 = ((tint - tnew) * (tint - t2)) / ((t - tnew) * (t - t2));
            double s2 = (tint - t) * (tint - tnew) / ((t2 - t) * (t2 - tnew));
            double s3 = (tint - t) * (tint - t2) / ((tnew - t) * (tnew - t2));
            Array yint = Matrix.Matrix.sumAB(new Array[] {
                Matrix.Matrix.productAN(ConvertMass(y, 2), s1),
                Matrix.Matrix.productAN(ConvertMass(y2, 2), s2),
                Matrix.Matrix.productAN(ConvertMass(ynew, 2), s3) });

            // Constrained components that came out negative are set to zero, and the others are
            // written back unchanged.
            if(idxNonNegative != null && idxNonNegative.Length>0)
            {
                negativeIdx = new List<int>();
                ynew_this = ConvertMass(Matrix.Matrix.take(yint, idxNonNegative),1);
                for (int i = 0; i < ynew_this.Length; i++)
			    {
                    if((double) ynew_this.GetValue(i) < 0)
                    {
                        negativeIdx.Add(i);
                    }
                }
                if (negativeIdx.Count != 0)
                {
                    temp = (Array)ynew_this.Clone();
                    foreach (int s in negativeIdx)
                    {
                        temp.SetValue(0.0, s);
                    }
                    for (int i = 0; i < idxNonNegative.Length; i++)
                    {
                        yint.SetValue(temp.OfType<double>().ElementAt(i), Convert.ToInt16(ConvertMass(idxNonNegative, 1).GetValue(i)), 0);
                    }
                }
            }

            return new object[] { yint };
        }

        #region Sparse-matrix helpers
        /// <summary>
        /// Arrays here are always held in full storage, so no matrix counts as sparse: a diagonal
        /// one takes the dense LU path too (Matrix.LU gives no Q and R factors for the sparse one).
        /// </summary>
        internal bool issparse(Array A)
        {
            if(A.Rank == 2)
            {
                for (int i = 0; i < A.GetLength(0); i++)
			    {
			        for (int j = 0; j < A.GetLength(1); j++)
			        {
                        if (i != j && ((double)A.GetValue(i, j)) != 0)
                            return false;
			        }
			    }
            }
            return false;
        }

        internal void lu(Array Miter, out object[] parames)
        {
            parames = new object[5];
        }
        #endregion

        #endregion
    }
}
