/*
 * Stores an element's period and group under the Iupac and Russian classification systems, and
 * derives a flag set of chemical families from the Iupac period and group alone. The constructor
 * fills both dictionaries and picks Family through a chain of group checks, with the period
 * splitting some groups. AddFamily can add more flags later, and ToString turns the combined
 * Family into text through ChHelper.GetRuName.
 */
using System.Collections.Generic;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
	public class ChCategories
	{
		public readonly Dictionary<ClassificationSystemType, int> ChGroup = new Dictionary<ClassificationSystemType, int>();
		public readonly Dictionary<ClassificationSystemType, int> Period = new Dictionary<ClassificationSystemType, int>();

		/// <summary>
		/// The Russian period and group are only stored and never affect Family; an Iupac group
		/// outside 1–18 leaves Family and ActinideType at their default values.
		/// </summary>
		public ChCategories(int intPeriod, int intGroup, int ruPeriod, int ruGroup, int offset = 0)
		{
			Period.Add(ClassificationSystemType.Iupac, intPeriod);
			Period.Add(ClassificationSystemType.Russian, ruPeriod);

			ChGroup.Add(ClassificationSystemType.Iupac, intGroup);
			ChGroup.Add(ClassificationSystemType.Russian, ruGroup);

			Offset = offset;

			// Group 1 splits on period: period 1 gives NonMetals, and any later period gives
			// AlkalineMetals.
			if (intGroup == 1)
			{
				if (intPeriod == 1)
				{
					Family = ChFamily.NonMetals;
				}
				else
				{
					Family = ChFamily.AlkalineMetals;
				}
			}
			else if (intGroup == 2)
			{
				Family = ChFamily.AlkalineEarthMetals;
			}
			else if (intGroup >= 3 && intGroup <= 12)
			{
				// Group 3 in period 6 is flagged as lanthanide and in period 7 as actinide; all
				// other cells of groups 3–12 are plain TransitionMetals.
				if (intPeriod == 6 && intGroup == 3)
				{
					Family = ChFamily.TransitionMetals | ChFamily.Lanthanide | ChFamily.RereEarthElements;
				}
				else if (intPeriod == 7 && intGroup == 3)
				{
					Family = ChFamily.TransitionMetals | ChFamily.Actinide;
					// For example, period 7, group 3 with offset 3 or 5 gives Major; offset 4
					// gives Minor; ActinideType stays default for every non-actinide.
					if (offset == 3 || offset == 5)
					{
						ActinideType = ActinideType.Major;
					}
					else
					{
						ActinideType = ActinideType.Minor;
					}
				}
				else
				{
					Family = ChFamily.TransitionMetals;
				}
			}
			else if (intGroup == 13)
			{
				if (intPeriod == 2)
				{
					Family = ChFamily.SemiMetals;
				}
				else
				{
					Family = ChFamily.BasicMetals;
				}
			}
			else if (intGroup == 14)
			{
				// Group 14 by period: 2 gives NonMetals, 3 or 4 gives SemiMetals, 5 and above give
				// BasicMetals; groups 15 and 16 follow the same pattern with their own bounds.
				if (intPeriod == 2)
				{
					Family = ChFamily.NonMetals;
				}
				else if (intPeriod <= 4)
				{
					Family = ChFamily.SemiMetals;
				}
				else
				{
					Family = ChFamily.BasicMetals;
				}
			}
			else if (intGroup == 15)
			{
				if (intPeriod <= 3)
				{
					Family = ChFamily.NonMetals;
				}
				else if (intPeriod <= 5)
				{
					Family = ChFamily.SemiMetals;
				}
				else
				{
					Family = ChFamily.BasicMetals;
				}
			}
			else if (intGroup == 16)
			{
				if (intPeriod <= 4)
				{
					Family = ChFamily.NonMetals;
				}
				else if (intPeriod <= 6)
				{
					Family = ChFamily.SemiMetals;
				}
				else
				{
					Family = ChFamily.BasicMetals;
				}
			}
			else if (intGroup == 17)
			{
				Family = ChFamily.Halogens;
			}
			else if (intGroup == 18)
			{
				Family = ChFamily.InertGas;
			}
		}

		/// <summary>
		/// Bitwise OR only adds flags, so a family set by the constructor can never be cleared
		/// through this method.
		/// </summary>
		public void AddFamily(ChFamily family)
		{
			Family |= family;
		}

		public ChFamily Family
		{
			get;
			private set;
		}

		public ActinideType ActinideType
		{
			get;
			private set;
		}

		public int Offset
		{
			get;
			private set;
		}

		public override string ToString()
		{
			return ChHelper.GetRuName(Family);
		}

	}

}
