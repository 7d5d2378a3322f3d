namespace Lorlevex.TDModule.Equilibrium
{
  /// <summary>
  /// Перечисление типов переменных процесса
  /// </summary>
  public enum VariableType
  {
    /// <summary>
    /// Температура
    /// </summary>
    Temperature,
    /// <summary>
    /// Давление
    /// </summary>
    Pressure,
    /// <summary>
    /// Количественный критерий
    /// </summary>
    Quantity
  }
}
