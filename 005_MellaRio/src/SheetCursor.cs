/// <summary>
/// Pairs a Formula3 with a Position that starts at zero.
/// </summary>
internal class SheetCursor
{
	internal Formula3 Formula;
	internal int Position;

	internal SheetCursor(Formula3 formula)
	{
		Formula = formula;
	}
}
