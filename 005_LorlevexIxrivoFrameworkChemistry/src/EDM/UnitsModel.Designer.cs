namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="Unit")]
    public partial class Unit : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Lorlevex.Ixrivo.Framework.Chemistry.EDM.Unit object.
        /// </summary>
        /// <param name="unitId">Initial value of the UnitId property.</param>
        public static Unit CreateUnit(int unitId)
        {
            return new Unit
            {
                UnitId = unitId,
            };
        }

        #region Данные

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int UnitId
        {
            get
            {
                return this._UnitId;
            }
            set
            {
                if (this._UnitId != value)
                {
                    this.UnitIdChanging(value);
                    this.ReportPropertyChanging("UnitId");
                    this._UnitId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("UnitId");
                    this.UnitIdChanged();
                }
            }
        }
        private int _UnitId;
        partial void UnitIdChanging(int value);
        partial void UnitIdChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Ru
        {
            get
            {
                return this._Ru;
            }
            set
            {
                this.RuChanging(value);
                this.ReportPropertyChanging("Ru");
                this._Ru = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Ru");
                this.RuChanged();
            }
        }
        private string _Ru;
        partial void RuChanging(string value);
        partial void RuChanged();

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Eng
        {
            get
            {
                return this._Eng;
            }
            set
            {
                this.EngChanging(value);
                this.ReportPropertyChanging("Eng");
                this._Eng = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Eng");
                this.EngChanged();
            }
        }
        private string _Eng;
        partial void EngChanging(string value);
        partial void EngChanged();
        #endregion

        #region Навигационные свойства
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Ch_0", "Ch")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.Ch> Ch
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.Ch>("CompoundsModel.FK_Ch_0", "Ch");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.Ch>("CompoundsModel.FK_Ch_0", "Ch", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_NormalState_0", "NormalState")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.NormalState> NormalState
        {
            get
            {
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.NormalState>("CompoundsModel.FK_NormalState_0", "NormalState");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::Lorlevex.Ixrivo.Framework.Chemistry.EDM.NormalState>("CompoundsModel.FK_NormalState_0", "NormalState", value);
                }
            }
        }
        #endregion

    }
}
