/*
 * Maps a CompoundsModel entity keyed by IsoCompId, with an optional Comment and UnitTypeId and a
 * required HCCoord string. It also holds the collection side of FK_IsoComp_0, which lists the
 * IsoComp rows referencing it. HCCoord is the one required string among these entities, so its
 * setter and the factory reject null while the other strings accept it.
 */
using System;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM {
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="IsoCompDescription")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class IsoCompDescription : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int IsoCompId {
            get {
                return this._IsoCompId;
            }
            set {
                // Re-assigning the same id skips both notifications.
                if ((this._IsoCompId != value)) {
                    this.ReportPropertyChanging("IsoCompId");
                    this._IsoCompId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsoCompId");
                }
            }
        }
        private int _IsoCompId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Comment {
            get {
                return this._Comment;
            }
            set {
                // The true argument lets SetValidValue accept null, and each write is reported
                // even when unchanged.
                this.ReportPropertyChanging("Comment");
                this._Comment = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Comment");
            }
        }
        private string _Comment;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> UnitTypeId {
            get {
                return this._UnitTypeId;
            }
            // This optional integer has no equality check, so every write, null included, is
            // reported.
            set {
                this.ReportPropertyChanging("UnitTypeId");
                this._UnitTypeId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("UnitTypeId");
            }
        }
        private Nullable<int> _UnitTypeId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string HCCoord {
            get {
                return this._HCCoord;
            }
            set {
                this.ReportPropertyChanging("HCCoord");
                this._HCCoord = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("HCCoord");
            }
        }
        private string _HCCoord;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_IsoComp_0", "IsoComp")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<IsoComp> IsoComp {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<IsoComp>("CompoundsModel.FK_IsoComp_0", "IsoComp");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<IsoComp>("CompoundsModel.FK_IsoComp_0", "IsoComp", value);
                }
            }
        }
        #region Methods
        /// <summary>
        /// Create a new IsoCompDescription object.
        /// </summary>
        /// <param name="isoCompId">Initial value of the IsoCompId property.</param>
        /// <param name="hCCoord">Initial value of the HCCoord property.</param>
        public static IsoCompDescription CreateIsoCompDescription(int isoCompId, string hCCoord) {
            // HCCoord is required, so CreateIsoCompDescription(4, null) throws in the HCCoord
            // assignment. By then IsoCompId has already been set to 4 on an object that is never
            // returned.
            IsoCompDescription isoCompDescription = new IsoCompDescription();
            isoCompDescription.IsoCompId = isoCompId;
            isoCompDescription.HCCoord = hCCoord;
            return isoCompDescription;
        }
        #endregion
    }
}
