/// <summary>
/// Subclass of ExternLink that adds nothing and forwards every constructor argument.
/// </summary>
internal class ShapeWrapper : ExternLink
{
	internal ShapeWrapper(ObjectHandle handle, object parent, ExternNameEntry entry, int index)
		: base(handle, parent, entry, index)
	{
	}
}
