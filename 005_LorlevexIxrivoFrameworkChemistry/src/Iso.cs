using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Нуклид (изотоп химического элемента, с уровнем изомерного состояния).
    /// Ядерные данные (атомная масса, период полураспада, энергия и вероятности каналов распада) даёт библиотека
    /// распада через <see cref="DecayIsotopeHelper"/>; без неё атомная масса равна массовому числу, а нуклид считается стабильным.
    /// </summary>
    public class Iso : Nucleus, IGetRadioactivityType
    {
        #region Виды данных библиотеки распада (decayData)

        /// <summary> Период полураспада, с </summary>
        private const int TipHalfLife = 0;
        /// <summary> Атомная масса, а.е.м. </summary>
        private const int TipAeMass = 1;
        /// <summary> Энергия альфа-, бета- и гамма-излучения на один распад, эВ </summary>
        private static readonly int[] TipEnergies = { 2, 3, 4 };
        /// <summary> Вероятность канала распада: 10 + номер разряда вида распада в <see cref="DecayType"/> </summary>
        private const int TipDecayProbability = 10;

        #endregion

        private const DecayType AlphaDecays = DecayType.Alpha | DecayType.BetaMinusAndAlpha | DecayType.BetaMinusAndNeutronAndAlpha | DecayType.BetaPlusAndAlpha;
        private const DecayType GammaDecays = DecayType.Gamma | DecayType.IsomericTransition;
        private const DecayType BetaDecays = DecayType.All & ~(DecayType.Alpha | GammaDecays);

        private static IDictionary<ChId, IEnumerable<Iso>> _trackingMap;

        /// <summary>
        /// Вероятности каналов распада
        /// </summary>
        private readonly Dictionary<DecayType, DecayInfo> _decays = new Dictionary<DecayType, DecayInfo>();

        private Iso(ChId chId, int a, int level, int index)
            : base(chId, GetAeMass(index, a))
        {
            A = a;
            Level = level;
            NeutronCount = a - ProtonCount;
            Key = ChHelper.GetKey(chId, a, level);
            Id = DecayIsotopeHelper.GetStandardString(chId, a, level);
            Label = Id;
            Index = index;
            IsCustom = index < 0;

            T05 = index < 0 ? 0 : DecayIsotopeHelper.Decay2GetIsotopeData(index, TipHalfLife);
            if (!(T05 > 0))
                T05 = double.PositiveInfinity;
            DecayEnergy = index < 0 ? 0 : DecayIsotopeHelper.Decay2GetIsotopeData(index, TipEnergies);
            if (index < 0)
                return;
            for (var bit = 0; (1 << bit) < (int)DecayType.All; bit++)
            {
                var probability = DecayIsotopeHelper.Decay2GetIsotopeData(index, TipDecayProbability + bit);
                if (probability > 0)
                    _decays.Add((DecayType)(1 << bit), new DecayInfo(probability));
            }
        }

        #region Свойства

        /// <summary>
        /// Номер нуклида в библиотеке распада (-1 - нет в библиотеке)
        /// </summary>
        internal int Index { get; private set; }

        /// <summary>
        /// Период полураспада, с (бесконечность - стабильный нуклид или нет данных)
        /// </summary>
        public double T05 { get; private set; }

        /// <summary>
        /// Постоянная распада, 1/с
        /// </summary>
        public double Lambda
        {
            get { return double.IsInfinity(T05) ? 0 : Math.Log(2) / T05; }
        }

        /// <summary>
        /// Энергия, выделяющаяся при одном распаде, эВ
        /// </summary>
        public double DecayEnergy { get; private set; }

        /// <summary>
        /// Виды радиоактивности по каналам распада
        /// </summary>
        public ActivityType ActivityType
        {
            get
            {
                var result = ActivityType.Undefined;
                foreach (var decayType in _decays.Keys)
                {
                    if ((AlphaDecays & decayType) != 0) result |= ActivityType.Alpha;
                    if ((BetaDecays & decayType) != 0) result |= ActivityType.Beta;
                    if ((GammaDecays & decayType) != 0) result |= ActivityType.Gamma;
                }
                return result;
            }
        }

        /// <summary>
        /// Отслеживаемые элементы: элементы, изотопы которых есть в библиотеке распада
        /// </summary>
        public static IDictionary<ChId, IEnumerable<Iso>> TrackingMap
        {
            get
            {
                return _trackingMap ?? (_trackingMap = Enum.GetValues(typeof(ChId)).Cast<ChId>()
                    .Where(chId => chId.Isotopes().Any()).ToDictionary(chId => chId, chId => chId.Isotopes()));
            }
        }

        #endregion

        /// <summary>
        /// Вероятность канала распада (для отдельного вида распада; для сочетаний видов - 0)
        /// </summary>
        public double GetDecayProbability(DecayType decayType)
        {
            DecayInfo decayInfo;
            return _decays.TryGetValue(decayType, out decayInfo) ? decayInfo.Value : 0;
        }

        /// <summary>
        /// Нуклид (один экземпляр на ключ, хранится в кэше изотопов)
        /// </summary>
        public static Iso Get(ChId chId, int a, int level = 0)
        {
            var iso = IsotopeCache.Instance.Read(chId, a, level);
            if (iso == null)
            {
                iso = new Iso(chId, a, level, DecayIsotopeHelper.Index(chId, ChHelper.GetKey(chId, a, level)));
                IsotopeCache.Instance.Write(iso);
            }
            return iso;
        }

        /// <summary>
        /// Нуклид из библиотеки по стандартной записи: "U235", "Am242m1" (допускается "U-235")
        /// </summary>
        public static bool Parse(string str, out Iso iso)
        {
            iso = null;
            if (string.IsNullOrEmpty(str))
                return false;
            var match = Regex.Match(str.Trim(), @"^([A-Z][a-z]{0,2})-?(\d{1,3})(?:m(\d))?$");
            ChId chId;
            if (!match.Success || !Enum.TryParse(match.Groups[1].Value, out chId))
                return false;
            iso = DecayIsotopeHelper.GetIsotope(chId, int.Parse(match.Groups[2].Value), match.Groups[3].Success ? int.Parse(match.Groups[3].Value) : 0);
            return iso != null;
        }

        /// <summary>
        /// Атомная масса из библиотеки распада, без неё - массовое число
        /// </summary>
        private static double GetAeMass(int index, int a)
        {
            var aeMass = index < 0 ? 0 : DecayIsotopeHelper.Decay2GetIsotopeData(index, TipAeMass);
            return aeMass > 0 ? aeMass : a;
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
