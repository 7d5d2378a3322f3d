/*
 * Defines three physical quantities: mass density, energy and radioactivity. Each has its units as
 * ScaledUnit instances whose factor is the value of one unit in the quantity's standard unit. Each
 * class keeps a private static instance that its units point back to as their Quantity.
 * StandardUnit returns the unit whose factor is 1.
 */
namespace Lorlevex.Ixrivo.Framework.Base.Units.Quantities
{
    /// <summary>
    /// Массовая плотность (стандартная единица - кг/м3)
    /// </summary>
    public class MassDensity : Quantity
    {
        /// <summary>
        /// Self must stay above the unit fields, because static initializers run in textual order
        /// and a unit declared earlier would get a null Quantity.
        /// </summary>
        private static readonly MassDensity Self = new MassDensity();
        public static readonly IUnit KiloGramPerCubicMeter = new ScaledUnit(Self, "kg/m3", 1);
        /// <summary>
        /// Converting to the standard unit multiplies by the factor and converting back divides by
        /// it, so 2.5 g/cm3 becomes 2500 kg/m3.
        /// </summary>
        public static readonly IUnit GramPerCubicCentiMeter = new ScaledUnit(Self, "g/cm3", 1000);
        public static readonly IUnit KiloGramPerLiter = new ScaledUnit(Self, "kg/l", 1000);

        public override IUnit StandardUnit { get { return KiloGramPerCubicMeter; } }

        public override string RuName { get { return "Массовая плотность"; } }
    }

    /// <summary>
    /// Энергия (стандартная единица - Дж)
    /// </summary>
    public class Energy : Quantity
    {
        private static readonly Energy Self = new Energy();
        public static readonly IUnit Joule = new ScaledUnit(Self, "J", 1);
        public static readonly IUnit ElectronVolt = new ScaledUnit(Self, "eV", 1.602176634e-19);

        public override IUnit StandardUnit { get { return Joule; } }

        public override string RuName { get { return "Энергия"; } }
    }

    /// <summary>
    /// Радиоактивность (стандартная единица - Бк)
    /// </summary>
    public class Activity : Quantity
    {
        private static readonly Activity Self = new Activity();
        public static readonly IUnit Becquerel = new ScaledUnit(Self, "Bq", 1);
        /// <summary>
        /// A Measure&lt;Activity&gt; built from 2 Ci stores 7.4e10, which GetAmount(Becquerel)
        /// returns unchanged.
        /// </summary>
        public static readonly IUnit Curie = new ScaledUnit(Self, "Ci", 3.7e10);

        public override IUnit StandardUnit { get { return Becquerel; } }

        public override string RuName { get { return "Радиоактивность"; } }
    }
}
