/*
 * Classifies a product type's disperse system. It sums each component's part per phase in a
 * dictionary, then branches on how many distinct phases were found and how their totals compare. A
 * single phase can still give Emulsion or Melt when exactly two components share it. Two phases
 * give Aerosol, Emulsion or Suspension, and three or more give Complex. Every unmatched case falls
 * back to None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.Ixrivo.Framework.Mathematics;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Обнаружение типа дисперсной системы
    /// </summary>
    internal class BasicDisperseSystemTypeDetector : IDisperseSystemTypeDetector
    {
        /// <summary>
        /// Определяет тип дисперсной системы
        /// </summary>
        /// <param name="productType">Объект</param>
        /// <returns>Тип дисперсной системы</returns>
        public DisperseSystemType Detect(ProductType productType)
        {
            // Словарь по количеству фаз
            var phaseCounter = new Dictionary<Phase, double>();

            foreach (var component in productType)
            {
                Phase phase = component.Phase;
                if (phase == null)
                {
                    // A component without a phase is skipped; the components after it are still counted.
                    continue;
                }
                if (!phaseCounter.ContainsKey(phase))
                {
                    // Parts are read with the second argument false, while BasePhaseDetector
                    // passes true. Phase equality and hashing go by Id, so distinct Phase
                    // instances with one Id add into a single total.
                    phaseCounter.Add(phase, productType.GetPart(component, false));
                }
                else
                {
                    phaseCounter[phase] = phaseCounter[phase] + productType.GetPart(component, false);
                }
            }

            bool hasGasPhase    = phaseCounter.ContainsKey(Phases.Gas);
            bool hasLiquidPhase = phaseCounter.ContainsKey(Phases.Liquid);
            bool hasSolidPhase  = phaseCounter.ContainsKey(Phases.Solid);

            if (phaseCounter.Count == 1)
            {
                // В смеси присутствует одна фаза

                if (hasLiquidPhase)
                {
                    // Жидкость
                    // 0 - жидкость
                    // 1 - эмульсия
                    int count = productType.Count(c => c.Phase == Phases.Liquid);
                    // This counts liquid components, not phases. Exactly two gives Emulsion, while
                    // one, three or more end as None.
                    if (count == 2) return DisperseSystemType.Emulsion;
                }
                else if (hasSolidPhase)
                {
                    // Твёрдое тело
                    // 0 - твёрдое тело
                    // 1 - расплав
                    int count = productType.Count(c => c.Phase == Phases.Solid);
                    // Melt needs all three conditions: exactly two solid components, a continuous
                    // product, and a solid total that MathHelper.AEquals does not match to 0.0.
                    if (count == 2 && productType.IsContinous() && !MathHelper.AEquals(phaseCounter[Phases.Solid], 0.0, 0.0))
                    {
                        return DisperseSystemType.Melt;
                    }
                }

                return DisperseSystemType.None;
            }
            else if (phaseCounter.Count == 2)
            {
                // В смеси присутствовуют две фазы

                if (hasGasPhase)
                {
                    // With two phases and gas among them, the other phase's total is compared with
                    // this gas total.
                    double gas = phaseCounter[Phases.Gas];

                    // Газ - жидкость (аэрозоль)
                    if (hasLiquidPhase && phaseCounter[Phases.Liquid] < gas)
                    {
                        // Example: liquid 0.2 and gas 0.8 give Aerosol here. Liquid 0.8 and gas
                        // 0.2 fail both Aerosol tests and reach Emulsion below.
                        return DisperseSystemType.Aerosol;
                    }

                    // Газ - твёрдое тело (аэрозоль)
                    if (hasSolidPhase && phaseCounter[Phases.Solid] < gas)
                    {
                        return DisperseSystemType.Aerosol;
                    }

                    // Жидкость - газ (эмульсия)
                    if (hasLiquidPhase && phaseCounter[Phases.Liquid] > gas)
                    {
                        // A liquid total equal to the gas total, or a solid total not below it,
                        // matches no test and ends as None.
                        return DisperseSystemType.Emulsion;
                    }
                }
                else if (hasSolidPhase)
                {
                    // Твёрдое тело - жидкость (суспензия)
                    if (hasLiquidPhase && phaseCounter[Phases.Solid] < phaseCounter[Phases.Liquid])
                    {
                        // Suspension needs the solid total to be strictly smaller. Solid 0.7 with
                        // liquid 0.3, or an equal split, ends as None.
                        return DisperseSystemType.Suspension;
                    }
                }
            }
            else if (phaseCounter.Count > 2)
            {
                // В смеси присутствовуют больше двух фаз
                return DisperseSystemType.Complex;
            }

            // Two-phase cases that match no test reach this line, and so does a product whose
            // components all lack a phase, since the counter is then empty.
            return DisperseSystemType.None;
        }
    }
}
