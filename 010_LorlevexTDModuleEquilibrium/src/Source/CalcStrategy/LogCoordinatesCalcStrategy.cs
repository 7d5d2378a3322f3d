/*
 * Finds the equilibrium composition of a chemical system at each temperature by minimizing total
 * Gibbs energy over reaction coordinates with a custom simplex search. OptimLogCoord drops
 * compounds that contain an element with zero or negative amount and trims the stoichiometry,
 * reaction matrix and energy data to match. It then runs CalculatePoint for each temperature in
 * parallel. CalculatePoint first searches for a point where all amounts are nonnegative, then
 * minimizes Gibbs energy. When the simplex steps outside the nonnegative region, it picks the
 * compounds nearest to zero, moves the origin so those compounds are zero, and continues with the
 * logarithms of their amounts as variables. Every stage shares Coord2CompositionE and one
 * PointData per point, which holds the origin no, the reaction matrix vi and, after re-centring,
 * its inverse vinv.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Math;

namespace Lorlevex.TDModule.Equilibrium.Source.CalcStrategy
{
    /// <summary>
    /// Every method is static; per-point working data lives in a PointData created inside
    /// CalculatePoint.
    /// </summary>
    public class LogCoordinatesCalcStrategy
    { 
        /// <summary>
        /// Returns one OutputParameters per temperature of subTaskData.TemperatureRange, in the
        /// same order. E holds element amounts indexed like the rows of S. Each compound's Gibbs
        /// list is read by temperature index, so it needs at least as many entries as the range has
        /// points.
        /// </summary>
        public static ICollection<OutputParameters> OptimLogCoord(EquilibriumSubTaskData subTaskData, double pAtm, double[] E,CalcMethodOptions calcOptions)
        {
            double[,] matrixS = subTaskData.GetMatrixS();
            string[] nameComp = new string[subTaskData.Count];
            string[] phaseGroup = new string[subTaskData.Count];
            var dGmap = new Dictionary<int, List<double>>();
            for (int i = 0; i < subTaskData.Count; i++)
            {
                CompoundEx comp = subTaskData[i];
                nameComp[i] = comp.GetFullName();
                phaseGroup[i] = comp.PhaseGroup;
                // The values are taken in the map's enumeration order and later paired by index
                // with TemperatureRange, so the two orders must agree.
                var gList = comp.GibbsEnergyMap.Select(kvp => kvp.Value).ToList();
                dGmap.Add(i, gList);
            }
            // Each compound gets an integer phase id; GFunction groups amounts by this id, and id
            // 0 receives pAtm in gi below.
            var phasesInt = EqUtils.GetPhaseIntIds(phaseGroup);
            var temperatures = subTaskData.TemperatureRange.ToList();
            var cntPoint = temperatures.Count;
            double[,] matrixV;
            if (subTaskData.MatrixV != null)
            {
                // Copying leaves the caller's MatrixV untouched. Array.Copy treats a rectangular
                // array as one row-major sequence, so the length passed is rows times columns.
                matrixV = new double[subTaskData.MatrixV.GetLength(0), subTaskData.MatrixV.GetLength(1)];
                Array.Copy(subTaskData.MatrixV, matrixV, subTaskData.MatrixV.GetLength(0) * subTaskData.MatrixV.GetLength(1));
            }
            else
            {
                // The columns of this reaction matrix become the search coordinates in
                // CalculatePoint, which reads their count as vi.GetLength(1).
                matrixV = MatrixHelper.GetReactionsMatrix(matrixS);
            }
            // gi multiplies each mole fraction inside the logarithm in GFunction: compounds in
            // phase 0 get pAtm and all others get 1.
            double[] gi = phasesInt.Select(i => i == 0 ? pAtm : 1).ToArray();

            var resMap = new OutputParameters[cntPoint];

            var excludedCompounds = new List<int>();

            // A compound is excluded if it has a nonzero coefficient for any element whose amount
            // is zero or negative. excludedCompounds keeps each excluded compound index once.
            for (int i = 0; i < E.Length; i++)
            {
                if (E[i] <= 0)
                {
                    for (int j = 0; j < subTaskData.Count; j++)
                    {
                        if ((matrixS[i, j] != 0) && (!excludedCompounds.Contains(j)))
                            excludedCompounds.Add(j);
                    }
                }
            }

            double[,] matrixSNZ;
            string[] nameCompNZ;
            int[] phasesIntNZ;
            Dictionary<int, List<double>> gibbsNZ;
            double[] ENZ;
            double[] giNZ;
            double[,] viNZ;
            if (excludedCompounds.Any())
            {
                // Rows keep only elements with E > 0 and columns keep only the remaining
                // compounds. A supplied MatrixV keeps its rows of the remaining compounds;
                // otherwise the reaction matrix is rebuilt from this reduced S.
                matrixSNZ = new double[E.Length - E.Where(e => e <= 0).Count(), subTaskData.Count - excludedCompounds.Count];
                nameCompNZ = new string[subTaskData.Count - excludedCompounds.Count];
                phasesIntNZ = new int[subTaskData.Count - excludedCompounds.Count];
                gibbsNZ = new Dictionary<int, List<double>>();
                ENZ = E.Where(e => e > 0).ToArray();
                giNZ = new double[subTaskData.Count - excludedCompounds.Count];
                viNZ = new double[subTaskData.Count - excludedCompounds.Count, matrixV.GetLength(1)];
                // k counts the excluded compounds passed so far, so i - k is the compound's column
                // in the reduced arrays. Example: with compound 1 excluded, compound 3 lands in
                // column 2.
                int k = 0;
                for (int i = 0; i < subTaskData.Count; i++)
                {
                    if (excludedCompounds.Contains(i))
                    {
                        k++;
                        continue;

                    }
                    // l counts the zero- or negative-amount elements passed so far, so j - l is
                    // the element's row in the reduced matrix.
                    int l = 0;
                    for (int j = 0; j < E.Length; j++)
                    {
                        if (E[j] <= 0)
                        {
                            l++;
                        }
                        else
                        {
                            matrixSNZ[j - l, i - k] = matrixS[j, i];
                        }
                    }
                    nameCompNZ[i - k] = nameComp[i];
                    phasesIntNZ[i - k] = phasesInt[i];
                    // The keys stay as original compound indices. Only the values are enumerated
                    // later, so gaps in the keys do not matter.
                    gibbsNZ.Add(i, dGmap[i]);
                    giNZ[i - k] = gi[i];
                    for (int r = 0; r < matrixV.GetLength(1); r++)
                        viNZ[i - k, r] = matrixV[i, r];
                }
                if (subTaskData.MatrixV == null)
                    viNZ = MatrixHelper.GetReactionsMatrix(matrixSNZ);
            }
            else
            {
                // Nothing is dropped, so the full arrays are used as they are, shared by
                // reference.
                matrixSNZ = matrixS;
                nameCompNZ = nameComp;
                phasesIntNZ = phasesInt;
                gibbsNZ = dGmap;
                ENZ = E;
                giNZ = gi;
                viNZ = matrixV;
            }
            
            // The temperature points are independent. resMap has one slot per point, so results
            // keep temperature order whatever order the threads finish in.
            Parallel.For(0, cntPoint, i =>
            {
                // Energies are scaled by 1000 here, and CalculatePoint divides its reported energy
                // by 1000.
                resMap[i] = CalculatePoint(gibbsNZ.Select(kvp => (kvp.Value[i] * 1000)).ToArray(), ENZ, temperatures[i], matrixSNZ, viNZ,
                    phasesIntNZ, giNZ, calcOptions,pAtm, nameCompNZ);

                // Compounds excluded earlier are added with a zero amount, so every result lists
                // all of the original names.
                foreach (var compName in nameComp)
                {
                    if (!resMap[i].QuantitiesMap.ContainsKey(compName))
                        resMap[i].QuantitiesMap.Add(compName, 0);
                }
            }
            );
            var result = new List<OutputParameters>();
            result.AddRange(resMap);
            return result;
        }

        /// <summary>
        /// Solves one temperature. G holds a standard Gibbs energy per compound, E the element
        /// amounts, matrixS the stoichiometry and vi the reaction matrix whose columns are the
        /// search coordinates. calcOptions must be a LogCoordCalcOptions, because its fields are
        /// read through op without a check. ExitCode names the stage that ended the search.
        /// </summary>
        public static OutputParameters CalculatePoint(double[] G, double[] E, double t, double[,] matrixS, double[,] vi, int[] phasesInt,
            double[] gi, CalcMethodOptions calcOptions,double pAtm, string[] nameComp)
        {
            double[] gaussSolution = null;
            List<double[]> nnx;
            double x;
            int iter;
            var op = calcOptions as LogCoordCalcOptions;
            int cntIter = 0;
            string exitCode = "ok";
            // no is the starting composition built from S and E. Every later composition is no
            // plus vi times the reaction coordinates.
            PointData pointData = new PointData() { vi = vi, no = EqUtils.InitialComposition1(matrixS, E), gi = gi, Go = G, ph = phasesInt, T = t };


            var m = new bool[pointData.no.Length]; //на первом этапе считаем все вещества содержащимися в системе

            // m marks the compounds whose logarithms are search variables. All false means the
            // variables are plain reaction coordinates.
            for (int i = 0; i < m.Length; i++)
            { m[i] = false; }
            // mbuf is never changed, so every call that passes it treats its argument as plain
            // reaction coordinates.
            var mbuf = new bool[pointData.no.Length];
            Array.Copy(m, mbuf, m.Length);

            TargetFunction tFunction = x0 => tBound(x0, m, pointData); // строим первое приближение
            int n = vi.GetLength(1);
            double[] z = new double[n];
            for (int i = 0; i < n; i++) z[i] = 0.0d;
            // ex, the vertex-distance tolerance, is a tenth of the smaller of op.T and the
            // smallest nonzero element amount; for example, E = {2, 0.5} and op.T = 1 give 0.05.
            // Setting ey and fmin to infinity switches off the slope and value criteria, so the
            // first search stops only on simplex size or on the budget.
            CalcOptions calcOptions0 = new CalcOptions()
            {
                n = n,
                a = op.A,
                b = op.B,
                ex = Math.Min(E.Select(ei => ei == 0 ? double.PositiveInfinity : ei).Min(), op.T) / 10,
                ey = double.PositiveInfinity,
                fmin = double.PositiveInfinity,
                g = op.G,
                MaxIter = op.MaxIterCount,
                ka = op.Ka,
                kb = op.Kb,
                t = op.T,
                nv = op.Npoints,
                x0 = z
            };
            // The test always passes, so this run ends only on tolerance or budget, and nnx then
            // holds just the best vertex.
            Simplex804(tFunction, x0 => true, calcOptions0, out nnx, out x, out iter);
            // tBound is negative only where all amounts are nonnegative, so x >= 0 means no such
            // point was reached.
            if (x >= 0)
            {
                exitCode = "could not find initial approximation";
            }
            else
            {
                Array.Copy(nnx[0], z, n);
                // MaxIter is a single budget shared by every later stage; each stage subtracts the
                // evaluations it used.
                calcOptions0.MaxIter -= iter;
                cntIter += iter;

                // Zero stage: Gibbs energy is minimized directly in reaction coordinates, and the
                // test rejects any point with a negative amount.
                tFunction = x0 => GFunction(Coord2Composition(pointData.no, pointData.vi, x0), pointData);
                TestFunction testFunction = x0 => Deviation(x0, m, pointData) == 0;
                calcOptions0.ey = op.Eyf;
                var r = Simplex804(tFunction, testFunction, calcOptions0, out nnx, out x, out iter);
                // true means the simplex converged or used up its budget without leaving the
                // nonnegative region.
                if (r)
                {
                    exitCode = "ok on zero stage";
                }
                else
                {
                    calcOptions0.MaxIter -= iter;
                    cntIter += iter;
                    calcOptions0.ey = op.Eyl;
                    calcOptions0.fmin = double.PositiveInfinity;
                    // Each pass handles one exit from the feasible region. nnx[0] is the inside
                    // point and nnx[1] the rejected point that Simplex804 returned.
                    while (!r)
                    {
                        var nn1 = new double[pointData.no.Length];
                        double[] nn0;
                        // nnx is expressed in the variables of the current m; the out arguments
                        // receive the reaction coordinates of the two points.
                        Coord2CompositionE(nnx[0], m, pointData, out nn0);
                        Coord2CompositionE(nnx[1], m, pointData, out nn1);
                        double[] delta = nn1.Select((x0, i) => x0 - nn0[i]).ToArray();
                        // kDist gives, for each compound, the step along delta at which its amount
                        // reaches zero, and halving the smallest one moves halfway to the nearest
                        // boundary. Example: an amount of 0.4 that falls by 2 per unit step
                        // reaches zero at 0.2, so k = 0.1.
                        var k = kDist(nn0, delta, mbuf, pointData).Min()/2;
                        // An infinite k means no compound decreases along delta.
                        if (double.IsInfinity(k)) { exitCode = "k = inf"; break; }
                        double[] nn2 = nn0.Select((x0, i) => x0 + k * delta[i]).ToArray();
                        double[] ny2;
                        double[] nx2 = Coord2CompositionE(nn2, mbuf, pointData, out ny2);
                        bool negativeComposition = false;
                        // The step is halved until no amount is negative, and each halving spends
                        // one unit of the shared budget.
                        while (Deviation(nx2) > 0)
                        {
                            k /= 2;
                            nn2 = nn0.Select((x0, i) => x0 + k * delta[i]).ToArray();
                            nx2 = Coord2CompositionE(nn2, mbuf, pointData, out ny2);
                            cntIter++;
                            calcOptions0.MaxIter--;
                            if ((calcOptions0.MaxIter < 0) || (k < double.Epsilon))
                            {
                                exitCode = "negative composition";
                                negativeComposition = true;
                                break;
                            }
                        }
                        if (negativeComposition)
                            break;

                        // With vi as its second argument, kDistM gives each compound's amount
                        // divided by the squared norm of its row of vi. SelFaces takes the
                        // compounds closest to zero first and keeps as many linearly independent
                        // rows as there are coordinates.
                        var d2 = SelFaces(kDistM(nn2, pointData.vi, mbuf, pointData), pointData);

                        for (int i = 0; i < m.Length; i++)
                        { m[i] = d2.Contains(i); }

                        // dm1 is square, with one row of vi per selected compound and one column
                        // per coordinate. Its inverse, stored in vinv, lets Coord2CompositionE
                        // turn log amounts of these compounds back into reaction coordinates.
                        var dm1 = SelectColumns(pointData.vi, m);
                        var im = Lorlevex.Ixrivo.Framework.Mathematics.Matrix.Matrix.inverseA(dm1);
                        pointData.vinv = new double[dm1.GetLength(0), dm1.GetLength(1)];
                        for (int i = 0; i < im.GetLength(0); i++)
                        {
                            for (int j = 0; j < im.GetLength(1); j++)
                            {
                                // The cast from GetValue shows that im is read as a general Array,
                                // so it is copied element by element.
                                pointData.vinv[i, j] = (double)im.GetValue(i, j);
                            }
                        }
                        // Solving dm1 · g = -no over the selected compounds gives the coordinates
                        // at which every one of them is exactly zero.
                        var b = SelectColumns(pointData.no, m).Select(no => -no).ToArray();

                        // A false return means no solution was found, and the pass ends with an
                        // error message.
                        if (!Utils.Gauss(dm1, b, ref gaussSolution))
                        {
                            exitCode = ("system inconsistent");
                            break;
                        }

                        // The origin moves to that point, where the selected compounds are zero,
                        // so exp(x) in Coord2CompositionE equals their amounts directly. vinv
                        // depends only on vi and stays valid after the move.
                        pointData.no = Coord2CompositionE(gaussSolution, mbuf, pointData, out ny2);
                        // The start point is the log of each selected compound's amount at nn2. A
                        // zero amount would give negative infinity and is replaced by -30, whose
                        // exp is about 9.4e-14.
                        calcOptions0.x0 = SelectColumns(nx2, m).Select(x0 => Math.Log(x0)).Select(x0 => double.IsNegativeInfinity(x0) ? -30 : x0).ToArray();

                        // InitialStep writes the step size for the next Simplex804 run into
                        // calcOptions0.t. A nonempty result is an error message.
                        var stepResult = InitialStep(calcOptions0, m, pointData, out iter, out calcOptions0.t);
                        if (stepResult.Length > 0)
                        {
                            exitCode = stepResult;
                            break;
                        }

                        calcOptions0.MaxIter -= iter;
                        cntIter += iter;

                        // The added penalty exp(x² − 1600) is 1 at |x| = 40, about e^81 at |x| =
                        // 41 and about e^-79 at |x| = 39. It holds log amounts to roughly ±40 and
                        // barely changes the objective inside that range.
                        tFunction = x0 => { double[] y; return GFunction(Coord2CompositionE(x0, m, pointData, out y), pointData) + x0.Sum(xx => Math.Exp(xx * xx - 1600)); };
                        testFunction = x0 => Deviation(x0, m, pointData) == 0;

                        // A false result starts another pass. m is reselected there, but only
                        // after nnx has been converted with the current m.
                        r = Simplex804(tFunction, testFunction, calcOptions0, out nnx, out x, out iter);
                        calcOptions0.MaxIter -= iter;
                        cntIter += iter;
                    }
                }
            }
            double[] coordinates;
            // nnx[0] is read in the variables of the final m, and coordinates receives the
            // matching reaction coordinates.
            var xtx = Coord2CompositionE(nnx[0], m, pointData, out coordinates);
            // x is the fy of the last Simplex804 call: the minimum found, or NaN if that call
            // returned false. EnergGibbsSpec divides it by the total amount in xtx.
            var result = new OutputParameters()
            {
                EnergGibbs = x / 1000,
                EnergGibbsSpec = x / 1000 / xtx.Sum(),
                Pressure = pAtm,
                Temperature = t,
                CoordinatesReact = coordinates.ToList(),
                IterCount = cntIter,
                ExitCode = exitCode
            };
            // Amounts are listed under nameComp by compound index, matching the order of xtx.
            result.QuantitiesMap.Clear();
            for (int i = 0; i < xtx.Length; i++)
            {
                result.QuantitiesMap.Add(nameComp[i],xtx[i]);
            }
            return result;
        }


        /// <summary>
        /// Objective minimized by Simplex804.
        /// </summary>
        private delegate double TargetFunction(double[] x);
        /// <summary>
        /// Feasibility check: a false result makes Simplex804 stop and return the point that
        /// failed.
        /// </summary>
        private delegate bool TestFunction(double[] x);

        #region guts

        /// <summary>
        /// Converts search variables into a composition and, through e, into reaction coordinates.
        /// When m selects no compound, x already holds reaction coordinates, and e is the same
        /// array as x. Otherwise x holds log amounts of the selected compounds in m order, and e =
        /// vinv · (exp(x) − no[selected]), so vinv must be the inverse built for this m.
        /// </summary>
        private static double[] Coord2CompositionE(double[] x, bool[] m, PointData pointData, out double[] e)
        {
            if (m.Any(mi => mi))
            {
                var temp = new double[m.Count(b => b)];
                var k = 0;
                for (var i = 0; i < m.Length; i++)
                {
                    if (m[i])
                    {
                         temp[k] = Math.Exp(x[k]) - pointData.no[i]; 
                        k++;
                    }


                }
                e = Utils.MatrixMultiplication(pointData.vinv, temp);
            }
            else
            {
                e = x;
            }
            // The coordinates give every compound's amount; the selected compounds are then set to
            // exp(x), which is always positive.
            double[] result = Coord2Composition(pointData.no, pointData.vi, e);
              if (m.Any(mi => mi))
            {
                var k = 0;

                for (var i = 0; i < result.Length; i++)
                {
                    if (m[i])
                    {

                        result[i] = Math.Exp(x[k++]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the entries arr[i] where m[i] is true, in order; m must be at least as long as
        /// arr.
        /// </summary>
        private static double[] SelectColumns(double[] arr, bool[] m)
        {
            double[] result = new double[m.Count(mi => mi)];
            int k = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                if (m[i])
                    result[k++] = arr[i];
            }

            return result;
        }

        /// <summary>
        /// Keeps the rows i where m[i] is true, with all of their columns.
        /// </summary>
        private static double[,] SelectColumns(double[,] arr, bool[] m)
        {
            double[,] result = new double[m.Count(mi => mi), arr.GetLength(1)];

            for (int j = 0; j < arr.GetLength(1); j++)
            {
                int k = 0;
                for (int i = 0; i < arr.GetLength(0); i++)
                {
                    if (m[i])
                        result[k++, j] = arr[i, j];
                }
            }

            return result;
        }

        /// <summary>
        /// Composition from reaction coordinates: nnx = no + vi · e. Example: no = {1, 0}, vi =
        /// [[-1], [2]] and e = {0.25} give {0.75, 0.5}.
        /// </summary>
        private static double[] Coord2Composition(double[] no, double[,] vi, double[] e)
        {
            var nn = no.Length;
            var mm = vi.GetLength(1);

            var nnx = new double[nn];

            for (int i = 0; i < nn; i++)
            {
                nnx[i] = no[i];

                for (int j = 0; j < mm; j++)
                {
                    nnx[i] += vi[i, j] * e[j];
                }
            }
            return nnx;
        }

        /// <summary>
        /// Total size of the negative amounts at x; 0 means every amount is nonnegative, which is
        /// how the test functions check feasibility. Example: amounts {1, -0.2, -0.1} give about
        /// 0.3.
        /// </summary>
        private static double Deviation(double[] x, bool[] m, PointData pointData)
        {
            double[] t;
        
            return -Coord2CompositionE(x, m, pointData, out t).Where(n => n < 0).Sum();
        }

        /// <summary>
        /// The same measure, applied to a composition that has already been computed.
        /// </summary>
        private static double Deviation(double[] ni)
        {
            return -ni.Where(n => n < 0).Sum();
        }

        /// <summary>
        /// For each compound, returns the step along ev at which its amount at e0 reaches zero: the
        /// amount divided by minus the compound's rate of change, which is entry i of vi · ev.
        /// Compounds that grow or stay the same get +infinity, and so does the NaN from 0/0.
        /// </summary>
        private static double[] kDist(double[] e0, double[] ev, bool[] m, PointData pointData)
        {
            double[] temp;
            var ni0 = Coord2CompositionE(e0, m, pointData, out temp);
            var n = new double[pointData.vi.GetLength(0)];


            for (int i = 0; i < pointData.vi.GetLength(0); i++)
            {
                n[i] = 0;
                for (int j = 0; j < pointData.vi.GetLength(1); j++)
                {
                    n[i] += ev[j] * pointData.vi[i, j];
                }
            }

            return ni0.Select((x, i) => (-x / n[i])).
                Select(x=> (x < 0 || double.IsNaN(x) ? double.PositiveInfinity : x)).ToArray();

        }

        /// <summary>
        /// For each compound, returns its amount at e0 divided by the sum over j of ev[i,j] ·
        /// vi[i,j]. With ev = vi, as every call here passes, that sum is the squared norm of the
        /// compound's row. Negative or NaN ratios become +infinity. Example: an amount of 0.5 and a
        /// row {1, -1} give 0.25.
        /// </summary>
        private static double[] kDistM(double[] e0, double[,] ev, bool[] m, PointData pointData)
        {
            double[] temp;
            var ni0 = Coord2CompositionE(e0, m, pointData, out temp);
            var n = new double[pointData.vi.GetLength(0)];


            for (int i = 0; i < pointData.vi.GetLength(0); i++)
            {
                n[i] = 0;
                for (int j = 0; j < ev.GetLength(1); j++)
                {
                    n[i] += ev[i, j] * pointData.vi[i, j];
                }
            }

            return ni0.Select((x, i) => (x / n[i])).
                Select(x => (x < 0 || double.IsNaN(x) ? double.PositiveInfinity : x)).ToArray();
        }

        /// <summary>
        /// Stage-one objective. An infeasible point scores its total negative amount, which is
        /// positive. A feasible point scores minus the square of its smallest kDistM ratio, so
        /// minimizing pushes all amounts away from zero. Example: a smallest ratio of 0.3 scores
        /// -0.09.
        /// </summary>
        private static double tBound(double[] x0, bool[] m, PointData pointData)
        {
            var u = Deviation(x0, m, pointData);
            if (u > 0) return u;
            var u1 = kDistM(x0, pointData.vi, m, pointData).Min();
            return -u1 * u1;
        }

        /// <summary>
        /// Orders compounds by k ascending, then runs Gaussian elimination on their rows of vi in
        /// that order to keep the first rows that are linearly independent. Returns as many
        /// compound indices as vi has columns. A row that becomes zero is moved to the end together
        /// with its index. Throws ArgumentException when no pivot row is left.
        /// </summary>
        private static List<int> SelFaces(double[] k, PointData pointData)
        {
            var indexedDistances = new List<KeyValuePair<int, double>>();

            for (int i = 0; i < k.Length; i++)
            {
                indexedDistances.Add(new KeyValuePair<int, double>(i, k[i]));
            }

            // Compares by the sign of the difference. List.Sort is not stable, so tied distances
            // can come out in any order.
            indexedDistances.Sort((p1, p2) => (p1.Value - p2.Value) > 0 ? 1 : ((p1.Value - p2.Value) < 0 ? -1 : 0));

            var t = indexedDistances.Select(kvp => kvp.Key).ToList();

            var A = new List<double[]>();

            for (var i = 0; i < pointData.vi.GetLength(0); i++)
            {
                A.Add(new double[pointData.vi.GetLength(1)]);
                for (var j = 0; j < pointData.vi.GetLength(1); j++)
                {
                    A[i][j] = pointData.vi[t[i], j];
                }
            }


            // The pivot threshold is the machine epsilon for double, multiplied by the number of
            // compounds.
            var eps2 = 2.2204460492503131E-16 * pointData.vi.GetLength(0);

            for (int i = 0; i < Math.Min(pointData.vi.GetLength(0), pointData.vi.GetLength(1)); i++)
            {
                if (Math.Abs(A[i][i]) <= eps2)  // ставим нужную строку на место
                {
                    bool flag = false;
                    int index = i;
                    int k2 = A.Count - i;
                    while (!flag)
                    {
                        if (k2 <= 0)
                            throw new ArgumentException(Properties.Resources.MatrixSystemMessage);
                        // index is the first column of row i that is not near zero. If the whole
                        // row is near zero, it moves to the end and the next row is tried, at most
                        // A.Count - i times.
                        index = A[i].TakeWhile(d => (Math.Abs(d) <= eps2)).Count();
                        if (index >= A[i].Length)
                        {
                            var movedRow = A[i];
                            A.RemoveAt(i);
                            A.Add(movedRow);
                            var movedIndex = t[i];
                            t.RemoveAt(i);
                            t.Add(movedIndex);

                            k2--;
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    // Swapping columns i and index in every row puts the pivot on the diagonal;
                    // column order does not affect which compound indices are returned.
                    foreach (var vector in A)
                    {
                        var swap = vector[i];
                        vector[i] = vector[index];
                        vector[index] = swap;
                    }
                }
                var koef = A[i][i];

                // Eliminates column i from every row below the pivot row.
                for (int j = i + 1; j < A.Count; j++)
                {
                    var eji = A[j][i];
                    for (int k1 = 0; k1 < A[j].Length; k1++)
                    {
                        A[j][k1] -= A[i][k1] / koef * eji;
                    }
                }
            }

            // The leading indices are the rows that became pivots, up to the number of
            // coordinates.
            return t.Take(pointData.vi.GetLength(1)).ToList();
        }

        /// <summary>
        /// Finds a step t at which the start point op.x0 and the n points op.x0 + t·e_j are all
        /// feasible, starting at 1 and halving each round. t is halved once more after the round
        /// that passes, so the value returned is half the step that was checked; if t = 1 passes at
        /// once, 0.5 comes back. Returns an empty string on success and a message otherwise.
        /// </summary>
        private static string InitialStep(CalcOptions op, bool[] m, PointData pointData, out int iter, out double t)
        {
            t = 1;
            int n = pointData.vi.GetLength(1);
            // The columns of t0 are vertex offsets: column 0 is zero and column j+1 is the unit
            // vector e_j.
            var t0 = new double[n, n + 1];

            for (int j = 0; j < n; j++)
            {
                t0[j, 0] = 0;
                t0[j, j + 1] = 1;
            }

            double d = Deviation(op.x0, m, pointData);
            iter = 1;
            if (d > 0)
                return "x0 out of bounds";
            d = 1;
            while (d > 0)
            {
                d = 0;
                double[] x0 = new double[n];

                for (int j = 0; j < n + 1; j++)
                {
                    for (int i = 0; i < n; i++)
                        x0[i] = t0[i, j] * t + op.x0[i];
                    // Deviations are added up over the vertices, and the round stops at the first
                    // infeasible one.
                    d += Deviation(x0, m, pointData);

                    if (d > 0)
                        break;
                }

                t = t / 2;
                iter++;
                if (iter > op.MaxIter)
                    return "Maximum iteration count achieved";
            }
            return "";
        }

        /// <summary>
        /// Calculates vector projections
        /// </summary>
        /// <param name="vx"></param>
        /// <param name="va"></param>
        /// <returns>[0] - collinear projection, [1] - orthogonal projection</returns>
        private static double[][] vDecomp(double[] vx, double[] va)
        {
            // k is the dot product divided by |va|², so vxa = k·va is the part of vx along va and
            // vxb is the remainder. vStretch returns before calling this when va is all zero.
            var vn = vLength(va);
            var k = vx.Select((vi, i) => vi * va[i]).Sum() / (vn * vn);

            var vxa = va.Select(vi => vi * k).ToArray();
            var vxb = vx.Select((vi, i) => vi - vxa[i]).ToArray();

            return new double[][] { vxa, vxb };
        }

        /// <summary>
        /// Scales the part of vx along va by ka and the part across it by kb. Example: vx = (1, 1),
        /// va = (1, 0), ka = 2 and kb = 0.5 give (2, 0.5). A zero va returns a copy of vx.
        /// </summary>
        private static double[] vStretch(double[] vx, double[] va, double ka, double kb)
        {
            double[] vxp = new double[vx.Length];
            if (va.All(v => v == 0))
            {
                Array.Copy(vx, vxp, vx.Length);
                return vxp;
            }

            var vo = vDecomp(vx, va);
            return vo[0].Select((a, i) => a * ka + vo[1][i] * kb).ToArray();
        }

        /// <summary>
        /// Returns the smallest value and the index of its first occurrence.
        /// </summary>
        private static double MinIdx(List<double> x, out int idx)
        {
            var min = x.Min();
            idx = x.IndexOf(min);
            return min;
        }

        /// <summary>
        /// Returns the largest value and the index of its first occurrence.
        /// </summary>
        private static double MaxIdx(List<double> x, out int idx)
        {
            var max = x.Max();
            idx = x.IndexOf(max);
            return max;
        }

        /// <summary>
        /// Euclidean distance between two points of equal length.
        /// </summary>
        private static double vLength(double[] x1, double[] x2)
        {
            return Math.Sqrt(x1.Select((d, i) => (d - x2[i]) * (d - x2[i])).Sum());
        }

        /// <summary>
        /// Euclidean norm.
        /// </summary>
        private static double vLength(double[] x)
        {
            return Math.Sqrt(x.Select(d => d * d).Sum());
        }

        /// <summary>
        /// Total Gibbs energy: each compound adds n_i · (Go_i + Rgas · T · ln|n_i / n_phase ·
        /// gi_i|), where n_phase sums the amounts of compounds with the same ph. Phase ids index
        /// ns, so they must be nonnegative. Example: two compounds in one phase with amounts 1 and
        /// 3 have fractions 0.25 and 0.75.
        /// </summary>
        private static double GFunction(double[] ni, PointData pointData)
        {
            double[] ns = new double[pointData.ph.Max() + 1];

            for (int i = 0; i < ns.Length; i++)
                ns[i] = 0;

            for (int i = 0; i < ni.Length; i++)
                ns[pointData.ph[i]] += ni[i];

            double d = 0;
            for (int i = 0; i < ni.Length; i++)
            {
                var a = ni[i] / ns[pointData.ph[i]] * pointData.gi[i];
                // A zero amount adds nothing, which keeps ln 0 out of the sum; Math.Abs keeps the
                // logarithm defined for negative amounts.
                d += ni[i] != 0 ? (pointData.Go[i] + EqUtils.Rgas * pointData.T * Math.Log(Math.Abs(a))) * ni[i] : 0;
            }

            return d;
        }

        /// <summary>
        /// Nelder–Mead style minimization in which the reflection, expansion and contraction moves
        /// are stretched along the recent direction of replaced vertices. Returns true, with fx =
        /// {best vertex} and fy its value, when the tolerances are met or the budget runs out.
        /// Returns false as soon as a point fails the test, with fx = {inside point, failing point}
        /// and fy left at NaN. iter counts most target evaluations.
        /// </summary>
        private static bool Simplex804(TargetFunction target, TestFunction test, CalcOptions op, out List<double[]> fx, out double fy, out int iter)
        {
            iter = 0;
            fx = new List<double[]>();
            fy = double.NaN;
            var x = new double[op.n + 1][];
            x[0] = new double[op.n];
            Array.Copy(op.x0, x[0], op.n);
            // The starting simplex is op.x0 plus n copies of it, each moved by op.t along one
            // axis.
            for (int j = 0; j < op.n; j++)
            {
                x[j + 1] = new double[op.n];
                Array.Copy(op.x0, x[j + 1], op.n);
                x[j + 1][j] += op.t;
            }
            var nf = new List<double>();
            for (int i = 0; i < op.n + 1; i++)
            {
                // If a starting vertex fails the test, fx[0] is the op.x0 array itself.
                if (!test(x[i]))
                {
                    fx.Add(op.x0);
                    fx.Add(x[i]);
                    return false;
                }

                nf.Add(target(x[i]));
                iter++;
            }
            var xn = new double[op.n];
            for (int j = 0; j < op.n; j++)
            {
                xn[j] = 0;
                for (int i = 0; i < op.n + 1; i++)
                {
                    xn[j] += x[i][j];
                }
                xn[j] /= (op.n + 1);
            }
            double fxn = target(xn);
            // Convergence measures: the steepest value change from the centroid to any vertex, and
            // the distance of the farthest vertex from the centroid.
            var maxValueSlope = nf.Select((fi, i) => Math.Abs((fi - fxn) / vLength(x[i], xn))).Max();
            var maxVertexDistance = x.Select(xi => vLength(xi, xn)).Max();
            var vbuff = new List<double[]>();

            double fTrial = double.NaN,
                fWorst = double.NaN,
                fBest = double.PositiveInfinity;
            int l1 = 0, l2 = 0;
            // Runs while any tolerance is unmet: ey on slope, ex on size, fmin on the best value,
            // and an infinite setting disables its criterion. Stops early when all vertex values
            // equal the centroid value, or when the trial, centroid and worst values coincide.
            while ((maxValueSlope > op.ey || maxVertexDistance > op.ex || fBest > op.fmin) && (!nf.All(fi => (fi == fxn)) && (fTrial != fxn || fxn != fWorst)))
            {
                // fBest receives the lowest vertex value and fWorst the highest; l2 marks the vertex
                // being replaced.
                fBest = MinIdx(nf, out l1);
                fWorst = MaxIdx(nf, out l2);
                // Centroid of every vertex except the worst one, l2.
                for (int j = 0; j < op.n; j++)
                {
                    xn[j] = 0;
                    for (int i = 0; i < op.n + 1; i++)
                        if (i != l2)
                            xn[j] += x[i][j];
                    xn[j] /= op.n;
                }
                fxn = target(xn);
                iter++;
                // vbuff keeps the last nv replaced vertices. t points from the oldest to the
                // newest of them and gives the stretch direction; it is zero while only one vertex
                // is stored.
                vbuff.Add(x[l2]);
                if (vbuff.Count > op.nv)
                    vbuff.RemoveAt(0);

                var t = vbuff.Last().Select((vl, i) => vl - vbuff[0][i]).ToArray();
                // Reflection through the centroid: xp = xn + a · (xn − worst), then stretched.
                var xpStretch = vStretch(xn.Select((xi, i) => op.a * (xi - x[l2][i])).ToArray(), t, op.ka, op.kb);
                var xp = xn.Select((xi, i) => xi + xpStretch[i]).ToArray();
                if (!test(xp))
                {
                    fx.Add(xn);
                    fx.Add(xp);
                    return false;
                }
                fTrial = target(xp);

                iter++;

                // The trial beat the best vertex, so an expansion further along the same line is
                // tried, and the lower of the two points replaces the worst vertex.
                if (fTrial < fBest)
                {
                    var we = vStretch(xn.Select((xi, i) => op.g * (xp[i] - xi)).ToArray(), t, op.ka, op.kb);
                    var xs = xn.Select((xi, i) => xi + we[i]).ToArray();
                    if (!test(xs))
                    {
                        fx.Add(xn);
                        fx.Add(xs);
                        return false;
                    }
                    var fxs = target(xs);
                    iter++;
                    if (fxs < fTrial)
                    {
                        Array.Copy(xs, x[l2], op.n);
                        nf[l2] = fxs;
                    }
                    else
                    {
                        Array.Copy(xp, x[l2], op.n);
                        nf[l2] = fTrial;
                    }
                }
                else if (fTrial >= fWorst)
                {
                    // Contraction toward the worst vertex; the contracted point replaces the worst
                    // whatever its value.
                    var wc = vStretch(xn.Select((xi, i) => op.b * (x[l2][i] - xi)).ToArray(), t, op.ka, op.kb);
                    var xZv = xn.Select((xi, i) => xi + wc[i]).ToArray();
                    if (!test(xZv))
                    {
                        fx.Add(xn);
                        fx.Add(xZv);
                        return false;
                    }
                    Array.Copy(xZv, x[l2], op.n);
                    nf[l2] = target(xZv);
                    iter++;
                }
                else
                {
                    // Otherwise the reflected point replaces the worst vertex.
                    Array.Copy(xp, x[l2], op.n);
                    nf[l2] = fTrial;
                }
                // When the budget runs out, the vertex reported is l1, the lowest at the start of
                // this pass.
                if (iter >= op.MaxIter)
                {
                    fx.Add(x[l1]);
                    fy = nf[l1];
                    return true;
                }
                maxValueSlope = nf.Select((fi, i) => Math.Abs((fi - fxn) / vLength(x[i], xn))).Max();
                maxVertexDistance = x.Select(xi => vLength(xi, xn)).Max();
            }
            // l1 is still 0 if the loop never ran, in which case the reported vertex is the copy
            // of op.x0.
            fx.Add(x[l1]);
            fy = nf[l1];
            return true;
        }
        #endregion
    }
}
