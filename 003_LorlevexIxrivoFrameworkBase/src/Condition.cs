using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;
using System.Xml.Linq;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Base {
    /// <summary>
    ///     Условие для сравнения с элементами. 
    /// </summary>
    /// <remarks>Условие разбирается из строк, в XML записывается в виде строки. Формат XML описан в "Ф-446_Спецификация_формата_XML_16.doc"</remarks>
    /// <example>Simple conditions:
    ///     "Q255sp"
    ///     "Id=Q255sp"                              // Id - анонимный атрибут для записи имени фиксированного условия
    ///     "Id=Q2*"                                 // True for Q235a  Q235b   Q235c   Q235sb   Q235sp   и т.д
    ///     "Q2*"                                    // True for Q235a   Q255b   Q255c   Q255sb   Q255sp   и т.д                                             
    ///     "Type=Iron"                              // all irons !!!
    ///     "IsIron = True"                          // all irons !!!
    ///     "Type=Iron, Name = Q2*"                  // True for Q235a   Q255b   Q255c   Q255sb   Q255sp   и т.д
    ///     "Type=Iron, StrengthProperty.Name = Q2*" // Не корректно! Условие видимости свойств! Не имеет смысла проверка свойств подобъекта
    /// Custom function:
    ///     "Q255sp, Custom=SteelProperties"         // for example 
    /// Dynamic function:
    ///     "Q255sp, Dynamic= SteelProperties"       // for example 
    /// Condition on Parameter :
    ///      "Parameter=Id$$Type$$Value";
    ///      //Выполняется проверка параметров объектов на условие ConditionOnParameter, приведение значений параметров
    ///      //к строковому типу 
    /// 
    /// </example>
    public class Condition<T> : Element, ICloneable where T : IId {
        /// <summary>
        ///    Словарь простых фиксированных условий (сравнивается текст)
        /// </summary>
        protected readonly Dictionary<string, string> Simple = new Dictionary<string, string>();

        /// <summary>
        /// Динамическое условие, строкой выполняется код программы во время выполнения экстеншн методом GetElement
        /// </summary>
        /// <remarks>
        /// Корректно определены значения 3 ключей:
        ///  "CompiledSelect" (For example "?CompiledSelect=IsSmallLength, Dynamic=Parameter.CompareParameter(this.Parameters["Length"], otherValue as IParameterized, out chain) > 0"),
        ///  "IsSmallLength" (For example "IsSmallLength=Length.CompareParameter(Length, @object, out _compareOutBufferChain) > 0"),
        ///  "Length" (For example "Length=new SteelLengthParameter("Length")"),
        /// Compiled select not work!   " CompiledSelect=MinLength_32_6_000 from Main where ((IsSmallLength = true))"
        /// </remarks>
        private string _dynamic { get; set; }

        public Parameter ConditionOnParameter; //null if not use

        public Condition(string id = null, string label = null) : base(id, label) {
            IsXmlAnonymousType = true; //AnonymousParameter="Id" - Условие фильтрации анонимного атрибута
        }

        /// <summary>
        ///     Строка с маской id-фильтра. Допустимы знак "?" и "*"
        /// </summary>
        public string IdMask { get; set; }

        /// <summary>
        ///    Тип условия (Быстрое - простое сравнение свойств, Динамическое - компилируемое условие, что-либо другое) 
        /// </summary>
        public ConditionType ConditionType { get; protected set; }

        /// <summary>
        ///     Внешняя функция выполнения условия.
        /// </summary>
        public Func<string, T, bool> CustomFunction { get; set; }

        /// <summary>
        ///     Id - внешнего предиката, выполняющего проверку условия.
        /// </summary>
        /// <remarks>
        ///     Поскольку функция Func не может быть сериализирована корректно, то необходим иной механизм задания
        ///     предиката условия. Имя внешнего предиката задается Id строки из множества генерированных строк.
        ///     Id сохраняется при сеарилизации, но соответствующий ему предикат устанавливается уже после загрузки
        ///     в том объекте, в который помещен. Например, ElementCollectionSpecifiedFilter предоставляет такой
        ///     механизм. 
        /// </remarks>
        public string CustomFunctionId { get; private set; }

        /// <summary>
        ///     Вычисленный, единожды откомпилированный, предикат условия
        /// </summary>
        public Predicate<T> PrecompiledPredicate { get; set; }

        /// <summary>
        /// The id mask is checked first and a mismatch returns false at once; a match only lets the
        /// type-specific check run, so an empty mask with an unset type yields false unless a
        /// precompiled predicate is set.
        /// </summary>
        public virtual bool IsTrueFor(T element) {
            bool result = false;

            //Проверка совпадения имени
            if (!string.IsNullOrEmpty(IdMask)) {
                string pattern = CommonUtil.ConvertWildcardToRegex(IdMask);
                result = Regex.IsMatch(element.Id, pattern);
                if (!result) return false;
            }

            switch (ConditionType) {
                case ConditionType.Property:
                    result = CheckPropertyValue(element);
                    break;
                // Dynamic conditions are parsed and stored but always evaluate to false here; only
                // a precompiled predicate can make them true.
                case ConditionType.Dynamic:
                    result = false;
                    break;
                case ConditionType.Custom:
                    if (CustomFunction != null) result = CustomFunction(CustomFunctionId, element);
                    else OnLogMessage(LogLevel.Error, String.Format("в условии {0} не найдена функция - предикат", GetLogId()));
                    break;
                // Parameter conditions return directly on a same-type match, so
                // PrecompiledPredicate is not consulted in that case; any other outcome falls
                // through with result still holding the mask result.
                case ConditionType.Parameter:
                    var sourceWithParam = element as IParameterized;
                    if (sourceWithParam != null) {
                        if (ConditionOnParameter != null) {
                            var param = sourceWithParam.Parameters[ConditionOnParameter.Id];
                            // The runtime types must match exactly, so a derived parameter type
                            // never matches its base; values are compared as strings from
                            // ValueString.
                            if (param != null && param.GetType() == ConditionOnParameter.GetType()) {
                                return param.ValueString() == ConditionOnParameter.ValueString();
                            }
                        }
                    }
                    break;
            }

            // A set precompiled predicate overrides whatever the type branch computed, but never
            // the early id-mask rejection or the parameter-branch early return.
            if (PrecompiledPredicate != null) result = PrecompiledPredicate(element);

            return result;
        }

        /// <summary>
        /// Every entry in Simple must match (logical AND); an empty Simple returns true. A missing
        /// property or a null value fails the whole check.
        /// </summary>
        protected bool CheckPropertyValue(T element) {
            try {
                Type type = element.GetType();
                PropertyInfo[] properties = type.GetProperties();
                foreach (var pair in Simple) {
                    var propertyName = pair.Key;
                    var propVal = pair.Value;
                    // Property names are matched by exact, case-sensitive name.
                    var propertyInfo = properties.FirstOrDefault(pi1 => pi1.Name == propertyName);
                    //Свойство не найдено
                    if (propertyInfo == null) {
                        OnLogMessage(NLog.LogLevel.Error, String.Format("для элемента {0} не найдено свойство {1}", element, propertyName));
                        return false;
                    }
                    //Значение свойства равно null
                    var propValue = propertyInfo.GetValue(element, null);
                    if (propValue == null) {
                        OnLogMessage(NLog.LogLevel.Error, String.Format("для элемента {0} свойство {1}==null", element, propertyName));
                        return false;
                    }
                    //String
                    if (propValue is string) {
                        if ((string)propValue != propVal) return false;
                    } else {
                        //Сравнение перечислений с помощью Parse
                        Type tp = propValue.GetType();
                        if (tp.IsEnum) {
                            // Enum.Parse throws on an unknown name; the outer catch turns that
                            // into a logged false.
                            var e = Enum.Parse(tp, propVal);
                            if (propValue.Equals(e)) continue;
                            return false;
                        }
                        //Сравнение прочих типов через Parse
                        var parseFun = tp.GetMethod("Parse", BindingFlags.Static | BindingFlags.Public, null, new[] { typeof(string) }, null);
                        if (parseFun == null) {
                            OnLogMessage(NLog.LogLevel.Error, string.Format("для свойства {0} типа {1} не удается найти метод \"Parse\"", propertyName, tp.Name));
                            return false;
                        }
                        object parseResult = parseFun.Invoke(null, new object[] { propVal });
                        if (!propValue.Equals(parseResult)) return false;
                    }
                } // foreach pair
                return true;
            } catch (Exception ex) {
                LogManager.Log(ex, String.Format("ошибка при проверки условий на {0}", element.Id));
                return false;
            }
        }

        /// <summary>
        /// Lets a plain mask string such as "Q2*" be used wherever a condition is expected.
        /// </summary>
        public static implicit operator Condition<T>(string mask) {
            return new Condition<T> { IdMask = mask };
        }

        /// <example>
        /// "PriorCondition": [
        ///    { "_LabelRus": "Прокат", "_LabelEn": "Iron", "Id": "Iron*", "Type": "Iron" },
        ///    { "_LabelRus": "Сортамент", "_LabelEn": "Sortment", "Id": "MainSortiment*"},
        ///    { "_LabelRus": "Толщина", "_LabelEn": "Thickness", "Id": "SectionParameterThickness*"},
        ///    { "_LabelRus": "Высота", "_LabelEn": "Height", "Id": "SectionParameterHeight*"}
        /// ]
        /// </example>
        public override IEnumerable<string> AllowedXmlNames { get { yield return "PriorCondition"; yield return "CalcCondition";} }

        /// <summary>
        /// Each recognized attribute is removed after being consumed so the remaining XML can be
        /// checked for leftovers and dropped when empty.
        /// </summary>
        protected override bool DerivedSetDataByXml(XElement xroot, FileInfo file = null) {
            var res = base.DerivedSetDataByXml(xroot, file);

            //name + other props
            foreach (var xAttribute in xroot.Attributes().ToList()) {
                // The last recognized attribute decides ConditionType, so an element mixing
                // "Custom" with property attributes ends up as Property if a property attribute
                // comes later.
                switch (xAttribute.Name.ToString()) {
                    case "Custom": //= "SectionParameterMaxForN"
                        CustomFunctionId = xAttribute.Value;
                        ConditionType = ConditionType.Custom;
                        xAttribute.Remove();
                        break;
                    case "Dynamic": //= "GetMax(SectionParameterMaxForN, SectionParameterMaxForMy, SectionParameterMaxForMz, SectionParameterMaxForMkr)"
                        _dynamic = xAttribute.Value;
                        ConditionType = ConditionType.Dynamic;
                        xAttribute.Remove();
                        break;
                    case "Parameter":
                        ConditionType = ConditionType.Parameter;
                        // Expected form is "Id$$Type$$Value", e.g.
                        // "Length$$Some.Namespace.LengthParameter$$12"; anything other than
                        // exactly three non-empty parts aborts the whole load with false.
                        string[] paramdata = xAttribute.Value.Split(new[] { "$$" }, StringSplitOptions.RemoveEmptyEntries);
                        if (paramdata.Length != 3) return false;
                        var parId = paramdata[0];
                        Type tp;
                        try {
                            tp = Type.GetType(paramdata[1]);
                        } catch (Exception) {
                            LogManager.Log(LogLevel.Error, String.Format("ошибка при разборе данных условия на параметр: не удается получить тип данных {0}", paramdata[1]));
                            continue;
                        }
                        ConditionOnParameter = ElementGenerator.Instance.Create(tp, parId) as Parameter;
                        if (ConditionOnParameter == null) {
                            LogManager.Log(LogLevel.Error, "ошибка при разборе данных условия на параметр");
                            continue;
                        }
                        // If the value cannot be set the attribute stays in the XML and the partly
                        // built parameter remains assigned.
                        if (!ConditionOnParameter.SetValue(paramdata[2])) continue;
                        //Condition=Parameter="Id$$Type$$Value"; 
                        xAttribute.Remove();

                        break;
                    // Any unrecognized attribute becomes a property-equality entry; a repeated
                    // name overwrites the earlier value.
                    default: //StringParameters
                        ConditionType = ConditionType.Property;
                        var attrName = xAttribute.Name.ToString();
                        var attrVal = xAttribute.Value;
                        if (Simple.ContainsKey(attrName)) Simple[attrName] = attrVal; else Simple.Add(attrName, attrVal);
                        xAttribute.Remove();
                        break;
                }
            }
            XmlHelper.RemoveIfEmpty(xroot);//remove empty nodes	  
            return res;
        }

        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null) {
            XElement xroot = base.DerivedSerializeToXml(xRoot, options, fileInfo);
            if (!string.IsNullOrEmpty(CustomFunctionId)) xroot.Add(new XAttribute("Custom", CustomFunctionId));
            // The type is written with its assembly-qualified name, which Type.GetType reads back
            // on load from any assembly; the dynamic text is written as the "Dynamic" attribute.
            if (!string.IsNullOrEmpty(_dynamic)) xroot.Add(new XAttribute("Dynamic", _dynamic));
            if (ConditionOnParameter != default(Parameter)) xroot.Add(new XAttribute("Parameter", string.Format("{0}$${1}$${2}", ConditionOnParameter.Id, ConditionOnParameter.GetType().AssemblyQualifiedName, ConditionOnParameter.ValueString())));
            foreach (var pair in Simple) {
                xroot.Add(new XAttribute(pair.Key, pair.Value));
            }
            return xroot;
        }


        /// <summary>
        /// Produces e.g. "Property:Type=Iron, Name=Q2*"; the trailing ", " is trimmed.
        /// </summary>
        public override string ToString() {
            string condVal = string.Empty;
            switch (ConditionType) {
                case ConditionType.Custom: condVal = CustomFunctionId; break;
                case ConditionType.Dynamic: condVal = _dynamic; break;
                case ConditionType.Parameter:
                    if (ConditionOnParameter != null && !string.IsNullOrEmpty(ConditionOnParameter.Id))
                        condVal = string.Format("{0}={1}", ConditionOnParameter.Id, ConditionOnParameter.ValueString());
                    break;
                case ConditionType.Property:
                    var sb = new StringBuilder();
                    foreach (var p in Simple) {
                        sb.AppendFormat("{0}={1}, ", p.Key, p.Value);
                    }
                    if (sb.Length > 0) sb.Length -= 2;
                    condVal = sb.ToString();
                    break;
            }
            return string.Format("{0}:{1}", ConditionType, condVal);
        }

        /// <summary>
        /// Only the members of the current ConditionType are copied; IdMask and
        /// PrecompiledPredicate are not carried to the clone.
        /// </summary>
        public virtual object Clone() {
            var cond = new Condition<T>(Id, Label) {ConditionType = ConditionType};
            switch (ConditionType) {
                case ConditionType.Custom:
                    cond.CustomFunctionId = CustomFunctionId;
                    cond.CustomFunction = CustomFunction;
                    break;
                case ConditionType.Property:
                    foreach (var pair in Simple) cond.Simple.Add(pair.Key, pair.Value);
                    break;
                case ConditionType.Parameter:
                    // The parameter is cloned so editing the copy's value does not alter the
                    // original.
                    cond.ConditionOnParameter = ConditionOnParameter == null ? null : (Parameter)ConditionOnParameter.Clone();
                    break;
                case ConditionType.Dynamic:
                    cond._dynamic = this._dynamic;
                    break;
            }
            return cond;
        }
    }
}
