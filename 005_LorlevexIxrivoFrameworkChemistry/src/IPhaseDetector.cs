namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Обнаружение фазового состояния объекта
    /// </summary>
    public interface IPhaseDetector
    {
        /// <summary>
        /// Определяет фазовое состояние объекта
        /// </summary>
        /// <param name="productType">Объект</param>
        /// <returns>Фазовое состояние</returns>
        Phase Detect(ProductType productType);
    }
}
