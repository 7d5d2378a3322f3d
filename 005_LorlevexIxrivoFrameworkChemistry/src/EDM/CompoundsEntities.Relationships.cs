using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects.DataClasses;
using Lorlevex.Ixrivo.Framework.Chemistry.EDM;

// Модель сущностей CompoundsModel этой сборки и ее связи, по которым ходят навигационные свойства.
[assembly: EdmSchema]
[assembly: EdmRelationship("CompoundsModel", "FK_Ch_0", "Unit", RelationshipMultiplicity.ZeroOrOne, typeof(Unit), "Ch", RelationshipMultiplicity.Many, typeof(Ch), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_ChComp_0", "Ch", RelationshipMultiplicity.One, typeof(Ch), "ChComp", RelationshipMultiplicity.Many, typeof(ChComp), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_ChSubstance_0", "Formula", RelationshipMultiplicity.One, typeof(Formula), "ChSubstance", RelationshipMultiplicity.Many, typeof(ChSubstance), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_ChSubstance_1", "Ch", RelationshipMultiplicity.One, typeof(Ch), "ChSubstance", RelationshipMultiplicity.Many, typeof(ChSubstance), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_Iso_0", "Ch", RelationshipMultiplicity.One, typeof(Ch), "Iso", RelationshipMultiplicity.Many, typeof(Iso), true)]
[assembly: EdmRelationship("CompoundsModel", "ChGroup", "Ch", RelationshipMultiplicity.Many, typeof(Ch), "ChFamily", RelationshipMultiplicity.Many, typeof(ChFamily))]
[assembly: EdmRelationship("CompoundsModel", "FK_Decay_4", "DecayType", RelationshipMultiplicity.One, typeof(DecayType), "Decay", RelationshipMultiplicity.Many, typeof(Decay), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_IsoComp_0", "IsoCompDescription", RelationshipMultiplicity.One, typeof(IsoCompDescription), "IsoComp", RelationshipMultiplicity.Many, typeof(IsoComp), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_NormalState_0", "Unit", RelationshipMultiplicity.ZeroOrOne, typeof(Unit), "NormalState", RelationshipMultiplicity.Many, typeof(NormalState), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_NormalState_5", "Source", RelationshipMultiplicity.One, typeof(Source), "NormalState", RelationshipMultiplicity.Many, typeof(NormalState), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_NormalState_6", "PhaseState", RelationshipMultiplicity.One, typeof(PhaseState), "NormalState", RelationshipMultiplicity.Many, typeof(NormalState), true)]
[assembly: EdmRelationship("CompoundsModel", "SubstancesNormalState", "Substances", RelationshipMultiplicity.One, typeof(Substances), "NormalState", RelationshipMultiplicity.Many, typeof(NormalState), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_PolynomialData_4", "PhaseState", RelationshipMultiplicity.One, typeof(PhaseState), "PolynomialData", RelationshipMultiplicity.Many, typeof(PolynomialData), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_ThermData_4", "Source", RelationshipMultiplicity.One, typeof(Source), "ThermData", RelationshipMultiplicity.Many, typeof(ThermData), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_ThermData_5", "PhaseState", RelationshipMultiplicity.One, typeof(PhaseState), "ThermData", RelationshipMultiplicity.Many, typeof(ThermData), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_Spectrum_0", "SpectrumType", RelationshipMultiplicity.One, typeof(SpectrumType), "Spectrum", RelationshipMultiplicity.Many, typeof(Spectrum), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_SpectrumLine_0", "SpectrumType", RelationshipMultiplicity.One, typeof(SpectrumType), "SpectrumLine", RelationshipMultiplicity.Many, typeof(SpectrumLine), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_Substances_0", "Suffix", RelationshipMultiplicity.One, typeof(Suffix), "Substances", RelationshipMultiplicity.Many, typeof(Substances), true)]
[assembly: EdmRelationship("CompoundsModel", "FK_Substances_1", "Formula", RelationshipMultiplicity.One, typeof(Formula), "Substances", RelationshipMultiplicity.Many, typeof(Substances), true)]
