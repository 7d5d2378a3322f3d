using System;

namespace Lorlevex.Ixrivo.Framework.Base.Units
{
    /// <summary>
    /// Единица измерения физической величины
    /// </summary>
    public interface IUnit
    {
        /// <summary>
        /// Физическая величина, которую измеряет единица
        /// </summary>
        IQuantity Quantity { get; }

        /// <summary>
        /// Обозначение единицы (например, "g/cm3")
        /// </summary>
        string Symbol { get; }

        /// <summary>
        /// Перевод значения из данной единицы в стандартную единицу величины
        /// </summary>
        Func<double, double> AmountToStandardUnitConverter { get; }

        /// <summary>
        /// Перевод значения из стандартной единицы величины в данную единицу
        /// </summary>
        Func<double, double> AmountFromStandardUnitConverter { get; }
    }

    /// <summary>
    /// Физическая величина
    /// </summary>
    public interface IQuantity
    {
        /// <summary>
        /// Стандартная (СИ) единица величины
        /// </summary>
        IUnit StandardUnit { get; }

        /// <summary>
        /// Название величины на русском языке
        /// </summary>
        string RuName { get; }
    }

    /// <summary>
    /// Базовый класс физической величины; строковое представление - имя типа величины
    /// (по нему XmlHelper.TryParse находит величину в записи "Величина:единица").
    /// </summary>
    public abstract class Quantity : IQuantity
    {
        public abstract IUnit StandardUnit { get; }

        public abstract string RuName { get; }

        public override string ToString()
        {
            return GetType().Name;
        }
    }

    /// <summary>
    /// Единица, отличающаяся от стандартной единицы величины множителем
    /// </summary>
    internal sealed class ScaledUnit : IUnit
    {
        private readonly double _factor;

        /// <param name="quantity">величина</param>
        /// <param name="symbol">обозначение</param>
        /// <param name="factor">значение одной единицы в стандартных единицах</param>
        public ScaledUnit(IQuantity quantity, string symbol, double factor)
        {
            Quantity = quantity;
            Symbol = symbol;
            _factor = factor;
        }

        public IQuantity Quantity { get; private set; }

        public string Symbol { get; private set; }

        public Func<double, double> AmountToStandardUnitConverter { get { return amount => amount * _factor; } }

        public Func<double, double> AmountFromStandardUnitConverter { get { return amount => amount / _factor; } }

        public override string ToString()
        {
            return Symbol;
        }
    }

    /// <summary>
    /// Значение физической величины <typeparamref name="TQuantity"/>, хранимое в стандартных единицах
    /// </summary>
    public class Measure<TQuantity> where TQuantity : IQuantity
    {
        private readonly double _standardAmount;

        /// <param name="amount">значение</param>
        /// <param name="unit">единица, в которой задано значение</param>
        public Measure(double amount, IUnit unit)
        {
            _standardAmount = unit.AmountToStandardUnitConverter(amount);
        }

        /// <summary>
        /// Значение в заданной единице
        /// </summary>
        public double GetAmount(IUnit unit)
        {
            return unit.AmountFromStandardUnitConverter(_standardAmount);
        }
    }
}
