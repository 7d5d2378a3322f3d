/*
 * Callback over double arrays that reads the point and X, then sets output via ref Y.
 */
namespace TeldaTra.ODE
{
	public delegate void FunctionDelegate(double _x, double[] X, ref double[] Y);
}
