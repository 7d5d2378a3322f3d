using System;
using System.Collections.Generic;
using System.Linq;
using Lorlevex.TeDy.Database.EDM;
using Lorlevex.TeDy.Database.Properties;
using Lorlevex.TeDy.Base;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Chemistry;
using System.Data.Entity.Core.Objects;
using System.IO;

namespace Lorlevex.TeDy.Database
{
    /// <summary>
    /// Обеспечивает доступ к данным в источнике и кэширование данных
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// Получает механизм работы с .edmx файлом, содержащем термические данные
        /// </summary>
        internal ThermoPropertyEntities ThermoEntities;

        private Cache<bool> _containsThermDataCache;
        private Cache<List<ThermData>> _getThermDataCache;
        private Cache<List<Substances>> _getSubstancesCache;
        private bool _allowCache;

        private DataManager() { }

        /// <summary>
        /// There is one shared instance. Initialize can be called again to switch it to another
        /// database file.
        /// </summary>
        public static DataManager Instance = new DataManager();

        /// <summary>
        /// Пепречитывает источник данных
        /// </summary>
        /// <param name="dbPath">Путь к файлу БД</param>
        /// <returns>Возвращает значение, которое свидетельствует о том, 
        /// была ли выполнена перезагрузка или нет.</returns>
        public bool Initialize(string dbPath)
        {
            // These early returns leave the current state untouched. A failed call keeps any
            // connection opened earlier, and IsInitialized stays as it was.
            if (String.IsNullOrEmpty(dbPath) || !File.Exists(dbPath))
                return false;

            if (!Util.CheckLicenсe())
                return false;

            // This is an Entity Framework connection string. The model metadata comes from
            // resources embedded in the assembly, the provider is SQLite, and the file path goes
            // inside the inner quotes.
            var metadata = String.Format(@"metadata=res://*/EDM.ThermoProperties.csdl|res://*/EDM.ThermoProperties.ssdl|res://*/EDM.ThermoProperties.msl;provider=System.Data.SQLite;provider connection string=""data source={0}""", dbPath);

            try
            {
                ThermoEntities = new ThermoPropertyEntities(metadata);
                // These properties are typed as IEnumerable, so LINQ over them below uses
                // Enumerable in memory rather than SQL. That is why plain Predicate delegates can
                // be used in the filters.
                PhaseSource = ThermoEntities.PhaseState;
                PolinomHcSource = ThermoEntities.PolinomHc;
                RefersSource = ThermoEntities.Refers;
                SourceInformSource = ThermoEntities.SourceInform;
                SubstPhaseR0Source = ThermoEntities.SubstPhaseR0;
                SubstancesSource = ThermoEntities.Substances;
                ThermDataSource = ThermoEntities.ThermData;
                UnitsSource = ThermoEntities.Units;
                // This flag is set last, so it only becomes true after the context and every
                // entity set have been assigned.
                IsInitialized = true;
            }
            catch (Exception ex)
            {
                LogManager.Log(ex, Resources.DMSetBasePathEx, LogDomain.Database);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Возвращает значение, которое свидетельствует о том, инициализировано ли подключение к базе данных
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Возвращает или устанавливает значение, которое свидетельствует о том, используется ли кэширование
        /// Если устанавливается значение False, то текущий кэш очищается
        /// </summary>
        public bool AllowCache
        {
            get
            {
                return _allowCache;
            }
            set
            {
                _allowCache = value;
                // Turning caching on creates the caches only once, and existing entries survive
                // repeated enabling. Turning it off clears the entries but keeps the cache
                // objects.
                if (value)
                    InitCache();
                else
                    ClearCache();
            }
        }
        private void InitCache()
        {
            // The three caches are always created together, so checking one is enough.
            if (_containsThermDataCache == null)
            {
                _containsThermDataCache = new Cache<bool>();
                _getThermDataCache = new Cache<List<ThermData>>();
                _getSubstancesCache = new Cache<List<Substances>>();
            }
        }

        /// <summary>
        /// Очищает кэш целиком
        /// </summary>
        /// <param name="gcCollect">Выполнить сборку мусора</param>
        public void ClearCache(bool gcCollect = false)
        {
            // Кэши создаются только при первом включении кэширования
            _containsThermDataCache?.Clear();
            _getThermDataCache?.Clear();
            _getSubstancesCache?.Clear();
            // A forced collection frees the dropped cached lists right away rather than at the
            // next natural collection.
            if (gcCollect)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Обеспечивает считывание формул веществ из источника данных
        /// <para /> Внимание! <see cref="GetFormulas"/> получает ТОЛЬКО формулы из источника данных. Понятие "Доступна" в данном контектсте не 
        /// применимо!
        /// </summary>
        /// <param name="addPhase">Добавлять ли наименования возможных агрегатных состояний вещества в возвращаемые значения к его формуле</param>
        /// <param name="format">Формат форматирования определенных агрегатных состояний вещества к формуле, оставьте пустым или как есть - "{0} {1}"
        ///  обозначает [Формула] [Наименование агрегатного состояния], можно задавать такие складки как - "{0} ({1})" или "[{0} {1}]"</param>
        /// <param name="predicate">Критерии отбора веществ в выходных данных</param>
        /// <returns>Возвращает перечень формул веществ</returns>
        /// <exception cref="System.ArgumentException">Exception is thrown when <paramref name="format"/> is empty.</exception>
        /// <exception cref="System.Exception">Возникает, когда подключение к базе данных не инициализировано</exception>
        public IEnumerable<string> GetFormulas(bool addPhase = true, string format = "{0} ({1})", Predicate<Substances> predicate = null)
        {
            // ThrowNotInitializedException always throws, so the method never continues without a
            // connection.
            if (!IsInitialized)
                ThrowNotInitializedException();
            // The format is checked only when phase names are added; without them it is never
            // used.
            if (addPhase && String.IsNullOrEmpty(format))
                throw new ArgumentException("format");
            List<string> retVal = new List<string>();
            List<int> phaseIds = new List<int>();
            IEnumerable<Substances> substanceSource;
            if (predicate == null)
                substanceSource = SubstancesSource;
            else
                substanceSource = SubstancesSource.Where(s => predicate.Invoke(s));
            try
            {
                // The merge option affects only queries that run while it is set, so it is changed
                // before enumeration. The finally block restores AppendOnly even if enumeration
                // fails.
                ThermoEntities.Substances.MergeOption = MergeOption.NoTracking;
                foreach (var substance in substanceSource)
                {
                    string currentFormula = substance.Formula;
                    if (addPhase)
                    {
                        phaseIds.Clear();
                        // phaseIds is read lazily as each ThermData row is enumerated, so a phase
                        // added inside the loop hides later rows of the same phase. For example,
                        // rows in phases 1, 1, 2 produce two strings, such as "Fe (gas)" once per
                        // phase.
                        foreach (var td in substance.ThermData.Where(td => !phaseIds.Contains(td.PhaseId)))
                        {
                            retVal.Add(String.Format(format, currentFormula, td.PhaseState.PhaseName));
                            phaseIds.Add(td.PhaseId);
                        }
                    }
                    else
                        retVal.Add(currentFormula);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. The caller gets whatever formulas were
                // collected before the failure.
                LogManager.Log(ex, String.Format("{0} DataManager.GetFormulas({1},{2},{3})", Resources.DMGetFormulasEx,addPhase,Util.GetStrName(format),Util.GetStrName(predicate)), LogDomain.Database);
            }
            finally
            {
                ThermoEntities.Substances.MergeOption = MergeOption.AppendOnly;
            }
            return retVal;
        }

        /// <summary>
        /// предоставляет информацию о веществах, которые удовлетворяют условию указанного предиката и 
        /// данные которых содержатся в указанных источниках <paramref name="sources"/>
        /// </summary>
        /// <param name="predicate">Предикат</param>
        /// <param name="sources">Источники данных</param>
        /// <returns>Перечень найденных веществ</returns>
        public IEnumerable<Substances> GetSubstances(Predicate<Substances> predicate, params LiterarySource[] sources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();
            List<Substances> list = new List<Substances>();
            if (sources == null)
            {
                list.AddRange(SubstancesSource.Where(s => predicate.Invoke(s)));
            }
            else
            {
                IEnumerable<int> sourceIds = sources.Select(ls => ls.Id);
                // With an empty sources array, sourceIds is empty and the result is empty. Only an
                // explicit null skips the source filter.
                list.AddRange(SubstancesSource.Where(s => predicate.Invoke(s) && s.ThermData.Any(td => sourceIds.Contains(td.SourceId))));
            }
            return list;
        }

        /// <summary>
        /// Применяет функцию к веществам, 
        /// найденным по формуле <paramref name="formula"/> и имеющим данные в 
        /// фазе <paramref name="phaseName"/>.
        /// <para />Каждый раз функция выполняется для уникальной пары 
        /// "вещество","источник", где вещество это найденное вещество, источник - 
        /// найденный источник из <paramref name="sources"/>.
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого значения</typeparam>
        /// <param name="formula">Формула, по которой предоставляется информация о веществах</param>
        /// <param name="sources">Источники данных</param>
        /// <param name="func">Функция, которая выполняется для проверенных уникальных пар "вещество","источник". <br />Первый параметр:
        /// вещество;<br />Второй параметр: источник из списка <paramref name="sources"/>.<br />Возвращаемое значение - объект произвольного 
        /// типа, например, для <typeparamref name="T"/>, равному Tuple{Substances,LiterarySource,<see cref="PhaseState"/>}
        /// возвращаемое значение будет содержать уникальную комбинацию из вещества, источника и наименования 
        /// агрегатного состояния вещества.</param>
        /// <param name="phaseName">Наименование агрегатного состояния вещества</param>
        /// <returns>Результат применения функции <paramref name="func"/></returns>
        /// <example>
        /// Код:
        /// <code>
        /// var substancesPhaseLitSource = db.GetSubstancesAndApplyFunc("Fe"
        ///                                         , db.GetLiterarySources(null)
        ///                                         , (s, ls) => ls.Name != ls.Units.Name ? Resources.AppQuerySearchUnitsNameMapping.Replace("%n%", ls.Name).Replace("%u%", ls.Units.Name) : ls.Name
        ///                                         , "газ");
        /// </code>
        /// Результат:
        /// [$ТД_1, $ТД_2]
        /// Вывод:
        /// Для вещества Fe, у которого фазовое состояние == "газ" будут взяты ВСЕ источники и по каждому будет проверен факт наличия в данном 
        /// источнике термических данных для данного вещества. При положительном результате - будет вызвана функция, которая возвращает наименование 
        /// источника данных. В результате мы получаем список всех источников для вещества Fe с фазовым состоянием "газ".
        /// </example>
        public IEnumerable<T> GetSubstancesAndApplyFunc<T>(string formula, IEnumerable<LiterarySource> sources, Func<Substances, LiterarySource, T> func, string phaseName = null)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();
            List<T> retVal = new List<T>();
            var substances = SubstancesSource.Where(s => s.Formula == formula);
            // ToDictionary throws ArgumentNullException when sources is null and ArgumentException
            // when two sources share an Id.
            Dictionary<int, LiterarySource> sourceDict = sources.ToDictionary(s => s.Id);
            foreach (Substances substance in substances)
            {
                List<int> processedSources = new List<int>();
                IEnumerable<ThermData> thermSource = substance.ThermData;
                if (!String.IsNullOrEmpty(phaseName))
                    thermSource = thermSource.Where(td => td.PhaseState.PhaseName == phaseName);
                foreach (ThermData thermData in thermSource)
                {
                    int litId = thermData.SourceId;
                    // func is called once per (substance, source) pair. Sources not in the given
                    // collection are skipped, even when the substance has data in them.
                    if (!processedSources.Contains(litId) && sourceDict.ContainsKey(litId))
                    {
                        retVal.Add(func.Invoke(substance, sourceDict[litId]));
                        processedSources.Add(litId);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Проверяет, содержит ли база вещество, определенное по хим. формуле <paramref name="formula"/> в фазовом состоянии <paramref name="phaseName"/>
        /// как минимум 1 термическое значение в ОДНОМ из источников <paramref name="literarySources"/> (если источники задавать, к примеру, для 
        /// проверки какой-либо доступности вещества в различных источниках данных)
        /// </summary>
        /// <param name="formula">Формула, в соответствии с которой будет производиться поиск</param>
        /// <param name="phaseName">Фаза, в соответствии с которой будет производиться поиск термических данных об искомом веществе</param>
        /// <param name="literarySources">Перечень источников, по которым будет проводиться проверка</param>
        /// <returns>
        /// True - база содержит хотя бы 1 термическое значение для указанного вещества в ОДНОМ из указанных источников при указанном фазовом состоянии.
        /// False, appropriately.
        /// </returns>
        public bool ContainsThermData(string formula, string phaseName = null, params LiterarySource[] literarySources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();
            if (String.IsNullOrEmpty(formula))
                throw new ArgumentNullException("formula");

            // thisCache is non-null only when caching was on at this point, and every write below
            // is guarded by the same check.
            CacheObj<bool> thisCache = null;
            if (AllowCache)
            {
                CacheObj<bool> res = _containsThermDataCache.Find(formula, phaseName, literarySources);
                if (res != null)
                    return res.Result;
                // The entry is created before the query runs. Each return path below sets its
                // Result when caching is on, so a later Find returns the computed value.
                thisCache = _containsThermDataCache.CreateNewItem(formula, phaseName, literarySources);
            }

            // ToList runs the filter once, so Any and the loops below do not enumerate the whole
            // table again.
            var substances = SubstancesSource.Where(s => s.Formula == formula).ToList();
            if (!substances.Any())
            {
                if (AllowCache)
                    thisCache.Result = false;
                return false;
            }

            // Null is the only value that means "no source filter". With params, a call without
            // sources passes an empty array. Then litIds is empty, no row matches, and the result
            // is false.
            if (literarySources == null)
            {
                if (!String.IsNullOrEmpty(phaseName)) //источников нет, но фаза указана
                {
                    foreach (var substance in substances)
                    {
                        // A substance without such rows passes on to the next one with this
                        // formula; the same holds for the two loops below.
                        bool flag = substance.ThermData.Any(td => td.PhaseState.PhaseName == phaseName);
                        if (!flag)
                            continue;
                        if (AllowCache)
                            thisCache.Result = flag;
                        return flag;
                    }
                }
                else //источников нет, фаза не указана, но все остальное есть
                {
                    // With neither sources nor phase, the mere existence of the formula gives
                    // true, even when the substance has no thermal data rows.
                    if (AllowCache)
                        thisCache.Result = true;
                    return true;
                }
            }
            else //есть все
            {
                //идентификаторы всех доступных источников
                IEnumerable<int> litIds = literarySources.Select(ls => ls.Id);
                if (!String.IsNullOrEmpty(phaseName)) // идентификаторы и фаза указаны
                {
                    foreach (var substance in substances)
                    {
                        //если есть хотя бы 1 свойство, элемент которого содержится в итоткой выборке, то успех
                        bool flag = substance.ThermData.Any(td => litIds.Contains(td.SourceId) && td.PhaseState.PhaseName == phaseName);
                        if (!flag)
                            continue;
                        if (AllowCache)
                            thisCache.Result = flag;
                        return flag;
                    }
                }
                else //идентификаторы указаны, фаза не указана
                {
                    foreach (var substance in substances)
                    {
                        bool flag = substance.ThermData.Any(td => litIds.Contains(td.SourceId));
                        if (!flag)
                            continue;
                        if (AllowCache)
                            thisCache.Result = flag;
                        return flag;
                    }
                }
            }
            // ни у одного вещества с этой формулой нет подходящих значений
            if (AllowCache)
                thisCache.Result = false;
            return false;
        }

        /// <summary>
        /// Применяет функцию к веществам с формулами, содержащими конкретные множества ядер <paramref name="containsChs"/>
        /// <para />функция применяется для каждого найденного в источнике данных вещества
        /// </summary>
        /// <typeparam name="T">Тип возвращаемого значения</typeparam>
        /// <param name="containsChs">Множество ядер, входящее в возвращаемые значения</param>
        /// <param name="sources">Источники термических данных</param>
        /// <param name="func">Функция, которая применяется к веществам с указанным множеством ядер</param>
        /// <param name="errorCollector">Коллекция, содержащая перечень ошибок в процессе разбора веществ из репозитария</param>
        /// <param name="useOnlyCurrentChs">Если true, то в выходные данные попадут по возможности именно те вещества, элементный состав которых совпадает 
        /// с указанными в <paramref name="containsChs"/>.
        /// <para />В случае, когда true, элементный состав полученных веществ (далее - gElementalComposition) равен по содержимому элементному составу 
        /// указанного вещества (далее - eElementalComposition)
        /// <br />иначе элементный состав полученных веществ (далее - gElementalComposition) будет содержать элементный состав указанного вещества (далее 
        /// - eElementalComposition) 
        /// + какие либо другие элементы
        /// Например:
        /// <br />Если в качестве containsChs указаны Co и O, то при true в результат будут включены только вещества Cо и О в то время как при false будут включены
        /// такие вещества, как C0, C0О, C0О2, C0О2H2 и т.д.
        /// </param>
        /// <returns>Результат выполнения функции <paramref name="func"/></returns>
        /// <example>
        /// Код:
        /// <code>
        /// ErrorCollector errors;
        /// IEnumerable container = db.GetSubstancesAndApplyFunc(new[]{ Ch.D, Ch.O },
        ///     db.GetLiterarySources(null),
        ///     (s, ls) => new
        ///     {
        ///         Name = s.Formula,
        ///         Formula = ls.Name == ls.Units.Name ? ls.Name : Resources.WorkDomainInvalidUnits.Replace("%n%", ls.Name).Replace("%u%", ls.Units.Name),
        ///         Id = ls.Id
        ///     }, 
        ///     out errors,
        ///     false);
        /// foreach (SomeType item in container)
        /// {
        ///     Console.WriteLine("{0} - {1} - {2}",item.Name,item.Formula,item.Id);
        /// }
        /// </code>
        /// Результат:
        /// <code>
        /// Вывод:
        /// D - 3243.5 - 1
        /// O2 - 3253.3 - 1		
        /// .. и т.д.
        /// Обратите внимание на "соседствующие" "D" и "О2", которые указаны выше в качестве примера.
        /// </code>
        /// </example>
        public IEnumerable<T> GetSubstancesAndApplyFunc<T>(IEnumerable<Ch> containsChs, IEnumerable<LiterarySource> sources, Func<Substances, LiterarySource, T> func, out ErrorCollector errorCollector, bool useOnlyCurrentChs = false)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();
            List<T> retVal = new List<T>();
            errorCollector = new ErrorCollector();
            var processedSubstanceIds = new List<int>(); //уже обработанные/просмотренные вещества
            List<Substances> containsSubstances = new List<Substances>();
            // The array lets the element set be enumerated several times without re-evaluating the
            // caller's sequence.
            Ch[] chArray = (containsChs as Ch[] ?? containsChs.ToArray());
            Compound comp = null;
            foreach (var id in Util.GetChIds(chArray))
            {
                // The Where is evaluated lazily, so the processedSubstanceIds check runs as each
                // row is reached. IDs added further down in this loop therefore filter later rows,
                // both for this id and for every later id in the outer loop. A substance whose
                // formula contains two requested ids is handled only once.
                foreach (var substance in SubstancesSource.Where(s => !processedSubstanceIds.Contains(s.SubstanceId) && s.Formula.Contains(id)))
                {
                    if (useOnlyCurrentChs)
                    {
                        string formula = substance.Formula;
                        try
                        {
                            // comp is passed by ref and reused for every parse in this call. After
                            // a successful parse, it holds the current substance.
                            if (!Compound.Parse(formula, out comp))
                            {
                                errorCollector.Add(String.Format("Ошибка при разборе хим.формулы {0}", formula));
                                // continue skips adding the substance to processedSubstanceIds. A
                                // formula that fails to parse can be reached again under a later
                                // id and be reported again.
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorCollector.Add(String.Format("Ошибка при разборе хим.формулы {0}: {1}", formula, ex.Message));
                            continue;
                        }
                        var elementalComposition = comp.BasicElementalComposition.ToList();
                        foreach (Ch ch in chArray.Where(c => elementalComposition.Contains(c.ChId)))
                        {
                            ChId nucleusId = ch.ChId;
                            // D, T and ordinary H all share ChId.H. The symbol in the chemical
                            // content decides the removal: D and T requests only by their own
                            // symbol, so they keep no substances written with plain H.
                            if (nucleusId == ChId.H) //если ch - Водород
                            {
                                string cont = comp.ChemicalContent;
                                //вещество, содержащее Дейтерий и Вещество запрошено дейтерием
                                if (ch == Ch.D && cont.Contains("D"))
                                    elementalComposition.Remove(ChId.H);
                                //вещество, содержащее Тритий и вещество запрошено тритием
                                else if (ch == Ch.T && cont.Contains("T"))
                                    elementalComposition.Remove(ChId.H);
                                //сразу видно - это вещество ПРОТИЯ, отсюда можно выделить, елы-палы
                                else if (ch != Ch.D && ch != Ch.T && cont.Contains("H"))
                                elementalComposition.Remove(ChId.H);
                            }
                            else //не водород
                                elementalComposition.Remove(ch.ChId);
                        }
                        // The list is empty only when every element of the parsed formula was
                        // among the requested ones. Requested elements missing from the formula do
                        // not matter. For example, with Co and O requested, Co and CoO are kept,
                        // but CoO2H2 is dropped because H remains.
                        if (elementalComposition.Count == 0)
                            containsSubstances.Add(substance);
                    }
                    else
                        containsSubstances.Add(substance);
                    processedSubstanceIds.Add(substance.SubstanceId);
                }
            }

            // The source filter is applied after all substances are collected. This step has the
            // same duplicate and null rules for sources as the formula overload.
            Dictionary<int, LiterarySource> sourceDict = sources.ToDictionary(s => s.Id);
            foreach (var substance in containsSubstances)
            {
                var processedSources = new List<int>();
                foreach (var thermData in substance.ThermData)
                {
                    int litId = thermData.SourceId;
                    if (!processedSources.Contains(litId) && sourceDict.ContainsKey(litId))
                    {
                        retVal.Add(func.Invoke(substance, sourceDict[litId]));
                        processedSources.Add(litId);
                    }
                }
            }
            return retVal;
        }

        public List<Substances> GetSubstances(string chemFormula, string phaseName, LiterarySource[] sources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();

            CacheObj<List<Substances>> thisCache = null;
            if (AllowCache)
            {
                // The key is formula, phase and sources. A hit returns the stored Result without
                // querying.
                CacheObj<List<Substances>> res = _getSubstancesCache.Find(chemFormula, phaseName, sources);
                if (res != null)
                    return res.Result;
                thisCache = _getSubstancesCache.CreateNewItem(chemFormula, phaseName, sources);
            }

            var list = new List<Substances>();
            var substances = SubstancesSource.Where(s => s.Formula == chemFormula);
            Dictionary<int, LiterarySource> sourceDict = sources.ToDictionary(s => s.Id);
            foreach (Substances substance in substances)
            {
                List<int> processedSources = new List<int>();
                IEnumerable<ThermData> thermSource = substance.ThermData;
                if (!String.IsNullOrEmpty(phaseName))
                    thermSource = thermSource.Where(td => td.PhaseState.PhaseName == phaseName);
                foreach (ThermData thermData in thermSource)
                {
                    int litId = thermData.SourceId;
                    if (!processedSources.Contains(litId) && sourceDict.ContainsKey(litId))
                    {
                        // The substance is added once per distinct requested source that holds
                        // data for it. A substance with rows in two requested sources appears
                        // twice.
                        list.Add(substance);
                        processedSources.Add(litId);
                    }
                }
            }

            if (AllowCache)
                thisCache.Result = list;
            return list;
        }

        /// <summary>
        /// Обеспечивает считывание свойств веществ из источника данных
        /// </summary>
        /// <param name="containsChIds">Множество ядер, входящее в возвращаемые значения</param>
        /// <param name="sources">Источники данных</param>
        /// <returns>Результат выполнения выборки, коллекция не содержит формулы. </returns>
        public IEnumerable<Substances> GetSubstances(IEnumerable<string> containsChIds, params LiterarySource[] sources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();

            List<Substances> result = new List<Substances>();
            var processedSubstanceIds = new List<int>(); //уже обработанные/просмотренные вещества
            var processedSubstances = new List<Substances>(); //уже обработанные/просмотренные вещества
            foreach (var id in containsChIds)
            {
                // Contains is a substring test on the formula text, so an id matches wherever its
                // characters appear in a formula.
                foreach (var substance in SubstancesSource.Where(s => s.Formula.Contains(id) && !processedSubstanceIds.Contains(s.SubstanceId)))
                {
                    processedSubstances.Add(substance);
                    processedSubstanceIds.Add(substance.SubstanceId);
                }
            }
            if (sources == null)
            {
                // Without sources, every found substance is returned with no check for thermal
                // data.
                return processedSubstances;
            }
            else
            {
                IEnumerable<int> sourceIds = sources.Select(ls => ls.Id);
                result.AddRange(processedSubstances.Where(s =>
                                  s.ThermData.Any(td => sourceIds.Contains(td.SourceId))
                        ));
            }

            return result;
        }

        /// <summary>
        /// Обеспечивает считывание свойств веществ из источника данных
        /// </summary>
        /// <param name="containsChs">Множество ядер, входящее в возвращаемые значения</param>
        /// <param name="sources">Источники данных</param>
        /// <returns>Результат выполнения выборки. Коллекция не содержит формулы. Обратите внимание на осторожность использования 
        /// метода с условиями 'containsChs' не заданно или коллекция формул не содержит элементов (ошибка при разборе?) и sources не задано (null).
        /// <para />Внимание! <see cref="GetSubstances(IEnumerable{Ch},LiterarySource[])"/> получает ТОЛЬКО формулы из источника данных. Понятие "Доступна" в данном контектсте не 
        /// применимо!
        /// </returns>
        public IEnumerable<Substances> GetSubstances(IEnumerable<Ch> containsChs, params LiterarySource[] sources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();
            return GetSubstances(Util.GetChIds(containsChs),sources);
        }

        /// <summary>
        /// Обеспечивает считывание термических значений из источника данных
        /// </summary>
        /// <param name="containsChs">Множество ядер, входящее в возвращаемые значения</param>
        /// <param name="sources">Источники данных</param>
        /// <returns>Результат выполнения выборки, коллекция не содержит элементов, если указанное <paramref name="containsChs"/> не задано или коллекция 
        /// <paramref name="containsChs"/> не содержит элементов (ошибка при разборе?) и <paramref name="sources"/> не задано (null)</returns>
        /// <see cref="GetThermData(IEnumerable{Ch},Predicate{ThermData},LiterarySource[])"/>
        public IEnumerable<ThermData> GetThermData(IEnumerable<Ch> containsChs, params LiterarySource[] sources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();
            return GetThermData(containsChs, null, sources);
        }

        /// <summary>
        /// Обеспечивает считывание термических значений из источника данных
        /// </summary>
        /// <param name="containsChs">Множество ядер, входящее в возвращаемые значения</param>
        /// <param name="predicate">Предикат для отбора значений, может быть null</param>
        /// <param name="sources">Источники данных</param>
        /// <returns>Результат выполнения выборки, коллекция не содержит элементов, если указанное <paramref name="containsChs"/> не задано или коллекция 
        /// <paramref name="containsChs"/> не содержит элементов (ошибка при разборе?) и <paramref name="sources"/> не задано (null)</returns>
        public IEnumerable<ThermData> GetThermData(IEnumerable<Ch> containsChs, Predicate<ThermData> predicate = null, params LiterarySource[] sources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();

            List<ThermData> retVal = new List<ThermData>();

            List<string> listOfFormulas = new List<string>();
            List<Substances> containsSubstances = new List<Substances>();
            foreach (var id in Util.GetChIds(containsChs))
            {
                // Duplicates are removed by Formula here, not by SubstanceId. A second substance
                // with an already listed formula is skipped together with its thermal data.
                foreach (var substance in SubstancesSource.Where(s => s.Formula.Contains(id) && !listOfFormulas.Contains(s.Formula)))
                {
                    containsSubstances.Add(substance);
                    listOfFormulas.Add(substance.Formula);
                }
            }

            if (sources == null)
            {
                foreach (Substances subst in containsSubstances)
                    retVal.AddRange(predicate == null ? subst.ThermData : subst.ThermData.Where(td => predicate.Invoke(td)));
            }
            else
            {
                IEnumerable<int> sourceIds = sources.Select(ls => ls.Id);
                // thermDataBySubstance is lazy: each inner Where runs only when its sequence is added to retVal
                // below.
                var thermDataBySubstance = containsSubstances.Select(s =>
                                    s.ThermData.Where(td =>
                                            sourceIds.Contains(td.SourceId)
                                        ));
                foreach (var substanceThermData in thermDataBySubstance)
                    retVal.AddRange(predicate == null ? substanceThermData : substanceThermData.Where(td => predicate.Invoke(td)));
            }
            listOfFormulas.Clear();
            return retVal;
        }

        /// <summary>
        /// Обеспечивает считывание термических значений из источника данных
        /// </summary>
        /// <param name="substancePredicate">Предикат для отбора веществ в выборку</param>
        /// <param name="predicate">Предикат для отбора термических значений, может быть null</param>
        /// <param name="sources">Источники данных, может быть null</param>
        /// <returns>Результат выполнения выборки</returns>
        public IEnumerable<ThermData> GetThermData(Predicate<Substances> substancePredicate, Predicate<ThermData> predicate = null, params LiterarySource[] sources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();
            List<ThermData> thermDataList = new List<ThermData>();
            if (sources == null)
            {
                foreach (Substances subst in SubstancesSource.Where(s => substancePredicate.Invoke(s)))
                    thermDataList.AddRange(predicate == null ? subst.ThermData : subst.ThermData.Where(td => predicate.Invoke(td)));
            }
            else
            {
                IEnumerable<int> sourceIds = sources.Select(ls => ls.Id);
                // The substance predicate and the source filter both run in memory over all
                // substances.
                var thermDataBySubstance = SubstancesSource.Where(s => substancePredicate.Invoke(s)).Select(s =>
                                    s.ThermData.Where(td =>
                                            sourceIds.Contains(td.SourceId)
                                        ));
                foreach (var substanceThermData in thermDataBySubstance)
                    thermDataList.AddRange(predicate == null ? substanceThermData : substanceThermData.Where(td => predicate.Invoke(td)));
            }
            return thermDataList;
        }

        /// <summary>
        /// Обеспечивает считывание термических значений из источника данных
        /// </summary>
        /// <param name="compound">Субстанция, для которой производится считывание</param>
        /// <param name="predicate">Предикат для отбора значений, может быть null</param>
        /// <param name="sources">Источники данных</param>
        /// <returns>Результат выполнения выборки</returns>
        public IEnumerable<ThermData> GetThermData(Compound compound, Predicate<ThermData> predicate = null, params LiterarySource[] sources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();
            // The phase Id, or Phase.UndefinedShortId when the compound has no phase, is passed as
            // the phaseName argument and compared with PhaseName as text.
            return GetThermData(compound.ChemicalContent, compound.Phase == null ? Phase.UndefinedShortId : compound.Phase.Id, predicate, sources);
        }

        public List<ThermData> GetThermData(string chemFormula, string phaseName, Predicate<ThermData> predicate = null, params LiterarySource[] sources)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();

            CacheObj<List<ThermData>> thisCache = null;
            // The predicate is not part of the cache key of formula, phase and sources. A call
            // with a predicate therefore neither reads nor fills the cache; otherwise a filtered
            // list could be served to a later call without a filter.
            if (AllowCache && predicate == null)
            {
                CacheObj<List<ThermData>> res = _getThermDataCache.Find(chemFormula, phaseName, sources);
                if (res != null)
                    return res.Result;
                thisCache = _getThermDataCache.CreateNewItem(chemFormula, phaseName, sources);
            }

            List<ThermData> list = new List<ThermData>();
            if (sources == null)
            {
                // phaseName is compared with == even when it is null or empty. Unlike the other
                // methods, an empty phase here means only rows whose PhaseName equals it, not "any
                // phase".
                list.AddRange(ThermDataSource.Where(td => td.Substances.Formula == chemFormula && td.PhaseState.PhaseName == phaseName && (predicate == null || predicate.Invoke(td))));
            }
            else
            {
                foreach (LiterarySource item in sources)
                {
                    // The copy gives each lambda its own source. Under C# 4 the foreach variable
                    // is a single variable shared by every iteration. Rows come out grouped in the
                    // order of sources, and a source listed twice adds its rows twice.
                    var source = item;
                    list.AddRange(ThermDataSource.Where(td => td.SourceId == source.Id && td.Substances.Formula == chemFormula && td.PhaseState.PhaseName == phaseName && (predicate == null || predicate.Invoke(td))));
                }
            }

            // This is the same condition as the lookup, so thisCache is set whenever it is written
            // to.
            if (AllowCache && predicate == null) // предикат не кэшируются            
                thisCache.Result = list;

            return list;
        }
        /// <summary>
        /// Проверяет, содержится ли расчетного ядра (хим.элемента) <paramref name="chId"></paramref> хоть в одной формуле вещества
        /// </summary>
        /// <param name="chId">Расчетно ядро</param>
        /// <returns>
        /// True, если найдена хоть 1 формула вещества, содержащая указанное расчетное ядро/химический элемент, appropriately.
        /// </returns>
        public bool ExistDataContainsChId(string chId)
        {
            if (!IsInitialized)
                ThrowNotInitializedException();
            // This is a substring test on the formula text, not a parsed element check.
            return SubstancesSource.Any(s => s.Formula.Contains(chId));
        }

        private void SetChangeTracker(bool flag)
        {
            var PhaseStateObj = ThermoEntities.PhaseState;
            var PolinomHcObj = ThermoEntities.PolinomHc;
            var RefersObj = ThermoEntities.Refers;
            var SourceInformObj = ThermoEntities.SourceInform;
            var SubstPhaseR0Obj = ThermoEntities.SubstPhaseR0;
            var SubstancesObj = ThermoEntities.Substances;
            var ThermDataObj = ThermoEntities.ThermData;
            var UnitsObj = ThermoEntities.Units;
            // true restores AppendOnly identity tracking, and false switches all eight entity sets
            // to NoTracking at once.
            var mo = flag ? MergeOption.AppendOnly : MergeOption.NoTracking;
            UnitsObj.MergeOption = ThermDataObj.MergeOption = SubstancesObj.MergeOption = SubstPhaseR0Obj.MergeOption = SourceInformObj.MergeOption = RefersObj.MergeOption = PolinomHcObj.MergeOption = PhaseStateObj.MergeOption = mo;
        }

        private static void ThrowNotInitializedException()
        {
            // A plain Exception with a resource message is thrown.
            throw new Exception(Resources.DMManagerNotInit);
        }

        #region Сущности

        /// <summary>
        /// Коллекция фазовых состояний
        /// </summary>
        public IEnumerable<PhaseState> PhaseSource { get; set; }

        /// <summary>
        /// Полиномиальные коэффициенты
        /// </summary>
        public IEnumerable<PolinomHc> PolinomHcSource { get; set; }
        /// <summary>
        /// Перечень возможных ссылок
        /// </summary>
        public IEnumerable<Refers> RefersSource { get; set; }
        /// <summary>
        /// Источники
        /// </summary>
        public IEnumerable<SourceInform> SourceInformSource { get; set; }
        /// <summary>
        /// Мольные свойства
        /// </summary>
        public IEnumerable<SubstPhaseR0> SubstPhaseR0Source { get; set; }
        /// <summary>
        /// Вещества
        /// </summary>
        public IEnumerable<Substances> SubstancesSource { get; set; }
        /// <summary>
        /// Термические данные
        /// </summary>
        public IEnumerable<ThermData> ThermDataSource { get; set; }
        /// <summary>
        /// Единицы измерения
        /// </summary>
        public IEnumerable<Units> UnitsSource { get; set; }
        #endregion
    }
}
