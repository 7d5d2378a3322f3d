/*
 * Maps a CompoundsModel entity keyed by the pair Z and ALvl. It carries an optional name, two
 * optional integer indexes, an optional NatConc double, and a single reference to Ch through
 * association FK_Iso_0. Key setters notify the Entity Framework change tracker only on a real
 * change, while every other scalar setter notifies on each write. The Ch link has no field of its
 * own; it is read and written through the RelationshipManager, so it always reflects what the
 * tracker holds for that association.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM {
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="Iso")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Iso : EntityObject {
        /// <summary>
        /// Half of the composite key with ALvl; an Iso row is unique only by the two values
        /// together.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int Z {
            get {
                return this._Z;
            }
            set {
                // Re-assigning the current key value skips both notifications.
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
        public string IsoName {
            get {
                return this._IsoName;
            }
            set {
                this.ReportPropertyChanging("IsoName");
                // SetValidValue with true accepts null, so clearing the name is allowed.
                this._IsoName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("IsoName");
            }
        }
        private string _IsoName;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> DecayIndex {
            get {
                return this._DecayIndex;
            }
            // This optional integer has no equality guard, so assigning null or the same number
            // still raises both notifications.
            set {
                this.ReportPropertyChanging("DecayIndex");
                this._DecayIndex = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DecayIndex");
            }
        }
        private Nullable<int> _DecayIndex;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> VizartIndex {
            get {
                return this._VizartIndex;
            }
            // Follows the same nullable pattern as DecayIndex: every write is reported, whatever
            // the old value.
            set {
                this.ReportPropertyChanging("VizartIndex");
                this._VizartIndex = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("VizartIndex");
            }
        }
        private Nullable<int> _VizartIndex;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> NatConc {
            get {
                return this._NatConc;
            }
            // SetValidValue passes the nullable double through unchanged, and null clears the
            // value.
            set {
                this.ReportPropertyChanging("NatConc");
                this._NatConc = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("NatConc");
            }
        }
        private Nullable<double> _NatConc;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Iso_0", "Ch")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public Ch Ch {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Ch>("CompoundsModel.FK_Iso_0", "Ch").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Ch>("CompoundsModel.FK_Iso_0", "Ch").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Ch> ChReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Ch>("CompoundsModel.FK_Iso_0", "Ch");
            }
            set {
                // A null assignment is ignored; a non-null reference goes to
                // InitializeRelatedReference for reattachment after deserialization.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Ch>("CompoundsModel.FK_Iso_0", "Ch", value);
                }
            }
        }
        #region Methods
        /// <summary>
        /// Create a new Iso object.
        /// </summary>
        /// <param name="z">Initial value of the Z property.</param>
        /// <param name="aLvl">Initial value of the ALvl property.</param>
        public static Iso CreateIso(int z, int aLvl) {
            // Sets only Z and ALvl. For example, CreateIso(0, 0) raises no events at all, because
            // both values equal the int default 0 and the guards see no change.
            Iso iso = new Iso();
            iso.Z = z;
            iso.ALvl = aLvl;
            return iso;
        }
        #endregion
    }
}
