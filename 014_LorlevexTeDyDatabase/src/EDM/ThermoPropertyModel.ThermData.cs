/*
 * Maps the ThermoPropertyModel entity ThermData onto an Entity Framework EntityObject whose key
 * has four parts: SubstanceId, PhaseId, SourceId and the double T. The key setters report only
 * real changes. The eleven nullable double columns and Comment report every assignment. Three
 * navigation pairs reach PhaseState, SourceInform and Substances through the RelationshipManager.
 * The Substances pair shares FK_ThermData_2 with Substances.ThermData, so a row related on either
 * side appears on the other.
 */
namespace Lorlevex.TeDy.Database.EDM
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// IsReference=true stops DataContract serialization from looping, since a ThermData points at
    /// its Substances and that entity's ThermData collection points back.
    /// </summary>
    [EdmEntityType(NamespaceName="ThermoPropertyModel", Name="ThermData"), Serializable, DataContract(IsReference=true)]
    public class ThermData : EntityObject
    {
        private int _SubstanceId;
        private int _PhaseId;
        private int _SourceId;
        /// <summary>
        /// The only non-nullable double and the only floating-point key part, so rows for one
        /// substance, phase and source differ by the exact value of T. For example, 298.15 and
        /// 298.150000001 are distinct keys.
        /// </summary>
        private double _T;
        private double? _Ro;
        private double? _P;
        private string _Comment;
        private double? _Cp;
        private double? _S;
        private double? _GibbsEnergyFunction;
        private double? _H;
        private double? _EnthalpyIncrement;
        private double? _G;
        private double? _DeltaHf;
        private double? _DeltaGf;
        private double? _logKf;

        /// <summary>
        /// Sets the four key parts and nothing else. The setters compare against the default zeros,
        /// so CreateThermData(4, 1, 2, 0.0) skips the report for T because 0.0 equals the stored
        /// value.
        /// </summary>
        public static ThermData CreateThermData(int substanceId, int phaseId, int sourceId, double t)
        {
            return new ThermData { SubstanceId = substanceId, PhaseId = phaseId, SourceId = sourceId, T = t };
        }

        /// <summary>
        /// The equality guard skips both reports for an unchanged value. Entity Framework rejects
        /// key edits on an entity it tracks in any state other than Added, so only a genuine change
        /// should reach ReportPropertyChanging.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false), DataMember]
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
                    this.ReportPropertyChanging("SubstanceId");
                    this._SubstanceId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SubstanceId");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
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
                    this.ReportPropertyChanging("PhaseId");
                    this._PhaseId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PhaseId");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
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
                    this.ReportPropertyChanging("SourceId");
                    this._SourceId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("SourceId");
                }
            }
        }

        /// <summary>
        /// Fourth key part, compared exactly by the guard. Since NaN != NaN is true, assigning
        /// double.NaN always goes through the reports, even when NaN is already stored.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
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
                    this.ReportPropertyChanging("T");
                    this._T = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("T");
                }
            }
        }

        /// <summary>
        /// From here on the value columns have no equality guard, so reassigning the same value
        /// still raises both reports. Null is valid for each, and SetValidValue returns it
        /// unchanged.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? Ro
        {
            get
            {
                return this._Ro;
            }
            set
            {
                this.ReportPropertyChanging("Ro");
                this._Ro = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Ro");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? P
        {
            get
            {
                return this._P;
            }
            set
            {
                this.ReportPropertyChanging("P");
                this._P = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("P");
            }
        }

        /// <summary>
        /// The true argument lets SetValidValue accept a null Comment.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Comment
        {
            get
            {
                return this._Comment;
            }
            set
            {
                this.ReportPropertyChanging("Comment");
                this._Comment = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Each column is stored exactly as given, and no setter computes or updates another
        /// column. Cp, S, H, G and the rest change only when assigned directly.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? Cp
        {
            get
            {
                return this._Cp;
            }
            set
            {
                this.ReportPropertyChanging("Cp");
                this._Cp = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Cp");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? S
        {
            get
            {
                return this._S;
            }
            set
            {
                this.ReportPropertyChanging("S");
                this._S = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("S");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public double? GibbsEnergyFunction
        {
            get
            {
                return this._GibbsEnergyFunction;
            }
            set
            {
                this.ReportPropertyChanging("GibbsEnergyFunction");
                this._GibbsEnergyFunction = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("GibbsEnergyFunction");
            }
        }

        /// <summary>
        /// H and EnthalpyIncrement are separate columns, so setting one leaves the other untouched.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public double? H
        {
            get
            {
                return this._H;
            }
            set
            {
                this.ReportPropertyChanging("H");
                this._H = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("H");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public double? EnthalpyIncrement
        {
            get
            {
                return this._EnthalpyIncrement;
            }
            set
            {
                this.ReportPropertyChanging("EnthalpyIncrement");
                this._EnthalpyIncrement = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EnthalpyIncrement");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? G
        {
            get
            {
                return this._G;
            }
            set
            {
                this.ReportPropertyChanging("G");
                this._G = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("G");
            }
        }

        /// <summary>
        /// DeltaHf, DeltaGf and logKf are stored independently, so writing one does not touch the
        /// other two.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? DeltaHf
        {
            get
            {
                return this._DeltaHf;
            }
            set
            {
                this.ReportPropertyChanging("DeltaHf");
                this._DeltaHf = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DeltaHf");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? DeltaGf
        {
            get
            {
                return this._DeltaGf;
            }
            set
            {
                this.ReportPropertyChanging("DeltaGf");
                this._DeltaGf = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DeltaGf");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? logKf
        {
            get
            {
                return this._logKf;
            }
            set
            {
                this.ReportPropertyChanging("logKf");
                this._logKf = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("logKf");
            }
        }

        /// <summary>
        /// Navigation to PhaseState over FK_ThermData_1. The getter yields null when no PhaseState
        /// is related, and setting null removes the relation. XmlIgnore and SoapIgnore drop it from
        /// XML and SOAP output, while DataMember keeps it for DataContract.
        /// </summary>
        [XmlIgnore, SoapIgnore, DataMember, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_ThermData_1", "PhaseState")]
        public PhaseState PhaseState
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PhaseState>("ThermoPropertyModel.FK_ThermData_1", "PhaseState").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PhaseState>("ThermoPropertyModel.FK_ThermData_1", "PhaseState").Value = value;
            }
        }

        /// <summary>
        /// Null is ignored, and a non-null EntityReference replaces the manager's own through
        /// InitializeRelatedReference. Browsable(false) hides it from property grids.
        /// </summary>
        [DataMember, Browsable(false)]
        public EntityReference<PhaseState> PhaseStateReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PhaseState>("ThermoPropertyModel.FK_ThermData_1", "PhaseState");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PhaseState>("ThermoPropertyModel.FK_ThermData_1", "PhaseState", value);
                }
            }
        }

        /// <summary>
        /// SourceInform end of FK_ThermData_0, with the same get and set behaviour as PhaseState.
        /// </summary>
        [XmlIgnore, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_ThermData_0", "SourceInform"), DataMember, SoapIgnore]
        public SourceInform SourceInform
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SourceInform>("ThermoPropertyModel.FK_ThermData_0", "SourceInform").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SourceInform>("ThermoPropertyModel.FK_ThermData_0", "SourceInform").Value = value;
            }
        }

        [DataMember, Browsable(false)]
        public EntityReference<SourceInform> SourceInformReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SourceInform>("ThermoPropertyModel.FK_ThermData_0", "SourceInform");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<SourceInform>("ThermoPropertyModel.FK_ThermData_0", "SourceInform", value);
                }
            }
        }

        /// <summary>
        /// Uses FK_ThermData_2, the association behind Substances.ThermData, so assigning a
        /// Substances here adds this row to that substance's collection.
        /// </summary>
        [DataMember, SoapIgnore, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_ThermData_2", "Substances"), XmlIgnore]
        public Substances Substances
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Substances>("ThermoPropertyModel.FK_ThermData_2", "Substances").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Substances>("ThermoPropertyModel.FK_ThermData_2", "Substances").Value = value;
            }
        }

        [Browsable(false), DataMember]
        public EntityReference<Substances> SubstancesReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Substances>("ThermoPropertyModel.FK_ThermData_2", "Substances");
            }
            set
            {
                // Setting SubstancesReference to null does nothing. To clear the relation, set
                // Substances to null.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Substances>("ThermoPropertyModel.FK_ThermData_2", "Substances", value);
                }
            }
        }
    }
}
