/// <summary>
/// Adds nothing to StyleCollection; the constructor passes both arguments to the base.
/// </summary>
internal class WrappedObject : StyleCollection
{
	internal WrappedObject(ApplicationObject application, object parent)
		: base(application, parent)
	{
	}
}
