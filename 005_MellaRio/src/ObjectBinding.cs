/// <summary>
/// A binding that passes its source and value to the BoundValue base and adds nothing of its own.
/// </summary>
internal class ObjectBinding : BoundValue
{
	internal ObjectBinding(BindingSource source, object value)
		: base(source, value)
	{
	}
}
