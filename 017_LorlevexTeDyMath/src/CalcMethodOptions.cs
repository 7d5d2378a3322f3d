using System.IO;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy.Math
{
    /// <summary>
    /// Параметры метода расчета: группа параметров, сохраняемая вместе с входными данными задачи
    /// и восстанавливаемая через <see cref="ElementGenerator"/>
    /// </summary>
    public class CalcMethodOptions : ParameterGroup
    {
        public CalcMethodOptions(string id, string label = null)
            : base(id, label)
        {
        }

        /// <summary>
        /// Всегда записывает системный тип: параметры метода восстанавливаются своим классом
        /// (AlgLib, LogMDM, ...) под общим именем элемента
        /// </summary>
        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            var xResult = base.DerivedSerializeToXml(xRoot, options, fileInfo);
            xResult.SetAttributeValue("SystemAssembly", SystemType.Assembly.GetName().Name);
            xResult.SetAttributeValue("SystemType", SystemType.FullName);
            return xResult;
        }
    }
}
