-- Compounds database of Lorlevex.Ixrivo.Framework.Chemistry (EF model CompoundsModel, context CompoundsEntities).
-- Build: sqlite3 Compounds.db < Compounds.sql
-- Compound reads densities along Formula -> Substances (SuffixId 6214, STP) -> NormalState (by Prevalence)
-- -> PhaseState.PhaseName and Unit.Eng. Densities: CRC Handbook of Chemistry and Physics (solids and liquids
-- at 25 C unless noted; gases at 0 C and 101.325 kPa).

BEGIN TRANSACTION;

CREATE TABLE Ch (Z int NOT NULL, IntChGroup int, RuChGroup int, RuPeriod int, IntPeriod int, AtomicWeight real, ChName nvarchar, RuName nvarchar, OxidationStates int, BoilingPoint real, BoilingPointUnit nvarchar, MeltingPoint real, MeltingPointUnit nvarchar, Density real, UnitId int, ElectronConfiguration nvarchar, CovalentRadius real, CovalentRadiusUnit nvarchar, ElectroNegativity real, AtomicRadius real, AtomicRadiusUnit nvarchar, HeatOfVaporization real, HeatOfVaporizationUnit nvarchar, AtomicVolume real, AtomicVolumeUnit nvarchar, HeatOfFusion real, HeatOfFusionUnit nvarchar, IonizationPotential real, SpecificHeatCapacity real, SpecificHeatCapacityUnit nvarchar, ThermalConductivity real, ThermalConductivityUnit nvarchar, PRIMARY KEY (Z));
CREATE TABLE ChComp (ChCompId int NOT NULL, Z int NOT NULL, Part real, PRIMARY KEY (ChCompId, Z));
CREATE TABLE ChFamily (ChFamilyId int NOT NULL, FamilyNameRu nvarchar, FamilyName nvarchar, Synonyms nvarchar, PRIMARY KEY (ChFamilyId));
CREATE TABLE ChSubstance (Z int NOT NULL, SubstanceId int NOT NULL, Factor real, PRIMARY KEY (Z, SubstanceId));
CREATE TABLE Decay (Z int NOT NULL, ALvl int NOT NULL, DecType int NOT NULL, Value real, PRIMARY KEY (Z, ALvl, DecType));
CREATE TABLE DecayType (DecType int NOT NULL, DecayName nvarchar, Description nvarchar, PRIMARY KEY (DecType));
CREATE TABLE Formula (SubstanceId int NOT NULL, Formula nvarchar, PRIMARY KEY (SubstanceId));
CREATE TABLE Iso (Z int NOT NULL, ALvl int NOT NULL, IsoName nvarchar, DecayIndex int, VizartIndex int, NatConc real, PRIMARY KEY (Z, ALvl));
CREATE TABLE IsoComp (IsoCompId int NOT NULL, Z int NOT NULL, ALvl int NOT NULL, Part real, PRIMARY KEY (IsoCompId, Z, ALvl));
CREATE TABLE IsoCompDescription (IsoCompId int NOT NULL, Comment nvarchar, UnitTypeId int, HCCoord nvarchar NOT NULL, PRIMARY KEY (IsoCompId));
CREATE TABLE NormalState (SubstanceId int NOT NULL, SuffixId int NOT NULL, PhaseId int NOT NULL, SourceId int NOT NULL, Colour real, Solubility real, TMelting real, TBoiling real, Ro0 real, UnitId int, Comment nvarchar, Rkr real, Prevalence real, PRIMARY KEY (SubstanceId, SuffixId, PhaseId, SourceId));
CREATE TABLE PhaseState (PhaseId int NOT NULL, PhaseName nvarchar, PhaseNameRu nvarchar, PRIMARY KEY (PhaseId));
CREATE TABLE PolynomialData (SubstanceId int NOT NULL, SuffixId int NOT NULL, PhaseId int NOT NULL, P real NOT NULL, T1 real NOT NULL, T2 real NOT NULL, H real, S real, A real, B real, C real, D real, Ro real, Reference nvarchar, Precision real, TMelting real, TBoiling real, Colour real, Solubility real, PRIMARY KEY (SubstanceId, SuffixId, PhaseId, P, T1, T2));
CREATE TABLE Source (SourceId int NOT NULL, SourceName nvarchar NOT NULL, Comment nvarchar, PRIMARY KEY (SourceId));
CREATE TABLE Spectrum (Z int NOT NULL, ALvl int NOT NULL, SpectrumTypeId int NOT NULL, Continuity nvarchar, Lambda real, PRIMARY KEY (Z, ALvl, SpectrumTypeId));
CREATE TABLE SpectrumLine (Z int NOT NULL, ALvl int NOT NULL, SpectrumTypeId int NOT NULL, SpectrumLine int NOT NULL, Energy nvarchar, Intensity real, PRIMARY KEY (Z, ALvl, SpectrumTypeId, SpectrumLine));
CREATE TABLE SpectrumType (SpectrumTypeId int NOT NULL, SpectrumName nvarchar, Description nvarchar, PRIMARY KEY (SpectrumTypeId));
CREATE TABLE Substances (SubstanceId int NOT NULL, SuffixId int NOT NULL, StructuralFormula nvarchar, ChemicalName nvarchar, TrivialName nvarchar, MolecularWeight real, ChemicalNameRu nvarchar, PRIMARY KEY (SubstanceId, SuffixId));
CREATE TABLE Suffix (SuffixName nvarchar NOT NULL, Comment nvarchar, SuffixId int NOT NULL, PRIMARY KEY (SuffixId));
CREATE TABLE ThermData (SubstanceId int NOT NULL, PhaseId int NOT NULL, SourceId int NOT NULL, SuffixId int NOT NULL, T real NOT NULL, Ro real, Comment nvarchar, Cp real, S real, GibbsEnergyFunction real, EnthalpyIncrement real, G real, DeltaHf real, logKf real, DeltaGf real, H real, PRIMARY KEY (SubstanceId, PhaseId, SourceId, SuffixId, T));
CREATE TABLE Unit (UnitId int NOT NULL, Ru nvarchar, Eng nvarchar, PRIMARY KEY (UnitId));
CREATE TABLE ChGroup (Z int NOT NULL, ChFamilyId int NOT NULL, PRIMARY KEY (Z, ChFamilyId));

INSERT INTO PhaseState VALUES (1, 'GAS', 'газ');
INSERT INTO PhaseState VALUES (2, 'LIQ', 'жидкость');
INSERT INTO PhaseState VALUES (3, 'SOL', 'твёрдое');
INSERT INTO Unit VALUES (1, 'кг*м-3', 'kg/m**3');
INSERT INTO Unit VALUES (2, 'г*см-3', 'g/cm**3');
INSERT INTO Unit VALUES (3, 'г/л', 'g/L');
INSERT INTO Suffix VALUES ('STP', 'Standard Temperature and Pressure', 6214);
INSERT INTO Source VALUES (1, 'CRC Handbook of Chemistry and Physics', 'Physical constants of inorganic compounds; properties of water; density of gases at 0 C.');
INSERT INTO Formula VALUES (1, 'H2O');
INSERT INTO Formula VALUES (2, 'NaCl');
INSERT INTO Formula VALUES (3, 'SiO2');
INSERT INTO Formula VALUES (4, 'UO2');
INSERT INTO Formula VALUES (5, 'CO2');
INSERT INTO Formula VALUES (6, 'N2');
INSERT INTO Substances (SubstanceId, SuffixId, ChemicalName, TrivialName, MolecularWeight, ChemicalNameRu) VALUES
(1, 6214, 'Water', 'Water', 18.015, 'Вода'),
(2, 6214, 'Sodium chloride', 'Halite', 58.443, 'Хлорид натрия'),
(3, 6214, 'Silicon dioxide', 'Quartz', 60.084, 'Диоксид кремния'),
(4, 6214, 'Uranium dioxide', 'Uranium dioxide', 270.027, 'Диоксид урана'),
(5, 6214, 'Carbon dioxide', 'Carbon dioxide', 44.009, 'Диоксид углерода'),
(6, 6214, 'Nitrogen', 'Nitrogen', 28.014, 'Азот');
INSERT INTO NormalState (SubstanceId, SuffixId, PhaseId, SourceId, Ro0, UnitId, Comment, Prevalence) VALUES
(1, 6214, 2, 1, 0.99705, 2, 'liquid, 25 C', 1),
(1, 6214, 3, 1, 0.9167, 2, 'ice, 0 C', 2),
(2, 6214, 3, 1, 2.17, 2, NULL, 1),
(3, 6214, 3, 1, 2.648, 2, 'alpha-quartz', 1),
(4, 6214, 3, 1, 10.97, 2, NULL, 1),
(5, 6214, 1, 1, 1.977, 3, 'gas, 0 C, 101.325 kPa', 1),
(6, 6214, 1, 1, 1.2506, 3, 'gas, 0 C, 101.325 kPa', 1);

COMMIT;
