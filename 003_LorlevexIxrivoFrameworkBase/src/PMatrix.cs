/*
 * Holds a two-dimensional matrix parameter of TValue cells in a private array whose size is
 * mirrored by Height and Width. The array can be built from a size and a generator, copied from an
 * array, adopted by reference, or built from two sequences of indexing objects. Those sequences
 * fill _rowIndex and _colIndex, which map each object to a row or column position and are needed
 * by Get, Set, GetRow, the keyed ToArray and the trace output. As text, each row is wrapped as "("
 * … ")eR" with ";eC" between cells, and SetValue parses that form back and adopts the result by
 * reference. In XML, a Value attribute and RowObjects/ColumnObjects children are read and then
 * checked against the matrix size. The default-value methods throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Параметр, являющийся матрицей
    /// </summary>
    public class PMatrix<TValue> : Parameter
    {
        #region Приватные поля

        /// <summary>
        /// Stays null until Initialize, InitializeByCopy, InitializeByReference or SetValue runs,
        /// and Height and Width always describe its dimensions once it is set.
        /// </summary>
        private TValue[,] _array;

        #endregion

        #region Конструкторы

        public PMatrix(string id, string label = null)
            :base(id, label)
        {
            Type = ParameterType.Matrix;
        }

        #endregion

        #region Семантика матрицы

        public override bool IsValid(out string errorMessage)
        {
            // The matrix is valid only when the base check passes and a non-empty array exists.
            // errorMessage comes only from the base check, so an empty matrix returns false
            // without a matrix-specific message.
            return base.IsValid(out errorMessage) && _array != null
                   && Height > 0 && Width > 0;
        }

        /// <summary>
        /// Инициализация матрицы в режиме копирования (копируется размерность и внутренний массив)
        /// </summary>
        /// <param name="array"></param>
        public void InitializeByCopy(TValue[,] array)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            // Copies through the generator form of Initialize, so a 2×3 source gives Height 2 and
            // Width 3, and later edits to the source do not reach the matrix.
            Initialize(array.GetLength(0), array.GetLength(1), (row, col) =>
                    {
                        return array[row, col];
                    });
        }

        /// <summary>
        /// Инициализация матрицы по ссылке (используется переданный массив без копирования)
        /// </summary>
        /// <param name="array"></param>
        public void InitializeByReference(TValue[,] array)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            // The caller's array becomes the storage itself, so writes on either side are visible
            // to the other. Height and Width are recomputed from it, and _rowIndex and _colIndex
            // are left as they were.
            _array = array;
            Height = array.GetLength(0);
            Width = array.GetLength(1);
        }

        public void Initialize(int height, int width = 0, Func<int, int, TValue> func = null)
        {
            // Height must be positive, and a width of zero or less makes the matrix square, so
            // Initialize(3) gives a 3×3 matrix. Without func, every cell holds default(TValue).
            // The keyed index dictionaries are not touched here.
            if (height <= 0)
                throw new ArgumentOutOfRangeException("height");
            if (width <= 0)
                width = height;

            Height = height;
            Width = width;
            _array = new TValue[height, width];
            if (func != null)
            {
                for (int i = 0; i < height; i++)
                    for (int j = 0; j < width; j++)
                    {
                        _array[i, j] = func(i, j);
                    }
            }
        }

        public void Initialize<TRow, TCol>(IEnumerable<TRow> rowIndexingElements, 
                                            IEnumerable<TCol> columnIndexingElements = null,
                                            Func<TRow, TCol, TValue> initializeValue = null
            )
        {
            // Each object receives a position in enumeration order, and a duplicate object makes
            // Dictionary.Add throw ArgumentException.
            if (rowIndexingElements == null)
                throw new ArgumentNullException("rowIndexingElements");
            if (columnIndexingElements == null)
                throw new ArgumentNullException("columnIndexingElements");

            //создаем генераторы индексов
            _rowIndex = new Dictionary<object, int>();
            _colIndex = new Dictionary<object, int>();
            int rowCounter = 0;
            // Height and Width are reset to zero here and counted up while the objects are
            // indexed, so they equal the number of objects in each sequence.
            Height = Width = 0;
            foreach (var row in rowIndexingElements)
            {
                _rowIndex.Add(row, rowCounter++);
                Height++;
            }
            int colCounter = 0;
            foreach (var col in columnIndexingElements)
            {
                _colIndex.Add(col, colCounter++);
                Width++;
            }

            // For rows {"a","b"} and columns {1,2,3}, the array is 2×3 and the pair ("b", 3) maps
            // to cell [1,2].
            _array = new TValue[Height, Width];

            if (initializeValue != null)
            {
                // Both sequences are enumerated a second time to call the initializer, so they
                // must yield the same objects in the same order again or the cells will not match
                // the stored positions.
                rowCounter = 0;
                foreach (var row in rowIndexingElements)
                {
                    colCounter = 0;
                    foreach (var col in columnIndexingElements)
                    {
                        _array[rowCounter, colCounter++] = initializeValue(row, col);
                    }
                    rowCounter++;
                }
            }
        }

        /// <summary>
        /// Произвести преобразование матрицы к двумерному массиву со значениями элементов,
        /// полученными при выполнении функции преобразования элементов
        /// </summary>
        /// <param name="func">функция преобразования элементов матрицы</param>
        /// <returns></returns>
        public TValue[,] ToArray(Func<int, int, TValue, TValue> func = null)
        {
            // Returns null for a missing or empty array. Otherwise it builds a new array, so
            // changing the result leaves the matrix unchanged. func receives the row, the column
            // and the current cell value.
            if (_array == null || Height <= 0 || Width <= 0)
                return null;
            TValue[,] resultArray = new TValue[Height, Width];
            for (int row = 0; row < Height; row++)
                for (int col = 0; col < Width; col++)
                {
                    TValue value = _array[row, col];
                    if (func != null)
                        value = func(row, col, value);
                    resultArray[row, col] = value;
                }

            return resultArray;
        }

        /// <summary>
        /// Конвертация матрицы с учетом ассоциативных объектов
        /// </summary>
        /// <typeparam name="TRow"></typeparam>
        /// <typeparam name="TCol"></typeparam>
        /// <param name="func"></param>
        /// <returns></returns>
        public TValue[,] ToArray<TRow, TCol>(Func<TRow, TCol, TValue, TValue> func = null)
        {
            // Requires keyed initialization. Keys are paired with positions by walking the Keys
            // collections in sequence, not by reading the stored index values. Each key is cast to
            // TRow or TCol, and a key of another type throws InvalidCastException.
            if (_rowIndex == null || _colIndex == null)
                throw new ArgumentException("матрица не была инициализирована коллекцями объектов");

            if (_array == null || Height <= 0 || Width <= 0)
                return null;

            TValue[,] resultArray = new TValue[Height, Width];
            int rowCount = 0;
            foreach (TRow rowKey in _rowIndex.Keys)
            {
                int colCount = 0;
                foreach (TCol colKey in _colIndex.Keys)
                {
                    TValue value = _array[rowCount, colCount];
                    if (func != null)
                        value = func(rowKey, colKey, value);
                    resultArray[rowCount, colCount++] = value;
                }
                rowCount++;
            }
            return resultArray;
        }

        /// <summary>
        /// These map indexing objects to column and row positions. They are null unless the keyed
        /// Initialize or XML reading of RowObjects/ColumnObjects has created them.
        /// </summary>
        private Dictionary<object, int> _colIndex;
        private Dictionary<object, int> _rowIndex;

        /// <summary>
        /// Доступ к элементу матрицы
        /// </summary>
        /// <param name="row">индекс строки</param>
        /// <param name="col">индекс столбца</param>
        public TValue this[int row, int col]
        {
            get { return _array[row, col]; }
            set
            {
                // Writing a single cell raises DataChanged with null arguments. Indices out of
                // range throw IndexOutOfRangeException before any notification is raised.
                _array[row, col] = value;
                OnDataChanged(this, null);
            }
        }

        /// <summary>
        /// Доступ к ряду матрицы
        /// </summary>
        /// <param name="row">индекс строки</param>
        public IEnumerable<TValue> this[int row]
        {
            get
            {
                // The getter returns a new list, so edits to it do not change the matrix.
                List<TValue> resList = new List<TValue>();
                for (int i = 0; i < Width; i++)
                {
                    resList.Add(_array[row, i]);
                }
                return resList;
            }
            set
            {
                // The new row must have exactly Width items. The sequence is enumerated twice,
                // once by Count and once by the copy, and this setter raises no DataChanged
                // notification.
                if (value.Count() != Width)
                    throw new ArgumentException("кол-во элементов не соответствует размеру матрицы");

                var iter = value.GetEnumerator();
                int i = 0;
                while (iter.MoveNext())
                    _array[row, i++] = iter.Current;
            }
        }

        /// <summary>
        /// Доступ к ряду матрицы
        /// </summary>
        /// <param name="rowIndexingObject">индексирующий объект</param>
        public IEnumerable<TValue> GetRow<TRow>(TRow rowIndexingObject)
        {
            int index;
            // Requires keyed initialization, and returns null when the object does not index any
            // row.
            if (!_rowIndex.TryGetValue(rowIndexingObject, out index))
                return null;
            return this[index];
        }

        /// <summary>
        /// Доступ к элементу матрицы
        /// </summary>
        /// <typeparam name="TRow">Объект, по которому индексируется ряд</typeparam>
        /// <typeparam name="TCol">Объект, по которому индексируется столбец</typeparam>
        /// <param name="rowIndexingObject">индексирующий объект рядя</param>
        /// <param name="colIndexingObject">индексирующий объект столбца</param>
        /// <param name="value"></param>
        public void Set<TRow, TCol>(TRow rowIndexingObject, TCol colIndexingObject, TValue value)
        {
            if (_rowIndex == null || _colIndex == null)
                throw new ArgumentException("матрица не была инициализирована коллекцями объектов");

            int rowKey, colKey;
            // When either object is unknown, nothing is written and no notification is raised.
            if (_rowIndex.TryGetValue(rowIndexingObject, out rowKey) && _colIndex.TryGetValue(colIndexingObject, out colKey))
            {
                _array[rowKey, colKey] = value;
                OnDataChanged(this, null);
            }
        }

        /// <summary>
        /// Доступ к элементу матрицы
        /// </summary>
        /// <typeparam name="TRow">Объект, по которому индексируется ряд</typeparam>
        /// <typeparam name="TCol">Объект, по которому индексируется столбец</typeparam>
        /// <param name="rowIndexingObject">индексирующий объект рядя</param>
        /// <param name="colIndexingObject">индексирующий объект столбца</param>
        public TValue Get<TRow, TCol>(TRow rowIndexingObject, TCol colIndexingObject)
        {
            if (_rowIndex == null || _colIndex == null)
                throw new ArgumentException("матрица не была инициализирована коллекцями объектов");

            int rowKey, colKey;
            // An unknown object on either axis returns default(TValue), which cannot be told apart
            // from a stored default value.
            return _rowIndex.TryGetValue(rowIndexingObject, out rowKey) && _colIndex.TryGetValue(colIndexingObject, out colKey)
                ? _array[rowKey, colKey]
                : default(TValue);
        }

        /// <summary>
        /// Ширина матрицы
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Высота матрицы
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// Булево значения, отражающие пустоту матрицы
        /// </summary>
        public bool IsEmpty()
        {
            // Height and Width start at 0, so this is true only before any initialization. Every
            // Initialize path sets both to positive values, apart from the keyed form when it is
            // given empty sequences.
            return Width == 0 && Height == 0;
        }

        /// <summary>
        /// Подсчитать кол-во элементов, удовлетворяющих условию
        /// </summary>
        /// <param name="predicate">условие для подсчета элементов. Если равно null - возвращается общее количество элементов</param>
        /// <returns></returns>
        public int Count(Predicate<TValue> predicate = null)
        {
            // With no predicate, the result is the cell count, so a 2×3 matrix gives 6.
            if (predicate == null)
                return Width*Height;

            int count = 0;
            for (int i = 0; i < Height; i++)
                for (int j = 0; j < Width; j++)
                {
                    if (predicate(_array[i, j]))
                        count++;
                }
            return count;
        }

        #endregion

        #region Реализация интрефейсов

        #region IArgument

        /// <summary>
        /// The format argument is ignored, and cells are written with their ToString form.
        /// </summary>
        public override string ValueString(string valueOutputFormat = null)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Height; i++)
            {
                sb.Append("(");
                for (int j = 0; j < Width; j++)
                {
                    sb.Append(_array[i, j]);
                    sb.Append(";eC");
                }
                // Drops the trailing ";eC". For [[1,2],[3,4]] the result is "(1;eC2)eR(3;eC4)eR".
                sb.Length -= 3;

                sb.Append(")eR");
            }
            return sb.ToString();
        }

        public override string DefaultValueString(string valueOutputFormat = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Установка значения параметра с помощью текстового представления
        /// </summary>
        /// <param name="val">текстовое значение параметра</param>
        /// <returns>true - установка прошла успешно, false - иначе</returns>
        /// <remarks>
        /// Ограничение на формат строки:
        /// - каждая строка матрицы заключена в "(" и ")eR", разделитель строк - ")eR("
        /// - кол-во строк в матрице = кол-во вхождений разделителя строк + 1
        /// - кол-во столбцов в матрице определяется разбором первой строки
        /// - разделитель в рамках строки = ";eC"
        /// - элементы матрицы парсятся через CommonUtil.TryParse (строки берутся как есть)
        /// </remarks>
        public override bool SetValue(string val)
        {
            if (string.IsNullOrEmpty(val))
                return false;

            // Splitting "(1;eC2)eR(3;eC4)eR" on ")eR(" gives "(1;eC2" and "3;eC4)eR". The next
            // lines cut the leading "(" from the first row and the last three characters from the
            // last row. A single row "(1;eC2)eR" loses both ends from the same string and becomes
            // "1;eC2".
            string[] rows = val.Trim().Split(new[] {")eR("}, StringSplitOptions.None);
            bool isSuccess = true;

            if (rows.Length > 0)
            {
                rows[0] = rows[0].Substring(1);
                int lastRowNumber = rows.Length - 1;
                string lastRow = rows[lastRowNumber];
                rows[lastRowNumber] = lastRow.Substring(0, lastRow.Length - 3);

                int height = rows.Length;
                int width = 0;

                // Width is the number of ";eC" separators in the first row plus one. For "1;eC2",
                // the separator is found at index 1, the search resumes at 4, then finds nothing,
                // so the width is 2. Other rows are not counted.
                int cnt = 0;
                while (cnt != -1)
                {
                    cnt = rows[0].IndexOf(";eC", cnt, StringComparison.Ordinal);
                    if (cnt != -1)
                        cnt += 3;
                    width++;
                }

                var innerArray = new TValue[height,width];

                for (int i = 0; i < rows.Length; i++)
                {
                    string row = rows[i];
                    // Empty items are kept by the split, so every item stays in its own column.
                    var cols = row.Split(new[] {";eC"}, StringSplitOptions.None);
                    for (int j = 0; j < cols.Length; j++)
                    {
                        string elementString = cols[j];
                        TValue el = default(TValue);

                        // String cells are stored verbatim. Other types go through
                        // CommonUtil.TryParse, and a failed or null result marks the whole call as
                        // failed but still stores the cell's value and continues parsing.
                        if (typeof (TValue) == typeof (string))
                        {
                            el = (TValue)(object)elementString;
                        }
                        else if (!CommonUtil.TryParse(elementString, ref el) || ReferenceEquals(el, null))
                        {
                            isSuccess = false;
                        }

                        innerArray[i, j] = el;
                    }
                }

                // The parsed array replaces the storage even when some cells failed, and the keyed
                // index dictionaries are not changed.
                InitializeByReference(innerArray);
            }
            else
            {
                return false;
            }

            return isSuccess;
        }

        public override bool SetDefaultValue(string val)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IXmlSerializable

        protected override bool DerivedSetDataByXml(XElement xroot, FileInfo file = null)
        {
            // The base data is read first, then the Value attribute. Because Value sets Height and
            // Width before the RowObjects/ColumnObjects children are read, the size checks below
            // compare against the newly parsed matrix.
            var isSuccess = base.DerivedSetDataByXml(xroot, file);

            foreach (var xa in xroot.Attributes().ToList())
            {
                switch (xa.Name.ToString())
                {
                    case "Value":
                        if (SetValue(xa.Value))
                            xa.Remove();
                        else
                            isSuccess = false;
                        break;
                }
            }

            foreach (var xe in xroot.Elements().ToList())
            {
                switch(xe.Name.ToString())
                {
                    case "RowObjects":
                        // A new row dictionary replaces any earlier one. Positions are assigned in
                        // document order only to objects that parse, and any failed object marks
                        // the whole read as failed.
                        _rowIndex = new Dictionary<object, int>();
                        int rowCount = 0;
                        foreach (var xRow in xe.Elements("RowObject").ToList())
                        {
                            var rowObject = ParseIndexingObject(xRow);
                            if (rowObject != null)
                            {
                                _rowIndex.Add(rowObject, rowCount++);
                            }
                            else
                            {
                                isSuccess = false;
                            }
                        }
                        XmlHelper.RemoveIfEmpty(xe);
                        break;
                    case "ColumnObjects":
                        // Column objects are numbered the same way, with positions in document
                        // order and only for objects that parse.
                        _colIndex = new Dictionary<object, int>();
                        int colCount = 0;
                        foreach (var xCol in xe.Elements("ColumnObject").ToList())
                        {
                            var colObject = ParseIndexingObject(xCol);
                            if (colObject != null)
                            {
                                _colIndex.Add(colObject, colCount++);
                            }
                        }
                        XmlHelper.RemoveIfEmpty(xe);
                        break;
                }
            }

            XmlHelper.RemoveIfEmpty(xroot);

            //проверяем правильность разбора индексирующих объектов - 
            //кол-во должно соответствовать размерам матрицы
            if (_rowIndex != null && _rowIndex.Count != Height)
            {
                OnLogMessage(LogLevel.Error,
                             string.Format("количество объектов, индексирующих ряды матрицы, " +
                                           "не совпадает с высотой матрицы"), LogDomain.Modeling);
                return false;
            }
            if (_colIndex != null && _colIndex.Count != Width)
            {
                OnLogMessage(LogLevel.Error,
                             string.Format("количество объектов, индексирующих колонки матрицы, " +
                                           "не совпадает с шириной матрицы"), LogDomain.Modeling);
                return false;
            }

            //проверки пройдены
            return isSuccess;
        }

        /// <summary>
        /// Получить значения по умолчанию для указанного типа
        /// </summary>
        /// <param name="sType"></param>
        /// <returns></returns>
        static object GetDefaultValueAsObject(Type sType)
        {
            return new object();
        }

        /// <summary>
        /// Разбор объекта, индексирующего ряд/колонку матрицы
        /// </summary>
        private object ParseIndexingObject(XElement xIdxElement)
        {
            //получаем объект генерации
            bool isElement = false;

            // A missing or unparseable IsElement attribute leaves isElement false, so the plain
            // typed-value branch is used. The attribute is removed whenever it is present.
            var xIsElement = xIdxElement.Attribute("IsElement");
            if (xIsElement != null)
            {
                Util.CommonUtil.TryParseType(xIsElement.Value, out isElement);
                xIsElement.Remove();
            }

            if (isElement)
            {
                // SaveIndexingObject writes SystemType before the serialized element, so
                // SystemType is removed here first to let First() pick the element. First() throws
                // InvalidOperationException when no child element remains.
                var xSystemType = xIdxElement.Element("SystemType");
                if (xSystemType != null)
                    xSystemType.Remove();
                var xElement = xIdxElement.Elements().First();
                var xElementSystemType = xElement.Element("SystemType");
                if (xElementSystemType == null)
                {
                    //в случае, если у элемента не оказывается "типа",
                    // подкладываем из генерации
                    xElement.Add(xSystemType);
                }
                Element element;
                ElementGenerator generator = ElementGenerator.Instance;
                // The shared ElementGenerator builds the element from its XML. On failure, an
                // error is logged and null is returned, and the caller counts null as a parse
                // error.
                if (!generator.Create(xElement, null, out element))
                {
                    OnLogMessage(LogLevel.Error, 
                        String.Format("ошибка при разборе объекта, индексирущего ряд/колонку матрицы: {0}", xIdxElement),
                        LogDomain.Modeling);
                    return null;
                }

                //успешно создали, удаляем заготовку индексирующего объекта
                xElement.Remove();
                XmlHelper.RemoveIfEmpty(xIdxElement);
                return element;
            }
            else
            {
                // The plain-value branch reads the Assembly and the Class or Type attributes from
                // every SystemType child, so a later child overrides an earlier one. Both names
                // are required.
                string assemblyString = string.Empty;
                string typeString = string.Empty;
                foreach (var xType in xIdxElement.Elements("SystemType").ToList())
                {
                    foreach (var xTypeAttr in xType.Attributes().ToList())
                    {
                        switch (xTypeAttr.Name.ToString())
                        {
                            case "Assembly":
                                assemblyString = xTypeAttr.Value;
                                xTypeAttr.Remove();
                                break;
                            case "Class":
                            case "Type":
                                typeString = xTypeAttr.Value;
                                xTypeAttr.Remove();
                                break;
                        }
                    }
                    XmlHelper.RemoveIfEmpty(xType);
                }
                if (string.IsNullOrEmpty(assemblyString) || string.IsNullOrEmpty(typeString))
                {
                    OnLogMessage(LogLevel.Error,
                        String.Format("ошибка при разборе объекта, индексирущего ряд/колонку матрицы: " + 
                        "не удалось определить системную сборку или тип: {0}", xIdxElement),
                        LogDomain.Modeling);
                    return null;
                }

                Assembly asm;
                try
                {
                    // The short assembly name is loaded first. On FileNotFoundException, the
                    // already-loaded assemblies are searched for one whose full name starts with
                    // that name before the first comma, and other exceptions propagate.
                    asm = Assembly.Load(assemblyString);
                }
                catch (FileNotFoundException)
                {
                    // если не подходит короткое имя - пробуем найти сборку в уже загруженных библиотеках
                    var asms = AppDomain.CurrentDomain.GetAssemblies();
                    asm = asms.FirstOrDefault(a => a.FullName.Split(',')[0] == assemblyString);
                    if (asm == null)
                    {
                        OnLogMessage(LogLevel.Error, string.Format("Сборка с именем {0} не найдена", assemblyString),
                            LogDomain.Modeling);
                        return null;
                    }
                }

                Type sType = asm.GetType(typeString);
                object val = null;

                // The object's value is parsed from the indexing element's text content as the
                // resolved type.
                if (!CommonUtil.TryParse(sType, xIdxElement.Value, ref val))
                {
                    OnLogMessage(LogLevel.Error, 
                        String.Format("ошибка при разборе объекта, индексирущего ряд/колонку матрицы: не удалось разобрать значение: {0}", xIdxElement),
                        LogDomain.Modeling);
                    return null;
                }
                
                // On success, the whole indexing element is detached from its parent.
                xIdxElement.Remove();
                XmlHelper.RemoveIfEmpty(xIdxElement);
                return val;
            }
        }
        
        public override IEnumerable<string> AllowedXmlNames
        {
            get { yield return "PMatrix"; }
        }

        protected override
            XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            var xSelf = base.DerivedSerializeToXml(xRoot, options, fileInfo);

            // Keyed objects are written only when _rowIndex exists, and _colIndex is then used as
            // well. Keys are written in their enumeration order, and reading assigns positions
            // back in document order.
            if (_rowIndex == null)
                return xSelf;

            var xRowElements = new XElement("RowObjects");
            foreach (var idxObj in _rowIndex.Keys)
            {
                xRowElements.Add(SaveIndexingObject(idxObj, "RowObject"));
            }
            xSelf.Add(xRowElements);
            var xColElems = new XElement("ColumnObjects");
            foreach (var idxObj in _colIndex.Keys)
            {
                xColElems.Add(SaveIndexingObject(idxObj, "ColumnObject"));
            }
            xSelf.Add(xColElems);

            return xSelf;
        }

        /// <summary>
        /// SystemType always holds the short assembly name, which is FullName up to the first
        /// comma, and the full type name. An IElement is marked IsElement=true and its serialized
        /// XML is added as a child after SystemType. Any other object is stored as its ToString
        /// text, for example the text 5 for an int 5.
        /// </summary>
        private static XElement SaveIndexingObject(object o, string name)
        {
            var xIndexingObject = new XElement(name);

            // классифицируем тип элемента и выписываем соответствующим образом
            var objType = o.GetType();
            xIndexingObject.Add(new XElement("SystemType",
                                     new XAttribute("Assembly", objType.Assembly.FullName.Split(',')[0]),
                                     new XAttribute("Type", objType.FullName)
                         ));
            var elm = o as IElement;
            if (elm != null)
            {
                xIndexingObject.Add(new XAttribute("IsElement", true));
                xIndexingObject.Add(elm.SerializeToXml());
            }
            else
            {
                xIndexingObject.Add(o.ToString());
            }

            return xIndexingObject;
        }

        #endregion

        /// <summary>
        /// Produces a tab-separated table. The first line lists the column objects, and each
        /// following line starts with a row object and lists its cells by their stored positions.
        /// For rows a,b and columns x,y it gives "\tx\ty", "a\t…\t…" and "b\t…\t…". Without keyed
        /// indexes, the result is an empty string.
        /// </summary>
        public override string GetTraceString(int offset = 0)
        {
            if (_colIndex == null || _rowIndex == null)
                return string.Empty;

            var result = new StringBuilder();
            foreach (var col in _colIndex)
            {
                result.AppendFormat("\t{0}", col.Key);
            }
            result.AppendLine();
            foreach (var row in _rowIndex)
            {
                result.AppendFormat("{0}", row.Key);
                foreach (var col in _colIndex)
                {
                    result.AppendFormat("\t{0}", _array[row.Value, col.Value]);
                }
                result.AppendLine();
            }
            return result.ToString();
        }
        
        #endregion
    }
}
