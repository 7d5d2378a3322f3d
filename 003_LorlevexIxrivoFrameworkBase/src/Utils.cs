/*
 * Extension methods for elements and enums. They give Russian display names for four enums, with
 * "UNDEFINED!!!" for unlisted values, and turn a sequence of PDoubleBounds into one text. They
 * also choose label and description by the current UI culture, read a property by name through
 * reflection, and forward log calls to LogManager.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Base {
    public static class Utils {
        /// <summary>
        /// Получение строки на русском языке для стадии разработки документа
        /// </summary>
        public static string GetRuName(this DevelopmentStatus devStatus) {
            // Each listed value maps to a fixed Russian text; a value outside the switch, such as
            // an integer cast to the enum, falls through to the shared "UNDEFINED!!!" result.
            switch (devStatus) {
                case DevelopmentStatus.Undefined:
                    return "неопределён";
                case DevelopmentStatus.Test:
                    return "тестирование, отладка";
                case DevelopmentStatus.PreRelease:
                    return "предрелиз";
                case DevelopmentStatus.Release:
                    return "релиз";
            }
            return "UNDEFINED!!!";
        }

        /// <summary>
        /// Получение строки на русском языке для события изменения в очереди по работе над проектом
        /// </summary>
        public static string GetRuName(this EventType eventType) {
            switch (eventType) {
                case EventType.ProductAdded:
                    return "добавлен";
                case EventType.ProductChanged:
                    return "изменён";
                case EventType.ProductRemoved:
                    return "удалён";
                case EventType.ProductTaken:
                    return "взят";
            }
            return "UNDEFINED!!!";
        }

        /// <summary>
        /// Получение строки на русском языке для приоритета разработки документа
        /// </summary>
        public static string GetRuName(this Priority devPrio) {
            // Same pattern as the other GetRuName overloads: five listed values, and any other
            // value gives "UNDEFINED!!!".
            switch (devPrio) {
                case Priority.Undefined:
                    return "неопределён";
                case Priority.Low:
                    return "низкий";
                case Priority.Medium:
                    return "средний";
                case Priority.High:
                    return "высокий";
                case Priority.ExtraHigh:
                    return "наивысший";
            }
            return "UNDEFINED!!!";
        }

        /// <summary>
        /// Получение строки на русском языке для уровня достоверности данных
        /// </summary>
        public static string GetRuName(this DataReliability dataReliability) {
            // Six listed values map to text; any other value gives "UNDEFINED!!!".
            switch (dataReliability) {
                case DataReliability.Undefined:
                    return "неопределена";
                case DataReliability.TemporaryData:
                    return "временные данные";
                case DataReliability.ModelData:
                    return "модельные данные";
                case DataReliability.MeasurementData:
                    return "данные измерений";
                case DataReliability.ProjectData:
                    return "проектные данные";
                case DataReliability.ApproovedData:
                    return "подписанные данные";
            }
            return "UNDEFINED!!!";
        }

        /// <summary>
        /// Конвертация коллекции реперов в однострочную строку для вывода значения в таблицу
        /// </summary>
        public static string POptToString(this IEnumerable<PDoubleBounds> plist) {
            var builder = new StringBuilder();
            foreach (var p in plist) {
                // Each entry becomes three spaces, the Id, " = ", the Value with five decimals in
                // the current culture, then a comma and a newline.
                builder.AppendFormat("   {0} = {1:F5},\n", p.Id, p.Value);
            }
            // Drops the final comma and newline. Example: a=1.5 and b=2 give "   a = 1.50000,\n
            // b = 2.00000" when the decimal separator is a period. An empty sequence gives an
            // empty string.
            if (builder.Length > 0) builder.Length -= 2;
            return builder.ToString();
        }

        public static void SetLabelAndDescription<T>(this T multiLanguageElement) where T : IElement, IMultiLanguageLabelDescription {
            string label, desc;
            // Only the exact culture name "en-US" selects the English texts; every other culture,
            // including other English ones, uses the Russian texts.
            if (Thread.CurrentThread.CurrentUICulture.Name == "en-US") {
                label = multiLanguageElement.LabelEn;
                desc = multiLanguageElement.DescriptionEn;
            } else {
                label = multiLanguageElement.LabelRus;
                desc = multiLanguageElement.DescriptionRus;
            }

            // An empty or null translation leaves the current Label or Description unchanged.
            if (!string.IsNullOrEmpty(label)) multiLanguageElement.Label = label;
            if (!string.IsNullOrEmpty(desc)) multiLanguageElement.Description = desc;
        }

        public static object GetPropertyValue(this IElement element, string propertyName) {
            // Looks the property up by name on the runtime type. Null is returned both when no
            // public property has that name and when the property's value is null.
            PropertyInfo propertyInfo = element.GetType().GetProperty(propertyName);
            return propertyInfo != null ? propertyInfo.GetValue(element, null) : null;
        }

        #region LogExtension
        /// <summary>
        /// Вывести протокольное сообщение
        /// </summary>
        public static void Log(
            this IElement element
            , LogLevel logLevel
            , string message
            , LogDomain logDomain = LogDomain.Basic
            , DateTime? modellingTime = null) {
            // Forwards the level, message and domain to LogManager.Log; element and modellingTime
            // are not passed on.
            LogManager.Log(logLevel, message, logDomain);
        }

        /// <summary>
        /// Вывести протокольное сообщение благодаря исключению
        /// </summary>
        public static void Log(
            this IElement element
            , Exception ex
            , string message = null
            , LogDomain logDomain = LogDomain.Basic
            , DateTime? modellingTime = null) {
            // Forwards the exception, message and domain to LogManager.Log in the same way.
            LogManager.Log(ex, message, logDomain);
        }

        #endregion // LogExtension
    } // Utils
}
