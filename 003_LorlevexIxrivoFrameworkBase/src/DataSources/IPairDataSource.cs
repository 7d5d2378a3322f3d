using System;
using System.Collections.Generic;

namespace Lorlevex.Ixrivo.Framework.Base.DataSources
{
    /// <summary> 
    /// Источник данных, для которого ключи и значения перечисляются по отдельности
    /// </summary>
    public interface IPairDataSource<TKey, TValue> : ISequenceDataSourceBase<TValue>
    {
        /// <summary>
        /// Получает перечислитель значений и соответствующих ключей
        /// </summary>
        /// <returns>Перечислитель значений и соответствующих ключей.</returns>
        IPairEnumerator<TKey, TValue> GetPairEnumerator();
    }

    /// <summary>
    /// Перечислитель пар последовательности значений и соответствующих им ключей.
    /// </summary>
    /// <typeparam name="TKey">Тип ключа.</typeparam>
    /// <typeparam name="TValue">Тип значения.</typeparam>
    public interface IPairEnumerator<TKey, TValue> : ISequenceEnumerator<TValue>, IDisposable
    {
        /// <summary>
        /// Получает пару значение-ключ в текущей позиции перечислителя.
        /// </summary>
        /// <param name="pair">Ссылка на пару с текущим значением и ключом элемента.</param>
        void GetCurrent(ref KeyValuePair<TKey, TValue> pair);
    }
}
