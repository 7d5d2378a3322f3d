/*
 * SourceInform is an Entity Framework entity keyed by a single SourceId, with two nullable
 * strings, NameSource and Comment. Its scalar setters report changes to the ObjectContext in the
 * same way as Refers. It also has two navigation collections, SubstPhaseR0 and ThermData. These
 * read their contents through the entity's RelationshipManager, using the FK_SubstPhaseR0_2 and
 * FK_ThermData_0 relationships. The relationship and role strings in them have to match the names
 * in the ThermoPropertyModel metadata, or the lookup fails.
 */
#pragma warning disable 1591

namespace Lorlevex.TeDy.Database.EDM
{
    #region Сущности

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="ThermoPropertyModel", Name="SourceInform")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class SourceInform : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new SourceInform object.
        /// </summary>
        /// <param name="sourceId">Initial value of the SourceId property.</param>
        public static SourceInform CreateSourceInform(int sourceId)
        {
            // Only the key is set here, and NameSource and Comment stay null. Because the key
            // setter skips equal values, CreateSourceInform(0) raises no change event at all.
            SourceInform sourceInform = new SourceInform();
            sourceInform.SourceId = sourceId;
            return sourceInform;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int SourceId
        {
            get
            {
                return _SourceId;
            }
            set
            {
                // Assigning the current SourceId is a no-op, and only a different value goes
                // through change reporting.
                if (_SourceId != value)
                {
                    ReportPropertyChanging("SourceId");
                    // The changing notice is sent before this write and the changed notice after
                    // it. This lets the tracker compare the old key with the new one.
                    _SourceId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SourceId");
                }
            }
        }
        private int _SourceId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string NameSource
        {
            get
            {
                return _NameSource;
            }
            set
            {
                // Every assignment is reported here, with or without a change of text, because
                // this setter has no equality test.
                ReportPropertyChanging("NameSource");
                // SetValidValue with true accepts null, in line with IsNullable=true.
                _NameSource = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("NameSource");
            }
        }
        private string _NameSource;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                ReportPropertyChanging("Comment");
                // Comment follows the same rules as NameSource: it may be null, and every
                // assignment is reported.
                _Comment = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Comment");
            }
        }
        private string _Comment;
    
        #region Навигационные свойства
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ThermoPropertyModel", "FK_SubstPhaseR0_2", "SubstPhaseR0")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<global::Lorlevex.TeDy.Database.EDM.SubstPhaseR0> SubstPhaseR0
        {
            get
            {
                // The collection comes from the RelationshipManager, keyed by the full
                // relationship name and the target role. It holds the SubstPhaseR0 rows linked to
                // this source through FK_SubstPhaseR0_2.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lorlevex.TeDy.Database.EDM.SubstPhaseR0>("ThermoPropertyModel.FK_SubstPhaseR0_2", "SubstPhaseR0");
            }
            set
            {
                // A null assignment is ignored, so the existing collection stays in place. A
                // non-null collection is handed to InitializeRelatedCollection, which links it to
                // this entity.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lorlevex.TeDy.Database.EDM.SubstPhaseR0>("ThermoPropertyModel.FK_SubstPhaseR0_2", "SubstPhaseR0", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("ThermoPropertyModel", "FK_ThermData_0", "ThermData")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<global::Lorlevex.TeDy.Database.EDM.ThermData> ThermData
        {
            get
            {
                // This getter works like the one for SubstPhaseR0, but over the FK_ThermData_0
                // relationship and the ThermData role.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lorlevex.TeDy.Database.EDM.ThermData>("ThermoPropertyModel.FK_ThermData_0", "ThermData");
            }
            set
            {
                // As with SubstPhaseR0, a null assignment is ignored and only a non-null
                // collection is initialized.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lorlevex.TeDy.Database.EDM.ThermData>("ThermoPropertyModel.FK_ThermData_0", "ThermData", value);
                }
            }
        }
        #endregion
    }
    
    #endregion
    
}
