using System;

namespace Lorlevex.Ixrivo.Framework.Base.Info
{
    /// <summary>
    /// Роль персоны
    /// </summary>
    [Flags]
    public enum PersonalRole
    {
        /// <summary>
        /// Роль не определена
        /// </summary>
        Undefined = 0x0,

        /// <summary>
        /// Главный исполнитель
        /// </summary>
        Chief = 0x1,

        /// <summary>
        /// Руководитель или ответственное лицо
        /// </summary>
        Head = 0x2,

        /// <summary>
        /// Исполнитель
        /// </summary>
        Task = 0x4,

        /// <summary>
        /// Ведущий исполнитель
        /// </summary>
        Senior = 0x8,

        /// <summary>
        /// Консультант
        /// </summary>
        Consultant = 0x10,

        /// <summary>
        /// Эксперт в математике
        /// </summary>
        Math = 0x20,

        /// <summary>
        /// Архитектор
        /// </summary>
        Arch = 0x40,

        /// <summary>
        /// Эксперт в реляционных базах данных
        /// </summary>
        RelDatabase = 0x80,

        /// <summary>
        /// Информатик
        /// </summary>
        Code = 0x100,

        /// <summary>
        /// Ведущий по данным
        /// </summary>
        Data = 0x200,

        /// <summary>
        /// Ответственный по документации
        /// </summary>
        Documentation = 0x400,

        /// <summary>
        /// Ведущий по визуализации
        /// </summary>
        Media = 0x800,

        /// <summary>
        /// Поддержка
        /// </summary>
        Support = 0x1000,

        /// <summary>
        /// Тестировщик
        /// </summary>
        Testing = 0x2000,

        /// <summary>
        /// Другое, требует уточнения
        /// </summary>
        Other = 0x4000
    }
}
