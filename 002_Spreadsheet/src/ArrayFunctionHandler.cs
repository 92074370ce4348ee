/*
 * Defines the callback shape for functions that take array arguments.
 */
using System.Collections;

/// <summary>
/// Arguments arrive as an untyped ArrayList plus a bool flag, and the result is any object.
/// </summary>
internal delegate object ArrayFunctionHandler(ArrayList arguments,bool flag);
