/*
 * Owns one StyleData. The public constructor creates a fresh one, and CreateCopy wraps style.ᜀ()
 * in a new instance through the private constructor.
 */
#nullable disable

internal sealed class StyledShapeWrapper : CloneableNode2
{
	private readonly StyleData style;

	public StyledShapeWrapper()
	{
		style = new StyleData();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public StyleData Style()
	{
		return style;
	}

	public override CloneableNode2 CreateCopy()
	{
		return new StyledShapeWrapper(style.ᜀ());
	}

	private StyledShapeWrapper(StyleData styleData)
	{
		style = styleData;
	}
}
