using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Lorlevex.Ixrivo.Framework.Base.DataSources {
    /// <summary>
    /// Базовый класс для источника данных <see cref="ISequenceDataSource{T}"/>.
    /// </summary>
    /// <typeparam name="TSourceValue">Тип значений из источника данных.</typeparam>
    public abstract class SequenceDataSourceBase<TSourceValue, TValue> : ISequenceDataSourceBase<TValue> {
        /// <summary>
        /// Значения из источника данных.
        /// </summary>
        private IEnumerable _values;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SequenceDataSourceBase{TSourceValue}"/> с заданными значениями.
        /// </summary>
        /// <param name="sourceValues">Значения из источника данных.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="sourceValues"/> не должен быть равен <c>null</c>.</exception>
        protected SequenceDataSourceBase(IEnumerable<TSourceValue> sourceValues)
            : this((IEnumerable)sourceValues) {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SequenceDataSourceBase{TSourceValue}"/> с заданными значениями.
        /// </summary>
        /// <param name="values">Значения из источника данных.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="values"/> не должен быть равен <c>null</c>.</exception>
        protected SequenceDataSourceBase(IEnumerable values) {
            // Null is rejected up front so the enumerators can call GetEnumerator on Values
            // without a check.
            if (values == null) {
                throw new ArgumentNullException("values");
            }
            // The constructor goes through the Values setter so an observable collection is
            // subscribed to CollectionChanged.
            Values = values;
        }

        /// <summary>
        /// Получает или задает значения из источника данных.
        /// </summary>
        /// <value>Значения из источника данных.</value>
        /// <exception cref="System.ArgumentNullException">Value is null.</exception>
        public IEnumerable Values {
            get {
                return _values;
            }

            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                _values = value;

                // Each assignment subscribes to the new collection without unsubscribing from the
                // previous one, so an old observable collection keeps raising DataSourceChanged
                // and keeps this object referenced.
                var observableCollection = _values as INotifyCollectionChanged;
                if (observableCollection != null) {
                    observableCollection.CollectionChanged += ObservableCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Возникает, когда изменяются данные в источнике данных <see cref="ISequenceDataSource"/>.
        /// </summary>
        public event Action<object, IElement> DataSourceChanged;

        /// <summary>
        /// Возвращает перечислитель, который обходит элементы этого объекта.
        /// </summary>
        /// <returns>Перечислитель, который обходит элементы этого объекта.</returns>
        public abstract ISequenceEnumerator<TValue> GetValueEnumerator();

        private void ObservableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            OnDataChanged();
        }

        /// <summary>
        /// Вызывает событие <see cref="DataSourceChanged"/>.
        /// </summary>
        protected virtual void OnDataChanged() {
            // The event is raised with a null element, so handlers learn only that something
            // changed, not what.
            if (DataSourceChanged != null) {
                DataSourceChanged(this, null);
            }
        }
    }

    /// <summary>
    /// Источник любого количества единозначных данных с указанием пути к необходимым данным.
    /// </summary>
    /// <typeparam name="TSourceValue">Тип данных из источника данных.</typeparam>
    public class SequenceDataSource<TSourceValue, TValue> : SequenceDataSourceBase<TSourceValue, TValue> {
        /// <summary>
        /// Отображение элемента однозначных данных в значение данных.
        /// </summary>
        /// <remarks>
        /// Если значение равно <c>null</c>, то <c>default(TValue)</c>.
        /// </remarks>
        protected Func<TSourceValue, TValue> _yMapping;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SequenceDataSource{TSourceValue}"/>
        /// с заданной последовательностью данных.
        /// </summary>
        /// <param name="sourceValues">Последовательность используемых данных.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="sourceValues"/> не должен быть равен <c>null</c>.</exception>
        public SequenceDataSource(IEnumerable<TSourceValue> sourceValues)
            : this((IEnumerable)sourceValues) {
        }

        /// <summary>
        /// When source and target types are the same an identity mapping is installed; otherwise
        /// values map to default(TValue) until a mapping is set.
        /// </summary>
        public SequenceDataSource(IEnumerable values) : base(values) {
            if (typeof(TSourceValue) == typeof(TValue)) {
                // The boxing cast through object is required because the compiler cannot prove
                // TSourceValue converts to TValue.
                SetYMapping(x => (TValue)(object)x);
            }
        }

        /// <summary>
        /// Получает или задает отображение элемента однозначных данных в значение данных.
        /// </summary>
        /// <value>Отображение элемента однозначных данных в значение данных.</value>
        public Func<TSourceValue, TValue> YMapping {
            get {
                return _yMapping;
            }

            set {
                SetYMapping(value);
            }
        }

        /// <summary>
        /// Устанавливает для <see cref="YMapping"/> значение <paramref name="mapping"/>
        /// и оповещает о внесенных изменениях в данные.
        /// </summary>
        /// <param name="mapping">Новое значение отображения элемента однозначных данных в значение данных.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="mapping"/> не должен быть равен <c>null</c>.</exception>
        public void SetYMapping(Func<TSourceValue, TValue> mapping) {
            // Null is rejected here, so once set through this method the mapping cannot be
            // cleared; FillElement still guards against an unset one.
            if (mapping == null) {
                throw new ArgumentNullException("mapping");
            }

            _yMapping = mapping;
            // Setting a mapping counts as a data change so consumers recompute their values.
            OnDataChanged();
        }

        internal void FillElement(TSourceValue current, ref TValue val) {
            val = _yMapping == null ? default(TValue) : _yMapping(current);
        }

        /// <summary>
        /// Возвращает перечислитель, который обходит получаемые методом <see cref="DataSetter{TSource}.GetValueEnumerator"/>
        /// элементы.
        /// </summary>
        /// <returns>Перечислитель, который обходит получаемые методом <see cref="GetValueEnumerator"/> элементы.</returns>
        public override ISequenceEnumerator<TValue> GetValueEnumerator() {
            return new SequenceEnumerator<TSourceValue, TValue>(this);
        }
    }

    /// <summary>
    /// Перечислитель значений для указанного <see cref="SequenceDataSource{TSourceValue}"/>.
    /// </summary>
    /// <typeparam name="TSourceValue">Тип данных из источника.</typeparam>
    public sealed class SequenceEnumerator<TSourceValue, TValue> : ISequenceEnumerator<TValue> {
        /// <summary>
        /// Источник данных.
        /// </summary>
        private readonly SequenceDataSource<TSourceValue, TValue> _dataSource;

        /// <summary>
        /// Перечислитель данных в источнике данных.
        /// </summary>
        private readonly IEnumerator _valuesEnumerator;
        /// <summary>
        /// Создает новый экземпляр класса <see cref="SequenceEnumerator{TSourceValue}"/> с заданным источником данных.
        /// </summary>
        /// <param name="dataSource">Источник данных.</param>
        public SequenceEnumerator(SequenceDataSource<TSourceValue, TValue> dataSource) {
            _dataSource = dataSource;
            // The values sequence is captured at construction; replacing Values afterwards does
            // not affect an existing enumerator.
            _valuesEnumerator = dataSource.Values.GetEnumerator();
        }

        /// <summary>
        /// Перемещает перечислитель на следующий элемент.
        /// </summary>
        /// <returns>Если перечислитель усыпешно перешел к следующему элементу, то <c>true</c>; иначе <c>false</c>.</returns>
        public bool MoveNext() {
            return _valuesEnumerator.MoveNext();
        }

        /// <summary>
        /// Возвращает текущий элемент.
        /// </summary>
        public void GetCurrent(ref TValue val) {
            // The cast throws if the untyped Values collection holds an item that is not
            // TSourceValue.
            _dataSource.FillElement((TSourceValue)_valuesEnumerator.Current, ref val);
        }

        /// <summary>
        /// Выполняет определяемые приложением задачи, связанные с удалением, высвобождением или сбросом неуправляемых ресурсов.
        /// </summary>
        public void Dispose() {
        }
    }

    /// <summary>
    /// Базовый класс для источника данных <see cref="IPairDataSource{TKey,TValue}"/>.
    /// </summary>
    /// <typeparam name="TSourceKey">Тип данных из пары-ключа.</typeparam>
    /// <typeparam name="TSourceValue">Тип данных из пары-значения.</typeparam>
    /// <typeparam name="TKey">Тип данных из пары-ключа.</typeparam>
    /// <typeparam name="TValue">Тип данных из пары-значения.</typeparam>
    public abstract class EnumerableDataSourceBase<TSourceKey, TSourceValue, TKey, TValue> : SequenceDataSource<TSourceValue, TValue>, IPairDataSource<TKey, TValue> {
        /// <summary>
        /// Ключи из источника данных.
        /// </summary>
        private IEnumerable _sourceKeys;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EnumerableDataSourceBase{TSourceKey,TSourceValue}"/>
        /// с заданными ключами и значениями.
        /// </summary>
        /// <param name="keys">Ключи из источника данных.</param>
        /// <param name="values">Значения из источника данных.</param>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="keys"/> и <paramref name="values"/> не должны равняться <c>null</c>.</exception>
        protected EnumerableDataSourceBase(IEnumerable<TSourceKey> keys, IEnumerable<TSourceValue> values)
            : this((IEnumerable)keys, (IEnumerable)values) {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EnumerableDataSourceBase{TSourceKey,TSourceValue}"/>
        /// с заданными ключами и значениями.
        /// </summary>
        /// <param name="keys">Ключи из источника данных.</param>
        /// <param name="values">Значения из источника данных.</param>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="keys"/> и <paramref name="values"/> не должны равняться <c>null</c>.</exception>
        protected EnumerableDataSourceBase(IEnumerable keys, IEnumerable values) : base(values) {
            if (keys == null) {
                throw new ArgumentNullException("keys");
            }
            // Uses the property so an observable key collection is subscribed, as the values
            // passed to the base constructor are.
            Keys = keys;
        }

        /// <summary>
        /// Получает или задает ключи из источника данных.
        /// </summary>
        /// <value>Ключи из источника данных.</value>
        /// <exception cref="ArgumentNullException">Value is null.</exception>
        public IEnumerable Keys {
            get {
                return _sourceKeys;
            }

            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                _sourceKeys = value;

                var observableCollection = _sourceKeys as INotifyCollectionChanged;
                if (observableCollection != null) {
                    observableCollection.CollectionChanged += ObservableCollectionChanged;
                }
            }
        }

        /// <summary>
        /// A separate handler is needed because the base handler is private; both raise the same
        /// DataSourceChanged.
        /// </summary>
        private void ObservableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            OnDataChanged();
        }

        /// <summary>
        /// Возвращает перечислитель, который обходит получаемые методом <see cref="DataSetter{TSource}.GetValueEnumerator"/>
        /// элементы.
        /// </summary>
        /// <returns>Перечислитель, который обходит получаемые методом <see cref="GetPairEnumerator"/> элементы.</returns>
        /// <inheritdoc />
        public abstract IPairEnumerator<TKey, TValue> GetPairEnumerator();
    }

    /// <summary>
    /// Источник любого количества пар исходных данных с указанием путей к необходимым данным.
    /// </summary>
    /// <typeparam name="TSourceKey">Тип исходных значений на оси x.</typeparam>
    /// <typeparam name="TSourceValue">Тип исходных значений на оси y.</typeparam>
    /// <typeparam name="TKey">Тип значений на оси x.</typeparam>
    /// <typeparam name="TValue">Тип значений на оси y.</typeparam>
    public class EnumerableDataSource<TSourceKey, TSourceValue, TKey, TValue> : EnumerableDataSourceBase<TSourceKey, TSourceValue, TKey, TValue> {
        /// <summary>
        /// Отображение ключа на оси x в значение данных.
        /// </summary>
        /// <remarks>
        /// Если значение равно <c>null</c>, то <c>default(TKey)</c>.
        /// </remarks>
        private Func<TSourceKey, TKey> _xMapping;

        /// <summary>
        /// Отображение ключа на оси x и значения на оси y в пару данных.
        /// </summary>
        private Func<TSourceKey, KeyValuePair<TKey, TValue>> _xyMapping;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EnumerableDataSource{TSourceKey, TSourceValue}"/>
        /// с заданными ключами и значениями.
        /// </summary>
        /// <param name="keys">Ключи из источника данных.</param>
        /// <param name="values">Значения из источника данных.</param>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="keys"/> и <paramref name="values"/> не должны равняться <c>null</c>.</exception>
        public EnumerableDataSource(IEnumerable<TSourceKey> keys, IEnumerable<TSourceValue> values)
            : base(keys, values) {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EnumerableDataSource{TSourceKey, TSourceValue}"/>
        /// с заданными ключами и значениями.
        /// </summary>
        /// <param name="keys">Ключи из источника данных.</param>
        /// <param name="values">Значения из источника данных.</param>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="keys"/> и <paramref name="values"/> не должны равняться <c>null</c>.</exception>
        public EnumerableDataSource(IEnumerable keys, IEnumerable values)
            : base(keys, values) {
        }

        /// <summary>
        /// Получает или задает отображение ключа на оси x в значение данных.
        /// </summary>
        /// <value>Отображение ключа на оси x в значение данных..</value>
        public Func<TSourceKey, TKey> XMapping {
            get {
                return _xMapping;
            }

            set {
                SetXMapping(value);
            }
        }

        /// <summary>
        /// Получает или задает отображение ключа на оси x и значения на оси y в пару данных.
        /// </summary>
        /// <value>Отображение ключа на оси x и значения на оси y в пару данных.</value>
        public Func<TSourceKey, KeyValuePair<TKey, TValue>> XYMapping {
            get {
                return _xyMapping;
            }

            set {
                SetXYMapping(value);
            }
        }

        /// <summary>
        /// Устанавливает для <see cref="XMapping"/> значение <paramref name="mapping"/>
        /// и оповещает о внесенных изменениях в данные.
        /// </summary>
        /// <param name="mapping">Новое значение отображения ключа на оси x в значение данных.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="mapping"/> не должен быть равен <c>null</c>.</exception>
        public void SetXMapping(Func<TSourceKey, TKey> mapping) {
            if (mapping == null) {
                throw new ArgumentNullException("mapping");
            }

            _xMapping = mapping;
            OnDataChanged();
        }

        /// <summary>
        /// Устанавливает для <see cref="XYMapping"/> значение <paramref name="mapping"/>
        /// и оповещает о внесенных изменениях в данные.
        /// </summary>
        /// <param name="mapping">Новое значение отображения ключа на оси x и значения на оси y в пару данных.</param>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="mapping"/> не должен быть равен <c>null</c>.</exception>
        public void SetXYMapping(Func<TSourceKey, KeyValuePair<TKey, TValue>> mapping) {
            if (mapping == null) {
                throw new ArgumentNullException("mapping");
            }

            _xyMapping = mapping;
            OnDataChanged();
        }

        /// <summary>
        /// Возвращает перечислитель, который обходит получаемые методом <see cref="DataSetter{TSource}.GetValueEnumerator"/>
        /// элементы.
        /// </summary>
        /// <returns>Перечислитель, который обходит получаемые методом <see cref="GetPairEnumerator"/> элементы.</returns>
        /// <inheritdoc />
        public override IPairEnumerator<TKey, TValue> GetPairEnumerator() {
            return new EnumerablePairEnumerator<TSourceKey, TSourceValue, TKey, TValue>(this);
        }

        internal void FillKeyValuePair(TSourceKey key, TSourceValue val, ref KeyValuePair<TKey, TValue> pair) {
            // XYMapping, when set, takes priority and builds the pair from the key alone; the
            // source value and the separate mappings are ignored.
            if (_xyMapping != null) {
                pair = _xyMapping(key);
                return;
            }
            // Each half falls back to its default independently, e.g. with only an X mapping the
            // pair is (mapped key, default(TValue)).
            pair = new KeyValuePair<TKey, TValue>(
                _xMapping == null ? default(TKey) : _xMapping(key),
                _yMapping == null ? default(TValue) : _yMapping(val));
        }
    }

    /// <summary>
    /// Перечислитель пар для указанного <see cref="EnumerableDataSource{TSourceKey, TSourceValue}"/>.
    /// </summary>
    /// <typeparam name="TSourceKey">Тип данных исходной пары-ключа.</typeparam>
    /// <typeparam name="TSourceValue">Тип данных исходной пары-значения.</typeparam>
    /// <typeparam name="TKey">Тип данных пары-ключа.</typeparam>
    /// <typeparam name="TValue">Тип данных пары-значения.</typeparam>
    public sealed class EnumerablePairEnumerator<TSourceKey, TSourceValue, TKey, TValue> : IPairEnumerator<TKey, TValue> {
        /// <summary>
        /// Источник данных.
        /// </summary>
        private readonly EnumerableDataSource<TSourceKey, TSourceValue, TKey, TValue> _dataSource;

        /// <summary>
        /// Перечислитель ключей в источнике данных.
        /// </summary>
        private readonly IEnumerator _keysEnumerator;

        /// <summary>
        /// Перечислитель значений в источнике данных.
        /// </summary>
        private readonly IEnumerator _valuesEnumerator;

        /// <summary>
        /// Создает новый экземпляр класса <see cref="EnumerablePairEnumerator{TSourceKey,TSourceValue}"/> с заданным источником данных.
        /// </summary>
        /// <param name="dataSource">Источник данных.</param>
        public EnumerablePairEnumerator(EnumerableDataSource<TSourceKey, TSourceValue, TKey, TValue> dataSource) {
            _dataSource = dataSource;
            _keysEnumerator = dataSource.Keys.GetEnumerator();
            _valuesEnumerator = dataSource.Values.GetEnumerator();
        }

        /// <summary>
        /// Перемещает перечислитель на следующий элемент.
        /// </summary>
        /// <returns>Если перечислитель усыпешно перешел к следующему элементу, то <c>true</c>; иначе <c>false</c>.</returns>
        public bool MoveNext() {
            // Enumeration stops at the shorter of keys and values; surplus items in the longer
            // sequence are never read.
            bool moveNext = false;
            // The key enumerator advances first; when keys run out, values are not advanced.
            moveNext = _keysEnumerator.MoveNext();
            if (moveNext) {
                moveNext = _valuesEnumerator.MoveNext();
            }
            return moveNext;
        }

        /// <summary>
        /// Возвращает текущий элемент.
        /// </summary>
        public void GetCurrent(ref TValue val) {
            _dataSource.FillElement((TSourceValue)_valuesEnumerator.Current, ref val);
        }

        public void GetCurrent(ref KeyValuePair<TKey, TValue> pair) {
            _dataSource.FillKeyValuePair((TSourceKey)_keysEnumerator.Current, (TSourceValue)_valuesEnumerator.Current, ref pair);
        }

        /// <summary>
        /// Выполняет определяемые приложением задачи, связанные с удалением, высвобождением или сбросом неуправляемых ресурсов.
        /// </summary>
        public void Dispose() {
        }
    }
}
