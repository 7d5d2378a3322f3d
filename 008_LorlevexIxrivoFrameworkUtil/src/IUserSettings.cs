using System.Xml.Linq;

namespace Lorlevex.Ixrivo.Framework.Util
{
    /// <summary>
    /// Пользовательские настройки объекта интерфейса (тема, порядок вкладок и т.п.), хранимые в XML-элементе "UserSettings".
    /// </summary>
    public interface IUserSettings
    {
        /// <summary>
        /// Читает настройки из XML-элемента.
        /// </summary>
        /// <returns>false, если элемент не является элементом настроек</returns>
        bool USLoad(XElement xElement);

        /// <summary>
        /// Сохраняет текущие настройки в XML-элемент.
        /// </summary>
        XElement USSave();

        /// <summary>
        /// Применяет прочитанные настройки к объекту.
        /// </summary>
        bool ApplyUserSettings();
    }
}
