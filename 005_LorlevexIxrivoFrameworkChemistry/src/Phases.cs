/*
 * A single registry of Phase objects built on Group<Phase>, with a second index by short id. The
 * static constructor creates Solid, Liquid and Gas with orders 1.0 to 3.0, then uses reflection to
 * add every public static field that holds a Phase into Instance. The Instance field itself fails
 * the Phase cast and is skipped. Adding and removing keep the short-id index in step with the base
 * group, and the aggregate-state indexer filters the registered phases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Chemistry.Properties;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    
    public class Phases : Group<Phase>
	{
		#region PhaseGroup's

		public static readonly Phase Solid;
		public static readonly Phase Liquid;
        public static readonly Phase Gas;
        
		#endregion

		public static readonly Phases Instance;

		/// <summary>
		/// The three phases and Instance must be assigned before the reflection loop, because the
		/// loop reads those fields and adds to Instance.
		/// </summary>
		static Phases()
		{
			Solid = new Phase("Solid", Resources.FrameworkChemistry_Phases_Solid) 
            { 
                AggregateState = AggregateState.Solid,
                Order = 1.0
            };

			Liquid = new Phase("Liquid", Resources.FrameworkChemistry_Phases_Liquid) 
            { 
                AggregateState = AggregateState.Liquid,
                Order = 2.0
            };
            
			Gas = new Phase("Gas", Resources.FrameworkChemistry_Phases_Gas) 
            { 
                AggregateState = AggregateState.Gas,
                Order = 3.0
            };

			Instance = new Phases();
			Type type = typeof(Phases);

            MemberInfo[] members = type.FindMembers(MemberTypes.Field, BindingFlags.Static
				| BindingFlags.Public, null, null);
            
            foreach (var member in members)
            {
				FieldInfo fi = type.GetField(member.Name);
				var value = fi.GetValue(null) as Phase;
                if (value != null)
                {
                    Instance.Add(value);
                }
            }
		}

        private Phases()
            : base(null, null)
		{
            
        }

		private readonly Dictionary<string, Phase> _shortNames = new Dictionary<string, Phase>();

		/// <summary>
		/// A short-id match is returned only if it passes the predicate; otherwise the lookup falls
		/// back to the base indexer with the same arguments.
		/// </summary>
		public override Phase this[string phaseId, Predicate<Phase> predicate = null]
		{
			get
			{
				Phase phase;
				if (_shortNames.TryGetValue(phaseId, out phase))
				{
					if (predicate == null || predicate(phase))
					{
						return phase;
					}
				}
				return base[phaseId, predicate];
			}
		}

		/// <summary>
		/// A phase whose short id equals Phase.UndefinedShortId or is already taken is logged as an
		/// error and is neither indexed by short id nor marked IsRegister, although the base add
		/// has already run.
		/// </summary>
		protected override void DerivedAdd(Phase phase)
		{
			base.DerivedAdd(phase);
			string shortId = phase.ShortId;
			if (shortId == Phase.UndefinedShortId)
			{
                base.OnLogMessage(NLog.LogLevel.Error, string.Format("Фаза с идентификатором {0} не может быть добавлена, т.к. её короткий идентификатор конфликтует с коротким идентификатором неопределенной фазы (Phase = null)", phase.Id), LogDomain.Metadata);
				return;
			}
			Phase phase2;
			if (_shortNames.TryGetValue(shortId, out phase2))
			{
                base.OnLogMessage(NLog.LogLevel.Error, string.Format("Фаза с идентификатором {0} не может быть добавлена, т.к. конфликтует с существующей фазой {1}", phase.Id, phase2.Id), LogDomain.Metadata);
				return;
			}
			_shortNames.Add(shortId, phase);
			phase.IsRegister = true;
		}

		/// <summary>
		/// Dictionary.Remove returns false instead of throwing when the short id is not indexed.
		/// </summary>
		protected override void DerivedRemove(Phase phase)
		{
			base.DerivedRemove(phase);
			_shortNames.Remove(phase.ShortId);
		}
        
		/// <summary>
		/// The filter is deferred, so each enumeration sees the phases registered at that moment.
		/// </summary>
		public IEnumerable<Phase> this[AggregateState aggregateState]
		{
			get
			{
                return this.Where(tdp => tdp.AggregateState == aggregateState);
			}
		}
    }

	
}
