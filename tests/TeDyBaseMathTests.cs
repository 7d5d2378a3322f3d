/*
 * Tests the licence check's refusal when no serial and licence files are present, and several
 * numeric helpers. These are the reaction matrix built from element compositions, linear
 * interpolation and polynomial extrapolation, the constrained Simplex53 minimiser, and rebuilding
 * its options from XML through ElementGenerator.
 */
using System.Collections.Generic;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Util;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Math;
using Utils = Lorlevex.TeDy.Math.Utils;
using Xunit;

namespace Lorlevex.TeDy.Tests
{
    public class TeDyBaseTests
    {
        [Fact]
        public void LicenceCheckRefusesWithoutSerialAndLicenceFiles()
        {
            // The count is taken before the call, so the assertion only needs new messages,
            // whatever earlier tests added to the shared singleton's list.
            var messages = LicenceControl.Instance.TerminationMessages;
            int before = messages.Count;
            Assert.False(Base.Util.CheckLicenсe());
            Assert.True(LicenceControl.Instance.TerminateFlag);
            Assert.True(messages.Count > before);
        }
    }

    public class TeDyMathTests
    {
        [Fact]
        public void ReactionsMatrixIsFullRankNullSpaceOfCompositions()
        {
            // Rows H, O; columns H2, O2, H2O, OH
            var s = new double[,] { { 2, 0, 2, 1 }, { 0, 2, 1, 1 } };
            // s has one row per element and one column per species. The result has a row per
            // species and a column per reaction: 4 species minus rank 2 gives 2 columns.
            var v = MatrixHelper.GetReactionsMatrix(s);
            Assert.Equal(4, v.GetLength(0));
            Assert.Equal(2, v.GetLength(1));
            // Every column must satisfy s·v = 0, which means the reaction conserves both H and O,
            // to 12 decimals.
            for (int i = 0; i < 2; i++)
                for (int k = 0; k < 2; k++)
                    Assert.Equal(0, Enumerable.Range(0, 4).Sum(j => s[i, j] * v[j, k]), 12);
            // Gauss succeeding on VᵀV shows that the two columns are linearly independent, so the
            // matrix has full column rank.
            var vtv = new double[2, 2];
            for (int a = 0; a < 2; a++)
                for (int b = 0; b < 2; b++)
                    vtv[a, b] = Enumerable.Range(0, 4).Sum(j => v[j, a] * v[j, b]);
            double[] x = null;
            Assert.True(Utils.Gauss(vtv, new double[] { 1, 1 }, ref x));
            // H2 + 0.5 O2 = H2O
            Assert.Equal(new[] { -1, -0.5, 1, 0 }, Enumerable.Range(0, 4).Select(j => v[j, 0]));
        }

        [Fact]
        public void InterpolatesAndExtrapolatesKnownPoints()
        {
            // The keys are given out of order. 150 lies between 100 (value 5) and 200 (value 3)
            // and gives 4, 250 gives 2, and 100 returns its tabulated 5.
            var table = new Dictionary<double, double> { { 300, 1 }, { 100, 5 }, { 200, 3 } };
            Assert.Equal(new double[] { 4, 2, 5 }, Interpolations.LinearInterpolation(table, new List<double> { 150, 250, 100 }));

            // f(t) = 2t² - t + 3. Three coefficients reproduce this quadratic exactly, so f(6) =
            // 72 - 6 + 3 = 69 and f(10) = 200 - 10 + 3 = 193.
            var quadratic = new[] { 1.0, 2, 3, 4, 5 }.ToDictionary(t => t, t => 2 * t * t - t + 3);
            var r = Extrapolations.PolynomExtrapolation(quadratic, new List<double> { 6, 10 }, 3);
            Assert.Equal(69, r[0], 8);
            Assert.Equal(193, r[1], 8);
            // Two coefficients: the least-squares line
            var line = Extrapolations.PolynomExtrapolation(new Dictionary<double, double> { { 0, 1 }, { 1, 2 }, { 2, 2 } }, new List<double> { 3 }, 2);
            // For (0,1), (1,2), (2,2) the mean point is (1, 5/3) and the slope is Sxy/Sxx = 1/2.
            // The intercept is therefore 7/6, and x = 3 gives about 2.667.
            Assert.Equal(7.0 / 6 + 3 * 0.5, line[0], 10);
        }

        [Fact]
        public void Simplex53MinimisesConvexFunctionUnderConstraints()
        {
            // (x-2)^2 + (y-1)^2 with x + y <= 2, x, y >= 0: the minimum lies on the edge at (1.5, 0.5)
            Simplex53.NFunction f = x => (x[0] - 2) * (x[0] - 2) + (x[1] - 1) * (x[1] - 1);
            // Only negative slacks of x + y ≤ 2, x ≥ 0 and y ≥ 0 add to the sum, so the violation
            // is 0 everywhere in the feasible region.
            Simplex53.NFunction violation = x => System.Math.Sqrt(new[] { 2 - x[0] - x[1], x[0], x[1] }.Sum(c => c < 0 ? c * c : 0));
            var messages = new List<string>();
            var simplex = new Simplex53(f, violation, 2, new[] { 0.5, 0.5 }, null);
            var options = simplex.GetOptions();
            options.LogFun = messages.Add;
            simplex.SetOptions(options);
            simplex.tag = "test ";

            double fmin;
            var e = simplex.Optimize(out fmin);
            Assert.Equal(1.5, e[0], 5);
            Assert.Equal(0.5, e[1], 5);
            // At (1.5, 0.5) the value is 0.25 + 0.25 = 0.5.
            Assert.Equal(0.5, fmin, 6);
            // An iteration count below MaxIterCount shows the search stopped before reaching the
            // limit.
            Assert.InRange(simplex.GetIter(), 1, options.MaxIterCount.Value - 1);
            // The tag set above must appear at the start of lines sent to LogFun, checked here on
            // the last message.
            Assert.StartsWith("test ", messages.Last());
        }

        [Fact]
        public void CalcMethodOptionsComeBackAsTheirOwnType()
        {
            var xml = new Simplex53CalcOptions().SerializeToXml();
            // The element is renamed to the base-type name before Create, and the generator must
            // still return the Simplex53CalcOptions subtype.
            xml.Name = "CalcMethodOptions";
            CalcMethodOptions options;
            Assert.True(ElementGenerator.Instance.Create(xml, null, out options));
            Assert.IsType<Simplex53CalcOptions>(options);
        }
    }
}
