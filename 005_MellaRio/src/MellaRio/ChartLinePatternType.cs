namespace MellaRio;

/// <summary>
/// The line pattern of a chart line; the values are the pattern numbers its BIFF line-format
/// record stores (ChartLineFormatRecord casts them to and from this type).
/// </summary>
public enum ChartLinePatternType
{
	Solid = 0,
	Dash = 1,
	Dot = 2,
	DashDot = 3,
	DashDotDot = 4,
	None = 5,
	DarkGray = 6,
	MediumGray = 7,
	LightGray = 8
}
