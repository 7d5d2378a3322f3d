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
}
