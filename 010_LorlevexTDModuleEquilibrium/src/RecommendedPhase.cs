using System.IO;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.Ixrivo.Framework.Util;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TDModule.Equilibrium
{
    /// <summary>
    /// Указатель на фазу и её термодинамические параметры при предельном значении
    /// </summary>
    public struct RecommendedPhase : IXmlSerializable
    {
        /// <summary>
        /// Фаза системы
        /// </summary>
        public string TeddyPhase;
        /// <summary>
        /// Формула соединения
        /// </summary>
        public string Formula;
        /// <summary>
        /// id вещества в базе TeDy Server
        /// </summary>
        public int TeddySubstanceId;
        /// <summary>
        /// Нижняя граница температуры
        /// </summary>
        public double Tmin;
        /// <summary>
        /// Верхняя граница температуры
        /// </summary>
        public double Tmax;
        /// <summary>
        /// Значение температуры в базовой точке
        /// </summary>
        public double Tx;
        /// <summary>
        /// Значение энергии Гиббса в базовой точке
        /// </summary>
        public double Gx;
        
        /// <summary>
        /// Сериализовать объект в формат XML (конфигурационный файл)
        /// </summary>
        /// <param name="options">Дополнительные параметры</param>
        /// <param name="fileInfo">Ссылка на конфигурационный файл которой нужно заполнить</param>
        /// <returns>XElement сериализованного объекта</returns>
        public System.Xml.Linq.XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            // The element is named after the runtime type, so it always reads RecommendedPhase;
            // attribute names below differ from field names ("TeDyPhase", "TedySubstanceId"), and
            // any reader must match these exact spellings.
            XElement xElement = new XElement(this.GetType().Name);
            // XAttribute rejects a null value, so TeddyPhase and Formula must be set before
            // serializing; as a struct, default instances leave both strings null.
            xElement.Add(new XAttribute("TeDyPhase", TeddyPhase));
            xElement.Add(new XAttribute("Formula", Formula));
            xElement.Add(new XAttribute("TedySubstanceId", TeddySubstanceId));
            // Doubles are written through XAttribute's own conversion, which is
            // culture-independent, so files round-trip across locales.
            xElement.Add(new XAttribute("Tmin", Tmin));
            xElement.Add(new XAttribute("Tmax", Tmax));
            xElement.Add(new XAttribute("Tx", Tx));
            xElement.Add(new XAttribute("Gx", Gx));

            return xElement;
        }
        /// <summary>
        /// Заполнить объект на основании данных в XML формате
        /// </summary>
        /// <param name="xElement">XElement из которого необходимо заполнить</param>
        /// <param name="file">ссылка на конфигурационный файл при десериализации</param>
        /// <returns>Удачно ли прошла десериализация</returns>
        public bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            // Always reports failure and leaves every field untouched; none of the written
            // attributes are read back here.
            return false;
        }
    }
}
