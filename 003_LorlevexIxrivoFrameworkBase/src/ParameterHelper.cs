namespace Lorlevex.Ixrivo.Framework.Base
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using NLog;
    using Lorlevex.Ixrivo.Framework.Log;
    using Properties;

    /// <summary>
    /// Вспомогательные методы для простых эелементов
    /// </summary>
    [DebuggerNonUserCode]
    public static class ParameterHelper
    {
        /// <summary>
        /// Получение русского перевода категории параметра
        /// </summary>
        /// <param name="parameterCategory">Категория параметра</param>
        /// <returns>Русский перевод названия категории параметра</returns>
        public static string GetRuName(this ParameterCategory parameterCategory)
        {
            // Unknown categories fall back to the enum name, so new values still get a readable,
            // if untranslated, label.
            switch (parameterCategory)
            {
                case ParameterCategory.Undefined:
                    return Resources.FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryUndef;
                case ParameterCategory.Input:
                    return Resources.FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryIn;
                case ParameterCategory.Self:
                    return Resources.FrameworkBase_ParameterHelper_GetRuName_ParameterCategorySelf;
                case ParameterCategory.Output:
                    return Resources.FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryOut;
                case ParameterCategory.Critical:
                    return Resources.FrameworkBase_ParameterHelper_GetRuName_ParameterCategoryCrit;
                default:
                    return parameterCategory.ToString();
            }
        }

        /// <summary>
        /// Получает строковое представление типа параметра
        /// </summary>
        /// <param name="parameterType">Тип параметра для перевода</param>
        /// <returns>Структура параметра</returns>
        public static string ParameterTypeStr(this ParameterType parameterType)
        {
            switch (parameterType)
            {
                case ParameterType.Undefined:
                    return "неопределен";
                case ParameterType.Scalar:
                    return "скалярный";
                case ParameterType.Vector:
                    return "вектор";
                case ParameterType.Dictionary:
                    return "словарь";
                case ParameterType.Matrix:
                    return "матрица";
                default:
                    return parameterType.ToString();
            }
        }

        /// <summary>
        /// Добавляет/обновляет параметры в <see cref="IElement"/>. Для каждого параметра в 
        /// <paramref name="parameters"/> вызывает 
        /// <see cref="A:AttachToCollection{Parameter}(this IElement,Group{Parameter},bool,bool,Predicate{Parameter})">
        /// AttachToCollection</see> из 
        /// <see cref="T:Lorlevex.Ixrivo.Framework.Base.ParameterCollectionHelper"/> с параметром 
        /// <see cref="IElement.Parameters"/>.
        /// </summary>
        /// <param name="host">Элемент, в который добавляются параметры.</param>
        /// <param name="parameters">Перечисление добавляемых параметров.</param>
        /// <param name="cloneOnAdd">Если добавленный параметр не был найден в 
        /// <see cref="Group{T}"/>, создавать копию или ссылку на него.</param>
        /// <param name="warnOnAdd">Если добавленный параметр не был найден в 
        /// <see cref="Group{T}"/>, писать ли предупреждение в лог.</param>
        /// <param name="predicate">Правило, по которому отбираются параметры в 
        /// <paramref name="parameters"/>.</param>
        public static void Attach(this IElement host, IEnumerable<Parameter> parameters, bool cloneOnAdd = false,
            bool warnOnAdd = false, Predicate<Parameter> predicate = null)
        {
            // A null host, host collection or input list makes this a no-op rather than an error.
            if (host == null || host.Parameters == null || parameters == null)
            {
                return;
            }

            host.AttachToCollection(host.Parameters, parameters, cloneOnAdd, warnOnAdd, predicate);
        }

        /// <summary>
        /// Добавляет/обновляет параметры в <see cref="Group{Parameter}"/>. Для каждого параметра из 
        /// <paramref name="parameters"/>, соответствующего <paramref name="predicate"/> или 
        /// <paramref name="original"/>, проверяет, нет ли в 
        /// <see cref="Group{Parameter}"/> параметра с таким же <see cref="IElement.Id"/>:
        /// если есть - присваивает ему значение из <paramref name="parameters"/> и добавляет группы
        /// вхождения из <paramref name="parameters"/>. Информация об изменении значения пишется в лог,
        /// если оно не совпало с нашим значением.
        /// Если параметра нет - добавляет,
        /// в логе пишется сообщение, если не был найден параметр с таким Id и стоит флаг
        /// <paramref name="warnOnAdd"/> в состояние <see langword="true"/>.
        /// </summary>
        /// <param name="host">Элемент, в который добавляются параметры.</param>
        /// <param name="original">Исходная <see cref="Group{Parameter}"/>.</param>
        /// <param name="parameters">Перечисление добавляемых параметров.</param>
        /// <param name="cloneOnAdd">Если добавленный параметр не был найден в 
        /// <see cref="Group{T}"/>, создавать копию или ссылку на него.</param>
        /// <param name="warnOnAdd">Если добавленный параметр не был найден в 
        /// <see cref="Group{T}"/>, писать ли предупреждение в лог.</param>
        /// <param name="predicate">Правило, по которому отбираются параметры в 
        /// <paramref name="parameters"/>.</param>
        public static void AttachToCollection(this IElement host, Group<Parameter> original,
            IEnumerable<Parameter> parameters, bool cloneOnAdd = false, bool warnOnAdd = false,
            Predicate<Parameter> predicate = null)
        {
            // A null host is not checked here; p.Host is then set to null and GetLogId is called
            // on it only when a value changes or a warning is logged.
            if (original == null || parameters == null)
            {
                return;
            }

            foreach (var p in parameters.Where(p => predicate == null || predicate(p)))
            {
                // установить родивший элемент для клонируемого или копируемого свойства
                if (p.Host == null)
                {
                    p.Host = host;
                }

                // Matching is by Id only; the existing parameter object is kept and only its
                // values are overwritten, so references to it stay valid.
                if (original.Contains(p.Id))
                {
                    // если параметр с данным ID уже содержится, обновляются его значения
                    var str = p.ValueString();
                    var findP = original[p.Id];
                    var oldVal = findP.ValueString();

                    // Values are compared as strings, so the default value and label are only
                    // copied when the value string differs.
                    if (str != oldVal)
                    {
                        findP.SetValue(str);

                        // обработать ИСХОДНОЕ значение
                        if (p.Type == ParameterType.Scalar)
                        {
                            // Assumes a scalar parameter's class is generic with the value type as
                            // its first argument.
                            var t = p.GetType().GetGenericArguments()[0];
                            // Builds the type's default (0, false, NullValueStr) to tell whether
                            // the incoming default was ever set; e.g. an int default of "0" is not
                            // copied over.
                            var defaultEmulator = t == typeof(string) ? PScalar<string>.NullValueStr : Activator.CreateInstance(t);
                            var attDefVal = p.DefaultValueString();
                            // The invariant-culture format must match how DefaultValueString
                            // renders values, otherwise an unset default would look set and
                            // overwrite the existing one.
                            if (attDefVal != string.Format(CultureInfo.InvariantCulture, "{0}", defaultEmulator))
                            {
                                findP.SetDefaultValue(attDefVal);
                            }
                        }

                        // An empty incoming label never wipes the existing one.
                        if (!string.IsNullOrEmpty(p.Label))
                        {
                            findP.Label = p.Label;
                        }

                        original.Log(
                            LogLevel.Debug,
                            string.Format("для {0} значение параметра {1} было изменено с {2} на {3}", host.GetLogId(), p.Id, oldVal, str));
                    }

                    // Group memberships are merged as a union and run even when the value was
                    // unchanged, so memberships are only added, never removed.
                    foreach (var pg in p.ParameterGroups.Where(parameterGroup => !findP.ParameterGroups.Contains(parameterGroup)))
                    {
                        // ReSharper disable once PossibleNullReferenceException
                        findP.ParameterGroups.Add(pg);
                    }
                }
                else // если параметра нет в коллекции, то добавляются параметры
                {
                    if (warnOnAdd)
                    {
                        original.Log(
                            LogLevel.Warn,
                            string.Format("{0} не содержит параметра с Id=\"{1}\", параметр будет добавлен динамически", host.GetLogId(), p.Id));
                    }

                    // Without cloneOnAdd the same instance is shared, so later edits through
                    // either collection affect both.
                    var toAdd = p;
                    if (cloneOnAdd)
                    {
                        toAdd = (Parameter)p.Clone();
                    }

                    original.Add(toAdd);
                }
            }
        }
    }
}
