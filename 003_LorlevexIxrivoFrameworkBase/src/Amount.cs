/*
 * Holds a flow's mass, volume and density. Volume and density can each be an input or be derived
 * from mass and the other one. IsVolumeDefined and IsDensityDefined mark which values are inputs,
 * and two private "actual" flags mark whether a derived value is already cached. Setters store
 * inputs and clear the stale derived value. Getters compute a missing value lazily on read. Every
 * change, including a lazy computation inside a getter, raises PropertyChanged with the property
 * name.
 */
using System.ComponentModel;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Представляет мощность потока
    /// </summary>
    /// <example>
    /// var amounts =  from v in wires.ChildGroups.SelectMany(groups => groups.Value)
    ///                select v.Amount;
    /// return
    /// new Amount(
    ///     amounts.Sum(val => val.Mass),
    ///     amounts.Sum(val => val.Volume));
    /// </example>
    public class Amount : INotifyPropertyChanged
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="massKg">Масса, кг</param>
        /// <param name="volumeCubicMeter">Объём, кубометры</param>
        /// <param name="density">Плотность</param>
        public Amount(double massKg, double? volumeCubicMeter, double? density=null) 
        {
            // This goes through the Mass setter, so a negative mass is ignored and Mass stays 0.
            // Volume and density below are written straight to the fields and raise no events.
            Mass = massKg;
            if (volumeCubicMeter.HasValue)
            {
                this.IsVolumeDefined = true;
                this._volume = volumeCubicMeter;
            }

            if (density.HasValue)
            {
                this.IsDensityDefined = true;
                this._density = density;
            }
        }

        private double _mass;
        private double? _volume;
        private double? _density;

        private bool _densityIsActual = false;
        private bool _volumeIsActual = false;

        /// <summary>Масса, кг</summary>
        public double Mass
        {
            get
            {
                return this._mass;
            }
            set
            {
                // Negative values are dropped silently, with no exception and no event.
                if (value >= 0)
                {
                    this._mass = value; 
                    // Only derived quantities are invalidated here. An input volume or density
                    // keeps its value when mass changes.
                    if (this.IsDensityDefined == false)
                    {
                        this._densityIsActual = false;
                    }
                    if (this.IsVolumeDefined == false)
                    {
                        this._volumeIsActual = false;
                    }
                    this.OnMassChanged();
                }
            }
        }

        /// <summary>
        /// Объём, метры кубические.
        /// </summary>
        public double? Volume
        {
            get 
            {
                // Volume is computed only when it is not an input but density is. For example,
                // Mass 10 and density 2 give volume 5, which is cached until mass or density
                // changes. This getter can raise PropertyChanged.
                if (!this.IsVolumeDefined && this.IsDensityDefined && this._volumeIsActual == false)
                {
                    this._volume = (this.Mass / this._density);
                    this._volumeIsActual = true;
                    this.OnVolumeChanged();
                }

                return this._volume;
            }
            set 
            {
                // Null does not store null. It only clears the input flag and the cache, so volume
                // can be derived from density again.
                if (value != null)
                {
                    if (value >= 0)
                    {
                        this.IsVolumeDefined = true;
                        this._volume = value; 
                        // A new input volume makes any derived density stale, so it is recomputed
                        // on the next read.
                        if (this.IsDensityDefined == false)
                        {
                            this._densityIsActual = false;
                        }
                        this.OnVolumeChanged();
                    }
                }
                else
                {
                    this.IsVolumeDefined = false;
                    this._volumeIsActual = false;
                }
            }
        }

        /// <summary>
        /// Возвращает или задаёт плотность
        /// </summary>
        public double? Density
        {
            get
            {
                // For example, Mass 10 with input volume 4 gives density 2.5. A zero volume gives
                // infinity, or NaN when mass is also 0. When both volume and density are inputs,
                // neither is recomputed, and the values are returned exactly as given.
                if (!this.IsDensityDefined && this.IsVolumeDefined && this._densityIsActual == false)
                {
                    this._density = (this.Mass / this.Volume);
                    this._densityIsActual = true;
                    this.OnDensityChanged();
                }

                return this._density;
            }

            set 
            {
                if (value != null)
                {
                    if (value >= 0)
                    {
                        this._density = value;
                        // A new input density makes any derived volume stale.
                        if (this.IsVolumeDefined == false)
                        {
                            this._volumeIsActual = false;
                        }
                        this.IsDensityDefined = true;
                        this.OnDensityChanged();
                    }
                }
                else
                {
                    // After null, density is derived as mass over volume on the next read, if
                    // volume is an input.
                    this.IsDensityDefined = false;
                    this._densityIsActual = false;
                }
            }
        }

        /// <summary>Входной параметр объём.</summary>
        public bool IsVolumeDefined { get; private set; }

        /// <summary>Входной параметр плотность</summary>
        public bool IsDensityDefined { get; private set; }

        /// <summary>Вызывает событие изменения параметра</summary>
        protected virtual void OnVolumeChanged()
        {
            this.OnPropertyChanged("Volume");
        }

        /// <summary>Вызывает событие изменения параметра</summary>
        protected virtual void OnMassChanged()
        {
            this.OnPropertyChanged("Mass");    
        }

        /// <summary>Вызывает событие изменения параметра</summary>
        protected virtual void OnDensityChanged()
        {
            this.OnPropertyChanged("Density");
        }

        /// <summary>ToString</summary>
        public override string ToString()
        {
            // Reading Volume and Density here can trigger their lazy computation and so raise
            // PropertyChanged.
            return string.Format("масса={0}, объём={1}, плотность={2}", this.Mass, this.Volume, this.Density);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is simply not raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
