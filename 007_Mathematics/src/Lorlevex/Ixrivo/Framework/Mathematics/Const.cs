using System;

namespace Lorlevex.Ixrivo.Framework.Mathematics {
    /// <summary>
    /// Constants. <see cref="http://physics.nist.gov/cuu/Constants/index.html" />
    /// </summary>
    public static class Const {
        /// <summary>
        /// объём 1 моля идеального газа при нормальных условиях. дм³/моль.
        /// <see cref="http://ru.wikipedia.org/wiki/Литр_на_моль" />
        /// </summary>
        public const double Vm = 22.41399639; // LtrPerMole

        /// <summary>
        /// универсальная газовая постоянная
        /// <para>R = Na * k</para>
        /// <para>k — постоянная Больцмана</para>
        /// <para>Na — число Авогадро</para>
        /// </summary>
        public const double R = 8314.51;

        /// <summary>
        /// Pressure in Pa (one standard atmosphere), paired with NormalK as the reference state.
        /// </summary>
        public const double NormalP = 101325; // Pa
        /// <summary>
        /// A reference temperature in kelvin; it is not 273.15, so keep this in mind where it is
        /// paired with Vm.
        /// </summary>
        public const double NormalK = 298; // K

        /// <summary>
        /// Elementary charge in coulombs.
        /// </summary>
        public const double E = 1.6021892e-19; // C

        /// <summary>
        /// Electron mass: the same quantity in kg, in atomic mass units and as rest energy in MeV.
        /// </summary>
        public const double Me = 9.109534e-31; // Kg
        public const double MeAem = 0.00054858026; // AEM
        public const double Mec2 = 0.5110034; // MeV

        public const double Mp = 1.6726485e-27; // Kg
        public const double MpAem = 1.00727647; // AEM
        public const double Mpc2 = 938.2796; // MeV

        public const double Mn = 1.6749543e-27; // Kg
        public const double MnAem = 1.008665012; // AEM
        public const double Mnc2 = 939.5731; // MeV

        /// <summary>
        /// Planck constant in J·s.
        /// </summary>
        public const double H = 6.626176e-34; // J * s

        /// <summary>
        /// Atomic mass unit in kg; the AEM constants are multiples of it.
        /// </summary>
        public const double Aem = 1.6605655e-27; // Kg

        public const double C = 299792458; // m/sec

        /// <summary>
        /// Avogadro constant
        /// </summary>
        public const double Na = 6.022141292727273e+23;

        /// <summary>
        /// Faraday constant
        /// </summary>
        public const double F = 96484.56;

        /// <summary>
        /// Plain scale factors for unit conversion.
        /// </summary>
        public const double Thousand = 1e3;
        public const double Million = 1e6;
        public const double Milliard = 1e9;

        // --------------------------------------------------------------

        /// <summary>
        /// Utility constants.
        /// </summary>
        public static class Util {
            /// <summary>
            /// Absolute tolerance that AEquals falls back to and relative factor that REquals uses.
            /// </summary>
            public const double Epsilon = 1e-14;
            public static readonly double Log2 = Math.Log(2);
            public static readonly int LogIndentStep = 4;
        }
    }


}
