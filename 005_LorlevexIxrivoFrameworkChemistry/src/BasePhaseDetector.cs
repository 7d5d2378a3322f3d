/*
 * Chooses one phase for a product type. A discrete product is always solid. Otherwise the phase
 * follows the product's disperse system type, and a suspension is settled by comparing the summed
 * parts of its solid and liquid components.
 */
using System.Linq;
using Lorlevex.Ixrivo.Framework.Chemistry;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    internal class BasePhaseDetector : IPhaseDetector
    {
        public Phase Detect(ProductType productType)
        {
            // This check runs before the disperse system type is read, so a discrete product is
            // Solid even if its type says Aerosol.
            if (productType.ProductForm == ProductForm.Discrete)
            {
                return Phases.Solid;
            }

            switch (productType.DisperseSystemType)
            {
                case DisperseSystemType.Aerosol:
                    return Phases.Gas;
                case DisperseSystemType.Suspension:
                    {
                        // Sums the parts of the solid (liquid) components, each component once, by
                        // instance: components with one Id in other phases are not counted twice.
                        double solid = productType.Where(c => c.Phase == Phases.Solid).Sum(c => productType.GetPart(c, true));
                        double liquid = productType.Where(c => c.Phase == Phases.Liquid).Sum(c => productType.GetPart(c, true));
                        // Null means there is no solid or liquid share to weigh. Otherwise a tie
                        // goes to Solid: 0.5 against 0.5 gives Solid, and 0.3 against 0.7 gives
                        // Liquid.
                        if (solid == 0.0 && liquid == 0.0) return null;
                        return (solid >= liquid) ? Phases.Solid : Phases.Liquid;
                    }
                case DisperseSystemType.Emulsion:
                    return Phases.Liquid;
                case DisperseSystemType.Melt:
                    return Phases.Solid;
                // None, Complex and any other value leave the phase undetermined.
                default:
                    return null;
            }
        }
    }
}
