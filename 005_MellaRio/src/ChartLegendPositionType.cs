internal enum ChartLegendPositionType
{
	/// <summary>
	/// Four legend positions, numbered Bottom 0 through Right 3.
	/// </summary>
	Bottom,
	Corner,
	Top,
	Right
}
