using System;

/// <summary>
/// Delegate for a function of n variables.
/// </summary>
/// <returns>An <see cref="System.Object"/> value representing the result of the function.</returns>
public delegate object fhandle(params object[] x);
