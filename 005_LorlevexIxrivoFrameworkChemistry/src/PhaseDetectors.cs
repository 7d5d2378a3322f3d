using Lorlevex.Ixrivo.Framework.Chemistry;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Детекторы фаз
    /// </summary>
    public static class PhaseDetectors
    {
        /// <summary>
        /// Детектор на основе фазового состояния составляющих 
        /// </summary>
        public static IPhaseDetector Base = new BasePhaseDetector();
    }
}
