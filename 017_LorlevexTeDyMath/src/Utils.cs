using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lorlevex.TeDy.Math
{
    /// <summary>
    /// Вспомогательные численные функции
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Точная запись числа: 16 шестнадцатеричных цифр его двоичного представления
        /// </summary>
        public static string Double2HexString(double value)
        {
            return BitConverter.DoubleToInt64Bits(value).ToString("X16", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Число из записи <see cref="Double2HexString"/>
        /// </summary>
        public static double HexString2Double(string hex)
        {
            return BitConverter.Int64BitsToDouble(long.Parse(hex.Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Минимальное значение массива и его (первый) индекс
        /// </summary>
        public static double MinValue(double[] a, out int index)
        {
            index = 0;
            for (int i = 1; i < a.Length; i++)
                if (a[i] < a[index]) index = i;
            return a[index];
        }

        /// <summary>
        /// <paramref name="b"/> в целой степени <paramref name="e"/>
        /// </summary>
        public static double Power(double b, int e)
        {
            return System.Math.Pow(b, e);
        }

        /// <summary>
        /// <paramref name="n"/> векторов, равномерно расположенных от <paramref name="from"/> до <paramref name="to"/> (покомпонентно)
        /// </summary>
        public static List<double[]> Linspace(double[] from, double[] to, int n)
        {
            var result = new List<double[]>(n);
            for (int k = 0; k < n; k++)
            {
                double w = n == 1 ? 0 : (double)k / (n - 1);
                result.Add(from.Select((f, i) => f + (to[i] - f) * w).ToArray());
            }
            return result;
        }

        /// <summary>
        /// Точки min, min + step, ... меньше max; с <paramref name="includeEnd"/> последней добавляется max
        /// </summary>
        public static List<double> GetPointsRange(double min, double max, double step, bool includeEnd)
        {
            var result = new List<double>();
            double eps = System.Math.Abs(step) * 1e-9;
            for (int i = 0; min + i * step < max - eps; i++)
                result.Add(min + i * step);
            if (includeEnd)
                result.Add(max);
            return result;
        }

        /// <summary>
        /// Произведение матрицы на вектор
        /// </summary>
        public static double[] MatrixMultiplication(double[,] m, double[] v)
        {
            var result = new double[m.GetLength(0)];
            for (int i = 0; i < result.Length; i++)
                for (int j = 0; j < v.Length; j++)
                    result[i] += m[i, j] * v[j];
            return result;
        }

        /// <summary>
        /// Решение квадратной системы a·x = b методом Гаусса с выбором главного элемента
        /// </summary>
        /// <returns>false, если система вырождена</returns>
        public static bool Gauss(double[,] a, double[] b, ref double[] x)
        {
            int n = b.Length;
            if (a.GetLength(0) != n || a.GetLength(1) != n)
                return false;
            var m = (double[,])a.Clone();
            var r = (double[])b.Clone();
            double scale = 0;
            foreach (double d in m)
                scale = System.Math.Max(scale, System.Math.Abs(d));
            for (int c = 0; c < n; c++)
            {
                int p = c;
                for (int i = c + 1; i < n; i++)
                    if (System.Math.Abs(m[i, c]) > System.Math.Abs(m[p, c])) p = i;
                if (System.Math.Abs(m[p, c]) <= 1e-13 * scale)
                    return false;
                for (int j = 0; j < n; j++)
                {
                    double t = m[p, j]; m[p, j] = m[c, j]; m[c, j] = t;
                }
                double tr = r[p]; r[p] = r[c]; r[c] = tr;
                for (int i = c + 1; i < n; i++)
                {
                    double k = m[i, c] / m[c, c];
                    for (int j = c; j < n; j++) m[i, j] -= k * m[c, j];
                    r[i] -= k * r[c];
                }
            }
            var result = new double[n];
            for (int i = n - 1; i >= 0; i--)
            {
                double sum = r[i];
                for (int j = i + 1; j < n; j++) sum -= m[i, j] * result[j];
                result[i] = sum / m[i, i];
            }
            x = result;
            return true;
        }

        /// <summary>
        /// Вершины многогранника {e : n0 + vi·e >= 0} в пространстве координат реакций:
        /// точки пересечения nReactions граней, проходящие проверку <paramref name="feasibility"/> (= 0).
        /// Перебор прекращается, когда найдено nReactions + 1 вершин.
        /// </summary>
        /// <param name="nSubstances">Число веществ (строк vi)</param>
        /// <param name="nReactions">Число реакций (столбцов vi)</param>
        public static double[][] FindVertices(int nSubstances, int nReactions, double[] n0, double[,] vi, Simplex53.NFunction feasibility)
        {
            var vertices = new List<double[]>();
            double scale = n0.Select(System.Math.Abs).DefaultIfEmpty(0).Max() + 1;
            var idx = Enumerable.Range(0, nReactions).ToArray();
            while (idx.Length > 0 && vertices.Count <= nReactions)
            {
                // Грани idx обращаются в ноль: vi[idx]·e = -n0[idx]
                var a = new double[nReactions, nReactions];
                var b = new double[nReactions];
                for (int i = 0; i < nReactions; i++)
                {
                    b[i] = -n0[idx[i]];
                    for (int j = 0; j < nReactions; j++) a[i, j] = vi[idx[i], j];
                }
                double[] e = null;
                if (Gauss(a, b, ref e) && feasibility(e) <= 1e-9 * scale
                    && !vertices.Any(v => v.Select((d, i) => System.Math.Abs(d - e[i])).Max() <= 1e-9 * scale))
                    vertices.Add(e);
                if (!NextCombination(idx, nSubstances)) break;
            }
            return vertices.ToArray();
        }

        private static bool NextCombination(int[] idx, int n)
        {
            int k = idx.Length;
            for (int i = k - 1; i >= 0; i--)
            {
                if (idx[i] < n - k + i)
                {
                    idx[i]++;
                    for (int j = i + 1; j < k; j++) idx[j] = idx[j - 1] + 1;
                    return true;
                }
            }
            return false;
        }
    }
}
