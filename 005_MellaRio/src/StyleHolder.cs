/// <summary>
/// Pairs an Enabled flag with a CellStyle4 built from the given context; CellInfo reads through to
/// that style.
/// </summary>
internal class StyleHolder
{
	internal bool Enabled;

	internal CellStyle4 Style;

	internal CellInfo3 CellInfo
	{
		get
		{
			return Style.apbv();
		}
	}

	internal StyleHolder(SheetContext3 A_0)
	{
		Style = new CellStyle4(A_0);
	}
}
