using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Mathematics;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Класс BatchModeLauncher
    /// </summary>
    public class BatchModeLauncher : UnmanagedExternalExecutable
    {
        /// <summary>
        /// Конструктор BatchModeLauncher
        /// </summary>
        public BatchModeLauncher()
            : base("batch", "batch")
        {
            // Batch runs are started minimized so they stay out of the user's way.
            WindowStyle = ProcessWindowStyle.Minimized;
        }
    }

    /// <summary>
    /// Параметры командной строки
    /// </summary>
    public class CommandParameters
    {
        /// <summary>
        /// Был ли использован
        /// </summary>
        public bool WasExecuted;

        /// <summary>
        /// Конструктор
        /// </summary>
        public CommandParameters()
        {
            WasExecuted = false;
        }
    }

    /// <summary>
    /// Абстрактный класс неуправляемого стороннего приложения
    /// </summary>
    public abstract class UnmanagedExternalExecutable : Element
    {
        private int _waitMiliseconds;

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern int SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Конструктор UnmanagedExternalExecutable
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="label">Label</param>
        protected UnmanagedExternalExecutable(string id, string label)
            : base(id, label)
        {
            // By default Run blocks until the program exits, with no time limit.
            WaitForExit = true;
            WindowStyle = ProcessWindowStyle.Normal;
        }

        /// <summary>
        /// Исходные параметры
        /// </summary>
        public IEnumerable<Group<Parameter>> InputParameterGroups { get; private set; }


        /// <summary>
        /// Выходные параметры
        /// </summary>
        public IEnumerable<Parameter> OutputParameters { get; private set; }

        /// <summary>
        /// Исполняемый файл
        /// </summary>
        public FileInfo ExecutableFile { get; set; }

        /// <summary>
        /// Рабочий каталог
        /// </summary>
        public string WorkingDirectory { get; set; }

        /// <summary>
        /// Аргументы командной строки
        /// </summary>
        public string CommandLineArguments { get; set; }

        /// <summary>
        /// Ожидать ли завершения
        /// </summary>
        public bool WaitForExit { get; set; }
        /// <summary>
        /// Время ожидания завершения
        /// </summary> 
        public int WaitMiliseconds 
        {
            get { return _waitMiliseconds; }
            // Zero or negative values are ignored, so a positive limit, once set, cannot be
            // cleared through this setter. The default of 0 means no limit.
            set { if (value > 0) _waitMiliseconds = value;}
        }
        
        /// <summary>
        ///  Нажатие клавиши ESC
        /// </summary>
        public bool ESCClick { get; set; }
        /// <summary>
        /// Стиль окна запускаемого процесса
        /// </summary>
        public ProcessWindowStyle WindowStyle { get; set; }

        /// <summary>
        /// Событие запуска
        /// </summary>
        public event Action ProcessStarting;

        /// <summary>
        /// Событие завершения
        /// </summary>
        public event Action ProcessFinished;

        /// <summary>
        /// Подготовить исходные данные
        /// </summary>
        /// <param name="inputParameterGroups">Исходные данные</param>
        public virtual bool PrepareInputData(IEnumerable<Group<Parameter>> inputParameterGroups = null)
        {
            InputParameterGroups = inputParameterGroups;
            return true;
        }

        /// <summary>
        /// Получить выходные данные
        /// </summary>
        protected virtual bool GetOutputData()
        {
            return true;
        }

        /// <summary>
        /// Запустить процесс
        /// </summary>
        public bool Run()
        {
            // ExecutableFile must be set before Run, because it is dereferenced here without a
            // null check.
            if (!ExecutableFile.Exists)
            {
                OnLogMessage(LogLevel.Error, string.Format("ошибка при запуске внешнего средства {0}: не найден исполняемый файл: {1}", GetLogId(LogIdType.Both), ExecutableFile.FullName));
                return false;
            }

            var processStartInfo = new ProcessStartInfo(ExecutableFile.FullName, CommandLineArguments)
            {
                WorkingDirectory = string.IsNullOrEmpty(WorkingDirectory) ? ExecutableFile.Directory.FullName : WorkingDirectory,
                WindowStyle = WindowStyle
            };

            var process = new Process
            {
                StartInfo = processStartInfo
            };

            // Raised before Start, so handlers run even if Start then throws.
            if (ProcessStarting != null) ProcessStarting();

            process.Start();

            // Waits up to 5000 ms for the program to become idle for input, so its main window
            // exists. It then brings that window to the front and sends ESC to dismiss the opening
            // screen. SendKeys goes to whichever window holds focus, so the window must really be
            // in front when it fires.
            if (ESCClick)
            {
                process.WaitForInputIdle(5000);
                SetForegroundWindow(process.MainWindowHandle);
                System.Windows.Forms.SendKeys.SendWait("{ESC}");
            }


            // A positive time limit takes precedence over WaitForExit, so only the limited wait
            // happens when both are set. On timeout the main window is asked to close and the
            // Process handle is released, but the program itself may keep running. ProcessFinished
            // and GetOutputData still run either way.
            if (WaitMiliseconds > 0)
            {
                if (!process.WaitForExit(WaitMiliseconds))
                {
                    process.CloseMainWindow();
                    process.Close();
                }
            }
            else if (WaitForExit)
            {
                process.WaitForExit();
            }

            if (ProcessFinished != null) ProcessFinished();

            // Run reports failure when output collection fails, even though the process itself
            // ran.
            if (!GetOutputData())
            {
                return false;
            }

            return true;
        }

    }
}
