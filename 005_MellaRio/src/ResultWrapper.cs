/// <summary>
/// Passes the parse context and value straight to CellFormatCollection, adding nothing.
/// </summary>
internal class ResultWrapper : CellFormatCollection {
	internal ResultWrapper(ParseContext context, object value)
		: base(context, value)
	{
	}
}
