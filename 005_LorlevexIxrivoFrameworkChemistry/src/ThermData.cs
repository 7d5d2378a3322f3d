/*
 * Adds read-only aliases to ThermData. Each getter returns another member of the class unchanged
 * (PhaseId, SourceId, Source or EntityPhaseState), with no query or conversion of its own.
 */
using Lorlevex.Ixrivo.Framework.Chemistry.EDM;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    public partial class ThermData
    {
        /// <summary>
        /// Идентификатор фазового состояния вещества.
        /// </summary>
        public int PhaseStateId
        {
            get
            {
                return PhaseId;
            }
        }

        /// <summary>
        /// Идентификатор источника.
        /// </summary>
        public int SourcePtdId
        {
            get
            {
                return SourceId;
            }
        }

        /// <summary>
        /// Источник термодинамической информации.
        /// </summary>
        public Source SourcePtd
        {
            get
            {
                return Source;
            }
        }

        /// <summary>
        /// Фазовое состояние.
        /// </summary>
        public PhaseState PhaseState
        {
            get
            {
                // Reads EntityPhaseState, because returning a member named PhaseState here would
                // make this getter call itself.
                return EntityPhaseState;
            }
        }

    }
}
