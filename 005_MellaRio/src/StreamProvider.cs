/*
 * A delegate that returns a Stream for the given name.
 */
using System.IO;

internal delegate Stream StreamProvider(string name);
