using System;
using System.Collections.Generic;
using System.IO;
using Lorlevex.TeDy.Base;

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

    /// <summary>
    /// Варианты задач каталога проектов (по папке на вариант: &lt;имя&gt;/&lt;имя&gt;.xml) вместе с их
    /// результатами; возвращаются только прошедшие фильтр.
    /// </summary>
    public static IEnumerable<VariantTDTask> SearchVariantInfos(DirectoryInfo directory, Func<VariantTDTask, bool> filter)
    {
      foreach (var dir in directory.GetDirectories())
      {
        var variant = VariantTDTask.Read(new FileInfo(Path.Combine(dir.FullName, dir.Name + ".xml")));
        if (variant != null && filter(variant))
          yield return variant;
      }
    }
  }
}
