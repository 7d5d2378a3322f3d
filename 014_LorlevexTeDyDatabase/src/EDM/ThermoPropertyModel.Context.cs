/*
 * Declares the entity model's relationships at assembly level and defines an ObjectContext over
 * the ThermoPropertyEntities container, with one lazily created ObjectSet property per entity
 * type. The assembly attributes make SourceInform, PhaseState, Substances and Units the principal
 * ends toward ThermData and SubstPhaseR0. The last argument of each attribute marks it as a
 * foreign-key association, so the dependent row holds the id as a scalar property. Entity classes
 * name these relationships in navigation properties by "ThermoPropertyModel.FK_*" strings, so
 * renaming one means changing both places.
 */
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects.DataClasses;
using Lorlevex.TeDy.Database.EDM;

// Модель сущностей этой сборки и ее связи (FK_*), по которым ходят навигационные свойства.
[assembly: EdmSchema]
[assembly: EdmRelationship("ThermoPropertyModel", "FK_ThermData_0", "SourceInform", RelationshipMultiplicity.One, typeof(SourceInform), "ThermData", RelationshipMultiplicity.Many, typeof(ThermData), true)]
[assembly: EdmRelationship("ThermoPropertyModel", "FK_ThermData_1", "PhaseState", RelationshipMultiplicity.One, typeof(PhaseState), "ThermData", RelationshipMultiplicity.Many, typeof(ThermData), true)]
[assembly: EdmRelationship("ThermoPropertyModel", "FK_ThermData_2", "Substances", RelationshipMultiplicity.One, typeof(Substances), "ThermData", RelationshipMultiplicity.Many, typeof(ThermData), true)]
[assembly: EdmRelationship("ThermoPropertyModel", "FK_SubstPhaseR0_0", "Units", RelationshipMultiplicity.ZeroOrOne, typeof(Units), "SubstPhaseR0", RelationshipMultiplicity.Many, typeof(SubstPhaseR0), true)]
[assembly: EdmRelationship("ThermoPropertyModel", "FK_SubstPhaseR0_1", "Substances", RelationshipMultiplicity.One, typeof(Substances), "SubstPhaseR0", RelationshipMultiplicity.Many, typeof(SubstPhaseR0), true)]
[assembly: EdmRelationship("ThermoPropertyModel", "FK_SubstPhaseR0_2", "SourceInform", RelationshipMultiplicity.One, typeof(SourceInform), "SubstPhaseR0", RelationshipMultiplicity.Many, typeof(SubstPhaseR0), true)]
[assembly: EdmRelationship("ThermoPropertyModel", "FK_SubstPhaseR0_3", "PhaseState", RelationshipMultiplicity.One, typeof(PhaseState), "SubstPhaseR0", RelationshipMultiplicity.Many, typeof(SubstPhaseR0), true)]

namespace Lorlevex.TeDy.Database.EDM
{
    using System.Data.Entity.Core.Objects;

    /// <summary>
    /// Контекст термодинамической базы данных (контейнер ThermoPropertyEntities). Наборы сущностей
    /// создаются при первом обращении и кэшируются, поэтому MergeOption, заданный через свойство,
    /// действует и на перечисления, полученные из него раньше.
    /// </summary>
    public class ThermoPropertyEntities : ObjectContext
    {
        /// <summary>
        /// Each field stays null until its property is first read, then holds the single ObjectSet
        /// this context hands out for that entity type.
        /// </summary>
        private ObjectSet<PhaseState> _PhaseState;
        private ObjectSet<PolinomHc> _PolinomHc;
        private ObjectSet<Refers> _Refers;
        private ObjectSet<SourceInform> _SourceInform;
        private ObjectSet<SubstPhaseR0> _SubstPhaseR0;
        private ObjectSet<Substances> _Substances;
        private ObjectSet<ThermData> _ThermData;
        private ObjectSet<Units> _Units;

        /// <summary>
        /// Создает контекст по строке подключения Entity Framework (метаданные, провайдер, файл БД).
        /// Навигационные свойства загружаются при первом обращении.
        /// </summary>
        public ThermoPropertyEntities(string connectionString)
            : base(connectionString, "ThermoPropertyEntities")
        {
            // With lazy loading on, reading a navigation property such as PhaseState.ThermData
            // queries the database when the related rows are not yet loaded. That only works while
            // this context is alive.
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// The name passed to CreateObjectSet must match an entity set of the container in the
        /// model metadata, or creating the set fails on first read.
        /// </summary>
        public ObjectSet<PhaseState> PhaseState
        {
            get
            {
                if (this._PhaseState == null)
                    this._PhaseState = base.CreateObjectSet<PhaseState>("PhaseState");
                return this._PhaseState;
            }
        }

        /// <summary>
        /// PolinomHc appears in none of the relationship attributes above, so its rows carry plain
        /// ids with no navigation properties.
        /// </summary>
        public ObjectSet<PolinomHc> PolinomHc
        {
            get
            {
                if (this._PolinomHc == null)
                    this._PolinomHc = base.CreateObjectSet<PolinomHc>("PolinomHc");
                return this._PolinomHc;
            }
        }

        /// <summary>
        /// Refers also takes part in no relationship declared in this file.
        /// </summary>
        public ObjectSet<Refers> Refers
        {
            get
            {
                if (this._Refers == null)
                    this._Refers = base.CreateObjectSet<Refers>("Refers");
                return this._Refers;
            }
        }

        /// <summary>
        /// SourceInform is the principal of FK_ThermData_0 and FK_SubstPhaseR0_2.
        /// </summary>
        public ObjectSet<SourceInform> SourceInform
        {
            get
            {
                if (this._SourceInform == null)
                    this._SourceInform = base.CreateObjectSet<SourceInform>("SourceInform");
                return this._SourceInform;
            }
        }

        /// <summary>
        /// SubstPhaseR0 is the dependent in four relationships. Its Units end is ZeroOrOne, so a
        /// row may have no unit, while substance, source and phase are each required (One).
        /// </summary>
        public ObjectSet<SubstPhaseR0> SubstPhaseR0
        {
            get
            {
                if (this._SubstPhaseR0 == null)
                    this._SubstPhaseR0 = base.CreateObjectSet<SubstPhaseR0>("SubstPhaseR0");
                return this._SubstPhaseR0;
            }
        }

        /// <summary>
        /// Substances is the principal of FK_ThermData_2 and FK_SubstPhaseR0_1.
        /// </summary>
        public ObjectSet<Substances> Substances
        {
            get
            {
                if (this._Substances == null)
                    this._Substances = base.CreateObjectSet<Substances>("Substances");
                return this._Substances;
            }
        }

        /// <summary>
        /// ThermData depends on exactly one source, one phase and one substance through
        /// FK_ThermData_0..2.
        /// </summary>
        public ObjectSet<ThermData> ThermData
        {
            get
            {
                if (this._ThermData == null)
                    this._ThermData = base.CreateObjectSet<ThermData>("ThermData");
                return this._ThermData;
            }
        }

        /// <summary>
        /// Units is the only principal with an optional end (ZeroOrOne toward SubstPhaseR0).
        /// </summary>
        public ObjectSet<Units> Units
        {
            get
            {
                if (this._Units == null)
                    this._Units = base.CreateObjectSet<Units>("Units");
                return this._Units;
            }
        }
    }
}
