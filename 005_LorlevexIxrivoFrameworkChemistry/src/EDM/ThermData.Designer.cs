namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="ThermData")]
    public partial class ThermData : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Lorlevex.Ixrivo.Framework.Chemistry.EDM.ThermData object.
        /// </summary>
        /// <param name="substanceId">Initial value of the SubstanceId property.</param>
        /// <param name="phaseId">Initial value of the PhaseId property.</param>
        /// <param name="sourceId">Initial value of the SourceId property.</param>
        /// <param name="suffixId">Initial value of the SuffixId property.</param>
        /// <param name="t">Initial value of the T property.</param>
        public static ThermData CreateThermData(int substanceId, int phaseId, int sourceId, int suffixId, double t)
        {
            return new ThermData
            {
                SubstanceId = substanceId,
                PhaseId = phaseId,
                SourceId = sourceId,
                SuffixId = suffixId,
                T = t
,
            };
        }

        #region Данные

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int SubstanceId
        {
            get
            {
                return this._SubstanceId;
            }
            set
            {
                if (this._SubstanceId != value)
                {
                    this.SubstanceIdChanging(value);
                    this.ReportPropertyChanging("SubstanceId");
                    this._SubstanceId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SubstanceId");
                    this.SubstanceIdChanged();
                }
            }
        }
        private int _SubstanceId;
        partial void SubstanceIdChanging(int value);
        partial void SubstanceIdChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PhaseId
        {
            get
            {
                return this._PhaseId;
            }
            set
            {
                if (this._PhaseId != value)
                {
                    this.PhaseIdChanging(value);
                    this.ReportPropertyChanging("PhaseId");
                    this._PhaseId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PhaseId");
                    this.PhaseIdChanged();
                }
            }
        }
        private int _PhaseId;
        partial void PhaseIdChanging(int value);
        partial void PhaseIdChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int SourceId
        {
            get
            {
                return this._SourceId;
            }
            set
            {
                if (this._SourceId != value)
                {
                    this.SourceIdChanging(value);
                    this.ReportPropertyChanging("SourceId");
                    this._SourceId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SourceId");
                    this.SourceIdChanged();
                }
            }
        }
        private int _SourceId;
        partial void SourceIdChanging(int value);
        partial void SourceIdChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int SuffixId
        {
            get
            {
                return this._SuffixId;
            }
            set
            {
                if (this._SuffixId != value)
                {
                    this.SuffixIdChanging(value);
                    this.ReportPropertyChanging("SuffixId");
                    this._SuffixId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SuffixId");
                    this.SuffixIdChanged();
                }
            }
        }
        private int _SuffixId;
        partial void SuffixIdChanging(int value);
        partial void SuffixIdChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double T
        {
            get
            {
                return this._T;
            }
            set
            {
                if (this._T != value)
                {
                    this.TChanging(value);
                    this.ReportPropertyChanging("T");
                    this._T = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("T");
                    this.TChanged();
                }
            }
        }
        private double _T;
        partial void TChanging(double value);
        partial void TChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> Ro
        {
            get
            {
                return this._Ro;
            }
            set
            {
                this.RoChanging(value);
                this.ReportPropertyChanging("Ro");
                this._Ro = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Ro");
                this.RoChanged();
            }
        }
        private global::System.Nullable<double> _Ro;
        partial void RoChanging(global::System.Nullable<double> value);
        partial void RoChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Comment
        {
            get
            {
                return this._Comment;
            }
            set
            {
                this.CommentChanging(value);
                this.ReportPropertyChanging("Comment");
                this._Comment = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Comment");
                this.CommentChanged();
            }
        }
        private string _Comment;
        partial void CommentChanging(string value);
        partial void CommentChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> Cp
        {
            get
            {
                return this._Cp;
            }
            set
            {
                this.CpChanging(value);
                this.ReportPropertyChanging("Cp");
                this._Cp = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Cp");
                this.CpChanged();
            }
        }
        private global::System.Nullable<double> _Cp;
        partial void CpChanging(global::System.Nullable<double> value);
        partial void CpChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> S
        {
            get
            {
                return this._S;
            }
            set
            {
                this.SChanging(value);
                this.ReportPropertyChanging("S");
                this._S = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("S");
                this.SChanged();
            }
        }
        private global::System.Nullable<double> _S;
        partial void SChanging(global::System.Nullable<double> value);
        partial void SChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> GibbsEnergyFunction
        {
            get
            {
                return this._GibbsEnergyFunction;
            }
            set
            {
                this.GibbsEnergyFunctionChanging(value);
                this.ReportPropertyChanging("GibbsEnergyFunction");
                this._GibbsEnergyFunction = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("GibbsEnergyFunction");
                this.GibbsEnergyFunctionChanged();
            }
        }
        private global::System.Nullable<double> _GibbsEnergyFunction;
        partial void GibbsEnergyFunctionChanging(global::System.Nullable<double> value);
        partial void GibbsEnergyFunctionChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> EnthalpyIncrement
        {
            get
            {
                return this._EnthalpyIncrement;
            }
            set
            {
                this.EnthalpyIncrementChanging(value);
                this.ReportPropertyChanging("EnthalpyIncrement");
                this._EnthalpyIncrement = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EnthalpyIncrement");
                this.EnthalpyIncrementChanged();
            }
        }
        private global::System.Nullable<double> _EnthalpyIncrement;
        partial void EnthalpyIncrementChanging(global::System.Nullable<double> value);
        partial void EnthalpyIncrementChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> G
        {
            get
            {
                return this._G;
            }
            set
            {
                this.GChanging(value);
                this.ReportPropertyChanging("G");
                this._G = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("G");
                this.GChanged();
            }
        }
        private global::System.Nullable<double> _G;
        partial void GChanging(global::System.Nullable<double> value);
        partial void GChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> DeltaHf
        {
            get
            {
                return this._DeltaHf;
            }
            set
            {
                this.DeltaHfChanging(value);
                this.ReportPropertyChanging("DeltaHf");
                this._DeltaHf = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DeltaHf");
                this.DeltaHfChanged();
            }
        }
        private global::System.Nullable<double> _DeltaHf;
        partial void DeltaHfChanging(global::System.Nullable<double> value);
        partial void DeltaHfChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> logKf
        {
            get
            {
                return this._logKf;
            }
            set
            {
                this.logKfChanging(value);
                this.ReportPropertyChanging("logKf");
                this._logKf = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("logKf");
                this.logKfChanged();
            }
        }
        private global::System.Nullable<double> _logKf;
        partial void logKfChanging(global::System.Nullable<double> value);
        partial void logKfChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> DeltaGf
        {
            get
            {
                return this._DeltaGf;
            }
            set
            {
                this.DeltaGfChanging(value);
                this.ReportPropertyChanging("DeltaGf");
                this._DeltaGf = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DeltaGf");
                this.DeltaGfChanged();
            }
        }
        private global::System.Nullable<double> _DeltaGf;
        partial void DeltaGfChanging(global::System.Nullable<double> value);
        partial void DeltaGfChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<double> H
        {
            get
            {
                return this._H;
            }
            set
            {
                this.HChanging(value);
                this.ReportPropertyChanging("H");
                this._H = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("H");
                this.HChanged();
            }
        }
        private global::System.Nullable<double> _H;
        partial void HChanging(global::System.Nullable<double> value);
        partial void HChanged();
        #endregion

        #region Навигационные свойства
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ThermData_5", "PhaseState")]
        public global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.PhaseState PhaseState
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.PhaseState>("CompoundsModel.FK_ThermData_5", "PhaseState").Value;
            }
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.PhaseState>("CompoundsModel.FK_ThermData_5", "PhaseState").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.PhaseState> PhaseStateReference
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.PhaseState>("CompoundsModel.FK_ThermData_5", "PhaseState");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.PhaseState>("CompoundsModel.FK_ThermData_5", "PhaseState", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ThermData_4", "Source")]
        public global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.Source Source
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.Source>("CompoundsModel.FK_ThermData_4", "Source").Value;
            }
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.Source>("CompoundsModel.FK_ThermData_4", "Source").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.Source> SourceReference
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.Source>("CompoundsModel.FK_ThermData_4", "Source");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.Source>("CompoundsModel.FK_ThermData_4", "Source", value);
                }
            }
        }
        #endregion
    
    }
}
