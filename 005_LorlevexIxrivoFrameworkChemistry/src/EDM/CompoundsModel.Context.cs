/*
 * Entity Framework ObjectContext for the compounds model, exposing one typed ObjectSet per entity
 * set. Every constructor uses the container name CompoundsModelContainer, enables lazy loading,
 * disables proxy creation and then calls OnContextCreated. This holds whether the constructor is
 * given the configured name, a connection string or an EntityConnection. Each set property creates
 * its ObjectSet on first read and caches it in a private field, so later reads on the same context
 * reuse that instance.
 */
namespace Lorlevex.Ixrivo.Framework.Chemistry.EDM
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class CompoundsModelContainer : global::System.Data.Entity.Core.Objects.ObjectContext
    {
        /// <summary>
        /// Initializes a new CompoundsModelContainer object using the connection string found in the 'CompoundsModelContainer' section of the application configuration file.
        /// </summary>
        public CompoundsModelContainer() : 
                base("name=CompoundsModelContainer", "CompoundsModelContainer")
        {
            // Lazy loading lets navigation properties such as ThermData.Source load their related
            // entity on first access. With proxies off, queries return the generated EntityObject
            // subclasses themselves.
            this.ContextOptions.LazyLoadingEnabled = true;
            this.ContextOptions.ProxyCreationEnabled = false;
            // Called last, so anything run here sees lazy loading on and proxies off.
            OnContextCreated();
        }
        /// <summary>
        /// Initialize a new CompoundsModelContainer object.
        /// </summary>
        public CompoundsModelContainer(string connectionString) : 
                base(connectionString, "CompoundsModelContainer")
        {
            // The string is passed straight to ObjectContext, which accepts either a full entity
            // connection string or a name= reference.
            this.ContextOptions.LazyLoadingEnabled = true;
            this.ContextOptions.ProxyCreationEnabled = false;
            OnContextCreated();
        }
        /// <summary>
        /// Initialize a new CompoundsModelContainer object.
        /// </summary>
        public CompoundsModelContainer(global::System.Data.Entity.Core.EntityClient.EntityConnection connection) : 
                base(connection, "CompoundsModelContainer")
        {
            // The options are applied the same way here, so a context behaves alike whichever
            // constructor built it.
            this.ContextOptions.LazyLoadingEnabled = true;
            this.ContextOptions.ProxyCreationEnabled = false;
            OnContextCreated();
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<Ch> Ch
        {
            get
            {
                // The set is created on the first read only; later reads return the cached field.
                if ((_Ch == null))
                {
                    // The string must match an entity set name in the model's container, because
                    // CreateObjectSet resolves it against the model metadata.
                    _Ch = base.CreateObjectSet<Ch>("Ch");
                }
                return _Ch;
            }
        }
        /// <summary>
        /// Cache for the Ch set; it stays null until the getter first runs.
        /// </summary>
        private global::System.Data.Entity.Core.Objects.ObjectSet<Ch> _Ch;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<ComplexCh> ComplexCh
        {
            get
            {
                if ((_ComplexCh == null))
                {
                    // Same create-once pattern; here the property, entity type and set name are
                    // all ComplexCh.
                    _ComplexCh = base.CreateObjectSet<ComplexCh>("ComplexCh");
                }
                return _ComplexCh;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<ComplexCh> _ComplexCh;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<Modification> Modifications
        {
            get
            {
                if ((_Modifications == null))
                {
                    // The property and set are named Modifications, while the entity type is
                    // Modification.
                    _Modifications = base.CreateObjectSet<Modification>("Modifications");
                }
                return _Modifications;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<Modification> _Modifications;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<NormalState> NormalStates
        {
            get
            {
                if ((_NormalStates == null))
                {
                    _NormalStates = base.CreateObjectSet<NormalState>("NormalStates");
                }
                return _NormalStates;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<NormalState> _NormalStates;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<PhaseState> PhaseStates
        {
            get
            {
                if ((_PhaseStates == null))
                {
                    // Read by Chemistry.PhaseStates, which loads the whole set, and by
                    // Phase.Entity, which filters it by PhaseStateId.
                    _PhaseStates = base.CreateObjectSet<PhaseState>("PhaseStates");
                }
                return _PhaseStates;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<PhaseState> _PhaseStates;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<Source> Sources
        {
            get
            {
                if ((_Sources == null))
                {
                    // Read by Chemistry.Sources, which turns each row into a SourcePtd with its
                    // document.
                    _Sources = base.CreateObjectSet<Source>("Sources");
                }
                return _Sources;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<Source> _Sources;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<Substance> Substances
        {
            get
            {
                if ((_Substances == null))
                {
                    _Substances = base.CreateObjectSet<Substance>("Substances");
                }
                return _Substances;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<Substance> _Substances;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<Substance_ComplexCh> Substance_ComplexCh
        {
            get
            {
                if ((_Substance_ComplexCh == null))
                {
                    _Substance_ComplexCh = base.CreateObjectSet<Substance_ComplexCh>("Substance_ComplexCh");
                }
                return _Substance_ComplexCh;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<Substance_ComplexCh> _Substance_ComplexCh;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<ThermData> ThermData
        {
            get
            {
                if ((_ThermData == null))
                {
                    // ThermData rows have a composite key of SubstanceId, PhaseId, SourceId,
                    // SuffixId and T, as declared on the entity class.
                    _ThermData = base.CreateObjectSet<ThermData>("ThermData");
                }
                return _ThermData;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<ThermData> _ThermData;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<Unit> Units
        {
            get
            {
                if ((_Units == null))
                {
                    // Read by Chemistry.Units, which loads this whole set through ToList and
                    // copies the key and Ru name.
                    _Units = base.CreateObjectSet<Unit>("Units");
                }
                return _Units;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<Unit> _Units;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public global::System.Data.Entity.Core.Objects.ObjectSet<VersionHistory> VersionHistories
        {
            get
            {
                if ((_VersionHistories == null))
                {
                    _VersionHistories = base.CreateObjectSet<VersionHistory>("VersionHistories");
                }
                return _VersionHistories;
            }
        }
        private global::System.Data.Entity.Core.Objects.ObjectSet<VersionHistory> _VersionHistories;
    }
}
