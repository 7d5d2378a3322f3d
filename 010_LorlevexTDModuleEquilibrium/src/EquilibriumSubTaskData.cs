/*
 * Holds one equilibrium subtask: a sorted set of temperatures with no duplicates, a list of
 * pressures, and an ordered list of compounds. The public constructor requires a non-empty
 * temperature set and builds Id from its minimum and maximum. Validate checks every compound
 * against that temperature set. SerializeToXml writes Id, the grid density and both ranges as
 * semicolon-joined invariant-culture attributes, plus a Compounds element. Parse reads them back
 * through the private constructor and SetDataByXml, then recomputes Id from the loaded
 * temperatures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TeDy.Base;

namespace Lorlevex.TDModule.Equilibrium
{
    /// <summary>
    /// Данные подзадания расчета равновесия
    /// </summary>
    public class EquilibriumSubTaskData : IEnumerable<CompoundEx>, IXmlSerializable
    {
        /// <summary>
        /// The SortedSet drops duplicate temperatures and keeps them ascending, so input {500, 300,
        /// 300} is stored and enumerated as 300, 500.
        /// </summary>
        private readonly SortedSet<double> _temperatureRange = new SortedSet<double>();
        private readonly List<CompoundEx> _compExMap = new List<CompoundEx>();
        /// <summary>
        /// Starts at 1, and the QuantityPointsCount setter never lets it go below 1.
        /// </summary>
        private int _quantityPointsCount = 1;
        
        public EquilibriumSubTaskData(ICollection<double> temperatureRange)
        {
            if (temperatureRange == null)
            {
                throw new ArgumentNullException("temperatureRange");
            }
            if (temperatureRange.Count == 0)
            {
                // An empty set would make the Min() and Max() calls below throw
                // InvalidOperationException, so it is rejected here.
                throw new ArgumentException("temparetureRange.Count = 0");
            }
            PressureRange = new List<double>();
            foreach (double t in temperatureRange)
            {
                _temperatureRange.Add(t);
            }
            // Temperatures 400, 300 and 500 give Id "300-500". Invariant culture keeps a dot as
            // the decimal separator, as in "298.15-1000".
            Id = string.Format("{0}-{1}",
                _temperatureRange.Min().ToString(CultureInfo.InvariantCulture),
                _temperatureRange.Max().ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Used by Parse. It leaves the temperature set empty and Id null until SetDataByXml and
        /// Parse fill them in.
        /// </summary>
        private EquilibriumSubTaskData()
        {
            PressureRange = new List<double>();
        }

        /// <summary>
        /// Валидация
        /// </summary>
        /// <param name="errorCollector"></param>
        /// <returns></returns>
        public bool Validate(out ErrorCollector errorCollector)
        {
            errorCollector = new ErrorCollector();
            bool result = true;
            foreach (CompoundEx compEx in this)
            {
                // A count mismatch stops validation at once with a single message and false, so
                // the remaining compounds are not checked.
                if (compEx.TemperatureRange.Count() != _temperatureRange.Count)
                {
                    errorCollector.Add(string.Format(Properties.Resources.ErrorMessage1, compEx));
                    return false;
                }
                // If the counts match, each temperature for which ContainsEGibbsData is false is
                // reported and checking goes on, so one call can collect several messages.
                foreach (double tValue
                    in _temperatureRange.Where(tValue => !compEx.ContainsEGibbsData(tValue)))
                {
                    errorCollector.Add(string.Format(Properties.Resources.ErrorMessage2, compEx, tValue));
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Диапазон температур
        /// </summary>
        public IEnumerable<double> TemperatureRange
        {
            get { return _temperatureRange; }
        }

        /// <summary>
        /// Диапазон давлений
        /// </summary>
        public List<double> PressureRange { get; set; }


        /// <summary>
        /// Id подзадания
        /// </summary>
        public string Id { get; private set; }


        /// <summary>
        /// Добавить компонент
        /// </summary>
        /// <param name="compH"></param>
        /// <returns></returns>
        public bool Add(CompoundEx compH)
        {
            // Contains uses CompoundEx equality to decide duplicates. A compound already present
            // is not added again, and the method returns false.
            if (!_compExMap.Contains(compH))
            {
                _compExMap.Add(compH);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Удалить компонент
        /// </summary>
        /// <param name="compH"></param>
        /// <returns></returns>
        public bool Remove(CompoundEx compH)
        {
            return _compExMap.Remove(compH);
        }

        /// <summary>
        /// Удалить компонент по Id
        /// </summary>
        /// <param name="compHId"></param>
        /// <returns></returns>
        public bool Remove(int compHId)
        {
            // Only the first compound with a matching Id is removed.
            CompoundEx compExRemove = _compExMap.Find(compH => compH.Id == compHId);
            if (compExRemove != null)
            {
                _compExMap.Remove(compExRemove);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Количество веществ
        /// </summary>
        public int Count
        {
            get
            {
                return _compExMap.Count;
            }
        }

        /// <summary>
        /// Количество точек сетки на единицу
        /// </summary>
        public int QuantityPointsCount
        {
            get
            {
                return _quantityPointsCount;
            }
            set
            {
                // Values below 1 are ignored and the previous value is kept. This also applies to
                // values read from XML.
                if (value >= 1)
                {
                    _quantityPointsCount = value;
                }
            }
        }

        /// <summary>
        /// Индексатор для CompoundHandler
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public CompoundEx this[int number]
        {
            get
            {
                // An out-of-range index returns null instead of throwing.
                if (number < 0 || number >= _compExMap.Count)
                    return null;
                return _compExMap[number];
            }
        }

        /// <summary>
        /// Получить матрицу стехиометрии
        /// </summary>
        /// <returns></returns>
        public double[,] GetMatrixS()
        {
            // The matrix is built from a list of the compounds in insertion order.
            return EqUtils.MatrixS(this.ToList());
        }

        /// <summary>
        /// Получить матрицу элементного состава
        /// </summary>
        public double[,] MatrixV { get; set; }

        
        #region Реализация IEnumerable<CompoundEx>

        /// <summary>
        /// Реализация интерфейса IEnumerable
        /// </summary>
        /// <returns><see cref="System.Collections.IEnumerator"/>.</returns>
        public IEnumerator<CompoundEx> GetEnumerator()
        {
            return _compExMap.GetEnumerator();
        }

        /// <summary>
        /// Реализация интерфейса IEnumerable
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion // IEnumerable
        #region Сериализация

        public XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            XElement xElement = new XElement("EquilibriumSubTaskData");
            // Ranges are written like "300;400;500". Temperatures always come out ascending
            // because they are stored in the SortedSet.
            xElement.Add(new XAttribute("Id", Id),
                         new XAttribute("QuantityPointsCount", QuantityPointsCount),
                         new XAttribute("TemperatureRange",
                             TemperatureRange.Select(t => t.ToString(CultureInfo.InvariantCulture)).GetSequence(";")),
                         new XAttribute("PressureRange",
                             PressureRange.Select(t => t.ToString(CultureInfo.InvariantCulture)).GetSequence(";")));
            var compElemnt = new XElement("Compounds");     //протокол
            // Each compound serializes itself with the same options and file.
            foreach (var e in _compExMap.Select(compoundEx => compoundEx.SerializeToXml(options, fileInfo)))
            {
                compElemnt.Add(e);
            }
            xElement.Add(compElemnt);
            return xElement;
        }

        public bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            // Unknown attributes are ignored. Ranges and compounds are merged into the existing
            // collections, not replaced. A non-integer QuantityPointsCount returns false at once,
            // and attributes already read stay applied.
            foreach (var attr in xElement.Attributes())
            {
                switch (attr.Name.ToString())
                {
                    case "Id":
                        Id = attr.Value;
                        break;
                    case "QuantityPointsCount":
                        int n;
                        if (!int.TryParse(attr.Value, out n))
                            return false;
                        QuantityPointsCount = n;
                        break;
                    case "TemperatureRange":
                        foreach (var t in EqUtils.ParseToSequence(attr.Value, ";"
                            , str => double.Parse(str, CultureInfo.InvariantCulture)))
                        {
                            _temperatureRange.Add(t);
                        }
                        break;
                    case "PressureRange":
                        PressureRange.AddRange(EqUtils.ParseToSequence(attr.Value, ";"
                            , str => double.Parse(str, CultureInfo.InvariantCulture)));
                        break;
                }
            }
            var compElement = xElement.Element("Compounds");       //протокол
            if (compElement != null)
            {
                foreach (var e in compElement.Elements("CompoundEx"))
                {
                    // Elements for which CompoundEx.Parse returns null are skipped. Compounds are
                    // added directly to the list, not through Add, so no duplicate check is made
                    // here.
                    CompoundEx compEx = CompoundEx.Parse(e);
                    if (compEx != null)
                    {
                        _compExMap.Add(compEx);
                    }
                }
            }
            return true;
        }

        public static EquilibriumSubTaskData Parse(XElement xElement)
        {
            var data = new EquilibriumSubTaskData();
            if (!data.SetDataByXml(xElement))
                return null;
            // Overrides any Id read from XML with the min-max form. If no temperatures were
            // loaded, Min() throws InvalidOperationException on the empty set.
            data.Id = string.Format("{0}-{1}",
                data._temperatureRange.Min().ToString(CultureInfo.InvariantCulture),
                data._temperatureRange.Max().ToString(CultureInfo.InvariantCulture));
            return data;
        }

        #endregion // Сериализация
    }
}
