/*
 * Checks the matrix and numeric-comparison routines of the Mathematics library against small cases
 * whose answers are worked out by hand. The routines are called as static methods through the
 * alias M, and their results are cast from Array before individual elements are checked. Vector
 * results are compared element by element with the nested Tolerance comparer rather than exactly.
 */
using System;
using Lorlevex.Ixrivo.Framework.Mathematics;
using Xunit;
using M = Lorlevex.Ixrivo.Framework.Mathematics.Matrix.Matrix;

namespace Lorlevex.TeDy.Tests
{
    public class MathematicsTests
    {
        // A pivoting matrix: the first pivot is zero.
        private static readonly double[,] A = { { 0, 2, 1 }, { 1, 1, 0 }, { 2, 0, 3 } };

        [Fact]
        public void SolvesInvertsAndFactorsAKnownSystem()
        {
            // Cofactor expansion along the first row gives 0·3 − 2·3 + 1·(−2) = −8.
            Assert.Equal(-8.0, M.det(A), 9);

            var inv = (double[,])M.inverseA(A);
            // If the inverse is correct, A times it is the identity to 9 decimal places.
            var id = (double[,])M.productM(A, inv);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(i == j ? 1.0 : 0.0, id[i, j], 9);

            // x = (1, 2, 3): b = A x.
            var x = (double[,])M.divideL(A, new double[,] { { 7 }, { 3 }, { 11 } });
            // With x = (1, 2, 3), A x gives 0+4+3 = 7, 1+2+0 = 3 and 2+0+9 = 11.
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, new[] { x[0, 0], x[1, 0], x[2, 0] }, new Tolerance(1e-9));

            // L U = A(P, :), as ode23tb reads the three factors.
            M.LU(A, out var lu, 3);
            // The third factor is a column of zero-based row indices, so row i of L·U must equal
            // row p[i] of A.
            var product = (double[,])M.productM((Array)lu[0], (Array)lu[1]);
            var p = (Array)lu[2];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(A[Convert.ToInt32(p.GetValue(i, 0)), j], product[i, j], 9);
        }

        [Fact]
        public void NormsLeastSquaresAndTilingTakeAnyShape()
        {
            // 1-norm: largest column sum; ∞-norm: largest row sum.
            var b = new double[,] { { 1, -2, 3 }, { 4, 5, -6 } };
            // The absolute column sums are 5, 7 and 9, and the absolute row sums are 6 and 15.
            Assert.Equal(9.0, M.norm(b, 1));
            Assert.Equal(15.0, M.norm(b, double.PositiveInfinity));
            Assert.Equal(System.Math.Sqrt(91), M.norm(b, "fro"), 12);
            Assert.Equal(5.0, M.norm(new double[] { 3, 4 }, "fro"));

            // Overdetermined: least squares; underdetermined: minimum norm.
            var x = (double[,])M.divideL(new double[,] { { 1, 0 }, { 0, 1 }, { 1, 1 } }, new double[,] { { 1 }, { 2 }, { 4 } });
            // The normal equations [[2,1],[1,2]] x = (5,6) give x = (4/3, 7/3).
            Assert.Equal(new[] { 4 / 3.0, 7 / 3.0 }, new[] { x[0, 0], x[1, 0] }, new Tolerance(1e-9));
            x = (double[,])M.divideL(new double[,] { { 1, 0, 1 }, { 0, 1, 1 } }, new double[,] { { 1 }, { 2 } });
            // The minimum-norm solution Aᵀ(AAᵀ)⁻¹b = Aᵀ(0,1) gives (0, 1, 1).
            Assert.Equal(new[] { 0.0, 1, 1 }, new[] { x[0, 0], x[1, 0], x[2, 0] }, new Tolerance(1e-9));

            Assert.Equal(new double[,] { { 1, 2, 1, 2 } }, M.Repmat(new double[,] { { 1, 2 } }, 1, 2));
            Assert.Equal(new double[,] { { 6 } }, M.productM(new double[,] { { 2 } }, new double[,] { { 3 } }));
            // The expected result is the input with each sign flipped.
            Assert.Equal(new double[] { -1, 2 }, M.backA(new double[] { 1, -2 }));
            // The element at index 1 is expected to be dropped.
            Assert.Equal(new double[] { 1, 3 }, M.AdjunctA(new double[] { 1, 2, 3 }, 1));

            // vectors, integers, narrow element types and three dimensions
            Assert.Equal(new double[] { 6 }, M.sum(new double[] { 1, 2, 3 }));
            // Summing a matrix adds each column: 1+3 and 2+4.
            Assert.Equal(new[,] { { 4, 6 } }, M.sum(new[,] { { 1, 2 }, { 3, 4 } }));
            Assert.Equal(new[] { 6 }, M.prod(new[] { 1, 2, 3 }, 0));
            Assert.Equal(new double[] { 1 }, M.any(new double[] { 0, 2 }));
            Assert.Equal(new short[,] { { 1, 1 } }, M.Ones(typeof(short), 1, 2));
            Assert.Equal(new byte[,,] { { { 0, 0 } } }, M.Zeros(typeof(byte), 1, 1, 2));
            Assert.Equal(new double[,,] { { { 1, 2 } }, { { 1, 2 } } }, M.Repmat(new double[,,] { { { 1, 2 } } }, 2, 1));
            // The same matrix as A, given as ints, must give the same determinant.
            Assert.Equal(-8.0, M.det(new[,] { { 0, 2, 1 }, { 1, 1, 0 }, { 2, 0, 3 } }), 9);
        }

        [Fact]
        public void ComparesWithAbsoluteAndRelativeTolerance()
        {
            Assert.True(1.0.AEquals(1.0 + Const.Util.Epsilon / 2));
            // The difference of 0.1 exceeds the given tolerance of 0.05.
            Assert.False(1.0.AEquals(1.1, 0.05));
            Assert.True(1e6.REquals(1e6 * (1 + Const.Util.Epsilon / 2)));
            // Two zeros are expected to count as unequal under the relative test.
            Assert.False(0.0.REquals(0.0));
        }

        private class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            private readonly double _eps;
            public Tolerance(double eps) { _eps = eps; }
            public bool Equals(double a, double b) => System.Math.Abs(a - b) <= _eps;
            /// <summary>
            /// A constant hash sends every pair to Equals, which is not transitive, so this
            /// comparer is only suited to pairwise comparison of sequences.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }
    }
}
