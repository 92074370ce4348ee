/// <summary>
/// Passes its host, cast to AppImplementation2, and its parent on to ExtendedFormat.
/// </summary>
internal class WrappedRecord : ExtendedFormat
{
    internal WrappedRecord(ApplicationHost application, object parent) : base((AppImplementation2)application, parent)
    {
    }
}
