/// <summary>
/// Chart types offered: area, bar, column, line, pie and scatter.
/// </summary>
internal enum ChartKind
{
	Area,
	Bar,
	Column,
	Line,
	Pie,
	Scatter
}
