/*
 * Maps the ThermoPropertyModel entity Substances onto an Entity Framework EntityObject, keyed by
 * SubstanceId alone. Its three string columns all accept null, and each assignment to them is
 * reported to the change tracker. Its two collections are the many sides of FK_SubstPhaseR0_1 and
 * FK_ThermData_2. They are read through the shared RelationshipManager, so they stay in step with
 * the Substances references on SubstPhaseR0 and ThermData rows.
 */
namespace Lorlevex.TeDy.Database.EDM
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable, DataContract(IsReference=true), EdmEntityType(NamespaceName="ThermoPropertyModel", Name="Substances")]
    public class Substances : EntityObject
    {
        private int _SubstanceId;
        private string _SubstanceName;
        private string _Formula;
        private string _SubstanceNameRu;

        /// <summary>
        /// Creates a detached substance with only its key set. CreateSubstances(0) raises no change
        /// reports, because the setter finds 0 already stored.
        /// </summary>
        public static Substances CreateSubstances(int substanceId)
        {
            return new Substances { SubstanceId = substanceId };
        }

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

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public string SubstanceName
        {
            get
            {
                return this._SubstanceName;
            }
            set
            {
                this.ReportPropertyChanging("SubstanceName");
                // Passing true lets SetValidValue accept null, so a substance with no name,
                // Formula or SubstanceNameRu is still valid.
                this._SubstanceName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SubstanceName");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Formula
        {
            get
            {
                return this._Formula;
            }
            set
            {
                this.ReportPropertyChanging("Formula");
                this._Formula = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Formula");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public string SubstanceNameRu
        {
            get
            {
                return this._SubstanceNameRu;
            }
            set
            {
                this.ReportPropertyChanging("SubstanceNameRu");
                this._SubstanceNameRu = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SubstanceNameRu");
            }
        }

        /// <summary>
        /// The getter returns the live related collection held by the relationship manager, so
        /// adding or removing rows through it changes their Substances reference. The setter skips
        /// null and otherwise hands the given collection to InitializeRelatedCollection in place of
        /// the manager's own.
        /// </summary>
        [XmlIgnore, SoapIgnore, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_SubstPhaseR0_1", "SubstPhaseR0"), DataMember]
        public EntityCollection<SubstPhaseR0> SubstPhaseR0
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<SubstPhaseR0>("ThermoPropertyModel.FK_SubstPhaseR0_1", "SubstPhaseR0");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<SubstPhaseR0>("ThermoPropertyModel.FK_SubstPhaseR0_1", "SubstPhaseR0", value);
                }
            }
        }

        /// <summary>
        /// Many side of FK_ThermData_2, so each ThermData row in it has this substance as its
        /// Substances reference.
        /// </summary>
        [SoapIgnore, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_ThermData_2", "ThermData"), DataMember, XmlIgnore]
        public EntityCollection<ThermData> ThermData
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ThermData>("ThermoPropertyModel.FK_ThermData_2", "ThermData");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ThermData>("ThermoPropertyModel.FK_ThermData_2", "ThermData", value);
                }
            }
        }

        /// <summary>
        /// The substance reads as its formula, e.g. in the substance grids.
        /// </summary>
        public override string ToString()
        {
            // Formula is nullable, so a substance without one renders as null text.
            return this.Formula;
        }
    }
}
