/// <summary>
/// Wraps a value and its error context, passing both unchanged to the base collection constructor.
/// </summary>
internal class ObjectProxy : DefinedNameCollection
{
	internal ObjectProxy(ErrorContext context, object value) : base(context, value)
	{
	}
}
