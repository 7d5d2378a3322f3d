// stubs/alglib: a small working replacement of the ALGLIB library, written from its callers
// (010 AlgLibOptim.cs), not from the library. This file: the least-squares solve rmatrixsolvels,
// handed on to MathNet.Numerics' singular value decomposition.
using System;
using MathNet.Numerics.LinearAlgebra;

public partial class alglib
{
    /// <summary>
    /// Отчёт решения rmatrixsolvels (вызывающие его полей не читают)
    /// </summary>
    public class densesolverlsreport
    {
    }

    /// <summary>
    /// Решение системы A·x = b по методу наименьших квадратов (при недоопределённой системе — решение наименьшей нормы)
    /// </summary>
    /// <param name="a">Матрица A</param>
    /// <param name="nrows">Число строк A</param>
    /// <param name="ncols">Число столбцов A</param>
    /// <param name="b">Правая часть</param>
    /// <param name="threshold">Порог: сингулярные числа не больше threshold·σmax считаются нулевыми</param>
    /// <param name="info">1 — решение найдено, -1 — неверные размеры</param>
    /// <param name="rep">Отчёт</param>
    /// <param name="x">Решение</param>
    public static void rmatrixsolvels(double[,] a, int nrows, int ncols, double[] b, double threshold,
        out int info, out densesolverlsreport rep, out double[] x)
    {
        rep = new densesolverlsreport();
        if (nrows <= 0 || ncols <= 0)
        {
            info = -1;
            x = new double[Math.Max(ncols, 0)];
            return;
        }
        var m = Matrix<double>.Build.Dense(nrows, ncols, (i, j) => a[i, j]);
        var rhs = new double[nrows];
        Array.Copy(b, rhs, nrows);
        x = lssolve(m, rhs, threshold);
        info = 1;
    }

    /// <summary>
    /// Псевдорешение a·x = b через сингулярное разложение; сингулярные числа не больше
    /// rcond·σmax (и не больше уровня округления) отбрасываются
    /// </summary>
    private static double[] lssolve(Matrix<double> a, double[] b, double rcond)
    {
        var x = new double[a.ColumnCount];
        var svd = a.Svd(true);
        if (svd.S.Count == 0 || svd.S[0] == 0)
            return x;
        double cut = Math.Max(rcond, Math.Max(a.RowCount, a.ColumnCount) * 2.2e-16) * svd.S[0];
        for (int k = 0; k < svd.S.Count && svd.S[k] > cut; k++)
        {
            double coef = 0;
            for (int i = 0; i < a.RowCount; i++)
                coef += svd.U[i, k] * b[i];
            coef /= svd.S[k];
            for (int j = 0; j < a.ColumnCount; j++)
                x[j] += coef * svd.VT[k, j];
        }
        return x;
    }
}
