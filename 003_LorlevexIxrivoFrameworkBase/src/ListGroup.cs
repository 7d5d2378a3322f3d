using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Специализированный класс-оболочка на основе List
    /// </summary>
    /// <typeparam name="T">Тип экземпляра класса</typeparam>
    public class ListGroup<T> : Element, IGroup<T> where T : Element
    {
        #region Fields

        /// <summary>
        /// Динамический массив экземпляров типа T
        /// </summary>
        private readonly List<T> _list = new List<T>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Конструктор с параметрами.
        /// </summary>
        /// <param name="id">Id.</param> 
        /// <param name="label">Label.</param>
        public ListGroup(string id = null, string label = null)
            : base(id, label)
        { }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Событие поступления нового элемента
        /// <para>(задействовано при сохранении нового значения)</para>
        /// </summary>
        public event Action<IGroup<T>, T> Added;
        /// <summary>
        /// Событие перед удалением из коллекции нового элемента
        /// </summary>
        public event Action<IGroup<T>, T> Removing;
        /// <summary>
        /// Событие удаления элемента из коллекции
        /// </summary>
        public event Action<IGroup<T>, T> Removed;

        #endregion Events

        #region Methods

        #region Processing

        /// <summary>
        /// Реализация обработки. Действия, производимые над каждым из экземпляров группы T, можно 
        /// ограничить с помощью лямбда-выражения-предиката.
        /// </summary>
        /// <param name="action">Действие в виде лямбда-выражения</param>
        /// <param name="predicate">Предикат-лямбда-выражение, определяющее условие обработки текущего Елемента</param>
        /// <returns>Коллекция обработанных(над которыми было произведено действие) экземпляров класса типа T</returns>
        public virtual IEnumerable<T> Process(Action<T> action, Predicate<T> predicate = null)
        {
            var result = new List<T>();

            foreach (var element in this)
            {
                if (predicate == null || predicate(element))
                {
                    action(element);
                    result.Add(element);
                }
            }
            return result;
        }
        #endregion

        #region IGroup<T> Members

        /// <summary>
        /// Возвращает перечислитель, выполняющий проход по этому <see cref="T:Lorlevex.Ixrivo.Framework.Base.IGroup`1">группе элементов</see>
        /// в прямом порядке.
        /// </summary>
        /// <returns>
        /// <see cref="T:System.Collections.Generic.IEnumerator`1"/> с прямым порядком перечисления.
        /// </returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration yields only enabled elements, ordered by Order, while Count, TryGetValue
            // and ForEach work on the whole stored list.
            if (_list != null)
                foreach (var element in _list.Where(e => e.IsEnabled)
                    .OrderBy(e => e.Order))
                {
                    yield return element;
                }
        }

        /// <summary>
        ///   Добавляет указанный элемент в коллекцию, когда это поддерживается.
        /// </summary>
        /// <param name="item">Элемент для добавления в коллекцию.</param>
        public void Add(T item)
        {
            Add(item, (Predicate<T>)null);
        }

        /// <summary>
        /// Удаляет все элементы из коллекции.
        /// </summary>
        public virtual void Clear()
        {
            Clear(null);
        }

        /// <summary>
        /// Определяет, содержит ли коллекция заданное значение.
        /// </summary>
        /// <param name="item">The object to locate in the collection. The value can be null for reference types.</param>
        /// <returns>
        /// true, если <paramref name="item"/> найден в коллекции; в противном случае, — false.
        /// </returns>
        public bool Contains(T item)
        {
            return Contains(item, null);
        }

        /// <summary>
        /// Копирует элементы коллекции в массив <see cref="T:System.Array"/>, начиная с конкретного <see cref="T:System.Array"/> индекса.
        /// </summary>
        /// <param name="array">
        /// Одномерный <see cref="T:System.Array"/>, представляющий массив назначения для элементов, скопированных из
        /// параметра <see cref="T:System.Collections.Generic.ICollection`1"/>. Для <see cref="T:System.Array"/>
        /// должна быть задана нулевая нижняя граница.
        /// </param>
        /// <param name="arrayIndex">Индекс с нулевым ordinal-номером в массиве <paramref name="array"/>,
        /// указывающий, с какого индекса начинать копирование.
        /// </param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var item in this)
            {
                array[arrayIndex++] = item;
            }
        }

        /// <summary>
        /// Удаляет первое вхождение указанного объекта из
        /// коллекции <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </summary>
        /// <param name="item">Объект, который требуется удалить из коллекции.</param>
        /// <returns>
        /// true, если элемент <paramref name="item"/> успешно удален;
        ///  в противном случае — false. Этот метод также возвращает значение false,
        ///  если <paramref name="item"/> не найден в исходной
        /// <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </returns>
        public bool Remove(T item)
        {
            return Remove(item, (Predicate<T>)null);
        }

        /// <summary>
        ///   Gets the number of elements contained in this instance.
        /// </summary>
        /// <value>
        /// The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"/>.
        /// </value>
        int ICollection<T>.Count { get { return _list.Count(e => e.IsEnabled); } }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// true if the <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only; otherwise, false.
        /// </value>
        bool ICollection<T>.IsReadOnly { get { return IsReadOnly; } }
        #endregion

        #region On

        /// <summary>
        /// Реализует обработку события "добавления"
        /// </summary>
        /// <param name="group"></param>
        /// <param name="element"></param>
        protected virtual void OnElementAdded(IGroup<T> group, T element)
        {
            // Every add notification also raises a data-changed notification for the group.
            if (Added != null) Added(group, element);
            OnDataChanged(group, null);
        }

        /// <summary>
        /// Реализует обработку события "удаления"
        /// </summary>
        /// <param name="group"></param>
        /// <param name="element"></param>
        protected virtual void OnElementRemoving(IGroup<T> group, T element)
        {
            if (Removing != null) Removing(group, element);
        }

        /// <summary>
        /// Реализует обработку события "удаленно"
        /// </summary>
        /// <param name="group"></param>
        /// <param name="element"></param>
        protected virtual void OnElementRemoved(IGroup<T> group, T element)
        {
            if (Removed != null) Removed(group, element);
            OnDataChanged(group, null);
        }

        #endregion

        #region Find

        /// <summary>
        /// Пытается осуществить поиск в группе по его идентификатору.
        /// </summary>
        /// <param name="elementId">Id искомого Елемента</param>
        /// <param name="element">Елемент из группы с идентификатором Id или значение default(T);</param>
        /// <param name="predicate">Предикат-лямбда-выражение, определяющее условие обработки текущего Елемента</param>
        /// <returns>Результат поиска: Елемент из группы с идентификатором Id или default(T);</returns>
        public bool TryGetValue(string elementId, out T element, Predicate<T> predicate = null)
        {
            // The lookup covers disabled elements too and returns the first element with the Id in
            // insertion order.
            element = default(T);
            if (_list == null || _list.Count == 0)
                return false;
            if (predicate == null)
                element = _list.FirstOrDefault(e => e.Id == elementId);
            else
                foreach (var match in _list.Where(e => e.Id == elementId && predicate(e)))
                {
                    element = match;
                    break;
                }

            if (element == null)
                return false;

            // With a predicate the match already passed it, so this check only repeats it.
            return predicate == null || predicate(element);
        }

        #endregion

        #region Grouping

        /// <summary>
        /// Индексатор. Опрашивает группу, 
        /// обращаясь к ней по идентификатору Id искомого параметра и, опционально,
        /// елементу, удовлетворяющему заданному условию predicate.
        /// </summary>
        /// <param name="elementId">Id искомого Елемента</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки поиска</param>
        /// <returns>Елемент группы</returns>
        public virtual T this[string elementId, Predicate<T> predicate = null]
        {
            get
            {
                T result;
                // For a plain group Find repeats the same lookup; overrides such as the tree
                // search then look deeper.
                return TryGetValue(elementId, out result, predicate) ? result : Find(elementId, predicate);
            }
            set
            {
                // A value that fails the predicate is dropped without notice.
                if (predicate != null && !predicate(value))
                    return;
                T element;
                // The existing element is looked up without the setter's predicate; a replacement
                // raises no add or remove events and does not call DerivedAdd.
                if (TryGetValue(elementId, out element))
                {
                    var index = _list.IndexOf(element);
                    _list[index] = value;
                }
                else
                {
                    _list.Add(value);
                    OnElementAdded(this, value);
                }
            }
        }

        /// <summary>
        /// Получает количество доступных в группе сущностей.
        /// </summary>
        public virtual int Count(Predicate<T> predicate = null)
        {
            // The count includes disabled elements, unlike enumeration.
            return predicate == null ? _list.Count : _list.Count(e => predicate(e));
        }

        /// <summary>
        /// Добавляет элемент в группу.
        /// При успешном добавлении возвращает логический результат <c>true</c>.
        /// При неуспешном добавлении возвращает логический результат <c>false</c>.
        /// </summary>
        /// <param name="element">Добавляемый элемент</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        /// <returns>Результат вставки: логический</returns>
        public bool Add(T element, Predicate<T> predicate)
        {
            if (element == null)
            {
                OnLogMessage(LogLevel.Error,
                             String.Format("попытка добавить неинициализованный объект (== null) в {0} {1}",
                                           Id, Label), LogDomain.Grouping);
                return false;
            }
            // An element without an Id is refused because lookups and removals go by Id.
            if (string.IsNullOrEmpty(element.Id))
            {
                OnLogMessage(LogLevel.Error,
                    string.Format("попытка добавить объект с незаданным Id в {0} {1}",
                                  Id, Label), LogDomain.Grouping);
                return false;
            }
            var result = predicate == null || predicate(element);
            if (result)
            {

                // Duplicate Ids are not rejected; later lookups by Id find the first one added.
                _list.Add(element);
                // DerivedAdd runs after the element is stored and before the Added event, so
                // handlers see a state already set up by derived classes.
                DerivedAdd(element);

                OnElementAdded(this, element);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Добавляет несколько экземпляров в список
        /// </summary>
        /// <param name="elements">Массив добавляемых экземпляров</param>
        public void Add(params T[] elements)
        {
            foreach (var element in elements)
            {
                Add(element);
            }
        }

        /// <summary>
        /// Добавляет элемент в группу без дополнительной проверки.
        /// При успешном добавлении возвращает логический результат <c>true</c>.
        /// При неуспешном добавлении возвращает логический результат <c>false</c>.
        /// </summary>
        /// <param name="elements">Коллекция добавляемых элементов</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        /// <returns>Результат вставки: логический</returns>
        public void Add(IEnumerable<T> elements, Predicate<T> predicate = null)
        {
            foreach (var element in elements)
            {
                Add(element, predicate);
            }
        }

        protected virtual void DerivedAdd(T element)
        {
        }

        /// <summary>
        /// Удаляет элемент из группы с заданным <paramref name="elementId"/> и опционально
        /// удовлетворяющий условию <paramref name="predicate"/>.
        /// При успешном удалении возвращает логический результат <c>true</c>.
        /// При неуспешном удалении возвращает логический результат <c>false</c>.
        /// </summary>
        /// <param name="elementId">Id удаляемого элемента</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        /// <returns>Результат удаления: логический</returns>
        public bool Remove(string elementId, Predicate<T> predicate = null)
        {
            T element;
            if (!TryGetValue(elementId, out element, predicate))
                return false;
            // Removing fires while the element is still in the list; Removed fires after it and
            // DerivedRemove are done.
            OnElementRemoving(this, element);
            _list.Remove(element);
            DerivedRemove(element);
            OnElementRemoved(this, element);
            return true;
        }

        /// <summary>
        /// Удаляет из группы набор элементов <paramref name="elements"/>.
        /// При успешном удалении возвращает логический результат <c>true</c>.
        /// При неуспешном удалении возвращает логический результат <c>false</c>.
        /// </summary>
        /// <param name="elements">Массив удаляемых элементов</param>
        /// <returns>Результат удаления: логический</returns>
        public bool Remove(params T[] elements)
        {
            var result = true;
            foreach (var element in elements)
            {
                // The result is true only if every element was removed; an element that fails does
                // not stop the rest.
                if (!Remove(element))
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Удаляет из группы коллекцию элементов <paramref name="elements"/>
        /// и опционально удовлетворяющие условию <paramref name="predicate"/>.
        /// При успешном удалении возвращает логический результат <c>true</c>.
        /// При неуспешном удалении возвращает логический результат <c>false</c>.
        /// </summary>
        /// <param name="elements">Коллекция удаляемых элементов</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        /// <returns>Результат удаления: логический</returns>
        public bool Remove(IEnumerable<T> elements, Predicate<T> predicate = null)
        {
            var result = true;
            foreach (var element in elements)
            {
                if (!Remove(element, predicate))
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Удаляет из группы экземпляр <paramref name="element"/>.
        /// и опционально удовлетворяющие условию <paramref name="predicate"/>.
        /// При успешном удалении возвращает логический результат <c>true</c>.
        /// При неуспешном удалении возвращает логический результат <c>false</c>.
        /// </summary>
        /// <param name="element">Удаляемый экземпляр стого типа</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        /// <returns>Результат удаления: логический</returns>
        public bool Remove(T element, Predicate<T> predicate)
        {
            // The list is copied because the removal below changes it during enumeration.
            foreach (var match in _list.ToList().Where(match => ReferenceEquals(element, match) &&
                                                                (predicate == null || predicate(match))))
            {
                // Removal goes through the Id overload with a reference check so that, among
                // several elements sharing the Id, this exact instance is the one removed and the
                // remove events fire.
                return Remove(match.Id, (el => ReferenceEquals(el, element)));
            }
            return false;
        }

        /// <summary>
        /// Реализует метод очистки любой <see cref="Group{T}"/> по 
        /// заданному <paramref name="predicate">условию</paramref>.
        /// </summary>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        public virtual void Clear(Predicate<T> predicate)
        {
            if (predicate == null)
                predicate = e => true;

            // Each remaining element is removed one by one so the remove events fire; elements
            // that fail the predicate stay.
            foreach (var element in _list.ToList())
            {
                Remove(element, predicate);
            }
        }

        protected virtual void DerivedRemove(T element)
        {
            //nothing
        }

        /// <summary>
        /// Метод проверки существования в группе экземпляра с идентификатором
        /// <paramref name="id"/>.
        /// </summary>
        /// <param name="id">Id экземпляра</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        /// <returns>Результат проверки: логический</returns>
        public virtual bool Contains(string id, Predicate<T> predicate = null)
        {
            T result;
            // The lookup takes the first element with the Id, so the predicate is tested only on
            // that one, not on later duplicates.
            if (!TryGetValue(id, out result))
                return false;
            return predicate == null || predicate(result);
        }

        /// <summary>
        /// Проверяет, содержит ли группа заданный экземпляр <paramref name="element"/>.
        /// </summary>
        /// <param name="element">Экземпляр стого типа</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        /// <returns>Результат проверки: логический</returns>
        public virtual bool Contains(T element, Predicate<T> predicate)
        {
            if (_list.Count == 0)
                return false;

            // Equals is used here, not the Id, so the answer depends on how the element type
            // defines equality.
            return _list.Any(item => item.Equals(element) &&
                                    (predicate == null || predicate(item)));
        }

        #endregion

        #region Find methods

        /// <summary>
        /// Ищет в группе экземпляр 
        /// </summary>
        /// <param name="elementId">Id искомого экземпляра</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        /// <returns>Результат поиска: искомый экземпляр</returns>
        public virtual T Find(string elementId, Predicate<T> predicate = null)
        {
            T result;
            return !TryGetValue(elementId, out result, predicate) ? default(T) : result;
        }

        /// <summary>
        /// Ищет в группе экземпляр по его id, опционально удовлетворяющий условию
        /// <paramref name="predicate"/> и приводит его к типу <typeparamref name="TElement"/>
        /// </summary>
        /// <param name="elementId">Id искомого экземпляра</param>
        /// <param name="predicate">Предикат-лямбда-выражение проверки</param>
        /// <returns>Результат поиска: искомый экземпляр</returns>
        public virtual TElement Find<TElement>(string elementId, Predicate<T> predicate = null)
            where TElement : Element
        {
            return Find(elementId, predicate) as TElement;
        }
        #endregion
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion Methods
        
        public override String ToString()
        {
            var result = new StringBuilder();
            if (!String.IsNullOrEmpty(Id)) result.Append(Id);
            // Count() here counts every stored element, disabled ones included.
            if (Count() > 0) result.Append(" [" + Count() + ']');
            if (!String.IsNullOrEmpty(Label)) result.Append(' ' + Label);
            return result.ToString();
        }
        
        /// <summary>
        /// Выполняет указанное действие с каждым элементом, содержащимся в списке.
        /// </summary>
        /// <param name="action">Действие с каждым элементом, содержащимся в <see cref="T:ListGroup`1"/>.</param>
        public void ForEach(Action<T> action)
        {
            // The action runs over every stored element, disabled ones included, in insertion
            // order rather than Order.
            _list.ForEach(action);
        }
        /// <summary>
        /// Извлекает все элементы, удовлетворяющие указанному предикату.
        /// </summary>
        /// <param name="predicate">Делегат <see cref="T:System.Predicate`1"/>, задающий условия искомых элементов.</param>
        /// <returns>
        /// Экземпляр <see cref="T:System.Collections.Generic.List`1"/>, который содержит все найденные элементы.
        /// </returns>
        public List<T> FindAll(Predicate<T> predicate)
        {
            return _list.FindAll(predicate);
        }
    }
}
