/// <summary>
/// An ArchiveException subtype whose constructors forward to the base; it has no inner-exception
/// constructor, so a cause cannot be attached when throwing it.
/// </summary>
[System.Runtime.InteropServices.Guid("ebc25cf6-9120-4283-b972-0e5520d00009")]
internal class PathStateException : ArchiveException
{
    public PathStateException()
    {
    }

    public PathStateException(string message) : base(message)
    {
    }

    protected PathStateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
}
