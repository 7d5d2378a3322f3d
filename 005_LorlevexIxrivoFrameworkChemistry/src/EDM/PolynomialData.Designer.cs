#pragma warning disable 1591

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="PolynomialData")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class PolynomialData : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new PolynomialData object.
        /// </summary>
        /// <param name="substanceId">Initial value of the SubstanceId property.</param>
        /// <param name="suffixId">Initial value of the SuffixId property.</param>
        /// <param name="phaseId">Initial value of the PhaseId property.</param>
        /// <param name="p">Initial value of the P property.</param>
        /// <param name="t1">Initial value of the T1 property.</param>
        /// <param name="t2">Initial value of the T2 property.</param>
        public static PolynomialData CreatePolynomialData(global::System.Int32 substanceId, global::System.Int32 suffixId, global::System.Int32 phaseId, global::System.Double p, global::System.Double t1, global::System.Double t2)
        {
            PolynomialData polynomialData = new PolynomialData();
            polynomialData.SubstanceId = substanceId;
            polynomialData.SuffixId = suffixId;
            polynomialData.PhaseId = phaseId;
            polynomialData.P = p;
            polynomialData.T1 = t1;
            polynomialData.T2 = t2;
            return polynomialData;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Int32 SubstanceId
        {
            get
            {
                return this._SubstanceId;
            }
            set
            {
                if (this._SubstanceId != value)
                {
                    this.ReportPropertyChanging("SubstanceId");
                    this._SubstanceId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SubstanceId");
                }
            }
        }
        private global::System.Int32 _SubstanceId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Int32 SuffixId
        {
            get
            {
                return this._SuffixId;
            }
            set
            {
                if (this._SuffixId != value)
                {
                    this.ReportPropertyChanging("SuffixId");
                    this._SuffixId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SuffixId");
                }
            }
        }
        private global::System.Int32 _SuffixId;
    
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
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Double P
        {
            get
            {
                return this._P;
            }
            set
            {
                if (this._P != value)
                {
                    this.ReportPropertyChanging("P");
                    this._P = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("P");
                }
            }
        }
        private global::System.Double _P;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Double T1
        {
            get
            {
                return this._T1;
            }
            set
            {
                if (this._T1 != value)
                {
                    this.ReportPropertyChanging("T1");
                    this._T1 = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("T1");
                }
            }
        }
        private global::System.Double _T1;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Double T2
        {
            get
            {
                return this._T2;
            }
            set
            {
                if (this._T2 != value)
                {
                    this.ReportPropertyChanging("T2");
                    this._T2 = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("T2");
                }
            }
        }
        private global::System.Double _T2;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> H
        {
            get
            {
                return this._H;
            }
            set
            {
                this.ReportPropertyChanging("H");
                this._H = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("H");
            }
        }
        private global::System.Nullable<global::System.Double> _H;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> S
        {
            get
            {
                return this._S;
            }
            set
            {
                this.ReportPropertyChanging("S");
                this._S = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("S");
            }
        }
        private global::System.Nullable<global::System.Double> _S;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> A
        {
            get
            {
                return this._A;
            }
            set
            {
                this.ReportPropertyChanging("A");
                this._A = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("A");
            }
        }
        private global::System.Nullable<global::System.Double> _A;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> B
        {
            get
            {
                return this._B;
            }
            set
            {
                this.ReportPropertyChanging("B");
                this._B = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("B");
            }
        }
        private global::System.Nullable<global::System.Double> _B;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> C
        {
            get
            {
                return this._C;
            }
            set
            {
                this.ReportPropertyChanging("C");
                this._C = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("C");
            }
        }
        private global::System.Nullable<global::System.Double> _C;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> D
        {
            get
            {
                return this._D;
            }
            set
            {
                this.ReportPropertyChanging("D");
                this._D = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("D");
            }
        }
        private global::System.Nullable<global::System.Double> _D;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> Ro
        {
            get
            {
                return this._Ro;
            }
            set
            {
                this.ReportPropertyChanging("Ro");
                this._Ro = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Ro");
            }
        }
        private global::System.Nullable<global::System.Double> _Ro;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String Reference
        {
            get
            {
                return this._Reference;
            }
            set
            {
                this.ReportPropertyChanging("Reference");
                this._Reference = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Reference");
            }
        }
        private global::System.String _Reference;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> Precision
        {
            get
            {
                return this._Precision;
            }
            set
            {
                this.ReportPropertyChanging("Precision");
                this._Precision = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Precision");
            }
        }
        private global::System.Nullable<global::System.Double> _Precision;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> TMelting
        {
            get
            {
                return this._TMelting;
            }
            set
            {
                this.ReportPropertyChanging("TMelting");
                this._TMelting = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("TMelting");
            }
        }
        private global::System.Nullable<global::System.Double> _TMelting;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> TBoiling
        {
            get
            {
                return this._TBoiling;
            }
            set
            {
                this.ReportPropertyChanging("TBoiling");
                this._TBoiling = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("TBoiling");
            }
        }
        private global::System.Nullable<global::System.Double> _TBoiling;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> Colour
        {
            get
            {
                return this._Colour;
            }
            set
            {
                this.ReportPropertyChanging("Colour");
                this._Colour = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Colour");
            }
        }
        private global::System.Nullable<global::System.Double> _Colour;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.Nullable<global::System.Double> Solubility
        {
            get
            {
                return this._Solubility;
            }
            set
            {
                this.ReportPropertyChanging("Solubility");
                this._Solubility = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Solubility");
            }
        }
        private global::System.Nullable<global::System.Double> _Solubility;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_PolynomialData_4", "PhaseState")]
        public PhaseState PhaseState
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PhaseState>("CompoundsModel.FK_PolynomialData_4", "PhaseState").Value;
            }
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PhaseState>("CompoundsModel.FK_PolynomialData_4", "PhaseState").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<PhaseState> PhaseStateReference
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PhaseState>("CompoundsModel.FK_PolynomialData_4", "PhaseState");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PhaseState>("CompoundsModel.FK_PolynomialData_4", "PhaseState", value);
                }
            }
        }

        #endregion
    }
}
#pragma warning restore 1591
