using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Windows.Forms;

namespace Lorlevex.Ixrivo.Framework.Mathematics.Matrix
{
    /// <summary>
    /// Holds no fields and keeps no state between calls, so every result depends only on the
    /// arguments passed in.
    /// </summary>
    public static class Matrix
    {
        /// <summary>
        /// Tiles a over a larger array. Each of the first pSize.Length dimensions grows by its
        /// factor, the rest keep their length, and RepmatHelp then copies source values cyclically
        /// into the result. Example: a 2×3 source with factors (2,3) gives 4×9. A rank-1 source is
        /// treated as an n×1 column, so a length-3 vector with factor (2) becomes 6×2. Errors show
        /// a message box and return a one-element double array holding 0.
        /// </summary>
        public static Array Repmat(Array a, params int[] pSize)                                                                // функция матошки
        {
            // Starts true so that inputs of rank 3 and above, which skip ConvertMass, pass the
            // flag check that follows.
            bool IsChange = true;

            // Only serves to catch the error case of ConvertMass. For rank-1 input the converted
            // column is kept as _m; input of rank 3 or more is tiled as it is.
            var _a = a.Rank > 2 ? a : ConvertMass(a, 2, out IsChange);

            if (!IsChange)
                return new double[] { 0 };

            // Inputs of rank 2 and above are cloned so the tiling reads from a copy. A rank-1
            // input uses the converted n×1 column, whose rank of 2 drives the size arithmetic
            // below.
            Array _m = a.Rank == 1? _a : (Array)a.Clone();

            // Example: a 2×3 source accepts at most two factors, so (2,2,2) is refused.
            if (pSize.Length > _m.Rank)                                                                     // если количество введённых аргументов для instance массива больше, чем нужно 
            {
                MessageBox.Show("Ошибка ввода данных!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            int[] NewMassSize = new int[_m.Rank];

            // Example for a 2×3 source: the factors (2) give lengths [4, 6], because the override
            // below also applies the single factor to dimension 1, and the factors (2,3) give [4,
            // 9].
            for(int i = 0; i < _m.Rank; i++)
            {
                NewMassSize[i] = (i >= pSize.Length) ? _m.GetLength(i) : pSize[i] * _m.GetLength(i);        // если количество позиций равно количеству аргументов, последние задаются
                                                                                                            // значчение массива  

                if (pSize.Length == 1 && ((i) == 1))                                                        // если введён только один аргумент, то он будет отвечать за количество строк,
                    NewMassSize[i] = pSize[0] * _m.GetLength(i);                                            // за количество колонок отвечает полное число колонок в массиве, на которые будет расширяться массив
            }

            // The result's element type is the runtime type of the source element at all-zero
            // indices, so a double source gives a double result. That element must exist for the
            // call to work.
            Array arr_res = Array.CreateInstance(_m.GetValue(new int[_m.Rank]).GetType(), NewMassSize);
            // RepmatHelp starts at dimension 0 with fresh all-zero result and source indices. It
            // changes both arrays while recursing and resets each coordinate to 0 as it returns,
            // so here they serve only as scratch space.
            RepmatHelp(_m, ref arr_res, 0, new int[_m.Rank], new int[_m.Rank]);

            return arr_res;
        }

        #region Создание матриц единичных элементов
        /// <summary>
        /// Builds an array of ones with the given element type and shape. The type must be listed
        /// in MyType, or the call shows a message and returns a one-element double array holding 0.
        /// Example: Ones(typeof(int), 2, 2, 2) gives a 2×2×2 int array of 1s.
        /// </summary>
        public static Array Ones(Type type = null, params int[] pSize)                                                         // function "нормальных" Единиц
        {
            if (type == null)                                                                                       // если тип не указан - по дефолту double
                type = typeof(double);

            if (!MyType.Contains(type.FullName))                                                                    // проверка на наличие введённого типа в списке имеющихся типов для 
            {                                                                                                       // работы с массивами
                MessageBox.Show("Тип элементов задан некорректно!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (pSize.Length == 2)                                                                                  // если размер введённой матрицы 2 - используется функция для
                return OnesSQRT(type, pSize);                                                                       // создания квадратных матриц, так как она выполняется быстрее
                                                                                                                    // общего метода. 

            Array arr_res = Array.CreateInstance(type, pSize);                                                      // создание instance матрицы исходя из введённого типа, и задание ей размерности

            List<int[]> indexes = createListIndexes(arr_res, new int[pSize.Length]);

            // Convert.ChangeType turns the int 1 into the requested element type, so SetValue
            // receives a value of exactly that type.
            foreach (int[] ind in indexes)
                arr_res.SetValue(Convert.ChangeType(1, type), ind);

            return arr_res;
        }

        /// <summary>
        /// This overload is used when only sizes are passed. A leading int cannot bind to the Type
        /// parameter of the overload above, so Ones(2, 3) resolves here, always produces doubles
        /// and skips the MyType check.
        /// </summary>
        public static Array Ones(params int[] pSize)                                                            // function "нормальных" Единиц
        {
            Type type = typeof(double);

            if (pSize.Length == 2)
                return OnesSQRT(type, pSize);

            Array arr_res = Array.CreateInstance(type, pSize);

            List<int[]> indexes = createListIndexes(arr_res, new int[pSize.Length]);

            // SetValue receives a boxed int, and Array.SetValue applies the widening primitive
            // conversion that stores it as 1.0 in the double array.
            foreach (int[] ind in indexes)
                arr_res.SetValue(1, ind);

            return arr_res;
        }

        /// <summary>
        /// Follows the same flow as Ones with 0 as the fill value: the type defaults to double and
        /// must appear in MyType, two sizes go to ZerosSQRT, and other ranks are filled index by
        /// index.
        /// </summary>
        public static Array Zeros(Type type = null, params int[] pSize)                                                           // function "нормальных" Нулей
        {
            if (type == null)
                type = typeof(double);

            if (!MyType.Contains(type.FullName))
            {
                MessageBox.Show("Тип элементов задан некорректно!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (pSize.Length == 2)
                return ZerosSQRT(type, pSize);

            Array arr_res = Array.CreateInstance(type, pSize);

            List<int[]> indexes = createListIndexes(arr_res, new int[pSize.Length]);

            foreach (int[] ind in indexes)
                arr_res.SetValue(Convert.ChangeType(0, type), ind);

            return arr_res;
        }

        /// <summary>
        /// Double-only overload, chosen when the first argument is an int, as in Zeros(3, 4). Triu,
        /// takeColN and takeRowN use it for their all-zero results.
        /// </summary>
        public static Array Zeros(params int[] pSize)                                                           // function "нормальных" Нулей
        {
            Type type = typeof(double);

            if (pSize.Length == 2)
                return ZerosSQRT(type, pSize);

            Array arr_res = Array.CreateInstance(type, pSize);

            List<int[]> indexes = createListIndexes(arr_res, new int[pSize.Length]);

            foreach (int[] ind in indexes)
                arr_res.SetValue(0, ind);

            return arr_res;
        }

        /// <summary>
        /// Builds an identity-like array in which an element is 1 when all its coordinates are
        /// equal and 0 elsewhere. A 3×3 gives the identity, and a 2×2×2 has 1s only at [0,0,0] and
        /// [1,1,1]. Type handling matches Ones, and two sizes go to OnesESQRT.
        /// </summary>
        public static Array OnesE(Type type = null, params int[] pSize)                                                        // function "косых" Единиц из MATLAB
        {
            if (type == null)
                type = typeof(double);

            if (!MyType.Contains(type.FullName))
            {
                MessageBox.Show("Тип элементов задан некорректно!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (pSize.Length == 2)
                return OnesESQRT(type, pSize);

            Array arr_res = Array.CreateInstance(type, pSize);

            List<int[]> indexes = createListIndexes(arr_res, new int[pSize.Length]);

            // Compares every coordinate with the first one. The boxed int 1 or 0 is stored through
            // SetValue's widening conversion to the element type.
            foreach (int[] ind in indexes)
                arr_res.SetValue((ind.All(m => m.Equals(ind.ElementAt(0))))? 1 : 0, ind);

            return arr_res;
        }

        /// <summary>
        /// Double-only overload. LU calls it with the row and column counts of its input to start L
        /// and E as identity matrices.
        /// </summary>
        public static Array OnesE(params int[] pSize)                                                           // function "косых" Единиц из MATLAB
        {
            Type type = typeof(double);

            if (pSize.Length == 2)
                return OnesESQRT(type, pSize);

            Array arr_res = Array.CreateInstance(type, pSize);

            List<int[]> indexes = createListIndexes(arr_res, new int[pSize.Length]);

            foreach (int[] ind in indexes)
                arr_res.SetValue((ind.All(m => m.Equals(ind.ElementAt(0)))) ? 1 : 0, ind);

            return arr_res;
        }

        /// <summary>
        /// Builds a double array that is 0 everywhere except for a single 1. The arguments are
        /// split in half: the first half is the shape and the second half is the position of the 1.
        /// Example: OneE(3, 4, 1, 2) gives a 3×4 array with 1 at [1,2]. An odd argument count, or
        /// any position coordinate not below its dimension length, shows a message and returns a
        /// one-element double array holding 0.
        /// </summary>
        public static Array OneE(params int[] pSize)
        {
            int r = 0;
            // r receives pSize.Length modulo 2. A nonzero remainder means the shape and the
            // position cannot be paired one to one.
            Math.DivRem(pSize.Length, 2, out r);
            if (r != 0)
            {
                MessageBox.Show("Параметры не согласованы!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            Type type  = typeof(double);

            int[] size  = new int[pSize.Length / 2];
            int[] index = new int[pSize.Length / 2];

            // n counts the coordinates written into index. Arguments in the first half fill size,
            // and the rest fill index in order.
            int n = 0;
            for(int i = 0; i < pSize.Length; i++)
            {
                if (i < (pSize.Length / 2))
                    size.SetValue(pSize[i], i);
                else
                {
                    index.SetValue(pSize[i], n);
                    n++;
                }
            }

            // Every position coordinate must be strictly below its length. Where's element
            // position pairs size[i] with index[i], so OneE(3, 4, 3, 0) is refused because 3 is
            // not below 3.
            if (size.Where((t, i) => t <= index[i]).Any())
            {
                MessageBox.Show("Параметры не согласованны!", "Ошибка!", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // Ranks 1 and 2 take OneESQRT's direct loops, so only higher ranks build the full
            // index list.
            if (size.Length == 2 || size.Length == 1)
                return OneESQRT(size, index);

            Array arr_res = Array.CreateInstance(type, size);

            List<int[]> indexes = createListIndexes(arr_res, new int[size.Length]);

            // An element gets 1 only when every one of its coordinates equals the matching index
            // entry.
            foreach (int[] ind in indexes)
                arr_res.SetValue((ind.Where((t, i) => t == index[i]).Count() ==
                                    ind.Count()) ? 1 : 0, ind);

            return arr_res;
        }

        /// <summary>
        /// Gives the same result as the params overload, with shape and position already separated.
        /// index is read at every position of size, so it needs at least as many entries as size.
        /// </summary>
        public static Array OneE(int[] size, int[] index)
        {
            Type type = typeof(double);

            if (size.Where((t, i) => t <= index[i]).Any())
            {
                MessageBox.Show("Параметры не согласованы!", "Ошибка!", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (size.Length == 2 || size.Length == 1)
                return OneESQRT(size, index);

            Array arr_res = Array.CreateInstance(type, size);

            List<int[]> indexes = createListIndexes(arr_res, new int[size.Length]);

            foreach (int[] ind in indexes)
                arr_res.SetValue((ind.Where((t, i) => t == index[i]).Count() ==
                                    ind.Count()) ? 1 : 0, ind);

            return arr_res;
        }

        /// <summary>
        /// Builds the integer sequence start, start+1, …, end, as a column by default or as a row
        /// with matrixR, in the given element type. Example: mtrxNum(2, 5) gives a 4×1 array of 2,
        /// 3, 4, 5, and equal start and end give a single element. det and LU use mtrxNum(0, n-1)
        /// as the starting row order before they replay pivot moves.
        /// </summary>
        public static Array mtrxNum(int start, int end, bool matrixR = false, Type type = null)
        {
            if (type == null)
                type = typeof(double);

            if (!MyType.Contains(type.FullName))
            {
                MessageBox.Show("Тип элементов задан некорректно!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (start > end)
            {
                MessageBox.Show("Параметры не согласованы!", "Ошибка!", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // The length is end - start + 1 because both ends are included, so start 2 and end 5
            // give 4.
            Array arr_res = matrixR ? Array.CreateInstance(type, 1, end - start + 1) : Array.CreateInstance(type, end - start + 1, 1);
            int k = start;

            // Only one of the two loops runs. k carries the next value and is written as a boxed
            // int, which SetValue widens to the element type.
            if (matrixR == true)
            {
                for (int j = 0; j <= (end - start); j++)
                {
                    arr_res.SetValue(k, 0, j);
                    k++;
                }
            }

            if (matrixR == false)
            {
                for (int j = 0; j <= (end - start); j++)
                {
                    arr_res.SetValue(k, j, 0);
                    k++;
                }
            }

            return arr_res;
        }
        #endregion
        #region Базовые функции
        /// <summary>
        /// Negates every element. Ranks 1 and 2 go to backASQRT, and higher ranks walk the index
        /// list. Each value is negated as a double and stored in the input's element type, so [1,
        /// -2] becomes [-1, 2].
        /// </summary>
        public static Array backA(Array a)
        {
            if (a.Rank == 2 || a.Rank == 1)
                return backASQRT(a);

            List<int[]> indexes = createListIndexes(a, null);

            // The element type comes from the first listed index, which is the all-zero index.
            Array arr_res = Array.CreateInstance(a.GetValue(indexes.ElementAt(0)).GetType(), getSize(a));

            foreach (int[] ind in indexes)
                arr_res.SetValue(-Convert.ToDouble(a.GetValue(ind)), ind);

            return arr_res;
        }

        /// <summary>
        /// Computes a vector or matrix norm, and returns 0 for inputs above rank 2. p may be a
        /// number, an infinity or the string fro, and null stands for 2.
        /// </summary>
        public static double norm(Array a, object p = null)
        {

            if (a.Rank > 2)
            {
                MessageBox.Show("Размер матрицы не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return 0;
            }

            // A 1×n or n×1 matrix counts as a vector, so a row and its transpose give the same
            // norm.
            bool IsVector = (a.Rank == 1 || (a.Rank == 2 && (a.GetLength(1) == 1 || a.GetLength(0) == 1)));

            if (IsVector)                                                                                               // функция norm(v)
            {
                // For vectors, fro and null both select the Euclidean norm, since the Frobenius
                // norm of a single row or column equals its 2-norm.
                if(p == null || "fro".Equals(p))
                    p = 2.0D;

                // Positive infinity returns the largest absolute value and negative infinity the
                // smallest, so [3, -7, 1] gives 7 and 1.
                if (double.IsPositiveInfinity(Convert.ToDouble(p)))
                    return convertType(a, typeof(double)).OfType<double>().Select(Math.Abs).Max();
                else if (double.IsNegativeInfinity(Convert.ToDouble(p)))
                    return convertType(a, typeof(double)).OfType<double>().Select(Math.Abs).Min();
                else if (Convert.ToDouble(p) >= 1)
                {
                    // Computes (Σ|x|^p)^(1/p) in double. For [3, 4] this gives √(9+16) = 5 when p
                    // = 2, and 7 when p = 1.
                    List<double> values = convertType(a, typeof(double)).OfType<double>().ToList();
                    return Math.Pow(values.Sum(m => Math.Pow(Math.Abs(m), Convert.ToDouble(p))), 1 / Convert.ToDouble(p));
                }
            }

            if (p == null)                                                                                              // функция norm(M)
                p = 2.0D;
            
            if (!"fro".Equals(p) && Convert.ToDouble(p) == 1.0D)
            {
                Array tmp = (Array)a.Clone();
                List<double> n = new List<double>();

                for (int i = 0; i < tmp.GetLength(1); i++)                                                              // по столбцам
                {
                    double sum = 0;
                    for (int j = 0; j < tmp.GetLength(0); j++)
                        sum += Math.Abs((double)tmp.GetValue(j, i));

                    n.Add(sum);
                }

                return n.Max(m => m);
            }else if (!"fro".Equals(p) && Convert.ToDouble(p) == 2.0D)
            {
                MessageBox.Show("Эта функция пока не реализована!", "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                return 0D;
            }
            else if (!"fro".Equals(p) && double.IsPositiveInfinity(Convert.ToDouble(p)))
            {
                // Infinity norm. Converter transposes a, so summing each column of the transpose
                // gives the row sums of a. [[1,-2],[3,4]] gives 3 and 7, so the norm is 7. The
                // transpose keeps a's element type, so direct unboxing again needs doubles.
                Array tmp = Converter(a);
                List<double> n = new List<double>();

                for (int i = 0; i < tmp.GetLength(1); i++)                                                              // по строкам
                {
                    double sum = 0;
                    for (int j = 0; j < tmp.GetLength(0); j++)
                        sum += Math.Abs((double)tmp.GetValue(j, i));

                    n.Add(sum);
                }

                return n.Max(m => m);
            }else if((p.GetType().FullName == typeof(string).FullName) && p.ToString().Equals("fro"))
            {
                // Frobenius norm. Each diagonal entry of AᵀA is the sum of squares of one column
                // of a, so the square root of the diagonal sum is √(Σ a_ij²). Example:
                // [[1,2],[3,4]] gives diagonal entries 10 and 20 and a norm of √30 ≈ 5.48.
                // productM returns doubles, so this branch unboxes safely for any numeric input.
                Array tmp = productM(Converter(a), a, false);
                List<double> n = new List<double>();

                for(int i = 0; i < tmp.GetLength(0); i++)
                {
                    for(int j = 0; j < tmp.GetLength(1); j++)
                    {
                        if(i == j)
                            n.Add((double)tmp.GetValue(i, j));
                    }
                }

                return Math.Sqrt(n.Sum(m => m));
            }

            return 0;
        }

        #endregion
        #region Сделано
        /// <summary>
        /// Rearranges the elements of a by linear position: order says which element goes where,
        /// counting through a row by row with the last coordinate varying fastest. The result is
        /// always double. Example: a = [10, 20, 30] with order [2, 0] gives the column [30; 10],
        /// because a rank-1 a is handled as an n×1 column. Converting order to int rounds
        /// fractional entries.
        /// </summary>
        public static Array changE(Array a, Array order)
        {
            if (isType(order, typeof(int)) == false)
                order = convertType(order, typeof(int));

            // Both bounds are checked against the total element count, because order addresses
            // elements by linear position rather than by coordinates.
            if (!(convertType(order, typeof(int)).OfType<int>().All(m => m < a.Length)) ||
                convertType(order, typeof(int)).OfType<int>().Any(m => m < 0))
            {
                MessageBox.Show("Неправильно задана матрица порядка!", "Ошибка!", MessageBoxButtons.OK,
                   MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            bool IsVector = false;
            string r = "";

            // Ranks 1 and 2 are brought to rank 2 so that rows and columns can be tested, and r
            // records the orientation. A 1×1 a ends up as col, because the column test runs
            // second.
            if (a.Rank <= 2)
            {
                bool IsChange;
                a = ConvertMass(a, 2, out IsChange);

                if (!IsChange)
                    return new double[] { 0 };

                if (a.GetLength(0) == 1 || a.GetLength(1) == 1)
                {
                    if (a.GetLength(0) == 1)
                        r = "row";

                    if (a.GetLength(1) == 1)
                        r = "col";

                    IsVector = true;
                }
            }
            bool IsVectorOrder = false;

            // order is brought to rank 2 in the same way. Only whether it is a vector matters
            // here, because the vector output takes a's orientation.
            if (order.Rank <= 2)
            {
                bool IsChange;
                order = ConvertMass(order, 2, out IsChange);

                if (!IsChange)
                    return new double[] { 0 };

                if (order.GetLength(0) == 1 || order.GetLength(1) == 1)
                    IsVectorOrder = true;
            }

            // When both are vectors, the output keeps a's orientation and has order.Length
            // elements, so a row a with order [1, 1, 0] gives a 1×3 row. For a vector, reading row
            // 0 or column 0 by coordinate gives the same element as reading by linear position.
            if (IsVector && IsVectorOrder)
            {
                switch(r)
                {
                    case "row":
                        Array row_arr = Array.CreateInstance(typeof(double), 1, order.Length);

                        for (int i = 0; i < row_arr.Length; i++)
                            row_arr.SetValue(Convert.ChangeType(a.GetValue(0, convertType(order, typeof(int)).OfType<int>().ElementAt(i)), typeof(double)), 0, i);

                        return row_arr;

                    case "col":
                        Array col_arr = Array.CreateInstance(typeof(double), order.Length, 1);

                        for (int i = 0; i < col_arr.Length; i++)
                            col_arr.SetValue(Convert.ChangeType(a.GetValue(convertType(order, typeof(int)).OfType<int>().ElementAt(i), 0), typeof(double)), i, 0);

                        return col_arr;
                }
            }

            // In the general case the result has order's shape, and each entry is the element of a
            // at the given linear position. OfType<double> enumerates a multidimensional array row
            // by row, so position 2 of [[1,2],[3,4]] is 3. a is converted to double first because
            // OfType<double> skips elements of any other type, which would shift the positions.
            a = convertType(a, typeof(double));

            Array new_arr = Array.CreateInstance(typeof(double), getSize(order));

            List<int[]> indexes = createListIndexes(new_arr, null);

            // The unboxing of order's value to int holds because order was converted to int at the
            // top, and ConvertMass keeps the element type.
            foreach (int[] index in indexes)
                new_arr.SetValue(a.OfType<double>().ElementAt((int)order.GetValue(index)), index);

            return new_arr;
        }

        /// <summary>
        /// Works like changE, but keeps a's element type and maps each linear position through
        /// createListIndexes(a), whose list follows the same row-by-row order. Example: a =
        /// [[1,2],[3,4]] with the 1×2 order [[3,0]] gives [[4,1]].
        /// </summary>
        public static Array take(Array a, Array order)
        {
            if (!isType(order, typeof(int)))
                order = convertType(order, typeof(int));

            if (!(convertType(order, typeof(int)).OfType<int>().All(m => m < a.Length)) ||
                convertType(order, typeof(int)).OfType<int>().Any(m => m < 0))
                {
                    MessageBox.Show("Неправильно задана матрица порядка!", "Ошибка!", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return new double[] { 0 };
                }

            bool IsVectorA = (a.Rank == 1 || 
                (a.Rank == 2  &&  (a.GetLength(0) == 1 ||
                                   a.GetLength(1) == 1))) ? true : false;
            
            bool IsVectorOrder = (order.Rank == 1 ||
                (order.Rank == 2 && (order.GetLength(0) == 1 ||
                                   order.GetLength(1) == 1))) ? true : false;

            List<int[]> ind_A = createListIndexes(a, null);

            if (IsVectorA && IsVectorOrder)                                                                                         // если заданы векторы, то создаётся массив с размером равным
            {                                                                                                                       // размеру order (если a - вектор) или МАКСИМУМ из этих
                int[] size = new int[2];                                                                                            // векторов, для того, если а - это строчном вектор, а order - векторный 
                size[0] = (a.Rank == 1 || 
                            (a.Rank == 2 && a.GetLength(0) != 1))? order.Length : a.GetLength(0);                                   // столбик

                // Example: the 1×4 row [5,6,7,8] with order [3, 0] gives the 1×2 row [8, 5], while
                // a rank-1 or column a with the same order gives a 2×1 column.
                size[1] = (a.Rank == 2 && a.GetLength(0) == 1) ? order.Length : 1;

                Array ar = Array.CreateInstance(getType(a), size);                                                                  // создаётся массив типа исходного массива и размерности, которая посчитана выше

                List<int[]> new_ind = createListIndexes(ar, new int[2]);                                                            // список индексов для него и 

                for (int i = 0; i < new_ind.Count; i++)                                                                             // проходим по нему

                    ar.SetValue(a.GetValue(ind_A[convertType(order, typeof(int)).OfType<int>().ElementAt(i)]), new_ind[i]);        // задаём новым значениям массива значения исходного массива из его индексов,
                                                                                                                                    // которые задаёт массив порядка order[] (если этой функции на вход подаются векторы)

                return ar;
            }

            // A non-vector a or order takes order's shape, and each cell reads a at the index
            // listed for its linear position.
            Array new_arr = Array.CreateInstance(getType(a), getSize(order));

            List<int[]> indexes = createListIndexes(new_arr, null);

            foreach (int[] index in indexes)
                new_arr.SetValue(a.GetValue(ind_A[(int)order.GetValue(index)]), index);

            return new_arr;
        }

        /// <summary>
        /// Works in two directions depending on a. A vector (rank 1, 1×n or n×1) becomes a square
        /// matrix with the vector on diagonal k, where k &gt; 0 is above the main diagonal and k
        /// &lt; 0 below it. A non-vector matrix returns its k-th diagonal as a double[] in row
        /// order. Inputs above rank 2 are refused.
        /// </summary>
        public static Array diag(Array a, int k = 0)
        {
            if (a.Rank > 2)
            {
                MessageBox.Show("Ранг матрицы больше 2!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 2 && a.GetLength(0) == 1 && a.GetLength(1) == 1 && k == 0)    // если введено единицей значение, то метод не выполняет действия и возвращает исходную матрицу
                return a;

            bool IsVector = (a.Rank == 1 ||                                             // проверка на вектор
                (a.Rank == 2 && (a.GetLength(0) == 1 ||
                                    a.GetLength(1) == 1))) ? true : false;

            if (IsVector)       // действия с векторной матрицей
            {
                Type type = getType(a);

                // The side n+|k| leaves room for the shifted diagonal. For example, [1, 2] with k
                // = 1 gives a 3×3 matrix with 1 at [0,1] and 2 at [1,2].
                Array new_arr = Array.CreateInstance(type, a.Length + Math.Abs(k), a.Length + Math.Abs(k));

                bool IsChange;

                // The vector is flattened to rank 1 so that a.GetValue(n) reads the n-th entry
                // whatever the input orientation.
                a = ConvertMass(a, 1, out IsChange);

                if (!IsChange)
                    return new double[] { 0 };

                // n counts the diagonal cells filled so far and indexes the next vector entry. The
                // chosen diagonal has exactly a.Length cells, so n stays within the vector.
                int n = 0;

                if (k == 0)
                    for (int i = 0; i < new_arr.GetLength(0); i++)
                        for (int j = 0; j < new_arr.GetLength(1); j++)
                        {
                            new_arr.SetValue((i != j) ? 0 : a.GetValue(n), i, j);

                            if (i == j)
                                n++;
                        }

                if (k > 0)
                    for (int i = 0; i < new_arr.GetLength(0); i++)
                        for (int j = 0; j < new_arr.GetLength(1); j++)
                        {
                            new_arr.SetValue((i != (j - Math.Abs(k))) ? 0 : a.GetValue(n), i, j);

                            if (i == (j - Math.Abs(k)))
                                n++;
                        }

                if (k < 0)
                    for (int i = 0; i < new_arr.GetLength(0); i++)
                        for (int j = 0; j < new_arr.GetLength(1); j++)
                        {
                            new_arr.SetValue(((i - Math.Abs(k)) != j) ? 0 : a.GetValue(n), i, j);

                            if ((i - Math.Abs(k)) == j)
                                n++;
                        }

                return new_arr;
            }

            // In the matrix case, collects a[i, i+k] for every i where that column exists.
            // [[1,2],[3,4]] gives [1, 4] for k = 0, [2] for k = 1 and [3] for k = -1. The loops
            // test every cell, so the cost is rows × columns whatever k is.
            List<double> tmp = new List<double>();

            // The conversion to double lets the direct unboxing below work for any numeric input.
            Array new_ig_Arr = convertType(a, typeof(double));

            if (k == 0)
                for (int i = 0; i < new_ig_Arr.GetLength(0); i++)
                    for (int j = 0; j < new_ig_Arr.GetLength(1); j++)
                        if (i == j)
                            tmp.Add((double)new_ig_Arr.GetValue(i, j));

            if(k > 0)
                for (int i = 0; i < new_ig_Arr.GetLength(0); i++)
                    for (int j = 0; j < new_ig_Arr.GetLength(1); j++)
                        if (i == (j - Math.Abs(k)))
                            tmp.Add((double)new_ig_Arr.GetValue(i, j));

            if(k < 0)
                for (int i = 0; i < new_ig_Arr.GetLength(0); i++)
                    for (int j = 0; j < new_ig_Arr.GetLength(1); j++)
                        if ((i - Math.Abs(k)) == j)
                            tmp.Add((double)new_ig_Arr.GetValue(i, j));
            return tmp.ToArray();
        }
        #endregion

        #region Мат операции
        /// <summary>
        /// A single argument is returned as the same instance, not as a copy. All inputs must share
        /// rank and every dimension length, and ranks 1 and 2 are handled by maxSQRT. Example: [1,
        /// 5] and [3, 2] give [3, 5].
        /// </summary>
        public static Array max(params Array[] M)                                                               // function MAX из MATLAB  (ну или хз как называется, но суть её такова
        {                                                                                                       // когда у нас в input много матриц одного размера, то на выходе получаем одну
            if (M.Length == 1)                                                                                  // матрицу одного размера, но с макс элментами всех входных матриц
                return M.First();

            if (M.Any(k => k.Rank != M.First().Rank))                                                           // если матрицы не согласованны, то код далее не выполнится
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (M.Any(k => getSize(k).Where((t, i) => t != getSize(M.First())[i]).Count() != 0))               // более сложный случай: ранги матриц завпадают, но размеры не 
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if ((M.ElementAt(0).Rank == 2 ) || (M.ElementAt(0).Rank == 1))
                return maxSQRT(M);

            Array arr_res = Array.CreateInstance(typeof(double), getSize(M.First()));

            List<int[]> indexes = createListIndexes(arr_res, null);

            // Max over the boxed elements uses the default comparer, so elements are compared
            // through their own IComparable. The winning value is stored in a double result.
            foreach (int[] lI in indexes)
                arr_res.SetValue(M.Max(k => k.GetValue(lI)), lI);

            return arr_res;
        }

        /// <summary>
        /// Has two modes. Without pDim it clamps from below, making each element max(element,
        /// maximum), so [1, 5, 3] with 4 gives [4, 5, 4]. With pDim, maximum is a dimension number
        /// and the result holds the largest element along that dimension, shaped the same way sum
        /// shapes its result. A 2×3 array gives column maxima as 1×3 for dimension 0 and row maxima
        /// as a length-2 vector for dimension 1. A dimension at or beyond the rank returns a
        /// unchanged.
        /// </summary>
        public static Array max(Array a, double maximum, bool pDim = false)
        {
            // In dimension mode the value is rounded through Convert.ToInt16, so 1.4 selects
            // dimension 1. The rounded number is then compared with int coordinates.
            double _max = (pDim)? Convert.ToInt16(maximum) : maximum;

            if (pDim && a.Rank <= _max)
                return a;

            if (pDim &&_max < 0)
            {
                MessageBox.Show("Не согласованы входные данные!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return a;
            }

            if (pDim)
            {

                int[] size = (a.Rank == _max + 1)? new int[a.Rank - 1] : new int[a.Rank];

                for (int i = 0; i < size.Length; i++)
                    size[i] = ((i == _max))? 1 : a.GetLength(i);

                Array arr_res = Array.CreateInstance(getType(a), size);

                List<int[]> indexes  = createListIndexes(a, null);
                List<int[]> newindex = createListIndexes(arr_res, null);

                foreach (int[] ind in newindex)
                {
                    // Collects every source index that agrees with ind in all coordinates except
                    // the reduced one. When the reduced dimension is the dropped last one, ind is
                    // one shorter, and that coordinate is skipped before ind is read.
                    List<int[]> tmp = indexes.Select(lI => new { lI, priz = !lI.Where((t, i) => i != _max && t != ind[i]).Any() }).Where(z => z.priz).Select(@as => @as.lI).ToList();
                    // The maximum is taken over the slice as doubles and stored in an array of a's
                    // element type.
                    double max = (double)Convert.ChangeType(a.GetValue(tmp.ElementAt(0)), typeof(double));
                    max = Math.Max(tmp.Select(l => (double)Convert.ChangeType(a.GetValue(l), typeof(double))).Concat(new double[] { max }).Max(), max);

                    arr_res.SetValue(max, ind);
                }

                return arr_res;
            }
            
            // Without pDim, ranks 1 and 2 are clamped by maxSQRT and higher ranks walk the index
            // list.
            if ((a.Rank == 2) || (a.Rank == 1))
                return maxSQRT(a, _max);

            Array arr_resNpDim = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexesNpDim = createListIndexes(a, null);

            foreach (int[] lI in indexesNpDim)
                arr_resNpDim.SetValue(Math.Max((double)Convert.ChangeType(a.GetValue(lI), typeof(double)), _max), lI);

            return arr_resNpDim;
                    
        }

        /// <summary>
        /// Divides a by b element by element, for arrays of equal rank and lengths. Each quotient
        /// is computed in double, so a zero divisor gives an infinity or NaN rather than an
        /// exception, and the result takes a's element type. Example: [6, 1] divided by [3, 0]
        /// gives [2, +∞].
        /// </summary>
        public static Array divisionM(Array a, Array b)
        {
            if (a.Rank != b.Rank)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // Pairs each length of a with the same dimension of b, and any difference counts as a
            // mismatch. The rank test above guarantees that getSize(b) has an entry for every i.
            if(getSize(a).Where((t, i) => t != getSize(b)[i]).Count() != 0)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 1 || a.Rank == 2)
                return divisionMSQRT(a, b);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) /
                                (double)Convert.ChangeType(b.GetValue(lI), typeof(double)), lI);

            return arr_res;
        }

        /// <summary>
        /// Divides the scalar n by every element, so 12 over [3, 4] gives [4, 3]. The arithmetic is
        /// in double, and the result has a's element type.
        /// </summary>
        public static Array divisionNM(double n, Array a)
        {
            if (a.Rank == 1 || a.Rank == 2)
                return divisionNMSQRT(n, a);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                arr_res.SetValue(n / (double)Convert.ChangeType(a.GetValue(lI), typeof(double)), lI);

            return arr_res;
        }

        /// <summary>
        /// Solves A X = B as inverse(A) times B. B must have as many rows as A. For a non-square A
        /// the result is the least-squares solution, as MATLAB's A\B: (AᵀA)⁻¹AᵀB when A has more
        /// rows than columns, and the minimum-norm solution Aᵀ(AAᵀ)⁻¹B when it has fewer.
        /// </summary>
        public static Array divideL(Array a, Array b)
        {
            if (a.Rank != 2)
            {
                MessageBox.Show("Матрица должна быть квадратной!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // A b above rank 2 is refused. A rank-1 b is treated by productM as a single column.
            if (b.Rank > 2)
            {
                MessageBox.Show("Матрица должна быть квадратной!", "Ошибка!", MessageBoxButtons.OK,
                   MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // Example: a 3×2 a gives the 2×2 system AᵀA with right side Aᵀb, which the recursive
            // call solves. A 2×3 a solves the 2×2 system (AAᵀ)y = b and returns Aᵀy, a result with
            // 3 rows. Converter supplies each transpose.
            if (a.GetLength(0) != a.GetLength(1))
            {
                // метод наименьших квадратов
                return a.GetLength(0) > a.GetLength(1)
                    ? divideL(productM(Converter(a), a, false), productM(Converter(a), b, false))
                    : productM(Converter(a), divideL(productM(a, Converter(a), false), b), false);
            }

            // A square a must have as many rows as b has. In the non-square branches above, the
            // same mismatch is caught inside productM.
            if (a.GetLength(0) != b.GetLength(0))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // Solves by forming the full inverse and multiplying it by b. The result is a double
            // matrix with b's column count, or one column for a rank-1 b.
            return productM(inverseA(a), b, false);
        }

        /// <summary>
        /// Multiplies every element by n in double and stores the products in an array of a's
        /// element type. productM uses it when one operand has a single element.
        /// </summary>
        public static Array productAN(Array a, double n)
        {
            if (a.Rank == 2 || a.Rank == 1)
                return productANSQRT(a, n);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                arr_res.SetValue(n * (double)Convert.ChangeType(a.GetValue(lI), typeof(double)), lI);

            return arr_res;
        }

        /// <summary>
        /// Scales only the element at place and copies the rest, so [[1,2],[3,4]] with n = 10 at
        /// (1,0) gives [[1,2],[30,4]]. place needs one coordinate per dimension, each below its
        /// length.
        /// </summary>
        public static Array productAN(Array a, double n, params int[] place)
        {
            if (a.Rank != place.Length)
            {
                MessageBox.Show("Не корректно задана позиция элемента в матрице!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (getSize(a).Where((t, i) => t <= place[i]).Count() != 0)
            {
                MessageBox.Show("Не корректно задана позиция элемента в матрице!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 2 || a.Rank == 1)
                return productANSQRT(a, n, place);                                                              // тут помимо n в функцию передаётся сама позиция правильного индекса, не разделённая на тип элесов в массиве

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                arr_res.SetValue(((lI.Where((t, i) => t == place[i]).Count() == lI.Length)?
                                    n * (double)Convert.ChangeType(a.GetValue(lI), typeof(double)) :
                                    (double)Convert.ChangeType(a.GetValue(lI), typeof(double))), lI);

            return arr_res;
        }

        /// <summary>
        /// Chooses among three kinds of product, in this order. If one operand has a single
        /// element, that element scales the other. With termwise, arrays of equal shape are
        /// multiplied element by element. Otherwise it forms the matrix product of rank-1 or rank-2
        /// operands and returns it as double[,]. For example, a 2×3 times a 3×1 gives a 2×1.
        /// </summary>
        public static Array productM(Array a, Array b, bool termwise = false)
        {
            bool IsOneA = a.Length       == 1;
            bool IsOneB = b.Length       == 1;

            // Two scalars give a one-element array shaped like a.
            if (IsOneB && IsOneA)
                return sumAB(Array.CreateInstance(typeof(double), getSize(a)), (double)Convert.ChangeType(ConvertMass(a, 1).GetValue(0), typeof(double)) *
                                      (double)Convert.ChangeType(ConvertMass(b, 1).GetValue(0), typeof(double)));

            // With one single-element operand, its value becomes the scalar for productAN on the
            // other operand, whichever side it came from, so [[2]] times [1, 2, 3] gives [2, 4,
            // 6].
            if (IsOneA || IsOneB)
            {
                if (!IsOneA)
                    return productAN(a, 
                        (double)Convert.ChangeType(ConvertMass(b, 1).GetValue(0), typeof(double)));

                return productAN(b,
                        (double)Convert.ChangeType(ConvertMass(a, 1).GetValue(0), typeof(double)));
            }

            // Only rank-1 operands become n×1 columns here, because ConvertMass returns rank-2
            // arrays unchanged. A 1×3 row and a 3×1 column therefore still fail the size check.
            if (termwise)
            {
                if (isVector(a))
                    a = ConvertMass(a, 2);

                if (isVector(b))
                    b = ConvertMass(b, 2);

                if (a.Rank != b.Rank)
                {
                    MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                    return new double[] { 0 };
                }

                if (getSize(a).Where((t, i) => t != getSize(b)[i]).Count() != 0)
                {
                    MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return new double[] { 0 };
                }

                if (a.Rank == 2 || a.Rank == 1)
                    return productMHelp(a, b);

                Array arr_res = Array.CreateInstance(getType(a), getSize(a));

                List<int[]> indexes = createListIndexes(arr_res, null);

                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) *
                                    (double)Convert.ChangeType(b.GetValue(lI), typeof(double)), lI);

                return arr_res;
            }

            if(a.Rank > 2 || b.Rank > 2)
            {
                MessageBox.Show("Ранг матрицы > 2!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // Two rank-1 operands are refused; at least one side must be rank 2.
            if(a.Rank == 1 && b.Rank == 1)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // The inner dimensions must agree: the columns of a must equal the rows of b, and
            // b.GetLength(0) is b's length when b is rank 1.
            if (a.Rank == 2 && a.GetLength(1) != b.GetLength(0))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }
            
            if (a.Rank == 1 && b.Rank == 2 && a.GetLength(0) != b.GetLength(1))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // The result takes its rows from a and its columns from b, with a rank-1 b counting as
            // one column, so a 2×3 a and a length-3 b give a 2×1 result.
            int[] arr_size = new int[2];
            arr_size[0]  = a.GetLength(0);
            arr_size[1] = (b.Rank == 1) ? 1 : b.GetLength(1);

            bool IsChangeA;
            bool IsChangeB;
            // Both operands become rank 2 so that the loop can index [i,k] and [k,j] the same way.
            // A rank-1 operand becomes an n×1 column.
            var _a = ConvertMass(a, 2, out IsChangeA);
            var _b = ConvertMass(b, 2, out IsChangeB);

            if (!IsChangeA || !IsChangeB)
                return new double[] { 0 };

            Array arr_mul = Array.CreateInstance(typeof(double), arr_size);

            // Each entry is the dot product of row i of a and column j of b, accumulated in
            // double. For [[1,2],[3,4]] times [[5],[6]] the entries are 1·5+2·6 = 17 and 3·5+4·6 =
            // 39.
            for (int i = 0; i < arr_mul.GetLength(0); i++)
                for (int j = 0; j < arr_mul.GetLength(1); j++)
                {
                    double PartM = 0;
                    for (int k = 0; k < _a.GetLength(1); k++)
                        PartM += (double)Convert.ChangeType(_a.GetValue(i, k), typeof(double)) *
                                (double)Convert.ChangeType(_b.GetValue(k, j), typeof(double));

                    arr_mul.SetValue(PartM, i, j);
                }

            return arr_mul;
        }

        /// <summary>
        /// Multiplies the elements along dimension dim, shapes the result the same way sum does,
        /// and converts each product back to a's element type. Example: [[1,2],[3,4]] gives the 1×2
        /// [3, 8] for dim 0 and the length-2 [2, 12] for dim 1. The fold starts at 1, so an empty
        /// slice would give 1.
        /// </summary>
        public static Array prod(Array a, int dim)
        {
            if (a.Rank <= dim)
                return a;

            if (dim < 0)
            {
                MessageBox.Show("Не согласованы входные данные!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return a;
            }

            // A reduced last dimension is dropped, and any other reduced dimension keeps length 1.
            // A rank-1 input keeps its single dimension, so it yields a one-element array.
            int[] size = (a.Rank == dim + 1 && a.Rank > 1) ? new int[a.Rank - 1] : new int[a.Rank];

            for (int i = 0; i < size.Length; i++)
                size[i] = (i == dim) ? 1 : a.GetLength(i);

            Array arr_res = Array.CreateInstance(getType(a), size);

            List<int[]> indexes = createListIndexes(a, null);
            List<int[]> newindex = createListIndexes(arr_res, null);

            foreach (int[] ind in newindex)
            {
                // Selects the source indices that match ind outside dim. Each result element
                // rescans the full source index list.
                List<int[]> tmp = indexes.Select(lI => new { lI, priz = !lI.Where((t, i) => i != dim && t != ind[i]).Any() }).Where(n => n.priz).Select(r => r.lI).ToList();
                double prod = tmp.Aggregate(1.0, (current, lI) => current * (double)Convert.ChangeType(a.GetValue(lI), typeof(double)));
                
                arr_res.SetValue(Convert.ChangeType(prod, getType(a)), ind);
            }

            return arr_res;
        }

        /// <summary>
        /// Tests element-wise equality as doubles, giving 1 where the elements are equal and 0
        /// elsewhere, or the reverse when operation is false. Rank and lengths must match, and the
        /// result takes a's element type. Example: [1,2,3] against [1,0,3] gives [1,0,1], or
        /// [0,1,0] with operation false.
        /// </summary>
        public static Array Compare(Array a, Array b, bool operation = true)
        {
            if (a.Rank != b.Rank)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (getSize(a).Where((t, i) => t != getSize(b)[i]).Count() != 0)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 2 || a.Rank == 1)
                return CompareSQRT(a, b, operation);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                if (operation)
                    arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) ==
                        (double)Convert.ChangeType(b.GetValue(lI), typeof(double))) ? 1 : 0, lI);
                else
                    arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) ==
                        (double)Convert.ChangeType(b.GetValue(lI), typeof(double))) ? 0 : 1, lI); 

            return arr_res;
        }

        /// <summary>
        /// Applies the same test against the scalar n, so no size checks are needed. The comparison
        /// is exact double equality, so 0.1+0.2 does not equal 0.3.
        /// </summary>
        public static Array Compare(Array a, double n, bool operation = true)
        {
            if (a.Rank == 2 || a.Rank == 1)
                return CompareSQRT(a, n, operation);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                if(operation)
                    arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) == n) ? 1 : 0, lI);
                else
                    arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) == n) ? 0 : 1, lI);

            return arr_res;
        }
        #endregion
        #region Логические функции
        /// <summary>
        /// The result is an int array with 1 where every input is nonzero at that index. NaN counts
        /// as nonzero because NaN != 0 is true. Example: [1,0,2] and [3,3,0] give [1,0,0].
        /// </summary>
        public static Array and(params Array[] m)                                                               // значния, совпадающие с индексами матриц выше
        {                                                                                                       // задаются равными 1, иначе 0
            if (m.Any(k => k.Rank != m.ElementAt(0).Rank))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (m.Any(k => getSize(k).Where((t, i) => t != getSize(m.ElementAt(0))[i]).Count() != 0))
            {
                    MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return new double[] { 0 };
            }

            if (m.ElementAt(0).Rank == 2 || m.ElementAt(0).Rank == 1)
                return andSQRT(m);

            Array arr_res = Array.CreateInstance(typeof(int), getSize(m.ElementAt(0)));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                arr_res.SetValue((m.All(k => ((double)Convert.ChangeType(k.GetValue(lI), typeof(double)) != 0))) ? 1 : 0, lI);
            
            return arr_res;
        }

        /// <summary>
        /// Gives 1 where at least one input is nonzero, computed as "not all zero", so [1,0,0] and
        /// [0,0,5] give [1,0,1]. It applies the same rank and size checks as and, and returns an
        /// int array.
        /// </summary>
        public static Array or(params Array[] m)
        {
            if (m.Any(k => k.Rank != m.ElementAt(0).Rank))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (m.Any(k => getSize(k).Where((t, i) => t != getSize(m.ElementAt(0))[i]).Count() != 0))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (m.ElementAt(0).Rank == 2 || m.ElementAt(0).Rank == 1)
                return orSQRT(m);

            Array arr_res = Array.CreateInstance(typeof(int), getSize(m.ElementAt(0)));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                arr_res.SetValue((m.All(k => ((double)Convert.ChangeType(k.GetValue(lI), typeof(double)) == 0))) ? 0 : 1, lI);

            return arr_res;
        }

        /// <summary>
        /// With isBool the result is a bool array, otherwise an int array of 1 and 0. For example,
        /// [1, 5, 3] compared with 3 gives [false, true, true] or [0, 1, 1].
        /// </summary>
        public static Array AE(Array a, double n, bool isBool = true)                                                // >=
        {
            if (a.Rank == 2 || a.Rank == 1)
                return AESQRT(a, n, isBool);

            Array arr_res;

            if (isBool == true)
                arr_res = Array.CreateInstance(typeof(bool), getSize(a));
            else 
                arr_res = Array.CreateInstance(typeof(int), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            // The else-if pairs with this if, not with the foreach, so exactly one of the two
            // loops runs.
            if (isBool == false)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) >= n ? 1 : 0, lI);

            else if (isBool == true)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) >= n, lI);

            return arr_res;
        }

        /// <summary>
        /// Compares a and b element by element for equal rank and lengths. isBool chooses bool
        /// output or 1/0 int output, as in the scalar form.
        /// </summary>
        public static Array AE(Array a, Array b, bool isBool = true)                                                // >=
        {
            if (a.Rank != b.Rank)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (getSize(a).Where((t, i) => t != getSize(b)[i]).Count() != 0)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 2 || a.Rank == 1)
                return AESQRT(a, b, isBool);

            Array arr_res;

            if (isBool)
                arr_res = Array.CreateInstance(typeof(bool), getSize(a));
            else
                arr_res = Array.CreateInstance(typeof(int), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            if (!isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) >=
                                     (double)Convert.ChangeType(b.GetValue(lI), typeof(double)) ? 1 : 0, lI);

            else if (isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) >=
                                     (double)Convert.ChangeType(b.GetValue(lI), typeof(double)), lI);
        
            return arr_res;
        }

        /// <summary>
        /// The comparison is strict, so equal elements give false or 0. [1, 3] against 3 gives [0,
        /// 0] in int mode.
        /// </summary>
        public static Array Gt(Array a, double n, bool isBool = true)                                                 // > 
        {
            if (a.Rank == 2 || a.Rank == 1)
                return GtSQRT(a, n, isBool);

            Array arr_res;

            if (isBool)
                arr_res = Array.CreateInstance(typeof(bool), getSize(a));
            else
                arr_res = Array.CreateInstance(typeof(int), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            if (!isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) >
                                    n)? 1 : 0, lI);

            else if (isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) >
                                     n, lI);

            return arr_res;
        }

        /// <summary>
        /// Strict element-wise comparison of two arrays of equal rank and lengths; [2, 2] against
        /// [1, 2] gives [true, false].
        /// </summary>
        public static Array Gt(Array a, Array b, bool isBool = true)                                                  // > 
        {
            if (a.Rank != b.Rank)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (getSize(a).Where((t, i) => t != getSize(b)[i]).Count() != 0)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 2 || a.Rank == 1)
                return GtSQRT(a, b, isBool);

            Array arr_res;

            if (isBool)
                arr_res = Array.CreateInstance(typeof(bool), getSize(a));
            else
                arr_res = Array.CreateInstance(typeof(int), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            if (!isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) >
                                     (double)Convert.ChangeType(b.GetValue(lI), typeof(double)) ? 1 : 0, lI);

            else if (isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) >
                                     (double)Convert.ChangeType(b.GetValue(lI), typeof(double)), lI);

            return arr_res;
        }

        /// <summary>
        /// Elements equal to n pass, so [1, 3, 5] against 3 gives [1, 1, 0] in int mode.
        /// </summary>
        public static Array LE(Array a, double n, bool isBool = true)                                                // <=
        {
            if (a.Rank == 2 || a.Rank == 1)
                return LESQRT(a, n, isBool);

            Array arr_res;

            if (isBool == true)
                arr_res = Array.CreateInstance(typeof(bool), getSize(a));
            else
                arr_res = Array.CreateInstance(typeof(int), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            if (isBool == false)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) <= n ? 1 : 0, lI);

            else if (isBool == true)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) <= n, lI);

            return arr_res;
        }

        /// <summary>
        /// Non-strict element-wise comparison of two arrays; ranks must be equal before anything
        /// else is checked.
        /// </summary>
        public static Array LE(Array a, Array b, bool isBool = true)                                                // <= 
        {
            if (a.Rank != b.Rank)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // Unlike the other array comparisons, two vectors are flattened to rank 1 before the
            // length check. A 1×3 row and a 3×1 column therefore compare element by element and
            // give a rank-1 result.
            if (isVector(a) && isVector(b))
            {
                a = ConvertMass(a, 1);
                b = ConvertMass(b, 1);
            }

            if (getSize(a).Where((t, i) => t != getSize(b)[i]).Count() != 0)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 2 || a.Rank == 1)
                return LESQRT(a, b, isBool);

            Array arr_res;

            if (isBool)
                arr_res = Array.CreateInstance(typeof(bool), getSize(a));
            else
                arr_res = Array.CreateInstance(typeof(int), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            if (!isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) <=
                                     (double)Convert.ChangeType(b.GetValue(lI), typeof(double)) ? 1 : 0, lI);

            else if (isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) <=
                                     (double)Convert.ChangeType(b.GetValue(lI), typeof(double)), lI);

            return arr_res;
        }

        /// <summary>
        /// Strict comparison, so [1, 3] against 3 gives [true, false].
        /// </summary>
        public static Array L(Array a, double n, bool isBool = true)                                                 // <
        {
            if (a.Rank == 2 || a.Rank == 1)
                return LSQRT(a, n, isBool);

            Array arr_res;

            if (isBool == true)
                arr_res = Array.CreateInstance(typeof(bool), getSize(a));
            else
                arr_res = Array.CreateInstance(typeof(int), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            if (!isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) < n) ? 1 : 0, lI);

            else if (isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) < n, lI);

            return arr_res;
        }

        /// <summary>
        /// Strict element-wise comparison of two arrays of equal rank and lengths; [1, 4] against
        /// [2, 4] gives [1, 0] in int mode.
        /// </summary>
        public static Array L(Array a, Array b, bool isBool = true)                                                 // <
        {
            if (a.Rank != b.Rank)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (getSize(a).Where((t, i) => t != getSize(b)[i]).Count() != 0)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 2 || a.Rank == 1)
                return LSQRT(a, b, isBool);

            Array arr_res; 

            if (isBool)
                arr_res = Array.CreateInstance(typeof(bool), getSize(a));
            else
                arr_res = Array.CreateInstance(typeof(int), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            if (!isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) <
                                     (double)Convert.ChangeType(b.GetValue(lI), typeof(double)) ? 1 : 0, lI);

            else if (isBool)
                foreach (int[] lI in indexes)
                    arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) <
                                     (double)Convert.ChangeType(b.GetValue(lI), typeof(double)), lI);

            return arr_res;
        }
        #endregion
        /// <summary>
        /// Sums along dimension dim. If dim is the last dimension it is dropped; otherwise its
        /// length becomes 1. Example: a 2×3 array gives a rank-1 array of length 2 for dim 1, and a
        /// 1×3 array for dim 0. A rank-1 array gives a one-element array. When dim is at least the
        /// rank, the input is returned unchanged.
        /// </summary>
        public static Array sum(Array a, int dim)
        {
            // A dim at or beyond the rank names no dimension, so a itself is returned, not a copy.
            if (a.Rank <= dim)
                return a;

            if(dim < 0)
            {
                MessageBox.Show("Не согласованы входные данные!", "Ошибка!", MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                return a;
            }

            // The a.Rank > 1 test keeps a rank-1 input at rank 1 with length 1, instead of asking
            // for an array with no dimensions.
            int[] size = (a.Rank == dim + 1 && a.Rank > 1) ? new int[a.Rank - 1] : new int[a.Rank];

            for (int i = 0; i < size.Length; i++)
                size[i] = (i == dim) ? 1 : a.GetLength(i);

            // The result keeps the input's element type. Each double sum is converted to it before
            // SetValue.
            Array arr_res = Array.CreateInstance(getType(a), size);

            // Both index lists run row by row. The source list is scanned once per result element,
            // so the cost grows with source size times result size.
            List<int[]> indexes = createListIndexes(a, null);
            List<int[]> newindex = createListIndexes(arr_res, null);

            foreach (int[] ind in newindex)
            {
                // An index belongs to the slice of ind when it differs from ind only in coordinate
                // dim. For a 2×3 source and dim 1, the result index [0] gathers [0,0], [0,1] and
                // [0,2].
                List<int[]> tmp = indexes.Select(lI => new { lI, priz = !lI.Where((t, i) => i != dim && t != ind[i]).Any() }).Where(n => n.priz).Select(r => r.lI).ToList();
                double sum = tmp.Aggregate(0.0, (current, lI) => current + (double)Convert.ChangeType(a.GetValue(lI), typeof(double)));

                arr_res.SetValue(Convert.ChangeType(sum, getType(a)), ind);
            }

            return arr_res;
        }

        /// <summary>
        /// Picks a default dimension: 0 (down the columns), except for a one-row input, which is
        /// summed along dimension 1. A 2×3 gives its 1×3 column sums, and a 1×3 row gives a
        /// one-element rank-1 array. A rank-1 array sums along 0 into a one-element array, but a
        /// rank-1 array of length 1 gets dim 1 and is returned unchanged.
        /// </summary>
        public static Array sum(Array a)
        {
            int dim = 0;

            if (isVector(a) && a.GetLength(0) == 1)
                dim = 1;

            return sum(a, dim);
        }

        #region Суммы и вычитания
        /// <summary>
        /// Adds n to every element, computing in double and storing in a's element type. The
        /// scalar-only paths of sumAB, subtractionAB and productM call it on a fresh double zero
        /// array to build their one-element results.
        /// </summary>
        public static Array sumAB(Array a, double n)
        {
            if (a.Rank == 2 || a.Rank == 1)
                return sumABSQRT(a, n);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                arr_res.SetValue(n + (double)Convert.ChangeType(a.GetValue(lI), typeof(double)), lI);

            return arr_res;
        }

        /// <summary>
        /// Adds any number of operands. One-element operands count as scalars and are added to
        /// every element at the end. The rest must share one shape after rank-1 vectors become n×1
        /// columns. Example: [1,2], [3,4] and 10 give the 2×1 result [14; 16], which is rank 2
        /// because the vectors were turned into columns.
        /// </summary>
        public static Array sumAB(params Array[] m)
        {
            // Converting to rank 1 lets each scalar be read as GetValue(0), whether it arrived as
            // [x] or as a rank-2 1×1.
            List<Array> one              = m.Where(k => k.Length == 1).Select(array => ConvertMass(array, 1)).ToList();
            IEnumerable<Array> nonScalars  =  m.Where(k => !(k.Length == 1));
            List<Array> _m              = nonScalars.Select(array => (isVector(array)) ? ConvertMass(array, 2) : array).ToList();

            // All operands scalar: the total is returned as a one-element array shaped like the
            // first operand, built by adding it to zeros.
            if (one.Count == m.Length)
                return sumAB(Array.CreateInstance(typeof(double), getSize(m[0])), one.Sum(k => (double)Convert.ChangeType(k.GetValue(0), typeof(double))));

            // The rank and size checks apply only to the non-scalar operands.
            if(_m.Any(k => k.Rank != _m.ElementAt(0).Rank))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if(_m.Any(k => getSize(k).Where((t, i) => t != getSize(_m.ElementAt(0))[i]).Count() != 0))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            Array arr_res = Array.CreateInstance(typeof(double), getSize(_m.ElementAt(0)));

            // Each result element is the double sum of that element over all non-scalar operands.
            // Rank 2 uses direct indexing, and higher ranks go through the index list.
            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(_m.Sum(k => (double)Convert.ChangeType(k.GetValue(i), typeof(double))), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(_m.Sum(k => (double)Convert.ChangeType(k.GetValue(i, j), typeof(double))), i, j);
                    break;

                default:
                    List<int[]> indexes = createListIndexes(arr_res, null);
                    foreach (int[] lI in indexes)
                        arr_res.SetValue(_m.Sum(k => (double)Convert.ChangeType(k.GetValue(lI), typeof(double))), lI);
                    break;
            }

            // The scalars' total is added once to every element. A nonzero count means at least
            // one scalar was present.
            if (one.Count() != 0)
                arr_res = sumAB(arr_res, one.Sum(k => (double)Convert.ChangeType(k.GetValue(0), typeof(double))));

            return arr_res;
        }

        /// <summary>
        /// Computes first - second - … across any mix of arrays and one-element scalars, with the
        /// same scalar and shape rules as sumAB. When the first operand is an array, the other
        /// arrays are subtracted element by element and the scalars' total is taken off at the end.
        /// When the first operand is a scalar s, the result is (s - other scalars) - (sum of the
        /// arrays), so 10, A and 1 give 9 - A.
        /// </summary>
        public static Array subtractionAB(params Array[] m)
        {
            IEnumerable<Array> one        = m.Where(k => k.Length == 1);
            List<Array>        one_r      = one.Select(array => ConvertMass(array, 1)).ToList();
            IEnumerable<Array> nonScalars = m.Where(k => !(k.Length == 1));
            List<Array>        _m         = nonScalars.Select(array => (isVector(array)) ? ConvertMass(array, 2) : array).ToList();

            // All operands scalar: result is {first - second - …}, shaped like the first operand.
            if (one_r.Count == m.Length)
            {
                double minus = (double)Convert.ChangeType(one_r.ElementAt(0).GetValue(0), typeof(double));

                for (int i = 1; i < one_r.Count; i++)
                    minus -= (double)Convert.ChangeType(one_r.ElementAt(i).GetValue(0), typeof(double));

                return sumAB(Array.CreateInstance(typeof(double), getSize(m[0])), minus);
            }

            if (_m.Any(k => k.Rank != _m.ElementAt(0).Rank))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (_m.Any(k => getSize(k).Where((t, i) => t != getSize(_m.ElementAt(0))[i]).Count() != 0))
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            Array arr_res = Array.CreateInstance(typeof(double), getSize(_m.ElementAt(0)));

            switch (arr_res.Rank)
            {
                case 1:
                    // This guard skips the loop when the first operand is a scalar. In that case
                    // arr_res is replaced after the switch.
                    if (m.ElementAt(0).Length != 1)
                        for (int i = 0; i < _m.ElementAt(0).GetLength(0); i++)
                        {
                            double minus = (double)Convert.ChangeType(_m.ElementAt(0).GetValue(i), typeof(double));

                            for (int j = 1; j < _m.Count(); j++)
                                minus -= (double)Convert.ChangeType(_m.ElementAt(j).GetValue(i), typeof(double));

                            arr_res.SetValue(minus, i);
                        }
                    break;

                case 2:
                    if (m.ElementAt(0).Length != 1)
                        for (int i = 0; i < _m.ElementAt(0).GetLength(0); i++)
                            for (int j = 0; j < _m.ElementAt(0).GetLength(1); j++)
                            {
                                double minus = (double)Convert.ChangeType(_m.ElementAt(0).GetValue(i, j), typeof(double));

                                for (int k = 1; k < _m.Count(); k++)
                                    minus -= (double)Convert.ChangeType(_m.ElementAt(k).GetValue(i, j), typeof(double));

                                arr_res.SetValue(minus, i, j);
                            }
                    break;

                default:
                    List<int[]> indexes = createListIndexes(arr_res, null);
                    if (m.ElementAt(0).Length != 1)
                        foreach (int[] lI in indexes)
                        {
                            double minus = (double)Convert.ChangeType(_m.ElementAt(0).GetValue(lI), typeof(double));
                            
                            for (int i = 1; i < _m.Count(); i++)
                                minus -= (double)Convert.ChangeType(_m.ElementAt(i).GetValue(lI), typeof(double));

                            arr_res.SetValue(minus, lI);
                        }

                    break;
            }

            // When the first operand is a scalar, the arrays are added together first so that all
            // of them can be subtracted from the scalar in one step below.
            if (m.ElementAt(0).Length == 1)
                arr_res = sumAB(_m.ToArray());

            if (one_r.Count() != 0)
            {
                // When the first operand is an array, the scalars' total is taken off every
                // element through the (Array, double) overload, so [5, 7] - 1 - 2 gives [2, 4].
                if(m.ElementAt(0).Length != 1)
                    arr_res = subtractionAB(arr_res, one_r.Sum(k => (double)Convert.ChangeType(k.GetValue(0), typeof(double))));

                // When the first operand is a scalar, the other scalars are subtracted from it,
                // and the (double, Array) overload then subtracts the summed arrays from what
                // remains.
                if(m.ElementAt(0).Length == 1)
                    arr_res = subtractionAB((double)Convert.ChangeType(one_r.ElementAt(0).GetValue(0), typeof(double)) - 
                        one_r.Where((k, i) => i != 0).Sum(k => (double)Convert.ChangeType(k.GetValue(0), typeof(double))),
                        arr_res);
            }

            return arr_res;
        }

        /// <summary>
        /// Computes n - element for every element, so 10 - [1, 4] gives [9, 6].
        /// </summary>
        public static Array subtractionAB(double n, Array a)
        {
            if (a.Rank == 2 || a.Rank == 1)
                return subABSQRT(n, a);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                arr_res.SetValue(n - (double)Convert.ChangeType(a.GetValue(lI), typeof(double)), lI);

            return arr_res;
        }

        /// <summary>
        /// Computes element - n for every element, so [1, 4] - 10 gives [-9, -6].
        /// </summary>
        public static Array subtractionAB(Array a, double n)
        {
            if (a.Rank == 2 || a.Rank == 1)
                return subABSQRT(a, n);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] lI in indexes)
                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(lI), typeof(double)) - n, lI);

            return arr_res;
        }
        #endregion
        #region Конвертирование матриц
        /// <summary>
        /// Switches a vector between rank 1 and rank 2. Asking for rank 2 gives an n×1 column, and
        /// any other rank gives a rank-1 copy read from the row or the column. An array already at
        /// the requested rank is returned as the same instance. Inputs above rank 2, and rank-2
        /// arrays with more than one row and more than one column, are refused with a one-element
        /// double array holding 0.
        /// </summary>
        public static Array ConvertMass(Array a, int rank)
        {
            if (a.Rank == rank)
                return a;

            if (a.Rank > 2)
            {
                MessageBox.Show("Матрица должна быть либо вектором, либо квадратной!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // isVector short-circuits for rank 1, so GetLength(1) is read only for rank-2 input.
            if (!isVector(a) && a.GetLength(0) > 1 && a.GetLength(1) > 1)
            {
                MessageBox.Show("Не корректно задан размер матрицы!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            switch (rank)
            {
                case 2:
                    // Only a rank-1 source reaches this case, because a rank-2 source would
                    // already match the requested rank. GetValue(i) copies it down a column.
                    Array new_arr = Array.CreateInstance(getType(a), a.Length, 1);

                    for (int i = 0; i < new_arr.GetLength(0); i++)
                        new_arr.SetValue(a.GetValue(i), i, 0);

                    return new_arr;

                default:
                    Array new_row_arr = Array.CreateInstance(getType(a), a.Length);

                    // A 1×n source is read across row 0 and an n×1 source down column 0. A 1×1
                    // source takes the row path.
                    for (int i = 0; i < new_row_arr.Length; i++)
                        new_row_arr.SetValue((a.GetLength(0) == 1) ? a.GetValue(0, i) : a.GetValue(i, 0), i);

                    return new_row_arr;
            }
        }

        /// <summary>
        /// Performs the same conversion as the public ConvertMass, and also reports through
        /// IsChange whether a usable array came back. IsChange is true for an unchanged or
        /// converted array and false only on the two error returns, so callers can stop without
        /// comparing against the fallback array.
        /// </summary>
        private static Array ConvertMass(Array a, int rank, out bool IsChange)
        {
            IsChange = false;

            if (a.Rank == rank)
            {
                IsChange = true;
                return a;
            }
                

            if (a.Rank > 2)
            {
                MessageBox.Show("Матрица должна быть либо вектором, либо квадратной!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);

                return new double[] { 0 };
            }

            if (!isVector(a) && a.GetLength(0) > 1 && a.GetLength(1) > 1)
            {
                MessageBox.Show("Не корректно задан размер матрицы!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            switch (rank)
            {
                case 2:
                    Array new_arr = Array.CreateInstance(getType(a), a.Length, 1);

                    for (int i = 0; i < new_arr.GetLength(0); i++)
                        new_arr.SetValue(a.GetValue(i), i, 0);

                    IsChange = true;

                    return new_arr;

                default:

                    Array new_row_arr = Array.CreateInstance(getType(a), a.Length);

                    for (int i = 0; i < new_row_arr.Length; i++)
                        new_row_arr.SetValue((a.GetLength(0) == 1) ? a.GetValue(0, i) : a.GetValue(i, 0), i);

                    IsChange = true;

                    return new_row_arr;
            }
        }

        /// <summary>
        /// Returns a minor of a: for each dimension d the slice at position[d] is removed, so every
        /// length shrinks by 1. A 3×3 with position (0,1) keeps rows 1–2 and columns 0 and 2,
        /// giving a 2×2, and a rank-1 array loses the element at position[0]. A zero-length
        /// dimension, or a position count that differs from the rank, returns a unchanged after a
        /// message.
        /// </summary>
        public static Array AdjunctA(Array a, params int[] position)
        {
            if(getSize(a).Any(t => t == 0))
            {
                MessageBox.Show("Невозможно выполнить действие для матрицы данного размера!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (position.Length != a.Rank)
            {
                MessageBox.Show("Входные данные не согласованы!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (a.Rank == 2 || a.Rank == 1)
                return AdjunctASQRT(a, position); 

            Array new_arr = Array.CreateInstance(getType(a), getSize(a).Select(t => t - 1).ToArray());

            List<int[]> indexes = createListIndexes(new_arr, null);

            foreach (int[] index in indexes)
            {
                int[] ind = new int[index.Length];

                // Maps each result coordinate back to the source by skipping the removed slice:
                // coordinates at or after position[i] move up by one.
                for (int i = 0; i < index.Length; i++)
                    ind[i] = (index[i] >= position[i])? index[i] + 1 : index[i];

                new_arr.SetValue(a.GetValue(ind), index);
            }

            return new_arr;
        }

        /// <summary>
        /// Transposes a rank-1 or rank-2 array and keeps its element type. A rank-1 array is first
        /// made an n×1 column, so its transpose is a 1×n row: [1,2,3] gives [[1,2,3]], and a 2×3
        /// gives a 3×2. Inputs above rank 2 are returned unchanged after a message.
        /// </summary>
        public static Array Converter(Array a)
        {
            if (a.Rank > 2) // >= 3 разные размерности
            {
                MessageBox.Show("Размер матрицы не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                       MessageBoxIcon.Hand);
                return a;
            }

            a = ConvertMass(a, 2);

            Array IgArr = Array.CreateInstance(getType(a), a.GetLength(1), a.GetLength(0));

            for (int i = 0; i < IgArr.GetLength(0); i++)
                for (int j = 0; j < IgArr.GetLength(1); j++)
                    IgArr.SetValue(a.GetValue(j, i), i, j);

            return IgArr;
        }
        #endregion
        #region Функции для работы с матрицами
        /// <summary>
        /// Takes the absolute value of every element in double and stores it in a's element type.
        /// </summary>
        public static Array Abs(Array a)
        {
            if (a.Rank == 2 || a.Rank == 1)
                return AbsSQRT(a);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] k in indexes)
                arr_res.SetValue(Math.Abs((double)Convert.ChangeType(a.GetValue(k), typeof(double))), k);

            return arr_res;
        }

        /// <summary>
        /// Writes n into a copy of a wherever the mask b is nonzero; with sign, the written value
        /// is n times that mask entry. b must match a in rank and lengths and, after conversion to
        /// int, hold only -1, 0 and 1. Example: a = [5,6,7], b = [1,0,-1] and n = 9 give [9,6,9],
        /// or [9,6,-9] with sign.
        /// </summary>
        public static Array Slice(Array a, Array b, double n, bool sign = false)
        {
            if(a.Rank != b.Rank)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if(getSize(a).Where((t, i) => t != getSize(b)[i]).Count() != 0)
            {
                MessageBox.Show("Размер матриц не согласован!", "Ошибка!", MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            // The conversion to int rounds fractional mask values, so 0.6 counts as 1. It also
            // makes the later direct (int) unboxing of b valid.
            b = convertType(b, typeof(int));

            if(!b.OfType<int>().All(m => m == 1 || m == 0 || m == -1))
            {
                MessageBox.Show("Матрица B должна быть логической!", "Ошибка!", MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 2 || a.Rank == 1)
                return SliceSQRT(a, b, n, sign);

            // The clone keeps a's element type and its unmasked values.
            Array arr_sl = (Array)a.Clone();
            List<int[]> indexes = createListIndexes(arr_sl, null);

            foreach (int[] lI in indexes.Where(k => (int)b.GetValue(k) != 0))
                arr_sl.SetValue((sign) ? n * (int)b.GetValue(lI) : n, lI);

            return arr_sl;
        }

        /// <summary>
        /// Keeps the elements on and above diagonal k of a rank-2 copy and sets the rest to 0, so
        /// element [r,c] survives when c ≥ r + k. A 3×3 with k = 1 keeps only [0,1], [0,2] and
        /// [1,2], while k = -1 also keeps the first subdiagonal. A rank-1 input is first made an
        /// n×1 column. LU calls it with k = 0 to clear the multipliers stored below the diagonal.
        /// </summary>
        public static Array Triu(Array a, int k)
        {
            if (a.Rank > 2)
            {
                MessageBox.Show("Размер матрицы не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);

                return a;
            }
            a = ConvertMass(a, 2);
            Array B = (Array)a.Clone();

            if (k >= 0)
            {
                // A k beyond the column count leaves nothing to keep, so a double zero array of
                // a's shape is returned.
                if (a.GetLength(1) < k)
                    return Zeros(getSize(a));

                // n is the number of leading columns cleared in row i: k for row 0, then one more
                // per row, capped at the column count.
                int n = k;
                for (int i = 0; i < a.GetLength(0); i++)
                {
                    for (int j = 0; j < n; j++)
                        B.SetValue(0D, i, j);

                    if (n < a.GetLength(1))
                        n++;
                }
            }

            if (k < 0)
            {
                // For k < 0, clearing works column by column, and column i clears rows from
                // |k|+1+i down. If the first of those rows, |k|+1, is not inside the array,
                // nothing is cleared and the copy is returned.
                if (a.GetLength(0) <= Math.Abs(k) + 1)
                    return B;

                int n = Math.Abs(k) + 1;

                for (int i = 0; i < a.GetLength(1); i++)
                {
                    for (int j = n; j < a.GetLength(0); j++)
                        B.SetValue(0D, j, i);

                    n++;
                }
            }

            return B;
        }

        /// <summary>
        /// Returns column col of a as an n×1 array of a's element type. A rank-1 input counts as a
        /// single column, so only col 0 is valid for it. A column outside 0 … columns-1 returns the
        /// rank-2 form of a after a message.
        /// </summary>
        public static Array takeCol(Array a, int col)
        {
            if (a.Rank > 2)
            {
                MessageBox.Show("Ранг матрицы не должен быть больше 2!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            a = ConvertMass(a, 2);

            if (col > a.GetLength(1) - 1)
            {
                MessageBox.Show("Номер выбранной колонки превышает количество колонок в матрице!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (col < 0)
            {
                MessageBox.Show("Номер выбранной колонки не должен быть меньше 0!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            Array ar = Array.CreateInstance(getType(a), a.GetLength(0), 1);

            for (int i = 0; i < ar.GetLength(0); i++)
                ar.SetValue(a.GetValue(i, col), i, 0);

            return ar;
        }

        /// <summary>
        /// Extracts the line of a that runs along dimension dim through position, as an n×1 array
        /// of a's element type. position needs one coordinate per dimension, each inside its
        /// length, and its coordinate on dim itself is ignored. Example: for a 2×3×4 array, dim 2
        /// with position (1,0,0) gives the 4×1 column a[1,0,0] … a[1,0,3].
        /// </summary>
        public static Array take(Array a, int dim, params int[] position)
        {
            if (a.Rank != position.Length)
            {
                MessageBox.Show("Размер матрицы не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (position.Where((t, i) => t < a.GetLength(i)).Count() != position.Length)
            {
                MessageBox.Show("Начальные координаты заданы неверно!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            Array arr_res = Array.CreateInstance(getType(a), a.GetLength(dim), 1);

            List<int[]> indexes = createListIndexes(a, null);
            List<int[]> needIndex = new List<int[]>();

            // Keeps the indices equal to position everywhere except in dim. Because the list runs
            // row by row, they arrive in increasing order along dim, exactly a.GetLength(dim) of
            // them.
            foreach (int[] ind in indexes)
            {
                bool isPrior = true;

                for (int j = 0; j < ind.Length; j++)
                    if (j != dim)
                        if (ind[j] != position[j])
                            isPrior = false;
                            
                if (isPrior)
                    needIndex.Add(ind);
            }

            for (int i = 0; i < arr_res.GetLength(0); i++)
                arr_res.SetValue(a.GetValue(needIndex.ElementAt(i)), i, 0);
            
            return arr_res;
        }

        /// <summary>
        /// Returns row row as a 1×n array of a's element type. A rank-1 input becomes an n×1
        /// column, so each of its rows holds one element. shifting uses this method to lift a row
        /// out of a double matrix.
        /// </summary>
        public static Array takeRow(Array a, int row)
        {
            if (a.Rank > 2)
            {
                MessageBox.Show("Ранг матрицы не должен быть больше 2!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            a = ConvertMass(a, 2);

            if (row > a.GetLength(0) - 1)
            {
                MessageBox.Show("Номер выбранной строчки превышает количество строк в матрице!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (row < 0)
            {
                MessageBox.Show("Номер выбранной строчки не должен быть меньше 0!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            Array ar = Array.CreateInstance(getType(a), 1, a.GetLength(1));

            for (int i = 0; i < ar.GetLength(1); i++)
                ar.SetValue(a.GetValue(row, i), 0, i);

            return ar;
        }

        /// <summary>
        /// Selects the columns of a that mask b marks with 1, so a 2×3 a with b = [1,0,1] gives the
        /// 2×2 made of columns 0 and 2. b is flattened to rank 1, may be shorter than the column
        /// count, and must hold only 0 and 1 after int conversion. An all-zero mask gives a double
        /// zero matrix of rows × b.Length. On an error the method returns a in rank-2 form after a
        /// message.
        /// </summary>
        public static Array takeColN(Array a, Array b)
        {
            if(a.Rank > 2 || b.Rank > 2)
            {
                MessageBox.Show("Ранг матрицы не должен быть больше 2!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            a = ConvertMass(a, 2);

            bool IsChange;
            b = ConvertMass(b, 1, out IsChange);

            if (!IsChange)
                return a;  

            if(b.GetLength(0) > a.GetLength(1))
            {
                MessageBox.Show("Размеры матриц не согласованы!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if(convertType(b, typeof(int)).OfType<int>().Any(p => p != 0 & p != 1))
            {
                MessageBox.Show("Матрица B должна быть логической!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if(convertType(b, typeof(int)).OfType<int>().All(p => p == 0))
                return Zeros(a.GetLength(0), b.GetLength(0));


            // tr_count, the number of 1s in the mask, sets the result's column count, and s is the
            // next free result column.
            int tr_count = convertType(b, typeof(int)).OfType<int>().Count(k => k == 1);
            Array new_arr = Array.CreateInstance(getType(a), a.GetLength(0), tr_count);

            int s = 0;

            for(int i = 0; i < b.GetLength(0); i++)
            {
                if((int)convertType(b, typeof(int)).GetValue(i) != 0)
                {
                    for (int j = 0; j < new_arr.GetLength(0); j++)
                        new_arr.SetValue(a.GetValue(j, i), j, s); 

                    s++;
                }
            }

            return new_arr;
        }

        /// <summary>
        /// Row counterpart of takeColN: b marks rows of a, so [0,1] on a 2×3 keeps row 1 as a 1×3.
        /// An all-zero mask gives double zeros of b.Length × columns.
        /// </summary>
        public static Array takeRowN(Array a, Array b)
        {
            if (a.Rank > 2 || b.Rank > 2)
            {
                MessageBox.Show("Ранг матрицы не должен быть больше 2!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            a = ConvertMass(a, 2);
            bool IsChange;
            b = ConvertMass(b, 1, out IsChange);

            if (!IsChange)
                return a;

            if (b.GetLength(0) > a.GetLength(0))
            {
                MessageBox.Show("Размеры матриц не согласованы!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (convertType(b, typeof(int)).OfType<int>().Any(p => p != 0 & p != 1))
            {
                MessageBox.Show("Матрица B должна быть логической!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (convertType(b, typeof(int)).OfType<int>().All(p => p == 0))
                return Zeros(b.GetLength(0), a.GetLength(1));


            int tr_count = convertType(b, typeof(int)).OfType<int>().Count(k => k == 1);
            Array new_arr = Array.CreateInstance(getType(a), tr_count, a.GetLength(1));

            int s = 0;

            for (int i = 0; i < b.GetLength(0); i++)
            {
                if ((int)convertType(b, typeof(int)).GetValue(i) != 0)
                {
                    for (int j = 0; j < new_arr.GetLength(1); j++)
                        new_arr.SetValue(a.GetValue(i, j), s, j);

                    s++;
                }
            }

            return new_arr;

        }

        /// <summary>
        /// Counts discordant pairs, meaning index pairs i &lt; j where a and b are ordered in
        /// opposite directions; a tie in either array counts as neither. Both inputs must be
        /// vectors, and rows are turned into columns first. Example: a = [0,1,2] and b = [0,2,1]
        /// give 1, from the pair (1,2). det uses this count on the row order left by the pivot
        /// moves, and its parity gives the determinant's sign.
        /// </summary>
        public static int Inversion(Array a, Array b)
        {
            if(a.Rank > 2 || b.Rank > 2)
            {
                MessageBox.Show("Матрицы должны быть квадратные!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return 0;
            }

            bool IsChangeA;
            bool IsChangeB;
            a = ConvertMass(a, 2, out IsChangeA);
            b = ConvertMass(b, 2, out IsChangeB);

            if (!IsChangeA || !IsChangeB)
                return 0;

            if(a.GetLength(0) != b.GetLength(0) && a.GetLength(1) != b.GetLength(1))
            {
                MessageBox.Show("Размеры матриц не согласованы!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return 0;
            }

            // Accepts an n×1 column or a 1×n row; the inner test lets through the row case that
            // the outer test flags.
            if(a.GetLength(0) < 1 || a.GetLength(1) != 1)
            {
                if (a.GetLength(0) != 1 || a.GetLength(1) < 1)
                {
                    MessageBox.Show("Размер матрицы не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return 0;
                }
            }

            if (a.GetLength(0) == 1)
            {
                a = Converter(a);
                b = Converter(b);
            }

            a = convertType(a, typeof(double));
            b = convertType(b, typeof(double));

            int invers = 0;

            // Every pair is visited once, so an n-element vector takes n(n-1)/2 comparisons.
            // a.Length equals the row count here because a is a column.
            for (int i = 0; i < a.Length - 1; i++)
                for (int j = i + 1; j < a.Length; j++)
                    if ((Convert.ToDouble(a.GetValue(i, 0)) > Convert.ToDouble(a.GetValue(j, 0)) &&
                         Convert.ToDouble(b.GetValue(i, 0)) < Convert.ToDouble(b.GetValue(j, 0))) ||
                        (Convert.ToDouble(a.GetValue(i, 0)) < Convert.ToDouble(a.GetValue(j, 0)) &&
                         Convert.ToDouble(b.GetValue(i, 0)) > Convert.ToDouble(b.GetValue(j, 0))))
                        invers++;

            return invers;
        }

        /// <summary>
        /// Gives the same count for the two columns of an n×2 array, transposing a 2×n array first:
        /// it counts rows i &lt; j whose column 0 and column 1 values are ordered oppositely.
        /// Example: [[1,3],[2,1]] gives 1.
        /// </summary>
        public static int Inversion(Array a)
        {
            if (a.Rank > 2)
            {
                MessageBox.Show("Матрица должна быть квадратная!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return 0;
            }

            a = ConvertMass(a, 2);

            if (a.GetLength(0) < 1 || a.GetLength(1) != 2)
            {
                if (a.GetLength(0) != 2 || a.GetLength(1) < 1)
                {
                    MessageBox.Show("Размер матрицы не согласован!", "Ошибка!", MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return 0;
                }
            }

            if (a.GetLength(0) == 2)
                a = Converter(a);

            a = convertType(a, typeof(double));

            int invers = 0;

            for (int i = 0; i < a.GetLength(0) - 1; i++)
                for (int j = i + 1; j < a.GetLength(0); j++)
                    if ((Convert.ToDouble(a.GetValue(i, 0)) > Convert.ToDouble(a.GetValue(j, 0)) &&
                         Convert.ToDouble(a.GetValue(i, 1)) < Convert.ToDouble(a.GetValue(j, 1))) ||
                        (Convert.ToDouble(a.GetValue(i, 0)) < Convert.ToDouble(a.GetValue(j, 0)) &&
                         Convert.ToDouble(a.GetValue(i, 1)) > Convert.ToDouble(a.GetValue(j, 1))))
                        invers++;
            
            return invers;
        }

        /// <summary>
        /// With dim below the rank, reduces along dim in the same way as sum, giving 1 where some
        /// element of the slice is nonzero and not NaN, else 0. With dim at or beyond the rank,
        /// each element is tested on its own, so a rank-2 array with dim 5 gives an element-wise
        /// 1/0 array. Example: [[0,1],[0,0]] with dim 0 gives the 1×2 [0, 1]. The results take a's
        /// element type.
        /// </summary>
        public static Array any(Array a, int dim = 0)
        {
            if(a.Rank <= dim)
            {
                if(a.Rank == 1 || a.Rank == 2)
                    return anySQRT(a);

                Array arr = Array.CreateInstance(getType(a), getSize(a));
                List<int[]> ind = createListIndexes(arr, null);

                foreach (int[] indk in ind)
                    arr.SetValue(((double)Convert.ChangeType(a.GetValue(indk), typeof(double)) == 0 ||
                                  double.IsNaN((double)Convert.ChangeType(a.GetValue(indk), typeof(double))))? 0 : 1, indk);

                return arr;
            }

            if (dim < 0)
            {
                MessageBox.Show("Не согласованы входные данные!", "Ошибка!", MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                return a;
            }

            int[] size = (a.Rank == dim + 1 && a.Rank > 1) ? new int[a.Rank - 1] : new int[a.Rank];

            for (int i = 0; i < size.Length; i++)
                size[i] = (i == dim) ? 1 : a.GetLength(i);

            Array arr_res = Array.CreateInstance(getType(a), size);

            List<int[]> indexes = createListIndexes(a, null);
            List<int[]> newindexes = createListIndexes(arr_res, null);

            foreach (int[] ind in newindexes)
            {
                List<int[]> tmp = indexes.Select(lI => new { lI, priz = !lI.Where((t, i) => i != dim && t != ind[i]).Any() }).Where(z => z.priz).Select(@as => @as.lI).ToList();
                // NaN passes the != 0 filter, so it is excluded separately; a slice holding only
                // zeros and NaN gives 0.
                bool p = tmp.Where(l => ((double)Convert.ChangeType(a.GetValue(l), typeof(double)) != 0)).Any(l => !(double.IsNaN((double)Convert.ChangeType(a.GetValue(l), typeof(double)))));

                arr_res.SetValue((p) ? 1 : 0, ind);
            }

            return arr_res;
        }

        /// <summary>
        /// Gives 1 where the element, read as a double, is NaN and 0 elsewhere, in a's element
        /// type.
        /// </summary>
        public static Array isnan(Array a)
        {
            if (a.Rank == 1 || a.Rank == 2)
                return isnanSQRT(a);

            Array arr = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> ind = createListIndexes(arr, null);

            foreach (int[] indk in ind)
                arr.SetValue((double.IsNaN((double)Convert.ChangeType(a.GetValue(indk), typeof(double)))) ? 1 : 0, indk);

            return arr;
        }

        /// <summary>
        /// Marks infinities with 1, or with sign uses the sign of the infinity, so [−∞, 2, +∞]
        /// gives [1, 0, 1] or [−1, 0, 1].
        /// </summary>
        public static Array isinf(Array a, bool sign = false)
        {
            if (a.Rank == 1 || a.Rank == 2)
                return isinfSQRT(a, sign);

            Array arr = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> ind = createListIndexes(arr, null);

            foreach (int[] indk in ind)
                arr.SetValue((!double.IsInfinity((double)Convert.ChangeType(a.GetValue(indk), typeof(double))))? 0 :
                    (sign)? Math.Sign((double)Convert.ChangeType(a.GetValue(indk), typeof(double))) : 1, indk);

            return arr;
        }

        /// <summary>
        /// Logical not over an array that holds only -1, 0 and 1 after int conversion: zero becomes
        /// 1 and anything else becomes 0, so [1, 0, -1] gives [0, 1, 0]. The result is an int array
        /// because a is replaced by its converted copy.
        /// </summary>
        public static Array backLogik(Array a)
        {
            a = convertType(a, typeof(int));

            if (!(a.OfType<int>().All(m => m == 1 || m == 0 || m == -1)))
            {
                MessageBox.Show("Матрица A должна быть логической!", "Ошибка!", MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                return new double[] { 0 };
            }

            if (a.Rank == 1 || a.Rank == 2)
                return backLogikSQRT(a);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] indk in indexes)
                arr_res.SetValue(((int)a.GetValue(indk) != 0) ? 0 : 1, indk);

            return arr_res;
        }

        /// <summary>
        /// Applies the natural logarithm to each element through Math.Log, which gives −∞ for 0 and
        /// NaN for negative values.
        /// </summary>
        public static Array Ln(Array a)
        {
            if (a.Rank == 1 || a.Rank == 2)
                return LnSQRT(a);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] indk in indexes)
                arr_res.SetValue(Math.Log((double)Convert.ChangeType(a.GetValue(indk), typeof(double))), indk);

            return arr_res;
        }

        /// <summary>
        /// Applies the sine to each element, taken as radians in double.
        /// </summary>
        public static Array sin(Array a)
        {
            if (a.Rank == 1 || a.Rank == 2)
                return sinSQRT(a);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] indk in indexes)
                arr_res.SetValue(Math.Sin((double)Convert.ChangeType(a.GetValue(indk), typeof(double))), indk);

            return arr_res;
        }

        /// <summary>
        /// Applies the cosine to each element, taken as radians in double.
        /// </summary>
        public static Array cos(Array a)
        {
            if (a.Rank == 1 || a.Rank == 2)
                return cosSQRT(a);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] indk in indexes)
                arr_res.SetValue(Math.Cos((double)Convert.ChangeType(a.GetValue(indk), typeof(double))), indk);

            return arr_res;
        }

        /// <summary>
        /// Applies e raised to each element, in double; large inputs overflow to +∞.
        /// </summary>
        public static Array exp(Array a)
        {
            if (a.Rank == 1 || a.Rank == 2)
                return expSQRT(a);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] indk in indexes)
                arr_res.SetValue(Math.Exp((double)Convert.ChangeType(a.GetValue(indk), typeof(double))), indk);

            return arr_res;
        }

        /// <summary>
        /// Raises each element of a to the matching element of b, so [2, 3] and [3, 2] give [8, 9].
        /// Both arrays must have the same lengths.
        /// </summary>
        public static Array power(Array a, Array b)
        {
            if(getSize(a).Where((t, i) => t != getSize(b)[i]).Any())
            {
                MessageBox.Show("Размеры матриц не согласованы!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (a.Rank == 1 || a.Rank == 2)
                return powerSQRT(a, b);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] indk in indexes)
                arr_res.SetValue(Math.Pow((double)Convert.ChangeType(a.GetValue(indk), typeof(double)),
                                        (double)Convert.ChangeType(b.GetValue(indk), typeof(double))), indk);

            return arr_res;
        }

        /// <summary>
        /// Raises every element to the same power n, so [2, 3] with 2 gives [4, 9].
        /// </summary>
        public static Array power(Array a, double n)
        {
            if (a.Rank == 1 || a.Rank == 2)
                return powerSQRT(a, n);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] indk in indexes)
                arr_res.SetValue(Math.Pow((double)Convert.ChangeType(a.GetValue(indk), typeof(double)), n), indk);

            return arr_res;
        }

        /// <summary>
        /// Takes the square root of each element through Math.Sqrt, which returns NaN for negative
        /// values.
        /// </summary>
        public static Array sqrt(Array a)
        {
            if (a.Rank == 1 || a.Rank == 2)
                return sqrtSQRT(a);

            Array arr_res = Array.CreateInstance(getType(a), getSize(a));
            List<int[]> indexes = createListIndexes(arr_res, null);

            foreach (int[] indk in indexes)
                arr_res.SetValue(Math.Sqrt((double)Convert.ChangeType(a.GetValue(indk), typeof(double))), indk);

            return arr_res;
        }

        /// <summary>
        /// Inverts a square matrix one column at a time. triangularM reduces a once into t, which
        /// holds the upper factor on and above the diagonal and the elimination multipliers below
        /// it, while shuffle records each pivot row move by step number. For every unit vector the
        /// same moves and multipliers are replayed. Back substitution against t's upper part then
        /// gives one column of the inverse, and the whole inverse is returned as double[,].
        /// </summary>
        public static Array inverseA(Array a)  
        {
            if (a.Rank != 2)
            {
                MessageBox.Show("Матрица должна быть квадратная!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (a.GetLength(0) != a.GetLength(1))
            {
                MessageBox.Show("Матрица должна быть квадратная!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            double[,] inverse = new double[a.GetLength(0), a.GetLength(1)];

            double prods = 1;
            int nSub       = 1;
            int shift      = 0;
            // shuffle maps an elimination step number to the pair (source row, target row) of the
            // pivot move made at that step. nSub starts at 1 and counts the steps.
            Dictionary<int, Pair> shuffle = new Dictionary<int, Pair>();

            double[,] t = (double[,])triangularM(a, new Pair(0, 0), ref prods, ref shift, ref shuffle, ref nSub);

            for (int i = 0; i < inverse.GetLength(1); i++)
            {
                double[] x   = new double[a.GetLength(1)];
                double[] one = new double[a.GetLength(1)];
                
                for (int j = 0; j < one.Length; j++)
                    one[j] = (j == i) ? 1 : 0;

                for (int k = 1; k < one.Length; k++)
                {
                    // A move recorded at step k is applied to the right side before that step's
                    // multipliers, which matches triangularM moving rows first and then
                    // eliminating.
                    if (shuffle.Any(m => m.Key == k))
                        one = (double[])shifting(one, (int)shuffle[k].First, (int)shuffle[k].Second);

                    // The multipliers stored in t sit in the rows they reached after every move.
                    // The loop undoes the moves recorded after step k, newest first, so column k-1
                    // of l shows each multiplier in the row it occupied at step k.
                    double[,] l = (double[,])t.Clone();
                    int q = (shuffle.Count != 0) ? shuffle.Last().Key : 0;
                    int v = shuffle.Count - 1;

                    while (q > k)
                    {
                        shift = 0;
                        l = (double[,])shifting(l, (int)shuffle[q].Second, (int)shuffle[q].First, ref shift, false);

                        v--;
                        if (v < 0)
                            break;

                        q = shuffle.ElementAt(v).Key;
                    }

                    // Applies step k's row operations. The multipliers are stored already negated,
                    // so adding one[k-1] times a multiplier to each lower entry repeats what the
                    // elimination did to the rows of a.
                    for (int j = k; j < one.Length; j++)
                        one[j] = one[k - 1] * l[j, k - 1] + one[j];
                }

                // Back substitution from the last row upward: x[j] = (one[j] − Σ_{m>j}
                // t[j,m]·x[m]) / t[j,j]. For t = [[2,1],[0,4]] and right side [1, 0], x[1] = 0 and
                // x[0] = 1/2.
                for (int j = x.Length - 1; j >= 0; j--)
                {
                    if (j == x.Length - 1)
                        x[j] = one[j] / t[j, j];
                    else
                    {
                        double sum = 0;

                        for (int k = j + 1; k < t.GetLength(1); k++)
                            sum += x[k] * t[j, k];

                        x[j] = (one[j] - sum) / t[j, j];
                    }
                }

                // The solved vector becomes column i of the inverse.
                for (int j = 0; j < inverse.GetLength(0); j++)
                    inverse[j, i] = x[j];
            }

            return inverse;
        }

        /// <summary>
        /// Computes the determinant from the elimination: the product of the diagonal of
        /// triangularM's result, times (−1) raised to the inversion count of the row order left by
        /// the recorded moves. Example: [[0,1],[1,0]] moves row 1 to the top, the diagonal product
        /// is 1, and the order [1,0] has one inversion, so the result is −1. Non-square or
        /// non-rank-2 input gives 0 after a message.
        /// </summary>
        public static double det(Array a)
        {
            if (a.Rank != 2)
            {
                MessageBox.Show("Матрица должна быть квадратная!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return 0;
            }

            if (a.GetLength(0) != a.GetLength(1))
            {
                MessageBox.Show("Матрица должна быть квадратная!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return 0;
            }
            
            double prods = 1;
            int nSub       = 1;
            int shift      = 0;
            Dictionary<int, Pair> shuffle = new Dictionary<int, Pair>();

            Array t = triangularM(a, new Pair(0, 0), ref prods, ref shift, ref shuffle, ref nSub);

            double det = 1;

            // Only diagonal cells enter the product; the i == j test skips the multipliers kept
            // below the diagonal.
            for (int i = 0; i < t.GetLength(0); i++)
                for (int j = 0; j < t.GetLength(1); j++)
                    if (i == j)
                        det *= Convert.ToDouble(t.GetValue(i, j));

            // n1 starts as the column 0 … n-1 and takes each recorded move in step order, ending
            // as the final row order of the elimination.
            Array n1 = mtrxNum(0, a.GetLength(0) - 1);
            for (int k = 1; k < a.GetLength(0); k++)
                if (shuffle.Any(m => m.Key == k))
                    n1 = shifting(n1, (int)shuffle[k].First, (int)shuffle[k].Second);

            // Counts the inversions between the starting order and n1. An odd count flips the sign
            // through Math.Pow(-1, invers).
            int invers = Inversion(mtrxNum(0, a.GetLength(0) - 1), n1);

            return Math.Pow(-1, invers) * det;
        }

        /// <summary>
        /// Factors a square matrix and writes up to three results into parames, which is created
        /// with length n. parames[0] is H, the identity E with rows moved, times the inverse of L.
        /// With n = 2, parames[1] is the upper factor U. With n = 3, parames also holds U and P,
        /// the column of original row numbers in pivot order. A non-rank-2 a leaves every slot
        /// null.
        /// </summary>
        public static void LU(Array a, out object[] parames, int n)
        {
            parames = new Array[n];

            if (a.Rank != 2)
                return;

            // L starts as the identity and builds up, row by row, the same operations that
            // triangularM applied, kept in step with the recorded row moves.
            double[,] L = (double[,])OnesE(a.GetLength(0), a.GetLength(1));

            double prod = 1;
            int nSub  = 1;
            int shift = 0;

            Dictionary<int, Pair> shuffle = new Dictionary<int, Pair>();

            // U keeps the multipliers below its diagonal until Triu clears them at the end,
            // because the loop reads them first.
            Array U = triangularM(a, new Pair(0, 0), ref prod, ref shift, ref shuffle, ref nSub);

            Array P = mtrxNum(0, a.GetLength(0) - 1);
            Array E = OnesE(a.GetLength(0), a.GetLength(0));

            for(int k = 1; k < L.GetLength(0); k++)
            {
                // A move recorded at step k is applied in the same way to L, to the row numbers P
                // and to the identity E, before that step's row operations.
                if (shuffle.Any(m => m.Key == k))
                {
                    L = (double[,])shifting(L, (int)shuffle[k].First, (int)shuffle[k].Second);
                    P = shifting(P, (int)shuffle[k].First, (int)shuffle[k].Second);
                    E = shifting(E, (int)shuffle[k].First, (int)shuffle[k].Second);
                }

                // As in inverseA, the moves recorded after step k are undone on a copy, so column
                // k-1 shows each multiplier in the row it occupied at step k.
                double[,] l = (double[,])U.Clone();
                int q = (shuffle.Count != 0)   ? shuffle.Last().Key : 0;
                int v = shuffle.Count - 1;

                while (q > k)
                { 
                    shift = 0;
                    l = (double[,])shifting(l, (int)shuffle[q].Second, (int)shuffle[q].First, ref shift, false);

                    v--;
                    if (v < 0)
                        break;

                    q = shuffle.ElementAt(v).Key;
                }

                // Adds the multiplier times row k-1 to every later row of L, across all columns.
                for (int i = k; i < L.GetLength(0); i++)
                    for (int j = 0; j < L.GetLength(1); j++)
                         L[i, j] =  L[k - 1, j] * l[i, k - 1] + L[i, j];
            }

            // H = E · L⁻¹, with inverseA run on the accumulated L.
            Array H = productM(E, inverseA(L));
            // Triu with k = 0 zeroes the stored multipliers, so U keeps only the upper factor.
            U = Triu(U, 0);

            parames[0] = H;
            if(n == 2)
                parames[1] = U;
            if (n == 3)
            {
                parames[1] = U;
                parames[2] = P;
            }
        }

        /// <summary>
        /// Performs recursive Gaussian elimination with partial pivoting on a square matrix, one
        /// column per call, starting at position (row, column). Each call moves the row with the
        /// largest absolute entry in that column, at or below the position, up to the pivot row and
        /// records the move in shuffle under step nSub. Each lower row then has m = −entry/pivot
        /// times the pivot row added, and m itself is stored in the cleared cell. prod multiplies
        /// all the m values and shift counts the row moves; recursion ends at the last row and
        /// returns a double[,].
        /// </summary>
        public static Array triangularM(Array a, Pair position, ref double prod, ref int shift, ref Dictionary<int, Pair> shuffle, ref int nSub)
        {
            if (a.Rank != 2)
            {
                MessageBox.Show("Матрица должна быть квадратная!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            if (a.GetLength(0) != a.GetLength(1))
            {
                MessageBox.Show("Матрица должна быть квадратная!", "Ошибка!", MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return a;
            }

            // Input of any other element type is first copied into doubles, which the elimination
            // works in.
            if (!(a is double[,]))
            {
                double[,] d = new double[a.GetLength(0), a.GetLength(1)];
                Array.Copy(a, d, a.Length);
                a = d;
            }

            // All work is done on copies, so the caller's array is left unchanged.
            double[,] b = (double[,])a.Clone();

            // The last row has nothing below it to eliminate, so the copy is returned as the
            // finished upper factor.
            if ((int)position.First == a.GetLength(0) - 1)
                return b;

            List<double> sum = new List<double>();

            // sum collects the current column from the pivot row down, so that the largest
            // absolute value can be found.
            for (int i = (int)position.First; i < a.GetLength(0); i++)
                sum.Add(b[i, (int)position.Second]);

            if (sum.All(m => Math.Abs(m) < 1e-25))
                triangularM(b, new Pair((int)position.First + 1, (int)position.Second + 1), ref prod, ref shift, ref shuffle, ref nSub);
            
            int shuffleind = 0;
            // The first row whose absolute value is within 1e-13 of the column maximum becomes the
            // pivot row.
            for (int i = (int)position.First; i < b.GetLength(0); i++)
                if (Math.Abs(Math.Abs(b[i, (int)position.Second]) - sum.Max(l => Math.Abs(l))) < 1e-13)
                {
                    shuffleind = i;
                    break;
                }

            // The rows between the two positions move down by one instead of being swapped. For
            // example, pivot row 2 at step 0 turns rows [r0,r1,r2] into [r2,r0,r1].
            Array m2 = (shuffleind != 0 && shuffleind != (int)position.First) ?
                shifting(a, shuffleind, (int)position.First, ref shift, false) : (double[,])b.Clone();

            // Recording (source row, target row) under the step number lets det, inverseA and LU
            // replay the same moves later.
            if (shuffleind != 0 && shuffleind != (int)position.First)
                shuffle.Add(nSub, new Pair(shuffleind, (int)position.First));

            // Rows whose entry in the column is already below 1e-25 in absolute value are left as
            // they are, and that entry stays in place of a multiplier.
            for (int i = (int)position.First + 1; i < m2.GetLength(0); i++)
                if (!(Math.Abs(Convert.ToDouble(m2.GetValue(i, (int)position.Second))) < 1e-25))
                {
                    // Example: a pivot of 2 and an entry of 6 give m = −3. Row i becomes row i − 3
                    // × pivot row from this column on, and −3 is written into the cleared cell.
                    double m = -Convert.ToDouble(m2.GetValue(i, (int)position.Second)) /
                    Convert.ToDouble(m2.GetValue((int)position.First, (int)position.Second));

                    prod = prod * m;

                    for (int j = (int)position.Second; j < m2.GetLength(1); j++)
                        m2.SetValue((j == (int)position.Second) ? m : (Convert.ToDouble(m2.GetValue((int)position.First, j))
                          * m + Convert.ToDouble(m2.GetValue(i, j))), i, j);
                }

            // nSub advances once per column whether or not a move was recorded, so the shuffle
            // keys are step numbers.
            nSub++;
            return triangularM(m2, new Pair((int)position.First + 1, (int)position.Second + 1), ref prod, ref shift, ref shuffle, ref nSub);
        }

        private static Array triangularM(Array a, Pair position, ref double prod, ref int shift)
        {
            a = ConvertMass(a, 2);
            double[,] b = (double[,])a.Clone();

            if ((int)position.First == a.GetLength(0) - 1)
                return b;

            List<double> sum = new List<double>();

            for (int i = (int)position.First; i < a.GetLength(0); i++)
                sum.Add(b[i, (int)position.Second]);

            if (sum.All(m => Math.Abs(m) < 1e-07))
                triangularM(b, new Pair((int)position.First + 1, (int)position.Second + 1), ref prod, ref shift);

            int shuffleind = 0;
            for (int i = (int)position.First; i < b.GetLength(0); i++)
                if (Math.Abs(Math.Abs(b[i, (int)position.Second]) - sum.Max(l => Math.Abs(l))) < 1e-07)
                {
                    shuffleind = i;
                    break;
                }

            Array m2 = (shuffleind != 0 && shuffleind != (int)position.First) ?
                shifting(a, shuffleind, (int)position.First, ref shift, true) : (double[,])b.Clone();

            for (int i = (int)position.First + 1; i < m2.GetLength(0); i++)
                if (!(Math.Abs(Convert.ToDouble(m2.GetValue(i, (int)position.Second))) < 1e-07))
                {
                    double m = Convert.ToDouble(m2.GetValue((int)position.First, (int)position.Second))
                        / Convert.ToDouble(m2.GetValue(i, (int)position.Second));

                    prod = prod * m;

                    for (int j = (int)position.Second; j < m2.GetLength(1); j++)
                        m2.SetValue((j == (int)position.Second) ? m : (Convert.ToDouble(m2.GetValue((int)position.First, j))
                          - Convert.ToDouble(m2.GetValue(i, j)) * m), i, j);
                }

            return triangularM(m2, new Pair((int)position.First + 1, (int)position.Second + 1), ref prod, ref shift);
        }

        /// <summary>
        /// Moves the element (rank 1) or row (rank 2) at iNew to position i and keeps the others in
        /// order. [a,b,c,d] with iNew = 2 and i = 0 gives [c,a,b,d], and with iNew = 0 and i = 2
        /// gives [b,c,a,d]. The result is a new array typed after the first element. det, inverseA
        /// and LU use it to replay pivot moves on row orders, right sides, L and E.
        /// </summary>
        private static Array shifting(Array a, int iNew, int i)
        {
            object q = (a.Rank == 1) ? a.GetValue(0) : a.GetValue(0, 0);

            List<int> size = new List<int>();

            if (a.Rank == 1)
                size.Add(a.Length);

            if (a.Rank == 2)
            {
                size.Add(a.GetLength(0));
                size.Add(a.GetLength(1));
            }

            Array new_arr = Array.CreateInstance(q.GetType(), size.ToArray());
            
            if (a.Rank == 1)
            {
                // n walks the source while skipping position iNew: once n reaches iNew it reads n
                // + 1 instead.
                int n = 0;
                for (int j = 0; j < new_arr.Length; j++)
                    if (j == i)
                        new_arr.SetValue(a.GetValue(iNew), j);
                    else if(n >= iNew)
                    {
                        new_arr.SetValue(a.GetValue(n + 1), j);
                        n++;
                    } else {
                        new_arr.SetValue(a.GetValue(n), j);
                        n++;
                    }
            }

            if (a.Rank == 2)
            {
                int n = 0;
                for (int j = 0; j < new_arr.GetLength(0); j++)
                    if (j == i)
                    {
                        for (int k = 0; k < new_arr.GetLength(1); k++)
                            new_arr.SetValue(a.GetValue(iNew, k), j, k);
                    } 
                    else if (n >= iNew)
                    {
                        for (int k = 0; k < new_arr.GetLength(1); k++)
                            new_arr.SetValue(a.GetValue(n + 1, k), j, k);
                        n++;
                    }
                    else
                    {
                        for (int k = 0; k < new_arr.GetLength(1); k++)
                            new_arr.SetValue(a.GetValue(n, k), j, k);
                        n++;
                    }
            }

            return new_arr;
        }

        /// <summary>
        /// Moves row i of a to row iNew, shifts the rows in between, and returns a new double[,]; a
        /// rank-1 input is first made a column. Rows [r0,r1,r2] with i = 2 and iNew = 0 give
        /// [r2,r0,r1]. shift grows by 1, or with allShift by the distance moved.
        /// </summary>
        private static Array shifting(Array a, int i, int iNew, ref int shift, bool allShift = false)
        {
            a = ConvertMass(a, 2);
            double[,] b      = new double[a.GetLength(0), a.GetLength(1)];
            // takeMt holds every row except i, in order, and those rows fill all result rows other
            // than iNew.
            double[,] takeMt = new double[a.GetLength(0) - 1, a.GetLength(1)];

            int k = 0;
            for (int j = 0; j < a.GetLength(0); j++)
                if (j != i)
                {
                    for (int m = 0; m < a.GetLength(1); m++)
                        takeMt[k, m] = Convert.ToDouble(a.GetValue(j, m));

                    k++;
                }

            // takeRow returns an array of a's element type, so this cast needs a to hold doubles,
            // as every caller's matrix does.
            double[,] needMt = (double[,])takeRow(a, i);

            k = 0;
            for (int j = 0; j < b.GetLength(0); j++)
                if (j == iNew)
                    for (int m = 0; m < b.GetLength(1); m++)
                        b[j, m] = needMt[0, m];
                else
                {
                    for (int m = 0; m < b.GetLength(1); m++)
                        b[j, m] = takeMt[k, m];

                    k++;
                }

            shift += 1;

            if (allShift && Math.Abs(iNew - i) > 1)
                shift += Math.Abs(iNew - i) - 1;

            return b;
        }
        #endregion

        /// <summary>
        /// Recursive fill for Repmat. resultIndex is the running index into the result and sourceIndex the
        /// matching index into the source. Each source coordinate wraps to 0 when it reaches the
        /// source length, so the source repeats. Example: a 2×3 source in a 4×6 result puts source
        /// [1,1] at result [3,4].
        /// </summary>
        internal static void RepmatHelp(Array a, ref Array repmatMatrix, int r, int[] resultIndex, int[] sourceIndex)
        {                                                                                                               // aux помимо полезного выполения задачи задачи метода repmat, также помогает
            // Base case: the last dimension is filled in a single loop while the higher
            // coordinates stay fixed.
            if (r == repmatMatrix.Rank - 1)                                                                             // методу repmat заполнить матрицу для всех её индексов, не вложенных в друг друга
            {
                int j = 0;

                for(int i = 0; i < repmatMatrix.GetLength(r); i++)                                                      // тут мы проходимся по последнему иерархическому индексу в repmat матрице
                {                                                                                                       // а затем присваиваем значения based матрицы

                    // j counts source positions along the last dimension, and when it reaches the
                    // source length both j and the source coordinate wrap to 0. A source length of
                    // 3 filling a result length of 6 reads 0,1,2,0,1,2.
                    if (j >= a.GetLength(r)) { j = 0; sourceIndex[r] = 0; }
                    repmatMatrix.SetValue(a.GetValue(sourceIndex), resultIndex);
                    resultIndex[r]++;
                    sourceIndex[r]++;
                    j++;                                                                                                // в случае превышения размерности based матрицы - обнуляем счётчики а затем перезаписываем input матрицу,
                }

                // Resetting the last coordinate leaves the shared index arrays ready for the
                // caller's next step.
                resultIndex[r] = 0;
                sourceIndex[r] = 0;

                return;
            }

            RepmatHelp(a, ref repmatMatrix, r + 1, resultIndex, sourceIndex);            // помимо этого функция идёт по всем индексам repmat матрицы

            // Runs until resultIndex[r] reaches the last index of dimension r. A result dimension of
            // length 1 is visited only by the call above.
            if (repmatMatrix.GetLength(r) > 1)
            do
            {
                resultIndex[r]++;
                sourceIndex[r]++;
                // The source coordinate wraps, so a 2-row source feeds result rows 0,1,0,1 for a
                // factor of 2.
                if (sourceIndex[r] >= a.GetLength(r)) sourceIndex[r] = 0;

                RepmatHelp(a, ref repmatMatrix, r + 1, resultIndex, sourceIndex);        // результат всей этой рекурсии - корерктный проход по всем индексам repmat матрицы
            }
            while (resultIndex[r] + 1 < repmatMatrix.GetLength(r));         // т.е например для 3d массива she идёт по индексам [0][0][0]; [0][0][1]; [0][0][2]; [0][1][0] и т.д 
                                                                            // причём на каждой итерации RepmatHelp для каждого индекса responsived матрица перезаписывается
            resultIndex[r] = 0;
            sourceIndex[r] = 0;
        }

        /// <summary>
        /// Returns a new index one step after lookInd in row-by-row order. In a 2×3 array, [0,2] is
        /// followed by [1,0], and the last index [1,2] wraps to [0,0]. The array passed in is not
        /// changed.
        /// </summary>
        internal static int[] changeIndex(int[] lookInd, Array A)           // возвращает следующий по порядку индекс массива
        {
            int[] newIndex = (int[])lookInd.Clone();

            int lastI = newIndex.Length - 1;
            helpChI(lastI, ref newIndex, A);

            return newIndex;
        }

        /// <summary>
        /// Adds one at lastI and carries: a coordinate that passes its last valid value goes back
        /// to 0, and the coordinate to its left is incremented recursively. A carry out of
        /// coordinate 0 stops with every coordinate at 0.
        /// </summary>
        internal static void helpChI(int lastI, ref int[] lookInd, Array A)
        {
            lookInd[lastI]++;
            if (lookInd[lastI] > A.GetLength(lastI) - 1)
            {
                lookInd[lastI] = 0;
                lastI--;
                if (lastI >= 0)
                    helpChI(lastI, ref lookInd, A);
            }
        }

        /// <summary>
        /// Lists every index of a, last coordinate varying fastest, starting at startIndex (all zeros
        /// when null). Every rank-agnostic loop in this class goes through it. The position of an
        /// index in this list matches the order in which a multi-dimensional array is enumerated.
        /// </summary>
        internal static List<int[]> createListIndexes(Array a, int[] startIndex = null)                     // возвращает список индексов
        {
            if (startIndex == null)
                startIndex = new int[a.Rank];

            // The start index is cloned so that the caller's array is never stored in the list.
            List<int[]> indexes = new List<int[]>() { (int[])startIndex.Clone() };

            int i = 0;

            do
            {
                // Each new index is derived from the one at position i, so the list grows in
                // enumeration order.
                int[] ind = changeIndex(indexes.ElementAt(i++), a);

                // ind is added unless every stored index equals it. For a one-element array the
                // next index wraps to the start, is not added, and the loop ends with one entry.
                // The check scans the whole list each time, so building the list takes time that
                // grows with the square of the element count.
                if (indexes.Count(lI => lI.Where((t, l) => t != ind[l]).Any()) != 0)
                    indexes.Add(ind);
            }
            while (indexes.Count < a.Length);

            return indexes;
        }

        /// <summary>
        /// Gives the length of each dimension in order. Callers use it to create results shaped
        /// like an input and to compare shapes with Where((t, i) =&gt; …).
        /// </summary>
        internal static int[] getSize(Array a)                                                            // extra
        {
            int[] size = new int[a.Rank];

            for (int i = 0; i < size.Length; i++)
                size[i] = a.GetLength(i);

            return size;
        }

        /// <summary>
        /// Lists the element types the typed builders accept (Ones, Zeros, OnesE and mtrxNum),
        /// compared by FullName. A new list is built on every read.
        /// </summary>
        internal static List<string> MyType                                                                 // extra
        {
            get
            {
                return new List<string>()
            {
                typeof(double).FullName,
                typeof(short).FullName,
                typeof(int).FullName,
                typeof(long).FullName,
                typeof(ushort).FullName,
                typeof(uint).FullName,
                typeof(ulong).FullName,
                typeof(byte).FullName,
                typeof(sbyte).FullName,
                typeof(float).FullName
            };
            }
        }

        internal static List<double> svd(Array a)
        {
            return new List<double>();
        }

        /// <summary>
        /// Returns true when every element's runtime type has the same short Name as type, so an
        /// int[] matches typeof(int) and so does an object[] of boxed ints. Ranks 1 and 2 stop at
        /// the first mismatch, and higher ranks check through the index list. An empty rank-1 or
        /// rank-2 array counts as matching.
        /// </summary>
        internal static bool isType(Array a, Type type)                                                     // extra
        {
            if(a.Rank == 1 || a.Rank == 2)
            {
                switch(a.Rank)
                {
                    case 1:
                        for(int i = 0; i < a.GetLength(0); i++)
                            if(a.GetValue(i).GetType().Name != type.Name)
                                return false;
                        break;

                    case 2:
                        for (int i = 0; i < a.GetLength(0); i++)
                            for (int j = 0; j < a.GetLength(1); j++)
                                if (a.GetValue(i, j).GetType().Name != type.Name)
                                    return false;
                        break;
                }
                return true;
            }

            List<int[]> indexes = createListIndexes(a, null);

            return indexes.All(index => a.GetValue(index).GetType().Name == type.Name);


        }

        /// <summary>
        /// Returns a itself when isType already holds; otherwise it builds a new array of type,
        /// with each element passed through Convert.ChangeType. Conversion to an integer type
        /// rounds to the nearest integer with ties to even, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        internal static Array convertType(Array a, Type type)                                               // extra
        {
            if (isType(a, type))
                return a;

            Array newArr = Array.CreateInstance(type, getSize(a));

            switch(newArr.Rank)
            {
                case 1:
                    for (int i = 0; i < newArr.GetLength(0); i++)
                        newArr.SetValue(Convert.ChangeType(a.GetValue(i), type), i);

                    break;

                case 2:
                    for (int i = 0; i < newArr.GetLength(0); i++)
                        for (int j = 0; j < newArr.GetLength(1); j++)
                            newArr.SetValue(Convert.ChangeType(a.GetValue(i, j), type), i, j);

                    break;

                default:
                    List<int[]> indexes = createListIndexes(a, null);
                    foreach (int[] lI in indexes)
                        newArr.SetValue(Convert.ChangeType(a.GetValue(lI), type), lI);
                    break;
            }
            return newArr;
        }

        /// <summary>
        /// Gives the type of the element at the all-zero index, which decides the element type of
        /// most results. The array needs at least one element.
        /// </summary>
        internal static Type getType(Array a)                                                               // extra
        {
            return a.GetValue(new int[a.Rank]).GetType();
        }

        /// <summary>
        /// Rank 1 always counts as a vector, rank 2 counts when either length is 1 (so 1×1 counts
        /// too), and higher ranks never count.
        /// </summary>
        public static bool isVector(Array a)                                                                // extra
        {
            bool isVector = false;

            if (a.Rank < 2)
                return true;

            if (a.Rank > 2)
                return false;

            if (a.Rank == 2)
                if (a.GetLength(0) == 1 || a.GetLength(1) == 1)
                    isVector = true;

            return isVector;
        }
        /// <summary>
        /// Rank-2 fill for Ones. type must be non-null, and both Ones overloads ensure this before
        /// calling.
        /// </summary>
        private static Array OnesSQRT(Type type = null, params int[] pSize)
        {
            Array arr_res = Array.CreateInstance(type, pSize);

            for (int i = 0; i < arr_res.GetLength(0); i++)
                for (int j = 0; j < arr_res.GetLength(1); j++)
                    arr_res.SetValue(Convert.ChangeType(1, type), i, j);

            return arr_res;
        }

        /// <summary>
        /// Rank-2 fill for Zeros, with the value 0 converted to the element type.
        /// </summary>
        private static Array ZerosSQRT(Type type = null, params int[] pSize)                                                           // function "нормальных" Нулей
        {
            if (type == null)
                type = typeof(double);

            Array arr_res = Array.CreateInstance(type, pSize);

            for (int i = 0; i < arr_res.GetLength(0); i++)
                for (int j = 0; j < arr_res.GetLength(1); j++)
                    arr_res.SetValue(Convert.ChangeType(0, type), i, j);

            return arr_res;
        }

        /// <summary>
        /// Rank-2 identity pattern with 1 where the row equals the column, including non-square
        /// shapes, so 2×3 gives [[1,0,0],[0,1,0]].
        /// </summary>
        private static Array OnesESQRT(Type type = null, params int[] pSize)                                                   // function "косых" Единиц из MATLAB
        {
            if (type == null)
                type = typeof(double);

            Array arr_res = Array.CreateInstance(type, pSize);

            for (int i = 0; i < arr_res.GetLength(0); i++)
                for (int j = 0; j < arr_res.GetLength(1); j++)
                    arr_res.SetValue((i == j) ? 1 : 0, i, j);

            return arr_res;
        }

        /// <summary>
        /// Direct one-hot fill for ranks 1 and 2; index holds one coordinate per dimension.
        /// </summary>
        private static Array OneESQRT(int[] size, int[] index)
        {
            Type type = typeof(double);

            Array arr_res = Array.CreateInstance(type, size);

            switch (size.Length)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue((i == index[0]) ? 1 : 0, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue((i == index[0] && j == index[1]) ? 1 : 0, i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 negation for backA, keeping the element type of the first element.
        /// </summary>
        private static Array backASQRT(Array a)
        {
            Array arr_res = Array.CreateInstance(a.GetValue(new int[a.Rank]).GetType(), getSize(a));

            switch (a.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(-Convert.ToDouble(a.GetValue(i)), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(-Convert.ToDouble(a.GetValue(i, j)), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Element-wise maximum for rank-1 or rank-2 inputs that max has already checked for equal
        /// shape. Values are compared as boxed objects and stored in a double array.
        /// </summary>
        private static Array maxSQRT(params Array[] M)
        {
            Array arr_res = Array.CreateInstance(typeof(double), getSize(M.First()));

            switch (M.ElementAt(0).Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(M.Max(k => k.GetValue(i)), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(M.Max(k => k.GetValue(i, j)), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Clamps every element from below at maximum for ranks 1 and 2, so [-1, 3] with 0 gives
        /// [0, 3].
        /// </summary>
        private static Array maxSQRT(Array a, double maximum)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (a.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(Math.Max((double)Convert.ChangeType(a.GetValue(i), typeof(double)), maximum), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(Math.Max((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)), maximum), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 element-wise quotient for divisionM, computed in double.
        /// </summary>
        private static Array divisionMSQRT(Array a, Array b)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (a.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)                                                              
                        arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) /
                                                (double)Convert.ChangeType(b.GetValue(i), typeof(double)), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                        arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) /
                                             (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 form of divisionNM, with the scalar as numerator: n divided by each
        /// element.
        /// </summary>
        private static Array divisionNMSQRT(double n, Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (a.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(n / (double)Convert.ChangeType(a.GetValue(i), typeof(double)), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(n / (double)Convert.ChangeType(a.GetValue(i, j), typeof(double)), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 scaling for productAN, with the product computed in double.
        /// </summary>
        private static Array productANSQRT(Array a, double n)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (a.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(n * (double)Convert.ChangeType(a.GetValue(i), typeof(double)), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(n * (double)Convert.ChangeType(a.GetValue(i, j), typeof(double)), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Scales only the cell whose coordinates equal place and copies every other cell as a
        /// double value.
        /// </summary>
        private static Array productANSQRT(Array a, double n, params int[] place)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (a.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue((i == place[0]) ? n * (double)Convert.ChangeType(a.GetValue(i), typeof(double)) : 
                                                            (double)Convert.ChangeType(a.GetValue(i), typeof(double)), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(((i == place[0]) & (j == place[1])) ? n * (double)Convert.ChangeType(a.GetValue(i, j), typeof(double))
                                                                                : (double)Convert.ChangeType(a.GetValue(i, j), typeof(double)), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Element-wise product for termwise productM on rank-1 or rank-2 arrays of equal shape;
        /// the result is typed after a.
        /// </summary>
        private static Array productMHelp(Array a, Array b)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (a.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) *
                                            (double)Convert.ChangeType(b.GetValue(i), typeof(double)), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) *
                                                (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 equality test for Compare. operation selects whether equal cells get 1
        /// or 0.
        /// </summary>
        private static Array CompareSQRT(Array a, Array b, bool operation = true)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (a.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        if (operation)
                            arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(i), typeof(double)) ==
                                (double)Convert.ChangeType(b.GetValue(i), typeof(double))) ? 1 : 0, i);
                        else
                            arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(i), typeof(double)) ==
                                (double)Convert.ChangeType(b.GetValue(i), typeof(double))) ? 0 : 1, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            if (operation)
                                arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) ==
                                    (double)Convert.ChangeType(b.GetValue(i, j), typeof(double))) ? 1 : 0, i, j);
                            else
                                arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) ==
                                    (double)Convert.ChangeType(b.GetValue(i, j), typeof(double))) ? 0 : 1, i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 equality test against the scalar n, using exact double comparison.
        /// </summary>
        private static Array CompareSQRT(Array a, double n, bool operation = true)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (a.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        if (operation)
                            arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(i), typeof(double)) == n) ? 1 : 0, i);
                        else
                            arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(i), typeof(double)) == n) ? 0 : 1, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            if (operation)
                                arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) == n) ? 1 : 0, i, j);
                            else
                                arr_res.SetValue(((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) == n) ? 0 : 1, i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 form of and, with an int result that is 1 only where every input is
        /// nonzero.
        /// </summary>
        private static Array andSQRT(params Array[] m)
        {
            Array arr_res = Array.CreateInstance(typeof(int), getSize(m.ElementAt(0)));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue((m.All(k => ((double)Convert.ChangeType(k.GetValue(i), typeof(double)) != 0))) ? 1 : 0, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue((m.All(k => ((double)Convert.ChangeType(k.GetValue(i, j), typeof(double)) != 0))) ? 1 : 0, i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 form of or, with an int result that is 0 only where every input is
        /// zero.
        /// </summary>
        private static Array orSQRT(params Array[] m)
        {
            Array arr_res = Array.CreateInstance(typeof(int), getSize(m.ElementAt(0)));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue((m.All(k => ((double)Convert.ChangeType(k.GetValue(i), typeof(double)) == 0))) ? 0 : 1, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue((m.All(k => ((double)Convert.ChangeType(k.GetValue(i, j), typeof(double)) == 0))) ? 0 : 1, i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 form of AE. The result type is fixed before the branch: bool with
        /// isBool, int otherwise.
        /// </summary>
        private static Array AESQRT(Array a, double n, bool isBool = true)
        {
            Array arr_res = (isBool) ? Array.CreateInstance(typeof(bool), getSize(a)) : Array.CreateInstance(typeof(int), getSize(a));

            if(isBool == false)
                switch(a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) >= n ? 1 : 0, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) >= n ? 1 : 0, i, j);
                        break;
                }
            else if (isBool)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) >= n, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) >= n, i, j);
                        break;
                }
               
            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 element-wise a ≥ b; b is indexed with a's coordinates, which the
        /// caller's size check makes valid.
        /// </summary>
        private static Array AESQRT(Array a, Array b, bool isBool = true)
        {
            Array arr_res = isBool ? Array.CreateInstance(typeof(bool), getSize(a)) : Array.CreateInstance(typeof(int), getSize(a));

            if (isBool == false)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) >=
                                             (double)Convert.ChangeType(b.GetValue(i), typeof(double)) ? 1 : 0, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) >=
                                                 (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)) ? 1 : 0, i, j);
                        break;
                }
            else if (isBool)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) >=
                                             (double)Convert.ChangeType(b.GetValue(i), typeof(double)), i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) >=
                                                 (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)), i, j);
                        break;
                }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 form of Gt against a scalar, so [1, 5] against 1 gives [false, true].
        /// </summary>
        private static Array GtSQRT(Array a, double n, bool isBool = true)
        {
            Array arr_res = (isBool) ? Array.CreateInstance(typeof(bool), getSize(a)) : Array.CreateInstance(typeof(int), getSize(a));

            if (isBool == false)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) > n ? 1 : 0, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) > n ? 1 : 0, i, j);
                        break;
                }
            else if (isBool)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) > n, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) > n, i, j);
                        break;
                }

            return arr_res;
        }

        private static Array GtSQRT(Array a, Array b, bool isBool = true)
        {
            Array arr_res = isBool ? Array.CreateInstance(typeof(bool), getSize(a)) : Array.CreateInstance(typeof(int), getSize(a));

            if (isBool == false)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) >
                                             (double)Convert.ChangeType(b.GetValue(i), typeof(double)) ? 1 : 0, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) >
                                                 (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)) ? 1 : 0, i, j);
                        break;
                }
            else if (isBool)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) >
                                             (double)Convert.ChangeType(b.GetValue(i), typeof(double)), i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) >
                                                 (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)), i, j);
                        break;
                }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 form of LE against a scalar; equal elements pass.
        /// </summary>
        private static Array LESQRT(Array a, double n, bool isBool = true)
        {
            Array arr_res = (isBool) ? Array.CreateInstance(typeof(bool), getSize(a)) : Array.CreateInstance(typeof(int), getSize(a));

            if (isBool == false)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) <= n ? 1 : 0, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) <= n ? 1 : 0, i, j);
                        break;
                }
            else if (isBool)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) <= n, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) <= n, i, j);
                        break;
                }

            return arr_res;
        }

        private static Array LESQRT(Array a, Array b, bool isBool = true)
        {
            Array arr_res = isBool ? Array.CreateInstance(typeof(bool), getSize(a)) : Array.CreateInstance(typeof(int), getSize(a));

            if (isBool == false)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) <=
                                             (double)Convert.ChangeType(b.GetValue(i), typeof(double)) ? 1 : 0, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) <=
                                                 (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)) ? 1 : 0, i, j);
                        break;
                }
            else if (isBool)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) <=
                                             (double)Convert.ChangeType(b.GetValue(i), typeof(double)), i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) <=
                                                 (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)), i, j);
                        break;
                }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 form of L against a scalar; equal elements fail.
        /// </summary>
        private static Array LSQRT(Array a, double n, bool isBool = true)
        {
            Array arr_res = (isBool) ? Array.CreateInstance(typeof(bool), getSize(a)) : Array.CreateInstance(typeof(int), getSize(a));

            if (isBool == false)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) < n ? 1 : 0, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) < n ? 1 : 0, i, j);
                        break;
                }
            else if (isBool)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) < n, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) < n, i, j);
                        break;
                }

            return arr_res;
        }

        private static Array LSQRT(Array a, Array b, bool isBool = true)
        {
            Array arr_res = isBool ? Array.CreateInstance(typeof(bool), getSize(a)) : Array.CreateInstance(typeof(int), getSize(a));

            if (isBool == false)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) <
                                             (double)Convert.ChangeType(b.GetValue(i), typeof(double)) ? 1 : 0, i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) <
                                                 (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)) ? 1 : 0, i, j);
                        break;
                }
            else if (isBool)
                switch (a.Rank)
                {
                    case 1:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) <
                                             (double)Convert.ChangeType(b.GetValue(i), typeof(double)), i);
                        break;

                    case 2:
                        for (int i = 0; i < arr_res.GetLength(0); i++)
                            for (int j = 0; j < arr_res.GetLength(1); j++)
                                arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) <
                                                 (double)Convert.ChangeType(b.GetValue(i, j), typeof(double)), i, j);
                        break;
                }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 scalar addition. The arrays built by the scalar-only paths of sumAB,
        /// subtractionAB and productM pass through here.
        /// </summary>
        private static Array sumABSQRT(Array a, double n)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(n + (double)Convert.ChangeType(a.GetValue(i), typeof(double)), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(n + (double)Convert.ChangeType(a.GetValue(i, j), typeof(double)), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Computes n minus each element, so the scalar comes first: 5 and [1, 2] give [4, 3].
        /// </summary>
        private static Array subABSQRT(double n, Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(n - (double)Convert.ChangeType(a.GetValue(i), typeof(double)), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(n - (double)Convert.ChangeType(a.GetValue(i, j), typeof(double)), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Computes each element minus n, so [1, 2] and 5 give [-4, -3].
        /// </summary>
        private static Array subABSQRT(Array a, double n)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i), typeof(double)) - n, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) - n, i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 absolute value, computed in double and stored in a's element type.
        /// </summary>
        private static Array AbsSQRT(Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(Math.Abs((double)Convert.ChangeType(a.GetValue(i), typeof(double))), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(Math.Abs((double)Convert.ChangeType(a.GetValue(i, j), typeof(double))), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 masked write for Slice. b already holds ints here, so the direct (int)
        /// unboxing is valid.
        /// </summary>
        private static Array SliceSQRT(Array a, Array b, double n, bool sign = false)
        {
            Array arr_sl = (Array)a.Clone();

            switch(arr_sl.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_sl.GetLength(0); i++)
                        if ((int)b.GetValue(i) != 0)
                            arr_sl.SetValue((sign) ? n * (int)b.GetValue(i) : n, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_sl.GetLength(0); i++)
                        for(int j = 0; j < arr_sl.GetLength(1); j++)
                            if((int)b.GetValue(i, j) != 0)
                                arr_sl.SetValue((sign) ? n * (int)b.GetValue(i, j) : n, i, j);
                    break;
            }

            return arr_sl;
        }

        /// <summary>
        /// Rank-1 and rank-2 minor: result coordinates at or past the removed position read the
        /// next source coordinate. For a 3×3 with position (1,1), result [1,0] reads source [2,0].
        /// </summary>
        private static Array AdjunctASQRT(Array a, params int[] position)
        {
            Array new_arr = Array.CreateInstance(getType(a), getSize(a).Select(t => t - 1).ToArray());

            switch(new_arr.Rank)
            {
                case 1:
                    for (int i = 0; i < new_arr.GetLength(0); i++)
                    {
                        int ind = (i >= position[0]) ? i + 1 : i;
                        new_arr.SetValue(a.GetValue(ind), i);
                    }
                    break;

                case 2:
                    for (int i = 0; i < new_arr.GetLength(0); i++)
                        for (int j = 0; j < new_arr.GetLength(1); j++)
                        {
                            int[] index = new int[] { i, j };
                            int[] ind = new int[index.Length];

                            for (int k = 0; k < index.Length; k++)
                                ind[k] = (index[k] >= position[k]) ? index[k] + 1 : index[k];

                            new_arr.SetValue(a.GetValue(ind), index);
                        }
                    break;
            }

            return new_arr;
        }

        /// <summary>
        /// Tests each element on its own, giving 1 when it is nonzero and not NaN; this serves any
        /// when dim is not below the rank.
        /// </summary>
        private static Array anySQRT(Array a)
        {
            Array arr_sl = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_sl.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_sl.GetLength(0); i++)
                        arr_sl.SetValue(((double)Convert.ChangeType(a.GetValue(i), typeof(double)) == 0 ||
                                          double.IsNaN((double)Convert.ChangeType(a.GetValue(i), typeof(double)))) ? 0 : 1, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_sl.GetLength(0); i++)
                        for (int j = 0; j < arr_sl.GetLength(1); j++)
                            arr_sl.SetValue(((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)) == 0 ||
                                             double.IsNaN((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)))) ? 0 : 1, i, j);
                    break;
            }

            return arr_sl;
        }

        /// <summary>
        /// Rank-1 and rank-2 NaN marker, with 1 for NaN and 0 otherwise.
        /// </summary>
        private static Array isnanSQRT(Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue((double.IsNaN((double)Convert.ChangeType(a.GetValue(i), typeof(double)))) ? 1 : 0, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue((double.IsNaN((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)))) ? 1 : 0, i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 infinity marker. With sign, Math.Sign gives −1 for −∞ and 1 for +∞.
        /// </summary>
        private static Array isinfSQRT(Array a, bool sign = false)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue((!double.IsInfinity((double)Convert.ChangeType(a.GetValue(i), typeof(double)))) ? 0 :
                            (sign) ? Math.Sign((double)Convert.ChangeType(a.GetValue(i), typeof(double))) : 1, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue((!double.IsInfinity((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)))) ? 0 :
                                (sign) ? Math.Sign((double)Convert.ChangeType(a.GetValue(i, j), typeof(double))) : 1, i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// backLogik has already converted a to int, so each cell unboxes directly and zero becomes
        /// 1.
        /// </summary>
        private static Array backLogikSQRT(Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(((int)a.GetValue(i) != 0) ? 0 : 1, i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(((int)a.GetValue(i, j) != 0) ? 0 : 1, i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 natural logarithm through Math.Log.
        /// </summary>
        private static Array LnSQRT(Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(Math.Log((double)Convert.ChangeType(a.GetValue(i), typeof(double))), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(Math.Log((double)Convert.ChangeType(a.GetValue(i, j), typeof(double))), i, j);
                    break;
            }

            return arr_res;
        }

        private static Array sinSQRT(Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(Math.Sin((double)Convert.ChangeType(a.GetValue(i), typeof(double))), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(Math.Sin((double)Convert.ChangeType(a.GetValue(i, j), typeof(double))), i, j);
                    break;
            }

            return arr_res;
        }

        private static Array cosSQRT(Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(Math.Cos((double)Convert.ChangeType(a.GetValue(i), typeof(double))), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(Math.Cos((double)Convert.ChangeType(a.GetValue(i, j), typeof(double))), i, j);
                    break;
            }

            return arr_res;
        }

        private static Array expSQRT(Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(Math.Exp((double)Convert.ChangeType(a.GetValue(i), typeof(double))), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(Math.Exp((double)Convert.ChangeType(a.GetValue(i, j), typeof(double))), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 element-wise power, so [4, 9] with [0.5, 0.5] gives [2, 3].
        /// </summary>
        private static Array powerSQRT(Array a, Array b)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(Math.Pow((double)Convert.ChangeType(a.GetValue(i), typeof(double)),
                                                  (double)Convert.ChangeType(b.GetValue(i), typeof(double))), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(Math.Pow((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)), 
                                                      (double)Convert.ChangeType(b.GetValue(i, j), typeof(double))), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 power with one shared exponent n.
        /// </summary>
        private static Array powerSQRT(Array a, double n)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(Math.Pow((double)Convert.ChangeType(a.GetValue(i), typeof(double)), n), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(Math.Pow((double)Convert.ChangeType(a.GetValue(i, j), typeof(double)), n), i, j);
                    break;
            }

            return arr_res;
        }

        /// <summary>
        /// Rank-1 and rank-2 square root; negative elements give NaN.
        /// </summary>
        private static Array sqrtSQRT(Array a)
        {
            Array arr_res = Array.CreateInstance(getType(a), getSize(a));

            switch (arr_res.Rank)
            {
                case 1:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        arr_res.SetValue(Math.Sqrt((double)Convert.ChangeType(a.GetValue(i), typeof(double))), i);
                    break;

                case 2:
                    for (int i = 0; i < arr_res.GetLength(0); i++)
                        for (int j = 0; j < arr_res.GetLength(1); j++)
                            arr_res.SetValue(Math.Sqrt((double)Convert.ChangeType(a.GetValue(i, j), typeof(double))), i, j);
                    break;
            }

            return arr_res;
        }
    }
}
