/*
 * A factory signature that takes a file name and returns a System.IO Stream for it.
 */
using System.IO;

internal delegate Stream StreamOpener(string fileName);
