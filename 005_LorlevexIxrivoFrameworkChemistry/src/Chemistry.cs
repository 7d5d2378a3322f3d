/*
 * Lists the units, phase states and sources stored in the compounds model as framework objects.
 * Each method takes the context from CompoundsModelContainer.Get() and loads the whole entity set
 * with ToList. It then copies the key, plus a name or document where there is one, into a new
 * object per row. An empty table gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Chemistry.EDM;
using Lorlevex.Ixrivo.Framework.Util;
using Lorlevex.Ixrivo.Framework.Units;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    public partial class Chemistry
    {
        /// <summary>
        ///  Список доступных единиц измерения.
        /// </summary>
        /// <returns>
        ///  Список единиц измерения.
        /// </returns>
        public List<Unit> Units()
        {
            List<Unit> result = new List<Unit>();
            CompoundsModelContainer context = CompoundsModelContainer.Get();
            // ToList runs the query once and loads every row before the loop. The returned list is
            // a snapshot of the table, not a live query.
            IList<EDM.Unit> units = context.Units.ToList();
            foreach (EDM.Unit unit in units)
            {
                Unit tempUnit = new Unit(unit.UnitId);
                // Only the Ru column becomes the plain name; the entity's Eng column is not
                // carried over.
                tempUnit.PlainName = unit.Ru;
                result.Add(tempUnit);
            }
            return result;
        }

        /// <summary>
        ///  Список доступных фазовых состояний вещества.
        /// </summary>
        /// <returns>
        ///  Список фазовых состояний вещества.
        /// </returns>
        public List<PhaseState> PhaseStates()
        {
            List<PhaseState> result = new List<PhaseState>();
            CompoundsModelContainer context = CompoundsModelContainer.Get();
            IList<EDM.PhaseState> phases = context.PhaseStates.ToList();
            foreach (EDM.PhaseState phase in phases)
            {
                // Only the key is passed to the new object.
                PhaseState tempPhase = new PhaseState(phase.PhaseStateId);
                result.Add(tempPhase);
            }
            return result;
        }

        /// <summary>
        ///  Список доступных источников листа.
        /// </summary>
        /// <returns>
        ///  Список источников листа.
        /// </returns>
        public List<SourcePtd> Sources()
        {
            List<SourcePtd> result = new List<SourcePtd>();
            CompoundsModelContainer context = CompoundsModelContainer.Get();
            IList<Source> sources = context.Sources.ToList();
            foreach (Source source in sources)
            {
                SourcePtd tempSource = new SourcePtd(source.SourceId);
                // The document is copied from the entity row as it is, next to the key given to
                // the constructor.
                tempSource.Document = source.Document;
                result.Add(tempSource);
            }
            return result;
        }
    }
}
