/*
 * Maps a CompoundsModel entity keyed by the triple IsoCompId, Z and ALvl, holding an optional Part
 * double and a single reference to IsoCompDescription through FK_IsoComp_0. IsoCompDescription is
 * keyed by IsoCompId alone and exposes the other end of that association as a collection. One
 * description can therefore be linked to many IsoComp rows. Key setters skip notifications for
 * unchanged values, while Part reports every write.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM {
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="IsoComp")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class IsoComp : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int IsoCompId {
            get {
                return this._IsoCompId;
            }
            set {
                if ((this._IsoCompId != value)) {
                    this.ReportPropertyChanging("IsoCompId");
                    this._IsoCompId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("IsoCompId");
                }
            }
        }
        private int _IsoCompId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int Z {
            get {
                return this._Z;
            }
            set {
                // The equality guard means writing back the current Z raises no change events.
                if ((this._Z != value)) {
                    this.ReportPropertyChanging("Z");
                    this._Z = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Z");
                }
            }
        }
        private int _Z;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int ALvl {
            get {
                return this._ALvl;
            }
            set {
                // Writing back the current ALvl is likewise silent; only a differing value reaches
                // the tracker.
                if ((this._ALvl != value)) {
                    this.ReportPropertyChanging("ALvl");
                    this._ALvl = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ALvl");
                }
            }
        }
        private int _ALvl;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Part {
            get {
                return this._Part;
            }
            // There is no guard, so each assignment of Part, null included, is reported.
            set {
                this.ReportPropertyChanging("Part");
                this._Part = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Part");
            }
        }
        private Nullable<double> _Part;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_IsoComp_0", "IsoCompDescription")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public IsoCompDescription IsoCompDescription {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<IsoCompDescription>("CompoundsModel.FK_IsoComp_0", "IsoCompDescription").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<IsoCompDescription>("CompoundsModel.FK_IsoComp_0", "IsoCompDescription").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<IsoCompDescription> IsoCompDescriptionReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<IsoCompDescription>("CompoundsModel.FK_IsoComp_0", "IsoCompDescription");
            }
            set {
                // Null is ignored; a non-null reference is attached with
                // InitializeRelatedReference when a deserialized graph is rebuilt.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<IsoCompDescription>("CompoundsModel.FK_IsoComp_0", "IsoCompDescription", value);
                }
            }
        }
        #region Methods
        /// <summary>
        /// Create a new IsoComp object.
        /// </summary>
        /// <param name="isoCompId">Initial value of the IsoCompId property.</param>
        /// <param name="z">Initial value of the Z property.</param>
        /// <param name="aLvl">Initial value of the ALvl property.</param>
        public static IsoComp CreateIsoComp(int isoCompId, int z, int aLvl) {
            // Sets the three key parts in order. For example, CreateIsoComp(5, 8, 16) gives
            // IsoCompId 5, Z 8 and ALvl 16, with Part and IsoCompDescription left null.
            IsoComp isoComp = new IsoComp();
            isoComp.IsoCompId = isoCompId;
            isoComp.Z = z;
            isoComp.ALvl = aLvl;
            return isoComp;
        }
        #endregion
    }
}
