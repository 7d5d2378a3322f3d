/*
 * Turns gross element amounts into an equilibrium composition and builds the inputs for that
 * calculation. Elements2Composition first finds non-negative starting amounts that match the
 * element totals. Simplex53 then searches over reaction coordinates, scoring each point with
 * GFunction and checking it with Deviation, and both of these map coordinates to amounts through
 * Coord2Composition. The other helpers build the element-by-compound matrix, element totals over a
 * quantity range, phase ids, Gibbs energy tables and temperature-interval subtasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Math;
using Lorlevex.Ixrivo.Framework.Mathematics.Matrix;

namespace Lorlevex.TDModule.Equilibrium
{
	public static class EqUtils
	{
		/// <summary>
		/// Amounts are noInitial plus vi times the coordinates, so the search runs in reactionCount
		/// dimensions and S and E only fix the starting point; eMin and sumG are the best
		/// coordinates found and the objective value there.
		/// </summary>
		public static double[] Elements2Composition(double[,] S, double[] E, double[,] vi, int[] ph, double[] gi, double[] Go, double T, out double sumG, out double[] eMin, out int iterCount, Simplex53.LogFunction logFun, string tag, Simplex53CalcOptions calcOptions)
		{
			var noInitial = InitialComposition1(S, E);

			int reactionCount = vi.GetLength(1);
			int quantityAtoms = S.GetLength(1);

			Simplex53.NFunction tFun = (e => GFunction(noInitial, vi, e, ph, gi, Go, T));
			Simplex53.NFunction globalCritera = (ni => Deviation(noInitial, vi, ni));
			var vertices = Utils.FindVertices(quantityAtoms, reactionCount, noInitial, vi, globalCritera);
			var estimate = InitialEstimate(vertices, tFun);

			var s53 = new Simplex53(tFun, globalCritera, reactionCount, estimate, calcOptions);
			var settings = s53.GetOptions();
			settings.LogFun = logFun;
			s53.SetOptions(settings);
			s53.tag = tag;

			eMin = s53.Optimize(out sumG);
			iterCount = s53.GetIter();

			return Coord2Composition(noInitial, vi, eMin);
		}

		/// <summary>
		/// Вычисление столбца начальных концентраций χ, так чтобы значение Dev(χ) было минимальным.
		/// </summary>
		/// <param name="C">Матрица составов</param>
		/// <param name="E">Валовой состав</param>
		/// <returns>Столбец начальных концентраций</returns>
		public static double[] InitialComposition1(double[,] C, double[] E)
		{
			// C has one row per element and one column per compound, so x holds compound amounts
			// and C·x gives the element totals they produce.
			int numberOfAtoms = C.GetLength(1);//количество веществ из которых составляется вектор концентраций
			var CTemp = C;
			var x = new double[numberOfAtoms];
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = 0.0;
            }

			// w = Cᵀ(E − Cx) is the negative gradient of half the squared residual; a positive
			// entry means raising that amount lowers the residual.
			var Cx = Matrix.productM(CTemp, x, false);
			var EmCx = Matrix.subtractionAB(E, Cx);
			var w = Matrix.productM(Matrix.Converter(CTemp), EmCx, false).Cast<double>().ToList();

			var iter = 0;
			var maxIterations = 3 * numberOfAtoms;
			// Machine epsilon scaled by the norms and sizes of C and E; gradients and amounts
			// below it count as zero.
			double tol = 2.22044604925031E-16 * Matrix.norm(CTemp, 1) * numberOfAtoms * Matrix.norm(E, 1) * E.Length;
			// Active-set non-negative least squares: P marks compounds whose amounts are free, Z
			// marks those held at zero, and each index is in exactly one of the two sets.
			bool[] P = new bool[numberOfAtoms];
			bool[] Z = new bool[numberOfAtoms];
			List<double> wz = new List<double>(numberOfAtoms);
			for (int i = 0; i < numberOfAtoms; i++)
			{
				P[i] = false;
				Z[i] = true;
				wz.Add(0);
			}
			double[] z = new double[numberOfAtoms];

			int iter1 = 0;
			// Runs while some zero-held compound has w above tol; for an all-zero E the all-zero z
			// is returned at once.
			while (Proverka(w, Z, tol))
			{
				iter++;
				for (int i = 0; i < numberOfAtoms; i++)
				{
					z[i] = 0;
				}

				for (int i = 0; i < numberOfAtoms; i++)
				{
					if (P[i])
					{
						wz[i] = Double.NegativeInfinity;
					}
					if (Z[i])
					{
						wz[i] = w.ElementAt(i);
					}
				}
				// Free entries were set to negative infinity, so only a zero-held compound can be
				// picked; ties go to the lowest index.
				int t = wz.FindIndex(h => h == wz.Max());

				P[t] = true;
				Z[t] = false;

				// Matrix.divideL on the P columns gives one value per free compound, and
				// ExpandArray puts them back at full length with zeros elsewhere.
				List<double> Z1 = Matrix.divideL(SelectColumns(CTemp, P), E).Cast<double>().ToList();

				z = ExpandArray(Z1, P);
				// A negative free value is not allowed, so x moves only part of the way toward z,
				// and compounds that reach zero return to Z before solving again.
				while (Z1.Any(zi => zi < 0))
				{
					iter1++;
					if (iter1 > maxIterations)
					{
						// After maxIterations inner passes in total, the current solution is
						// returned, negative entries included.
						return ExpandArray(Z1, P);
					}
					bool[] Q = z.Select((d, i) => d <= 0 && P[i]).ToArray();
					// alpha is the smallest x/(x − z) over free compounds with z ≤ 0; for example,
					// x = 2 and z = −2 give 0.5, which lands x exactly on 0.
					double alpha = z.Select((d, i) => 1 / (1 - d / x[i]))
						.Where((d, i) => Q[i])
						.Min();
					x = x.Select((d, i) => d + alpha * (z[i] - d)).ToArray();

					Z = x.Select((d, i) => (Math.Abs(d) < tol && P[i]) || Z[i]).ToArray();
					P = (from b in Z
						 select !b).ToArray();
                    for (int i = 0; i < numberOfAtoms; i++)
                    {
                        z[i] = 0;
                    }

					Z1 = Matrix.divideL(SelectColumns(CTemp, P), E).Cast<double>().ToList();
					z = ExpandArray(Z1, P);
				}
				System.Array.Copy(z, x, z.Length);
				Cx = Matrix.productM(CTemp, x, false);
				EmCx = Matrix.subtractionAB(E, Cx);
				w = Matrix.productM(Matrix.Converter(CTemp), EmCx, false).Cast<double>().ToList();
			}

			return z;
		}
		/// <summary>
		/// Scatters z1 in order into the indices where P is true and puts zero elsewhere: z1 = {4,
		/// 5} with P = {false, true, true} gives {0, 4, 5}.
		/// </summary>
		private static double[] ExpandArray(IEnumerable<double> z1, bool[] P)
		{
			var result = new double[P.Length];
			int j = 0;
			for (int i = 0; i < P.Length; i++)
			{
				if (P[i])
				{
					result[i] = z1.ElementAt(j);
					j++;
				}
				else
				{
					result[i] = 0;
				}
			}
			return result;
		}
		private static double[,] SelectColumns(double[,] S, IEnumerable<bool> P)
		{
			var result = new double[S.GetLength(0), P.Count(b => b)];
			for (int i = 0; i < S.GetLength(0); i++)
			{
				int j = 0;
				for (int k = 0; k < S.GetLength(1); k++)
				{
                    if (P.ElementAt(k))
                    {
                        result[i, j] = S[i, k];
                        j++;
                    }
				}
			}
			return result;
		}
		private static bool Proverka(IEnumerable<double> w, bool[] Z, double tol)
		{
			for (int i = 0; i < w.Count(); i++)
			{
				if (Z.ElementAt(i) && w.ElementAt(i) > tol)
				{
					return true;
				}
			}
			return false;
		}



		/// <summary>
		/// (|a| − a)² is 0 for a ≥ 0 and 4a² for a &lt; 0, so only negative amounts count: amounts
		/// (1, −0.5) give sqrt(1) = 1.
		/// </summary>
		private static double Deviation(double[] no, double[,] vi, double[] e)
		{
			return Math.Sqrt(Coord2Composition(no, vi, e).Select(a => (Math.Abs(a) - a) * (Math.Abs(a) - a)).Sum());
		}

		/// <summary>
		/// Divides the sum of the vertices by taskDimension + 1, then weights that average 1:2 with
		/// the vertex of lowest tFun: vertices 0 and 3, with the best at 3, give (1.5 + 6) / 3 =
		/// 2.5.
		/// </summary>
		private static double[] InitialEstimate(double[][] v, Simplex53.NFunction tFun)
		{
			int taskDimension = v[0].Length;
			double[] result = new double[taskDimension];

			foreach (double[] arr in v)
				for (int i = 0; i < taskDimension; i++)
					result[i] += arr[i];

			result = result.Select(a => a / (taskDimension + 1)).ToArray();

			Utils.MinValue(v.Select(a => tFun(a)).ToArray(), out int idxVrTMin);
			for (int i = 0; i < taskDimension; i++)
				result[i] = (result[i] + v[idxVrTMin][i] * 2) / 3;

			return result;
		}

		#region GFunctions

		internal const double Rgas = 8.314;

		/// <summary>
		/// Sums nᵢ(Goᵢ + R·T·ln|xᵢ·giᵢ|), where xᵢ is nᵢ divided by the total amount of its phase
		/// ph[i]; zero amounts are skipped before the logarithm is taken. For example, amounts 1
		/// and 3 in one phase give x = 0.25 and 0.75.
		/// </summary>
		private static double GFunction(double[] no, double[,] vi, double[] e, int[] ph, double[] gi, double[] Go, double T)
		{
			int numberOfNa = no.Length;
			int numberFazes = ph.Max();

			var compsition = Coord2Composition(no, vi, e);
			double[] sumComposition = new double[numberOfNa];
			double[] sumUslov = new double[numberOfNa];
			for (int fi = 0; fi <= numberFazes; fi++)
			{
				double sum = compsition.Where((ani, ii) => ph[ii] == fi).Sum();
				for (int ni = 0; ni < numberOfNa; ni++)
				{
					sumComposition[ni] = ph[ni] == fi ? sum : sumComposition[ni];
				}
			}
			for (int i = 0; i < numberOfNa; i++)
			{
				sumUslov[i] = compsition[i] / sumComposition[i] * gi[i];
			}

			double result = 0;
			for (int i = 0; i < numberOfNa; i++)
			{
				result += compsition[i] != 0 ? (Go[i] + Rgas * T * Math.Log(Math.Abs(sumUslov[i]))) * compsition[i] : 0;
			}
			return result;
		}

		/// <summary>
		/// Формула пересчета координат в состав, не дополнительных переменных
		/// </summary>
		/// <param name="no">Начальные значения концентраций</param>
		/// <param name="vi">Матрица вхождения РВ</param>
		/// <param name="e">Столбец чисел отвечающих координатам многогранника, является результатом работы симплекс метода</param>
		/// <returns>Концентрации компонентов</returns>
		private static double[] Coord2Composition(double[] no, double[,] vi, double[] e)
		{
			double[] ni = new double[no.Length];
			Coord2CompositionR(no, vi, e, ref ni);
			return ni;
		}

		/// <summary>
		/// Преобразование ooc в состав R
		/// </summary>
		private static void Coord2CompositionR(double[] no, double[,] vi, double[] e, ref double[] ni)
		{
            //Параметры
			int naC = no.Length;
			int peC = vi.GetLength(1);

			// Example: no = (1, 0), a single reaction column (−2, 1) and e = (0.25) give amounts
			// (0.5, 0.25).
			for (int i = 0; i < naC; i++)
			{
				ni[i] = no[i];
				for (int j = 0; j < peC; j++)
				{
					ni[i] += vi[i, j] * e[j];
				}
			}
		}
		#endregion

		#region IntArrayPhase
		/// <summary>
		/// GAS is always 0, and other names get 1, 2, … by order of first appearance, because the
		/// filter sees the dictionary as it fills: {SOL, GAS, LIQ, SOL} gives {1, 0, 2, 1}.
		/// </summary>
		public static int[] GetPhaseIntIds(IList<string> phasesIds)
		{
			var phasesDict = new Dictionary<string, int>
			{
				{ "GAS", 0 }
			};

			int number = 1;
			foreach (string str in phasesIds.Where(str => !phasesDict.ContainsKey(str)))
			{
				phasesDict.Add(str, number++);
			}

			return phasesIds.Select(str => phasesDict[str]).ToArray();
		}
		#endregion

		public static IEnumerable<T> ParseToSequence<T>(string str, string separator, System.Func<string, T> parseSequenceItemFunc)
		{
			return str.Split(new[] { separator }, System.StringSplitOptions.RemoveEmptyEntries).Select(parseSequenceItemFunc);
		}

		/// <summary>
		/// возвращает данные по свободной энергии Гибсса из базы данных
		/// </summary>
		/// <param name="ows">объект CompoundEx с указанием литературного источника</param>
		public static SortedDictionary<double, double> GetDefaultData(this ObjectWithLitSource<CompoundEx> ows)
		{
			var result = new SortedDictionary<double, double>();
			var cEx = ows.Key;
			var src = ows.LiterarySource;

			const double eps = 1e-12;
			// eps keeps records that sit at the range limits despite rounding; two records at the
			// same T make SortedDictionary.Add throw.
			var records = DataManager.Instance.GetThermData(cEx.Compound, td => td.T >= cEx.TMin - eps && td.T <= cEx.TMax + eps, src);
			foreach (var td in records.Where(td => td.G != null))
			{
				result.Add(td.T, (double)td.G);
			}
			return result;
		}

		#region Построение матриц для расчета равновесного полибарически элементарного состава вещества.

		/// <summary>
		/// Entry [i, j] counts the atoms of element i in compound j, and the columns follow the
		/// list order.
		/// </summary>
		public static double[,] MatrixS(List<CompoundEx> compounds)
		{
			var elements = GetElementalComposition(compounds);

			var m = new double[elements.Count, compounds.Count()];
			for (int i = 0; i < elements.Count; i++)
			{
				for (int j = 0; j < compounds.Count(); j++)
				{
					m[i, j] = compounds[j].Compound.Count(elements[i].ChId);
				}
			}
			return m;
		}

		private static IList<Ch> GetElementalComposition(IEnumerable<CompoundEx> compExMap)
		{
			var elements = new List<Ch>();
			CompoundEx.GetElements(compExMap, elements);
			return elements;
		}

		/// <summary>
		/// With nPoints ≤ 1 only QuantityMin is used; each point's compound amounts times MatrixS
		/// give its element totals, and nPoints ≤ 0 returns an empty list.
		/// </summary>
		public static List<double[]> ElementalCompositions(this List<CompoundEx> compounds, int nPoints)
		{
			var m = nPoints <= 1
				? new List<double[]> { compounds.Select(c => c.QuantityMin).ToArray() }
				: Utils.Linspace(compounds.Select(c => c.QuantityMin).ToArray(), compounds.Select(c => c.QuantityMax).ToArray(), nPoints);

			var S = MatrixS(compounds);
			var ns = new List<double[]>(nPoints);
			for (int i = 0; i < nPoints; i++)
				ns.Add(Utils.MatrixMultiplication(S, m[i]));

			return ns;
		}

		/// <summary>
		/// Each pair of adjacent distinct TMin/TMax boundaries becomes a subtask holding both ends
		/// plus the requested temperatures strictly between them: ranges [300, 1000] and [500,
		/// 1500] with 400, 600 and 1200 give [300, 500]+400, [500, 1000]+600 and [1000, 1500]+1200.
		/// </summary>
		public static IEnumerable<EquilibriumSubTaskData> MakeSubtasks(this ICollection<CompoundEx> compounds, List<double> pRange, IEnumerable<double> temperatures, int quantityPoints)
		{
			List<EquilibriumSubTaskData> data = new List<EquilibriumSubTaskData>();
			List<double> allBoarders = new List<double>();
			foreach (var comp in compounds)
			{
				var tMin = comp.TMin;
				var tMax = comp.TMax;
				if (!allBoarders.Contains(tMin))
					allBoarders.Add(tMin);
				if (!allBoarders.Contains(tMax))
					allBoarders.Add(tMax);
			}
			allBoarders.Sort();

			int maxId = compounds.Max(c => c.Id);

			for (int i = 1; i < allBoarders.Count; i++)
			{
				var tLeft = allBoarders[i - 1];
				var tRight = allBoarders[i];
				var temps = new List<double> { tLeft, tRight };
				temps.AddRange(temperatures.Where(t => t > tLeft && t < tRight));
				var subTask = new EquilibriumSubTaskData(temps) { PressureRange = pRange, QuantityPointsCount = quantityPoints };
				foreach (var compound in compounds)
				{
					var cc = compound.Extract(++maxId, temps);
					if (cc != null)
						subTask.Add(cc);
				}
				data.Add(subTask);
			}


			// When all compounds share one TMin equal to TMax there is a single boundary and no
			// pair, so one subtask is made at that temperature.
			if (allBoarders.Count == 1)
			{
				var temps = new List<double> { allBoarders[0] };
				var subTask = new EquilibriumSubTaskData(temps) { PressureRange = pRange, QuantityPointsCount = quantityPoints };
				foreach (var compound in compounds)
				{
					var cc = compound.Extract(maxId++, temps);
					if (cc != null)
						subTask.Add(cc);
				}
				data.Add(subTask);
			}

			return data;
		}

		#endregion
	}
}
