/*
 * An extension method that calls ResetElementToNull on each record in a sequence of statistics
 * records.
 */
using System.Collections.Generic;

namespace Lorlevex.Ixrivo.Framework.Base
{
    public static class StatHelper
    {
        public static void ResetElement<T>(this IEnumerable<StatisticsRecord<T>> records)
          where T : IElement, System.ICloneable
        {
            foreach (var record in records)
            {
                record.ResetElementToNull();
            }
        }
    }
}
