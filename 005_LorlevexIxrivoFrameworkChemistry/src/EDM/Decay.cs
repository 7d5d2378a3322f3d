/*
 * Maps a CompoundsModel entity whose key is the triple Z, ALvl and DecType. It holds an optional
 * double Value and a single reference to a DecayType row through association FK_Decay_4. Key
 * setters notify the change tracker only when the value actually changes, while Value reports
 * every assignment. DecayType exposes the opposite end of FK_Decay_4 as its Decay collection, so
 * one DecayType can gather many Decay rows.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM {
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="Decay")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Decay : EntityObject {
        /// <summary>
        /// First of three key columns; two Decay rows may share Z and ALvl as long as DecType
        /// differs.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int Z {
            get {
                return this._Z;
            }
            set {
                // Skipping equal values means re-assigning the same key raises neither
                // ReportPropertyChanging nor ReportPropertyChanged.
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
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int DecType {
            get {
                return this._DecType;
            }
            set {
                if ((this._DecType != value)) {
                    this.ReportPropertyChanging("DecType");
                    this._DecType = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("DecType");
                }
            }
        }
        private int _DecType;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Value {
            get {
                return this._Value;
            }
            // There is no equality guard, so every assignment, null included, is reported to the
            // tracker.
            set {
                this.ReportPropertyChanging("Value");
                this._Value = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Value");
            }
        }
        private Nullable<double> _Value;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Decay_4", "DecayType")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public DecayType DecayType {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DecayType>("CompoundsModel.FK_Decay_4", "DecayType").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DecayType>("CompoundsModel.FK_Decay_4", "DecayType").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<DecayType> DecayTypeReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<DecayType>("CompoundsModel.FK_Decay_4", "DecayType");
            }
            set {
                // Null is ignored; a non-null reference is attached with
                // InitializeRelatedReference, which is how a deserialized graph gets relinked.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<DecayType>("CompoundsModel.FK_Decay_4", "DecayType", value);
                }
            }
        }
        #region Methods
        /// <summary>
        /// Create a new Decay object.
        /// </summary>
        /// <param name="z">Initial value of the Z property.</param>
        /// <param name="aLvl">Initial value of the ALvl property.</param>
        /// <param name="decType">Initial value of the DecType property.</param>
        public static Decay CreateDecay(int z, int aLvl, int decType) {
            // Fills only the three key values. For example, CreateDecay(3, 1, 2) yields Z 3, ALvl
            // 1 and DecType 2, with Value and DecayType left null.
            Decay decay = new Decay();
            decay.Z = z;
            decay.ALvl = aLvl;
            decay.DecType = decType;
            return decay;
        }
        #endregion
    }
}
