/*
 * Defines a serializable exception whose only constructor passes the caller's message to the base
 * Exception.
 */
using System;

[Serializable]
internal class CompoundFileFormatException : Exception
{
    private const string WrongFormatMessage = "Unable to parse compound file. Wrong file format.";

    public CompoundFileFormatException(string message) : base(message)
    {
    }
}
