#region using


#endregion

namespace Lorlevex.Ixrivo.Framework.Base.Info
{
    /// <summary>
    /// Географические координаты.
    /// </summary>
    public class GeoCoords : Element
    {
        #region Constructors (1) 

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="label">Название.</param>
        public GeoCoords(string id = null, string label = null)
            : base(id, label)
        {
        }

        #endregion Constructors 

        #region Properties (2) 

        /// <summary>
        /// Широта.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Долгота.
        /// </summary>
        public double Longitude { get; set; }

        #endregion Properties 
    }
}
