using System.Collections.Generic;
using System.Linq;

namespace Lorlevex.TeDy.Math
{
    /// <summary>
    /// Матричные функции для химических систем
    /// </summary>
    public static class MatrixHelper
    {
        /// <summary>
        /// Матрица независимых реакций: базис ядра матрицы составов <paramref name="s"/>
        /// (строки - элементы, столбцы - вещества), так что S·V = 0.
        /// </summary>
        /// <returns>Строки - вещества, столбцы - реакции (число столбцов = число веществ - ранг S).
        /// Каждая реакция образует одно вещество из базисных (коэффициент 1 при нем).</returns>
        public static double[,] GetReactionsMatrix(double[,] s)
        {
            int rows = s.GetLength(0), cols = s.GetLength(1);
            var a = (double[,])s.Clone();
            double scale = 1;
            foreach (double d in s)
                scale = System.Math.Max(scale, System.Math.Abs(d));
            double tol = 1e-10 * scale;

            // Приведение к ступенчатому виду (метод Гаусса-Жордана с выбором главного элемента)
            var pivots = new List<int>();
            for (int c = 0, r = 0; c < cols && r < rows; c++)
            {
                int p = r;
                for (int i = r + 1; i < rows; i++)
                    if (System.Math.Abs(a[i, c]) > System.Math.Abs(a[p, c])) p = i;
                if (System.Math.Abs(a[p, c]) <= tol) continue;
                for (int j = 0; j < cols; j++)
                {
                    double t = a[p, j]; a[p, j] = a[r, j]; a[r, j] = t;
                }
                double pv = a[r, c];
                for (int j = 0; j < cols; j++) a[r, j] /= pv;
                for (int i = 0; i < rows; i++)
                {
                    if (i == r || a[i, c] == 0) continue;
                    double k = a[i, c];
                    for (int j = 0; j < cols; j++) a[i, j] -= k * a[r, j];
                }
                pivots.Add(c);
                r++;
            }

            var free = Enumerable.Range(0, cols).Except(pivots).ToList();
            var v = new double[cols, free.Count];
            for (int k = 0; k < free.Count; k++)
            {
                v[free[k], k] = 1;
                for (int i = 0; i < pivots.Count; i++)
                {
                    double d = -a[i, free[k]];
                    v[pivots[i], k] = System.Math.Abs(d) <= tol ? 0 : d;
                }
            }
            return v;
        }
    }
}
