/*
 * A substance is a discrete product type that also implements IPhase. Because its form is
 * Discrete, BasePhaseDetector returns Solid for every Substance before it looks at the disperse
 * system type. The substance carries a set of numeric properties that callers may set, and a
 * Lambda coefficient that starts at LambdaDefault. Equality and hashing defer entirely to
 * ProductType.
 */
using System;
using Lorlevex.Ixrivo.Framework.Chemistry.EDM;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Вещество
    /// </summary>
    public sealed class Substance : ProductType, IPhase
    {
        /// <summary>
        /// Создать объект вещества
        /// </summary>
        public Substance()
            : base(ProductForm.Discrete)
        {
            // Lambda has a private setter, so callers always see 30.0 unless code inside this
            // class changes it.
            Lambda = LambdaDefault;
        }

        //
        //	Molar mass (g/mol)
        //
        public double Mass          { get; set; }
        /// <summary>
        /// These properties start at 0.0 and their setters do no validation, so a zero can mean
        /// unset or a real zero.
        /// </summary>
        public double REMkm3        { get; set; }
        public double REMkg         { get; set; }
        public double DielPermittiv { get; set; }
        public double MELT          { get; set; }
        public double BP            { get; set; }
        public double SG            { get; set; }
        public double RODP          { get; set; }
        public double ROLP          { get; set; }
        public double RODS          { get; set; }
        public double ROLS          { get; set; }
        public double MAE           { get; set; }
        public double MAA0          { get; set; }
        public double MAA1          { get; set; }
        public double MAB           { get; set; }
        public double MCE           { get; set; }
        public double MCA0          { get; set; }
        public double MCA1          { get; set; }
        public double MCB           { get; set; }



        /// <summary>
        /// Lambda по умолчанию
        /// </summary>
        public const double LambdaDefault = 30.0;

        /// <summary>
        /// Коэффициент lambda
        /// </summary>
        public double Lambda { get; private set; }

        #region Перегруженные методы

        /// <summary>
        /// Сравнить объекты
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>Истина или ложь</returns>
        public override bool Equals(object obj)
        {
            // Forwards to ProductType, keeping Equals consistent with GetHashCode below.
            return base.Equals(obj);
        }

        /// <summary>
        /// Вычислить хэш-код
        /// </summary>
        /// <returns>Хэш-код объекта</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
