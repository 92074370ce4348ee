/// <summary>
/// Passes its handle and owner straight to ExtendedFormat and adds nothing.
/// </summary>
internal class ExtendedRecord : ExtendedFormat
{
    internal ExtendedRecord(ObjectHandle handle, object owner) : base(handle, owner)
    {
    }
}
