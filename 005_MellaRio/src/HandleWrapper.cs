/// <summary>
/// Wraps a SourceHandle as a HandleBase, converting it to ObjectImplementation for the base
/// constructor.
/// </summary>
internal class HandleWrapper : HandleBase
{
	internal HandleWrapper(SourceHandle handle, object owner) : base((ObjectImplementation)handle, owner)
	{
	}
}
