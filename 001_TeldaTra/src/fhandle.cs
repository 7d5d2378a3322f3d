/// <summary>
/// Variadic untyped callback that takes any number of objects and returns one object.
/// </summary>
public delegate object fhandle(params object[]x);
