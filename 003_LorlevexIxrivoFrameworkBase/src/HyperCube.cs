/*
 * Builds a process-wide tree of coordinates from an XML data file and keeps a two-way index
 * between those coordinates and registered elements. LoadData reads top-level "Dimension" nodes
 * into dimension roots and nested "Element" nodes into child coordinates, filing each one by
 * dimension for lookup by id. Register and UnRegister keep two dictionaries in step, one per
 * direction, and the GetRegisteredElements overloads and coordinate helpers query them.
 * HyperCubeHelper converts between coordinate lists, per-dimension dictionaries and text of the
 * form "@Dimension:id1,id2". Parsing and attribute construction look coordinates up through the
 * singleton, so they find nothing until the data has been loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Mathematics;
using Lorlevex.Ixrivo.Framework.Util;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Строится из xml файлов
    /// </summary>
    public class HyperCube : Element
    {
        /// <summary>
        /// Single shared cube; the constructor is private, so every coordinate lookup and
        /// registration in this document goes through this instance.
        /// </summary>
        public static readonly HyperCube Instance = new HyperCube("HyperCube", "Гиперкуб");
        /// <summary>
        /// Maps an element to the coordinates it is registered at; updated together with _cleMap so
        /// each pair appears in both.
        /// </summary>
        private readonly Dictionary<IElement, List<HyperCubeCoordinate>> _elcMap = new Dictionary<IElement, List<HyperCubeCoordinate>>();
        /// <summary>
        /// Maps a coordinate to the elements registered at it; this is the map Register checks
        /// first for duplicates.
        /// </summary>
        private readonly Dictionary<HyperCubeCoordinate, List<IElement>> _cleMap = new  Dictionary<HyperCubeCoordinate, List<IElement>>();
        /// <summary>
        /// One root coordinate per dimension, taken from the top-level XML nodes; Dictionary.Add
        /// throws ArgumentException if the file names a dimension twice.
        /// </summary>
        public readonly Dictionary<HyperCubeDimension, HyperCubeCoordinate> Dimensions = new Dictionary<HyperCubeDimension, HyperCubeCoordinate>();
        /// <summary>
        /// Every loaded coordinate, roots included, grouped by dimension so the indexer can find
        /// one by id without walking the tree.
        /// </summary>
        private readonly Dictionary<HyperCubeDimension, Group<HyperCubeCoordinate>> _coordinateCache = new Dictionary<HyperCubeDimension, Group<HyperCubeCoordinate>>();

        /// <summary>
        /// Путь к файлу данных
        /// </summary>
        public static FileInfo File { get; set; }

        private HyperCube(string id, string label) : base(id, label)
        {
        }

        /// <summary>
        /// Признак загрузки данных
        /// </summary>
        public bool IsDataLoaded { get; private set; }

        /// <summary>
        /// Получить координату по ее строковому идентификатору и ее измерению
        /// </summary>
        /// <param name="dimension">измерение</param>
        /// <param name="id">строковый идентификатор, если пустой -  используется имя измерения</param>
        /// <returns>координата гиперкуба или null, если идентификатор не найден</returns>
        public HyperCubeCoordinate this[HyperCubeDimension dimension, string id = null]
        {
            get
            {
                // An empty id selects the dimension's own root, whose Id is the dimension name
                // read from the file.
                if (string.IsNullOrEmpty(id))
                    id = dimension.ToString();

                // Unknown dimensions and unknown ids both end in the warning below and a null
                // result, never an exception.
                if (_coordinateCache.ContainsKey(dimension) && _coordinateCache[dimension].Contains(id, null))
                    return _coordinateCache[dimension][id, null];

                OnLogMessage(LogLevel.Warn, string.Format("Координата гиперкуба задана неверно: {0}", id), LogDomain.Logic);
                return null;
            }
        }

        /// <summary>
        /// Загрузка данных из файла
        /// </summary>
        public void LoadData()
        {
            // A repeated call only logs a warning, so the maps are never filled twice.
            if (IsDataLoaded)
            {
                OnLogMessage(LogLevel.Warn, "Данные гиперкуба уже были загружены", LogDomain.Data);
                return;
            }

            // File must be assigned before this call, since its FullName is read here.
            if (System.IO.File.Exists(File.FullName))
            {
                var mainElement = XElement.Load(File.FullName);
                // Top-level nodes are read as "Dimension"; Load itself switches to "Element" for
                // every deeper level.
                Load(null, mainElement, "Dimension");
                // Set only after the whole tree loads; if Load throws midway, the maps keep what
                // was already added and the flag stays false.
                IsDataLoaded = true;
            }
            else
            {
                OnLogMessage(LogLevel.Error, "Файл данных гиперкуба не найден", LogDomain.Data);
                throw new ApplicationException("Файл данных гиперкуба не найден");
            }
        }

        /// <summary>
        /// Чтение xml элементов из файла
        /// </summary>
        /// <param name="parentCoordinate">Родительская координата</param>
        /// <param name="parentXElement">XML узел, содержащий атрибуты измерения</param>
        /// <param name="name">Название подчиненого узла для поиска в xml</param>
        private void Load(HyperCubeCoordinate parentCoordinate, XElement parentXElement, string name = "Element")
        {

            // Depth-first reader: each child node becomes a coordinate, is attached to its parent
            // (or becomes a dimension root), is cached under _currentDimension, and then its own
            // children are read.
            foreach (var xel in parentXElement.Elements(name))
            {
                var id = string.Empty;
                var label = string.Empty;

                foreach (var attribute in xel.Attributes())
                    switch (attribute.Name.ToString())
                    {
                        case "Id":
                            id = attribute.Value;
                            break;
                        case "Label":
                            label = attribute.Value;
                            break;
                        default:
                            OnLogMessage(LogLevel.Warn, string.Format("Неопознанный xml-аттрибут: \"{0}\"", attribute.Value), LogDomain.Data);
                            break;
                    }

                // A node without an Id is skipped together with its whole subtree; a node without
                // a Label gets an empty label.
                if (!string.IsNullOrEmpty(id))
                {
                    var coordinate = new HyperCubeCoordinate(id, label);
                    if (parentCoordinate == null)
                    {
                        // Case-insensitive parse of the root's Id; it also sets _currentDimension,
                        // which every nested node under this root inherits.
                        if (Enum.TryParse(coordinate.Id, true, out _currentDimension))
                        {
                            Dimensions.Add(_currentDimension, coordinate);
                        }
                        else
                        {
                            var errorMessage = string.Format("Измерение гиперкуба \"{0}\" не зарегистрировано", coordinate.Id);
                            OnLogMessage(LogLevel.Warn, errorMessage, LogDomain.Data);
                            throw new ApplicationException(errorMessage);
                        }
                    }
                    else
                        parentCoordinate.Add(coordinate);

                    // Stops loading when a root's Id parses to HyperCubeDimension.None, since its
                    // coordinates could not be filed under a real dimension.
                    if (_currentDimension == HyperCubeDimension.None)
                    {
                        var errorMessage = string.Format("Измерение гиперкуба не определено");
                        OnLogMessage(LogLevel.Warn, errorMessage, LogDomain.Data);
                        throw new ApplicationException(errorMessage);
                    }

                    // Coordinate.Dimension is set only here, so ConvertToString and
                    // PackToDictionary give correct dimensions only for loaded coordinates.
                    coordinate.Dimension = _currentDimension;
                    
                    // The first coordinate of a dimension creates its group, named after the
                    // dimension; later ones are appended.
                    if(!_coordinateCache.ContainsKey(_currentDimension))
                        _coordinateCache.Add(_currentDimension, new Group<HyperCubeCoordinate>(_currentDimension.ToString()){coordinate});
                    else
                        _coordinateCache[_currentDimension].Add(coordinate);

                    // Recursion happens only after caching, so a parent is always cached before
                    // its children.
                    Load(coordinate, xel, "Element");
                }
            }
        }

        /// <summary>
        /// Shared across the recursive Load calls; it holds the dimension of the root currently
        /// being read.
        /// </summary>
        private HyperCubeDimension _currentDimension;

        /// <summary>
        /// True only for a coordinate that was loaded into the given dimension's group.
        /// </summary>
        public bool Contains(HyperCubeDimension dimension, HyperCubeCoordinate element)
        {
            return _coordinateCache.ContainsKey(dimension) && _coordinateCache[dimension].Contains(element);
        }

        /// <summary>
        /// Регистрирует обьект к гиперкубе по координате.
        /// </summary>
        public void Register(IElement obj, HyperCubeCoordinate coordinate)
        {
            // The coordinate-to-element map decides duplicates: a repeated pair logs an error and
            // returns before _elcMap is touched, so both maps keep the same pairs.
            if (!_cleMap.ContainsKey(coordinate))
                _cleMap.Add(coordinate, new List<IElement>(){obj});
            else if (!_cleMap[coordinate].Contains(obj))
                _cleMap[coordinate].Add(obj);
            else
            {
                var errorMessage = string.Format("объект {0} уже был зарегистрирован по координате {1}", obj.Id,coordinate);
                OnLogMessage(LogLevel.Error, errorMessage, LogDomain.Logic);
                return;
            }
            // Reached only for a new pair; the Contains check keeps the element's coordinate list
            // free of repeats.
            if (!_elcMap.ContainsKey(obj))
                _elcMap.Add(obj, new List<HyperCubeCoordinate>(){coordinate});
            else if (!_elcMap[obj].Contains(coordinate))
                _elcMap[obj].Add(coordinate);
        }
        /// <summary>
        /// Registers at each coordinate in turn; a duplicate among them is logged by the
        /// single-coordinate overload and the loop continues.
        /// </summary>
        public void Register(IElement obj, IEnumerable<HyperCubeCoordinate> coordinates)
        {
            foreach (var c in coordinates)
                Register(obj, c);
        }

        /// <summary>
        /// Walks every dimension's list; the dimension keys themselves play no part in
        /// registration.
        /// </summary>
        public void Register(IElement obj, Dictionary<HyperCubeDimension, List<HyperCubeCoordinate>> coordinates)
        {
            foreach (var c in coordinates)
                foreach (var cc in c.Value)
                    Register(obj, cc);
        }
        public void Register(IElement obj, string coordinates)
        {
            Dictionary<HyperCubeDimension, List<HyperCubeCoordinate>> map;
            // Registers nothing unless the whole string parsed, even though the map then holds the
            // coordinates that did resolve.
            if (HyperCubeHelper.ParseAndPackToDictionary(coordinates, out map))
                Register(obj, map);
        } 

        /// <summary>
        /// Разрегистрация обьекта в гиперкубе по координате.
        /// </summary>
        public bool UnRegister(IElement obj, HyperCubeCoordinate coordinate)
        {
            // Removal runs in the same order as registration: first the coordinate side, then the
            // element side, and a coordinate or element whose list becomes empty loses its entry.
            var result = false;
            if (_cleMap.ContainsKey(coordinate) && _cleMap[coordinate].Contains(obj))
            {
                result = _cleMap[coordinate].Remove(obj);
                if (_cleMap[coordinate].Count == 0)
                    _cleMap.Remove(coordinate);
            }
            else
            {
                // An unknown pair is only logged; both maps are left unchanged.
                var errorMessage = string.Format("Объект {0} не был зарегистрирован по координате {1}", obj.Id, coordinate);
                OnLogMessage(LogLevel.Error, errorMessage, LogDomain.Logic);
                return false;
            }

            var result2 = false;
            if (_elcMap.ContainsKey(obj) && _elcMap[obj].Contains(coordinate))
            {
                result2 = _elcMap[obj].Remove(coordinate);
                if(_elcMap[obj].Count == 0)
                    _elcMap.Remove(obj);
            }
            // True only when both maps held the pair and both removals succeeded.
            if (result)
                return result2;

            return false;
        }

        /// <summary>
        /// Lazy iterator over the live list, so registering or unregistering this element while
        /// enumerating makes List enumeration throw InvalidOperationException.
        /// </summary>
        public IEnumerable<HyperCubeCoordinate> GetCoorninates(IElement element)
        {
            if (!_elcMap.ContainsKey(element))
                yield break;

            foreach (var coordinate in _elcMap[element])
                yield return coordinate;
        }

        /// <summary>
        /// прорабатывает объекты по координате
        /// </summary>
        public IEnumerable<T> GetRegisteredElements<T>(HyperCubeCoordinate coordinate, Predicate<T> predicate = null) where T : Element
        {
            // Lazy, like GetCoorninates: elements of other types, and those the predicate rejects,
            // are skipped while enumerating.
            if (!_cleMap.ContainsKey(coordinate))
                yield break;
            foreach (var o in _cleMap[coordinate])
            {
                var t = o as T;
                if (t !=null && (predicate == null || predicate(t)))
                    yield return t;
            }
        }

        /// <summary>
        /// прорабатывает объекты по координатам
        /// </summary>
        public IEnumerable<T> GetRegisteredElements<T>(IEnumerable<HyperCubeCoordinate> coordinates, Predicate<T> predicate = null) where T : Element
        {
            // Unlike the single-coordinate overload this one is eager and drops repeats, so an
            // element registered at several of the given coordinates comes back once, in
            // first-seen order.
            var list = new List<T>();
            foreach (var coordinate in coordinates)
            {
                if (!_cleMap.ContainsKey(coordinate))
                    continue;
                foreach (var o in _cleMap[coordinate])
                {
                    var t = o as T;
                    if (t != null && (predicate == null || predicate(t)))
                        if (!list.Contains(t))
                            list.Add(t);
                }
            }
            return list;
        }

        /// <summary>
        /// прорабатывает объекты по координате
        /// </summary>
        public IEnumerable<IElement> GetRegisteredElements(HyperCubeCoordinate coordinate, Predicate<IElement> predicate = null)
        {
            if (!_cleMap.ContainsKey(coordinate))
                yield break;
            foreach (var o in _cleMap[coordinate])
            {
                if (predicate == null)
                    yield return o;
                else if (predicate(o))
                    yield return o;
            }
        }

        /// <summary>
        /// Collects each dimension root (if it passes the predicate) followed by the coordinates
        /// TotalSubElements returns for the same predicate; dimension order follows the Dimensions
        /// dictionary.
        /// </summary>
        public IEnumerable<HyperCubeCoordinate> AllCoordinates(Predicate<HyperCubeCoordinate> predicate = null)
        {
            var coordinates = new List<HyperCubeCoordinate>();
            
            foreach (var dimension in Dimensions)
            {
                // the dimension root and every coordinate below it
                if (predicate == null || predicate(dimension.Value))
                    coordinates.Add(dimension.Value);
                coordinates.AddRange(dimension.Value.TotalSubElements(predicate));
            }

            return coordinates;
        }
    }

    /// <summary>
    /// Attribute that carries coordinates either as text or as one dimension/id pair; both
    /// constructors resolve through HyperCube.Instance, so the cube must be loaded before the
    /// attribute is built.
    /// </summary>
    public class HyperCubeCoordinatesAttribute : Attribute
    {
        public readonly List<HyperCubeCoordinate> Coordinates;
        public readonly bool IsValid = false;
      
        /// <summary>
        /// IsValid is false if any part of the text failed, but Coordinates still holds the parts
        /// that resolved.
        /// </summary>
        public HyperCubeCoordinatesAttribute(string coords)
        {
            IsValid = HyperCubeHelper.Parse(coords, out Coordinates);
        }

        /// <summary>
        /// On a failed lookup Coordinates stays null, so callers should read IsValid first.
        /// </summary>
        public HyperCubeCoordinatesAttribute(HyperCubeDimension dimension, string id = null)
        {
            var coord = HyperCube.Instance[dimension, id];
            if (coord != null)
            {
                Coordinates = new List<HyperCubeCoordinate>(){coord};
                IsValid = true;
            }
            else
                IsValid = false;
        }
    }

    /// <summary>
    /// Координата в гиперкубе.
    /// </summary>
    public class HyperCubeCoordinate : Composite<HyperCubeCoordinate>
    {
        /// <summary>
        /// Измерение, частью которого является данная координата.
        /// </summary>
        public HyperCubeDimension Dimension { get; internal set; }

        /// <summary>
        /// Internal, so outside code gets coordinates from the cube instead of creating its own.
        /// </summary>
        internal HyperCubeCoordinate(string id = null, string label = null) : base(id, label)
        {
        }

        /// <summary>
        /// Признак наличия объектов, привязанных к подкоординатам данной координаты.
        /// </summary>
        public bool HasRegisteredSubElements
        {
            get
            {
                // Checks the subcoordinates only; elements registered at this coordinate itself do
                // not count.
                return TotalSubElements(null).Any(coord => HyperCube.Instance.GetRegisteredElements(coord).Any());
            }
        }

        /// <summary>
        /// Перечисление объектов (включая процессоры и функции), привязанных к данной координате 
        /// и её подкоординатам.
        /// </summary>
        public IEnumerable<IElement> All(Predicate<IElement> predicate = null)
        {
            // Goes through this coordinate and every subcoordinate, and Distinct removes elements
            // registered at more than one of them.
            return new[] { this }.Concat(TotalSubElements(null)).SelectMany(c => HyperCube.Instance.GetRegisteredElements(c, predicate)).Distinct();
        }

        /// <summary>
        /// Перечисление объектов указанного класса (включая процессоры и функции), привязанных к данной координате 
        /// и её подкоординатам.
        /// </summary>
        public IEnumerable<T> All<T>(Predicate<T> predicate = null) where T : Element
        {
            // Delegates to the eager multi-coordinate overload, which already drops repeats.
            return HyperCube.Instance.GetRegisteredElements(new[] { this }.Concat(TotalSubElements(null)), predicate);
        }

        /// <summary>
        /// Регистрация объекта по координате
        /// </summary>
        public void Register(IElement element)
        {
            HyperCube.Instance.Register(element, this);
        }

        /// <summary>
        /// Разрегистрация обьекта в гиперкубе по координате.
        /// </summary>
        public bool UnRegister(IElement element)
        {
            return HyperCube.Instance.UnRegister(element, this);
        }

        /// <summary>
        /// Проверяет, относится ли экземпляр координаты к указанной координате или любой 
        /// из ее подкоординат.
        /// </summary>
        /// <param name="coordinate">Координата</param>
        /// <returns>TRUE - принадлежность к координате найдена, FALSE - не найдена</returns>
        /// <remarks>
        /// Метод позволяет проверить принадлежность к 
        /// определенной координате при условии, что координата задана не 
        /// экземпляром, а только паруй (измерение и идентификатор). 
        /// Таким образом, при любом измерении, метод найдет принадлежность к 
        /// любой координате с нужным идентификатором в том случае, если такой 
        /// идентификатор есть в дереве подкоординаты данной координаты.
        /// </remarks>
        public bool Is(HyperCubeCoordinate coordinate)
        {
            // Walks up the Parent chain, comparing each ancestor with ==, and stops with false
            // once it passes the root.
            if (this == coordinate)
                return true;

            var current = this;
            while (true)
            {
                if (current.Parent == coordinate)
                    return true;

                current = current.Parent;
                if (current == null)
                    return false;
            }
        }
        
        /// <summary>
        /// Текстовое представление координаты.
        /// </summary>
        /// <returns>Текстовое представление координаты</returns>
        public override string ToString()
        {
            // Gives the "@Dimension:Id" form, for example "@Dim:a" for a coordinate with Id "a" in
            // dimension Dim.
            return HyperCubeHelper.ConvertToString(this);
        }
    }

    public static class HyperCubeHelper
    {
        /// <summary>
        /// Extension form of HyperCube.Contains, so a dimension value can be asked about a
        /// coordinate directly.
        /// </summary>
        public static bool Contains(this HyperCubeDimension dimension, HyperCubeCoordinate element)
        {
            return HyperCube.Instance.Contains(dimension, element);
        }

        private static readonly char[] SplitChars1 = new[] { '@' };
        /// <summary>
        /// Separates the dimension name from its ids and the ids from each other.
        /// </summary>
        private static readonly char[] SplitChars2 = new[] { ':', ',' };

        public static string ConvertToString(this HyperCubeCoordinate coordinate)
        {
            return string.Format("@{0}:{1}", coordinate.Dimension, coordinate.Id);
        }


        public static string ConvertToString(this IEnumerable<HyperCubeCoordinate> coordinates)
        {
            return ConvertToString(PackToDictionary(coordinates));
        }

        public static string ConvertToString(this IEnumerable<KeyValuePair<HyperCubeDimension, List<HyperCubeCoordinate>>> map)
        {
            var sb = new StringBuilder();
            foreach (var pair in map)
            {
                var dimension = pair.Key;
                sb.Append(string.Format("@{0}:", dimension));
                foreach (var c in pair.Value)
                {
                   
                        sb.Append(c.Id + ',');
                }
                // Removes the comma after the last id of the group.
                sb.Length -= 1;
                sb.Append(' ');
            }

            if (sb.Length > 0)
                sb.Length -= 1; //Один лишний

            return sb.ToString();
        }

        /// <summary>
        /// Always packs whatever resolved, while the return value reports whether everything did.
        /// </summary>
        public static bool ParseAndPackToDictionary(string str, out Dictionary<HyperCubeDimension, List<HyperCubeCoordinate>> map)
        {
            List<HyperCubeCoordinate> coords;
            var result = Parse(str, out coords);
            map = PackToDictionary(coords);
            return result;
        }

        public static bool Parse(string str, out List<HyperCubeCoordinate> coordinates)
        {
            var result = true;
            coordinates = new List<HyperCubeCoordinate>();

            // Text before the first '@' is also read as a group, because empty pieces are dropped
            // rather than required to follow an '@'.
            var coordsList = str.Split(SplitChars1, StringSplitOptions.RemoveEmptyEntries);
            foreach (var coord in coordsList)
            {
                // Spaces are removed before splitting, so "@ Dim : a , b" reads the same as
                // "@Dim:a,b".
                var coordStr = CommonUtil.RemoveSpaces(coord);
                if (string.IsNullOrEmpty(coordStr))
                    continue;
                var toks = coordStr.Split(SplitChars2, StringSplitOptions.RemoveEmptyEntries);

                HyperCubeDimension dimension;
                // A group needs a case-insensitive dimension name and at least one id; "@Dim"
                // alone is reported as malformed.
                if (toks.Length > 1 && Enum.TryParse(toks[0], true, out dimension))
                {
                    for (var i = 1; i < toks.Length; i++)
                    {
                        var cId = toks[i];
                        if (string.IsNullOrEmpty(cId))
                            continue;

                        // Resolved through the loaded cube, so before LoadData every id fails and
                        // the result is false.
                        var c = HyperCube.Instance[dimension, cId];

                        if (c != null)
                            coordinates.Add(c);
                        else
                        {
                            LogManager.Log(LogLevel.Error, string.Format("Координата гиперкуба @{0}:{1} не определена", dimension, cId), LogDomain.Logic);
                            result = false;
                        }
                    }
                }
                else
                {
                    LogManager.Log(LogLevel.Error, string.Format("Координата гиперкуба задана неверно: {0}", coordStr), LogDomain.Logic);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Groups coordinates by their Dimension in encounter order without removing repeats;
        /// ConvertToString and ParseAndPackToDictionary use it.
        /// </summary>
        public static Dictionary<HyperCubeDimension, List<HyperCubeCoordinate>> PackToDictionary(this IEnumerable<HyperCubeCoordinate> coordinates)
        {
            var result = new Dictionary<HyperCubeDimension, List<HyperCubeCoordinate>>();
            foreach (var c in coordinates)
            {
                if (!result.ContainsKey(c.Dimension))
                    result.Add(c.Dimension, new List<HyperCubeCoordinate>() { c });
                else
                    result[c.Dimension].Add(c);
            }
            return result;
        }

        public static IEnumerable<HyperCubeCoordinate> Unpack(
            this IEnumerable<KeyValuePair<HyperCubeDimension, List<HyperCubeCoordinate>>> coordinates)
        {

            // Flattens a per-dimension map back into one sequence, dimension by dimension.
            return coordinates.SelectMany(kvp => kvp.Value);
        }

        /// <summary>
        /// Adds into the caller's dictionary, which it changes, and returns how many coordinates
        /// were added, repeats included.
        /// </summary>
        public static int AppendToDictionary(this IEnumerable<HyperCubeCoordinate> coordinates , Dictionary<HyperCubeDimension, List<HyperCubeCoordinate>> dictionary)
        {
            var count = 0;
            foreach (var c in coordinates)
            {
                if (!dictionary.ContainsKey(c.Dimension))
                    dictionary.Add(c.Dimension, new List<HyperCubeCoordinate>() { c });
                else
                    dictionary[c.Dimension].Add(c);
                count++;
            }
            return count;
        }
        /// <summary>
        /// Shortcut for HyperCube.Instance.Register, which registers only when the whole string
        /// parses.
        /// </summary>
        public static void RegisterInHyperCube(this IElement obj, string coodinates)
        {
            HyperCube.Instance.Register(obj, coodinates);
        }
    }
}
