/*
 * Exposes a compounds database model through the Entity Framework ObjectContext. All three
 * constructors set "CompoundsEntities" as the default container and turn on lazy loading, so
 * related entities load the first time their navigation properties are read. Each query property
 * builds its ObjectSet on first read and caches it in the matching private field. Each AddTo
 * method registers a new entity under the same entity set name string its property uses. Added
 * entities live only in the context's change tracking until the caller runs SaveChanges, which is
 * inherited from ObjectContext.
 */
namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM {
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    
    /// <summary>
    /// The context tracks every entity it loads or adds and implements IDisposable through
    /// ObjectContext, so callers should keep one instance per unit of work and release it when that
    /// work is done.
    /// </summary>
    public class CompoundsEntities : ObjectContext {

        #region Private Fields

        /// <summary>
        /// Cache fields behind the ObjectSet properties below; each starts null, is filled the
        /// first time its property is read, and is then kept for the life of this context instance.
        /// </summary>
        private ObjectSet<Ch> _Ch;
        private ObjectSet<ChComp> _ChComp;
        private ObjectSet<ChFamily> _ChFamily;
        private ObjectSet<ChSubstance> _ChSubstance;
        private ObjectSet<Decay> _Decay;
        private ObjectSet<DecayType> _DecayType;
        private ObjectSet<Formula> _Formula;
        private ObjectSet<Iso> _Iso;
        private ObjectSet<IsoComp> _IsoComp;
        private ObjectSet<IsoCompDescription> _IsoCompDescription;
        private ObjectSet<NormalState> _NormalState;
        private ObjectSet<PhaseState> _PhaseState;
        private ObjectSet<PolynomialData> _PolynomialData;
        private ObjectSet<Source> _Source;
        private ObjectSet<Spectrum> _Spectrum;
        private ObjectSet<SpectrumLine> _SpectrumLine;
        private ObjectSet<SpectrumType> _SpectrumType;
        private ObjectSet<Substances> _Substances;
        private ObjectSet<Suffix> _Suffix;
        private ObjectSet<ThermData> _ThermData;
        private ObjectSet<Unit> _Unit;

        #endregion

        #region Constructors
    
        /// <summary>
        /// Reads the connection string named CompoundsEntities from the application configuration
        /// file. The second argument sets DefaultContainerName, which lets the unqualified set
        /// names used below resolve; for example, "Ch" resolves to "CompoundsEntities.Ch".
        /// </summary>
        public CompoundsEntities()
            : base("name=CompoundsEntities", "CompoundsEntities") {
            // Without this flag, navigation properties stay unloaded until they are loaded
            // explicitly. Every constructor sets it, so loading behaves the same whichever
            // constructor a caller picks.
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Accepts either a full entity connection string, carrying metadata, provider and provider
        /// connection string, or the "name=..." form that points into the configuration file; the
        /// container name is fixed here as in the other constructors.
        /// </summary>
        public CompoundsEntities(string connectionString)
            : base(connectionString, "CompoundsEntities") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Builds the context on an EntityConnection the caller already holds; the
        /// "CompoundsEntities" container must exist in that connection's metadata, or set and AddTo
        /// lookups by name will fail.
        /// </summary>
        public CompoundsEntities(EntityConnection connection)
            : base(connection, "CompoundsEntities") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion
        #region ObjectSet Properties

        /// <summary>
        /// The null check makes the first read call CreateObjectSet and every later read return the
        /// same cached set; every property below follows this pattern. The string passed must match
        /// an entity set in the model, or CreateObjectSet fails on that first read rather than at
        /// construction.
        /// </summary>
        public ObjectSet<Ch> Ch {
            get {
                if ((this._Ch == null)) {
                    this._Ch = base.CreateObjectSet<Ch>("Ch");
                }
                return this._Ch;
            }
        }

        public ObjectSet<ChComp> ChComp {
            get {
                if ((this._ChComp == null)) {
                    this._ChComp = base.CreateObjectSet<ChComp>("ChComp");
                }
                return this._ChComp;
            }
        }

        public ObjectSet<ChFamily> ChFamily {
            get {
                if ((this._ChFamily == null)) {
                    this._ChFamily = base.CreateObjectSet<ChFamily>("ChFamily");
                }
                return this._ChFamily;
            }
        }

        public ObjectSet<ChSubstance> ChSubstance {
            get {
                if ((this._ChSubstance == null)) {
                    this._ChSubstance = base.CreateObjectSet<ChSubstance>("ChSubstance");
                }
                return this._ChSubstance;
            }
        }

        public ObjectSet<Decay> Decay {
            get {
                if ((this._Decay == null)) {
                    this._Decay = base.CreateObjectSet<Decay>("Decay");
                }
                return this._Decay;
            }
        }

        public ObjectSet<DecayType> DecayType {
            get {
                if ((this._DecayType == null)) {
                    this._DecayType = base.CreateObjectSet<DecayType>("DecayType");
                }
                return this._DecayType;
            }
        }

        public ObjectSet<Formula> Formula {
            get {
                if ((this._Formula == null)) {
                    this._Formula = base.CreateObjectSet<Formula>("Formula");
                }
                return this._Formula;
            }
        }

        /// <summary>
        /// ObjectSet&lt;T&gt; is IQueryable&lt;T&gt;, so LINQ written against this or any sibling
        /// property is translated and sent to the database only when the query is enumerated.
        /// </summary>
        public ObjectSet<Iso> Iso {
            get {
                if ((this._Iso == null)) {
                    this._Iso = base.CreateObjectSet<Iso>("Iso");
                }
                return this._Iso;
            }
        }

        public ObjectSet<IsoComp> IsoComp {
            get {
                if ((this._IsoComp == null)) {
                    this._IsoComp = base.CreateObjectSet<IsoComp>("IsoComp");
                }
                return this._IsoComp;
            }
        }

        public ObjectSet<IsoCompDescription> IsoCompDescription {
            get {
                if ((this._IsoCompDescription == null)) {
                    this._IsoCompDescription = base.CreateObjectSet<IsoCompDescription>("IsoCompDescription");
                }
                return this._IsoCompDescription;
            }
        }

        public ObjectSet<NormalState> NormalState {
            get {
                if ((this._NormalState == null)) {
                    this._NormalState = base.CreateObjectSet<NormalState>("NormalState");
                }
                return this._NormalState;
            }
        }

        public ObjectSet<PhaseState> PhaseState {
            get {
                if ((this._PhaseState == null)) {
                    this._PhaseState = base.CreateObjectSet<PhaseState>("PhaseState");
                }
                return this._PhaseState;
            }
        }

        public ObjectSet<PolynomialData> PolynomialData {
            get {
                if ((this._PolynomialData == null)) {
                    this._PolynomialData = base.CreateObjectSet<PolynomialData>("PolynomialData");
                }
                return this._PolynomialData;
            }
        }

        public ObjectSet<Source> Source {
            get {
                if ((this._Source == null)) {
                    this._Source = base.CreateObjectSet<Source>("Source");
                }
                return this._Source;
            }
        }

        public ObjectSet<Spectrum> Spectrum {
            get {
                if ((this._Spectrum == null)) {
                    this._Spectrum = base.CreateObjectSet<Spectrum>("Spectrum");
                }
                return this._Spectrum;
            }
        }

        public ObjectSet<SpectrumLine> SpectrumLine {
            get {
                if ((this._SpectrumLine == null)) {
                    this._SpectrumLine = base.CreateObjectSet<SpectrumLine>("SpectrumLine");
                }
                return this._SpectrumLine;
            }
        }

        public ObjectSet<SpectrumType> SpectrumType {
            get {
                if ((this._SpectrumType == null)) {
                    this._SpectrumType = base.CreateObjectSet<SpectrumType>("SpectrumType");
                }
                return this._SpectrumType;
            }
        }

        /// <summary>
        /// The set name here is plural while most others are singular; only the string has to match
        /// the model, not the entity class name.
        /// </summary>
        public ObjectSet<Substances> Substances {
            get {
                if ((this._Substances == null)) {
                    this._Substances = base.CreateObjectSet<Substances>("Substances");
                }
                return this._Substances;
            }
        }

        public ObjectSet<Suffix> Suffix {
            get {
                if ((this._Suffix == null)) {
                    this._Suffix = base.CreateObjectSet<Suffix>("Suffix");
                }
                return this._Suffix;
            }
        }

        public ObjectSet<ThermData> ThermData {
            get {
                if ((this._ThermData == null)) {
                    this._ThermData = base.CreateObjectSet<ThermData>("ThermData");
                }
                return this._ThermData;
            }
        }

        public ObjectSet<Unit> Unit {
            get {
                if ((this._Unit == null)) {
                    this._Unit = base.CreateObjectSet<Unit>("Unit");
                }
                return this._Unit;
            }
        }

        #endregion

        #region AddTo Methods

        /// <summary>
        /// Same effect as Ch.AddObject: the entity enters the Added state and is inserted only when
        /// SaveChanges runs. If an entity set is renamed in the model, this string and the matching
        /// property string must change together.
        /// </summary>
        public void AddToCh(Ch ch) {
            // The unqualified name is combined with DefaultContainerName, so this resolves to
            // "CompoundsEntities.Ch" as in the constructors.
            base.AddObject("Ch", ch);
        }

        public void AddToChComp(ChComp chComp) {
            base.AddObject("ChComp", chComp);
        }

        public void AddToChFamily(ChFamily chFamily) {
            base.AddObject("ChFamily", chFamily);
        }

        public void AddToChSubstance(ChSubstance chSubstance) {
            base.AddObject("ChSubstance", chSubstance);
        }

        public void AddToDecay(Decay decay) {
            base.AddObject("Decay", decay);
        }

        public void AddToDecayType(DecayType decayType) {
            base.AddObject("DecayType", decayType);
        }

        public void AddToFormula(Formula formula) {
            base.AddObject("Formula", formula);
        }

        public void AddToIso(Iso iso) {
            base.AddObject("Iso", iso);
        }

        public void AddToIsoComp(IsoComp isoComp) {
            base.AddObject("IsoComp", isoComp);
        }

        /// <summary>
        /// Like every AddTo method, this only attaches the object; related objects reachable from
        /// it through navigation properties are tracked by the context as well.
        /// </summary>
        public void AddToIsoCompDescription(IsoCompDescription isoCompDescription) {
            base.AddObject("IsoCompDescription", isoCompDescription);
        }

        public void AddToNormalState(NormalState normalState) {
            base.AddObject("NormalState", normalState);
        }

        public void AddToPhaseState(PhaseState phaseState) {
            base.AddObject("PhaseState", phaseState);
        }

        public void AddToPolynomialData(PolynomialData polynomialData) {
            base.AddObject("PolynomialData", polynomialData);
        }

        public void AddToSource(Source source) {
            base.AddObject("Source", source);
        }

        public void AddToSpectrum(Spectrum spectrum) {
            base.AddObject("Spectrum", spectrum);
        }

        public void AddToSpectrumLine(SpectrumLine spectrumLine) {
            base.AddObject("SpectrumLine", spectrumLine);
        }

        public void AddToSpectrumType(SpectrumType spectrumType) {
            base.AddObject("SpectrumType", spectrumType);
        }

        /// <summary>
        /// The target set is chosen by the string "Substances", matching the plural property above.
        /// </summary>
        public void AddToSubstances(Substances substances) {
            base.AddObject("Substances", substances);
        }

        public void AddToSuffix(Suffix suffix) {
            base.AddObject("Suffix", suffix);
        }

        public void AddToThermData(ThermData thermData) {
            base.AddObject("ThermData", thermData);
        }

        /// <summary>
        /// Last of the AddTo helpers. Like the others it does no checks of its own, so errors from
        /// the database's constraints appear when SaveChanges runs, not at this call.
        /// </summary>
        public void AddToUnit(Unit unit) {
            base.AddObject("Unit", unit);
        }

        #endregion
    }
}
