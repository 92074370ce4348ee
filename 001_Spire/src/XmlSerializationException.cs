/*
 * A base exception for XML serialization errors, with message and inner-exception constructors.
 */
using System;

internal class XmlSerializationException : Exception
{
    public XmlSerializationException(string message) : base(message)
    {
    }

    public XmlSerializationException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
