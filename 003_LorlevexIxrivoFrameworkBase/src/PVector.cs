using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base.DataSources;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Base
{
    public class PVector<TValue> : Parameter, IEnumerable<TValue>, ISequenceDataSourceBase<TValue>
    {
        private readonly List<TValue> _list = new List<TValue>();
        private ISequenceDataSourceBase<TValue> _dataSource;

        #region Параметры

        public PVector(string id, string label = null)
            : base(id, label)
        {
            Type = ParameterType.Vector;
        }

        public ISequenceDataSourceBase<TValue> DataSource
        {
            get { return _dataSource; }
            // Assigning the source raises a change named "DataSource".
            set
            {
                _dataSource = value;
                OnDataChanged(this, "DataSource");
            }
        }

        #endregion

        #region Xml

        /// <summary>
        /// Items are joined with ';' and the trailing separator is trimmed, e.g. [1.5, 2] gives
        /// "1.5;2". An empty vector gives an empty string.
        /// </summary>
        public override string ValueString(string valueOutputFormat = null)
        {
            var valueString = new StringBuilder();
            string itemString;

            foreach (var item in _list)
            {
                itemString = item.ToString();
                // For doubles, a decimal comma from the current culture is turned into '.', so
                // that the written text does not depend on the culture.
                if (typeof(TValue) == typeof(double))
                    itemString = itemString.Replace(',', '.');

                valueString.Append(itemString);
                valueString.Append(";");
            }
            if (valueString.Length > 1)
                valueString.Length--;

            return valueString.ToString();
        }

        /// <summary>
        /// Реализация вектора по умолчанию (На данный момент не реализована)
        /// </summary>
        /// <returns></returns>
        public override string DefaultValueString(string valueOutputFormat = null)
        {
            return string.Empty; 
        }

        /// <summary>
        /// Установка значения вектора по умолчанию (На данный момент не реализована)
        /// </summary>
        public override bool SetDefaultValue(string val)
        {
            return false;
        }

        /// <summary>
        /// Attributes are copied with ToList because consumed ones are removed inside the loop,
        /// which would otherwise change the collection being enumerated. Only "Value" is consumed
        /// here; the rest stay on the element, and RemoveIfEmpty runs on it afterwards.
        /// </summary>
        protected override bool DerivedSetDataByXml(XElement xroot, System.IO.FileInfo file = null)
        {
            var success = base.DerivedSetDataByXml(xroot, file);
            if (!success)
                return false;

            foreach (var attr in xroot.Attributes().ToList())
            {
                switch (attr.Name.ToString())
                {
                    case "Value":
                        // SetValue replaces the items already present; an empty vector is
                        // written as Value="".
                        if (attr.Value.Length == 0 || SetValue(attr.Value))
                            attr.Remove();
                        else
                            success = false;
                        break;
                }
            }

            XmlHelper.RemoveIfEmpty(xroot);

            return success;
        }

        /// <summary>
        /// Parses semicolon- or space-separated text (strings: semicolon only) into the items of the
        /// vector, e.g. "1.5;2 3" gives three items. Null or empty input returns false and changes
        /// nothing. Parsing stops at the first item that fails and returns false, but items parsed
        /// before it stay in the vector.
        /// </summary>
        public override bool SetValue(string val)
        {
            if (string.IsNullOrEmpty(val))
                return false;

            // ValueString joins with ';' only, so strings (e.g. paths with spaces) are split on ';' alone;
            // the new items replace the old ones.
            var split = val.Split(typeof(TValue) == typeof(string) ? new[] { ';' } : CommonUtil.SpaceSemicolumnSplits, StringSplitOptions.RemoveEmptyEntries);
            _list.Clear();

            foreach (var s in split)
            {
                TValue item = default(TValue);
                bool isValueAcceptable = CommonUtil.TryParse(s, ref item);
                if (!isValueAcceptable)
                    return false;

                Add(item);
            }
            return true;
        }

        #endregion

        #region Получение и установка данных

        /// <summary>
        /// Возвращает элемент по индексу
        /// </summary>
        public TValue this[int index]
        {
            // An index at or past the end returns the default value instead of throwing. A
            // negative index still throws from the list.
            get
            {
                if (index >= _list.Count)
                    return default(TValue);
                return _list[index];
            }
            // Unlike the getter, the setter requires an existing index.
            set
            {
                _list[index] = value;
                OnDataChanged(this);
            }
        }
        
        /// <summary>
        /// Возвращает длину вектора
        /// </summary>
        public int Length { get { return _list.Count; } }

        /// <summary>
        /// Возвращает true, если элементов в векторе нет
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            return _list.Count == 0;
        }

        /// <summary>
        /// Возвращает количество элементов вектора, удовлетворяющих условию
        /// </summary>
        public int Count(Predicate<TValue> predicate = null)
        {
            if(predicate != null)
                return _list.Count(item => predicate(item));

            return _list.Count;
        }

        #endregion

        #region Добавление и удаление

        /// <summary>
        /// Добавляет новый элемент в вектор. Значение элемента по умолчанию.
        /// Если передано ограничение - вектор осуществляется только в том случае, если значение удовлетворяет ему
        /// </summary>
        public void Add(TValue val, Predicate<TValue> predicate = null)
        {
            if (predicate == null || predicate(val))
                _list.Add(val);
        }

        /// <summary>
        /// Добавляет новые элементы в вектор. Значения элементов по умолчанию.
        /// Если передано ограничение - вектор осуществляется только в том случае, если значение удовлетворяет ему
        /// </summary>
        public void Add(IEnumerable<TValue> values, Predicate<TValue> predicate = null)
        {
            if (values == null)
                throw new ArgumentNullException("values");
            foreach (var val in values)
                Add(val, predicate);
        }

        /// <summary>
        /// Добавляет новые элементы в вектор. Неограниченное число элементов.
        /// </summary>
        public void Add(params TValue[] p)
        {
            foreach (var el in p)
                Add(el);
        }

        /// <summary>
        /// Удаляет указанный элемент из вектора. Возвращает true, если элемент успешно удалён
        /// </summary>
        public bool Remove(TValue val)
        {
            // A missing value returns false without raising a change. Only the first equal
            // occurrence is removed.
            if (!_list.Contains(val))
                return false;
            
            bool success = _list.Remove(val);

            OnDataChanged(this); 

            return success;
        }

        /// <summary>
        /// Удаляет указанные элементы из вектора. Возвращает число успешно удалённых элементов
        /// </summary>
        /// <returns></returns>
        public int Remove(Predicate<TValue> predicate)
        {
            // Matches are copied first, because Remove changes the list being filtered. Each
            // removal raises its own change.
            return _list.Where(element => predicate(element)).ToList().Count(Remove);
        }

        /// <summary>
        /// Удаляет все элементы из вектора.
        /// </summary>
        public void Clear()
        {
            // The list is copied before removing. Each element raises one change, and an empty
            // vector raises none.
            foreach (var val in _list.ToList())
                Remove(val);
        }

        #endregion

        #region Поиск и фильтрация

        /// <summary>
        /// Проверяет, содержит ли вектор данный элемент. При успешной попытке возвращает true, иначе false
        /// </summary>
        public bool Contains(TValue val)
        {
            return _list.Contains(val);
        }

        public bool Any(Predicate<TValue> predicate)
        {
            return _list.Any(item => predicate(item));
        }

        #endregion

        #region Итераторы

        /// <summary>
        /// Позволяет пройтись по всем значениям вектора
        /// </summary>
        public IEnumerable<TValue> Values
        {
            // When a DataSource is set, enumeration reads only from that source and ignores the
            // local list. Length, the indexer and Count still report the local list.
            get
            {
                if (_dataSource == null)
                {
                    foreach (var value in _list)
                        yield return value;
                    yield break;
                }

                var valueEnumerator = _dataSource.GetValueEnumerator();
                // One variable is reused and filled by reference for every element the source
                // yields.
                var value2 = default(TValue);
                while (valueEnumerator.MoveNext())
                {
                    valueEnumerator.GetCurrent(ref value2);
                    yield return value2;
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        #endregion 

        #region Получение IEnumerator по источнику

        /// <summary>
        /// Without a source, the local list is wrapped in a sequence source with an identity
        /// mapping, so callers get the same enumerator type in both cases.
        /// </summary>
        public ISequenceEnumerator<TValue> GetValueEnumerator()
        {
            if (_dataSource == null)
            {
                var xyDataSource = new SequenceDataSource<TValue, TValue>(_list);
                xyDataSource.SetYMapping(y => y);

                return new SequenceEnumerator<TValue, TValue>(xyDataSource);
            }

            return _dataSource.GetValueEnumerator();
        }

        #endregion

        #region Обработка событий

        public event Action<object, IElement> DataSourceChanged;

        protected virtual void OnDataSourceChanged(object obj, IElement iElement)
        {
            if (DataSourceChanged != null)
                DataSourceChanged(obj, iElement);
        }

        /// <summary>
        /// Применяет выражение поиска для вектора
        /// </summary>
        public IEnumerable<TValue> Where(Predicate<TValue> predicate)
        {
            // The filter is deferred and runs over the live list when enumerated.
            return _list.Where(element => predicate(element));
        }

        /// <summary>
        /// Применяет выражение к каждому элементу вектора. Если не передано ограничение - выражение будер применено ко всем элементам.
        /// Возращает число элементов, к которым была успешно применена функция. В противном случае возращает 0.
        /// </summary>
        public int Process(Func<TValue, TValue> function, Predicate<TValue> predicate = null)
        {
            // Elements are replaced in place without raising a data change.
            int result = 0;

            for (int i = 0; i < _list.Count; i++)
            {
                var val = _list[i];
                if (predicate == null)
                {
                    _list[i] = function(val);
                    result++;
                }
                else if (predicate(val))
                {
                    _list[i] = function(val);
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Возвращает индекс значения item. В случае неудачи - -1
        /// </summary>
        public int IndexOf(TValue item)
        {
            return _list.IndexOf(item);
        }

        #endregion

        #region Связь с PScalar

        private PScalar<TValue> _boundScalar;
        
        /// <summary>
        /// Задает, необходимо ли автоматически захватывать изменения скалярной величины, если она привязана
        /// </summary>
        public bool AutoCatchScalarValues { get; set; }

        /// <summary>
        /// Привязывает входную скалярную величину к вектору.
        /// Связь положительная.
        /// </summary>
        public void BindScalar(PScalar<TValue> scalar)
        {
            if(scalar == null)
                throw new ArgumentNullException("scalar");

            // Only one scalar is held, and a new call overwrites the reference.
            _boundScalar = scalar;
            _boundScalar.DataChanged += OnDataChanged;
        }

        /// <summary>
        /// Отвязывает скалярную величину, если она была привязана
        /// </summary>
        public void UnBindScalar()
        {
            if (_boundScalar != null)
            {
                _boundScalar.DataChanged -= OnDataChanged;
                _boundScalar = null;
            }
        }

        /// <summary>
        /// With AutoCatchScalarValues on, every change of the bound scalar appends its value;
        /// changes raised by this vector itself (Remove, the indexer setter, DataSource) do not.
        /// </summary>
        protected override void OnDataChanged(IElement iElement, string propertyName = null)
        {
            base.OnDataChanged(iElement, propertyName);
            if (AutoCatchScalarValues && iElement == _boundScalar)
                CatchScalarValue();
        }

        /// <summary>
        /// Захватывает текущее значение привязанчой скалярной величины и добавляет в вектор.
        /// Если передано ограничение - данные будут добавленны только при его выполнении.
        /// </summary>
        public void CatchScalarValue(Predicate<PScalar<TValue>> predicate = null)
        {
            // Without a bound scalar, an error is logged and nothing is added.
            if (_boundScalar == null)
            {
                OnLogMessage(NLog.LogLevel.Error, "Связанный скалярный параметр не задан");
                return;
            }
            var value = _boundScalar.Value;

            // The predicate receives the scalar itself, not the value read from it.
            if (predicate == null || predicate(_boundScalar))
                Add(value);
        }

        #endregion

        #region Приведение к строке

        public override string ToString()
        {
            // For example, "X[3]" for a vector with id X and three items.
            return string.Format("{0}[{1}]", Id, Length);
        }

        public override IEnumerable<string> AllowedXmlNames
        {
            get { yield return "PVector"; }
        }

        #endregion
    }
}
