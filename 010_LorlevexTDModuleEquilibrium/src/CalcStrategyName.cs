namespace Lorlevex.TDModule.Equilibrium
{
	/// <summary>
	/// Перечисление имен про-грамм, реа-лизу-ющих методы спу-ска для решения задачи
	/// </summary>
	public enum CalcStrategyName
	{
		/// <summary>
		/// Библиотека ALGLIB
		/// </summary>
		AlgLib,
		/// <summary>
		/// Second descent solver, chosen as an alternative to the ALGLIB one.
		/// </summary>
		LogMDM
	}
}
