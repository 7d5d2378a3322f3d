using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Статический класс, предоставляющий методы расширения.
    /// </summary>
    public static class GenericHelper
    {
        /// <summary>
        /// Метод расщепления функции от множества данных (с предикатом и без предиката).
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="elements">Набор исходных данных.</param>
        /// <param name="predicate">Предикат для фильтра.</param>
        /// <param name="funcTrue">Функция, будет применяться если истина.</param>
        /// <param name="funcFalse">Функция, будет применяться если ложь.</param>
        /// <param name="copy">Флаг копии внутренних данных.</param>
        /// <returns>Статус, если все функции вернули истина — истина.</returns>
        public static bool ForkFunction<T>(this IEnumerable<T> elements, Predicate<T> predicate, Func<T, bool> funcTrue, Func<T, bool> funcFalse = null, bool copy = false)
        {
            var retVal = true;
            // With copy set, the sequence is materialised first so the functions may add to or
            // remove from the source collection during the walk.
            foreach (var element in copy ? elements.ToList() : elements)
            {
                // A null predicate sends every element to funcTrue; an element rejected by the
                // predicate counts as success when funcFalse is null.
                var b = (predicate == null || predicate(element)) ? funcTrue(element) : (funcFalse == null || funcFalse(element));
                // One false result clears the status, but the loop goes on, so every element is
                // still visited; an empty sequence returns true.
                if (!b)
                    retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Метод частичного применения функции к множеству данных с предикатом.
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="elements">Набор исходных данных.</param>
        /// <param name="predicate">Предикат для фильтра.</param>
        /// <param name="funcTrue">Функция.</param>
        /// <param name="copy">Флаг копии внутренних данных.</param>
        /// <returns>Статус, если все функции вернули истина — истина.</returns>
        public static bool ApplyFunction<T>(this IEnumerable<T> elements, Predicate<T> predicate, Func<T, bool> funcTrue, bool copy = false)
        {
            // Elements that fail the predicate are skipped and do not affect the returned status.
            return ForkFunction(elements, predicate, funcTrue, null, copy);
        }

        /// <summary>
        /// Метод полного применения функции к множеству данных.
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="elements">Набор исходных данных.</param>
        /// <param name="func">Функция.</param>
        /// <param name="copy">Флаг копии внутренних данных.</param>
        /// <returns>Статус, если все функции вернули истина — истина.</returns>
        public static bool ApplyFunction<T>(this IEnumerable<T> elements, Func<T, bool> func, bool copy)
        {
            // No predicate, so every element goes through func.
            return ForkFunction(elements, null, func, null, copy);
        }

        /// <summary>
        /// Метод полного применения функции к множеству данных (без копии внутренних данных).
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="elements">Набор исходных данных.</param>
        /// <param name="func">Функция.</param>
        /// <returns>Статус, если все функции вернули истина — истина.</returns>
        public static bool ApplyFunction<T>(this IEnumerable<T> elements, Func<T, bool> func)
        {
            // Enumerates the live sequence, so func must not change the underlying collection.
            return ForkFunction(elements, null, func, null, false);
        }

        /// <summary>
        /// Метод полного применения Action к множеству данных (с предикатом и без предиката).
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="elements">Набор исходных данных.</param>
        /// <param name="func">Action для применения.</param>
        /// <param name="predicate">Предикат для фильтра.</param>
        public static void ApplyAction<T>(this IEnumerable<T> elements, Action<T> func, Predicate<T> predicate = null)
        {
            foreach (var element in elements)
            {
                // A null predicate means every element receives the action.
                if (predicate != null && !predicate(element))
                    continue;
                func(element);
            }
        }

        /// <summary>
        /// Метод обработки множества данных с предикатом по сжатию данных.
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="elements">Набор исходных данных.</param>
        /// <param name="func">Функция преобразования входных данных.</param>
        /// <param name="predicate">Предикат для фильтра.</param>
        /// <returns>Результаты обработки.</returns>
        public static IEnumerable<T> Process<T>(this IEnumerable<T> elements, Func<T, bool> func, Predicate<T> predicate = null)
        {
            // Lazy iterator: nothing runs, including func, until the result is enumerated, and
            // func runs again on every new enumeration.
            foreach (var element in elements)
            {
                if (predicate != null && !predicate(element))
                    continue;
                // func acts as a second filter; only elements for which it returns true are
                // yielded.
                if (!func(element))
                    continue;
                yield return element;
            }
        }

        /// <summary>
        /// Метод обработки множества данных с предикатом по развертке данных (с перечислением по копии данных).
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="elements">Набор исходных данных.</param>
        /// <param name="func">Функция преобразования входных данных.</param>
        /// <param name="predicate">Предикат для фильтра.</param>
        /// <returns>Результаты обработки.</returns>
        public static IEnumerable<T> ProcessCopy<T>(this IEnumerable<T> elements, Func<T, bool> func, Predicate<T> predicate = null)
        {
            // ToList runs on the first MoveNext, not at call time, so the snapshot reflects the
            // source as it is when enumeration starts.
            foreach (var element in elements.ToList())
            {
                if (predicate != null && !predicate(element))
                    continue;
                if (!func(element))
                    continue;
                yield return element;
            }
        }

        /// <summary>
        /// Метод сравнения идентификатора элемента (с предикатом и без предиката).
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="element">Элемент для сравнения.</param>
        /// <param name="id">Идентификатор элемента.</param>
        /// <param name="predicate">Предикат для фильтра.</param>
        /// <returns>Статус.</returns>
        public static bool IdEquals<T>(this T element, string id, Predicate<T> predicate = null) where T : IId
        {
            // The predicate is only evaluated when the ids already match.
            return element.Id == id && (predicate == null || predicate(element));
        }

        /// <summary>
        /// Метод фильтра множества данных (с предикатом и без предиката).
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="elements">Набор исходных данных.</param>
        /// <param name="predicate">Предикат для фильтра.</param>
        /// <returns>Фильтрованный набор данных.</returns>
        public static IEnumerable<T> Filter<T>(this IEnumerable<T> elements, Predicate<T> predicate)
        {
            // The null check runs per element, so a null predicate yields the whole sequence
            // unchanged.
            return elements.Where(element => predicate == null || predicate(element));
        }

        /// <summary>
        /// Метод разрешения ссылок с различными типами резольверов.
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="id">Базовый идентификатор для разрешения пути. </param>
        /// <param name="resolver">Идентификатор для резольвинга.</param>
        /// <param name="successAction">Действия по удачному разрешению.</param>
        /// <param name="failAction">Действия по неудачному разрешению.</param>
        /// <returns>Результат резольвинга.</returns>
        public static T Resolve<T>(string id, Func<string, T> resolver, Action<T> successAction = null, Action<string> failAction = null)
        {
            T item = default(T);
            if (resolver != null)
            {
                // The resolver's result decides which callback fires; exactly one of them runs
                // when both are supplied.
                item = resolver.Invoke(id);
                if (!ReferenceEquals(item, null) && successAction != null)
                {
                    successAction.Invoke(item);
                }
                // The fail action gets the original id, since no item exists to pass.
                if (ReferenceEquals(item, null) && failAction != null)
                {
                    failAction.Invoke(id);
                }
            }
            else
            {
                // Without a resolver nothing is invoked and default(T) is returned after logging.
                LogManager.Log(NLog.LogLevel.Error, string.Format("не найден резолвер для типа {0}", typeof(T).Name));
            }
            return item;
        }

        /// <summary>
        /// Метод преобразования типа.
        /// </summary>
        /// <typeparam name="T">Тип данных.</typeparam>
        /// <param name="input">Входной тип.</param>
        /// <param name="output">Выходной тип.</param>
        /// <param name="clone">Флаг клонирования входных данных.</param>
        /// <param name="overwrite">Флаг переопределения данных в случае одинаковых входных и выходных идентификаторов.</param>
        /// <param name="predicate">Предикат для фильтра.</param>
        public static void CopyTo<T>(this IGroup<T> input, IGroup<T> output, bool clone = true, bool overwrite = false, Predicate<T> predicate = null) where T : IElement, ICloneable
        {
            foreach (var element in input.Where(element => predicate == null || predicate(element)))
            {
                var e = element;
                // The clone is what gets stored, but the presence check and overwrite key use the
                // source element's Id.
                if (clone)
                    e = (T)element.Clone();
                // An existing id is left untouched unless overwrite is set.
                if (!output.Contains(element.Id))
                    output.Add(e);
                else if (overwrite)
                    output[element.Id, null] = e;
            }
        }

        /// <summary>
        /// Метод конкатенации последовательности строк.
        /// </summary>
        /// <param name="strings">Набор строк.</param>
        /// <param name="splitSymbols">Символы разделения/</param>
        /// <returns>Конкатенированная строка.</returns>
        public static string GetSequence(this IEnumerable<string> strings, string splitSymbols = ", ")
        {
            var sb = new StringBuilder();
            foreach (var s in strings)
                sb.Append(s + splitSymbols);
            // Trims only the trailing separator; for "a","b" with ", " the buffer "a, b, " becomes
            // "a, b". An empty input stays empty.
            if (!string.IsNullOrEmpty(splitSymbols) && sb.Length > splitSymbols.Length)
                sb.Length -= splitSymbols.Length;
            return sb.ToString();
        }

        /// <summary>
        /// Метод обработки записей из файлов с целью их конвертации к внутренним типам (шаблон для обработки).
        /// </summary>
        /// <typeparam name="TGroup">Тип объекта группы.</typeparam>
        /// <typeparam name="TItem">Тип данных объекта группы.</typeparam>
        /// <param name="rootDirectory">Путь к корневой директории для поиска в файлах.</param>
        /// <param name="patternGroup">Патерн для фильтра по группам.</param>
        /// <param name="patternItem">Патерн для файлового фильтра внутренних данных группы.</param>
        /// <param name="parentGroup">Объект родительской группы.</param>
        /// <param name="addAction">Действие по добавлению объектов вложеных в группу.</param>
        public static void CompositeXmlProcess<TGroup, TItem>(this DirectoryInfo rootDirectory, string patternGroup, string patternItem, TGroup parentGroup, Action<TGroup, TItem, DirectoryInfo> addAction)
            where TGroup : Composite<TGroup>
            where TItem : Element
        {
            // Item files in this folder are attached to parentGroup before any group file here is
            // read.
            foreach (var file in rootDirectory.GetFiles(patternItem, SearchOption.TopDirectoryOnly))
            {
                // Each file has its own try block, so a malformed file is logged and the rest of
                // the folder still loads.
                try
                {
                    var xitem = XElement.Load(file.FullName);
                    TItem info;
                    // Disabled items are created and then dropped without being added.
                    if (ElementGenerator.Instance.Create(xitem, file, out info))
                        if (info.IsEnabled)
                            addAction(parentGroup, info, rootDirectory);
                }
                catch (Exception ex)
                {
                    LogManager.Log(ex, string.Format("Ошибка при обработки файла {0}", file.FullName));
                }
            }
            // Every group file found here is added to parentGroup, and each one in turn triggers a
            // walk of all subfolders.
            foreach (var file in rootDirectory.GetFiles(patternGroup, SearchOption.TopDirectoryOnly))
            {
                try
                {
                    var xelement = XElement.Load(file.FullName);
                    TGroup group;
                    if (ElementGenerator.Instance.Create(xelement, file, out @group))
                    {
                        if (group.IsEnabled)
                        {
                            parentGroup.Add(@group);
                            // Subfolders are scanned only below an enabled group; a folder without
                            // a group file contributes no nested content.
                            foreach (var newDir in rootDirectory.GetDirectories("*", SearchOption.TopDirectoryOnly))
                                CompositeXmlProcess<TGroup, TItem>(newDir, patternGroup, patternItem, @group, addAction);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Log(ex, string.Format("Ошибка при обработки файла {0}", file.FullName));
                }
            }
        }
    }
}
