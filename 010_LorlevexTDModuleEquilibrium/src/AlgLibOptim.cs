using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using static alglib;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TDModule.Equilibrium.Properties;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Math;

namespace Lorlevex.TDModule.Equilibrium
{
    /// <summary>
    /// Снижение размерности задачи равновесия и её решения методом скорейшего спуска
    /// </summary>
    public class AlgLibOptim
    {
        /// <summary>
        /// Название компонентов
        /// </summary>
        private readonly string[] _nameComp;
        /// <summary>
        /// Условные№ фаз
        /// </summary>
        private readonly int[] _phases;
        /// <summary>
        /// Матрица энергий Гиббса
        /// </summary>
        private readonly double[,] Gi;
        /// <summary>
        /// Коэффициенты активностей
        /// </summary>
        private double[] g;
        /// <summary>
        /// Матрица коэффициентов реакций
        /// </summary>
        private readonly double[,] _matrixComp;
        /// <summary>
        /// Температуры
        /// </summary>
        private readonly double[] _temperatures;
        /// <summary>
        /// Давление
        /// </summary>
        private double _pressure;
        /// <summary>
        /// Матрица свободных компонентов [B]
        /// </summary>
        public static double[] MatrixSvobod;
        /// <summary>
        /// Матрица реакций [V]
        /// </summary>
        private double[,] v;
        /// <summary>
        /// Число столбцов
        /// </summary>
        private int nCols;
        /// <summary>
        /// Число строк
        /// </summary>
        private int nRows;
        // Ниже приведены параметры, возвращаемые функцией rmatrixsolvels
        private int info;
        private densesolverlsreport rep;
        private minbleicreport rep1;
        /// <summary>
        /// Начальные координаты вектора(он же корень матричного ур-я из снижения размерности функции, см. получение матрицы реакций)
        /// </summary>
        private double[] _x0;
        /// <summary>
        /// Массив ограничений
        /// </summary>
        private double[,] c;
        /// <summary>
        /// Типы ограничений(была ли использование точного равенства или неравенства для ограничений)
        /// </summary>
        private int[] ct;
        /// <summary>
        /// Настройки расчета
        /// </summary>
        private readonly AlgLibCalcOptions _options;

        /// <summary>
        /// Конструктор класса вычечления химического равновесия на основе набора данных для подзадачи
        /// </summary>
        /// <param name="subTaskData"></param>
        public AlgLibOptim(EquilibriumSubTaskData subTaskData, AlgLibCalcOptions calcOptions)
        {
            // Invalid subtask data stops construction with the collected errors as the exception
            // message.
            ErrorCollector errors;
            if (!subTaskData.Validate(out errors))
                throw new ArgumentException(errors.ToString());

            _temperatures = subTaskData.TemperatureRange.ToArray();
            _nameComp = new string[subTaskData.Count];
            string[] phaseGroups = new string[subTaskData.Count];
            _matrixComp = subTaskData.GetMatrixS();
            nCols = subTaskData.Count;
            nRows = _matrixComp.GetLength(0);
            // Gi has one row per component and one column per temperature, filled in the order
            // GibbsEnergyMap enumerates.
            Gi = new double[subTaskData.Count, subTaskData.TemperatureRange.Count()];
            g = new double[nCols];

            for (int i = 0; i < subTaskData.Count; i++)
            {
                var c = subTaskData[i];
                _nameComp[i] = c.GetFullName();
                phaseGroups[i] = c.PhaseGroup;
                // Only this constructor takes activity coefficients from the data; the other sets
                // all of them to 1.
                g[i] = c.CoefsActivity;
                int indx = 0;
                foreach (var item in c.GibbsEnergyMap)
                {
                    Gi[i, indx] = item.Value;
                    indx++;
                }
            }
            // если матрица реакций прилетела, значит будиим использовать её вместо собственноручно узеннной
            if (subTaskData.MatrixV != null)
            {
                // The supplied reaction matrix is copied element by element, so later changes to
                // the subtask's array do not reach this instance.
                v = new double[subTaskData.MatrixV.GetLength(0), subTaskData.MatrixV.GetLength(1)];
                for (int i = 0; i < subTaskData.MatrixV.GetLength(0); i++)
                    for (int j = 0; j < subTaskData.MatrixV.GetLength(1); j++)
                        v[i,j] = subTaskData.MatrixV[i, j];
            }
            // Phase groups become integer ids; id 0 is treated as the gas phase, whose activity
            // factor is later multiplied by pressure.
            _phases = EqUtils.GetPhaseIntIds(phaseGroups);
            _x0 = new double[nCols];
            
            _options = calcOptions;
        }

        /// <summary>
        /// Builds the solver from raw arrays; gi must have keys 0..Count-1, and a shorter list
        /// leaves zeros in the trailing Gi columns.
        /// </summary>
        public AlgLibOptim(string[] nameComp, int[] phases, IDictionary<int, List<double>> gi, double[,] matrixComp, double[] temperatures, AlgLibCalcOptions calcOptions)
        {
            nCols = nameComp.Length;
            nRows = matrixComp.GetLength(0);
            _nameComp = nameComp;
            _phases = phases;
            _temperatures = temperatures;
            _matrixComp = matrixComp;
            g = new double[nCols];
            for (int i = 0; i < nCols; i++)
            {
                g[i] = 1;
            }

            _options = calcOptions;
            Gi = new double[gi.Count, gi.Max(c => c.Value.Count)];
            for (int c = 0; c < gi.Count; c++)
            {
                for (int i = 0; i < gi[c].Count; i++)
                {
                    Gi[c, i] = gi[c][i];
                }
            }

            _x0 = new double[nCols];
        }
        /// <summary>
        /// Инициалиция данных
        /// </summary>
        /// <param name="pressure">Давление</param>
        /// <param name="matrixSvobod">Матрица свободных компонентов</param>
        public void Init(double pressure, double[] matrixSvobod)
        {
            // MatrixSvobod is static, so instances running at the same time share one
            // free-component vector and the last Init wins.
            MatrixSvobod = matrixSvobod;
            _pressure = pressure;
        }

        public CalcMethodOptions GetOptions()
        {
            return _options;
        }

        /// <summary>
        /// Метод расчёта химического равновесия на основе снижения размерности задачи и метода наискорейшего спуска
        /// </summary>
        public List<OutputParameters> Process()
        {
            List<OutputParameters> listResParams = new List<OutputParameters>();
            OutputParameters[] resMap = new OutputParameters[_temperatures.Length];

            // Null is returned without running anything when the reaction matrix has no columns.
            if (!InitialData())
                return null;
            // Constraints need _x0 and v, so this must follow InitialData.
            BoundaryConditions();
            
            // Temperatures run in parallel; each task writes only its own slot of resMap, which
            // keeps results in temperature order.
            Parallel.For(0, _temperatures.Length, i =>
            {
                resMap[i] = Process(i);
            });

            listResParams.AddRange(resMap);
            return listResParams;
        }

        /// <summary>
        /// Copies the Gibbs energies for one temperature column, so the in-place scaling in
        /// Process(t, enGibbs) leaves Gi untouched.
        /// </summary>
        public OutputParameters Process(int temperatureIndex)
        {
            double t = _temperatures[temperatureIndex];
            double[] res = new double[nCols];
            for (int i = 0; i < nCols; i++)
            {
                res[i] = Gi[i, temperatureIndex];
            }
            return Process(t, res);
        }

        public OutputParameters Process(double t, double[] enGibbs)
        {
            for (int i = 0; i < enGibbs.Length; i++)
            {
                // Scales energies by 1000 in place; the result is divided by 1000 again at the
                // end, so input and output share the same unit.
                enGibbs[i] = enGibbs[i]*1000;
            }
            // Снижение размерности задачи находим решения матричного ур-я относительно свободных коэффициентов
            // [Vi]^t*х+[X10;X20;...;Xs0] = 0
            double[] x = new double[v.GetLength(1)];
            // The search runs over reaction coordinates, one per column of v, starting from all
            // zeros, which is the composition _x0.
            minbleicstate state;
            minbleiccreatef(x, _options.Diffstep, out state);
            // The linear constraints keep each component quantity _x0 + v·x non-negative.
            minbleicsetlc(state, c, ct);

            // Установка критерия останова алгоритма
            minbleicsetinnercond(state, _options.Epsg, _options.Epsf, _options.Epsx);
            minbleicsetoutercond(state, _options.Epso, _options.Epsi);

            // Вычисление функции Гиббса

            double[] gi = g.Select((value, i) => _phases[i] == 0 ? g[i] * _pressure : g[i]).ToArray();
            
            // Pressure enters the objective only through gi, where gas-phase (id 0) coefficients
            // are multiplied by _pressure.
            ndimensional_func gibbsObjective = (double[] e1, ref double sumGibbs, object o) => 
                sumGibbs = GFunction(_x0, v, e1, _phases, gi, enGibbs, t);

            // Опитимизация с помощью метода наискорейшего спуска
            alglib.minbleicoptimize(state, gibbsObjective, null, null);
            // The optimum x replaces the starting array with ALGLIB's result.
            minbleicresults(state, out x, out rep1);
            // Пропорция
            double[] no = Coord2Composition(_x0, v, x);

            double gibbsEnergy = GFunction(_x0, v, x, _phases, gi, enGibbs, t)/1000;
            // EnergGibbsSpec divides by the total quantity; a total of zero gives infinity or NaN.
            OutputParameters res = new OutputParameters
            {
                EnergGibbs = gibbsEnergy,
                EnergGibbsSpec = gibbsEnergy/no.Sum(),
                Temperature = t,
                Pressure = _pressure,
                IterCount = rep1.outeriterationscount+rep1.inneriterationscount
            };

            for (int i = 0; i < x.Length; i++)
            {
                res.CoordinatesReact.Add(x[i]);
            }
            // Each reaction is a column of v, written out as one list of per-component
            // coefficients.
            for (int i = 0; i < v.GetLength(1); i++)
            {
                var tempList = new List<double>();
                for (int j = 0; j < v.GetLength(0); j++)
                {
                    tempList.Add(v[j,i]);
                }
                res.MatrixReacts.Add(tempList);
            }
            for (int i = 0; i < _nameComp.Length; i++)
            {
                // A repeated component name makes Add throw.
                res.QuantitiesMap.Add(_nameComp[i], no[i]);
            }

            return res;
        }

        /// <summary>
        /// Нахождение приведённого уравнения Гиббса
        /// Функция Гиббса для получения количества веществ(no) и вычисления при этом дельты G
        /// </summary>
        /// <param name="no">Начальные координаты вектора(он же корень матричного ур-я из снижения размерности функции, см. получение матрицы реакций)</param>
        /// <param name="vi">Матрица коэфициентов реакций</param>
        /// <param name="e">Искомые параметры</param>
        /// <param name="ph">Типы фаз компонент</param>
        /// <param name="gi">Коэффициенты активности</param>
        /// /// <param name="Go">Энергия Гиббса</param>
        /// <param name="T">Температура</param>
        /// <returns></returns>
        public static double GFunction(double[] no, double[,] vi, double[] e, int[] ph, double[] gi, double[] Go, double T)
        {
            int numComps = no.Length;
            // Phase ids are assumed to run from 0 to the largest id.
            int numPhases = ph.Max();

            double[] ni = Coord2Composition(no, vi, e);

            double[] nijSummation = new double[numComps];
            double[] nxipsi = new double[numComps];

            for (int j = 0; j <= numPhases; j++)
            {
                int j1 = j;
                // Each component gets the total quantity of its own phase, which makes ni/sum its
                // mole fraction within that phase.
                double sum = ni.Where((ani, ii) => ph[ii] == j1)
                    .Sum();
                for (int i = 0; i < numComps; i++)
                    if (ph[i] == j)
                        nijSummation[i] = sum;
            }

            for (int i = 0; i < numComps; i++)
            {
                // A phase with zero total gives NaN here; such components are skipped below only
                // when their own ni is exactly 0.
                nxipsi[i] = (ni[i] / nijSummation[i]) * gi[i];
            }

            double res = 0;

            for (int i = 0; i < numComps; i++)
            {
                // Zero-quantity terms are dropped because n·ln n tends to 0; Abs keeps the log
                // defined when the optimizer briefly gives a negative quantity.
                res += ni[i] != 0 ? (Go[i] + EqUtils.Rgas * T * Math.Log(Math.Abs(nxipsi[i]))) * ni[i] : 0;
            }

            return res;
        }

        /// <summary>
        /// Перевод из координат в пропорции
        /// </summary>
        /// <param name="no">Начальные координаты вектора(он же корень матричного ур-я из снижения размерности функции, см. получение матрицы реакций)</param>
        /// <param name="vi">Матрица коэфициентов реакций[V]</param>
        /// <param name="e">Координаты вектора</param>
        public static double[] Coord2Composition(double[] no, double[,] vi, double[] e)
        {
            double[] ni = new double[no.Length];
            Coord2CompositionR(no, vi, e, ref ni);
            return ni;
        }

        /// <summary>
        /// Перевод из координат в пропорции(избавленный от new ради оптимизации)
        /// </summary>
        /// <param name="no">Начальные координаты вектора(он же корень матричного ур-я из снижения размерности функции, см. получение матрицы реакций)</param>
        /// <param name="vi">Матрица коэфициентов реакций[V]</param>
        /// <param name="e">Координаты вектора</param>
        /// <param name="ni">Куда записать результат</param>
        public static void Coord2CompositionR(double[] no, double[,] vi, double[] e, ref double[] ni)
        {
            int numComps = no.Length;
            // Each component quantity is ni = no_i + Σ_j v[i,j]·e_j; with no = {1,0}, v =
            // {{-1},{2}} and e = {0.5}, ni = {0.5, 1}.
            int numReacts = vi.GetLength(1);

            for (int i = 0; i < numComps; i++)
            {
                ni[i] = no[i];
                for (int j = 0; j < numReacts; j++)
                    ni[i] += vi[i, j] * e[j];
            }
        }

        /// <summary>
        /// Задание ограничений
        /// </summary>
        public void BoundaryConditions()
        {
            // Задание ограничений XЕ0
            // |v11 v21...vn1  -X10|
            // |v12 v22...vn2  -X20|
            //c=|... ...   ...  ...|
            // |...            ...|
            // |v1r v2r...vnr  -Xn0|

            c = new double[v.GetLength(0),v.GetLength(1) + 1];
            // Row j reads Σ_i v[j,i]·x_i ≥ -X_j0, which is component j staying non-negative.
            for (int j = 0; j < v.GetLength(0); j++)
            {
                for (int i = 0; i < v.GetLength(1) + 1; i++)
                {
                    if (i == v.GetLength(1))
                    {
                        c[j, i] = -_x0[j];
                    }
                    else
                    {
                        c[j, i] = v[j,i];
                    }
                }
            }
            // исп-я неравенство или энное точное равенство
            ct = new int[v.GetLength(0)];
            // Type 1 marks every row as a "≥" inequality, not an equality.
            for (int i = 0; i < ct.Length; i++)
                ct[i] = 1;
        }

        /// <summary>
        /// Отдельный метод ини́циализации -- побочный  эффект -- использует matrixV
        /// </summary>
        public bool InitialData()
        {
            var errors = new ErrorCollector();
            if (v == null)
                v = MatrixHelper.GetReactionsMatrix(_matrixComp);
            if (v.GetLength(1) != 0)
            {
                // _x0 is the least-squares solution of S·x = B, any composition that satisfies the
                // element balance; the reaction coordinates are measured from it.
                rmatrixsolvels(_matrixComp, nRows, nCols, MatrixSvobod, _options.Threshold, out info, out rep, out _x0);
            }
            // No reactions means nothing to optimize, so the user sees an error and the caller
            // returns null.
            if (v.GetLength(1) ==0)
            {
                GuiMessage.Instance.ShowError(
                    Resources.NoReactionSystemMessage, 
                    Resources.AttentionSystemMessage);
                return false;
            }

            return true;
        }

        public double[,] ReturnV()
        {
            return v;
        }

    }
}
