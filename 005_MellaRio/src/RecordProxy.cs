/// <summary>
/// Adds no members and only passes handle and parent to the ExtendedFormatCollection constructor.
/// </summary>
internal class RecordProxy : ExtendedFormatCollection
{
	internal RecordProxy(ObjectHandle handle, object parent)
		: base(handle, parent)
	{
	}
}
