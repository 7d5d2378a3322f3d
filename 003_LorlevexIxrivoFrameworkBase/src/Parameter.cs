using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Log;
using NLog;
using Lorlevex.Ixrivo.Framework.Base.Units;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Абстрактный класс описания параметра.
    /// </summary>
    public abstract class Parameter : Element, IParameter, ICloneable
    {
        #region Поля

        /// <summary>
        /// Список неразрешенных групп параметров.
        /// </summary>
        private readonly List<string> _unresolvedParameterGroups = new List<string>();

        #endregion

        #region Свойства

        #region Свойства кратких характеристик

        /// <summary>
        /// Свойство, характеризующее группы параметров, к которым принадлежит параметр.
        /// </summary>
        public ICollection<CompositeGroup<Parameter>> ParameterGroups { get; private set; }

        /// <summary>
        /// Свойство, характеризующее тип параметра.
        /// </summary>
        public ParameterType Type { get; protected set; }

        /// <summary>
        /// Свойство, характеризующее категорию параметра.
        /// </summary>
        public ParameterCategory Category { get; set; }
        #endregion

        /// <summary>
        /// Свойство, определяющее установку флага трекинга изменений значений.
        /// </summary>
        public static bool ValueChangedTracking { get; set; }

        /// <summary>
        /// Свойство, характеризующее наличие изменений значения параметра.
        /// </summary>
        public bool ValueHasChanged { get; protected set; }

        /// <summary>
        /// Свойство, определяющее метку на русском языке.
        /// </summary>
        public string LabelRus { get; set; }
        /// <summary>
        /// Свойство, определяющее описание на русском языке.
        /// </summary>
        public string DescriptionRus { get; set; }
        /// <summary>
        /// Свойство, определяющее метку на англиском языке.
        /// </summary>
        public string LabelEn { get; set; }
        /// <summary>
        /// Свойство, определяющее описание на английском языке.
        /// </summary>
        public string DescriptionEn { get; set; }

        #endregion

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="label">Метка.</param>
        protected Parameter(string id, string label = null)
            : base(id, label)
        {
            ParameterGroups = new List<CompositeGroup<Parameter>>();
        }

        #region Методы

        /// <summary>
        /// Метод десериализации объекта из XML-описания.
        /// </summary>
        /// <param name="xroot">грань для работы с конфигурационным файлом.</param>
        /// <returns><b>True</b> — объект десериализован корректно, в противном случае — <b>False</b>.</returns>
        protected override bool DerivedSetDataByXml(XElement xroot, FileInfo file = null)
        {
            var result = base.DerivedSetDataByXml(xroot, file);
            // ToArray lets handled attributes be removed while iterating.
            foreach (var xat in xroot.Attributes().ToArray())
                switch (xat.Name.ToString())
                {
                    case "Category":
                        // Category is left on the XML attribute.
                        XmlHelper.TryParse<ParameterCategory>(xat, c => Category = c, true);
                        break;
                    case "Groups":
                        // Group ids are stored unresolved until ResolveParameterGroupReferences
                        // runs.
                        foreach (var pg in xat.Value.Split(CommonUtil.SpaceCommaSplits,
                            StringSplitOptions.RemoveEmptyEntries))
                            _unresolvedParameterGroups.Add(pg);
                        xat.Remove();
                        break;
                    case "LabelRus":LabelRus = xat.Value; xat.Remove(); break;
                    case "DescriptionRus": DescriptionRus = xat.Value;
                        xat.Remove(); break;
                    case "LabelEn": LabelEn = xat.Value; xat.Remove(); break;
                    case "DescriptionEn": DescriptionEn = xat.Value;
                        xat.Remove(); break;
                }
            string label, descript;
            // Only the exact "en-US" UI culture chooses English texts; every other culture chooses
            // Russian.
            if (Thread.CurrentThread.CurrentUICulture.Name == "en-US")
            {label = LabelEn; descript = DescriptionEn;}
            else
            { label = LabelRus; descript = DescriptionRus;}
            // Empty localized texts leave the base Label and Description as set by the base class.
            if(! string.IsNullOrEmpty(label)) Label = label;
            if(! string.IsNullOrEmpty(descript)) Description = descript;
            return result;
        }

        /// <summary>
        /// Метод разрешения ссылок на группы параметров.
        /// </summary>
        /// <param name="resolver">Функция разрешения.</param>
        /// <param name="resolved">Ссылки, на которые было произведено разрешение.</param>
        /// <param name="unresolved">Ссылки, на которые было не произведено разрешение.</param>
        /// <returns><b>True</b> — разрешение успешно, в противном случае — <b>False</b>.</returns>
        public virtual bool ResolveParameterGroupReferences(Func<string, CompositeGroup<Parameter>> resolver, out int resolved, out int unresolved)
        {
            resolved = 0;
            if (resolver == null)
            {
                OnLogMessage(LogLevel.Error, "не задан резолвер групп параметров",
                    LogDomain.Parameters);
                unresolved = _unresolvedParameterGroups.Count;
                return false;
            }
            // Iterates a copy because resolved ids are removed from the list in the loop;
            // unresolved ids stay for a later retry.
            foreach (var groupId in _unresolvedParameterGroups.ToList())
            {
                var parameterGroup = resolver(groupId);
                if (parameterGroup != null)
                {
                    ParameterGroups.Add(parameterGroup);
                    resolved++;
                    _unresolvedParameterGroups.Remove(groupId);
                }
            }
            unresolved = _unresolvedParameterGroups.Count;
            return true;
        }

        /// <summary>
        /// Метод сериализации XML-описания объекта в соответствии с заданным XML-элементом.
        /// </summary>
        /// <param name="xRoot">Входной XML-элемент.</param>
        /// <param name="options">Опции серриализации.</param>
        /// <param name="fileInfo">Файл для сериализации.</param>
        /// <returns>XML-элемент с обновленными данными.</returns>
        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            var xnew = base.DerivedSerializeToXml(xRoot, options, fileInfo);
            // The element name is normalised to the first allowed XML name.
            xnew.Name = XName.Get(AllowedXmlNames.First());
            if(!string.IsNullOrEmpty(LabelRus)) xnew.Add(new XAttribute("LabelRus", LabelRus));
            if(!string.IsNullOrEmpty(DescriptionRus)) xnew.Add(new XAttribute("DescriptionRus", DescriptionRus));
            if (!string.IsNullOrEmpty(LabelEn)) xnew.Add(new XAttribute("LabelEn", LabelEn));
            if (!string.IsNullOrEmpty(DescriptionEn)) xnew.Add(new XAttribute("DescriptionEn", DescriptionEn));
            xnew.Add(new XAttribute("Value", ValueString()));
            // Category is written only when options are given and do not contain "Category-".
            if (!string.IsNullOrEmpty(options) && !options.Contains("Category-"))
                xnew.Add(new XAttribute("Category", Category));
            var generalType = SystemType.GetGenericArguments()[0];
            // System type attributes are written for non-scalars and for enum or nullable scalars,
            // since the XML name alone does not fix those types.
            if (Type == ParameterType.Scalar && (generalType.IsEnum || generalType.Name == "Nullable`1")
               || Type != ParameterType.Scalar)
            {
                // Only the simple assembly name before the first space or comma is written.
                xnew.Add(new XAttribute("SystemAssembly", SystemType.Assembly.FullName.Split(CommonUtil.SpaceCommaSplits)[0]));
                xnew.Add(new XAttribute("SystemType", SystemType.FullName));
            }
            if (ParameterGroups.Any())
                xnew.Add(new XAttribute("Groups", ParameterGroups.Select(pg => pg.Id).GetSequence()));
            return xnew;
        }

        /// <summary>
        /// Метод создания поверхностной копии параметра.
        /// </summary>
        /// <returns>Копия параметра.</returns>
        public object Clone()
        {
            // Shallow copy: the clone shares ParameterGroups and the unresolved group list with
            // the original.
            return MemberwiseClone();
        }
        #endregion

        #region Реализация интерфейса IParameter

        /// <summary>
        /// Метод установки значения параметру в виде строки.
        /// </summary>
        /// <param name="val">Строковое значение параметра.</param>
        /// <returns><b>True</b> — значение установлено, <b>False</b> — значение не установлено.</returns>
        public abstract bool SetValue(string val);

        /// <summary>
        /// Метод установки значения по умолчанию для параметра в виде строки.
        /// </summary>
        /// <param name="val">Строковое значение параметра.</param>
        /// <returns><b>True</b> — значение установлено, <b>False</b> — значение не установлено.</returns>
        public abstract bool SetDefaultValue(string val);

        /// <summary>
        /// Метод конвертации значения в строку.
        /// </summary>
        /// <param name="valueOutputFormat">Формат вывода значения.</param>
        /// <returns>Строковое значение параметра.</returns>
        public abstract string ValueString(string valueOutputFormat = null);

        /// <summary>
        /// Метод конвертации значения по умолчанию в строку.
        /// </summary>
        /// <param name="valueOutputFormat">Формат вывода значения.</param>
        /// <returns>Строковое значение параметра.</returns>
        public abstract string DefaultValueString(string valueOutputFormat = null);

        #endregion
    }
}
