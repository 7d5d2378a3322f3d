using System;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Агрегатное состояние
    /// </summary>
    public enum AggregateState
    {
        /// <summary>
        /// Не определено или любое
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Газообразное
        /// </summary>
        Gas,
        /// <summary>
        /// Жидкое
        /// </summary>
        Liquid,
        /// <summary>
        /// Твёрдое
        /// </summary>
        Solid
    }

    /// <summary>
    /// Семейство химических элементов (допускается сочетание)
    /// </summary>
    [Flags]
    public enum ChFamily
    {
        Undefined = 0,
        Basic = 0x1,
        Alkaline = 0x2,
        AlkalineMetals = 0x4,
        AlkalineEarthMetals = 0x8,
        TransitionMetals = 0x10,
        BasicMetals = 0x20,
        SemiMetals = 0x40,
        NonMetals = 0x80,
        Halogens = 0x100,
        InertGas = 0x200,
        Lanthanide = 0x400,
        Actinide = 0x800,
        RereEarthElements = 0x1000
    }

    /// <summary>
    /// Подгруппа актинидов
    /// </summary>
    public enum ActinideType
    {
        Undefined = 0,
        /// <summary>
        /// Основные актиниды (U, Pu)
        /// </summary>
        Major,
        /// <summary>
        /// Минорные актиниды
        /// </summary>
        Minor
    }

    /// <summary>
    /// Вид радиоактивности
    /// </summary>
    [Flags]
    public enum ActivityType
    {
        Undefined = 0,
        Alpha = 0x1,
        Beta = 0x2,
        Gamma = 0x4,
        All = Alpha | Beta | Gamma
    }

    /// <summary>
    /// Вид (канал) радиоактивного распада
    /// </summary>
    [Flags]
    public enum DecayType
    {
        Undefined = 0,
        Alpha = 0x1,
        BetaMinus = 0x2,
        BetaPlus = 0x4,
        Gamma = 0x8,
        IsomericTransition = 0x10,
        BetaMinusAndAlpha = 0x20,
        BetaMinusAndNeutron = 0x40,
        BetaMinusAnd2Neutron = 0x80,
        BetaMinusAnd3Neutron = 0x100,
        BetaMinusAndNeutronAndAlpha = 0x200,
        BetaPlusAndAlpha = 0x400,
        BetaMinusAndBetaMinus = 0x800,
        BetaPlusAndProton = 0x1000,
        BetaPlusAnd2Proton = 0x2000,
        All = 0x3FFF
    }

    /// <summary>
    /// Форма продукции
    /// </summary>
    public enum ProductForm
    {
        /// <summary>
        /// Сплошная среда (жидкость, газ, порошок, расплав)
        /// </summary>
        Continuous = 0,
        /// <summary>
        /// Штучные изделия
        /// </summary>
        Discrete
    }

    /// <summary>
    /// Тип компонента
    /// </summary>
    public enum ComponentType
    {
        Undefined = 0,
        /// <summary>
        /// Химическое соединение
        /// </summary>
        Compound,
        /// <summary>
        /// Состав (массовые доли элементов)
        /// </summary>
        Composition,
        /// <summary>
        /// Тип продукции (смесь компонентов)
        /// </summary>
        ProductType
    }
}
