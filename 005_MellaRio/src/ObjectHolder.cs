/// <summary>
/// Passes its context source and value straight to ErrorBase and adds no state or behaviour of its
/// own.
/// </summary>
internal class ObjectHolder : ErrorBase
{
	internal ObjectHolder(ContextSource source, object value)
		: base(source, value)
	{
	}
}
