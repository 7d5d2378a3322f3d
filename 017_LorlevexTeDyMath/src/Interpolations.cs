using System.Collections.Generic;
using System.Linq;

namespace Lorlevex.TeDy.Math
{
    /// <summary>
    /// Интерполяция табличных функций
    /// </summary>
    public static class Interpolations
    {
        /// <summary>
        /// Кусочно-линейная интерполяция таблицы <paramref name="xy"/> в точках <paramref name="x"/>.
        /// Вне таблицы продолжаются крайние отрезки; таблица из одной точки дает постоянное значение.
        /// </summary>
        public static IEnumerable<double> LinearInterpolation(IDictionary<double, double> xy, IList<double> x)
        {
            var xs = xy.Keys.OrderBy(k => k).ToArray();
            var result = new List<double>(x.Count);
            foreach (double xi in x)
            {
                if (xs.Length == 1)
                {
                    result.Add(xy[xs[0]]);
                    continue;
                }
                int j = 1;
                while (j < xs.Length - 1 && xs[j] < xi) j++;
                double x0 = xs[j - 1], x1 = xs[j];
                double y0 = xy[x0], y1 = xy[x1];
                result.Add(y0 + (y1 - y0) * (xi - x0) / (x1 - x0));
            }
            return result;
        }
    }

    /// <summary>
    /// Метод продолжения табличной функции <paramref name="xy"/> в точки <paramref name="x"/>
    /// </summary>
    public delegate IList<double> ExtrapolationDelegate(IDictionary<double, double> xy, IList<double> x);

    /// <summary>
    /// Экстраполяция табличных функций
    /// </summary>
    public static class Extrapolations
    {
        /// <summary>
        /// Многочлен наименьших квадратов по таблице <paramref name="xy"/>, вычисленный в точках <paramref name="x"/>.
        /// </summary>
        /// <param name="n">Число коэффициентов многочлена (степень + 1): 2 - линейная функция.
        /// Больше числа точек таблицы не берется.</param>
        public static IList<double> PolynomExtrapolation(IDictionary<double, double> xy, IList<double> x, int n)
        {
            var xs = xy.Keys.ToArray();
            n = System.Math.Max(1, System.Math.Min(n, xs.Length));
            // Аргумент приводится к [-1, 1], чтобы система нормальных уравнений была обусловлена
            double center = xs.Average();
            double half = xs.Max(v => System.Math.Abs(v - center));
            if (half == 0) half = 1;

            var a = new double[n, n];
            var b = new double[n];
            foreach (double xk in xs)
            {
                double u = (xk - center) / half, yk = xy[xk];
                for (int i = 0; i < n; i++)
                {
                    b[i] += Utils.Power(u, i) * yk;
                    for (int j = 0; j < n; j++)
                        a[i, j] += Utils.Power(u, i + j);
                }
            }
            double[] c = null;
            if (!Utils.Gauss(a, b, ref c))
                return x.Select(v => double.NaN).ToList();

            return x.Select(v =>
            {
                double u = (v - center) / half, sum = 0;
                for (int i = n - 1; i >= 0; i--) sum = sum * u + c[i];
                return sum;
            }).ToList();
        }
    }
}
