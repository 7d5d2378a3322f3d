/*
 * Callback taking a point and Array input, returning output through ref Y.
 */
using System;

namespace TeldaTra.ODE
{
	public delegate void FevalDelegate(double _x, Array X, ref Array Y);
}
