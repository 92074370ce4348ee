/// <summary>
/// Tick label positions, where several names are aliases that share one value.
/// </summary>
internal enum AxisTickLabelPositionType
{
	None = 0,
	NoTicks = 0,
	Low,
	Bottom = 1,
	High,
	NextToAxis,
	Outside,
	Inside,
	Cross = 6,
	Crossing = 6,
	Left,
	Right,
	Top = 9,
	Upper = 9
}
