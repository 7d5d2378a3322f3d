using System.Collections.Generic;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Компонент: химическое соединение, состав или тип продукции
    /// </summary>
    public interface IComponent : IId, IPhase
    {
        /// <summary>
        /// Агрегатное состояние
        /// </summary>
        AggregateState AggregateState { get; }

        /// <summary>
        /// Тип компонента
        /// </summary>
        ComponentType ComponentType { get; }

        /// <summary>
        /// Химические элементы, из которых состоит компонент
        /// </summary>
        IEnumerable<ChId> BasicElementalComposition { get; }

        /// <summary>
        /// Число изотопов в составе компонента
        /// </summary>
        int IsotopeCount { get; }
    }

    /// <summary>
    /// Атомная (молярная) масса, г/моль
    /// </summary>
    public interface IAeMass
    {
        double AeMass { get; }
    }

    /// <summary>
    /// Ядро (нуклид)
    /// </summary>
    public interface INucleus
    {
        bool IsCustom { get; }
        ChId ChId { get; }
        int A { get; }
        int NeutronCount { get; }
        int ProtonCount { get; }
        int Level { get; }
    }

    /// <summary>
    /// Приём атомов при разборе химической формулы
    /// </summary>
    public interface IAtomCount
    {
        /// <summary>
        /// Добавить count атомов элемента chId
        /// </summary>
        void Add(ChId chId, double count);

        /// <summary>
        /// Добавить count атомов элемента ch (с его изотопным составом)
        /// </summary>
        void Add(Ch ch, double count);
    }

    /// <summary>
    /// Химическое соединение
    /// </summary>
    public interface ICompound
    {
    }

    /// <summary>
    /// Элементный состав
    /// </summary>
    public interface IGetSimpleElementalComposition
    {
        /// <summary>
        /// Химические элементы состава
        /// </summary>
        IEnumerable<Ch> ElementalComposition { get; }

        /// <summary>
        /// Массовая доля элемента
        /// </summary>
        double GetPart(ChId chId);
    }

    /// <summary>
    /// Элементный состав компонента
    /// </summary>
    public interface IGetElementalComposition : IGetSimpleElementalComposition
    {
    }

    /// <summary>
    /// Изотопный состав
    /// </summary>
    public interface IGetIsotopicComposition
    {
        /// <summary>
        /// Изотопы состава
        /// </summary>
        IEnumerable<Iso> IsotopicComposition { get; }

        /// <summary>
        /// Массовая доля изотопа
        /// </summary>
        double GetPart(Iso iso);
    }

    /// <summary>
    /// Вид радиоактивности
    /// </summary>
    public interface IGetRadioactivityType
    {
        ActivityType ActivityType { get; }
    }
}
