/*
 * Tests phase compatibility, treating a null original as compatible with any phase and otherwise
 * requiring equality, and reports the highest Order among registered phases.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Chemistry.Properties;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Mathematics;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
	public static class PhaseHelper
	{
		public static bool IsCompatibleWith(this Phase checking, Phase original)
		{
			return (original == null) || (checking == original);
		}

		/// <summary>
		/// Max throws on an empty sequence; with the three built-in phases (orders 1.0, 2.0, 3.0)
		/// the result is 3.0.
		/// </summary>
		public static double GetMaxOrder()
		{
			return Phases.Instance.Max(p => p.Order);
		}
	}
}
