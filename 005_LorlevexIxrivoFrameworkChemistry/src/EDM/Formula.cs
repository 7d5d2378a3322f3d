/*
 * Maps a CompoundsModel entity keyed by SubstanceId, holding an optional Formula1 string and two
 * collections. One collection holds the ChSubstance rows linked through FK_ChSubstance_0, the
 * other the Substances rows linked through FK_Substances_1. Both collections live in the
 * RelationshipManager rather than in fields, and their setters only accept non-null collections
 * for initialization.
 */
using System;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM {
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="Formula")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Formula : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SubstanceId {
            get {
                return this._SubstanceId;
            }
            set {
                // This is the sole key column; the guard suppresses change events when the same id
                // is assigned again.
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
        public string Formula1 {
            get {
                return this._Formula1;
            }
            set {
                // The second SetValidValue argument marks the column nullable, so null is
                // accepted; every assignment is reported even if the text is unchanged.
                this.ReportPropertyChanging("Formula1");
                this._Formula1 = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Formula1");
            }
        }
        private string _Formula1;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ChSubstance_0", "ChSubstance")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<ChSubstance> ChSubstance {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ChSubstance>("CompoundsModel.FK_ChSubstance_0", "ChSubstance");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ChSubstance>("CompoundsModel.FK_ChSubstance_0", "ChSubstance", value);
                }
            }
        }
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Substances_1", "Substances")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Substances> Substances {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Substances>("CompoundsModel.FK_Substances_1", "Substances");
            }
            set {
                // Null is ignored; a non-null collection is handed to InitializeRelatedCollection
                // to reattach a deserialized set.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Substances>("CompoundsModel.FK_Substances_1", "Substances", value);
                }
            }
        }
        #region Methods
        /// <summary>
        /// Create a new Formula object.
        /// </summary>
        /// <param name="substanceId">Initial value of the SubstanceId property.</param>
        public static Formula CreateFormula(int substanceId) {
            // Only the key is set; Formula1 is null and both collections start empty.
            Formula formula = new Formula();
            formula.SubstanceId = substanceId;
            return formula;
        }
        #endregion
    }
}
