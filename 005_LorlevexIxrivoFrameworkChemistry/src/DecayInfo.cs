/*
 * Pairs a numeric value with the child nuclide's isomeric state, which defaults to zero when
 * omitted.
 */
namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    public class DecayInfo
    {
        public readonly int IsomericStateOfChildNuclide;

        /// <summary>
        /// Internal and not readonly, so code in this assembly can change it after construction.
        /// </summary>
        internal double Value;

        public DecayInfo(double value, int isomericStateOfChildNuclide = 0)
        {
            Value = value;
            IsomericStateOfChildNuclide = isomericStateOfChildNuclide;
        }
    }
}
