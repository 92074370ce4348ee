/*
 * A delegate that receives a name and the Stream to write for it.
 */
using System.IO;

internal delegate void StreamWriteHandler(string name, Stream stream);
