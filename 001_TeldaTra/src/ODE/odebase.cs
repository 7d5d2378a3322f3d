/*
 * Shared machinery for the solvers. Options are stored and looked up by name (Odeset, odeget), and
 * argument checks pack step limits and tolerances into a positional object array (odearguments). A
 * finite-difference Jacobian tunes its own perturbation factors (odenumjac, set up by odejacobian
 * through Joptions), and a wrapper clamps the derivatives of components that must stay
 * nonnegative. feval is the one call path to the ODE right side: it hands its whole argument
 * array, handle first, to the handle. odenonnegative stores the original function and indices in
 * static fields that the wrapper reads later, so it must run before the wrapped function is
 * called. The remaining helpers reshape and combine System.Array values between vectors and n×1 or
 * 1×n matrices.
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
    /// Общая основа решателей ode23tb и ode15s: набор опций, разбор аргументов, численный
    /// якобиан, ограничение неотрицательности и вспомогательные операции над массивами.
    /// </summary>
    class odebase
    {
        /// <summary>
        /// Spacing of doubles at 1.0, 2^-52 ≈ 2.22e-16; hmin and the Jacobian step bounds are built
        /// from it.
        /// </summary>
        internal readonly double eps = Math.Pow(2,-52);

        /// <summary>
        /// Опции, с которыми решатели запускаются из Differential: выбор вывода, неотрицательность и допуски.
        /// </summary>
        internal static Odeset DefaultOptions(Array OutSel, Array NoNeg)
        {
            // Values given here replace the null defaults stored by the Odeset constructor;
            // options not listed stay null, and odeget then supplies each caller's fallback.
            return new Odeset(
                new Pair("OutputFcn", "odeplot2"),
                new Pair("OutputSel", OutSel),
                new Pair("NonNegative", NoNeg),
                new Pair("InitialStep", 1e-13),
                new Pair("RelTol", 1e-6),
                new Pair("AbsTol", 1e-12)
                );
        }
        #region  Классы
        /// <summary>
        /// Option store keyed by name: lookups and updates go through the dictionary, and the
        /// constructor never writes the typed properties below.
        /// </summary>
        internal class Odeset
        {
            /// <summary>
            /// Holds every known option name; a name missing from it is treated as unknown.
            /// </summary>
            readonly Dictionary<string, object> listNameProperty = new Dictionary<string, object>();
            public Odeset(params Pair[] pairs)
            {
                // Each entry is seeded from its auto-property, which is still null at this point,
                // so every option starts unset.
                listNameProperty.Add("AbsTol", AbsTol);
                listNameProperty.Add("BDF", BDF);
                listNameProperty.Add("Events", Events);
                listNameProperty.Add("InitialStep", InitialStep);
                listNameProperty.Add("Jacobian", Jacobian);
                listNameProperty.Add("JConstant", JConstant);
                listNameProperty.Add("JPattern", JPattern);
                listNameProperty.Add("Mass", Mass);
                listNameProperty.Add("MassConstant", MassConstant);
                listNameProperty.Add("MassSingular", MassSingular);
                listNameProperty.Add("MaxOrder", MaxOrder);
                listNameProperty.Add("MaxStep", MaxStep);
                listNameProperty.Add("NonNegative", NonNegative);
                listNameProperty.Add("NormControl", NormControl);
                listNameProperty.Add("OutputFcn", OutputFcn);
                listNameProperty.Add("OutputSel", OutputSel);
                listNameProperty.Add("Refine", Refine);
                listNameProperty.Add("RelTol", RelTol);
                listNameProperty.Add("Stats", Stats);
                listNameProperty.Add("Vectorized", Vectorized);
                listNameProperty.Add("MStateDependence", MStateDependence);
                listNameProperty.Add("MvPattern", MvPattern);
                listNameProperty.Add("InitialSlope", InitialSlope);
                // Pairs whose First is not a known name are dropped without notice; a later pair
                // for the same name replaces an earlier one.
                foreach (Pair item in pairs)
                {
                    giveProp(item.First.ToString(), item.Second);
                }
            }
            #region Get&Set
            public object AbsTol { get; set; }
            public Array BDF { get; set; }
            public Array Events { get; set; }
            public object InitialStep { get; set; }
            public Array Jacobian { get; set; }
            public Array JConstant { get; set; }
            public Array JPattern { get; set; }
            public Array Mass { get; set; }
            public Array MassConstant { get; set; }
            public Array MassSingular { get; set; }
            public Array MaxOrder { get; set; }
            public Array MaxStep { get; set; }
            public Array NonNegative { get; set; }
            public Array NormControl { get; set; }
            public object OutputFcn { get; set; }
            public Array OutputSel { get; set; }
            public Array Refine { get; set; }
            public object RelTol { get; set; }
            public Array Stats { get; set; }
            public Array Vectorized { get; set; }
            public Array MStateDependence { get; set; }
            public Array MvPattern { get; set; }
            public Array InitialSlope { get; set; }
            #endregion
            /// <summary>
            /// True when the name is a known option, whatever its value.
            /// </summary>
            public bool isclass(string nameProperty)
            {
                return listNameProperty.ContainsKey(nameProperty);

            }
            public object returnProp(string nameProperty)
            {
                // Unknown names and unset options both give null, which odeget turns into the
                // default.
                if(!listNameProperty.ContainsKey(nameProperty))
                    return null;
                return listNameProperty[nameProperty];
            }
            void giveProp(string nameProperty, object value)
            {
                // Only known names are accepted, so the dictionary never gains keys after
                // construction.
                if (isclass(nameProperty))
                {
                    listNameProperty[nameProperty] = value;
                }
            }
        }

        /// <summary>
        /// Settings for odenumjac: diffvar is the 1-based position in Fargs of the variable being
        /// differentiated, thresh is the per-component floor of the perturbation scale, and fac
        /// holds the per-component step factors carried between calls. A non-null pattern turns off
        /// full-Jacobian mode, and in that mode g decides which columns may be tuned.
        /// </summary>
        internal class Joptions
        {
            #region Get&Set
            public int diffvar { get; set; }
            public Array vectvars { get; set; }
            public Array thresh { get; set; }
            public Array fac { get; set; }
            public Array pattern { get; set; }
            public Array g { get; set; }
            #endregion
        }
        #endregion
        #region Поля
        /// <summary>
        /// Static, so they hold what the latest odenonnegative call stored, and
        /// local_odeFcn_nonnegative reads them for every instance.
        /// </summary>
        internal static fhandle _ode;
        internal static Array _idxNonNegative;
        #endregion

        #region Solver helpers
        /// <summary>
        /// The first element must be an fhandle, and the whole array, handle included, is passed to
        /// it, so the callee finds t at index 1 and y at index 2; any other first element gives 0.0
        /// without a call.
        /// </summary>
        internal static object feval(params object[] X)
        {
            object _X = X[0];
            if (_X.GetType().Name.Equals("fhandle"))
            {
                fhandle handle = _X as fhandle;
                return handle(X);
            }
            else
                return 0d;
        }

        internal object odeget(Odeset s, object f, object d)
        {
            // A null stored value, meaning an unknown or unset option, gives the default d; e.g.
            // MaxOrder unset gives 5 in ode15s.
            object value = s.returnProp(f.ToString());
            return value == null ? d : value;
        }

        //non neg
        internal void odenonnegative(ref fhandle odeFcn, out Array thresholdNonNegative, Array y0, Array threshold, Array idxNonNegative)
        {
            double[,] _thresholdNonNegative;

            // Stored before odeFcn is replaced, so the wrapper calls the original function.
            _ode = odeFcn;
            // OfType<int> keeps only elements that are int, so the indices have to be supplied as
            // int values.
            _idxNonNegative = idxNonNegative.OfType<int>().ToArray();

            int neq = y0.Length;

            if (idxNonNegative.OfType<int>().Any(m => m < 1 & m > neq))
            {
                MessageBox.Show("All indices specified in ODESET(''NonNegative'',idx) must satisfy 1 <= idx <= neq", "NonNegativeIndicesInvalid!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (y0.OfType<int>().Any(m => m < 0))
            {
                MessageBox.Show("Non-negativity constraint violated at t0", "NonNegativeViolatedAtT0!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Unless exactly one threshold value is given, the column stays zeros.
            _thresholdNonNegative = new double[idxNonNegative.Length,1];
            if (threshold.Length == 1)
            {
                // A scalar threshold is copied into every constrained component: e.g. 1e-6 with
                // two indices gives (1e-6, 1e-6)ᵀ.
                _thresholdNonNegative = (double[,])Matrix.Matrix.productAN(Matrix.Matrix.Ones(new int[] { idxNonNegative.Length, 1 }), (double) threshold.GetValue(0) );
            }
           
            thresholdNonNegative = (Array)_thresholdNonNegative.Clone();

            // From here on every call through odeFcn reaches the clamping wrapper.
            odeFcn = new fhandle(local_odeFcn_nonnegative);
        }

        internal static object local_odeFcn_nonnegative(params object[] x)
        {
            // Receives feval's argument array: x[0] is the wrapper's own handle, x[1] is t and
            // x[2] is y.
            fhandle _ode = odebase._ode;
            double t = (double)x[1];
            Array y = (Array)x[2];
            Array idxNonNegative = odebase._idxNonNegative;
            Array yp;

            // Evaluates the original function and flattens its result so it can be read by
            // component index.
            yp =Matrix.Matrix.ConvertMass((Array)feval(new object[] { _ode, t, y }),1);

            Array yNonNeg = Matrix.Matrix.take(y, idxNonNegative);

            // nonPositiveIdx has one slot for each constrained component at or below zero; those slots
            // are filled below.
            Array nonPositiveIdx = new int[yNonNeg.OfType<double>().Count(m => m<=0.0)];

            // ll counts the filled slots; position ii in yNonNeg maps back to system index
            // idxNonNegative[ii].
            int ll = 0;
            for (int ii = 0; ii <yNonNeg.Length ; ii++)
            {
                if ((double)Matrix.Matrix.ConvertMass(yNonNeg,1).GetValue(ii) > 0)
                    continue;

                else nonPositiveIdx.SetValue(idxNonNegative.GetValue(ii), ll);
                ll = ll + 1;
            }

            // A constrained component at or below zero may not decrease further, so a negative
            // derivative becomes 0 and a positive one is kept; e.g. y = -1e-9 with y' = -2 gets y'
            // = 0.
            for (int ii = 0; ii < nonPositiveIdx.Length; ii++)
            {
                yp.SetValue(Math.Max((double)yp.GetValue(((int[])nonPositiveIdx)[ii]),0),((int[])nonPositiveIdx)[ii]);
            }


            // yp is returned one-dimensional, whatever shape the original function gave.
            return yp;
        }

        /// <summary>
        /// Checks tspan and the tolerances and returns positional results in parames; when a check
        /// fails it shows a message and returns at once, leaving later slots null.
        /// </summary>
        internal void odearguments(fhandle ode, ref Array tspan, ref Array y0, ref Odeset options, out object[] parames)
        {
            parames = new object[15];
            int tdir;
            int ntspan;
            int nt;
            double t0;
            double threshold;
            double tfinal;
            Array _tspan;
            Array _f0;
            Array _f;
            object rtol;     
            fhandle odeFcn;
            double hmax;

            // Slot 13 gets |tspan[1] - tspan[0]| before tfinal is reassigned to the last entry.
            tfinal = Math.Abs((double)tspan.GetValue(1) - (double)tspan.GetValue(0));
            parames.SetValue(tfinal, 13);

            ntspan = tspan.Length;
            parames.SetValue(ntspan, 1);

            t0 = (double)tspan.GetValue(0);
            parames.SetValue(t0, 3);
            // Slot 2 is the index of the first tspan entry still to be output; entry 0 is t0,
            // which the solver stores itself.
            parames.SetValue(1, 2);
            
            tfinal = (double)tspan.GetValue(tspan.Length - 1);
            parames.SetValue(tfinal, 4);

            nt = y0.Length;
            parames.SetValue(nt, 0);

            if (t0 == tfinal)
            {
                MessageBox.Show("Error:The last entry in tspan must be different from the first entry.", "Odearguments:TspanEndpointsNotDistinct");
                return;
            }

            // make sure that time goes in the direction from tspan[0] to tspan[end]
            tdir = Math.Sign(tfinal - t0);
            parames.SetValue(tdir, 5);

            // Consecutive differences of tspan; any that is zero or runs against tdir fails the
            // check, e.g. (0, 2, 1) gives (2, -1) with tdir = 1.
            _tspan = new double[ tspan.Length - 1 ];
            for (int re = 1; re < tspan.Length; re++)
            {
                _tspan.SetValue((double)tspan.GetValue(re) - (double)tspan.GetValue(re-1), re-1);
            }

            bool _check = _tspan.OfType<double>().Any(m => m * tdir <= 0);

            if (_check)
            {
                MessageBox.Show("Error:The entries in tspan must strictly increase or decrease.", "Odearguments:TspanNotMonotonic");
                return;
            }
            // Calculating the initial derivative of variables  
            _f0 =(Array)feval(new object[] { ode, t0, y0 });

            // f(t0, y0) is returned in slot 6 for reuse as the first slope and for the first
            // Jacobian.
            parames.SetValue(_f0, 6);

            // The derivative must have one entry per component of y0.
            if (_f0.GetLength(0) != nt)
            {
                MessageBox.Show("Error:Solving %s requires an initial condition vector of length %d.", "Odearguments:SizeIC");
                return;
            }

            rtol = odeget(options, "RelTol", 1e-3);

            parames.SetValue(rtol, 9);
            // RelTol has to be stored as a double for this cast.
            if ((double)rtol <= 0)
            {
                MessageBox.Show("Error:RelTol must be a positive scalar.", "Odearguments:RelTolNotPosScalar");
                return;
            }

            object atol = odeget(options, "AbsTol", 1e-6);
            if ((double)atol <= 0)
            {
                MessageBox.Show("Error:AbsTol must be positive.", "Odearguments:AbsTolNotPos");
                return;
            }

            bool norma = string.Compare((string)odeget(options, "NormControl", "off"), "on", true) == 0;

            parames.SetValue(norma, 10);
            if (norma)
            {
                if (atol.GetType().Equals("Array") && ((Array)atol).Length != 1)
                    MessageBox.Show("Error:Solving with NormControl 'on' requires a scalar AbsTol.", "Odearguments:NonScalarAbsTol");

                // With NormControl, slot 14 gets the 2-norm of y0 as a one-element array;
                // otherwise slot 14 is null.
                _f = new double[1];
                _f.SetValue(Matrix.Matrix.norm(y0, 2.0), 0);
            }
            else
                _f = null;
            parames.SetValue(_f,14);

            // Both tolerances meet in one ratio, e.g. 1e-12/1e-6 = 1e-6; ode15s uses it as the
            // floor of its error weights and for the nonnegativity thresholds.
            threshold = (double)atol / (double)rtol;

            parames.SetValue(threshold, 8);
            // MaxStep defaults to a tenth of the interval and never exceeds the interval's length,
            // e.g. tspan 0..10 gives hmax = 1.
            hmax = Math.Min(Math.Abs(tfinal - t0), Math.Abs((double)odeget(options, "MaxStep", 0.1 * (tfinal - t0))));
            parames.SetValue(hmax, 11);                                        
            if (hmax <= 0)
            {
                MessageBox.Show("Error:Option 'MaxStep' must be greater than zero.", "Odearguments:MaxStepLEzero");
                return;
            }

            object htry = odeget(options, "InitialStep", null);
            if (htry != null && Math.Abs((double)htry) <= 0)
            {
                MessageBox.Show("Error:Option 'InitialStep' must be greater than zero.", "Odearguments:InitialStepLEzero");
                return;
            }

            // Slot 12 holds the absolute value of InitialStep.
            parames.SetValue(Math.Abs((double)htry), 12);

            odeFcn = ode;
            // The function handle is passed back unchanged in slot 7.
            parames.SetValue(odeFcn, 7);
        }


        /// <summary>
        /// Builds the Joptions for odenumjac and reports in slot 0 whether JConstant is on, which
        /// makes ode15s keep its first Jacobian.
        /// </summary>
        internal void odejacobian(fhandle ode,  ref double t0, ref Array y0, ref Odeset options, out object[] parames)
        {
            parames = new object[2];

            //проверка является ли Jakobian constant
            bool value = string.Compare((string)odeget(options, "JConstant", "off"), "on") == 0;
            parames.SetValue(value, 0);
            Joptions n_odeopt = new Joptions();
            // diffvar = 2: the differentiated y is the second element of the Fargs array given to
            // odenumjac, after t.
            n_odeopt.diffvar = 2;

            // здесь проверка на  vectorized 
            if (string.Compare((string)odeget(options, "Vectorized", "off"), "on") == 0)
            {
                // A one-element vectvars marks a vectorized function; odenumjac runs its
                // column-by-column evaluation only when vectvars is null.
                n_odeopt.vectvars = new double[1];
                n_odeopt.vectvars.SetValue(2, 0);
            }

            //setting treshold

            object _thr = odeget(options, "AbsTol", 1e-6);

            n_odeopt.thresh = new double[y0.Length];

            double[,] _thtresh = new double[1, 1];
            _thtresh[0, 0] = (double)_thr;

            // thresh is built from an n×1 zero column and the 1×1 AbsTol through sumAB; odenumjac
            // reads it per component as thresh(j, 0) and as the floor of yscale.
            n_odeopt.thresh = Matrix.Matrix.sumAB(new Array[] { Matrix.Matrix.Zeros(new int[] { y0.Length, 1 }), _thtresh });
            parames.SetValue(n_odeopt, 1);   

        } 

        /// <summary>
        /// Forward-difference Jacobian of F with respect to Fargs[diffvar - 1], where column j is
        /// (F(y + δⱼeⱼ) - F(y))/δⱼ. The step factors fac are tuned per column by the size of the
        /// differences that come out and are handed back for the next call; parames gets dFdy, fac,
        /// the evaluation count and the call count.
        /// </summary>
        internal void odenumjac(fhandle F, object[] Fargs, Array Fvalue, ref Joptions options, out object[] parames)
        {
            parames = new object[4];
            int diffvar = options.diffvar;
            Array vectvars = options.vectvars;
            Array thresh = options.thresh;
            Array fac = options.fac;

            // Full mode applies unless a pattern is supplied.
            bool fullJacobian = true;

            Array pattern = new double[1];
            Array g = new double[1];

            if (options.pattern != null)
            {
                fullJacobian = false;
                pattern = options.pattern;
                g = options.g;
            }

            Array y = ConvertMass((Array)Fargs[diffvar-1],2);
            // Limits on the largest difference relative to the F scale: at most br ≈ 2.0e-14
            // triggers a retry, below bl ≈ 1.8e-12 fac grows, and above bu ≈ 1.2e-4 fac shrinks;
            // fac stays within [facmin ≈ 6.2e-13, 0.1].
            double br = Math.Pow(eps, 7.0 / 8.0);
            double bl = Math.Pow(eps, 0.75);
            double bu = Math.Pow(eps, 0.25);
            double facmin = Math.Pow(eps, 0.78);
            double facmax = 0.1;
            int ny = y.Length;
            int nF = Fvalue.Length;

            Array yscale;
            List<int> FacIdx;

            Array delta;

            Array FvalueNonNeg;
            Array FvalueNeg;

            // First call: every factor starts at sqrt(eps) ≈ 1.49e-8.
            if (fac == null)
            {
                options.fac = new double[ny, 1];
                double[,] sqrtEps = new double[1, 1];
                sqrtEps[0, 0] = Math.Sqrt(eps);
                fac = Matrix.Matrix.sumAB(new Array[] { Matrix.Matrix.Zeros(new int[] { ny, 1 }), sqrtEps });
            }
            // The perturbation scale per component is max(|y|, thresh), so components near zero
            // are perturbed relative to AbsTol rather than to their own size.
            yscale = (Array)max(y.OfType<double>().Select(Math.Abs).ToArray<double>(),thresh);

            // delta is (y + fac·yscale) - y, the step that floating point can actually represent;
            // it can differ from fac·yscale and is zero when the addition is lost in rounding.
            delta = Matrix.Matrix.subtractionAB(new Array[] { Matrix.Matrix.sumAB(new Array[] { ConvertMass(y, 2), Matrix.Matrix.productM(fac, ConvertMass(yscale, 2), true) }), ConvertMass(y, 2) });

            FacIdx = new List<int>();
            for (int i = 0;  i< delta.Length;  i++)
            {
                if (delta.OfType<double>().ElementAt(i) == 0)
                {
                    FacIdx.Add(i);
                }
            }

            // A perturbation lost in rounding (y + step == y) grows 100-fold until it shows, and at
            // fac = facmax the threshold itself is taken.
            for (int i = 0; i < FacIdx.Count; i++ )
            {
                int j = FacIdx[i];
                while (true)
                {
                    if ((double)fac.GetValue(j, 0) < facmax)
                    {
                        fac.SetValue(Math.Min(100 * (double)fac.GetValue(j, 0), facmax), j, 0);
                        delta.SetValue((double)y.GetValue(j, 0) + (double)yscale.GetValue(j) * (double)fac.GetValue(j, 0) - (double)y.GetValue(j, 0), j, 0);
                        if ((double)delta.GetValue(j, 0) != 0)
                            break;
                    }
                    else
                    {
                        delta.SetValue((double)thresh.GetValue(j, 0), j, 0);
                        break;
                    }
                }
            }


            // In a square system each step takes the sign of the matching F component:
            // FvalueNonNeg - FvalueNeg is +1 where F ≥ 0 and -1 where F < 0.
            if (nF == ny)
            {
                FvalueNonNeg =new double[Fvalue.Length,1];
                FvalueNeg = new double[Fvalue.Length, 1];

                for (int i = 0; i < Fvalue.Length; i++)
                {
                    FvalueNonNeg.SetValue((System.Math.Sign((double)Fvalue.GetValue(i))<0 ? 0 : 1), i, 0);
                    FvalueNeg.SetValue((System.Math.Sign((double)Fvalue.GetValue(i)) >= 0 ? 0 : 1), i, 0);
                }


                delta = Matrix.Matrix.productM(Matrix.Matrix.subtractionAB(new Array[] { FvalueNonNeg, FvalueNeg }), Matrix.Matrix.Abs(delta), true);
            }

            Array FdelCol;

            // Column i of ydel is y with its i-th component shifted by delta(i).
            Array ydel  = Matrix.Matrix.sumAB(new Array[] { Matrix.Matrix.Repmat(ConvertMass(y, 2), new int[]{1,ny }), Matrix.Matrix.diag(delta, 0) });

            // Column i of Fdel will hold F at the i-th perturbed y.
            Array Fdel = Matrix.Matrix.Zeros(new int[] { nF, ny });

            int nfcalls = 0;

            object[] _parames;

            if (vectvars == null)
            {
                // One evaluation per column with t = Fargs[0], ny calls in all.
                for (int i = 0; i < Fdel.GetLength(1); i++)
                {
                    _parames = new object[] { F, Fargs[0], ConvertMass(Matrix.Matrix.takeCol(ydel, i), 1) };
                    FdelCol = (Array)feval(_parames);
                    for (int r = 0; r < Fdel.GetLength(0); r++)
                    {
                        Fdel.SetValue(FdelCol.GetValue(r), r, i);
                    }
                }

                nfcalls = ny;
            }

            int nfevals = ny;

            Array Fdiff = Matrix.Matrix.subtractionAB(new Array[] { Fdel, Matrix.Matrix.Repmat(ConvertMass(Fvalue, 2), new int[]{ 1,ny }) });
            // Each column is divided by its own delta; e.g. a change of 3e-8 from delta 1e-8 gives
            // the derivative 3.
            Array dFdy = Matrix.Matrix.productM(Fdiff, Matrix.Matrix.diag(Matrix.Matrix.divisionNM(1, delta), 0), false);
            Array Rowmax = Matrix.Matrix.Zeros(new int[] { 1, ny });

            // Difmax(i) is the largest |Fdiff| in column i and Rowmax(i) is its row.
            Array Difmax = max(Fdiff, ny, out Rowmax);

            Array FdelRmIdx, absFvalue, absFvalueRm;

            // FdelRmIdx converts the per-column row of the largest change into linear indices of the
            // column-major Fdel, with column offset nF.
            FdelRmIdx = Matrix.Matrix.sumAB(new Array[] { Matrix.Matrix.productAN(Matrix.Matrix.mtrxNum(0, ny - 1, true, null), (double)nF), Rowmax });
            // Fdel is flattened column by column, so the linear indices in FdelRmIdx point into
            // it.
            List<double> FdelFlat = new List<double>();
            for (int i = 0; i < Fdel.GetLength(1); i++)
            {
                FdelFlat.AddRange(Matrix.Matrix.takeCol(Fdel, i).OfType<double>());
            }

            double[,] absFdelRm = new double[1, FdelRmIdx.Length];
            for (int i = 0; i < absFdelRm.GetLength(1); i++)
            {
                // |F| at the perturbed point, in the row of each column's largest change.
                absFdelRm[0, i] = Math.Abs(FdelFlat.ElementAt(Convert.ToInt16(FdelRmIdx.GetValue(0, i))));
            }

            absFvalue = Matrix.Matrix.Abs(ConvertMass(Fvalue,2));

            // |F| at the base point, in the same rows.
            absFvalueRm = Matrix.Matrix.Converter(ConvertMass(Matrix.Matrix.take(absFvalue, ConvertMass(Rowmax, 1)), 2));

            List<bool> adjustable = new List<bool>();
            for (int i = 0; i < absFvalue.Length; i++)
            {
                // A column can be tuned unless F is zero at the perturbed or base value in its
                // largest-change row; a column that shows no change at all can always be tuned.
                adjustable.Add(!((absFdelRm[0,i]== 0 || (double) absFvalueRm.GetValue(0,i)==0)) || ((double) Difmax.GetValue(0,i)==0));
            }

            if (!fullJacobian)
            {
                for (int i = 0; i < adjustable.Count; i++)
                {
                    // With a pattern, only columns where g is positive stay tunable.
                    adjustable[i] = adjustable[i] && (((double) g.GetValue(i))>0.0); 
                }

            }
            // Fscale stays zero when no column is tunable; otherwise it comes from Matrix.max over
            // |F| at the perturbed and base values in the largest-change rows.
            Array Fscale = new double[absFdelRm.Length];

            if (adjustable.Any(m => m))
            {
                ydel = ConvertMass((Array)y.Clone(),2);
                Fscale = Matrix.Matrix.max(new Array[] { absFdelRm, absFvalueRm });
            }

            // tinyDiff compares each Difmax with br·Fscale; the tunable columns it marks are
            // recomputed below with a larger step.
            Array tinyDiff = Matrix.Matrix.LE(Difmax, Matrix.Matrix.productAN(ConvertMass(Fscale,2), br), true);
            List<int> retryIdx = new List<int>();
            for (int i = 0; i < tinyDiff.Length; i++)
            {
                if(adjustable[i] && (bool)tinyDiff.GetValue(i))
                {
                    retryIdx.Add(i);
                }
            }

            foreach (int s in retryIdx)
            {
                double tmpfac;
                Array del;

                // The retry factor is sqrt(fac) capped at facmax, e.g. fac 1e-8 → 1e-4.
                tmpfac=Math.Min(Math.Sqrt((double)fac.GetValue(s,0)), facmax);
                del = new double[1,1];

                del.SetValue((double)y.GetValue(s, 0) + tmpfac*(double)yscale.GetValue(s) - (double)y.GetValue(s,0),0,0);

                // Skipped when the factor cannot grow, being already at facmax, or when the new
                // step is lost in rounding.
                if ( tmpfac != (double) fac.GetValue(s,0) && (double)del.GetValue(0,0)!=0)
                {
                    if (Fvalue.Length == ny)
                    {
                        // The step takes the sign of F(s), as in the first pass.
                        del.SetValue((((double) Fvalue.GetValue(s)) >= 0 ? Math.Abs((double)del.GetValue(0, 0)) : -Math.Abs((double)del.GetValue(0, 0))), 0, 0);
                    }

                    ydel.SetValue((double)y.GetValue(s,0)+(double)del.GetValue(0,0),s,0);

                    // The perturbed vector goes into the differentiated slot of Fargs and stays
                    // there, so the caller's Fargs array is changed; with two arguments the vector
                    // is flattened before the call.
                    Fargs[diffvar - 1] = ydel;
                    object fdel = Fargs.Length != 2 ? feval(new object[] { F, Fargs }) : feval(new object[] { F, Fargs[0], ConvertMass((Array)Fargs[1],1) });
                    nfevals = nfevals + 1;
                    nfcalls = nfcalls + 1;

                    // Restores component s, so the next retried column perturbs only its own
                    // component.
                    ydel.SetValue((double)y.GetValue(s,0),s,0);

                    Array fdiff = Matrix.Matrix.subtractionAB(new Array[] { ConvertMass((double[]) fdel,2), ConvertMass(Fvalue, 2) });

                    Array dFdyCol = Matrix.Matrix.productAN(fdiff, 1/(double)del.GetValue(0,0)) ;

                    double difmax = fdiff.OfType<double>().Max(m => Math.Abs(m));

                    // rowmax is the first row holding the largest |fdiff|.
                    int rowmax = 0;
                    for (int sp = 0; sp < fdiff.OfType<double>().Count(); sp++)
                    {
                        if(Math.Abs(fdiff.OfType<double>().ElementAt(sp)) == difmax)
                        {
                            rowmax = sp;
                            break;
                        }
                    }

                    // The retried column replaces the old one only when tmpfac times its max norm
                    // is at least the max norm of the old column.
                    if ((tmpfac*Matrix.Matrix.norm(dFdyCol,Double.PositiveInfinity))>=Matrix.Matrix.norm(Matrix.Matrix.takeCol(dFdy,s),Double.PositiveInfinity))
                    {
                        if (fullJacobian)
                        {
                            for (int r = 0; r < dFdy.GetLength(0); r++)
                            {
                                dFdy.SetValue(ConvertMass(dFdyCol,1).GetValue(r), r, s);
                            }
                        }
                        // New factor from the retried difference: below bl·fscale it grows
                        // tenfold, above bu·fscale it shrinks tenfold, otherwise tmpfac is kept,
                        // always within [facmin, facmax].
                        double fscale; fscale=Math.Max(Math.Abs(((double[])fdel)[rowmax]), (double) absFvalue.GetValue(rowmax, 0));

                        if (difmax <= bl*fscale)
                            fac.SetValue(Math.Min(10*tmpfac, facmax), s, 0);

                        else if (difmax > bu*fscale)
                            fac.SetValue(Math.Max(0.1*tmpfac, facmin), s, 0);

                        else
                            fac.SetValue(tmpfac,s,0);
                    }
                }

            }

            // Tunable columns whose change is small but not tiny get ten times their factor for
            // the next call, up to facmax.
            Array smallDiff = Matrix.Matrix.LE(Difmax, Matrix.Matrix.productAN(ConvertMass(Fscale, 2), bl), true);
            List<int> adjustIdx = new List<int>();
            for (int i = 0; i < smallDiff.Length; i++)
			{
                if (adjustable[i] && (bool)tinyDiff.GetValue(i) == false && (bool)smallDiff.GetValue(i))
                    adjustIdx.Add(i);
			}

            if (0 !=adjustIdx.Count)
            {
                foreach (int l in adjustIdx)
                {
                    int sdi = l;
                    // fac may be a vector, a 1×n row or an n×1 column, and each shape is written
                    // with matching indices.
                    if (fac.Rank == 1)
                        fac.SetValue(Math.Min(10 * (double)ConvertMass(fac, 1).GetValue(sdi), facmax), sdi);
                    else if (fac.GetLength(0) == 1)
                        fac.SetValue(Math.Min(10 * (double)ConvertMass(fac, 1).GetValue(sdi), facmax), 0, sdi);
                    else
                        fac.SetValue(Math.Min(10 * (double)ConvertMass(fac, 1).GetValue(sdi), facmax), sdi, 0);
                }

            }


            // Columns whose change exceeds bu·Fscale get a tenth of their factor, down to facmin.
            Array largeDiff = ConvertMass(Matrix.Matrix.Gt(Difmax, Matrix.Matrix.productAN(ConvertMass(Fscale, 2) , bu), true), 1);

            adjustIdx = new List<int>();
			for (int i = 0; i < largeDiff.Length; i++)
			 {
                if (adjustable[i] && (bool)largeDiff.GetValue(i))
                    adjustIdx.Add(i);

			 }
            if (0 !=adjustIdx.Count)
            {
                foreach (int l in adjustIdx)
                {
                    int sdi = l;
                    if (fac.Rank == 1)
                        fac.SetValue(Math.Max(0.1 * (double)ConvertMass(fac, 1).GetValue(sdi), facmin), sdi);
                    else if (fac.GetLength(0) == 1)
                        fac.SetValue(Math.Max(0.1 * (double)ConvertMass(fac, 1).GetValue(sdi), facmin), 0, sdi);
                    else
                        fac.SetValue(Math.Max(0.1 * (double)ConvertMass(fac, 1).GetValue(sdi), facmin), sdi, 0);
                }

            }

            // fac is both stored in options and returned, so the solver can hand it back on the
            // next call.
            options.fac = fac;
            parames.SetValue(dFdy,0);
            parames.SetValue(fac,1);
            parames.SetValue(nfevals,2);
            parames.SetValue(nfcalls,3);

            return;
        }

        /// <summary>
        /// Returns 0.0 and does nothing else; ode15s calls it before returning after a failure.
        /// </summary>
        internal object odefinalize()
        {
            return 0d;
        }

        /// <summary>
        /// Combines its arguments into one array. All doubles give a vector of them, and all arrays
        /// are joined side by side as columns. Doubles mixed with one-dimensional arrays are
        /// flattened into one vector in argument order, and any other mix returns a one-element
        /// zero array.
        /// </summary>
        internal Array generateMatrx(params object[] parames)
        {
            bool is_rank1 = false;
            bool is_rank2 = false;
            bool only_one_atype = false;

            // Type names are compared, so only boxed double values count as scalars.
            if (parames.All(m => m.GetType().Name.Equals("Double")))
                is_rank1 = true;

            // An argument counts as an array when its type or its base type is named Array, which
            // covers double[] and double[,].
            var arrays = parames.Where(m => m.GetType().Name.Equals("Array") || m.GetType().BaseType.Name.Equals("Array"));
            var doubles = parames.Where(m =>! m.GetType().Name.Equals("Array") && !m.GetType().BaseType.Name.Equals("Array"));

            if (parames.Count(m => m.GetType().Name.Equals("Array") || m.GetType().BaseType.Name.Equals("Array")) != 0)
                if(arrays.Count() != 0 && doubles.Count() != 0)
                    if (arrays.Count(m => ((Array)m).Rank == 1) == arrays.Count() && doubles.Count(m => m.GetType().Name.Equals("Double")) == doubles.Count()) 
                    {
                        is_rank1 = true;
                        only_one_atype = true;
                    }
            if (parames.All(m => m.GetType().Name.Equals("Array") || m.GetType().BaseType.Name.Equals("Array")))
                is_rank2 = true;
            if(!is_rank1 && !is_rank2)
                return new double[1];

            if(is_rank1 && !only_one_atype)
            {
                Array result = new double[parames.Length];
                for (int i = 0; i < parames.Length; i++)
			    {
			        result.SetValue(parames.GetValue(i),i);
			    }
                return result;
            }
            else if(is_rank2)
            {
                parames.Select(m => (Array)ConvertMass((Array)m, 2));
                // Column counts are summed over all arguments and rows come from the first
                // argument, so every argument must be a two-dimensional array with that many rows.
                int columns = parames.Sum(m => ((Array)m).GetLength(1));
                Array result = new double[((Array)parames[0]).GetLength(0), parames.Sum(m => ((Array)m).GetLength(1))];
                int c = 0;
                for (int i = 0; i < parames.Length; i++)
                {
                    for (int j = 0; j < ((Array)parames.ElementAt(i)).GetLength(1); j++)
				    {
                        for (int k = 0; k < ((Array)parames.ElementAt(i)).GetLength(0); k++)
				        {
                            // Column j of argument i goes to result column c, which keeps counting
                            // across arguments; e.g. a 2×1 and a 2×2 give a 2×3 result.
                            result.SetValue(((Array)parames.GetValue(i)).GetValue(k, j), k, c);
				        }
                        c++;
				    }
                }
                return result;
            }
            else
            {
                List<double> values = new List<double>();
                for (int i = 0; i < parames.Length; i++)
			    {
                    if (parames.GetValue(i).GetType().Name.Equals("Double"))
                        values.Add((double)parames.GetValue(i));
                    else
                    {
                        for (int j = 0; j < ((Array)parames.GetValue(i)).Length; j++)
				        {
			                // Each array is flattened in its own enumeration order, which for a
			                // two-dimensional array runs row by row.
			                values.Add(((Array)parames.GetValue(i)).OfType<double>().ElementAt(j));
				        }
                    }
			    }
                return values.ToArray();
            }
        }

        /// <summary>
        /// Elementwise maximum. Two scalars give a scalar, and a scalar with an array gives the
        /// array with every element raised to at least the scalar. Two arrays of equal length give
        /// their elementwise maximum, and unequal lengths return a one-element zero array.
        /// </summary>
        internal object max(object _a, object _b)
        {
            Type _type = typeof(System.Array);
            // True for array types such as double[] and false for a boxed double.
            bool _a_array = !(_a.GetType().Name.Equals("Double") || _a.GetType() == _type || _a.GetType().BaseType != _type) || (!_a.GetType().Name.Equals("Double") && _a.GetType() == _type);
            bool _b_array = !(_b.GetType().Name.Equals("Double") || _b.GetType() == _type || _b.GetType().BaseType != _type) || (!_b.GetType().Name.Equals("Double") && _b.GetType() == _type);

            if(!_a_array && !_b_array)
                return Math.Max((double)_a,(double)_b);

            else if(_a_array != _b_array)
            {
                double a = 0;
                Array b;
                Array result;

                b = new double[1];
                if(_a.GetType().Name.Equals("Double") && _b_array)
                {
                    b = (Array)((Array)_b).Clone();
                    a = (double)_a;
                }
                if(_a_array && _b.GetType().Name.Equals("Double"))
                {
                    b = (Array)((Array)_a).Clone();
                    a = (double)_b;
                }
                // The result keeps the shape of the array operand, one- or two-dimensional.
                result = b.Rank == 1 ? Array.CreateInstance(typeof(double), b.Length) : Array.CreateInstance(typeof(double), b.GetLength(0), b.GetLength(1));
                if (b.Rank == 1)
                {
                    for (int i = 0; i < result.GetLength(0); i++)
                    {
                        result.SetValue(Math.Max(a, (double)b.GetValue(i)), i);
                    }
                }
                if(b.Rank == 2)
                {
                    for (int i = 0; i < result.GetLength(0); i++)
                    {
                        for (int j = 0; j < result.GetLength(1); j++)
                        {
                            result.SetValue(Math.Max(a, (double)b.GetValue(i,j)), i, j);
                        }
                    }
                }

                return result;

            }
            else
            {
                Array _A = _a as Array;
                Array _B = _b as Array;

                if(_A.Length!=_B.Length)
                {
                    return new double[1];
                }
                else
                {
                    // If either array is one-dimensional both are flattened, so a vector and an
                    // n×1 column are compared element by element, e.g. |y| against thresh in
                    // odenumjac.
                    if (_A.Rank == 1 || _B.Rank == 1)
                    {
                            _A = _A.OfType<double>().ToArray();
                            _B = _B.OfType<double>().ToArray();
                    }

                    Array result = new double[_A.Length];

                    if(_A.Rank == 1)
                    {
                        for (int i = 0; i < result.GetLength(0); i++)	
                        {
                            result.SetValue(Math.Max((double)_A.GetValue(i), (double)_B.GetValue(i)),i);
                        }
                        return result;
                    }
                    else
                    {
                        for (int i = 0; i < result.GetLength(0); i++)	
                        {
                            for (int j = 0; j < result.GetLength(1); j++)
                            {
                                result.SetValue(Math.Max((double)_A.GetValue(i,j), (double)_B.GetValue(i,j)),i,j);
                            }
                        }
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Column maxima of |A| as a 1×ny row, with each one's row index in Rowmax; e.g. the column
        /// (-3, 2) gives 3 at row 0.
        /// </summary>
        internal Array max(Array A, int ny, out Array Rowmax)
        {
            int[] rowmax = new[] { 1, ny };
            Rowmax = Matrix.Matrix.Zeros(rowmax);
            rowmax = new[] { 1, ny };

            Array mx = Matrix.Matrix.Zeros(rowmax);
            for (int i = 0; i < A.GetLength(0); i++)
            {
                var column = Matrix.Matrix.takeCol(A, i).OfType<double>();

                double colMax = 0.0;
                int rowOfMax = 0;

                // Only values strictly above the current maximum replace it, so ties keep the
                // earliest row and an all-zero column reports 0 at row 0.
                for (int r = 0; r < Rowmax.Length; r++)
                    if (Math.Abs(column.ElementAt(r)) > colMax)
                    {
                        colMax = Math.Abs(column.ElementAt(r));
                        rowOfMax = r;
                    }

                mx.SetValue(colMax, 0 , i);
                Rowmax.SetValue(rowOfMax , 0, i);

            }

            return mx;
            
        }

        #region Array reshaping
        /// <summary>
        /// Converts between a vector and a two-dimensional array: rank 2 gives an n×1 column, and
        /// any other rank reads a 1×n row or an n×1 column into a vector. When A already has the
        /// requested rank it is returned as is, not copied.
        /// </summary>
        internal Array ConvertMass(Array A, int rank)
        {
            if (A.Rank == rank)
            {
                return A;
            }
            else
            {
                switch (rank)
                {
                    case 2:

                        // The element type is taken from the first element, so a double array
                        // stays double.
                        Array C = Array.CreateInstance(A.GetValue(0).GetType(), A.Length, 1);
                        for (int i = 0; i < C.GetLength(0); i++)
                        {
                            C.SetValue(A.GetValue(i), i, 0);
                        }
                        return C;

                    default:

                        Array B = Array.CreateInstance(A.GetValue(0, 0).GetType(), A.Length);

                        for (int i = 0; i < B.Length; i++)
                        {
                            // A single row is read along its columns and otherwise the first
                            // column is read; e.g. a 1×3 row (a, b, c) becomes the vector (a, b,
                            // c).
                            B.SetValue(A.GetLength(0) == 1 ? A.GetValue(0, i) : A.GetValue(i, 0), i);
                        }
                        return B;
                }
            }
        }
        #endregion
        #endregion
    }
}
