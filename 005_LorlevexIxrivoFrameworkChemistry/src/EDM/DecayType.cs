/*
 * Maps a CompoundsModel entity keyed by DecType, with optional DecayName and Description strings.
 * It also holds the collection side of association FK_Decay_4, which gathers the Decay rows that
 * point at it. Both strings pass through SetValidValue with nullability allowed, so null is stored
 * as given.
 */
using System;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM {
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="DecayType")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class DecayType : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int DecType {
            get {
                return this._DecType;
            }
            set {
                // The equality guard suppresses notifications when the same key value is assigned
                // again.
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
        public string DecayName {
            get {
                return this._DecayName;
            }
            set {
                this.ReportPropertyChanging("DecayName");
                // The true argument marks the column nullable, so SetValidValue accepts null here
                // instead of throwing.
                this._DecayName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("DecayName");
            }
        }
        private string _DecayName;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Description {
            get {
                return this._Description;
            }
            set {
                this.ReportPropertyChanging("Description");
                // Like DecayName, this accepts null and reports every write, even one that leaves
                // the text unchanged.
                this._Description = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Description");
            }
        }
        private string _Description;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Decay_4", "Decay")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Decay> Decay {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Decay>("CompoundsModel.FK_Decay_4", "Decay");
            }
            set {
                // A null assignment is dropped; a non-null collection is registered through
                // InitializeRelatedCollection, which reattaches a deserialized set.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Decay>("CompoundsModel.FK_Decay_4", "Decay", value);
                }
            }
        }
        #region Methods
        /// <summary>
        /// Create a new DecayType object.
        /// </summary>
        /// <param name="decType">Initial value of the DecType property.</param>
        public static DecayType CreateDecayType(int decType) {
            // Only the key is set; both strings start null and the Decay collection stays empty
            // until related rows are added or loaded.
            DecayType decayType = new DecayType();
            decayType.DecType = decType;
            return decayType;
        }
        #endregion
    }
}
