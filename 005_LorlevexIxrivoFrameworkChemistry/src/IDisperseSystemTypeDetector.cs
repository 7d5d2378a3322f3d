namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Обнаружение типа дисперсной системы
    /// </summary>
    public interface IDisperseSystemTypeDetector
    {
        /// <summary>
        /// Определяет тип дисперсной системы
        /// </summary>
        /// <param name="productType">Объект</param>
        /// <returns>Тип дисперсной системы</returns>
        DisperseSystemType Detect(ProductType productType);
    }
}
