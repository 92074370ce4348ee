/// <summary>
/// The error a zip archive raises when it is read or written in a wrong state; the base of
/// PathOperationException and PathStateException.
/// </summary>
internal class ArchiveException : System.Exception
{
    public ArchiveException()
    {
    }

    public ArchiveException(string message) : base(message)
    {
    }

    public ArchiveException(string message, System.Exception innerException) : base(message, innerException)
    {
    }

    protected ArchiveException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
}
