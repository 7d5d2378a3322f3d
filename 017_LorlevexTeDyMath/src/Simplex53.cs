/*
 * Minimizes a function of several variables with a Nelder-Mead simplex that keeps every vertex
 * within a tolerance phi of a constraint-violation measure. Optimize builds a regular simplex
 * around the estimate, applies reflection, expansion, contraction and shrink steps to the target,
 * and after each step lowers phi to the mean vertex distance from the simplex center, so the
 * allowed violation narrows as the simplex shrinks. ToFeasible is the shared repair step: a point
 * whose violation exceeds phi is pulled back by an inner simplex search on the violation alone.
 * Simplex53CalcOptions supplies the coefficients, initial size, stopping limits and an optional
 * logger.
 */
using System.Linq;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy.Math
{
    /// <summary>
    /// Минимизация методом скользящего допуска (деформируемый многогранник Нелдера-Мида с
    /// ограничениями): точка допустима, если глобальный критерий нарушения ограничений
    /// (0 в допустимой области) не больше критерия допуска Ф. Ф убывает вместе с размером
    /// многогранника; недопустимая точка сдвигается минимизацией глобального критерия.
    /// </summary>
    public class Simplex53
    {
        /// <summary>
        /// Функция n переменных
        /// </summary>
        public delegate double NFunction(double[] x);

        /// <summary>
        /// Запись хода расчета
        /// </summary>
        public delegate void LogFunction(string message);

        private readonly NFunction _target;
        /// <summary>
        /// May be null, in which case Violation returns 0 and every point counts as feasible.
        /// </summary>
        private readonly NFunction _globalCriteria;
        private readonly int _dimension;
        /// <summary>
        /// Vertex length follows the estimate's length, so it should hold _dimension values.
        /// </summary>
        private readonly double[] _estimate;
        /// <summary>
        /// Read at the start of each Optimize call, so SetOptions or edits through GetOptions
        /// affect the next run.
        /// </summary>
        private Simplex53CalcOptions _options;
        private int _iter;

        /// <summary>
        /// Метка расчета в журнале
        /// </summary>
        public string tag;

        /// <param name="target">Минимизируемая функция</param>
        /// <param name="globalCriteria">Глобальный критерий нарушения ограничений (0 - ограничения выполнены)</param>
        /// <param name="dimension">Размерность задачи</param>
        /// <param name="estimate">Начальное приближение</param>
        /// <param name="options">Параметры метода (null - по умолчанию)</param>
        public Simplex53(NFunction target, NFunction globalCriteria, int dimension, double[] estimate, Simplex53CalcOptions options)
        {
            _target = target;
            _globalCriteria = globalCriteria;
            _dimension = dimension;
            _estimate = estimate;
            _options = options ?? new Simplex53CalcOptions();
        }

        public Simplex53CalcOptions GetOptions()
        {
            return _options;
        }

        public void SetOptions(Simplex53CalcOptions options)
        {
            _options = options ?? new Simplex53CalcOptions();
        }

        /// <summary>
        /// Число итераций последнего расчета
        /// </summary>
        public int GetIter()
        {
            return _iter;
        }

        /// <summary>
        /// Поиск минимума
        /// </summary>
        /// <param name="fmin">Значение функции в найденной точке</param>
        /// <returns>Найденная точка</returns>
        public double[] Optimize(out double fmin)
        {
            int n = _dimension;
            double t = _options.T.Value, alpha = _options.A.Value, gamma = _options.G.Value, beta = _options.B.Value;

            // Начальный правильный многогранник с ребром t
            double d1 = t / (n * System.Math.Sqrt(2)) * (System.Math.Sqrt(n + 1) + n - 1);
            // d1 and d2 give a regular simplex with edge t: for n = 2 and t = 0.1, d1 ≈ 0.0966 and
            // d2 ≈ 0.0259, and every pair of vertices lies 0.1 apart.
            double d2 = t / (n * System.Math.Sqrt(2)) * (System.Math.Sqrt(n + 1) - 1);
            var x = new double[n + 1][];
            var f = new double[n + 1];
            for (int i = 0; i <= n; i++)
                x[i] = _estimate.Select((v, j) => i == 0 ? v : v + (j == i - 1 ? d1 : d2)).ToArray();
            // The tolerance starts at twice the edge, so initial vertices need repair only if
            // their violation exceeds 2t.
            double phi = 2 * t;
            for (int i = 0; i <= n; i++)
                f[i] = _target(x[i] = ToFeasible(x[i], phi));

            _iter = 0;
            while (_iter < _options.MaxIterCount.Value)
            {
                _iter++;
                // h indexes the worst vertex and l the best; s, found next, is the worst of the
                // rest, that is, the second worst.
                int h = 0, l = 0;
                for (int i = 1; i <= n; i++)
                {
                    if (f[i] > f[h]) h = i;
                    if (f[i] < f[l]) l = i;
                }
                int s = l;
                for (int i = 0; i <= n; i++)
                    if (i != h && f[i] > f[s]) s = i;
                var c = Centroid(x, h);

                // Reflection mirrors the worst vertex through the centroid of the others (alpha =
                // 1 gives c - (x[h] - c)); every trial point is repaired before it is evaluated.
                var xr = ToFeasible(Move(c, x[h], -alpha), phi);
                double fr = _target(xr);
                if (fr < f[l])
                {
                    // Растяжение
                    var xe = ToFeasible(Move(c, xr, gamma), phi);
                    double fe = _target(xe);
                    // Expansion keeps whichever of the stretched and reflected points is lower.
                    if (fe < fr) { x[h] = xe; f[h] = fe; }
                    else { x[h] = xr; f[h] = fr; }
                }
                else if (fr <= f[s])
                {
                    // A reflection no worse than the second worst simply replaces the worst
                    // vertex.
                    x[h] = xr; f[h] = fr;
                }
                else
                {
                    // A reflection that still beats the worst is accepted first, so the
                    // contraction below moves toward that reflected point rather than the old
                    // vertex.
                    if (fr < f[h]) { x[h] = xr; f[h] = fr; }
                    // Сжатие, при неудаче - редукция к лучшей вершине
                    var xk = ToFeasible(Move(c, x[h], beta), phi);
                    double fk = _target(xk);
                    // If contraction fails too, every vertex except the best moves halfway toward
                    // it and is re-evaluated.
                    if (fk < f[h]) { x[h] = xk; f[h] = fk; }
                    else
                        for (int i = 0; i <= n; i++)
                            if (i != l) f[i] = _target(x[i] = ToFeasible(Move(x[l], x[i], 0.5), phi));
                }

                // Критерий допуска: среднее расстояние вершин от центра многогранника
                var center = Centroid(x, -1);
                // phi never grows: it becomes the smaller of its old value and the mean distance
                // of the vertices from the center of all of them (Centroid with -1 skips none).
                phi = System.Math.Min(phi, x.Sum(xi => Distance(xi, center)) / (n + 1));
                // Vertices that the tighter phi now makes infeasible are repaired and
                // re-evaluated.
                for (int i = 0; i <= n; i++)
                    if (Violation(x[i]) > phi)
                        f[i] = _target(x[i] = ToFeasible(x[i], phi));
                // The run stops when phi falls below Eps, meaning the simplex has collapsed, or
                // after MaxIterCount iterations.
                if (phi < _options.Eps.Value)
                    break;
                if (_iter % 1000 == 0)
                    Log(string.Format("итерация {0}: f = {1}, Ф = {2}", _iter, f.Min(), phi));
            }

            // The best vertex is searched again because repairs after the last step may have
            // changed the values.
            int best = 0;
            for (int i = 1; i <= n; i++)
                if (f[i] < f[best]) best = i;
            fmin = f[best];
            Log(string.Format("итераций {0}: f = {1}, Ф = {2}", _iter, fmin, phi));
            return x[best];
        }

        private void Log(string message)
        {
            // A null tag is concatenated as an empty prefix; nothing is written unless LogFun is
            // set.
            if (_options.LogFun != null)
                _options.LogFun(tag + message);
        }

        private double Violation(double[] x)
        {
            return _globalCriteria == null ? 0 : _globalCriteria(x);
        }

        /// <summary>
        /// Сдвигает точку, пока нарушение ограничений больше <paramref name="phi"/>:
        /// многогранник Нелдера-Мида по глобальному критерию
        /// </summary>
        private double[] ToFeasible(double[] x0, double phi)
        {
            double v0 = Violation(x0);
            // A point already within phi is returned as the same array, without a copy.
            if (v0 <= phi)
                return x0;
            int n = x0.Length;
            var x = new double[n + 1][];
            var v = new double[n + 1];
            for (int i = 0; i <= n; i++)
            {
                x[i] = (double[])x0.Clone();
                // The current violation v0 is the step size: vertex i shifts coordinate i-1 by v0,
                // so larger violations start with a larger inner simplex.
                if (i > 0) x[i][i - 1] += v0;
                v[i] = Violation(x[i]);
            }
            // At most 200(n+1) inner iterations, for example 600 for n = 2, with fixed
            // coefficients 1, 2 and 0.5.
            for (int iter = 0; iter < 200 * (n + 1); iter++)
            {
                int h = 0, l = 0;
                for (int i = 1; i <= n; i++)
                {
                    if (v[i] > v[h]) h = i;
                    if (v[i] < v[l]) l = i;
                }
                // Stops once the best vertex is within phi or all violations agree to 1e-15; in
                // the latter case or at the iteration limit the returned point can still exceed
                // phi.
                if (v[l] <= phi || v[h] - v[l] <= 1e-15)
                    break;
                var c = Centroid(x, h);
                var xr = Move(c, x[h], -1);
                double vr = Violation(xr);
                if (vr < v[l])
                {
                    var xe = Move(c, xr, 2);
                    double ve = Violation(xe);
                    if (ve < vr) { x[h] = xe; v[h] = ve; } else { x[h] = xr; v[h] = vr; }
                }
                else if (vr < v[h])
                {
                    // The inner search accepts any reflection better than the worst vertex, a
                    // simpler test than the outer loop's second-worst check.
                    x[h] = xr; v[h] = vr;
                }
                else
                {
                    var xk = Move(c, x[h], 0.5);
                    double vk = Violation(xk);
                    if (vk < v[h]) { x[h] = xk; v[h] = vk; }
                    else
                        for (int i = 0; i <= n; i++)
                            if (i != l) v[i] = Violation(x[i] = Move(x[l], x[i], 0.5));
                }
            }
            // Returns the vertex with the least violation, not necessarily one within phi.
            int best = 0;
            for (int i = 1; i <= n; i++)
                if (v[i] < v[best]) best = i;
            return x[best];
        }

        /// <summary>
        /// Центр вершин, кроме вершины <paramref name="except"/>
        /// </summary>
        private static double[] Centroid(double[][] x, int except)
        {
            // count tracks the included vertices, so except = -1 averages all of them and an index
            // averages the rest.
            int n = x[0].Length, count = 0;
            var c = new double[n];
            for (int i = 0; i < x.Length; i++)
            {
                if (i == except) continue;
                count++;
                for (int j = 0; j < n; j++) c[j] += x[i][j];
            }
            return c.Select(v => v / count).ToArray();
        }

        /// <summary>
        /// c + k·(p - c)
        /// </summary>
        private static double[] Move(double[] c, double[] p, double k)
        {
            // k = -1 reflects p through c, 0.5 takes the midpoint, and 2 doubles the distance from
            // c.
            return c.Select((v, j) => v + k * (p[j] - v)).ToArray();
        }

        private static double Distance(double[] a, double[] b)
        {
            return System.Math.Sqrt(a.Select((v, j) => (v - b[j]) * (v - b[j])).Sum());
        }
    }

    /// <summary>
    /// Параметры метода скользящего допуска <see cref="Simplex53"/>
    /// </summary>
    public class Simplex53CalcOptions : CalcMethodOptions
    {
        public Simplex53CalcOptions(string id = "Simplex53CalcOptions", string label = null)
            : base(id, label)
        {
            // Defaults are the usual Nelder-Mead coefficients (reflection 1, expansion 2,
            // contraction 0.5); the Id strings are the keys CalcMethodOptions matches when reading
            // values back from XML.
            T = new PScalar<double>("T", "Размер начального многогранника") { Value = 0.1 };
            A = new PScalar<double>("A", "Коэффициент отражения") { Value = 1 };
            G = new PScalar<double>("G", "Коэффициент растяжения") { Value = 2 };
            B = new PScalar<double>("B", "Коэффициент сжатия") { Value = 0.5 };
            Eps = new PScalar<double>("Eps", "Точность по критерию допуска") { Value = 1e-8 };
            MaxIterCount = new PScalar<int>("MaxIterCount", "Максимальное число итераций") { Value = 30000 };
            Add(T, A, G, B, Eps, MaxIterCount);
        }

        public PScalar<double> T { get; private set; }
        public PScalar<double> A { get; private set; }
        public PScalar<double> G { get; private set; }
        public PScalar<double> B { get; private set; }
        public PScalar<double> Eps { get; private set; }
        public PScalar<int> MaxIterCount { get; private set; }

        /// <summary>
        /// Запись хода расчета (не сохраняется)
        /// </summary>
        public Simplex53.LogFunction LogFun { get; set; }
    }
}
