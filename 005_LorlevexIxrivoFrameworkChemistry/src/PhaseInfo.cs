/*
 * Groups a set of components by aggregate state and by phase, then derives the common state and
 * phase when there is exactly one, plus a disperse-system type relative to a main aggregate state.
 * Update(components, main) rebuilds every derived value from scratch, and the parameterless Update
 * repeats it with the stored arguments. Enumerating the object yields the distinct phases found.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
	public class PhaseInfo : IEnumerable<Phase>
	{
		private AggregateState _mainAggregateState;
		private IEnumerable<IComponent> _components;
		private IComponent _main;
		
		private readonly Dictionary<AggregateState, List<IComponent>> _aggregateStates = new Dictionary<AggregateState, List<IComponent>>();
		private readonly Dictionary<Phase, List<IComponent>> _phases = new Dictionary<Phase, List<IComponent>>();

		/// <summary>
		/// When no main is given but the component collection is itself a ProductType, that
		/// collection becomes the main component; null components leave every derived property at
		/// its default.
		/// </summary>
		public PhaseInfo(IEnumerable<IComponent> components, IComponent main = null)
		{
			if (main == null)
			{
				var pt = components as ProductType;
				if (pt != null)
				{
					main = pt;
				}
			}
			if (components != null)
			{
				Update(components, main);
			}
		}

		/// <summary>
		/// The main state is fixed here, and Update keeps it because it is passed a null main.
		/// </summary>
		public PhaseInfo(IEnumerable<IComponent> components, AggregateState mainAggregateState)
		{
			_mainAggregateState = mainAggregateState;
			if (components != null)
			{
				Update(components, null); 
			}
		}

		public void Update()
		{
			if (_components != null)
			{
				Update(_components, _main);
			}
		}

		/// <summary>
		/// The components are enumerated before any null check, so they must not be null here.
		/// </summary>
		public void Update(IEnumerable<IComponent> components, IComponent main = null)
		{
			_components = components;
			_main = main;

			_phases.Clear();
			_aggregateStates.Clear();
			DisperseSystemType = DisperseSystemType.None;
			IntegralComponentAggregateState = AggregateState.Undefined;
			IntegralComponentPhase = null;

			// A main component overrides any state set earlier, including one from the
			// constructor.
			if (_main != null)
			{
				_mainAggregateState = _main.AggregateState;
			}
			
			foreach (IComponent cmp in _components)
			{
				// группируем по состоянию
				if (!_aggregateStates.ContainsKey(cmp.AggregateState))
				{
					_aggregateStates.Add(cmp.AggregateState, new List<IComponent>(){ cmp });
				}
				else
				{
					_aggregateStates[cmp.AggregateState].Add(cmp);
				}
				
				// группируем по фазам
				if (cmp.Phase == null)
				{
					continue;
				}

				if (!_phases.ContainsKey(cmp.Phase))
				{
					_phases.Add(cmp.Phase, new List<IComponent>() { cmp });
				}
				else
				{
					_phases[cmp.Phase].Add(cmp);
				}
			}

			// With mixed states the integral state stays Undefined, so the switch below cannot
			// match and the result is None.
			if (_aggregateStates.Count == 1)
			{
				IntegralComponentAggregateState = _aggregateStates.Keys.First();
			}

			if (_phases.Count == 1)
			{
				IntegralComponentPhase = _phases.Keys.First();
			}

			// Examples: main Liquid with only Solid components gives Suspension; main Gas with
			// only Liquid components gives Aerosol; main Liquid with one Solid and one Liquid
			// component gives None.
			if (_components == null || _mainAggregateState == AggregateState.Undefined)
			{
				return;
			}

			DisperseSystemType dst = DisperseSystemType.None;

			// Solid in liquid gives Suspension, and liquid or solid in gas gives Aerosol; every
			// other pairing stays None.
			switch (MainAggregateState)
			{
				case AggregateState.Liquid:
					if (IntegralComponentAggregateState == AggregateState.Solid)
					{
						dst = DisperseSystemType.Suspension;
					}
					break;

				case AggregateState.Gas:
					if (IntegralComponentAggregateState == AggregateState.Liquid 
						|| IntegralComponentAggregateState == AggregateState.Solid)
					{
						dst = DisperseSystemType.Aerosol;
					}
					break;
			}

			DisperseSystemType = dst;
		}

		public Phase IntegralComponentPhase
		{
			get;
			private set;
		}

		public AggregateState IntegralComponentAggregateState
		{
			get;
			private set;
		}

		/// <summary>
		/// Reads the main component's state live, so it can change after Update if that component
		/// changes.
		/// </summary>
		public AggregateState MainAggregateState
		{
			get
			{
				if (_main != null)
				{
					return _main.AggregateState;
				}
				return _mainAggregateState;
			}
		}

		public DisperseSystemType DisperseSystemType
		{
			get;
			private set;
		}

		/// <summary>
		/// Yields each distinct phase once and is empty when no component has a phase.
		/// </summary>
		public IEnumerator<Phase> GetEnumerator()
		{
			return _phases.Keys.GetEnumerator();
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
