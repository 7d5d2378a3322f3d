using System.Runtime.InteropServices;

namespace Lorlevex.Ixrivo.Framework.Util
{
    /// <summary>
    /// Класс, позволяющий подключать (вызывать) функции лицензирования из dll библиотеки написанной на C++
    /// </summary>
    public static class LicenseHelper
    {
        #region Объявление функций библиотеки для CLR

        /// <summary>
        /// Both imports bind the same native function. The caller picks the one matching the
        /// process bitness, because loading the other DLL fails. The string is marshalled as ANSI,
        /// the DllImport default.
        /// </summary>
        [DllImport("LicenseLib32.dll", EntryPoint = "CheckLicense")]
        public static extern int CheckLicense_x32(string dir);

        [DllImport("LicenseLib64.dll", EntryPoint = "CheckLicense")]
        public static extern int CheckLicense_x64(string dir);

        #endregion
    }
}
