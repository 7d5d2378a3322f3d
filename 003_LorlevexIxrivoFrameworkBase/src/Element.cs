using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Базовый элемент модели: идентификация, инициализация, параметры, XML-сериализация,
    /// защита от изменений и журналирование.
    /// </summary>
    public abstract class Element : IElement
    {
        /// <summary>
        /// Параметры элемента (создаются при первом обращении, т.к. группа параметров сама является элементом)
        /// </summary>
        private Group<Parameter> _parameters;

        /// <summary>
        /// Конструктор элемента
        /// </summary>
        /// <param name="id">идентификатор</param>
        /// <param name="label">название</param>
        protected Element(string id = null, string label = null)
        {
            Id = id;
            Label = label;
            IsEnabled = true;
            SystemType = GetType();
        }

        #region Свойства

        /// <summary>
        /// идентификатор
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// название (для вывода пользователю)
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// описание
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// родительский элемент
        /// </summary>
        public IElement Host { get; set; }

        /// <summary>
        /// источник (файл), из которого было считано определение элемента
        /// </summary>
        public FileInfo DefinitionFile { get; set; }

        /// <summary>
        /// тип элемента
        /// </summary>
        public Type SystemType { get; protected set; }

        /// <summary>
        /// флаг активности элемента
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// порядок элемента в коллекции
        /// </summary>
        public double Order { get; set; }

        /// <summary>
        /// элемент XML-описания без собственного идентификатора (атрибут Id не обязателен)
        /// </summary>
        public bool IsXmlAnonymousType { get; protected set; }

        /// <summary>
        /// допустимые имена XML-элемента; первое из них используется при сериализации
        /// </summary>
        public virtual IEnumerable<string> AllowedXmlNames
        {
            get { yield return GetType().Name.Split('`')[0]; }
        }

        /// <summary>
        /// координаты элемента в гиперкубе
        /// </summary>
        public IEnumerable<HyperCubeCoordinate> HyperCubeCoordinates
        {
            get { return HyperCube.Instance.GetCoorninates(this); }
        }

        #endregion

        #region События

        /// <summary>
        /// изменение данных элемента
        /// </summary>
        public event Action<IElement, string> DataChanged;

        /// <summary>
        /// изменение значения свойства
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Генерирует событие DataChanged, а для заданного имени свойства - и PropertyChanged
        /// </summary>
        /// <param name="element">элемент, в котором произошли изменения</param>
        /// <param name="propertyName">имя изменённого свойства</param>
        protected virtual void OnDataChanged(IElement element, string propertyName = null)
        {
            if (DataChanged != null) DataChanged(element, propertyName);
            if (!string.IsNullOrEmpty(propertyName))
                OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Генерирует событие PropertyChanged
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Инициализация

        /// <summary>
        /// нужно ли загружать параметры в Initialize
        /// </summary>
        public bool AutoLoadParametersOnInitialization { get; protected set; }

        /// <summary>
        /// инициализация выполнена
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Инициализация элемента (может вызываться повторно)
        /// </summary>
        public bool Initialize()
        {
            if (AutoLoadParametersOnInitialization)
                LoadParameters();
            IsInitialized = DerivedInitialize();
            return IsInitialized;
        }

        /// <summary>
        /// Деинициализация элемента
        /// </summary>
        public bool DeInitialize()
        {
            var result = DerivedDeInitialize();
            IsInitialized = false;
            return result;
        }

        /// <summary>
        /// Инициализация в производном классе
        /// </summary>
        protected virtual bool DerivedInitialize()
        {
            return true;
        }

        /// <summary>
        /// Деинициализация в производном классе
        /// </summary>
        protected virtual bool DerivedDeInitialize()
        {
            return true;
        }

        /// <summary>
        /// Разрешение ссылок; базовый элемент ссылок не имеет
        /// </summary>
        public virtual bool ResolveReferences<T>(Func<string, XElement, T> nodeResolveFunction, out int resolved, out int unresolved)
        {
            resolved = 0;
            unresolved = 0;
            return true;
        }

        /// <summary>
        /// неразрешённые ссылки
        /// </summary>
        public virtual IEnumerable<KeyValuePair<string, XElement>> GetUnresolvedReferences()
        {
            yield break;
        }

        #endregion

        #region Параметры

        /// <summary>
        /// Параметры
        /// </summary>
        public Group<Parameter> Parameters
        {
            get { return _parameters ?? (_parameters = new Group<Parameter>("Parameters")); }
        }

        /// <summary>
        /// Загружает в <see cref="Parameters"/> параметры, заданные открытыми свойствами элемента
        /// </summary>
        /// <returns>Количество параметров</returns>
        public virtual int LoadParameters()
        {
            return this.CollectParameters(Parameters);
        }

        /// <summary>
        /// Получает непосредственный параметр по <paramref name="id"/>
        /// </summary>
        public virtual Parameter GetParameter(string id)
        {
            return _parameters == null ? null : _parameters.Find(id);
        }

        /// <summary>
        /// Получает параметр по <paramref name="id"/> с указанием его типа
        /// </summary>
        public TParameter GetParameter<TParameter>(string id) where TParameter : Parameter
        {
            return GetParameter(id) as TParameter;
        }

        #endregion

        #region Защита данных

        /// <summary>
        /// Состояние защиты от изменений
        /// </summary>
        public bool IsWriteProtect { get; private set; }

        /// <summary>
        /// Состояние только для чтения
        /// </summary>
        public bool IsReadOnly
        {
            get { return IsWriteProtect; }
        }

        /// <summary>
        /// Устанавливает состояние "только для чтения"
        /// </summary>
        public void EnableDataProtection()
        {
            SetWriteProtect(true);
        }

        /// <summary>
        /// задать режим защиты для редактирования из-вне
        /// </summary>
        /// <param name="value">значение</param>
        /// <param name="recursively">присвоить значение и параметрам элемента</param>
        public virtual void SetWriteProtect(bool value, bool recursively = false)
        {
            IsWriteProtect = value;
            if (recursively && _parameters != null)
                foreach (var parameter in _parameters)
                    parameter.SetWriteProtect(value, true);
        }

        #endregion

        #region XML

        /// <summary>
        /// Предоставляет XML-элемент, описывающий текущий объект.
        /// Опции: "Id-", "Label-", "Order-" - не записывать; "Type+" - записать системный тип.
        /// </summary>
        public XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            var xRoot = DerivedSerializeToXml(new XElement(AllowedXmlNames.First()), options, fileInfo);
            if (options != null && options.Contains("Type+"))
            {
                xRoot.SetAttributeValue("SystemAssembly", SystemType.Assembly.GetName().Name);
                xRoot.SetAttributeValue("SystemType", SystemType.FullName);
            }
            return xRoot;
        }

        /// <summary>
        /// Записывает в <paramref name="xRoot"/> атрибуты элемента
        /// </summary>
        protected virtual XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            options = options ?? string.Empty;
            if (!string.IsNullOrEmpty(Id) && !options.Contains("Id-"))
                xRoot.Add(new XAttribute("Id", Id));
            if (!string.IsNullOrEmpty(Label) && !options.Contains("Label-"))
                xRoot.Add(new XAttribute("Label", Label));
            if (!string.IsNullOrEmpty(Description))
                xRoot.Add(new XAttribute("Description", Description));
            if (Order != 0 && !options.Contains("Order-"))
                xRoot.Add(new XAttribute("Order", Order.ToString(CultureInfo.InvariantCulture)));
            if (!IsEnabled)
                xRoot.Add(new XAttribute("IsEnabled", false));
            return xRoot;
        }

        /// <summary>
        /// Производит присвоение данных из XML-элемента
        /// </summary>
        public bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            return DerivedSetDataByXml(xElement, file);
        }

        /// <summary>
        /// Считывает (и удаляет из XML) атрибуты элемента: Id, Label, Description, Order, IsEnabled
        /// </summary>
        protected virtual bool DerivedSetDataByXml(XElement xroot, FileInfo file = null)
        {
            var result = true;
            foreach (var xa in xroot.Attributes().ToList())
            {
                switch (xa.Name.ToString())
                {
                    case "Id": Id = xa.Value; xa.Remove(); break;
                    case "Label": Label = xa.Value; xa.Remove(); break;
                    case "Description": Description = xa.Value; xa.Remove(); break;
                    case "Order":
                        double order;
                        if (double.TryParse(xa.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out order))
                        {
                            Order = order;
                            xa.Remove();
                        }
                        else result = false;
                        break;
                    case "IsEnabled":
                        bool isEnabled;
                        if (bool.TryParse(xa.Value, out isEnabled))
                        {
                            IsEnabled = isEnabled;
                            xa.Remove();
                        }
                        else result = false;
                        break;
                }
            }
            return result;
        }

        #endregion

        #region Отладка и журнал

        /// <summary>
        /// идентификация элемента в журнале
        /// </summary>
        public virtual string GetLogId(LogIdType logIdType = LogIdType.Type)
        {
            var typeName = GetType().Name.Split('`')[0];
            switch (logIdType)
            {
                case LogIdType.Type:
                    return typeName;
                case LogIdType.Id:
                    return Id;
                case LogIdType.IdType:
                case LogIdType.Id2Type:
                    return string.Format("{0} ({1})", Id, typeName);
                case LogIdType.ClassNameId:
                    return string.Format("{0}:{1}", typeName, Id);
                case LogIdType.GenericId:
                    return string.Format("{0}<{1}>", Id, string.Join(",", GetType().GetGenericArguments().Select(t => t.Name)));
                case LogIdType.Full:
                    return string.Format("{{{0} \"{1}\" {2}}}", Id, Label, typeName);
                default:
                    return string.Format("{{{0} \"{1}\"}}", Id, Label);
            }
        }

        /// <summary>
        /// проверка созданного объекта
        /// </summary>
        public virtual bool IsValid(out string errorMessage)
        {
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// строка для отладки с отступом по уровню вложенности
        /// </summary>
        public virtual string GetTraceString(int offset = 0)
        {
            return new string(' ', 2 * offset) + GetLogId(LogIdType.Full);
        }

        /// <summary>
        /// Выводит сообщение в журнал
        /// </summary>
        protected void OnLogMessage(LogLevel logLevel, string message, LogDomain logDomain = LogDomain.Default)
        {
            LogManager.Log(logLevel, message, logDomain);
        }

        /// <summary>
        /// Выводит в журнал перехваченное исключение
        /// </summary>
        protected virtual void OnLogMessage(Exception exception, string message, LogDomain logDomain = LogDomain.Default)
        {
            LogManager.Log(exception, message, logDomain);
        }

        #endregion
    }
}
