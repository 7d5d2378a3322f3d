/*
 * Creates framework elements by reflection from an assembly name and a type name, and records the
 * file each element came from. The type is found through a constructor that takes an id and a
 * label. Resolved types are kept in a static two-level cache, keyed first by the assembly string
 * and then by the type string. The XML overload works out the assembly and type, falls back to the
 * generic parameter's own type, delegates to the string overload, and then fills the element with
 * SetDataByXml. The assembly and type can come from the root element's name, from nested
 * SystemType children or from root attributes. Static per-type counters build ids that start with
 * AutoIdSignature, and IsAutoGeneratedId recognises that prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Класс реализации порождителя системных типов.
    /// </summary>
    public class ElementGenerator
    {
        /// <summary>
        /// Статическое поле синглтона.
        /// </summary>
        public static readonly ElementGenerator Instance = new ElementGenerator();
        /// <summary>
        /// Кэш типов элементов.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, Type>> TypeCache = new Dictionary<string, Dictionary<string, Type>>();
        /// <summary>
        /// Кэш счетчик экземпляров элементов. 
        /// </summary>
        private static readonly Dictionary<Type, int> TypeCounterMap = new Dictionary<Type, int>();

        /// <summary>
        /// Символьный признак сгенерированного класса.
        /// </summary>
        public const string AutoIdSignature = "@";

        /// <summary>
        /// Свойство, определяющее установку флага поиска типов для неразрешимых сборок в текущем домене.
        /// </summary>
        public static bool FindNotFoundAssemblyInDomain { get; set; }

        /// <summary>
        /// Поле указателя файла документа для текущего типа.
        /// </summary>
        internal FileInfo LastFileInfo;

        /// <summary>
        /// Закрытый конструктор для реализации синглтона.
        /// </summary>
        private ElementGenerator()
        { }

        /// <summary>
        /// Метод по порождению системного типа по заданному имени сборки и типа.
        /// </summary>
        /// <typeparam name="T">Тип объекта.</typeparam>
        /// <param name="assemblyString">Строковое описание сборки.</param>
        /// <param name="typeString">Строковое описание типа.</param>
        /// <param name="id">Идентификатор для создания.</param>
        /// <param name="label">Метка для создания.</param>
        /// <param name="fileInfo">Указатель файла создания.</param>
        /// <returns>Новый объект произведенный на основе отражения.</returns>
        public T Create<T>(string assemblyString, string typeString, string id = null, string label = null, FileInfo fileInfo = null) where T : class, IElement
        {
            // Any exception from loading, construction or the cast to T is caught below, logged in
            // the Reflection domain, and turned into a null result instead of propagating.
            try
            {
                Type type = null;
                // A hit needs both cache levels to hold the pair, and a hit skips Assembly.Load
                // entirely.
                if (!TypeCache.ContainsKey(assemblyString) || !TypeCache[assemblyString].TryGetValue(typeString, out type))
                {
                    Assembly assembly = null;
                    try
                    {
                        assembly = Assembly.Load(assemblyString);
                    }
                    catch (FileNotFoundException)
                    {
                        // Only FileNotFoundException reaches this fallback, and other load errors
                        // go to the outer catch. The search compares just the first
                        // comma-separated part of each loaded assembly's FullName with the whole
                        // input. So a short name "Foo" matches "Foo, Version=…", but an input that
                        // itself contains commas cannot match.
                        if (FindNotFoundAssemblyInDomain)
                        {
                            assembly = AppDomain.CurrentDomain.GetAssemblies()
                                .FirstOrDefault(a => a.FullName.Split(',')[0] == assemblyString);
                        }
                        if (assembly == null)
                        {
                            LogManager.Log(NLog.LogLevel.Error, string.Format("Сборка с именем {0} не найдена", assemblyString));
                            return null;
                        }
                    }
                    // This GetType overload returns null rather than throwing when the type is
                    // absent.
                    type = assembly.GetType(typeString);
                    // The first insertion for an assembly already contains the type, so the next
                    // check only adds when the assembly entry existed before this call.
                    if (!TypeCache.ContainsKey(assemblyString))
                        TypeCache.Add(assemblyString, new Dictionary<string, Type> { { typeString, type } });
                    if (!TypeCache[assemblyString].ContainsKey(typeString))
                        TypeCache[assemblyString].Add(typeString, type);
                    // A null type has already been cached by this point. A later call with the
                    // same pair therefore hits the cache and passes null to CreateInstance, which
                    // ends in the outer catch and its log entry.
                    if (type == null)
                    {
                        LogManager.Log(NLog.LogLevel.Error, string.Format("Системный тип с именем {0} не найден в сборке {1}", typeString, assemblyString));
                        return null;
                    }
                }
                // The arguments are passed positionally. The type therefore needs a constructor
                // accepting two values compatible with id and label, otherwise CreateInstance
                // throws and the call returns null.
                var instance = Activator.CreateInstance(type, id, label);
                // LastFileInfo is shared state on the singleton and reflects the most recent
                // successful construction. It is set before the cast, so a failing cast still
                // updates it.
                LastFileInfo = fileInfo;
                return (T)instance;
            }
            catch (Exception ex)
            {
                var sb = new StringBuilder();
                sb.AppendFormat("Ошибка при динамическом порождении типа {0} из сборки {1} ({2} \"{3}\" {4})", 
                    typeString, assemblyString, id, label, fileInfo == null ? string.Empty : fileInfo.Name);
                if (!string.IsNullOrEmpty(id)) sb.AppendFormat(" Id:{0}", id);
                if (!string.IsNullOrEmpty(label)) sb.AppendFormat(" Label:{0}", label);
                LogManager.Log(ex, sb.ToString(), LogDomain.Reflection);
            }
            return default(T);
        }

        /// <summary>
        /// Метод по порождению системного типа по заданному типу.
        /// </summary>
        /// <param name="type">Тип создания.</param>
        /// <param name="id">Идентификатор для создания.</param>
        /// <param name="label">Метка для создания.</param>
        /// <param name="fileInfo">Указатель файла создания.</param>
        /// <returns>Новый объект произведенный на основе отражения.</returns>
        public IElement Create(Type type, string id = null, string label = null, FileInfo fileInfo = null)
        {
            // This overload uses no cache and no assembly lookup. Construction and cast failures
            // are logged and produce null.
            try
            {
                var instance = Activator.CreateInstance(type, id, label);
                LastFileInfo = fileInfo;
                return (IElement)instance;
            }
            catch (Exception ex)
            {
                var sb = new StringBuilder();
                sb.AppendFormat("Ошибка при динамическом порождении типа {0} из сборки {1}", 
                    type.Name, type.Assembly.FullName);
                if (!string.IsNullOrEmpty(id)) sb.AppendFormat(" Id:{0}", id);
                if (!string.IsNullOrEmpty(label)) sb.AppendFormat(" Label:{0}", label);
                LogManager.Log(ex, sb.ToString(), LogDomain.Reflection);
            }
            return null;
        }

        /// <summary>
        /// Метод создания элемента с заданным XML-описанием и его полная десириализация.
        /// </summary>
        /// <typeparam name="T">Тип создаваемого компонента.</typeparam>
        /// <param name="xroot">Корневой XML-элемент.</param>
        /// <param name="file">Файл-источник.</param>
        /// <param name="element">Выходной параметр — созданный элемент.</param>
        /// <returns><b>True</b> — созданный элемент, в противном случае — <b>False</b>.</returns>
        public bool Create<T>(XElement xroot, FileInfo file, out T element) where T : Element
        {
            // Every false return leaves element null, except a failed SetDataByXml, which returns
            // false with the constructed element still assigned.
            element = default(T);
            var assemblyString = string.Empty;
            var typeString = string.Empty;
            Type systemClass = null;
            // Built-in root names map to closed PScalar types. For example, <Int Id="n"/> selects
            // PScalar<int> together with the full name of its assembly.
            switch (xroot.Name.ToString())
            {
                case "Double":
                case "PDouble": systemClass = typeof(PScalar<double>); break;

                case "Int":
                case "PInt":
                case "Int32": systemClass = typeof(PScalar<int>); break;

                case "Boolean":
                case "Bool":
                case "PBool": systemClass = typeof(PScalar<bool>); break;

                case "TimeSpan":
                case "PTimeSpan": systemClass = typeof(PScalar<TimeSpan>); break;

                case "DateTime":
                case "PDateTime": systemClass = typeof(PScalar<DateTime>); break;

                case "String":
                case "PString": systemClass = typeof(PScalar<string>); break;
            }
            if (systemClass != null)
            {
                typeString = systemClass.FullName;
                assemblyString = systemClass.Assembly.FullName;
            }
            // SystemType children can replace the defaults. Their Assembly and Class/Type
            // attributes are removed from the XML, while unknown attributes only produce a warning
            // and stay. Later children overwrite values from earlier ones.
            foreach (var secel in xroot.Elements(XName.Get("SystemType")).ToList())
            {
                foreach (var secat in secel.Attributes().ToList())
                    switch (secat.Name.ToString())
                    {
                        case "Assembly":
                            assemblyString = secat.Value;
                            secat.Remove();
                            break;
                        case "Class":
                        case "Type":
                            typeString = secat.Value;
                            secat.Remove();
                            break;
                        default:
                            var sb1 = new StringBuilder();
                            sb1.AppendFormat("Неверный XML-аттрибут \"{0}\"", secat.Name);
                            if (file != null) sb1.AppendFormat(" в файле {0}", PathHelper.GetRelativePath(file));
                            LogManager.Log(NLog.LogLevel.Warn, sb1.ToString(), LogDomain.Common);
                            break;
                    }
            }
            var id = string.Empty;
            var label = string.Empty;
            // Root attributes are read after the SystemType children, so SystemAssembly and
            // SystemClass/SystemType on the root win. Id and Label are read but left in place,
            // unlike the system attributes, which are removed.
            foreach (var at in xroot.Attributes().ToList())
                switch (at.Name.ToString())
                {
                    case "Id":
                        id = at.Value;
                        break;
                    case "Label":
                        label = at.Value;
                        break;
                    case "SystemAssembly":
                        assemblyString = at.Value;
                        at.Remove();
                        break;
                    case "SystemClass":
                    case "SystemType":
                        typeString = at.Value;
                        at.Remove();
                        break;
                }
            // If either part is still empty, both are replaced by T's own type. For example, a
            // SystemType child with only Class="X" and no built-in name still creates T, not X.
            if (string.IsNullOrEmpty(assemblyString) || string.IsNullOrEmpty(typeString))
            {
                var elementType = typeof(T);
                var assembly = elementType.Assembly;
                typeString = elementType.FullName;
                assemblyString = assembly.FullName;
            }
            // The Type attribute serves as the id only when Id is missing or empty.
            if (string.IsNullOrEmpty(id))
            {
                var xtype = xroot.Attribute(XName.Get("Type"));
                if (xtype != null)
                    id = xtype.Value;
            }
            element = Create<T>(assemblyString, typeString, id, label, file);
            // The string overload has already logged the specific cause, so this adds the XML name
            // and file context.
            if (element == null)
            {
                LogManager.Log(NLog.LogLevel.Error, string.Format("ошибка отображения XML-типа \"{0}\" на системный тип \"{1}\" в файле {2}", xroot.Name, typeString, file));
                return false;
            }
            // A missing id on a non-anonymous element is only logged, and creation continues.
            if (string.IsNullOrEmpty(id) && !element.IsXmlAnonymousType)
            {
                var sb1 = new StringBuilder();
                sb1.AppendFormat("Не задан программный идентификатор в XML-описании элемента {0}", xroot.Name);
                if (file != null) sb1.AppendFormat(" в файле {0}", PathHelper.GetRelativePath(file));
                LogManager.Log(NLog.LogLevel.Error, sb1.ToString(), LogDomain.Common);
            }
            // The definition file is assigned before deserialization runs.
            element.DefinitionFile = file;
            if (!element.SetDataByXml(xroot, file))
            {
                var sb1 = new StringBuilder();
                sb1.AppendFormat("произошли ошибки при установке данных по XML-описанию элемента {0}", xroot.Name);
                if (file != null) sb1.AppendFormat(" из файла {0}", PathHelper.GetRelativePath(file));
                sb1.AppendFormat(": {0}", xroot);
                Utils.Log(element, NLog.LogLevel.Error, sb1.ToString(), LogDomain.Common);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Статический метод генерации случайного идентификатора.
        /// </summary>
        /// <param name="element">Входной элемент.</param>
        public static string GenerateRandomId(IElement element)
        {
            // Ids are numbered per runtime type, starting at 1, and the counters never reset. For
            // an element of type LocalFunction, the first call gives "@LocalFunction1" and the
            // second gives "@LocalFunction2".
            if (element == null)
                throw new ArgumentNullException("element");
            var type = element.GetType();
            var num = 0;
            // The key is the closed Type, but the text uses type.Name. PScalar<int> and
            // PScalar<double> both have the Name "PScalar`1", so each of them yields "@PScalar`11"
            // on its first call.
            if (TypeCounterMap.ContainsKey(type))
            {
                // The prefix increment updates the stored count, and the assignment writes the
                // same value back.
                TypeCounterMap[type] = ++TypeCounterMap[type];
                num = TypeCounterMap[type];
            }
            else
            {
                num = 1;
                TypeCounterMap.Add(type, num);
            }

            return string.Format("{0}{1}{2}", AutoIdSignature, type.Name, num);
        }

        /// <summary>
        /// Метод проверки автомотически сгенерированной метки.
        /// </summary>
        /// <param name="id">Исходная метка."></param>
        /// <returns><b>True</b> — метка сгенерирована автоматически, в противном случае — <b>False</b>.</returns>
        public static bool IsAutoGeneratedId(string id)
        {
            // Any non-empty id beginning with "@" counts, including one written by hand in an XML
            // file.
            return !string.IsNullOrEmpty(id) && id.StartsWith(AutoIdSignature);
        }
    }
}
