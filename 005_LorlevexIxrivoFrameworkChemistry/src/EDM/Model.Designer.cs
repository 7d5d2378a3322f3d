using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM
{
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="Ch")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Ch : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Создание нового объекта Ch.
        /// </summary>
        /// <param name="z">Исходное значение свойства Z.</param>
        public static Ch CreateCh(global::System.Int32 z)
        {
            Ch ch = new Ch();
            ch.Z = z;
            return ch;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Z
        {
            get
            {
                return _Z;
            }
            set
            {
                if (_Z != value)
                {
                    OnZChanging(value);
                    ReportPropertyChanging("Z");
                    _Z = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Z");
                    OnZChanged();
                }
            }
        }
        private global::System.Int32 _Z;
        partial void OnZChanging(global::System.Int32 value);
        partial void OnZChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> IntChGroup
        {
            get
            {
                return _IntChGroup;
            }
            set
            {
                OnIntChGroupChanging(value);
                ReportPropertyChanging("IntChGroup");
                _IntChGroup = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IntChGroup");
                OnIntChGroupChanged();
            }
        }
        private Nullable<global::System.Int32> _IntChGroup;
        partial void OnIntChGroupChanging(Nullable<global::System.Int32> value);
        partial void OnIntChGroupChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> RuChGroup
        {
            get
            {
                return _RuChGroup;
            }
            set
            {
                OnRuChGroupChanging(value);
                ReportPropertyChanging("RuChGroup");
                _RuChGroup = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RuChGroup");
                OnRuChGroupChanged();
            }
        }
        private Nullable<global::System.Int32> _RuChGroup;
        partial void OnRuChGroupChanging(Nullable<global::System.Int32> value);
        partial void OnRuChGroupChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> RuPeriod
        {
            get
            {
                return _RuPeriod;
            }
            set
            {
                OnRuPeriodChanging(value);
                ReportPropertyChanging("RuPeriod");
                _RuPeriod = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RuPeriod");
                OnRuPeriodChanged();
            }
        }
        private Nullable<global::System.Int32> _RuPeriod;
        partial void OnRuPeriodChanging(Nullable<global::System.Int32> value);
        partial void OnRuPeriodChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> IntPeriod
        {
            get
            {
                return _IntPeriod;
            }
            set
            {
                OnIntPeriodChanging(value);
                ReportPropertyChanging("IntPeriod");
                _IntPeriod = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IntPeriod");
                OnIntPeriodChanged();
            }
        }
        private Nullable<global::System.Int32> _IntPeriod;
        partial void OnIntPeriodChanging(Nullable<global::System.Int32> value);
        partial void OnIntPeriodChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> AtomicWeight
        {
            get
            {
                return _AtomicWeight;
            }
            set
            {
                OnAtomicWeightChanging(value);
                ReportPropertyChanging("AtomicWeight");
                _AtomicWeight = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AtomicWeight");
                OnAtomicWeightChanged();
            }
        }
        private Nullable<global::System.Double> _AtomicWeight;
        partial void OnAtomicWeightChanging(Nullable<global::System.Double> value);
        partial void OnAtomicWeightChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ChName
        {
            get
            {
                return _ChName;
            }
            set
            {
                OnChNameChanging(value);
                ReportPropertyChanging("ChName");
                _ChName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ChName");
                OnChNameChanged();
            }
        }
        private global::System.String _ChName;
        partial void OnChNameChanging(global::System.String value);
        partial void OnChNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String RuName
        {
            get
            {
                return _RuName;
            }
            set
            {
                OnRuNameChanging(value);
                ReportPropertyChanging("RuName");
                _RuName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("RuName");
                OnRuNameChanged();
            }
        }
        private global::System.String _RuName;
        partial void OnRuNameChanging(global::System.String value);
        partial void OnRuNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> OxidationStates
        {
            get
            {
                return _OxidationStates;
            }
            set
            {
                OnOxidationStatesChanging(value);
                ReportPropertyChanging("OxidationStates");
                _OxidationStates = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("OxidationStates");
                OnOxidationStatesChanged();
            }
        }
        private Nullable<global::System.Int32> _OxidationStates;
        partial void OnOxidationStatesChanging(Nullable<global::System.Int32> value);
        partial void OnOxidationStatesChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> BoilingPoint
        {
            get
            {
                return _BoilingPoint;
            }
            set
            {
                OnBoilingPointChanging(value);
                ReportPropertyChanging("BoilingPoint");
                _BoilingPoint = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("BoilingPoint");
                OnBoilingPointChanged();
            }
        }
        private Nullable<global::System.Double> _BoilingPoint;
        partial void OnBoilingPointChanging(Nullable<global::System.Double> value);
        partial void OnBoilingPointChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String BoilingPointUnit
        {
            get
            {
                return _BoilingPointUnit;
            }
            set
            {
                OnBoilingPointUnitChanging(value);
                ReportPropertyChanging("BoilingPointUnit");
                _BoilingPointUnit = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("BoilingPointUnit");
                OnBoilingPointUnitChanged();
            }
        }
        private global::System.String _BoilingPointUnit;
        partial void OnBoilingPointUnitChanging(global::System.String value);
        partial void OnBoilingPointUnitChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> MeltingPoint
        {
            get
            {
                return _MeltingPoint;
            }
            set
            {
                OnMeltingPointChanging(value);
                ReportPropertyChanging("MeltingPoint");
                _MeltingPoint = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("MeltingPoint");
                OnMeltingPointChanged();
            }
        }
        private Nullable<global::System.Double> _MeltingPoint;
        partial void OnMeltingPointChanging(Nullable<global::System.Double> value);
        partial void OnMeltingPointChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String MeltingPointUnit
        {
            get
            {
                return _MeltingPointUnit;
            }
            set
            {
                OnMeltingPointUnitChanging(value);
                ReportPropertyChanging("MeltingPointUnit");
                _MeltingPointUnit = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MeltingPointUnit");
                OnMeltingPointUnitChanged();
            }
        }
        private global::System.String _MeltingPointUnit;
        partial void OnMeltingPointUnitChanging(global::System.String value);
        partial void OnMeltingPointUnitChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> Density
        {
            get
            {
                return _Density;
            }
            set
            {
                OnDensityChanging(value);
                ReportPropertyChanging("Density");
                _Density = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Density");
                OnDensityChanged();
            }
        }
        private Nullable<global::System.Double> _Density;
        partial void OnDensityChanging(Nullable<global::System.Double> value);
        partial void OnDensityChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> UnitId
        {
            get
            {
                return _UnitId;
            }
            set
            {
                OnUnitIdChanging(value);
                ReportPropertyChanging("UnitId");
                _UnitId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UnitId");
                OnUnitIdChanged();
            }
        }
        private Nullable<global::System.Int32> _UnitId;
        partial void OnUnitIdChanging(Nullable<global::System.Int32> value);
        partial void OnUnitIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ElectronConfiguration
        {
            get
            {
                return _ElectronConfiguration;
            }
            set
            {
                OnElectronConfigurationChanging(value);
                ReportPropertyChanging("ElectronConfiguration");
                _ElectronConfiguration = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ElectronConfiguration");
                OnElectronConfigurationChanged();
            }
        }
        private global::System.String _ElectronConfiguration;
        partial void OnElectronConfigurationChanging(global::System.String value);
        partial void OnElectronConfigurationChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> CovalentRadius
        {
            get
            {
                return _CovalentRadius;
            }
            set
            {
                OnCovalentRadiusChanging(value);
                ReportPropertyChanging("CovalentRadius");
                _CovalentRadius = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CovalentRadius");
                OnCovalentRadiusChanged();
            }
        }
        private Nullable<global::System.Double> _CovalentRadius;
        partial void OnCovalentRadiusChanging(Nullable<global::System.Double> value);
        partial void OnCovalentRadiusChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CovalentRadiusUnit
        {
            get
            {
                return _CovalentRadiusUnit;
            }
            set
            {
                OnCovalentRadiusUnitChanging(value);
                ReportPropertyChanging("CovalentRadiusUnit");
                _CovalentRadiusUnit = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CovalentRadiusUnit");
                OnCovalentRadiusUnitChanged();
            }
        }
        private global::System.String _CovalentRadiusUnit;
        partial void OnCovalentRadiusUnitChanging(global::System.String value);
        partial void OnCovalentRadiusUnitChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> ElectroNegativity
        {
            get
            {
                return _ElectroNegativity;
            }
            set
            {
                OnElectroNegativityChanging(value);
                ReportPropertyChanging("ElectroNegativity");
                _ElectroNegativity = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ElectroNegativity");
                OnElectroNegativityChanged();
            }
        }
        private Nullable<global::System.Double> _ElectroNegativity;
        partial void OnElectroNegativityChanging(Nullable<global::System.Double> value);
        partial void OnElectroNegativityChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> AtomicRadius
        {
            get
            {
                return _AtomicRadius;
            }
            set
            {
                OnAtomicRadiusChanging(value);
                ReportPropertyChanging("AtomicRadius");
                _AtomicRadius = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AtomicRadius");
                OnAtomicRadiusChanged();
            }
        }
        private Nullable<global::System.Double> _AtomicRadius;
        partial void OnAtomicRadiusChanging(Nullable<global::System.Double> value);
        partial void OnAtomicRadiusChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String AtomicRadiusUnit
        {
            get
            {
                return _AtomicRadiusUnit;
            }
            set
            {
                OnAtomicRadiusUnitChanging(value);
                ReportPropertyChanging("AtomicRadiusUnit");
                _AtomicRadiusUnit = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("AtomicRadiusUnit");
                OnAtomicRadiusUnitChanged();
            }
        }
        private global::System.String _AtomicRadiusUnit;
        partial void OnAtomicRadiusUnitChanging(global::System.String value);
        partial void OnAtomicRadiusUnitChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> HeatOfVaporization
        {
            get
            {
                return _HeatOfVaporization;
            }
            set
            {
                OnHeatOfVaporizationChanging(value);
                ReportPropertyChanging("HeatOfVaporization");
                _HeatOfVaporization = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("HeatOfVaporization");
                OnHeatOfVaporizationChanged();
            }
        }
        private Nullable<global::System.Double> _HeatOfVaporization;
        partial void OnHeatOfVaporizationChanging(Nullable<global::System.Double> value);
        partial void OnHeatOfVaporizationChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String HeatOfVaporizationUnit
        {
            get
            {
                return _HeatOfVaporizationUnit;
            }
            set
            {
                OnHeatOfVaporizationUnitChanging(value);
                ReportPropertyChanging("HeatOfVaporizationUnit");
                _HeatOfVaporizationUnit = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("HeatOfVaporizationUnit");
                OnHeatOfVaporizationUnitChanged();
            }
        }
        private global::System.String _HeatOfVaporizationUnit;
        partial void OnHeatOfVaporizationUnitChanging(global::System.String value);
        partial void OnHeatOfVaporizationUnitChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> AtomicVolume
        {
            get
            {
                return _AtomicVolume;
            }
            set
            {
                OnAtomicVolumeChanging(value);
                ReportPropertyChanging("AtomicVolume");
                _AtomicVolume = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AtomicVolume");
                OnAtomicVolumeChanged();
            }
        }
        private Nullable<global::System.Double> _AtomicVolume;
        partial void OnAtomicVolumeChanging(Nullable<global::System.Double> value);
        partial void OnAtomicVolumeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String AtomicVolumeUnit
        {
            get
            {
                return _AtomicVolumeUnit;
            }
            set
            {
                OnAtomicVolumeUnitChanging(value);
                ReportPropertyChanging("AtomicVolumeUnit");
                _AtomicVolumeUnit = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("AtomicVolumeUnit");
                OnAtomicVolumeUnitChanged();
            }
        }
        private global::System.String _AtomicVolumeUnit;
        partial void OnAtomicVolumeUnitChanging(global::System.String value);
        partial void OnAtomicVolumeUnitChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> HeatOfFusion
        {
            get
            {
                return _HeatOfFusion;
            }
            set
            {
                OnHeatOfFusionChanging(value);
                ReportPropertyChanging("HeatOfFusion");
                _HeatOfFusion = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("HeatOfFusion");
                OnHeatOfFusionChanged();
            }
        }
        private Nullable<global::System.Double> _HeatOfFusion;
        partial void OnHeatOfFusionChanging(Nullable<global::System.Double> value);
        partial void OnHeatOfFusionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String HeatOfFusionUnit
        {
            get
            {
                return _HeatOfFusionUnit;
            }
            set
            {
                OnHeatOfFusionUnitChanging(value);
                ReportPropertyChanging("HeatOfFusionUnit");
                _HeatOfFusionUnit = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("HeatOfFusionUnit");
                OnHeatOfFusionUnitChanged();
            }
        }
        private global::System.String _HeatOfFusionUnit;
        partial void OnHeatOfFusionUnitChanging(global::System.String value);
        partial void OnHeatOfFusionUnitChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> IonizationPotential
        {
            get
            {
                return _IonizationPotential;
            }
            set
            {
                OnIonizationPotentialChanging(value);
                ReportPropertyChanging("IonizationPotential");
                _IonizationPotential = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IonizationPotential");
                OnIonizationPotentialChanged();
            }
        }
        private Nullable<global::System.Double> _IonizationPotential;
        partial void OnIonizationPotentialChanging(Nullable<global::System.Double> value);
        partial void OnIonizationPotentialChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> SpecificHeatCapacity
        {
            get
            {
                return _SpecificHeatCapacity;
            }
            set
            {
                OnSpecificHeatCapacityChanging(value);
                ReportPropertyChanging("SpecificHeatCapacity");
                _SpecificHeatCapacity = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("SpecificHeatCapacity");
                OnSpecificHeatCapacityChanged();
            }
        }
        private Nullable<global::System.Double> _SpecificHeatCapacity;
        partial void OnSpecificHeatCapacityChanging(Nullable<global::System.Double> value);
        partial void OnSpecificHeatCapacityChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String SpecificHeatCapacityUnit
        {
            get
            {
                return _SpecificHeatCapacityUnit;
            }
            set
            {
                OnSpecificHeatCapacityUnitChanging(value);
                ReportPropertyChanging("SpecificHeatCapacityUnit");
                _SpecificHeatCapacityUnit = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SpecificHeatCapacityUnit");
                OnSpecificHeatCapacityUnitChanged();
            }
        }
        private global::System.String _SpecificHeatCapacityUnit;
        partial void OnSpecificHeatCapacityUnitChanging(global::System.String value);
        partial void OnSpecificHeatCapacityUnitChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> ThermalConductivity
        {
            get
            {
                return _ThermalConductivity;
            }
            set
            {
                OnThermalConductivityChanging(value);
                ReportPropertyChanging("ThermalConductivity");
                _ThermalConductivity = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ThermalConductivity");
                OnThermalConductivityChanged();
            }
        }
        private Nullable<global::System.Double> _ThermalConductivity;
        partial void OnThermalConductivityChanging(Nullable<global::System.Double> value);
        partial void OnThermalConductivityChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ThermalConductivityUnit
        {
            get
            {
                return _ThermalConductivityUnit;
            }
            set
            {
                OnThermalConductivityUnitChanging(value);
                ReportPropertyChanging("ThermalConductivityUnit");
                _ThermalConductivityUnit = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ThermalConductivityUnit");
                OnThermalConductivityUnitChanged();
            }
        }
        private global::System.String _ThermalConductivityUnit;
        partial void OnThermalConductivityUnitChanging(global::System.String value);
        partial void OnThermalConductivityUnitChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Ch_0", "Unit")]
        public Unit Unit
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Unit>("CompoundsModel.FK_Ch_0", "Unit").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Unit>("CompoundsModel.FK_Ch_0", "Unit").Value = value;
            }
        }
        /// <summary>
        /// Вход метода устаревшего API для разработки :ref:`LINQ to Entities <http://www.go.microsoft.com/fwlink/?LinkID=398854>`. Используйте свойство :ref:`Unit <http://www.go.microsoft.com/fwlink/?LinkID=398862>`.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Unit> UnitReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Unit>("CompoundsModel.FK_Ch_0", "Unit");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Unit>("CompoundsModel.FK_Ch_0", "Unit", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ChComp_0", "ChComp")]
        public EntityCollection<ChComp> ChComp
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ChComp>("CompoundsModel.FK_ChComp_0", "ChComp");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ChComp>("CompoundsModel.FK_ChComp_0", "ChComp", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ChSubstance_1", "ChSubstance")]
        public EntityCollection<ChSubstance> ChSubstance
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ChSubstance>("CompoundsModel.FK_ChSubstance_1", "ChSubstance");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ChSubstance>("CompoundsModel.FK_ChSubstance_1", "ChSubstance", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Iso_0", "Iso")]
        public EntityCollection<Iso> Iso
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Iso>("CompoundsModel.FK_Iso_0", "Iso");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Iso>("CompoundsModel.FK_Iso_0", "Iso", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "ChGroup", "ChFamily")]
        public EntityCollection<ChFamily> ChFamily
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ChFamily>("CompoundsModel.ChGroup", "ChFamily");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ChFamily>("CompoundsModel.ChGroup", "ChFamily", value);
                }
            }
        }

        #endregion

    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="ChComp")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class ChComp : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Создание нового объекта ChComp.
        /// </summary>
        /// <param name="сhCompId">Исходное значение свойства СhCompId.</param>
        /// <param name="z">Исходное значение свойства Z.</param>
        public static ChComp CreateChComp(global::System.Int32 сhCompId, global::System.Int32 z)
        {
            ChComp chComp = new ChComp();
            chComp.СhCompId = сhCompId;
            chComp.Z = z;
            return chComp;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 СhCompId
        {
            get
            {
                return _СhCompId;
            }
            set
            {
                if (_СhCompId != value)
                {
                    ОnСhCompIdChanging(value);
                    ReportPropertyChanging("СhCompId");
                    _СhCompId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("СhCompId");
                    ОnСhCompIdChanged();
                }
            }
        }
        private global::System.Int32 _СhCompId;
        partial void ОnСhCompIdChanging(global::System.Int32 value);
        partial void ОnСhCompIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 Z
        {
            get
            {
                return _Z;
            }
            set
            {
                if (_Z != value)
                {
                    OnZChanging(value);
                    ReportPropertyChanging("Z");
                    _Z = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Z");
                    OnZChanged();
                }
            }
        }
        private global::System.Int32 _Z;
        partial void OnZChanging(global::System.Int32 value);
        partial void OnZChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> Part
        {
            get
            {
                return _Part;
            }
            set
            {
                OnPartChanging(value);
                ReportPropertyChanging("Part");
                _Part = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Part");
                OnPartChanged();
            }
        }
        private Nullable<global::System.Double> _Part;
        partial void OnPartChanging(Nullable<global::System.Double> value);
        partial void OnPartChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ChComp_0", "Ch")]
        public Ch Ch
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Ch>("CompoundsModel.FK_ChComp_0", "Ch").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Ch>("CompoundsModel.FK_ChComp_0", "Ch").Value = value;
            }
        }
        /// <summary>
        /// Вход метода устаревшего API для разработки :ref:`LINQ to Entities <http://www.go.microsoft.com/fwlink/?LinkID=398854>`. Используйте свойство :ref:`Ch <http://www.go.microsoft.com/fwlink/?LinkID=398864>`.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Ch> ChReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Ch>("CompoundsModel.FK_ChComp_0", "Ch");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Ch>("CompoundsModel.FK_ChComp_0", "Ch", value);
                }
            }
        }

        #endregion

    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="ChFamily")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class ChFamily : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Создание нового объекта ChFamily.
        /// </summary>
        /// <param name="chFamilyId">Исходное значение свойства ChFamilyId.</param>
        public static ChFamily CreateChFamily(global::System.Int32 chFamilyId)
        {
            ChFamily chFamily = new ChFamily();
            chFamily.ChFamilyId = chFamilyId;
            return chFamily;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ChFamilyId
        {
            get
            {
                return _ChFamilyId;
            }
            set
            {
                if (_ChFamilyId != value)
                {
                    OnChFamilyIdChanging(value);
                    ReportPropertyChanging("ChFamilyId");
                    _ChFamilyId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ChFamilyId");
                    OnChFamilyIdChanged();
                }
            }
        }
        private global::System.Int32 _ChFamilyId;
        partial void OnChFamilyIdChanging(global::System.Int32 value);
        partial void OnChFamilyIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String FamilyNameRu
        {
            get
            {
                return _FamilyNameRu;
            }
            set
            {
                OnFamilyNameRuChanging(value);
                ReportPropertyChanging("FamilyNameRu");
                _FamilyNameRu = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FamilyNameRu");
                OnFamilyNameRuChanged();
            }
        }
        private global::System.String _FamilyNameRu;
        partial void OnFamilyNameRuChanging(global::System.String value);
        partial void OnFamilyNameRuChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String FamilyName
        {
            get
            {
                return _FamilyName;
            }
            set
            {
                OnFamilyNameChanging(value);
                ReportPropertyChanging("FamilyName");
                _FamilyName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FamilyName");
                OnFamilyNameChanged();
            }
        }
        private global::System.String _FamilyName;
        partial void OnFamilyNameChanging(global::System.String value);
        partial void OnFamilyNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Synonyms
        {
            get
            {
                return _Synonyms;
            }
            set
            {
                OnSynonymsChanging(value);
                ReportPropertyChanging("Synonyms");
                _Synonyms = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Synonyms");
                OnSynonymsChanged();
            }
        }
        private global::System.String _Synonyms;
        partial void OnSynonymsChanging(global::System.String value);
        partial void OnSynonymsChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "ChGroup", "Ch")]
        public EntityCollection<Ch> Ch
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Ch>("CompoundsModel.ChGroup", "Ch");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Ch>("CompoundsModel.ChGroup", "Ch", value);
                }
            }
        }

        #endregion

    }

    #endregion

    
}
