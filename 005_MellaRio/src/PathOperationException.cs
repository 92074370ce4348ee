/// <summary>
/// Signals path errors as an ArchiveException subtype, so handlers catching ArchiveException also
/// catch it; every constructor forwards its arguments to the base unchanged.
/// </summary>
[System.Runtime.InteropServices.Guid("ebc25cf6-9120-4283-b972-0e5520d00007")]
internal class PathOperationException : ArchiveException
{
    public PathOperationException()
    {
    }

    public PathOperationException(string message) : base(message)
    {
    }

    public PathOperationException(string message, System.Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Protected deserialization constructor, so only the runtime and subclasses can use it.
    /// </summary>
    protected PathOperationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
}
