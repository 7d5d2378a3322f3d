using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Controls;
using System.Xml.Linq;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Base.UI
{
  public partial class IxrivoUserControl : UserControl, IIxrivoUserControl, IElement
  {
    /// <summary>
    /// Shared by every derived screen type, so tickets are unique across all screens rather than
    /// per type; the first instance created gets ticket 1.
    /// </summary>
    private static int _lastTicket = 1;

    /// <summary>
    /// Created once and never replaced, so Parameters returns the same collection for the whole
    /// life of the control.
    /// </summary>
    private readonly Group<Parameter> _parameters = new Group<Parameter>();

    #region Свойства, не определенные в интерфейсах

    /// <summary>
    /// Элемент визуализирован на экранной форме?
    /// </summary>
    public bool IsAttached {
      // True once WPF has set a logical parent; a control that is built but not yet placed in a
      // tree reports false.
      get { return Parent != null; }
    }

    #endregion

    public IxrivoUserControl()
    {
      // Uses the runtime type name, so all instances of one screen class share the same Id; Ticket
      // is what tells them apart in the log.
      Id = GetType().Name;
      if (String.IsNullOrEmpty(Label))
      {
        // A screen without its own label is shown and logged under its type name, e.g. {MainView
        // "MainView"}.
        Label = Id;
      }

      // Post-increment: this instance takes the current value and the next instance gets that
      // value plus one.
      Ticket = _lastTicket++;

        // GetLogId is virtual and runs here before any derived constructor body, so an override
        // must not rely on fields that a derived constructor sets.
        OnLogMessage(LogLevel.Debug, String.Format("создан экземпляр экранной формы {0} #{1}", GetLogId(), Ticket));
    }

    #region Реализация интерфейса IElement

    /// <summary>
    /// Выполняет активизацию элемента.
    /// </summary>
    /// <param name="element">
    /// Элемент, реагирующий на активизацию текущего элемента.
    /// </param>
    public void Activate(IElement element) {
      // The event carries the passed element, not this control.
      OnElementActivated(element);
    }

    bool IElement.IsEnabled { 
      get { return IsEnabled; }
      set {
        // Forwards to WPF's UIElement.IsEnabled, so disabling through the interface also disables
        // input for this control and its children.
        IsEnabled = value; 
      }
    }

    bool IInitializeable.IsInitialized {
      get {
        // Reports WPF's own initialization state, which Initialize below does not change.
        return IsInitialized;
      }
    }

    /// <summary>
    /// Получает идентификатор, позволяющий идентифицировать элемент.
    /// </summary>
    public string Id { get; private set; }

    /// <summary>
    /// Метка, название.
    /// </summary>
    public string Label { get; set; }

    /// <summary>
    /// Идентификационный номер элемента в системе логгирования.
    /// </summary>
    public int Ticket { get; private set; }

    /// <summary>
    /// Получает XML-имя элемента.
    /// </summary>
    public string XmlName { get; private set; }

    /// <summary>
    /// Получает ошибочные связи, обнаруженные на момент окончания процесса десериализации.
    /// </summary>
    /// <remarks>
    /// <para>
    /// В данную коллекцию помещаются XML-элементы, представляющие связи с другими объектами, которые
    /// в момент десериализации не смогли разрешиться.
    /// </para>
    /// <para>В качестве ключей элементов коллекции выступают идентификаторы объектов на которые указывают ошибочные связи.</para>
    /// <para>
    /// В качестве значений элементов коллекции выступают XML-элементы, соответствующие ошибочным связям.
    /// </para>
    /// </remarks>
    public virtual IEnumerable<KeyValuePair<string, XElement>> GetUnresolvedReferences()
    {
      // Empty by default; derived screens that hold references override this.
      yield break;
    }

    /// <summary>
    /// Получает строку - идентификатор объекта в журнале.
    /// </summary>
    /// <param name="logIdType"></param>
    /// <returns>Строка - идентификатор.</returns>
    public virtual string GetLogId( LogIdType logIdType = LogIdType.Default )
    {
      var result = new StringBuilder();
      result.Append( "{" );
      // Example: Id MainView with Label Main screen gives {MainView "Main screen"}.
      result.AppendFormat( "{0} \"{1}\"", Id, Label );
      result.Append( "}" );

      return result.ToString();
    }

    /// <remarks>
    /// <para>Структура элемента представляет собой своеобразную иерархию, где в роли родительского элемента может выступать
    ///  объект, реализующий данный интерфейс и хранящий в себе данный объект. </para>
    /// <para>Свойство не заполняется автоматически ранее вызова передачи элемента и не должно заполняться вручную!</para>
    /// </remarks>
    public IElement Host { get; set; }

    /// <summary>
    /// Получает строку, служащую для отладки.
    /// Строка, получаемая данным методом, содержит в себе отступы, необходимые 
    /// для отображения уровня вложенности объекта в тексте.
    /// </summary>
    /// <param name="offset">Смещение (в отступах) относительно начала строки.</param>
    public string GetTraceString( int offset = 0 )
    {
      return GetLogId( LogIdType.Full );
    }

    /// <summary>
    /// Статус разработки.
    /// </summary>
    public DevelopmentStatus DevelopmentStatus { get; set; }

    /// <summary>
    /// Приоритет разработки.
    /// </summary>
    public Priority DevelopmentPriority { get; set; }

    /// <summary>
    /// Степень готовности, в процентах.
    /// </summary>
    public int DevelopmentPercentReady { get; set; }

    /// <summary>
    /// Достоверность данных.
    /// </summary>
    public DataReliability DataReliability { get; set; }

    /// <summary>
    /// Описание.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Получает тип класса-дескриптора элемента.
    /// </summary>
    public Type SystemType { get; private set; }

    /// <summary>
    /// Свойство возвращает координаты (отметки) местоположения объекта на гиперкубе параметров.
    /// </summary>
    public IEnumerable<HyperCubeCoordinate> HyperCubeCoordinates { get; private set; }

    /// <summary>
    /// Событие, возникающее, когда какие-либо атрибуты объекта изменяются.
    /// </summary>
    public event Action<IElement, string> DataChanged;

    /// <summary>
    /// Событие, возникающее, когда элемент становится активированным (получает фокус ввода) или
    /// являясь активированным получает активированные дочерние элементы.
    /// </summary>
    public event Action<IElement> ElementActivated;

    /// <summary>
    /// Событие, возникающее, когда на элемент устанавливается выделение.
    /// </summary>
    public event Action<IElement> ElementSelected;

    /// <summary>
    /// Событие, возникающее, когда с элемента снимается выделение.
    /// </summary>
    public event Action<IElement> ElementUnselected;

    /// <summary>
    /// Событие, возникающее, когда на элемент устанавливается отметка (галочка мышью).
    /// </summary>
    public event Action<IElement> ElementChecked;

    /// <summary>
    /// Событие, возникающее, когда с элемента снимается отметка (галочка мышью).
    /// </summary>
    public event Action<IElement> ElementUnchecked;

    /// <summary>
    /// Выбрасывает событие ElementActivated.
    /// </summary>
    protected virtual void OnElementActivated( IElement element )
    {
      // element must not be null, since its log id is read before any handler runs.
      OnLogMessage( LogLevel.Debug, String.Format( "{0}.OnElementActivated({1})",
        GetLogId(), element.GetLogId() ) );

      // Anything the handlers log is written one indent level deeper than the message above.
      LogManager.LogIndentLevel++;
      {
        if (ElementActivated != null) ElementActivated( element );
      }
      LogManager.LogIndentLevel--;
    }

    /// <summary>
    /// Выбрасывает событие ElementChecked.
    /// </summary>
    protected virtual void OnElementChecked( IElement element )
    {
      OnLogMessage( LogLevel.Debug, String.Format( "отмечен элемент {0}", element.GetLogId() ) );

      LogManager.LogIndentLevel++;
      {
        if (ElementChecked != null) ElementChecked( element );
      }
      LogManager.LogIndentLevel--;
    }

    /// <summary>
    /// Выбрасывает событие ElementUnchecked.
    /// </summary>
    protected virtual void OnElementUnchecked( IElement element )
    {
      OnLogMessage( LogLevel.Debug, String.Format( "снята отметка с элемента {0}",
        element.GetLogId() ) );

      LogManager.LogIndentLevel++;
      {
        if (ElementUnchecked != null) ElementUnchecked( element );
      }
      LogManager.LogIndentLevel--;
    }

    /// <summary>
    /// Выбрасывает событие ElementSelected.
    /// </summary>
    protected virtual void OnElementSelected( IElement element )
    {
      OnLogMessage( LogLevel.Debug, String.Format( "{0}.OnElementSelected({1})",
        GetLogId(), element.GetLogId() ) );

      LogManager.LogIndentLevel++;
      {
        if (ElementSelected != null) ElementSelected( element );
      }
      LogManager.LogIndentLevel--;
    }

    /// <summary>
    /// Выбрасывает событие ElementUnselected.
    /// </summary>
    protected virtual void OnElementUnselected( IElement element )
    {
      OnLogMessage( LogLevel.Debug, String.Format( "{0}.OnElementUnselected({1})",
        GetLogId(), element.GetLogId() ) );

      LogManager.LogIndentLevel++;
      {
        if (ElementUnselected != null) ElementUnselected( element );
      }
      LogManager.LogIndentLevel--;
    }

    /// <summary>
    /// Возвращает значение, сообщающее, является ли объект корректным и пригодным
    /// для обработки.
    /// </summary>
    /// <param name="errorMessage">
    /// Сообщение, которое возвращается, если объект не является корректным и выводит
    /// описание ошибки.
    /// </param>
    public virtual bool IsValid( out string errorMessage )
    {
      // A base screen is always valid and gives no message.
      errorMessage = null;

      return true;
    }

    /// <remarks>
    /// <para>
    /// Данное свойство задает порядок отображения элемента в пространстве. Когда
    /// элемент является дочерним для какого-либо другого, свойство определяет его
    /// порядок в иерархии (чем большее число указано, тем дальше по горизонтали
    /// либо по вертикали он будет располагаться). Свойство имеет тип double для
    /// того, чтобы дать пользователю возможность вставлять новые элементы между
    /// старыми без изменения порядка сортировки других.
    /// </para>
    /// <para>
    /// Основными объектами, сортируемыми по данному свойству, являются дочерние
    /// элементы площадей или диаграмм и сегменты столбцовых диаграмм.
    /// </para>
    /// </remarks>
    public double Order { get; set; }

    /// <summary>
    /// Получает сборку, содержащую тип, представляющий данный экземпляр.
    /// </summary>
    public Assembly SystemAssembly { get; private set; }

    #region Реализация интерфейса IInitializeable

    public virtual bool ResolveReferences<T>( Func<string, XElement, T> nodeResolveFunction, out int resolved, out int unresolved  )
    {
      resolved = 0;
      unresolved = 0;

      // A base screen has nothing to resolve, so both counts are zero and the call succeeds.
      return true;
    }

    /// <summary>
    /// Файл определения формы.
    /// </summary>
    public FileInfo DefinitionFile { get; set; }

    /// <summary>
    /// Получает коллекцию параметров, определенных в интерфейсе <see cref="IParameterized"/>.
    /// </summary>
    public Group<Parameter> Parameters { get { return _parameters; } }

    /// <summary>
    /// Возникает, когда объект проходит процедуру инициализации.
    /// </summary>
    public event Action<IElement> ElementInitialized;

    /// <summary>
    /// Возникает, когда объект проходит процедуру деинициализации.
    /// </summary>
    public event Action<IElement> ElementDeInitialized;

    /// <summary>
    /// Выбрасывает событие ElementInitialized.
    /// </summary>
    protected virtual void OnInitialized( IElement element ) {
      // With no subscribers nothing is raised.
      if (ElementInitialized != null) ElementInitialized( element );
    }

    /// <summary>
    /// Выбрасывает событие ElementDeInitialized.
    /// </summary>
    protected virtual void OnDeInitialized( IElement element ) {
      if (ElementDeInitialized != null) ElementDeInitialized( element );
    }

    /// <summary>
    /// Получает значение, показывающее, нужно ли автоматически загружать параметры
    /// при инициализации элемента.
    /// </summary>
    public bool AutoLoadParametersOnInitialization { get; private set; }

    #endregion

    public bool Initialize() {
      // Succeeds without raising ElementInitialized; DeInitialize likewise raises nothing.
      return true;
    }

    public bool DeInitialize()
    {
      return true;
    }

    /// <summary>
    /// Устанавливает значения свойств объекта, используемые по умолчанию.
    /// </summary>
    public virtual void ResetToDefaults()
    {
      OnLogMessage( LogLevel.Debug, String.Format( "{0}.ResetToDefaults()", GetLogId() ) );
    }

    /// <summary>
    /// Выполняет генерацию содержимого объекта.
    /// </summary>
    public bool BuildContent()
    {
      DateTime startTime = DateTime.Now;
      bool result;

        // The ticket is logged next to the log id because instances of one type share the same Id.
        OnLogMessage( LogLevel.Debug, String.Format( "начинается генерация {0} #{1}", GetLogId(), Ticket ) );

      // Everything logged by ResetToDefaults and DerivedBuildContent is indented one level under
      // the start and end messages.
      LogManager.LogIndentLevel++;
      {
        // отменяем действия предыдущих генераций
        ResetToDefaults();

        // выполняем генерацию содержимого
        result = DerivedBuildContent();

        // A failed build is only logged; the end message and the false result still follow.
        if (!result)
        {
            OnLogMessage( LogLevel.Error, String.Format( "при генерации {0} #{1} возникли ошибки", GetLogId(), Ticket ) );
        }
      }
      LogManager.LogIndentLevel--;

        OnLogMessage( LogLevel.Debug, String.Format( "завершена генерация {0} #{1}", GetLogId(), Ticket ) );

      // The cast truncates, e.g. a build of 2.9 s gives 2 and is not reported, so only builds of 3
      // whole seconds or more are logged.
      var totalSec = (int)(DateTime.Now - startTime).TotalSeconds;
      if (totalSec > 2) OnLogMessage( LogLevel.Debug, String.Format( "время генерации: {0} сек\n", totalSec ) );

      return result;
    }

    /// <summary>
    /// Переопределяемый метод, выполняющий генерацию содержимого интерфейсного объекта.
    /// </summary>
    protected virtual bool DerivedBuildContent()
    {
      return true;
    }

    public virtual void UnSelect( Element element )
    {

    }

    /// <summary>
    /// Восстанавливает значения полей класса в значения по умолчанию.
    /// </summary>
    public virtual void RestoreToDefaults()
    {

    }

    /// <summary>
    /// Обновляет состояние текущего экземпляра.
    /// </summary>
    public virtual void Update()
    {
      // A full rebuild, so every Update also runs ResetToDefaults first.
      BuildContent();
    }

    /// <summary>
    /// Событие, возникающее при изменении значения свойства.
    /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Реализация интерфейса IElement

    /// <summary>
    /// Генерирует событие DataChanged.
    /// </summary>
    /// <param name="ielement">Ссылка на элемент, в котором произошли изменения.</param>
    /// <param name="propertyName">Имя измененного свойства.</param>
    /// <remarks>propertyName имя свойства, в котором произошли изменения, которые создали событие
    /// (это то же свойство, что и в реализации интерфейся INotifyPropertyChanged)</remarks>
    protected virtual void OnDataChanged( IElement ielement, string propertyName )
    {
      // DataChanged goes out before PropertyChanged and carries the element passed in, which may
      // be another element than this control.
      if (DataChanged != null) DataChanged( ielement, propertyName );

      // A null or empty name raises DataChanged only, never PropertyChanged.
      if (!String.IsNullOrEmpty( propertyName )) 
        OnPropertyChanged( propertyName );
    }

    /// <summary>
    /// Выбрасывает событие PropertyChanged, информируя экранную форму о том, что
    /// какое-то свойство изменилось.
    /// </summary>
    /// <param name="propertyName">
    /// Имя измененного свойства.
    /// </param>
    protected virtual void OnPropertyChanged( string propertyName )
    {
      if (PropertyChanged != null)
        PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
    }

    #endregion

    #region Запись в журнал

    /// <summary>
    /// Выводит сообщение в журнал.
    /// </summary>
    /// <param name="logLevel">
    /// Уровень сообщений.
    /// </param>
    /// <param name="message">Выводимое сообщение</param>
    /// <param name="logDomain">Область логичаского разделения сообщений журнала.</param>
      protected void OnLogMessage(LogLevel logLevel, string message, LogDomain logDomain = LogDomain.Default) {
        // LogManager here is the framework's own class through the using alias, not NLog's.
        LogManager.Log(logLevel, message, logDomain);
    }

    /// <summary>
    /// Генерирует событие OnException
    /// </summary>
    /// <param name="exception">
    /// Перехваченное исключение
    /// </param>
    /// <param name="message">
    /// Дополнительное сообщение об обнаруженной ошибке,
    /// </param>
    /// <param name="logDomain">Область, в которой перехвачено исключение.</param>
    protected virtual void OnLogMessage(Exception exception, string message, LogDomain logDomain = LogDomain.Default) {
      LogManager.Log(exception, message, logDomain);
    }

    #endregion

    #region Защита данных

    /// <summary>
    /// Получает значение, сообщающее, находится ли контродинамический элемент в режиме
    /// только для чтения, т.е. с запрещенной возможностью записи данных.
    /// </summary>
    public bool IsReadOnly { get; private set; }

    /// <summary>
    /// Режим защиты от редактирования из-вне.
    /// </summary>
    public bool IsWriteProtect { get; private set; }

    /// <summary>
    /// Устанавливает состояние "только для чтения".
    /// </summary>
    public void EnableDataProtection()
    {
      IsReadOnly = true;
    }

    /// <summary>
    /// Задает режим защиты для редактирования из-вне.
    /// </summary>
    /// <param name="value">Значение.</param>
    /// <param name="recursively">Присвоить значение и параметрам формы.</param>
    public virtual void SetWriteProtect( bool value, bool recursively = false )
    {
      IsWriteProtect = value;
      if (recursively)
        foreach (var parameter in _parameters)
          parameter.SetWriteProtect( value, true );
    }

    #endregion

    #region Параметры

    /// <summary>
    /// Загружает в <see cref="Parameters"/> параметры, заданные открытыми свойствами формы.
    /// </summary>
    /// <returns>Количество параметров.</returns>
    public virtual int LoadParameters()
    {
      return this.CollectParameters( _parameters );
    }

    /// <summary>
    /// Получает непосредственный параметр по <paramref name="id"/>.
    /// </summary>
    public virtual Parameter GetParameter( string id )
    {
      return _parameters.Find( id );
    }

    /// <summary>
    /// Получает параметр по <paramref name="id"/> с указанием его типа.
    /// </summary>
    public TParameter GetParameter<TParameter>( string id ) where TParameter : Parameter
    {
      return GetParameter( id ) as TParameter;
    }

    #endregion

    #region XML

    /// <summary>
    /// Предоставляет XML-элемент, описывающий экранную форму: метку и параметры.
    /// Страницы, хранящие свои данные, переопределяют метод.
    /// </summary>
    /// <param name="options">Опции.</param>
    /// <param name="fileInfo">Файл, в который выполняется запись.</param>
    public virtual XElement SerializeToXml( string options = null, FileInfo fileInfo = null )
    {
      var xRoot = new XElement( GetType().Name.Split( '`' )[0] );
      if (!String.IsNullOrEmpty( Label ))
        xRoot.Add( new XAttribute( "Label", Label ) );
      if (_parameters.Any())
        xRoot.Add( XmlHelper.SerializeToXml( _parameters, "Parameters", null, options ) );
      return xRoot;
    }

    /// <summary>
    /// Производит присвоение данных (метки и параметров) из XML-элемента.
    /// </summary>
    /// <param name="xElement"><see cref="XElement"/></param>
    /// <param name="file"><see cref="FileInfo"/></param>
    public virtual bool SetDataByXml( XElement xElement, FileInfo file = null )
    {
      var xLabel = xElement.Attribute( "Label" );
      if (xLabel != null)
        Label = xLabel.Value;
      var xParameters = xElement.Element( "Parameters" );
      if (xParameters != null)
        this.AttachToCollection( _parameters, xParameters.ExtractSequence<Parameter>( file, "Parameters" ).ToList() );
      return true;
    }

    #endregion
  }
}
