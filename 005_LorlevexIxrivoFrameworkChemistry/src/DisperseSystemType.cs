using Lorlevex.Ixrivo.Framework.Chemistry;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Тип дисперсной системы
    /// </summary>
    public enum DisperseSystemType
    {
        /// <summary>
        /// Не определено
        /// </summary>
        None,

        /// <summary>
        /// Аэрозоль
        /// </summary>
        Aerosol,

        /// <summary>
        /// Суспензия
        /// </summary>
        Suspension,

        /// <summary>
        /// Эмульсия
        /// </summary>
        Emulsion,

        /// <summary>
        /// Расплавленное состояние
        /// </summary>
        Melt,

        /// <summary>
        /// Комплексная система
        /// </summary>
        Complex
    }
}
