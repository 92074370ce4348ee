/// <summary>
/// Passes a handle and a value unchanged to ExternWorkbookCollection.
/// </summary>
internal class ObjectWrapper : ExternWorkbookCollection
{
    internal ObjectWrapper(ObjectHandle handle, object value) : base(handle, value)
    {
    }
}
