/*
 * Maps a phase row as an EntityObject with an int key and two nullable names, and exposes the
 * ThermData and SubstPhaseR0 rows that refer to it. Setters wrap each assignment in change reports
 * so the context's change tracker records edits. The related collections come from the
 * relationship manager rather than from fields.
 */
namespace Lorlevex.TeDy.Database.EDM
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Фазовое состояние вещества (GAS, LIQ, SOL); ThermData.PhaseId и SubstPhaseR0.PhaseId
    /// ссылаются на него через FK_ThermData_1 и FK_SubstPhaseR0_3.
    /// </summary>
    [EdmEntityType(NamespaceName="ThermoPropertyModel", Name="PhaseState"), Serializable, DataContract(IsReference=true)]
    public class PhaseState : EntityObject
    {
        private int _PhaseId;
        private string _PhaseName;
        private string _PhaseNameRu;

        /// <summary>
        /// Entity key. Entity Framework rejects changing a key on an entity attached to a context,
        /// so set it before attaching or adding.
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
                // The key setter does nothing on an equal value, so assigning the same id raises
                // no change notifications.
                if (this._PhaseId != value)
                {
                    // Changing must be reported before the field is written and Changed after, so
                    // the tracker can capture the original value first.
                    this.ReportPropertyChanging("PhaseId");
                    this._PhaseId = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PhaseId");
                }
            }
        }

        /// <summary>
        /// Наименование фазы, с которым сравнивают запросы DataManager ("GAS", "LIQ", "SOL").
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string PhaseName
        {
            get
            {
                return this._PhaseName;
            }
            // Unlike the key setter, this raises both notifications on every assignment, even of
            // the same string.
            set
            {
                this.ReportPropertyChanging("PhaseName");
                // The second argument permits null, matching IsNullable=true above.
                this._PhaseName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PhaseName");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string PhaseNameRu
        {
            get
            {
                return this._PhaseNameRu;
            }
            set
            {
                this.ReportPropertyChanging("PhaseNameRu");
                this._PhaseNameRu = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PhaseNameRu");
            }
        }

        [XmlIgnore, SoapIgnore, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_ThermData_1", "ThermData"), DataMember]
        public EntityCollection<ThermData> ThermData
        {
            get
            {
                // The relationship name must match FK_ThermData_1 in the assembly attribute. With
                // lazy loading on in the context, the collection is filled from the database on
                // first use.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ThermData>("ThermoPropertyModel.FK_ThermData_1", "ThermData");
            }
            set
            {
                // A null value is ignored, so the existing related collection stays in place; this
                // setter serves deserializers that supply a ready collection.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ThermData>("ThermoPropertyModel.FK_ThermData_1", "ThermData", value);
                }
            }
        }

        [XmlIgnore, SoapIgnore, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_SubstPhaseR0_3", "SubstPhaseR0"), DataMember]
        public EntityCollection<SubstPhaseR0> SubstPhaseR0
        {
            get
            {
                // Same mechanism as ThermData, but through FK_SubstPhaseR0_3.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<SubstPhaseR0>("ThermoPropertyModel.FK_SubstPhaseR0_3", "SubstPhaseR0");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<SubstPhaseR0>("ThermoPropertyModel.FK_SubstPhaseR0_3", "SubstPhaseR0", value);
                }
            }
        }
    }
}
