using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Набор веществ
    /// </summary>
    public enum SubstanceSet
    {
        /// <summary>
        /// Все вещества
        /// </summary>
        All,

        /// <summary>
        /// Распространённые вещества 
        /// </summary>
        Popular,

        /// <summary>
        /// Популярные вещества химикаты
        /// </summary>
        Reagent
    }
}
