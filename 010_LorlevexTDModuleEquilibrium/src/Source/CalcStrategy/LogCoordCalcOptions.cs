/*
 * Declares the tunable settings of a calculation method as named scalar options. Each is built
 * with an identifier, a label taken from the localized resources and a default value. The
 * constructor then registers all of them with the inherited options collection through Add.
 * Callers read the values through the public properties. The private setters keep each property
 * pointing at the instance that was registered.
 */
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TeDy.Math;
using Lorlevex.TDModule.Equilibrium.Properties;

namespace Lorlevex.TDModule.Equilibrium.Source.CalcStrategy
{
    public class LogCoordCalcOptions : CalcMethodOptions
    {
        /// <summary>
        /// Both arguments go straight to the base constructor; label stays null unless a caller
        /// supplies one.
        /// </summary>
        public LogCoordCalcOptions(string id = "LogMDMOptions", string label = null)
            : base(id, label)
        {
            Ex = new PScalar<double>("Ex", Resources.ExFactor) { Value = 0.005 };
            Eyf = new PScalar<double>("Eyf", Resources.EyfFactor) { Value = 1e-9 };
            Eyl = new PScalar<double>("Eyl", Resources.EylFactor) { Value = 1e-4 };
            T = new PScalar<double>("T", Resources.TFactor) { Value = 1 };
            A = new PScalar<double>("A", Resources.AFactor) { Value = 1 };
            G = new PScalar<double>("G", Resources.GFactor) { Value = 1.3 };
            B = new PScalar<double>("B", Resources.BFactor) { Value = 0.8 };
            MaxIterCount = new PScalar<int>("MaxIterCount", Resources.MaxIterCount) { Value = 30000 };
            // The defaults put Ka at 1.01 and Kb at 0.99, one step either side of 1.
            Ka = new PScalar<double>("Ka", Resources.KaFactor) { Value = 1.01 };
            Kb = new PScalar<double>("Kb", Resources.KbFactor) { Value = 0.99 };
            Npoints = new PScalar<int>("Npoints", Resources.Npoints) { Value = 20 };
            // A new option created above must also be listed here, or it never reaches the base
            // collection.
            Add(Ex, Eyf, Eyl, T, A, G, B, MaxIterCount, Ka, Kb, Npoints);
        }
 
        public PScalar<double> Ex { get; private set; }
        public PScalar<double> Eyf { get; private set; }
        public PScalar<double> Eyl { get; private set; }
        public PScalar<double> T { get; private set; }
        public PScalar<double> A { get; private set; }
        public PScalar<double> G { get; private set; }
        public PScalar<double> B { get; private set; }
        public PScalar<int> MaxIterCount { get; private set; }
        public PScalar<double> Ka { get; private set; } // максимальное Ka
        public PScalar<double> Kb { get; private set; }// минимальное Ка
        public PScalar<int> Npoints { get; private set; }// количество точек
    }
}
