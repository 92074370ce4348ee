using System;
using System.Runtime.Serialization;

[Serializable]
internal class PresentationException2 : Exception
{
    public PresentationException2()
    {
    }

    public PresentationException2(string A_0) : base(A_0)
    {
    }

    public PresentationException2(string A_0, Exception A_1) : base(A_0, A_1)
    {
    }

    protected PresentationException2(SerializationInfo A_0, StreamingContext A_1) : base(A_0, A_1)
    {
    }
}
