/*
 * Extension methods that move framework elements between objects and LINQ to XML trees. Writing
 * orders collections by Order and serializes them element by element. Parameters are gathered both
 * from the Parameters list and from Parameter-typed properties, optionally split into In, Self,
 * Out, Critical and Service containers. Reading consumes the tree as it parses: Id, Part and
 * parsed enum attributes and extracted children are removed, so anything left over can be reported
 * by CheckXmlIsEmpty as unhandled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base.Units;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;


namespace Lorlevex.Ixrivo.Framework.Base
{
    public static class XmlHelper
    {
        /// <summary>
        /// сериализуем коллекцию с учётом её порядка;
        /// результат оборачиваем внутрь контейнера с именем xmlGroupName
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="xmlGroupName">XML-Имя контейнера (XML-элемента-группы), в который завернуть результат</param>
        /// <param name="action"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static XElement SerializeToXml<T>(this IEnumerable<T> collection, string xmlGroupName, Action<T, XElement> action = null, string options = null)
            where T : IElement
        {
            if (string.IsNullOrEmpty(xmlGroupName))
            {
                throw new ApplicationException();
            }
            XElement xe = new XElement(xmlGroupName);
            // The inner overload returns null for an empty collection, and Add ignores null, so an
            // empty collection gives an empty container rather than an error.
            xe.Add(SerializeToXml(collection, action, options));
            return xe;
        }

        public static IEnumerable<XElement> SerializeToXml<T>(this IEnumerable<T> collection, Action<T, XElement> action = null, string options = null)
        where T: IElement
        {
            // Null and empty input both give null, not an empty sequence, so callers that
            // enumerate the result directly must check for null.
            if (collection == null || !collection.Any()) return null;
            List<XElement> resList = new List<XElement>();
            // OrderBy is stable: inputs with Order 2, 1, 1 come out as the two 1s in their
            // original relative order, then the 2.
            foreach (T e in collection.OrderBy(item => item.Order))
            {
                XElement result = e.SerializeToXml(options);
                if (action != null)
                {
                    action(e, result);
                }
                resList.Add(result);
            }
            return resList;
        }

        /// <summary>
        /// функция возвращает имя XML-элемента параметра по его категории
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static string GetXParameterName(this Parameter parameter)
        {
            // The switch matches exact values, so a combined flag such as Vector or Matrix falls
            // to the default. Numeric shares Scalar's value and takes the first allowed XML name.
            switch (parameter.Type)
            {
                case ParameterType.Scalar:
                    return parameter.AllowedXmlNames.First();
                case ParameterType.Vector:
                    return "PVector";
                case ParameterType.Dictionary:
                    return "PDictionary";
                case ParameterType.Matrix:
                    return "PMatrix";
                default:
                    return "PUndefined";
            }
        }

        public static XElement ParametersCollectionToXml(this IEnumerable<Parameter> parameters, string containerName, Action<Parameter, XElement> action = null, string options = null)
        {
            if (string.IsNullOrEmpty(containerName)) throw new ArgumentNullException("containerName");
            XElement xParameters = new XElement(containerName);
            if (parameters.Any())
            {
                if (options != null && (options.Contains("Category-") || options.Contains("ParameterCategory-")))
                {
                    string emptyString = string.Empty;
                    // The Id-, Label-, Type+ and Order- tokens are stripped before the options
                    // reach each parameter's serializer; for example, "Category-Id-Order-" becomes
                    // "Category-".
                    options = options.Replace("Id-", emptyString).Replace("Label-", emptyString).Replace("Type+", emptyString).Replace("Order-", emptyString);
                    // Categories are matched by exact equality, so an Undefined or combined
                    // category lands in none of the five containers. A category with no parameters
                    // yields an empty container, which the HasElements checks drop.
                    XElement xInParameters = SerializeToXml(parameters.Where(p => p.Category == ParameterCategory.Input), "In", action, options);
                    if (xInParameters.HasElements)
                        xParameters.Add(xInParameters);
                    XElement xSelfParameters = SerializeToXml(parameters.Where(p => p.Category == ParameterCategory.Self), "Self", action, options);
                    if (xSelfParameters.HasElements)
                        xParameters.Add(xSelfParameters);
                    XElement xOutParameters = SerializeToXml(parameters.Where(p => p.Category == ParameterCategory.Output), "Out", action, options);
                    if (xOutParameters.HasElements)
                        xParameters.Add(xOutParameters);
                    XElement xCriticalParameters = SerializeToXml(parameters.Where(p => p.Category == ParameterCategory.Critical), "Critical", action, options);
                    if (xCriticalParameters.HasElements)
                        xParameters.Add(xCriticalParameters);
                    XElement xServiceParameters = SerializeToXml(parameters.Where(p => p.Category == ParameterCategory.Service), "Service", action, options);
                    if (xServiceParameters.HasElements)
                        xParameters.Add(xServiceParameters);
                }
                else
                {
                    // Ungrouped output does not use the caller's options: every parameter is
                    // serialized flat with this fixed options string.
                    xParameters.Add(SerializeToXml(parameters, action, "Order-SystemType-"));
                }
            }
            return xParameters;
        }

        public static XElement ParametersToXml(this IParameterized element, string options = null)
        {
            if (element.Parameters == null) return null;

            var type = element.GetType();
            var rProps = type.FindMembers(MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public, null, null);
            // Maps each parameter object to the Id it will be written under. An options token of
            // the form Param, then the Id, then "-" drops a parameter; for example, "ParamTemp-"
            // excludes Id Temp. ToDictionary throws if Parameters contains the same key twice.
            var dict = element.Parameters.Where(p => options==null || !options.Contains("Param" + p.Id + "-")).ToDictionary(parameter => parameter, parameter => parameter.Id);

            var props = type.GetProperties();
            foreach (var fInfo in rProps)
            {
                var info = fInfo;
                foreach (var p in props.Where(p => p.Name == info.Name))
                {
                    // The walk starts at the base type of the declared property type and climbs
                    // until it reaches Parameter. Only properties whose type derives from
                    // Parameter qualify; pType ends up null otherwise.
                    var pType = p.PropertyType.BaseType;
                    while (pType != null && pType != typeof (Parameter))
                    {
                        pType = pType.BaseType;
                    }
                    
                    if (pType != null && (options == null || !options.Contains("Param" + p.Name + "-")))
                    {
                        var pr = p.GetValue(element, null) as Parameter;
                        if (pr == null)
                        {
                            LogManager.Log(NLog.LogLevel.Error, string.Format("Параметр \"{0}\" == null", fInfo.Name), LogDomain.Framework);
                        }
                        else if (!dict.ContainsKey(pr))
                        {
                            // A parameter already taken from the Parameters list keeps its Id. One
                            // found only through a property is written under the property name.
                            dict.Add(pr, p.Name);
                        }
                    }
                }
            }

            // The callback overwrites each written Id attribute with the name chosen in the map,
            // which is how property names reach the output.
            return dict.Keys.ParametersCollectionToXml("Parameters", (p, x) => { x.Attribute("Id").SetValue(dict[p]); }, options);
        }

        /// <summary>
        /// проверка необработанных XML-элементов и аттрибутов
        /// </summary>
        /// <param name="element"></param>
        /// <param name="xElement"></param>
        /// <param name="file"></param>
        public static bool CheckXmlIsEmpty(this IElement element, XElement xElement, FileInfo file)
        {
            StringBuilder sb = new StringBuilder();
            if (xElement.HasAttributes)
            {
                sb.AppendFormat("в файле {0} для элемента {1} обнаружены необработанные XML-аттрибуты: ", (file == null) ? "UNDEFINED" : file.Name, element.GetLogId(LogIdType.Id2Type));
                foreach (var xAttribute in xElement.Attributes())
                    sb.Append(xAttribute.Name + ", ");
                // Trims the trailing ", " left by the loop. This block runs only when at least one
                // attribute exists, so the length is at least 2.
                sb.Length -= 2;
                LogManager.Log(NLog.LogLevel.Error, sb.ToString(), LogDomain.Configuration);
            }

            if (xElement.HasElements)
            {
                sb.Clear();
                sb.AppendFormat("в файле {0} для элемента {1} обнаружены необработанные XML-элементы: ", (file == null) ? "UNDEFINED" : file.Name, element.GetLogId());
                foreach (var node in xElement.Elements())
                    sb.Append(node.Name + ", ");
                sb.Length -= 2;
                LogManager.Log(NLog.LogLevel.Error, sb.ToString(), LogDomain.Configuration);
            }
            return !xElement.HasElements && !xElement.HasAttributes;
        }

        public static string GetId(this XElement xe, bool remove = false)
        {
            // Id is preferred over Type when both are present. With remove set, only the chosen
            // attribute is detached. When neither attribute exists, the result is an empty string,
            // not null.
            var xId = xe.Attribute("Id") ?? xe.Attribute("Type");

            if (xId != null)
            {
                if (remove)
                    xId.Remove();
                return xId.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// удаляет комментарии внутри XML-элемента, а затем удаляет сам элемент из дерева, если он пуст
        /// </summary>
        public static bool RemoveIfEmpty(this XElement xe)
        {
            // Comments are stripped first so that they alone do not keep the element in the tree.
            // A parentless element is never detached and returns false.
            xe.DescendantNodes().Where(x => x.NodeType == XmlNodeType.Comment).Remove();
            if (xe.IsEmpty && xe.Parent != null)
            {
                xe.Remove();
                return true;
            }
            return false;
        }

        /// <summary>
        /// извлекает пары "(Id, доля из аттрибута Part) - XML-элемент" для дочерних элементов с допустимыми именами;
        /// для элемента без содержимого в пару заносится null
        /// </summary>
        /// <param name="xroot">XML-корень</param>
        /// <param name="list">выходной список пар "Id-XElement"</param>
        /// <param name="allowedXmlNames">все допустимые имена XML-элементов</param>
        public static int ExtractId2XmlPairs(this XElement xroot, List<KeyValuePair<KeyValuePair<string, double>, XElement>> list, 
            params string[] allowedXmlNames)
        {
            foreach (var xml in allowedXmlNames)
            {
                // ToList takes a snapshot because each element is detached from xroot inside the
                // loop.
                foreach (var xe in xroot.Elements(xml).ToList())
                {
                    // The Id or Type attribute is removed here, so it is not counted as remaining
                    // content below.
                    string id = xe.GetId(true);
                    var xAttribute = xe.Attribute("Part");
                    double part = 0;
                    // Either decimal separator is accepted whatever the current culture. If Part
                    // is missing or does not parse, part stays 0 and the attribute stays in place.
                    if (xAttribute != null && CommonUtil.TryParseType(xAttribute.Value, out part))
                        xAttribute.Remove();
                    // An element with nothing left after Id and Part are taken off is stored with
                    // a null XElement. An Item with only Id a and Part 0.5 gives ((a, 0.5), null);
                    // an Item with Id b and one child gives ((b, 0), that element).
                    if (!xe.HasElements && !xe.HasAttributes)
                        list.Add(new KeyValuePair<KeyValuePair<string, double>, XElement>(new KeyValuePair<string, double>(id, part), null));
                    else
                    {
                        // When Part was taken off, this puts it back on an element that keeps its
                        // content, so the returned XElement still carries it.
                        xe.Add(xAttribute);
                        list.Add(new KeyValuePair<KeyValuePair<string, double>, XElement>(new KeyValuePair<string, double>(id, part), xe));
                    }
                    xe.Remove();
                }
            }
            // Once its matched children are detached, xroot goes to RemoveIfEmpty and is dropped
            // from its parent if it has become empty.
            if (xroot.Parent != null)
                xroot.RemoveIfEmpty();
            // The count covers the whole list, including any pairs it held before the call.
            return list.Count;
        }

        /// <summary>
        /// Because this is an iterator, nothing runs until the result is first enumerated, not even
        /// the name check or the XML removal. Enumerating the result again runs the whole body
        /// again.
        /// </summary>
        public static IEnumerable<T> ExtractSequence<T>(this XElement xroot, FileInfo fileInfo, string xmlContainerName = null, string xmlElementName = null, Action<T> action = null) where T : Element
        {
            var list = new List<T>();
            if (!string.IsNullOrEmpty(xmlContainerName) && xmlContainerName != xroot.Name.ToString())
            {
                LogManager.Log(NLog.LogLevel.Error, string.Format("Неверный XML-элемент: ожидался {0}, а получен {1}", xmlContainerName, xroot.Name), LogDomain.Framework);
                // A container-name mismatch logs an error and yields nothing, leaving the tree
                // untouched.
                yield break;
            }
            //если имя XML-элемента не указано, то обрабатываем все его дочерние элементы
            var elements = xroot.Elements();
            if (!string.IsNullOrEmpty(xmlElementName))
                elements = xroot.Elements(xmlElementName);
            foreach (var xInput in elements.ToList())
            {
                T element;
                // Only elements for which Create returns true reach the callback and the result.
                // Every child is passed to RemoveIfEmpty either way.
                if (ElementGenerator.Instance.Create(xInput, fileInfo, out element))
                {
                    if (action != null)
                        action(element);
                    list.Add(element);
                }
                xInput.RemoveIfEmpty();
            }
            xroot.RemoveIfEmpty();
            // All children are processed and the container tidied before the first element is
            // yielded.
            foreach (T element in list)
                yield return element;
        } 
        #region TryParse
        public static bool TryParse<T>(this XAttribute xAttribute, Action<T> action, bool removeOnSuccess = true) where T : struct
        {
            T result= default(T);
            // Enum.TryParse ignores case and also accepts numeric strings, so "release" gives
            // DevelopmentStatus.Release. A T that is not an enum makes it throw.
            bool success = !string.IsNullOrEmpty(xAttribute.Value) &&
                           Enum.TryParse(xAttribute.Value, true, out result);
            // Without an action, the attribute is never removed, even on a successful parse, and
            // true is still returned.
            if (success && action != null)
            {
                action(result);
                if (removeOnSuccess)
                    xAttribute.Remove();
            }
            return success;
        }

        /// <summary>
        /// анализ единиц измерения по строковому представлению вида: Length:cm
        /// если указана только физическая величина, то возвращается её стандартная единица измерения
        /// при неправильном задании (величина или единица измерения не найдены) возвращается false
        /// </summary>
        /// <param name="str"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool TryParse(this string str, out IUnit value)
        {
            value = null;
            // Empty pieces are dropped, so "Length:" is treated as the quantity alone. An empty
            // string returns false without logging. Pieces past the second are ignored.
            var unitPair = str.Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
            if (unitPair.Length > 0)
            {
                var assembly = typeof(IUnit).Assembly;
                var types = assembly.GetTypes();
                // The quantity type is found by simple type name among all types in the IUnit
                // assembly, and the first match is taken.
                var quantityType = types.FirstOrDefault(t1 => t1.Name == unitPair[0]);
                if (quantityType != null)
                {
                    // A matching type that is not an IQuantity returns false with no log.
                    var quantity = Activator.CreateInstance(quantityType) as IQuantity;
                    if (quantity != null)
                    {
                        if (unitPair.Length == 1)
                        {
                            value = quantity.StandardUnit;
                            return true;
                        }
                        // Units are searched among the quantity's public static fields. The Symbol
                        // comparison is exact and case-sensitive, so a unit piece that differs
                        // only in case is not found.
                        var fieldInfos = quantityType.GetFields(BindingFlags.Public | BindingFlags.Static);
                        foreach (var fieldInfo in fieldInfos)
                        {
                            var f = fieldInfo.GetValue(quantity) as IUnit;
                            if (f != null && f.Symbol == unitPair[1])
                            {
                                value = f;
                                return true;
                            }
                        }
                        LogManager.Log(NLog.LogLevel.Warn,
                            string.Format("не удается найти единицу измерения {0} для физической единицы {1}",
                                unitPair[1], quantity.RuName), LogDomain.Framework);
                    }
                }
                else
                {
                    LogManager.Log(NLog.LogLevel.Warn,
                        string.Format("не удается найти тип для физической единицы {0}", unitPair[0]), LogDomain.Framework);
                }
            }
            return false;
        }
        #endregion
        #region Attribute
        public static bool CheckAttributeEquals<T>(this XElement xe, string attributeName, T checkValue)
        {
            XAttribute xAttribute = xe.Attribute(attributeName);
            // A missing attribute gives false rather than an exception; otherwise both the parse
            // and Equals must succeed.
            if (xAttribute == null) return false;
            T result;
            return CommonUtil.TryParseType(xAttribute.Value, out result) && (result.Equals(checkValue));
        }
        #endregion
    }
}
