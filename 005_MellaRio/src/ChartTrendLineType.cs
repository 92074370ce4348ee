internal enum ChartTrendLineType
{
	/// <summary>
	/// Chart trendline kinds. Exponential is zero, not a none value.
	/// </summary>
	Exponential,
	Linear,
	Logarithmic,
	MovingAverage,
	Polynomial,
	Power,
	Custom,
	Auto
}
