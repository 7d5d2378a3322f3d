/*
 * Represents task files stored as XML whose root element carries Label, Description and
 * CreationTime attributes: a variant file, plus result files found in the folders next to it.
 * CreateXml and ReadXml are the write and read halves of that attribute layout. ReadXml returns
 * null instead of throwing when a file cannot be loaded or has the wrong root name, which lets
 * VariantTDTask.Read probe every XML file it meets and keep only matching ones. A variant owns a
 * list of results that Read fills once, and results compare by full path, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.TeDy.Base
{
    /// <summary>
    /// Файл задачи: имя, описание и время создания хранятся атрибутами корневого XML-элемента
    /// </summary>
    public abstract class TDTaskFile : ITDTaskFile
    {
        protected TDTaskFile(FileInfo fileInfo, string label, string description, DateTime creationTime)
        {
            FileInfo = fileInfo;
            Label = label;
            Description = description;
            CreationTime = creationTime;
        }

        /// <summary>
        /// Label is also what ToString returns and what Util.FindVariant matches
        /// case-insensitively.
        /// </summary>
        public string Label { get; internal set; }

        public string Description { get; internal set; }

        public DateTime CreationTime { get; internal set; }

        public FileInfo FileInfo { get; private set; }

        /// <summary>
        /// Writes the attribute layout ReadXml expects; a null label or description becomes an
        /// empty string, and round-trip kind keeps the Local, Utc or Unspecified kind of the time
        /// through a save and load.
        /// </summary>
        internal static XElement CreateXml(string name, string label, string description, DateTime creationTime)
        {
            return new XElement(name,
                new XAttribute("Label", label ?? string.Empty),
                new XAttribute("Description", description ?? string.Empty),
                new XAttribute("CreationTime", XmlConvert.ToString(creationTime, XmlDateTimeSerializationMode.RoundtripKind)));
        }

        /// <summary>
        /// Читает корневой элемент файла; null, если файл не читается или корень называется иначе
        /// </summary>
        internal static XElement ReadXml(FileInfo file, string name, out string label, out string description, out DateTime creationTime)
        {
            // Out parameters are assigned before any return; on failure label and description stay
            // null and the time is the file system creation time.
            label = description = null;
            creationTime = file.CreationTime;
            XElement xRoot;
            try
            {
                // Only loading is guarded: any read or XML parse error is logged and turned into
                // null, so one bad file does not stop a directory scan.
                xRoot = XElement.Load(file.FullName);
            }
            catch (Exception ex)
            {
                LogManager.Log(ex, string.Format("Ошибка чтения файла задачи {0}", file.FullName), LogDomain.VariantLoadingAndSaving);
                return null;
            }
            // A wrong root name returns null without logging, which is how Read separates variant
            // files from result files.
            if (xRoot.Name != name)
                return null;
            // Missing attributes fall back: the label to the file name without extension
            // ("calc.xml" gives "calc"), the description to empty.
            label = (string)xRoot.Attribute("Label") ?? Path.GetFileNameWithoutExtension(file.Name);
            description = (string)xRoot.Attribute("Description") ?? string.Empty;
            var xTime = xRoot.Attribute("CreationTime");
            // When present, the attribute overrides the file system time; it is parsed after the
            // try block, so a malformed value throws to the caller.
            if (xTime != null)
                creationTime = XmlConvert.ToDateTime(xTime.Value, XmlDateTimeSerializationMode.RoundtripKind);
            return xRoot;
        }

        public override string ToString()
        {
            return Label;
        }
    }

    /// <summary>
    /// Вариант задачи: &lt;папка проектов&gt;/&lt;имя&gt;/&lt;имя&gt;.xml, его результаты - в подпапках "_NNN"
    /// </summary>
    public class VariantTDTask : TDTaskFile
    {
        /// <summary>
        /// Root element name that marks a variant file; result files use ResultTDTask.XmlName.
        /// </summary>
        internal const string XmlName = "Variant";

        internal VariantTDTask(FileInfo fileInfo, string label, string description, DateTime creationTime)
            : base(fileInfo, label, description, creationTime)
        {
            // Id is the file name without extension and cannot change after construction, unlike
            // Label.
            Id = Path.GetFileNameWithoutExtension(fileInfo.Name);
            Results = new List<ResultTDTask>();
        }

        /// <summary>
        /// Идентификатор - имя файла варианта без расширения
        /// </summary>
        public string Id { get; private set; }

        public IList<ResultTDTask> Results { get; private set; }

        /// <summary>
        /// Читает вариант из файла вместе с его результатами; null, если это не файл варианта
        /// </summary>
        public static VariantTDTask Read(FileInfo file)
        {
            string label, description;
            DateTime creationTime;
            // Exists is checked first, so a missing file returns null without ReadXml logging a
            // load error.
            if (!file.Exists || ReadXml(file, XmlName, out label, out description, out creationTime) == null)
                return null;
            var variant = new VariantTDTask(file, label, description, creationTime);
            // Every immediate subfolder is scanned whatever its name, and each .xml file with a
            // Result root is added; other files are skipped. The out variables are safely reused
            // because the variant already holds its own values. Order follows file system
            // enumeration.
            foreach (var dir in file.Directory.GetDirectories())
            {
                foreach (var resultFile in dir.GetFiles("*.xml"))
                {
                    if (ReadXml(resultFile, ResultTDTask.XmlName, out label, out description, out creationTime) != null)
                        variant.Results.Add(new ResultTDTask(resultFile, label, description, creationTime));
                }
            }
            return variant;
        }
    }

    /// <summary>
    /// Результат расчета варианта. Равенство - по полному пути файла.
    /// </summary>
    public class ResultTDTask : TDTaskFile, IEquatable<ResultTDTask>
    {
        internal const string XmlName = "Result";

        internal ResultTDTask(FileInfo fileInfo, string label, string description, DateTime creationTime)
            : base(fileInfo, label, description, creationTime)
        {
        }

        public bool Equals(ResultTDTask other)
        {
            // Ordinal case-insensitive comparison of the full path, matched by GetHashCode using
            // the same comparer, so two instances for one file collapse in hash sets and
            // dictionaries; null is never equal.
            return other != null && string.Equals(FileInfo.FullName, other.FileInfo.FullName, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ResultTDTask);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(FileInfo.FullName);
        }
    }
}
