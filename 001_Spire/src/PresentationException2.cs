/*
 * Defines an exception type with the usual constructor set, including the protected serialization
 * constructor that a Serializable exception needs to be rebuilt from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal class PresentationException2 : Exception
{
    public PresentationException2()
    {
    }

    public PresentationException2(string message) : base(message)
    {
    }

    public PresentationException2(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected PresentationException2(SerializationInfo A_0, StreamingContext A_1) : base(A_0, A_1)
    {
    }
}
