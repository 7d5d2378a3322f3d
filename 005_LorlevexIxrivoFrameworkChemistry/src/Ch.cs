using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Mathematics;
using NLog;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Химический элемент с изотопным составом (массовые доли изотопов в элементе).
    /// Пустой изотопный состав означает природную смесь со стандартной атомной массой.
    /// Стандартные данные элементов читаются из файла periodic.xml, поставляемого рядом со сборкой.
    /// </summary>
    public class Ch : Nucleus, ICloneable, IGetRadioactivityType
    {
        /// <summary>
        /// Файл стандартных данных химических элементов
        /// </summary>
        public const string PeriodicFileName = "periodic.xml";

        private static readonly Dictionary<ChId, Ch> Standard = LoadStandard();

        /// <summary>
        /// Водород (природный)
        /// </summary>
        public static readonly Ch H = GetStandard(ChId.H);

        /// <summary>
        /// Дейтерий
        /// </summary>
        public static readonly Ch D = new Ch(ChId.H, 2.01410177812, "Дейтерий", 2);

        /// <summary>
        /// Тритий
        /// </summary>
        public static readonly Ch T = new Ch(ChId.H, 3.01604928, "Тритий", 3);

        /// <summary>
        /// Изотопный состав: изотоп - массовая доля
        /// </summary>
        private readonly Dictionary<Iso, double> _concentrations = new Dictionary<Iso, double>();

        /// <summary>
        /// Атомная масса элемента без учёта заданного изотопного состава
        /// </summary>
        private readonly double _baseAeMass;

        /// <summary>
        /// Изменение изотопного состава
        /// </summary>
        public event Action<Ch, Iso> IsotopicConcentrationsUpdating;

        public Ch(ChId chId)
            : this(chId, GetStandard(chId))
        {
        }

        public Ch(int z)
            : this((ChId)z)
        {
        }

        private Ch(ChId chId, Ch standard)
            : this(chId, standard == null ? 0 : standard._baseAeMass, standard == null ? null : standard.Label, standard == null ? null : standard.Categories)
        {
            if (standard != null)
            {
                Properties = standard.Properties;
                IsCustom = false;
            }
        }

        private Ch(ChId chId, double aeMass, string label, ChCategories categories)
            : base(chId, aeMass)
        {
            _baseAeMass = aeMass;
            Label = label;
            Categories = categories;
            Properties = new ChProperties();
        }

        /// <summary>
        /// Изотоп водорода (дейтерий, тритий) с точной атомной массой
        /// </summary>
        private Ch(ChId chId, double aeMass, string label, int a)
            : this(chId, aeMass, label, H == null ? null : H.Categories)
        {
            IsCustom = false;
            _concentrations.Add(Iso.Get(chId, a), 1.0);
        }

        #region Свойства

        /// <summary>
        /// Все химические элементы (стандартные данные)
        /// </summary>
        public static IEnumerable<Ch> All
        {
            get { return Standard.Values; }
        }

        /// <summary>
        /// Положение в периодической таблице и семейство
        /// </summary>
        public ChCategories Categories { get; private set; }

        /// <summary>
        /// Физические свойства простого вещества
        /// </summary>
        public ChProperties Properties { get; private set; }

        /// <summary>
        /// Изотопы, для которых задана концентрация
        /// </summary>
        public IEnumerable<Iso> IsotopicComposition
        {
            get { return _concentrations.Keys; }
        }

        /// <summary>
        /// Виды радиоактивности изотопов состава
        /// </summary>
        public ActivityType ActivityType
        {
            get { return _concentrations.Where(kvp => kvp.Value > 0).Aggregate(ActivityType.Undefined, (t, kvp) => t | kvp.Key.ActivityType); }
        }

        #endregion

        #region Статические методы

        /// <summary>
        /// Стандартный элемент (общий экземпляр) или null, если данных по элементу нет
        /// </summary>
        public static Ch GetStandard(ChId chId)
        {
            Ch ch;
            return Standard.TryGetValue(chId, out ch) ? ch : null;
        }

        /// <summary>
        /// Элемент по символу ("Fe"; "D" и "T" - изотопы водорода)
        /// </summary>
        public static bool Parse(string str, out Ch ch)
        {
            ch = null;
            if (string.IsNullOrEmpty(str))
                return false;
            str = str.Trim();
            var standard = str == "D" ? D : str == "T" ? T : null;
            ChId chId;
            if (standard == null && str.Length > 0 && char.IsUpper(str[0]) && str.Skip(1).All(char.IsLower) && Enum.TryParse(str, out chId))
                standard = GetStandard(chId);
            if (standard == null)
                return false;
            ch = (Ch)standard.Clone();
            return true;
        }

        public static explicit operator Ch(string str)
        {
            Ch ch;
            Parse(str, out ch);
            return ch;
        }

        /// <summary>
        /// Чтение periodic.xml из папки сборки
        /// </summary>
        private static Dictionary<ChId, Ch> LoadStandard()
        {
            var result = new Dictionary<ChId, Ch>();
            var path = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Ch).Assembly.CodeBase).LocalPath) ?? string.Empty, PeriodicFileName);
            if (!File.Exists(path))
            {
                LogManager.Log(LogLevel.Error, string.Format("не найден файл данных химических элементов {0}", path), LogDomain.Chemistry);
                return result;
            }
            foreach (var x in XDocument.Load(path).Root.Elements("Ch"))
            {
                ChId chId;
                if (!Enum.TryParse((string)x.Attribute("Id"), out chId))
                    continue;
                var categories = new ChCategories((int)x.Attribute("IntPeriod"), (int)x.Attribute("IntGroup"),
                    (int)x.Attribute("RuPeriod"), (int)x.Attribute("RuGroup"), (int?)x.Attribute("Offset") ?? 0);
                var ch = new Ch(chId, (double)x.Attribute("AeMass"), (string)x.Attribute("Label"), categories) { IsCustom = false };
                ch.Properties.Density = (double?)x.Attribute("Density");
                result.Add(chId, ch);
            }
            return result;
        }

        /// <summary>
        /// Один элемент из нескольких его вхождений в формулу ("HDO", "C{13:1}H3COOH"): массовые доли изотопов взвешены
        /// по массе атомов каждого вхождения (вхождение без изотопного состава - природная смесь), атомная масса - средняя на атом
        /// </summary>
        internal static Ch Merge(IList<KeyValuePair<Ch, double>> occurrences)
        {
            var first = occurrences[0].Key;
            if (occurrences.All(atom => atom.Key.Equals(first)))
                return first;
            var mass = occurrences.Sum(atom => atom.Value * atom.Key.AeMass);
            var ch = new Ch(first.ChId) { AeMass = mass / occurrences.Sum(atom => atom.Value) };
            foreach (var iso in occurrences.SelectMany(atom => atom.Key.IsotopicComposition).Distinct().ToList())
                ch._concentrations.Add(iso, occurrences.Sum(atom => atom.Value * atom.Key.AeMass * atom.Key.GetConcentration(iso)) / mass);
            return ch;
        }

        #endregion

        #region Изотопный состав

        /// <summary>
        /// Концентрация (массовая доля) изотопа в элементе
        /// </summary>
        public double GetConcentration(Iso iso)
        {
            double value;
            return iso != null && _concentrations.TryGetValue(iso, out value) ? value : 0;
        }

        /// <summary>
        /// Задать концентрацию (массовую долю) изотопа этого элемента
        /// </summary>
        public void SetConcentration(Iso iso, double value)
        {
            if (iso == null || iso.ChId != ChId)
                return;
            _concentrations[iso] = value;
            UpdateAeMass();
            OnIsotopicConcentrationsUpdating(iso);
        }

        /// <summary>
        /// Скопировать изотопный состав (и атомную массу) другого элемента
        /// </summary>
        public void SetConcentration(Ch ch)
        {
            _concentrations.Clear();
            foreach (var kvp in ch._concentrations)
                _concentrations.Add(kvp.Key, kvp.Value);
            AeMass = ch.AeMass;
            OnIsotopicConcentrationsUpdating(null);
        }

        /// <summary>
        /// Нормировать концентрации изотопов на единицу
        /// </summary>
        public void AlignConcentrations()
        {
            var sum = _concentrations.Values.Sum();
            if (sum <= 0)
                return;
            foreach (var iso in _concentrations.Keys.ToList())
                _concentrations[iso] /= sum;
            UpdateAeMass();
            OnIsotopicConcentrationsUpdating(null);
        }

        /// <summary>
        /// Вернуть стандартный изотопный состав (природный; для дейтерия и трития - чистый изотоп)
        /// </summary>
        public void SetStandardIsotopicConcentrations()
        {
            var standard = new[] { D, T }.FirstOrDefault(ch => ch.Key == Key) ?? GetStandard(ChId);
            if (standard != null)
                SetConcentration(standard);
        }

        public bool Contains(Iso iso)
        {
            return iso != null && _concentrations.ContainsKey(iso);
        }

        public bool Contains(ChId chId, int a, int level = 0)
        {
            return chId == ChId && _concentrations.Keys.Any(iso => iso.A == a && iso.Level == level);
        }

        /// <summary>
        /// Атомная масса по изотопному составу: массовые доли изотопов, остаток - с атомной массой элемента
        /// </summary>
        private void UpdateAeMass()
        {
            var sum = _concentrations.Values.Sum();
            var rest = Math.Max(0, 1 - sum);
            var moles = _concentrations.Where(kvp => kvp.Key.AeMass > 0).Sum(kvp => kvp.Value / kvp.Key.AeMass) + (_baseAeMass > 0 ? rest / _baseAeMass : 0);
            AeMass = moles > 0 ? (sum + rest) / moles : _baseAeMass;
        }

        private void OnIsotopicConcentrationsUpdating(Iso iso)
        {
            var handler = IsotopicConcentrationsUpdating;
            if (handler != null)
                handler(this, iso);
        }

        #endregion

        /// <summary>
        /// Копия элемента с изотопным составом (без владельца и подписчиков)
        /// </summary>
        public object Clone()
        {
            var ch = new Ch(ChId, _baseAeMass, Label, Categories) { Properties = Properties, IsCustom = IsCustom, AeMass = AeMass };
            foreach (var kvp in _concentrations)
                ch._concentrations.Add(kvp.Key, kvp.Value);
            return ch;
        }

        /// <summary>
        /// Элементы равны при равных ядрах и одинаковом изотопном составе
        /// </summary>
        public override bool Equals(Nucleus that)
        {
            if (!base.Equals(that))
                return false;
            var ch = that as Ch;
            if (ch == null || ReferenceEquals(ch, this))
                return true;
            double value;
            return ch._concentrations.Count == _concentrations.Count
                && _concentrations.All(kvp => ch._concentrations.TryGetValue(kvp.Key, out value) && value.AEquals(kvp.Value));
        }

        public override string ToString()
        {
            return Id;
        }
    }

    /// <summary>
    /// Физические свойства простого вещества (из periodic.xml)
    /// </summary>
    public class ChProperties
    {
        /// <summary>
        /// Плотность, г/см3
        /// </summary>
        public double? Density { get; set; }
    }
}
