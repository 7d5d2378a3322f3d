#region Using Directives

using System;

#endregion

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// система классификации
    /// </summary>
    [Flags] // означает возможность комбинирования отдельных значений (возможность битовых комбинаций)
    public enum ClassificationSystemType
    {
        /// <summary>
        /// не определено
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// международная СКНТЭИ
        /// </summary>
        International = 1,

        /// <summary>
        /// российская СКНПТИ
        /// </summary>
        Russian = 2,

        /// <summary>
        /// IUPAC (международная)
        /// </summary>
        Iupac = International,

        /// <summary>
        /// длиннопериодная форма таблицы (по IUPAC)
        /// </summary>
        Long = International,

        /// <summary>
        /// короткопериодная форма таблицы (российская)
        /// </summary>
        Short = Russian
    }

    /// <summary>
    /// тип команды
    /// </summary>
    public enum CommandType
    {
        Undefined=0,
        Execute
    }
}
