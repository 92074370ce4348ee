/// <summary>
/// Holds two ColorValue fields, start and end, open to direct internal access.
/// </summary>
internal class RangePair
{
	internal ColorValue start;

	internal ColorValue end;
}
