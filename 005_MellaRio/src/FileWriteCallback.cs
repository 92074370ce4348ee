/*
 * A callback signature that receives a file name and a System.IO Stream and returns nothing.
 */
using System.IO;

internal delegate void FileWriteCallback(string fileName, Stream stream);
