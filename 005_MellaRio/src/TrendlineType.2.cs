/// <summary>
/// Six trendline kinds, from Exponential 0 to Power 5.
/// </summary>
internal enum TrendlineType
{
	Exponential,
	Linear,
	Logarithmic,
	MovingAverage,
	Polynomial,
	Power
}
