namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Концепция физического состояния материи
    /// </summary>
    public interface IPhase
    {
        /// <summary>
        /// Физическое состояние
        /// </summary>
        Phase Phase { get; }
    }
}
