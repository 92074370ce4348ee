internal enum ChartLegendKind
{
	/// <summary>
	/// Chart legend placements, with None as the zero default.
	/// </summary>
	None,
	Bottom,
	Corner,
	Top,
	Right,
	Left
}
