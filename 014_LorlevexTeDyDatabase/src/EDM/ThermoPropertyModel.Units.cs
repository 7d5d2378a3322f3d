/*
 * Maps the ThermoPropertyModel entity Units onto an Entity Framework EntityObject with a Unit_Id
 * key and two nullable text columns. Its SubstPhaseR0 collection is the many side of
 * FK_SubstPhaseR0_0, read through the shared RelationshipManager. It therefore holds the same rows
 * whose Units reference points at this instance.
 */
namespace Lorlevex.TeDy.Database.EDM
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [EdmEntityType(NamespaceName="ThermoPropertyModel", Name="Units"), Serializable, DataContract(IsReference=true)]
    public class Units : EntityObject
    {
        private int _Unit_Id;
        private string _Rus;
        private string _Eng;

        /// <summary>
        /// Sets only the key, so Rus and Eng stay null until assigned.
        /// </summary>
        public static Units CreateUnits(int unit_Id)
        {
            return new Units { Unit_Id = unit_Id };
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public int Unit_Id
        {
            get
            {
                return this._Unit_Id;
            }
            set
            {
                // The guard skips the reports for an unchanged key, since Entity Framework rejects
                // key edits on an entity it tracks in any state other than Added.
                if (this._Unit_Id != value)
                {
                    this.ReportPropertyChanging("Unit_Id");
                    this._Unit_Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Unit_Id");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Rus
        {
            get
            {
                return this._Rus;
            }
            set
            {
                this.ReportPropertyChanging("Rus");
                // The true argument marks null as acceptable to SetValidValue, as for Eng below.
                this._Rus = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Rus");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public string Eng
        {
            get
            {
                return this._Eng;
            }
            set
            {
                this.ReportPropertyChanging("Eng");
                this._Eng = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Eng");
            }
        }

        /// <summary>
        /// Live collection from the relationship manager, so adding a SubstPhaseR0 here sets that
        /// row's Units reference. Assigning null is ignored.
        /// </summary>
        [XmlIgnore, SoapIgnore, EdmRelationshipNavigationProperty("ThermoPropertyModel", "FK_SubstPhaseR0_0", "SubstPhaseR0"), DataMember]
        public EntityCollection<SubstPhaseR0> SubstPhaseR0
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<SubstPhaseR0>("ThermoPropertyModel.FK_SubstPhaseR0_0", "SubstPhaseR0");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<SubstPhaseR0>("ThermoPropertyModel.FK_SubstPhaseR0_0", "SubstPhaseR0", value);
                }
            }
        }
    }
}
