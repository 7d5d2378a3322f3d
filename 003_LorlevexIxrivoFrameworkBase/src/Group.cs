using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Обобщенная группа
    /// </summary>
    /// <typeparam name="T">Тип хранимых объектов, производных от IElement</typeparam>
    public class Group<T> : Element, IGroup<T> where T : IElement
    {
        /// <summary>
        /// Конструктор Group
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="label">Label</param>
        public Group(string id = null, string label = null)
            : base(id, label)
        {
        }

        /// <summary>
        /// Событие добавления элемента в группу
        /// </summary>
        public event Action<IGroup<T>, T> Added;

        /// <summary>
        /// Событие перед удалением элемента из группы
        /// </summary>
        public event Action<IGroup<T>, T> Removing;

        /// <summary>
        /// Событие удаления элемента из группы
        /// </summary>
        public event Action<IGroup<T>, T> Removed;

        /// <summary>
        /// Обработать каждый элемент группы
        /// </summary>
        /// <param name="predicate">Условие выборки элементов</param>
        /// <param name="action">Действие</param>
        /// <returns>Список элементов, для которых action была успешно выполнена</returns>
        public virtual IEnumerable<T> Process(Action<T> action, Predicate<T> predicate = null)
        {
            var result = new List<T>();
            // If the action throws, the exception propagates. Only elements whose action completed
            // are in the result.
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

        /// <summary>
        /// Перечислитель
        /// </summary>
        /// <returns>Тип перечислителя</returns>
        public IEnumerator<T> GetEnumerator()
        {
            if (_map != null && _map.Count > 0)
            {
                // The order is rebuilt on every enumeration by sorting on Order. OrderBy buffers
                // all values first, so the group may be changed while it is enumerated. Ties keep
                // the dictionary's internal order, which is not guaranteed.
                foreach (var current in _map.Values.OrderBy(e => e.Order))
                {
                    yield return current;
                }
            }
        }

        readonly Dictionary<string, T> _map = new Dictionary<string, T>();

        /// <summary>
        /// Добавить элемент в группу
        /// </summary>
        /// <param name="item">Элемент</param>
        public void Add(T item)
        {
            Add(item, null);
        }

        /// <summary>
        /// Удалить все элементы из группы
        /// </summary>
        public virtual void Clear()
        {
            Clear(null);
        }

        /// <summary>
        /// Содержит указанный элемент в группе
        /// </summary>
        /// <param name="item">Элемент группы</param>
        public bool Contains(T item)
        {
            return Contains(item, null);
        }

        /// <summary>
        /// Скопировать элементы в массив
        /// </summary>
        /// <param name="array">Массив</param>
        /// <param name="arrayIndex">Начальный индекс</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            // Elements are written in enumeration order, starting at arrayIndex. Only the array
            // itself guards against overrun.
            GenericHelper.ApplyAction(this, e => array[arrayIndex++] = e);
        }

        /// <summary>
        /// Удалить элемент из группы
        /// </summary>
        /// <param name="item">Удаляемый элемент</param>
        public bool Remove(T item)
        {
            return Remove(item, null);
        }

        /// <summary>
        /// Implemented explicitly because the public name Count is taken by the predicate overload.
        /// </summary>
        int ICollection<T>.Count
        {
            get { return _map.Count; }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return IsReadOnly; }
        }

        /// <summary>
        /// Called when [element added].
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="element">The element.</param>
        protected virtual void OnElementAdded(IGroup<T> group, T element)
        {
            if (Added != null) Added(group, element);
            OnDataChanged(group);
        }

        /// <summary>
        /// Called when [element removing].
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="element">The element.</param>
        protected virtual void OnElementRemoving(IGroup<T> group, T element)
        {
            if (Removing != null) Removing(group, element);
        }

        /// <summary>
        /// Called when [element removed].
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="element">The element.</param>
        protected virtual void OnElementRemoved(IGroup<T> group, T element)
        {
            if (Removed != null) Removed(group, element);
            OnDataChanged(group);
        }

        /// <summary>
        /// Получить значение для заданного id
        /// </summary>
        /// <param name="elementId">id элемента</param>
        /// <param name="element">Найденный элемент</param>
        /// <param name="predicate">Условие выборки элементов</param>
        /// <returns>Есть ли элемент, удовлетворяющий условию</returns>
        public bool TryGetValue(string elementId, out T element, Predicate<T> predicate = null)
        {
            element = default(T);
            // When the group is empty this returns false before the dictionary lookup, so a null
            // id only throws ArgumentNullException when the group has elements.
            if (_map == null || _map.Count == 0)
            {
                return false;
            }
            if (!_map.TryGetValue(elementId, out element))
            {
                return false;
            }
            return predicate == null || predicate(element);
        }

        /// <summary>
        /// Получить или установить значение из коллекции
        /// </summary>
        /// <param name="elementId">id элемента</param>
        /// <param name="predicate">Условие выборки элементов</param>
        /// <returns>Значение из коллекции</returns>
        public virtual T this[string elementId, Predicate<T> predicate = null]
        {
            get
            {
                T result;
                if (TryGetValue(elementId, out result, predicate))
                {
                    //Find explicitly in map
                    return result;
                }
                // Find repeats the same lookup, so a missing or rejected id yields default(T).
                return Find(elementId, predicate);
            }
            // The map key is the indexer argument, not value.Id, and the two may differ. Replacing
            // an existing key raises Added for the new value, with no Removing or Removed for the
            // old one. A value rejected by the predicate is dropped silently, and null values are
            // not checked here.
            set
            {
                if (predicate == null || predicate(value))
                {
                    if (!_map.ContainsKey(elementId))
                    {
                        _map.Add(elementId, value);
                        OnElementAdded(this, value);
                    }
                    else
                    {
                        _map[elementId] = value;
                        OnElementAdded(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// Добавить элемент в группу
        /// </summary>
        /// <param name="element">Элемент</param>
        /// <param name="predicate">Условие выборки элементов</param>
        public bool Add(T element, Predicate<T> predicate)
        {
            if (ReferenceEquals(element, null))
            {
                OnLogMessage(LogLevel.Error, string.Format("попытка добавить неинициализованный объект (== null) в {0} {1}", Id, Label), LogDomain.General);
                return false;
            }

            if (string.IsNullOrEmpty(element.Id))
            {
                OnLogMessage(LogLevel.Error, string.Format("попытка добавить объект с незаданным Id в {0} {1}", Id, Label), LogDomain.General);
                return false;
            }

            // A rejection by the predicate returns false without logging, unlike a null element,
            // an empty Id or a duplicate.
            var valueAccepted = predicate == null || predicate(element);
            if (!valueAccepted)
            {
                return false;
            }

            // Duplicates are detected by Id only. The existing element is kept and the new one is
            // rejected.
            if (_map.ContainsKey(element.Id))
            {
                OnLogMessage(LogLevel.Error, string.Format("добавляемый {0} уже содержится в {1}", element.GetLogId(LogIdType.Both), GetLogId(LogIdType.Both)), LogDomain.General);
                return false;
            }

            // The element is stored before DerivedAdd and Added run, so handlers already see it in
            // the group.
            _map.Add(element.Id, element);
            DerivedAdd(element);
            OnElementAdded(this, element);

            return true;
        }

        /// <summary>
        /// Добавить элемент в группу
        /// </summary>
        /// <param name="elements">Список добавляемых элементов</param>
        public void Add(params T[] elements)
        {
            GenericHelper.ApplyAction(elements, e => Add(e));
        }

        /// <summary>
        /// Добавить несколько элементов в группу
        /// </summary>
        /// <param name="elements">Список добавляемых элементов</param>
        /// <param name="predicate">Условие выборки</param>
        public void Add(IEnumerable<T> elements, Predicate<T> predicate = null)
        {
            foreach (var element in elements)
            {
                Add(element, predicate);
            }
        }

        /// <summary>
        /// Производной класс может переопределить это событие
        /// </summary>
        /// <param name="element">Добавляемый элемент</param>
        protected virtual void DerivedAdd(T element)
        {
        }

        /// <summary>
        /// Удалить элемент(ы) по Id и/или условию
        /// </summary>
        /// <param name="elementId">Id удаляемого элемента</param>
        /// <param name="predicate">Условие выборки</param>
        public bool Remove(string elementId, Predicate<T> predicate = null)
        {
            T element;
            if (!TryGetValue(elementId, out element, predicate))
            {
                return false;
            }
            // Removing fires while the element is still in the map. Removed fires after
            // DerivedRemove, once the element is gone.
            OnElementRemoving(this, element);
            _map.Remove(elementId);
            DerivedRemove(element);
            OnElementRemoved(this, element);

            return true;
        }

        /// <summary>
        /// Удалить элементы
        /// </summary>
        /// <param name="elements">Список удаляемых элементов</param>
        public bool Remove(params T[] elements)
        {
            return elements.ApplyFunction(e => Remove(e));
        }

        /// <summary>
        /// Удалить несколько элементов
        /// </summary>
        /// <param name="elements">Список удаляемых элементов</param>
        /// <param name="predicate">Условие выборки</param>
        public bool Remove(IEnumerable<T> elements, Predicate<T> predicate = null)
        {
            return elements.ApplyFunction(predicate, e => Remove(e));
        }

        /// <summary>
        /// Удалить элемент из группы
        /// </summary>
        /// <param name="element">Удалемый элемент</param>
        /// <param name="predicate">Условие выборки</param>
        public bool Remove(T element, Predicate<T> predicate)
        {
            // Matching is by reference identity, not Equals. The snapshot keeps the loop valid
            // while Remove changes the map.
            foreach (var elm in _map.Values.ToList())
            {
                if (ReferenceEquals(element, elm) && (predicate == null || predicate(elm)))
                {
                    // The predicate was already checked above, so removal goes by Id alone.
                    return Remove(elm.Id);
                }
            }
            return false;
        }

        /// <summary>
        /// Удалить все элементы из группы
        /// </summary>
        /// <param name="predicate">Предикат для выборки</param>
        public virtual void Clear(Predicate<T> predicate)
        {
            // Each element is removed one at a time, so Removing and Removed fire for every
            // element.
            this.ApplyFunction(predicate, e => Remove(e), false);
        }

        /// <summary>
        /// Производной класс может переопределить это событие
        /// </summary>
        /// <param name="element">Удаляемый элемент</param>
        protected virtual void DerivedRemove(T element)
        {
        }

        /// <summary>
        /// Содержит указанный id в группе
        /// </summary>
        /// <param name="id">Id элемента</param>
        /// <param name="predicate">Условие выборки</param>
        public virtual bool Contains(string id, Predicate<T> predicate = null)
        {
            T element;
            if (!_map.TryGetValue(id, out element))
                return false;
            return predicate == null || predicate(element);
        }

        /// <summary>
        /// Содержит указанный элемент в группе
        /// </summary>
        /// <param name="element">Элемент группы</param>
        /// <param name="predicate">Условие выборки</param>
        public virtual bool Contains(T element, Predicate<T> predicate)
        {
            // Membership is by reference identity, so a different instance with the same Id is not
            // found.
            return (_map.Count != 0 && _map.Any(a => (ReferenceEquals(a.Value, element)) && (predicate == null || predicate(a.Value))));
        }

        /// <summary>
        /// Найти элемент по его идентификатору
        /// </summary>
        /// <param name="elementId">Id элемента</param>
        /// <param name="predicate">Условие выборки</param>
        public virtual T Find(string elementId, Predicate<T> predicate = null)
        {
            T element;
            return (TryGetValue(elementId, out element, predicate)) ? element : default(T);
        }

        /// <summary>
        /// Найти элемент определенного типа по его идентификатору
        /// </summary>
        /// <param name="elementId">Id элемента</param>
        /// <param name="predicate">Условие выборки</param>
        public virtual TElement Find<TElement>(string elementId, Predicate<T> predicate = null) where TElement : Element
        {
            return Find(elementId, predicate) as TElement;
        }

        #region IEnumerable<T> Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable Members

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Count() resolves to the predicate overload with null, which gives the total element
            // count.
            return "{0} [{1}]".FormatWith(Id, Count());
        }

        /// <summary>
        /// Derived classes insert own initalization code here.
        /// </summary>
        protected override bool DerivedInitialize()
        {
            var result = base.DerivedInitialize();
            var allInitialized = this.ApplyFunction(e => !e.IsInitialized, e => e.Initialize(), false);
            return (allInitialized) && result;
        }

        /// <summary>
        /// Количество элементов, удовлетворяющих условию
        /// </summary>
        /// <param name="predicate">Условие выборки</param>
        /// <returns>Количество элементов</returns>
        public virtual int Count(Predicate<T> predicate = null)
        {
            // With a predicate, every element is visited.
            return predicate == null ? _map.Count : _map.Values.Count(e => predicate(e));
        }
    }
}
