/// <summary>
/// Adds nothing to PartBase; passes its error context and data straight through.
/// </summary>
internal class ContextPart : PartBase
{
	public ContextPart(ErrorContext context, object data)
		: base(context, data)
	{
	}
}
