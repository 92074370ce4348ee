/// <summary>
/// Legend positions numbered from 1: Bottom 1, Right 2, Top 3.
/// </summary>
internal enum LegendPosition
{
	Bottom = 1,
	Right,
	Top
}
