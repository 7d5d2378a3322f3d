/*
 * Maps one row of the ThermoPropertyModel entity SubstPhaseR0 onto an Entity Framework
 * EntityObject, keyed by SubstanceId, PhaseId and SourceId together. Each scalar setter wraps the
 * field write between ReportPropertyChanging and ReportPropertyChanged so the change tracker sees
 * the edit, and passes the value through StructuralObject.SetValidValue. The navigation properties
 * keep no fields of their own. Each asks the entity's RelationshipManager for one end of a named
 * association, so SubstPhaseR0 shares that state with the Substances, Units, PhaseState and
 * SourceInform entities. Setting SubstPhaseR0.Substances and adding to Substances.SubstPhaseR0
 * therefore act on the same association.
 */
namespace Lorlevex.TeDy.Database.EDM
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// IsReference=true makes DataContract serialization write each object once and refer back to
    /// it afterwards. The graph needs this because this entity points at Substances and Units,
    /// whose collections point back at it.
    /// </summary>
    [DataContract(IsReference=true), EdmEntityType(NamespaceName="ThermoPropertyModel", Name="SubstPhaseR0"), Serializable]
    public class SubstPhaseR0 : EntityObject
    {
        /// <summary>
        /// Setters are the only path that reports changes, so storing straight into these fields
        /// would hide the edit from the change tracker.
        /// </summary>
        private int _SubstanceId;
        private int _PhaseId;
        private int _SourceId;
        private double? _R0;
        private int? _Unit_Id;
        private string _Comment;
        private double? _Rkr;
        private double? _Prevalence;

        /// <summary>
        /// Builds a detached entity with only its three key parts set, leaving every nullable
        /// column null. The object initializer runs the setters, whose equality guard compares
        /// against the default 0 in each field. For example, CreateSubstPhaseR0(7, 0, 3) reports
        /// SubstanceId and SourceId but skips PhaseId, and PhaseId still ends up 0.
        /// </summary>
        public static SubstPhaseR0 CreateSubstPhaseR0(int substanceId, int phaseId, int sourceId)
        {
            return new SubstPhaseR0 { SubstanceId = substanceId, PhaseId = phaseId, SourceId = sourceId };
        }

        /// <summary>
        /// Key part with an equality guard that skips both reports when the value is unchanged.
        /// Entity Framework rejects key edits on an entity it tracks in any state other than Added,
        /// so only a real change reaches ReportPropertyChanging.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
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

        /// <summary>
        /// Together with SubstanceId and SourceId this forms the key, so two rows can share a
        /// substance and a phase only if their SourceId differs.
        /// </summary>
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

        /// <summary>
        /// Third key part, guarded like the other two.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false), DataMember]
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
        /// Non-key columns have no equality guard, so every assignment raises both reports, even
        /// one that repeats the stored value. Null is allowed here, and SetValidValue returns a
        /// nullable double as given.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? R0
        {
            get
            {
                return this._R0;
            }
            set
            {
                this.ReportPropertyChanging("R0");
                this._R0 = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("R0");
            }
        }

        /// <summary>
        /// Nullable integer column that stays null until assigned.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public int? Unit_Id
        {
            get
            {
                return this._Unit_Id;
            }
            set
            {
                this.ReportPropertyChanging("Unit_Id");
                this._Unit_Id = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Unit_Id");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public string Comment
        {
            get
            {
                return this._Comment;
            }
            set
            {
                this.ReportPropertyChanging("Comment");
                // The true argument tells SetValidValue that null is acceptable, matching
                // IsNullable=true.
                this._Comment = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Comment");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public double? Rkr
        {
            get
            {
                return this._Rkr;
            }
            set
            {
                this.ReportPropertyChanging("Rkr");
                this._Rkr = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Rkr");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public double? Prevalence
        {
            get
            {
                return this._Prevalence;
            }
            set
            {
                this.ReportPropertyChanging("Prevalence");
                this._Prevalence = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Prevalence");
            }
        }

        /// <summary>
        /// XmlIgnore and SoapIgnore keep this navigation out of XML and SOAP output, while
        /// DataMember keeps it in DataContract output. The getter returns the Value of the
        /// FK_SubstPhaseR0_3 reference, which is null when no PhaseState is related. The setter
        /// assigns that Value, so null removes the relation.
        /// </summary>
        [SoapIgnore, DataMember, XmlIgnore, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_SubstPhaseR0_3", "PhaseState")]
        public PhaseState PhaseState
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PhaseState>("ThermoPropertyModel.FK_SubstPhaseR0_3", "PhaseState").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PhaseState>("ThermoPropertyModel.FK_SubstPhaseR0_3", "PhaseState").Value = value;
            }
        }

        /// <summary>
        /// Exposes the EntityReference itself so callers can load or inspect the relation, not just
        /// read its target. Browsable(false) hides it from property grids. Null is ignored, and a
        /// non-null reference replaces the manager's own through InitializeRelatedReference, which
        /// lets a value from DataContract deserialization be put in place.
        /// </summary>
        [Browsable(false), DataMember]
        public EntityReference<PhaseState> PhaseStateReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<PhaseState>("ThermoPropertyModel.FK_SubstPhaseR0_3", "PhaseState");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<PhaseState>("ThermoPropertyModel.FK_SubstPhaseR0_3", "PhaseState", value);
                }
            }
        }

        /// <summary>
        /// Same get and set pattern as PhaseState, over association FK_SubstPhaseR0_2.
        /// </summary>
        [XmlIgnore, DataMember, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_SubstPhaseR0_2", "SourceInform"), SoapIgnore]
        public SourceInform SourceInform
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SourceInform>("ThermoPropertyModel.FK_SubstPhaseR0_2", "SourceInform").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SourceInform>("ThermoPropertyModel.FK_SubstPhaseR0_2", "SourceInform").Value = value;
            }
        }

        [DataMember, Browsable(false)]
        public EntityReference<SourceInform> SourceInformReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SourceInform>("ThermoPropertyModel.FK_SubstPhaseR0_2", "SourceInform");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<SourceInform>("ThermoPropertyModel.FK_SubstPhaseR0_2", "SourceInform", value);
                }
            }
        }

        /// <summary>
        /// Uses FK_SubstPhaseR0_1, the same association name as Substances.SubstPhaseR0. Assigning
        /// a Substances here places this row in that instance's collection, and adding the row to
        /// the collection sets this property.
        /// </summary>
        [SoapIgnore, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_SubstPhaseR0_1", "Substances"), DataMember, XmlIgnore]
        public Substances Substances
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Substances>("ThermoPropertyModel.FK_SubstPhaseR0_1", "Substances").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Substances>("ThermoPropertyModel.FK_SubstPhaseR0_1", "Substances").Value = value;
            }
        }

        [Browsable(false), DataMember]
        public EntityReference<Substances> SubstancesReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Substances>("ThermoPropertyModel.FK_SubstPhaseR0_1", "Substances");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Substances>("ThermoPropertyModel.FK_SubstPhaseR0_1", "Substances", value);
                }
            }
        }

        /// <summary>
        /// Units end of FK_SubstPhaseR0_0, whose other end is Units.SubstPhaseR0.
        /// </summary>
        [EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_SubstPhaseR0_0", "Units"), SoapIgnore, XmlIgnore, DataMember]
        public Units Units
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Units>("ThermoPropertyModel.FK_SubstPhaseR0_0", "Units").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Units>("ThermoPropertyModel.FK_SubstPhaseR0_0", "Units").Value = value;
            }
        }

        /// <summary>
        /// Null assignments are ignored, as in every reference setter here. To clear the relation,
        /// set Units to null, not UnitsReference.
        /// </summary>
        [DataMember, Browsable(false)]
        public EntityReference<Units> UnitsReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Units>("ThermoPropertyModel.FK_SubstPhaseR0_0", "Units");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Units>("ThermoPropertyModel.FK_SubstPhaseR0_0", "Units", value);
                }
            }
        }
    }
}
