using System;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Класс, предоставляющий возможности сборки локальной функции методов <see cref="ICalculateable"/>.
    /// </summary>
    public class LocalFunction : Element, ICalculateable
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="label">Метка.</param>
        /// <param name="function">Лямбда функция.</param>
        public LocalFunction(string id = null, string label = null, Func<bool> function = null)
            : base(id, label)
        {
            Function = function;
        }

        /// <summary>
        /// Свойство, предоставляющее возможность задать локальную функцию.
        /// </summary>
        private Func<bool> Function { get; set; }

        /// <summary>
        /// Метод, расчитывающий параметры.
        /// </summary>
        /// <returns><b>True</b> — параметры рассчитаны, в противном случае — <b>False</b>.</returns>
        public bool Calculate()
        {
            // A missing function counts as success, so an empty LocalFunction always calculates to
            // true.
            if (Function != null && !Function()) return false;
            return true;
        }
    }
}
