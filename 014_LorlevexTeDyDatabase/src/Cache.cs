using System.Collections.Generic;
using System.Linq;
using Lorlevex.TeDy.Base;

namespace Lorlevex.TeDy.Database
{
	/// <summary> Кэш результатов исследования. </summary>
	/// <typeparam name="TResult"> Тип результата исследования. </typeparam>
	internal class Cache<TResult>
	{
		/// <summary> Список элементов кэша. </summary>
		private readonly List<CacheObj<TResult>> _map;

		/// <summary> Создает объект кэша. </summary>
		internal Cache()
		{
			_map = new List<CacheObj<TResult>>();
		}

		/// <summary> Ищет результат в кэше. </summary>
		/// <param name="chemFormula"> Химическая формула. </param>
		/// <param name="phaseName"> Результат для фазы с заданным названием. </param>
		/// <param name="sources"> Список литературных источников. </param>
		/// <returns> Элемент кэша, содержащий запись о заданном веществе с этими параметрами, или null, если такой записи нет. </returns>
		internal CacheObj<TResult> Find(string chemFormula, string phaseName, LiterarySource[] sources)
		{
			if (_map.Count > 0)
			{
				// Formula and phase name are compared with string ==, which is ordinal and
				// case-sensitive.
				var potential = _map.Where(c => c.Formula == chemFormula && c.PhaseName == phaseName);

				if (potential.Any())
				{
					foreach (var item in potential)
					{
						if (item.LiterarySources != null)
						{
							// A null sources argument yields a null length, which never equals an
							// int, so null queries skip entries that have sources and the loop
							// below never reads a null array.
							if (item.LiterarySources.Length != sources?.Length)
								continue;

							bool diff = false;

							// Sources are compared pairwise by position, so the same sources in
							// another order count as a different key.
							for (var i = 0; i < sources.Length; i++)
								if (item.LiterarySources[i] != sources[i])
								{
									diff = true;
									break;
								}

							if (diff == true)
								continue;

							// The first matching entry wins, and later duplicates are never
							// returned.
							return item;
						}

						// An entry stored without sources matches only a query that also has no
						// sources.
						if (sources == null)
							return item;
					}
				}
			}
			return null;
		}

		/// <summary> Создает новый элемент кэша. </summary>
		/// <param name="chemFormula"> Химическая формула. </param>
		/// <param name="phaseName"> Результат для фазы с заданным названием. </param>
		/// <param name="sources"> Список литературных источников. </param>
		/// <returns> Новый созданный элемент кэша. </returns>
		internal CacheObj<TResult> CreateNewItem(string chemFormula, string phaseName, LiterarySource[] sources)
		{
			// No lookup is done first, so calling this for an existing key adds a duplicate entry.
			// Call Find first.
			var res = CacheObj<TResult>.Create(chemFormula, phaseName, sources);
			_map.Add(res);
			return res;
		}

		/// <summary> Очищает кэш. </summary>
		internal void Clear()
		{
			_map.Clear();
		}
	}

	/// <summary> Элемент кэша. </summary>
	/// <typeparam name="TResult"> Тип, результат вычислений для данного вещества. </typeparam>
	internal class CacheObj<TResult>
	{
		/// <summary> Химическая формула. </summary>
		internal string Formula;
		/// <summary> Название фазы. </summary>
		internal string PhaseName;
		/// <summary> Списка литературных источников. </summary>
		internal LiterarySource[] LiterarySources;
		/// <summary> Результат вычислений. </summary>
		internal TResult Result;

		/// <summary> Создает объект элемента кэша. </summary>
		/// <param name="chemFormula"> Химическая формула. </param>
		/// <param name="phaseName"> Название фазы. </param>
		/// <param name="sources"> Список литературных источников. </param>
		/// <returns> Созданный объект элемента кэша. </returns>
		internal static CacheObj<TResult> Create(string chemFormula, string phaseName, LiterarySource[] sources)
		{
			// The caller's array is stored as is, so changing it later changes this entry's key.
			// Result keeps its default until the caller assigns it.
			return new CacheObj<TResult>
			{
				Formula = chemFormula,
				PhaseName = phaseName,
				LiterarySources = sources
			};
		}
	}
}
