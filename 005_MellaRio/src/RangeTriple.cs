/// <summary>
/// Holds lower and upper ColorValue fields plus a private FillPattern4 that no member of the class
/// exposes.
/// </summary>
internal class RangeTriple
{
	internal ColorValue lower;

	internal ColorValue upper;
	private FillPattern4 pattern;
}
