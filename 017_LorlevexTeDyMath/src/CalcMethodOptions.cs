using System.IO;
using System.Linq;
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
        /// (AlgLib, LogMDM, ...) под общим именем элемента; значения параметров - дочерними элементами
        /// </summary>
        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            var xResult = base.DerivedSerializeToXml(xRoot, options, fileInfo);
            xResult.SetAttributeValue("SystemAssembly", SystemType.Assembly.GetName().Name);
            xResult.SetAttributeValue("SystemType", SystemType.FullName);
            foreach (var parameter in this)
                xResult.Add(parameter.SerializeToXml());
            return xResult;
        }

        /// <summary>
        /// Считывает (и удаляет из XML) значения параметров по их Id
        /// </summary>
        protected override bool DerivedSetDataByXml(XElement xRoot, FileInfo file = null)
        {
            Parameter parameter;
            foreach (var xParameter in xRoot.Elements().ToList())
                if (TryGetValue((string)xParameter.Attribute("Id"), out parameter) && parameter.SetValue((string)xParameter.Attribute("Value")))
                    xParameter.Remove();
            return base.DerivedSetDataByXml(xRoot, file);
        }
    }
}
