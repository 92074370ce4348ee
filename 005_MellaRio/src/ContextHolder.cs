internal partial class ContextHolder
{
	private BitFormat format;
	/// <summary>
	/// Typed as object, so any value fits and readers must cast it.
	/// </summary>
	private object value;
}
