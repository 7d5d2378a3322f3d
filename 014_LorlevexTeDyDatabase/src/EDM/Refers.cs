#pragma warning disable 1591

namespace Lorlevex.TeDy.Database.EDM
{
    #region Сущности

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="ThermoPropertyModel", Name="Refers")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class Refers : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Refers object.
        /// </summary>
        /// <param name="substanceId">Initial value of the SubstanceId property.</param>
        /// <param name="phaseId">Initial value of the PhaseId property.</param>
        /// <param name="sourceId">Initial value of the SourceId property.</param>
        public static Refers CreateRefers(int substanceId, int phaseId, int sourceId)
        {
            // A new Refers starts with all three key fields at 0 and all three strings at null.
            Refers refers = new Refers();
            // The key setters skip equal values, so a key argument of 0 leaves no change record.
            // For example, CreateRefers(0, 2, 5) raises change events only for PhaseId and
            // SourceId.
            refers.SubstanceId = substanceId;
            refers.PhaseId = phaseId;
            refers.SourceId = sourceId;
            return refers;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int SubstanceId
        {
            get
            {
                return _SubstanceId;
            }
            set
            {
                // Writing the value the key already holds does nothing, so no change is reported
                // for it.
                if (_SubstanceId != value)
                {
                    // This notice must come before the field changes, so that Entity Framework can
                    // still read the old key value. On an entity the context already tracks,
                    // Entity Framework refuses a change to a key property.
                    ReportPropertyChanging("SubstanceId");
                    // For an int, SetValidValue hands the value back as it is, and no range check
                    // is done.
                    _SubstanceId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SubstanceId");
                }
            }
        }
        /// <summary>
        /// This field holds the SubstanceId part of the composite key. It is read and written only
        /// through the property.
        /// </summary>
        private int _SubstanceId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PhaseId
        {
            get
            {
                return _PhaseId;
            }
            set
            {
                // Like SubstanceId, this setter skips equal values and reports a change only for a
                // new value.
                if (_PhaseId != value)
                {
                    ReportPropertyChanging("PhaseId");
                    _PhaseId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PhaseId");
                }
            }
        }
        private int _PhaseId;
    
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
                // This is the third key part, guarded in the same way as the other two.
                if (_SourceId != value)
                {
                    ReportPropertyChanging("SourceId");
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
        public string H_S
        {
            get
            {
                return _H_S;
            }
            set
            {
                // String setters have no equality check, so assigning the same text again still
                // raises both change events.
                ReportPropertyChanging("H_S");
                // The true argument tells SetValidValue that null is allowed, which matches
                // IsNullable=true on the attribute.
                _H_S = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("H_S");
            }
        }
        private string _H_S;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Cp
        {
            get
            {
                return _Cp;
            }
            set
            {
                ReportPropertyChanging("Cp");
                // Cp follows the same rules as H_S: it may be null, and every assignment is
                // reported.
                _Cp = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Cp");
            }
        }
        private string _Cp;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Remarks
        {
            get
            {
                return _Remarks;
            }
            set
            {
                ReportPropertyChanging("Remarks");
                // Remarks may be null, and every assignment is reported, even one that keeps the
                // same text.
                _Remarks = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Remarks");
            }
        }
        private string _Remarks;
    }
    
    #endregion
    
}
