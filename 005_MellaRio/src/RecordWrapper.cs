/// <summary>
/// Passes host, cast to AppImplementation2, and parent to RecordWrapperBase.
/// </summary>
internal class RecordWrapper : RecordWrapperBase
{
	// Constructors
	internal RecordWrapper(ApplicationHost host, object parent) : base((AppImplementation2)host, parent)
	{
	}
}
