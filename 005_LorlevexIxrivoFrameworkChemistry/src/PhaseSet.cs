using System.Collections.Generic;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Абстрактный набор фаз
    /// </summary>
    public abstract class PhaseSet
    {
        #region Методы

        /// <summary>
        /// Получить список всех фаз
        /// </summary>
        /// <returns>Список всех фаз</returns>
        public abstract IList<Phase> All();

        #endregion
    }
}
