/*
 * Integrates a stiff system y' = f(t, y) from the first entry of tspan to its last, using a scheme
 * that varies both step size and order (1..5) and works from backward differences. Accepted times
 * go to T and states to Y, one row per output point. The constructor builds default options and
 * calls _ode15s. _ode15s gets step limits and tolerances from odearguments and a numeric Jacobian
 * from odenumjac, and can wrap f with odenonnegative. Each step predicts from the differences kept
 * in dif, corrects them with simplified Newton iterations on an LU-factored matrix, and then
 * accepts the step or shrinks it by a weighted error estimate. difscale must be applied to dif
 * whenever the step size changes, and ntrp15s reads dif only after dif has been updated to the new
 * point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Mathematics.Matrix;
using Matrix = Lorlevex.Ixrivo.Framework.Mathematics.Matrix;
using System.Windows.Forms;
using System.Diagnostics;

namespace TeldaTra.ODE
{
    /// <summary>
    /// Жёсткий решатель переменного шага и порядка (1..5): формулы численного дифференцирования
    /// NDF (при BDF = "on" - формулы дифференцирования назад BDF) в форме обратных разностей,
    /// по Shampine, Reichelt. The MATLAB ODE Suite. SIAM J. Sci. Comput. 18 (1997).
    /// </summary>
    class ode15s : odebase
    {
        #region конструкторы
        public ode15s(fhandle dxfun, Array tspan, Array y0, Array OutSel, Array NoNeg)
        {
            // OutSel and NoNeg go straight into the option set; every other option comes from
            // DefaultOptions, which gives RelTol 1e-6, AbsTol 1e-12 and InitialStep 1e-13.
            Odeset options = DefaultOptions(OutSel, NoNeg);

            _ode15s(dxfun, tspan, y0, options);
        }
        #endregion
        #region props
        /// <summary>
        /// Set only when the integration reaches tfinal: a double[,] with one row per entry of T
        /// and one column per equation.
        /// </summary>
        public Array Y { get; set; }
        /// <summary>
        /// Output times as double[]: every accepted step time, or only the tspan points when tspan
        /// has more than two entries.
        /// </summary>
        public Array T { get; set; }
        #endregion
        #region методы
        void _ode15s(fhandle dxfun, Array tspan, Array y0, Odeset options)
        {
            Trace.WriteLine("Начало _ode15s: " + DateTime.Now);

            #region Инициализация переменных
            object[] parames = new object[15];

            odearguments(dxfun, ref tspan, ref y0, ref options, out parames);

            // Slots filled by odearguments: 0 neq, 1 number of tspan entries, 2 index of the next
            // tspan output, 3 t0, 4 tfinal, 5 direction ±1, 6 f(t0, y0), 7 the ODE handle, 8
            // AbsTol/RelTol, 9 RelTol, 10 NormControl, 11 hmax, 12 |InitialStep|.
            int neq = (int)parames[0];
            int nout1 = (int)parames[1];
            int next = (int)parames[2];
            double t0 = (double)parames[3];
            double tfinal = (double)parames[4];
            int tdir = (int)parames[5];
            object fzero = parames[6];
            fhandle ode = (fhandle)parames[7];
            double threshold = (double)parames[8];
            double rtol = (double)parames[9];
            bool normcontrol = (bool)parames[10];
            double hmax = (double)parames[11];
            double htry = (double)parames[12];

            //вывод в запрошенных точках tspan или на шагах решателя
            bool requestedPoints = nout1 > 2;

            // MaxOrder falls back to 5 when unset; dif gets maxk + 2 columns so that ∇ᵏ⁺²y still
            // fits at the top order.
            int maxk = Convert.ToInt32(odeget(options, "MaxOrder", 5));
            bool bdf = string.Compare(odeget(options, "BDF", "off").ToString(), "on") == 0;

            // Indices of components that must stay ≥ 0; below they are used directly as row
            // indices of ynew.
            Array idxNonNegative = (Array)odeget(options, "NonNegative", null);
            #endregion

            //non negative
            bool issNonNeg = (idxNonNegative != null);
            Array thresholdNonNeg = null;
            if (issNonNeg)
            {
                // odenonnegative replaces ode with a wrapper that clamps the derivatives of
                // constrained components at or below zero, so every later f evaluation, the
                // Jacobian included, goes through it; that is why f(t0, y0) is computed again.
                odenonnegative(ref ode, out thresholdNonNeg, y0, new double[] { threshold }, idxNonNegative);
                fzero = feval(new object[] { ode, t0, y0 });
                // Made one-dimensional so that the nonnegativity error can read it by position j
                // in idxNonNegative.
                thresholdNonNeg = ConvertMass(thresholdNonNeg, 1);
            }

            //getting jacobian
            parames = new object[2];
            // Only the JConstant flag and the Joptions (AbsTol thresholds, Vectorized) come from
            // this call; the Jacobian itself is computed by odenumjac at (t0, y0).
            odejacobian(ode, ref t0, ref y0, ref options, out parames);
            bool isJacobian = (bool)parames[0];
            Joptions n_odeopt = (Joptions)parames[1];
            parames = new object[4];
            odenumjac(ode, new object[] { t0, y0 }, (Array)fzero, ref n_odeopt, out parames);
            double[,] dfdy = (double[,])parames[0];
            // The tuned perturbation factors are kept in n_odeopt so that each later Jacobian
            // starts from them.
            n_odeopt.fac = (Array)parames[1];

            // Коэффициенты NDF порядка k (индекс k - 1): kappa из табл. 1 статьи, для BDF - нули;
            // gamma_k = 1 + 1/2 + ... + 1/k; alpha_k = (1 - kappa_k)·gamma_k входит в матрицу
            // Ньютона, errconst_k = kappa_k·gamma_k + 1/(k+1) - константа локальной ошибки.
            double[] kappa = bdf ? new double[5] : new double[] { -0.1850, -1.0 / 9, -0.0823, -0.0415, 0 };
            double[] gamma = new double[6];
            double[] alpha = new double[6];
            double[] errconst = new double[6];
            // Worked values for k = 1: gamma 1, alpha (1 + 0.1850)·1 = 1.185, errconst -0.1850 +
            // 0.5 = 0.315; for k = 2: gamma 1.5, alpha (1 + 1/9)·1.5 ≈ 1.667, errconst ≈ 0.167.
            // Index 0 stays zero and index k serves order k.
            for (int j = 1; j <= 5; j++)
            {
                gamma[j] = gamma[j - 1] + 1.0 / j;
                alpha[j] = (1 - kappa[j - 1]) * gamma[j];
                errconst[j] = kappa[j - 1] * gamma[j] + 1.0 / (j + 1);
            }

            double t = t0;
            // Cloned first, because ConvertMass returns the same array when the rank already
            // matches, and y0 must not change along with y.
            double[,] y = (double[,])ConvertMass((Array)y0.Clone(), 2);
            // Smallest allowed step, relative to |t|; it is 0 at t = 0 and is recomputed every
            // step as t moves.
            double hmin = 16 * eps * Math.Abs(t);
            // The first step is InitialStep clipped into [hmin, hmax]; h adds the integration
            // direction to it.
            double absh = Math.Min(hmax, Math.Max(hmin, htry));
            double h = tdir * absh;

            // Столбец m - 1 массива dif хранит обратную разность порядка m в текущей точке. На
            // первом шаге порядок 1 и ∇y = h·f(t0, y0), так что прогноз - шаг метода Эйлера.
            int k = 1;
            double[,] dif = new double[neq, maxk + 2];
            for (int i = 0; i < neq; i++)
                dif[i, 0] = h * (double)((Array)fzero).GetValue(i);

            // Both output lists start with the initial point. yout keeps references, which stay
            // valid because ynew is rebuilt by Clone on every attempt.
            List<double> tout = new List<double> { t };
            List<double[,]> yout = new List<double[,]> { y };

            // Jcurrent means dfdy was evaluated at the current point, so a Newton failure shrinks
            // the step instead of evaluating again; needNewJ and needNewLU ask for a fresh
            // Jacobian or factorization before the next Newton attempt.
            bool Jcurrent = true;
            bool needNewJ = false;
            bool needNewLU = true;
            bool done = false;
            // Estimated contraction factor of Newton; NaN means there is no estimate yet for the
            // present factorization.
            double rate = double.NaN;
            // число шагов, сделанных с текущими шагом и порядком
            int nconhk = 0;
            double tnew = t;
            // The error of the last accepted step is reused by the order selection after it.
            double err = 0;
            // These outlive the inner loops: ynew and difkp1 hold the accepted correction, and wt
            // feeds the order selection.
            double[,] ynew = y, difkp1 = null, wt = null;
            Array L = null, U = null, P = null;

            while (!done)
            {
                // Clamped again in case hmin has grown with |t| since absh was chosen.
                hmin = 16 * eps * Math.Abs(t);
                double abshlast = absh;
                absh = Math.Min(hmax, Math.Max(hmin, absh));

                // Последний шаг растягивается до 10 % и попадает точно в tfinal.
                if (1.1 * absh >= Math.Abs(tfinal - t))
                {
                    // Example: with 1.05·absh left, 1.1·absh ≥ 1.05·absh, so the step becomes
                    // 1.05·absh and done is set; the loop ends after this point is stored.
                    absh = Math.Abs(tfinal - t);
                    done = true;
                }

                // Any change of step makes the stored differences, the LU of E - (h/alpha_k)·J and
                // the count of constant-step steps out of date.
                if (absh != abshlast)
                {
                    dif = difscale(dif, k, absh / abshlast);
                    needNewLU = true;
                    nconhk = 0;
                }
                h = tdir * absh;

                bool nofailed = true;
                // Repeats the step until the error test passes; each rejection shrinks absh and
                // rescales dif.
                while (true)
                {
                    bool gotynew = false;
                    // Repeats Newton until it converges; a failure first refreshes the Jacobian
                    // and only then reduces h.
                    while (!gotynew)
                    {
                        // On the last step tnew is tfinal itself, so no rounding from t + h enters
                        // the endpoint.
                        tnew = done ? tfinal : t + h;

                        if (needNewJ)
                        {
                            // odenumjac needs f at the point where it differentiates, so f is
                            // evaluated fresh at (t, y).
                            fzero = feval(new object[] { ode, t, ConvertMass(y, 1) });
                            parames = new object[4];
                            odenumjac(ode, new object[] { t, y }, (Array)fzero, ref n_odeopt, out parames);
                            dfdy = (double[,])parames[0];
                            n_odeopt.fac = (Array)parames[1];
                            Jcurrent = true;
                            needNewJ = false;
                            needNewLU = true;
                        }

                        if (needNewLU)
                        {
                            // Матрица упрощённого метода Ньютона E - (h/alpha_k)·dF/dy.
                            double[,] Miter = new double[neq, neq];
                            for (int i = 0; i < neq; i++)
                                for (int j = 0; j < neq; j++)
                                    Miter[i, j] = (i == j ? 1 : 0) - h / alpha[k] * dfdy[i, j];
                            // The factors are kept in L, U and P and reused by every Newton
                            // iteration until h, k or the Jacobian changes; rate is reset because
                            // it was measured with the old matrix.
                            Matrix.Matrix.LU(Miter, out parames, 3);
                            L = ConvertMass((Array)parames[0], 2);
                            U = ConvertMass((Array)parames[1], 2);
                            P = ConvertMass((Array)parames[2], 2);
                            rate = double.NaN;
                            needNewLU = false;
                        }

                        // Прогноз y0 = y + ∇y + ... + ∇ᵏy и psi = (gamma_1·∇y + ... + gamma_k·∇ᵏy)/alpha_k.
                        double[,] ypred = (double[,])y.Clone();
                        double[,] psi = new double[neq, 1];
                        for (int i = 0; i < neq; i++)
                            for (int m = 1; m <= k; m++)
                            {
                                ypred[i, 0] += dif[i, m - 1];
                                psi[i, 0] += gamma[m] * dif[i, m - 1] / alpha[k];
                            }

                        // The weights take the prediction as the new value before Newton runs;
                        // after convergence they are recomputed for the error test.
                        wt = weights(y, ypred, threshold, normcontrol);
                        ynew = (double[,])ypred.Clone();
                        difkp1 = new double[neq, 1];
                        // Convergence floor: a correction below 100·eps relative to y counts as
                        // converged, e.g. about 2.2e-14 when wnorm(y) = 1.
                        double minnrm = 100 * eps * wnorm(y, wt, normcontrol);
                        double lastnrm = 1;

                        // Итерации Ньютона для (1 - kappa)·gamma_k·(ynew - y0) + sum gamma_m·∇ᵐy
                        // - h·f(tnew, ynew) = 0; difkp1 = ynew - y0 = ∇ᵏ⁺¹ynew.
                        for (int iter = 1; iter <= 4; iter++)
                        {
                            // At most four iterations with the frozen matrix; each one evaluates f
                            // at the current iterate.
                            Array f = ConvertMass((Array)feval(new object[] { ode, tnew, ConvertMass(ynew, 1) }), 2);
                            double[,] rhs = new double[neq, 1];
                            for (int i = 0; i < neq; i++)
                                rhs[i, 0] = h / alpha[k] * (double)f.GetValue(i, 0) - psi[i, 0] - difkp1[i, 0];

                            // Solves Miter·del = rhs with the stored factors: P is applied to rhs,
                            // then the result is divided by L and then by U.
                            Array del = ConvertMass(Matrix.Matrix.divideL(U, ConvertMass(Matrix.Matrix.divideL(L, Matrix.Matrix.changE(rhs, P)), 2)), 2);
                            for (int i = 0; i < neq; i++)
                            {
                                difkp1[i, 0] += (double)del.GetValue(i, 0);
                                ynew[i, 0] += (double)del.GetValue(i, 0);
                            }

                            // Size of the correction, in the same weighted norm as the error test.
                            double newnrm = wnorm((double[,])del, wt, normcontrol);
                            if (newnrm <= minnrm)
                            {
                                gotynew = true;
                                break;
                            }
                            if (iter == 1)
                            {
                                // When a rate is kept from earlier steps, the first correction can
                                // settle convergence alone, since the remaining error is bounded
                                // by newnrm·rate/(1 - rate).
                                if (!double.IsNaN(rate) && newnrm * rate / (1 - rate) <= 0.05 * rtol)
                                {
                                    gotynew = true;
                                    break;
                                }
                                // A missing rate becomes 0, so the max in the next iteration takes
                                // the observed ratio newnrm/lastnrm.
                                rate = double.IsNaN(rate) ? 0 : rate;
                            }
                            else
                            {
                                // Поправка должна убывать хотя бы на 10 % за итерацию.
                                if (newnrm > 0.9 * lastnrm)
                                    break;
                                // Example: lastnrm 1e-3, newnrm 1e-4, rate 0 → rate 0.1 and errit
                                // ≈ 1.1e-5; with RelTol 1e-6 that is above 5e-7, and since
                                // 1.1e-5·0.1² = 1.1e-7 < 5e-7 the iterations go on.
                                rate = Math.Max(0.9 * rate, newnrm / lastnrm);
                                double errit = newnrm * rate / (1 - rate);
                                if (errit <= 0.5 * rtol)
                                {
                                    gotynew = true;
                                    break;
                                }
                                // Прогноз ошибки после оставшихся итераций всё ещё велик.
                                if (0.5 * rtol < errit * Math.Pow(rate, 4 - iter))
                                    break;
                            }
                            // Updated only after the ratio tests; its start value 1 is never used
                            // as a ratio, because the first iteration skips that branch.
                            lastnrm = newnrm;
                        }

                        if (!gotynew)
                        {
                            // Marks the step as failed, so no step increase is tried at its end.
                            nofailed = false;
                            // Сначала пересчитывается якобиан, шаг уменьшается только при текущем якобиане.
                            if (Jcurrent)
                            {
                                // Already at the minimum step with a fresh Jacobian: the run stops
                                // with a message and returns before T and Y are assigned.
                                if (absh <= hmin)
                                {
                                    MessageBox.Show("Error:Failure at t. Unable to meet integration tolerances without reducing the step size below the smallest value allowed at time t", "IntegrationTolNotMet");
                                    odefinalize();
                                    return;
                                }
                                abshlast = absh;
                                // Cut to 30 %, e.g. absh 1e-3 → 3e-4, never below hmin; done is
                                // cleared because the shorter step no longer reaches tfinal.
                                absh = Math.Max(0.3 * absh, hmin);
                                h = tdir * absh;
                                done = false;
                                dif = difscale(dif, k, absh / abshlast);
                                needNewLU = true;
                                nconhk = 0;
                            }
                            else
                            {
                                needNewJ = true;
                            }
                        }
                    }

                    //оценка погрешности
                    wt = weights(y, ynew, threshold, normcontrol);
                    // Local error estimate errconst_k·||∇ᵏ⁺¹ynew||; e.g. k = 1 and a weighted norm
                    // of 2e-6 give err = 0.315·2e-6 = 6.3e-7, accepted with RelTol 1e-6.
                    err = wnorm(difkp1, wt, normcontrol) * errconst[k];

                    bool nnrejectStep = false;
                    // Only a step that passes the ordinary test is checked for negative
                    // constrained components; their negative part over the threshold counts as
                    // error. E.g. ynew = -1e-9 with threshold 1e-6 gives 1e-3, which rejects the
                    // step.
                    if (issNonNeg && err <= rtol)
                    {
                        double errNN = 0;
                        for (int j = 0; j < idxNonNegative.Length; j++)
                        {
                            int i = Convert.ToInt32(idxNonNegative.GetValue(j));
                            errNN = Math.Max(errNN, Math.Max(0, -ynew[i, 0]) / (double)thresholdNonNeg.GetValue(j));
                        }
                        if (errNN > rtol)
                        {
                            err = errNN;
                            nnrejectStep = true;
                        }
                    }

                    if (err <= rtol)
                        break;

                    // Rejected at the minimum step size: the run stops as above.
                    if (absh <= hmin)
                    {
                        MessageBox.Show("Error:Failure at t. Unable to meet integration tolerances without reducing the step size below the smallest value allowed at time t", "IntegrationTolNotMet");
                        odefinalize();
                        return;
                    }
                    double abshprev = absh;
                    // The first rejection for accuracy picks the step from the error estimate;
                    // later rejections, or one caused by negativity, simply halve absh.
                    if (nofailed && !nnrejectStep)
                    {
                        // Первая неудача: шаг по оценке ошибки, порядок снижается, если k - 1
                        // позволяет больший шаг.
                        nofailed = false;
                        // Example: k = 1, rtol 1e-6, err 4e-6 → 0.833·(0.25)^(1/2) ≈ 0.417, so
                        // hopt ≈ 0.417·absh; the factor never drops below 0.1.
                        double hopt = absh * Math.Max(0.1, 0.833 * Math.Pow(rtol / err, 1.0 / (k + 1)));
                        if (k > 1)
                        {
                            double[,] difk = new double[neq, 1];
                            for (int i = 0; i < neq; i++)
                                difk[i, 0] = dif[i, k - 1] + difkp1[i, 0];
                            // ∇ᵏ at tnew is ∇ᵏy + ∇ᵏ⁺¹ynew; its weighted norm times errconst_{k-1}
                            // estimates the error order k - 1 would have made.
                            double errkm1 = wnorm(difk, wt, normcontrol) * errconst[k - 1];
                            double hkm1 = absh * Math.Max(0.1, 0.769 * Math.Pow(rtol / errkm1, 1.0 / k));
                            if (hkm1 > hopt)
                            {
                                // Lowering the order after a failure never lengthens the step
                                // beyond the rejected absh.
                                hopt = Math.Min(absh, hkm1);
                                k--;
                            }
                        }
                        absh = Math.Max(hmin, hopt);
                    }
                    else
                    {
                        nofailed = false;
                        absh = Math.Max(hmin, 0.5 * absh);
                    }
                    h = tdir * absh;
                    done = false;
                    // The differences are rescaled from the rejected size abshprev to the new one
                    // before the retry.
                    dif = difscale(dif, k, absh / abshprev);
                    needNewLU = true;
                    nconhk = 0;
                }

                // Обратные разности в новой точке: ∇ᵏ⁺²ynew = ∇ᵏ⁺¹ynew - ∇ᵏ⁺¹y,
                // ∇ᵐynew = ∇ᵐy + ∇ᵐ⁺¹ynew.
                for (int i = 0; i < neq; i++)
                {
                    // Column k + 1 receives ∇ᵏ⁺²ynew, which serves as the error estimate when
                    // order k + 1 is considered.
                    dif[i, k + 1] = difkp1[i, 0] - dif[i, k];
                    dif[i, k] = difkp1[i, 0];
                    for (int m = k - 1; m >= 0; m--)
                        dif[i, m] += dif[i, m + 1];
                }

                // Clamping comes after the differences are built, so dif keeps the unclamped
                // solution while the output and the next y use the clamped one.
                if (issNonNeg)
                {
                    foreach (object idx in idxNonNegative)
                        ynew[Convert.ToInt32(idx), 0] = Math.Max(0, ynew[Convert.ToInt32(idx), 0]);
                }

                if (requestedPoints)
                {
                    // Точки tspan, пройденные шагом: в tnew - ynew, между t и tnew - интерполянт.
                    while (next < nout1)
                    {
                        double tnext = (double)tspan.GetValue(next);
                        // Stops at the first tspan point beyond tnew in the integration direction;
                        // a later step handles it.
                        if (tdir * (tnew - tnext) < 0)
                            break;
                        tout.Add(tnext);
                        // A point hit exactly takes ynew; the others are interpolated by ntrp15s
                        // from the already updated differences at tnew.
                        yout.Add(tnext == tnew ? ynew : ntrp15s(tnext, tnew, ynew, h, dif, k));
                        next++;
                    }
                }
                else
                {
                    tout.Add(tnew);
                    yout.Add(ynew);
                }

                if (done)
                    break;

                t = tnew;
                y = ynew;
                // With JConstant on, isJacobian keeps Jcurrent true, so dfdy is never evaluated
                // again; otherwise dfdy counts as stale after the move.
                Jcurrent = isJacobian;
                nconhk++;

                // После k + 1 шагов с постоянным шагом выбираются порядок k - 1, k или k + 1 и
                // шаг, дающий наибольший шаг при оценке ошибки этого порядка.
                if (nofailed && nconhk >= k + 2)
                {
                    // Growth is capped tenfold: e.g. k = 1 and err = 1e-3·rtol give temp =
                    // 1.2·(1e-3)^(1/2) ≈ 0.038 < 0.1, so hopt = 10·absh.
                    double temp = 1.2 * Math.Pow(err / rtol, 1.0 / (k + 1));
                    double hopt = temp > 0.1 ? absh / temp : 10 * absh;
                    int kopt = k;
                    if (k > 1)
                    {
                        // Column k - 1 now holds ∇ᵏynew, the error estimate for order k - 1; the
                        // larger factors 1.3 and 1.4 give smaller candidate steps for a changed
                        // order than 1.2 gives for keeping k.
                        double errkm1 = wnorm(column(dif, k - 1), wt, normcontrol) * errconst[k - 1];
                        temp = 1.3 * Math.Pow(errkm1 / rtol, 1.0 / k);
                        double hkm1 = temp > 0.1 ? absh / temp : 10 * absh;
                        if (hkm1 > hopt)
                        {
                            hopt = hkm1;
                            kopt = k - 1;
                        }
                    }
                    if (k < maxk)
                    {
                        double errkp1 = wnorm(column(dif, k + 1), wt, normcontrol) * errconst[k + 1];
                        temp = 1.4 * Math.Pow(errkp1 / rtol, 1.0 / (k + 2));
                        double hkp1 = temp > 0.1 ? absh / temp : 10 * absh;
                        if (hkp1 > hopt)
                        {
                            hopt = hkp1;
                            kopt = k + 1;
                        }
                    }
                    // Order and step change only when the best candidate enlarges the step, and
                    // the differences are rescaled for the chosen order.
                    if (hopt > absh)
                    {
                        k = kopt;
                        dif = difscale(dif, k, hopt / absh);
                        absh = hopt;
                        needNewLU = true;
                        nconhk = 0;
                    }
                }
            }

            // Rows of Y follow T; each stored column state becomes one row.
            T = tout.ToArray();
            double[,] yres = new double[tout.Count, neq];
            for (int r = 0; r < tout.Count; r++)
                for (int i = 0; i < neq; i++)
                    yres[r, i] = yout[r][i, 0];
            Y = yres;
            Trace.WriteLine("Конец _ode15s: " + DateTime.Now);
        }

        /// <summary>
        /// Пересчёт обратных разностей ∇¹..∇ᵏ (столбцы 0..k-1) при смене шага в rho раз. Значения
        /// интерполяционного многочлена в точках t - j·rho·h (j = 1..k) через старые разности
        /// дают коэффициенты R[j,m] = (0 - j·rho)(1 - j·rho)...(m-1 - j·rho)/m!, через новые -
        /// U[j,m] (то же при rho = 1); U·U = E, поэтому новые разности = U·R·(старые).
        /// </summary>
        double[,] difscale(double[,] dif, int k, double rho)
        {
            // Example for k = 1: R[0,0] = -rho and Uk[0,0] = -1, so the new ∇y is rho·∇y; with rho
            // = 1, R equals Uk and the differences come back unchanged.
            double[,] R = new double[k, k], Uk = new double[k, k];
            for (int j = 1; j <= k; j++)
            {
                double r = 1, u = 1;
                for (int m = 1; m <= k; m++)
                {
                    r *= (m - 1 - j * rho) / m;
                    u *= (m - 1 - j) / (double)m;
                    R[j - 1, m - 1] = r;
                    Uk[j - 1, m - 1] = u;
                }
            }
            // Starts from a copy, so columns k and above pass through unchanged.
            double[,] result = (double[,])dif.Clone();
            for (int i = 0; i < dif.GetLength(0); i++)
                for (int c = 0; c < k; c++)
                {
                    double s = 0;
                    for (int j = 0; j < k; j++)
                        for (int m = 0; m < k; m++)
                            s += Uk[c, j] * R[j, m] * dif[i, m];
                    result[i, c] = s;
                }
            return result;
        }

        /// <summary>
        /// Значение в tint между шагами: многочлен Ньютона по обратным разностям в tnew,
        /// ynew + s·∇ynew + s(s+1)/2·∇²ynew + ..., где s = (tint - tnew)/h.
        /// </summary>
        double[,] ntrp15s(double tint, double tnew, double[,] ynew, double h, double[,] dif, int k)
        {
            // Example: for k = 1 and tint halfway between t and tnew, s = -0.5 and yint = ynew -
            // 0.5·(ynew - y), the midpoint.
            double s = (tint - tnew) / h;
            double[,] yint = (double[,])ynew.Clone();
            double c = 1;
            for (int m = 1; m <= k; m++)
            {
                // c builds up s(s+1)...(s+m-1)/m!, one factor per order.
                c *= (s + m - 1) / m;
                for (int i = 0; i < yint.GetLength(0); i++)
                    yint[i, 0] += c * dif[i, m - 1];
            }
            return yint;
        }

        /// <summary>
        /// Веса ошибки max(|y|, |ynew|, threshold) по компонентам; при NormControl - одно число
        /// max(||y||, ||ynew||, threshold) во всех строках.
        /// </summary>
        double[,] weights(double[,] y, double[,] ynew, double threshold, bool normcontrol)
        {
            double[,] wt = new double[y.GetLength(0), 1];
            // With NormControl one scalar weight is repeated in every row; wnorm then reads it
            // from wt[0, 0].
            double scalar = normcontrol ? Math.Max(Math.Max(Matrix.Matrix.norm(y, 2.0), Matrix.Matrix.norm(ynew, 2.0)), threshold) : 0;
            for (int i = 0; i < wt.GetLength(0); i++)
                wt[i, 0] = normcontrol ? scalar : Math.Max(Math.Max(Math.Abs(y[i, 0]), Math.Abs(ynew[i, 0])), threshold);
            return wt;
        }

        /// <summary>
        /// Взвешенная норма: max|v/wt|, при NormControl - ||v||/wt.
        /// </summary>
        double wnorm(double[,] v, double[,] wt, bool normcontrol)
        {
            // Max norm of the componentwise ratios: e.g. v = (1e-7, 3e-6) and wt = (1, 2) give
            // max(1e-7, 1.5e-6) = 1.5e-6.
            return normcontrol
                ? Matrix.Matrix.norm(v, 2.0) / wt[0, 0]
                : Matrix.Matrix.norm(Matrix.Matrix.divisionM(v, wt), double.PositiveInfinity);
        }

        /// <summary>
        /// Copies column col of a into a new n×1 array for wnorm.
        /// </summary>
        double[,] column(double[,] a, int col)
        {
            double[,] c = new double[a.GetLength(0), 1];
            for (int i = 0; i < c.GetLength(0); i++)
                c[i, 0] = a[i, col];
            return c;
        }
        #endregion
    }
}
