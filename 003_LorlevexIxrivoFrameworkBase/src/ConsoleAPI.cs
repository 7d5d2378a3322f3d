#region Using directives

using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

#endregion

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Класс ConsoleAPI является оберткой для 
    /// WinAPI windows kernel32.dll и предназначен 
    /// для организации Console-вывода
    /// </summary>
    public class ConsoleAPI : IDisposable
    {
        #region Methods & Operators

        /// <summary>
        ///   The alloc console.
        /// </summary>
        /// <returns>
        ///   The <see cref="bool" />.
        /// </returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        protected static extern bool AllocConsole();

        /// <summary>
        ///   The free console.
        /// </summary>
        /// <returns>
        ///   The <see cref="bool" />.
        /// </returns>
        [DllImport("kernel32.dll")]
        protected static extern bool FreeConsole();

        /// <summary>
        ///   The get std handle.
        /// </summary>
        /// <param name="nStdHandle">
        ///   The n std handle.
        /// </param>
        /// <returns>
        ///   The <see cref="IntPtr" />.
        /// </returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        protected static extern IntPtr GetStdHandle(int nStdHandle);

        /// <summary>
        ///   The set std handle.
        /// </summary>
        /// <param name="nStdHandle">
        ///   The n std handle.
        /// </param>
        /// <param name="hConsoleOutput">
        ///   The h console output.
        /// </param>
        /// <returns>
        ///   The <see cref="bool" />.
        /// </returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        protected static extern bool SetStdHandle(int nStdHandle, IntPtr hConsoleOutput);

        /// <summary>
        ///   The create file.
        /// </summary>
        /// <param name="fileName">
        ///   The file name.
        /// </param>
        /// <param name="desiredAcces">
        ///   The desired acces.
        /// </param>
        /// <param name="shareMode">
        ///   The share mode.
        /// </param>
        /// <param name="securityAttributes">
        ///   The security attributes.
        /// </param>
        /// <param name="creationDisposition">
        ///   The creation disposition.
        /// </param>
        /// <param name="flagsAndAttributes">
        ///   The flags and attributes.
        /// </param>
        /// <param name="templateFile">
        ///   The template file.
        /// </param>
        /// <returns>
        ///   The <see cref="IntPtr" />.
        /// </returns>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        protected static extern IntPtr CreateFile(
            string fileName,
            int desiredAcces,
            int shareMode,
            IntPtr securityAttributes,
            int creationDisposition,
            int flagsAndAttributes,
            IntPtr templateFile);

        /// <summary>
        ///   The close handle.
        /// </summary>
        /// <param name="hanle">
        ///   The hanle.
        /// </param>
        /// <returns>
        ///   The <see cref="bool" />.
        /// </returns>
        [DllImport("kernel32.dll", SetLastError = true, ExactSpelling = true)]
        protected static extern bool CloseHandle(IntPtr hanle);

        #endregion
        #region Fields

        /// <summary>
        /// The _con out.
        /// </summary>
        private static IntPtr _conOut;

        /// <summary>
        /// The _old out.
        /// </summary>
        private static IntPtr _oldOut;

        /// <summary>
        /// The writers in use before the console was set up.
        /// </summary>
        private static TextWriter _oldOutWriter, _oldErrWriter;

        #endregion
        #region Constructors and Destructors

        /// <summary>
        /// Constructor of the console.
        /// </summary>
        public ConsoleAPI()
        {
            if (_oldOut == IntPtr.Zero)
            {
                // -11 is the standard-output handle id; the first handle seen is kept across
                // instances so Dispose can restore it.
                _oldOut = GetStdHandle(-11);
            }

            // AllocConsole fails if the process already has a console, and then nothing is
            // changed.
            if (!AllocConsole())
            {
                throw new Exception("AllocConsole");
            }
            
            // CONOUT$ is opened for write with write sharing and OPEN_EXISTING, to reach the
            // console just allocated.
            _conOut = CreateFile("CONOUT$", 0x40000000, 2, IntPtr.Zero, 3, 0, IntPtr.Zero);
            if (!SetStdHandle(-11, _conOut))
            {
                throw new Exception("SetStdHandle");
            }

            var stOut = Console.OpenStandardOutput();
            // Code page 866 is used for the console output, and AutoFlush makes text appear at
            // once.
            var strOut = new StreamWriter(stOut, Encoding.GetEncoding(866)) { AutoFlush = true };

            // Standard error is redirected to the same writer, so both streams go to the new
            // console.
            _oldOutWriter = Console.Out;
            _oldErrWriter = Console.Error;
            Console.SetOut(strOut);
            Console.SetError(strOut);
        }

        #endregion
        #region Public Methods and Operators

        /// <summary>
        /// Закрытие окна консоли.
        /// <para> Вызывается автоматически при окончании метода
        /// </para>
        /// </summary>
        public void Dispose()
        {
            // The order is restore the old writers, close the handle, free the console, then
            // restore the old standard-output handle; an exception at any step skips the steps
            // after it.
            Console.SetOut(_oldOutWriter);
            Console.SetError(_oldErrWriter);
            if (!CloseHandle(_conOut))
            {
                throw new Exception("CloseHandle");
            }

            _conOut = IntPtr.Zero;

            if (!FreeConsole())
            {
                throw new Exception("FreeConsole");
            }

            if (!SetStdHandle(-11, _oldOut))
            {
                throw new Exception("SetStdHandle");
            }
        }

        #endregion
    }
}
