using System;

namespace Lorlevex.Ixrivo.Framework.Base.DataSources
{
    /// <summary>
    /// Источник данных, представляющий последовательность однотипных значений
    /// </summary>
    /// <typeparam name="T">Тип значения</typeparam>
    public interface ISequenceDataSourceBase<T>
    {
        /// <summary>
        /// Событие, возникающее при изменении источника данных
        /// </summary>
        /// <remarks>
        /// Подразумевается, что при использовании этого события вызывающая сторона уже должна знать про источник данных, совершающий такие переходы состояний, 
        /// например, потому что ей был передан полный контейнер, включающий данный источник 
        /// </remarks>
        event Action<object, IElement> DataSourceChanged;

        /// <summary>
        /// Производит перечисление элементов источника данных
        /// </summary>
        /// <returns>Перечислитель с возможностью наложения данных</returns>
        ISequenceEnumerator<T> GetValueEnumerator();
    }

    /// <summary>
    /// Перечислитель с возможностью наложения выборки значений полученных данных
    /// </summary>
    /// <typeparam name="T">Тип значения</typeparam>
    public interface ISequenceEnumerator<T>
    {
        /// <summary>
        /// Сдвигает перечислитель к следующей позиции в последовательности.
        /// </summary>
        /// <returns>true, если перечислитель смог сделать шаг вперед; false, если перечислитель достиг конца последовательности, и все дальнейшие попытки шага вперед будут безуспешны.</returns>
        bool MoveNext();

        /// <summary>
        /// Получить текущее значение.
        /// </summary>
        void GetCurrent(ref T val);
    }
}
