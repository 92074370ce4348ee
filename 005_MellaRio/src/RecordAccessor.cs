/// <summary>
/// Adds no members; it passes the handle and parent to ExtendedFormatCollection.
/// </summary>
internal class RecordAccessor : ExtendedFormatCollection
{
    internal RecordAccessor(ObjectHandle handle, object parent) : base(handle, parent)
    {
    }
}
