using System.Xml.Linq;

using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy
{
    /// <summary>
    /// Конфигурация расчетного модуля.
    /// Всегда создается конструктором без параметров.
    /// </summary>
    public class CalcTDModuleConfig : TDModuleConfig
    {
        public const string ProjectsDirectoriesId = "ProjectsDirectories";

        #region constructors


        /// <summary>
        /// Runs the parameterless constructor first so ProjectsDirectories is already registered;
        /// SetDataByXml then fills its value instead of adding a duplicate.
        /// </summary>
        public CalcTDModuleConfig(XElement xe)
            : this()
        {
            SetDataByXml(xe);
        }

        #endregion

        public PVector<string> ProjectsDirectories { get; private set; }

        /// <summary>
        /// Данный вычислительный модуль работает с вычислительными задачами.
        /// Формирует необходимые параметры для дальнейшей конфигурации.
        /// </summary>
        internal CalcTDModuleConfig()
        {
            // Registered under a fixed id so that XML loading finds and updates this same vector.
            ProjectsDirectories = new PVector<string>(ProjectsDirectoriesId, "Каталоги вычислительных задач");
            Add(ProjectsDirectories);
        }
    }
}
