/*
 * Represents a phase state by its integer Id alone. Equality and hashing use only that Id, so
 * separate instances work as one dictionary key. Ids 1, 2 and 3 map to localized gas, liquid and
 * solid names from the resource class. Any other Id falls back to the description of the matching
 * PhaseState row, which is queried through the compounds model context on each access.
 */
using System;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Chemistry.EDM;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Фазовое состояние вещества
    /// </summary>
    public class Phase
    {
        #region Данные

        private int _Id;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Создать объект, соответствующий заданному идентификатору
        /// </summary>
        /// <param name="id">Идентификатор</param>
        public Phase(int id)
        {
            // Zero is accepted and only negative Ids are rejected. No check is made that a
            // PhaseState row with this Id exists.
            if (id < 0)
            {
                throw new ArgumentException("Id не может быть меньше 0");
            }
            _Id = id;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Идентификатор фазового состояния вещества
        /// </summary>
        public int Id 
        {
            get
            {
                return _Id;
            }
        }

        /// <summary>
        /// Сущность фазового состояния вещества
        /// </summary>
        public PhaseState Entity
        {
            get
            {
                // The context is queried on every read. SingleOrDefault returns null when no row
                // has this Id and throws if several rows do.
                return CompoundsModelContainer.Get()
                    .PhaseStates.Where(p => p.PhaseStateId == _Id).SingleOrDefault();
            }
        }

        /// <summary>
        /// Текстовое отображение фазового состояния вещества
        /// </summary>
        public string View            
        {
            get
            {
                if (_Id == 1)
                {
                    return Properties.Resources.FrameworkChemistry_Phases_Gas;
                }
                else if (_Id == 2)
                {
                    return Properties.Resources.FrameworkChemistry_Phases_Liquid;
                }
                else if (_Id == 3)
                {
                    return Properties.Resources.FrameworkChemistry_Phases_Solid;
                }
                else
                {
                    // For Ids other than 1 to 3, the text comes from the database row through
                    // Entity, not from the resources.
                    return Entity.Description;
                }
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>Истина или ложь</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // The reference check is only a shortcut. The final test compares Ids, so a Phase
            // built with Id 2 equals any other Phase built with Id 2.
            if (obj == this) return true;

            Phase phase = obj as Phase;
            if (phase == null) return false;

            return phase.Id == this.Id;
        }

        /// <summary>
        /// Получить хэш-код объекта
        /// </summary>
        /// <returns>Хэш-код</returns>
        public override int GetHashCode()
        {
            int hash = 104729;
            unchecked
            {
                // Unchecked lets the product wrap on overflow instead of throwing. Equal Ids
                // always give equal hashes, which the Phase-keyed dictionary in the disperse
                // system detector depends on. Id 0 hashes to 0.
                return hash * this.Id.GetHashCode();
            }
        }

        #endregion
    }
}
