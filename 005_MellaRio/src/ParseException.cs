/*
 * Serializable ApplicationException subclass whose parameterless constructor forwards an empty
 * string to a one-argument constructor.
 */
using System;

[Serializable]
partial class ParseException : System.ApplicationException
{
    public ParseException() : this("") { }
    public ParseException(string message, Exception innerException) : base(message, innerException) { }
}
