using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using NLog;
using Lorlevex.Ixrivo.Framework.Base.DataSources;
using Lorlevex.Ixrivo.Framework.Base.Units;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Base {
	/// <summary> Параметр, представляющий собой словарь "ключ-значение". </summary>
	/// <typeparam name="TKey"> Тип ключей. </typeparam>
	/// <typeparam name="TValue"> Тип значений. </typeparam>
	public class PDictionary<TKey, TValue> : Parameter, IEnumerable<KeyValuePair<TKey, TValue>>, IPairDataSource<TKey, TValue> {

		////////////
		// FIELDS //
		////////////

		/// <summary> Источник данных. </summary>
		private IPairDataSource<TKey, TValue> _dataSource;

		/// <summary> Словарь значений. </summary>
		private readonly Dictionary<TKey, TValue> _map = new Dictionary<TKey, TValue>();

		/// <summary> Скалярный параметр, значения которого автоматически добавляются в параметр - список. </summary>
		private PScalar<TValue> _boundScalar;

		/// <summary> Функция, из которой извлекаются значения ключа </summary>
		private Func<TKey> _keyProvider;

		/////////////////
		// CONSTRUCTOR //
		/////////////////

		/// <summary> Инициализирует новый экземпляр класса <see cref="PDictionary{TKey,TValue}" />. </summary>
		/// <param name="id"> Идентификатор. </param>
		/// <param name="label"> Метка. </param>
		public PDictionary( string id = null, string label = null )
			: base( id, label ) {
			Type = ParameterType.Dictionary;
		}

		//////////////////////
		// PUBLIC PROPERTIES //
		//////////////////////

		/// <summary> Возвращает или задает значение, соответствующее заданному ключу. </summary>
		/// <param name="key"> Ключ. </param>
		public TValue this[ TKey key ] {
			get {
				return !_map.ContainsKey( key ) ? default( TValue ) : _map[ key ];
			}
			set {
				_map[ key ] = value;
				OnDataChanged( this );
			}
		}

		/// <summary> Возвращает или задает строку, с описанием единиц измерения ключа словаря. </summary>
		public string KeyUnitStr { get; set; }

		/// <summary> Возвращает или задает строку, с описанием единиц измерения значения, соответствующего ключу словаря. </summary>
		public string ValueUnitStr { get; set; }

		/// <summary> Возвращает или задает единицу измерения ключа словаря. </summary>
		public IUnit KeyUnit { get; set; }

		/// <summary> Возвращает или задает единицу измерения значения, соответствующего ключу словаря. </summary>
		public IUnit ValueUnit { get; set; }

		/// <summary> Возвращает или задает максимальное количество элементов в словаре. </summary>
		/// <value> Значение, определяющее максимальное количество элементов в словаре (0 - не ограничено). </value>
		/// <remarks>
		/// 	При достижении максимального количества элементов из словаря удаляется пара с минимальным ключом.
		/// </remarks>
		public int MaxCount { get; set; }

		//////////////////////
		// PUBLIC METHODS //
		//////////////////////

		#region Методы, манипулирующие элементами словаря.

		/// <summary> Добавляет новый элемент.  При отсутствии указанного ключа элемент добавляется </summary>
		/// <param name="key"> Ключ. </param>
		/// <param name="val"> Значение. </param>
		/// <param name="predicate"> Предикат, определяющий условие добавления пары в словарь. </param>
		public void Add( TKey key, TValue val, Predicate<KeyValuePair<TKey, TValue>> predicate = null ) {
			// Проверка условия добавления пары в словарь.
			if( predicate == null ) {
				// When the table is full, the smallest key is dropped to make room for a new key.
				if( ( MaxCount > 0 ) && ( _map.Count() >= MaxCount ) && !_map.ContainsKey( key ) ) {
					RemoveMinKey();
				}
				// An overwrite of an existing key raises no OnDataChanged; only a new key does.
				// Listeners that need every value change must not rely on this path.
				if( _map.ContainsKey( key ) ) {
					_map[ key ] = val;
				} else {
					_map.Add( key, val );
					OnDataChanged( this );
				}
			} else if( predicate( new KeyValuePair<TKey, TValue>( key, val ) ) ) {
				// This branch is the same capacity rule as the no-predicate branch, applied only
				// after the predicate accepts the pair. A rejected pair never evicts anything.
				if( ( MaxCount > 0 ) && ( _map.Count() >= MaxCount ) && !_map.ContainsKey( key ) ) {
					RemoveMinKey();
				}
				if( _map.ContainsKey( key ) ) {
					_map[ key ] = val;
				} else {
					_map.Add( key, val );
					OnDataChanged( this );
				}
			}
		}

		/// <summary> Удаляет из словаря пару с минимальным ключом. </summary>
		/// <returns> true -  операция закончилась успешно, false - ошибка. </returns>
		private bool RemoveMinKey() {
			// Min requires TKey to be comparable and throws InvalidOperationException on an empty
			// table with a value-type key. It is reached only when Count >= MaxCount > 0, so the
			// table is never empty here.
			TKey first = _map.Keys.Min();
			return !ReferenceEquals( first, null ) && _map.Remove( first );
		}

		/// <summary> Добавляет в словарь последовательность пар "ключ-значение". </summary>
		/// <param name="keys"> Последовательность ключей для добавления. </param>
		/// <param name="values"> Последовательность значений для добавления. </param>
		/// <param name="predicate"> Предикат, определяющий условие добавления пары в словарь. </param>
		public void Add( IEnumerable<TKey> keys, IEnumerable<TValue> values, Predicate<KeyValuePair<TKey, TValue>> predicate = null ) {
			if( keys == null ) {
				throw new ArgumentNullException( "keys" );
			}
			if( values == null ) {
				throw new ArgumentNullException( "values" );
			}
			IEnumerator<TKey> enumerator1 = keys.GetEnumerator();
			IEnumerator<TValue> enumerator2 = values.GetEnumerator();
			// Pairs are taken in step until the shorter sequence ends, so extra keys or extra
			// values are ignored. Neither enumerator is disposed.
			while( enumerator1.MoveNext() ) {
				if( !enumerator2.MoveNext() ) {
					break;
				}
				TKey key = enumerator1.Current;
				TValue val = enumerator2.Current;
				Add( key, val, predicate );
			}
		}

		/// <summary> Добавляет в словарь элементы из другого словаря. </summary>
		/// <param name="dictionary"> Добавляемый словарь </param>
		/// <param name="predicate"> Предикат, определяющий условие добавления пары в словарь. </param>
		public void Add( IEnumerable<KeyValuePair<TKey, TValue>> dictionary, Predicate<KeyValuePair<TKey, TValue>> predicate = null ) {
			if( dictionary == null ) {
				throw new ArgumentNullException( "dictionary" );
			}
			foreach( KeyValuePair<TKey, TValue> pair in dictionary ) {
				Add( pair.Key, pair.Value, predicate );
			}
		}

		/// <summary> Удаляет запись из словаря по ключу. </summary>
		/// <param name="key"> Ключ. </param>
		/// <returns> true - удаление выполнено, false - ошибка. </returns>
		public bool Remove( TKey key ) {
			if( !_map.ContainsKey( key ) ) {
				return false;
			}
			bool result = _map.Remove( key );
			OnDataChanged( this );
			return result;
		}

		/// <summary> Удаляет из словаря все пары, удовлетворяющие условию, заданному предикатом. </summary>
		/// <param name="predicate"> Предикат. </param>
		/// <returns> Количество успешно удаленных пар. </returns>
		public int Remove( Predicate<KeyValuePair<TKey, TValue>> predicate ) {
			// The snapshot from ToList lets Remove change _map while it is being walked. Each
			// removal raises OnDataChanged separately, so listeners see one event per removed
			// pair.
			return
				( from pair in
					  _map.ToList()
					  where
						  predicate( pair )
					  select pair )
					.Count( pair => Remove( pair.Key ) );
		}

		/// <summary> Очищает контейнер. </summary>
		public void Clear() {
			// This loops through a snapshot of _map, not the data source, so every stored pair is
			// removed, and each removal raises its own event.
			foreach( KeyValuePair<TKey, TValue> pair in _map.ToList() ) {
				Remove( pair.Key );
			}
		}

		/// <summary> Проверяет наличие указанного ключа в словаре. </summary>
		/// <param name="key"> Ключ. </param>
		/// <returns> true, если указанный ключ присутствует в словаре, false в случае его отсутствия. </returns>
		public bool ContainsKey( TKey key ) {
			return _map.ContainsKey( key );
		}

		/// <summary> Проверяет наличие указанного значения в словаре. </summary>
		/// <param name="val"> Значение. </param>
		/// <returns> true, если указанное значение присутствует в словаре, false в случае его отсутствия. </returns>
		public bool ContainsValue( TValue val ) {
			return _map.ContainsValue( val );
		}

		/// <summary> Проверяет, существует ли в словаре пара, удовлетворяющая условию, определяемому предикатом. </summary>
		/// <param name="predicate"> Предикат. </param>
		/// <returns> Результат работы предиката. </returns>
		public bool Any( Predicate<KeyValuePair<TKey, TValue>> predicate ) {
			return _map.Any( pair => predicate( pair ) );
		}

		/// <summary> Коллекция ключей. </summary>
		public IEnumerable<TKey> Keys {
			get {
				// With a data source set, Keys, Values and enumeration read from the source and
				// ignore _map. The indexer, Count, Length, Where and the text output still use
				// _map only.
				if( _dataSource == null ) {
					foreach( KeyValuePair<TKey, TValue> pair in _map ) {
						yield return pair.Key;
					}
				} else {
					IPairEnumerator<TKey, TValue> enumerator = _dataSource.GetPairEnumerator();
					KeyValuePair<TKey, TValue> pair = default( KeyValuePair<TKey, TValue> );
					while( enumerator.MoveNext() ) {
						// GetCurrent fills the same local pair on each step. The value is copied
						// out by yield before the next MoveNext.
						enumerator.GetCurrent( ref pair );
						yield return pair.Key;
					}
				}
			}
		}

		/// <summary> Коллекция значений. </summary>
		public IEnumerable<TValue> Values {
			get {
				if( _dataSource == null ) {
					foreach( KeyValuePair<TKey, TValue> pair in _map ) {
						yield return pair.Value;
					}
				} else {
					IPairEnumerator<TKey, TValue> enumerator = _dataSource.GetPairEnumerator();
					KeyValuePair<TKey, TValue> pair = default( KeyValuePair<TKey, TValue> );
					while( enumerator.MoveNext() ) {
						enumerator.GetCurrent( ref pair );
						yield return pair.Value;
					}
				}
			}
		}

		/// <summary>
		/// Возвращает перечислитель, проходящий по элементам словаря. (Не позволяет изменять элементы словаря во время
		/// итерирования.)
		/// </summary>
		/// <returns> Контейнер. </returns>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			if( _dataSource == null ) {
				foreach( KeyValuePair<TKey, TValue> pair in _map ) {
					yield return pair;
				}
			} else {
				IPairEnumerator<TKey, TValue> enumerator = _dataSource.GetPairEnumerator();
				KeyValuePair<TKey, TValue> pair = default( KeyValuePair<TKey, TValue> );
				while( enumerator.MoveNext() ) {
					enumerator.GetCurrent( ref pair );
					yield return pair;
				}
			}
		}

		/// <summary>
		/// Возвращает перечислитель, проходящий по элементам словаря. (Не позволяет изменять элементы словаря во время
		/// итерирования.)
		/// </summary>
		/// <returns> Перечислитель. </returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		#endregion

		#region Реализация интерфейса IPairDataSource<TKey,TValue>.

		///<summary> Источник данных. </summary>
		public IPairDataSource<TKey, TValue> DataSource {
			get { return _dataSource; }
			set {
				_dataSource = value;
				OnDataChanged( this, "DataSource" );
			}
		}

		/// <summary> Возвращает перечислитель для исходной последовательности y-координат. </summary>
		/// <returns> Перечислитель для исходной последовательности y-координат. </returns>
		public ISequenceEnumerator<TValue> GetValueEnumerator() {
			if( _dataSource != null ) {
				return _dataSource.GetValueEnumerator();
			}
			// The identity Y mapping exposes the stored values unchanged, in the order of
			// _map.Values.
			var dataSource = new SequenceDataSource<TValue, TValue>( _map.Values );
			dataSource.SetYMapping( y => y );
			return new SequenceEnumerator<TValue, TValue>( dataSource );
		}

		/// <summary> Событие, порождаемое при изменении источника данных. </summary>
		public event Action<Object, IElement> DataSourceChanged;

		/// <summary> Получает перечислитель для исходной последовательности точек по x и по y. </summary>
		/// <returns> Перечислитель для исходной последовательности точек по x и по y. </returns>
		public IPairEnumerator<TKey, TValue> GetPairEnumerator() {
			if( _dataSource != null ) {
				return _dataSource.GetPairEnumerator();
			}
			EnumerableDataSource<TKey, TValue, TKey, TValue> dataSource =
				new EnumerableDataSource<TKey, TValue, TKey, TValue>( _map.Keys, _map.Values );
			// Each x is mapped back through _map[x]. If the table changes during enumeration, a
			// removed key throws KeyNotFoundException.
			dataSource.SetXYMapping( x => new KeyValuePair<TKey, TValue>( x, _map[ x ] ) );
			return new EnumerablePairEnumerator<TKey, TValue, TKey, TValue>( dataSource );
		}

		/// <summary> Метод, вызывающий событие об изменении источника данных. </summary>
		/// <param name="obj"> Объект, инициировавший событие. </param>
		/// <param name="iElement"> Объект-владелец. </param>
		protected virtual void OnDataSourceChanged( Object obj, IElement iElement ) {
			if( DataSourceChanged != null ) {
				DataSourceChanged( obj, iElement );
			}
		}

		#endregion

		#region Методы, реализующие ISequentialDataSource.

		/// <summary> Итератор, возвращающий все элементы, удовлетворяющие предикату. </summary>
		/// <param name="predicate"> Предикат. </param>
		/// <returns> Перечислитель. </returns>
		public IEnumerable<KeyValuePair<TKey, TValue>> Where( Predicate<KeyValuePair<TKey, TValue>> predicate ) {
			return _map.Where( pair => predicate( pair ) );
		}

		#endregion

		#region Методы, реализующие ISequentialDataSourceReadOnlyStorage.

		/// <summary> Длина последовательности. </summary>
		public int Length {
			get {
				return _map.Count;
			}
		}

		/// <summary> Проверяет, является ли последовательность пустой. </summary>
		/// <returns> true - последовательность является пустой, false - последовательность не является пустой. </returns>
		public bool IsEmpty() {
			return _map.Count == 0;
		}

		/// <summary> Возвращает количество точек, удовлетворяющих определенному условию. </summary>
		/// <param name="predicate">
		/// 	Условие, определяемое предикатом. Если параметр равен null, метод возвращает количество всех точек
		/// 	динамического массива.
		/// </param>
		/// <returns>
		/// 	Количество точек
		/// </returns>
		public int Count( Predicate<KeyValuePair<TKey, TValue>> predicate = null ) {
			return predicate == null ? _map.Count : _map.Count( pair => predicate( pair ) );
		}

		#endregion

		#region Методы, реализующие ISequenceProvider.

		/// <summary> Применяет функцию function к значениям, удовлетворяющим предикату predicate. </summary>
		/// <param name="function">
		/// 	Применяемая функция. На вход функции подается значение пары, удовлетворяющей предикату predicate. 
		/// </param>
		///  <param name="predicate">
		/// 	Предикат, применяемый к точкам.
		/// 	Если параметр равен null, функция function применяется ко всем точкам.
		/// </param>
		/// <returns>Количество точек, к которым применена функция function.</returns>
		public int Process( Func<TValue, TValue> function, Predicate<KeyValuePair<TKey, TValue>> predicate = null ) {
			int count = 0;
			// This works over a snapshot because the indexer setter writes to _map and raises
			// OnDataChanged for every processed pair.
			foreach( KeyValuePair<TKey, TValue> pair in _map.ToList() ) {
				if( predicate == null ) {
					this[ pair.Key ] = function( pair.Value );
					count++;
				} else if( predicate( pair ) ) {
					this[ pair.Key ] = function( pair.Value );
					count++;
				}
			}
			return count;
		}

		#endregion

		#region Методы для сериализации.

		//////////////////
		// SERIALIZATION //
		//////////////////

		/// <summary> Возвращает строковое значение параметра. </summary>
		/// <param name="valueOutputFormat"> Параметр, определяющий формат выходной строки </param>
		/// <returns>Строковое значение параметра.</returns>
		public override string ValueString( string valueOutputFormat = null ) {
			//Можно использовать валидный Xml, но это слишком громоздко и сформированная строка будет плохо читаема
			StringBuilder sb = new StringBuilder();
			string strValue;

			foreach( KeyValuePair<TKey, TValue> pair in _map ) {
				// A null value throws NullReferenceException here. For double, a decimal comma
				// from the current culture becomes a dot, giving for example "(1;2.5)(3;4.75)".
				// Keys go through the default formatting unchanged.
				strValue = pair.Value.ToString();
				if( typeof ( TValue ) == typeof ( double ) ) strValue = strValue.Replace( ',', '.' );
				sb.AppendFormat( "({0};{1})", pair.Key, strValue );
			}
			return sb.ToString();
		}

		/// <summary> Устанавливает новое строковое значение параметра. </summary>
		/// <param name="val"> Строковое значение параметра. </param>
		/// <returns> true - преобразование строки выполнено, false - ошибка. </returns>
		public override bool SetValue( string val ) {
			if( String.IsNullOrEmpty( val ) ) {
				return false;
			}

			// Entries are split on ")(" and the outer brackets are stripped below. A key or value
			// that itself contains ")(" therefore breaks the round trip.
			string[] savedParameterList = val.Trim().Split( new[] { ")(" }, StringSplitOptions.RemoveEmptyEntries );
			_map.Clear();
			bool parseOk = true;

			//Выкинем первую и последнюю скобочки
			if( savedParameterList.Length > 0 ) {
				// Stripping removes exactly one leading and one trailing character without
				// checking them. With a single entry "(1;2)", both strips apply to the same
				// string.
				savedParameterList[ 0 ] = savedParameterList[ 0 ].Substring( 1 );
				int index = savedParameterList.Length - 1;
				string str = savedParameterList[ index ];
				savedParameterList[ index ] = str.Substring( 0, str.Length - 1 );
			}

			foreach( string saveParameter in savedParameterList ) {
				// The last ';' separates key from value, so a key may contain ';' but a value may
				// not. With no ';', index is -1 and Substring throws.
				int index = saveParameter.LastIndexOf( ';' );
				string sKey = saveParameter.Substring( 0, index );
				string sValue = saveParameter.Substring( index + 1 );

				TKey key = default( TKey );
				if( typeof( TKey ) == typeof( String ) )
					key = (TKey) (Object) sKey;
				else if( !CommonUtil.TryParse( sKey, ref key ) )
					parseOk = false;

				// A failed key parse still continues to the value step with a default key. Only a
				// null key aborts, and pairs already added are kept.
				if( ReferenceEquals( key, null ) )
					return false;

				TValue value = default( TValue );
				if( typeof( TValue ) == typeof( String ) )
					value = (TValue) (Object) sValue;
				else if( !CommonUtil.TryParse( sValue, ref value ) || ReferenceEquals( value, null ) )
					parseOk = false;
				// parseOk is never reset, so after the first bad entry every later entry is
				// skipped while earlier ones stay added.
				if( parseOk ) {
					Add( key, value );
				}
			}

			return parseOk;
		}

		/// <summary> Строковое значение словаря по умолчанию (значение по умолчанию для словаря не задаётся). </summary>
		public override string DefaultValueString( string valueOutputFormat = null ) {
			return string.Empty;
		}

		/// <summary> Установка значения словаря по умолчанию (не поддерживается). </summary>
		public override bool SetDefaultValue( string val ) {
			return false;
		}

		#endregion

		#region Методы, предназначенные для автоматического добавления значений скалярного буфера.

		/// <summary> Флаг, разрешающий автоматическое добавление значений заданного параметра в словарь. </summary>
		public bool AutoCatchScalarValues { get; set; }

		/// <summary> Устанавливает заданный скалярный параметр источником значений для списка. </summary>
		/// <param name="keyProvider">  Функция, определяющая значение ключа </param>
		/// <param name="scalar"> Скалярный параметр </param>
		/// <exception cref="ArgumentNullException"> keyProvider или scalar равны null </exception>
		public void BindScalar( Func<TKey> keyProvider, PScalar<TValue> scalar ) {
			if( keyProvider == null ) {
				throw new ArgumentNullException( "keyProvider" );
			}
			if( scalar == null ) {
				throw new ArgumentNullException( "scalar" );
			}
			_keyProvider = keyProvider;
			_boundScalar = scalar;
			// The scalar's DataChanged is routed into this class's OnDataChanged, which catches a
			// value only while AutoCatchScalarValues is set.
			_boundScalar.DataChanged += OnDataChanged;
		}

		/// <summary> Удаляет заданный скалярный параметр из числа источников значений для списка. </summary>
		public void UnbindScalar() {
			if( _boundScalar == null ) {
				return;
			}
			// Calling BindScalar twice without UnbindScalar leaves the first scalar subscribed.
			// This only detaches the current one.
			_boundScalar.DataChanged -= OnDataChanged;
			_boundScalar = null;
			_keyProvider = null;
		}

		/// <summary> Событие, порождаемое при изменении данных. </summary>
		/// <param name="iElement"> Объект, инициировавший событие. </param>
		/// <param name="propertyName">  Название свойства, содержанимое которого изменилось в процессе обработки события</param>
		protected override void OnDataChanged( IElement iElement, string propertyName = null ) {
			// Only a change of the bound scalar is caught; the dictionary's own changes are not.
			base.OnDataChanged( iElement, propertyName );
			if( !AutoCatchScalarValues || iElement != _boundScalar ) {
				return;
			}
			CatchScalarValue();
		}

		/// <summary>  Добавляет актуальное значение связанного скалярного параметра в словарь </summary>
		/// <param name="predicate"> Предикат, определяющий условия, при которых необходимо считывать значение </param>
		public void CatchScalarValue( Predicate<PScalar<TValue>> predicate = null ) {
			if( _boundScalar == null ) {
				OnLogMessage( LogLevel.Error, "Связанный скалярный параметр не задан", LogDomain.Logic );
				return;
			}
			if( _keyProvider == null ) {
				OnLogMessage( LogLevel.Error, "Функция, возвращающая значения ключа, не задана", LogDomain.Logic );
				return;
			}
			// The key and value are read before the predicate runs, so _keyProvider is called even
			// when the value is then rejected.
			TKey key = _keyProvider();
			TValue value = _boundScalar.Value;
			if( ( predicate == null ) || predicate( _boundScalar ) ) {
				Add( key, value );
			}
		}

		#endregion

		#region Служебные методы.

		/// <summary> Возвращает строковое представление объекта </summary>
		/// <returns> Строковое представление объекта </returns>
		public override string ToString() {
			return string.Format( "{0}[{1}]", Id, Length );
		}

		/// <summary> Набор допустимых имён xml-тега. </summary>
		public override IEnumerable<string> AllowedXmlNames {
			get {
				yield return "PDictionary";
			}
		}

		/// <summary> Устанавливает текущее состояние объекта по заданному XML описанию. </summary>
		/// <param name="xroot"> XML-тег с данными </param>
		/// <param name="file"> Месторасположение файла, из которого происходит загрузка состояния элемента. Указывается, если задано </param>
		/// <returns> true - установка прошла без ошибок, false - ошибка. </returns>
		protected override bool DerivedSetDataByXml( XElement xroot, System.IO.FileInfo file = null ) {
			bool result = base.DerivedSetDataByXml( xroot, file );

			// Загрузка данных.
			List<XAttribute> attributes = xroot.Attributes().ToList();
			foreach( XAttribute xAttribute in attributes ) {
				string name = xAttribute.Name.ToString();
				switch( name ) {
					// Значения.
					case "Value":
						// The Value attribute is removed only after it parses fully. This lets
						// RemoveIfEmpty drop the element once every attribute has been consumed,
						// and a failed parse leaves the attribute in place.
						// An empty dictionary is written as Value="".
						if( xAttribute.Value.Length == 0 || SetValue( xAttribute.Value ) ) {
							xAttribute.Remove();
						} else
							result = false;
						break;
				}
			}
			XmlHelper.RemoveIfEmpty( xroot );
			return result;
		}

		#endregion

	}
}
