#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Log;

#endregion

namespace Lorlevex.Ixrivo.Framework.Base
{
    public interface IId
    {
        #region Properties

        /// <summary>
        /// идентификатор
        /// </summary>
        // ReSharper disable once InconsistentNaming
        string Id { get; }

        /// <summary>
        /// название (для вывода пользователю)
        /// </summary>
        string Label { get; set;}

        #endregion
    }

    public interface ICalculateable
    {
        #region Functions

        bool Calculate();
        #endregion
    }

    public interface IAddPart<T> : IGetPart<T>
    {
        #region Functions

        /// <summary>
        /// part is the item's share, as read from the XML Part attribute; PartSum adds up the
        /// shares held.
        /// </summary>
        bool Add(T item, double part);

        bool Remove(T item);

        double PartSum();
        #endregion
    }

    public interface IGetPart<T>
    {
        #region Functions

        double GetPart(T item, bool strict = false);

        bool Contains(T item, bool strict = false);
        #endregion
    }

    public interface IInitializeable
    {
        #region Properties

        /// <summary>
        /// функция возвращает True, если нужно автоматически загружать параметры в функции Initialize
        /// </summary>
        bool AutoLoadParametersOnInitialization { get; }

        /// <summary>
        /// инициализация выполнена
        /// выполняется в методе Initialize
        /// сбрасывается в методе DeInitialize
        /// </summary>
        bool IsInitialized { get; }
        #endregion

        #region Functions

        bool Initialize();

        bool DeInitialize();
        #endregion
    }

    /// <summary>
    /// The basic model element: it has an identity, can be initialized, serialized and
    /// write-protected, and carries parameters.
    /// </summary>
    public interface IElement : IId, IInitializeable, IWriteProtectable, 
        IParameterized, IXmlSerializable, INotifyPropertyChanged, IGetHyperCubeCoordinates
    {
        /// <summary>
        /// описание
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// родительский элемент
        /// </summary>
        IElement Host { get; set; }

        /// <summary>
        /// источник (файл), из которого было считано определение элемента
        /// </summary>
        FileInfo DefinitionFile { get; set; }

        /// <summary>
        /// изменение данных элемента
        /// </summary>
        event Action<IElement, string> DataChanged;

        /// <summary>
        /// тип элемента
        /// </summary>
        Type SystemType { get; }

        /// <summary>
        /// флаг активности элемента - показывает, стоит ли забирать его при построении сборки
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// порядок элемента в коллекции
        /// </summary>
        double Order { get; set; }

        #region Functions

        /// <summary>
        /// Resolves references through the given function and returns the counts of resolved and
        /// unresolved ones in the out parameters.
        /// </summary>
        bool ResolveReferences<T>(Func<string, XElement, T> nodeResolveFunction, out int resolved, out int unresolved);

        /// <summary>
        /// неразрешённые ссылки
        /// </summary>
        IEnumerable<KeyValuePair<string, XElement>> GetUnresolvedReferences();

        /// <summary>
        /// идентификация элемента в логе
        /// </summary>
        /// <returns></returns>
        string GetLogId(LogIdType logIdType = LogIdType.Type);

        /// <summary>
        /// проверка созданного объекта
        /// </summary>
        /// <returns></returns>
        bool IsValid(out string errorMessage);

        /// <summary>
        /// форматированное построение сообщения о пути до текущего элемента в структуре
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        string GetTraceString(int offset = 0);
        #endregion
    }

    public interface IExternalCalcModel
    {
        bool Calculate();

        /// <summary>
        /// если компонент поддерживает сброс входных параметров
        /// </summary>
        void ResetInputParameters();

        /// <summary>
        /// если внешний компонент поддерживает установку входных параметров
        /// </summary>
        bool SetInputParameters(IEnumerable<Parameter> parameters);
        
        /// <summary>
        /// установить параметр из общего списка - проверяет наличие параметра внутри компонента
        /// </summary>
        void SetOutputParameters(IEnumerable<Parameter> parameters);
        
        /// <summary>
        /// если компонент поддерживает динамическое получение списка выходных параметров
        /// </summary>
        IEnumerable<KeyValuePair<string, double>> GetOutputParameters();
        
        /// <summary>
        /// получить дефолтный параметр из комоненты
        /// </summary>
        double GetDefaultValue(string id);
    }

    /// <summary>
    /// Collection whose members are looked up by string Id; most operations take an optional
    /// predicate that narrows which elements they apply to.
    /// </summary>
    public interface IGroup<T> : IElement, ICollection<T>
        where T : IElement
    {
        #region Events

        event Action<IGroup<T>, T> Added;

        event Action<IGroup<T>, T> Removing;

        event Action<IGroup<T>, T> Removed;
        #endregion

        #region Properties and Indexers

        /// <summary>
        /// Combines an Id with an optional predicate, so several elements can share an Id and the
        /// predicate tells them apart.
        /// </summary>
        T this[string elementId, Predicate<T> predicate = null] { get; set; }

        int Count(Predicate<T> predicate = null);
        #endregion

        #region Functions

        IEnumerable<T> Process(Action<T> action, Predicate<T> predicate = null);

        bool TryGetValue(string elementId, out T element, Predicate<T> predicate = null);

        bool Add(T element, Predicate<T> predicate);

        void Add(params T[] elements);

        void Add(IEnumerable<T> elements, Predicate<T> predicate = null);

        bool Remove(string elementId, Predicate<T> predicate = null);

        bool Remove(params T[] elements);

        bool Remove(IEnumerable<T> elements, Predicate<T> predicate = null);

        bool Remove(T element, Predicate<T> predicate);

        void Clear(Predicate<T> predicate = null);

        bool Contains(string elementId, Predicate<T> predicate = null);

        bool Contains(T element, Predicate<T> predicate = null);

        T Find(string elementId, Predicate<T> predicate = null);

        TElement Find<TElement>(string elementId, Predicate<T> predicate = null)
            where TElement : Element;
        #endregion
    }

    /// <summary>
    /// составной элемент (шаблон "Компоновщик"): иерархия элементов с родительским узлом и вершиной
    /// </summary>
    public interface IComposite<T> : IGroup<T>, IGetHyperCubeCoordinates where T : IComposite<T>
    {
        #region Properties

        /// <summary>
        /// уровень в дереве
        /// </summary>
        int Tier { get; }

        /// <summary>
        /// выше родительский узел
        /// </summary>
        T Parent { get; set; }

        /// <summary>
        /// вершина объединения
        /// </summary>
        T Root { get; }

        bool HasSubElements { get; }
        #endregion

        #region Functions

        /// <summary>
        /// количество уровней снизу
        /// </summary>
        /// <param name="predicate">условие остановки подсчета уровней</param>
        /// <param name="proceedOnPredicateFail">положение продолжения подсчета, если не выполняется предикат</param>
        /// <returns></returns>
        int CountTiersBelow(Predicate<T> predicate = null, bool proceedOnPredicateFail = true);

        /// <summary>
        /// количество уровней сверху
        /// </summary>
        /// <param name="predicate">условие остановки подсчета уровней</param>
        /// <param name="proceedOnPredicateFail">положение продолжения подсчета, если не выполняется предикат</param>
        /// <returns></returns>
        int CountTiersAbove(Predicate<T> predicate = null, bool proceedOnPredicateFail = true);

        /// <summary>
        /// подсчет максимального уровня среди всех элементов группы
        /// </summary>
        /// <param name="predicate">условие остановки подсчета уровней</param>
        /// <param name="proceedOnPredicateFail">положение продолжения подсчета, если не выполняется предикат</param>
        /// <returns></returns>
        int CountMaxTier(Predicate<T> predicate = null, bool proceedOnPredicateFail = true);

        /// <summary>
        /// получить элементы, которые по порядку начинаются снизу с текущего
        /// </summary>
        /// <param name="predicate"> условие остановки "восхождения"</param>
        /// <param name="proceedOnPredicateFail">продолжить ли "восхождение", если условие не выполняется</param>
        /// <returns></returns>
        IEnumerable<T> GetElementsAbove(Predicate<T> predicate = null, bool proceedOnPredicateFail = true);

        /// <summary>
        /// получить элементы, которые по порядку начинаются сверху с текущего
        /// </summary>
        /// <param name="predicate"> условие остановки "спуска"</param>
        /// <param name="proceedOnPredicateFail">продолжить ли "спуск", если условие не выполняется</param>
        /// <returns></returns>
        IEnumerable<T> GetElementsBelow(Predicate<T> predicate, bool proceedOnPredicateFail = true);

        /// <summary>
        /// Returns the nested elements at every depth, not only the direct children, filtered by
        /// the predicate when one is given.
        /// </summary>
        IEnumerable<T> TotalSubElements(Predicate<T> predicate = null);

        int TotalSubElementCount(Predicate<T> predicate = null);
        #endregion
    }

    /// <summary>
    /// генерация текста
    /// </summary>
    public interface IGenerateTemplateCode
    {
        #region Functions

        string GenerateTemplateCode();
        #endregion
    }

    public interface IGuiMessage
    {
        /// <summary>
        /// показать предупреждение
        /// </summary>
        /// <param name="text">содержание</param>
        /// <param name="caption">заглавие диалогового окна</param>
        void ShowWarning(string text, string caption);

        /// <summary>
        /// показать предупреждение с вопросом
        /// </summary>
        bool ShowWarningDlg(string text, string caption);

        /// <summary>
        /// показать ошибку
        /// </summary>
        void ShowError(string text, string caption);

        /// <summary>
        /// показать ошибку с вопросом
        /// </summary>
        bool ShowErrorDlg(string text, string caption);

        /// <summary>
        /// показать важную информацию
        /// </summary>
        /// <param name="text">содержание</param>
        /// <param name="caption">заглавие диалогового окна</param>
        void ShowExclamation(string text, string caption);
    }

    /// <summary>
    /// задание имени с использованием различных систем представления
    /// </summary>
    public interface IMultiName
    {
        #region Functions

        /// <summary>
        /// задание имени типа с указанием языка
        /// </summary>
        /// <param name="nameType">тип имени</param>
        /// <param name="language">язык</param>
        /// <param name="val">значение</param>
        /// <param name="capLength">ограничение на количество больших букв</param>
        void SetName(NameType nameType, Language language, string val, int capLength = 1);

        /// <param name="nameType">тип имени</param>
        /// <param name="language">язык</param>
        /// <returns></returns>
        Tuple<string, int> GetName(NameType nameType = NameType.Trivial, Language language = Language.Undefined);
        #endregion
    }

    public interface IIxrivoUserControl
    {
        #region Functions

        /// <summary>
        /// восстановить содержание по умолчанию из заводских настроек
        /// </summary>
        /// <returns></returns>
        void RestoreToDefaults();

        /// <summary>
        /// сбросить до значений по умолчанию
        /// </summary>
        /// <returns></returns>
        void ResetToDefaults();

        /// <summary>
        /// сформировать содержимое
        /// </summary>
        bool BuildContent();

        /// <summary>
        /// поддержка режима отмены выделения элемента концептуального вида
        /// </summary>
        void UnSelect(Element element);

        /// <summary>
        /// обновить содержимое
        /// </summary>
        void Update();
        #endregion
    }

    public interface IGetLocalFunctions
    {
        #region Properties

        Group<LocalFunction> Functions { get; }
        #endregion
    }

    /// <summary>
    /// получить родительский узел и вершину
    /// </summary>
    public interface IGetParent<out T>
    {
        #region Properties

        /// <summary>
        /// выше родительский узел
        /// </summary>
        T Parent { get; }

        /// <summary>
        /// вершина объединения
        /// </summary>
        T Root { get; }
        #endregion
    }

    public interface IMultiLanguageLabelDescription
    {
        #region Properties

        string LabelRus { get; set; }
        string DescriptionRus { get; set; }
        string LabelEn { get; set; }
        string DescriptionEn { get; set; }
        #endregion
    }
}
