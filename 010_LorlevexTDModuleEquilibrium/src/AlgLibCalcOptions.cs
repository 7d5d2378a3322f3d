/*
 * Holds the tuning settings of the AlgLib-based equilibrium optimizer as named double parameters.
 * The constructor gives each parameter an id, a localized label, usually a description, and a
 * default value. It then registers all seven with the base options container. AlgLibOptim reads
 * them when it configures minbleic and when it solves for its starting composition.
 */
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TDModule.Equilibrium.Properties;
using Lorlevex.TeDy.Math;

namespace Lorlevex.TDModule.Equilibrium
{
    public class AlgLibCalcOptions : CalcMethodOptions
    {
        public AlgLibCalcOptions(string id = "AlgLibCalcOptions", string label = null) : base(id, label)
        {
            // Step that minbleiccreatef uses to differentiate the Gibbs objective numerically,
            // because no gradient is supplied. It defaults to 3e-11.
            Diffstep = new PScalar<double>("Diffstep", Resources.DifferencingStep) { Value = 3*1e-11 };
            Epsg = new PScalar<double>("Epsg", Resources.Epsg) { Description = Resources.EpsgDescription, Value = 1e-7 };
            // Epsf and Epsx both default to zero, so by default only Epsg sets the inner stopping
            // test.
            Epsf = new PScalar<double>("Epsf", Resources.Epsf) { Description = Resources.EpsfDescription, Value = 0 };
            Epsx = new PScalar<double>("Epsx", Resources.Epsx) { Description = Resources.EpsxDescription, Value = 0 };

            Epso = new PScalar<double>("Epso", Resources.Epso) { Description = Resources.EpsoDescription, Value = 1e-7 };
            Epsi = new PScalar<double>("Psi", Resources.Epsi) { Description = Resources.EpsiDescription, Value = 1e-7 };
            // Passed as the threshold argument of rmatrixsolvels when the starting composition is
            // solved.
            Threshold = new PScalar<double>("Threshold", Resources.Threshold) { Description = Resources.ThresholdDescription, Value = 0 };
            Add(Diffstep, Epsg, Epsf, Epsx, Epso, Epsi, Threshold);
        }
        /// <summary>
        /// Шаг дифференцирования
        /// </summary>
        public PScalar<double> Diffstep { get; private set; }
        /// <summary>
        /// Точность по градиенту
        /// </summary>
        public PScalar<double> Epsg { get; private set;}
        /// <summary>
        /// Точность по функции
        /// </summary>
        public PScalar<double> Epsf { get; private set; }
        /// <summary>
        /// Точность по изменению координат
        /// </summary>
        public PScalar<double> Epsx { get; private set; }
        /// <summary>
        /// Точность по лагранжевой функции
        /// </summary>
        public PScalar<double> Epso { get; private set; }
        /// <summary>
        /// Точность по ограничениям
        /// </summary>
        public PScalar<double> Epsi { get; private set; }
        /// <summary>
        /// Порог матрицы
        /// </summary>
        public PScalar<double> Threshold { get; private set; }
    }
}
