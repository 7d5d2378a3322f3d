// stubs/alglib: a small working replacement of the ALGLIB library, written from its callers
// (010 AlgLibOptim.cs), not from the library. This file: the minbleic* calls, minimisation of a smooth
// function under linear constraints C·x (>=, =, <=) d from a numerical gradient. Method: a start point
// made feasible by a least-distance problem (NNLS), then an active-set quasi-Newton (BFGS) method in
// the null space of the working constraints, with a bracketing line search; the outer iterations drop
// working inequalities whose Lagrange multipliers are negative. Derivatives are differences with step
// diffstep taken along the face (so active bounds are never crossed), and for a multiplier along the
// direction that leaves its constraint. Linear algebra is MathNet.Numerics'.
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

/// <summary>
/// Замена библиотеки ALGLIB: только вызываемые программой процедуры
/// </summary>
public partial class alglib
{
    /// <summary>
    /// Функция n переменных: записывает в func значение в точке arg
    /// </summary>
    public delegate void ndimensional_func(double[] arg, ref double func, object obj);

    /// <summary>
    /// Отчёт о шаге оптимизации: текущая точка и значение функции
    /// </summary>
    public delegate void ndimensional_rep(double[] arg, double func, object obj);

    /// <summary>
    /// Состояние оптимизатора BLEIC
    /// </summary>
    public class minbleicstate
    {
        internal double[] x;
        internal double diffstep;
        internal double[,] c = new double[0, 0];
        internal int[] ct = new int[0];
        internal double epsg, epsf, epsx, epso, epsi;
        internal int inner, outer;
    }

    /// <summary>
    /// Отчёт оптимизатора BLEIC
    /// </summary>
    public class minbleicreport
    {
        /// <summary>
        /// Число внутренних итераций (шагов)
        /// </summary>
        public int inneriterationscount;
        /// <summary>
        /// Число внешних итераций (смен рабочего набора ограничений)
        /// </summary>
        public int outeriterationscount;
    }

    /// <summary>
    /// Создание оптимизатора с численным градиентом
    /// </summary>
    /// <param name="x">Начальная точка (может нарушать ограничения)</param>
    /// <param name="diffstep">Шаг численного дифференцирования</param>
    /// <param name="state">Состояние</param>
    public static void minbleiccreatef(double[] x, double diffstep, out minbleicstate state)
    {
        state = new minbleicstate { x = (double[])x.Clone(), diffstep = diffstep };
    }

    /// <summary>
    /// Линейные ограничения: строка k — c[k,0..n-1]·x (ct[k]&gt;0: &gt;=, 0: =, &lt;0: &lt;=) c[k,n]
    /// </summary>
    public static void minbleicsetlc(minbleicstate state, double[,] c, int[] ct)
    {
        state.c = (double[,])c.Clone();
        state.ct = (int[])ct.Clone();
    }

    /// <summary>
    /// Условия останова внутренних итераций: норма проекции градиента, относительное изменение функции, длина шага (0 — не проверять)
    /// </summary>
    public static void minbleicsetinnercond(minbleicstate state, double epsg, double epsf, double epsx)
    {
        state.epsg = epsg;
        state.epsf = epsf;
        state.epsx = epsx;
    }

    /// <summary>
    /// Условия внешних итераций: epsx — сдвиг точки за внешнюю итерацию, при котором снятие ограничения считается бесполезным;
    /// epsi — допуск, в пределах которого неравенство считается активным в начальной точке
    /// </summary>
    public static void minbleicsetoutercond(minbleicstate state, double epsx, double epsi)
    {
        state.epso = epsx;
        state.epsi = epsi;
    }

    /// <summary>
    /// Минимизация функции func при заданных ограничениях
    /// </summary>
    /// <param name="state">Состояние</param>
    /// <param name="func">Функция</param>
    /// <param name="rep">Отчёт о каждом шаге (может быть null)</param>
    /// <param name="obj">Передаётся в func и rep</param>
    public static void minbleicoptimize(minbleicstate state, ndimensional_func func, ndimensional_rep rep, object obj)
    {
        new bleicsolver(state, func, rep, obj).run();
    }

    /// <summary>
    /// Результат оптимизации: найденная точка и отчёт
    /// </summary>
    public static void minbleicresults(minbleicstate state, out double[] x, out minbleicreport rep)
    {
        x = (double[])state.x.Clone();
        rep = new minbleicreport { inneriterationscount = state.inner, outeriterationscount = state.outer };
    }

    /// <summary>
    /// Строки матрицы (рабочий набор ограничений): ранг, базис ядра, псевдорешения через сингулярное разложение
    /// </summary>
    private sealed class rowspace
    {
        private readonly Matrix<double> _u, _vt;
        private readonly double[] _s;
        public readonly int Rank;
        /// <summary>Ортонормированный базис ядра (n×(n-Rank))</summary>
        public readonly Matrix<double> Null;

        public rowspace(IList<double[]> rows, int n)
        {
            if (rows.Count == 0)
            {
                _s = new double[0];
                Null = Matrix<double>.Build.DenseIdentity(n);
                return;
            }
            var svd = Matrix<double>.Build.DenseOfRowArrays(rows).Svd(true);
            _u = svd.U;
            _vt = svd.VT;
            _s = svd.S.ToArray();
            // rows are normalised, so an absolute cut tells dependent rows apart
            while (Rank < _s.Length && _s[Rank] > 1e-10)
                Rank++;
            Null = Matrix<double>.Build.Dense(n, n - Rank, (i, j) => _vt[Rank + j, i]);
        }

        /// <summary>Направление p наименьшей нормы с A·p = e_i: сходит с i-го ограничения, оставляя прочие</summary>
        public double[] Leave(int i)
        {
            var p = new double[_vt.ColumnCount];
            for (int k = 0; k < Rank; k++)
                for (int j = 0; j < p.Length; j++)
                    p[j] += _u[i, k] / _s[k] * _vt[k, j];
            return p;
        }
    }

    /// <summary>
    /// Решатель: допустимая начальная точка, затем метод активного набора с BFGS
    /// </summary>
    private sealed class bleicsolver
    {
        private readonly minbleicstate _st;
        private readonly ndimensional_func _func;
        private readonly ndimensional_rep _rep;
        private readonly object _obj;
        private readonly int _n;
        // normalised constraints a·x >= b (inequalities) or a·x = b (equalities)
        private readonly List<double[]> _a = new List<double[]>();
        private readonly List<double> _b = new List<double>();
        private readonly List<bool> _eq = new List<bool>();
        private bool[] _active;
        private List<int> _work;
        private rowspace _ws;
        private Matrix<double> _bfgs;
        private bool _scaled;
        private int _innerCap;

        public bleicsolver(minbleicstate st, ndimensional_func func, ndimensional_rep rep, object obj)
        {
            _st = st;
            _func = func;
            _rep = rep;
            _obj = obj;
            _n = st.x.Length;
            for (int k = 0; k < st.c.GetLength(0); k++)
            {
                double sign = st.ct[k] < 0 ? -1 : 1;
                var a = new double[_n];
                for (int j = 0; j < _n; j++)
                    a[j] = sign * st.c[k, j];
                double norm = Math.Sqrt(dot(a, a));
                // a zero row constrains nothing the method could change
                if (norm == 0)
                    continue;
                for (int j = 0; j < _n; j++)
                    a[j] /= norm;
                _a.Add(a);
                _b.Add(sign * st.c[k, _n] / norm);
                _eq.Add(st.ct[k] == 0);
            }
        }

        public void run()
        {
            _st.inner = _st.outer = 0;
            // with inconsistent constraints the start point is handed back unchanged
            double[] x = feasiblestart(_st.x);
            if (x == null)
                return;
            double tolAct = _st.epsi > 0 ? _st.epsi : 1e-12;
            _active = new bool[_a.Count];
            _work = Enumerable.Range(0, _a.Count).Where(k => _eq[k]).ToList();
            _ws = new rowspace(_work.Select(k => _a[k]).ToList(), _n);
            for (int k = 0; k < _a.Count; k++)
                if (!_eq[k] && residual(k, x) <= tolAct && independent(k))
                    activate(k);
            // put x exactly on its working constraints
            var onto = new double[_n];
            for (int i = 0; i < _work.Count; i++)
                onto = axpy(onto, -residual(_work[i], x), _ws.Leave(i));
            x = axpy(x, 1, onto);
            _bfgs = Matrix<double>.Build.DenseIdentity(_n);
            _innerCap = 1000 * (_n + 1);
            double f = eval(x);
            var tabu = new HashSet<int>();
            int dropped = -1;
            int outerCap = 10 * (_a.Count + _n) + 10;
            while (_st.outer < outerCap)
            {
                _st.outer++;
                var xStart = (double[])x.Clone();
                innerloop(ref x, ref f);
                if (norm(sub(x, xStart)) > _st.epso)
                    tabu.Clear();
                else if (dropped >= 0)
                    tabu.Add(dropped);
                // multipliers of the working inequalities, the slope of f along the direction that leaves
                // each one; a negative one lets f fall off that face
                dropped = -1;
                double worst = -_st.epsg;
                for (int i = 0; i < _work.Count; i++)
                {
                    if (_eq[_work[i]] || tabu.Contains(_work[i]))
                        continue;
                    var p = _ws.Leave(i);
                    double lambda = (eval(axpy(x, _st.diffstep, p)) - f) / _st.diffstep;
                    if (lambda < worst)
                    {
                        worst = lambda;
                        dropped = _work[i];
                    }
                }
                if (dropped < 0)
                    break;
                _active[dropped] = false;
                _work.Remove(dropped);
                _ws = new rowspace(_work.Select(k => _a[k]).ToList(), _n);
            }
            _st.x = x;
        }

        /// <summary>Минимизация на грани рабочего набора; блокирующие неравенства добавляются в набор</summary>
        private void innerloop(ref double[] x, ref double f)
        {
            var zg = grad(x, f);
            while (_st.inner < _innerCap)
            {
                var z = _ws.Null;
                if (z.ColumnCount == 0)
                    return;
                var pg = (z * zg).ToArray();
                if (norm(pg) <= _st.epsg)
                    return;
                double[] d;
                try
                {
                    var bz = z.TransposeThisAndMultiply(_bfgs * z);
                    d = (z * bz.Cholesky().Solve(-zg)).ToArray();
                }
                catch (ArgumentException)
                {
                    d = null;
                }
                double gd = d == null ? 0 : dot(pg, d);
                if (!(gd < 0))
                {
                    d = pg.Select(v => -v).ToArray();
                    gd = -dot(pg, pg);
                    if (!(gd < 0))
                        return;
                }
                // ratio test against the inequalities outside the working set
                double amax = double.PositiveInfinity;
                int block = -1;
                double dn = norm(d);
                for (int k = 0; k < _a.Count; k++)
                {
                    if (_eq[k] || _active[k])
                        continue;
                    double ad = dot(_a[k], d);
                    if (ad >= -1e-14 * dn)
                        continue;
                    double step = Math.Max(residual(k, x), 0) / -ad;
                    if (step < amax)
                    {
                        amax = step;
                        block = k;
                    }
                }
                if (amax <= 0)
                {
                    activate(block);
                    zg = grad(x, f);
                    continue;
                }
                double fn;
                double alpha = linesearch(x, d, f, amax, out fn);
                Vector<double> zgn = null;
                // where f no longer tells the points apart, the slope along d from the gradient still does
                if (alpha <= 0)
                    alpha = slopestep(x, d, f, gd, amax, z, out fn, out zgn);
                if (alpha <= 0)
                {
                    // a worn-out Hessian estimate gets one restart from the gradient before giving up
                    if (!_scaled)
                        return;
                    _bfgs = Matrix<double>.Build.DenseIdentity(_n);
                    _scaled = false;
                    continue;
                }
                var xn = axpy(x, alpha, d);
                if (zgn == null)
                    zgn = grad(xn, fn);
                update(sub(xn, x), (z * (zgn - zg)).ToArray());
                _st.inner++;
                if (_rep != null)
                    _rep(xn, fn, _obj);
                double df = Math.Abs(f - fn);
                double scale = Math.Max(Math.Max(Math.Abs(f), Math.Abs(fn)), 1);
                bool stop = (_st.epsf > 0 && df <= _st.epsf * scale)
                            || (_st.epsx > 0 && alpha * dn <= _st.epsx);
                x = xn;
                f = fn;
                zg = zgn;
                if (alpha == amax && block >= 0)
                {
                    activate(block);
                    zg = grad(x, f);
                }
                if (stop)
                    return;
            }
        }

        /// <summary>Поиск минимума φ(α) = f(x + α·d) на (0, amax]; 0 — убывания не найдено</summary>
        private double linesearch(double[] x, double[] d, double f0, double amax, out double fbest)
        {
            Func<double, double> phi = t => eval(axpy(x, t, d));
            double lo = 0, flo = f0, m = Math.Min(1, amax), fm = phi(m), hi, fhi;
            if (fm < f0)
            {
                // grow the step while f keeps falling, up to the nearest blocking constraint
                while (true)
                {
                    if (m >= amax)
                    {
                        double near = amax - 1e-6 * (amax - lo);
                        double fnear = phi(near);
                        if (fnear >= fm)
                        {
                            fbest = fm;
                            return amax;
                        }
                        hi = m;
                        fhi = fm;
                        m = near;
                        fm = fnear;
                        break;
                    }
                    hi = Math.Min(2 * m, amax);
                    fhi = phi(hi);
                    if (fhi >= fm)
                        break;
                    lo = m;
                    flo = fm;
                    m = hi;
                    fm = fhi;
                }
            }
            else
            {
                // shrink the step until f falls below f0
                double dn = norm(d), xn = norm(x);
                do
                {
                    hi = m;
                    fhi = fm;
                    m *= 0.5;
                    if (m * dn <= 1e-16 * (1 + xn))
                    {
                        fbest = f0;
                        return 0;
                    }
                    fm = phi(m);
                } while (!(fm < f0));
            }
            // refine the bracket lo < m < hi by parabolic steps, golden-section ones where these fail
            for (int it = 0; it < 30 && hi - lo > 1e-4 * m; it++)
            {
                double p = (m - lo) * (fm - fhi), q = (m - hi) * (fm - flo);
                double den = 2 * (p - q);
                double u = den != 0 ? m - ((m - lo) * p - (m - hi) * q) / den : double.NaN;
                double tol = 1e-3 * (hi - lo);
                if (!(u > lo + tol && u < hi - tol) || Math.Abs(u - m) < tol)
                    u = m - lo > hi - m ? m - 0.382 * (m - lo) : m + 0.382 * (hi - m);
                double fu = phi(u);
                if (fu < fm)
                {
                    if (u < m) { hi = m; fhi = fm; } else { lo = m; flo = fm; }
                    m = u;
                    fm = fu;
                }
                else
                {
                    if (u < m) { lo = u; flo = fu; } else { hi = u; fhi = fu; }
                }
            }
            fbest = fm;
            return m;
        }

        /// <summary>
        /// Шаг по наклону φ'(α) = d·∇f(x + α·d), когда значения f неразличимы: шаг min(1, amax) или секущая к нулю наклона,
        /// если наклон по модулю уменьшился, а f не выросла сверх округления; 0 — шага нет
        /// </summary>
        private double slopestep(double[] x, double[] d, double f0, double s0, double amax, Matrix<double> z,
            out double fa, out Vector<double> zga)
        {
            var zd = z.TransposeThisAndMultiply(Vector<double>.Build.DenseOfArray(d));
            double a = Math.Min(1, amax);
            for (int it = 0; it < 2 && a > 0 && a <= amax; it++)
            {
                fa = eval(axpy(x, a, d));
                if (!(fa <= f0 + 1e-13 * Math.Max(Math.Abs(f0), 1)))
                    break;
                zga = grad(axpy(x, a, d), fa);
                double sa = zga * zd;
                if (Math.Abs(sa) < 0.9 * Math.Abs(s0))
                    return a;
                if (!(sa > 0))
                    break;
                a *= s0 / (s0 - sa);
            }
            fa = f0;
            zga = null;
            return 0;
        }

        /// <summary>BFGS-обновление приближения матрицы Гессе шагом s и изменением градиента y на грани</summary>
        private void update(double[] s, double[] y)
        {
            double sy = dot(s, y);
            if (!(sy > 0))
                return;
            if (!_scaled)
            {
                _bfgs = Matrix<double>.Build.DenseIdentity(_n) * (dot(y, y) / sy);
                _scaled = true;
            }
            var sv = Vector<double>.Build.DenseOfArray(s);
            var yv = Vector<double>.Build.DenseOfArray(y);
            var bs = _bfgs * sv;
            double sbs = sv * bs;
            if (!(sbs > 0))
                return;
            _bfgs = _bfgs - bs.OuterProduct(bs) / sbs + yv.OuterProduct(yv) / sy;
        }

        /// <summary>
        /// Допустимая начальная точка: проекция x0 на равенства, затем ближайшая к ней точка, где выполнены
        /// неравенства (задача наименьшего расстояния через NNLS, метод Лоусона–Хансона); null — ограничения несовместны
        /// </summary>
        private double[] feasiblestart(double[] x0)
        {
            var eqRows = Enumerable.Range(0, _a.Count).Where(k => _eq[k]).ToList();
            var inRows = Enumerable.Range(0, _a.Count).Where(k => !_eq[k]).ToList();
            var x = (double[])x0.Clone();
            if (eqRows.Count > 0)
            {
                var e = Matrix<double>.Build.DenseOfRowArrays(eqRows.Select(k => _a[k]));
                var r = eqRows.Select(k => -residual(k, x0)).ToArray();
                x = axpy(x0, 1, lssolve(e, r, 0));
                double bmax = eqRows.Max(k => Math.Abs(_b[k]));
                if (eqRows.Any(k => Math.Abs(residual(k, x)) > 1e-9 * (1 + bmax)))
                    return null;
            }
            if (inRows.All(k => residual(k, x) >= 0))
                return x;
            // min |y| with (G·Z)·y >= h - G·xp, Z the null space of the equalities: y = -r[0..q-1]/r[q],
            // r = E·u - f, u = NNLS(E = [(G·Z)ᵀ; (h - G·xp)ᵀ], f = (0, …, 0, 1))
            var z = new rowspace(eqRows.Select(k => _a[k]).ToList(), _n).Null;
            int q = z.ColumnCount, mi = inRows.Count;
            var em = new double[q + 1, mi];
            for (int i = 0; i < mi; i++)
            {
                var gz = z.TransposeThisAndMultiply(Vector<double>.Build.DenseOfArray(_a[inRows[i]]));
                for (int j = 0; j < q; j++)
                    em[j, i] = gz[j];
                em[q, i] = -residual(inRows[i], x);
            }
            var fv = new double[q + 1];
            fv[q] = 1;
            var u = nnls(em, fv);
            var rr = new double[q + 1];
            for (int j = 0; j <= q; j++)
            {
                rr[j] = -fv[j];
                for (int i = 0; i < mi; i++)
                    rr[j] += em[j, i] * u[i];
            }
            if (norm(rr) < 1e-12 || !(rr[q] < 0))
                return null;
            var y = Vector<double>.Build.Dense(q, j => -rr[j] / rr[q]);
            return axpy(x, 1, (z * y).ToArray());
        }

        /// <summary>Неотрицательный метод наименьших квадратов: min |a·u - f| при u >= 0 (Лоусон–Хансон)</summary>
        private static double[] nnls(double[,] a, double[] f)
        {
            int rows = a.GetLength(0), cols = a.GetLength(1);
            var am = Matrix<double>.Build.DenseOfArray(a);
            var fv = Vector<double>.Build.DenseOfArray(f);
            var u = new double[cols];
            var inP = new bool[cols];
            double tol = 1e-13 * Math.Max(1, am.FrobeniusNorm());
            for (int outer = 0; outer < 3 * cols + 10; outer++)
            {
                var w = am.TransposeThisAndMultiply(fv - am * Vector<double>.Build.DenseOfArray(u));
                int t = -1;
                for (int j = 0; j < cols; j++)
                    if (!inP[j] && w[j] > tol && (t < 0 || w[j] > w[t]))
                        t = j;
                if (t < 0)
                    break;
                inP[t] = true;
                for (int inner = 0; inner < 3 * cols + 10; inner++)
                {
                    var p = Enumerable.Range(0, cols).Where(j => inP[j]).ToArray();
                    var sp = lssolve(Matrix<double>.Build.Dense(rows, p.Length, (i, j) => a[i, p[j]]), f, 0);
                    if (sp.All(v => v > 0))
                    {
                        u = new double[cols];
                        for (int j = 0; j < p.Length; j++)
                            u[p[j]] = sp[j];
                        break;
                    }
                    double alpha = 1;
                    for (int j = 0; j < p.Length; j++)
                        if (sp[j] <= 0)
                            alpha = Math.Min(alpha, u[p[j]] / (u[p[j]] - sp[j]));
                    for (int j = 0; j < p.Length; j++)
                    {
                        u[p[j]] += alpha * (sp[j] - u[p[j]]);
                        if (u[p[j]] <= tol)
                        {
                            u[p[j]] = 0;
                            inP[p[j]] = false;
                        }
                    }
                }
            }
            return u;
        }

        private bool independent(int k)
        {
            return _ws.Null.ColumnCount > 0
                   && _ws.Null.TransposeThisAndMultiply(Vector<double>.Build.DenseOfArray(_a[k])).L2Norm() > 1e-8;
        }

        private void activate(int k)
        {
            _active[k] = true;
            _work.Add(k);
            _ws = new rowspace(_work.Select(i => _a[i]).ToList(), _n);
        }

        private double residual(int k, double[] x)
        {
            return dot(_a[k], x) - _b[k];
        }

        private double eval(double[] x)
        {
            double v = 0;
            _func(x, ref v, _obj);
            return double.IsNaN(v) ? double.PositiveInfinity : v;
        }

        /// <summary>
        /// Численный градиент на грани рабочего набора (в базисе её ядра): центральные разности с шагом diffstep,
        /// односторонние, где f не определена
        /// </summary>
        private Vector<double> grad(double[] x, double fx)
        {
            var z = _ws.Null;
            var g = Vector<double>.Build.Dense(z.ColumnCount);
            double h = _st.diffstep;
            for (int j = 0; j < z.ColumnCount; j++)
            {
                var zj = z.Column(j).ToArray();
                double fp = eval(axpy(x, h, zj)), fm = eval(axpy(x, -h, zj));
                if (double.IsInfinity(fp) && double.IsInfinity(fm))
                    g[j] = 0;
                else if (double.IsInfinity(fp))
                    g[j] = (fx - fm) / h;
                else if (double.IsInfinity(fm))
                    g[j] = (fp - fx) / h;
                else
                    g[j] = (fp - fm) / (2 * h);
            }
            return g;
        }

        private static double dot(double[] a, double[] b)
        {
            double s = 0;
            for (int i = 0; i < a.Length; i++)
                s += a[i] * b[i];
            return s;
        }

        private static double norm(double[] a)
        {
            return Math.Sqrt(dot(a, a));
        }

        private static double[] sub(double[] a, double[] b)
        {
            var r = new double[a.Length];
            for (int i = 0; i < a.Length; i++)
                r[i] = a[i] - b[i];
            return r;
        }

        private static double[] axpy(double[] x, double alpha, double[] d)
        {
            var r = new double[x.Length];
            for (int i = 0; i < x.Length; i++)
                r[i] = x[i] + alpha * d[i];
            return r;
        }
    }
}
