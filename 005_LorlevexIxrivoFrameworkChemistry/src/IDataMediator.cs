using System.Collections.Generic;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Предоставление термодинамической информации для вещества
    /// </summary>
    public interface IDataMediator
    {
        /// <summary>
        /// Получить список параметров
        /// </summary>
        /// <param name="substance">Вещество</param>
        /// <returns>Список параметров</returns>
        IList<ThermData> GetData(Substance substance);

        /// <summary>
        /// Вычислить параметры системы
        /// </summary>
        /// <param name="componentDescriptions">Компоненты</param>
        /// <returns>Термодинамические параметры</returns>
        IList<ThermData> GetData(IEnumerable<ComponentDescription> componentDescriptions);

        /// <summary>
        /// Получить список параметров в интервале температур
        /// </summary>
        /// <param name="substance">Вещество</param>
        /// <param name="minT">Минимальное значение температуры</param>
        /// <param name="maxT">Максимальное значение температуры</param>
        /// <returns>Список параметров</returns>
        IList<ThermData> GetData(Substance substance, double minT, double maxT);
    }
}
