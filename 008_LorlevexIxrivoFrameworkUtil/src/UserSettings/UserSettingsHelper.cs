using System.Xml.Linq;

namespace Lorlevex.Ixrivo.Framework.Util.UserSettings
{
    /// <summary>
    /// Чтение значений пользовательских настроек (<see cref="IUserSettings"/>).
    /// </summary>
    public static class UserSettingsHelper
    {
        /// <summary>
        /// Имя корневого XML-элемента настроек.
        /// </summary>
        public const string RootName = "UserSettings";

        /// <summary>
        /// Читает значение настройки <paramref name="name"/>; если ее нет или она не разбирается, <paramref name="value"/> не меняется.
        /// </summary>
        public static bool TryGetValue<T>(this XElement xUserSettings, string name, ref T value)
        {
            var xValue = xUserSettings.Element(name);
            return xValue != null && CommonUtil.TryParse(xValue.Value, ref value);
        }
    }
}
