using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Базовый класс для всех оберток. Предназначен для составления оберток 
    /// в иерархические структуры.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class Composite<T> : Group<T>, IComposite<T> where T : IComposite<T>
    {
        #region Properties

        /// <summary>
        /// Получает информацию о наличии подчиненных оберток (SubElements).
        /// </summary>
        public bool HasSubElements
        {
            // Count() here is the group's own method with no predicate, so it counts every stored
            // sub-element, disabled ones included, unlike enumeration.
            get { return this.Count() > 0; }
        }

        /// <summary>
        /// Получает глубину (уровень вложенности) древовидной структуры оберток,
        /// в которую входит текущая обертка.
        /// </summary>
        public int Tier
        {
            get
            {
                // Tier counts edges to the root: the root is 0, its direct children 1, their
                // children 2.
                int tier = 0;
                var parent = this.Parent;
                while (!ReferenceEquals(parent, null))
                {
                    parent = parent.Parent;
                    tier++;
                }
                return tier;
            }
        }

        /// <summary>
        ///   Получает признак ошибки инициализации.
        /// </summary>
        /// <value>
        ///   <c>true</c> - была ошибка инициализации; иначе, <c>false</c>.
        /// </value>
        public bool InitializationError { get; private set; }

        /// <summary>
        /// Реализует алгоритм инициализации в "потомке" Initializeable
        /// и возвращает логическое значение. 
        /// Если возвращается false, то Initializeable не может быть 
        /// проинициализирован (инициализированное состояние не достигнуто).
        /// При этом инициализация объекта производиться не будет.
        /// </summary>
        /// <returns>
        /// bool
        /// </returns>
        protected override bool DerivedInitialize()
        {
            // A failed base initialization stops here without touching any sub-element and sets
            // InitializationError; later failures of sub-elements only make the result false.
            var result = base.DerivedInitialize();
            if (!result)
            {
                InitializationError = true;
                return false;
            }
            // Sub-elements are initialized in ascending Order and already initialized ones are
            // skipped, so a shared element is never initialized twice.
            foreach (var element in this.OrderBy(c => c.Order))
            {
                if (element.IsInitialized)
                {
                    OnLogMessage(LogLevel.Debug,
                        string.Format("пропущена инициализация {0}, который уже был инициализирован",
                                      element.GetLogId()));
                    continue;
                }
                // One failing sub-element does not stop the loop; the rest are still initialized
                // and the overall result becomes false.
                if (!element.Initialize())
                {
                    result = false;
                    OnLogMessage(LogLevel.Error, string.Format("ошибка инициализации объекта {0}", element.Id));
                }
            }
            return result;

        }

        protected override bool DerivedDeInitialize()
        {
            // Unlike initialization, a failed base deinitialization does not stop the sub-elements
            // from being deinitialized; every one is attempted and any failure makes the result
            // false.
            var result = base.DerivedDeInitialize();
            foreach (var element in this.OrderBy(c => c.Order))
            {
                if (!element.DeInitialize())
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Ищет в древовидной структуре Елемент с заданным Id и, опционально,
        /// который удовлетворяет заданным условиям, представленным лямбда-выражением predicate
        /// и, при найденном успешном возвращает его, иначе, возвращает значение default(T);
        /// </summary>
        /// <param name="elementId">Id искомого Елемента</param>
        /// <param name="predicate">Функция, осуществляющая проверку найденного Елемента</param>
        /// <returns>Результат поиска: Елемент с заданным Id или значение default(T);</returns>
        public override T Find(string elementId, Predicate<T> predicate = null)
        {
            // The search is depth-first: direct sub-elements first, then each enabled
            // sub-element's own subtree in Order, and the first match wins.
            var element = base.Find(elementId, predicate);

            if (!ReferenceEquals(element, null))
                return element;
            foreach (var container in this)
            {
                var found = container.Find(elementId, predicate);

                if (!ReferenceEquals(found, null))
                    return found;
            }
            return default(T);
        }

        /// <summary>
        ///   Получает количество уровней вложенности. 
        ///   Обертки без вложенных оберток не учитываются.
        /// </summary>
        /// <param name="predicate">
        ///   Дополнительный фильтр по обертке. Если предикат не задан, учитываются все обертки.
        /// </param>
        /// <param name="proceedOnPredicateFail">
        ///   Признак обработки уровней в случае, если обертка на текущем уровне не удовлетворяет предикату.
        /// </param>
        /// <returns>
        /// Количество всех уровней вложенности обертки.
        /// </returns>
        public int CountTiersBelow(Predicate<T> predicate = null, bool proceedOnPredicateFail = true)
        {
            var levels = new List<int>();

            // Distinct tiers deeper than this one are counted, so a chain this -> A -> B gives 2
            // whatever the branch width.
            foreach (var element in GetElementsBelow(predicate, proceedOnPredicateFail))
            {
                // Tier is recomputed by walking to the root on each access, so this loop costs
                // depth times element count.
                if (!levels.Contains(element.Tier) && element.Tier > Tier)
                    levels.Add(element.Tier);
            }
            return levels.Count;
        }

        /// <summary>
        ///   Получает количество всех уровней выше текущей обертки. 
        /// </summary>
        /// <param name="predicate">
        ///   Дополнительный фильтр по обертке. Если предикат не задан, учитываются все обертки.
        /// </param>
        /// <param name="proceedOnPredicateFail">
        ///   Признак обработки уровней в случае, если обертка на текущем уровне не удовлетворяет предикату.
        /// </param>
        /// <returns>
        /// Количество всех уровней выше текущей обертки.
        /// </returns>
        public int CountTiersAbove(Predicate<T> predicate = null, bool proceedOnPredicateFail = true)
        {
            // The count includes this element itself when it passes the predicate, so a root with
            // no predicate gives 1, not 0.
            return GetElementsAbove(predicate, proceedOnPredicateFail).Count();
        }

        /// <summary>
        /// Подсчитывает количество уровней в ВСЕЙ вложенной структуре, в которую входит заданная сборка 
        /// и возвращает максимальное значение
        /// </summary>
        /// <param name="predicate">
        /// Преддикат-функция, по которой из вложенной структуры выбираются для подсчета только оболочки, 
        /// удовлетворяющие условию.
        /// </param>
        /// <param name="proceedOnPredicateFail">
        ///   Признак обработки уровней в случае, если обертка на текущем уровне не удовлетворяет предикату.
        /// </param>
        public int CountMaxTier(Predicate<T> predicate = null, bool proceedOnPredicateFail = true)
        {
            // The result is relative to the root, so the root itself is not counted: a root with
            // children and grandchildren gives 2.
            return this.Root.CountTiersBelow(predicate, proceedOnPredicateFail);
        }

        /// <summary>
        ///   Получает логическую в "вертикальное" направление последовательность,
        ///   находящихся выше оберток. 
        /// </summary>
        /// <param name="predicate">
        ///   Дополнительный фильтр по обертке. Если обертка не удовлетворяет условиям предиката, 
        ///   она не включается в результат и функция завершает выполнение.
        /// </param>
        /// <param name="proceedOnPredicateFail">
        ///   Признак обработки уровней в случае, если обертка на текущем уровне не удовлетворяет предикату.
        /// </param>
        /// <returns>
        /// Экземпляр <see cref="T:System.Collections.Generic.IEnumerable`1"/>, содержащий обертки.
        /// </returns>
        public IEnumerable<T> GetElementsAbove(Predicate<T> predicate = null, bool proceedOnPredicateFail = true)
        {
            // The double cast through object is needed because the compiler cannot convert
            // Composite<T> to T directly even though T derives from it.
            var current = (T)(object)this;

            // цикл продолжается, пока current не достигнет вершины
            do
            {
                // проверка условий выполнения на каждом уровне
                if (predicate != null && !predicate(current) && !proceedOnPredicateFail)
                    break;
                // проверка условия включения в результат
                if (predicate == null || predicate(current))
                    yield return current;

                // переход на уровень выше
                current = current.Parent;
            } while (!ReferenceEquals(current, null));
        }

        /// <summary>
        ///   Получает логическую в "горизонтальное" направление последовательность, 
        ///   состоящую из всех оберток, находящихся ниже текущей. 
        /// </summary>
        /// <param name="predicate">
        ///   Дополнительный фильтр по обертке. 
        ///   Обертки, не соответствующие условию этого предиката, не включаются в результат.
        /// </param>
        /// <param name="proceedOnPredicateFail">
        ///   Признак обработки уровней в случае, если обертка на текущем уровне не удовлетворяет предикату.
        /// </param>
        /// <returns>
        /// Экземпляр <see cref="T:System.Collections.Generic.IEnumerable`1"/>, содержащий обертки.
        /// </returns>
        public IEnumerable<T> GetElementsBelow(Predicate<T> predicate = null, bool proceedOnPredicateFail = true)
        {
            // With proceedOnPredicateFail false, a failing element and its whole subtree are
            // skipped; with true, only the failing element is left out and its descendants are
            // still visited.
            var elements = new List<T>();

            foreach (var item in this)
            {
                if (predicate != null && !predicate(item) && !proceedOnPredicateFail)
                    continue;
                if (predicate == null || predicate(item))
                    elements.Add(item);
                // Any() goes through the enumerator, so sub-elements of a disabled-only subtree
                // are not descended into.
                if (item.Any())
                    elements.AddRange(item.GetElementsBelow(predicate, proceedOnPredicateFail));
            }

            return elements;
        }

        /// <summary>
        /// Получает корневую обертку иерархической структуры.
        /// </summary>
        public T Root
        {
            get
            {
                // The root is found by following Parent; an element with no Parent is its own
                // root.
                var element = (T)(object)this;
                while (!ReferenceEquals(element.Parent, null))
                    element = element.Parent;
                return element;
            }
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Предоставляет доступ к родительской обертке оберток <see cref="Composite{T}"/>.
        /// </summary>
        /// 
        public T Parent { get; set; }

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Конструктор с параметрами.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="label">Label.</param>
        protected Composite(string id = null, string label = null)
            : base(id, label)
        { }

        #endregion Constructors

        #region Methods

        /// <summary>
        ///   Сериализация полей класса.
        /// </summary>
        /// <param name = "xRoot">XML-элемент корневого элемента.</param>
        /// <param name = "options">Параметры сериализации.</param>
        /// <param name="fileInfo">Описание файла</param>
        /// <returns>Возвращает заполненный xml-элемент.</returns>
        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            // No fields are added at this level; the override only passes the base result through.
            return base.DerivedSerializeToXml(xRoot, options, fileInfo);
        }

        #region Processing

        /// <summary>
        /// Рекурсивная реализация обработки
        /// </summary>
        /// <param name="action">Действие в виде лямбда-выражения над текущим Елементом</param>
        /// <param name="predicate">Предикат-лямбда-выражение, определяющее условие обработки текущего Елемента</param>
        /// <returns>Коллекция обработанных Елементов IEnumerable;
        /// Условие выполнения predicate
        /// Применение action</returns>
        public override IEnumerable<T> Process(Action<T> action, Predicate<T> predicate = null)
        {
            // Children are processed before their parent (post-order), so the action sees every
            // descendant already handled when it reaches an element.
            var result = new List<T>();

            foreach (var container in this)
            {
                // The predicate does not prune recursion: descendants of a rejected element are
                // still processed.
                result.AddRange(container.Process(action, predicate));
            }

            var value = (T)(object)this;

            if (predicate == null || predicate(value))
            {
                action(value);
                result.Add(value);
            }

            return result;
        }

        #endregion Processing

        /// <summary>
        /// A sub-element that fails the predicate is not counted and its subtree is not visited, so
        /// a root with two passing children each with one passing child gives 4.
        /// </summary>
        public int TotalSubElementCount(Predicate<T> predicate = null)
        {
            int count = 0;
            foreach (var item in this)
            {
                if (predicate == null || predicate(item))
                {
                    count += item.TotalSubElementCount(predicate) + 1;
                }
            }
            return count;
        }

        /// <summary>
        /// The result order is pre-order: each passing sub-element comes right before its own
        /// passing descendants.
        /// </summary>
        public IEnumerable<T> TotalSubElements(Predicate<T> predicate = null)
        {
            var items = new List<T>();

            foreach (var item in this)
            {
                if (predicate == null || predicate(item))
                {
                    items.Add(item);
                    items.AddRange(item.TotalSubElements(predicate));
                }
            }
            return items;
        }

        /// <summary>
        /// Используется рекурсивный вызов метода получения параметра
        /// для обходов структур в поисках параметра с заданным id. 
        /// <para> 
        /// <b> Примечание:</b> поиск ведется снизу-вверх. </para>
        /// </summary>
        /// <param name="id">Id параметра для поиска</param>
        /// <returns>Класс Parameter</returns>
        public override Parameter GetParameter(string id)
        {
            return GetParameter(id, false);
        }

        /// <summary>
        /// Ищет в древовидной структуре параметр с заданным <paramref name="id"/>.
        /// </summary>
        /// <param name="id">Id искомого параметра.</param>
        /// <param name="checkNeighbours">Признак проверки всех узлов дерева на наличие параметра.</param>
        /// <returns>
        ///   Найденный параметр или значение <see langword="null"/> в обратном случае.
        /// </returns>
        public Parameter GetParameter(string id, bool checkNeighbours = false)
        {
            // Search order is: own parameters, then siblings' parameters if requested, then this
            // element and each ancestor up to the root, then the root's Host.
            IComposite<T> node = this;

            // ищем в параметрах текущей обертки
            if (Parameters != null && Parameters.Contains(id))
            {
                return Parameters[id];
            }

            // A sibling found here takes priority over a value on the parent or any higher
            // ancestor.
            if (checkNeighbours && node.Parent != null)
            {
                // Сначала ищем параметр во всех "соседних" оберток
                // "соседняя" обертка - обертка внутри Parent

                var parent = node.Parent;

                foreach (var container in parent)
                {
                    // This element is skipped among the siblings since its own parameters were
                    // already checked above.
                    if (ReferenceEquals(container, this))
                        continue;
                    if (container.Parameters != null && container.Parameters.Contains(id))
                    {
                        return container.Parameters[id];
                    }
                }
            }

            // не найден, ищем в оболочках выше
            while (node != null)
            {
                if (node.Parameters != null && node.Parameters.Contains(id))
                {
                    return node.Parameters[id];
                }

                node = node.Parent;
            }
            // ищем в оболочке выше (сборка), по умолчанию
            // Root.Host -> System.Assembly

            if (!ReferenceEquals(Root, null))
            {
                // The Host lookup is reached only after the whole chain of ancestors has no such
                // parameter.
                if (Root.Host != null)
                {
                    return Root.Host.GetParameter(id);
                }
            }

            return null;
        }

        /// <summary>
        /// Ищет в древовидной структуре параметр с заданным <paramref name="id"/>
        /// и приводит его к типу <typeparamref name="TParameter"/>.
        /// </summary>
        /// <param name="id">Id искомого параметра.</param>
        /// <param name="checkNeighbours">Признак проверки всех узлов дерева на наличие параметра.</param>
        /// <typeparam name="TParameter">Тип параметра.</typeparam>
        /// <returns>
        ///   Найденный параметр или значение <see langword="null"/> в обратном случае.
        /// </returns>
        public TParameter GetParameter<TParameter>(string id, bool checkNeighbours = true)
            where TParameter : Parameter
        {
            // A parameter of another type yields null here, the same as a missing one; this
            // overload checks neighbours by default, unlike GetParameter(id).
            return GetParameter(id, checkNeighbours) as TParameter;
        }

        /// <summary>
        /// Gets the log id.
        /// </summary>
        /// <param name="logIdType">Type of the log id.</param>
        /// <returns></returns>
        public override string GetLogId(LogIdType logIdType = LogIdType.ClassNameId)
        {
            var result = base.GetLogId(logIdType);
            // The appended number is the total stored sub-element count, e.g. "[3]".
            result += string.Format("[{0}]", this.Count());
            return result;
        }

        /// <summary>
        /// Добавляет указанный элемент в коллекцию, когда это поддерживается в производных классах.
        /// </summary>
        /// <param name="element">Элемент, нужно добавить в коллекцию.</param>
        protected override void DerivedAdd(T element)
        {
            base.DerivedAdd(element);
            // Parent is set after the base has stored the element, so add handlers in the base see
            // the element before its Parent is assigned.
            element.Parent = (T)(object)this;
        }

        #endregion Methods
    }
}
