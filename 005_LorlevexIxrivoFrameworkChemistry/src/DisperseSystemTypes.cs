using Lorlevex.Ixrivo.Framework.Chemistry;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Реализации типов дисперсных систем
    /// </summary>
    public static class DisperseSystemTypes
    {
        /// <summary>
        /// Стандартный детектор
        /// </summary>
        public static IDisperseSystemTypeDetector Default = new BasicDisperseSystemTypeDetector();
    }
}
