using System;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// логическая операция
    /// </summary>
    public enum BoolOp
    {
        And = 0,
        Or = 1
    }

    /// <summary>
    /// действия, поддерживаемые классом-редактором
    /// </summary>
    [Flags]
    public enum ConditionType
    {
        Undefined = 0,

        /// <summary>
        /// действие со свойствами
        /// </summary>
        Property = 1,

        /// <summary>
        /// действие с параметрами
        /// </summary>
        Parameter = 2,

        /// <summary>
        /// действие с идентификаторами объектов
        /// </summary>
        ProductId = 4,

        /// <summary>
        /// действие с типами объектов
        /// </summary>
        ProductType = 8,

        /// <summary>
        /// функции действий
        /// </summary>
        Custom = 16,

        /// <summary>
        /// динамический тип
        /// </summary>
        Dynamic = 32
    }

    /// <summary>
    /// группа данных
    /// </summary>
    public enum DataGroupId
    {
        System = 0,
        Modelling = 1,
        Info = 2,
        UserInterface = 3,
        Temp = 4,
        Test = 5
    }

    /// <summary>
    /// достоверность данных
    /// </summary>
    public enum DataReliability
    {
        Undefined = 0,
        TemporaryData = 1,
        ModelData = 2,
        MeasurementData = 4,
        ProjectData = 8,
        ApproovedData = 16
    }

    /// <summary>
    /// статус разработки
    /// </summary>
    public enum DevelopmentStatus
    {
        Undefined = 0,
        Test = 1,
        PreRelease = 2,
        Release = 3
    }

    /// <summary>
    /// направление
    /// </summary>
    [Flags]
    public enum Direction
    {
        Undefined = 0,
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8
    }

    /// <summary>
    /// тип события
    /// </summary>
    public enum EventType
    {
        Undefined = 0,
        ProductAdded = 1,
        ProductChanged = 2,
        ProductTaken = 3,
        ProductRemoved = 4,
        Start = 5,
        Stop = 6
    }

    /// <summary>
    /// состояние выполнения
    /// </summary>
    public enum ExecutionStatus
    {
        Stopped = 0,
        Waiting = 1,
        Running = 2,
        Disabled = 3
    }

    /// <summary>
    /// формат файла
    /// </summary>
    public enum FileFormat
    {
        Undefined = 0,
        PNG = 1,
        JPG = 2,
        TXT = 3,
        CSV = 4,
        XML = 5,
        RTF = 6,
        DOC = 7,
        XLS = 8,
        PDF = 9
    }

    /// <summary>
    /// измерение гиперкуба
    /// </summary>
    public enum HyperCubeDimension
    {
        Undefined = 0,
        None = Undefined,
        Technology = 1,
        Enterprise = 2,
        Geography = 3,
        Activity = 4,
        DetailizationLevel = 5,
        MathTargetType = 6
    }

    /// <summary>
    /// Тип ввода-вывода
    /// </summary>
    [Flags]
    public enum IOType
    {
        /// <summary>
        /// Не определён
        /// </summary>
        Undefined = 0x0,

        /// <summary>
        /// Входные данные
        /// </summary>
        Input = 0x1,

        /// <summary>
        /// Выходные данные
        /// </summary>
        Output = 0x2,
    }

    /// <summary>
    /// Язык
    /// </summary>
    [Flags]
    public enum Language
    {
        /// <summary>
        /// Не определён
        /// </summary>
        Undefined = 0x0,

        /// <summary>
        /// Английский
        /// </summary>
        English = 0x1,

        /// <summary>
        /// Русский
        /// </summary>
        Russian = 0x2,

        /// <summary>
        /// Латынь
        /// </summary>
        Latin = 0x4,
    }

    /// <summary>
    /// Логическое состояние
    /// </summary>
    [Flags]
    public enum LogicalState
    {
        /// <summary>
        /// Любое значение, безразлично.
        /// </summary>
        Any = 0x0,

        /// <summary>
        /// Наименование того же смысла
        /// </summary>
        Undefined = 0x0,

        /// <summary>
        /// Признак установки в TRUE
        /// </summary>
        Set = 0x1,

        /// <summary>
        /// Наименование того же смысла
        /// </summary>
        True = 0x1,

        /// <summary>
        /// Альтернативное наименование того же смысла
        /// </summary>
        Yes = 0x1,

        /// <summary>
        /// Признак установки в FALSE
        /// </summary>
        UnSet = 0x2,

        /// <summary>
        /// Наименование того же смысла
        /// </summary>
        False = 0x2,

        /// <summary>
        /// Альтернативное наименование того же смысла
        /// </summary>
        No = 0x2,

    }
    /// <summary>
    /// Вид имени
    /// </summary>
    [Flags]
    public enum NameType
    {
        /// <summary>
        /// Не определено, но далее рассматривается как обыкновенное.
        /// </summary>
        Trivial = 0,

        /// <summary>
        /// Системное имя (имя правила или ресурса), используемое при исполнении проекта.
        /// </summary>
        System = 0x1,

        /// <summary>
        /// Технологическое имя (имя проекта, правила или ресурса), используемое пользователями IxrivoDoc.
        /// </summary>
        TechnologicalCode = 0x2,

        /// <summary>
        /// Альтернатвное наименование для обратной совместимости. Не использовать.
        /// </summary>
        TechnologicalCode1 = 0x2,

        /// <summary>
        /// Файловое имя.
        /// </summary>
        TechnologicalCode2 = 0x4,

        /// <summary>
        /// Произвольное имя. 
        /// Может употребляться в функциях, запрашивающих значение атрибута или иной элемент по данному имени.
        /// </summary>
        Custom = 0x5
    }

    /// <summary>
    /// Категория параметра - входной, выходной, и т.п.
    /// </summary>
    public enum ParameterCategory
    {
        /// <summary> Свойство не проинициализировано </summary>
        Undefined = 0x0,
        /// <summary> Входной </summary>
        Input = 0x1,
        /// <summary> К собственным параметрам класса /// структуры, наличия идентификатора и т.п. </summary>
        Self = 0x2,
        /// <summary> Выходной </summary>
        Output = 0x4,
        /// <summary> Критичный отдельный результат, достаточно его наличия/отсутствия для разрушения всего компонента результатов, либо его неадекватного значения </summary>
        Critical = 0x8,
        /// <summary> Сервисный атрибут, гиперкуб, счётчик или других иных возможностей </summary>
        Service = 0x10
    }

    /// <summary>
    /// Тип параметра
    /// </summary>
    [Flags]
    public enum ParameterType
    {
        /// <summary>
        /// Не определён
        /// </summary>
        Undefined = 0x0,

        /// <summary>
        /// Скалярный параметр (1 значение)
        /// </summary>
        Scalar = 0x1,

        /// <summary>
        /// Числовой (скалярный) параметр
        /// </summary>
        Numeric = Scalar,

        /// <summary>
        /// Векторный параметр (1 значение * длина вектора)
        /// </summary>
        Vector = 0x2,

        /// <summary>
        /// Словарь (N-D значение * 1 индекс или ключ)
        /// </summary>
        Dictionary = 0x4,

        /// <summary>
        /// Матричный параметр (1 значение * 2D индекс, координата X и Y)
        /// </summary>
        Matrix = 0x8
    }

    /// <summary>
    /// Приоритет
    /// </summary>
    public enum Priority
    {
        /// <summary>
        /// Не определён
        /// </summary>
        Undefined,

        /// <summary>
        /// Низкий
        /// </summary>
        Low,

        /// <summary>
        /// Обычный
        /// </summary>
        Medium,

        /// <summary>
        /// Высокий
        /// </summary>
        High,

        /// <summary>
        /// Высший
        /// </summary>
        ExtraHigh
    }

    /// <summary>
    /// Область продукта
    /// </summary>
    public enum ProductDomain
    {
        /// <summary>
        /// Внутренняя
        /// </summary>
        Internal = 0x0,

        /// <summary>
        /// Внешняя
        /// </summary>
        External = 0x1
    }

    /// <summary>
    /// Порядок сортировки
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// Без сортировки
        /// </summary>
        NoSort = 0x0,

        /// <summary>
        /// По идентификаторам
        /// </summary>
        Id = 0x1,

        /// <summary>
        /// По наименованиям
        /// </summary>
        Label = 0x2,

        /// <summary>
        /// По датам
        /// </summary>
        Date = 0x4,

        /// <summary>
        /// По ранее установленному порядку сортировки
        /// </summary>
        Order = 0x8,
    }

    /// <summary>
    /// Наполнение и вид описания
    /// </summary>
    public enum VType
    {
        /// <summary>
        /// Минимальный объём описания, несконфигурируемый показ
        /// </summary>
        Invisible = 0x0,

        /// <summary>
        /// Показываются описания собственных свойств компонента сборки
        /// </summary>
        ViewSelf = 0x1,

        /// <summary>
        /// Показываются описания компонентов
        /// </summary>
        ViewChildren = 0x2,

        /// <summary>
        /// Показываются описания собственных свойств компонента сборки и его дочерних компонентов включая подсборки
        /// </summary>
        ViewSelfAndChildren = 0x3
    }
}
