internal enum ChartDisplayEmptyCells
{
	/// <summary>
	/// How a chart treats empty cells, with NotPlotted as default zero.
	/// </summary>
	NotPlotted,
	Zero,
	Interpolated,
	Gaps,
	Span,
	Auto
}
