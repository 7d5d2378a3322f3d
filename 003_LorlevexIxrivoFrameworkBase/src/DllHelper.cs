using System;
using System.Runtime.InteropServices;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Содержит методы для работы с библиотеками DLL
    /// </summary>
    public static class DllHelper
    {
        /// <summary>
        /// Загружает указанный модуль в адресное пространство процесса использования
        /// </summary>
        /// <param name="dllFilePath">Путь к библиотеке</param>
        /// <param name="hFile">зарезервированный параметр, должен иметь значение NULL</param>
        /// <param name="dwFlags">действие, которое выполняется при загрузке модуля</param>
        /// <returns>Указатель на библиотеку</returns>
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibraryEx(string dllFilePath, IntPtr hFile, uint dwFlags);

        /// <summary>
        /// Освобождает указанную динамическую библиотеку связей (DLL).
        /// </summary>
        /// <param name="dllPointer">Указатель на библиотеку</param>
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr dllPointer);

        /// <summary>
        /// Возвращает адрес экспортированной функцией или переменной
        /// </summary>
        /// <param name="dllPointer">Указатель на библиотеку</param>
        /// <param name="functionName">Имя процедуры или ординальное значение процедуры</param>
        /// <returns>
        /// Если функция выполнится успешно,
        /// возвращаемое значение является адресом экспортированной DLL-функции или переменной
        /// </returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr dllPointer, string functionName);

        /// <summary>
        /// Получает делегат метода библиотеки
        /// </summary>
        /// <param name="dllPointer">Указатель на библиотеку</param>
        /// <param name="funcName">Имя метода</param>
        /// <param name="funcDelegateType">Тип делегата</param>
        /// <returns>Делегат метода</returns>
        public static Delegate GetDllMethod(IntPtr dllPointer, string funcName, Type funcDelegateType)
        {
            // A zero handle is treated as a failed load; the error is logged and null is returned
            // rather than thrown.
            if (dllPointer != IntPtr.Zero)
            {
                var funcPointer = GetProcAddress(dllPointer, funcName);
                // GetProcAddress returns zero when the export is missing, so callers must check
                // the returned delegate for null.
                if (funcPointer != IntPtr.Zero)
                {
                    // The delegate type must match the native signature and calling convention; a
                    // mismatch is not detected here and fails at call time.
                    return Marshal.GetDelegateForFunctionPointer(funcPointer, funcDelegateType);
                }
                LogManager.Log(NLog.LogLevel.Error,
                    string.Format("не удалось получить указатель на функцию \"{0}\"", funcName));
            }
            else
                LogManager.Log(NLog.LogLevel.Error,
                    string.Format("в метод DllHelper.GetDllMethod передан пустой указатель на библиотеку"));
            // Both failure paths end here, so null is the only failure signal.
            return null;
        }

        /// <summary>
        /// Производит загрузку библиотеки
        /// </summary>
        /// <param name="dllFilePath">Путь до библиотеки</param>
        /// <returns>Указатель на библиотеку</returns>
        public static IntPtr LoadWin32Library(string dllFilePath)
        {
            // Flags 0 gives the default load behaviour; the handle must later be released with
            // FreeLibrary.
            var dllPointer = LoadLibraryEx(dllFilePath, IntPtr.Zero, 0);
            if (dllPointer == IntPtr.Zero)
            {
                // Without SetLastError on the import, the value read here may not reflect the
                // LoadLibraryEx failure, so treat the logged code as a hint.
                int errorCode = Marshal.GetLastWin32Error();
                LogManager.Log(NLog.LogLevel.Error,
                                string.Format("не удалось загрузить библиотеку \"{0}\" код ошибки \"{1}\"", dllFilePath, errorCode));
            }
            // A zero pointer is returned on failure, which GetDllMethod then rejects.
            return dllPointer;
        }
    }
}
