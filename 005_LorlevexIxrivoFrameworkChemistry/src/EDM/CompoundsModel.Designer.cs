namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM {
    using System;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="Source")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Source : EntityObject {
        /// <summary>
        /// Create a new Source object.
        /// </summary>
        /// <param name="sourceId">Initial value of the SourceId property.</param>
        /// <param name="sourceName">Initial value of the SourceName property.</param>
        public static Source CreateSource(int sourceId, string sourceName) {
            Source source = new Source();
            source.SourceId = sourceId;
            source.SourceName = sourceName;
            return source;
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SourceId {
            get {
                return _SourceId;
            }
            set {
                if (_SourceId != value) {
                    ReportPropertyChanging("SourceId");
                    _SourceId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SourceId");
                }
            }
        }
        private int _SourceId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string SourceName {
            get {
                return _SourceName;
            }
            set {
                ReportPropertyChanging("SourceName");
                _SourceName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("SourceName");
            }
        }
        private string _SourceName;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Comment {
            get {
                return _Comment;
            }
            set {
                ReportPropertyChanging("Comment");
                _Comment = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Comment");
            }
        }
        private string _Comment;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_NormalState_5", "NormalState")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<NormalState> NormalState {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<NormalState>("CompoundsModel.FK_NormalState_5", "NormalState");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<NormalState>("CompoundsModel.FK_NormalState_5", "NormalState", value);
                }
            }
        }
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_ThermData_4", "ThermData")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<ThermData> ThermData {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ThermData>("CompoundsModel.FK_ThermData_4", "ThermData");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ThermData>("CompoundsModel.FK_ThermData_4", "ThermData", value);
                }
            }
        }
    }
    
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="Spectrum")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Spectrum : EntityObject {
        /// <summary>
        /// Create a new Spectrum object.
        /// </summary>
        /// <param name="z">Initial value of the Z property.</param>
        /// <param name="aLvl">Initial value of the ALvl property.</param>
        /// <param name="spectrumTypeId">Initial value of the SpectrumTypeId property.</param>
        public static Spectrum CreateSpectrum(int z, int aLvl, int spectrumTypeId) {
            Spectrum spectrum = new Spectrum();
            spectrum.Z = z;
            spectrum.ALvl = aLvl;
            spectrum.SpectrumTypeId = spectrumTypeId;
            return spectrum;
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int Z {
            get {
                return _Z;
            }
            set {
                if (_Z != value) {
                    ReportPropertyChanging("Z");
                    _Z = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Z");
                }
            }
        }
        private int _Z;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int ALvl {
            get {
                return _ALvl;
            }
            set {
                if (_ALvl != value) {
                    ReportPropertyChanging("ALvl");
                    _ALvl = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ALvl");
                }
            }
        }
        private int _ALvl;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SpectrumTypeId {
            get {
                return _SpectrumTypeId;
            }
            set {
                if (_SpectrumTypeId != value) {
                    ReportPropertyChanging("SpectrumTypeId");
                    _SpectrumTypeId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SpectrumTypeId");
                }
            }
        }
        private int _SpectrumTypeId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Continuity {
            get {
                return _Continuity;
            }
            set {
                ReportPropertyChanging("Continuity");
                _Continuity = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Continuity");
            }
        }
        private string _Continuity;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Lambda {
            get {
                return _Lambda;
            }
            set {
                ReportPropertyChanging("Lambda");
                _Lambda = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Lambda");
            }
        }
        private Nullable<double> _Lambda;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Spectrum_0", "SpectrumType")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public SpectrumType SpectrumType {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SpectrumType>("CompoundsModel.FK_Spectrum_0", "SpectrumType").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SpectrumType>("CompoundsModel.FK_Spectrum_0", "SpectrumType").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<SpectrumType> SpectrumTypeReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SpectrumType>("CompoundsModel.FK_Spectrum_0", "SpectrumType");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<SpectrumType>("CompoundsModel.FK_Spectrum_0", "SpectrumType", value);
                }
            }
        }
    }
    
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="SpectrumLine")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class SpectrumLine : EntityObject {
        /// <summary>
        /// Create a new SpectrumLine object.
        /// </summary>
        /// <param name="z">Initial value of the Z property.</param>
        /// <param name="aLvl">Initial value of the ALvl property.</param>
        /// <param name="spectrumTypeId">Initial value of the SpectrumTypeId property.</param>
        /// <param name="spectrumLine1">Initial value of the SpectrumLine1 property.</param>
        public static SpectrumLine CreateSpectrumLine(int z, int aLvl, int spectrumTypeId, int spectrumLine1) {
            SpectrumLine spectrumLine = new SpectrumLine();
            spectrumLine.Z = z;
            spectrumLine.ALvl = aLvl;
            spectrumLine.SpectrumTypeId = spectrumTypeId;
            spectrumLine.SpectrumLine1 = spectrumLine1;
            return spectrumLine;
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int Z {
            get {
                return _Z;
            }
            set {
                if (_Z != value) {
                    ReportPropertyChanging("Z");
                    _Z = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Z");
                }
            }
        }
        private int _Z;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int ALvl {
            get {
                return _ALvl;
            }
            set {
                if (_ALvl != value) {
                    ReportPropertyChanging("ALvl");
                    _ALvl = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ALvl");
                }
            }
        }
        private int _ALvl;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SpectrumTypeId {
            get {
                return _SpectrumTypeId;
            }
            set {
                if (_SpectrumTypeId != value) {
                    ReportPropertyChanging("SpectrumTypeId");
                    _SpectrumTypeId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SpectrumTypeId");
                }
            }
        }
        private int _SpectrumTypeId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SpectrumLine1 {
            get {
                return _SpectrumLine1;
            }
            set {
                if (_SpectrumLine1 != value) {
                    ReportPropertyChanging("SpectrumLine1");
                    _SpectrumLine1 = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SpectrumLine1");
                }
            }
        }
        private int _SpectrumLine1;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Energy {
            get {
                return _Energy;
            }
            set {
                ReportPropertyChanging("Energy");
                _Energy = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Energy");
            }
        }
        private string _Energy;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Intensity {
            get {
                return _Intensity;
            }
            set {
                ReportPropertyChanging("Intensity");
                _Intensity = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Intensity");
            }
        }
        private Nullable<double> _Intensity;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_SpectrumLine_0", "SpectrumType")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public SpectrumType SpectrumType {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SpectrumType>("CompoundsModel.FK_SpectrumLine_0", "SpectrumType").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SpectrumType>("CompoundsModel.FK_SpectrumLine_0", "SpectrumType").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<SpectrumType> SpectrumTypeReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<SpectrumType>("CompoundsModel.FK_SpectrumLine_0", "SpectrumType");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<SpectrumType>("CompoundsModel.FK_SpectrumLine_0", "SpectrumType", value);
                }
            }
        }
    }
    
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="SpectrumType")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class SpectrumType : EntityObject {
        /// <summary>
        /// Create a new SpectrumType object.
        /// </summary>
        /// <param name="spectrumTypeId">Initial value of the SpectrumTypeId property.</param>
        public static SpectrumType CreateSpectrumType(int spectrumTypeId) {
            SpectrumType spectrumType = new SpectrumType();
            spectrumType.SpectrumTypeId = spectrumTypeId;
            return spectrumType;
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SpectrumTypeId {
            get {
                return _SpectrumTypeId;
            }
            set {
                if (_SpectrumTypeId != value) {
                    ReportPropertyChanging("SpectrumTypeId");
                    _SpectrumTypeId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SpectrumTypeId");
                }
            }
        }
        private int _SpectrumTypeId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string SpectrumName {
            get {
                return _SpectrumName;
            }
            set {
                ReportPropertyChanging("SpectrumName");
                _SpectrumName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SpectrumName");
            }
        }
        private string _SpectrumName;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Description {
            get {
                return _Description;
            }
            set {
                ReportPropertyChanging("Description");
                _Description = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Description");
            }
        }
        private string _Description;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Spectrum_0", "Spectrum")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Spectrum> Spectrum {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Spectrum>("CompoundsModel.FK_Spectrum_0", "Spectrum");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Spectrum>("CompoundsModel.FK_Spectrum_0", "Spectrum", value);
                }
            }
        }
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_SpectrumLine_0", "SpectrumLine")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<SpectrumLine> SpectrumLine {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<SpectrumLine>("CompoundsModel.FK_SpectrumLine_0", "SpectrumLine");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<SpectrumLine>("CompoundsModel.FK_SpectrumLine_0", "SpectrumLine", value);
                }
            }
        }
    }
    
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="Substances")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Substances : EntityObject {
        /// <summary>
        /// Create a new Substances object.
        /// </summary>
        /// <param name="substanceId">Initial value of the SubstanceId property.</param>
        /// <param name="suffixId">Initial value of the SuffixId property.</param>
        public static Substances CreateSubstances(int substanceId, int suffixId) {
            Substances substances = new Substances();
            substances.SubstanceId = substanceId;
            substances.SuffixId = suffixId;
            return substances;
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SubstanceId {
            get {
                return _SubstanceId;
            }
            set {
                if (_SubstanceId != value) {
                    ReportPropertyChanging("SubstanceId");
                    _SubstanceId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SubstanceId");
                }
            }
        }
        private int _SubstanceId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SuffixId {
            get {
                return _SuffixId;
            }
            set {
                if (_SuffixId != value) {
                    ReportPropertyChanging("SuffixId");
                    _SuffixId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SuffixId");
                }
            }
        }
        private int _SuffixId;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string StructuralFormula {
            get {
                return _StructuralFormula;
            }
            set {
                ReportPropertyChanging("StructuralFormula");
                _StructuralFormula = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("StructuralFormula");
            }
        }
        private string _StructuralFormula;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ChemicalName {
            get {
                return _ChemicalName;
            }
            set {
                ReportPropertyChanging("ChemicalName");
                _ChemicalName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ChemicalName");
            }
        }
        private string _ChemicalName;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string TrivialName {
            get {
                return _TrivialName;
            }
            set {
                ReportPropertyChanging("TrivialName");
                _TrivialName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("TrivialName");
            }
        }
        private string _TrivialName;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> MolecularWeight {
            get {
                return _MolecularWeight;
            }
            set {
                ReportPropertyChanging("MolecularWeight");
                _MolecularWeight = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("MolecularWeight");
            }
        }
        private Nullable<double> _MolecularWeight;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ChemicalNameRu {
            get {
                return _ChemicalNameRu;
            }
            set {
                ReportPropertyChanging("ChemicalNameRu");
                _ChemicalNameRu = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ChemicalNameRu");
            }
        }
        private string _ChemicalNameRu;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Substances_1", "Formula")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public Formula Formula {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Formula>("CompoundsModel.FK_Substances_1", "Formula").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Formula>("CompoundsModel.FK_Substances_1", "Formula").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Formula> FormulaReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Formula>("CompoundsModel.FK_Substances_1", "Formula");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Formula>("CompoundsModel.FK_Substances_1", "Formula", value);
                }
            }
        }
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Substances_0", "Suffix")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public Suffix Suffix {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Suffix>("CompoundsModel.FK_Substances_0", "Suffix").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Suffix>("CompoundsModel.FK_Substances_0", "Suffix").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Suffix> SuffixReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Suffix>("CompoundsModel.FK_Substances_0", "Suffix");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Suffix>("CompoundsModel.FK_Substances_0", "Suffix", value);
                }
            }
        }
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "SubstancesNormalState", "NormalState")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<NormalState> NormalState {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<NormalState>("CompoundsModel.SubstancesNormalState", "NormalState");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<NormalState>("CompoundsModel.SubstancesNormalState", "NormalState", value);
                }
            }
        }
    }
    
    [EdmEntityTypeAttribute(NamespaceName="CompoundsModel", Name="Suffix")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Suffix : EntityObject {
        /// <summary>
        /// Create a new Suffix object.
        /// </summary>
        /// <param name="suffixName">Initial value of the SuffixName property.</param>
        /// <param name="suffixId">Initial value of the SuffixId property.</param>
        public static Suffix CreateSuffix(string suffixName, int suffixId) {
            Suffix suffix = new Suffix();
            suffix.SuffixName = suffixName;
            suffix.SuffixId = suffixId;
            return suffix;
        }
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string SuffixName {
            get {
                return _SuffixName;
            }
            set {
                ReportPropertyChanging("SuffixName");
                _SuffixName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("SuffixName");
            }
        }
        private string _SuffixName;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Comment {
            get {
                return _Comment;
            }
            set {
                ReportPropertyChanging("Comment");
                _Comment = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Comment");
            }
        }
        private string _Comment;
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int SuffixId {
            get {
                return _SuffixId;
            }
            set {
                if (_SuffixId != value) {
                    ReportPropertyChanging("SuffixId");
                    _SuffixId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("SuffixId");
                }
            }
        }
        private int _SuffixId;
        
        [EdmRelationshipNavigationPropertyAttribute("CompoundsModel", "FK_Substances_0", "Substances")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<Substances> Substances {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Substances>("CompoundsModel.FK_Substances_0", "Substances");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Substances>("CompoundsModel.FK_Substances_0", "Substances", value);
                }
            }
        }
    }
}
