/*
 * Holds one compound together with its Gibbs energy values keyed by temperature, plus quantity
 * bounds, an activity coefficient and a phase group, and raises change notifications when those
 * settable values change. The temperature map is kept sorted, so the range properties read its
 * first and last keys. Data reaches the map through the constructor, AddData, SetDataByXml or
 * Extract, and SerializeToXml writes it back out as "(t;e)" pairs. A static flag set through
 * SetupConstractions decides for every instance whether a plain decimal copy of the map is written
 * beside the hex copy. Equality and hashing depend on Id alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.Ixrivo.Framework.Util;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Math;
using Utils = Lorlevex.TeDy.Math.Utils;

namespace Lorlevex.TDModule.Equilibrium
{
    public class CompoundEx : BaseNotifyChanged, IEquatable<CompoundEx>, IXmlSerializable
    {
        private string _phaseGroup;

        private double _quantityMin;
        private double _quantityMax;
        /// <summary>
        /// Keys are temperatures and values are Gibbs energies; because the dictionary is sorted,
        /// keys are enumerated in ascending temperature order.
        /// </summary>
        private readonly SortedDictionary<double, double> _gibbsEnergyMap;

        /// <summary>
        /// Static, so one call to SetupConstractions changes how every instance serializes.
        /// </summary>
        private static bool _allFunctionActive;

        /// <summary>
        /// Starts at 1, so an instance that never has this value set or loaded serializes
        /// CoefsActivity as 1.
        /// </summary>
        private double _coefsActivity = 1;

        public CompoundEx(int id, Compound compound, SortedDictionary<double, double> gibbsEnergy = null)
        {
            Id = id;
            Compound = compound;
            // A non-null map is kept as the caller's own instance, so later changes made through
            // either reference show up in both.
            _gibbsEnergyMap = gibbsEnergy ?? new SortedDictionary<double, double>();
        }

        /// <summary>
        /// Used by Parse and Extract, which fill Id and Compound themselves.
        /// </summary>
        private CompoundEx()
        {
            _gibbsEnergyMap = new SortedDictionary<double, double>();
        }

        public int Id { get; private set; }

        public Compound Compound { get; private set; }

        /// <summary>
        /// The lowest key, because the map is sorted; an empty map gives 0.
        /// </summary>
        public double TMin { get { return TemperatureRange.FirstOrDefault(); } }

        /// <summary>
        /// The highest key; an empty map gives 0.
        /// </summary>
        public double TMax { get { return TemperatureRange.LastOrDefault(); } }

        public double QuantityMin
        {
            get { return _quantityMin; }
            set 
            { 
                _quantityMin = value;
                OnPropertyChanged("QuantityMin");
            }
        }

        public double QuantityMax
        {
            get { return _quantityMax; }
            set 
            { 
                _quantityMax = value;
                OnPropertyChanged("QuantityMax");
            }
        }

        #region 活度系数设置

        /// <summary>
        /// 活度系数
        /// </summary>
        public double CoefsActivity
        {
            get { return _coefsActivity; }
            set
            {
                _coefsActivity = value;
                OnPropertyChanged("CoefsActivity");
            }
        }

        #endregion

        public IEnumerable<double> TemperatureRange { get { return GibbsEnergyMap.Keys; } }

        public bool ContainsEGibbsData(double t)
        {
            return _gibbsEnergyMap.ContainsKey(t);
        }

        /// <summary>
        /// Exposes the live map, so callers can add or remove entries without going through
        /// AddData.
        /// </summary>
        public SortedDictionary<double, double> GibbsEnergyMap
        {
            get { return _gibbsEnergyMap; }
        }

        public string PhaseGroup
        {
            get { return _phaseGroup; } 
            set
            {
                _phaseGroup = value;
                OnPropertyChanged("PhaseGroup");
            }
        }

        /// <summary>
        /// Reads and writes PhaseGroup, so setting it also raises the PhaseGroup notification.
        /// </summary>
        public string GroupNameDisplay
        {
            get { return PhaseGroup; }
            set { PhaseGroup = value; }
        }

        /// <summary>
        /// Keys are formatted with the current culture.
        /// </summary>
        public string TemperatureRangeStr
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                foreach (double t in TemperatureRange)
                {
                    builder.Append(string.Format("{0:g5}; ", t));
                }
                if (builder.Length > 0)
                {
                    // Drops only the trailing space and keeps the last ';'; keys 300 and 400 give
                    // "300; 400;".
                    builder.Length--;
                }
                return builder.ToString();
            }
        }

        public string TemperatureRangeShortStr
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                SortedDictionary<double, double>.KeyCollection keyCollection = _gibbsEnergyMap.Keys;
                // An empty map gives "", one key 300 gives "300; ", and keys 300, 400, 500 give
                // "300 - 500 ".
                if (keyCollection.Count != 0)
                {
                    if (keyCollection.Count == 1)
                    {
                        builder.Append(string.Format("{0:g5}; ", keyCollection.First()));
                    }
                    else
                    {
                        builder.Append(string.Format("{0:g5} - {1:g5} ", keyCollection.First(), keyCollection.Last()));
                    }
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// 添加自由能函数数据；不赋值TMax、TMin以提高性能
        /// </summary>
        /// <param name="temperature"></param>
        /// <param name="gibbsEnergy"></param>
        public void AddData(double temperature, double gibbsEnergy)
        {
            // Each temperature may appear once; a second value for the same temperature throws
            // instead of replacing the first.
            if (!_gibbsEnergyMap.ContainsKey(temperature))
            {
                _gibbsEnergyMap.Add(temperature, gibbsEnergy);
            }
            else
            {
                throw new Exception(Properties.Resources.ExceptionMessage1 + Compound + Properties.Resources.ExceptionMessage2 + temperature + Properties.Resources.ExceptionMessage3);
            }
        }

        #region 相等比较

        public bool Equals(CompoundEx other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Two instances with the same Id are equal even if their compounds or energy data
            // differ.
            return other.Id == Id;
        }

        /// <summary>
        /// 获取完整的内容名称；
        /// 1.化学成分
        /// 2.相物质名称
        /// 3.相组
        /// </summary>
        /// <returns></returns>
        public string GetFullName()
        {
            // The phase group is added only when it differs from the phase id: content "Fe" with
            // phase "S1" gives "Fe S1" for group "S1" and "Fe S1 G" for group "G".
            return Compound.Phase.Id.Equals(PhaseGroup) ? Compound.ChemicalContent + " " + Compound.Phase.Id : Compound.ChemicalContent + " " + Compound.Phase.Id + " " + PhaseGroup;
        }

        public override string ToString()
        {
            return GetFullName();
        }

        public void ClearGibbsEnergyMap()
        {
            _gibbsEnergyMap.Clear();
        }
        #region overrides

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Requires the exact type CompoundEx, so an instance of a derived type never equals a
            // CompoundEx through this overload.
            return obj.GetType() == typeof(CompoundEx) && Equals((CompoundEx)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Returns the Id, which matches Equals comparing Ids, so equal instances share a
                // hash.
                return Id;
            }
        }

        #endregion

        public static bool operator ==(CompoundEx left, CompoundEx right)
        {
            // The static object.Equals handles null operands and otherwise calls
            // left.Equals(right).
            return Equals(left, right);
        }

        public static bool operator !=(CompoundEx left, CompoundEx right)
        {
            return !Equals(left, right);
        }

        #endregion

        public static void GetElements(IEnumerable<CompoundEx> compounds, List<Ch> elements)
        {
            // Appends to the caller's list and does not clear it first.
            elements.AddRange(Util.GetElements(compounds.Select(c => c.Compound)));
        }

        #region Serilization

        public XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            XElement element = new XElement("CompoundEx");
            element.Add(new XAttribute("Id", Id.ToString(CultureInfo.InvariantCulture)));
            element.Add(new XAttribute("QuantityMin", QuantityMin.ToString(CultureInfo.InvariantCulture)));
            element.Add(new XAttribute("QuantityMax", QuantityMax.ToString(CultureInfo.InvariantCulture)));
            element.Add(new XAttribute("CoefsActivity", CoefsActivity.ToString(CultureInfo.InvariantCulture)));
            // A null PhaseGroup adds nothing, because XElement.Add skips null content.
            element.Add(PhaseGroup == null ? null : new XAttribute("PhaseGroup", PhaseGroup));
            // 储存成分信息
            element.Add(Compound.SerializeToXml(options, fileInfo));

            StringBuilder builder = new StringBuilder();
            // The decimal form is written only while the static flag is set; the hex form below is
            // written every time.
            if (_allFunctionActive)
            {
                // 储存数据1 GibbsEnergyMap
                foreach (var pair in _gibbsEnergyMap)
                {
                    builder.AppendFormat("({0};{1})", pair.Key.ToString(CultureInfo.InvariantCulture), pair.Value.ToString(CultureInfo.InvariantCulture));
                }
                element.Add(new XElement("GibbsEnergyMap", builder.ToString()));
            }
            // The builder is reused, so without this the hex text would follow the decimal pairs.
            builder.Clear();
            // 储存数据2 GibbsEnergyMapHex
            foreach (var pair in _gibbsEnergyMap)
            {
                // Writes the same "(t;e)" layout as above, with both numbers as hex strings.
                builder.AppendFormat("({0};{1})", Utils.Double2HexString(pair.Key), Utils.Double2HexString(pair.Value));
            }
            element.Add(new XElement("GibbsEnergyMapHex", builder.ToString()));
            return element;
        }

        public bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            // Unknown attributes are ignored, and a value that fails to parse leaves the current
            // value in place; each accepted value goes through its setter and raises a
            // notification.
            foreach (XAttribute attribute in xElement.Attributes())
            {
                switch (attribute.Name.ToString())
                {
                    case "Id":
                        int id;
                        if (int.TryParse(attribute.Value, out id))
                        {
                            Id = id;
                        }
                        break;
                    case "QuantityMin":
                        double qMin;
                        if (double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out qMin))
                        {
                            QuantityMin = qMin;
                        }
                        break;
                    case "QuantityMax":
                        double qMax;
                        if (double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out qMax))
                        {
                            QuantityMax = qMax;
                        }
                        break;
                    case "CoefsActivity":
                        double coefsActivity;
                        if (double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out coefsActivity))
                        {
                            CoefsActivity = coefsActivity;
                        }
                        break;
                    case "PhaseGroup":
                        PhaseGroup = attribute.Value;
                        break;
                }
            }
            XElement compound = xElement.Element("Compound");
            // Returns false when the Compound element is missing or unreadable; attributes read
            // above stay applied.
            if (compound == null)
            {
                return false;
            }
            Compound parsedCompound = new Compound(null, null);
            if (!parsedCompound.SetDataByXml(compound))
            {
                return false;
            }
            // Assigned only after the compound parsed successfully, so a failed parse keeps the
            // previous Compound.
            Compound = parsedCompound;
            XElement energyXElement = xElement.Element("GibbsEnergyMap");
            XElement hexEnergyXElement = xElement.Element("GibbsEnergyMapHex");
            // When both forms are present, the hex form is read and the decimal form is ignored.
            if (hexEnergyXElement != null)
            {
                // "(a;b)(c;d)" splits into "(a;b" and "c;d)"; trimming the first and last entries
                // leaves "a;b" and "c;d". With a single pair, both trims apply to the same entry.
                string[] splitStrs = hexEnergyXElement.Value.Trim().Split(new[] { ")(" }, StringSplitOptions.RemoveEmptyEntries);
                if (splitStrs.Length > 0)
                {
                    splitStrs[0] = splitStrs[0].Substring(1);
                    int lastIndex = splitStrs.Length - 1;
                    var lastStr = splitStrs[lastIndex];
                    splitStrs[lastIndex] = lastStr.Substring(0, lastStr.Length - 1);
                }
                foreach (string str in splitStrs)
                {
                    // 注意采用LastIndexOf方式获取，防止hex字符串中含有";"字符
                    int position = str.LastIndexOf(';');
                    string r1 = str.Substring(0, position);
                    string r2 = str.Substring((position + 1));
                    double t, e;
                    // On failure the method returns false, and pairs added before the bad one stay
                    // in the map.
                    try
                    {
                        t = Utils.HexString2Double(r1);
                        e = Utils.HexString2Double(r2);
                    }
                    catch (Exception e1)
                    {
                        Trace.WriteLine(string.Format("error parse data [{0}]; [{1}]: ({2})", r1, r2, e1.Message));
                        return false;
                    }
                    // The map is not cleared first, so loaded pairs join any existing entries; a
                    // temperature that is already present makes Add throw.
                    _gibbsEnergyMap.Add(t, e);
                }
            }
            else if (energyXElement != null)
            {
                string[] splitStrs = energyXElement.Value.Trim().Split(new[] { ")(" }, StringSplitOptions.RemoveEmptyEntries);
                if (splitStrs.Length > 0)
                {
                    splitStrs[0] = splitStrs[0].Substring(1);
                    int lastIndex = splitStrs.Length - 1;
                    var lastStr = splitStrs[lastIndex];
                    splitStrs[lastIndex] = lastStr.Substring(0, lastStr.Length - 1);
                }
                foreach (string str in splitStrs)
                {
                    // Splits at the last ';', matching the hex branch above.
                    int position = str.LastIndexOf(';');
                    string r1 = str.Substring(0, position);
                    string r2 = str.Substring((position + 1));
                    double t = 0;
                    // Any entry that fails to parse returns false, and pairs already added stay in
                    // the map.
                    if (!CommonUtil.TryParse(r1, ref t))
                    {
                        return false;
                    }
                    double e = 0;
                    if (!CommonUtil.TryParse(r2, ref e))
                    {
                        return false;
                    }
                    _gibbsEnergyMap.Add(t,e);
                }
            }
            return true;
        }

        public static CompoundEx Parse(XElement xElement)
        {
            var instance = new CompoundEx();
            // Gives null instead of a partly filled instance when SetDataByXml reports failure.
            return instance.SetDataByXml(xElement) ? instance : null;
        }

        #endregion

        public CompoundEx Extract(int id, IEnumerable<double> subTRange)
        {
            // Every requested temperature must already have data: with keys 300, 400 and 500, the
            // range {300, 500} gives a two-entry copy, while {300, 600} gives null.
            if (subTRange.All(ContainsEGibbsData))
            {
                // _phaseGroup is set through the field, so no PhaseGroup notification is raised
                // for it; the other settable values go through their setters.
                var compoundEx = new CompoundEx
                                        {
                    Id = id, _phaseGroup = PhaseGroup, 
                    Compound = Compound, 
                    QuantityMax = QuantityMax, 
                    QuantityMin = QuantityMin,
                    CoefsActivity = CoefsActivity
                };
                foreach (double d in subTRange)
                {
                    // A temperature listed twice in subTRange makes Add throw.
                    compoundEx._gibbsEnergyMap.Add(d, _gibbsEnergyMap[d]);
                }
                return compoundEx;
            }
            return null;
        }

        #region Api 相关

        /// <summary>
        /// Sets the static flag that SerializeToXml checks before it writes the decimal
        /// GibbsEnergyMap element.
        /// </summary>
        internal static void SetupConstractions(bool allFunctionActive)
        {
            _allFunctionActive = allFunctionActive;
        }

        #endregion
    }
}
