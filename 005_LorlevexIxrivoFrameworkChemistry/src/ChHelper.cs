using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.Units;
using Lorlevex.Ixrivo.Framework.Base.Units.Quantities;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Mathematics;
using NLog;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    public static class ChHelper
    {
        /// <summary>
        /// Получение русского перевода состояния для представления на интерфейсе
        /// </summary>
        public static string GetRuName(this AggregateState aggregateState)
        {
            switch (aggregateState)
            {
                case AggregateState.Undefined:
                    return "Неопределено или любое";
                case AggregateState.Gas:
                    return "Газообразное";
                case AggregateState.Liquid:
                    return "Жидкое";
                case AggregateState.Solid:
                    return "Твёрдое";
                default:
                    return aggregateState.ToString();
            }
        }

        #region Is-методы

        /// <summary>
        /// Является ли актинидом
        /// </summary>
        public static Boolean IsActinide(this Ch ch, ActinideType actinideType = ActinideType.Undefined)
        {
            if (actinideType == ActinideType.Undefined)
                return ch.Categories.Family.HasFlag(ChFamily.Actinide);
            else
                return ch.Categories.ActinideType == actinideType;
        }

        /// <summary>
        /// Является ли актинидом
        /// </summary>
        public static Boolean IsActinide(this ChId chId, ActinideType actinideType = ActinideType.Undefined)
        {
            return Ch.GetStandard(chId).IsActinide(actinideType);
        }

        /// <summary>
        /// Является ли актинидом
        /// </summary>
        public static Boolean IsActinide(this Iso iso, ActinideType actinideType = ActinideType.Undefined)
        {
            return iso.ChId.IsActinide(actinideType);
        }

        #endregion

        #region Filter-методы

        /// <summary>
        /// Фильтрация химических элементов по семейству
        /// </summary>
        public static IEnumerable<Ch> Filter(this IEnumerable<Ch> elements, ChFamily chFamily)
        {
            return elements.Where(ch => ch.Categories.Family.HasFlag(chFamily));
        }

        /// <summary>
        /// Фильтрация химических элементов по семейству актинидов и подгруппе при необходимости
        /// </summary>
        public static IEnumerable<Ch> FilterActinides(this IEnumerable<Ch> elements,
            ActinideType actinideType = ActinideType.Undefined)
        {
            if (actinideType != ActinideType.Undefined)
                return elements.Where(ch => ch.Categories.ActinideType == actinideType);
            else
                return elements.Where(ch => ch.Categories.Family.HasFlag(ChFamily.Actinide));
        }

        /// <summary>
        /// Фильтрация химических элементов по признаку трекинга.
        /// </summary>
        public static IEnumerable<Ch> FilterTracking(this IEnumerable<Ch> elements)
        {
            return elements.Where(ch => Iso.TrackingMap.Keys.Contains(ch.ChId));
        }

        #endregion

        /// <summary>
        /// Получение русского перевода семейства для представления на интерфейсе
        /// </summary>
        public static string GetRuName(this ChFamily family)
        {
            switch (family)
            {
                case ChFamily.Undefined:
                    return "Неопределено";
                case ChFamily.Basic:
                    // Basic has no name of its own: after the switch it gives null. A value not
                    // listed (a combination of families) gives the joined names of its families.
                    break;
                case ChFamily.Alkaline:
                    return "Щелочные элементы";
                case ChFamily.AlkalineMetals:
                    return "Щелочные металлы";
                case ChFamily.AlkalineEarthMetals:
                    return "Щелочноземельные металлы";
                case ChFamily.TransitionMetals:
                    return "Переходные металлы";
                case ChFamily.BasicMetals:
                    return "Металлы";
                case ChFamily.SemiMetals:
                    return "Полуметаллы";
                case ChFamily.NonMetals:
                    return "Неметаллы";
                case ChFamily.Halogens:
                    return "Галогены";
                case ChFamily.InertGas:
                    return "Инертные газы";
                case ChFamily.Lanthanide:
                    return "Лантаноиды";
                case ChFamily.Actinide:
                    return "Актиноиды";
                case ChFamily.RereEarthElements:
                    return "Редкоземельные элементы";
            }
            // сочетание семейств (лантаноиды, актиноиды) - названия входящих семейств
            var names = Enum.GetValues(typeof(ChFamily)).Cast<ChFamily>()
                .Where(f => f != ChFamily.Undefined && f != family && family.HasFlag(f)).Select(GetRuName).Where(name => name != null).ToArray();
            return names.Length > 0 ? string.Join(", ", names) : null;
        }

        /// <summary>
        /// Определяет, содержит ли последовательность соединений вещество с указанным именем, удовлетворяющее условию.
        /// </summary>
        public static bool Contains(this IEnumerable<Compound> compounds, string compoundId,
            Predicate<Compound> predicate = null)
        {
            // With no predicate this is true if any compound has the id. The predicate is tested
            // only on compounds with a matching id.
            return compounds.Where(compound => compound.Id == compoundId).Any(compound => predicate == null || predicate(compound));
        }

        /// <summary>
        /// Получение первого химического элемента
        /// </summary>
        public static ChId GetFirstElement(this Compound compound)
        {
            if (compound == null)
                return ChId.Undefined;

            string strContent = compound.ChemicalContent;

            // загружаем в список наименование 

            string name = strContent[0].ToString();
            strContent = strContent.Substring(1);

            // Counts only the lowercase letters after the first character to form a symbol such as
            // "Fe". A capital letter or a digit ends the symbol.
            int counter = strContent.TakeWhile(c => Char.IsLetter(c) && Char.IsLower(c)).Count();

            if (counter != 0)
            {
                name += strContent.Substring(0, counter);
            }

            strContent = strContent.Substring(counter);

            // для строк с форматом '{*}'
            if (!string.IsNullOrEmpty(strContent) && strContent[0] == '{')
            {
                int index = strContent.IndexOf('}');
                name += strContent.Substring(0, index + 1);
            }
            var newChId = ChId.Undefined;
            // If the name does not parse, TryParse sets the value to default(ChId), not to the
            // Undefined set above.
            Enum.TryParse(name, out newChId);

            return newChId;
        }

        /// <summary>
        /// Загружает в состав словарь концентраций изотопов из файла Nuc
        /// </summary>
        /// <param name="map">загружаемая коллекция</param>
        /// <param name="path">путь к файлу nuc</param>
        /// <param name="errorStr">строка с ошибкой</param>
        public static bool LoadIsoPartsMapFromNucFile(this ICollection<KeyValuePair<Iso, double>> map, string path, out string errorStr)
        {
            errorStr = string.Empty;

            //проверка наличия такого файла
            if (!File.Exists(path))
            {
                errorStr = "Файл :" + path + "не найден";
                return false;
            }

            //читаем массив из файла
            var sr = new StreamReader(path);

            var loadedIsotopes = new List<Iso>();

            while (!sr.EndOfStream)
            {
                var temp = sr.ReadLine();
                // Blank and whitespace-only lines are skipped before splitting, so splitters[0]
                // always exists.
                if (string.IsNullOrEmpty(temp) || string.IsNullOrEmpty(temp.Trim()))
                    continue;

                //переносим считанные данные в словарь
                var splitters = temp.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                Iso iso;
                //проверка в словаре на наличие ключа (изотопа)
                if (!Iso.Parse(splitters[0], out iso))
                    continue;
                //проверка нет ли уже данных по этому изотопу
                //добавляем концентрацию в словарь

                double newValue;
                // The concentration is taken from the last column, whatever lies between. A bad
                // number stops the load with an error, but rows already added stay in the map.
                if (!double.TryParse(splitters.Last(), NumberStyles.Float, CultureInfo.InvariantCulture, out newValue))
                {
                    errorStr = string.Format("ошибка при загрузке изотопов из Nuc файла {0}.\n Строка: {1}", path, temp);
                    LogManager.Log(LogLevel.Error, errorStr);
                    return false;
                }

                // A duplicate isotope is logged and its later value ignored; the first value wins
                // and loading goes on.
                if (loadedIsotopes.Contains(iso))
                {
                    errorStr = string.Format("ошибка при загрузке изотопов из Nuc файла {0}.\n Дублирование данных по изотопу {1}. Строка: {2}", path, iso, temp);
                    LogManager.Log(LogLevel.Error, errorStr);
                    continue;
                }

                map.Add(new KeyValuePair<Iso, double>(iso, newValue));
                loadedIsotopes.Add(iso);
            }

            sr.Close();
            loadedIsotopes.Clear();

            // Checks the total map count, so a map that already held entries before the call
            // passes even if the file gave nothing.
            if (map.Count == 0)
            {
                errorStr = string.Format(@"ошибка при загрузке изотопов из Nuc файла {0}. Загружено 0 записей, возможно файл не соответствует формату.", path);
                LogManager.Log(LogLevel.Error, errorStr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Загрузка концентраций изотопов из экселевского файла
        /// </summary>
        public static bool LoadIsoPartsMapFromExcelFile(this ICollection<KeyValuePair<Iso, double>> map, string path, out string errorStr)
        {
            // Reads the first two columns from row 1 onward; the arguments are given positionally.
            var strArr = ExcelHelper.ReadRows(path, 1, 0, 1, out errorStr);

            if (strArr == null)
                return false;
            var loadedIsotopes = new List<Iso>();

            for (int i = 0; i < strArr.GetLength(0); i++)
            {
                Iso iso;
                // Unlike the Nuc loader, a bad isotope name here fails the whole load instead of
                // skipping the row.
                if (!Iso.Parse(strArr[i, 0], out iso))
                {
                    errorStr = string.Format("ошибка при загрузке изотопов из Excel файла {0}.\n Строка: {1} Столбец: 0", path, i);
                    LogManager.Log(LogLevel.Error, errorStr);
                    return false;
                }
                double newValue;

                if (!double.TryParse(strArr[i, 1], out newValue))
                {
                    errorStr = string.Format("ошибка при загрузке изотопов из Excel файла {0}.\n Строка: {1} Столбец: 1", path, i);
                    LogManager.Log(LogLevel.Error, errorStr);
                    return false;
                }

                if (loadedIsotopes.Contains(iso))
                {
                    errorStr = string.Format("ошибка при загрузке изотопов из Excel файла {0}.\n Дублирование данных по изотопу {1}. Строка: {2}", path, iso, i);
                    LogManager.Log(LogLevel.Error, errorStr);
                    continue;
                }

                map.Add(new KeyValuePair<Iso, double>(iso, newValue));
                loadedIsotopes.Add(iso);
            }

            return true;
        }

        /// <summary>
        /// Определяет, содержит ли последовательность соединений химический элемент, удовлетворяющий условию.
        /// </summary>
        public static bool Contains(this IEnumerable<Compound> compounds, ChId chId, Predicate<Ch> predicate = null)
        {
            return compounds.Select(compound => compound.Get(chId)).Any(ch => ch != null && (predicate == null || predicate(ch)));
        }

        /// <summary>
        /// Определяет, содержит ли последовательность соединений заданный изотоп
        /// </summary>
        public static bool Contains(this IEnumerable<Compound> compounds, Iso iso)
        {
            return compounds.Any(compound => compound.Contains(iso));
        }

        /// <summary>
        /// Определяет, содержит ли последовательность соединений химический элемент, изотоп которого удовлетворяет заданным условиям
        /// </summary>
        public static bool Contains(this IEnumerable<Compound> compounds, ChId chId, int a, int level = 0)
        {
            return compounds.Any(compound => compound.Contains(chId, a, level));
        }

        /// <summary>
        /// Определяет, содержит ли последовательность химических элементов заданный элемент по значению ID, удовлетворяющий условию.
        /// </summary>
        public static bool Contains(this IEnumerable<Ch> ie, ChId chId, Predicate<Ch> predicate = null)
        {
            return ie.Any(ch => ch.ChId == chId && (predicate == null || predicate(ch)));
        }

        /// <summary>
        /// Определяет, содержит ли последовательность химических элементов данный изотоп
        /// </summary>
        public static bool Contains(this IEnumerable<Ch> ie, Iso iso)
        {
            return ie.Any(ch => ch.Contains(iso));
        }

        /// <summary>
        /// Определяет, присутствует ли в последовательности элементов заданный элемент с заданным атомным номером
        /// </summary>
        public static bool Contains(this IEnumerable<Ch> ie, ChId chId, int a, int level = 0)
        {
            return ie.Any(ch => ch.Contains(chId, a, level));
        }

        #region Вспомогательные методы

        // Кодирует ChId, A и Level одним ключом
        internal static int GetKey(ChId chId, int a, int lvl = 0)
        {
            // Packs element, mass number and level into one int as chId*100000 + a*10 + lvl.
            // Example: chId 92, a 235, lvl 1 gives 9202351. Decoding is exact only while a < 10000
            // and lvl < 10; larger values spill into the next field.
            return (int)chId * 100000 + a * 10 + lvl;
        }

        // Разкодируем Key в ChId и A
        internal static void UnpackKey(int key, out ChId chId, out int a, out int lvl)
        {
            // Reverses GetKey: the quotient by 100000 is the element, and the remainder splits
            // into a (tens and up) and lvl (last digit). Example: 9202351 gives 92, 235 and 1.
            int temp = key / 100000;
            int temp2 = key % 100000;
            a = temp2 / 10;
            lvl = temp2 % 10;
            chId = (ChId)temp;
        }

        // Разкодируем Key в ChId и A
        internal static void ParseKey(int key, out ChId chId, out int a, out int lvl)
        {
            // Same decoding as UnpackKey, in a different order; the two must give equal results
            // for any key GetKey builds.
            lvl = key % 10;
            var id = key / 100000;
            chId = (ChId)id;
            a = (key - id * 100000) / 10;
        }

        #endregion Вспомогательные методы

        // Перечень только уникальных 'химических элементов'. Остальные отбрасываются
        public static IEnumerable<ChId> GetUniqueChemicalElements(this IEnumerable<IComponent> components,
            Predicate<ChId> predicate = null)
        {
            var result = new List<ChId>();
            foreach (var comp in components)
            {
                foreach (var id in comp.BasicElementalComposition)
                {
                    if (!result.Contains(id))
                        if (predicate == null || predicate(id))
                            result.Add(id);
                }
            }

            // Duplicates are removed by the Contains check, which is linear in the list, and the
            // result is sorted by descending ChId.
            return result.OrderByDescending(chId => chId);
        }

        /// <summary>
        /// Метод получения предельного по периоду полураспада изотопа
        /// </summary>
        /// <param name="chId">Идентификатор химического элемента</param>
        /// <returns>Наиболее долгоживущий изотоп</returns>
        public static Iso GetMaxLivingIsotope(ChId chId)
        {
            Iso result = null;
            foreach (var iso in IsotopeCache.Instance.GetIsotopes(chId))
            {
                // Keeps the first isotope among those with equal T05. Returns null if the element
                // has no cached isotopes.
                if (result == null || iso.T05 > result.T05)
                    result = iso;
            }

            return result;
        }

        #region Рассчет активности изотопов, Ch и Composition

        // Активность изотопа
        public static double ActivityOfGrammes(this Iso iso, double mGramme, ActivityType activityType = ActivityType.All)
        {
            //вычисляем число молекул в данной массе
            double molecules = iso.MoleculesInGrammes(mGramme);
            //вычисляем активность
            var activity = new Measure<Activity>(molecules * iso.Lambda, Activity.Becquerel);
            //вычисляем тип распадов
            DecayType decayType = GetDecayTypes(activityType);
            // Sums the branching probabilities of each decay mode selected by activityType. It is
            // capped at 1 because overlapping flags such as BetaMinusAndAlpha count under both
            // Alpha and Beta.
            double correction = 0;
            foreach (DecayType decay in Enum.GetValues(typeof(DecayType)))
            {
                if (decayType.HasFlag(decay))
                {
                    correction += iso.GetDecayProbability(decay);
                }
            }

            if (correction > 1)
                correction = 1;
            // Molecules times lambda gives decays per second in becquerels. The measure converts
            // that to curies before the branching share is applied.
            return activity.GetAmount(Activity.Curie) * correction;
        }

        private static DecayType GetDecayTypes(this ActivityType activityType)
        {
            // The result starts empty, so an ActivityType with no matching flag maps to Undefined.
            // All replaces the accumulated flags instead of adding to them.
            DecayType decayType = DecayType.Undefined;
            foreach (ActivityType act in Enum.GetValues(typeof(ActivityType)))
            {
                if (activityType.HasFlag(act))
                {

                    switch (act)
                    {
                        case ActivityType.Alpha:
                            // Mixed modes that emit an alpha are counted here as well as under
                            // Beta, so one decay can match both groups.
                            decayType |= DecayType.Alpha | DecayType.BetaMinusAndAlpha | DecayType.BetaMinusAndNeutronAndAlpha | DecayType.BetaPlusAndAlpha;
                            break;
                        case ActivityType.Beta:
                            decayType |= DecayType.BetaMinus | DecayType.BetaPlus
                                | DecayType.BetaMinusAndAlpha | DecayType.BetaMinusAndNeutron | DecayType.BetaMinusAnd2Neutron
                                | DecayType.BetaMinusAnd3Neutron | DecayType.BetaMinusAndNeutronAndAlpha | DecayType.BetaPlusAndAlpha
                                | DecayType.BetaMinusAndBetaMinus | DecayType.BetaPlusAndProton | DecayType.BetaPlusAnd2Proton;
                            break;
                        case ActivityType.Gamma:
                            decayType |= DecayType.Gamma | DecayType.IsomericTransition;
                            break;
                        case ActivityType.All:
                            decayType = DecayType.All;
                            break;
                    }
                }
            }
            return decayType;
        }

        // Активность изотопа
        public static double ActivityOfTonnes(this Iso iso, double mTonne, ActivityType activityType = ActivityType.All)
        {
            return iso.ActivityOfGrammes(mTonne * 1e6, activityType);
        }

        // Активность изотопа
        public static double ActivityOfKg(this Iso iso, double mKg, ActivityType activityType = ActivityType.All)
        {
            return iso.ActivityOfGrammes(mKg * 1e3, activityType);
        }

        // Активность химического элемента
        public static double ActivityOfGrammes(this Ch ch, double mGramme, ActivityType activityType = ActivityType.All)
        {
            // Each isotope gets the element mass scaled by its concentration. An element with no
            // isotopic composition contributes 0.
            return ch.IsotopicComposition.Any()
                ? ch.IsotopicComposition.Sum(iso => iso.ActivityOfGrammes(mGramme * ch.GetConcentration(iso), activityType))
                : 0;
        }

        // Активность химического элемента
        public static double ActivityOfTonnes(this Ch ch, double mTonne, ActivityType activityType = ActivityType.All)
        {
            return ch.ActivityOfGrammes(mTonne * 1e6, activityType);
        }

        // Активность химического элемента
        public static double ActivityOfKg(this Ch ch, double mKg, ActivityType activityType = ActivityType.All)
        {
            return ch.ActivityOfGrammes(mKg * 1e3, activityType);
        }

        // Рассчёт энерговыделения при распаде заданной массы изотопа
        public static double EnergyReleaseOfGrammes(this Iso iso, double mGramme, ActivityType activityType = ActivityType.All)
        {
            //вычисляем число молекул в данной массе
            double molecules = iso.MoleculesInGrammes(mGramme);
            //вычисляем энерговыделение
            var energy = new Measure<Energy>(molecules * iso.Lambda * iso.DecayEnergy, Energy.ElectronVolt);
            //вычисляем тип распадов
            DecayType decayType = GetDecayTypes(activityType);
            // Sums the branching probabilities as in ActivityOfGrammes, but without the cap at 1.
            // Combining Alpha and Beta can count mixed modes twice here.
            double correction = 0;
            foreach (DecayType decay in Enum.GetValues(typeof(DecayType)))
            {
                if (decayType.HasFlag(decay))
                {
                    correction += iso.GetDecayProbability(decay);
                }
            }

            // Molecules times lambda times the decay energy in eV gives eV per second, which is
            // converted to joules. Whether that is power depends on the units of Lambda.
            return energy.GetAmount(Energy.Joule) * correction;
        }

        // Рассчёт энерговыделения при распаде заданной массы изотопа
        public static double EnergyReleaseOfTonnes(this Iso iso, double mTonne, ActivityType activityType = ActivityType.All)
        {
            return iso.EnergyReleaseOfGrammes(mTonne * 1e6, activityType);
        }

        // Рассчёт энерговыделения при распаде заданной массы изотопа
        public static double EnergyReleaseOfKg(this Iso iso, double mKg, ActivityType activityType = ActivityType.All)
        {
            return iso.EnergyReleaseOfGrammes(mKg * 1e3, activityType);
        }

        // Рассчёт энерговыделения при распаде заданной массы хим. элемента
        public static double EnergyReleaseOfGrammes(this Ch ch, double mGramme, ActivityType activityType = ActivityType.All)
        {
            return ch.IsotopicComposition.Any()
                ? ch.IsotopicComposition.Sum(iso => iso.EnergyReleaseOfGrammes(mGramme * ch.GetConcentration(iso), activityType))
                : 0;
        }

        // Рассчёт энерговыделения при распаде заданной массы хим. элемента
        public static double EnergyReleaseOfTonnes(this Ch ch, double mTonne, ActivityType activityType = ActivityType.All)
        {
            return ch.EnergyReleaseOfGrammes(mTonne * 1e6, activityType);
        }

        // Рассчёт энерговыделения при распаде заданной массы хим. элемента
        public static double EnergyReleaseOfKg(this Ch ch, double mKg, ActivityType activityType = ActivityType.All)
        {
            return ch.EnergyReleaseOfGrammes(mKg * 1e3, activityType);
        }

        // Активность данного элмента
        public static double ActivityOfGrammes(this IGetSimpleElementalComposition comp, double mGramme, ActivityType activityType = ActivityType.All)
        {
            // Each element gets the total mass scaled by its part in the composition, then the
            // element activities are summed. An empty composition gives 0.
            return comp.ElementalComposition.Sum(ch => ch.ActivityOfGrammes(mGramme * comp.GetPart(ch.ChId), activityType));
        }

        // Активность данного элмента
        public static double ActivityOfTonnes(this IGetSimpleElementalComposition comp, double mTonne, ActivityType activityType = ActivityType.All)
        {
            // Converts tonnes to grammes at element level, so each call multiplies by 1e6 once.
            return comp.ElementalComposition.Sum(ch => ch.ActivityOfTonnes(mTonne * comp.GetPart(ch.ChId), activityType));
        }

        // Активность данного элмента
        public static double ActivityOfKg(this IGetSimpleElementalComposition comp, double mKg, ActivityType activityType = ActivityType.All)
        {
            return comp.ElementalComposition.Sum(ch => ch.ActivityOfKg(mKg * comp.GetPart(ch.ChId), activityType));
        }

        // Рассчёт энерговыделения при распаде заданной массы данного элмента
        public static double EnergyReleaseOfGrammes(this IGetSimpleElementalComposition comp, double mGramme, ActivityType activityType = ActivityType.All)
        {
            return comp.ElementalComposition.Sum(ch => ch.EnergyReleaseOfGrammes(mGramme * comp.GetPart(ch.ChId), activityType));
        }

        // Рассчёт энерговыделения при распаде заданной массы данного элмента
        public static double EnergyReleaseOfTonnes(this IGetSimpleElementalComposition comp, double mTonne, ActivityType activityType = ActivityType.All)
        {
            return comp.ElementalComposition.Sum(ch => ch.EnergyReleaseOfTonnes(mTonne * comp.GetPart(ch.ChId), activityType));
        }

        // Рассчёт энерговыделения при распаде заданной массы данного элмента
        public static double EnergyReleaseOfKg(this IGetSimpleElementalComposition comp, double mKg, ActivityType activityType = ActivityType.All)
        {
            return comp.ElementalComposition.Sum(ch => ch.EnergyReleaseOfKg(mKg * comp.GetPart(ch.ChId), activityType));
        }

        // Проверка, имеет ли компонент альфа-активность
        public static bool IsAlphaActive(this IGetRadioactivityType irt)
        {
            return irt.ActivityType.HasFlag(ActivityType.Alpha);
        }

        // Проверка, имеет ли компонент бета-активность
        public static bool IsBetaActive(this IGetRadioactivityType irt)
        {
            return irt.ActivityType.HasFlag(ActivityType.Beta);
        }

        // Проверка, имеет ли компонент гамма-активность
        public static bool IsGammaActive(this IGetRadioactivityType irt)
        {
            return irt.ActivityType.HasFlag(ActivityType.Gamma);
        }

        // Проверка, имеет ли компонент какой-либо из радиоактивностей
        public static bool IsActive(this IGetRadioactivityType irt)
        {
            return irt.ActivityType != ActivityType.Undefined;
        }

        #endregion Рассчет активности изотопов, Ch и Composition

        #region Конвертация состав

        // Пересчёт числа молекул в моли
        public static double MolesFromMoleculeCount(double moleculeCount)
        {
            // Divides by the Avogadro constant. Example: 6.022e23 molecules gives about 1 mole.
            return moleculeCount / Const.Na;
        }

        // Конвертация массы в молекулы
        public static double MoleculesInGrammes(this IAeMass aeMass, double mGrammes = 1)
        {
            // Mass divided by molar mass gives moles, which times Avogadro gives molecules.
            // Example: 235 g with AeMass 235 gives about 6.022e23. An AeMass of zero gives
            // infinity.
            return mGrammes * Const.Na / aeMass.AeMass;
        }

        // Получение молекулярной массы
        public static double MolarMass(this IAeMass aeMass)
        {
            return aeMass.AeMass;
        }

        // Массы из моль
        public static double MassOfMoles(this IAeMass aeMass, double moles)
        {
            return aeMass.AeMass * moles;
        }

        // Конвертация из молей в число молекул
        public static double MoleculesInMole(double moles = 1)
        {
            return moles * Const.Na;
        }

        // Конвертация массы в молы
        public static double MolesInGrammes(this IAeMass aeMass, double mGrammes = 1)
        {
            return mGrammes / aeMass.AeMass;
        }

        // Получение (идельного) объёма газа любого химического элемента (на сновании молей газа)
        public static double GetIdealGasVolume(double moles)
        {
            // Uses the molar volume of an ideal gas at standard conditions, about 22.414 per mole,
            // so the result is in litres. Example: 2 moles gives about 44.83.
            return moles * Const.Vm;
        }

        // Получение объёма газа любого химического элемента (на основании граммов вещества газа)
        public static double GetVolumeOfGrammes(this IAeMass aeMass, double mGrammes)
        {
            // Grammes over molar mass gives moles, times the molar volume. Example: 32 g with
            // AeMass 32 gives about 22.414.
            return Const.Vm * mGrammes / aeMass.AeMass;
        }

        #endregion Конвертация состав

        #region GetRandom методы

        /// <summary>
        /// A single shared Random instance; System.Random is not thread-safe, so calling it at the
        /// same time from several threads can corrupt its state.
        /// </summary>
        private static Random _random = new Random();

        /// <summary>
        /// Случайный химический элемент
        /// </summary>
        /// <param name="predicate">условие генерации</param>
        /// <returns>Случайный химический элемент</returns>
        public static Ch GetRandomCh(Predicate<Ch> predicate = null)
        {
            int i = 1;
            do
            {
                // генерация от 1 до 118 включительно
                var chId = (ChId)_random.Next(1, 119);
                var ch = Ch.GetStandard(chId);
                // A null standard element skips i++, so an id with no standard element does not
                // count toward the 1000 tries.
                if (ch == null) continue;
                if (predicate == null || predicate(ch))
                    return (Ch)ch.Clone();
                i++;
            }
            while (i <= 1000);

            return null;
        }

        /// <summary>
        /// Случайный элемент из изотопов
        /// </summary>
        /// <param name="predicate">условие генерации</param>
        /// <returns>Случайный изотоп</returns>
        public static Iso GetRandomIsotope(Predicate<Iso> predicate = null)
        {
            var ch = GetRandomCh();
            if (ch == null) return null;
            return GetRandomIsotope(ch.ChId, predicate);
        }

        /// <summary>
        /// Случайный элемент изотопа данного элемента
        /// </summary>
        /// <param name="chId">Идентификатор данного элемента</param>
        /// <param name="predicate">условие генерации</param>
        /// <returns>Случайный изотоп</returns>
        public static Iso GetRandomIsotope(ChId chId, Predicate<Iso> predicate = null)
        {
            int i = 1;
            do
            {
                var isotopes = DecayIsotopeHelper.Isotopes(chId).ToList();
                var count = isotopes.Count;
                // No isotopes gives null at once; otherwise at most about 1000 draws are tried
                // before null.
                if (count == 0) return null;
                if (count > 0)
                {
                    int index = _random.Next(0, count);
                    var iso = isotopes[index];
                    if (predicate == null || predicate(iso))
                        return iso;
                    i++;
                }

                if (i >= 1000)
                    break;
            }
            while (true);

            return null;
        }

        /// <summary>
        /// Генерация случайного состава 
        /// </summary>
        /// <returns></returns>
        public static Composition GetRandomComposition(
            bool generateIsotopicComposition = true,
            string id = null)
        {
            var composition = new Composition(id);

            double partsLeft = 1; // весовые доли в относительных единицах
            bool exitFlag = false; // выход по нормализации

            // выводим случайными величинами
            int i = 1;
            do
            {
                // получем случайный химический элемент
                var ch = GetRandomCh();
                if (ch == null || !DecayIsotopeHelper.Isotopes(ch.ChId).Any() ||
                    composition.Contains(ch.ChId))
                {
                    i++;
                    // Up to 100 rejected elements are allowed; after that the result can be an
                    // empty composition.
                    if (i >= 100)
                        break;
                    continue;
                }

                // изотопный состав в этом химическом элементе
                double partsLeftIso = 1; // выход по нормировке изотопного состава

                int j = 1;
                do
                {
                    // генерация изотопа
                    var iso = GetRandomIsotope(ch.ChId);
                    // если имеется в данном элементе, то заход заново
                    if (ch.Contains(iso))
                    {
                        j++;
                        if (j >= 100)
                            break;
                        continue;
                    }

                    // получение доли этого изотопа
                    double denominatorBase = _random.Next(1, 100);
                    // Next(1, 2) always returns 1, so isotopeShare is 1/n with n from 1 to 99.
                    double exponent = _random.Next(1, 2);

                    double isotopeShare = Math.Pow(denominatorBase, (-exponent));

                    // A share larger than what is left is redrawn without increasing j. When very
                    // little remains, this can loop for a long time.
                    if (isotopeShare - partsLeftIso > 0)
                        continue;

                    // записываем в само вещество

                    ch.SetConcentration(iso, isotopeShare);

                    // выводим из цикла
                    partsLeftIso = partsLeftIso - isotopeShare;
                    j++;
                }
                while (partsLeftIso > 0.001 && j < 100);

                // Rescales the isotope concentrations, since the loop can stop with part of the
                // total left over.
                ch.AlignConcentrations();

                double elementShare = 0; // доля состоящая из данного химического элемента
                do
                {
                    // формируем случайное число
                    double denominatorBase = _random.Next(1, 100);
                    // Exponent 1 or 2, so the share is 1/n or 1/n² with n from 1 to 99.
                    double exponent = _random.Next(1, 3);
                    elementShare = Math.Pow(denominatorBase, (-exponent));
                }
                while (elementShare - partsLeft > 0);

                composition.Add(ch, elementShare);

                // достигли выхода по пропорции
                partsLeft = partsLeft - elementShare;
                // Stops once less than 0.001 of the total is left; NormalizeParts then scales the
                // parts to the full amount.
                if (partsLeft < 0.001)
                    exitFlag = true;
            }
            while (!exitFlag);

            // по завершении нормализуем парты композиции
            composition.NormalizeParts();

            return composition;
        }

        #endregion GetRandom методы

        #region Методы GetSpecified

        /// <summary>
        /// Проверяет, что это компонент типа компаунд
        /// </summary>
        /// <param name="component">Компонент, который нужно проверить</param>
        /// <param name="phase">Агрегатное состояние</param>
        /// <returns></returns>
        public static bool IsCompound(this IComponent component, Phase phase = null)
        {
            // A null phase matches any phase; otherwise only the component type decides.
            var check = (phase == null || component.Phase == phase);
            return component.ComponentType == ComponentType.Compound && check;
        }

        /// <summary>
        /// Проверяет, что это компонент типа компаунд
        /// </summary>
        /// <param name="component">Компонент, который нужно проверить</param>
        /// <param name="compoundId">ID соединения</param>
        /// <returns></returns>
        public static bool IsCompound(this IComponent component, string compoundId)
        {
            return component.ComponentType == ComponentType.Compound && component.Id == compoundId;
        }

        /// <summary>
        /// Проверяет, что это компонент типа композиция
        /// </summary>
        /// <param name="component">Компонент, который нужно проверить</param>
        /// <param name="phase">Агрегатное состояние</param>
        /// <returns></returns>
        public static bool IsComposition(this IComponent component, Phase phase = null)
        {
            var check = (phase == null || component.Phase == phase);
            return component.ComponentType == ComponentType.Composition && check;
        }

        /// <summary>
        /// Проверяет, что это компонент типа Тип продукции (ProductType)
        /// </summary>
        /// <param name="component">Компонент, который нужно проверить</param>
        /// <param name="phase">Агрегатное состояние</param>
        /// <returns></returns>
        public static bool IsProductType(this IComponent component, Phase phase = null)
        {
            var check = (phase == null || component.Phase == phase);
            return component.ComponentType == ComponentType.ProductType && check;
        }

        /// <summary>
        /// Проверяет, что компонент имеет заданное агрегатное состояние
        /// </summary>
        /// <param name="component">Компонент, который проверяется</param>
        /// <param name="aggregateState">Агрегатное состояние</param>
        /// <param name="predicate">Условия проверки, атрибут не является обязательным, поскольку ряд компонентов по умолчанию имеют заданное значение</param>
        /// <returns></returns>
        public static bool IsAggregateState(this IComponent component, AggregateState aggregateState, Predicate<IComponent> predicate = null)
        {
            return component.AggregateState == aggregateState && (predicate == null || predicate(component));
        }

        /// <summary>
        /// Проверяет, что компонент имеет твёрдое состояние, атрибут predicate if не является обязательным, поскольку ряд компонентов по умолчанию имеют заданное значение
        /// </summary>
        /// <param name="component">Компонент, который проверяется</param>
        /// <param name="predicate">Условия проверки</param>
        /// <returns></returns>
        public static bool IsSolid(this IComponent component, Predicate<IComponent> predicate = null)
        {
            return component.IsAggregateState(AggregateState.Solid, predicate);
        }

        /// <summary>
        /// Проверяет, что компонент имеет жидкое состояние, атрибут predicate if не является обязательным, поскольку ряд компонентов по умолчанию имеют заданное значение
        /// </summary>
        /// <param name="component">Компонент, который проверяется</param>
        /// <param name="predicate">Условия проверки</param>
        /// <returns></returns>
        public static bool IsLiquid(this IComponent component, Predicate<IComponent> predicate = null)
        {
            return component.IsAggregateState(AggregateState.Liquid, predicate);
        }

        /// <summary>
        /// Проверяет, что компонент имеет газообразное состояние, атрибут predicate if не является обязательным, поскольку ряд компонентов по умолчанию имеют заданное значение
        /// </summary>
        /// <param name="component">Компонент, который проверяется</param>
        /// <param name="predicate">Условия проверки</param>
        /// <returns></returns>
        public static bool IsGas(this IComponent component, Predicate<IComponent> predicate = null)
        {
            return component.IsAggregateState(AggregateState.Gas, predicate);
        }

        /// <summary>
        /// Проверяет, что это компонент имеет указанную фазу
        /// </summary>
        /// <param name="component">Компонент, который проверяется</param>
        /// <param name="phase">Проверяемая фаза</param>
        /// <param name="predicate">Условия</param>
        /// <returns></returns>
        public static bool IsPhase(this IComponent component, Phase phase, Predicate<IComponent> predicate = null)
        {
            return component.Phase == phase && (predicate == null || predicate(component));
        }

        #endregion Методы GetSpecified
    }
}
