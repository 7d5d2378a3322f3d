#region Using directives

using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;

#endregion

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Класс <c>Registry</c> предназначен для хранения глобализованных
    /// объектов в разделяемом доступе по Ids и являет собой специализированную Group
    /// c Id="Registry".
    /// </summary>
    /// <typeparam name="T">Тип экземпляра класса. </typeparam>
    public class Registry<T> : Group<T> where T : IElement
    {
        #region Fields

        /// <summary>
        /// Список неразрешенных ссылок
        /// </summary>
        /// 
        public readonly List<string> UnresolvedIds = new List<string>();
        /// <summary>
        /// Список разрешенных ссылок
        /// </summary>
        /// 
        public readonly List<string> ResolvedIds = new List<string>();
        /// <summary>
        /// Список обработанных файлов
        /// </summary>
        /// 
        public readonly List<FileInfo> ProcessedFiles = new List<FileInfo>();
        /// <summary>
        /// Коллекция имен файлов, нарушающих структуру объектной модели 
        /// или XSD-схемы описания
        /// </summary>
        public readonly List<FileInfo> UnqualifiedFiles = new List<FileInfo>();
        /// <summary>
        /// Коллекция имен файлов, не подлежащих обработке из-за ошибок
        /// </summary>
        public readonly List<FileInfo> ErrorFiles = new List<FileInfo>();

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор с параметрами.
        /// </summary>
        /// <param name="id">Id.</param> 
        /// <param name="label">Label.</param>
        public Registry(string id = null, string label = null)
            : base(id, label)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Выводит в лог анализ результатов обработки файлов
        /// </summary>
        public void LogRegistryStatistics()
        {
            var logLevel = LogLevel.Debug;
            // Errors or unresolved Ids raise the whole report, every line included, to Warn;
            // otherwise it is logged at Debug.
            if (ErrorFiles.Count > 0 || UnresolvedIds.Count > 0)
                logLevel = LogLevel.Warn;

            OnLogMessage(logLevel, String.Format("Статистика {0} {1}", this.Id, this.Label), LogDomain.Reader);
            // The indent level is shared by the log and raised only for the detail lines; it is
            // restored at the end, but an exception in between would leave it raised.
            Lorlevex.Ixrivo.Framework.Log.LogManager.LogIndentLevel++;
            OnLogMessage(logLevel, String.Format("Processed files   : {0}", ProcessedFiles.Count), LogDomain.Reader);

            if (UnqualifiedFiles.Count > 0)
            {
                OnLogMessage(logLevel, String.Format("Unqualified files : {0}", UnqualifiedFiles.Count),
                             LogDomain.Reader);
                // The names are logged on one line, joined by ", ".
                OnLogMessage(logLevel, UnqualifiedFiles.Select(f => f.Name).GetSequence(", "), LogDomain.Reader);
            }
            if (ErrorFiles.Count > 0)
            {
                OnLogMessage(logLevel, String.Format("Error files       : {0}", ErrorFiles.Count), LogDomain.Reader);
                OnLogMessage(logLevel, ErrorFiles.Select(f => f.Name).GetSequence(", "), LogDomain.Reader);
            }
            OnLogMessage(logLevel, String.Format("Resolved Ids      : {0}", ResolvedIds.Count), LogDomain.Reader);
            if (UnresolvedIds.Count > 0)
            {
                OnLogMessage(logLevel, String.Format("Unresolved Ids    : {0}", UnresolvedIds.Count), LogDomain.Reader);
                OnLogMessage(logLevel, UnresolvedIds.GetSequence(", "), LogDomain.Reader);
            }
            Lorlevex.Ixrivo.Framework.Log.LogManager.LogIndentLevel--;
        }

        #endregion
    }
}
