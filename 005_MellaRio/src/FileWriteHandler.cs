/*
 * It has the same signature as FileWriteCallback but is a separate delegate type, so neither
 * converts implicitly to the other.
 */
using System.IO;

internal delegate void FileWriteHandler(string fileName, Stream stream);
