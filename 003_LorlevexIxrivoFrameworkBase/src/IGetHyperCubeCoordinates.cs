using System.Collections.Generic;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// интерфейс для обозначения места привязки дополнительных условий
    /// обеспечивает функцию динамических дополнительных условий создания элементов в XML-файле расчетного модуля
    /// </summary>
    public interface IGetHyperCubeCoordinates
    {
        /// <summary>
        /// Coordinates attached to an element for the dynamic additional conditions used when
        /// creating elements from XML.
        /// </summary>
        IEnumerable<HyperCubeCoordinate> HyperCubeCoordinates { get; }
    }
}
