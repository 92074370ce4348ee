/// <summary>
/// Adds nothing to PartElement; its internal constructor passes context and data straight through.
/// </summary>
internal class ExtendedPart : PartElement
{
	internal ExtendedPart(ErrorContext context, object data)
		: base(context, data)
	{
	}
}
