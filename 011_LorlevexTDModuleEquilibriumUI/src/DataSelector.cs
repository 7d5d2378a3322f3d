using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TDModule.Equilibrium.UI;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    /// <summary>
    /// Предоставляет выборку координат из источника 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DataSelector<T> : IEnumerable<KeyValuePair<double, double>>, INotifyCollectionChanged
    {
        #region Nested

        /// <summary>
        /// Делегат для осуществления выборки из элемента источника
        /// </summary>
        /// <param name="src">Элемент источника</param>
        /// <returns></returns>
        public delegate double SelectValue(T src);

        #endregion

        #region Fields
        
        /// <summary>
        /// Селектор для выборки x-координаты
        /// </summary>
        private SelectValue _selX;

        /// <summary>
        /// Селектор для выборки y-координатоы
        /// </summary>
        private SelectValue _selY;
        
        /// <summary>
        /// Источник данных
        /// </summary>
        private Collection<T> _source;
        
        #endregion

        #region Properties

        /// <summary>
        /// Селектор для выборки x-координаты
        /// </summary>
        public SelectValue SelX
        {
            // The getter returns the current delegate, which GetEnumerator calls for every
            // element.
            get { return _selX; }
            set
            {
                // Assigning a selector raises Reset, so a bound series re-enumerates with the new
                // delegate. OxyPlot picks this up on InvalidatePlot.
                _selX = value;
                // No event is raised if nothing is subscribed yet, for example before the series
                // is bound.
                if (CollectionChanged != null)
                {
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        /// <summary>
        /// Селектор для выборки y-координатоы
        /// </summary>
        public SelectValue SelY
        {
            get { return _selY; }
            set
            {
                _selY = value;
                if (CollectionChanged != null)
                {
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        /// <summary>
        /// Источник данных
        /// </summary>
        public Collection<T> Source
        {
            get { return _source; }
            set
            {
                // Replacing the source only triggers a Reset. The collection itself is not
                // watched, so items added to it later are not reported.
                _source = value;
                if (CollectionChanged != null)
                {
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        #endregion

        #region Get enumerator

        /// <summary>
        /// Получает перечислитель выбранных координат
        /// </summary>
        /// <returns>Перечислитель координат (тип KeyValuePair<double, double>, соответственно Key - значение x-координаты,
        /// Value - значение y-координаты</returns>
        public IEnumerator<KeyValuePair<double, double>> GetEnumerator()
        {
            // Evaluation is lazy and runs the selectors on each enumeration. Source, SelX and SelY
            // must all be set before the first enumeration. Every source element yields exactly
            // one pair, NaN included.
            return (from el in Source select new KeyValuePair<double, double>(SelX(el), SelY(el))).GetEnumerator();
        }

        /// <summary>
        /// Получает перечислитель выбранных координат
        /// </summary>
        /// <returns>Перечислитель координат (тип KeyValuePair<double, double>, соответственно Key - значение x-координаты,
        /// Value - значение y-координаты</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Collection changed event

        /// <summary>
        /// Событие изменения коллекции
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

    }
}
