#pragma warning disable 1591

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="PhaseState")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class PhaseState : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new PhaseState object.
        /// </summary>
        /// <param name="phaseId">Initial value of the PhaseId property.</param>
        public static PhaseState CreatePhaseState(global::System.Int32 phaseId)
        {
            PhaseState phaseState = new PhaseState();
            phaseState.PhaseId = phaseId;
            return phaseState;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Int32 PhaseId
        {
            get
            {
                return this._PhaseId;
            }
            set
            {
                if (this._PhaseId != value)
                {
                    this.ReportPropertyChanging("PhaseId");
                    this._PhaseId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PhaseId");
                }
            }
        }
        private global::System.Int32 _PhaseId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String PhaseName
        {
            get
            {
                return this._PhaseName;
            }
            set
            {
                this.ReportPropertyChanging("PhaseName");
                this._PhaseName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PhaseName");
            }
        }
        private global::System.String _PhaseName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String PhaseNameRu
        {
            get
            {
                return this._PhaseNameRu;
            }
            set
            {
                this.ReportPropertyChanging("PhaseNameRu");
                this._PhaseNameRu = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PhaseNameRu");
            }
        }
        private global::System.String _PhaseNameRu;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_NormalState_6", "NormalState")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<NormalState> NormalState
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<NormalState>("CompoundsModel.FK_NormalState_6", "NormalState");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<NormalState>("CompoundsModel.FK_NormalState_6", "NormalState", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_PolynomialData_4", "PolynomialData")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<PolynomialData> PolynomialData
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<PolynomialData>("CompoundsModel.FK_PolynomialData_4", "PolynomialData");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<PolynomialData>("CompoundsModel.FK_PolynomialData_4", "PolynomialData", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ThermData_5", "ThermData")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<ThermData> ThermData
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ThermData>("CompoundsModel.FK_ThermData_5", "ThermData");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ThermData>("CompoundsModel.FK_ThermData_5", "ThermData", value);
                }
            }
        }

        #endregion
    }
}
#pragma warning restore 1591
