namespace Lorlevex.TeDy
{
  public static class Util
  {
    /// <summary>
    /// Matches the interface by short name only, so another interface named ICalcTDModule in any
    /// namespace also counts.
    /// </summary>
    public static bool IsCalcModule(this ITDModule moduleMetaData)
    {
      return moduleMetaData.GetType().GetInterface(typeof (ICalcTDModule).Name) != null;
    }
  }
}
