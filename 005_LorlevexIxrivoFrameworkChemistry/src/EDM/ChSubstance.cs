/*
 * Maps a CompoundsModel entity whose key is the pair Z and SubstanceId. It carries an optional
 * Factor and two single-valued links, one to Ch and one to Formula. Each scalar write goes through
 * ReportPropertyChanging and ReportPropertyChanged, so the Entity Framework change tracker and any
 * change listeners see it. The links have no fields of their own and are read and written through
 * the entity's RelationshipManager. The Formula link is association FK_ChSubstance_0, the same one
 * Formula exposes as its ChSubstance collection.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM {
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="ChSubstance")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class ChSubstance : EntityObject {
        /// <summary>
        /// One part of the two-column entity key with SubstanceId; a row is identified only by both
        /// values together.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int Z {
            get {
                return this._Z;
            }
            set {
                // The equality guard means assigning the value already held raises no change
                // notifications at all.
                if ((this._Z != value)) {
                    this.ReportPropertyChanging("Z");
                    // SetValidValue returns an int unchanged; the call keeps every scalar setter
                    // on the same validation path.
                    this._Z = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Z");
                }
            }
        }
        private int _Z;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SubstanceId {
            get {
                return this._SubstanceId;
            }
            set {
                if ((this._SubstanceId != value)) {
                    this.ReportPropertyChanging("SubstanceId");
                    this._SubstanceId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SubstanceId");
                }
            }
        }
        private int _SubstanceId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Factor {
            get {
                return this._Factor;
            }
            // Unlike the key setters there is no equality check, so every assignment, even of the
            // same value or null, is reported to the tracker.
            set {
                this.ReportPropertyChanging("Factor");
                this._Factor = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Factor");
            }
        }
        private Nullable<double> _Factor;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ChSubstance_1", "Ch")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public Ch Ch {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Ch>("CompoundsModel.FK_ChSubstance_1", "Ch").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Ch>("CompoundsModel.FK_ChSubstance_1", "Ch").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Ch> ChReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Ch>("CompoundsModel.FK_ChSubstance_1", "Ch");
            }
            set {
                // A null assignment is ignored; a non-null one is handed to
                // InitializeRelatedReference, which rejoins a deserialized reference to this
                // entity.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Ch>("CompoundsModel.FK_ChSubstance_1", "Ch", value);
                }
            }
        }
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ChSubstance_0", "Formula")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public Formula Formula {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Formula>("CompoundsModel.FK_ChSubstance_0", "Formula").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Formula>("CompoundsModel.FK_ChSubstance_0", "Formula").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Formula> FormulaReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Formula>("CompoundsModel.FK_ChSubstance_0", "Formula");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Formula>("CompoundsModel.FK_ChSubstance_0", "Formula", value);
                }
            }
        }
        #region Methods
        /// <summary>
        /// Create a new ChSubstance object.
        /// </summary>
        /// <param name="z">Initial value of the Z property.</param>
        /// <param name="substanceId">Initial value of the SubstanceId property.</param>
        public static ChSubstance CreateChSubstance(int z, int substanceId) {
            // Sets only the two required key values, leaving Factor and both links null. For
            // example, CreateChSubstance(0, 7) leaves Z at its default 0 with no events, because
            // the guard sees no change. SubstanceId goes from 0 to 7 and raises both
            // notifications.
            ChSubstance chSubstance = new ChSubstance();
            chSubstance.Z = z;
            chSubstance.SubstanceId = substanceId;
            return chSubstance;
        }
        #endregion
    }
}
