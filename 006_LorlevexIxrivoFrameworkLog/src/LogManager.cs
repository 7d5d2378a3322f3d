using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using NLog;
using NLog.Targets;

namespace Lorlevex.Ixrivo.Framework.Log
{
    /// <summary>
    /// Менеджер журналов.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Текущий уровень отступов журанала.
        /// </summary>
        public static int LogIndentLevel { get; set; }

        /// <summary>
        /// Первичный лог, общий для всех компонентов АТЭК и КОМПАС-3D.
        /// </summary>
        public static Logger PrimaryLogger;

        /// <summary>
        /// Лог-ошибок.
        /// </summary>
        internal static Logger ErrorLogger;

        /// <summary>
        /// Лог потребления памяти.
        /// </summary>
        public static Logger MemoryUsageLogger;

        /// <summary>
        /// Лог эволюции моделей.
        /// </summary>
        internal static Logger EvolutionLogger;

        /// <summary>
        /// Лог оптимизации.
        /// </summary>
        internal static Logger OptimizationLogger;

        /// <summary>
        /// Лог критических параметров.
        /// </summary>
        internal static Logger CritParamLogger;

        private static readonly DateTime _startTime = DateTime.Now;

        private static string _lastTime;

        private static string _lastStackExecutionInfo;

        private static string _logDirectory;

        /// <summary>
        /// Флаг, указывающий, выводить ли информацию о вложенности методов в лог.
        /// </summary>
        public static bool UseStackInfo = false;

        /// <summary>
        /// Флаг, определяющий, использовать ли принудительный шаг сборщика мусора при логировании потребления памяти.
        /// </summary>
        public static bool ForceGarbageCollection = false;

        static LogManager()
        {
            // Starting point for the first memory change reported by LogMemoryUsage.
            _lastGcTotalBytes = GC.GetTotalMemory(false);
            LogIndentLevel = 0;

            // These names must match the logger rules in the NLog configuration, or nothing gets
            // written to those logs.
            PrimaryLogger = NLog.LogManager.GetLogger("System");
            ErrorLogger = NLog.LogManager.GetLogger("Errors");
            MemoryUsageLogger = NLog.LogManager.GetLogger("MemoryUsage");
            EvolutionLogger = NLog.LogManager.GetLogger("IsoEvolution");
            CritParamLogger = NLog.LogManager.GetLogger("CritParam");
            OptimizationLogger = NLog.LogManager.GetLogger("Optimization");
        }

        /// <summary>
        /// Изменение каталога записи журналов.
        /// </summary>
        public static void ChangeLogDirectory(DirectoryInfo baseDirectory)
        {
            // Moves every file target with a plain-text file name into baseDirectory and keeps
            // only the file name. For example, "logs\System.log" becomes baseDirectory\System.log.
            // Targets with any other layout stay where they are.
            foreach (var target in PrimaryLogger.Factory.Configuration.AllTargets)
            {
                var fileTarget = target as FileTarget;

                if (fileTarget != null)
                {
                    var simpleLayout = fileTarget.FileName as NLog.Layouts.SimpleLayout;

                    if (simpleLayout != null)
                    {
                        char[] separator = { '\\' };
                        var parts = simpleLayout.Text.Split(separator);
                        var newFileName = baseDirectory.FullName + '\\' + parts[parts.Length - 1];

                        // Only the first directory ever passed is remembered, and
                        // RestoreLogDirectory goes back to it.
                        if (string.IsNullOrEmpty(_logDirectory))
                            _logDirectory = baseDirectory.FullName;

                        // Меняем путь на новый
                        simpleLayout.Text = newFileName;
                    }
                }
            }
        }

        /// <summary>
        /// Возврат каталога записи журналов в исходное положение.
        /// </summary>
        public static void RestoreLogDirectory()
        {
            // Before the first ChangeLogDirectory call nothing is remembered, so this does
            // nothing.
            if (!string.IsNullOrEmpty(_logDirectory))
                ChangeLogDirectory(new DirectoryInfo(_logDirectory));
        }

        /// <summary>
        /// Получение последнего уровня вложенного исключения.
        /// </summary>
        /// <param name="exception">Исходное исключение.</param>
        /// <returns>Последний уровень вложенного исключения.</returns>
        public static Exception GetLastLevelException(this Exception exception)
        {
            while (exception.InnerException != null)
                exception = exception.InnerException;

            return exception;
        }

        /// <summary>
        /// Запись исключения в журнал журналов.
        /// </summary>
        /// <param name="ex">Объект исключения.</param>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="logDomain">Список доменов для записи.</param>
        public static void Log(this Exception ex, string message = null, LogDomain logDomain = LogDomain.Default)
        {
            var sb = new StringBuilder();
            // Only the innermost exception is written; the type, message and stack of the outer
            // wrappers are not logged.
            ex = ex.GetLastLevelException();
            sb.AppendLine(string.Format("Тип исключения: {0}", ex.GetType().Name));

            if (ex.Source != null)
                sb.AppendLine(string.Format("Источник: {0}", ex.Source));

            sb.AppendLine(string.Format("Сообщение: {0}", ex.Message));

            if (ex.Data.Count > 0)
            {
                sb.AppendLine("Дополнительные данные:");

                foreach (var data in ex.Data)
                    sb.AppendLine(string.Format("\t{0} -> {1}", ((System.Collections.DictionaryEntry)data).Key, ((System.Collections.DictionaryEntry)data).Value));
            }

            if (ex.StackTrace != null)
                sb.AppendLine(string.Format("Стэк вызова: {0}", ex.StackTrace));

            // A null message leaves the first line empty.
            Log(LogLevel.Error, string.Format("{0}\n{1}", message, sb), logDomain);
        }

        /// <summary>
        /// Запись разделителя с сообщением в журнал.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="ch">Символ.</param>
        /// <param name="count">Количество символов.</param>
        public static void TraceSeparator(string message, char ch = '-', int count = 120)
        {
            Trace.WriteLine(string.Empty);

            // Centres the bracketed message in a line of about count characters. Example: count
            // 120 and a 10-character message give 60 - (5 + 4) = 51 fill characters on each side.
            // A long message clamps this to 0, so the line grows past count.
            var startPosition = count / 2 - (message.Length / 2 + 4);

            if (startPosition < 0)
                startPosition = 0;

            var sb = new StringBuilder();
            var dashes = new string(ch, startPosition);
            sb.Append(dashes);
            sb.Append("[ ");
            sb.Append(message);
            sb.Append(" ]");
            sb.Append(dashes);

            Trace.WriteLine(sb.ToString());
            Trace.WriteLine(string.Empty);
        }

        /// <summary>
        /// Запись разделителя в журнал.
        /// </summary>
        /// <param name="ch">Символ.</param>
        /// <param name="count">Количество символов.</param>
        public static void TraceSeparator(char ch = '-', int count = 120)
        {
            Trace.WriteLine(string.Empty);
            Trace.WriteLine(new string(ch, count));
            Trace.WriteLine(string.Empty);
        }

        /// <summary>
        /// Фиксация значения текущего потребления памяти.
        /// </summary>
        /// <param name="message">Сообщения для журнала.</param>
        public static void LogMemoryUsage(string message = null)
        {
            // A forced collection makes the figure show live objects, but it slows down every
            // call.
            if (ForceGarbageCollection)
                GC.Collect();

            var totalBytes = GC.GetTotalMemory(false);
            // Bytes converted to megabytes. Example: 52428800 bytes gives 50.0.
            var totalMegabytes = totalBytes / (1024.0 * 1024);

            if (string.IsNullOrEmpty(message))
                message = "Выделенный объем оперативной памяти";

            // The value in brackets is the change since the previous call, or since the class was
            // first used. It can be negative after garbage collection.
            Log(LogLevel.Info, string.Format("{0}: {1} ({2}) Mb", message, Math.Round(totalMegabytes, 3), Math.Round((totalBytes - _lastGcTotalBytes) / (1024.0 * 1024), 3)),
                LogDomain.MemoryUsage);

            _lastGcTotalBytes = totalBytes;
        }

        /// <summary>
        /// Получить идентификатор текущего метода для логгирования.
        /// </summary>
        /// <param name="frameIndex">Глубина текущего метода от начального метода стека исполнения.</param>
        /// <returns>Идентификатор текущего метода для логгирования.</returns>
        public static string GetStackExecutionInfo(int frameIndex = 2)
        {
            var stackTrace = new StackTrace();
            // If the stack is shallower than frameIndex, GetFrame returns null and the next line
            // throws.
            var frame = stackTrace.GetFrame(frameIndex);
            var method = frame.GetMethod();
            var type = method.ReflectedType;

            // Names starting with "." (such as ".ctor") are joined without an extra dot, giving
            // "Type.ctor()".
            var result = string.Format("{0}{1}{2}()", type.Name, method.Name.StartsWith(".") ? string.Empty : ".", method.Name);

            // если содержатся символы подчеркивания или <, то скорее всего это идентификатор системного, или анонимного метода,
            // который лучше не выводить в лог
            if (result.Contains("_") || result.Contains("<"))
                result = null;

            return result;
        }

        private static string _prevLogMessage;

        private static string ExcludeDuplicateCharSequence(string current)
        {
            if (string.IsNullOrEmpty(_prevLogMessage))
                return current;

            var minLength = Math.Min(current.Length, _prevLogMessage.Length);
            var i = 0;
            var currentChar = ' ';
            var prevChar = ' ';

            // Stops at the first differing character; after the loop i is the length of the common
            // prefix with the previous message, at most minLength.
            for (i = 0; i < minLength; i++)
            {
                currentChar = current[i];
                prevChar = _prevLogMessage[i];

                if (currentChar != prevChar)
                    break;
            }

            // A shared prefix shorter than 8 characters is not worth blanking, so the message is
            // returned unchanged.
            if (i < 8)
                return current;

            // Walks back from the first differing character to the nearest space or path
            // separator, so that blanking stops at a word or path boundary and never cuts a word
            // in two.
            while (i >= 0 && currentChar != ' ' && currentChar != '\\' && currentChar != '/')
            {
                currentChar = current[i];
                i--;
            }

            // The loop leaves i one step before the boundary character; this step moves it forward
            // again.
            i++;

            if (i >= minLength)
                return current;

            // Replaces the shared prefix with spaces of the same length, so the columns still line
            // up. Example: "C:\a\b\x.txt" after "C:\a\b\y.txt" becomes seven spaces then "\x.txt".
            var sb = new StringBuilder(minLength);
            sb.Append(' ', i);
            sb.Append(current.Substring(i));

            return sb.ToString();
        }
        private static double _lastGcTotalBytes;

        /// <summary>
        /// Запись сообщения в журнал журналов.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="logLevel">Уровень сообщения. Влиет на запись в лог-Ошибок.</param>
        /// <param name="logDomain">Список доменов для записи.</param>
        public static void Log(LogLevel logLevel, string message, LogDomain logDomain = LogDomain.Default)
        {
            var isError = logLevel == LogLevel.Error || logLevel == LogLevel.Fatal;
            var isWarn = logLevel == LogLevel.Warn;

            // Seconds since start, rounded to one decimal. The comma is replaced because ToString
            // uses the current culture, which may write "12,3" instead of "12.3".
            var time = Math.Round((DateTime.Now - _startTime).TotalSeconds, 1).ToString().Replace(',', '.');

            // A time equal to the one in the previous message is left blank, so only the first of
            // several messages within the same tenth of a second shows it.
            if (time.Equals(_lastTime))
                time = string.Empty;
            else
                _lastTime = time;

            var stack = string.Empty;

            if (UseStackInfo && !string.IsNullOrEmpty(message))
            {
                // The default frame index 2 skips GetStackExecutionInfo and Log and names the
                // method that called Log.
                stack = GetStackExecutionInfo();

                // Null means the caller name holds '_' or '<'. A name with "OnLogMessage" is a
                // forwarding handler. In both cases the name is taken one frame higher, and " ↓"
                // marks that it is an outer method.
                if (stack == null || stack.Contains("OnLogMessage"))
                {
                    stack = GetStackExecutionInfo(3);

                    if (stack != _lastStackExecutionInfo)
                        stack += " ↓";
                }

                // The method name is printed only when it differs from the one in the previous
                // message.
                if (string.Equals(stack, _lastStackExecutionInfo))
                    stack = string.Empty;
                else
                    _lastStackExecutionInfo = stack;
            }

            string logMessage = string.Empty;

            // The error log gets the message with a "!!!" or "???" mark instead of the
            // indentation, in the same 140-character column as the main log.
            if (isWarn || isError)
                logMessage = string.Format("{0,-6} {1} {2,-140} {3}", time, isError ? "!!!" : "???", message, stack);

            string indent = new string(' ', LogIndentLevel * 2);
            var currentLogMessage = string.Format("{0,-6} {1} {2,-140} {3}", time, indent, message, stack);

            // Stored for ExcludeDuplicateCharSequence, even though the text written below does not
            // go through that method.
            _prevLogMessage = currentLogMessage;

            // The primary log always gets the message, whatever logDomain is. Default is not
            // checked on its own.
            if (PrimaryLogger != null)
                PrimaryLogger.Log(logLevel, currentLogMessage);

            // Each topic log is written only when its flag is set in logDomain. Any combination of
            // flags is allowed.
            if ((logDomain & LogDomain.MemoryUsage) == LogDomain.MemoryUsage && MemoryUsageLogger != null)
                MemoryUsageLogger.Log(logLevel, currentLogMessage);

            if ((logDomain & LogDomain.IsoEvolution) == LogDomain.IsoEvolution && EvolutionLogger != null)
                EvolutionLogger.Log(logLevel, currentLogMessage);

            if ((logDomain & LogDomain.Optimization) == LogDomain.Optimization && OptimizationLogger != null)
                OptimizationLogger.Log(logLevel, currentLogMessage);

            if ((logDomain & LogDomain.CritParam) == LogDomain.CritParam && CritParamLogger != null)
                CritParamLogger.Log(logLevel, currentLogMessage);

            // The error log gets only Warn, Error and Fatal. For any other level logMessage stays
            // empty.
            if (ErrorLogger != null)
            {
                if (isWarn || isError)
                    ErrorLogger.Log(logLevel, logMessage);
            }

            if (isError)
                Trace.WriteLine(string.Format("{0} {1}", logLevel, message));
        }

        /// <summary>
        /// Запись в журнал информации о неизвестном Xml-аттрибуте.
        /// </summary>
        /// <param name="logDomain">Список доменов для записи.</param>
        /// <param name="xAttribute">Xml-аттрибут.</param>
        /// <param name="filename">Имя файла Xml-документа.</param>
        public static void LogUnknownXmlAttribute(LogDomain logDomain, XAttribute xAttribute, string filename)
        {
            var message = string.Format("Неизвестный Xml-аттрибут {0}={1} в файле {2}", xAttribute.Name, xAttribute.Value, filename);
            Log(LogLevel.Error, message, logDomain);
        }
    }

    /// <summary>
    /// Тип идентификатора системного журнала в формате "Дата-Время".
    /// </summary>
    public enum LogIdType
    {
        /// <summary>
        /// Только часы и минуты.
        /// </summary>
        Short,

        /// <summary>
        /// Дата (без года), часы и минуты.
        /// </summary>
        Normal,

        /// <summary>
        /// Полная дата и время.
        /// </summary>
        Long,

        // Виды идентификатора элемента в сообщениях журнала (IElement.GetLogId).
        Default,
        Type,
        Id,
        Id2Type,
        IdType,
        ClassNameId,
        GenericId,
        Full,
        Both,
        External
    }

    /// <summary>
    /// Домены запуска записи журнала.
    /// </summary>
    [Flags]
    public enum LogDomain : long
    {
        /// <summary>
        /// Общий журнал (независимо от компонентов АТЭК).
        /// </summary>
        Default = 0x1,

        /// <summary>
        /// Основной журнал АТЭК (для студии КОМПАС-3D и консольного запуска, для Skeleton пустой).
        /// </summary>
        IxrivoCore = 0x2,

        /// <summary>
        /// Журнал системного слоя (только в студии).
        /// </summary>
        SystemUserInterface = 0x4,

        /// <summary>
        /// Журнал загрузки и выгрузки вариантов.
        /// </summary>
        VariantLoadingAndSaving = 0x8,

        /// <summary>
        /// Журнал модели.
        /// </summary>
        Modelling = 0x10,

        /// <summary>
        /// Журнал пользовательского интерфейса в составе прикладного слоя.
        /// </summary>
        ModellingUserInterface = 0x20,

        /// <summary>
        /// Журнал потребления памяти.
        /// </summary>
        MemoryUsage = 0x40,

        /// <summary>
        /// Журнал эволюции изделий.
        /// </summary>
        IsoEvolution = 0x80,

        /// <summary>
        /// Журнал оптимизации.
        /// </summary>
        Optimization = 0x100,

        /// <summary>
        /// Журнал критических параметров.
        /// </summary>
        CritParam = 0x200,

        // Тематические домены частей программы; пишутся в общий журнал (и в журнал ошибок по уровню).
        Modeling = Modelling,
        Info = 0x400L,
        Basic = 0x800L,
        Base = 0x1000L,
        Both = 0x2000L,
        Chemistry = 0x4000L,
        Common = 0x8000L,
        Configuration = 0x10000L,
        Core = 0x20000L,
        Data = 0x40000L,
        Database = 0x80000L,
        External = 0x100000L,
        Flow = 0x200000L,
        Framework = 0x400000L,
        General = 0x800000L,
        Grouping = 0x1000000L,
        Logic = 0x2000000L,
        Mathematics = 0x4000000L,
        Metadata = 0x8000000L,
        Parameters = 0x10000000L,
        ParseXml = 0x20000000L,
        Reader = 0x40000000L,
        Reflection = 0x80000000L,
        System = 0x100000000L,
        TDB = 0x200000000L,
        UI = 0x400000000L,
        ATOLib = 0x800000000L,
    }
}
