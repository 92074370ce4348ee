/// <summary>
/// Subclasses CellStyle4 adding only a constructor that casts application to AppContext for the
/// base.
/// </summary>
internal class ForwardingWrapper : CellStyle4
{
	internal ForwardingWrapper(ApplicationObject application, object parent) : base((AppContext)application, parent)
	{
	}
}
