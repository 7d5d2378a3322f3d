using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Содержит методы сортировки и работы с элементами
    /// </summary>
    public static class ElementHelper
    {
        /// <summary>
        /// Полный идентификатор элемента: Id владельцев от корня до элемента через точку
        /// </summary>
        public static string GetFullId(this IElement element)
        {
            return element.Host == null ? element.Id : element.Host.GetFullId() + "." + element.Id;
        }

        /// <summary>
        /// Добавляет в группу параметры, которые объект хранит в своих свойствах типа Parameter (кроме индексаторов)
        /// </summary>
        /// <returns>Количество параметров в группе</returns>
        public static int CollectParameters(this object owner, Group<Parameter> parameters)
        {
            foreach (var property in owner.GetType().GetProperties().Where(p => typeof(Parameter).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0))
            {
                var parameter = property.GetValue(owner, null) as Parameter;
                if (parameter != null && !parameters.Contains(parameter))
                    parameters.Add(parameter);
            }
            return parameters.Count();
        }

        /// <summary>
        /// Возвращает Id-элементов с разделителем
        /// </summary>
        /// <typeparam name="T">Тип элементов</typeparam>
        /// <param name="elements">Элементы</param>
        /// <param name="func">Функция выбора Id для конкретного элемента</param>
        /// <returns>Id-элементов с разделителем</returns>
        public static string GetIdSequence<T>(this IEnumerable<T> elements, Func<T, string> func = null)
            where T : class, IId
        {
            StringBuilder sb = new StringBuilder();
            foreach (var element in elements)
            {
                // Null elements are skipped silently, so the list can be shorter than the input.
                if (element != null)
                    sb.AppendFormat("{0}, ", func == null ? element.Id : func(element));
            }
            // Drops the trailing ", "; an empty or all-null input gives an empty string. Example:
            // ids "a","b" give "a, b".
            if (sb.Length > 2)
                sb.Length -= 2;
            return sb.ToString();
        }

        /// <summary>
        /// Делает копию элемента и возвращает ее
        /// </summary>
        /// <typeparam name="T">Тип элемента</typeparam>
        /// <param name="element">Элемент</param>
        /// <param name="id">Id-копии</param>
        /// <returns>Копия элемента</returns>
        public static T Clone<T>(this T element, string id = null) where T : Element, ICloneable
        {
            // Null or empty id keeps the Id that Clone produced.
            if (string.IsNullOrEmpty(id))
                return (T)element.Clone();

            var copy = (T)element.Clone();
            if (!string.IsNullOrEmpty(id))
                copy.Id = id;
            return copy;
        }

        /// <summary>
        /// Возвращает коллекцию копий элемента
        /// </summary>
        /// <typeparam name="T">Тип элемента</typeparam>
        /// <param name="element">Элемент</param>
        /// <param name="cloneCount">Количество копий элемента</param>
        /// <param name="setCloneIdRule">Метод построения id элементов копии на основе индекса</param>
        /// <returns>Коллекция копий элемента</returns>
        public static ICollection<T> CloneToCollection<T>(this T element, int cloneCount, Func<int, string> setCloneIdRule = null) where T : Element, ICloneable
        {
            // Zero or negative counts are rejected up front instead of returning an empty
            // collection.
            if (cloneCount <= 0)
                throw new ArgumentOutOfRangeException("cloneCount");

            var elements = new System.Collections.ObjectModel.Collection<T>();
            // The rule receives 1-based indices, 1 through cloneCount.
            for (int i = 1; i <= cloneCount; i++)
            {
                var element1 = (T)element.Clone();
                if (setCloneIdRule != null)
                {
                    var str = setCloneIdRule(i);
                    if (!string.IsNullOrEmpty(str))
                    {
                        element1.Id = str;
                    }
                    else
                    {
                        // An empty id from the rule is logged and the copy keeps its cloned Id, so
                        // copies may share an Id.
                        LogManager.Log(NLog.LogLevel.Error,
                            string.Format("ошибка назначения идентификатора для {0} - копии элемента {1}", i, element.GetLogId()));
                    }
                }
                elements.Add(element1);                
            }
            return elements;
        }

    }
}
