/*
 * Defines a callback that takes an argument list and a flag and returns an object.
 */
using System.Collections;

internal delegate object ArgumentListHandler(ArrayList arguments, bool flag);
