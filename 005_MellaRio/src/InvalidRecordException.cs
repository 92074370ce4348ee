/*
 * Serializable ApplicationException subtype whose three constructors forward a message and an
 * optional inner exception to the base class.
 */
using System;

[Serializable]
internal partial class InvalidRecordException : ApplicationException
{
    public InvalidRecordException()
        : this("") { }

    public InvalidRecordException(string message)
        : base(message) { }

    public InvalidRecordException(string message, Exception ex)
        : base(message, ex) { }
}
