/*
 * Callback mapping a point and a list of values to a list.
 */
using System.Collections.Generic;

namespace TeldaTra.ODE
{
    public delegate List<double> GirDelegate(double _x, List<double> Y);
}
